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
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI.Collective
{
    /// <summary>
    /// Page of the create-collective wizard that chooses the PI AF Server that becomes the primary of
    /// the collective, with the descriptions of the primary member and of the collective. The page is
    /// complete when a PI System that is not yet in a collective is chosen.
    /// </summary>
    public class AFSelectPrimary : AFWizardPage
    {
        private readonly PISystemPicker piSystemPicker;
        private readonly TextBox txtPrimaryDescription;
        private readonly TextBox txtCollectiveDescription;
        private readonly Label lblMessage;

        public AFSelectPrimary()
        {
            SuspendLayout();
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(6) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            piSystemPicker = new PISystemPicker { Name = "piSystemPicker", Dock = DockStyle.Fill };
            txtPrimaryDescription = new TextBox { Name = "txtPrimaryDescription", Dock = DockStyle.Fill };
            txtCollectiveDescription = new TextBox { Name = "txtCollectiveDescription", Dock = DockStyle.Fill };
            lblMessage = new Label { Name = "lblMessage", AutoSize = true, ForeColor = SystemColors.GrayText };
            AddRow(layout, Properties.Resources.TITLE_Primary, piSystemPicker);
            AddRow(layout, Properties.Resources.LABEL_Description, txtPrimaryDescription);
            AddRow(layout, Properties.Resources.IDENTITY_Collective, txtCollectiveDescription);
            layout.Controls.Add(lblMessage);
            layout.SetColumnSpan(lblMessage, 2);
            Controls.Add(layout);
            Name = "AFSelectPrimary";
            ResumeLayout(false);

            piSystemPicker.SelectionChange += delegate { UpdateCompleted(); };
        }

        private static void AddRow(TableLayoutPanel layout, string label, Control field)
        {
            layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            layout.Controls.Add(field);
        }

        /// <summary>The PI System that becomes the primary.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PISystem PISystem
        {
            get { return piSystemPicker.AFSelection as PISystem; }
            set
            {
                piSystemPicker.AFSelection = value;
                UpdateCompleted();
            }
        }

        /// <summary>The description given to the primary member.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PrimaryDescription
        {
            get { return txtPrimaryDescription.Text; }
            set { txtPrimaryDescription.Text = value; }
        }

        /// <summary>The description given to the collective.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CollectiveDescription
        {
            get { return txtCollectiveDescription.Text; }
            set { txtCollectiveDescription.Text = value; }
        }

        /// <summary>A primary is chosen and it is not a member of a collective yet.</summary>
        private void UpdateCompleted()
        {
            PISystem system = PISystem;
            bool inCollective = system != null && system.Collective != null;
            lblMessage.Text = inCollective ? string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.MSG_PISystem_MovedToCollective, system.Name) : string.Empty;
            UserCompletedEntry = system != null && !inCollective;
            OnUserCriteriaChanged(EventArgs.Empty);
        }
    }
}
