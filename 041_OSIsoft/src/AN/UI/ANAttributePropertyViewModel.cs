/*
 * Backs a dialog that creates a new output attribute or attribute template on an AF element or
 * element template, or converts an existing attribute, using either a PI point data reference or
 * an Analysis data reference. Both public constructors pass through a private one that records the
 * target, flags event frame templates and fills three lists: PI Data Archives, value types and
 * enumeration sets. After that, the public constructor preselects a value type and installs the OK
 * command. The lists share state: SetEnumerationList appends the enumeration-set entry to the
 * value type list only after SetValueTypeList has rebuilt it, and the selected value type is
 * always remapped by display name into the current list. On OK, the chosen type, description and
 * data reference are written to the new attributes, with PI point config strings built from the
 * selected server and user settings.
 */
namespace OSIsoft.AN.UI
{
    using OSIsoft.AF;
    using OSIsoft.AF.Analysis;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.EventFrame;
    using OSIsoft.AF.PI;
    using OSIsoft.AF.UI;
    using OSIsoft.AN.Constants;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Forms;

    /// <summary>
    /// PIAttribute view model to list data sources
    /// </summary>
    internal class ANAttributePropertyViewModel : ANAttributePropertyViewModelBase
    {
        /// <summary>
        /// Optional element or element template on which, for event frame output, a companion
        /// attribute with a trailing "*" in its name is created; it also decides some label texts
        /// and whether the %Server% option is offered.
        /// </summary>
        private AFObject _assetTarget;
        /// <summary>
        /// The element or element template being edited; its runtime type drives IsElement,
        /// IsTemplate, AsElement and AsTemplate, and its PI System supplies the data reference
        /// plug-ins.
        /// </summary>
        private AFObject _elementOrTemplate;
        /// <summary>
        /// Backing field for SelectedValueTypeItem; it holds an entry of the current ValueTypeList
        /// or null, because the setter looks items up by display name.
        /// </summary>
        private ANEnumerationItem _selItem;
        private ANEnumerationItem _selEnumItem;
        private ANEnumerationItem _selPIServerItem;
        /// <summary>
        /// Chooses between a PI point and an Analysis data reference; changing it through
        /// UsePIPointDR rebuilds the value type and enumeration lists.
        /// </summary>
        private bool _usePIPointDR = false;
        /// <summary>
        /// True only when the edited object is an element template whose instances are event
        /// frames; set once at construction.
        /// </summary>
        private bool _isEFOutputType = false;
        private bool _allowAttributeConversion = false;
        /// <summary>
        /// Index used as the fallback selection in both lists, so the first entry is chosen when no
        /// better match exists.
        /// </summary>
        private int _defaultSelectedIndex = 0;
        /// <summary>
        /// Type offered by the optional provider; when it is an enumeration type, IsSQCOutput turns
        /// on and the enumeration list is narrowed to this type alone.
        /// </summary>
        private AFType _defaultOutputAttributeType;
        /// <summary>
        /// Point type text written into the config string instead of one derived from the attribute
        /// type, used in the IsSQCOutput enumeration case.
        /// </summary>
        private string _defaultOutputAttributePIPointTypeInfo;
        private string _warning;
        /// <summary>
        /// Display name of the value type entry that stands for enumeration sets; several members
        /// detect that entry by comparing against this string.
        /// </summary>
        private string _enumString = CommonResources.LABEL_EnumerationSet;
        private string _defaultBaseName = CommonResources.TT_OutputDefaultBaseName;

        /// <summary>
        /// custom sorter for enumerations list on dialog
        /// </summary>
        internal class SimpleSorter : IComparer
        {
            /// <summary>
            /// Ascending by default; Compare negates its result when this is set to Descending.
            /// </summary>
            private SortOrder _objSortOrder = SortOrder.Ascending;

            public SimpleSorter()
            {
            }

            public SortOrder SortOrder
            {
                get
                {
                    return _objSortOrder;
                }

                set
                {
                    _objSortOrder = value;
                }
            }

            /// <summary>
            /// Orders nulls before any value and otherwise compares the ToString() text using
            /// current culture rules, so AFType entries sort by their text form. In Descending
            /// order the sign flips: a negative result for "Double" against "Int32" becomes
            /// positive.
            /// </summary>
            public int Compare(object x, object y)
            {
                int iRetVal = 0;

                if (x == null && y == null)
                {
                    return 0;
                }

                if (x == null)
                {
                    return -1;
                }

                if (y == null)
                {
                    return 1;
                }

                iRetVal = string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);

                if (SortOrder == SortOrder.Descending)
                {
                    iRetVal = -iRetVal;
                }

                return iRetVal;
            }
        }

        /// <summary>
        /// Pseudo server name offered for element templates; UpdateOutputPiPoint keeps the %Server%
        /// prefix in the config string while this entry is selected.
        /// </summary>
        public static readonly string DefaultPiServerTemplateOptionName = "%Server%";

