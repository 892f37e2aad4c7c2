using System;
using System.ComponentModel;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Notification;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Base class for AN output specific user control toolkit.
    /// </summary>
    public class ANUserControl : UserControl
    {
        private string _status;

        private bool _isInitializing = false;
        private bool _needsUpdate = false;
        private bool _isDirty = false;
        private bool _inUpdate = false;

        /// <summary>
        /// Provides an event for consumers to subscribe for Status changes.
        /// </summary>
        [Browsable(false)]
        public event EventHandler StatusChanged;

        /// <summary>
        /// Provides an event for consumers to subscribe for IsDirty changes.
        /// </summary>
        public event EventHandler IsDirtyChanged;

        /// <summary>
        /// Indicates the last action if any
        /// </summary>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Advanced)]
        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                // Assigning the same text, including null over null, raises no event.
                if (_status != value)
                {
                    _status = value;
                    OnStatusChanged();
                }
            }
        }

        /// <summary>
        /// Gets a bool value indicating whether some pending work is to be done in UpdateNow)
        /// </summary>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)]
        public bool NeedsUpdate
        {
            get
            {
                return _needsUpdate;
            }
            set
            {
                // Setting this directly neither runs nor cancels an update. It only changes what
                // happens the next time the control becomes visible.
                _needsUpdate = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the user has made changes; raises IsDirtyChanged when the value changes. Ignored while initializing.
        /// </summary>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool IsDirty
        {
            get
            {
                return _isDirty;
            }
            set
            {
                // While initializing, the new value is dropped rather than deferred. The flag
                // keeps its old value once IsInitializing is cleared, and clearing it raises
                // nothing.
                if (!_isInitializing)
                {
                    if (value != _isDirty)
                    {
                        _isDirty = value;
                        OnIsDirtyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether control is still initializing. Set to true to suppress notifications.
        /// </summary>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)]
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

        /// <summary>
        /// Updates the UI if visible, otherwise wait until the next time the control is visible.
        /// Useful for batching updates when the control is invisible, otherwise a tight update loop could occur.
        /// </summary>
        public void UpdateSoon()
        {
            // Visible is false when any parent is hidden, not only this control. Repeated calls
            // while hidden collapse into a single UpdateNow the next time the control is shown.
            if (this.Visible)
            {
                UpdateNow();
            }
            else
            {
                // Only a flag is set, so no work happens until OnVisibleChanged sees the control
                // become visible.
                _needsUpdate = true;
            }
        }

        /// <summary>
        /// Derived controls should override this method to update the display to match any underlying changes. 
        /// </summary>
        public virtual void UpdateNow()
        {
            // Overrides should call this so that a pending update from UpdateSoon is not repeated.
            _needsUpdate = false;
        }

        /// <summary>
        /// Suspends painting of the control until EndUpdate is called.
        /// Pair each call with EndUpdate.
        /// Example: BeginUpate(); try { DoWork(); } finally { EndUpdate() };
        /// </summary>
        public void BeginUpdate()
        {
            // Calls don't nest. A second BeginUpdate is a no-op, and the first EndUpdate resumes
            // painting no matter how many BeginUpdate calls came before.
            if (!_inUpdate)
            {
                _inUpdate = true;
            }
        }

        /// <summary>
        /// Resumes painting of the control and invalidates it.
        /// Pair each call with BeginUpdate.
        /// Example: BeginUpate(); try { DoWork(); } finally { EndUpdate() };
        /// </summary>
        public void EndUpdate()
        {
            // Only invalidates if an update was in progress, so an unpaired EndUpdate causes no
            // repaint.
            if (_inUpdate)
            {
                _inUpdate = false;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Returns true if write access to this entity is allowed.
        /// </summary>
        /// <returns>true if write access to this entity is allowed.</returns>
        public bool CanWrite(AFNotificationContactTemplate contactTemplate)
        {
            // Null yields false rather than an exception, so callers may pass an unselected
            // entity.
            if (contactTemplate == null)
            {
                return false;
            }

            // we first check just if we think we can write
            if (!contactTemplate.Security.CanWrite)
            {
                return false;
            }

            // then we check that, if there is a checkout status: 
            if (contactTemplate.CheckOutInfo != null)
            {
                // the entity isn't properly checked out to this user
                if (!contactTemplate.CheckOutInfo.IsCheckedOutToMe)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true if write access to this entity is allowed.
        /// </summary>
        /// <returns>true if write access to this entity is allowed.</returns>
        protected bool CanWrite(AFContact contact)
        {
            if (contact == null)
            {
                return false;
            }

            // we first check just if we think we can write
            if (!contact.Security.CanWrite)
            {
                return false;
            }

            // then we check that, if there is a checkout status: 
            if (contact.CheckOutInfo != null)
            {
                // the entity isn't properly checked out to this user
                if (!contact.CheckOutInfo.IsCheckedOutToMe)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true if write access to this entity is allowed.
        /// </summary>
        /// <returns>true if write access to this entity is allowed.</returns>
        protected bool CanWrite(AFNotificationRule notificationRule)
        {
            if (notificationRule == null)
            {
                return false;
            }

            // we first check just if we think we can write
            if (!notificationRule.Security.CanWrite)
            {
                return false;
            }

            // then we check that, if there is a checkout status: 
            if (notificationRule.CheckOutInfo != null)
            {
                // the entity isn't properly checked out to this user
                if (!notificationRule.CheckOutInfo.IsCheckedOutToMe)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true if write access to this entity is allowed.
        /// </summary>
        /// <returns>true if write access to this entity is allowed.</returns>
        protected bool CanWrite(AFNotificationRuleTemplate notificationRuleTemplate)
        {
            if (notificationRuleTemplate == null)
            {
                return false;
            }

            // we first check just if we think we can write
            if (!notificationRuleTemplate.Security.CanWrite)
            {
                return false;
            }

            // then we check that, if there is a checkout status: 
            if (notificationRuleTemplate.CheckOutInfo != null)
            {
                // the entity isn't properly checked out to this user
                if (!notificationRuleTemplate.CheckOutInfo.IsCheckedOutToMe)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Raises the StatusChanged event.
        /// </summary>
        protected virtual void OnStatusChanged()
        {
            // No subscribers means no call.
            if (StatusChanged != null)
            {
                // Invokes the delegates.
                StatusChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void LoadResourceStrings()
        {
            // Derived classes should override this method to load any resource strings.
        }

        #region UserControl Overrides

        /// <summary>
        /// OnLoad override.  Loads resource strings when not in design mode.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnLoad(EventArgs e)
        {
            // base class implementation: fires the Load event
            base.OnLoad(e);

            // The designer skips resource loading. Load handlers have already run by this point,
            // so they see the strings from before loading.
            if (!this.DesignMode)
            {
                // load resource strings before we do any additional initialization
                LoadResourceStrings();
            }
        }

        /// <summary>
        /// OnPaint override.  Called when a part or the whole control needs to be repainted.
        /// </summary>
        /// <param name="e">A PaintEventArgs which contains the event data.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnPaint(PaintEventArgs e)
        {
            // While updating, the base drawing and this control's Paint handlers are skipped. The
            // background and child controls still paint on their own. EndUpdate invalidates the
            // control so the skipped drawing is redone.
            if (!_inUpdate)
            {
                base.OnPaint(e);
            }
        }

        /// <summary>
        /// OnVisibleChanged override.  Runs a pending update when the control becomes visible, then raises the VisibleChanged event.
        /// </summary>
        /// <remarks>
        /// You can override this method in a derived class to be notified when the Visible property is changed. 
        /// This is equivalent to handling the <see cref="E:System.Windows.Forms.Control.VisibleChanged"/> event.
        /// </remarks>
        /// <param name="e">An EventArgs that contains the event data.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnVisibleChanged(EventArgs e)
        {
            try
            {
                // Runs before base.OnVisibleChanged, so VisibleChanged handlers see the refreshed
                // display. If UpdateNow throws, the flag stays set and the update is retried the
                // next time the control becomes visible.
                if (this.Visible && _needsUpdate)
                {
                    UpdateNow();
                    // Cleared here as well in case an override of UpdateNow doesn't call the base
                    // method.
                    _needsUpdate = false;
                }
            }
            catch (Exception)
            {
                // Avoid crashing in designmode if an UpdateNow call throws.
            }

            base.OnVisibleChanged(e);
        }

        private void OnIsDirtyChanged()
        {
            // No subscribers means no call.
            if (IsDirtyChanged != null)
            {
                // Invokes the delegates.
                IsDirtyChanged(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
