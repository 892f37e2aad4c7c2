using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AN.Constants;
using System.Diagnostics;
using System.Windows.Interop;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.EventFrame;
using System.Collections.Specialized;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Represents a view model for a Variable used in the Analysis Rule design interface.
    /// </summary>
    [DebuggerDisplay("{GetDebuggerDisplay()}")]
    internal class ANVariableViewModel : ANNotifyPropertyChanged
    {
        #region private fields
        private readonly ObservableCollection<AttributeViewModel> _attributes;
        private readonly AFObject _target;
        private readonly AFVariableMap _variableMap;
        private readonly AFAnalysisRule _analysisRule;
        private ANValidatedAttributeViewModel _selectedAttribute;
        private ANVariableWrapper _variableWrapper;
        private IANVariableValidator _variableValidator;
        private bool _isInEdit;
        private bool _disableConversion;
        private bool _disableRemovingMapping;
        private bool _disableAnalysisDR;
        private bool _enableSelectionWarning;
        private bool _isEFOutputType;
        private AFObject _targetOverride;
        private IDefaultAttributeTypeProvider _defaultOutputAttributeProvider;
        private ObservableCollection<ANValidatedAttributeViewModel> _validatedAttributes;
        private Func<ANValidatedAttributeViewModel, string> _getWarningText;
        private string _variableNotMappableAlternateReason;
        #endregion private fields

        #region query-only properties

        /// <summary>
        /// Gets the text used for the remove mapping button.
        /// </summary>
        public static string RemoveMappingText { get { return CommonResources.TITLE_Clear; } }
        /// <summary>
        /// Gets the text used for the save to history button.
        /// </summary>
        public static string SaveHistoryText { get { return CommonResources.TITLE_SaveHistory; } }
        /// <summary>
        /// Gets the text used to define the error message of element templates that do not allow elements to extend
        /// </summary>
        public static string ErrorNotAllowedToExtend { get { return CommonResources.ERR_ElementsTemplateDoesNotAllowExtensions; } }
        /// <summary>
        /// Text needed to warn users that they are selecting an attribute that will be converted soon to a configuration item.
        /// </summary>
        public string SelectionWarning
        {
            get
            {
                // Passing null asks the warning function for the general case, not for a specific
                // attribute.
                if (!_enableSelectionWarning || _getWarningText == null) { return null; }
                return _getWarningText(null);
            }
        }
        /// <summary>
        /// Gets and sets the validated attributes collection.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ANValidatedAttributeViewModel> ValidatedAttributes
        {
            get { return _validatedAttributes; }
            set
            {
                _validatedAttributes = value;
                OnPropertyChanged(nameof(ValidatedAttributes));
            }
        }
        /// <summary>
        /// Gets the name of the underlying variable representation object.
        /// </summary>
        public string Name { get { return _variableWrapper.Name; } }
        /// <summary>
        /// Gets a value indicating if the map is writable.
        /// </summary>
        public virtual bool IsReadOnly { get { return !IsWritable; } }
        /// <summary>
        /// Gets a value indicating if the variable view model represents a mappable variable.
        /// </summary>
        public virtual bool IsVariableMappable { get { return _variableWrapper.IsVariableMappable && VariableNotMappableReason == null; } }
        /// <summary>
        /// Gets a value indicating if the variable is used for preview and evaluate only.
        /// </summary>
        public virtual bool IsVariablePreviewEvaluateOnly { get { return _variableWrapper.IsVariablePreviewEvaluateOnly; } }
        /// <summary>
        /// Gets and sets the text representing an alternate description for why a variable may not be mappable.
        /// </summary>
        public string VariableNotMappableAlternateReason
        {
            get { return _variableNotMappableAlternateReason; }
            set
            {
                _variableNotMappableAlternateReason = value;
                OnPropertyChanged(nameof(VariableNotMappableReason));
                OnPropertyChanged(nameof(IsVariableMappable));
            }
        }
        /// <summary>
        /// Gets the text representing the description for why a variable may not be mappable.
        /// </summary>
        public virtual string VariableNotMappableReason { get { return _variableWrapper.NotMappableReason ?? VariableNotMappableAlternateReason; } }
        /// <summary>
        /// Gets a value indicating if the variable mapping is modifiable at a rule instance level.
        /// </summary>
        public virtual bool IsWritable { get { return _variableWrapper.IsMappingConfigurable; } }
        #endregion query-only properties

        #region public properties
        /// <summary>
        /// Gets and sets a value indicating if the map is currently being edited.
        /// </summary>
        public virtual bool IsInEdit
        {
            get
            {
                return _isInEdit;
            }
            set
            {
                // Setting the same value is a no-op. A second "true" does not revalidate or raise
                // BeginEdit again.
                if (_isInEdit != value)
                {
                    if (value)
                    {
                        // Validations are refreshed before BeginEdit fires and before the flag
                        // flips. Listeners that open the attribute list then see current validity.
                        // Entering edit always revalidates without a configuration collection.
                        RefreshValidations(null);
                        OnBeginEdit();
                    }
                    _isInEdit = value;
                    OnPropertyChanged(nameof(IsInEdit));
                }
            }
        }
        /// <summary>
        /// Gets the attribute path to the currently mapped PI Point.
        /// </summary>
        public virtual string MappedAttributePath
        {
            get
            {
                var path = _variableWrapper.GetMappedPath(VariableMap, Target);
                if (path != null)
                    return path;
                return string.Empty;
            }
        }
        /// <summary>
        /// Extended propert used to control the visibility of the "Remove" button in the grid for Mapped and invalid variable.
        /// </summary>
        public bool MappedAndInvalid
        {
            get { return !String.IsNullOrEmpty(MappedAttributePath) && (Object.ReferenceEquals(this.SelectedAttribute, null) || !SelectedAttribute.ValidationResult.IsValid); }
        }
        /// <summary>
        /// Extended propert used to control the visibility of the "Remove" button in the grid for Mapped and valid variable.
        /// </summary>
        public bool MappedAndValid
        {
            get { return !String.IsNullOrEmpty(MappedAttributePath) && !Object.ReferenceEquals(this.SelectedAttribute, null) && SelectedAttribute.ValidationResult.IsValid; }
        }
        /// <summary>
        /// Gets a value indicating whether attribute converstion is enabled.
        /// </summary>
        public bool CanConvertAttribute
        {
            get
            {
                if (_disableConversion)
                {
                    return false;
                }

                if (SelectedAttribute != null && SelectedAttribute.ViewModel.Attribute != null)
                {
                    // no menu action for attributes created from a template
                    if (SelectedAttribute.ViewModel.Attribute as AFAttributeTemplate != null || (SelectedAttribute.ViewModel.Attribute as AFAttribute).Template == null)
                    {
                        IAFAttribute attr = SelectedAttribute.ViewModel.Attribute;
                        //For creating attribute on target based on Analysis
                        if (IsEFOutputType)
                        {
                            // For event-frame outputs, conversion is offered only for attributes
                            // with no data reference.
                            if (attr.DataReferencePlugIn == null)
                            {
                                AFObject parent = AFAnalysisRule.GetTarget(this.AnalysisRule);
                                if (parent != null)
                                {
                                    var element = parent as AFElement;
                                    if (element != null && element.Template != null)
                                    {
                                        // The text is set before returning, so it is already in
                                        // place when AllowElementToExtend turns out to be false.
                                        CannotCreateNewAttributeText = ErrorNotAllowedToExtend;
                                        return element.Template.AllowElementToExtend;
                                    }
                                }
                                return true;
                            }
                        }
                        else if (attr.DataReferencePlugIn == null || attr.DataReferencePlugIn.ID == Constants.DataReferenceIDs.Analysis)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Gets a value that indicates whether the "Remove" button should be enabled in the grid.
        /// </summary>
        public bool CanRemoveMapping
        {
            get
            {
                return !_disableRemovingMapping;
            }
        }
        /// <summary>
        /// Gets the Boolean value indicting whether the output is EF typed
        /// </summary>
        public bool IsEFOutputType
        {
            get { return _isEFOutputType; }
        }
        /// <summary>
        /// Gets the target override.
        /// </summary>
        public AFObject TargetOverride
        {
            get { return _targetOverride; }
        }
        /// <summary>
        /// Gets and sets the selected attribute view model.
        /// </summary>
        public ANValidatedAttributeViewModel SelectedAttribute
        {
            get { return _selectedAttribute; }
            set
            {
                if (_selectedAttribute != value)
                {
                    // The old selection's Analysis data reference is cleared before the field
                    // changes, and the new one is set after. Both helpers read SelectedAttribute,
                    // so reversing this order would strip or add the data reference on the wrong
                    // attribute.
                    ClearAnalysisDROnSelectedAttribute();
                    _selectedAttribute = value;
                    SetAnalysisDROnSelectedAttribute();
                }
                //perform mapping
                _variableWrapper.MapAttribute(SelectedAttribute, VariableMap, Target);
                //end editing
                IsInEdit = false;

                OnSelectedAttributeChanged();
                OnPropertyChanged(nameof(SelectedAttribute));
                OnPropertyChanged(nameof(MappedAttributePath));
                // CanConvertAttribute depends on the selected attribute's data reference plug-in,
                // which SetAnalysisDROnSelectedAttribute may just have changed.
                OnPropertyChanged(nameof(CanConvertAttribute)); // may be toggled when attribute changes due to Analysis data reference
                OnPropertyChanged(nameof(MappedAndInvalid)); // Causes the visibility of the "Remove" button to update
                OnPropertyChanged(nameof(SelectionWarning));
                OnPropertyChanged(nameof(MappedAndValid));  // Causes the visibility of the "Remove" button to update
            }
        }
        /// <summary>
        /// Gets the target of the analysis to which the variable belongs.
        /// </summary>
        public AFObject Target { get { return _target; } }
        /// <summary>
        /// Gets the variable map.
        /// </summary>
        public AFVariableMap VariableMap { get { return _variableMap; } }
        /// <summary>
        /// Gets the analysis rule.
        /// </summary>
        public AFAnalysisRule AnalysisRule { get { return _analysisRule; } }
        /// <summary>
        /// Gets a value indicating whether or not the item represents a single value.
        /// </summary>
        public virtual bool SingleValueItem { get { return true; } }
        /// <summary>
        /// Gets a value indicating whether or not a new attribute can be created on the target.
        /// </summary>
        public bool CanCreateNewAttribute
        {
            get
            {
                // target is AFElementTemplate
                var templateTarget = this.Target as AFElementTemplate;
                // Checks run from the widest scope to the narrowest: database, template, then
                // analysis template. The message names the first object that denies write access.
                if (templateTarget != null)
                {
                    AFDatabase db = templateTarget.Database;
                    if (!db.Security.CanWrite)
                    {
                        CannotCreateNewAttributeText = ErrorNoWritePermissions(db.Name);
                        return false;
                    }
                    if (!templateTarget.Security.CanWrite)
                    {
                        CannotCreateNewAttributeText = ErrorNoWritePermissions(templateTarget.Name);
                        return false;
                    }
                    if (AnalysisRule != null && AnalysisRule.AnalysisTemplate != null && !AnalysisRule.AnalysisTemplate.Security.CanWrite)
                    {
                        CannotCreateNewAttributeText = ErrorNoWritePermissions(AnalysisRule.AnalysisTemplate.Name);
                        return false;
                    }
                    CannotCreateNewAttributeText = null;
                    return true; // OK to write
                }

                // target is AFElement
                var elementTarget = this.Target as AFElement;
                if (elementTarget != null)
                {
                    AFDatabase db = elementTarget.Database;
                    if (!db.Security.CanWrite)
                    {
                        CannotCreateNewAttributeText = ErrorNoWritePermissions(db.Name);
                        return false;
                    }
                    if (!elementTarget.Security.CanWrite)
                    {
                        CannotCreateNewAttributeText = ErrorNoWritePermissions(elementTarget.Name);
                        return false;
                    }
                    // For element targets the analysis itself must be writable, unlike the
                    // template case, which checks the analysis template.
                    if (AnalysisRule != null && !AnalysisRule.Analysis.Security.CanWrite)
                    {
                        CannotCreateNewAttributeText = ErrorNoWritePermissions(AnalysisRule.Analysis.Name);
                        return false;
                    }
                    // check element allows extension, if setting has it
                    if (elementTarget.Template != null && !elementTarget.Template.AllowElementToExtend)
                    {
                        CannotCreateNewAttributeText = ErrorNotAllowedToExtend;
                        return false;
                    }
                    CannotCreateNewAttributeText = null;
                    return true; // OK to write
                }

                // Any other target type, including null, cannot take new attributes. A null target
                // clears the message instead of explaining why.
                CannotCreateNewAttributeText = null;
                return false;
            }
        }
        /// <summary>
        /// Gets a value indicating whether or not the EFOutput type attribute for the variable can be created.
        /// </summary>
        public bool CanCreateNewEFAttribute
        {
            get
            {
                // target is AFElementTemplate
                var templateTarget = this.Target as AFElementTemplate;
                if (templateTarget != null)
                {
                    AFDatabase db = templateTarget.Database;
                    if (!db.Security.CanWrite)
                    {
                        CannotCreateNewAttributeText = ErrorNoWritePermissions(db.Name);
                        return false;
                    }
                    if (!templateTarget.Security.CanWrite)
                    {
                        CannotCreateNewAttributeText = ErrorNoWritePermissions(templateTarget.Name);
                        return false;
                    }
                    CannotCreateNewAttributeText = null;
                    return true; // OK to write
                }

                CannotCreateNewAttributeText = null;
                return false;
            }
        }
        /// <summary>
        /// Gets a value indicating whether the variable definition allows attribute changes.
        /// </summary>
        public bool VariableProhibitsAttributeChanges
        {
            get
            {
                return _variableWrapper.VariableType == VariableDefinitionType.Input || !IsVariableMappable;
            }
        }
        /// <summary>
        /// Gets the text to display when a show new attribute button is disabled
        /// </summary>
        public string CannotCreateNewAttributeText { get; private set; }

        /// <summary>
        /// Gets the text of the menu item to show new attribute context menu item depending on target type
        /// </summary>
        public string NewAttributeText
        {
            get
            {
                if (this.Target is AFElement)
                {
                    // Strips the access-key marker used in menu resource strings, for example
                    // "&New Attribute" becomes "New Attribute".
                    return CommonResources.MENU_NewAttribute.Replace("&", string.Empty);
                }
                else if (this.Target is AFElementTemplate)
                {
                    return CommonResources.MENU_NewAttributeTemplate.Replace("&", string.Empty);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// New attribute command.
        /// </summary>
        public ANCommand NewAttributeCommand { get; private set; }

        /// <summary>
        /// Remove mapping command.
        /// </summary>
        public ANCommand RemoveMappingCommand { get; private set; }
        
        /// <summary>
        /// Save to history command.
        /// </summary>
        public ANCommand SaveHistoryCommand { get; private set; }

        /// <summary>
        /// Gets the text To display when no Attributes are defined.
        /// </summary>
        public string NoAttributesDefinedText
        {
            get
            {
                var template = Target as AFElementTemplate;
                if (template != null)
                {
                    // Target represents an event frame attribute
                    if (template.InstanceType == typeof(AFEventFrame))
                    {
                        return CommonResources.LABEL_NoAttributeTemplatesDefinedOnEventFrame;
                    }
                    // Target represents an element attribute
                    else
                    {
                        return CommonResources.LABEL_NoAttributeTemplatesDefined;
                    }
                }
                else
                {
                    // A null target only arises in the event-frame table before a template is
                    // chosen, hence the dedicated message.
                    return Target == null ? CommonResources.LABEL_NoEventFrameTemplateSelected : CommonResources.LABEL_NoAttributesDefined;
                }
            }
        }
        #endregion public properties

        #region public methods
        /// <summary>
        /// Flattens the attribute hierarchy.
        /// </summary>
        /// <param name="attributes">The attributes collection.</param>
        /// <returns>The flattened attributes.</returns>
        public static System.Collections.Generic.IEnumerable<ANValidatedAttributeViewModel> FlattenAttributes(System.Collections.Generic.IEnumerable<AttributeViewModel> attributes)
        {
            // Every item starts out valid. Real validity is filled in later by RefreshValidations.
            return Flatten(attributes, (AttributeViewModel a) => a.Attributes, 0).Select(a=>new ANValidatedAttributeViewModel(a,ValidationResult.ValidResult,true));
        }

        /// <summary>
        /// Checks if an attribute would be a valid mapping.
        /// </summary>
        /// <param name="attribute">The attribute to validate.</param>
        /// <param name="config">Collection of analysis configuration names and its IAFNamedObject to validate against.</param>
        /// <returns>An ValidationResult that represents the attribute's validity.</returns>
        public ValidationResult CheckIsValid(IAFAttribute attribute, IEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> config = null)
        {
            return _variableValidator.Validate(this, attribute, config);
        }
        /// <summary>
        /// Text needed to warn users that they are selecting an attribute that will be converted soon to a configuration item.
        /// </summary>
        /// <param name="vm">If vm is not NULL, the text will represent the warning depending on the attribute. If NULL, the text will represent the warning depending on the current selected attribute. </param>
        public string GetSelectionWarning(ANValidatedAttributeViewModel vm)
        {
            if (!_enableSelectionWarning || _getWarningText == null) { return null; }
            return _getWarningText(vm);
        }
        /// <summary>
        /// Clears the selected attribute.
        /// </summary>
        public void ClearSelectedAttribute()
        {
            ClearAnalysisDROnSelectedAttribute();
            // The setter runs MapAttribute with null, which the wrappers ignore, so the map entry
            // stays until RemoveMapping is called.
            SelectedAttribute = null;
        }

        /// <summary>
        /// Recalculates the validity of all of the variable's attributes.
        /// </summary>
        public void RefreshValidations(IEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> config = null, bool doValidation = true)
        {
            _variableValidator.RefreshValidations();
            foreach (ANValidatedAttributeViewModel attribute in ValidatedAttributes)
            {
                if (doValidation)
                {
                    // Placeholder entries with no attribute count as valid rather than being
                    // passed to the validator.
                    var validationResult = attribute.ViewModel.Attribute != null ? CheckIsValid(attribute.ViewModel.Attribute, config) : ValidationResult.ValidResult;
                    attribute.IsProcessing = false;
                    attribute.ValidationResult = validationResult; //after configuration, setting the validation result
                }
                else
                {
                    attribute.ValidationResult = ValidationResult.ValidResult;
                    attribute.IsProcessing = true;
                }
            }
            // With an empty list, neither property can change through a selected item, so no
            // notification is raised.
            if (ValidatedAttributes.Count > 0)
            {
                OnPropertyChanged(nameof(this.MappedAndInvalid));  // Causes the visibility of the "Remove" button to update
                OnPropertyChanged(nameof(this.MappedAndValid));  // Causes the visibility of the "Remove" button to update
            }
        }

        /// <summary>
        /// Clears all attribute mappings.
        /// </summary>
        public void RemoveMapping()
        {
            ClearSelectedAttribute();
            // An empty path means nothing is mapped, and the wrapper is not asked to remove
            // anything.
            if (!String.IsNullOrEmpty(MappedAttributePath))
            {
                _variableWrapper.RemoveMapping(VariableMap);
            }

            OnSelectedAttributeChanged();
            OnPropertyChanged(nameof(SelectedAttribute));
            OnPropertyChanged(nameof(MappedAttributePath));
            OnPropertyChanged(nameof(MappedAndInvalid)); // Causes the visibility of the "Remove" button to update
            OnPropertyChanged(nameof(MappedAndValid));  // Causes the visibility of the "Remove" button to update
        }

        /// <summary>
        /// Creates new output on the target.
        /// </summary>
        /// <param name="isAttributeConversion">Indicates whether or not attribute is converted.</param>
        public void CreateNewOutputOnTarget(bool isAttributeConversion = false)
        {
            if (string.IsNullOrEmpty(_variableWrapper.Name))
            {
                return;
            }

            // target is AFElement or AFElementTemplate
            var target = this.Target as AFElement;
            var templateTarget = this.Target as AFElementTemplate;
            if (target == null && templateTarget == null)
            {
                return;
            }

            if (target != null || templateTarget != null)
            {
                string suggestName = string.Empty;
                ANAttributePropertyViewModel apvm;
                if (target != null)
                {
                    // The suggested name joins the analysis name and the variable name. For
                    // example, an analysis "Pump1" with variable "Flow" gives "Pump1_Flow".
                    suggestName = AnalysisRule.Analysis.Name + "_" + Name;
                    if (SelectedAttribute != null && SelectedAttribute.ViewModel.Attribute != null && isAttributeConversion)
                    {
                        apvm = new ANAttributePropertyViewModel(target, SelectedAttribute.ViewModel.Attribute, isAttributeConversion, null, _defaultOutputAttributeProvider);
                    }
                    else
                    {
                        apvm = new ANAttributePropertyViewModel(target, suggestName, null, true, AllowAnalysisDR(), _defaultOutputAttributeProvider);
                    }
                }
                else
                {
                    // For templates the prefix is the analysis template's name, so this assumes
                    // AnalysisRule.AnalysisTemplate is set when the target is an element template.
                    suggestName = AnalysisRule.AnalysisTemplate.Name + "_" + Name;
                    if (SelectedAttribute != null && SelectedAttribute.ViewModel.Attribute != null && isAttributeConversion)
                    {
                        apvm = new ANAttributePropertyViewModel(templateTarget, SelectedAttribute.ViewModel.Attribute, isAttributeConversion, null, _defaultOutputAttributeProvider);
                    }
                    else
                    {
                        apvm = new ANAttributePropertyViewModel(templateTarget, suggestName, null, true, AllowAnalysisDR(), _defaultOutputAttributeProvider);
                    }

                }

                ANAnalysisAttributeDialog dlg = new ANAnalysisAttributeDialog(apvm);
                WindowInteropHelper helper = new WindowInteropHelper(dlg);
                // Parents the WPF dialog to the process's main native window, so it stays on top
                // of the host application and is modal to it.
                helper.Owner = Process.GetCurrentProcess().MainWindowHandle;

                if (dlg.ShowDialog() == true)
                {
                    var av = new AttributeViewModel(apvm.AttributeOrTemplate);
                    // Adding to the shared collection triggers AttributesCollectionChanged
                    // synchronously. That is what creates the ValidatedAttributes entry looked up
                    // next.
                    _attributes.Add(av);
                    if (target != null)
                    {
                        //set the selected attribute to the new attribute
                        SelectedAttribute = this.ValidatedAttributes.First(
                            va => ReferenceEquals(va.ViewModel.Attribute, apvm.AttributeOrTemplate as AFAttribute));
                    }
                    else
                    {
                        //set the selected attribute to the new attribute
                        SelectedAttribute = this.ValidatedAttributes.First(
                            va => ReferenceEquals(va.ViewModel.Attribute, apvm.AttributeOrTemplate as AFAttributeTemplate));
                    }
                }
            }
        }

        /// <summary>
        /// Creates new EF output on the target
        /// </summary>
        /// <param name="isAttributeConversion">Indicates whether or not the attribute is converted.</param>
        public void CreateNewEFOutputOnTarget(bool isAttributeConversion = false)
        {
            if (string.IsNullOrEmpty(_variableWrapper.Name))
            {
                return;
            }

            // target is AFElementTemplate
            var templateTarget = this.Target as AFElementTemplate;
            // The analysis target decides whether the owning element may be extended. An instance
            // analysis takes precedence over its template.
            AFObject analysisTarget = AnalysisRule.Analysis != null ? AnalysisRule.Analysis.Target as AFObject : AnalysisRule.AnalysisTemplate.Target;
            if (templateTarget == null)
            {
                return;
            }

            ANAttributePropertyViewModel apvm;
            string suggestName = string.Empty;
            // Event-frame outputs are named after the event frame template instead. For example,
            // template "Batch" with variable "Yield" gives "Batch_Yield".
            suggestName = templateTarget.Name + "_" + this.Name;
            if (SelectedAttribute != null && SelectedAttribute.ViewModel.Attribute != null && isAttributeConversion)
            {
                apvm = new ANAttributePropertyViewModel(templateTarget, SelectedAttribute.ViewModel.Attribute, isAttributeConversion, analysisTarget, _defaultOutputAttributeProvider);
            }
            else
            {
                bool allowToExtend = true;
                // Extension is allowed unless the analysis runs on an element whose template
                // forbids extending elements.
                if (analysisTarget is AFElement)
                {
                    var element = analysisTarget as AFElement;
                    if (element != null && element.Template != null)
                    {
                        allowToExtend = element.Template.AllowElementToExtend;
                    }
                }
                apvm = new ANAttributePropertyViewModel(templateTarget, suggestName, analysisTarget, false, allowToExtend, _defaultOutputAttributeProvider);
            }

            ANAnalysisAttributeDialog dlg = new ANAnalysisAttributeDialog(apvm);
            WindowInteropHelper helper = new WindowInteropHelper(dlg);
            // Parents the WPF dialog to the process's main native window, so it stays on top of
            // the host application and is modal to it.
            helper.Owner = Process.GetCurrentProcess().MainWindowHandle;

            if (dlg.ShowDialog() == true)
            {
                var av = new AttributeViewModel(apvm.AttributeOrTemplate);
                // Adding to the shared collection triggers AttributesCollectionChanged
                // synchronously. That is what creates the ValidatedAttributes entry looked up
                // next.
                _attributes.Add(av);

                //set the selected attribute to the new attribute
                SelectedAttribute = this.ValidatedAttributes.First(
                 va => ReferenceEquals(va.ViewModel.Attribute, ((apvm.AttributeOrTemplate as AFAttributeTemplate))));
            }

        }

        /// <summary>
        /// Creates attributes for traits.
        /// </summary>
        internal void CreateNewTraitOnTarget(string traitName, string warning)
        {
            if (string.IsNullOrEmpty(_variableWrapper.Name))
            {
                return;
            }

            // target is AFElement or AFElementTemplate
            var target = this.Target as AFElement;
            var templateTarget = this.Target as AFElementTemplate;
            if (target == null && templateTarget == null)
            {
                return;
            }

            if (target != null || templateTarget != null)
            {
                ANAttributeTraitPropertyViewModel apvm;
                if (target != null)
                {
                    apvm = new ANAttributeTraitPropertyViewModel(target, OSIsoft.AF.Asset.AFAttributeTrait.FindAttributeTrait(traitName), warning);
                }
                else
                {
                    apvm = new ANAttributeTraitPropertyViewModel(templateTarget, OSIsoft.AF.Asset.AFAttributeTrait.FindAttributeTrait(traitName), warning);
                }

                ANAnalysisAttributeDialog dlg = new ANAnalysisAttributeDialog(apvm);
                WindowInteropHelper helper = new WindowInteropHelper(dlg);
                // Parents the WPF dialog to the process's main native window, so it stays on top
                // of the host application and is modal to it.
                helper.Owner = Process.GetCurrentProcess().MainWindowHandle;

                if (dlg.ShowDialog() == true)
                {
                    var av = new AttributeViewModel(apvm.AttributeOrTemplate);
                    // Adding to the shared collection triggers AttributesCollectionChanged
                    // synchronously. That is what creates the ValidatedAttributes entry looked up
                    // next.
                    _attributes.Add(av);
                    if (target != null)
                    {
                        //set the selected attribute to the new attribute
                        SelectedAttribute = this.ValidatedAttributes.First(
                        va => ReferenceEquals(va.ViewModel.Attribute, apvm.AttributeOrTemplate as AFAttribute));
                    }
                    else
                    {
                        //set the selected attribute to the new attribute
                        SelectedAttribute = this.ValidatedAttributes.First(
                            va => ReferenceEquals(va.ViewModel.Attribute, apvm.AttributeOrTemplate as AFAttributeTemplate));
                    }
                }
            }
        }

        
        #endregion

        #region events
        /// <summary>
        /// Occurs when a map is about to begin edit.
        /// </summary>
        public event EventHandler BeginEdit;
        /// <summary>
        /// Occurs when the SelectedAttribute value changes.
        /// </summary>
        public event EventHandler SelectedAttributeChanged;
        #endregion

        #region constructor/destructor

        /// <summary>
        /// Initializes a new instance of the ANVariableViewModel class by passing in an AFAnalysisRuleInputDefinition.
        /// </summary>
        /// <param name="attributes">The attributes collection.</param>
        /// <param name="analysisRule">The analysis rule that owns the variable.</param>
        /// <param name="inputDefinition">The AFAnalysisRuleInputDefinition representing the Variable to store values to.</param>
        /// <param name="config">Collection of analysis configuration names and its IAFNamedObject to validate against.</param>
        /// <param name="doValidation">Boolean determining if the validation should be performed or not, on first load of the variables</param>
        public ANVariableViewModel(ObservableCollection<AttributeViewModel> attributes, AFAnalysisRule analysisRule, AFAnalysisRuleInputDefinition inputDefinition, IEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> config = null, bool doValidation = true)
            : this(attributes, analysisRule, new InputWrapper(inputDefinition), new ANCompatibleInputVariableValidator(), config, doValidation, null, null)
        {
        }
        /// <summary>
        /// Initializes a new instance of the ANVariableViewModel class by passing in an AFAnalysisRuleInputDefinition.
        /// </summary>
        /// <param name="attributes">The attributes collection.</param>
        /// <param name="analysisRule">The analysis rule that owns the variable.</param>
        /// <param name="inputDefinition">The AFAnalysisRuleInputDefinition representing the Variable to store values to.</param>
        /// <param name="variableValidator">An instance of IANVariableValidator used for validation of the variable.</param>
        /// <param name="targetOverride">An AFObject to use as the target instead of the one provided by the analysis rule.</param>
        /// <param name="config">Collection of analysis configuration names and its IAFNamedObject to validate against.</param>
        /// <param name="doValidation">Boolean determining if the validation should be performed or not, on first load of the variables</param>
        public ANVariableViewModel(ObservableCollection<AttributeViewModel> attributes, AFAnalysisRule analysisRule, AFAnalysisRuleInputDefinition inputDefinition, IANVariableValidator variableValidator, AFObject targetOverride = null, IEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> config = null, bool doValidation = true)
            : this(attributes, analysisRule, new InputWrapper(inputDefinition), variableValidator, config, doValidation, null, targetOverride)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ANVariableViewModel class by passing in an AFAnalysisRuleOutputDefinition.
        /// </summary>
        /// <param name="attributes">The attributes collection.</param>
        /// <param name="analysisRule">The analysis rule that owns the variable.</param>
        /// <param name="outputDefinition">The AFAnalysisRuleOutputDefinition representing the Variable to retrieve values from.</param>
        /// <param name="config">Collection of analysis configuration names and its IAFNamedObject to validate against.</param>
        /// <param name="doValidation">Boolean determining if the validation should be performed or not, on first load of the variables</param>
        /// <param name="defaultAttributeTypeProvider">Provider of default attribute type by variable based on specific values.</param>
        public ANVariableViewModel(ObservableCollection<AttributeViewModel> attributes, AFAnalysisRule analysisRule, AFAnalysisRuleOutputDefinition outputDefinition, IEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> config = null, bool doValidation = true, IDefaultAttributeTypeProvider defaultAttributeTypeProvider = null)
            : this(attributes, analysisRule, new OutputWrapper(outputDefinition), new ANCompatibleAndUniqueOutputVariableValidator(), config, doValidation, defaultAttributeTypeProvider, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ANVariableViewModel class by passing in an AFAnalysisRuleOutputDefinition with an target passed into the constructor.
        /// </summary>
        /// <param name="attributes">The attributes collection.</param>
        /// <param name="target">Target to add Analysis Attributes to.</param>
        /// <param name="analysisRule">The analysis rule that owns the variable.</param>
        /// <param name="outputDefinition">The AFAnalysisRuleOutputDefinition representing the Variable to retrieve values from.</param>
        /// <param name="config">Collection of analysis configuration names and its IAFNamedObject to validate against.</param>
        /// <param name="doValidation">Boolean determining if the validation should be performed or not, on first load of the variables</param>
        /// <param name="defaultAttributeTypeProvider">Provider of default attribute type by variable based on specific values.</param>
        public ANVariableViewModel(ObservableCollection<AttributeViewModel> attributes, AFObject target, AFAnalysisRule analysisRule, AFAnalysisRuleOutputDefinition outputDefinition, IEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> config = null, bool doValidation = true, IDefaultAttributeTypeProvider defaultAttributeTypeProvider = null)
            : this(attributes, target, analysisRule, new OutputWrapper(outputDefinition), new ANCompatibleAndUniqueOutputVariableValidator(), config, doValidation, defaultAttributeTypeProvider)
        {
            // Set after the chained constructor finishes, so nothing evaluated during construction
            // sees this as an event-frame output.
            _isEFOutputType = true;
        }

        /// <summary>
        /// Initializes a new instance of the ANVariableViewModel class by passing in an AFAnalysisRuleOutputDefinition just for Advanced Editor usage.
        /// </summary>
        /// <param name="outputDefinition"></param>
        public ANVariableViewModel(AFAnalysisRuleOutputDefinition outputDefinition)
        {
            // This constructor leaves the collections, target, map and commands null. Only members
            // backed by the wrapper are usable on such an instance.
            _variableValidator = new DummyVariableValidator();
            _variableWrapper = new OutputWrapper(outputDefinition);
        }

        /// <summary>
        /// Initializes a new instance of the ANVariableViewModel class.
        /// </summary>
        /// <param name="attributes">A collection of available attributes.</param>
        /// <param name="target">An AFElement or an AFElementTemplate.</param>
        /// <param name="trait">The trait we are interested in.</param>
        /// <param name="variableValidator">An instance of IANVariableValidator used for validation of the variable.</param>
        public ANVariableViewModel(ObservableCollection<AttributeViewModel> attributes, AFElementTemplate target, AFAttributeTrait trait, IANVariableValidator variableValidator)
        {
            if (variableValidator == null)
            {
                throw new ArgumentNullException("variableValidator");
            }
            var variableWrapper = new TraitAttributeWrapper(trait);
            _variableValidator = variableValidator;

            // Disable conversions, removing mappings, and setting analysis datareferences for these variables
            this._disableConversion = true;
            this._disableAnalysisDR = true;
            this._disableRemovingMapping = true;
            this._enableSelectionWarning = true;

            if (!ReferenceEquals(target, null))
            {
                _target = target;
            }

            // The permission check runs once, here. The command's can-execute lambda uses this
            // captured value, so later permission changes are not picked up until a new view model
            // is built. Evaluating the property also sets CannotCreateNewAttributeText as a side
            // effect.
            bool canCreateNewAttribute = this.CanCreateNewAttribute;
            this.NewAttributeCommand = new ANCommand(string.Empty,
                param => this.CreateNewTraitOnTarget(variableWrapper.Name, param != null ? param.ToString() : null),
                unused => canCreateNewAttribute ? ValidationResult.ValidResult : new ValidationResult(false, this.CannotCreateNewAttributeText), this,
                "CanCreateNewAttribute");

            _variableWrapper = variableWrapper;
            _attributes = attributes;
            _attributes.CollectionChanged += this.AttributesCollectionChanged;

            var selected = _variableWrapper.GetMappedAttribute(VariableMap, Target);

            this.ValidatedAttributes = new ObservableCollection<ANValidatedAttributeViewModel>(FlattenAttributes(attributes));
            // The backing field is set directly so that construction does not run MapAttribute.
            // For traits, MapAttribute would change the attribute's trait, data reference and
            // configuration flag.
            this._selectedAttribute = this.ValidatedAttributes.FirstOrDefault(va => ReferenceEquals(va.ViewModel.Attribute, selected));

            RefreshValidations();

            SetUpWarningsForTraits(trait);

            OnPropertyChanged("CanCreateNewAttribute");
        }

        ANVariableViewModel(ObservableCollection<AttributeViewModel> attributes, AFObject target, AFAnalysisRule analysisRule, ANVariableWrapper variableWrapper, IANVariableValidator variableValidator, IEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> config, bool doValidation, IDefaultAttributeTypeProvider defaultAttributeTypeProvider)
        {
            if (variableValidator == null)
            {
                throw new ArgumentNullException("variableValidator");
            }
            this._variableValidator = variableValidator;

            if (!ReferenceEquals(analysisRule, null))
            {
                _analysisRule = analysisRule;
                _variableMap = analysisRule.VariableMap;
            }

            if (!ReferenceEquals(target, null))
            {
                _target = target;
            }

            //Irrespective of target (element and element templates) the analysis DR option should be disabled in EF table
            this._disableAnalysisDR = true;
            this._defaultOutputAttributeProvider = defaultAttributeTypeProvider;

            // Captured once at construction, as in the other constructors. Only the
            // element-template target checks apply to event-frame outputs, so element security and
            // the extension setting are not consulted here.
            bool canCreateNewAttribute = this.CanCreateNewEFAttribute;
            this.NewAttributeCommand = new ANCommand(string.Empty, 
                unused => this.CreateNewEFOutputOnTarget(), 
                unused => canCreateNewAttribute ? ValidationResult.ValidResult : new ValidationResult(false, this.CannotCreateNewAttributeText), this,
                "CanCreateNewEFAttribute");

            this.RemoveMappingCommand = new ANCommand(string.Empty,
                unused => this.RemoveMapping(),
                unused => ValidationResult.ValidResult, this,
                "MappedAttributePath");

            this.SaveHistoryCommand = new ANCommand(string.Empty,
                unused => this.CreateNewEFOutputOnTarget(true),
                unused => canCreateNewAttribute && CanConvertAttribute ? ValidationResult.ValidResult : new ValidationResult(false, this.CannotCreateNewAttributeText), this,
                "CanConvertAttribute");
            _variableWrapper = variableWrapper;
            _attributes = attributes;
            // Subscribing to the shared collection keeps ValidatedAttributes in step when
            // attributes are added elsewhere, including by the create dialogs in this class. The
            // handler holds a reference to this view model for as long as the collection lives.
            _attributes.CollectionChanged += this.AttributesCollectionChanged;
            var selected = _variableWrapper.GetMappedAttribute(this.VariableMap, this.Target);

            this.ValidatedAttributes = new ObservableCollection<ANValidatedAttributeViewModel>(FlattenAttributes(attributes));
            // The backing field is assigned directly so that the constructor does not rewrite the
            // variable map or toggle data references. The selection matches by reference identity,
            // and it is null when the mapped attribute is not among the flattened attributes.
            this._selectedAttribute = this.ValidatedAttributes.FirstOrDefault(va => ReferenceEquals(va.ViewModel.Attribute, selected));
            RefreshValidations(config,doValidation);
            OnPropertyChanged("CanCreateNewEFAttribute");
        }

        ANVariableViewModel(ObservableCollection<AttributeViewModel> attributes, AFAnalysisRule analysisRule, ANVariableWrapper variableWrapper, IANVariableValidator variableValidator, IEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> config, bool doValidation, IDefaultAttributeTypeProvider defaultAttributeTypeProvider, AFObject targetOverride = null)
        {
            if (variableValidator == null)
            {
                throw new ArgumentNullException("variableValidator");
            }
            this._variableValidator = variableValidator;

            if (!ReferenceEquals(analysisRule, null))
            {
                _analysisRule = analysisRule;
                _target = AFAnalysisRule.GetTarget(analysisRule);
                _variableMap = analysisRule.VariableMap;
            }
            this._defaultOutputAttributeProvider = defaultAttributeTypeProvider;

            // This is evaluated before _targetOverride is assigned. The check uses Target, which
            // comes from the analysis rule, so the override does not influence it.
            bool canCreateNewAttribute = CanCreateNewAttribute;
            _targetOverride = targetOverride;
            this.NewAttributeCommand = new ANCommand(string.Empty,
                unused => this.CreateNewOutputOnTarget(),
                unused => canCreateNewAttribute ? ValidationResult.ValidResult : new ValidationResult(false, this.CannotCreateNewAttributeText), this,
                "CanCreateNewAttribute");

            this.RemoveMappingCommand = new ANCommand(string.Empty,
                unused => this.RemoveMapping(),
                unused => ValidationResult.ValidResult, this,
                "MappedAttributePath");

            this.SaveHistoryCommand = new ANCommand(string.Empty,
                unused => this.CreateNewOutputOnTarget(true),
                unused => canCreateNewAttribute && CanConvertAttribute ? ValidationResult.ValidResult : new ValidationResult(false, this.CannotCreateNewAttributeText), this,
                "CanConvertAttribute");
            _variableWrapper = variableWrapper;
            _attributes = attributes;
            // Subscribing to the shared collection keeps ValidatedAttributes in step when
            // attributes are added elsewhere, including by the create dialogs in this class. The
            // handler holds a reference to this view model for as long as the collection lives.
            _attributes.CollectionChanged += this.AttributesCollectionChanged;
            var selected = _variableWrapper.GetMappedAttribute(this.VariableMap, this.Target);

            this.ValidatedAttributes = new ObservableCollection<ANValidatedAttributeViewModel>(FlattenAttributes(attributes));
            // The backing field is assigned directly so that the constructor does not rewrite the
            // variable map or toggle data references. The selection matches by reference identity,
            // and it is null when the mapped attribute is not among the flattened attributes.
            this._selectedAttribute = this.ValidatedAttributes.FirstOrDefault(va => ReferenceEquals(va.ViewModel.Attribute, selected));
            RefreshValidations(config, doValidation);
            OnPropertyChanged("CanCreateNewAttribute");
        }
        #endregion

        #region private methods

        private static string ErrorNoWritePermissions(string name)
        {
            return string.Format(CommonResources.ERR_NoWritePermission, name);
        }
        /// <summary>
        /// Depth-first, pre-order walk that records each item's nesting level as it goes. For
        /// example, parent A with child B and grandchild C yields A(0), B(1), C(2). Because of
        /// deferred execution, ranks are written only as the sequence is enumerated.
        /// </summary>
        private static IEnumerable<AttributeViewModel> Flatten(IEnumerable<AttributeViewModel> items, Func<AttributeViewModel, IEnumerable<AttributeViewModel>> selector, int depth)
        {
            foreach (var item in items)
            {
                item.HierarchyRank = depth;
                yield return item;
                foreach (var child in Flatten(selector(item), selector, depth + 1))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// The Analysis data reference is used only when every condition below holds: it is not
        /// disabled, the AF SDK is at least 2.7, the rule is a Performance Equation or SQC, and the
        /// server offers the plug-in.
        /// </summary>
        private bool AllowAnalysisDR()
        {
            if (_disableAnalysisDR)
            {
                return false;
            }

            ANVersion version;

            // A new PISystems instance is created on each call. This happens on every selection
            // change through the clear and set helpers.
            var systems = new PISystems();

            // check the AF SDK version, and if lower than 2.7 then return false
            if (ANVersion.TryParse(systems.Version, out version))
            {
                if (version.Version < new Version(2, 7))
                {
                    return false;
                }
            }

            // Without an analysis rule, the plug-in type and server checks are skipped.
            if (AnalysisRule != null
                && AnalysisRule.PlugIn.ID != AnalysisRuleIDs.PerformanceEquation
                && AnalysisRule.PlugIn.ID != AnalysisRuleIDs.AnalysisSQC)
            {
                return false;
            }

            // A null plug-in collection is treated as not restricting, so the Analysis data
            // reference is still allowed.
            if (AnalysisRule != null
                && AnalysisRule.Database.PISystem.DataReferencePlugIns != null
                && !AnalysisRule.Database.PISystem.DataReferencePlugIns.Contains(DataReferenceIDs.Analysis))
            {
                return false;
            }

            return true;
        }

        private void ClearAnalysisDROnSelectedAttribute()
        {
            if (SelectedAttribute != null
                && AllowAnalysisDR())
            {
                IAFAttribute attribute = SelectedAttribute.ViewModel.Attribute;
                if (attribute != null)
                {
                    // By doing this, we avoid having to run the DataReference confirmation dialog
                    if (attribute.DataReferencePlugIn != null && attribute.DataReferencePlugIn.ID == Constants.DataReferenceIDs.Analysis)
                    {
                        // Only outputs get the Analysis data reference. Inputs keep whatever data
                        // reference they have.
                        if (_variableWrapper.VariableType == VariableDefinitionType.Output)
                        {
                            attribute.DataReferencePlugIn = null;
                        }
                    }
                }
            }
        }

        private void SetAnalysisDROnSelectedAttribute()
        {
            if (SelectedAttribute != null
                && AllowAnalysisDR())
            {
                IAFAttribute attribute = SelectedAttribute.ViewModel.Attribute;
                if (attribute != null)
                {
                    // An existing data reference is never replaced. Only attributes without one
                    // are switched to the Analysis data reference.
                    if (attribute.DataReferencePlugIn == null)
                    {
                        if (_variableWrapper.VariableType == VariableDefinitionType.Output)
                        {
                            attribute.DataReferencePlugIn = attribute.Database.PISystem.DataReferencePlugIns[DataReferenceIDs.Analysis];
                        }
                    }
                }
            }
        }

        private void SynchronizeAttributes()
        {
            // Finds attributes present in the source collection but not yet wrapped. Only
            // additions are mirrored: entries removed from _attributes stay in
            // ValidatedAttributes. Newly added items also receive HierarchyRank 0, because they
            // are not flattened.
            var set = new HashSet<AttributeViewModel>(_attributes);
            foreach (var va in ValidatedAttributes)
            {
                set.Remove(va.ViewModel);
            }
            foreach (var a in set)
            {
                ValidatedAttributes.Add(new ANValidatedAttributeViewModel(a, ValidationResult.ValidResult,true));
            }
        }

        #endregion


        #region private nested types
        /// <summary>
        /// Abstracts over the three kinds of variable this view model can edit: analysis inputs,
        /// analysis outputs and attribute traits. The view model reads and writes mappings only
        /// through this type, so each subclass decides what "mapped" means.
        /// </summary>
        private abstract class ANVariableWrapper
        {
            /// <summary>
            ///     Gets the variable definition that the wrapper layers.
            /// </summary>
            public abstract object VariableDefinition { get; }

            /// <summary>
            ///     Gets the name of the variable that the wrapper layers.
            /// </summary>
            public abstract string Name { get; }

            /// <summary>
            ///     Gets the value indicating whether the variable mapping to an attribute is configurable.
            /// </summary>
            public abstract bool IsMappingConfigurable { get; }

            /// <summary>
            ///     Gets the value indicating whether the variable is mappable.
            /// </summary>
            public abstract bool IsVariableMappable { get; }

            /// <summary>
            ///     Gets the value indicating whether the variable is 'preview' and 'evaluate' only
            /// </summary>
            public abstract bool IsVariablePreviewEvaluateOnly { get; }

            /// <summary>
            ///     Gets the variable type.  Can be 'input' or 'output'.
            /// </summary>
            public abstract VariableDefinitionType VariableType { get; }

            /// <summary>
            ///     Gets the textual description for why a variable is not mappable.
            /// </summary>
            public abstract string NotMappableReason { get; }

            /// <summary>
            ///     Gets the attribute that the variable is mapped to on the specified variable map.
            /// </summary>
            /// <param name="variableMap">The variable map to check.</param>
            /// <param name="target">The AFObject target.</param>
            /// <returns>The attribute currently mapped to.  If no attribute, then returns null.</returns>
            public abstract IAFAttribute GetMappedAttribute(AFVariableMap variableMap, AFObject target);

            /// <summary>
            ///     Gets the path to the currently mapped attribute.
            /// </summary>
            /// <param name="variableMap">The variable map to check.</param>
            /// <param name="target">The AFObject target.</param>
            /// <returns>The path.</returns>
            public abstract string GetMappedPath(AFVariableMap variableMap, AFObject target);

            /// <summary>
            ///     Maps the specified attribute for the variable.
            /// </summary>
            /// <param name="attribute">The attribute to map.</param>
            /// <param name="variableMap">The variable map to update.</param>
            /// <param name="target">The AFObject target.</param>
            public abstract void MapAttribute(ANValidatedAttributeViewModel attribute, AFVariableMap variableMap, AFObject target);

            /// <summary>
            ///     Removes the attribute mapping for the variable.
            /// </summary>
            /// <param name="variableMap">The variable map to update.</param>
            public abstract void RemoveMapping(AFVariableMap variableMap);
        }
        private class InputWrapper : ANVariableWrapper
        {
            private readonly AFAnalysisRuleInputDefinition _inputDefinition;
            public InputWrapper(AFAnalysisRuleInputDefinition inputDefinition)
            {
                if (inputDefinition == null)
                {
                    throw new ArgumentNullException("inputDefinition");
                }

                this._inputDefinition = inputDefinition;
            }

            public override object VariableDefinition { get { return this._inputDefinition; } }

            public override string Name { get { return this._inputDefinition.Name; } }

            public override bool IsMappingConfigurable { get { return this._inputDefinition.IsMappingConfigurable; } }

            public override VariableDefinitionType VariableType { get { return VariableDefinitionType.Input; } }

            public override string NotMappableReason { get{return null;} }

            public override bool IsVariableMappable { get { return true;} }

            public override bool IsVariablePreviewEvaluateOnly { get { return false; } }

            public override OSIsoft.AF.Asset.IAFAttribute GetMappedAttribute(OSIsoft.AF.Analysis.AFVariableMap variableMap, OSIsoft.AF.AFObject target)
            {
                if (variableMap == null)
                {
                    return null;
                }
                return _inputDefinition.Resolve(variableMap, target).Attribute;
            }

            public override string GetMappedPath(AFVariableMap variableMap, AFObject target)
            {
                // Falls back to the unresolved mapped path when the resolved-path member is
                // missing in the loaded AF SDK.
                try
                {
                    return GetResolvedPath(variableMap, target);
                }
                catch (MissingMethodException)
                {
                    return _inputDefinition.Resolve(variableMap, target).MappedPath;
                }
            }

            public override void MapAttribute(ANValidatedAttributeViewModel attribute, AFVariableMap variableMap, AFObject target)
            {
                if (attribute !=null && variableMap != null)
                {
                    var attr = attribute.ViewModel.Attribute;
                    // Element attributes are mapped together with the target, and attribute
                    // templates are mapped by template. Any other attribute type leaves the map
                    // untouched.
                    if (attr is AFAttribute)
                    {
                        variableMap[Name] = new AFVariableMappingData(attr as AFAttribute, target);
                    }
                    else if (attr is AFAttributeTemplate)
                    {
                        variableMap[Name] = new AFVariableMappingData(attr as AFAttributeTemplate);
                    }
                }
            }

            public override void RemoveMapping(AFVariableMap variableMap)
            {
                variableMap.RemoveMapping(Name);
            }

            private string GetResolvedPath(AFVariableMap variableMap, AFObject target)
            {
                return _inputDefinition.Resolve(variableMap, target).MappedResolvedPath;
            }
        }
        private class OutputWrapper : ANVariableWrapper
        {
            private readonly AFAnalysisRuleOutputDefinition _outputDefinition;
            public OutputWrapper(AFAnalysisRuleOutputDefinition outputDefinition)
            {
                if (outputDefinition == null)
                {
                    throw new ArgumentNullException("outputDefinition");
                }

                this._outputDefinition = outputDefinition;
            }
            public override object VariableDefinition { get { return this._outputDefinition; } }

            public override string Name { get { return this._outputDefinition.Name; } }

            public override bool IsMappingConfigurable { get { return this._outputDefinition.IsMappingConfigurable; } }

            public override VariableDefinitionType VariableType { get { return VariableDefinitionType.Output; } }

            public override string NotMappableReason { get{return null;} }

            public override bool IsVariableMappable { get { return true;} }

            public override bool IsVariablePreviewEvaluateOnly
            {
                get
                {
                    if (_outputDefinition == null) { return false; }
                    // Runtime features are read from a "Features" entry in the output definition's
                    // description, not from a dedicated property.
                    var rff = (RuntimeFeatures.Output)RuntimeFeatures.GetEnumFeature<RuntimeFeatures.Output>(_outputDefinition.Description, "Features");
                    return rff.HasFlag(RuntimeFeatures.Output.NeedsEventFrame);
                }
            }

            public override OSIsoft.AF.Asset.IAFAttribute GetMappedAttribute(OSIsoft.AF.Analysis.AFVariableMap variableMap, OSIsoft.AF.AFObject target)
            {
                if (variableMap == null)
                {
                    return null;
                }
                return _outputDefinition.Resolve(variableMap, target).Attribute;
            }

            public override string GetMappedPath(AFVariableMap variableMap, AFObject target)
            {
                // Falls back to the unresolved mapped path when the resolved-path member is
                // missing in the loaded AF SDK.
                try
                {
                    return GetResolvedPath(variableMap, target);
                }
                catch (MissingMethodException)
                {
                    return _outputDefinition.Resolve(variableMap, target).MappedPath;
                }
            }

            public override void MapAttribute(ANValidatedAttributeViewModel attribute, AFVariableMap variableMap, AFObject target)
            {
                if (attribute != null && variableMap != null)
                {
                    IAFAttribute attr = attribute.ViewModel.Attribute;
                    if (attr is AFAttribute)
                    {
                        variableMap[Name] = new AFVariableMappingData(attr as AFAttribute, target);
                    }
                    else if (attr is AFAttributeTemplate)
                    {
                        if (target != null)
                        {
                            var elementTempTarget = target as AFElementTemplate;
                            // Event-frame template outputs are stored as a path relative to the
                            // database rather than as a template reference.
                            if (elementTempTarget != null && elementTempTarget.InstanceType == typeof(AFEventFrame))
                            {
                                variableMap[Name] = new AFVariableMappingData(((attr as AFObject).GetPath(attr.Database)));
                                return;
                            }
                        }
                        variableMap[Name] = new AFVariableMappingData(attr as AFAttributeTemplate);
                    }
                }
            }

            public override void RemoveMapping(AFVariableMap variableMap)
            {
                variableMap.RemoveMapping(Name);
            }

            private string GetResolvedPath(AFVariableMap variableMap, AFObject target)
            {
                var elementTempTarget = target as AFElementTemplate;
                // For event-frame templates, the display path is just the attribute template's
                // name. The resolved path is used only when no attribute resolves.
                if (elementTempTarget != null && elementTempTarget.InstanceType == typeof(AFEventFrame))
                {
                    var attributeTemplate = _outputDefinition.Resolve(variableMap, target).Attribute;
                    if (attributeTemplate == null)
                    {
                        return _outputDefinition.Resolve(variableMap, target).MappedResolvedPath;
                    }
                    return attributeTemplate.Name;
                }
                return _outputDefinition.Resolve(variableMap, target).MappedResolvedPath;
            }
        }
        private class TraitAttributeWrapper : ANVariableWrapper
        {
            AFAttributeTrait _trait;
            public TraitAttributeWrapper(AFAttributeTrait trait)
            {
                if (trait == null)
                {
                    throw new ArgumentNullException("trait");
                }
                this._trait = trait;
            }

            public override object VariableDefinition
            {
                get
                {
                    return null;
                }
            }

            public override string Name
            {
                get { return this._trait.Abbreviation; }
            }

            public override bool IsMappingConfigurable
            {
                get { return true; }
            }

            public override VariableDefinitionType VariableType
            {
                get { return VariableDefinitionType.Output; }
            }

            public override string NotMappableReason
            {
                get { return null; }
            }

            public override bool IsVariableMappable
            {
                get { return true; }
            }

            public override bool IsVariablePreviewEvaluateOnly
            {
                get { return false; }
            }

            /// <summary>
            /// Trait mappings are not held in the variable map. The mapped attribute is the first
            /// attribute on the target carrying this trait and flagged as a configuration item. The
            /// map argument is ignored.
            /// </summary>
            public override IAFAttribute GetMappedAttribute(AFVariableMap variableMap, AFObject target)
            {
                try
                {
                    if (target is AFElement)
                    {
                        var element = (AFElement)target;
                        foreach (var attr in element.Attributes)
                        {
                            if (CompareTrait(attr))
                            {
                                return attr;
                            }
                        }
                    }
                    else if (target is AFElementTemplate)
                    {
                        var template = (AFElementTemplate)target;
                        foreach (var attr in template.AttributeTemplates)
                        {
                            if (CompareTrait(attr))
                            {
                                return attr;
                            }
                        }
                    }
                }
                // NOTE: catching missing method exceptions to deal with overloads that may not exist in previous AFSDK's
                catch (MissingMethodException) { }
                return null;
            }

            public override string GetMappedPath(AFVariableMap variableMap, AFObject target)
            {
                try
                {
                    IAFAttribute attr = GetMappedAttribute(variableMap, target);

                    if (attr == null)
                    {
                        return null;
                    }
                    else if (attr is AFAttribute)
                    {
                        return ((AFAttribute)attr).GetPath(target);
                    }
                    else if (attr is AFAttributeTemplate)
                    {
                        return ((AFAttributeTemplate)attr).GetPath(target);
                    }
                }
                // NOTE: catching missing method exceptions to deal with overloads that may not exist in previous AFSDK's
                catch (MissingMethodException) { }

                return null;
            }

            public override void MapAttribute(ANValidatedAttributeViewModel attribute, AFVariableMap variableMap, AFObject target)
            {
                if (attribute != null)
                {
                    // Mapping a trait changes the attribute itself: it takes the trait, loses any
                    // data reference and becomes a configuration item. This is the conversion the
                    // selection warning describes.
                    attribute.ViewModel.Attribute.Trait = this._trait;
                    attribute.ViewModel.Attribute.DataReferencePlugIn = null;
                    attribute.ViewModel.Attribute.IsConfigurationItem = true;
                }
            }

            public override void RemoveMapping(AFVariableMap variableMap)
            {
                // NOTE: no-op since we do not allow removing trait mappings
            }

            private bool CompareTrait(IAFAttribute attribute)
            {
                if (attribute.Trait == null)
                {
                    return false;
                }
                // An attribute with the trait but not marked as a configuration item does not
                // count as mapped.
                return attribute.Trait.Equals(_trait) && attribute.IsConfigurationItem;
            }
        }
        private enum VariableDefinitionType
        {
            Input,
            Output,
        }

        private void AttributesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SynchronizeAttributes();
            // Every change to the source collection causes a full revalidation without
            // configuration, and it marks all items as no longer processing.
            RefreshValidations();
        }

        private void OnSelectedAttributeChanged()
        {
            EventHandler handler = this.SelectedAttributeChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void OnBeginEdit()
        {
            EventHandler handler = this.BeginEdit;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        #endregion

        private void SetUpWarningsForTraits(AFAttributeTrait trait)
        {
            // The trait is compared by reference identity, so only this exact trait instance gets
            // the expression wording.
            bool isExpressionTrait = ReferenceEquals(trait, AFAttributeTrait.AnalysisStartTriggerExpression);
            _getWarningText = new Func<ANValidatedAttributeViewModel, string>(
                (selectedAttribute) =>
                {
                    bool isTraitMapped = false;
                    foreach (ANValidatedAttributeViewModel vm in this.ValidatedAttributes)
                    {
                        // Scans all attributes for the trait regardless of configuration status.
                        // Any match counts as already mapped, and an attribute with no trait gives
                        // false.
                        bool compare = vm.ViewModel.Attribute != null && trait.Equals(vm.ViewModel.Attribute.Trait);
                        if (compare)
                        {
                            isTraitMapped = true;
                        }
                    }

                    // The null-conditional chain makes a missing view model or attribute count as
                    // "not configuration".
                    bool selectedAttrIsConfiguration = selectedAttribute?.ViewModel?.Attribute?.IsConfigurationItem == true;
                    // Trait already mapped, and either no particular attribute is given or the
                    // given one is already a configuration item: only the trigger warning is
                    // shown.
                    if (isTraitMapped && (selectedAttribute == null || selectedAttrIsConfiguration))
                    {
                        return (isExpressionTrait) ? CommonResources.MSG_MapTriggerExpressionAttributeWarning : CommonResources.MSG_MapTriggerNameAttributeWarning;
                    }
                    else if (isTraitMapped && selectedAttribute != null && !selectedAttrIsConfiguration)
                    {
                        return ((isExpressionTrait) ? CommonResources.MSG_MapTriggerExpressionAttributeWarning : CommonResources.MSG_MapTriggerNameAttributeWarning) + Environment.NewLine +
                            Environment.NewLine + CommonResources.MSG_ConvertedToConfigurationItem;
                    }
                    else if (!isTraitMapped && selectedAttribute != null && !selectedAttrIsConfiguration)
                    {
                        return CommonResources.MSG_ConvertedToConfigurationItem;
                    }
                    else
                    {
                        return null;
                    }
                }
                );
        }
    }
}
