/*
 * Shows a message dialog whose buttons come from one of five layout flags (OK, OK/Cancel, Yes/No,
 * Retry/Ignore, Retry/Cancel) and an optional help button. Callers set the flags before the form
 * loads, because OnLoad reads them once to set button texts, DialogResult values and the
 * CancelButton, and then calls DoLayout. DoLayout gives the visible buttons one shared width and
 * right-aligns them in a row. AdjustControlsForScaling sets the row's vertical position on scaled
 * displays. The secondary button's click records mUserPressedIgnore, and help opens from F1 or
 * from the tertiary button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
   internal partial class AFMessageBox : AFMessageBoxBase
   {
      /// <summary>
      /// Layout flags. Each layout setter clears the other four when set to true, so at most one of
      /// them is true at a time.
      /// </summary>
      protected bool mRetryIgnore;
      protected bool mRetryCancel;
      bool mYesNo;
      bool mOKOnly;
      bool mOKCancel;
      bool mShowHelp;

      public AFMessageBox()
      {
         InitializeComponent();
         // Seeds the message with the designer text, so OnLoad's write-back to txtMessage keeps
         // that text if no message was ever assigned.
         mMessage = txtMessage.Text;

         AdjustControlsForScaling();
      }

      private void AFMessageBox_VisibleChanged(object sender, EventArgs e)
      {
         // Runs on every show and hide as well as at construction, so the buttons are repositioned
         // once the form's final scaled size is known.
         AdjustControlsForScaling();
      }

      /// <summary>
      /// Manually layout some controls since autosizing (auto-scaling) is disabled because
      /// it gets confused as to the correct dimensions when the text is scaled.
      /// Bug #30874 Autosizing details dialog setting is disabled
      /// </summary>
      private void AdjustControlsForScaling()
      {
         // Only on scaled displays: it moves all three buttons to one margin below the message box
         // and leaves their horizontal position to DoLayout.
         if(AFOperations.scaleFactor > 1.0f)
         {
            btnPrimary.Top = this.txtMessage.Bottom + this.btnPrimary.Margin.Top;
            btnSecondary.Top = btnPrimary.Top;
            btnTertiary.Top = btnPrimary.Top;
         }
      }

      /// <summary>
      /// Access retry ignore status
      /// </summary>
      [DefaultValue(false)]
      [Bindable(true)]
      [Browsable(true)]
      [Description("Show retry ignore buttons.")]
      [Category("AF")]
      public bool RetryIgnore
      {
         get
         {
            return mRetryIgnore;
         }
         set
         {
            mRetryIgnore = value;

            // Setting the flag to false does not restore any other flag, so all five can end up
            // false. OnLoad then leaves the buttons exactly as the designer configured them.
            if(value)
            {
               mRetryCancel = false;
               mYesNo = false;
               mOKOnly = false;
               mOKCancel = false;
            }
         }
      }

      /// <summary>
      /// Access retry cancel status
      /// </summary>
      [DefaultValue(false)]
      [Bindable(true)]
      [Browsable(true)]
      [Description("Show retry cancel buttons.")]
      [Category("AF")]
      public bool RetryCancel
      {
         get
         {
            return mRetryCancel;
         }
         set
         {
            mRetryCancel = value;

            if(value)
            {
               mRetryIgnore = false;
               mYesNo = false;
               mOKOnly = false;
               mOKCancel = false;
            }
         }
      }

      /// <summary>
      /// Access yes no status
      /// </summary>
      [DefaultValue(false)]
      [Bindable(true)]
      [Browsable(true)]
      [Description("Show yes no buttons.")]
      [Category("AF")]
      public bool YesNo
      {
         get
         {
            return mYesNo;
         }
         set
         {
            mYesNo = value;

            if(value)
            {
               mRetryIgnore = false;
               mRetryCancel = false;
               mOKOnly = false;
               mOKCancel = false;
            }
         }
      }

      /// <summary>
      /// Access OK only status
      /// </summary>
      [DefaultValue(false)]
      [Bindable(true)]
      [Browsable(true)]
      [Description("Show yes no buttons.")]
      [Category("AF")]
      public bool OKOnly
      {
         get
         {
            return mOKOnly;
         }
         set
         {
            mOKOnly = value;

            if(value)
            {
               mRetryIgnore = false;
               mRetryCancel = false;
               mYesNo = false;
               mOKCancel = false;
            }
         }
      }

      /// <summary>
      /// Access OK cancel status
      /// </summary>
      [DefaultValue(false)]
      [Bindable(true)]
      [Browsable(true)]
      [Description("Show yes no buttons.")]
      [Category("AF")]
      public bool OKCancel
      {
         get
         {
            return mOKCancel;
         }
         set
         {
            mOKCancel = value;

            if(value)
            {
               mRetryIgnore = false;
               mRetryCancel = false;
               mYesNo = false;
               mOKOnly = false;
            }
         }
      }

      /// <summary>
      /// Access show help status
      /// </summary>
      [DefaultValue(false)]
      [Bindable(true)]
      [Browsable(true)]
      [Description("Show help button.")]
      [Category("AF")]
      public bool ShowHelp
      {
         get
         {
            return mShowHelp;
         }
         set
         {
            // Independent of the layout flags; it adds the help button to whichever layout is
            // chosen.
            mShowHelp = value;
         }
      }

      /// <summary>
      /// Access the user pressing ignore.
      /// </summary>
      [Bindable(false)]
      [Browsable(false)]
      [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
      public bool UserPressedIgnore
      {
         get
         {
            // Becomes true after any click on the secondary button, whatever its label, and is
            // reset to false in OnLoad.
            return mUserPressedIgnore;
         }
      }

      /// <summary>
      /// Improves button layout
      /// </summary>
      protected override void DoLayout()
      {
         // The base layout runs first, then this pass sets button widths and left positions. If an
         // exception is thrown, it is swallowed and the controls stay where they were.
         base.DoLayout();

         try
         {
            // size all of the buttons to be the same size
            Size preferred = btnPrimary.PreferredSize;

            // expand text for buttons
            CalculateTextLayout(txtMessage, preferred);

            List<Control> buttons = new List<Control>();
            if(btnPrimary.Visible)
            {
               buttons.Add(btnPrimary);
            }
            if(btnSecondary.Visible)
            {
               buttons.Add(btnSecondary);
            }
            if(btnTertiary.Visible)
            {
               buttons.Add(btnTertiary);
            }
            if(buttons == null || buttons.Count <= 0)
            {
               return;
            }

            // need to get max width of buttons
            int nMaxWidth = buttons[0].PreferredSize.Width;
            // Example: visible buttons with preferred widths 75 and 90 both get width 90.
            for(int i = 1; i < buttons.Count; i++)
            {
               nMaxWidth = Math.Max(nMaxWidth, buttons[i].PreferredSize.Width);
            }

            // set width of all buttons to be of same width
            for(int i = 0; i < buttons.Count; i++)
            {
               buttons[i].Width = nMaxWidth;
            }

            // reset the width we use
            Control lastButton = buttons[buttons.Count - 1];
            // Example: with a client width of 400, Padding.Right of 10 and Margin.Right of 3, the
            // last button's Left is 400 - 90 - 10 - 6 = 294.
            lastButton.Left = ClientSize.Width - lastButton.Width - Padding.Right - lastButton.Margin.Right * 2;

            // calc the button location for the user place in the white space.  bottom align it based on user font size
            for(int i = buttons.Count - 2; i >= 0; i--)
            {
               Control control = buttons[i];
               // Each earlier button is placed to the left of the one after it. Continuing the
               // example with margins of 3, the next Left is 294 - 90 - 3 - 3 = 198.
               control.Left = lastButton.Left - control.Width - lastButton.Margin.Left - control.Margin.Right;

               // go to next spot
               lastButton = control;
            }
         }
         catch(Exception)
         {
         }
      }

      protected override void OnPaint(PaintEventArgs e)
      {
         base.OnPaint(e);

         if(mIconImage != null)
         {
            // The icon is drawn directly at the panel's top-left corner at the icon's own size,
            // not placed inside the panel as a control.
            e.Graphics.DrawIcon(mIconImage, new Rectangle(this.panelIcon.Location, mIconImage.Size));
         }
      }

      protected override void OnLoad(EventArgs e)
      {
         base.OnLoad(e);
         mUserPressedIgnore = false;

         // The flags are checked in this order, so if more than one were true the first match
         // would win. With none set, the designer defaults stay.
         if(OKOnly)
         {
            btnPrimary.Text = Resources.BTN_OKamp;
            btnPrimary.DialogResult = DialogResult.OK;
            btnSecondary.Visible = false;
            this.CancelButton = btnPrimary;
         }
         else if(OKCancel)
         {
            btnPrimary.Text = Resources.BTN_OKamp;
            btnPrimary.DialogResult = DialogResult.OK;
            btnSecondary.Text = Resources.BTN_Cancelamp;
            btnSecondary.Visible = true;
            btnSecondary.DialogResult = DialogResult.Cancel;
            this.CancelButton = btnSecondary;
         }
         else if(YesNo)
         {
            btnPrimary.Text = Resources.BTN_Yes;
            btnPrimary.DialogResult = DialogResult.Yes;
            btnSecondary.Text = Resources.BTN_No;
            btnSecondary.Visible = true;
            btnSecondary.DialogResult = DialogResult.No;
            this.CancelButton = btnSecondary;
         }
         else if(RetryIgnore)
         {
            // Only the primary text changes here, so both buttons keep the DialogResult values
            // they already had. The caller tells Ignore apart from other results through
            // UserPressedIgnore.
            btnPrimary.Text = Resources.BTN_Retry;
            btnSecondary.Visible = true;
            this.CancelButton = btnSecondary;
         }
         else if(RetryCancel)
         {
            btnPrimary.Text = Resources.BTN_Retry;
            btnPrimary.DialogResult = DialogResult.Retry;
            this.AcceptButton = btnPrimary;
            btnSecondary.Text = Resources.BTN_Cancelamp;
            btnSecondary.DialogResult = DialogResult.Cancel;
            btnSecondary.Visible = true;
            this.CancelButton = btnSecondary;
         }

         // The help button's DialogResult is None, so clicking it opens help without closing the
         // dialog.
         btnTertiary.Visible = ShowHelp;
         if(ShowHelp)
         {
            btnTertiary.DialogResult = DialogResult.None;
         }

         // Copies the message in at load time, so a message assigned after construction but before
         // showing is displayed.
         txtMessage.Text = mMessage;

         DoLayout();

         btnPrimary.Focus();
      }

      private void btnIgnore_Click(object sender, EventArgs e)
      {
         // Wired to the secondary button in the designer, so this runs for No and Cancel as well
         // as Ignore.
         mUserPressedIgnore = true;
      }

      protected override void OnHelpRequested(HelpEventArgs hevent)
      {
         base.OnHelpRequested(hevent);
         if(hevent.Handled == false)
         {
            // Marks the request handled only when help really opened. Otherwise F1 goes on to the
            // default handling.
            if(ShowTheHelp())
            {
               hevent.Handled = true;
               return;
            }
         }
      }

      private bool ShowTheHelp()
      {
         // Returns true only when the help button is enabled and both a help file and a topic are
         // set. Otherwise nothing happens, for the tertiary button and for F1 alike.
         if(ShowHelp && !String.IsNullOrEmpty(HelpFile) && !String.IsNullOrEmpty(HelpTopic))
         {
            AFHelp.ShowHelpTopic(this.HelpFile, this.HelpTopic);
            return true;
         }
         return false;
      }

      private void btnTertiary_Click(object sender, EventArgs e)
      {
         ShowTheHelp();
      }
   }
}
