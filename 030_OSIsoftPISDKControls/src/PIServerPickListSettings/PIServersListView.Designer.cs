namespace OSIsoft.PISDKControls.PIServerPickListSettings {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9" +
        ".0.0.0")]
    internal sealed partial class PIServersListView : global::System.Configuration.ApplicationSettingsBase {
        
        private static PIServersListView defaultInstance = ((PIServersListView)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new PIServersListView())));
        
        public static PIServersListView Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<?xml version=""1.0"" encoding=""utf-16""?>
<ArrayOfString xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <string>IPAddress</string>
  <string>Version</string>
  <string>OSVersion</string>
  <string>USer</string>
  <string>Since</string>
  <string>Description</string>
</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection HiddenColumns {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["HiddenColumns"]));
            }
            set {
                this["HiddenColumns"] = value;
            }
        }
    }
}
