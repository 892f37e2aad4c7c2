using System;
using System.Diagnostics;

using OSIsoft.AF.Time;

namespace OSIsoft.AF.Diagnostics
{
   #region Enums
   /// <summary>
   /// Trace levels for AFTraceSwitch.
   /// </summary>
	[Flags]
	public enum AFTraceSwitchLevel
	{
		/// <summary>
		/// No trace is generated.
		/// </summary>
		None = 0,
		/// <summary>
		/// Nothing is traced, as <see cref="None"/>.
		/// </summary>
		Off = None,
		/// <summary>
		/// Error and exception tracing.
		/// </summary>
		Error = 0x1,
		/// <summary>
		/// Warning tracing.
		/// </summary>
		Warning = 0x2,
		/// <summary>
		/// Information tracing.
		/// </summary>
		Information = 0x4,
		/// <summary>
		/// Event tracing.
		/// </summary>
		Event = 0x8,
		/// <summary>
		/// Check-out information tracing.
		/// </summary>
		CheckOutInfo = 0x10,
		/// <summary>
		/// For AF Trace level in the AF Server.
		/// </summary>
		ServerLoad = 0x20,
		/// <summary>
		/// For AF Trace level in the AF Server.
		/// </summary>
		Versions = 0x40,
		/// <summary>
		/// Summary tracing with minimal level impact.
		/// </summary>
		Summary = 0x80,
		/// <summary>
		/// Detail tracing with minimal level impact.
		/// </summary>
		Detail = 0x100,
		/// <summary>
		/// The most detailed level, as <see cref="Detail"/>.
		/// </summary>
		Verbose = Detail,
		/// <summary>
		/// For data tracing.
		/// </summary>
		Data = 0x200,

		/// <summary>
		/// Trace all detail.
		/// </summary>
		All = 0xFFFF,
	}

	/// <summary>
	/// This is a Flags enum, so keywords combine bitwise. The bit 0x01 has no keyword assigned.
	/// </summary>
	[Flags]
	internal enum AFETWTraceKeywords : long
	{
		Server = 0x02,
		Connection = 0x04,
		Cache = 0x08,
		Events = 0x10,
		Trace = 0x20,
		Data = 0x40,
	}

	/// <summary>
	/// These levels are a different scale from AFTraceSwitchLevel and are ordered by number, from 1
	/// for Critical to 5 for Verbose.
	/// </summary>
	internal enum AFETWTraceLevel : byte
	{
		Critical = 1,
		Error = 2,
		Warning = 3,
		Informational = 4,
		Verbose = 5,
		/// <summary>
		/// Detail jumps to 16 and is not the next value after Verbose. A check of the form "level
		/// up to Verbose" therefore leaves it out.
		/// </summary>
		Detail = 16,
	}
	#endregion

	/// <summary>
	/// NOTE: This interface is under development; its name, members and member signatures may change before the final release.
	/// </summary>
	public interface IAFTrace
	{
		/// <summary>
		/// Write trace with level and message
		/// </summary>
		void TraceEvent(AFTraceSwitchLevel level, String message);

		/// <summary>
		/// Write format trace with level, message and arguments
		/// </summary>
		void TraceEvent(AFTraceSwitchLevel level, String format, params object[] args);
		/// <summary>
		/// Overload to write trace with duration
		/// </summary>
		void TraceEvent(AFTraceSwitchLevel level, String message, int durationInMilliseconds);

		/// <summary>
		/// Write format trace with AFTraceSwitchLevel.Error, message and arguments
		/// </summary>
		void TraceError(String format, params Object[] args);
		/// <summary>
		/// Write format trace with AFTraceSwitchLevel.Warning, message and arguments
		/// </summary>
		void TraceWarning(String format, params Object[] args);
		/// <summary>
		/// Write format trace with AFTraceSwitchLevel.Information, message and arguments
		/// </summary>
		void TraceInformation(String format, params Object[] args);

		/// <summary>
		/// Write format trace with AFTraceSwitchLevel.Summary, message and arguments
		/// </summary>
		void TraceSummary(String format, params Object[] args);
		/// <summary>
		/// Write format trace with AFTraceSwitchLevel.Detail, message and arguments
		/// </summary>
		void TraceDetail(String format, params Object[] args);
		/// <summary>
		/// Write format trace with AFTraceSwitchLevel.Data, message and arguments
		/// </summary>
		void TraceData(String format, params Object[] args);

		/// <summary>
		/// Determine whether the level is traced or not.
		/// </summary>
		/// <param name="level">TraceLevel to check</param>
		/// <returns>true, if the level is traced; false, otherwise.</returns>
		bool IsTraced(AFTraceSwitchLevel level);
	}

}// namespace
