using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The attribute values the grid shows: a cache of the values read (so painting and sorting do
    /// not read them again), the value changes that arrive as events and are applied in batches, the
    /// unit each value is shown in, and the attributes analyses write to.
    /// </summary>
    public partial class AFGridViewBase
    {
        private readonly ArrayList mDelayedValueUpdates = new ArrayList();
        private readonly Dictionary<AFAttribute, UOM> mDisplayUOMs = new Dictionary<AFAttribute, UOM>();
        private readonly Dictionary<object, object> mAnalysisOutputs = new Dictionary<object, object>();
        private bool mDelayedValuesUpdated;

        #region value cache

        /// <summary>The analysis case whose results are shown instead of the attributes' values.</summary>
        protected override AFCase ValueCaseContext
        {
            get { return mCaseContext; }
        }

        /// <summary>Reads the value of the attribute again and shows it in its rows.</summary>
        protected void UpdateAFValue(AFAttribute attribute)
        {
            UpdateAFValueCache(attribute);
            if (DisplayAttributeValues)
                UpdateRowValueRow(FindTagRowIndex(attribute.Element), attribute);
            UpdateRow(attribute, null);
        }

        /// <summary>Starts showing a new collection with an empty value cache.</summary>
        protected void InitializeAttributeValues()
        {
            ClearAttributeValues();
            ClearDelayedValueUpdates();
        }

        /// <summary>Reads the values of the attributes shown in the rows again and shows them.</summary>
        protected void UpdateAttributeValues(AFGridViewRows rows)
        {
            if (rows == null)
                return;
            foreach (AFGridViewRow row in rows)
            {
                if (row == null)
                    continue;
                AFAttribute attribute = row.Tag as AFAttribute;
                if (attribute != null)
                    UpdateAFValueCache(attribute);
                AFBaseElement element = row.Tag as AFBaseElement;
                if (element != null)
                    ClearAttributeValues(element, true);
                UpdateTheRow(row.RowIndex);
            }
        }

        /// <summary>Adds the attributes and their child attributes to the list.</summary>
        protected void AddChildren(ref AFNamedCollectionList<AFAttribute> list, AFAttributes attributes)
        {
            if (attributes == null)
                return;
            if (list == null)
                list = new AFNamedCollectionList<AFAttribute>();
            foreach (AFAttribute attribute in attributes)
            {
                if (!AFValid(attribute))
                    continue;
                if (!list.Contains(attribute))
                    list.Add(attribute);
                if (attribute.HasChildren)
                    AddChildren(ref list, attribute.Attributes);
            }
        }

        #endregion

        #region value changes applied in batches

        /// <summary>Whether no value is being read or waits to be shown, so the shown values are up to date.</summary>
        internal bool UpdatedValuesReady
        {
            get { return !GetValuesThreadExecuting && !mDelayedValuesUpdated; }
        }

        /// <summary>Set when value changes are queued; the post processing applies them.</summary>
        protected bool DelayedValuesUpdated
        {
            get { return mDelayedValuesUpdated; }
            set
            {
                mDelayedValuesUpdated = value;
                if (value)
                    SetPostProcessEvent();
            }
        }

        /// <summary>Whether changes of objects of this kind change the values the grid shows.</summary>
        protected bool DelayedValueIdentity(AFIdentity identity)
        {
            return identity == AFIdentity.Attribute || identity == AFIdentity.Attributes
                || identity == AFIdentity.AttributeTemplate || identity == AFIdentity.Result;
        }

        /// <summary>Queues a value change, once per object.</summary>
        protected void AddDelayedValueUpdate(AFChangedEventArgs e)
        {
            if (e == null)
                return;
            lock (mDelayedValueUpdates)
            {
                DelayedValues delayed = new DelayedValues(e);
                if (!mDelayedValueUpdates.Contains(delayed))
                    mDelayedValueUpdates.Add(delayed);
            }
            DelayedValuesUpdated = true;
        }

        /// <summary>Drops the queued value changes.</summary>
        protected void ClearDelayedValueUpdates()
        {
            lock (mDelayedValueUpdates)
            {
                mDelayedValueUpdates.Clear();
            }
            mDelayedValuesUpdated = false;
        }

        /// <summary>Applies the queued value changes: their values are read again and their rows and the properties pane show them again.</summary>
        protected void UpdateDelayedValues()
        {
            if (!mDelayedValuesUpdated)
                return;
            ArrayList delayed;
            lock (mDelayedValueUpdates)
            {
                delayed = new ArrayList(mDelayedValueUpdates);
                mDelayedValueUpdates.Clear();
            }
            mDelayedValuesUpdated = false;
            UpdateDelayedValueRows(delayed);
            UpdateTheDelayedValues(delayed);
            UpdateTheValueField();
            if (delayed.Count > 0)
                MyInvalidate();
        }

        /// <summary>
        /// Applies a value change event at once when it is one (an attribute's value was set, a
        /// result of the shown case changed); true when the event was handled here.
        /// </summary>
        protected bool HandlePossibleValueChangeEvents(object sender, AFChangedEventArgs e)
        {
            if (e == null)
                return false;
            AFAttribute attribute = sender as AFAttribute;
            if (attribute != null && (e.Action == AFChangeAction.Set || e.Action == AFChangeAction.ValueUpdate) && !e.IsSubObjectEvent)
            {
                RemoveAttributeValue(attribute.ID);
                AddDelayedValueUpdate(e);
                return true;
            }
            if (mCaseContext != null && ReferenceEquals(sender, mCaseContext) && e.Identity == AFIdentity.Result)
            {
                RemoveAttributeValue(e.ID);
                AddDelayedValueUpdate(e);
                return true;
            }
            return false;
        }

        /// <summary>Reads the changed values again and shows the rows of their attributes (or elements) again.</summary>
        private void UpdateDelayedValueRows(ArrayList delayedValues)
        {
            if (delayedValues == null || delayedValues.Count == 0)
                return;
            HashSet<Guid> ids = new HashSet<Guid>();
            foreach (DelayedValues delayed in delayedValues)
                if (delayed != null && delayed.Guid != Guid.Empty)
                    ids.Add(delayed.Guid);
            AFGridViewRows rows = Rows;
            for (int i = 0; i < rows.Count; i++)
            {
                AFGridViewRow row = rows[i];
                if (row == null)
                    continue;
                AFAttribute attribute = row.Tag as AFAttribute;
                AFResult result = row.Tag as AFResult;
                if (result != null)
                    attribute = result.Attribute;
                // A value from a data reference (a formula) may be computed from the changed ones.
                if (attribute != null && (ids.Contains(attribute.ID) || attribute.DataReference != null))
                {
                    RemoveAttributeValue(attribute.ID);
                    UpdateTheRow(i);
                }
                else if (DisplayAttributeValues && row.Tag is AFBaseElement)
                {
                    UpdateRowValueRow(row, (AFBaseElement)row.Tag);
                }
            }
        }

        #endregion

        #region units

        /// <summary>The unit the attribute's value is shown in: the one the user chose in this grid, else its display unit.</summary>
        protected UOM GetDisplayUOM(AFAttribute attribute)
        {
            if (attribute == null)
                return null;
            UOM uom;
            lock (mDisplayUOMs)
            {
                if (mDisplayUOMs.TryGetValue(attribute, out uom) && uom != null)
                    return uom;
            }
            if (AFOperations.UseSourceUOMInAttributeDisplay)
                return null;
            return GetTheDisplayUOM(attribute);
        }

        /// <summary>The unit of the attribute's values (its default unit, else the unit of its value).</summary>
        protected UOM GetUOM(AFAttribute attribute)
        {
            if (!AFValid(attribute))
                return null;
            UOM uom = attribute.DefaultUOM;
            if (uom == null)
            {
                AFValue value = GetAFValue(attribute);
                if (value != null)
                    uom = value.UOM;
            }
            return uom;
        }

        /// <summary>
        /// Shows the attribute's values in the unit; with <paramref name="persist"/> the choice is kept
        /// as the attribute's display unit.
        /// </summary>
        protected void UpdateDisplayUOM(AFAttribute attribute, UOM uom, bool persist)
        {
            if (attribute == null)
                return;
            lock (mDisplayUOMs)
            {
                mDisplayUOMs[attribute] = uom;
            }
            if (persist && !IsReadOnly(attribute) && attribute.Element != null)
            {
                try
                {
                    // The choice is kept where GetTheDisplayUOM looks for it: the element's extended properties.
                    string key = AFHelper.GetDisplayUOMKey(attribute);
                    if (uom == null)
                        attribute.Element.ExtendedProperties.Remove(key);
                    else
                        attribute.Element.ExtendedProperties[key] = uom.Abbreviation;
                }
                catch (Exception ex)
                {
                    DisplayErrorMessage(ex);
                }
            }
        }

        /// <summary>The value of the attribute in the case shown, else its current value.</summary>
        protected AFValue GetTheAFValue(AFAttribute attribute)
        {
            AFValue value = GetTheAFValue(mCaseContext, attribute);
            return value;
        }

        /// <summary>Whether the value is the stand-in shown while the real value is still being read.</summary>
        protected static bool IsWaitingException(AFValue value)
        {
            return value != null && !value.IsGood && AttributeValue.IsWaitingException(value.Value as Exception);
        }

        /// <summary>Whether values of the type are shown with the display digits of their attribute.</summary>
        internal static bool AllowDisplayDigits(Type type)
        {
            return type == typeof(double) || type == typeof(float) || type == typeof(double[]) || type == typeof(float[]);
        }

        internal static bool AllowDisplayDigits(AFType type)
        {
            return type != null && AllowDisplayDigits(type.IsArray ? type.VarType : type.BaseType);
        }

        internal static bool AllowDisplayDigits(AFAttribute attribute)
        {
            return attribute != null && AllowDisplayDigits(attribute.Type) && (attribute.Trait == null || attribute.Trait.AllowDisplayDigits);
        }

        internal static bool AllowDisplayDigits(AFAttributeTemplate template)
        {
            return template != null && AllowDisplayDigits(template.Type) && (template.Trait == null || template.Trait.AllowDisplayDigits);
        }

        #endregion

        #region types and data references of the edited cell

        /// <summary>The type of the attribute's value as it is edited in the case shown (or for the value).</summary>
        protected AFType GetAttributeType(AFValue value, AFAttribute attribute, object context, bool useValueTypeForVariant)
        {
            return GetTheAttributeType(value, attribute, context, useValueTypeForVariant);
        }

        /// <summary>The value type chosen in the type editor of the current cell.</summary>
        protected AFType GetCurrentType()
        {
            IGridControl control = CellControl as IGridControl;
            AFType type = control == null ? null : control.AFSelection as AFType;
            if (type == null && control != null)
            {
                Type systemType = control.AFSelection as Type;
                if (systemType != null)
                    type = new AFType(systemType, systemType.IsArray);
            }
            return type;
        }

        /// <summary>The data reference plug-in chosen in the combo box editor of the current cell.</summary>
        protected AFPlugIn GetCurrentDataReference(ComboBox comboBox)
        {
            if (comboBox == null)
                return null;
            AFPlugIn plugIn = comboBox.SelectedItem as AFPlugIn;
            if (plugIn != null)
                return plugIn;
            string name = comboBox.Text;
            if (string.IsNullOrEmpty(name) || string.Equals(name, Properties.Resources.LABEL_NoneEntry, StringComparison.CurrentCultureIgnoreCase))
                return null;
            PISystem system = AFHelper.GetPISystem(AFValid(AFList) ? (object)AFList : AFObject);
            if (system == null)
                return null;
            foreach (AFPlugIn candidate in system.DataReferencePlugIns)
                if (string.Equals(candidate.Name, name, StringComparison.OrdinalIgnoreCase))
                    return candidate;
            return null;
        }

        /// <summary>Gives the attribute another value type; with <paramref name="refreshValue"/> its value is read again.</summary>
        protected void ChangeAttributeType(AFAttribute attribute, AFType type, object context, bool refreshValue)
        {
            if (!AFValid(attribute) || type == null)
                return;
            Type newType = type.IsArray ? type.VarType : type.BaseType;
            if (newType == attribute.Type)
                return;
            attribute.Type = newType;
            if (refreshValue)
                UpdateAFValueCache(attribute);
        }

        /// <summary>The annotations of the attribute's shown value.</summary>
        internal string GetAnnotation(AFAttribute attribute)
        {
            if (!AFValid(attribute))
                return null;
            return GetAnnotation(attribute, GetAFValue(attribute));
        }

        /// <summary>Remembers the cell of a value editor whose editing type must be set once its value is known.</summary>
        protected void AddValueEditorCheckList(AFGridViewCell cell, object afobject)
        {
            if (cell == null || afobject == null)
                return;
            if (mValueEditorCheckList == null)
                mValueEditorCheckList = new Dictionary<AFGridViewCell, object>();
            mValueEditorCheckList[cell] = afobject;
        }

        /// <summary>
        /// Gives the remembered value cells the array type of their attribute or template, and marks
        /// those whose data reference has its own value editor.
        /// </summary>
        protected void ProcessValueEditorCheckList()
        {
            if (mValueEditorCheckList == null || mValueEditorCheckList.Count == 0)
                return;
            Dictionary<AFGridViewCell, object> list = mValueEditorCheckList;
            mValueEditorCheckList = null;
            foreach (KeyValuePair<AFGridViewCell, object> entry in list)
            {
                AFGridViewCell cell = entry.Key;
                AFType type = null;
                AFDataReference dataReference = null;
                AFAttributeTemplate template = entry.Value as AFAttributeTemplate;
                AFAttribute attribute = entry.Value as AFAttribute;
                try
                {
                    if (template != null)
                    {
                        type = GetAttributeTemplateType(template);
                        dataReference = template.DataReference;
                    }
                    else if (attribute != null)
                    {
                        type = GetAttributeType(attribute);
                        dataReference = attribute.DataReference;
                    }
                }
                catch (Exception)
                {
                    continue;
                }
                if (type != null && type.IsArray)
                    cell.UnderlyingArrayType = AFType.GetNativeType(type);
                cell.HasValueEditor = dataReference != null && dataReference.ValueEditorType != null;
                InvalidateRow(cell.RowIndex);
            }
        }

        #endregion

        #region analyses writing to attributes

        /// <summary>
        /// Finds the attributes (or attribute templates) the analyses of the shown element (or
        /// template) write to; with <paramref name="redraw"/> the rows are shown again.
        /// </summary>
        protected void FindAnalysisOutputs(bool redraw)
        {
            mAnalysisOutputs.Clear();
            try
            {
                object owner = CollectionParent ?? AFListOwningObject;
                AFElement element = owner as AFElement;
                AFElementTemplate template = owner as AFElementTemplate;
                AFAttribute attribute = owner as AFAttribute;
                if (attribute != null)
                    element = attribute.Element as AFElement;
                if (element != null && element.Analyses.Count > 0)
                {
                    AFKeyedResults<AFAttribute, AFAnalysis> outputs = AFAnalysisRule.GetOutputsForAnalyses(element.Analyses);
                    foreach (KeyValuePair<AFAttribute, AFAnalysis> output in outputs.Results)
                        mAnalysisOutputs[output.Key] = output.Value;
                }
                else if (template != null && template.AnalysisTemplates.Count > 0)
                {
                    AFKeyedResults<AFAttributeTemplate, AFAnalysisTemplate> outputs = AFAnalysisRule.GetOutputsForAnalysisTemplates(template.AnalysisTemplates);
                    foreach (KeyValuePair<AFAttributeTemplate, AFAnalysisTemplate> output in outputs.Results)
                        mAnalysisOutputs[output.Key] = output.Value;
                }
            }
            catch (Exception)
            {
                // Without the outputs no attribute is marked as written by an analysis.
            }
            if (redraw)
                MyInvalidate();
        }

        /// <summary>Whether an analysis writes to the attribute; passes out the analysis and its name.</summary>
        protected bool IsBoundToAnalysis(AFAttribute attribute, out AFAnalysis analysis, out string name)
        {
            object found;
            analysis = null;
            name = string.Empty;
            if (attribute == null || !mAnalysisOutputs.TryGetValue(attribute, out found))
                return false;
            analysis = found as AFAnalysis;
            name = analysis != null ? analysis.Name : string.Empty;
            return analysis != null;
        }

        /// <summary>Whether an analysis template writes to the attribute template; passes out the template and its name.</summary>
        protected bool IsBoundToAnalysis(AFAttributeTemplate template, out AFAnalysisTemplate analysisTemplate, out string name)
        {
            object found;
            analysisTemplate = null;
            name = string.Empty;
            if (template == null || !mAnalysisOutputs.TryGetValue(template, out found))
                return false;
            analysisTemplate = found as AFAnalysisTemplate;
            name = analysisTemplate != null ? analysisTemplate.Name : string.Empty;
            return analysisTemplate != null;
        }

        #endregion
    }
}
