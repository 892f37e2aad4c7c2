/*
 * Wraps an AnalysisSQC rule for a WPF editor. It builds input, output and pattern view models from
 * the rule's target attributes and subscribes to their change events. It raises
 * ConfigurationChanged when any selection, pattern, output type or option changes. Switching
 * SQCOutputType between EventFrame and Attribute saves the output time and auto-recalculation
 * setting in fields, then writes them back on the return switch. It also picks a default output
 * attribute type: an enumeration set matching the SQCEnumeration names and values, a newly created
 * one if none exists and the user may write sets, or else a string.
 */
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Analysis.AnalysisRule;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI;
using OSIsoft.AN;
using OSIsoft.AN.Library;
using OSIsoft.AN.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    /// <summary>
    /// Passes itself to the output variable view model, so that view model can ask it for a default
    /// attribute type.
    /// </summary>
    internal class SQCViewModel : ANNotifyPropertyChanged, IDefaultAttributeTypeProvider
    {
        public event EventHandler ConfigurationChanged;
        private ANVariableViewModel _sqcOutputVariableViewModel = null;
        /// <summary>
        /// Holds the output time saved when switching to EventFrame. It is written back on a switch
        /// to Attribute only if the current output time is empty and this copy is not.
        /// </summary>
        private string _copyOfOutputTime = null;
        /// <summary>
        /// Stays null until a switch to EventFrame finds auto-recalculation on. The switch back to
        /// Attribute writes it, and a null value is ignored by the setter.
        /// </summary>
        private bool? _copyOfRecalculationOption = null;
        /// <summary>
        /// Set once at construction. It chooses whether the analysis template or the analysis holds
        /// the output time and recalculation setting.
        /// </summary>
        private bool _isTemplate = false;

        public SQCViewModel(AnalysisSQC sqcAnalysisRule, bool isReadOnly, 
            AFObject effectiveTarget, RoutedEventHandler eventFrameConfigurationChangedEventHandler = null)
        {
            // The catch below rethrows unchanged, so any failure during construction reaches the
            // caller with its original stack.
            if (sqcAnalysisRule == null)
            {
                throw new ArgumentNullException("sqcAnalysisRule");
            }

            try{
                this.SQCAnalysisRule = sqcAnalysisRule;

                _isTemplate = (this.SQCAnalysisRule.AnalysisTemplate != null);

                // The same attribute collection backs both the inputs and the output, so both
                // choose from the target's attributes.
                var attribsCollection = CreateAttributesCollection(AFAnalysisRule.GetTarget(sqcAnalysisRule));

                this.SQCInputCollectionViewModel = new SQCInputViewModel(sqcAnalysisRule, attribsCollection);

                // Any single input attribute change revalidates every input, not only the one that
                // changed.
                foreach (var icvm in this.SQCInputCollectionViewModel.InputCollectionViewModels)
                    icvm.SQCVariable.SelectedAttributeChanged += this.SQCVariable_SelectedInputAttributeChanged;
                    
                // Assigned through the property, which raises PropertyChanged and
                // ConfigurationChanged. No handlers can be attached yet, and the null-conditional
                // invoke makes that harmless.
                this.SQCOutputVariableViewModel = new ANVariableViewModel(attribsCollection, sqcAnalysisRule,
                                            new AFAnalysisRuleOutputDefinition("Output", 
                                            AFAnalysisOutputType.Attribute, null, null),
                                            null, true, this);
                this.SQCOutputVariableViewModel.SelectedAttributeChanged += this.SQCVariable_SelectedOutputAttributeChanged;

                // The command is always executable. The modal dialog is owned by the process's
                // main window. The caller's handler is detached after ShowDialog returns, so
                // opening the dialog repeatedly does not stack subscriptions.
                this.ConfigureOptionsCommand = new ANCommand(string.Empty,
                   parameter =>
                   {
                       var viewModel = new ANRootCauseConfigureOptionsViewModel(this.SQCAnalysisRule, isReadOnly, false);
                       var dialog = new ANRootCauseConfigureOptions { DataContext = viewModel };
                       dialog.EventFrameConfigurationChanged += eventFrameConfigurationChangedEventHandler;
                       var handler = new WindowInteropHelper(dialog);
                       handler.Owner = Process.GetCurrentProcess().MainWindowHandle;
                       dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                       dialog.ShowDialog();
                       dialog.EventFrameConfigurationChanged -= eventFrameConfigurationChangedEventHandler;
                   },
                   parameter => true);

                // effectiveTarget is used only here, cast to AFElement, so a target of any other
                // type arrives as null.
                this.SQCPatterns = new SQCPatternCollectionViewModel(effectiveTarget as AFElement, sqcAnalysisRule, isReadOnly);
                foreach (var p in SQCPatterns.SQCPatternCollViewModel)
                    p.SelectedPatternPropertyChanged += this.SQCPattern_SelectedPatternPropertyChanged;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static IEnumerable<string> SQCOutputTypes { get { return AnalysisSQC.AnalysisSQCOutputTypes; } }
        
        /// <summary>
        /// The getter has side effects. It refreshes and loads the database's enumeration sets, may
        /// create and check in a new set, and always sets DefaultAttributePIPointTypeInfo.
        /// </summary>
        public AFType GetOrCreateDefaultAttributeType
        {
            get
            {
                SQCAnalysisRule.Database.EnumerationSets.Refresh();
                var EnumerationSets = SQCAnalysisRule.Database.EnumerationSets;
                AFEnumerationSet.LoadEnumerationSets(EnumerationSets);
                if (EnumerationSets.Count > 0)
                {
                    var matchingSet = EnumerationSets.Where(@set =>
                    {
                        // A set needs at least as many entries as there are pattern names, but it
                        // may hold extra entries.
                        if (@set.Count < sqcPatterns.Length)
                        {
                            return false;
                        }
                        var matches = new HashSet<string>();
                        {
                            for (int i = 0; i < sqcPatterns.Length; i++)
                            {
                                // A name counts only if the set has an entry with that name and
                                // the same integer value. A set holding all names plus extras
                                // matches; one with a right name but a different value does not.
                                if (@set.Any(val => val.Value.Equals((int)sqcValues[i]) && val.Name.Equals(sqcPatterns[i])))
                                {
                                    matches.Add(sqcPatterns[i]);
                                }
                            }
                        }
                        // matches holds only pattern names and is a HashSet, so this count equals
                        // the pattern count only when every name was found.
                        return matches.Intersect(sqcPatterns).Count() == sqcPatterns.Length;

                    }).FirstOrDefault();

                    // If several sets qualify, the first one in collection order is used.
                    if (matchingSet != null)
                    {
                        this.DefaultAttributePIPointTypeInfo = PIPointType.Digital.ToString();
                        return new AFType(matchingSet, false);
                    }
                }
                // Without permission to write enumeration sets, no set is created and the type
                // falls back to string.
                if (SQCAnalysisRule.Database.GetSecurity(AFSecurityItem.EnumerationSet).CanWrite)
                {
                    AFEnumerationSet enumSet = new AFEnumerationSet("SQC Enumeration*");
                    enumSet.Description = "Enumeration set for an SQC analysis";
                    for (int i = 0; i < sqcPatterns.Length; i++)
                    {
                        enumSet.Add(sqcPatterns[i], (int)sqcValues[i]);
                    }
                    SQCAnalysisRule.Database.EnumerationSets.Add(enumSet);
                    // CheckIn commits the newly added set to the database before its type is
                    // returned.
                    enumSet.CheckIn();
                    this.DefaultAttributePIPointTypeInfo = PIPointType.Digital.ToString();
                    return new AFType(enumSet, false);
                }
                else
                {
                    this.DefaultAttributePIPointTypeInfo = AFType.GetTypeString(typeof(string));
                    return new AFType(TypeCode.String);
                }

            }
        }

        /// <summary>
        /// Written only by the GetOrCreateDefaultAttributeType getter: Digital when an enumeration
        /// type is returned, the string type name otherwise. It keeps its previous value until that
        /// getter runs.
        /// </summary>
        public string DefaultAttributePIPointTypeInfo { get; set; }
    
        public SQCInputViewModel SQCInputCollectionViewModel { get; private set; }

        public ANVariableViewModel SQCOutputVariableViewModel
        {
            get
            {
                return this._sqcOutputVariableViewModel;
            }

            set
            {
                // This is a reference comparison, so assigning the same instance raises no events.
                if (this._sqcOutputVariableViewModel != value)
                {
                    this._sqcOutputVariableViewModel = value;
                    this.OnPropertyChanged("SQCOutputVariableViewModel");
                    this.OnConfigurationChanged();
                }
            }
        }

        public SQCPatternCollectionViewModel SQCPatterns { get; private set; }

        public AnalysisSQC SQCAnalysisRule { get; private set; }

        public bool ClearOnControlLimitChange
        {
            get
            {
                return SQCAnalysisRule.ClearOnControlLimitChange;
            }

            // Writes straight to the rule and raises both events even when the value is unchanged.
            set
            {
                SQCAnalysisRule.ClearOnControlLimitChange = value;
                this.OnPropertyChanged("ClearOnControlLimitChange");
                this.OnConfigurationChanged();
            }
        }

        public ICommand ConfigureOptionsCommand { get; private set; }

        public SQCOutputType SQCOutputType
        {
            get
            {
                return SQCAnalysisRule.OutputType;
            }

            set
            {
                // Order matters here. Time override and recalculation are adjusted while
                // OutputType still holds the old value. The output mapping is then cleared, and
                // EventFrameTemplate is also announced so bound views re-read it.
                if (this.SQCOutputType != value)
                {
                    this.ManageTimeOverride(value);
                    this.UpdateRecalculationOption(value);

                    SQCAnalysisRule.OutputType = value;


                    this.SQCOutputVariableViewModel.RemoveMapping();

                    this.OnPropertyChanged("SQCOutputType");
                    this.OnPropertyChanged("EventFrameTemplate");
                    this.OnConfigurationChanged();
                }
            }
        }

        public AFElementTemplate EventFrameTemplate
        {
            get
            {
                return SQCAnalysisRule.EventFrameTemplate;
            }

            // There is no equality check, so every assignment raises ConfigurationChanged.
            set
            {
                SQCAnalysisRule.EventFrameTemplate = value;
                this.OnConfigurationChanged();
            }
        }

        public IList<AFElementTemplate> EventFrameTemplates
        {
            get
            {
                // Builds a new list on each read, holding only element templates filtered to the
                // AFEventFrame type.
                return new List<AFElementTemplate>(
                    SQCAnalysisRule.Database.ElementTemplates.FilterBy(typeof(AFEventFrame)));
            }
        }

        public static ObservableCollection<AttributeViewModel> CreateAttributesCollection(AFObject target)
        {
            return ANVariableViewModelHelper.WrapTargetAttributes(target);
        }

        private void SQCVariable_SelectedInputAttributeChanged(object sender, EventArgs e)
        {
            foreach (var icvm in this.SQCInputCollectionViewModel.InputCollectionViewModels)
                icvm.SQCVariable.RefreshValidations(null, true);
            this.OnConfigurationChanged();
        }

        private void SQCVariable_SelectedOutputAttributeChanged(object sender, EventArgs e)
        {
            this.SQCOutputVariableViewModel.RefreshValidations(null, true);
            this.OnConfigurationChanged();
        }

        private void SQCPattern_SelectedPatternPropertyChanged(object sender, EventArgs e)
        {
            this.OnConfigurationChanged();
        }

        /// <summary>
        /// The null-conditional invoke makes raising this safe when no one has subscribed.
        /// </summary>
        private void OnConfigurationChanged()
        {
            this.ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Need to remove time override on switch to Event Frame, but restore it on switch back
        /// </summary>
        /// <param name="newType"></param>
        private void ManageTimeOverride(SQCOutputType newType)
        {
            // Example: output time "T" and a switch to EventFrame saves "T" and clears it.
            // Switching back to Attribute restores "T" only if the output time is still empty.
            // Each EventFrame switch overwrites the saved copy.
            if (newType == SQCOutputType.EventFrame)
            {
                if (_isTemplate)
                {
                    _copyOfOutputTime = SQCAnalysisRule.AnalysisTemplate?.OutputTime;
                    SQCAnalysisRule.AnalysisTemplate.OutputTime = string.Empty;
                }
                else
                {
                    _copyOfOutputTime = SQCAnalysisRule.Analysis?.OutputTime;
                    SQCAnalysisRule.Analysis.OutputTime = string.Empty;
                }
            }
            else if (newType == SQCOutputType.Attribute)
            {
                if (_isTemplate)
                {
                    if (string.IsNullOrEmpty(SQCAnalysisRule.AnalysisTemplate?.OutputTime) && !string.IsNullOrEmpty(_copyOfOutputTime))
                        SQCAnalysisRule.AnalysisTemplate.OutputTime = _copyOfOutputTime;
                }
                else
                {
                    if (string.IsNullOrEmpty(SQCAnalysisRule.Analysis?.OutputTime) && !string.IsNullOrEmpty(_copyOfOutputTime))
                        SQCAnalysisRule.Analysis.OutputTime = _copyOfOutputTime;
                }
            }
        }

        private void UpdateRecalculationOption(SQCOutputType newType)
        {
            // Example: recalculation on, then a switch to EventFrame stores true and turns it off,
            // and the switch back turns it on. If it was off or unreadable, nothing is stored, and
            // the switch back writes the prior copy or nothing when null.
            if (newType == SQCOutputType.EventFrame)
            {
                var option = AutoRecalculationSettingSafe;
                if ((option != null) && (option == true))
                {
                    _copyOfRecalculationOption = true;
                    AutoRecalculationSettingSafe = false;
                }
            }
            else if (newType == SQCOutputType.Attribute)
            {
                AutoRecalculationSettingSafe = _copyOfRecalculationOption;
            }
        }
        /// <summary>
        /// Prefers the template when _isTemplate and one exists, otherwise the analysis. It returns
        /// null when neither exists or the helper throws. The setter ignores null and swallows
        /// exceptions, so a failed write leaves the setting as it was.
        /// </summary>
        bool? AutoRecalculationSettingSafe
        {
            get
            {
                try
                {
                    if (_isTemplate && SQCAnalysisRule.AnalysisTemplate != null)
                    {
                        return ANExtendedPropertiesHelper.GetAutoRecalculationSetting(SQCAnalysisRule.AnalysisTemplate);
                    }
                    if (SQCAnalysisRule.Analysis != null)
                    {
                        return ANExtendedPropertiesHelper.GetAutoRecalculationSetting(SQCAnalysisRule.Analysis);
                    }
                }
                catch
                {
                    //ignore error, as some of data members may not be validated yet....
                }
                return null;
            }
            set
            {
                try
                {
                    if (value != null)
                    {
                        if (_isTemplate && SQCAnalysisRule.AnalysisTemplate != null)
                        {
                            ANExtendedPropertiesHelper.SetAutoRecalculationSetting(SQCAnalysisRule.AnalysisTemplate, value.Value);
                        }
                        else if (SQCAnalysisRule.Analysis != null)
                        {
                            ANExtendedPropertiesHelper.SetAutoRecalculationSetting(SQCAnalysisRule.Analysis, value.Value);
                        }

                    }
                }
                catch
                {
                    //ignore error, as some of data members may not be validated yet....
                }
            }
        }

        /// <summary>
        /// These parallel arrays are paired by index. Enum.GetNames and Enum.GetValues return
        /// members in the same order, so name i always goes with value i.
        /// </summary>
        private static string[] sqcPatterns = Enum.GetNames(typeof(Patterns.SQCEnumeration));
        private static Patterns.SQCEnumeration[] sqcValues = (Patterns.SQCEnumeration[])Enum.GetValues(typeof(Patterns.SQCEnumeration));
    }
}
