using System;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

using UOM = OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data
{
	#region Enums

	/// <summary>
	/// Type of a DataPipe
	/// </summary>
	public enum AFDataPipeType
	{
		/// <summary>
		/// A data pipe for snapshot data.
		/// </summary>
		Snapshot,

		/// <summary>
		/// A data pipe for archive data.
		/// </summary>
		Archive,

		/// <summary>
		/// A data pipe for time series data.
		/// </summary>
		TimeSeries
	}
	#endregion
}
