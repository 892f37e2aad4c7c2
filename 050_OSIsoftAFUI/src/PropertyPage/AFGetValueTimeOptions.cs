namespace OSIsoft.AF.UI.PropertyPage
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing;

	using OSIsoft.AF.Asset;
	using OSIsoft.AF.Time;
	using OSIsoft.AF.UI.Properties;

	/// <summary>
	/// Property page to manage time range options to be used in the GetValue Dialog in PI System Explorer.
	/// </summary>
	public class AFGetValueTimeOptions : AFPropertyPage
	{
		/// <summary>
		/// DateTime holds text: either the query date as typed or the AFTime.MaxValue string.
		/// </summary>
		public class AFQueryDateEventArgs : EventArgs
		{
			public AFQueryDateEventArgs(string dateTime)
			{
				DateTime = dateTime;
			}

			public string DateTime
			{
				get => mDateTime;

				set => mDateTime = value;
			}

			private string mDateTime;
		}

		public delegate void TimesUpdatedHandler(EventArgs e);
		/// <summary>
		/// Static events keep every subscriber reachable until it unsubscribes.
		/// </summary>
		public static event TimesUpdatedHandler TimesUpdated;

		private static void OnTimesUpdated(EventArgs e)
		{
			// An exception from one subscriber is swallowed, but it also stops any later
			// subscribers in the invocation list from being called.
			try
			{
				if (TimesUpdated != null)
				{
					TimesUpdated(e);
				}
			}
			catch (Exception)
			{
				// ignore any error.
			}
		}

		public delegate void QueryDateUpdatedHandler(AFQueryDateEventArgs e);
		public static event QueryDateUpdatedHandler QueryDateUpdated;

		private static void OnQueryDateUpdated(AFQueryDateEventArgs e)
		{
			try
			{
				if (QueryDateUpdated != null)
				{
					QueryDateUpdated(e);
				}
			}
			catch (Exception)
			{
				// ignore any error.
			}
		}

		public AFGetValueTimeOptions() : base()
		{
			InitializeComponent();

			this.HelpFile = "AF.chm";
			this.HelpTopic = "GUID-8270DC62-7637-44A8-811F-F9D26830A8C7.html";

			afDateTimePickerStart.ShowTimesHelpContext = true;
			afDateTimePickerEnd.ShowTimesHelpContext = true;
			afDateTimePickerTime.ShowTimesHelpContext = true;
			afDateTimePickerQueryDate.ShowTimesHelpContext = true;

			afDateTimePickerStart.AllowTextChangedEventOnTextChange = true;
			afDateTimePickerEnd.AllowTextChangedEventOnTextChange = true;
			afDateTimePickerTime.AllowTextChangedEventOnTextChange = true;
			afDateTimePickerQueryDate.AllowTextChangedEventOnTextChange = true;

			mOriginalQueryDateTextCue = afDateTimePickerQueryDate.TextCue;

			// These are the controls that RelayoutControls positions and sizes itself.
			AddExcludedFromLayoutAdjustmentControl(
				new Control[]
				{
					radioTime,
					afDateTimePickerTime,

					radioTimeRange,
					labelStart,
					afDateTimePickerStart,
					labelEnd,
					afDateTimePickerEnd,

					btnSetAsDefault,
					btnRestoreDefault
				});

			RestoreTimeOptionSettings();

			SetupDateTimePicker(afDateTimePickerTime);
			SetupDateTimePicker(afDateTimePickerStart);
			SetupDateTimePicker(afDateTimePickerEnd);
			SetupDateTimePicker(afDateTimePickerQueryDate);

			afDateTimePickerTime.TextCue = Resources.LABEL_TimeExampleCue;
			afDateTimePickerStart.TextCue = afDateTimePickerTime.TextCue;
			afDateTimePickerEnd.TextCue = afDateTimePickerTime.TextCue;
		}

		protected override void DoTheSecurityCheck(object inObj)
		{
		}

		protected override void OnDirtyChange(EventArgs e)
		{
			base.OnDirtyChange(e);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public static bool UseQueryDate
		{
			get
			{
				// Restoring here lets static callers read the option before any page has been
				// constructed.
				RestoreTimeOptionSettings();
				return mTimeOptionSettings.RadioUseQueryDate;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public static bool UseTime
		{
			get
			{
				RestoreTimeOptionSettings();
				return mTimeOptionSettings.RadioTime;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public static bool UseTimeRange
		{
			get
			{
				RestoreTimeOptionSettings();
				return mTimeOptionSettings.RadioTimeRange;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public static string Time
		{
			get
			{
				// This getter does not restore the settings. Before the first restore it returns
				// the built-in default.
				if (mTimeOptionSettings == null)
				{
					return TimeOptionSettings.kDefaultTime;
				}
				else
				{
					return mTimeOptionSettings.Time;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public static string TimeRangeStart
		{
			get
			{
				if (mTimeOptionSettings == null)
				{
					return TimeOptionSettings.kDefaultStart;
				}
				else
				{
					return mTimeOptionSettings.Start;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public static string TimeRangeEnd
		{
			get
			{
				if (mTimeOptionSettings == null)
				{
					return TimeOptionSettings.kDefaultEnd;
				}
				else
				{
					return mTimeOptionSettings.End;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public static AFTimeRange TimeRange
		{
			get
			{
				if (mTimeOptionSettings == null)
				{
					return new AFTimeRange();
				}
				else
				{
					return new AFTimeRange(mTimeOptionSettings.Start, mTimeOptionSettings.End, (IFormatProvider)null);
				}
			}
		}

		/// <summary>
		/// Returns the time context that matches the values selected by the user in the
		/// PropertyPage GetValueTimeOption.
		/// </summary>
		/// <param name="database">The database that represents the currently selected database in PSE.</param>
		/// <returns>An object that represents the time context, or null if none could be determined.</returns>
		/// <remarks>
		///		<para>
		///		If the QueryDate was used the database's QueryDate is returned, or AFTime.MaxValue without a database.
		///		</para>
		///		<para>
		///		If Time was used the parsed value of Time as AFTime is returned.
		///		</para>
		///		<para>
		///		If the TimeRange was used the TimeRange is returned.
		///		</para>
		/// </remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public static object WriteTimeContext(AFDatabase database)
		{
			object tContext = null;
			try
			{
				RestoreTimeOptionSettings();

				// The checks run in the order query date, then time, then range, so the first
				// selected option wins. If all three flags are false, or Time does not parse, the
				// result is null. Any exception also gives null.
				if (UseQueryDate)
				{
					tContext = database ==
						null ? AFTime.MaxValue : database.QueryDate;
				}
				else if (UseTime)
				{
					if (AFTime.TryParse(Time, (IFormatProvider)null, out AFTime time))
					{
						tContext = time;
					}
				}
				else if (UseTimeRange)
				{
					tContext = TimeRange;
				}
			}
			catch (Exception)
			{
				// ignore any error.
			}
			return tContext;
		}

		private void SetupDateTimePicker(AFDateTimePickerCtrl dateTimePicker)
		{
			if (dateTimePicker == null)
			{
				return;
			}

			if (mDateTimePickers == null)
			{
				mDateTimePickers = new HashSet<AFDateTimePickerCtrl>();
			}

			// The set keeps a picker from having its handlers attached twice.
			if (mDateTimePickers.Contains(dateTimePicker))
			{
				return;
			}
			else
			{
				mDateTimePickers.Add(dateTimePicker);
			}

			dateTimePicker.UseAFTime = true;
			dateTimePicker.IssueCancelIfEditing = true;

			dateTimePicker.Validating += new CancelEventHandler(DateTimePicker_Validating);
			dateTimePicker.Commit += new CommitEventHandler(DateTimePicker_Commit);
			dateTimePicker.CancelEdit += new CancelEditEventHandler(DateTimePicker_CancelEdit);

			((Control)dateTimePicker).TextChanged += DateTimePicker_TextChanged;
		}

		private void DateTimePicker_TextChanged(object sender, EventArgs e)
		{
			// When loading the form some textboxes may change triggering this event handler.
			// We do not want to treat those textboxes as having changed.

			if (!mOnLoadCompleted)
			{
				return;
			}

			if (Initializing)
			{
				return;
			}

			AFDateTimePickerCtrl dateTimePicker = sender as AFDateTimePickerCtrl;

			if (dateTimePicker == null)
			{
				return;
			}

			// Typing in a picker selects the radio for that picker, so the saved option follows
			// the field the user edited.
			if (Equals(dateTimePicker, afDateTimePickerTime))
			{
				radioTime.Checked = true;
			}
			else if (Equals(dateTimePicker, afDateTimePickerStart))
			{
				radioTimeRange.Checked = true;
			}
			else if (Equals(dateTimePicker, afDateTimePickerEnd))
			{
				radioTimeRange.Checked = true;
			}
			else if (Equals(dateTimePicker, afDateTimePickerQueryDate))
			{
				try
				{
					if (afDateTimePickerQueryDate.TextIsValidTime)
					{
						// A query date at AFTime.MaxValue keeps the latest-available cue set by
						// RestoreToLatest. Only an earlier date brings back the original cue.
						if (afDateTimePickerQueryDate.DateTime < (DateTime)AFTime.MaxValue)
						{
							afDateTimePickerQueryDate.TextCue = mOriginalQueryDateTextCue;
						}

						// Save raises QueryDateUpdated only when this is set, and then clears it.
						mQueryDateChanged = true;
					}
				}
				catch
				{
					// Ignore any error
				}
			}
		}

		private void DateTimePicker_CancelEdit(object sender, EventArgs e)
		{
			RestoreDateTimePickerText(sender as AFDateTimePickerCtrl);

			return;
		}

		private void DateTimePicker_Commit(object sender, CommitEventArgs e)
		{
			if (!IsValidDateTimeChange(sender))
			{
				e.CommitSuccessful = false;
			}
		}

		private void RestoreDateTimePickerText(AFDateTimePickerCtrl dateTimePicker)
		{
			if (dateTimePicker == null)
			{
				return;
			}

			if (mTimeOptionSettings == null)
			{
				return;
			}

			if (Equals(dateTimePicker, afDateTimePickerTime))
			{
				dateTimePicker.Text = mTimeOptionSettings.Time;
			}
			else if (Equals(dateTimePicker, afDateTimePickerStart))
			{
				dateTimePicker.Text = mTimeOptionSettings.Start;
			}
			else if (Equals(dateTimePicker, afDateTimePickerEnd))
			{
				dateTimePicker.Text = mTimeOptionSettings.End;
			}
			else if (Equals(dateTimePicker, afDateTimePickerQueryDate))
			{
				// If this is QueryDate the user wants to cancel and resume the
				// last valid query date.

				dateTimePicker.InitializeObject(mLastValidQueryDate);
				dateTimePicker.SetEditing(false);
			}

			return;
		}

		private void DateTimePicker_Validating(object sender, CancelEventArgs e)
		{
			if (!IsValidDateTimeChange(sender))
			{
				e.Cancel = true;
			}
		}

		private bool IsValidDateTimeChange(object sender)
		{
			// This function returns whether the change is valid.
			// It may also change the value in the datetime control.
			// The change is deemed valid if it passes the test for
			// a valid date-time change and does not throw an exception
			// in the process; false otherwise.
			// if valid, this functionwill not change the value in the
			// datetime control.
			//
			// If not valid, this function returns false, and
			// if the user cancels, will set the value in the datetime
			// control to the last valid value before returning.

			AFDateTimePickerCtrl dateTimePicker = sender as AFDateTimePickerCtrl;
			if (dateTimePicker == null)
			{
				// Senders that are not date-time pickers are never blocked.
				return true;
			}

			bool validChange = false;
			try
			{
				// A blank time string is valid if not for QueryDate

				bool blankTimeString = string.IsNullOrEmpty(dateTimePicker.Text.Trim());
				bool isQueryDate = Equals(afDateTimePickerQueryDate, dateTimePicker);

				if (!blankTimeString)
				{
					// If the control recorded an exception, it is rethrown so that the catch below
					// shows it in the dialog. Without one, the change is refused silently.
					if (!dateTimePicker.TextIsValidTimeWithException)
					{
						if (dateTimePicker.TextIsValidTimeException != null)
						{
							throw dateTimePicker.TextIsValidTimeException;
						}
						else
						{
							return false;
						}
					}
					else
					{
						// Use get to raise an exception with any problems
						dateTimePicker.GetDateTime();
					}
				}
				else if (!isQueryDate)
				{
					throw new Exception(Resources.ERR_TimeTextCannotBeEmpty);
				}

				// Set query date to latest if it is empty.

				if (isQueryDate && blankTimeString)
				{
					RestoreToLatest();
				}

				return true;
			}
			catch (Exception ex)
			{
				// The user sees Retry/Cancel for the error. Cancel puts back the last saved text,
				// and both choices fall through to return false, so the validation or commit is
				// refused.
				if (DisplayRetryCancel(dateTimePicker, null, ex) ==
					DialogResult.Cancel)
				{
					RestoreDateTimePickerText(dateTimePicker);
				}
				else
				{
					validChange = false;
				}
			}

			return validChange;
		}

		private void RestoreToLatest()
		{
			// This function tries to change the query date
			// to latest; should not throw an exception

			try
			{
				// This function is reachable from DateTimePicker events
				// that can alter the Initializing property and those
				// events can occur during this function execution.

				SaveInitializingState(true);

				// set query date text cue to latest, which says:
				// 'Uses the latest time of data entered or time of the system
				// up to the current moment. Equivalent to leaving the Query Date empty.'

				afDateTimePickerQueryDate.TextCue = Resources.TEXT_QueryDateLatestAvailable;
				afDateTimePickerQueryDate.DateTime = (DateTime)AFTime.MaxValue;
				afDateTimePickerQueryDate.Text = string.Empty;
				mQueryDateChanged = true;
			}
			catch (Exception)
			{
				// ignore any errors.
			}
			finally
			{
				RestoreInitializingState();
			}
		}

		private static void RestoreTimeOptionSettings()
		{
			// if this is the first time restore, construct the time options now from the user registry
			if (mTimeOptionSettings == null)
			{
				mTimeOptionSettings = new TimeOptionSettings();

				// The query date stays the selected option unless the restored values override it.
				mTimeOptionSettings.RadioUseQueryDate = true;
				mTimeOptionSettings.RestoreCriteria(null);
			}

			return;
		}

		private void SaveTimeOptionSettings(bool persistData)
		{
			if (mTimeOptionSettings != null)
			{
				// Setting the desired radio unchecks the others

				if (radioUseQueryDate.Checked)
				{
					mTimeOptionSettings.RadioUseQueryDate = true;
				}
				else if (radioTime.Checked)
				{
					mTimeOptionSettings.RadioTime = true;
				}
				else if (radioTimeRange.Checked)
				{
					mTimeOptionSettings.RadioTimeRange = true;
				}

				mTimeOptionSettings.Time = afDateTimePickerTime.Text;
				mTimeOptionSettings.Start = afDateTimePickerStart.Text;
				mTimeOptionSettings.End = afDateTimePickerEnd.Text;

				if (persistData)
				{
					// Clear the setting if `QueryDate` is the current query time option and the query date is empty

					if (radioUseQueryDate.Checked &&
						string.IsNullOrEmpty(afDateTimePickerQueryDate.Text))
					{
						// An empty query date with the query date option selected is the same as
						// the defaults, so the stored key is removed rather than saved.
						mTimeOptionSettings.DeletePersistedData(null);
					}
					else
					{
						mTimeOptionSettings.SaveCriteria(null);
					}
				}
			}

			return;
		}

		#region Controls Layout

		protected bool RelayoutTheControls
		{
			get
			{
				return mRelayOutTheControls;
			}
			set
			{
				mRelayOutTheControls = value;
				if (value)
				{
					// Each size change only sets the flag and posts an event.
					// HandlePostProcessEvent clears the flag and runs RelayoutControls once, so a
					// burst of size changes costs a single layout.
					SetPostProcessEvent();
				}
			}
		}

		/// <summary>
		/// Realign the controls horizontally, left to right.
		/// This is a cheap operation as we are only adjusting the left positions of controls.
		/// </summary>
		private void RealignHorizontallyLeftToRight(Control[] controls)
		{
			if (controls == null || controls.Length <= 1)
			{
				return;
			}

			// Align the horizontally spaced controls, left to right, separating them by their
			// horizontal margins.

			Control prevControl = controls[0];
			for (int i = 1; i < controls.Length; ++i)
			{
				Control currentControl = controls[i];
				if (currentControl == null)
				{
					continue;
				}

				// For example, with a previous Right of 100, a previous right margin of 3 and a
				// current left margin of 3, Left becomes 106. Null entries are skipped and the
				// previous control stays the reference. controls[0] itself is never moved.
				currentControl.Left = prevControl.Right + prevControl.Margin.Right + currentControl.Margin.Left;

				// Update reference value
				prevControl = currentControl;
			}

			return;
		}

		private int GetTotalWidth(Control control)
		{
			if (control == null)
			{
				return 0;
			}

			return control.Margin.Left + control.Margin.Right + control.Width;
		}

		private int GetTotalWidth(Control[] controls)
		{
			if (controls == null || controls.Length == 0)
			{
				return 0;
			}

			int totalWidth = 0;

			for (int i = 0; i < controls.Length; ++i)
			{
				Control currentControl = controls[i];
				if (currentControl == null)
				{
					continue;
				}

				totalWidth += GetTotalWidth(currentControl);
			}

			return totalWidth;
		}

		protected void RelayoutControls()
		{
			try
			{
				// Warn the framework not to draw this window
				this.SuspendLayout();

				// Realign blocks of date-time pickers
				// Send as an array of controls to realign.

				try
				{
					Control[] queryControls = new Control[]
					{
						radioUseQueryDate,
						afDateTimePickerQueryDate
					};

					if (DrawingHelper.OverlappingHorizontalControlsExist(queryControls))
					{
						RealignHorizontallyLeftToRight(queryControls);
					}
				}
				catch (Exception)
				{
					// Nothing to do other than ignore the error
				}

				try
				{
					Control[] timeControls = new Control[]
					{
						radioTime,
						afDateTimePickerTime
					};

					if (DrawingHelper.OverlappingHorizontalControlsExist(timeControls))
					{
						RealignHorizontallyLeftToRight(timeControls);
					}
				}
				catch (Exception)
				{
					// Nothing to do other than ignore the error
				}

				try
				{
					Control[] startControls = new Control[]
					{
						radioTimeRange,
						labelStart,
						afDateTimePickerStart
					};

					// radioTimeRange starts both the start row and the end row. It stays fixed
					// while each label and picker is laid out after it.
					RealignHorizontallyLeftToRight(startControls);

					Control[] endControls = new Control[]
					{
						radioTimeRange,
						labelEnd,
						afDateTimePickerEnd
					};

					RealignHorizontallyLeftToRight(endControls);

					// Ensure any start/end controls that are off the side of this container
					// are reduced to fit.

					int maxRight = this.ClientSize.Width -
						afDateTimePickerStart.Margin.Right -
						this.Padding.Right;

					// For example, with a client width of 400, a right margin of 3 and right
					// padding of 5, maxRight is 392. A picker with Right 420 and Width 200 shrinks
					// to 172, but never below DrawingHelper.MinimumControlWidth.
					if (afDateTimePickerStart.Right > maxRight)
					{
						int newWidth = afDateTimePickerStart.Width - (afDateTimePickerStart.Right - maxRight);
						afDateTimePickerStart.Width = Math.Max(DrawingHelper.MinimumControlWidth, newWidth);
					}

					if (afDateTimePickerEnd.Right > maxRight)
					{
						int newWidth = afDateTimePickerEnd.Width - (afDateTimePickerEnd.Right - maxRight);
						afDateTimePickerEnd.Width = Math.Max(DrawingHelper.MinimumControlWidth, newWidth);
					}

					// Align the lefts and widths of the start/end controls so we can calculate vertical alignment
					// more easily

					if (afDateTimePickerStart.Left > afDateTimePickerEnd.Left)
					{
						afDateTimePickerEnd.Left = afDateTimePickerStart.Left;
						afDateTimePickerEnd.Width = afDateTimePickerStart.Width;
					}
					else
					{
						afDateTimePickerStart.Left = afDateTimePickerEnd.Left;
						afDateTimePickerStart.Width = afDateTimePickerEnd.Width;
					}
				}
				catch (Exception)
				{
					// Nothing to do other than ignore the error
				}

				// Realign other controls

				try
				{
					// Find rightmost of vertically arranged controls

					Control[] verticallyArrangedControllers = new Control[]
					{
						afDateTimePickerEnd,
						afDateTimePickerQueryDate,
						afDateTimePickerStart,
						afDateTimePickerTime
					};

					// The control chosen here is the one with the greatest Left, not the greatest
					// Right. On ties, the earlier entry is kept.
					Control rightMost = FindRightMost(verticallyArrangedControllers);

					AlignAndSizeToRightMost(verticallyArrangedControllers, rightMost);

					// Size the controls to extend to the side of this container.

					int maxRight = this.Right -
						afDateTimePickerStart.Margin.Right -
						this.Padding.Right;

					foreach (Control control in verticallyArrangedControllers)
					{
						// After alignment, every picker is stretched from its Left to maxRight.
						control.Width = maxRight - control.Left;
					}

					// Resize and align the Set As/Restore Default buttons.

					btnSetAsDefault.Top = btnRestoreDefault.Top;
					// The Restore Default button ends at the start picker's right edge. Set As
					// Default sits to its left, with both buttons' margins between them.
					btnRestoreDefault.Left = afDateTimePickerStart.Right - btnRestoreDefault.Width;

					int btnSetAsDefaultWidth = btnSetAsDefault.Width;
					btnSetAsDefault.Left = btnRestoreDefault.Left - btnSetAsDefault.Width - 
						btnSetAsDefault.Margin.Right - btnRestoreDefault.Margin.Left;

					// width changes are being ignored so restore the width of the button here.
					btnSetAsDefault.Width = btnSetAsDefaultWidth;
				}
				catch (Exception)
				{
					// Nothing to do other than ignore the error
				}
			}
			finally
			{
				// The framework redraws this window now
				this.ResumeLayout();
			}
		}

		private static void AlignAndSizeToRightMost(Control[] controls, Control rightMost)
		{
			if (controls == null || controls.Length == 0)
			{
				return;
			}

			if (rightMost != null)
			{
				foreach (Control control in controls)
				{
					if (control == null || Equals(rightMost, control))
					{
						continue;
					}

					control.Left = rightMost.Left;
					control.Width = rightMost.Width;
				}
			}

			return;
		}

		private Control FindRightMost(Control[]controls)
		{
			if (controls == null || controls.Length == 0)
			{
				return null;
			}

			if (controls.Length == 1)
			{
				return controls[0];
			}

			Control rightMost = null;

			foreach (Control control in controls)
			{
				if (control == null)
				{
					continue;
				}
				if (rightMost == null)
				{
					rightMost = control;
					continue;
				}

				if (rightMost.Left < control.Left)
				{
					rightMost = control;
				}
			}

			return rightMost;
		}

		#endregion

		private void InitializeControls()
		{
			if (mTimeOptionSettings != null)
			{
				try
				{
					// This function is reachable from DateTimePicker events
					// that can alter the Initializing property and those
					// events can occur during this function execution.

					SaveInitializingState(true);

					if (mTimeOptionSettings.RadioUseQueryDate)
					{
						radioUseQueryDate.Checked = true;
					}
					else if (mTimeOptionSettings.RadioTime)
					{
						radioTime.Checked = true;
					}
					else if (mTimeOptionSettings.RadioTimeRange)
					{
						radioTimeRange.Checked = true;
					}
					afDateTimePickerTime.Text = mTimeOptionSettings.Time;
					afDateTimePickerStart.Text = mTimeOptionSettings.Start;
					afDateTimePickerEnd.Text = mTimeOptionSettings.End;
				}
				catch (Exception)
				{
					// ignore any errors.
				}
				finally
				{
					RestoreInitializingState();
				}
			}

			return;
		}

		/// <summary>
		/// Saves the time option settings and notifies the listeners of the updated times
		/// and, if it changed, of the updated query date.
		/// </summary>
		/// <returns>The result of the base save.</returns>
		public override bool Save()
		{
			// The settings are copied from the controls before base.Save, and TimesUpdated is
			// raised after it. Listeners that read UseTime, Time, TimeRange and the others
			// therefore already see the new values.
			SaveTimeOptionSettings(PersistData);

			bool tSaveResult = base.Save();

			OnTimesUpdated(EventArgs.Empty);

			if (mQueryDateChanged)
			{
				mQueryDateChanged = false;

				// Use the text of the query date control; if it is empty the maximum time is used.
				string tDateTime = afDateTimePickerQueryDate.Text.Trim();
				// An empty query date means latest, and listeners receive the AFTime.MaxValue text
				// in that case.
				if (string.IsNullOrEmpty(tDateTime))
				{
					AFTime tMaxValue = AFTime.MaxValue;
					tDateTime = tMaxValue.ToString();
				}

				OnQueryDateUpdated(new AFQueryDateEventArgs(tDateTime));
			}

			return tSaveResult;
		}

		protected AFDatabase AFDatabase
		{
			get
			{
				return AFContext as AFDatabase;
			}
		}

		private DateTime InitializeQueryDate()
		{
			AFTime queryTime = AFTime.MaxValue;

			try
			{
				if (AFBaseUserControl.AFValid(AFDatabase))
				{
					queryTime = AFDatabase.QueryDate;

					// Query dates at or beyond AFTime.MaxValue are shown as an empty field with
					// the latest-available cue.
					if (queryTime >= AFTime.MaxValue)
					{
						queryTime = AFTime.MaxValue;
						afDateTimePickerQueryDate.TextCue = Resources.TEXT_QueryDateLatestAvailable;
						afDateTimePickerQueryDate.InitializeObject(queryTime);
						afDateTimePickerQueryDate.Text = string.Empty;
					}
					else
					{
						// if a datetime is provided reset the text cue back to default and show
						// the datetimepicker with its date time set
						afDateTimePickerQueryDate.TextCue = mOriginalQueryDateTextCue;
						afDateTimePickerQueryDate.InitializeObject(queryTime);
						afDateTimePickerQueryDate.Text = queryTime.LocalTime.ToString();
					}
				}
				else
				{
					// Without a valid database the query date cannot be edited, and the returned
					// value stays AFTime.MaxValue.
					afDateTimePickerQueryDate.ReadOnly = true;
				}
			}
			catch (Exception)
			{
			}

			return (DateTime)queryTime;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			InitializeControls();

			// This is the value that RestoreDateTimePickerText puts back when a query date edit is
			// cancelled.
			mLastValidQueryDate = InitializeQueryDate();

			RelayoutTheControls = true;

			// Loading never counts as a query date change.
			mQueryDateChanged = false;
			mOnLoadCompleted = true;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			RelayoutTheControls = true;
		}

		protected override void HandlePostProcessEvent()
		{
			base.HandlePostProcessEvent();

			if (RelayoutTheControls)
			{
				RelayoutTheControls = false;
				RelayoutControls();
			}
		}

		/// <summary>
		/// This is true only during the Set As Default and Restore Default clicks, which reset it
		/// in finally. Any other Save keeps the settings in memory only.
		/// </summary>
		protected bool PersistData
		{
			get
			{
				return mPersistData;
			}
			set
			{
				mPersistData = value;
			}
		}

		private void btnSetAsDefault_Click(object sender, EventArgs e)
		{
			try
			{
				PersistData = true;

				// Force a save if needed
				if (IsDirty)
				{
					Save();
				}
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
			finally
			{
				PersistData = false;
			}
		}

		private void btnRestoreDefault_Click(object sender, EventArgs e)
		{
			try
			{
				PersistData = true;

				// Force a change
				radioUseQueryDate.Checked = true;

				// Set up query time control
				RestoreToLatest();

				// Force a save if needed
				if (IsDirty)
				{
					Save();
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				PersistData = false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGetValueTimeOptions));
			this.radioUseQueryDate = new OSIsoft.AF.UI.AFRadioButton();
			this.radioTime = new OSIsoft.AF.UI.AFRadioButton();
			this.radioTimeRange = new OSIsoft.AF.UI.AFRadioButton();
			this.afDateTimePickerTime = new OSIsoft.AF.UI.AFDateTimePickerCtrl();
			this.labelStart = new OSIsoft.AF.UI.AFLabel();
			this.afDateTimePickerStart = new OSIsoft.AF.UI.AFDateTimePickerCtrl();
			this.afDateTimePickerEnd = new OSIsoft.AF.UI.AFDateTimePickerCtrl();
			this.labelEnd = new OSIsoft.AF.UI.AFLabel();
			this.afDateTimePickerQueryDate = new OSIsoft.AF.UI.AFDateTimePickerCtrl();
			this.labelInfo = new OSIsoft.AF.UI.AFLabel();
			this.btnSetAsDefault = new OSIsoft.AF.UI.AFButton();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.btnRestoreDefault = new OSIsoft.AF.UI.AFButton();
			this.SuspendLayout();
			// 
			// radioUseQueryDate
			// 
			resources.ApplyResources(this.radioUseQueryDate, "radioUseQueryDate");
			this.radioUseQueryDate.BackColor = System.Drawing.Color.Transparent;
			this.radioUseQueryDate.Name = "radioUseQueryDate";
			this.radioUseQueryDate.TabStop = true;
			this.radioUseQueryDate.UseVisualStyleBackColor = false;
			// 
			// radioTime
			// 
			resources.ApplyResources(this.radioTime, "radioTime");
			this.radioTime.BackColor = System.Drawing.Color.Transparent;
			this.radioTime.Name = "radioTime";
			this.radioTime.TabStop = true;
			this.radioTime.UseVisualStyleBackColor = false;
			// 
			// radioTimeRange
			// 
			resources.ApplyResources(this.radioTimeRange, "radioTimeRange");
			this.radioTimeRange.BackColor = System.Drawing.Color.Transparent;
			this.radioTimeRange.Name = "radioTimeRange";
			this.radioTimeRange.TabStop = true;
			this.radioTimeRange.UseVisualStyleBackColor = false;
			// 
			// afDateTimePickerTime
			// 
			resources.ApplyResources(this.afDateTimePickerTime, "afDateTimePickerTime");
			this.afDateTimePickerTime.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.afDateTimePickerTime.ImageIndex = 1;
			this.afDateTimePickerTime.Name = "afDateTimePickerTime";
			// 
			// labelStart
			// 
			resources.ApplyResources(this.labelStart, "labelStart");
			this.labelStart.BackColor = System.Drawing.Color.Transparent;
			this.labelStart.Name = "labelStart";
			// 
			// afDateTimePickerStart
			// 
			resources.ApplyResources(this.afDateTimePickerStart, "afDateTimePickerStart");
			this.afDateTimePickerStart.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.afDateTimePickerStart.ImageIndex = 1;
			this.afDateTimePickerStart.Name = "afDateTimePickerStart";
			// 
			// afDateTimePickerEnd
			// 
			resources.ApplyResources(this.afDateTimePickerEnd, "afDateTimePickerEnd");
			this.afDateTimePickerEnd.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.afDateTimePickerEnd.ImageIndex = 1;
			this.afDateTimePickerEnd.Name = "afDateTimePickerEnd";
			// 
			// labelEnd
			// 
			resources.ApplyResources(this.labelEnd, "labelEnd");
			this.labelEnd.BackColor = System.Drawing.Color.Transparent;
			this.labelEnd.Name = "labelEnd";
			// 
			// afDateTimePickerQueryDate
			// 
			resources.ApplyResources(this.afDateTimePickerQueryDate, "afDateTimePickerQueryDate");
			this.afDateTimePickerQueryDate.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.afDateTimePickerQueryDate.ImageIndex = 1;
			this.afDateTimePickerQueryDate.Name = "afDateTimePickerQueryDate";
			this.afDateTimePickerQueryDate.ShowTimesHelpContext = true;
			// 
			// labelInfo
			// 
			resources.ApplyResources(this.labelInfo, "labelInfo");
			this.labelInfo.BackColor = System.Drawing.Color.Transparent;
			this.labelInfo.Name = "labelInfo";
			// 
			// btnSetAsDefault
			// 
			resources.ApplyResources(this.btnSetAsDefault, "btnSetAsDefault");
			this.btnSetAsDefault.Name = "btnSetAsDefault";
			this.toolTip.SetToolTip(this.btnSetAsDefault, resources.GetString("btnSetAsDefault.ToolTip"));
			this.btnSetAsDefault.UseVisualStyleBackColor = true;
			this.btnSetAsDefault.Click += new System.EventHandler(this.btnSetAsDefault_Click);
			// 
			// btnRestoreDefault
			// 
			resources.ApplyResources(this.btnRestoreDefault, "btnRestoreDefault");
			this.btnRestoreDefault.Name = "btnRestoreDefault";
			this.toolTip.SetToolTip(this.btnRestoreDefault, resources.GetString("btnRestoreDefault.ToolTip"));
			this.btnRestoreDefault.UseVisualStyleBackColor = true;
			this.btnRestoreDefault.Click += new System.EventHandler(this.btnRestoreDefault_Click);
			// 
			// AFGetValueTimeOptions
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnRestoreDefault);
			this.Controls.Add(this.btnSetAsDefault);
			this.Controls.Add(this.labelInfo);
			this.Controls.Add(this.afDateTimePickerStart);
			this.Controls.Add(this.labelEnd);
			this.Controls.Add(this.labelStart);
			this.Controls.Add(this.afDateTimePickerQueryDate);
			this.Controls.Add(this.afDateTimePickerEnd);
			this.Controls.Add(this.afDateTimePickerTime);
			this.Controls.Add(this.radioTimeRange);
			this.Controls.Add(this.radioTime);
			this.Controls.Add(this.radioUseQueryDate);
			this.Name = "AFGetValueTimeOptions";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Hidden Fields and Members

		internal class TimeOptionSettings
		{
			public TimeOptionSettings() { }

			public bool RadioUseQueryDate
			{
				get { return mRadioQuery; }
				set 
				{ 
					mRadioQuery = value;
					// Setting one option to true clears the other two. Setting one to false
					// selects nothing else, so all three can end up false.
					if (value)
					{
						mRadioTime = false;
						mRadioTimeRange = false;
					}
				}
			}
			public bool RadioTime 
			{
				get { return mRadioTime; }
				set 
				{ 
					mRadioTime = value;
					if (value)
					{
						mRadioQuery = false;
						mRadioTimeRange = false;
					}
				}
			}

			public bool RadioTimeRange
			{
				get { return mRadioTimeRange; }
				set 
				{ 
					mRadioTimeRange = value;
					if (value)
					{
						mRadioTime = false;
						mRadioQuery = false;
					}
				}
			}

			public string Time
			{
				get { return mTime; }
				set 
				{
					// Null is stored as an empty string, so the stored text is never null.
					if (value == null)
					{
						value = string.Empty;
					}
					mTime = value; 
				}
			}
			public string Start
			{
				get { return mStart; }
				set 
				{ 
					if (value == null)
					{
						value = string.Empty;
					}
					mStart = value;
				}
			}
			public string End
			{
				get { return mEnd; }
				set 
				{
					if (value == null)
					{
						value = string.Empty;
					}
					mEnd = value;
				}
			}

			public bool PersistedDataExists(string name)
			{
				if (string.IsNullOrEmpty(name))
				{
					name = kDefaultKey;
				}

				return UserSettings.RegistryKeyExists(name);
			}

			public void SaveCriteria(string name)
			{
				if (String.IsNullOrEmpty(name))
				{
					name = kDefaultKey;
				}

				//Remove previous keys
				this.DeletePersistedData(name);

				// Save default settings to a registery key
				UserSettings.SaveClass(name, this, null);
				return;
			}

			public void RestoreCriteria(string name)
			{
				if (String.IsNullOrEmpty(name))
				{
					name = kDefaultKey;
				}

				UserSettings.RestoreClass(name, this.GetType(), this, true, null);

				return;
			}

			public void DeletePersistedData(string name)
			{
				if (String.IsNullOrEmpty(name))
				{
					name = kDefaultKey;
				}

				UserSettings.DeleteClassKey(name, this);

				return;
			}

			/// <summary>
			/// These are the values used before any settings exist. They are also the initial field
			/// values.
			/// </summary>
			internal const string kDefaultTime = "*";
			internal const string kDefaultStart = "*-1h";
			internal const string kDefaultEnd = "*";

			// Fields that get persisted
			private bool mRadioQuery = true;
			private bool mRadioTime;
			private bool mRadioTimeRange;
			private string mTime = kDefaultTime;
			private string mStart = kDefaultStart;
			private string mEnd = kDefaultEnd;

			// Must not persist
			[NonSerialized()]
			private static string kDefaultKey = "TimeOptionSettings";
		}

		private string mOriginalQueryDateTextCue;
		private HashSet<AFDateTimePickerCtrl> mDateTimePickers;

		private bool mQueryDateChanged;
		private DateTime mLastValidQueryDate;
		/// <summary>
		/// One settings object is shared by every page instance and by the static properties. It is
		/// created once by RestoreTimeOptionSettings and never reread after that, so a page
		/// constructed later sees the values last saved in memory, not the registry.
		/// </summary>
		private static TimeOptionSettings mTimeOptionSettings;

		private bool mRelayOutTheControls;
		private bool mOnLoadCompleted;
		private bool mPersistData;
		#endregion

		#region Windows Form Designer generated fields

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private AFRadioButton radioUseQueryDate;
		private AFRadioButton radioTime;
		private AFRadioButton radioTimeRange;
		private AFDateTimePickerCtrl afDateTimePickerTime;
		private AFLabel labelStart;
		private AFDateTimePickerCtrl afDateTimePickerStart;
		private AFDateTimePickerCtrl afDateTimePickerEnd;
		private AFLabel labelEnd;
		private AFDateTimePickerCtrl afDateTimePickerQueryDate;
		private AFLabel labelInfo;
		private AFButton btnSetAsDefault;
		private System.Windows.Forms.ToolTip toolTip;
		private AFButton btnRestoreDefault;

		#endregion Windows Form Designer generated fields
	}
}
