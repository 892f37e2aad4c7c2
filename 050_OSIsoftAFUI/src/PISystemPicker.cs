using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// A PI System Picker that provides selection among PI Systems in the <see cref="OSIsoft.AF.PISystems.PISystems"/> collection.
    /// </summary>
    /// <remarks>
    /// <example>
    /// Creating a PSSystemPicker dynamically on a form and connecting to PI System Server.
    /// <para>
    /// <code languages="CS">
    /// using System;
    /// using System.Collections.Generic;
    /// using System.Windows.Forms;
    /// using OSIsoft.AF;
    /// using OSIsoft.AF.UI;
    /// 
    /// namespace PickerExample
    /// {
    ///     public partial class MyPickerForm : Form
    ///     {
    ///         private PISystemPicker systemPicker = null;
    /// 
    ///         public MyPickerForm()
    ///         {
    ///             InitializeComponent();
    ///             // Create and set default AFSystemPicker 
    ///             systemPicker = new PISystemPicker();
    ///             systemPicker.AllowMultipleSelection = false;
    ///             systemPicker.AutoSize = false;
    ///             systemPicker.Focus();
    ///             systemPicker.SelectionObject = PISystems.PISystems.DefaultPISystem;
    ///             systemPicker.AutoSize = true;
    ///             systemPicker.Parent = this;
    ///             systemPicker.Dock = DockStyle.Top;
    ///             systemPicker.ControlChanged += new ControlChangedEventHandler(System_ControlChanged);
    ///         }
    /// 
    ///         private void System_ControlChanged(object sender, EventArgs e)
    ///         {
    ///             AFSelectionInfo selection = systemPicker.AFSelection;
    /// 
    ///             if (selection == null)
    ///                 return;
    /// 
    ///             // now add Database and Element pickers based on selected PI system.
    ///         }
    ///     }
    /// }
    /// </code>
    /// </para>
    /// </example>
    /// </remarks>
    public class PISystemPicker : AFBasePicker
    {
        #region Admin

        /// <summary>
        /// Denotes ways to display the prompt dialog when connecting to PI System(s).
        /// </summary>
        public enum LoginPromptSettingOptions
        {
            /// <summary>
            /// Use prompt dialog setting in Element > AF > UI properties file.
            /// </summary>
            Default = 0,
            /// <summary>
            /// Force no display of the prompt dialog.
            /// </summary>
            NoPrompt = 1,
            /// <summary>
            /// Force to display of the prompt dialog.
            /// </summary>
            Prompt = 2
        }

        /// <summary>
        /// Controls the Prompt dialog when connecting to PI System(s).
        /// </summary>
        public LoginPromptSettingOptions LoginPromptSetting { get; set; } = LoginPromptSettingOptions.Default;

        /// <summary>
        /// Indicated that exclude collectives from PI System collection.
        /// By default, the collectives are included in the PI System collection.
        /// </summary>
        private bool mExcludeCollectives = false;

        /// <summary>
        /// The optional Connect button.
        /// </summary>
        protected AFButton btnConnect;

        /// <summary>
        /// The pickers that depend upon this picker.
        /// </summary>
        protected List<AFBasePicker> mDependentControls;

        private PISystem mLastSelectedPISystem;

        private AFMenu mAFMenu;

        /// <summary>
        /// Whether the connect button is enabled.
        /// </summary>
        protected bool mbEnableConnectButton = true;

        /// <summary>
        /// Whether the connect button is shown.
        /// </summary>
        protected bool mbShowConnectButton = true;

        /// <summary>
        /// Creates a new PI System picker.
        /// </summary>
        public PISystemPicker()
        {
            InitializeComponent();
            AFList = PISystems;
            ListDialogToolTip = Properties.Resources.TT_SystemListDialog;

            // tool bar shown in the list dialog
            ToolStrip = new ToolStrip();
            ToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            // The menu supplies the images for the tool strip buttons, so it must exist before the
            // AddToolBarButton calls below.
            if (mAFMenu == null)
            {
                mAFMenu = new AFMenu();
            }
            mNewPISystem = AddToolBarButton(ToolStrip, AFMenu.MenuCommand.NewPISystem, AFMenu.MenuCommand.NewPISystem);
            mConnect = AddToolBarButton(ToolStrip, AFMenu.MenuCommand.Connect, AFMenu.MenuCommand.Connect);
            mSetAsDefault = AddToolBarButton(ToolStrip, AFMenu.MenuCommand.SetAsDefault, AFMenu.MenuCommand.SetAsDefaultPISystem);
            mProperties = AddToolBarButton(ToolStrip, AFMenu.MenuCommand.Properties, AFMenu.MenuCommand.Properties);
            // No system is selected yet, so only New is enabled, and only when the picker is not
            // read-only.
            EnableToolBarButtons();
            ToolStrip.ItemClicked += new ToolStripItemClickedEventHandler(ToolStrip_ItemClicked);
        }

        /// <summary>
        /// The identity of the objects picked by this picker; it cannot be changed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public override AFIdentity PickerIdentity
        {
            get { return AFIdentity.System; }
            // A system picker always picks PI Systems, so setting the identity always throws.
            set { throw new InvalidOperationException(Properties.Resources.ERR_NotValidOperationForThisControl); }
        }

        #endregion

        #region ToolBar

        // tool bar items
        private ToolStripItem mNewPISystem = null;
        private ToolStripItem mConnect = null;
        private ToolStripItem mProperties = null;
        private ToolStripItem mSetAsDefault = null;
        private object mLastSelection;

        /// <summary>
        /// Enabled implementation of ToolBarEnabled
        /// </summary>
        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            base.ReadOnlyUpdated(bReadOnly);
            EnableToolBarButtons();
        }

        private void EnableToolBarButtons()
        {
            if (mNewPISystem != null)
            {
                mNewPISystem.Enabled = !ReadOnly;
            }

            if (mConnect != null)
            {
                mConnect.Enabled = EnableToolBarConnect();
            }

            if (mSetAsDefault != null)
            {
                mSetAsDefault.Enabled = EnableToolBarSetAsDefault();
            }

            if (mProperties != null)
            {
                mProperties.Enabled = EnableToolBarProperties();
            }
        }

        /// <summary>
        /// The connect item is enabled only for a selected system that is not connected. If the
        /// connection check throws, the item stays enabled so the user can still try to connect.
        /// </summary>
        private bool EnableToolBarConnect()
        {
            PISystem system = mLastSelection as PISystem;
            bool bEnable = true;
            try
            {
                bEnable = (system != null && !AFHelper.Connected(system));
            }
            catch (Exception)
            { }
            return bEnable;
        }

        /// <summary>
        /// Set as default is enabled only when the selection is a system that is not already the
        /// default; if the check throws, the item stays enabled.
        /// </summary>
        private bool EnableToolBarSetAsDefault()
        {
            PISystem system = mLastSelection as PISystem;
            bool bEnable = true;
            try
            {
                bEnable = (system != null && !AFHelper.IsDefaultPISystem(system));
            }
            catch (Exception)
            { }
            return bEnable;
        }

        private bool EnableToolBarProperties()
        {
            PISystem system = mLastSelection as PISystem;
            bool bEnable = true;
            try
            {
                bEnable = (system != null);
            }
            catch (Exception)
            { }
            return bEnable;
        }

        /// <summary>
        /// Treats an image as blank when every pixel matches the top-left pixel; a null image also
        /// counts as blank. If the bitmap cannot be read, the image is treated as not blank so it
        /// is still shown.
        /// </summary>
        private bool IsBlank(Image image)
        {
            if (image == null)
                return true;
            try
            {
                Bitmap bitmap = new Bitmap(image);
                Color first = Color.AliceBlue;
                for (int xx = 0; xx < bitmap.Width; xx++)
                {
                    for (int yy = 0; yy < bitmap.Height; yy++)
                    {
                        Color color = bitmap.GetPixel(xx, yy);
                        // The inner loop breaks right after taking the first pixel, so the rest of
                        // column 0 is never compared; columns 1 and up are checked against it in
                        // full.
                        if (xx == 0 && yy == 0)
                        {
                            first = color;
                            break;
                        }
                        if (color != first)
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null when there is no tool strip or the item cannot be built;
        /// EnableToolBarButtons and the click handler allow for null items.
        /// </summary>
        private ToolStripItem AddToolBarButton(ToolStrip toolStrip, AFMenu.MenuCommand command, object tag)
        {
            if (toolStrip == null)
            {
                return null;
            }
            ToolStripItem item = null;
            try
            {
                // get the button's text, without the shortcuts
                string text = AFMenu.GetMenuText(command, false);

                // create an empty button
                item = toolStrip.Items.Add(text);

                if (item != null)
                {
                    // assign the image, tag, display style? and tooltip
                    item.Tag = tag;
                    item.Image = mAFMenu.GetMenuItem(command).Image;
                    if (item.Image != null)
                    {
                        // A blank image would show as an empty square, so such buttons show text
                        // only.
                        item.DisplayStyle = (IsBlank(item.Image) ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.ImageAndText);
                    }
                    else
                    {
                        item.DisplayStyle = ToolStripItemDisplayStyle.Text;
                    }
                    item.ToolTipText = DrawingHelper.StripAmpersand(text);
                }
            }
            catch (Exception)
            { }
            return item;
        }

        /// <summary>
        /// Disposes this object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (mAFMenu != null)
                {
                    mAFMenu.Dispose();
                    mAFMenu = null;
                }
                if (mLastSelectedPISystem != null)
                {
                    // Detaches from the last tracked system so that it cannot keep this disposed
                    // control alive or call into it.
                    mLastSelectedPISystem.ConnectChanged -= LastSelectionSystem_ConnectChanged;
                    mLastSelectedPISystem.Changed -= LastSelectionSystem_Changed;
                    mLastSelectedPISystem = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handles session events, including "connect", "new element", and "properties".
        /// </summary>
        private void ToolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e == null || e.ClickedItem == null)
            {
                return;
            }

            try
            {
                // Dialogs open over the tool strip's parent when it has one, such as the list
                // dialog, so they stay in front of it; otherwise they open over this picker.
                IWin32Window window = this;

                if (ToolStrip.Parent != null)
                {
                    ToolStrip.Parent.Cursor = Cursors.WaitCursor;
                    window = ToolStrip.Parent;
                }

                if (Equals(e.ClickedItem, mConnect))
                {
                    // Connect
                    PISystem selection = mLastSelection as PISystem;
                    if (selection != null && !AFHelper.Connected(selection))
                    {
                        ConnectUsingLoginPromptSetting(window, selection);
                        // The connect session event handler doesn't properly set the enable flag.
                        // Therefore, need to set it right after the connect.
                        mConnect.Enabled = EnableToolBarConnect();
                    }
                }
                else if (Equals(e.ClickedItem, mNewPISystem))
                {
                    // New PI System
                    PISystem system = AFOperations.NewPISystem(window, PISystems, null, true);
                    if (system != null)
                    {
                        // A newly created system is selected only when the tool strip is hosted in
                        // an AFListDlg.
                        AFListDlg listDlg = ToolStrip.Parent as AFListDlg;
                        if (listDlg != null)
                        {
                            listDlg.SetSelection(system);
                        }
                    }
                }
                else if (Equals(e.ClickedItem, mProperties))
                {
                    // Properties
                    PISystem selection = mLastSelection as PISystem;
                    if (selection != null)
                    {
                        AFOperations.ShowProperties(window, selection, null, null, null, ReadOnly, AFIdentity.Unspecified);
                    }
                }
                else if (Equals(e.ClickedItem, mSetAsDefault))
                {
                    // Set as default
                    PISystem selection = mLastSelection as PISystem;
                    if (selection != null)
                    {
                        AFOperations.SetAsDefault(selection);
                        mSetAsDefault.Enabled = EnableToolBarSetAsDefault();
                    }
                }
            }
            catch (Exception exc)
            {
                DrawingHelper.DisplayErrorMessage(null, OSIsoft.AF.UI.Properties.Resources.LABEL_Error, null, exc);
            }
            finally
            {
                // The wait cursor is cleared in finally, so it is reset even when an operation
                // throws and the error dialog is shown.
                if (ToolStrip.Parent != null)
                {
                    ToolStrip.Parent.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Moves the ConnectChanged and Changed handlers from the previously tracked system to the
        /// new one. Unsubscribing first keeps a deselected system from calling back into this
        /// picker and from holding a reference to it. A null system just detaches.
        /// </summary>
        private void AddLastSelectionConnectEvent(PISystem system)
        {
            if (mLastSelectedPISystem != null)
            {
                mLastSelectedPISystem.ConnectChanged -= LastSelectionSystem_ConnectChanged;
                mLastSelectedPISystem.Changed -= LastSelectionSystem_Changed;
            }

            mLastSelectedPISystem = system;

            if (mLastSelectedPISystem != null)
            {
                mLastSelectedPISystem.ConnectChanged += LastSelectionSystem_ConnectChanged;
                mLastSelectedPISystem.Changed += LastSelectionSystem_Changed;
            }
        }

        private void LastSelectionSystem_Changed(object sender, AFChangedEventArgs e)
        {
            EnableToolBarButtons();
        }

        private void LastSelectionSystem_ConnectChanged(object sender, EventArgs e)
        {
            if (mConnect != null)
            {
                mConnect.Enabled = EnableToolBarConnect();
            }
        }

        /// <summary>
        /// Implemented to update the Read-Only state of the pickers as needed when containing dialog selection is changed.
        /// The strArg is a string representation of the new selected item by the List Form.
        /// </summary>
        public override void SelectionChanged(object sender, object selection)
        {
            base.SelectionChanged(sender, selection);
            mLastSelection = selection;
            if (ToolStrip != null)
            {
                EnableToolBarButtons();
            }

            // Runs after mLastSelection is updated, so handlers fired by the new system see the
            // new selection.
            AddLastSelectionConnectEvent(selection as PISystem);
        }

        #endregion

        #region Dependents

        /// <summary>
        /// Add this AFSystemPicker as a "master" of other AFBasePickers.
        /// When this AFSystemPicker is changed, then all other controls dependent upon it are updated.
        /// </summary>
        internal void AddDependentControl(AFBasePicker picker)
        {
            if (mDependentControls == null)
            {
                mDependentControls = new List<AFBasePicker>();
            }
            if (!mDependentControls.Contains(picker))
            {
                mDependentControls.Add(picker);
            }
        }

        /// <summary>
        /// Remove this AFSystemPicker as a "master" of other AFBasePickers.
        /// When this AFSystemPicker is changed, then all other controls dependent upon it are updated.
        /// </summary>
        internal void RemoveDependentControl(AFBasePicker picker)
        {
            if (mDependentControls == null)
            {
                return;
            }
            if (mDependentControls.Contains(picker))
            {
                mDependentControls.Remove(picker);
            }
        }

        /// <summary>
        /// Is this picker in the DependentControl list.
        /// </summary>
        protected bool IsDependentControl(AFBasePicker picker)
        {
            if (mDependentControls == null)
                return false;
            return mDependentControls.Contains(picker);
        }

        #endregion

        #region Connect Button

        /// <summary>
        /// Adds an AF "Connect" button to allow connecting to the system as an alternate user.
        /// </summary>
        protected void AddConnectButton()
        {
            if (!ShowConnect)
                return;

            // if user has not already added this button via SeButGroup then we can auto-add it
            if (btnConnect == null && mButtonOrder != null && mButtonOrder.Count > 0)
            {
                // get the last visible button to piggy-back on its ordering
                Button lastButton = GetLastButton();

                if (lastButton != null)
                {
                    // add a special button if NOT added by user via SetButGroup
                    btnConnect = new AFButton();
                    ComponentResourceManager resources = new ComponentResourceManager(typeof(AFBasePicker));
                    resources.ApplyResources(btnConnect, "btnProperties");
                    // We are about to add the button to our local collection of buttons AND to the form 
                    //  but we are doing so here before we truely know whether or not it will be visible.
                    //  The reason is that we want to appoint its location and have it inserted into our
                    //  collection of buttons but without causing a possible re-layout.
                    btnConnect.Name = "btnConnect";
                    // Placed one pixel right of the last visible button and at the same tab
                    // position plus one, so it follows that button in layout and keyboard order.
                    btnConnect.Location = new Point(lastButton.Right + 1, -1);
                    btnConnect.Size = new Size(24, btnBegin.Height);
                    btnConnect.TabIndex = lastButton.TabIndex + 1;
                    btnConnect.Parent = this;
                    btnConnect.AutoSize = true;

                    // AccessibleName is used to report this buttons "name" via UIAutomation
                    //  so we need to provide a simple text name w/o any special characters.
                    btnConnect.Text = Properties.Resources.BTN_Connect;

                    try
                    {
                        // Width is fixed at the larger of the current and preferred width so the
                        // localized text fits. AutoSize is turned back on in finally even if
                        // sizing throws.
                        int maxwidth = Math.Max(btnConnect.Size.Width, btnConnect.PreferredSize.Width);
                        btnConnect.AutoSize = false;
                        btnConnect.Width = maxwidth;
                    }
                    catch (Exception)
                    { }
                    finally
                    {
                        btnConnect.AutoSize = true;
                    }

                    btnConnect.AccessibleRole = AccessibleRole.Default;
                    string strippedText = DrawingHelper.StripAmpersandAndColon(btnConnect.Text);
                    btnConnect.AccessibleName = strippedText;
                    btnConnect.AccessibleDescription = strippedText;

                    // Have to hook this in code because we don't know this button at design time.
                    btnConnect.Click += new EventHandler(btnConnect_Click);

                    // Hook these events to allow the AFBasePicker to intercept them and change focus where need be.
                    btnConnect.KeyUp += new KeyEventHandler(BaseDialogControl_KeyUp);
                    btnConnect.KeyDown += new KeyEventHandler(BaseDialogControl_KeyDown);

                    btnConnect.VisibleChoice = ShowConnect;

                    btnConnect.UseVisualStyleBackColor = true;

                    toolTip.SetToolTip(btnConnect, strippedText);

                    // Add this new button as the last button in the collection
                    mButtonOrder.Add(btnConnect);
                    NonFixedWidthButtons[btnConnect] = null;

                    // Add this button to our local collection of controls
                    Controls.Add(btnConnect);
                    // Child index 0 puts the button at the front of the z-order so other child
                    // controls do not cover it.
                    Controls.SetChildIndex(btnConnect, 0);

                    // The new button's enabled state is set right away from the current
                    // selection's connection state.
                    SetConnected();
                }
            }
        }

        /// <summary>
        /// Sets whether the connect button is enabled based upon what <see cref="OSIsoft.AF.PISystems.PISystems"/> is current.
        /// </summary>
        [DefaultValue(true),
        Bindable(true),
        Browsable(true),
        Description("Enable or disable Connect button."),
        Category("AF")]
        public bool EnableConnect
        {
            get { return EnableConnectButton; }
            set
            {
                EnableConnectButton = value;
                SetConnected();
            }
        }

        /// <summary>
        /// Sets whether the connect button is enabled based upon what <see cref="OSIsoft.AF.PISystems.PISystems"/> is current.
        /// </summary>
        protected bool EnableConnectButton
        {
            get { return mbEnableConnectButton; }
            set { mbEnableConnectButton = value; }
        }

        /// <summary>
        /// Set up and initialize all class data upon loading.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (PISystems != null)
            {
                SetPISystems(PISystems);
            }
            ShowTheConnectButton();
        }

        /// <summary>
        /// ToolTip text for the current selection
        /// </summary>
        protected override string GetSelectionToolTip()
        {
            string strToolTip = null;
            PISystem selection = PISystem;
            // A tooltip is built only for a connected system. It shows the user identity, plus the
            // authentication type when one is known, or the system name when there is no user
            // name. It stays null if reading these values throws.
            if (selection != null && selection.ConnectionInfo != null && selection.ConnectionInfo.IsConnected)
            {
                try
                {
                    if (!string.IsNullOrEmpty(selection.CurrentUserName))
                    {
                        string authString = selection.ConnectionInfo.AuthenticationType;
                        if (!string.IsNullOrEmpty(authString))
                        {
                            strToolTip = string.Format(CultureInfo.CurrentCulture, Properties.Resources.TT_ConnectionInfo_AuthenticationInfo, selection.CurrentUserIdentityString, Environment.NewLine, authString);
                        }
                        else
                        {
                            strToolTip = string.Format(CultureInfo.CurrentCulture, Properties.Resources.TT_ConnectionInfo, selection.CurrentUserIdentityString);
                        }
                    }
                    else
                    {
                        strToolTip = selection.Name;
                    }
                }
                catch (Exception)
                { }
            }

            return strToolTip;
        }

        /// <summary>
        /// Updates the enabled state of the buttons based on the selection.
        /// </summary>
        protected override void UpdateButtonsState()
        {
            base.UpdateButtonsState();

            // Update the connect and login buttons
            SetConnected();
        }

        /// <summary>
        /// Sets the enabled state of the connect button based on whether this system is connected.
        /// </summary>
        protected void SetConnected()
        {
            if (btnConnect != null)
            {
                // Enabled only when a system is selected, it is not connected, and EnableConnect
                // allows it.
                btnConnect.Enabled = PISystem != null && PISystem.ConnectionInfo.IsConnected == false && EnableConnectButton;
            }
            return;
        }

        /// <summary>
        /// When the SelectionChange event has occured
        /// </summary>
        /// <remarks>
        /// This method enables the connect button.
        /// </remarks>
        protected override void OnSelectionChange(SelectionChangeEventArgs e)
        {
            base.OnSelectionChange(e);
            // if the PI System is connect, disable the connect button, enable it otherwise
            SetConnected();
        }


        /// <summary>
        /// Attempts to connect to the current selection.
        /// </summary>
        private void btnConnect_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                if (PISystem != null && PISystem.ConnectionInfo.IsConnected == false)
                {
                    ConnectUsingLoginPromptSetting(this, PISystem);
                }
            }
            catch (Exception ex)
            {
                // Errors from a reflected call arrive wrapped; the inner exception is shown
                // because it holds the real cause.
                if (ex is TargetInvocationException && ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                DrawingHelper.DisplayErrorMessage(null, OSIsoft.AF.UI.Properties.Resources.LABEL_Error, null, ex);
            }
            finally
            {
                // Runs in finally, so the button state matches the connection state whether or not
                // the connect succeeded.
                SetConnected();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// The three settings are exclusive. Default passes null so the prompt setting from the
        /// properties file applies; Prompt and NoPrompt force the prompt on or off.
        /// </summary>
        private void ConnectUsingLoginPromptSetting(IWin32Window window, PISystem system)
        {
            if (LoginPromptSetting == LoginPromptSettingOptions.Default)
            {
                AFOperations.Connect(window, system, true, null);
            }
            if (LoginPromptSetting == LoginPromptSettingOptions.Prompt)
            {
                AFOperations.Connect(window, system, true, true);
            }
            if (LoginPromptSetting == LoginPromptSettingOptions.NoPrompt)
            {
                AFOperations.Connect(window, system, true, false);
            }
        }

        #endregion

        #region SystemPicker Base Overrides

        /// <summary>
        /// Returns the collection of objects where PISystem is required.
        /// </summary>
        protected override IList Collection
        {
            get
            {
                return PISystems as IList;
            }
        }

        /// <summary>
        /// Based upon our filter settings, determines whether an object is allowed in our ComboBox.
        /// </summary>
        protected override bool AllowedInCombBox(object inObj)
        {
            if (!base.AllowedInCombBox(inObj))
                return false;
            // When collectives are excluded, objects that are not PISystem instances are dropped
            // as well.
            if (ExcludeCollectives)
            {
                PISystem system = inObj as PISystem;
                if (system == null)
                    return false;
                if (AFHelper.IsCollective(system))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// PISystemPicker does not have SystemPicker.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public override PISystemPicker SystemPicker
        {
            get { return null; }
            set { throw new InvalidOperationException(Properties.Resources.ERR_NotValidOperationForThisControl); }
        }

        /// <summary>
        /// PISystemPicker does not have AFDatabasePicker.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public override AFDatabasePicker DatabasePicker
        {
            get { return null; }
            set { throw new InvalidOperationException(Properties.Resources.ERR_NotValidOperationForThisControl); }
        }

        /// <summary>
        /// Gets or sets whether collectives are filtered out of the list of picker items.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public bool ExcludeCollectives
        {
            get { return mExcludeCollectives; }
            set { mExcludeCollectives = value; }
        }

        /// <summary>
        /// PISystemPicker overload on common AF function; we do not inherit from IAFCollection.
        /// </summary>
        public override void SetAFCollection(IAFList inCollection)
        {
            // The PI System list comes only from the PISystems collection, so replacing the
            // collection through these methods always throws.
            throw new InvalidOperationException(Properties.Resources.ERR_PISystemsDoNotInheritFromAFCollection);
        }

        /// <summary>
        /// PISystemPicker overload on common AF function; we do not inherit from ObjectCollection.
        /// </summary>
        public override void SetCollection(object[] objects)
        {
            throw new InvalidOperationException(Properties.Resources.ERR_CannotOverridePISystems);
        }

        /// <summary>
        /// The selected PI System.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public override PISystem PISystem
        {
            get
            {
                return AFSelection as PISystem;
            }
            set
            {
                // Sets the base value first, then the selection, which raises the selection
                // handling for this picker.
                base.PISystem = value;
                AFSelection = value;
            }
        }

        /// <summary>
        /// Method to repopulate the system list.
        /// </summary>
        protected override void ReinitializeAll()
        {
            if (PISystems != null)
            {
                try
                {
                    // The selection is saved before the list is rebuilt and restored in finally,
                    // so a refresh keeps the current system even if rebuilding throws.
                    SaveSelection();
                    SetPISystems(PISystems);
                }
                finally
                {
                    RestoreSelection();
                }
            }
        }

        /// <summary>
        /// The PI System collection.
        /// </summary>
        protected PISystems mPISystems = new PISystems();
        /// <summary>
        /// The user set PI System collection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public PISystems PISystems
        {
            get
            {
                return mPISystems;
            }
        }

        /// <summary>
        /// Updates the "master" value on any system picker dependents.
        /// </summary>
        protected void UpdateDependentControls()
        {
            // Disposed or null dependents are skipped; dependents are never removed from this list
            // automatically.
            if (mDependentControls == null || mDependentControls.Count <= 0)
                return;
            foreach (AFBasePicker picker in mDependentControls)
            {
                // Each live dependent gets this picker's current selection, which may be null.
                if (picker != null && !picker.IsDisposed)
                {
                    picker.PISystem = PISystem;
                }
            }
        }

        /// <summary>
        /// Base class functionality wired to control the SelectionChange event;
        /// override so that we can control the event
        /// </summary>
        protected override void IssueSelectionChange()
        {
            base.IssueSelectionChange();
            UpdateDependentControls();
        }

        /// <summary>
        /// Method to create a cacheable copy of the data source (on client, not server), setup events, and set active selection on combo.
        /// </summary>
        protected void SetPISystems(PISystems afSystems)
        {
            if (afSystems == null)
                return;
            // Events from any earlier collection are removed first so that re-running SetPISystems
            // on a refresh or filter change never leaves duplicate handlers attached.
            RemoveAllAFEvents();
            try
            {
                Cursor = Cursors.WaitCursor;
                // Keeps the combo population from raising selection events for every intermediate
                // item; the saved state is restored in the finally block.
                SaveInitializingState(true);
                SaveSelection();
                AddObjectEvent(PISystems);
                // The list filter follows ExcludeCollectives each time the list is rebuilt, so
                // changing that property takes effect on the next SetPISystems call.
                if (ExcludeCollectives)
                    ListFilter = AFListFilter.ExcludeCollectives;
                else
                    ListFilter = null;
                SetAFCollectionToCombo(PISystems, false);
            }
            catch (Exception)
            { }
            finally
            {
                // When the previous selection is no longer valid or unknown, set it to the default value.
                // First try the default system if it is in the list.
                bool bSelectionFailed = !RestoreSelection() && PISystems != null && PISystems.Count > 0;
                PISystem system = afSystems.DefaultPISystem;
                if (bSelectionFailed && AllowedInCombBox(system))
                {
                    AFSelection = system;
                }
                else if (bSelectionFailed && comboBox.Items.Count > 0)
                {
                    comboBox.SelectedIndex = 0;
                }
                // Initializing state is restored before the automatic connection and the selection
                // event, so those run as normal selection changes and not as part of loading.
                RestoreInitializingState();
                DoAutomaticConnection(PISystem);
                // Raising the selection change here also pushes the chosen system to every
                // dependent picker through UpdateDependentControls.
                IssueSelectionChange();
                Cursor = Cursors.Default;
            }
        }

        #endregion

        #region Check Boxes

        /// <summary>
        /// Displays the connected button if required.
        /// </summary>
        protected void ShowTheConnectButton()
        {
            // The button is created only once; after that, only its visibility changes.
            if (ShowConnect && btnConnect == null)
            {
                AddConnectButton();
            }
            if (btnConnect != null)
            {
                btnConnect.IsVisible = ShowConnect;
            }
            UpdateSize();
        }

        #endregion

        #region Items To Exclude

        /// <summary>
        /// The objects excluded from the combo box; setting it repopulates the list.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public override List<object> ExcludedFromComboBox
        {
            get
            {
                return base.ExcludedFromComboBox;
            }
            set
            {
                // Changing the exclusions rebuilds the list at once so excluded systems leave the
                // combo box.
                base.ExcludedFromComboBox = value;
                if (PISystems != null)
                {
                    SetPISystems(PISystems);
                }
            }
        }
        #endregion

        #region Connect Event

        /// <summary>
        /// Controls whether the connect button is shown.
        /// </summary>
        [DefaultValue(true),
        Bindable(true),
        Browsable(true),
        Description("Show or hide Connect button."),
        Category("AF")]
        public bool ShowConnect
        {
            get { return mbShowConnectButton; }
            set
            {
                mbShowConnectButton = value;
                ShowTheConnectButton();
            }
        }

        /// <summary>
        /// Indicates to the base picker that we want the list refreshed when the list dialog is shown.
        /// </summary>
        protected override bool RefreshAllObjects()
        {
            // The list dialog refreshes its objects only when RefreshAll is set.
            return RefreshAll;
        }

        /// <summary>
        /// Handle a PI System connection state change for the specified PI System.
        /// </summary>
        protected override void connect_Changed(object sender, EventArgs e)
        {
            // Connection events can arrive on a non-UI thread; the handler re-enters itself
            // through Invoke so the control is only touched on the thread that owns it.
            if (InvokeRequired)
            {
                EventHandler del = new EventHandler(connect_Changed);
                Invoke(del, sender, e);
                return;
            }

            object selection = AFSelection;

            // Only the currently selected system matters; connection changes of other systems in
            // the collection are ignored.
            if (!Equals(sender, selection))
                return;

            if (selection != null)
                InvalidateTheComboBox();

            // Subscribers and dependent pickers are notified even when the selection is null.
            OnConnectionChange(new SelectionChangeEventArgs(selection));
            SetConnected();
        }

        /// <summary>
        /// Fires when the connection state of PI System has been changed.  Also fires when PI System connection state has been reset.
        /// </summary>
        [Description("Event raised when the current AF system connection state has changed."),
        Category("AF")]
        public event ConnectionChangeEventHandler ConnectionChange;

        /// <summary>
        /// Issues the ConnectionChange event for the current PI System.
        /// </summary>
        protected virtual void OnConnectionChange(SelectionChangeEventArgs e)
        {
            // While selection changes are suspended, neither subscribers nor dependent pickers are
            // told about the connection change.
            if (SuspendSelectionChange)
                return;
            if (ConnectionChange != null)
            {
                ConnectionChange(this, e);
            }
            UpdateDependentControls();
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PISystemPicker));
            SuspendLayout();

            // Set tooltips
            toolTip.SetToolTip(btnBegin, resources.GetString("btnBegin.ToolTip"));
            toolTip.SetToolTip(btnPrevious, resources.GetString("btnPrevious.ToolTip"));
            resources.ApplyResources(btnList, "btnList");
            toolTip.SetToolTip(btnList, resources.GetString("btnList.ToolTip"));
            resources.ApplyResources(btnProperties, "btnProperties");
            toolTip.SetToolTip(btnProperties, resources.GetString("btnProperties.ToolTip"));

            resources.ApplyResources(btnNew, "btnNew");
            toolTip.SetToolTip(btnNew, resources.GetString("btnNew.ToolTip"));
            resources.ApplyResources(btnDelete, "btnDelete");
            toolTip.SetToolTip(btnDelete, resources.GetString("btnDelete.ToolTip"));

            resources.ApplyResources(btnFind, "btnFind");
            toolTip.SetToolTip(btnFind, resources.GetString("btnFind.ToolTip"));

            resources.ApplyResources(btnNext, "btnNext");
            toolTip.SetToolTip(btnNext, resources.GetString("btnNext.ToolTip"));
            resources.ApplyResources(btnEnd, "btnEnd");
            toolTip.SetToolTip(btnEnd, resources.GetString("btnEnd.ToolTip"));

            resources.ApplyResources(comboBox, "comboBox");
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Name = "PISystemPicker";
            ResumeLayout(false);
        }
        #endregion
    }
}
