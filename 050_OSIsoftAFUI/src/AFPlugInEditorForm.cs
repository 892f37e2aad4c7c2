/*
 * Lets a user edit a plug-in object's public properties in a property grid, and undoes edits to
 * its ConfigString when the dialog closes any way other than OK. The constructor takes a snapshot
 * of ConfigString through reflection before any editing. OnFormClosing writes that snapshot back
 * through the same PropertyInfo if the string has changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The generic editor of a plug-in instance (data reference, analysis rule, time rule, delivery
    /// channel) whose plug-in has no editor of its own, or when the user held Shift: the instance's
    /// public properties in a property grid. The configuration string is kept when the form opens,
    /// so Cancel puts it back; OK keeps what was edited. Read-only shows the grid disabled.
    /// </summary>
    public class AFPlugInEditorForm : AFDialogForm
    {
        private readonly object mPlugInObject;
        private readonly bool mReadOnly;
        /// <summary>
        /// Null when the object has no readable ConfigString or its getter threw; a null here turns
        /// off the restore in OnFormClosing.
        /// </summary>
        private readonly string mOriginalConfigString;
        private readonly PropertyInfo mConfigStringProperty;

        private PropertyGrid propertyGrid;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>For the designer.</summary>
        public AFPlugInEditorForm()
            : this(null, true)
        {
        }

        public AFPlugInEditorForm(object plugInObject, bool readOnly)
        {
            mPlugInObject = plugInObject;
            mReadOnly = readOnly;
            InitializeComponent();

            if (plugInObject != null)
            {
                // Looked up by name through reflection, so any plug-in type with a public instance
                // ConfigString takes part without a shared interface.
                mConfigStringProperty = plugInObject.GetType().GetProperty("ConfigString", BindingFlags.Public | BindingFlags.Instance);
                if (mConfigStringProperty != null && mConfigStringProperty.CanRead)
                {
                    try
                    {
                        mOriginalConfigString = mConfigStringProperty.GetValue(plugInObject, null) as string;
                    }
                    catch (Exception)
                    {
                        mOriginalConfigString = null;
                    }
                }
                Text = AFHelper.GetName(plugInObject);
            }
            // A null object, as from the designer constructor, leaves the grid empty and, since
            // that constructor passes read-only, disabled.
            propertyGrid.SelectedObject = plugInObject;
            propertyGrid.Enabled = !readOnly;
            // With OK disabled, a read-only form can only be closed without OK, and OnFormClosing
            // skips the restore in that case.
            btnOK.Enabled = !readOnly;
        }

        /// <summary>The edited plug-in instance.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object PlugInObject
        {
            get { return mPlugInObject; }
        }

        /// <summary>Cancel (or closing) puts the configuration string back as it was when the form opened.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // The base runs first so closing handlers can cancel; a cancelled close, an OK result
            // or a read-only form restores nothing.
            if (e.Cancel || DialogResult == DialogResult.OK || mReadOnly)
                return;
            if (mConfigStringProperty != null && mConfigStringProperty.CanWrite && mOriginalConfigString != null)
            {
                try
                {
                    string current = mConfigStringProperty.GetValue(mPlugInObject, null) as string;
                    // The setter is called only when the text really changed: editing "A" to "B"
                    // and then pressing Cancel sets it back to "A".
                    if (!string.Equals(current, mOriginalConfigString, StringComparison.Ordinal))
                        mConfigStringProperty.SetValue(mPlugInObject, mOriginalConfigString, null);
                }
                catch (Exception)
                {
                }
            }
        }

        private void InitializeComponent()
        {
            this.propertyGrid = new PropertyGrid();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.propertyGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.propertyGrid.Location = new Point(12, 12);
            this.propertyGrid.Size = new Size(376, 340);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.TabIndex = 0;

            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(232, 360);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "OK";
            this.btnOK.TabIndex = 1;

            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(313, 360);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";
            this.btnCancel.TabIndex = 2;

            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(400, 395);
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "AFPlugInEditorForm";
            this.Text = "Properties";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
