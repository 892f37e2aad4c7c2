using System;
using System.Windows.Forms;
using System.ComponentModel;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Provides a set of AF look/feel buttons for manipulating a time range
    /// </summary>
	public class AFTimeRangeAdjustCtrl : UserControl
	{
		private AFTimeRange mAFTimeRange;
		private System.ComponentModel.IContainer components;
		private AFButton btnAdjustBack;
		private AFButton btnAdjustForward;
		private ToolTip toolTip;

        /// <summary>
        /// Initializes a new instance of the <see cref="AFTimeRangeAdjustCtrl">AFTimeRangeAdjustCtrl</see> class.
        /// </summary>
        public AFTimeRangeAdjustCtrl()
		{
			InitializeComponent();
			// Wide enough for both buttons side by side and as tall as one button.
			MinimumSize = new System.Drawing.Size(btnAdjustBack.Width + btnAdjustForward.Width, btnAdjustBack.Height);

			btnAdjustBack.Text = string.Empty;
			btnAdjustForward.Text = string.Empty;

			// Default images: up arrow for back, down arrow for forward. SetButtonImageIndexes can
			// replace them.
			btnAdjustBack.SmallButtonImageIndex = (int)AFImageList.SmallButtonIndex.UpArrow;
			btnAdjustForward.SmallButtonImageIndex = (int)AFImageList.SmallButtonIndex.DownArrow;
		}

		#region Interval Changed Event
        /// <summary>
        /// Provides data for the IntervalChanged event.
        /// </summary>
        public class IntervalChangedEventArgs : EventArgs
		{
            private AFTimeRange mAFTimeRange;

            /// <summary>
            /// Initializes a new instance of the <see cref="IntervalChangedEventArgs"/> class.
            /// </summary>
            /// <param name="afTimeRange">An <see cref="AFTimeRange">AFTimeRange</see> object.</param>
            public IntervalChangedEventArgs(AFTimeRange afTimeRange)
			{
				AFTimeRange = afTimeRange;
			}

            /// <summary>
            /// Gets or sets the current time range.
            /// </summary>
            /// <value>The current time range</value>
            public AFTimeRange AFTimeRange
            {
                get { return mAFTimeRange; }
                set { mAFTimeRange = value; }
            }
        }
        /// <summary>
        /// Provides a delegate for the IntervalChanged event handler.
        /// </summary>
        public delegate void IntervalChangedHandler(object sender, IntervalChangedEventArgs e);

        /// <summary>
        /// Event Handler when either the start or the end time changed.
        /// </summary>
        [System.ComponentModel.Description("Event Handler when either the start or the end time changed.")]
        [System.ComponentModel.Category("AF")]
        public event IntervalChangedHandler IntervalChanged;

        /// <summary>
        /// Triggers the IntervalChanged event.
        /// </summary>
        protected virtual void OnIntervalChanged(IntervalChangedEventArgs e)
		{
			// Handler exceptions are not caught. They propagate out of the button click.
			if (IntervalChanged != null)
			{
				IntervalChanged(this, e);
			}
		}
		#endregion

		#region AFTimeRange Property
        /// <summary>
        /// Gets or sets an AFTimeRange.
        /// </summary>
        /// <value>An <see cref="AFTimeRange">AFTimeRange</see> object.</value>
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Bindable(false)]
        public AFTimeRange AFTimeRange
		{
			get
			{
				return mAFTimeRange; 
			}
			set 
			{ 
				mAFTimeRange = value; 
			}
		}
		#endregion

        /// <summary>
        /// Set button images
        /// </summary>
        /// <param name="backAdjustIndex">Index for button that moves the range earlier in time. Use -1 for no change</param>
        /// <param name="forwardAdjustIndex">Index for button that moves forward in time. Use -1 for no change.</param>
        public void SetButtonImageIndexes(int backAdjustIndex, int forwardAdjustIndex)
        {
            // Indexes rejected by IsValidSmallButtonImageIndex, such as -1, leave that button's
            // image unchanged.
            if (AFImageList.IsValidSmallButtonImageIndex(backAdjustIndex))
            {
                btnAdjustBack.SmallButtonImageIndex = backAdjustIndex;
            }

            if (AFImageList.IsValidSmallButtonImageIndex(forwardAdjustIndex))
            {
                btnAdjustForward.SmallButtonImageIndex = forwardAdjustIndex;
            }
        }

        /// <summary>
        /// Set button Tooltips
        /// </summary>
        /// <param name="backAdjustToolTip">Tooltip for button that moves the range earlier in time. Use empty string for default, and null for no change.</param>
        /// <param name="forwardAdjustToolTip">Tooltip for button that moves the range later in time.. Use empty string for default, and null for no change.</param>
        public void SetButtonToolTips(string backAdjustToolTip, string forwardAdjustToolTip)
        {
            // Null leaves the tooltip as it is. Any other string, including empty, is passed to
            // SetToolTip unchanged.
            if (backAdjustToolTip != null)
            {
                toolTip.SetToolTip(btnAdjustBack, backAdjustToolTip);
            }

            if (forwardAdjustToolTip != null)
            {
                toolTip.SetToolTip(btnAdjustForward, forwardAdjustToolTip);
            }
        }

		/// <summary>
		/// Moves both ends by the same span, so the range keeps its length. Example: 08:00–10:00
		/// shifted forward becomes 10:00–12:00, and shifted back becomes 06:00–08:00. If either new
		/// end equals AFTime.MinValue, the range is left unchanged and no event is raised.
		/// </summary>
		private void AdjustSpan(TimeSpan span)
		{
            AFTime newStartTime = AFTimeRange.StartTime + span;
            if (newStartTime == AFTime.MinValue)
			{
				return;
			}

            AFTime newEndTime = AFTimeRange.EndTime + span;
            if (newEndTime == AFTime.MinValue)
			{
				return;
			}

			// The property is replaced before the event fires, so handlers see the new range both
			// in the args and on the control.
			AFTimeRange = new AFTimeRange(newStartTime, newEndTime);
			// The AFTimeRange setter raises nothing. IntervalChanged is raised here, after a
			// button shift.
			OnIntervalChanged(new IntervalChangedEventArgs(AFTimeRange));
        }

        #region AdjustButtonClick Event
        /// <summary>
        /// Provides a chance for the client to Cancel (or modify) the proposed Adjusted value.
        /// </summary>
        public class AdjustClickEventArgs : CancelEventArgs
        {
            private bool mBackButtonPressed;

            /// <summary>
            /// Initializes a new instance of the <see cref="AdjustClickEventArgs"/> class.
            /// </summary>
            /// <param name="backButtonPressed">The back button pressed.</param>
            public AdjustClickEventArgs(bool backButtonPressed)
            {
                BackButtonPressed = backButtonPressed;
            }

            /// <summary>
            /// Gets or sets the back button pressed.
            /// </summary>
            /// <value>
            ///   <c>true</c> if [back button pressed]; otherwise, <c>false</c>.
            /// </value>
            public bool BackButtonPressed
            {
                get { return mBackButtonPressed; }
                set { mBackButtonPressed = value; }
            }
        }

        /// <summary>
        /// Provides a delegate for AdjustButtonClick event handler.
        /// </summary>
        public delegate void AdjustButtonClickHandler(object sender, AdjustClickEventArgs e);

        /// <summary>
        /// Event Handler when either the back or forward adjust button is pressed.
        /// </summary>
        [System.ComponentModel.Description("Event Handler when either the back or forward adjust button is pressed.")]
        [System.ComponentModel.Category("AF")]
        public event AdjustButtonClickHandler AdjustButtonClick;

        /// <summary>
        /// Triggers the AdjustButtonClick event.
        /// </summary>
        protected virtual void OnAdjustButtonClick(AdjustClickEventArgs e)
        {
            if (AdjustButtonClick != null)
            {
                AdjustButtonClick(this, e);
            }
        }
        #endregion

        /// <summary>
        /// AdjustButtonClick fires before the span is read. Cancel stops the shift, and a handler
        /// that changes AFTimeRange changes what gets shifted.
        /// </summary>
        private void btnAdjustBack_Click(object sender, EventArgs e)
		{
            AdjustClickEventArgs args = new AdjustClickEventArgs(true);
            OnAdjustButtonClick(args);
            if (args.Cancel)
            {
                return;
            }
			// The negated span moves the range earlier by exactly its own length.
			TimeSpan span = -AFTimeRange.Span;
			AdjustSpan(span);
		}

		private void btnAdjustForward_Click(object sender, EventArgs e)
		{
            AdjustClickEventArgs args = new AdjustClickEventArgs(false);
            OnAdjustButtonClick(args);
            if (args.Cancel)
            {
                return;
            }
			TimeSpan span = AFTimeRange.Span;
			AdjustSpan(span);
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFTimeRangeAdjustCtrl));
			this.btnAdjustBack = new AFButton();
            this.btnAdjustForward = new AFButton();
            this.toolTip = new ToolTip(components);
			this.SuspendLayout();
			// 
			// btnAdjustBack
			// 
			resources.ApplyResources(this.btnAdjustBack, "btnAdjustBack");
            btnAdjustBack.Name = "btnAdjustBack";
            toolTip.SetToolTip(btnAdjustBack, resources.GetString("btnAdjustBack.ToolTip"));
            btnAdjustBack.UseVisualStyleBackColor = true;
            btnAdjustBack.Click += new System.EventHandler(btnAdjustBack_Click);
			// 
			// btnAdjustForward
			// 
            resources.ApplyResources(this.btnAdjustForward, "btnAdjustForward");
            btnAdjustForward.Name = "btnAdjustForward";
            toolTip.SetToolTip(btnAdjustForward, resources.GetString("btnAdjustForward.ToolTip"));
            btnAdjustForward.UseVisualStyleBackColor = true;
            btnAdjustForward.Click += new System.EventHandler(btnAdjustForward_Click);

            // 
			// AFTimeRangeAdjustCtrl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnAdjustForward);
			this.Controls.Add(this.btnAdjustBack);
			this.Name = "AFTimeRangeAdjustCtrl";
			this.ResumeLayout(false);
		}
        #endregion
    }
}
