#pragma warning disable 1591

namespace OSIsoft.AF.Notification.DeliveryChannel {
    /// <summary>
    /// Marks the members as non-user code, so the debugger steps over these getters by default.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    public class UIResources {
        /// <summary>
        /// Cached ResourceManager; it stays null until the ResourceManager property is first read
        /// and is then reused for every lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// Null by default; in that case the ResourceManager resolves each lookup against the
        /// current thread's UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// Every member is static, so an instance serves no purpose; the attribute keeps the
        /// analyzer quiet about this constructor.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal UIResources() {
        }
        
        /// <summary>
        /// Hidden from IntelliSense under default settings; callers normally use the typed
        /// properties below rather than the raw manager.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Creates the manager only on first access; later reads return the same instance.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must equal the name of the embedded .resources in this
                    // assembly, or lookups throw MissingManifestResourceException. Using this
                    // class's own assembly also lets satellite assemblies for other cultures be
                    // found beside it.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OSIsoft.AF.Notification.DeliveryChannel.UIResources", typeof(UIResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Static, so a value set here changes the language of every later lookup on all threads of
        /// the process.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            // Returns whatever was last assigned; null means no explicit culture has been set.
            get {
                return resourceCulture;
            }
            // Setting null sends lookups back to the current UI culture; a new value only affects
            // properties read afterwards.
            set {
                resourceCulture = value;
            }
        }
        
        public static string E_EmptyWebServiceURL {
            get {
                // Reads by key name; if the .resx has no entry with this exact name, GetString
                // returns null instead of throwing.
                return ResourceManager.GetString("E_EmptyWebServiceURL", resourceCulture);
            }
        }
        
        public static string E_InvalidCharacterFormat {
            get {
                // Used as a format string. WebService passes it to string.Format together with
                // OuterSeparator, so when a parameter string that holds a semicolon is rejected,
                // any {0} in the text receives ';'.
                return ResourceManager.GetString("E_InvalidCharacterFormat", resourceCulture);
            }
        }
        
        public static string E_InvalidWebServiceURL {
            get {
                // For a culture without its own entry, fallback goes through the parent cultures
                // down to the neutral resources in the main assembly.
                return ResourceManager.GetString("E_InvalidWebServiceURL", resourceCulture);
            }
        }
        
        public static string E_OnlyPrimitiveTypes {
            get {
                return ResourceManager.GetString("E_OnlyPrimitiveTypes", resourceCulture);
            }
        }
        
        public static string E_ParamAutoCompleteNotAvail {
            get {
                return ResourceManager.GetString("E_ParamAutoCompleteNotAvail", resourceCulture);
            }
        }
        
        public static string E_ParameterUpdateCanceled {
            get {
                // GetString runs on every read, but the ResourceManager caches the resource sets
                // it has loaded, so repeated reads do not reload the file.
                return ResourceManager.GetString("E_ParameterUpdateCanceled", resourceCulture);
            }
        }
        
        public static string E_PlainTextWarning {
            get {
                return ResourceManager.GetString("E_PlainTextWarning", resourceCulture);
            }
        }
        
        public static string E_UnableLoadWebServiceMethods {
            get {
                return ResourceManager.GetString("E_UnableLoadWebServiceMethods", resourceCulture);
            }
        }
        
        public static string E_UnableLoadWebServiceNames {
            get {
                return ResourceManager.GetString("E_UnableLoadWebServiceNames", resourceCulture);
            }
        }
        
        public static string E_UnableLoadWebServiceNamesCaption {
            get {
                // Kept as a separate entry from E_UnableLoadWebServiceNames, so each one can be
                // localized on its own.
                return ResourceManager.GetString("E_UnableLoadWebServiceNamesCaption", resourceCulture);
            }
        }
        
        public static string E_UnableToSaveCredentials {
            get {
                return ResourceManager.GetString("E_UnableToSaveCredentials", resourceCulture);
            }
        }
        
        public static string E_UnableUpdateWebServiceParameters {
            get {
                return ResourceManager.GetString("E_UnableUpdateWebServiceParameters", resourceCulture);
            }
        }
        
        public static string E_VerifyThatArrayHasIndex {
            get {
                return ResourceManager.GetString("E_VerifyThatArrayHasIndex", resourceCulture);
            }
        }
        
        public static string E_WebServiceDoesNotHaveParam {
            get {
                return ResourceManager.GetString("E_WebServiceDoesNotHaveParam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Eye {
            get {
                // GetObject returns the stored object. A missing entry gives null, which the cast
                // passes through, while an entry of another type makes the cast throw
                // InvalidCastException.
                object obj = ResourceManager.GetObject("Eye", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string N_Anonymous {
            get {
                // Each of these names has a matching AuthDescription entry. The two are looked up
                // separately and can come from different fallback levels if only one is
                // translated.
                return ResourceManager.GetString("N_Anonymous", resourceCulture);
            }
        }
        
        public static string N_AnonymousAuthDescription {
            get {
                return ResourceManager.GetString("N_AnonymousAuthDescription", resourceCulture);
            }
        }
        
        public static string N_Basic {
            get {
                return ResourceManager.GetString("N_Basic", resourceCulture);
            }
        }
        
        public static string N_BasicAuthDescription {
            get {
                return ResourceManager.GetString("N_BasicAuthDescription", resourceCulture);
            }
        }
        
        public static string N_CannotConnectService {
            get {
                return ResourceManager.GetString("N_CannotConnectService", resourceCulture);
            }
        }
        
        public static string N_ChangesSaved {
            get {
                // Each read is a fresh lookup, so text already shown before a Culture change is
                // not updated automatically.
                return ResourceManager.GetString("N_ChangesSaved", resourceCulture);
            }
        }
        
        public static string N_ContentNotFound {
            get {
                return ResourceManager.GetString("N_ContentNotFound", resourceCulture);
            }
        }
        
        public static string N_InvalidPassword {
            get {
                return ResourceManager.GetString("N_InvalidPassword", resourceCulture);
            }
        }
        
        public static string N_InvalidUserName {
            get {
                return ResourceManager.GetString("N_InvalidUserName", resourceCulture);
            }
        }
        
        public static string N_LoadingWebServiceURL {
            get {
                return ResourceManager.GetString("N_LoadingWebServiceURL", resourceCulture);
            }
        }
        
        public static string N_MustBeNonEmpty {
            get {
                return ResourceManager.GetString("N_MustBeNonEmpty", resourceCulture);
            }
        }
        
        public static string N_NCTMustBeCheckedInToSetCredentials {
            get {
                return ResourceManager.GetString("N_NCTMustBeCheckedInToSetCredentials", resourceCulture);
            }
        }
        
        public static string N_NoEndpointConfiguration {
            get {
                return ResourceManager.GetString("N_NoEndpointConfiguration", resourceCulture);
            }
        }
        
        public static string N_NotConfigured {
            get {
                return ResourceManager.GetString("N_NotConfigured", resourceCulture);
            }
        }
        
        public static string N_ParametersRemoved {
            get {
                return ResourceManager.GetString("N_ParametersRemoved", resourceCulture);
            }
        }
        
        public static string N_Period {
            get {
                return ResourceManager.GetString("N_Period", resourceCulture);
            }
        }
        
        public static string N_RetrievingParameterList {
            get {
                return ResourceManager.GetString("N_RetrievingParameterList", resourceCulture);
            }
        }
        
        public static string N_Saving {
            get {
                return ResourceManager.GetString("N_Saving", resourceCulture);
            }
        }
        
        public static string N_Success {
            get {
                return ResourceManager.GetString("N_Success", resourceCulture);
            }
        }
        
        public static string N_ValueType {
            get {
                return ResourceManager.GetString("N_ValueType", resourceCulture);
            }
        }
        
        public static string N_WebMethodHasNumNewParameters {
            get {
                return ResourceManager.GetString("N_WebMethodHasNumNewParameters", resourceCulture);
            }
        }
        
        public static string N_WebMethodHasNumParameters {
            get {
                return ResourceManager.GetString("N_WebMethodHasNumParameters", resourceCulture);
            }
        }
        
        public static string N_WebMethodHasNumParametersWithComplex {
            get {
                return ResourceManager.GetString("N_WebMethodHasNumParametersWithComplex", resourceCulture);
            }
        }
        
        public static string N_WebServiceMethodNotFound {
            get {
                return ResourceManager.GetString("N_WebServiceMethodNotFound", resourceCulture);
            }
        }
        
        public static string N_WebServiceNameNotFound {
            get {
                return ResourceManager.GetString("N_WebServiceNameNotFound", resourceCulture);
            }
        }
        
        public static string N_WebServiceTestResult {
            get {
                return ResourceManager.GetString("N_WebServiceTestResult", resourceCulture);
            }
        }
        
        public static string N_Windows {
            get {
                return ResourceManager.GetString("N_Windows", resourceCulture);
            }
        }
        
        public static string N_WindowsAuthDescription {
            get {
                return ResourceManager.GetString("N_WindowsAuthDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   显示类型为 System.Drawing.Bitmap 的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap Status_Warning {
            get {
                // Follows the same pattern as Eye, so a missing entry yields null rather than an
                // exception.
                object obj = ResourceManager.GetObject("Status_Warning", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找类似 (Bitmap) 的 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap StatusInformation_16x {
            get {
                // The key includes the size suffix, so renaming the image entry in the .resx also
                // requires changing this string.
                object obj = ResourceManager.GetObject("StatusInformation_16x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
#pragma warning restore 1591
