namespace OSIsoft.PIDataServices.DataAccess
{
	/// <summary>
	/// Query Name type.
	/// </summary>
	public enum QueryNameType
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// Summary.
		/// </summary>
		Summary = 1
	}
}
