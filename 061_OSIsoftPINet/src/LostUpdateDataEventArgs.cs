using System;
using OSIsoft.PI;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// This class passes the LostUpdateDataReason to the event handlers for the PISubscription.LostUpdateData event.
	/// </summary>
	public class LostUpdateDataEventArgs : EventArgs
	{
		DateTime _lastSuccessfulCall;
		LostUpdateDataReason _reason;

		/// <summary>
		/// Internal: only subscription code raises this event.
		/// </summary>
		internal LostUpdateDataEventArgs(DateTime lastSuccessfulCall, LostUpdateDataReason reason)
		{
			this._lastSuccessfulCall = lastSuccessfulCall;
			this._reason = reason;
		}

		/// <summary>
		/// Gets the reason why the server lost update data.
		/// </summary>
		public LostUpdateDataReason Reason { get { return _reason; } }

		/// <summary>
		/// Gets the server time of the last successful call to Subscription.Read() for this subscription.
		/// All data with timestamps in the the time range from the last successful call to Subscription.Read()
		/// to the current time is considered lost.
		/// </summary>
		public DateTime LastSuccessfulDataRetrievalTime { get { return _lastSuccessfulCall; } }

		/// <summary>
		/// Provides a string interpretation of the LostUpdateDataReason reported.
		/// </summary>
		/// <returns>If the LostUpdateDataReason provided is LostUpdateDataReason.Failover then a generic message
		/// is returned.  Otherwise the status code reported is turned into a string.</returns>
		public override string ToString()
		{
			switch (_reason)
			{
				// Failover has its own text. Every other reason is taken as a server status code.
				case LostUpdateDataReason.Failover:
					return Localizable.LostUpdateDataDueToFailover;
				default:
					// The enum value is the status code, so PIStatus can turn it into its message.
					PIStatus status = new PIStatus((int)_reason);
					return status.ToString();
			}
		}
	}
}
