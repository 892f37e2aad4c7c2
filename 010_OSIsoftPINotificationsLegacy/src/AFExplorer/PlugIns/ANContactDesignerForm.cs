/*
 * Hosts a contact browser and a separately created contact viewer, and ties them to a navigator
 * plug-in's host. The browser's selection drives the viewer, the Delete and New menu states, the
 * host palette and the host header text. Menu and toolbar items forward to the browser's create,
 * delete and refresh calls, or open Active Directory and delivery channel dialogs against the
 * navigator database's PI system. The navigator passed to the constructor is kept and used by the
 * status, header, palette and dialog code, so it must supply a host plug-in. _readOnly is shared
 * between the ReadOnly setter and the selection handler, and both write the New items' Enabled
 * state. The selection, creation, status, header and dialog paths catch exceptions, log them and
 * show an error message.
 */
namespace OSIsoft.PINotifications.Legacy.AFExplorer.PlugIns
{
  using System;
  using System.ComponentModel;
  using System.Windows.Forms;
  using NLog;
  using OSIsoft.AF;
  using OSIsoft.AN.Constant;
  using OSIsoft.AF.Notification;
  using OSIsoft.AF.UI;
  using OSIsoft.PINotifications.Internal.Legacy;
  using OSIsoft.PINotifications.Legacy.Common;
  using OSIsoft.PINotifications.Legacy.Common.UI;

  /// <summary>Summary description for ANContactDesignForm.</summary>
  public sealed class ANContactDesignerForm : System.Windows.Forms.Form
  {
    /// <summary>
    /// One logger shared by all instances; the TraceEnter, TraceExit and ExceptionWithMethod calls
    /// below all go through it.
    /// </summary>
    private readonly static Logger _Logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Supplies the host plug-in, database and compatibility helper; it is set once in the
    /// constructor and never cleared.
    /// </summary>
    private ANContactNavigatorPlugin _navigator;
    /// <summary>
    /// Cached palette plug-in, filled lazily by ContactPalette or ShowContactPalette, whichever
    /// runs first; it stays null if the host returns nothing castable to ANContactPalettePlugIn.
    /// </summary>
    private ANContactPalettePlugIn _contactPalette;
    /// <summary>
    /// When true, every New item stays disabled, whatever the browser allows.
    /// </summary>
    private bool _readOnly;

    private ANContactBrowser afContactBrowser1;
    /// <summary>
    /// Created by the field initializer rather than in InitializeComponent, and not added to this
    /// form's controls there; the host reaches it through ContactViewer. Because it exists before
    /// the constructor body runs, the constructor can subscribe to it and hand it the compatibility
    /// helper.
    /// </summary>
    private ANContactViewer _contactViewer = new ANContactViewer();
    private System.Windows.Forms.MenuStrip menuStrip1;
    private System.Windows.Forms.ToolStripMenuItem msiFile;
    private System.Windows.Forms.ToolStripMenuItem msiDelete;
    private System.Windows.Forms.ToolStrip toolStrip1;
    private System.Windows.Forms.ToolStripMenuItem msiRefresh;
    private System.Windows.Forms.ToolStripButton tsbConfigureAD;
    private System.Windows.Forms.ToolStripMenuItem tsmiNew;
    private System.Windows.Forms.ToolStripMenuItem tsmiNewContact;
    private System.Windows.Forms.ToolStripMenuItem tsmiNewGroup;
    private System.Windows.Forms.ToolStripMenuItem tsmiNewEscalation;
    private System.Windows.Forms.ToolStripMenuItem tsmiADProperties;
    private System.Windows.Forms.ToolStripMenuItem tsmiNewIndividual;
    private System.Windows.Forms.ToolStripMenuItem msiTools;
    private System.Windows.Forms.ToolStripMenuItem deliveryChannelsToolStripMenuItem;

