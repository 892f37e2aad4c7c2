/*
 * Lists the connections of a model in a view control, with a single Close button. The AFModel
 * setter and ResetModel share one path: they store the model, retitle the window, pass on the
 * dialog's ReadOnly, and load the model's Connections into the view.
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
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Window (shown without blocking) listing the connections of a model; it can be pointed at
    /// another model while open (<see cref="ResetModel"/>).
    /// </summary>
    public class ConnectionsDialog : AFDialogForm
    {
        private readonly AFViewControl afViewControl;
        private readonly Button btnClose;
        private AFModel mModel;

        public ConnectionsDialog()
        {
            SuspendLayout();
            afViewControl = new AFViewControl { Name = "afViewControl", Dock = DockStyle.Fill, DisplayPathLabel = false, PreferListView = true };
            btnClose = new Button { Name = "btnClose", Text = Properties.Resources.BTN_Close, DialogResult = DialogResult.Cancel };
            // Close is called directly because a button's DialogResult closes a form only when the
            // form is shown modally.
            btnClose.Click += delegate { Close(); };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(3) };
            buttons.Controls.Add(btnClose);
            // The Fill view is added before the Bottom button panel so that the panel is docked
            // first.
            Controls.Add(afViewControl);
            Controls.Add(buttons);
            CancelButton = btnClose;
            ClientSize = new Size(560, 360);
            MinimizeBox = false;
            Name = "ConnectionsDialog";
            Text = Properties.Resources.IDENTITY_Connections;
            ResumeLayout(false);
        }

        /// <summary>The model whose connections are listed.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFModel AFModel
        {
            get { return mModel; }
            set { ResetModel(value); }
        }

        /// <summary>Lists the connections of another model.</summary>
        public void ResetModel(AFModel model)
        {
            mModel = model;
            Text = model == null ? Properties.Resources.IDENTITY_Connections : Properties.Resources.IDENTITY_Connections + " - " + model.Name;
            // ReadOnly is copied on each call, so a change to the dialog's ReadOnly reaches the
            // view at the next reset.
            afViewControl.ReadOnly = ReadOnly;
            // With a null model, the view is given null both for the object and for its owner.
            afViewControl.AFSetObject(model == null ? null : model.Connections, model, null, null);
        }
    }
}
