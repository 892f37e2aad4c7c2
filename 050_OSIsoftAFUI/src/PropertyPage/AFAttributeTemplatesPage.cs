/*
 * Edits one attribute template, or several at once, as a page of linked controls: name,
 * description, properties menu, categories, unit of measure, value type, value, data reference
 * plug-in and its settings string, and display digits. The AttributeTemplate and
 * AttributeTemplates setters load the selection into mAFObject (one template) or mObjects (a
 * list). They then call FillInFields, which clears every field and calls a Set*Field method per
 * template, merging values and turning a field's editable flag off when the templates disagree.
 * Each control's Validating or Commit handler calls an Update* method that writes straight to
 * every selected template, then a Reinitialize* method reloads that field from the objects. Writes
 * run between SaveInitializingState(true) and RestoreInitializingState, so handlers that check
 * Initializing do nothing while fields are being filled. Follow-up work is queued by flag setters
 * that call SetPostProcessEvent and runs later in ExecutePostProcessEvent.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI.PropertyPage;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Text;
using System.Security.Principal;
using System.Windows.Forms;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using static OSIsoft.AF.UI.AFHelper;

namespace OSIsoft.AF.UI.PropertyPage
{
    // *********************************************************************
    // This is the object data page for AFAttributeTemplates
    // *********************************************************************
    public partial class AFAttributeTemplatesPage : AFPropertyPage
    {
        // Constants
        protected const string kPIPointDataReferenceName = "PI Point";
        /// <summary>
        /// SettingsDroppable compares this name and the PI Point name, ignoring case, against the
        /// template's data reference; a dragged PI point is accepted only when one of them matches
        /// or there is no data reference.
        /// </summary>
        protected const string kPIPointArrayDataReferenceName = "PI Point Array";

        #region Update Controls Immediately

        /// <summary>
        /// Builds the controls, puts every field into its cleared, uninitialized state, then
        /// attaches the control handlers. ClearFields runs before any handler is attached, so
        /// clearing the controls cannot start a write to a template. SetUpdateImmediately comes
        /// last, after all handlers are in place.
        /// </summary>
        public AFAttributeTemplatesPage()
        {

            InitializeComponent();

            // Both settings controls are registered with the base page through
            // AddNoCheckOutControl; txtSettings_TextChanged does its own check-out through
            // ImmediatelyCheckedOut and ImmediateCheckOut.
            AddNoCheckOutControl(txtSettings);
            AddNoCheckOutControl(btnSettings);
            HelpFile = "AF.chm";
            HelpTopic = "GUID-F4BCE5C0-46BF-4E84-91A7-7B7063F38115.html";

            mbTreatEditAsDirty = true;

            // No object is assigned yet, so ClearFields(null) leaves the categories intersection
            // unset and only marks each field Uninitialized and editable.
            ClearFields();

            // Clicks on the top level of the properties menu go to CmbProperties_ItemClicked;
            // SetPropertyFields attaches the same handler to each trait submenu it builds.
            cmbProperties.ContextMenuDropDown.ItemClicked += CmbProperties_ItemClicked;

            // value type control
            // set up what is needed to handle updates as close to the core 
            // as possible
            cmbValueType.Validating += new CancelEventHandler(cmbValueType_Validating);
            // CancelEdit on the type combo reloads the type and the value from the templates
            // through ReinitializeValueType.
            cmbValueType.CancelEdit +=new CancelEditEventHandler(cmbValueType_CancelEdit);
            // Commit and Validating on the type combo both end in UpdateValueType, which changes
            // the type of every selected template.
            cmbValueType.Commit += new CommitEventHandler(cmbValueType_Commit);
            // to support backward references in AF 3.2 and 3.2 SP1
            cmbValueType.IncludeObject = true;

            // Validating and Commit on the data reference combo both call UpdateDataReference,
            // which writes the selected plug-in to the templates.
            cmbDataReference.Validating += new CancelEventHandler(cmbDataReference_Validating);
            cmbDataReference.CancelEdit += new CancelEditEventHandler(cmbDataReference_CancelEdit);
            // A selection change only adjusts the settings box, the plug-in list and the warning
            // icon; nothing is written to the templates here.
            cmbDataReference.SelectedIndexChanged += new EventHandler(cmbDataReference_SelectedIndexChanged);
            cmbDataReference.Commit += new CommitEventHandler(cmbDataReference_Commit);

            // The unit combo is validated by UpdateUOM, which rejects text that TextIsValidUOM
            // cannot turn into a unit.
            cmbUOM.Validating += new CancelEventHandler(cmbUOM_Validating);
            cmbUOM.CancelEdit += new CancelEditEventHandler(cmbUOM_CancelEdit);
            cmbUOM.Commit += new CommitEventHandler(cmbUOM_Commit);
            // DropDown lets the user type a unit name, and AutoCompleteSource.ListItems completes
            // it from the units in the list; CheckUOMAutoComplete switches to DropDownList
            // whenever the combo is read-only.
            cmbUOM.DropDownStyle = ComboBoxStyle.DropDown;
            cmbUOM.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmbUOM.AutoCompleteMode = AutoCompleteMode.SuggestAppend;

            //  TextBoxCtrl DropButton options - Setting button(e.g., Analysis dialog)   
            btnSettings.Click += new EventHandler(btnSettings_Click);

            // Categories Control - Derived from combo box - (Dialog Button) options
            afCategories.DialogButtonPressed += new AFBaseUserControl.DialogButtonPressedEventHandler(afCategories_DialogButtonPressed);
            // DialogButtonPressing saves the initializing state and DialogButtonPressed restores
            // it, so the two handlers must stay paired or the state stays saved.
            afCategories.DialogButtonPressing += new AFBaseUserControl.DialogButtonPressingEventHandler(afCategories_DialogButtonPressing);
            // Validating and Commit on the categories control both call UpdateCategories with the
            // warning before adding turned on.
            afCategories.Validating += new CancelEventHandler(afCategories_Validating);
            afCategories.Commit += new CommitEventHandler(afCategories_Commit);
            afCategories.CancelEdit += new CancelEditEventHandler(afCategories_CancelEdit);

            // Categories control options
            afCategories.CategoryIdentity = AFIdentity.AttributeTemplate;

            // AFValueTypedCell options
            cmbValueType.Enabled = true;
            // Commit on the value cell writes the edited value to every selected template through
            // UpdateValues.
            valueValue.Commit += new CommitEventHandler(valueValue_Commit);

            // set commit events
            valueValue.Validating += new CancelEventHandler(valueValue_Validating);
            valueValue.CancelEdit += new CancelEditEventHandler(valueValue_CancelEdit);
            // Choosing a new type from the value cell reloads the cell for that type through
            // ResetTheValueType.
            valueValue.TypeSelected += new TypeSelectedHandler(valueValue_TypeSelected);
            // File and data table edits in the cell are written at once through UpdateValues,
            // without the edit-mode checks the Commit handler makes.
            valueValue.AFFileUpdated += new AFValueTypedCell.AFFileUpdatedEventHandler(valueValue_AFFileUpdated);
            valueValue.DataTableUpdated += new AFValueTypedCell.DataTableUpdatedEventHandler(valueValue_DataTableUpdated);
            // Before the cell's editor dialog opens, pending element template changes are applied
            // so that an attribute reference path can be resolved.
            valueValue.DialogButtonPressing += new AFBaseUserControl.DialogButtonPressingEventHandler(valueValue_DialogButtonPressing);
            valueValue.DialogButtonPressed += new AFBaseUserControl.DialogButtonPressedEventHandler(valueValue_DialogButtonPressed);
            // Enter and LostFocus switch double and float values between full precision while
            // editing and rounding to display digits when focus leaves.
            valueValue.Enter += new EventHandler(valueValue_OnEnter);
            valueValue.LostFocus += new EventHandler(valueValue_OnLostFocus);
            // The cell works with DateTime rather than AFTime, uses today as the default time and
            // converts between local and universal time.
            valueValue.UseAFTime = false;
            valueValue.UseTodayForDefaultTime = true;
            valueValue.ConvertBetweenLocalAndUniversalTime = true;

            // name control options
            valueName.Commit += new CommitEventHandler(valueName_Commit);
            valueName.Validating += new CancelEventHandler(valueName_Validating);
            valueName.CancelEdit += new CancelEditEventHandler(valueName_CancelEdit);

            // Descriptions control options
            valueDescription.Commit += new CommitEventHandler(valueDescription_Commit);
            valueDescription.Validating += new CancelEventHandler(valueDescription_Validating);
            valueDescription.CancelEdit += new CancelEditEventHandler(valueDescription_CancelEdit);

            //Display Digits control options
            valueDisplayDigits.Commit += new CommitEventHandler(valueDisplayDigits_Commit);
            valueDisplayDigits.Validating += new CancelEventHandler(valueDisplayDigits_Validating);
            valueDisplayDigits.CancelEdit += new CancelEditEventHandler(valueDisplayDigits_CancelEdit);


            // txtSettings control options
            txtSettings.Commit += new CommitEventHandler(txtSettings_Commit);
            txtSettings.Validating += new CancelEventHandler(txtSettings_Validating);
            txtSettings.CancelEdit += new CancelEditEventHandler(txtSettings_CancelEdit);
            txtSettings.TextChanged += new EventHandler(txtSettings_TextChanged);

            // Drag and drop on the txtSettings box targeted at the cmbDataReference text field.
            txtSettings.AllowDrop = true;
            // Dropping a PI point on the settings box fills in its path; DragEnter and DragDrop
            // both use ValidDrag to decide whether the drop is accepted.
            txtSettings.DragEnter += new System.Windows.Forms.DragEventHandler(this.txtSettings_DragEnter);
            txtSettings.DragDrop += new System.Windows.Forms.DragEventHandler(this.txtSettings_DragDrop);

            // Sets the warning icon used by CheckWarningProvider on the properties menu.
            InitializeWarningProvider();

            // force immediate update when accessed from the dialog:
            SetUpdateImmediately();
        }

        /// <summary>
        /// Lines up the properties menu with the value cell, both left edge and width, and passes
        /// the labels and inputs as the two columns to DrawingHelper.EnsureNoOverlapsInTwoColumns
        /// once the base class has adjusted for localized text.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();
            cmbProperties.Left = valueValue.Left;
            cmbProperties.Size = new System.Drawing.Size(valueValue.Size.Width, cmbProperties.Size.Height);

            List<System.Windows.Forms.Control> leftLabelList = new List<System.Windows.Forms.Control> { label3, label4, label8, label5, label6, label1, label7, label2, lblDisplayDigits };
            List<System.Windows.Forms.Control> rightInputList = new List<System.Windows.Forms.Control> { 
                this.valueName, this.valueDescription, this.cmbProperties, this.afCategories, this.cmbUOM, this.cmbValueType, this.valueValue, this.cmbDataReference,this.valueDisplayDigits };
            DrawingHelper.EnsureNoOverlapsInTwoColumns(leftLabelList, rightInputList);
            // Places the predictions link just after the limits link plus its right margin; for
            // example, Right 200 and Margin.Right 3 give Left 203.
            btnPredictions.Left = btnLimits.Right + btnLimits.Margin.Right;
        }

        /// <summary>
        /// Replaces the warning provider's icon with an icon made from the Failed bitmap resource,
        /// with no blinking; any failure is ignored and the provider keeps its default icon.
        /// </summary>
        private void InitializeWarningProvider()
        {
            try
            {
                // The icon is kept in mWarningIcon so that Dispose can release it.
                mWarningIcon = System.Drawing.Icon.FromHandle(OSIsoft.AF.UI.Properties.Resources.Failed.GetHicon());
                warningProvider.Icon = mWarningIcon;
                warningProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Tells whether a PI point may be dropped into the settings box: the template must be
        /// valid, and its data reference must be absent or named PI Point or PI Point Array,
        /// compared ignoring case in the current culture. For example, "pi point" returns true and
        /// "Formula" returns false.
        /// </summary>
        private bool SettingsDroppable(AFAttributeTemplate template)
        {
            if (!AFValid(template))
            {
                return false;
            }
            if (template.DataReference != null && 
                !string.Equals(kPIPointDataReferenceName, template.DataReference.Name, StringComparison.CurrentCultureIgnoreCase) &&
                !string.Equals(kPIPointArrayDataReferenceName, template.DataReference.Name, StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Puts the dropped PI point's path into the settings box, then sets the template's
        /// properties from the point as a PI point attribute would get them. If the point brings a
        /// unit of the same class as the template's current unit, that unit is added to the
        /// settings string. The box is left in edit mode, so the usual Validating or Commit on
        /// txtSettings writes the string to the template.
        /// </summary>
        private void txtSettings_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (ValidDrag(e))
            {
                try
                {
                    UOM newUOM = null;

                    ClipboardExportHeader exportHeader;
                    // Only a drag that carries exactly one path is used; a drag with several
                    // points, or with no header, is ignored.
                    object aObj = ClipboardHelper.GetClipboardContents(e.Data, out exportHeader);
                    if (exportHeader != null && exportHeader.Paths != null && exportHeader.Paths.Count == 1)
                    {
                        string strTag = exportHeader.Paths[0];

                        // Selecting all the text first makes the paste replace the whole settings
                        // string instead of inserting the path into it.
                        txtSettings.SelectAll();
                        txtSettings.Paste(strTag);
                        // Edit mode, plus Uninitialized cleared, is what lets the later Validating
                        // and Commit handlers treat the pasted text as a user edit and push it to
                        // the template.
                        txtSettings.SetEditing(true);
                        txtSettings.Uninitialized = false;
                        txtSettings.Focus();

                        // Set the attribute properties like it would be in System Explorer:
                        AFAttributeTemplate attrTemplate = GetAttributeTemplate();

                        // aObj is null for any dropped object that is not a PIPoint; newUOM
                        // receives the unit found for the point, or stays null.
                        AFHelper.SetAttributePropertiesFromPiPoint(aObj as PIPoint, attrTemplate, out newUOM);
                        UOM attrUOM = attrTemplate.DefaultUOM;

                        // Only change the UOM if:  
                        // 1) We found a new UOM 
                        // 2) The new UOM is not the same as the old UOM 
                        // 3) The new UOM is the same class as the old UOM.
                        if (newUOM != null && newUOM != attrUOM)
                        {
                            // The unit is replaced when the template has no unit yet or the two
                            // units share a class; for example, old unit m (length) and new unit
                            // ft (length) are replaced, while a new unit of a temperature class is
                            // not.
                            if (attrUOM == null || newUOM.Class == attrUOM.Class)
                            {
                                // Strip off any existing UOM element from the datareference string.
                                if (strTag.Contains("UOM="))
                                {
                                    // Cuts everything from the first "UOM=" to the end; for
                                    // example "path;UOM=m" becomes "path;", which already ends in
                                    // a semicolon, and then becomes "path;UOM=ft".
                                    strTag = strTag.Substring(0, strTag.IndexOf("UOM="));
                                }

                                // Add a semi colon to terminate the field section if it does
                                // not exist.
                                if (strTag.EndsWith(";") == false)
                                {
                                     // Without the semicolon the unit element would run into the
                                     // previous field; "path" becomes "path;" before "UOM=ft" is
                                     // added.
                                     strTag = strTag + ";";
                                }

                                // Add the new UOM element
                                strTag = strTag + "UOM=" + newUOM.Abbreviation;

                                // The whole box is replaced again so that the text holds the
                                // rebuilt string with the new unit element.
                                txtSettings.SelectAll();
                                txtSettings.Paste(strTag);
                            }

                            // else user has a string UOM set and has dragged in a PI Point.  We don't
                            // want to change the string UOM.
                        }
                        else if (attrTemplate.DefaultUOM == null)
                        {
                            // If we get new nothing new UOM and we don't have a UOM, then call SetUOMField.
                            // This will set the default UOM to the UOM value in the TXTSettings field.
                            SetUOMField(attrTemplate);
                        }
                    }
                }
                catch (Exception)
                {
                    // not supported aObj type
                }
            }
        }

        /// <summary>
        /// Only sets the drag effect; the result of ValidDrag is not needed here.
        /// </summary>
        private void txtSettings_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            ValidDrag(e);
        }

        /// <summary>
        /// Accepts a drag only when the first template allows a PI point drop, the page and its
        /// security are not read-only, the template can be checked out, and the dragged data
        /// identifies itself as a PI point. It sets e.Effect to Copy or None and returns true only
        /// for Copy.
        /// </summary>
        private bool ValidDrag(System.Windows.Forms.DragEventArgs e)
        {
            AFAttributeTemplate template = GetAttributeTemplate();
            if (!AFValid(template))
            {
                return false;
            }
            if (!SettingsDroppable(template))
            {
                return false;
            }
            // A read-only page, read-only security, or a template that cannot be checked out
            // rejects the drop before the data is looked at.
            if (ReadOnly || IsSecurityReadOnly || !AFHelper.CanCheckOut(template))
            {
                return false;
            }

            // GetClipboardAFIdentity needs this out argument; only the returned identity is
            // tested.
            AFElementType etype = default(AFElementType);

            // Make sure the thing dropped is a PIPoint object:
            if (ClipboardHelper.GetClipboardAFIdentity(e.Data, out etype) == AFIdentity.PIPoint)
            {
                // Copy shows the drop cursor and is what DragDrop later tests through ValidDrag.
                e.Effect = System.Windows.Forms.DragDropEffects.Copy;
            }
            else
            {
                e.Effect = System.Windows.Forms.DragDropEffects.None;
            }

            return (e.Effect == System.Windows.Forms.DragDropEffects.Copy);
        }

        #endregion

        #region Field Update Helper Functions
        //  For Field Clearing you need let the page know the field is cleared (FieldCleared = true;)
        protected bool ValueTypesEditable
        {
            // Holds mbValueTypesEditable, which SetValueTypeField sets to false when the selected
            // templates have different types and ClearValueTypes resets to true.
            get
            {
                return mbValueTypesEditable;
            }
            set
            {
                mbValueTypesEditable = value;
            }
        }

        /// <summary>
        /// Runs the value editor only when the cell has one and its tag is the editor Type stored
        /// by CheckHasValueEditor.
        /// </summary>
        private void valueValue_DialogButtonPressed(object sender, EventArgs e)
        {
            if (valueValue.HasValueEditor)
            {
                if (valueValue.ValueEditorTag is Type)
                {
                    ValueEdit();
                }
            }
        }

        /// <summary>
        /// Opens the plug-in value editor for the first selected template, starting from the value
        /// in the cell. When the dialog returns OK, the result is written through SetValue to every
        /// selected template whose value editor type equals the cell's tag, so templates with
        /// another editor are left unchanged. Errors are shown to the user and not rethrown.
        /// </summary>
        protected void ValueEdit()
        {
            Type valueEditorType = valueValue.ValueEditorTag as Type;
            if (!valueValue.HasValueEditor || valueEditorType == null)
            {
                return;
            }

            try
            {
                List<AFAttributeTemplate> templates = GetTemplates();
                if (templates != null && templates.Count > 0)
                {
                    AFAttributeTemplate template = templates[0];
                    AFPlugInEditor plugInEditor = new AFPlugInEditor();
                    object initialValue = valueValue.EditedObject;
                    object value = null;
                    // Only DialogResult.OK writes anything; a cancelled editor leaves every
                    // template as it was.
                    if (plugInEditor.AttributeTemplateDataReferenceEditValue(template, valueValue.ReadOnly, initialValue, out value) == DialogResult.OK)
                    {
                        for (int i = 0; i < templates.Count; i++)
                        {
                            template = templates[i];
                            // object.Equals compares the Type from the cell tag with this
                            // template's editor type, and it also handles a null editor type.
                            if (template != null && object.Equals(valueEditorType, AFHelper.GetValueEditorType(template)))
                            {
                                SetValue(template, value);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// Saves a dirty element template before the value dialog opens when the template's value
        /// type is AFAttribute, a reference to another attribute. Any error is ignored and the
        /// dialog still opens.
        /// </summary>
        private void valueValue_DialogButtonPressing(object sender, CancelEventArgs e)
        {
            try
            {
                AFAttributeTemplate template = GetAttributeTemplate();
                // Type is compared with typeof(AFAttribute) itself, so other value types never
                // trigger the save.
                if (template != null && template.Type == typeof(AFAttribute) && AFHelper.IsDirty(template.ElementTemplate))
                {
                    // Need to apply changes to the element template so the path is fully resolved
                    // Note: if the path to the attribute template changes, the editor cannot back out the value change
                    AFOperations.ApplyChanges(template.ElementTemplate);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Internal hook that passes the object to be checked out on behalf of this page on to the
        /// base SaveCheckOutObject.
        /// </summary>
        internal void SetAFParentCheckOutObject(object afobject)
        {
            SaveCheckOutObject(afobject);
        }

        /// <summary>
        /// Sets IssueCancelIfEditing on every editing control. UpdateImmediately always returns
        /// true on this page, so every control gets true.
        /// </summary>
        protected override void PostUpdateImmediatelyComplete()
        {
            base.PostUpdateImmediatelyComplete();

            cmbValueType.IssueCancelIfEditing = WriteChangesImmediately || UpdateImmediately;
            cmbDataReference.IssueCancelIfEditing = WriteChangesImmediately || UpdateImmediately;
            cmbUOM.IssueCancelIfEditing = WriteChangesImmediately || UpdateImmediately;
            cmbProperties.IssueCancelIfEditing = WriteChangesImmediately || UpdateImmediately;
            valueName.IssueCancelIfEditing = WriteChangesImmediately || UpdateImmediately;
            valueDescription.IssueCancelIfEditing = WriteChangesImmediately || UpdateImmediately;
            valueValue.IssueCancelIfEditing = WriteChangesImmediately || UpdateImmediately;
            txtSettings.IssueCancelIfEditing = WriteChangesImmediately || UpdateImmediately;
            afCategories.IssueCancelIfEditing = WriteChangesImmediately || UpdateImmediately;
        }

        // Sometimes the control has updated the object out from under the rowset, so we need to reload the security.
        // This is a "bit" of a hack, but it works.
        protected override bool IsTheSecurityReadOnly(object inObj)
        {
            // When hosted in a grid view, the parent grid decides read-only security and the inObj
            // argument is not used; otherwise the base check is made on inObj.
            if (GridViewParent != null)
            {
                return GridViewParent.GetSecurityReadOnly(null);

            }
            return base.IsTheSecurityReadOnly(inObj);
        }

            
        /// <summary>
        /// The type chosen in the cell is applied to the cell only; the template's type changes
        /// through the type combo.
        /// </summary>
        private void valueValue_TypeSelected(object sender, TypeSelectedArgs e)
        {
            ResetTheValueType(e.Type);
        }

        /// <summary>
        /// Holds mbCheckTheValueState. Setting it to true queues a post-process pass, and
        /// ExecutePostProcessEvent clears it and calls CheckValueState. SetValueField sets it on
        /// every call, so a batch of field loads leads to one CheckValueState call afterwards.
        /// </summary>
        protected bool CheckTheValueState
        {
            get
            {
                return mbCheckTheValueState;
            }
            set
            {
                mbCheckTheValueState = value;
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Reloads the value cell from the first template's current value after a type is chosen in
        /// the cell. A missing type returns false without changes. On success the cell is left in
        /// edit mode so that the next Validating or Commit writes it through UpdateValues. Errors
        /// are shown with the template name in the caption.
        /// </summary>
        protected bool ResetTheValueType(Type inType)
        {
            AFType vType = new AFType(inType);
            if (vType.IsMissingType)
            {
                return false;
            }

            AFType origType = new AFType(valueValue.AFType);
            bool bResetControl = false;
            AFAttributeTemplate template = GetAttributeTemplate();
            if (template != null)
            {
                string name = template.Name;
                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    // Update the editor and control to the new type
                    object lValue = GetValue(template);
                    UpdateControlType(valueValue, lValue, true);
                    bResetControl = true;
                }

                catch (Exception ex)
                {
                    DisplayErrorMessage(GetCaption(name), ex);
                }
                finally
                {
                    // Edit mode is turned on only after a successful reload, and only if it is not
                    // already on.
                    if (!valueValue.Editing && bResetControl)
                    {
                        valueValue.SetEditing(true);
                    }
                    this.Cursor = Cursors.Default;
                }
            }
            return bResetControl;
        }

        /// <summary>
        /// For double or float templates with display digits turned on, reloads the cell with the
        /// unrounded value when the user enters it, so edits start from full precision. For
        /// example, a stored 3.14159 shown as 3.14 becomes 3.14159 while the cell has focus.
        /// Enumeration types are skipped, and read errors are ignored.
        /// </summary>
        private void valueValue_OnEnter(object sender, EventArgs e)
        {
            if (AttributeTemplate != null && AttributeTemplate.Type != null)
            {
                // Only floating-point templates are rounded for display, so other types need no
                // swap.
                if (AttributeTemplate.Type == typeof(double) || AttributeTemplate.Type == typeof(float))
                {
                    if (UserSettings.UseDisplayDigits)
                    {
                        try
                        {
                            AFAttributeTemplate template = GetAttributeTemplate();
                            AFType templateType = AFPropertyPage.GetAttributeTemplateType(template);
                            if (!templateType.IsEnumerationValue && !templateType.IsEnum)
                            {
                                // The base page's GetValue gives the stored value, not the
                                // display-rounded text.
                                valueValue.InitializeObject(AFPropertyPage.GetValue(template));    // use full precision
                            }
                        }
                        catch (Exception)
                        {
                            // some error getting value - ignore
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rounds the cell back to display digits when focus leaves, but only if the user did not
        /// change the value. The text is compared both whole and, when the template has a unit,
        /// with the unit abbreviation and what follows it removed. A template with a data reference
        /// is always reloaded.
        /// </summary>
        private void valueValue_OnLostFocus(object sender, EventArgs e)
        {
            if (AttributeTemplate != null && AttributeTemplate.Type != null)
            {
                if (AttributeTemplate.Type == typeof(double) || AttributeTemplate.Type == typeof(float))
                {
                    if (UserSettings.UseDisplayDigits)
                    {
                        try
                        {
                            AFAttributeTemplate template = GetAttributeTemplate();
                            AFType templateType = AFPropertyPage.GetAttributeTemplateType(template);
 
                            // The template's value with no unit argument is compared with the
                            // cell's text as strings.
                            object templateValue = AttributeTemplate.GetValue(null);
                            String strControlText = valueValue.Text;

                            // Attempt to parse out a UOM to see if we should reinitialize the vaules.
                            string strUOMAbbrev = string.Empty;

                            // strUOMAbbrev ends up holding the number text before the
                            // abbreviation; for example, "3.14159 m" with unit m gives "3.14159",
                            // which matches a stored 3.14159 and causes a reload.
                            if (template.DefaultUOM != null &&
                                strControlText.Contains(template.DefaultUOM.Abbreviation))
                            {
                                // Parse out the UOM abbreviation to use for comparisons.
                                strUOMAbbrev = strControlText.Substring(0, strControlText.IndexOf(template.DefaultUOM.Abbreviation)).Trim();
                            }

                            // && binds tighter than ||, so the reload happens when the value is
                            // unchanged and not an enumeration, or whenever there is a data
                            // reference. A typed "5" with no data reference keeps its text for the
                            // commit.
                            if (!templateType.IsEnumerationValue && !templateType.IsEnum &&
                                (string.Equals(templateValue.ToString(), strControlText) || string.Equals(templateValue.ToString(), strUOMAbbrev))
                                ||
                                AttributeTemplate.DataReference != null)              // or the template has a data reference
                            {
                                // get template value again but with display digits for rounding
                                ReinitializeValues();
                            }
                        }
                        catch (Exception)
                        {
                            // some error getting value - ignore
                        }
                    }
                }
            }
        }
        #endregion

        #region CategoriesCtrl Event Handlers

        /// <summary>
        /// Saves the initializing state before the categories dialog so that control changes made
        /// by the dialog do not start writes.
        /// </summary>
        private void afCategories_DialogButtonPressing(object sender, CancelEventArgs e)
        {
            SaveInitializingState(true);
        }

        /// <summary>
        /// Reloads the categories field when the dialog asks for it, then restores the state saved
        /// in afCategories_DialogButtonPressing.
        /// </summary>
        private void afCategories_DialogButtonPressed(object sender, EventArgs e)
        {
            if (afCategories.Reinitialize)
            {
                ReinitializeCategories();
            }
            RestoreInitializingState();
        }
        #endregion

        #region DataReference Event Handlers

        /// <summary>
        /// Enables the settings button and box unless the page is read-only, then makes the box
        /// read-only again for plug-ins whose configuration cannot be edited. A template's current
        /// plug-in that is not browsable is removed from the list once another plug-in is selected,
        /// so it cannot be chosen again. Every copy of that plug-in is removed.
        /// </summary>
        private void cmbDataReference_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSettings.Enabled = !ReadOnlyState;
            txtSettings.ReadOnly = !btnSettings.Enabled;
            // If read-only don't diff with data reference to preserve edited text.
            // ie.: When cancel then settings string would be set back to default data reference string.
            if (!txtSettings.ReadOnly)
            {
                SetSettingReadOnlyBasedOnActiveDR();
            }

            // PIF-15569 or CQ522487
            AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
            // Runs only for the single-template case, because mAFObject is null when several
            // templates are shown.
            if (template != null && template.DataReferencePlugIn != null &&
                !(template.DataReferencePlugIn.IsBrowsable) &&
                (cmbDataReference.AFSelection as AFPlugIn) != template.DataReferencePlugIn)
            {
                while (cmbDataReference.Items.Contains(template.DataReferencePlugIn))
                {
                    cmbDataReference.Items.Remove(template.DataReferencePlugIn);
                }
            }

            // The configuration item warning depends on whether a plug-in is selected, so it is
            // checked again on each selection change.
            CheckWarningProvider();
        }

        /// <summary>
        /// Makes the settings box read-only when the selected plug-in reports IsNonEditableConfig;
        /// with no plug-in or an editable one the box becomes editable, so callers first apply the
        /// page's own read-only state.
        /// </summary>
        private void SetSettingReadOnlyBasedOnActiveDR()
        {
            AFPlugIn plugIn = cmbDataReference.AFSelection as AFPlugIn;
            if (plugIn != null && plugIn.IsNonEditableConfig)
            {
                txtSettings.ReadOnly = true;
            }
            else
            {
                txtSettings.ReadOnly = false;
            }
        }
        #endregion

        #region CancelEdit Event Handlers

        /// <summary>
        /// Cancelling a categories edit reloads the field from the templates and throws away the
        /// typed text; errors are ignored.
        /// </summary>
        private void afCategories_CancelEdit(object sender, EventArgs e)
        {
            try
            {
                ReinitializeCategories();
            }
            catch (Exception)
            {
                // ignore errors
            }
        }

        /// <summary>
        /// Cancelling the settings edit reloads the data reference, settings string and dependent
        /// fields from the templates, then selects the text so the user can type over it.
        /// </summary>
        private void txtSettings_CancelEdit(object sender, EventArgs e)
        {
            try
            {
                ReinitializeDataReference();
                txtSettings.SelectAllText();
            }
            catch (Exception)
            {
                // ignore errors
            }
        }

        /// <summary>
        /// Reloads the value cell from the templates, dropping the uncommitted input.
        /// </summary>
        private void valueValue_CancelEdit(object sender, EventArgs e)
        {
            try
            {
                ReinitializeValues();
            }
            catch (Exception)
            {
                // ignore errors
            }
        }

        /// <summary>
        /// Puts back each template's stored display digits.
        /// </summary>
        private void valueDisplayDigits_CancelEdit(object sender, EventArgs e)
        {
            try
            {
                ReinitializeDisplayDigits();
            }
            catch (Exception)
            {
                // ignore errors
            }
        }

        /// <summary>
        /// Reloads the description; with several templates that differ it ends up blank through
        /// CheckDescriptionsState.
        /// </summary>
        private void valueDescription_CancelEdit(object sender, EventArgs e)
        {
            try
            {
                ReinitializeDescriptions();
            }
            catch (Exception)
            {
                // ignore errors
            }
        }

        /// <summary>
        /// Reloads the name field, which for several templates is the comma-separated list of
        /// names.
        /// </summary>
        private void valueName_CancelEdit(object sender, EventArgs e)
        {
            try
            {
                ReinitializeNames();
            }
            catch (Exception)
            {
                // ignore errors
            }
        }

        /// <summary>
        /// Reloads the unit selection and, through ReinitializeUOM, the value type and value that
        /// depend on it.
        /// </summary>
        private void cmbUOM_CancelEdit(object sender, EventArgs e)
        {
            try
            {
                ReinitializeUOM();
            }
            catch (Exception)
            {
                // ignore errors
            }
        }

        /// <summary>
        /// Reloads the plug-in selection and everything that depends on it from the templates.
        /// </summary>
        private void cmbDataReference_CancelEdit(object sender, EventArgs e)
        {
            try
            {
                ReinitializeDataReference();
            }
            catch (Exception)
            {
                // ignore errors
            }
        }

        /// <summary>
        /// ResetValueType is true only while the type and value reload, and the finally clears it
        /// even when the reload fails.
        /// </summary>
        private void cmbValueType_CancelEdit(object sender, EventArgs e)
        {
            try
            {
                ResetValueType = true;
                ReinitializeValueType();
            }
            catch (Exception)
            {
                // ignore errors
            }
            finally
            {
                ResetValueType = false;
            }
        }
        #endregion

        /// <summary>
        /// Releases the warning icon made in InitializeWarningProvider and the designer components,
        /// but only for an explicit Dispose while components exists; the base class is always
        /// called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                if (mWarningIcon != null)
                {
                    try
                    {
                        mWarningIcon.Dispose();
                        mWarningIcon = null;
                    }
                    catch (Exception)
                    {
                    }
                }
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // This mess is for updating all fields as post processing since they all overlap in the display
        protected bool DoReinitializeAll
        {
            // Holds mbDoReinitializeAll. Setting it to true queues a post-process pass in which
            // ExecutePostProcessEvent clears it and calls ReinitializeAll; object_Changed sets it
            // after each change to the watched objects.
            get
            {
                return mbDoReinitializeAll;
            }
            set
            {
                mbDoReinitializeAll = value;
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Runs the queued follow-up work in a fixed order: full reload, value state, data
        /// reference reload, then the state checks after a field was cleared. Each flag is cleared
        /// before its work runs. Work that sets a later flag again is handled in the same pass; for
        /// example, ReinitializeAll reaches SetValueField, which sets CheckTheValueState, and the
        /// check just below then handles it. Every error is swallowed so a failed step cannot stop
        /// the page.
        /// </summary>
        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();
            try
            {

                if (DoReinitializeAll)
                {
                    // Both flags are cleared so that the full reload does not run a second time
                    // from this pass or from the base class.
                    DoReinitializeAll = false;
                    CallReinitializeAll = false;
                    ReinitializeAll();
                }

                // SetValueField sets this flag, so it runs after every value reload.
                if (CheckTheValueState)
                {
                    // if in subclass and don't have all this overrides
                    // if post process is never set then this is never called
                    CheckTheValueState = false;
                    CheckValueState();
                }

                // Set by UpdateValues after a value was written, so the data reference, type and
                // value fields are reloaded outside that method's initializing state.
                if (ReinitializeDataReferenceFields)
                {
                    try
                    {
                        ReinitializeDataReferenceFields = false;
                        // Inside the initializing state the reload cannot start Validating or
                        // Commit writes.
                        SaveInitializingState(true);
                        ReinitializeDataReference();
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        RestoreInitializingState();
                    }
                }
                // Every Clear* method and FillInFields set FieldCleared, so after a load or reload
                // all controls get their read-only and enabled states again from the Check*State
                // methods below.
                if (FieldCleared)
                {
                    FieldCleared = false;
                    try
                    {

                        // The checks run in this order, with value types just before the value,
                        // because CheckValueState reads the selected type.
                        SaveInitializingState(true);
                        CheckNamesState();
                        CheckDescriptionsState();
                        CheckPropertiesState();
                        CheckSettingsState();
                        CheckUOMState();
                        CheckDataReferenceState();
                        CheckValueTypesState();
                        CheckValueState();
                        CheckCategoriesState();
                        CheckReadOnlyState();
                        CheckTraitsLinksState();
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        RestoreInitializingState();
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// True when the single template, or any template in the list, has a trait whose type is
        /// inherited; CheckValueTypesState then locks the type combo.
        /// </summary>
        private bool AttributesHasAttributeThatIsTypeInherited()
        {
            if (AttributeTemplate != null && AttributeTemplate.Trait != null &&
                AttributeTemplate.Trait.IsTypeInherited)
            {
                return true;
            }

            if (AttributeTemplates != null)
            {
                foreach (AFAttributeTemplate template in AttributeTemplates)
                {
                    if (template.Trait != null &&
                        template.Trait.IsTypeInherited)
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// True when the single template, or any template in the list, has a trait whose unit is
        /// inherited; the unit combo is then locked in CheckUOMState and FillUOMCombo.
        /// </summary>
        private bool AttributesHasAttributeThatIsUOMInherited()
        {
            if (AttributeTemplate != null &&
                AttributeTemplate.Trait != null &&
                AttributeTemplate.Trait.IsUOMInherited)
            {
                return true;
            }

            if (AttributeTemplates != null)
            {
                foreach (AFAttributeTemplate template in AttributeTemplates)
                {
                    if (template.Trait != null &&
                        template.Trait.IsUOMInherited)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Enables the Limits and Predictions links only for a single template on a server that
        /// supports traits. Predictions also needs a trait that allows child attributes, or no
        /// trait; Limits also needs a numeric value type. For example, with two templates selected
        /// both links are disabled; one string template with no trait disables only Limits.
        /// </summary>
        private void CheckTraitsLinksState()
        {
            AFAttributeTemplate attrTemplate = AttributeTemplate;
            if (attrTemplate == null)
            {
                // With only a list, its first entry is used, as long as the list is not empty.
                if (AttributeTemplates != null && AttributeTemplates.Length > 0)
                {
                    attrTemplate = AttributeTemplates[0] as AFAttributeTemplate;
                }
                else
                {
                    return;
                }
            }

            // Whether the server supports traits is asked once and cached through AFOperations;
            // later calls read the cached ServerSupportsTraits.
            if (!AFOperations.ServerSupportsTraitsSet)
            {
                // The integer feature constant from AFHelper is cast to PISystemFeatures for
                // Supports.
                AFOperations.ServerSupportsTraits = attrTemplate.PISystem.Supports((OSIsoft.AF.PISystemFeatures)AFHelper.AF_200_ATTRIBUTE_TRAITS_FEATURE);
            }
            // The links are disabled when traits are unsupported, nothing is loaded, or the list
            // does not hold exactly one template; a single AttributeTemplate leaves
            // AttributeTemplates null and passes this test.
            bool linksDisabled = (!AFOperations.ServerSupportsTraits || (AttributeTemplates == null && AttributeTemplate == null) ||
                (AttributeTemplates != null && (AttributeTemplates.Length != 1)));
            bool btnLimitDisabled = linksDisabled;
            bool btnForecastDisable = linksDisabled;
            if (!linksDisabled)
            {
                // A trait that does not allow child attributes blocks both links; Limits also
                // needs a numeric type, while Predictions accepts any type.
                btnLimitDisabled = (attrTemplate.Trait != null && !attrTemplate.Trait.AllowChildAttributes) || !AFHelper.IsNumeric(attrTemplate.Type);
                btnForecastDisable = (attrTemplate.Trait != null && !attrTemplate.Trait.AllowChildAttributes);
            }
            btnLimits.Enabled = !btnLimitDisabled;
            btnPredictions.Enabled = !btnForecastDisable;
        }


        /// <summary>
        /// Makes the properties menu follow the page's read-only state. Display digits are
        /// read-only when the page is read-only, nothing is loaded, the server is below the minimum
        /// version checked here, or the template's trait does not allow display digits.
        /// </summary>
        private void CheckReadOnlyState()
        {
            cmbProperties.ReadOnly = ReadOnlyState;
            AFAttributeTemplate template = GetAttributeTemplate();
            // Display digit settings should not be editable in read-only mode.
            valueDisplayDigits.ReadOnly = ReadOnlyState || template == null ||
                !AFHelper.PISystemVersionIsMinimum(template.PISystem, new Version(2, 10, 0)) ||
                (template.Trait != null && !template.Trait.AllowDisplayDigits); 
        }

        /// <summary>
        /// Removes the data reference from the templates by choosing no plug-in; nothing happens
        /// when no plug-in is selected. SetDataReference(null) finds no plug-in, clears the combo
        /// and writes null through a forced UpdateDataReference.
        /// </summary>
        protected void ResetDataReference()
        {
            try
            {
                AFPlugIn plugIn = GetCurrentDataReference();
                if (plugIn != null)  // only do if not already set to null!
                {
                    SetDataReference(null);
                }
            }
            catch (System.Exception ex)
            {
                // Failures go to the retry-or-cancel prompt on the settings box, with no template
                // name in the caption.
                DisplayRetryCancel(txtSettings, null, ex);
            }
        }

        // cancel ok- reverts to current value in textBox
        private void txtSettings_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Leaves the field alone unless the user is editing it. Blank or whitespace-only text
            // removes the data reference; any other text is written by UpdateSettings, and a
            // failure cancels validation so focus stays on the box.
            if (!txtSettings.Editing)
            {
                return;
            }

            if (!ImmediateUpdate(e))
            {
                return;
            }

            if (string.IsNullOrEmpty(txtSettings.Text.Trim()))
            {
                ResetDataReference();
            }
            else
            {
                if (!UpdateSettings())
                {
                    e.Cancel = true;
                }
            }
        }

        // cancel ok - reverts to current value in textBox
        private void txtSettings_Commit(object sender, CommitEventArgs e)
        {
            // Same as txtSettings_Validating, but reports the result through CommitSuccessful; the
            // blank-text path leaves CommitSuccessful unchanged.
            if (!txtSettings.Editing)
            {
                return;
            }

            if (!ImmediateUpdate(e))
            {
                return;
            }

            if (string.IsNullOrEmpty(txtSettings.Text.Trim()))
            {
                ResetDataReference();
            }
            else
            {
                e.CommitSuccessful = UpdateSettings();
            }
        }

        // cancel ok - background field is set to default will be set on display change
        private void valueDescription_Validating(object sender, CancelEventArgs e)
        {
            // Writes the edited description to every selected template and keeps focus on the
            // field if UpdateDescriptions fails.
            if (!valueDescription.Editing)
            {
                return;
            }

            if (!ImmediateUpdate(e))
            {
                return;
            }

            if (!UpdateDescriptions(true))
            {
                e.Cancel = true;
            }
        }

        // cancel ok - same as above
        private void valueDescription_Commit(object sender, CommitEventArgs e)
        {
            // Commit path for the description; the result of UpdateDescriptions becomes
            // CommitSuccessful.
            if (!valueDescription.Editing)
            {
                return;
            }

            if (!ImmediateUpdate(e))
            {
                return;
            }

            e.CommitSuccessful = UpdateDescriptions(true);
        }

        // cancel ok - same as above
        private void valueName_Validating(object sender, CancelEventArgs e)
        {
            // Renames the single template; a failed rename cancels validation so focus stays on
            // the name.
            if (!valueName.Editing)
            {
                return;
            }

            if (!ImmediateUpdate(e))
            {
                return;
            }

            if (!UpdateName(true))
            {
                e.Cancel = true;
            }
        }

        // cancel ok - same as above
        private void valueName_Commit(object sender, CommitEventArgs e)
        {
            // Commit path for the name, returning UpdateName's result as CommitSuccessful.
            if (!valueName.Editing)
            {
                return;
            }

            if (!ImmediateUpdate(e))
            {
                return;
            }

            e.CommitSuccessful = UpdateName(true);
        }

        // cancel ok - same as above
        private void valueValue_Validating(object sender, CancelEventArgs e)
        {
            // Writes the cell's value to all selected templates and keeps focus on the cell if
            // UpdateValues fails.
            if (!valueValue.Editing)
            {
                return;
            }
            if (!ImmediateUpdate(e))
            {
                return;
            }
            if (!UpdateValues())
            {
                e.Cancel = true;
            }
        }

        // cancel ok - same as above
        private void valueValue_Commit(object sender, CommitEventArgs e)
        {
            // Commit path for the value; CommitSuccessful takes UpdateValues' result.
            if (!valueValue.Editing)
            {
                return;
            }
            if (!ImmediateUpdate(e))
            {
                return;
            }
            e.CommitSuccessful = UpdateValues();
        }

        /// <summary>
        /// A data table edited inside the cell is written at once; the result is not returned to
        /// the cell.
        /// </summary>
        private void valueValue_DataTableUpdated(object sender, EventArgs e)
        {
            UpdateValues();
        }

        /// <summary>
        /// A file changed inside the cell is written at once, the same way as a data table.
        /// </summary>
        private void valueValue_AFFileUpdated(object sender, EventArgs e)
        {
            UpdateValues();
        }

        /// <summary>
        /// Only a failed update changes CommitSuccessful, to false; success leaves the control's
        /// default.
        /// </summary>
        private void valueDisplayDigits_Commit(object sender, CommitEventArgs e)
        {
            if (!valueDisplayDigits.Editing)
            {
                return;
            }

            if (!ImmediateUpdate(e))
            {
                return;
            }

            if (!UpdateDisplayDigits(true))
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// Cancels validation when the display digits could not be written, keeping focus on the
        /// field.
        /// </summary>
        private void valueDisplayDigits_Validating(object sender, CancelEventArgs e)
        {
            if (!valueDisplayDigits.Editing)
            {
                return;
            }

            if (!ImmediateUpdate(e))
            {
                return;
            }

            if (!UpdateDisplayDigits(true))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Always true, and the setter ignores what is assigned, so every edit on this page is
        /// written to the templates as soon as it is validated or committed.
        /// </summary>
        protected override bool UpdateImmediately
        {
            get
            {
                return true;
            }
            set
            {
                // do nothing - always updates
            }
        }

        /// <summary>
        /// The page itself never holds unsaved edits, because each edit has already been written to
        /// the templates.
        /// </summary>
        protected override bool PageDirtyFlag
        {
            get
            {
                // always return false as object will be updated immediately
                return false;
            }
            set
            {
                // ignore assignment
            }
        }

        /// <summary>
        /// Always true, so the checks for it in this page's Commit handlers never return early.
        /// </summary>
        protected override bool ImmediateUpdate(CommitEventArgs e)
        {
            // We always update immediately on this page, so just return (true).
            return true;
        }

        /// <summary>
        /// Always true for the Validating path as well.
        /// </summary>
        protected override bool ImmediateUpdate(CancelEventArgs e)
        {
            // We always update immediately on this page, so just return (true).
            return true;
        }

        /// <summary>
        /// While the form is loading, settings text set by the page itself must not be written
        /// back, so the method reports success and writes nothing.
        /// </summary>
        protected bool UpdateSettings()
        {
            if (Initializing)
            {
                // Not necessary to update while the form is initializing
                return true;
            }
            return ForceSettingsUpdate();
        }

        /// <summary>
        /// Writes the settings text as ConfigString to every selected template whose plug-in is the
        /// one selected in the combo; templates with another plug-in are skipped and still count as
        /// success. On success the box leaves edit mode and the data reference fields reload from
        /// the templates; on failure the typed text stays for correction. Unlike UpdateSettings it
        /// runs even while Initializing, which btnSettings_Click needs.
        /// </summary>
        protected bool ForceSettingsUpdate()
        {
            bool bResult = false;
            string strName = null;
            bool bTextBoxInit = true;
            try
            {
                CommittingChanges = true;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                SaveInitializingState(true);
                // Scroll bars follow the current text length, before the text may change.
                SetScrollBars();
                AFPlugIn plugIn = GetCurrentDataReference();
                if (plugIn != null)
                {
                    string lSettings = txtSettings.Text;
                    if (mAFObject != null)
                    {
                        AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                        if (template != null && template.DataReferencePlugIn == plugIn)
                        {
                            strName = template.Name;
                            // Text equal to the current ConfigString, or to the plug-in's own
                            // string form, is not written, so a redisplayed string does not count
                            // as a change.
                            if (lSettings != template.ConfigString && lSettings != plugIn.ToString())
                            {
                                template.ConfigString = lSettings;
                            }
                        }
                        // A template whose plug-in differs from the selection is not written to,
                        // and the method still reports success.
                        bResult = true;
                    }
                    else if (mObjects != null)
                    {
                        bResult = true;
                        bool bErrorShown = false;
                        for (int i = 0; i < mObjects.Length; i++)
                        {
                            try
                            {
                                AFAttributeTemplate template = mObjects[i] as AFAttributeTemplate;
                                if (template != null && template.DataReferencePlugIn == plugIn)
                                {
                                    strName = template.Name;
                                    if (lSettings != template.ConfigString && lSettings != plugIn.ToString())
                                    {
                                        template.ConfigString = lSettings;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // The first error asks whether to continue. Once bErrorShown is
                                // true the condition short-circuits, so later failures are skipped
                                // without a prompt and the loop goes on. Only a "stop" answer ends
                                // the loop with failure.
                                if (!bErrorShown && !ContinueErrorMessage(Caption, strName, ex, ref bErrorShown))
                                {
                                    bResult = false;
                                    bTextBoxInit = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Outside the per-template loop, an error shows retry-or-cancel and leaves the box
                // in edit mode with the user's text.
                bTextBoxInit = false;
                DisplayRetryCancel(txtSettings, GetCaption(strName), ex);
            }
            finally
            {
                // Leaving edit mode before the reload lets SetSettingsField replace the text,
                // since it does nothing while the box is editing.
                if (bTextBoxInit)
                {
                    txtSettings.SetEditing(false);
                    ReinitializeDataReference();
                }
                RestoreInitializingState();
                this.Cursor = System.Windows.Forms.Cursors.Default;
                CommittingChanges = false;
            }
            return bResult;
        }

        /// <summary>
        /// Renames only the single template in mAFObject; with several templates nothing is written
        /// and the method returns true, and CheckNamesState keeps the name field read-only in that
        /// case. With bDisplayException false the error is rethrown to the caller instead of
        /// prompting.
        /// </summary>
        protected bool UpdateName(bool bDisplayException)
        {
            bool bResult = false;
            string strName = null;
            try
            {
                CommittingChanges = true;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                SaveInitializingState(true);
                if (mAFObject != null)
                {
                    AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                    if (template != null)
                    {
                        strName = template.Name;
                        // A value in the field that is not a string becomes a null name, which the
                        // SDK may reject and send to the catch.
                        template.Name = valueName.EditedObject as string;
                        // The time of the last operation is updated only after a rename that did
                        // not throw.
                        AFOperations.SetLastOperationToNow();
                    }
                }
                bResult = true;
            }
            catch (Exception ex)
            {
                if (bDisplayException)
                {
                    DisplayRetryCancel(valueName, GetCaption(strName), ex);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = System.Windows.Forms.Cursors.Default;
                CommittingChanges = false;
            }
            return bResult;
        }

        /// <summary>
        /// Writes the edited display digits to the single template. Convert.ToInt32 accepts numeric
        /// text such as "3" and gives 0 for null; text that is not a number throws FormatException,
        /// which lands in the general catch. An InvalidOperationException returns false whatever
        /// the user answers; the answer only decides whether the field is reloaded from the
        /// template.
        /// </summary>
        protected bool UpdateDisplayDigits(bool bDisplayException)
        {
            bool bResult = false;
            string strName = null;
            bool bClear = true;
            try
            {
                CommittingChanges = true;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                SaveInitializingState(true);
                if (mAFObject != null)
                {
                    AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                    if (template != null)
                    {
                        strName = template.Name;
                        int value = template.DisplayDigits;
                        // Convert.ToInt32 also accepts boxed numbers, so a numeric EditedObject is
                        // taken directly.
                        template.DisplayDigits = Convert.ToInt32(valueDisplayDigits.EditedObject);
                    }
                }
                bResult = true;
            }
            catch (InvalidOperationException ex)
            {
                bool errorShowing = false;
                if (bDisplayException)
                {
                    // errorShowing starts false in each call, so the continue prompt is always
                    // shown for this exception.
                    if (!errorShowing && !ContinueErrorMessage(Caption, strName, ex, ref errorShowing))
                    {
                        bResult = false;
                        bClear = false;
                    }
                }
                else
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                // Any other failure keeps the typed digits in the field and, when asked, shows
                // retry-or-cancel.
                bClear = false;
                if (bDisplayException)
                {
                    DisplayRetryCancel(valueName, GetCaption(strName), ex);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                if (bClear)
                {
                    // Reloading after success shows the digits as the template stored them.
                    ReinitializeDisplayDigits();
                }
                RestoreInitializingState();
                this.Cursor = System.Windows.Forms.Cursors.Default;
                CommittingChanges = false;
            }
            return bResult;
        }

        /// <summary>
        /// Writes the edited description to the single template, or to each template in the list
        /// with the same continue-or-stop handling as ForceSettingsUpdate. On success the field
        /// reloads so that it shows what the templates hold. With bDisplayException false, errors
        /// are rethrown and not shown.
        /// </summary>
        protected bool UpdateDescriptions(bool bDisplayException)
        {
            bool bResult = false;
            string strName = null;
            bool btxtBoxInit = true;
            try
            {
                CommittingChanges = true;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                SaveInitializingState(true);
                if (mAFObject != null)
                {
                    AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                    if (template != null)
                    {
                        strName = template.Name;
                        // Text that is not a string is written as a null description.
                        template.Description = valueDescription.EditedObject as string;
                    }
                    bResult = true;
                }
                else if (mObjects != null)
                {
                    bResult = true;
                    bool bErrorShown = false;
                    for (int i = 0; i < mObjects.Length; i++)
                    {
                        try
                        {
                            AFAttributeTemplate template = mObjects[i] as AFAttributeTemplate;
                            if (template != null)
                            {
                                strName = template.Name;
                                template.Description = valueDescription.EditedObject as string;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            if (bDisplayException)
                            {
                                // Only the first error prompts; a stop answer leaves the field in
                                // its edited state for correction.
                                if (!bErrorShown && !ContinueErrorMessage(Caption, strName, ex, ref bErrorShown))
                                {
                                    bResult = false;
                                    btxtBoxInit = false;
                                    break;
                                }
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                btxtBoxInit = false;
                if (bDisplayException)
                {
                    DisplayRetryCancel(valueDescription, GetCaption(strName), ex);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                if (btxtBoxInit)
                {
                    ReinitializeDescriptions();
                }
                RestoreInitializingState();
                this.Cursor = System.Windows.Forms.Cursors.Default;
                CommittingChanges = false;
            }
            return bResult;
        }

        /// <summary>
        /// Converts the cell content for each selected template with ChangeToAFValueType and writes
        /// it through SetValue; the single template and list paths differ only in error handling.
        /// On success the data reference fields are not reloaded here:
        /// ReinitializeDataReferenceFields queues that reload for ExecutePostProcessEvent, after
        /// this method has restored the initializing state.
        /// </summary>
        protected bool UpdateValues()
        {
            bool bResult = false;
            string strName = null;
            bool mbReinit = true;
            object inObj = null;
            try
            {
                CommittingChanges = true;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                SaveInitializingState(true);
                IGridControl lGridControl = valueValue as IGridControl;
                if (mAFObject != null)
                {
                    AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                    if (template != null)
                    {
                        // The conversion uses the template, so each template in a list gets a
                        // value converted for its own type.
                        inObj = ChangeToAFValueType(template, lGridControl);
                        strName = template.Name;
                        SetValue(template, inObj);
                    }
                    bResult = true;
                }
                else if (mObjects != null)
                {
                    bResult = true;
                    bool bErrorShown = false;

                    for (int i = 0; i < mObjects.Length; i++)
                    {
                        try
                        {
                            AFAttributeTemplate template = mObjects[i] as AFAttributeTemplate;
                            if (template != null)
                            {
                                strName = template.Name;
                                inObj = ChangeToAFValueType(template, lGridControl);
                                SetValue(template, inObj);
                            }
                        }
                        catch (Exception ex)
                        {
                            // The first error prompts to continue; after a stop answer the cell is
                            // not reloaded and keeps the user's input.
                            if (!bErrorShown && !ContinueErrorMessage(Caption, strName, ex, ref bErrorShown))
                            {
                                bResult = false;
                                mbReinit = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                mbReinit = false;

                // A failure outside the loop keeps the cell's input and offers retry-or-cancel.
                DisplayRetryCancel(valueValue, GetCaption(strName), ex);
            }
            finally
            {
                if (mbReinit)
                {
                    ReinitializeDataReferenceFields = true;
                }
                RestoreInitializingState();
                this.Cursor = System.Windows.Forms.Cursors.Default;
                CommittingChanges = false;
            }
            return bResult;
        }

        /// <summary>
        /// Holds mReinitializeDataReferenceFields; setting it to true queues a post-process pass in
        /// which ExecutePostProcessEvent reloads the data reference, settings, type and value
        /// fields.
        /// </summary>
        protected bool ReinitializeDataReferenceFields
        {
            get
            {
                return mReinitializeDataReferenceFields;
            }
            set
            {
                mReinitializeDataReferenceFields = value;
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Adds and removes categories so that the templates match the edited list; text equal to
        /// the shared categories returns true without doing anything. Deletions are worked out
        /// against the intersection, as the comment below says. For example, with templates {X,Y}
        /// and {Y,Z} the intersection is {Y}; an edit to {W} removes Y from both and adds W to
        /// both, leaving X and Z alone. A cancel in the dialog stops the loop so later templates
        /// are not asked again.
        /// </summary>
        protected bool UpdateCategories(string categoryItems, bool bWarnBeforeAdding)
        {
            bool bResult = true;
            if (categoryItems != afCategories.CategoryItemsIntersection)
            {
                bResult = false;
                string strName = null;
                try
                {
                    CommittingChanges = true;
                    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    SaveInitializingState(true);
                    StringList lCategoriesList = CategoriesListDlg.GetItemsList(categoryItems);
                    // Every category in the edited list is passed for adding; UpdateCategories
                    // receives both the full list and this add list.
                    StringList addItems = lCategoriesList;
                    // Deleted items are worked out against the categories common to all templates,
                    // so only a shared category missing from the edited text is removed.
                    StringList delItems = CategoriesListDlg.DeletedItems(categoryItems, afCategories.CategoryItemsIntersection);
                    // bResult starts false here; only a completed UpdateCategories call or loop
                    // makes it true.
                    if (mAFObject != null)
                    {
                        AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                        if (template != null)
                        {
                            strName = template.Name;
                            bResult = CategoriesListDlg.UpdateCategories(template, lCategoriesList, delItems, addItems, true, bWarnBeforeAdding, false);
                        }
                    }
                    else if (mObjects != null)
                    {
                        bool bErrorShown = false;
                        for (int i = 0; i < mObjects.Length; i++)
                        {
                            try
                            {
                                AFAttributeTemplate template = mObjects[i] as AFAttributeTemplate;
                                if (template != null)
                                {
                                    strName = template.Name;
                                    bResult = CategoriesListDlg.UpdateCategories(template, lCategoriesList, delItems, addItems, true, bWarnBeforeAdding, false);
                                    if (!bResult)
                                    {
                                        //The user cancelled the update via the dialog box
                                        //Don't pester them again for other templates.
                                        break;
                                    }
                                }
                            }
                            catch (System.Exception ex)
                            {
                                if (!bErrorShown && !ContinueErrorMessage(Caption, strName, ex, ref bErrorShown))
                                {
                                    bResult = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An outer failure leaves bResult false, so the field keeps the user's edit
                    // and is not reloaded.
                    DisplayRetryCancel(afCategories, GetCaption(strName), ex);
                }
                finally
                {
                    if (bResult)
                    {
                        // Reloading after success shows the new union and intersection of the
                        // templates' categories.
                        ReinitializeCategories();
                    }
                    RestoreInitializingState();
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                    CommittingChanges = false;
                }
            }
            return bResult;
        }

        // cancel ok - same as above
        private void afCategories_Validating(object sender, CancelEventArgs e)
        {
            // add categories
            if (!afCategories.Editing)
            {
                // Nothing is written unless the categories control is in edit mode; the dialog
                // button path reloads through its own Pressed handler instead.
                return;
            }

            if (!ImmediateUpdate(e))
            {
                return;
            }

            // bWarnBeforeAddingCategories
            if (!UpdateCategories(afCategories.EditedObjectString, true))
            {
                e.Cancel = true;
            }
        }

        // cancel ok - same as above
        private void afCategories_Commit(object sender, CommitEventArgs e)
        {
            // add categories
            if (!afCategories.Editing)
            {
                // Commit path for categories, with the warning before adding turned on and the
                // result returned as CommitSuccessful.
                return;
            }

            if (!ImmediateUpdate(e))
            {
                return;
            }

            // bWarnBeforeAddingCategories
            e.CommitSuccessful = UpdateCategories(afCategories.EditedObjectString, true);
        }

        /// <summary>
        /// Returns the ToString of the single object, or of every object in the list joined with ",
        /// "; for example three templates give "A, B, C", and an empty list gives an empty string.
        /// </summary>
        protected string GetNames()  // of all the attributes
        {
            string strNames = string.Empty;
            if (mAFObject != null)
            {
                strNames = mAFObject.ToString();
            }
            else if (mObjects != null)
            {
                StringBuilder strBuilder = new StringBuilder();
                for (int i = 0; i < mObjects.Length; i++)
                {
                    if (strBuilder.Length > 0)
                    {
                        strBuilder.AppendFormat(", {0}", mObjects[i].ToString());
                    }
                    else
                    {
                        strBuilder.AppendFormat("{0}", mObjects[i].ToString());
                    }
                }
                strNames = strBuilder.ToString();
            }
            return strNames;
        }

        /// <summary>
        /// Returns the attribute categories of the first selected template's database, or null when
        /// nothing is loaded.
        /// </summary>
        protected AFCategories GetDatabaseCategories()
        {
            AFCategories database = null;
            AFAttributeTemplate template = GetAttributeTemplate();
            if (template != null)
            {
                database = template.Database.AttributeCategories;
            }
            return database;
        }

        /// <summary>
        /// The getter reads the box's current state; the setter makes the box read-only when the
        /// page is read-only or value is true. An editable box can still be made read-only by the
        /// selected plug-in. The button is enabled only when both are false; the plug-in does not
        /// affect it.
        /// </summary>
        protected bool SettingsReadOnly
        {
            get
            {
                return txtSettings.ReadOnly;
            }
            set
            {
                txtSettings.ReadOnly = (ReadOnlyState || value);
                if (!txtSettings.ReadOnly)
                {
                    SetSettingReadOnlyBasedOnActiveDR();
                }
                btnSettings.Enabled = !ReadOnlyState && !value;
            }
        }

        /// <summary>
        /// Returns the single template, else the first entry of the list, else null; callers use it
        /// wherever one template stands for the whole selection.
        /// </summary>
        protected AFAttributeTemplate GetAttributeTemplate()
        {
            AFAttributeTemplate template = null;
            if (mAFObject != null)
            {
                template = mAFObject as AFAttributeTemplate;
            }
            else if (mObjects != null && mObjects.Length > 0)
            {
                template = mObjects[0] as AFAttributeTemplate;
            }
            return template;
        }

        /// <summary>
        /// Handles a click on any properties menu item with a Tag; submenu headers have no Tag and
        /// are skipped. reinitProperties prevents nested handling while the write and menu update
        /// run. Because updates are always immediate, the clicked property is written to the
        /// templates at once, and the configuration item warning is checked again.
        /// </summary>
        private void CmbProperties_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Tag != null)
            {
                if (!reinitProperties)
                {
                    if (WriteChangesImmediately || UpdateImmediately)
                    {
                        // The flag is set before the write and cleared after, so a click raised by
                        // the menu rebuild inside UpdateAttributeProperties does not write again.
                        reinitProperties = true;
                        UpdateAttributeProperties(true, e);
                        UpdatecmbCheckedListProperties(e);
                        reinitProperties = false;
                    }
                    CheckWarningProvider();
                }
                // Marks the clicked item as the menu's current selection even when nothing was
                // written.
                cmbProperties.SetSelected(e);
            }
        }

        /// <summary>
        /// Lets the properties menu update its trait items for the template's new trait after a
        /// click. Nothing happens when the clicked item is already in the Checked state at this
        /// point, or when its tag is not a trait. The single template is used, else the first entry
        /// of the list.
        /// </summary>
        private void UpdatecmbCheckedListProperties(ToolStripItemClickedEventArgs e)
        {
            ToolStripMenuItem clickedItem = e.ClickedItem as ToolStripMenuItem;
            
            if (clickedItem.CheckState == CheckState.Checked)
            {
                return;
            }
            // quick exit if this isn't a trait item
            if (((AFHelper.AFAttributePropertyValues)clickedItem.Tag).GetTrait() == null)
            {
                // Items for plain properties such as Hidden or Indexed have no trait, so the trait
                // items need no update.
                return;
            }

            // Get the AFAttributeTemplate 
            AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
            // An invalid or missing single template falls back to the first entry of the list.
            if (!AFValid(template))
            {
                if (mObjects.Length > 0)
                {
                    template = mObjects[0] as AFAttributeTemplate;
                }
            }
            if (!AFValid(template))
            {
                return;
            }

            cmbProperties.UpdateItems(template.Trait, clickedItem);
        }

        // Compute if the configuration item box is checked.
        private bool IsConfigurationItemChecked()
        {
            // True only when the selected templates are all configuration items. A single template
            // answers for itself; for a list, any template that is not a configuration item gives
            // false, so [true, false] gives false. An empty list gives true.
            if (mAFObject == null && mObjects == null)
            {
                return false;
            }

            AFAttributeTemplate aAttrib = mAFObject as AFAttributeTemplate;
            if (aAttrib != null)
            {
                return aAttrib.IsConfigurationItem;
            }

            for (int i = 0; i < mObjects.Length; i++)
            {
                AFAttributeTemplate aAttribTest = mObjects[i] as AFAttributeTemplate;
                if (!aAttribTest.IsConfigurationItem)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the properties menu's check states to the templates. With a clicked item only
        /// that property is written; without one, every menu item is written. A trait change on the
        /// single template also refreshes the unit, the allowed value types, the selected type and
        /// the value, because traits limit them. With a list, only the unit is refreshed for a
        /// clicked trait. Writes are skipped while Initializing unless the page is saving.
        /// </summary>
        protected void UpdateAttributeProperties(bool bDisplayException, ToolStripItemClickedEventArgs e = null)
        {
            if (Initializing && !SavingChanges)
            {
                return;
            }
            string strName = null;
            bool bComboBoxInit = true;

            // A call without click arguments, e is null, takes the write-everything path.
            ToolStripMenuItem clickedItem = e?.ClickedItem as ToolStripMenuItem;

            try
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                SaveInitializingState(true);

                // Update Single selected attribute
                if (mAFObject != null)
                {
                    // The single template path writes straight through SetPropertyValue, which
                    // reverses the bool it is given.
                    AFAttributeTemplate template = mAFObject as AFAttributeTemplate;

                    if (template != null)
                    {
                        strName = template.Name;
                        // A clicked trait can change which value types are allowed, for example
                        // enumeration sets only for Reason or HealthStatus, so the type and value
                        // fields are rebuilt after the write.
                        if (clickedItem != null) // only update one item
                        {
                            AFHelper.AFAttributePropertyValues aafPropValue = (AFAttributePropertyValues)clickedItem.Tag;

                            SetPropertyValue(template, aafPropValue, clickedItem.Checked);
                            if (aafPropValue.GetTrait() != null)
                            {
                                SetUOMField(template);
                                SetValidValueTypes(template);
                                SetValueTypeField(template);
                                SetValueField(template);
                            }
                        }
                        else // update all items in case attribute changed (switch from single trait to multi trait - any changes made to the others don't update
                        {
                            // Each top-level menu item is written in turn; items that are not
                            // ToolStripMenuItem, such as separators, are skipped.
                            foreach (var item in cmbProperties.Items)
                            {
                                ToolStripMenuItem combItem = item as ToolStripMenuItem;
                                if (combItem != null)
                                {
                                    AFHelper.AFAttributePropertyValues aafPropValue = (AFAttributePropertyValues)combItem.Tag;
                                    bool IsChecked = combItem.Checked;
                                    SetPropertyValue(template, aafPropValue, IsChecked);
                                    if (aafPropValue.GetTrait() != null)
                                    {
                                        SetUOMField(template);
                                        SetValidValueTypes(template);
                                        SetValueTypeField(template);
                                        SetValueField(template);
                                    }
                                }
                            }
                        }
                    }
                }

                // Update multiple selected attributes.
                else if (mObjects != null)
                {
                    // For a list without a clicked item, each property's state is read once from
                    // the menu and then applied to every template; a null flag means the menu had
                    // no item for that property.
                    bool bErrorShown = false;
                    bool? mHidden = null;
                    bool? mConfigurationItem = null;
                    bool? mExcluded = null;
                    bool? mIndexed = null;
                    bool? mCaseType = null;

                    // Only the first-level items Hidden, ConfigurationItem, Excluded, Index and
                    // Forecast are read here; other menu items are not applied to the list.
                    if (clickedItem == null) // update all items that have been clicked! 
                    {
                        foreach (var item in cmbProperties.Items)
                        {
                            ToolStripMenuItem combItem = item as ToolStripMenuItem;
                            if (combItem != null)
                            {
                                AFHelper.AFAttributePropertyValues aafPropValue = (AFAttributePropertyValues)combItem.Tag;
                                bool IsChecked = combItem.Checked;
                                switch (aafPropValue)
                                {
                                    case AFAttributePropertyValues.Hidden:
                                        mHidden = IsChecked;
                                        break;
                                    case AFAttributePropertyValues.ConfigurationItem:
                                        mConfigurationItem = IsChecked;
                                        break;
                                    case AFAttributePropertyValues.Excluded:
                                        mExcluded = IsChecked;
                                        break;
                                    case AFAttributePropertyValues.Index:
                                        mIndexed = IsChecked;
                                        break;
                                    case AFAttributePropertyValues.Forecast:
                                        mCaseType = IsChecked;
                                        break;
                                }
                            }
                        }
                    }

                    // Templates that are not valid are skipped; errors prompt once, as in the
                    // other list updates.
                    for (int i = 0; i < mObjects.Length; i++)
                    {
                        try
                        {
                            AFAttributeTemplate template = mObjects[i] as AFAttributeTemplate;
                            if (AFValid(template))
                            {
                                if (clickedItem != null) // only update one item
                                {
                                    AFHelper.AFAttributePropertyValues aafPropValue = (AFAttributePropertyValues)clickedItem.Tag;
                                    SetPropertyValue(template, aafPropValue, clickedItem.Checked);
                                    if (aafPropValue.GetTrait() != null)
                                    {
                                        SetUOMField(template);
                                    }
                                }
                                else // update all items in case attribute changed(switch from single trait to multi trait - any changes made to the others don't update
                                {
                                    strName = template.Name;
                                    // The nullable flags are written straight to each template
                                    // without the inversion that SetPropertyValue applies.
                                    if (mHidden != null) template.IsHidden = (bool)mHidden;
                                    if (mConfigurationItem != null) template.IsConfigurationItem = (bool)mConfigurationItem;
                                    if (mExcluded != null) template.IsExcluded = (bool)mExcluded;
                                    if (mIndexed != null) template.IsIndexed = (bool)mIndexed;
                                    // The Forecast trait is set whenever the menu has a Forecast
                                    // item, whatever its check state.
                                    if (mCaseType != null) template.Trait = AFAttributeTrait.Forecast;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (bDisplayException)
                            {
                                if (!bErrorShown && !ContinueErrorMessage(Caption, strName, ex, ref bErrorShown))
                                {
                                    bComboBoxInit = false;
                                    break;
                                }
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bComboBoxInit = false;
                if (bDisplayException)
                {
                    DisplayRetryCancel(cmbProperties, GetCaption(strName), ex);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // After a failure the menu is rebuilt from the templates, so it shows the stored
                // flags and not the rejected clicks.
                if (!bComboBoxInit)
                {
                    ReinitializeProperties();
                }
                RestoreInitializingState();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Reverses the bool before writing: true writes Unchecked, which clears the property or
        /// the trait, and false writes Checked.
        /// </summary>
        private static void SetPropertyValue(AFAttributeTemplate attributeTemp, AFHelper.AFAttributePropertyValues itemValue, bool IsChecked)
        {
            SetPropertyValue(attributeTemp, itemValue, IsChecked ? CheckState.Unchecked : CheckState.Checked);
        }

        /// <summary>
        /// Maps each menu tag to a template property; the five named flags become true only for
        /// CheckState.Checked, so Indeterminate writes false. Any other tag is a trait: Checked
        /// sets the tag's trait and any other state clears Trait to null.
        /// </summary>
        private static void SetPropertyValue(AFAttributeTemplate attributeTemp, AFHelper.AFAttributePropertyValues itemValue, CheckState checkState)
        {
            switch (itemValue)
            {
                case AFAttributePropertyValues.Hidden:
                    attributeTemp.IsHidden = checkState == CheckState.Checked;
                    break;
                case AFAttributePropertyValues.ConfigurationItem:
                    attributeTemp.IsConfigurationItem = checkState == CheckState.Checked;
                    break;
                case AFAttributePropertyValues.Excluded:
                    attributeTemp.IsExcluded = checkState == CheckState.Checked;
                    break;
                case AFAttributePropertyValues.Index:
                    attributeTemp.IsIndexed = checkState == CheckState.Checked;
                    break;
                case AFAttributePropertyValues.ManualDataEntry:
                    attributeTemp.IsManualDataEntry = checkState == CheckState.Checked;
                    break;
                default:
                    attributeTemp.Trait = ((checkState == CheckState.Checked) ?
                       itemValue.GetTrait() :
                        null);
                    break;
            }
        }

        /// <summary>
        /// Shows a warning on the properties menu when every selected template is a configuration
        /// item and a data reference plug-in is selected; otherwise the warning is removed. An
        /// empty string passed to ErrorProvider.SetError removes the icon. When no valid template
        /// is loaded the warning is removed, and errors leave the icon as it was.
        /// </summary>
        private void CheckWarningProvider()
        {
            if (!IsConfigurationItemChecked())
            {
                warningProvider.SetError(cmbProperties, string.Empty);
                return;
            }

            //  cmbDataReference.SelectedItem attempts to find the backing field. It returns the currently selected item in the UI. 
            // The problem is that the data is set via a binding and the Text property must be set with the binding source (through an OnLostFocus event)
            if ((cmbDataReference.AFSelection as AFPlugIn) == null)
            {
                // With no plug-in there is no data reference to warn about.
                warningProvider.SetError(cmbProperties, string.Empty);
                return;
            }

            try
            {
                AFAttributeTemplate attr = mAFObject as AFAttributeTemplate;
                // With a list, the last valid template is the one tested; only its validity
                // matters for showing the warning.
                if (attr == null && mObjects != null)
                {
                    for (int i = 0; i < mObjects.Length; i++)
                    {
                        AFAttributeTemplate attrTest = mObjects[i] as AFAttributeTemplate;

                        if (AFValid(attrTest))
                        {
                            attr = attrTest;
                        }
                    }
                }

                if (!AFValid(attr))
                {
                    warningProvider.SetError(cmbProperties, string.Empty);
                    return;
                }

                // The message text comes from resources and is attached to the properties menu,
                // not to the data reference combo.
                warningProvider.SetError(cmbProperties, OSIsoft.AF.UI.Properties.Resources.MSG_ConfigurationItemCheckedWithDataReference);
            }
            catch (Exception)
            {
                return;
            }
        }

        // AFPlugIns have a unique name within each database which we use to search for the entry
        // in the data reference combo box.
        protected bool SetDataReference(string plugInName)
        {
            // Looks the name up in the combo with FindStringExact, which ignores case; a null,
            // empty or unknown name gives no plug-in and so removes the data reference.
            // UpdateDataReference(true) writes even while Initializing, which is why callers
            // inside SaveInitializingState(true) can use it. Returns whether a plug-in was found.
            AFPlugIn plugIn = GetPlugIn(plugInName);
            cmbDataReference.AFSelection = plugIn;
            UpdateDataReference(true);
            return plugIn != null;
        }

        /// <summary>
        /// Typing into the settings box while no data reference is selected checks the object out
        /// and, when still no plug-in is selected, selects PI Point. bResult becomes false on that
        /// path so the second check-out below is skipped. Otherwise ImmediateCheckOut is tried on
        /// every text change, and its error, raised when already checked out, is ignored.
        /// </summary>
        private void txtSettings_TextChanged(object sender, EventArgs e)
        {
            // in setup dialog, don't ceheck out set as the user may just be browsing
            // need edit event
            bool bResult = true;
            // Blank text needs no data reference and goes straight to the check-out attempt.
            if (!String.IsNullOrEmpty(txtSettings.Text.Trim()))
            {
                if (GetCurrentDataReference() == null)
                {
                    try
                    {
                        bResult = false;
                        bool bResult2 = false;
                        // bResult2 reports whether the check-out succeeded; the check-out may
                        // itself reload the page and select a plug-in, which is tested next.
                        ImmediatelyCheckedOut(sender, false, out bResult2);
                        if (bResult2)
                        {
                            if (GetCurrentDataReference() != null)
                            {
                                return;
                            }

                            // Attribute Templates expect that at least something is returned from the
                            // GetCurrentDataReference method, otherwise it will render the UI in a way
                            // uninitialized state
                            SetDataReference(kPIPointDataReferenceName);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        DisplayRetryCancel(txtSettings, null, ex);
                    }
                }
            }

            // Reached for blank text or when a plug-in was already selected.
            if (bResult)
            {
                try
                {
                    ImmediateCheckOut(sender);
                }
                catch (System.Exception)
                {
                    // do nothing - already checked out
                }
            }
        }

        /// <summary>
        /// Returns the plug-in's tooltip, or an empty string when there is no data reference or the
        /// plug-in throws while building it.
        /// </summary>
        protected string GetDataReferenceToolTip(AFDataReference dr)
        {
            if (dr != null)
            {
                try
                {
                    return dr.GetToolTip();
                }
                catch
                {
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Opens the data reference configuration dialog for the first selected template. With no
        /// plug-in selected, PI Point is selected first; if the dialog is then cancelled, that
        /// temporary choice is removed again. On OK the new settings string is shown and written
        /// with ForceSettingsUpdate.
        /// </summary>
        private void btnSettings_Click(object sender, EventArgs e)
        {
            if (Initializing)
            {
                return;
            }
            string strName = null;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                AFAttributeTemplate template = GetAttributeTemplate();
                if (template != null)
                {
                    strName = template.Name;

                    bool bDataReferenceSet = false;
                    // bDataReferenceSet records whether this click selected PI Point, so that only
                    // that selection is undone on cancel.
                    if (GetCurrentDataReference() == null)
                    {
                        bDataReferenceSet = SetDataReference(kPIPointDataReferenceName);
                    }

                    AFPlugInEditor plugInEditor = new AFPlugInEditor();
                    // Only DialogResult.OK changes the settings; the dialog edits the first
                    // template's data reference directly.
                    if (plugInEditor != null && plugInEditor.AttributeTemplateDataReferenceShowDialog(template, false) == DialogResult.OK)
                    {
                        // ForceSettingsUpdate is needed because the page is inside
                        // SaveInitializingState(true), where UpdateSettings would return without
                        // writing.
                        SetSettingsField(template.DataReference.ToString(), GetDataReferenceToolTip(template.DataReference), false);
                        // apply the changes
                        ForceSettingsUpdate();  // need to force the update!
                    }
                    else if (bDataReferenceSet)
                    {
                        // Removes the temporary PI Point selection, and with it the template's
                        // data reference, when the dialog was not accepted.
                        SetDataReference(null);
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayRetryCancel(btnSettings, GetCaption(strName), ex);
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Uses the same scroll-bar rule for the settings box as the attributes page.
        /// </summary>
        protected void SetScrollBars()
        {
            AFAttributesPage.SetScrollBars(txtSettings);
        }

        /// <summary>
        /// Writes the unit typed or selected in the combo to every selected template whose
        /// DefaultUOM differs. Text that TextIsValidUOM cannot turn into a unit throws a formatted
        /// error, which the catch shows with retry-or-cancel while the combo keeps its text.
        /// Returns true without writing while Initializing.
        /// </summary>
        protected bool UpdateUOM()
        {
            if (Initializing)
            {
                return true;
            }
            string strName = null;
            bool bComboBoxInit = true;

            bool bResult = false;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                // need to check to see if a valid uom is in the combo box
                // if not, then an exception is thrown !

                UOM newUOM = null;
                // newUOM receives the unit that matches the combo text.
                if (!cmbUOM.TextIsValidUOM(out newUOM))
                {
                    // then raise an missing uom exception
                    throw new Exception(String.Format(OSIsoft.AF.UI.Properties.Resources.ERR_InvalidUOM, cmbUOM.Text));
                }

                if (mAFObject != null)
                {
                    AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                    // Templates already on the new unit are not written to, so re-selecting the
                    // same unit changes nothing.
                    if (template != null && template.DefaultUOM != newUOM)
                    {
                        strName = template.Name;
                        template.DefaultUOM = newUOM;
                    }
                    bResult = true;
                }
                else if (mObjects != null)
                {
                    bResult = true;
                    bool bErrorShown = false;
                    for (int i = 0; i < mObjects.Length; i++)
                    {
                        try
                        {
                            AFAttributeTemplate template = mObjects[i] as AFAttributeTemplate;
                            if (template != null && template.DefaultUOM != newUOM)
                            {
                                strName = template.Name;
                                template.DefaultUOM = newUOM;
                            }
                        }
                        catch (Exception ex)
                        {
                            if (!bErrorShown && !ContinueErrorMessage(Caption, strName, ex, ref bErrorShown))
                            {
                                bResult = false;
                                bComboBoxInit = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bComboBoxInit = false;
                DisplayRetryCancel(cmbUOM, GetCaption(strName), ex);
            }
            finally
            {
                if (bComboBoxInit)
                {
                    // The reload after success also refreshes the value type and value, which can
                    // depend on the unit.
                    ReinitializeUOM();
                }
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
            return bResult;
        }


        // Get the Database for the attribute templates
        protected AFDatabase GetDatabase()
        {
            // Returns the database of the first selected template, or null when nothing is loaded.
            AFDatabase database = null;
            AFAttributeTemplate template = GetAttributeTemplate();
            if (template != null)
            {
                database = template.Database;
            }
            return database;
        }

        // cancel ok - same as above
        private void cmbUOM_Commit(object sender, CommitEventArgs e)
        {
            // Commit path for the unit; CommitSuccessful is UpdateUOM's result.
            if (!cmbUOM.Editing)
            {
                return;
            }

            if (!ImmediateUpdate(e))
            {
                return;
            }

            e.CommitSuccessful = UpdateUOM();
        }

        // cancel ok - same as above
        private void cmbUOM_Validating(object sender, CancelEventArgs e)
        {
            // Cancels validation, keeping focus on the combo, when UpdateUOM fails.
            if (!cmbUOM.Editing)
            {
                return;
            }

            if (!ImmediateUpdate(e))
            {
                return;
            }

            e.Cancel = !UpdateUOM();
        }

        /// <summary>
        /// Non-forced form used by the combo handlers; it writes nothing while Initializing.
        /// </summary>
        protected bool UpdateDataReference()
        {
            return UpdateDataReference(false);
        }

        /// <summary>
        /// Writes the selected plug-in, or none, to every selected template whose plug-in differs.
        /// The settings box becomes read-only when no plug-in is selected. On success all data
        /// reference fields are reloaded; the configuration warning is checked again even after a
        /// failure. force lets callers write while Initializing.
        /// </summary>
        protected bool UpdateDataReference(bool force)
        {
            if (!force && Initializing)
            {
                return true;
            }
            string strName = null;
            bool bComboBoxInit = true;

            bool bResult = false;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                // if plugInName is null then this is the none entry which should be setting the attribute value to nothing
                AFPlugIn plugIn = GetCurrentDataReference();
                // Going through the SettingsReadOnly setter also updates the settings button and
                // applies the plug-in's non-editable rule.
                SettingsReadOnly = ReadOnlyState || (plugIn == null);

                if (mAFObject != null)
                {
                    AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                    if (template != null && template.DataReferencePlugIn != plugIn)
                    {
                        strName = template.Name;
                        template.DataReferencePlugIn = plugIn;
                    }
                    bResult = true;
                }
                else if (mObjects != null)
                {
                    bResult = true;
                    bool bErrorShown = false;
                    for (int i = 0; i < mObjects.Length; i++)
                    {
                        try
                        {
                            AFAttributeTemplate template = mObjects[i] as AFAttributeTemplate;
                            if (template != null && template.DataReferencePlugIn != plugIn)
                            {
                                strName = template.Name;
                                template.DataReferencePlugIn = plugIn;
                            }
                        }
                        catch (Exception ex)
                        {
                            if (!bErrorShown && !ContinueErrorMessage(Caption, strName, ex, ref bErrorShown))
                            {
                                bResult = false;
                                bComboBoxInit = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bComboBoxInit = false;
                DisplayRetryCancel(cmbDataReference, GetCaption(strName), ex);
            }
            finally
            {
                if (bComboBoxInit)
                {
                    ReinitializeDataReference();
                }
                RestoreInitializingState();

                // Runs in the finally block so the warning follows the combo even when the write
                // failed.
                CheckWarningProvider();
                this.Cursor = Cursors.Default;
            }
            return bResult;
        }

        // cancel ok - same as above
        private void cmbDataReference_Commit(object sender, CommitEventArgs e)
        {
            // Commit path for the data reference combo, without forcing.
            if (!cmbDataReference.Editing)
            {
                return;
            }

            if (!ImmediateUpdate(e))
            {
                return;
            }

            e.CommitSuccessful = UpdateDataReference();
        }

        // cancel ok - same as above
        private void cmbDataReference_Validating(object sender, CancelEventArgs e)
        {
            // Cancels validation when the plug-in could not be written, keeping focus on the
            // combo.
            if (!cmbDataReference.Editing)
            {
                return;
            }

            if (!ImmediateUpdate(e))
            {
                return;
            }

            e.Cancel = !UpdateDataReference();
        }

        /// <summary>
        /// Tells UpdateValueType whether to stamp today's date after a type change. It must be
        /// called before the type changes, because it compares with the old type and reads the old
        /// value. It returns true only for a valid template with no data reference that is moving
        /// to a different date type, and only if the type is an array or the current value is not a
        /// string that DateTime.TryParse accepts. For example, a value of 42 or null gives true,
        /// and a parseable date string gives false.
        /// </summary>
        internal static bool ConvertToDefaultTime(AFAttributeTemplate template, AFType newType)
        {
            if (!AFValid(template))
            {
                return false;
            }
            if (!newType.IsDate)
            {
                return false;
            }
            if (template.DataReference != null)
            {
                return false;
            }
            if (template.Type == newType.VarType)
            {
                return false;
            }
            // Array date types always get the default.
            if (newType.IsArray)
            {
                return true;
            }

            // A null argument to GetValue reads the value in the template's own unit.
            object currentValue = template.GetValue(null);
            DateTime dt;
            if (currentValue != null && currentValue is string && DateTime.TryParse(currentValue as string, out dt))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Puts today's date into a date-typed template with no data reference when its value is
        /// null or the SDK's minimum date; other values are left alone. For array types the value
        /// is a one-element array holding today's date.
        /// </summary>
        internal static void SetDefaultTime(AFAttributeTemplate template)
        {
            if (!AFValid(template))
            {
                return;
            }
            if (template.DataReference != null)
            {
                return;
            }
            AFType newType = new AFType(template.Type);

            if (!newType.IsDate)
            {
                return;
            }

            object currentValue = template.GetValue(null);
            if (currentValue == null || IsMinimumAFSDKDateTime(currentValue))
            {
                // AFType.GetToday(false) gives the date used as the default time.
                DateTime dt = AFType.GetToday(false);
                object newValue = dt;
                // An array template needs an array value, so the date is wrapped in a
                // single-element DateTime array.
                if (newType.IsArray)
                {
                    newValue = new DateTime[] { dt };
                }

                // bypass the data reference check
                SetTheValue(template, newValue);
            }
        }

        /// <summary>
        /// True for a DateTime or AFTime equal to the SDK's minimum date, and for a one-element
        /// array holding one. Longer arrays and all other values give false; for example [min] is
        /// true and [min, min] is false.
        /// </summary>
        internal static bool IsMinimumAFSDKDateTime(object value)
        {
            if (value == null)
            {
                return false;
            }
            if (value is DateTime)
            {
                return AFType.IsMinimumSDKDateTime((DateTime)value);
            }
            if (value is AFTime)
            {
                return AFType.IsMinimumSDKDateTime((AFTime)value);
            }
            if (value is Array)
            {
                Array arr = value as Array;
                if (arr.Length == 1)
                {
                    // The single element is checked through the same rules, so a one-element array
                    // of AFTime also counts.
                    return IsMinimumAFSDKDateTime(arr.GetValue(0));
                }
            }
            return false;
        }

        /// <summary>
        /// Changes every selected template to the type chosen in the combo; ConvertToDefaultTime is
        /// asked before each change and SetDefaultTime runs after it when needed. The chosen type
        /// is also passed to AFOperations.SetDefaultAttributeType. Errors in a list prompt once, as
        /// in the other updates. On success the data reference fields, which include type and
        /// value, are reloaded.
        /// </summary>
        protected bool UpdateValueType()
        {
            if (Initializing)
            {
                return true;
            }
            string strName = null;
            bool bComboBoxInit = true;

            bool bResult = false;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                AFType type = GetCurrentType();
                if (type != null)
                {
                    if (mAFObject != null)
                    {
                        AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                        if (template != null)
                        {
                            strName = template.Name;
                            // Asked before ChangeAttributeTemplateType because it reads the
                            // template's old type and value.
                            bool isValid = ConvertToDefaultTime(template, type);
                            ChangeAttributeTemplateType(template, type);
                            if (isValid)
                            {
                                 SetDefaultTime(template);
                            }
                        }
                        bResult = true;
                    }
                    else if (mObjects != null)
                    {
                        bResult = true;
                        bool bErrorShown = false;
                        for (int i = 0; i < mObjects.Length; i++)
                        {
                            try
                            {
                                AFAttributeTemplate template = mObjects[i] as AFAttributeTemplate;
                                if (template != null)
                                {
                                    strName = template.Name;
                                    bool isValid = ConvertToDefaultTime(template, type);
                                    ChangeAttributeTemplateType(template, type);
                                    if (isValid)
                                    {
                                        SetDefaultTime(template);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                if (!bErrorShown && !ContinueErrorMessage(Caption, strName, ex, ref bErrorShown))
                                {
                                    bResult = false;
                                    bComboBoxInit = false;
                                    break;
                                }
                            }
                        }
                    }
                    // Runs after the loop even when the loop stopped on an error.
                    AFOperations.SetDefaultAttributeType(type);
                }
            }
            catch (Exception ex)
            {
                bComboBoxInit = false;
                DisplayRetryCancel(cmbValueType, GetCaption(strName), ex);
            }
            finally
            {
                if (bComboBoxInit)
                {
                    ReinitializeDataReference();
                }
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
            return bResult;
        }

        // cancel ok - same as above
        private void cmbValueType_Commit(object sender, CommitEventArgs e)
        {
            // Commit path for the type combo.
            if (!cmbValueType.Editing)
            {
                return;
            }

            if (!ImmediateUpdate(e))
            {
                return;
            }

            e.CommitSuccessful = UpdateValueType();
        }

        // cancel ok - same as above
        private void cmbValueType_Validating(object sender, CancelEventArgs e)
        {
            // Cancels validation when the type change failed, keeping focus on the combo.
            if (!cmbValueType.Editing)
            {
                return;
            }

            if (!ImmediateUpdate(e))
            {
                return;
            }

            e.Cancel = !UpdateValueType();
        }

        #region Properties

        /// <summary>
        /// The getter returns mAFObject, which is null when a list of several templates is shown.
        /// The setter accepts a single template, an object array, or an IList; a list is filtered
        /// down to its AFAttributeTemplate entries, and an empty list changes nothing. Any other
        /// value is ignored.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public override object AFObject
        {
            get
            {
                return mAFObject;
            }
            set
            {
                // A single template goes through AttributeTemplate; an array goes to
                // AttributeTemplates unfiltered.
                AFAttributeTemplate template = value as AFAttributeTemplate;
                if (template != null)
                {
                    AttributeTemplate = template;
                }
                else if (value is object[])
                {
                    AttributeTemplates = (value as object[]);
                }
                else if (value is IList)
                {
                    IList objects = value as IList;
                    if (objects.Count > 0)
                    {
                        ArrayList arrayList = new ArrayList();
                        foreach (object obj in objects)
                        {
                            if (obj is AFAttributeTemplate)
                            {
                                arrayList.Add(obj);
                            }
                        }
                        AttributeTemplates = arrayList.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Loads one template. IgnoreBaseUpdateLoad is set while base.AFObject is assigned, and
        /// mObjects is cleared. When the object really changes, ResetValueType is set and the AF
        /// event handlers are removed before reloading. A valid template gets handlers on its UOM
        /// database and its element template, which raise object_Changed. FillInFields runs every
        /// time, even for the same template.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public AFAttributeTemplate AttributeTemplate
        {
            get
            {
                return mAFObject as AFAttributeTemplate;
            }
            set
            {
                mIsValidAFObject = false;
                // Compares with the template currently shown, before base.AFObject replaces it.
                ResetValueType = AttributeTemplate != value;
                IgnoreBaseUpdateLoad = true;
                // IgnoreBaseUpdateLoad is true during this assignment and is cleared only after
                // FillInFields.
                base.AFObject = value;
                mObjects = null;
                if (ResetValueType)
                {
                    // Clear out the events: because we are reloading fields, and there could be a race condition with events being fired
                    RemoveAllAFEvents();
                }
 
                // The categories control is given the new object directly, even when it is null.
                afCategories.AFObject = mAFObject;
                AFAttributeTemplate template = value;
                if (AFValid(template))
                {
                    mIsValidAFObject = true;
                    // The UOM database handler follows changes to units, and the element template
                    // handler routes that template's changes to object_Changed.
                    AddUOMDatabaseEventHandler(template);
                    AddObjectEvent(template.ElementTemplate);
                }
                FillInFields();
                IgnoreBaseUpdateLoad = false;
            }
        }

        /// <summary>
        /// Loads a list of templates after RemoveDuplicates. A list of exactly one also sets
        /// mAFObject, so the single-template paths of the Update* and Reinitialize* methods take
        /// over while mObjects stays set. The fields are refilled only when ObjectsMatch finds a
        /// change against the old selection. Event handlers are added for each valid template, but
        /// the UOM database handler only for index 0; security is checked on the first valid
        /// template's element template.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public object[] AttributeTemplates
        {
            get
            {
                return mObjects;
            }
            set
            {
                mIsValidAFObject = false;
                object lOldObject = mAFObject != null ? mAFObject : mObjects;
                // RemoveDuplicates gives mObjects; a null list leaves mAFObject null.
                mObjects = RemoveDuplicates(value);
                if (mObjects != null && mObjects.Length == 1)
                {
                    mAFObject = mObjects[0] as AFAttributeTemplate;
                }
                else
                {
                    mAFObject = null;
                }
                // The old and new selections are compared as the single object when there is one,
                // else as the list.
                bool bResult = ObjectsMatch(lOldObject, mAFObject != null ? mAFObject : mObjects);
                ResetValueType = !bResult;
                if (ResetValueType)
                {
                    // Clear out the events: because we are reloading fields, and there could be a race condition with events being fired
                    RemoveAllAFEvents();
                }

                if (mAFObject != null)
                {
                    afCategories.AFObject = mAFObject;
                }
                else
                {
                    afCategories.AFObjects = mObjects;
                }

                AFElementTemplate lElementTemplate = null;
                if (mObjects != null)
                {
                    for (int i = 0; i < mObjects.Length; i++)
                    {
                        // mIsValidAFObject becomes true once any template in the list is valid.
                        AFAttributeTemplate template = mObjects.GetValue(i) as AFAttributeTemplate;
                        if (AFValid(template))
                        {
                            mIsValidAFObject = true;
                            if (lElementTemplate == null)
                            {
                                lElementTemplate = template.ElementTemplate;
                            }
                            // Only index 0 gets the UOM database handler, since FillUOMCombo also
                            // works from the first template.
                            if (i == 0)
                            {
                                AddUOMDatabaseEventHandler(template);
                            }
                            AddObjectEvent(template.ElementTemplate);
                        }
                    }
                }
                // Uses the first valid element template, or null when the list had none.
                CheckNeedToClearSecurity(lElementTemplate);
                if (lElementTemplate != null)
                {
                    DoTheSecurityCheck(lElementTemplate);
                }
                // An unchanged selection keeps the current fields and does not repaint.
                if (!bResult)
                {
                    FillInFields();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Sets the properties menu read-only from security and, for more than one template, gives
        /// each menu item a tri-state check: an item stays as the first template set it until
        /// another template disagrees, then it becomes Indeterminate. Trait items not allowed on
        /// root attributes are disabled when any template is at root level. Distinct parents are
        /// collected, with the element template standing in for root; fewer parents than templates
        /// means two templates share one, and traits that do not allow duplicates are disabled. For
        /// example, two root templates and one under attribute P give {E, P}, a count of 2 against
        /// 3.
        /// </summary>
        protected void CheckPropertiesState()
        {
            try
            {
                SaveInitializingState(true);
                // Security, not ReadOnlyState, decides the menu's read-only state here.
                cmbProperties.ReadOnly = AFHelper.IsSecurityReadOnly(AttributeTemplates);
                // when there are multiple templates selected...
                if (!cmbProperties.ReadOnly && AttributeTemplates != null && AttributeTemplates.Length > 1 && cmbProperties.ContextMenuDropDown.Items.Count > 0)
                {
                    // One nullable slot per menu item: null has not been seen, true and false are
                    // the state agreed so far.
                    bool?[] checkAll = new bool?[cmbProperties.Items.Count];
                    List<int> checkAllIndices = new List<int>();
                    List<ToolStripMenuItem> comboBoxItems = new List<ToolStripMenuItem>();
                    List<AFObject> AFObjects = new List<AFObject>();
                    bool AnyHaveNullParent = false;

                    // set up the combobox menus
                    for (int i = 0; i < checkAll.Length; i++)
                    {
                        ToolStripMenuItem combItem = cmbProperties.ContextMenuDropDown.Items[i] as ToolStripMenuItem;
                        if (combItem != null)
                        {
                            comboBoxItems.Add(combItem);
                            checkAllIndices.Add(i);
                        }
                    }

                    // Entries are read as templates directly, so the foreach cast assumes every
                    // entry is an AFAttributeTemplate.
                    foreach (OSIsoft.AF.Asset.AFAttributeTemplate template in AttributeTemplates)
                    {
                        // look at type, looks like if anything in the AFObjects is root, then this attribute will be root. (not when comparing multiple templates selected)
                        if (template.Parent == null)
                        {
                            // A root template counts under its element template when parents are
                            // compared.
                            AnyHaveNullParent = true;
                            if (!AFObjects.Contains(template.ElementTemplate))
                            {
                                AFObjects.Add(template.ElementTemplate);
                            }
                        }
                        else if (!AFObjects.Contains(template.Parent))
                        {
                            AFObjects.Add(template.Parent);
                        }

                        // go through all the attributes and keep track of what has trues, falses, or indeterminates
                        for (int j = 0; j < checkAllIndices.Count; j += 1)
                        {
                            // checkAllIndices holds only items still undecided, so items already
                            // Indeterminate are not read again.
                            int index = checkAllIndices[j];
                            bool propValue = GetPropertyValue(template, (AFHelper.AFAttributePropertyValues)comboBoxItems[index].Tag);
                            // The first template sets the baseline; for example Hidden true, true,
                            // false stays true for two templates and becomes Indeterminate at the
                            // third.
                            if (!checkAll[index].HasValue)
                            {
                                // first time to attribute is up, set the value
                                checkAll[index] = propValue;
                            }
                            else if (checkAll[index].Value)
                            {
                                if (!propValue)
                                {
                                    // A false after an agreed true makes the item Indeterminate
                                    // and drops it from the comparison.
                                    comboBoxItems[index].CheckState = CheckState.Indeterminate;
                                    checkAllIndices.Remove(index);
                                    // Removing the current index shifts the next one into position
                                    // j, so j is stepped back to test it in the next pass.
                                    j--;    // one less index in checkAllIndices
                                }
                            }
                            else
                            {
                                if (propValue)
                                {
                                    comboBoxItems[index].CheckState = CheckState.Indeterminate;
                                    checkAllIndices.Remove(index);
                                    j--;    // one less index in checkAllIndices
                                }
                            }
                        }
                    }

                    // if more than one attribute is selected...
                    if (AttributeTemplates.Length >= 2)
                    {
                        // if there are any attributes that are root attributes
                        if (AnyHaveNullParent)
                        {
                            // disable limits traits
                            DisableTraitsThatArentAllowedOnRoot(comboBoxItems);
                        }

                        // if more than one template does not have the same parent (only need to check for root if previous block goes through)
                        if (AFObjects.Count != AttributeTemplates.Length)
                        {
                            // disable traits that don't allow duplicates
                            DisableTraitsThatDontAllowDuplicates(comboBoxItems);
                        }
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Disables each enabled trait item whose trait reports IsAllowedOnRootAttribute as false;
        /// items without a trait, and items already disabled, are left alone.
        /// </summary>
        private void DisableTraitsThatArentAllowedOnRoot(List<ToolStripMenuItem> propertyComboBoxItems)
        {
            foreach (ToolStripMenuItem item in propertyComboBoxItems)
            {
                if (item.Enabled)
                {
                    OSIsoft.AF.Asset.AFAttributeTrait trait = ((AFAttributePropertyValues)item.Tag).GetTrait();
                    if (trait != null && !trait.IsAllowedOnRootAttribute)
                    {
                        item.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Disables each enabled trait item whose trait does not allow duplicates, used when two
        /// selected templates share a parent.
        /// </summary>
        private void DisableTraitsThatDontAllowDuplicates(List<ToolStripMenuItem> propertyComboBoxItems)
        {
            foreach (ToolStripMenuItem item in propertyComboBoxItems)
            {
                if (item.Enabled)
                {
                    OSIsoft.AF.Asset.AFAttributeTrait trait = ((AFAttributePropertyValues)item.Tag).GetTrait();
                    if (trait != null && !trait.AllowDuplicates )
                    {
                        item.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the template property for a menu tag; for trait tags the result is whether the
        /// template's trait equals the tag's trait.
        /// </summary>
        private bool GetPropertyValue(AFAttributeTemplate attributeTemp, AFHelper.AFAttributePropertyValues itemValue)
        {
            switch (itemValue)
            {
                case AFAttributePropertyValues.Hidden:
                    return attributeTemp.IsHidden;
                case AFAttributePropertyValues.ConfigurationItem:
                    return attributeTemp.IsConfigurationItem;
                case AFAttributePropertyValues.Excluded:
                    return attributeTemp.IsExcluded;
                case AFAttributePropertyValues.Index:
                    return attributeTemp.IsIndexed;
                case AFAttributePropertyValues.ManualDataEntry:
                    return attributeTemp.IsManualDataEntry;
                default:
                    return attributeTemp.Trait == itemValue.GetTrait();
            }
        }

        /// <summary>
        /// Empties the properties menu and marks it uninitialized; FieldCleared makes the next
        /// ExecutePostProcessEvent run the Check*State methods, and the editable flag is reset for
        /// the next SetPropertyFields.
        /// </summary>
        protected void ClearProperties()
        {
            FieldCleared = true;
            try
            {
                SaveInitializingState(true);
                // SetPropertyFields rebuilds the menu only while this flag is true, so it must be
                // reset before a reload.
                mbConfigurationItemsEditable = true;
                cmbProperties.ClearList();
                cmbProperties.Uninitialized = true;
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Gives the settings box the page's read-only state, then lets the selected plug-in make
        /// it read-only as well.
        /// </summary>
        protected void CheckSettingsState()
        {
            txtSettings.ReadOnly = ReadOnlyState;
            if (!txtSettings.ReadOnly)
            {
                SetSettingReadOnlyBasedOnActiveDR();
            }
        }

        /// <summary>
        /// Blanks the settings text and tooltip and marks the box uninitialized, so the first
        /// SetSettingsField call fills it and later ones only compare.
        /// </summary>
        protected void ClearSettings()
        {
            FieldCleared = true;
            try
            {
                SaveInitializingState(true);
                mbSettingsEditable = true;
                // storedIsDifferent false means no stored-config notice is added to the empty
                // tooltip.
                SetSettingsField(string.Empty, string.Empty, false);
                txtSettings.Uninitialized = true;
                toolTip.SetToolTip(txtSettings, string.Empty);
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Holds mbValuesEditable; SetValueField sets it to false when selected templates hold
        /// different values or a value read fails, and ClearValues resets it.
        /// </summary>
        protected bool ValuesEditable
        {
            get
            {
                return mbValuesEditable;
            }
            set
            {
                mbValuesEditable = value;
            }
        }

        /// <summary>
        /// Clears the value cell, its error icon and its editor state, and resets its type to an
        /// empty AFType, so the next SetValueField starts fresh.
        /// </summary>
        protected void ClearValues()
        {
            FieldCleared = true;
            try
            {
                SaveInitializingState(true);
                // The error icon is cleared only when one is set.
                if (!String.IsNullOrEmpty(errorProvider.GetError(valueValue)))
                {
                    errorProvider.SetError(valueValue, string.Empty);
                }
                ValuesEditable = true;
                ClearValueEditor();
                valueValue.ClearControl(false);
                valueValue.Uninitialized = true;
                valueValue.AFType = new AFType(null);
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// The name is read-only for a read-only page, for names marked not editable, or whenever
        /// more than one template is in the list.
        /// </summary>
        protected void CheckNamesState()
        {
            valueName.ReadOnly = ReadOnlyState || !mbNamesEditable || (AttributeTemplates != null && AttributeTemplates.Length > 1);
        }

        /// <summary>
        /// Resets the name field; an already uninitialized field is left as it is. The early return
        /// still runs the finally, so the initializing state is restored.
        /// </summary>
        protected void ClearNames()
        {
            FieldCleared = true;
            try
            {
                SaveInitializingState(true);
                mbNamesEditable = true;
                // Text is not cleared again for a field that is already uninitialized.
                if (valueName.Uninitialized)
                {
                    return;
                }
                valueName.Uninitialized = true;
                valueName.Text = string.Empty;
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Blanks the description when the templates disagree. The read-only state follows
        /// mbDataReferencesEditable and the page's read-only state.
        /// </summary>
        protected void CheckDescriptionsState()
        {
            if (!mbDescriptionsEditable)
            {
                valueDescription.Text = string.Empty;
            }
            // Uses the data reference flag, not the description flag, for the read-only state.
            valueDescription.ReadOnly = !mbDataReferencesEditable || ReadOnlyState;
        }

        /// <summary>
        /// Blanks the description and marks it uninitialized, so the first template's description
        /// is the one shown.
        /// </summary>
        protected void ClearDescriptions()
        {
            FieldCleared = true;
            try
            {
                SaveInitializingState(true);
                mbDescriptionsEditable = true;
                valueDescription.Uninitialized = true;
                valueDescription.Text = string.Empty;
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Resets the categories control. With a template, the intersection starts as every
        /// attribute category of its database; SetCategorieField replaces it with the first
        /// template's categories, since the control is now uninitialized.
        /// </summary>
        protected void ClearCategories(AFAttributeTemplate template)
        {
            FieldCleared = true;
            try
            {
                SaveInitializingState(true);
                afCategories.Reset();
                afCategories.Uninitialized = true;
                if (template != null)
                {
                    // Without a template, the intersection is left as Reset set it.
                    afCategories.CategoryItemsIntersection = CategoriesListDlg.GetCategoryItems(template.Database.AttributeCategories);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// While the page is checking out, the data reference selection is cleared under the
        /// initializing state before the base refresh. Handlers that test Initializing then do not
        /// write the blank selection to the templates.
        /// </summary>
        public override void Refresh()
        {
            if (CurrentlyCheckingOut)
            {
                try
                {
                    SaveInitializingState(true);
                    // The initializing state is restored in the finally even if clearing the
                    // selection throws.
                    cmbDataReference.AFSelection = null;
                }
                finally
                {
                    RestoreInitializingState();
                }
            }
            base.Refresh();
        }
        
        /// <summary>
        /// Clears the data reference fields and everything under them: unit, value types and value,
        /// settings, and properties. A non-browsable plug-in selected for the single template is
        /// added back after the selection is reset, so it can still be shown. With bClearCombo the
        /// list is emptied entirely, which FillDataReferencesCombo then refills.
        /// </summary>
        protected void ClearDataReference(bool bClearCombo)
        {
            FieldCleared = true;
            try
            {
                SaveInitializingState(true);
                // Dependent fields are cleared first so none keeps data from a plug-in that is no
                // longer selected.
                ClearUOM();
                ClearValueTypes();
                ClearSettings();
                ClearProperties();
                mbDataReferencesEditable = true;
                cmbDataReference.Uninitialized = true;
                AFPlugIn dataReferencePlugInPreserved = null;
                // A non-browsable selection would be lost once the index is reset, so it is kept
                // here.
                if (cmbDataReference.AFSelection is AFPlugIn && !(cmbDataReference.AFSelection as AFPlugIn).IsBrowsable)
                {
                    dataReferencePlugInPreserved = cmbDataReference.AFSelection as AFPlugIn;
                }
                // -1 removes the selection without picking the None entry.
                cmbDataReference.UpdateSelectedIndex(-1);
                AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                // The template's own plug-in is added, if the list does not already hold it.
                if (dataReferencePlugInPreserved != null && cmbDataReference.Items != null && !cmbDataReference.Items.Contains(template.DataReferencePlugIn))
                {
                    cmbDataReference.Items.Add(template.DataReferencePlugIn);
                }
                // Emptying the list after the steps above means FillDataReferencesCombo rebuilds
                // it from the database.
                if (bClearCombo)
                {
                    cmbDataReference.Items.Clear();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Clears the type selection when the templates have different types, and makes the combo
        /// read-only in that case. It is also read-only for a read-only page, when any template
        /// inherits its type through a trait, or when the single template's trait is HealthStatus.
        /// </summary>
        protected void CheckValueTypesState()
        {
            if (!ValueTypesEditable)
            {
                cmbValueType.UpdateSelectedIndex(-1);
            }
            // The null-conditional makes a list selection, with AttributeTemplate null, skip the
            // HealthStatus test.
            cmbValueType.ReadOnly = !ValueTypesEditable || ReadOnlyState || AttributesHasAttributeThatIsTypeInherited() || AttributeTemplate?.Trait == AFAttributeTrait.HealthStatus;
        }

        /// <summary>
        /// Clears the value along with the type, since the value cannot be shown without a type;
        /// the combo also leaves edit mode so no commit follows.
        /// </summary>
        protected void ClearValueTypes()
        {
            FieldCleared = true;
            try
            {
                SaveInitializingState(true);
                ClearValues();
                ValueTypesEditable = true;
                cmbValueType.Uninitialized = true;
                cmbValueType.UpdateSelectedIndex(-1);
                cmbValueType.SetEditing(false);
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// DropDown allows typing a unit when the combo is editable; DropDownList, used when
        /// read-only, allows only picking from the list. Errors changing the style are ignored.
        /// </summary>
        private void CheckUOMAutoComplete()
        {
            try
            {
                if (!cmbUOM.ReadOnly)
                {
                    cmbUOM.DropDownStyle = ComboBoxStyle.DropDown;
                }
                else
                {
                    cmbUOM.DropDownStyle = ComboBoxStyle.DropDownList;
                }
            }
            catch (Exception)
            {
                // ignore
            }
        }

        /// <summary>
        /// Clears the unit selection when the templates use different units, and makes the combo
        /// read-only in that case, for a read-only page, or when a trait makes the unit inherited.
        /// </summary>
        protected void CheckUOMState()
        {
            if (!mbUOMsEditable)
            {
                cmbUOM.UpdateSelectedIndex(-1);
            }
            cmbUOM.ReadOnly = !mbUOMsEditable || ReadOnlyState || AttributesHasAttributeThatIsUOMInherited();
            CheckUOMAutoComplete();
        }

        /// <summary>
        /// Clears the unit selection and marks the combo uninitialized, so SetUOMField sets the
        /// first template's unit.
        /// </summary>
        protected void ClearUOM()
        {
            FieldCleared = true;
            try
            {
                SaveInitializingState(true);
                mbUOMsEditable = true;
                cmbUOM.Uninitialized = true;
                cmbUOM.UpdateSelectedIndex(-1);
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Clears every field before a load. The value cell starts editable so the later field
        /// loads can decide its read-only state. ClearDataReference(true) also empties the plug-in
        /// list, and several fields are cleared more than once through the nested Clear* calls.
        /// </summary>
        protected void ClearFields(AFAttributeTemplate template)
        {
            // Field loading makes the cell read-only again where needed.
            valueValue.ReadOnly = false; // Let the control initialization override this.
            ClearNames();
            ClearDescriptions();
            ClearProperties();
            ClearSettings();
            ClearCategories(template);
            ClearDataReference(true);
            ClearValueTypes();
            ClearUOM();
            SetScrollBars();
        }

        /// <summary>
        /// Forces a security check on the element template of the first list entry, or of the
        /// single template when there is no list. Errors are ignored.
        /// </summary>
        private void CheckSecurity()
        {
            try
            {
                AFAttributeTemplate template = null;
                if (mObjects != null && mObjects.Length > 0)
                {
                    template = mObjects[0] as AFAttributeTemplate;
                }
                else
                {
                    template = mAFObject as AFAttributeTemplate;
                }
                if (AFValid(template))
                {
                    ForceSecurityCheck(template.ElementTemplate);
                }
            }
            catch (Exception) { }
        }

        /// <remarks> Special Case:
        /// Calling the base override, will re-initialize the dependent fields, but will leave problematic fields as they are.
        /// Following the base override, we need to clear all dependent fields and re-initialize, so things are reset. 
        /// </remarks> 
        protected override void object_Changed(object sender, AFChangedEventArgs e)
        {
            // Reacts to changes on the watched objects. Changes that arrive while disposed or
            // while Initializing are dropped. A Change action refreshes security first, then the
            // base handler runs, and a full reload is queued for the post-process pass.
            try
            {
                // A disposed page has no controls left to update.
                if (IsDisposed)
                {
                    return;
                }
                else if (Initializing)
                {
                    // The control is being initialized, or attempted to be initialized
                    // in either case, go no further
                    return;
                }

                // Only AFChangeAction.Change needs the security check; other actions go straight
                // to the base handler.
                if (e.Action == AFChangeAction.Change)
                {
                    CheckSecurity();
                }

                // Per the remarks above, the base reloads only some fields, so the full reload is
                // queued next.
                base.object_Changed(sender, e);
                
                // The reload is queued, not run here, so it happens after the current event
                // finishes.
                DoReinitializeAll = true;
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// The base class's parameterless ClearFields clears without a template, so the categories
        /// intersection is not seeded.
        /// </summary>
        protected override void ClearFields()
        {
            ClearFields(null);
        }
        /// <summary>
        /// Reloads the name field. For a list, SetNameField appends each name after ", ", so two
        /// templates A and B show "A, B".
        /// </summary>
        protected void ReinitializeNames()
        {
            try
            {
                SaveInitializingState(true);
                AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                ClearNames();
                if (template != null)
                {
                    SetNameField(template);
                }
                else if (mObjects != null)
                {
                    for (int i = 0; i < mObjects.Length; i++)
                    {
                        template = mObjects[i] as AFAttributeTemplate;
                        if (template != null)
                        {
                            SetNameField(template);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Reloads the description; the first template fills it and the others only compare with
        /// it.
        /// </summary>
        protected void ReinitializeDescriptions()
        {
            try
            {
                SaveInitializingState(true);
                AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                ClearDescriptions();
                if (template != null)
                {
                    SetDescriptionField(template);
                }
                else if (mObjects != null)
                {
                    for (int i = 0; i < mObjects.Length; i++)
                    {
                        template = mObjects[i] as AFAttributeTemplate;
                        if (template != null)
                        {
                            SetDescriptionField(template);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }
    
        /// <summary>
        /// Reloads display digits. For a list, each valid template writes its value over the
        /// previous one, so the last valid template's digits are shown; for example 2 then 3 shows
        /// 3.
        /// </summary>
        protected void ReinitializeDisplayDigits()
        {
            try
            {
                SaveInitializingState(true);
                AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                // This clears the display digits field before the display digits are set again.
                valueDisplayDigits.Text = string.Empty;
                // An invalid single template falls through to the list; for a lone template
                // mObjects is null and the field stays blank.
                if (AFValid(template))
                {
                    SetDisplayDigitsField(template);
                }
                else if (mObjects != null)
                {
                    for (int i = 0; i < mObjects.Length; i++)
                    {
                        template = mObjects[i] as AFAttributeTemplate;
                        if (AFValid(template))
                        {
                            SetDisplayDigitsField(template);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }


        /// <summary>
        /// Holds mExceptionThrownGettingValue; SetValueField sets it when reading a value fails,
        /// and CheckValueEditable then skips showing a type in the cell.
        /// </summary>
        protected bool ExceptionThrownGettingValue
        {
            get
            {
                return mExceptionThrownGettingValue;
            }
            set
            {
                mExceptionThrownGettingValue = value;
            }
        }

        /// <summary>
        /// Shows the value editor button only when a value editor type exists and all loaded
        /// templates share it; the tag then holds that Type for ValueEdit. When the templates do
        /// not share an editor type, the cell becomes read-only. For example, T and T show the
        /// button; T and null make the cell read-only with no button.
        /// </summary>
        protected void CheckHasValueEditor()
        {
            bool lbHasValueEditor = LastValueEditorType != null;
            valueValue.HasValueEditor = ValueEditorTypesMatch && lbHasValueEditor;
            if (valueValue.HasValueEditor)
            {
                valueValue.ValueEditorTag = LastValueEditorType;
            }
            if (lbHasValueEditor && !ValueEditorTypesMatch)
            {
                valueValue.ReadOnly = true;
            }
            if (!ValueEditorTypesMatch)
            {
                valueValue.ReadOnly = true;
            }
        }

        /// <summary>
        /// When templates hold different values but the same type, and no read failed, the cell
        /// shows the selected type instead of a value.
        /// </summary>
        protected void CheckValueEditable()
        {
            if (!ValuesEditable && ValueTypesEditable && !(ExceptionThrownGettingValue))
            {
                // The type object itself, not a value, is passed to the cell.
                AFType type = new AFType(GetCurrentType());
                InitializeValueValue(type);
            }
        }

        /// <summary>
        /// Holds mValueEditorTypesMatch; SetValueField turns it false once any template's editor
        /// type differs from the previous one, and ClearValueEditor resets it to true.
        /// </summary>
        protected bool ValueEditorTypesMatch
        {
            get
            {
                return mValueEditorTypesMatch;
            }
            set
            {
                mValueEditorTypesMatch = value;
            }
        }

        /// <summary>
        /// Holds mLastValueEditorType, the editor type of the most recently loaded template;
        /// CheckHasValueEditor puts it in the cell's tag.
        /// </summary>
        protected Type LastValueEditorType
        {
            get
            {
                return mLastValueEditorType;
            }
            set
            {
                mLastValueEditorType = value;
            }
        }

        /// <summary>
        /// Removes the editor button and its tag and resets the editor-type tracking, before a
        /// value reload.
        /// </summary>
        protected void ClearValueEditor()
        {
            valueValue.HasValueEditor = false;
            valueValue.ValueEditorTag = null;
            ValueEditorTypesMatch = true;
            LastValueEditorType = null;
        }

        /// <summary>
        /// Returns the single template, or every AFAttributeTemplate in the list in order; entries
        /// of other types are skipped.
        /// </summary>
        protected List<AFAttributeTemplate> GetTemplates()
        {
            List<AFAttributeTemplate> templates = new List<AFAttributeTemplate>();
            AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
            if (template != null)
            {
                templates.Add(template);
            }
            else
            {
                for (int i = 0; i < mObjects.Length; i++)
                {
                    template = mObjects[i] as AFAttributeTemplate;
                    if (template != null)
                    {
                        templates.Add(template);
                    }
                }
            }
            return templates;
        }

        /// <summary>
        /// Reloads the value cell. During ReinitializeAll the cell is not cleared, as the comment
        /// below says; the editor state is always reset. For a list, each template's value is
        /// merged in, then CheckValueEditable may show a type instead of a value. The editor button
        /// is decided last, from what the loads recorded.
        /// </summary>
        protected void ReinitializeValues()
        {
            try
            {
                SaveInitializingState(true);
                AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                // if post processing then cancel below does not set the value back to the current field!
                if (!InReinitializeAll)
                {
                    // The full reload has already cleared the fields through ClearDataReference.
                    ClearValues();
                }
                ClearValueEditor();
                valueValue.Uninitialized = true;
                if (template != null)
                {
                    SetValueField(template);
                }
                else if (mObjects != null)
                {
                    for (int i = 0; i < mObjects.Length; i++)
                    {
                        template = mObjects[i] as AFAttributeTemplate;
                        if (template != null)
                        {
                            SetValueField(template);
                        }
                    }
                    // Only a list can disagree on values, so only this path checks.
                    CheckValueEditable();
                }
                CheckHasValueEditor();
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Clears the properties menu and rebuilds it from the single template, or from each valid
        /// template in a list with the multiple-selection flag set when there is more than one.
        /// </summary>
        protected void ReinitializeProperties()
        {
            try
            {
                SaveInitializingState(true);
                AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                ClearProperties();
                if (template != null)
                {
                    SetPropertyFields(template);
                }
                else if (mObjects != null)
                {
                    for (int i = 0; i < mObjects.Length; i++)
                    {
                        template = mObjects[i] as AFAttributeTemplate;
                        if (AFValid(template))
                        {
                            SetPropertyFields(template, mObjects.Length > 1);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Builds the properties menu from one template: the five flag items, then Limits, Location
        /// and, for element or model templates, Health submenus, then the remaining traits. The
        /// menu is rebuilt only while mbConfigurationItemsEditable is true; with a list it stays
        /// true only while each template's configuration-item flag matches the whole selection.
        /// Limits is left out for root templates. Forecast is left out for root templates, and
        /// Reason appears only for event frame or transfer templates. A separator goes between the
        /// flags and the trait items when any trait item was added.
        /// </summary>
        protected void SetPropertyFields(AFAttributeTemplate attributeTemp, Boolean setForMultipleAttributeTemplates = false)
        {
            if (!AFValid(attributeTemp))
            {
                return;
            }

            // Whether the server supports traits is asked once and cached, the same way as in
            // CheckTraitsLinksState.
            if (!AFOperations.ServerSupportsTraitsSet)
            {
                AFOperations.ServerSupportsTraits = attributeTemp.PISystem.Supports((OSIsoft.AF.PISystemFeatures)AFHelper.AF_200_ATTRIBUTE_TRAITS_FEATURE);
            }
            // The menu's own drop-down is rebuilt before the flag items are added.
            cmbProperties.RebuildDropDown(false);
            if (mbConfigurationItemsEditable)
            {
                // For example, the first template always keeps the flag true because the menu is
                // still uninitialized; a later template whose configuration-item flag differs from
                // IsConfigurationItemChecked turns it false.
                mbConfigurationItemsEditable = (OnlyOneAttribute || cmbProperties.Uninitialized || attributeTemp.IsConfigurationItem == IsConfigurationItemChecked());
                cmbProperties.ContextMenuDropDown.Items.Clear();
                cmbProperties.ContextMenuDropDown.Items.Add(new ToolStripMenuItem()
                {
                    Name = OSIsoft.AF.UI.Properties.Resources.LABEL_Configuration,
                    Text = OSIsoft.AF.UI.Properties.Resources.LABEL_Configuration,
                    Tag = AFAttributePropertyValues.ConfigurationItem,
                    ToolTipText = OSIsoft.AF.UI.Properties.Resources.TT_cmbConfigurationItem,
                    Checked = attributeTemp.IsConfigurationItem,
                    CheckOnClick = true
                });
                // Excluded can be set only when the server supports Excluded and Hidden and the
                // parent attribute is not already excluded; Hidden below follows the same rule.
                cmbProperties.ContextMenuDropDown.Items.Add(new ToolStripMenuItem()
                {
                    Name = OSIsoft.AF.UI.Properties.Resources.LABEL_Excluded,
                    Text = OSIsoft.AF.UI.Properties.Resources.LABEL_Excluded,
                    Tag = AFAttributePropertyValues.Excluded,
                    ToolTipText = OSIsoft.AF.UI.Properties.Resources.TT_cmbExcluded,
                    Checked = attributeTemp.IsExcluded,
                    Enabled = AFOperations.ServerSupportsExcludedAndHidden && (attributeTemp.Parent == null || !attributeTemp.Parent.IsExcluded),
                    CheckOnClick = true
                });
                cmbProperties.ContextMenuDropDown.Items.Add(new ToolStripMenuItem()
                {
                    Name = OSIsoft.AF.UI.Properties.Resources.LABEL_Hidden,
                    Text = OSIsoft.AF.UI.Properties.Resources.LABEL_Hidden,
                    Tag = AFAttributePropertyValues.Hidden,
                    ToolTipText = OSIsoft.AF.UI.Properties.Resources.TT_cmbHidden,
                    Checked = attributeTemp.IsHidden,
                    Enabled = AFOperations.ServerSupportsExcludedAndHidden && (attributeTemp.Parent == null || !attributeTemp.Parent.IsHidden),
                    CheckOnClick = true
                });
                // Indexed has no server or parent condition.
                cmbProperties.ContextMenuDropDown.Items.Add(new ToolStripMenuItem()
                {
                    Name = OSIsoft.AF.UI.Properties.Resources.LABEL_INDEXED,
                    Text = OSIsoft.AF.UI.Properties.Resources.LABEL_INDEXED,
                    Tag = AFAttributePropertyValues.Index,
                    ToolTipText = OSIsoft.AF.UI.Properties.Resources.TT_cmbIndexed,
                    Checked = attributeTemp.IsIndexed,
                    CheckOnClick = true
                });
                // Manual data entry is enabled only when the server supports traits.
                cmbProperties.ContextMenuDropDown.Items.Add(new ToolStripMenuItem()
                {
                    Name = OSIsoft.AF.UI.Properties.Resources.LABEL_ManualDataEntry,
                    Text = OSIsoft.AF.UI.Properties.Resources.LABEL_ManualDataEntry,
                    Tag = AFAttributePropertyValues.ManualDataEntry,
                    ToolTipText = OSIsoft.AF.UI.Properties.Resources.TT_cmbManualDataEntry,
                    Checked = attributeTemp.IsManualDataEntry,
                    Enabled = AFOperations.ServerSupportsTraits,
                    CheckOnClick = true
                });
                // After the five flag items this is 5, where the separator goes if trait items
                // follow.
                var indexAtWhichToInsertLimits = cmbProperties.ContextMenuDropDown.Items.Count;

                // The template counts as root only if it and every selected template have no
                // parent attribute; one child in the list makes the menu offer child-only traits.
                bool isRootObject = attributeTemp.Parent == null &&
                    (AttributeTemplates == null || AttributeTemplates.Length == 0 || AttributeTemplates.All(a => (a as AFAttributeTemplate).Parent == null));

                #region Limits
                var limitMenu = new ToolStripMenuItem()
                {
                    Text = OSIsoft.AF.UI.Properties.Resources.MENU_Separator_Limits
                };

                // The loop adds nothing for a root template, leaving the Limits submenu empty.
                foreach (var limit in AFAttributeTrait.AllLimits)
                {
                    // Root attributes cannot hold limits, so none are offered.
                    if(!isRootObject)
                    {
                        limitMenu.DropDown.Items.Add(cmbProperties.GetItemForTrait(limit, attributeTemp, setForMultipleAttributeTemplates));
                    }
                }
                if (limitMenu.DropDown.Items.Count > 0)
                {
                    // Submenus need their own ItemClicked handler, and their closing is cancelled
                    // on item clicks so several traits can be toggled in one visit.
                    limitMenu.DropDown.ItemClicked += CmbProperties_ItemClicked;
                    limitMenu.DropDown.Closing += ContextMenuDropDown_Closing;

                    cmbProperties.ContextMenuDropDown.Items.Add(limitMenu);
                }
                #endregion

                #region Location
                var locationMenu = new ToolStripMenuItem()
                {
                    Text = OSIsoft.AF.UI.Properties.Resources.MENU_Separator_Location
                };

                // Location traits are offered for every template, root or not.
                foreach (var location in AFAttributeTrait.AllLocations)
                {
                    locationMenu.DropDown.Items.Add(cmbProperties.GetItemForTrait(location, attributeTemp, setForMultipleAttributeTemplates));
                }
                if (locationMenu.DropDown.Items.Count > 0)
                {
                    locationMenu.DropDown.ItemClicked += CmbProperties_ItemClicked;
                    locationMenu.DropDown.Closing += ContextMenuDropDown_Closing;
                    cmbProperties.ContextMenuDropDown.Items.Add(locationMenu);
                }
                #endregion

                // Health traits are offered only when the single template, or the first in the
                // list, belongs to an element or model template.
                if ((AttributeTemplate?.ElementTemplate.InstanceType == typeof(AFElement)) ||
                    (AttributeTemplate?.ElementTemplate.InstanceType == typeof(OSIsoft.AF.Modeling.AFModel)) ||
                    (AttributeTemplates?.Count() > 0 && (AttributeTemplates[0] as AFAttributeTemplate)?.ElementTemplate.InstanceType == typeof(AFElement)) ||
                    (AttributeTemplates?.Count() > 0 && (AttributeTemplates[0] as AFAttributeTemplate)?.ElementTemplate.InstanceType == typeof(OSIsoft.AF.Modeling.AFModel)))
                    #region Health
                {
                    var healthMenu = new ToolStripMenuItem() { Text = OSIsoft.AF.UI.Properties.Resources.MENU_Separator_Health };
                    foreach (var health in AFAttributeTrait.AllHealth)
                    {
                        healthMenu.DropDown.Items.Add(cmbProperties.GetItemForTrait(health, attributeTemp, setForMultipleAttributeTemplates));
                    }
                    if (healthMenu.DropDown.Items.Count > 0)
                    {
                        healthMenu.DropDown.ItemClicked += CmbProperties_ItemClicked;
                        healthMenu.DropDown.Closing += ContextMenuDropDown_Closing;
                        cmbProperties.ContextMenuDropDown.Items.Add(healthMenu);
                    }
                }
                #endregion

                // The remaining traits are added as top-level items after the submenus.
                foreach (var anyOther in AFAttributeTrait.AllOther)
                {
                    bool add = true;
                    // Forecast needs a parent attribute, so it is skipped for root templates.
                    if (anyOther == AFAttributeTrait.Forecast && isRootObject)
                    {
                        add = false;
                    }
                    else if(anyOther == AFAttributeTrait.Reason)
                    {
                        // Reason is kept only for templates whose element template creates event
                        // frames or transfers.
                        if (attributeTemp?.ElementTemplate?.InstanceType != typeof(OSIsoft.AF.EventFrame.AFEventFrame) && attributeTemp?.ElementTemplate?.InstanceType != typeof(OSIsoft.AF.EventFrame.AFTransfer))
                        {
                            add = false;
                        }
                    }
                    if (add)
                    {
                        cmbProperties.ContextMenuDropDown.Items.Add(cmbProperties.GetItemForTrait(anyOther, attributeTemp, setForMultipleAttributeTemplates));
                    }
                }


                // The separator is inserted only when something follows the flag items.
                if (indexAtWhichToInsertLimits > 0 && cmbProperties.ContextMenuDropDown.Items.Count > indexAtWhichToInsertLimits)
                    cmbProperties.ContextMenuDropDown.Items.Insert(indexAtWhichToInsertLimits, new ToolStripSeparator());
            }
            // Clearing the selection and adding accelerator characters happens even when the menu
            // was not rebuilt.
            cmbProperties.SetSelected(null);
            cmbProperties.ContextMenuDropDown.AddAcceleratorsCharacters();
            // Marks the menu loaded, so the next SetPropertyFields for a list compares against it.
            cmbProperties.Uninitialized = false;
        }

        /// <summary>
        /// Keeps a submenu open after an item is clicked, so several traits can be toggled; other
        /// close reasons close it as usual.
        /// </summary>
        private void ContextMenuDropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Blanks the settings when templates differ in settings or no plug-in is selected, then
        /// applies the page's read-only state through SettingsReadOnly. The plug-in selection is
        /// cleared when templates use different plug-ins. The combo is read-only only for a
        /// read-only page or an empty list.
        /// </summary>
        protected void CheckDataReferenceState()
        {
            try
            {
                AFPlugIn plugIn = GetCurrentDataReference();
                // A blank text with no plug-in keeps stale settings from showing when none apply.
                if (!mbSettingsEditable || plugIn == null)
                {
                    SetSettingsField(string.Empty, string.Empty, false);
                }
                SettingsReadOnly = ReadOnlyState;
                if (!mbDataReferencesEditable)
                {
                    cmbDataReference.UpdateSelectedIndex(-1);
                }
                // An editable combo with items lets the user pick the None entry.
                cmbDataReference.ReadOnly = (ReadOnlyState || (cmbDataReference.Items.Count <= 0));  // need to allow selection of none entry!
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Holds mInReinitializeAll; while true, the Reinitialize* methods skip their own Clear*
        /// calls because ReinitializeAll has already cleared once.
        /// </summary>
        protected bool InReinitializeAll
        {
            get
            {
                return mInReinitializeAll;
            }
            set
            {
                mInReinitializeAll = value;
            }
        }

        /// <summary>
        /// Reloads every field from the templates, doing nothing while FillInFields runs. It clears
        /// once through ClearDataReference(false), keeping the plug-in list, then reloads names,
        /// data reference, unit, categories, descriptions and properties in that order.
        /// InReinitializeAll is reset in the finally even if a step throws.
        /// </summary>
        protected override void ReinitializeAll()
        {
            if (FillingInFields)
            {
                return;
            }

            try
            {
                // throws clear activity
                InReinitializeAll = true;
                // Clears the data reference and its dependent fields once for all the reloads that
                // follow.
                ClearDataReference(false);
                ReinitializeNames();
                ReinitializeDataReference();
                ReinitializeUOM();
                ReinitializeCategories();
                ReinitializeDescriptions();
                ReinitializeProperties();
            }
            finally
            {
                InReinitializeAll = false;
            }
        }

        /// <summary>
        /// Reloads the plug-in selection, settings and properties from the templates, then the data
        /// reference read-only state, and last the type and value. The combo's read-only state is
        /// set again in the finally. Errors are ignored.
        /// </summary>
        protected void ReinitializeDataReference()
        {
            try
            {
                SaveInitializingState(true);
                AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                // Outside ReinitializeAll the data reference fields are cleared first, but the
                // plug-in list is kept.
                if (!InReinitializeAll)
                {
                    ClearDataReference(false);
                }
                if (template != null)
                {
                    SetDataReferenceField(template);
                    SetPropertyFields(template, false);
                }
                else if (mObjects != null)
                {
                    for (int i = 0; i < mObjects.Length; i++)
                    {
                        template = mObjects[i] as AFAttributeTemplate;
                        if (template != null)
                        {
                            SetDataReferenceField(template);
                            SetPropertyFields(template, mObjects.Length > 1);
                        }
                    }
                }
                CheckDataReferenceState();
                // template is the single template, or the last list entry left by the loop, null
                // when the list is empty; for several templates the type and value were already
                // merged by SetDataReferenceField.
                SetValueTypeField(template);
                SetValueField(template);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs even after an error, so the combo never stays read-only while it has
                // entries on an editable page.
                cmbDataReference.ReadOnly = (ReadOnlyState || (cmbDataReference.Items.Count <= 0));  // need to allow selection of none entry!
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Reloads the type and value fields from the templates; outside ReinitializeAll they are
        /// cleared first. When a list disagrees on type, the selection is cleared so no type is
        /// shown.
        /// </summary>
        protected void ReinitializeValueType()
        {
            try
            {
                SaveInitializingState(true);
                AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                if (!InReinitializeAll)
                {
                    ClearValueTypes();
                }
                if (template != null)
                {
                    SetValueTypeField(template);
                    SetValueField(template);
                }
                else if (mObjects != null)
                {
                    for (int i = 0; i < mObjects.Length; i++)
                    {
                        template = mObjects[i] as AFAttributeTemplate;
                        if (template != null)
                        {
                            SetValueTypeField(template);
                            SetValueField(template);
                        }
                    }
                    // After the merge, differing types leave no type selected.
                    if (!ValueTypesEditable)
                    {
                        cmbValueType.UpdateSelectedIndex(-1);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Reloads the unit and, because some types depend on the unit, the type and value as well;
        /// outside ReinitializeAll all three are cleared first.
        /// </summary>
        protected void ReinitializeUOM()
        {
            try
            {
                SaveInitializingState(true);
                AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                // Two separate checks clear the unit and then the type and value fields; both run
                // only outside ReinitializeAll.
                if (!InReinitializeAll)
                {
                    ClearUOM();
                }
                if (!InReinitializeAll)
                {
                    ClearValueTypes();
                }
                if (template != null)
                {
                    SetUOMField(template);
                    SetValueTypeField(template);
                    SetValueField(template);
                }
                else if (mObjects != null)
                {
                    for (int i = 0; i < mObjects.Length; i++)
                    {
                        template = mObjects[i] as AFAttributeTemplate;
                        if (template != null)
                        {
                            SetUOMField(template);
                            SetValueTypeField(template);    // some of the types depend on the UOM so these all need to be here!
                            SetValueField(template);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Clears the categories field, seeding it from the database, then merges in each
        /// template's categories.
        /// </summary>
        protected void ReinitializeCategories()
        {
            try
            {
                SaveInitializingState(true);
                AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                ClearCategories(template);
                if (template != null)
                {
                    SetCategorieField(template);
                }
                else if (mObjects != null)
                {
                    for (int i = 0; i < mObjects.Length; i++)
                    {
                        template = mObjects[i] as AFAttributeTemplate;
                        if (template != null)
                        {
                            SetCategorieField(template);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Clears the plug-in list when there is no database; otherwise fills it from the database
        /// only when it is empty. The single template's plug-in is added when it is not browsable,
        /// since the database list does not include it. The combo is read-only for a read-only page
        /// or an empty list.
        /// </summary>
        private void FillDataReferencesCombo(AFDatabase database)
        {
            if (database == null)
            {
                cmbDataReference.Items.Clear();
                return;
            }
            else if (cmbDataReference.Items.Count <= 0)
            {
                // Passing true to DataReferences builds the list that the None entry lookup in
                // SetDataReferenceField relies on.
                cmbDataReference.InitializeObject(AFHelper.DataReferences(database, true));
            }
            // need to add the current data reference to ensure all plugins are unloaded
            AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
            // Only the single template is considered here; list entries with hidden plug-ins are
            // not added.
            if (template != null && template.DataReferencePlugIn != null && !template.DataReferencePlugIn.IsBrowsable)
            {
                if (cmbDataReference.Items != null && !cmbDataReference.Items.Contains(template.DataReferencePlugIn))
                {
                    cmbDataReference.Items.Add(template.DataReferencePlugIn);
                }
            }

            cmbDataReference.ReadOnly = (ReadOnlyState || (cmbDataReference.Items.Count <= 0));  // need to allow selection of none entry!
        }

        /// <summary>
        /// The selected type, or null when the selection is not an AFType.
        /// </summary>
        internal AFType GetCurrentType()
        {
            return cmbValueType.AFSelection as AFType;
        }

        /// <summary>
        /// Returns the selected unit, or null when nothing is selected or the selection is not a
        /// valid unit.
        /// </summary>
        internal UOM GetCurrentUOM()
        {
            // check to see if the combo has any selected item(s)
            if (cmbUOM.Items.Count > 0 && cmbUOM.SelectedIndex >= 0)
            {
                // A selection that is not a UOM, or is not valid, is returned as null.
                UOM newUOM = cmbUOM.AFSelection as UOM;
                if (!AFValid(newUOM))
                {
                    newUOM = null;
                }
                return newUOM;
            }
            else
            {
                // return NULL for GetCurrentUOM, otherwise we get 1.  This assumes no uom... is that right???
                return null;
            }
        }

        /// <summary>
        /// The selected plug-in, or null for the None entry or no selection.
        /// </summary>
        internal AFPlugIn GetCurrentDataReference()
        {
            return cmbDataReference.AFSelection as AFPlugIn;
        }

        /// <summary>
        /// Passes the object to the cell; the cell decides by its type whether it is a value, a
        /// type or an error.
        /// </summary>
        private void InitializeValueValue(object inObj)
        {
            valueValue.InitializeObject(inObj);
        }

        /// <summary>
        /// Loads one template's value into the cell, merging with earlier templates when several
        /// are loaded. It tracks whether every template uses the same value editor type and queues
        /// CheckValueState. The value stays editable for a single template, for the first in a
        /// list, or when it equals the cell's value; for example 5 and 5 stay editable, while 5
        /// then 7 show the type. Errors put the exception in the cell, make it read-only and set
        /// the error icon. The cell is always marked loaded at the end.
        /// </summary>
        protected void SetValueField(AFAttributeTemplate template)
        {
            if (template == null)
            {
                return;
            }
            // The editor type is recorded for every template, even when values are not editable.
            Type lType = AFHelper.GetValueEditorType(template);
            if (!valueValue.Uninitialized)
            {
                // The first template, with the cell still uninitialized, sets the baseline; each
                // later one must match the previous editor type to keep the flag true.
                ValueEditorTypesMatch = ValueEditorTypesMatch && LastValueEditorType == lType;
            }
            LastValueEditorType = lType;
            // Hide our bad design that SetValueField does DataReferencePlugIn.GetValue which could change
            // the configuration which would call SetValueField recursivelyl
            CheckTheValueState = true;

            bool bSupportedDisplay = false;
            ExceptionThrownGettingValue = false;
            if (ValuesEditable)
            {
                object propValue = null;
                try
                {
                    propValue = AFPropertyPage.GetValue(template);
                    // Display digits are reloaded alongside the value.
                    SetDisplayDigitsField(template);
                    // propValue.Equals compares with what the cell holds from the earlier
                    // templates, so a differing value turns the flag off for the rest of the load.
                    ValuesEditable = (OnlyOneAttribute || valueValue.Uninitialized || (propValue != null && propValue.Equals(valueValue.EditedObject)));
                    Exception ex = null;
                    // IsSupportedDisplayType reports failure through ex instead of throwing, and
                    // the code rethrows it into the catch below.
                    bSupportedDisplay = AFPropertyPage.IsSupportedDisplayType(template, out ex);
                    if (ex != null)
                    {
                        throw ex;
                    }

                    AFType templateType = new AFType(template.Type);
                    // The cell learns the template's native element type, which also matters for
                    // array values.
                    valueValue.UnderlyingArrayType = AFType.GetNativeType(templateType);
                    // An enumeration type gets its set from the value, so the cell can list the
                    // set's values.
                    if (templateType.IsEnumerationValue)
                    {
                        AFEnumerationValue enumValue = propValue as AFEnumerationValue;
                        if (enumValue != null)
                        {
                            templateType.OriginalObject = enumValue.EnumerationSet;
                        }
                    }

                    AFType currentType = GetCurrentType();
                    // Reached only while values are still editable; a non-null value is shown, a
                    // type is shown, or a null value is set up.
                    if (propValue != null)
                    {
                        // A value read can return an exception object instead of throwing; its
                        // message goes to the error icon and the value stops being editable.
                        if (propValue is Exception)
                        {
                            string strMessage = ((Exception)propValue).Message;
                            errorProvider.SetError(valueValue, ((Exception)propValue).Message);
                            ValuesEditable = false;
                        }
                        else if (ValuesEditable)
                        {
                            // Arrays need the digits set on the cell itself so each element is
                            // shown with that precision.
                            if (UserSettings.UseDisplayDigits && currentType.IsArray == true)
                            {
                                // need to set the display digits to the array template for the cell to display the precision properly
                                valueValue.DisplayDigits = template.DisplayDigits;
                            }

                            // Rounding applies only when display digits are on, the cell does not
                            // have focus, and the type is not an enumeration; valueValue_OnEnter
                            // restores full precision on focus.
                            if (UserSettings.UseDisplayDigits && valueValue.Focused == false && !currentType.IsEnumerationValue && !currentType.IsEnum)
                            {
                                // The double or float value is read in the display unit and
                                // rounded by AFValue.DisplayValue to template.DisplayDigits.
                                if (template.Type == typeof(double) || template.Type == typeof(float))
                                {
                                    // use rounding off based on display digits
                                    InitializeValueValue(new AFValue(template.GetValue(template.DisplayUOM), template.DisplayUOM).DisplayValue(template.DisplayDigits, null, true));
                                }
                                else
                                {
                                    InitializeValueValue(propValue);    // will be full precision
                                }
                            }
                            else
                            {
                                InitializeValueValue(propValue);    // will be full precision
                            }
                        }
                        else if (!currentType.IsAnObjectType)
                        {
                            // Values differ across templates, so the cell shows the selected type
                            // instead of any one value.
                            InitializeValueValue(currentType);
                        }
                        else
                        {
                            // For an object-type selection the null-value rules of
                            // InitializeNullValue decide what is shown.
                            InitializeNullValue(template, currentType);
                        }
                    }
                    else if (currentType != null && currentType.OriginalObject != null)
                    {
                        // A null value with a type that carries an original object, such as an
                        // enumeration set, shows that object.
                        InitializeValueValue(currentType.OriginalObject);
                    }
                    else if (propValue != null)
                    {
                        InitializeValueValue(propValue);
                    }
                    else
                    {
                        InitializeNullValue(template, currentType);
                    }
                    if (propValue != null)
                    {
                        // The runtime type of the actual value overrides the result from the
                        // template's declared type.
                        bSupportedDisplay = AFType.IsSupportedDisplayType(propValue.GetType());
                    }
                    // A value of a type the cell cannot display is locked unless the template's
                    // type is object; the type button stays available.
                    if (!ReadOnlyState && propValue != null && !bSupportedDisplay && template.Type != typeof(object))
                    {
                        // The the type is a plugin type then don't allow editing
                        // The "Select Type" button will always be active so they can undo and select another type
                        valueValue.ReadOnly = true;
                    }
                    // When display is unsupported and the template is not object-typed, an empty
                    // cell is first given an object-typed null value so the type list still loads,
                    // and the cell is locked.
                    if (!bSupportedDisplay && !AFPropertyPage.IsTypeObject(template))
                    {
                        // There is a template but the value is an exception, then use what the template says the value is
                        // so that the types drop down is initialized correctly.
                        if (valueValue.Uninitialized)
                        {
                            InitializeNullValue(template, new AFType(typeof(object)));
                        }
                        valueValue.ReadOnly = true;
                    }
                }
                catch (Exception ex)
                {
                    // A failed read marks values as not editable and shows the exception in the
                    // cell.
                    ExceptionThrownGettingValue = true;
                    ValuesEditable = false;
                    InitializeValueValue(ex);

                    if (!bSupportedDisplay)
                    {
                        valueValue.ReadOnly = true;
                    }
                    errorProvider.SetError(valueValue, ex.Message);
                }
                finally
                {
                    // Runs in the finally so the string cue is right even after an error.
                    CheckDisplayTextVisualizerCue();
                }

            }
            // Marks the cell loaded even when values were not read, so the next template is
            // compared, not loaded fresh.
            valueValue.Uninitialized = false;
        }

        /// <summary>
        /// Shows the text visualizer cue only for a string element type whose value is not an
        /// array; any error hides the cue.
        /// </summary>
        private void CheckDisplayTextVisualizerCue()
        {
            try
            {
                if (AFType.IsStringType(valueValue.UnderlyingArrayType) && !AFType.IsArrayType(valueValue.EditedObject))
                {
                    valueValue.DisplayTextVisualizerCue = true;
                }
                else
                {
                    valueValue.DisplayTextVisualizerCue = false;
                }
            }
            catch (Exception)
            {
                valueValue.DisplayTextVisualizerCue = false; // don't display the visualizer cue in any bad situations
            }
        }
        /// <summary>
        /// Instance form that uses this page's value cell.
        /// </summary>
        protected AFFile GetAFFile(AFAttributeTemplate template)
        {
            return GetAFFile(valueValue, template);
        }

        /// <summary>
        /// Returns the file held in the cell when it belongs to this template; otherwise a new
        /// AFFile for the template.
        /// </summary>
        internal static AFFile GetAFFile(AFValueTypedCell valueTypedControl, AFAttributeTemplate template)
        {
            // only if file type - use the last file which is a temporary path to show the file location
            if (valueTypedControl.EditedObject is AFFile)
            {
                AFFile file = (AFFile)valueTypedControl.EditedObject;
                // A file owned by another template is replaced with a new one, so one template's
                // file is never shown as another's.
                if (file.Owner != template)
                {
                    file = new AFFile(template);
                }
                return file;
            }
            else
            {
                return new AFFile(template);
            }
        }

        /// <summary>
        /// Instance form that passes this page's cell and read-only state.
        /// </summary>
        internal void InitializeNullValue(AFAttributeTemplate template, AFType currentType)
        {
            InitializeNullValue(valueValue, template, currentType, ReadOnlyState);
        }

        /// <summary>
        /// Chooses what the cell shows when there is no value, first from the selected type, then
        /// from the template's type. A variant selection reuses the cell's current type or its
        /// original object, and builds an AFFile for file templates. An object-type selection shows
        /// its base type or a file, and a string type shows an empty string. When nothing applies,
        /// the template's original object, a file, the cell's own object type, or the template's
        /// base type is used, else null. A missing template type always makes the cell read-only.
        /// </summary>
        internal static void InitializeNullValue(AFValueTypedCell valueTypedControl, AFAttributeTemplate template, AFType currentType, bool readOnlyState)
        {
            // The template's type is read once and used for both the file checks and the fallback.
            AFType templateType = AFPropertyPage.GetAttributeTemplateType(template);
            bool bDone = false;

            if (currentType != null)
            {
                bDone = true;
                // A variant keeps whatever the cell already shows when it has a real type.
                if (currentType.IsVariant && valueTypedControl.AFType != null && !valueTypedControl.AFType.IsMissingType)
                {
                    if (valueTypedControl.AFType.OriginalObject == null)
                    {
                        if (!templateType.IsAFFile)
                        {
                            valueTypedControl.InitializeObject(valueTypedControl.AFType);
                        }
                        else
                        {
                            AFFile file = GetAFFile(valueTypedControl, template);

                            valueTypedControl.InitializeObject(file);
                        }
                    }
                    else
                    {
                        valueTypedControl.InitializeObject(valueTypedControl.AFType.OriginalObject);
                    }
                }
                else if (currentType != null && currentType.OriginalObject != null)
                {
                    valueTypedControl.InitializeObject(currentType.OriginalObject);
                }
                else if (currentType.IsAnObjectType && !currentType.IsVariant)
                {
                    if (!currentType.IsAFFile)
                    {
                        valueTypedControl.InitializeObject(currentType.BaseType);
                    }
                    else
                    {
                        AFFile file = GetAFFile(valueTypedControl, template);

                        valueTypedControl.InitializeObject(file);
                    }
                }
                else if (currentType.IsString)
                {
                    valueTypedControl.InitializeObject(string.Empty);
                }
                else
                {
                    bDone = false;
                }
            }
            // | binds tighter than ||, so the cell is read-only when it already was, when the page
            // is read-only, or when the template's type is missing.
            valueTypedControl.ReadOnly = valueTypedControl.ReadOnly | readOnlyState || templateType.IsMissingType;  // missing type requires read only
            if (!bDone)
            {
                if (templateType != null)
                {
                    if (templateType.OriginalObject != null)
                    {
                        valueTypedControl.InitializeObject(templateType.OriginalObject);
                    }
                    else if (templateType.IsAFFile)
                    {
                        AFFile file = GetAFFile(valueTypedControl, template);

                        valueTypedControl.InitializeObject(file);
                    }
                    else
                    {
                        // Before falling back to the template's base type, a non-null object type
                        // already in the cell is kept.
                        if (valueTypedControl.AFType.IsAnObjectType && !valueTypedControl.AFType.IsNull)
                        {
                            valueTypedControl.InitializeObject(valueTypedControl.AFType);
                        }
                        else
                        {
                            if (!AFType.IsObjectType(templateType.BaseType))
                            {
                                valueTypedControl.InitializeObject(templateType.BaseType);
                            }
                            else
                            {
                                valueTypedControl.InitializeObject(null);
                             }
                        }
                    }
                }
                else
                { 
                    valueTypedControl.InitializeObject(null);
                }
            }
        }

        /// <summary>
        /// Sets the name field for a list: blank and read-only for an empty list; otherwise the
        /// names of the template entries joined with ", ". More than one name makes the field
        /// read-only, so a list of two shows "A, B" and cannot be renamed.
        /// </summary>
        private void SetNameField(object[] objects)
        {
            // mbNamesEditable false makes CheckNamesState keep the field read-only later.
            if (objects == null || objects.Length == 0)
            {
                valueName.InitializeObject(string.Empty);
                valueName.ReadOnly = true;
                mbNamesEditable = false;
                valueName.Uninitialized = false;
                return;
            }

            int count = 0;
            StringBuilder stringBuilder = new StringBuilder();
            // The names are read from mObjects.
            for (int i = 0; i < mObjects.Length; i++)
            {
                AFAttributeTemplate template = mObjects[i] as AFAttributeTemplate;
                if (template != null)
                {
                    if (stringBuilder.Length > 0)
                    {
                        stringBuilder.Append(", ");
                    }
                    stringBuilder.Append(template.Name);
                    count++;
                }
            }
            valueName.Uninitialized = false;
            // One name stays editable, so a list of a single template can still be renamed.
            if (count > 1)
            {
                mbNamesEditable = false;
                valueName.ReadOnly = true;
            }

            valueName.InitializeObject(stringBuilder.ToString());
        }

        /// <summary>
        /// Adds one template's name to the field. For a list, later names are appended after ", "
        /// to what is already shown; a single template replaces the text. Names are editable only
        /// for a single template or the first one loaded.
        /// </summary>
        protected void SetNameField(AFAttributeTemplate template)
        {
            if (template == null)
            {
                return;
            }
            string name = template.Name;
            // Once false, the flag stays false until ClearNames resets it.
            if (mbNamesEditable)
            {
                mbNamesEditable = (OnlyOneAttribute || valueName.Uninitialized);
            }
            // The first name, with the text still empty, goes through InitializeObject; later ones
            // are appended.
            if (!OnlyOneAttribute && !AFBaseUserControl.Empty(valueName.EditedObjectString))
            {
                valueName.EditedObjectString += ", " + name;
            }
            else
            {
                valueName.InitializeObject(name);
            }
            valueName.Uninitialized = false;
        }

        /// <summary>
        /// Shows the first template's description. Later templates only compare with it; a
        /// different description turns the flag off, and CheckDescriptionsState then blanks the
        /// field.
        /// </summary>
        protected void SetDescriptionField(AFAttributeTemplate template)
        {
            if (template == null)
            {
                return;
            }
            if (mbDescriptionsEditable)
            {
                string lDescription = template.Description;
                // For example, "Flow" then "Flow" stays editable, while "Flow" then "Level" does
                // not.
                mbDescriptionsEditable = (OnlyOneAttribute || valueDescription.Uninitialized || valueDescription.EditedObjectString == lDescription);
                if (valueDescription.Uninitialized)
                {
                    valueDescription.InitializeObject(lDescription);
                }
            }
            valueDescription.Uninitialized = false;
        }

        /// <summary>
        /// Sets the unit combo for one template while units are still editable. The combo text is
        /// parsed first; if it is not a unit, as on the first template with an empty combo, the
        /// template's unit is selected. A later template keeps the selection and only compares: a
        /// different unit turns editing off, and CheckUOMState then clears the selection. Two
        /// templates with no unit stay editable.
        /// </summary>
        protected void SetUOMField(AFAttributeTemplate template)
        {
            if (template == null)
            {
                return;
            }
            if (mbUOMsEditable)
            {
                // An invalid unit is treated as no unit.
                UOM uom = template.DefaultUOM;
                if (!AFValid(uom))
                {
                    uom = null;
                }
                UOM cmbUOMSelection = null;

                // attempt to find a UOM based on what is in the current text box
                cmbUOM.TextIsValidUOM(out cmbUOMSelection);

                // uom and cmbUOMSelection will be null if they are not equal 
                bool testNull = (cmbUOMSelection == null && uom == null);
                // Editable for a single template, for an uninitialized combo, when the parsed unit
                // equals this template's unit, or when both are null.
                mbUOMsEditable = ((OnlyOneAttribute || cmbUOM.Uninitialized ||
                    (cmbUOMSelection != null && cmbUOMSelection.Equals(uom))) || testNull);

                if (cmbUOMSelection == null)
                {
                    // Text that is already a valid unit is kept, so the first template's unit
                    // stays selected across a list.
                    cmbUOM.AFSelection = uom;
                }
                cmbUOM.Uninitialized = false;
            }
        }

        /// <summary>
        /// Limits the type list to enumeration sets for Reason and HealthStatus traits, then
        /// rebuilds it; an invalid template changes nothing.
        /// </summary>
        protected void SetValidValueTypes(AFAttributeTemplate template)
        {
            if (!AFValid(template))
            {
                return;
            }

            // Any other trait, or none, shows the full type list.
            cmbValueType.ShowEnumerationSetsOnly = (template.Trait == AFAttributeTrait.Reason || template.Trait == AFAttributeTrait.HealthStatus);
            cmbValueType.RebuildDropDown(false);
        }

        /// <summary>
        /// Finds a plug-in in the combo by exact display text, ignoring case as FindStringExact
        /// does; an empty name or no match returns null.
        /// </summary>
        protected AFPlugIn GetPlugIn(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                return null;
            }
            // The search covers every item in the combo.
            int index = cmbDataReference.FindStringExact(name);
            if (index >= 0)
            {
                return cmbDataReference.Items[index] as AFPlugIn;
            }
            return null;
        }

        /// <summary>
        /// Sets the value type field.
        /// </summary>
        /// <param name="template">The attribute template.</param>
        protected void SetValueTypeField(AFAttributeTemplate template)
        {
            // Selects the template's type in the type combo while types are still editable. It
            // always rebuilds the list for the template's trait, then selects the type by its
            // display text, its original object's text, a rebuilt list for enumeration sets, or a
            // temporary entry. Types the list does not have are added as temporary entries;
            // unknown object types fall back to the object type. A later template of a different
            // type turns editing off. The value cell's string cue follows the final selection.
            if (template == null)
            {
                return;
            }
            AFType templateType = AFPropertyPage.GetAttributeTemplateType(template);
            if (ValueTypesEditable)
            {
                AFType cmbType = GetCurrentType();
                // bReset starts true, so the selection block runs on every call.
                bool bReset = true;
                bool bReinitControl = cmbType != null ? cmbType.IsVariant : bReset;

                // For example, Double then Double stays editable; Double then Int32 turns the flag
                // off for the rest of the load.
                ValueTypesEditable = (OnlyOneAttribute || cmbValueType.Uninitialized || cmbType == null || cmbType == templateType);
                // type is a variant or type are not equal
                if (bReset || bReinitControl)
                {
                    // The list is rebuilt first so that the search below sees the types allowed
                    // for this trait.
                    SetValidValueTypes(template);
                    int index = cmbValueType.FindStringExact(templateType.ToString());
                    // A type not found by its own text, such as an enumeration set, is searched by
                    // its original object's text.
                    if (index < 0 && templateType.OriginalObject != null)
                    {
                        index = cmbValueType.FindStringExact(templateType.OriginalObject.ToString());

                        if (index < 0 && templateType.IsEnumerationValue)
                        {
                            // Passing true rebuilds the list so that enumeration sets can be
                            // found, then the search is repeated.
                            cmbValueType.RebuildDropDown(true);
                            index = cmbValueType.FindStringExact(templateType.ToString());

                            if (index >= 0)
                            {
                                cmbValueType.UpdateSelectedIndex(index);
                            }
                        }
                    }
                    else if (templateType.BaseType == typeof(AFEnumerationValue))
                    {
                        // we can have multiple AFEnumerationValue and none of them are the same! so we'll always add it.
                        cmbValueType.AddTemporaryType(templateType);
                        // Each AFEnumerationValue type is added as its own temporary entry, as the
                        // comment above explains.
                        cmbValueType.AFSelection = templateType;
                        // HealthStatus fixes the enumeration type, so the combo is locked for it.
                        cmbValueType.ReadOnly = (template.Trait == AFAttributeTrait.HealthStatus);
                    }
                    else if (index < 0 && !templateType.IsAnObjectType)
                    {
                        // A non-object type missing from the list is added temporarily so it can
                        // be shown.
                        cmbValueType.AddTemporaryType(templateType);
                        cmbValueType.AFSelection = templateType;
                    }
                    else if (index < 0)
                    {
                        // An unknown object type is shown as the generic object type.
                        cmbValueType.SetToObjectType();
                    }
                    else
                    {
                        cmbValueType.UpdateSelectedIndex(index);
                    }
                    bReset = false;
                }
                AFType SelectedCmbType = GetCurrentType();
                // String types get the text visualizer cue in the value cell.
                if (SelectedCmbType != null && SelectedCmbType.IsString)
                {
                    valueValue.DisplayTextVisualizerCue = true;
                }
                else
                {
                    valueValue.DisplayTextVisualizerCue = false;
                }
                cmbValueType.Uninitialized = false;
            }
        }

        /// <summary>
        /// Loads one template's plug-in and settings, then always refreshes the unit, type and
        /// value that depend on the plug-in, even when reading the plug-in throws. With a plug-in,
        /// the combo selects it if nothing is selected yet, and a different plug-in in a later
        /// template turns editing off. Without a plug-in, the None entry is selected and the
        /// settings blanked, or the read-only text from GetAFDataReference is shown. Differing
        /// types clear the type selection afterwards.
        /// </summary>
        protected void SetDataReferenceField(AFAttributeTemplate template)
        {
            if (template == null)
            {
                return;
            }
            // Text left from a previous object is cleared before the first template loads.
            if (cmbDataReference.Uninitialized)
            {
                cmbDataReference.ClearReadOnlyText();
            }
            string strError = string.Empty;
            string readOnlyText = null;
            try
            {
                // GetAFDataReference returns the plug-in, or null together with an error string or
                // a read-only text.
                AFPlugIn plugIn = GetAFDataReference(template, out strError, out readOnlyText);
                if (plugIn != null)
                {
                    if (mbDataReferencesEditable)
                    {
                        AFPlugIn lcurrentPlugIn = GetCurrentDataReference();
                        // For example, PI Point then PI Point stays editable; PI Point then
                        // Formula does not.
                        mbDataReferencesEditable = (OnlyOneAttribute || cmbDataReference.Uninitialized || plugIn.Equals(lcurrentPlugIn));
                        // Only the first plug-in found is selected; later templates only compare.
                        if (lcurrentPlugIn == null)
                        {
                            int index = cmbDataReference.FindStringExact(plugIn.ToString());
                            if (index >= 0)
                            {
                                cmbDataReference.UpdateSelectedIndex(index);
                            }
                        }
                        SetSettingsField(template);
                    }
                }
                else if (mbDataReferencesEditable)
                {
                    AFPlugIn currentPlugIn = GetCurrentDataReference();
                    // A read-only text means there is a data reference this list cannot show as a
                    // plug-in.
                    bool bNoDFReadOnlyText = string.IsNullOrEmpty(readOnlyText);
                    // Editing stays allowed without a plug-in only for a single template, the
                    // first one, or while no plug-in is selected, and only when there is no
                    // read-only text.
                    mbDataReferencesEditable = (OnlyOneAttribute || cmbDataReference.Uninitialized || currentPlugIn == null) && bNoDFReadOnlyText;
                    // PIF-15600:  The Attribute Template is not configured to use a data reference.  However,
                    // the data reference box is blank, and the data reference setting string is blank.  Set the
                    // cmbDataReference to the "None" plugin.
                    if (bNoDFReadOnlyText && cmbDataReference.SelectedIndex < 0)
                    {
                        // The None entry is found by its resource text; if the list has no such
                        // entry, nothing is selected.
                        int index = cmbDataReference.FindStringExact(OSIsoft.AF.UI.Properties.Resources.LABEL_NoneEntry);
                        if (index >= 0)
                        {
                            cmbDataReference.UpdateSelectedIndex(index);
                        }
                        // To fix PIF-15600 / CQ520108 / CQ520273 / CQ520274 / CQ520234
                        SetSettingsField(string.Empty, string.Empty, false);
                    }
                    else if (!bNoDFReadOnlyText)
                    {
                        // The read-only text is shown in the combo in place of a selection, and
                        // the settings are blanked.
                        cmbDataReference.SetReadOnlyText(readOnlyText);
                        SetSettingsField(string.Empty, string.Empty, false);
                    }
                }
            }
            finally
            {
                // Set the dependent fields as these are dependent on the Data Reference plugin
                SetUOMField(template);
                // The type and value are reloaded for this template after the unit.
                SetValueTypeField(template);
                SetValueField(template);
                CheckValueEditable();
            }

            // Set to be editable or not depending on the value type
            if (!ValueTypesEditable)
            {
                // Differing types leave no type selected.
                cmbValueType.UpdateSelectedIndex(-1);
            }
            cmbDataReference.Uninitialized = false;
        }

        /// <summary>
        /// Puts text and a tooltip in the settings box, unless the user is editing it or the page
        /// is disposed. A null text becomes empty. When storedIsDifferent is true and the tooltip
        /// is not empty, a notice that the stored configuration differs is put before the tooltip
        /// on its own line.
        /// </summary>
        protected void SetSettingsField(string text, string strToolTip, bool storedIsDifferent)
        {
            // Never overwrites what the user is typing.
            if (txtSettings.Editing)
            {
                return;
            }
            if (IsDisposed)
            {
                return;
            }
            if (text == null)
            {
                text = string.Empty;
            }
            txtSettings.Text = text;
            if (!string.IsNullOrEmpty(strToolTip))
            {
                // An empty tooltip gets no notice, so the box has no tooltip at all.
                if (storedIsDifferent)
                {
                    strToolTip = String.Format("{0}\r\n{1}", OSIsoft.AF.UI.Properties.Resources.MSG_ConfigStringStoredDiffer, strToolTip);
                }
            }
            toolTip.SetToolTip(txtSettings, strToolTip);
            SetScrollBars();
        }

        /// <summary>
        /// Shows the template's display digits as text and sets the field's tooltip; an invalid
        /// template or a disposed page changes nothing.
        /// </summary>
        protected void SetDisplayDigitsField(AFAttributeTemplate template)
        {
            if (!AFValid(template))
            {
                return;
            }
            if (IsDisposed)
            {
                return;
            }
            valueDisplayDigits.Text = template.DisplayDigits.ToString();
            toolTip.SetToolTip(valueDisplayDigits, OSIsoft.AF.UI.Properties.Resources.TT_valueDisplayDigits);
        }

        /// <summary>
        /// Shows one template's settings string while settings are editable. The text is the data
        /// reference's string form when there is one, else the raw ConfigString. Later templates
        /// only compare, ignoring case in the current culture, and a mismatch turns editing off.
        /// The first template also marks the tooltip when the stored configuration is non-empty and
        /// differs from the current one, ignoring case.
        /// </summary>
        protected void SetSettingsField(AFAttributeTemplate template)
        {
            if (template == null)
            {
                return;
            }
            if (mbSettingsEditable)
            {
                string strText = template.ConfigString;
                string strToolTip = strText;
                string strConfigString = strText;
                string strConfigStringStored = string.Empty;

                // With a data reference the text, tooltip and both configuration strings come from
                // it.
                if (template.DataReference != null)
                {
                    strText = template.DataReference.ToString();
                    strToolTip = GetDataReferenceToolTip(template.DataReference);
                    strConfigString = template.DataReference.ConfigString;
                    strConfigStringStored = template.DataReference.ConfigStringStored;
                }
                // For example, two templates with settings "A" and "a" stay editable, because the
                // comparison ignores case.
                mbSettingsEditable = (OnlyOneAttribute || txtSettings.Uninitialized || ((string.Equals(strText, txtSettings.Text, StringComparison.CurrentCultureIgnoreCase))));
                if (txtSettings.Uninitialized)
                {
                    // This has to come after the stored configuration is retrieved.
                    bool different = ((!string.Equals(strConfigString, strConfigStringStored, StringComparison.OrdinalIgnoreCase)) && !string.IsNullOrEmpty(strConfigStringStored));
                    // Only the first template fills the box; later templates only compare.
                    SetSettingsField(strText, strToolTip, different);
                }
                txtSettings.Uninitialized = false;
            }
        }

        protected void SetCategorieField(AFAttributeTemplate template)
        {
            if (template == null)
            {
                return;
            }
            // Adds this template's categories to the union, and narrows the intersection to the
            // categories shared by all templates so far. The first template sets the edited text
            // and intersection directly; later ones show the intersection. For example, {X,Y} and
            // {Y,Z} give union {X,Y,Z} and show {Y}.
            string strCategories = CategoriesListDlg.GetCategoriesString(template);
            afCategories.CategoryItemsUnion = CategoriesListDlg.MergeItems(afCategories.CategoryItemsUnion, strCategories);
            if (afCategories.Uninitialized)
            {
                afCategories.Uninitialized = false;
                afCategories.EditedObjectString = strCategories;
                afCategories.CategoryItemsIntersection = strCategories;
            }
            else
            {
                afCategories.CategoryItemsIntersection = CategoriesListDlg.ItemIntersection(afCategories.CategoryItemsIntersection, strCategories);
                afCategories.Text = afCategories.CategoryItemsIntersection;
            }
        }

        /// <summary>
        /// Loads the unit classes of the template's UOM database into the unit combo, only when the
        /// combo does not already hold that collection. The combo is read-only for a read-only
        /// page, an invalid selection, or a trait that makes the unit inherited.
        /// </summary>
        protected void FillUOMCombo(AFAttributeTemplate template)
        {
            if (template == null)
            {
                return;
            }
            UOMDatabase uomDatabase = AFHelper.GetUOMDatabase(template);
            if (uomDatabase != null)
            {
                UOMClasses uomClasses = uomDatabase.UOMClasses;
                // Skipping the reload when the classes are unchanged keeps the current list.
                if (uomClasses != null && !uomClasses.Equals(cmbUOM.Collection))
                {
                    cmbUOM.InitializeObject(uomClasses);
                }
            }
            // IsValidAFObject reflects mIsValidAFObject, set by the AttributeTemplate and
            // AttributeTemplates setters.
            cmbUOM.ReadOnly = ReadOnlyState || !IsValidAFObject || AttributesHasAttributeThatIsUOMInherited();
            CheckUOMAutoComplete();
        }

        /// <summary>
        /// Holds mbResetValueType; the setters set it when the selection changes,
        /// cmbValueType_CancelEdit sets it during its reload, and FillInFields clears it at the
        /// end.
        /// </summary>
        protected bool ResetValueType
        {
            get
            {
                return mbResetValueType;
            }
            set
            {
                mbResetValueType = value;
            }
        }

        /// <summary>
        /// The categories control follows the page's read-only state only.
        /// </summary>
        protected void CheckCategoriesState()
        {
            afCategories.ReadOnly = ReadOnlyState;
        }

        /// <summary>
        /// Decides the value cell's type button and read-only state after values load. The type
        /// button shows only for a variant type. With no template the cell is blank and read-only.
        /// An enumeration-value template with no type qualifier shows a null value with its text
        /// read-only. Errors are ignored.
        /// </summary>
        protected void CheckValueState()
        {
            try
            {
                AFType currentType = GetCurrentType();
                if (currentType != null)
                {
                    // A specific type makes the type button unnecessary; a variant lets the user
                    // choose one.
                    valueValue.TypeButtonVisible = currentType.IsVariant; // don't want type change button on dialog if specific type is returned!
                }
                AFAttributeTemplate template = GetAttributeTemplate();
                if (template == null)
                {
                    valueValue.ReadOnly = true;  // final protection
                    valueValue.Text = string.Empty;
                }
                else
                {
                    // Templates with different types make the value read-only.
                    if (!ValueTypesEditable)
                    {
                        valueValue.ReadOnly = true;
                    }
                    else
                    {
                        // Otherwise the value is editable unless the page is read-only, or the
                        // type can neither be displayed nor is object.
                        valueValue.ReadOnly = ReadOnlyState || !(AFPropertyPage.IsSupportedDisplayType(template) || AFPropertyPage.IsTypeObject(template));
                    }
                    // PIF-5409  templ.Type = object type (AFEnumerationValue), typeQualifier = null. It allows editing of the 
                    // slider bar but does not save the results and always overwrites at the next iteration.
                    if (template.Type == typeof(AFEnumerationValue) && template.TypeQualifier == null)
                    {
                        // Enumeration values without an enumeration set cannot be edited, so the
                        // cell shows nothing and its text is locked.
                        valueValue.InitializeObject(null);
                        valueValue.TextReadOnly = true;
                    }
                    else
                    {
                        // need to set this back as it could be set from the above condition
                        valueValue.TextReadOnly = false;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion


        /// <summary>
        /// Actual will not save the data since we always save the attribute(s) and not pagedirty
        /// </summary>
        /// <returns></returns>
        public override bool Save()
        {
            // if the data is dirty, the force validation.
            // this will push the data from the ui to the object model.
            // Once that is done, then apply the settings to the underlying objects.  This will then automatically
            // perform the data updates that are necessary.
            if (IsDirty)
            {
                // When the page is dirty, Validate runs the focused control's Validating handler,
                // which writes its edit to the templates at once, and ForcedValidation follows. A
                // failed validation returns false and nothing more is saved. Focus and the
                // initializing state are restored in the finally.
                try
                {
                    SaveInitializingState(true);
                    // A false result means a Validating handler cancelled, so the edit was not
                    // written.
                    if (!Validate())
                    {
                        return false;
                    }
                    // Runs after the focused control's validation has succeeded.
                    ForcedValidation();

                    //if we update everything immediately, then we are good to go.
                    //If we don't, then apply the settings.
                    //Since the dirty property is already true, no changes will be lost.
                    if (WriteChangesImmediately || UpdateImmediately)
                    {
                        return true;
                    }

                    //Picking out one object here and calling force a validation to copy the name and description back to the object.
                    if (AFValid(AttributeTemplate))
                    {
                        mSetFocusControl = valueName;
                        UpdateName(false);
                        mSetFocusControl = valueDescription;
                        UpdateDescriptions(false);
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
                    RestoreInitializingState();
                }
            }
            return base.Save();     // our base class will force an undo of the changes as this is a class only!
        }

        /// <summary>
        /// Loads all fields for the current selection. It does nothing while Initializing, and when
        /// the page is hidden it is deferred with FillInFieldsOnVisibleChange. Layout is suspended
        /// while the fields are cleared and loaded one template at a time, then resumed in the
        /// finally. The type and value are set last, for the last template loaded. The finally also
        /// sets FieldCleared, so the Check*State methods run next in the post-process pass, and
        /// checks the configuration warning.
        /// </summary>
        protected override void FillInFields()
        {
            if (Initializing)
            {
                return;
            }

            // Loading a hidden page is deferred until it becomes visible.
            if (!Visible)
            {
                FillInFieldsOnVisibleChange = true;
                return;
            }
            try
            {
                FillingInFields = true;
                Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);
                // Layout is suspended for the page and its list controls so the many field changes
                // repaint once.
                SuspendLayout();
                // Turn off any repainting while filling in the fields:
                txtSettings.SuspendLayout();
                cmbProperties.SuspendLayout();
                cmbDataReference.SuspendLayout();
                cmbValueType.SuspendLayout();
                cmbUOM.SuspendLayout();

                AFAttributeTemplate template = mAFObject as AFAttributeTemplate;
                AFAttributeTemplate firstTemplate = GetAttributeTemplate();
                // A change of database reloads the value cell's database and the type list,
                // because both come from the database.
                if (firstTemplate != null && mDatabase != firstTemplate.Database)
                {
                    mDatabase = firstTemplate.Database;
                    valueValue.AFDatabase = mDatabase;
                    cmbValueType.InitializeObject(mDatabase);
                }

                // Clearing with the first template also seeds the categories intersection from its
                // database.
                ClearFields(firstTemplate);
                // lets get the default uom.  This will fill in the uom field with this UOM first.
                FillUOMCombo(firstTemplate);


                bool bInit = true;
                if (template != null)
                {
                    // The first load of the cell is not tested as a duplicate; from the second
                    // template of a list on, duplicate tests are on.
                    valueValue.TestForDuplicateInitializeObject = false;
                    FillDataReferencesCombo(template.Database);
                    SetDataReferenceField(template);
                    SetNameField(template);
                    SetDescriptionField(template);
                    SetUOMField(template);
                    SetPropertyFields(template, false);
                    SetCategorieField(template);
                }
                else if (mObjects != null && mObjects.Length > 0)
                {
                    // The names come from the whole list at once, and the other fields per
                    // template.
                    SetNameField(mObjects);
                    bool bFillCombos = false;
                    valueValue.TestForDuplicateInitializeObject = false;
                    for (int i = 0; i < mObjects.Length; i++)
                    {
                        template = mObjects[i] as AFAttributeTemplate;
                        if (template != null)
                        {
                            // The plug-in list is filled from the first template's database only.
                            if (!bFillCombos)
                            {
                                FillDataReferencesCombo(template.Database);
                                bFillCombos = true;
                            }
                            SetDescriptionField(template);
                            SetDataReferenceField(template);
                            SetUOMField(template);
                            SetPropertyFields(template, mObjects.Length > 1);
                            SetCategorieField(template);
                            // Turned on after the first template, so later templates are tested
                            // against what the cell already holds.
                            valueValue.TestForDuplicateInitializeObject = true;
                        }
                    }
                }
                else
                {
                    bInit = false;
                }
                if (bInit)  // to employ the legacy code
                {
                    // Runs the value checks for anything loaded; template is the single template
                    // or the last list entry.
                    CheckValueEditable();

                    CheckHasValueEditor();
                    // SetDataReferenceField already set the type and value per template; these
                    // calls run again for the final template.
                    SetValueTypeField(template);
                    SetValueField(template);
                }
            }
            catch (Exception) { }
            finally
            {
                // Duplicate testing is turned off again for the next load.
                valueValue.TestForDuplicateInitializeObject = false;
                RestoreInitializingState();
                txtSettings.ResumeLayout();
                cmbProperties.ResumeLayout();
                cmbDataReference.ResumeLayout();
                cmbValueType.ResumeLayout();
                cmbUOM.ResumeLayout();
                ResumeLayout();
                ResetValueType = false;
                FillingInFields = false;
                // FieldCleared makes the next ExecutePostProcessEvent apply every Check*State
                // method to the loaded fields.
                FieldCleared = true;
                CheckWarningProvider();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Opens the limit traits editor for the single template; mAFObject is null for a list of
        /// several, and CheckTraitsLinksState disables this link then.
        /// </summary>
        private void btnLimits_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AFAttributeTemplate lastSelectedTemplate = mAFObject as AFAttributeTemplate;
            AFOperations.EditAttributeTraits(this, lastSelectedTemplate, ReadOnly, AFAttributeTraitClass.Limit);
        }

        /// <summary>
        /// Opens the forecast traits editor for the single template, in read-only mode when the
        /// page is read-only.
        /// </summary>
        private void btnPredictions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AFAttributeTemplate lastSelectedTemplate = mAFObject as AFAttributeTemplate;
            AFOperations.EditAttributeTraits(this, lastSelectedTemplate, ReadOnly, AFAttributeTraitClass.Forecast);
        }
    }
}
