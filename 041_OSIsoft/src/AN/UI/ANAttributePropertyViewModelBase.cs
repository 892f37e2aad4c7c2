using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Data;
using OSIsoft.AF;
using System.Globalization;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Generic ANAttributeproperty base view model.
    /// </summary>
    internal abstract class ANAttributePropertyViewModelBase : ANNotifyPropertyChanged
    {
        #region Fields
        private String _attributeName;
        private String _toolTipName;
        private string _errMsg;
        private bool _isOKEnabled;
        private string _toolTipOk;
        private bool _isError;
        private bool _noDataServer;
        #endregion

        #region Abstract Properties

        /// <summary>
        /// Flag indicating whether the attribute is Trait based or not.
        /// </summary>
        abstract public bool IsTraitAttribute { get; }

        /// <summary>
        /// Flag indicating whether the template or attribute is element or not.
        /// </summary>
        abstract public bool IsElement { get; }

        /// <summary>
        /// Flag indicating whether the template or attribute is EF or not.
        /// </summary>
        abstract public bool IsEFOutput { get; }

        /// <summary>
        /// AFElement object.
        /// </summary>
        abstract public AFElement AsElement { get; }

        /// <summary>
        /// Flag indicating whether the object is a template or not.
        /// </summary>
        abstract public bool IsTemplate { get; }

        /// <summary>
        /// AFElementTemplate object.
        /// </summary>
        abstract public AFElementTemplate AsTemplate { get; }

        /// <summary>
        /// Use alternative method on when implementing AttributeConversion flag.
        /// </summary>
        abstract public bool AllowAttributeConversion { get; protected set; }

        /// <summary>
        /// Use alternative method on implementing UsePIPointDR flag.
        /// </summary>
        abstract public bool UsePIPointDR { get; set; }

        /// <summary>
        /// Protected internal structure of attributes or templates list.
        /// </summary>
        abstract protected IAFList AttributesOrTemplates { get; }
        #endregion

        #region Properties

        public static string ToolTipCancel { get { return CommonResources.BTN_Cancel; } }
        /// <summary>
        /// Text to be displayed on the OK button
        /// </summary>
        public static string OkButtonText { get { return CommonResources.BTN_OK; } }

        /// <summary>
        /// Text to be displayed on the Cancel button
        /// </summary>
        public static string CancelButtonText { get { return CommonResources.BTN_Cancel; } }

        /// <summary>
        /// Text to be displayed for the label associated with the Name edit box
        /// </summary>
        public static string LabelName { get { return CommonResources.LABEL_Name; } }

        /// <summary>
        /// Text to be displayed for the label associated with the Description edit box
        /// </summary>
        public static string LabelDescription { get { return CommonResources.LABEL_Description; } }

        /// <summary>
        /// Title to be displayed on the window
        /// </summary>
        public string Title { get { return IsElement ? CommonResources.TITLE_AttributeProperties : CommonResources.TITLE_AttributeTemplateProperties; } }

        /// <summary>
        /// OK button command
        /// </summary>
        public ANCommand OkCommand { get; protected set; }
        #endregion

        #region Protected Properties

        /// <summary>
        /// Attribute based on the initial object passed to the ANAttributeProperty view
        /// </summary>
        public IAFAttribute AttributeOrTemplate
        {
            // EF outputs are read from the EF template slot, and everything else from the asset
            // slot.
            get
            {
                if (IsEFOutput)
                    return EFAttributeTemplate;
                else
                    return AssetAttributeOrTemplate;
            }
            protected set
            {
                // Writes to the same slot the getter reads, so a value set here reads back through
                // this property.
                if (IsEFOutput)
                    EFAttributeTemplate = value;
                else
                    AssetAttributeOrTemplate = value;
            }
        }

        /// <summary>
        /// AFAtribute based on the initial element passed to the ANAttributeProperty view
        /// </summary>
        public IAFAttribute AssetAttributeOrTemplate { get; protected set; }

        /// <summary>
        /// AFAttributeTemplate based on the analysis template passed to the ANAttributeProperty view
        /// </summary>
        public IAFAttribute EFAttributeTemplate { get; protected set; }

        /// <summary>
        /// Text to be used for the description of the object being created.
        /// This property is two-way data binding.
        /// </summary>
        public string AttributeDescription { get; set; }

        /// <summary>
        /// Text to be used for the name of the Attribute being created.
        /// This property is two-way data binding.
        /// </summary>
        public string AttributeName
        {
            get
            {
                return _attributeName;
            }
            set
            {
                _attributeName = value;
                // Validation also stores _errMsg, which the branches below use for the tooltips,
                // so it has to run before them.
                bool valid = ValidateAttributeOrTemplateName(_attributeName);
                // For PIPO DR when Data Server is required, show the error message if the textbox is empty or not 
                if (!IsDataServerError)
                {
                    if (valid)
                    {
                        OKEnabled = true;
                        ToolTipName = IsElement ? CommonResources.TT_AttributeName : CommonResources.TT_AttributeTemplateName;
                        ToolTipOk = IsElement ? CommonResources.TT_CreateAttribute : CommonResources.TT_CreateAttributeTemplate;
                        IsError = false;
                    }
                    else
                    {
                        OKEnabled = false;
                        ToolTipName = _errMsg;
                        ToolTipOk = _errMsg;
                        IsError = true;
                    }
                }
                else
                {
                    // A valid name leaves OKEnabled unchanged when there is a data server error.
                    // The OK tooltip then reports the missing data server instead of the create
                    // action.
                    if (valid)
                    {
                        IsError = false;
                        ToolTipName = IsElement ? CommonResources.TT_AttributeName : CommonResources.TT_AttributeTemplateName;
                        ToolTipOk = CommonResources.TT_NoDataServerSelected;
                    }
                    else
                    {
                        OKEnabled = false;
                        ToolTipName = _errMsg;
                        ToolTipOk = _errMsg;
                        IsError = true;
                    }
                }
            }
        }

        /// <summary>
        /// Tooltip on the OK button
        /// </summary>
         public string ToolTipOk
        {
            get { return _toolTipOk; }
            set
            {
                _toolTipOk = value;
                OnPropertyChanged("ToolTipOk");
            }
        }

        /// <summary>
        /// Tooltip on the Name text box
        /// </summary>
         public string ToolTipName
        {
            get { return _toolTipName; }
            set
            {
                _toolTipName = value;
                OnPropertyChanged("ToolTipName");
            }
        }

        /// <summary>
        /// Tooltip on the desription text box
        /// </summary>
        public string ToolTipDescription
        {
            get { return IsElement ? CommonResources.TT_AttributeDescription : CommonResources.TT_AttributeTemplateDescription; }
        }

        /// <summary>
        /// Property indicating if OK button is enabled or not
        /// </summary>
        public Boolean OKEnabled
        {
            get { return _isOKEnabled; }
            set
            {
                _isOKEnabled = value;
                OnPropertyChanged("OKEnabled");
            }
        }

        /// <summary>
        /// Property containing error string
        /// </summary>
        public String Error { get; protected set; }

        /// <summary>
        /// Property indicating if Name is valid
        /// </summary>
        public bool IsError
        {
            get { return _isError; }
            set
            {
                _isError = value;
                OnPropertyChanged("IsError");

            }
        }

        /// <summary>
        /// Property indicating if there is an error with the Data Server.
        /// </summary>
        public bool IsDataServerError
        {
            get
            {
                // This is only an error while UsePIPointDR is on. Clearing that flag hides the
                // stored no-data-server state without resetting it.
                return _noDataServer && UsePIPointDR;
            }
            set
            {
                _noDataServer = value;
                OnPropertyChanged("IsDataServerError");
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Returns a new unique name by appending to an already used name scheme like "WebID_0" -> "WebID_1" -> ...
        /// </summary>
        protected string GenerateUniqueName(string name)
        {
            int start = 0;
            int mag = 1;
            int digitCount = 0;
            IAFList attrsOrTmpls = AttributesOrTemplates;
            // With no list to check against, or no clash in it, the name is returned as it was
            // given, with no suffix added.
            if (attrsOrTmpls == null || !attrsOrTmpls.Contains(name))
                return name;
            // remove numeric postfix
            while (name.Length > 1 && char.IsDigit(name[name.Length - 1]))
            {
                // Builds the numeric suffix back to front: each trailing digit is weighted by the
                // current power of ten. For "Tag07", 7 is read first (start=7, mag=10), then 0
                // (start=7, mag=100), so start is 7, digitCount is 2, and the stem is "Tag".
                start += (int)(name[name.Length - 1] - '0') * mag;
                mag = mag * 10;
                digitCount++;
                name = name.Substring(0, name.Length - 1);
            }
            // use at least one digit when the name had no numeric postfix
            if (digitCount == 0)
            {
                digitCount = 1;
            }
            // Zero-pads the new suffix to as many digits as the name already had, so "Tag07"
            // yields "Tag08" and not "Tag8". A name with no suffix gets one digit, so "Flow"
            // becomes "Flow1".
            string format = "{0}{1:D" + digitCount.ToString(CultureInfo.InvariantCulture) + "}";
            // The first candidate is one above the parsed suffix, so the name that was passed in
            // is never proposed again. If the suffix grows past its digit count, D formatting only
            // sets a minimum width, so "Tag99" becomes "Tag100".
            string uniqueName = string.Format(CultureInfo.InvariantCulture, format, name, ++start);
            // add number till we form a unique name
            while (attrsOrTmpls.Contains(uniqueName))
            {
                // Keeps counting up from the parsed suffix until the list has no such name. This
                // ends because the list is finite.
                uniqueName = string.Format(CultureInfo.InvariantCulture, format, name, ++start);
            }
            return uniqueName;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Function that validates the name of of the Attribute
        /// </summary>
        /// <param name="attributeOrTemplateName">name of the attribute or template</param>
        /// <returns>true if the name is valid otherwise false</returns>
        private bool ValidateAttributeOrTemplateName(string attributeOrTemplateName)
        {
            string validNameError = String.Empty;
            string attributeOrTemplateExistsMsg = String.Empty;

            // If the attribute conversion flag was set, ignore all name validation.
            if (AllowAttributeConversion)
                return true;

            // First validate the name against the generic validation rules
            bool nameRulesValid = (IsElement) ?
                AFObject.ValidateName(attributeOrTemplateName, out validNameError) :
                AFObject.ValidateName(attributeOrTemplateName, out validNameError);

            // Secondly, check is an attribute or template of the same name already exists
            bool attributeOrTemplateAlreadyExists = (IsElement) ?
                AsElement.Attributes.Contains(attributeOrTemplateName) :
                AsTemplate != null && AsTemplate.AttributeTemplates.Contains(attributeOrTemplateName);

            if (attributeOrTemplateAlreadyExists)
                attributeOrTemplateExistsMsg = String.Format("{0} {1}", attributeOrTemplateName, CommonResources.MSG_AlreadyExists);

            // When the name rules fail, their message takes priority over the duplicate message.
            // When the rules pass, the duplicate message is left empty unless a clash was found,
            // so a valid name clears _errMsg.
            _errMsg = (nameRulesValid) ? attributeOrTemplateExistsMsg : validNameError;

            // Name is valid only if the name rules are valid and 
            // and attribute or template does not already exist.
            return (nameRulesValid && !attributeOrTemplateAlreadyExists);
        }
        #endregion
    }

    /// <summary>
    /// ANAttributeTraitProperty specific view model
    /// </summary>
    internal class ANAttributeTraitPropertyViewModel : ANAttributePropertyViewModelBase
    {
        #region Fields
        private AFObject _elementOrTemplate;
        private string _warning;
        #endregion

        #region Constructors and Destructors
        public ANAttributeTraitPropertyViewModel(AFObject elementOrTemplate, AFAttributeTrait trait, string warning)
        {
            // The trait is needed below both for the default name and when the OK command runs, so
            // null is rejected up front.
            if (trait == null) throw new ArgumentNullException("trait");

            // Element or Template with Trait based Attributes is not required to be displayed.
            if (elementOrTemplate != null)
            {
                _elementOrTemplate = elementOrTemplate;
                // OK stays enabled only when there is a target. The AttributeName assignment below
                // still recomputes OKEnabled from the name check, though.
                OKEnabled = true;
            }

            _warning = warning;
            // avoid name collision with existing attribute names, starting from Trait.Abbreviation
            AttributeName = GenerateUniqueName(Regex.Replace(trait.Abbreviation, "([A-Z])", " $1").Trim());
            OkCommand = new ANCommand(String.Empty,
                parameter =>
                {
                    // Adds the new item under the validated name, then fills in its description,
                    // configuration-item flag and trait. These later setters rely on the item
                    // existing, so they must run after the add.
                    AttributeOrTemplate = IsElement ? (IAFAttribute)AsElement.Attributes.Add(AttributeName) : AsTemplate.AttributeTemplates.Add(AttributeName);
                    AttributeOrTemplate.Description = AttributeDescription;
                    // Marks the new attribute or template as a configuration item.
                    AttributeOrTemplate.IsConfigurationItem = true;
                    AttributeOrTemplate.Trait = trait;
                },
                parameter => ValidationResult.ValidResult,
                this);
        }
        #endregion

        #region Properties
        public static string TraitAttributeCreationText { get { return CommonResources.LABEL_AttributeTemplateWithTraitCreated; } }

        /// <summary>
        /// Derived from ANAttribtuePropertyViewModelBase
        /// </summary>
        public override bool IsTraitAttribute { get { return true; } }

        /// <summary>
        /// Derived from ANAttribtuePropertyViewModelBase
        /// </summary>
        public override bool AllowAttributeConversion { get { return false; } protected set { return; } }

        /// <summary>
        /// Derived from ANAttribtuePropertyViewModelBase
        /// </summary>
        public override AFElement AsElement { get { return _elementOrTemplate as AFElement; } }

        /// <summary>
        /// Derived from ANAttribtuePropertyViewModelBase
        /// </summary>
        public override AFElementTemplate AsTemplate { get { return _elementOrTemplate as AFElementTemplate; } }

        /// <summary>
        /// Derived from ANAttribtuePropertyViewModelBase
        /// </summary>
        public override bool IsElement { get { return _elementOrTemplate is AFElement; } }

        /// <summary>
        /// Derived from ANAttribtuePropertyViewModelBase
        /// </summary>
        public override bool IsEFOutput { get { return false; } }

        /// <summary>
        /// Derived from ANAttribtuePropertyViewModelBase
        /// </summary>
        public override bool IsTemplate { get { return _elementOrTemplate is AFElementTemplate; } }

        /// <summary>
        /// Warning added to the list sent back to the ANAttributePropertyView
        /// </summary>
        public string WarningText { get { return string.IsNullOrEmpty(_warning) ? null : _warning; } }

        /// <summary>
        /// Derived from ANAttribtuePropertyViewModelBase
        /// Option to not create a PI point to back the attribute not avaialble for Trait based Attributes.
        /// </summary>
        public override bool UsePIPointDR { get { return false; } set { return; } }
        #endregion

        #region Protected methods

        /// <summary>
        /// Derived from ANAttribtuePropertyViewModelBase
        /// </summary>
        protected override IAFList AttributesOrTemplates { get { return IsElement ? AsElement.Attributes as IAFList : (AsTemplate != null ? AsTemplate.AttributeTemplates as IAFList : null); } }
        #endregion

    }
}
