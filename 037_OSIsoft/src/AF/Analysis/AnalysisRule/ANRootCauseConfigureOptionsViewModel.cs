/*
 * Edits the root-cause and start-trigger options of an event frame rule for a bound view.
 * Initialize copies the rule's root cause name, category and time and its trigger-saving flags
 * into private fields. Property setters change only those fields and raise change notifications.
 * Nothing is written back to the rule until the Save command runs. When traits are supported and
 * the rule has an event frame template, two variable view models pick template attributes for the
 * trigger name and trigger expression, and picking an attribute in one turns on its save flag and
 * rebuilds the other. Constructor arguments can override client and server trait detection.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AN;
using OSIsoft.AN.UI;
using System;
using System.Windows.Input;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
	class ANRootCauseConfigureOptionsViewModel : ANNotifyPropertyChanged
    {
  
        private bool _createRootCause;
        private string _rootCauseName;
        private AFCategory _rootCauseCategory;
        private double _rootCauseTimeValue;
        /// <summary>
        /// Starts true and is cleared only by Initialize when isRCDisabled is passed, or later
        /// through the IsRCEnabled setter.
        /// </summary>
        private bool _isRCEnabled = true;
        private ANVariableViewModel _triggerName;
        private bool _saveTriggerName;
        private ANVariableViewModel _triggerExpression;
        private bool _saveTriggerExpression;
        private bool _allTriggersNamed;
        private ICommand _save;
        private bool _isReadOnly;

        /// <summary>
        /// Null means detect at read time; the internal constructor supplies fixed answers that the
        /// detection properties return unchanged.
        /// </summary>
        private bool? _traitsSupportedByClient;
        private bool? _traitsSupportedByServer;

        /// <summary>
        /// Parsed server versions below this count as lacking trait support: 2.7 gives false, while
        /// 2.8 and 2.10 give true, because Version compares each component numerically.
        /// </summary>
        private static readonly Version MinServerVersionForTraits = new Version(2, 8);
       
        /// <summary>
        /// Passes null for both trait-support overrides, so client and server support are detected
        /// on each read.
        /// </summary>
        public ANRootCauseConfigureOptionsViewModel(IEventFrameConfiguration anRule, bool isReadOnly, bool isRCDisabled = false )
        {
            Initialize(anRule, isReadOnly, null, null, isRCDisabled);
        }

        /// <summary>
        /// Fixes both trait-support answers instead of detecting them.
        /// </summary>
        internal ANRootCauseConfigureOptionsViewModel(IEventFrameConfiguration anRule, bool isReadOnly, bool traitsSupportedByClient, bool traitsSupportedByServer, bool isRCDisabled = false)
        {
            Initialize(anRule, isReadOnly, traitsSupportedByClient, traitsSupportedByServer, isRCDisabled);
        }

        /// <summary>
        /// AnalysisRule and DataContext are set to the same rule object in Initialize.
        /// </summary>
        public IEventFrameConfiguration AnalysisRule { get; private set; }

        public IEventFrameConfiguration DataContext { get; private set; }

        public AFElementTemplate EventFrameTemplate
        {
            get { return AnalysisRule.EventFrameTemplate; }
        }


        public bool IsExplicitTrigger
        {
            get { return AnalysisRule.IsExplicitTrigger; }
        }

        /// <summary>
        /// Categories come from the rule's database and serve as the choices for RootCauseCategory.
        /// </summary>
        public AFCategories ElementCategories
        {
            get { return AnalysisRule.Database.ElementCategories; }
        }

        /// <summary>
        /// The selected category is held in _rootCauseCategory until Save writes it to the rule;
        /// the setter raises a change notification.
        /// </summary>
        public AFCategory RootCauseCategory
        {
            get { return _rootCauseCategory; }
            set
            {
                if (_rootCauseCategory != value)
                {
                    _rootCauseCategory = value;                  
                    OnPropertyChanged("RootCauseCategory");
                }
            }
        }

        public bool CreateRootCause
        {
            get { return _createRootCause; }
            set
            {
                if (value == _createRootCause) return;

                _createRootCause = value;
                OnPropertyChanged("CreateRootCause");
            }
        }

        public bool IsRCEnabled
        {
            get { return _isRCEnabled; }
            set
            {
                if (value == _isRCEnabled) return;

                _isRCEnabled = value;
                OnPropertyChanged("IsRCEnabled");
            }
        }
      public bool SaveTriggerName
      {
         get { return _saveTriggerName; }
         set
            {
            if (value == _saveTriggerName) return;

            _saveTriggerName = value;
            OnPropertyChanged("SaveTriggerName");
            // With traits supported, a change of this flag replaces TriggerNameVariable with a new
            // view model built from the template, and the setter moves the event subscription to
            // it.
            if (IsAttributeTraitSupported)
               { TriggerNameVariable = NewTriggerNameTraitVariableViewModelUnsafe; }
            }
        }

      public bool SaveTriggerExpression
        {
         get { return _saveTriggerExpression; }
         set
            {
            if ( value == _saveTriggerExpression ) return;

            _saveTriggerExpression = value;
            OnPropertyChanged("SaveTriggerExpression");
            if ( IsAttributeTraitSupported )
               { TriggerExpressionVariable = NewTriggerExpressionTraitVariableViewModelUnsafe; }
            }
        }

      /// <summary>
      /// A category can be offered only when a template exists and allows elements to extend it.
      /// </summary>
      public bool AllowCategory
      {
         get { return EventFrameTemplate != null && EventFrameTemplate.AllowElementToExtend; }
      }

      /// <summary>
      /// in seconds
      /// </summary>
      public double RootCauseTimeValueInSeconds
      {
         get { return _rootCauseTimeValue; }
         set
         {
            if (_rootCauseTimeValue != value)
            {
               _rootCauseTimeValue = value;
               OnPropertyChanged("RootCauseTimeValueInSeconds");
            }
         }
      }

      public string RootCauseName
      {
         get { return _rootCauseName; }
         set
         {
            // Null or empty values are ignored, so the stored name cannot be cleared here, and no
            // change notification is raised.
            if (!string.IsNullOrEmpty(value) && _rootCauseName != value)
            {
               _rootCauseName = value;
            }
         }
      }

      public bool IsReadOnly { get { return _isReadOnly; } }

      /// <summary>
      /// Both conditions are needed because the trigger variable view models are built from the
      /// event frame template.
      /// </summary>
      public bool IsAttributeTraitSupported { get { return AttributeTraitSupportedByClient && EventFrameTemplate != null; } }

      public ANVariableViewModel TriggerNameVariable
      {
         get { return _triggerName; }
         // Unsubscribes the handler from the old view model before subscribing the new one, then
         // raises notifications for both trigger variables.
         private set {
            if ( _triggerName == value ) return;
            if ( _triggerName != null ) {
               _triggerName.SelectedAttributeChanged -= TriggerName_SelectedAttributeChanged;
               }
            _triggerName = value;
            _triggerName.SelectedAttributeChanged += TriggerName_SelectedAttributeChanged;
            OnPropertyChanged("TriggerNameVariable");
            OnPropertyChanged("TriggerExpressionVariable");            
         }
      }

      public ANVariableViewModel TriggerExpressionVariable
      {
         get { return _triggerExpression; }
         // Mirrors TriggerNameVariable, moving the expression handler from the old view model to
         // the new one.
         private set {
            if ( _triggerExpression == value ) return;
            if ( _triggerExpression != null ) {
               _triggerExpression.SelectedAttributeChanged -= TriggerExpression_SelectedAttributeChanged;
               }
            _triggerExpression = value;
            _triggerExpression.SelectedAttributeChanged += TriggerExpression_SelectedAttributeChanged;
            OnPropertyChanged("TriggerExpressionVariable");
            OnPropertyChanged("TriggerNameVariable");            
         }
      }

      public ICommand Save
      {
         get
         {
            // A new command is built on every read of Save, passing this view model and four
            // property names to ANCommand along with an always-true can-execute.
            _save = new ANCommand( string.Empty, unused =>
                {
                     // Clearing CreateRootCause zeroes the rule's time. When the rule is reloaded,
                     // Initialize treats a time of 0 or less as no root cause and shows the
                     // 300-second default.
                     if(!_createRootCause)
                     {
                        AnalysisRule.RootCauseTimeValue = 0;
                        AnalysisRule.RootCauseCategory = null;                      
                        AnalysisRule.RootCauseName = null;                      
                     }
                     else {
                        // Only values that differ from the rule are assigned.
                        if(AnalysisRule.RootCauseTimeValue != _rootCauseTimeValue && _createRootCause)
                           {
                              AnalysisRule.RootCauseTimeValue = _rootCauseTimeValue;                         
                           }
                        if(AnalysisRule.RootCauseName != _rootCauseName)
                           {
                              AnalysisRule.RootCauseName = _rootCauseName;
                           }
                        
                        if(AnalysisRule.RootCauseCategory != _rootCauseCategory)
                           {                              
                              AnalysisRule.RootCauseCategory = _rootCauseCategory;                            
                           }
                     }
                  // The trigger-saving flags are written whether or not a root cause is created.
                  AnalysisRule.SaveTriggerName = _saveTriggerName;
                  AnalysisRule.SaveTriggerExpression = _saveTriggerExpression;
               }, unused => true, this,
                    "CreateRootCause",
                    "RootCauseTimeValueInSeconds",
                    "RootCauseName",
                    "RootCauseCategory");

            return _save;
         }
      }

      public bool IsAttributeTraitSupportedByServer
      {
         get
         {
            // An override from the internal constructor wins; otherwise the server version is
            // parsed on each read.
            if ( _traitsSupportedByServer.HasValue ) {
               return _traitsSupportedByServer.Value;               
            }

            ANVersion parsedVersion;
            // An unparseable version counts as supported, so only a parsed version below 2.8
            // returns false.
            if ( ANVersion.TryParse(AnalysisRule.Database.PISystem.ServerVersion, out parsedVersion) ) {
               if ( parsedVersion.Version < MinServerVersionForTraits ) {
                  return false;
               }
            }
            return true;
         }
      }

        public bool AttributeTraitSupportedByClient
        {
            get
            {
                if ( _traitsSupportedByClient.HasValue ) {
                    return _traitsSupportedByClient.Value;
                }

                // The trait lookup sits in a separate property, so a MissingMethodException or
                // TypeLoadException raised while reading it is caught here and reported as false.
                try
                {
                    return AttributeTraitSupportedByClientUnsafe;
                }
                catch (MissingMethodException)
                {
                    // The referenced AFSDK version does not support AFAttribute traits (analysis triggers).
                }
                catch (TypeLoadException) {
                }
                return false;               
            }
        }

      public bool AllStartTriggersNamed
      {
         get { return _allTriggersNamed; }
         // Raises a notification on every assignment, even when the value does not change.
         internal set {
            _allTriggersNamed = value; 
            this.OnPropertyChanged("AllStartTriggersNamed");
            }
      }

      #region Private Methods
        private void Initialize(IEventFrameConfiguration anRule, bool isReadOnly, bool? traitsSupportedByClient, bool? traitsSupportedByServer, bool isRCDisabled)
        {
            _traitsSupportedByClient = traitsSupportedByClient;
            _traitsSupportedByServer = traitsSupportedByServer;

            // The override fields are set before this check. A null rule throws before any member
            // of the rule is read.
            if (anRule == null)
            {
                throw new ArgumentException("The AnalysisRule cannot be empty", "anRule");
            }

            DataContext = AnalysisRule = anRule;
            _rootCauseName = AnalysisRule.RootCauseName;
            _rootCauseCategory = AnalysisRule.RootCauseCategory;

            // A positive stored time marks an existing root cause: 600 turns CreateRootCause on
            // and keeps 600, while 0 leaves it off and sets the 300-second default.
            if (AnalysisRule.RootCauseTimeValue > 0)
            {
                _createRootCause = true;
                _rootCauseTimeValue = AnalysisRule.RootCauseTimeValue;
            }
            else
            {
                _rootCauseTimeValue = 300; // 5 minutes
            }
            if(isRCDisabled)
                {                   
                    _isRCEnabled = false;                  
                }

            _isReadOnly = isReadOnly;
            _saveTriggerName = AnalysisRule.SaveTriggerName;
            _saveTriggerExpression = AnalysisRule.SaveTriggerExpression;
            _allTriggersNamed = AnalysisRule.TriggersExplicitlyNamed;
            // Builds the expression view model first, then the name view model; each setter
            // subscribes its selection handler.
            if (IsAttributeTraitSupported)
            {
                TriggerExpressionVariable = NewTriggerExpressionTraitVariableViewModelUnsafe;
                TriggerNameVariable = NewTriggerNameTraitVariableViewModelUnsafe;
            }
        }

        private static AFAttributeTrait TriggerNameTraitUnsafe
        {
            get
            {
                return AFAttributeTrait.AnalysisStartTriggerName;
            }
        }

        private static AFAttributeTrait TriggerExpressionTraitUnsafe
        {
            get
            {
                return AFAttributeTrait.AnalysisStartTriggerExpression;
            }
        }

        private static bool AttributeTraitSupportedByClientUnsafe 
        { 
            get 
            { 
                // A non-null AnalysisStartTriggerName trait is taken as client support.
                return (TriggerNameTraitUnsafe != null); 
            } 
        }

        /// <summary>
        /// Each read builds a new view model from the template's wrapped target attributes, the
        /// template, the trigger name trait and a new ANTraitVariableValidator.
        /// </summary>
        private ANVariableViewModel NewTriggerNameTraitVariableViewModelUnsafe
        {
            get
            {
                return new ANVariableViewModel(
                    ANVariableViewModelHelper.WrapTargetAttributes(AnalysisRule.EventFrameTemplate),
                    AnalysisRule.EventFrameTemplate,
                    TriggerNameTraitUnsafe,
                    new ANTraitVariableValidator());            
            }                
        }

        /// <summary>
        /// Same construction as the name view model, but with the trigger expression trait.
        /// </summary>
        private ANVariableViewModel NewTriggerExpressionTraitVariableViewModelUnsafe
        {
            get
            {
                return new ANVariableViewModel(
                    ANVariableViewModelHelper.WrapTargetAttributes(AnalysisRule.EventFrameTemplate),
                    AnalysisRule.EventFrameTemplate,
                    TriggerExpressionTraitUnsafe,
                    new ANTraitVariableValidator());
            }
        }

        /// <summary>
        /// Choosing an attribute when SaveTriggerName is false runs its setter, which sets the flag
        /// to true and rebuilds TriggerNameVariable, unsubscribing the sender. Then
        /// TriggerExpressionVariable is rebuilt. Clearing the attribute sets the flag to false,
        /// which also rebuilds the name view model.
        /// </summary>
        private void TriggerName_SelectedAttributeChanged(object sender, EventArgs e)
        {
            var triggerName = sender as ANVariableViewModel;
            if (triggerName == null) { return; }
            if ( null != triggerName.SelectedAttribute ) {
               SaveTriggerName = true;
               TriggerExpressionVariable = NewTriggerExpressionTraitVariableViewModelUnsafe;
            }
            else {
               SaveTriggerName = false;
                }
        }

        /// <summary>
        /// Mirror of the name handler: a chosen attribute sets SaveTriggerExpression to true and
        /// rebuilds TriggerNameVariable, while clearing it sets the flag to false. When the flag
        /// changes, its setter also rebuilds the expression view model.
        /// </summary>
        private void TriggerExpression_SelectedAttributeChanged(object sender, EventArgs e)
        {
            var triggerExpression = sender as ANVariableViewModel;
            if (triggerExpression == null) { return; }
            if ( null != triggerExpression.SelectedAttribute ) {
               SaveTriggerExpression = true;
               TriggerNameVariable = NewTriggerNameTraitVariableViewModelUnsafe;
            }
            else {
               SaveTriggerExpression = false;
                }
           
        }
      #endregion  

   }

}
