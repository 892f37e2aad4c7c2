/*
 * Looks up this assembly's localized strings, bitmaps and icons by name from the embedded resource
 * set "OSIsoft.SMT.Controls.Properties.Resources". Every property goes through the one shared
 * ResourceManager, which is built on first use, and passes the shared Culture to it. Setting
 * Culture therefore changes what every later lookup returns. While Culture is null, the
 * ResourceManager uses the current thread's UI culture.
 */
namespace OSIsoft.SMT.Controls.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        /// <summary>
        /// Null until the first lookup through ResourceManager creates it; after that the same
        /// instance serves every property.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null until assigned; null makes each lookup fall back to the current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // No lock is taken, so two threads arriving together may each build a manager; the
                // later assignment wins.
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("OSIsoft.SMT.Controls.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}: the directory object picker could not be used. {1}.
        /// </summary>
        internal static string ADPickerCOMError {
            get {
                // Gives null if no string of this name is found for the culture or its fallbacks.
                return ResourceManager.GetString("ADPickerCOMError", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Groups {
            get {
                // GetObject returns the stored object; the cast throws InvalidCastException if
                // "Groups" is not stored as a Bitmap.
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Groups", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Identity16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Identity16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap User {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("User", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Icon GroupIcon {
            get {
                // As for the bitmaps, the cast requires the stored "GroupIcon" resource to be an
                // Icon.
                return ((System.Drawing.Icon)(ResourceManager.GetObject("GroupIcon", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Icon IdentityIcon {
            get {
                return ((System.Drawing.Icon)(ResourceManager.GetObject("IdentityIcon", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Icon IdentityMappingIcon {
            get {
                return ((System.Drawing.Icon)(ResourceManager.GetObject("IdentityMappingIcon", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Icon TrustIcon {
            get {
                return ((System.Drawing.Icon)(ResourceManager.GetObject("TrustIcon", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Icon UserIcon {
            get {
                return ((System.Drawing.Icon)(ResourceManager.GetObject("UserIcon", resourceCulture)));
            }
        }
    }
}
