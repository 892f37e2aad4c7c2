/*
 * A Windows Forms text box that edits one value inside an AF grid or property page. Values come in
 * through AFSelection, EditedObject, EditedObjectString or Text and are turned into display
 * strings. Text longer than 2048 characters is cut short behind an ellipsis and made read-only,
 * and the full text can then be opened through a drop-down button or with F2 in a text visualizer
 * dialog. Typing or clicking turns editing on; commit, cancel and validation turn it off or keep
 * it on, and the Commit and CancelEdit events report the outcome. Work such as refreshing the
 * tooltip or re-scrolling after a resize is flagged by SetPostProcessEvent and carried out on the
 * next paint message in WndProc, which also paints an italic text cue while the box is empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Security.Permissions;

using OSIsoft.AF;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// AFTextBoxCtrl
	/// </summary>
	public class AFTextBoxCtrl : System.Windows.Forms.TextBox, IGridControl
	{
		/// <summary>
		/// True while the box holds uncommitted user changes; read through Editing and written only
		/// through SetEditing.
		/// </summary>
		protected bool mbEditing;
		/// <summary>
		/// Set when OnTextChanged accepts a user edit, and reset to the editing state after
		/// validation.
		/// </summary>
		protected bool mbTextHasChanged;
		protected bool mbIsArray;
		/// <summary>
		/// Grid mode: when set and not editing, IsInputKey claims no keys, and a mouse click on an
		/// editable box starts editing.
		/// </summary>
		protected bool mbAFGridViewBase;
		protected AFGridViewCell mAFGridViewCell;
		/// <summary>
		/// Raw object last assigned to AFSelection, returned unchanged by its getter.
		/// </summary>
		protected object mSelectedObject;
		protected System.Windows.Forms.ToolTip toolTip;
		protected bool mbVisibleChoice;
		protected bool mbIssueCancelIfEditing;
		protected bool mbParentValidates;
		/// <summary>
		/// Marks the tooltip text as stale; it is set through UpdateToolTip, which also schedules
		/// the post-process pass that rebuilds it.
		/// </summary>
		protected bool mUpdateToolTip;
		/// <summary>
		/// While true, OnTextChanged stops after raising BeforeTextChanged, so programmatic text
		/// updates neither start editing nor raise TextChanged or AfterTextChanged.
		/// </summary>
		protected bool mbTextUpdating;
		protected bool mbIsSecurityReadOnly;
		/// <summary>
		/// Pending-work flag that is consumed by HandlePostProcessEvent on the next paint.
		/// </summary>
		protected bool mbPostProcessEventSet;
		/// <summary>
		/// Reentrancy guard for HandlePostProcessEvent; it also stops SetPostProcessEvent from
		/// invalidating while a pass is running.
		/// </summary>
		protected bool mAlreadyPostProcessing;
		protected bool mCommitOnEnterKeyOnlyOnEditing;
		private bool mAllowTextChangedEventOnTextChange;
		/// <summary>
		/// Incremented by every SetPostProcessEvent call.
		/// </summary>
		protected int mCallInvalidate;
		protected object mEditedObject;
		/// <summary>
		/// Off-screen buffer for painting the text cue; ManagedBuffer creates it on demand, and it
		/// is dropped on a client size change and on dispose.
		/// </summary>
		private BufferedGraphics mManagedBuffer;
		/// <summary>
		/// Width last requested by outside callers, recorded by SetBoundsCore; the box shrinks from
		/// it by the button width when the drop-down is shown and goes back to it when the button
		/// hides.
		/// </summary>
		private int mCurrentWidth;
		private bool mUseTextCueAsTooltip;
		private bool mDisplayTextVisualizerCue;
		private string mTextCue;
		private Font mTextCueFont;
		/// <summary>
		/// While true, OnTextChanged returns at once, so the text re-assignments done to re-scroll
		/// are invisible to editing and events.
		/// </summary>
		private bool mAdjustingScrollDueToSizeChange;
		private bool mAdjustTheScolledText;
		private bool mPreventEditingSet;
		/// <summary>
		/// Cached character limit for tooltip text together with the font it was measured with; see
		/// the instance MaxCharactersForScreen for when it is recomputed.
		/// </summary>
		private int mMaxCharactersForScreen;
		private Font mMaxCharactersForScreenFont;
		/// <summary>
		/// First five characters of the last text that was measured; a text with a different start
		/// forces a new measurement.
		/// </summary>
		private string mStartText;
		/// <summary>
		/// Cached tooltip string built by GetToolTipText; it is cleared on a font change and when
		/// ActualText is set to null.
		/// </summary>
		private string mToolTipText;
		/// <summary>
		/// Set when the shown text was truncated; while set, the native box is read-only whatever
		/// ReadOnly says.
		/// </summary>
		private bool mExceedsMaximumTextLength;
		/// <summary>
		/// Read-only state asked for by callers, kept apart from base.ReadOnly, which is this value
		/// OR ExceedsMaximumTextLength.
		/// </summary>
		private bool mReadOnly;
		/// <summary>
		/// When set, the Text, EditedObjectString and EditedObject setters and InitializeObject
		/// return without changing anything.
		/// </summary>
		protected bool mDoNotAllowChanges;
		/// <summary>
		/// Full untruncated text while the box shows a truncated copy; null otherwise.
		/// </summary>
		private string mActualText;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Button that opens the context menu with the text visualizer entry; it is hidden until
		/// text gets truncated.
		/// </summary>
		private AFDropDownButtonCtrl afDropDownButtonCtrl;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem textVisualizerToolStripMenuItem;
		protected bool mbUninitalized = true;
		/// <summary>
		/// Element type passed to AFType.GetArrayText when formatting a selection.
		/// </summary>
		protected System.Type mUnderLyingArrayType = AFType.MissingType;
		/// <summary>
		/// With these defaults, Escape cancels only when IssueCancelIfEditing is set and editing is
		/// on, and Enter commits.
		/// </summary>
		protected bool mbIgnoreCancelKey = true;
		protected bool mbCommitOnEnterKey = true;
		protected bool mbResetEditingOnValidation = true;
		protected bool mbUseAFTime = true;
		protected bool mbConvertBetweenLocalAndUniversalTime = true;
		/// <summary>
		/// Largest text cue size measured so far, starting at 150x20; GetTextCuePreferredSize never
		/// returns less than this in its non-forced mode.
		/// </summary>
		private Size mLastTextCuePreferredSize = mDefaultMinimumSize;
		private Color mTextCueColor = SystemColors.InactiveCaptionText;
		private bool mToolTipEnabled = true;
		/// <summary>
		/// -1 means no caret position is saved; PreventChanges(true) stores one.
		/// </summary>
		protected int mSavedSelectionStart = -1;

		private static Size mDefaultMinimumSize = new Size(150, 20);

		/// <summary>
		/// Builds the designer parts, then creates the tooltip owned by this control (released in
		/// Dispose), attaches the context menu and the visibility handler to the drop-down button,
		/// and replaces placeholder texts with resource strings.
		/// </summary>
		public AFTextBoxCtrl()
		{
			InitializeComponent();
			toolTip = new System.Windows.Forms.ToolTip();
			toolTip.ShowAlways = true;
			toolTip.StripAmpersands = true;
			afDropDownButtonCtrl.DropDownContextMenuStrip = contextMenuStrip;
			// When the button hides, the handler gives the box back its full CurrentWidth.
			afDropDownButtonCtrl.VisibleChanged += new EventHandler(afDropDownButtonCtrl_VisibleChanged);
			textVisualizerToolStripMenuItem.Text = OSIsoft.AF.UI.Properties.Resources.MENU_TextVisualizer;
			toolTip.SetToolTip(afDropDownButtonCtrl, OSIsoft.AF.UI.Properties.Resources.TT_TextVisualization);
		}

		/// <summary>
		/// Releases the tooltip, the cue font, the paint buffer and the designer components. The
		/// first two steps are wrapped so that a failure in one does not skip the rest.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (toolTip != null)
					{
						toolTip.Dispose();
						toolTip = null;
					}
				}
				catch (System.Exception) { }
				try
				{
					if (TextCueFont != null)
					{
						// GetNewStyle hands back the control's own Font when no italic variant can
						// be made, so disposing the cue font unconditionally could dispose the
						// control's Font.
						if (!object.ReferenceEquals(TextCueFont, Font))
							TextCueFont.Dispose();
						TextCueFont = null;
					}
				}
				catch (System.Exception) { }
				if (mManagedBuffer != null)
				{
					mManagedBuffer.Dispose();
					mManagedBuffer = null;
				}
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Raised from WndProc for the paste message; a handler that sets Cancel makes the box
		/// swallow the paste.
		/// </summary>
		public delegate void PasteEventHandler(object sender, CancelEventArgs e);
		[Category("AF"), Description("Event raised when the paste operation is active.")]
		public event PasteEventHandler PasteEvent;
		protected virtual void OnPasteEventHandler(CancelEventArgs e)
		{
			if (PasteEvent != null)
				PasteEvent(this, e);
		}

		/// <summary>
		/// Name of the method that SetAutoComplete looks up by reflection.
		/// </summary>
		private const string kSetAutoCompleteMethodName = "SetAutoComplete";

		/// <summary>
		/// Texts shorter than 100 characters skip width measurement, and 100 is also the fallback
		/// tooltip character limit.
		/// </summary>
		internal const int kMaximumToolTipTextLength = 100;
		/// <summary>
		/// Longer values are shown cut to this many characters plus an ellipsis, with the full
		/// value kept in ActualText.
		/// </summary>
		private const int kMaximumTextLength = 2048;

		#region wndMsgs___

		private enum TextCommands
		{
			EN_CHANGE = 0x0300,
			EN_UPDATE = 0x0400,
			EN_SETFOCUS = 0x0100,
			EN_KILLFOCUS = 0x0200,
			EN_MAXTEXT = 0x0501,
			EN_ERRSPACE = 0x0500,
			EN_VSCROLL = 0x0602,
			EN_HSCROLL = 0x0601,
		}
		/// <summary>
		/// Works in two phases. The first handles clipboard messages: copying a fully selected
		/// truncated text puts the full ActualText on the clipboard instead of the visible,
		/// ellipsized text, and a paste is dropped when a PasteEvent handler cancels it. The second
		/// phase runs pending post-process work on each paint. When the box is empty, has a cue and
		/// is not user-painted, it clears the buffer, lets the default paint run, then draws the
		/// cue into the buffer and copies it onto the control. Exceptions in both phases are
		/// swallowed.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
		protected override void WndProc(ref Message m)
		{
			#region Catch...__
			try
			{
				switch (m.Msg)
				{
					case 0x0301: // WM_COPY
						if (ActualText != null)
						{
							// Only a whole selection is replaced; a partial selection falls
							// through to the default copy of the displayed characters.
							if (SelectionLength == base.Text.Length)
							{
								Clipboard.SetText(ActualText);
								return;
							}
						}
						break;
					case 0x0302: // WM_PASTE
						{
							CancelEventArgs cancelEventArgs = new CancelEventArgs();
							OnPasteEventHandler(cancelEventArgs);
							if (cancelEventArgs.Cancel)
								return;
						}
						break;
				}
			}
			#endregion Catch...__
			catch (System.Exception) { }
			#region Catch...__
			try
			{
				bool bGotPaint = false;
				bool bTextCueOnly = false;
				try
				{
					bool bIsPaint = (m.Msg == (int)0xF); // OnPaint
					if (bIsPaint)
					{
						// Deferred tooltip and scroll work is run before the default painting of
						// this same message.
						HandlePostProcessEvent();
					}
					bool bTextCueOnlyOnPaint = (bIsPaint && (!string.IsNullOrEmpty(TextCue)) &&
						string.IsNullOrEmpty(Text));
					// Cue painting happens only for a paint message with a handle, an empty text,
					// a non-empty cue and no user painting.
					bGotPaint = ((this.IsHandleCreated && bIsPaint) && bTextCueOnlyOnPaint &&
						(!this.GetStyle(ControlStyles.UserPaint)));
					if (bGotPaint)
					{
						bTextCueOnly = bTextCueOnlyOnPaint;
						if (ManagedBuffer != null)
						{
							if (bTextCueOnly || DrewTextCue)
								ClearTextCueBackground(ManagedBuffer.Graphics);
						}
					}
				}
				finally
				{
					#region Call_Base_WndProc__
					// Placed in finally so the message always reaches the default handler, even if
					// preparing the cue throws.
					base.WndProc(ref m);
					#endregion Call_Base_WndProc__

				}
				#region RenderTheBuffer__
				// Drawn after the base call so the cue lies on top of what the default paint
				// produced.
				if (ManagedBuffer != null && bGotPaint)
				{
					if (bTextCueOnly)
						DrawTextPrompt(ManagedBuffer.Graphics);
					RenderBuffer();
				}
				#endregion RenderTheBuffer__

			}
			#endregion Catch...__
			catch (System.Exception) { }
		}

		/// <summary>
		/// Copies the buffer onto a fresh Graphics for the control and disposes that Graphics
		/// afterwards; failures are swallowed.
		/// </summary>
		private void RenderBuffer()
		{
			if (this.ManagedBuffer == null)
				return;
			Graphics g = null;
			#region Try_Get_Graphics_and_Render_Buffer__
			try
			{

				g = this.CreateGraphics();
				this.ManagedBuffer.Render(g);
			}
			#endregion Try_Get_Graphics_and_Render_Buffer__
			#region Catch...__
			catch (System.Exception) { }
			#endregion Catch...__
			#region Finally_Dispose_of_Graphics__
			finally
			{
				if (g != null)
				{
					g.Dispose();
					g = null;
				}
			}
			#endregion Finally_Dispose_of_Graphics__

		}

		#endregion wndMsgs___

		#region ..._____Text_Cue_Visibility_____...______

		/// <summary>
		/// When set, TextCue falls back to a resource hint about F2 whenever no cue is set, and F2
		/// opens the visualizer even while the drop-down button is hidden.
		/// </summary>
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		[Category("AF"), Description("Gets or sets the text used as the text cue for the control.")]
		public bool DisplayTextVisualizerCue
		{
			get { return mDisplayTextVisualizerCue; }
			set
			{
				mDisplayTextVisualizerCue = value;
				InvalidateAll();
			}
		}
		#endregion

		#region ..._____Text_Cue_Control_Properties_____...______

		[DefaultValue((string)null)]
		[Bindable(true), Browsable(true)]
		[Localizable(true)]
		[Category("AF"), Description("Gets or sets the text used as the text cue for the control.")]
		public string TextCue
		{
			get
			{
				// An explicitly set cue always wins; the F2 hint is used only when no cue is set.
				if (DisplayTextVisualizerCue && string.IsNullOrEmpty(mTextCue))
					return OSIsoft.AF.UI.Properties.Resources.TT_PressF2ToShowTextVisualizer;
				return mTextCue;
			}
			set
			{
				mTextCue = value;
				InvalidateAll();
			}
		}

		[DefaultValue(typeof(Color), "InactiveCaptionText")]
		[Bindable(true), Browsable(true)]
		[Category("AF"), Description("Gets or sets the text color of the text cue.")]
		public Color TextCueColor
		{
			get
			{
				return this.mTextCueColor;
			}
			set
			{
				this.mTextCueColor = value;
				InvalidateAll();
			}
		}

		/// <summary>
		/// DrawTextPrompt creates this font on demand as an italic copy of Font; each assignment
		/// invalidates the control.
		/// </summary>
		internal Font TextCueFont
		{
			get { return mTextCueFont; }
			set
			{
				mTextCueFont = value;
				InvalidateAll();
			}
		}

		#endregion ..._____Text_Cue_Control_Properties_____...______

		#region _Text_Cue_Tooltip__

		/// <summary>
		/// Initializing keeps OnGotFocus from showing the tooltip a second time; the forced call
		/// then shows the cue even when the box is empty. While the flag is set, SetBoundsCore also
		/// stops recording widths.
		/// </summary>
		internal void FocusAndShowTooltip()
		{
			try
			{
				Initializing = true;
				this.Focus();
				ShowTextCueTooltip(true);
			}
			finally
			{
				Initializing = false;
			}
		}

		/// <summary>
		/// The cue is shown as a tooltip only when UseTextCueAsTooltip is on, and only with text
		/// present, since an empty box already paints the cue inside itself.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			if (Initializing)
				return;
			if (UseTextCueAsTooltip)
				ShowTextCueTooltip(false);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			toolTip.Hide(this);
		}

		/// <summary>
		/// Shows the cue just below the control (y equals Height) for 3500 ms. Without force, the
		/// box must hold text; with force, only a non-empty cue is needed.
		/// </summary>
		private void ShowTextCueTooltip(bool force)
		{
			try
			{
				if (!string.IsNullOrEmpty(TextCue))
				{
					if (force || !string.IsNullOrEmpty(Text))
					{
						Point location = new Point(0, this.Height);
						toolTip.Show(TextCue, this, location.X, location.Y, 3500);
					}
				}
			}
			catch (System.Exception) { }
		}

		#endregion _Text_Cue_Tooltip__

		#region _Get_TextCueFont__

		/// <summary>
		/// Returns a new font of the same family at emSize and style, or the input font itself when
		/// the family is null, lacks the style, or construction throws; null input gives null.
		/// Callers own the new font and can compare references to tell whether one was made.
		/// </summary>
		internal static Font GetNewStyle(Font font, float emSize, FontStyle style)
		{
			#region Validate_Font_Parms_
			if (font == null)
				return null;
			#region Catch...__
			try
			{
				FontFamily fontFam = font.FontFamily;
				if (fontFam == null)
					return font;
				if (fontFam.IsStyleAvailable(style))
					return new Font(fontFam, emSize, style);
			}
			#endregion Catch...__
			#region Catch...__
			catch (System.Exception) { }
			#endregion
			#endregion Validate_Font_Parms_
			return font;
		}

		/// <summary>
		/// Same as the overload above, but keeps the size of the input font.
		/// </summary>
		internal static Font GetNewStyle(Font font, FontStyle style)
		{
			#region Validate_Font_Parms_
			if (font == null)
				return null;
			#region Catch...__
			try
			{
				FontFamily fontFam = font.FontFamily;
				if (fontFam == null)
					return font;
				if (fontFam.IsStyleAvailable(style))
					return new Font(font, style);
			}
			#endregion Catch...__
			#region Catch...__
			catch (System.Exception) { }
			#endregion Catch...__
			#endregion Validate_Font_Parms_
			return font;
		}

		/// <summary>
		/// Italic copy of the current Font, or Font itself when no italic variant is available.
		/// </summary>
		protected Font GetTextCueFont()
		{
			return GetNewStyle(Font, FontStyle.Italic);
		}
		#endregion _Get_TextCueFont__

		/// <summary>
		/// The cached tooltip text is dropped so it is rebuilt. The cue font is rebuilt only if one
		/// already exists; otherwise DrawTextPrompt creates it on its next draw.
		/// </summary>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			mToolTipText = null;
			if (TextCueFont != null)
				TextCueFont = GetTextCueFont();
		}

		#region _adjust scrolling__

		protected bool AdjustingScrollDueToSizeChange
		{
			get { return mAdjustingScrollDueToSizeChange; }
			set { mAdjustingScrollDueToSizeChange = value; }
		}

		/// <summary>
		/// Setting this to true schedules a post-process pass, and ExecutePostProcessEvent then
		/// calls AdjustScolledText.
		/// </summary>
		internal bool AdjustTheScolledText
		{
			get { return mAdjustTheScolledText; }
			set
			{
				mAdjustTheScolledText = value;
				if (value)
					SetPostProcessEvent();
			}
		}

		/// <summary>
		/// A selection shorter than the whole text cancels a pending scroll adjustment, so that
		/// adjustment does not later re-assign the text and the selection.
		/// </summary>
		public override int SelectionLength
		{
			get { return base.SelectionLength; }
			set
			{
				base.SelectionLength = value;
				if (AdjustTheScolledText)
				{
					if (value < Text.Length)
						AdjustTheScolledText = false;
				}
			}
		}
		/// <summary>
		/// Re-assigning the text to empty and back makes the native box recompute its scroll
		/// position after a resize. AdjustingScrollDueToSizeChange makes OnTextChanged ignore both
		/// assignments. The assignment goes through Text, so a truncated value is truncated again
		/// from its full text.
		/// </summary>
		private void AdjustScolledText()
		{
			if (string.IsNullOrEmpty(Text))
				return;

			string currentText = Text;
			int theSelectionStart = this.SelectionStart;
			int theSelectionLength = SelectionLength;
			#region Try_set_text_empty_then_reset__
			#region Try_set_text_empty_then_reset__
			try
			{
				this.AdjustingScrollDueToSizeChange = true;
				#region __force_an_update__
				this.Text = string.Empty;
				this.Text = currentText;
				#endregion __force_an_update__
				#region _____set_scroll_Position__
				// Without a real selection the whole text gets selected. For example, a caret at 5
				// with length 0 ends with everything selected, while start 3 and length 4 are
				// restored as they were.
				if (theSelectionStart < 0 || theSelectionLength <= 0)
				{
					this.SelectionStart = 0;
					this.SelectionLength = Text.Length;
				}
				else
				{
					this.SelectionStart = theSelectionStart;
					this.SelectionLength = theSelectionLength;
				}
				#endregion _____set_scroll_Position__
			}
			#endregion Try_set_text_empty_then_reset__
			#region Catch...__
			catch (System.Exception) { }
			#endregion Catch...__
			#region Finally_Reset__
			finally
			{
				this.AdjustingScrollDueToSizeChange = false;
			}
			#endregion Finally_Reset__
			#endregion Try_set_text_empty_then_reset__
		}

		/// <summary>
		/// Scroll adjustment is deferred to the next paint, after the new size has taken effect.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			AdjustTheScolledText = true;
		}

		#endregion _adjust scrolling__

		#region ..._____Control__Draw__TextCue_____...______

		/// <summary>
		/// True after DrawTextPrompt draws a cue; cleared by ClearTextCueBackground.
		/// </summary>
		private bool DrewTextCue
		{
			get;
			set;
		}

		/// <summary>
		/// Fills the client area with BackColor so a previously drawn cue does not show through;
		/// DrewTextCue is cleared even if the fill fails.
		/// </summary>
		protected virtual void ClearTextCueBackground(System.Drawing.Graphics g)
		{
			if (g == null) return;

			Brush bkBrush = null;

			#region Try_to_Clear_The_Background__
			try
			{
				Rectangle toClear = ClientRectangle;
				bkBrush = new SolidBrush(this.BackColor);
				g.FillRectangle(bkBrush, toClear);
			}
			#endregion Try_to_Clear_The_Background__
			#region Catch...__
			catch (System.Exception) { }
			#endregion Catch...__
			#region Finally_Cleanup_bkBrush__
			finally
			{
				DrewTextCue = false;
				if (bkBrush != null)
				{
					bkBrush.Dispose();
					bkBrush = null;
				}
			}
			#endregion Finally_Cleanup_bkBrush__

		}

		/// <summary>
		/// Draws TextCue in TextCueColor over a transparent background, with an ellipsis when it is
		/// too long and with horizontal alignment following TextAlign. Errors are swallowed.
		/// </summary>
		protected virtual void DrawTextPrompt(System.Drawing.Graphics g)
		{
			#region TextCue_Painting__
			#region Try_Paint_Text_Cue__
			try
			{
				if (g == null) return;
				#region Use_Standard_TextRenderer__
				#region Initialize_TextFormat__
				TextFormatFlags textFlags = TextFormatFlags.EndEllipsis |
					TextFormatFlags.NoPadding;

				// Inset by 2 pixels on the left; for example, a 150x20 client area gives the
				// rectangle (2, 0, 148, 20).
				Rectangle drawRectangle = new Rectangle(ClientRectangle.Left + 2, ClientRectangle.Top,
					ClientRectangle.Width - 2, ClientRectangle.Height);
				switch (base.TextAlign)
				{
					case HorizontalAlignment.Center:
						textFlags |= TextFormatFlags.HorizontalCenter;
						break;
					case HorizontalAlignment.Left:
						textFlags |= TextFormatFlags.Default;
						break;
					case HorizontalAlignment.Right:
						textFlags |= TextFormatFlags.Right;
						break;
				}
				#endregion Initialize_TextFormat__
				#region Get_Font__
				// Assigning the font invalidates the control, so the first cue drawing queues one
				// more paint.
				if (TextCueFont == null)
					TextCueFont = GetTextCueFont();

				#endregion Get_Font__
				#region Draw_Text__
				TextRenderer.DrawText(g, TextCue, TextCueFont, drawRectangle, TextCueColor,
					System.Drawing.Color.Transparent, textFlags);
				#endregion Draw_Text__

				DrewTextCue = true;
				#endregion Use_Standard_TextRenderer__

			}
			#endregion Try_Paint_Text_Cue__
			#region Catch...__
			catch (System.Exception) { }
			#endregion Catch...__

			#endregion TextCue_Painting__
		}

		#endregion ..._____Control__Draw__TextCue_____...______

		#region ..._____Control__PostProcess__Events_____...______
		/// <summary>
		/// Carries out two deferred tasks. A tooltip refresh runs only while tooltips are enabled;
		/// when disabled, the flag stays set for later. Each flag is cleared before its work runs,
		/// so work that raises it again schedules a new pass. For example, AdjustScolledText sets
		/// Text, which clears ActualText and may set UpdateToolTip, which HandlePostProcessEvent
		/// then picks up in its second pass.
		/// </summary>
		protected virtual void ExecutePostProcessEvent()
		{
			if (UpdateToolTip && ToolTipEnabled)
			{
				UpdateToolTip = false;
				string toolTipText = GetToolTipText();
				if (toolTipText == null)
					toolTipText = string.Empty;
				AFPropertyPage.SetToolTipIfNeeded(toolTip, this, toolTipText);
			}

			if (AdjustTheScolledText)
			{
				AdjustTheScolledText = false;
				AdjustScolledText();
			}
		}

		/// <summary>
		/// Marshals to the UI thread through Invoke when called from another thread; any error is
		/// swallowed.
		/// </summary>
		protected virtual void InvalidateAll()
		{
			try
			{
				if (this.InvokeRequired)
				{
					InvalidateAllDelegate invalidateAllDelegate = new InvalidateAllDelegate(InvalidateAll);
					Invoke(invalidateAllDelegate);
				}
				else
				{
					this.Invalidate();
				}
			}
			catch (System.Exception) { }
		}

		protected bool PostProcessEventSet
		{
			get { return mbPostProcessEventSet; }
			set { mbPostProcessEventSet = value; }
		}
		private delegate void InvalidateAllDelegate();
		/// <summary>
		/// The first call sets the pending flag and invalidates so that a paint carries out the
		/// work. While hidden, without a handle, or in the middle of a pass, no invalidation
		/// happens: the flag waits for a later paint, or is picked up by the re-check in
		/// HandlePostProcessEvent.
		/// </summary>
		protected virtual void SetPostProcessEvent()
		{
			mCallInvalidate++;
			if (!PostProcessEventSet)
			{
				PostProcessEventSet = true;
				if (this.IsHandleCreated && this.Visible && (!this.AlreadyPostProcessing))
					this.Invalidate();
			}
		}

		protected bool AlreadyPostProcessing
		{
			get { return mAlreadyPostProcessing; }
			set { mAlreadyPostProcessing = value; }
		}
		/// <summary>
		/// Runs at most two passes per paint. If work done in the second pass sets the flag yet
		/// again, it stays pending until a later paint, because SetPostProcessEvent does not
		/// invalidate while the flag is already set.
		/// </summary>
		protected virtual void HandlePostProcessEvent()
		{
			if (this.AlreadyPostProcessing)
				return;
			#region Try_Handle_PostProcess_Event__
			#region Try_Handle_PostProcess_Event__
			try
			{
				AlreadyPostProcessing = true;
				if (PostProcessEventSet && this.IsHandleCreated && this.Visible)
				{
					PostProcessEventSet = false;
					ExecutePostProcessEvent();
					if (PostProcessEventSet) // might set again in processing
					{
						PostProcessEventSet = false;
						ExecutePostProcessEvent();
					}
				}
			}
			#endregion Try_Handle_PostProcess_Event__
			#region Catch...__
			catch (System.Exception) { }
			#endregion Catch...__
			#region Finally_Cleanup__
			finally
			{
				AlreadyPostProcessing = false;
			}
			#endregion Finally_Cleanup__
			#endregion Try_Handle_PostProcess_Event__

		}
		#endregion ..._____Control__PostProcess__Events_____...______

		#region ..._____Control_Specific_____...______
		#region __Call_Method_via_Reflection__
		/// <summary>
		/// Looks up a public or non-public, instance or static method on the runtime type of inObj;
		/// when types is given, the parameter types must match exactly. A null object, empty name,
		/// missing method or exception from the call is silently ignored.
		/// </summary>
		internal static void CallMethod(object inObj, string methodName, object[] args,
			Type[] types)
		{
			if (inObj == null)
				return;
			if (string.IsNullOrEmpty(methodName))
				return;
			#region Try_Call_a_Method__
			#region Call_Method__
			try
			{
				Type tType = inObj.GetType();

				if (tType == null)
					return;
				MethodInfo mInfo = null;
				if (types == null)
				{
					mInfo = tType.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance |
						BindingFlags.Static | BindingFlags.Public);
				}
				else
				{
					mInfo = tType.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance |
						BindingFlags.Static | BindingFlags.Public | BindingFlags.ExactBinding,
						null, types, null);
				}

				if (mInfo != null)
				{
					mInfo.Invoke(inObj, args);
				}
			}
			#endregion Call_Method__
			#region Catch...__
			catch (System.Exception) { }
			#endregion Catch...__
			#endregion Try_Call_a_Method__
		}

		/// <summary>
		/// Calls SetAutoComplete(bool) on the object when its type defines one, and does nothing
		/// otherwise.
		/// </summary>
		internal static void SetAutoComplete(bool reset, object inObj)
		{
			if (inObj == null)
				return;
			object[] args = new object[] { reset };
			Type[] types = new Type[] { typeof(bool) };

			CallMethod(inObj, kSetAutoCompleteMethodName, args, types);
		}

		/// <summary>
		/// Only a method with exactly one bool parameter matches, so the static two-parameter
		/// SetAutoComplete here is never picked.
		/// </summary>
		internal void SetTheAutoComplete(bool reset)
		{
			SetAutoComplete(reset, this);
		}
		#endregion __Call_Method_via_Reflection__

		#region __Current_Width__
		private int CurrentWidth
		{
			get { return mCurrentWidth; }
			set { mCurrentWidth = value; }
		}
		#endregion __Current_Width__

		#region __TextCue_Preferred__

		internal bool UseTextCueAsTooltip
		{
			get { return mUseTextCueAsTooltip; }
			set { mUseTextCueAsTooltip = value; }
		}

		/// <summary>
		/// Measures the cue in TextCueFont. In non-forced mode the result only grows: with 150x20
		/// remembered, a 90x15 measurement returns 150x20, while 200x15 returns and remembers
		/// 200x20. Forced mode returns the raw measurement without remembering it, and an empty cue
		/// returns the remembered size.
		/// </summary>
		internal Size GetTextCuePreferredSize(bool adjustToTextCueAlways)
		{
			if (!string.IsNullOrEmpty(TextCue))
			{
				Size sz = TextRenderer.MeasureText(TextCue, TextCueFont);
				if (!adjustToTextCueAlways)
				{
					if (sz.Width < mLastTextCuePreferredSize.Width)
						sz.Width = mLastTextCuePreferredSize.Width;
					if (sz.Height < mLastTextCuePreferredSize.Height)
						sz.Height = mLastTextCuePreferredSize.Height;
					mLastTextCuePreferredSize = sz;
				}
				return sz;
			}
			else
			{
				return this.mLastTextCuePreferredSize;
			}
		}
		#endregion __TextCue_Preferred__

		#region _Managed_Buffer__

		/// <summary>
		/// Allocates the buffer on first use from BufferedGraphicsManager.Current, sized to the
		/// client rectangle, using DrawingHelper.MinimumControlWidth for zero or negative sides. No
		/// buffer is made while Width or Height is 0, so the getter can return null and every
		/// caller checks. The Graphics used for allocation is disposed at once.
		/// </summary>
		protected BufferedGraphics ManagedBuffer
		{
			get
			{
				if (mManagedBuffer == null)
				{
					#region Allocate_Managed_Resources__
					Graphics g = null;
					#region Try_Allocate_Managed_Resources__
					try
					{
						#region Initialize_Variables__
						Rectangle r = ClientRectangle;
						if (r.Width <= 0)
							r.Width = DrawingHelper.MinimumControlWidth;
						if (r.Height <= 0)
							r.Height =  DrawingHelper.MinimumControlWidth;
						g = CreateGraphics();
						#endregion Initialize_Variables__
						#region Create_BufferedGraphics__

						BufferedGraphicsContext context = BufferedGraphicsManager.Current;
						if (context != null && this.Width > 0 && this.Height > 0)
						{
							// MaximumBuffer is set to one pixel above the control size in each
							// direction.
							context.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);
							mManagedBuffer = context.Allocate(g, r);
						}

						#endregion Create_BufferedGraphics__
					}
					#endregion Try_Allocate_Managed_Resources__
					#region Catch...__
					catch (System.Exception) { }
					#endregion Catch...__
					#region Finally_Dispose_of_Graphics__
					finally
					{
						if (g != null)
						{
							g.Dispose();
							g = null;
						}
					}
					#endregion Finally_Dispose_of_Graphics__
					#endregion Allocate_Managed_Resources__
				}
				return mManagedBuffer;
			}
			set
			{
				mManagedBuffer = value;
			}
		}
		#endregion _Managed_Buffer__

		#region _DropDown_Button__
		protected AFDropDownButtonCtrl DropDownButton
		{
			get { return afDropDownButtonCtrl; }
		}
		/// <summary>
		/// Clamps negative widths to 0; for example, a CurrentWidth of 15 minus a 20-pixel button
		/// gives 0.
		/// </summary>
		private void SetWidth(int width)
		{
			#region Set_AFTextBoxCtrl_Width__
			this.Width = Math.Max(0, width);
			#endregion Set_AFTextBoxCtrl_Width__
		}

		/// <summary>
		/// When the button hides, the box goes back to its full width. Initializing keeps
		/// SetBoundsCore from recording this internal resize as a new CurrentWidth.
		/// </summary>
		private void afDropDownButtonCtrl_VisibleChanged(object sender, EventArgs e)
		{
			#region If_Not_Visible_Adjust_Width__
			if (this.afDropDownButtonCtrl.Visible)
			{
			}
			else
			{
				#region Try..._____Set_Width_____...__
				#region Try..._____Set_Width_____...__
				try
				{
					Initializing = true;
					SetWidth(CurrentWidth);
				}
				#endregion Try..._____Set_Width_____...__
				#region Catch...__
				catch (System.Exception) { }
				#endregion Catch...__
				#region Finally_Cleanup__
				finally
				{
					Initializing = false;
				}
				#endregion Finally_Cleanup__
				#endregion Try..._____Set_Width_____...__

			}
			#endregion If_Not_Visible_Adjust_Width__
		}

		/// <summary>
		/// Records the width only for resizes from outside; internal resizes run with Initializing
		/// set, so CurrentWidth keeps the full width, button space included.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height,
			BoundsSpecified specified)
		{
			if (!Initializing)
			{
				if ((specified & BoundsSpecified.Width) != 0)
				{
					CurrentWidth = width;
				}
			}
			base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <summary>
		/// Guard flag marking internal resizes and focus changes; SetBoundsCore,
		/// OnClientSizeChanged and OnGotFocus check it.
		/// </summary>
		private bool Initializing { get; set; }

		/// <summary>
		/// The buffer is discarded because it was sized for the old client area. After an outside
		/// resize with the button visible, the box shrinks by the button width and the button moves
		/// to its right edge; for example, setting the width to 200 with a 20-pixel button leaves
		/// the box 180 wide, while CurrentWidth stays 200.
		/// </summary>
		protected override void OnClientSizeChanged(EventArgs e)
		{
			base.OnClientSizeChanged(e);
			if (mManagedBuffer != null)
			{
				mManagedBuffer.Dispose();
				mManagedBuffer = null;
			}
			if (Initializing)
				return;
			#region If_Not_Initializing_Adjust_Width_and_Textbutton_Location__
			if (this.afDropDownButtonCtrl.Visible)
			{
				if (CurrentWidth > 0)
				{
					#region Try..._____Set_Size_____...__
					#region Try..._____Set_Size_____...__
					try
					{
						Initializing = true;
						SetWidth(CurrentWidth -
							afDropDownButtonCtrl.Width);
						SetDropDownLocation();
					}
					#endregion Try..._____Set_Size_____...__
					#region Catch...__
					catch (System.Exception) { }
					#endregion Catch...__
					#region Finally_Cleanup__
					finally
					{
						Initializing = false;
					}
					#endregion Finally_Cleanup__
					#endregion Try..._____Set_Size_____...__

				}
			}
			#endregion If_Not_Initializing_Adjust_Width_and_Textbutton_Location__

		}

		/// <summary>
		/// Showing moves the button out of this control into this control's parent so it can sit
		/// beside the box, then records the current width and shrinks the box by the button width.
		/// If this control has no parent, the button stays inside it. Hiding relies on the
		/// VisibleChanged handler to restore the width.
		/// </summary>
		private void SetDropDownVisibility(bool visible)
		{
			#region Try..._____Hide_DropDown_____...__
			#region Try..._____Hide_DropDown_____...__
			try
			{
				Initializing = true;
				bool bVisibilityChanged = (visible != afDropDownButtonCtrl.Visible);
				if (visible)
				{
					if (afDropDownButtonCtrl.Parent == this)
					{
						if (this.Parent != null)
						{
							// the drop down must be a child of the parent so the parent can receive events 
							// without overriding everything in the parent
							this.Parent.Controls.Add(afDropDownButtonCtrl);
						}
					}
				}
				afDropDownButtonCtrl.Visible = visible;
				if (bVisibilityChanged)
				{
					if (visible)
					{
						CurrentWidth = this.Width;
						SetWidth(CurrentWidth - afDropDownButtonCtrl.Width);
						SetDropDownLocation();
					}
				}
			}
			#endregion Try..._____Hide_DropDown_____...__
			#region Catch...__
			catch (System.Exception) { }
			#endregion Catch...__
			#region Finally_Cleanup__
			finally
			{
				Initializing = false;
			}
			#endregion Finally_Cleanup__
			#endregion Try..._____Hide_DropDown_____...__

		}
		private void SetDropDownLocation()
		{
			#region If_visible_set_its_location__
			if (afDropDownButtonCtrl.Visible)
			{
				#region Try..._____Set_DropDown_location_based_on_width_and_height_____...__
				#region Try..._____Set_DropDown_location_based_on_width_and_height_____...__
				try
				{
					// Right and Top are in the parent's coordinates, the same space the button
					// lives in once it has been moved to the parent.
					afDropDownButtonCtrl.Location = new Point(this.Right, this.Top);
					afDropDownButtonCtrl.Height = this.Height;
				}
				#endregion Try..._____Set_DropDown_location_based_on_width_and_height_____...__
				#region Catch...__
				catch (System.Exception) { }
				#endregion Catch...__
				#endregion Try..._____Set_DropDown_location_based_on_width_and_height_____...__
			}
			#endregion If_visible_set_its_location__
		}

		#endregion _DropDown_Button__
		#endregion ..._____Control_Specific_____...______

		#region ..._____IGridControl_and_Base_Sink_____...______

		#region ..._____IAFControl_Handlers_to_Override_____...______

		/// <summary>
		/// Raises CancelEdit and ends editing, then sets PreventEditingSet. That flag sticks only
		/// during a commit or validation, and it makes the running OnCommit or OnValidating leave
		/// the editing state alone.
		/// </summary>
		public virtual void CancelTheEditing()
		{
			OnCancelEdit(EventArgs.Empty);
			PreventEditingSet = true;
		}

		public virtual void SelectAllText()
		{
			this.SelectAll();
		}

		public virtual void SetFocus()
		{
			if (this.IsHandleCreated && Visible)
				this.Focus();
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public virtual bool CommitOnEnterKeyOnlyOnEditing
		{
			get { return mCommitOnEnterKeyOnlyOnEditing; }
			set { mCommitOnEnterKeyOnlyOnEditing = value; }
		}

		/// <summary>
		/// Saves the caret position when prevention starts and restores it when prevention ends; a
		/// saved position of 0 is neither applied nor reset to -1.
		/// </summary>
		public virtual void PreventChanges(bool bPrevent)
		{
			if (bPrevent)
			{
				this.SavedSelectionStart = SelectionStart;
			}
			else
			{
				if (this.SavedSelectionStart > 0)
				{
					SelectionStart = this.SavedSelectionStart;
					this.SavedSelectionStart = -1;
				}
			}
			mDoNotAllowChanges = bPrevent;
		}



		/// <summary>
		/// Runs OnValidating directly, and only while editing; it returns false only when a handler
		/// cancels. Exceptions are ignored and count as success.
		/// </summary>
		public virtual bool ForcedValidation()
		{
			bool bIreturned = true;
			if (this.Editing)
			{
				try
				{
					CancelEventArgs e = new CancelEventArgs();
					OnValidating(e);
					if (e.Cancel)
					{
						bIreturned = false;
					}
				}
				catch { ; }
			}
			return bIreturned;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public bool Uninitialized
		{
			get { return mbUninitalized; }
			set { mbUninitalized = value; }
		}

		[DefaultValue(true)]
		[Bindable(true), Browsable(true)]
		[Category("AF"), Description("If set, the time will be converted to local time for display purposes.")]
		public bool ConvertBetweenLocalAndUniversalTime
		{
			get { return this.mbConvertBetweenLocalAndUniversalTime; }
			set { mbConvertBetweenLocalAndUniversalTime = value; }
		}

		[DefaultValue(true)]
		[Bindable(true), Browsable(true)]
		[Category("AF"), Description("If set, AFTime will be used for conversions.")]
		public virtual bool UseAFTime
		{
			get { return this.mbUseAFTime; }
			set { mbUseAFTime = value; }
		}

		/// <summary>
		/// Returns true when there is nothing to commit; otherwise returns the result that the
		/// Commit handlers report.
		/// </summary>
		public virtual bool Committed()
		{
			if (!Editing)
				return true;
			return IssueCommit();
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public virtual bool IsArray
		{
			get { return mbIsArray; }
		}

		public virtual void RefreshControl()
		{
		}

		public virtual void SetEditing(bool bEditing)
		{
			mbEditing = bEditing;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public bool Editing
		{
			get { return mbEditing; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public bool Active
		{
			get { return this.Visible; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public AFGridViewCell Cell
		{
			get
			{
				return mAFGridViewCell;
			}
			set
			{
				mAFGridViewCell = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public bool GridViewBase
		{
			get { return this.mbAFGridViewBase; }
			set { mbAFGridViewBase = value; }
		}
		#endregion ..._____IAFControl_Handlers_to_Override_____...______

		/// <summary>
		/// Re-assigns the text so the box scrolls back to its start, then puts the selection back.
		/// Setting SelectionStart to 0 first moves the view to the beginning before the caret is
		/// restored. Nothing happens for empty or truncated text.
		/// </summary>
		internal void ResetScroll()
		{
			#region Try_reset_scroll_to_start__
			try
			{
				if (this.TextLength <= 0)
				{
					return;
				}
				if (this.mActualText != null)
				{
					return;
				}
				string currentText = Text;
				int theSelectionStart = this.SelectionStart;
				int theSelectionLength = SelectionLength;
				#region __force_an_update__
				Text = string.Empty;
				Text = currentText;
				#endregion __force_an_update__
				#region _____set_scroll_Position__
				SelectionStart = 0;
				SelectionStart = theSelectionStart;
				SelectionLength = theSelectionLength;
				#endregion _____set_scroll_Position__
			}
			#endregion Try_reset_scroll_to_start__
			#region Catch...__
			catch { ; }
			#endregion Catch...__

		}


		/// <summary>
		/// Returns the box to an empty, editable and uninitialized state; clearing
		/// ExceedsMaximumTextLength also releases the forced read-only state.
		/// </summary>
		internal virtual void ClearControl(bool bInitializeObject)
		{
			Text = string.Empty;
			this.ExceedsMaximumTextLength = false;
			ReadOnly = false;
			Uninitialized = true;
		}

		/// <summary>
		/// Loads a new value and ends editing; the call is ignored while changes are prevented.
		/// </summary>
		public virtual void InitializeObject(object inObj)
		{
			if (mDoNotAllowChanges)
				return;
			AFSelection = inObj;
			SetEditing(false);
		}

		internal bool ParentValidates
		{
			get { return mbParentValidates; }
			set { mbParentValidates = value; }
		}

		internal bool ResetEditingOnValidation
		{
			get { return mbResetEditingOnValidation; }
			set { mbResetEditingOnValidation = value; }
		}


		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public object EditedObject
		{
			get
			{
				// Read-only boxes return the raw object last assigned; editable ones return the
				// current string, because the user may have changed it.
				return ReadOnly ? mEditedObject : this.EditedObjectString;
			}
			set
			{
				if (mDoNotAllowChanges)
					return;
				mEditedObject = value;
				if (value != null)
				{

					#region Try_to_handle_different_types_of_objects__
					#region Try..._____Set_Cell_Value_as_String_or_Double_____...__
					#region Try..._____Set_Cell_Value_as_String_or_Double_____...__
					// Arrays are shown through AFType's string form and other values through
					// AFValueTypedCell.GetString; a conversion error leaves the displayed text
					// unchanged.
					try
					{
						#region If_is_an_AF_Value_or_PI_Point_set_the_string_value__
						if (value is System.Array)
						{
							AFType arrayAFType = new AFType(value);
							EditedObjectString = arrayAFType.ToString();
						}
						else
							EditedObjectString = AFValueTypedCell.GetString(value);
						#endregion If_is_an_AF_Value_or_PI_Point_set_the_string_value__
					}
					#endregion Try..._____Set_Cell_Value_as_String_or_Double_____...__
					#region Catch...__
					catch { ; }
					#endregion Catch...__
					#endregion Try..._____Set_Cell_Value_as_String_or_Double_____...__
					#endregion Try_to_handle_different_types_of_objects__

				}
				else
				{
					EditedObjectString = string.Empty;
				}
			}
		}

		internal virtual bool TextHasChanged
		{
			get { return mbTextHasChanged; }
			set { mbTextHasChanged = value; }
		}

		protected string ActualText
		{
			get { return mActualText; }
			set
			{
				// Clearing this means no truncated text remains. It drops the cached tooltip,
				// schedules a tooltip refresh if one had been cached, and hides the drop-down
				// button.
				mActualText = value;
				if (value == null)
				{
					#region If_text_is_not_being_set_as_null_do_adjusting_of_the_tool_tip__
					if (!UpdateToolTip)
					{
						if (mToolTipText != null)
							UpdateToolTip = true;
					}
					mToolTipText = null;
					this.SetDropDownVisibility(false);
				}
				#endregion If_text_is_not_being_set_as_null_do_adjusting_of_the_tool_tip__
			}
		}

		/// <summary>
		/// Converts the value with AFValueTypedCell.GetString. For example, a 3000-character string
		/// keeps all 3000 characters in ActualText, shows the first 2048 plus an ellipsis, and
		/// shows the drop-down button. The last line applies the truncation to base.ReadOnly so the
		/// partial text cannot be edited.
		/// </summary>
		private void UpdateBaseText(object value)
		{
			// The field is cleared directly, without the side effects of the setter.
			mActualText = null;
			string strToShow;
			if (value != null)
			{
				string baseText = AFValueTypedCell.GetString(value);
				if (baseText.Length > kMaximumTextLength)
				{
					ExceedsMaximumTextLength = true;
					ActualText = baseText;
					baseText = baseText.Substring(0, kMaximumTextLength) + OSIsoft.AF.UI.Properties.NonTranslatable.MENU_DotDotDot;
					this.SetDropDownVisibility(true);
				}
				strToShow = baseText;
			}
			else
			{
				strToShow = string.Empty;
			}
			base.Text = strToShow;
			base.ReadOnly = ReadOnly || ExceedsMaximumTextLength;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public string EditedObjectString
		{
			// Reading returns the full text when it is truncated and the displayed text otherwise.
			// Setting keeps the editing state unchanged and, unless
			// AllowTextChangedEventOnTextChange is set, suppresses the editing that OnTextChanged
			// would start.
			get
			{
				if (mActualText != null)
					return mActualText;
				return base.Text;
			}
			set
			{
				if (mDoNotAllowChanges)
					return;
				ActualText = null;
				bool bWasEditing = Editing;
				try
				{
					this.ExceedsMaximumTextLength = false;
					if (!AllowTextChangedEventOnTextChange)
						TextUpdating = true;
					UpdateBaseText(value);
				}
				finally
				{
					SetEditing(bWasEditing);
					TextUpdating = false;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public object AFSelection
		{
			get
			{
				return mSelectedObject;
			}
			// Tries array formatting first, then shows the message of an exception, and otherwise
			// goes through UpdateBaseText. The array and exception paths write base.Text directly,
			// without truncation. None of these paths sets TextUpdating, so OnTextChanged marks
			// editing; InitializeObject clears it afterwards with SetEditing(false).
			set
			{
				ActualText = null;
				this.ExceedsMaximumTextLength = false;
				mSelectedObject = value;
				if (mSelectedObject != null)
				{
					string arrayText;
					arrayText = AFType.GetArrayText(mSelectedObject, this.UnderlyingArrayType);
					if (arrayText != null)
					{
						base.Text = arrayText;
					}
					else
					{
						if (mSelectedObject is System.Exception)
							base.Text = ((System.Exception)mSelectedObject).Message;
						else
							this.UpdateBaseText(value);
					}
				}
				else
				{
					base.Text = string.Empty;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public virtual System.Type UnderlyingArrayType
		{
			get { return mUnderLyingArrayType; }
			set { mUnderLyingArrayType = value; }
		}
		#endregion ..._____IGridControl_and_Base_Sink_____...______

		#region ..._____IAFControl_Additions_to_Interface_____...______

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public bool IgnoreCancelKey
		{
			get { return this.mbIgnoreCancelKey; }
			set { mbIgnoreCancelKey = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public bool CommitOnEnterKey
		{
			get { return this.mbCommitOnEnterKey; }
			set { mbCommitOnEnterKey = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public virtual bool VisibleChoice
		{
			get { return mbVisibleChoice; }
			set { mbVisibleChoice = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public virtual bool IssueCancelIfEditing
		{
			get { return mbIssueCancelIfEditing; }
			set { mbIssueCancelIfEditing = value; }
		}
		#endregion .....AFTextBoxCtrl_Additions_to_Interface_____...______

		#region ..._____Events_____...______
		public delegate void AfterTextChangedEventHandler(object sender, EventArgs e);
		public delegate void BeforeTextChangedEventHandler(object sender, EventArgs e);

		[Category("AF"), Description("Event raised when editing changes are committed.")]
		public event CommitEventHandler Commit;
		/// <summary>
		/// Handlers report CommitSuccessful: editing ends after a successful commit and stays on
		/// after a failed one, unless a handler called CancelTheEditing. DuringValidation lets
		/// handlers set PreventEditingSet, and both flags are reset in finally. Without handlers,
		/// editing is left unchanged.
		/// </summary>
		protected virtual void OnCommit(CommitEventArgs e)
		{
			#region Handle_OnCommit__
			#region Try..._____OnCommit_Event_____...__
			#region Try..._____OnCommit_Event_____...__
			try
			{
				DuringValidation = true;
				if (Commit != null)
				{
					Commit(this, e);
					if (!PreventEditingSet)
						SetEditing(!e.CommitSuccessful);
				}
			}
			#endregion Try..._____OnCommit_Event_____...__
			#region Finally_Cleanup__
			finally
			{
				DuringValidation = false;
				PreventEditingSet = false;
			}
			#endregion Finally_Cleanup__
			#endregion Try..._____OnCommit_Event_____...__

			#endregion Handle_OnCommit__
		}

		[Category("AF"), Description("Event raised when editing changes are canceled.")]
		public event CancelEditEventHandler CancelEdit;
		/// <summary>
		/// CancelEdit handlers run before editing is switched off.
		/// </summary>
		protected virtual void OnCancelEdit(EventArgs e)
		{
			if (CancelEdit != null)
				CancelEdit(this, e);
			SetEditing(false);
		}

		private bool ExecutingOnBeforeTextChanged { get; set; }

		[Category("AF"), Description("Event raised before text changed is called.")]
		public event BeforeTextChangedEventHandler BeforeTextChanged;
		/// <summary>
		/// The guard keeps a text change made by a handler from raising BeforeTextChanged again
		/// inside itself.
		/// </summary>
		protected virtual void OnBeforeTextChanged(EventArgs e)
		{
			if (ExecutingOnBeforeTextChanged)
				return;
			try
			{
				ExecutingOnBeforeTextChanged = true;
				if (BeforeTextChanged != null)
					BeforeTextChanged(this, e);
			}
			finally
			{
				ExecutingOnBeforeTextChanged = false;
			}
		}

		[Category("AF"), Description("Event raised after text changed is called.")]
		public event AfterTextChangedEventHandler AfterTextChanged;
		protected virtual void OnAfterTextChanged(EventArgs e)
		{
			if (AfterTextChanged != null)
				AfterTextChanged(this, e);
		}
		#endregion ..._____Events_____...______

		#region ....._____Sink_Overides_____....__

		/// <summary>
		/// In grid mode, a click on an editable, non-truncated box starts editing before the
		/// default mouse handling runs.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (!this.ReadOnly)
			{
				if (GridViewBase)
				{
					if (!this.ExceedsMaximumTextLength)
					{
						SetEditing(true);
					}
				}
			}
			base.OnMouseDown(e);
		}

		/// <summary>
		/// The button gets the tab index after this box, but only while it still has the default of
		/// 0.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			#region Show/Hide Button with the Visibility_________...__
			base.OnVisibleChanged(e);
			if (this.Visible)
			{
				if (this.afDropDownButtonCtrl.TabIndex == 0)
				{
					this.afDropDownButtonCtrl.TabIndex = this.TabIndex + 1;
				}
			}
			#endregion Show/Hide Button with the Visibility_________...__

		}
		/// <summary>
		/// In grid mode and not editing, the box claims no input keys, leaving them to the default
		/// dialog-key processing.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			if (!this.Editing)
			{
				if (mbAFGridViewBase)
					return false;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnReadOnlyChanged(EventArgs e)
		{
			base.OnReadOnlyChanged(e);
			ReadOnlyUpdated(this.ReadOnly);
		}

		protected virtual void ReadOnlyUpdated(bool bReadOnly)
		{
		}
				
		/// <summary>
		/// Applies a lock to the child controls: security-aware controls get IsSecurityReadOnly,
		/// text boxes get ReadOnly, and anything else except tab controls and buttons is disabled.
		/// </summary>
		protected virtual void OnUpdateSecurity(bool bLocked)
		{
			#region Update_security_of_child_controls___
			foreach (Control aControl in this.Controls)
			{
				if (aControl != null)
				{
					IAFControlSecurity isecControl = aControl as IAFControlSecurity;
					if (isecControl != null)
					{
						isecControl.IsSecurityReadOnly = bLocked;
					}
					else
					{
						TextBox textBox = aControl as TextBox;
						if (textBox != null)
						{
							textBox.ReadOnly = bLocked;
						}
						else
						{
							if (!(aControl is System.Windows.Forms.TabControl) &&
								!(aControl is System.Windows.Forms.Button))
							{
								aControl.Enabled = !bLocked;
							}
						}
					}
				}
			}
			#endregion Update_security_of_child_controls___

		}
		#endregion _____Sink_Overides_____....__

		#region ....._____Control_Action_____....__

		/// <summary>
		/// Writing through Text goes through EditedObjectString, so unless
		/// AllowTextChangedEventOnTextChange is set, the removal is treated as a programmatic
		/// update.
		/// </summary>
		public void ClearSelectedText()
		{
			if (this.SelectionStart >= 0)
			{
				if (this.SelectionLength > 0)
				{
					this.Text = this.Text.Remove(SelectionStart, this.SelectionLength);
				}
			}
		}
		#endregion ......_Control_Action_____....__

		#region Private_MaxCharForRect_____....__

		/// <summary>
		/// For a text of 100 or more characters, counts how many characters fit in the width of
		/// limit after the width of additionalText is reserved. It returns int.MaxValue when more
		/// than two font heights of width remain after the whole text, and otherwise the fitting
		/// count minus 2. For example, 1000 pixels with a 12-pixel ellipsis leaves 988; at 7 pixels
		/// per character, 141 characters fit with 1 pixel left, so 139 is returned. A null graphics
		/// or font gives 100.
		/// </summary>
		internal static int MaxCharactersForRect(Graphics graphics, Font font, ref string text,
			string additionalText, Rectangle limit)
		{

			int maxCount = AFTextBoxCtrl.kMaximumToolTipTextLength;

			#region Validate_Parameters__
			if (graphics == null)
				return maxCount;
			if (string.IsNullOrEmpty(text) || text.Length < AFTextBoxCtrl.kMaximumToolTipTextLength)
			{
				return text.Length;
			}
			maxCount = AFTextBoxCtrl.kMaximumToolTipTextLength;
			#endregion Validate_Parameters__

			#region Try_to_get_Remaining_Size__
			#region Try_to_get_Remaining_Size__
			try
			{
				if (font == null)
					return maxCount;
				int remainCount = 0;
				int remWidth = 0;

				if (!string.IsNullOrEmpty(additionalText))
				{
					if (!string.IsNullOrEmpty(additionalText))
					{
						remWidth = AFTextBoxCtrl.GetRemainingWidth(graphics, additionalText,
							limit.Size, font, ref remainCount);
						limit = new Rectangle(limit.Left, limit.Top,
							Math.Max(0, remWidth), limit.Height);

					}
				}
				// GetRemainingWidth resets maxCount and then fills it with the number of
				// characters that fit.
				remWidth = AFTextBoxCtrl.GetRemainingWidth(graphics, text, limit.Size, font, ref maxCount);
				if (remWidth > 2 * font.Height)
					return int.MaxValue;
				maxCount -= 2;
			}
			#endregion Try_to_get_Remaining_Size__
			#region Catch...__
			catch (System.Exception) { }
			#endregion Catch...__

			#endregion Try_to_get_Remaining_Size__
			#region Adjust_Invalid_Max_Count__
			if (maxCount <= 0)
				return 0;
			return maxCount;
			#endregion Adjust_Invalid_Max_Count__
		}

		/// <summary>
		/// Uses the screen rectangle of the control, or of the whole screen when control is null. A
		/// result of zero or less falls back to 100.
		/// </summary>
		internal static int MaxCharactersForScreen(Graphics graphics, Font font,
			Control control, ref string text, string additionalText)
		{
			int maxCount = AFTextBoxCtrl.kMaximumToolTipTextLength;

			#region Validate_Parameters__
			if (graphics == null)
				return maxCount;
			if (string.IsNullOrEmpty(text) || text.Length < AFTextBoxCtrl.kMaximumToolTipTextLength)
			{
				return text.Length;
			}
			maxCount = AFTextBoxCtrl.kMaximumToolTipTextLength;
			#endregion Validate_Parameters__

			#region Try_to_get_Remaining_Size__
			#region Try_to_get_Remaining_Size__
			try
			{
				if (font == null)
					return maxCount;

				Rectangle limit = (control != null) ? DrawingHelper.GetScreenRectangle(control) :
					DrawingHelper.GetTotalScreenRectangle();
				maxCount = MaxCharactersForRect(graphics, font, ref text, additionalText, limit);
			}
			#endregion Try_to_get_Remaining_Size__
			#region Catch...__
			catch (System.Exception) { }
			#endregion Catch...__

			#endregion Try_to_get_Remaining_Size__
			#region Adjust_Invalid_Max_Count__
			if (maxCount <= 0)
				return AFTextBoxCtrl.kMaximumToolTipTextLength;
			return maxCount;
			#endregion Adjust_Invalid_Max_Count__
		}
		/// <summary>
		/// Caches the limit across calls. Texts under 100 characters return 100 without measuring.
		/// The limit is measured again when none is cached, when the text starts differently from
		/// the last text, or when the cached font is shorter than the font passed, in which case
		/// the shorter cached font is used. Otherwise the cached value is returned.
		/// </summary>
		protected int MaxCharactersForScreen(Font font, Control control, ref string text,
			string additionalText)
		{
			#region No_MaxCharForScreen_when_Text_is_Null_or_TextLenght_Is_Less_Than_Max__
			if (string.IsNullOrEmpty(text) || text.Length < AFTextBoxCtrl.kMaximumToolTipTextLength)
			{
				return AFTextBoxCtrl.kMaximumToolTipTextLength;
			}
			#endregion No_MaxCharForScreen_when_Text_is_Null_or_TextLenght_Is_Less_Than_Max__
			#region Get_Max_CharForScreen_when_Text_TextLength__
			#region Try_gGet_Max_CharForScreen_when_Text_TextLength__
			Graphics g = null;
			#region Try_get_Graphics__
			try
			{
				g = CreateGraphics();
				#region Validate_Parameters__
				bool bFontReplaced = false;
				if (font == null)
					return AFTextBoxCtrl.kMaximumToolTipTextLength;
				if (mMaxCharactersForScreenFont != null &&
					(mMaxCharactersForScreenFont.Height < font.Height))
				{
					font = mMaxCharactersForScreenFont;
					bFontReplaced = true;
				}

				#region If_New_Text_Force_Update_of_Char_Allowed_for_Screen__
				bool bForceUpdate = false;
				if (mStartText != null)
				{
					if (!text.StartsWith(mStartText))
						bForceUpdate = true;
				}
				// Text is at least 100 characters long here, so taking five characters is within
				// range.
				mStartText = text.Substring(0, 5);
				#endregion If_New_Text_Force_Update_of_Char_Allowed_for_Screen__

				#endregion Validate_Parameters__
				if (mMaxCharactersForScreen <= 0 || bFontReplaced || bForceUpdate)
				{
					#region Get_Graphics_and_Get_MaxCharactersForScreen__
					mMaxCharactersForScreenFont = font;
					mMaxCharactersForScreen = MaxCharactersForScreen(g, font, control, ref text,
						additionalText);
					#endregion Get_Graphics_and_Get_MaxCharactersForScreen__
				}
			}
			#endregion Try_get_Graphics__
			#region Catch...__
			catch (System.Exception) { }
			#endregion Catch...__
			#region Finally_Cleanup__
			finally
			{
				if (g != null)
				{
					g.Dispose();
					g = null;
				}
			}
			#endregion Finally_Cleanup__

			#endregion Try_gGet_Max_CharForScreen_when_Text_TextLength__
			#endregion Get_Max_CharForScreen_when_Text_TextLength__
			#region Adjust_Invalid_Max_Count__
			if (mMaxCharactersForScreen <= 0)
				return AFTextBoxCtrl.kMaximumToolTipTextLength;
			return mMaxCharactersForScreen;
			#endregion Adjust_Invalid_Max_Count__
		}

		/// <summary>
		/// Fits characters one by one into size.Width. Each character is measured alone without
		/// padding, and a repeated character reuses the previous width, so "aaa" is measured once.
		/// The loop stops before a character that would reach or pass the width. count receives the
		/// number of characters that fit, and the leftover pixels are returned.
		/// </summary>
		private static int GetRemainingWidth(Graphics graphics, string text, Size size, Font font,
			ref int count)
		{
			count = 0;
			#region Validate_Parameters__
			if (graphics == null || font == null || size.IsEmpty || string.IsNullOrEmpty(text))
				return 0;
			#endregion Validate_Parameters__

			int charWidth = 0;
			char previous = '\0';
			int consumed = 0;

			#region Get_Remaining_Width__
			int remainWidth = size.Width;
			foreach (char ch in text)
			{
				#region Get_Width__
				int wid = charWidth;

				if (ch != previous)
				{
					wid = TextRenderer.MeasureText(graphics, ch.ToString(), font, size,
						TextFormatFlags.NoPadding).Width;
				}
				#endregion Get_Width__
				#region If_Width_Exceeds_break__
				if (wid + consumed >= remainWidth)
					break;
				#endregion If_Width_Exceeds_break__
				#region Adjust_Values__
				charWidth = wid;
				++count;
				consumed += wid;
				previous = ch;
				#endregion Adjust_Values__
			}
			remainWidth -= consumed;
			return remainWidth;
			#endregion Get_Remaining_Width__

		}
		#endregion Private_MaxCharForRect_____....__

		#region Private_Properties_Variables_____....__

		/// <summary>
		/// Returns the cached string when there is one. Otherwise the full text is cut to as many
		/// characters as fit on screen in the tooltip font, plus an ellipsis; a text under 100
		/// characters gets a limit of 100 and stays whole.
		/// </summary>
		private string GetToolTipText()
		{

			#region Return_if_already_set__
			if (mToolTipText != null)
				return mToolTipText;
			#endregion Return_if_already_set__
			#region Set_TT_Text_to_Text_Base_on_Screen__
			mToolTipText = Text;
			int maxCount = MaxCharactersForScreen(DrawingHelper.GetToolTipFont(), this, ref mToolTipText,
				OSIsoft.AF.UI.Properties.NonTranslatable.MENU_DotDotDot);
			#endregion Set_TT_Text_to_Text_Base_on_Screen__
			#region Adjust_for_Max_Count_or_Audit_Information_______...__
			if (mToolTipText.Length > maxCount)
				mToolTipText = mToolTipText.Substring(0, maxCount) + OSIsoft.AF.UI.Properties.NonTranslatable.MENU_DotDotDot;
			#endregion Adjust_for_Max_Count_or_Audit_Information_______...__
			return mToolTipText;
		}

		/// <summary>
		/// Every assignment schedules a tooltip refresh, so re-enabling applies any change that was
		/// held back.
		/// </summary>
		internal bool ToolTipEnabled
		{
			get { return this.mToolTipEnabled; }
			set
			{
				this.mToolTipEnabled = value;
				this.UpdateToolTip = true;
			}
		}

		protected bool ExceedsMaximumTextLength
		{
			get { return this.mExceedsMaximumTextLength; }
			set
			{
				this.mExceedsMaximumTextLength = value;
				base.ReadOnly = this.ReadOnly || mExceedsMaximumTextLength;
			}
		}

		/// <summary>
		/// The caller's choice is kept separately, so truncation can force the native box read-only
		/// and clearing the truncation brings back what the caller asked for.
		/// </summary>
		public bool ReadOnly
		{
			get { return mReadOnly; }
			set
			{
				mReadOnly = value;
				base.ReadOnly = value ||	ExceedsMaximumTextLength;
			}
		}

		protected bool UpdateToolTip
		{
			get { return mUpdateToolTip; }
			set
			{
				mUpdateToolTip = value;
				if (value)
				{
					SetPostProcessEvent();
				}
			}
		}

		protected bool TextUpdating
		{
			get { return this.mbTextUpdating; }
			set { mbTextUpdating = value; }
		}

		protected bool DoNotAllowChanges
		{
			get { return mDoNotAllowChanges; }
			set { mDoNotAllowChanges = value; }
		}

		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public bool AllowTextChangedEventOnTextChange
		{
			get { return mAllowTextChangedEventOnTextChange; }
			set { mAllowTextChangedEventOnTextChange = value; }
		}

		/// <summary>
		/// Hides the base Text. Reading returns the full, untruncated value, and writing keeps the
		/// editing state while going through EditedObjectString. Code that reaches this control
		/// through a TextBox or Control reference uses the base Text instead.
		/// </summary>
		public new virtual string Text
		{
			get { return EditedObjectString; }
			set
			{
				if (DoNotAllowChanges)
					return;
				bool bWasEditing = Editing;
				try
				{
					if (!AllowTextChangedEventOnTextChange)
						TextUpdating = true;
					EditedObjectString = value;
				}
				finally
				{
					SetEditing(bWasEditing);
					TextUpdating = false;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public virtual bool PreventEditingSet
		{
			get { return mPreventEditingSet; }
			set
			{
				if (value)
				{
					if (this.DuringValidation)
						mPreventEditingSet = value;
				}
				else
				{
					mPreventEditingSet = value;
				}
			}
		}

		protected int SavedSelectionStart
		{
			get { return mSavedSelectionStart; }
			set { mSavedSelectionStart = value; }
		}

		protected bool DuringValidation { get; set; }
		#endregion Private_Properties_Variables_____....__

		#region ____Input_Accessors_and_Event_Override_____...______
		/// <summary>
		/// When ParentValidates is set, the base call is skipped, so no Validating event is raised
		/// and editing is left alone. Otherwise editing stays on exactly when a handler canceled,
		/// and TextHasChanged follows the editing state.
		/// </summary>
		protected override void OnValidating(CancelEventArgs e)
		{
			#region Try..._____Validation_____...__
			#region Try..._____Validation_____...__
			try
			{
				DuringValidation = true;
				if (!ParentValidates)
				{
					base.OnValidating(e);
					if (ResetEditingOnValidation)
					{
						if (!PreventEditingSet)
							SetEditing(e.Cancel);
						TextHasChanged = mbEditing;
					}
				}
			}
			#endregion Try..._____Validation_____...__
			#region Finally_Cleanup__
			finally
			{
				DuringValidation = false;
				PreventEditingSet = false;
			}
			#endregion Finally_Cleanup__
			#endregion Try..._____Validation_____...__
		}
		/// <summary>
		/// Changes made for scroll adjustment are ignored entirely. BeforeTextChanged is raised for
		/// every other change, but a programmatic update stops right after it. A user edit starts
		/// editing, schedules a tooltip refresh, then raises TextChanged and AfterTextChanged in
		/// that order.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			if (AdjustingScrollDueToSizeChange)
				return;
			#region Preprocess_________...__
			OnBeforeTextChanged(e);
			if (this.TextUpdating)
				return;
			SetEditing(true);
			mbTextHasChanged = true;
			if (!UpdateToolTip)
			{
				if (this.Text != null)
					UpdateToolTip = true;
			}
			#endregion Preprocess_________...__
			#region Execute_Base_________...__

			base.OnTextChanged(e);

			#endregion Execute_Base_________...__
			#region Post_Process_________...__

			OnAfterTextChanged(e);

			#endregion Post_Process_________...__

		}

		/// <summary>
		/// Sends the full text and the grid cell to the Commit handlers and returns whether they
		/// reported success.
		/// </summary>
		protected bool IssueCommit()
		{
			CommitEventArgs oEvent = new CommitEventArgs(this.Text, null, Cell);

			OnCommit(oEvent);
			return oEvent.CommitSuccessful;
		}

		/// <summary>
		/// Escape cancels when the cancel key is not ignored, or when IssueCancelIfEditing is set
		/// and editing is on; otherwise it passes on. Enter is taken only when the box does not
		/// accept returns. It commits according to the commit mode and always moves the caret to
		/// the end. F2 opens the visualizer when the button is visible or the cue hint is on.
		/// Ctrl+V always pastes and is reported as handled.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
		[SecurityPermission(SecurityAction.InheritanceDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			bool executed = true;
			switch (keyData)
			{
				case Keys.Escape:
					if (!IgnoreCancelKey || (IssueCancelIfEditing && Editing))
					{
						this.OnCancelEdit(EventArgs.Empty);
					}
					else
					{
						executed = false;
					}
					break;
				case Keys.Return:
					// A multi-line box that accepts returns leaves Enter to the base class so it
					// can insert a new line.
					executed = !this.Multiline || !AcceptsReturn;
					if (executed)
					{
						bool gotCommit = false;
						try
						{
							if (CommitOnEnterKeyOnlyOnEditing)
							{
								executed = this.Editing;
								if (executed)
								{
									gotCommit = true;
									IssueCommit();
								}
							}
							else
							{
								if (CommitOnEnterKey)
								{
									IssueCommit();
								}
							}
						}
						finally
						{
							#region Set_the_Scroll_to_the_Bottom__
							// Runs in finally, so the caret moves to the end even if a Commit
							// handler throws.
							this.SelectionStart = this.Text.Length;
							this.SelectionLength = 0;
							#endregion Set_the_Scroll_to_the_Bottom__
						}
						// With the defaults (single line, IgnoreCancelKey on, CommitOnEnterKey
						// on), Enter commits and then returns false, so the key continues to
						// normal processing. Only a commit made in editing-only mode reports the
						// key as handled here.
						if ((this.Multiline) || (IgnoreCancelKey))
						{
							if (!gotCommit)
								return false; // cancel processing
						}
					}
					break;
				case Keys.F2:
					if (afDropDownButtonCtrl.Visible || DisplayTextVisualizerCue)
						DisplayTextVisualizer();
					else
						executed = false;
					break;
				default:
					executed = false;
					break;
			}
			#region Check_is_CTRL__V__
			// Checked after the switch and independent of it; the paste goes through base.Paste,
			// and returning true stops further command-key processing.
			if (keyData == (Keys.V | Keys.Control))
			{
				base.Paste();
				return true; // stop processing
			}
			#endregion Check_is_CTRL__V__

			if (!executed)
			{
				// allow user to input
				executed = base.ProcessCmdKey(ref msg, keyData);
			}
			return executed;
		}
		#endregion End_of_Input_Accessors_and_Event_Override_____...______

		/// <summary>
		/// Opens a modal dialog on the full text, using ActualText when the value is truncated, and
		/// respects ReadOnly. On OK, the text is written back through Text, which truncates it
		/// again if it is still too long, and editing starts. Errors are swallowed.
		/// </summary>
		private void DisplayTextVisualizer()
		{
			try
			{
				toolTip.Hide(this);
				using (TextVisualizerDialog textVisualizerDialog = new TextVisualizerDialog())
				{
					textVisualizerDialog.ReadOnly = this.ReadOnly;
					textVisualizerDialog.EditText = (mActualText == null) ? this.Text : this.mActualText;
					if (textVisualizerDialog.ShowDialog(this) == DialogResult.OK)
					{
						this.Text = textVisualizerDialog.EditText;
						SetEditing(true);
					}
				}
			}
			catch (System.Exception) { }
		}

		private void textVisualizerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			DisplayTextVisualizer();
		}

		#region Component Designer generated code

		/// <summary>
		/// The button starts hidden, 20x20, without causing validation, and as a child of this
		/// control until SetDropDownVisibility moves it; the constructor replaces the placeholder
		/// menu text.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.textVisualizerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.afDropDownButtonCtrl = new AFDropDownButtonCtrl();
			this.SuspendLayout();
			// 
			// afDropDownButtonCtrl
			// 
			this.afDropDownButtonCtrl.ButtonText = "";
			this.afDropDownButtonCtrl.Location = new System.Drawing.Point(255, 21);
			this.afDropDownButtonCtrl.Margin = new System.Windows.Forms.Padding(0);
			this.afDropDownButtonCtrl.Name = "afDropDownButtonCtrl";
			this.afDropDownButtonCtrl.Size = new System.Drawing.Size(20, 20);
			this.afDropDownButtonCtrl.TabIndex = 0;
			this.afDropDownButtonCtrl.TransparentColor = System.Drawing.Color.Magenta;
			this.afDropDownButtonCtrl.CausesValidation = false;
			this.afDropDownButtonCtrl.Visible = false;
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.textVisualizerToolStripMenuItem});
			this.contextMenuStrip.Name = "contextMenuStrip";
			this.contextMenuStrip.Size = new System.Drawing.Size(108, 48);
			// 
			// textVisualizerToolStripMenuItem
			// 
			this.textVisualizerToolStripMenuItem.Name = "textVisualizerToolStripMenuItem";
			this.textVisualizerToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.textVisualizerToolStripMenuItem.Text = "Item 1";
			this.textVisualizerToolStripMenuItem.Click += new System.EventHandler(this.textVisualizerToolStripMenuItem_Click);
			// 
			// AFTextBoxCtrl
			// 
			this.Controls.Add(this.afDropDownButtonCtrl);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
