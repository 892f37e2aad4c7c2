/*
 * Wraps an AFAnalysisRule for display and works out from the rule whether it belongs to an
 * analysis or to an analysis template; time-rule reads and writes go to that owner. The
 * constructor registers this object as a weak listener for AF change events on the owner. Update
 * events whose ID matches the rule's ID raise AnalysisPropertyChanged, and so do configuration
 * changes in the rule editor. The rule editor and the time-rule editor are created on first read
 * and cached, and they are made read-only or disabled according to the owner's security and
 * check-out state. Event frame properties are read by reflection on the rule's run-time type.
 */
using NLog;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.WPF;
using System;
using System.Reflection;
using System.Windows;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// View model used to present an analysis in the UI
    /// </summary>
    public sealed class AnalysisViewModel : ViewModelBase, IAnalysisViewModel, IWeakEventListener
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private AFAnalysisRuleEditor _editor;
        private UIElement _timeRuleEditor;
        /// <summary>
        /// True when the rule's owner is a template. It decides which owner the editable check and
        /// the time-rule members use.
        /// </summary>
        private bool _isContextTemplate;

        public AnalysisViewModel(string name, AFAnalysisRule analysisRule)
        {
            Name = name;

            AnalysisRule = analysisRule;

            // With a null rule, nothing is subscribed and the view model stays in non-template
            // mode.
            if (AnalysisRule != null)
            {
                AFAnalysis findAnalysis = AnalysisRule.Analysis;

                AFAnalysisTemplate analysisTemplate = AnalysisRule.AnalysisTemplate;

                if (findAnalysis != null)
                {
                    _isContextTemplate = false;

                    WeakEventManagerForAFChanges.AddListener(findAnalysis, this);
                }

                // Checked after the analysis, so if both are set the template decides
                // _isContextTemplate, although both owners get listeners.
                if (analysisTemplate != null)
                {
                    _isContextTemplate = true;

                    WeakEventManagerForAFChanges.AddListener(analysisTemplate, this);
                }
            }
        }

        public event EventHandler AnalysisPropertyChanged;


        /// <summary>
        /// Null when there is no rule. ReceiveWeakEvent compares this value with the IDs in change
        /// events.
        /// </summary>
        public Guid? Id
        {
            get
            {
                if (AnalysisRule != null)
                {
                    return AnalysisRule.ID;
                }

                return null;
            }
        }
        public string Name { get; private set; }

        /// <summary>
        /// The owner counts as editable when it is not deleted, its security grants both read and
        /// write, and it is not checked out to another user. Missing security info counts as not
        /// writable, and missing check-out info counts as not checked out. AnalysisRule and the
        /// relevant owner must be non-null here.
        /// </summary>
        public bool IsAnalysisOrTemplateEditable
        {
            get
            {
                if (_isContextTemplate)
                {
                    var template = AnalysisRule.AnalysisTemplate;

                    if (template.IsDeleted)
                    {
                        return false;
                    }

                    var canWriteToTemplate = false;
                    if (template?.Security != null)
                    {
                        canWriteToTemplate = (template.Security.CanRead && template.Security.CanWrite);
                    }

                    // True only when check-out info exists and the owner is checked out to someone
                    // else.
                    var isTempateCheckedOut = template?.CheckOutInfo != null
                                              ? !template.CheckOutInfo.IsCheckedOutToMe
                                              : false;

                    // Also check if the Analysis Template is checked out to some other user.
                    return canWriteToTemplate && !isTempateCheckedOut;
                }

                var analysis = AnalysisRule.Analysis;

                if (analysis.IsDeleted)
                {
                    return false;
                }

                var canWriteToAnalysis = false;

                if (analysis?.Security != null)
                {
                    canWriteToAnalysis = (analysis.Security.CanRead && analysis.Security.CanWrite);
                }

                // Also check if the Analysis is checked out to some other user.
                var isAnalysisCheckedOut = analysis?.CheckOutInfo != null
                                           ? !analysis.CheckOutInfo.IsCheckedOutToMe
                                           : false;

                return canWriteToAnalysis && !isAnalysisCheckedOut;
            }
        }

        /// <summary>
        /// Null when the rule type has no bool HasEventFrameOutput property or when reading it
        /// throws.
        /// </summary>
        public bool? IsEventFrameOutput
        {
            get
            {
                try
                {
                    var property = HasEventFrameOutputProperty;

                    return (property != null) ? property.GetValue(AnalysisRule) as bool? : null;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds a new view model from the rule's EventFrameTemplate on each read. Returns null if
        /// the rule type lacks the property or anything throws.
        /// </summary>
        public EventFrameViewModel EventFrameTemplate
        {
            get
            {
                try
                {
                    if (EventFrameTemplateProperty == null)
                    {
                        return null;
                    }

                    return ViewModelFactory.CreateEventFrameTemplate(EventFrameTemplateProperty.GetValue(AnalysisRule) as AFElementTemplate);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Created once. The read-only flag is set only when the rule has an analysis, and it is
        /// turned on when that analysis comes from a template or is not editable. The
        /// configuration-changed handler saves the editor and notifies listeners, and EFOutputOnly
        /// is set through reflection only if the editor type has that property.
        /// </summary>
        public AFAnalysisRuleEditor AnalysisRuleEditor
        {
            get
            {
                if (_editor == null && AnalysisRule != null)
                {
                    _editor = AnalysisRule.GetEditor<AFAnalysisRuleEditor>();

                    if (_editor != null)
                    {
                        if (AnalysisRule.Analysis != null)
                        {
                            // Make the analysis rule editor in read-only mode if either the analysis is templated or is not editable
                            _editor.IsReadOnly = AnalysisRule.Analysis.HasTemplate || !IsAnalysisOrTemplateEditable;
                        }

                        // TFS 602148: AFAnalysisRule does not notify that it is saved (ID is changed) & there is no other way to
                        //             catch 'Apply Changes'
                        _editor.ConfigurationChanged += OnEditorConfigurationChanged;

                        // Do not show GSQC control in EFGen
                        _editor.GetType().GetProperty("EFOutputOnly")?.SetValue(_editor, true);
                    }
                }

                return _editor;
            }
        }

        /// <summary>
        /// Cached until TimeRulePlugIn changes. It is enabled only when the owner was editable at
        /// the time the editor was created.
        /// </summary>
        public UIElement TimeRuleEditor
        {
            get
            {
                if (_timeRuleEditor == null && TimeRule != null)
                {
                    _timeRuleEditor = TimeRule.GetEditor<UIElement>();

                    if (_timeRuleEditor != null)
                    {
                        _timeRuleEditor.IsEnabled = IsAnalysisOrTemplateEditable;
                    }
                }

                return _timeRuleEditor;
            }
        }

        public AFAnalysisRule AnalysisRule { get; private set; }

        /// <summary>
        /// Time rule (template or non-template) to display in the time rule editor
        /// </summary>
        public AFTimeRule TimeRule
        {
            // Follows _isContextTemplate. Returns null when the rule or the relevant owner is
            // missing.
            get
            {
                if (_isContextTemplate)
                {
                    if (AnalysisRule != null && AnalysisRule.AnalysisTemplate != null)
                    {
                        return AnalysisRule.AnalysisTemplate.TimeRule;
                    }
                }
                else
                {
                    if (AnalysisRule != null && AnalysisRule.Analysis != null)
                    {
                        return AnalysisRule.Analysis.TimeRule;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Time rule plugin (template or non-template version, as appropriate)
        /// </summary>
        public AFPlugIn TimeRulePlugIn
        {
            get
            {
                if (_isContextTemplate)
                {
                    if (AnalysisRule != null && AnalysisRule.AnalysisTemplate != null)
                    {
                        return AnalysisRule.AnalysisTemplate.TimeRulePlugIn;
                    }
                }
                else
                {
                    if (AnalysisRule != null && AnalysisRule.Analysis != null)
                    {
                        return AnalysisRule.Analysis.TimeRulePlugIn;
                    }
                }
                return null;
            }
            // Writes only when the value actually changes, to the template or the analysis chosen
            // by _isContextTemplate. The cached editor is dropped so that the next TimeRuleEditor
            // read builds one for the new plug-in.
            set
            {
                if (TimeRulePlugIn != value)
                {
                    if (_isContextTemplate)
                    {
                        if (AnalysisRule != null && AnalysisRule.AnalysisTemplate != null)
                        {
                            AnalysisRule.AnalysisTemplate.TimeRulePlugIn = value;
                        }
                    }
                    else
                    {
                        if (AnalysisRule != null && AnalysisRule.Analysis != null)
                        {
                            AnalysisRule.Analysis.TimeRulePlugIn = value;
                        }
                    }

                    // to refresh ui
                    _timeRuleEditor = null;
                    // Both notifications are raised so that bindings re-read the time rule and
                    // rebuild its editor.
                    OnPropertyChanged(nameof(TimeRule));
                    OnPropertyChanged(nameof(TimeRuleEditor));
                }
            }
        }

        /// <summary>
        /// GetProperty with a return type matches only a property of that type; otherwise it
        /// returns null and callers treat the property as absent.
        /// </summary>
        private PropertyInfo EventFrameTemplateProperty
        {
            get
            {
                if (AnalysisRule == null)
                    return null;

                return AnalysisRule.GetType().GetProperty("EventFrameTemplate", typeof(AFElementTemplate));
            }
        }

        private PropertyInfo HasEventFrameOutputProperty
        {
            get
            {
                if (AnalysisRule == null)
                    return null;

                return AnalysisRule.GetType().GetProperty("HasEventFrameOutput", typeof(bool));
            }
        }

        /// <summary>
        /// Handles AF Change events
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Only Update actions for this rule's ID raise AnalysisPropertyChanged. The method
            // returns true for every event.
            var changeEventArgs = e as AFChangedEventArgs;

            if (changeEventArgs != null)
            {
                if (changeEventArgs.Action == AFChangeAction.Update)
                {
                    if (changeEventArgs.ID == Id)
                    {
                        OnAnalysisPropertyChanged();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Saves the editor's configuration into the rule before notifying, so listeners that
        /// re-read values such as EventFrameTemplate see the new ones.
        /// </summary>
        private void OnEditorConfigurationChanged(object sender, EventArgs e)
        {
            _editor.Save();
            OnAnalysisPropertyChanged();
        }

        private void OnAnalysisPropertyChanged()
        {
            AnalysisPropertyChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
