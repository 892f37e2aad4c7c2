/*
 * Hosts five editor panels that fill the same area, and shows only the one that suits the object
 * assigned to SelectedContact. That object can be a drag wrapper around a contact, a notification
 * contact template, or a contact. The constructor builds the panels hidden and stacked. The
 * SelectedContact setter hides them all, picks one by the object's type and kind, hands it the
 * object and raises SelectedContactChanged. ScrapeUI, SelectNameField and ApplyChanges then act
 * through whichever panel is visible, so they depend on an earlier selection having shown one.
 * Errors in the constructor, the ReadOnly and SelectedContact setters and SelectNameField are
 * traced and shown in a message rather than rethrown.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.PINotifications.Legacy.Common;
using OSIsoft.PINotifications.Legacy.Common.UI;

namespace OSIsoft.PINotifications.Legacy.AFExplorer.PlugIns
{
    /// <summary>
    /// This is the main control used by the ANContactPlugIn. It swaps between 5 different editing panels depending on what kind of contact is selected in the tree.
    /// </summary>
    internal sealed class ANContactViewer : ANUserControl
    {
        /// <summary>
        /// One logger shared by all instances; it is used only at Trace level, to record exceptions
        /// caught before they are shown to the user.
        /// </summary>
        private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The five panels are created once in the constructor and kept for the viewer's lifetime;
        /// after that only their Visible flags and contents change as the selection moves.
        /// </summary>
        private ANContactViewControl _afContactViewControl;
        private ANGroupContactViewControl _afContactGroupViewControl;
        private GroupViewControl _groupViewControl;
        private EscalationViewControl _escalationViewControl;
        private IndividualContactViewControl _individualViewControl;

        /// <summary>
        /// Holds whatever object was last assigned, with no type restriction; assigning null clears
        /// it.
        /// </summary>
        private object _selectedContact;
        /// <summary>
        /// Kept here and forwarded to the escalation and group panels whenever it is set.
        /// </summary>
        private ICompatibilityHelper _compatibilityHelper;

        private IContainer components;

        /// <summary>
        /// Raised at the end of every SelectedContact assignment that completes without an
        /// exception, including null and reassigning the same object.
        /// </summary>
        internal event EventHandler SelectedContactChanged;

        [SuppressMessage("ReSharper", "ObjectCreationAsStatement")]
        internal ANContactViewer()
        {
            try
            {
                InitializeComponent();

                _afContactViewControl = new ANContactViewControl();
                _afContactGroupViewControl = new ANGroupContactViewControl();
                _groupViewControl = new GroupViewControl();
                _escalationViewControl = new EscalationViewControl();
                _individualViewControl = new IndividualContactViewControl();

                // At runtime every panel starts hidden until a selection is made; in the designer
                // only the contact panel is made visible.
                if (!DesignMode)
                {
                    _afContactViewControl.Visible = false;
                    _afContactGroupViewControl.Visible = false;
                    _groupViewControl.Visible = false;
                    _escalationViewControl.Visible = false;
                    _individualViewControl.Visible = false;
                }
                else
                {
                    _afContactViewControl.Visible = true;
                }

                // All panels fill the whole client area and overlap, so their Visible flags alone
                // decide which one the user sees.
                _afContactViewControl.Dock = DockStyle.Fill;
                _afContactGroupViewControl.Dock = DockStyle.Fill;
                _groupViewControl.Dock = DockStyle.Fill;
                _escalationViewControl.Dock = DockStyle.Fill;
                _individualViewControl.Dock = DockStyle.Fill;

                Controls.AddRange(new Control[] { _afContactViewControl, _afContactGroupViewControl, _groupViewControl, _escalationViewControl, _individualViewControl });
            }
            catch (Exception ex)
            {
                // A failure here is logged and shown, not rethrown, so construction completes even
                // if some panels were not fully set up.
                _Logger.Trace(ex, "Error in constructor on ANContactViewer");
                ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
        }
        public ICompatibilityHelper CompatibilityHelper
        {
            get { return _compatibilityHelper; }
            // Only the escalation and group panels receive the helper; the other three panels are
            // not given it.
            set
            {
                _compatibilityHelper = value;
                _escalationViewControl.CompatibilityHelper = _compatibilityHelper;
                _groupViewControl.CompatibilityHelper = _compatibilityHelper;
            }
        }

        public bool ReadOnly
        {
            get { return _afContactGroupViewControl != null && _afContactViewControl.ReadOnly; }
            // The new value is compared with the contact panel's current flag only; when they
            // already match, none of the panels is touched, so a second identical assignment does
            // nothing.
            set
            {
                try
                {
                    if (_afContactViewControl.ReadOnly != value)
                    {
                        _afContactViewControl.ReadOnly = value;
                        _escalationViewControl.ReadOnly = value;
                        _groupViewControl.ReadOnly = value;
                        _individualViewControl.ReadOnly = value;
                    }
                }
                catch (Exception ex)
                {
                    _Logger.Trace(ex, string.Format("Error setting Readonly to {0}", value));
                    ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
                }
            }
        }

        [SuppressMessage("ReSharper", "ObjectCreationAsStatement")]
        internal object SelectedContact
        {
            get { return _selectedContact; }
            set
            {
                try
                {
                    // Hide all child controls just in case there are exceptions below that leave the control in a partially-unusable state
                    if (value == null)
                    {
                        _afContactViewControl.Visible = false;
                        _afContactGroupViewControl.Visible = false;
                        _escalationViewControl.Visible = false;
                        _groupViewControl.Visible = false;
                        _individualViewControl.Visible = false;
                        _selectedContact = null;
                    }
                    else
                    {
                        // The new object is stored before the panels are reset, so the getter
                        // already returns it even if a later step throws.
                        _selectedContact = value;

                        // For each panel, IsInitializing is set just for the duration of hiding it
                        // and cleared again before moving on to the next panel.
                        _afContactViewControl.IsInitializing = true;
                        _afContactViewControl.Visible = false;
                        _afContactViewControl.IsInitializing = false;
                        _afContactGroupViewControl.IsInitializing = true;
                        _afContactGroupViewControl.Visible = false;
                        _afContactGroupViewControl.IsInitializing = false;

                        _escalationViewControl.IsInitializing = true;
                        _escalationViewControl.Visible = false;
                        _escalationViewControl.IsInitializing = false;
                        _groupViewControl.IsInitializing = true;
                        _groupViewControl.Visible = false;
                        _groupViewControl.IsInitializing = false;
                        _individualViewControl.IsInitializing = true;
                        _individualViewControl.Visible = false;
                        _individualViewControl.IsInitializing = false;

                        // Status is cleared so a message from an earlier selection does not carry
                        // over; only the drag branch with a delivery channel plug-in sets it
                        // again.
                        Status = string.Empty;

                        // Types are tested in a fixed order: drag wrapper first, then contact
                        // template, then plain contact. Any other object leaves every panel hidden
                        // but is still stored and still raises the event.
                        var dragObject = _selectedContact as NotificationContactDragObject;
                        if (dragObject != null)
                        {
                            AFContact afContact = dragObject.Contact;
                            // A dragged contact that comes with a delivery channel plug-in gets no
                            // panel; the status shows the no-rights message and the individual
                            // panel's template is cleared.
                            if (dragObject.DeliveryChannelPlugIn != null)
                            {
                                Status = LocalizedResources.N_NoRightsToEditObject;
                                _individualViewControl.Visible = false;
                                _individualViewControl.SelectedContactTemplate = null;
                            }
                            else
                            {
                                // Contact types other than Individual and Group match no case, so
                                // no panel is shown.
                                switch (afContact.ContactType)
                                {
                                    case AFContactType.Individual:
                                        // In the drag case the panel is undocked and the viewer
                                        // auto-sized while the contact is loaded, then Fill
                                        // docking is restored and AutoSize turned off; the group
                                        // case restores these two in the opposite order.
                                        _afContactViewControl.Dock = DockStyle.None;
                                        AutoSize = true;
                                        _afContactViewControl.Visible = true;
                                        _afContactViewControl.SelectedContact = afContact;
                                        _afContactViewControl.Dock = DockStyle.Fill;
                                        AutoSize = false;
                                        break;

                                    case AFContactType.Group:
                                        _afContactGroupViewControl.Dock = DockStyle.None;
                                        AutoSize = true;
                                        _afContactGroupViewControl.Visible = true;
                                        _afContactGroupViewControl.SelectedContact = afContact;
                                        AutoSize = false;
                                        _afContactGroupViewControl.Dock = DockStyle.Fill;
                                        break;
                                }
                            }
                        }
                        else
                        {
                            var ancTemplate = _selectedContact as AFNotificationContactTemplate;
                            if (ancTemplate != null)
                            {
                                // Each flag is true only for its own kind, so at most one template
                                // panel becomes visible, and none does for any other kind.
                                _escalationViewControl.Visible = ancTemplate.ContactType == AFNotificationContactType.Escalation;
                                _groupViewControl.Visible = ancTemplate.ContactType == AFNotificationContactType.Group;
                                _individualViewControl.Visible = ancTemplate.ContactType == AFNotificationContactType.Individual;

                                // The template is handed to its panel only after visibility is
                                // settled.
                                switch (ancTemplate.ContactType)
                                {
                                    case AFNotificationContactType.Escalation:
                                        _escalationViewControl.SelectedContactTemplate = ancTemplate;
                                        break;
                                    case AFNotificationContactType.Group:
                                        _groupViewControl.DisplayedContactTemplate = ancTemplate;
                                        break;
                                    case AFNotificationContactType.Individual:
                                        _individualViewControl.SelectedContactTemplate = ancTemplate;
                                        break;
                                }
                            }
                            else
                            {
                                // Plain contacts are loaded without the undocking and AutoSize
                                // steps used for dragged contacts.
                                var afContact = _selectedContact as AFContact;
                                if (afContact != null)
                                {
                                    switch (afContact.ContactType)
                                    {
                                        case AFContactType.Individual:
                                            _afContactViewControl.Visible = true;
                                            _afContactViewControl.SelectedContact = afContact;
                                            break;

                                        case AFContactType.Group:
                                            _afContactGroupViewControl.Visible = true;
                                            _afContactGroupViewControl.SelectedContact = afContact;
                                            break;
                                    }
                                }
                            }
                        }
                    }
                    // Reached for null as well as for any stored object, so listeners are told
                    // about cleared selections too.
                    OnSelectedContactChanged();
                }
                catch (Exception ex)
                {
                    // string.Format renders a null value as empty text in the trace message.
                    _Logger.Trace(ex, string.Format("Error setting SelectedContact to {0}", value));
                    ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
                }
            }
        }

        public override void UpdateNow()
        {
            // Reassigning the stored object reruns the whole setter, which rebuilds the visible
            // panel from that object and raises SelectedContactChanged again, all before the base
            // update runs.
            SelectedContact = SelectedContact;
            base.UpdateNow();
        }

        /// <summary>
        /// Pushes any values from the UI into their contacts.
        /// </summary>
        public void ScrapeUI()
        {
            // Panels are tested in a fixed order and only the first visible one is scraped; with
            // no panel visible the call does nothing.
            if (_afContactViewControl.Visible)
                _afContactViewControl.ScrapeUI();
            else if (_escalationViewControl.Visible)
                _escalationViewControl.ScrapeUI();
            else if (_groupViewControl.Visible)
                _groupViewControl.ScrapeUI();
            else if (_individualViewControl.Visible)
                _individualViewControl.ScrapeUI();                
        }

        /// <summary>
        /// Selects just the name field for renaming purposes.
        /// </summary>
        internal void SelectNameField()
        {
            try
            {
                // Same fixed order as ScrapeUI; only the first visible panel selects its name
                // field.
                if (_afContactViewControl.Visible)
                    _afContactViewControl.SelectNameField();
                else if (_escalationViewControl.Visible)
                    _escalationViewControl.SelectNameField();
                else if (_groupViewControl.Visible)
                    _groupViewControl.SelectNameField();
                else if (_individualViewControl.Visible)
                    _individualViewControl.SelectNameField();

                // Focus then moves to the viewer itself, whichever panel handled the call, and
                // even when none did.
                Focus();
            }
            catch (Exception ex)
            {
                _Logger.Trace(ex, "Error during SelectNameField()");
                ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
        }

        /// <summary>
        /// Pushes any values from the UI into their contacts and applies all changes.
        /// </summary>
        internal void ApplyChanges()
        {
            // ScrapeUI runs first so edits still in the visible panel reach the object before its
            // changes are applied.
            ScrapeUI();
            var contact = _selectedContact as AFContact;
            if (contact != null)
            {
                // A contact already marked deleted is skipped. A drag wrapper or any other object
                // matches neither cast, so nothing is applied for it.
                if (!contact.IsDeleted)
                    contact.ApplyChanges();
            }
            else
            {
                var contactTemplate = _selectedContact as AFNotificationContactTemplate;
                if (contactTemplate != null && !contactTemplate.IsDeleted)
                    contactTemplate.ApplyChanges();
            }
        }


        private void OnSelectedContactChanged()
        {
            // The null-conditional call does nothing when no handler is attached.
            SelectedContactChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            // Base disposal runs in every case, after the components container when there is one.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while resources from this type's resource file are applied, and then
        /// resumed without forcing an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ANContactViewer));
            SuspendLayout();
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Name = "ANContactViewer";
            ResumeLayout(false);
        }
    }
}
