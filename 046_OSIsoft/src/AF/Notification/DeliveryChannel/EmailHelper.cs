/*
 * Keeps process-wide SMTP settings for the email delivery channel, read from the configuration
 * store of a PISystem, and builds a primary and a backup SmtpClient from them. Initialize loads
 * the settings on first use or when a different system is passed. LoadConfigurationFromPISystem
 * compares each value read with the cached one and rebuilds a client only when its host or port
 * changed. It raises GlobalConfigurationChanged when anything differed. Each setting is read in
 * its own try block, so one bad value does not stop the rest from loading. TryReadImageType
 * separately maps a file extension to an image MIME type.
 */
using System;
using System.Net.Mail;
using NLog;
using OSIsoft.AF;
using OSIsoft.PINotifications.Internal.Legacy;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    internal class EmailHelper
    {
        /// <summary>
        /// Both ports start at 25; a missing or unparseable port parameter keeps the current value.
        /// </summary>
        private int _smtpServerPort = 25;
        private int _smtpServerBackupPort = 25;

        private string _smtpServerName;
        private string _smtpServerBackupName;
        private string _fromEmail;

        /// <summary>
        /// Seconds; CreateSmtpClient multiplies by 1000 for SmtpClient.Timeout.
        /// </summary>
        private int _smtpClientSendTimeout = 10;
        /// <summary>
        /// Fail-back time in seconds, only loaded and compared here.
        /// </summary>
        private double _failBackTime = 600;
        private SmtpClient _smtpPrimary;
        private SmtpClient _smtpBackup;
        private bool _isInitialized;

        private PISystem _system;

        public event EventHandler GlobalConfigurationChanged;
        private static readonly ILogger _Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Single shared instance, so all callers see the same clients and settings.
        /// </summary>
        public static EmailHelper Instance { get; } = new EmailHelper();

        internal string FromEmail { get { return _fromEmail; } }
        internal bool IsConfigured
        {
            // A client stays null when its server name is empty, so this is true once either host
            // is named.
            get { return _smtpPrimary != null || _smtpBackup != null; }
        }

        internal static bool TryReadImageType(string fileName, out string fileExtension, out string mimeType)
        {
            // With no dot LastIndexOf gives -1, so index becomes 0 and fails the test; a trailing
            // dot makes index equal the length. Example: "chart.PNG" gives index 6, extension
            // "png", type "image/png".
            int index = fileName.LastIndexOf('.') + 1;
            if (index > 0 && index < fileName.Length)
            {
                fileExtension = fileName.Substring(index).ToLowerInvariant();
                if (fileExtension == "png")
                {
                    mimeType = "image/png";
                }
                else if (fileExtension == "jpg" || fileExtension == "jpeg")
                {
                    mimeType = "image/jpeg";
                }
                else if (fileExtension == "gif")
                {
                    mimeType = "image/gif";
                }
                else if (fileExtension == "tif" || fileExtension == "tiff")
                {
                    mimeType = "image/tiff";
                }
                else
                {
                    // For an unknown extension fileExtension still holds the lowercased extension
                    // while false is returned.
                    mimeType = null;
                    return false;
                }

                return true;
            }


            fileExtension = null;
            mimeType = null;
            return false;
        }

        internal void LoadConfigurationFromPISystem(PISystem system)
        {
            bool changed = false;

            // A different system alone counts as a change, even if every value read matches.
            if (_system != system)
            {
                _system = system;
                changed = true;
            }

            try
            {
                // Read before the server blocks so any client built below gets the current
                // timeout; a timeout change alone does not rebuild existing clients.
                string sendTimeoutSeconds = GetConfigurationParameter(AN.Constant.EmailParameters.SMTPSendTimeout);

                if (!string.IsNullOrEmpty(sendTimeoutSeconds))
                {
                    // Convert.ToInt32 throws on non-numeric text, and the empty catch keeps the
                    // previous timeout.
                    int x = Convert.ToInt32(sendTimeoutSeconds);
                    if (_smtpClientSendTimeout != x)
                    {
                        _smtpClientSendTimeout = x;
                        changed = true;
                    }
                }
            }
            catch { }

            try
            {
                string backupFailBackTimeSeconds = GetConfigurationParameter(AN.Constant.EmailParameters.SMTPBackupFailBackTime);

                if (!string.IsNullOrEmpty(backupFailBackTimeSeconds))
                {
                    int x = Convert.ToInt32(backupFailBackTimeSeconds);
                    if (_failBackTime != x)
                    {
                        _failBackTime = x;
                        changed = true;
                    }
                }
            }
            catch { }

            try
            {
                string name = GetConfigurationParameter(AN.Constant.EmailParameters.SMTPServer);
                int port = _smtpServerPort;
                // TryParse sets port to 0 on failure, including a null parameter, so it is reset
                // to the cached port.
                if (!int.TryParse(GetConfigurationParameter(AN.Constant.EmailParameters.SMTPServerPort), out port))
                    port = _smtpServerPort;

                // Example: the same name with the port changing from 25 to 587 rebuilds the
                // client; an empty name makes CreateSmtpClient return null, clearing the primary
                // client.
                if (_smtpServerName != name || _smtpServerPort != port)
                {
                    _smtpServerName = name;
                    _smtpServerPort = port;
                    _smtpPrimary = CreateSmtpClient(_smtpServerName, _smtpClientSendTimeout, _smtpServerPort);
                    changed = true;
                }
            }
            catch (Exception primaryEx)
            {
                // Only the primary block logs its error; the other blocks ignore failures.
                _Logger.Warn(primaryEx, "Error when parsing primary smtp configuration");
            }

            try
            {
                string backupName = GetConfigurationParameter(AN.Constant.EmailParameters.BackupSMTPServer);
                int backupPort = _smtpServerBackupPort;
                if (!int.TryParse(GetConfigurationParameter(AN.Constant.EmailParameters.BackupSMTPServerPort), out backupPort))
                    backupPort = _smtpServerBackupPort;

                if (_smtpServerBackupName != backupName || _smtpServerBackupPort != backupPort)
                {
                    _smtpServerBackupName = backupName;
                    _smtpServerBackupPort = backupPort;
                    _smtpBackup = CreateSmtpClient(_smtpServerBackupName, _smtpClientSendTimeout, _smtpServerBackupPort);
                    changed = true;
                }
            }
            catch { }

            try
            {
                string from = GetConfigurationParameter(AN.Constant.EmailParameters.SenderEmail);

                if (_fromEmail != from)
                {
                    _fromEmail = from;
                    changed = true;
                }
            }
            catch { }

            // Marked loaded even if some reads failed, so Initialize will not reload until a
            // different non-null system is passed.
            _isInitialized = true;
            if (changed)
                OnGlobalConfigurationChanged();
        }

        internal void Initialize(PISystem system)
        {
            // A null system never forces a reload, though a first call with null still loads
            // because nothing is loaded yet.
            if (system != null && system != _system)
            {
                _isInitialized = false;
            }

            if (!_isInitialized)
            {
                LoadConfigurationFromPISystem(system);
            }
        }

        internal string GetConfigurationParameter(string name, string defaultValue)
        {
            try
            {
                // The existence check means a missing parameter returns defaultValue without a
                // read; any exception is logged at Debug level and also yields defaultValue.
                if (AN.ANConfigurationManager.ContainsString(_system, OSIsoft.AF.AFPlugIn.PlugInType.DeliveryChannel, Email.PlugInId, name))
                {
                    return AN.ANConfigurationManager.GetString(_system, OSIsoft.AF.AFPlugIn.PlugInType.DeliveryChannel, Email.PlugInId, name);
                }
            }
            catch(Exception ex)
            {
                _Logger.Debug(ex, "Error when reading email parameter '" + name + "'");
            }

            return defaultValue;
        }

        private string GetConfigurationParameter(string name)
        {
            return GetConfigurationParameter(name, null);
        }

        private static SmtpClient CreateSmtpClient(string smtpServerName, int timeoutSeconds, int port)
        {
            if (!string.IsNullOrEmpty(smtpServerName))
            {
                var smtpClient = new SmtpClient(smtpServerName, port)
                {
                    Timeout = timeoutSeconds * 1000,
                };
                // Mono has no default network credentials and refuses the setting; the server then
                // gets no credentials, as with UseDefaultCredentials left false.
                try { smtpClient.UseDefaultCredentials = true; } catch (NotImplementedException) { }
                return smtpClient;
            }

            return null;
        }

        private void OnGlobalConfigurationChanged()
        {
            // Raised with a null sender and empty arguments; handlers must reread the settings
            // themselves.
            if (GlobalConfigurationChanged != null)
                GlobalConfigurationChanged(null, new EventArgs());
        }
    }
}
