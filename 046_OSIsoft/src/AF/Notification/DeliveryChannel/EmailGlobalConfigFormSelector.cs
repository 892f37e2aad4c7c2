/*
 * Acts as a hidden, minimized host form for the email global configuration editor. When shown, it
 * creates the editor form type chosen by the compatibility shim, passing the plug-in and read-only
 * flag, and makes itself the editor's owner. It then shows the editor modally and adopts the
 * editor's dialog result, or Cancel when there is no editor type.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.Notification.DeliveryChannel
{

    public class EmailGlobalConfigFormSelector : System.Windows.Forms.Form
    {
        #region Private Member Variables
        AFPlugIn _plugin;
        bool _readOnly;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Cached after the first successful creation; while the shim gives no editor type it stays
        /// null, so each access tries again.
        /// </summary>
        Form _selectedForm = null;
        #endregion
        #region EmailGlobalConfigFormSelector Constructor
        internal EmailGlobalConfigFormSelector()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

        }

        public EmailGlobalConfigFormSelector(AFPlugIn plugin, bool readOnly) : this()
        {
            _plugin = plugin;
            _readOnly = readOnly;

            // Kept minimized and invisible so that only the editor dialog appears to the user.
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Visible = false;
        }

        #endregion

        public Form SelectedForm
        {
            get
            {
                if (_selectedForm == null)
                {
                    var shim = EmailCompatibilityShimSelector.GetShim();
                    var type = shim?.GetGlobalEditorType();
                    if (type != null)
                    {
                        // The editor type needs a constructor accepting (AFPlugIn, bool); if the
                        // created object is not a Form, the cast yields null.
                        _selectedForm = Activator.CreateInstance(type, new object[] { _plugin, _readOnly }) as Form;

                    }
                }
                if (_selectedForm != null)
                    _selectedForm.Owner = this;
                return _selectedForm;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            var form = this.SelectedForm;
            // Blocks until the editor closes; if no editor exists, this reports Cancel.
            this.DialogResult = form != null ? form.ShowDialog() : System.Windows.Forms.DialogResult.Cancel;

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // EmailGlobalConfigFormSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Name = "EmailGlobalConfigFormSelector";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Email Delivery Channel Configuration";
            this.ResumeLayout(false);

        }
        #endregion

    }
}
