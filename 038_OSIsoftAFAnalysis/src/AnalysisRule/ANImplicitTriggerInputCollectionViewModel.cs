/*
 * Tracks which enumeration values a user has picked for an event-frame trigger input and flags
 * picks that are not in the attribute's current set. EnumSet resolves the set on every read,
 * either from the selected attribute's type qualifier or from a PI point's state set.
 * EnumSetCollection rebuilds the value list from that set and then runs RefreshWarnings.
 * RefreshWarnings moves selected values that are missing from the list into an invalid set, which
 * is shown first and drives HasWarnings. Reload drops cached state and raises change notifications
 * so that bindings read these properties again.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AN;
using OSIsoft.AN.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    internal class ANImplicitTriggerInputCollectionViewModel : ANNotifyPropertyChanged
    {
        private IList _selectedEnums;
        private bool _hasWarnings;
        private ObservableCollection<EnumData> _enumSetCollection = new ObservableCollection<EnumData>();
        private HashSet<EnumData> _invalidEnums = new HashSet<EnumData>();
        private string _enumSetString = string.Empty;
        private AFObject _targetOverride;

        /// <summary>
        /// Constructs a new EventFrame Trigger Input collection.
        /// </summary>
        /// <param name="inputDefinition">The Analysis Rule Input Definition.</param>
        public ANImplicitTriggerInputCollectionViewModel(string efInputItem, AFAnalysisRuleInputDefinition inputDefinition, 
            ANVariableViewModel variableViewModel, AFObject targetOverride = null)
        {
            // Both view model arguments are required; efInputItem and targetOverride are stored
            // without checks.
            if (inputDefinition == null)
            {
                throw new ArgumentNullException(@"inputDefinition");
            }
            else if (variableViewModel == null)
            {
                throw new ArgumentNullException(@"variableViewModel");
            }

            this.EFInputItem = efInputItem;
            this.EFInputDefinition = inputDefinition;
            this.EFVariable = variableViewModel;
            // When there is no override, the field stays null, and EnumSet reads the PI point
            // directly from an AFAttribute instead of resolving a template against the target.
            if (targetOverride != null)
            {
                _targetOverride = targetOverride;
            }
            this.HasWarnings = false;
        }

        public string EFInputItem { get; private set; }

        public bool IsEnumType
        {
            get
            {
                return this.EnumSet != null;
            }
        }

        public string EnumSetString
        {
            get
            {
                // A string set through the setter takes priority. Otherwise the label is built
                // from the set's name. The EnumSet read in this condition also updates
                // IsDigitalSet, so the format choice below reflects that read.
                if (string.IsNullOrEmpty(_enumSetString) && this.EnumSet != null)
                {
                    if (!IsDigitalSet)
                        return string.Format(UIResources.N_EnumerationSet, this.EnumSet.Name);
                    else
                        return string.Format(UIResources.N_DigitalSet, this.EnumSet.Name);
                }

                return _enumSetString;
            }
            set
            {
                if (value != _enumSetString)
                {
                    _enumSetString = value;
                    OnPropertyChanged(nameof(EnumSetString));
                }
            }
        }

        public bool IsDigitalSet { get; private set; }

        public bool HasWarnings
        {
            get
            {
                return _hasWarnings;
            }
            set
            {
                if (value != _hasWarnings)
                {
                    _hasWarnings = value;
                    OnPropertyChanged(nameof(HasWarnings));
                }
            }
        }

        public AFEnumerationSet EnumSet
        {
            get
            {
                // If any link in the chain is missing, attribute is null. The Type test below then
                // fails, so the else branch clears IsDigitalSet and null is returned.
                IAFAttribute attribute = this.EFVariable?.SelectedAttribute?.ViewModel?.Attribute;
                AFEnumerationSet enumSet = attribute?.TypeQualifier as AFEnumerationSet;

                // Only Object-typed attributes without an enumeration qualifier are probed for a
                // PI point state set.
                if (attribute?.Type == typeof(Object) && enumSet == null)
                {
                    PIPoint pt = null;
                    try
                    {
                        // A template is matched to the attribute on the override element, and that
                        // attribute's PI point is used.
                        if (attribute is AFAttributeTemplate attributeTemplate && _targetOverride != null)
                        {
                            pt = AFAttribute.FindAttribute(_targetOverride as AFBaseElement, attributeTemplate)?.PIPoint;
                        }
                        else
                        {
                            pt = (attribute as AFAttribute)?.PIPoint;
                        }

                        if (pt != null)
                        {
                            enumSet = pt.GetStateSet();
                            // IsDigitalSet changes as a side effect of reading EnumSet. If no
                            // point is found or the lookup throws, it keeps its previous value.
                            this.IsDigitalSet = true;
                        }
                    }
                    catch
                    {
                        // not a PI point enumeration set
                    }
                }
                else
                {
                    this.IsDigitalSet = false;
                }
                return enumSet;
            }
        }

        public IList EnumSetCollection
        {
            get
            {
                if (this.EnumSet == null)
                {
                    // With no set, a fresh empty collection is returned, and the cached list and
                    // warnings are left as they were.
                    return new ObservableCollection<EnumData>();
                }

                if (_enumSetCollection == null)
                {
                    _enumSetCollection = new ObservableCollection<EnumData>();
                }

                // Each read rebuilds the collection from the current set.
                _enumSetCollection.Clear();
                foreach (AFEnumerationValue enumValue in this.EnumSet)
                {
                    _enumSetCollection.Add(new EnumData(enumValue.Name));
                }

                // This must follow the rebuild, because selections are tested against the freshly
                // filled list. Example: the set holds A and B, and the selection holds A and C. C
                // is marked invalid and HasWarnings becomes true, so the returned list is C, A, B.
                RefreshWarnings();

                // Show invalid child enums at the top of the list
                if (_invalidEnums.Count > 0)
                {
                    // Invalid entries are returned in a new plain List ahead of the set's values.
                    List<EnumData> returnedColl = new List<EnumData>(_invalidEnums);
                    returnedColl.AddRange(_enumSetCollection);
                    return returnedColl;
                }
                else
                {
                    return _enumSetCollection;
                }
            }
        }

        public IList SelectedEnums
        {
            get
            {
                return _selectedEnums;
            }
            set
            {
                _selectedEnums = value;
                // Warnings are refreshed only after the list has been filled; against an empty
                // list, every selection would count as invalid.
                if (_enumSetCollection != null && _enumSetCollection.Count > 0)
                {
                    RefreshWarnings();
                }
            }
        }

        /// <summary>
        /// Gets the Analysis Rule Input Definition being configured.
        /// </summary>
        public AFAnalysisRuleInputDefinition EFInputDefinition { get; private set; } = null;

        public ANVariableViewModel EFVariable { get; private set; }

        public void Reload()
        {
            // Reload empties the caches without refilling them. The EnumSetCollection notification
            // makes bindings call the getter, which rebuilds the list. Clearing _enumSetString
            // makes the label fall back to the set-derived text.
            _enumSetCollection.Clear();
            _invalidEnums.Clear();
            _enumSetString = string.Empty;

            OnPropertyChanged(nameof(IsEnumType));
            OnPropertyChanged(nameof(EnumSetCollection));
            OnPropertyChanged(nameof(EnumSetString));
            OnPropertyChanged(nameof(HasWarnings));
        }

        private void RefreshWarnings()
        {
            // Contains uses EnumData equality, so a selection counts as present whenever a value
            // with the same display name exists.
            foreach (var obj in this.SelectedEnums)
            {
                if (!_enumSetCollection.Contains(obj as EnumData))
                {
                    (obj as EnumData).IsValidForSelection = false;
                    _invalidEnums.Add(obj as EnumData);
                    this.HasWarnings = true;
                }
            }

            // Entries to remove are collected first, because removing from the HashSet while
            // enumerating it throws.
            var invalidEnumRemoveList = new List<EnumData>();
            foreach (var item in _invalidEnums)
            {
                if (!this.SelectedEnums.Contains(item))
                {
                    invalidEnumRemoveList.Add(item);
                }
            }

            foreach (var item in invalidEnumRemoveList)
            {
                _invalidEnums.Remove(item);
            }

            // HasWarnings is recomputed from what remains, so deselecting the last invalid value
            // clears the warning.
            this.HasWarnings = _invalidEnums.Count > 0 ? true : false;
        }
    }
}
