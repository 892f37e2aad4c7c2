/*
 * Shows a modal dialog that adds existing AF elements to an element collection, either as one
 * element typed into a find control or as several picked through a search dialog. The constructor
 * binds the target collection and fills the reference-type picker, preferring the type saved in
 * user settings. Picked elements build up in mElementsToAdd, which feeds the displayed name list,
 * the allowed reference types and the OK button through SetOKState. On OK, each chosen element is
 * added with the selected reference type, or without one for event frame and case parents, and
 * changes are applied. EndShowDialog then saves the selected reference type for the next time the
 * dialog opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Summary description for AddElementDialog.
    /// </summary>	
    internal class AddElementDialog : AFFormBase
    {
        /// <summary>
        /// Elements picked by the search button in multiple mode. AddElement keeps out duplicates,
        /// the collection's parent and elements already in the collection. Later searches add to
        /// this list and nothing shown here clears it.
        /// </summary>
        private IList<AFElement> mElementsToAdd = new List<AFElement>();
        /// <summary>
        /// Value name under the dialog's registry key where the last used reference type is stored
        /// and read back.
        /// </summary>
        private const string kReferenceType = "ReferenceType";
        /// <summary>
        /// Target collection, assigned only when both it and its database are valid, so most
        /// handlers return early while it is not valid.
        /// </summary>
        private AFElements mElements;
        /// <summary>
        /// Single-mode element that reference types were last rebuilt for, so SetOKState can skip
        /// rebuilding while the selection is unchanged.
        /// </summary>
        private AFElement mLastSingleElement = null;
        private AFBaseElement mParentElement;
        /// <summary>
        /// Reference type passed in or restored at construction, and cleared for event frame
        /// parents; the add itself reads the combo through CurrentReferenceType.
        /// </summary>
        private Asset.AFReferenceType mAFReferenceType = null;

        public AddElementDialog(AFElements elements, AFReferenceType referenceType)
        {
            // Exceptions during setup are caught and ignored, so the dialog keeps whatever state
            // was reached before the failure.
            try
            {
                InitializeComponent();

                if (AFValid(elements))
                {
                    if (AFValid(elements.Database))
                    {
                        AFReferenceType = referenceType;
                        // With no type passed in, falls back to the type saved by
                        // SaveLastReferenceType for this database, which can also be null.
                        if (null == referenceType)
                        {
                            AFReferenceType = referenceType = GetLastReferenceType(elements.Database);
                        }

                        this.txtElementSingleSelect.Database = elements.Database;

                        // Must be set before BuildReferenceTypeCombo runs, because that method
                        // reads mElements for the database and parent.
                        mElements = elements;

                        this.btnFindElements.ImageList = AFImageList.ImageListSmallButton;
                        this.btnFindElements.ImageIndex = (int)AFImageList.SmallButtonIndex.Search;

                        this.ParentElement = elements.Parent as AFBaseElement;

                        // Event frame parents take no reference type on add, so the picker and its
                        // label are hidden and the stored type is cleared.
                        if (null != this.ParentElement as AFEventFrame)
                        {
                            this.comboReferenceTypes.Visible = false;
                            this.labelReferenceType.Visible = false;
                            this.mAFReferenceType = null;
                        }
                        else
                        {
                            // require strong references when the parent is the database
                            BuildReferenceTypeCombo(elements.Database.ReferenceTypes, referenceType, elements.Parent is AFDatabase);
                        }

                        this.txtParent.Text = AFHelper.GetName(elements.Parent);
                    }
                }
                
                // OK starts disabled until SetOKState sees a usable selection.
                this.btnOK.Enabled = false;

            	SetDefaultRegistryKey();

                this.txtElementSingleSelect.AllowTextChangedEventOnTextChange = true;
            }
            catch (Exception)
            {
            }
        }

        // By default, we assume that the label/text combos are already tall enough to display a single line.  Retranslated languages may increase the line height.
        // Since we don't know what lines will need increasing, we arbitrarily bump up this one, which appears by itself in the ShowDialog panel.
        protected override void AdjustTheControlsForLocalization()
        {
            // Stretches the names box down to the bottom of the group box: group height minus the
            // box's top, its bottom margin and the group's bottom padding, e.g. 120 - (40 + 3 + 3)
            // = 74.
            txtElementNames.Height = groupBox1.Height - (txtElementNames.Top + txtElementNames.Margin.Bottom + groupBox1.Padding.Bottom);
        }

        #region Protected Methods

		/// <summary>
		/// Refills the combo with every valid reference type, or only strong ones when
		/// requireStrong is set, then chooses the selection. The passed default is used if it is
		/// valid and strong enough; otherwise the standard parent-child type is used. Model and
		/// event frame parents always get the standard weak reference instead. If no list is given,
		/// or it is empty, the method returns early with the combo empty and nothing selected.
		/// </summary>
		private void BuildReferenceTypeCombo(IAFList referenceTypes, AFReferenceType defaultReferenceType, bool requireStrong = false)
        {
            // Clear the list first
            comboReferenceTypes.Items.Clear();

            // Just get out if there are no reference types
            if (null == referenceTypes
                || (referenceTypes.Count <= 0))
            {
                return;
            }

            // Sort the list
            comboReferenceTypes.Sorted = true;

            // Go through the list of items
            foreach (AFReferenceType referenceType in referenceTypes)
            {
                if (AFValid(referenceType))
                {
                    // When requireStrong is false every valid type is listed; when it is true,
                    // weak types are left out.
                    if (!requireStrong || (AFReferenceStrength.Strong == referenceType.Strength))
                    {
                        comboReferenceTypes.Items.Add(referenceType);
                    }
                }
            }


            // if the default reference type is null or the strength isn't right - then use a default of standard
            if (!AFValid(defaultReferenceType) || (requireStrong && AFReferenceStrength.Strong != defaultReferenceType.Strength))
            {
               // Relies on mElements already being set.
               defaultReferenceType = AFHelper.StandardParentChild(mElements.Database);
            }

            // always force the default reference type to weak if the parent is a model or an event frame
            if ((mElements.Parent as AFModel != null) || (mElements.Parent as AFEventFrame != null))
            {
                // This overrides even a valid default that the caller passed in.
                defaultReferenceType = AFHelper.StandardWeakReference(mElements.Database);
            }

            // Set the default selection
            if (null != defaultReferenceType)
            {
                // If the chosen default is not among the listed items, no selection may result;
                // the next check covers that case.
                comboReferenceTypes.AFSelection = defaultReferenceType;
            }

            // If the default selection is not set or availabale, set the selection to the first element
            if (null == comboReferenceTypes.AFSelection &&
                comboReferenceTypes.Items.Count > 0)
            {
                // Sorted is on, so this picks the alphabetically first type.
                comboReferenceTypes.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Asks ChooseReferenceTypeDialog which reference types are allowed between ParentElement
        /// and the given elements, and which one it prefers, then rebuilds the combo from that
        /// list. A null or empty argument, or a null result, leaves the combo as it is. Only strong
        /// types are allowed when the parent is the database.
        /// </summary>
        private void RebuildReferenceTypes(List<AFBaseElement> baseElements)
        {
            if ((baseElements != null) && (baseElements.Count > 0))
            {
                // Get the list of reference types
                AFReferenceType defaultReferenceType;

                IAFList referenceTypes = ChooseReferenceTypeDialog.GetAllowedReferenceTypes(ParentElement, baseElements, out defaultReferenceType);

                if (referenceTypes != null)
                {
                    // Rebuild the combo with the new list
                    BuildReferenceTypeCombo(referenceTypes, defaultReferenceType, this.mElements?.Parent is AFDatabase);
                }
            }
        }

        #endregion

		/// <summary>
		/// Owner of the target collection when it is an AFBaseElement, otherwise null; it decides
		/// whether adds skip the reference type.
		/// </summary>
		protected AFBaseElement ParentElement
		{
            get
            {
                return mParentElement;
            }
            set
            {
                mParentElement = value;
            }
        }


        protected Asset.AFReferenceType AFReferenceType
        {
            get
            {
                return mAFReferenceType;
            }
            set
            {
                mAFReferenceType = value;
            }
        }

		/// <summary>
		/// Reads the saved object for kReferenceType and resolves it against this database,
		/// returning null if the result is not a reference type.
		/// </summary>
		private AFReferenceType GetLastReferenceType(AFDatabase database)
		{
			return UserSettings.RestoreAFObject(this.RegistryKey, kReferenceType, database) as AFReferenceType;
		}

        /// <summary>
        /// A null type is ignored, so the previously saved type stays in place.
        /// </summary>
        private void SaveLastReferenceType(AFReferenceType referenceType)
        {
            if (null != referenceType)
            {
                UserSettings.PersistAFObject(this.RegistryKey, kReferenceType, referenceType);
            }
        }

        #region Events and Event Handlers

		/// <summary>
		/// Clears the button's link to the shared small-button image list set in the constructor
		/// before disposing the designer components.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.btnFindElements != null)
					this.btnFindElements.ImageList = null;
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        #region " Windows Form Designer generated code "

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelReferenceType;
        private AFComboBox comboReferenceTypes;
        private System.Windows.Forms.Button btnFindElements;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtParent;
        private System.Windows.Forms.TextBox txtElementNames;
        private AFElementFindCtrl txtElementSingleSelect;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioMultiple;
        private System.Windows.Forms.RadioButton radioSingle;

        /// <summary>
        /// Lays out the controls from the form's resources and starts in single mode with
        /// radioSingle checked. Cancel has CausesValidation off, so the find control's Validating
        /// handler, which can refuse to let focus leave, cannot block the user from cancelling.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddElementDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.labelReferenceType = new System.Windows.Forms.Label();
            this.btnFindElements = new System.Windows.Forms.Button();
            this.comboReferenceTypes = new AFComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtParent = new System.Windows.Forms.TextBox();
            this.txtElementNames = new System.Windows.Forms.TextBox();
            this.txtElementSingleSelect = new AFElementFindCtrl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioMultiple = new System.Windows.Forms.RadioButton();
            this.radioSingle = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // labelReferenceType
            // 
            resources.ApplyResources(this.labelReferenceType, "labelReferenceType");
            this.labelReferenceType.Name = "labelReferenceType";
            // 
            // btnFindElements
            // 
            resources.ApplyResources(this.btnFindElements, "btnFindElements");
            this.btnFindElements.Name = "btnFindElements";
            this.btnFindElements.UseVisualStyleBackColor = true;
            this.btnFindElements.Click += new System.EventHandler(this.btnFindElements_Click);
            // 
            // comboReferenceTypes
            // 
            resources.ApplyResources(this.comboReferenceTypes, "comboReferenceTypes");
            this.comboReferenceTypes.FormattingEnabled = true;
            this.comboReferenceTypes.Name = "comboReferenceTypes";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // txtParent
            // 
            resources.ApplyResources(this.txtParent, "txtParent");
            this.txtParent.Name = "txtParent";
            this.txtParent.ReadOnly = true;
            // 
            // txtElementNames
            // 
            resources.ApplyResources(this.txtElementNames, "txtElementNames");
            this.txtElementNames.Name = "txtElementNames";
            this.txtElementNames.ReadOnly = true;
            // 
            // txtElementSingleSelect
            // 
            this.txtElementSingleSelect.AllowEmptyText = true;
            resources.ApplyResources(this.txtElementSingleSelect, "txtElementSingleSelect");
            this.txtElementSingleSelect.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.txtElementSingleSelect.LetParentValidate = true;
            this.txtElementSingleSelect.Name = "txtElementSingleSelect";
            this.txtElementSingleSelect.ValidateOnTextChange = true;
            this.txtElementSingleSelect.AFElementUpdated += new AFElementFindCtrl.AFElementUpdatedEventHandler(this.txtElementSingleSelect_AFElementUpdated);
            this.txtElementSingleSelect.DialogButtonPressing += new AFBaseUserControl.DialogButtonPressingEventHandler(this.txtElementSingleSelect_DialogButtonPressing);
            this.txtElementSingleSelect.TextChanged += new System.EventHandler(this.txtElementSingleSelect_TextChanged);
            this.txtElementSingleSelect.Validating += new System.ComponentModel.CancelEventHandler(this.txtElementSingleSelect_Validating);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.radioMultiple);
            this.groupBox1.Controls.Add(this.radioSingle);
            this.groupBox1.Controls.Add(this.txtElementNames);
            this.groupBox1.Controls.Add(this.txtElementSingleSelect);
            this.groupBox1.Controls.Add(this.btnFindElements);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // radioMultiple
            // 
            resources.ApplyResources(this.radioMultiple, "radioMultiple");
            this.radioMultiple.Name = "radioMultiple";
            this.radioMultiple.UseVisualStyleBackColor = true;
            this.radioMultiple.CheckedChanged += new System.EventHandler(this.radioMultiple_CheckedChanged);
            // 
            // radioSingle
            // 
            resources.ApplyResources(this.radioSingle, "radioSingle");
            this.radioSingle.Checked = true;
            this.radioSingle.Name = "radioSingle";
            this.radioSingle.TabStop = true;
            this.radioSingle.UseVisualStyleBackColor = true;
            this.radioSingle.CheckedChanged += new System.EventHandler(this.radioSingle_CheckedChanged);
            // 
            // AddElementDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.txtParent);
            this.Controls.Add(this.comboReferenceTypes);
            this.Controls.Add(this.labelReferenceType);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddElementDialog";
            this.ShowIcon = false;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

		/// <summary>
		/// Adds the chosen elements and then commits. The button's DialogResult closes the dialog
		/// unless it is reset to None, which happens only when the single selection is empty.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
            if (!AFValid(mElements))
            {
                return;
            }

            try
            {
                AFReferenceType referenceType = this.CurrentReferenceType;
                // Publishes the selected type as the default element reference type for
                // AFOperations before any add runs.
                AFOperations.DefaultElementReferenceType = referenceType;
                // Event frame and case parents map objects without a reference type, so their adds
                // use the overload without one.
                bool isObjectMap = (this.ParentElement as AFEventFrame != null || this.ParentElement as AFCase != null);
                // Elements already in the collection are skipped with a prompt. Once "don't show
                // again" is ticked the prompt stops appearing, but skipping goes on.
                if (radioMultiple.Checked)
                {
                    Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    bool alreadyPresentPrompt = false;
                    foreach (AFElement elementToAdd in mElementsToAdd)
                    {
                        if (mElements.Contains(elementToAdd))
                        {
                            if (!alreadyPresentPrompt)
                            {
                                using (ContinueMessageBox msgBox = new ContinueMessageBox())
                                {
                                    msgBox.Title = AFMenu.GetMenuText(AFMenu.MenuCommand.AddElement, true);
                                    msgBox.Message = String.Format(CultureInfo.CurrentCulture, Resources.ERR_ElementAlreadyInCollection, elementToAdd.Name);
                                    msgBox.ContinueCheckBoxText = Resources.Q_DontShowDialogAgain;
                                    msgBox.PlayAlert = true;
                                    if (DialogResult.Cancel != msgBox.ShowDialog(this))
                                    {
                                        alreadyPresentPrompt = msgBox.ContinueCheckBoxChecked;
                                    }
                                    else
                                    {
                                        // Cancel stops the loop, but elements added before it
                                        // stay, and the commit step below still runs.
                                        break;
                                    }
                                }
                            }
                            continue;
                        }

                        try
                        {
                            //EFs do not use reference type on add
                            if (isObjectMap)
                            {
                                mElements.Add(elementToAdd);
                            }
                            else
                            {
                                mElements.Add(elementToAdd, referenceType);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // A failed add is reported and the loop continues with the next
                            // element.
                            DisplayErrorMessage(Text, ex);
                        }
                    }
                }
                else
                {
                    if (null != txtElementSingleSelect.AFElement)
                    {
                        try
                        {
                            //EFs do not use reference type on add
                            if (isObjectMap)
                            {
                                mElements.Add(txtElementSingleSelect.AFElement);
                            }
                            else
                            {
                                mElements.Add(txtElementSingleSelect.AFElement, referenceType); 
                            }
                        }
                        catch (System.Exception ex)
                        {
                            DisplayErrorMessage(Text, ex);
                        }
                        
                    }
                    else
                    {
                        this.DisplayErrorMessage(Text, Resources.ERR_ElementCannotBeEmpty);
                        // Keeps the dialog open so the user can enter an element.
                        this.DialogResult = DialogResult.None;
                    }
                }

                {
                    // With an element parent, one ApplyChanges on the parent commits the adds. For
                    // other parents, each added element commits its own changes.
                    if (mElements.Parent is AFElement)
                    {
                        try
                        {
                            ((AFElement)mElements.Parent).ApplyChanges();
                        }
                        catch (Exception ex)
                        {
                            DisplayErrorMessage(ex);
                        }
                    }
                    else
                    {
                        try
                        {
                            if (radioMultiple.Checked)
                            {
                                foreach (AFElement elementToAdd in mElementsToAdd)
                                {
                                    if (AFValid(elementToAdd))
                                    {
                                        elementToAdd.ApplyChanges();
                                    }
                                }
                            }
                            else
                            {
                                if (null != txtElementSingleSelect.AFElement)
                                {
                                    txtElementSingleSelect.AFElement.ApplyChanges();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            DisplayErrorMessage(ex);
                        }

                    }
                }
            }
            finally
            {
                // Restores the normal cursor after the wait cursor used in multiple mode, even
                // when an add or commit throws.
                Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

		/// <summary>
		/// Switches to multiple mode, which clears LastSingleElement through the radio handler,
		/// then runs the element search with the criteria saved as "AddElement". The criteria are
		/// saved again only when the search returns OK. Valid results that are neither the parent
		/// nor already present join the pending list, then the count, names, reference types and OK
		/// state are refreshed.
		/// </summary>
		private void btnFindElements_Click(object sender, System.EventArgs e)
		{
            if (!AFValid(mElements))
            {
                return;
            }

            try
            {
                if (!this.radioMultiple.Checked)
                {
                    this.radioMultiple.Checked = true;
                }

                AFElementCriteria criteria = new AFElementCriteria(mElements.Database, true);
                criteria.RestoreCriteria("AddElement");
                AFNamedCollectionList<AFElement> foundElements;

                if (AFOperations.FindElements(this, mElements.Database, ref criteria, true, true, false, false, out foundElements, false, false, null, null, false, true, false) == DialogResult.OK &&
                    foundElements != null)
                {
                    criteria.SaveCriteria("AddElement");
                    bool alreadyPresentPrompt = false;
                    List<AFBaseElement> baseElements = new List<AFBaseElement>();
                    foreach (AFElement foundElement in foundElements)
                    {
                        if (AFValid(foundElement))
                        {
                            // An element cannot be added beneath itself; it is reported and
                            // skipped.
                            if (foundElement == mElements.Parent)
                            {
                                DisplaySelfReferentialError();
                            }
                            else
                            {
                                // Prompts for an element already in the collection until the user
                                // ticks "don't show again". The element is skipped either way, and
                                // Cancel stops the scan of the remaining results.
                                if (!alreadyPresentPrompt && mElements.Contains(foundElement))
                                {
                                    using (ContinueMessageBox msgBox = new ContinueMessageBox())
                                    {
                                        msgBox.Title = AFMenu.GetMenuText(AFMenu.MenuCommand.AddElement, true);
                                        msgBox.Message = String.Format(CultureInfo.CurrentCulture, Resources.ERR_ElementAlreadyInCollection, foundElement.Name);
                                        msgBox.ContinueCheckBoxText = Resources.Q_DontShowDialogAgain;
                                        msgBox.PlayAlert = true;
                                        if (DialogResult.Cancel != msgBox.ShowDialog(this))
                                        {
                                            alreadyPresentPrompt = msgBox.ContinueCheckBoxChecked;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    continue;
                                }

                                AddElement(foundElement);
                                baseElements.Add(foundElement);
                            }
                        }
                    }

                    // Shows the total pending count, which includes elements from earlier
                    // searches.
                    btnFindElements.Text = String.Format(CultureInfo.CurrentCulture, Resources.MSG_ElementsSelected, mElementsToAdd.Count);
                    DisplayElements();

                    RebuildReferenceTypes(GetBaseElements());                    

                    SetOKState();
                }
            }
            catch (System.Exception ex)
            {
                DisplayErrorMessage(this.Text, ex);
            }
        }

        /// <summary>
        /// Any typing in the find control switches to single mode. The finally block still updates
        /// OK even though the try block returns.
        /// </summary>
        private void txtElementSingleSelect_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!this.radioSingle.Checked)
                {
                    this.radioSingle.Checked = true;
                }

                return;
            }
            catch (System.Exception)
            {
            }
            finally
            {
                SetOKState();
            }
        }

        protected AFElement LastSingleElement
        {
            get
            {
                return mLastSingleElement;
            }
            set
            {
                mLastSingleElement = value;
            }
        }

        /// <summary>
        /// In single mode, OK is enabled only when the control resolved an element whose name
        /// matches the typed text ignoring case. For example, element "Pump1" with text "pump1"
        /// enables it, while text "Pump" disables it. Reference types are rebuilt only when that
        /// element changes. In multiple mode, OK needs at least one pending element and the types
        /// are rebuilt on every call. An empty list returns null from GetBaseElements, so the combo
        /// is left as it is.
        /// </summary>
        private void SetOKState()
        {
            if (this.radioSingle.Checked)
            {
                AFElement newElement = txtElementSingleSelect.AFElement;
                this.btnOK.Enabled = (null != newElement) && (string.Equals(this.txtElementSingleSelect.ElementNameInText(), newElement.Name, StringComparison.CurrentCultureIgnoreCase));

                // If not the same as last time
                if ((null != newElement) && (newElement != LastSingleElement))
                {
                    LastSingleElement = newElement;

                    List<AFBaseElement> baseElements = new List<AFBaseElement>();
                    baseElements.Add(newElement);
                    RebuildReferenceTypes(baseElements);                    
                }
            }
            else
            {
                this.btnOK.Enabled = ((mElementsToAdd != null) && (mElementsToAdd.Count > 0));

                RebuildReferenceTypes(GetBaseElements());                
            }
        }

        private void DisplaySelfReferentialError()
        {
            string titleString = AFMenu.GetMenuText(AFMenu.MenuCommand.AddElement, true);
            MessageBox.Show(this, Resources.MSG_CannotAddSelfReferentialObject, titleString);
        }

        /// <summary>
        /// Adds to the pending list only when the element is not the parent, not already in the
        /// collection and not already pending. The call does nothing when the collection is not
        /// valid.
        /// </summary>
        private void AddElement(AFElement element)
        {
            if (!AFValid(mElements))
            {
                return;
            }

            if (null == mElementsToAdd)
            {
                mElementsToAdd = new List<AFElement>();
            }

            if ((element != mElements.Parent) && 
                (!mElements.Contains(element)) &&              
                (!mElementsToAdd.Contains(element)))
            {
                mElementsToAdd.Add(element);
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when nothing is pending, so RebuildReferenceTypes
        /// leaves the combo untouched.
        /// </summary>
        private List<AFBaseElement> GetBaseElements()
        {
            if ((mElementsToAdd == null) || (mElementsToAdd.Count <= 0))
            {
                return null;
            }

            List<AFBaseElement> baseElements = new List<AFBaseElement>();

            foreach (AFElement element in mElementsToAdd)
            {
                if (AFValid(element))
                {
                    baseElements.Add(element);
                }
            }

            return baseElements;
        }

        /// <summary>
        /// Joins pending names with the separator, e.g. "A" and "B" become "A", separator, "B". Any
        /// exception is ignored and leaves the previous text.
        /// </summary>
        private void DisplayElements()
        {
            if (null == mElementsToAdd)
            {
                return;
            }

            try
            {
                StringBuilder strElementNames = new StringBuilder();

                foreach (AFElement element in mElementsToAdd)
                {
                    if (strElementNames.Length > 0)
                    {
                        strElementNames.Append(NonTranslatable.LABEL_SemicolonSeparator);
                    }

                    strElementNames.Append(element.Name);
                }

                this.txtElementNames.Text = strElementNames.ToString();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Reports that the element is already in the target collection; a null element shows
        /// nothing.
        /// </summary>
        private void DisplayAlreadyPresentError(AFElement element)
        {
            if (null == element)
            {
                return;
            }

            string titleString = AFMenu.GetMenuText(AFMenu.MenuCommand.AddElement, true);
            string messageString = String.Format(CultureInfo.CurrentCulture, Resources.ERR_ElementAlreadyInCollection, element.Name);
            this.DisplayErrorMessage(titleString, messageString);
        }

        /// <summary>
        /// Switches to single mode and rechecks OK only for an element that is neither the parent
        /// nor already present. Those two cases are reported by the Validating handler instead.
        /// </summary>
        private void txtElementSingleSelect_AFElementUpdated(object sender, CancelEventArgs e)
        {
            if (!this.radioSingle.Checked)
            {
                this.radioSingle.Checked = true;
            }

            if (!AFValid(mElements))
            {
                return;
            }

            AFElement element = txtElementSingleSelect.AFElement;

            if ((null != element) && (element != mElements.Parent) && (!mElements.Contains(element)))
            {
                SetOKState();
            }
        }

        /// <summary>
        /// Refuses a selection that is the parent or already present by cancelling validation. With
        /// the control's AutoValidate setting, this keeps focus in the control until the user fixes
        /// or cancels it.
        /// </summary>
        private void txtElementSingleSelect_Validating(object sender, CancelEventArgs e)
        {
            if (!AFValid(mElements))
            {
                return;
            }
            AFElement element = txtElementSingleSelect.AFElement;

            // check if self referential
            if (element == mElements.Parent)
            {
                this.DisplaySelfReferentialError();
                e.Cancel = true; // prevent wandering off from the control
                return;
            }

            // check for already existing elements
            if (mElements.Contains(element))
            {
                this.DisplayAlreadyPresentError(element);
                e.Cancel = true; // prevent wandering off from the control
                return;
            }

            SetOKState();
        }

        #region auto single/multiple selection code

        /// <summary>
        /// Clearing LastSingleElement makes the next single-mode SetOKState rebuild the reference
        /// types, even for the same element.
        /// </summary>
        private void UpdateStates()
        {
            LastSingleElement = null;
            SetOKState();
        }

        private void radioSingle_CheckedChanged(object sender, EventArgs e)
        {
            UpdateStates();
        }

        private void radioMultiple_CheckedChanged(object sender, EventArgs e)
        {
            UpdateStates();
        }

        #endregion

        /// <summary>
        /// Shows the dialog's help topic only when no other handler has handled the request.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested (hevent);
            if (hevent.Handled)
                return;
            AFHelp.ShowHelpTopic("AF.chm", "GUID-0709B31A-AAD0-4868-9793-EE1B9713E239.html");
            hevent.Handled = true;
        }

        /// <summary>
        /// Null when nothing is selected or the selection is not a reference type, for example when
        /// the picker was hidden for an event frame parent.
        /// </summary>
        private Asset.AFReferenceType CurrentReferenceType
        {
            get
            {
                return this.comboReferenceTypes.AFSelection as AFReferenceType;
            }
        }

        /// <summary>
        /// Saves the selected type whatever the dialog result, Cancel included, then completes the
        /// base handling.
        /// </summary>
        protected override void EndShowDialog(DialogResult dr)
        {
            AFReferenceType refType = this.CurrentReferenceType;
            if (refType != null)
            {
                this.SaveLastReferenceType(refType);
            }
            base.EndShowDialog(dr);
        }

        #endregion

		/// <summary>
		/// Opening the find control's own dialog switches to single mode.
		/// </summary>
		private void txtElementSingleSelect_DialogButtonPressing(object sender, CancelEventArgs e)
		{
            if (!this.radioSingle.Checked)
            {
                this.radioSingle.Checked = true;
            }
		}
    }
}
