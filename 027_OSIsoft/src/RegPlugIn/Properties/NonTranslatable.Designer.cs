namespace RegPlugIn.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class NonTranslatable {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal NonTranslatable() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RegPlugIn.Properties.NonTranslatable", typeof(NonTranslatable).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {2BE2DA84-3A31-4e78-BCFF-E383C84324C0}.
        /// </summary>
        internal static string APP_IDENTITY_GUID {
            get {
                return ResourceManager.GetString("APP_IDENTITY_GUID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to x86.
        /// </summary>
        internal static string FMT_32BIT_DIRNAME {
            get {
                return ResourceManager.GetString("FMT_32BIT_DIRNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to x64.
        /// </summary>
        internal static string FMT_64BIT_DIRNAME {
            get {
                return ResourceManager.GetString("FMT_64BIT_DIRNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} ({1}).
        /// </summary>
        internal static string FMT_LIST_ASSEMBLYNAME_WITH_DIR {
            get {
                return ResourceManager.GetString("FMT_LIST_ASSEMBLYNAME_WITH_DIR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} ({1}, v.{2}).
        /// </summary>
        internal static string FMT_LIST_ASSEMBLYNAME_WITH_PROPERTIES {
            get {
                return ResourceManager.GetString("FMT_LIST_ASSEMBLYNAME_WITH_PROPERTIES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to net4.
        /// </summary>
        internal static string FMT_NET4_DIRNAME {
            get {
                return ResourceManager.GetString("FMT_NET4_DIRNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to appendfile.
        /// </summary>
        internal static string PARAM_LONGNAME_APPENDFILE {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_APPENDFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to directory.
        /// </summary>
        internal static string PARAM_LONGNAME_DIRECTORY {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_DIRECTORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to exclude.
        /// </summary>
        internal static string PARAM_LONGNAME_EXCLUDE {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_EXCLUDE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to files.
        /// </summary>
        internal static string PARAM_LONGNAME_FILES {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_FILES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to force.
        /// </summary>
        internal static string PARAM_LONGNAME_FORCE {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_FORCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to list.
        /// </summary>
        internal static string PARAM_LONGNAME_LIST {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_LIST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to outputfile.
        /// </summary>
        internal static string PARAM_LONGNAME_OUTPUTFILE {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_OUTPUTFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to elementowner.
        /// </summary>
        internal static string PARAM_LONGNAME_OWNER {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_OWNER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to password.
        /// </summary>
        internal static string PARAM_LONGNAME_PASSWORD {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to pisystem.
        /// </summary>
        internal static string PARAM_LONGNAME_PISYSTEM {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_PISYSTEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to recursive.
        /// </summary>
        internal static string PARAM_LONGNAME_RECURSIVE {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_RECURSIVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to regfile.
        /// </summary>
        internal static string PARAM_LONGNAME_REGFILE {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_REGFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to rootdirectory.
        /// </summary>
        internal static string PARAM_LONGNAME_ROOTDIRECTORY {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_ROOTDIRECTORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to silent.
        /// </summary>
        internal static string PARAM_LONGNAME_SILENT {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_SILENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to unregister.
        /// </summary>
        internal static string PARAM_LONGNAME_UNREGISTER {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_UNREGISTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to user.
        /// </summary>
        internal static string PARAM_LONGNAME_USER {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_USER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to version.
        /// </summary>
        internal static string PARAM_LONGNAME_VERSION {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_VERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;f&apos;.
        /// </summary>
        internal static string PARAM_SHORTNAME_APPENDFILE {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_APPENDFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;d&apos;.
        /// </summary>
        internal static string PARAM_SHORTNAME_DIRECTORY {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_DIRECTORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;x&apos;.
        /// </summary>
        internal static string PARAM_SHORTNAME_EXCLUDE {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_EXCLUDE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;r&apos;.
        /// </summary>
        internal static string PARAM_SHORTNAME_FORCE {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_FORCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;t&apos;.
        /// </summary>
        internal static string PARAM_SHORTNAME_LIST {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_LIST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;o&apos;.
        /// </summary>
        internal static string PARAM_SHORTNAME_OUTPUTFILE {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_OUTPUTFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;t&apos;.
        /// </summary>
        internal static string PARAM_SHORTNAME_OWNER {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_OWNER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;p&apos;.
        /// </summary>
        internal static string PARAM_SHORTNAME_PASSWORD {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;p&apos;.
        /// </summary>
        internal static string PARAM_SHORTNAME_PISYSTEM {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_PISYSTEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;s&apos;.
        /// </summary>
        internal static string PARAM_SHORTNAME_RECURSIVE {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_RECURSIVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;f&apos;.
        /// </summary>
        internal static string PARAM_SHORTNAME_REGFILE {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_REGFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;r&apos;.
        /// </summary>
        internal static string PARAM_SHORTNAME_ROOTDIRECTORY {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_ROOTDIRECTORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;S&apos;.
        /// </summary>
        internal static string PARAM_SHORTNAME_SILENT {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_SILENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;u&apos;.
        /// </summary>
        internal static string PARAM_SHORTNAME_UNREGISTER {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_UNREGISTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;u&apos;.
        /// </summary>
        internal static string PARAM_SHORTNAME_USER {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_USER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;v&apos;.
        /// </summary>
        internal static string PARAM_SHORTNAME_VERSION {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_VERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to a copyright notice.
        /// </summary>
        internal static string SQLFILE_COPYRIGHT {
            get {
                return ResourceManager.GetString("SQLFILE_COPYRIGHT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Support assembly of PI Analysis Service (PDB).
        /// </summary>
        internal static string SQLFILE_DESCRIPTION_PDB {
            get {
                return ResourceManager.GetString("SQLFILE_DESCRIPTION_PDB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Support assembly of PI Analysis Service.
        /// </summary>
        internal static string SQLFILE_DESCRIPTION_SUPPORT_ASSEMBLY {
            get {
                return ResourceManager.GetString("SQLFILE_DESCRIPTION_SUPPORT_ASSEMBLY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to __xp_SaveAssembly21.
        /// </summary>
        internal static string SQLFILE_EXEC_SAVEASSEMBLY21 {
            get {
                return ResourceManager.GetString("SQLFILE_EXEC_SAVEASSEMBLY21", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to __sp_Save121Plugin.
        /// </summary>
        internal static string SQLFILE_EXEC_SAVEPLUGIN {
            get {
                return ResourceManager.GetString("SQLFILE_EXEC_SAVEPLUGIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GO.
        /// </summary>
        internal static string SQLFILE_GO {
            get {
                return ResourceManager.GetString("SQLFILE_GO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to -- This script finds the PISERVER on a local machine and creates or updates the plug-in information either in STORETEST21 or STORE21.
        /// </summary>
        internal static string SQLFILE_HEADER_LINE1 {
            get {
                return ResourceManager.GetString("SQLFILE_HEADER_LINE1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to -- (Using the double hyphen syntax to designate comment lines allows the run of the entire file without the need to erase these header lines).
        /// </summary>
        internal static string SQLFILE_HEADER_LINE2 {
            get {
                return ResourceManager.GetString("SQLFILE_HEADER_LINE2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to -- File can be executed via sqlcmd -i [Script].sql.
        /// </summary>
        internal static string SQLFILE_HEADER_LINE3 {
            get {
                return ResourceManager.GetString("SQLFILE_HEADER_LINE3", resourceCulture);
            }
        }
    }
}
