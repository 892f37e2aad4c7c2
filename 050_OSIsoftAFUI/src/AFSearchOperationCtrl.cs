/*
 * A user control that edits one attribute-value condition in three fields: an editable attribute
 * combo, a fixed operator list and a value box. The attribute list holds either the PI point
 * attribute names or the searchable attribute templates of ElementTemplate, flattened into
 * "|"-joined paths. GetAttributeValueQuery resolves the typed name back to a template through
 * FindTemplate and converts the value to that template's type. When no template matches, the name
 * goes into the query as a path through UserSettings. Programmatic changes run inside
 * SaveInitializingState/RestoreInitializingState, so FieldUpdated is not raised for them. The
 * static helpers write queries as search text and check their values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// One condition on an attribute value: the attribute (a template of <see cref="ElementTemplate"/>,
    /// or a PI point attribute), the comparison and the value. It reads and writes the condition as an
    /// <see cref="AFAttributeValueQuery"/> and as search text ("|Attribute:&gt;=value").
    /// </summary>
    public class AFSearchOperationCtrl : AFBaseUserControl
    {
        public delegate void FieldUpdatedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Joins nested template names in a path and marks the start of an attribute in search
        /// text. GetString and FindTemplate use it as a character and as a split separator, so it
        /// must stay a non-empty single mark.
        /// </summary>
        private const string kStartOfAttribute = "|";
        /// <summary>
        /// Offered instead of templates when UsePIPointOperations is set. Such a name resolves to a
        /// template only if the element template has one with the same name; otherwise it is stored
        /// in the query as a path.
        /// </summary>
        private static readonly string[] kPIPointAttributes = { "tag", "descriptor", "pointsource", "pointtype", "engunits", "location1", "location2", "location3", "location4", "location5" };

        private readonly AFComboBox cmbAttribute;
        private readonly AFComboBox cmbOperator;
        private readonly AFTextBoxCtrl txtValue;
        private readonly bool mCompact;
        private AFElementTemplate mElementTemplate;
        private bool mUsePIPointOperations;

        /// <summary>The attribute, the comparison or the value was changed by the user.</summary>
        public event FieldUpdatedEventHandler FieldUpdated;

        public AFSearchOperationCtrl()
            : this(false)
        {
        }

        /// <param name="compact">The three fields share one row with no gaps (as a criteria of the search box).</param>
        public AFSearchOperationCtrl(bool compact)
        {
            // Set first because LayoutFields, called at the end, reads it to choose the gap.
            mCompact = compact;
            SuspendLayout();
            cmbAttribute = new AFComboBox();
            cmbAttribute.Name = "cmbAttribute";
            // DropDown lets the user type any name or nested path; the code always reads the
            // combo's Text, not its selected item.
            cmbAttribute.DropDownStyle = ComboBoxStyle.DropDown;
            cmbOperator = new AFComboBox();
            cmbOperator.Name = "cmbOperator";
            // DropDownList keeps the operator one of the listed texts, so SearchOperatorMap can
            // always map it back.
            cmbOperator.DropDownStyle = ComboBoxStyle.DropDownList;
            txtValue = new AFTextBoxCtrl();
            txtValue.Name = "txtValue";
            foreach (string op in GetAFSearchOperators())
                cmbOperator.Items.Add(op);
            cmbOperator.SelectedItem = SearchOperatorMap.GetOperatorString(AFSearchOperator.Equal);

            // A typed attribute name raises no SelectedIndexChanged, so Validated also raises
            // FieldUpdated when focus leaves the combo.
            cmbAttribute.SelectedIndexChanged += delegate { OnFieldUpdated(EventArgs.Empty); };
            cmbAttribute.Validated += delegate { OnFieldUpdated(EventArgs.Empty); };
            cmbOperator.SelectedIndexChanged += delegate { OnFieldUpdated(EventArgs.Empty); };
            txtValue.Validated += delegate { OnFieldUpdated(EventArgs.Empty); };
            // The control's Text maps to the value box, so its edits are passed on as this
            // control's own TextChanged.
            txtValue.TextChanged += delegate { OnTextChanged(EventArgs.Empty); };

            Controls.Add(txtValue);
            Controls.Add(cmbOperator);
            Controls.Add(cmbAttribute);
            // The size change runs OnSizeChanged, which lays out the fields now that they all
            // exist.
            Size = new Size(compact ? 240 : 320, 23);
            NoLayoutAdjustmentRequired = true;
            ResumeLayout(false);
            // Lays out once more with the final client size after layout is resumed.
            LayoutFields();
        }

        protected virtual void OnFieldUpdated(EventArgs e)
        {
            // Changes made while initializing are not user edits and are not reported.
            if (Initializing)
                return;
            // Copying the handler to a local means an unsubscribe between the null check and the
            // call cannot leave a null delegate to invoke.
            FieldUpdatedEventHandler handler = FieldUpdated;
            if (handler != null)
                handler(this, e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayoutFields();
        }

        private void LayoutFields()
        {
            // OnSizeChanged can run before the constructor has created the fields; the guard skips
            // layout until they exist.
            if (cmbAttribute == null)
                return;
            int gap = mCompact ? 0 : 3;
            int width = ClientSize.Width;
            // The operator field gets a sixth of the width, kept between 40 and 55. At 320 with
            // gaps of 3: operator 53, rest 320-53-6=261, attribute 130, operator at 133, value at
            // 189 with width 131. Compact at 240: operator 40, attribute 100, value 100.
            int operatorWidth = Math.Min(55, Math.Max(40, width / 6));
            int rest = Math.Max(0, width - operatorWidth - 2 * gap);
            cmbAttribute.SetBounds(0, 0, rest / 2, cmbAttribute.Height);
            cmbOperator.SetBounds(cmbAttribute.Right + gap, 0, operatorWidth, cmbOperator.Height);
            // The value field takes whatever remains, so the odd pixel lost by rest / 2 goes to
            // it.
            txtValue.SetBounds(cmbOperator.Right + gap, 0, Math.Max(0, width - cmbOperator.Right - gap), txtValue.Height);
        }

        #region the attribute choices

        /// <summary>The template whose attribute templates are offered.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFElementTemplate ElementTemplate
        {
            get { return mElementTemplate; }
            set
            {
                mElementTemplate = value;
                // The list is refilled at once, so the choices always follow the current template.
                FillAttributes();
            }
        }

        /// <summary>The PI System searched (attribute paths are accepted from version 2.10).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PISystem PISystem { get; set; }

        /// <summary>The PI point attributes (tag, descriptor, point type ...) are offered instead of attribute templates.</summary>
        [DefaultValue(false)]
        public bool UsePIPointOperations
        {
            get { return mUsePIPointOperations; }
            set
            {
                mUsePIPointOperations = value;
                FillAttributes();
            }
        }

        /// <summary>
        /// Rebuilds the attribute choices. Initializing is set so that clearing and refilling the
        /// combo does not raise FieldUpdated. With neither PI point attributes nor a template, the
        /// list stays empty.
        /// </summary>
        private void FillAttributes()
        {
            SaveInitializingState(true);
            try
            {
                // The typed name is saved and put back, so an entry survives the refill even when
                // it is no longer in the list.
                string current = cmbAttribute.Text;
                cmbAttribute.Items.Clear();
                // PI point attributes take priority over the template's attribute templates.
                if (mUsePIPointOperations)
                {
                    foreach (string name in kPIPointAttributes)
                        cmbAttribute.Items.Add(name);
                }
                else if (mElementTemplate != null)
                {
                    foreach (string name in GetAllowedTemplates(mElementTemplate.AttributeTemplates))
                        cmbAttribute.Items.Add(name);
                }
                cmbAttribute.Text = current;
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>The names (paths below the element) of the attribute templates whose values can be searched.</summary>
        internal static List<string> GetAllowedTemplates(AFAttributeTemplates templates)
        {
            List<string> names = new List<string>();
            AddAllowedTemplates(templates, string.Empty, names);
            // Sorted without regard to case in the current culture, so nested paths follow their
            // parent's name.
            names.Sort(StringComparer.CurrentCultureIgnoreCase);
            return names;
        }

        /// <summary>
        /// Walks the templates depth first. Each child is prefixed with its parent's path and "|";
        /// for example, a template Pump with child Speed yields Pump and Pump|Speed.
        /// </summary>
        private static void AddAllowedTemplates(AFAttributeTemplates templates, string prefix, List<string> names)
        {
            if (templates == null)
                return;
            foreach (AFAttributeTemplate template in templates)
            {
                if (template == null)
                    continue;
                string name = prefix + template.Name;
                // A template with no type, or typed object, holds no searchable value and is not
                // listed, but its children are still walked.
                if (template.Type != null && template.Type != typeof(object))
                    names.Add(name);
                AddAllowedTemplates(template.AttributeTemplates, name + kStartOfAttribute, names);
            }
        }

        /// <summary>
        /// Resolves a path such as Pump|Speed one level at a time. It returns null when there is no
        /// element template, the name is empty or any part is missing.
        /// </summary>
        private AFAttributeTemplate FindTemplate(string name)
        {
            if (mElementTemplate == null || string.IsNullOrEmpty(name))
                return null;
            AFAttributeTemplates templates = mElementTemplate.AttributeTemplates;
            AFAttributeTemplate template = null;
            // Empty parts are dropped, so a leading "|" or a doubled separator does not break the
            // lookup.
            foreach (string part in name.Split(new[] { kStartOfAttribute }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (templates == null)
                    return null;
                template = templates[part];
                if (template == null)
                    return null;
                templates = template.AttributeTemplates;
            }
            return template;
        }

        #endregion

        #region the condition

        /// <summary>The condition shown; setting it shows the query's attribute, comparison and value.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFAttributeValueQuery AttributeValueQuery
        {
            // Built fresh from the fields on every read; a changed query object is not written
            // back.
            get { return GetAttributeValueQuery(); }
            set
            {
                SaveInitializingState(true);
                try
                {
                    // When no template is set yet, the query's element template is adopted, so its
                    // attributes are offered and FindTemplate can resolve the name later.
                    if (value.AttributeTemplate != null && mElementTemplate == null)
                        ElementTemplate = value.AttributeTemplate.ElementTemplate;
                    cmbAttribute.Text = (value.AttributeTemplate != null) ? value.AttributeTemplate.Name : string.Empty;
                    // Without an attribute template, the comparison falls back to Equal.
                    cmbOperator.SelectedItem = SearchOperatorMap.GetOperatorString(value.AttributeTemplate != null ? value.Operator : AFSearchOperator.Equal);
                    txtValue.Text = Convert.ToString(value.AttributeValue, CultureInfo.CurrentCulture) ?? string.Empty;
                }
                finally
                {
                    RestoreInitializingState();
                }
            }
        }

        public override string Text
        {
            // The base class may read Text before the constructor has created txtValue, hence the
            // null check.
            get { return txtValue == null ? string.Empty : txtValue.Text; }
            set
            {
                if (txtValue != null)
                    txtValue.Text = value ?? string.Empty;
            }
        }

        /// <summary>The condition of the fields (without an attribute template when none is chosen).</summary>
        public AFAttributeValueQuery GetAttributeValueQuery()
        {
            AFSearchOperator searchOperator = SearchOperatorMap.GetSearchOperator(cmbOperator.SelectedItem as string);
            AFAttributeTemplate template = FindTemplate(cmbAttribute.Text);
            // A resolved template yields a value converted to the template's type where possible.
            if (template != null)
                return GetAttributeValueQuery(template, searchOperator, txtValue.Text);
            // Otherwise the value stays text and any typed attribute name is handed to
            // UserSettings.SetQueryAttributePath as a path. An empty name leaves a query with no
            // attribute, which ValidValue rejects.
            AFAttributeValueQuery query = new AFAttributeValueQuery(null, searchOperator, txtValue.Text);
            if (!string.IsNullOrEmpty(cmbAttribute.Text))
                UserSettings.SetQueryAttributePath(ref query, cmbAttribute.Text);
            return query;
        }

        /// <summary>Whether an attribute is chosen and the value suits it.</summary>
        [Browsable(false)]
        public bool IsValidAttributeValueQuery
        {
            get
            {
                AFAttributeValueQuery query = GetAttributeValueQuery();
                string display = null;
                return ValidValue(query, ref display);
            }
        }

        /// <summary>Whether the fields hold the condition (same attribute, comparison and value).</summary>
        public bool MatchesAttributeValueQuery(AFAttributeValueQuery query)
        {
            AFAttributeValueQuery mine = GetAttributeValueQuery();
            // Values are compared as invariant-culture text without regard to case. For example, a
            // double 5.0 prints as "5" and so matches the string "5".
            return object.Equals(mine.AttributeTemplate, query.AttributeTemplate) && mine.Operator == query.Operator
                && string.Equals(Convert.ToString(mine.AttributeValue, CultureInfo.InvariantCulture), Convert.ToString(query.AttributeValue, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The field of the value (to put the focus on when the value is wrong).</summary>
        public Control GetValueControl()
        {
            return txtValue;
        }

        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            // The combos are disabled, while the value box only becomes read-only.
            cmbAttribute.Enabled = cmbOperator.Enabled = !bReadOnly;
            txtValue.ReadOnly = bReadOnly;
        }

        #endregion

        #region the text of a condition

        /// <summary>The mark that starts an attribute in the search text.</summary>
        internal static string StartOfAttribute
        {
            get { return kStartOfAttribute; }
        }

        /// <summary>The start of an attribute whose name is quoted (it holds blanks).</summary>
        internal static string QuotedStartOfAttribute
        {
            // Matches the quoted form GetString writes for a name that contains a blank.
            get { return AFCommandAction.AlternativeActionStart + kStartOfAttribute; }
        }

        /// <summary>The condition a new value criteria starts with: none.</summary>
        internal static AFAttributeValueQuery DefaultAttributeValueQuery
        {
            get { return new AFAttributeValueQuery(); }
        }

        /// <summary>The comparisons offered, as their operator texts (without the excluded ones).</summary>
        internal static List<string> GetAFSearchOperators(List<AFSearchOperator> excluded = null)
        {
            List<string> operators = new List<string>();
            // Operators appear in the order of the map collection. Maps that are null or excluded
            // are skipped, as are empty texts and texts already added.
            foreach (SearchOperatorMap map in SearchOperatorMapCollection.GetPopulatedMapCollection(false))
            {
                if (map == null || (excluded != null && excluded.Contains(map.SearchOperator)))
                    continue;
                string text = map.OperatorString;
                if (!string.IsNullOrEmpty(text) && !operators.Contains(text))
                    operators.Add(text);
            }
            return operators;
        }

        internal static AFSearchOperator GetSearchOperator(string text)
        {
            // Trimmed first, so text around an operator such as " >= " still maps.
            return SearchOperatorMap.GetSearchOperator(text == null ? null : text.Trim());
        }

        /// <summary>The text without its unit clause (" AS unit").</summary>
        internal static string StripAsClause(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            // The keyword needs a blank on each side. LastIndexOf removes only the final clause,
            // so "|Temp:>5 AS degC" becomes "|Temp:>5". A match at index 0 is not stripped.
            string keyword = " " + Properties.NonTranslatable.LABEL_Keyword_As + " ";
            int index = text.LastIndexOf(keyword, StringComparison.OrdinalIgnoreCase);
            return (index > 0) ? text.Substring(0, index) : text;
        }

        /// <summary>The search text of the condition: |Attribute:&lt;operator&gt;value.</summary>
        internal static string GetString(AFAttributeValueQuery query)
        {
            // The name is the template's path below its element template; without a template, the
            // stored path text is used instead.
            string name = (query.AttributeTemplate != null) ? query.AttributeTemplate.GetPath(query.AttributeTemplate.ElementTemplate) : null;
            if (string.IsNullOrEmpty(name))
                name = UserSettings.GetQueryAttributePathText(query);
            if (string.IsNullOrEmpty(name))
                return string.Empty;
            // A leading "|" is removed, because one is always added back below.
            name = name.TrimStart(kStartOfAttribute[0]);

            // Written in invariant culture, unlike the displayed value, so the search text does
            // not depend on the user's culture.
            string value = Convert.ToString(query.AttributeValue, CultureInfo.InvariantCulture) ?? string.Empty;
            // A value holding a blank or the separator's first character is wrapped in action
            // quotes with its inner quotes escaped, so it reads back as one value.
            if (value.IndexOf(' ') >= 0 || value.IndexOf(AFCommandAction.CommandActionSeparator[0]) >= 0)
                value = AFCommandAction.ActionStart + AFAdvancedSearchCtrl.EscapeQuotes(value) + AFCommandAction.ActionEnd;
            // A name with a blank goes between the alternative delimiters, after the "|" mark.
            string attribute = (name.IndexOf(' ') >= 0)
                ? AFCommandAction.AlternativeActionStart + kStartOfAttribute + name + AFCommandAction.AlternativeActionEnd
                : kStartOfAttribute + name;
            string text = attribute + AFCommandAction.CommandActionSeparator + SearchOperatorMap.GetOperatorString(query.Operator) + value;
            // The unit is appended as " AS abbreviation", the same clause StripAsClause removes.
            if (query.AttributeUOM != null)
                text += " " + Properties.NonTranslatable.LABEL_Keyword_As + " " + query.AttributeUOM.Abbreviation;
            return text;
        }

        /// <summary>The condition on the attribute template, with the value converted to the template's type where it can be.</summary>
        internal static AFAttributeValueQuery GetAttributeValueQuery(AFAttributeTemplate attributeTemplate, AFSearchOperator searchOperator, string value)
        {
            // The value stays as typed when it is empty, or when the type is unknown, string,
            // object, an enum or not IConvertible.
            object typed = value;
            Type type = (attributeTemplate != null) ? attributeTemplate.Type : null;
            if (type != null && !string.IsNullOrEmpty(value) && type != typeof(string) && type != typeof(object))
            {
                try
                {
                    // Dates are parsed with AFTime and stored as local time.
                    if (type == typeof(DateTime))
                        typed = AFTime.Parse(value).LocalTime;
                    else if (!type.IsEnum && typeof(IConvertible).IsAssignableFrom(type))
                        typed = Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
                }
                catch (Exception)
                {
                    // On failure the text is kept, so ValidValue can flag it later.
                    typed = value;
                }
            }
            return new AFAttributeValueQuery(attributeTemplate, searchOperator, typed);
        }

        /// <summary>Whether the condition names an attribute and has a value; <paramref name="displayValue"/> gets its value as text.</summary>
        internal static bool ValidValue(AFAttributeValueQuery query, ref string displayValue)
        {
            // The display text is set before any check, so the caller gets it even when the result
            // is false.
            displayValue = Convert.ToString(query.AttributeValue, CultureInfo.CurrentCulture);
            bool hasAttribute = query.AttributeTemplate != null || !string.IsNullOrEmpty(UserSettings.GetQueryAttributePathText(query));
            if (!hasAttribute || query.AttributeValue == null)
                return false;
            // Only a string held against a typed template is checked again, since that is what
            // remains when conversion failed. DateTime and enum strings are not checked here.
            if (query.AttributeValue is string && query.AttributeTemplate != null)
            {
                Type type = query.AttributeTemplate.Type;
                string text = (string)query.AttributeValue;
                if (type != null && type != typeof(string) && type != typeof(object) && !type.IsEnum && typeof(IConvertible).IsAssignableFrom(type) && type != typeof(DateTime))
                {
                    try { Convert.ChangeType(text, type, CultureInfo.CurrentCulture); }
                    catch (Exception) { return false; }
                }
            }
            return true;
        }

        /// <summary>Whether there are conditions and all of them are valid.</summary>
        internal static bool ValidAttributeValueQueries(AFAttributeValueQuery[] queries)
        {
            // A null or empty array counts as invalid here, while ValidQueries accepts null and
            // returns an empty list.
            if (queries == null || queries.Length == 0)
                return false;
            string display = null;
            foreach (AFAttributeValueQuery query in queries)
                if (!ValidValue(query, ref display))
                    return false;
            return true;
        }

        /// <summary>
        /// Sorts the conditions into the valid ones; false (with the first invalid one and a message)
        /// when a condition names an attribute but has a wrong value. Empty conditions are left out.
        /// </summary>
        internal static bool ValidQueries(AFAttributeValueQuery[] queries, ref string errorMessage, out List<AFAttributeValueQuery> validQueries, out AFAttributeValueQuery invalidQuery)
        {
            validQueries = new List<AFAttributeValueQuery>();
            invalidQuery = default(AFAttributeValueQuery);
            // Null input succeeds with no valid conditions.
            if (queries == null)
                return true;
            foreach (AFAttributeValueQuery query in queries)
            {
                // Conditions with neither a template nor a path are skipped rather than reported.
                if (query.AttributeTemplate == null && string.IsNullOrEmpty(UserSettings.GetQueryAttributePathText(query)))
                    continue;
                string display = null;
                // The first bad value stops the check. Conditions before it stay in validQueries,
                // and the message names the template or the path.
                if (!ValidValue(query, ref display))
                {
                    invalidQuery = query;
                    errorMessage = string.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_InvalidQueryValue,
                        query.AttributeTemplate != null ? query.AttributeTemplate.Name : UserSettings.GetQueryAttributePathText(query));
                    return false;
                }
                validQueries.Add(query);
            }
            return true;
        }

        #endregion
    }
}