        /// <summary>
        /// Initializes a new instance of the <see cref="ANAttributePropertyViewModel" /> class.
        /// </summary>
        /// <param name="elementOrTemplate">Element to search attrs on</param>
        /// <param name="baseName">Name of the attribute to base the name of the new create attribute on</param>
        /// <param name="assetTarget">If there is an EF create modal than this asset target is set</param>
        /// <param name="piPointDR">PIPoint Data Reference</param>
        /// <param name="allowAnalysisDR">Whether or not to allow Analysis DR</param>
        /// <param name="defaultOutputAttributeProvider">Provider of the default output attribute type</param>
        public ANAttributePropertyViewModel(AFObject elementOrTemplate, string baseName, AFObject assetTarget = null, bool piPointDR = true, bool allowAnalysisDR = true, IDefaultAttributeTypeProvider defaultOutputAttributeProvider = null)
            : this(elementOrTemplate, assetTarget, piPointDR, allowAnalysisDR, false, defaultOutputAttributeProvider)
        {
            // With a null element or template, the private constructor has built no lists and
            // OkCommand is not assigned here.
            if (elementOrTemplate != null)
            {
                // A null or empty base name falls back to the resource default before a unique
                // name is generated from it.
                if (string.IsNullOrEmpty(baseName))
                {
                    baseName = _defaultBaseName;
                }

                AttributeName = GenerateUniqueName(baseName);
                // Runs after the private constructor has filled ValueTypeList and EnumerationList,
                // which this preselection searches; for event frame output it reads the event
                // frame attribute template instead of the asset one.
                SetValueandEnumerationTypeItem(_isEFOutputType);

                // The first delegate runs when the user confirms; the second is the validation and
                // reports every input as valid.
                OkCommand = new ANCommand(
                    string.Empty,
                    unused =>
                    {
                        // The new attribute or attribute template is added under AttributeName
                        // before any type or data reference is set on it.
                        AttributeOrTemplate = IsElement ? AsElement.Attributes.Add(AttributeName) : AsTemplate.AttributeTemplates.Add(AttributeName);

                        // Event frame output with a PI point adds a second attribute, named
                        // AttributeName plus "*", on the asset target, which must then be an
                        // element or element template. Both that attribute and the event frame
                        // attribute template get the same type. The asset attribute is assigned
                        // and configured first because an event frame attribute template's config
                        // string is built from the asset attribute's name.
                        if (UsePIPointDR && IsEFOutput)
                        {
                            AttributeOrTemplate = (assetTarget is AFElementTemplate) ? (assetTarget as AFElementTemplate).AttributeTemplates.Add(AttributeName + "*") : (assetTarget as AFElement).Attributes.Add(AttributeName + "*");
                            AssetAttributeOrTemplate = AttributeOrTemplate;
                            SetAttributeProperties(AssetAttributeOrTemplate);
                            SetAttributeProperties(EFAttributeTemplate);
                            CreatePIPointDR(AssetAttributeOrTemplate);
                            CreatePIPointDR(EFAttributeTemplate);
                        }
                        else
                        {
                            // Event frame output without a PI point only receives its type and
                            // description; no data reference is attached.
                            if (IsEFOutput)
                            {
                                SetAttributeProperties(EFAttributeTemplate);
                            }
                            else
                            {
                                // Non event frame case: the value type is applied first, then the
                                // chosen data reference is attached.
                                SetAttributeProperties(AssetAttributeOrTemplate);

                                if (UsePIPointDR)
                                {
                                    // PIPoint
                                    CreatePIPointDR(AssetAttributeOrTemplate);
                                }
                                else
                                {
                                    // Analysis DR
                                    CreateAnalysisDR();
                                }
                            }
                        }
                    },
                    unused =>
                    {
                        return System.Windows.Controls.ValidationResult.ValidResult;
                    },
                    this);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ANAttributePropertyViewModel" /> class.
        /// </summary>
        /// <param name="elementOrTemplate">Element to search attrs on</param>
        /// <param name="attribute">Existing attribute to convert</param>
        /// <param name="allowAttributeConversion">Whether or not the attribute may be converted</param>
        /// <param name="assetTarget">If there is an EF create modal than this asset target is set</param>
        /// <param name="defaultOutputAttributeProvider">Provider of the default output attribute type</param>
        public ANAttributePropertyViewModel(AFObject elementOrTemplate, IAFAttribute attribute, bool allowAttributeConversion, AFObject assetTarget = null, IDefaultAttributeTypeProvider defaultOutputAttributeProvider = null)
           : this(elementOrTemplate, assetTarget, true, false, allowAttributeConversion, defaultOutputAttributeProvider)
        {
            // Conversion mode requires both an element or template and an existing attribute;
            // otherwise no OK command is built. The private constructor is called with PI point on
            // and Analysis off.
            if (elementOrTemplate != null && attribute != null)
            {
                // The existing attribute's name and description seed the dialog fields, and its
                // current type drives the preselection below.
                AttributeOrTemplate = attribute;
                AttributeName = attribute.Name;
                AttributeDescription = attribute.Description;

                SetValueandEnumerationTypeItem(_isEFOutputType);

                OkCommand = new ANCommand(
                    string.Empty,
                    unused =>
                    {
                        // Conversion always creates PI point references. For event frame output, a
                        // new "*" attribute is added on the asset target and configured before the
                        // event frame template, whose config string depends on the asset
                        // attribute's name. Otherwise the asset attribute gets the type and the PI
                        // point reference.
                        if (IsEFOutput)
                        {
                            AttributeOrTemplate = (assetTarget is AFElementTemplate) ? (assetTarget as AFElementTemplate).AttributeTemplates.Add(AttributeName + "*") : (assetTarget as AFElement).Attributes.Add(AttributeName + "*");
                            AssetAttributeOrTemplate = AttributeOrTemplate;
                            SetAttributeProperties(AssetAttributeOrTemplate);
                            CreatePIPointDR(AssetAttributeOrTemplate);
                            SetAttributeProperties(EFAttributeTemplate);
                            CreatePIPointDR(EFAttributeTemplate);
                        }
                        else
                        {
                            SetAttributeProperties(AssetAttributeOrTemplate);
                            CreatePIPointDR(AssetAttributeOrTemplate);
                        }
                    },
                    unused =>
                    {
                        return System.Windows.Controls.ValidationResult.ValidResult;
                    },
                    this);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ANAttributePropertyViewModel" /> class.
        /// </summary>
        /// <param name="elementOrTemplate">Element to search attrs on</param>
        /// <param name="assetTarget">If there is an EF create modal than this asset target is set</param>
        /// <param name="piPointDR">PIPoint Data Reference</param>
        /// <param name="allowAnalysisDR">Whether or not to allow Analysis DR</param>
        /// <param name="allowAttributeConversion">Whether or not the attribute may be converted</param>
        /// <param name="defaultOutputAttributeProvider">Provider of the default output attribute type</param>
        private ANAttributePropertyViewModel(AFObject elementOrTemplate, AFObject assetTarget, bool piPointDR, bool allowAnalysisDR, bool allowAttributeConversion = false, IDefaultAttributeTypeProvider defaultOutputAttributeProvider = null)
        {
            // All fields and lists stay unset when no element or template is given; the public
            // constructors test the same condition before using them.
            if (elementOrTemplate != null)
            {
                _usePIPointDR = piPointDR;
                _elementOrTemplate = elementOrTemplate;
                _assetTarget = assetTarget;

                AFElementTemplate elementTemplate = elementOrTemplate as AFElementTemplate;
                // Event frame output is recognised only by an element template whose InstanceType
                // is AFEventFrame; an AFElement never sets this flag.
                _isEFOutputType = elementTemplate != null && elementTemplate.InstanceType == typeof(AFEventFrame);
                _allowAttributeConversion = allowAttributeConversion;
                // The warning is set only in the event frame case; WarningText maps a null or
                // empty value to null.
                _warning = _isEFOutputType ? CommonResources.MSG_OutputAttributeTemplateCreatedOnEFTemplate : null;
                AllowAnalysisDR = allowAnalysisDR;
                // Both values stay null without a provider, which keeps IsSQCOutput false and the
                // config string on the type-derived point type.
                _defaultOutputAttributeType = defaultOutputAttributeProvider != null ? defaultOutputAttributeProvider.GetOrCreateDefaultAttributeType : null;
                _defaultOutputAttributePIPointTypeInfo = defaultOutputAttributeProvider != null ? defaultOutputAttributeProvider.DefaultAttributePIPointTypeInfo : null;

                // The database whose enumeration sets are listed comes from the element or the
                // template; the lists must exist before the public constructors preselect items.
                if (elementOrTemplate is AFElement)
                {
                    SetLists((elementOrTemplate as AFElement).Database);
                }
                else
                {
                    SetLists(elementTemplate.Database);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether describes the identity of an element, and links to units of measure, status sets, and possibly mathematical processing classes.
        /// </summary>
        public override bool IsElement
        {
            get
            {
                return (_elementOrTemplate is AFElement);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether it is an Event Frame
        /// </summary>
        public override bool IsEFOutput
        {
            get
            {
                return _isEFOutputType;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is an element template
        /// </summary>
        public override bool IsTemplate
        {
            get
            {
                return (_elementOrTemplate is AFElementTemplate);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsConversionOptionEnabled
        /// </summary>
        public override bool AllowAttributeConversion
        {
            get
            {
                return _allowAttributeConversion;
            }

            // Only this class or derived ones can change the flag; the change is announced to
            // bindings.
            protected set
            {
                _allowAttributeConversion = value;
                OnPropertyChanged("AllowAttributeConversion");
            }
        }

        /// <summary>
        /// Gets or sets the list of value type of attributes
        /// </summary>
        public List<ANEnumerationItem> ValueTypeList { get; private set; }

        /// <summary>
        /// Gets or sets the list of data archives
        /// </summary>
        public List<ANEnumerationItem> PIServerList { get; private set; }

        /// <summary>
        /// Gets or sets the list of enumeration sets
        /// </summary>
        public List<ANEnumerationItem> EnumerationList { get; private set; }

        /// <summary>
        /// Static label texts read directly from resources for the dialog's bindings.
        /// </summary>
        public static string LabelPIServer
        {
            get
            {
                return CommonResources.LABEL_PIDataArchive;
            }
        }

        public static string RadioButton1Label
        {
            get
            {
                return CommonResources.RADIO_Yes;
            }
        }

        public static string RadioButton2Label
        {
            get
            {
                return CommonResources.RADIO_No;
            }
        }

        public static string LabelReference
        {
            get
            {
                return CommonResources.LABEL_Reference;
            }
        }

        public static string LabelValueType
        {
            get
            {
                return CommonResources.LABEL_ValueType;
            }
        }
        public string WarningText
        {
            get
            {
                // Returns null instead of an empty string, so an empty warning counts as no
                // warning.
                return string.IsNullOrEmpty(_warning) ? null : _warning;
            }
        }

        /// <summary>
        /// Gets or sets the list of allowable values bound to the UI for enumerations
        /// </summary>
        public ANEnumerationItem SelectedValueTypeItem
        {
            get
            {
                return _selItem;
            }

            set
            {
                // Replaces the incoming item with the entry of the current ValueTypeList that has
                // the same display name, so an item from an older list maps to its counterpart,
                // and no match gives null. The value must not be null, and display names must be
                // unique because SingleOrDefault throws on more than one match.
                // EnumerationVisibility is re-announced because it depends on this choice.
                _selItem = ValueTypeList.Where(x => x.DisplayName == value.DisplayName).SingleOrDefault(); ;
                OnPropertyChanged("EnumerationVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the list of allowable values bound to the UI for enumerations
        /// </summary>
        public ANEnumerationItem SelectedEnumerationSetItem
        {
            get
            {
                return _selEnumItem;
            }

            set
            {
                // Stored as given, without lookup; SetAttributeProperties reads its ListObject as
                // the AFType of the enumeration set.
                _selEnumItem = value;
            }
        }

        /// <summary>
        /// Gets or sets the list of allowable values bound to the UI for enumerations
        /// </summary>
        public ANEnumerationItem SelectedPIServerItem
        {
            get
            {
                return _selPIServerItem;
            }

            set
            {
                // Stored as given; UpdateOutputPiPoint takes the server part of the config string
                // from it.
                _selPIServerItem = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether enumerations should be visible on dialog
        /// </summary>
        public bool EnumerationVisibility
        {
            get
            {
                // Visible only when the selected value type is the enumeration-set entry, matched
                // by its display label.
                if (SelectedValueTypeItem == null || SelectedValueTypeItem.DisplayName == null || !SelectedValueTypeItem.DisplayName.Equals(_enumString))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether PIServers should be visible on dialog
        /// </summary>
        public bool PIServerVisibility
        {
            get
            {
                // The archive picker applies only to PI point references.
                if (UsePIPointDR)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// whether to create PIPoint-based Data Reference
        /// </summary>
        public string CreateActionText
        {
            get
            {
                // Analysis references always get the Analysis label; with a PI point, only
                // elements get a label and templates get an empty string.
                if (!UsePIPointDR)
                {
                    return CommonResources.LABEL_AnalysisDataReferenceCreated;
                }

                if (IsElement)
                {
                    return CommonResources.LABEL_PIPointAttributeCreated;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Creates the no save history option text
        /// </summary>
        public string CreateNoSaveHistoryText
        {
            get
            {
                // Checks run in this order, so event frame output takes precedence over element or
                // template; an object that is neither gives an empty string.
                if (IsEFOutput)
                {
                    return CommonResources.LABEL_StaticAttributeTemplateCreated;
                }

                if (IsElement)
                {
                    return CommonResources.LABEL_AnalysisDataReferenceCreated;
                }

                if (IsTemplate)
                {
                    return CommonResources.LABEL_AnalysisDataReferenceTemplateCreated;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Creates the PIPoint Data reference text
        /// </summary>
        public string CreatePIPointDataReferenceText
        {
            get
            {
                if (IsEFOutput)
                {
                    // For event frame output, the label depends on whether the companion attribute
                    // goes on an element template or on an element.
                    return _assetTarget is AFElementTemplate ? CommonResources.LABEL_EFPIPointAttributeTemplateCreated : CommonResources.LABEL_EFPIPointAttributeCreated;
                }
                else if (IsElement)
                {
                    return CommonResources.LABEL_PIPointAttributeCreated;
                }
                else if (IsTemplate)
                {
                    return CommonResources.LABEL_PIPointAttributeTemplateCreated;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Convert attribute to PIPoint attribute text
        /// </summary>
        public string ConvertToPIPointDataReferenceText
        {
            get
            {
                if (IsElement || IsTemplate)
                {
                    return CommonResources.LABEL_ConvertToPIPointAttribute;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Whether the new attribute should use Analysis DR or PIPoint
        /// </summary>
        public override bool UsePIPointDR
        {
            get
            {
                return _usePIPointDR;
            }

            set
            {
                // Only a real change rebuilds anything. SetValueTypeList builds a fresh list
                // without the enumeration-set entry, so SetEnumerationList must follow to append
                // that entry again from the database kept in EnumListDatabase. Calling
                // SetEnumerationList alone would add a second entry with the same name. SetEnabled
                // then refreshes the OK state before bindings are notified.
                if (_usePIPointDR != value)
                {
                    _usePIPointDR = value;
                    SetValueTypeList();
                    SetEnumerationList(EnumListDatabase);
                    SetEnabled();
                    OnPropertyChanged("UsePIPointDR");
                    OnPropertyChanged("ValueTypeList");
                    OnPropertyChanged("SelectedValueTypeItem");
                    OnPropertyChanged("SelectedEnumerationSetItem");
                }
            }
        }

        /// <summary>
        /// Whether to allow analysisDR or always use PIPointDR
        /// </summary>
        public bool AllowAnalysisDR
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the tooltip text when radio buttons are disabled
        /// </summary>
        public string RadioButtonsToolTipWhenDisabled
        {
            get
            {
                // Returns a tooltip only when conversion is not allowed and the target is not
                // event frame output; otherwise null, meaning no tooltip. The generic text is
                // replaced by the missing Analysis plug-in text when the PI System's plug-in list
                // lacks it. Otherwise it is replaced by the old client text when the version
                // reported by PISystems parses below 2.7, for example 2.6.
                if (!AllowAttributeConversion && !IsEFOutput)
                {
                    string tooltipText = CommonResources.RADIODisabledNotSupportedPlugin_ToolTip;

                    PISystems systems = new PISystems();

                    // A null plug-in collection is not treated as missing Analysis; the version
                    // check runs instead.
                    if (_elementOrTemplate != null && _elementOrTemplate.PISystem.DataReferencePlugIns != null && !_elementOrTemplate.PISystem.DataReferencePlugIns.Contains(DataReferenceIDs.Analysis))
                    {
                        tooltipText = CommonResources.RADIODisabledNoAnalysisDR_ToolTip;
                    }
                    else
                    {
                        ANVersion clientVersion;

                        // If the version text cannot be parsed, the generic text stays.
                        if (ANVersion.TryParse(systems.Version, out clientVersion) && clientVersion.Version < new Version(2, 7))
                        {
                            tooltipText = CommonResources.RADIODisabledOldAFClient_ToolTip;
                        }
                    }

                    return tooltipText;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the tooltip text when radio yes button is disabled
        /// </summary>
        public string RadioYesButtonsToolTipWhenDisabled
        {
            get
            {
                // Applies only to event frame output without conversion, the mirror case of the
                // tooltip above.
                if (!AllowAttributeConversion && IsEFOutput)
                {
                    return CommonResources.ERR_ElementsTemplateDoesNotAllowExtensions;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the current parent element
        /// </summary>
        public override AFElement AsElement
        {
            get
            {
                return _elementOrTemplate as AFElement;
            }
        }

        /// <summary>
        /// Gets or sets the current template element
        /// </summary>
        public override AFElementTemplate AsTemplate
        {
            get
            {
                return _elementOrTemplate as AFElementTemplate;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether trait is included or not
        /// </summary>
        public override bool IsTraitAttribute
        {
            get
            {
                // Attributes created here are never trait attributes.
                return false;
            }
        }

        /// <summary>
        /// Gets the attributes of the element or template
        /// </summary>
        protected override IAFList AttributesOrTemplates
        {
            get
            {
                // Anything that is not an element is read as an element template, so the
                // collection then comes from AttributeTemplates.
                if (IsElement)
                {
                    return AsElement.Attributes;
                }
                else
                {
                    return AsTemplate.AttributeTemplates;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether database of enum lists
        /// </summary>
        private AFDatabase EnumListDatabase
        {
            // Set by SetEnumerationList so the UsePIPointDR setter can rebuild the enumeration
            // list from the same database.
            get;
            set;
        }

        private bool IsSQCOutput
        {
            get
            {
                // True only when a provider supplied a type and that type is an enumeration value.
                return (_defaultOutputAttributeType != null) ? _defaultOutputAttributeType.IsEnumerationValue : false;
            }
        }

        /// <summary>
        /// Default enum name, PiPoint type to select
        /// </summary>
        /// <param name="aftype"> AF Type read from attribute atribute type or type qualifier</param>
        /// <returns>Returns PIPoint types as a string</returns>
        internal static string GetPIPointTypeString(AFType aftype)
        {
            // Maps an AF value type to a PI point type name and falls back to String for null or
            // unlisted types. Arrays map by their element type when it is known; only bool and
            // byte separate scalars (Int16) from arrays (Blob). Examples: double gives Float64,
            // int[] with element type int gives Int32, Guid gives String, object gives Float64,
            // and long, which has no branch, gives String.
            string pointDataType = null;

            pointDataType = PIPointType.String.ToString();

            if (aftype == null)
            {
                return pointDataType;
            }

            Type tf = aftype.BaseType;

            // An array whose element type is the missing type keeps its BaseType for the mapping
            // below.
            if (aftype.IsArray && aftype.UnderlyingArrayType != AFType.MissingType)
            {
                tf = aftype.UnderlyingArrayType;
            }

            string pType = pointDataType;

            if (tf == typeof(bool))
            {
                if (!aftype.IsArray)
                {
                    pType = PIPointType.Int16.ToString();
                }
                else
                {
                    pType = PIPointType.Blob.ToString();
                }
            }
            else if (tf == typeof(string))
            {
                pType = PIPointType.String.ToString();
            }
            else if (tf == typeof(DateTime))
            {
                pType = PIPointType.Timestamp.ToString();
            }
            else if (tf == typeof(byte))
            {
                if (!aftype.IsArray)
                {
                    pType = PIPointType.Int16.ToString();
                }
                else
                {
                    pType = PIPointType.Blob.ToString();
                }
            }
            else if (tf == typeof(short))
            {
                pType = PIPointType.Int16.ToString();
            }
            else if (tf == typeof(int))
            {
                pType = PIPointType.Int32.ToString();
            }
            else if (tf == typeof(float))
            {
                pType = PIPointType.Float32.ToString();
            }
            else if (tf == typeof(double))
            {
                pType = PIPointType.Float64.ToString();
            }
            else if (tf == typeof(Guid))
            {
                pType = PIPointType.String.ToString();
            }
            else if (tf == typeof(object))
            {
                pType = PIPointType.Float64.ToString();
            }
            else
            {
                pType = pointDataType;
            }

            return pType;
        }

        /// <summary>
        /// Set Value and Enumeration Type Items
        /// </summary>
        private void SetValueandEnumerationTypeItem(bool isEFAttributeTemplate = false)
        {
            // Preselects the value type, and the enumeration set where one applies. The
            // enumeration set is taken first from the provider's default type, then from the
            // target attribute's TypeQualifier when its Type is AFEnumerationValue.
            AFEnumerationSet attrEnumSet = null;

            // The caller's flag picks the event frame template or the asset attribute; the null
            // checks below allow either to be null, as for a new attribute.
            IAFAttribute attributeOrTemplate = isEFAttributeTemplate ? EFAttributeTemplate : AssetAttributeOrTemplate;

            if (IsSQCOutput)
            {
                attrEnumSet = _defaultOutputAttributeType.OriginalObject as AFEnumerationSet;
            }
            else if (attributeOrTemplate != null && attributeOrTemplate.Type == typeof(AFEnumerationValue))
            {
                attrEnumSet = attributeOrTemplate.TypeQualifier as AFEnumerationSet;
            }

            if (attrEnumSet != null)
            {
                // Selects the enumeration-set entry and the set with the same name; when either is
                // not found, the current selection is kept.
                var enumValueItem = ValueTypeList.Find(value => value.DisplayName == _enumString);
                SelectedValueTypeItem = enumValueItem != null ? enumValueItem : SelectedValueTypeItem;

                var selEnumItem = EnumerationList.Find(value => value.DisplayName == attrEnumSet.Name);
                SelectedEnumerationSetItem = selEnumItem != null ? selEnumItem : SelectedEnumerationSetItem;
            }
            else
            {
                // Otherwise matches a value type by BaseType against the provider's base type, or
                // else the attribute's Type; the enumeration-set entry has no AFType and never
                // matches. With neither available, the comparison is against null, nothing
                // matches, and the default from SetValueTypeList stays (Double when present).
                ANEnumerationItem result = ValueTypeList.Find(value => value.ListObject as AFType != null ? (value.ListObject as AFType).BaseType == (_defaultOutputAttributeType?.BaseType ?? attributeOrTemplate?.Type) : false);
                SelectedValueTypeItem = result != null ? result : SelectedValueTypeItem;
            }
        }

        /// <summary>
        /// Updates Output PI Point
        /// </summary>
        /// <param name="attributeOrTemplate">Attribute</param>
        private void UpdateOutputPiPoint(IAFAttribute attributeOrTemplate)
        {
            // The PI point plug-in is attached first, then ConfigString is set according to
            // whether the target is an event frame attribute template.
            attributeOrTemplate.DataReferencePlugIn = AFDataReference.GetPIPointDataReference(attributeOrTemplate.PISystem);

            // Any target other than an attribute template of an event frame template gets a config
            // string built from server, name suggestion and point type.
            if (!(((attributeOrTemplate as AFAttributeTemplate) != null) && ((attributeOrTemplate as AFAttributeTemplate).ElementTemplate.InstanceType == typeof(AFEventFrame))))
            {
                string attrPointDataType = string.Empty;
                string piPointExtTypeInfo = string.Empty;

                // For a provider enumeration type with the enumeration-set entry selected, the
                // point type comes from the provider and the digital set name is fixed. Otherwise
                // the point type is derived from the attribute's Type, for example Float64 for
                // double.
                if ((IsSQCOutput && SelectedValueTypeItem.DisplayName.Equals(CommonResources.LABEL_EnumerationSet)))
                {
                    piPointExtTypeInfo = "pisqcalarm";
                    attrPointDataType = _defaultOutputAttributePIPointTypeInfo;
                }
                else
                {
                    attrPointDataType = GetPIPointTypeString(new AFType(attributeOrTemplate.Type));
                }

                // dontCare is passed by reference and may be changed by the user-settings call;
                // when it ends up false for an attribute template, the point type and digital set
                // parts are left out.
                bool dontCare = true;
                string attrName = UserSettings.GetAnalysisOutputAttributeSuggestion(null, ref dontCare);
                string pointTypeStr = ((attributeOrTemplate as AFAttributeTemplate != null) && (!dontCare)) ? string.Empty : ";pointtype=" + attrPointDataType;
                string enumSetStr = ((attributeOrTemplate as AFAttributeTemplate != null) && (!dontCare)) ? string.Empty : ";digitalset=" + piPointExtTypeInfo;
                // The %Server% placeholder is kept unless a real server entry is selected, meaning
                // one with a PIServer object and a name other than
                // DefaultPiServerTemplateOptionName.
                string serverPrefix = @"\\%Server%\";

                if (((SelectedPIServerItem != null) && (SelectedPIServerItem.DisplayName != DefaultPiServerTemplateOptionName)) && (SelectedPIServerItem.ListObject != null))
                {
                    serverPrefix = @"\\" + SelectedPIServerItem.DisplayName + @"\";
                }

                // The digital set part is added only when a digital set name exists; otherwise the
                // empty name appends nothing. Example with server S1, suggestion N and a double
                // type on an element: \\S1\N;pointtype=Float64.
                string configString = serverPrefix + attrName + pointTypeStr + ((string.IsNullOrEmpty(piPointExtTypeInfo) == false) ? enumSetStr : piPointExtTypeInfo);
                attributeOrTemplate.ConfigString = configString;
            }
            else
            {
                // An event frame attribute template refers to the asset attribute by name, so
                // AssetAttributeOrTemplate must already be set.
                attributeOrTemplate.ConfigString = ANAttributeHelper.GetReferencedAttributeConfigString(AssetAttributeOrTemplate.Name);
            }
        }

        /// <summary>
        /// Create a new PIPoint Data Reference
        /// </summary>
        private void CreatePIPointDR(IAFAttribute attributeOrTemplate)
        {
            UpdateOutputPiPoint(attributeOrTemplate);
        }

        /// <summary>
        /// Create a new Analysis Data Reference
        /// </summary>
        private void CreateAnalysisDR()
        {
            // The Analysis plug-in is looked up on the PI System; a missing plug-in or any
            // exception is reported through Error, with the attribute name, instead of being
            // thrown.
            try
            {
                AFPlugIn analysisDR = _elementOrTemplate.PISystem.DataReferencePlugIns[DataReferenceIDs.Analysis];
                if (analysisDR != null)
                {
                    AttributeOrTemplate.DataReferencePlugIn = analysisDR;
                }
                else
                {
                    Error = string.Format(CommonResources.MSG_CouldNotFindAnalysisDRPlugIn, AttributeOrTemplate.Name);
                }
            }
            catch (Exception e)
            {
                Error = string.Format(CommonResources.MSG_CouldNotCreateAnalysisDR, AttributeOrTemplate.Name, e.Message);
            }
        }

        /// <summary>
        /// Set properties for platform attribtue
        /// </summary>
        private void SetAttributeProperties(IAFAttribute attributeOrTemplate)
        {
            // Writes the description and the value type, plus the set as TypeQualifier for
            // enumeration sets, and marks the attribute as not a configuration item.
            attributeOrTemplate.Description = AttributeDescription;
            Type valType;

            // The enumeration-set entry has a null ListObject and the enumeration label, so either
            // test routes it to the selected enumeration set. That path expects
            // SelectedEnumerationSetItem to be set, which SetEnumerationList does whenever the
            // database has sets.
            if (SelectedValueTypeItem.ListObject != null && !SelectedValueTypeItem.DisplayName.Equals(_enumString))
            {
                valType = (SelectedValueTypeItem.ListObject as AFType).BaseType;
            }
            else
            {
                valType = (SelectedEnumerationSetItem.ListObject as AFType).BaseType;
                // TypeQualifier is written only in the enumeration case; other types leave it
                // unchanged.
                attributeOrTemplate.TypeQualifier = (SelectedEnumerationSetItem.ListObject as AFType).OriginalObject;
            }

            attributeOrTemplate.Type = valType;
            attributeOrTemplate.IsConfigurationItem = false;
        }

        /// <summary>
        /// Sets pi server list
        /// </summary>
        private void SetPIServerList()
        {
            // The list is rebuilt from the known PI Data Archives on each call, and the OK state
            // follows from whether a default archive exists.
            PIServerList = new List<ANEnumerationItem>();
            PIServers piServers = PIServers.GetPIServers(null);

            string defaultOption = piServers.DefaultPIServer?.Name;

            // Without a default archive, OK is disabled and IsDataServerError is set, and
            // SetEnabled keeps honouring that flag.
            if (string.IsNullOrEmpty(defaultOption))
            {
                OKEnabled = false;
                ToolTipOk = CommonResources.TT_NoDataServerSelected;
                IsDataServerError = true;
            }
            else
            {
                OKEnabled = true;
                IsDataServerError = false;
            }

            // Once the %Server% entry is added and selected, the default archive is neither
            // selected nor marked with the default tooltip.
            bool templateDefaultServerOptionActive = false;

            // add '%Server%' if we are creating on an element template that has no asset target
            // or whose asset target is an element template.
            if (_elementOrTemplate is AFElementTemplate && (_assetTarget == null || _assetTarget is AFElementTemplate))
            {
                ANEnumerationItem newItem = new ANEnumerationItem()
                {
                    DisplayName = DefaultPiServerTemplateOptionName,
                    ListObject = null,
                    IsSelectable = true,
                    ToolTipDisplay = string.Empty,
                    ToolTipStatus = false,
                };

                PIServerList.Add(newItem);
                SelectedPIServerItem = newItem;
                templateDefaultServerOptionActive = true;
            }

            if (piServers.Count > 0)
            {
                foreach (PIServer piServer in piServers)
                {
                    ANEnumerationItem newItem = new ANEnumerationItem()
                    {
                        DisplayName = piServer.Name,
                        ListObject = piServer,
                        IsSelectable = true,
                        ToolTipDisplay = string.Empty,
                        ToolTipStatus = false,
                    };

                    // The default archive, matched by name, becomes the selection and carries the
                    // default tooltip.
                    if (!templateDefaultServerOptionActive && newItem.DisplayName.Equals(defaultOption))
                    {
                        SelectedPIServerItem = newItem;
                        newItem.ToolTipStatus = true;
                        newItem.ToolTipDisplay = CommonResources.TT_DefaultPIServer;
                    }

                    PIServerList.Add(newItem);
                }
            }
        }

        /// <summary>
        /// Set value types
        /// </summary>
        private void SetValueTypeList()
        {
            // Rebuilt from the AF basic types on each call; the enumeration-set entry is added not
            // here but by SetEnumerationList, which must run afterwards.
            ValueTypeList = new List<ANEnumerationItem>();

            ArrayList types = AFType.BasicTypes(false);

            // PI point references drop Int64. Analysis references add it when AFType.ABasicType
            // reports false for long, then re-sort the list by text with SimpleSorter.
            if (_usePIPointDR)
            {
                types.Remove(new AFType(typeof(long)));
            }
            else if (!AFType.ABasicType(typeof(long)))
            {
                types.Add(new AFType(typeof(long)));
                types.Sort(new SimpleSorter());
            }

            bool bValExists = false;

            foreach (object o in types)
            {
                // Byte and Guid are detected by comparing BaseType names with the type strings
                // from AFType.GetTypeString.
                AFType aftype = o as AFType;

                // Skip Byte and Guid
                if (!aftype.BaseType.Name.Equals(AFType.GetTypeString(typeof(byte))) && !aftype.BaseType.Name.Equals(AFType.GetTypeString(typeof(Guid))))
                {
                    ANEnumerationItem item = new ANEnumerationItem()
                    {
                        DisplayName = aftype.BaseType.Name,
                        ListObject = aftype,
                        IsSelectable = true,
                        ToolTipDisplay = string.Empty,
                        ToolTipStatus = false,
                    };

                    ValueTypeList.Add(item);
                }
            }

            // A selected enumeration-set entry is left alone here and remapped later by
            // SetEnumerationList. When Double is present, the old choice is kept if its name still
            // exists, otherwise Double is chosen; when Double is absent, the first entry is
            // chosen. Example: a previous Int32 choice stays Int32, and no previous choice gives
            // Double.
            if (SelectedValueTypeItem == null || !SelectedValueTypeItem.DisplayName.Equals(CommonResources.LABEL_EnumerationSet))
            {
                var itemToSelect = ValueTypeList.Find(value => value.DisplayName == AFType.GetTypeString(typeof(double)));
                var existingItem = ValueTypeList.Find(val => val.DisplayName == SelectedValueTypeItem?.DisplayName);
                if (itemToSelect != null)
                {
                    bValExists = true;
                    SelectedValueTypeItem = existingItem ?? itemToSelect;
                }

                if (!bValExists && ValueTypeList.Count > 0)
                {
                    SelectedValueTypeItem = ValueTypeList[_defaultSelectedIndex];
                }
            }
        }

        /// <summary>
        /// Sets enumeration set list
        /// </summary>
        private void SetEnumerationList(AFDatabase database)
        {
            // Remembers the database for later rebuilds and captures the current value type
            // selection, so it can be remapped onto the re-sorted list at the end.
            EnumListDatabase = database;

            EnumerationList = new List<ANEnumerationItem>();

            var prevSelectedItem = SelectedValueTypeItem;

            ArrayList enu = AFType.EnumerationSets(database);

            // The provider's enumeration type replaces the database's sets only when the database
            // has at least one set. With none, the entry is added as unselectable with an
            // explanatory tooltip, and no enumeration set is selected.
            if (enu.Count > 0)
            {
                if (IsSQCOutput)
                {
                    enu = new ArrayList();
                    enu.Add(_defaultOutputAttributeType);
                }

                ValueTypeList.Add(new ANEnumerationItem()
                {
                    DisplayName = _enumString,
                    ListObject = null,
                    IsSelectable = true,
                    ToolTipDisplay = string.Empty,
                    ToolTipStatus = false,
                });

                foreach (object o in enu)
                {
                    AFType aftype = o as AFType;

                    ANEnumerationItem item = new ANEnumerationItem()
                    {
                        DisplayName = aftype.ToString(),
                        ListObject = aftype,
                        IsSelectable = true,
                        ToolTipDisplay = string.Empty,
                        ToolTipStatus = false,
                    };

                    EnumerationList.Add(item);
                }

                // Each rebuild resets the enumeration set choice to the first entry, which is the
                // provider's type in the IsSQCOutput case.
                SelectedEnumerationSetItem = EnumerationList[_defaultSelectedIndex]; // default to first enum set
            }
            else
            {
                ValueTypeList.Add(new ANEnumerationItem()
                {
                    DisplayName = _enumString,
                    ListObject = null,
                    IsSelectable = false,
                    ToolTipDisplay = CommonResources.TT_NoEnumerationConfigured,
                    ToolTipStatus = true,
                });
            }

            // The value type list is sorted again by display name, so the enumeration-set entry
            // lands among the types in alphabetical order.
            ValueTypeList.Sort((x, y) => x.DisplayName.CompareTo(y.DisplayName));

            // Passing the saved item through the setter swaps it for the same-named entry in the
            // rebuilt list, including the newly added enumeration-set entry.
            SelectedValueTypeItem = prevSelectedItem;
        }

        /// <summary>
        /// Set enabled/disabled status of control
        /// </summary>
        private void SetEnabled()
        {
            // While the base reports an error, the OK state and tooltips are left unchanged.
            if (!IsError)
            {
                if (IsDataServerError)
                {
                    OKEnabled = false;
                    ToolTipOk = CommonResources.TT_NoDataServerSelected;
                }
                else
                {
                    OKEnabled = true;
                    ToolTipName = IsElement ? CommonResources.TT_AttributeName : CommonResources.TT_AttributeTemplateName;
                    ToolTipOk = IsElement ? CommonResources.TT_CreateAttribute : CommonResources.TT_CreateAttributeTemplate;
                }
            }
        }

        /// <summary>
        /// Sets the lists of attribute values
        /// </summary>
        private void SetLists(AFDatabase database)
        {
            // Order matters: the server list sets the data-server error state, and
            // SetEnumerationList appends to and re-sorts the list that SetValueTypeList has just
            // built.
            SetPIServerList();
            SetValueTypeList();
            SetEnumerationList(database);
        }
    }
}
