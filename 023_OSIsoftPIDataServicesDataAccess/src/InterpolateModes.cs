namespace OSIsoft.PIDataServices.DataAccess
{
	using System;

	/// <summary>
	/// Interpolate mode.
	/// </summary>
	[Flags]
	public enum InterpolateModes
	{
		/// <summary>
		/// Unspecified mode.
		/// </summary>
		None = 0,

		/// <summary>
		/// Interpolated between the events on either side (what None does as well).
		/// </summary>
		Interpolated = 1,

		/// <summary>
		/// Cursor interpolate mode.
		/// </summary>
		CursorInterpolate = 2
	}
}
