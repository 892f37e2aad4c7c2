namespace OSIsoft.AF.UI
{
	/// <summary>
	/// 07/21/2008: R3.5.0 new class to logically separate  Element Search objects            
	///		into separate objects who's objects are of type AFElementSearch                   
	///		This object is whats in the Element tab:
	///		This class is whats in each folders that are in the Element tab
	///		It contains a collection of AFElementSearch objects
	/// </summary>
	public class AFElementSearches : AFBaseSearches
	{
		/// <summary>
		/// A folder of element searches whose results hold elements.
		/// </summary>
		public AFElementSearches(string name, AFDatabase database) : base(name, AFIdentity.ElementSearches, AFIdentity.Element, database)
		{
		}

		#region Eventhandlers 
		/// <summary>
		/// Returns a shallow clone of this object
		/// </summary>
		public override AFBaseSearches Clone()
		{
			// The clone shares the same AFSearchBase instances, so changing a search shows in both
			// collections. Null entries are skipped.
			AFBaseSearches newSearches = new AFElementSearches(this.Name, this.Database);
			if (Count > 0)
			{
                for (int i = 0; i < Count; ++i)
                {
                    AFSearchBase oldSearch = this[i];
                    if (oldSearch != null)
                        newSearches.Add(oldSearch); // shallow copies
				}
			}
			return newSearches;
		}
		#endregion
	}
}
