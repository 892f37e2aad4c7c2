/*
 * Wraps a PISDK instance to track a set of named servers, poll their module database event pipes
 * and push a query date to all of them. Server names, server IDs and pipes sit in parallel
 * ArrayLists, so each position refers to the same server across the lists. initEvents builds the
 * pipes from the server list, getNextEvent drains them one event per call, and unSubscribeEvents
 * or reinitializeServers releases them. Errors are passed to ModuleDB.reportError rather than
 * thrown. The file also holds a drag-drop data object that registers its custom clipboard formats
 * on first use, and a yes/no delete confirmation dialog.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;

namespace OSIsoft.PISDK.Controls
{
	using PISDK = global::PISDK;
	using PITimeServer = global::PITimeServer;

	#region General OperationalClasses
	/// <summary>
	/// Carries an error text and a priority as public fields; the constructor copies both
	/// unchanged.
	/// </summary>
	public class ErrorEventArgs: EventArgs {
		public string message;
		public int priority;
		public ErrorEventArgs(string message, int prior) {
			this.message = message;
			priority = prior;
		}
	}
	#endregion
	#region ModuleDB versioning classes
	#region Connection Management classes
	
	internal partial class SDKInterface {
		private PISDK.PISDKClass piSDK;
		private bool useServerTime;
		private int pipePollFrequency = 15;
		/// <summary>
		/// Indexed in step with serverIDs and pipes, so removeServer deletes the same position from
		/// each list.
		/// </summary>
		private ArrayList definedServers;
		private ArrayList serverIDs;
		private ArrayList pipes;
		/// <summary>
		/// Holds the last COM error code that getNextEvent reported, so a repeating failure is
		/// reported once rather than on every poll.
		/// </summary>
		private long lastEvtError;
		private bool expandCollectives;
		
		/// <summary>
		/// Passing null makes the wrapper create its own PISDKClass; otherwise it shares the
		/// caller's instance.
		/// </summary>
		public SDKInterface(PISDK.PISDKClass mySDKRef) {
			if (mySDKRef == null)
				piSDK = new PISDK.PISDKClass();
			else
				piSDK = mySDKRef;
			definedServers = new ArrayList();
			serverIDs = new ArrayList();
		}
		#region Properties
		[System.ComponentModel.Description("Gets the reference to exisitng PISDK class instance")]
		public PISDK.PISDKClass SDKRef {
			get {return piSDK;}
		}

		[System.ComponentModel.Description("Gets the reference to exisitng PISDK class instance")]
		[System.ComponentModel.DefaultValue(false)]
		public bool UseServerTime {
			get {return useServerTime;}
			set {useServerTime = value;
			}
		}
		
		/// <summary>
		/// Assigning the current value does nothing; a new value is written to MaxNotifyFrequency
		/// on every pipe that initEvents has already created.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets the Event pipe polling interval (MaxNotifyFrequency)")]
		public int PipePollInterval {
			get {return pipePollFrequency;}
			set {
				if (pipePollFrequency != value) {
					pipePollFrequency = value;
					if (pipes != null) {
						foreach (PISDK.EventPipe pipe in pipes)
							pipe.MaxNotifyFrequency= value;
					}
				}
			}
		}
		
		/// <summary>
		/// Returns "" when there is no SDK instance. With ExpandCollectives on and a collective
		/// default server, it returns the first member whose node type is primary, or "" if no
		/// member is primary.
		/// </summary>
		public string getDefaultServer() {
			string ret = "";
			if (piSDK != null) {
				if (!expandCollectives)
					ret = piSDK.Servers.DefaultServer.Name;
				else {
					PISDK.IPICollective serv = (PISDK.IPICollective)piSDK.Servers.DefaultServer;
					if (serv.IsCollectiveMember) {
						PISDK.CollectiveMemberList list = serv.ListMembers();
						foreach (PISDK.CollectiveMember sMember in list) {
							if (sMember.NodeType == PISDK.pisdkCollectiveNodeType.cntPrimary) {
								ret = sMember.Name;
								break;
							}
						}
					} else
						ret = piSDK.Servers.DefaultServer.Name;
				}
			}
			return ret;
		}
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Description("Gets/Sets if collectives are expanded to members")]
		public bool ExpandCollectives {
			get {return expandCollectives;}
			set {expandCollectives = value;}
		}
		#endregion properties
		#region Methods
		/// <summary>
		/// Releases the pipes before replacing both lists, so no COM pipe stays referenced after
		/// the server list is dropped.
		/// </summary>
		public void reinitializeServers() {
			unSubscribeEvents();
			definedServers = new ArrayList();
			serverIDs = new ArrayList();
		}
		public void removeServer(string serverName) {
			int index = definedServers.IndexOf(serverName);
			if (index >= 0) {
				//remove event pipes
				if ((pipes != null) && (pipes.Count >0)) {
					// Removes the pipe at the same index as the server name, which keeps the three
					// lists aligned.
					pipes[index] = null;
					pipes.RemoveAt(index);
				}
				serverIDs.RemoveAt(index);
				definedServers.RemoveAt(index);
			}
		}
		#region Pipe subscriptions
		/// <summary>
		/// Any existing pipes are released first. If a server throws, the loop stops and pipes
		/// keeps only the entries added so far.
		/// </summary>
		public void initEvents() {
			PISDK.EventPipe pipe = null;
			int ind = -1;
			unSubscribeEvents();
			//for each servername in definedserver
			//		get the piserver
			//	subscribe to pipe
			try {
				pipes = new ArrayList();
				
				for (ind = 0; ind < definedServers.Count;ind++) { 
					pipe = getOpenServer((string)definedServers[ind]).PIModuleDB.EventPipe;
					if (pipe != null) {
						((PISDK.IEventPipe2)pipe).PollInterval = pipePollFrequency;
						pipes.Add(pipe);
					}
				} 
			} catch (Exception sx) {
				ModuleDB.reportError(this, "MDBTree Error: " + sx.Message + " from SDKInterface.InitEvents");
			}
		}
		
		/// <summary>
		/// Releases each COM pipe and sets pipes to null. getNextEvent then returns null until
		/// initEvents runs again.
		/// </summary>
		public void unSubscribeEvents() {
			int i;
			if (pipes != null) {
				for (i =0;i<pipes.Count;i++) {
					// Non-COM entries are only dropped from the list, not released.
					if (Marshal.IsComObject(pipes[i])) Marshal.ReleaseComObject(pipes[i]);
					pipes[i] = null;
				}
				pipes = null;
			}
		}

		/// <summary>
		/// Takes at most one event per call, from the first pipe with a nonempty queue. moreObjects
		/// reports whether any event remains after that take. Returns null when there are no pipes,
		/// when every queue is empty, or after the reopen path.
		/// </summary>
		public object getNextEvent(out bool moreObjects, out PISDK.Server piServer) {
			object evtObject = null;
			piServer =  null;
			int j;
			int st = 0;
			moreObjects = false;
			if ((pipes == null) || (pipes.Count <= 0))
				return null;
			// Although j is set once, st is the counter, so the loop walks every pipe from 0 to
			// Count - 1.
			for (j = (pipes.Count -1);j >= st;st++) {
				try {
					PISDK.EventPipe pipe = (PISDK.EventPipe)pipes[st];
					//only count moreObjects > 1 if there is an event to take
					if (((evtObject != null) && (pipe.Count >0)) || (pipe.Count >1))
						moreObjects = true;
					// Worked example: counts [0,2] skip pipe 0, then pipe 1 has 2 > 1, so
					// moreObjects is true and one event is taken. Counts [1,1] take from pipe 0
					// with moreObjects still false, then pipe 1 has events after a take, so
					// moreObjects becomes true.
					if ((evtObject == null) && (pipe.Count >0)) {
						piServer = getOpenServer((string)definedServers[st]);
						evtObject = pipe.Take();
					}
					// A pipe processed without error clears the stored code, so the same error is
					// reported again if it recurs later.
					lastEvtError = 0;
				} catch (Exception ex) {
					long code = -1;
					if (ex is System.Runtime.InteropServices.COMException)
						code = ((System.Runtime.InteropServices.COMException)ex).ErrorCode;
					if (code != lastEvtError) {
						lastEvtError = code;
						ModuleDB.reportError(this, "MDBTree Error: " + ex.Message + " from SDKInterface.getNextEvent");
						// For this one code, Open is called with the failing server's name, and
						// the call returns null without checking the remaining pipes.
						if (code == -2147219593) {
							string serverName = (string) definedServers[st];
							Open(serverName, true, null);
							return null;
						}
					}
					
				}
			}
			return evtObject;
		}
		#endregion
		/// <summary>
		/// The result is true only when every defined server is processed without an exception; a
		/// failure partway leaves the earlier servers already updated.
		/// </summary>
		public bool setMDBQueryDate(PITimeServer.PITime qDate) {
			bool ret = false;
			PITimeServer.PITimeFormatClass qTime = null;
			// A null date leaves qTime null, and that null is what gets passed on to SetQueryDate.
			if (qDate != null) { 
				qTime = new PITimeServer.PITimeFormatClass();
			
				if (!useServerTime)
					qTime.UTCSeconds = qDate.UTCSeconds;
			}
			try {
				PISDK.Server srv; 
				foreach (string serverName in definedServers) {
					srv = getOpenServer(serverName);
					// In server-time mode, each server's time zone is applied before qDate's
					// formatted text is parsed again, so the same wall-clock text maps to that
					// server's local zone.
					if (useServerTime && srv != null) {
						qTime.TimeZoneInfo = srv.PITimeZoneInfo;			
						qTime.InputString = ((PITimeServer.PITimeFormat)qDate).OutputString;	
					}
					if (srv != null)
						srv.PIModuleDB.SetQueryDate((PITimeServer.PITime)qTime);
				}
				ret = true;
			} catch (Exception ex) {
				ModuleDB.reportError(this, "MDBTree Error: " + ex.Message + " from SDKInterface.setQueryDate");
			}
			return ret;
		}
		#endregion
	}
	#endregion
	#region Database Exchange Objects
	[ComVisible(true)]
	public class DragDropData : DataObject {
		/// <summary>
		/// A zero ID means the format is not yet registered here; each instance registers a format
		/// at most once after getting a nonzero ID.
		/// </summary>
		int pathNameID=0;
		int persistenceID=0;
		
		#region User32 methods
		[DllImport("user32.dll")]
		public static extern int RegisterClipboardFormat(string lpString);
		#endregion

		/// <summary>
		/// Registration happens before the base call, so the custom format name is known to Windows
		/// before data is read, checked or stored.
		/// </summary>
		public override object GetData(string format) {
			// first we wanna make sure we are registered
			registerFormat(format);
			return base.GetData(format);
		}
		
		public override bool GetDataPresent(string format) {
			// first we wanna make sure we are registered
			registerFormat(format);
			return base.GetDataPresent(format);
		}
		
		public override void SetData(string format, object data) {
			// first we wanna make sure we are registered
			registerFormat(format);
			base.SetData(format, data);
		}
		
		/// <summary>
		/// Only the two DragDropFormats names are registered; any other format passes straight
		/// through to DataObject.
		/// </summary>
		private void registerFormat(string format) {
			if (DragDropFormats.PATHNAMES == format) {
				if (this.pathNameID == 0)
					pathNameID = RegisterClipboardFormat(DragDropFormats.PATHNAMES);
			} else if (DragDropFormats.PERSISTENCE == format) {
				if (this.persistenceID == 0)
					persistenceID = RegisterClipboardFormat(DragDropFormats.PERSISTENCE);
			}
		}
	}
	
	[ComVisible(true)]
	public class DragDropFormats {
		/// <summary>
		/// These strings are both the clipboard format names and the keys used with GetData and
		/// SetData.
		/// </summary>
		public static string PATHNAMES = "PATHNAMESCLIPBOARDFORMAT";
		public static string PERSISTENCE = "PERSISTENCECLIPBOARDFORMAT";
		
		public DragDropFormats() {}
	}
	#endregion
	#region Confirmation form
	/// <summary>
	/// Summary description for ConfirmDBModDlg.
	/// </summary>
	internal class ConfirmDBModDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button yesButton;
		private System.Windows.Forms.Button noButton;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.Container components = null;

		public ConfirmDBModDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Set after InitializeComponent, so closing the dialog without a button press counts
			// as Cancel; only Yes returns OK.
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Runs only on an explicit dispose, before the designer components are freed.
				GC.SuppressFinalize(this);
				if(components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ConfirmDBModDlg));
            this.yesButton = new System.Windows.Forms.Button();
            this.noButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // yesButton
            // 
            this.yesButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.yesButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.yesButton.Location = new System.Drawing.Point(112, 88);
            this.yesButton.Name = "yesButton";
            this.yesButton.Size = new System.Drawing.Size(80, 24);
            this.yesButton.TabIndex = 0;
            this.yesButton.Text = "Yes";
            // 
            // noButton
            // 
            this.noButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.noButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.noButton.Location = new System.Drawing.Point(200, 88);
            this.noButton.Name = "noButton";
            this.noButton.Size = new System.Drawing.Size(80, 24);
            this.noButton.TabIndex = 1;
            this.noButton.Text = "No";
            // 
            // label1
            // 
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(264, 64);
            this.label1.TabIndex = 2;
            this.label1.Text = "Are you sure you want to delete the selected objects?";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ConfirmDBModDlg
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.noButton;
            this.ClientSize = new System.Drawing.Size(292, 120);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.noButton);
            this.Controls.Add(this.yesButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ConfirmDBModDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Confirm ModuleDB Modification";
            this.ResumeLayout(false);

		}
		#endregion
		}
	#endregion
	#endregion
}
