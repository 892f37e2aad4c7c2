using OSIsoft.AF.Analysis;
using System;
using System.Collections.Concurrent;

namespace OSIsoft.AN.UI
{

/// <summary>
/// This class maps various statuses into one overall runtime status for an analysis.
/// </summary>
internal static class ANRuntimeStatusLogic
{
	private static ConcurrentDictionary<ANEffectiveRuntimeStatus, string> _textCache =
		new ConcurrentDictionary<ANEffectiveRuntimeStatus, string>();

	/// <summary>
	/// Returns the effective runtime status.
	/// </summary>
	/// <param name="afStatus">The status as returned from the analysis AF object status property.</param>
	/// <param name="runtimeStatus">The notification status (if in use)</param>
	/// <param name="isConnectedToService">If 'true', the analysis service is initialized and the the runtime status is valid</param>
	/// <param name="neverCheckedIn">If 'true', it indicates the analysis has never been checked in</param>
	/// <returns>System.Nullable&lt;ANAnalysisRuntimeStatus&gt;.</returns>
	public static ANEffectiveRuntimeStatus GetEffectiveStatus(AFStatus afStatus, AnalysisStatusInService? runtimeStatus,
		bool isConnectedToService, bool neverCheckedIn)
	{
		// Order matters: a never checked-in analysis is always New, and without a service
		// connection only the AF status counts.
		if (neverCheckedIn)
		{
			return ANEffectiveRuntimeStatus.New;
		}

		if (!isConnectedToService)
		{
			return ForAFStatus(afStatus);
		}

		// Connected but no service status yields Unknown rather than falling back to the AF
		// status.
		if (!runtimeStatus.HasValue)
		{
			return ANEffectiveRuntimeStatus.Unknown;
		}

		if (runtimeStatus.HasValue)
		{
			switch (runtimeStatus.Value)
			{
				case AnalysisStatusInService.Running:
					// The service is still running but AF is disabled, so the analysis is shown as
					// stopping.
					if (afStatus == AFStatus.Disabled)
					{
						return ANEffectiveRuntimeStatus.Stopping;
					}

					return ANEffectiveRuntimeStatus.Running;

				case AnalysisStatusInService.Warning:
					if (afStatus == AFStatus.Disabled)
					{
						return ANEffectiveRuntimeStatus.Stopping;
					}

					return ANEffectiveRuntimeStatus.Warning;

				case AnalysisStatusInService.Starting:
					return ANEffectiveRuntimeStatus.Starting;

				case AnalysisStatusInService.Stopping:
					return ANEffectiveRuntimeStatus.Stopping;

				case AnalysisStatusInService.Stopped:
					// The service is stopped but AF is enabled, so the analysis is shown as
					// starting.
					if (afStatus == AFStatus.Enabled)
					{
						return ANEffectiveRuntimeStatus.Starting;
					}

					return ANEffectiveRuntimeStatus.Stopped;

				case AnalysisStatusInService.Error:
					if (afStatus == AFStatus.Disabled)
					{
						return ANEffectiveRuntimeStatus.Stopped;
					}

					if (afStatus == AFStatus.Enabled || afStatus == AFStatus.Error)
					{
						return ANEffectiveRuntimeStatus.Error;
					}
					// Error with any other AF status, such as NotReady, falls through to the AF
					// status mapping.
					break;

				case AnalysisStatusInService.Suspended:
					if (afStatus == AFStatus.Enabled)
					{
						return ANEffectiveRuntimeStatus.Suspended;
					}

					return ANEffectiveRuntimeStatus.Stopped;

				case AnalysisStatusInService.None:
					if (afStatus == AFStatus.Disabled)
					{
						return ANEffectiveRuntimeStatus.Stopped;
					}
					// None with any AF status other than Disabled falls through to the AF status
					// mapping.
					break;
			}
		}

		return ForAFStatus(afStatus);
	}

