namespace OSIsoft.AF.Asset.DataReference
{
  partial class UriBuilderDRConfigControl
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UriBuilderDRConfigControl));
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.cboScheme = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.numPort = new System.Windows.Forms.NumericUpDown();
      this.txtHost = new System.Windows.Forms.TextBox();
      this.txtFragment = new System.Windows.Forms.TextBox();
      this.label4 = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.txtPath = new OSIsoft.AF.UI.EditControlWithCompletionAid();
      this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
      this.btnAddQuery = new System.Windows.Forms.Button();
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.btnRemoveQuery = new System.Windows.Forms.Button();
      this.lvQuery = new ListViewEx.ListViewEx();
      this.clhKey = new System.Windows.Forms.ColumnHeader();
      this.clhValue = new System.Windows.Forms.ColumnHeader();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.txtQueryValueEditor = new OSIsoft.AF.UI.EditControlWithCompletionAid();
      this.tableLayoutPanel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numPort)).BeginInit();
      this.tableLayoutPanel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayoutPanel1
      // 
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.Controls.Add(this.cboScheme, 0, 1);
      this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.label2, 1, 0);
      this.tableLayoutPanel1.Controls.Add(this.label3, 2, 0);
      this.tableLayoutPanel1.Controls.Add(this.numPort, 2, 1);
      this.tableLayoutPanel1.Controls.Add(this.txtHost, 1, 1);
      this.tableLayoutPanel1.Controls.Add(this.txtFragment, 0, 7);
      this.tableLayoutPanel1.Controls.Add(this.label4, 0, 6);
      this.tableLayoutPanel1.Controls.Add(this.label5, 0, 2);
      this.tableLayoutPanel1.Controls.Add(this.label6, 0, 4);
      this.tableLayoutPanel1.Controls.Add(this.txtPath, 0, 3);
      this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 5);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      // 
      // cboScheme
      // 
      this.cboScheme.FormattingEnabled = true;
      resources.ApplyResources(this.cboScheme, "cboScheme");
      this.cboScheme.Name = "cboScheme";
      this.cboScheme.SelectedIndexChanged += new System.EventHandler(this.cboScheme_SelectedIndexChanged);
      this.cboScheme.Validated += new System.EventHandler(this.cboScheme_Validated);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // numPort
      // 
      resources.ApplyResources(this.numPort, "numPort");
      this.numPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
      this.numPort.Name = "numPort";
      this.numPort.Value = new decimal(new int[] { 80, 0, 0, 0 });
      this.numPort.ValueChanged += new System.EventHandler(this.numPort_ValueChanged);
      this.numPort.Validated += new System.EventHandler(this.numPort_Validated);
      // 
      // txtHost
      // 
      resources.ApplyResources(this.txtHost, "txtHost");
      this.txtHost.Name = "txtHost";
      this.txtHost.Validated += new System.EventHandler(this.txtHost_Validated);
      // 
      // txtFragment
      // 
      this.tableLayoutPanel1.SetColumnSpan(this.txtFragment, 3);
      resources.ApplyResources(this.txtFragment, "txtFragment");
      this.txtFragment.Name = "txtFragment";
      this.txtFragment.Validated += new System.EventHandler(this.txtFragment_Validated);
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.Name = "label5";
      // 
      // label6
      // 
      resources.ApplyResources(this.label6, "label6");
      this.label6.Name = "label6";
      // 
      // txtPath
      // 
      resources.ApplyResources(this.txtPath, "txtPath");
      this.tableLayoutPanel1.SetColumnSpan(this.txtPath, 3);
      this.txtPath.Editing = false;
      this.txtPath.Name = "txtPath";
      this.txtPath.SelectedText = "";
      this.txtPath.SelectionLength = 0;
      this.txtPath.SelectionStart = 0;
      this.txtPath.UseEscapeAsCancel = false;
      this.txtPath.UseReturnAsAccept = false;
      this.txtPath.TextBoxLostFocus += new System.EventHandler(this.txtPath_Validated);
      // 
      // tableLayoutPanel2
      // 
      resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
      this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 3);
      this.tableLayoutPanel2.Controls.Add(this.btnAddQuery, 1, 0);
      this.tableLayoutPanel2.Controls.Add(this.btnRemoveQuery, 1, 1);
      this.tableLayoutPanel2.Controls.Add(this.lvQuery, 0, 0);
      this.tableLayoutPanel2.Name = "tableLayoutPanel2";
      // 
      // btnAddQuery
      // 
      resources.ApplyResources(this.btnAddQuery, "btnAddQuery");
      this.btnAddQuery.ImageList = this.imageList1;
      this.btnAddQuery.Name = "btnAddQuery";
      this.toolTip1.SetToolTip(this.btnAddQuery, resources.GetString("btnAddQuery.ToolTip"));
      this.btnAddQuery.UseVisualStyleBackColor = true;
      this.btnAddQuery.Click += new System.EventHandler(this.btnAddQuery_Click);
      // 
      // imageList1
      // 
      this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
      this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
      this.imageList1.Images.SetKeyName(0, "");
      this.imageList1.Images.SetKeyName(1, "");
      this.imageList1.Images.SetKeyName(2, "");
      this.imageList1.Images.SetKeyName(3, "");
      this.imageList1.Images.SetKeyName(4, "");
      // 
      // btnRemoveQuery
      // 
      resources.ApplyResources(this.btnRemoveQuery, "btnRemoveQuery");
      this.btnRemoveQuery.ImageList = this.imageList1;
      this.btnRemoveQuery.Name = "btnRemoveQuery";
      this.toolTip1.SetToolTip(this.btnRemoveQuery, resources.GetString("btnRemoveQuery.ToolTip"));
      this.btnRemoveQuery.UseVisualStyleBackColor = true;
      this.btnRemoveQuery.Click += new System.EventHandler(this.btnRemoveQuery_Click);
      // 
      // lvQuery
      // 
      this.lvQuery.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clhKey,
            this.clhValue});
      resources.ApplyResources(this.lvQuery, "lvQuery");
      this.lvQuery.FullRowSelect = true;
      this.lvQuery.GridLines = true;
      this.lvQuery.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.lvQuery.HideSelection = false;
      this.lvQuery.Name = "lvQuery";
      this.tableLayoutPanel2.SetRowSpan(this.lvQuery, 3);
      this.lvQuery.UseCompatibleStateImageBehavior = false;
      this.lvQuery.View = System.Windows.Forms.View.Details;
      this.lvQuery.SubitemClicked += new System.EventHandler<ListViewEx.SubitemClickEventArgs>(this.lvQuery_SubitemClicked);
      this.lvQuery.SubitemChanged += new System.EventHandler<ListViewEx.SubitemClickEventArgs>(this.lvQuery_SubitemChanged);
      this.lvQuery.SelectedIndexChanged += new System.EventHandler(this.lvQuery_SelectedIndexChanged);
      this.lvQuery.Resize += new System.EventHandler(this.lvQuery_Resize);
      // 
      // clhKey
      // 
      resources.ApplyResources(this.clhKey, "clhKey");
      // 
      // clhValue
      // 
      resources.ApplyResources(this.clhValue, "clhValue");
      // 
      // txtQueryValueEditor
      // 
      resources.ApplyResources(this.txtQueryValueEditor, "txtQueryValueEditor");
      this.txtQueryValueEditor.Editing = false;
      this.txtQueryValueEditor.Name = "txtQueryValueEditor";
      this.txtQueryValueEditor.SelectedText = "";
      this.txtQueryValueEditor.SelectionLength = 0;
      this.txtQueryValueEditor.SelectionStart = 0;
      this.txtQueryValueEditor.TabStop = false;
      this.txtQueryValueEditor.UseEscapeAsCancel = true;
      this.txtQueryValueEditor.UseReturnAsAccept = true;
      // 
      // UriBuilderDRConfigControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanel1);
      this.Controls.Add(this.txtQueryValueEditor);
      this.Name = "UriBuilderDRConfigControl";
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numPort)).EndInit();
      this.tableLayoutPanel2.ResumeLayout(false);
      this.tableLayoutPanel2.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.ComboBox cboScheme;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.NumericUpDown numPort;
    private System.Windows.Forms.TextBox txtHost;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    private System.Windows.Forms.Button btnAddQuery;
    private System.Windows.Forms.Button btnRemoveQuery;
    private OSIsoft.AF.UI.EditControlWithCompletionAid txtPath;
    private ListViewEx.ListViewEx lvQuery;
    private OSIsoft.AF.UI.EditControlWithCompletionAid txtQueryValueEditor;
    private System.Windows.Forms.TextBox txtFragment;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.ColumnHeader clhKey;
    private System.Windows.Forms.ColumnHeader clhValue;
    private System.Windows.Forms.ImageList imageList1;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label label5;
  }
}
