/*
 * Shows one system's contacts and contact templates in a read-only tree and lets the user pick a
 * single contact node. OnLoad fills the tree after the form loads: first the system's own
 * contacts, then its contact templates in sorted order. The select and double-click handlers both
 * pass the node's tag through IsContact before storing it in Contact. OK stays disabled until a
 * contact node is selected, and double-clicking a contact closes the dialog with OK directly.
 */
using System;
using System.Windows.Forms;
using NLog;
using OSIsoft.AF;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.Legacy.Common.UI
{
    /// <summary>
    /// Dialog for picking one contact of a PI System (a contact template, an AF contact or one of its
    /// delivery endpoints) to add to a group or escalation; it lists the same tree as the contacts
    /// palette. <see cref="Contact"/> holds the chosen node's object, which the caller drops on its
    /// tree like a dragged contact.
    /// </summary>
    public sealed class NotificationContactSelectionForm : Form
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        private readonly PISystem _system;
        private ANTreeView tvxContacts;
        private Button btnOK;
        private Button btnCancel;

        public NotificationContactSelectionForm(PISystem system)
        {
            _system = system;
            InitializeComponent();
        }

        /// <summary>Handed to the contacts tree (delivery channel and search support).</summary>
        public ICompatibilityHelper CompatibilityHelper
        {
            get { return tvxContacts.CompatibilityHelper; }
            set { tvxContacts.CompatibilityHelper = value; }
        }

        /// <summary>The object of the selected contact node, or null when a folder is selected.</summary>
        public object Contact { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                // BeginUpdate and EndUpdate bracket the refill so the tree repaints once, and the
                // finally block runs EndUpdate even when loading throws.
                tvxContacts.BeginUpdate();
                tvxContacts.Clear();
                // With a null system the tree stays empty, so no node can enable OK.
                if (_system != null)
                {
                    tvxContacts.AddContactToTreeview(_system);
                    AFNotificationContactTemplates contactTemplates = _system.NotificationContactTemplates;
                    contactTemplates.Sort();
                    tvxContacts.AddContactsToTreeview(contactTemplates);
                }
            }
            catch (Exception ex)
            {
                // A load failure is logged at Debug level and shown to the user, and the form
                // stays open with whatever nodes were already added.
                _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
            finally
            {
                tvxContacts.EndUpdate();
            }
        }

        /// <summary>
        /// Folder and grouping nodes carry other tags or none, so they are rejected; a null tag
        /// gives false because every type test fails on null.
        /// </summary>
        private static bool IsContact(object tag)
        {
            return tag is AFNotificationContactTemplate || tag is AFContact || tag is NotificationContactDragObject;
        }

        private void tvxContacts_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Selecting a non-contact node clears Contact, so an earlier pick does not survive a
            // move onto a folder.
            Contact = IsContact(e.Node?.Tag) ? e.Node.Tag : null;
            btnOK.Enabled = Contact != null;
        }

        private void tvxContacts_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (IsContact(e.Node?.Tag))
            {
                Contact = e.Node.Tag;
                // On a modal form, setting DialogResult closes it; a double-click on a folder
                // skips this and leaves the dialog open.
                DialogResult = DialogResult.OK;
            }
        }

        private void InitializeComponent()
        {
            tvxContacts = new ANTreeView();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();

            tvxContacts.Name = "tvxContacts";
            tvxContacts.Dock = DockStyle.Fill;
            tvxContacts.ShowCheckOuts = false;
            tvxContacts.ShowDeliveryMethods = true;
            tvxContacts.GroupItems = true;
            tvxContacts.ReadOnly = true;
            tvxContacts.AfterSelect += tvxContacts_AfterSelect;
            tvxContacts.NodeMouseDoubleClick += tvxContacts_NodeMouseDoubleClick;

            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);

            btnOK.Name = "btnOK";
            btnOK.Text = "OK";
            btnOK.Enabled = false;
            btnOK.DialogResult = DialogResult.OK;
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;

            Controls.Add(tvxContacts);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(320, 400);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "NotificationContactSelectionForm";
            Text = "Select Contact";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
