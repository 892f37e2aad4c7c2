namespace OSIsoft.PISDKControls.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public Settings() {
        }
        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }
        
        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string PtList {
            get {
                return ((string)(this["PtList"]));
            }
            set {
                this["PtList"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("tag='sin*'")]
        public string SearchCriteria {
            get {
                return ((string)(this["SearchCriteria"]));
            }
            set {
                this["SearchCriteria"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection ExtraAttribs {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["ExtraAttribs"]));
            }
            set {
                this["ExtraAttribs"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseSQLSS {
            get {
                return ((bool)(this["UseSQLSS"]));
            }
            set {
                this["UseSQLSS"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PtType {
            get {
                return ((int)(this["PtType"]));
            }
            set {
                this["PtType"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AdvSearch {
            get {
                return ((bool)(this["AdvSearch"]));
            }
            set {
                this["AdvSearch"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection SearchStrings {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["SearchStrings"]));
            }
            set {
                this["SearchStrings"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Drawing.Size FormSize {
            get {
                return ((global::System.Drawing.Size)(this["FormSize"]));
            }
            set {
                this["FormSize"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection SelectedSrvNames {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["SelectedSrvNames"]));
            }
            set {
                this["SelectedSrvNames"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MultiServerPickList {
            get {
                return ((bool)(this["MultiServerPickList"]));
            }
            set {
                this["MultiServerPickList"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("70")]
        public int TsSrvColW {
            get {
                return ((int)(this["TsSrvColW"]));
            }
            set {
                this["TsSrvColW"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int TsTagColW {
            get {
                return ((int)(this["TsTagColW"]));
            }
            set {
                this["TsTagColW"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("110")]
        public int TsDscColW {
            get {
                return ((int)(this["TsDscColW"]));
            }
            set {
                this["TsDscColW"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("base")]
        public string PtClass {
            get {
                return ((string)(this["PtClass"]));
            }
            set {
                this["PtClass"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ColumnSizes {
            get {
                return ((int)(this["ColumnSizes"]));
            }
            set {
                this["ColumnSizes"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Setting {
            get {
                return ((string)(this["Setting"]));
            }
            set {
                this["Setting"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("80")]
        public int TsValueColW {
            get {
                return ((int)(this["TsValueColW"]));
            }
            set {
                this["TsValueColW"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("125")]
        public int TsTimeColW {
            get {
                return ((int)(this["TsTimeColW"]));
            }
            set {
                this["TsTimeColW"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection MSGLIST_ColSizes {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["MSGLIST_ColSizes"]));
            }
            set {
                this["MSGLIST_ColSizes"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MSGLIST_AutoUpd {
            get {
                return ((bool)(this["MSGLIST_AutoUpd"]));
            }
            set {
                this["MSGLIST_AutoUpd"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600")]
        public int MSGLIST_UpdateRate {
            get {
                return ((int)(this["MSGLIST_UpdateRate"]));
            }
            set {
                this["MSGLIST_UpdateRate"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool BUFCNG_AdvStngs {
            get {
                return ((bool)(this["BUFCNG_AdvStngs"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("240")]
        public int BUFCNF_FormHeigth {
            get {
                return ((int)(this["BUFCNF_FormHeigth"]));
            }
            set {
                this["BUFCNF_FormHeigth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("*")]
        public string Msg_StartTime {
            get {
                return ((string)(this["Msg_StartTime"]));
            }
            set {
                this["Msg_StartTime"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("*-2h")]
        public string Msg_EndTime {
            get {
                return ((string)(this["Msg_EndTime"]));
            }
            set {
                this["Msg_EndTime"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("*")]
        public string Msg_ProgName {
            get {
                return ((string)(this["Msg_ProgName"]));
            }
            set {
                this["Msg_ProgName"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("*")]
        public string Msg_Message {
            get {
                return ((string)(this["Msg_Message"]));
            }
            set {
                this["Msg_Message"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("*")]
        public string Msg_Src1Filt {
            get {
                return ((string)(this["Msg_Src1Filt"]));
            }
            set {
                this["Msg_Src1Filt"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int Msg_Severity {
            get {
                return ((int)(this["Msg_Severity"]));
            }
            set {
                this["Msg_Severity"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("130")]
        public int CxnMgr_SrvListW {
            get {
                return ((int)(this["CxnMgr_SrvListW"]));
            }
            set {
                this["CxnMgr_SrvListW"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MSGLIST_TimeFormat {
            get {
                return ((string)(this["MSGLIST_TimeFormat"]));
            }
            set {
                this["MSGLIST_TimeFormat"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool MSGLIST_UseDefSettings {
            get {
                return ((bool)(this["MSGLIST_UseDefSettings"]));
            }
            set {
                this["MSGLIST_UseDefSettings"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0" +
            "\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLS" +
            "chema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <string>User<" +
            "/string>\r\n  <string>Version</string>\r\n  <string>Since</string>\r\n  <string>OSV" +
            "ersion</string>\r\n  <string>IPAddress</string>\r\n  <string>Description</string>\r" +
            "\n  <string>colHeaderSource2</string>\r\n  <string>colHeaderProcessID</string>\r\n  " +
            "<string>colHeaderProcessOSUSer</string>\r\n  <string>colHeaderCategory</string>\r\n" +
            "  <string>colHeaderOriginHost</string>\r\n  <string>colHeaderOriginOSUser</string>" +
            "\r\n  <string>colHeaderProcesHost</string>\r\n  <string>colHeaderProcesPIUser</strin" +
            "g>\r\n  <string>colHeaderID</string>\r\n  <string>colHeaderPriority</string>\r\n  <st" +
            "ring>colHeaderOriginatingPIUser</string>\r\n</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection HiddenColumns {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["HiddenColumns"]));
            }
            set {
                this["HiddenColumns"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Do you want to the save changes before restart?")]
        public string BUFCNF_SaveChanges {
            get {
                return ((string)(this["BUFCNF_SaveChanges"]));
            }
            set {
                this["BUFCNF_SaveChanges"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("595, 190")]
        public global::System.Drawing.Size CollMembDlg_Size {
            get {
                return ((global::System.Drawing.Size)(this["CollMembDlg_Size"]));
            }
            set {
                this["CollMembDlg_Size"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SNAPSHOTS_TimeFormat {
            get {
                return ((string)(this["SNAPSHOTS_TimeFormat"]));
            }
            set {
                this["SNAPSHOTS_TimeFormat"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("510")]
        public int BUFCNF_FormWidth {
            get {
                return ((int)(this["BUFCNF_FormWidth"]));
            }
            set {
                this["BUFCNF_FormWidth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MSGLIST_UseTimeReceived {
            get {
                return ((bool)(this["MSGLIST_UseTimeReceived"]));
            }
            set {
                this["MSGLIST_UseTimeReceived"] = value;
            }
        }
    }
}
