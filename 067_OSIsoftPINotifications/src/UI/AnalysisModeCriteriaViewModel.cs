/*
 * Backs the analysis-selection part of a criteria editor by holding the analyses shown in the UI,
 * the current selection and an optional NewAnalysisViewModel that is used while the user creates
 * an analysis. Selecting an analysis copies its event frame template into
 * SelectedEventFrameTemplate and subscribes to the analysis's change event, so later edits refresh
 * that template. Opening the new-analysis form clears the selection and expands the editor, and
 * adding the analysis selects it. TokenAnalysisName follows the selected analysis's name and is
 * checked by a validation rule, so a stored name that matches no selection shows an error. Whether
 * the required plug-ins are installed is worked out from PSEContext.PISystem on first read and
 * cached.
 */
using NLog;
using OSIsoft.AF;
using OSIsoft.PINotifications.Internal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    public class AnalysisModeCriteriaViewModel : AttributesCriteriaViewModelBase
    {
        private static readonly Logger          _Logger                       = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Plug-in IDs that must all be registered for AreRequiredAnalysisPluginsInstalled to
        /// report true; any one missing makes the check fail.
        /// </summary>
        private static readonly Guid[]          RequiredAnalysisPlugins       = new Guid[] { AnalysisRuleIDs.EventFrame, AnalysisRuleIDs.AnalysisSQC };

        private IAnalysisViewModel           _selectedAnalysis;
        private bool                         _isAnalysesDropDownOpen;
        private bool                         _isEditorExpanded;
        /// <summary>
        /// Null means not yet checked. The getter fills it on first read, and the setter can
        /// override the value or reset it to null.
        /// </summary>
        private bool?                        _areRequiredAnalysisPluginsInstalled;
        private NewAnalysisViewModel         _newAnalysisViewModel;
        private string                       _tokenAnalysisName;
        /// <summary>
        /// Starts as an empty collection, not null. AddAnalysisCommand replaces the whole instance
        /// after each add, so bindings have to follow the Analyses property rather than this first
        /// instance.
        /// </summary>
        private ObservableCollection<IAnalysisViewModel>                   _analyses = new ObservableCollection<IAnalysisViewModel>();

        public AnalysisModeCriteriaViewModel()
            : base()
        {
            // Fails when TokenAnalysisName differs from the selected analysis's name, including
            // when nothing is selected but a token is set; if both are null the rule passes. The
            // message differs for templates, and the token is reported as the offending value.
            AddValidationRule(nameof(SelectedAnalysis), () =>
            {
                ValidationResultAndError result = new ValidationResultAndError();

                if (SelectedAnalysis?.Name != TokenAnalysisName)
                {
                    result.IsValid = false;

                    if (IsTemplate)
                    {
                        result.Error = string.Format(
                                        LocalizedResources.E_SelectedAnalysisTemplateDoesNotExist,
                                        TokenAnalysisName);
                    }
                    else
                    {
                        result.Error = string.Format(
                                        LocalizedResources.E_SelectedAnalysisDoesNotExist,
                                        TokenAnalysisName);
                    }

                    result.Value = TokenAnalysisName;
                }
                return result;
            });

            // Registers IsEditorExpanded with the base class's list for ignoring attribute search
            // value updates.
            AddToListIgnoringAttributeSearchValuesUpdate(nameof(IsEditorExpanded));
        }

        /// <summary>
        /// Set by SelectedAnalysis to the selected name, or to null when the selection is cleared.
        /// Because it can also be set on its own, the validation rule can catch a name that has no
        /// matching selection.
        /// </summary>
        public string TokenAnalysisName
        {
            get
            {
                return _tokenAnalysisName;
            }
            set
            {
                SetAndRaise(ref _tokenAnalysisName, value, nameof(TokenAnalysisName));
            }
        }

        /// <summary>
        /// UI Uses this property to track if the dropdown is currently open or not
        /// So that we can reset the selected attribute if the user closes the dropdown through keyboard or mouse
        /// </summary>
        public bool IsAnalysesDropDownOpen
        {
            get
            {
                return _isAnalysesDropDownOpen;
            }
            set
            {
                SetAndRaise(ref _isAnalysesDropDownOpen, value, nameof(IsAnalysesDropDownOpen));
            }
        }

        public bool IsEditorExpanded
        {
            get
            {
                return _isEditorExpanded;
            }
            set
            {
                SetAndRaise(ref _isEditorExpanded, value, nameof(IsEditorExpanded));
            }
        }

        public NewAnalysisViewModel NewAnalysisViewModel
        {
            get { return _newAnalysisViewModel; }
            set { SetAndRaise(ref _newAnalysisViewModel, value, nameof(NewAnalysisViewModel)); }
        }

        public ICommand AddAnalysisCommand
        {
            get
            {
                // Does nothing when PSEContext is null. Otherwise it creates the analysis on the
                // target, closes the form, rebuilds Analyses sorted by name and selects the new
                // entry. param must be the form's non-null view model.
                return new DelegateCommand<NewAnalysisViewModel>(param =>
                {
                    if (PSEContext != null)
                    {
                        IAnalysisViewModel newAnalysis = PSEContext.Target.CreateAnalysis(
                            param.Name, param.PluginId, param.Description);

                        NewAnalysisViewModel = null;

                        Analyses.Add(newAnalysis);

                        // Assigns a new sorted collection instead of sorting in place, which
                        // raises a change notification for Analyses. For example, adding B to [A,
                        // C] produces a new [A, B, C].
                        Analyses = new ObservableCollection<IAnalysisViewModel>(Analyses.OrderBy(a => a.Name));

                        // Done last so that the new analysis's change event gets hooked and its
                        // template copied; the non-null selection also sets NewAnalysisViewModel
                        // to null again.
                        SelectedAnalysis = newAnalysis;
                    }
                });
            }
        }

        public ICommand CancelAddAnalysisCommand
        {
            get
            {
                // Drops the form and clears the selection, which also sets TokenAnalysisName to
                // null.
                return new DelegateCommand(_ =>
                {
                    NewAnalysisViewModel = null;
                    SelectedAnalysis = null;
                });
            }
        }

        public ICommand ShowNewAnalysisViewCommand
        {
            get
            {
                return new DelegateCommand<string>(_ =>
                {
                    // The name comes from PSEContext.Target's existing analyses, so PSEContext
                    // must be non-null here.
                    string newAnalysisName =
                        GetNextAnalysisName();

                    NewAnalysisViewModel = new NewAnalysisViewModel()
                    {
                        Name = newAnalysisName,
                        Type = AnalysisType.EventFrameGeneration
                    };
                    // Clearing the selection leaves the new form in place because only a non-null
                    // selection resets NewAnalysisViewModel. The dropdown is then closed and the
                    // editor expanded to show the form.
                    SelectedAnalysis = null;
                    IsAnalysesDropDownOpen = false;
                    IsEditorExpanded = true;
                });
            }
        }

        /// <summary>
        /// List of all analyses displayed in the UI
        /// </summary>
        public ObservableCollection<IAnalysisViewModel> Analyses
        {
            get { return _analyses; }
            set { SetAndRaise(ref _analyses, value, nameof(Analyses)); }
        }

        public IReadOnlyCollection<AFPlugInViewModel> SupportedTimeRulePlugIns { get; set; }

        public ICommand ChangeTimeRuleCommand
        {
            get
            {
                // Hands the chosen plug-in to the selected analysis; a parameter that is not an
                // AFPlugIn becomes null. The can-execute check allows this only when an analysis
                // is selected and editable.
                return new DelegateCommand(plugIn =>
                {
                    _Logger.Info("Setting time rule to {0}", plugIn);
                    SelectedAnalysis.TimeRulePlugIn = plugIn as AFPlugIn;
                }, _ =>
                {
                    return SelectedAnalysis != null && SelectedAnalysis.IsAnalysisOrTemplateEditable;
                });
            }
        }

        public IAnalysisViewModel SelectedAnalysis
        {
            get
            {
                return _selectedAnalysis;
            }
            set
            {
                // Keeps the previous value so its handler can be detached. Otherwise the old
                // analysis would keep pushing its template into this view model.
                var oldSelectedAnalysis = _selectedAnalysis;

                // Assigning the same instance does nothing, so no handler is attached twice and no
                // notification is raised.
                if (_selectedAnalysis != value)
                {
                    _selectedAnalysis = value;

                    // Remove the old property changed event handler
                    if (oldSelectedAnalysis != null)
                    {
                        oldSelectedAnalysis.AnalysisPropertyChanged -= OnAnalysisPropertyChanged;
                    }

                    if (_selectedAnalysis != null)
                    {
                        // Only a non-null selection updates the template, so clearing the
                        // selection leaves SelectedEventFrameTemplate at the previous analysis's
                        // template.
                        SelectedEventFrameTemplate = _selectedAnalysis.EventFrameTemplate;

                        _selectedAnalysis.AnalysisPropertyChanged += OnAnalysisPropertyChanged;

                        NewAnalysisViewModel = null;
                    }

                    // Keeps the token in step with the selection, so the validation rule passes
                    // straight after a normal selection.
                    TokenAnalysisName = _selectedAnalysis?.Name;

                    // Raised last, after the token, the template and the handlers have all been
                    // updated.
                    OnPropertyChanged(nameof(SelectedAnalysis));
                }
            }
        }

        public string AnalysisLabel { get; set; }

        /// <summary>
        /// Null when the plug-ins are present, so no tooltip is shown. Reading this property may
        /// trigger the plug-in check.
        /// </summary>
        public string AnalysisNotInstalledToolTip
        {
            get
            {
                if (!AreRequiredAnalysisPluginsInstalled)
                {
                    return LocalizedResources.N_AnalysisIsNotInstalled;
                }

                return null;
            }
        }

        /// <summary>
        /// The first read runs CheckIfRequiredAnalysisPluginsInstalled and caches the result, and
        /// later reads reuse it. Setting null forces a fresh check on the next read.
        /// </summary>
        public bool AreRequiredAnalysisPluginsInstalled
        {
            get
            {
                if (_areRequiredAnalysisPluginsInstalled == null)
                {
                    _areRequiredAnalysisPluginsInstalled = CheckIfRequiredAnalysisPluginsInstalled();
                }

                return (_areRequiredAnalysisPluginsInstalled == true);
            }

            set
            {
                _areRequiredAnalysisPluginsInstalled = value;
            }
        }

        /// <summary>
        /// Chooses the base label (template or non-template) and appends one more than the highest
        /// integer suffix found among the target's analyses that start with that label. For
        /// example, with base label L and existing L1, L3 and LX, the suffixes 1, 3 and X give a
        /// maximum of 3, so the result is L4. With no matches the result is L1. A name equal to L
        /// has an empty suffix, which does not parse and is skipped.
        /// </summary>
        internal string GetNextAnalysisName()
        {
            string newAnalysisNameWithoutIndex = LocalizedResources.N_Analysis;

            if (PSEContext.Target.IsTemplate)
            {
                newAnalysisNameWithoutIndex = LocalizedResources.N_AnalysisTemplate;
            }

            // This query is deferred and is only evaluated by the loop below.
            IEnumerable<string> analysisNamesMatchingPattern =
                PSEContext.Target.Analyses.Where(a => a.Name.StartsWith(newAnalysisNameWithoutIndex)).
                    Select(a => a.Name.Substring(newAnalysisNameWithoutIndex.Length));

            int maxIndexNumber = 0;

            foreach (var analysisNameMatchingPattern in analysisNamesMatchingPattern)
            {
                int analysisIndex;
                if (int.TryParse(analysisNameMatchingPattern, out analysisIndex)
                    && analysisIndex > maxIndexNumber)
                {
                    maxIndexNumber = analysisIndex;
                }
            }

            newAnalysisNameWithoutIndex = string.Concat(newAnalysisNameWithoutIndex, ++maxIndexNumber);

            return newAnalysisNameWithoutIndex;
        }

        /// <summary>
        /// Runs on each change the subscribed analysis reports and re-reads its template. It relies
        /// on _selectedAnalysis being non-null, which holds because the handler is attached only to
        /// a non-null selection and detached when the selection changes.
        /// </summary>
        private void OnAnalysisPropertyChanged(object sender, EventArgs e)
        {
            // Setting any properties on that analysis fires the property changed event, use that event to broadcast
            // changes to that property to the UI.
            SelectedEventFrameTemplate = _selectedAnalysis.EventFrameTemplate;
        }

        /// <summary>
        /// A null plug-in collection counts as not installed, and the first missing ID returns
        /// false straight away. Any exception is logged as a warning and also treated as not
        /// installed, so the UI shows the not-installed tooltip instead of failing.
        /// </summary>
        private bool CheckIfRequiredAnalysisPluginsInstalled()
        {
            bool result;

            try
            {
                AFPlugIns plugIns = PSEContext.PISystem.AnalysisRulePlugIns;

                if (plugIns == null)
                {
                    result = false;
                }
                else
                {
                    foreach (Guid guid in RequiredAnalysisPlugins)
                    {
                        if (plugIns[guid] == null)
                        {
                            return false;
                        }
                    }

                    result = true;
                }
            }
            catch (Exception ex)
            {
                _Logger.Warn(ex, "Exceptions during check if required analysis plugins installed.");
                result = false;
            }

            return result;
        }
    }
}
