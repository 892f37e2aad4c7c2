/*
 * Event data for recovery from a bad update manager state, recording the earlier status and
 * whether the server role changed.
 */
using System;

namespace OSIsoft.PI.Net
{
    internal class RecoveredFromBadStateEventArgs : EventArgs
    {
        public ClientChannel Channel { get; }

        public PIUpdateManagerConnectionStatus PreviousStatus { get; }

        /// <summary>
        /// Gets a value indicating whether a failover has occurred.
        /// </summary>
        public bool Failover { get; }

        public RecoveredFromBadStateEventArgs(ClientChannel channel, string previousCurrentRole, PIUpdateManagerConnectionStatus previousStatus)
        {
            Channel = channel;
            PreviousStatus = previousStatus;
            // A failover is a change of role UID, compared without regard to case, so two UIDs
            // that differ only in letter case count as the same role.
            Failover = !string.Equals(previousCurrentRole, channel.CurrentRole.Uid, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
