/*
 * Validates the Windows service account for buffering and lets the user browse for one with the
 * directory object picker. Both jobs read and write the BufferingSettingsGlobal held in
 * DataContext, so DataContext must be that type before any handler or IsWindowsAccountValid runs.
 * IsWindowsAccountValid is called from outside the panel. It tries the typed credentials against
 * the local machine and then the domain, shows or hides the error grid, and on success stores the
 * password in the settings. Editing the account name or password hides the error again, and
 * browsing writes the chosen account name into the settings.
 */
using System;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using OSIsoft.SMT.Controls;

namespace OSIsoft.SMT.Buffering
{
	/// <summary>
	/// Interaction logic for PanelWindowsSecurity.xaml
	/// </summary>
	public partial class PanelWindowsSecurity : System.Windows.Controls.UserControl
	{
		//---------------------------------------------------------------------
		#region Members
		bool _loadedOnce = false;
		#endregion
		//---------------------------------------------------------------------
		/// <summary>
		/// Constructor of PanelWindowsSecurity
		/// </summary>
		public PanelWindowsSecurity()
		{
			InitializeComponent();
		}
        //---------------------------------------------------------------------
        internal bool IsWindowsAccountValid()
        {
            // Starts as true, so an account that is not a Windows user, or one equal to the
            // original account, passes without any credential check.
            bool isValid = true;

            // The cast throws InvalidCastException if DataContext holds some other type.
            BufferingSettingsGlobal settings = (BufferingSettingsGlobal)DataContext;

            // Only a Windows user account that differs from OriginalBufferingAccountInformation is
            // checked, as compared by that type's Equals.
            if ((settings.BufferingAccountInformation.BufferingServiceAccountType == ServiceAccountInformation.AccountType.WindowsUser) &&
                (!settings.BufferingAccountInformation.Equals(settings.OriginalBufferingAccountInformation)))
            {
                if (!String.IsNullOrEmpty(settings.BufferingAccountInformation.AccountName))
                {
                    // Extract the domain if specified
                    string user;
                    // A name with a backslash is split into domain and user so that the "."
                    // shorthand for the local machine can be expanded.
                    if (settings.BufferingAccountInformation.AccountName.Contains("\\"))
                    {
                        string[] userArray = settings.BufferingAccountInformation.AccountName.Split('\\');
                        string domain = userArray[0];
                        user = userArray[1];
                        if (domain == ".")
                        {
                            // For example ".\svc" becomes the machine name, a backslash and "svc",
                            // because the credential stores do not accept "." as a domain.
                            user = Environment.MachineName + "\\" + user;
                        }
                        else
                        {
                            // Any other domain keeps the full name as typed, for example
                            // "DOMAIN\svc".
                            user = settings.BufferingAccountInformation.AccountName;
                        }
                    }
                    else
                    {
                        // A bare name with no domain is passed to the credential checks unchanged.
                        user = settings.BufferingAccountInformation.AccountName;
                    }

                    // Trim off potential whitespace that comes from Active Directory object picker e.g. 
                    // DOMAIN\user or Machine\user
                    user = user.Trim();

                    // Declared outside the try block so that the finally block can dispose the
                    // context even when its constructor or ValidateCredentials throws.
                    System.DirectoryServices.AccountManagement.PrincipalContext pc = null;
                    // Set to true whenever a check throws; at this point it forces the domain
                    // check below.
                    bool avaiable = false;
                    try
                    {
                        pc = new System.DirectoryServices.AccountManagement.PrincipalContext(System.DirectoryServices.AccountManagement.ContextType.Machine);
                        // First check, against the local machine's account store.
                        isValid = pc.ValidateCredentials(user, textBoxPassword.Password);
                    }
                    catch (Exception)    // Validate credentials may throw in some circumstances e.g. if PI is installed in the general domain and the
                    {                    // account being used resides in the general domain, but this machine is also joined to the same domain.  This 
                        avaiable = true; // is known to cause problems for Windows Server 2003.
                    }
                    finally
                    {
                        if (pc != null)
                        {
                            pc.Dispose();
                        }
                    }

                    // The domain check runs when the machine check threw or rejected the
                    // credentials, and its result replaces the machine result. If the domain check
                    // throws, isValid keeps the earlier value.
                    if (avaiable || (!isValid))
                    {
                        // Now try it against domain account
                        System.DirectoryServices.AccountManagement.PrincipalContext pc2 = null;
                        try
                        {
                            pc2 = new System.DirectoryServices.AccountManagement.PrincipalContext(System.DirectoryServices.AccountManagement.ContextType.Domain);
                            // Second check, against the domain this machine belongs to.
                            isValid = pc2.ValidateCredentials(user, textBoxPassword.Password);
                        }
                        catch (Exception)
                        {
                            avaiable = true;
                        }
                        finally
                        {
                            if (pc2 != null)
                            {
                                pc2.Dispose();
                            }
                        }

                        // IsValidAccount check actually resolve virtual service account, but ValidateCredentials will not treat virtual service account as valid user.
                        if (isValid == false)
                        {
                            try
                            {
                                // Resolves the name to its SID, and Translate throws if the name
                                // cannot be mapped. A SID starting with S-1-5-80, the NT SERVICE
                                // authority, is accepted even though its password check failed.
                                NTAccount ntAccount = new NTAccount(user);
                                string sid = ntAccount.Translate(typeof(System.Security.Principal.SecurityIdentifier)).Value;
                                if (sid.StartsWith("S-1-5-80"))
                                {
                                    isValid = true;
                                }
                            }
                            catch (Exception)
                            {
                                avaiable = true;
                            }
                        }
                    }
                }
                else
                {
                    // An empty or null account name is always invalid.
                    isValid = false;
                }
                if (!isValid)
                {
                    // A failed check shows the localized warning and leaves the settings password
                    // unchanged.
                    textBlockWarningMessage.Text = OSIsoft.SMT.Buffering.Properties.Resources.Invalid_username_or_password_;
                    gridWindowsAccountError.Visibility = Visibility.Visible;
                }
                else
                {
                    gridWindowsAccountError.Visibility = System.Windows.Visibility.Collapsed;
                    // The password is stored only after a successful check, as a copy of the box's
                    // SecurePassword.
                    settings.BufferingAccountInformation.Password = textBoxPassword.SecurePassword.Copy();
                }
            }
            // True when the account passed or was never checked, and false otherwise.
            return isValid;
        }

