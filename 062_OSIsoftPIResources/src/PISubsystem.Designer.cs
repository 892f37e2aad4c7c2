namespace OSIsoft.PI.Resources {
    using System;
    
    
    /// <summary>
    ///   The names of the data archive subsystems that the operation catalogs address.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class PISubsystem {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PISubsystem() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OSIsoft.PI.Resources.PISubsystem", typeof(PISubsystem).Assembly);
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
        
        internal static string PIaflink {
            get {
                return ResourceManager.GetString("PIaflink", resourceCulture);
            }
        }
        
        internal static string PIalarm {
            get {
                return ResourceManager.GetString("PIalarm", resourceCulture);
            }
        }
        
        internal static string PIarchss {
            get {
                return ResourceManager.GetString("PIarchss", resourceCulture);
            }
        }
        
        internal static string PIarss {
            get {
                return ResourceManager.GetString("PIarss", resourceCulture);
            }
        }
        
        internal static string PIarss2 {
            get {
                return ResourceManager.GetString("PIarss2", resourceCulture);
            }
        }
        
        internal static string PIbackup {
            get {
                return ResourceManager.GetString("PIbackup", resourceCulture);
            }
        }
        
        internal static string PIbasess {
            get {
                return ResourceManager.GetString("PIbasess", resourceCulture);
            }
        }
        
        internal static string PIbatch {
            get {
                return ResourceManager.GetString("PIbatch", resourceCulture);
            }
        }
        
        internal static string PIbuffer {
            get {
                return ResourceManager.GetString("PIbuffer", resourceCulture);
            }
        }
        
        internal static string PIbufss {
            get {
                return ResourceManager.GetString("PIbufss", resourceCulture);
            }
        }
        
        internal static string PIlicmgr {
            get {
                return ResourceManager.GetString("PIlicmgr", resourceCulture);
            }
        }
        
        internal static string PImsg {
            get {
                return ResourceManager.GetString("PImsg", resourceCulture);
            }
        }
        
        internal static string PImsgss {
            get {
                return ResourceManager.GetString("PImsgss", resourceCulture);
            }
        }
        
        internal static string PInetmgr {
            get {
                return ResourceManager.GetString("PInetmgr", resourceCulture);
            }
        }
        
        internal static string PIptsdk {
            get {
                return ResourceManager.GetString("PIptsdk", resourceCulture);
            }
        }
        
        internal static string PIptss {
            get {
                return ResourceManager.GetString("PIptss", resourceCulture);
            }
        }
        
        internal static string PIrecalc {
            get {
                return ResourceManager.GetString("PIrecalc", resourceCulture);
            }
        }
        
        internal static string PIsnapss {
            get {
                return ResourceManager.GetString("PIsnapss", resourceCulture);
            }
        }
        
        internal static string PIsqlss {
            get {
                return ResourceManager.GetString("PIsqlss", resourceCulture);
            }
        }
        
        internal static string PItotal {
            get {
                return ResourceManager.GetString("PItotal", resourceCulture);
            }
        }
        
        internal static string PIupdmgr {
            get {
                return ResourceManager.GetString("PIupdmgr", resourceCulture);
            }
        }
        
        internal static string PIusss {
            get {
                return ResourceManager.GetString("PIusss", resourceCulture);
            }
        }
    }
}
