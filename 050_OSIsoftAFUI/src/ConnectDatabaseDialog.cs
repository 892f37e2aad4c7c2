/*
 * Connects to a PI System and finds an AF database in the background, then closes with OK and that
 * database or lets the user retry, search, or abort. The Load handler and Retry run LoadDatabase
 * on a pool thread through an asynchronous delegate call. That thread picks the system, connects,
 * may offer UAC elevation or database creation, and posts its result to DoneLoading on the UI
 * thread with BeginInvoke. The message and database fields are shared under a lock. The
 * latestRequest counter lets a newer load, or a Select or Cancel click, discard the result of an
 * older run.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Summary description for ConnectDatabaseDialog.
	/// </summary>
	public class ConnectDatabaseDialog : AFFormBase
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		/// <summary>
		/// Collection of known systems, used both to pick the default system and to look one up by
		/// name.
		/// </summary>
		private PISystems afsystems = new PISystems();
		/// <summary>
		/// Result handed out by Database; set by a finished background load or by the search
		/// dialog, and left null when nothing was found.
		/// </summary>
		private AFDatabase database = null;
		private bool checkForUACElevation = false;
		private bool allowSelectDBEnable = true;

		/// <summary>
		/// Status text written by the background load under the lock and shown by DoneLoading.
		/// </summary>
		private string message = String.Empty;
		private string afsystemName = String.Empty;
		private string databaseName = String.Empty;
		/// <summary>
		/// Every load run takes the value after incrementing, and Select and Cancel also bump it.
		/// Example: the load gets 1, Cancel makes it 2, so the run that took 1 drops its result.
		/// </summary>
		private int latestRequest;

		/// <summary>
		/// Matches CreateNewDatabase's signature so a worker thread can marshal that call onto the
		/// UI thread with Control.Invoke.
		/// </summary>
		private delegate AFDatabase CreateNewDatabaseDelegate(PISystem afsystem, ref bool handled);

		private Button btnRetry;
		private Button btnSelect;
		private Button btnAbort;
		private Button btnCancel;
		private TextBox labelMsg;

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectDatabaseDialog"/>
		/// class with the given system name and database name.
		/// </summary>
		/// <param name="systemName">PI System (AF server) name.</param>
		/// <param name="databaseName">AF Database name.</param>
		public ConnectDatabaseDialog(string systemName, string databaseName)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//Make sure this dialog shows in taskbar
			ShowInTaskbar = true;

			#region Set System Name and Datbase Name
			// A missing name falls back to the default system; if there is none, afsystemName
			// stays empty and LoadDatabase tries the default again.
			if (String.IsNullOrEmpty(systemName))
			{
				PISystem defaultSys = afsystems.DefaultPISystem;
				if (defaultSys != null)
					this.afsystemName = defaultSys.Name;
			}
			else
			{
				afsystemName = systemName;
			}
			this.databaseName = databaseName;
			#endregion Set System Name and Datbase Nam

			SetDefaultRegistryKey();

			// Runs the button re-centering each time DoneLoading or Cancel reveals Select.
			btnSelect.VisibleChanged += new EventHandler(btnSelect_VisibleChanged);
		}


		private void btnSelect_VisibleChanged(object sender, EventArgs e)
		{
			if (this.btnSelect.Visible)
			{	// Center the buttons
				// Cancel and Retry share one slot and are never shown together, so the wider one
				// is laid out and the other copies its width and position. Example: Cancel 90 wide
				// and Retry 75 gives Retry width 90 at Cancel's left.
				bool bigger = btnCancel.Width > btnRetry.Width;
				Control btnToCopy = bigger ? (Control)btnCancel : (Control)btnRetry;
				DrawingHelper.CenterAndLayout(new Control[] { this.btnSelect, btnToCopy, this.btnAbort }, this.ClientSize.Width, false);
				if (bigger)
				{ 
					btnRetry.Width = btnCancel.Width;
					btnRetry.Left = btnCancel.Left;
				}
				else
				{
					btnCancel.Width = btnRetry.Width;
					btnCancel.Left = btnRetry.Left;
				}
			}
		}

		/// <summary>
		/// Returns the selected database.
		/// </summary>
		public AFDatabase Database
		{
			get { return database; }
		}

		/// <summary>
		/// Allows the Select Databse option for the user.
		/// </summary>
		public bool AllowSelectDBEnable
		{
			get
			{
				return allowSelectDBEnable;
			}
			set
			{
				allowSelectDBEnable = value;
				// Turning the flag off disables Select at once; turning it on enables nothing
				// until DoneLoading or Cancel checks the flag again.
				if (value == false)
				{
					btnSelect.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Specifies whether or not to check for UAC elevation for admins.
		/// </summary>
		public bool CheckForUACElevation
		{
			get
			{
				return this.checkForUACElevation;
			}
			set
			{
				this.checkForUACElevation = value;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// This is used to adjust boundaries for control size due to localization
		/// for controls that're resized automatically.
		/// Ex. Before the labelMsg used to be autosize. However, with localization 
		/// the message might get cut off, but we don't want to change the location 
		/// of Cancel button which was anchored to the labelMsg. Therefore, to 
		/// keep the labelMsg at fixed height we changed AutoSize to False.
		/// </summary> 
		protected override void AdjustTheControlsForLocalization()
		{
			base.AdjustTheControlsForLocalization ();
						
			//Adjust the height only if labelMsg overlaps with the buttons. 
			int buttonY = Math.Min(Math.Min (this.btnAbort.Top, this.btnSelect.Top), 
				Math.Min (this.btnCancel.Top, this.btnRetry.Top));
			// Shrinks the message box by its overlap with the top-most button. Example: bottom
			// 120, margin 3, top button at 110 cuts the height by 13.
			if (this.labelMsg.Bottom + this.labelMsg.Margin.Bottom > buttonY)
				this.labelMsg.Height -= (this.labelMsg.Bottom + this.labelMsg.Margin.Bottom - buttonY);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing (e);
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed (e);
		}
		
		private void LoadDatabase()
		{
			// Ticket for this run; each result block below publishes only if no newer load, Select
			// or Cancel has bumped the counter since.
			int thisRequest = Interlocked.Increment(ref latestRequest);
			try
			{
				PISystem afsystem = null;

				// An empty name means the constructor found no default system, so the default is
				// asked for again here.
				if (afsystemName.Length > 0)
					afsystem = afsystems[afsystemName];
				else
					afsystem = afsystems.DefaultPISystem; 

				if (afsystem == null)
				{
					if (thisRequest == latestRequest)
					{
						lock (mLockObject)
						{
							this.message = String.Format(System.Globalization.CultureInfo.CurrentCulture,
								Properties.Resources.ERR_PISystemNotFound, afsystemName);
							EventArgs args = new EventArgs();
							object[] argArray = new object[2] { this, args };
							// Hands the outcome to the UI thread; DoneLoading reads message and
							// database there under the same lock.
							this.BeginInvoke(new EventHandler(DoneLoading), argArray);
						}
					}
					return;
				}

				// If control isn't already connected, connect to it now.
				if (afsystem != null && afsystem.ConnectionInfo.IsConnected == false)
					AFOperations.ControlConnect (this, afsystem, true);

				// Only runs when the caller asked for it and the connection succeeded.
				if (this.CheckForUACElevation && 
					(afsystem != null) && 
					(afsystem.ConnectionInfo.IsConnected) &&
					AFHelper.CurrentUserWouldBeAnAdminButIsNotBecauseOfUAC(afsystem))
				{
					string title = Properties.Resources.TITLE_UAC;
					string question = Properties.Resources.Q_UAC_Elevate;

					DialogResult result = MessageBox.Show(this, question, title, 
						MessageBoxButtons.YesNo, MessageBoxIcon.Warning, 
						MessageBoxDefaultButton.Button2);

					if (result == DialogResult.Yes)
					{
						System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
						startInfo.UseShellExecute = true;
						startInfo.WorkingDirectory = Application.StartupPath;
						startInfo.FileName = Application.ExecutablePath;
						// The "runas" shell verb restarts this same executable elevated, and the
						// current process then exits.
						startInfo.Verb = "runas";
						IntPtr ptr = Handle; // Hack to get around compiler warning
						startInfo.ErrorDialog = true;
						startInfo.ErrorDialogParentHandle = Handle;
						System.Diagnostics.Process.Start(startInfo);
						Application.Exit();
					}
				}

				// Get database information
				bool onlySeeConfigurationDatabase = false;
				AFDatabase localDatabase = null;
				// Covers a null or empty collection, and collections where no entry passes
				// UserHasNoDatabases' test.
				if (UserHasNoDatabases(afsystem.Databases, ref onlySeeConfigurationDatabase))
				{
					// Show a message box asking if they want to create a new AF database?
					bool haveWritePermission = AFHelper.HasWritePermission(afsystem.Databases);
					if (thisRequest == latestRequest)
					{
						lock (mLockObject)
						{
							bool handled = false;
							// With write permission and only configuration or directory databases
							// visible, the user is offered creation. With write permission and a
							// null or empty collection, the plain no-databases message is shown.
							// Without permission, a message naming the current user is shown.
							if (haveWritePermission)
							{
								handled = true;
								if (!onlySeeConfigurationDatabase)
								{
									this.message = String.Format(System.Globalization.CultureInfo.CurrentCulture,
										Properties.Resources.ERR_NoAFDatabases, this.afsystemName);
									handled = false;
								}
								else
								{
									localDatabase = this.CreateNewDatabase(afsystem, ref handled);
								}
							}
							if (haveWritePermission == false)
							{
								// UserName used in the message
								string user = SystemInformation.UserName;
								this.message = string.Format(System.Globalization.CultureInfo.CurrentCulture,
									Properties.Resources.ERR_NoAFDatabasesAndNoPrivilege, 
									this.afsystemName, user);
							}
							// When creation produced a database, handled is true and no early
							// result is posted; the normal lookup below reports the connection.
							if (!handled)
							{
								EventArgs args = new EventArgs();
								object[] argArray = new object[2] { this, args };
								this.BeginInvoke(new EventHandler(DoneLoading), argArray);
							}
						}
					}
					// Also taken when a newer request replaced this one, since creation was then
					// skipped.
					if (localDatabase == null) 
						return;
					// Sets the name so the lookup below picks up the database just created or
					// chosen.
					databaseName = localDatabase.Name;
				}
				
				// Get the database named databaseName or the default database
				if (!String.IsNullOrEmpty(this.databaseName))
					localDatabase = afsystem.Databases[databaseName];
				else
					localDatabase = afsystem.Databases.DefaultDatabase;

				if (thisRequest == latestRequest)
				{
					lock (mLockObject)
					{
						this.database = localDatabase;
						// A null result makes DoneLoading show the Select, Retry and Abort buttons
						// instead of closing.
						if (localDatabase == null)
						{
							this.message = String.Format(System.Globalization.CultureInfo.CurrentCulture,
								Properties.Resources.ERR_AFDatabaseNotFound, this.afsystemName, this.databaseName);
						}
						else
						{
							this.message = String.Format(System.Globalization.CultureInfo.CurrentCulture,
								Properties.Resources.MSG_Connected, localDatabase.PISystem.Name, localDatabase.Name);
						}
						EventArgs args = new EventArgs();
						object[] argArray = new object[2] { this, args };
						this.BeginInvoke(new EventHandler(DoneLoading), argArray);
					}
				}
			}
			catch (Exception ex)
			{
				if (thisRequest == latestRequest)
				{
					lock (mLockObject)
					{
						//if AFException thrown from operations like setting AFDataReference to null
						if (ex is TargetInvocationException && ex.InnerException != null)
						{
							ex = ex.InnerException;
						}
						this.message = ex.Message;
						EventArgs args = new EventArgs();
						object[] argArray = new object[2] { this, args };
						this.BeginInvoke(new EventHandler(DoneLoading), argArray);
					}
				}
			}
		}

		private AFDatabase CreateNewDatabase(PISystem afsystem, ref bool handled)
		{
			AFDatabase localDatabase = null;
			// Reset first so every path that yields no database reports unhandled.
			handled = false;
			try
			{
				// Called from the load thread; the call re-enters on the UI thread so the message
				// box has the form as owner. The ref flag comes back through the argument array.
				if (this.InvokeRequired)
				{
					CreateNewDatabaseDelegate d = new CreateNewDatabaseDelegate(CreateNewDatabase);
					object[] args = new object[2] { afsystem, handled };
					localDatabase = (AFDatabase)(this.Invoke(d, args));
					handled = (bool)args[1];
				}
				else
				{
					// A count of exactly one picks the no-databases wording; any other count picks
					// the only-system-databases wording.
					string text = String.Format(System.Globalization.CultureInfo.CurrentCulture, 
						(afsystem.Databases.Count == 1) ? 
							Properties.Resources.ERR_NoAFDatabasesAskToCreate :
							Properties.Resources.ERR_OnlySystemDatabasesAskToCreate,
						this.afsystemName);
					DialogResult dr = MessageBox.Show(this, text, Properties.Resources.CAPTION_CreateDatabase,
						MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

					if (dr == DialogResult.Yes)
						localDatabase = AFOperations.NewDatabase(this, afsystem.Databases, null, true);
					else if (dr == DialogResult.No)
						localDatabase = afsystem.Databases.ConfigurationDatabase;

					if (localDatabase != null)
						handled = true;
				}
			}
			catch (Exception)
			{}
			return localDatabase;
		}

		private bool UserHasNoDatabases(AFDatabases databases, ref bool onlySeeConfigurationDatabase)
		{
			onlySeeConfigurationDatabase = false;
			if (databases == null)
				return true;
			if (databases.Count == 0)
				return true;

			// Assumed true until an entry passes all three tests. An empty test result still
			// returns true with this flag set.
			onlySeeConfigurationDatabase = true;
			foreach (AFDatabase database in databases)
			{
				if (AFValid(database) && 
					!AFHelper.IsConfigurationDatabase(database) && 
					!AFHelper.IsPISystemDirectoryDatabase(database))
				{
					onlySeeConfigurationDatabase = false;
					return false;
				}
			}
			return true;
		}

		private void DoneLoading(Object o, EventArgs e)
		{
			lock (mLockObject)
			{
				this.labelMsg.Text = message;
				// Messages longer than 200 characters get a vertical scrollbar, since the box
				// keeps a fixed height.
				this.labelMsg.ScrollBars = (this.labelMsg.Text.Length > 200) ? ScrollBars.Vertical : ScrollBars.None;
				if (database != null)
				{
					// Setting DialogResult closes the modal dialog with the found database.
					this.DialogResult = DialogResult.OK;
				}
				else  // Found no databases
				{
					btnCancel.Enabled = false;
					btnCancel.Visible = false;
					if (this.AllowSelectDBEnable)
					{
						btnSelect.Enabled = true;
					}
					btnSelect.Visible = true;
					btnRetry.Enabled = true;
					btnRetry.Visible = true;
					btnAbort.Enabled = true;
					btnAbort.Visible = true;
					// Escape now maps to Abort, because Cancel is hidden.
					this.CancelButton = btnAbort;

					if (btnSelect.Enabled)
						btnSelect.Focus();
					else
						btnRetry.Focus();
				}
			}
		}

		private void btnSelect_Click(object sender, System.EventArgs e)
		{
			lock (mLockObject)
			{
				DatabaseSearchDialog searchDialog = null;
				try
				{
					//Invalidate pending threads
					Interlocked.Increment(ref latestRequest);
					this.Visible = false;
					//Create new DatabaseSearchDialog and select database or create new database
					searchDialog = new DatabaseSearchDialog();
					PISystem afsystem = this.afsystems[afsystemName];
					searchDialog.PISystem = afsystem;
					searchDialog.MultiSelect = false;
					searchDialog.ShowInTaskbar = true;
					// Closes with OK only when a database was actually picked; closing the search
					// any other way gives Abort.
					if (searchDialog.ShowDialog(this) == DialogResult.OK && (searchDialog.Database != null)) 
					{
						this.database = searchDialog.Database;
						this.DialogResult = DialogResult.OK;
					}
					else 
					{
						this.DialogResult = DialogResult.Abort;
					}
				}
				catch (Exception ex)
				{
					//if AFException thrown from operations like setting AFDataReference to null
					if (ex is TargetInvocationException && ex.InnerException != null)
					{
						ex = ex.InnerException;
					}
					this.labelMsg.Text = ex.Message;
					this.labelMsg.ScrollBars = (this.labelMsg.Text.Length > 200) ? ScrollBars.Vertical : ScrollBars.None;
				}
				finally
				{
					if (searchDialog != null)
						searchDialog.Dispose();
				}
			}
		}

		private void btnRetry_Click(object sender, System.EventArgs e)
		{
			lock (mLockObject)
			{
				// Returns to the connecting layout, where only Cancel is shown.
				btnSelect.Visible = false;
				btnSelect.Enabled = false;
				btnRetry.Visible = false;
				btnRetry.Enabled = false;
				btnAbort.Visible = false;
				btnAbort.Enabled = false;
				btnCancel.Visible = true;
				btnCancel.Enabled = true;

                if (databaseName != null && databaseName.Length > 0)
                {
                    labelMsg.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                       OSIsoft.AF.UI.Properties.Resources.MSG_Connecting,
                       afsystemName, databaseName);

                    this.labelMsg.ScrollBars = (this.labelMsg.Text.Length > 200) ? ScrollBars.Vertical : ScrollBars.None;
                }
                else
                {
                    this.labelMsg.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                       OSIsoft.AF.UI.Properties.Resources.MSG_ConnectingDefault, afsystemName);
                    this.labelMsg.ScrollBars = (this.labelMsg.Text.Length > 200) ? ScrollBars.Vertical : ScrollBars.None;
                }

                MethodInvoker loadDatabase = new MethodInvoker(this.LoadDatabase);
				// Starts a fresh run on a pool thread; its new counter value makes any earlier
				// run's result stale.
				loadDatabase.BeginInvoke(null, null);
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			//Invalidate pending threads
			Interlocked.Increment(ref latestRequest);
			btnCancel.Enabled = false;
			btnCancel.Visible = false;
			if (this.AllowSelectDBEnable)
			{
				btnSelect.Enabled = true;
			}
			btnSelect.Visible = true;
			btnRetry.Enabled = true;
			btnRetry.Visible = true;
			btnAbort.Enabled = true;
			btnAbort.Visible = true;
			this.CancelButton = btnAbort;
			this.labelMsg.Text = Properties.Resources.MSG_ConnectCancelled;
			this.labelMsg.ScrollBars = (this.labelMsg.Text.Length > 200) ? ScrollBars.Vertical : ScrollBars.None;

			//Hide this dialog
			this.Visible = false;
			//Create new DatabaseSearchDialog and select database or create new database
			using (DatabaseSearchDialog searchdialog = new DatabaseSearchDialog())
			{
				searchdialog.ShowInTaskbar = true;
				searchdialog.PISystem = this.afsystems[this.afsystemName];
                // Either way the dialog's final result is set here to OK or Abort.
                if (searchdialog.ShowDialog(this) == DialogResult.OK && (searchdialog.Database != null))
                {
                    this.database = searchdialog.Database;
                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    this.DialogResult = DialogResult.Abort;
                }
            }
		}

		private void ConnectDatabaseDialog_Load(object sender, System.EventArgs e)
		{
			// A named database gets the specific connecting message; otherwise the
			// default-database wording names only the system.
			if (this.databaseName != null && this.databaseName.Length > 0)
			{
				this.labelMsg.Text = String.Format(System.Globalization.CultureInfo.CurrentCulture, 
					OSIsoft.AF.UI.Properties.Resources.MSG_Connecting, 
					this.afsystemName, this.databaseName);
				this.labelMsg.ScrollBars = (this.labelMsg.Text.Length > 200) ? ScrollBars.Vertical : ScrollBars.None;
			}
			else if (this.afsystemName != null)
			{
				this.labelMsg.Text = String.Format(System.Globalization.CultureInfo.CurrentCulture, 
					OSIsoft.AF.UI.Properties.Resources.MSG_ConnectingDefault, this.afsystemName);
				this.labelMsg.ScrollBars = (this.labelMsg.Text.Length > 200) ? ScrollBars.Vertical : ScrollBars.None;
			}

			MethodInvoker loadDatabase = new MethodInvoker(this.LoadDatabase);
			// The load runs off the UI thread so the form stays responsive and Cancel can be
			// clicked while it connects.
			loadDatabase.BeginInvoke(null, null);
		}

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);
			// Opens the help topic only when no handler in the base class took the request.
			if (!hevent.Handled)
			{
				AFHelp.ShowHelpTopic("AF.chm", "GUID-DB2C2798-2CA4-4FDE-A27B-6E0176F58787.html");
				hevent.Handled = true;
			}
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectDatabaseDialog));
			this.btnAbort = new System.Windows.Forms.Button();
			this.btnSelect = new System.Windows.Forms.Button();
			this.btnRetry = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.labelMsg = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// btnAbort
			// 
			resources.ApplyResources(this.btnAbort, "btnAbort");
			this.btnAbort.DialogResult = System.Windows.Forms.DialogResult.Abort;
			this.btnAbort.Name = "btnAbort";
			// 
			// btnSelect
			// 
			resources.ApplyResources(this.btnSelect, "btnSelect");
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
			// 
			// btnRetry
			// 
			resources.ApplyResources(this.btnRetry, "btnRetry");
			this.btnRetry.Name = "btnRetry";
			this.btnRetry.Click += new System.EventHandler(this.btnRetry_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// labelMsg
			// 
			this.labelMsg.BackColor = System.Drawing.SystemColors.Control;
			this.labelMsg.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.labelMsg.ForeColor = System.Drawing.SystemColors.WindowText;
			resources.ApplyResources(this.labelMsg, "labelMsg");
			this.labelMsg.Name = "labelMsg";
			this.labelMsg.ReadOnly = true;
			// 
			// ConnectDatabaseDialog
			// 
			this.AcceptButton = this.btnSelect;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnRetry);
			this.Controls.Add(this.btnSelect);
			this.Controls.Add(this.btnAbort);
			this.Controls.Add(this.labelMsg);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConnectDatabaseDialog";
			this.SaveWindowState = false;
			this.ShowInTaskbar = true;
			this.Load += new System.EventHandler(this.ConnectDatabaseDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
