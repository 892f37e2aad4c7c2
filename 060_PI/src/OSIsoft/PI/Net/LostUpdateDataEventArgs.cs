/*
 * Event data telling why update data was lost and when data was last retrieved successfully.
 */
using System;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    public class LostUpdateDataEventArgs : EventArgs
    {
        internal LostUpdateDataEventArgs(DateTime lastSuccessfulCall, LostUpdateDataReason reason)
        {
            LastSuccessfulDataRetrievalTime = lastSuccessfulCall;
            Reason = reason;
        }

        public LostUpdateDataReason Reason { get; }

        public DateTime LastSuccessfulDataRetrievalTime { get; }

        /// <summary>
        /// A failover gives a localized text; any other reason is formatted as a PI status from its
        /// numeric value.
        /// </summary>
        public override string ToString()
        {
            return Reason == LostUpdateDataReason.Failover
                ? Localizable.LostUpdateDataDueToFailover
                : new PIStatus((int)Reason, PIObjectType.Unknown).ToString();
        }
    }
}
