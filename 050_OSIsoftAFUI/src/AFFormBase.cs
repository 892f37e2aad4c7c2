/*
 * Base Windows Forms dialog that adds shared behaviour on top of Form: it tracks whether child
 * controls have changed, runs deferred work at paint time, saves and restores the window position
 * and splitter distance, counts wait cursors per control, and moves UI calls onto the owning
 * thread. Requests for security updates, localization layout, general work or refocusing only set
 * flags and call SetPostProcessEvent, which invalidates the form. The next OnPaint then drains the
 * work through HandlePostProcessEvent and ExecutePostProcessEvent. Change events of child controls
 * are hooked as controls are added and unhooked on removal and disposal; while Initializing is
 * false each change marks PageDirtyFlag. Initializing and IgnoreSplitterChange each have
 * Save/Restore pairs that use a list as a stack, so every Save must be matched by a Restore.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI.Win32;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Subclasses change behaviour through virtual hooks such as ReadOnlyUpdated,
	/// ChildControlChanged, DoGeneralWork, TimerExpired and the layout callbacks. Many helpers here
	/// catch and discard exceptions, so a failing step ends quietly instead of reaching the caller.
	/// </summary>
	public class AFFormBase : System.Windows.Forms.Form
	{
		public delegate void ApplyButtonEventHandler(object sender, ApplyButtonChangeEventArgs e);
		/// <summary>
		/// These private delegates let the methods below call themselves again through
		/// Control.Invoke when they are entered from a thread other than the form's UI thread.
		/// </summary>
		private delegate void InvalidateAllDelegate();
		private delegate void InvokeDisplayErrorMessageDelegate(Exception ex);
		private delegate void SetWaitCursorDelegate(Control control, bool bShowWaitCursor);
		private delegate DialogResult ShowDialogDelegate(IWin32Window window);
		private delegate DialogResult ShowYesNoMessageBoxDelegate(string message, string caption);
		/// <summary>
		/// Pixel offset applied to both X and Y in AdjustOnParentDialog, so a dialog opened from a
		/// dialog of the same type does not sit exactly on top of it.
		/// </summary>
		private const int kFormLocationAdjustment = 6;
		/// <summary>
		/// Default for MaximumParentCount. When more owner forms of the matching type than this are
		/// counted, OnLoad cancels the dialog and shows an error.
		/// </summary>
		private const int kMaximumParentCount = 10;
		/// <summary>
		/// Setting name, stored under BaseRegistryString, that holds the managed splitter's
		/// distance.
		/// </summary>
		protected const string ksSplitterDistance = "SplitterDistance";

		/// <summary>
		/// Setting names, stored under RegistryKey, for the minimum size used by
		/// RestoreAlternateSize and SaveAlternateSize.
		/// </summary>
		protected const string ksAlternateWidth = "AlternateWidth";
		protected const string ksAlternateHeight = "AlternateHeight";

		/// <summary>
		/// The splitter distance for the form
		/// </summary>
		protected int mSplitterDistance;
		/// <summary>
		/// While true, the change handlers attached to child controls neither call
		/// ChildControlChanged nor mark the page dirty.
		/// </summary>
		protected bool mbInitializing;
		protected bool mbPageDirtyFlag;
		protected bool mbIgnoreSplitterChange;
		protected bool mRestoreLocation;
		protected bool mbIsSecurityReadOnly;
		protected bool mbNeedToUpdateSecurity;
		protected object mLockObject = new object();
		protected bool mbSaveWindowState = true;
		/// <summary>
		/// The title and check box text are passed to DrawingHelper.ContinueErrorMessage by the
		/// ContinueErrorMessage overloads.
		/// </summary>
		protected string mContinueTitle = Resources.TITLE_Continue;
		protected string mContinueCheckBoxText = Resources.Q_DontShowDialogAgain;
		/// <summary>
		/// The read-only flag for the form
		/// </summary>
		protected bool mbReadOnly;
		protected int mCallInvalidate;

		/// <summary>
		/// Size worked out from the saved settings after the alternative minimum is applied. OnLoad
		/// resets it to an empty Size before restoring.
		/// </summary>
		protected Size mRestoredWindowSize;
		/// <summary>
		/// Stack of earlier Initializing values, with the newest at index 0. SaveInitializingState
		/// pushes onto it and RestoreInitializingState pops from it.
		/// </summary>
		protected List<bool> mInitializingStates = new List<bool>();
		protected SplitContainer mManagedSplitContainer;
		/// <summary>
		/// Controls held in this dictionary are skipped by AddControlDirtyEvent and
		/// RemoveControlDirtyEvent, so they get no change handlers from this class.
		/// </summary>
		protected HybridDictionary mValidateEventControls = new HybridDictionary();
		/// <summary>
		/// Passed by reference to DrawingHelper.OnUpdateSecurity, which may replace or fill it.
		/// </summary>
		protected ControlList mSecurityDisabledControls = new ControlList();
		/// <summary>
		/// Empty until the constructor's SetDefaultRegistryKey replaces it with BaseRegistryString.
		/// An empty key turns off saving and restoring the window position.
		/// </summary>
		protected string mRegistryKey = string.Empty;
		/// <summary>
		/// Stack of earlier IgnoreSplitterChange values, with the newest at index 0, used the same
		/// way as mInitializingStates.
		/// </summary>
		protected List<bool> mIgnoreSplitterChangeStates = new List<bool>();
		private string msHelpFile = string.Empty;
		private string mHelpTopic = string.Empty;

		/// <summary>
		/// Fires at most once per start, because timer_Tick stops it first. It is started only
		/// through RestartTimer, and SetTimerInterval restarts it only if it is already running.
		/// </summary>
		private System.Windows.Forms.Timer timer;
		private System.ComponentModel.IContainer components;

		// This is the original font of the form.
		private Font mOriginalFont;

		// This flag track whether the form override help or not.
		private bool mHelpOverridden = false;

		/// <summary>
		/// Created on first use through CursorList. It maps each control to how many wait-cursor
		/// requests are still open for it.
		/// </summary>
		private HybridDictionary mCursorList = null;
		protected bool mbPostProcessEventSet;
		/// <summary>
		/// Controls in this set, together with everything nested in them, are left alone by
		/// SetCommitOnEnterKey. The set is created on the first add.
		/// </summary>
		private HashSet<Control> mIgnoreClearCommitOnEnterFlag;
		protected bool mAlreadyPostProcessing;
		/// <summary>
		/// The first AFPropertyPage reached by AddControlDirtyEvent. The F5 handler in
		/// ProcessCmdKey applies changes and refreshes through it.
		/// </summary>
		private AFPropertyPage mFirstPropertyPage;
		/// <summary>
		/// Keys are the controls that currently have handlers attached and the values are unused.
		/// It stops a control from being subscribed twice, which would run each handler twice per
		/// change.
		/// </summary>
		private Dictionary<Control, object> mAddedControls;
		/// <summary>
		/// The form's DialogResult captured at the start of OnClosing, before base closing handlers
		/// run.
		/// </summary>
		private DialogResult mClosingDialogResult;
		private bool mSaveTheState;
		/// <summary>
		/// Cache for IsVisualStudioCurrentProcess, shared by every instance. mDesignModeChecked is
		/// set only after a process name was read successfully.
		/// </summary>
		private static bool mDesignModeChecked;
		private static bool mProcessIsVisualStudio;
		/// <summary>
		/// Per-process flag for CheckSetDialogFont: -1 means not checked yet, 1 means the process
		/// name starts with devenv, and 0 means any other name.
		/// </summary>
		private static int designModeForReal = -1;
		/// <summary>
		/// Control to give focus back to during the next post-process pass. RestoreTheLostFocus
		/// clears it after focusing it.
		/// </summary>
		private Control mFocusedControl;
		private bool mInitializeShowDialogCalled;
		/// <summary>
		/// The -1 default never raises a size in GetAlternativeSize, because any real width or
		/// height is larger.
		/// </summary>
		private int mAlternativeHeight = -1;
		private int mAlternativeWidth = -1;
		private bool mNoLayoutAdjustmentRequired;
		private bool mAdjustControlsForLocalization;
		private bool mGeneralWorkRequired;
		private bool mAutoLayoutChildren = true;
		/// <summary>
		/// Created on first access through the LayoutLabels property.
		/// </summary>
		LayoutLabels mLayoutLabels;

		/// <summary>
		/// The constructor runs in a fixed order: the font is captured before CheckSetDialogFont,
		/// the designer components are built next, and the default registry key is set last.
		/// </summary>
		public AFFormBase()
			: base()
		{
			// Save the original font of the form.
			mOriginalFont = this.Font;
			// Because the font was captured first, SetDialogFont replaces it only while it still
			// equals this captured value.
			CheckSetDialogFont();
			InitializeComponent();
			UserSettings.UpdateMaximumQueryCount();
			// BaseRegistryString is virtual and uses GetType, so the default key is the full name
			// of the most-derived type. This runs before the subclass constructor body, so an
			// override cannot rely on fields the subclass sets there.
			SetDefaultRegistryKey();
		}

		#region Disposal

		/// <summary>
		/// Any exception from disposing the designer components, which include the timer, is
		/// ignored so that unhooking the child handlers and base disposal still run.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (components != null)
						components.Dispose();
				}
				catch (Exception)
				{
				}
				// Detaches every change handler that AddControlDirtyEvent attached, so child
				// controls stop holding references back to this form.
				RemoveDirtyControlEvents();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Help

		[DefaultValue(""),
		Bindable(false),
		Browsable(true),
		Description("The help file string in the property page object."),
		Category("AF")]
		public virtual string HelpFile
		{
			get
			{
				return msHelpFile;
			}
			set
			{
				msHelpFile = value;
			}
		}

		[DefaultValue(""),
		Bindable(false),
		Browsable(true),
		Description("The help topic in the help file of the property page object."),
		Category("AF")]
		public virtual string HelpTopic
		{
			get
			{
				return mHelpTopic;
			}
			set
			{
				mHelpTopic = value;
			}
		}

		/// <summary>
		/// Returns true only when SetHelp turned the override on, both the file and the topic are
		/// non-empty, and showing the topic did not throw. In that case the event is also marked
		/// handled. Every other path returns false and leaves Handled unchanged.
		/// </summary>
		protected bool HelpIsOverridden(HelpEventArgs hevent)
		{
			if (mHelpOverridden == false)
			{
				return false;
			}
			if ((!string.IsNullOrEmpty(HelpFile)) && (!string.IsNullOrEmpty(HelpTopic)))
			{
				try
				{
					AFHelp.ShowHelpTopic(HelpFile, HelpTopic);
					hevent.Handled = true;
					return true;
				}
				catch (Exception)
				{
					// fall through
				}
			}
			return false;
		}
		/// <summary>
		/// Base handlers run first, and the overriding help topic is used only if none of them
		/// handled the request.
		/// </summary>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);
			if (hevent.Handled == true)
			{
				return;
			}
			HelpIsOverridden(hevent);

		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(false),
		Browsable(false)]
		public bool FormWantsToOverrideHelp
		{
			get
			{
				return mHelpOverridden;
			}
		}

		/// <summary>
		/// If either argument is null or empty, nothing changes, so an override set by an earlier
		/// call stays in effect.
		/// </summary>
		internal void SetHelp(string helpFile, string helpTopic)
		{
			if ((!string.IsNullOrEmpty(helpFile)) && (!string.IsNullOrEmpty(helpTopic)))
			{
				HelpFile = helpFile;
				HelpTopic = helpTopic;
				mHelpOverridden = true;
			}
		}

		#endregion

		#region ReadOnly

		[DefaultValue(false),
		Bindable(true),
		Browsable(true),
		Description("Gets or sets the read-only flag."),
		Category("AF")]
		public virtual bool ReadOnly
		{
			get
			{
				return mbReadOnly;
			}
			// Subclasses receive the combined state, so clearing ReadOnly still reports read-only
			// while IsSecurityReadOnly is true.
			set
			{
				mbReadOnly = value;
				ReadOnlyUpdated(mbReadOnly || IsSecurityReadOnly);
			}
		}

		/// <summary>
		/// Switches to the dialog font only if the font still equals the one captured in the
		/// constructor, so a font set elsewhere is kept. PerformAutoScale runs either way, so the
		/// layout is rescaled for the current font. Nothing happens in design mode.
		/// </summary>
		protected void SetDialogFont()
		{
			if (!this.DesignMode)
			{
				if (object.Equals(mOriginalFont, this.Font))
				{
					Font dialogFont = DrawingHelper.GetDialogFont(this.Font);
					this.Font = dialogFont;
				}
				PerformAutoScale();
			}
		}

		private bool FontsEqual(Font font1, Font font2)
		{
			if ((font1 == null) && (font2 == null))
				return true;
			if ((font1 == null) && (font2 != null))
				return false;
			if ((font1 != null) && (font2 == null))
				return false;
			if (font1.Size != font2.Size)
				return false;
			if (font1.Bold != font2.Bold)
				return false;
			if (font1.Italic != font2.Italic)
				return false;
			if (font1.Underline != font2.Underline)
				return false;
			if (!object.Equals(font1.FontFamily, font2.FontFamily))
				return false;
			if (!string.Equals(font1.Name, font2.Name, StringComparison.OrdinalIgnoreCase))
				return false;
			return true;
		}

		/// <summary>
		/// Hook that receives the effective read-only state, meaning ReadOnly or
		/// IsSecurityReadOnly. It is called from the ReadOnly setter and after each security update
		/// pass.
		/// </summary>
		protected virtual void ReadOnlyUpdated(bool bReadOnly)
		{
		}

		protected bool ReadOnlyState
		{
			get
			{
				return ReadOnly || IsSecurityReadOnly;
			}
		}

		protected static bool AFValid(object inObj)
		{
			return AFHelper.AFValid(inObj);
		}

		#endregion

		#region Invalidate Control

		/// <summary>
		/// Calls back onto the UI thread with a blocking Invoke. It then invalidates the form and
		/// all its children, so OnPaint runs and drains any pending post-process work. Exceptions
		/// are discarded.
		/// </summary>
		protected virtual void InvalidateAll()
		{
			try
			{
				if (this.InvokeRequired)
				{
					InvalidateAllDelegate d = new InvalidateAllDelegate(InvalidateAll);
					this.Invoke(d);
				}
				else
				{
					this.Invalidate(true);
					this.Invalidate();
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion

		#region Wait Cursor

		private HybridDictionary CursorList
		{
			get
			{
				if (mCursorList == null)
					mCursorList = new HybridDictionary();
				return mCursorList;
			}
			set
			{
				mCursorList = value;
			}
		}

		/// <summary>
		/// Wait cursors are counted per control. For example, two calls with true store a count of
		/// 2; the first call with false lowers it to 1 and keeps the wait cursor, and the second
		/// removes the entry and restores Cursors.Default. A call with false for a control that has
		/// no entry restores the default cursor at once. A null control is ignored.
		/// </summary>
		protected virtual void SetWaitCursor(Control control, bool bShowWaitCursor)
		{
			try
			{
				if (this.InvokeRequired)
				{
					SetWaitCursorDelegate d = new SetWaitCursorDelegate(SetWaitCursor);
					this.Invoke(d, control, bShowWaitCursor);
				}
				else if (control != null)
				{
					if (bShowWaitCursor)
					{
						control.Cursor = Cursors.WaitCursor;
						if (CursorList.Contains(control))
						{
							int i = (int)CursorList[control];
							++i;
							CursorList[control] = i;
						}
						else
						{
							CursorList[control] = 1;
						}
					}
					else
					{
						if (CursorList.Contains(control))
						{
							int i = (int)CursorList[control];
							--i;
							if (i > 0)
							{
								CursorList[control] = i;
								return;
							}
							CursorList.Remove(control);
						}
						control.Cursor = Cursors.Default;
					}
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion
		#region Handle Post Process Event

		/// <summary>
		/// Runs the pending work in a fixed order: security first, so ReadOnlyUpdated sees the new
		/// state; then the localization layout, then the general work, and last the refocus after
		/// the layout has settled. An exception in any step skips the later steps of this pass.
		/// </summary>
		protected virtual void ExecutePostProcessEvent()
		{
			try
			{
				if (NeedToUpdateSecurity)
				{
					OnUpdateSecurity(Controls, IsSecurityReadOnly);
					ReadOnlyUpdated(ReadOnly || IsSecurityReadOnly);
					// This flag is cleared only after the update. Assigning false does not call
					// SetPostProcessEvent, because only the value true does.
					NeedToUpdateSecurity = false;
				}
				if (AdjustControlsForLocalization == true)
				{
					// The flag is cleared before the work runs, so if the work sets it to true
					// again, that counts as a new request and schedules another pass.
					AdjustControlsForLocalization = false;
					AdjustTheControlsForLocalization();
				}
				if (GeneralWorkRequired == true)
				{
					GeneralWorkRequired = false;
					DoGeneralWork();
				}
				if (FocusedControl != null)
				{
					RestoreTheLostFocus();
				}
			}
			catch (Exception)
			{
			}
		}

		protected bool PostProcessEventSet
		{
			get
			{
				return mbPostProcessEventSet;
			}
			set
			{
				mbPostProcessEventSet = value;
			}
		}

		/// <summary>
		/// Only the first request since the last drain invalidates the form. The repaint is skipped
		/// when there is no handle yet, the form is hidden, or a pass is already running.
		/// HandlePostProcessEvent checks the flag again after its first pass to catch requests made
		/// during that pass.
		/// </summary>
		protected virtual void SetPostProcessEvent()
		{
			mCallInvalidate++;
			if (PostProcessEventSet == false)
			{
				PostProcessEventSet = true;
				if ((IsHandleCreated == true) && (Visible == true) && (AlreadyPostProcessing == false))
				{
					InvalidateAll();
				}
			}
		}
		#endregion

		#region Commit on Enter Key

		internal void AddToIgnoreClearCommitOnEnterFlag(Control control)
		{
			if (control == null)
				return;
			AddIgnoreClearCommitOnEnterFlag(control);
		}

		/// <summary>
		/// Null and duplicate controls are ignored, and the set is created on the first real add.
		/// </summary>
		protected void AddIgnoreClearCommitOnEnterFlag(Control control)
		{
			if (control == null)
				return;
			if (mIgnoreClearCommitOnEnterFlag == null)
			{
				mIgnoreClearCommitOnEnterFlag = new HashSet<Control>();
			}
			if (!mIgnoreClearCommitOnEnterFlag.Contains(control))
			{
				mIgnoreClearCommitOnEnterFlag.Add(control);
			}
		}

		protected bool ContainsIgnoreClearCommitOnEnterFlag(Control control)
		{
			if (control == null)
				return false;
			if (mIgnoreClearCommitOnEnterFlag == null)
			{
				return false;
			}
			return mIgnoreClearCommitOnEnterFlag.Contains(control);
		}

		protected void RemoveIgnoreClearCommitOnEnterFlag(Control control)
		{
			if (control == null)
				return;
			if (mIgnoreClearCommitOnEnterFlag == null)
			{
				return;
			}
			if (mIgnoreClearCommitOnEnterFlag.Contains(control))
				mIgnoreClearCommitOnEnterFlag.Remove(control);
		}

		protected void ClearAllIgnoreClearCommitOnEnterFlag()
		{
			if (mIgnoreClearCommitOnEnterFlag == null)
			{
				return;
			}
			mIgnoreClearCommitOnEnterFlag.Clear();
		}

		/// <summary>
		/// Walks the control tree depth-first. A control in the ignore set is skipped together with
		/// its whole subtree. A grid control takes the flag and is not searched further; any other
		/// control with children is searched recursively.
		/// </summary>
		protected void SetCommitOnEnterKey(Control.ControlCollection controls, bool bCommitOnEnter)
		{
			try
			{
				if ((controls == null) || (controls.Count <= 0))
				{
					return;
				}

				for (int i = 0; i < controls.Count; ++i)
				{
					Control ctl = controls[i];
					if (ctl != null)
					{
						if ((mIgnoreClearCommitOnEnterFlag == null) || !mIgnoreClearCommitOnEnterFlag.Contains(ctl))
						{
							IGridControl igrid = ctl as IGridControl;
							if (igrid != null)
							{
								igrid.CommitOnEnterKey = bCommitOnEnter;
							}
							else if ((ctl.Controls != null) && (ctl.Controls.Count > 0))
							{
								SetCommitOnEnterKey(ctl.Controls, bCommitOnEnter);
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		protected void SetCommitOnEnterKey(bool bCommitOnEnter)
		{
			if ((Controls != null) && (Controls.Count > 0))
			{
				SetCommitOnEnterKey(Controls, bCommitOnEnter);
			}
		}

		#endregion
		#region Handle Post Rock

		/// <summary>
		/// Determines if AlreadyPostProcessing is in a safe state to indicated that the event
		/// that it is to wrap is either already processing or has completed its work.
		/// This is currently used to guarentee that the PostRock PostProcess is complete
		/// prior to attempting to display or cover the screen with an error message.
		/// It is also used during the Drawing Events.
		/// The reason for this check is the inherit nature of the OnPaint events and to make sure 
		/// that we wait for the PostProcess events to complete prior to attempting any extra 
		/// drawing operations.
		/// </summary>
		protected bool AlreadyPostProcessing
		{
			get
			{
				return mAlreadyPostProcessing;
			}
			set
			{
				mAlreadyPostProcessing = value;
			}
		}

		/// <summary>
		/// Protected against re-entry through AlreadyPostProcessing. It runs at most two passes per
		/// paint, and the second pass handles requests raised during the first. A request raised
		/// during the second pass stays pending, with PostProcessEventSet still true, until a later
		/// paint.
		/// </summary>
		protected virtual void HandlePostProcessEvent()
		{
			if (AlreadyPostProcessing == true)
				return;
			try
			{
				AlreadyPostProcessing = true;
				// If the form has no handle or is hidden, the flag stays set and the work waits
				// for a later paint.
				if ((PostProcessEventSet == true) && (IsHandleCreated == true) && (Visible == true))
				{
					PostProcessEventSet = false;
					ExecutePostProcessEvent();
					if (PostProcessEventSet == true)
					{
						PostProcessEventSet = false;
						ExecutePostProcessEvent();
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				AlreadyPostProcessing = false;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Pending layout and state work runs before the base painting, so the paint shows the
			// updated controls.
			HandlePostProcessEvent();
			base.OnPaint(e);
		}

		//This method sets the commitOnEnterKey flag
		protected virtual void SetCommitOnEnter(Control control, bool bCommitOnEnter)
		{
			if (control == null)
				return;

			try
			{
				IGridControl igrid = control as IGridControl;
				if (igrid != null)
				{
					igrid.CommitOnEnterKey = bCommitOnEnter;
				}
				else if (control.Controls != null && control.Controls.Count > 0)
				{
					for (int i = 0; i < control.Controls.Count; ++i)
					{
						SetCommitOnEnter(control.Controls[i], bCommitOnEnter);
					}
				}
			}
			catch (Exception)
			{
			}
		}


		#endregion


		/// <summary>
		/// A key that is already non-empty is kept; only an empty or null key is replaced.
		/// </summary>
		protected virtual void SetDefaultRegistryKey()
		{
			if (Empty(RegistryKey))
				RegistryKey = BaseRegistryString;
		}

		/// <summary>
		/// ShiftOn and ControlOn read the keyboard modifier state at the moment they are called,
		/// not the state saved with an earlier event.
		/// </summary>
		protected bool ShiftOn
		{
			get
			{
				return ((ModifierKeys & Keys.Shift) != 0);
			}
		}

		protected bool ControlOn
		{
			get
			{
				return ((ModifierKeys & Keys.Control) != 0);
			}
		}

		internal static bool Empty(string str)
		{
			return (string.IsNullOrEmpty(str));
		}

		protected virtual bool PageDirtyFlag
		{
			get
			{
				return mbPageDirtyFlag;
			}
			set
			{
				mbPageDirtyFlag = value;
			}
		}

		protected bool Initializing
		{
			get
			{
				return mbInitializing;
			}
			set
			{
				mbInitializing = value;
			}
		}

		/// <summary>
		/// Pushes the current value and then sets the new one. Each call must be matched by
		/// RestoreInitializingState. For example, Save(true) while the value is false, then
		/// Restore, sets it back to false. Nested pairs unwind in reverse order.
		/// </summary>
		protected void SaveInitializingState(bool bInitializing)
		{
			mInitializingStates.Insert(0, Initializing);
			Initializing = bInitializing;
		}

		protected void RestoreInitializingState()
		{
			// Calling this on an empty stack does nothing, and Initializing keeps its current
			// value.
			if (mInitializingStates.Count > 0)
			{
				Initializing = mInitializingStates[0];
				mInitializingStates.RemoveAt(0);
			}
		}

		/// <summary>
		/// The full name of the runtime type. The splitter distance is always stored under this
		/// key, whatever RegistryKey holds.
		/// </summary>
		protected virtual string BaseRegistryString
		{
			get
			{
				return GetType().ToString();
			}
		}

		protected virtual string FullRegistryLocation
		{
			get
			{
				return BaseRegistryString;
			}
		}

		private delegate void DisplayErrorMessageCallback(string caption, string message);

		/// <summary>
		/// A null exception is ignored. The call is moved to the UI thread only when a handle
		/// exists, because Invoke needs one; otherwise the message is shown on the calling thread.
		/// </summary>
		internal void InvokeDisplayErrorMessage(Exception ex)
		{
			if (ex == null)
				return;
			if (this.IsHandleCreated && InvokeRequired)
			{
				InvokeDisplayErrorMessageDelegate d = new InvokeDisplayErrorMessageDelegate(InvokeDisplayErrorMessage);
				this.Invoke(d, ex);
				return;
			}
			DisplayErrorMessage(ex);
		}

		protected void DisplayErrorMessage(Exception ex)
		{
			DisplayErrorMessage(null, ex);
		}

		protected void DisplayErrorMessage(string caption, Exception ex)
		{
			// Turns the exception into message text through DrawingHelper.ErrorMessage and then
			// uses the string overload below.
			string message = DrawingHelper.ErrorMessage(ex, false);
			DisplayErrorMessage(caption, message);
		}

		/// <summary>
		/// Without a window handle, the message is shown with no owner window.
		/// </summary>
		protected void DisplayErrorMessage(string caption, string message)
		{
			if (this.IsHandleCreated && InvokeRequired)
			{
				DisplayErrorMessageCallback d = new DisplayErrorMessageCallback(DisplayErrorMessage);
				this.Invoke(d, caption, message);
				return;
			}
			IWin32Window win = this;
			if (!IsHandleCreated)
				win = null;
			DrawingHelper.DisplayErrorMessage(win, caption, null, message);
		}

		/// <summary>
		/// Hooks change events recursively. Each control gets TextChanged, and combo boxes, check
		/// boxes and radio buttons also get their selection or check event. AFBaseUserControl and
		/// AFPropertyPage report changes through their own DirtyChange, so their children are not
		/// hooked one by one. mAddedControls stops a second subscription. The first property page
		/// found is kept for the F5 handling.
		/// </summary>
		protected virtual void AddControlDirtyEvent(Control control)
		{
			if (control == null || mValidateEventControls.Contains(control))
				return;
			try
			{
				if (mAddedControls == null)
					mAddedControls = new Dictionary<Control, object>();
				if (mAddedControls.ContainsKey(control))
					return;
				mAddedControls[control] = null;
				control.TextChanged += new EventHandler(control_TextChanged);
				ComboBox combo = control as ComboBox;
				if (combo != null)
				{
					combo.SelectedIndexChanged += new EventHandler(combo_SelectedIndexChanged);
				}
				CheckBox checkBox = control as CheckBox;
				if (checkBox != null)
				{
					checkBox.CheckedChanged += new EventHandler(checkBox_CheckedChanged);
				}
				RadioButton radioButton = control as RadioButton;
				if (radioButton != null)
				{
					radioButton.CheckedChanged += new EventHandler(radioButton_CheckedChanged);
				}
				AFBaseUserControl baseControl = control as AFBaseUserControl;
				if (baseControl != null)
				{
					baseControl.DirtyChange += new DirtyChangeEventHandler(afBaseControl_DirtyChange);
				}
				AFPropertyPage page = control as AFPropertyPage;
				if (page != null)
				{
					if (mFirstPropertyPage == null)
						mFirstPropertyPage = page;
					page.DirtyChange += new DirtyChangeEventHandler(afBaseControl_DirtyChange);
				}

				if ((baseControl == null) && (page == null))
				{
					for (int i = 0; i < control.Controls.Count; ++i)
					{
						AddControlDirtyEvent(control.Controls[i]);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Mirrors AddControlDirtyEvent. Unsubscribing with a new delegate instance works because
		/// delegates with the same target and method compare equal. A control that was never added
		/// ends the walk, so its children are not visited.
		/// </summary>
		protected virtual void RemoveControlDirtyEvent(Control control)
		{
			if (control == null || mValidateEventControls.Contains(control))
				return;
			try
			{
				if (mAddedControls == null)
					mAddedControls = new Dictionary<Control, object>();
				if (!mAddedControls.ContainsKey(control))
					return;
				mAddedControls.Remove(control);
				control.TextChanged -= new EventHandler(control_TextChanged);
				ComboBox combo = control as ComboBox;
				if (combo != null)
				{
					combo.SelectedIndexChanged -= new EventHandler(combo_SelectedIndexChanged);
				}
				CheckBox checkBox = control as CheckBox;
				if (checkBox != null)
				{
					checkBox.CheckedChanged -= new EventHandler(checkBox_CheckedChanged);
				}
				RadioButton radioButton = control as RadioButton;
				if (radioButton != null)
				{
					radioButton.CheckedChanged -= new EventHandler(radioButton_CheckedChanged);
				}
				AFBaseUserControl baseControl = control as AFBaseUserControl;
				if (baseControl != null)
				{
					baseControl.DirtyChange -= new DirtyChangeEventHandler(afBaseControl_DirtyChange);
				}
				AFPropertyPage page = control as AFPropertyPage;
				if (page != null)
				{
					page.DirtyChange -= new DirtyChangeEventHandler(afBaseControl_DirtyChange);
				}

				if ((baseControl == null) && (page == null))
				{
					for (int i = 0; i < control.Controls.Count; ++i)
					{
						RemoveControlDirtyEvent(control.Controls[i]);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Iterates over a copy because RemoveControlDirtyEvent removes keys from mAddedControls,
		/// and changing a dictionary during enumeration would throw. One failed control does not
		/// stop the rest.
		/// </summary>
		protected void RemoveDirtyControlEvents()
		{
			if (mAddedControls != null && mAddedControls.Count > 0)
			{
				try
				{
					Dictionary<Control, object> dictionaryCopy = new Dictionary<Control, object>(mAddedControls);
					foreach (var item in dictionaryCopy)
					{
						try
						{
							if (item.Key != null)
								RemoveControlDirtyEvent(item.Key);
						}
						catch (Exception)
						{
						}
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// F5 refreshes the first property page's object. If the page or the object is dirty, the
		/// user is asked first. CancelRefresh consumes the key without refreshing. ApplyChanges
		/// saves the page and applies before the refresh. Any other result goes straight to the
		/// refresh. Without an object, or after an exception, the key goes to the base handler.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == Keys.F5)
			{
				if (mFirstPropertyPage != null)
				{
					try
					{
						object afObj = mFirstPropertyPage.AFObject;
						if (afObj != null)
						{
							if ((mFirstPropertyPage.IsDirty) || (AFHelper.IsDirty(afObj)))
							{
								AFApplyChangesResult result = AFOperations.ApplyChangesToObject(this, afObj);
								if (result == AFApplyChangesResult.CancelRefresh)
								{
									return true;
								}
								else if (result == AFApplyChangesResult.ApplyChanges)
								{
									mFirstPropertyPage.Save();
									AFOperations.ApplyChanges(afObj);
								}
							}
							// even a read-only refresh somewhere refreshes all the databases
							// so we do a read-write refresh here to rebuild the collection
							AFOperations.Refresh(afObj, false);
							RefreshTheCollection(mFirstPropertyPage);
							return true;
						}
					}
					catch (Exception)
					{
					}
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Finds a method named RefreshTheCollection by reflection, at any visibility and as either
		/// an instance or a static method, and calls it with no arguments. It returns false for
		/// null, for a missing method, or when reflection throws, for example on overloads with the
		/// same name or a method that needs parameters.
		/// </summary>
		internal static bool RefreshTheCollection(object obj)
		{
			if (obj == null)
				return false;
			try
			{
				System.Reflection.MethodInfo method = obj.GetType().GetMethod("RefreshTheCollection", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
				// NOTE: This is not safe as this is not strongly typed
				// typically the page must inherit from DataGridViewListPage.AFListPage class
				if (method != null)
				{
					method.Invoke(obj, null);
					return true;
				}
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// Hooking controls as they are added keeps dirty tracking current for controls created
		/// after construction.
		/// </summary>
		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			AddControlDirtyEvent(e.Control);
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);
			RemoveControlDirtyEvent(e.Control);
		}

		public DialogResult ClosingDialogResult
		{
			get
			{
				return mClosingDialogResult;
			}
			protected set
			{
				mClosingDialogResult = value;
			}
		}

		/// <summary>
		/// The DialogResult is recorded before the base handlers run. The window state is saved
		/// after them even when a handler set e.Cancel.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			ClosingDialogResult = DialogResult;
			ParseControl.DoParseControlInternal(this, null);
			base.OnClosing(e);
			SaveTheWindowState();
		}

		/// <summary>
		/// Setting true restarts the timer, so several sets within one interval lead to a single
		/// save when the timer fires.
		/// </summary>
		protected bool SaveTheState
		{
			get
			{
				return mSaveTheState;
			}
			set
			{
				mSaveTheState = value;
				if (value)
				{
					RestartTimer();
				}
			}
		}

		/// <summary>
		/// Writes only when SaveWindowState is on and RegistryKey is non-empty. Exceptions from the
		/// settings store are discarded.
		/// </summary>
		protected virtual void SaveTheWindowState()
		{
			try
			{
				if (SaveWindowState == true && Empty(RegistryKey) == false)
				{
					UserSettings.SavePositionInformation(RegistryKey, Location, Size, WindowState);
				}
			}
			catch (Exception)
			{
			}
		}

		protected int AlternativeHeight
		{
			get
			{
				return mAlternativeHeight;
			}
			set
			{
				mAlternativeHeight = value;
			}
		}

		protected int AlternativeWidth
		{
			get
			{
				return mAlternativeWidth;
			}
			set
			{
				mAlternativeWidth = value;
			}
		}

		protected Size RestoredWindowSize
		{
			get
			{
				return mRestoredWindowSize;
			}
			set
			{
				mRestoredWindowSize = value;
			}
		}

		/// <summary>
		/// Each dimension is raised to its alternative minimum if that is larger. For example,
		/// 400x300 with AlternativeWidth 500 and AlternativeHeight -1 becomes 500x300.
		/// </summary>
		private Size GetAlternativeSize(Size size)
		{
			if (AlternativeHeight > size.Height)
			{
				size = new Size(size.Width, AlternativeHeight);
			}
			if (AlternativeWidth > size.Width)
			{
				size = new Size(AlternativeWidth, size.Height);
			}
			return size;
		}

		/// <summary>
		/// The current values serve as defaults, so a missing setting leaves them unchanged.
		/// </summary>
		protected void RestoreAlternateSize()
		{
			AlternativeWidth = UserSettings.GetInt(RegistryKey, ksAlternateWidth, AlternativeWidth);
			AlternativeHeight = UserSettings.GetInt(RegistryKey, ksAlternateHeight, AlternativeHeight);
		}

		protected void SaveAlternateSize()
		{
			UserSettings.SaveInt(RegistryKey, ksAlternateWidth, AlternativeWidth);
			UserSettings.SaveInt(RegistryKey, ksAlternateHeight, AlternativeHeight);
		}

		/// <summary>
		/// Restores the saved bounds like OnLoad, but without checking the saved position against
		/// the screens. If RestoreLocation is on and the location ends up unchanged, the form is
		/// centered on its parent.
		/// </summary>
		protected virtual void RestoreWindowCoordinates()
		{
			Point point = Location;
			Point initialPoint = Location;
			Size size = Size;
			FormWindowState windowState = WindowState;
			UserSettings.GetPositionInformation(RegistryKey, ref point, ref size, ref windowState);
			size = GetAlternativeSize(size);
			RestoredWindowSize = size;
			if (RestoreLocation)
				Location = point;
			if (Size != size)
				Size = size;
			if ((RestoreLocation) && (initialPoint == Location))
			{
				CenterToParent();
			}
		}

		/// <summary>
		/// The process-name check is made once and shared through the static field. The dialog font
		/// is applied only when the process name does not start with devenv.
		/// </summary>
		private void CheckSetDialogFont()
		{
			if (designModeForReal < 0)
				designModeForReal = Process.GetCurrentProcess().ProcessName.StartsWith("devenv", StringComparison.OrdinalIgnoreCase) ? 1 : 0;
			if (designModeForReal == 0)
				SetDialogFont();
		}

		/// <summary>
		/// If reading the process or its name fails, or the name is empty, nothing is cached, the
		/// method returns false, and the next call checks again.
		/// </summary>
		internal static bool IsVisualStudioCurrentProcess()
		{
			if (mDesignModeChecked == true)
				return mProcessIsVisualStudio;
			try
			{
				Process process = System.Diagnostics.Process.GetCurrentProcess();
				if (process == null)
					return false;
				string processName = process.ProcessName;
				if (string.IsNullOrEmpty(processName))
					return false;
				mProcessIsVisualStudio = processName.StartsWith("devenv", StringComparison.OrdinalIgnoreCase);
				mDesignModeChecked = true;
			}
			catch (Exception)
			{
			}
			return mProcessIsVisualStudio;
		}

		protected Control FocusedControl
		{
			get
			{
				return mFocusedControl;
			}
			set
			{
				mFocusedControl = value;
			}
		}

		/// <summary>
		/// Focus is not set here. The request is deferred to the post-process pass, so the control
		/// is focused after any pending layout work.
		/// </summary>
		protected virtual void RestoreLostFocus()
		{
			if (FocusedControl != null)
			{
				SetPostProcessEvent();
			}
		}

		protected virtual void RestoreTheLostFocus()
		{
			try
			{
				if (FocusedControl != null)
				{
					FocusedControl.Focus();
					FocusedControl = null;
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Walks the tab order from the start and skips controls whose TabStop is false. It returns
		/// null if there is no such control or the walk throws.
		/// </summary>
		private Control GetFirstTabbedControl()
		{
			Control firstTabbedControl = null;
			try
			{
				firstTabbedControl = GetNextControl(null, true);
				while ((firstTabbedControl != null) && (firstTabbedControl.TabStop == false))
				{
					firstTabbedControl = GetNextControl(firstTabbedControl, true);
				}
			}
			catch (Exception)
			{
			}
			return firstTabbedControl;
		}

		/// <summary>
		/// Initializing is forced to false. The restore itself then runs with Initializing and
		/// IgnoreSplitterChange pushed to true, so the resizing neither marks the page dirty nor
		/// saves a splitter distance. Both are popped in the finally block.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			RestoredWindowSize = new Size();
			Initializing = false;
			try
			{
				SaveIgnoreSplitterChangeState(true);
				if (SaveWindowState == true && Empty(RegistryKey) == false)
				{
					SaveInitializingState(true);
					Point point = Location;
					Point initialPoint = Location;
					Size size = Size;
					FormWindowState windowState = WindowState;
					UserSettings.GetPositionInformation(RegistryKey, ref point, ref size, ref windowState);
					size = GetAlternativeSize(size);
					RestoredWindowSize = size;
					if (RestoreLocation)
					{
						try
						{
							// get current events intersection, if none, then ignore windows form location
							Rectangle currentBounds = new Rectangle(point, size);
							foreach (Screen screen in Screen.AllScreens)
							{
								if (screen == null)
									continue;
								if (screen.Bounds.IntersectsWith(currentBounds))
								{
									Location = point;
									break;
								}
							}
						}
						catch (Exception)
						{
						}
					}
					if (Size != size)
						Size = size;
					// If the location ended up unchanged, for example because no screen matched,
					// the form is centered on its parent. Otherwise the StartPosition centering is
					// applied again for the possibly new size.
					if ((RestoreLocation) && (initialPoint == Location))
					{
						CenterToParent();
					}
					else
					{
						switch (StartPosition)
						{
							case FormStartPosition.CenterParent:
								CenterToParent();
								break;
							case FormStartPosition.CenterScreen:
								CenterToScreen();
								break;
							default:
								break;
						}
					}
					// The saved maximized, minimized or normal state is applied after the bounds
					// have been set.
					WindowState = windowState;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				RestoreIgnoreSplitterChangeState();
				RestoreInitializingState();
			}
			bool maximumParentCountExceeded = false;
			// Offsets the form from an owner of the same type. If more than MaximumParentCount
			// owners are counted, DialogResult is set to Cancel, which closes a form that is shown
			// modally, and an error is shown.
			AdjustOnParentDialog(GetType(), ref maximumParentCountExceeded);
			if (maximumParentCountExceeded == true)
			{
				DialogResult = DialogResult.Cancel;
				DisplayErrorMessage(null, Resources.ERR_MaximumParentCountExceeded);
			}
		}

		/// <summary>
		/// The default marks the page dirty. It is called from every change handler after
		/// ChildControlChanged.
		/// </summary>
		protected virtual void ControlChanged()
		{
			PageDirtyFlag = true;
		}

		protected virtual void ChildControlChanged(object sender)
		{
		}

		/// <summary>
		/// Each change handler does nothing while Initializing is true. Otherwise it calls
		/// ChildControlChanged with the sender first and then ControlChanged.
		/// </summary>
		private void radioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (Initializing == false)
			{
				ChildControlChanged(sender);
				ControlChanged();
			}
		}

		private void afBaseControl_DirtyChange(object sender, EventArgs e)
		{
			if (Initializing == false)
			{
				ChildControlChanged(sender);
				ControlChanged();
			}
		}

		protected virtual void checkBox_CheckedChanged(object sender, EventArgs e)
		{
			if (Initializing == false)
			{
				ChildControlChanged(sender);
				ControlChanged();
			}
		}

		protected virtual void combo_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (Initializing == false)
			{
				ChildControlChanged(sender);
				ControlChanged();
			}
		}

		protected virtual void control_TextChanged(object sender, EventArgs e)
		{
			if (Initializing == false)
			{
				ChildControlChanged(sender);
				ControlChanged();
			}
		}

		/// <summary>
		/// These overloads pass the form's continue title and check box text to DrawingHelper. The
		/// shorter overload passes null for the caption and the name.
		/// </summary>
		protected bool ContinueErrorMessage(string caption, string name, Exception ex, ref bool bIgnoreFutureErrors)
		{
			return DrawingHelper.ContinueErrorMessage(this, caption, name, mContinueTitle, mContinueCheckBoxText, ex, ref bIgnoreFutureErrors);
		}

		protected bool ContinueErrorMessage(string caption, string name, string message, ref bool bIgnoreFutureErrors)
		{
			return DrawingHelper.ContinueErrorMessage(this, caption, name, message, mContinueTitle, mContinueCheckBoxText, ref bIgnoreFutureErrors);
		}

		protected bool ContinueErrorMessage(string message, ref bool bIgnoreFutureErrors)
		{
			return ContinueErrorMessage(null, null, message, ref bIgnoreFutureErrors);
		}

		#region Custom Buttons
		[Description("Event raised when apply button is pressed."), Category("AF")]
		public event ApplyButtonEventHandler ApplyButton;

		/// <summary>
		/// Raises ApplyButton only when there are subscribers.
		/// </summary>
		protected virtual void OnApplyButton(ApplyButtonChangeEventArgs e)
		{
			if (ApplyButton != null)
				ApplyButton(this, e);
		}

		#endregion

		protected bool InitializeShowDialogCalled
		{
			get
			{
				return mInitializeShowDialogCalled;
			}
		}

		/// <summary>
		/// InitializeShowDialog and EndShowDialog wrap every Show and ShowDialog call defined here.
		/// InitializeShowDialogCalled is true between the two calls.
		/// </summary>
		protected virtual void InitializeShowDialog()
		{
			mInitializeShowDialogCalled = true;
		}

		protected virtual void EndShowDialog(DialogResult dr)
		{
			mInitializeShowDialogCalled = false;
		}

		/// <summary>
		/// Setting true schedules a post-process pass, which calls OnUpdateSecurity and
		/// ReadOnlyUpdated.
		/// </summary>
		protected bool NeedToUpdateSecurity
		{
			get
			{
				return mbNeedToUpdateSecurity;
			}
			set
			{
				mbNeedToUpdateSecurity = value;
				if (value)
					SetPostProcessEvent();
			}
		}

		protected ControlList SecurityDisabledControls
		{
			get
			{
				return mSecurityDisabledControls;
			}
			set
			{
				mSecurityDisabledControls = value;
			}
		}

		protected virtual void OnUpdateSecurity(Control.ControlCollection controls, bool bLocked)
		{
			DrawingHelper.OnUpdateSecurity(controls, bLocked, ref mSecurityDisabledControls);
		}

		/// <summary>
		/// Walks up the Owner chain through FindForm and Owner. Once a form of the given type has
		/// been seen, tempForm stays set, so that form and every form further up add to
		/// parentTypeCount. parentLocation holds the location of the last matching form found.
		/// </summary>
		protected virtual bool ParentIsType(ref Point parentLocation, Type type, ref int parentTypeCount)
		{
			parentTypeCount = 0;
			Control tempControl = Owner;
			Form tempForm = null;
			bool bParentIsOpportunity = false;
			try
			{
				while (tempControl != null)
				{
					Form form = tempControl.FindForm();
					if (form == null)
						break;
					if (type == form.GetType())
						tempForm = form;
					if (tempForm != null)
					{
						bParentIsOpportunity = true;
						parentLocation = tempForm.Location;
						++parentTypeCount;
					}
					tempControl = form.Owner;
				}
			}
			catch (Exception)
			{
			}
			return bParentIsOpportunity;
		}

		protected virtual int MaximumParentCount
		{
			get
			{
				return kMaximumParentCount;
			}
		}

		/// <summary>
		/// Moves the form 6 pixels down and right. If that lands exactly on the parent's location,
		/// the form moves to the top-left of the working area. For example, a form at (100,100)
		/// with a parent at (106,106) would land on the parent, so it goes to the corner instead.
		/// </summary>
		protected virtual void AdjustOnParentDialog(Type type, ref bool maximumParentCountExceeded)
		{
			try
			{
				if (type == null)
					return;
				Point parentLocation = new Point();
				int parentTypeCount = 0;
				if (ParentIsType(ref parentLocation, type, ref parentTypeCount))
				{
					if (parentTypeCount > MaximumParentCount)
						maximumParentCountExceeded = true;
					Point point = Location;
					int newLocation = kFormLocationAdjustment;
					Location = new Point(Location.X + newLocation, Location.Y + newLocation);
					if (Location == parentLocation)
					{
						Rectangle rect = Screen.GetWorkingArea(this);
						Location = new Point(rect.Left, rect.Top);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(false),
		Browsable(false)]
		public virtual bool IsSecurityReadOnly
		{
			get
			{
				return mbIsSecurityReadOnly;
			}
			// Only a real change schedules a security update. The field is assigned afterwards,
			// which is fine because the update runs later, during paint.
			set
			{
				if (mbIsSecurityReadOnly != value)
				{
					NeedToUpdateSecurity = true;
				}
				mbIsSecurityReadOnly = value;
			}
		}

		[DefaultValue(true),
		Bindable(true),
		Browsable(true),
		Description("Gets or sets the flag to auto layout child controls. Required to correct localization issues."),
		Category("AF"),
		Localizable(true)]
		public bool AutoLayoutChildren
		{
			get
			{
				return mAutoLayoutChildren;
			}
			set
			{
				mAutoLayoutChildren = value;
			}
		}

		[DefaultValue(true),
		Bindable(true),
		Browsable(true),
		Description("Save the window location and size and then restore on next show."),
		Category("AF")]
		public bool SaveWindowState
		{
			get
			{
				return mbSaveWindowState;
			}
			set
			{
				mbSaveWindowState = value;
			}
		}

		[DefaultValue(""),
		Bindable(true),
		Browsable(true),
		Description("Registry key to uniquely identify the location in the registry in which to store the window location and size."),
		Category("AF")]
		public virtual string RegistryKey
		{
			get
			{
				return mRegistryKey;
			}
			set
			{
				mRegistryKey = value;
			}
		}

		[DefaultValue(false),
		Bindable(true),
		Browsable(true),
		Description("If set the last saved location in the registry is used to restore the dialog's location when it is loaded."),
		Category("AF")]
		public bool RestoreLocation
		{
			get
			{
				return mRestoreLocation;
			}
			set
			{
				mRestoreLocation = value;
			}
		}

		public virtual DialogResult ShowDialog()
		{
			return ShowDialog(null);
		}

		protected Form FindOwner()
		{
			return FindOwner(FindForm());
		}

		/// <summary>
		/// Returns the given form only if its handle exists and it is not this form; in every other
		/// case it returns null.
		/// </summary>
		protected Form FindOwner(Form parent)
		{
			Form form = null;
			try
			{
				if (parent == null)
					return null;
				if ((parent != null) && (parent.IsHandleCreated))
				{
					if (!object.Equals(this, parent))
						form = parent;
				}
			}
			catch (Exception)
			{
			}
			return form;
		}

		/// <summary>
		/// If no Control is passed, the owner comes from the active control, or from the first open
		/// form when the active control is this form, and it is never this form itself. A call from
		/// another thread is run again on the parent control's thread. A form disposed during
		/// InitializeShowDialog is not shown, and Cancel is returned. Errors from showing or ending
		/// are displayed and give Cancel.
		/// </summary>
		public virtual DialogResult ShowDialog(IWin32Window window)
		{
			DialogResult dr = DialogResult.Cancel;
			try
			{
				Control parentControl = window as Control;
				// if not provided then try to find owner window...
				if (parentControl == null)
				{
					parentControl = User32.GetActiveControl();
					if (object.Equals(parentControl, this))
					{
						try
						{
							FormCollection forms = Application.OpenForms;
							if (forms != null && forms.Count > 0)
								parentControl = forms[0];
						}
						catch (Exception)
						{
						}
					}
					if (object.Equals(parentControl, this))
						parentControl = null;
				}
				if ((parentControl != null) && (parentControl.InvokeRequired))
				{
					ShowDialogDelegate d = new ShowDialogDelegate(ShowDialog);
					dr = (DialogResult)parentControl.Invoke(d, window);
				}
				else
				{
					try
					{
						InitializeShowDialog();
					}
					catch (Exception)
					{
					}
					if (IsDisposed == false)
					{
						try
						{
							IWin32Window owner = parentControl;
							if (parentControl != null)
							{
								Form form = parentControl.FindForm();
								if (form != null)
								{
									owner = FindOwner(form);
								}
								else if (parentControl.Parent == null)
								{
									owner = User32.GetActiveForm();
								}
							}
							// Form.ShowDialog throws if the owner is the form itself, so that
							// owner is replaced with null.
							if (object.Equals(this, owner))
								owner = null;
							dr = base.ShowDialog(owner);
						}
						catch (Exception ex)
						{
							DrawingHelper.DisplayErrorMessage(null, null, null, ex);
							dr = DialogResult.Cancel;
						}
						try
						{
							EndShowDialog(dr);
						}
						catch (Exception ex)
						{
							DrawingHelper.DisplayErrorMessage(null, null, null, ex);
							dr = DialogResult.Cancel;
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return dr;
		}

		/// <summary>
		/// A modeless Show returns at once, so EndShowDialog runs right away with OK instead of
		/// waiting for the form to close.
		/// </summary>
		public virtual void Show()
		{
			try
			{
				InitializeShowDialog();
			}
			catch (Exception)
			{
			}
			if (IsDisposed == false)
			{
				try
				{
					base.Show();
				}
				catch (Exception ex)
				{
					DrawingHelper.DisplayErrorMessage(this, null, null, ex);
				}
				try
				{
					EndShowDialog(DialogResult.OK);
				}
				catch (Exception ex)
				{
					DrawingHelper.DisplayErrorMessage(this, null, null, ex);
				}
			}
		}

		public virtual void Show(IWin32Window window)
		{
			try
			{
				InitializeShowDialog();
			}
			catch (Exception)
			{
			}
			if (IsDisposed == false)
			{
				try
				{
					// A Control passed as window is replaced by its form through FindOwner, which
					// gives null if that form has no handle or is this form.
					Control parent = window as Control;
					if (parent != null)
						parent = FindOwner(parent.FindForm());
					base.Show(parent);
				}
				catch (Exception ex)
				{
					DrawingHelper.DisplayErrorMessage(null, null, null, ex);
				}
				try
				{
					EndShowDialog(DialogResult.OK);
				}
				catch (Exception ex)
				{
					DrawingHelper.DisplayErrorMessage(null, null, null, ex);
				}
			}
		}

		/// <summary>
		/// The timer gets a 1000 ms interval but is not started here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFFormBase));
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// timer
			// 
			this.timer.Interval = 1000;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// AFFormBase
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "AFFormBase";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The timer is stopped first, so each start fires once. A pending save runs, and then the
		/// TimerExpired hook is called.
		/// </summary>
		void timer_Tick(object sender, EventArgs e)
		{
			timer.Stop();
			try
			{
				if (SaveTheState)
				{
					SaveTheState = false;
					SaveTheWindowState();
				}
				TimerExpired();
			}
			catch (Exception)
			{
			}
		}

		void UpdateTheSplitter()
		{
			try
			{
				if (Visible && (ManagedSplitContainer != null))
				{
					UpdateSplitter(ManagedSplitContainer);
				}
			}
			catch (Exception)
			{
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			UpdateTheSplitter();
		}

		/// <summary>
		/// The handler is removed from the old container before the new one is hooked, so only the
		/// current container writes its splitter distance.
		/// </summary>
		protected SplitContainer ManagedSplitContainer
		{
			get
			{
				return mManagedSplitContainer;
			}
			set
			{
				try
				{
					if (mManagedSplitContainer != null)
					{
						mManagedSplitContainer.SplitterMoved -= new SplitterEventHandler(mManagedSplitContainer_SplitterMoved);
					}
					mManagedSplitContainer = value;
					if (mManagedSplitContainer != null)
					{
						mManagedSplitContainer.SplitterMoved += new SplitterEventHandler(mManagedSplitContainer_SplitterMoved);
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Moves made while IgnoreSplitterChange is set, such as the one UpdateSplitter makes, are
		/// not written back to the settings.
		/// </summary>
		protected virtual void mManagedSplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
		{
			if (IgnoreSplitterChange == true)
				return;
			if (ManagedSplitContainer != null)
			{
				SaveDistanceToRegistry(ManagedSplitContainer);
			}
		}

		/// <summary>
		/// A distance of zero or less is raised to 1. For example, 0 or -5 becomes 1. Nothing
		/// happens without a form handle.
		/// </summary>
		protected virtual void SetSplitterDistance(SplitContainer splitContainer, int distance)
		{
			if (IsHandleCreated && (splitContainer != null))
			{
				// the splitter distance must be greater than zero
				if (distance <= 0)
					distance = 1;
				splitContainer.SplitterDistance = distance;
			}
		}

		/// <summary>
		/// Reads the saved distance, using the current distance as the default, and applies it with
		/// splitter saving turned off, so restoring it does not save it again.
		/// </summary>
		protected void UpdateSplitter(SplitContainer splitContainer)
		{
			if (IsHandleCreated == false)
				return;
			if ((splitContainer == null) || (splitContainer.IsHandleCreated == false) || (splitContainer.Visible == false))
				return;
			if (IgnoreSplitterChange == true)
				return;
			try
			{
				SaveIgnoreSplitterChangeState(true);
				SetSplitterDistance(splitContainer, UserSettings.GetInt(BaseRegistryString, ksSplitterDistance, splitContainer.SplitterDistance));
			}
			catch
			{
			}
			finally
			{
				RestoreIgnoreSplitterChangeState();
			}
		}

		/// <summary>
		/// Stored under BaseRegistryString rather than RegistryKey, so every instance of a form
		/// type shares one splitter distance.
		/// </summary>
		protected void SaveDistanceToRegistry(SplitContainer splitContainer)
		{
			if (IsHandleCreated == false)
				return;
			if ((splitContainer == null) || (splitContainer.IsHandleCreated == false) || (splitContainer.Visible == false))
				return;
			try
			{
				UserSettings.SaveInt(BaseRegistryString, ksSplitterDistance, splitContainer.SplitterDistance);
			}
			catch (Exception)
			{
			}
		}

		protected bool IgnoreSplitterChange
		{
			get
			{
				return mbIgnoreSplitterChange;
			}
			set
			{
				mbIgnoreSplitterChange = value;
			}
		}

		/// <summary>
		/// Same stack discipline as SaveInitializingState: each call needs a matching
		/// RestoreIgnoreSplitterChangeState.
		/// </summary>
		protected void SaveIgnoreSplitterChangeState(bool bIgnoreSplitterChange)
		{
			mIgnoreSplitterChangeStates.Insert(0, IgnoreSplitterChange);
			IgnoreSplitterChange = bIgnoreSplitterChange;
		}

		protected void RestoreIgnoreSplitterChangeState()
		{
			if (mIgnoreSplitterChangeStates.Count > 0)
			{
				IgnoreSplitterChange = mIgnoreSplitterChangeStates[0];
				mIgnoreSplitterChangeStates.RemoveAt(0);
			}
		}

		/// <summary>
		/// Called again on the UI thread when needed. A null message is shown as an empty string,
		/// and any exception gives No.
		/// </summary>
		protected DialogResult ShowYesNoMessageBox(string message, string caption)
		{
			DialogResult msgResult = DialogResult.No;
			try
			{
				if (InvokeRequired)
				{
					ShowYesNoMessageBoxDelegate d = new ShowYesNoMessageBoxDelegate(ShowYesNoMessageBox);
					msgResult = (DialogResult)Invoke(d, message, caption);
				}
				else
				{
					if (message == null)
					{
						message = string.Empty;
					}

					msgResult = MessageBox.Show(this, message, caption, MessageBoxButtons.YesNo);

				}
			}
			catch (Exception)
			{
				msgResult = DialogResult.No;
			}

			return msgResult;
		}

		/// <summary>
		/// Null buttons sort before non-null buttons, and other buttons are ordered by their left
		/// edge.
		/// </summary>
		private static int CompareButtonsHorizontally(Button button1, Button button2)
		{
			if (button1 == null && button2 == null)
				return 0;
			if (button1 == null && button2 != null)
				return -1;
			if (button1 != null && button2 == null)
				return 1;
			return button1.Left.CompareTo(button2.Left);
		}

		/// <summary>
		/// Centers the buttons horizontal on the form based on the goodness of fit.
		/// </summary>
		/// <param name="buttons"></param>
		protected void CenterButtonsHorizontally(List<Button> buttons)
		{
			if (buttons == null || buttons.Count < 2)
				return;

			// sort the buttons by their horizontal placement, left to right
			buttons.Sort(CompareButtonsHorizontally);

			// get the sum of the buttons' width
			int sumWidth = 0;
			foreach (Button button in buttons)
			{
				sumWidth += button.Width;
			}
			int left = Math.Max(0, (this.Width - sumWidth) / 2);

			for (int index = 0; index < buttons.Count; ++index)
			{
				Button button = buttons[index];
				if (button == null)
					continue;
				// evaluate the spacing between this button and the next button
				int spacing = 0;
				int nextIndex = index + 1;
				if (nextIndex < buttons.Count)
				{
					Button nextButton = buttons[nextIndex];
					// spacing is the horizontal placement of the 1st minus the right horizontal placement of the left
					spacing = Math.Max(2, nextButton.Left - button.Right);
				}

				// set the left placement of the button
				button.Left = left;

				// evaluate the left placement based on the width and spacing between this button and the next button
				left += spacing + button.Width;
			}
		}

		/// <summary>
		/// Schedules a localization layout pass at most once until it runs. Nothing is scheduled in
		/// design mode, while initializing, or while a pass is already pending.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			if (this.DesignMode == true || this.Initializing == true || this.AdjustControlsForLocalization == true)
				return;
			AdjustControlsForLocalization = true;
		}

		protected override void OnResizeEnd(EventArgs e)
		{
			base.OnResizeEnd(e);
			if (this.DesignMode == true || this.Initializing == true || this.AdjustControlsForLocalization == true)
				return;
			AdjustControlsForLocalization = true;
		}

		protected override void OnFontChanged(EventArgs e)
		{
			// FormPreferences may change the font within the locations tab, we want the splitter position
			// to be moved appropriately.
			UpdateTheSplitter();
			base.OnFontChanged(e);
			// Unlike layout and resize, a font change schedules the adjustment even while
			// initializing.
			AdjustControlsForLocalization = true;
		}

		protected bool NoLayoutAdjustmentRequired
		{
			get
			{
				return mNoLayoutAdjustmentRequired;
			}
			set
			{
				mNoLayoutAdjustmentRequired = value;
			}
		}

		protected void AddExcludedFromLayoutAdjustmentControl(Control control)
		{
			if (control == null)
				return;
			LayoutLabels.AddExcludedFromLayoutAdjustmentControl(control);
		}

		protected void AddExcludedFromLayoutAdjustmentControl(Control[] controls)
		{
			if (controls == null || controls.Length == 0)
				return;
			foreach (Control control in controls)
			{
				if (control == null)
					continue;
				AddExcludedFromLayoutAdjustmentControl(control);
			}
		}

		protected bool AdjustControlsForLocalization
		{
			get
			{
				return mAdjustControlsForLocalization;
			}
			set
			{
				// In design mode the value is ignored entirely, so no layout pass is scheduled in
				// the designer.
				if (this.DesignMode)
					return;
				mAdjustControlsForLocalization = value;
				if (value)
					SetPostProcessEvent();
			}
		}

		/// <summary>
		/// Setting true schedules DoGeneralWork on the next post-process pass, and the flag is
		/// cleared just before that call.
		/// </summary>
		protected bool GeneralWorkRequired
		{
			get
			{
				return mGeneralWorkRequired;
			}
			set
			{
				mGeneralWorkRequired = value;
				if (value)
					SetPostProcessEvent();
			}
		}

		protected virtual void DoGeneralWork()
		{

		}

		protected void ClearLayoutAdjustmentControls()
		{
			// Returns early so that clearing does not create the layout helper when it does not
			// exist yet.
			if (mLayoutLabels == null)
				return;
			LayoutLabels.ClearLayoutAdjustmentControls();
		}

		/// <summary>
		/// The first label starts a new column, and the remaining labels are added to the list that
		/// this returns. When excludeFromLayout is true, all of them are also excluded from layout
		/// adjustment.
		/// </summary>
		protected void AddNewLabelColumn(Label[] labels, bool excludeFromLayout)
		{
			if (labels == null || labels.Length == 0)
				return;
			List<Control> labelris = AddNewLabelColumn(labels[0]);
			if (labelris != null)
			{
				for (int i = 1; i < labels.Length; ++i)
				{
					labelris.Add(labels[i]);
				}
			}
			if (excludeFromLayout)
			{
				Label[] excludedControls = labels;
				AddExcludedFromLayoutAdjustmentControl(excludedControls);
			}
		}

		protected List<Control> AddNewLabelColumn(Label label)
		{
			if (label == null)
				return null;
			return LayoutLabels.AddNewLabelColumn(label);
		}

		protected bool LabelColumnsContainLabel(Control label)
		{
			return LayoutLabels.LabelColumnsContainLabel(label);
		}

		protected virtual void AdjustTheControlsForLocalizationComplete()
		{
			if (AutoLayoutChildren == false)
				return;
		}

		protected virtual void PriorToRelayOutLabelsAndControls()
		{
			if (AutoLayoutChildren == false)
				return;
		}

		void LayoutLabels_AdjustTheControlsForLocalizationComplete(object sender, EventArgs e)
		{
			if (AutoLayoutChildren == false)
				return;
			AdjustTheControlsForLocalizationComplete();
		}

		void LayoutLabels_PriorToRelayOutLabelsAndControls(object sender, EventArgs e)
		{
			if (AutoLayoutChildren == false)
				return;
			PriorToRelayOutLabelsAndControls();
		}

		/// <summary>
		/// The two events are subscribed only if AutoLayoutChildren is true when the helper is
		/// created. Setting it to true later does not add them.
		/// </summary>
		private void InitializeLayoutLabels()
		{
			if (mLayoutLabels == null)
			{
				mLayoutLabels = new LayoutLabels();
				if (AutoLayoutChildren == false)
					return;
				mLayoutLabels.PriorToRelayOutLabelsAndControls += new LayoutLabels.PriorToRelayOutLabelsAndControlsHandler(LayoutLabels_PriorToRelayOutLabelsAndControls);
				mLayoutLabels.AdjustTheControlsForLocalizationComplete += new LayoutLabels.AdjustTheControlsForLocalizationCompleteHandler(LayoutLabels_AdjustTheControlsForLocalizationComplete);
			}
		}

		private LayoutLabels LayoutLabels
		{
			get
			{
				InitializeLayoutLabels();
				return mLayoutLabels;
			}
		}

		/// <summary>
		/// Does nothing when AutoLayoutChildren is false. With NoLayoutAdjustmentRequired set, it
		/// runs only if a helper already exists and reports valid labels and controls. Otherwise it
		/// lays out all of the form's controls.
		/// </summary>
		protected virtual void AdjustTheControlsForLocalization()
		{
			if (AutoLayoutChildren == false)
				return;
			if ((NoLayoutAdjustmentRequired == true) && (mLayoutLabels == null))
				return;
			if ((NoLayoutAdjustmentRequired == true) && (LayoutLabels.ValidLabelsAndControls == false))
				return;
			LayoutLabels.AdjustTheControlsForLocalization(this.Controls);
		}

		/// <summary>
		/// Widens the narrower button to match the wider one and moves its left edge to the other
		/// button's X. Screen coordinates are used because the buttons may have different parents.
		/// For example, widths 75 and 90 make button1 90 wide.
		/// </summary>
		protected void CorrectButtonSizes(Button button1, Button button2, bool checkButton1Visibility)
		{
			if (button1 == null || button1.Parent == null)
				return;

			if (button2 == null || button2.Parent == null)
				return;

			if (checkButton1Visibility && !button1.Visible)
				return;

			if (button2.Width > button1.Width)
			{
				Point parentPoint = button1.Parent.PointToClient(button2.Parent.PointToScreen(button2.Location));
				button1.Left = parentPoint.X;
				button1.Width = button2.Width;
			}
			else if (button1.Width > button2.Width)
			{
				Point parentPoint = button2.Parent.PointToClient(button1.Parent.PointToScreen(button1.Location));
				button2.Left = parentPoint.X;
				button2.Width = button1.Width;
			}
		}


		/// <summary>
		/// Values of zero or less are ignored. A running timer is stopped and started again, which
		/// also resets its countdown; a stopped timer stays stopped.
		/// </summary>
		protected void SetTimerInterval(int milliseconds)
		{
			if (milliseconds <= 0)
				return;
			try
			{
				bool bEnabled = timer.Enabled;
				if (bEnabled)
				{
					timer.Stop();
				}
				timer.Interval = milliseconds;
				if (bEnabled)
				{
					timer.Start();
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Stopping and then starting makes the next tick a full interval away, however much of the
		/// current interval has passed.
		/// </summary>
		protected void RestartTimer()
		{
			try
			{
				timer.Stop();
				timer.Start();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Hook called after every tick, once any pending window-state save has been done.
		/// </summary>
		protected virtual void TimerExpired()
		{
		}
	}
}
