/*
 * Lets a user view or edit one PI property: its name, the runtime type of its value, and the value
 * itself, including one-dimensional arrays edited one element at a time. The host calls setup or
 * sets EditObject and then shows the control. On Load, the existing value (or a default string)
 * becomes currentData, and the matching dataTypes entry is selected through typeMap, whose
 * positions line up with the combo items. Typing, the add, delete and resize buttons, paste and
 * drag-drop change only currentData. Nothing is written to the PI server until acceptChanges,
 * which either adds a new property under parent or writes the value and name back to editObj, then
 * returns a status code.
 */
namespace OSIsoft.PISDK.Controls
{
  using System;
  using System.Data;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Runtime.InteropServices;

  using PITimeServer;
  using global::PISDK;
  using PISDKCommon;
  
  /// <summary>
  /// Control for editing a property's name, data type and value.
  /// </summary>
  internal partial class PropertyEdit : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// When true, setup makes the name and value boxes read-only and disables type selection and
    /// search. acceptChanges then returns 1 without writing anything.
    /// </summary>
    private bool viewOnly = false;
    /// <summary>
    /// Owner that a new property is added to in acceptChanges. It must be a PIProperty (the
    /// property goes into its PIProperties) or a PIProperties collection. It is used only while
    /// editObj is null.
    /// </summary>
    private object parent;
    /// <summary>
    /// Existing property being modified. A null value means acceptChanges creates a new property
    /// under parent instead.
    /// </summary>
    private PIProperty editObj = null;
    /// <summary>
    /// Working copy of the value being edited. It may be null, a string or number, a PITime, a PI
    /// COM object, or an Array whose lower bound need not be zero. Every edit replaces or mutates
    /// this object, and acceptChanges commits it.
    /// </summary>
    private object currentData = null;
    // UI Items
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ComboBox dataTypes;
    private System.Windows.Forms.TextBox arraySize;
    private System.Windows.Forms.TextBox lowerBound;
    private System.Windows.Forms.TextBox propName;
    private System.Windows.Forms.Button resizeButton;
    private System.Windows.Forms.Label ubLabel;
    private System.Windows.Forms.Label lbLabel;
    private System.Windows.Forms.Button acceptBut;
    private System.Windows.Forms.Button addButton;
    private System.Windows.Forms.Button deleteButton;
    private System.Windows.Forms.ListBox dataValue;
    private System.Windows.Forms.TextBox dataValueText;
    private System.Windows.Forms.Button editPIObject;
    private System.Windows.Forms.Button searchButton;
    private System.Windows.Forms.GroupBox groupBox1;
    // Required designer variable.
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Construction only builds the child controls. setup and EditObject should be called before
    /// the control loads, because PropertyEdit_Load reads editObj to choose the initial value and
    /// name.
    /// </summary>
    public PropertyEdit()
    {
      InitializeComponent();
    }

