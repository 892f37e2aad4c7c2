namespace OSIsoft.PI.Resources {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Nonlocalizable {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Nonlocalizable() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OSIsoft.PI.Resources.Nonlocalizable", typeof(Nonlocalizable).Assembly);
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
        
        internal static string Attribute {
            get {
                return ResourceManager.GetString("Attribute", resourceCulture);
            }
        }
        
        internal static string BackSlash {
            get {
                return ResourceManager.GetString("BackSlash", resourceCulture);
            }
        }
        
        internal static string BeginMethod {
            get {
                return ResourceManager.GetString("BeginMethod", resourceCulture);
            }
        }
        
        internal static string Buffer {
            get {
                return ResourceManager.GetString("Buffer", resourceCulture);
            }
        }
        
        internal static string CancelMethod {
            get {
                return ResourceManager.GetString("CancelMethod", resourceCulture);
            }
        }
        
        internal static string Channel {
            get {
                return ResourceManager.GetString("Channel", resourceCulture);
            }
        }
        
        internal static string CheckList {
            get {
                return ResourceManager.GetString("CheckList", resourceCulture);
            }
        }
        
        internal static string ColelctiveName {
            get {
                return ResourceManager.GetString("ColelctiveName", resourceCulture);
            }
        }
        
        internal static string CollectiveConfig {
            get {
                return ResourceManager.GetString("CollectiveConfig", resourceCulture);
            }
        }
        
        internal static string CollectiveID {
            get {
                return ResourceManager.GetString("CollectiveID", resourceCulture);
            }
        }
        
        internal static string CollectiveName {
            get {
                return ResourceManager.GetString("CollectiveName", resourceCulture);
            }
        }
        
        internal static string CollectiveStatus {
            get {
                return ResourceManager.GetString("CollectiveStatus", resourceCulture);
            }
        }
        
        internal static string CollectiveStructure {
            get {
                return ResourceManager.GetString("CollectiveStructure", resourceCulture);
            }
        }
        
        internal static string ConfigName {
            get {
                return ResourceManager.GetString("ConfigName", resourceCulture);
            }
        }
        
        internal static string Count {
            get {
                return ResourceManager.GetString("Count", resourceCulture);
            }
        }
        
        internal static string Credential {
            get {
                return ResourceManager.GetString("Credential", resourceCulture);
            }
        }
        
        internal static string CurrentElementName {
            get {
                return ResourceManager.GetString("CurrentElementName", resourceCulture);
            }
        }
        
        internal static string DefaultPointClass {
            get {
                return ResourceManager.GetString("DefaultPointClass", resourceCulture);
            }
        }
        
        internal static string DefaultPointSource {
            get {
                return ResourceManager.GetString("DefaultPointSource", resourceCulture);
            }
        }
        
        internal static string Definition {
            get {
                return ResourceManager.GetString("Definition", resourceCulture);
            }
        }
        
        internal static string Definitions {
            get {
                return ResourceManager.GetString("Definitions", resourceCulture);
            }
        }
        
        internal static string Deserializer {
            get {
                return ResourceManager.GetString("Deserializer", resourceCulture);
            }
        }
        
        internal static string E {
            get {
                return ResourceManager.GetString("E", resourceCulture);
            }
        }
        
        internal static string EnableSDKWriteValues {
            get {
                return ResourceManager.GetString("EnableSDKWriteValues", resourceCulture);
            }
        }
        
        internal static string EndMethod {
            get {
                return ResourceManager.GetString("EndMethod", resourceCulture);
            }
        }
        
        internal static string Entity {
            get {
                return ResourceManager.GetString("Entity", resourceCulture);
            }
        }
        
        internal static string Events {
            get {
                return ResourceManager.GetString("Events", resourceCulture);
            }
        }
        
        internal static string FatalError {
            get {
                return ResourceManager.GetString("FatalError", resourceCulture);
            }
        }
        
        internal static string FQDN {
            get {
                return ResourceManager.GetString("FQDN", resourceCulture);
            }
        }
        
        internal static string Index {
            get {
                return ResourceManager.GetString("Index", resourceCulture);
            }
        }
        
        internal static string IsCollectiveMember {
            get {
                return ResourceManager.GetString("IsCollectiveMember", resourceCulture);
            }
        }
        
        internal static string Item {
            get {
                return ResourceManager.GetString("Item", resourceCulture);
            }
        }
        
        internal static string Items {
            get {
                return ResourceManager.GetString("Items", resourceCulture);
            }
        }
        
        internal static string Key {
            get {
                return ResourceManager.GetString("Key", resourceCulture);
            }
        }
        
        internal static string List {
            get {
                return ResourceManager.GetString("List", resourceCulture);
            }
        }
        
        internal static string MDAFullName {
            get {
                return ResourceManager.GetString("MDAFullName", resourceCulture);
            }
        }
        
        internal static string MemberConfig {
            get {
                return ResourceManager.GetString("MemberConfig", resourceCulture);
            }
        }
        
        internal static string MemberStatus {
            get {
                return ResourceManager.GetString("MemberStatus", resourceCulture);
            }
        }
        
        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        internal static string Names {
            get {
                return ResourceManager.GetString("Names", resourceCulture);
            }
        }
        
        internal static string NewRoleUid {
            get {
                return ResourceManager.GetString("NewRoleUid", resourceCulture);
            }
        }
        
        internal static string NoInitialConnection {
            get {
                return ResourceManager.GetString("NoInitialConnection", resourceCulture);
            }
        }
        
        internal static string PI {
            get {
                return ResourceManager.GetString("PI", resourceCulture);
            }
        }
        
        internal static string PISDKRegistry_AuthenticationOptionFormat {
            get {
                return ResourceManager.GetString("PISDKRegistry_AuthenticationOptionFormat", resourceCulture);
            }
        }
        
        internal static string PIVersion {
            get {
                return ResourceManager.GetString("PIVersion", resourceCulture);
            }
        }
        
        internal static string Port {
            get {
                return ResourceManager.GetString("Port", resourceCulture);
            }
        }
        
        internal static string Provider {
            get {
                return ResourceManager.GetString("Provider", resourceCulture);
            }
        }
        
        internal static string ReportType {
            get {
                return ResourceManager.GetString("ReportType", resourceCulture);
            }
        }
        
        internal static string Role {
            get {
                return ResourceManager.GetString("Role", resourceCulture);
            }
        }
        
        internal static string RoleSettings {
            get {
                return ResourceManager.GetString("RoleSettings", resourceCulture);
            }
        }
        
        internal static string ServerBlock {
            get {
                return ResourceManager.GetString("ServerBlock", resourceCulture);
            }
        }
        
        internal static string ServerID {
            get {
                return ResourceManager.GetString("ServerID", resourceCulture);
            }
        }
        
        internal static string ServerInfo {
            get {
                return ResourceManager.GetString("ServerInfo", resourceCulture);
            }
        }
        
        internal static string Service {
            get {
                return ResourceManager.GetString("Service", resourceCulture);
            }
        }
        
        internal static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        internal static string Stream {
            get {
                return ResourceManager.GetString("Stream", resourceCulture);
            }
        }
        
        internal static string StreamIDs {
            get {
                return ResourceManager.GetString("StreamIDs", resourceCulture);
            }
        }
        
        internal static string Streams {
            get {
                return ResourceManager.GetString("Streams", resourceCulture);
            }
        }
        
        internal static string Tag {
            get {
                return ResourceManager.GetString("Tag", resourceCulture);
            }
        }
        
        internal static string Times {
            get {
                return ResourceManager.GetString("Times", resourceCulture);
            }
        }
        
        internal static string TimesInQuery {
            get {
                return ResourceManager.GetString("TimesInQuery", resourceCulture);
            }
        }
        
        internal static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
        internal static string UnknownProcessName {
            get {
                return ResourceManager.GetString("UnknownProcessName", resourceCulture);
            }
        }
        
        internal static string UpdateContextReconnect {
            get {
                return ResourceManager.GetString("UpdateContextReconnect", resourceCulture);
            }
        }
        
        internal static string Value {
            get {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }
        
        internal static string Wildcard {
            get {
                return ResourceManager.GetString("Wildcard", resourceCulture);
            }
        }
    }
}
