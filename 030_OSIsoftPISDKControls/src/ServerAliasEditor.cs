/*
 * Dialog for creating or renaming a PI server alias or path alias and pointing it at a server
 * chosen in the pick list. The caller prepares the edit with setAliasToEdit and ReadOnly before
 * showing it; the Load handler then arms the change handlers, which enable OK only while editing
 * is allowed and the alias text is not empty. OK writes through a new PISDK instance, closes with
 * DialogResult.OK on success, and on failure keeps the dialog open and shows the error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using OSIsoft.PISDKControls.Properties;

namespace OSIsoft.PISDKControls
{
    class ServerAliasEditor : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox aliasNameTxt;
        private System.Windows.Forms.Label aliasNameLbl;
        private System.Windows.Forms.Label srvNameLbl;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private PIServerPickList piServerPickList1;

        /// <summary>
        /// Alias name and server as they were when editing started; used to remove the old entry
        /// and to restore it if saving fails.
        /// </summary>
        private string aliasString;
        private string aliasServer;
        private bool isPathAlias, isNewAlias, isLoaded;
        PISDK.PISDKClass piSDK;
        /// <summary>
        /// Starts true, so the handlers never enable OK unless the caller sets ReadOnly to false.
        /// </summary>
        bool readOnly = true;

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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerAliasEditor));
            this.aliasNameTxt = new System.Windows.Forms.TextBox();
            this.aliasNameLbl = new System.Windows.Forms.Label();
            this.srvNameLbl = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.piServerPickList1 = new PIServerPickList();
            this.SuspendLayout();
            // 
            // aliasNameTxt
            // 
            resources.ApplyResources(this.aliasNameTxt, "aliasNameTxt");
            this.aliasNameTxt.Name = "aliasNameTxt";
            this.aliasNameTxt.TextChanged += new System.EventHandler(this.aliasNameTxt_TextChanged);
            // 
            // aliasNameLbl
            // 
            resources.ApplyResources(this.aliasNameLbl, "aliasNameLbl");
            this.aliasNameLbl.Name = "aliasNameLbl";
            // 
            // srvNameLbl
            // 
            resources.ApplyResources(this.srvNameLbl, "srvNameLbl");
            this.srvNameLbl.Name = "srvNameLbl";
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.AutoEllipsis = true;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.AutoEllipsis = true;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // piServerPickList1
            // 
            this.piServerPickList1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.piServerPickList1, "piServerPickList1");
            this.piServerPickList1.Name = "piServerPickList1";
            this.piServerPickList1.ReadOnly = true;
            this.piServerPickList1.SelectedServerNames = new string[0];
            this.piServerPickList1.ServerSortMode = PIServerPickList.SrvSortMode.None;
            this.piServerPickList1.ServersSortDirection = PIServerPickList.SrvSortDirection.None;
            this.piServerPickList1.ShowIcons = false;
            this.piServerPickList1.nodeSelectedEvent += new NodeSelectedEvent(this.piServerPickList1_nodeSelectedEvent);
            // 
            // ServerAliasEditor
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.piServerPickList1);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.srvNameLbl);
            this.Controls.Add(this.aliasNameLbl);
            this.Controls.Add(this.aliasNameTxt);
            this.Name = "ServerAliasEditor";
            this.Load += new System.EventHandler(this.ServerAliasEditor_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public ServerAliasEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// An empty aliasText marks the dialog as creating a new alias, so nothing is removed on
        /// OK; an empty srvName leaves the pick list selection as it is. Setting the text here can
        /// raise TextChanged, which is ignored until the form has loaded.
        /// </summary>
        public void setAliasToEdit(String aliasText, String srvName, bool isPathAlias)
        {
            if (aliasText == "")
                isNewAlias = true;
            aliasString = aliasText;
            aliasNameTxt.Text = aliasText;
            if (srvName != "")
                piServerPickList1.SelectedServerName = srvName;
            this.isPathAlias = isPathAlias;
            aliasServer = srvName;
        }

        public bool ReadOnly
        {
            get { return readOnly;}
            set { readOnly = value;}
        }

        private void ServerAliasEditor_Load(object sender, EventArgs e)
        {
            isLoaded = true;
        }

        /// <summary>
        /// This method verifies that the user is changing the alias - 
        /// otherwise we don't want to enable the OK button
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void aliasNameTxt_TextChanged(object sender, EventArgs e)
        {
            // Skips events raised while the caller prefills the text before the form is shown.
            if (!isLoaded)
                return;

            // Example: with ReadOnly false, typing "A" enables OK and clearing the box disables it
            // again.
            if (readOnly == false && aliasNameTxt.Text != "")
                okButton.Enabled = true;
            else
                okButton.Enabled = false;
        }

        /// <summary>
        /// This method verifies that the user is changing the alias - 
        /// otherwise we don't want to enable the OK button
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void  piServerPickList1_nodeSelectedEvent(object sender, ServerSelectedEventArgs e)
        {
            if (!isLoaded)
                return;

            // Unlike the text handler, this one only enables OK and never disables it.
            if (readOnly == false && aliasNameTxt.Text != "")
                okButton.Enabled = true;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            bool aliasRemoved = false;
            try
            {
                piSDK = new PISDK.PISDKClass();
                // A rename removes the entry under the original alias name and then adds the new
                // one. If Add throws, the original entry is added back.
                if (isNewAlias == false)
                {
                    if (isPathAlias)
                        piSDK.Servers.PathAliases.Remove(aliasString);
                    else
                        piSDK.Servers.Aliases.Remove(aliasString);
                    aliasRemoved = true;
                }
                if (isPathAlias)
                    piSDK.Servers.PathAliases.Add(aliasNameTxt.Text, piServerPickList1.SelectedServerName);
                else
                    piSDK.Servers.Aliases.Add(aliasNameTxt.Text, piServerPickList1.SelectedServerName);

                // okButton's DialogResult is None, so the dialog closes with OK only here, after
                // the add has succeeded.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                // The old entry is restored only if it was actually removed; an exception from the
                // restore is discarded so the message shown is the original failure.
                if (aliasRemoved)
                {
                    try
                    {
                        if (isPathAlias)
                            piSDK.Servers.PathAliases.Add(aliasString, aliasServer);
                        else
                            piSDK.Servers.Aliases.Add(aliasString, aliasServer);
                    }
                    catch (Exception)
                    {
                    }
                }
                // The caption is a resource string chosen by the alias kind.
                if (isPathAlias)
                    MessageBox.Show(ex.Message, Resources.ResourceManager.GetString("ALIASFRM_PTHALIASES", CultureInfo.InvariantCulture));
                else
                    MessageBox.Show(ex.Message, Resources.ResourceManager.GetString("ALIASFRM_SRVALIASES", CultureInfo.InvariantCulture));
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
