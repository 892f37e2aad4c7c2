// The resource class AFExporter.cs reads (no copy of it came with the program); the same keys as AFImport's.
namespace AFExport.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AFExport.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ERR_INCOMPATIBLE_OPTIONS {
            get {
                return ResourceManager.GetString("ERR_INCOMPATIBLE_OPTIONS", resourceCulture);
            }
        }
        
        internal static string ERR_NO_OBJECT_FOUND {
            get {
                return ResourceManager.GetString("ERR_NO_OBJECT_FOUND", resourceCulture);
            }
        }
        
        internal static string LABEL_PROMPT_ALWAYS_SINGLE_CHARACTER {
            get {
                return ResourceManager.GetString("LABEL_PROMPT_ALWAYS_SINGLE_CHARACTER", resourceCulture);
            }
        }
        
        internal static string LABEL_PROMPT_NO_SINGLE_CHARACTER {
            get {
                return ResourceManager.GetString("LABEL_PROMPT_NO_SINGLE_CHARACTER", resourceCulture);
            }
        }
        
        internal static string LABEL_PROMPT_YES_SINGLE_CHARACTER {
            get {
                return ResourceManager.GetString("LABEL_PROMPT_YES_SINGLE_CHARACTER", resourceCulture);
            }
        }
        
        internal static string MSG_CAPTION {
            get {
                return ResourceManager.GetString("MSG_CAPTION", resourceCulture);
            }
        }
        
        internal static string MSG_CONTINUE_ON_ERROR {
            get {
                return ResourceManager.GetString("MSG_CONTINUE_ON_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_ERROR_SUMMARY {
            get {
                return ResourceManager.GetString("MSG_ERROR_SUMMARY", resourceCulture);
            }
        }
        
        internal static string MSG_PROGRESS {
            get {
                return ResourceManager.GetString("MSG_PROGRESS", resourceCulture);
            }
        }
        
        internal static string MSG_SUMMARY {
            get {
                return ResourceManager.GetString("MSG_SUMMARY", resourceCulture);
            }
        }
        
        internal static string PARAM_HELPTEXT_ALLREFERENCES {
            get {
                return ResourceManager.GetString("PARAM_HELPTEXT_ALLREFERENCES", resourceCulture);
            }
        }
        
        internal static string PARAM_HELPTEXT_CONTINUE_ON_ERROR {
            get {
                return ResourceManager.GetString("PARAM_HELPTEXT_CONTINUE_ON_ERROR", resourceCulture);
            }
        }
        
        internal static string PARAM_HELPTEXT_DEFAULTVALUES {
            get {
                return ResourceManager.GetString("PARAM_HELPTEXT_DEFAULTVALUES", resourceCulture);
            }
        }
        
        internal static string PARAM_HELPTEXT_ENDTIME {
            get {
                return ResourceManager.GetString("PARAM_HELPTEXT_ENDTIME", resourceCulture);
            }
        }
        
        internal static string PARAM_HELPTEXT_FILE {
            get {
                return ResourceManager.GetString("PARAM_HELPTEXT_FILE", resourceCulture);
            }
        }
        
        internal static string PARAM_HELPTEXT_FLAT {
            get {
                return ResourceManager.GetString("PARAM_HELPTEXT_FLAT", resourceCulture);
            }
        }
        
        internal static string PARAM_HELPTEXT_LIBRARY {
            get {
                return ResourceManager.GetString("PARAM_HELPTEXT_LIBRARY", resourceCulture);
            }
        }
        
        internal static string PARAM_HELPTEXT_NOREFERENCES {
            get {
                return ResourceManager.GetString("PARAM_HELPTEXT_NOREFERENCES", resourceCulture);
            }
        }
        
        internal static string PARAM_HELPTEXT_PASSWORD {
            get {
                return ResourceManager.GetString("PARAM_HELPTEXT_PASSWORD", resourceCulture);
            }
        }
        
        internal static string PARAM_HELPTEXT_PASTE {
            get {
                return ResourceManager.GetString("PARAM_HELPTEXT_PASTE", resourceCulture);
            }
        }
        
        internal static string PARAM_HELPTEXT_PATH {
            get {
                return ResourceManager.GetString("PARAM_HELPTEXT_PATH", resourceCulture);
            }
        }
        
        internal static string PARAM_HELPTEXT_SECURITY {
            get {
                return ResourceManager.GetString("PARAM_HELPTEXT_SECURITY", resourceCulture);
            }
        }
        
        internal static string PARAM_HELPTEXT_SILENT {
            get {
                return ResourceManager.GetString("PARAM_HELPTEXT_SILENT", resourceCulture);
            }
        }
        
        internal static string PARAM_HELPTEXT_SIMPLIFIEDCONFIGSTRINGS {
            get {
                return ResourceManager.GetString("PARAM_HELPTEXT_SIMPLIFIEDCONFIGSTRINGS", resourceCulture);
            }
        }
        
        internal static string PARAM_HELPTEXT_STARTTIME {
            get {
                return ResourceManager.GetString("PARAM_HELPTEXT_STARTTIME", resourceCulture);
            }
        }
        
        internal static string PARAM_HELPTEXT_SUMMARY {
            get {
                return ResourceManager.GetString("PARAM_HELPTEXT_SUMMARY", resourceCulture);
            }
        }
        
        internal static string PARAM_HELPTEXT_UNIQUEIDS {
            get {
                return ResourceManager.GetString("PARAM_HELPTEXT_UNIQUEIDS", resourceCulture);
            }
        }
        
        internal static string PARAM_HELPTEXT_USER {
            get {
                return ResourceManager.GetString("PARAM_HELPTEXT_USER", resourceCulture);
            }
        }
        
        internal static string PARAM_HELPTEXT_VERSION {
            get {
                return ResourceManager.GetString("PARAM_HELPTEXT_VERSION", resourceCulture);
            }
        }
    }
}
