// The program's translatable texts (AFGetTrace.cs, AFETWTraceSession.cs and the pages read them); no copy of
// this class came with the program.
namespace OSIsoft.AF.Diagnostics.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("OSIsoft.AF.Diagnostics.Properties.Resources", typeof(Resources).Assembly);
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

        internal static string BTN_DISMISS
        {
            get { return ResourceManager.GetString("BTN_DISMISS", resourceCulture); }
        }

        internal static string ERR_UNKNOWN_COMMAND
        {
            get { return ResourceManager.GetString("ERR_UNKNOWN_COMMAND", resourceCulture); }
        }

        internal static string FMT_RELATED_MESSAGE
        {
            get { return ResourceManager.GetString("FMT_RELATED_MESSAGE", resourceCulture); }
        }

        internal static string FMT_RELATED_MESSAGE_START
        {
            get { return ResourceManager.GetString("FMT_RELATED_MESSAGE_START", resourceCulture); }
        }

        internal static string FMT_RELATED_MESSAGE_STOP
        {
            get { return ResourceManager.GetString("FMT_RELATED_MESSAGE_STOP", resourceCulture); }
        }

        internal static string HELPTEXT_AppendLogFile
        {
            get { return ResourceManager.GetString("HELPTEXT_AppendLogFile", resourceCulture); }
        }

        internal static string HELPTEXT_Debug
        {
            get { return ResourceManager.GetString("HELPTEXT_Debug", resourceCulture); }
        }

        internal static string HELPTEXT_EnableAF
        {
            get { return ResourceManager.GetString("HELPTEXT_EnableAF", resourceCulture); }
        }

        internal static string HELPTEXT_EnablePI
        {
            get { return ResourceManager.GetString("HELPTEXT_EnablePI", resourceCulture); }
        }

        internal static string HELPTEXT_Keywords
        {
            get { return ResourceManager.GetString("HELPTEXT_Keywords", resourceCulture); }
        }

        internal static string HELPTEXT_Level
        {
            get { return ResourceManager.GetString("HELPTEXT_Level", resourceCulture); }
        }

        internal static string HELPTEXT_LogFile
        {
            get { return ResourceManager.GetString("HELPTEXT_LogFile", resourceCulture); }
        }

        internal static string HELPTEXT_LogFileMaxSize
        {
            get { return ResourceManager.GetString("HELPTEXT_LogFileMaxSize", resourceCulture); }
        }

        internal static string HELPTEXT_Mask
        {
            get { return ResourceManager.GetString("HELPTEXT_Mask", resourceCulture); }
        }

        internal static string HELPTEXT_MaskPID
        {
            get { return ResourceManager.GetString("HELPTEXT_MaskPID", resourceCulture); }
        }

        internal static string HELPTEXT_MaskTID
        {
            get { return ResourceManager.GetString("HELPTEXT_MaskTID", resourceCulture); }
        }

        internal static string HELPTEXT_NoHeader
        {
            get { return ResourceManager.GetString("HELPTEXT_NoHeader", resourceCulture); }
        }

        internal static string HELPTEXT_PID
        {
            get { return ResourceManager.GetString("HELPTEXT_PID", resourceCulture); }
        }

        internal static string HELPTEXT_Provider
        {
            get { return ResourceManager.GetString("HELPTEXT_Provider", resourceCulture); }
        }

        internal static string HELPTEXT_RedirectedInput
        {
            get { return ResourceManager.GetString("HELPTEXT_RedirectedInput", resourceCulture); }
        }

        internal static string HELPTEXT_Silent
        {
            get { return ResourceManager.GetString("HELPTEXT_Silent", resourceCulture); }
        }

        internal static string HELPTEXT_TID
        {
            get { return ResourceManager.GetString("HELPTEXT_TID", resourceCulture); }
        }

        internal static string HELPTEXT_Timeout
        {
            get { return ResourceManager.GetString("HELPTEXT_Timeout", resourceCulture); }
        }

        internal static string HELPTEXT_Version
        {
            get { return ResourceManager.GetString("HELPTEXT_Version", resourceCulture); }
        }

        internal static string HELPTEXT_WordWrap
        {
            get { return ResourceManager.GetString("HELPTEXT_WordWrap", resourceCulture); }
        }

        internal static string MSG_APPENDED_LOG
        {
            get { return ResourceManager.GetString("MSG_APPENDED_LOG", resourceCulture); }
        }

        internal static string MSG_CAPTION
        {
            get { return ResourceManager.GetString("MSG_CAPTION", resourceCulture); }
        }

        internal static string MSG_DESCRIPTION
        {
            get { return ResourceManager.GetString("MSG_DESCRIPTION", resourceCulture); }
        }

        internal static string MSG_EXITING
        {
            get { return ResourceManager.GetString("MSG_EXITING", resourceCulture); }
        }

        internal static string MSG_EXITING_LOGFILEMAX
        {
            get { return ResourceManager.GetString("MSG_EXITING_LOGFILEMAX", resourceCulture); }
        }

        internal static string MSG_EXITING_TIMEOUT
        {
            get { return ResourceManager.GetString("MSG_EXITING_TIMEOUT", resourceCulture); }
        }

        internal static string MSG_FOOTER
        {
            get { return ResourceManager.GetString("MSG_FOOTER", resourceCulture); }
        }

        internal static string MSG_HOSTNAME
        {
            get { return ResourceManager.GetString("MSG_HOSTNAME", resourceCulture); }
        }

        internal static string MSG_KEYWORDS
        {
            get { return ResourceManager.GetString("MSG_KEYWORDS", resourceCulture); }
        }

        internal static string MSG_LEVEL
        {
            get { return ResourceManager.GetString("MSG_LEVEL", resourceCulture); }
        }

        internal static string MSG_LOGFILEMAX_ALREADYEXCEEDS
        {
            get { return ResourceManager.GetString("MSG_LOGFILEMAX_ALREADYEXCEEDS", resourceCulture); }
        }

        internal static string MSG_MARKER
        {
            get { return ResourceManager.GetString("MSG_MARKER", resourceCulture); }
        }

        internal static string MSG_NOANALYZE_HEADERS
        {
            get { return ResourceManager.GetString("MSG_NOANALYZE_HEADERS", resourceCulture); }
        }

        internal static string MSG_NOANALYZE_TRUNCATION
        {
            get { return ResourceManager.GetString("MSG_NOANALYZE_TRUNCATION", resourceCulture); }
        }

        internal static string MSG_OS_VERSION
        {
            get { return ResourceManager.GetString("MSG_OS_VERSION", resourceCulture); }
        }

        internal static string MSG_PAUSED
        {
            get { return ResourceManager.GetString("MSG_PAUSED", resourceCulture); }
        }

        internal static string MSG_PROMPT
        {
            get { return ResourceManager.GetString("MSG_PROMPT", resourceCulture); }
        }

        internal static string MSG_PROMPT_PAUSED
        {
            get { return ResourceManager.GetString("MSG_PROMPT_PAUSED", resourceCulture); }
        }

        internal static string MSG_RESUMED
        {
            get { return ResourceManager.GetString("MSG_RESUMED", resourceCulture); }
        }

        internal static string MSG_RUNTIME_VERSION
        {
            get { return ResourceManager.GetString("MSG_RUNTIME_VERSION", resourceCulture); }
        }

        internal static string MSG_SAVED_LOG
        {
            get { return ResourceManager.GetString("MSG_SAVED_LOG", resourceCulture); }
        }

        internal static string MSG_SDK_VERSION
        {
            get { return ResourceManager.GetString("MSG_SDK_VERSION", resourceCulture); }
        }

        internal static string MSG_TIMEZONE
        {
            get { return ResourceManager.GetString("MSG_TIMEZONE", resourceCulture); }
        }

        internal static string MSG_TRUNCATION
        {
            get { return ResourceManager.GetString("MSG_TRUNCATION", resourceCulture); }
        }

        internal static string MSG_WILLEXIT_LOGFILEMAX
        {
            get { return ResourceManager.GetString("MSG_WILLEXIT_LOGFILEMAX", resourceCulture); }
        }

        internal static string MSG_WILLEXIT_TIMEOUT
        {
            get { return ResourceManager.GetString("MSG_WILLEXIT_TIMEOUT", resourceCulture); }
        }

        internal static string WRN_USE_EXISTING_TRACE
        {
            get { return ResourceManager.GetString("WRN_USE_EXISTING_TRACE", resourceCulture); }
        }
    }
}
