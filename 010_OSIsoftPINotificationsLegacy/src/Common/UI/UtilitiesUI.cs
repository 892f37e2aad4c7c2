/*
 * Supports the notification configuration UI by looking up a contact's SIP address in the
 * directory, carrying a contact and delivery-channel plug-in as a drag payload, holding a
 * quick-search option, and adding a baseline snap line for a designer. The lookup takes the common
 * name from the contact's canonical name, escapes it into an LDAP filter, and returns null when
 * the name is empty, nothing matches or the search fails.
 */
using NLog;
using OSIsoft.AF;
using System;
using System.Collections;
using System.DirectoryServices;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;

namespace OSIsoft.PINotifications.Legacy.Common.UI {
    public static class NotificationConfigurationHelper {

        public static string LookupSipAddressForContact(AFContact contact) {
            if (contact == null) throw new ArgumentNullException(nameof(contact));

            var domainUserName = contact.CanonicalName;

            int i = Math.Max(domainUserName.LastIndexOf('\\'), domainUserName.LastIndexOf('/'));
            string commonName = (i >= 0) ? domainUserName.Substring(i + 1) : domainUserName;

            if (!string.IsNullOrEmpty(commonName)) {
                try {
                    using (var searcher = new DirectorySearcher()) {
                        searcher.Filter = $"(CN={EscapeLdapFilterValue(commonName)})";
                        searcher.PropertiesToLoad.Add(ActiveDirectoryPrimarySipAddress);

                        // Null is returned when nothing matches or the match has no value for the
                        // SIP attribute.
                        var result = searcher.FindOne();
                        if ((result != null) && result.Properties.Contains(ActiveDirectoryPrimarySipAddress) && (result.Properties[ActiveDirectoryPrimarySipAddress].Count > 0))
                            return result.Properties[ActiveDirectoryPrimarySipAddress][0].ToString();

                        return null;
                    }
                }
                catch (Exception exception) {
                    _Logger.Warn(exception, "Unable to look up SIP address for contact '{0}', CommonName='{1}'.", contact.CanonicalName, commonName);
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces the characters that are special in an LDAP filter value with a backslash and
        /// two hex digits, so "a*b" becomes "a\2ab".
        /// </summary>
        private static string EscapeLdapFilterValue(string value) {
            var builder = new StringBuilder(value.Length);
            foreach (char c in value) {
                switch (c) {
                    case '\\': builder.Append("\\5c"); break;
                    case '*': builder.Append("\\2a"); break;
                    case '(': builder.Append("\\28"); break;
                    case ')': builder.Append("\\29"); break;
                    case '\0': builder.Append("\\00"); break;
                    default: builder.Append(c); break;
                }
            }
            return builder.ToString();
        }

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        private const string ActiveDirectoryPrimarySipAddress = "msRTCSIP-PrimaryUserAddress";
    }

    public class NotificationContactDragObject {
        public NotificationContactDragObject(AFContact contact, AFPlugIn plugin) {
            Contact = contact;
            DeliveryChannelPlugIn = plugin;
        }

        public AFContact Contact { get; }
        /// <summary>
        /// Always reports no specific contact property.
        /// </summary>
        public AFContactProperty Property { get { return AFContactProperty.None; } }
        public AFPlugIn DeliveryChannelPlugIn { get; }
    }

    public class QuickSearchOptions {
        public bool IsEmailSearchSupported { get; set; }
    }

    public sealed class TimeSpanControlDesigner : ControlDesigner {
        public override IList SnapLines {
            get {
                ArrayList list = base.SnapLines as ArrayList;
                // Adds a baseline snap line at offset 15 from the control's top to the designer's
                // own snap lines.
                list.Add(new SnapLine(SnapLineType.Baseline, 15));
                return list;
            }
        }
    }
}
