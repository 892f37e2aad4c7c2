/*
 * WPF value converters that turn the buffering wizard's settings and enum states into what its
 * controls show: three-state check values, visibility, enabled flags and localized text. Each
 * converter is stateless and decides only from the values passed in, so the same instance can
 * serve many bindings. The multi-value converters read only their first binding value, the
 * BufferingWizard, and switch on its current page to decide Next and Previous enablement and the
 * exit button caption. Most ConvertBack methods throw NotImplementedException, so those converters
 * work only on one-way bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using System.ComponentModel;
using OSIsoft.PI.Net;
using OSIsoft.SMT.Buffering.Properties;

using System.ServiceProcess;
using System.DirectoryServices.AccountManagement;
using System.Management;
using System.Linq;
using System.Security.Principal;
using System.Security.AccessControl;
using OSIsoft.SMT.Buffering.Configuration;
using OSIsoft.SMT.Buffering.Configuration.Commands;
using System.Windows.Forms;
using System.Security;
using System.Net.NetworkInformation;


namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// Yields true, false or null for the mapping choice of a BufferedServerSettings, where null
    /// leaves a three-state control indeterminate.
    /// </summary>
    internal class BufferedServerSettingToMappingCheckedValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            
            // The as-cast gives null both for an unset binding value and for any other type, and
            // either one shows unchecked rather than throwing.
            BufferedServerSettings data = value as BufferedServerSettings;

            if (data == null)
            {
                return false;
            }

            // Without an account SID the mapping option always reads unchecked, whatever the
            // connection type says.
            if (data.GlobalSettings.AccountSid == null)
            {
                return false;
            }

            switch (data.ConnectionType)
            {
                case MemberNode.ConnectionTypes.Unknown:
                    // Unknown has no side chosen yet, so null gives neither option a check.
                    return null;
                case MemberNode.ConnectionTypes.Trust:
                    return false;
                case MemberNode.ConnectionTypes.Mapping:
                    return true;
                default:
                    return null;
            }

        }


        /// <summary>
        /// Returns a ConnectionTypes value rather than a BufferedServerSettings: checked gives
        /// Mapping, unchecked gives Trust, and null gives Unknown.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Casting a null object to bool? yields an empty nullable instead of throwing, so an
            // indeterminate control reaches the Unknown branch; a non-bool value throws
            // InvalidCastException.
            bool? data = (bool?)value;

            if (data.HasValue)
                return data.Value == true ? MemberNode.ConnectionTypes.Mapping : MemberNode.ConnectionTypes.Trust;
            else
                return MemberNode.ConnectionTypes.Unknown;

        }
    }

    /// <summary>
    /// The mirror of the mapping converter, applied to a bare ConnectionTypes value: Trust reads
    /// checked and Mapping reads unchecked, so paired controls always show opposite states.
    /// </summary>
    internal class ConnectionTypeToTrustCheckedValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An unboxing cast, so a null or non-enum binding value throws here instead of
            // returning null.
            MemberNode.ConnectionTypes data = (MemberNode.ConnectionTypes)value;

            switch (data)
            {
                case MemberNode.ConnectionTypes.Unknown:
                    return null;
                case MemberNode.ConnectionTypes.Trust:
                    return true;
                case MemberNode.ConnectionTypes.Mapping:
                    return false;
                default:
                    return null;
            }

        }


        /// <summary>
        /// Inverse of Convert: true gives Trust, false gives Mapping, and null gives Unknown.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool? data = (bool?)value;

            if (data.HasValue)
                return data.Value == true ? MemberNode.ConnectionTypes.Trust : MemberNode.ConnectionTypes.Mapping;
            else
                return MemberNode.ConnectionTypes.Unknown;

        }
    }

    /// <summary>
    /// Only VirtualService reads checked; every other account type, including any added to the enum
    /// later, reads unchecked.
    /// </summary>
    internal class AccountTypeToVirtualServiceCheckedValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var data = (ServiceAccountInformation.AccountType)value;

            switch (data)
            {
                case ServiceAccountInformation.AccountType.VirtualService:
                    return true;

                default:
                    return false;
            }
        }


        /// <summary>
        /// Both false and null give WindowsUser, so any account type other than the two named here
        /// reads unchecked and comes back as WindowsUser.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool? data = (bool?)value;

            if (data.HasValue)
            {
                if (data.GetValueOrDefault() == true)
                    return ServiceAccountInformation.AccountType.VirtualService;
                else
                    return ServiceAccountInformation.AccountType.WindowsUser;
            }
            else
                return ServiceAccountInformation.AccountType.WindowsUser;
        }
    }

    /// <summary>
    /// Converts from BufferingVerificationStatus to Visibility state
    /// </summary>
    internal class VerificationStatusToVisibilityValueConverter : IValueConverter
    {
        /// <summary>
        /// Shows an element only when the bound status is one of those listed in the converter
        /// parameter.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var status = (MemberNode.BufferingVerificationStatus)value;

            // retrieve the list of statuses which should be shown, and convert them to an enum value
            // Parameters are expected to take the form TestStatus1|TestStatus2|TestStatus3, where TestStatus1 etc. must be enum values in the BufferingVerificationStatus enum
            string[] lstStatuses = parameter.ToString().Split(new char[] { '|' });
            // GetUpperBound(0) + 1 equals the array length, so the list is presized to one slot
            // per split token.
            var lstStatusesToShow = new List<MemberNode.BufferingVerificationStatus>(lstStatuses.GetUpperBound(0) + 1);

            // One variable is shared by the where and select clauses; the query runs item by item
            // inside AddRange, so select reads the value TryParse just wrote for that same item.
            // Example: "Queuing|Emptying" yields Queuing and then Emptying.
            MemberNode.BufferingVerificationStatus parsedEnum = MemberNode.BufferingVerificationStatus.Unknown;

            // take the status strings, parse them to enum values and add them to the list
            lstStatusesToShow.AddRange(from item in lstStatuses where Enum.TryParse(item, out parsedEnum) select parsedEnum);

            // With the parameter "Queuing|Emptying", the status Emptying is Visible and Finished
            // is Collapsed; tokens that fail to parse are dropped silently, and a null parameter
            // throws at ToString above.
            return lstStatusesToShow.Contains(status) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Throws, so this converter works only on a one-way binding.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Converts from BufferingVerificationStatus to a friendly user string
    /// </summary>
    internal class VerificationStatusToStringValueConverter : IValueConverter
    {
        /// <summary>
        /// Maps each verification status to a localized caption from Resources; values not listed
        /// fall back to the same Unknown text.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var status = (MemberNode.BufferingVerificationStatus)value;

            switch (status)
            {
                case MemberNode.BufferingVerificationStatus.Unknown:
                    return Resources.Unknown;

                case MemberNode.BufferingVerificationStatus.Queuing:
                    return Resources.Buffering_data;

                case MemberNode.BufferingVerificationStatus.Starting:
                    return Resources.Enabling_buffering;

                case MemberNode.BufferingVerificationStatus.Emptying:
                    return Resources.Sending_data;

                case MemberNode.BufferingVerificationStatus.Stopping:
                    // The Stopping status is shown with the Forcing_queuing caption.
                    return Resources.Forcing_queuing;
                    
                case MemberNode.BufferingVerificationStatus.Finished:
                    return Resources.Buffering_successfully;

                default:
                    return Resources.Unknown;
            }
            
        }

        /// <summary>
        /// Throws, so this converter works only on a one-way binding.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Enables the create action only when values[0] is a BufferedServerSettings whose chosen
    /// connection type has all its required fields filled in; any other bound values are ignored.
    /// </summary>
    internal class ServerToCreateEnabledValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            BufferedServerSettings data = values[0] as BufferedServerSettings;
            if (data == null)
            {
                return false;
            }

            switch (data.ConnectionType)
            {
                case MemberNode.ConnectionTypes.Unknown:
                    return false;
                case MemberNode.ConnectionTypes.Mapping:
                    // Mapping needs only a non-empty identity.
                    if (!string.IsNullOrEmpty(data.Identity))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case MemberNode.ConnectionTypes.Trust:

                    // Trust also needs an identity before the trust target fields are checked.
                    if (string.IsNullOrEmpty(data.Identity))
                    {
                        return false;
                    }

                    // At least one way of identifying the client, IP address or machine, must be
                    // selected.
                    if (!data.TrustInformation.UseIPAddress && !data.TrustInformation.UseMachine)
                    {
                        return false;
                    }


                    // Each selected method must have a value. Example: UseIPAddress true with an
                    // empty IPAddress returns false even when Machine is filled.
                    if (data.TrustInformation.UseIPAddress)
                    {
                        if (string.IsNullOrEmpty(data.TrustInformation.IPAddress))
                        {
                            return false;
                        }
                    }

                    if (data.TrustInformation.UseMachine)
                    {
                        if (string.IsNullOrEmpty(data.TrustInformation.Machine))
                        {
                            return false;
                        }
                    }

                    return true;
                default:
                    return false;
            }

        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }


    }

    #region String Value Converters

    /// <summary>
    /// Maps a wizard page to its localized title; a page not listed gets an empty string instead of
    /// an exception.
    /// </summary>
    internal class PageStringValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var data = (PanelItem.Pages)value;
            switch (data)
            {
                case PanelItem.Pages.Welcome:
                    return Resources.Welcome;
                case PanelItem.Pages.DetectedPIServers:
                    return Resources.Detected_PI_Interfaces;
                case PanelItem.Pages.SelectPIServers:
                    return Resources.Select_Servers;
                case PanelItem.Pages.WindowsSecurity:
                    return Resources.Windows_Security;
                case PanelItem.Pages.PISecurity:
                    return Resources.PI_Data_Archive_Security;
                case PanelItem.Pages.BufferingConfiguration:
                    return Resources.Buffering_Configuration;
                case PanelItem.Pages.ServicesRestart:
                    return Resources.Services_Restart;
                case PanelItem.Pages.ConnectionVerification:
                    return Resources.Verification;
                default:
                    return string.Empty;
            }
        }


        /// <summary>
        /// Throws, so this converter works only on a one-way binding.
        /// </summary>
        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Decides whether Next is enabled on each wizard page, gating progress until that page's work
    /// or input is complete.
    /// </summary>
    internal class NextButtonEnabledValueConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A direct cast: null passes through and is handled below, but a value of another type
            // throws InvalidCastException.
            var window = (BufferingWizard)value[0];

            if (window != null)
            {
                switch (window.AllBufferingSettings.Global.CurrentPage)
                {
                    case PanelItem.Pages.Welcome:
                        return false;
                    case PanelItem.Pages.DetectedPIServers:

                        // Next stays disabled until the upgrade scan reports Finished; NotStarted,
                        // Processing, Unknown and any other value all block it.
                        switch (window.AllBufferingSettings.Global.UpgradeScanStatus)
                        {
                            case BufferingSettingsGlobal.UpgradeScanState.Finished:
                                return true;
                            case BufferingSettingsGlobal.UpgradeScanState.Unknown:
                            case BufferingSettingsGlobal.UpgradeScanState.NotStarted:
                            case BufferingSettingsGlobal.UpgradeScanState.Processing:
                            default:
                                return false;
                        }
                    case PanelItem.Pages.SelectPIServers:

                        // The requirement depends on the connection type chosen: Interface needs
                        // an address, while PIACE and Other each need at least one selected entry
                        // in their list.
                        switch (window.AllBufferingSettings.PIConnectionType)
                        {
                            case PIConnectionTypes.Interface:
                                return !string.IsNullOrEmpty(window.AllBufferingSettings.InterfaceAddress);
                            case PIConnectionTypes.PIACE:
                                {
                                    if (window.AllBufferingSettings.SelectPIACEList == null)
                                    {
                                        return false;
                                    }

                                    if (window.AllBufferingSettings.SelectPIACEList.Any(selected => selected.IsSelected))
                                    {
                                        return true;
                                    }
                                    // break leaves only the inner switch, so with nothing selected
                                    // control reaches the return false after it.
                                    break;
                                }
                            case PIConnectionTypes.Other:
                                {

                                    if (window.AllBufferingSettings.SelectPIServerList == null)
                                    {
                                        return false;
                                    }

                                    if (window.AllBufferingSettings.SelectPIServerList.Any(selected => selected.IsSelected))
                                    {
                                        return true;
                                    }
                                    break;
                                }
                            case PIConnectionTypes.None:
                            default:
                                return false;
                        }

                        // Reached only by the PIACE and Other branches when no entry is selected.
                        return false;
                    case PanelItem.Pages.WindowsSecurity:
                        // Only a WindowsUser account must have a name; a virtual service account
                        // passes without one.
                        if (window.AllBufferingSettings.Global.BufferingAccountInformation.BufferingServiceAccountType == ServiceAccountInformation.AccountType.WindowsUser)
                        {
                            if (string.IsNullOrEmpty(window.AllBufferingSettings.Global.BufferingAccountInformation.AccountName))
                            {
                                return false;
                            }
                        }

                        return true;
                    case PanelItem.Pages.PISecurity:

                        // With no servers there is nothing to test, so Next is allowed right away.
                        if (window.AllBufferingSettings.Servers == null || window.AllBufferingSettings.Servers.Count == 0)
                        {
                            return true;
                        }

                        // Any finished test result allows moving on, even Failure; Unchecked,
                        // Unsupported and every other status, such as Testing, keep Next disabled.
                        switch (window.AllBufferingSettings.Status)
                        {
                            case MemberNode.ConnectionStatus.Success:
                            case MemberNode.ConnectionStatus.Warning:
                            case MemberNode.ConnectionStatus.Failure:
                                return true;
                            case MemberNode.ConnectionStatus.Unchecked:
                            case MemberNode.ConnectionStatus.Unsupported:
                            default:
                                return false;
                        }


                    case PanelItem.Pages.BufferingConfiguration:
                        return true;


                    case PanelItem.Pages.ServicesRestart:
                        // Enabled only once the service restart reports Finished.
                        return window.AllBufferingSettings.Global.ServiceRestartStatus == ServiceToRestart.RestartStatus.Finished;
                    case PanelItem.Pages.ConnectionVerification:
                        // Verification is the last page, so there is no next page to go to.
                        return false;
                    default:
                        return true;
                }

            }
            // A null window leaves Next enabled, which is also the default for pages not listed.
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Decides whether Previous is enabled, blocking backward moves from the opening pages and
    /// during work that is in progress or already applied.
    /// </summary>
    internal class PreviousButtonEnabledValueConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A direct cast, as in the Next converter: null is allowed and a value of another type
            // throws.
            var window = (BufferingWizard)value[0];

            if (window != null)
            {
                switch (window.AllBufferingSettings.Global.CurrentPage)
                {
                    case PanelItem.Pages.Welcome:
                        return false;

                    case PanelItem.Pages.DetectedPIServers:
                        return false;

                    case PanelItem.Pages.SelectPIServers:
                        return false;

                    case PanelItem.Pages.WindowsSecurity:
                        return true;

                    case PanelItem.Pages.PISecurity:
                        // Only a running test (Testing) blocks going back; every other status
                        // allows it.
                        switch (window.AllBufferingSettings.Status)
                        {
                            case MemberNode.ConnectionStatus.Testing:
                                return false;


                            case MemberNode.ConnectionStatus.Unchecked:
                            case MemberNode.ConnectionStatus.Success:
                            case MemberNode.ConnectionStatus.Edit:
                            case MemberNode.ConnectionStatus.Failure:
                            default:
                                return true;
                        }


                    case PanelItem.Pages.BufferingConfiguration:
                        return true;
                    case PanelItem.Pages.ServicesRestart:
                        // The exact opposite of the Next rule: once the restart has finished,
                        // Previous is disabled and Next is enabled.
                        return window.AllBufferingSettings.Global.ServiceRestartStatus != ServiceToRestart.RestartStatus.Finished;
                    case PanelItem.Pages.ConnectionVerification:
                        // Going back from the final verification page is not allowed.
                        return false;
                    default:
                        return true;
                }
            }
            // A null window leaves Previous enabled.
            return true;

        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Chooses the exit button caption: Cancel before the final page, and there a wizard-specific
    /// exit text.
    /// </summary>
    internal class ExitButtonStringValueConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The as-cast turns null or a non-wizard value into the Unknown caption instead of an
            // exception.
            var window = value[0] as BufferingWizard;
            if (window == null)
            {
                return Resources.Unknown;
            }
            switch (window.AllBufferingSettings.Global.CurrentPage)
            {
                case PanelItem.Pages.ConnectionVerification:
                    switch (window.AllBufferingSettings.Global.WizardType)
                    {
                        case Globals.Wizards.UpgradeBufserv:
                            // The upgrade wizard also runs new installs; the NewInstall flag picks
                            // between the two exit captions.
                            return window.AllBufferingSettings.NewInstall ? Resources.Exit_new_installation_wizard : Resources.Exit_upgrade_wizard;
                        case Globals.Wizards.CheckServer:
                            return Resources.Exit_check_server_wizard;
                        case Globals.Wizards.AddServer:
                            return Resources.Exit_add_server_wizard;

                        default:
                            // A wizard type not listed here gets the Unknown_wizard_type caption.
                            return Resources.Unknown_wizard_type;
                    }
                default:
                    return Resources.Cancel;
            }
        }

        /// <summary>
        /// Throws, so this converter works only on a one-way binding.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    #endregion


    /// <summary>
    /// The attribute marks the class's strings as not meant for localization; "Previous", "Next"
    /// and "Exit" are binding parameter keys compared by exact, case-sensitive equality.
    /// </summary>
    [System.ComponentModel.Localizable(false)]
    internal class NavigationButtonVisibilityValueConverter : IValueConverter
    {
        /// <summary>
        /// The bound value is the current page and the parameter names the button. Example:
        /// DetectedPIServers with "Previous" is Collapsed and with "Next" is Visible.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var window = (PanelItem.Pages)value;
            // A null parameter throws NullReferenceException here, so every binding must supply
            // one.
            var param = parameter.ToString();

            switch (window)
            {
                case PanelItem.Pages.Welcome:
                    // Welcome hides all three navigation buttons, including Exit.
                    return Visibility.Collapsed;
                case PanelItem.Pages.DetectedPIServers:
                    return (param == "Previous") ? Visibility.Collapsed : Visibility.Visible;
                case PanelItem.Pages.SelectPIServers:
                    return (param == "Previous") ? Visibility.Collapsed : Visibility.Visible;
                case PanelItem.Pages.WindowsSecurity:
                case PanelItem.Pages.PISecurity:
                case PanelItem.Pages.BufferingConfiguration:
                case PanelItem.Pages.ServicesRestart:
                    return Visibility.Visible;

                case PanelItem.Pages.ConnectionVerification:
                    // On the final page only Exit, or any other key, stays visible; Next and
                    // Previous are hidden.
                    switch (param)
                    {
                        case "Next":
                        case "Previous":
                            return Visibility.Collapsed;
                        case "Exit":
                            return Visibility.Visible;
                        default:
                            return Visibility.Visible;
                    }

                default:
                    return Visibility.Visible;
            }
        }


        /// <summary>
        /// Throws, so this converter works only on a one-way binding.
        /// </summary>
        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    #region TimeSpan value converters

    /// <summary>
    /// Shows a nullable TimeSpan as a number of seconds and reads whole seconds back into a
    /// TimeSpan.
    /// </summary>
    internal class TimeSpanToSecondsValueConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An unboxing cast to TimeSpan?: null gives an empty nullable, while a value of
            // another type throws.
            TimeSpan? data = (TimeSpan?)value;
            if (data.HasValue)
            {
                // TotalSeconds is a double that keeps fractions: 90 seconds gives 90, and 1500
                // milliseconds gives 1.5.
                return data.Value.TotalSeconds;
            }
            else
            {
                return null;
            }

        }


        /// <summary>
        /// Accepts only whole seconds: "90" becomes a TimeSpan of 1 minute 30 seconds, while "1.5"
        /// fails int.TryParse and gives null, as does empty text.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int asInt = 0;
            // ToString on a null value throws here before parsing; negative integers parse and
            // give a negative TimeSpan.
            if (int.TryParse(value.ToString(), out asInt))
            {
                return new TimeSpan(0, 0, asInt);
            }
            else
            {
                return null;
            }
        }
    }

    #endregion

}