    /// <summary>Initializes a new instance of the <see cref="ANContactDesignerForm"/> class.</summary>
    /// <param name="navigator">Navigator plugin</param>
    public ANContactDesignerForm(ANContactNavigatorPlugin navigator)
    {
      _Logger.TraceEnter(".ctor");

      // If any setup step throws, the error is logged and shown, and the constructor still returns
      // a form, possibly with some handlers not yet attached.
      try
      {
        //
        // Required for Windows Form Designer support
        //
        InitializeComponent();

        //
        // Set saved values
        //
        _navigator = navigator;
        // MergeIndex only takes effect when this menu strip is merged into another through
        // ToolStripManager; it sets where File and Tools land in the merged menu.
        msiFile.MergeIndex = 100;
        msiTools.MergeIndex = 500;
        // InitializeComponent wires Click for the other New items but not for Individual, so this
        // subscription is what makes that item act. Wiring it there as well would create two
        // contacts per click.
        tsmiNewIndividual.Click += tsmiNewIndividual_Click;

        // Must follow InitializeComponent, which creates the items whose images are assigned here.
        SetIcons();

        //
        // Register event handlers
        //
        this.afContactBrowser1.NewContactCreated += this.afContactBrowser1_NewContactCreated;
        this.afContactBrowser1.SelectedContactRefreshed += this.afContactBrowser1_SelectedContactRefreshed;
        this.afContactBrowser1.SelectedContactRenamed += this.afContactBrowser1_SelectedContactRenamed;

        // Renames, refreshes and viewer selection changes all end in UpdateHeaderText.
        this._contactViewer.SelectedContactChanged += this._contactViewer_SelectedContactChanged;

        this.afContactBrowser1.NewContactClicked += this.afContactBrowser1_NewContactClicked;
        // This is the first use of navigator, so a null navigator throws here and is reported by
        // the catch below.
        this._contactViewer.CompatibilityHelper = navigator.CompatibilityHelper;
      }
      catch (Exception ex)
      {
        _Logger.ExceptionWithMethod(LogLevel.Debug, ex, ".ctor");
        ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
      }
      finally
      {
        _Logger.TraceExit(".ctor");
      }
    }

    /// <summary>Read only</summary>
    public bool ReadOnly
    {
      get
      {
        return _readOnly;
      }

      set
      {
        // Clearing read-only enables all four New items without checking the browser's CanCreate
        // flags; the next selection change narrows them again.
        _readOnly = value;
        tsmiNewContact.Enabled =
          tsmiNewEscalation.Enabled =
            tsmiNewGroup.Enabled =
              tsmiNewIndividual.Enabled =
                !_readOnly;
      }
    }

    /// <summary>Gets the AF Contact Palette</summary>
    internal ANContactPalettePlugIn ContactPalette
    {
      get
      {
        // late bind to contact palette
        if (_contactPalette == null)
        {
          // Looked up by PaletteNames.ContactPalette. A failed cast leaves null, so the lookup
          // repeats on the next read, and callers must check for null, as msiRefresh_Click does.
          _contactPalette =
              _navigator.HostPlugIn.GetPalettePlugIn(
                PaletteNames.ContactPalette) as ANContactPalettePlugIn;
        }

        return _contactPalette;
      }
    }

    /// <summary>Gets the AF contact browser</summary>
    internal ANContactBrowser ContactBrowser
    {
      get { return this.afContactBrowser1; }
    }

    /// <summary>Gets the menu strip</summary>
    internal MenuStrip MenuStrip
    {
      get { return this.menuStrip1; }
    }

    /// <summary>Gets the toolbar</summary>
    internal ToolStrip ToolStrip
    {
      get { return this.toolStrip1; }
    }

    /// <summary>Gets the AF contact viewer.</summary>
    internal ANContactViewer ContactViewer
    {
      get { return _contactViewer; }
    }

    /// <summary>New Contact Clicked</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void afContactBrowser1_NewContactClicked(
      object sender,
      ANContactBrowser.NewContactClickedEventArgs e)
    {
      try
      {
        // Commits pending edits in the viewer before the browser creates a new contact, so they
        // are not lost when the selection moves.
        this._contactViewer.ApplyChanges();
        // Contact types not listed here fall through and create nothing.
        switch (e.NewContactType)
        {
          case ANContactBrowser.NewContactType.AFContact:
            this.afContactBrowser1.CreateNewContact();
            break;

          case ANContactBrowser.NewContactType.Escalation:
            this.afContactBrowser1.CreateNewEscalationContact();
            break;

          case ANContactBrowser.NewContactType.Group:
            this.afContactBrowser1.CreateNewGroupContact();
            break;

          case ANContactBrowser.NewContactType.Individual:
            this.afContactBrowser1.CreateNewIndividualContact();
            break;
        }
      }
      catch (Exception ex)
      {
        _Logger.ExceptionWithMethod(LogLevel.Debug, ex, "afContactBrowser1_NewContactClicked");
        ANDrawingHelper.DisplayErrorMessage(this.afContactBrowser1, null, null, ex);
      }
    }

