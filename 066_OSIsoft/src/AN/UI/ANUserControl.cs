using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Notification;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Provides a Base class for a UserControl for a ModuleView.
    /// </summary>
    public partial class ANUserControl : UserControl
    {
        /// <summary>
        /// Set only through Status, so StatusChanged is raised only when the text actually changes.
        /// </summary>
        private string _status;
        private bool _isInitializing;
        private bool _needsUpdate;
        /// <summary>
        /// Not tracked while _isInitializing is true. A value set then is dropped, not saved for
        /// later.
        /// </summary>
        private bool _isDirty;
        private bool _inUpdate;
        private const string S_PINOT_HELPFILEURL = "PINotifications.chm";

        /// <summary>
        /// Event is fired when the value of the Status property changes.
        /// </summary>
        public event EventHandler StatusChanged;

        public event EventHandler IsDirtyChanged;

        /// <summary>
        /// The Status property value is displayed in the Status information panel of the DockPanel.
        /// </summary>
        public string Status
        {
            get {
                return _status;
            }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    OnStatusChanged();
                }
            }
        }

        public bool NeedsUpdate
        {
            get { return _needsUpdate; }
            set { _needsUpdate = value; }
        }

        /// <summary>
        /// Fires the StatusChanged event.
        /// </summary>
        protected virtual void OnStatusChanged()
        {
            if (StatusChanged != null)
            {
                StatusChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Indicates whether the data on this form has been changed.
        /// </summary>
        public virtual bool IsDirty
        {
            get
            {
                return _isDirty;
            }
            set
            {
                // While initializing, the assignment is ignored entirely, so loading values into
                // controls never marks the form dirty or raises IsDirtyChanged.
                if (!_isInitializing && value != _isDirty)
                {
                    _isDirty = value;
                    OnIsDirtyChanged();
                }
            }
        }

        /// <summary>
        /// Used to disable the IsDirty property change event after a UserControl has been instantiated.
        /// </summary>
        public virtual bool IsInitializing
        {
            get
            {
                return _isInitializing;
            }
            set
            {
                if (value != _isInitializing)
                {
                    _isInitializing = value;
                }
            }
        }

        #region Methods

        /// <summary>
        /// Initializes all strings that will be displayed in a form.
        /// Can be overridden by subclasses.
        /// </summary>
        protected virtual void LoadResourceStrings()
        {
        }

        /// <summary>
        /// Marks this editor for update, and performs the update if its visible.
        /// </summary>
        public void UpdateSoon()
        {
            // A visible editor refreshes at once. A hidden one only sets the flag, and
            // OnVisibleChanged runs the update the next time it becomes visible.
            if (Visible)
            {
                UpdateNow();
                return;
            }

            _needsUpdate = true;
        }

        /// <summary>
        /// Updates the UI based on current data.
        /// </summary>
        public virtual void UpdateNow()
        {
            // Overrides should call this base method so a finished update clears the pending flag.
            _needsUpdate = false;
        }

        #endregion

        #region Update Control

        /// <summary>
        /// Marks this control as being in the middle of an update, so it will not redraw itself until
        /// EndUpdate is called.
        /// </summary>
        public void BeginUpdate()
        {
            // Not nested: one EndUpdate ends the update however many BeginUpdate calls came before
            // it.
            if (!_inUpdate)
            {
                _inUpdate = true;
            }
        }

        /// <summary>
        /// Ends an update; if BeginUpdate was called, then Invalidate is called on this control.
        /// </summary>
        public void EndUpdate()
        {
            if (_inUpdate)
            {
                _inUpdate = false;
                // Painting was suppressed during the update, so this forces one repaint with the
                // final state.
                Invalidate();
            }
        }

        #endregion

        /// <summary>
        /// Whether Write access is permitted.
        /// </summary>
        public bool CanWrite(AFNotificationContactTemplate contactTemplate)
        {
            if (contactTemplate == null)
            {
                return false;
            }

            if (!contactTemplate.Security.CanWrite)
            {
                return false;
            }

            if (contactTemplate.CheckOutInfo != null && !contactTemplate.CheckOutInfo.IsCheckedOutToMe)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Whether Write access is permitted.
        /// </summary>
        protected bool CanWrite(AFContact contact)
        {
            if (contact == null)
            {
                return false;
            }

            if (!contact.Security.CanWrite)
            {
                return false;
            }

            if (contact.CheckOutInfo != null && !contact.CheckOutInfo.IsCheckedOutToMe)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Whether Write access is permitted.
        /// </summary>
        protected bool CanWrite(AFNotificationRule notificationRule)
        {
            if (notificationRule == null)
            {
                return false;
            }

            if (!notificationRule.Security.CanWrite)
            {
                return false;
            }

            if (notificationRule.CheckOutInfo != null && !notificationRule.CheckOutInfo.IsCheckedOutToMe)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Whether Write access is permitted.
        /// </summary>
        protected bool CanWrite(AFNotificationRuleTemplate notificationRuleTemplate)
        {
            if (notificationRuleTemplate == null)
            {
                return false;
            }

            if (!notificationRuleTemplate.Security.CanWrite)
            {
                return false;
            }

            if (notificationRuleTemplate.CheckOutInfo != null && !notificationRuleTemplate.CheckOutInfo.IsCheckedOutToMe)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does the additional work of loading UI Strings
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Resource strings are not loaded in the designer.
            if (!DesignMode)
            {
                LoadResourceStrings();
            }
        }

        /// <summary>
        /// Overridden Paint handler.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Skips the whole paint, background included, until EndUpdate.
            if (!_inUpdate)
            {
                base.OnPaint(e);
            }
        }

        /// <summary>
        /// Updates when visibility is changed.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            try
            {
                // The update runs before base.OnVisibleChanged, so VisibleChanged subscribers see
                // refreshed data.
                if (Visible && _needsUpdate)
                {
                    UpdateNow();
                    _needsUpdate = false;
                }
            }
            catch (Exception)
            {
                // forget it
            }
            base.OnVisibleChanged(e);
        }

        private void OnIsDirtyChanged()
        {
            if (IsDirtyChanged != null)
            {
                IsDirtyChanged(this, EventArgs.Empty);
            }
        }
    }
}
