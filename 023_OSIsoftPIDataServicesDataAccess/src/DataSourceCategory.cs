namespace OSIsoft.PIDataServices.DataAccess
{
	/// <summary>
	/// Data Source category.
	/// </summary>
	public enum DataSourceCategory
	{
		/// <summary>
		/// Unknown source.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// PI Data Source.
		/// </summary>
		PIDataSource = 1,

		/// <summary>
		/// Relational database source.
		/// </summary>
		Relational = 2,

		/// <summary>
		/// Web service source.
		/// </summary>
		WebService = 3
	}
}
