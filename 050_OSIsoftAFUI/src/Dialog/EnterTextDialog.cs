/*
 * Shows a modal prompt with a read-only, borderless message above a text box for the user's entry,
 * closed with OK or Cancel. The constructor builds the controls from resources and records the gap
 * between the two buttons. On load, DoLayout grows the form to fit the wrapped message and widens
 * it so both buttons get one equal width with that gap around them, capped at the screen's working
 * area. Any exception during layout is swallowed.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Properties;
using System.Media;
using System.Drawing;
using System.ComponentModel;
using OSIsoft.AF.UI.Dialog;

namespace OSIsoft.AF.UI.Dialog
{
  internal class EnterTextDialog : AFMessageBoxBase
  {
    System.ComponentModel.Container components;

    public EnterTextDialog()
    {
      InitializeComponent();

      // The gap between the buttons as the resources place them, read before any resizing;
      // DoLayout uses it as the spacing unit, three gaps around two buttons.
      mButtonDividerDistance = btnCancel.Left - btnOK.Right;
    }

    #region Localizable Properties
    [Bindable(true),
        DefaultValue(""),
        Browsable(true),
        Category("AF"),
        Description("Sets or gets the dialog title."),
        Localizable(true)]
    public override string Title
    {
      get { return this.Text; }
      set
      {
        // Null or empty titles are ignored, so the caption from the resources stays.
        if (!string.IsNullOrEmpty(value))
          this.Text = value;
      }
    }

    /// <summary>
    /// Gets or sets the message to display.
    /// </summary>
    [Bindable(true),
        DefaultValue(""),
        Browsable(true),
        Category("AF"),
        Description("Sets or gets the dialog title."),
        Localizable(true)]
    public string TextMessage
    {
      get { return this.txtMessage.Text; }
      set
      {
        if (value == null)
          value = string.Empty;
        this.txtMessage.Text = value;
      }
    }

    /// <summary>
    /// Gets or sets the text entered by the user.
    /// </summary>
    [Bindable(true),
        DefaultValue(""),
        Browsable(true),
        Category("AF"),
        Description("Sets or gets the dialog title."),
        Localizable(true)]
    public string UserText
    {
      get { return this.txtUserText.Text; }
      set
      {
        if (value == null)
          value = string.Empty;
        this.txtUserText.Text = value;
      }
    }
    #endregion

    #region Layout

    protected override void DoLayout()
    {
      base.DoLayout();

      Graphics dc = null;
      try
      {
        dc = this.CreateGraphics();

        #region do button layout
        Size btnOKSz = btnOK.PreferredSize;    // compute required button size
        Size btnCancelSz = btnCancel.PreferredSize;
        #endregion

        #region do label sizing
        Rectangle rect = DrawingHelper.GetScreenRectangle(this.txtMessage);
        rect = new Rectangle(this.txtMessage.Left, this.txtMessage.Top, this.txtMessage.Width, rect.Height);

        //CC:212233 Compute the text displayable in the label with the specific width and font.
        Size size = TextRenderer.MeasureText(dc, this.txtMessage.Text, this.txtMessage.Font, rect.Size, TextFormatFlags.NoPadding);
        // When the message measured on one line is wider than the box, the extra height is line
        // height times the lines needed. Example: font height 15, measured width 600, box width
        // 240 gives area 9000; 9000 / 240 = 37 with remainder 120, so one more line of 15 is added
        // and the form grows by 52.
        if (this.txtMessage.Width > 0 && size.Width > this.txtMessage.Width)
        {
          int area = this.txtMessage.Font.Height * size.Width;
          int preferred_height = area / this.txtMessage.Width;

          if (area % this.txtMessage.Width != 0)
            preferred_height += this.txtMessage.Font.Height;

          this.Height += preferred_height;
        }

        // Taken after the height change but before any widening, so the form cannot be shrunk
        // below the height the message needs.
        this.MinimumSize = Size;

        Rectangle workingRect = Screen.GetWorkingArea(this.RectangleToScreen(this.ClientRectangle));
        int minWidth = Math.Max(btnOKSz.Width, btnCancelSz.Width);
        // Room for two buttons of the larger preferred width plus three gaps. Example: gap 6,
        // widths 75 and 80 give 18 + 160 = 178; a 170-wide form grows to 178, and with a 150-wide
        // working area each button shrinks to (150 - 18) / 2 = 66.
        int widthRequired = (3 * mButtonDividerDistance) + (2 * minWidth);
        if (widthRequired > this.Width)
        {
          if (widthRequired > workingRect.Width)
            widthRequired = workingRect.Width;
          minWidth = (widthRequired - (3 * mButtonDividerDistance)) / 2;
          Size = new Size(widthRequired, this.Height);
          this.CenterToParent();
        }

        // Both buttons get the same width whether or not the form was widened.
        btnCancel.Width = minWidth;
        btnOK.Width = minWidth;
        #endregion

        #region do dialog strings layout
        DrawingHelper.LayoutFromHorizontalRight(new Control[] { btnOK, btnCancel });
        #endregion
      }
      catch (Exception)
      {
        // The effects are cosmetic, so the exception is ignored.
      }
      finally
      {
        if (dc != null)
        {
          dc.Dispose();
          dc = null;
        }
      }
    }

    /// <summary>
    /// Layout runs after the base load handling, so measuring uses the texts already set on the
    /// controls.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      Rectangle control_rectangle = this.RectangleToScreen(new Rectangle(txtUserText.Location, txtUserText.Size));
      DoLayout();
    }

    #endregion

    #region Destructor
    /// <summary>
    /// Cleanup any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion Destructor

    #region Windows Form Designer generated code

    /// <summary>
    /// This method is called by the constructor to initialize the 
    /// design elements on the window.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterTextDialog));
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnOK = new System.Windows.Forms.Button();
      this.txtUserText = new System.Windows.Forms.TextBox();
      this.txtMessage = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // btnCancel
      // 
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.CausesValidation = false;
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // btnOK
      // 
      resources.ApplyResources(this.btnOK, "btnOK");
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Name = "btnOK";
      this.btnOK.UseVisualStyleBackColor = true;
      // 
      // txtUserText
      // 
      resources.ApplyResources(this.txtUserText, "txtUserText");
      this.txtUserText.Name = "txtUserText";
      // 
      // txtMessage
      // 
      resources.ApplyResources(this.txtMessage, "txtMessage");
      this.txtMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.txtMessage.Name = "txtMessage";
      this.txtMessage.ReadOnly = true;
      this.txtMessage.TabStop = false;
      // 
      // EnterTextDialog
      // 
      this.AcceptButton = this.btnOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.Controls.Add(this.txtMessage);
      this.Controls.Add(this.txtUserText);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOK);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "EnterTextDialog";
      this.PlayAlert = false;
      this.SaveWindowState = false;
      this.ShowIcon = false;
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOK;
    int mButtonDividerDistance;
    private TextBox txtUserText;
    private TextBox txtMessage;

    #endregion Windows Form Designer generated code
  }
}
