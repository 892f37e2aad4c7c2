/*
 * Shows a single contact in a small dialog. The Contact setter hands the object to an embedded
 * ANContactViewer, sizes the form to fit it once, and titles both the window and the gradient
 * header with the contact's name.
 */
namespace OSIsoft.PINotifications.Legacy.AFExplorer.PlugIns
{
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using OSIsoft.AF;
  using OSIsoft.PINotifications.Legacy.Common.UI;

  internal class ANContactViewerForm : System.Windows.Forms.Form
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private Button btnOK;
    private ANContactViewer anContactViewer1;
    private GradientPanel gradientPanel1;
    private Label lblPanelTitle;

    public ANContactViewerForm()
    {
      // Must come before InitializeComponent, which configures and adds this viewer but never
      // constructs it.
      this.anContactViewer1 = new ANContactViewer();
      InitializeComponent();
    }

    public object Contact
    {
      get
      {
        return anContactViewer1.SelectedContact;
      }

      set
      {
        // AutoSize lets the form grow around the newly loaded viewer; the resulting size is then
        // fixed so later changes do not resize the form.
        this.AutoSize = true;
        anContactViewer1.SelectedContact = value;
        Size size = this.Size;
        this.AutoSize = false;
        this.Size = size;

        AFContact contact = value as AFContact;
        if (contact != null)
        {
          this.Text = contact.Name;
          this.lblPanelTitle.Text = this.Text;
        }
        else
        {
          NotificationContactDragObject dragObject = value as NotificationContactDragObject;
          // The title changes only for an AFContact or a drag object without a delivery channel;
          // otherwise the previous title stays.
          if (dragObject != null && dragObject.DeliveryChannelPlugIn == null)
          {
            this.Text = dragObject.Contact.Name;
            this.lblPanelTitle.Text = this.Text;
          }
        }
      }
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

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ANContactViewerForm));
      this.btnOK = new System.Windows.Forms.Button();
      this.gradientPanel1 = new OSIsoft.PINotifications.Legacy.Common.UI.GradientPanel();
      this.lblPanelTitle = new System.Windows.Forms.Label();
      this.gradientPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // anContactViewer1
      // 
      resources.ApplyResources(this.anContactViewer1, "anContactViewer1");
      this.anContactViewer1.IsDirty = false;
      this.anContactViewer1.IsInitializing = false;
      this.anContactViewer1.Name = "anContactViewer1";
      this.anContactViewer1.NeedsUpdate = false;
      this.anContactViewer1.ReadOnly = false;
      this.anContactViewer1.Status = null;
      // 
      // btnOK
      // 
      resources.ApplyResources(this.btnOK, "btnOK");
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Name = "btnOK";
      this.btnOK.UseVisualStyleBackColor = true;
      // 
      // gradientPanel1
      // 
      resources.ApplyResources(this.gradientPanel1, "gradientPanel1");
      this.gradientPanel1.BottomColor = System.Drawing.SystemColors.ControlDark;
      this.gradientPanel1.Controls.Add(this.lblPanelTitle);
      this.gradientPanel1.Name = "gradientPanel1";
      this.gradientPanel1.TopColor = System.Drawing.SystemColors.Control;
      // 
      // lblPanelTitle
      // 
      resources.ApplyResources(this.lblPanelTitle, "lblPanelTitle");
      this.lblPanelTitle.BackColor = System.Drawing.Color.Transparent;
      this.lblPanelTitle.ForeColor = System.Drawing.SystemColors.ControlText;
      this.lblPanelTitle.Name = "lblPanelTitle";
      // 
      // ANContactViewerForm
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.gradientPanel1);
      this.Controls.Add(this.anContactViewer1);
      this.Controls.Add(this.btnOK);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ANContactViewerForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.gradientPanel1.ResumeLayout(false);
      this.gradientPanel1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