    // Clean up any resources being used.
    protected override void Dispose( bool disposing )
    {
      // Child components are released only on an explicit Dispose, not from the finalizer path.
      if (disposing)
      {
        GC.SuppressFinalize( this );
        if (components != null )
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() 
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PropertyEdit));
      this.label3 = new System.Windows.Forms.Label();
      this.dataTypes = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.propName = new System.Windows.Forms.TextBox();
      this.resizeButton = new System.Windows.Forms.Button();
      this.arraySize = new System.Windows.Forms.TextBox();
      this.ubLabel = new System.Windows.Forms.Label();
      this.lowerBound = new System.Windows.Forms.TextBox();
      this.lbLabel = new System.Windows.Forms.Label();
      this.acceptBut = new System.Windows.Forms.Button();
      this.addButton = new System.Windows.Forms.Button();
      this.deleteButton = new System.Windows.Forms.Button();
      this.dataValue = new System.Windows.Forms.ListBox();
      this.dataValueText = new System.Windows.Forms.TextBox();
      this.editPIObject = new System.Windows.Forms.Button();
      this.searchButton = new System.Windows.Forms.Button();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // label3
      // 
      this.label3.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right);
      this.label3.BackColor = System.Drawing.Color.Transparent;
      this.label3.Location = new System.Drawing.Point(4, 30);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(116, 16);
      this.label3.TabIndex = 100;
      this.label3.Text = "Data Type:";
      // 
      // dataTypes
      // 
      this.dataTypes.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right);
      this.dataTypes.Items.AddRange(new object[] {
                                                   "Bool",
                                                   "Byte",
                                                   "Byte[]",
                                                   "Date",
                                                   "Double",
                                                   "Double[]",
                                                   "Float",
                                                   "Float[]",
                                                   "Long",
                                                   "Long[]",
                                                   "Null",
                                                   "Object",
                                                   "PIAlias",
                                                   "PIHeading",
                                                   "PIModule",
                                                   "PIPoint",
                                                   "PIProperty",
                                                   "PIUnitBatch",
                                                   "PIValue",
                                                   "Server",
                                                   "Short",
                                                   "Short[]",
                                                   "String"});
      this.dataTypes.Location = new System.Drawing.Point(92, 28);
      this.dataTypes.Name = "dataTypes";
      this.dataTypes.Size = new System.Drawing.Size(226, 21);
      this.dataTypes.TabIndex = 2;
      this.dataTypes.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dataTypes_KeyUp);
      this.dataTypes.SelectedIndexChanged += new System.EventHandler(this.dataTypes_SelectedIndexChanged);
      // 
      // label1
      // 
      this.label1.BackColor = System.Drawing.Color.Transparent;
      this.label1.Location = new System.Drawing.Point(4, 6);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(92, 16);
      this.label1.TabIndex = 100;
      this.label1.Text = "Property Name:";
      // 
      // propName
      // 
      this.propName.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right);
      this.propName.Location = new System.Drawing.Point(92, 4);
      this.propName.Name = "propName";
      this.propName.Size = new System.Drawing.Size(226, 20);
      this.propName.TabIndex = 1;
      this.propName.Text = "";
      this.propName.Enter += new System.EventHandler(this.propName_Enter);
      // 
      // resizeButton
      // 
      this.resizeButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      this.resizeButton.BackColor = System.Drawing.Color.Transparent;
      this.resizeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.resizeButton.Location = new System.Drawing.Point(268, 96);
      this.resizeButton.Name = "resizeButton";
      this.resizeButton.Size = new System.Drawing.Size(86, 24);
      this.resizeButton.TabIndex = 9;
      this.resizeButton.Text = "Resize Array";
      this.resizeButton.Click += new System.EventHandler(this.resizeButton_Click);
      // 
      // arraySize
      // 
      this.arraySize.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      this.arraySize.Location = new System.Drawing.Point(312, 72);
      this.arraySize.Name = "arraySize";
      this.arraySize.Size = new System.Drawing.Size(40, 20);
      this.arraySize.TabIndex = 11;
      this.arraySize.Text = "1";
      this.arraySize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // ubLabel
      // 
      this.ubLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      this.ubLabel.BackColor = System.Drawing.Color.Transparent;
      this.ubLabel.Location = new System.Drawing.Point(266, 74);
      this.ubLabel.Name = "ubLabel";
      this.ubLabel.Size = new System.Drawing.Size(40, 16);
      this.ubLabel.TabIndex = 15;
      this.ubLabel.Text = "Elems:";
      // 
      // lowerBound
      // 
      this.lowerBound.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      this.lowerBound.Location = new System.Drawing.Point(312, 48);
      this.lowerBound.Name = "lowerBound";
      this.lowerBound.Size = new System.Drawing.Size(40, 20);
      this.lowerBound.TabIndex = 10;
      this.lowerBound.Text = "0";
      this.lowerBound.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // lbLabel
      // 
      this.lbLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      this.lbLabel.BackColor = System.Drawing.Color.Transparent;
      this.lbLabel.Location = new System.Drawing.Point(266, 50);
      this.lbLabel.Name = "lbLabel";
      this.lbLabel.Size = new System.Drawing.Size(48, 16);
      this.lbLabel.TabIndex = 17;
      this.lbLabel.Text = "LBound:";
      // 
      // acceptBut
      // 
      this.acceptBut.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
      this.acceptBut.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.acceptBut.Location = new System.Drawing.Point(168, 144);
      this.acceptBut.Name = "acceptBut";
      this.acceptBut.Size = new System.Drawing.Size(60, 20);
      this.acceptBut.TabIndex = 7;
      this.acceptBut.Text = "Update";
      this.acceptBut.Click += new System.EventHandler(this.acceptBut_Click);
      // 
      // addButton
      // 
      this.addButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
      this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.addButton.Location = new System.Drawing.Point(32, 144);
      this.addButton.Name = "addButton";
      this.addButton.Size = new System.Drawing.Size(60, 20);
      this.addButton.TabIndex = 6;
      this.addButton.Text = "Add";
      this.addButton.Click += new System.EventHandler(this.addButton_Click);
      // 
      // deleteButton
      // 
      this.deleteButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
      this.deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.deleteButton.Location = new System.Drawing.Point(100, 144);
      this.deleteButton.Name = "deleteButton";
      this.deleteButton.Size = new System.Drawing.Size(60, 20);
      this.deleteButton.TabIndex = 8;
      this.deleteButton.Text = "Delete";
      this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
      // 
      // dataValue
      // 
      this.dataValue.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right);
      this.dataValue.Location = new System.Drawing.Point(4, 44);
      this.dataValue.Name = "dataValue";
      this.dataValue.Size = new System.Drawing.Size(254, 95);
      this.dataValue.TabIndex = 18;
      this.dataValue.SelectedIndexChanged += new System.EventHandler(this.dataValue_SelectedIndexChanged);
      // 
      // dataValueText
      // 
      this.dataValueText.AllowDrop = true;
      this.dataValueText.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right);
      this.dataValueText.Location = new System.Drawing.Point(4, 20);
      this.dataValueText.Name = "dataValueText";
      this.dataValueText.Size = new System.Drawing.Size(230, 20);
      this.dataValueText.TabIndex = 5;
      this.dataValueText.Text = "";
      this.dataValueText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataValueText_KeyDown);
      this.dataValueText.DragOver += new System.Windows.Forms.DragEventHandler(this.dataValueText_DragOver);
      this.dataValueText.DragDrop += new System.Windows.Forms.DragEventHandler(this.dataValueText_DragDrop);
      // 
      // editPIObject
      // 
      this.editPIObject.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      this.editPIObject.BackColor = System.Drawing.Color.Transparent;
      this.editPIObject.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.editPIObject.Location = new System.Drawing.Point(262, 20);
      this.editPIObject.Name = "editPIObject";
      this.editPIObject.Size = new System.Drawing.Size(52, 22);
      this.editPIObject.TabIndex = 3;
      this.editPIObject.Text = "Edit...";
      this.editPIObject.Visible = false;
      this.editPIObject.Click += new System.EventHandler(this.editPIObject_Click);
      // 
      // searchButton
      // 
      this.searchButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      this.searchButton.BackColor = System.Drawing.Color.Transparent;
      this.searchButton.Image = ((System.Drawing.Image)(resources.GetObject("searchButton.Image")));
      this.searchButton.Location = new System.Drawing.Point(234, 20);
      this.searchButton.Name = "searchButton";
      this.searchButton.Size = new System.Drawing.Size(24, 22);
      this.searchButton.TabIndex = 4;
      this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
      // 
      // groupBox1
      // 
      this.groupBox1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right);
      this.groupBox1.Controls.Add(this.searchButton);
      this.groupBox1.Controls.Add(this.editPIObject);
      this.groupBox1.Controls.Add(this.dataValueText);
      this.groupBox1.Controls.Add(this.lowerBound);
      this.groupBox1.Controls.Add(this.lbLabel);
      this.groupBox1.Controls.Add(this.ubLabel);
      this.groupBox1.Controls.Add(this.arraySize);
      this.groupBox1.Controls.Add(this.resizeButton);
      this.groupBox1.Controls.Add(this.addButton);
      this.groupBox1.Controls.Add(this.deleteButton);
      this.groupBox1.Controls.Add(this.acceptBut);
      this.groupBox1.Controls.Add(this.dataValue);
      this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.groupBox1.Location = new System.Drawing.Point(4, 56);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(360, 172);
      this.groupBox1.TabIndex = 101;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Property Value";
      // 
      // PropertyEdit
      // 
      this.Controls.Add(this.dataTypes);
      this.Controls.Add(this.propName);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.groupBox1);
      this.Name = "PropertyEdit";
      this.Size = new System.Drawing.Size(368, 230);
      this.Load += new System.EventHandler(this.PropertyEdit_Load);
      this.groupBox1.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion
    
    /// <summary>
    /// Setting a non-null property clears parent, so acceptChanges will modify this property rather
    /// than add a new one. setup clears editObj when given a parent, so whichever of the two is
    /// called last decides between adding and modifying. Setting the property after disposal
    /// throws.
    /// </summary>
    [System.ComponentModel.Description("Sets the object for editing, null is creating a new object. Returns the new/modified property")]
    public PIProperty EditObject
    {
      get
      {
        return editObj;
      }
      set
      {
        if (this.IsDisposed)
          throw new System.ObjectDisposedException(this.Name);

        editObj = value; 
        if (editObj != null)
        {
          // This will make sure we get the collection base when we add
          parent = null;
        }
      }
    }

    // This set up function is called prior to showing the dialog to create or modify the object
    public void setup(object parent, bool viewOnly)
    {
      // Every call resets both the view-only mode and the parent, so the control can be reused
      // across showings.
      if (this.IsDisposed)
        throw new System.ObjectDisposedException(this.Name);

      this.viewOnly = viewOnly;
      this.parent = parent;

      // This will make sure we get the collection base when we add
      if (parent != null)
        editObj = null;

      // In view-only mode the name and value are read-only, and the type combo and search button
      // are disabled. dataTypes_SelectedIndexChanged leaves searchButton alone while viewOnly is
      // set.
      propName.ReadOnly = dataValueText.ReadOnly = this.viewOnly;
      dataTypes.Enabled = searchButton.Enabled = !this.viewOnly;
    }

    /// <summary>
    /// Returns 1 in view-only mode, -2 when the text could not be converted, 0 on success, and
    /// either the COMException ErrorCode or -1 when the PI call throws.
    /// </summary>
    public int acceptChanges()
    {
      int result = 0;
      if (viewOnly)
        return 1;

      // Runs the same conversion as the Update button first, so text typed but never applied still
      // reaches currentData before it is saved.
      acceptBut_Click(acceptBut, new System.EventArgs());

      // Didn't have a proper conversion
      if (!conversionOK)
      {
        result = -2;
        return result;
      }

      // New property: it is created under parent with the current name and value. A parent that is
      // neither PIProperty nor PIProperties fails inside the try block and yields -1.
      if (editObj == null)
      {
        // Add it to the Property
        try
        {
          if (parent is PIProperty)
            editObj = ((PIProperty)parent).PIProperties.Add(propName.Text, currentData);
          else
            editObj = ((PIProperties)parent).Add(propName.Text, currentData);
        }
        catch (Exception e)
        {
          ModuleDB.reportError(this, "MDBTree ERROR: " + e.Message + " ,Class = PropertyEdit, Method = AcceptChanges");
          if (e is COMException)
            result = ((COMException)e).ErrorCode;
          else
            result = -1;
        }
      }
      else
      {
        // Value and name are written only when they differ, so an unchanged property causes no
        // writes to the server.
        try
        {
          // Modify the existing one - see if there is a new data value
          if (!object.Equals(editObj.Value, currentData))
          {
            // Save off the new value
            editObj.Value = currentData; 
          }
          // See if we need to update the other attributes
          if (!editObj.Name.Equals(propName.Text))
            editObj.Name = propName.Text;
        }
        catch (Exception e)
        {
          ModuleDB.reportError(this, "MDBTree ERROR: " + e.Message + " ,Class = PropertyEdit, Method = AcceptChanges");
          if (e is COMException)
            result = ((COMException)e).ErrorCode;
          else
            result = -1;
        }
      }

      return result;
    }

    /// <summary>
    /// Chooses the initial value and type, then fills the name. A new property starts as the string
    /// "MyString", which resolves to "System.String" and selects the "String" entry, and its name
    /// is "Property_" followed by the current long time string.
    /// </summary>
    void PropertyEdit_Load(object sender, System.EventArgs e)
    {
      ToolTip Tip = new ToolTip();

      Tip.AutoPopDelay = 4000;
      Tip.SetToolTip(this.searchButton, "Search for specified item");

      string errString = null;
      try
      {
        if (editObj == null)
          currentData = "MyString";
        else
          currentData = editObj.Value;

        // A value whose type is not in typeMap gets -1 and leaves the combo without a selection.
        int typeIdx = getTypeIndex();
        if (0 <= typeIdx)
        {
          dataTypes.SelectedItem = dataTypes.Items[typeIdx];
          updateDataValue(true);
        }

        if (editObj == null)
          propName.Text = "Property_" + DateTime.Now.ToLongTimeString();
        else
          propName.Text = editObj.Name;    
      }
      catch (Exception exc)
      {
        // COM errors raised while reading editObj are passed to TvwNode.checkCOMException, so a
        // failed read does not stop the control from loading.
        TvwNode.checkCOMException(exc, editObj, true, out errString);
      }

      dataTypes.SelectionLength = 0;
    }

    #region UI callback functions
    /// <summary>
    /// Switching type discards the element selection, the value text and the list contents, and
    /// resets both array boxes to "0". The old currentData stays until the next conversion or
    /// resize replaces it.
    /// </summary>
    private void dataTypes_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      // In view-only mode, reselecting the same type does nothing, so the displayed value is not
      // cleared.
      if (viewOnly && lastSelectedType == dataTypes.SelectedIndex)
        return;  // Just nothing more to do...

      lastDataIdx = -1;
      dataValueText.Text = "";
      arraySize.Text = lowerBound.Text = "0";
      dataValue.Items.Clear();

      updateDataValue(false);

      if (!viewOnly)
      {
        // Search is enabled only for the six PI object kinds listed below. All other types,
        // including PIValue and PIUnitBatch, disable it.
        switch ((string)dataTypes.Items[dataTypes.SelectedIndex])
        {
          case "PIAlias": 
          case "PIHeading": 
          case "PIModule": 
          case "PIProperty": 
          case "Server":
          case "PIPoint":
            {
              searchButton.Enabled = true;
              break;
            }
          default:
            {
              searchButton.Enabled = false;
              break;
            }
        }
      }
      lastSelectedType = dataTypes.SelectedIndex;
    }

    /// <summary>
    /// Matches typed combo text against the items with an exact, whole-item comparison. Text that
    /// matches no item leaves the selection unchanged.
    /// </summary>
    private void dataTypes_Leave(object sender, System.EventArgs e)
    {
      if (dataTypes.Text == (string)dataTypes.SelectedItem)
        return;

      // Try to find the item like the text, otherwise leave alone
      int idx = dataTypes.Items.IndexOf(dataTypes.Text);
      if (0 <= idx)
        dataTypes.SelectedIndex = idx;
    }

    private void propName_Enter(object sender, System.EventArgs e)
    {
      dataTypes.SelectionLength = 0;
    }

    /// <summary>
    /// Opens the editor dialog that matches the kind of PI object held in currentData. On OK, it
    /// stores the object the dialog returns and shows that object's name in the text box. PIPoint,
    /// Server and other values open nothing.
    /// </summary>
    private void editPIObject_Click(object sender, System.EventArgs e)
    {
      string newName = null;

      if (currentData is PIModule)
      {
        // Make sure we can save the heading later, start the dlg with the found heading
        ModuleEditDlg piModule = new ModuleEditDlg();
        piModule.NewNode = (PIModule)currentData;

        // Set up the other needed attributes...
        piModule.setParentNode(null, ((PIModule)currentData).Server.PIModuleDB.PIHeadingSets, viewOnly, false);
        
        // Now Edit it
        if (DialogResult.OK == piModule.ShowDialog())
        {
          currentData = piModule.NewNode;
          newName = piModule.NewNode.Name;
        }
      }
      else if (currentData is PIAlias)
      {
        // Be prepared to save it in a variable and attribute
        AliasEditDlg piAlias = new AliasEditDlg();
        piAlias.EditObject = (PIAlias)currentData;

        // Set up the other needed attributes...
        piAlias.setup(null, viewOnly);
        
        // Now Edit it
        if (DialogResult.OK == piAlias.ShowDialog())
        {
          currentData = piAlias.EditObject;
          newName = piAlias.EditObject.Name;
        }
      }
      // Ok, we found a property
      else if (currentData is PIProperty)
      {
        // Be prepared to save it in a variable and attribute
        PropertyEditDlg piProp = new PropertyEditDlg();
        piProp.EditObject = (PIProperty)currentData;
        piProp.setup(null, viewOnly);

        // Move the dlg so we can see the two...
        piProp.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        // The nested property dialog is offset 5 pixels right and down from this control's screen
        // position.
        Point newLoc = this.PointToScreen(this.Location);
        piProp.Location = new Point(newLoc.X + 5, newLoc.Y + 5);

        // Now Edit it
        if (DialogResult.OK == piProp.ShowDialog())
        {
          currentData = piProp.EditObject;
          newName = piProp.EditObject.Name;
        }
      }
      else if (currentData is PIHeading)
      {
        // Make sure we can save the heading later, start the dlg with the found heading
        HeadingEditDlg piHeading = new HeadingEditDlg();
        piHeading.EditHeading = (PIHeading)currentData;

        // Now Edit it
        if (DialogResult.OK == piHeading.ShowDialog())
        {
          currentData = piHeading.EditHeading;
          newName = piHeading.EditHeading.Name;
        }
      }

      // Did we get something?
      if (newName != null)
      {
        dataValueText.Text = newName;
      }
    }

    /// <summary>
    /// Converts the value text into currentData according to the chosen type, and records success
    /// in conversionOK for acceptChanges. Scalars replace currentData outright. For array types,
    /// only the element selected in the list is overwritten.
    /// </summary>
    private void acceptBut_Click(object sender, System.EventArgs e)
    {
      object newData = null;

      conversionOK = true;
      try
      {
        // Get the type of the data
        string newType = null;
        // Text typed into the combo wins over the selected item. It must still match an item
        // exactly, because that item's position is used to index typeMap.
        if (dataTypes.Text != (string)dataTypes.SelectedItem)
        {
          int idx = dataTypes.Items.IndexOf(dataTypes.Text);
          if (0 <= idx)
            newType = typeMap[idx];
          else
          {
            conversionOK = false;
            MessageBox.Show(this, "Invalid type name, please re-enter the type", "Type Mismatch");
            return;
          }
        }
        else
          newType = typeMap[dataTypes.SelectedIndex];

        if (newType != null && 
          0 < newType.Length)
        {
          System.Type type = System.Type.GetType(newType);
          // When Type.GetType cannot resolve the mapped name, currentData is left untouched,
          // except for "Null", which clears it.
          if (type == null)
          {
            // Can assume null if the type is null and the selected field is no valid type
            if (newType == "Null" || newType.Equals(""))
              currentData = null;
          }
          else if (type.IsArray)
          {
            // Make sure currentData is the same type and set the value
            if (currentData is Array && currentData.GetType().GetElementType() == type.GetElementType())
            {
              // If no element is selected, lastDataIdx is -1 and nothing is written, but
              // conversionOK stays true.
              if (0 <= lastDataIdx)
              {
                string elemStr = dataValueText.Text;
                newData = getTypeInstFromString(type.GetElementType(), elemStr);
                ((System.Array)currentData).SetValue(newData, lastDataIdx + ((Array)currentData).GetLowerBound(0));
                // List entries show the real array index, not the list position. With a lower
                // bound of 1 and lastDataIdx 0, element 1 is set and the entry reads "1: " plus
                // the text.
                dataValue.Items[lastDataIdx] = (lastDataIdx + ((Array)currentData).GetLowerBound(0)).ToString() + ": " + elemStr;
                
                // Restore the selected index (since we rewrote it)
                dataValue.SelectedIndex = lastDataIdx;
              }
            }
            else
            {
              conversionOK = false;
              MessageBox.Show(this, "Error: Data value is not an array", "Type Mismatch");
              return;
            }
          }
          else
            currentData = getTypeInstFromString(type, dataValueText.Text);
        }
      }
      catch (Exception exc)
      {
        conversionOK = false;
        MessageBox.Show(this, "Conversion Error: " + exc.Message);
      }
    }

    /// <summary>
    /// Builds a new array of the selected element type from the Elems count and the LBound box,
    /// then copies over as many old elements as fit, keeping their order.
    /// </summary>
    private void resizeButton_Click(object sender, System.EventArgs e)
    {
      try
      {
        // Size is the element count and lb is the new lower bound. Text that is not a number throws
        // here and is reported below.
        int size = int.Parse(arraySize.Text);
        int lb = int.Parse(lowerBound.Text);

        // Array.CreateInstance is used with explicit lengths and lower bounds, so the array can
        // start at any index. A negative size throws and is reported below.
        int[] rank = {size};
        int[] lbArr = {lb};

        System.Type newArrayType = System.Type.GetType(typeMap[dataTypes.SelectedIndex]);
        Array newArray = Array.CreateInstance(newArrayType.GetElementType(), rank, lbArr);
        if (currentData is Array)
        {
          System.Type elementType = ((System.Array)currentData).GetType().GetElementType();
          int currentLength = ((Array)currentData).GetLength(0);
          int currentLB = ((Array)currentData).GetLowerBound(0);
          if (newArrayType != elementType ||
            (0 <= size && 0 <= lb && (size != currentLength || lb != currentLB)))
          {
            // Lets copy the contents if we have a new size...
            // Set up the copy ...
            if (0 < size)
            {
              // Worked example: old Double[] of 3 elements at base 0, new size 5 with LBound 1.
              // Three elements are copied, old[0..2] into new[1..3], and new[4..5] keep their
              // defaults.
              int maxNewSize = (size <= currentLength) ? size : currentLength;
              try
              {
                for (int i = 0; i < maxNewSize; i++)
                {
                  newArray.SetValue(((Array)currentData).GetValue(i + currentLB), i + lb);
                }
              }
              catch (System.Exception) {}
            }

            currentData = newArray;
          }
        }
        else
          currentData = newArray;

        updateDataValue(true);
      }
      catch (Exception exc)
      {
        MessageBox.Show(this, "Resize error: " + exc.Message);
        return;
      }
    }
    #endregion

    /// <summary>
    /// Converts the list position into an array index by adding the lower bound, and remembers the
    /// position in lastDataIdx so that Update, Add and Delete act on this element.
    /// </summary>
    void dataValue_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (0 <= dataValue.SelectedIndex && currentData is Array)
      {
        // Get the array data into the edit box
        int lb = ((Array)currentData).GetLowerBound(0);
        lastDataIdx = dataValue.SelectedIndex;
        dataValueText.Text = ((Array)currentData).GetValue(lastDataIdx + lb).ToString();
      }
    }

    /// <summary>
    /// Removes the selected element by copying all others into an array one shorter with the same
    /// lower bound.
    /// </summary>
    void deleteButton_Click(object sender, System.EventArgs e)
    {
      if (currentData is Array && 0 <= lastDataIdx)
      {
        try
        {
          int lb = ((Array)currentData).GetLowerBound(0);
          int ub = ((Array)currentData).GetUpperBound(0);

          // Allocate a new array one smaller, set this item to end of array
          int[] newRank = {ub - lb};
          int[] newLb = {lb};
          // Worked example: base 0, ub 3 (4 elements), lastDataIdx 1. The new length is 3, old[0],
          // old[2] and old[3] land at 0, 1 and 2, and lastDataIdx becomes 0.
          int delIdx = lastDataIdx + lb;

          System.Type newArrayType = System.Type.GetType(typeMap[dataTypes.SelectedIndex]);
          Array newArray = Array.CreateInstance(newArrayType.GetElementType(), newRank, newLb);

          // Copy everything except the one to be deleted
          for (int i = lb, j = lb; i <= ub; i++)
          {
            if (i == delIdx)
              continue;
            else
              newArray.SetValue(((Array)currentData).GetValue(i), j++);
          }
          currentData = newArray;
          // The remembered position steps back one. Deleting the first element leaves -1, so Add
          // and Delete do nothing until another element is selected.
          lastDataIdx--;
          updateDataValue(true);
        }
        catch (Exception exc)
        {
          MessageBox.Show(this, "Delete error: " + exc.Message);
          return;
        }
      }
    }

    /// <summary>
    /// Inserts the parsed text as a new element in front of the selected one, in an array one
    /// longer with the same lower bound.
    /// </summary>
    void addButton_Click(object sender, System.EventArgs e)
    {
      if (currentData is Array && 0 <= lastDataIdx)
      {
        try
        {
          int lb = ((Array)currentData).GetLowerBound(0);
          int ub = ((Array)currentData).GetUpperBound(0);

          // Allocate a new array one larger, set this item to new value
          int[] newRank = {ub - lb + 2};
          int[] newLb = {lb};
          // Worked example: base 0, ub 2, lastDataIdx 1. The new length is 4, new[1] is the parsed
          // text, and old[0], old[1] and old[2] go to 0, 2 and 3. The source index advances only
          // on copied slots.
          int addIdx = lastDataIdx + lb;

          System.Type newArrayType = System.Type.GetType(typeMap[dataTypes.SelectedIndex]);
          Array newArray = Array.CreateInstance(newArrayType.GetElementType(), newRank, newLb);

          // Copy everything, inserting the new element at the selected position
          for (int newArrayIdx = lb, currArrayIdx = lb; newArrayIdx <= (ub + 1); newArrayIdx++)
          {
            if (newArrayIdx == addIdx)
            {
              newArray.SetValue(getTypeInstFromString(newArrayType.GetElementType(), dataValueText.Text), newArrayIdx);
            }
            else
              newArray.SetValue(((Array)currentData).GetValue(currArrayIdx++), newArrayIdx);
          }
          currentData = newArray;
          updateDataValue(true);
        }
        catch (Exception exc)
        {
          MessageBox.Show(this, "Add element error: " + exc.Message);
          return;
        }
      }
    }

    void dataValueText_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (viewOnly) return;

      // Ctrl+V is handled here, so pasteDataValue decides what is pasted instead of the text box's
      // own paste.
      if (e.Control && e.KeyCode == Keys.V)
      {
        dataValueText.Text = "";
        System.Windows.Forms.IDataObject data = System.Windows.Forms.Clipboard.GetDataObject();
        if (data != null)
        {
          pasteDataValue(data, false);
        }
        e.Handled = true;
      }
      // Pressing return key in the middle of the editing (to add array elements) can cause the dialog
      // to close.  This code will ignore the enter when in the middle of a multiple element entry.
      else if (e.KeyCode == Keys.Return)
      {
        if (0 <= dataTypes.SelectedIndex)
        {
          // Return inside an array type commits the element without closing. For any other type,
          // this control must sit directly in a PropertyEditDlg, since its Parent is cast to that
          // type to close it with OK.
          System.Type type = System.Type.GetType(typeMap[dataTypes.SelectedIndex]);
          if (type != null && type.IsArray)
          {
            acceptBut_Click(this, new System.EventArgs());
          }
          else
          {
            // Close when return is pressed
            PropertyEditDlg parentdlg = (PropertyEditDlg)this.Parent;
            parentdlg.exitWithResult(DialogResult.OK);
          }
          e.Handled = true;
        }
      }
    }

    /// <summary>
    /// Drops are only accepted when editable. The drop goes through the same paste path with
    /// updateUI true, so plain text also lands in the box.
    /// </summary>
    void dataValueText_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
    {
      if (!viewOnly)
        pasteDataValue(e.Data, true);
    }

    void dataValueText_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
    {
      if (!viewOnly)
        e.Effect = DragDropEffects.Copy;
    }

    /// <summary>
    /// Opens the dropdown when the typed text is not the item currently selected, so the user sees
    /// the matching entries. e.Handled is left false so the combo still processes the key.
    /// </summary>
    void dataTypes_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      // Search through the list as the user types, note that brackets aren't
      // trapped by the IsLetter parser, but should be for array entries.
      if (System.Char.IsLetter((char)e.KeyValue) ||
        e.KeyValue == 93 || e.KeyValue == 91
        )
      {
        int idx = dataTypes.FindString(dataTypes.Text);
        if (idx != dataTypes.SelectedIndex && dataTypes.Text != "")
          dataTypes.DroppedDown = true;
      }
      e.Handled = false;
    }

    #region Utility functions
    /// <summary>
    /// Maps currentData to its position in typeMap, which is also its position in the combo items,
    /// or -1 if no entry matches. The comparison ignores case.
    /// </summary>
    private int getTypeIndex()
    {
      int tIndex = -1;
      string typeString = "Null";

      if (currentData != null)
      {
        typeString = currentData.GetType().FullName;
        // PI COM objects all report the same generic type name, so they are told apart with
        // interface checks. PITime is shown as the "Date" entry.
        if (typeString.Equals("System.__ComObject"))
        {
          // Make it easier with the UI
          if (currentData is PITimeServer.PITime)
            typeString = "System.DateTime";
          else if (currentData is PIModule)
            typeString = "PIModule";
          else if (currentData is PIAlias)
            typeString = "PIAlias";
          else if (currentData is PIProperty)
            typeString = "PIProperty";
          else if (currentData is PIHeading)
            typeString = "PIHeading";
          else if (currentData is PIPoint)
            typeString = "PIPoint";
          else if (currentData is Server)
            typeString = "Server";
          else if (currentData is PIValue)
            typeString = "PIValue";
          else
            typeString = "Object";
        }
        else if (currentData is System.Array)
        {
          // Make all array types the same - exception has [string, string]
          int arrayIdx = typeString.IndexOf("[*]", typeString.Length - 4);
          // Arrays with a non-zero lower bound report a name ending in "[*]", for example
          // "System.Double[*]". That is rewritten to "System.Double[]" so both array forms match
          // the same entry.
          if (0 <= arrayIdx)
            typeString = typeString.Substring(0, arrayIdx) + "[]";
        }
      }

      // Look for it in the map
      for (int i = 0; i < typeMap.Length; i++)
      {
        if (typeString.ToLower() == typeMap[i].ToLower())
        {
          tIndex = i;
          break;
        }
      }
      return tIndex;
    }

    /// <summary>
    /// Parses text into a value of the given type by switching on its short name. Names not listed,
    /// such as PI object types, yield null. Numeric and Boolean parse errors throw to the caller.
    /// </summary>
    private object getTypeInstFromString(System.Type t, string dataValueStr)
    {
      object result = null;
      switch (t.Name)
      {
        case "String":
          result = dataValueStr;
          break;
        case "Int16":
          result = Int16.Parse(dataValueStr);
          break;
        case "Int32":
          result = Int32.Parse(dataValueStr);
          break;
        case "Int64":
          result = Int64.Parse(dataValueStr);
          break;
        case "Byte":
          result = Byte.Parse(dataValueStr);
          break;
        case "Boolean":
          result = Boolean.Parse(dataValueStr);
          break;
        case "Double":
          result = Double.Parse(dataValueStr);
          break;
        case "Single":
          result = Single.Parse(dataValueStr);
          break;
        case "DateTime":
          // Dates become a PITime: the text is parsed by PITimeFormat and its UTC seconds are
          // copied into a new PITime.
          result = new PITimeServer.PITimeClass();
          PITimeServer.PITimeFormatClass newT = new PITimeServer.PITimeFormatClass();
          newT.InputString = dataValueStr;
          ((PITimeServer.PITime)result).UTCSeconds = newT.UTCSeconds;
          break;
        case "Object":  // Falls Through
        case "object":
          try
          {
            result = dataValueStr;
          }
          catch (System.Exception) {}
          break;
      }

      return result;
    }

    /// <summary>
    /// Accepts either a serialized PI object in the PERSISTENCE format, which is restored into
    /// currentData and switches the type to match it, or a plain string, which is written to the
    /// text box only when updateUI is true.
    /// </summary>
    private void pasteDataValue(System.Windows.Forms.IDataObject data, bool updateUI)
    {
      // Data can be PI Object or simple data
      if (data.GetDataPresent(OSIsoft.PISDK.Controls.DragDropFormats.PERSISTENCE))
      {
        string dataStr = (string)data.GetData(OSIsoft.PISDK.Controls.DragDropFormats.PERSISTENCE);
        // Remove any inserted cr/lf
        if (dataStr != null && 0 < dataStr.Length)
        {
          int idx = dataStr.IndexOf(System.Environment.NewLine);
          // The text is cut from the first line break onward, keeping the break itself. A break at
          // position 0 or no break at all leaves the string as it is.
          if (0 < idx)
            dataStr = dataStr.Substring(idx);

          try
          {
            // Try to restore the E24 Object
            PIGlobalRestorer restorer = new PIGlobalRestorer();
            currentData = restorer.RestoreObject(dataStr, null);
            restorer = null;

            // The type index is recomputed from the restored object, so the combo follows the
            // pasted value.
            dataTypes.SelectedIndex = getTypeIndex();
            updateDataValue(updateUI);
          }
          catch (Exception e)
          {
            string errString;
            TvwNode.checkCOMException(e, editObj, true, out errString);
          }
        }
      }
      else if (data.GetDataPresent("System.String"))
      {
        if (updateUI)
          dataValueText.Text = (string)data.GetData("System.String");
      }
    }

    /// <summary>
    /// Builds a server-rooted module path by walking up through first parents. Indexing the
    /// server's root module collection succeeds only for a root module, and a throw there means the
    /// walk must climb. Worked example: module B under root A on server S produces "\\S\A\B".
    /// </summary>
    private string getModulePathName(PIModule piModule, string childPath)
    {
      string pathName;
      try
      {
        if (piModule.ParentList != null)
        {
          // At the root?
          try
          {
            PIModule temp = piModule.Server.PIModuleDB.PIModules[piModule];
            pathName = "\\\\" + piModule.Server.Name + "\\" + piModule.Name + childPath;
          }
          catch (Exception) // Parent is not in the root, try again
          {
            // ParentList is indexed from 1, so this takes the first parent and prefixes this
            // module's name to the path built so far.
            pathName = getModulePathName(piModule.ParentList[1], "\\" + piModule.Name + childPath);
          }
        }
        else
        {
          pathName = "\\\\" + piModule.Server.Name + "\\" + piModule.Name + childPath;
        }
      }
      catch (Exception)
      {
        pathName = "Error parsing pathname";
      }
      return pathName;
    }

    /// <summary>
    /// An alias path is its module's path followed by "|" and the alias name, for example
    /// "\\S\A|Alias1".
    /// </summary>
    private string getAliasPathName(PIAlias piAlias) 
    {
      try
      {
        return this.getModulePathName((PIModule)piAlias.Parent, "|" + piAlias.Name);
      }
      catch (Exception)
      {
      }
      return "Error parsing pathname";
    }

    /// <summary>
    /// Property paths put "||" after the owning module and "|" between nested properties. Worked
    /// example: P inside Q inside root module M on S gives "\\S\M||Q|P".
    /// </summary>
    private string getPropertyPathName(PIProperty piProperty, string childPath)
    {
      try
      {
        if (piProperty.Parent is PIModule)
        {
          PIModule parentModule = (PIModule)piProperty.Parent;
          return this.getModulePathName(parentModule, "||" + piProperty.Name + childPath);
        }
        else
        {
          PIProperty parentProp = (PIProperty)piProperty.Parent;
          return this.getPropertyPathName(parentProp, "|" + piProperty.Name + childPath);
        }
      }
      catch (Exception)
      {
      }
      return "Error parsing pathname";
    }

    /// <summary>
    /// Produces "\\" + server + "\" + heading set + "\" + heading. Any failure returns the fixed
    /// error text.
    /// </summary>
    private string getHeadingPathName(PIHeading piHeading) 
    {
      try
      {
        string pathName;

        // There no way to tell the difference between root and under-root module for headings.
        pathName = "\\" + piHeading.Name;
        pathName = "\\" + piHeading.PIHeadingSet.Name + pathName;
        pathName = "\\\\" + piHeading.Server.Name + pathName;

        return pathName;
      }
      catch (Exception)
      {
      }
      return "Error parsing pathname";
    }
    #endregion
    /// <summary>
    /// Parallel to the dataTypes items: position i in the combo maps to the type name at position i
    /// here, for example "Long" maps to System.Int32 and "Float[]" to System.Single[]. Reordering
    /// either list breaks every lookup by index.
    /// </summary>
    string[] typeMap = 
        {"System.Boolean",
         "System.Byte",
         "System.Byte[]",
         "System.DateTime",
         "System.Double",
         "System.Double[]",
         "System.Single",
         "System.Single[]",
         "System.Int32",
         "System.Int32[]",
         "Null",
         "System.Object",
         "PIAlias",
         "PIHeading",
         "PIModule",
         "PIPoint",
         "PIProperty",
         "PIUnitBatch",
         "PIValue",
         "Server",
         "System.Int16",
         "System.Int16[]",
         "System.String"};

    /// <summary>
    /// List position of the array element being edited, not the array index, or -1 when none is
    /// selected.
    /// </summary>
    int lastDataIdx = -1;
    /// <summary>
    /// Combo index from the previous change, used only to skip redundant reselection in view-only
    /// mode.
    /// </summary>
    int lastSelectedType = -1;
    /// <summary>
    /// Result of the last acceptBut_Click. acceptChanges reads it right after calling that handler.
    /// </summary>
    bool conversionOK = true;
  }
}