        private void textBoxPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            BufferingSettingsGlobal settings = (BufferingSettingsGlobal)DataContext;
            // Any password edit hides a stale error until the next validation.
            gridWindowsAccountError.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void textBoxWindowsAccount_TextChanged(object sender, TextChangedEventArgs e)
        {
            BufferingSettingsGlobal settings = (BufferingSettingsGlobal)DataContext;
            // A new account name clears the password, so a password typed for one account is not
            // checked against another.
            textBoxPassword.Password = String.Empty;
            gridWindowsAccountError.Visibility = System.Windows.Visibility.Collapsed;
        }
        private void buttonBrowseWindowsAccounts_Click(object sender, RoutedEventArgs e)
        {
            ADPicker adPicker;
            // If the picker cannot be created, an error box names the failure and browsing stops
            // with no change to the settings.
            try
            {
                adPicker = new ADPicker();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show(Globals.GetParentWindow(this), "Unable to display Active Directory Object Picker.", Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // The Default* settings apply to the starting scope, the uplevel joined domain. The
            // others apply to the extra scopes set below.
            adPicker.DefaultDownlevelFilter =
                adPickerDownlevelFilter.DSOP_DOWNLEVEL_FILTER_USERS |
                adPickerDownlevelFilter.DSOP_DOWNLEVEL_FILTER_LOCAL_GROUPS |
                adPickerDownlevelFilter.DSOP_DOWNLEVEL_FILTER_GLOBAL_GROUPS |
                adPickerDownlevelFilter.DSOP_DOWNLEVEL_FILTER_ALL_WELLKNOWN_SIDS;
            adPicker.DefaultScopeFormat =
                adPickerScopeFormat.DSOP_SCOPE_FLAG_STARTING_SCOPE |
                adPickerScopeFormat.DSOP_SCOPE_FLAG_WANT_PROVIDER_WINNT |
                adPickerScopeFormat.DSOP_SCOPE_FLAG_WANT_SID_PATH |
                adPickerScopeFormat.DSOP_SCOPE_FLAG_DEFAULT_FILTER_USERS |
                adPickerScopeFormat.DSOP_SCOPE_FLAG_DEFAULT_FILTER_GROUPS;
            adPicker.DefaultScopeType = adPickerScopeType.DSOP_SCOPE_TYPE_UPLEVEL_JOINED_DOMAIN;
            // The starting scope also lists computers, while the extra scopes in UplevelFilter do
            // not.
            adPicker.DefaultUplevelFilter =
                adPickerUplevelFilter.DSOP_FILTER_INCLUDE_ADVANCED_VIEW |
                adPickerUplevelFilter.DSOP_FILTER_USERS |
                adPickerUplevelFilter.DSOP_FILTER_BUILTIN_GROUPS |
                adPickerUplevelFilter.DSOP_FILTER_WELL_KNOWN_PRINCIPALS |
                adPickerUplevelFilter.DSOP_FILTER_UNIVERSAL_GROUPS_SE |
                adPickerUplevelFilter.DSOP_FILTER_GLOBAL_GROUPS_SE |
                adPickerUplevelFilter.DSOP_FILTER_DOMAIN_LOCAL_GROUPS_SE |
                adPickerUplevelFilter.DSOP_FILTER_COMPUTERS;
            adPicker.DownlevelFilter =
                adPickerDownlevelFilter.DSOP_DOWNLEVEL_FILTER_USERS |
                adPickerDownlevelFilter.DSOP_DOWNLEVEL_FILTER_LOCAL_GROUPS |
                adPickerDownlevelFilter.DSOP_DOWNLEVEL_FILTER_GLOBAL_GROUPS |
                adPickerDownlevelFilter.DSOP_DOWNLEVEL_FILTER_ALL_WELLKNOWN_SIDS;
            // Results come back as ADsPaths. WANT_SID_PATH asks for SID-form paths where possible,
            // and the parsing below handles both forms.
            adPicker.ReturnFormat = adPickerReturnFormat.ADsPath;
            adPicker.ScopeFormat =
                adPickerScopeFormat.DSOP_SCOPE_FLAG_WANT_PROVIDER_WINNT |
                adPickerScopeFormat.DSOP_SCOPE_FLAG_WANT_SID_PATH |
                adPickerScopeFormat.DSOP_SCOPE_FLAG_WANT_DOWNLEVEL_BUILTIN_PATH |
                adPickerScopeFormat.DSOP_SCOPE_FLAG_DEFAULT_FILTER_USERS |
                adPickerScopeFormat.DSOP_SCOPE_FLAG_DEFAULT_FILTER_GROUPS;
            // Extra scopes the user can switch to: the target computer, joined and external
            // domains, the enterprise domain and the global catalog.
            adPicker.ScopeType =
                adPickerScopeType.DSOP_SCOPE_TYPE_TARGET_COMPUTER |
                adPickerScopeType.DSOP_SCOPE_TYPE_DOWNLEVEL_JOINED_DOMAIN |
                adPickerScopeType.DSOP_SCOPE_TYPE_ENTERPRISE_DOMAIN |
                adPickerScopeType.DSOP_SCOPE_TYPE_GLOBAL_CATALOG |
                adPickerScopeType.DSOP_SCOPE_TYPE_EXTERNAL_UPLEVEL_DOMAIN |
                adPickerScopeType.DSOP_SCOPE_TYPE_EXTERNAL_DOWNLEVEL_DOMAIN;
            adPicker.TargetComputer = null;
            adPicker.UplevelFilter =
                adPickerUplevelFilter.DSOP_FILTER_INCLUDE_ADVANCED_VIEW |
                adPickerUplevelFilter.DSOP_FILTER_USERS |
                adPickerUplevelFilter.DSOP_FILTER_BUILTIN_GROUPS |
                adPickerUplevelFilter.DSOP_FILTER_WELL_KNOWN_PRINCIPALS |
                adPickerUplevelFilter.DSOP_FILTER_UNIVERSAL_GROUPS_SE |
                adPickerUplevelFilter.DSOP_FILTER_GLOBAL_GROUPS_SE |
                adPickerUplevelFilter.DSOP_FILTER_DOMAIN_LOCAL_GROUPS_SE;

            DialogResult result;
            Window parent = Globals.GetParentWindow(this);
            // With a parent window the picker opens modal to it; without one it opens with no
            // owner.
            if (parent != null)
            {
                result = adPicker.ShowDialog(Win32Window.GetIWin32Window(parent));
            }
            else
            {
                result = adPicker.ShowDialog();
            }
            // Only an OK result with at least one selection changes the settings, and only the
            // first selection is used. GetUpperBound(0) is -1 for an empty array.
            if (result == DialogResult.OK)
            {
                BufferingSettingsGlobal settings = (BufferingSettingsGlobal)DataContext;

                if (adPicker.ReturnValues != null)
                {
                    if (adPicker.ReturnValues.GetUpperBound(0) > -1)
                    {
                        string path = adPicker.ReturnValues[0].ToString();
                        // The marker comes from a non-localizable resource; a path without it
                        // takes the ADsPath branch below.
                        int sidIndex = path.IndexOf(OSIsoft.SMT.Buffering.Properties.NonLocalizable.SID_);
                        if (sidIndex != -1)
                        {
                            // Extract SID
                            path = path.Substring(sidIndex + 4, path.Length - (sidIndex + 4 + 1));

                            // Must have even number of chars
                            if ((path.Length % 2) == 1)
                            {
                                // Pads an odd-length hex string so the pairs line up, for example
                                // "A1F" becomes "0A1F".
                                path = "0" + path;
                            }

                            // Convert string into buffer of bytes
                            byte[] sidBuffer = new byte[path.Length / 2];
                            for (int i = 0; i < sidBuffer.Length; i++)
                            {
                                // Each pair of hex digits becomes one byte, so "0A1F" gives the
                                // bytes 0x0A and 0x1F.
                                sidBuffer[i] = Convert.ToByte(path.Substring(i * 2, 2), 16);
                            }

                            try
                            {
                                // Parses the bytes as a binary SID and resolves it to a name in
                                // DOMAIN\name form.
                                SecurityIdentifier sid = new SecurityIdentifier(sidBuffer, 0);

                                settings.BufferingAccountInformation.AccountName = sid.Translate(typeof(NTAccount)).Value;
                            }
                            catch (IdentityNotMappedException)
                            {
                                // Just ignore if the SID is not valid and fallthrough
                            }
                            catch (Exception ex)
                            {
                                string message = String.Format(Properties.Resources.Error_resolving_Windows_Security_SID_to_an_account_name____0_, ex.Message);
                                string caption = Properties.Resources.Windows_Security_Error;
                                System.Windows.Forms.MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        else
                        {
                            // ADsPath is in the form WinNT://Domain/User
                            string adsPath = path;

                            // Ensure that if path begins WinNT: we only take the final two components.
                            int colonIndex = adsPath.IndexOf(':');
                            if (colonIndex != -1)
                            {
                                adsPath = adsPath.Substring(colonIndex + 1);
                            }
                            while (adsPath.StartsWith("//"))
                            {
                                adsPath = adsPath.Substring(2);
                            }

                            // Keeps only the last two path segments. For "DOMAIN/host/svc" the
                            // last slash is at 11, the search back from 10 finds the slash at 6,
                            // and the result is "host/svc". For "DOMAIN/svc" no earlier slash
                            // exists and the path stays whole.
                            int endSlashIndex = adsPath.LastIndexOf('/');
                            if (endSlashIndex != -1)
                            {
                                int startSlashIndex = adsPath.LastIndexOf('/', endSlashIndex - 1, endSlashIndex);
                                if (startSlashIndex != -1)
                                {
                                    adsPath = adsPath.Substring(startSlashIndex + 1);
                                }
                            }

                            adsPath = adsPath.Replace('/', '\\');
                            try
                            {
                                // The NTAccount(string) constructor does not look the name up, so
                                // the name is stored without being resolved.
                                NTAccount ntAccount = new NTAccount(adsPath);
                                settings.BufferingAccountInformation.AccountName = ntAccount.ToString();
                            }
                            catch (IdentityNotMappedException)
                            {
                                // Just ignore if the SID is not valid and fallthrough
                            }
                            catch (Exception ex)
                            {
                                string message = String.Format(Properties.Resources.Error_resolving_Windows_Security_SID_to_an_account_name____0_, ex.Message);
                                string caption = Properties.Resources.Windows_Security_Error;
                                System.Windows.Forms.MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }
            }
        }
        #region Private Methods
        /// <summary>
        /// Event for the loaded event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control is re-added to the visual tree; the flag
            // limits this block to the first time.
            if (!_loadedOnce)
            {
                BufferingSettingsGlobal settings = (BufferingSettingsGlobal)DataContext;
                _loadedOnce = true;
            }
        }

        #endregion
	}
}
