/*
 * Hands out the tree icons as WPF images loaded from this assembly's resources. Each icon is
 * loaded on its first request, frozen, and kept in a static field, so later calls return the same
 * ImageSource. GetIndividualIcon picks an icon by delivery channel ID and falls back to a general
 * individual icon.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using OSIsoft.PINotifications.Internal;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Icons of the contact tree nodes, loaded from this assembly's Images folder.
    /// </summary>
    internal static class ImageHelper
    {
        /// <summary>
        /// Each field stays null until its icon is first requested; the `??` getters then fill it
        /// once and reuse it.
        /// </summary>
        private static ImageSource _groupIcon;
        private static ImageSource _escalationIcon;
        private static ImageSource _individualIcon;
        private static ImageSource _emailIcon;
        private static ImageSource _webServiceIcon;
        private static ImageSource _newIcon;

        /// <summary>The icon of the "create new" links.</summary>
        public static ImageSource NewIcon
        {
            get { return _newIcon ?? (_newIcon = Load("new.png")); }
        }

        public static ImageSource GroupIcon
        {
            get { return _groupIcon ?? (_groupIcon = Load("group.png")); }
        }

        public static ImageSource EscalationIcon
        {
            get { return _escalationIcon ?? (_escalationIcon = Load("escalation.png")); }
        }

        /// <summary>
        /// The icon of an individual contact (or delivery endpoint) by the delivery channel it uses.
        /// </summary>
        public static ImageSource GetIndividualIcon(Guid deliveryChannelPluginId)
        {
            // Only the e-mail and web service channel IDs have icons of their own; any other ID,
            // Guid.Empty included, gets individual.png.
            if (deliveryChannelPluginId == DeliveryChannelIDs.Email)
            {
                return _emailIcon ?? (_emailIcon = Load("email.png"));
            }
            if (deliveryChannelPluginId == DeliveryChannelIDs.WebService)
            {
                return _webServiceIcon ?? (_webServiceIcon = Load("webservice.png"));
            }
            return _individualIcon ?? (_individualIcon = Load("individual.png"));
        }

        private static ImageSource Load(string fileName)
        {
            string assemblyName = typeof(ImageHelper).Assembly.GetName().Name;
            var image = new BitmapImage(new Uri("pack://application:,,,/" + assemblyName + ";component/Images/" + fileName, UriKind.Absolute));
            // A frozen bitmap cannot change and may be read from any thread, which lets one cached
            // instance be shared by every caller.
            image.Freeze();
            return image;
        }
    }
}