    /// <summary>AFContact browser selected item changed.</summary>
    /// <param name="sender">Event sender.</param>
    /// <param name="e">Event arguments.</param>
    private void afContactBrowser1_SelectedContactChanged(object sender, EventArgs e)
    {
      try
      {
        // The raw selection goes to the viewer unchanged; aObject below only decides whether
        // Delete is enabled.
        object selectedContact = this.afContactBrowser1.SelectedContact;
        bool showPalette = false;

        object aObject;

        // What to show in the viewer
        if (selectedContact is NotificationContactDragObject)
        {
          NotificationContactDragObject noti = (NotificationContactDragObject)selectedContact;
          // Only a bare contact counts, meaning property None and no delivery channel. For
          // example, a drag object pointing at one of a contact's delivery channels yields null,
          // and Delete is disabled.
          if (noti.Property == AFContactProperty.None
            && noti.DeliveryChannelPlugIn == null)
          {
            aObject = noti.Contact;
          }
          else
          {
            aObject = null;
          }
        }
        else if (selectedContact is AFNotificationContactTemplate)
        {
          // Internal templates are never offered for deletion.
          if ((selectedContact as AFNotificationContactTemplate).IsInternal)
          {
            aObject = null;
          }
          else
          {
            aObject = selectedContact;
          }
        }
        else
        {
          aObject = selectedContact;
        }

        // Determine if the item can be deleted
        AFObject dbObject = aObject as AFObject;
        // Delete needs an AFObject that also implements IAFSecurable, and then follows its
        // Security.CanDelete. Anything else, including a null selection, disables Delete.
        if (dbObject != null)
        {
          if (dbObject is IAFSecurable)
          {
            IAFSecurable item = (IAFSecurable)dbObject;
            this.msiDelete.Enabled = item.Security.CanDelete;
          }
          else
          {
            this.msiDelete.Enabled = false;
          }
        }
        else
        {
          this.msiDelete.Enabled = false;
        }

        // Update Menu Enabled items
        this.tsmiNewContact.Enabled = !_readOnly && this.afContactBrowser1.CanCreateContact;
        this.tsmiNewEscalation.Enabled = !_readOnly && this.afContactBrowser1.CanCreateEscalation;
        this.tsmiNewGroup.Enabled = !_readOnly && this.afContactBrowser1.CanCreateGroup;
        this.tsmiNewIndividual.Enabled = !_readOnly && this.afContactBrowser1.CanCreateIndividual;

        // Determine if the contact palette should be visible for this contact
        if (selectedContact is AFNotificationContactTemplate)
        {
          AFNotificationContactTemplate template = selectedContact as AFNotificationContactTemplate;
          if (template.ContactType == AFNotificationContactType.Escalation
              || template.ContactType == AFNotificationContactType.Group)
          {
            showPalette = true;
          }
        }
        else if (selectedContact is AFNotificationRuleSubscriber)
        {
          AFNotificationRuleSubscriber contact = selectedContact as AFNotificationRuleSubscriber;
          if (contact.ContactType == AFNotificationContactType.Escalation
            || contact.ContactType == AFNotificationContactType.Group)
          {
            showPalette = true;
          }
        }

        // Set the contact viewer
        try
        {
          // The finally ends the update and makes the viewer visible again even if showing the
          // palette or assigning the selection throws; the outer catch then reports the error.
          this._contactViewer.BeginUpdate();
          this._contactViewer.Visible = false; // so the controls to do repaint while update 
          this.ShowContactPalette(showPalette);
          this._contactViewer.SelectedContact = selectedContact;
        }
        finally
        {
          this._contactViewer.EndUpdate();
          this._contactViewer.Visible = true; // so the controls to do repaint after update 
        }
      }
      catch (Exception ex)
      {
        // Logged at Error level, where the other handlers log at Debug.
        _Logger.ExceptionWithMethod(LogLevel.Error, ex, "afContactBrowser1_SelectedContactChanged");
        ANDrawingHelper.DisplayErrorMessage(afContactBrowser1 as IWin32Window, null, null, ex);
      }
    }

