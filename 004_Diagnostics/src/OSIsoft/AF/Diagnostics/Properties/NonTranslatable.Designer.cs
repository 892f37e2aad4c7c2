namespace OSIsoft.AF.Diagnostics.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class NonTranslatable
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal NonTranslatable()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("OSIsoft.AF.Diagnostics.Properties.NonTranslatable", typeof(NonTranslatable).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string DEFAULT_PROVIDER
        {
            get { return ResourceManager.GetString("DEFAULT_PROVIDER", resourceCulture); }
        }

        internal static string FMT_TRACE_MESSAGE
        {
            get { return ResourceManager.GetString("FMT_TRACE_MESSAGE", resourceCulture); }
        }

        internal static string LONGNAME_AppendLogFile
        {
            get { return ResourceManager.GetString("LONGNAME_AppendLogFile", resourceCulture); }
        }

        internal static string LONGNAME_Debug
        {
            get { return ResourceManager.GetString("LONGNAME_Debug", resourceCulture); }
        }

        internal static string LONGNAME_EnableAF
        {
            get { return ResourceManager.GetString("LONGNAME_EnableAF", resourceCulture); }
        }

        internal static string LONGNAME_EnablePI
        {
            get { return ResourceManager.GetString("LONGNAME_EnablePI", resourceCulture); }
        }

        internal static string LONGNAME_Keywords
        {
            get { return ResourceManager.GetString("LONGNAME_Keywords", resourceCulture); }
        }

        internal static string LONGNAME_Level
        {
            get { return ResourceManager.GetString("LONGNAME_Level", resourceCulture); }
        }

        internal static string LONGNAME_LogFile
        {
            get { return ResourceManager.GetString("LONGNAME_LogFile", resourceCulture); }
        }

        internal static string LONGNAME_LogFileMaxSize
        {
            get { return ResourceManager.GetString("LONGNAME_LogFileMaxSize", resourceCulture); }
        }

        internal static string LONGNAME_Mask
        {
            get { return ResourceManager.GetString("LONGNAME_Mask", resourceCulture); }
        }

        internal static string LONGNAME_MaskPID
        {
            get { return ResourceManager.GetString("LONGNAME_MaskPID", resourceCulture); }
        }

        internal static string LONGNAME_MaskTID
        {
            get { return ResourceManager.GetString("LONGNAME_MaskTID", resourceCulture); }
        }

        internal static string LONGNAME_NoHeader
        {
            get { return ResourceManager.GetString("LONGNAME_NoHeader", resourceCulture); }
        }

        internal static string LONGNAME_PID
        {
            get { return ResourceManager.GetString("LONGNAME_PID", resourceCulture); }
        }

        internal static string LONGNAME_Provider
        {
            get { return ResourceManager.GetString("LONGNAME_Provider", resourceCulture); }
        }

        internal static string LONGNAME_RedirectedInput
        {
            get { return ResourceManager.GetString("LONGNAME_RedirectedInput", resourceCulture); }
        }

        internal static string LONGNAME_Silent
        {
            get { return ResourceManager.GetString("LONGNAME_Silent", resourceCulture); }
        }

        internal static string LONGNAME_TID
        {
            get { return ResourceManager.GetString("LONGNAME_TID", resourceCulture); }
        }

        internal static string LONGNAME_Timeout
        {
            get { return ResourceManager.GetString("LONGNAME_Timeout", resourceCulture); }
        }

        internal static string LONGNAME_Version
        {
            get { return ResourceManager.GetString("LONGNAME_Version", resourceCulture); }
        }

        internal static string LONGNAME_WordWrap
        {
            get { return ResourceManager.GetString("LONGNAME_WordWrap", resourceCulture); }
        }

        internal static string PREFIX_ERROR
        {
            get { return ResourceManager.GetString("PREFIX_ERROR", resourceCulture); }
        }

        internal static string PREFIX_WARNING
        {
            get { return ResourceManager.GetString("PREFIX_WARNING", resourceCulture); }
        }

        internal static string SHORTNAME_AppendLogFile
        {
            get { return ResourceManager.GetString("SHORTNAME_AppendLogFile", resourceCulture); }
        }

        internal static string SHORTNAME_EnableAF
        {
            get { return ResourceManager.GetString("SHORTNAME_EnableAF", resourceCulture); }
        }

        internal static string SHORTNAME_EnablePI
        {
            get { return ResourceManager.GetString("SHORTNAME_EnablePI", resourceCulture); }
        }

        internal static string SHORTNAME_LogFile
        {
            get { return ResourceManager.GetString("SHORTNAME_LogFile", resourceCulture); }
        }

        internal static string SHORTNAME_LogFileMaxSize
        {
            get { return ResourceManager.GetString("SHORTNAME_LogFileMaxSize", resourceCulture); }
        }

        internal static string SHORTNAME_MaskPID
        {
            get { return ResourceManager.GetString("SHORTNAME_MaskPID", resourceCulture); }
        }

        internal static string SHORTNAME_MaskTID
        {
            get { return ResourceManager.GetString("SHORTNAME_MaskTID", resourceCulture); }
        }

        internal static string SHORTNAME_NoHeader
        {
            get { return ResourceManager.GetString("SHORTNAME_NoHeader", resourceCulture); }
        }

        internal static string SHORTNAME_PID
        {
            get { return ResourceManager.GetString("SHORTNAME_PID", resourceCulture); }
        }

        internal static string SHORTNAME_RedirectedInput
        {
            get { return ResourceManager.GetString("SHORTNAME_RedirectedInput", resourceCulture); }
        }

        internal static string SHORTNAME_TID
        {
            get { return ResourceManager.GetString("SHORTNAME_TID", resourceCulture); }
        }

        internal static string SHORTNAME_Timeout
        {
            get { return ResourceManager.GetString("SHORTNAME_Timeout", resourceCulture); }
        }
    }
}
