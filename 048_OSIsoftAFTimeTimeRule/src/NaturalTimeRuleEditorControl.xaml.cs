/*
 * Lets the user pick which inputs of an analysis trigger a natural time rule, and writes that
 * choice back to the rule. When the DataContext becomes a Natural rule, the control subscribes to
 * change events on the rule and on its analysis or template, and resolves a Target. It then reads
 * candidate input paths from the analysis rule configuration into Inputs and selects triggers from
 * the rule. Edits to TriggeringInputs flow back through SaveConfigString to
 * SetTriggeringInputPaths, except while a refresh holds _suppressConfigurationChanges. Candidates
 * sharing one attribute collapse into a single row and are expanded back to all their paths on
 * save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time.TimeRule;
using OSIsoft.AN;

namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// Interaction logic for NaturalTimeRuleEditorControl.xaml
    /// </summary>
    internal partial class NaturalTimeRuleEditorControl : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// Registered read-only, so only this class can set the value, through the key; bindings
        /// outside the control read the public DependencyProperty.
        /// </summary>
        private static readonly DependencyPropertyKey TriggeringInputsStringPropertyKey = DependencyProperty.RegisterReadOnly(
            "TriggeringInputsString", typeof(string), typeof(NaturalTimeRuleEditorControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Set by RefreshTriggeringInputsString, and true whenever any selected trigger lacks Good
        /// status.
        /// </summary>
        private static readonly DependencyPropertyKey HasWarningsPropertyKey = DependencyProperty.RegisterReadOnly(
            "HasWarnings", typeof(bool), typeof(NaturalTimeRuleEditorControl), new PropertyMetadata(false));

        /// <summary>
        /// The TriggeringInputsString Dependency Property.
        /// </summary>
        public static readonly DependencyProperty TriggeringInputsStringProperty = TriggeringInputsStringPropertyKey.DependencyProperty;

        /// <summary>
        /// The HasWarnings Dependency Property.
        /// </summary>
        public static readonly DependencyProperty HasWarningsProperty = HasWarningsPropertyKey.DependencyProperty;

        #endregion

        /// <summary>
        /// True while the control itself rebuilds _triggeringInputs. SaveConfigString then returns
        /// early, and the collection handler keeps _sessionTriggeredOnAnyInput, so half-built
        /// selections are never written to the rule.
        /// </summary>
        private bool _suppressConfigurationChanges;
        /// <summary>
        /// Set by the rule's NaturalChangedEvent. The next RefreshInputs then reloads triggers from
        /// the rule as if asked to, and clears the flag again.
        /// </summary>
        private bool _forceFullRefresh;

        // If this is true, the user has selected the time rule to be triggered on any input and we should always use "any input"
        private bool _sessionTriggeredOnAnyInput;

        /// <summary>
        /// Holds the same InputPathData instances as _inputs, because selections are added from
        /// _inputs or appended to it by SynchronizeInputsAndTriggers.
        /// </summary>
        private readonly ObservableCollection<InputPathData> _triggeringInputs = new ObservableCollection<InputPathData>();
        /// <summary>
        /// One row per attribute plus one per attribute-less path, sorted by display name, with
        /// unknown leftover triggers appended after the sorted rows.
        /// </summary>
        private readonly ObservableCollection<InputPathData> _inputs = new ObservableCollection<InputPathData>();

        // The key is the attribute that the path belongs to. This is used to validate that all paths under the attribute can be saved at the same time
        private readonly Dictionary<IAFAttribute, List<InputPathData>> _sameAttributePaths = new Dictionary<IAFAttribute, List<InputPathData>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="NaturalTimeRuleEditorControl"/> class.
        /// </summary>
        public NaturalTimeRuleEditorControl()
        {
            InitializeComponent();
            // Loading happens here rather than in the constructor, because the rule and target are
            // only known once the DataContext is set.
            DataContextChanged += NaturalTimeRuleEditorControl_DataContextChanged;
            _triggeringInputs.CollectionChanged += TriggeringInputs_CollectionChanged;
        }

        /// <summary>
        /// Gets the triggering inputs.
        /// </summary>
        public IList TriggeringInputs => _triggeringInputs;

        /// <summary>
        /// Gets the inputs which can be used for triggering.
        /// This list will contain only the valid triggers.
        /// </summary>
        public IList Inputs => _inputs;

        /// <summary>
        /// The target for this time rule.
        /// This will be used by the source of the wizard to query the analysis configuration and populate the triggers.
        /// </summary>
        /// <remarks>
        /// The target may not be present until after the DataContext has been set. This is not a dependency property, 
        /// so the source of the wizard should be refreshing manually after setting the target.
        /// </remarks>
        public AFObject Target { get; set; }

        /// <summary>
        /// Indicates the configured triggering inputs
        /// or "All triggers" if the seqence is implicitly triggered on any input
        /// or "No triggers" if there inputs cannot be resolved.
        /// </summary>
        public string TriggeringInputsString => (string)GetValue(TriggeringInputsStringProperty);

        /// <summary>
        /// True when the selected set equals the Good-status inputs under AttributePairComparer,
        /// meaning the symmetric difference is empty. For example, with inputs A and B Good and C
        /// Bad, triggers {A, B} give true, while {A} leaves B in the second difference and gives
        /// false. It is also true when there are no Good inputs and no triggers.
        /// </summary>
        private bool IsImplicitlyTriggeredOnAnyInput
        {
            get
            {
                var validInputs = _inputs.Where(i => i.IsEnabledForSelection);

                // Except uses the comparer, so a trigger and a candidate that are different
                // instances of the same attribute count as one item.
                var conditionalEquals = _triggeringInputs.Except(validInputs, AttributePairComparer.Instance);
                var conditionalNotEquals = validInputs.Except(_triggeringInputs, AttributePairComparer.Instance);

                return !conditionalEquals.Concat(conditionalNotEquals).Any();
            }
        }

        /// <summary>
        /// Reloads the candidate inputs from the target
        /// </summary>
        public void Refresh()
        {
            // Calls RefreshInputs without reloading, so the current selection is kept and
            // reconciled with the new candidates.
            RefreshInputs();
        }

        /// <summary>
        /// Prefers the rule's analysis over its template. It returns null for a null rule, for a
        /// missing analysis rule, or when GetConfiguration throws NotSupportedException; any other
        /// exception propagates to the caller.
        /// </summary>
        private static AFAnalysisRuleConfiguration GetAnalysisRuleConfiguration(AFTimeRule timeRule, AFObject target)
        {

            if (timeRule == null)
            {
                return null;
            }

            AFAnalysisRule analysisRule;
            if (timeRule.Analysis != null)
            {
                analysisRule = timeRule.Analysis.AnalysisRule;
            }
            else if (timeRule.AnalysisTemplate != null)
            {
                analysisRule = timeRule.AnalysisTemplate.AnalysisRule;
            }
            else
            {
                analysisRule = null;
            }

            if (analysisRule == null)
            {
                return null;
            }

            try
            {
                return analysisRule.GetConfiguration(target);
            }
            catch (NotSupportedException)
            {
                // The configuration can't return an analysis rule configuration unless the rule can create one for this target
                return null;
            }
        }

        private void NaturalTimeRuleEditorControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Detaches from the previous rule, so its analysis, template or rule events no longer
            // refresh this control. The analysis-then-template choice mirrors the one used when
            // subscribing.
            if (e.OldValue is Natural oldNaturalTimeRule)
            {
                if (oldNaturalTimeRule.Analysis != null)
                {
                    oldNaturalTimeRule.Analysis.Changed -= AnalysisOrTemplate_Changed;
                }
                else if (oldNaturalTimeRule.AnalysisTemplate != null)
                {
                    oldNaturalTimeRule.AnalysisTemplate.Changed -= AnalysisOrTemplate_Changed;
                }

                oldNaturalTimeRule.NaturalChangedEvent -= NaturalTimeRule_Changed;
            }

            // Target comes from EffectiveTarget when the rule has one, and otherwise from the
            // target of the analysis or template. A Natural rule with neither leaves Target null.
            if (e.NewValue is Natural newNaturalTimeRule)
            {
                if (newNaturalTimeRule.Analysis != null)
                {
                    newNaturalTimeRule.Analysis.Changed += AnalysisOrTemplate_Changed;
                    if (newNaturalTimeRule.EffectiveTarget != null)
                    {
                        Target = newNaturalTimeRule.EffectiveTarget;
                    }
                    else
                    {
                        Target = newNaturalTimeRule.Analysis.Target as AFObject;
                    }
                }
                else if (newNaturalTimeRule.AnalysisTemplate != null)
                {
                    newNaturalTimeRule.AnalysisTemplate.Changed += AnalysisOrTemplate_Changed;
                    if (newNaturalTimeRule.EffectiveTarget != null)
                    {
                        Target = newNaturalTimeRule.EffectiveTarget;
                    }
                    else
                    {
                        Target = newNaturalTimeRule.AnalysisTemplate.Target;
                    }
                }
                else
                {
                    Target = null;
                }

                newNaturalTimeRule.NaturalChangedEvent += NaturalTimeRule_Changed;
            }
            else
            {
                Target = null;
            }

            // Runs even when the new DataContext is not a Natural rule. In that case no
            // configuration is found, the triggers are cleared and the control is disabled.
            Load();
        }

        /// <summary>
        /// Raised once for every Add, Remove and Clear. Only an unsuppressed change, made by the
        /// user, can drop the session's any-input choice. The save at the end is ignored during
        /// suppression.
        /// </summary>
        private void TriggeringInputs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!_suppressConfigurationChanges && _sessionTriggeredOnAnyInput && !IsImplicitlyTriggeredOnAnyInput)
            {
                // The user has deselected an input, so the sequence can no longer be triggered on any input.
                _sessionTriggeredOnAnyInput = false;
            }

            RefreshTriggeringInputsString();
            SaveConfigString();
        }

        private void RefreshTriggeringInputsString()
        {
            // "Any input" needs both an exact match with the valid inputs and the session flag.
            // Otherwise zero triggers show the no-trigger text, and anything else shows the
            // display names joined, for example "Flow, Temperature".
            if (IsImplicitlyTriggeredOnAnyInput && _sessionTriggeredOnAnyInput)
            {
                SetValue(TriggeringInputsStringPropertyKey, global::OSIsoft.AF.Time.TimeRule.Resources.AnyInput);
            }
            else if (_triggeringInputs.Count == 0)
            {
                SetValue(TriggeringInputsStringPropertyKey, global::OSIsoft.AF.Time.TimeRule.Resources.NoTriggerSelected);
            }
            else
            {
                SetValue(TriggeringInputsStringPropertyKey, string.Join(", ", _triggeringInputs.Select(i => i.DisplayName)));
            }

            if (_triggeringInputs.Any(i => !i.IsEnabledForSelection))
            {
                SetValue(HasWarningsPropertyKey, true);
            }
            else
            {
                SetValue(HasWarningsPropertyKey, false);
            }
        }

        [SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
        private void RefreshInputs(bool reloadTriggersFromConfiguration = false)
        {
            // Captured before _inputs is cleared, because afterwards the comparison would run
            // against an empty candidate list.
            var skipSynchronization = IsImplicitlyTriggeredOnAnyInput;

            _inputs.Clear();

            // Try to refresh the available candidates from the target
            var naturalTimeRule = DataContext as Natural;
            // Groups candidate paths by attribute and drops case-insensitive duplicates within a
            // group. For example, for one attribute the paths "a|b", "A|B" and "a|c" keep "a|b"
            // and "a|c".
            var pathsMappedByAttribute = new Dictionary<IAFAttribute, HashSet<InputPathData>>();
            _sameAttributePaths.Clear();

            try
            {
                // Set inside the try so the finally block resets it even if reading candidates
                // throws.
                _suppressConfigurationChanges = true;
                var configuration = GetAnalysisRuleConfiguration(naturalTimeRule, Target);
                if (configuration != null)
                {
                    var tempInput = new List<InputPathData>();

                    foreach (var candidateInputObj in Natural.GetCandidateInputPaths(configuration))
                    {
                        if (candidateInputObj.Attribute != null)
                        {
                            var candidatepathData = new InputPathData(candidateInputObj.Path, candidateInputObj.DisplayName, candidateInputObj.TriggerQuality, candidateInputObj.Attribute);
                            // If the attribute causing key already exists, we add the path if it is a different path
                            if (!pathsMappedByAttribute.TryGetValue(candidateInputObj.Attribute, out var paths))
                            {
                                pathsMappedByAttribute[candidateInputObj.Attribute] = new HashSet<InputPathData>(new[] { candidatepathData });
                            }
                            else if (!paths.Any(existingCandidateInp => existingCandidateInp.Path.Equals(candidateInputObj.Path, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                pathsMappedByAttribute[candidateInputObj.Attribute].Add(candidatepathData);
                            }
                        }
                        else
                        {
                            // Candidates with no attribute each become their own row, with no
                            // duplicate check.
                            tempInput.Add(new InputPathData(candidateInputObj.Path, candidateInputObj.DisplayName, candidateInputObj.TriggerQuality, candidateInputObj.Attribute));
                        }
                    }

                    PopulateAnalysisInputsForTriggering(pathsMappedByAttribute, tempInput);


                    // A non-null configuration implies the rule cast above was not null, so
                    // naturalTimeRule is safe to use here. On a reload, triggers become the Good
                    // inputs whose path the rule lists, or all Good inputs if the rule triggers on
                    // any input. Otherwise an earlier any-input choice reselects every valid
                    // input, including new ones, and any other selection is kept and reconciled.
                    if (reloadTriggersFromConfiguration || _forceFullRefresh)
                    {
                        // This lazy query reads _inputs, not _triggeringInputs, so clearing the
                        // triggers before enumerating it does not change its result.
                        var triggeringInputs = _inputs.Where(pair => pair.IsEnabledForSelection
                                                                && (naturalTimeRule.IsTriggeredOnAnyInput || naturalTimeRule.TriggeringPaths.Contains(pair.Path)));

                        // Treat this as valid if it's enabled for selection, otherwise treat it as an invalid input to skip it
                        // This will result in the input being marked with an exclamation mark and will be removed when the time rule is saved
                        _triggeringInputs.Clear();
                        foreach (var pair in triggeringInputs)
                        {
                            _triggeringInputs.Add(pair);
                        }

                        // Rebuilds the session flag from the loaded selection, so a rule saved as
                        // any-input shows "any input" again.
                        _sessionTriggeredOnAnyInput = IsImplicitlyTriggeredOnAnyInput;
                    }
                    else if (skipSynchronization && _sessionTriggeredOnAnyInput)
                    {
                        SelectAllValidTriggers();
                    }
                    else
                    {
                        SynchronizeInputsAndTriggers();
                    }
                }
                else
                {
                    // With no configuration, _inputs is already empty, so the control is disabled
                    // below.
                    _triggeringInputs.Clear();
                }
            }
            finally
            {
                _suppressConfigurationChanges = false;
            }

            RefreshTriggeringInputsString();

            // If triggers were loaded from the config string there is no reason to re-save it back to the same config string.
            if (!reloadTriggersFromConfiguration)
            {
                // On a reload the triggers were just read from the rule, so writing them back
                // would only repeat the same values.
                SaveConfigString();
            }

            // The control is editable only when there is at least one candidate row.
            IsEnabled = _inputs.Count != 0;

            _forceFullRefresh = false;
        }

        /// <summary>
        /// The first path of each attribute group becomes the visible row. Every path of the group
        /// is stored under that attribute in _sameAttributePaths, so that GetAllTriggeringInputs
        /// can save them all together.
        /// </summary>
        private void PopulateAnalysisInputsForTriggering(Dictionary<IAFAttribute, HashSet<InputPathData>> mappedPaths, List<InputPathData> tempInput)
        {
            // Populate the analysis candidate input paths which can be used for triggering based on the natural rule
            foreach (var keyAttribute in mappedPaths)
            {
                var first = true;
                IAFAttribute attribute = null;
                foreach (var attributePath in keyAttribute.Value)
                {
                    if (first)
                    {
                        tempInput.Add(attributePath);
                        attribute = attributePath.AttributeObject;
                        _sameAttributePaths[attribute] = new List<InputPathData>(new[] { attributePath });
                        first = false;
                    }
                    else
                    {
                        _sameAttributePaths[attribute].Add(attributePath);
                    }
                }
            }

            // Sorted case-insensitively by display name, so attribute rows and attribute-less rows
            // are mixed in a single order.
            foreach (var attributePath in tempInput.OrderBy(attributePath => attributePath.DisplayName, StringComparer.InvariantCultureIgnoreCase))
            {
                _inputs.Add(attributePath);
            }
        }

        private void Load()
        {
            // Load the control based on the rule
            RefreshInputs(true);
        }

        /// <summary>
        /// When the selection covers every valid input, this passes null instead of a path list.
        /// That depends on the match alone, not the session flag, so ticking each valid input by
        /// hand also saves null. It does nothing when the DataContext is not a Natural rule.
        /// </summary>
        private void SaveConfigString()
        {
            if (_suppressConfigurationChanges)
            {
                // Ignore configuration changes while we're refreshing the inputs
                return;
            }

            if (DataContext is Natural naturalTimeRule)
            {
                IEnumerable<string> _allTiggeringInputPaths = IsImplicitlyTriggeredOnAnyInput ? null : GetAllTriggeringInputs();
                naturalTimeRule.SetTriggeringInputPaths(_allTiggeringInputPaths);
            }
        }

        /// <summary>
        /// Expands selected rows into stored paths. For example, a row for an attribute whose group
        /// holds "a|b" and "a|c" yields both paths, and an attribute-less row yields its own path.
        /// A row whose attribute is missing from _sameAttributePaths, such as an unknown leftover
        /// trigger, yields nothing.
        /// </summary>
        private List<string> GetAllTriggeringInputs()
        {
            var triggering = new List<string>();
            foreach (var triggeringInput in _triggeringInputs)
            {
                if (triggeringInput is null)
                {
                    continue;
                }

                if (triggeringInput.AttributeObject is null)
                {
                    triggering.Add(triggeringInput.Path);
                    continue;
                }

                if (!_sameAttributePaths.TryGetValue(triggeringInput.AttributeObject, out var sameAttributePaths))
                {
                    continue;
                }

                // Iterates over the same attribute tied to the candidate input path.
                foreach (var inputPathData in sameAttributePaths)
                {
                    triggering.Add(inputPathData.Path);
                }
            }

            return triggering;
        }

        private void AnalysisOrTemplate_Changed(object sender, AFChangedEventArgs e)
        {
            // An attribute mapping change only re-reads the candidates and keeps the current
            // selection.
            if (e.Identity == AFIdentity.AttributeMapping)
            {
                Refresh();
                return;
            }

            // After a check action that leaves the sender without checkout info, the selection is
            // reloaded from the rule and is not saved back.
            if (e.Action == AFChangeAction.Check)
            {
                if ((sender as IAFTransactable)?.CheckOutInfo == null)
                {
                    RefreshInputs(true);
                }
            }
        }

        /// <summary>
        /// Only marks that a full reload is needed; the reload itself waits for the next
        /// RefreshInputs.
        /// </summary>
        private void NaturalTimeRule_Changed(object sender, EventArgs e)
        {
            _forceFullRefresh = true;
        }

        /// <summary>
        /// The flag is set first, and suppression is held while the list is rebuilt. Without
        /// suppression, each single-item change would be saved, and the partial selections would
        /// clear the flag. The label is then refreshed and the rule saved once, with null paths.
        /// </summary>
        private void SelectAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _suppressConfigurationChanges = true;
                _sessionTriggeredOnAnyInput = true;
                SelectAllValidTriggers();
            }
            finally
            {
                _suppressConfigurationChanges = false;
            }

            RefreshTriggeringInputsString();
            SaveConfigString();
        }

        private void SynchronizeInputsAndTriggers()
        {
            // Move all inputs which are not in the candidate list to the top of the candidate list with a warning
            foreach (var pair in _triggeringInputs.Where(i => !_inputs.Contains(i, AttributePairComparer.Instance)).ToList())
            {
                pair.UpdateStatus(Natural.TriggerQuality.UnknownInput);
                _inputs.Add(pair);
            }

            // Get the detailed error detail for the unknown inputs by looking it up in the analysis configuration
            if (_triggeringInputs.Any(i => i.Status == Natural.TriggerQuality.UnknownInput))
            {
                // A trigger marked unknown in an earlier refresh, whose attribute is a candidate
                // again, is not appended a second time. Instead it takes the candidate's status
                // here. A newly appended unknown finds only itself and stays unknown.
                var candidatesByPath = _inputs.ToDictionary(k => k, v => v, AttributePairComparer.Instance);
                foreach (var unknownInput in _triggeringInputs.Where(i => i.Status == Natural.TriggerQuality.UnknownInput))
                {
                    if (candidatesByPath.TryGetValue(unknownInput, out var inputStatus) && inputStatus.Status != Natural.TriggerQuality.UnknownInput)
                    {
                        unknownInput.UpdateStatus(inputStatus.Status);
                    }
                }
            }
        }

        /// <summary>
        /// Clear and each Add raise CollectionChanged, so callers set suppression first to avoid
        /// saving every intermediate state.
        /// </summary>
        private void SelectAllValidTriggers()
        {
            _triggeringInputs.Clear();
            foreach (var pair in _inputs)
            {
                if (pair.IsEnabledForSelection)
                {
                    _triggeringInputs.Add(pair);
                }
            }
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is disabled only when the rule is already triggered on any input.
            e.CanExecute = !IsImplicitlyTriggeredOnAnyInput || !_sessionTriggeredOnAnyInput;
        }

        /// <summary>
        /// Property bound object for the data grid
        /// </summary>
        private class InputPathData : ANNotifyPropertyChanged, IEquatable<InputPathData>
        {
            public InputPathData(string path, string displayName, Natural.TriggerQuality triggerStatus, IAFAttribute attribute)
            {
                Path = path;
                // The sanitized path is computed once, because the comparer and the hash code use
                // it for rows without an attribute.
                SanitizedPath = Natural.SanitizeToken(Path);
                DisplayName = displayName;
                AttributeObject = attribute;
                UpdateStatus(triggerStatus);
            }

            public string Path { get; private set; }

            public string DisplayName { get; private set; }

            public Natural.TriggerQuality Status { get; private set; }

            /// <summary>
            /// Only Good-status inputs can be selected as triggers; every other status is shown as
            /// a warning.
            /// </summary>
            public bool IsEnabledForSelection => Status == Natural.TriggerQuality.Good;

            public bool IsWarning => !IsEnabledForSelection;

            public string ToolTip => Natural.GetMessageForTriggerStatus(Status, Natural.SanitizeToken(Path));

            public IAFAttribute AttributeObject {  get;  private set; }

            public string SanitizedPath { get; private set; }

            /// <summary>
            /// Status, IsEnabledForSelection, IsWarning and ToolTip all derive from the status, so
            /// each one raises a change notification for the data grid.
            /// </summary>
            public void UpdateStatus(Natural.TriggerQuality triggerStatus)
            {
                Status = triggerStatus;
                OnPropertyChanged(nameof(Status));
                OnPropertyChanged(nameof(IsEnabledForSelection));
                OnPropertyChanged(nameof(IsWarning));
                OnPropertyChanged(nameof(ToolTip));
            }

            public bool Equals(InputPathData other)
            {
                // Equality is delegated to AttributePairComparer, so Contains and Except on these
                // rows match by attribute rather than by reference.
                return AttributePairComparer.Instance.Equals(this, other);
            }
        }

        private class AttributePairComparer : IEqualityComparer<InputPathData>
        {
            public static readonly AttributePairComparer Instance = new AttributePairComparer();

            /// <summary>
            /// Two rows with attributes are equal when their attributes are equal, whatever their
            /// paths. Two attribute-less rows compare their sanitized paths, case-sensitively. A
            /// row without an attribute never equals one that has one.
            /// </summary>
            public bool Equals(InputPathData x, InputPathData y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                if (x is null || y is null)
                {
                    return false;
                }

                if (x.AttributeObject is null && y.AttributeObject is null)
                {
                    return string.Equals(x.SanitizedPath, y.SanitizedPath);
                }

                if (x.AttributeObject is null)
                {
                    return false;
                }

                return x.AttributeObject.Equals(y.AttributeObject);
            }

            public int GetHashCode(InputPathData obj)
            {
                if (obj is null)
                {
                    return -1;
                }

                return obj.SanitizedPath.GetHashCode();
            }
        }
    }
}
