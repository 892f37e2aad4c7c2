/*
 * Lets the user toggle an element's membership in the layers of every model that contains it. The
 * caller sets AFElement before showing the dialog. OnLoad walks the element's model parents and
 * adds each layer, checked when the element is already in it. The mFilling flag keeps those
 * initial checks from counting as edits. Each later check change checks out the layer's model and
 * edits the layer's element list at once; a failure puts the check back and shows the error.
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
    /// Dialog listing the layers of the models an element belongs to, checked where the element is in
    /// the layer. Checking or clearing a layer adds the element to it or removes it (unless read-only);
    /// the models changed are checked in when the dialog is closed with OK.
    /// </summary>
    public class LayerSelectionDialog : AFDialogForm
    {
        private readonly CheckedListBox listLayers;
        private readonly Button btnOK;
        private readonly Button btnCancel;
        private AFElement mElement;
        /// <summary>
        /// True only while OnLoad fills the list, so ItemCheck events raised by adding pre-checked
        /// items do not touch any layer.
        /// </summary>
        private bool mFilling;

        public LayerSelectionDialog()
        {
            SuspendLayout();
            listLayers = new CheckedListBox { Name = "listLayers", Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
            btnOK = new Button { Name = "btnOK", Text = Properties.Resources.BTN_OK, DialogResult = DialogResult.OK };
            btnCancel = new Button { Name = "btnCancel", Text = Properties.Resources.LABEL_CancelButton, DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(3) };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            Controls.Add(listLayers);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(360, 320);
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "LayerSelectionDialog";
            Text = Properties.Resources.IDENTITY_Layers;
            ResumeLayout(false);
            // Each layer is shown as its model name, a backslash and the layer name, so equally
            // named layers in different models can be told apart.
            listLayers.Format += delegate (object sender, ListControlConvertEventArgs e)
            {
                AFLayer layer = e.ListItem as AFLayer;
                if (layer != null)
                    e.Value = layer.Model.Name + " \\ " + layer.Name;
            };
            listLayers.ItemCheck += listLayers_ItemCheck;
        }

        /// <summary>The element whose layers are shown.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFElement AFElement
        {
            get { return mElement; }
            set { mElement = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Read-only mode disables both the list and OK, and listLayers_ItemCheck also returns
            // early on ReadOnly.
            listLayers.Enabled = !ReadOnly;
            btnOK.Enabled = !ReadOnly;
            // Without an element the list stays empty and the title keeps its plain text.
            if (mElement == null)
                return;
            Text = Properties.Resources.IDENTITY_Layers + " - " + mElement.Name;
            mFilling = true;
            try
            {
                AFNamedCollectionList<AFModel> models = AFHelper.GetAllTheModelParents(mElement, 0);
                if (models != null)
                    foreach (AFModel model in models)
                        foreach (AFLayer layer in model.Layers)
                            listLayers.Items.Add(layer, layer.Elements.Contains(mElement));
            }
            finally
            {
                // Reset in finally so an exception while listing models cannot leave every later
                // user check ignored.
                mFilling = false;
            }
        }

        private void listLayers_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (mFilling || ReadOnly || mElement == null)
                return;
            AFLayer layer = listLayers.Items[e.Index] as AFLayer;
            if (layer == null)
                return;
            try
            {
                // The model is checked out before the layer's element list changes, and this is
                // repeated for every toggle.
                AFHelper.CheckOut(layer.Model);
                if (e.NewValue == CheckState.Checked)
                {
                    // The Contains test keeps the element from being added twice when it is
                    // already a member.
                    if (!layer.Elements.Contains(mElement))
                        layer.Elements.Add(mElement);
                }
                else
                {
                    layer.Elements.Remove(mElement);
                }
            }
            catch (Exception ex)
            {
                // Setting NewValue back to CurrentValue cancels the check change, so after a
                // failed edit the list still matches the layer.
                e.NewValue = e.CurrentValue;
                DisplayErrorMessage(Text, ex);
            }
        }
    }
}
