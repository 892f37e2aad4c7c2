/*
 * Hosts one property page (the AFViewControl) in a dialog that shows and edits an AF object, with
 * OK, Cancel, Apply and Check In buttons. AFSetObject hands the object to the page, sets the
 * window title, decides whether edits commit at once, sets button rules, and subscribes to the
 * object's Changed event. Changed and dirty notifications set CheckApply, which queues a
 * post-process event that later re-evaluates the Apply and Check In buttons. FixUpDimensions runs
 * on font change and before the dialog is shown: it picks the visible buttons, grows the minimum
 * size to fit the page and centers the buttons. Saving always goes through the page's Save; OK and
 * Cancel may then check in or undo the checkout, and a modeless sheet hides instead of closing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using OSIsoft.AF.Support;
using System.Security;
using OSIsoft.AF.Search;

namespace OSIsoft.AF.UI
{
	public class AFPropertySheet : OSIsoft.AF.UI.AFFormBase
	{
		#region Constructor, Dispose, and InitializeComponent
		/// <summary>
		/// Makes afViewControl the current page and wires its events, then records the form-to-page
		/// size gap. FixUpDimensions adds this gap to the page's own minimum size; for example, a
		/// 500x400 form around a 480x330 page gives a gap of 20x70.
		/// </summary>
		public AFPropertySheet()
		{
			InitializeComponent();

			// Must be set before the lines below, which read CurrentPage.
			CurrentPage = afViewControl;
			AFPropertyPage currentPage = CurrentPage;
			currentPage.ItemDoubleClick += new ItemDoubleClickEventHandler(afViewControl_ItemDoubleClick);
			currentPage.DirtyChange += new DirtyChangeEventHandler(afViewControl_DirtyChange);

			SetDefaultRegistryKey();

			// Starts equal to the designer minimum, so OnLoad sees no change unless the minimum is
			// later raised or reset.
			mAdjustedMinimumSize = MinimumSize;
			ViewControlDifference = new Size(Width - currentPage.Width, Height - currentPage.Height);

			// Only security identities and mappings turn this on, in AFSetObject.
			AutoCheckInOut = false;
		}

		private void AddTimeSeriesCombo()
		{
			bool fSupportsTrend = AFOperations.SupportsTrend;
		}

		protected AFPropertyPage CurrentPage
		{
			get { return mCurrentPage; }
			set { mCurrentPage = value; }
		}

		private bool AutoCheckInOut { get; set; }

		/// <summary>
		/// Window state is saved only after load has finished and only for a modeless sheet, so
		/// sizing during load and modal sizes are never stored.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			if (mOnLoadCompleted)
				if (!Modal)
					SaveTheWindowState();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			LayoutTheControls();
		}

		/// <summary>
		/// Does nothing when AutoLayoutChildren is off. Buttons are re-spread only when some of
		/// them overlap, and the row is then centered in the client width. Errors are swallowed,
		/// and ResumeLayout in finally keeps suspend and resume paired.
		/// </summary>
		private void LayoutTheControls()
		{
			if (!AutoLayoutChildren)
				return;

			try
			{
				SuspendLayout();

				Control[] controlArray = new Control[] { btnOK, btnCancel, btnApply, btnCheckIn };
				if (DrawingHelper.OverlappingHorizontalControlsExist(controlArray))
					DrawingHelper.LayoutControlsHorizontal(controlArray, -1, true, true);

				DrawingHelper.CenterInWidth(controlArray, ClientSize.Width, true);

				// Set by FixUpDimensions when the minimum height had to grow.
				if (mFixViewControlHeight)
					FixViewControlHeight();
			}
			catch (Exception)
			{ }							// Not fatal

			finally
			{
				ResumeLayout();
			}
		}

		/// <summary>
		/// The form's size minus the page's size, set once in the constructor.
		/// </summary>
		private Size ViewControlDifference { get; set; }
		#endregion	// Constructor, Dispose, and InitializeComponent
		#region Methods and Properties

		/// <summary>
		/// True only while btnApply_Click is running Save, so code reached from that Save can tell
		/// Apply apart from OK.
		/// </summary>
		public bool ApplyButtonPressed
		{
			get { return mApplyButtonPressed; }
		}

		/// <summary>
		/// Does nothing, so the constructor's call leaves RegistryKey unchanged. OnLoad then builds
		/// the key from the shown object's type, or falls back to the base default.
		/// </summary>
		protected override void SetDefaultRegistryKey()
		{
		}

		protected override void OnLoad(EventArgs e)
		{
			try
			{
				// Each object type gets its own key, keyed by the runtime type name of the page's
				// object.
				if (Empty(RegistryKey))
					if ((CurrentPage != null) && (CurrentPage.AFObject != null))
						RegistryKey = UserSettings.RegistryKey(BaseRegistryString, CurrentPage.AFObject.GetType().ToString());
					else
						base.SetDefaultRegistryKey();

				base.OnLoad(e);

				if (!DesignMode)
				{
					// When MinimumSize no longer matches the stored adjusted size, the form is
					// first grown on each axis. For example, adjusted 600x450 with a 500x400 form
					// gives 600x450, and then the adjusted minimum is applied again.
					if ((mAdjustedMinimumSize.Width != MinimumSize.Width) || (mAdjustedMinimumSize.Height != MinimumSize.Height))
					{
						if (Width < mAdjustedMinimumSize.Width)
							Width = mAdjustedMinimumSize.Width;

						if (Height < mAdjustedMinimumSize.Height)
							Height = mAdjustedMinimumSize.Height;

						MinimumSize = mAdjustedMinimumSize;
					}
				}
			}
			catch (Exception)
			{ }		// Not fatal

			LayoutTheControls();
			UpdatePropertyPageSize();

			// Note: must left justify and then fill with parent
			afViewControl.Left = 1;
			// Stretches the page to the parent's client width, starting from the left edge set
			// just above.
			DrawingHelper.FillWidthToParentClient(afViewControl);

			// Gates SetInitialTab and the window-state saving in OnSizeChanged.
			mOnLoadCompleted = true;
		}

		/// <summary>
		/// Applies a requested tab at most once. TabPageIdentity is cleared in finally whether or
		/// not selecting the tab worked.
		/// </summary>
		private void SetInitialTab()
		{
			// SetInitialTab after the form has been loaded
			if (!mOnLoadCompleted)
				return;

			// No tab to set
			if (TabPageIdentity == AFIdentity.None)
				return;

			if (afViewControl == null)
				return;

			try
			{
				afViewControl.SetInitialTab(TabPageIdentity);
			}
			catch (Exception)
			{ }							// Not fatal

			finally
			{
				TabPageIdentity = AFIdentity.None;
			}
		}

		/// <summary>
		/// Setting true also queues a post-process event. ExecutePostProcessEvent clears the flag
		/// and recomputes the buttons. Setting false queues nothing.
		/// </summary>
		protected bool CheckApply
		{
			get { return mCheckApply; }
			set
			{
				mCheckApply = value;
				if (value == true)
					SetPostProcessEvent();
			}
		}

		protected bool IsPISystem
		{
			get
			{
				// False when there is no current page.
				return ((CurrentPage == null) ? false : CurrentPage.AFObject is PISystem);
			}
		}

		protected bool UpdateImmediatelyObject
		{
			get { return mUpdateImmediatelyObject; }
			set { mUpdateImmediatelyObject = value; }
		}

		[DefaultValue("")]
		[Bindable(true), Browsable(true), Description("Gets or sets the string used as the title to the property sheet."), Category("AF"), Localizable(true)]
		public string Title
		{
			get { return mTitle; }
			set { mTitle = value; }
		}

		[DefaultValue(false)]
		[Bindable(true), Browsable(true), Description("Gets or sets the read-only flag."), Category("AF")]
		public override bool ReadOnly
		{
			// A PI System is never reported read-only, whatever the base flag says.
			get { return !IsPISystem && base.ReadOnly; }
			set { base.ReadOnly = value; }
		}

		internal bool PropertiesDisplay
		{
			get { return mPropertiesDisplay; }
			set { mPropertiesDisplay = value; }
		}

		/// <summary>
		/// Gets or sets the tab to load
		/// </summary>
		internal AFIdentity TabPageIdentity
		{
			get { return _tabPageIdentity; }
			set { _tabPageIdentity = value; }
		}

		/// <summary>
		/// Runs the deferred work queued through CheckApply or TabPageIdentity. It stops if the
		/// form has been disposed, and its errors are swallowed.
		/// </summary>
		protected override void ExecutePostProcessEvent()
		{
			base.ExecutePostProcessEvent();

			try
			{
				if (IsDisposed)
					return;

				if (TabPageIdentity != AFIdentity.None)
					SetInitialTab();

				if (CheckApply)
				{
					CheckApply = false;

					// Apply needs the form and security to be writable, and either the page or the
					// object itself to be dirty.
					btnApply.Enabled = !ReadOnly && !IsSecurityReadOnly && (CurrentPage.IsDirty || AFHelper.IsDirty(CurrentPage.AFObject));
					UpdateCheckInEnabled();
				}
			}
			catch { }	// Not fatal
		}

		/// <summary>
		/// Lets object_ChangedEvent pass itself to Invoke.
		/// </summary>
		private delegate void ChangedDelegate(object sender, AFChangedEventArgs e);

		/// <summary>
		/// The Changed event may be raised off the UI thread. Invoke re-enters this same method
		/// synchronously on the UI thread, where InvokeRequired is false.
		/// </summary>
		private void object_ChangedEvent(object sender, AFChangedEventArgs e)
		{
			try
			{
				if (this.InvokeRequired)
				{
					ChangedDelegate del = new ChangedDelegate(object_ChangedEvent);
					Invoke(del, new object[] { sender, e });
				}
				else
					object_Changed(sender, e);
			}
			catch (Exception)
			{ }		// Not fatal
		}

		/// <summary>
		/// A Refresh reloads the page by passing the page's own object, context, path and filter
		/// back into it. Every action, Refresh or not, then sets CheckApply.
		/// </summary>
		private void object_Changed(object sender, AFChangedEventArgs e)
		{
			try
			{
				if (IsDisposed)
					return;

				if ((e.Action == AFChangeAction.Refresh) && (CurrentPage != null))
				{
					// Popup transactions may be using a special property page
					if (CurrentPage is AFViewControl)
						afViewControl.PropertiesDisplay = PropertiesDisplay;

					CurrentPage.AFSetObject(CurrentPage.AFObject, CurrentPage.AFContext, CurrentPage.AFPath, CurrentPage.AFFilter);
				}

				CheckApply = true;
			}
			catch { }		// Not fatal
		}

		protected override void OnUpdateSecurity(Control.ControlCollection controls, bool bLocked)
		{
			base.OnUpdateSecurity(controls, bLocked);

			// OK stays disabled while the object is locked or the sheet is read-only.
			btnOK.Enabled = !bLocked && !ReadOnly;
		}

		private void afViewControl_DirtyChange(object sender, EventArgs e)
		{
			CheckApply = true;
		}

		private void afViewControl_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
		{
			// For a collection or PISystems list, a double-click sets DialogResult, which closes a
			// modal sheet with OK.
			if ((CurrentPage.AFObject is AFCollection) || (CurrentPage.AFObject is OSIsoft.AF.PISystems))
				DialogResult = DialogResult.OK;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
		public object AFSelection
		{
			// Forwarded to the current page; the sheet keeps no copy.
			get { return CurrentPage.AFSelection; }
			set { CurrentPage.AFSelection = value; }
		}

		[DefaultValue(true)]
		[Bindable(false), Browsable(true), Description("Used to control multi-select on a list contained within the property pages."), Category("AF")]
		public bool MultiSelect
		{
			get { return CurrentPage.MultiSelect; }
			set { CurrentPage.MultiSelect = value; }
		}

		/// <summary>
		/// Determine the property page based on the context
		/// </summary>
		private void DeterminePropertyPageToUse(object afobject)
		{
			// Always ends with afViewControl as the visible current page, whatever the argument
			// is.
			bool fSupportsTrend = AFOperations.SupportsTrend;

			CurrentPage = afViewControl;
			afViewControl.Visible = true;
		}

		private void UpdatePropertyPageSize()
		{
		}

		/// <summary>
		/// Prepares the sheet for an object. Any exception reaches the caller, but the Check In
		/// state is still refreshed in finally.
		/// </summary>
		public void AFSetObject(object afobject, object afcontext, string afpath, object affilter)
		{
			try
			{
				DeterminePropertyPageToUse(afobject);

				// Update dialog title
				string stringFormat = "{0}";
				// Collections and PISystems show the bare name. Other objects have their name
				// formatted into the properties title resource.
				if (!((afobject is AFCollection) || (afobject is PISystems)))
					stringFormat = Resources.TITLE_Properties;
				AFIdentity afidentity = AFHelper.GetIdentity(afobject);
				if (string.IsNullOrEmpty(Title))
				{
					string name = AFHelper.GetIdentityString(afidentity);
					if (afobject is AFElementTemplate)
					{
						// For element templates, the template-identity string replaces the name
						// when it is not empty.
						string templateName = ChooseElementTemplateAdvancedDialog.GetTemplateIdentityString((afobject as AFElementTemplate).InstanceType);
						if (!string.IsNullOrEmpty(templateName))
							name = templateName;
					}
					Text = System.String.Format(CultureInfo.CurrentCulture, stringFormat, name);
				}
				else
					Text = Title;

				// Popup transactions may be using a special property page
				if (CurrentPage is AFViewControl)
					afViewControl.PropertiesDisplay = PropertiesDisplay;

				CurrentPage.AFSetObject(afobject, afcontext, afpath, affilter);

				// Selection lists and data objects update immediately
				UpdateImmediatelyObject = ((afidentity == AFIdentity.Selection) || (afidentity == AFIdentity.DataTable));

				// An array counts as immediate when its first element is a selection or data
				// table. An empty array leaves the flag false. When the flag is set, Apply does
				// nothing.
				if (!UpdateImmediatelyObject && (afobject is Array))
				{
					Array afobjectA = afobject as Array;
					if ((afobjectA != null) && (afobjectA.Length > 0))
					{
						AFIdentity afidentityA = AFHelper.GetIdentity(afobjectA.GetValue(0));
						UpdateImmediatelyObject = ((afidentityA == AFIdentity.Selection) || (afidentityA == AFIdentity.DataTable));
					}
				}
				SetCommitOnEnter(CurrentPage, UpdateImmediatelyObject);

				// The previous object's handler is removed first, so the sheet listens to one
				// object at a time and the old object keeps no reference to this form.
				if (changedEvent != null && eventHandler != null)
				{
					changedEvent.Changed -= eventHandler;
					eventHandler = null;
					changedEvent = null;
				}

				changedEvent = afobject as IAFChangedEvent;

				if (changedEvent != null)
				{
					eventHandler = new EventHandler<AFChangedEventArgs>(this.object_ChangedEvent);
					changedEvent.Changed += eventHandler;
				}

				if (IsPISystem)
				{
					btnOK.Enabled = true;
				}
				else if (afobject is AFSecurityIdentity || afobject is AFSecurityMappingWrapper || afobject is AFSecurityMapping)
				{
					btnOK.Visible = true;
					btnCancel.Visible = true;
					btnApply.Visible = false;
					btnCheckIn.Visible = false;

					AutoCheckInOut = true;

					if (afobject is AFSecurityIdentity)
					{
						bool isReadOnly = AFHelper.IsSecurityReadOnly(afobject);
						bool serverIdentityReadOnly = true;
						PISystem piServer = (afobject as AFSecurityIdentity).PISystem;

						if (piServer != null)
							serverIdentityReadOnly = AFHelper.IsSecurityReadOnly(piServer.SecurityMappings);

						// Read-only only if both the identity and its PI System's security
						// mappings are read-only. A missing PI System counts as read-only.
						ReadOnly = isReadOnly && serverIdentityReadOnly;
					}
				}
				else if (afobject is AFAttribute)
					btnOK.Enabled = AFHelper.CanWriteData(afobject as AFAttribute);	// Must be writable to save
			}
			finally
			{
				UpdateCheckInEnabled();
			}
		}

		/// <summary>
		/// Centers the visible buttons as a group, with spacing not counted in the total. Example:
		/// client width 400 and three 75-wide buttons give xBegin (400-225)/2 = 87; Cancel then
		/// starts at 166 and Apply at 245. A negative start is clamped to 0. In close-only mode,
		/// Cancel alone is centered and relabeled Close.
		/// </summary>
		private void CenterButtonsHorizontally()
		{
			if (!ShowCloseOnly)
			{
				int	buttonWidth = (btnOK.Width + btnCancel.Width);
				if (!AutoCheckInOut)
					buttonWidth += btnApply.Width;
				if (ShowCheckIn)
					buttonWidth += btnCheckIn.Width;

				int	xBegin = (ClientSize.Width - buttonWidth) / 2;
				if (xBegin < 0)
					xBegin = 0;

				// Layout buttons
				btnOK.Location = new Point(xBegin, btnOK.Top);
				btnCancel.Location = new Point(btnOK.Right + kiButtonSpacing, btnCancel.Top);
				if (!AutoCheckInOut)
					btnApply.Location = new Point(btnCancel.Right + kiButtonSpacing, btnApply.Top);
				// ShowCheckIn is only true when AutoCheckInOut is false, so Apply has already been
				// placed.
				if (ShowCheckIn)
					btnCheckIn.Location = new Point(btnApply.Right + kiButtonSpacing, btnCheckIn.Top);
			}
			else
			{
				btnCancel.Location = new Point((ClientSize.Width - btnCancel.Width) / 2, btnCancel.Top);
				
				// Set text for button
				btnCancel.Text = Resources.BTN_Close;
			}
		}

		protected bool ShowCheckIn
		{
			get { return mShowCheckIn; }
		}

		protected bool ShowCloseOnly
		{
			get { return mShowCloseOnly; }
		}

		internal bool OkButtonEnabled
		{
			get { return btnOK.Enabled; }
			set { btnOK.Enabled = value; }
		}

		internal bool UserSetShowCloseOnly
		{
			get { return mUserSetShowCloseOnly; }
			set { mUserSetShowCloseOnly = value; }
		}

		private void UpdateCheckInEnabled()
		{
			// Check In also needs the object to be checked out to the current user.
			btnCheckIn.Enabled = !ReadOnly && !IsSecurityReadOnly && AFHelper.IsCheckedOutToMe(CurrentPage.AFObject);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);

			FixUpDimensions();
		}

		protected override void InitializeShowDialog()
		{
			base.InitializeShowDialog();

			FixUpDimensions();
		}

		/// <summary>
		/// Skipped in design mode or when there is no page. Check In shows for transactable objects
		/// unless auto check-in is on. Close-only applies to plug-ins or when the caller asked for
		/// it.
		/// </summary>
		protected void FixUpDimensions()
		{
			try
			{
				if (!DesignMode)
				{
					if (CurrentPage == null)
						return;

					this.SaveInitializingState(true);
					SuspendLayout();

					// Transaction policy
					object selectedObject = CurrentPage.AFObject;
					AFOperations.ApplyChanges(selectedObject);
					mShowCheckIn = (selectedObject is IAFTransactable) && !AutoCheckInOut;
					mShowCloseOnly = (selectedObject is AFPlugIn) || UserSetShowCloseOnly;

					// Arrange buttons
					btnCheckIn.Visible = ShowCheckIn && !ShowCloseOnly;
					btnOK.Visible = !ShowCloseOnly;
					btnApply.Visible = !ShowCloseOnly && !AutoCheckInOut;

					Control refControl = btnCheckIn.Visible ? btnCheckIn : (btnApply.Visible ? btnApply : btnCancel);
					int buttonHeight = btnOK.Height;
					int	horizontalRightMargin = refControl.Right;
					int	horizontalLeftMargin = btnOK.Left;

					Point clientRectPoint = new Point(this.ClientRectangle.Left, this.ClientRectangle.Top);
					clientRectPoint = this.PointToScreen(clientRectPoint);

					// Save and remove the anchor style otherwise percentage calculations are incorrect
					AnchorStyles anchorSave = CurrentPage.Anchor;

					try
					{
						// Remove anchor style for sizing
						CurrentPage.Anchor = AnchorStyles.None;

						// Get minimum size for the view control
						Size minimumSizeDelta = CurrentPage.GetMinimumSize();
						Size minimumSizeCurrent = MinimumSize;

						// Width
						int newMinimumWidth = ViewControlDifference.Width + minimumSizeDelta.Width;
						if (newMinimumWidth > minimumSizeCurrent.Width)
							minimumSizeCurrent.Width = newMinimumWidth;

						// Height
						int newMinimumHeight = ViewControlDifference.Height + minimumSizeDelta.Height;
						if (newMinimumHeight > minimumSizeCurrent.Height)
							minimumSizeCurrent.Height = newMinimumHeight;

						mAdjustedMinimumSize = minimumSizeCurrent;

						// Compared before MinimumSize is overwritten on the next line.
						mFixViewControlHeight = (MinimumSize.Height < minimumSizeCurrent.Height);
						MinimumSize = minimumSizeCurrent;
					}
					finally
					{
						ResumeLayout();

						CurrentPage.Anchor = anchorSave;

						this.RestoreInitializingState();
					}

					UpdateCheckInEnabled();

					CenterButtonsHorizontally();
				}
			}
			catch (Exception)
			{ }		// Not fatal
		}

		/// <summary>
		/// Sets the page to top 1 and ends it above OK, allowing for both margins. Example: OK top
		/// 360 with margins of 3 gives a height of 360-1-3-3 = 353.
		/// </summary>
		private void FixViewControlHeight()
		{
			try
			{
				afViewControl.Top = 1;
				afViewControl.Height = btnOK.Top - afViewControl.Top - btnOK.Margin.Top - afViewControl.Margin.Bottom;
			}
			catch (Exception)
			{ }		// Not fatal
		}
		#endregion	// Methods and Properties
		#region Button Events

		protected override void EndShowDialog(DialogResult dr)
		{
			base.EndShowDialog(dr);

			// Saves on an OK result only when the page still reports dirty.
			if ((dr == DialogResult.OK) && CurrentPage.IsDirty)
				Save();
		}

		protected override void ReadOnlyUpdated(bool bReadOnly)
		{
			base.ReadOnlyUpdated(bReadOnly);

			// The OK button is always enabled for PI System's
			btnOK.Enabled = IsPISystem || !bReadOnly;

			CurrentPage.ReadOnly = bReadOnly;
			UpdateCheckInEnabled();
		}

		/// <summary>
		/// Returns true only when the page's Save succeeds. Apply then depends on page dirtiness
		/// alone. On error, the message is shown against the page, focus returns to it and false is
		/// returned. The cursor is reset in finally.
		/// </summary>
		protected bool Save()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				if (CurrentPage.Save())
				{
					btnApply.Enabled = !ReadOnly && !IsSecurityReadOnly && CurrentPage.IsDirty;
					UpdateCheckInEnabled();

					// This updates the local copy if the object has been checked out
					AFOperations.ApplyChanges(CurrentPage.AFObject);

					return true;
				}
			}
			catch (Exception exc)
			{
				DrawingHelper.DisplayErrorMessage(CurrentPage, null, null, exc);

				// Focus back to control if there is an error
				CurrentPage.ResetControlFocus();
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}

			return false;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			try
			{
				// DialogResult is set only after a successful save, so a failed save keeps the
				// dialog open.
				if (Save())
				{
					DialogResult = DialogResult.OK;

					// If no modification were made, the SQL connection may still have a transaction pending for validation
					// PI System is treated special because the connection must be opened to validate the PI System.
					bool bSQLConnection = false;
					// A connected PI System also triggers the check-in below.
					PISystem piSystem = (afViewControl != null) ? afViewControl.AFObject as PISystem : null;
					if (piSystem != null)
						bSQLConnection = piSystem.ConnectionInfo.IsConnected;

					if ((this.AutoCheckInOut || bSQLConnection) && !ReadOnly && !IsSecurityReadOnly)
					{
						object checkInObject = CurrentPage.AFObject;

						// For a mapping wrapper, the wrapped mapping is checked in.
						AFSecurityMappingWrapper afWrapper = checkInObject as AFSecurityMappingWrapper;
						if (afWrapper != null && afWrapper.Mapping != null)
						{
							// Some objects, like the mapping which contains identities, can not be check in and out.
							checkInObject = afWrapper.Mapping;
						}

						AFOperations.CheckIn(checkInObject);
					}
				}
			}
			catch (Exception exc)
			{
				DrawingHelper.DisplayErrorMessage(this, null, null, exc);

				// Make sure the dialog stays visible
				DialogResult = DialogResult.None;
			}
		}

		private void btnApply_Click(object sender, EventArgs e)
		{
			try
			{
				// Objects that commit at once have nothing to apply.
				if (UpdateImmediatelyObject)
					return;

				try
				{
					mApplyButtonPressed = true;

					Save();
				}
				finally
				{
					mApplyButtonPressed = false;
				}

				// Change this back to Ignore so it doesn't cancel if the dialog box is openning another dialog box
				btnCancel.DialogResult = DialogResult.Ignore;

				btnApply.Enabled = !ReadOnly && !IsSecurityReadOnly && CurrentPage.IsDirty;

				UpdateCheckInEnabled();
			}
			catch (Exception exc)
			{
				DrawingHelper.DisplayErrorMessage(this, null, null, exc);
			}
		}

		protected override void OnLocationChanged(EventArgs e)
		{
			base.OnLocationChanged(e);

			// Save the state to be restored when closed
			if (!Modal)
				SaveTheState = true;
		}

		/// <summary>
		/// Activates the owner of a modal sheet before closing. A modeless sheet is hidden and the
		/// close is cancelled, so the form is reused.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Make owner visible
			if (Modal && !e.Cancel && (Owner != null))
				Owner.Activate();

			base.OnClosing(e);

			if (!Modal)
			{
				Hide();
				e.Cancel = true;
			}

			// Check if the cancel button was pressed
			else if (DialogResult == DialogResult.Cancel)
			{
				try
				{
					bool bSQLConnection = false;
					PISystem piSystem = (afViewControl != null) ? afViewControl.AFObject as PISystem : null;
					if (piSystem != null)
						bSQLConnection = piSystem.ConnectionInfo.IsConnected;

					// Auto or connected cases undo the checkout. Otherwise an enabled Apply marks
					// unsaved edits, and the local copy is refreshed instead.
					if ((this.AutoCheckInOut || bSQLConnection) && !ReadOnly && !IsSecurityReadOnly)
					{
						if (CurrentPage.AFObject != null)
						{
							object checkInObject = CurrentPage.AFObject;

							AFSecurityMappingWrapper afWrapper = checkInObject as AFSecurityMappingWrapper;
							if (afWrapper != null && afWrapper.Mapping != null)
							{
								// Some objects, like the mapping which contains identities, can not be check in and out.
								checkInObject = afWrapper.Mapping;
							}

							AFOperations.UndoCheckOut(this, checkInObject, false);
						}
					}
					else if (btnApply.Enabled)
					{
						// Update the local copy for any changes if not checked out
						if (CurrentPage.AFObject != null)
							AFOperations.Refresh(CurrentPage.AFObject);
					}
				}
				catch (Exception)
				{ }		// Not fatal
			}
		}

		/// <summary>
		/// A modeless sheet saves its window state and hides. A modal one closes through the
		/// button's DialogResult.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			try
			{
				if (!Modal)
				{
					SaveTheWindowState();
					Hide();
				}
			}
			catch (Exception)
			{ }		// Not fatal
		}

		/// <summary>
		/// Check-in runs only after a successful save. Save shows its own errors, and check-in
		/// errors are shown against the page.
		/// </summary>
		private void btnCheckIn_Click(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				if (Save())
				{
					try
					{
						AFOperations.CheckIn(CurrentPage.AFObject);
					}
					catch (Exception exc)
					{
						DrawingHelper.DisplayErrorMessage(CurrentPage, null, null, exc);
					}
				}
			}
			finally
			{
				// Runs even if Save throws, so the button state and cursor always return.
				UpdateCheckInEnabled();
				this.Cursor = Cursors.Default;
			}
		}
		#endregion	// Button Events
		#region Dispose
		/// <summary>
		/// Unsubscribes from the object's Changed event, so the object no longer calls into a
		/// disposed form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				if (changedEvent != null && eventHandler != null)
				{
					changedEvent.Changed -= eventHandler;
					eventHandler = null;
					changedEvent = null;
				}
			}
			base.Dispose( disposing );
		}
		#endregion	// Dispose
		#region Designer generated code

		/// <summary>
		/// CancelButton's DialogResult is Cancel and CausesValidation is false, so cancelling skips
		/// validating the page.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFPropertySheet));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnApply = new System.Windows.Forms.Button();
			this.afViewControl = new OSIsoft.AF.UI.AFViewControl();
			this.btnCheckIn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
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
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnApply
			// 
			resources.ApplyResources(this.btnApply, "btnApply");
			this.btnApply.Name = "btnApply";
			this.btnApply.UseVisualStyleBackColor = true;
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// afViewControl
			// 
			resources.ApplyResources(this.afViewControl, "afViewControl");
			this.afViewControl.BackColor = System.Drawing.Color.Transparent;
			this.afViewControl.Cursor = System.Windows.Forms.Cursors.Default;
			this.afViewControl.DisplayPathLabel = false;
			this.afViewControl.HelpContext = 0L;
			this.afViewControl.Name = "afViewControl";
			// 
			// btnCheckIn
			// 
			resources.ApplyResources(this.btnCheckIn, "btnCheckIn");
			this.btnCheckIn.Name = "btnCheckIn";
			this.btnCheckIn.UseVisualStyleBackColor = true;
			this.btnCheckIn.Click += new System.EventHandler(this.btnCheckIn_Click);
			// 
			// AFPropertySheet
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnCheckIn);
			this.Controls.Add(this.afViewControl);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.MinimizeBox = false;
			this.Name = "AFPropertySheet";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// The page used by every forwarding property; it is always afViewControl here.
		/// </summary>
		private AFPropertyPage mCurrentPage = null;
		private bool mOnLoadCompleted = false;
		private bool mPropertiesDisplay = false;
		private AFIdentity _tabPageIdentity = AFIdentity.None;
		private bool mShowCheckIn = false;
		private bool mShowCloseOnly = false;
		private bool mUserSetShowCloseOnly = false;
		/// <summary>
		/// Only true for the duration of an Apply save.
		/// </summary>
		private bool mApplyButtonPressed = false;
		private bool mFixViewControlHeight = false;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnApply;
		/// <summary>
		/// Pixel gap between centered buttons.
		/// </summary>
		protected const int kiButtonSpacing = 4;

		/// <summary>
		/// The larger minimum computed by FixUpDimensions, applied again in OnLoad.
		/// </summary>
		protected Size mAdjustedMinimumSize = new Size(0, 0);
		protected bool mUpdateImmediatelyObject = false;

		protected bool mCheckApply = false;
		protected bool mReadOnly = false;

		protected string mTitle = string.Empty;
		/// <summary>
		/// Kept together with eventHandler so both can be removed as a pair.
		/// </summary>
		private IAFChangedEvent changedEvent;
		private EventHandler<AFChangedEventArgs> eventHandler;
		private AFViewControl afViewControl;
		private Button btnCheckIn;
		#endregion	// Designer generated code
	}
}
