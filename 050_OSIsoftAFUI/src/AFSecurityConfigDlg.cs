using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The security of an object (or of one <see cref="AFSecurityItem"/> of it, such as the
    /// elements of a database): one row for each identity with Allow or Deny and the rights
    /// (read, write, delete, execute, admin, read data, write data, subscribe, subscribe others,
    /// annotate). OK writes the rows back as the object's security string
    /// ("identity:A(r,w)|identity:D(d)"), with the children too when "Apply to children" is
    /// checked. Read-only when asked, or when the user has no admin right on the object.
    /// </summary>
    public class AFSecurityConfigDlg : AFDialogForm
    {
        /// <summary>The right tokens of the security string, in the order of the grid's columns.</summary>
        internal static readonly KeyValuePair<string, string>[] RightColumns = new[]
        {
            new KeyValuePair<string, string>("r", "Read"),
            new KeyValuePair<string, string>("w", "Write"),
            new KeyValuePair<string, string>("d", "Delete"),
            new KeyValuePair<string, string>("x", "Execute"),
            new KeyValuePair<string, string>("a", "Admin"),
            new KeyValuePair<string, string>("rd", "Read Data"),
            new KeyValuePair<string, string>("wd", "Write Data"),
            new KeyValuePair<string, string>("s", "Subscribe"),
            new KeyValuePair<string, string>("so", "Subscribe Others"),
            new KeyValuePair<string, string>("an", "Annotate"),
        };

        private const string kColIdentity = "colIdentity";
        private const string kColAllow = "colAllow";

        private readonly AFObject mAFObject;
        private readonly object mSecurable;
        private readonly AFSecurityItem mSecurityItem;
        private readonly AFSecurity mSecurity;
        private readonly bool mReadOnly;

        private Label labelObject;
        private DataGridView gridEntries;
        private Button btnAdd;
        private Button btnRemove;
        private CheckBox chkApplyToChildren;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>For the designer.</summary>
        public AFSecurityConfigDlg()
            : this(null, null, AFSecurityItem.Default, true)
        {
        }

        /// <param name="afobject">The object (null when the securable is not an AF object, e.g. a collection).</param>
        /// <param name="securable">The object or collection whose security is edited.</param>
        /// <param name="securityItem">The part of the security edited (Default for the object's own).</param>
        /// <param name="readOnly">Show only.</param>
        public AFSecurityConfigDlg(AFObject afobject, object securable, AFSecurityItem securityItem, bool readOnly)
        {
            mAFObject = afobject;
            mSecurable = securable ?? afobject;
            mSecurityItem = securityItem;
            InitializeComponent();
            HelpFile = "AF.chm";
            HelpTopic = "GUID-D6A02F42-5B5D-4D6F-A77B-0F4A2FD2F5C3.html";

            mSecurity = GetSecurity(mSecurable, securityItem);
            bool hasAdmin = false;
            try
            {
                hasAdmin = mSecurity != null && mSecurity.HasAdmin;
            }
            catch (Exception)
            {
            }
            mReadOnly = readOnly || !hasAdmin;

            labelObject.Text = string.Format(CultureInfo.CurrentCulture, "Security of {0}", AFHelper.GetName(mSecurable));
            if (mSecurity != null)
            {
                LoadEntries(mSecurity.GetSecurityString());
            }
            UpdateReadOnly();
        }

        /// <summary>
        /// The security of the object for the item: a securable object gives its own (or its
        /// item's); a collection gives the security of the part of its database (or PI System) it
        /// belongs to.
        /// </summary>
        internal static AFSecurity GetSecurity(object securable, AFSecurityItem securityItem)
        {
            IAFSecurable asSecurable = securable as IAFSecurable;
            if (asSecurable != null)
            {
                return (securityItem == AFSecurityItem.Default) ? asSecurable.Security : asSecurable.GetSecurity(securityItem);
            }
            if (securable == null)
            {
                return null;
            }
            string sddl;
            bool itemSet;
            AFSecurityItem item;
            IAFSecurable owner = AFHelper.GetSDDL(securable, out sddl, out itemSet, out item);
            if (owner == null)
            {
                return null;
            }
            return owner.GetSecurity(securityItem == AFSecurityItem.Default ? item : securityItem);
        }

        /// <summary>The security string the rows stand for.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SecurityString
        {
            get { return BuildSecurityString(); }
        }

        /// <summary>
        /// Fills the rows from a security string. An entry that does not parse is kept out of the
        /// rows (the library rejects such strings).
        /// </summary>
        internal void LoadEntries(string securityString)
        {
            gridEntries.Rows.Clear();
            if (string.IsNullOrEmpty(securityString))
                return;
            foreach (string part in securityString.Split('|'))
            {
                string entry = part.Trim();
                int colon = entry.LastIndexOf(':');
                if (colon <= 0 || colon + 2 >= entry.Length || entry[colon + 2] != '(' || !entry.EndsWith(")", StringComparison.Ordinal))
                    continue;
                char kind = char.ToUpperInvariant(entry[colon + 1]);
                if (kind != 'A' && kind != 'D')
                    continue;
                HashSet<string> tokens = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (string token in entry.Substring(colon + 3, entry.Length - colon - 4).Split(','))
                {
                    if (token.Trim().Length > 0)
                        tokens.Add(token.Trim());
                }
                object[] values = new object[2 + RightColumns.Length];
                values[0] = entry.Substring(0, colon).Trim();
                values[1] = (kind == 'A') ? "Allow" : "Deny";
                for (int i = 0; i < RightColumns.Length; i++)
                    values[2 + i] = tokens.Contains(RightColumns[i].Key);
                gridEntries.Rows.Add(values);
            }
        }

        /// <summary>
        /// The rows as a security string: "identity:A(tokens)" or "identity:D(tokens)" joined with
        /// '|'; rows without an identity are left out.
        /// </summary>
        internal string BuildSecurityString()
        {
            List<string> entries = new List<string>();
            foreach (DataGridViewRow row in gridEntries.Rows)
            {
                if (row.IsNewRow)
                    continue;
                string identity = Convert.ToString(row.Cells[kColIdentity].Value, CultureInfo.InvariantCulture);
                if (string.IsNullOrWhiteSpace(identity))
                    continue;
                List<string> tokens = new List<string>();
                for (int i = 0; i < RightColumns.Length; i++)
                {
                    object value = row.Cells[2 + i].Value;
                    if (value is bool && (bool)value)
                        tokens.Add(RightColumns[i].Key);
                }
                bool deny = string.Equals(Convert.ToString(row.Cells[kColAllow].Value, CultureInfo.InvariantCulture), "Deny", StringComparison.OrdinalIgnoreCase);
                entries.Add(string.Format(CultureInfo.InvariantCulture, "{0}:{1}({2})", identity.Trim(), deny ? "D" : "A", string.Join(",", tokens.ToArray())));
            }
            return string.Join("|", entries.ToArray());
        }

        private void UpdateReadOnly()
        {
            gridEntries.ReadOnly = mReadOnly;
            btnAdd.Enabled = !mReadOnly;
            btnRemove.Enabled = !mReadOnly;
            chkApplyToChildren.Enabled = !mReadOnly;
            btnOK.Enabled = !mReadOnly;
        }

        /// <summary>Adds a row for an identity picked from the PI System's identities (or typed).</summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            string name = null;
            PISystem system = AFHelper.GetPISystem(mSecurable);
            if (system != null && system.Supports(PISystemFeatures.SecurityIdentity))
            {
                object selection = null;
                if (AFOperations.ShowList(this, "Security Identities", system.SecurityIdentities, system, null, null, false, true, ref selection) == DialogResult.OK)
                {
                    name = AFHelper.GetName(selection);
                }
            }
            else
            {
                string text = string.Empty;
                if (AFOperations.GetUserText(this, Text, "Identity", ref text) == DialogResult.OK)
                {
                    name = text;
                }
            }
            if (string.IsNullOrWhiteSpace(name))
                return;
            object[] values = new object[2 + RightColumns.Length];
            values[0] = name.Trim();
            values[1] = "Allow";
            for (int i = 0; i < RightColumns.Length; i++)
                values[2 + i] = RightColumns[i].Key == "r" || RightColumns[i].Key == "rd";
            gridEntries.Rows.Add(values);
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (DataGridViewCell cell in gridEntries.SelectedCells)
            {
                if (!rows.Contains(cell.OwningRow) && !cell.OwningRow.IsNewRow)
                    rows.Add(cell.OwningRow);
            }
            foreach (DataGridViewRow row in rows)
                gridEntries.Rows.Remove(row);
        }

        /// <summary>Writes the rows as the security; the dialog stays open when that fails.</summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (mReadOnly || mSecurity == null)
            {
                DialogResult = DialogResult.Cancel;
                return;
            }
            try
            {
                gridEntries.EndEdit();
                string securityString = BuildSecurityString();
                if (!string.Equals(securityString, mSecurity.GetSecurityString(), StringComparison.Ordinal) || chkApplyToChildren.Checked)
                {
                    mSecurity.SetSecurityString(securityString, chkApplyToChildren.Checked);
                }
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                DialogResult = DialogResult.None;
                DisplayErrorMessage(Text, ex);
            }
        }

        private void InitializeComponent()
        {
            this.labelObject = new Label();
            this.gridEntries = new DataGridView();
            this.btnAdd = new Button();
            this.btnRemove = new Button();
            this.chkApplyToChildren = new CheckBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((ISupportInitialize)this.gridEntries).BeginInit();
            this.SuspendLayout();

            this.labelObject.AutoSize = true;
            this.labelObject.Location = new Point(9, 9);
            this.labelObject.Name = "labelObject";

            this.gridEntries.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gridEntries.Location = new Point(12, 30);
            this.gridEntries.Size = new Size(676, 300);
            this.gridEntries.Name = "gridEntries";
            this.gridEntries.AllowUserToAddRows = false;
            this.gridEntries.RowHeadersVisible = false;
            this.gridEntries.TabIndex = 0;
            DataGridViewTextBoxColumn identity = new DataGridViewTextBoxColumn();
            identity.Name = kColIdentity;
            identity.HeaderText = "Identity";
            identity.Width = 140;
            this.gridEntries.Columns.Add(identity);
            DataGridViewComboBoxColumn allow = new DataGridViewComboBoxColumn();
            allow.Name = kColAllow;
            allow.HeaderText = "Access";
            allow.Items.AddRange("Allow", "Deny");
            allow.Width = 60;
            this.gridEntries.Columns.Add(allow);
            foreach (KeyValuePair<string, string> right in RightColumns)
            {
                DataGridViewCheckBoxColumn column = new DataGridViewCheckBoxColumn();
                column.Name = "col" + right.Key;
                column.HeaderText = right.Value;
                column.Width = 47;
                this.gridEntries.Columns.Add(column);
            }

            this.btnAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnAdd.Location = new Point(12, 338);
            this.btnAdd.Size = new Size(75, 23);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Text = "Add...";
            this.btnAdd.TabIndex = 1;
            this.btnAdd.Click += new EventHandler(btnAdd_Click);

            this.btnRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnRemove.Location = new Point(93, 338);
            this.btnRemove.Size = new Size(75, 23);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Text = "Remove";
            this.btnRemove.TabIndex = 2;
            this.btnRemove.Click += new EventHandler(btnRemove_Click);

            this.chkApplyToChildren.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.chkApplyToChildren.AutoSize = true;
            this.chkApplyToChildren.Location = new Point(180, 342);
            this.chkApplyToChildren.Name = "chkApplyToChildren";
            this.chkApplyToChildren.Text = "Apply to children";
            this.chkApplyToChildren.TabIndex = 3;

            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new Point(532, 338);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "OK";
            this.btnOK.TabIndex = 4;
            this.btnOK.Click += new EventHandler(btnOK_Click);

            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(613, 338);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";
            this.btnCancel.TabIndex = 5;

            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(700, 373);
            this.Controls.Add(this.labelObject);
            this.Controls.Add(this.gridEntries);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.chkApplyToChildren);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "AFSecurityConfigDlg";
            this.Text = "Security";
            ((ISupportInitialize)this.gridEntries).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
