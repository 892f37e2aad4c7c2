namespace OSIsoft.PISDKControls.CxnManager {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed partial class Settings1 : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings1 defaultInstance = ((Settings1)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings1())));

        public static Settings1 Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CM_ShowImages {
            get {
                return ((bool)(this["CM_ShowImages"]));
            }
            set {
                this["CM_ShowImages"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CM_ShowCheckBoxes {
            get {
                return ((bool)(this["CM_ShowCheckBoxes"]));
            }
            set {
                this["CM_ShowCheckBoxes"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CM_ShowToolTips {
            get {
                return ((bool)(this["CM_ShowToolTips"]));
            }
            set {
                this["CM_ShowToolTips"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("560, 390")]
        public global::System.Drawing.Size CM_FormSize {
            get {
                return ((global::System.Drawing.Size)(this["CM_FormSize"]));
            }
            set {
                this["CM_FormSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.ArrayList SrvList_ColW {
            get {
                return ((global::System.Collections.ArrayList)(this["SrvList_ColW"]));
            }
            set {
                this["SrvList_ColW"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.ArrayList SrvList_ColW2 {
            get {
                return ((global::System.Collections.ArrayList)(this["SrvList_ColW2"]));
            }
            set {
                this["SrvList_ColW2"] = value;
            }
        }
    }
}
