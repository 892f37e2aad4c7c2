// Stand-in for the Windows access-control editor dialog (aclui.dll EditSecurity), which cannot be had
// outside Windows: a plain WinForms editor of the access entries of an SDDL security descriptor. It
// lists the entries, shows the offered rights of the selected one as check boxes, lets the SDDL text be
// edited directly, and hands the result to ISecurityInfo.SetSecurity on Apply and OK.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ACLEditor
{
    public static class AclUI
    {
        /// <summary>Shows the editor modally; OK or Cancel as the user closed it.</summary>
        public static DialogResult EditSecurity(IWin32Window owner, ISecurityInfo info)
        {
            using (SecurityEditorForm form = new SecurityEditorForm(info))
            {
                return form.ShowDialog(owner);
            }
        }
    }

    public class SecurityEditorForm : Form
    {
        const uint SI_READONLY = 0x8;
        const uint SI_RESET_DACL_TREE = 0x4000;

        readonly ISecurityInfo mInfo;
        readonly List<SecurityAccess> mRights = new List<SecurityAccess>();
        readonly bool mReadOnly;
        RawSecurityDescriptor mDescriptor;
        bool mDirty;
        bool mUpdating;

        readonly ListBox entriesList = new ListBox { Name = "entriesList", Dock = DockStyle.Fill };
        readonly CheckedListBox rightsList = new CheckedListBox { Name = "rightsList", Dock = DockStyle.Fill, CheckOnClick = true };
        readonly TextBox accountBox = new TextBox { Name = "accountBox", Width = 220 };
        readonly Button addButton = new Button { Name = "addButton", Text = "Add" };
        readonly Button removeButton = new Button { Name = "removeButton", Text = "Remove" };
        readonly CheckBox childrenCheck = new CheckBox { Name = "childrenCheck", Text = "Replace permissions on all child objects", AutoSize = true };
        readonly TextBox sddlBox = new TextBox { Name = "sddlBox", Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
        readonly Label errorLabel = new Label { Name = "errorLabel", AutoSize = true, ForeColor = Color.Red };
        readonly Button okButton = new Button { Name = "okButton", Text = "OK" };
        readonly Button cancelButton = new Button { Name = "cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel };
        readonly Button applyButton = new Button { Name = "applyButton", Text = "Apply", Enabled = false };

        public SecurityEditorForm(ISecurityInfo info)
        {
            mInfo = info;
            // This stub reads only the read-only and reset-child-tree flag bits. The Windows
            // editor also offers owner, auditing and advanced pages through its other flags, which
            // this stub ignores, so here only the DACL can be edited.
            mReadOnly = (info.Flags & SI_READONLY) != 0;
            IList<SecurityAccess> all = info.GetAccessRights();
            // The basic page of the editor lists the general rights; the specific ones only when there are no general ones.
            foreach (SecurityAccess access in all)
                if ((access.Flags & SecurityAccess.General) != 0)
                    mRights.Add(access);
            if (mRights.Count == 0)
                mRights.AddRange(all);

            Text = "Permissions for " + info.ObjectName + (string.IsNullOrEmpty(info.ServerName) ? "" : " on " + info.ServerName);
            ClientSize = new Size(560, 460);
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = okButton;
            CancelButton = cancelButton;

            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 6 };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 60));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 40));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.Controls.Add(new Label { Text = "Group or user names:", AutoSize = true }, 0, 0);
            // The Windows editor shows an Allow and a Deny check box for each right. This stub
            // shows one check per right, and whether a check allows or denies follows the selected
            // entry's type.
            layout.Controls.Add(new Label { Text = "Permissions (allowed or denied as the entry says):", AutoSize = true }, 1, 0);
            layout.Controls.Add(entriesList, 0, 1);
            layout.Controls.Add(rightsList, 1, 1);
            FlowLayoutPanel accountRow = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill };
            accountRow.Controls.AddRange(new Control[] { accountBox, addButton, removeButton });
            layout.Controls.Add(accountRow, 0, 2);
            layout.Controls.Add(childrenCheck, 1, 2);
            layout.Controls.Add(new Label { Text = "Security descriptor (SDDL):", AutoSize = true }, 0, 3);
            layout.Controls.Add(errorLabel, 1, 3);
            layout.Controls.Add(sddlBox, 0, 4);
            layout.SetColumnSpan(sddlBox, 2);
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { applyButton, cancelButton, okButton });
            layout.Controls.Add(buttons, 0, 5);
            layout.SetColumnSpan(buttons, 2);
            Controls.Add(layout);

            foreach (SecurityAccess access in mRights)
                rightsList.Items.Add(access);
            childrenCheck.Visible = (info.Flags & SI_RESET_DACL_TREE) != 0;
            entriesList.SelectedIndexChanged += (s, e) => ShowRights();
            rightsList.ItemCheck += RightsList_ItemCheck;
            addButton.Click += (s, e) => AddEntry();
            removeButton.Click += (s, e) => RemoveEntry();
            childrenCheck.CheckedChanged += (s, e) => SetDirty();
            sddlBox.Validated += (s, e) => ParseSddl(sddlBox.Text);
            applyButton.Click += (s, e) => Save();
            okButton.Click += (s, e) => { Save(); DialogResult = DialogResult.OK; };
            foreach (Control control in new Control[] { rightsList, accountBox, addButton, removeButton, childrenCheck })
                control.Enabled = !mReadOnly;
            sddlBox.ReadOnly = mReadOnly;

            ParseSddl(info.GetSecurity());
            mDirty = false;
            applyButton.Enabled = false;
        }

        // Mono's SDDL parser reads a SID followed by "D:" as one invalid SID, so owner and group are split off first.
        static readonly Regex OwnerGroup = new Regex(@"^(?:O:(?<o>S-[0-9-]+|[A-Z]{2}))?(?:G:(?<g>S-[0-9-]+|[A-Z]{2}))?(?<rest>.*)$", RegexOptions.Singleline);

        static RawSecurityDescriptor Parse(string sddl)
        {
            Match match = OwnerGroup.Match((sddl ?? "").Trim());
            RawSecurityDescriptor descriptor = new RawSecurityDescriptor(match.Groups["rest"].Value);
            if (match.Groups["o"].Success)
                descriptor.Owner = new SecurityIdentifier(match.Groups["o"].Value);
            if (match.Groups["g"].Success)
                descriptor.Group = new SecurityIdentifier(match.Groups["g"].Value);
            return descriptor;
        }

        void ParseSddl(string sddl)
        {
            try
            {
                RawSecurityDescriptor descriptor = Parse(sddl);
                if (descriptor.DiscretionaryAcl != null)
                    foreach (GenericAce ace in descriptor.DiscretionaryAcl)
                        if (ace is KnownAce known)
                            known.AccessMask = (int)mInfo.MapGeneric((uint)known.AccessMask);
                mDescriptor = descriptor;
                errorLabel.Text = "";
                if (mDescriptor.GetSddlForm(AccessControlSections.All) != sddl)
                    SetDirty();
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException)
            {
                errorLabel.Text = "Not a valid security descriptor: " + ex.Message;
                if (mDescriptor == null)
                    mDescriptor = Parse("");
            }
            ShowEntries();
        }

        void ShowEntries()
        {
            int selected = entriesList.SelectedIndex;
            entriesList.Items.Clear();
            if (mDescriptor.DiscretionaryAcl != null)
                foreach (GenericAce ace in mDescriptor.DiscretionaryAcl)
                    entriesList.Items.Add(Describe(ace));
            if (entriesList.Items.Count > 0)
                entriesList.SelectedIndex = Math.Max(0, Math.Min(selected, entriesList.Items.Count - 1));
            sddlBox.Text = mDescriptor.GetSddlForm(AccessControlSections.All);
            ShowRights();
        }

        static string Describe(GenericAce ace)
        {
            KnownAce known = ace as KnownAce;
            if (known == null)
                return ace.AceType.ToString();
            string name = known.SecurityIdentifier.Value;
            try
            {
                name = known.SecurityIdentifier.Translate(typeof(NTAccount)).Value;
            }
            catch (Exception)
            {
                // Unknown to this machine: the SID is shown as it is.
            }
            bool deny = ace.AceType == AceType.AccessDenied || ace.AceType == AceType.AccessDeniedObject;
            return (deny ? "Deny: " : "Allow: ") + name;
        }

        KnownAce SelectedAce
        {
            get
            {
                int index = entriesList.SelectedIndex;
                if (index < 0 || mDescriptor.DiscretionaryAcl == null || index >= mDescriptor.DiscretionaryAcl.Count)
                    return null;
                return mDescriptor.DiscretionaryAcl[index] as KnownAce;
            }
        }

        void ShowRights()
        {
            KnownAce ace = SelectedAce;
            mUpdating = true;
            for (int i = 0; i < mRights.Count; i++)
                rightsList.SetItemChecked(i, ace != null && IsGranted((uint)ace.AccessMask, mRights[i].Mask));
            mUpdating = false;
            rightsList.Enabled = ace != null && !mReadOnly;
        }

        static bool IsGranted(uint mask, uint right) => right != 0 && (mask & right) == right;

        void RightsList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            KnownAce ace = SelectedAce;
            if (mUpdating || ace == null)
                return;
            uint right = mRights[e.Index].Mask;
            uint mask = (uint)ace.AccessMask;
            mask = e.NewValue == CheckState.Checked ? mask | right : mask & ~right;
            ace.AccessMask = (int)mask;
            mUpdating = true;
            for (int i = 0; i < mRights.Count; i++)
                if (i != e.Index)
                    rightsList.SetItemChecked(i, IsGranted(mask, mRights[i].Mask));
            mUpdating = false;
            e.NewValue = IsGranted(mask, right) ? CheckState.Checked : CheckState.Unchecked;
            sddlBox.Text = mDescriptor.GetSddlForm(AccessControlSections.All);
            SetDirty();
        }

        void AddEntry()
        {
            SecurityIdentifier sid;
            try
            {
                // Windows picks an account through its object picker dialog. This stub instead
                // takes a typed account name or a SID string beginning with S-.
                string account = accountBox.Text.Trim();
                sid = account.StartsWith("S-", StringComparison.OrdinalIgnoreCase)
                    ? new SecurityIdentifier(account)
                    : (SecurityIdentifier)new NTAccount(account).Translate(typeof(SecurityIdentifier));
            }
            catch (Exception ex)
            {
                errorLabel.Text = "Unknown account: " + ex.Message;
                return;
            }
            if (mDescriptor.DiscretionaryAcl == null)
                mDescriptor.DiscretionaryAcl = new RawAcl(GenericAcl.AclRevision, 1);
            RawAcl acl = mDescriptor.DiscretionaryAcl;
            acl.InsertAce(acl.Count, new CommonAce(AceFlags.None, AceQualifier.AccessAllowed, 0, sid, false, null));
            entriesList.SelectedIndex = -1;
            ShowEntries();
            entriesList.SelectedIndex = entriesList.Items.Count - 1;
            accountBox.Text = "";
            SetDirty();
        }

        void RemoveEntry()
        {
            int index = entriesList.SelectedIndex;
            if (index < 0 || SelectedAce == null)
                return;
            mDescriptor.DiscretionaryAcl.RemoveAce(index);
            ShowEntries();
            SetDirty();
        }

        void SetDirty()
        {
            mDirty = true;
            applyButton.Enabled = !mReadOnly;
        }

        void Save()
        {
            if (!mDirty || mReadOnly)
                return;
            mInfo.SetSecurity(mDescriptor.GetSddlForm(AccessControlSections.All), childrenCheck.Visible && childrenCheck.Checked);
            mDirty = false;
            applyButton.Enabled = false;
        }
    }
}
