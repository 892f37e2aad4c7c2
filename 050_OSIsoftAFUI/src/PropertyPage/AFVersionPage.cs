/*
 * Shows and edits one AF version of a versionable object in a property page: the editable comment,
 * effective date and obsolete date, plus read-only creation, modification, revision and
 * version-count details. Assigning AFVersion or AFObject binds the page to the version's owner
 * and, unless loading is deferred, fills the fields through LoadUpdate and FillInFields. Each
 * editable field has a Validating/Commit/CancelEdit trio. In immediate mode an edit is written
 * through the matching Update* method at once; otherwise the page is only marked dirty and Save
 * writes all three fields in order. Two resize paths run on different schedules: OnResize asks for
 * DoGeneralWork, which centres the button row, and the Resize event queues a post-process pass
 * that rebuilds the two-column layout.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
namespace OSIsoft.AF.UI.PropertyPage 
{
	public class AFVersionPage
		: AFPropertyPage
	{
        // Methods
        public AFVersionPage() : base()
        {
            // Cleared before InitializeComponent so Dispose only disposes a container that the
            // designer code actually created.
            this.components = null;
            this.InitializeComponent();
            this.HelpFile = "AF.chm";
            this.HelpTopic = "GUID-09A2F557-65BE-4E1F-8021-2C0F685B58B7.html";
            // The editable fields get their handlers here rather than in InitializeComponent.
            // Validating and Commit write or mark dirty, and CancelEdit reloads the field from the
            // version.
            this.txtComment.Validating += new System.ComponentModel.CancelEventHandler(this.txtComment_Validating);
            this.txtComment.Commit += new CommitEventHandler(this.txtComment_Commit);
            this.txtComment.CancelEdit += new CancelEditEventHandler(this.txtComment_CancelEdit);
            this.txtEffectiveDate.Validating += new System.ComponentModel.CancelEventHandler(this.txtEffectiveDate_Validating);
            this.txtEffectiveDate.Commit += new CommitEventHandler(this.txtEffectiveDate_Commit);
            this.txtEffectiveDate.CancelEdit += new CancelEditEventHandler(this.txtEffectiveDate_CancelEdit);
            this.txtObsoleteDate.Validating += new System.ComponentModel.CancelEventHandler(this.txtObsoleteDate_Validating);
            this.txtObsoleteDate.Commit += new CommitEventHandler(this.txtObsoleteDate_Commit);
            this.txtObsoleteDate.CancelEdit += new CancelEditEventHandler(this.txtObsoleteDate_CancelEdit);
            base.SetUpdateImmediately();
            // Keeps these controls out of the base class's automatic layout adjustment, since this
            // page positions them itself in LayoutTheControls and RelayOutTheControls.
            base.AddExcludedFromLayoutAdjustmentControl(this.labelVersions);
            base.AddExcludedFromLayoutAdjustmentControl(this.txtParentName);
            Control[] controls = new Control[] { this.btnNewVersion, this.btnPreviousVersion, this.btnNewVersion, this.btnShowHistory };
            base.AddExcludedFromLayoutAdjustmentControl(controls);
        }

        /// <summary>
        /// Does no layout directly; it flags general work so the base later calls DoGeneralWork,
        /// which runs LayoutTheControls.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            base.GeneralWorkRequired = true;
        }

        /// <summary>
        /// Centres the four buttons across the client width. It then lifts the effective-date
        /// picker so its bottom edge does not go below the top of the version-count box, and aligns
        /// the obsolete-date picker to the same row. Layout errors are swallowed, but the finally
        /// block always resumes layout.
        /// </summary>
        private void LayoutTheControls()
        {
            if (base.AutoLayoutChildren)
            {
                try
                {
                    this.SuspendLayout();
                    DrawingHelper.CenterAndLayout(new Control[] { this.btnNewVersion, this.btnPreviousVersion, this.btnNextVersion, this.btnShowHistory }, this.ClientSize.Width, true);
                    // Overlap check: with Bottom 130 and version-count Top 120, the overlap is 10,
                    // so Top moves up by 10 and the bottom lands at 120. Zero or negative overlap
                    // leaves the picker where it is.
                    if ((this.txtEffectiveDate.Bottom - this.txtVersionCount.Top) > 0)
                    {
                        this.txtEffectiveDate.Top = this.txtEffectiveDate.Top - (this.txtEffectiveDate.Bottom - this.txtVersionCount.Top);
                    }
                    this.txtObsoleteDate.Top = this.txtEffectiveDate.Top;
                }
                catch (Exception)
                {
                }
                finally
                {
                    this.ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Runs the base work first, then this page's layout only when automatic child layout is
        /// on.
        /// </summary>
        protected override void DoGeneralWork()
        {
            base.DoGeneralWork();
            if (base.AutoLayoutChildren)
            {
                this.LayoutTheControls();
            }
        }

        /// <summary>
        /// Adds labelVersions to the base class's label columns before the labels are laid out
        /// again. The containment check stops it being added twice when this runs more than once.
        /// </summary>
        protected override void PriorToRelayOutLabelsAndControls()
        {
            base.PriorToRelayOutLabelsAndControls();
            try
            {
                if (!base.LabelColumnsContainLabel(this.labelVersions))
                {
                    this.AddNewLabelColumn(this.labelVersions);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies the version's obsolete date, in local time, into the picker. The write happens
        /// inside a saved initializing state, which the finally block restores whatever happens.
        /// Errors are ignored, so a failed read leaves the picker as it was.
        /// </summary>
        protected void SetObsoleteDateField()
        {
            if (AFBaseUserControl.AFValid(this.AFVersion))
            {
                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    base.SaveInitializingState(true);
                    if (AFBaseUserControl.AFValid(this.AFVersion))
                    {
                        this.txtObsoleteDate.DateTime = this.AFVersion.ObsoleteDate.LocalTime;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    base.RestoreInitializingState();
                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Abandoning an edit discards the typed text by reloading the stored obsolete date.
        /// </summary>
        private void txtObsoleteDate_CancelEdit(object sender, EventArgs e)
        {
            this.SetObsoleteDateField();
        }

        /// <summary>
        /// Does nothing unless the picker is in edit mode. In deferred mode it only marks the page
        /// dirty and accepts the commit, leaving the write to Save. In immediate mode it writes now
        /// and rejects the commit if the write failed, by which point UpdateObsoleteDate has
        /// already shown its retry/cancel prompt.
        /// </summary>
        private void txtObsoleteDate_Commit(object sender, CommitEventArgs e)
        {
            if (!this.txtObsoleteDate.Editing)
            {
            }
            else if (!base.UpdateImmediately)
            {
                base.PageDirtyFlag = true;
                e.CommitSuccessful = true;
            }
            else if (!this.UpdateObsoleteDate(true))
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// Same three-way decision as the commit handler. A failed immediate write sets Cancel,
        /// which keeps focus in the picker because its AutoValidate is EnablePreventFocusChange.
        /// </summary>
        private void txtObsoleteDate_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!this.txtObsoleteDate.Editing)
            {
            }
            else if (!base.UpdateImmediately)
            {
                base.PageDirtyFlag = true;
                e.Cancel = false;
            }
            else if (!this.UpdateObsoleteDate(true))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Copies the version's effective date into the picker as local time, under a saved
        /// initializing state that is always restored.
        /// </summary>
        protected void SetEffectiveDateField()
        {
            if (AFBaseUserControl.AFValid(this.AFVersion))
            {
                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    base.SaveInitializingState(true);
                    if (AFBaseUserControl.AFValid(this.AFVersion))
                    {
                        this.txtEffectiveDate.DateTime = this.AFVersion.EffectiveDate.LocalTime;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    base.RestoreInitializingState();
                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Reloads the stored effective date, dropping whatever was typed.
        /// </summary>
        private void txtEffectiveDate_CancelEdit(object sender, EventArgs e)
        {
            this.SetEffectiveDateField();
        }

        /// <summary>
        /// Does nothing when not editing. In deferred mode it marks the page dirty. In immediate
        /// mode it rejects the commit when UpdateEffectiveDate reports failure.
        /// </summary>
        private void txtEffectiveDate_Commit(object sender, CommitEventArgs e)
        {
            if (!this.txtEffectiveDate.Editing)
            {
            }
            else if (!base.UpdateImmediately)
            {
                base.PageDirtyFlag = true;
                e.CommitSuccessful = true;
            }
            else if (!this.UpdateEffectiveDate(true))
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// A failed immediate write cancels validation, so the user cannot leave the picker until
        /// the date is accepted or the edit is cancelled.
        /// </summary>
        private void txtEffectiveDate_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!this.txtEffectiveDate.Editing)
            {
            }
            else if (!base.UpdateImmediately)
            {
                base.PageDirtyFlag = true;
                e.Cancel = false;
            }
            else if (!this.UpdateEffectiveDate(true))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Loads the version's comment text into the comment box under a saved initializing state,
        /// with errors ignored.
        /// </summary>
        protected void SetCommentField()
        {
            if (AFBaseUserControl.AFValid(this.AFVersion))
            {
                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    base.SaveInitializingState(true);
                    if (AFBaseUserControl.AFValid(this.AFVersion))
                    {
                        this.txtComment.Text = this.AFVersion.Comment;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    base.RestoreInitializingState();
                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Restores the stored comment, discarding the unsaved edit.
        /// </summary>
        private void txtComment_CancelEdit(object sender, EventArgs e)
        {
            this.SetCommentField();
        }

        /// <summary>
        /// Same pattern as the date handlers: nothing when not editing, dirty flag in deferred
        /// mode, and a rejected commit when the immediate write fails.
        /// </summary>
        private void txtComment_Commit(object sender, CommitEventArgs e)
        {
            if (!this.txtComment.Editing)
            {
            }
            else if (!base.UpdateImmediately)
            {
                base.PageDirtyFlag = true;
                e.CommitSuccessful = true;
            }
            else if (!this.UpdateComment(true))
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// In immediate mode a failed comment write cancels validation. In deferred mode validation
        /// always passes and the page is marked dirty.
        /// </summary>
        private void txtComment_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!this.txtComment.Editing)
            {
            }
            else if (!base.UpdateImmediately)
            {
                base.PageDirtyFlag = true;
                e.Cancel = false;
            }
            else if (!this.UpdateComment(true))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Only the three editable fields and New Version follow the read-only state. Previous,
        /// Next and Show History stay as they are.
        /// </summary>
        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            base.ReadOnlyUpdated(bReadOnly);
            this.txtComment.ReadOnly = bReadOnly;
            this.txtEffectiveDate.ReadOnly = bReadOnly;
            this.txtObsoleteDate.ReadOnly = bReadOnly;
            this.btnNewVersion.Enabled = !bReadOnly;
        }

        /// <summary>
        /// Keeps each editable field's IssueCancelIfEditing in step with the page's current
        /// UpdateImmediately setting.
        /// </summary>
        protected override void PostUpdateImmediatelyComplete()
        {
            base.PostUpdateImmediatelyComplete();
            this.txtComment.IssueCancelIfEditing = base.UpdateImmediately;
            this.txtEffectiveDate.IssueCancelIfEditing = base.UpdateImmediately;
            this.txtObsoleteDate.IssueCancelIfEditing = base.UpdateImmediately;
        }


		// Properties
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public override object AFObject
        {
            // Returns the stored base field. The setter does not store the version here but the
            // object the page is bound to.
            get
            {
                return this.mAFObject;
            }
            set
            {
                // Setting a single object clears the base multi-object list.
                base.mObjects = null;
                object pageObject = value;
                // For a version, the setter stores it through AFVersion, which loads the fields,
                // and then binds the page to the version's owner. A version without an owner is
                // bound to itself. Any non-version value is bound unchanged.
                OSIsoft.AF.Asset.AFVersion version = value as OSIsoft.AF.Asset.AFVersion;
                if (version != null)
                {
                    this.AFVersion = version;
                    pageObject = this.AFVersion.Owner;
                    if (pageObject == null)
                    {
                        pageObject = value;
                    }
                }
                // IgnoreBaseUpdateLoad is held true only around the base assignment, so rebinding
                // does not start the base class's own load. Object events are added only when the
                // bound object actually changes.
                base.IgnoreBaseUpdateLoad = true;
                if (base.AFObject != pageObject)
                {
                    base.AFObject = pageObject;
                    base.AddObjectEvent(pageObject);
                }
                base.IgnoreBaseUpdateLoad = false;
                this.HelpFile = "AF.chm";
                this.HelpTopic = "GUID-09A2F557-65BE-4E1F-8021-2C0F685B58B7.html";
            }
        }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Bindable(false)]
        public OSIsoft.AF.Asset.AFVersion AFVersion
        {
            get
            {
                return this.mAFVersion;
            }
            set
            {
                // A hidden page defers loading by setting UpdateOnLoad, so LoadUpdate below is
                // skipped until the page is shown.
                if (!this.Visible)
                {
                    base.UpdateOnLoad = true;
                }
                object owner = null;
                if (value != null)
                {
                    owner = value.Owner;
                }
                // When the owner differs from the bound object, the page rebinds to the owner: all
                // old AF event subscriptions are removed and then the owner's are added. A null
                // version binds the page to null.
                if (base.AFObject != owner)
                {
                    base.AFObject = owner;
                    base.RemoveAllAFEvents();
                    base.AddObjectEvent(owner);
                }
                // The version is stored before LoadUpdate so FillInFields reads the new value.
                this.mAFVersion = value;
                if (!base.UpdateOnLoad)
                {
                    this.LoadUpdate();
                }
            }
        }


        /// <summary>
        /// Fills this page's fields before letting the base class finish its load.
        /// </summary>
        protected override void LoadUpdate()
        {
            this.FillInFields();
            base.LoadUpdate();
        }

        /// <summary>
        /// Writes the comment only when the version is valid and Changed reports a difference from
        /// the text box. An unchanged or invalid version still counts as success. With
        /// bDisplayException true, an error shows a retry/cancel prompt on the comment box and
        /// returns false. With false, the error is rethrown to the caller, which is how Save uses
        /// it.
        /// </summary>
        protected bool UpdateComment(bool bDisplayException)
        {
            bool success = false;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                base.SaveInitializingState(true);
                OSIsoft.AF.Asset.AFVersion version = this.AFVersion;
                if (AFBaseUserControl.AFValid(version) && base.Changed(version.Comment, this.txtComment))
                {
                    version.Comment = this.txtComment.Text;
                }
                success = true;
            }
            catch (Exception exception)
            {
                if (bDisplayException)
                {
                    base.DisplayRetryCancel(this.txtComment, base.GetCaption(base.AFObjectName), exception);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                base.RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
            return success;
        }

        /// <summary>
        /// Applies pending changes to the bound object, normally the version's owner, only when
        /// AFHelper reports it dirty. A clean object is left alone.
        /// </summary>
        private void SaveAndApply()
        {
            if (AFHelper.IsDirty(this.AFObject))
            {
                AFOperations.ApplyChanges(this.AFObject);
            }
        }

        /// <summary>
        /// Writes the effective date only when the picker's DateTime differs from the stored value.
        /// Pending owner changes are applied first, and then the date is set from the picker's
        /// text, not its DateTime. Errors are handled as in UpdateComment: prompt and return false,
        /// or rethrow.
        /// </summary>
        protected bool UpdateEffectiveDate(bool bDisplayException)
        {
            bool success = false;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                base.SaveInitializingState(true);
                OSIsoft.AF.Asset.AFVersion version = this.AFVersion;
                if (AFBaseUserControl.AFValid(version))
                {
                    if (base.Changed(version.EffectiveDate, this.txtEffectiveDate.DateTime))
                    {
                        this.SaveAndApply();
                        version.SetEffectiveDate(this.txtEffectiveDate.Text);
                    }
                }
                success = true;
            }
            catch (Exception exception)
            {
                if (bDisplayException)
                {
                    base.DisplayRetryCancel(this.txtEffectiveDate, base.GetCaption(base.AFObjectName), exception);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                base.RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
            return success;
        }

        /// <summary>
        /// Writes the obsolete date. Empty text means the version never becomes obsolete, which is
        /// stored as AFTime.MaxValue. The same value is used by ClearFields.
        /// </summary>
        protected bool UpdateObsoleteDate(bool bDisplayException)
        {
            bool success = false;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                base.SaveInitializingState(true);
                OSIsoft.AF.Asset.AFVersion version = this.AFVersion;
                if (AFBaseUserControl.AFValid(version))
                {
                    if (string.IsNullOrEmpty(this.txtObsoleteDate.Text))
                    {
                        // The call is skipped when the stored date already equals MaxValue, so
                        // clearing an already-empty field changes nothing. Example: stored
                        // MaxValue with an empty box means no apply and no set.
                        if (version.ObsoleteDate.CompareTo(OSIsoft.AF.Time.AFTime.MaxValue) != 0)
                        {
                            this.SaveAndApply();
                            version.SetObsoleteDate(OSIsoft.AF.Time.AFTime.MaxValue);
                        }
                    }
                    else if (base.Changed(version.ObsoleteDate, this.txtObsoleteDate.DateTime))
                    {
                        this.SaveAndApply();
                        version.SetObsoleteDate(this.txtObsoleteDate.Text);
                    }
                }
                success = true;
            }
            catch (Exception exception)
            {
                if (bDisplayException)
                {
                    base.DisplayRetryCancel(this.txtObsoleteDate, base.GetCaption(base.AFObjectName), exception);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                base.RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
            return success;
        }

        /// <summary>
        /// Writes pending edits only when the page is dirty and has a version. Otherwise it goes
        /// straight to the base Save.
        /// </summary>
        public override bool Save()
        {
            if (this.IsDirty && (this.AFVersion != null))
            {
                bool saved = false;
                try
                {
                    base.SaveInitializingState(true);
                    // A failed validation returns false at once. The finally block still restores
                    // focus and initializing state, but base.Save is not called.
                    if (!base.Validate(true))
                    {
                        return false;
                    }
                    // Each field is written in turn with bDisplayException false, so the first
                    // failure throws out of Save. mSetFocusControl names the field being written
                    // and stays on the failing one, since it is cleared only after all three
                    // succeed.
                    base.mSetFocusControl = this.txtComment;
                    this.UpdateComment(false);
                    base.mSetFocusControl = this.txtEffectiveDate;
                    this.UpdateEffectiveDate(false);
                    base.mSetFocusControl = this.txtObsoleteDate;
                    this.UpdateObsoleteDate(false);
                    base.mSetFocusControl = null;
                    saved = true;
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    base.ResetControlFocus();
                    base.RestoreInitializingState();
                    // The fields are reloaded from the version only after every write succeeded,
                    // so a failed save leaves the user's input on screen.
                    if (saved)
                    {
                        this.FillInFields();
                    }
                }
            }
            return base.Save();
        }

        /// <summary>
        /// Resets every field to its empty state. The effective picker gets AFTime.MinValue and the
        /// obsolete picker AFTime.MaxValue, both in UTC, and the navigation buttons are disabled
        /// until FillInFields re-enables them.
        /// </summary>
        protected override void ClearFields()
        {
            this.txtComment.Text = string.Empty;
            this.txtCreationDate.Text = string.Empty;
            this.txtCreator.Text = string.Empty;
            this.txtModifier.Text = string.Empty;
            this.txtEffectiveDate.DateTime = OSIsoft.AF.Time.AFTime.MinValue.UtcTime;
            this.txtModifier.Text = string.Empty;
            this.txtModifyDate.Text = string.Empty;
            this.txtModifyDate.Text = string.Empty;
            this.txtObsoleteDate.DateTime = OSIsoft.AF.Time.AFTime.MaxValue.UtcTime;
            this.txtModifyDate.Text = string.Empty;
            this.btnPreviousVersion.Enabled = false;
            this.btnNextVersion.Enabled = false;
            this.txtVersionCount.Text = string.Empty;
        }

        /// <summary>
        /// Skipped while the page is already initializing. Otherwise it clears the fields and, if
        /// the version and its owner are both valid, reloads everything from the version. Each read
        /// sits in its own try block, so one property that throws leaves only its own field empty.
        /// </summary>
        protected override void FillInFields()
        {
            if (!this.Initializing)
            {
                try
                {
                    this.UseWaitCursor = true;
                    base.SaveInitializingState(true);
                    if (this.AFVersion != null)
                    {
                        this.ClearFields();
                        if (AFBaseUserControl.AFValid(this.AFVersion) && AFBaseUserControl.AFValid(this.AFVersion.Owner))
                        {
                            // The parent label shows the owner's name, looked up through
                            // AFHelper.GetName.
                            if (this.AFVersion.Owner != null)
                            {
                                this.txtParentName.Text = AFHelper.GetName(this.AFVersion.Owner);
                            }
                            this.SetCommentField();
                            try
                            {
                                this.txtCreationDate.Text = AFHelper.GetTimeStringWithMilliseconds(this.AFVersion.CreationDate, true);
                            }
                            catch (Exception)
                            {
                            }
                            try
                            {
                                this.txtCreator.Text = this.AFVersion.Creator;
                            }
                            catch (Exception)
                            {
                            }
                            this.SetEffectiveDateField();
                            try
                            {
                                this.txtModifier.Text = this.AFVersion.Modifier;
                            }
                            catch (Exception)
                            {
                            }
                            try
                            {
                                this.txtModifyDate.Text = AFHelper.GetTimeStringWithMilliseconds(this.AFVersion.ModifyDate, true);
                            }
                            catch (Exception)
                            {
                            }
                            this.SetObsoleteDateField();
                            try
                            {
                                this.txtRevisionNumber.Text = this.AFVersion.RevisionNumber.ToString(System.Globalization.CultureInfo.CurrentCulture);
                            }
                            catch (Exception)
                            {
                            }
                            // Both navigation buttons start disabled. Each is enabled only when
                            // the neighbouring version lookup returns a version, and a lookup that
                            // throws leaves its button disabled.
                            this.btnPreviousVersion.Enabled = false;
                            this.btnNextVersion.Enabled = false;
                            try
                            {
                                OSIsoft.AF.Asset.AFVersion previousVersion = this.AFVersion.PreviousVersion();
                                this.btnPreviousVersion.Enabled = previousVersion != null;
                            }
                            catch (Exception)
                            {
                                this.btnPreviousVersion.Enabled = false;
                            }
                            try
                            {
                                OSIsoft.AF.Asset.AFVersion nextVersion = this.AFVersion.NextVersion();
                                this.btnNextVersion.Enabled = nextVersion != null;
                            }
                            catch (Exception)
                            {
                                this.btnNextVersion.Enabled = false;
                            }
                            // The count shows "0" unless FindVersions returns a non-empty list. A
                            // null result, an empty list or an exception all leave "0".
                            this.txtVersionCount.Text = 0.ToString(System.Globalization.CultureInfo.CurrentCulture);
                            try
                            {
                                IList<OSIsoft.AF.Asset.AFVersion> versions = this.AFVersion.FindVersions();
                                if ((versions != null) && (versions.Count > 0))
                                {
                                    this.txtVersionCount.Text = versions.Count.ToString(System.Globalization.CultureInfo.CurrentCulture);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    base.RestoreInitializingState();
                    this.UseWaitCursor = false;
                }
            }
        }


        /// <summary>
        /// Opens the earlier version in the property window. When that version has an owner, the
        /// owner is shown with the version passed alongside. An ownerless version is shown on its
        /// own. The sheet found in OnLoad is passed through, and any failure is swallowed.
        /// </summary>
        private void btnPreviousVersion_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.AFVersion != null)
                {
                    OSIsoft.AF.Asset.AFVersion previousVersion = this.AFVersion.PreviousVersion();
                    if (previousVersion != null)
                    {
                        if (previousVersion.Owner != null)
                        {
                            AFOperations.ShowPropertiesRecyleWindow(this, previousVersion.Owner, base.AFContext, base.AFPath, base.AFFilter, previousVersion, this.AFPropertySheet);
                        }
                        else
                        {
                            AFOperations.ShowPropertiesRecyleWindow(this, previousVersion, base.AFContext, base.AFPath, base.AFFilter, null, this.AFPropertySheet);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void txtModifier_TextChanged(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Setting this to true schedules a post-process event, and ExecutePostProcessEvent then
        /// runs RelayOutTheControls. Setting it to false only clears the flag.
        /// </summary>
        protected bool RelayOutControls
        {
            get
            {
                return this.mRelayOutControls;
            }
            set
            {
                this.mRelayOutControls = value;
                if (value)
                {
                    this.SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Splits the page into two columns at half its width. Left-column boxes stretch to the
        /// midpoint. Right-column labels start 4 px past it, and their boxes start 4 px after each
        /// label. For each pair of right-column boxes, AdjustLeft is called with the box that
        /// starts further left first. The right boxes then fill to 4 px short of the page edge.
        /// Example: Width 440 gives half 220, labels at Left 224, and a left box at Left 100 gets
        /// width 120.
        /// </summary>
        protected void RelayOutTheControls()
        {
            try
            {
                int halfWidth = this.Width / 2;
                // Math.Max clamps each width at zero when a box starts past the midpoint on a
                // narrow page.
                this.txtEffectiveDate.Width = Math.Max(0, halfWidth - this.txtEffectiveDate.Left);
                this.txtVersionCount.Width = Math.Max(0, halfWidth - this.txtVersionCount.Left);
                this.txtCreationDate.Width = Math.Max(0, halfWidth - this.txtCreationDate.Left);
                this.txtModifyDate.Width = Math.Max(0, halfWidth - this.txtModifyDate.Left);
                this.labelObsolete.Left = halfWidth + 4;
                this.labelRevision.Left = halfWidth + 4;
                this.labelCreatedBy.Left = halfWidth + 4;
                this.labelModifiedBy.Left = halfWidth + 4;
                this.txtObsoleteDate.Left = this.labelObsolete.Right + 4;
                this.txtRevisionNumber.Left = this.labelRevision.Right + 4;
                this.txtCreator.Left = this.labelCreatedBy.Right + 4;
                this.txtModifier.Left = this.labelModifiedBy.Right + 4;
                if (this.txtObsoleteDate.Left > this.txtRevisionNumber.Left)
                {
                    DrawingHelper.AdjustLeft(this.txtRevisionNumber, this.txtObsoleteDate, this.labelRevision);
                }
                else
                {
                    DrawingHelper.AdjustLeft(this.txtObsoleteDate, this.txtRevisionNumber, this.labelObsolete);
                }
                if (this.txtCreator.Left > this.txtModifier.Left)
                {
                    DrawingHelper.AdjustLeft(this.txtModifier, this.txtCreator, this.labelModifiedBy);
                }
                else
                {
                    DrawingHelper.AdjustLeft(this.txtCreator, this.txtModifier, this.labelCreatedBy);
                }
                this.txtObsoleteDate.Width = (this.Width - this.txtObsoleteDate.Left) - 4;
                this.txtRevisionNumber.Width = (this.Width - this.txtRevisionNumber.Left) - 4;
                this.txtCreator.Width = (this.Width - this.txtCreator.Left) - 4;
                this.txtModifier.Width = (this.Width - this.txtModifier.Left) - 4;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only queues the two-column relayout; the work runs later in ExecutePostProcessEvent.
        /// </summary>
        private void AFVersionPage_Resize(object sender, EventArgs e)
        {
            this.RelayOutControls = true;
        }

        /// <summary>
        /// The flag is cleared before the relayout runs, so each queued request is handled once.
        /// </summary>
        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();
            if (this.RelayOutControls)
            {
                this.RelayOutControls = false;
                this.RelayOutTheControls();
            }
        }

        /// <summary>
        /// Walks up the parent chain and keeps the first AFPropertySheet found. If there is none,
        /// the field stays null. The navigation buttons pass this value on.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                for (Control control = base.Parent; control != null; control = control.Parent)
                {
                    this.mAFPropertySheet = control as AFPropertySheet;
                    if (this.mAFPropertySheet != null)
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private AFPropertySheet AFPropertySheet
        {
            get
            {
                return this.mAFPropertySheet;
            }
        }

        /// <summary>
        /// Mirrors btnPreviousVersion_Click for the following version. It shows the owner with the
        /// version, or the ownerless version alone, and swallows errors.
        /// </summary>
        private void btnNextVersion_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.AFVersion != null)
                {
                    OSIsoft.AF.Asset.AFVersion nextVersion = this.AFVersion.NextVersion();
                    if (nextVersion != null)
                    {
                        if (nextVersion.Owner != null)
                        {
                            AFOperations.ShowPropertiesRecyleWindow(this, nextVersion.Owner, base.AFContext, base.AFPath, base.AFFilter, nextVersion, this.AFPropertySheet);
                        }
                        else
                        {
                            AFOperations.ShowPropertiesRecyleWindow(this, nextVersion, base.AFContext, base.AFPath, base.AFFilter, null, this.AFPropertySheet);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the history of the version's owner with the page's current read-only state.
        /// Nothing happens when the version is not valid.
        /// </summary>
        private void btnShowHistory_Click(object sender, EventArgs e)
        {
            if (AFBaseUserControl.AFValid(this.AFVersion))
            {
                OSIsoft.AF.Asset.IAFVersionable owner = this.AFVersion.Owner;
                AFOperations.ShowHistory(this, owner, base.ReadOnlyState);
            }
        }

        /// <summary>
        /// Asks AFOperations to create a new version of the current version's owner. This button is
        /// disabled while the page is read-only.
        /// </summary>
        private void btnNewVersion_Click(object sender, EventArgs e)
        {
            if (AFBaseUserControl.AFValid(this.AFVersion))
            {
                AFOperations.CreateVersion(this, this.AFVersion.Owner);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup builds the controls, applies localized resources, marks the detail boxes
        /// read-only and wires the button clicks and the page Resize event. The editable-field
        /// event handlers are wired in the constructor instead.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFVersionPage));
            this.txtComment = new AFTextBoxCtrl();
            this.label1 = new Label();
            this.labelCreated = new Label();
            this.txtCreationDate = new TextBox();
            this.labelCreatedBy = new Label();
            this.txtCreator = new TextBox();
            this.labelEffective = new Label();
            this.labelModified = new Label();
            this.txtModifier = new TextBox();
            this.txtModifyDate = new TextBox();
            this.labelObsolete = new Label();
            this.labelRevision = new Label();
            this.txtRevisionNumber = new TextBox();
            this.txtVersionCount = new TextBox();
            this.labelVersions = new Label();
            this.txtParentName = new Label();
            this.txtEffectiveDate = new AFDateTimePickerCtrl();
            this.txtObsoleteDate = new AFDateTimePickerCtrl();
            this.btnPreviousVersion = new Button();
            this.labelModifiedBy = new Label();
            this.btnNextVersion = new Button();
            this.btnShowHistory = new Button();
            this.btnNewVersion = new Button();
            base.SuspendLayout();
            resources.ApplyResources(this.txtComment, "txtComment");
            this.txtComment.Name = "txtComment";
            this.txtComment.TextCueColor = System.Drawing.SystemColors.InactiveCaptionText;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            resources.ApplyResources(this.labelCreated, "labelCreated");
            this.labelCreated.Name = "labelCreated";
            resources.ApplyResources(this.txtCreationDate, "txtCreationDate");
            this.txtCreationDate.Name = "txtCreationDate";
            this.txtCreationDate.ReadOnly = true;
            resources.ApplyResources(this.labelCreatedBy, "labelCreatedBy");
            this.labelCreatedBy.Name = "labelCreatedBy";
            resources.ApplyResources(this.txtCreator, "txtCreator");
            this.txtCreator.Name = "txtCreator";
            this.txtCreator.ReadOnly = true;
            resources.ApplyResources(this.labelEffective, "labelEffective");
            this.labelEffective.Name = "labelEffective";
            resources.ApplyResources(this.labelModified, "labelModified");
            this.labelModified.Name = "labelModified";
            resources.ApplyResources(this.txtModifier, "txtModifier");
            this.txtModifier.Name = "txtModifier";
            this.txtModifier.ReadOnly = true;
            this.txtModifier.TextChanged += this.txtModifier_TextChanged;
            resources.ApplyResources(this.txtModifyDate, "txtModifyDate");
            this.txtModifyDate.Name = "txtModifyDate";
            this.txtModifyDate.ReadOnly = true;
            resources.ApplyResources(this.labelObsolete, "labelObsolete");
            this.labelObsolete.Name = "labelObsolete";
            resources.ApplyResources(this.labelRevision, "labelRevision");
            this.labelRevision.Name = "labelRevision";
            resources.ApplyResources(this.txtRevisionNumber, "txtRevisionNumber");
            this.txtRevisionNumber.Name = "txtRevisionNumber";
            this.txtRevisionNumber.ReadOnly = true;
            resources.ApplyResources(this.txtVersionCount, "txtVersionCount");
            this.txtVersionCount.Name = "txtVersionCount";
            this.txtVersionCount.ReadOnly = true;
            resources.ApplyResources(this.labelVersions, "labelVersions");
            this.labelVersions.Name = "labelVersions";
            resources.ApplyResources(this.txtParentName, "txtParentName");
            this.txtParentName.Name = "txtParentName";
            this.txtEffectiveDate.AcceptsReturn = false;
            this.txtEffectiveDate.AutoValidate = AutoValidate.EnablePreventFocusChange;
            this.txtEffectiveDate.ImageIndex = 1;
            resources.ApplyResources(this.txtEffectiveDate, "txtEffectiveDate");
            this.txtEffectiveDate.MinimumSize = new System.Drawing.Size(0, 22);
            this.txtEffectiveDate.Name = "txtEffectiveDate";
            this.txtObsoleteDate.AcceptsReturn = false;
            resources.ApplyResources(this.txtObsoleteDate, "txtObsoleteDate");
            this.txtObsoleteDate.AutoValidate = AutoValidate.EnablePreventFocusChange;
            this.txtObsoleteDate.ImageIndex = 1;
            this.txtObsoleteDate.MinimumSize = new System.Drawing.Size(0, 22);
            this.txtObsoleteDate.Name = "txtObsoleteDate";
            resources.ApplyResources(this.btnPreviousVersion, "btnPreviousVersion");
            this.btnPreviousVersion.Name = "btnPreviousVersion";
            this.btnPreviousVersion.UseVisualStyleBackColor = true;
            this.btnPreviousVersion.Click += this.btnPreviousVersion_Click;
            resources.ApplyResources(this.labelModifiedBy, "labelModifiedBy");
            this.labelModifiedBy.Name = "labelModifiedBy";
            resources.ApplyResources(this.btnNextVersion, "btnNextVersion");
            this.btnNextVersion.Name = "btnNextVersion";
            this.btnNextVersion.UseVisualStyleBackColor = true;
            this.btnNextVersion.Click += this.btnNextVersion_Click;
            resources.ApplyResources(this.btnShowHistory, "btnShowHistory");
            this.btnShowHistory.Name = "btnShowHistory";
            this.btnShowHistory.UseVisualStyleBackColor = true;
            this.btnShowHistory.Click += this.btnShowHistory_Click;
            resources.ApplyResources(this.btnNewVersion, "btnNewVersion");
            this.btnNewVersion.Name = "btnNewVersion";
            this.btnNewVersion.UseVisualStyleBackColor = true;
            this.btnNewVersion.Click += this.btnNewVersion_Click;
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            base.Controls.Add(this.labelCreatedBy);
            base.Controls.Add(this.btnNewVersion);
            base.Controls.Add(this.labelModifiedBy);
            base.Controls.Add(this.labelObsolete);
            base.Controls.Add(this.txtCreator);
            base.Controls.Add(this.txtEffectiveDate);
            base.Controls.Add(this.txtModifier);
            base.Controls.Add(this.txtObsoleteDate);
            base.Controls.Add(this.labelCreated);
            base.Controls.Add(this.labelRevision);
            base.Controls.Add(this.txtRevisionNumber);
            base.Controls.Add(this.txtCreationDate);
            base.Controls.Add(this.labelEffective);
            base.Controls.Add(this.btnShowHistory);
            base.Controls.Add(this.labelModified);
            base.Controls.Add(this.btnNextVersion);
            base.Controls.Add(this.txtParentName);
            base.Controls.Add(this.btnPreviousVersion);
            base.Controls.Add(this.labelVersions);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.txtModifyDate);
            base.Controls.Add(this.txtComment);
            base.Controls.Add(this.txtVersionCount);
            base.MinimumSize = new System.Drawing.Size(440, 184);
            base.Name = "AFVersionPage";
            base.Resize += this.AFVersionPage_Resize;
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Backing store for AFVersion. FillInFields, the Update* methods and the buttons all read
        /// it.
        /// </summary>
        protected OSIsoft.AF.Asset.AFVersion mAFVersion;
        /// <summary>
        /// Set by OnLoad and passed to ShowPropertiesRecyleWindow when navigating between versions.
        /// </summary>
        private AFPropertySheet mAFPropertySheet;
        /// <summary>
        /// Pending-relayout flag, set by the Resize handler and consumed in
        /// ExecutePostProcessEvent.
        /// </summary>
        private bool mRelayOutControls;
        private System.ComponentModel.IContainer components;
        private AFTextBoxCtrl txtComment;
        private Label label1;
        private Label labelCreated;
        private TextBox txtCreationDate;
        private Label labelCreatedBy;
        private TextBox txtCreator;
        private Label labelEffective;
        private Label labelModified;
        private TextBox txtModifier;
        private TextBox txtModifyDate;
        private Label labelObsolete;
        private Label labelRevision;
        private TextBox txtRevisionNumber;
        private TextBox txtVersionCount;
        private Label labelVersions;
        private Label txtParentName;
        private AFDateTimePickerCtrl txtEffectiveDate;
        private AFDateTimePickerCtrl txtObsoleteDate;
        private Button btnPreviousVersion;
        private Label labelModifiedBy;
        private Button btnNextVersion;
        private Button btnShowHistory;
        private Button btnNewVersion;
    }


}
