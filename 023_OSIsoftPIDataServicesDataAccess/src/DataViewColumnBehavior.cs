namespace OSIsoft.PIDataServices.DataAccess
{
	using System;

	/// <summary>
	/// Data view column behavior.
	/// </summary>
	[Serializable]
	public enum DataViewColumnBehavior
	{
		/// <summary>
		/// Default.
		/// </summary>
		Default = 0,

		/// <summary>
		/// Current state.
		/// </summary>
		[Obsolete("Please use the TagColumns property of the DataQuery object instead.", false)]
		CurrentState = 1,

		/// <summary>
		/// Hyperlink.
		/// </summary>
		[Obsolete("Unsupported.", true)]
		Hyperlink = 2,

		/// <summary>
		/// Hidden.
		/// </summary>
		Hidden = 3,

		/// <summary>
		/// Taglist.
		/// </summary>
		[Obsolete("Unsupported.", true)]
		Taglist = 4,

		/// <summary>
		/// DateTime.
		/// </summary>
		DateTime = 5
	}
}