    /// <summary>New Contact Toolbar Item clicked</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void tsbNewContact_Click(object sender, EventArgs e)
    {
      this.afContactBrowser1.CreateNewContact();
    }

    /// <summary>New Group Contact Toolbar Item clicked</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void tsbNewGroup_Click(object sender, EventArgs e)
    {
      this.afContactBrowser1.CreateNewGroupContact();
    }

    /// <summary>New Escalation Contact Toolbar Item clicked</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void tsbNewEscalation_Click(object sender, EventArgs e)
    {
      this.afContactBrowser1.CreateNewEscalationContact();
    }

    /// <summary>Delete Toolbar Item clicked</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void tsbDelete_Click(object sender, EventArgs e)
    {
      this.afContactBrowser1.DeleteSelectedContact();
    }

    /// <summary>Delete Menu clicked</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void msiDelete_Click(object sender, EventArgs e)
    {
      this.afContactBrowser1.DeleteSelectedContact();
    }

    /// <summary>Refresh Menu clicked</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void msiRefresh_Click(object sender, EventArgs e)
    {
      // The browser refreshes at once, while the palette only schedules a refresh with UpdateSoon,
      // and only if it could be resolved.
      this.afContactBrowser1.UpdateNow();

      // Refresh palette plugin
      if (ContactPalette != null)
      {
        this.ContactPalette.UpdateSoon();
      }
    }

    /// <summary>User control status changed</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void userControl_StatusChanged(object sender, EventArgs e)
    {
      _Logger.TraceEnter("userControl_StatusChanged");

      try
      {
        // The sender is expected to be an ANUserControl; InitializeComponent wires the browser's
        // StatusChanged here. A null status clears the host's status text; any other value is set
        // and the strip is repainted immediately.
        string status = (sender as ANUserControl).Status;
        if (status == null)
        {
          this._navigator.HostPlugIn.StatusStripText = String.Empty;
        }
        else
        {
          this._navigator.HostPlugIn.StatusStripText = status;
          this._navigator.HostPlugIn.StatusStrip.Refresh();
        }
      }
      catch (Exception ex)
      {
        _Logger.ExceptionWithMethod(LogLevel.Debug, ex, "userControl_StatusChanged");
        ANDrawingHelper.DisplayErrorMessage(this.afContactBrowser1, null, null, ex);
      }
      finally
      {
        _Logger.TraceExit("userControl_StatusChanged");
      }
    }

    /// <summary>Configure AD clicked</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void tsbConfigureAD_Click(object sender, EventArgs e)
    {
      this.ShowADPropeties();
    }

    /// <summary>New Contact Menu Item clicked</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void tsmiNewContact_Click(object sender, EventArgs e)
    {
      this.afContactBrowser1.CreateNewContact();
    }

    /// <summary>New Group Contact Menu Item clicked</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void tsmiNewGroup_Click(object sender, EventArgs e)
    {
      this.afContactBrowser1.CreateNewGroupContact();
    }

    /// <summary>New Escalation Contact Menu Item clicked</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void tsmiNewEscalation_Click(object sender, EventArgs e)
    {
      this.afContactBrowser1.CreateNewEscalationContact();
    }

    /// <summary>New Individual Contact Menu Item clicked</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void tsmiNewIndividual_Click(object sender, EventArgs e)
    {
      this.afContactBrowser1.CreateNewIndividualContact();
    }

    /// <summary>Tools|Active Directory Properties Menu Item clicked</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void tsmiADProperties_Click(object sender, EventArgs e)
    {
      this.ShowADPropeties();
    }

    /// <summary>
    /// A rename only changes the header text; the viewer's content is left alone.
    /// </summary>
    private void afContactBrowser1_SelectedContactRenamed(object sender, EventArgs e)
    {
      UpdateHeaderText();
    }

