/*
 * Binds one analysis output variable to an attribute picked from a caller-supplied attribute tree,
 * and keeps the rule's variable map in step with that choice. The constructor flattens the tree
 * into ValidatedAttributes, pairs each entry with a validator result, and preselects the entry the
 * variable map currently resolves to. Assigning SelectedAttribute writes the mapping through the
 * private wrapper, moves the analysis data reference from the old attribute to the new one, ends
 * edit mode and raises change notifications. The commands open a dialog that creates or converts
 * an attribute on the target element or template. Adding the result to the source collection
 * triggers a resync and revalidation, and the new entry is then selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF;


namespace OSIsoft.AF.UI.WPF
{
    [DebuggerDisplay("{GetDebuggerDisplay()}")]
    public class VariableViewModel : INotifyPropertyChanged
    {

        /// <summary>
        /// Backing field for SelectedAttribute. The constructor writes it directly, so the initial
        /// selection neither calls MapAttribute nor changes any data reference.
        /// </summary>
        private ValidatedAttributeViewModel _selectedAttribute;
        private VariableWrapper _variableWrapper;
        /// <summary>
        /// Set once in the constructor and never null; CheckIsValid and RefreshValidations go
        /// through it for every entry.
        /// </summary>
        private IVariableValidator _variableValidator;
        private bool _isInEdit;
        /// <summary>
        /// Flattened, validated copy of _attributes. SynchronizeAttributes appends entries to it
        /// when the source changes but never removes any.
        /// </summary>
        private ObservableCollection<ValidatedAttributeViewModel> _validatedAttributes;
        /// <summary>
        /// Caller's attribute tree. Its CollectionChanged is observed, and CreateNewOutputOnTarget
        /// adds newly created attributes to it.
        /// </summary>
        private readonly ObservableCollection<AttributeViewModel> _attributes;
        /// <summary>
        /// _target and _variableMap stay null when no analysis rule is given; the wrapper then
        /// resolves no mapped attribute.
        /// </summary>
        private readonly AFObject _target;
        private readonly AFVariableMap _variableMap;
        private readonly AFAnalysisRule _analysisRule;

        private VariableViewModel(
            ObservableCollection<AttributeViewModel> attributes,
            AFAnalysisRule analysisRule,
            VariableWrapper variableWrapper,
            IVariableValidator variableValidator)
        {
            
            // Only the validator is checked here; the wrapper always comes from the public
            // constructors, and OutputWrapper rejects a null definition itself.
            if (variableValidator == null)
                throw new ArgumentNullException("variableValidator");

            _variableValidator = variableValidator;

            if (analysisRule != null)
            {
                _analysisRule = analysisRule;
                _target = AFAnalysisRule.GetTarget(analysisRule);
                _variableMap = analysisRule.VariableMap;
            }

            // configure commands last so we don't respond to notifications in the early initialization
            bool canCreateNewAttribute = CanCreateNewAttribute; // cache value for CanExecute

            NewAttributeCommand = new AFCommand(
                string.Empty,
                unused => CreateNewOutputOnTarget(),
                unused => canCreateNewAttribute ? ValidationResult.ValidResult : new ValidationResult(false, CannotCreateNewAttributeText),
                this,
                "CanCreateNewAttribute");

            // Always executable; running it clears the selection and removes the variable's map
            // entry.
            RemoveMappingCommand = new AFCommand(
                string.Empty,
                unused => RemoveMapping(),
                unused => ValidationResult.ValidResult,
                this,
                "MappedAttributePath");

            // Runs the creation dialog in conversion mode. It is enabled only when creation was
            // allowed at construction and CanConvertAttribute, read live, is true for the current
            // selection.
            SaveHistoryCommand = new AFCommand(
                string.Empty,
                unused => CreateNewOutputOnTarget(true),
                unused => (canCreateNewAttribute && CanConvertAttribute) ? ValidationResult.ValidResult : new ValidationResult(false, CannotCreateNewAttributeText),
                this,
                "CanConvertAttribute");

            _variableWrapper = variableWrapper;
            _attributes = attributes;
            // Any add, remove or reset on the source collection runs SynchronizeAttributes
            // followed by RefreshValidations.
            _attributes.CollectionChanged += AttributesCollectionChanged;

            // Resolved before the list is built, so the initial selection can be matched by
            // reference; this is null when there is no variable map.
            IAFAttribute mappedAttribute = _variableWrapper.GetMappedAttribute(VariableMap, Target);
            // The ObservableCollection constructor enumerates the lazy sequence once. That pass
            // sets HierarchyRank on every node and validates each one.
            ValidatedAttributes = new ObservableCollection<ValidatedAttributeViewModel>(FlattenAndValidateAttributes(attributes));
            // Null when no flattened entry holds the mapped attribute. MappedAndInvalid then
            // reports true whenever a mapped path exists.
            _selectedAttribute = ValidatedAttributes.FirstOrDefault(va => va.ViewModel.Attribute == mappedAttribute);

            // Overwrites the results computed during construction. Entries whose Attribute is null
            // are marked valid without consulting the validator.
            RefreshValidations();
            // Raised at the end, after the commands and initial selection exist, so anything bound
            // to CanCreateNewAttribute re-reads it.
            OnPropertyChanged("CanCreateNewAttribute");
        }

        /// <summary>
        /// Constructor for constructing a variable model representing an output. Use
        /// this constructor when the variable needs to be managed in conjunction with
        /// other variables within an analysis, for example understanding if two
        /// variables are mapped to the same attribute within the same analysis.
        /// </summary>
        /// <param name="analysisRule">The analysis rule associated with this VM.
        /// Can be null. If not null, will be used to determine the target of the
        /// output.  Can also be used for persisting changes to VM.</param>
        /// <param name="outputDefinition">The definition of the variable that this
        /// VM is wrapping. Should not be null.</param>
        public VariableViewModel(
            ObservableCollection<AttributeViewModel> attributes,
            AFAnalysisRule analysisRule,
            AFAnalysisRuleOutputDefinition outputDefinition)
            : this(attributes, analysisRule, new OutputWrapper(outputDefinition), new CompatibleAndUniqueOutputVariableValidator())
        { }

        /// <summary>
        /// Constructor for constructing a variable model representing an output. Use
        /// this constructor when the variable needs to be managed in conjunction with
        /// other variables within an analysis, for example understanding if two
        /// variables are mapped to the same attribute within the same analysis.
        /// </summary>
        /// <param name="analysisRule">The analysis rule associated with this VM.
        /// Can be null. If not null, will be used to determine the target of the
        /// output.</param>
        /// <param name="outputDefinition">The definition of the variable that this
        /// VM is wrapping. Should not be null.</param>
        /// <param name="variableValidator">Validator to use when determining if
        /// attribute that can be mapped to this variable is valid.</param>
        public VariableViewModel(
            ObservableCollection<AttributeViewModel> attributes,
            AFAnalysisRule analysisRule,
            AFAnalysisRuleOutputDefinition outputDefinition,
            IVariableValidator variableValidator)
            : this(attributes, analysisRule, new OutputWrapper(outputDefinition), variableValidator)
        { }


        #region Properties
        public ObservableCollection<ValidatedAttributeViewModel> ValidatedAttributes
        {
            get { return _validatedAttributes; }
            set {
                _validatedAttributes = value;
                OnPropertyChanged("ValidatedAttributes");
            }
        }

        public string Name
        {
            get { return _variableWrapper.Name; }
        }

        public virtual bool IsReadOnly
        {
            get { return !IsWritable; }
        }

        /// <summary>
        /// IsReadOnly is the inverse of this; both follow the wrapper's IsMappingConfigurable.
        /// </summary>
        public virtual bool IsWritable
        {
            get { return _variableWrapper.IsMappingConfigurable; }
        }

        public virtual bool IsInEdit
        {
            get { return _isInEdit; }
            set 
            {
                // Only a real transition does anything, so setting the same value raises no
                // notification.
                if (_isInEdit != value)
                {
                    // refresh validations with updated system state only if
                    // transitioning to a state where validations are necessary
                    if (value)
                    {
                        // Runs before _isInEdit changes, so BeginEdit handlers still see IsInEdit
                        // as false. Leaving edit mode raises no event here.
                        RefreshValidations();
                        OnBeginEdit();
                    }

                    _isInEdit = value;
                    OnPropertyChanged("IsInEdit");
                }
            }
        }

        [SuppressMessage("Potential Code Quality Issues", "RECS0021:Warns about calls to virtual member functions occuring in the constructor",
            Justification="Call to virtual property in Dependency Properties is for display purposes only.")]
        public virtual string MappedAttributePath
        {
            get 
            {
                // Recomputed on every read by resolving through the output definition. Null
                // becomes an empty string so callers can test it with IsNullOrEmpty.
                string name = _variableWrapper.GetMappedPath(VariableMap, Target);
                return name ?? string.Empty;
            }
        }

        public bool MappedAndInvalid
        {
            // Example: the map resolves to a path, but the constructor found no matching entry, so
            // SelectedAttribute is null and the result is true. It is also true when the selected
            // entry failed validation.
            get { return !string.IsNullOrEmpty(MappedAttributePath) && (SelectedAttribute == null || !SelectedAttribute.ValidationResult.IsValid); }
        }

        public bool CanConvertAttribute
        {
            get
            {
                // Passes when the selection holds either an attribute template or an attribute
                // whose Template is null.
                if (SelectedAttribute != null && 
                    SelectedAttribute.ViewModel.Attribute != null &&
                    //not currently an attribute template
                    ((SelectedAttribute.ViewModel.Attribute as AFAttributeTemplate) != null  ||
                    (SelectedAttribute.ViewModel.Attribute as AFAttribute).Template == null))
                {
                    //only conver from PI Point or no DataReferencePlugin
                    IAFAttribute attr = SelectedAttribute.ViewModel.Attribute;
                    // Accepts no data reference or the analysis data reference. Because
                    // SetAnalysisDROnSelectedAttribute attaches the analysis plugin to a selected
                    // attribute that had none, such an attribute still qualifies.
                    if (attr.DataReferencePlugIn == null || attr.DataReferencePlugIn.ID == VariableViewModelHelper.AnalysisDataReferencePluginGuid)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public ValidatedAttributeViewModel SelectedAttribute
        {
            get 
            {
                return _selectedAttribute;
            }
            set
            {
                // Order matters: the data-reference helpers read SelectedAttribute. The old
                // attribute is stripped before the field changes, and the new one is set
                // afterwards. Reassigning the same instance skips both helpers but still runs
                // everything below.
                if (!object.ReferenceEquals(_selectedAttribute, value))
                {
                    // we want to clear it before setting to a new attribute
                    ClearAnalysisDROnSelectedAttribute();

                    _selectedAttribute = value;

                    //Then reset it  for the new attribute
                    SetAnalysisDROnSelectedAttribute(); 
                }

                // Writes the map entry keyed by the variable name. A null selection writes
                // nothing, so deselecting leaves the existing mapping in place.
                _variableWrapper.MapAttribute(SelectedAttribute, VariableMap, Target);

                // A pick always ends edit mode. This is a transition to false, so no BeginEdit is
                // raised.
                IsInEdit = false;
                OnSelectedAttributeChanged();

                OnPropertyChanged("SelectedAttribute");
                OnPropertyChanged("MappedAttributePath");
                OnPropertyChanged("CanConvertAttribute");
                OnPropertyChanged("MappedAndInvalid");
            }
        }

        public AFObject Target
        {
            get { return _target; }
        }

        public AFVariableMap VariableMap
        {
            get { return _variableMap; }
        }

        public AFAnalysisRule AnalysisRule
        {
            get { return _analysisRule; }
        }

        public virtual bool SingleValueItem
        {
            get { return true; }
        }
        #endregion


        #region Events
        /// <summary>
        /// Raised from the IsInEdit setter when edit mode starts, after validations are refreshed.
        /// </summary>
        public event EventHandler BeginEdit;
        public event EventHandler EndEdit;
        /// <summary>
        /// Raised on every SelectedAttribute assignment, including reassignment of the same entry,
        /// after the mapping is written.
        /// </summary>
        public event EventHandler SelectedAttributeChanged;
        #endregion

        public ValidationResult CheckIsValid(IAFAttribute attribute)
        {
            // Passes this view model along so the validator can judge the attribute against this
            // variable. The three-argument constructor supplies
            // CompatibleAndUniqueOutputVariableValidator.
            return _variableValidator.Validate(this, attribute);
        }

        #region New Attribute/Output concepts

        /// <summary>
        /// Error when the element's template does not allow extensions.
        /// </summary>
        public string ErrorNotAllowedToExtend
        {
            get
            {
                return Properties.Resources.ERR_ElementsTemplateDoesNotAllowExtensions;
            }
        }
        public bool CanCreateNewAttribute
        {
            get
            {
                // Checks run in order and the first failure wins: database, then target, then the
                // analysis template. Each failure records an error naming the object that lacks
                // write permission.
                if (Target as AFElementTemplate != null)
                {
                    AFElementTemplate target = Target as AFElementTemplate;
                    AFDatabase database = target.Database;
                    if (!database.Security.CanWrite)
                    {
                        CannotCreateNewAttributeText = ErrorNoWritePermissions(database.Name);
                        return false;
                    }
                    else if (!target.Security.CanWrite)
                    {
                        CannotCreateNewAttributeText = ErrorNoWritePermissions(target.Name);
                        return false;
                    }
                    else if (!AnalysisRule.AnalysisTemplate.Security.CanWrite)
                    {
                        CannotCreateNewAttributeText = ErrorNoWritePermissions(AnalysisRule.AnalysisTemplate.Name);
                        return false;
                    }
                    else
                    {
                        CannotCreateNewAttributeText = null;
                        return true;
                    }
                }
                // Element targets check the database, the element and the analysis, in that order.
                // They also fail when the element's template forbids extension. Example: all three
                // are writable but AllowElementToExtend is false, so the result is false with
                // ErrorNotAllowedToExtend.
                if (Target as AFElement != null)
                {
                    AFElement target = Target as AFElement;
                    AFDatabase database = target.Database;
                    if (!database.Security.CanWrite)
                    {
                        CannotCreateNewAttributeText = ErrorNoWritePermissions(database.Name);
                        return false;
                    }
                    else if (!target.Security.CanWrite)
                    {
                        CannotCreateNewAttributeText = ErrorNoWritePermissions(target.Name);
                        return false;
                    }
                    else if (!AnalysisRule.Analysis.Security.CanWrite)
                    {
                        CannotCreateNewAttributeText = ErrorNoWritePermissions(AnalysisRule.Analysis.Name);
                        return false;
                    }
                    else if (target.Template != null && !target.Template.AllowElementToExtend)
                    {
                        CannotCreateNewAttributeText = ErrorNotAllowedToExtend;
                        return false;
                    }
                    else
                    {
                        CannotCreateNewAttributeText = null;
                        return true;
                    }
                }
                // Any other target, including null when no rule was given, cannot receive a new
                // attribute and records no reason.
                CannotCreateNewAttributeText = null;
                return false;

            }
        }
        /// <summary>
        /// Written only as a side effect of reading CanCreateNewAttribute.
        /// </summary>
        public string CannotCreateNewAttributeText
        {
            get;
            private set;
    }

        public string NewAttributeText
        {
            get
            {
                // Removes the ampersand access-key markers from the menu resources so the text
                // reads as a plain label.
                if(Target as AFElement !=null)
                    return Resources.MENU_NewAttribute.Replace("&", string.Empty);
                if (Target as AFElementTemplate != null)
                    return Resources.MENU_NewAttributeTemplate.Replace("&", string.Empty);
                return string.Empty;
            }
            
        }

        public AFCommand NewAttributeCommand
        {
            get;
            private set;
        }

        public AFCommand RemoveMappingCommand
        {
            get;
            private set;
        }

        public AFCommand SaveHistoryCommand
        {
            get;
            private set;
        }
        public string RemoveMappingText
        {
            get { return Resources.TITLE_Clear; }
        }

        public string SaveHistoryText
        {
            get { return Resources.TITLE_SaveHistory; }
        }

        private void RemoveMapping()
        {
            // Assigning null through the setter removes the analysis data reference but keeps the
            // map entry, because MapAttribute ignores null.
            ClearSelectedAttribute();

            // Checked against the path before removal, so a variable with no mapping is left
            // untouched.
            if (!string.IsNullOrEmpty(MappedAttributePath))
            {
                _variableWrapper.RemoveMapping(VariableMap);
            }

            // The setter already raised these, but the path changed after the removal, so they are
            // raised again.
            OnPropertyChanged("SelectedAttribute");
            OnPropertyChanged("MappedAttributePath");
            OnPropertyChanged("MappedAndInvalid");
        }

        public string NoAttributesDefinedText
        {
            get 
            {
                if (Target as AFElementTemplate != null)
                    return Resources.LABEL_NoAttributeTemplatesDefined;
                else
                    return Resources.LABEL_NoAttributesDefined;
            }

        }
        #endregion

        #region Public methods

        public void ClearSelectedAttribute()
        {
            // The explicit clear runs while the old entry is still selected. The setter's own
            // clear call then finds no analysis plugin and does nothing.
            ClearAnalysisDROnSelectedAttribute();

            //THEN we set it to NULL!
            SelectedAttribute = null;

        }

        public void RefreshValidations()
        {
            // The validator refreshes its state first, so every entry below is checked against
            // current conditions.
            _variableValidator.RefreshValidations();

            foreach (ValidatedAttributeViewModel va in ValidatedAttributes)
            {
                ValidationResult newValidationResult = va.ViewModel.Attribute == null ? ValidationResult.ValidResult : CheckIsValid(va.ViewModel.Attribute);
                va.ValidationResult = newValidationResult;
            }
        }

        #endregion




        public IEnumerable<ValidatedAttributeViewModel> FlattenAndValidateAttributes(IEnumerable<AttributeViewModel>  attributes)
        {
            // Lazy: each enumeration revalidates every node and rewrites HierarchyRank.
            return Flatten(attributes, a => a.Attributes, 0).Select<AttributeViewModel, ValidatedAttributeViewModel>(a => GetValidatedAttributeViewModel(a));
        }

        /// <summary>
        /// Pre-order depth-first walk that yields each parent before its children. Example: roots A
        /// (child B, whose child is C) and D yield A rank 0, B rank 1, C rank 2, D rank 0.
        /// </summary>
        private static IEnumerable<AttributeViewModel> Flatten(IEnumerable<AttributeViewModel> items, Func<AttributeViewModel, IEnumerable<AttributeViewModel>> selector, int depth)
        {
            foreach(AttributeViewModel item in items)
            {
                item.HierarchyRank = depth;
                yield return item;
                foreach (var child in Flatten(selector(item), selector, depth+1))
                {
                    yield return child;
                }
            }
        }

        public void CreateNewOutputOnTarget(bool isAttributeConversion = false)
        {
            // Without a variable name no attribute name can be built, so nothing happens.
            if (string.IsNullOrEmpty(_variableWrapper.Name))
                return; // no name. do nothing.

            if (!(Target as AFElement != null || Target as AFElementTemplate != null))
                return; //no target, do nothing


            if (Target as AFElement != null || Target as AFElementTemplate != null)
            {
                AFAttributePropertyViewModel apvm;
                var name = string.Empty;
                if (Target as AFElement != null)
                {
                    // Proposed name is analysis name, underscore, variable name. Example: analysis
                    // "Eff" and variable "Out" give "Eff_Out".
                    name = AnalysisRule.Analysis.Name + "_" + Name;
                    // Conversion mode with an existing selection edits that attribute. Otherwise
                    // the dialog starts a new attribute with a point data reference, and the
                    // analysis data reference is allowed when AllowAnalysisDR permits it.
                    if (SelectedAttribute != null && SelectedAttribute.ViewModel.Attribute != null && isAttributeConversion)
                    {
                        apvm = new AFAttributePropertyViewModel(Target as AFElement, SelectedAttribute.ViewModel.Attribute, isAttributeConversion);
                    }
                    else
                    {
                        apvm = new AFAttributePropertyViewModel(Target as AFElement, name, piPointDR: true, allowAnalysisDR: AllowAnalysisDR());
                    }
                }
                else
                {
                    // Template targets take the name from the analysis template instead of the
                    // analysis.
                    name = AnalysisRule.AnalysisTemplate.Name + "_" + Name;
                    if (SelectedAttribute != null && SelectedAttribute.ViewModel.Attribute != null && isAttributeConversion)
                    {
                        apvm = new AFAttributePropertyViewModel(Target as AFElementTemplate, SelectedAttribute.ViewModel.Attribute, isAttributeConversion);
                    }
                    else
                    {
                        apvm = new AFAttributePropertyViewModel(Target as AFElementTemplate, name, piPointDR: true, allowAnalysisDR: AllowAnalysisDR());
                    }
                }

                
                var aafDlg = new AFAnalysisAttributeDialog(apvm);
                // Setting Owner to the process's main window handle parents the WPF dialog to that
                // native window.
                var interop = new System.Windows.Interop.WindowInteropHelper(aafDlg)
                {
                    Owner = Process.GetCurrentProcess().MainWindowHandle   
                };
                
                var result = aafDlg.ShowDialog();
                // ShowDialog returns a nullable bool; only an explicit true proceeds, and cancel
                // or close changes nothing.
                if (result.HasValue && result.Value)
                {
                    AttributeViewModel av = new AttributeViewModel(apvm.AttributeOrTemplate);
                    // Adding raises CollectionChanged synchronously, which appends a validated
                    // entry, so the lookup below can find it.
                    _attributes.Add(av);
                    if (Target as AFElement != null)
                        SelectedAttribute = ValidatedAttributes.First(va => va.ViewModel.Attribute == apvm.AttributeOrTemplate as AFAttribute);
                    else
                        SelectedAttribute = ValidatedAttributes.First(va => va.ViewModel.Attribute == apvm.AttributeOrTemplate as AFAttributeTemplate);
                }

            }
        }

        private bool AllowAnalysisDR()
        {

            // Rules with a plugin other than the performance-equation one never get the analysis
            // data reference.
            if (AnalysisRule != null && AnalysisRule.PlugIn.ID != VariableViewModelHelper.AnalysisRulePerformanceEquationPluginGuid)
                return false;
            // Also refused when the system lists its data reference plugins and the analysis one
            // is missing. A null rule passes both checks.
            if (AnalysisRule != null && AnalysisRule.Database.PISystem.DataReferencePlugIns != null &&
                !AnalysisRule.Database.PISystem.DataReferencePlugIns.Contains(VariableViewModelHelper.AnalysisDataReferencePluginGuid))
                return false;

            return true;




        }


        private void ClearAnalysisDROnSelectedAttribute()
        {
            //Clear analysis DR on selected attr if it is set
            if (SelectedAttribute != null && AllowAnalysisDR())
            {
                var attr = SelectedAttribute.ViewModel.Attribute;
                if (attr != null && attr.DataReferencePlugIn != null && attr.DataReferencePlugIn.ID == VariableViewModelHelper.AnalysisDataReferencePluginGuid)
                {
                    //first clear it out..
                    attr.DataReferencePlugIn = null;
                    return;
                }
            }
        }

        private void SetAnalysisDROnSelectedAttribute()
        {
            //Set analysis DR on selected attr if it has no data reference
            if (SelectedAttribute != null && AllowAnalysisDR())
            {
                var attr = SelectedAttribute.ViewModel.Attribute;
                // Only attributes with no data reference receive it, so one the user configured is
                // never replaced.
                if (attr != null && attr.DataReferencePlugIn == null)
                {
                    // Looks the plugin up by ID in the collection of the system that owns the
                    // attribute.
                    attr.DataReferencePlugIn = attr.Database.PISystem.DataReferencePlugIns[VariableViewModelHelper.AnalysisDataReferencePluginGuid];
                }
            }
        }

        private void SynchronizeAttributes()
        {
            // cache the attribute at the beginning to force creation if there is no currently mapped attribute
            {
                // The result is discarded; only the call is needed here.
                IAFAttribute mappedAttribute = _variableWrapper.GetMappedAttribute(VariableMap, Target);
            }

            // check if passed attributes has expanded. bad things will happen if attributes is implemented incorrectly (i.e. tries to remove items)
            HashSet<AttributeViewModel> newAttributes = new HashSet<AttributeViewModel>(_attributes);
            foreach (ValidatedAttributeViewModel va in ValidatedAttributes)
                newAttributes.Remove(va.ViewModel);

            // create the attribute list to display and validate the newly added attributes
            foreach (AttributeViewModel vm in newAttributes)
                ValidatedAttributes.Add(GetValidatedAttributeViewModel(vm));
        }

        //Error to show if have no write permissions
        static private string ErrorNoWritePermissions(string name)
        {
            // Fills the resource's format placeholder with the object name.
            return String.Format(Resources.ERR_NoWritePermission, name);
        }

        private ValidatedAttributeViewModel GetValidatedAttributeViewModel(AttributeViewModel viewModel)
        {
            // Each entry is validated when it is created; later checks go through
            // RefreshValidations.
            ValidationResult validationResult = CheckIsValid(viewModel.Attribute);
            return new ValidatedAttributeViewModel(viewModel, validationResult);
        }
        #region Private eventhandlers


        private void AttributesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Synchronizes first so the refresh also covers newly appended entries.
            SynchronizeAttributes();
            RefreshValidations();
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Does nothing when no one is subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnSelectedAttributeChanged()
        {
            EventHandler handler = SelectedAttributeChanged;
            if(handler != null)
                handler(this, EventArgs.Empty);
        }

        private void OnBeginEdit()
        {
            var handler = BeginEdit;
            if (handler != null)
                handler(this, new EventArgs());
        }

        private void OnEndEdit()
        {
            var handler = EndEdit;
            if (handler != null)
                handler(this, new EventArgs());
        }


        private string GetDebuggerDisplay()
        {
            // Shown by the debugger through the class's DebuggerDisplay attribute.
            return string.Format("Variable: {0}, SelectedAttribute: {1}", Name, SelectedAttribute);
        }

        #endregion

        #region Private classes

        /// <summary>
        /// Internal class to abstract away the difference between inputs and
        /// outputs. Most of these are no-ops for inputs in the current
        /// implementation.
        /// </summary>
        private abstract class VariableWrapper
        {
            #region Properties
            public abstract object VariableDefinition { get; }
            public abstract string Name { get; }
            public abstract bool IsMappingConfigurable { get; }
            public abstract bool IsOutput { get; }
            #endregion

            #region Methods
            public abstract IAFAttribute GetMappedAttribute(AFVariableMap variableMap, AFObject target);

            public abstract string GetMappedPath(AFVariableMap variableMap, AFObject target);

            public abstract void MapAttribute(ValidatedAttributeViewModel attribute, AFVariableMap variableMap, AFObject target);
#endregion

            public abstract void RemoveMapping(AFVariableMap variableMap);
        }
        private class OutputWrapper : VariableWrapper
        {
            private readonly AFAnalysisRuleOutputDefinition _outputDefinition;

            public OutputWrapper(AFAnalysisRuleOutputDefinition outputDefinition)
            {
            // The definition backs every member below, so it is rejected up front.
            if (outputDefinition == null)
            {
                throw new ArgumentNullException("outputDefinition");
            }

            _outputDefinition = outputDefinition;
            }

            public override object VariableDefinition
            {
                get { return _outputDefinition; }
            }

            public override string Name
            {
                get { return _outputDefinition.Name; }
            }

            public override bool IsMappingConfigurable
            {
                get { return _outputDefinition.IsMappingConfigurable; }
            }

            public override bool IsOutput
            {
                get { return true; }
            }

            public override IAFAttribute GetMappedAttribute(AFVariableMap variableMap, AFObject target)
            {
                // No map means nothing can be mapped, so the view model starts with no selection.
                if (variableMap == null)
                {
                    return null;
                }
                else
                {
                    return _outputDefinition.Resolve(variableMap, target).Attribute;
                }
            }

            public override string GetMappedPath(AFVariableMap variableMap, AFObject target)
            {
                // Resolves through the output definition on every call; the view model turns a
                // null path into an empty string.
                return _outputDefinition.Resolve(variableMap, target).MappedResolvedPath;
            }

            public override void MapAttribute(ValidatedAttributeViewModel attribute, AFVariableMap variableMap, AFObject target)
            {
                // A null selection or a null map writes nothing.
                if (attribute != null)
                {
                    if (variableMap != null)
                    {
                        IAFAttribute selectedAFAttribute = attribute.ViewModel.Attribute;
                        // A plain attribute is mapped together with the target, and a template is
                        // mapped without one. Other IAFAttribute kinds are ignored. The entry is
                        // keyed by Name, so a new pick replaces the old one.
                        if (selectedAFAttribute as AFAttribute != null)
                        {
                            variableMap[Name] = new AFVariableMappingData(selectedAFAttribute as AFAttribute, target);
                        }
                        else if (selectedAFAttribute as AFAttributeTemplate != null)
                        {
                            variableMap[Name] = new AFVariableMappingData(selectedAFAttribute as AFAttributeTemplate);
                        }
                    }
                }
            }

            public override void RemoveMapping(AFVariableMap variableMap)
            {
                // Removes the entry keyed by this variable's name; RemoveMapping in the view model
                // calls this only when a path exists.
                variableMap.RemoveMapping(Name);
        }
    }

    #endregion
    }
}
