using OSIsoft.AF;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Common searched for AF transfer objects using one or more AF transfer Search item.
	/// </summary>
	public class AFTransferSearches : AFBaseSearches
	{
		/// <summary>
		/// AFTransferSearches constructor.
		/// </summary>
		/// <param name="name">A string name for this AFTransferSearches collection object.</param>
		/// <param name="database">The given AFDatabase.</param>
		public AFTransferSearches(string name, AFDatabase database) : base(name, AFIdentity.TransferSearches, AFIdentity.Transfer, database)
		{
		}

		/// <summary>
		/// Create a copy AFTransferSearches for the objects.
		/// </summary>
		/// <returns>Returns the clone.</returns>
		public override AFBaseSearches Clone()
		{
			// The clone holds the same search objects, not copies of them. Null entries are
			// skipped.
			AFBaseSearches monitoredDataSearches = new AFTransferSearches(Name, Database);
			if (Count > 0)
			{
				for (int i = 0; i < Count; i++)
                {
                    AFSearchBase search = this[i];
                    if (search != null)
                    {
                        monitoredDataSearches.Add(search);
                    }
				}
			}
			return monitoredDataSearches;
		}
	}
}
