namespace OSIsoft.AF.UI.Trend.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OSIsoft.AF.UI.Trend.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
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

        internal static string CRI_False
        {
            get
            {
                return ResourceManager.GetString("CRI_False", resourceCulture);
            }
        }

        internal static string CRI_True
        {
            get
            {
                return ResourceManager.GetString("CRI_True", resourceCulture);
            }
        }

        internal static string FMT_Time
        {
            get
            {
                return ResourceManager.GetString("FMT_Time", resourceCulture);
            }
        }

        internal static string FMT_Value
        {
            get
            {
                return ResourceManager.GetString("FMT_Value", resourceCulture);
            }
        }

        internal static string FMT_ValueWithUOM
        {
            get
            {
                return ResourceManager.GetString("FMT_ValueWithUOM", resourceCulture);
            }
        }

        internal static string LABEL_AFFile
        {
            get
            {
                return ResourceManager.GetString("LABEL_AFFile", resourceCulture);
            }
        }

        internal static string LABEL_ArrayAppend
        {
            get
            {
                return ResourceManager.GetString("LABEL_ArrayAppend", resourceCulture);
            }
        }

        internal static string LABEL_Boolean
        {
            get
            {
                return ResourceManager.GetString("LABEL_Boolean", resourceCulture);
            }
        }

        internal static string LABEL_Byte
        {
            get
            {
                return ResourceManager.GetString("LABEL_Byte", resourceCulture);
            }
        }

        internal static string LABEL_DataTable
        {
            get
            {
                return ResourceManager.GetString("LABEL_DataTable", resourceCulture);
            }
        }

        internal static string LABEL_DateTime
        {
            get
            {
                return ResourceManager.GetString("LABEL_DateTime", resourceCulture);
            }
        }

        internal static string LABEL_Double
        {
            get
            {
                return ResourceManager.GetString("LABEL_Double", resourceCulture);
            }
        }

        internal static string LABEL_Guid
        {
            get
            {
                return ResourceManager.GetString("LABEL_Guid", resourceCulture);
            }
        }

        internal static string LABEL_Int16
        {
            get
            {
                return ResourceManager.GetString("LABEL_Int16", resourceCulture);
            }
        }

        internal static string LABEL_Int32
        {
            get
            {
                return ResourceManager.GetString("LABEL_Int32", resourceCulture);
            }
        }

        internal static string LABEL_Int64
        {
            get
            {
                return ResourceManager.GetString("LABEL_Int64", resourceCulture);
            }
        }

        internal static string LABEL_Single
        {
            get
            {
                return ResourceManager.GetString("LABEL_Single", resourceCulture);
            }
        }

        internal static string LABEL_String
        {
            get
            {
                return ResourceManager.GetString("LABEL_String", resourceCulture);
            }
        }

        internal static string LABEL_TimeColum
        {
            get
            {
                return ResourceManager.GetString("LABEL_TimeColum", resourceCulture);
            }
        }

        internal static string LABEL_Unknown
        {
            get
            {
                return ResourceManager.GetString("LABEL_Unknown", resourceCulture);
            }
        }

        internal static string LABEL_ValueColumn
        {
            get
            {
                return ResourceManager.GetString("LABEL_ValueColumn", resourceCulture);
            }
        }

        internal static string TYPE_Anything
        {
            get
            {
                return ResourceManager.GetString("TYPE_Anything", resourceCulture);
            }
        }

        internal static string TYPE_Null
        {
            get
            {
                return ResourceManager.GetString("TYPE_Null", resourceCulture);
            }
        }

        internal static string TYPE_Object
        {
            get
            {
                return ResourceManager.GetString("TYPE_Object", resourceCulture);
            }
        }
    }
}