    /// <summary>Handle new contact created event.</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void afContactBrowser1_NewContactCreated(object sender, EventArgs e)
    {
      // Asks the viewer to select its name field once the browser reports a newly created contact.
      this._contactViewer.SelectNameField();
    }

    /// <summary>Handle Selected contact refreshed event.</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void afContactBrowser1_SelectedContactRefreshed(object sender, EventArgs e)
    {
      // Reloads the viewer, then calls the viewer-changed handler directly so the header is
      // rebuilt from the refreshed contact.
      this._contactViewer.UpdateNow();
      this._contactViewer_SelectedContactChanged(this._contactViewer, EventArgs.Empty);
    }

    /// <summary>Handle contact viewer selected contact changed event.</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event arguments</param>
    private void _contactViewer_SelectedContactChanged(object sender, EventArgs e)
    {
      UpdateHeaderText();
    }

    /// <summary>
    /// Runs only while the navigator is active; otherwise the host header is left as it was. The
    /// name comes from an AFContact, a template, or a drag object's Contact, and any other type or
    /// null gives an empty string. For example, a drag object wrapping contact "Ops" sets the
    /// header to "Ops".
    /// </summary>
    private void UpdateHeaderText()
    {
      _Logger.TraceEnter("UpdateHeaderText");

      try
      {
        if (_navigator.IsActive)
        {
          string headerText = String.Empty;

          if (_contactViewer.SelectedContact != null)
          {
            if (_contactViewer.SelectedContact is AFContact)
            {
              headerText = (_contactViewer.SelectedContact as AFContact).Name;
            }
            else if (_contactViewer.SelectedContact is AFNotificationContactTemplate)
            {
              headerText = (_contactViewer.SelectedContact as AFNotificationContactTemplate).Name;
            }
            else if (_contactViewer.SelectedContact is NotificationContactDragObject)
            {
              headerText = ((NotificationContactDragObject)_contactViewer.SelectedContact).Contact.Name;
            }
          }
          else
          {
            headerText = String.Empty;
          }

          _navigator.HostPlugIn.ViewerHeaderText = headerText;
        }
      }
      catch (Exception ex)
      {
        _Logger.ExceptionWithMethod(LogLevel.Debug, ex, "UpdateHeaderText");
        ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
      }
      finally
      {
        _Logger.TraceExit("UpdateHeaderText");
      }
    }

    private void deliveryChannelsToolStripMenuItem_Click(object sender, EventArgs e)
    {
      try
      {
        // If the navigator, database or PI system is missing, nothing happens and no message is
        // shown.
        if (_navigator != null
          && _navigator.Database != null
          && _navigator.Database.PISystem != null)
        {
          using (DeliveryChannelsListViewForm dialog = new DeliveryChannelsListViewForm())
          {
            dialog.PISystem = _navigator.Database.PISystem;
            // The viewer is the dialog's owner; the using block disposes the dialog after it
            // closes.
            dialog.ShowDialog(_contactViewer);
          }
        }
      }
      catch (Exception ex)
      {
        _Logger.ExceptionWithMethod(LogLevel.Debug, ex, "deliveryChannelsToolStripMenuItem_Click");
        ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
      }
    }

    /// <summary>Sets the icons for the toolbar and menu items</summary>
    private void SetIcons()
    {
      // Magenta is treated as transparent for the two bitmap resources; icon resources are
      // converted with ToBitmap.
      this.msiDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.msiDelete.Image = Resources.DeleteImage;
      this.tsmiNewContact.Image = Resources.ContactNewIcon.ToBitmap();
      this.tsmiNewGroup.Image = Resources.GroupNewIcon.ToBitmap();
      this.tsmiNewEscalation.Image = Resources.EscalationNewIcon.ToBitmap();
      this.tsmiNewIndividual.Image = Resources.IndividualNewIcon.ToBitmap();
      this.msiRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.msiRefresh.Image = Resources.RefreshImage;
      this.tsbConfigureAD.Image = Resources.ContactConfigIcon.ToBitmap();
    }

