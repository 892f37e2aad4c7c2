/*
 * Combines an auto-complete text box with dialog, context-menu and find buttons into one edit
 * control, and funnels the children's focus, validation, commit and cancel events into a single
 * set raised by the base edit control. Keys reach ProcessCmdKey and ProcessDialogKey, which send
 * Enter to HandleEnterKey and IssueCommit, F2 and Space to IssueButtonClick, and Escape to
 * OnCancelEdit. RelayoutControls sizes and places the buttons and text field; when the control is
 * hidden or its font changes, the work is put off through the RelayOutTheControls flag and the
 * post-process event. In large-string mode the full text lives in LargeString, a read-only prefix
 * is shown, and the dialog button opens a text visualizer instead of the normal click sequence.
 * Static helpers rewrite relative time expressions for the time-help context menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Resources;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Drawing;
using System.Globalization;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using OSIsoft.AF.Search;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;

namespace OSIsoft.AF.UI
{
	/// <include file='UiDoc.xml' path='UI/class[@name="AFTextButtonCtrl"]/doc/*'/>
public class AFTextButtonCtrl : AFBaseEditControl {
	/// <summary>
	/// Selects which child SetACDescription writes to; Unknown and any other value are accepted and
	/// leave every child unchanged.
	/// </summary>
	internal enum ControlIdentity
	{
		Unknown,
		DialogButton,
		ContextMenuButton,
		FindButton,
		TextField
	}

	/// <summary>
	/// Returns the "open" verb constant, while the default verb is the empty string, the same value
	/// as DefaultOpen.
	/// </summary>
	internal static string GetOpenFileCommandVerb() { return OpenFile; }
	internal static string GetDefaultCommandVerb() { return string.Empty; }

	/// <summary>
	/// A null description is first turned into an empty string, so the FMT_AccessibleDescription
	/// format always receives a string and the chosen child always gets a formatted result.
	/// </summary>
	internal void SetACDescription(ControlIdentity identity, string description)
	{
		if (null == description)
		{
			description = string.Empty;
		}

		description = string.Format(
			Properties.NonTranslatable.FMT_AccessibleDescription,
			description);

		switch (identity)
		{
			case ControlIdentity.DialogButton:
				btnDialog.AccessibleDescription = description;
				break;
			case ControlIdentity.ContextMenuButton:
				btnContextMenu.AccessibleDescription = description;
				break;
			case ControlIdentity.TextField:
				textField.AccessibleDescription = description;
				break;
			case ControlIdentity.FindButton:
				btnFind.AccessibleDescription = description;
				break;
			case ControlIdentity.Unknown:
			default:
				break;
		}
	}

	#region Constructor, Dispose

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.AFTextButtonCtrl"]/doc/*'/>
	public AFTextButtonCtrl ()
	{
		InitializeComponent();

		// The 14x14 list loaded from the picker resource is shared by the dialog and context
		// buttons; kiCalendarIndex, kiCategoryIndex, kiTimeHelpIndex and kiPropertyIndex are
		// positions in this list.
		mImageList = AFImageList.SetupImageList(
			ColorDepth.Depth8Bit,
			new Size(14, 14),
			Properties.Resources.afimagePicker);

		btnDialog.ImageList = mImageList;

		btnContextMenu.ImageList = mImageList;
		// The context button starts on the time-help image; the ShowPropertiesButton setter
		// switches it between this image and the property image.
		btnContextMenu.ImageIndex = kiTimeHelpIndex;

		// The dialog button and the text field feed the same handlers, so the composite raises one
		// CancelEdit, Commit, focus and validation stream whichever child is active.
		btnDialog.CancelEdit += new CancelEditEventHandler(control_CancelEdit);
		btnDialog.Commit += new CommitEventHandler(control_Commit);
		btnDialog.LostFocus += new EventHandler(control_LostFocus);
		btnDialog.GotFocus += new EventHandler(control_GotFocus);
		btnDialog.Validating += new CancelEventHandler(control_Validating);
		btnDialog.Validated += new EventHandler(control_Validated);

		textField.CancelEdit += new CancelEditEventHandler(control_CancelEdit);
		textField.Commit += new CommitEventHandler(control_Commit);
		textField.Validating += new CancelEventHandler(control_Validating);
		textField.Validated += new EventHandler(control_Validated);
		textField.LostFocus += new EventHandler(control_LostFocus);
		textField.GotFocus += new EventHandler(control_GotFocus);
		textField.MouseDown +=new MouseEventHandler(textField_MouseDown);
		textField.MouseMove += new MouseEventHandler(textField_MouseMove);
		textField.BeforeTextChanged += new AFTextBoxCtrl.BeforeTextChangedEventHandler(textField_BeforeTextChanged);
		textField.AfterTextChanged += new AFTextBoxCtrl.AfterTextChangedEventHandler(textField_AfterTextChanged);
		// Override this behavior of AFTextBoxCtrl
		textField.ResetEditingOnValidation = false;

		//
		//  Set the default
		mButtonSize = btnDialog.Size;

		// mButtonSize has just been captured from the designer size of btnDialog and serves as the
		// ButtonSize fallback. If the control is not yet visible, this call only sets
		// RelayOutTheControls so the layout runs later in ExecutePostProcessEvent.
		RelayoutControls ();

		// Set accessible description
		btnDialog.AccessibleDescription = btnDialog.AccessibleName = Properties.NonTranslatable.AC_DialogButton;
		btnContextMenu.AccessibleDescription = btnContextMenu.AccessibleName = Properties.NonTranslatable.AC_ContextMenuButton;
		btnFind.AccessibleDescription = btnFind.AccessibleName = Properties.NonTranslatable.AC_FindButton;
		textField.AccessibleDescription = textField.AccessibleName = Properties.NonTranslatable.AC_TextField;

	}
	/// <remarks/>
	protected override void OnFontChanged(EventArgs e)
	{
		base.OnFontChanged(e);
		// Setting the flag also calls SetPostProcessEvent, so the relayout for the new font
		// happens once in ExecutePostProcessEvent rather than in the middle of the font change.
		RelayOutTheControls = true;
	}
	/// <remarks/>
	protected override void Dispose (bool disposing)
	{
		// The shared image list is detached from both buttons before it is disposed; any exception
		// is swallowed, so base.Dispose still runs.
		if (disposing)
		{
			try
			{
				if(btnDialog != null)
				{
					btnDialog.ImageList = null;
				}
				if(btnContextMenu != null)
				{
					btnContextMenu.ImageList = null;
				}

				if (components != null)
				{
					components.Dispose ();
				}

				if (mImageList != null)
				{
					mImageList.Dispose ();
				}

				mImageList = null;
			}
			catch (Exception) {}
		}
		base.Dispose (disposing);
	}
	#endregion

	/// <summary>
	/// Appends one trailing asterisk unless the text already ends with one: "Pump" becomes "Pump*",
	/// "Pump*" is returned as is, and null or empty input comes back unchanged.
	/// </summary>
	internal static string AddWildCard(string text)
	{
		if (!string.IsNullOrEmpty(text))
			{
				string format = "{0}" + "*";
				if (text[text.Length-1] != '*')
				{
					text = string.Format (CultureInfo.InvariantCulture, format, text);
				}
			}
		return text;
	}

	#region Public Properties, Events

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.DisplayTextVisualizerCue"]/doc/*'/>
	[
	DefaultValue(false),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
	Bindable(false),
	Browsable(false),
	Description("Gets or sets the text used as the text cue for the control."),
	Category("AF")
	]
	public bool DisplayTextVisualizerCue {
		get { return textField.DisplayTextVisualizerCue; }
		set { textField.DisplayTextVisualizerCue = value; }
	}
	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.TextCue"]/doc/*'/>
	[
	DefaultValue((string)null),
	Bindable (true),
	Browsable (true),
	Description ("Gets or sets the text used as the text cue for the control."),
	Category ("AF"),
	Localizable(true)
	]
	public string TextCue {
		get { return mTextCue; }
		// The getter returns the stored copy, so the value read back is whatever was last set
		// here, not whatever the text field currently holds.
		set { mTextCue = value; textField.TextCue = value; }
	}
	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.TextCueColor"]/doc/*'/>
	[
	DefaultValue(typeof (System.Drawing.Color), "InactiveCaptionText"),
	Bindable (true),
	Browsable (true),
	Description ("Gets or sets the text color of the text cue."),
	Category ("AF")
	]
	public Color TextCueColor
	{
		get { return mTextCueColor; }
		set { mTextCueColor = value; textField.TextCueColor = value; }
	}

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.ConsumeTheEnterKey"]/doc/*'/>
	[
		DefaultValue(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(false),
		Browsable(false)
	]
	public bool ConsumeTheEnterKey {
		get { return mConsumeTheEnterKey; }
		set { mConsumeTheEnterKey = value; }
	}
	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.AllowTextChangedEventOnTextChange"]/doc/*'/>
	[
		DefaultValue(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(false),
		Browsable(false)
	]
	public bool AllowTextChangedEventOnTextChange {
		get { return textField.AllowTextChangedEventOnTextChange; }
		set { textField.AllowTextChangedEventOnTextChange = value; }
	}
	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.ClearSelectedText"]/doc/*'/>
	public void ClearSelectedText()
	{
		textField.ClearSelectedText();
	}
	/// <include file='UiDoc.xml' path='UI/class[@name="AFTextButtonCtrl"]/method[@name="UserMouseClick"]/doc/*'/>
	#region UserMouseClick
	public delegate void UserMouseClickEventHandler (
		object sender, MouseEventArgs e );

	[ Description ("Event Handler for user mouse click change event."), Category ("AF") ]
		public event UserMouseClickEventHandler UserMouseClick;

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.OnUserMouseClick(MouseEventArgs)"]/doc/*'/>
	protected virtual void OnUserMouseClick ( MouseEventArgs e )
	{

		// A subscriber takes precedence; the dialog opens only when nobody handles UserMouseClick
		// and DisplayDialogOnUserMouseClick is set, and IssueButtonClick(true) still skips it if
		// btnDialog is disabled.
		if (UserMouseClick != null)
			UserMouseClick ( this, e );
		else if (DisplayDialogOnUserMouseClick)
		{
			IssueButtonClick (true);
		}
	}
	#endregion

	/// <include file='UiDoc.xml' path='UI/class[@name="AFTextButtonCtrl"]/method[@name="PropertiesButtonClick"]/doc/*'/>
	#region PropertiesButtonClickEventHandler
	public delegate void PropertiesButtonClickEventHandler (
		object sender, EventArgs e );

	[ Description ("Event Handler for dialog button click change event."), Category ("AF") ]
		public event PropertiesButtonClickEventHandler PropertiesButtonClick;

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.OnPropertiesButtonClick(EventArgs)"]/doc/*'/>
	protected virtual void OnPropertiesButtonClick ( EventArgs e )
	{

		if (PropertiesButtonClick != null)
			PropertiesButtonClick ( this, e );
	}
	#endregion

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.DisplayDialogOnUserMouseClick"]/doc/*'/>
	[
	DefaultValue (false),
	Bindable (true),
	Browsable (true),
	Description ("If true, the mouse down click in the text field will activate the dialog button behavior."),
	Category ("AF")
	]
	public bool DisplayDialogOnUserMouseClick {
		[DebuggerStepThrough]
		get { return mDisplayDialogOnUserMouseClick; }
		set { mDisplayDialogOnUserMouseClick = value; }
	}

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.ShowPropertiesButton"]/doc/*'/>
	[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(false),
		Browsable(false)
	]
	public virtual bool ShowPropertiesButton {
		[DebuggerStepThrough]
		get { return mShowPropertiesButton; }
		set
		{
			// The image is updated on every set, but a relayout runs only when the value changes,
			// because RelayoutControls uses this flag to decide whether the context button is
			// visible.
			bool bNotifyLayoutChange = (!(mShowPropertiesButton == value));
			mShowPropertiesButton = value;

			if (mShowPropertiesButton)
			{
				btnContextMenu.ImageIndex = kiPropertyIndex;
			}
			else
			{
                            btnContextMenu.ImageIndex = kiTimeHelpIndex;

			}
			if (bNotifyLayoutChange)
			{
				//
				//  Need to relayout the control now
				RelayoutControls();
			}
		}
	}


	/// <remarks/>
	protected string OriginalDialogButtonToolTip
	{
		[DebuggerStepThrough]
		get { return mOriginalDialogButtonToolTip; }
		set { mOriginalDialogButtonToolTip = value; }
	}

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.DialogButtonToolTip"]/doc/*'/>
	[
	DefaultValue (""),
	Bindable (true),
	Browsable (true),
	Description ("Gets or sets the dialog button tooltip."),
	Category ("AF"),
	Localizable(true)
	]
	public string DialogButtonToolTip {
		[DebuggerStepThrough]
		get { return mDialogButtonToolTip; }
		set
		{
			// On the first set, the tooltip currently on btnDialog is saved, or an empty string if
			// it has none. A later null restores that saved tooltip, and ClearLargeStringEdit uses
			// it to undo the large-string tooltip.
			if (null == OriginalDialogButtonToolTip)
			{
				OriginalDialogButtonToolTip =
					toolTip.GetToolTip (btnDialog); // Get the original tooltip and save it
				if (null == OriginalDialogButtonToolTip)
				{
					OriginalDialogButtonToolTip = string.Empty;
				}
			}
			if (value == null)
			{
				value = OriginalDialogButtonToolTip;
			}
			mDialogButtonToolTip = value;
			toolTip.SetToolTip (btnDialog, value);
		}
	}
	#endregion

	#region Public/Protected Interfaces

	/// <remarks/>
	protected string GetLastDelimitedItem (string path)
	{
		// Returns the trimmed text after the last backslash: @"\\Srv\Db\Pump " gives "Pump", a
		// path ending in a backslash gives an empty string, and a path with no backslash is only
		// trimmed. Null or empty input is returned untouched.
		if (null == path || 0 == path.Length)
		{
			return path;
		}
		int pos = path.LastIndexOf('\\');
		if (pos >= 0)
		{
			pos++;
			if (pos < path.Length)
			{
				path = path.Substring (pos);
			}
			else
			{
				path = string.Empty;
			}
		}
		return path.Trim();
	}


	/// <remarks/>
	protected virtual bool ShowContentButton
	{
	  [DebuggerStepThrough]
	  get { return mShowContentButton; }
	  set { mShowContentButton = value; }
	}
	protected bool ShowTimesHelpContext
	{
		[DebuggerStepThrough]
		get { return mShowTimesHelpContext; }
		set { mShowTimesHelpContext = value; }
	}
	#endregion

	#region Protected Methods, Member variables

	/** <summary>
		Clears the state of the tab variables.
	</summary>
	*/
	protected void ClearTabState()
	{
		// Tab and Shift are recorded in ProcessDialogKey and read by ContinueValidation; clearing
		// them on each focus change and on a cancelled validation keeps a stale Tab from filtering
		// a later validation.
		TabPressed = false;
		ShiftPressed = false;
	}

	/// <remarks/>
	protected bool IgnoreTextChanges
	{
		[DebuggerStepThrough]
		get { return mIgnoreTextChanges; }
		set { mIgnoreTextChanges = value; }
	}
	private void control_GotFocus (object sender, EventArgs e)
	{
		// TextFieldFocus sets ResettingFocus, so moving focus back to the text field from code
		// does not raise GotFocus again. While focus stays inside, the buttons stop causing
		// validation, so clicking one does not validate the text field; control_LostFocus turns
		// this back on when focus leaves the whole control.
		if (ResettingFocus)
			return;

		//lets bubble it up
		OnGotFocus (e);

		btnDialog.CausesValidation = false;
		btnContextMenu.CausesValidation = false;
		btnFind.CausesValidation = false;

		//
		//  Reset the tab state
		ClearTabState();
	}

	private void control_LostFocus (object sender, EventArgs e)
	{
		//
		//  The user may have clicked the dialog button	or find button
		//  so check for it
		if (!mbDialogActive && !ContainsFocus)
		{
			// LostFocus is raised only when focus has really left every child and no dialog opened
			// by OnDialogButtonClick is holding it.
			OnLostFocus (e);
		}

		if (!ContainsFocus)
		{
			btnDialog.CausesValidation = true;
			btnContextMenu.CausesValidation = true;
			btnFind.CausesValidation = true;
		}

		//
		//  Reset the tab state
		ClearTabState();
	}


	/// <remarks>
	/// <para>Required call to DataGrid raises this event when receiving focus so it can
	/// be communicated to the embedded text box</para></remarks>
	protected override void OnGotFocus (EventArgs e)
	{
		base.OnGotFocus (e);
		// ReceivedFocus marks the click that brought focus in. When DropImmediately is false, that
		// click does not open the dropdown; the next key, mouse move or mouse down clears the
		// flag.
		ReceivedFocus = true;
		//
		//  Reset the tab state
		ClearTabState ();
	}

	/// <remarks>
	/// <para>Required call to DataGrid raises this event when losing focus so it can
	/// be communicated to the embedded text box</para></remarks>
	protected override void OnLostFocus (EventArgs e)
	{
		base.OnLostFocus (e);
		ReceivedFocus = false;
		//
		//  Reset the tab state
		ClearTabState();
	}


	/// <remarks>
	/// <para>Required call to DataGrid raises this event when a key is pressed</para>
	/// </remarks>
	protected override void OnKeyUp ( KeyEventArgs e )
	{
		// Any key release means the user is already interacting, so the next left click may open
		// the dropdown.
		ReceivedFocus = false;
		base.OnKeyUp (e);
	}


	/// <remarks>
	/// <para>Required call to DataGrid raises this event when a key is pressed</para>
	/// </remarks>
	protected override void OnKeyPress ( KeyPressEventArgs e )
	{
		ReceivedFocus = false;
		base.OnKeyPress(e);


		// Typing into the composite replaces the whole text with the typed character and puts the
		// caret after it: pressing 'a' over "Pump" leaves "a". The edit is then marked as started
		// and TextChanged is raised.
		if (!TextReadOnly)
		{
			Text = e.KeyChar.ToString();
			SelectionStart = 1;
			SetEditing (true);
			OnTextChanged (EventArgs.Empty);
		}
	}

	/// <remarks/>
	protected bool ReceivedFocus
	{
		[DebuggerStepThrough]
		get { return mReceivedFocus; }
		set { mReceivedFocus = value; }
	}

  /// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.DropImmediately"]/doc/*'/>
  [
  DefaultValue (true),
  Bindable (true),
  Browsable (true),
  Description ("If true the dropdown appears immediately on receiving focus, otherwise not until the next mouse down."),
  Category ("AF")
  ]
  public bool DropImmediately {
    [DebuggerStepThrough]
    get { return mDropImmediately; }
    set { mDropImmediately = value; }
  }
	#region  Attribute Search
	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.FindAttribute"]/doc/*'/>
	public AFAttribute FindAttribute (AFDatabase database)
	{
		// The dialog allows a single selection and starts from the current EditedObject when it is
		// an attribute; otherwise it uses the given database. The result is null on cancel, on an
		// empty selection or on any exception, and the dialog is disposed in every case.
		AFAttribute afAttribute = null;

		AttributeSearchDialog dialog = null;

		try
		{
			dialog = new AttributeSearchDialog ();

			dialog.MultiSelect = false;

			var attrib = EditedObject as AFAttribute;
			if (attrib != null)
			{
				dialog.Database = attrib.Database;
				dialog.InitialAttribute = attrib;
			}
			else
			{
				dialog.Database = database;
			}

			if (dialog.ShowDialog (this) == DialogResult.OK)
			{
				AFAttributeList attributes = dialog.Attributes;
				if (null != attributes)
				{
					if (attributes.Count > 0)
						afAttribute = attributes[0];
				}
			}
		}
		catch(Exception)
		{}
		finally
		{
			if (null != dialog)
			{
				dialog.Dispose ();
				dialog = null;
			}
		}
		return (afAttribute);
	}
	#endregion

	#region  Element Find/Browse

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.FindElement(AFDatabase, bool, bool)"]/doc/*'/>
	public AFElement FindElement (AFDatabase database, bool bDisableDatabaseChange, ref bool bUserPressedOK)
	{
		// The flag is reset first and then filled by the browser call; database changes are
		// allowed unless bDisableDatabaseChange is set. When the list is not empty, its first item
		// becomes EditedObject and editing starts; errors are shown to the user, and the wait
		// cursor is always restored.
		bUserPressedOK = false;
		AFElement element = null;
		try
		{
			Cursor = Cursors.WaitCursor;

			IAFList elements = AFElementBrowser.FindElement (this, database, !bDisableDatabaseChange,false, false, true, null, ref bUserPressedOK);

			if ((null != elements) && (((ICollection)elements).Count > 0))
			{
				element = ((IList)elements) [0] as AFElement;
				EditedObject = element;
				bUserPressedOK = true;
				SetEditing (true);
			}

		}
		catch (Exception error)
		{
			DisplayErrorMessage (error);
		}
		finally
		{
			Cursor = Cursors.Default;
		}
		return (element);
	}

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.BrowseElement(AFDatabase, bool, bool)"]/doc/*'/>
	public AFElement BrowseElement (AFDatabase database, bool bEnableDatabaseChange, ref bool bUserPressedOK)
	{
		// The current EditedObject, if it is an element, becomes the starting selection. The
		// result, EditedObject and the OK flag are updated only when BrowseElement returns true.
		bUserPressedOK = false;
		AFElement element = null;
		try
		{
			Cursor = Cursors.WaitCursor;

			AFElement sel = EditedObject as AFElement;
			if (AFOperations.BrowseElement (this, database, null, bEnableDatabaseChange, ref sel))
			{
				element = sel;
				EditedObject = element;
				SetEditing (true);
				bUserPressedOK = true;
			}
		}
		catch (Exception error)
		{
			DisplayErrorMessage (error);
		}
		finally
		{
			Cursor = Cursors.Default;
		}
		return (element);
	}
	#endregion

	/// <include file='UiDoc.xml' path='UI/member/[@name="AFTextButtonCtrl.ImageList"]/doc/*'/>
	[
		DefaultValue((string)null),
		Bindable(true),
		Browsable(true),
		Description("Gets or sets the ImageList that contains the Image displayed on a button control."),
		Category("AF")
	]
	public ImageList ImageList
	{
		// Reads and replaces only the dialog button's image list; the context button keeps the
		// shared list set in the constructor.
		get {return btnDialog.ImageList;}
		set {btnDialog.ImageList = value;}
	}
	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.ImageIndex"]/doc/*'/>
	[
	DefaultValue (0),
	Bindable (true),
	Browsable (true),
	Description ("Gets or sets the image list index value of the image displayed on the button control."),
	Category ("AF")
	]
	public int ImageIndex
	{
		get {return btnDialog.ImageIndex;}
		set {btnDialog.ImageIndex = value;}
	}

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.IssueCancelIfEditing"]/doc/*'/>
	[
	DefaultValue (false),
	Bindable (true),
	Browsable (true),
	Description ("If set and the user cancels the edit, then editing will be canceled regardless of the IgnoreCancelKey. "),
	Category ("AF")
	]
	public override bool IssueCancelIfEditing {
		get { return textField.IssueCancelIfEditing; }
		set { textField.IssueCancelIfEditing = value; }
	}

	/// <include file='UiDoc.xml' path='UI/member/[@name="AFTextButtonCtrl.Text"]/doc/*'/>
	public virtual string Text
	{
		// Reads through EditedObjectString, so in large-string mode this returns the full
		// LargeString rather than the shortened text shown; writes are dropped while
		// DoNotAllowChanges is true.
		get { return EditedObjectString; }
		set
		{
			// Don't allow non-large string text edits when text is abnormally large
			if (DoNotAllowChanges)
			{
				return;
			}
			EditedObjectString = value;
		}
	}

  /// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.BorderStyle"]/doc/*'/>
  [DefaultValue (BorderStyle.Fixed3D)]
  public virtual BorderStyle BorderStyle
  {
    get { return textField.BorderStyle; }
    set { textField.BorderStyle = value; }
  }

  /// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.IgnoreReadOnlyStateChanges"]/doc/*'/>
  [
  DefaultValue (false),
  Bindable (true),
  Browsable (true),
  Description ("Ignores changes to the control that would cause the read-only state to be checked."),
  Category ("AF")
  ]
  public bool IgnoreReadOnlyStateChanges
  {
    [DebuggerStepThrough]
    get { return mIgnoreReadOnlyStateChanges; }
    set
    {
      // Going from true back to false reapplies the read-only state that UpdateReadOnlyState
      // skipped while changes were ignored; the other transitions only store the flag.
      bool bChanged = !(mIgnoreReadOnlyStateChanges == value);
      mIgnoreReadOnlyStateChanges = value;
      if (bChanged && !value)
      {
        UpdateReadOnlyState ();
      }
    }
  }
	/// <remarks/>
	protected virtual void UpdateReadOnlyState ()
	{
	  // Text is locked when TextReadOnly or ReadOnly is set, and the find and dialog buttons are
	  // enabled only when neither ButtonReadOnly nor ReadOnly is set. The context button is also
	  // enabled whenever ContextButtonEnabled is true: with ReadOnly true and ContextButtonEnabled
	  // true, the text and dialog button are locked but the context button works.
	  if (IgnoreReadOnlyStateChanges)
	  {
	    return;
	  }
	  bool bReadOnly = mbReadOnly;
	  textField.ReadOnly = (TextReadOnly | bReadOnly);
	  btnFind.Enabled = !(ButtonReadOnly | bReadOnly);
	  btnDialog.Enabled = !(ButtonReadOnly | bReadOnly);

	  btnContextMenu.Enabled = ContextButtonEnabled || !(ButtonReadOnly | bReadOnly);
	}

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.ReadOnly"]/doc/*'/>
	[
	DefaultValue (false),
	Bindable (true),
	Browsable (true),
	Description ("Gets or sets the read-only flag."),
	Category ("AF")
	]
	public override bool ReadOnly
	{
		[DebuggerStepThrough]
		get { return mbReadOnly; }
		set
		{
			mbReadOnly = value;
			mbReadOnly = value;
			// Each ReadOnly change reapplies the enabled states of all children unless
			// IgnoreReadOnlyStateChanges is set.
			UpdateReadOnlyState ();
		}
	}

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.UpdateDelimitedText"]/doc/*'/>
	public virtual void UpdateDelimitedText (IList list)
	{
		// A null list, or an AF list that reports itself deleted, leaves the text alone, as does a
		// null delimited string.
		if (list != null && !AFHelper.IsAFListAndIsDeleted(list))
		{
			string text = AFHelper.GetDelimitedString (list);
			if (text != null)
			{
				Text = text;
			}
		}
	}

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.AcceptsReturn"]/doc/*'/>
	[
	DefaultValue (false),
	Bindable (true),
	Browsable (true),
	Description ("Gets or sets a value indicating whether pressing ENTER in a multiline TextBox control creates a new line of text in the control or activates the default button for the form."),
	Category ("AF")
	]
	public virtual bool AcceptsReturn
	{
		get { return textField.AcceptsReturn; }
		set { textField.AcceptsReturn = value; }
	}

	/// <remarks/>
	protected int SetButtonSizeIncrease
	{
		[DebuggerStepThrough]
		get { return mButtonSizeIncrease; }
		set { mButtonSizeIncrease = value; }
	}
	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.Reset"]/doc/*'/>
	public virtual void Reset()
	{
		// Marks the control as uninitialized and ends editing in the text field without
		// committing.
		Uninitialized = true;
		textField.SetEditing (false);
	}

	/// <remarks/>
	protected void SetCategoryImage(AFIdentity identity)
	{
		// Image index starts at kiCategoryIndex (2) and is offset by identity, in pairs: element
		// categories give 3, attribute categories 4, reference type categories 5, table
		// categories 6, analysis categories 8. Any other identity keeps 2.
		int i = 2;
		switch (identity)
		{
			case AFIdentity.CategoryElement:
			case AFIdentity.CategoriesElement:
				++i; break;
			case AFIdentity.CategoryAttribute:
			case AFIdentity.CategoriesAttribute:
				i += 2; break;
			case AFIdentity.CategoryReferenceType:
			case AFIdentity.CategoriesReferenceType:
				i += 3; break;
			case AFIdentity.CategoryTable:
			case AFIdentity.CategoriesTable:
				i += 4; break;
			case AFIdentity.CategoryAnalysis:
			case AFIdentity.CategoriesAnalysis:
				i += 6; break;
		}
		// The dialog button's list is reassigned because the public ImageList setter may have
		// replaced it, and the category indices refer to the shared list.
		btnDialog.ImageList = mImageList;
		btnDialog.ImageIndex = i;
		return;
	}
	internal void SetCalendarImage ()
	{
		btnDialog.ImageList = mImageList;
		btnDialog.ImageIndex = (int)kiCalendarIndex;
	}
	internal void SetContextImage ()
	{
		btnContextMenu.ImageList = mImageList;
		// The context button shows the same calendar image as the dialog button.
		btnContextMenu.ImageIndex = (int)kiCalendarIndex;
	}

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.SetButtonImage"]/doc/*'/>
	public void SetButtonImage (System.Drawing.Image image)
	{
		btnDialog.Image = image;
	}

	/// <remarks/>
	internal virtual bool TextReadOnly
	{
		[DebuggerStepThrough]
		get { return mbTextReadOnly; }
		set
		{
			// Each change reapplies the child read-only and enabled states at once, unless
			// IgnoreReadOnlyStateChanges is set.
			mbTextReadOnly = value;
			UpdateReadOnlyState ();
		}
	}

	/// <remarks/>
	internal bool ContextButtonEnabled
	{
		get
		{
			return mContextButtonEnabled;
		}
		set
		{
			// Only stores the flag; it takes effect at the next UpdateReadOnlyState call.
			mContextButtonEnabled = value;
		}
	}


	/// <remarks/>
	internal bool ButtonReadOnly
	{
		[DebuggerStepThrough]
		get { return mbButtonReadOnly; }
		set
		{
			mbButtonReadOnly = value;
			UpdateReadOnlyState ();
		}
	}

	/// <remarks/>
	internal int SelectionStart
  {
    get { return textField.SelectionStart; }
    set { textField.SelectionStart = value; }
  }

	/// <remarks/>
	internal int SelectionLength
  {
    get { return textField.SelectionLength; }
    set { textField.SelectionLength = value; }
  }

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.ResetScroll"]/doc/*'/>
	internal void ResetScroll()
  {
    textField.ResetScroll ();
  }

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.SelectAll"]/doc/*'/>
	internal void SelectAll()
  {
    TextFieldSelectAll ();
  }

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.ScrollToCaret"]/doc/*'/>
	internal void ScrollToCaret()
  {
    textField.ScrollToCaret ();
  }

	/// <remarks/>
	internal HorizontalAlignment TextAlign
  {
    get {return textField.TextAlign;}
    set {textField.TextAlign = value;}
  }

	/// <remarks/>
	protected bool PassThroughEvent
	{
		[DebuggerStepThrough]
		get { return mPassThroughEvent; }
		set { mPassThroughEvent = value; }
	}
	/// <remarks/>
	protected override void OnValidated (EventArgs e)
	{
		// The composite's own Validated and Validating are dropped unless PassThroughEvent is set;
		// control_Validated and control_Validating call base directly, so normally only the
		// filtered child events reach subscribers.
		if (PassThroughEvent)
		{
			base.OnValidated (e);
		}
	}

	/// <remarks/>
	protected override void OnValidating (CancelEventArgs e)
	{
		if (PassThroughEvent)
		{
			base.OnValidating (e);
		}
	}

	/// <remarks/>
	protected bool ContinueValidation()
	{
		//
		//  If tab was pressed and the user has not switched to another control the filter
		bool fContinueValidation = true;
		// Validation always continues unless Tab was pressed while focus is still inside. Trace:
		// Tab with the text field focused, Shift up and the dialog button visible fails both
		// tests, so the event is skipped. The same with Shift held passes the second test. Focus
		// already on the dialog or context button without Shift passes the first test.
		if (TabPressed && ContainsFocus)
		{
			// The textfield has focus and the user is trying to tab to the dialog button
			// then don't fire the event
			fContinueValidation = !textField.Visible ||
														((btnDialog.ContainsFocus || btnContextMenu.ContainsFocus) && !ShiftPressed);
			if (!fContinueValidation)
			{
				// The btnDialog has focus and the user is trying to shift tab to the text field
				// then don't fire the event
				fContinueValidation = !btnDialog.IsVisible ||
															(textField.ContainsFocus && ShiftPressed);
			}
		}

		return (fContinueValidation);
	}

	/// <remarks/>
	protected virtual void control_Validated (object sender, EventArgs e)
	{
		//
		//  If tab was pressed and the user has not switched to another control the filter
		if (ContinueValidation())
		{
			// Validated is raised only when ContinueValidation lets it through, so moving between
			// the children does not signal a finished edit.
			base.OnValidated (e);
		}

	}

	/// <remarks/>
	protected virtual void control_Validating (object sender, CancelEventArgs e)
	{
		//
		//  If tab was pressed and the user has not switched to another control the filter
		if (ContinueValidation())
		{
			//
			//  Issue the edit base
			if (textField.Editing)
			{
				// Validating is raised only for a real edit. Editing then ends on success but
				// stays on if a handler cancelled, so a rejected value remains in edit mode.
				base.OnValidating (e);
			}

			textField.SetEditing (e.Cancel);
		}
		if (e.Cancel)
		{
			//
			//  Reset the tab state
			ClearTabState();
		}
	}

	/// <remarks/>
	protected virtual void control_Commit (object sender, CommitEventArgs e)
	{

		// The child's commit result is replaced by the composite's own IssueCommit, so Commit
		// subscribers of this control decide success for every child.
		e.CommitSuccessful = IssueCommit();

	}

	/// <remarks/>
	protected virtual void control_CancelEdit (object sender, EventArgs e)
	{
		OnCancelEdit (e);
	}

	/// <remarks/>
	protected override void OnDialogButtonClick ( DialogClickEventArgs e )
	{

		//
		//  Prevent the text field from loosing focus to the button
		//
		mbDialogActive = true;

		// mbDialogActive stays set while the dialog runs, so control_LostFocus does not report
		// focus loss and the mouse form of IssueButtonClick does not reopen it; finally clears it
		// even on an exception. The visualizer opens only when no handler set Override and a large
		// string is present.
		try
		{
			base.OnDialogButtonClick ( e );
			if (!e.Override && !string.IsNullOrEmpty(LargeString))
			{
				DisplayTextVisualizerDialog();
			}
		}
		finally
		{
			mbDialogActive = false;
		}
	}

	/// <remarks/>
	protected override bool IssueCommit()
	{

		// The arguments carry the raw text of the text field, the current AFSelection and Cell;
		// the return value is whatever CommitSuccessful the handlers left.
		CommitEventArgs evtargs =
			new CommitEventArgs (textField.Text, AFSelection, Cell);

		OnCommit ( evtargs );

		return (evtargs.CommitSuccessful);
	}


	/// <remarks/>
	protected bool TabPressed
	{
		[DebuggerStepThrough]
		get { return mTabPressed; }
		set { mTabPressed = value; }
	}
	/// <remarks/>
	protected bool ShiftPressed
	{
		[DebuggerStepThrough]
		get { return mShiftPressed; }
		set { mShiftPressed = value; }
	}

	/// <remarks/>
	[UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
	protected override bool ProcessDialogKey ( Keys keyData )
	{
		// Tab and Shift are recorded on every dialog key for ContinueValidation. Escape cancels
		// unless IgnoreCancelKey is set; Enter is handled and consumed only when
		// ConsumeTheEnterKey is set; everything else goes to the base.
		TabPressed = ((keyData & Keys.Tab) == Keys.Tab);
		ShiftPressed = ((keyData & Keys.Shift) == Keys.Shift);


		if ((!IgnoreCancelKey && keyData == Keys.Escape))
		{

			OnCancelEdit (EventArgs.Empty);

		}
		//
		//  Check if we are handling the enter key ourselves
		//  Note that cntrl+enter performs the same as enter so let that through
		else if (ConsumeTheEnterKey && keyData == Keys.Enter)
		{
			HandleEnterKey();

			return true;
		}
		else
		{
			return base.ProcessDialogKey ( keyData );
		}

		return (true);
	}

	/// <remarks/>
	protected void IssueUserMouseClick (MouseEventArgs e)
	{
		OnUserMouseClick (e);
	}

	/// <remarks/>
	protected override void OnMouseMove(MouseEventArgs e)
	{
		ReceivedFocus = false;
		base.OnMouseMove(e);
	}

	/// <remarks/>
	protected override void OnMouseDown ( MouseEventArgs e )
	{

		// Only a left click counts. With DropImmediately true every left click raises
		// UserMouseClick; with it false only a click that did not just bring focus in does.
		base.OnMouseDown ( e );

		//
		//  Only look for left mouse button click
		if (e.Button == MouseButtons.Left)
		{
			//
			//  Check if user can invoke dropdown immediately
			if (DropImmediately || !ReceivedFocus)
			{
				IssueUserMouseClick(e);
			}
		}
	}

	private void textField_MouseMove(object sender, MouseEventArgs e)
	{
		// Moving over the text field ends the just-focused state, so the following click may open
		// the dropdown.
		ReceivedFocus = false;
	}

	/// <remarks/>
	protected void textField_MouseDown (object sender, MouseEventArgs e)
	{
		//
		//  Only look for left mouse button click
		if (e.Button == MouseButtons.Left)
		{
			//
			//  Check if user can invoke dropdown immediately
			if (DropImmediately || !ReceivedFocus)
			{
				IssueUserMouseClick(e);
			}
		}

		// Cleared after every mouse down, so at most one click is swallowed after focus arrives.
		ReceivedFocus = false;

	}

	/// <remarks/>
	protected void IssueButtonClick (MouseEventArgs e)
	{
		// Only pop up the dialog if the click was done with the left button
		if (!mbDialogActive && TextReadOnly && e.Button == MouseButtons.Left)
		{
			// Reached only for a left click on a read-only text field while no dialog is open,
			// which keeps a second dialog from stacking on the first.
			IssueButtonClick (true);
		}

	}

	/// <remarks/>
	protected bool HandleEnterKey()
	{
		// Returns true only when commit is restricted to editing and an edit is active. Plain
		// CommitOnEnterKey commits but still returns false; with the editing restriction on and no
		// edit active, nothing is committed even if CommitOnEnterKey is set.
		if (CommitOnEnterKeyOnlyOnEditing)
		{
			if (Editing)
			{
				IssueCommit ();
				return true;
			}
		}
		else if (CommitOnEnterKey)
		{
			IssueCommit ();
		}
		return false;
	}

	/// <remarks/>
	[SecurityPermission (SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode), SecurityPermission (SecurityAction.InheritanceDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
	protected override bool ProcessCmdKey (ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
	{
		// bStatus true means the key was handled here. Enter counts as handled when it is consumed
		// or committed, F2 opens the dialog if enabled, and Escape cancels unless it is ignored
		// and no edit overrides that. Space opens the dialog only on read-only text and is
		// otherwise typed; all other keys are left to the base.
		bool bStatus = true;

		//
		//  Watch for key events
		mAutoCompleteNavigationKey = false;
		switch (keyData)
		{
			case Keys.Enter:
				bool bCommited = HandleEnterKey();
				bStatus = (ConsumeTheEnterKey || bCommited);
				break;

			case Keys.F2:
				IssueButtonClick (true);
				break;

			case Keys.Escape:

				if (!IgnoreCancelKey || (IssueCancelIfEditing && Editing))
				{
					OnCancelEdit (EventArgs.Empty);
				}
				else
				{
					bStatus = false;
				}
				break;

			case Keys.Space:	// Let the user type a space without launching the dropdown menu.
				if (TextReadOnly)
				{
					IssueButtonClick (true);
				}
				else
				{
					bStatus = false;
				}
				break;

			default:

				bStatus = false;
				break;
		}

		//
		//  Watch for user navigation keys to prevent auto complete from editing their input
		Keys key = StripModifierKeys(keyData);
		// The auto-complete navigation flag is cleared for every key and set only for PageUp,
		// PageDown, Up and Down as returned by StripModifierKeys, so it reflects just the latest
		// key.
		if (key == Keys.PageUp || key == Keys.PageDown || key == Keys.Up || key == Keys.Down)
		{
			mAutoCompleteNavigationKey = true;
		}

		// The base handler is called only when this method did not handle the key, because of the
		// short-circuit OR.
		return (bStatus || base.ProcessCmdKey (ref msg, keyData));

	}
	#endregion

	#region Public/Override Methods
	/// <remarks/>
	public override void SelectAllText ()
	{
		base.SelectAllText ();
		textField.SelectAllText ();
	}
	/// <remarks/>
	[
	DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden),
	Bindable (false),
	Browsable (false)
	]
	public override bool CommitOnEnterKeyOnlyOnEditing
	{
		[DebuggerStepThrough]
		get { return base.CommitOnEnterKeyOnlyOnEditing; }
		set
		{
			// The setting is copied to the dialog button, the context button and the text field so
			// each child makes the same Enter decision when it has focus.
			base.CommitOnEnterKeyOnlyOnEditing = value;

			btnDialog.CommitOnEnterKeyOnlyOnEditing = value;
			btnContextMenu.CommitOnEnterKeyOnlyOnEditing = value;
			textField.CommitOnEnterKeyOnlyOnEditing = value;
		}
	}
	/// <remarks/>
	[
	DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden),
	Bindable (false),
	Browsable (false)
	]
	public override bool CommitOnEnterKey
	{
		[DebuggerStepThrough]
		get { return base.CommitOnEnterKey; }
		set
		{
			base.CommitOnEnterKey = value;
			btnDialog.CommitOnEnterKey = value;
			btnContextMenu.CommitOnEnterKey = value;
			textField.CommitOnEnterKey = value;
		}
	}
	/// <remarks/>
	public override bool Committed ()
	{
		// With no active edit there is nothing to commit, so this reports success without raising
		// Commit.
		if (!Editing)
			return true;
		else
			return IssueCommit ();
	}
	/// <remarks/>
	public override void SetEditing (bool bEditing)
	{
		textField.SetEditing (bEditing);
	}
	/// <remarks/>
	[
	DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden),
	Bindable (false),
	Browsable (false)
	]
	public override bool Editing
	{
		get { return textField.Editing; }
	}

	/// <remarks/>
	public override void InitializeObject ( object inObj )
	{
		// Don't allow non-large string text inits when text is abnormally large
		if (DoNotAllowChanges)
		{
			return;
		}
		// A null object disables the dialog and context buttons; a non-null object does not
		// re-enable them here, that is left to UpdateReadOnlyState.
		textField.InitializeObject (inObj);

	  if (null == inObj)
	  {
	    btnDialog.Enabled = false;
			btnContextMenu.Enabled = false;
	  }
	}

	/// <remarks/>
	[
	DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden),
	Bindable (false),
	Browsable (false)
	]
	public override object EditedObject
	{
		get
		{
			// In large-string mode the full string is the edited object, not the shortened copy
			// held by the text field.
			return LargeString != null ? (object) LargeString : textField.EditedObject;
		}
	  set
	  {
	    // Don't allow non-large string text edits when text is abnormally large
	    if (DoNotAllowChanges)
	    {
	      return;
	    }
	    textField.EditedObject = value;
	  }
	}

	/// <remarks/>
	[
	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
	Bindable (false),
	Browsable (false)
	]
	public override string EditedObjectString
	{
		get
		{
			return LargeString ?? textField.EditedObjectString;
		}
		set
		{
			// Don't allow non-large string text edits when text is abnormally large
			if (DoNotAllowChanges)
			{
				return;
			}
			textField.EditedObjectString = value;
		}
	}

	/// <remarks/>
	[
	DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden),
	Bindable (false),
	Browsable (false)
	]
	public override object AFSelection
	{
		get { return textField.AFSelection; }
		set { textField.AFSelection = value; }
	}
	/// <remarks/>
	[
	DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden),
	Bindable (false),
	Browsable (false)
	]
	public override Type UnderlyingArrayType
	{
		[DebuggerStepThrough]
		get { return mUnderLyingArrayType; }
		set
		{
			// The type is kept here and also passed to the text field, so both agree on how array
			// values are handled.
			mUnderLyingArrayType = value;
			textField.UnderlyingArrayType = value;
		}
	}

	/// <remarks/>
	[
	DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden),
	Bindable (false),
	Browsable (false)
	]
	public override bool IgnoreCancelKey
	{
		[DebuggerStepThrough]
		get { return base.IgnoreCancelKey; }
		set
		{
			// The base and all three children get the same value, so Escape behaves the same
			// whichever child has focus.
			base.IgnoreCancelKey = value;
			btnDialog.IgnoreCancelKey = value;
			btnContextMenu.IgnoreCancelKey = value;
			textField.IgnoreCancelKey = value;
		}
	}

	/// <remarks/>
	[
	DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden),
	Bindable (false),
	Browsable (false)
	]
	public override bool GridViewBase
	{
		[DebuggerStepThrough]
		get { return base.GridViewBase; }
		set
		{
			// The text field is updated before the base so it already knows about grid hosting
			// when the base applies the change.
			textField.GridViewBase = value;
			base.GridViewBase = value;
		}
	}

	/// <remarks/>
	public override Font Font
	{
		[DebuggerStepThrough]
		get { return base.Font; }
		set
		{
			base.Font = value;
			// The text field is given the same font explicitly; the base change also triggers
			// OnFontChanged, which schedules a relayout.
			textField.Font = value;
		}
	}
	#endregion

	#region Post-Processing Events

	/// <remarks/>
	protected override void ExecutePostProcessEvent()
	{
		// The flag is cleared before the layout, so if RelayoutControls finds the control still
		// hidden and sets it again, another post-process event is queued; exceptions are
		// swallowed.
		base.ExecutePostProcessEvent();

		try
		{
			if (RelayOutTheControls)
			{
				RelayOutTheControls = false;
				RelayoutControls();
			}

		}
		catch (Exception){}
	}

	/// <remarks/>
	protected bool RelayOutTheControls
	{
		[DebuggerStepThrough]
		get { return mRelayOutTheControls; }
		set
		{
			mRelayOutTheControls = value;
			if (value)
			{
				// Only a true value queues a post-process event; clearing the flag cancels nothing
				// already queued.
				SetPostProcessEvent();
			}
		}
	}
	private int GetControlHeight()
	{
		// Starts from the dialog button height and takes the tallest child, then adds 2 for the
		// border: a 20-pixel text field and an 18-pixel button give 22.
		int newHeight = btnDialog.Height;

		try
		{
			foreach (Control c in Controls)
			{
				if ((null != c) && (c.Height > newHeight))
				{
					newHeight = c.Height;
				}
			}
		}
		catch (Exception)
		{
		}

		// Add 2 to account for System.Windows.Forms.ControlPaint class code uses BDR_RAISEDOUTER,
		// BDR_SUNKENOUTER with BF_RECT to draw the border
		return newHeight+2;
	}
	/// <remarks/>
	protected override void SetBoundsCore (int x, int y, int width, int height, BoundsSpecified specified)
	{
		// The requested height is always replaced by the computed one, so the control height
		// follows its children; position and width pass through.
		height = GetControlHeight();
		base.SetBoundsCore (x, y, width, height, specified);
	}

	/// <remarks/>
	protected void RelayoutControls ()
	{
		// A hidden control has no reliable client size, so layout is postponed through the flag
		// and the post-process event.
		if (!this.Visible)
		{
			RelayOutTheControls = true;
			return;
		}

		try
		{
			// The context button is shown when any of time help, the properties button or the
			// content button is on.
			btnContextMenu.IsVisible = ShowTimesHelpContext || ShowPropertiesButton || ShowContentButton;

			//
			//  Default to button dialog as the button that needs to be resized and moved
			Button button = btnDialog;
			// The primary button is sized first and placed leftmost: the find button when it is
			// visible, otherwise the context button when it is the only one shown, otherwise the
			// dialog button.
			if (btnFind.IsVisible)
			{
				button = btnFind;
			}
			else if(!btnDialog.IsVisible && btnContextMenu.IsVisible)
			{
				button = btnContextMenu;
			}

			//
			//  Choose the size based on the text field height
			int size = (SetButtonSizeIncrease <= 0) ? ClientSize.Height-3 : textField.Height;

			// With the text field bordered and SetButtonSizeIncrease 0, a 20-pixel field gives a
			// 20x20 button, or 22x22 with visual styles. A borderless field instead uses
			// ClientSize.Height minus 3 when the increase is not positive.
			int textFieldBorderHeight = (textField.BorderStyle == BorderStyle.None) ? size : textField.Height;

			button.Size = new Size(
				textFieldBorderHeight+SetButtonSizeIncrease,
				textFieldBorderHeight+SetButtonSizeIncrease);

			if (RenderWithVisualStyles)
			{
				button.Size = new Size(
					button.Width + 2,
					button.Height + 2);
			}

			int top = 0;

			//
			//  Fix alignment
			if (Height > textField.Height)
			{
				// Centers the text field vertically: a 24-pixel control with a 20-pixel field
				// gives top 2.
				top = ((Height - textField.Height) / 2);
			}
			textField.Location = new Point (textField.Location.X, top);

			// Match the height of btnDialog to btnFind
			if (button != btnDialog)
			{
				// When another button is primary, the dialog button copies the find button's size
				// so their heights match.
				btnDialog.Size = btnFind.Size;
			}

			//
			//  Compute the total width
			int totalWidth = button.Width;

			// The total width adds every other visible button to the primary: a 22-pixel primary
			// plus a 22-pixel context button in a 200-pixel client gives 44, so left is 156;
			// Math.Max keeps left at 0 when the buttons are wider than the control.
			if (btnContextMenu.IsVisible && button != btnContextMenu)
			{
				totalWidth += btnContextMenu.Width;
			}

			if (btnFind.IsVisible && button != btnFind)
			{
				totalWidth += btnFind.Width;
			}

			if (btnDialog.IsVisible && button != btnDialog)
			{
				totalWidth += btnDialog.Width;
			}

			//
			//  Compute the left start position
			int left = Math.Max (0, (ClientRectangle.Width - totalWidth));

			//
			//  Compute top position
			top =
				((Height - button.Height) / 2);

			//
			//  Set the button width and position
			button.Location = new Point (left, top);

			// Each secondary button is placed one primary width to the right of the last and given
			// the primary's height, in the order dialog then context.
			int position = left;

			if (btnDialog.IsVisible && button != btnDialog)
			{
				position += button.Width;
				btnDialog.Location = new Point (position, top);
				btnDialog.Size = new Size(btnDialog.Width, button.Height);
			}

			if (btnContextMenu.IsVisible && button != btnContextMenu)
			{
				position += button.Width;
				btnContextMenu.Location = new Point (position, top);
				btnContextMenu.Size = new Size(btnContextMenu.Width, button.Height);
			}

						// Finds the tallest visible button, with the first in context, find,
						// dialog order winning ties, and recenters the text field on it when the
						// field's bottom is above the button's. The text field width is then set
						// to left so it ends where the buttons begin.
						AFButton buttonMax = null;
						foreach(AFButton b in (new AFButton[]{btnContextMenu, btnFind, btnDialog}))
						{
							if (b.IsVisible)
							{
								if (buttonMax != null && b.IsVisible && b.Height > buttonMax.Height)
								{
									buttonMax = b;
								}
								else if (buttonMax == null)
								{
									buttonMax = b;
								}
							}
						}
						if (buttonMax != null && textField.Bottom < buttonMax.Bottom)
						{
							DrawingHelper.CenterInVertical(textField, buttonMax);
						}

			//
			//  Set the text field size
			textField.Width = left;
		}
		catch (Exception)
		{}
	}
	/// <remarks/>
	protected override void OnSizeChanged(EventArgs e)
	{
		base.OnSizeChanged (e);

		RelayoutControls();
	}

	/// <remarks/>
	protected override bool IsInputKey(Keys keyData)
	{
		//
		//  Determine if we are editing of the text field
		if (!Editing && mbAFGridViewBase)
			return false;

		// Reached when an edit is active or the control is not hosted in a grid view; in a grid
		// without an edit, keys are reported as not input keys so the grid handles them.
		return base.IsInputKey(keyData);
	}
	#endregion

	#region Control Paint, Interaction

	/// <summary>
	/// Returns the dialog button size when it is visible, else the context button size, else the
	/// size captured in the constructor.
	/// </summary>
	internal System.Drawing.Size ButtonSize
	{
		get
		{
			if (btnDialog.IsVisible)
				return btnDialog.Size;
			if (btnContextMenu.IsVisible)
				return btnContextMenu.Size;
			return mButtonSize;
		}
	}
	/// <summary>
	/// True only inside TextFieldFocus, so control_GotFocus can ignore the focus change that method
	/// causes.
	/// </summary>
	internal bool ResettingFocus
	{
		[DebuggerStepThrough]
		get { return mbResettingFocus; }
		set { mbResettingFocus = value; }
	}

	/// <summary>
	/// Non-null means large-string mode: EditedObject, EditedObjectString and the dialog button
	/// click all check it.
	/// </summary>
	string LargeString { get; set; }

	/// <summary>
	/// Clearing first restores the original tooltip and drops any old string; the visualization
	/// tooltip is then set, and the new string is stored.
	/// </summary>
	internal void SetLargeStringEdit (string largeString)
	{
		ClearLargeStringEdit ();
		DialogButtonToolTip = Properties.Resources.TT_TextVisualization;
		SetTheLargeStringEdit(largeString);
	}


	private void SetTheLargeStringEdit(string largeString)
	{
		// Null becomes empty. LargeString is stored before Text is set so readers already see the
		// full value; the text field shows at most GetSupportedLargeStringSize characters, and it
		// becomes read-only so the shortened copy cannot be edited in place.
		if (null == largeString)
		{
			largeString = string.Empty;
		}
		LargeString = largeString;

		// Update the textField to show at most the supported length of the large string
		if (largeString.Length >= DrawingHelper.GetSupportedLargeStringSize())
		{
			Text = largeString.Substring(0, Math.Min(largeString.Length,
				DrawingHelper.GetSupportedLargeStringSize()));
		}
		else
		{
			Text = largeString;
		}

		TextReadOnly = true;
	}
	internal void ClearLargeStringEdit ()
	{
		// Only the string and the dialog tooltip are reset; TextReadOnly keeps the value
		// SetTheLargeStringEdit gave it.
		LargeString = null;
				if (OriginalDialogButtonToolTip != null)
					toolTip.SetToolTip(btnDialog, OriginalDialogButtonToolTip);
	}

	/// <remarks>
	/// <para>Required to keep focus in the text box.</para></remarks>
	protected void TextFieldFocus()
	{
		try
		{
			// ResettingFocus is set for the duration so control_GotFocus ignores this change, and
			// finally clears it even when focusing throws inside a grid; focus is requested only
			// when the text field does not already hold it.
			ResettingFocus = true;
			// Setting focus can throw exceptions in a Grid.
			// If the text field doesn't have the focus already:
			if(!textField.ContainsFocus)
				textField.Focus();
			return;
		}
		catch(Exception){}
		finally
		{
			ResettingFocus = false;
		}
	}


	/// <summary>
	/// Causes the text field to become active and the text is selected
	/// </summary>
	protected void TextFieldSelectAll()
	{
		textField.SelectAll();
	}

	/// <remarks/>
	protected void IssueButtonClick (bool bEnabledOnly)
	{

		// With bEnabledOnly false the enabled check is skipped, which btnDialog_Click uses. The
		// sequence is cancellable DialogButtonPressing, then DialogButtonClick with its exceptions
		// swallowed, then DialogButtonPressed and refocusing of the text field; a cancel stops
		// before the click.
		if (bEnabledOnly && !btnDialog.Enabled)
			return;

		//
		//  Pre-Event	([Cancelalble)
		System.ComponentModel.CancelEventArgs closing =
			new System.ComponentModel.CancelEventArgs ();

		OnDialogButtonPressing ( closing );
		if (closing.Cancel)
			return;

		try
		{
			//
			// Fire the dialog clilck event
			DialogClickEventArgs dialogevt = new DialogClickEventArgs (Cell);

			OnDialogButtonClick ( dialogevt );
		}
		catch (Exception)
		{}

		IssueDialogPressedEvent ();
	}

	private void IssueDialogPressedEvent ()
	{
		//
		// Fire the dialog pressed event
		try
		{
			// Focus goes back to the text field after the pressed event, so the user can keep
			// typing once the dialog closes.
			OnDialogButtonPressed ( EventArgs.Empty );

			//
			//  Continue to focus the text field to enable user access/feedback
			TextFieldFocus();
		}
		catch (Exception)
		{}
	}

	private bool DisplayTextVisualizerDialog()
	{
		// Returns false only when there is no large string; after that it returns true even when
		// the user cancels or an exception is swallowed. The dialog is read-only when the control
		// is, and an OK stores the edited text again and starts an edit.
		if (string.IsNullOrEmpty(LargeString))
			return false;

		try
		{
		  toolTip.Hide(this);

			using (var dlg = new TextVisualizerDialog())
			{
				dlg.ReadOnly = ReadOnly;
				dlg.EditText = LargeString;

				if (dlg.ShowDialog( this) == DialogResult.OK)
				{
					SetTheLargeStringEdit(dlg.EditText);
					SetEditing (true);
				}
			}
		}
		catch (Exception){}

		return true;
	}

	private void btnDialog_Click (object sender, EventArgs e)
	{
		//
		//  Was a large string edit being used?
		if (string.IsNullOrEmpty(LargeString))
		{
			// In normal mode the enabled check is skipped, because the click came from the button
			// itself.
			IssueButtonClick (false);
		}
		else
		{
			// In large-string mode the pressing and click events are not raised; the visualizer
			// opens directly and only the pressed event follows.
			DisplayTextVisualizerDialog ();
			IssueDialogPressedEvent();
		}
	}
	/// <remarks/>
	protected static string TimeHelpPrepend(string prepend, string text)
	{
		// Puts the chosen base before the current expression, dropping its old base: with prepend
		// "T", "SA-1d" becomes "T-1d" and "*-2h" becomes "T-2h". A null or empty text returns the
		// prepend, and a null or empty prepend returns the text unchanged.
		if (string.IsNullOrEmpty(prepend))
			return text;

		// If empty replace
		if (string.IsNullOrEmpty(text))
		{
			return prepend;
		}

		// If day of week then remove
		if (text.StartsWith("TU", StringComparison.CurrentCultureIgnoreCase) ||
				text.StartsWith("TH", StringComparison.CurrentCultureIgnoreCase) ||
				text.StartsWith("SA", StringComparison.CurrentCultureIgnoreCase))
		{
			return prepend + text.Substring(2);
		}

		// If base, remove
		if (text.StartsWith("*", StringComparison.CurrentCultureIgnoreCase) ||
				text.StartsWith("T", StringComparison.CurrentCultureIgnoreCase) ||
				text.StartsWith("Y", StringComparison.CurrentCultureIgnoreCase) ||
				text.StartsWith("S", StringComparison.CurrentCultureIgnoreCase) ||
				text.StartsWith("M", StringComparison.CurrentCultureIgnoreCase) ||
				text.StartsWith("W", StringComparison.CurrentCultureIgnoreCase) ||
				text.StartsWith("F", StringComparison.CurrentCultureIgnoreCase))
		{
			return prepend + text.Substring(1);
		}

		// If prepend is now base, then we need to handle +/-
		if (prepend.StartsWith("*", StringComparison.CurrentCultureIgnoreCase) ||
				prepend.StartsWith("T", StringComparison.CurrentCultureIgnoreCase) ||
				prepend.StartsWith("Y", StringComparison.CurrentCultureIgnoreCase))
		{
			// If the length of the text is one-length I operator and we remove the prepend then we just wipe out the text...
			if (text.Length == 1 && IsSign(text[0]))
			{
				// When the prepend is "*", "T" or "Y", a lone sign is kept: prepend "T" with text
				// "-" gives "T-".
				return prepend + text;
			}

			// A sign in the second position keeps everything after the first character: "x-1d"
			// gives "T-1d". Anything else, such as "-1d", falls through and is replaced by the
			// bare prepend "T".
			if (text.Length > 1 && IsSign(text[1]))
			{
				return prepend + text.Substring(1);
			}

			return prepend;
		}

		return prepend + text;
	}

	private static bool IsSign(char value)
	{
		return value == '-' || value == '+';
	}

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.TimeHelpRelative(String, String)"]/doc/*'/>
	public static string TimeHelpRelative(string relation, string text)
	{
		// Same as the three-argument form with bReplaceOnly false, so a sign is added when none is
		// present.
		return TimeHelpRelative (relation, text, false);
	}

	/// <include file='UiDoc.xml' path='UI/member[@name="AFTextButtonCtrl.TimeHelpRelative(String, String, Boolean)"]/doc/*'/>
	public static string TimeHelpRelative(string relation, string text, bool bReplaceOnly)
	{
		// Handle empty case
		if (text.Length == 0)
		{
			return ("*" + relation);
		}

		string newText = text;

		// Check if the text is a valid DateTime, if so, just return it
		DateTime dt;
		if (DateTime.TryParse(text, out dt))
		{
			return newText;
		}

		// Splits at the first sign only. Without bReplaceOnly, "*-1d" with "+" gives "*+1d" and
		// "T" with "-" gives "T-"; a prefix longer than 2 characters before the sign makes the
		// relation be appended at the end instead. With bReplaceOnly, the sign is swapped whenever
		// one exists and text without a sign is left as is.
		string[] parts = text.Split (new char[]{'-', '+'}, 2);

		if (!bReplaceOnly)
		{
			if (parts.Length > 1 && parts[0].Length <= 2)
				newText = parts[0] + relation + parts[1];
			else
				newText = text + relation;
		}
		else
		{
			if (parts.Length == 2)
				newText = parts[0] + relation + parts[1];
		}
		return newText;
	}
	/// <remarks/>
	public static string TimeHelpAppend (string append, string text)
	{
		// Handle empty case
		if (text.Length == 0)
		{
			// Empty text becomes "*-1" plus the unit, for example "*-1h".
			return "*-1" + append;
		}

		// Handle given d/h/m/s case
		if (text.EndsWith("d", StringComparison.CurrentCultureIgnoreCase) || text.EndsWith("h", StringComparison.CurrentCultureIgnoreCase) ||
				text.EndsWith("m", StringComparison.CurrentCultureIgnoreCase) || text.EndsWith("s", StringComparison.CurrentCultureIgnoreCase))
		{
			// A trailing d, h, m or s in either case is replaced by the new unit: "*-2d" with "h"
			// gives "*-2h".
			return text.Substring(0, text.Length - 1) + append;
		}

		// After a sign, a missing count gets "1": "*-" gives "*-1d" and "*-2" gives "*-2d". Text
		// without a sign gets "+1", so "T" gives "T+1d".
		string[] parts = text.Split(new char[]{'-', '+'}, 2);

		if (parts.Length > 1)
		{
			if (parts[1].Length > 0 && Char.IsDigit(parts[1][0]))
				return text + append;
			else
				return text + "1" + append;
		}

		return text + "+1" + append;
	}

	/// <remarks/>
	protected virtual void btnContextMenu_Click(object sender, EventArgs e)
	{
		// The properties button takes precedence over the time-help menu, which opens at the
		// button's lower-left corner; in both cases focus returns to the text field.
		if (ShowPropertiesButton)
		{
			// Fire event
			OnPropertiesButtonClick(EventArgs.Empty);
		}
		else if (ShowTimesHelpContext)
		{
			Point p = new Point (btnContextMenu.Left, btnContextMenu.Bottom);
			contextMenuTimeHelp.Show (this, p);
		}

		TextFieldFocus();
	}

	private void UpdatetextFieldTextAndSetEditing(string newText)
	{
		// Writes the child's text directly rather than going through Text, so the
		// DoNotAllowChanges check on Text is not consulted, and starts an edit so the change can
		// be committed.
		textField.Text = newText;
		textField.SetEditing(true);
	}

	/// <remarks/>
	protected void menuItemTimeCurrent_Click(object sender, EventArgs e)
	{
		// The current, today and yesterday items put "*", "T" or "Y" in front of the existing
		// expression through TimeHelpPrepend.
		UpdatetextFieldTextAndSetEditing(TimeHelpPrepend("*", this.textField.Text));
	}
	/// <remarks/>
	protected void menuItemTimeToday_Click(object sender, EventArgs e)
	{
		UpdatetextFieldTextAndSetEditing(TimeHelpPrepend("T", this.textField.Text));
	}
	/// <remarks/>
	protected void menuItemTimeYesterday_Click(object sender, EventArgs e)
	{
		UpdatetextFieldTextAndSetEditing(TimeHelpPrepend("Y", this.textField.Text));
	}

	/// <remarks/>
	protected void menuItemTimePast_Click(object sender, EventArgs e)
	{
		// The past and future items set the sign to "-" or "+" through TimeHelpRelative, adding
		// one when the expression has none.
		UpdatetextFieldTextAndSetEditing(TimeHelpRelative("-", this.textField.Text));
	}
	/// <remarks/>
	protected void menuItemTimeFuture_Click(object sender, EventArgs e)
	{
		UpdatetextFieldTextAndSetEditing(TimeHelpRelative("+", this.textField.Text));
	}

	/// <remarks/>
	protected void menuItemTimeDay_Click(object sender, EventArgs e)
	{
		// The day, hour, minute and second items set the unit through TimeHelpAppend, adding a
		// count of 1 where none is given.
		UpdatetextFieldTextAndSetEditing(TimeHelpAppend("d", this.textField.Text));
	}
	/// <remarks/>
	protected void menuItemTimeHour_Click(object sender, EventArgs e)
	{
		UpdatetextFieldTextAndSetEditing(TimeHelpAppend("h", this.textField.Text));
	}
	/// <remarks/>
	protected void menuItemMinute_Click(object sender, EventArgs e)
	{
		UpdatetextFieldTextAndSetEditing(TimeHelpAppend("m", this.textField.Text));
	}
	/// <remarks/>
	protected void menuItemTimeSecond_Click(object sender, EventArgs e)
	{
		UpdatetextFieldTextAndSetEditing(TimeHelpAppend("s", this.textField.Text));
	}

	/// <remarks/>
	protected virtual void menuItemAFFileUpload_Click(object sender, EventArgs e)
	{

	}

	/// <remarks/>
	protected virtual void menuItemAFFileSaveAs_Click(object sender, EventArgs e)
	{

	}
	/// <remarks/>
	protected virtual void menuItemAFFileOpen_Click(object sender, EventArgs e)
	{
	}
	/// <remarks/>
	protected virtual void menuItemAFFileDelete_Click(object sender, EventArgs e)
	{
	}

	/// <remarks/>
	protected virtual void btnFind_Click(object sender, EventArgs e)
	{

	}

	/// <remarks/>
	protected virtual void textField_BeforeTextChanged (object sender, EventArgs e)
	{

	}

	/// <remarks/>
	protected virtual void textField_AfterTextChanged (object sender, EventArgs e)
	{
		// AfterTextChanged goes through the virtual OnTextChanged, while the child's plain
		// TextChanged, wired in InitializeComponent, calls base.OnTextChanged directly in the next
		// handler.
		OnTextChanged (e);
	}

	/// <remarks/>
	protected virtual void textField_TextChanged (object sender, EventArgs e)
	{
		base.OnTextChanged (e);
	}

	#endregion
	#region Initialize Component

	/// <remarks/>
	private void InitializeComponent ()
	{
		// Creates every child, applies localized layout and text from the resource manager, and
		// wires the click handlers; the menu item Index values follow the order the items are
		// added in.
		this.components = new System.ComponentModel.Container ();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof(AFTextButtonCtrl));
		this.btnDialog = new AFButton ();
		this.textField = new AFAutoCompleteTextBoxCtrl ();
		this.btnContextMenu = new AFButton ();
		this.contextMenuTimeHelp = new System.Windows.Forms.ContextMenu ();
		this.menuItemTimeCurrent = new System.Windows.Forms.MenuItem ();
		this.menuItemTimeToday = new System.Windows.Forms.MenuItem ();
		this.menuItemTimeYesterday = new System.Windows.Forms.MenuItem ();
		this.menuItem11 = new System.Windows.Forms.MenuItem ();
		this.menuItemTimePast = new System.Windows.Forms.MenuItem ();
		this.menuItemTimeFuture = new System.Windows.Forms.MenuItem ();
		this.menuItem10 = new System.Windows.Forms.MenuItem ();
		this.menuItemTimeDay = new System.Windows.Forms.MenuItem ();
		this.menuItemTimeHour = new System.Windows.Forms.MenuItem ();
		this.menuItemMinute = new System.Windows.Forms.MenuItem ();
		this.menuItemTimeSecond = new System.Windows.Forms.MenuItem ();
		this.contextMenuAFFile = new System.Windows.Forms.ContextMenu ();
		this.menuItemAFFileUpload = new System.Windows.Forms.MenuItem ();
		this.menuItemAFFileSaveAs = new System.Windows.Forms.MenuItem ();
		this.menuItemAFFileOpen = new System.Windows.Forms.MenuItem ();
		this.menuItemAFFileDelete = new System.Windows.Forms.MenuItem ();
		this.btnFind = new AFButton ();
		// The tooltip is created inside the components container, so disposing components in
		// Dispose disposes it too.
		this.toolTip = new System.Windows.Forms.ToolTip (this.components);
		this.SuspendLayout();
		// 
		// btnDialog
		// 
		resources.ApplyResources (this.btnDialog, "btnDialog");
		this.btnDialog.Name = "btnDialog";
		this.toolTip.SetToolTip (this.btnDialog, resources.GetString ("btnDialog.ToolTip"));
		this.btnDialog.UseVisualStyleBackColor = true;
		this.btnDialog.Click += new System.EventHandler(this.btnDialog_Click);
		// 
		// textField
		// 
		resources.ApplyResources (this.textField, "textField");
		this.textField.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
		this.textField.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
		this.textField.Name = "textField";
		this.textField.TextCueColor = System.Drawing.SystemColors.InactiveCaptionText;
		this.textField.TextChanged += new System.EventHandler(this.textField_TextChanged);
		// 
		// btnContextMenu
		// 
		resources.ApplyResources (this.btnContextMenu, "btnContextMenu");
		this.btnContextMenu.Name = "btnContextMenu";
		this.btnContextMenu.UseVisualStyleBackColor = true;
		this.btnContextMenu.Click += new System.EventHandler(this.btnContextMenu_Click);
		// 
		// contextMenuTimeHelp
		// 
		this.contextMenuTimeHelp.MenuItems.AddRange (new System.Windows.Forms.MenuItem[] {
																																			this.menuItemTimeCurrent,
																																			this.menuItemTimeToday,
																																			this.menuItemTimeYesterday,
																																			this.menuItem11,
																																			this.menuItemTimePast,
																																			this.menuItemTimeFuture,
																																			this.menuItem10,
																																			this.menuItemTimeDay,
																																			this.menuItemTimeHour,
																																			this.menuItemMinute,
																																			this.menuItemTimeSecond});
		// 
		// menuItemTimeCurrent
		// 
		this.menuItemTimeCurrent.Index = 0;
		resources.ApplyResources (this.menuItemTimeCurrent, "menuItemTimeCurrent");
		this.menuItemTimeCurrent.Click += new System.EventHandler(this.menuItemTimeCurrent_Click);
		// 
		// menuItemTimeToday
		// 
		this.menuItemTimeToday.Index = 1;
		resources.ApplyResources (this.menuItemTimeToday, "menuItemTimeToday");
		this.menuItemTimeToday.Click += new System.EventHandler(this.menuItemTimeToday_Click);
		// 
		// menuItemTimeYesterday
		// 
		this.menuItemTimeYesterday.Index = 2;
		resources.ApplyResources (this.menuItemTimeYesterday, "menuItemTimeYesterday");
		this.menuItemTimeYesterday.Click += new System.EventHandler(this.menuItemTimeYesterday_Click);
		// 
		// menuItem11
		// 
		this.menuItem11.Index = 3;
		resources.ApplyResources (this.menuItem11, "menuItem11");
		// 
		// menuItemTimePast
		// 
		this.menuItemTimePast.Index = 4;
		resources.ApplyResources (this.menuItemTimePast, "menuItemTimePast");
		this.menuItemTimePast.Click += new System.EventHandler(this.menuItemTimePast_Click);
		// 
		// menuItemTimeFuture
		// 
		this.menuItemTimeFuture.Index = 5;
		resources.ApplyResources (this.menuItemTimeFuture, "menuItemTimeFuture");
		this.menuItemTimeFuture.Click += new System.EventHandler(this.menuItemTimeFuture_Click);
		// 
		// menuItem10
		// 
		this.menuItem10.Index = 6;
		resources.ApplyResources (this.menuItem10, "menuItem10");
		// 
		// menuItemTimeDay
		// 
		this.menuItemTimeDay.Index = 7;
		resources.ApplyResources (this.menuItemTimeDay, "menuItemTimeDay");
		this.menuItemTimeDay.Click += new System.EventHandler(this.menuItemTimeDay_Click);
		// 
		// menuItemTimeHour
		// 
		this.menuItemTimeHour.Index = 8;
		resources.ApplyResources (this.menuItemTimeHour, "menuItemTimeHour");
		this.menuItemTimeHour.Click += new System.EventHandler(this.menuItemTimeHour_Click);
		// 
		// menuItemMinute
		// 
		this.menuItemMinute.Index = 9;
		resources.ApplyResources (this.menuItemMinute, "menuItemMinute");
		this.menuItemMinute.Click += new System.EventHandler(this.menuItemMinute_Click);
		// 
		// menuItemTimeSecond
		// 
		this.menuItemTimeSecond.Index = 10;
		resources.ApplyResources (this.menuItemTimeSecond, "menuItemTimeSecond");
		this.menuItemTimeSecond.Click += new System.EventHandler(this.menuItemTimeSecond_Click);
		// 
		// contextMenuAFFile
		// 
		this.contextMenuAFFile.MenuItems.AddRange (new System.Windows.Forms.MenuItem[] {
																																			this.menuItemAFFileUpload,
																																			this.menuItemAFFileSaveAs,
																																			this.menuItemAFFileOpen,
																																			this.menuItemAFFileDelete});
		// 
		// menuItemAFFileUpload
		// 
		this.menuItemAFFileUpload.Index = 0;
		resources.ApplyResources (this.menuItemAFFileUpload, "menuItemAFFileUpload");
		this.menuItemAFFileUpload.Click += new System.EventHandler(this.menuItemAFFileUpload_Click);
		// 
		// menuItemAFFileSaveAs
		// 
		this.menuItemAFFileSaveAs.Index = 1;
		resources.ApplyResources (this.menuItemAFFileSaveAs, "menuItemAFFileSaveAs");
		this.menuItemAFFileSaveAs.Click += new System.EventHandler(this.menuItemAFFileSaveAs_Click);
		// 
		// menuItemAFFileOpen
		// 
		this.menuItemAFFileOpen.Index = 2;
		resources.ApplyResources (this.menuItemAFFileOpen, "menuItemAFFileOpen");
		this.menuItemAFFileOpen.Click += new System.EventHandler(this.menuItemAFFileOpen_Click);
		// 
		// menuItemAFFileDelete
		// 
		this.menuItemAFFileDelete.Index = 3;
		resources.ApplyResources (this.menuItemAFFileDelete, "menuItemAFFileDelete");
		this.menuItemAFFileDelete.Click += new System.EventHandler(this.menuItemAFFileDelete_Click);
		// 
		// btnFind
		// 
		resources.ApplyResources (this.btnFind, "btnFind");
		this.btnFind.Name = "btnFind";
		this.toolTip.SetToolTip (this.btnFind, resources.GetString ("btnFind.ToolTip"));
		this.btnFind.UseVisualStyleBackColor = true;
		this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
		// 
		// AFTextButtonCtrl
		// 
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
		this.Controls.Add (this.btnFind);
		this.Controls.Add (this.btnContextMenu);
		this.Controls.Add (this.btnDialog);
		this.Controls.Add (this.textField);
		resources.ApplyResources (this, "$this");
		// A minimum height of 22 is set, although SetBoundsCore replaces any requested height with
		// the computed one anyway.
		this.MinimumSize = new System.Drawing.Size (0, 22);
		this.Name = "AFTextButtonCtrl";
		this.ResumeLayout (false);
		this.PerformLayout();

	}
		#endregion
	#region Member variables

	/// <remarks/>
	protected bool mbTextReadOnly;
	/// <remarks/>
	protected bool mbButtonReadOnly;
	/// <remarks/>
	protected bool mbDialogActive;
	/// <remarks/>
	protected bool mbResettingFocus;
	/// <remarks/>
	protected bool mTabPressed;
	/// <remarks/>
	protected bool mShiftPressed;
	/// <remarks/>
	protected bool mShowTimesHelpContext;
	/// <remarks/>
	protected bool mShowPropertiesButton;

	/// <remarks/>
	protected bool mRelayOutTheControls;
	/// <remarks/>
	protected bool mReceivedFocus;
	/// <remarks/>
	protected bool mDisplayDialogOnUserMouseClick = false;
	/// <remarks/>
	protected bool mShowContentButton;
	/// <remarks/>
	protected bool mPassThroughEvent;
	/// <remarks/>
	protected bool mIgnoreTextChanges;
	/// <remarks/>
	protected bool mAutoCompleteNavigationKey;
	/// <remarks/>
	protected bool mConsumeTheEnterKey;
	/// <remarks/>
	protected char mLastCharacterEntered;
	/// <remarks/>
	protected char mFirstCharacterEntered;
	/// <remarks/>
	protected int mButtonSizeIncrease;
	/// <remarks/>
	protected string mTemporaryDirectory;

	/// <remarks/>
	private ImageList  mImageList;
	/// <remarks/>
	private string mTextCue;
	/// <summary>
	/// Null means the designer tooltip of the dialog button has not been captured yet;
	/// DialogButtonToolTip fills it on its first set.
	/// </summary>
	private string mOriginalDialogButtonToolTip = null;
	/// <remarks/>
	protected string mDialogButtonToolTip = string.Empty;

	/// <summary>
	/// Kept in step with the text field's TextCueColor by the TextCueColor property.
	/// </summary>
	private Color mTextCueColor = System.Drawing.SystemColors.InactiveCaptionText;

	/// <remarks/>
	protected const string DefaultOpen = "";
	/// <remarks/>
	protected const string OpenFile = "open";
	/// <remarks/>
	protected const string EditFile = "edit";
	/// <remarks/>
	protected const string ExploreFolder = "explore";
	/// <remarks/>
	protected const string FindInFolder = "find";
	/// <remarks/>
	protected const string PrintFile = "print";
	/// <remarks/>
	protected const string OpenAs = "openas";


	/// <remarks/>
	protected const int kiCalendarIndex = 1;
	/// <remarks/>
	protected const int kiCategoryIndex = 2;
	/// <remarks/>
	protected const int kiTimeHelpIndex = 9;

	/// <remarks/>
	protected const int kiPropertyIndex = 10;

	/// <remarks/>
	protected const int kiMaximumListSize = 20;

	/// <remarks/>
	protected Size mButtonSize = new Size ( 22, 22 );

	/// <remarks/>
	protected bool mDropImmediately = true;

	/// <remarks/>
	protected const int kiReadBufferSize = 65636;

	/// <remarks/>
	internal const string TheDatabaseDelimiter = "^\\\\\\\\[^\\\\]+\\\\";

	/// <remarks/>
	protected bool mIgnoreReadOnlyStateChanges;

	/// <summary>
	/// When true, UpdateReadOnlyState keeps the context button enabled even if the control or its
	/// buttons are read-only.
	/// </summary>
	private bool mContextButtonEnabled;
	#endregion

		#region Controls Declaration
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Owns the edit state: Editing, EditedObject, AFSelection and the edit text of the
		/// composite are all read from or forwarded to it.
		/// </summary>
		protected AFAutoCompleteTextBoxCtrl textField;
		/// <summary>
		/// The primary action button; its enabled state gates IssueButtonClick(true), and its click
		/// runs either the dialog sequence or the large-string visualizer.
		/// </summary>
		protected AFButton btnDialog;
		protected AFButton btnContextMenu;
		protected System.Windows.Forms.ContextMenu contextMenuTimeHelp;
		protected System.Windows.Forms.ContextMenu contextMenuAFFile;
		protected System.Windows.Forms.MenuItem menuItemTimeCurrent;
		protected System.Windows.Forms.MenuItem menuItemTimeToday;
		protected System.Windows.Forms.MenuItem menuItemTimeYesterday;
		protected System.Windows.Forms.MenuItem menuItem11;
		protected System.Windows.Forms.MenuItem menuItemTimePast;
		protected System.Windows.Forms.MenuItem menuItemTimeFuture;
		protected System.Windows.Forms.MenuItem menuItem10;
		protected System.Windows.Forms.MenuItem menuItemTimeDay;
		protected System.Windows.Forms.MenuItem menuItemTimeHour;
		protected System.Windows.Forms.MenuItem menuItemMinute;
		protected System.Windows.Forms.MenuItem menuItemTimeSecond;
		protected System.Windows.Forms.MenuItem menuItemAFFileUpload;
		protected System.Windows.Forms.MenuItem menuItemAFFileSaveAs;
		protected System.Windows.Forms.MenuItem menuItemAFFileOpen;
		protected System.Windows.Forms.MenuItem menuItemAFFileDelete;
		protected AFButton btnFind;
		private System.Windows.Forms.ToolTip toolTip;
		#endregion
}
}
