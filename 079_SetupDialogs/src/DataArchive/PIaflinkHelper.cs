/*
 * Waits after startup for the piaflink service to log whether it connected, by polling the local
 * message log. WaitForAfLinkConnectionMessage runs only for upgrades from recent enough 3.4
 * versions. It binds a channel to the local server and queries messages from the wizard's startup
 * time onward, until a known message appears or one minute passes. The message it finds is stored
 * in a static field shared by all instances, which the two static accessors read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using OSIsoft.PI.Net;

namespace SetupDialogs.DataArchive
{
    public class PIaflinkHelper
    {
        private readonly WizardViewModel _mWizard;
        /// <summary>
        /// Last connection-related message found by any instance; null until one is found.
        /// </summary>
        static MessageEntry _sentinelMessageEntry;

        private const int IdConnectionFailed17004 = 17004;
        private const int IdConnectionSucceeded17005 = 17005;
        private const int IdCriticalError17028 = 17028;

        public PIaflinkHelper(WizardViewModel wizard)
        {
            _mWizard = wizard;
        }

        public static bool IsCachedMessageIndicativeOfConnectionFailure()
        {
            // False while nothing is cached, because the null-conditional yields null, which never
            // equals 17004.
            return _sentinelMessageEntry?.ID == IdConnectionFailed17004;
        }

        public static MessageEntry GetCachedConnectionMessage()
        {
            return _sentinelMessageEntry;
        }

        /// <summary>
        /// Returns the first matching message, or null when the check is skipped or one minute
        /// passes without a match.
        /// </summary>
        public MessageEntry WaitForAfLinkConnectionMessage()
        {
            Logger.LogMessage("WaitForAfLinkConnectionMessage> Previous Data Archive Version String: \"{0}\"", SetupIniHelper.GetPreviousDataArchiveVersionString());

            // An empty previous version string fails this test, so the wait is skipped in that
            // case.
            if (!SetupIniHelper.GetPreviousDataArchiveVersionString().StartsWith("3.4."))
            {
                // This is a new install because PreviousDataArchiveVersionString value is empty, or  starts with something else 
                Logger.LogMessage("Skipping WaitForAfLinkConnectionMessage check because a new install was detected");
                return null;
            }

            Version previousVersion = new Version(SetupIniHelper.GetPreviousDataArchiveVersionString());

            if (previousVersion < new Version("3.4.385.0"))
            {
                Logger.LogMessage("Skipping WaitForAfLinkConnectionMessage check because this is an upgrade from {0}", SetupIniHelper.GetPreviousDataArchiveVersionString());
                return null;
            }

            ConnectionManager.AddApplicationID("00000000-0000-0000-0000-000000000000");

            var channel = ClientChannel.BindToServer(Environment.MachineName, null, false);

            DateTime startTime = DateTime.Now;

            TimeSpan timeout = TimeSpan.FromMinutes(1);

            while (DateTime.Now - startTime < timeout)
            {
                var messages = GetPiAflinkMessages(channel).ToList();
                // Connection-failed or connection-succeeded messages take priority over the
                // critical error message when both appear in the same batch.
                foreach (MessageEntry message in messages.Where(message => message.ID == IdConnectionFailed17004 || message.ID == IdConnectionSucceeded17005))
                {
                    Logger.LogMessage("WaitForAfLinkConnectionMessage> Found piaflink connection message Id {0}", message.ID);
                    _sentinelMessageEntry = message;
                    return message;
                }

                foreach (MessageEntry message in messages.Where(message => message.ID == IdCriticalError17028))
                {
                    Logger.LogMessage("WaitForAfLinkConnectionMessage> Found piaflink message Id {0}", message.ID);
                    _sentinelMessageEntry = message;
                    return message;
                }

                // Polls every two seconds. Each pass reads the whole window from startup again, so
                // earlier messages are also found on later passes.
                Thread.Sleep(TimeSpan.FromSeconds(2));
            }
            return null;
        }

        private IEnumerable<MessageEntry> GetPiAflinkMessages(ClientChannel channel)
        {
            // The window starts at the wizard's startup time so that messages logged by piaflink
            // earlier in this setup run are included.
            DateTime iterateStart = _mWizard.StartupTime;
            DateTime iterateEnd = DateTime.Now;

            Logger.LogMessage("Searching for all piaflink messages from {0} to {1}.", iterateStart.ToString(CultureInfo.InvariantCulture), iterateEnd.ToString(CultureInfo.InvariantCulture));
            MessageQuery messageQuery = new MessageQuery(iterateStart, iterateEnd)
            {
                Program = "piaflink"
            };
            return MessageReader.Query(channel, messageQuery);
        }
    }
}
