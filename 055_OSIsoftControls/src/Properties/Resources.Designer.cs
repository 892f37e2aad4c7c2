namespace OSIsoft.Controls.Properties
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OSIsoft.Controls.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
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

        internal static string ConverterCritical
        {
            get
            {
                return ResourceManager.GetString("ConverterCritical", resourceCulture);
            }
        }

        internal static string ConverterDebug
        {
            get
            {
                return ResourceManager.GetString("ConverterDebug", resourceCulture);
            }
        }

        internal static string ConverterError
        {
            get
            {
                return ResourceManager.GetString("ConverterError", resourceCulture);
            }
        }

        internal static string ConverterInformational
        {
            get
            {
                return ResourceManager.GetString("ConverterInformational", resourceCulture);
            }
        }

        internal static string ConverterUnknown
        {
            get
            {
                return ResourceManager.GetString("ConverterUnknown", resourceCulture);
            }
        }

        internal static string ConverterWarning
        {
            get
            {
                return ResourceManager.GetString("ConverterWarning", resourceCulture);
            }
        }

        internal static string CustomRange
        {
            get
            {
                return ResourceManager.GetString("CustomRange", resourceCulture);
            }
        }

        internal static string FileError
        {
            get
            {
                return ResourceManager.GetString("FileError", resourceCulture);
            }
        }

        internal static string Last12Hours
        {
            get
            {
                return ResourceManager.GetString("Last12Hours", resourceCulture);
            }
        }

        internal static string LastDay
        {
            get
            {
                return ResourceManager.GetString("LastDay", resourceCulture);
            }
        }

        internal static string LastHour
        {
            get
            {
                return ResourceManager.GetString("LastHour", resourceCulture);
            }
        }

        internal static string LastMonth
        {
            get
            {
                return ResourceManager.GetString("LastMonth", resourceCulture);
            }
        }

        internal static string LastWeek
        {
            get
            {
                return ResourceManager.GetString("LastWeek", resourceCulture);
            }
        }

        internal static string LocalPIMessages
        {
            get
            {
                return ResourceManager.GetString("LocalPIMessages", resourceCulture);
            }
        }

        internal static string MessageSubsystemVersionError
        {
            get
            {
                return ResourceManager.GetString("MessageSubsystemVersionError", resourceCulture);
            }
        }

        internal static string PIMessages
        {
            get
            {
                return ResourceManager.GetString("PIMessages", resourceCulture);
            }
        }

        internal static string PIMessagesFiles
        {
            get
            {
                return ResourceManager.GetString("PIMessagesFiles", resourceCulture);
            }
        }

        internal static string PINotFound
        {
            get
            {
                return ResourceManager.GetString("PINotFound", resourceCulture);
            }
        }

        internal static string SelectFile
        {
            get
            {
                return ResourceManager.GetString("SelectFile", resourceCulture);
            }
        }

        internal static string To1
        {
            get
            {
                return ResourceManager.GetString("To1", resourceCulture);
            }
        }

        internal static string ToNow
        {
            get
            {
                return ResourceManager.GetString("ToNow", resourceCulture);
            }
        }

        internal static string UnableToFindPIInstallation
        {
            get
            {
                return ResourceManager.GetString("UnableToFindPIInstallation", resourceCulture);
            }
        }

        internal static string UnableToOpenFile
        {
            get
            {
                return ResourceManager.GetString("UnableToOpenFile", resourceCulture);
            }
        }

        internal static string UnableToParseXMLFromFile
        {
            get
            {
                return ResourceManager.GetString("UnableToParseXMLFromFile", resourceCulture);
            }
        }

        internal static string UnableToParseXMLOutputFromFile
        {
            get
            {
                return ResourceManager.GetString("UnableToParseXMLOutputFromFile", resourceCulture);
            }
        }

        internal static string VersionNotSupported
        {
            get
            {
                return ResourceManager.GetString("VersionNotSupported", resourceCulture);
            }
        }

        internal static string XMLDocuments
        {
            get
            {
                return ResourceManager.GetString("XMLDocuments", resourceCulture);
            }
        }

        internal static string XMLError
        {
            get
            {
                return ResourceManager.GetString("XMLError", resourceCulture);
            }
        }

        internal static string XMLOutputError
        {
            get
            {
                return ResourceManager.GetString("XMLOutputError", resourceCulture);
            }
        }
    }
}
