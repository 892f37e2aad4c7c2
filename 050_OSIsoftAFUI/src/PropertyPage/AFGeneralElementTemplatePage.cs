/*
 * Edits the general properties of an AF element template on a property page: name, description,
 * categories, base template, instance type, default attribute, naming pattern, and the
 * allow-extensions and base-template-only flags. It also offers links that open finder and editor
 * dialogs. Assigning AFElementTemplate unhooks the old template's events, fills every control
 * through FillInFields, then hooks events on the new template; the initializing state is raised
 * during the fill so change handlers ignore it. Every editor follows one protocol: when
 * UpdateImmediately is true, Validating or Commit writes the field at once through an Update
 * method; otherwise they only set PageDirtyFlag and Save later writes all fields in a fixed order.
 * CancelEdit reloads the field from the template. Layout is split between the designer-wired
 * Resize handler, LayoutTheControls, AdjustTheControlsForLocalization and PlaceLinks, whose link
 * chain depends on the Visible flags set by UpdateButtonsFromInstanceType.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Time;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI;
using OSIsoft.AF.PI;
using OSIsoft.AF.Modeling;

namespace OSIsoft.AF.UI.PropertyPage
{
    public class AFGeneralElementTemplatePage : AFPropertyPage
    {
        /// <summary>
        /// Spacing handed to DrawingHelper.LayoutControlsHorizontal for the find-link rows and the
        /// checkbox row in AdjustTheControlsForLocalization.
        /// </summary>
        private const int l10nSpacing = 8;

        #region variables

        /// <summary>
        /// Widest width cmbType has had. It starts at the designer width read in the constructor
        /// and is only ever raised by cmbType_SizeChanged. LayoutTheControls resets cmbType to this
        /// width before each pass, so narrowing done in one pass does not carry into the next.
        /// Example: designer width 150, later grown to 180, stored value 180, next layout starts
        /// from 180.
        /// </summary>
        private int mTxtTypeWidth;
        private List<InstanceAndElementType> mInstanceAndElementTypes = new List<InstanceAndElementType>();

        /// <summary>
        /// Naming-pattern substitution menu, built on the first dialog-button click and then
        /// reused. ClearFields and Dispose dispose it, so the next template rebuilds it with a
        /// filter matching its own instance type.
        /// </summary>
        AFContextMenuStrip mNamingPatternSamples;

        #endregion

        #region Designer Variables

        private System.ComponentModel.IContainer components;
        private Label label2;
        private Label label1;
        private Label label3;
        private AFComboBox cmbBaseTemplate;
        private Label label4;
        private AFCategoriesCtrl afCategories;
        private Label label7;
        private AFComboBox cmbDefaultAttribute;
        private CheckBox chkAllowExtensions;
        private LinkLabel btnDerivedTemplates;
        private LinkLabel btnDerivedElements;
        private Label lblFind;
        private LinkLabel btnAllDerivedElements;
        private AFComboBox cmbType;
        private Label label6;
        private LinkLabel btnReferencedChildTemplates;
        private LinkLabel btnReferencedParentTemplates;
        private LinkLabel linkExtendedProperties;
        private AFLabel labelNamingPattern;
        private AFTextButtonCtrl txtNamingPattern;
        private LinkLabel linkSecurity;
        private LinkLabel linkLocation;
        private ToolTip toolTip1;
        private LinkLabel linkReason;
        private LinkLabel linkHealth;
        private CheckBox chkBaseTemplateOnly;
        private AFTextBoxCtrl txtDescription;
        private AFTextBoxCtrl txtName;

        #endregion

        #region constructors

        /// <summary>
        /// Control events are hooked here rather than in InitializeComponent, apart from the link
        /// clicks, the Resize handler and SelectionChangeCommitted, which the designer code wires.
        /// </summary>
        public AFGeneralElementTemplatePage()
        {
            // Must run first: every line below dereferences controls that InitializeComponent
            // creates.
            InitializeComponent();

            this.HelpFile = "AF.chm";
            this.HelpTopic = "GUID-3DD3A980-4793-422C-B3FA-BD0590D32DF1.html";

            this.msTitle = OSIsoft.AF.UI.Properties.Resources.TITLE_General;

            afCategories.Commit += new CommitEventHandler(afCategories_Commit);
            afCategories.Validating += new CancelEventHandler(afCategories_Validating);
            afCategories.CancelEdit += new CancelEditEventHandler(afCategories_CancelEdit);
            // DialogButtonPressing and DialogButtonPressed bracket the categories dialog with
            // SaveInitializingState and RestoreInitializingState.
            afCategories.DialogButtonPressed += new DialogButtonPressedEventHandler(afCategories_DialogButtonPressed);
            afCategories.DialogButtonPressing += new DialogButtonPressingEventHandler(afCategories_DialogButtonPressing);
            this.afCategories.CategoryIdentity = AFIdentity.CategoryElement;
            // The categories control keeps IssueCancelIfEditing fixed at true; the other editors
            // take the value of UpdateImmediately in PostUpdateImmediatelyComplete.
            this.afCategories.IssueCancelIfEditing = true;

            txtName.Validating += new CancelEventHandler(txtName_Validating);
            txtName.Commit += new CommitEventHandler(txtName_Commit);
            txtName.CancelEdit += new CancelEditEventHandler(txtName_CancelEdit);

            txtDescription.Validating += new CancelEventHandler(txtDescription_Validating);
            txtDescription.Commit += new CommitEventHandler(txtDescription_Commit);
            txtDescription.CancelEdit += new CancelEditEventHandler(txtDescription_CancelEdit);

            cmbBaseTemplate.Validating += new CancelEventHandler(cmbBaseTemplate_Validating);
            cmbBaseTemplate.Commit += new CommitEventHandler(cmbBaseTemplate_Commit);
            cmbBaseTemplate.CancelEdit += new CancelEditEventHandler(cmbBaseTemplate_CancelEdit);

            cmbDefaultAttribute.Validating += new CancelEventHandler(cmbDefaultAttribute_Validating);
            cmbDefaultAttribute.Commit += new CommitEventHandler(cmbDefaultAttribute_Commit);
            cmbDefaultAttribute.CancelEdit += new CancelEditEventHandler(cmbDefaultAttribute_CancelEdit);

            txtNamingPattern.Validating += new CancelEventHandler(txtNamingPattern_Validating);
            txtNamingPattern.Commit += new CommitEventHandler(txtNamingPattern_Commit);
            txtNamingPattern.CancelEdit += new CancelEditEventHandler(txtNamingPattern_CancelEdit);

            cmbType.Validating += new CancelEventHandler(cmbType_Validating);
            cmbType.Commit += new CommitEventHandler(cmbType_Commit);
            cmbType.CancelEdit += new CancelEditEventHandler(cmbType_CancelEdit);

            // The checkboxes have no Commit or Validating step; CheckedChanged writes or marks
            // dirty directly and is ignored while Initializing is set.
            chkAllowExtensions.CheckedChanged += new EventHandler(chkAllowExtensions_CheckedChanged);
            this.toolTip1.SetToolTip(this.chkAllowExtensions, OSIsoft.AF.UI.Properties.Resources.TT_AllowExtensions_Element);
            this.chkBaseTemplateOnly.CheckedChanged += new EventHandler(chkBaseTemplateOnly_CheckedChanged);
            this.toolTip1.SetToolTip(this.chkBaseTemplateOnly, OSIsoft.AF.UI.Properties.Resources.TT_BaseTemplateOnly);
            // Lets mTxtTypeWidth follow any growth of the type combo.
            cmbType.SizeChanged += new EventHandler(cmbType_SizeChanged);

            // set up the naming pattern samples context menu on the fields Dialog (...) button.
            this.txtNamingPattern.DialogButtonToolTip = OSIsoft.AF.UI.Properties.Resources.TT_NamingPatternSamples;
            // The dialog (...) button opens the substitution menu instead of a dialog; the menu
            // inserts tokens into the text.
            this.txtNamingPattern.DialogButtonClick += new DialogButtonClickEventHandler( txtNamingPattern_DialogButtonClick );

            this.SetUpdateImmediately();

            // Read after InitializeComponent so it is the resource-applied width, the starting
            // value for the grow-only tracking.
            this.mTxtTypeWidth = cmbType.Width;

            // These four controls form the base-template and type row, which this page positions
            // itself in LayoutTheControls and AdjustTheControlsForLocalization.
            Control[] _controls = new Control[] { label3, cmbBaseTemplate, label6, this.cmbType };
            AddExcludedFromLayoutAdjustmentControl(_controls);

            // The find links are positioned by PlaceLinks and AdjustTheControlsForLocalization, so
            // they are registered as excluded in the same way.
            _controls = new Control[] { this.lblFind, this.btnDerivedTemplates, this.btnDerivedElements, 
				this.btnReferencedParentTemplates,  this.btnAllDerivedElements, this.btnReferencedChildTemplates};
            AddExcludedFromLayoutAdjustmentControl(_controls);

        } // constructor

        #endregion

        #region dispose

        /// <summary>
        /// The substitution menu is disposed separately because it is created outside the
        /// components container.
        /// </summary>
        override protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeNamingPatternSamplesStrip();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Unhooks ItemClicked before disposing so the stale menu can no longer call back into the
        /// page. The field is nulled even if Dispose throws, so the next
        /// GetNamingPatternSamplesStrip call builds a fresh menu. A second call finds null and does
        /// nothing.
        /// </summary>
        private void DisposeNamingPatternSamplesStrip()
        {
            try
            {
                if (this.mNamingPatternSamples != null)
                {
                    this.mNamingPatternSamples.ItemClicked -= new ToolStripItemClickedEventHandler(this.mNamingPatternSamples_ItemClicked);
                    this.mNamingPatternSamples.Dispose();
                    this.mNamingPatternSamples = null;
                }
            }
            catch (Exception)
            {
                this.mNamingPatternSamples = null;
            }
        }
        #endregion

        #region naming pattern samples strip

        /// <summary>
        /// Builds the substitution menu once and returns the cached instance on later calls. The
        /// substitution filter follows the template's instance type. When no valid template is
        /// loaded, it follows AFFilter read as a Type.
        /// </summary>
        private AFContextMenuStrip GetNamingPatternSamplesStrip()
        {
            if (this.mNamingPatternSamples != null) { return this.mNamingPatternSamples; }

            this.mNamingPatternSamples = new AFContextMenuStrip();

            this.mNamingPatternSamples.ItemClicked += new ToolStripItemClickedEventHandler(this.mNamingPatternSamples_ItemClicked);
            this.mNamingPatternSamples.ShowCheckMargin = false;
            this.mNamingPatternSamples.ShowImageMargin = false;

            Type AFType;
            // AFFilter as Type gives null for any non-Type value, which matches none of the
            // branches below and leaves the filter at All.
            if (AFBaseUserControl.AFValid(this.AFElementTemplate)) { AFType = this.AFElementTemplate.InstanceType; }
            else { AFType = this.AFFilter as Type; }

            // AFModel shares the Element filter. Any type not listed here, or null, keeps All.
            // Example: an AFEventFrame template selects Filters.AFEventFrame.
            AFNameSubstitution.Filters _filter = AFNameSubstitution.Filters.All;
            if (AFType == typeof(AFElement)) { _filter = AFNameSubstitution.Filters.Element; }
            else if (AFType == typeof(AFCase)) { _filter = AFNameSubstitution.Filters.AFCase; }
            else if (AFType == typeof(AFTransfer)) { _filter = AFNameSubstitution.Filters.AFTransfer; }
            else if (AFType == typeof(AFEventFrame)) { _filter = AFNameSubstitution.Filters.AFEventFrame; }
            else if (AFType == typeof(AFNotification)) { _filter = AFNameSubstitution.Filters.AFNotification; }
            else if (AFType == typeof(AFModel)) { _filter = AFNameSubstitution.Filters.Element; }
            
            // Each non-empty key becomes a menu item whose Tag holds the same string;
            // mNamingPatternSamples_ItemClicked reads the token back from Tag, not from the item
            // text.
            IList<KeyValuePair<string, AFNameSubstitutionType>> afNameSubstitutions = AFNameSubstitution.GetSubstitutionList(_filter);

            if ((afNameSubstitutions != null) && (afNameSubstitutions.Count > 0))
            {
                foreach (KeyValuePair<string, AFNameSubstitutionType> _substitution in afNameSubstitutions)
                {
                    // Empty keys would add blank items, so they are skipped.
                    if (!string.IsNullOrEmpty(_substitution.Key))
                    {
                        this.mNamingPatternSamples.Items.Add(_substitution.Key).Tag = _substitution.Key;
                    }
                }
            }
            else
            {
                // If for some reason we failed to get a list of substitutions in the previous step then 
                // go ahead and provide a list hard coded of some that are generic to all AFObject types.
                this.mNamingPatternSamples.Items.Add("%TIME%").Tag = "%TIME%";

                this.mNamingPatternSamples.Items.Add("%UTCTIME%").Tag = "%UTCTIME%";

                this.mNamingPatternSamples.Items.Add("%TEMPLATE%").Tag = "%TEMPLATE%";
            }
            // The menu is cached in the field, so later clicks skip the substitution lookup.
            return this.mNamingPatternSamples;
        }
        /// <summary>
        /// Inserts the clicked token at the caret, or replaces the selected text with it. The caret
        /// and selection are clamped to the text length first. Example: text "ABC" with the caret
        /// at 1 and a %TIME% click gives "A%TIME%BC" with the caret at 7. The same click with
        /// characters 1–2 selected gives "A%TIME%" with the new token selected from 1 for 6
        /// characters.
        /// </summary>
        private void mNamingPatternSamples_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                string _selectedSubstitution = e.ClickedItem.Tag as string;
                // Clamps the start to the range 0 through Text.Length so the Insert and Remove
                // calls below stay in range.
                int _selectionStart = Math.Min(this.txtNamingPattern.Text.Length, this.txtNamingPattern.SelectionStart);
                _selectionStart = Math.Max(0, _selectionStart);
                // respect any selection range.
                int _selectionLength = Math.Min(this.txtNamingPattern.Text.Length, this.txtNamingPattern.SelectionLength);
                string _namingPattern = this.txtNamingPattern.Text;
                // An empty pattern becomes just the token, with the caret placed after it.
                if (string.IsNullOrEmpty(_namingPattern))
                {
                    _namingPattern = _selectedSubstitution;
                    _selectionStart = _namingPattern.Length;
                    _selectionLength = 0;
                }
                else if (_selectionLength <= 0)
                {
                    // No selection: insert at the caret and move the caret past the token.
                    _namingPattern = _namingPattern.Insert(_selectionStart, _selectedSubstitution);
                    _selectionStart += _selectedSubstitution.Length;
                    _selectionLength = 0;
                }
                else if (_selectionStart >= 0)
                {
                    // Replace branch: the start is left where it was, so the new selection covers
                    // exactly the inserted token.
                    _namingPattern = _namingPattern.Remove(_selectionStart, _selectionLength);
                    _namingPattern = _namingPattern.Insert(_selectionStart, _selectedSubstitution);
                    _selectionLength = _selectedSubstitution.Length;
                }
                this.txtNamingPattern.Text = _namingPattern;
                // Commit and Validating return early unless Editing is set, so this flag is what
                // lets them write the inserted text.
                this.txtNamingPattern.SetEditing(true);
                this.txtNamingPattern.SelectionLength = _selectionLength;
                this.txtNamingPattern.SelectionStart = _selectionStart;
                // Marks the page dirty so a deferred Save also picks up the change.
                this.PageDirtyFlag = true;
            }
            catch (Exception)
            {
                return;
            }
        }
        /// <summary>
        /// Shows the menu at the bottom-right corner of the naming-pattern field, in page
        /// coordinates, opening leftward so it lines up under the field's right edge.
        /// </summary>
        private void txtNamingPattern_DialogButtonClick(object sender, DialogClickEventArgs e)
        {
            try
            {
                AFContextMenuStrip _pNamingPatternSamples = GetNamingPatternSamplesStrip();
                if (_pNamingPatternSamples != null)
                {
                    Point _p = new Point(txtNamingPattern.Right, txtNamingPattern.Bottom);
                    _pNamingPatternSamples.Show(this, _p, ToolStripDropDownDirection.Left);
                }
            }
            catch (Exception)
            {
                return;
            }
        }
        #endregion

        #region event handlers

        private void cmbType_SizeChanged(object sender, EventArgs e)
        {
            // Grow-only: a shrink never lowers the stored width.
            if (cmbType.Width > this.mTxtTypeWidth)
            {
                this.mTxtTypeWidth = cmbType.Width;
            }
        }

        private List<InstanceAndElementType> InstanceAndElementTypes
        {
            get { return this.mInstanceAndElementTypes; }
            set { this.mInstanceAndElementTypes = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Links are placed once the controls exist; placement is repeated later whenever
            // visibility or text changes.
            base.OnLoad(e);
            PlaceLinks();
            
            AdjustControlsForLocalization = true;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Resizing only sets GeneralWorkRequired. The designer Resize handler has already run
            // inside base.OnResize, and the full relayout lives in DoGeneralWork.
            GeneralWorkRequired = true;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // The page is filled and laid out while hidden, when every link reads as not Visible,
            // so the links are placed again once it is shown.
            if (Visible) { PlaceLinks(); }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Lays out the base-template and type row. It resets cmbType to its widest known width and
        /// spreads the row out if any of the four controls overlap. If cmbType then runs past the
        /// client area, it lays the row out again within the width available from label3.Left and
        /// stretches cmbType to end 2 pixels short of the right edge. Finally it aligns the
        /// base-template combo and re-places the links.
        /// </summary>
        private void LayoutTheControls()
        {
            // With AutoLayoutChildren off, the page keeps the positions it already has.
            if (!AutoLayoutChildren) { return; }

            try
            {
                this.SuspendLayout();
                
                cmbType.Width = this.mTxtTypeWidth;
                Control[] _controls = new Control[] { label3, cmbBaseTemplate, label6, this.cmbType };
                if (DrawingHelper.OverlappingHorizontalControlsExist(_controls))
                {
                    DrawingHelper.LayoutControlsHorizontal(_controls, -1, true);
                }

                DrawingHelper.AdjustWidth(cmbType, txtDescription);

                // Example: client width 500; after the constrained layout cmbType.Right is 480, so
                // _delta is 18 and cmbType widens to end at 498.
                if (cmbType.Right > this.ClientSize.Width)
                {
                    DrawingHelper.LayoutControlsHorizontal(_controls, this.cmbBaseTemplate, -1, true, this.ClientSize.Width - label3.Left);

                    int _delta = this.ClientSize.Width - this.cmbType.Right - 2;
                    if (_delta > 0)
                    {
                        this.cmbType.Width += _delta;
                    }
                }

                DrawingHelper.AdjustLeft(cmbBaseTemplate, txtDescription, label3);

                PlaceLinks();
            }
            catch (Exception) { /* notifying of this error is not critical */ }
            finally
            {
                // At a scale factor other than 1.0, cmbType is pinned just right of label6,
                // separated by both margins. Example: label6.Right 300 with margins of 3 and 3
                // gives Left 306.
                if (AFOperations.scaleFactor != 1.0f)
                {
                    this.cmbType.Left = label6.Right + label6.Margin.Right + cmbType.Margin.Left; // align combo box with its corresponding label
                }

                this.ResumeLayout();
            }
        }


        /// <summary>
        /// Stacks the rows vertically. The link row sits 12 pixels below the allow-extensions
        /// checkbox, the first find row 12 below the links, and the second find row 6 below the
        /// first. The link row is then chained left to right: extended properties first, then
        /// whichever of Location, Reason and Health are visible, in that order, then Security. Each
        /// link starts twice its left neighbour's right margin past that neighbour.
        /// </summary>
        private void PlaceLinks()
        {
            // Both checkboxes share the top of chkAllowExtensions and start at the left edge of
            // the name field.
            chkAllowExtensions.Left = txtName.Left;

            chkBaseTemplateOnly.Left = chkAllowExtensions.Right + chkAllowExtensions.Margin.Right + chkBaseTemplateOnly.Margin.Left;
            chkBaseTemplateOnly.Top = chkAllowExtensions.Top;

            linkExtendedProperties.Left = txtName.Left;
            linkExtendedProperties.Top = chkAllowExtensions.Bottom + 12;

            // Every link gets the row's Top even when hidden; hidden links keep their old Left
            // because the chain below skips them.
            linkLocation.Top = linkExtendedProperties.Top;
            linkReason.Top = linkExtendedProperties.Top;
            linkSecurity.Top = linkExtendedProperties.Top;
            linkHealth.Top = linkExtendedProperties.Top;

            // Example: Location hidden, Reason visible, Health hidden gives extended properties,
            // Reason, Security; only visible links advance the chain.
            if (linkLocation.Visible)
            {
                linkLocation.Left = linkExtendedProperties.Right + linkExtendedProperties.Margin.Right*2;
                if (linkReason.Visible)
                {
                    linkReason.Left = linkLocation.Right + linkLocation.Margin.Right * 2;
                    if (linkHealth.Visible)
                    {
                        linkHealth.Left = linkReason.Right + linkReason.Margin.Right * 2;
                        linkSecurity.Left = linkHealth.Right + linkHealth.Margin.Right * 2;
                    }
                    else
                    {
                        linkSecurity.Left = linkReason.Right + linkReason.Margin.Right * 2;
                    }
                }
                else if (linkHealth.Visible)
                {
                    linkHealth.Left = linkLocation.Right + linkLocation.Margin.Right * 2;
                    linkSecurity.Left = linkHealth.Right + linkHealth.Margin.Right * 2;
                }
                else
                {
                    linkSecurity.Left = linkLocation.Right + linkLocation.Margin.Right * 2;
                }
            }
            else if (linkReason.Visible)
            {
                linkReason.Left = linkExtendedProperties.Right + linkExtendedProperties.Margin.Right * 2;

                if (linkHealth.Visible)
                {
                    linkHealth.Left = linkReason.Right + linkReason.Margin.Right * 2;
                    linkSecurity.Left = linkHealth.Right + linkHealth.Margin.Right * 2;
                }
                else
                {
                    linkSecurity.Left = linkReason.Right + linkReason.Margin.Right * 2;
                }
            }
            else if (linkHealth.Visible)
            {
                linkHealth.Left = linkExtendedProperties.Right + linkExtendedProperties.Margin.Right * 2;

                linkSecurity.Left = linkHealth.Right + linkHealth.Margin.Right * 2;
            }
            else
            {
                linkSecurity.Left = linkExtendedProperties.Right + linkExtendedProperties.Margin.Right * 2;
            }
            btnDerivedTemplates.Top = linkExtendedProperties.Bottom + 12;
            lblFind.Top = btnDerivedTemplates.Top;
            btnDerivedElements.Top = btnDerivedTemplates.Top;
            btnReferencedParentTemplates.Top = btnDerivedTemplates.Top;
            btnAllDerivedElements.Top = btnDerivedTemplates.Bottom + 6;
            btnReferencedChildTemplates.Top = btnAllDerivedElements.Top;

            // The derived-elements and all-derived-elements links share one left edge, forming a
            // column to the right of the derived-templates link.
            btnDerivedTemplates.Left = txtName.Left;
            btnDerivedElements.Left = btnDerivedTemplates.Right + btnDerivedTemplates.Margin.Right * 2;
            btnAllDerivedElements.Left = btnDerivedElements.Left;
            // The referenced-template links form a third column that starts past the wider of the
            // two middle links. Example: Rights of 220 and 250 with a margin of 3 put both at 256.
            int nMax = (new List<int>(new int[] { btnDerivedElements.Right, btnAllDerivedElements.Right })).Max();
            int nLeft = nMax + btnDerivedElements.Margin.Right*2;
            btnReferencedParentTemplates.Left = nLeft;
            btnReferencedChildTemplates.Left = nLeft;
        }

        /// <summary>
        /// The base work runs first, even when auto layout is off; only the page's own layout is
        /// skipped then.
        /// </summary>
        protected override void DoGeneralWork()
        {
            base.DoGeneralWork();
            if (!AutoLayoutChildren) { return; }

            this.LayoutTheControls();
        }

        /// <summary>
        /// Re-lays out the find-link rows, the checkbox and link row, and the base-template row
        /// after localized text changes their widths. Each row is in its own try block so one
        /// failed row does not stop the rest. Initializing is set directly and reset to false in
        /// finally, so it is false afterwards whatever it was before.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization ();
            if (!AutoLayoutChildren) { return; }

            try
            {
                Initializing = true;
                this.SuspendLayout();

                try
                {
                    Control[] _controls = new Control[] { btnDerivedTemplates, btnDerivedElements, btnReferencedParentTemplates };
                    DrawingHelper.LayoutControlsHorizontal(_controls, l10nSpacing, false);
                }
                catch (Exception) { /* we suppress these exceptions because it is not vital to the program that they work*/}

                try
                {
                    Control[] _controls = new Control[] { this.chkAllowExtensions, this.chkBaseTemplateOnly, this.linkExtendedProperties, this.linkSecurity };
                    DrawingHelper.LayoutControlsHorizontal(_controls, l10nSpacing, false);
                }
                catch (Exception) { /* we suppress these exceptions because it is not vital to the program that they work*/}

                try
                {
                    Control[] _controls = new Control[] { btnAllDerivedElements, btnReferencedChildTemplates };
                    DrawingHelper.LayoutControlsHorizontal(_controls, l10nSpacing, false);
                }
                catch (Exception) { /* we suppress these exceptions because it is not vital to the program that they work*/}

                try
                {
                    Control[] _controls = new Control[] { label3, this.cmbBaseTemplate, label6, this.cmbType };
                    DrawingHelper.LayoutControlsHorizontal(_controls, -1, false);
                }
                catch (Exception) { /* we suppress these exceptions because it is not vital to the program that they work*/}

                // align the left edge of "btnDerivedElements" and "btnAllDerivedElements" with "linkExtendedProperties"
        		if (this.btnDerivedElements.Location.X != this.linkExtendedProperties.Location.X)
		        {
			        this.btnDerivedElements.Location = new Point (this.linkExtendedProperties.Location.X,
				        this.btnDerivedElements.Location.Y);
		        }

		        if (this.btnAllDerivedElements.Location.X != this.linkExtendedProperties.Location.X)
		        {
			        this.btnAllDerivedElements.Location = new Point (this.linkExtendedProperties.Location.X,
				        this.btnAllDerivedElements.Location.Y);
		        }

                // make sure chkAllowExtensions and btnDerivedTemplates are not moved out of bounds to the left

                if (this.chkAllowExtensions.Left < this.txtNamingPattern.Left)
                {
                    this.chkAllowExtensions.Left = this.txtNamingPattern.Left;
                }

                // Checked after chkAllowExtensions is clamped, so this comparison uses the
                // checkbox's corrected position.
                if (this.btnDerivedTemplates.Left < this.chkAllowExtensions.Left)
                {
                    this.btnDerivedTemplates.Left = this.chkAllowExtensions.Left;
                }
            }
            finally
            {
                if (AFOperations.scaleFactor != 1.0f)
                {
                    this.cmbType.Left = label6.Right + label6.Margin.Right + cmbType.Margin.Left; // align combo box with its corresponding label
                }

                this.ResumeLayout();
                Initializing = false;
            }
        }

        /// <summary>
        /// Each editor's IssueCancelIfEditing follows the current UpdateImmediately mode.
        /// </summary>
        protected override void PostUpdateImmediatelyComplete()
        {
            base.PostUpdateImmediatelyComplete();

            txtName.IssueCancelIfEditing = UpdateImmediately;
            txtDescription.IssueCancelIfEditing = UpdateImmediately;
            cmbBaseTemplate.IssueCancelIfEditing = UpdateImmediately;
            cmbDefaultAttribute.IssueCancelIfEditing = UpdateImmediately;
            cmbType.IssueCancelIfEditing = UpdateImmediately;
            txtNamingPattern.IssueCancelIfEditing = UpdateImmediately;
        }
        /// <summary>
        /// Shows the template's type. For element and model templates, it selects the entry in the
        /// list FillInFields built that matches both Type and InstanceType, or clears the selection
        /// when none matches. For any other instance type, it replaces the list with one read-only
        /// display string. The find-link texts are then reworded for the instance type. The
        /// initializing state is raised so the selection changes are not treated as user edits.
        /// </summary>
        protected void SetTypeField()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                if (AFBaseUserControl.AFValid(this.AFElementTemplate))
                {
                    if (!TypesReadOnly(this.AFElementTemplate))
                    {
                        // The list must already be filled, because the search runs over
                        // cmbType.Items; FillInFields fills it before calling this method.
                        int index = this.FindInstanceAndElementType(this.AFElementTemplate.Type, this.AFElementTemplate.InstanceType);
                        this.cmbType.ReadOnly = false;
                        if (index >= 0)
                        {
                            this.cmbType.SelectedIndex = index;
                        }
                        else
                        {
                            this.cmbType.SelectedIndex = -1;
                        }
                    }
                    else
                    {
                        // Read-only case: the single item is a plain string, so
                        // FindInstanceAndElementType can never match it.
                        cmbType.ClearList();

                        string _text = InstanceAndElementType.GetAFTypeString(this.AFElementTemplate.InstanceType);
                        cmbType.Items.Add(_text);
                        cmbType.SelectedIndex = 0;
                        cmbType.ReadOnly = true;
                    }


                    // The wording of the two derived-elements links depends on the instance type,
                    // for example elements versus event frames.
                    btnDerivedElements.Text = DrawingHelper.GetInstantiatedElementsString(this.AFElementTemplate.InstanceType, false);
                    btnAllDerivedElements.Text = DrawingHelper.GetAllDerivedElementsString(this.AFElementTemplate.InstanceType, false);
                }

            }
            catch (Exception) { } // don't notify of errors - not critical
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }

        }
        /// <summary>
        /// Writes the extended-property count into the link text. The new text can change the
        /// link's width, and PlaceLinks chains the next links off its Right, so a general layout
        /// pass is requested.
        /// </summary>
        private void SetExtendedProperties()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                if (AFBaseUserControl.AFValid(this.AFElementTemplate))
                {
                    linkExtendedProperties.Text =
                        String.Format(OSIsoft.AF.UI.Properties.Resources.LABEL_ExtendedProperties, this.AFElementTemplate.ExtendedProperties.Count);
                    GeneralWorkRequired = true;
                }
            }
            catch (Exception) { } // don't notify of errors - not critical
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }

        }

        private void cmbType_CancelEdit(object sender, EventArgs e)
        {
            // Cancelling restores the combo from the template rather than from a saved copy of the
            // control.
            SetTypeField();
        }

        /// <summary>
        /// Shared editor protocol: nothing happens unless the control is editing. In deferred mode,
        /// the page is marked dirty and the commit reported as successful. In immediate mode, the
        /// template is updated now and a failure is reported through CommitSuccessful.
        /// </summary>
        private void cmbType_Commit(object sender, CommitEventArgs e)
        {
            if (!this.cmbType.Editing) { return; }

            if (!this.UpdateImmediately)
            {
                this.PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateType(true))
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// Same protocol as cmbType_Commit; a failed immediate update cancels validation, which
        /// under WinForms keeps focus in the combo.
        /// </summary>
        private void cmbType_Validating(object sender, CancelEventArgs e)
        {
            if (!this.cmbType.Editing) { return; }

            if (!this.UpdateImmediately)
            {
                this.PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            if (!UpdateType(true))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Selects the default attribute by exact display name. If the template has none, or the
        /// name is not in the list, it falls back to the None entry. If neither is found, the
        /// current selection is left as it is. UpdateAttributeTemplates inserts None at index 0, so
        /// a null default normally selects index 0.
        /// </summary>
        protected void SetDefaultAttributeField()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                if (AFBaseUserControl.AFValid(this.AFElementTemplate))
                {
                    int intCurrentIndex = -1;
                    if (this.AFElementTemplate.DefaultAttribute != null) { intCurrentIndex = cmbDefaultAttribute.FindStringExact(this.AFElementTemplate.DefaultAttribute.Name); }
                    if (intCurrentIndex < 0) { intCurrentIndex = cmbDefaultAttribute.FindStringExact(OSIsoft.AF.UI.Properties.Resources.LABEL_NoneEntry); }
                    if (intCurrentIndex >= 0) { this.cmbDefaultAttribute.SelectedIndex = intCurrentIndex; }
                }
            }
            catch (Exception) { } // don't notify of errors - not critical
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Copies the stored naming pattern into the field with change handling suppressed; both
        /// FillInFields and CancelEdit use it.
        /// </summary>
        protected void SetDefaultNamingPatternField()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                if (AFBaseUserControl.AFValid(this.AFElementTemplate))
                {
                    this.txtNamingPattern.Text = this.AFElementTemplate.NamingPattern;
                }
            }
            catch (Exception) { } // don't notify of errors - not critical
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
        }
        private void txtNamingPattern_CancelEdit(object sender, EventArgs e)
        {
            SetDefaultNamingPatternField();
        }
        /// <summary>
        /// Same protocol as cmbType_Commit, writing through UpdateNamingPattern.
        /// </summary>
        private void txtNamingPattern_Commit(object sender, CommitEventArgs e)
        {
            if (!this.txtNamingPattern.Editing) { return; }

            if (!UpdateImmediately)
            {
                this.PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateNamingPattern(true))
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// Same protocol as cmbType_Validating, writing through UpdateNamingPattern.
        /// </summary>
        private void txtNamingPattern_Validating(object sender, CancelEventArgs e)
        {
            if (!this.txtNamingPattern.Editing) { return; }

            if (!UpdateImmediately)
            {
                this.PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            if (!UpdateNamingPattern(true))
            {
                e.Cancel = true;
            }
        }

        private void cmbDefaultAttribute_CancelEdit(object sender, EventArgs e)
        {
            SetDefaultAttributeField();
        }

        /// <summary>
        /// Same protocol as cmbType_Commit, writing through UpdateDefaultAttribute.
        /// </summary>
        private void cmbDefaultAttribute_Commit(object sender, CommitEventArgs e)
        {
            if (!this.cmbDefaultAttribute.Editing) { return; }

            if (!this.UpdateImmediately)
            {
                this.PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateDefaultAttribute(true))
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// Same protocol as cmbType_Validating, writing through UpdateDefaultAttribute.
        /// </summary>
        private void cmbDefaultAttribute_Validating(object sender, CancelEventArgs e)
        {
            if (!this.cmbDefaultAttribute.Editing) { return; }

            if (!this.UpdateImmediately)
            {
                this.PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            if (!UpdateDefaultAttribute(true))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Selects the base template by exact name, falling back to None. FillTemplateCombo lists
        /// only templates of a compatible instance type, so a base template of any other type would
        /// show as None here.
        /// </summary>
        protected void SetBaseTemplateField()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                if (AFBaseUserControl.AFValid(this.AFElementTemplate))
                {
                    int intCurrentIndex = -1;
                    if (this.AFElementTemplate.BaseTemplate != null) { intCurrentIndex = cmbBaseTemplate.FindStringExact(this.AFElementTemplate.BaseTemplate.Name); }
                    if (intCurrentIndex < 0) { intCurrentIndex = cmbBaseTemplate.FindStringExact(OSIsoft.AF.UI.Properties.Resources.LABEL_NoneEntry); }
                    if (intCurrentIndex >= 0) { this.cmbBaseTemplate.SelectedIndex = intCurrentIndex; }
                }
            }
            catch (Exception) { } // don't notify of errors - not critical
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
        }

        private void cmbBaseTemplate_CancelEdit(object sender, EventArgs e)
        {
            SetBaseTemplateField();
        }

        /// <summary>
        /// Same protocol as cmbType_Commit, writing through UpdateBaseTemplate.
        /// </summary>
        private void cmbBaseTemplate_Commit(object sender, CommitEventArgs e)
        {
            if (!this.cmbBaseTemplate.Editing) { return; }

            if (!this.UpdateImmediately)
            {
                this.PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateBaseTemplate(true))
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// Same protocol as cmbType_Validating, writing through UpdateBaseTemplate.
        /// </summary>
        private void cmbBaseTemplate_Validating(object sender, CancelEventArgs e)
        {
            if (!this.cmbBaseTemplate.Editing) { return; }

            if (!this.UpdateImmediately)
            {
                this.PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            if (!UpdateBaseTemplate(true))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Reloads the text straight from the template; unlike the combo fields, this does not
        /// raise the initializing state.
        /// </summary>
        private void txtDescription_CancelEdit(object sender, EventArgs e)
        {
            if (AFBaseUserControl.AFValid(this.AFElementTemplate))
            {
                this.txtDescription.Text = this.AFElementTemplate.Description;
            }
        }
        private void txtName_CancelEdit(object sender, EventArgs e)
        {
            if (AFBaseUserControl.AFValid(this.AFElementTemplate))
            {
                this.txtName.Text = this.AFElementTemplate.Name;
            }
        }

        /// <summary>
        /// Ignored while Initializing, so FillInFields setting Checked does not write back. In
        /// deferred mode only the dirty flag is set. Otherwise the template is written only when
        /// its value differs, and a failure shows the retry/cancel prompt anchored to the checkbox.
        /// </summary>
        private void chkAllowExtensions_CheckedChanged(object sender, EventArgs e)
        {
            if (this.Initializing) { return; }

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                return;
            }

            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                AFElementTemplate _pElementTemplate = this.AFElementTemplate;

                if (AFBaseUserControl.AFValid(_pElementTemplate))
                {
                    if (_pElementTemplate.AllowElementToExtend != chkAllowExtensions.Checked)
                    {
                        _pElementTemplate.AllowElementToExtend = chkAllowExtensions.Checked;
                    }
                }
            }
            catch (Exception ex)
            {
                this.DisplayRetryCancel(chkAllowExtensions, GetCaption(AFObjectName), ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
                this.RestoreInitializingState();
            }
        }

        /// <summary>
        /// Same handling as chkAllowExtensions_CheckedChanged, for BaseTemplateOnly.
        /// </summary>
        private void chkBaseTemplateOnly_CheckedChanged(object sender, EventArgs e)
        {
            if (this.Initializing) { return; }

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                return;
            }

            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                AFElementTemplate _pElementTemplate = this.AFElementTemplate;

                if (AFBaseUserControl.AFValid(_pElementTemplate))
                {
                    if (_pElementTemplate.BaseTemplateOnly != chkBaseTemplateOnly.Checked)
                    {
                        _pElementTemplate.BaseTemplateOnly = chkBaseTemplateOnly.Checked;
                    }
                }
            }
            catch (Exception ex)
            {
                this.DisplayRetryCancel(chkBaseTemplateOnly, GetCaption(AFObjectName), ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
                this.RestoreInitializingState();
            }
        }

        /// <summary>
        /// Writes the selected type to the template. With nothing selected it returns false without
        /// touching the template or the cursor. The cursor and initializing state are restored in
        /// finally, even when the exception is rethrown.
        /// </summary>
        protected bool UpdateType(bool bDisplayException)
        {
            bool bSuccess = false;

            if (this.cmbType.SelectedIndex < 0)
            {
                return false; // no type is currently selected.
            }

            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                AFElementTemplate _pElementTemplate = this.AFElementTemplate;

                if (AFBaseUserControl.AFValid(_pElementTemplate))
                {
                    // If the selection is not an InstanceAndElementType nothing is written, yet
                    // the method still reports success below.
                    InstanceAndElementType _type = this.cmbType.AFSelection as InstanceAndElementType;
                    if (_type != null)
                    {
                        _pElementTemplate.InstanceType = _type.InstanceType;
                        _pElementTemplate.Type = _type.AFElementType;
                    }
                    
                }
                bSuccess = true;
            }
            catch (Exception e)
            {
                // Editors pass true to show a retry/cancel prompt and get false back; Save passes
                // false so the exception reaches its caller.
                if (bDisplayException)
                {
                    this.DisplayRetryCancel(cmbType, GetCaption(AFObjectName), e);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
                this.RestoreInitializingState();
            }

            return bSuccess;
        }

        /// <summary>
        /// Writes the field text to the template on every call, without comparing it to the stored
        /// pattern first; exceptions are handled the same way as in UpdateType.
        /// </summary>
        protected bool UpdateNamingPattern(bool bDisplayException)
        {
            bool bSuccess = false;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                AFElementTemplate _pElementTemplate = this.AFElementTemplate;

                if (AFBaseUserControl.AFValid(_pElementTemplate))
                {
                    _pElementTemplate.NamingPattern = this.txtNamingPattern.Text;
                }
                bSuccess = true;
            }
            catch (Exception e)
            {
                if (bDisplayException)
                {
                    this.DisplayRetryCancel(this.txtNamingPattern, GetCaption(AFObjectName), e);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
                this.RestoreInitializingState();
            }

            return bSuccess;
        }
        /// <summary>
        /// Writes the selected default attribute only when it differs from the stored one. The None
        /// entry is a string, so the cast yields null and choosing None clears the default
        /// attribute.
        /// </summary>
        protected bool UpdateDefaultAttribute(bool bDisplayException)
        {
            bool bSuccess = false;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                AFElementTemplate _pElementTemplate = this.AFElementTemplate;

                if (AFBaseUserControl.AFValid(_pElementTemplate))
                {
                    AFAttributeTemplate _afDefaultAttributeTemplate = this.cmbDefaultAttribute.AFSelection as AFAttributeTemplate;

                    if (_pElementTemplate.DefaultAttribute != _afDefaultAttributeTemplate)
                    {
                        _pElementTemplate.DefaultAttribute = _afDefaultAttributeTemplate;
                    }
                }
                bSuccess = true;
            }
            catch (Exception e)
            {
                if (bDisplayException)
                {
                    this.DisplayRetryCancel(this.cmbDefaultAttribute, GetCaption(AFObjectName), e);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
                this.RestoreInitializingState();
            }

            return bSuccess;
        }

        /// <summary>
        /// Same shape as UpdateDefaultAttribute: choosing the None string casts to null and clears
        /// the base template, and the value is written only when it differs.
        /// </summary>
        protected bool UpdateBaseTemplate(bool bDisplayException)
        {
            bool bSuccess = false;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                AFElementTemplate _pElementTemplate = this.AFElementTemplate;

                if (AFBaseUserControl.AFValid(_pElementTemplate))
                {
                    AFElementTemplate _afBaseTemplate = this.cmbBaseTemplate.AFSelection as AFElementTemplate;

                    if (_afBaseTemplate != _pElementTemplate.BaseTemplate)
                    {
                        _pElementTemplate.BaseTemplate = _afBaseTemplate;
                    }
                }
                bSuccess = true;
            }
            catch (Exception e)
            {
                if (bDisplayException)
                {
                    this.DisplayRetryCancel(this.cmbBaseTemplate, GetCaption(AFObjectName), e);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
                this.RestoreInitializingState();
            }

            return bSuccess;
        }

        /// <summary>
        /// Same protocol as cmbType_Commit, writing through UpdateName.
        /// </summary>
        private void txtName_Commit(object sender, CommitEventArgs e)
        {
            if (!this.txtName.Editing) { return; }

            if (!UpdateImmediately)
            {
                this.PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateName())
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// Same protocol as cmbType_Validating, writing through UpdateName.
        /// </summary>
        private void txtName_Validating(object sender, CancelEventArgs e)
        {
            if (!this.txtName.Editing) { return; }

            if (!UpdateImmediately)
            {
                this.PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            if (!UpdateName())
            {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Same protocol as cmbType_Commit, writing through UpdateDescription.
        /// </summary>
        private void txtDescription_Commit(object sender, CommitEventArgs e)
        {
            if (!this.txtDescription.Editing) { return; }
            if (!UpdateImmediately)
            {
                this.PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateDescription())
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// Same protocol as cmbType_Validating, writing through UpdateDescription.
        /// </summary>
        private void txtDescription_Validating(object sender, CancelEventArgs e)
        {
            if (!this.txtDescription.Editing) { return; }
            if (!UpdateImmediately)
            {
                this.PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            if (!UpdateDescription())
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Renames the template when the text differs from AFObjectName, then records the time of
        /// the operation. Errors are always shown, never rethrown. The prompt's caption uses the
        /// name captured before the rename.
        /// </summary>
        protected bool UpdateName()
        {
            bool bSuccess = false;
            string strObjectName = AFObjectName;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                AFElementTemplate _afElementTemplate = this.AFElementTemplate;
                if (AFBaseUserControl.AFValid(_afElementTemplate))
                {
                    if (Changed(strObjectName, this.txtName))
                    {
                        _afElementTemplate.Name = this.txtName.Text;
                        AFOperations.SetLastOperationToNow();
                    }
                }

                bSuccess = true;
            }
            catch (Exception e)
            {
                this.DisplayRetryCancel(this.txtName, GetCaption(strObjectName), e);
            }
            finally
            {
                this.RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }

            return bSuccess;
        }

        /// <summary>
        /// Writes the description only when it differs from the stored one; errors show a prompt
        /// and make the method return false.
        /// </summary>
        protected bool UpdateDescription()
        {
            bool bSuccess = false;
            string strObjectName = AFObjectName;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                AFElementTemplate _afElementTemplate = this.AFElementTemplate;
                if (AFBaseUserControl.AFValid(_afElementTemplate))
                {
                    if (Changed(_afElementTemplate.Description, this.txtDescription))
                    {
                        _afElementTemplate.Description = this.txtDescription.Text;
                    }
                }

                bSuccess = true;
            }
            catch (Exception e)
            {
                this.DisplayRetryCancel(this.txtDescription, GetCaption(strObjectName), e);
            }
            finally
            {
                this.RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }

            return bSuccess;
        }

        /// <summary>
        /// Rebuilds the categories text from the stored categories; any failure is ignored.
        /// </summary>
        private void afCategories_CancelEdit(object sender, EventArgs e)
        {
            try
            {
                UpdateCategoriesText(afCategories, this.AFCategories);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Writes the categories only when the control is editing and a template is loaded. An
        /// exception shows the retry/cancel prompt with no caption. In finally, Cancel is set from
        /// the outcome of UpdateCategories, and on success the text is rebuilt from the stored
        /// categories.
        /// </summary>
        private void afCategories_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool bSuccess = false;

            try
            {
                if ((afCategories.Editing) && (this.AFCategories != null))
                {
                    bSuccess = UpdateCategories(afCategories, this.AFCategories, true);
                }
            }
            catch (Exception ex)
            {
                e.Cancel = true;
                DisplayRetryCancel(afCategories, null, ex);
            }
            finally
            {
                e.Cancel = (!bSuccess);
                if (bSuccess)
                {
                    UpdateCategoriesText(afCategories, this.AFCategories);
                }
            }
        }
        /// <summary>
        /// Raises the initializing state before the categories dialog opens; DialogButtonPressed
        /// restores it, so the two calls must stay balanced.
        /// </summary>
        private void afCategories_DialogButtonPressing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SaveInitializingState(true);
        }

        /// <summary>
        /// Refreshes the text from the stored categories before lowering the initializing state.
        /// </summary>
        private void afCategories_DialogButtonPressed(object sender, EventArgs e)
        {
            UpdateCategoriesText(afCategories, this.AFCategories);
            RestoreInitializingState();
        }

        /// <summary>
        /// The loaded template's categories, or null when no template is loaded.
        /// </summary>
        protected AFCategories AFCategories
        {
            get
            {
                AFElementTemplate _pElementTemplate = this.AFElementTemplate;
                if (_pElementTemplate != null)
                {
                    return _pElementTemplate.Categories;
                }
                return null;
            }
        }
        #region update field values

        /// <summary>
        /// Writes every field at once when the page is dirty. Validation failure returns false
        /// without saving. Each step sets mSetFocusControl first: if a step throws, the field still
        /// names that step's control when ResetControlFocus runs, and it is null once all steps
        /// finish. Update methods get false so their exceptions propagate. base.Save runs only
        /// after a clean write, or when nothing was dirty.
        /// </summary>
        public override bool Save()
        {
            if (IsDirty)
            {
                try
                {
                    this.SaveInitializingState(true);

                    if (!Validate(true)) { return false; }

                    AFElementTemplate _afElementTemplate = this.AFElementTemplate;
                    if (AFBaseUserControl.AFValid(_afElementTemplate))
                    {
                        this.mSetFocusControl = this.txtName;
                        // Name and description are compared against the template's own values, so
                        // unchanged text is not written again.
                        if (Changed(_afElementTemplate.Name, this.txtName))
                        {
                            _afElementTemplate.Name = this.txtName.Text;
                            AFOperations.SetLastOperationToNow();
                        }

                        this.mSetFocusControl = this.txtDescription;
                        if (Changed(_afElementTemplate.Description, this.txtDescription))
                        {
                            _afElementTemplate.Description = this.txtDescription.Text;
                        }

                        this.mSetFocusControl = this.afCategories;
                        // Categories are written only when their control is in edit mode.
                        if ((this.afCategories.Editing) && UpdateCategories(this.afCategories, this.AFCategories, true))
                        {
                            UpdateCategoriesText(this.afCategories, this.AFCategories);
                        }

                        this.mSetFocusControl = this.cmbBaseTemplate;
                        // The combo and pattern updates return booleans that are not checked;
                        // failures reach this method only as exceptions.
                        UpdateBaseTemplate(false);
                        this.mSetFocusControl = this.cmbType;
                        UpdateType(false);
                        this.mSetFocusControl = this.cmbDefaultAttribute;
                        UpdateDefaultAttribute(false);
                        this.mSetFocusControl = this.txtNamingPattern;
                        UpdateNamingPattern(false);
                        this.mSetFocusControl = this.chkAllowExtensions;

                        // The checkboxes are written only when they differ from the template,
                        // matching the immediate-mode handlers.
                        if (_afElementTemplate.AllowElementToExtend != chkAllowExtensions.Checked)
                        {
                            _afElementTemplate.AllowElementToExtend = chkAllowExtensions.Checked;
                        }

                        if (_afElementTemplate.BaseTemplateOnly != chkBaseTemplateOnly.Checked)
                        {
                            _afElementTemplate.BaseTemplateOnly = chkBaseTemplateOnly.Checked;
                        }
                        this.mSetFocusControl = null;
                    }
                }
                catch (Exception)
                {
                    // Rethrows unchanged; finally still resets focus and restores the initializing
                    // state.
                    throw;
                }
                finally
                {
                    ResetControlFocus();
                    this.RestoreInitializingState();
                }
            }
            return base.Save();
        }

        #endregion

        #region update database from Field values

        /// <summary>
        /// Writes the categories when the control is editing and a template is loaded;
        /// CommitSuccessful takes the outcome, and on success the text is rebuilt from the stored
        /// categories.
        /// </summary>
        private void afCategories_Commit(object sender, CommitEventArgs e)
        {
            bool bSuccess = false;

            try
            {
                if ((this.afCategories.Editing) && (this.AFElementTemplate != null))
                {
                    bSuccess = UpdateCategories(this.afCategories, this.AFElementTemplate.Categories, true);
                }
            }
            catch (Exception exception)
            {
                DisplayRetryCancel(this.afCategories, null, exception);
            }
            finally
            {
                e.CommitSuccessful = bSuccess;
                if (bSuccess)
                {
                    UpdateCategoriesText(this.afCategories, this.AFCategories);
                }
            }
        }

        #endregion

        /// <summary>
        /// Blanks the text fields, resets both combos, and drops the substitution menu so it is
        /// rebuilt for the next template's instance type.
        /// </summary>
        protected override void ClearFields()
        {
            txtName.Text = string.Empty;
            txtDescription.Text = string.Empty;
            afCategories.Text = string.Empty;
            IntializeComboBox(cmbBaseTemplate, true);
            IntializeComboBox(cmbDefaultAttribute, true);
            DisposeNamingPatternSamplesStrip();
        }

        /// <summary>
        /// The element categories of the template's database, or null when the loaded object is not
        /// an element template.
        /// </summary>
        protected AFCategories GetDatabaseCategories()
        {
            AFCategories _list = null;
            AFElementTemplate _template = this.mAFObject as AFElementTemplate;
            if (_template != null)
            {
                _list = _template.Database.ElementCategories;
            }
            return _list;
        }

        /// <summary>
        /// Rebuilds the default-attribute list from the template's attribute templates, skipping
        /// nulls. None is inserted at index 0 after the fill, and the stored default is then
        /// selected. A null template leaves the list untouched.
        /// </summary>
        protected void UpdateAttributeTemplates(AFElementTemplate template)
        {
            if (template != null)
            {
                cmbDefaultAttribute.Items.Clear();
                cmbDefaultAttribute.PrepareSort(template.AttributeTemplates);
                foreach (AFAttributeTemplate _attrTemplate in template.AttributeTemplates)
                {
                    if (_attrTemplate == null) { continue; }
                    this.cmbDefaultAttribute.Items.Add(_attrTemplate);
                }
                this.cmbDefaultAttribute.Items.Insert(0, OSIsoft.AF.UI.Properties.Resources.LABEL_NoneEntry);
                SetDefaultAttributeField();
            }
        }

        /// <summary>
        /// Fills a combo with base-template candidates: every template in the same database except
        /// the current one, with the same instance type. Element and model templates also count as
        /// candidates for each other. Example: for an element template, model templates are listed
        /// but event-frame templates are not. None goes on top when requested. A null template
        /// leaves the combo empty.
        /// </summary>
        private static void FillTemplateCombo(AFComboBox combo, AFElementTemplate currentTemplate, bool includeNoneEntry)
        {
            if (combo == null) { return; }

            combo.Items.Clear();

            if (currentTemplate == null) { return; }

            combo.PrepareSort(currentTemplate.Database.ElementTemplates);

            Type myType = currentTemplate.InstanceType;
            foreach (AFElementTemplate _template in currentTemplate.Database.ElementTemplates)
            {
                if (_template == null) { continue; }
                if (currentTemplate.Equals(_template)) { continue; }

                if (currentTemplate.InstanceType == _template.InstanceType)
                {
                    combo.Items.Add(_template);
                }
                else if ((myType == typeof(AFElement) && _template.InstanceType == typeof(AFModel)) ||
                         (myType == typeof(AFModel) && _template.InstanceType == typeof(AFElement)))
                {
                    // element templates and model templates may be based on each other
                    combo.Items.Add(_template);
                }
            }

            if (includeNoneEntry) { combo.Items.Insert(0, OSIsoft.AF.UI.Properties.Resources.LABEL_NoneEntry); }
        }

        /// <summary>
        /// Loads every control from the template with change handling suppressed. It returns at
        /// once if a load is already under way, and clears the fields when the template is not
        /// valid. Exceptions are swallowed. The finally block applies read-only state, lowers the
        /// initializing state and re-places the links, because UpdateButtonsFromInstanceType may
        /// have changed link visibility.
        /// </summary>
        protected override void FillInFields()
        {
            if (this.Initializing) { return; }

            try
            {
                this.SaveInitializingState(true);

                AFElementTemplate _template = this.mAFObject as AFElementTemplate;

                if (!AFBaseUserControl.AFValid(_template))
                {
                    ClearFields();
                    return;
                }
                txtName.Text = _template.Name;
                this.txtDescription.Text = _template.Description;
                this.afCategories.Text = CategoriesListDlg.GetCategoriesString(_template);

                this.afCategories.CategoryItemsUnion = this.afCategories.Text;
                this.afCategories.AFObject = _template;
                this.txtNamingPattern.Text = _template.NamingPattern;

                // The base-template list must be filled before SetBaseTemplateField, which
                // searches it by name.
                FillTemplateCombo(this.cmbBaseTemplate, _template, true);
                this.SetBaseTemplateField();

                // Type lists exist only for model and element templates; other types get a single
                // read-only entry from SetTypeField.
                if (!TypesReadOnly(_template))
                {
                    List<InstanceAndElementType> _list = null;

                    if (_template.InstanceType == typeof(AFModel))
                    {
                        _list = AFHelper.GetModelTemplateTypes();
                    }
                    else if (_template.InstanceType == typeof(AFElement))
                    {
                        _list = AFHelper.GetElementTemplateTypes();
                    }

                    // clear the lists.
                    this.cmbType.Items.Clear();

                    if (_list != null)
                    {
                        for (int i = 0; i < _list.Count; i++)
                        {

                            InstanceAndElementType _t = _list[i];
                            if (_t != null)
                            {
                                this.cmbType.Items.Add(_t);
                            }
                        }
                    }
                }

                this.SetExtendedProperties();

                // Runs after the type list is filled, because the selection is found by searching
                // cmbType.Items.
                this.SetTypeField();
                UpdateAttributeTemplates(this.AFElementTemplate);
                chkAllowExtensions.Checked = _template.AllowElementToExtend;
                // When the server does not support base-template-only, the box is unchecked and
                // disabled rather than showing the template's value.
                if (!AFOperations.ServerSupportsBaseTemplateOnly)
                {
                    chkBaseTemplateOnly.Checked = false;
                    chkBaseTemplateOnly.Enabled = false;
                }
                else
                {
                    chkBaseTemplateOnly.Checked = this.AFElementTemplate.BaseTemplateOnly;
                }
                UpdateButtonsFromInstanceType();
            }
            catch (Exception) { }
            finally
            {
                ReadOnlyUpdated(ReadOnly || IsSecurityReadOnly);
                this.RestoreInitializingState();
                this.PlaceLinks();
            }
        }

        /// <summary>
        /// True for an invalid template and for every instance type other than AFElement and
        /// AFModel. Example: an AFEventFrame template returns true, so its type combo stays
        /// read-only.
        /// </summary>
        protected bool TypesReadOnly(AFElementTemplate template)
        {
            if (!AFBaseUserControl.AFValid(template)) { return true; }

            return !(template.InstanceType == typeof(AFElement) || template.InstanceType == typeof(AFModel));
        }

        #endregion

        #region properties

        /// <summary>
        /// Overridden only to attach the designer attributes; get and set pass straight to the
        /// base.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false), Browsable(false)]
        public override bool IsSecurityReadOnly
        {
            get { return base.IsSecurityReadOnly; }
            set { base.IsSecurityReadOnly = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false), Browsable(false)]
        public override object AFObject
        {
            get { return base.AFObject; }
            // Routes through AFElementTemplate, so any object that is not an element template is
            // stored as null and the fields are cleared.
            set { this.AFElementTemplate = value as AFElementTemplate; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false), Browsable(false)]
        public AFElementTemplate AFElementTemplate
        {
            get { return this.mAFObject as AFElementTemplate; }
            // Swaps the template in a fixed sequence: store the object, forget the pending focus
            // control, unhook all AF events, refill the fields, hook the new template's events.
            // IgnoreBaseUpdateLoad is held for the whole swap.
            set
            {
                IgnoreBaseUpdateLoad = true;
                base.AFObject = value;
                this.mSetFocusControl = null;
                RemoveAllAFEvents();
                FillInFields();
                AddElementTemplateEvent(value);
                IgnoreBaseUpdateLoad = false;
            }
        }

        #endregion

        /// <summary>
        /// An invalid template forces read-only. The type combo is also read-only for instance
        /// types other than element and model. The base-template-only box additionally needs server
        /// support.
        /// </summary>
        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            if (!AFBaseUserControl.AFValid(this.AFElementTemplate)) { bReadOnly = true; }
            txtName.ReadOnly = bReadOnly;
            txtDescription.ReadOnly = bReadOnly;
            cmbBaseTemplate.ReadOnly = bReadOnly;
            cmbType.ReadOnly = bReadOnly || TypesReadOnly(this.AFElementTemplate);
            afCategories.ReadOnly = bReadOnly;
            cmbDefaultAttribute.ReadOnly = bReadOnly;
            chkAllowExtensions.Enabled = !bReadOnly;
            chkBaseTemplateOnly.Enabled = !bReadOnly && AFOperations.ServerSupportsBaseTemplateOnly;
            txtNamingPattern.ReadOnly = bReadOnly;
        }

        /// <summary>
        /// Opens the derived-templates finder. If the user picks an object, it is passed on through
        /// OnItemDoubleClick; errors are shown without a caption.
        /// </summary>
        private void btnDerivedTemplates_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                if (this.AFElementTemplate != null)
                {
                    object obj = null;
                    AFOperations.FindDerivedTemplates(this, this.AFElementTemplate, true, this.AFContext, out obj);
                    if (obj != null) { OnItemDoubleClick(new SelectionChangeEventArgs(obj)); }
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Same as the all-derived handler below, except it passes false as the third argument to
        /// FindInstantiatedElements.
        /// </summary>
        private void btnDerivedElements_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                if (this.AFElementTemplate != null)
                {
                    object obj = null;
                    AFOperations.FindInstantiatedElements(this, this.AFElementTemplate, false, this.AFContext, out obj);
                    if (obj != null) { OnItemDoubleClick(new SelectionChangeEventArgs(obj)); }
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Passes true to FindInstantiatedElements, matching the all-derived wording set from
        /// GetAllDerivedElementsString.
        /// </summary>
        private void btnAllDerivedElements_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                if (this.AFElementTemplate != null)
                {
                    object obj = null;
                    AFOperations.FindInstantiatedElements(this, this.AFElementTemplate, true, this.AFContext, out obj);
                    if (obj != null) { OnItemDoubleClick(new SelectionChangeEventArgs(obj)); }
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Returns the index of the first item whose element type and instance type both match, or
        /// -1. Items that are not InstanceAndElementType, such as the read-only string entry, are
        /// skipped.
        /// </summary>
        private int FindInstanceAndElementType(AFElementType elementType, Type instanceType)
        {
            for (int i = 0; i < this.cmbType.Items.Count; ++i)
            {
                InstanceAndElementType _type = this.cmbType.Items[i] as InstanceAndElementType;
                if (_type != null) {
                    if ((_type.AFElementType == elementType) && (_type.InstanceType == instanceType))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// The child and parent referenced-template handlers differ only in the fourth argument to
        /// FindReferencedTemplates: true here, false for parents.
        /// </summary>
        private void btnReferencedChildTemplates_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                if (this.AFElementTemplate != null)
                {
                    object obj = null;
                    AFOperations.FindReferencedTemplates(this, this.AFElementTemplate, 
						false, true, this.AFContext, out obj);
                    if (obj != null) { OnItemDoubleClick(new SelectionChangeEventArgs(obj)); }
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void btnReferencedParentTemplates_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                if (this.AFElementTemplate != null)
                {
                    object obj = null;
                    AFOperations.FindReferencedTemplates(this, this.AFElementTemplate, 
						false, false, this.AFContext, out obj);
                    if (obj != null) { OnItemDoubleClick(new SelectionChangeEventArgs(obj)); }
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Opens the extended-properties editor with the page's read-only state.
        /// </summary>
        private void linkExtendedProperties_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (this.AFElementTemplate != null)
            {
                AFOperations.EditExtendedProperties(this, this.AFElementTemplate, ReadOnlyState);
            }
        }

        #region private members

        /// <summary>
        /// Uses the template's stored instance type; with no template, the visibility stays
        /// unchanged.
        /// </summary>
        protected void UpdateButtonsFromInstanceType()
        {
            try
            {
                AFElementTemplate _pElementTemplate = this.AFElementTemplate;
                if (_pElementTemplate != null)
                {
                    UpdateButtonsFromInstanceType(_pElementTemplate.InstanceType);
                }
            }
            catch (Exception e)
            {
                DisplayErrorMessage(null, e);
            }
        }

        /// <summary>
        /// Decides which links are shown for an instance type. The referenced-template links are
        /// hidden for AFCase, AFNotification and AFTransfer. Location and Health are hidden and
        /// Reason is shown only for AFTransfer. Example: an AFElement template shows Location and
        /// Health but not Reason. PlaceLinks reads these Visible flags to build the link chain.
        /// </summary>
        protected void UpdateButtonsFromInstanceType(Type instanceType)
        {
            try
            {
                bool bEnable = true;
                if ((instanceType == typeof(AFCase)) || (instanceType == typeof(AFNotification)) ||
                    (instanceType == typeof(AFTransfer)))
                {
                    bEnable = false; // not valid for these types...
                }

                btnReferencedParentTemplates.Visible = bEnable;
                btnReferencedParentTemplates.Enabled = bEnable;
                btnReferencedChildTemplates.Visible = bEnable;
                btnReferencedChildTemplates.Enabled = bEnable;


                bEnable = true;
                bool bEnable2 = false;
                bool bEnable3 = true;
                if (instanceType == typeof(AFTransfer))
                {
                    bEnable = false; // not valid for these types...
                    bEnable2 = true; // only valid for these types...
                    bEnable3 = false;
                }
                linkLocation.Visible = bEnable;
                linkLocation.Enabled = bEnable;
                linkReason.Visible = bEnable2;
                linkReason.Enabled = bEnable2;
                linkHealth.Visible = bEnable3;
                linkHealth.Enabled = bEnable3;
            }
            catch (Exception e)
            {
                DisplayErrorMessage(null, e);
            }
        }
		#endregion

		/// <summary>
		/// Updates link visibility as soon as the user picks a type, before the type is committed
		/// to the template.
		/// </summary>
		private void cmbType_SelectionChangeCommitted(object sender, EventArgs e)
		{
			try
			{
				if (AFBaseUserControl.AFValid(this.AFElementTemplate) && (sender != null) && (sender is AFComboBox))
				{
					AFComboBox _cmbBaseType = sender as AFComboBox;
					if (_cmbBaseType != null)
					{
						InstanceAndElementType _type = _cmbBaseType.AFSelection as InstanceAndElementType;
						if (_type != null)
						{
							this.UpdateButtonsFromInstanceType(_type.InstanceType);
						}
					}
				}
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(null, ex);
			}
		}

		/// <summary>
		/// Two-column layout on every resize. The left editors start 4 pixels past the widest of
		/// five labels. Name, description and naming pattern run to 4 pixels from the right edge,
		/// while base template and categories stop at the middle. The right column starts 4 pixels
		/// past the middle. Example: width 600 and widest label Right 90 give left 94, middle 300,
		/// base-template width 206 and name width 502.
		/// </summary>
		private void AFGeneralElementTemplatePage_Resize(object sender, EventArgs e)
		{
			int middle = (this.Width / 2);
			int left = (new List<int>( new int[] { label1.Right, label2.Right, label3.Right, label4.Right, 
				labelNamingPattern.Right }) ).Max() + 4;
			this.txtName.Left = left; 
			this.txtDescription.Left = left; 
			this.cmbBaseTemplate.Left = left; 
			this.afCategories.Left = left; 
			this.txtNamingPattern.Left = left;
			this.btnDerivedTemplates.Left = left;
			// Clamped at 0 so a very narrow page cannot produce a negative width.
			int tempWidth = Math.Max (0, middle - txtName.Left);
			this.txtName.Width = this.Width - txtName.Left - 4;
			this.txtDescription.Width = this.Width - txtDescription.Left - 4;
			this.cmbBaseTemplate.Width = tempWidth;
			this.afCategories.Width = tempWidth;
			this.txtNamingPattern.Width = this.Width - txtNamingPattern.Left - 4;
			left = middle + 4;
			label6.Left = left; label7.Left = left;
			left = (new List<int>( new int[] { label6.Right, label7.Right }) ).Max() + 4;
			cmbType.Left = left; this.cmbDefaultAttribute.Left = left;
			tempWidth = this.Width - this.cmbType.Left - 4;
			this.cmbType.Width = tempWidth;
			this.cmbDefaultAttribute.Width = tempWidth;

		}

        /// <summary>
        /// Location, Reason and Health all open the traits editor for the current object with their
        /// own trait class, passing ReadOnly.
        /// </summary>
        private void LinkLocation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AFOperations.EditObjectsTraits(this, this.AFObject, ReadOnly, AFAttributeTraitClass.Location, null);
        }

		private void LinkReason_LinkClicked (object sender, LinkLabelLinkClickedEventArgs e)
		{
			AFOperations.EditObjectsTraits (this, this.AFObject, ReadOnly, AFAttributeTraitClass.Reason, null);
		}

		/// <summary>
		/// Security uses a separate editor and passes ReadOnlyState instead of ReadOnly.
		/// </summary>
		private void LinkSecurity_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OSIsoft.AF.UI.AFOperations.EditSecurity ( this, this.AFObject, ReadOnlyState );
		}
		private void linkHealth_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			AFOperations.EditObjectsTraits (this, this.AFObject, ReadOnly, AFAttributeTraitClass.Health, null);
		}
		#region Windows Form Designer generated code

		/// <summary>
		/// Creates the controls and applies localized text, size and position from the resources.
		/// Only the link clicks, SelectionChangeCommitted and the page's Resize handler are wired
		/// here; the constructor wires the rest.
		/// </summary>
		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGeneralElementTemplatePage));
			this.txtDescription = new OSIsoft.AF.UI.AFTextBoxCtrl();
			this.txtName = new OSIsoft.AF.UI.AFTextBoxCtrl();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.cmbBaseTemplate = new OSIsoft.AF.UI.AFComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.cmbDefaultAttribute = new OSIsoft.AF.UI.AFComboBox();
			this.afCategories = new OSIsoft.AF.UI.AFCategoriesCtrl();
			this.chkAllowExtensions = new System.Windows.Forms.CheckBox();
			this.btnDerivedTemplates = new System.Windows.Forms.LinkLabel();
			this.btnDerivedElements = new System.Windows.Forms.LinkLabel();
			this.lblFind = new System.Windows.Forms.Label();
			this.btnAllDerivedElements = new System.Windows.Forms.LinkLabel();
			this.cmbType = new OSIsoft.AF.UI.AFComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.btnReferencedChildTemplates = new System.Windows.Forms.LinkLabel();
			this.btnReferencedParentTemplates = new System.Windows.Forms.LinkLabel();
			this.linkExtendedProperties = new System.Windows.Forms.LinkLabel();
			this.labelNamingPattern = new OSIsoft.AF.UI.AFLabel();
			this.txtNamingPattern = new OSIsoft.AF.UI.AFTextButtonCtrl();
			this.linkSecurity = new System.Windows.Forms.LinkLabel();
			this.linkLocation = new System.Windows.Forms.LinkLabel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.linkReason = new System.Windows.Forms.LinkLabel();
			this.linkHealth = new System.Windows.Forms.LinkLabel();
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
			// btnDerivedElements
			// 
			resources.ApplyResources(this.btnDerivedElements, "btnDerivedElements");
			this.btnDerivedElements.Name = "btnDerivedElements";
			this.btnDerivedElements.TabStop = true;
			this.btnDerivedElements.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnDerivedElements_LinkClicked);
			// 
			// lblFind
			// 
			resources.ApplyResources(this.lblFind, "lblFind");
			this.lblFind.Name = "lblFind";
			// 
			// btnAllDerivedElements
			// 
			resources.ApplyResources(this.btnAllDerivedElements, "btnAllDerivedElements");
			this.btnAllDerivedElements.Name = "btnAllDerivedElements";
			this.btnAllDerivedElements.TabStop = true;
			this.btnAllDerivedElements.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnAllDerivedElements_LinkClicked);
			// 
			// cmbType
			// 
			resources.ApplyResources(this.cmbType, "cmbType");
			this.cmbType.DropDownHeight = 1020;
			this.cmbType.Name = "cmbType";
			this.cmbType.SelectionChangeCommitted += new System.EventHandler(this.cmbType_SelectionChangeCommitted);
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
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
			this.linkSecurity.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkSecurity_LinkClicked);
			// 
			// linkLocation
			// 
			resources.ApplyResources(this.linkLocation, "linkLocation");
			this.linkLocation.Name = "linkLocation";
			this.linkLocation.TabStop = true;
			this.linkLocation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLocation_LinkClicked);
			// 
			// linkReason
			// 
			resources.ApplyResources(this.linkReason, "linkReason");
			this.linkReason.Name = "linkReason";
			this.linkReason.TabStop = true;
			this.linkReason.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkReason_LinkClicked);
			// 
			// linkHealth
			// 
			resources.ApplyResources(this.linkHealth, "linkHealth");
			this.linkHealth.Name = "linkHealth";
			this.linkHealth.TabStop = true;
			this.linkHealth.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkHealth_LinkClicked);
			// 
			// chkBaseTemplateOnly
			// 
			resources.ApplyResources(this.chkBaseTemplateOnly, "chkBaseTemplateOnly");
			this.chkBaseTemplateOnly.Name = "chkBaseTemplateOnly";
			this.chkBaseTemplateOnly.UseVisualStyleBackColor = true;
			// 
			// AFGeneralElementTemplatePage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.chkBaseTemplateOnly);
			this.Controls.Add(this.linkHealth);
			this.Controls.Add(this.linkReason);
			this.Controls.Add(this.linkLocation);
			this.Controls.Add(this.linkSecurity);
			this.Controls.Add(this.txtNamingPattern);
			this.Controls.Add(this.labelNamingPattern);
			this.Controls.Add(this.cmbType);
			this.Controls.Add(this.chkAllowExtensions);
			this.Controls.Add(this.cmbDefaultAttribute);
			this.Controls.Add(this.linkExtendedProperties);
			this.Controls.Add(this.btnReferencedChildTemplates);
			this.Controls.Add(this.btnDerivedTemplates);
			this.Controls.Add(this.btnReferencedParentTemplates);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.afCategories);
			this.Controls.Add(this.lblFind);
			this.Controls.Add(this.btnDerivedElements);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.cmbBaseTemplate);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.btnAllDerivedElements);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Name = "AFGeneralElementTemplatePage";
			this.Resize += new System.EventHandler(this.AFGeneralElementTemplatePage_Resize);
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion
    }
}
