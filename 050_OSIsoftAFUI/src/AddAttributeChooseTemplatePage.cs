/*
 * Lets a user decide, attribute by attribute, what happens to the PI point type named in each data
 * reference when the attribute goes into its template. RequestAttributeConversionType must be
 * called first. It walks the given attributes (and, when asked, all their descendants), keeps one
 * AttributeConversionChoice for each attribute that has a point type, and adds a grid row for each
 * in the same order. Edits in the grid are copied back into the matching choice by row index, and
 * ConversionChoices hands out the collected answers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Page that asks, for each attribute moved into its element's template whose data reference
    /// names a PI point type, what becomes of the point type in the template: change it (to the text
    /// typed in the row), remove it, or leave the attribute as it is. The answers are read back as
    /// <see cref="ConversionChoices"/>.
    /// </summary>
    public class AddAttributeChooseTemplatePage : AFPropertyPage
    {
        private readonly DataGridView grid;
        private readonly Label lblMessage;
        /// <summary>
        /// One entry per grid row, in row order, so a row index is also a list index; this holds
        /// because users can neither add nor delete rows.
        /// </summary>
        private readonly List<AFOperations.AttributeConversionChoice> mChoices = new List<AFOperations.AttributeConversionChoice>();

        public AddAttributeChooseTemplatePage()
        {
            SuspendLayout();
            lblMessage = new Label { Name = "lblMessage", Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(3), Text = Properties.Resources.TITLE_ConvertAttributeToTemplate };
            grid = new DataGridView { Name = "grid", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Attribute", HeaderText = Properties.Resources.IDENTITY_Attribute, ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "ConfigString", HeaderText = Properties.Resources.IDENTITY_DataReference, ReadOnly = true });
            // DisplayMember and ValueMember make each cell show the enum name but hold the
            // ConvertToTemplateChoice value itself. Rows can therefore be filled with
            // choice.ConversionChoice and read back with a type test.
            DataGridViewComboBoxColumn choice = new DataGridViewComboBoxColumn { Name = "Choice", HeaderText = Properties.Resources.TITLE_ConvertAttributeToTemplate, DisplayMember = "Text", ValueMember = "Value" };
            foreach (AFOperations.ConvertToTemplateChoice value in new[] { AFOperations.ConvertToTemplateChoice.Change, AFOperations.ConvertToTemplateChoice.Remove, AFOperations.ConvertToTemplateChoice.Leave })
                choice.Items.Add(new ChoiceItem(value));
            grid.Columns.Add(choice);
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "ChangeString", HeaderText = Properties.Resources.TITLE_Value });
            // The grid is added before the label, so the label docks at the top first and the grid
            // fills the space left below it.
            Controls.Add(grid);
            Controls.Add(lblMessage);
            Size = new Size(560, 280);
            Name = "AddAttributeChooseTemplatePage";
            ResumeLayout(false);
            grid.CellValueChanged += grid_CellValueChanged;
            // Commits a combo box pick at once, so CellValueChanged fires when the user picks
            // rather than only when the cell is left.
            grid.CurrentCellDirtyStateChanged += delegate { if (grid.IsCurrentCellDirty) grid.CommitEdit(DataGridViewDataErrorContexts.Commit); };
        }

        private sealed class ChoiceItem
        {
            public ChoiceItem(AFOperations.ConvertToTemplateChoice value)
            {
                Value = value;
                Text = value.ToString();
            }

            public AFOperations.ConvertToTemplateChoice Value { get; private set; }
            public string Text { get; private set; }
        }

        /// <summary>The answers, one an attribute whose data reference names a point type.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<AFOperations.AttributeConversionChoice> ConversionChoices
        {
            // Returns a new list on each call, so callers cannot add or remove entries here; the
            // choice objects themselves are still the ones the grid edits.
            get { return new List<AFOperations.AttributeConversionChoice>(mChoices); }
        }

        /// <summary>
        /// Lists the attributes (with their child attributes when asked) whose data reference names a
        /// point type; false when there is none, so nothing needs asking.
        /// </summary>
        public bool RequestAttributeConversionType(IAFList attributes, bool includeChildAttributes)
        {
            // Both are cleared together so a second call starts over and rows stay aligned with
            // choices.
            mChoices.Clear();
            grid.Rows.Clear();
            if (attributes != null)
                foreach (object item in attributes)
                    AddAttribute(item as AFAttribute, includeChildAttributes);
            return mChoices.Count > 0;
        }

        private void AddAttribute(AFAttribute attribute, bool includeChildAttributes)
        {
            if (attribute == null)
                return;
            // Every choice starts as Change, with the existing point type as its new text. An
            // untouched row therefore asks to change the point type to the text it already has.
            AFOperations.AttributeConversionChoice choice = new AFOperations.AttributeConversionChoice(attribute, AFOperations.ConvertToTemplateChoice.Change);
            if (!string.IsNullOrEmpty(choice.PointTypePortion))
            {
                choice.ChangeString = choice.PointTypePortion;
                mChoices.Add(choice);
                grid.Rows.Add(choice.AttributePath, choice.OriginalConfigString, choice.ConversionChoice, choice.ChangeString);
            }
            // Children are visited whether or not the parent named a point type, and each level
            // passes true, so the whole subtree is walked.
            if (includeChildAttributes && attribute.HasChildren)
                foreach (AFAttribute child in attribute.Attributes)
                    AddAttribute(child, true);
        }

        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores header events (row index -1) and any row without a matching choice.
            if (e.RowIndex < 0 || e.RowIndex >= mChoices.Count)
                return;
            DataGridViewRow row = grid.Rows[e.RowIndex];
            AFOperations.AttributeConversionChoice choice = mChoices[e.RowIndex];
            object value = row.Cells["Choice"].Value;
            // The type test keeps the previous choice when the cell holds anything else, such as
            // null.
            if (value is AFOperations.ConvertToTemplateChoice)
                choice.ConversionChoice = (AFOperations.ConvertToTemplateChoice)value;
            // Re-read whenever either column changes; an empty cell becomes an empty string.
            choice.ChangeString = Convert.ToString(row.Cells["ChangeString"].Value, System.Globalization.CultureInfo.CurrentCulture);
        }
    }
}