	public static string GetEffectiveStatusText(ANEffectiveRuntimeStatus status)
	{
		// The text is looked up once per status and cached; the resource key is the enum name, for
		// example "N_EffectiveRuntimeStatus_Running". A missing resource caches null.
		return _textCache.GetOrAdd(status,
			(s) => LocalizedResources.ResourceManager.GetString(string.Format("N_EffectiveRuntimeStatus_{0}", s)));
	}

	/// <summary>
	/// Returns the effective status for the status in the analysis service status notification.
	/// </summary>
	/// <param name="serviceStatus">The service status.</param>
	/// <returns></returns>
	public static ANEffectiveRuntimeStatus ForAnalysisStatusInService(AnalysisStatusInService? serviceStatus)
	{
		if (!serviceStatus.HasValue)
		{
			return ANEffectiveRuntimeStatus.Unknown;
		}

		if (serviceStatus.HasValue)
		{
			switch (serviceStatus.Value)
			{
				case AnalysisStatusInService.Error:
					return ANEffectiveRuntimeStatus.Error;

				case AnalysisStatusInService.None:
					return ANEffectiveRuntimeStatus.None;

				case AnalysisStatusInService.Running:
					return ANEffectiveRuntimeStatus.Running;

				case AnalysisStatusInService.Warning:
					return ANEffectiveRuntimeStatus.Warning;

				case AnalysisStatusInService.Starting:
					return ANEffectiveRuntimeStatus.Starting;

				case AnalysisStatusInService.Stopped:
					return ANEffectiveRuntimeStatus.Stopped;

				case AnalysisStatusInService.Stopping:
					return ANEffectiveRuntimeStatus.Stopping;

				case AnalysisStatusInService.Suspended:
					return ANEffectiveRuntimeStatus.Suspended;
			}
		}

		return ANEffectiveRuntimeStatus.Unknown;
	}

	/// <summary>
	/// Returns the effective status for the status in the generic status change notification. We cannot use
	/// a strongly typed enumeration for the serviceStatus param because external AN features are permitted
	/// to list their own status types in this changed object event.
	/// </summary>
	/// <param name="serviceStatus">The text from the NotificationData's ChangedStatusType property</param>
	/// <returns></returns>
	public static ANEffectiveRuntimeStatus ForNotificationStatusInService(string serviceStatus)
	{
		if (serviceStatus == null)
		{
			return ANEffectiveRuntimeStatus.Unknown;
		}

		// Matching is exact and case-sensitive; unknown strings such as "Suspended" or statuses of
		// other features map to Unknown.
		switch (serviceStatus)
		{
			case "Error":
				return ANEffectiveRuntimeStatus.Error;

			case "None":
				return ANEffectiveRuntimeStatus.None;

			case "Running":
				return ANEffectiveRuntimeStatus.Running;

			case "Warning":
				return ANEffectiveRuntimeStatus.Warning;

			case "Starting":
				return ANEffectiveRuntimeStatus.Starting;

			case "Stopped":
				return ANEffectiveRuntimeStatus.Stopped;

			case "Stopping":
				return ANEffectiveRuntimeStatus.Stopping;

		}
		return ANEffectiveRuntimeStatus.Unknown;
	}

	public static ANEffectiveRuntimeStatus ForAFStatus(AFStatus afStatus)
	{
		switch (afStatus)
		{
			case AFStatus.Disabled:
				return ANEffectiveRuntimeStatus.Disabled;

			case AFStatus.Enabled:
				return ANEffectiveRuntimeStatus.Enabled;

			case AFStatus.Error:
				return ANEffectiveRuntimeStatus.Error;

			case AFStatus.NotReady:
				return ANEffectiveRuntimeStatus.NotReady;

			case AFStatus.None:
				return ANEffectiveRuntimeStatus.None;
		}
		return ANEffectiveRuntimeStatus.Unknown;
	}
}
}
