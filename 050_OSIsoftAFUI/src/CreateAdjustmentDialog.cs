/*
 * A modal form that asks how a change to an attribute's value should be applied (modify the
 * source, create an input, create an output, or create an adjustment) and takes a comment. It can
 * also show and edit the attribute's value for one case. Callers set Choice as a mask of allowed
 * options, plus DisableChoices, Title, CreateAdjustment, Attribute and AFCase, before the form is
 * shown. InitializeShowDialog then enables the matching radio buttons and loads the stored value
 * into the typed cell through SetValueField. On OK, UpdateTheValue turns the checked button into a
 * single Choice and reloads the stored value under the CheckingForChange flag to compare it with
 * the edit. It writes through SetAdjustedValue only when the two differ, and a failed write keeps
 * the form open.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.UI.PropertyPage;

namespace OSIsoft.AF.UI
{
    internal class CreateAdjustmentDialog : AFFormBase
    {
        /// <summary>
        /// When true, InitializeShowDialog disables all four radio buttons whatever Choice allows.
        /// </summary>
        protected bool mDisableChoices = false;
        /// <summary>
        /// Copied into the Create Adjustment button's Checked state when the form is shown. The
        /// radio handlers keep it in step with the user's selection after that.
        /// </summary>
        protected bool mCreateAdjustment = false;
        protected string mTitle = null;
        /// <summary>
        /// Holds a mask of allowed options before showing, for example 9 for ModifySource plus
        /// CreateAdjustment. UpdateChoice replaces it with the one option that is checked.
        /// </summary>
        protected AdjustmentChoice mChoice = AdjustmentChoice.None;
        /// <summary>
        /// Only the ShowCancelButton setter changes btnCancel.Visible, so this default on its own
        /// hides nothing.
        /// </summary>
        protected bool mShowCancelButton = true;
        /// <summary>
        /// The value row is shown only when both this and mAFCase are non-null at show time.
        /// </summary>
        protected AFAttribute mAttribute = null;
        protected AFCase mAFCase = null;
        protected bool mEnableCreateInputOption = false;

        public CreateAdjustmentDialog()
        {
            InitializeComponent();
            // When an edit is cancelled, the handler reloads the stored value so the cell shows it
            // again instead of the abandoned text.
            valueValue.CancelEdit += new CancelEditEventHandler(valueValue_CancelEdit);
            valueValue.CommitOnEnterKey = false;
            valueValue.CommitOnEnterKeyOnlyOnEditing = false;
            valueValue.IssueCancelIfEditing = true;
            valueValue.UseTodayForDefaultTime = true;
            SetDefaultRegistryKey();
            valueValue.EnabledChanged += new EventHandler(valueValue_EnabledChanged);
        }

        void valueValue_EnabledChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reload errors are swallowed so that cancelling an edit cannot raise out of the event.
        /// </summary>
        void valueValue_CancelEdit(object sender, EventArgs e)
        {
            try
            {
                SetValueField(Attribute, AFCase);
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// The meaning changes with timing: before showing it is a mask of buttons to enable, and
        /// after OK it is the single option that will be applied.
        /// </summary>
        public AdjustmentChoice Choice
        {
            get
            {
                return mChoice;
            }
            set
            {
                mChoice = value;
            }
        }

        [Localizable(true)]
        public string Comment
        {
            get
            {
                return txtComment.Text;
            }
            set
            {
                txtComment.Text = value;
            }
        }

        [Localizable(true)]
        public string Title
        {
            get
            {
                return mTitle;
            }

            set
            {
                mTitle = value;
            }
        }

        public bool DisableChoices
        {
            get
            {
                return mDisableChoices;
            }

            set
            {
                mDisableChoices = value;
            }
        }
            
        /// <summary>
        /// The setter pushes the value to the button at once, so it works both before and after the
        /// form is shown.
        /// </summary>
        public bool ShowCancelButton
        {
            get
            {
                return mShowCancelButton;
            }

            set
            {
                mShowCancelButton = value;
                btnCancel.Visible = value;
            }
        }

        /// <summary>
        /// Setting this after the form is shown has no effect on the radio buttons, which read it
        /// only in InitializeShowDialog.
        /// </summary>
        public bool CreateAdjustment
        {
            get
            {
                return mCreateAdjustment;
            }
            set
            {
                mCreateAdjustment = value;
            }
        }

        /// <summary>
        /// Gets or sets the attribute.
        /// </summary>
        /// <value>The attribute.</value>
        public AFAttribute Attribute
        {
            get
            {
                return mAttribute;
            }
            set
            {
                mAttribute = value;
            }
        }
        /// <summary>
        /// Gets or sets the AF case.
        /// </summary>
        /// <value>The AF case.</value>
        public AFCase AFCase
        {
            get
            {
                return mAFCase;
            }
            set
            {
                mAFCase = value;
            }
        }

        /// <summary>
        /// Runs when the dialog is about to be shown. All properties must be set before this point,
        /// because their values are read only here.
        /// </summary>
        protected override void InitializeShowDialog()
        {
            base.InitializeShowDialog();

            // Each button is enabled when its bit is set in the mask. With Choice = 9, 9&1=1
            // enables Modify Source, 9&2=0 and 9&4=0 disable Input and Output, and 9&8=8 enables
            // Create Adjustment.
            radioButtonModifySource.Enabled = !(DisableChoices) && ((Choice & AdjustmentChoice.ModifySource) != 0);
            radioButtonCreateAdjustment.Enabled = !(DisableChoices) && ((Choice & AdjustmentChoice.CreateAdjustment) != 0);
            radioButtonCreateInput.Enabled = !(DisableChoices) && ((Choice & AdjustmentChoice.CreateInput) != 0);
            radioButtonCreateModifyOutput.Enabled = !(DisableChoices) && ((Choice & AdjustmentChoice.CreateOutput) != 0);
            if (!string.IsNullOrEmpty(Title))
            {
                Text = Title;
            }

            // Setting Checked to true raises the button's CheckedChanged event, which enables the
            // comment box. Setting it to false leaves the other buttons unchecked.
            radioButtonCreateAdjustment.Checked = mCreateAdjustment;

            // The value cell is loaded only when both an attribute and a case are given; otherwise
            // the row is hidden.
            if (Attribute != null && AFCase != null)
            {
                labelValue.Visible = true;
                valueValue.Visible = true;
                valueValue.Enabled = true;
                SetValueField(Attribute, AFCase);
            }
            else
            {
                labelValue.Visible = false;
                valueValue.Visible = false;
            }
        }

        
        /// <summary>
        /// If Modify Source, Create Input and Create Output are all disabled, the adjustment button
        /// is taken out of the tab order.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!radioButtonModifySource.Enabled && !radioButtonCreateInput.Enabled && !radioButtonCreateModifyOutput.Enabled)
            {
                radioButtonCreateAdjustment.TabStop = false;
            }
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            AFHelp.ShowHelpTopic("AF.chm", "GUID-E7EC2CE3-7C19-4CAE-B74A-867661FCF15D.html");
            hevent.Handled = true;
        }

        /// <summary>
        /// Buttons are tested in a fixed order and the first checked one wins. If none is checked,
        /// Choice keeps its earlier value, which may still be a multi-bit mask.
        /// </summary>
        private void UpdateChoice()
        {
            if (radioButtonModifySource.Checked)
            {
                Choice = AdjustmentChoice.ModifySource;
            }
            else if (radioButtonCreateInput.Checked)
            {
                Choice = AdjustmentChoice.CreateInput;
            }
            else if (radioButtonCreateModifyOutput.Checked)
            {
                Choice = AdjustmentChoice.CreateOutput;
            }
            else if (radioButtonCreateAdjustment.Checked)
            {
                Choice = AdjustmentChoice.CreateAdjustment;
            }
        }

        /// <summary>
        /// Returns true only when the value in the cell differs from the value freshly loaded from
        /// the attribute and case. Any error during that comparison gives false.
        /// </summary>
        private bool ValueChanged()
        {
            bool isChanged = false;
            if (Attribute != null && AFCase != null)
            {
                try
                {
                    // The edited object is captured first because the reload below still resets
                    // editor settings on the cell, even though the cell's value is left alone.
                    object editedValue = valueValue.EditedObject;
                    CheckingForChange = true;
                    CheckingForChangeValue = null;

                    // Reloading the stored value while CheckingForChange is set makes any
                    // InitializeValue call route its value into CheckingForChangeValue instead of
                    // reloading the control. If the comparison throws, isChanged stays false and
                    // nothing is saved.
                    SetValueField(Attribute, AFCase);
                    // If SetValueField returns early, or the stored display value is null,
                    // CheckingForChangeValue stays null. In that case any non-null edit counts as
                    // a change.
                    isChanged = !object.Equals(editedValue, CheckingForChangeValue);
                }
                catch (Exception )
                {
                }
                finally
                {
                    // Cleared in finally so that later reloads, such as the one after a cancelled
                    // edit, update the cell again.
                    CheckingForChange = false;
                }
            }

            return isChanged;
        }

        /// <summary>
        /// Returns true when there is nothing to save or the save succeeded. It returns false only
        /// when UpdateValue throws.
        /// </summary>
        private bool UpdateTheValue()
        {
            UpdateChoice();
            bool retVal = true;

            if (Attribute != null && AFCase != null)
            {
                if (ValueChanged())
                {
                    try
                    {
                        // The PI System's current user name is recorded as the creator of the
                        // change, together with the comment box text.
                        UpdateValue(Attribute, AFCase, Choice, Attribute.Database.PISystem.CurrentUserName, Comment);
                    }
                    catch (Exception ex)
                    {
                        // On Cancel the cell's pending edit is discarded. On Retry the edit is
                        // kept. In both cases false is returned so the user can press OK again.
                        if (DrawingHelper.ShowRetryCancel(this.valueValue, UI.Properties.Resources.LABEL_Error, Attribute.Name, ex.Message) == DialogResult.Cancel)
                        {
                            IGridControl gcValue = this.valueValue as IGridControl;
                            if (gcValue != null)
                            {
                                gcValue.CancelTheEditing();
                            }
                        }
                        retVal = false;
                    }
                }
            }
            return retVal;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!UpdateTheValue())
            {
                // btnOK's DialogResult is OK, so resetting it to None is what stops the form from
                // closing after a failed save.
                DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Only the handler of the newly checked button acts. The comment box is enabled only for
        /// Create Adjustment.
        /// </summary>
        private void radioButtonCreateAdjustment_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonCreateAdjustment.Checked)
            {
                this.txtComment.Enabled = true;
                CreateAdjustment = true;
            }
        }

        private void radioButtonModifySource_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonModifySource.Checked)
            {
                this.txtComment.Enabled = false;
                CreateAdjustment = false;
            }
        }

        private void radioButtonCreateInput_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonCreateInput.Checked)
            {
                this.txtComment.Enabled = false;
                CreateAdjustment = false;
            }
        }

        private void radioButtonCreateModifyOutput_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonCreateModifyOutput.Checked)
            {
                this.txtComment.Enabled = false;
                CreateAdjustment = false;
            }
        }

        #region AFValueTerminalAttributeTableDlg
        /// <summary>
        /// While true, InitializeValue stores values in CheckingForChangeValue instead of loading
        /// them into the cell. ValueChanged sets it only around its own reload.
        /// </summary>
        bool CheckingForChange
        {
            get;
            set;
        }

        object CheckingForChangeValue
        {
            get;
            set;
        }
        
        /// <summary>
        /// Every load of the cell goes through here, so a comparison reload never overwrites what
        /// the user typed.
        /// </summary>
        private void InitializeValue(object value)
        {
            if (!CheckingForChange)
            {
                valueValue.InitializeObject(value);
            }
            else
            {
                CheckingForChangeValue = value;
            }
        }

        /// <summary>
        /// Loads the value of the attribute for the case into the cell. It sets the cell's array
        /// type, read-only state and editor flag, and shows errors through errorProvider. It does
        /// nothing when either argument is null or the attribute is not valid.
        /// </summary>
        private void SetValueField(AFAttribute attribute, AFCase afcase)
        {
            if (attribute != null && afcase != null)
            {
                if (!AFFormBase.AFValid(attribute))
                {
                    return;
                }

                // Holds the result of IsASupportedDisplayType. The catch block uses it to decide
                // whether the cell is made read-only after an error.
                bool retryValue = false; /// Whether to retry the value later, or not.
                try
                {
                    // Editor state is reset before each load so that settings from an earlier
                    // attribute do not carry over.
                    valueValue.HasValueEditor = false;
                    valueValue.ValueEditorTag = null;
                    Type attributeArrayBaseType = typeof(object);
                
                    bool readOnly = true;
                    Type attrValueControl = null;

                    valueValue.UnderlyingArrayType = attributeArrayBaseType;

                    Exception innerException = null;
                    // An exception reported through the out parameter is rethrown so the catch
                    // below can show its message in the cell.
                    retryValue = AFPropertyPage.IsASupportedDisplayType(attribute, out innerException);
                    if (innerException != null)
                    {
                        throw innerException;
                    }

                    /// Get the Type of the control we'll be using to represent the attribute's value
                    Type valueControlType = AFHelper.GetValueEditorType(attribute);
                    valueValue.HasValueEditor = (valueControlType != null);
                    attrValueControl = valueControlType;

                    AFValue theValue = AFPropertyPage.GetTheAFValue(afcase, attribute);

                    // When there is no value, the cell keeps its earlier content. During a
                    // comparison, CheckingForChangeValue stays null.
                    if (theValue == null)
                    {
                        //Set to no value
                        return;
                    }

                    bool vqIsGood = theValue.IsGood;

                    object displayValue = AFPropertyPage.GetValueDisplay(theValue, attribute, AFPropertyPage.GetTheDisplayUOM(attribute));
                    
                    
                    // A display value that fails validation is treated as null for the checks
                    // below.
                    if (!AFFormBase.AFValid(displayValue))
                    {
                        displayValue = null;
                    }
                    
                    AFType attributeType = AFPropertyPage.GetTheAttributeType(theValue, attribute, afcase, true);

                    /// Test for whether the type of the underlying value object and the Attribute is not the same.
                    if (vqIsGood && !attributeType.IsVariant && (displayValue != null))
                    {
                        AFType valueObjType = new AFType(theValue.Value);
                        // check if the Attribute type is NOT the same as the object type
                        if (
                            (attributeType != valueObjType)
                            &&
                            // check if the Attribute type is NOT a type inherited from the object type
                            (!attributeType.BaseType.IsInstanceOfType(theValue.Value))
                            &&
                            // the displayValue may not throw an exception, but display string will
                            // look like 'Cannot convert...' in reference elements
                            (!attribute.IsExcluded)
                            )
                        {
                            errorProvider.SetError(valueValue, UI.Properties.Resources.ERR_ValueAndTypeMismatch);
                        }
                    }

                    AFType displayValueType = new AFType(displayValue);
                    AFType attributeAFType = new AFType(attribute.Type);

                    string exceptionMessage = null;

                    /// Initialize the UI control with being either as an object, or as an array of objects
                    /// typed as per the Type.
                    if (vqIsGood)
                    {
                        // For enumeration values the enumeration set is attached to the type, so
                        // the cell can find the set's members.
                        if (displayValueType.IsEnumerationValue)
                        {
                            AFEnumerationValue evd = displayValue as AFEnumerationValue;
                            if (evd != null)
                            {
                                // scope is a little difficult, so pass in the set if available since the table may not be
                                displayValueType.OriginalObject = evd.EnumerationSet;
                            }
                        }

                        // A typed, non-variant attribute sets the element type the cell uses for
                        // arrays; otherwise it stays object.
                        if ((attributeAFType != null) && (!attributeAFType.IsVariant))
                        {
                            valueValue.UnderlyingArrayType = attributeAFType.BaseType;
                        }
                    }
                    else
                    {
                        // Bad quality: the display value may carry an error as a string or an
                        // Exception, and its message is shown through errorProvider.
                        if( attributeAFType != null )
                            valueValue.UnderlyingArrayType = attributeAFType.BaseType;
                        else
                            valueValue.UnderlyingArrayType = typeof(object );
                        
                        if (displayValue is string)
                        {
                            exceptionMessage = displayValue.ToString();
                        }
                        else if (displayValue is Exception)
                        {
                            exceptionMessage = ((Exception)displayValue).Message;
                        }

                        if (!string.IsNullOrEmpty(exceptionMessage))
                        {
                            errorProvider.SetError(valueValue, exceptionMessage);
                        }
                    }

                    // The display value is passed through the enumeration-set check after the
                    // error handling above and before it is loaded.
                    displayValue = AFPropertyPage.CheckTheEnumerationSet(displayValue, attribute);

                    if (vqIsGood)
                    {
                        if (displayValue != null)
                        {
                            if (vqIsGood || (!attributeAFType.IsAnObjectType && !attributeAFType.IsArray))
                            {
                                InitializeValue(displayValue);
                            }
                            else
                            {
                                object tableObject = OSIsoft.AF.UI.PropertyPage.AFTableGridPage.GetDefaultTableObject(attributeAFType);

                                InitializeValue(tableObject);
                            }
                        }
                        else if (!CheckingForChange)
                        {
                            OSIsoft.AF.UI.PropertyPage.AFAttributesPage.InitializeNullValue(valueValue, attribute, theValue, attributeAFType, afcase);
                        }
                    }
                    else
                    {
                        if (exceptionMessage != null)
                        {
                            // For a non-boolean type the cell is set up with the type and its text
                            // is replaced by the message. Boolean attributes get the message as
                            // the value itself.
                            if ((attributeAFType != null) && !(attributeAFType.IsBoolean))
                            {
                                InitializeValue(attributeAFType);
                                if (!CheckingForChange)
                                    valueValue.Text = exceptionMessage;
                            }
                            else
                            {
                                InitializeValue(exceptionMessage);
                            }
                        }
                        else
                        {
                            InitializeValue(displayValue);
                        }
                    }

                    /// if control is readonly, don't initialize with unknown types
                    if (!valueValue.ReadOnly && !(displayValue is Exception))
                    {
                        bool statusReadOnly = displayValueType.IsVariant;
                        bool supportedType = AFPropertyPage.IsASupportedType(displayValue, attribute);
                        statusReadOnly = statusReadOnly || (!supportedType);

                        if (valueValue.ReadOnly != statusReadOnly)
                        {
                            valueValue.ReadOnly = statusReadOnly;
                        }
                    }

                    // The editor flag is set again at the end, because the loads above may have
                    // changed the cell's state.
                    valueValue.HasValueEditor = (readOnly && (attrValueControl != null));
                    if (!readOnly)
                    {
                        valueValue.ReadOnly = true;
                    }
                }
                catch (Exception ex)
                {
                    InitializeValue(ex.Message);
                    if (!retryValue)
                    {
                        valueValue.ReadOnly = true;
                    }
                    errorProvider.SetError(valueValue, ex.Message);
                }
            }
        }

        /// <summary>
        /// Non-array cells are converted to the attribute's value type, while array cells pass
        /// their edited object as is. It returns SetAdjustedValue's result, which UpdateTheValue
        /// ignores. Exceptions propagate to UpdateTheValue's retry prompt.
        /// </summary>
        private bool UpdateValue(AFAttribute attribute, AFCase afcase, AdjustmentChoice choice, string creator, string comment)
        {
            bool updated = false;
            if (AFFormBase.AFValid(attribute) && AFFormBase.AFValid(afcase))
            {
                object newVal = null;
                if (!valueValue.IsArray)
                {
                    newVal = AFPropertyPage.ChangeToTheAFValueType(attribute, valueValue);
                }
                else
                {
                    newVal = valueValue.EditedObject;
                }

                updated = AFPropertyPage.SetAdjustedValue(afcase, newVal, attribute, null, AFPropertyPage.GetTheDisplayUOM(attribute), creator, comment, choice);
            }

            return updated;
        }

        #region Framework generated methods and Data
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container, which owns errorProvider, and then lets the base
            // form dispose its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Each option is a distinct power of two, so several can be combined in Choice and tested
        /// with a bitwise AND.
        /// </summary>
        internal enum AdjustmentChoice
        {
            None = 0,
            ModifySource = 1,
            CreateInput = 2,
            CreateOutput = 4,
            CreateAdjustment = 8
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateAdjustmentDialog));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButtonCreateAdjustment = new System.Windows.Forms.RadioButton();
            this.radioButtonCreateModifyOutput = new System.Windows.Forms.RadioButton();
            this.radioButtonCreateInput = new System.Windows.Forms.RadioButton();
            this.radioButtonModifySource = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.txtComment = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.labelValue = new System.Windows.Forms.Label();
            this.valueValue = new OSIsoft.AF.UI.AFValueTypedCell();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButtonCreateAdjustment);
            this.groupBox1.Controls.Add(this.radioButtonCreateModifyOutput);
            this.groupBox1.Controls.Add(this.radioButtonCreateInput);
            this.groupBox1.Controls.Add(this.radioButtonModifySource);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // radioButtonCreateAdjustment
            // 
            resources.ApplyResources(this.radioButtonCreateAdjustment, "radioButtonCreateAdjustment");
            this.radioButtonCreateAdjustment.Name = "radioButtonCreateAdjustment";
            this.radioButtonCreateAdjustment.TabStop = true;
            this.radioButtonCreateAdjustment.UseVisualStyleBackColor = true;
            this.radioButtonCreateAdjustment.CheckedChanged += new System.EventHandler(this.radioButtonCreateAdjustment_CheckedChanged);
            // 
            // radioButtonCreateModifyOutput
            // 
            resources.ApplyResources(this.radioButtonCreateModifyOutput, "radioButtonCreateModifyOutput");
            this.radioButtonCreateModifyOutput.Name = "radioButtonCreateModifyOutput";
            this.radioButtonCreateModifyOutput.TabStop = true;
            this.radioButtonCreateModifyOutput.UseVisualStyleBackColor = true;
            this.radioButtonCreateModifyOutput.CheckedChanged += new System.EventHandler(this.radioButtonCreateModifyOutput_CheckedChanged);
            // 
            // radioButtonCreateInput
            // 
            resources.ApplyResources(this.radioButtonCreateInput, "radioButtonCreateInput");
            this.radioButtonCreateInput.Name = "radioButtonCreateInput";
            this.radioButtonCreateInput.TabStop = true;
            this.radioButtonCreateInput.UseVisualStyleBackColor = true;
            this.radioButtonCreateInput.CheckedChanged += new System.EventHandler(this.radioButtonCreateInput_CheckedChanged);
            // 
            // radioButtonModifySource
            // 
            resources.ApplyResources(this.radioButtonModifySource, "radioButtonModifySource");
            this.radioButtonModifySource.Name = "radioButtonModifySource";
            this.radioButtonModifySource.TabStop = true;
            this.radioButtonModifySource.UseVisualStyleBackColor = true;
            this.radioButtonModifySource.CheckedChanged += new System.EventHandler(this.radioButtonModifySource_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtComment
            // 
            resources.ApplyResources(this.txtComment, "txtComment");
            this.txtComment.Name = "txtComment";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // labelValue
            // 
            resources.ApplyResources(this.labelValue, "labelValue");
            this.labelValue.Name = "labelValue";
            // 
            // valueValue
            // 
            resources.ApplyResources(this.valueValue, "valueValue");
            this.valueValue.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.valueValue.DropImmediately = false;
            this.valueValue.Name = "valueValue";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // CreateAdjustmentDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.labelValue);
            this.Controls.Add(this.valueValue);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtComment);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateAdjustmentDialog";
            this.ShowIcon = false;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Designer fields
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButtonCreateAdjustment;
        private System.Windows.Forms.RadioButton radioButtonCreateModifyOutput;
        private System.Windows.Forms.RadioButton radioButtonCreateInput;
        private System.Windows.Forms.RadioButton radioButtonModifySource;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtComment;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label labelValue;
        /// <summary>
        /// The typed value cell that SetValueField loads and UpdateValue reads.
        /// </summary>
        AFValueTypedCell valueValue;

        #endregion

        #endregion
        #endregion

        /// <summary>
        /// ErrorProvider for displaying property value validation errors
        /// </summary>
        public ErrorProvider errorProvider;
        #endregion
    }
}
