/*
 * Property page for one or more attributes selected in a grid. Setting Attributes or AFObject
 * reduces the input to distinct attributes, decides whether the selection really changed, and
 * calls FillInFields. FillInFields fills each field from the text the attributes share, through
 * Common, and the value cell through FillInValue. Edits reach UpdateNames, UpdateDescriptions and
 * UpdateValues from the Validating and Commit handlers when ImmediateUpdate allows it, or from
 * Save. CheckReadOnlyState works out which fields may be edited after every fill and every
 * read-only change.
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
using OSIsoft.AF.Analysis;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// The properties window of the attributes highlighted in a grid: name, description,
    /// categories, value type, default unit, data reference with its settings, and the value.
    /// Name (one attribute, not from a template), description (no attribute from a template) and
    /// value (where the user may write data) can be edited; the grid writes them at once
    /// (<see cref="AFPropertyPage.WriteChangesImmediately"/>), otherwise <see cref="Save"/> does.
    /// With several attributes a field shows a value only when all of them agree.
    /// </summary>
    public class AFAttributesPage : AFPropertyPage
    {
        /// <summary>
        /// The distinct attributes shown; after Attributes is first set it is never null, only
        /// empty for no selection.
        /// </summary>
        private object[] mObjects;
        /// <summary>
        /// Both flags are computed by FillInFields and read by CheckReadOnlyState, so a fill must
        /// run before the read-only check means anything.
        /// </summary>
        private bool mbNamesEditable;
        private bool mbDescriptionsEditable;

        private System.ComponentModel.IContainer components;
        private Label labelName;
        private AFTextBoxCtrl valueName;
        private Label labelDescription;
        private AFTextBoxCtrl valueDescription;
        private Label labelCategories;
        private TextBox txtCategories;
        private Label labelValueType;
        private TextBox txtValueType;
        private Label labelUOM;
        private TextBox txtUOM;
        private Label labelDataReference;
        private TextBox txtDataReference;
        private Label labelSettings;
        private TextBox txtSettings;
        private Label labelValue;
        private AFValueTypedCell valueValue;
        private ErrorProvider errorProvider;

        public AFAttributesPage()
        {
            InitializeComponent();
            msTitle = OSIsoft.AF.UI.Properties.Resources.TITLE_General;

            valueName.Commit += new CommitEventHandler(valueName_Commit);
            valueName.Validating += new CancelEventHandler(valueName_Validating);
            valueName.CancelEdit += new CancelEditEventHandler(field_CancelEdit);
            valueDescription.Commit += new CommitEventHandler(valueDescription_Commit);
            valueDescription.Validating += new CancelEventHandler(valueDescription_Validating);
            valueDescription.CancelEdit += new CancelEditEventHandler(field_CancelEdit);
            valueValue.Commit += new CommitEventHandler(valueValue_Commit);
            valueValue.Validating += new CancelEventHandler(valueValue_Validating);
            valueValue.CancelEdit += new CancelEditEventHandler(field_CancelEdit);

            SetUpdateImmediately();
            SetNameTextBox(valueName);
        }

        #region Objects

        /// <summary>
        /// The attributes shown (null or empty clears the page). Duplicates count once; with
        /// exactly one attribute the page also has it as its <see cref="AFPropertyPage.AFObject"/>.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
        public object[] Attributes
        {
            get { return mObjects; }
            set
            {
                // Keeps the previous selection, the single object or else the whole array, so it
                // can be compared with the new one below.
                object oldObject = mAFObject != null ? mAFObject : mObjects;
                List<object> distinct = new List<object>();
                if (value != null)
                {
                    foreach (object item in value)
                    {
                        // Non-attributes are dropped and duplicates keep their first position;
                        // e.g. {A, B, A, an element} becomes {A, B}.
                        if (item is AFAttribute && !distinct.Contains(item))
                            distinct.Add(item);
                    }
                }
                mObjects = distinct.ToArray();
                // A single attribute becomes the page's object; two or more leave it null, and the
                // array stands for the selection.
                object newObject = (mObjects.Length == 1) ? mObjects[0] : null;
                // same is true when the selection did not change, e.g. the same attribute set
                // again while the user is typing a value.
                bool same = ObjectsMatch(oldObject, newObject != null ? newObject : (object)mObjects);
                mAFObject = newObject;
                if (newObject != null)
                    AddObjectEvent(newObject);
                mIsValidAFObject = mObjects.Length > 0;
                // An unchanged selection whose value cell is being edited is not refilled, so the
                // typed value survives; any other assignment refills every field.
                if (!same || !valueValue.Editing)
                    FillInFields();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
        public override object AFObject
        {
            get { return mAFObject; }
            // A single object goes through Attributes, so null clears the page and a non-attribute
            // leaves an empty selection.
            set { Attributes = (value != null) ? new object[] { value } : null; }
        }

        /// <summary>The object checked out before the attributes are edited (the element owning the list).</summary>
        internal void SetAFParentCheckOutObject(object afobject)
        {
            SaveCheckOutObject(afobject);
        }

        private List<AFAttribute> GetAttributes()
        {
            List<AFAttribute> attributes = new List<AFAttribute>();
            if (mObjects != null)
            {
                foreach (object item in mObjects)
                {
                    AFAttribute attribute = item as AFAttribute;
                    // Attributes that are no longer valid are skipped on every call, so the result
                    // can be shorter than mObjects.
                    if (AFValid(attribute))
                        attributes.Add(attribute);
                }
            }
            return attributes;
        }

        /// <summary>The text all the attributes share for the field, or null when they differ.</summary>
        private static string Common(List<AFAttribute> attributes, Func<AFAttribute, string> text)
        {
            // The first attribute's text seeds the answer and every other must match it ordinally;
            // e.g. descriptions Flow and Flow give Flow, Flow and flow give null. An empty list
            // also gives null.
            string common = null;
            for (int i = 0; i < attributes.Count; i++)
            {
                string current;
                try
                {
                    // Null text and a getter that throws both count as empty, so such an attribute
                    // agrees with one whose text is really empty.
                    current = text(attributes[i]) ?? string.Empty;
                }
                catch (Exception)
                {
                    current = string.Empty;
                }
                if (i == 0)
                    common = current;
                else if (!string.Equals(common, current, StringComparison.Ordinal))
                    return null;
            }
            return common;
        }

        #endregion

        #region Fill in

        protected override void FillInFields()
        {
            // Nothing is filled while Initializing is set.
            if (Initializing) return;
            try
            {
                FillingInFields = true;
                SaveInitializingState(true);
                List<AFAttribute> attributes = GetAttributes();

                // Renaming needs exactly one attribute that has no template.
                mbNamesEditable = attributes.Count == 1 && attributes[0].Template == null;
                // One attribute shows its own name; several show the shared name or empty text.
                valueName.InitializeObject(attributes.Count == 1 ? attributes[0].Name : (Common(attributes, a => a.Name) ?? string.Empty));
                valueName.Uninitialized = false;

                // Descriptions are editable only when no selected attribute has a template, and
                // never for an empty selection.
                mbDescriptionsEditable = attributes.Count > 0 && attributes.TrueForAll(a => a.Template == null);
                valueDescription.InitializeObject(Common(attributes, a => a.Description) ?? string.Empty);
                valueDescription.Uninitialized = false;

                txtCategories.Text = Common(attributes, a => a.CategoriesString) ?? string.Empty;
                // Type, unit and data reference are compared by their display text, so attributes
                // with no unit or no data reference agree on empty text.
                txtValueType.Text = Common(attributes, a => new AFType(a.Type).ToString()) ?? string.Empty;
                txtUOM.Text = Common(attributes, a => a.DefaultUOM != null ? a.DefaultUOM.Abbreviation : string.Empty) ?? string.Empty;
                txtDataReference.Text = Common(attributes, a => a.DataReferencePlugIn != null ? a.DataReferencePlugIn.Name : string.Empty) ?? string.Empty;
                txtSettings.Text = Common(attributes, a => a.ConfigString) ?? string.Empty;
                // Runs after the settings text is set, because the scroll bars depend on that
                // text's measured size.
                AFAttributesPage.SetScrollBars(txtSettings);

                FillInValue(attributes);
                // Runs after the editable flags are computed above, because it reads them.
                CheckReadOnlyState();
            }
            catch (Exception)
            {
            }
            finally
            {
                // Restored in finally so an exception partway through still ends the filling
                // state; fields set before it keep their new text.
                RestoreInitializingState();
                FillingInFields = false;
            }
        }

        /// <summary>
        /// Shows the value of the attribute (one attribute), or the value all attributes share;
        /// a bad value shows its message in the error provider.
        /// </summary>
        private void FillInValue(List<AFAttribute> attributes)
        {
            // Clears any earlier error first so an old message does not remain once the value is
            // good.
            errorProvider.SetError(valueValue, string.Empty);
            if (attributes.Count == 0)
            {
                valueValue.InitializeObject(null);
                return;
            }
            // When the page's context is a case, values are read for that case; otherwise afcase
            // is null.
            AFCase afcase = AFContext as AFCase;
            AFAttribute attribute = attributes[0];
            AFValue theValue = AFPropertyPage.GetTheAFValue(afcase, attribute);
            // Several attributes show a value only when every value's text matches the first; e.g.
            // 5 and 5 show 5, while 5 and 6 show empty text. Values that are all null compare as
            // empty and go on to the null handling below.
            if (attributes.Count > 1)
            {
                string first = (theValue != null && theValue.Value != null) ? theValue.Value.ToString() : null;
                string common = Common(attributes, a =>
                {
                    AFValue v = AFPropertyPage.GetTheAFValue(afcase, a);
                    return (v != null && v.Value != null) ? v.Value.ToString() : null;
                });
                if (common == null || !string.Equals(common, first ?? string.Empty, StringComparison.Ordinal))
                {
                    valueValue.InitializeObject(string.Empty);
                    return;
                }
            }
            AFType attributeAFType = new AFType(attribute.Type);
            // No value at all shows the empty value of the attribute's type.
            if (theValue == null)
            {
                InitializeNullValue(valueValue, attribute, null, attributeAFType, afcase);
                return;
            }
            object displayValue = AFPropertyPage.GetValueDisplay(theValue, attribute, AFPropertyPage.GetTheDisplayUOM(attribute));
            // A bad value puts its message beside the cell, and the cell shows the empty value of
            // the type.
            if (!theValue.IsGood)
            {
                string message = (displayValue is Exception) ? ((Exception)displayValue).Message : Convert.ToString(displayValue);
                if (!string.IsNullOrEmpty(message))
                    errorProvider.SetError(valueValue, message);
                InitializeNullValue(valueValue, attribute, theValue, attributeAFType, afcase);
                return;
            }
            displayValue = AFPropertyPage.CheckTheEnumerationSet(displayValue, attribute);
            // Only a fixed type sets the cell's underlying array type; a variant type leaves it as
            // it was.
            if (!attributeAFType.IsVariant)
                valueValue.UnderlyingArrayType = attributeAFType.BaseType;
            if (displayValue != null)
                valueValue.InitializeObject(displayValue);
            else
                InitializeNullValue(valueValue, attribute, theValue, attributeAFType, afcase);
        }

        /// <summary>
        /// Puts the empty value of the attribute's type in the value control: an empty text for
        /// strings, the type itself for object types (the control offers its editor), the base
        /// type for other values; a missing type makes the control read-only.
        /// </summary>
        internal static void InitializeNullValue(AFValueTypedCell valueTypedControl, AFAttribute attribute, AFValue value, AFType attributeType, AFCase afcase)
        {
            if (valueTypedControl == null)
                return;
            AFType type = attributeType;
            // A missing or variant type is worked out from the value and attribute, so the empty
            // value fits what the attribute holds.
            if (type == null || type.IsVariant)
            {
                type = AFPropertyPage.GetTheAttributeType(value, attribute, afcase, true);
            }
            if (type == null)
            {
                valueTypedControl.InitializeObject(null);
                return;
            }
            // The cell never loses read-only here; a missing type can only add it.
            valueTypedControl.ReadOnly = valueTypedControl.ReadOnly || type.IsMissingType;
            // The branches are tried in order, so an original object from the type wins over every
            // base-type choice.
            if (type.OriginalObject != null)
            {
                valueTypedControl.InitializeObject(type.OriginalObject);
            }
            else if (type.IsString)
            {
                valueTypedControl.InitializeObject(string.Empty);
            }
            else if (type.IsAnObjectType && !type.IsVariant)
            {
                valueTypedControl.InitializeObject(type.BaseType);
            }
            else if (!type.IsVariant && !AFType.IsObjectType(type.BaseType))
            {
                valueTypedControl.InitializeObject(type.BaseType);
            }
            else
            {
                valueTypedControl.InitializeObject(null);
            }
        }

        /// <summary>Reads the value of the attribute(s) again (the grid calls it when new values arrived).</summary>
        internal void UpdateTheValueField()
        {
            // Skipped while the user is editing the value, so arriving data does not replace typed
            // text.
            if (valueValue.Editing)
                return;
            try
            {
                SaveInitializingState(true);
                FillInValue(GetAttributes());
                CheckReadOnlyState();
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        private void CheckReadOnlyState()
        {
            List<AFAttribute> attributes = GetAttributes();
            // The page's read-only state overrides the editable flags from the last fill.
            valueName.ReadOnly = ReadOnlyState || !mbNamesEditable;
            valueDescription.ReadOnly = ReadOnlyState || !mbDescriptionsEditable;
            // The value is writable only when every attribute can take data; e.g. one attribute
            // whose data reference cannot set values makes the whole field read-only.
            bool valueWritable = attributes.Count > 0 && attributes.TrueForAll(a => CanWriteTheData(a));
            // Even with write rights, a read-only page locks the value as soon as any attribute
            // has no data reference.
            valueValue.ReadOnly = !valueWritable || (ReadOnly && attributes.Exists(a => a.DataReferencePlugIn == null));
        }

        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            base.ReadOnlyUpdated(bReadOnly);
            // The null test skips the check when this runs before the controls exist.
            if (valueName != null)
                CheckReadOnlyState();
        }

        public override void Refresh()
        {
            base.Refresh();
            FillInFields();
        }

        #endregion

        #region Edits

        private void field_CancelEdit(object sender, EventArgs e)
        {
            try
            {
                // Cancelling an edit reloads every field from the attributes, dropping the typed
                // text.
                FillInFields();
            }
            catch (Exception)
            {
            }
        }

        private void valueName_Validating(object sender, CancelEventArgs e)
        {
            // Only an active edit that ImmediateUpdate allows is written here; a failed rename
            // cancels validation, so focus stays in the box.
            if (!valueName.Editing || !ImmediateUpdate(e))
                return;
            e.Cancel = !UpdateNames();
        }

        private void valueName_Commit(object sender, CommitEventArgs e)
        {
            if (!valueName.Editing || !ImmediateUpdate(e))
                return;
            // Commit reports the same outcome through CommitSuccessful.
            e.CommitSuccessful = UpdateNames();
        }

        private void valueDescription_Validating(object sender, CancelEventArgs e)
        {
            if (!valueDescription.Editing || !ImmediateUpdate(e))
                return;
            e.Cancel = !UpdateDescriptions();
        }

        private void valueDescription_Commit(object sender, CommitEventArgs e)
        {
            if (!valueDescription.Editing || !ImmediateUpdate(e))
                return;
            e.CommitSuccessful = UpdateDescriptions();
        }

        private void valueValue_Validating(object sender, CancelEventArgs e)
        {
            if (!valueValue.Editing || !ImmediateUpdate(e))
                return;
            e.Cancel = !UpdateValues();
        }

        private void valueValue_Commit(object sender, CommitEventArgs e)
        {
            if (!valueValue.Editing || !ImmediateUpdate(e))
                return;
            e.CommitSuccessful = UpdateValues();
        }

        /// <summary>Renames the attribute (one attribute only).</summary>
        protected bool UpdateNames()
        {
            List<AFAttribute> attributes = GetAttributes();
            // With zero or several attributes there is nothing to rename, so success is reported.
            if (attributes.Count != 1)
                return true;
            string oldName = attributes[0].Name;
            try
            {
                CommittingChanges = true;
                string name = valueName.EditedObject as string;
                // Empty text and an unchanged name are ignored, so committing without a change
                // writes nothing.
                if (!string.IsNullOrEmpty(name) && !string.Equals(name, oldName, StringComparison.Ordinal))
                    attributes[0].Name = name;
                return true;
            }
            catch (Exception ex)
            {
                // The old name titles the retry prompt; false tells the caller the edit was not
                // applied.
                DisplayRetryCancel(valueName, GetCaption(oldName), ex);
                return false;
            }
            finally
            {
                CommittingChanges = false;
            }
        }

        /// <summary>Gives every attribute the description typed.</summary>
        protected bool UpdateDescriptions()
        {
            // Holds the attribute being updated so the error prompt names the one that failed;
            // attributes updated before it keep the new description.
            string name = null;
            try
            {
                CommittingChanges = true;
                string description = valueDescription.EditedObject as string ?? string.Empty;
                foreach (AFAttribute attribute in GetAttributes())
                {
                    name = attribute.Name;
                    // Null and empty descriptions count as equal, so only real changes are
                    // written.
                    if (!string.Equals(attribute.Description ?? string.Empty, description, StringComparison.Ordinal))
                        attribute.Description = description;
                }
                return true;
            }
            catch (Exception ex)
            {
                DisplayRetryCancel(valueDescription, GetCaption(name), ex);
                return false;
            }
            finally
            {
                CommittingChanges = false;
            }
        }

        /// <summary>
        /// Writes the value typed to every attribute (as an input of the case when the page shows
        /// a case's values), converted to the attribute's type.
        /// </summary>
        protected bool UpdateValues()
        {
            string name = null;
            try
            {
                CommittingChanges = true;
                this.Cursor = Cursors.WaitCursor;
                IGridControl control = valueValue as IGridControl;
                foreach (AFAttribute attribute in GetAttributes())
                {
                    name = attribute.Name;
                    // The typed value is converted separately for each attribute, so attributes of
                    // different types each get a value of their own type.
                    object newValue = ChangeToAFValueType(attribute, control);
                    SetValue(attribute, newValue, AFContext, null);
                }
                return true;
            }
            catch (Exception ex)
            {
                DisplayRetryCancel(valueValue, GetCaption(name), ex);
                return false;
            }
            finally
            {
                // The cursor and the committing flag are reset even after a failure.
                this.Cursor = Cursors.Default;
                CommittingChanges = false;
            }
        }

        public override bool Save()
        {
            if (IsDirty)
            {
                // Validation runs first; then each field still being edited is written in the
                // order name, description, value, and the first failure stops before base.Save.
                if (!Validate(true))
                    return false;
                if (valueName.Editing && !UpdateNames())
                    return false;
                if (valueDescription.Editing && !UpdateDescriptions())
                    return false;
                if (valueValue.Editing && !UpdateValues())
                    return false;
            }
            // Also reached when nothing is dirty, so the base page can finish its own save.
            return base.Save();
        }

        #endregion

        #region Layout

        /// <summary>
        /// Places one label and value at top and returns the next row's top, which is the height
        /// plus 6; e.g. top 3 with height 21 gives 30. Labels sit 3 pixels lower to line up with
        /// the box text.
        /// </summary>
        private int AddRow(int top, Label label, string text, Control value, int height)
        {
            label.AutoSize = true;
            label.BackColor = Color.Transparent;
            label.Text = text;
            label.Location = new Point(3, top + 3);
            value.Location = new Point(86, top);
            value.Size = new Size(138, height);
            value.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(label);
            Controls.Add(value);
            return top + height + 6;
        }

        /// <summary>
        /// Rows stack from top 3: seven rows of 21 add 27 each and the settings row of 42 adds 48,
        /// ending at 240, which becomes the minimum height while the height stays 254.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelName = new Label();
            this.valueName = new AFTextBoxCtrl();
            this.labelDescription = new Label();
            this.valueDescription = new AFTextBoxCtrl();
            this.labelCategories = new Label();
            this.txtCategories = new TextBox();
            this.labelValueType = new Label();
            this.txtValueType = new TextBox();
            this.labelUOM = new Label();
            this.txtUOM = new TextBox();
            this.labelDataReference = new Label();
            this.txtDataReference = new TextBox();
            this.labelSettings = new Label();
            this.txtSettings = new TextBox();
            this.labelValue = new Label();
            this.valueValue = new AFValueTypedCell();
            this.errorProvider = new ErrorProvider(this.components);
            this.SuspendLayout();

            this.valueName.Name = "valueName";
            this.valueName.TabIndex = 1;
            this.valueDescription.Name = "valueDescription";
            this.valueDescription.TabIndex = 3;
            this.txtCategories.Name = "txtCategories";
            this.txtCategories.ReadOnly = true;
            this.txtValueType.Name = "txtValueType";
            this.txtValueType.ReadOnly = true;
            this.txtUOM.Name = "txtUOM";
            this.txtUOM.ReadOnly = true;
            this.txtDataReference.Name = "txtDataReference";
            this.txtDataReference.ReadOnly = true;
            this.txtSettings.Name = "txtSettings";
            this.txtSettings.ReadOnly = true;
            this.txtSettings.Multiline = true;
            this.valueValue.Name = "valueValue";
            this.valueValue.TabIndex = 15;
            this.errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;

            int top = 3;
            top = AddRow(top, labelName, "Name", valueName, 21);
            top = AddRow(top, labelDescription, "Description", valueDescription, 21);
            top = AddRow(top, labelCategories, "Categories", txtCategories, 21);
            top = AddRow(top, labelValueType, "Value Type", txtValueType, 21);
            top = AddRow(top, labelUOM, "Default UOM", txtUOM, 21);
            top = AddRow(top, labelDataReference, "Data Reference", txtDataReference, 21);
            top = AddRow(top, labelSettings, "Settings", txtSettings, 42);
            top = AddRow(top, labelValue, "Value", valueValue, 21);

            this.AutoScaleMode = AutoScaleMode.Font;
            this.MinimumSize = new Size(228, top);
            this.Size = new Size(228, Math.Max(254, top));
            this.Name = "AFAttributesPage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the container also disposes the error provider created with it.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Whether the user may write values of the attribute even where its configuration is locked:
        /// its data reference takes values and the user has the write-data right on its element (the right of other owners is checked by the server).
        /// </summary>
        internal static bool CanWriteTheData(AFAttribute attribute)
        {
            // An attribute that is no longer valid cannot be written.
            if (!AFValid(attribute))
                return false;
            // A data reference without SetValue support refuses writes; an attribute with no data
            // reference passes this test.
            if (attribute.DataReferencePlugIn != null && (attribute.SupportedMethods & AFDataReferenceMethod.SetValue) == AFDataReferenceMethod.None)
                return false;
            try
            {
                AFElement element = attribute.Element as AFElement;
                // No owning element or no security object allows the write, and a security check
                // that throws denies it.
                return element == null || element.Security == null || element.Security.CanWriteData;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Whether giving the attribute the date type should start its value at today: only for a
        /// changed, static (not data-referenced) value that does not already hold a date text.
        /// </summary>
        internal static bool ConvertToDefaultTime(AFAttribute attribute, AFType newType, object context)
        {
            // Only a change to a date type can qualify.
            if (!AFValid(attribute) || newType == null || !newType.IsDate)
                return false;
            // Data-referenced attributes and attributes already of that type keep their value.
            if (attribute.DataReference != null || attribute.Type == newType.VarType)
                return false;
            // Array types always qualify without looking at the current value.
            if (newType.IsArray)
                return true;
            AFValue value = GetValue(attribute, context, null);
            string text = value != null ? value.Value as string : null;
            DateTime date;
            // Text that DateTime.TryParse accepts keeps its value; a non-text value, no value or
            // unparsable text returns true.
            return !(text != null && DateTime.TryParse(text, out date));
        }

        /// <summary>Gives a static date attribute today as its value when it has none yet.</summary>
        internal static void SetDefaultTime(AFAttribute attribute, object context)
        {
            if (!AFValid(attribute) || attribute.DataReference != null)
                return;
            AFType type = new AFType(attribute.Type);
            if (!type.IsDate)
                return;
            AFValue value = GetValue(attribute, context, null);
            object current = value != null ? value.Value : null;
            // A missing value and the AF minimum date both count as having no value yet.
            if (current == null || AFAttributeTemplatesPage.IsMinimumAFSDKDateTime(current))
            {
                DateTime today = AFType.GetToday(false);
                // An array type gets a one-item array holding today.
                object newValue = type.IsArray ? (object)new DateTime[] { today } : today;
                SetValue(attribute, newValue, context, null);
            }
        }

        /// <summary>Shows scroll bars in a settings text box only when its text needs more than one line.</summary>
        internal static void SetScrollBars(TextBox textBox)
        {
            if (textBox == null || !textBox.Multiline)
                return;
            // The whole text is measured in the box's font and compared with its client area.
            Size size = TextRenderer.MeasureText(textBox.Text ?? string.Empty, textBox.Font);
            bool tooWide = size.Width > textBox.ClientSize.Width;
            // Any line break counts as too high, even when the text would fit.
            bool tooHigh = size.Height > textBox.ClientSize.Height || (textBox.Text ?? string.Empty).IndexOf('\n') >= 0;
            ScrollBars bars = ScrollBars.None;
            // With word wrap, wide text wraps onto more lines, so it calls for a vertical bar
            // instead of a horizontal one.
            if (tooWide && !textBox.WordWrap)
                bars |= ScrollBars.Horizontal;
            if (tooHigh || (tooWide && textBox.WordWrap))
                bars |= ScrollBars.Vertical;
            // Assigning only on change leaves the scroll bars untouched when they already match.
            if (textBox.ScrollBars != bars)
                textBox.ScrollBars = bars;
        }
    }
}
