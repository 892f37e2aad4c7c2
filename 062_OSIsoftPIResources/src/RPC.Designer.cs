namespace OSIsoft.PI.Resources {
    using System;
    
    
    /// <summary>
    ///   The remote procedure names of the data archive subsystems, as the operation catalogs send them.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class RPC {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal RPC() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OSIsoft.PI.Resources.RPC", typeof(RPC).Assembly);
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
        
        internal static string AccessRegistryParameters {
            get {
                return ResourceManager.GetString("AccessRegistryParameters", resourceCulture);
            }
        }
        
        internal static string AddGroup {
            get {
                return ResourceManager.GetString("AddGroup", resourceCulture);
            }
        }
        
        internal static string AddUser {
            get {
                return ResourceManager.GetString("AddUser", resourceCulture);
            }
        }
        
        internal static string ArcBulkChunkFetch {
            get {
                return ResourceManager.GetString("ArcBulkChunkFetch", resourceCulture);
            }
        }
        
        internal static string ArcBulkQuery {
            get {
                return ResourceManager.GetString("ArcBulkQuery", resourceCulture);
            }
        }
        
        internal static string Arcexpcalc {
            get {
                return ResourceManager.GetString("Arcexpcalc", resourceCulture);
            }
        }
        
        internal static string Arcexpfilter {
            get {
                return ResourceManager.GetString("Arcexpfilter", resourceCulture);
            }
        }
        
        internal static string Arcexpsummaries {
            get {
                return ResourceManager.GetString("Arcexpsummaries", resourceCulture);
            }
        }
        
        internal static string Arcexptime {
            get {
                return ResourceManager.GetString("Arcexptime", resourceCulture);
            }
        }
        
        internal static string Arcfilsummaries {
            get {
                return ResourceManager.GetString("Arcfilsummaries", resourceCulture);
            }
        }
        
        internal static string ArchiveReprocessing {
            get {
                return ResourceManager.GetString("ArchiveReprocessing", resourceCulture);
            }
        }
        
        internal static string Arcsummaries {
            get {
                return ResourceManager.GetString("Arcsummaries", resourceCulture);
            }
        }
        
        internal static string BackupCommand {
            get {
                return ResourceManager.GetString("BackupCommand", resourceCulture);
            }
        }
        
        internal static string BufferData {
            get {
                return ResourceManager.GetString("BufferData", resourceCulture);
            }
        }
        
        internal static string BufferHeartBeat {
            get {
                return ResourceManager.GetString("BufferHeartBeat", resourceCulture);
            }
        }
        
        internal static string CacheControl {
            get {
                return ResourceManager.GetString("CacheControl", resourceCulture);
            }
        }
        
        internal static string Cancelrqst {
            get {
                return ResourceManager.GetString("Cancelrqst", resourceCulture);
            }
        }
        
        internal static string Cancelrqsts {
            get {
                return ResourceManager.GetString("Cancelrqsts", resourceCulture);
            }
        }
        
        internal static string CreateorEditstatesets {
            get {
                return ResourceManager.GetString("CreateorEditstatesets", resourceCulture);
            }
        }
        
        internal static string Createpoints {
            get {
                return ResourceManager.GetString("Createpoints", resourceCulture);
            }
        }
        
        internal static string Createpoints2 {
            get {
                return ResourceManager.GetString("Createpoints2", resourceCulture);
            }
        }
        
        internal static string DefineArchive {
            get {
                return ResourceManager.GetString("DefineArchive", resourceCulture);
            }
        }
        
        internal static string DefineArchive2 {
            get {
                return ResourceManager.GetString("DefineArchive2", resourceCulture);
            }
        }
        
        internal static string DeleteGroup {
            get {
                return ResourceManager.GetString("DeleteGroup", resourceCulture);
            }
        }
        
        internal static string DeleteUser {
            get {
                return ResourceManager.GetString("DeleteUser", resourceCulture);
            }
        }
        
        internal static string Deletepoints {
            get {
                return ResourceManager.GetString("Deletepoints", resourceCulture);
            }
        }
        
        internal static string Deletestateset {
            get {
                return ResourceManager.GetString("Deletestateset", resourceCulture);
            }
        }
        
        internal static string EditGroup {
            get {
                return ResourceManager.GetString("EditGroup", resourceCulture);
            }
        }
        
        internal static string EditGroupName {
            get {
                return ResourceManager.GetString("EditGroupName", resourceCulture);
            }
        }
        
        internal static string EditUser {
            get {
                return ResourceManager.GetString("EditUser", resourceCulture);
            }
        }
        
        internal static string EditUserPassword {
            get {
                return ResourceManager.GetString("EditUserPassword", resourceCulture);
            }
        }
        
        internal static string EditUsername {
            get {
                return ResourceManager.GetString("EditUsername", resourceCulture);
            }
        }
        
        internal static string Editpoints {
            get {
                return ResourceManager.GetString("Editpoints", resourceCulture);
            }
        }
        
        internal static string Editpoints2 {
            get {
                return ResourceManager.GetString("Editpoints2", resourceCulture);
            }
        }
        
        internal static string EndArchiveBackup {
            get {
                return ResourceManager.GetString("EndArchiveBackup", resourceCulture);
            }
        }
        
        internal static string FlushArchiveSets {
            get {
                return ResourceManager.GetString("FlushArchiveSets", resourceCulture);
            }
        }
        
        internal static string ForceArchiveShift {
            get {
                return ResourceManager.GetString("ForceArchiveShift", resourceCulture);
            }
        }
        
        internal static string FormatInternal {
            get {
                return ResourceManager.GetString("FormatInternal", resourceCulture);
            }
        }
        
        internal static string GetArcSetArchiveFileList {
            get {
                return ResourceManager.GetString("GetArcSetArchiveFileList", resourceCulture);
            }
        }
        
        internal static string GetArchiveSetSnapTableStatistics {
            get {
                return ResourceManager.GetString("GetArchiveSetSnapTableStatistics", resourceCulture);
            }
        }
        
        internal static string GetArchiveTableStatistics {
            get {
                return ResourceManager.GetString("GetArchiveTableStatistics", resourceCulture);
            }
        }
        
        internal static string GetConsumerSignups {
            get {
                return ResourceManager.GetString("GetConsumerSignups", resourceCulture);
            }
        }
        
        internal static string GetEOS {
            get {
                return ResourceManager.GetString("GetEOS", resourceCulture);
            }
        }
        
        internal static string Getannotations {
            get {
                return ResourceManager.GetString("Getannotations", resourceCulture);
            }
        }
        
        internal static string Getarcevent {
            get {
                return ResourceManager.GetString("Getarcevent", resourceCulture);
            }
        }
        
        internal static string GetarceventPoints {
            get {
                return ResourceManager.GetString("GetarceventPoints", resourceCulture);
            }
        }
        
        internal static string Getarcevents {
            get {
                return ResourceManager.GetString("Getarcevents", resourceCulture);
            }
        }
        
        internal static string Getarchivefilelist {
            get {
                return ResourceManager.GetString("Getarchivefilelist", resourceCulture);
            }
        }
        
        internal static string Getarcplotevents {
            get {
                return ResourceManager.GetString("Getarcplotevents", resourceCulture);
            }
        }
        
        internal static string Getdata {
            get {
                return ResourceManager.GetString("Getdata", resourceCulture);
            }
        }
        
        internal static string Getevents {
            get {
                return ResourceManager.GetString("Getevents", resourceCulture);
            }
        }
        
        internal static string Getevents2 {
            get {
                return ResourceManager.GetString("Getevents2", resourceCulture);
            }
        }
        
        internal static string Getmessages {
            get {
                return ResourceManager.GetString("Getmessages", resourceCulture);
            }
        }
        
        internal static string Getpointattributesets {
            get {
                return ResourceManager.GetString("Getpointattributesets", resourceCulture);
            }
        }
        
        internal static string Getpointclasses {
            get {
                return ResourceManager.GetString("Getpointclasses", resourceCulture);
            }
        }
        
        internal static string Getpoints {
            get {
                return ResourceManager.GetString("Getpoints", resourceCulture);
            }
        }
        
        internal static string Getsnap {
            get {
                return ResourceManager.GetString("Getsnap", resourceCulture);
            }
        }
        
        internal static string Getsnaps {
            get {
                return ResourceManager.GetString("Getsnaps", resourceCulture);
            }
        }
        
        internal static string Getsnaptablestatistics {
            get {
                return ResourceManager.GetString("Getsnaptablestatistics", resourceCulture);
            }
        }
        
        internal static string Getstatesets {
            get {
                return ResourceManager.GetString("Getstatesets", resourceCulture);
            }
        }
        
        internal static string HealthIncidentDBRequest {
            get {
                return ResourceManager.GetString("HealthIncidentDBRequest", resourceCulture);
            }
        }
        
        internal static string ListGroup {
            get {
                return ResourceManager.GetString("ListGroup", resourceCulture);
            }
        }
        
        internal static string ListUser {
            get {
                return ResourceManager.GetString("ListUser", resourceCulture);
            }
        }
        
        internal static string PIGTDispatch {
            get {
                return ResourceManager.GetString("PIGTDispatch", resourceCulture);
            }
        }
        
        internal static string PISystemDatabase {
            get {
                return ResourceManager.GetString("PISystemDatabase", resourceCulture);
            }
        }
        
        internal static string PIbufss_config {
            get {
                return ResourceManager.GetString("PIbufss_config", resourceCulture);
            }
        }
        
        internal static string PIbufss_getCapabilities {
            get {
                return ResourceManager.GetString("PIbufss_getCapabilities", resourceCulture);
            }
        }
        
        internal static string PIbufss_getstats {
            get {
                return ResourceManager.GetString("PIbufss_getstats", resourceCulture);
            }
        }
        
        internal static string PIsystemdatabasequery {
            get {
                return ResourceManager.GetString("PIsystemdatabasequery", resourceCulture);
            }
        }
        
        internal static string PointSourceTable {
            get {
                return ResourceManager.GetString("PointSourceTable", resourceCulture);
            }
        }
        
        internal static string PostBufferedEvents {
            get {
                return ResourceManager.GetString("PostBufferedEvents", resourceCulture);
            }
        }
        
        internal static string Postevents {
            get {
                return ResourceManager.GetString("Postevents", resourceCulture);
            }
        }
        
        internal static string Posteventswid {
            get {
                return ResourceManager.GetString("Posteventswid", resourceCulture);
            }
        }
        
        internal static string Query2 {
            get {
                return ResourceManager.GetString("Query2", resourceCulture);
            }
        }
        
        internal static string RegUnregBufferedSource {
            get {
                return ResourceManager.GetString("RegUnregBufferedSource", resourceCulture);
            }
        }
        
        internal static string Registerc {
            get {
                return ResourceManager.GetString("Registerc", resourceCulture);
            }
        }
        
        internal static string Registerc2 {
            get {
                return ResourceManager.GetString("Registerc2", resourceCulture);
            }
        }
        
        internal static string RegistercUID {
            get {
                return ResourceManager.GetString("RegistercUID", resourceCulture);
            }
        }
        
        internal static string Registeruser {
            get {
                return ResourceManager.GetString("Registeruser", resourceCulture);
            }
        }
        
        internal static string Renamestateset {
            get {
                return ResourceManager.GetString("Renamestateset", resourceCulture);
            }
        }
        
        internal static string Report {
            get {
                return ResourceManager.GetString("Report", resourceCulture);
            }
        }
        
        internal static string SearchGroup {
            get {
                return ResourceManager.GetString("SearchGroup", resourceCulture);
            }
        }
        
        internal static string SearchUser {
            get {
                return ResourceManager.GetString("SearchUser", resourceCulture);
            }
        }
        
        internal static string StartArchiveBackup {
            get {
                return ResourceManager.GetString("StartArchiveBackup", resourceCulture);
            }
        }
        
        internal static string UndefineArchive {
            get {
                return ResourceManager.GetString("UndefineArchive", resourceCulture);
            }
        }
        
        internal static string Unregister {
            get {
                return ResourceManager.GetString("Unregister", resourceCulture);
            }
        }
        
        internal static string Unregister2 {
            get {
                return ResourceManager.GetString("Unregister2", resourceCulture);
            }
        }
        
        internal static string UnregistercUID {
            get {
                return ResourceManager.GetString("UnregistercUID", resourceCulture);
            }
        }
        
        internal static string Unregisteruser {
            get {
                return ResourceManager.GetString("Unregisteruser", resourceCulture);
            }
        }
        
        internal static string Updaterqst {
            get {
                return ResourceManager.GetString("Updaterqst", resourceCulture);
            }
        }
        
        internal static string Updaterqsts {
            get {
                return ResourceManager.GetString("Updaterqsts", resourceCulture);
            }
        }
        
        internal static string Updaterqsts2 {
            get {
                return ResourceManager.GetString("Updaterqsts2", resourceCulture);
            }
        }
        
        internal static string Updaterqsts3 {
            get {
                return ResourceManager.GetString("Updaterqsts3", resourceCulture);
            }
        }
    }
}
