namespace OSIsoft.PIDataServices.DataAccess
{
	using System;

	/// <summary>
	/// Data view parameter type.
	/// </summary>
	[Serializable]
	public enum DataViewParameterType : short
	{
		/// <summary>
		/// PI Tag.
		/// </summary>
		PITag,

		/// <summary>
		/// Resolve Tag.
		/// </summary>
		ResolveTag,

		/// <summary>
		/// Resolve Time.
		/// </summary>
		[Obsolete("This is obsolete.", false)]
		ResolveTime,

		/// <summary>
		/// Start time.
		/// </summary>
		StartTime,

		/// <summary>
		/// End time.
		/// </summary>
		EndTime,

		/// <summary>
		/// Plot values.
		/// </summary>
		[Obsolete("Use DataQuery.Intervals instead.", true)]
		PlotValues,

		/// <summary>
		/// Other data view parameter.
		/// </summary>
		Other,

		/// <summary>
		/// Output cursor.
		/// </summary>
		OutputCursor,

		/// <summary>
		/// Module Context.
		/// </summary>
		ModuleContext,

		/// <summary>
		/// Alias.
		/// </summary>
		Alias,

		/// <summary>
		/// Property.
		/// </summary>
		Property,

		/// <summary>
		/// AF Attribute.
		/// </summary>
		AFAttribute,

		/// <summary>
		/// AF Context. 
		/// </summary>
		AFContext,

		/// <summary>
		/// Server name. 
		/// </summary>
		ServerName,

		/// <summary>
		/// Event Frame Time Range Context.
		/// </summary>
		EventFrameTimeRangeContext 
	}
}
