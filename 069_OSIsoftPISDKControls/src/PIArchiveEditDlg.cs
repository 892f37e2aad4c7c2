namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Summary description for PIArchiveEditDlg.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true), System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual), System.Runtime.InteropServices.Guid("1F892A81-D0F9-4ca3-8541-9EDB54692DE9")]
	public class PIArchiveEditDlg: System.Windows.Forms.Form
	{
		private PIArchiveEditor piArchiveEditor1;
		private System.Windows.Forms.Button cancelBut;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.StatusBar statusBar1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// COM clients can create this dialog only through a public parameterless constructor. With
		/// the AutoDual class interface, changing the order or signatures of public members changes
		/// the interface that early-bound clients were compiled against.
		/// </summary>
		public PIArchiveEditDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					{
					components.Dispose();
				}
			}
			// The base Form disposes its child controls, the grid among them. Only the designer
			// container needs explicit disposal above, and only when disposing is true.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PIArchiveEditDlg));
			this.piArchiveEditor1 = new OSIsoft.PISDK.Controls.PIArchiveEditor();
			this.cancelBut = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.SuspendLayout();
			// 
			// piArchiveEditor1
			// 
			this.piArchiveEditor1.AllowAnnotations = true;
			resources.ApplyResources(this.piArchiveEditor1, "piArchiveEditor1");
			this.piArchiveEditor1.FilteredView = global::PISDK.FilteredViewConstants.ecFilterIncludeRemovedChanged;
			this.piArchiveEditor1.GridFontSize = 8.25F;
			this.piArchiveEditor1.HelpNamespace = "C:\\Program Files (x86)\\PIPC\\Help\\en\\PISDKToolsUsr.chm";
			this.piArchiveEditor1.HideRowStatusInfo = false;
			this.piArchiveEditor1.Name = "piArchiveEditor1";
			this.piArchiveEditor1.SelectedRow = 0;
			this.piArchiveEditor1.ServerList = new string[0];
			this.piArchiveEditor1.TimeFormatString = "";
			this.piArchiveEditor1.DoubleClick += new System.EventHandler(this.piArchiveEditor1_DoubleClick);
			this.piArchiveEditor1.errorEvent += new OSIsoft.PISDK.Controls.ErrEventHandler(this.piArchiveEditor1_errorEvent);
			this.piArchiveEditor1.Click += new System.EventHandler(this.piArchiveEditor1_Click);
			this.piArchiveEditor1.Leave += new System.EventHandler(this.piArchiveEditor1_Leave);
			this.piArchiveEditor1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.piArchiveEditor1_KeyUp);
			this.piArchiveEditor1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.piArchiveEditor1_MouseDown);
			this.piArchiveEditor1.Enter += new System.EventHandler(this.piArchiveEditor1_Enter);
			this.piArchiveEditor1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.piArchiveEditor1_MouseUp);
			this.piArchiveEditor1.EnabledChanged += new System.EventHandler(this.piArchiveEditor1_EnabledChanged);
			this.piArchiveEditor1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.piArchiveEditor1_KeyDown);
			this.piArchiveEditor1.UseSrvPickList = true;
			// 
			// cancelBut
			// 
			resources.ApplyResources(this.cancelBut, "cancelBut");
			this.cancelBut.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBut.Name = "cancelBut";
			// 
			// okButton
			// 
			resources.ApplyResources(this.okButton, "okButton");
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Name = "okButton";
			// 
			// statusBar1
			// 
			resources.ApplyResources(this.statusBar1, "statusBar1");
			this.statusBar1.Name = "statusBar1";
			// 
			// PIArchiveEditDlg
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelBut);
			this.Controls.Add(this.piArchiveEditor1);
			this.Name = "PIArchiveEditDlg";
			this.Load += new System.EventHandler(this.PIArchiveEditDlg_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The object that will resolve to a PIPoint object.
		/// </summary>
		[System.ComponentModel.DefaultValue(null), System.ComponentModel.Description("Sets of sets the object that resolves to PIPoint object.")]
		public object PITag
		{
			// The dialog keeps no copies of these settings. Every property reads and writes the
			// grid directly, so values set before or after showing the dialog take effect at once.
			set { piArchiveEditor1.PITag = value; }
			get { return piArchiveEditor1.PITag; }
		}

		/// <summary>
		/// Determines if the user should be allowed to edit the data values.
		/// </summary>
		[System.ComponentModel.DefaultValue(true), System.ComponentModel.Description("Gets or sets the value that determines if user can edit data values")]
		public bool AllowValueEdit
		{
			get { return piArchiveEditor1.AllowValueEdit; }
			set { piArchiveEditor1.AllowValueEdit = value; }
		}

		/// <summary>
		/// Determines if the user should be allowed to edit annotations.
		/// </summary>
		[System.ComponentModel.DefaultValue(false), System.ComponentModel.Description("Gets or sets the value that determines the control is read-only. Affects annotations and values")]
		public bool AllowAnnotations
		{
			get { return piArchiveEditor1.AllowAnnotations; }
			set { piArchiveEditor1.AllowAnnotations = value; }
		}

		/// <summary>
		/// Gets or sets the value that determines how to merge the events when updating data.
		/// </summary>
		[System.ComponentModel.DefaultValue(default(global::PISDK.DataMergeConstants)), System.ComponentModel.Description("Gets or sets the value that determines how to merge the events when updating data")]
		public global::PISDK.DataMergeConstants MergeConstants
		{
			get{ return piArchiveEditor1.MergeConstants;}
			set{ piArchiveEditor1.MergeConstants = value;}
		}

		/// <summary>
		/// Gets or sets the value that determines how to remove events.
		/// </summary>
		[System.ComponentModel.DefaultValue(default(global::PISDK.DataRemovalConstants)), System.ComponentModel.Description("Gets or sets the value that determines how to remove events")]
		public global::PISDK.DataRemovalConstants RemovalConstants
		{
			get{ return piArchiveEditor1.RemovalConstants;}
			set{ piArchiveEditor1.RemovalConstants = value;}
		}

		/// <summary>
		/// Gets or sets a list of PIServers to be used.
		/// </summary>
		[System.ComponentModel.DefaultValue(null), System.ComponentModel.Description("Gets or sets a list of PIServers to be used. Settings this disables the PickList.")]
		public string[] ServerList
		{
			get{return piArchiveEditor1.ServerList;}
			set{
				piArchiveEditor1.ServerList = value;
			}
		}

		/// <summary>
		/// Gets or sets some whether collectives should be expanded to show member tags or to treat them as one tag.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets the value that determines if PI Collectives are expanded to show members"), System.ComponentModel.DefaultValue(false)]
		public bool ExpandCollectives
		{
			get{return piArchiveEditor1.ExpandCollectives;}
			set{piArchiveEditor1.ExpandCollectives = value;}
		}

		/// <summary>
		/// Determines if the selected times are based of the server's timezone.
		/// </summary>
		[System.ComponentModel.DefaultValue(false), System.ComponentModel.Description("Gets or sets the value that determines all date/times are based on server timezone")]
		public bool UseServerTime
		{
			get { return piArchiveEditor1.UseServerTime;}
			set { piArchiveEditor1.UseServerTime = value;}
		}
		#region Public Methods

		/// <summary>
		/// Allows the query to be made for a particular time range.
		/// This should be called only if the edit is to one tag.
		/// </summary>
		/// <param name="rangeStart">Can be of type PITimeRange, Date object, String.</param>
		/// <param name="rangeEnd">Can be of type PITimeRange, Date object, String depending on rangeStart.</param>
		public void setTimeRange(System.Object rangeStart,System.Object rangeEnd)
		{
			piArchiveEditor1.setTimeRange(rangeStart, rangeEnd);
		}

		/// <summary>
		/// Perform functions such as add events, update events, annotations, etc.
		/// For PISDK.1.x archive editor manages the mass updates.
		/// This should be called to complete the adding, updating, deleting actions.
		/// </summary>
		public bool saveChanges()
		{
			// Adding, updating and removing events are only completed by this call.
			return piArchiveEditor1.saveChanges();
		}

		/// <summary>
		/// Allows you to add or remove a server from the server lists.
		/// </summary>
		/// <param name="serverName">Name of server to add or remove. Blank works with local server only list.</param>
		/// <param name="addServer">true if server is to be added(true) or removed(false).</param>
		/// <returns>Returns number of items in list after call.</returns>
		public int modifyServerList(System.String serverName,System.Boolean addServer)
		{
			return piArchiveEditor1.modifyServerList(serverName, addServer);
		}

		/// <summary>
		/// Allows the information to be refreshed after adding/updating/removing an event.
		/// </summary>
		public int refreshData()
		{
			// Call this after saving to show what the archive now holds.
			return piArchiveEditor1.refreshData();
		}

		#endregion

		/// <summary>
		/// The OK button's DialogResult closes the dialog, and saving happens as it closes: Mono
		/// raises Closing before the button's Click. When saveChanges returns false the dialog
		/// stays open.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			if (this.DialogResult == System.Windows.Forms.DialogResult.OK && !piArchiveEditor1.saveChanges())
				e.Cancel = true;
			base.OnClosing(e);
		}

		private void piArchiveEditor1_errorEvent(object sender, ErrEventArgs e)
		{
			// Each error overwrites the previous text, so only the latest error stays visible. The
			// text reads as time, message, "Code=" and the code, then "from" and sender.origin
			// joined by a dot.
			this.statusBar1.Text = e.time.ToString() + " " + e.message + " Code=" + e.errCode.ToString() + " from " + e.sender + "." + e.origin;
		}

		private void PIArchiveEditDlg_Load(object sender, System.EventArgs e)
		{
		
		}

		#region Pass On UI-related Events
		/// <summary>
		/// The handlers in this region re-raise the grid's input and focus events as the dialog's
		/// own. Code that subscribes to the dialog then sees activity inside the grid, with the
		/// dialog as sender.
		/// </summary>
		private void piArchiveEditor1_Click(object sender, System.EventArgs e)
		{
			this.OnClick(e);
		}

		private void piArchiveEditor1_DoubleClick(object sender, System.EventArgs e)
		{
			this.OnDoubleClick(e);
		}

		private void piArchiveEditor1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			this.OnKeyDown(e);
		}

		private void piArchiveEditor1_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			this.OnKeyUp(e);
		}

		private void piArchiveEditor1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.OnMouseDown(e);
		}

		private void piArchiveEditor1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.OnMouseUp(e);
		}

		private void piArchiveEditor1_Enter(object sender, System.EventArgs e)
		{
			this.OnEnter(e);
		}

		private void piArchiveEditor1_Leave(object sender, System.EventArgs e)
		{
			this.OnLeave(e);
		}

		private bool passingEnabledChanged;

		private void piArchiveEditor1_EnabledChanged(object sender, System.EventArgs e)
		{
			// This form's own change reaches the editor (its child) and comes back here; Mono
			// changes Enabled of the forms behind a modal dialog, so it is passed on once.
			if (passingEnabledChanged)
				return;
			passingEnabledChanged = true;
			try
			{
				this.OnEnabledChanged(e);
			}
			finally
			{
				passingEnabledChanged = false;
			}
		}
		#endregion
	}
}
