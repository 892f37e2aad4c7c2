/*
 * Moves the global options dialog's settings between the PI SDK, the registry and the dialog's
 * controls. On load it builds two collections: every login protocol known, and mappedOptNames,
 * which maps each protocol's display text (the pair's name) to its real option name (the pair's
 * value). It then fills the two list boxes. On save it walks the order list box, turns each
 * display entry back into an option name through that map, and writes the results out.
 * saveOptionsInfo and DisplayName read mappedOptNames as loadOptionsInfo built it, so a load must
 * come first. The Save fields keep the last values loaded or written.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using PISDKCommon;

namespace OSIsoft.PISDKControls
{
    public partial class GlobalOptionsDlg
    {
        // Names of the environment options behind the two server name resolution check boxes.
        const string AutoAddOptionName = "AUTOADDSERVERS";
        const string RetrieveIPOptionName = "RETRIEVEIPADDRESS";
        // Value keeping the order of the login (authentication) protocols, under SDKRegName.
        const string AuthOptionsKeyName = "AUTHENTICATIONOPTIONS";

        /// <summary>
        /// Reads the options into the dialog: the login protocols (all the SDK knows, and the
        /// order in use), the server name resolution options, and from the registry the machine's
        /// and the user's default servers, whether the default is set per user and whether a login
        /// prompt is allowed.
        /// </summary>
        private void loadOptionsInfo()
        {
            // piSDK is cast to reach the options interface, which holds both the authentication
            // and the environment getters used below.
            PISDK.IPISDKOptions sdkOptions = (PISDK.IPISDKOptions)piSDK;
            // The protocols currently in use, in their current order; they also stand in for the
            // full list if the constants lookup fails.
            currAuthOptions = sdkOptions.GetAuthenticationOptions();
            allAuthOptions = new NamedValuesClass();
            mappedOptNames = new NamedValuesClass();
            try
            {
                // A missing or unreadable constants table throws, and the catch then offers only
                // the protocols in use.
                foreach (NamedValue option in piSDK.PIConstants["AuthenticationOptionsConstants"])
                {
                    object value = option.Value;
                    // Add takes its value by ref, so each value is copied into a local first.
                    allAuthOptions.Add(option.Name, ref value);
                }
            }
            catch (Exception)
            {
                // No list of protocols: the ones in use are all that can be offered.
                allAuthOptions = currAuthOptions;
            }

            availProtLB.Items.Clear();
            foreach (NamedValue option in allAuthOptions)
            {
                // Options with an integer value get translated text from Utility; any other option
                // is shown by its raw name.
                string display = option.Value is int ? Utility.getTranslatedOptName(piSDK, option) : option.Name;
                object name = option.Name;
                // The display text becomes the key and the option name the value, so a saved
                // list-box entry can be traced back to the name the SDK uses.
                mappedOptNames.Add(display, ref name);
                availProtLB.Items.Add(display);
            }

            // Both keys are opened read-only and are null when the key does not exist.
            RegistryKey machineKey = Registry.LocalMachine.OpenSubKey(SDKRegName, false);
            RegistryKey userKey = Registry.CurrentUser.OpenSubKey(SDKRegName, false);
            // The order is read as a multi-string value; if the value is missing or of another
            // kind, the as cast gives null.
            string[] order = machineKey == null ? null : machineKey.GetValue(AuthOptionsKeyName) as string[];
            protOrderLB.Items.Clear();
            // Without a stored order, the order the SDK reports for the protocols in use is shown
            // instead.
            if (order == null)
            {
                List<string> current = new List<string>();
                foreach (NamedValue option in currAuthOptions)
                    current.Add(option.Name);
                order = current.ToArray();
            }
            foreach (string name in order)
                protOrderLB.Items.Add(DisplayName(name));

            NamedValues environment = sdkOptions.GetEnvironmentOptions();
            // OptionFlag reduces each option to 0 or 1, and an option that is missing reads as 0.
            SaveAutoAdd = OptionFlag(environment, AutoAddOptionName);
            SaveRetrieveIP = OptionFlag(environment, RetrieveIPOptionName);
            autoAddCB.Checked = SaveAutoAdd > 0;
            resolveNameCB.Checked = SaveRetrieveIP > 0;
            // IP address retrieval can only be changed while servers are added automatically.
            resolveNameCB.Enabled = autoAddCB.Checked;

            // The registry is read only on the first load; later loads reuse the Save fields,
            // which saveOptionsInfo keeps up to date.
            if (!registryDataFetched)
            {
                // With no machine key, the defaults are: not set per user (0), login prompt
                // allowed (1), and SaveDefaultServer as the machine's default server.
                SaveDefByUser = machineKey == null ? 0 : Convert.ToInt32(machineKey.GetValue(DefByUserKeyName, 0));
                SaveAllowLogin = machineKey == null ? 1 : Convert.ToInt32(machineKey.GetValue(AllowLoginKeyName, 1));
                machineDefaultSrv = machineKey == null ? SaveDefaultServer : (string)machineKey.GetValue(DefServerKeyName, SaveDefaultServer);
                userDefaultSrv = userKey == null ? "" : (string)userKey.GetValue(DefServerKeyName, "");
                // The server names as first read are kept apart from the values the user may
                // change.
                initDefServerName = machineDefaultSrv;
                initUsrServerName = userDefaultSrv;
                registryDataFetched = true;
            }
            allowLoginCB.Checked = SaveAllowLogin > 0;
            enableAuthenticationProtocols(false);
        }

        /// <summary>
        /// Writes the options back: the protocol order, per-user default and login prompt to the
        /// registry, the server name resolution options to the SDK's environment options.
        /// </summary>
        private void saveOptionsInfo()
        {
            // CreateSubKey opens the machine key for writing and creates it if needed; without
            // write rights under the local machine hive it throws.
            RegistryKey machineKey = Registry.LocalMachine.CreateSubKey(SDKRegName);
            List<string> order = new List<string>();
            // Each display entry is looked up in the map; the last pair with that name wins, and
            // an entry with no pair is saved as it is shown.
            foreach (string display in protOrderLB.Items)
            {
                NamedValue name = null;
                foreach (NamedValue mapped in mappedOptNames)
                {
                    if (mapped.Name == display)
                        name = mapped;
                }
                order.Add(name == null ? display : (string)name.Value);
            }
            // Written as a multi-string so that the next load can read it back as a string array.
            machineKey.SetValue(AuthOptionsKeyName, order.ToArray(), RegistryValueKind.MultiString);
            machineKey.SetValue(DefByUserKeyName, overrideSrvCB.Checked ? 1 : 0, RegistryValueKind.DWord);
            machineKey.SetValue(AllowLoginKeyName, allowLoginCB.Checked ? 1 : 0, RegistryValueKind.DWord);
            // An empty pick leaves the stored machine default as it was.
            if (pickListForCurrent.SelectedServerName != "")
                machineKey.SetValue(DefServerKeyName, pickListForCurrent.SelectedServerName);
            machineKey.Close();
            // The user's default is written only when the per-user override is checked and a
            // server is picked; otherwise any existing user value stays.
            if (overrideSrvCB.Checked && pickListOverride.SelectedServerName != "")
            {
                RegistryKey userKey = Registry.CurrentUser.CreateSubKey(SDKRegName);
                userKey.SetValue(DefServerKeyName, pickListOverride.SelectedServerName);
                userKey.Close();
            }

            // Only the two name resolution options are sent, each as 1 or 0.
            NamedValues environment = new NamedValuesClass();
            object autoAdd = autoAddCB.Checked ? 1 : 0;
            object retrieveIP = resolveNameCB.Checked ? 1 : 0;
            environment.Add(AutoAddOptionName, ref autoAdd);
            environment.Add(RetrieveIPOptionName, ref retrieveIP);
            ((PISDK.IPISDKOptions)piSDK).SetEnvironmentOptions(environment, true);

            // The Save fields now match what was written, so a later load, which skips the
            // registry, shows these values.
            SaveDefByUser = overrideSrvCB.Checked ? 1 : 0;
            SaveAllowLogin = allowLoginCB.Checked ? 1 : 0;
            SaveAutoAdd = (int)autoAdd;
            SaveRetrieveIP = (int)retrieveIP;
            isProcotolListChanged = false;
        }

        /// <summary>
        /// Searches the map in the reverse direction from saveOptionsInfo: it finds the pair whose
        /// value is the option name and returns that pair's display text. The first match is taken,
        /// and an unmapped name comes back unchanged.
        /// </summary>
        private string DisplayName(string optionName)
        {
            foreach (NamedValue mapped in mappedOptNames)
            {
                if ((string)mapped.Value == optionName)
                    return mapped.Name;
            }
            return optionName;
        }

        /// <summary>
        /// Compares names ignoring case, so "autoaddservers" still matches. Any nonzero value gives
        /// 1; for example, 2 gives 1 and 0 gives 0. An absent option gives 0. A value that
        /// Convert.ToInt32 cannot parse throws.
        /// </summary>
        private static int OptionFlag(NamedValues options, string name)
        {
            foreach (NamedValue option in options)
            {
                if (option.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    return Convert.ToInt32(option.Value) != 0 ? 1 : 0;
            }
            return 0;
        }
    }
}
