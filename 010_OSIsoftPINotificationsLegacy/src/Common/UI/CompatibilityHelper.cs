/*
 * Tracks an AF server version string and derives from it whether e-mail search is supported. The
 * constructor and the ServerVersion setter both run ServerVersionChanged, which parses the string
 * and recomputes the flag, so IsEmailSearchSupported always matches the current version.
 */
namespace OSIsoft.PINotifications.Legacy.Common.UI
{
    using NLog;
    using System;

    internal class CompatibilityHelper : ICompatibilityHelper
    {
        public CompatibilityHelper(string version)
        {
            _serverVersion = version;

            _Logger.Debug("Initializing compatibility helper with version: " + version);

            ServerVersionChanged();
        }

        public string ServerVersion
        {
            get
            {
                return _serverVersion;
            }
            set
            {
                // Skipping an equal value avoids reparsing and repeated log entries.
                if (value != _serverVersion)
                {
                    _serverVersion = value;
                    ServerVersionChanged();
                }
            }
        }

        public bool IsEmailSearchSupported
        {
            get
            {
                return _isEmailSearchSupported;
            }
        }

        private void ServerVersionChanged()
        {
            AFVersionHelper v;
            if(AFVersionHelper.TryParse(_serverVersion, out v))
            {
                _Logger.Debug("Compatibility helper version changed to: " + _serverVersion);

                UpdateIsEmailSearchSupported(v.Version);
            }
            else
            {
                // An unparsable string turns the feature off instead of keeping the flag from the
                // previous version.
                _Logger.Error("Unable to parse AF Server Version " + _serverVersion + ".");
                _isEmailSearchSupported = false;
            }
        }

        private void UpdateIsEmailSearchSupported(Version currentVersion)
        {
            // The check is inclusive: 2.10.0 itself qualifies, while 2.9.x does not, because
            // Version compares component by component and 10 is greater than 9.
            _isEmailSearchSupported = currentVersion >= new Version(2, 10, 0);
        }

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        private string   _serverVersion;
        private bool     _isEmailSearchSupported;
    }
}
