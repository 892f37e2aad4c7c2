/*
 * A Windows Forms control where the user enters the criteria for an event frame search and which
 * packs them into an AFEventFrameCriteria object. The criteria are the search type, start and end
 * times, name, description, search root, category, template, minimum and maximum durations, and up
 * to three attribute value queries. Each property keeps a backing value. UI handlers copy control
 * text into those values and raise CriteriaChanged, and setting EventFrameCriteria pushes a saved
 * criteria object back into the properties and refills the combos. Deferred work is requested
 * through the UpdateFields, InitializeControls and RelayOutTheSearchControls flags, whose setters
 * call SetPostProcessEvent; the post-process overrides clear each flag and then do the work. Font
 * and size changes set GeneralWorkRequired, and DoGeneralWork recomputes positions and widths.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Control for entering the criteria of an event frame search.
	/// </summary>
	#region Search Operator Control
	class AFEventFrameSearchCriteria : AFBaseEventControl
	{
		#region Construction

		/// <summary>
		/// Constructor
		/// </summary>
		public AFEventFrameSearchCriteria()
		{
			// InitializeComponent has to run first: every statement below uses the
			// designer-created child controls, and they are null until it has run.
			InitializeComponent();

			txtSearchRoot.IgnoreCancelKey = true;

			txtStartTime.ShowTimesHelpContext = true;
			txtEndTime.ShowTimesHelpContext = true;
			// The pickers start at kStartTime and kEndTime, the relative AF time strings "*-30d"
			// and "*+1d" (thirty days before now and one day after now).
			txtStartTime.Text = kStartTime;
			txtEndTime.Text = kEndTime;
			txtStartTime.IssueCancelIfEditing = true;
			txtEndTime.IssueCancelIfEditing = true;

			// AddNewLabelColumn may return null, which the checks allow for. Otherwise label2 and
			// labelSearchEnd share one label column, and label5, label1, label3 and label4 share
			// another.
			List<Control> labels = AddNewLabelColumn(label2);
			if (labels != null)
			{
				labels.Add(labelSearchEnd);
			}

			labels = AddNewLabelColumn(label5);
			if (labels != null)
			{
				labels.Add(label1);
				labels.Add(label3);
				labels.Add(label4);
			}

			// These labels are left out of the base class's layout adjustment because
			// DoGeneralWork and RelayOutSearchControls measure and move them directly.
			AddExcludedFromLayoutAdjustmentControl(label7);
			AddExcludedFromLayoutAdjustmentControl(label2);
			AddExcludedFromLayoutAdjustmentControl(labelSearchEnd);
			AddExcludedFromLayoutAdjustmentControl(label5);
			AddExcludedFromLayoutAdjustmentControl(label1);
			AddExcludedFromLayoutAdjustmentControl(label3);
			AddExcludedFromLayoutAdjustmentControl(label4);

			txtSearchRoot.TextCue = Properties.Resources.LABEL_AdvancedFindSearchRootEventFrameTextCue;

			// All three attribute query rows feed one handler, which re-raises this control's own
			// FieldUpdated event.
			afSearchOperationCtrl1.FieldUpdated += new AFSearchOperationCtrl.FieldUpdatedEventHandler(afSearchOperationCtrl_FieldUpdated);
			afSearchOperationCtrl2.FieldUpdated += new AFSearchOperationCtrl.FieldUpdatedEventHandler(afSearchOperationCtrl_FieldUpdated);
			afSearchOperationCtrl3.FieldUpdated += new AFSearchOperationCtrl.FieldUpdatedEventHandler(afSearchOperationCtrl_FieldUpdated);

			// The designer turns the find button on for both duration edits; here it is turned off
			// again and their text is treated as an AF time span.
			afQueryMinimum.ShowFindButton = false;
			afQueryMinimum.UseAsAFTimeSpan = true;
			afQueryMaximum.ShowFindButton = false;
			afQueryMaximum.UseAsAFTimeSpan = true;

			// Validating on either duration edit checks the span and, if it is valid, commits the
			// text to the matching duration string property.
			afQueryMinimum.Validating += new System.ComponentModel.CancelEventHandler(afQuery_Validating);
			afQueryMaximum.Validating += new System.ComponentModel.CancelEventHandler(afQuery_Validating);

			txtSearchRoot.InvalidEventFrameFormat = Properties.Resources.ERR_SearchRootNotFound;
		}
		#endregion

		#region Properties

		/// <summary>
		/// The two operators are the only way a duration query is tagged as the minimum or the
		/// maximum. DurationQueries, GetDurationQueries and GetMinAndMaxDuration all route queries
		/// by comparing against these values.
		/// </summary>
		const AFSearchOperator kMinimumSearchOperator = AFSearchOperator.GreaterThanOrEqual;
		const AFSearchOperator kMaximumSearchOperator = AFSearchOperator.LessThanOrEqual;

		bool mIncludeFullSearchChoices;
		/// <summary>
		/// Read by InitializeSearchCombo, which passes its negation to SetSearchCombo when it fills
		/// the search type combo.
		/// </summary>
		internal bool IncludeFullSearchChoices
		{
			get
			{
				return mIncludeFullSearchChoices;
			}
			set
			{
				mIncludeFullSearchChoices = value;
			}
		}

		/// <summary>
		/// These helpers classify a duration query purely by its operator: &gt;= means minimum and
		/// &lt;= means maximum. Any other operator counts as neither.
		/// </summary>
		internal static bool IsMinimumSearchOperator(AFSearchOperator searchOperator)
		{
			return (searchOperator == kMinimumSearchOperator);
		}

		internal static bool IsMaximumSearchOperator(AFSearchOperator searchOperator)
		{
			return (searchOperator == kMaximumSearchOperator);
		}

		internal static bool IsMinimumDuration(AFDurationQuery durationQuery)
		{
			return IsMinimumSearchOperator(durationQuery.Operator);
		}

		internal static bool IsMaximumDuration(AFDurationQuery durationQuery)
		{
			return IsMaximumSearchOperator(durationQuery.Operator);
		}

		/// <summary>
		/// Both outputs are cleared first, so every false return leaves them empty. The array must
		/// hold exactly two queries. For [&gt;= 1h, &lt;= 2h], both strings are set and the method
		/// returns true. For [&gt;= 1h, &gt;= 2h], the second query overwrites the minimum and the
		/// maximum stays empty, so it returns false. Queries with other operators are ignored.
		/// </summary>
		internal static bool GetMinAndMaxDuration(AFDurationQuery[] queries, 
			ref string minimum, ref string maximum)
		{
			minimum = string.Empty;
			maximum = string.Empty;

			if ((queries == null) || (queries.Length != 2))
			{
				return false;
			}

			foreach (AFDurationQuery durationQuery in queries)
			{
				if (IsMinimumDuration(durationQuery))
				{
					minimum = AFDurationControl.ConvertString(durationQuery.Duration.ToString());
				}
				else if (IsMaximumDuration(durationQuery))
				{
					maximum = AFDurationControl.ConvertString(durationQuery.Duration.ToString());
				}
			}

			return ((!string.IsNullOrEmpty(minimum)) && (!string.IsNullOrEmpty(maximum)));
		}

		internal Control GetTemplateControl()
		{
			return cmbTemplate;
		}

		/// <summary>
		/// Keeps the current minimum width and sets the minimum height to the bottom of the
		/// template combo plus its bottom margin. The control can then not be shrunk so far that
		/// the template combo is cut off.
		/// </summary>
		internal void MinimizeToTemplateBottom()
		{
			this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, cmbTemplate.Bottom + cmbTemplate.Margin.Bottom);
		}

		/// <summary>
		/// A span that fails ValidTimeSpan cancels validation, so the edit keeps focus, and nothing
		/// is stored. If ValidTimeSpan accepted the field after clearing it, the empty text is
		/// stored, and CriteriaChanged is raised in both accepted cases.
		/// </summary>
		private void afQuery_Validating(object sender, CancelEventArgs e)
		{
			AFDurationQueryCtrl ctrl = sender as AFDurationQueryCtrl;

			if (ctrl != null)
			{
				if (!ValidTimeSpan(ctrl))
				{
					e.Cancel = true;
					return;
				}
				// Any edit other than afQueryMinimum is treated as the maximum edit.
				if (object.Equals(ctrl, afQueryMinimum))
				{
					MinimumDurationQueryString = ctrl.Text;
				}
				else
				{
					MaximumDurationQueryString = ctrl.Text;
				}
			
				OnCriteriaChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// A null control counts as valid. On invalid text, the user is asked to retry or cancel:
		/// Cancel clears the field and accepts it, while Retry returns false so Validating keeps
		/// focus. If ValidTimeSpan throws, the exception is shown and false is returned. The wait
		/// cursor is always reset in finally.
		/// </summary>
		private bool ValidTimeSpan(AFDurationQueryCtrl queryCtrl)
		{
			if (queryCtrl == null)
			{
				return true;
			}

			bool bValid = false;

			try
			{
				this.Cursor = Cursors.WaitCursor;
				bValid = queryCtrl.ValidTimeSpan;
				if (!bValid)
				{
					if (DialogResult.Cancel == DisplayRetryCancel(queryCtrl, null,
						Properties.Resources.ERR_InvalidTimeSpanSyntax))
					{
						bValid = true;
						UpdateQueryField(queryCtrl, string.Empty);
					}
				}
			}
			catch (Exception ex)
			{
				DisplayRetryCancel(queryCtrl, null, ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}

			return bValid;
		}

		/// <summary>
		/// A null text is treated as empty. Any control that is not afQueryMinimum gets its text
		/// written to afQueryMaximum.
		/// </summary>
		private void UpdateQueryField(AFDurationQueryCtrl queryCtrl, string text)
		{
			if (queryCtrl == null)
			{
				return;
			}

			if (text == null)
			{
				text = string.Empty;
			}

			if (queryCtrl == afQueryMinimum)
			{
				afQueryMinimum.Text = text;
			}
			else
			{
				afQueryMaximum.Text = text;
			}
		}
		private void afSearchOperationCtrl_FieldUpdated(object sender, EventArgs e)
		{
			OnFieldUpdated(e);
		}

		/// <summary>
		/// Always returns three entries, in row order 1, 2, 3, including rows the user left
		/// untouched.
		/// </summary>
		AFAttributeValueQuery[] GetAttributeValueQueries()
		{
			List<AFAttributeValueQuery> valueQueries = new List<AFAttributeValueQuery>();
			valueQueries.Add(afSearchOperationCtrl1.AttributeValueQuery);
			valueQueries.Add(afSearchOperationCtrl2.AttributeValueQuery);
			valueQueries.Add(afSearchOperationCtrl3.AttributeValueQuery);
			return valueQueries.ToArray();
		}
		/// <summary>
		/// Returns zero, one or two queries, minimum first. A side is only included when its text
		/// is non-empty and parses as a span. For example, a minimum of "1h" and an empty maximum
		/// give a single &gt;= query.
		/// </summary>
		AFDurationQuery[] GetDurationQueries()
		{
			List<AFDurationQuery> queries = new List<AFDurationQuery>();

			if ((!string.IsNullOrEmpty(afQueryMinimum.Text))  && afQueryMinimum.ValidTimeSpan)
			{
				queries.Add(afQueryMinimum.DurationQuery(kMinimumSearchOperator));
			}
			if ((!string.IsNullOrEmpty(afQueryMaximum.Text)) && afQueryMaximum.ValidTimeSpan)
			{
				queries.Add(afQueryMaximum.DurationQuery(kMaximumSearchOperator));
			}

			return queries.ToArray();
		}

		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		[Description("Gets or sets the AF duration queries used in the search.")]
		[Category("AF")]
		public AFDurationQuery[] DurationQueries
		{
			get
			{
				// Each read rebuilds the array from the edits and overwrites the stored field, so
				// a value assigned earlier is not returned as-is.
				mDurationQueries = GetDurationQueries();
				return mDurationQueries;
			}
			set
			{
				// Each incoming query is routed by its operator; if two share an operator, the
				// later one wins. A side that has no query is reset to a default AFDurationQuery.
				// A null array leaves both edits unchanged.
				mDurationQueries = value;
				bool bMinimum = false;
				bool bMaximum = false;
				if (value != null)
				{
					foreach (AFDurationQuery query in value)
					{
						if (query.Operator == kMinimumSearchOperator)
						{
							afQueryMinimum.SetTimeSpan(query);
							bMinimum = true;
						}
						else if (query.Operator == kMaximumSearchOperator)
						{
							afQueryMaximum.SetTimeSpan(query);
							bMaximum = true;
						}
					}
					if (!bMinimum)
					{
						afQueryMinimum.SetTimeSpan(new AFDurationQuery());
					}
					if (!bMaximum)
					{
						afQueryMaximum.SetTimeSpan(new AFDurationQuery());
					}
				}
			}
		}

		string mMinimumDurationQueryString;

		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		[Description("Gets or sets the minimum duration query string used in the search.")]
		[Category("AF")]
		public string MinimumDurationQueryString
		{
			get
			{
				// The getter returns the edit's current text and updates the cached copy when the
				// two differ under a current-culture comparison.
				if (!string.Equals(afQueryMinimum.Text, mMinimumDurationQueryString, StringComparison.CurrentCulture))
				{
					mMinimumDurationQueryString = afQueryMinimum.Text;
				}
				return mMinimumDurationQueryString;
			}
			set
			{
				// Only non-empty values are pushed into the edit, so assigning null or "" does not
				// clear it. The next read then returns the edit's text again.
				mMinimumDurationQueryString = value;
				if (!string.IsNullOrEmpty(value))
				{
					afQueryMinimum.SetTimeSpan(value);
				}
			}
		}

		string mMaximumDurationQueryString;

		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		[Description("Gets or sets the maximum duration query string used in the search.")]
		[Category("AF")]
		public string MaximumDurationQueryString
		{
			get
			{
				// Same caching rule as the minimum: the edit's text wins over the cached string.
				if (!string.Equals(afQueryMaximum.Text, mMaximumDurationQueryString, StringComparison.CurrentCulture))
				{
					mMaximumDurationQueryString = afQueryMaximum.Text;
				}
				return mMaximumDurationQueryString;
			}
			set
			{
				// As with the minimum, an empty value is cached but never written to the edit.
				mMaximumDurationQueryString = value;
				if (!string.IsNullOrEmpty(value))
				{
					afQueryMaximum.SetTimeSpan(value);
				}
			}
		}

		AFAttributeValueQuery[] mAttributeValueQueries;

		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		[Description("Gets or sets the array of attribute value queries. Currently the maximum length accepted is 3.")]
		[Category("AF")]
		public AFAttributeValueQuery[] AttributeValueQueries
		{
			get
			{
				mAttributeValueQueries = GetAttributeValueQueries();
				return mAttributeValueQueries;
			}
			set
			{
				// Rows are filled by position, and entries past the third are ignored. Missing
				// rows get one shared default query. For example, a two-element array fills rows 1
				// and 2, and row 3 receives the default; a null array resets all three rows.
				mAttributeValueQueries = value;
				AFAttributeValueQuery defaultQuery = new AFAttributeValueQuery();
				if ((value != null) && (value.Length >= 1))
				{
					afSearchOperationCtrl1.AttributeValueQuery = value[0];
				}
				else
				{
					afSearchOperationCtrl1.AttributeValueQuery = defaultQuery;
				}
				if ((value != null) && (value.Length >= 2))
				{
					afSearchOperationCtrl2.AttributeValueQuery = value[1];
				}
				else
				{
					afSearchOperationCtrl2.AttributeValueQuery = defaultQuery;
				}
				if ((value != null) && (value.Length >= 3))
				{
					afSearchOperationCtrl3.AttributeValueQuery = value[2];
				}
				else
				{
					afSearchOperationCtrl3.AttributeValueQuery = defaultQuery;
				}
			}
		}

		/// <summary>
		/// Returns the template of the first row, in order 1, 2, 3, that holds a valid attribute
		/// value query, or null when no row does.
		/// </summary>
		AFElementTemplate GetOperationControlsTemplate()
		{
			if (afSearchOperationCtrl1.IsValidAttributeValueQuery)
			{
				return afSearchOperationCtrl1.ElementTemplate;
			}
			if (afSearchOperationCtrl2.IsValidAttributeValueQuery)
			{
				return afSearchOperationCtrl2.ElementTemplate;
			}
			if (afSearchOperationCtrl3.IsValidAttributeValueQuery)
			{
				return afSearchOperationCtrl3.ElementTemplate;
			}
			return null;
		}

		/// <summary>
		/// True when no row holds a valid query. chkSearchByAttributes_CheckedChanged uses this to
		/// decide whether the rows should receive the selected template.
		/// </summary>
		bool OperationControlsUninitialized()
		{
			if (GetOperationControlsTemplate() == null)
			{
				return true;
			}
			return false;
		}
		#endregion

		#region Form Handling
		/// <summary>
		/// Handle the font changed event.
		/// </summary>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);
			// Only marks layout as needed; DoGeneralWork does the repositioning later.
			GeneralWorkRequired = true;
		}

		/// <summary>
		/// Handle the resize event.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			GeneralWorkRequired = true;
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Used to do last minute general layout.
		/// </summary>
		protected override void DoGeneralWork()
		{
			// Layout is split into independent try blocks that swallow exceptions, so a failure in
			// one step does not skip the later steps. SuspendLayout is called in the first block
			// and ResumeLayout in the last finally. Nothing runs when AutoLayoutChildren is off.
			base.DoGeneralWork();

			if (!AutoLayoutChildren)
			{
				return;
			}

			try
			{
				this.SuspendLayout();

				// Find the right edges of the controls:
				List<Control> inputControls = new List<Control> { labelSearch, label2, labelSearchEnd };
				List<Control> rightControls = new List<Control> { cmbSearch, txtStartTime, txtEndTime };
				List<Control> leftControls  = new List<Control> { chkSearchByAttributes, chkSearchSubEventFrames };
				// The right controls start at the furthest right edge, plus margin, of the search
				// labels. The checkboxes are placed so the widest one ends at the control width
				// minus the largest right margin. For example, label edge 80 + 3 = 83, Width 500,
				// margin 3 and a widest checkbox of 120 give checkbox left 377 and right-control
				// width 377 - 3 - 83 = 291.
				int maxInputControlRight    = inputControls.Max(c => c.Right + c.Margin.Right);
				int minLeftControlLeft      = leftControls.Min(c => this.Width - c.Margin.Right)
													- leftControls.Max(c => c.Width);

				int maxRightControlMargin   = rightControls.Max(c => c.Margin.Right);
				int currentLeftWidth        = minLeftControlLeft - maxRightControlMargin - maxInputControlRight;

				foreach (Control c in rightControls)
				{
					c.Left  = maxInputControlRight;
					c.Width = currentLeftWidth;
				}
				foreach (Control c in leftControls)
				{
					c.Left = minLeftControlLeft;
				}

				// ensure centered textboxes
				DrawingHelper.CenterInVertical(chkSearchSubEventFrames, txtStartTime);
				DrawingHelper.CenterInVertical(chkSearchByAttributes,   txtEndTime);

				// fix off-screen adjustments
				if (chkSearchSubEventFrames.Right > this.Width)
				{
					// If the sub-event-frames checkbox still overflows, it loses AutoSize, gets
					// ellipsis text and is narrowed by the overflow.
					int diff = Math.Max(0, chkSearchSubEventFrames.Right - this.Width);
					chkSearchSubEventFrames.AutoSize = false;
					chkSearchSubEventFrames.AutoEllipsis = true;
					chkSearchSubEventFrames.Width -= diff;
				}
				if (txtEndTime.Right > this.Width)
				{
					// The end time picker is narrowed so its right edge is no further than Width.
					txtEndTime.Width -= (txtEndTime.Right - this.Width);
				}

				// when user chooses to hide the name field
				if (HideNameField)
				{
					// Adjust the positions of the existing controls to take the space of label1 and txtName.
					int labelAdjustOffset    = labelDescription.Top - label1.Top;
					// When the name row is hidden, the description row and everything below it
					// move up by the distance between the description row and the name row; labels
					// use the label offset and inputs the input offset. For example,
					// labelDescription at 60 and label1 at 35 move the labels up 25. Later passes
					// compute an offset of zero, so the shift happens only once.
					int txtAdjustOffset      = txtDescription.Top - txtName.Top;

					foreach (var control in new Control[] { labelDescription, labelDurationQuery, label4, label3, labelQueryValues })
					{
						if (control != null)
						{
							control.Top -= labelAdjustOffset;
						}
					}

					foreach (var control in new Control[] { txtDescription, splitContainerDuration, comboCategory, cmbTemplate })
					{
						if (control != null)
						{
							control.Top -= txtAdjustOffset;
						}
					}

					// ensure centered textboxes
					DrawingHelper.CenterInVertical(labelDurationQuery, splitContainerDuration);
					DrawingHelper.CenterInVertical(labelDescription, txtDescription);
				}
			}
			catch (Exception) { }

			try
			{
				// Change the sizes and positions of the minimum and maximum duration edits.

				if (afQueryMinimum.Right > splitContainerDuration.Panel1.Width)
				{
					// The minimum edit is narrowed by its overflow past Panel1 plus one pixel, but
					// never below DrawingHelper.MinimumControlWidth. For example, Right 210 in a
					// 200-wide panel takes 11 off the width.
					int width = afQueryMinimum.Right - splitContainerDuration.Panel1.Width;
					afQueryMinimum.Width = Math.Max(DrawingHelper.MinimumControlWidth, afQueryMinimum.Width - width - 1);
				}
				DrawingHelper.CenterInVertical(labelMinimum, afQueryMinimum);
				DrawingHelper.CenterInVertical(labelMaximum, afQueryMaximum);
			}
			catch (Exception) { }

			try
			{
				if (afQueryMaximum.Right > splitContainerDuration.Panel2.Width)
				{
					// Same rule for the maximum edit inside Panel2.
					int width = afQueryMaximum.Right - splitContainerDuration.Panel2.Width;
					afQueryMaximum.Width = Math.Max(DrawingHelper.MinimumControlWidth, afQueryMaximum.Width - width - 1);
				}
			}
			catch (Exception) { }

			try
			{
				// The left label column is moved to just right of label7 only when that position
				// is right of label5's current left. Both branches track the rightmost label edge,
				// which then has label5's right margin added.
				int labelLefts = label7.Right + label7.Margin.Right;

				List<Control> labels = new List<Control>
				{ 
					label5, 
					label1, 
					labelDescription,
					labelDurationQuery, 
					label4, 
					label3,
					labelQueryValues
				};

				int maxLabelRight = 0;

				// Set the lefts of all the (left column) labels
				if (labelLefts > label5.Left)
				{
					foreach (Control control in labels)
					{
						control.Left = labelLefts;
						if (control.Right > maxLabelRight)
						{
							maxLabelRight = control.Right;
						}
					}
				}
				else
				{
					foreach (Control control in labels)
					{
						if (control.Right > maxLabelRight)
						{
							maxLabelRight = control.Right;
						}
					}
				}

				// Find the right most position of all the labels.
				maxLabelRight += label5.Margin.Right;

				// Place all the left column controls along their right hand edges
				// to line up like tiers on a wedding cake.
				List<Control> controls = new List<Control>();
				controls.Add(txtSearchRoot);
				controls.Add(txtName);
				controls.Add(txtDescription);
				controls.Add(splitContainerDuration);
				controls.Add(comboCategory);
				controls.Add(cmbTemplate);

				foreach (Control widget in controls)
				{
					// Inputs are pushed right to clear the labels but never moved left. A trimmed
					// input's new width is its old width minus (its Right - this.Right) minus both
					// right margins. For example, width 300, Right 520, this.Right 500 and margins
					// 3 and 3 give 300 - 20 - 6 = 274.
					if (maxLabelRight > widget.Left)
					{
						widget.Left = maxLabelRight;
					}
					if ((widget.Right > this.Right) || (Math.Abs(widget.Right - this.Right) < (this.Margin.Right + this.Right)))
					{
						widget.Width = widget.Width - (widget.Right - this.Right) - widget.Margin.Right - this.Margin.Right;
					}
				}
			}
			catch (Exception) { }
			finally
			{
				this.ResumeLayout();
			}
		}

		/// <summary>
		/// Adjust the screen after the localization.
		/// </summary>
		protected override void AdjustTheControlsForLocalization()
		{
			base.AdjustTheControlsForLocalization();
			if (!AutoLayoutChildren)
			{
				return;
			}
			try
			{
				this.SuspendLayout();
				// Only schedules DoGeneralWork; the actual relayout happens there.
				GeneralWorkRequired = true;
			}
			catch (Exception) { }
			finally
			{
				this.ResumeLayout();
			}

			// Localized resources can give the description box a different left edge from the name
			// box, so it is realigned to the name box's left and width.
			if (txtDescription.Left != txtName.Left)
			{
				txtDescription.Left = txtName.Left;
				txtDescription.Width = txtName.Width;
			}
		}

		/// <summary>
		/// Event fired when criteria is changed.
		/// </summary>
		[Description("Event raised when the user changes one or more of the criteria.")]
		[Category("AF")]
		public event CriteriaChangedEventHandler CriteriaChanged;

		/// <summary>
		/// Delegate for the CriteriaChanged event.
		/// </summary>
		public delegate void CriteriaChangedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Event handler for the criteria changed event.
		/// </summary>
		protected virtual void OnCriteriaChanged(EventArgs e)
		{
			// Raised after each committed edit of a criteria field, from the handlers below and
			// from duration validation.
			if (CriteriaChanged != null)
			{
				CriteriaChanged(this, e);
			}
		}

		/// <summary>
		/// Sets or gets the Event Frame Search Root property.
		/// </summary>
		public AFEventFrame SearchRoot
		{
			get
			{
				return mSearchRoot;
			}
			set
			{
				mSearchRoot = value;
			}
		}

		/// <summary>
		/// Holds the start time text while the search is not by time range; StartTime holds it in
		/// time-range mode.
		/// </summary>
		string mAFStartTimeString = String.Empty;

		/// <summary>
		/// Sets or gets the start time string used when not searching by time range.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public string AFStartTimeString
		{
			get
			{
				return mAFStartTimeString;
			}
			set
			{
				mAFStartTimeString = value;
			}
		}

		/// <summary>
		/// Maximum query count
		/// </summary>
		[DefaultValue(1000)]
		[Bindable(false)]
		[Browsable(true)]
		[Description("The maximum query count to return from the query. Only values greater than 0 will be accepted.")]
		[Category("AF")]
		public int MaximumQueryCount
		{
			get
			{
				return mMaximumQueryCount;
			}
			set
			{
				// Values of zero or less are silently ignored. Accepted values are also written
				// into the cached criteria object when one exists.
				if (value > 0)
				{
					mMaximumQueryCount = value;
					if (mEventFrameCriteria != null)
					{
						mEventFrameCriteria.MaximumQueryCount = value;
					}
				}
			}
		}

		bool mSearchByAttributes;

		/// <summary>
		/// Determines whether the search will be in terms of attribute values.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		internal bool SearchByAttributes
		{
			get
			{
				return mSearchByAttributes;
			}
			set
			{
				mSearchByAttributes = value;
			}
		}

		/// <summary>
		/// The search criteria type of eventFrame to search for
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public bool SearchUsingMaxCount
		{
			get
			{
				return mSearchUsingMaxCount;
			}
			set
			{
				// SearchUsingMaxCount and SearchUsingTimeRange are kept as opposites of each
				// other, and either setter schedules InitializeTheControls.
				mSearchUsingMaxCount = value;
				mSearchUsingTimeRange = !value;
				InitializeControls = true;
			}
		}
		bool mSearchUsingTimeRange = true; // Set default to time range search

		/// <summary>
		/// The search criteria type of eventFrame to search for
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public bool SearchUsingTimeRange
		{
			get
			{
				return mSearchUsingTimeRange;
			}
			set
			{
				mSearchUsingTimeRange = value;
				mSearchUsingMaxCount = !value;
				// Turning on the time-range search also fills in a forward search mode if none has
				// been chosen yet.
				if (value)
				{
					UpdateEventFrameSearchMode(value);
				}
				InitializeControls = true;
			}
		}

		/// <summary>
		/// The search criteria order: true - forward in time, false - backward in time
		/// </summary>
		[Browsable(false)]
		[Obsolete("Use EventFrameSearchMode instead")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		public bool Forward
		{
			get
			{
				return mForward;
			}
			set
			{
				// Forward only matters while EventFrameSearchMode is still None. Once a mode is
				// set, changing Forward leaves the mode as it is.
				mForward = value;
				UpdateEventFrameSearchMode(value);
			}
		}

		/// <summary>
		/// Maps the direction flag to ForwardFromStartTime or BackwardFromStartTime, but only when
		/// the mode is None.
		/// </summary>
		private void UpdateEventFrameSearchMode(bool forward)
		{
			if (EventFrameSearchMode == AFEventFrameSearchMode.None)
			{
				if (forward)
				{
					EventFrameSearchMode = AFEventFrameSearchMode.ForwardFromStartTime;
				}
				else
				{
					EventFrameSearchMode = AFEventFrameSearchMode.BackwardFromStartTime;
				}
			}
		}

		AFBaseEventFrameCriteria.EventFrameSearchType mSearchType;

		/// <summary>
		/// The type of eventFrame search
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public AFBaseEventFrameCriteria.EventFrameSearchType SearchType
		{
			get
			{
				return mSearchType;
			}
			set
			{
				// Mirrors the type into the cached criteria object. Attribute search is only
				// allowed for types that GetSearchUsingTimeRange reports as time-range searches.
				// The controls are re-initialized later.
				mSearchType = value;
				if (mEventFrameCriteria != null)
				{
					mEventFrameCriteria.SearchType = value;
				}
				AllowFindEventFrameByAttributes = AFBaseEventFrameCriteria.GetSearchUsingTimeRange(value);
				InitializeControls = true;
			}
		}

		/// <summary>
		/// Sets a value that determins how the search will occur
		/// </summary>
		[DefaultValue(AFEventFrameSearchMode.None)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public AFEventFrameSearchMode EventFrameSearchMode
		{
			get
			{
				return mEventFrameSearchMode;
			}
			set
			{
				mEventFrameSearchMode = value;
			}
		}

		/// <summary>
		/// Delegate for the FieldUpdated event.
		/// </summary>
		public delegate void FieldUpdatedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Event fired when a field is updated.
		/// </summary>
		[Description("Event Handler for when one of the fields is updated by the user.")]
		[Category("AF")]
		public event FieldUpdatedEventHandler FieldUpdated;

		/// <summary>
		/// Event handler for the field update event.
		/// </summary>
		protected virtual void OnFieldUpdated(EventArgs e)
		{
			// FieldUpdated is not raised before the window handle exists.
			if (!IsHandleCreated)
			{
				return;
			}
			if (FieldUpdated != null)
			{
				FieldUpdated(this, e);
			}
		}

		/// <summary>
		/// AFDataBase
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public AFDatabase Database
		{
			get
			{
				return mDatabase;
			}
			set
			{
				mDatabase = value;
				// The search root finder needs the database to resolve the text the user enters.
				txtSearchRoot.Database = value;
			}
		}

		bool mHideNameField;

		/// <summary>
		/// Determines if user has the option to hide the name field for the search.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public bool HideNameField
		{
			get
			{
				return mHideNameField;
			}
			// Only visibility changes here; DoGeneralWork later moves the rows below up into the
			// freed space.
			set
			{
				// save value
				mHideNameField = value;

				// show/hide controls based on value
				label1.Visible = !value;
				txtName.Visible = !value;
			}
		}

		/// <summary>
		/// Get or set the enable state of the name field.
		/// </summary>
		[DefaultValue(true)]
		[Bindable(true)]
		[Browsable(true)]
		[Description("Sets the enabled state of the name field.")]
		[Category("AF")]
		public bool EnableNameField
		{
			get
			{
				return mEnableNameField;
			}
			set
			{
				mEnableNameField = value;
				txtName.Enabled = mEnableNameField;
			}
		}

		/// <summary>
		/// Property for StartTime eventFrame property.
		/// </summary>
		[DefaultValue(kStartTime)]
		[Bindable(true)]
		[Browsable(true)]
		[Description("The string to use as the start time.")]
		[Category("AF")]
		[Localizable(true)]
		public string StartTime
		{
			get
			{
				return mStartTime;
			}
			set
			{
				// Null becomes empty for this and the following string filters. These setters do
				// not touch the text boxes; UpdateTheFields copies the values into them.
				if (value == null)
					value = string.Empty;
				mStartTime = value;
			}
		}

		/// <summary>
		/// Property for EndTime eventFrame property.
		/// </summary>
		[DefaultValue(kEndTime)]
		[Bindable(true)]
		[Browsable(true)]
		[Description("The string to use as the end time.")]
		[Category("AF")]
		[Localizable(true)]
		public string EndTime
		{
			get
			{
				return mEndTime;
			}
			set
			{
				if (value == null)
					value = string.Empty;
				mEndTime = value;
			}
		}

		/// <summary>
		/// Property for AnalysisNameFilter
		/// </summary>
		[DefaultValue("")]
		[Bindable(true)]
		[Browsable(true)]
		[Description("The eventFrame referenced name field value.")]
		[Category("AF")]
		[Localizable(true)]
		public string AnalysisNameFilter
		{
			get
			{
				return mAnalysisNameFilter;
			}
			set
			{
				if (value == null)
					value = string.Empty;
				mAnalysisNameFilter = value;
			}
		}

		/// <summary>
		/// Property for ReferencedElementNameFilter
		/// </summary>
		[DefaultValue("")]
		[Bindable(true)]
		[Browsable(true)]
		[Description("The eventFrame referenced name field value.")]
		[Category("AF")]
		[Localizable(true)]
		public string ReferencedElementNameFilter
		{
			get
			{
				return mReferencedElementNameFilter;
			}
			set
			{
				if (value == null)
					value = string.Empty;
				mReferencedElementNameFilter = value;
			}
		}

		/// <summary>
		/// Property for NameFilter
		/// </summary>
		[DefaultValue("")]
		[Bindable(true)]
		[Browsable(true)]
		[Description("The eventFrame name field value.")]
		[Category("AF")]
		[Localizable(true)]
		public string NameFilter
		{
			get
			{
				return mNameFilter;
			}
			set
			{
				if (value == null)
					value = string.Empty;
				mNameFilter = value;
			}
		}

		/// <summary>
		/// Property for EventFrameDescription
		/// </summary>
		[DefaultValue("")]
		[Bindable(true)]
		[Browsable(true)]
		[Description("The eventFrame description field value.")]
		[Category("AF")]
		[Localizable(true)]
		public string EventFrameDescription
		{
			get
			{
				return mEventFrameDescription;
			}
			set
			{
				if (value == null)
					value = string.Empty;
				mEventFrameDescription = value;
			}
		}

		/// <summary>
		/// Determines whether the search includes the whole hierarchy.
		/// </summary>
		protected bool SearchFullHierarchy
		{
			get
			{
				return mSearchFullHierarchy;
			}
			set
			{
				mSearchFullHierarchy = value;
			}
		}

		/// <summary>
		/// Sets or gets the template name used in the search.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public string TemplateName
		{
			get
			{
				return mTemplateName;
			}
			set
			{
				mTemplateName = value;
			}
		}

		// Member Variables
		protected const string kNameFilter = "";
		protected const string kReferencedElementNameFilter = "";
		/// <summary>
		/// Relative AF time strings, also used as the designer DefaultValue of StartTime and
		/// EndTime.
		/// </summary>
		protected const string kStartTime = "*-30d";
		protected const string kEndTime = "*+1d";

		protected bool mEnableNameField = true;
		protected string mNameFilter = "";
		protected string mEventFrameDescription = "";
		private string mAnalysisNameFilter = String.Empty;
		protected string mReferencedElementNameFilter = "";

		#region Member Variables
		protected AFDatabase mDatabase;
		protected string mStartTime = kStartTime;
		protected string mEndTime = kEndTime;
		protected string mTemplateName = String.Empty;
		protected string mCategory = String.Empty;
		protected bool mSearchFullHierarchy;
		#endregion
		protected bool mSearchUsingMaxCount;
		protected int mMaximumQueryCount = 1000;
		protected bool mForward;
		/// <summary>
		/// Starts true so that the first post-process pass refreshes the fields.
		/// </summary>
		protected bool mUpdateFields = true;
		protected bool mInitializeControls;

		protected bool mOnlyEventFramesBeginningInSearchRange;
		protected bool mOnlyEventFramesEndingInSearchRange;

		/// <summary>
		/// None means no direction chosen yet. The EventFrameCriteria getter and
		/// UpdateEventFrameSearchMode replace it with a forward or backward mode.
		/// </summary>
		protected AFEventFrameSearchMode mEventFrameSearchMode = AFEventFrameSearchMode.None;

		protected AFSearchMode mSearchMode = AFSearchMode.Overlapped;
		#endregion

		protected AFEventFrame mSearchRoot;
		protected AFDurationQuery[] mDurationQueries;

		/// <summary>
		/// The cached criteria object. The getter creates it on first read and reuses it after
		/// that, so every read changes the same instance. UseSearchType, MaximumQueryCount and
		/// SearchType also read or write it.
		/// </summary>
		AFEventFrameCriteria mEventFrameCriteria;

		/// <summary>
		/// Property for the search criteria. This combines all the criteria
		/// fields into a single object. Use it if you need to persist the values.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public AFEventFrameCriteria EventFrameCriteria
		{
			get
			{
				// An existing object gets its base fields overwritten; otherwise a new one is
				// built from the same values. Either way, the remaining fields are copied below.
				if (mEventFrameCriteria != null)
				{
					mEventFrameCriteria.Database = Database;
					mEventFrameCriteria.SearchMode = SearchMode;

					mEventFrameCriteria.StartTime = StartTime;
					mEventFrameCriteria.EndTime = EndTime;
					mEventFrameCriteria.NameFilter = NameFilter;
					mEventFrameCriteria.DescriptionFilter = EventFrameDescription;
					mEventFrameCriteria.TemplateName = TemplateName;
					mEventFrameCriteria.MaximumQueryCount = MaximumQueryCount;
				}
				else
				{
					mEventFrameCriteria = new AFEventFrameCriteria(Database, SearchMode, StartTime, EndTime, NameFilter,
						EventFrameDescription, TemplateName, MaximumQueryCount);
				}

				// When the criteria asks for a search type, the type decides whether the time
				// range is used, not the stored flag.
				mEventFrameCriteria.SearchUsingTimeRange = IsSearchUsingTimeRange;
				// Reading the criteria has a side effect: a None mode is replaced through the
				// property, based on mForward, so it stays set afterwards.
				if (EventFrameSearchMode == AFEventFrameSearchMode.None)
				{
					if (mForward)
					{
						EventFrameSearchMode = AFEventFrameSearchMode.ForwardFromStartTime;
					}
					else
					{
						EventFrameSearchMode = AFEventFrameSearchMode.BackwardFromStartTime;
					}
				}
				
				mEventFrameCriteria.EventFrameSearchMode = EventFrameSearchMode;
				mEventFrameCriteria.AFStartTimeString = AFStartTimeString;
				mEventFrameCriteria.Category = Category;
				mEventFrameCriteria.SearchFullHierarchy = SearchFullHierarchy;
				mEventFrameCriteria.SearchRoot = SearchRoot;
				// Attribute and duration queries are rebuilt from the controls on each read:
				// always three attribute queries and zero to two duration queries.
				mEventFrameCriteria.AttributeValueQueries = GetAttributeValueQueries();
				mEventFrameCriteria.SearchByAttributes = SearchByAttributes;
				mEventFrameCriteria.DurationQueries = GetDurationQueries();
				mEventFrameCriteria.MinimumDurationQueryString = MinimumDurationQueryString;
				mEventFrameCriteria.MaximumDurationQueryString = MaximumDurationQueryString;

				return mEventFrameCriteria;
			}
			set
			{
				// A null value is replaced by fresh criteria for the current database. It is
				// cached before the properties are set, so the MaximumQueryCount and SearchType
				// setters write back into this same object.
				if (value == null)
				{
					value = new AFEventFrameCriteria(Database);
				}
				mEventFrameCriteria = value;

				// SearchUsingTimeRange can fill in a default search mode, so the incoming
				// EventFrameSearchMode is applied right after it and wins.
				this.SearchUsingTimeRange = value.SearchUsingTimeRange;
				this.EventFrameSearchMode = value.EventFrameSearchMode;
				if (Database == null)
				{
					// Since Database can never be null during Find Event Frames, set it only
					// if it is not already set.
					Database = value.Database;
				}
				StartTime = value.StartTime;
				EndTime = value.EndTime;
				NameFilter = value.NameFilter;
				this.EventFrameDescription = value.DescriptionFilter;
				SearchType = value.SearchType;
				SearchMode = value.SearchMode;
				AFStartTimeString = value.AFStartTimeString;
				TemplateName = value.TemplateName;
				Category = value.Category;
				MaximumQueryCount = value.MaximumQueryCount;
				SearchFullHierarchy = value.SearchFullHierarchy;
				SearchRoot = value.SearchRoot;
				AttributeValueQueries = value.AttributeValueQueries;
				SearchByAttributes = value.SearchByAttributes;
				DurationQueries = value.DurationQueries;
				MinimumDurationQueryString = value.MinimumDurationQueryString;
				MaximumDurationQueryString = value.MaximumDurationQueryString;
				// The combos are refilled last, after TemplateName and Category are set, so their
				// selections reflect the incoming values.
				FillTemplateCombo(Database, true);
				FillCategoryCombo(Database);
			}
		}

		/// <summary>
		/// Determines whether the eventFrame must start in the specified time range
		/// </summary>
		[DefaultValue(false)]
		[Bindable(true)]
		[Browsable(true)]
		[Description("If set, include only eventFrames that begin in the search range.")]
		[Category("AF")]
		public bool OnlyEventFramesBeginningInSearchRange
		{
			get
			{
				return mOnlyEventFramesBeginningInSearchRange;
			}
			set
			{
				mOnlyEventFramesBeginningInSearchRange = value;
				// Outside design mode, SearchMode is recomputed from both inclusiveness flags.
				if (!DesignMode)
				{
					UpdateSearchMode();
				}
			}
		}

		/// <summary>
		/// Determines whether the eventFrame must end in the specified time range
		/// </summary>
		[DefaultValue(false)]
		[Bindable(true)]
		[Browsable(true)]
		[Description("If set, include only eventFrames that end in the search range.")]
		[Category("AF")]
		public bool OnlyEventFramesEndingInSearchRange
		{
			get
			{
				return mOnlyEventFramesEndingInSearchRange;
			}
			set
			{
				mOnlyEventFramesEndingInSearchRange = value;
				if (!DesignMode)
				{
					UpdateSearchMode();
				}
			}
		}

		/// <summary>
		/// Gets or sets the search mode for the element search.
		/// </summary>
		public AFSearchMode SearchMode
		{
			get
			{
				return mSearchMode;
			}
			set
			{
				mSearchMode = value;
			}
		}

		/// <summary>
		/// The string version of the criteria search root.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public string CurrentRootEventFrameString
		{
			get
			{
				// Returns the trimmed text as typed, which may not match the resolved SearchRoot.
				return txtSearchRoot.Text.Trim();
			}
		}

		private bool IsSearchUsingTimeRange
		{
			get
			{
				// The stored flag is used unless the criteria object asks for its search type, in
				// which case GetSearchUsingTimeRange(SearchType) decides.
				bool bUseTimeRange = mSearchUsingTimeRange;
				if (UseSearchType)
				{
					bUseTimeRange = AFBaseEventFrameCriteria.GetSearchUsingTimeRange(SearchType);
				}
				return bUseTimeRange;
			}
		}

		/// <summary>
		/// Public method to update the search criteria.
		/// </summary>
		public void UpdateTheFields()
		{
			// Relayout and control initialization are always scheduled. While the control is
			// hidden, the field update is deferred by setting UpdateFields, and
			// ExecutePostProcessEvent calls this method again later.
			RelayOutTheSearchControls = true;
			if (Visible)
			{
				// The start box shows StartTime in time-range mode and AFStartTimeString
				// otherwise. The validating and cancel handlers use the same rule.
				if (IsSearchUsingTimeRange)
				{
					txtStartTime.Text = StartTime;
				}
				else
				{
					txtStartTime.Text = AFStartTimeString;
				}

				txtName.Enabled = EnableNameField;

				EnableDescription();

				txtEndTime.Text = EndTime;

				txtSearchRoot.AFEventFrame = SearchRoot;
				txtName.Text = ((NameFilter != null) ? NameFilter : String.Empty);
				chkSearchSubEventFrames.Checked = SearchFullHierarchy;
				// The attribute checkbox can only be checked, and is only visible, when attribute
				// search is allowed.
				chkSearchByAttributes.Checked = (AllowFindEventFrameByAttributes && SearchByAttributes);
				chkSearchByAttributes.Visible = AllowFindEventFrameByAttributes;
				FillCombos();
			}
			else
			{
				UpdateFields = true;
			}
			InitializeControls = true;
		}

		private void EnableDescription()
		{
			// Without a database, or with a PI System older than 2.7, the description filter is
			// cleared and its box disabled. The box text is updated in both cases, which fires
			// txtDescription_TextChanged unless the control is initializing.
			if ((Database == null) || 
				!AFHelper.PISystemVersionIsMinimum(Database.PISystem, new Version(2, 7)))
			{
				this.EventFrameDescription = String.Empty;
				txtDescription.Enabled = false;
			}
			else
			{
				txtDescription.Enabled = true;
			}

			txtDescription.Text = this.EventFrameDescription;
		}

		bool UseSearchType
		{
			get
			{
				// False until a criteria object exists; after OnLoad one always exists, because
				// OnLoad reads EventFrameCriteria.
				if (mEventFrameCriteria == null)
				{
					return false;
				}
				return mEventFrameCriteria.UseEventFrameSearchType;
			}
		}
		
		/// <summary>
		/// Do some computations prior to relaying out labels and controls.
		/// </summary>
		protected override void PriorToRelayOutLabelsAndControls()
		{
			base.PriorToRelayOutLabelsAndControls();

			if (RelayOutTheSearchControls)
			{
				// The flag is cleared before relaying out so each request runs once.
				// HandlePostProcessEvent consumes the same flag.
				RelayOutTheSearchControls = false;
				RelayOutSearchControls();
			}
		}

		private void chkSearchByAttributes_CheckedChanged(object sender, EventArgs e)
		{
			// Ignored while initializing and before OnLoad finishes. This is why the Checked
			// assignment in OnLoad, made before mOnLoadCompleted is set, does not come through
			// here.
			if (Initializing || !mOnLoadCompleted)
			{
				return;
			}
			RelayOutTheSearchControls = true;
			if (!AllowFindEventFrameByAttributes)
			{
				return;
			}
			SearchByAttributes = chkSearchByAttributes.Checked;
			// The rows receive the selected template only when attribute search is being turned on
			// and no row holds a valid query yet, so existing queries keep their templates.
			FillTemplateCombo(Database, (chkSearchByAttributes.Checked && OperationControlsUninitialized()));

			OnCriteriaChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Do some post process work.
		/// </summary>
		protected override void HandlePostProcessEvent()
		{
			base.HandlePostProcessEvent();
			if (RelayOutTheSearchControls)
			{
				RelayOutTheSearchControls = false;
				RelayOutSearchControls();
			}
		}

		bool mOnLoadCompleted;

		/// <summary>
		/// Fires when the form is loaded.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The checkbox is set up before mOnLoadCompleted becomes true. Reading
			// EventFrameCriteria in the last line creates the criteria object if none exists.
			chkSearchByAttributes.Visible = AllowFindEventFrameByAttributes;
			chkSearchByAttributes.Checked = SearchByAttributes;
			SetOperationControls();
			InitializeControls = true;
			RelayOutTheSearchControls = true;
			mOnLoadCompleted = true;
			InitializeSearchCombo(SearchMode,EventFrameCriteria);
		}

		private void InitializeSearchCombo(AFSearchMode searchMode, AFEventFrameCriteria criteria)
		{
			try
			{
				// The combo is filled between SaveInitializingState and RestoreInitializingState.
				// The finally restores the state even if SetSearchCombo throws, and any exception
				// is swallowed.
				SaveInitializingState(true);
				if (criteria != null)
				{
					// The criteria's search mode overrides the argument, and an explicit search
					// type overrides the type derived from the mode.
					searchMode = criteria.SearchMode;
				}
				AFBaseEventFrameCriteria.EventFrameSearchType eventFrameSearchType = AFBaseEventFrameCriteria.GetEventFrameSearchType(searchMode);
				if (this.UseSearchType)
				{
					eventFrameSearchType = this.SearchType;
				}
				AFEventFrameSearchCriteriaFull.SetSearchCombo(this.cmbSearch, eventFrameSearchType, 
					!IncludeFullSearchChoices);
			}
			catch (Exception) { }
			finally
			{
				RestoreInitializingState();
			}
		}

		private delegate Control GetValueControlDelegate(AFAttributeValueQuery query);

		internal Control GetValueControl(AFAttributeValueQuery query)
		{
			// Calls from another thread are marshalled onto the control's thread with Invoke and
			// return that call's result.
			if (this.InvokeRequired)
			{
				GetValueControlDelegate del = new GetValueControlDelegate(GetValueControl);
				return (Control)Invoke(del, new object[] { query });
			}

			Control control = null;

			// Returns the value control of the first row, in order 1, 2, 3, that matches the
			// query. It returns null when no row matches or a lookup throws.
			try
			{
				if (afSearchOperationCtrl1.MatchesAttributeValueQuery(query))
				{
					control = afSearchOperationCtrl1.GetValueControl();
				}
				else if (afSearchOperationCtrl2.MatchesAttributeValueQuery(query))
				{
					control = afSearchOperationCtrl2.GetValueControl();
				}
				else if (afSearchOperationCtrl3.MatchesAttributeValueQuery(query))
				{
					control = afSearchOperationCtrl3.GetValueControl();
				}
			}
			catch (Exception) { }
			return control;
		}

		/// <summary>
		/// Fill in the various combos.
		/// </summary>
		protected void FillTemplatesCombo()
		{
			FillTemplateCombo(Database, true);
		}

		private void FillTemplateCombo(AFDatabase database, bool setOperationControls)
		{
			// mLockObject also guards Category and the category fill.
			lock (mLockObject)
			{
				cmbTemplate.Items.Clear();

				// With no database, the combo stays empty and only the rows are updated, if
				// requested.
				if (database == null)
				{
					if (setOperationControls)
					{
						SetOperationControls();
					}
					return;
				}

				// In attribute mode, the negated flag passed to EventFrameTemplates changes which
				// templates are listed.
				bool bEventFrameContainingAtLeastOneOf = SearchByAttributes && AllowFindEventFrameByAttributes;

				if (database != null)
				{
					ArrayList arrayY =
						AFHelper.EventFrameTemplates(database.ElementTemplates,!bEventFrameContainingAtLeastOneOf);
					cmbTemplate.InitializeObject(arrayY);
				}

				// Selection precedence: in attribute mode, the first valid row's template, then
				// TemplateName, then the first item. Outside attribute mode, TemplateName, then
				// the "All" entry.
				string rName = String.Empty;
				if (!String.IsNullOrEmpty(mTemplateName))
				{
					rName = TemplateName;
				}
				else if (!bEventFrameContainingAtLeastOneOf)
				{
					rName = Properties.Resources.LABEL_AllEntry;
				}

				if (bEventFrameContainingAtLeastOneOf && (cmbTemplate.Items.Count > 0))
				{
					AFElementTemplate template = GetOperationControlsTemplate();
					if (template != null)
					{
						rName = template.Name;
					}
					else if (string.IsNullOrEmpty(rName))
					{
						cmbTemplate.SelectedIndex = 0;
					}
				}

				if (!string.IsNullOrEmpty(rName))
				{
					SelectIndex(cmbTemplate, rName);
				}

				if (setOperationControls)
				{
					SetOperationControls();
				}
			}
		}

		private void FillCombos()
		{
			FillCategoryCombo(Database);
			FillTemplateCombo(Database, true);
		}

		private void FillCategoryCombo(AFDatabase database)
		{
			lock (mLockObject)
			{
				// The "All" entry is always first and selected. The stored Category replaces it as
				// the selection when it is non-empty.
				comboCategory.Items.Clear();

				if (database == null)
				{
					return;
				}

				comboCategory.Items.Add(Properties.Resources.LABEL_AllEntry);
				comboCategory.SelectedIndex = 0;

				if (database != null)
				{
					// PrepareSort is given the categories before they are added.
					comboCategory.PrepareSort(database.ElementCategories);

					foreach (AFCategory c in database.ElementCategories)
					{
						comboCategory.Items.Add(c.Name);
					}
				}

				string catName = string.Empty;

				if (Category != null && Category.Length > 0)
				{
					catName = Category;
				}
				else
				{
					catName = Properties.Resources.LABEL_AllEntry;
				}

				SelectIndex(comboCategory, catName);
			}
		}

		/// <summary>
		/// Property for determining whether the dialog fields need to be updated.
		/// </summary>
		protected bool UpdateFields
		{
			get
			{
				return mUpdateFields;
			}
			set
			{
				// Setting true schedules a post-process pass, where ExecutePostProcessEvent clears
				// the flag and runs UpdateTheFields.
				mUpdateFields = value;
				if (value)
				{
					SetPostProcessEvent();
				}
			}
		}

		/// <summary>
		/// Execute the post process event.
		/// </summary>
		protected override void ExecutePostProcessEvent()
		{
			base.ExecutePostProcessEvent();

			try
			{
				// Fields are updated before the controls are initialized. UpdateTheFields sets
				// InitializeControls, so both steps run in the same pass. Exceptions are
				// swallowed.
				if (UpdateFields)
				{
					UpdateFields = false;
					UpdateTheFields();
				}

				if (InitializeControls)
				{
					InitializeControls = false;
					InitializeTheControls();
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Property that determines whether the dialog controls are initialized.
		/// </summary>
		protected bool InitializeControls
		{
			get
			{
				return mInitializeControls;
			}
			set
			{
				mInitializeControls = value;
				if (value)
				{
					SetPostProcessEvent();
				}
			}
		}

		/// <summary>
		/// Method for initializing the various controls.
		/// </summary>
		protected void InitializeTheControls()
		{
			// While hidden, the work is rescheduled rather than done.
			if (Visible)
			{
				try
				{
					SuspendLayout();

					// Only a time-range search shows the end time, enables the duration edits and
					// can offer attribute search.
					if (IsSearchUsingTimeRange)
					{
						labelSearchEnd.Visible = true;
						txtEndTime.Visible = true;
						afQueryMinimum.Enabled = true;
						afQueryMaximum.Enabled = true;
						// Eventhough the attribute query option was selected
						// revert back to regular find during end times specified mode
						chkSearchByAttributes.Visible = AllowFindEventFrameByAttributes;
					}
					else
					{
						labelSearchEnd.Visible = false;
						txtEndTime.Visible = false;
						afQueryMinimum.Enabled = false;
						afQueryMaximum.Enabled = false;
						chkSearchByAttributes.Visible = false;
					}
				}
				finally
				{
					ResumeLayout();
				}
			}
			else
			{
				InitializeControls = true;
			}
		}

		/// <summary>
		/// Method to update element from a string persisting the element.
		/// </summary>
		protected void UpdateElement(AFTextButtonCtrl textButton, string persist, ref AFElement setElement)
		{
			// Restores an AFElement from its persisted string. When a button is given, it is
			// tagged with the element and shows its name, or the "Any" label when nothing was
			// restored.
			AFElement element = AFHelper.AFRestore(persist) as AFElement;
			setElement = element;
			if (element != null)
			{
				if (textButton != null)
				{
					textButton.Tag = element;
					textButton.Text = element.Name;
				}
			}
			else
			{ 
				textButton.Tag = element;
				textButton.Text = Properties.Resources.LABEL_Any;
			}
		}

		/// <summary>
		/// Sets / gets the category string for this search.
		/// </summary>
		[Localizable(true)]
		public string Category
		{
			get
			{
				// Category reads and writes take mLockObject, the same lock the combo fills use.
				lock (mLockObject)
				{
					return mCategory;
				}
			}
			set
			{
				lock (mLockObject)
				{
					mCategory = value;
				}
			}
		}

		/// <summary>
		/// Use this method to determine whether the criteria is valid or not.
		/// Initializes search criteria by pulling in values from the form.
		/// </summary>
		/// <returns>true if valid</returns>
		public bool ValidCriteria()
		{
			// Check to make sure the required fields have a valid value in them.
			if ( string.IsNullOrEmpty(StartTime) )
			{
				// The start time is checked on the StartTime property and the end time on the text
				// box. The first empty one shows an error, gets focus with its text selected, and
				// makes the method return false.
				DrawingHelper.ShowErrorMessage(this, null, Properties.Resources.TITLE_EventFrameCriteria,
					Properties.Resources.ERR_StartTimeCannotBeEmpty);
				txtStartTime.Focus();
				txtStartTime.SelectAll();
				return false;
			}

			if (string.IsNullOrEmpty(txtEndTime.Text))
			{
				DrawingHelper.ShowErrorMessage(this, null, Properties.Resources.TITLE_EventFrameCriteria,
					Properties.Resources.ERR_EndTimeCannotBeEmpty);
				txtEndTime.Focus();
				txtEndTime.SelectAll();
				return false;
			}

			// After both times pass, the remaining fields are committed from the controls. An
			// empty category or the "All" entry becomes an empty Category; any other text is
			// trimmed.
			if (comboCategory.Text.Length > 0 && comboCategory.Text != Properties.Resources.LABEL_AllEntry)
			{
				Category = comboCategory.Text.Trim();
			}
			else
			{
				Category = String.Empty;
			}

			// SearchMode is derived from the search type chosen in cmbSearch.
			AFBaseEventFrameCriteria.EventFrameSearchType eventType = AFEventFrameSearchCriteriaFull.GetEventFrameSearchType(cmbSearch);
			AFSearchMode searchMode = AFBaseEventFrameCriteria.GetSearchMode(eventType, false);

			SearchMode = searchMode;

			// A hidden name field keeps the NameFilter it already had.
			if (!HideNameField)
			{
				NameFilter = txtName.Text;
			}
			EventFrameDescription = txtDescription.Text;

			return true;
		}

		/// <summary>
		/// Returns the start and end times of the eventFrames read from user specified criteria.
		/// </summary>
		public static AFNamedCollectionList<AFEventFrame> FindEventFrames(AFEventFrameCriteria criteria)
		{
			AFNamedCollectionList<AFEventFrame> searchObject = new AFNamedCollectionList<AFEventFrame>();

			// Null criteria or a criteria with no database give an empty list. A negative
			// StartingIndex is raised to 0. If Find returns another collection type, the as-cast
			// yields null.
			if (criteria == null || criteria.Database == null)
			{
				return searchObject;
			}

			searchObject = criteria.Find((criteria.StartingIndex >= 0) ? criteria.StartingIndex : 0) 
				as AFNamedCollectionList<AFEventFrame>;
			return searchObject;
		}

		/// <summary>
		/// Return an AFEventFrameSearch object indicating the AFEventFrame objects
		/// that were a result of the search criteria.
		///</summary>
		public static OSIsoft.AF.Search.AFEventFrameSearch SearchEventFrames(AFEventFrameCriteria criteria)
		{
			OSIsoft.AF.Search.AFEventFrameSearch eventFrameSearchObject = null;

			// Null criteria or a missing database return null; otherwise the criteria's own search
			// object is returned.
			if (criteria == null || criteria.Database == null)
			{
				return eventFrameSearchObject;
			}

			eventFrameSearchObject = criteria.EventFrameSearchObject;
			return eventFrameSearchObject;
		}

		/// <summary>
		/// Set the AllowFindElementByAttribute flag.
		/// </summary>
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		[Description("Gets or sets the flag enable or disable the controls support find by attributes.")]
		[Category("AF")]
		public bool AllowFindEventFrameByAttributes
		{
			get 
			{ 
				return mAllowFindElementByAttributes; 
			}
			set 
			{ 
				// The flag is always stored, but checkbox visibility is only changed outside
				// design mode.
				mAllowFindElementByAttributes = value;
				if (DesignMode)
				{
					return;
				}
				chkSearchByAttributes.Visible = value; 
			}
		}

		bool mAllowFindElementByAttributes = false;

		/// <summary>
		/// Clones another one of these.
		/// </summary>
		/// <returns>clone of this</returns>
		public AFEventFrameSearchCriteria Clone()
		{
			// MemberwiseClone is shallow: the clone shares the child controls and the cached
			// criteria object with this instance.
			return (AFEventFrameSearchCriteria)(MemberwiseClone());
		}

		/// <summary>
		/// Both flags give Inclusive, only the start flag StartInclusive, only the end flag
		/// EndInclusive, and neither flag Overlapped.
		/// </summary>
		static AFSearchMode GetSearchMode(bool bStartInclusive, bool bEndInclusive)
		{
			AFSearchMode searchMode = AFSearchMode.Overlapped;
			if (bStartInclusive && bEndInclusive)
			{
				searchMode = AFSearchMode.Inclusive;
			}
			else if (bStartInclusive)
			{
				searchMode = AFSearchMode.StartInclusive;
			}
			else if (bEndInclusive)
			{
				searchMode = AFSearchMode.EndInclusive;
			}
			else
			{
				searchMode = AFSearchMode.Overlapped;
			}
			return searchMode;
		}

		/// <summary>
		/// The inverse of GetSearchMode; any mode not listed clears both flags.
		/// </summary>
		internal static void GetCheckStates(AFSearchMode searchMode, ref bool bStartInclusive, ref bool bEndInclusive)
		{
			switch (searchMode)
			{
				case AFSearchMode.EndInclusive:
					bStartInclusive = false;
					bEndInclusive = true;
					break;
				case AFSearchMode.Inclusive:
					bStartInclusive = true;
					bEndInclusive = true;
					break;
				case AFSearchMode.StartInclusive:
					bStartInclusive = true;
					bEndInclusive = false;
					break;
				case AFSearchMode.Overlapped:
				default:
					bStartInclusive = false;
					bEndInclusive = false;
					break;
			}
		}

		/// <summary>
		/// Updates the respective search mode (search range inclusiveness parameter).
		/// </summary>
		protected void UpdateSearchMode()
		{
			SearchMode = GetSearchMode(OnlyEventFramesBeginningInSearchRange, OnlyEventFramesEndingInSearchRange);
		}

		private void cmbSearch_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignored before OnLoad finishes and while initializing, so programmatic selections in
			// InitializeSearchCombo do not come through here.
			if (!mOnLoadCompleted || Initializing)
			{
				return;
			}
			
			try
			{
				SaveInitializingState(true);
				AFBaseEventFrameCriteria.EventFrameSearchType eventType = AFEventFrameSearchCriteriaFull.GetEventFrameSearchType(cmbSearch);
				bool bProblem = false;
				switch (eventType)
				{
					case AFBaseEventFrameCriteria.EventFrameSearchType.ActiveBetween:
						SearchType = eventType;
						StartTime = mStartTime;
						AFStartTimeString = AFStartTimeString;
						break;
					case AFBaseEventFrameCriteria.EventFrameSearchType.EndingBefore:
					case AFBaseEventFrameCriteria.EventFrameSearchType.StartingBefore:
						// The "before" types switch to a max-count search. If the start string
						// does not validate against AFTime.MinValue, or reports a problem, it is
						// rewritten by UpdateStartTime with "+" and GetMaxTime.
						this.SearchUsingMaxCount = true;
						SearchUsingMaxCount = SearchUsingMaxCount;
						if (!AFEventFrameSearchCriteriaFull.IsValidDateTime(AFStartTimeString, AFTime.MinValue, out bProblem) || bProblem)
						{
							AFStartTimeString = AFEventFrameSearchCriteriaFull.UpdateStartTime(AFStartTimeString, "+", EventFrameSearchDialog.GetMaxTime());
						}
						SearchType = eventType;
						AFStartTimeString = AFStartTimeString;
						StartTime = StartTime;
						break;
					case AFBaseEventFrameCriteria.EventFrameSearchType.EndingAfter:
					case AFBaseEventFrameCriteria.EventFrameSearchType.StartingAfter:
						// The "after" types do the same against AFTime.MaxValue, rewriting with
						// "-" and GetMinTime.
						this.SearchUsingMaxCount = true;
						SearchUsingMaxCount = SearchUsingMaxCount;
						if (!AFEventFrameSearchCriteriaFull.IsValidDateTime(AFStartTimeString, AFTime.MaxValue, out bProblem) || bProblem)
						{
							AFStartTimeString = AFEventFrameSearchCriteriaFull.UpdateStartTime(AFStartTimeString, "-", EventFrameSearchDialog.GetMinTime());
						}
						SearchType = eventType;
						AFStartTimeString = AFStartTimeString;
						StartTime = StartTime;
						break;
					default:
						switch (eventType)
						{
							case AFBaseEventFrameCriteria.EventFrameSearchType.CompletelyContainedBetween:
								SearchType = eventType;
								StartTime = mStartTime;
								AFStartTimeString = AFStartTimeString;
								break;
							case AFBaseEventFrameCriteria.EventFrameSearchType.StartFullyContainedBetween:
								SearchType = eventType;
								StartTime = mStartTime;
								AFStartTimeString = AFStartTimeString;
								break;
							case AFBaseEventFrameCriteria.EventFrameSearchType.EndFullyContainedBetween:
								SearchType = eventType;
								StartTime = mStartTime;
								AFStartTimeString = AFStartTimeString;
								break;
						}
						break;
				}
				// The inclusiveness fields are written directly rather than through their setters,
				// so UpdateSearchMode does not recompute the SearchMode just set.
				AFSearchMode searchMode = AFBaseEventFrameCriteria.GetSearchMode(AFEventFrameSearchCriteriaFull.GetEventFrameSearchType(cmbSearch), false);

				SearchMode = searchMode;
				GetCheckStates(searchMode, ref mOnlyEventFramesBeginningInSearchRange, ref mOnlyEventFramesEndingInSearchRange);
				// Attribute search stays available only for types that GetSearchUsingTimeRange
				// reports as time-range searches.
				AllowFindEventFrameByAttributes = AFBaseEventFrameCriteria.GetSearchUsingTimeRange(SearchType);

				UpdateTheFields();
			}
			finally
			{
				RestoreInitializingState();
				// CriteriaChanged is raised on every path, including when a step above throws.
				OnCriteriaChanged(EventArgs.Empty);
			}
		}

		private void txtName_TextChanged(object sender, EventArgs e)
		{
			// If initializing controls, then just exit out immediately.
			if (Initializing)
				return;

			// Every keystroke commits the name and raises CriteriaChanged, except while
			// initializing.
			NameFilter = txtName.Text;
			if (NameFilter == null)
				NameFilter = String.Empty;

			OnCriteriaChanged(EventArgs.Empty);
		}

		private void txtDescription_TextChanged(object sender, EventArgs e)
		{
			// If initializing controls, then just exit out immediately.
			if (Initializing)
				return;

			EventFrameDescription = txtDescription.Text;
			if (EventFrameDescription == null)
				EventFrameDescription = String.Empty;

			OnCriteriaChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Get an AFTime, returns the default value if a failure occurs.
		/// </summary>
		protected AFTime GetAFTime(string time, AFTime defaultTime)
		{
			// Returns defaultTime when the string does not parse as an AFTime.
			AFTime afTime = defaultTime;

			try
			{
				afTime = new AFTime(time);
			}
			catch (Exception)
			{
			}

			return afTime;
		}

		/// <summary>
		/// Checks the validity of the times in the criteria if they can
		/// be converted to a AF time object.
		/// </summary>
		/// <param name="picker">control whose text needs to be checked for a valid AFTime string</param>
		/// <param name="caption">the caption to put in the message box</param>
		/// <returns>true it there were no failures</returns>
		protected bool CheckTime(AFDateTimePickerCtrl picker, string caption)
		{
			// A null picker counts as valid. A parse failure shows the exception under the given
			// caption and returns false.
			if (picker == null)
			{
				return true;
			}

			bool bOK = false;

			try
			{
				AFTime checkTime = new AFTime(picker.Text);
				bOK = true;
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(caption, ex);
			}

			return bOK;
		}

		/// <summary>
		/// Callback for when the start time is being validated.
		/// </summary>
		private void txtStartTime_Validating(object sender, CancelEventArgs e)
		{
			// If initializing controls, then just exit out immediately.
			if (Initializing)
				return;

			// Check that it is a valid format
			if ( !CheckTime(txtStartTime, Properties.Resources.TITLE_SearchStart) )
			{
				e.Cancel = true;
			}
			else if (IsSearchUsingTimeRange)
			{
				// Valid text goes to StartTime in time-range mode and to AFStartTimeString
				// otherwise, matching what UpdateTheFields and CancelEdit load into the box.
				StartTime = txtStartTime.Text;
			}
			else
			{
				AFStartTimeString = txtStartTime.Text;
			}

			if ( !e.Cancel )
			{
				OnCriteriaChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Callback for validating the end time.
		/// </summary>
		private void txtEndTime_Validating(object sender, CancelEventArgs e)
		{
			// If initializing controls, then just exit out immediately.
			if (Initializing)
				return;

			// Check that it is a valid format
			if ( !CheckTime(txtEndTime, Properties.Resources.TITLE_SearchEnd) )
			{
				e.Cancel = true;
			}
			else if (IsSearchUsingTimeRange)
			{
				// Outside time-range mode, valid end text is not stored, although CriteriaChanged
				// is still raised.
				EndTime = txtEndTime.Text;
			}

			if ( !e.Cancel )
			{
				OnCriteriaChanged(EventArgs.Empty);
			}
		}
		
		/// <summary>
		/// Callback for when the user cancels the start time entry.
		/// </summary>
		private void txtStartTime_CancelEdit(object sender, EventArgs e)
		{
			// Cancel restores the box from the same property the current mode stores into.
			if (IsSearchUsingTimeRange)
			{
				txtStartTime.Text = StartTime;
			}
			else
			{
				txtStartTime.Text = AFStartTimeString;
			}
		}

		/// <summary>
		/// Callback for when the user cancels the end time entry.
		/// </summary>
		private void txtEndTime_CancelEdit(object sender, EventArgs e)
		{
			txtEndTime.Text = EndTime;
		}

		private void SetOperationControls()
		{
			// Rows only receive a template in attribute mode. Before the handle exists, a null
			// selection does not overwrite their templates.
			if (!AllowFindEventFrameByAttributes || !SearchByAttributes)
			{
				return;
			}
			AFElementTemplate template = cmbTemplate.AFSelection as AFElementTemplate;
			if ((!IsHandleCreated) && (template == null))
			{
				return;
			}
			afSearchOperationCtrl1.ElementTemplate = template;
			afSearchOperationCtrl2.ElementTemplate = template;
			afSearchOperationCtrl3.ElementTemplate = template;
		}
		private void cmbTemplate_SelectionChangeCommitted(object sender, EventArgs e)
		{
			try
			{
				// In attribute mode, a template choice only updates the rows and leaves
				// TemplateName as it is. The finally still raises CriteriaChanged on this early
				// return.
				if (AllowFindEventFrameByAttributes && SearchByAttributes)
				{
					SetOperationControls();
					return;
				}
				string text = cmbTemplate.EditedObjectString;
				// Empty text or the "All" entry clears TemplateName, meaning no template filter.
				if (!string.IsNullOrEmpty(text) && 
					!string.Equals(cmbTemplate.EditedObjectString, Properties.Resources.LABEL_AllEntry, StringComparison.CurrentCulture))
				{
					TemplateName = text;
					return;
				}
				TemplateName = String.Empty;
			}
			finally
			{
				OnCriteriaChanged(EventArgs.Empty);
			}
		}

		private void comboCategory_SelectionChangeCommitted(object sender, EventArgs e)
		{
			int index = comboCategory.SelectedIndex;
			// The "All" entry is stored as-is here; ValidCriteria later turns it into an empty
			// Category. A negative index leaves Category unchanged.
			if (0 <= index)
			{
				Category = comboCategory.Items[index].ToString();
			}
			OnCriteriaChanged(EventArgs.Empty);
		}

		void chkSearchSubEventFrames_CheckedChanged(object sender, EventArgs e)
		{
			SearchFullHierarchy = chkSearchSubEventFrames.Checked;
			OnCriteriaChanged(EventArgs.Empty);
		}

		private void txtSearchRoot_AFEventFrameUpdated(object sender, CancelEventArgs e)
		{
			SearchRoot = txtSearchRoot.AFEventFrame;
			OnCriteriaChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Starts true but schedules nothing until the property is set, which OnLoad does.
		/// </summary>
		bool mRelayOutTheSearchControls = true;

		/// <summary>
		/// Property for determining whether to relay out the controls.
		/// </summary>
		protected bool RelayOutTheSearchControls
		{
			get
			{
				return mRelayOutTheSearchControls;
			}
			set
			{
				mRelayOutTheSearchControls = value;
				if (value)
				{
					SetPostProcessEvent();
				}
			}
		}

		/// <summary>
		/// Stacks a control below another: top = adjustFrom.Bottom + toAdjust.Margin.Top. It is
		/// only moved right to line up with adjustFrom, never left, and its width is copied unless
		/// it auto-sizes.
		/// </summary>
		void AdjustPositionAndWidth(Control toAdjust, Control adjustFrom, bool visible)
		{
			if ((toAdjust == null) || (adjustFrom == null))
			{
				return;
			}
			if (toAdjust.Left < adjustFrom.Left)
			{
				toAdjust.Left = adjustFrom.Left;
			}
			if (!toAdjust.AutoSize)
			{
				toAdjust.Width = adjustFrom.Width;
			}
			toAdjust.Top = adjustFrom.Bottom + toAdjust.Margin.Top;
			toAdjust.Visible = visible;
		}

		/// <summary>
		/// Labels are only aligned horizontally and shown or hidden; their vertical position comes
		/// from CenterInVertical.
		/// </summary>
		void AdjustLabelPosition(Control toAdjust, Control adjustFrom, bool visible)
		{
			if ((toAdjust == null) || (adjustFrom == null))
			{
				return;
			}
			if (toAdjust.Left < adjustFrom.Left)
			{
				toAdjust.Left = adjustFrom.Left;
			}
			toAdjust.Visible = visible;
		}

		void RelayOutSearchControls()
		{
			// Without attribute search, the category and template combos are stacked below the
			// duration split container. With it, the category row is hidden and the template combo
			// goes below the duration container, with the three query rows stacked beneath it.
			if (DesignMode || !AutoLayoutChildren)
			{
				return;
			}

			try
			{
				this.SuspendLayout();
				Control anchor = splitContainerDuration;
				if (!AllowFindEventFrameByAttributes || !chkSearchByAttributes.Checked)
				{
					// NOTE on labels:
					// The labels for Category and Template are in the same spot so hide and show
					// these labels accordingly.

					labelQueryValues.Visible = false;
					afSearchOperationCtrl1.Visible = false;
					afSearchOperationCtrl2.Visible = false;
					afSearchOperationCtrl3.Visible = false;
					
					AdjustLabelPosition(label4, label1, true);
					AdjustLabelPosition(label3, label1, true);
					// The first call copies the template combo's left and width to the category
					// combo; the next line then resets its top to sit below the duration
					// container.
					AdjustPositionAndWidth(comboCategory, cmbTemplate, true);
					comboCategory.Top = anchor.Bottom + comboCategory.Margin.Top;
					AdjustPositionAndWidth(cmbTemplate, comboCategory, true);
					DrawingHelper.CenterInVertical(label4, comboCategory);
					DrawingHelper.CenterInVertical(label3, cmbTemplate);
				}
				else
				{
					// The labels for Category and Template are in the same spot so hide and show
					// these labels accordingly.

					label4.Visible = false;
					comboCategory.Visible = false;

					labelQueryValues.Left = label4.Left;
					labelQueryValues.Visible = true;
					afSearchOperationCtrl1.Left = labelQueryValues.Right + 1;
					afSearchOperationCtrl2.Left = labelQueryValues.Right + 1;
					afSearchOperationCtrl3.Left = labelQueryValues.Right + 1;
					
					AdjustLabelPosition(label3, label1, true);
					cmbTemplate.Top = anchor.Bottom + cmbTemplate.Margin.Top;
					DrawingHelper.CenterInVertical(label3, cmbTemplate);

					// Tab order follows the template combo; for example, template tab index 10
					// gives the rows 11, 12 and 13.
					afSearchOperationCtrl1.TabIndex = cmbTemplate.TabIndex + 1;
					afSearchOperationCtrl2.TabIndex = cmbTemplate.TabIndex + 2;
					afSearchOperationCtrl3.TabIndex = cmbTemplate.TabIndex + 3;

					AdjustPositionAndWidth(afSearchOperationCtrl1, cmbTemplate, true);
					DrawingHelper.CenterInVertical(labelQueryValues, afSearchOperationCtrl1);
					AdjustPositionAndWidth(afSearchOperationCtrl2, afSearchOperationCtrl1, true);
					AdjustPositionAndWidth(afSearchOperationCtrl3, afSearchOperationCtrl2, true);
				}
			}
			catch (Exception) { }
			finally
			{
				this.ResumeLayout();
			}
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// The container for the controls.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The control in which to enter the category.
		/// </summary>
		private AFComboBox comboCategory;

		/// <summary>
		/// Label for the category.
		/// </summary>
		private System.Windows.Forms.Label label4;

		/// <summary>
		/// Combo box for the eventFrame template.
		/// </summary>
		private AFComboBox cmbTemplate;

		/// <summary>
		/// Label for the category combo box.
		/// </summary>
		private System.Windows.Forms.Label label3;

		/// <summary>
		/// Where the end time is entered.
		/// </summary>
		public AFDateTimePickerCtrl txtEndTime;

		/// <summary>
		/// Where the start time is entered.
		/// </summary>
		public AFDateTimePickerCtrl txtStartTime;

		/// <summary>
		/// Control for the name of the new eventFrame.
		/// </summary>
		public System.Windows.Forms.TextBox txtName;

		/// <summary>
		/// Label for the ending time.
		/// </summary>
		private System.Windows.Forms.Label label7;

		/// <summary>
		/// Ending time label.
		/// </summary>
		private System.Windows.Forms.Label labelSearchEnd;

		/// <summary>
		/// Starting time label.
		/// </summary>
		private System.Windows.Forms.Label label2;

		/// <summary>
		/// Name label.
		/// </summary>
		private System.Windows.Forms.Label label1;

		/// <summary>
		/// Resolves the search root from typed text; its AFEventFrameUpdated event sets SearchRoot.
		/// </summary>
		private AFEventFrameFindCtrl txtSearchRoot;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox chkSearchSubEventFrames;
		private System.Windows.Forms.CheckBox chkSearchByAttributes;
		private System.Windows.Forms.Label labelQueryValues;
		/// <summary>
		/// Rows 1 to 3 correspond to positions 0 to 2 of AttributeValueQueries.
		/// </summary>
		private AFSearchOperationCtrl afSearchOperationCtrl3;
		private AFSearchOperationCtrl afSearchOperationCtrl2;
		private AFSearchOperationCtrl afSearchOperationCtrl1;
		private System.Windows.Forms.Label labelDurationQuery;
		private AFSplitContainer splitContainerDuration;
		private System.Windows.Forms.Label labelMinimum;
		private System.Windows.Forms.Label labelMaximum;
		/// <summary>
		/// These edits sit in Panel1 and Panel2 of splitContainerDuration, and DoGeneralWork sizes
		/// them to fit those panels.
		/// </summary>
		private AFDurationQueryCtrl afQueryMinimum;
		private AFDurationQueryCtrl afQueryMaximum;
		/// <summary>
		/// Combo box for showing the search mode options
		/// </summary>
		internal AFComboBox cmbSearch;
		/// <summary>
		/// What to label the search mode combo box
		/// </summary>
		private System.Windows.Forms.Label labelSearch;
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.Label labelDescription;

		/// <summary>
		/// Initialize the components.
		/// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFEventFrameSearchCriteria));
			this.comboCategory = new OSIsoft.AF.UI.AFComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.cmbTemplate = new OSIsoft.AF.UI.AFComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtEndTime = new OSIsoft.AF.UI.AFDateTimePickerCtrl();
			this.txtStartTime = new OSIsoft.AF.UI.AFDateTimePickerCtrl();
			this.txtName = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.labelSearchEnd = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.txtSearchRoot = new OSIsoft.AF.UI.AFEventFrameFindCtrl();
			this.label5 = new System.Windows.Forms.Label();
			this.chkSearchSubEventFrames = new System.Windows.Forms.CheckBox();
			this.chkSearchByAttributes = new System.Windows.Forms.CheckBox();
			this.labelQueryValues = new System.Windows.Forms.Label();
			this.afSearchOperationCtrl3 = new OSIsoft.AF.UI.AFSearchOperationCtrl();
			this.afSearchOperationCtrl2 = new OSIsoft.AF.UI.AFSearchOperationCtrl();
			this.afSearchOperationCtrl1 = new OSIsoft.AF.UI.AFSearchOperationCtrl();
			this.labelDurationQuery = new System.Windows.Forms.Label();
			this.splitContainerDuration = new OSIsoft.AF.UI.AFSplitContainer();
			this.afQueryMinimum = new OSIsoft.AF.UI.AFDurationQueryCtrl();
			this.labelMinimum = new System.Windows.Forms.Label();
			this.afQueryMaximum = new OSIsoft.AF.UI.AFDurationQueryCtrl();
			this.labelMaximum = new System.Windows.Forms.Label();
			this.cmbSearch = new OSIsoft.AF.UI.AFComboBox();
			this.labelSearch = new System.Windows.Forms.Label();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.labelDescription = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerDuration)).BeginInit();
			this.splitContainerDuration.Panel1.SuspendLayout();
			this.splitContainerDuration.Panel2.SuspendLayout();
			this.splitContainerDuration.SuspendLayout();
			this.SuspendLayout();
			// 
			// comboCategory
			// 
			resources.ApplyResources(this.comboCategory, "comboCategory");
			this.comboCategory.DropDownHeight = 1200;
			this.comboCategory.FormattingEnabled = true;
			this.comboCategory.Name = "comboCategory";
			this.comboCategory.SelectionChangeCommitted += new System.EventHandler(this.comboCategory_SelectionChangeCommitted);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// cmbTemplate
			// 
			resources.ApplyResources(this.cmbTemplate, "cmbTemplate");
			this.cmbTemplate.DropDownHeight = 1200;
			this.cmbTemplate.FormattingEnabled = true;
			this.cmbTemplate.Name = "cmbTemplate";
			this.cmbTemplate.SelectionChangeCommitted += new System.EventHandler(this.cmbTemplate_SelectionChangeCommitted);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// txtEndTime
			// 
			resources.ApplyResources(this.txtEndTime, "txtEndTime");
			this.txtEndTime.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.txtEndTime.ImageIndex = 1;
			this.txtEndTime.Name = "txtEndTime";
			this.txtEndTime.CancelEdit += new OSIsoft.AF.UI.CancelEditEventHandler(this.txtEndTime_CancelEdit);
			this.txtEndTime.Validating += new System.ComponentModel.CancelEventHandler(this.txtEndTime_Validating);
			// 
			// txtStartTime
			// 
			resources.ApplyResources(this.txtStartTime, "txtStartTime");
			this.txtStartTime.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.txtStartTime.ImageIndex = 1;
			this.txtStartTime.Name = "txtStartTime";
			this.txtStartTime.CancelEdit += new OSIsoft.AF.UI.CancelEditEventHandler(this.txtStartTime_CancelEdit);
			this.txtStartTime.Validating += new System.ComponentModel.CancelEventHandler(this.txtStartTime_Validating);
			// 
			// txtName
			// 
			resources.ApplyResources(this.txtName, "txtName");
			this.txtName.Name = "txtName";
			this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// labelSearchEnd
			// 
			resources.ApplyResources(this.labelSearchEnd, "labelSearchEnd");
			this.labelSearchEnd.Name = "labelSearchEnd";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// txtSearchRoot
			// 
			this.txtSearchRoot.AllowEmptyText = true;
			resources.ApplyResources(this.txtSearchRoot, "txtSearchRoot");
			this.txtSearchRoot.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.txtSearchRoot.Name = "txtSearchRoot";
			this.txtSearchRoot.AFEventFrameUpdated += new OSIsoft.AF.UI.AFEventFrameFindCtrl.AFEventFrameUpdatedEventHandler(this.txtSearchRoot_AFEventFrameUpdated);
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// chkSearchSubEventFrames
			// 
			resources.ApplyResources(this.chkSearchSubEventFrames, "chkSearchSubEventFrames");
			this.chkSearchSubEventFrames.Name = "chkSearchSubEventFrames";
			this.chkSearchSubEventFrames.CheckedChanged += new System.EventHandler(this.chkSearchSubEventFrames_CheckedChanged);
			// 
			// chkSearchByAttributes
			// 
			resources.ApplyResources(this.chkSearchByAttributes, "chkSearchByAttributes");
			this.chkSearchByAttributes.Name = "chkSearchByAttributes";
			this.chkSearchByAttributes.CheckedChanged += new System.EventHandler(this.chkSearchByAttributes_CheckedChanged);
			// 
			// labelQueryValues
			// 
			resources.ApplyResources(this.labelQueryValues, "labelQueryValues");
			this.labelQueryValues.Name = "labelQueryValues";
			// 
			// afSearchOperationCtrl3
			// 
			resources.ApplyResources(this.afSearchOperationCtrl3, "afSearchOperationCtrl3");
			this.afSearchOperationCtrl3.Name = "afSearchOperationCtrl3";
			// 
			// afSearchOperationCtrl2
			// 
			resources.ApplyResources(this.afSearchOperationCtrl2, "afSearchOperationCtrl2");
			this.afSearchOperationCtrl2.Name = "afSearchOperationCtrl2";
			// 
			// afSearchOperationCtrl1
			// 
			resources.ApplyResources(this.afSearchOperationCtrl1, "afSearchOperationCtrl1");
			this.afSearchOperationCtrl1.Name = "afSearchOperationCtrl1";
			// 
			// labelDurationQuery
			// 
			resources.ApplyResources(this.labelDurationQuery, "labelDurationQuery");
			this.labelDurationQuery.Name = "labelDurationQuery";
			// 
			// splitContainerDuration
			// 
			resources.ApplyResources(this.splitContainerDuration, "splitContainerDuration");
			this.splitContainerDuration.Name = "splitContainerDuration";
			// 
			// splitContainerDuration.Panel1
			// 
			this.splitContainerDuration.Panel1.Controls.Add(this.afQueryMinimum);
			this.splitContainerDuration.Panel1.Controls.Add(this.labelMinimum);
			// 
			// splitContainerDuration.Panel2
			// 
			this.splitContainerDuration.Panel2.Controls.Add(this.afQueryMaximum);
			this.splitContainerDuration.Panel2.Controls.Add(this.labelMaximum);
			// 
			// afQueryMinimum
			// 
			resources.ApplyResources(this.afQueryMinimum, "afQueryMinimum");
			this.afQueryMinimum.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.afQueryMinimum.ImageIndex = 1;
			this.afQueryMinimum.Name = "afQueryMinimum";
			this.afQueryMinimum.ShowFindButton = true;
			// 
			// labelMinimum
			// 
			resources.ApplyResources(this.labelMinimum, "labelMinimum");
			this.labelMinimum.Name = "labelMinimum";
			// 
			// afQueryMaximum
			// 
			resources.ApplyResources(this.afQueryMaximum, "afQueryMaximum");
			this.afQueryMaximum.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.afQueryMaximum.ImageIndex = 1;
			this.afQueryMaximum.Name = "afQueryMaximum";
			this.afQueryMaximum.ShowFindButton = true;
			// 
			// labelMaximum
			// 
			resources.ApplyResources(this.labelMaximum, "labelMaximum");
			this.labelMaximum.Name = "labelMaximum";
			// 
			// cmbSearch
			// 
			resources.ApplyResources(this.cmbSearch, "cmbSearch");
			this.cmbSearch.DropDownHeight = 1200;
			this.cmbSearch.FormattingEnabled = true;
			this.cmbSearch.Name = "cmbSearch";
			this.cmbSearch.Sorted = false;
			this.cmbSearch.SelectedIndexChanged += new System.EventHandler(this.cmbSearch_SelectedIndexChanged);
			// 
			// labelSearch
			// 
			resources.ApplyResources(this.labelSearch, "labelSearch");
			this.labelSearch.Name = "labelSearch";
			// 
			// txtDescription
			// 
			resources.ApplyResources(this.txtDescription, "txtDescription");
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.TextChanged += new System.EventHandler(this.txtDescription_TextChanged);
			// 
			// labelDescription
			// 
			resources.ApplyResources(this.labelDescription, "labelDescription");
			this.labelDescription.Name = "labelDescription";
			// 
			// AFEventFrameSearchCriteria
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.labelDescription);
			this.Controls.Add(this.labelSearch);
			this.Controls.Add(this.cmbSearch);
			this.Controls.Add(this.splitContainerDuration);
			this.Controls.Add(this.labelDurationQuery);
			this.Controls.Add(this.labelQueryValues);
			this.Controls.Add(this.afSearchOperationCtrl3);
			this.Controls.Add(this.afSearchOperationCtrl2);
			this.Controls.Add(this.afSearchOperationCtrl1);
			this.Controls.Add(this.chkSearchByAttributes);
			this.Controls.Add(this.txtSearchRoot);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.chkSearchSubEventFrames);
			this.Controls.Add(this.comboCategory);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.cmbTemplate);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtEndTime);
			this.Controls.Add(this.txtStartTime);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.labelSearchEnd);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Name = "AFEventFrameSearchCriteria";
			this.ReadOnly = true;
			this.splitContainerDuration.Panel1.ResumeLayout(false);
			this.splitContainerDuration.Panel1.PerformLayout();
			this.splitContainerDuration.Panel2.ResumeLayout(false);
			this.splitContainerDuration.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerDuration)).EndInit();
			this.splitContainerDuration.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Dispose for the controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is only disposed on an explicit Dispose call, not from a finalizer.
			if( disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion
	}
	#endregion
}
