//------------------------------------------------------------------------------
// The strongly typed resource class of the String Builder and URI Builder data references: the keys
// their code reads (021 held no resource class).
//------------------------------------------------------------------------------

namespace OSIsoft.AF.Asset.DataReference.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OSIsoft.AF.Asset.DataReference.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a localized string similar to Close.
        /// </summary>
        internal static string BTN_Close {
            get {
                return ResourceManager.GetString("BTN_Close", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &lt;key&gt;.
        /// </summary>
        internal static string DATA_QueryKeyPlaceholder {
            get {
                return ResourceManager.GetString("DATA_QueryKeyPlaceholder", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &lt;value&gt;.
        /// </summary>
        internal static string DATA_QueryValuePlaceholder {
            get {
                return ResourceManager.GetString("DATA_QueryValuePlaceholder", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The attribute does not exist..
        /// </summary>
        internal static string ERR_AttributeDoesNotExist {
            get {
                return ResourceManager.GetString("ERR_AttributeDoesNotExist", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The input value &#x27;{0}&#x27; is not valid..
        /// </summary>
        internal static string ERR_BadInputValue {
            get {
                return ResourceManager.GetString("ERR_BadInputValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Could not locate the end quote..
        /// </summary>
        internal static string ERR_CouldNotLocateEndQuote {
            get {
                return ResourceManager.GetString("ERR_CouldNotLocateEndQuote", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No data for &#x27;{0}&#x27;: {1}.
        /// </summary>
        internal static string ERR_DataNotAvailableMsg {
            get {
                return ResourceManager.GetString("ERR_DataNotAvailableMsg", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The input value is null..
        /// </summary>
        internal static string ERR_InputValueIsNull {
            get {
                return ResourceManager.GetString("ERR_InputValueIsNull", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The maximum number of equations supported is {0}..
        /// </summary>
        internal static string ERR_MaxEquations {
            get {
                return ResourceManager.GetString("ERR_MaxEquations", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The function {0} does not take {1} parameters..
        /// </summary>
        internal static string ERR_ParameterCountInvalid {
            get {
                return ResourceManager.GetString("ERR_ParameterCountInvalid", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A scheme must be specified..
        /// </summary>
        internal static string ERR_SchemeMustBeSpecified {
            get {
                return ResourceManager.GetString("ERR_SchemeMustBeSpecified", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unable to apply the data reference changes: {0}.
        /// </summary>
        internal static string ERR_UnableToApplyChanges {
            get {
                return ResourceManager.GetString("ERR_UnableToApplyChanges", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unexpected attribute &#x27;{0}&#x27; in the input values..
        /// </summary>
        internal static string ERR_UnexpectedAttribute {
            get {
                return ResourceManager.GetString("ERR_UnexpectedAttribute", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Literal.
        /// </summary>
        internal static string LABEL_SampleLiteral {
            get {
                return ResourceManager.GetString("LABEL_SampleLiteral", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Attribute Values.
        /// </summary>
        internal static string MENU_AttributeValues {
            get {
                return ResourceManager.GetString("MENU_AttributeValues", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Functions.
        /// </summary>
        internal static string MENU_Functions {
            get {
                return ResourceManager.GetString("MENU_Functions", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Literals.
        /// </summary>
        internal static string MENU_Literals {
            get {
                return ResourceManager.GetString("MENU_Literals", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to .\Elements[.]|Attribute.
        /// </summary>
        internal static string MENU_PrimaryElementAttributeExample {
            get {
                return ResourceManager.GetString("MENU_PrimaryElementAttributeExample", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Primary Element Attribute Values.
        /// </summary>
        internal static string MENU_PrimaryElementAttributeValues {
            get {
                return ResourceManager.GetString("MENU_PrimaryElementAttributeValues", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Primary Parent Attribute Values.
        /// </summary>
        internal static string MENU_PrimaryParentAttributeValues {
            get {
                return ResourceManager.GetString("MENU_PrimaryParentAttributeValues", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to .\Child|Attribute.
        /// </summary>
        internal static string MENU_RelatedAttributeExample1 {
            get {
                return ResourceManager.GetString("MENU_RelatedAttributeExample1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to |Parent Attribute|Attribute.
        /// </summary>
        internal static string MENU_RelatedAttributeExample2 {
            get {
                return ResourceManager.GetString("MENU_RelatedAttributeExample2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to \Element|Attribute.
        /// </summary>
        internal static string MENU_RelatedAttributeExample3 {
            get {
                return ResourceManager.GetString("MENU_RelatedAttributeExample3", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to \\Server\Database\Element|Attribute.
        /// </summary>
        internal static string MENU_RelatedAttributeExample4 {
            get {
                return ResourceManager.GetString("MENU_RelatedAttributeExample4", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ..|Attribute.
        /// </summary>
        internal static string MENU_RelatedAttributeExample5 {
            get {
                return ResourceManager.GetString("MENU_RelatedAttributeExample5", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ..\..|Attribute.
        /// </summary>
        internal static string MENU_RelatedAttributeExample6 {
            get {
                return ResourceManager.GetString("MENU_RelatedAttributeExample6", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Related Attribute Values.
        /// </summary>
        internal static string MENU_RelatedAttributeValues {
            get {
                return ResourceManager.GetString("MENU_RelatedAttributeValues", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Search....
        /// </summary>
        internal static string MENU_Search {
            get {
                return ResourceManager.GetString("MENU_Search", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Substitution Parameters.
        /// </summary>
        internal static string MENU_SubstitutionParameters {
            get {
                return ResourceManager.GetString("MENU_SubstitutionParameters", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string TITLE_Error {
            get {
                return ResourceManager.GetString("TITLE_Error", resourceCulture);
            }
        }
    }
}
