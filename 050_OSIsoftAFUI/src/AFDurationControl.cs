/*
 * Provides a Windows Forms editor for a duration search condition: a comparison-operator button
 * with its own menu, a text box holding the duration, a button offering preset durations, and an
 * optional label. The operator button's text and the text box's contents are combined into an
 * AFDurationQuery, and GetDurationQuery converts between that query and a single "operator then
 * duration" string through a shared, lazily built operator map. Relayout and the rebuild of the
 * auto-complete source are not done at once: setters raise flags and call SetPostProcessEvent, and
 * ExecutePostProcessEvent later clears each flag and does the work. Editing, commit, read-only and
 * cancel behaviour are forwarded to or combined with the child controls, and ProcessCmdKey maps
 * Return, F2, Escape and Space onto commit, dialog-button and cancel actions.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Security.Permissions;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
	/// <summary />
	public class AFDurationControl : AFBaseEditControl
	{
		#region Constructors

		/// <summary />
		public AFDurationControl()
		{
			// The child controls and both context menus are created here, so this must run before
			// BuildContextMenu, which fills those menus and sets the operator button.
			InitializeComponent();

			// ContextMenuItems has not been assigned yet at this point, so the preset-duration
			// menu is built from the default list.
			this.BuildContextMenu();

			this.btnDuration.SmallButtonImageIndex = 4;
			this.btnDuration.Click += new System.EventHandler(btnDuration_Click);
			this.btnComparer.Click += new System.EventHandler(btnComparer_Click);

			this.txtDuration.Validating += new System.ComponentModel.CancelEventHandler(txtDuration_Validating);
			this.txtDuration.Commit += new CommitEventHandler(txtDuration_Commit);
		}

		private void btnComparer_Click(object sender, System.EventArgs e)
		{
			// The buttons are children of this control, so their client coordinates are converted
			// to screen coordinates to open the operator menu just below the button's left edge.
			Point p = PointToScreen(new Point(this.btnComparer.Left, this.btnComparer.Bottom));
			contextMenuOperators.Show(p);
		}

		#endregion

		#region Properties

		/// <summary />
		[DefaultValue(false)]
		[Bindable(false), Browsable(false)]
		public AFTimeSpan AFTimeSpan
		{
			get
			{
				bool valid = false;
				// The text is parsed again on every read, and the validity flag is discarded, so
				// callers that need to know whether the text parsed should check ValidTimeSpan.
				return AFDurationQueryCtrl.GetAFTimeSpan(txtDuration.Text, out valid);
			}
		}

		/// <summary />
		[DefaultValue(false)]
		[Bindable(false), Browsable(false)]
		public TimeSpan TimeSpan
		{
			get
			{
				return AFTimeSpan.ToTimeSpan();
			}
		}

		/// <summary />
		[DefaultValue(false)]
		[Bindable(false), Browsable(false)]
		public bool ValidTimeSpan
		{
			get
			{
				bool valid = false;
				// Validity is decided by GetTimeSpan, while the AFTimeSpan property takes its
				// value from GetAFTimeSpan.
				AFDurationQueryCtrl.GetTimeSpan(txtDuration.Text, out valid);
				return valid;
			}
		}

		#endregion

		#region Duration Query Stuff

		/// <summary />
		public AFDurationQuery DurationQuery(AFSearchOperator searchOperator)
		{
			// Text that does not parse yields a default AFDurationQuery instead of an exception.
			if (this.ValidTimeSpan == false)
				return new AFDurationQuery();

			return new AFDurationQuery(searchOperator, this.AFTimeSpan.ToTimeSpan());
		}

		/// <summary />
		public AFSearchOperator GetSearchOperator()
		{
			// The operator is read back from the button's display text, not from its Tag; empty
			// text maps to GreaterThanOrEqual.
			return AFDurationControl.GetTheSearchOperator(btnComparer.Text);
		}

		/// <summary />
		public void SetTimeSpan(AFDurationQuery query)
		{
			// A zero duration shows as an empty text box rather than as a formatted zero; the
			// query's operator is not applied here.
			if (!TimeSpan.Equals(query.Duration, TimeSpan.Zero))
				txtDuration.Text = UserSettings.FormatTimeSpan(query.Duration, false);
			else 
				txtDuration.Text = string.Empty;
		}

		/// <summary />
		public void SetTimeSpan(string text)
		{
			if (text == null)
				text = string.Empty;

			txtDuration.Text = text;
		}

		#endregion

		#region Events

		/// <summary />
		private void txtDuration_Commit(object sender, CommitEventArgs e)
		{
			// Commit and Validating from the text box are re-raised as this control's own events.
			OnCommit(e);
		}

		/// <summary />
		private void txtDuration_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			OnValidating(e);
		}

		/// <summary />
		private void btnDuration_Click(object sender, System.EventArgs e)
		{
			Point p = PointToScreen(new Point(this.btnDuration.Left, this.btnDuration.Bottom));
			contextMenuSearchOptions.Show(p);
		}

		/// <summary />
		protected override void OnTextChanged(EventArgs e)
		{
			// TextChanged reaches listeners only while the text parses, so partial input such as a
			// lone unit letter raises nothing.
			if (this.ValidTimeSpan)
				base.OnTextChanged(e);
		}

		#endregion

		#region Relaying out Controls

		/// <summary>
		/// Pending-relayout flag; it is cleared in ExecutePostProcessEvent just before
		/// RelayoutControls runs.
		/// </summary>
		bool mRelayOutTheControls;
		/// <summary />
		protected bool RelayOutTheControls
		{
			[DebuggerStepThrough]
			get
			{
				return mRelayOutTheControls;
			}
			set
			{
				mRelayOutTheControls = value;
				// Setting the flag schedules the post-process pass in which the deferred layout
				// happens.
				if (value == true)
                    SetPostProcessEvent();
            }
		}

		/// <summary />
		[DefaultValue(false)]
		[Bindable(true), Browsable(true)]
		[Description("Gets or sets a value indicating whether pressing ENTER in a multiline TextBox control creates a new line of text in the control or activates the default button for the form.")]
		[Category("AF")]
		public virtual bool AcceptsReturn
		{
			get
			{
				return txtDuration.AcceptsReturn;
			}
			set
			{
				txtDuration.AcceptsReturn = value;
			}
		}

		bool mHideDurationLabel = false;
		/// <summary />
		[DefaultValue(false)]
		[Bindable(true), Browsable(true)]
		[Description("Gets or set the flag to hide the duration label in the control.")]
		[Category("AF")]
		public bool HideDurationLabel
		{
			get { return mHideDurationLabel; }
			set
			{
				mHideDurationLabel = value;
				// Only the label's visibility changes here; the other children are not moved until
				// a relayout is requested, for example by a size change.
				labelDuration.Visible = !value;
			}
		}

		/// <summary />
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// The height always follows the tallest child plus 2 pixels, whatever height is
			// requested. Example: children of heights 20, 21, 23 and 22 give 25.
			height = GetControlHeight();
			base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <summary />
		protected void RelayoutControls()
		{
			// While hidden, layout is postponed; setting the flag schedules another post-process
			// pass.
			if (this.Visible == false)
			{
				RelayOutTheControls = true;
				return;
			}
			
			try
			{
				GetControlHeight();

				Control[] childControls = null;
				// Only the children that are shown take part in vertical centering.
				if (HideDurationLabel == false)
					childControls = new Control[] { labelDuration, btnComparer, txtDuration, btnDuration };
				else
					childControls = new Control[] { btnComparer, txtDuration, btnDuration };

				labelDuration.Left = 0;

				// The comparer sits 1 pixel right of the label, or at the left edge when the label
				// is hidden.
				int icomLeft = HideDurationLabel == false ? labelDuration.Right + 1 : 0;

				btnComparer.Left = icomLeft;

				// The text box takes the remaining width. Example: client width 200, comparer
				// right edge 60 and preset button width 20 give 200 - 60 - 20 - 1 = 119, so the
				// text box spans 61 to 180 and the preset button 180 to 200.
				int icomWidth = this.ClientSize.Width - btnComparer.Right - this.btnDuration.Width - 1;

				txtDuration.Left = btnComparer.Right + 1;
				txtDuration.Width = icomWidth;

				btnDuration.Left = txtDuration.Right;

				DrawingHelper.CenterInVertical(childControls, this.ClientRectangle);
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary />
		private int GetControlHeight()
		{
			// The height starts from the preset button and grows to the tallest child; null
			// entries are skipped.
			Int32 intHeight = this.btnDuration.Height;

			try
			{
				Control[] coWillFlow = new Control[] { labelDuration, txtDuration, btnComparer, btnDuration };

				foreach (Control coTemp in coWillFlow)
				{
					if (coTemp != null)
					{
						if (coTemp.Height > intHeight)
							intHeight = coTemp.Height;
					}
				}
			}
			catch (System.Exception)
			{
			}

			return intHeight + 2;
		}

		/// <summary />
		protected override void OnSizeChanged(System.EventArgs e)
		{
			base.OnSizeChanged(e);
			// The layout is only scheduled here, and runs in ExecutePostProcessEvent.
			RelayOutTheControls = true;
		}

		#endregion

		#region Menu Stuff

		/// <summary />
		protected void AddMenuItem(ContextMenuStrip contextMenu, string name)
		{
			if (string.IsNullOrEmpty(name))
				return;

			// The single value serves as the item's name, display text, tooltip and tag, so
			// preset-duration items carry their own string as Tag.
			AddMenuItem(contextMenu, name, name, name, name);
		}

		/// <summary />
		protected void AddMenuItem(ContextMenuStrip contextMenu, string name, string text, string toolTipText, object tag)
		{
			// Items without a name or display text are silently dropped; a missing tooltip falls
			// back to the display text.
			if (string.IsNullOrEmpty(name))
				return;
			if (string.IsNullOrEmpty(text))
				return;

			if(string.IsNullOrEmpty(toolTipText))
                toolTipText = text;

			// The name was checked above, so GetToolStripMenuItem cannot return null here.
			ToolStripMenuItem item = GetToolStripMenuItem(name, text);
			item.ToolTipText = toolTipText;

			item.Tag = tag;
			contextMenu.Items.Add(item);
			// The click handler depends on which menu receives the item; items added to any other
			// menu get no handler.
			if (object.Equals(contextMenu, contextMenuSearchOptions))
				item.Click += new System.EventHandler(menuItemSearchOptions_Click);
			else if (object.Equals(contextMenu, contextMenuOperators))
				item.Click += new System.EventHandler(menuItemOperators_Click);
		}

		/// <summary />
		static SearchOperatorMapCollection GetOperators()
		{
			// The operator map is built once on first use and then shared by every instance
			// through the static field.
			if (mOperatorsResourceCollection != null)
				return mOperatorsResourceCollection;

			if (mOperatorsResourceCollection == null)
				mOperatorsResourceCollection = SearchOperatorMapCollection.GetPopulatedMapCollection(true);
			return mOperatorsResourceCollection;
		}

		static SearchOperatorMapCollection mOperatorsResourceCollection = null;

		/// <summary />
		internal static AFSearchOperator DefaultSearchOperator
		{
			get
			{
				return AFSearchOperator.GreaterThanOrEqual;
			}
		}

		/// <summary />
		internal static AFSearchOperator FindOperator(string text)
		{
			// Empty text gives GreaterThanOrEqual; any other text is resolved by the operator map.
			if (string.IsNullOrEmpty(text))
				return AFDurationControl.DefaultSearchOperator;

			SearchOperatorMapCollection map = GetOperators();
			AFSearchOperator oper = map.FindSearchOperator(text);
			return oper;
		}

		/// <summary />
		internal static AFSearchOperator GetTheSearchOperator(string text)
		{
			if (string.IsNullOrEmpty(text))
				return AFDurationControl.DefaultSearchOperator;

			return AFDurationControl.FindOperator(text);
		}

		/// <summary />
		private string GetSearchOperatorText(AFSearchOperator searchOperator)
		{
			// Reverse lookup: returns the display string of the operator-menu item whose Tag
			// equals the operator, or empty if none matches. Like and Undefined are never added to
			// the menu, so they always return empty.
			if (contextMenuOperators == null)
				return string.Empty;

			if (contextMenuOperators.Items.Count <= 0)
				return string.Empty;

			foreach (ToolStripMenuItem item in contextMenuOperators.Items)
			{
				if (item == null)
					continue;

				object value = item.Tag;
				if (!(value is AFSearchOperator))
					continue;

				AFSearchOperator searchOperator2 = (AFSearchOperator)value;
				if (searchOperator != searchOperator2)
					continue;

				return item.ToString();
			}

			return string.Empty;
		}

		/// <summary />
		private static ComboResourceCollection GetSearchOperatorsResourcesCollection()
		{
			// The enum list is rebuilt and the static field overwritten on every call.
			mSearchOperatorsResourcesCollection = DrawingHelper.GetEnumList(typeof(AFSearchOperator), false, true);
			return mSearchOperatorsResourcesCollection;
		}
		static ComboResourceCollection mSearchOperatorsResourcesCollection = null;

		/// <summary />
		private static ComboResourceCollection SortByLength(ComboResourceCollection inList)
		{
			// Null and empty lists are returned as they are; otherwise a copy is reordered and the
			// input is left untouched.
			if (inList == null)
				return inList;

			if (inList.Count <= 0)
				return inList;

			ComboResourceCollection outList = new ComboResourceCollection(inList);

			// For every pair (i, j), item i is swapped with item j whenever its text is longer,
			// which leaves the copy ordered longest first. Example: lengths 2, 1, 3 become 1, 2, 3
			// after i = 0, then 2, 1, 3 after i = 1, and 3, 2, 1 after i = 2. Items of equal
			// length are never swapped.
			for (int i = 0; i < outList.Count; i++)
			{
				for (int j = 0; j < outList.Count; j++)
				{
					string str1 = outList[i].ToString();
					string str2 = outList[j].ToString();

					if (str1.Length > str2.Length)
					{
						//swap them
						ComboResourceItem temp = outList[i];
						outList[i] = outList[j];
						outList[j] = temp;
					}
				}
			}
			return outList;
		}

		/// <summary />
		private static ComboResourceCollection GetSortedByLengthSearchOperatorsResourcesCollection()
		{
			// The sorted copy is also kept in the static field before it is returned.
			mSortedByLengthSearchOperatorsResourcesCollection =
				AFDurationControl.SortByLength(AFDurationControl.GetSearchOperatorsResourcesCollection());
			return mSortedByLengthSearchOperatorsResourcesCollection;
		}
		static ComboResourceCollection mSortedByLengthSearchOperatorsResourcesCollection = null;

		/// <summary />
		internal static string ConvertString(string text)
		{
			// Null or empty text is returned unchanged.
			if (string.IsNullOrEmpty(text))
				return text;

			bool valid = false;
			AFTimeSpan ats = AFDurationQueryCtrl.GetAFTimeSpan(text, out valid);

			// The text is tried first as an AFTimeSpan and then as a TimeSpan; text that is
			// neither is returned unchanged, for example a word with no duration in it.
			if (!AFTimeSpan.TryParse(text, out ats))
			{
				TimeSpan ts;
				if (!TimeSpan.TryParse(text, out ts))
					return text;

				ats = new AFTimeSpan(ts);
			}

			// A text that parses is rewritten in its invariant-culture AFTimeSpan form, so preset
			// menu entries do not depend on the current culture.
			text = ats.ToString(CultureInfo.InvariantCulture, true);
			return text;
		}

		/// <summary />
		protected void BuildContextMenu()
		{
			#region Operators

			ComboResourceCollection col = GetSearchOperatorsResourcesCollection();

			if (col != null)
			{
				// Holds the display text of the default operator so the comparer button can start
				// out showing it.
				string d = string.Empty;
				foreach (ComboResourceItem item in col)
				{
					AFSearchOperator oper = (AFSearchOperator)item.Tag;
					if (oper == AFDurationControl.DefaultSearchOperator)
						d = item.ToString();

					// Like and Undefined are left out of the operator menu, although the default's
					// text is captured before this check.
					if (oper == AFSearchOperator.Like || oper == AFSearchOperator.Undefined)
						continue;

					// Each item is named after the enum member, shows the localized text, uses
					// FullName as tooltip and carries the operator itself as Tag, which
					// GetSearchOperatorText depends on.
					this.AddMenuItem(this.contextMenuOperators,
						oper.ToString(), item.ToString(), item.FullName, oper);
				}

				this.btnComparer.AccessibleDescription = NonTranslatable.AC_DurationOperators;
				// The button starts on the default operator and is sized to fit that text; if no
				// operator list is available the designer values stay.
				this.btnComparer.Text = d;
				this.btnComparer.Size = btnComparer.PreferredSize;
				this.btnComparer.Tag = AFDurationControl.DefaultSearchOperator;
			}
			#endregion

			#region Search Options
			List<string> col2 = null;

			// A custom list replaces the defaults entirely.
			if (this.ContextMenuItems != null)
			{
				col2 = this.ContextMenuItems;
			}
			else
			{
				col2 = new List<string>();
				// The first five defaults are relative-time strings normalized by ConvertString;
				// the last five are 1 day, 8 hours, 30 minutes, 10 seconds and zero, formatted by
				// UserSettings.
				col2.Add(ConvertString("1y"));
				col2.Add(ConvertString("1mo"));
				col2.Add(ConvertString("1w"));
				col2.Add(ConvertString("1d"));
				col2.Add(ConvertString("1h"));
				col2.Add(UserSettings.FormatTimeSpan(new TimeSpan(1, 0, 0, 0), false));
				col2.Add(UserSettings.FormatTimeSpan(new TimeSpan(0, 8, 0, 0), false));
				col2.Add(UserSettings.FormatTimeSpan(new TimeSpan(0, 0, 30, 0), false));
				col2.Add(UserSettings.FormatTimeSpan(new TimeSpan(0, 0, 0, 10), false));
				col2.Add(UserSettings.FormatTimeSpan(TimeSpan.Zero, false));
			}

			foreach (string item in col2)
			{
				// Entries that are empty strings are skipped by AddMenuItem.
				this.AddMenuItem(this.contextMenuSearchOptions, item);
			}

			this.btnDuration.AccessibleDescription = NonTranslatable.AC_DisplayTimeSpans;

			#endregion
		}

		/// <summary />
		private void menuItemOperators_Click(object sender, System.EventArgs e)
		{
			ToolStripMenuItem item = sender as ToolStripMenuItem;
			if (item == null)
				return;

			try
			{
				// Both Text and Tag are updated, but GetSearchOperator reads only Text, so the
				// text is what changes the resulting query.
				this.btnComparer.Text = item.Text;
				this.btnComparer.Tag = item.Tag;
				txtDuration.Focus();
				// Listeners are told only when the current duration is valid, so they can rebuild
				// the query with the new operator.
				if (this.ValidTimeSpan)
					OnTextChanged(EventArgs.Empty);
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary />
		private void menuItemSearchOptions_Click(object sender, System.EventArgs e)
		{
			ToolStripMenuItem item = sender as ToolStripMenuItem;
			if (item == null)
				return;

			try
			{
				int start = txtDuration.SelectionStart;
				if (start < 0)
					start = 0;

				string text = item.Text;
				if (string.IsNullOrEmpty(text))
					return;

				start = 0;

				// The preset replaces the entire text and is then fully selected, so typing right
				// away overwrites it.
				txtDuration.Text = text;

				txtDuration.SelectionStart = start;
				txtDuration.SelectionLength = text.Length;
				txtDuration.Focus();
				// The OnTextChanged override forwards this only if the preset text parses.
				OnTextChanged(EventArgs.Empty);
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary />
		private List<string> mContextMenuItems;
		/// <summary />
		internal List<string> ContextMenuItems
		{
			// Read only by BuildContextMenu; assigning it has no effect on a menu that is already
			// built.
			get { return mContextMenuItems; }
			set { mContextMenuItems = value; }
		}

		/// <summary>
		///  Returns a new ToolStripMenuItem using the given parameters. If the name parameter
		///  is null or empty, returns null. The item is not stored by the control.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="text"></param>
		/// <returns></returns>
		protected ToolStripMenuItem GetToolStripMenuItem(string name, string text)
		{
			if (string.IsNullOrEmpty(name))
				return null;

			ToolStripMenuItem toolItem = new ToolStripMenuItem();
			toolItem.Name = name;
			toolItem.Size = new System.Drawing.Size(131, 22);
			toolItem.Text = text;
			return toolItem;
		}
		#endregion

		#region AutoComplete Stuff

		/// <summary />
		protected bool BuildAutoSource
		{
			get
			{
				return mBuildAutoSource;
			}
			set
			{
				// As with relayout, the rebuild of the auto-complete source is deferred to the
				// post-process pass.
				mBuildAutoSource = value;
				if (value == true)
					this.SetPostProcessEvent();
			}
		}

		/// <summary />
		protected AutoCompleteStringCollection AutoList
		{
			get
			{
				return mAutoList;
			}
			set
			{
				mAutoList = value;
			}
		}
		bool mBuildAutoSource = false;
		AutoCompleteStringCollection mAutoList = null;

		/// <summary />
		protected void BuildAutoCompleteSource()
		{
			if (mAutoCompletionList != null)
			{
				// The strings are copied into a new collection, so later changes to the list are
				// not seen until the next rebuild; a null list removes the custom source.
				mAutoList = new AutoCompleteStringCollection();
				foreach (string str in mAutoCompletionList)
					this.mAutoList.Add(str);

				txtDuration.AutoCompleteCustomSource = mAutoList;
			}
			else
				txtDuration.AutoCompleteCustomSource = null;

		}

		/// <summary />
		List<string> mAutoCompletionList = null;
		[DefaultValue(null)]
		[Bindable(false), Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the list of strings to use for auto completion.")]
		public List<string> AutoCompletionList
		{
			get
			{
				return mAutoCompletionList;
			}
			set
			{
				mAutoCompletionList = value;
				// Several assignments before the post-process pass cause only a single rebuild,
				// because the flag is just a boolean.
				this.BuildAutoSource = true;
			}
		}
		#endregion

		#region Textbox stuff

		/// <summary />
		string mTextCue;
		[DefaultValue(null)]
		[Bindable(true), Browsable(true)]
		[Description("Gets or sets the text used as the text cue for the control.")]
		[Category("AF")]
		[Localizable(true)]
		public string TextCue
		{
			get
			{
				return mTextCue;
			}

			set
			{
				mTextCue = value;
				// Cached locally and pushed to the text box, which does the drawing.
				this.txtDuration.TextCue = value;
			}
		}

		/// <summary />
		Color mTextCueColor = System.Drawing.SystemColors.InactiveCaptionText;
		[DefaultValue(typeof(Color), "InactiveCaptionText")]
		[Bindable(true), Browsable(true)]
		[Description("Gets or sets the text color of the text cue.")]
		[Category("AF")]
		public Color TextCueColor
		{
			get
			{
				return mTextCueColor;
			}

			set
			{
				mTextCueColor = value;
				this.txtDuration.TextCueColor = value;
			}
		}
		#endregion

		#region COMMITTED/CONSUMED/CANCELLED Stuff

		bool mConsumeTheEnterKey;
		/// <summary />
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public bool ConsumeTheEnterKey
		{
			get
			{
				return mConsumeTheEnterKey;
			}
			set
			{
				// When set, ProcessCmdKey treats Return as handled even if no commit was consumed.
				mConsumeTheEnterKey = value;
			}
		}
		#region Commit Commands
		/// <summary />
		protected bool HandleEnterKey()
		{
			bool consumedKey = false;
			// In editing-only mode a commit happens, and the key is reported consumed, only while
			// the text box is editing. In the other mode the commit is issued but false is
			// returned, so Return still goes on to base processing. With neither mode set, nothing
			// happens.
			if (this.CommitOnEnterKeyOnlyOnEditing)
			{
				if (this.Editing == true)
				{
					IssueCommit();
					consumedKey = true;
				}
			}
			else if (this.CommitOnEnterKey == true)
				IssueCommit();

			return consumedKey;
		}
		#endregion
		#endregion

		#region ReadOnly Stuff

		/// <summary />
		bool mTextReadOnly = false;
		internal virtual bool TextReadOnly
		{
			[DebuggerStepThrough]
			get { return mTextReadOnly; }
			set
			{
				mTextReadOnly = value;
				// Each change re-derives the enabled and read-only state of the children.
				this.UpdateReadOnlyState();
			}
		}
		
		/// <summary />
		bool mButtonReadOnly = false;
		internal bool ButtonReadOnly
		{
			[DebuggerStepThrough]
			get { return mButtonReadOnly; }
			set 
			{
				mButtonReadOnly = value;
				this.UpdateReadOnlyState();
			}
		}

		/// <summary />
		protected bool mIgnoreReadOnlyStateChanges = false;
		/// <summary />
		[DefaultValue(false)]
		[Bindable(true), Browsable(true)]
		[Description("Ignores changes to the control that would cause the read-only state to be checked.")]
		[Category("AF")]
		public bool IgnoreReadOnlyStateChanges
		{
			[DebuggerStepThrough]
			get { return mIgnoreReadOnlyStateChanges; }
			set
			{
				bool bNotTheSame = mIgnoreReadOnlyStateChanges != value;
				mIgnoreReadOnlyStateChanges = value;
				// State is re-evaluated only when suppression is switched off, which catches up on
				// changes made while it was on.
				if (bNotTheSame && !value)
				{
					UpdateReadOnlyState();
				}
			}
		}

		/// <summary />
		protected virtual void UpdateReadOnlyState()
		{
			if (IgnoreReadOnlyStateChanges)
				return;

			// mbReadOnly is combined with each specific flag: the text box is read-only if either
			// is set, and both buttons are disabled if ButtonReadOnly or mbReadOnly is set.
			bool bReadOnly = this.mbReadOnly;

			txtDuration.ReadOnly = this.TextReadOnly | bReadOnly;
			btnDuration.Enabled = !(this.ButtonReadOnly | bReadOnly);
			btnComparer.Enabled = !(this.ButtonReadOnly | bReadOnly);
		}

		/// <summary />
		bool mResettingFocus = false;
		internal bool ResettingFocus
		{
			[DebuggerStepThrough]
			get { return mResettingFocus; }
			set { mResettingFocus = value; }
		}
		#endregion

		#region On Events
		#region DialogButtonClick Stuff

		/// <summary />
		protected void txtDurationFocus()
		{
			try
			{
				// The flag is true only while focus is being moved back to the text box; the
				// finally block clears it even if Focus throws.
				ResettingFocus = true;
				if (!txtDuration.ContainsFocus)
					txtDuration.Focus();
			}
			catch (System.Exception)
			{
			}
			finally
			{
				ResettingFocus = false;
			}
		}

		/// <summary />
		protected void IssueButtonClick(bool bEnabledOnly)
		{
			// With bEnabledOnly, a disabled preset button suppresses the dialog click entirely.
			if (bEnabledOnly && !btnDuration.Enabled)
				return;

			// test to see if someone wants to cancel this event
			CancelEventArgs ce = new CancelEventArgs();
			// A handler of the pressing event can cancel the click before it is raised.
			OnDialogButtonPressing(ce);
			if (ce.Cancel)
				return; // the op was cancelled.

			try
			{
				// Exceptions from click handlers are swallowed so that the pressed event still
				// follows and focus still returns to the text box.
				DialogClickEventArgs dea = new DialogClickEventArgs(this.Cell);
				OnDialogButtonClick(dea);
			}
			catch (System.Exception)
			{
			}
			OnDialogButtonPressed(EventArgs.Empty);

			txtDurationFocus();
		}

		/// <summary />
		protected void IssueButtonClick(MouseEventArgs e)
		{
			// Only a left click while the text is read-only opens the dialog, and only if the
			// button is enabled.
			if (this.TextReadOnly && e.Button == MouseButtons.Left)
				IssueButtonClick(true);
		}

		#endregion
		#region ProcessKeyCmd
		/// <summary />
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		[SecurityPermission(SecurityAction.InheritanceDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// The key counts as consumed unless its case says otherwise; unconsumed keys fall
			// through to base processing at the end.
			bool consumedKey = true;

			switch (keyData)
			{
				case Keys.Return:
					bool bHandledEnter = HandleEnterKey();
					// Return is consumed if ConsumeTheEnterKey is set or if HandleEnterKey
					// committed in editing-only mode.
					consumedKey = this.ConsumeTheEnterKey || bHandledEnter;
					break;
				case Keys.F2:
					IssueButtonClick(true);
					// F2 is always reported handled, even when the disabled button makes
					// IssueButtonClick do nothing.
					return true;
				case Keys.Escape:
					// Escape passes through only when IgnoreCancelKey is set and the
					// cancel-while-editing rule does not apply. Example: IgnoreCancelKey true,
					// IssueCancelIfEditing true and Editing true still cancels the edit.
					if (this.IgnoreCancelKey && (!this.IssueCancelIfEditing || !this.Editing))
						consumedKey = false;
					else
						OnCancelEdit(EventArgs.Empty);
					break;
				case Keys.Space:
					// Space opens the dialog on read-only text; otherwise it goes to the text box
					// as an ordinary character.
					if (this.TextReadOnly)
					{
						IssueButtonClick(true);
					}
					else
						consumedKey = false;
					break;
				default:
					consumedKey = false; 
					break;
			}

			return consumedKey || base.ProcessCmdKey(ref msg, keyData);
		}
		#endregion
		#endregion

		#region Base Method Overrides

		/// <summary />
		public override Font Font
		{
			[DebuggerStepThrough]
			get
			{
				return base.Font;
			}
			set
			{
				base.Font = value;
				// The font is forwarded only to the text box; the label and buttons keep their
				// own.
				txtDuration.Font = value;
			}
		}

		/// <summary />
		protected override void ExecutePostProcessEvent()
		{
			base.ExecutePostProcessEvent ();
			// Each flag is cleared before its work runs, so RelayoutControls can set
			// RelayOutTheControls again while the control is hidden and schedule another pass. The
			// auto-complete source is rebuilt before the layout.
			if (BuildAutoSource)
			{
				this.BuildAutoSource = false;
				this.BuildAutoCompleteSource();
			}
			try
			{
				if (RelayOutTheControls == true)
				{
					this.RelayOutTheControls = false;
					this.RelayoutControls();
				}
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary />
		public override void SelectAllText()
		{
			txtDuration.SelectAllText();
		}

		#region Object Handling

		#region Commit on Return
		/// <summary />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public override bool CommitOnEnterKeyOnlyOnEditing
		{
			[DebuggerStepThrough]
			get
			{
				return base.CommitOnEnterKeyOnlyOnEditing;
			}

			set
			{
                // The setting is stored in the base and copied to all three children so they
                // behave the same on Enter; the setter at 1003 and the IgnoreCancelKey setter do
                // the same.
                base.CommitOnEnterKeyOnlyOnEditing = value;

				this.btnComparer.CommitOnEnterKeyOnlyOnEditing = value;
				this.btnDuration.CommitOnEnterKeyOnlyOnEditing = value;
				this.txtDuration.CommitOnEnterKeyOnlyOnEditing = value;
			}
		}

		/// <summary />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public override bool CommitOnEnterKey
		{
			[DebuggerStepThrough]
			get
			{
				return base.CommitOnEnterKey;
			}

			set
			{
                base.CommitOnEnterKey = value;
				this.btnComparer.CommitOnEnterKey = value;
				this.btnDuration.CommitOnEnterKey = value;
				this.txtDuration.CommitOnEnterKey = value;
			}
		}
		#endregion
	
		#region Commit
		/// <summary />
		public override bool Committed()
		{
			// A control that is not editing counts as committed; otherwise the result of
			// IssueCommit is returned.
			if (this.Editing == false)
				return true;

			return IssueCommit();
		}
		#endregion
		#region Edit On

		/// <summary />
		public override void SetEditing(bool bEditing)
		{
			// Editing state lives in the text box; Editing below reads it back from there.
			txtDuration.SetEditing(bEditing);
		}

		/// <summary />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public override bool Editing
		{
			get
			{
				return txtDuration.Editing;
			}
		}
		#endregion
		#endregion

		#region Object Modification
		#region Initialize Object

		/// <summary />
		public override void InitializeObject(object inObj)
		{
			// While DoNotAllowChanges is set, new objects are ignored; the EditedObject and
			// EditedObjectString setters check the same flag.
			if (DoNotAllowChanges)
				return;

			txtDuration.InitializeObject(inObj);

			// A null object disables both buttons; a non-null object leaves their Enabled state
			// unchanged.
			if (inObj == null)
			{
				btnDuration.Enabled = false;
				btnComparer.Enabled = false;
			}
		}
		#endregion

		#region Query
		/// <summary />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public override object EditedObject
		{
			get
			{
				// A new query is built from the current operator text and duration text on each
				// read, so the getter always returns an AFDurationQuery.
				return DurationQuery(GetSearchOperator());
			}

			set
			{
				if (DoNotAllowChanges)
					return;

				// Values that are not AFDurationQuery are ignored.
				if (value is AFDurationQuery)
				{
					AFDurationQuery query = (AFDurationQuery)value;

					AFSearchOperator oper = query.Operator;
					// A zero duration resets the operator to the default, whatever the query
					// holds.
					if (TimeSpan.Equals(query.Duration, System.TimeSpan.Zero))
						oper = AFDurationControl.DefaultSearchOperator;

					// If the operator has no menu item, such as Like, the button text becomes
					// empty, and GetSearchOperator then reads it back as GreaterThanOrEqual.
					this.btnComparer.Text = this.GetSearchOperatorText(oper);

					this.btnComparer.Tag = oper;

					// TimeSpan.ToString gives the constant format, so 90 minutes shows as
					// "01:30:00" and zero as "00:00:00", unlike SetTimeSpan, which leaves zero
					// empty.
					this.txtDuration.Text = query.Duration.ToString();
				}
			}
		}

		/// <summary />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public override string EditedObjectString
		{
			get
			{
				// The operator string is followed directly by the normalized duration, with no
				// separator.
				return GetDurationQuery((AFDurationQuery)EditedObject);
			}
			set
			{
				if (DoNotAllowChanges)
					return;

				bool valid = false;
				// The validity flag is discarded; a duration that does not parse throws
				// InvalidOperationException out of this setter.
				EditedObject = AFDurationControl.GetDurationQuery(value, ref valid);
			}
		}

		/// <summary />
		internal static string GetDurationQuery(AFDurationQuery query)
		{
			string tsString = query.Duration.ToString();

			// The operator is mapped back to its display string through the shared operator map.
			string opString = GetOperators().FindOperatorString(query.Operator);
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append(opString.ToString());
			sb.Append(AFDurationControl.ConvertString(tsString));
			return sb.ToString();
		}

		/// <summary />
		internal static AFDurationQuery GetDurationQuery(string text, ref bool validOperator)
		{
			// Empty text, or text that matches no operator, returns a default query with
			// validOperator left false.
			validOperator = false;
			AFDurationQuery query = new AFDurationQuery();
			if (string.IsNullOrEmpty(text))
				return query;

			text = text.Trim();

			SearchOperatorMapCollection ops = GetOperators();
			foreach (SearchOperatorMap op in ops)
			{
				if (op == null)
					continue;

				string str = string.Empty;
				
				string opString = op.OperatorString;

				// An operator may be either a prefix or a suffix of the text; the rest is trimmed
				// to form the duration. When nothing is left, or the operator is not found, the
				// loop moves on to the next operator.
				if (text.StartsWith(opString))
					str = text.Substring(opString.Length).Trim();
				else if (text.EndsWith(opString))
					str = text.Substring(0, text.Length - opString.Length).Trim();

				if (string.IsNullOrEmpty(str))
					continue;

				bool valid = false;
				System.TimeSpan ts = AFDurationQueryCtrl.GetTimeSpan(str, out valid);
				// Once an operator matches, a duration that does not parse throws instead of
				// trying other operators.
				if (valid == false)
					throw new System.InvalidOperationException(string.Format(CultureInfo.CurrentCulture, 
						Resources.ERR_InvalidDurationValue, str));

				// The first entry in the map whose string matches wins, so the map's order decides
				// between operators that share leading or trailing characters.
				AFSearchOperator oper = op.SearchOperator;
				
				query = new AFDurationQuery(oper, ts);
				validOperator = true;
				break;
			}

			return query;
		}
		#endregion
		#region AF Selection
		/// <summary />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public override object AFSelection
		{
			get
			{
				// Selection is held by the text box and only passed through.
				return txtDuration.AFSelection;
			}

			set
			{
				txtDuration.AFSelection = value;
			}
		}
		#endregion
		#region Array Management
		/// <summary />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public override System.Type UnderlyingArrayType
		{
			[DebuggerStepThrough]
			get
			{
				return mUnderLyingArrayType;
			}
			set
			{
				// Stored here and copied to the text box so both report the same element type.
				mUnderLyingArrayType = value;
				this.txtDuration.UnderlyingArrayType = value;
			}
		}
		#endregion
		#endregion

		#region Ignore Keys on where focus goes
		/// <summary />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public override bool IgnoreCancelKey
		{
			[DebuggerStepThrough]
			get
			{
				return base.IgnoreCancelKey;
			}

			set
			{
                base.IgnoreCancelKey = value;
				this.btnComparer.IgnoreCancelKey = value;
				this.btnDuration.IgnoreCancelKey = value;
				this.txtDuration.IgnoreCancelKey = value;
			}
		}

		/// <summary />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public override bool GridViewBase
		{
			[DebuggerStepThrough]
			get
			{
				return base.GridViewBase;
			}

			set
			{
				// The text box receives the value before the base does.
				this.txtDuration.GridViewBase = value;
				base.GridViewBase = value;
			}
		}
		#endregion
		#region Disposal
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The components container owns both context menus, which were created with it, so
			// disposing it releases them; the child controls are released by base.Dispose.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Creates the four children and two context menus, applies their localized sizes and
		/// positions from the resources, and adds the children; the comparer button's designer Tag
		/// is replaced by an operator in BuildContextMenu.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFDurationControl));
			this.btnComparer = new OSIsoft.AF.UI.AFButton();
			this.btnDuration = new OSIsoft.AF.UI.AFButton();
			this.labelDuration = new OSIsoft.AF.UI.AFLabel();
			this.txtDuration = new OSIsoft.AF.UI.AFAutoCompleteTextBoxCtrl();
			this.contextMenuSearchOptions = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.contextMenuOperators = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.SuspendLayout();
			// 
			// btnComparer
			// 
			resources.ApplyResources(this.btnComparer, "btnComparer");
			this.btnComparer.Name = "btnComparer";
			this.btnComparer.Tag = global::OSIsoft.AF.UI.Properties.Resources.String2;
			this.btnComparer.UseVisualStyleBackColor = true;
			// 
			// btnDuration
			// 
			resources.ApplyResources(this.btnDuration, "btnDuration");
			this.btnDuration.Name = "btnDuration";
			this.btnDuration.Tag = global::OSIsoft.AF.UI.Properties.Resources.String2;
			this.btnDuration.UseVisualStyleBackColor = true;
			// 
			// labelDuration
			// 
			resources.ApplyResources(this.labelDuration, "labelDuration");
			this.labelDuration.BackColor = System.Drawing.Color.Transparent;
			this.labelDuration.Name = "labelDuration";
			// 
			// txtDuration
			// 
			resources.ApplyResources(this.txtDuration, "txtDuration");
			this.txtDuration.Name = "txtDuration";
			// 
			// contextMenuSearchOptions
			// 
			this.contextMenuSearchOptions.Name = "contextMenuSearchOptions";
			this.contextMenuSearchOptions.ShowImageMargin = false;
			resources.ApplyResources(this.contextMenuSearchOptions, "contextMenuSearchOptions");
			// 
			// contextMenuOperators
			// 
			this.contextMenuOperators.Name = "contextMenuOperators";
			resources.ApplyResources(this.contextMenuOperators, "contextMenuOperators");
			// 
			// AFDurationControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.txtDuration);
			this.Controls.Add(this.labelDuration);
			this.Controls.Add(this.btnDuration);
			this.Controls.Add(this.btnComparer);
			this.Name = "AFDurationControl";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// contextMenuOperators is opened by the comparer button and contextMenuSearchOptions by
		/// the preset button; AddMenuItem picks click handlers by comparing against these two
		/// fields.
		/// </summary>
		private ContextMenuStrip contextMenuOperators;
		private ContextMenuStrip contextMenuSearchOptions;

		/// <summary>
		/// btnComparer's Text holds the chosen operator's display string and txtDuration holds the
		/// duration text; together they make up the query.
		/// </summary>
		private AFButton btnComparer;
		private AFButton btnDuration;
		private AFLabel labelDuration;
		private AFAutoCompleteTextBoxCtrl txtDuration;

		#endregion
	}
}
