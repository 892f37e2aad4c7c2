#region "Using"

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;

using OSIsoft.AF.Time;

#endregion

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// Displays Element Template information
    /// </summary>
    public class AFGeneralEventFrameTemplatePage : AFPropertyPage
    {
		#region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public AFGeneralEventFrameTemplatePage()
        {
			// Required for designer support.
            InitializeComponent();

            HelpFile = "AF.chm";		
			HelpTopic = "GUID-BF9CB337-0C2D-4788-A4D7-22BFA4EEF7F0.html";
			msTitle = OSIsoft.AF.UI.Properties.Resources.TITLE_General;

            afCategories.Commit += new CommitEventHandler(afCategories_Commit);
            afCategories.Validating += new CancelEventHandler(afCategories_Validating);
            afCategories.CancelEdit += new CancelEditEventHandler(afCategories_CancelEdit);
            afCategories.DialogButtonPressed += new DialogButtonPressedEventHandler(afCategories_DialogButtonPressed);
            afCategories.DialogButtonPressing += new DialogButtonPressingEventHandler(afCategories_DialogButtonPressing);

			afCategories.CategoryIdentity = AFIdentity.EventFrameTemplate;
            // The categories control always issues a cancel while editing, regardless of the
            // update mode.
            afCategories.IssueCancelIfEditing = true;            

			// Initialize the edit controls
            txtName.Validating += new System.ComponentModel.CancelEventHandler(txtName_Validating);
			txtName.Commit += new CommitEventHandler(txtName_Commit);
			txtName.CancelEdit += new CancelEditEventHandler(txtName_CancelEdit);

            txtDescription.Validating += new System.ComponentModel.CancelEventHandler(txtDescription_Validating);
			txtDescription.Commit += new CommitEventHandler(txtDescription_Commit);
			txtDescription.CancelEdit += new CancelEditEventHandler(txtDescription_CancelEdit);			

			cmbBaseTemplate.Validating += new System.ComponentModel.CancelEventHandler(cmbBaseTemplate_Validating);
			cmbBaseTemplate.Commit += new CommitEventHandler(cmbBaseTemplate_Commit);
			cmbBaseTemplate.CancelEdit += new CancelEditEventHandler(cmbBaseTemplate_CancelEdit);

			cmbDefaultAttribute.Validating += new System.ComponentModel.CancelEventHandler(cmbDefaultAttribute_Validating);
			cmbDefaultAttribute.Commit += new CommitEventHandler(cmbDefaultAttribute_Commit);
			cmbDefaultAttribute.CancelEdit += new CancelEditEventHandler(cmbDefaultAttribute_CancelEdit);

            cmbSeverity.Validating += new System.ComponentModel.CancelEventHandler(cmbSeverity_Validating);
			cmbSeverity.Commit += new CommitEventHandler(cmbSeverity_Commit);
			cmbSeverity.CancelEdit += new CancelEditEventHandler(cmbSeverity_CancelEdit);

			txtNamingPattern.Validating += new System.ComponentModel.CancelEventHandler(txtNamingPattern_Validating);
			txtNamingPattern.Commit += new CommitEventHandler(txtNamingPattern_Commit);
			txtNamingPattern.CancelEdit += new CancelEditEventHandler(txtNamingPattern_CancelEdit);

			chkAllowExtensions.CheckedChanged += new EventHandler(chkAllowExtensions_CheckedChanged);
			toolTip1.SetToolTip(chkAllowExtensions, OSIsoft.AF.UI.Properties.Resources.TT_AllowExtensions_EventFrameNotification);

			chkBaseTemplateOnly.CheckedChanged += new EventHandler(chkBaseTemplateOnly_CheckedChanged);
			toolTip1.SetToolTip(chkBaseTemplateOnly, OSIsoft.AF.UI.Properties.Resources.TT_BaseTemplateOnly);

            //Configure the drop down button and strip
            //Set the Tooltip for the New Sample button
            txtNamingPattern.DialogButtonToolTip = OSIsoft.AF.UI.Properties.Resources.TT_NamingPatternSamples;

            //Attach our event handler for when the button is pressed
            txtNamingPattern.DialogButtonClick += new DialogButtonClickEventHandler(txtNamingPattern_DialogButtonClick);

            //Some controls are laid out here with LayoutControlsHorizontal, so they are
            //excluded from the standard layout adjustment for localization.
            SetUpdateImmediately();

            // These controls are placed by LayoutControlsHorizontal, so the standard localization
            // adjustment must not move them as well.
            Control[] controls = new Control[] { label3, cmbBaseTemplate };
		    AddExcludedFromLayoutAdjustmentControl(controls);

            controls = new Control[] {labelFind, btnDerivedTemplates, btnDerivedEFs, btnReferencedParentTemplates, btnAllDerivedEFs, btnReferencedChildTemplates};
            AddExcludedFromLayoutAdjustmentControl(controls);

            AddSeverityComboEntries();
		}

        private void AddSeverityComboEntries()
        {
            
            // Sorting must stay off. UpdateSeverity and SetSeverity treat each item's position as
            // the AFSeverity value, so sorting the list would map the selection to a different
            // severity.
            cmbSeverity.Sorted = false;
            cmbSeverity.Items.AddRange(AFOperations.GetSeverityOptionsString().ToArray());
            
        }

		#endregion

		#region Standard Overrides

        /// <summary>
        /// Dispose of this object
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                //Dispose of our NamingPattern Samples strip
                DisposeNamingPatternSamplesStrip();

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void DisposeNamingPatternSamplesStrip()
        {
            try
            {
                // The handler is detached before disposing so that a click cannot reach a disposed
                // strip. The field is cleared even if Dispose throws, so a later call can build a
                // new strip.
                if (mNamingPatternSamples != null)
                {
                    //Make sure we are detached from the click
                    mNamingPatternSamples.ItemClicked -= new ToolStripItemClickedEventHandler(mNamingPatternSamples_ItemClicked);

                    mNamingPatternSamples.Dispose();
                    mNamingPatternSamples = null;
                }
            }
            catch (Exception)
            {
                mNamingPatternSamples = null;
            }
        }

        private AFContextMenuStrip GetNamingPatternSamplesStrip()
        {
            //See if already have this context strip built
            if (mNamingPatternSamples != null)
            {
                return mNamingPatternSamples;
            }

            //Create the NamingPattern strip context menu
            mNamingPatternSamples = new AFContextMenuStrip();
            mNamingPatternSamples.ItemClicked += new ToolStripItemClickedEventHandler(mNamingPatternSamples_ItemClicked);
            mNamingPatternSamples.ShowCheckMargin = false;
            mNamingPatternSamples.ShowImageMargin = false;

            Type instanceType;
            if (AFBaseUserControl.AFValid(AFElementTemplate))
            {
                instanceType = AFElementTemplate.InstanceType;
            }
            else
            {
                instanceType = AFFilter as Type;
            }

            AFNameSubstitution.Filters filter = AFNameSubstitution.Filters.All;
            if (instanceType == typeof(AFElement))
            {
                filter = AFNameSubstitution.Filters.Elements;
            }
            else if (instanceType == typeof(AFCase))
            {
                filter = AFNameSubstitution.Filters.Analysis;
            }
            else if (instanceType == typeof(AFTransfer))
            {
                filter = AFNameSubstitution.Filters.Transfer;
            }
            else if (instanceType == typeof(AFEventFrame))
            {
                filter = AFNameSubstitution.Filters.EventFrame;
            }
            else if (instanceType == typeof(AFNotification))
            {
                filter = AFNameSubstitution.Filters.Notification;
            }
            else if (instanceType == typeof(AFModel))
            {
                filter = AFNameSubstitution.Filters.Elements;
            }

            IList<KeyValuePair<string, AFNameSubstitutionType>> substitutionList = AFNameSubstitution.GetSubstitutionList(filter);
            if ((substitutionList != null) && (substitutionList.Count > 0))
            {
                foreach (KeyValuePair<string, AFNameSubstitutionType> substitution in substitutionList)
                {
                    // Entries with an empty key are skipped, so no blank menu item is created. The
                    // key also serves as the Tag that gets inserted into the text.
                    if (!string.IsNullOrEmpty(substitution.Key))
                    {
                        ToolStripItem toolStripItem = mNamingPatternSamples.Items.Add(substitution.Key);
                        toolStripItem.Tag = substitution.Key;
                    }
                }
            }
            else
            {
                //Add any supported conditional substitutions
                ToolStripItem toolStripItem = mNamingPatternSamples.Items.Add("%TIME%");
                toolStripItem.Tag = "%TIME%";
                toolStripItem = mNamingPatternSamples.Items.Add("%UTCTIME%");
                toolStripItem.Tag = "%UTCTIME%";
                toolStripItem = mNamingPatternSamples.Items.Add("%TEMPLATE%");
                toolStripItem.Tag = "%TEMPLATE%";
            }

            return mNamingPatternSamples;
        }

        private void mNamingPatternSamples_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            //OK so if nothing selected insert at end.  if something highlighted, replace it with selecteditem.  if caret, then insert.
            try
            {
                //OK so we have an item clicked, replace the selected NamingPattern with this one
                string text = (e.ClickedItem.Tag as string);

                // SelectionStart and SelectionLength are clamped to the text length so that Insert
                // and Remove below cannot run past the end. For example, text "AB" with a reported
                // start of 5 gives start 2, which appends the pattern.
                int selStart = Math.Min(txtNamingPattern.Text.Length, txtNamingPattern.SelectionStart);
                selStart = Math.Max(0, selStart);
                int selLength = Math.Min(txtNamingPattern.Text.Length, txtNamingPattern.SelectionLength);

                string newTxt = txtNamingPattern.Text;

                //Now insert the NamingPattern at the current caret or replace any selection

                //If nothing there, just insert, no selection
                if (string.IsNullOrEmpty(newTxt))
                {
                    newTxt = text;
                    // The caret is placed after the inserted pattern. Inserting "%TIME%" into an
                    // empty box leaves the caret at 6 with no selection.
                    selStart = newTxt.Length;
                    selLength = 0;
                }
                else if (selLength <= 0)
                {
                    newTxt = newTxt.Insert(selStart, text);
                    // The caret moves past the inserted token. For example, a caret at 3 plus
                    // "%TIME%" (6 characters) puts it at 9.
                    selStart = selStart + text.Length;
                    selLength = 0;
                }
                else if (selStart >= 0)
                {
                    // The highlighted range is removed first and the token is then inserted at the
                    // same start. The new token stays selected, because selLength becomes the
                    // token length.
                    newTxt = newTxt.Remove(selStart, selLength);
                    newTxt = newTxt.Insert(selStart, text);

                    //Style is highlighted already in the caret location.  No change
                    selLength = text.Length;
                }

                //Save our change
                txtNamingPattern.Text = newTxt;

                //Since user is typing we must set the edit flag
                txtNamingPattern.SetEditing(true);

                //Set our selection area
                txtNamingPattern.SelectionLength = selLength;
                txtNamingPattern.SelectionStart = selStart;

                //Mark the page as changed
                PageDirtyFlag = true;
            }
            catch (Exception)
            {
            }
        }

        private void txtNamingPattern_DialogButtonClick(object sender, DialogClickEventArgs e)
        {
            try
            {
                //Get the NamingPattern samples strip dynamically and show it
                AFContextMenuStrip contextMenuStrip = GetNamingPatternSamplesStrip();

                if (contextMenuStrip != null)
                {
                    // The menu is anchored at the bottom-right corner of the naming pattern box
                    // and opens to the left, so it stays within the page.
                    Point contextLocation = new Point(txtNamingPattern.Right, txtNamingPattern.Bottom);
                    contextMenuStrip.Show(this, contextLocation, ToolStripDropDownDirection.Left);
                }
            }
            catch (Exception)
            {
            }
        }

		#endregion

		#region Fields

		private const int l10nSpacing = 8;
        private Control _currentToolTipControl;
        private AFContextMenuStrip mNamingPatternSamples;

		#endregion

		#region Properties

		private List<InstanceAndElementType> mInstanceAndElementTypes = new List<InstanceAndElementType>();
		private List<InstanceAndElementType> InstanceAndElementTypes
		{
			get { return mInstanceAndElementTypes; }
			set { mInstanceAndElementTypes = value; }
		}
		
		#endregion

		#region OnEvents

		/// <summary>
        /// Called after the object is loaded
		/// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            AdjustControlsForLocalization = true;
		}

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            // A resize only flags general work, and the layout runs later in DoGeneralWork.
            GeneralWorkRequired = true;
        }

		#endregion

        private void LayoutTheControls()
        {
            // Layout work is skipped when the page is not laying out its children itself.
            if (!AutoLayoutChildren)
            {
                return;
            }

            try
            {
                SuspendLayout();

                //Need to layout some controls
                Control[] controls = new Control[] { label3, cmbBaseTemplate };
                // The label and combo are re-laid out only when they overlap. These two are
                // excluded from the standard localization adjustment in the constructor.
                if (DrawingHelper.OverlappingHorizontalControlsExist(controls))
                {
                     DrawingHelper.LayoutControlsHorizontal(controls, -1, true);
                }

                //And then justified them in the layout
                 DrawingHelper.AdjustLeft(cmbBaseTemplate, txtDescription, label3);

                PlaceLinks();
            }
            catch (Exception)
            {
            }
            finally
            {
                ResumeLayout();
            }
        }

        private void PlaceLinks()
        {
            // The links sit 12 pixels below the checkbox row, and the find links sit 12 pixels
            // below the links.
            linkExtendedProperties.Top = chkAllowExtensions.Bottom + (int)(12);
            linkLocation.Top = linkExtendedProperties.Top;
            linkReason.Top = linkExtendedProperties.Top;
            linkSecurity.Top = linkExtendedProperties.Top;

            chkCanBeAcknowledged.Left = chkAllowExtensions.Right + chkAllowExtensions.Margin.Right + chkCanBeAcknowledged.Margin.Left;
            chkBaseTemplateOnly.Left = chkCanBeAcknowledged.Right + chkCanBeAcknowledged.Margin.Right + chkBaseTemplateOnly.Margin.Left;
            linkExtendedProperties.Left = txtName.Left;
            linkLocation.Left = linkExtendedProperties.Right + linkExtendedProperties.Margin.Right * 2;
            linkReason.Left = linkLocation.Right + linkLocation.Margin.Right * 2;
            linkSecurity.Left = linkReason.Right + linkReason.Margin.Right * 2;

            btnDerivedTemplates.Top = linkExtendedProperties.Bottom + (int)(12);
            labelFind.Top = btnDerivedTemplates.Top;
            btnDerivedEFs.Top = btnDerivedTemplates.Top;
            btnReferencedParentTemplates.Top = btnDerivedTemplates.Top;
            btnAllDerivedEFs.Top = btnDerivedTemplates.Bottom + (int)(6);
            btnReferencedChildTemplates.Top = btnAllDerivedEFs.Top;
            
            btnDerivedTemplates.Left = txtName.Left;
            btnDerivedEFs.Left = btnDerivedTemplates.Right + btnDerivedTemplates.Margin.Right * 2;
            btnAllDerivedEFs.Left = btnDerivedEFs.Left;
            // The referenced links are aligned after whichever of the two derived-event-frame
            // links is wider, so neither one overlaps them.
            int maxBtnedge = new List<int>() {btnDerivedEFs.Right, btnAllDerivedEFs.Right}.Max();
            int nextStartx = maxBtnedge + btnDerivedEFs.Margin.Right*2;
            btnReferencedParentTemplates.Left = nextStartx;
            btnReferencedChildTemplates.Left = nextStartx;
        }

		/// <summary>
        /// General work which includes Resize
		/// </summary>
        protected override void DoGeneralWork()
        {
            base.DoGeneralWork();

            if (!AutoLayoutChildren)
            {
                return;
            }

            LayoutTheControls();
        }


		/// <summary>
		/// Position the controls properly depending on the localized text
		/// </summary>
		protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();

            if (!AutoLayoutChildren)
            {
                return;
            }

            try
            {
			    // Initializing stays set during the adjustment, so control moves cannot trigger
			    // edit handlers. The finally block clears it even after a failure.
			    Initializing = true;
                SuspendLayout();				

                // The field column starts after the widest label in column 1 plus twice the label
                // margin. For example, label right edges of 60, 75 and 90 with a margin of 3 give
                // a column left of 96.
                int maxRightEdgeCol1 = new List<int>() {label1.Right, label2.Right, label3.Right, label4.Right, labelNamingPattern.Right}.Max();
                int colLeft = maxRightEdgeCol1 + label1.Margin.Right * 2;
                //Adjust the fields relative to the labels in column 1
                if (txtName.Left != colLeft)
                {
                    txtName.Left = colLeft;
                }

                // Fields are widened only to reach the severity combo's right edge; they are never
                // narrowed here.
                if (txtName.Right < cmbSeverity.Right)
                {
                    txtName.Width = cmbSeverity.Right - txtName.Left;
                }

                if (txtDescription.Left != colLeft)
                {
                    txtDescription.Left = colLeft;
                }

                if (txtDescription.Right < cmbSeverity.Right)
                {
                    txtDescription.Width = cmbSeverity.Right - txtDescription.Left;
                }

                if (cmbBaseTemplate.Left != colLeft)
                {
                    cmbBaseTemplate.Left = colLeft;
                }

                if (afCategories.Left != colLeft)
                {
                    afCategories.Left = colLeft;
                }

                if (afCategories.Right < cmbBaseTemplate.Right)
                {
                    afCategories.Width = cmbBaseTemplate.Right - afCategories.Left;
                }

                if (txtNamingPattern.Left != colLeft)
                {
                    txtNamingPattern.Left = colLeft;
                }

                if (txtNamingPattern.Right < cmbSeverity.Right)
                {
                    txtNamingPattern.Width = cmbSeverity.Right - txtNamingPattern.Left;
                }

                if (chkAllowExtensions.Location.X != txtNamingPattern.Location.X)
                {
                    chkAllowExtensions.Location = new Point(txtNamingPattern.Location.X, chkAllowExtensions.Location.Y);
                }

                if (linkExtendedProperties.Location.X != txtNamingPattern.Location.X)
                {
                    linkExtendedProperties.Location = new Point(txtNamingPattern.Location.X, linkExtendedProperties.Location.Y);
                }

                if (btnDerivedTemplates.Location.X != txtNamingPattern.Location.X)
                {
                    btnDerivedTemplates.Location = new Point(txtNamingPattern.Location.X, btnDerivedTemplates.Location.Y);
                }

                //Now do the layout
                try
                {
                    DrawingHelper.LayoutControlsHorizontal(new Control[] {btnDerivedTemplates, btnDerivedEFs, btnReferencedParentTemplates}, l10nSpacing, false);
                }
                catch (Exception) { }

                try
                {
                    DrawingHelper.LayoutControlsHorizontal(new Control[] {chkAllowExtensions, chkCanBeAcknowledged, chkBaseTemplateOnly}, l10nSpacing, false);
                }
                catch (Exception) { }
                
                try
                {
                    DrawingHelper.LayoutControlsHorizontal(new Control[] { linkExtendedProperties, linkSecurity }, l10nSpacing, false);
                }
                catch (Exception) { }

                try
                {
                    DrawingHelper.LayoutControlsHorizontal(new Control[] { btnAllDerivedEFs, btnReferencedChildTemplates }, l10nSpacing, false);
                }
                catch (Exception) { }
                
                try
                {
                    DrawingHelper.LayoutControlsHorizontal(new Control[] { label3, cmbBaseTemplate }, -1, false);
                }
                catch (Exception) { }

                //Place things accordingly
                if (btnDerivedEFs.Location.X != linkSecurity.Location.X)
                {
                    btnDerivedEFs.Location = new Point(linkSecurity.Location.X, btnDerivedEFs.Location.Y);
                }

                if (btnAllDerivedEFs.Location.X != linkSecurity.Location.X)
                {
                    btnAllDerivedEFs.Location = new Point(linkSecurity.Location.X, btnAllDerivedEFs.Location.Y);
                }

                if (chkCanBeAcknowledged.Left < linkSecurity.Left)
                {
                    chkCanBeAcknowledged.Left = linkSecurity.Left;
                }

                // Security comes after Location and Reason, so the find links and the check boxes
                // go back to the places PlaceLinks gives them by their widths.
                PlaceLinks();

            }
            finally
            {
                ResumeLayout();
				Initializing = false;
            }
        }

        protected override void PostUpdateImmediatelyComplete()
        {
            base.PostUpdateImmediatelyComplete();
            // When updating immediately, the edit controls issue a cancel while they are still
            // editing, so pending text is reverted instead of left unsaved.
            txtName.IssueCancelIfEditing = UpdateImmediately;
            txtDescription.IssueCancelIfEditing = UpdateImmediately;
            cmbBaseTemplate.IssueCancelIfEditing = UpdateImmediately;
            cmbDefaultAttribute.IssueCancelIfEditing = UpdateImmediately;
			cmbSeverity.IssueCancelIfEditing = UpdateImmediately;
            txtNamingPattern.IssueCancelIfEditing = UpdateImmediately;
        }


		#region Set Fields

            #region DefaultAttribute


            protected void SetDefaultAttributeField()
            {
                try
                {
                    //Currently working
                    Cursor = Cursors.WaitCursor;

                    //We dont want to execute validation code or call PageDirtyFlag
                    SaveInitializingState(true);

                    if (AFBaseUserControl.AFValid(AFElementTemplate))
                    {
                        int selectedIndex = -1;

                        if (AFElementTemplate.DefaultAttribute != null)
                        {
                            selectedIndex = cmbDefaultAttribute.FindStringExact(AFElementTemplate.DefaultAttribute.Name);
                        }

                        // If there is no default attribute, or its name is not in the list, None
                        // is selected. If neither is found, the previous selection is kept.
                        if (selectedIndex < 0)
                        {
                            selectedIndex = cmbDefaultAttribute.FindStringExact(OSIsoft.AF.UI.Properties.Resources.LABEL_NoneEntry);
                        }

                        if (selectedIndex >= 0)
                        {
                            cmbDefaultAttribute.SelectedIndex = selectedIndex;
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    //Restore our original initializing state, before we changed it
                    RestoreInitializingState();

                    //Set cursor to default
                    Cursor = Cursors.Default;
                }
            }


		
            protected void SetDefaultNamingPatternField()
            {
                try
                {
                    //Currently working
                    Cursor = Cursors.WaitCursor;

                    //We dont want to execute validation code or call PageDirtyFlag
                    SaveInitializingState(true);

                    if (AFBaseUserControl.AFValid(AFElementTemplate))
                    {
                        txtNamingPattern.Text = AFElementTemplate.NamingPattern;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    //Restore our original initializing state, before we changed it
                    RestoreInitializingState();

                    //Set cursor to default
                    Cursor = Cursors.Default;
                }
            }
            private void txtNamingPattern_CancelEdit(object sender, EventArgs e)
            {
                //Restore the current value from the element template
                SetDefaultNamingPatternField();
            }

            private void txtNamingPattern_Commit(object sender, CommitEventArgs e)
            {
                // The Commit and Validating handlers act only on a user edit. In deferred mode
                // they just mark the page dirty and report success, and Save writes the value
                // later. In immediate mode, a failed write blocks the commit or keeps focus.
                if (!txtNamingPattern.Editing)
                {
                    return;
                }

                // Without immediate updates, the value is written by Save.
                if (!UpdateImmediately)
                {
                    //So the attribute will be updated at the Save()
                    PageDirtyFlag = true;

                    //Since there is not an active connection, there is nothing more to do.
                    //Say the write protection was successful
                    e.CommitSuccessful = true;

                    return;
                }

                if (!UpdateNamingPattern(true))
                {
                    e.CommitSuccessful = false;
                }
            }

            private void txtNamingPattern_Validating(object sender, CancelEventArgs e)
            {
                if (!txtNamingPattern.Editing)
                {
                    return;
                }

                if (!UpdateImmediately)
                {
                    //So the attribute will be updated at the Save()
                    PageDirtyFlag = true;

                    //Since there is not an active connection, there is nothing more to do.
                    //Just say the validation passed and we are done.
                    //Say the write protection was successful
                    e.Cancel = false;

                    return;
                }

                if (!UpdateNamingPattern(true))
                {
                    e.Cancel = true;
                }
            }

            #endregion


            private void cmbDefaultAttribute_CancelEdit(object sender, EventArgs e)
            {
                //Restore the current selection from the element template
                SetDefaultAttributeField();
            }

            private void cmbDefaultAttribute_Commit(object sender, CommitEventArgs e)
            {
                if (!cmbDefaultAttribute.Editing)
                {
                    return;
                }

                if (!UpdateImmediately)
                {
                    //So the attribute will be updated at the Save()
                    PageDirtyFlag = true;

                    //Since there is not an active connection, there is nothing more to do.
                    //Say the write protection was successful
                    e.CommitSuccessful = true;

                    return;
                }


                if (!UpdateDefaultAttribute(true))
                {
                    e.CommitSuccessful = false;
                }
            }

            private void cmbDefaultAttribute_Validating(object sender, CancelEventArgs e)
            {
                if (!cmbDefaultAttribute.Editing)
                {
                    return;
                }

                if (!UpdateImmediately)
                {
                    //So the attribute will be updated at the Save()
                    PageDirtyFlag = true;

                    //Since there is not an active connection, there is nothing more to do.
                    //Just say the validation passed and we are done.
                    //Say the write protection was successful
                    e.Cancel = false;

                    return;
                }


                if (!UpdateDefaultAttribute(true))
                {
                    e.Cancel = true;
                }
            }			

            private void cmbSeverity_CancelEdit(object sender, EventArgs e)
            {
                //Restore the current selection from the element template
                SetSeverity();
            }

            private void cmbSeverity_Commit(object sender, CommitEventArgs e)
            {
                if (!cmbSeverity.Editing)
                {
                    return;
                }

                if (!UpdateImmediately)
                {
                    //So the attribute will be updated at the Save()
                    PageDirtyFlag = true;

                    //Since there is not an active connection, there is nothing more to do.
                    //Say the write protection was successful
                    e.CommitSuccessful = true;

                    return;
                }

                if (!UpdateSeverity(true))
                {
                    e.CommitSuccessful = false;
                }
            }

            private void cmbSeverity_Validating(object sender, CancelEventArgs e)
            {
                if (!cmbSeverity.Editing)
                {
                    return;
                }

                if (!UpdateImmediately)
                {
                    //So the attribute will be updated at the Save()
                    PageDirtyFlag = true;

                    //Since there is not an active connection, there is nothing more to do.
                    //Just say the validation passed and we are done.
                    //Say the write protection was successful
                    e.Cancel = false;

                    return;
                }

                if (!UpdateSeverity(true))
                {
                    e.Cancel = true;
                }
            }			

		
			protected void SetBaseTemplateField()
			{
				try
				{
					//Currently working
					Cursor = Cursors.WaitCursor;

					//We dont want to execute validation code or call PageDirtyFlag
                    SaveInitializingState(true);

                    if (AFBaseUserControl.AFValid(AFElementTemplate))
					{
						int selectedIndex = -1;

                        if (AFElementTemplate.BaseTemplate != null)
                        {
                            selectedIndex = cmbBaseTemplate.FindStringExact(AFElementTemplate.BaseTemplate.Name);
                        }

                        // The same fallback applies here: an unknown or missing base template
                        // selects None, and if None is absent the selection is left as is.
                        if (selectedIndex < 0)
                        {
                            selectedIndex = cmbBaseTemplate.FindStringExact(OSIsoft.AF.UI.Properties.Resources.LABEL_NoneEntry);
                        }

                        if (selectedIndex >= 0)
                        {
                            cmbBaseTemplate.SelectedIndex = selectedIndex;
                        }
                    }
				}
				catch (Exception)
				{
				}
				finally
				{
                    //Restore our original initializing state, before we changed it
                    RestoreInitializingState();

					//Set cursor to default
					Cursor = Cursors.Default;
				}
			}
			
			private void cmbBaseTemplate_CancelEdit(object sender, EventArgs e)
			{
				//Restore the current selection from the element template
				SetBaseTemplateField();
			}

			private void cmbBaseTemplate_Commit(object sender, CommitEventArgs e)
			{
                if (!cmbBaseTemplate.Editing)
                {
					return;
                }

				if (!UpdateImmediately)
				{
					//So the attribute will be updated at the Save()
					PageDirtyFlag = true;

                    //Since there is not an active connection, there is nothing more to do.
                    //Say the write protection was successful
                    e.CommitSuccessful = true;

					return;
				}				

                if (!UpdateBaseTemplate(true))
				{
					e.CommitSuccessful = false;
				}
			}

			private void cmbBaseTemplate_Validating(object sender, CancelEventArgs e)
			{
                if (!cmbBaseTemplate.Editing)
                {
					return;
                }

				if (!UpdateImmediately)
				{
					//So the attribute will be updated at the Save()
					PageDirtyFlag = true;
					e.Cancel = false;
					return;
				}
				
				if (!UpdateBaseTemplate(true))
				{
					e.Cancel = true;
				}
			}					
			
			#region txtDescription
				
				private void txtDescription_CancelEdit(object sender, EventArgs e)
				{
                    if (AFBaseUserControl.AFValid(AFElementTemplate))
					{
						txtDescription.Text = AFElementTemplate.Description;
					}
				}

			#endregion

			#region txtName

				private void txtName_CancelEdit(object sender, EventArgs e)
				{
                    if (AFBaseUserControl.AFValid(AFElementTemplate))
					{
						txtName.Text = AFElementTemplate.Name;
					}
				}

			#endregion

        
        void chkAllowExtensions_CheckedChanged(object sender, System.EventArgs e)
		{
			//Ignore this event when we are setting the controls through coding.
			if (Initializing)
			{
				return;
			}
				
			if (!UpdateImmediately)
			{
                PageDirtyFlag = true;
				return;
			}

			//Currently working
			try
			{
				Cursor = Cursors.WaitCursor;

				//Need to block any spawning of other validation code or events
				SaveInitializingState(true);

				AFElementTemplate template = AFElementTemplate;
				if (AFBaseUserControl.AFValid(template))
				{
					// The property is written only when it differs, so the template is not touched
					// needlessly.
					if (template.AllowElementToExtend != chkAllowExtensions.Checked)
					{
						template.AllowElementToExtend = chkAllowExtensions.Checked;
					}	
				}
			}
			catch (Exception ex)
			{
				// On failure the user can retry or cancel for this checkbox. The finally block
				// restores the cursor and the initializing state either way.
				DisplayRetryCancel(chkAllowExtensions, GetCaption(AFObjectName), ex);
			}
			finally
			{
				Cursor = Cursors.Default;
				RestoreInitializingState();
			}
		}

		private void chkBaseTemplateOnly_CheckedChanged(object sender, System.EventArgs e)
		{
			//Ignore this event when we are setting the controls through coding.
			if (Initializing)
			{
				return;
			}

			if (!UpdateImmediately)
			{
				PageDirtyFlag = true;
				return;
			}

			//Currently working
			try
			{
				Cursor = Cursors.WaitCursor;

				//Need to block any spawning of other validation code or events
				SaveInitializingState(true);

				AFElementTemplate template = AFElementTemplate;
				if (AFBaseUserControl.AFValid(template))
				{
					// Like the other flags, this is written only on a real difference.
					if (template.BaseTemplateOnly != chkBaseTemplateOnly.Checked)
					{
						template.BaseTemplateOnly = chkBaseTemplateOnly.Checked;
					}
				}
			}
			catch (Exception ex)
			{
				DisplayRetryCancel(chkBaseTemplateOnly, GetCaption(AFObjectName), ex);
			}
			finally
			{
				Cursor = Cursors.Default;
				RestoreInitializingState();
			}
		}



			#region Update Fields

				protected bool UpdateNamingPattern(bool bDisplayException)
				{
					bool bSuccess = false;
					
					//Currently working
					try
					{
						Cursor = Cursors.WaitCursor;

						//Need to block any spawning of other validation code or events
						SaveInitializingState(true);

                        AFElementTemplate template = AFElementTemplate;
                        if (AFBaseUserControl.AFValid(template))
                        {
                            template.NamingPattern = txtNamingPattern.Text;                           
                        }

						// Success is reported even when there is no valid template and nothing was
						// written.
						bSuccess = true;
					}
					catch (Exception e)
					{
						if (bDisplayException)
						{
							DisplayRetryCancel(cmbDefaultAttribute, GetCaption(AFObjectName), e);
						}
						else
						{
							// With bDisplayException false, the error goes to the caller; Save
							// relies on this.
							throw;
						}
					}
					finally
					{
						Cursor = Cursors.Default;
						RestoreInitializingState();
					}

					return bSuccess;
				}


				protected bool UpdateDefaultAttribute(bool bDisplayException)
				{
					bool bSuccess = false;
					
					//Currently working
					try
					{
						Cursor = Cursors.WaitCursor;

						//Need to block any spawning of other validation code or events
						SaveInitializingState(true);

                        AFElementTemplate template = AFElementTemplate;
                        if (AFBaseUserControl.AFValid(template))
                        {
                            //Find the data item's AttributeTemplate for this component template
                            AFAttributeTemplate attrTemplate = cmbDefaultAttribute.AFSelection as AFAttributeTemplate;

                            //It's a normal item vs None, so set it
                            if (template.DefaultAttribute != attrTemplate)
                            {
                                template.DefaultAttribute = attrTemplate;
                            }
                        }

						bSuccess = true;
					}
					catch (Exception e)
					{
						if (bDisplayException)
						{
							DisplayRetryCancel(cmbDefaultAttribute, GetCaption(AFObjectName), e);
						}
						else
						{
							throw;
						}
					}
					finally
					{
						Cursor = Cursors.Default;
						RestoreInitializingState();
					}

					return bSuccess;
				}


				protected bool UpdateSeverity(bool bDisplayException)
				{
					bool bSuccess = false;
					
					//Currently working
					try
					{
						Cursor = Cursors.WaitCursor;

						//Need to block any spawning of other validation code or events
						SaveInitializingState(true);

						AFElementTemplate template = AFElementTemplate;
                        if (AFBaseUserControl.AFValid(template))
						{
                            // The combo index stands for the AFSeverity value, so this works only
                            // while the entries added by AddSeverityComboEntries stay unsorted and
                            // in enum order. For example, index 2 is written as (AFSeverity)2.
                            if ((int) template.Severity != cmbSeverity.SelectedIndex)
                            {
                                template.Severity = (AFSeverity) cmbSeverity.SelectedIndex;
                            }
						}

						bSuccess = true;
					}
					catch (Exception e)
					{
						if (bDisplayException)
						{
							DisplayRetryCancel(cmbSeverity, GetCaption(AFObjectName), e);
						}
						else
						{
							throw;
						}
					}
					finally
					{
						Cursor = Cursors.Default;
						RestoreInitializingState();
					}

					return bSuccess;
				}



				protected bool UpdateBaseTemplate(bool bDisplayException)
				{
					bool bSuccess = false;
					
					//Currently working
					try
					{
						Cursor = Cursors.WaitCursor;

						//Need to block any spawning of other validation code or events
						SaveInitializingState(true);

						AFElementTemplate template = AFElementTemplate;
                        if (AFBaseUserControl.AFValid(template))
                        {
                            //Items in the combo box are AFElementTemplates
                            AFElementTemplate baseTemplate = cmbBaseTemplate.AFSelection as AFElementTemplate;

                            if (baseTemplate != template.BaseTemplate)
                            {
                                template.BaseTemplate = baseTemplate;
                            }
                        }

						bSuccess = true;
					}
					catch (Exception e)
					{
						if (bDisplayException)
						{
							DisplayRetryCancel(cmbBaseTemplate, GetCaption(AFObjectName), e);
						}
						else
						{
							throw;
						}
					}
					finally
					{
						Cursor = Cursors.Default;
						RestoreInitializingState();
					}

					return bSuccess;
				}					
						
			#endregion


		#endregion

		#region Item Edit Event Handlers

			private void txtName_Commit(object sender, CommitEventArgs e)
			{
                if (!txtName.Editing)
                {
					return;
                }

				if (!UpdateImmediately)
				{
					//So the attribute will be updated at the Save()
					PageDirtyFlag = true;

                    //Since there is not an active connection, there is nothing more to do.
                    //Say the write protection was successful
                    e.CommitSuccessful = true;

					return;
				}

				if (!UpdateName())
				{
					e.CommitSuccessful = false;
				}				
			}

			private void txtName_Validating(object sender, CancelEventArgs e)
			{
                if (!txtName.Editing)
                {
					return;
                }

				if (!UpdateImmediately)
				{
					//So the attribute will be updated at the Save()
					PageDirtyFlag = true;
					e.Cancel = false;
					return;
				}

				if (! UpdateName())
				{
					e.Cancel = true;
				}
			}
						
						
			private void txtDescription_Commit(object sender, CommitEventArgs e)
			{
                if (!txtDescription.Editing)
                {
					return;
                }

				if (!UpdateImmediately)
				{
					//So the attribute will be updated at the Save()
					PageDirtyFlag = true;

                    //Since there is not an active connection, there is nothing more to do.
                    //Say the write protection was successful
                    e.CommitSuccessful = true;

					return;
				}
										
				if (!UpdateDescription())
				{
					e.CommitSuccessful = false;
				}
			}

			private void txtDescription_Validating(object sender, CancelEventArgs e)
			{
                if (!txtDescription.Editing)
                {
					return;
                }

				if (!UpdateImmediately)
				{
					//So the attribute will be updated at the Save()
					PageDirtyFlag = true;
					e.Cancel = false;
					return;
				}
						
				if (!UpdateDescription())
				{
					e.Cancel = true;
				}
			}				

		
			
			#region Update Fields

				protected bool UpdateName()
				{
					bool bSuccess = false;
					string caption = AFObjectName;
					
					//Currently working
					try
					{
						Cursor = Cursors.WaitCursor;

						//Need to block any spawning of other validation code or events
						SaveInitializingState(true);

						AFElementTemplate template = AFElementTemplate;
						if (AFBaseUserControl.AFValid(template))
						{
							// The name is written only when the Changed check passes, and then the
							// last-operation time is stamped.
							if (Changed(caption, txtName))
							{
                                template.Name = txtName.Text;

                                AFOperations.SetLastOperationToNow();
							}	
						}

						bSuccess = true;
					}
					catch (Exception e)
					{
						DisplayRetryCancel(txtName, GetCaption(caption), e);
					}
					finally
					{
                        RestoreInitializingState();
						Cursor = Cursors.Default;
					}

					return bSuccess;
				}
						
				protected bool UpdateDescription()
				{
					bool bSuccess = false;
					string caption = AFObjectName;
					
					//Currently working
					try
					{
						Cursor = Cursors.WaitCursor;

						//Need to block any spawning of other validation code or events
                        SaveInitializingState(true);

						AFElementTemplate template = AFElementTemplate;
						if (AFBaseUserControl.AFValid(template))
						{
                            if (Changed(template.Description, txtDescription))
							{
								template.Description = txtDescription.Text;
							}	
						}

						bSuccess = true;
					}
					catch (Exception e)
					{
						DisplayRetryCancel(txtDescription, GetCaption(caption), e);
					}
					finally
					{
                        RestoreInitializingState();
						Cursor = Cursors.Default;
					}

					return bSuccess;
				}				

			#endregion

		#endregion

        //Categories needs to follow this format
        #region Categories

        //Cancel Edit
        private void afCategories_CancelEdit(object sender, EventArgs e)
        {
            try
            {
                //Restore the categories text from the element template
                UpdateCategoriesText(afCategories, AFCategories);
            }
            catch (Exception)
            {
            }
        }
        //Validating
        private void afCategories_Validating(object sender, CancelEventArgs e)
        {
            bool bSuccess = false;

            try
            {
                //we need to update the object with the new categories.
                if (afCategories.Editing && AFCategories != null)
                {
                    bSuccess = UpdateCategories(afCategories, AFCategories, true);
                }
            }
            catch (Exception ex)
            {
                //Cancel the move to another control
                e.Cancel = true;

                DisplayRetryCancel(afCategories, null, ex);
            }
            finally
            {
                // e.Cancel comes from bSuccess alone and overrides the assignment made in the
                // catch. Focus leaves only when UpdateCategories returned true; a skipped update
                // (not editing, or no categories) also cancels the move.
                e.Cancel = !bSuccess;

                //update the categories list even if "Cancel" was pressed since we need to refresh it.
                if (bSuccess)
                {
                    UpdateCategoriesText(afCategories, AFCategories);
                }
            }
        }

        //DialogButtonPressing
        //When the DialogButton is pressed we need to set the initializing state to true
        private void afCategories_DialogButtonPressing(object sender, CancelEventArgs e)
        {
            // This is paired with RestoreInitializingState in afCategories_DialogButtonPressed.
            // The dialog's changes then do not trigger validation or dirty-flag code, and the two
            // calls must stay balanced.
            SaveInitializingState(true);
        }

        //DialogButtonPressed
        //When the DialogButton is pressed we need to set the Text and display the changes in the UI.
        private void afCategories_DialogButtonPressed(object sender, EventArgs e)
        {
            //we need to set the new text
            UpdateCategoriesText(afCategories, AFCategories);

            //then we need to set the initializing state back to false
            RestoreInitializingState();
        }

        /// <summary>
        /// Gets the list of categories on the element template
        /// </summary>
        protected AFCategories AFCategories
        {
            get
            {
                AFElementTemplate template = AFElementTemplate;
                // Returns null when no template is loaded, and the category handlers check for
                // that.
                if (template != null)
                {
                    return template.Categories;
                }

                return null;
            }
        }
        #endregion

		#region Save fields

        /// <summary>
        /// Save element template information
        /// </summary>
        /// <returns>True if successful</returns>
        public override bool Save()
        {
            if (IsDirty)
            {
                try
                {
                    //Need to block any spawning of other validation code or events
                    SaveInitializingState(true);

                    // Validation runs while in the initializing state, so validators do not call
                    // back into the immediate-update paths.
                    if (!Validate(true))
                    {
                        return false;
                    }

                    //Make sure attribute is still valid
                    AFElementTemplate template = AFElementTemplate;
                    if (AFBaseUserControl.AFValid(template))
                    {
                        // mSetFocusControl records the field being saved at each step. If one
                        // throws, ResetControlFocus in the finally block can return focus to that
                        // control.
                        mSetFocusControl = txtName;
                        if (Changed(template.Name, txtName))
                        {
                            template.Name = txtName.Text;
                            AFOperations.SetLastOperationToNow();
                        }

                        mSetFocusControl = txtDescription;
                        if (Changed(template.Description, txtDescription))
                        {
                            template.Description = txtDescription.Text;
                        }

                        // Categories are handled after name and description because, as the
                        // existing note says, UpdateCategories can reset the focus control when
                        // not updating directly.
                        mSetFocusControl = afCategories;
                        //The categories need to be the last control checked that affects the 
                        //enable of the apply button.
                        //Note: we need to remember the focus control here because it gets reset during the
                        //Update Categories function when we are not updating directly.

                        //we need to update the object with the new categories.
                        if (afCategories.Editing)
                        {
                            if (UpdateCategories(afCategories, AFCategories, true))
                            {
                                UpdateCategoriesText(afCategories, AFCategories);
                            }
                        }

                        mSetFocusControl = cmbBaseTemplate;
                        // Passing false makes these updates rethrow instead of showing a retry
                        // dialog. The error then leaves Save through the catch and finally blocks.
                        UpdateBaseTemplate(false);

                        mSetFocusControl = cmbDefaultAttribute;
                        UpdateDefaultAttribute(false);

                        mSetFocusControl = cmbSeverity;
                        UpdateSeverity(false);

                        mSetFocusControl = txtNamingPattern;
                        UpdateNamingPattern(false);

                        mSetFocusControl = chkAllowExtensions;
                        if (template.AllowElementToExtend != chkAllowExtensions.Checked)
                        {
                            template.AllowElementToExtend = chkAllowExtensions.Checked;
                        }

						mSetFocusControl = chkCanBeAcknowledged;
						if (template.CanBeAcknowledged != chkCanBeAcknowledged.Checked)
						{
							template.CanBeAcknowledged = chkCanBeAcknowledged.Checked;
						}

						// No focus control is recorded for this flag, so a failure here leaves
						// mSetFocusControl at chkCanBeAcknowledged.
						if (template.BaseTemplateOnly != chkBaseTemplateOnly.Checked)
						{
							template.BaseTemplateOnly = chkBaseTemplateOnly.Checked;
						}

						mSetFocusControl = null;
                    }
                }                
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    ResetControlFocus();

                    //Restore our original initializing state, before we changed it
                    RestoreInitializingState();
                }
            }
            
            //Calls apply properties and restores from OIS
            return base.Save();
        }		

        //Commit event using the new winform controls
        void afCategories_Commit(object sender, CommitEventArgs e)
        {
            //This function is called when the PagePartView or implemntation
            //wants to know if we have done all of the work needed to validate the control.
            //usually this means we will commit out the data to the server at this point.
            bool bResult = false;

            try
            {
                //we need to update the object with the new categories.
                if (afCategories.Editing)
                {
                    AFElementTemplate template = AFElementTemplate;
                    if (template != null)
                    {
                        bResult = UpdateCategories(afCategories, template.Categories, true);
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayRetryCancel(afCategories, null, ex);
            }
            finally
            {
                //Notify the call on the results
                e.CommitSuccessful = bResult;
                
                //update the categories list even if "Cancel" was pressed since we need to refresh it.
                if (bResult)
                {
                    UpdateCategoriesText(afCategories, AFCategories);
                }
            }
        }

		#endregion

		#region Clear fields

		/// <summary>
		/// Clear the fields on the page
		/// </summary>
		protected override void ClearFields()
		{	
			txtName.Text = string.Empty;
			txtDescription.Text = string.Empty;
            afCategories.Text = string.Empty;
			// Both combos are reset, and the cached naming pattern menu is dropped so that it is
			// rebuilt for the next template.
			IntializeComboBox(cmbBaseTemplate, true);
			IntializeComboBox(cmbDefaultAttribute, true);

            DisposeNamingPatternSamplesStrip();
		}

		#endregion

		#region Database Categories


        /// <summary>
        /// Get the ElementTemplates categories on the database object
        /// </summary>
        protected AFCategories GetDatabaseCategories()
        {
            AFCategories categories = null;
            // Only an AFElementTemplate yields categories. Any other object returns null.
            AFElementTemplate template = mAFObject as AFElementTemplate;
            if (template != null)
            {
                categories = template.Database.ElementCategories;
            }

            return categories;
        }

        #endregion

        #region AttributeTemplates

        /// <summary>
        /// Update the combo box, based on the type selected
        /// </summary>
        /// <param name="template">AFElementTemplate</param>
        protected void UpdateAttributeTemplates(AFElementTemplate template)
        {
            if (template != null)
            {
                //Clear the items
                cmbDefaultAttribute.Items.Clear();
                cmbDefaultAttribute.PrepareSort(template.AttributeTemplates);

                //Now add the attribute templates
                foreach (AFAttributeTemplate attrTemplate in template.AttributeTemplates)
                {
                    if (attrTemplate == null)
                    {
                        continue;
                    }

                    cmbDefaultAttribute.Items.Add(attrTemplate);
                }

                //Always add a "None" entry
                cmbDefaultAttribute.Items.Insert(0, OSIsoft.AF.UI.Properties.Resources.LABEL_NoneEntry);

                //Set the selection for the default attribute
                SetDefaultAttributeField();
            }
        }

        #endregion

        #region Fill templates

        private static void FillTemplateCombo(AFComboBox combo, AFElementTemplate currentTemplate, bool includeNoneEntry)
        {
            if (combo == null)
            {
                return;
            }

            combo.Items.Clear();

            if (currentTemplate == null)
            {
                return;
            }

            combo.PrepareSort(currentTemplate.Database.ElementTemplates);

            Type currentinstanceType = currentTemplate.InstanceType;

            foreach (AFElementTemplate template in currentTemplate.Database.ElementTemplates)
            {
                if (template == null)
                {
                    continue;
                }
                // WI#111911 Exclude current template so user does not select itself as base    
                if(currentTemplate.Equals(template))
                {
                    continue;
                }

                //Filter out types based on filtering, or for this one only the AFElement templates
                if (currentTemplate.InstanceType == template.InstanceType
                    || (currentinstanceType == typeof(AFElement) && template.InstanceType != typeof(AFModel))
                    || (currentinstanceType == typeof(AFModel) && template.InstanceType != typeof(AFElement)))
                {
                    combo.Items.Add(template);
                }
            }

            //Always add a "None" entry
            if (includeNoneEntry)
            {
                // None is inserted at index 0 after the fill, so it stays first regardless of the
                // sorted order of the templates.
                combo.Items.Insert(0, OSIsoft.AF.UI.Properties.Resources.LABEL_NoneEntry);
            }
        }

        #endregion

        #region Fill in fields

        /// <summary>
        /// Generally fill in the fields on the page
        /// </summary>
        protected override void FillInFields()
        {
            //Currently working
            if (Initializing)
            {
                return;
            }

            try
            {
                //We dont want to execute validation code or call PageDirtyFlag
                SaveInitializingState(true);

                AFElementTemplate template = mAFObject as AFElementTemplate;
                if (!AFBaseUserControl.AFValid(template))
                {
                    ClearFields();
                    return;
                }
			
                txtName.Text = template.Name;
                txtDescription.Text = template.Description;
                afCategories.Text = CategoriesListDlg.GetCategoriesString(template);
				// The union list is seeded with the current text so that the categories control
				// starts from the template's own categories.
				afCategories.CategoryItemsUnion = afCategories.Text;
                afCategories.AFObject = template;

                //Fill in the naming pattern textbox
                txtNamingPattern.Text = template.NamingPattern;

				//Fill in combo box with elements and model templates
                FillTemplateCombo(cmbBaseTemplate, template, true);
                // This must run after FillTemplateCombo, because it selects by exact name among
                // the items just added.
                SetBaseTemplateField();
				
				//Fill combo box with data read types or only elements or only models
                if (!TypesReadOnly(template))
				{
					if (template.InstanceType == typeof(AFModel))
					{
                        AFHelper.GetModelTemplateTypes();
					}
                    else if (template.InstanceType == typeof(AFElement))
                    {
                        AFHelper.GetElementTemplateTypes();
                    }
				}

				// This refills the default-attribute list and then selects the current default
				// attribute or the None entry.
				UpdateAttributeTemplates(AFElementTemplate);

                //Set the severity on this event frame
                SetSeverity();

                //Set the extended properties
                SetExtendedProperties();

                chkAllowExtensions.Checked = template.AllowElementToExtend;
                chkCanBeAcknowledged.Checked = template.CanBeAcknowledged;

                // Only enable if server supports BaseTemplateOnly
	            if (!AFOperations.ServerSupportsBaseTemplateOnly)
		        {
			        chkBaseTemplateOnly.Checked = false;
                    chkBaseTemplateOnly.Enabled = false;
		        }
		        else
		        {
                    chkBaseTemplateOnly.Checked = AFElementTemplate.BaseTemplateOnly;
                }
			    
                //Update the buttons for the referenced templates dependening upon the instance type
                UpdateReferencedTemplateButtons();
            }
            catch (Exception)
            {
            }
            finally
            {
                //ReadOnly information should be set first, so the read only state will be set on all controls including subcontrols.
                //readonly will check security and the support state of the window.
                ReadOnlyUpdated(base.ReadOnly || base.IsSecurityReadOnly);
	            
                //Restore our original initializing state, before we changed it
                RestoreInitializingState();
            }
        }

        private void SetSeverity()
        {
            //We dont want to execute validation code or call PageDirtyFlag
            try
            {
                Cursor = Cursors.WaitCursor;

                SaveInitializingState(true);

                if (AFBaseUserControl.AFValid(AFElementTemplate))
                {
                    if (!AFElementTemplate.PISystem.Supports(PISystemFeatures.EventFramesHighestSeverity))
                    {
                        // Servers without the highest-severity feature always show the first
                        // entry. ReadOnlyUpdated also disables this combo for them, so the first
                        // entry is never written back.
                        cmbSeverity.SelectedIndex = 0;
                    }
                    else
                    {
                        // This relies on the same position rule: an AFSeverity value is used
                        // directly as a combo index. A value beyond the item count makes the
                        // assignment throw, and the empty catch then leaves the selection
                        // unchanged.
                        cmbSeverity.SelectedIndex = (int)AFElementTemplate.Severity;
                    }
                }
            }
            catch (Exception)
            {}
            finally
            {
                RestoreInitializingState();
                Cursor = Cursors.Default;
            }
        }



        private void SetExtendedProperties()
        {
            //Currently working
            try
            {
                Cursor = Cursors.WaitCursor;

                SaveInitializingState(true);

                if (AFBaseUserControl.AFValid(AFElementTemplate))
                {
                    //Update the link label for extended properties
                    linkExtendedProperties.Text = string.Format(OSIsoft.AF.UI.Properties.Resources.LABEL_ExtendedProperties, AFElementTemplate.ExtendedProperties.Count);

                    // The new link text can change its width, so a general layout pass is
                    // requested.
                    GeneralWorkRequired = true;

                    // When the extended-properties count text grows into the security link, the
                    // security link shifts right by the larger of the two overlaps plus spacing.
                    // The find links, the acknowledgement box and the referenced links then move
                    // to match.
                    if (linkExtendedProperties.Location.X + linkExtendedProperties.Width > linkSecurity.Location.X)
                    {
                        SuspendLayout();

                        // Worked example: the link ends at 130, the checkbox ends at 120, and
                        // security starts at 110. Both overlaps are measured against 110, so the
                        // shift is max(20, 10) = 20, and security moves to 110 + 20 + 8 = 138.
                        int difToShift = Math.Max(linkExtendedProperties.Location.X + linkExtendedProperties.Width - linkSecurity.Location.X,
                                                  chkAllowExtensions.Location.X + chkAllowExtensions.Width - linkSecurity.Location.X);

                        linkSecurity.Location = new Point(linkSecurity.Location.X + difToShift + l10nSpacing, linkSecurity.Location.Y);

                        if (btnDerivedEFs.Location.X != linkSecurity.Location.X)
                        {
                            btnDerivedEFs.Location = new Point(linkSecurity.Location.X, btnDerivedEFs.Location.Y);
                        }

                        if (btnAllDerivedEFs.Location.X != linkSecurity.Location.X)
                        {
                            btnAllDerivedEFs.Location = new Point(linkSecurity.Location.X, btnAllDerivedEFs.Location.Y);
                        }

                        if (chkCanBeAcknowledged.Location.X != linkSecurity.Location.X)
                        {
                            chkCanBeAcknowledged.Location = new Point(linkSecurity.Location.X, chkCanBeAcknowledged.Location.Y);
                        }

                        int maxX = Math.Max(btnDerivedEFs.Location.X + btnDerivedEFs.Width, btnAllDerivedEFs.Location.X + btnAllDerivedEFs.Width);
                        if (btnReferencedParentTemplates.Location.X < maxX)
                        {
                            // The referenced-template links start after the wider of the two find
                            // links, plus spacing.
                            btnReferencedParentTemplates.Location = new Point(maxX + l10nSpacing, btnReferencedParentTemplates.Location.Y);
                        }

                        if (btnReferencedChildTemplates.Location.X != btnReferencedParentTemplates.Location.X)
                        {
                            btnReferencedChildTemplates.Location = new Point(btnReferencedParentTemplates.Location.X, btnReferencedChildTemplates.Location.Y);
                        }

                        ResumeLayout();
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Tell if allowed to modify the data template instance types
        /// </summary>
        protected bool TypesReadOnly(AFElementTemplate template)
        {
            if (!AFBaseUserControl.AFValid(template))
            {
                return true;
            }

            //Makre this control read only if not one of the support types
            if ((template.InstanceType != typeof(AFElement)) && (template.InstanceType != typeof(AFModel)))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Control Properties

	    /// <summary>
        /// Property to set the read only state of this window.
        /// </summary>
		[Bindable(false)]
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool IsSecurityReadOnly
        {
            get { return base.IsSecurityReadOnly; }
            set { base.IsSecurityReadOnly = value; }
        }

		/// <summary>
		/// Design time property to get or set the AFObject
		/// </summary>
		/// <value>Value must be a AFElementTemplate object</value>
		[Bindable(false)]
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object AFObject
		{
            get
            {
                return base.AFObject;
            }
			set
			{
                // Any value that is not an AFElementTemplate becomes null. The page then clears
                // its fields and turns read-only.
                AFElementTemplate = value as AFElementTemplate;
			}
		}

		/// <summary>
		/// Sets the AFElementTemplate for the control
		/// </summary>
		[Bindable(false)]
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFElementTemplate AFElementTemplate
		{
			get
			{
                return mAFObject as AFElementTemplate;
			}
			set
			{
				// IgnoreBaseUpdateLoad stays set while the fields are refilled, so base update
				// handling is suppressed during the load. It is cleared only at the end; an
				// exception from FillInFields would leave it set.
				IgnoreBaseUpdateLoad = true;
                base.AFObject = value;
				mSetFocusControl = null;

                //Remove all events first
                RemoveAllAFEvents();

				//Fill in the fields based upon the element template selected.
				FillInFields();

				//Add the element template event for when it changes.
                AddElementTemplateEvent(value);

                //Allow validation and field change events to be processed again
				IgnoreBaseUpdateLoad = false;
			}
		}

		/// <summary>
		/// Overloaded. Updates the screen to readonly if bReadOnly is true; otherwise, updates the screen to read/write. 
		/// </summary>
		protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            //Can not allow anything else if ther is no valid object
            if (!AFBaseUserControl.AFValid(AFElementTemplate))
            {
                // Without a valid template every control becomes read-only, whatever the caller
                // asked for.
                bReadOnly = true;
            }

            txtName.ReadOnly = bReadOnly;
            txtDescription.ReadOnly = bReadOnly;
            cmbBaseTemplate.ReadOnly = bReadOnly;
            afCategories.ReadOnly = bReadOnly;
            cmbDefaultAttribute.ReadOnly = bReadOnly;
            chkAllowExtensions.Enabled = !bReadOnly;
            // BaseTemplateOnly stays disabled on servers that do not support it, even when the
            // page is writable.
            chkBaseTemplateOnly.Enabled = !bReadOnly && AFOperations.ServerSupportsBaseTemplateOnly;
            
            //Always set this read only, no matter what the base template is
            txtNamingPattern.ReadOnly = bReadOnly;

            //Only update these controls if we are connected to a 2012 server
            string textToolTip = String.Empty;
			// Servers without the highest-severity feature disable severity and acknowledgement
			// entirely. The tooltip explains the server limit, and the mouse-move handler shows it
			// while the box is disabled.
			if (mAFObject is AFObject && !(mAFObject as AFObject).PISystem.Supports(PISystemFeatures.EventFramesHighestSeverity))
            {
                chkCanBeAcknowledged.Enabled = false;
                cmbSeverity.Enabled = false;
                textToolTip = OSIsoft.AF.UI.Properties.Resources.TT_CanBeAckedServerVersion;
            }
            else
            {
                chkCanBeAcknowledged.Enabled = !bReadOnly;
                cmbSeverity.ReadOnly = bReadOnly;
                if(bReadOnly)
                {
                    // For a writable page on a capable server, the tooltip is an empty string,
                    // which removes any earlier tip.
                    textToolTip = OSIsoft.AF.UI.Properties.Resources.TT_CanBeAckedPermission;
                }
            }
            toolTip1.SetToolTip(chkCanBeAcknowledged, textToolTip);
        }


        #region LinkLabels

		#region Find Templates

        private void btnDerivedTemplates_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
         	//This link works for AFElements only.
			try
			{
				Cursor = Cursors.WaitCursor;

                if (AFElementTemplate != null)
				{
					Object result;

					AFOperations.FindDerivedTemplates(this, AFElementTemplate, true, AFContext, out result);

					if (result != null)
					{
						OnItemDoubleClick(new SelectionChangeEventArgs(result));
					}
				}
			}
            catch (Exception ex)
			{
                DisplayErrorMessage((string) null, ex);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		private void btnDerivedElements_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			//This link works for AFElements and AFModels.  For other types like AFAttributes, EventFrames, and Enumerations, it raises an exception.
			try
			{
				Cursor = Cursors.WaitCursor;

                if (AFElementTemplate != null)
				{
					Object result;

                    AFOperations.FindInstantiatedElements(this, AFElementTemplate, false, AFContext, out result);

					if (result != null)
					{
						OnItemDoubleClick(new SelectionChangeEventArgs(result));
					}
				}
			}
			catch (Exception ex)
			{
				DisplayErrorMessage((string) null, ex);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

        private void btnAllDerivedElements_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            //This link works for AFElements and AFModels.  For other types like AFAttributes, EventFrames, and Enumerations, it raises an exception.
   			try
			{
				Cursor = Cursors.WaitCursor;

                if (AFElementTemplate != null)
				{
					Object result;

					AFOperations.FindInstantiatedElements(this, AFElementTemplate, true, AFContext, out result);

					if (result != null)
					{
						OnItemDoubleClick(new SelectionChangeEventArgs(result));
					}
				}
			}
			catch (Exception ex)
			{
				DisplayErrorMessage((string) null, ex);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		private void btnReferencedChildTemplates_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			//This link works for AFElements and AFModels.  For other types like AFAttributes, EventFrames, and Enumerations, it raises an exception.
			try
			{
				Cursor = Cursors.WaitCursor;

                if (AFElementTemplate != null)
				{
					Object result;

                    AFOperations.FindReferencedTemplates(this, AFElementTemplate, false, true, AFContext, out result);

					if (result != null)
					{
						OnItemDoubleClick(new SelectionChangeEventArgs(result));
					}
				}
			}
			catch (Exception ex)
			{
				DisplayErrorMessage((string) null, ex);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		private void btnReferencedParentTemplates_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			//This link works for AFElements and AFModels.  For other types like AFAttributes, EventFrames, and Enumerations, it raises an exception.
			try
			{
				Cursor = Cursors.WaitCursor;

                if (AFElementTemplate != null)
				{
					Object result;

                    AFOperations.FindReferencedTemplates(this, AFElementTemplate, false, false, AFContext, out result);

					if (result != null)
					{
						OnItemDoubleClick(new SelectionChangeEventArgs(result));
					}
				}
			}
            catch (Exception ex)
            {
                DisplayErrorMessage((string)null, ex);
            }
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		private void linkExtendedProperties_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
            if (AFElementTemplate != null)
            {
                AFOperations.EditExtendedProperties(this, AFElementTemplate, ReadOnlyState);
            }
        }

		
		protected void UpdateReferencedTemplateButtons()
		{
			try
			{
                AFElementTemplate template = AFElementTemplate;
				if (template != null)
				{
					UpdateReferencedTemplateButtons(template.InstanceType);
				}
			}
            catch (Exception ex)
            {
                DisplayErrorMessage((string)null, ex);
            }
		}

        protected void UpdateReferencedTemplateButtons(Type instanceType)
        {
			try
			{
				bool bEnabled = true;
                // Case, notification and transfer templates hide and disable both
                // referenced-template links. All other types show them.
                if (instanceType == typeof(AFCase) || instanceType == typeof(AFNotification) || instanceType == typeof(AFTransfer))
				{
					bEnabled = false;
				}

				btnReferencedParentTemplates.Visible = bEnabled;
				btnReferencedParentTemplates.Enabled = bEnabled;

				btnReferencedChildTemplates.Visible = bEnabled;
				btnReferencedChildTemplates.Enabled = bEnabled;
			}
            catch (Exception ex)
            {
                DisplayErrorMessage((string) null, ex);
            }
        }


		private void cmbType_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			try
			{
                // The type combo's selection re-evaluates which referenced-template links are
                // offered.
                if (AFBaseUserControl.AFValid(AFElementTemplate) && sender != null && sender is AFComboBox)
                {
                    AFComboBox instanceTypeDropdown = sender as AFComboBox;
                    if (instanceTypeDropdown != null)
                    {
                        InstanceAndElementType selectedType = instanceTypeDropdown.AFSelection as InstanceAndElementType;
                        if (selectedType != null)
                        {
                            UpdateReferencedTemplateButtons(selectedType.InstanceType);
                        }
                    }
                }
			}
            catch (Exception ex)
            {
                DisplayErrorMessage((string) null, ex);
            }
		}

		#endregion

        private void linkSecurity_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AFOperations.EditSecurity(this, AFObject, ReadOnlyState);
        }
        #endregion

        #endregion

        private void AFGeneralEventFrameTemplatePage_Resize(object sender, EventArgs e)
        {
            //let's actually set the correct anchoring
            //based off the data
            int midX = Width / 2;

            label2.Left = label1.Left;
            label3.Left = label1.Left;
            label4.Left = label1.Left;
            labelNamingPattern.Left = label1.Left;
            int maxRightEdgeCol1 = new List<int>() {label1.Right, label2.Right, label3.Right, label4.Right, labelNamingPattern.Right}.Max();
            int colLeft = maxRightEdgeCol1 + label1.Margin.Right * (int) (2);

            //Left hand side column
            txtName.Left = colLeft;
            txtDescription.Left = colLeft;
            cmbBaseTemplate.Left = colLeft;
            afCategories.Left = colLeft;
            txtNamingPattern.Left = colLeft;
            chkAllowExtensions.Left = colLeft;
            linkExtendedProperties.Left = colLeft;
            btnDerivedTemplates.Left = colLeft;

            //// AnchorTopLeft
            int newWidth = Math.Max(0, midX - cmbBaseTemplate.Left);
            cmbBaseTemplate.Width = newWidth;
            afCategories.Width = newWidth;

            //// AnchorTopLeftRight
            int rightWidth = Width - txtName.Left - 4;
            txtName.Width = rightWidth;
            txtDescription.Width = rightWidth;
            txtNamingPattern.Width = rightWidth;

            //Right hand side column
            int colRLeft = midX + 4;
            label7.Left = colRLeft;
            labelSeverity.Left = colRLeft;
            int maxRightXCol2 = new List<int>() { labelSeverity.Right, label7.Right }.Max();
            int colRLeftVal = maxRightXCol2 + labelSeverity.Margin.Right*2;
            cmbDefaultAttribute.Left = colRLeftVal;
            cmbSeverity.Left = colRLeftVal;

            int rightWidthR = Width - cmbDefaultAttribute.Left - 4;
            cmbDefaultAttribute.Width = rightWidthR;
            cmbSeverity.Width = rightWidthR;
        }

        private void chkCanBeAcknowledged_CheckedChanged(object sender, EventArgs e)
         {
			//Ignore this event when we are setting the controls through coding.
			if (Initializing)
			{
				return;
			}
				
			if (!UpdateImmediately)
			{
                PageDirtyFlag = true;
				return;
			}

			//Currently working
			try
			{
				Cursor = Cursors.WaitCursor;

				//Need to block any spawning of other validation code or events
				SaveInitializingState(true);

				AFElementTemplate template = AFElementTemplate;
				if (AFBaseUserControl.AFValid(template))
				{
					// The acknowledgement flag follows the same rules as the other checkboxes:
					// ignored while initializing, deferred to Save unless updating immediately.
					if (template.CanBeAcknowledged != chkCanBeAcknowledged.Checked)
					{
						template.CanBeAcknowledged = chkCanBeAcknowledged.Checked;
					}	
				}
			}
			catch (Exception ex)
			{
				DisplayRetryCancel(chkCanBeAcknowledged, GetCaption(AFObjectName), ex);
			}
			finally
			{
				Cursor = Cursors.Default;
				RestoreInitializingState();
			}
		}

        private void AFGeneralEventFrameTemplatePage_MouseMove(object sender, MouseEventArgs e)
        {

            Control control = GetChildAtPoint(e.Location);

            // Disabled controls raise no mouse events, so the page tracks the pointer itself to
            // show the tooltip for the disabled checkbox. It is shown only once until the pointer
            // leaves.
            if (control != null && control == chkCanBeAcknowledged)
            {
                if (!control.Enabled && _currentToolTipControl == null)
                {
                    string textToolTip = toolTip1.GetToolTip(control);
                    toolTip1.Show(textToolTip, control, control.Width / 2, control.Height);
                    _currentToolTipControl = control;

                }

                return;
            }

            // When the pointer leaves the checkbox, the tooltip shown manually is hidden and
            // tracking is reset.
            if (_currentToolTipControl != null)
            {
                toolTip1.Hide(_currentToolTipControl);
                _currentToolTipControl = null;
            }
        }

        private void LinkLocation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Traits open read-only whenever the page is read-only.
            AFOperations.EditObjectsTraits(this, AFObject, ReadOnly, AFAttributeTraitClass.Location, null);
        }

        private void LinkReason_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
           AFOperations.EditObjectsTraits(this, AFObject, ReadOnly, AFAttributeTraitClass.Reason, null);
        }

        private void linkHealth_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AFOperations.EditObjectsTraits(this, AFObject, ReadOnly, AFAttributeTraitClass.Health, null);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private AFTextBoxCtrl txtDescription;
        private AFTextBoxCtrl txtName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private AFComboBox cmbBaseTemplate;
        private System.Windows.Forms.Label label4;
        private AFCategoriesCtrl afCategories;
        private System.Windows.Forms.Label label7;
        private AFComboBox cmbDefaultAttribute;
        private System.Windows.Forms.CheckBox chkAllowExtensions;
        private System.Windows.Forms.LinkLabel btnDerivedTemplates;
        private System.Windows.Forms.LinkLabel btnDerivedEFs;
        private System.Windows.Forms.Label labelFind;
        private System.Windows.Forms.LinkLabel btnAllDerivedEFs;
        private System.Windows.Forms.LinkLabel btnReferencedChildTemplates;
        private System.Windows.Forms.LinkLabel btnReferencedParentTemplates;
        private System.Windows.Forms.LinkLabel linkExtendedProperties;
        private AFLabel labelNamingPattern;
        private AFTextButtonCtrl txtNamingPattern;
        private System.Windows.Forms.LinkLabel linkSecurity;
        private AFComboBox cmbSeverity;
        private System.Windows.Forms.Label labelSeverity;
        private System.Windows.Forms.CheckBox chkCanBeAcknowledged;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.LinkLabel linkReason;
        private System.Windows.Forms.LinkLabel linkLocation;
        private System.Windows.Forms.CheckBox chkBaseTemplateOnly;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGeneralEventFrameTemplatePage));
            this.txtDescription = new AFTextBoxCtrl();
            this.txtName = new AFTextBoxCtrl();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbBaseTemplate = new AFComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.cmbDefaultAttribute = new AFComboBox();
            this.afCategories = new AFCategoriesCtrl();
            this.chkAllowExtensions = new System.Windows.Forms.CheckBox();
            this.btnDerivedTemplates = new System.Windows.Forms.LinkLabel();
            this.btnDerivedEFs = new System.Windows.Forms.LinkLabel();
            this.labelFind = new System.Windows.Forms.Label();
            this.btnAllDerivedEFs = new System.Windows.Forms.LinkLabel();
            this.btnReferencedChildTemplates = new System.Windows.Forms.LinkLabel();
            this.btnReferencedParentTemplates = new System.Windows.Forms.LinkLabel();
            this.linkExtendedProperties = new System.Windows.Forms.LinkLabel();
            this.labelNamingPattern = new AFLabel();
            this.txtNamingPattern = new AFTextButtonCtrl();
            this.linkSecurity = new System.Windows.Forms.LinkLabel();
            this.cmbSeverity = new AFComboBox();
            this.labelSeverity = new System.Windows.Forms.Label();
            this.chkCanBeAcknowledged = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.linkReason = new System.Windows.Forms.LinkLabel();
            this.linkLocation = new System.Windows.Forms.LinkLabel();
            this.chkBaseTemplateOnly = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // txtDescription
            // 
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Name = "txtDescription";
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cmbBaseTemplate
            // 
            resources.ApplyResources(this.cmbBaseTemplate, "cmbBaseTemplate");
            this.cmbBaseTemplate.DropDownHeight = 1020;
            this.cmbBaseTemplate.Name = "cmbBaseTemplate";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // cmbDefaultAttribute
            // 
            resources.ApplyResources(this.cmbDefaultAttribute, "cmbDefaultAttribute");
            this.cmbDefaultAttribute.DropDownHeight = 1020;
            this.cmbDefaultAttribute.Name = "cmbDefaultAttribute";
            // 
            // afCategories
            // 
            resources.ApplyResources(this.afCategories, "afCategories");
            this.afCategories.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.afCategories.Name = "afCategories";
            // 
            // chkAllowExtensions
            // 
            resources.ApplyResources(this.chkAllowExtensions, "chkAllowExtensions");
            this.chkAllowExtensions.Name = "chkAllowExtensions";
            this.chkAllowExtensions.UseVisualStyleBackColor = true;
            // 
            // btnDerivedTemplates
            // 
            resources.ApplyResources(this.btnDerivedTemplates, "btnDerivedTemplates");
            this.btnDerivedTemplates.Name = "btnDerivedTemplates";
            this.btnDerivedTemplates.TabStop = true;
            this.btnDerivedTemplates.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnDerivedTemplates_LinkClicked);
            // 
            // btnDerivedEFs
            // 
            resources.ApplyResources(this.btnDerivedEFs, "btnDerivedEFs");
            this.btnDerivedEFs.Name = "btnDerivedEFs";
            this.btnDerivedEFs.TabStop = true;
            this.btnDerivedEFs.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnDerivedElements_LinkClicked);
            // 
            // labelFind
            // 
            resources.ApplyResources(this.labelFind, "labelFind");
            this.labelFind.Name = "labelFind";
            // 
            // btnAllDerivedEFs
            // 
            resources.ApplyResources(this.btnAllDerivedEFs, "btnAllDerivedEFs");
            this.btnAllDerivedEFs.Name = "btnAllDerivedEFs";
            this.btnAllDerivedEFs.TabStop = true;
            this.btnAllDerivedEFs.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnAllDerivedElements_LinkClicked);
            // 
            // btnReferencedChildTemplates
            // 
            resources.ApplyResources(this.btnReferencedChildTemplates, "btnReferencedChildTemplates");
            this.btnReferencedChildTemplates.Name = "btnReferencedChildTemplates";
            this.btnReferencedChildTemplates.TabStop = true;
            this.btnReferencedChildTemplates.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnReferencedChildTemplates_LinkClicked);
            // 
            // btnReferencedParentTemplates
            // 
            resources.ApplyResources(this.btnReferencedParentTemplates, "btnReferencedParentTemplates");
            this.btnReferencedParentTemplates.Name = "btnReferencedParentTemplates";
            this.btnReferencedParentTemplates.TabStop = true;
            this.btnReferencedParentTemplates.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnReferencedParentTemplates_LinkClicked);
            // 
            // linkExtendedProperties
            // 
            resources.ApplyResources(this.linkExtendedProperties, "linkExtendedProperties");
            this.linkExtendedProperties.Name = "linkExtendedProperties";
            this.linkExtendedProperties.TabStop = true;
            this.linkExtendedProperties.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkExtendedProperties_LinkClicked);
            // 
            // labelNamingPattern
            // 
            resources.ApplyResources(this.labelNamingPattern, "labelNamingPattern");
            this.labelNamingPattern.BackColor = System.Drawing.Color.Transparent;
            this.labelNamingPattern.Name = "labelNamingPattern";
            // 
            // txtNamingPattern
            // 
            resources.ApplyResources(this.txtNamingPattern, "txtNamingPattern");
            this.txtNamingPattern.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.txtNamingPattern.ImageIndex = 9;
            this.txtNamingPattern.Name = "txtNamingPattern";
            // 
            // linkSecurity
            // 
            resources.ApplyResources(this.linkSecurity, "linkSecurity");
            this.linkSecurity.Name = "linkSecurity";
            this.linkSecurity.TabStop = true;
            this.linkSecurity.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSecurity_LinkClicked);
            // 
            // cmbSeverity
            // 
            resources.ApplyResources(this.cmbSeverity, "cmbSeverity");
            this.cmbSeverity.DropDownHeight = 1020;
            this.cmbSeverity.Name = "cmbSeverity";
            // 
            // labelSeverity
            // 
            resources.ApplyResources(this.labelSeverity, "labelSeverity");
            this.labelSeverity.Name = "labelSeverity";
            // 
            // chkCanBeAcknowledged
            // 
            resources.ApplyResources(this.chkCanBeAcknowledged, "chkCanBeAcknowledged");
            this.chkCanBeAcknowledged.Name = "chkCanBeAcknowledged";
            this.chkCanBeAcknowledged.UseVisualStyleBackColor = true;
            this.chkCanBeAcknowledged.CheckedChanged += new System.EventHandler(this.chkCanBeAcknowledged_CheckedChanged);
            // 
            // linkReason
            // 
            resources.ApplyResources(this.linkReason, "linkReason");
            this.linkReason.Name = "linkReason";
            this.linkReason.TabStop = true;
            this.linkReason.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkReason_LinkClicked);
            // 
            // linkLocation
            // 
            resources.ApplyResources(this.linkLocation, "linkLocation");
            this.linkLocation.Name = "linkLocation";
            this.linkLocation.TabStop = true;
            this.linkLocation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLocation_LinkClicked);
            // 
            // chkBaseTemplateOnly
            // 
            resources.ApplyResources(this.chkBaseTemplateOnly, "chkBaseTemplateOnly");
            this.chkBaseTemplateOnly.Name = "chkBaseTemplateOnly";
            this.chkBaseTemplateOnly.UseVisualStyleBackColor = true;
            // 
            // AFGeneralEventFrameTemplatePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.chkBaseTemplateOnly);
            this.Controls.Add(this.linkLocation);
            this.Controls.Add(this.linkReason);
            this.Controls.Add(this.chkCanBeAcknowledged);
            this.Controls.Add(this.cmbSeverity);
            this.Controls.Add(this.labelSeverity);
            this.Controls.Add(this.linkSecurity);
            this.Controls.Add(this.txtNamingPattern);
            this.Controls.Add(this.labelNamingPattern);
            this.Controls.Add(this.chkAllowExtensions);
            this.Controls.Add(this.cmbDefaultAttribute);
            this.Controls.Add(this.linkExtendedProperties);
            this.Controls.Add(this.btnReferencedChildTemplates);
            this.Controls.Add(this.btnDerivedTemplates);
            this.Controls.Add(this.btnReferencedParentTemplates);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.afCategories);
            this.Controls.Add(this.labelFind);
            this.Controls.Add(this.btnDerivedEFs);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbBaseTemplate);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.btnAllDerivedEFs);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "AFGeneralEventFrameTemplatePage";
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.AFGeneralEventFrameTemplatePage_MouseMove);
            this.Resize += new System.EventHandler(this.AFGeneralEventFrameTemplatePage_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
