/*
 * Implements a search input control made of a borderless autocomplete rich text box, a find/clear
 * button, a dropdown button that opens a menu of recent searches, match options and search
 * columns, and an optional open/close button. Each text change restarts a 1500 ms timer. Its tick
 * raises SearchChanged, which first records the trimmed text in a most-recent-first list of at
 * most 20 entries and saves it through UserSettings. Layout, focus moves, tooltips and the find
 * button image are deferred: setters raise flags and call SetPostProcessEvent, and
 * HandlePostProcessEvent and ExecutePostProcessEvent later consume and clear those flags. The menu
 * check handlers share IgnoreCheckChange, so check changes made in code do not run them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using OSIsoft.AF.UI.Win32;
using System.Diagnostics;
using System.Security.Permissions;
using OSIsoft.AF.UI.Properties;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Linq;
namespace OSIsoft.AF.UI
{
	/// <summary>Represents a UI style search control.</summary>
	public class AFSimpleSearchInputCtrl : AFBaseUserControl
	{
		#region Fields
		/// <summary>
		/// Indexes into mImageList, which the constructor fills by cutting one bitmap strip into
		/// 16x16 images. UpdateTheFindImage switches the find button between the kFindImageIndex
		/// image (empty text) and the kUndoImageIndex image (text present).
		/// </summary>
		protected const int kFindImageIndex = 0;
		protected const int kUndoImageIndex = 1;
		protected const int kCloseExpansionImageIndex = 2;
		protected const int kOpenExpansionImageIndex = 3;
		protected const int kImageDimension = 20;
		protected const int kImageDepth = 16;
		/// <summary>
		/// Left offset in pixels of the text box inside the control. VerticalOffset and
		/// CenterTextBox use it as the X position, OnPaint uses it as the left edge of the drawn
		/// label, and CenterTextBox subtracts it from the remaining width.
		/// </summary>
		protected const int kStartingTextSearchX = 2;
		/// <summary>
		/// Upper bound on stored recent searches. AddRecentSearch drops the oldest entry past this
		/// count, and RebuildRecentSearchesDropDown takes at most this many after removing
		/// case-insensitive duplicates.
		/// </summary>
		protected const int kiMaxEntries = 20;
		/// <summary>
		/// Default key name passed to UserSettings to load and save the recent searches;
		/// RecentSearchRegistryLocation can replace it per instance.
		/// </summary>
		private const string kRecentSearchRegistryLocation = "SimpleSearchInputControl";

		/// <summary>
		/// Pending request to refresh the find button image; it is set through UpdateFindImage and
		/// consumed by ExecutePostProcessEvent.
		/// </summary>
		private bool mUpdateFindImage;
		protected bool mAddIncludeChildrenToMenu;
		protected bool mAddSetMaximumQuerySizeToMenu;
		/// <summary>
		/// True once non-empty text has been typed, set or chosen. ResetSearch uses the old value
		/// to decide whether SearchCleared is raised.
		/// </summary>
		protected bool mSearching;
		/// <summary>
		/// While true, the menu CheckedChanged handlers return at once, so check states set in code
		/// raise no events and cause no re-entry.
		/// </summary>
		protected bool mIgnoreCheckChange;
		protected bool mIgnoreFocusLoss;
		protected bool mShowTheToolTip;
		protected bool mResetToolTip;
		protected ImageList mImageList;
		private bool mShowOpenCloseButton;
		private bool mIgnoreTimerTick;
		private bool mOpened;
		/// <summary>
		/// Stays null until OnLoad reads the stored entries or AddRecentSearch creates the list;
		/// every reader checks for null.
		/// </summary>
		private List<string> mRecentSearches;
		private string mOriginalRecentSearchesLabel;
		protected string mSearchLabel;
		protected string mRecentSearchesLabel;
		/// <summary>
		/// Font height seen last. OnFontChanged and the Font setter use the difference from it to
		/// grow or shrink MinimumHeight.
		/// </summary>
		private int mPreviousFontHeight;
		private string mInternalSearchLabel;
		/// <summary>
		/// Control that held focus before ScrollToTheLocation or ScrollTextIntoView moved focus
		/// into the text box; it is refocused and cleared afterwards.
		/// </summary>
		private Control mPreviousFocusedControl;
		private bool mReportEmptyStringImmediately;
		private bool mCenterTheTextBox;
		protected Font mSearchFont;
		private bool mSetTextFocus;
		private bool mHadFocus;
		private bool mDontDisplayToolTip;
		/// <summary>
		/// Border style captured in OnParentChanged, so that ShowErrorBorder can return to it after
		/// replacing the border with the red painted one.
		/// </summary>
		private BorderStyle mOriginalBorderStyle;
		private bool mShowErrorBorder;
		private bool mUseTextCueAsTooltip;
		private bool mIgnoreAtLeastOneVisibleColumnCheck;
		private SearchColumn mChangedSearchColumn;
		/// <summary>
		/// Fixed height of the control: SetBoundsCore ignores the requested height and uses this
		/// value instead.
		/// </summary>
		protected int mMinimumHeight = 20;
		protected AFUITextSearchOption mAFTextSearchOption = AFUITextSearchOption.StartsWith;
		private string mRecentSearchRegistryLocation = kRecentSearchRegistryLocation;
		/// <summary>
		/// Lower bound for GetTextCuePreferredSize. With the static 150x20 default it starts at
		/// 146x8 (150-4, 20-12) before AFOperations.ScaleSize applies display scaling. The static
		/// field is initialized before any instance, so declaring it later in the class has no
		/// effect here.
		/// </summary>
		private Size mLastTextCuePreferredSize = AFOperations.ScaleSize(new Size(mDefaultMinimumSize.Width - 4, mDefaultMinimumSize.Height - 12));

		private System.ComponentModel.IContainer components;
		private AFAutoCompleteRichTextBoxCtrl txtSearchText;
		private System.Windows.Forms.ContextMenuStrip contextMenuStripSearchChoices;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemExactMatch;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemStartsWith;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemEndsWith;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemContains;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparatorIncludeChildren;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemIncludeChildren;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparatorChoices;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparatorSetMaximumQuerySize;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSetMaximumQuerySize;
		private System.Windows.Forms.Timer timer;
		private AFDropDownButtonCtrl afDropDownButton;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemRecentSearches;
		private AFDropDownButtonCtrl afOpenCloseButton;
		private AFDropDownButtonCtrl afFindButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparatorSearchOptions;
		#endregion Fields

		/// <summary>Constructor</summary>
		public AFSimpleSearchInputCtrl()
		{
			// The image strip is loaded before InitializeComponent so the list exists before any
			// designer-set property or event can reach UpdateTheFindImage.
			this.mImageList = new ImageList();
			this.mImageList.ColorDepth = ColorDepth.Depth8Bit;
			this.mImageList.ImageSize = new Size(16, 16);
			this.mImageList.TransparentColor = Color.Magenta;
			Bitmap strip = Resources.SimpleSearch;
			// AddStrip splits the bitmap into images of ImageSize width from left to right, so
			// each image index above is a position in the strip; magenta pixels become
			// transparent.
			this.mImageList.Images.AddStrip(strip);
			InitializeComponent();
			// Text box behavior is set after InitializeComponent because the designer code creates
			// txtSearchText; TextChanged must fire on programmatic changes so the timer also runs
			// when Text is assigned.
			this.txtSearchText.AllowTextChangedEventOnTextChange = true;
			this.txtSearchText.CommitOnEnterKey = false;
            this.txtSearchText.CommitOnEnterKeyOnlyOnEditing = true;
            this.txtSearchText.UseTabKeyAsDropdownNavigation = true;

            // TextChanged drives the search timer; focus events drive the tooltip and HadFocus
            // tracking.
            this.txtSearchText.TextChanged += new EventHandler(this.txtSearchText_TextChanged);
			this.txtSearchText.LostFocus += new EventHandler(this.txtSearchText_LostFocus);
			this.txtSearchText.GotFocus += new EventHandler(this.txtSearchText_GotFocus);
			this.txtSearchText.AutoCompleteChanging += new EventHandler<AutoCompleteChangingArgs>(this.txtSearchText_AutoCompleteChanging); 
			
			// The recent searches submenu is rebuilt just before the dropdown button opens the
			// menu, so it shows entries added since it was last built.
			this.afDropDownButton.BeforeButtonClicked += new AFDropDownButtonCtrl.BeforeButtonClickedEventHandler(this.afButtonDropDownCtrl_BeforeButtonClicked);
			// All three buttons share the focus handlers, so moving focus between the buttons and
			// the text box inside the control does not count as losing focus.
			this.afDropDownButton.LostFocus += new EventHandler(this.afDropDownButton_LostFocus);
			this.afDropDownButton.GotFocus += new EventHandler(this.button_GotFocus);
			
			this.afOpenCloseButton.ButtonClicked += new AFDropDownButtonCtrl.ButtonClickedEventHandler(this.afButtonOpenClose_ButtonClicked);
			this.afOpenCloseButton.LostFocus += new EventHandler(this.afDropDownButton_LostFocus);
			this.afOpenCloseButton.GotFocus += new EventHandler(this.button_GotFocus);
			
			this.afFindButton.LostFocus += new EventHandler(this.afDropDownButton_LostFocus);
			this.afFindButton.GotFocus += new EventHandler(this.button_GotFocus);

			// The tags mark the four match option items. GetTextSearchOption, SetTextSearchOption
			// and ClearOptionChecks find them by tag type rather than by field, and the tags
			// remain in place when RemoveSearchOptions hides the items.
			this.toolStripMenuItemExactMatch.Tag = AFUITextSearchOption.ExactMatch;
			this.toolStripMenuItemStartsWith.Tag = AFUITextSearchOption.StartsWith;
			this.toolStripMenuItemEndsWith.Tag = AFUITextSearchOption.EndsWith;
			this.toolStripMenuItemContains.Tag = AFUITextSearchOption.Contains;
			this.toolStripMenuItemRecentSearches.DropDown.ItemClicked += new ToolStripItemClickedEventHandler(this.DropDown_ItemClicked);

			this.afFindButton.OnlyDisplayPassedImage = true;
			
			// Keeps the designer text of the recent searches item so RecentSearchesLabel can fall
			// back to it when it is set to null or empty.
			this.OriginalRecentSearchesLabel = this.toolStripMenuItemRecentSearches.Text;
			// Baseline for OnFontChanged; without it the first font change would compare against
			// zero and add the whole font height to MinimumHeight.
			this.mPreviousFontHeight = this.Font.Height;
			
			// The control is never shorter than 20 pixels or than the text box's minimum height.
			this.MinimumHeight = Math.Max(this.txtSearchText.MinimumSize.Height, 20);
			
			this.txtSearchText.HideTextCueIfFocused = true;
			
			// Schedules the first find image and tooltip update for the first post-process pass
			// instead of doing it during construction.
			this.UpdateFindImage = true;
		}
		/// <summary>
		/// While true, TextChanged neither updates Searching nor the image, and the timer tick does
		/// not raise SearchChanged, although the timer is still restarted.
		/// </summary>
		internal bool IgnoreTimerTick
		{
			get
			{
				return this.mIgnoreTimerTick;
			}
			set
			{
				this.mIgnoreTimerTick = value;
			}
		}

		internal RichTextBox RichTextBox
		{
			get
			{
				return this.txtSearchText;
			}
		}
		#region Event handlers

        private void txtSearchText_AutoCompleteChanging(object sender, AutoCompleteChangingArgs e)
        {
            this.OnAutoCompleteChanging(e);
        }
		/// <summary>
		/// On the first focus into a button, when the control did not already have focus, a
		/// deferred move of focus to the text is requested. ExecutePostProcessEvent performs it
		/// only while the control still contains focus.
		/// </summary>
		private void button_GotFocus(object sender, EventArgs e)
		{
			if (this.HadFocus == false)
			{
				this.SetTextFocus = true;
			}
			this.HadFocus = true;
		}
		/// <summary>
		/// Hides the four match options and their separator. The items remain in the menu with
		/// their tags, so GetTextSearchOption still reads the checked one and GetSearchTip still
		/// lists it.
		/// </summary>
		internal void RemoveSearchOptions()
		{
			toolStripMenuItemExactMatch.Visible = false;
			toolStripMenuItemStartsWith.Visible = false;
			toolStripMenuItemEndsWith.Visible = false;
			toolStripMenuItemContains.Visible = false;
			toolStripSeparatorSearchOptions.Visible = false;
		}
		#endregion Event handlers

		/// <summary>Cleans up any resources being used.</summary>
		/// <param name="disposing">true to relase both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// Disposes the container that owns the menu, tooltip and timer, then the image list.
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
				if (null != this.mImageList)
				{
					this.mImageList.Dispose();
				}
				this.mImageList = null;
				// The search font is disposed only if it is a separate object; when it is the
				// control's own Font, that font is not owned here.
				if (null != this.mSearchFont && !object.ReferenceEquals(this.mSearchFont, this.Font))
				{
					this.mSearchFont.Dispose();
				}
				this.mSearchFont = null;
			}
			base.Dispose(disposing);
		}
		#region Properties
		/// <summary>Gets or sets the original recent searches label when loaded.</summary>
		protected string OriginalRecentSearchesLabel
		{
			get
			{
				return this.mOriginalRecentSearchesLabel;
			}
			set
			{
				this.mOriginalRecentSearchesLabel = value;
			}
		}
		#endregion Properties

		#region Click Events

		/// <summary>
		/// Copies the button's state into Opened, which writes the same value back to the button,
		/// before notifying listeners.
		/// </summary>
		private void afButtonOpenClose_ButtonClicked(object sender, System.EventArgs e)
		{
			this.Opened = this.afOpenCloseButton.Opened;
			this.OnOpenCloseButtonClicked(System.EventArgs.Empty);
		}
		#endregion Click Events


        /// <summary>Set AutoComplete list.</summary>
        /// <param name="list">Collection of strings comprising AutoComplete list.</param>
        public void SetAutoCompleteList(StringList list)
        {
            // Background autocomplete is switched on before the list is handed to the text box.
            txtSearchText.DoBackgroundAutoComplete = true;
            this.txtSearchText.SetAutoCompleteList(list);
        }

        /// <summary>
        /// Sets the characters that will simulate Enter key press.<br />
        /// For example if autocompletion delimiter is set to ';' then while user is typing and she/he enters
        /// ';' we want the autocompletion to commit the word that was typed before ';'. This functionality is
        /// similar to how PI ProcessBook handles autocompletion.<br />
        /// If autoCompletionCharacters is null or empty list then simulation is turned off.
        /// </summary>
        /// <param name="autoCompletionCharacters">Collection of autocompletion characters.</param>
        public void SetAutoCompletionCharacters(HashSet<Char> autoCompletionCharacters)
        {
            txtSearchText.SetAutoCompletionCharacters(autoCompletionCharacters);
        }


		#region BorderStyle
		/// <summary>Gets or sets the border style of the tree view control.</summary>
		/// <value>One of the <see cref="T:System.Windows.Forms.BorderStyle">BorderStyle</see> values. The default is <see cref="T:System.Windows.Forms.BorderStyle">BorderStyle.FixedSingle</see>.</value>
		/// <exception cref="T:System.ComponentModel.InvalidEnumArgumentException">The value specified is outside the range of valid values.</exception>
		[Description("Gets or sets the border style of the tree view control."), Browsable(true), Bindable(true), DefaultValue(BorderStyle.FixedSingle)]
		public BorderStyle BorderStyle
		{
			[DebuggerStepThrough]
			get
			{
				return base.BorderStyle;
			}
			set
			{
				base.BorderStyle = value;
			}
		}
		#endregion BorderStyle
		#region Opened
		/// <summary>Gets or sets a value indicating if the control is opened.</summary>
		[Browsable(false), Bindable(false)]
		public bool Opened
		{
			get
			{
				return this.mOpened;
			}
			set
			{
				// The field and the button are kept in step, so the button image matches the state
				// read by callers.
				this.mOpened = value;
				this.afOpenCloseButton.Opened = value;
			}
		}
		#endregion Opened

		#region required method

		/// <summary>Clear the selection in the text box.</summary>
		public void ClearSelectedText()
		{
			this.txtSearchText.ClearSelectedText();
		}

		/// <summary>Select all text in the text box.</summary>
		public void SelectAllText()
		{
			this.txtSearchText.SelectAllText();
		}

		/// <summary>Gets or sets the starting point of text selected in the text box.</summary>
		/// <value>The location within the text box to the first character of the current text selection. The default is 0.</value>
		[Description("Gets or sets the starting point of text selected in the text box."), Browsable(false), Bindable(false), DefaultValue(-1), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionStart
		{
			get
			{
				return this.txtSearchText.SelectionStart;
			}
			set
			{
				this.txtSearchText.SelectionStart = value;
			}
		}

		/// <summary>Gets or sets the number of characters selected in the text box.</summary>
		/// <value>The number of characters selected in the text box.</value>
		[Description("Gets or sets the number of characters selected in the text box."), Browsable(false), Bindable(false), DefaultValue(0), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionLength
		{
			get
			{
				return this.txtSearchText.SelectionLength;
			}
			set
			{
				this.txtSearchText.SelectionLength = value;
			}
		}
		#endregion required method


		#region Search Label
		/// <summary>Gets or sets the search label displayed in an empty search text box.</summary>
		[Description("Gets or sets the search label displayed in an empty search text box."), Browsable(false), Bindable(false), DefaultValue(null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SearchLabel
		{
			get
			{
				// A null custom label falls back to InternalSearchLabel; UsingDefaultSearchLabel
				// reports that case.
				if (null != this.mSearchLabel)
				{
					return this.mSearchLabel;
				}
				else
				{
					return this.InternalSearchLabel;
				}
			}
			set
			{
				// The text cue is always updated, but a repaint happens only when the value
				// differs under current-culture comparison. Setting the same label twice therefore
				// invalidates once.
				bool changed = !string.Equals(this.mSearchLabel, value, StringComparison.CurrentCulture);
				this.mSearchLabel = value;
				this.txtSearchText.TextCue = value;
				if (changed)
				{
					this.InvalidateAll();
				}
			}
		}
		internal string InternalSearchLabel
		{
			get
			{
				return this.mInternalSearchLabel;
			}
			set
			{
				// Updates the text cue directly without a repaint. An explicit SearchLabel still
				// takes precedence in the getter.
				this.mInternalSearchLabel = value;
				this.txtSearchText.TextCue = value;
			}
		}
		/// <summary>Gets the flag indicating if using default search label.</summary>
		public bool UsingDefaultSearchLabel
		{
			get
			{
				return null == this.mSearchLabel;
			}
		}
		#endregion SearchLabel
		#region Recent Searches Label
		/// <summary>Gets or sets the recent searches label displayed in the dropdown.</summary>
		[Description("Gets or sets the recent searches label displayed in the dropdown."), Browsable(false), Bindable(false), DefaultValue(null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string RecentSearchesLabel
		{
			get
			{
				return this.mRecentSearchesLabel;
			}
			set
			{
				// The menu text changes only when the value changes; null or empty restores the
				// label captured in the constructor.
				bool changed = !string.Equals(this.mRecentSearchesLabel, value, StringComparison.CurrentCulture);
				this.mRecentSearchesLabel = value;
				if (changed)
				{
					if (!string.IsNullOrEmpty(value))
					{
						this.toolStripMenuItemRecentSearches.Text = value;
					}
					else
					{
						this.toolStripMenuItemRecentSearches.Text = this.OriginalRecentSearchesLabel;
					}
				}
			}
		}
		#endregion RecentSearchesLabel
		#region public method

		/// <summary>Scrolls the text box to the end.</summary>
		public void ScrollTextToEnd()
		{
			// The caret goes before the last character, not after it: for "abc" the start becomes
			// 2. Empty text gives 0.
			this.SelectionLength = 0;
			this.SelectionStart = (string.IsNullOrEmpty(this.txtSearchText.Text)) ? 0 : this.txtSearchText.Text.Length - 1;
			this.txtSearchText.ScrollToCaret();
		}
		#endregion public method

		#region Helper Methods

		/// <summary>
		/// Moves the caret to location by focusing the text box. With restoreFocus false it first
		/// remembers the focused control, unless one is already remembered, so a later call can
		/// give focus back. With restoreFocus true it refocuses that control and forgets it.
		/// Negative locations become 0, exceptions are swallowed, and the result is always true.
		/// </summary>
		private bool ScrollToTheLocation(int location, bool restoreFocus)
		{
			if (location < 0)
			{
				location = 0;
			}
			try
			{
				if (!restoreFocus)
				{
					if (null == this.PreviousFocusedControl)
					{
						this.PreviousFocusedControl = User32.GetControlFocus();
					}
				}
				this.txtSearchText.Focus();
				this.SelectionLength = 0;
				this.SelectionStart = location;
			}
			catch (Exception)
			{
			}
			finally
			{
				if (restoreFocus)
				{
					if (null != this.PreviousFocusedControl)
					{
						//try to restore focus
						this.PreviousFocusedControl.Focus();
						this.PreviousFocusedControl = null;
					}
				}
			}
			return true;
		}

		/// <summary>Gets or sets the control that had focus before a scroll event.</summary>
		protected Control PreviousFocusedControl
		{
			get
			{
				return this.mPreviousFocusedControl;
			}
			set
			{
				this.mPreviousFocusedControl = value;
			}
		}
		/// <summary>
		/// Scrolls the text into view.
		/// </summary>
		/// <param name="start">starting position</param>
		/// <param name="end">ending position</param>
		public void ScrollTextIntoView(int start, int end)
		{
			// Scrolls so that the range from start to end is visible, then returns focus to where
			// it was. Validation is off while focus moves so that leaving and re-entering controls
			// runs no validation, and both text box flags are restored in finally.
			bool causesValidation = this.txtSearchText.CausesValidation;
			bool hideSelection = this.txtSearchText.HideSelection;
			try
			{
				this.txtSearchText.HideSelection = true;
				this.txtSearchText.CausesValidation = false;
				string newText = this.txtSearchText.Text;
				int textLength = newText.Length;
				// Clamping: with text "abcd", a start of 10 becomes 3 and -5 becomes 0. A value
				// equal to the length, such as 4, is kept as is. With empty text any positive
				// value becomes -1 and then 0.
				if (start > newText.Length)
				{
					start = textLength - 1;
				}
				if (start < 0)
				{
					start = 0;
				}
				if (end > newText.Length)
				{
					end = textLength - 1;
				}
				if (end < 0)
				{
					end = 0;
				}
				// Reversed ranges are swapped, so a start of 5 and an end of 2 become 2 and 5.
				if (end < start)
				{
					int temporayValue = start;
					start = end;
					end = temporayValue;
				}
				Point Spoint = this.txtSearchText.GetPositionFromCharIndex(start);
				Point Epoint = this.txtSearchText.GetPositionFromCharIndex(end);
				// If the first character lies left of the visible area, the view scrolls to it
				// while remembering the previous focus holder. The position is then read again
				// after the scroll.
				if (Spoint.X < this.txtSearchText.ClientRectangle.Left)
				{
					this.ScrollToTheLocation(start, false);
					Spoint = this.txtSearchText.GetPositionFromCharIndex(start);
				}
				// The focus holder is remembered here too, because the left scroll may not have
				// run and finally must have a control to return focus to.
				if (null == this.PreviousFocusedControl)
				{
					this.PreviousFocusedControl = User32.GetControlFocus();
				}
				// If the last character lies past the right edge, scrolling to it also restores
				// focus inside ScrollToTheLocation, so finally finds nothing left to restore.
				if (Epoint.X > this.txtSearchText.ClientRectangle.Right)
				{
					this.ScrollToTheLocation(end, true);
				}
			}
			finally
			{
				if (null != this.PreviousFocusedControl)
				{
					//try to restore focus
					this.PreviousFocusedControl.Focus();
					this.PreviousFocusedControl = null;
				}
				this.txtSearchText.CausesValidation = causesValidation;
				this.txtSearchText.HideSelection = hideSelection;
			}
		}

		/// <summary>Gets or sets the hiding of the dropdown button.</summary>
		internal bool HideDropDownButton
		{
			get
			{
				// Stored inverted: the property is true when the dropdown button is not visible.
				return !this.afDropDownButton.Visible;
			}
			set
			{
				this.afDropDownButton.Visible = !(value);
			}
		}
		#endregion Helper Methods

		#region ShowOpenCloseButton
		/// <summary>If set the open/close button will be displayed.</summary>
		[Category("AF"), Description("If set the open/close button will be displayed."), Browsable(true), Bindable(true), DefaultValue(false)]
		public bool ShowOpenCloseButton
		{
			get
			{
				return this.mShowOpenCloseButton;
			}
			set
			{
				// The button is shown or hidden immediately, and the layout is repainted.
				this.mShowOpenCloseButton = value;
				this.afOpenCloseButton.Visible = value;
				this.SafeInvalidate(true);
			}
		}
		#endregion ShowOpenCloseButton
		#region RecentSearchesRegistryLocation

		/// <summary>Registry location key to store the recent searches.</summary>
		[Category("AF"), Description("Registry location key to store the recent searches."), Browsable(true), Bindable(true), DefaultValue("SimpleSearchInputControl")]
		public string RecentSearchRegistryLocation
		{
			get
			{
				return this.mRecentSearchRegistryLocation;
			}
			set
			{
				// OnLoad reads entries only once, so changing the key after load only affects
				// where later saves go.
				this.mRecentSearchRegistryLocation = value; 
			}
		}
		#endregion RecentSearchesRegistryLocation

		#region recent searches methods

		/// <summary>Adds the specified <paramref name="search"/> to the recent searches.</summary>
		/// <param name="search">The search.</param>
		protected void AddRecentSearch(string search)
		{
			// Trims the text and ignores null or blank input. An exact, case-sensitive duplicate
			// moves to the front rather than being added twice, and the oldest entry drops off
			// past 20. For example, ["b","a"] plus " a " gives ["a","b"]. The list is saved
			// through UserSettings on every call.
			if (null == search)
			{
				return;
			}
			search = search.Trim();
			if (string.IsNullOrEmpty(search))
			{
				return;
			}
			if (null == this.mRecentSearches)
			{
				this.mRecentSearches = new List<String>();
			}
			int iLocation = this.mRecentSearches.IndexOf(search);
			if (iLocation >= 0)
			{
				this.mRecentSearches.RemoveAt(iLocation);
			}
			// RecentSearches returns the same list as mRecentSearches, which is non-null at this
			// point.
			this.RecentSearches.Insert(0, search);
			if (this.mRecentSearches.Count > kiMaxEntries)
			{
				this.mRecentSearches.RemoveAt(this.mRecentSearches.Count - 1);
			}
			UserSettings.SaveEntries(this.mRecentSearchRegistryLocation, this.mRecentSearches, true);
		}

		/// <summary>Gets or sets the recent searches.</summary>
		protected List<string> RecentSearches
		{
			get
			{
				return this.mRecentSearches;
			}
			set
			{
				this.mRecentSearches = value;
			}
		}
		#endregion recent searches methods


		#region Control-specific code here
		/// <summary>Updates the state of the read only flag.</summary>
		/// <param name="bReadOnly">Indicates if the control is readonly or not.</param>
		protected override void ReadOnlyUpdated(bool bReadOnly)
		{
			// A read-only control is disabled entirely, buttons and menu included.
			base.ReadOnlyUpdated(bReadOnly);
			this.Enabled = !bReadOnly;
		}
		protected override void OnLoad(EventArgs e)
		{
			// Registers with a hosting AFFormBase before base loading, then stops the timer so a
			// text change made before load does not produce a late SearchChanged.
			this.AddToIgnoreClearCommitOnEnterFlag();
			base.OnLoad(e);
			this.timer.Stop();

			// When UserSettings reports an uncorrected entry, the entries are read with the
			// single-argument overload, that key is deleted, and the list is saved again.
			// Otherwise the two-argument overload reads them directly.
			if (UserSettings.UncorrectedEntryExists(this.RecentSearchRegistryLocation))
			{
				this.mRecentSearches = UserSettings.GetRegistryEntries(this.RecentSearchRegistryLocation);
				UserSettings.DeleteUncorrectedEntriesKey(this.RecentSearchRegistryLocation);
				UserSettings.SaveEntries(this.mRecentSearchRegistryLocation, this.mRecentSearches, true);
			}
			else
			{
				this.mRecentSearches = UserSettings.GetRegistryEntries(this.RecentSearchRegistryLocation, true);
			}
			// Builds the menu from the loaded list; this also saves the list again.
			this.RebuildRecentSearchesDropDown();
		}
		
		/// <summary>
		/// Add this control into AFFormBase's IgnoreClearCommitOnEnterFlag list.
		/// The control will register itself in order to get notification of ClearCommitOnEnterFlag()
		/// being called.
		/// </summary>
		private void AddToIgnoreClearCommitOnEnterFlag()
		{
			// Registration happens only when the control sits on an AFFormBase; on any other form
			// it is skipped.
			AFFormBase form = FindForm() as AFFormBase;
			if (null != form)
			{
				form.AddToIgnoreClearCommitOnEnterFlag(this);
			}
		}

		private void UpdateToolStrip()
		{
			this.RebuildRecentSearchesDropDown();
		}

		private void afButtonDropDownCtrl_BeforeButtonClicked(object sender, BeforeButtonClickedEventArgs e)
		{
			// Rebuilt on each click so the submenu always reflects mRecentSearches, which
			// AddRecentSearch changes without touching the menu.
			this.RebuildRecentSearchesDropDown();
		}

		private void txtSearchText_GotFocus(object sender, EventArgs e)
		{
			// Getting focus asks for the settings tooltip, unless DontDisplayToolTip blocks it; it
			// appears on the next post-process pass.
			this.ShowTheToolTip = true;
		}
		#endregion Control-specific code here

		#region AutoCompleteChanging event
        /// <summary>
        /// Fired after the autocompleted word has changed.
        /// </summary>
        public event EventHandler<AutoCompleteChangingArgs> AutoCompleteChanging;

        /// <summary>
        /// This method is called when a while in AutoComplete mode DropDown
        /// list highlighted entry changes.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnAutoCompleteChanging(AutoCompleteChangingArgs e)
        {
            // Exceptions thrown by subscribers are swallowed so autocomplete in the text box keeps
            // working.
            try
            {
                if (null != AutoCompleteChanging)
                {
                    AutoCompleteChanging(this, e);
                }
            }
            catch (Exception)
            {

            }
        }
		#endregion AutoCompleteChanging event

		#region Click Event Handlers
		/// <summary>Event raised when open/close button is clicked.</summary>
		[Category("AF"), Description("Event raised when open/close button is clicked.")]
		public event ButtonClickedEventHandler OpenCloseButtonClicked;
		/// <summary>Delegate</summary>
		public delegate void ButtonClickedEventHandler(Object sender, EventArgs e);

		/// <summary>Raises the <see cref="E:OpenCloseButtonClicked"/> event.</summary>
		/// <param name="e">Empty</param>
		protected virtual void OnOpenCloseButtonClicked(EventArgs e)
		{
			if(null != OpenCloseButtonClicked)
			{
				OpenCloseButtonClicked(this, e);
			}
		}
		#endregion Click Event Handlers

		#region SearchCleared Event handler methods
		/// <summary>Event raised when the user clears the search.</summary>
		[Category("AF"), Description("Event raised when the user clears the search.")]
		public event SearchClearedEventHandler SearchCleared;
		/// <summary>Delegate</summary>
		public delegate void SearchClearedEventHandler(Object sender, EventArgs e);

		/// <summary>Raises the <see cref="E:SearchCleared"/> event.</summary>
		/// <param name="e">Empty</param>
		protected virtual void OnSearchCleared(EventArgs e)
		{
			// The tooltip is hidden before subscribers run, so it does not stay over a cleared
			// search.
			this.HideTheToolTip();
			if (null != SearchCleared)
			{
				SearchCleared(this, e);
			}
		}
		#endregion SearchCleared Event handler methods
	
		#region hide toolip

		protected void HideTheToolTip()
		{
			// Clears a pending show request before hiding, so a queued post-process pass does not
			// bring the tooltip back.
			if (this.ShowTheToolTip)
			{
				this.ShowTheToolTip = false;
			}
			this.toolTip.Hide(this);
		}
		#endregion hide toolip

		#region SearchChanged Event handler methods
		/// <summary>Event raised when the user changes the search text.</summary>
		[Category("AF"), Description("Event raised when the user changes the search text.")]
		public event SearchChangedEventHandler SearchChanged;
		/// <summary>Delegate</summary>
		public delegate void SearchChangedEventHandler(Object sender, EventArgs e);

		/// <summary>Raises the <see cref="E:SearchChanged"/> event.</summary>
		/// <param name="e">Empty</param>
		protected virtual void OnSearchChanged(EventArgs e)
		{
			// The text is recorded as a recent search before subscribers run. The wait cursor is
			// reset in finally even if a subscriber throws.
			try
			{
				this.Cursor = Cursors.WaitCursor;
				this.AddRecentSearch(this.txtSearchText.Text);
				if (null != SearchChanged)
				{
					SearchChanged(this, e);
				}
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}
		#endregion SearchChanged Event handler methods
		#region AFTextSearchOptionChanged Event handler methods
		/// <summary>Event raised when the user changes AFUITextSearchOption.</summary>
		[Category("AF"), Description("Event raised when the user changes AFUITextSearchOption.")]
		public event AFTextSearchOptionChangedEventHandler AFTextSearchOptionChanged;
		/// <summary>Delegate</summary>
		public delegate void AFTextSearchOptionChangedEventHandler(Object sender, EventArgs e);

		/// <summary>Raises the <see cref="E:AFTextSearchOptionChanged"/> event.</summary>
		/// <param name="e">Empty</param>
		protected virtual void OnAFTextSearchOptionChanged(EventArgs e)
		{
			if (null != AFTextSearchOptionChanged)
			{
				AFTextSearchOptionChanged(this, e);
			}
		}
		#endregion AFTextSearchOptionChanged Event handler methods
		#region SearchColumnChanged Event handler methods
		/// <summary>Event raised when the user changes one of search column checks</summary>
		[Category("AF"), Description("Event raised when the user changes one of search column checks")]
		public event SearchColumnChangedEventHandler SearchColumnChangedEvent;
		/// <summary>Delegate</summary>
		public delegate void SearchColumnChangedEventHandler(Object sender, EventArgs e);

		/// <summary>Raises the <see cref="E:SearchColumnChanged"/> event.</summary>
		/// <param name="e">Empty</param>
		protected virtual void OnSearchColumnChangedEvent(EventArgs e)
		{
			if (null != SearchColumnChangedEvent)
			{
				SearchColumnChangedEvent(this, e);
			}
		}
		#endregion SearchColumnChanged Event handler methods
		#region IncludeChildrenChanged Event handler methods
		/// <summary>Event raised when the user changes the Include Children menu item.</summary>
		[Category("AF"), Description("Event raised when the user changes the Include Children menu item.")]
		public event IncludeChildrenChangedEventHandler IncludeChildrenChangedEvent;
		/// <summary>Delegate</summary>
		public delegate void IncludeChildrenChangedEventHandler(Object sender, EventArgs e);

		/// <summary>Raises the <see cref="E:IncludeChildrenChangedEvent"/> event.</summary>
		/// <param name="e">Empty</param>
		protected virtual void OnIncludeChildrenChangedEvent(EventArgs e)
		{
			if (null != IncludeChildrenChangedEvent)
			{
				IncludeChildrenChangedEvent(this, e);
			}
		}
		#endregion IncludeChildrenChanged Event handler methods
		#region EnterKeyPressed Event handler methods
		/// <summary>Event raised when the user hits the enter key while in the text box.</summary>
		[Category("AF"), Description("Event raised when the user hits the enter key while in the text box.")]
		public event EnterKeyPressedEventHandler EnterKeyPressed;
		/// <summary>Delegate</summary>
		public delegate void EnterKeyPressedEventHandler(Object sender, CancelEventArgs e);

		/// <summary>Raises the <see cref="E:EnterKeyPressed"/> event.</summary>
		/// <param name="e">Empty</param>
		protected virtual void OnEnterKeyPressed(CancelEventArgs e)
		{
			if (null != EnterKeyPressed)
			{
				EnterKeyPressed(this, e);
			}
		}
		#endregion EnterKeyPressed Event handler methods

		#region UpdateText

		/// <summary>Update the text and make the text panel visible.</summary>
		/// <param name="text">The text.</param>
		/// <param name="cancelSearchUpdatedEvent">If true the event SearchUpdated is going to be blocked.</param>
		public void UpdateTextAndMakeVisible(string text, bool cancelSearchUpdatedEvent)
		{
			// Sets the text through Text, which keeps the selection. The bracket of
			// SaveInitializingState and RestoreInitializingState is used only when the caller asks
			// to suppress the update, and it is restored even if setting the text throws. Empty
			// text does not clear Searching.
			try
			{
				if (cancelSearchUpdatedEvent)
				{
					this.SaveInitializingState(true);
				}
				this.Text = text;
				if (!string.IsNullOrEmpty(text))
				{
					this.Searching = true;
				}
				this.UpdateTheFindImage();
			}
			finally
			{
				if (cancelSearchUpdatedEvent)
				{
					this.RestoreInitializingState();
				}
			}
		}

		/// <summary>Selects the specified <paramref name="start"/> location in the text for the given <paramref name="length"/>.</summary>
		/// <param name="start">The start.</param>
		/// <param name="length">The length.</param>
		public void Select(int start, int length)
		{
			// HideSelection is turned on while the selection changes and then put back. Errors
			// such as an out-of-range start are swallowed, so the selection simply stays as it
			// was.
			bool originalHideSelection = this.txtSearchText.HideSelection;
			try
			{
				this.txtSearchText.HideSelection = true;
				this.txtSearchText.SelectionStart = start;
				this.txtSearchText.SelectionLength = length;
			}
			catch
			{
			}
			finally
			{
				this.txtSearchText.HideSelection = originalHideSelection;
			}
		}
		/// <summary>Gets or sets the current text.</summary>
		[Localizable(true)]
		public override string Text
		{
			get
			{
				return this.txtSearchText.Text;
			}
			set
			{
				// Null is stored as an empty string. The caret and selection are read before the
				// text is replaced and reapplied in finally, so replacing the text keeps the
				// user's caret where possible.
				if (null == value)
				{
					value = string.Empty;
				}
				int length = this.txtSearchText.SelectionLength;
				int start = this.txtSearchText.SelectionStart;
				try
				{
					this.txtSearchText.Text = value;
				}
				finally
				{
					this.Select(start, length);
				}
				this.SafeInvalidate(true);
			}
		}

		/// <summary>Resets the search.</summary>
		public void ResetSearch()
		{
			// Stops the timer first so a pending tick cannot report the old text after clearing.
			// The text is cleared inside the initializing bracket, and SearchCleared is raised
			// only if a search was active. Clearing an idle box raises nothing. Exceptions are
			// swallowed, and the bracket and cursor are always restored.
			try
			{
				this.timer.Stop();
				this.Cursor = Cursors.WaitCursor;
				this.SaveInitializingState(true);
				this.txtSearchText.Text = string.Empty;
				bool updateSearch = this.Searching;
				this.Searching = false;
				this.UpdateTheFindImage();
				if (updateSearch)
				{
					this.OnSearchCleared(EventArgs.Empty);
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				this.RestoreInitializingState();
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// If true the control is going to report the empty string right away. This property is
		/// ment to be used when last character is deleted
		/// </summary>
		internal bool ReportEmptyStringImmediately
		{
			// When true and the text becomes empty, TextChanged reports at once instead of waiting
			// for the timer.
			get
			{
				return this.mReportEmptyStringImmediately;
			}
			set
			{
				this.mReportEmptyStringImmediately = value;
			}
		}

		#endregion UpdateText

		#region Event Handler Methods

		/// <summary>
		/// Debounces typing. Every change stops and restarts the 1500 ms timer, so typing "a" and
		/// "b" within that time produces one SearchChanged 1.5 s after the "b". Changes during
		/// initialization or in the designer are ignored.
		/// </summary>
		private void txtSearchText_TextChanged(object sender, EventArgs e)
		{
			if (this.Initializing || AFBaseUserControl.IsDesignMode(this))
			{
				return;
			}
			// While an IME composition is active or ticks are ignored, Searching and the image are
			// left alone, but the timer is still restarted below.
			if (!AFHelper.IsIMEActive() && !this.IgnoreTimerTick)
			{
				if (!this.Searching)
				{
					this.UpdateTheFindImage();
				}
				if (!string.IsNullOrEmpty(this.txtSearchText.Text))
				{
					this.Searching = true;
				}
			}
			this.HideTheToolTip();
			this.timer.Stop();
			// An empty text with ReportEmptyStringImmediately set is reported without the timer,
			// and the timer stays stopped.
			if (this.ReportEmptyStringImmediately && string.IsNullOrEmpty(this.txtSearchText.Text))
			{
				this.OnSearchChanged(EventArgs.Empty);
			}
			else
			{
				this.timer.Start();
			}
		}

		/// <summary>
		/// Does not just stop the timer: if a search is pending, the tick handler runs at once, so
		/// the pending text is reported now.
		/// </summary>
		internal void StopTimer()
		{
			if (this.timer.Enabled)
			{
				this.timer_Tick(this, EventArgs.Empty);
			}
		}
		#endregion Event Handler Methods

		#region Searching
		/// <summary>Gets or sets the flag indicating if the control is actually searching or not.</summary>
		[Category("AF"), Description("Indicates if the control is in search state."), Browsable(false), Bindable(false), DefaultValue(false)]
		public bool Searching
		{
			get
			{
				return this.mSearching;
			}
			set
			{
				// The find image update is scheduled only when the value actually changes.
				bool changed = !(this.mSearching == value);
				this.mSearching = value;
				if (changed)
				{
					this.UpdateTheFindImage();
				}
			}
		}
		#endregion Searching

		#region AddIncludeChildrenToMenu
		/// <summary>Gets or sets the flag indicating if the Include Children is displayed in the dropdown menu.</summary>
		[Category("AF"), Description("Indicates if the Include Children is to be displayed in the menu."), Browsable(true), Bindable(true), DefaultValue(false)]
		public bool AddIncludeChildrenToMenu
		{
			get
			{
				return this.mAddIncludeChildrenToMenu;
			}
			set
			{
				// The separator and the item are shown or hidden together; IncludeChildrenChecked
				// reads false while they are hidden.
				this.mAddIncludeChildrenToMenu = value;
				this.toolStripSeparatorIncludeChildren.Visible = value;
				this.toolStripMenuItemIncludeChildren.Visible = value;
			}
		}
		internal void SetIncludeChildrenText(string text)
		{
			// Null or empty text is ignored, so the designer text stays.
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			this.toolStripMenuItemIncludeChildren.Text = text;
		}
		#endregion AddIncludeChildrenToMenu

		#region AddSetMaximumQuerySizeToMenu
		/// <summary>Gets or sets the flag indicating if the Set Maximum Query Size is displayed in the dropdown menu.</summary>
		[Category("AF"), Description("Gets or sets the flag indicating if the Set Maximum Query Size is displayed in the dropdown menu."), Browsable(true), Bindable(true), DefaultValue(false)]
		public bool AddSetMaximumQuerySizeToMenu
		{
			get
			{
				return this.mAddSetMaximumQuerySizeToMenu;
			}
			set
			{
				this.mAddSetMaximumQuerySizeToMenu = value;
				this.toolStripSeparatorSetMaximumQuerySize.Visible = value;
				this.toolStripMenuItemSetMaximumQuerySize.Visible = value;
			}
		}
		#endregion AddSetMaximumQuerySizeToMenu

		#region IncludeChildrenChecked
		/// <summary>Used to control the check state of the Include Children menu item.</summary>
		[Category("AF"), Description("Used to control the check state of the Include Children menu item."), Browsable(true), Bindable(true), DefaultValue(false)]
		public bool IncludeChildrenChecked
		{
			get
			{
				// Reports false whenever the item is hidden, even if it is checked.
				return this.toolStripMenuItemIncludeChildren.Checked && this.AddIncludeChildrenToMenu;
			}
			set
			{
				// The check is set under IgnoreCheckChange, so setting it in code raises no
				// IncludeChildrenChangedEvent; the flag is cleared again even on failure.
				try
				{
					this.IgnoreCheckChange = true;
					this.toolStripMenuItemIncludeChildren.Checked = value;
				}
				catch (Exception)
				{
				}
				finally
				{
					this.IgnoreCheckChange = false;
				}
			}
		}
		#endregion IncludeChildrenChecked
		#region CenterTheTextBox

		/// <summary>
		/// Computes the top offset that centers a child of the given height inside MinimumHeight
		/// and moves the text box there. For MinimumHeight 20 and height 13: 20-13-1 = 6, halved to
		/// 3, so the text box goes to (2, 3). When the child is as tall as the control or taller,
		/// the result is 0 and the text box is not moved.
		/// </summary>
		protected int VerticalOffset(int controlHeight)
		{
			int offset = (this.MinimumHeight - controlHeight - 1);
			if (offset > 0)
			{
				offset /= 2;
				if (offset > (this.MinimumHeight - (controlHeight + offset)))
				{
					offset--;
				}
				if (offset < 0)
				{
					offset = 0;
				}
				this.txtSearchText.Location = new Point(kStartingTextSearchX, offset);
			}
			else
			{
				offset = 0;
			}
			return offset;
		}
		protected bool CenterTheTextBox
		{
			get
			{
				return this.mCenterTheTextBox;
			}
			set
			{
				// Setting true only schedules the work; HandlePostProcessEvent clears the flag and
				// calls CenterTextBox once, however many times the flag was set.
				this.mCenterTheTextBox = value;
				if (value)
				{
					this.SetPostProcessEvent();
				}
			}
		}

		/// <summary>Process a post process event</summary>
		protected override void HandlePostProcessEvent()
		{
			// Base processing runs first; the flag is cleared before laying out, so a size change
			// during layout can schedule a new pass.
			base.HandlePostProcessEvent();
			if (this.CenterTheTextBox)
			{
				this.CenterTheTextBox = false;
				this.CenterTextBox();
			}
		}
		/// <summary>
		/// Lays out the children. Button heights are at least MinimumHeight and one pixel more than
		/// the control. The text box is sized to the font and centered vertically. The visible
		/// buttons are then stacked from the right edge, and the text box takes the remaining
		/// width.
		/// </summary>
		protected void CenterTextBox()
		{
			int theight = Math.Max(this.MinimumHeight, this.Height);
			int yoffset = this.VerticalOffset(this.txtSearchText.Height);
			if (yoffset >= 0)
			{
				this.txtSearchText.Location = new Point(kStartingTextSearchX, yoffset);
			}
			
			this.afDropDownButton.Height = Math.Max(this.Height + 1, theight);
			this.afFindButton.Height = Math.Max(this.Height + 1, theight);
			this.afOpenCloseButton.Height = Math.Max(this.Height + 1, theight);

			//move the update button where it belongs because we may have changed the height of the button above
			int left = this.afDropDownButton.Location.X;
			// Each button is first moved to a scaled Y of -3. Visible buttons are placed again
			// below, so only hidden buttons keep this position.
			this.afDropDownButton.Location = new Point(left, AFOperations.ScaleInt(-3));
			left = this.afFindButton.Location.X;
			this.afFindButton.Location = new Point(left, AFOperations.ScaleInt(-3));
			left = this.afOpenCloseButton.Location.X;
			this.afOpenCloseButton.Location = new Point(left, AFOperations.ScaleInt(-3));

			//fonts can very in size and it would cause for text not to be visible
			if (null != this.Font)
			{
				// The text box is one pixel taller than the font and centered in the client area.
				// With a client height of 18 and a font height of 15 it becomes 16 tall with a top
				// of 1; Max keeps the top at 0 when the box is taller.
				this.txtSearchText.Height = this.Font.Height + 1;
				this.txtSearchText.Top = Math.Max(0, this.ClientSize.Height - this.txtSearchText.Height) / 2;
			}
			// Order sets placement from right to left: open/close is rightmost, then dropdown,
			// then find.
			List<Control> list = new List<Control>();
			if (this.afOpenCloseButton.Visible)
			{
				list.Add(this.afOpenCloseButton);
			}
			if (this.afDropDownButton.Visible)
			{
				list.Add(this.afDropDownButton);
			}
			if (this.afFindButton.Visible)
			{
				list.Add(this.afFindButton);
			}
			int _x = this.Width;
			if (_x < 0)
			{
				_x = 0;
			}
			// The local named Height holds the control width and then the width left after the
			// buttons.
			int Height = this.Width;
			if (null != list && list.Count > 0)
			{
				int totalWidth = 0;
				for (int iIndex = 0; iIndex < list.Count; ++iIndex)
				{
					Control b = list[iIndex];
					if (null != b)
					{
						// Each button sits just left of the one placed before it. For a width of
						// 150 with three 20-pixel buttons, they land at 130, 110 and 90, and the
						// text box gets 150-60-2 = 88.
						b.Location = new Point(_x - b.Width, -1);
						totalWidth += b.Width;
						_x -= b.Width;
					}
				}
				Height -= totalWidth;
			}
			this.txtSearchText.Width = Math.Max(0, Height - kStartingTextSearchX);
		}
		#endregion CenterTheTextBox

		#region Font

		protected Font SearchFont
		{
			get
			{
				// The italic search font is created on first use and is owned by this control;
				// Dispose releases it unless it is the control's own font (no italic style).
				if (null == this.mSearchFont && (null != this.Font))
				{
					this.mSearchFont = AFTextBoxCtrl.GetNewStyle(this.Font, FontStyle.Italic);
				}
				return this.mSearchFont;
			}
			set
			{
				this.mSearchFont = value;
			}
		}

		/// <summary>
		/// Keeps MinimumHeight in step with the font. A change from height 13 to 16 raises it by 3,
		/// for example 20 to 23, but never below MinimumSize.Height. Re-centering is scheduled, and
		/// exceptions are swallowed.
		/// </summary>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			try
			{
				if(null != this.Font)
				{
					int newFontHeight = this.Font.Height;
					if (newFontHeight != this.mPreviousFontHeight)
					{
						int heightDiff = newFontHeight - this.mPreviousFontHeight;
						this.mPreviousFontHeight = newFontHeight;
						this.MinimumHeight = this.MinimumHeight + heightDiff;
						this.MinimumHeight = Math.Max(this.MinimumHeight, this.MinimumSize.Height);
						this.CenterTheTextBox = true;
					}
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>Gets or sets the font.</summary>
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				// MinimumHeight is adjusted before the base setter runs. mPreviousFontHeight is
				// updated first, so OnFontChanged, raised by the base setter, sees no difference
				// and does not adjust a second time.
				int heightDiff = (null != value) ? value.Height - this.Font.Height : 0;
				this.MinimumHeight = this.MinimumHeight + heightDiff;
				if (null != value)
				{
					this.mPreviousFontHeight = value.Height;
				}
				base.Font = value;
				// The text box gets the same font; layout and repaint are scheduled only once a
				// window handle exists.
				this.txtSearchText.Font = value;
				if (this.IsHandleCreated)
				{
					this.CenterTheTextBox = true;
					this.InvalidateAll(); 
				}
				if (null != value)
				{
					// A fresh italic search font replaces the previous one; a null font leaves the
					// search font unchanged.
					this.SearchFont = AFTextBoxCtrl.GetNewStyle(this.Font, FontStyle.Italic);
				}
			}
		}
		#endregion Font
		#region SetTheTextFocus

		protected bool SetTextFocus
		{
			get
			{
				return this.mSetTextFocus;
			}
			set
			{
				// Setting true schedules a post-process pass, where the focus move happens only if
				// the control still contains focus.
				this.mSetTextFocus = value;
				if (value)
				{
					this.SetPostProcessEvent();
				}
			}
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Clicks on the control's own surface, outside the children, ask for focus to move to
			// the text.
			this.SetTextFocus = true;
		}

		void txtSearchText_Commit(object sender, CommitEventArgs e)
		{
			// Reports at once and cancels the pending timer, so the same text is not reported a
			// second time by the tick.
			this.timer.Stop();
			this.OnSearchChanged(EventArgs.Empty);
		}

		[UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Enter first raises EnterKeyPressed, and a subscriber can cancel further handling.
			// When focus is on a button rather than the text box and text is present, the search
			// is reported immediately and the key is consumed. Otherwise false is returned. Escape
			// clears a non-empty search; with empty text it falls through to the base.
			switch (keyData)
			{
				case Keys.Return:
					CancelEventArgs e = new CancelEventArgs();
					this.OnEnterKeyPressed(e);
					if (e.Cancel)
					{
						return false;
					}
					if (!this.txtSearchText.Focused && !String.IsNullOrEmpty(this.txtSearchText.Text))
					{
						//call immediately
						this.timer.Stop();
						OnSearchChanged(EventArgs.Empty);
						return true;
					}
					return false;
				case Keys.Escape:
					if (!String.IsNullOrEmpty(this.txtSearchText.Text))
					{
						//if the control has the focus and there is some text we clear it
						ResetSearch();
						return true;
					}
					break;
				default:
					return base.ProcessDialogKey(keyData);
			}
			return base.ProcessDialogKey(keyData);
		}

		protected int MinimumHeight
		{
			get
			{
				return this.mMinimumHeight;
			}
			set
			{
				this.mMinimumHeight = value;
			}
		}
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// The requested height is replaced by MinimumHeight, so designer or layout requests
			// for any other height, such as 40, become 20 by default. Width and position are kept,
			// and re-centering is scheduled.
			base.SetBoundsCore(x, y, width, this.MinimumHeight, specified);
			this.CenterTheTextBox = true;
		}
		/// <summary>Handles the LostFocus event of the txtSearchText control.</summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs">EventArgs</see> instance containing the event data.</param>
		private void txtSearchText_LostFocus(object sender, EventArgs e)
		{
			// Hides the tooltip and repaints when no search is active, so the label can show
			// again. HadFocus is cleared only when focus left the whole control, not when it moved
			// to one of the buttons.
			this.HideTheToolTip();
			if(!this.Searching && this.txtSearchText.Visible)
			{
				this.InvalidateAll();
			}
			if (!this.ContainsFocus)
			{
				this.HadFocus = false;
			}
		}
		protected bool IgnoreFocusLoss
		{
			get
			{
				return this.mIgnoreFocusLoss;
			}
			set
			{
				this.mIgnoreFocusLoss = value;
			}
		}
		internal void ForceTextFocus()
		{
			try
			{
				// Focuses the control and then the text box, with IgnoreFocusLoss raised
				// meanwhile. A repaint and the reset of the flag happen in finally.
				this.IgnoreFocusLoss = true; 
				this.Focus();
				this.txtSearchText.Focus();
			}
			catch (Exception)
			{
			}
			finally
			{
				this.InvalidateAll();
				this.IgnoreFocusLoss = false;
			}
		}
		internal void SetTheTextFocus()
		{
			// Acts only while the text box is hidden; when it is visible nothing is done.
			if (!this.txtSearchText.Visible)
			{
				try
				{
					this.IgnoreFocusLoss = true;
					this.txtSearchText.Focus();
				}
				catch (Exception)
				{
				}
				finally
				{
					this.InvalidateAll();
					this.IgnoreFocusLoss = false;
				}
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			// Focus given to the control itself is passed on through SetTheTextFocus.
			this.SetTheTextFocus();
		}
		#endregion

		#region Lost Focus Handling
		/// <summary>Indicates if the control had focus or not.</summary>
		protected bool HadFocus
		{
			get
			{
				return this.mHadFocus;
			}
			set
			{
				this.mHadFocus = value;
			}
		}
		protected void HandleLostFocus()
		{
			// Focus moving to a child keeps HadFocus; only a loss from the whole control clears it
			// and hides the tooltip.
			if (this.ContainsFocus)
			{
				return;
			}
			this.HadFocus = false;
			this.HideTheToolTip();
		}
		
		private void afDropDownButton_LostFocus(object sender, EventArgs e)
		{
			this.HandleLostFocus();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			// The tooltip is hidden before the base raises LostFocus.
			this.HideTheToolTip();
			base.OnLostFocus(e);
			this.HandleLostFocus();
		}
		#endregion Lost Focus Handling

		#region Show Tooltip
		internal bool DontDisplayToolTip
		{
			get
			{
				return this.mDontDisplayToolTip;
			}
			set
			{
				this.mDontDisplayToolTip = value;
			}
		}
		protected bool ShowTheToolTip
		{
			get
			{
				return this.mShowTheToolTip;
			}
			set
			{
				// A request to show is dropped while DontDisplayToolTip is set; hiding is always
				// applied. Only true schedules a post-process pass.
				if (value && this.DontDisplayToolTip)
				{
					return;
				}
				this.mShowTheToolTip = value;
				if (value)
				{
					this.SetPostProcessEvent();
				}
			}
		}
		protected bool ResetToolTip
		{
			get
			{
				return this.mResetToolTip;
			}
			set
			{
				// Setting true schedules a pass where the hover tooltip text of the text box is
				// cleared.
				this.mResetToolTip = value;
				if (value)
				{
					this.SetPostProcessEvent();
				}
			}
		}
		protected void ShowToolTip()
		{
			// Shows the settings summary just below the control for 3.5 seconds when it is not
			// empty. It also attaches the same text as the hover tooltip of the text box, and
			// AutoPopDelay is written back in finally.
			int autoPopDelay = this.toolTip.AutoPopDelay;
			try
			{
				string searchTip = this.GetSearchTip();
				Point pt = new Point(0, this.Height);
				if (!string.IsNullOrEmpty(searchTip))
				{
					this.toolTip.Show(searchTip, this, pt.X, pt.Y, 3500);
				}
				this.toolTip.SetToolTip(this.txtSearchText, searchTip);
			}
			catch (Exception)
			{
			}
			finally
			{
				this.toolTip.AutoPopDelay = autoPopDelay;
			}
		}

		/// <summary>
		/// Builds the tooltip text. A non-empty search label is returned as is when
		/// UseTextCueAsTooltip is set. Otherwise the menu is walked: items marked with
		/// MENU_NotVisible, the labels of hidden columns, are skipped, and Include Children counts
		/// only when shown.
		/// </summary>
		protected string GetSearchTip()
		{
			if(this.UseTextCueAsTooltip)
			{
                if(!string.IsNullOrEmpty(this.SearchLabel))
			    {
				    return this.SearchLabel;
			    }
			}
			string SelectionList = string.Empty;
			string Delimiter = NonTranslatable.LABEL_SemicolonSeparator;
			bool isAllItems = true;
			string checkedColumns = string.Empty;
			for (int iIndex = 0; iIndex < this.contextMenuStripSearchChoices.Items.Count; ++iIndex)
			{
				ToolStripMenuItem item = this.contextMenuStripSearchChoices.Items[iIndex] as ToolStripMenuItem;
				if (null != item)
				{
					if (item.Text.Contains(Resources.MENU_NotVisible))
					{
						continue;
					}
					if (this.AddIncludeChildrenToMenu || item != this.toolStripMenuItemIncludeChildren)
					{
						// Every checked item goes into SelectionList, and checked items without a
						// SearchColumn tag also go into checkedColumns. Any unchecked column item
						// means not all columns are in use.
						bool bIsSearchColumnItem = item.Tag is SearchColumn;
						if (item.Checked)
						{
							string strippedItemText = DrawingHelper.StripAmpersand(item.Text);
							if (!bIsSearchColumnItem)
							{
								if (!string.IsNullOrEmpty(checkedColumns))
								{
									checkedColumns = string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}", checkedColumns, Delimiter, strippedItemText);
								}
								else
								{
									checkedColumns = strippedItemText;
								}
							}
							if (!string.IsNullOrEmpty(SelectionList))
							{
								SelectionList = string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}", SelectionList, Delimiter, strippedItemText);
							}
							else
							{
								SelectionList = strippedItemText;
							}
						}
						else if (bIsSearchColumnItem)
						{
							isAllItems = false;
						}
					}
				}
			}
			string toolTip = string.Empty;
			// With Starts With and column Name checked but column Tag unchecked, TT_SearchSettings
			// gets SelectionList: Starts With text, LABEL_SemicolonSeparator, Name. With every
			// column checked, TT_AllItemsSet gets only the non-column items.
			if (!isAllItems)
			{
				toolTip = string.Format(CultureInfo.CurrentCulture, Resources.TT_SearchSettings, SelectionList);
			}
			else
			{
				toolTip = string.Format(CultureInfo.CurrentCulture, Resources.TT_AllItemsSet, checkedColumns);
			}
			return toolTip;
		}
		#endregion Show Tooltip

		#region ExecutePostProcessEvent
		/// <summary>Executes post processing.</summary>
		protected override void ExecutePostProcessEvent()
		{
			// Runs the deferred requests in a fixed order: focus, tooltip show, tooltip reset,
			// then find image. Each flag is cleared before it is acted on. An exception skips the
			// steps after it.
			base.ExecutePostProcessEvent();
			try
			{
				if (this.SetTextFocus)
				{
					this.SetTextFocus = false;
					if (this.ContainsFocus)
					{
						this.SetTheTextFocus();
					}
				}
				if (this.ShowTheToolTip)
				{
					this.ShowTheToolTip = false;
					this.ShowToolTip();
					// Set through the field, not the property, so no new pass is scheduled; the
					// reset step just below runs in this same pass and clears the hover text while
					// the shown popup stays.
					this.mResetToolTip = true;
				}
				if (this.ResetToolTip)
				{
					this.ResetToolTip = false;
					this.toolTip.SetToolTip(this.txtSearchText, string.Empty);
				}
				if (this.UpdateFindImage)
				{
					this.UpdateFindImage = false;
					// false performs the image update now, rather than scheduling yet another
					// pass.
					this.UpdateTheFindImage(false);
				}
			}
			catch (Exception)
			{
			}
		}

		#endregion ExecutePostProcessEvent
		#region SizeChanged
		/// <summary>Raises the <see cref="E:SizeChanged"></see> event.</summary>
		/// <param name="e">An <see cref="T:System.EventArgs"></see> object that contains the event data.</param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Layout and repaint happen only for a visible control with a window handle.
			if (this.IsHandleCreated && this.Visible)
			{
				if (null != this.RichTextBox)
				{
					this.CenterTheTextBox = true;
				}
				this.InvalidateAll();
			}
		}
		#endregion SizeChanged

		#region ShowErrorBorder
		/// <summary>Raises the OnParentChanged event.</summary>
		/// <param name="e">Empty.</param>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			// Border style is captured each time the parent changes, as the value ShowErrorBorder
			// returns to.
			this.mOriginalBorderStyle = this.BorderStyle;
		}

		internal bool ShowErrorBorder
		{
			get
			{
				return this.mShowErrorBorder;
			}
			set
			{
				// The normal border is removed while the red border is on, so OnPaint's rectangle
				// takes its place; switching off restores the captured style.
				this.mShowErrorBorder = value;
				if (value)
				{
					this.BorderStyle = BorderStyle.None;
				}
				else
				{
					this.BorderStyle = this.mOriginalBorderStyle;
				}
				this.InvalidateAll();
			}
		}
		#endregion ShowErrorBorder

		#region Paint
		/// <summary>Draws the <see cref="P:ISearchControl"></see> onto the provided graphics.</summary>
		/// <param name="e">The context to perform the drawing operation on.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// The background is filled with the window color. When the text box is hidden, the
			// search label is drawn in gray, in the italic search font if available, or
			// Resources.LABEL_Search when there is no label. The width allowed for it is the
			// client width minus 20 and minus the dropdown width: 150 minus 20 minus 20 gives 110.
			base.OnPaint(e);
			e.Graphics.FillRectangle(SystemBrushes.Window, this.ClientRectangle);
			int textLimitWidth = this.ClientRectangle.Width - 20;
			if (this.afDropDownButton.Visible)
			{
				textLimitWidth -= this.afDropDownButton.Width;
			}
			if (!this.txtSearchText.Visible)
			{
				Rectangle layoutRectangle = new Rectangle(kStartingTextSearchX, 0, textLimitWidth, this.ClientRectangle.Height);
				TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
				Font font = (null != this.SearchFont) ? this.SearchFont : this.Font;
				string strSearch = ((null == this.SearchLabel) ? Resources.LABEL_Search : this.SearchLabel);
				TextRenderer.DrawText(e.Graphics, strSearch, font, layoutRectangle, SystemColors.GrayText, flags);
			}
			if (this.ShowErrorBorder)
			{
				this.DrawErrorBorder(e.Graphics);
			}
		}

		/// <summary>
		/// Draws a one-pixel red rectangle on the control's outer edge. Width-1 and Height-1 keep
		/// the right and bottom lines inside, since DrawRectangle includes both end pixels. The pen
		/// is disposed in finally.
		/// </summary>
		private void DrawErrorBorder(Graphics g)
		{
			if (null == g)
			{
				return;
			}
			if (this.ShowErrorBorder)
			{
				Pen errorPen = null;
				try
				{
					errorPen = new Pen(Color.Red);
					g.DrawRectangle(errorPen, new Rectangle(0, 0, this.Width - 1, this.Height - 1));
				}
				catch (Exception)
				{
				}
				finally
				{
					if (null != errorPen)
					{
						errorPen.Dispose();
						errorPen = null;
					}
				}
			}
		}
		#endregion Paint

		#region UseTextCueAsTooltip

		internal bool UseTextCueAsTooltip
		{
			get
			{
				return this.mUseTextCueAsTooltip;
			}
			set
			{
				this.mUseTextCueAsTooltip = value;
			}
		}

		/// <summary>
		/// Gets the preferred size for the search label.
		/// </summary>
		internal Size GetTextCuePreferredSize(bool adjustToTextCueAlways)
		{
			// Measures the search label in the text box font. Unless adjustToTextCueAlways is
			// true, the result grows to at least the last stored size and is stored, so it never
			// shrinks between such calls: a label of 90x15 against a stored 146x8 gives 146x15.
			// With true, the raw measurement is returned and nothing is stored. With no label, the
			// stored size is returned.
			if (!string.IsNullOrEmpty(this.SearchLabel))
			{
				Size searchLabelSize = TextRenderer.MeasureText(this.SearchLabel, this.txtSearchText.Font);
				if(!adjustToTextCueAlways)
				{
					if(searchLabelSize.Width < this.mLastTextCuePreferredSize.Width)
					{
						searchLabelSize.Width = this.mLastTextCuePreferredSize.Width;
					}
					if (searchLabelSize.Height < this.mLastTextCuePreferredSize.Height)
					{
						searchLabelSize.Height = this.mLastTextCuePreferredSize.Height;
					}
					this.mLastTextCuePreferredSize = searchLabelSize;
				}
				return searchLabelSize;
			}
			return this.mLastTextCuePreferredSize;
		}

		internal void FocusAndShowTooltip()
		{
			try
			{
				// Initializing is raised while focus moves and the label tooltip is forced, and it
				// is reset in finally even on failure.
				this.Initializing = true;
				this.Focus();
				this.ShowSearchLabelTooltip(true);
			}
			finally
			{
				this.Initializing = false;
			}
		}

		private void ShowSearchLabelTooltip(bool force)
		{
			try
			{
				if (!string.IsNullOrEmpty(this.SearchLabel))
				{
					// Without force the label tooltip is shown only when the box has text; errors
					// are swallowed.
					if (force || !string.IsNullOrEmpty(this.Text))
					{
						Point pt = new Point(0, this.Height);
						this.toolTip.Show(this.SearchLabel, this, pt.X, pt.Y, 3500);
					}
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion UseTextCueAsTooltip

		#region AFTextSearchOption
		/// <summary>Gets or sets the AF UI text search option type.</summary>
		[Description("Gets or sets the AF UI text search option type."), Browsable(true), Bindable(true), DefaultValue(AFUITextSearchOption.StartsWith)]
		public AFUITextSearchOption AFUITextSearchOption
		{
			get
			{
				// Reads the checked match item from the menu on every get, so the field is only a
				// cache of the last read.
				this.mAFTextSearchOption = this.GetTextSearchOption();
				return this.mAFTextSearchOption;
			}
			set
			{
				this.mAFTextSearchOption = value;
				// Checks exactly the menu item whose tag equals the value. Boxed enum values
				// compare by value, so a value with no item leaves all four unchecked.
				this.SetTextSearchOption(this.mAFTextSearchOption);
			}
		}
		#endregion AFTextSearchOption

		#region CheckChange

		protected bool IgnoreCheckChange
		{
			get
			{
				return this.mIgnoreCheckChange;
			}
			set
			{
				this.mIgnoreCheckChange = value;
			}
		}
		#endregion CheckChange

		#region SearchColumns, IncludeChildren

		/// <summary>
		/// Removes every search column item and hides the column separator. Indexes are collected
		/// from the last to the first and removed in that order, so each removal leaves the
		/// remaining indexes valid. The check handler is detached before removal.
		/// </summary>
		protected void ClearSearchColumns()
		{
			ArrayList toBeRemoved = new ArrayList();
			for (int iIndex = this.contextMenuStripSearchChoices.Items.Count - 1; iIndex >= 0; --iIndex)
			{
				ToolStripMenuItem item = this.contextMenuStripSearchChoices.Items[iIndex] as ToolStripMenuItem;
				if (null != item && item.Tag is SearchColumn)
				{
					item.CheckedChanged -= this.SearchColumnItem_CheckedChanged;
					toBeRemoved.Add(iIndex);
				}
			}
			for (int iIndex = 0; iIndex < toBeRemoved.Count; ++iIndex)
			{
				int iLocation = (int)toBeRemoved[iIndex];
				if (iLocation >= 0)
				{
					this.contextMenuStripSearchChoices.Items.RemoveAt(iLocation);
				}
			}
			this.toolStripSeparatorChoices.Visible = false;
		}

		/// <summary>Adds an array of search columns.</summary>
        public void AddSearchColumns(SearchColumnList searchColumns)
		{
			// The previous columns are always removed first, so null or an empty list leaves the
			// menu with no columns.
			this.ClearSearchColumns();
            if (null == searchColumns || searchColumns.Count <= 0)
			{
				return;
			}
			bool validItem = false;
            foreach(SearchColumn columnInfo in searchColumns)
            {
				// Columns without a name are skipped. A hidden column gets an item that is not
				// visible and whose text carries MENU_NotVisible, which GetSearchTip uses to skip
				// it.
				if (!string.IsNullOrEmpty(columnInfo.Name))
				{
					validItem = true;
					string name = columnInfo.Name;
					bool visible = columnInfo.Visible;
					if (!visible)
					{
						name = string.Format(CultureInfo.CurrentCulture, NonTranslatable.FMT_ColumnVisible, name, Resources.MENU_NotVisible);
					}
					// Ampersands are doubled through AddTheAmpersand, and GetSearchTip strips them
					// again before showing names.
					name = AFGridViewBase.AddTheAmpersand(name);
					ToolStripMenuItem item = new ToolStripMenuItem(name);
					item.Visible = visible;
					item.CheckOnClick = true;
					// The check state is set before the handler is attached, so adding columns
					// raises no SearchColumnChangedEvent.
					item.Checked = columnInfo.Checked;
					// The column object itself is the tag; GetCheckedSearchColumns later writes
					// the current check state back into it.
					item.Tag = columnInfo;
					this.contextMenuStripSearchChoices.Items.Add(item);
					item.CheckedChanged += this.SearchColumnItem_CheckedChanged;
				}
            }
			if (validItem)
			{
				// The separator appears only when at least one named column was added.
				this.toolStripSeparatorChoices.Visible = true;
			}
		}

		/// <summary>Gets the payload for the search column status.</summary>
		/// <returns>An collection of <see cref="T:SearchColumn"></see>s.</returns>
		public SearchColumnList GetCheckedSearchColumns()
		{
			return this.GetCheckedSearchColumns(false);
		}

		/// <summary>
		/// Returns every column item, checked or not, with each SearchColumn's Checked updated from
		/// the menu; these are the same objects passed to AddSearchColumns. The default order is
		/// reversed, with the last menu item first, and preserveListOrder gives menu order.
		/// </summary>
		internal SearchColumnList GetCheckedSearchColumns(bool preserveListOrder)
		{
			SearchColumnList searchColumns = new SearchColumnList();
			if (!preserveListOrder)
			{
				for (int iIndex = this.contextMenuStripSearchChoices.Items.Count - 1; iIndex >= 0; --iIndex)
				{
					ToolStripMenuItem item = this.contextMenuStripSearchChoices.Items[iIndex] as ToolStripMenuItem;
					if (null != item && item.Tag is SearchColumn)
					{
						SearchColumn info = (item.Tag as SearchColumn);
						info.Checked = item.Checked;
						searchColumns.Add((SearchColumn)item.Tag);
					}
				}
			}
			else
			{
				for (int iIndex = 0; iIndex < this.contextMenuStripSearchChoices.Items.Count; ++iIndex)
				{
					ToolStripMenuItem item = this.contextMenuStripSearchChoices.Items[iIndex] as ToolStripMenuItem;
					if (null != item && item.Tag is SearchColumn)
					{
						SearchColumn info = (item.Tag as SearchColumn);
						info.Checked = item.Checked;
						searchColumns.Add((SearchColumn)item.Tag);
					}
				}
			}
			return searchColumns;
		}
        #endregion SearchColumns, IncludeChildren

        #region IgnoreAtLeastOneVisibleColumnCheck
        /// <summary>
        /// Ignore the check if at least one visible column is selected.
        /// </summary>
        internal bool IgnoreAtLeastOneVisibleColumnCheck
        {
            get
            {
                return this.mIgnoreAtLeastOneVisibleColumnCheck;
            }
            set
            {
                this.mIgnoreAtLeastOneVisibleColumnCheck = value;
            }
        }
        #endregion IgnoreAtLeastOneVisibleColumnCheck

		#region Search Option helper methods


		/// <summary>
		/// True when a visible column is checked, or always when IgnoreAtLeastOneVisibleColumnCheck
		/// is set. With no column items at all it returns false.
		/// </summary>
		protected bool AtLeaseOneVisibleColumnChecked()
		{
			if (this.IgnoreAtLeastOneVisibleColumnCheck)
			{
				return true;
			}
			bool found = false;
			for (int iIndex = this.contextMenuStripSearchChoices.Items.Count - 1; iIndex >= 0; --iIndex)
			{
				ToolStripMenuItem item = this.contextMenuStripSearchChoices.Items[iIndex] as ToolStripMenuItem;
				if (null != item && item.Tag is SearchColumn && (item.Tag as SearchColumn).Visible && item.Checked)
				{
					return true;
				}
			}
			return found;
		}

		protected void ResetTheToolTip()
		{
			// Clears the hover text now and schedules the settings tooltip, so it reappears with
			// the changed settings.
			this.toolTip.SetToolTip(this.txtSearchText, string.Empty);
			this.ShowTheToolTip = true;
		}

		private void SetMaximumQuerySize_Click(object sender, System.EventArgs e)
		{
			AFOperations.SetMaximumQuerySize(this);
		}
		#endregion Search Option helper methods

		#region search option event handler
		/// <summary>Gets or sets the search column whose check state has changed.</summary>
		internal SearchColumn ChangedSearchColumn
		{
			get
			{
				return this.mChangedSearchColumn;
			}
			set
			{
				this.mChangedSearchColumn = value;
			}
		}

		/// <summary>
		/// Runs for each column check change not caused in code. Unchecking the last checked
		/// visible column shows ERR_AtLeastOneVisibleColumnMustBeChecked and checks the item again
		/// under IgnoreCheckChange, so this handler returns at once for the re-check and no event
		/// is raised. Every other change raises SearchColumnChangedEvent.
		/// </summary>
		private void SearchColumnItem_CheckedChanged(object sender, EventArgs e)
		{
			if (this.IgnoreCheckChange)
			{
				return;
			}
			ToolStripMenuItem item = sender as ToolStripMenuItem;
			this.ChangedSearchColumn = (null != item) ? item.Tag as SearchColumn : null;
			this.ResetTheToolTip();

			bool fireEvent = true;
			if (null != item && !item.Checked && !this.AtLeaseOneVisibleColumnChecked())
			{
				try
				{
					fireEvent = false;
					this.IgnoreCheckChange = true;
					this.DisplayErrorMessage(this, null, Resources.ERR_AtLeastOneVisibleColumnMustBeChecked);
					item.Checked = true;
				}
				catch (Exception)
				{
				}
				finally
				{
					this.IgnoreCheckChange = false;
				}
			}
			if (fireEvent)
			{
				this.OnSearchColumnChangedEvent(EventArgs.Empty);
			}
		}
		/// <summary>
		/// Returns the checked match option; when several are checked, the last in menu order wins,
		/// and with none checked the result is the enum's default value.
		/// </summary>
		protected AFUITextSearchOption GetTextSearchOption()
		{
			AFUITextSearchOption option = default(AFUITextSearchOption);
			for (int iIndex = 0; iIndex < this.contextMenuStripSearchChoices.Items.Count; ++iIndex)
			{
				ToolStripMenuItem item = this.contextMenuStripSearchChoices.Items[iIndex] as ToolStripMenuItem;
				if (null != item && item.Checked && (item.Tag is AFUITextSearchOption))
				{
					option = (AFUITextSearchOption)(item.Tag);
				}
			}
			return option;
		}
		/// <summary>
		/// Writes the check states under IgnoreCheckChange, so the match option handlers return
		/// without raising AFTextSearchOptionChanged.
		/// </summary>
		protected void SetTextSearchOption(AFUITextSearchOption searchOption)
		{
			try
			{
				this.IgnoreCheckChange = true;
				for (int iIndex = 0; iIndex < this.contextMenuStripSearchChoices.Items.Count; ++iIndex)
				{
					ToolStripMenuItem item = this.contextMenuStripSearchChoices.Items[iIndex] as ToolStripMenuItem;
					if (null != item && (item.Tag is AFUITextSearchOption))
					{
						item.Checked = object.Equals(item.Tag, searchOption);
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				this.IgnoreCheckChange = false;
			}
		}
		#endregion search option event handler

		#region Search Options - IncludeChildrenChanged

		/// <summary>
		/// Unchecks every match option except ignore under IgnoreCheckChange. Its finally sets the
		/// flag back to false even when a caller had it set.
		/// </summary>
		protected void ClearOptionChecks(ToolStripMenuItem ignore)
		{
			try
			{
				this.IgnoreCheckChange = true;
				for (int iIndex = 0; iIndex < this.contextMenuStripSearchChoices.Items.Count; ++iIndex)
				{
					ToolStripMenuItem item = this.contextMenuStripSearchChoices.Items[iIndex] as ToolStripMenuItem;
					if (null != item && item != ignore && (item.Tag is AFUITextSearchOption))
					{
						item.Checked = false;
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				this.IgnoreCheckChange = false;
			}
		}

		private void toolStripMenuItemIncludeChildren_CheckedChanged(object sender, System.EventArgs e)
		{
			// Changes made through IncludeChildrenChecked are skipped; user clicks refresh the
			// tooltip and raise the event.
			if (this.IgnoreCheckChange)
			{
				return;
			}
			this.ResetTheToolTip();
			this.OnIncludeChildrenChangedEvent(EventArgs.Empty);
		}

		#endregion Search Options - IncludeChildrenChanged

		#region Search Options - SearchOptionChanged

		/// <summary>
		/// Makes the four match options behave like radio items. Clicking the checked item unchecks
		/// it through CheckOnClick, so it is checked again; all others are cleared and
		/// AFTextSearchOptionChanged is raised. Clicking Contains while Starts With is checked
		/// unchecks Starts With and raises one event; clicking the already checked Starts With also
		/// raises one.
		/// </summary>
		protected void VerifyOptionChecks(ToolStripMenuItem item)
		{
			if (null == item)
			{
				return;
			}
			if (this.IgnoreCheckChange)
			{
				return;
			}
			try
			{
				this.ResetTheToolTip();
				// Set before changing checks, so the re-check and the unchecks made by
				// ClearOptionChecks return early here. ClearOptionChecks resets the flag in its
				// finally, so the event below runs with the flag already false.
				this.IgnoreCheckChange = true;
				if (null != item && !item.Checked)
				{
					item.Checked = true;
				}
				this.ClearOptionChecks(item);
				this.OnAFTextSearchOptionChanged(EventArgs.Empty);
			}
			catch (Exception)
			{
			}
			finally
			{
				this.IgnoreCheckChange = false;
			}
		}

		#endregion Search Options - SearchOptionChanged

		#region Search options - Check Changes

		private void toolStripMenuItemContains_CheckedChanged(object sender, EventArgs e)
		{
			this.VerifyOptionChecks(sender as ToolStripMenuItem);
		}

		private void toolStripMenuItemEndsWith_CheckedChanged(object sender, EventArgs e)
		{
			this.VerifyOptionChecks(sender as ToolStripMenuItem);
		}

		private void toolStripMenuItemStartsWith_CheckedChanged(object sender, EventArgs e)
		{
			this.VerifyOptionChecks(sender as ToolStripMenuItem);
		}

		private void toolStripMenuItemExactMatch_CheckedChanged(object sender, EventArgs e)
		{
			this.VerifyOptionChecks(sender as ToolStripMenuItem);
		}
		#endregion Search options - Check Changes
		
		#region recent search drop down methods

        /// <summary>
        /// Runs a recent search. The item text becomes the search text inside the initializing
        /// bracket, the text is selected, and SearchChanged is raised at once, which also moves the
        /// entry to the front of the list. Empty items do nothing, and exceptions are swallowed.
        /// </summary>
        private void DropDown_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			try
			{
				this.SaveInitializingState(true);
				string searchString = e.ClickedItem.Text;
				if (!string.IsNullOrEmpty(searchString))
				{
					this.HideTheToolTip();
                    this.Searching = true;
                    txtSearchText.Focus();
                    this.txtSearchText.Text = searchString;
                    this.txtSearchText.SelectAll();
					this.UpdateTheFindImage();
                    
                    this.OnSearchChanged(EventArgs.Empty);
                }
			}
			catch (Exception)
			{
			}
			finally
			{
				this.RestoreInitializingState();
			}
		}


		#endregion recent search drop down methods
		#region UpdateImage

		protected bool UpdateFindImage
		{
			get
			{
				return this.mUpdateFindImage;
			}
			set
			{
				// Setting true schedules a post-process pass; ExecutePostProcessEvent clears the
				// flag and performs the update.
				this.mUpdateFindImage = value;
				if (value)
				{
					this.SetPostProcessEvent();
				}
			}
		}

		protected void UpdateTheFindImage()
		{
			this.UpdateTheFindImage(true);
		}

        protected void UpdateTheFindImage(bool delay)
        {
            // With delay the update is only scheduled, so several calls in a row lead to one
            // update.
            if (delay)
            {
                UpdateFindImage = true;
            }
            else
            {
                // Nothing changes while the find button is hidden. Empty text shows the find image
                // with TT_Search, any text shows the undo image with TT_SearchClear. A missing
                // image leaves the current one.
                if (afFindButton.Visible)
                {
                    bool fImageCleared = string.IsNullOrEmpty(txtSearchText.Text);

                    Image image = fImageCleared ? mImageList.Images[kFindImageIndex] : mImageList.Images[kUndoImageIndex];
                    if (null != image)
                    {
                        afFindButton.Image = image;
                    }
                    toolTip.SetToolTip(afFindButton, fImageCleared ? Resources.TT_Search : Resources.TT_SearchClear);
                }
            }
        }
		#endregion UpdateImage
        #region Private Methods

		private void RebuildRecentSearchesDropDown()
		{
			// Rebuilds the submenu from the stored list and saves the list, even when it is empty
			// or null.
			this.toolStripMenuItemRecentSearches.DropDown.Items.Clear();
			if (null != this.RecentSearches && this.RecentSearches.Count > 0)
			{
				// AddRecentSearch compares case-sensitively, so "Abc" and "abc" can both be
				// stored. Here entries differing only in case are collapsed with an
				// invariant-culture case-insensitive set, and at most 20 are kept.
				this.RecentSearches = new HashSet<string>(this.RecentSearches, StringComparer.InvariantCultureIgnoreCase).Take(kiMaxEntries).ToList();
				foreach (string search in this.RecentSearches)
				{
					if (!string.IsNullOrEmpty(search))
					{
						ToolStripItem item = this.toolStripMenuItemRecentSearches.DropDown.Items.Add(search);
						if (null != item)
						{
							item.DisplayStyle = ToolStripItemDisplayStyle.Text;
							item.TextImageRelation = TextImageRelation.Overlay;
							item.BackColor = SystemColors.Control;
						} 
					}
				}
			}
            UserSettings.SaveEntries(this.mRecentSearchRegistryLocation, this.mRecentSearches, true);
        }
        #endregion Private Methods
        #region Timer Event Handler

        /// <summary>
        /// One-shot: the timer stops on the first tick. Searching is set even during an IME
        /// composition, but the search is reported only when no composition is active and ticks are
        /// not ignored.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
		{
			this.timer.Stop();
			this.HideTheToolTip();
			this.Searching = true;
			// Do not report the search while an IME composition is active.
            if (!AFHelper.IsIMEActive() && !this.IgnoreTimerTick)
			{
				this.OnSearchChanged(EventArgs.Empty);
			}
		}
        /// <summary>
        /// The find button always resets, raising SearchCleared only if a search was active, and
        /// returns focus to the text box.
        /// </summary>
        private void afFindButton_ButtonClicked(object sender, EventArgs e)
        {
            this.ResetSearch();
            this.txtSearchText.Focus();
        }
		#endregion Timer Event Handler

		#region Initialize ComponentDesigner generated code.
		/// <summary>
		/// The order of AddRange fixes the menu layout: recent searches, match options, maximum
		/// query size, include children, then the column separator, after which AddSearchColumns
		/// appends column items. Starts With and Include Children start checked, and the 1500 ms
		/// interval is the typing delay before SearchChanged.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFSimpleSearchInputCtrl));
            this.txtSearchText = new AFAutoCompleteRichTextBoxCtrl();
            this.contextMenuStripSearchChoices = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemRecentSearches = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorSearchOptions = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemContains = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemExactMatch = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemStartsWith = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemEndsWith = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorSetMaximumQuerySize = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemSetMaximumQuerySize = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorIncludeChildren = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemIncludeChildren = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorChoices = new System.Windows.Forms.ToolStripSeparator();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.afFindButton = new OSIsoft.AF.UI.AFDropDownButtonCtrl();
            this.afDropDownButton = new OSIsoft.AF.UI.AFDropDownButtonCtrl();
            this.afOpenCloseButton = new OSIsoft.AF.UI.AFDropDownButtonCtrl();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStripSearchChoices.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtSearchText
            // 
            resources.ApplyResources(this.txtSearchText, "txtSearchText");
            this.txtSearchText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSearchText.HideSelection = false;
            this.txtSearchText.Name = "txtSearchText";
            // 
            // contextMenuStripSearchChoices
            // 
            this.contextMenuStripSearchChoices.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemRecentSearches,
            this.toolStripSeparatorSearchOptions,
            this.toolStripMenuItemContains,
            this.toolStripMenuItemExactMatch,
            this.toolStripMenuItemStartsWith,
            this.toolStripMenuItemEndsWith,
            this.toolStripSeparatorSetMaximumQuerySize,
            this.toolStripMenuItemSetMaximumQuerySize,
            this.toolStripSeparatorIncludeChildren,
            this.toolStripMenuItemIncludeChildren,
            this.toolStripSeparatorChoices});
            this.contextMenuStripSearchChoices.Name = "contextMenuStripSearchChoices";
            resources.ApplyResources(this.contextMenuStripSearchChoices, "contextMenuStripSearchChoices");
            // 
            // toolStripMenuItemRecentSearches
            // 
            this.toolStripMenuItemRecentSearches.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripMenuItemRecentSearches.Name = "toolStripMenuItemRecentSearches";
            resources.ApplyResources(this.toolStripMenuItemRecentSearches, "toolStripMenuItemRecentSearches");
            // 
            // toolStripSeparatorSearchOptions
            // 
            this.toolStripSeparatorSearchOptions.Name = "toolStripSeparatorSearchOptions";
            resources.ApplyResources(this.toolStripSeparatorSearchOptions, "toolStripSeparatorSearchOptions");
            // 
            // toolStripMenuItemContains
            // 
            this.toolStripMenuItemContains.CheckOnClick = true;
            this.toolStripMenuItemContains.Name = "toolStripMenuItemContains";
            resources.ApplyResources(this.toolStripMenuItemContains, "toolStripMenuItemContains");
            this.toolStripMenuItemContains.CheckedChanged += new System.EventHandler(this.toolStripMenuItemContains_CheckedChanged);
            // 
            // toolStripMenuItemExactMatch
            // 
            this.toolStripMenuItemExactMatch.CheckOnClick = true;
            this.toolStripMenuItemExactMatch.Name = "toolStripMenuItemExactMatch";
            resources.ApplyResources(this.toolStripMenuItemExactMatch, "toolStripMenuItemExactMatch");
            this.toolStripMenuItemExactMatch.CheckedChanged += new System.EventHandler(this.toolStripMenuItemExactMatch_CheckedChanged);
            // 
            // toolStripMenuItemStartsWith
            // 
            this.toolStripMenuItemStartsWith.Checked = true;
            this.toolStripMenuItemStartsWith.CheckOnClick = true;
            this.toolStripMenuItemStartsWith.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItemStartsWith.Name = "toolStripMenuItemStartsWith";
            resources.ApplyResources(this.toolStripMenuItemStartsWith, "toolStripMenuItemStartsWith");
            this.toolStripMenuItemStartsWith.CheckedChanged += new System.EventHandler(this.toolStripMenuItemStartsWith_CheckedChanged);
            // 
            // toolStripMenuItemEndsWith
            // 
            this.toolStripMenuItemEndsWith.CheckOnClick = true;
            this.toolStripMenuItemEndsWith.Name = "toolStripMenuItemEndsWith";
            resources.ApplyResources(this.toolStripMenuItemEndsWith, "toolStripMenuItemEndsWith");
            this.toolStripMenuItemEndsWith.CheckedChanged += new System.EventHandler(this.toolStripMenuItemEndsWith_CheckedChanged);
            // 
            // toolStripSeparatorSetMaximumQuerySize
            // 
            this.toolStripSeparatorSetMaximumQuerySize.Name = "toolStripSeparatorSetMaximumQuerySize";
            resources.ApplyResources(this.toolStripSeparatorSetMaximumQuerySize, "toolStripSeparatorSetMaximumQuerySize");
            // 
            // toolStripMenuItemSetMaximumQuerySize
            // 
            this.toolStripMenuItemSetMaximumQuerySize.Name = "toolStripMenuItemSetMaximumQuerySize";
            resources.ApplyResources(this.toolStripMenuItemSetMaximumQuerySize, "toolStripMenuItemSetMaximumQuerySize");
            this.toolStripMenuItemSetMaximumQuerySize.Click += new System.EventHandler(this.SetMaximumQuerySize_Click);
            // 
            // toolStripSeparatorIncludeChildren
            // 
            this.toolStripSeparatorIncludeChildren.Name = "toolStripSeparatorIncludeChildren";
            resources.ApplyResources(this.toolStripSeparatorIncludeChildren, "toolStripSeparatorIncludeChildren");
            // 
            // toolStripMenuItemIncludeChildren
            // 
            this.toolStripMenuItemIncludeChildren.Checked = true;
            this.toolStripMenuItemIncludeChildren.CheckOnClick = true;
            this.toolStripMenuItemIncludeChildren.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItemIncludeChildren.Name = "toolStripMenuItemIncludeChildren";
            resources.ApplyResources(this.toolStripMenuItemIncludeChildren, "toolStripMenuItemIncludeChildren");
            this.toolStripMenuItemIncludeChildren.CheckedChanged += new System.EventHandler(this.toolStripMenuItemIncludeChildren_CheckedChanged);
            // 
            // toolStripSeparatorChoices
            // 
            this.toolStripSeparatorChoices.Name = "toolStripSeparatorChoices";
            resources.ApplyResources(this.toolStripSeparatorChoices, "toolStripSeparatorChoices");
            // 
            // afFindButton
            // 
            resources.ApplyResources(this.afFindButton, "afFindButton");
            this.afFindButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.afFindButton.BackColor = System.Drawing.Color.Transparent;
            this.afFindButton.Image = global::OSIsoft.AF.UI.Properties.Resources.Find;
            this.afFindButton.Name = "afFindButton";
            this.toolTip.SetToolTip(this.afFindButton, resources.GetString("afFindButton.ToolTip"));
            this.afFindButton.TransparentColor = System.Drawing.Color.Magenta;
            this.afFindButton.ButtonClicked += new OSIsoft.AF.UI.AFDropDownButtonCtrl.ButtonClickedEventHandler(this.afFindButton_ButtonClicked);
            // 
            // afDropDownButton
            // 
            resources.ApplyResources(this.afDropDownButton, "afDropDownButton");
            this.afDropDownButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.afDropDownButton.BackColor = System.Drawing.Color.Transparent;
            this.afDropDownButton.DropDownContextMenuStrip = this.contextMenuStripSearchChoices;
            this.afDropDownButton.Name = "afDropDownButton";
            this.toolTip.SetToolTip(this.afDropDownButton, resources.GetString("afDropDownButton.ToolTip"));
            this.afDropDownButton.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // afOpenCloseButton
            // 
            resources.ApplyResources(this.afOpenCloseButton, "afOpenCloseButton");
            this.afOpenCloseButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.afOpenCloseButton.BackColor = System.Drawing.Color.Transparent;
            this.afOpenCloseButton.Name = "afOpenCloseButton";
            this.toolTip.SetToolTip(this.afOpenCloseButton, resources.GetString("afOpenCloseButton.ToolTip"));
            this.afOpenCloseButton.TransparentColor = System.Drawing.Color.Magenta;
            this.afOpenCloseButton.UseOpenCloseImages = true;
            // 
            // timer
            // 
            this.timer.Interval = 1500;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // AFSimpleSearchInputCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.afFindButton);
            this.Controls.Add(this.afOpenCloseButton);
            this.Controls.Add(this.afDropDownButton);
            this.Controls.Add(this.txtSearchText);
            this.Name = "AFSimpleSearchInputCtrl";
            this.contextMenuStripSearchChoices.ResumeLayout(false);
            this.ResumeLayout(false);

		}
        #endregion Initialize ComponentDesigner generated code.

        /// <summary>
        /// Base size for the initial text cue size; as a static field it is initialized before any
        /// instance field initializer reads it.
        /// </summary>
        internal static Size mDefaultMinimumSize = new Size(150, 20);
	} // end of AFSimpleSearchInputCtrl class
} // end of OSIsoft.AF.UI namespace
