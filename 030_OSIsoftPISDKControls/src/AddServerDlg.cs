/*
 * Collects a server name, an optional default user and password, a port and a connection type, and
 * adds the server to the PI SDK server list when OK is pressed. OK stays disabled until the name,
 * connection type and port are all non-empty. Loading the form and editing the port both reuse the
 * name-change handler for that check. The expand button switches between a short layout, which
 * hides the connection-type controls and locks the port list, and a taller one that shows them.
 */
using System;
using System.Windows.Forms;
using OSIsoft.PISDKControls.Properties;

namespace OSIsoft.PISDKControls
{
    internal partial class AddServerDlg : Form
    {
        #region Constants
        /// <summary>
        /// A form height below this counts as collapsed, so expandBtn_Click grows the form; at or
        /// above it the form shrinks.
        /// </summary>
        private const int collapsedHeigthLimit = 150;
        /// <summary>
        /// Height used when expanded; it is set as MaximumSize as well, so the form cannot be
        /// dragged any taller.
        /// </summary>
        private const int normalHeigth = 200;
        private const int minimizedHeigth = 125;
        #endregion

        # region Constructor
        public AddServerDlg()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Starts with the first connection type (and its port) chosen, and OK disabled until a
        /// server name is typed.
        /// </summary>
        private void AddServerDlg_Load(object sender, EventArgs e)
        {
            if (this.connTypeCmb.Items.Count > 0)
            {
                this.connTypeCmb.SelectedIndex = 0;
            }
            this.fqdnTxt_TextChanged(sender, e);
        }

        private void connTypeCmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The port list is indexed in step with the connection-type list, so choosing the i-th
            // type picks the i-th port. portNoCmb must therefore hold at least as many items as
            // connTypeCmb.
            this.portNoCmb.SelectedIndex = this.connTypeCmb.SelectedIndex;
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            using (new TraceUtils.TraceSection("AddServerDlg.okBtn", 1))
            {
                try
                {

                    // Builds a semicolon-separated option string from the fields. For example,
                    // user "u", no password, port "123" and type "T" give "UID=u;port=123;T".
                    // Empty user or password fields are left out entirely.
                    string options = "";
                    if (String.IsNullOrEmpty(defUserTxt.Text) == false)
                    {
                        options = "UID=" + this.defUserTxt.Text + ";";
                    }
                    if (String.IsNullOrEmpty(pwdTxt.Text) == false)
                    {
                        options = options + "PWD=" + this.pwdTxt.Text + ";";
                    }
                    options = options + "port=" + this.portNoCmb.Text + ";";
                    options = options + this.connTypeCmb.Text;

                    PISDK.PISDKClass pisdk = new PISDK.PISDKClass();

                    // The connection type is passed twice, as the last option and as its own
                    // argument, and the checkbox state is the final flag. Any exception from here
                    // on is caught below, so the dialog stays open and shows the message.
                    pisdk.Servers.Add(this.fqdnTxt.Text, options, (string)this.connTypeCmb.SelectedItem, this.confirmCB.Checked);

                    // DialogResult is set only on success, so a failed add leaves the dialog open
                    // for the user to correct the input.
                    this.DialogResult = DialogResult.OK;
                }
                catch (Exception eX)
                {
                    MessageBox.Show(this, eX.Message, Resources.PL_ERRHDLR_TITLE, MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
            }
        }

        private void fqdnTxt_TextChanged(object sender, EventArgs e)
        {

            bool enabled = true;
            if (string.IsNullOrEmpty(this.fqdnTxt.Text) ||
                string.IsNullOrEmpty(this.connTypeCmb.Text) ||
                string.IsNullOrEmpty(this.portNoCmb.Text))
            {
                enabled = false;
            }

            this.okBtn.Enabled = enabled;
        }
        private void portNoCmb_TextChanged(object sender, EventArgs e)
        {
            fqdnTxt_TextChanged(sender, e);
        }
        private void expandBtn_Click(object sender, EventArgs e)
        {
            // Visibility is decided from the height before the resize. A form under 150 is
            // collapsed, so these controls become visible as it expands.
            this.confirmCB.Visible = this.connTypeCmb.Visible = this.lblConnType.Visible = (this.Height < collapsedHeigthLimit);
            if (this.Height < collapsedHeigthLimit)
            {
                this.expandbutton.Image = Resources.Collapse_16;
                this.portNoCmb.Enabled = true;

                // The width is kept, and the height is capped through MaximumSize before Size is
                // set to that cap.
                this.MaximumSize = new System.Drawing.Size(this.Width, normalHeigth);
                this.Size = this.MaximumSize;
            }
            else
            {
                this.portNoCmb.Enabled = false;
                this.expandbutton.Image = Resources.Expand_16;
                this.MaximumSize = new System.Drawing.Size(this.Width, minimizedHeigth);
                this.Size = this.MaximumSize;
            }

        }
        #endregion Event handlers
    }
}
