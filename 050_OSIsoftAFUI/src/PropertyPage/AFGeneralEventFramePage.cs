/*
 * Edits an event frame's name, description, start and end time and categories, shows its template,
 * and links to its extended properties, annotations and security. Setting AFEventFrame stores the
 * object and either fills the boxes at once or, while the page is hidden, leaves filling to the
 * load. FillInFields clears every box, fills it from the event frame and then decides which boxes
 * may be edited. Each box's Commit and Validating handlers either write straight to the event
 * frame through the Update methods, or only mark the page dirty so that Save writes everything in
 * one pass. Cancel handlers refill a box from the event frame, and a post-process step applies
 * read-only states and focus after filling or a failed save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// The General page of an event frame: name, description, template, start and end time,
    /// primary referenced element, severity and categories, with links to the extended properties,
    /// the annotations and the security of the event frame. It works the way the General page of a
    /// case does (<see cref="AFGeneralCasePage"/>): every box fills from the event frame, writes
    /// back on commit when the page writes immediately, otherwise on <see cref="Save"/>.
    /// </summary>
    public class AFGeneralEventFramePage : AFPropertyPage
    {
        #region Internal control identifiers
        /// <summary>
        /// Set when the user picks Ignore in ShowMessage; while true, Save skips base.Save and only
        /// clears the dirty flag. It is reset when a different object is set or the page is shown
        /// again.
        /// </summary>
        protected bool mIgnoreDefaultErrors;
        /// <summary>
        /// Control to focus in the next post-process step; assign it through FocusControl, which
        /// also schedules that step.
        /// </summary>
        protected System.Windows.Forms.Control mFocusControl;
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Label labelName;
        protected AFTextBoxCtrl txtName;
        protected System.Windows.Forms.Label labelDescription;
        protected AFTextBoxCtrl txtDescription;
        protected System.Windows.Forms.Label labelTemplate;
        protected AFTextButtonCtrl valueTemplate;
        protected System.Windows.Forms.Label labelStartTime;
        protected AFDateTimePickerCtrl txtStartTime;
        protected System.Windows.Forms.Label labelEndTime;
        protected AFDateTimePickerCtrl txtEndTime;
        protected System.Windows.Forms.Label labelCategories;
        protected AFCategoriesCtrl afCategories;
        protected System.Windows.Forms.LinkLabel linkExtendedProperties;
        protected System.Windows.Forms.LinkLabel linkAnnotations;
        protected System.Windows.Forms.LinkLabel linkSecurity;
        /// <summary>
        /// The Clear methods set these flags to true, the Set methods may turn them false when
        /// values differ, and the Check methods turn them into read-only states or empty text.
        /// </summary>
        protected bool mbNameEditable = true;
        protected bool mbDescriptionEditable = true;
        protected bool mbTemplateEditable = true;

        /// <summary>Left edge of the value column (the labels sit left of it).</summary>
        protected const int kValueLeft = 104;
        /// <summary>Height of one row of the page.</summary>
        protected const int kRowHeight = 27;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the AFGeneralEventFramePage class.
        /// </summary>
        public AFGeneralEventFramePage()
        {
            // InitializeComponent must run first: it creates every control wired up below, and a
            // subclass's AddExtraRows runs inside it.
            InitializeComponent();

            // Resizing stretches the value boxes to the page width.
            this.Resize += new EventHandler(AFGeneralEventFramePage_Resize);

            valueTemplate.ImageList = AFImageList.ImageListSmallButton;
            valueTemplate.ImageIndex = (int)AFImageList.SmallButtonIndex.Browse;

            msTitle = OSIsoft.AF.UI.Properties.Resources.TITLE_General;

            txtName.Commit += new CommitEventHandler(txtName_Commit);
            txtName.Validating += new CancelEventHandler(txtName_Validating);
            txtName.CancelEdit += new CancelEditEventHandler(this.txtName_CancelEdit);

            txtDescription.Commit += new CommitEventHandler(this.txtDescription_Commit);
            txtDescription.Validating += new CancelEventHandler(this.txtDescription_Validating);
            txtDescription.CancelEdit += new CancelEditEventHandler(this.txtDescription_CancelEdit);

            txtStartTime.Commit += new CommitEventHandler(this.txtStartTime_Commit);
            txtStartTime.Validating += new CancelEventHandler(this.txtStartTime_Validating);
            txtStartTime.CancelEdit += new CancelEditEventHandler(this.txtStartTime_CancelEdit);

            txtEndTime.Commit += new CommitEventHandler(this.txtEndTime_Commit);
            txtEndTime.Validating += new CancelEventHandler(this.txtEndTime_Validating);
            txtEndTime.CancelEdit += new CancelEditEventHandler(this.txtEndTime_CancelEdit);
            // As on the case page: an event frame without an end time is open (AFTime.MaxValue),
            // so the pickers default to the AF minimum and maximum rather than DateTime's.
            txtStartTime.DefaultDateTime = AFTime.MinValue.LocalTime;
            txtEndTime.DefaultDateTime = AFTime.MaxValue.UtcTime;

            afCategories.Commit += new CommitEventHandler(this.afCategories_Commit);
            afCategories.Validating += new CancelEventHandler(this.afCategories_Validating);
            afCategories.CancelEdit += new CancelEditEventHandler(this.afCategories_CancelEdit);
            afCategories.DialogButtonPressing += new AFBaseUserControl.DialogButtonPressingEventHandler(this.afCategories_DialogButtonPressing);
            afCategories.DialogButtonPressed += new AFBaseUserControl.DialogButtonPressedEventHandler(this.afCategories_DialogButtonPressed);
            // The categories control offers event frame categories.
            afCategories.CategoryIdentity = AFIdentity.EventFrame;
            afCategories.IssueCancelIfEditing = true;

            SetUpdateImmediately();
            SetNameTextBox(txtName);
        }
        #endregion

        #region Object
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Object AFObject
        {
            get { return this.mAFObject; }
            set
            {
                // A value that is not an event frame leaves the current object in place; only the
                // name box's edited flag is reset.
                ResetNameTextBoxEditedFlag();
                AFEventFrame eventFrame = value as AFEventFrame;
                if (eventFrame != null)
                {
                    AFEventFrame = eventFrame;
                }
            }
        }

        /// <summary>
        /// Gets or sets the event frame shown.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFEventFrame AFEventFrame
        {
            get { return this.mAFObject as AFEventFrame; }
            set
            {
                ResetNameTextBoxEditedFlag();
                // Stays false until FillInFields finds a valid event frame.
                mIsValidAFObject = false;

                // A hidden page loads when it is shown; a visible one loads here.
                if (!Visible)
                {
                    UpdateOnLoad = true;
                }
                else
                {
                    IgnoreBaseUpdateLoad = true;
                }

                // Equality is checked before base.AFObject is replaced, since afterwards the two
                // would always match; errors ignored earlier are forgotten and AddObjectEvent runs
                // only for a different object.
                bool bEqual = Object.Equals(base.AFObject, value);
                base.AFObject = value;
                if (!bEqual)
                {
                    IgnoreDefaultErrors = false;
                    AddObjectEvent(mAFObject);
                }
                // The categories control follows the page's object even when it is unchanged.
                afCategories.AFObject = mAFObject;
                mSetFocusControl = null;

                // A visible page fills now; a hidden one has UpdateOnLoad set and fills when it
                // loads.
                if (!UpdateOnLoad)
                {
                    LoadUpdate();
                }
                IgnoreBaseUpdateLoad = false;
            }
        }

        protected override void LoadUpdate()
        {
            // The boxes are filled before the base load runs.
            FillInFields();
            base.LoadUpdate();
        }

        protected AFCategories AFCategories
        {
            get
            {
                AFEventFrame eventFrame = this.AFEventFrame;
                return eventFrame != null ? eventFrame.Categories : null;
            }
        }

        /// <summary>
        /// Categories follow the page's read-only state; on a server without element categories
        /// only an extensible template lets the event frame have its own.
        /// </summary>
        protected bool CategoriesReadOnly
        {
            get
            {
                AFEventFrame eventFrame = this.AFEventFrame;
                if (eventFrame == null || eventFrame.PISystem == null)
                {
                    return this.ReadOnlyState;
                }
                if (eventFrame.PISystem.Supports(PISystemFeatures.ElementCategories))
                {
                    return this.ReadOnlyState;
                }
                // Example: an editable page, a server without element categories and a template
                // that does not allow extension gives read-only categories.
                return (this.ReadOnlyState || !AFPropertyPage.TemplateExtensible(eventFrame));
            }
        }
        #endregion

        #region Fill in
        protected override void FillInFields()
        {
            // Nothing is filled while the page is initializing.
            if (Initializing) return;

            try
            {
                FillingInFields = true;
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);
                // Clearing marks the boxes uninitialized, which is what lets the Set methods fill
                // them.
                ClearFields();

                AFEventFrame eventFrame = mAFObject as AFEventFrame;
                // An invalid event frame leaves the boxes cleared and mIsValidAFObject false.
                if (AFBaseUserControl.AFValid(eventFrame))
                {
                    mIsValidAFObject = true;
                    FillInEventFrameFields(eventFrame);
                    CheckNameState();
                    CheckDescriptionState();
                    CheckTemplateState();
                }
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
                FillingInFields = false;
                // FieldCleared makes the next post-process step run the Check methods, so
                // read-only states follow the new content.
                FieldCleared = true;
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Fills every box from the event frame. Pages for kinds of event frames (transfers) add
        /// their own rows.
        /// </summary>
        protected virtual void FillInEventFrameFields(AFEventFrame eventFrame)
        {
            SetNameField(eventFrame);
            SetDescriptionField(eventFrame);
            SetStartTimeField(eventFrame);
            SetEndTimeField(eventFrame);
            SetTemplateField(eventFrame);
            SetCategoryField(eventFrame);
            SetExtendedProperties(eventFrame);
            SetAnnotation(eventFrame);
        }

        protected override void ClearFields()
        {
            ClearName();
            ClearDescription();
            ClearTemplate();
            ClearCategories();
            // The time pickers are marked uninitialized, but their Set methods assign a time on
            // every call, unlike the name box.
            txtStartTime.Uninitialized = true;
            txtEndTime.Uninitialized = true;
            FieldCleared = true;
        }

        protected void SetNameField(AFEventFrame eventFrame)
        {
            if (eventFrame == null) return;
            // The name is filled only while the box is uninitialized, so a second call keeps
            // whatever the box holds.
            if (txtName.Uninitialized)
            {
                if (mbNameEditable)
                {
                    mbNameEditable = (this.OnlyOneAttribute || txtName.Uninitialized);
                }
                txtName.InitializeObject(eventFrame.Name);
                txtName.Uninitialized = false;
            }
        }

        protected void SetDescriptionField(AFEventFrame eventFrame)
        {
            if (eventFrame == null) return;
            if (mbDescriptionEditable)
            {
                string sDescription = eventFrame.Description;
                // The description stays editable only on the first fill or when the next
                // description matches the box: if the box shows "Pump A" and another event frame's
                // description is "Pump B", it turns false and CheckDescriptionState empties the
                // box. Once false, later calls skip this block.
                mbDescriptionEditable = (txtDescription.Uninitialized || sDescription == txtDescription.Text);
                if (txtDescription.Uninitialized)
                {
                    txtDescription.InitializeObject(sDescription);
                }
                txtDescription.Uninitialized = false;
            }
        }

        protected void SetStartTimeField(AFEventFrame eventFrame)
        {
            if (eventFrame == null) return;
            try
            {
                // Any failure reading or assigning the time leaves the picker as it was.
                txtStartTime.DateTime = eventFrame.StartTime.LocalTime;
            }
            catch (System.Exception) { }
        }

        protected void SetEndTimeField(AFEventFrame eventFrame)
        {
            if (eventFrame == null) return;
            try
            {
                txtEndTime.DateTime = eventFrame.EndTime.LocalTime;
            }
            catch (System.Exception) { }
        }

        protected void SetTemplateField(AFEventFrame eventFrame)
        {
            if (eventFrame == null) return;
            if (mbTemplateEditable)
            {
                // An event frame without a template counts as an empty template name.
                string sTemplateName = (eventFrame.Template != null) ? eventFrame.Template.Name : string.Empty;
                // As with the description, a template name that differs from the box text makes
                // the template box non-editable and later empty.
                mbTemplateEditable = (valueTemplate.Uninitialized || string.Equals(sTemplateName, valueTemplate.Text));
                if (valueTemplate.Uninitialized)
                {
                    valueTemplate.InitializeObject(sTemplateName);
                }
                valueTemplate.Uninitialized = false;
            }
        }

        protected void SetCategoryField(AFEventFrame eventFrame)
        {
            if (eventFrame == null) return;
            // A template that does not allow extension locks the categories box.
            if (eventFrame.Template != null && eventFrame.Template.AllowElementToExtend == false)
            {
                afCategories.ReadOnly = true;
            }

            string ObjectCategoriesString = CategoriesListDlg.GetCategoriesString(eventFrame);
            // The union collects the categories of every object filled so far.
            afCategories.CategoryItemsUnion = CategoriesListDlg.MergeItems(
                afCategories.CategoryItemsUnion, ObjectCategoriesString);

            // The first object sets the intersection to its own categories; later ones narrow it,
            // and the box shows only the shared ones. If the first has A and B and the second B
            // and C, the box shows B while the union holds A, B and C.
            if (afCategories.Uninitialized)
            {
                afCategories.Uninitialized = false;
                afCategories.EditedObjectString = ObjectCategoriesString;
                afCategories.CategoryItemsIntersection = ObjectCategoriesString;
            }
            else
            {
                afCategories.CategoryItemsIntersection = CategoriesListDlg.ItemIntersection(
                    afCategories.CategoryItemsIntersection, ObjectCategoriesString);
                afCategories.Text = afCategories.CategoryItemsIntersection;
            }
        }

        /// <summary>
        /// Shows the count of extended properties in the link (also called when the event frame's
        /// extended properties change).
        /// </summary>
        internal void SetExtendedProperties(AFEventFrame eventFrame)
        {
            if (eventFrame == null) return;
            try
            {
                linkExtendedProperties.Text =
                    string.Format(Properties.Resources.LABEL_ExtendedProperties, eventFrame.ExtendedProperties.Count);
                // Marks general work as needed; DoGeneralWork lines up the links from their
                // current widths, which change with this text.
                GeneralWorkRequired = true;
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Shows the annotations link with the count of the event frame's annotations (also called
        /// when an annotation is added or removed).
        /// </summary>
        internal void SetAnnotation(AFEventFrame eventFrame)
        {
            if (eventFrame == null) return;
            try
            {
                linkAnnotations.Text =
                    string.Format(Properties.Resources.LABEL_Annotations, eventFrame.GetAnnotations().Count);
                GeneralWorkRequired = true;
            }
            catch (System.Exception)
            {
            }
        }
        #endregion

        #region Clear / check state
        protected void ClearName()
        {
            // FieldCleared makes the post-process step re-check the box; SaveInitializingState and
            // RestoreInitializingState always come as a pair, with the restore in finally.
            FieldCleared = true;
            try
            {
                SaveInitializingState(true);
                // Editable is set back to true so the next SetNameField decides afresh.
                mbNameEditable = true;
                txtName.Uninitialized = true;
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        protected void ClearDescription()
        {
            FieldCleared = true;
            try
            {
                SaveInitializingState(true);
                mbDescriptionEditable = true;
                txtDescription.Uninitialized = true;
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        protected void ClearTemplate()
        {
            FieldCleared = true;
            try
            {
                SaveInitializingState(true);
                mbTemplateEditable = true;
                valueTemplate.Uninitialized = true;
                // The template name cannot be typed; only the Browse button acts on it.
                valueTemplate.TextReadOnly = true;
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        protected void ClearCategories()
        {
            FieldCleared = true;
            try
            {
                SaveInitializingState(true);
                afCategories.Reset();
                // The read-only state is taken again from the page and the template.
                afCategories.ReadOnly = CategoriesReadOnly;
                AFEventFrame eventFrame = this.mAFObject as AFEventFrame;
                if (eventFrame != null && eventFrame.Database != null)
                {
                    // The intersection starts from all of the database's element categories until
                    // SetCategoryField replaces it with the object's.
                    afCategories.CategoryItemsIntersection =
                        CategoriesListDlg.GetCategoryItems(eventFrame.Database.ElementCategories);
                }
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        protected void CheckNameState()
        {
            // The name is read-only when filling found it non-editable or the page is read-only.
            txtName.ReadOnly = (!mbNameEditable || ReadOnlyState);
        }

        protected void CheckDescriptionState()
        {
            if (!mbDescriptionEditable)
            {
                // Differing descriptions leave the box empty instead of showing one of them.
                txtDescription.Text = String.Empty;
            }
        }

        protected void CheckTemplateState()
        {
            if (!mbTemplateEditable)
            {
                valueTemplate.Text = string.Empty;
            }
            // Browse is disabled when the page is read-only, the template differs between objects
            // or there is no template name, matching the click handler, which needs a template.
            valueTemplate.ButtonReadOnly = ReadOnlyState || !mbTemplateEditable || String.IsNullOrEmpty(valueTemplate.Text);
        }

        protected virtual void CheckControlState()
        {
            // Categories, times and description follow the page's read-only state; name and
            // template have their own checks.
            afCategories.ReadOnly = this.CategoriesReadOnly;
            txtEndTime.ReadOnly = ReadOnlyState;
            txtStartTime.ReadOnly = ReadOnlyState;
            txtDescription.ReadOnly = ReadOnlyState;
        }

        protected override void PostUpdateImmediatelyComplete()
        {
            base.PostUpdateImmediatelyComplete();
            // Cancel-if-editing is on for the name and description boxes only while edits are
            // written at once.
            txtName.IssueCancelIfEditing = this.WriteChangesImmediately || this.UpdateImmediately;
            txtDescription.IssueCancelIfEditing = this.WriteChangesImmediately || this.UpdateImmediately;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible)
            {
                // Showing the page forgets an earlier Ignore choice, so the next failing end time
                // prompts again.
                IgnoreDefaultErrors = false;
            }
        }
        #endregion

        #region Reinitialize
        protected override void UpdateNameTextBox()
        {
            ReinitializeName();
        }

        protected void ReinitializeName()
        {
            try
            {
                ResetNameTextBoxEditedFlag();
                SaveInitializingState(true);
                // Clearing first makes SetNameField refill the box from the event frame, dropping
                // typed text.
                ClearName();
                SetNameField(this.mAFObject as AFEventFrame);
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        protected void ReinitializeDescription()
        {
            try
            {
                SaveInitializingState(true);
                // Same as for the name: clear, then refill from the event frame.
                ClearDescription();
                SetDescriptionField(this.mAFObject as AFEventFrame);
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        protected void ReinitializeStartTime()
        {
            try
            {
                SaveInitializingState(true);
                // No clear is needed here, since SetStartTimeField assigns on every call.
                SetStartTimeField(this.mAFObject as AFEventFrame);
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        protected void ReinitializeEndTime()
        {
            try
            {
                SaveInitializingState(true);
                SetEndTimeField(this.mAFObject as AFEventFrame);
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        protected void ReinitializeCategories()
        {
            try
            {
                SaveInitializingState(true);
                // Clearing resets union and intersection, so the refill shows only this event
                // frame's categories.
                ClearCategories();
                SetCategoryField(this.mAFObject as AFEventFrame);
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>The three links sit in one row, each after the previous one.</summary>
        protected override void DoGeneralWork()
        {
            base.DoGeneralWork();
            // Each link starts after the previous one's right edge plus both margins: a right edge
            // of 130 with margins of 3 and 3 puts the next link at 136.
            linkAnnotations.Top = linkExtendedProperties.Top;
            linkAnnotations.Left = linkExtendedProperties.Right + linkExtendedProperties.Margin.Right + linkAnnotations.Margin.Left;
            linkSecurity.Top = linkExtendedProperties.Top;
            linkSecurity.Left = linkAnnotations.Right + linkAnnotations.Margin.Right + linkSecurity.Margin.Left;
        }
        #endregion

        #region Edit events
        private void txtName_CancelEdit(object sender, EventArgs e)
        {
            try { ReinitializeName(); }
            catch (System.Exception) { }
        }

        private void txtName_Validating(object sender, CancelEventArgs e)
        {
            // Only edits in progress count. In deferred mode the page is only marked dirty and
            // focus may leave; otherwise the name is written now.
            if (!this.txtName.Editing) return;
            if (!WriteChangesImmediately && !UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }
            // UpdateName has already shown any error; cancelling keeps focus in the box.
            if (!UpdateName())
            {
                e.Cancel = true;
            }
        }

        private void txtName_Commit(object sender, CommitEventArgs e)
        {
            if (!this.txtName.Editing) return;
            if (!WriteChangesImmediately && !UpdateImmediately)
            {
                PageDirtyFlag = true;
                return;
            }
            if (!UpdateName())
            {
                // A failed write reports the commit as unsuccessful, which the box can act on.
                e.CommitSuccessful = false;
            }
        }

        private void txtDescription_CancelEdit(object sender, EventArgs e)
        {
            try { ReinitializeDescription(); }
            catch (System.Exception) { }
        }

        private void txtDescription_Validating(object sender, CancelEventArgs e)
        {
            if (!this.txtDescription.Editing) return;
            if (!WriteChangesImmediately && !UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }
            // Same pattern as the name: deferred mode marks the page dirty, immediate mode writes
            // and keeps focus on failure.
            if (!UpdateDescription())
            {
                e.Cancel = true;
            }
        }

        private void txtDescription_Commit(object sender, CommitEventArgs e)
        {
            if (!this.txtDescription.Editing) return;
            if (!WriteChangesImmediately && !UpdateImmediately)
            {
                PageDirtyFlag = true;
                return;
            }
            if (!UpdateDescription())
            {
                e.CommitSuccessful = false;
            }
        }

        private void txtStartTime_CancelEdit(object sender, EventArgs e)
        {
            try { ReinitializeStartTime(); }
            catch (System.Exception) { }
        }

        private void txtStartTime_Validating(object sender, CancelEventArgs e)
        {
            if (!this.txtStartTime.Editing) return;
            if (!WriteChangesImmediately && !UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }
            // True makes UpdateStartTime show errors itself and return false.
            if (!UpdateStartTime(true))
            {
                e.Cancel = true;
            }
        }

        private void txtStartTime_Commit(object sender, CommitEventArgs e)
        {
            if (!this.txtStartTime.Editing) return;
            if (!WriteChangesImmediately && !UpdateImmediately)
            {
                PageDirtyFlag = true;
                return;
            }
            if (!UpdateStartTime(true))
            {
                e.CommitSuccessful = false;
            }
        }

        private void txtEndTime_CancelEdit(object sender, EventArgs e)
        {
            try { ReinitializeEndTime(); }
            catch (System.Exception) { }
        }

        private void txtEndTime_Validating(object sender, CancelEventArgs e)
        {
            if (!this.txtEndTime.Editing) return;
            if (!WriteChangesImmediately && !UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }
            // As for the start time: the write shows its own error, and failure keeps focus in the
            // box.
            if (!UpdateEndTime(true))
            {
                e.Cancel = true;
            }
        }

        private void txtEndTime_Commit(object sender, CommitEventArgs e)
        {
            if (!this.txtEndTime.Editing) return;
            if (!WriteChangesImmediately && !UpdateImmediately)
            {
                PageDirtyFlag = true;
                return;
            }
            if (!UpdateEndTime(true))
            {
                e.CommitSuccessful = false;
            }
        }

        private void afCategories_DialogButtonPressed(object sender, EventArgs e)
        {
            // The pressing and pressed handlers bracket the categories dialog with a save and
            // restore of the initializing state; the control's Reinitialize flag asks for a
            // refill.
            if (afCategories.Reinitialize)
            {
                this.ReinitializeCategories();
            }
            RestoreInitializingState();
        }

        private void afCategories_DialogButtonPressing(object sender, CancelEventArgs e)
        {
            this.SaveInitializingState(true);
        }

        private void afCategories_Validating(object sender, CancelEventArgs e)
        {
            bool bSuccessState = false;
            bool bTried = false;
            try
            {
                // Writing is tried only while the control is editing and there is an event frame.
                if (afCategories.Editing && AFEventFrame != null)
                {
                    bTried = true;
                    bSuccessState = this.UpdateCategories(afCategories, this.AFEventFrame.Categories, true);
                }
            }
            catch (Exception ex)
            {
                // A thrown write is shown with Retry/Cancel; bSuccessState stays false, so focus
                // is held.
                this.DisplayRetryCancel(afCategories, null, ex);
            }
            finally
            {
                // Only a write that was tried and failed cancels; on success the box text is
                // refreshed from the saved categories.
                e.Cancel = bTried && !bSuccessState;
                if (bSuccessState) UpdateCategoriesText(afCategories, AFCategories);
            }
        }

        private void afCategories_CancelEdit(object sender, EventArgs e)
        {
            try { ReinitializeCategories(); }
            catch (System.Exception) { }
        }

        private void afCategories_Commit(object sender, CommitEventArgs e)
        {
            bool bSuccessState = false;
            bool bTried = false;
            try
            {
                if (afCategories.Editing && AFEventFrame != null)
                {
                    bTried = true;
                    bSuccessState = this.UpdateCategories(afCategories, this.AFEventFrame.Categories, true);
                }
            }
            catch (Exception ex)
            {
                this.DisplayRetryCancel(afCategories, null, ex);
            }
            finally
            {
                // Nothing tried counts as a successful commit.
                e.CommitSuccessful = !bTried || bSuccessState;
                if (bSuccessState) UpdateCategoriesText(afCategories, AFCategories);
            }
        }

        private void valueTemplate_DialogButtonClick(object sender, DialogClickEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Browse opens the template's own properties; failures are swallowed and the
                // cursor is always restored.
                if (this.AFEventFrame != null && this.AFEventFrame.Template != null)
                {
                    AFOperations.ShowProperties(this, this.AFEventFrame.Template, AFContext, AFPath, AFFilter,
                        false /* allowGotoSourceItem */, AFIdentity.None);
                }
            }
            catch (System.Exception) { }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void linkExtendedProperties_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (this.AFEventFrame != null)
            {
                // The read-only state is passed on so the dialog can limit editing to match.
                AFOperations.EditExtendedProperties(this, this.AFEventFrame, ReadOnlyState);
            }
        }

        private void linkAnnotations_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Annotations open for the page's object with the page's ReadOnly value.
            AFOperations.EditAnnotations(this, this.AFObject, this.ReadOnly);
        }

        private void linkSecurity_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AFOperations.EditSecurity(this, this.AFObject, ReadOnlyState);
        }
        #endregion

        #region Update object
        protected bool UpdateName()
        {
            // bReinitialize stays true unless the write throws, so success and a missing event
            // frame both refill the box from the event frame, while a failure keeps the typed text
            // for Retry.
            bool bContinue = false;
            string sOldName = null;
            bool bReinitialize = true;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // CommittingChanges is true only while the write runs and is cleared in finally.
                CommittingChanges = true;
                AFEventFrame eventFrame = mAFObject as AFEventFrame;
                if (eventFrame != null)
                {
                    // The old name is taken before the rename so the error caption names the event
                    // frame as it was.
                    sOldName = eventFrame.Name;
                    eventFrame.Name = txtName.EditedObject as string;
                    bContinue = true;
                }
            }
            catch (System.Exception e)
            {
                bReinitialize = false;
                DisplayRetryCancel(txtName, GetCaption(sOldName), e);
            }
            finally
            {
                if (bReinitialize)
                    ReinitializeName();
                this.Cursor = Cursors.Default;
                CommittingChanges = false;
            }
            return bContinue;
        }

        protected bool UpdateDescription()
        {
            bool bContinue = false;
            string sOldName = null;
            bool bReinitialize = true;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                CommittingChanges = true;
                AFEventFrame eventFrame = mAFObject as AFEventFrame;
                if (eventFrame != null)
                {
                    // The name, not the description, goes into the error caption.
                    sOldName = eventFrame.Name;
                    eventFrame.Description = txtDescription.EditedObject as string;
                    bContinue = true;
                }
            }
            catch (System.Exception e)
            {
                bReinitialize = false;
                DisplayRetryCancel(txtDescription, GetCaption(sOldName), e);
            }
            finally
            {
                if (bReinitialize)
                    ReinitializeDescription();
                this.Cursor = Cursors.Default;
                CommittingChanges = false;
            }
            return bContinue;
        }

        /// <summary>
        /// Writes the start time when it differs from the event frame's. With
        /// <paramref name="bDisplayException"/> false a failure is rethrown to the caller (Save).
        /// </summary>
        protected bool UpdateStartTime(bool bDisplayException)
        {
            bool bContinue = false;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // bContinue is true also when the time is unchanged or there is no event frame;
                // false only after an error was shown.
                SaveInitializingState(true);
                AFEventFrame eventFrame = AFEventFrame;
                // Changed compares the stored and the picked time, so an unchanged time is not
                // written.
                if (eventFrame != null && Changed(eventFrame.StartTime, txtStartTime.DateTime))
                {
                    eventFrame.SetStartTime(txtStartTime.DateTime);
                }
                bContinue = true;
            }
            catch (System.Exception e)
            {
                if (bDisplayException)
                {
                    DisplayRetryCancel(txtStartTime, GetCaption(AFObjectName), e);
                }
                else
                {
                    // With bDisplayException false the error goes to the caller; finally still
                    // restores the state and cursor.
                    throw;
                }
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
            return bContinue;
        }

        protected bool UpdateEndTime(bool bDisplayException)
        {
            bool bContinue = false;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);
                AFEventFrame eventFrame = AFEventFrame;
                // Same rules as UpdateStartTime, for the end time.
                if (eventFrame != null && Changed(eventFrame.EndTime, txtEndTime.DateTime))
                {
                    eventFrame.SetEndTime(txtEndTime.DateTime);
                }
                bContinue = true;
            }
            catch (System.Exception e)
            {
                if (bDisplayException)
                {
                    DisplayRetryCancel(txtEndTime, GetCaption(AFObjectName), e);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
            return bContinue;
        }

        /// <summary>
        /// Writes every edited box to the event frame, then lets the base class save it. A failing
        /// end time offers Retry/Ignore, as on the case page.
        /// </summary>
        public override bool Save()
        {
            // Without edits nothing is written and only the closing branch below runs.
            if (IsDirty)
            {
                try
                {
                    this.SaveInitializingState(true);
                    // Failing validation returns false; finally still resets focus and restores
                    // the state.
                    if (!this.Validate(true))
                    {
                        return false;
                    }

                    AFEventFrame eventFrame = AFEventFrame;
                    if (AFBaseUserControl.AFValid(eventFrame))
                    {
                        // mSetFocusControl follows the box being written, so a failure can return
                        // focus to it.
                        mSetFocusControl = txtName;
                        // An empty name is never written.
                        if (!String.IsNullOrEmpty(txtName.Text) && Changed(eventFrame.Name, txtName))
                        {
                            eventFrame.Name = txtName.Text;
                        }

                        mSetFocusControl = txtDescription;
                        if (Changed(eventFrame.Description, txtDescription))
                        {
                            eventFrame.Description = txtDescription.Text;
                        }

                        mSetFocusControl = txtStartTime;
                        // A failing start time throws out of Save, since false makes
                        // UpdateStartTime rethrow.
                        UpdateStartTime(false);

                        mSetFocusControl = txtEndTime;
                        try
                        {
                            // A failing end time shows Retry/Ignore: Retry leaves
                            // IgnoreDefaultErrors false, focuses the end box and returns false;
                            // Ignore sets it and Save goes on to the categories.
                            UpdateEndTime(false);
                        }
                        catch (System.Exception ex)
                        {
                            ShowMessage(ex.Message, true);
                            if (!IgnoreDefaultErrors)
                            {
                                FocusControl = mSetFocusControl;
                                return false;
                            }
                        }

                        // Categories are written only when the template allows extension and the
                        // control is editing.
                        if ((eventFrame.Template == null || eventFrame.Template.AllowElementToExtend) && afCategories.Editing)
                        {
                            mSetFocusControl = afCategories;
                            if (this.UpdateCategories(afCategories, AFCategories, true))
                            {
                                UpdateCategoriesText(afCategories, AFCategories);
                            }
                        }
                        mSetFocusControl = null;
                    }
                }
                finally
                {
                    ResetControlFocus();
                    RestoreInitializingState();
                }
            }

            // After Ignore the base save is skipped and the page only reports itself clean;
            // without it the base class saves.
            if (!IgnoreDefaultErrors)
            {
                return base.Save();
            }

            PageDirtyFlag = false;
            return true;
        }

        protected bool IgnoreDefaultErrors
        {
            get { return mIgnoreDefaultErrors; }
            set { mIgnoreDefaultErrors = value; }
        }
        #endregion

        #region Post process
        protected System.Windows.Forms.Control FocusControl
        {
            get { return mFocusControl; }
            set
            {
                mFocusControl = value;
                if (value != null)
                {
                    // A non-null control schedules the post-process step that gives it focus.
                    SetPostProcessEvent();
                }
            }
        }

        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();
            try
            {
                // After a fill or clear, the Check methods run once and FieldCleared is reset.
                if (FieldCleared)
                {
                    FieldCleared = false;
                    CheckNameState();
                    CheckDescriptionState();
                    CheckTemplateState();
                    CheckControlState();
                }
                if (FocusControl != null)
                {
                    FocusControl.Focus();
                    // Cleared after focusing, so each request focuses only once.
                    FocusControl = null;
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Shows a message; with <paramref name="bUseRetryIgnore"/> as Retry/Ignore, where Ignore
        /// sets <see cref="IgnoreDefaultErrors"/> so a second Save goes through.
        /// </summary>
        protected void ShowMessage(string message, bool bUseRetryIgnore)
        {
            if (message == null)
                message = string.Empty;
            if (bUseRetryIgnore)
            {
                // Once errors are ignored no prompt is shown; only the Ignore answer sets the
                // flag.
                if (!IgnoreDefaultErrors && DrawingHelper.ShowRetryIgnoreMessage(this, null, null, message))
                {
                    IgnoreDefaultErrors = true;
                }
            }
            else
            {
                DisplayErrorMessage(null, message);
            }
        }
        #endregion

        #region Layout
        /// <summary>
        /// Stretches every value box to the right edge of the page (the labels keep their column).
        /// </summary>
        private void AFGeneralEventFramePage_Resize(object sender, EventArgs e)
        {
            // Value boxes take the client width less the label column and 4 pixels, but at least
            // the minimum width: a client width of 500 gives 392.
            int width = Math.Max(DrawingHelper.MinimumControlWidth, this.ClientSize.Width - kValueLeft - 4);
            foreach (Control control in this.Controls)
            {
                // Labels and links keep their size; among other controls, only those at or right
                // of the value column are stretched.
                if (control is Label || control is LinkLabel)
                    continue;
                if (control.Left >= kValueLeft)
                    control.Width = width;
            }
        }

        /// <summary>
        /// Adds one row: a label in the left column and the value control right of it.
        /// </summary>
        protected int AddRow(int row, Label label, string text, Control value)
        {
            // Row 2 starts at 6 + 2 × 27 = 60, its label sits 4 pixels lower at 64, and tab
            // indices 4 and 5 put each label just before its box.
            int top = 6 + row * kRowHeight;
            label.AutoSize = true;
            label.BackColor = System.Drawing.Color.Transparent;
            label.Text = text;
            label.Location = new Point(3, top + 4);
            label.TabIndex = row * 2;
            value.Location = new Point(kValueLeft, top);
            value.Size = new Size(280, 21);
            value.TabIndex = row * 2 + 1;
            this.Controls.Add(label);
            this.Controls.Add(value);
            // The next free row is returned so calls can be chained.
            return row + 1;
        }

        /// <summary>The row below the last one that <see cref="AddRow"/> gave a value control.</summary>
        protected int RowCount
        {
            get; set;
        }

        /// <summary>
        /// Creates the controls, sets their options, adds six rows plus any subclass rows and puts
        /// the links in the next row; the page height is 6 + (row + 1) × 27 + 6, which is 201 with
        /// no extra rows.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelName = new System.Windows.Forms.Label();
            this.txtName = new AFTextBoxCtrl();
            this.labelDescription = new System.Windows.Forms.Label();
            this.txtDescription = new AFTextBoxCtrl();
            this.labelTemplate = new System.Windows.Forms.Label();
            this.valueTemplate = new AFTextButtonCtrl();
            this.labelStartTime = new System.Windows.Forms.Label();
            this.txtStartTime = new AFDateTimePickerCtrl();
            this.labelEndTime = new System.Windows.Forms.Label();
            this.txtEndTime = new AFDateTimePickerCtrl();
            this.labelCategories = new System.Windows.Forms.Label();
            this.afCategories = new AFCategoriesCtrl();
            this.linkExtendedProperties = new System.Windows.Forms.LinkLabel();
            this.linkAnnotations = new System.Windows.Forms.LinkLabel();
            this.linkSecurity = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();

            this.txtName.Name = "txtName";
            this.txtDescription.Name = "txtDescription";
            this.valueTemplate.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.valueTemplate.Name = "valueTemplate";
            this.valueTemplate.DialogButtonClick += new AFBaseUserControl.DialogButtonClickEventHandler(this.valueTemplate_DialogButtonClick);
            this.txtStartTime.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.txtStartTime.ImageIndex = 1;
            this.txtStartTime.Name = "txtStartTime";
            this.txtEndTime.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.txtEndTime.ImageIndex = 1;
            this.txtEndTime.Name = "txtEndTime";
            this.afCategories.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.afCategories.Name = "afCategories";
            this.afCategories.ReadOnly = true;

            int row = 0;
            row = AddRow(row, labelName, "Name", txtName);
            row = AddRow(row, labelDescription, "Description", txtDescription);
            row = AddRow(row, labelTemplate, "Template", valueTemplate);
            row = AddRow(row, labelStartTime, "Start time", txtStartTime);
            row = AddRow(row, labelEndTime, "End time", txtEndTime);
            row = AddRow(row, labelCategories, "Categories", afCategories);
            row = AddExtraRows(row);
            AddLinks(row);

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AFGeneralEventFramePage";
            this.Size = new Size(kValueLeft + 290, 6 + (row + 1) * kRowHeight + 6);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Pages for kinds of event frames add their rows here (before the links); returns the
        /// next free row. Called from the constructor, so the rows' controls must be created in
        /// field initializers.
        /// </summary>
        protected virtual int AddExtraRows(int row)
        {
            // Without extra rows the links follow the categories row.
            return row;
        }

        /// <summary>Puts the three links in the row <paramref name="row"/> (and records the row count).</summary>
        protected void AddLinks(int row)
        {
            // With no extra rows the links go in row 6, at 6 + 6 × 27 + 4 = 172.
            int top = 6 + row * kRowHeight + 4;
            RowCount = row;
            this.linkExtendedProperties.AutoSize = true;
            this.linkExtendedProperties.BackColor = System.Drawing.Color.Transparent;
            this.linkExtendedProperties.Location = new Point(3, top);
            this.linkExtendedProperties.Name = "linkExtendedProperties";
            this.linkExtendedProperties.TabStop = true;
            this.linkExtendedProperties.TabIndex = 100;
            // The count shows 0 until SetExtendedProperties runs; the fixed left edges of the
            // other two links hold until DoGeneralWork lines them up.
            this.linkExtendedProperties.Text = string.Format(Properties.Resources.LABEL_ExtendedProperties, 0);
            this.linkExtendedProperties.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkExtendedProperties_LinkClicked);
            this.linkAnnotations.AutoSize = true;
            this.linkAnnotations.Location = new Point(160, top);
            this.linkAnnotations.Name = "linkAnnotations";
            this.linkAnnotations.TabStop = true;
            this.linkAnnotations.TabIndex = 101;
            this.linkAnnotations.Text = "Annotations";
            this.linkAnnotations.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkAnnotations_LinkClicked);
            this.linkSecurity.AutoSize = true;
            this.linkSecurity.Location = new Point(260, top);
            this.linkSecurity.Name = "linkSecurity";
            this.linkSecurity.TabStop = true;
            this.linkSecurity.TabIndex = 102;
            this.linkSecurity.Text = "Security";
            this.linkSecurity.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkSecurity_LinkClicked);
            this.Controls.Add(this.linkExtendedProperties);
            this.Controls.Add(this.linkAnnotations);
            this.Controls.Add(this.linkSecurity);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (valueTemplate != null)
                {
                    // The image list comes from AFImageList, not from this page, so here it is
                    // only detached.
                    valueTemplate.ImageList = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
