/*
 * Shows a modal dialog that asks for a name and returns it trimmed through NewName with
 * DialogResult.OK. It rejects blank input and any name found in AlreadyUsedNames.
 * InitializeShowDialog copies NewName into the text box, so callers set NewName to prefill it.
 * Setting AFObject also updates IsSecurityReadOnly from that object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    internal class GetNameDialog : AFFormBase
    {
        protected object mAFObject;
        protected string mNewName = null;

        private StringList mAlreadyUsedNames;

        private IContainer components;
        private Button btnOK;
        private Button btnClose;
        private Label label1;
        private TextBox txtNewName;

        [Localizable(true)]
        public string NewName
        {
            get { return mNewName; }
            set { mNewName = value; }
        }

        public StringList AlreadyUsedNames
        {
            get { return mAlreadyUsedNames; }
            set { mAlreadyUsedNames = value; }
        }

        public object AFObject
        {
            get { return mAFObject; }
            set
            {
                mAFObject = value;
                // A null object leaves IsSecurityReadOnly as it was; only a non-null object
                // recomputes it.
                if (value != null)
                    IsSecurityReadOnly = AFHelper.IsSecurityReadOnly(value);
            }
        }

        public GetNameDialog()
        {
            InitializeComponent();
        }

        private bool AlreadyUsed(string name)
        {
            // With no list, or an empty one, every name counts as unused. The check ignores case
            // under the current culture, so "Pump" matches "pump".
            if (AlreadyUsedNames != null && AlreadyUsedNames.Count > 0)
                return AlreadyUsedNames.Contains(name, StringComparison.CurrentCultureIgnoreCase);
            return false;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The caption is replaced by the object's identity string whenever that string is
            // non-empty, before the name is checked.
            var name = AFHelper.GetIdentityString(AFObject);
            if (!string.IsNullOrEmpty(name))
                Text = name;
            // Trimming stores "  Tank1 " as "Tank1" and makes whitespace-only input count as
            // empty.
            var newName = txtNewName.Text.Trim();
            var result = DialogResult.None;
            if (!string.IsNullOrEmpty(newName))
            {
                if (!AlreadyUsed(newName))
                {
                    NewName = newName;
                    result = DialogResult.OK;
                }
                else
                {
                    var errorMsg = string.Format(Resources.ERR_NameIsDuplicate, newName);
                    DisplayErrorMessage(null, errorMsg);
                }
            }
            else
            {
                MessageBox.Show(this, Resources.ERR_NameCannotBeEmpty);
            }
            // After an error the result stays None, so the dialog remains open for the user to
            // correct the name.
            DialogResult = result;
        }

        protected override void InitializeShowDialog()
        {
            // Null and empty NewName both clear the box, so text from an earlier showing is not
            // kept.
            if (!string.IsNullOrEmpty(NewName))
                txtNewName.Text = NewName;
            else
                txtNewName.Text = string.Empty;
        }

        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();
            if (!AutoLayoutChildren)
                return;
            // Any layout exception is discarded, and finally still resumes layout and clears
            // Initializing.
            try
            {
                Initializing = true;
                SuspendLayout();
                DrawingHelper.LayoutFromHorizontalRight(new Control[] {btnOK, btnClose});
            }
            catch
            {
            }
            finally
            {
                ResumeLayout();
                Initializing = false;
            }
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            // The help file opens only when the base handler left the event unhandled and a topic
            // is set.
            if (hevent.Handled)
                return;
            if (!string.IsNullOrEmpty(HelpTopic))
            {
                AFHelp.ShowHelpTopic(@"AF.chm", HelpTopic);
                hevent.Handled = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// btnOK has no DialogResult of its own, so btnOK_Click decides whether the dialog closes;
        /// btnClose is the CancelButton, so Escape also returns Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(GetNameDialog));
            btnOK = new Button();
            btnClose = new Button();
            label1 = new Label();
            txtNewName = new TextBox();
            SuspendLayout();
            //
            // btnOK
            //
            resources.ApplyResources(btnOK, "btnOK");
            btnOK.Name = "btnOK";
            btnOK.Click += btnOK_Click;
            //
            // btnClose
            //
            resources.ApplyResources(btnClose, "btnClose");
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Name = "btnClose";
            //
            // label1
            //
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            //
            // txtNewName
            //
            resources.ApplyResources(txtNewName, "txtNewName");
            txtNewName.Name = "txtNewName";
            //
            // GetNameDialog
            //
            AcceptButton = btnOK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnClose;
            Controls.Add(txtNewName);
            Controls.Add(label1);
            Controls.Add(btnOK);
            Controls.Add(btnClose);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "GetNameDialog";
            ShowIcon = false;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