    /// <summary>Shows the Active Directory Properties</summary>
    private void ShowADPropeties()
    {
      _Logger.TraceEnter("ShowADPropeties");

      try
      {
        // Without a database or PI system, the method returns without any message.
        if (_navigator.Database == null)
        {
          return;
        }

        if (_navigator.Database.PISystem == null)
        {
          return;
        }

        using (ActiveDirectoryDialog activeDirectoryDialog = new ActiveDirectoryDialog(_navigator.Database.PISystem))
        {
          // Only OK schedules a browser refresh through UpdateSoon; cancelling leaves the browser
          // as it is.
          if (activeDirectoryDialog.ShowDialog() == DialogResult.OK)
          {
            this.afContactBrowser1.UpdateSoon();
          }
        }
      }
      catch (Exception ex)
      {
        _Logger.ExceptionWithMethod(LogLevel.Debug, ex, "ShowADPropeties");
        ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
      }
      finally
      {
        _Logger.TraceExit("ShowADPropeties");
      }
    }

    /// <summary>Displays the Contact Palette</summary>
    /// <param name="visible">Show/Hide</param>
    private void ShowContactPalette(bool visible)
    {
      _Logger.TraceEnter("ShowContactPalette");
      // There is no catch here, so exceptions reach the caller, the selection handler, after the
      // trace exit.
      try
      {
        // lazy load the AF Contact Palette Plugin
        if (visible)
        {
          if (_contactPalette == null)
          {
            // Uses the literal name "AFContactPalette" and fills the same cache that
            // ContactPalette reads.
            _contactPalette = _navigator.HostPlugIn.GetPalettePlugIn("AFContactPalette")
              as ANContactPalettePlugIn;
          }
          // The palette is activated only when it is not already active. A null palette is
          // skipped, but the host's ShowPalette is still called.
          if (_contactPalette != null
            && !_contactPalette.IsActive)
          {
            _contactPalette.Activate();
          }
        }

        // Hiding never loads the palette; it only tells the host to hide it.
        _navigator.HostPlugIn.ShowPalette(visible);
      }
      finally
      {
        _Logger.TraceExit("ShowContactPalette");
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // InitializeComponent never assigns components, so the null check guards this call.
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ANContactDesignerForm));
      this.menuStrip1 = new System.Windows.Forms.MenuStrip();
      this.msiFile = new System.Windows.Forms.ToolStripMenuItem();
      this.tsmiNew = new System.Windows.Forms.ToolStripMenuItem();
      this.tsmiNewContact = new System.Windows.Forms.ToolStripMenuItem();
      this.tsmiNewEscalation = new System.Windows.Forms.ToolStripMenuItem();
      this.tsmiNewGroup = new System.Windows.Forms.ToolStripMenuItem();
      this.tsmiNewIndividual = new System.Windows.Forms.ToolStripMenuItem();
      this.msiDelete = new System.Windows.Forms.ToolStripMenuItem();
      this.msiRefresh = new System.Windows.Forms.ToolStripMenuItem();
      this.msiTools = new System.Windows.Forms.ToolStripMenuItem();
      this.deliveryChannelsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.tsmiADProperties = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStrip1 = new System.Windows.Forms.ToolStrip();
      this.tsbConfigureAD = new System.Windows.Forms.ToolStripButton();
      this.afContactBrowser1 = new OSIsoft.PINotifications.Legacy.AFExplorer.PlugIns.ANContactBrowser();
      this.menuStrip1.SuspendLayout();
      this.toolStrip1.SuspendLayout();
      this.SuspendLayout();
      // 
      // menuStrip1
      // 
      this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.msiFile,
            this.msiTools});
      resources.ApplyResources(this.menuStrip1, "menuStrip1");
      this.menuStrip1.Name = "menuStrip1";
      // 
      // msiFile
      // 
      this.msiFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiNew,
            this.msiDelete,
            this.msiRefresh});
      this.msiFile.Name = "msiFile";
      resources.ApplyResources(this.msiFile, "msiFile");
      // 
      // tsmiNew
      // 
      this.tsmiNew.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiNewContact,
            this.tsmiNewEscalation,
            this.tsmiNewGroup,
            this.tsmiNewIndividual});
      this.tsmiNew.Name = "tsmiNew";
      resources.ApplyResources(this.tsmiNew, "tsmiNew");
      // 
      // tsmiNewContact
      // 
      this.tsmiNewContact.Name = "tsmiNewContact";
      resources.ApplyResources(this.tsmiNewContact, "tsmiNewContact");
      this.tsmiNewContact.Click += new System.EventHandler(this.tsmiNewContact_Click);
      // 
      // tsmiNewEscalation
      // 
      this.tsmiNewEscalation.Name = "tsmiNewEscalation";
      resources.ApplyResources(this.tsmiNewEscalation, "tsmiNewEscalation");
      this.tsmiNewEscalation.Click += new System.EventHandler(this.tsmiNewEscalation_Click);
      // 
      // tsmiNewGroup
      // 
      this.tsmiNewGroup.Name = "tsmiNewGroup";
      resources.ApplyResources(this.tsmiNewGroup, "tsmiNewGroup");
      this.tsmiNewGroup.Click += new System.EventHandler(this.tsmiNewGroup_Click);
      // 
      // tsmiNewIndividual
      // 
      this.tsmiNewIndividual.Name = "tsmiNewIndividual";
      resources.ApplyResources(this.tsmiNewIndividual, "tsmiNewIndividual");
      // 
      // msiDelete
      // 
      this.msiDelete.Name = "msiDelete";
      resources.ApplyResources(this.msiDelete, "msiDelete");
      this.msiDelete.Click += new System.EventHandler(this.msiDelete_Click);
      // 
      // msiRefresh
      // 
      this.msiRefresh.Name = "msiRefresh";
      resources.ApplyResources(this.msiRefresh, "msiRefresh");
      this.msiRefresh.Click += new System.EventHandler(this.msiRefresh_Click);
      // 
      // msiTools
      // 
      this.msiTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deliveryChannelsToolStripMenuItem,
            this.tsmiADProperties});
      this.msiTools.Name = "msiTools";
      resources.ApplyResources(this.msiTools, "msiTools");
      // 
      // deliveryChannelsToolStripMenuItem
      // 
      this.deliveryChannelsToolStripMenuItem.Name = "deliveryChannelsToolStripMenuItem";
      resources.ApplyResources(this.deliveryChannelsToolStripMenuItem, "deliveryChannelsToolStripMenuItem");
      this.deliveryChannelsToolStripMenuItem.Click += new System.EventHandler(this.deliveryChannelsToolStripMenuItem_Click);
      // 
      // tsmiADProperties
      // 
      this.tsmiADProperties.MergeIndex = 560;
      this.tsmiADProperties.Name = "tsmiADProperties";
      resources.ApplyResources(this.tsmiADProperties, "tsmiADProperties");
      this.tsmiADProperties.Click += new System.EventHandler(this.tsmiADProperties_Click);
      // 
      // toolStrip1
      // 
      this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbConfigureAD});
      resources.ApplyResources(this.toolStrip1, "toolStrip1");
      this.toolStrip1.Name = "toolStrip1";
      // 
      // tsbConfigureAD
      // 
      this.tsbConfigureAD.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.tsbConfigureAD, "tsbConfigureAD");
      this.tsbConfigureAD.Name = "tsbConfigureAD";
      this.tsbConfigureAD.Click += new System.EventHandler(this.tsbConfigureAD_Click);
      // 
      // afContactBrowser1
      // 
      this.afContactBrowser1.Database = null;
      this.afContactBrowser1.IsDirty = false;
      this.afContactBrowser1.IsInitializing = false;
      resources.ApplyResources(this.afContactBrowser1, "afContactBrowser1");
      this.afContactBrowser1.Name = "afContactBrowser1";
      this.afContactBrowser1.NeedsUpdate = false;
      this.afContactBrowser1.PISystem = null;
      this.afContactBrowser1.Status = null;
      this.afContactBrowser1.SelectedContactChanged += new System.EventHandler(this.afContactBrowser1_SelectedContactChanged);
      this.afContactBrowser1.StatusChanged += new System.EventHandler(this.userControl_StatusChanged);
      // 
      // ANContactDesignerForm
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.toolStrip1);
      this.Controls.Add(this.afContactBrowser1);
      this.Controls.Add(this.menuStrip1);
      this.MainMenuStrip = this.menuStrip1;
      this.Name = "ANContactDesignerForm";
      this.menuStrip1.ResumeLayout(false);
      this.menuStrip1.PerformLayout();
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
