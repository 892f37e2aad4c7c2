/*
 * Shows an element's connections as a diagram in one model at a time, with the element's models in
 * a drop-down above it. On load, the list is filled from the element's model parents and the
 * requested model, or the first one, is selected. That selection change draws the diagram through
 * ShowModel, and choosing another model redraws it the same way. The element, model and context
 * must be set before the dialog loads.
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
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Dialog showing the connections of an element in one of the models it belongs to (or in the
    /// case given as context), drawn as the connection diagram. The models of the element are offered
    /// in a list at the top.
    /// </summary>
    public class ElementConnectionsDialog : AFDialogForm
    {
        private readonly ComboBox cmbModels;
        private readonly ConnectionDiagram connectionDiagram;
        private readonly Button btnClose;
        private AFElement mElement;
        /// <summary>
        /// Set before loading to pick the starting model, and updated to the shown model each time
        /// the list selection changes.
        /// </summary>
        private AFModel mModel;

        public ElementConnectionsDialog()
        {
            SuspendLayout();
            cmbModels = new ComboBox { Name = "cmbModels", Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
            connectionDiagram = new ConnectionDiagram { Name = "connectionDiagram", Dock = DockStyle.Fill };
            btnClose = new Button { Name = "btnClose", Text = Properties.Resources.BTN_Close, DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(3) };
            buttons.Controls.Add(btnClose);
            // The Fill diagram is added first, then the Top list and Bottom buttons, so the list
            // and buttons are docked before the diagram takes the rest.
            Controls.Add(connectionDiagram);
            Controls.Add(cmbModels);
            Controls.Add(buttons);
            CancelButton = btnClose;
            ClientSize = new Size(640, 480);
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "ElementConnectionsDialog";
            Text = Properties.Resources.IDENTITY_Connections;
            ResumeLayout(false);
            cmbModels.SelectedIndexChanged += delegate { ShowModel(cmbModels.SelectedItem as AFModel); };
        }

        /// <summary>The element whose connections are shown.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFElement AFElement
        {
            get { return mElement; }
            set { mElement = value; }
        }

        /// <summary>The model the connections are shown in (null: the first model of the element).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFModel AFModel
        {
            get { return mModel; }
            set { mModel = value; }
        }

        /// <summary>The context the element is shown in (a model or a case of it).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object AFContext { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Without an element the dialog opens empty, with its default title and no models.
            if (mElement == null)
                return;
            Text = Properties.Resources.IDENTITY_Connections + " - " + mElement.Name;
            connectionDiagram.ReadOnly = ReadOnly;
            cmbModels.BeginUpdate();
            cmbModels.Items.Clear();
            AFNamedCollectionList<AFModel> models = AFHelper.GetAllTheModelParents(mElement, 10);
            if (models != null)
                foreach (AFModel model in models)
                    cmbModels.Items.Add(model);
            cmbModels.EndUpdate();
            // Example: with no model set and parents A and B, A is shown. With model C set and not
            // among them, C is inserted at the top and shown.
            AFModel start = mModel ?? (cmbModels.Items.Count > 0 ? (AFModel)cmbModels.Items[0] : null);
            if (start != null && !cmbModels.Items.Contains(start))
                cmbModels.Items.Insert(0, start);
            // Selecting an item raises SelectedIndexChanged, which calls ShowModel.
            cmbModels.SelectedItem = start;
            // With no model there is no selection and no event, so ShowModel is called directly
            // with null.
            if (start == null)
                ShowModel(null);
        }

        private void ShowModel(AFModel model)
        {
            mModel = model;
            connectionDiagram.AFModel = model;
            // The given case is kept as context only when it is an AFCase of the shown model.
            // Otherwise the model itself is the context, so switching models drops a case that
            // belongs to another model.
            connectionDiagram.AFContext = (AFContext is AFCase && model != null && object.Equals(((AFCase)AFContext).Model, model)) ? AFContext : model;
            // Model and context are set before the element is handed over, so the diagram
            // initializes against them.
            connectionDiagram.InitializeObject(mElement);
        }
    }
}
