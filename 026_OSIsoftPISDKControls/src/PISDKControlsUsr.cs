namespace OSIsoft.PISDK.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using PISDK;
    using PISDKCommon;
    using PISDKDlg;
    using AxPISDKCtl;
    using System.Globalization;
    using System.Threading;
    using System.IO;


    /// <summary>
    /// ErrEventArgs is the event argument object containing information about every error that occurs to PISDK calls.
    /// </summary>
    [ComVisible(false)]
    public class ErrEventArgs : EventArgs
    {
        /// <summary>
        /// The time the error was detected.
        /// </summary>
        public DateTime time;
        /// <summary>
        /// the name of the class where the error occurred.
        /// </summary>
        public string sender;
        /// <summary>
        /// The error message.
        /// </summary>
        public string message;
        /// <summary>
        /// The origin of the error.
        /// </summary>
        public string origin;
        /// <summary>
        /// The specific error code.
        /// </summary>
        public int errCode;

        /// <summary>
        /// This method creates a default instance of the ErrorEventArgs class.
        /// </summary>
        public ErrEventArgs()
        {
        }

        /// <summary>
        /// This method creates an instance of ErrorEventArgs based on information from the Exception object.
        /// </summary>
        /// <param name="ex">The Exception object containing the information about the error that occurred.</param>
        public ErrEventArgs(Exception ex)
        {
            // ex must not be null, because its Source and Message are read directly.
            time = DateTime.Now;
            origin = ex.Source;
            message = ex.Message;
            // errCode stays 0 for exceptions that are not COMException; for a COMException it
            // holds the HRESULT. This constructor never sets sender.
            if (ex is System.Runtime.InteropServices.COMException)
            {
                COMException comEx = (COMException)ex;
                errCode = comEx.ErrorCode;
            }
        }

        /// <summary>
        /// Use this method to create an instance of ErrorEventArgs.
        /// </summary>
        /// <param name="sndr">The class where the error was detected.</param>
        /// <param name="msg">The description or discription of the error.</param>
        /// <param name="orgn">The method of the class where the error occurred.</param>
        /// <param name="errc">The specific error code indicating the error.</param>
        public ErrEventArgs(string sndr, string msg, string orgn, int errc)
        {
            time = DateTime.Now;
            sender = sndr;
            origin = orgn;
            message = msg;
            errCode = errc;
        }
    }

    /// <summary>
    /// This enumeration represents all of the possiable options for PISearch
    /// </summary>
    public enum SearchOptions
    {
        /// <summary>
        /// The values are distinct bits so they can be combined with |; for example, SingleSelect |
        /// DisableSearchContext gives 0x6.
        /// </summary>
        DisableServerPickList = 0x1, //Used to turn off the server pick list at the top of the search dialog.
        SingleSelect = 0x2, //Prevents the user from being able to select more than one item.
        DisableSearchContext = 0x4 //Used to remove the search context from the search.
    }


    /// <summary>
    /// A general class of utility functions. 
    /// </summary>
    [ComVisible(false)]
    public class Utility
    {
        //This array contains all of the objects type that can be returned from the Get method on a PIAttributes collection,		
        public static string[] TypeNameArray = new string[]{
															   "String",
															   "Double",
															   "Single",
															   "Long",
															   "Short",
															   "Byte",
															   "Boolean",
															   "Array",
															   "File",
															   "PITime",
															   "DigitalState",
															   "PIAlias",
															   "PIBatch",
															   "PICampaign",
															   "PIHeading",
															   "PIHeadingSet",
															   "PIModule",
															   "PIPoint",
															   "PIProperty",
															   "PIUnitBatch",
															   "PIValue",
															   "Server"
														   };

        /// <summary>
        /// A utility method that detrmines the version of PI API that is being used on a given server.
        /// </summary>
        /// <param name="piServer">The Server object that identifies the server that the user wants the version number for.</param>
        /// <param name="pMajorVer">The major version number.</param>
        /// <param name="pMinorVer">The minor version number.</param>
        /// <param name="pBuildNbr">The build number.</param>
        /// <param name="pReleaseNbr">The release number.</param>
        /// <returns>A boolean value indicating if the version number was successfully determined.</returns>
        public static bool getServerVersion(global::PISDK.Server piServer, ref int pMajorVer, ref int pMinorVer, ref int pBuildNbr, ref int pReleaseNbr)
        {
            string versionStr;
            int strSize = 0;
            int endLocn = 0;
            int strIndex = 0;
            int currStart = 0;
            int startLocn = 0;
            char[] VerChars;
            string subStr;

            // A disconnected server goes through the login dialog first. Any exception from that
            // call reaches the caller, since it sits outside every try block.
            if (piServer.Connected == false)
            {
                Connections connections = new Connections();
                connections.Login(piServer);
            }

            versionStr = piServer.ServerVersion.Version;

            strSize = versionStr.Length;
            VerChars = versionStr.ToCharArray();
            // The major number starts at the first digit, so a text prefix like "PI " is ignored.
            while ((VerChars[startLocn] > '9') || (VerChars[startLocn] < '0')) // LOOK FOR FIRST NUMBER, we are looking for a major version number
            {
                startLocn++;
                strIndex++;
                if (strIndex >= strSize)
                {
                    // No number found in the version string.
                    return false;
                }
            }

            currStart = startLocn;
            while (VerChars[startLocn] != '.')	//  STOP WHEN YOU HIT FIRST PERIOD
            {
                startLocn++;
                strIndex++;
                if (strIndex >= strSize)
                {
                    return false;
                }
            }

            endLocn = startLocn - currStart;   //  The version string from the server characters        
            subStr = versionStr.Substring(currStart, endLocn);

            try
            {
                pMajorVer = System.Int32.Parse(subStr);
            }
            catch (Exception)
            {
                return false;
            }


            // Steps past the period just consumed; the next part begins one character later.
            currStart = startLocn = startLocn + 1;  //  Move up one character and begin searching again..     
            strIndex++;
            while (VerChars[startLocn] != '.')	// STOP WHEN YOU HIT SECOND PERIOD
            {
                startLocn++;
                strIndex++;
                if (strIndex >= strSize)
                {
                    // Some server versions may not have the third or fourth part;
                    // only the parts found so far are filled in.
                    return false;
                }
            }

            endLocn = startLocn - currStart;

            subStr = versionStr.Substring(currStart, endLocn);

            try
            {
                pMinorVer = System.Int32.Parse(subStr);
            }
            catch (Exception)
            {
                return false;
            }


            currStart = startLocn = startLocn + 1;  //  Move up one character and begin searching again..     
            strIndex++;
            while (VerChars[startLocn] != '.')	//  STOP WHEN YOU HIT THIRD PERIOD
            {
                startLocn++;
                strIndex++;
                if (strIndex >= strSize)
                {
                    // Some server versions may not have the fourth part.
                    return false;
                }
            }
            endLocn = startLocn - currStart;

            subStr = versionStr.Substring(currStart, endLocn);

            try
            {
                pBuildNbr = System.Int32.Parse(subStr);
            }
            catch (Exception)
            {
                return false;
            }

            startLocn++;
            strIndex++;

            // Substring(strSize) would yield an empty string, so a version ending at the third
            // period returns false here instead of parsing it.
            if (strIndex >= strSize)
            {
                // Some server versions may not have the fourth part.
                return false;
            }
            // The release is everything after the third period, so trailing text such as "80 SP1"
            // makes Int32.Parse fail. The method then returns false, with major, minor and build
            // already written to the ref arguments.
            subStr = versionStr.Substring(startLocn);

            try
            {
                pReleaseNbr = System.Int32.Parse(subStr);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 返回PISDK的帮助文件名
        /// </summary>
        /// <returns></returns>
        public static string getHelpFile()
        {
            // This fallback is used when PIPC.ini is missing, unreadable or has no PIHOME line:
            // "<SystemDrive>\program files\PIPC\Help\en", with "c:" when SystemDrive is unset or
            // empty.
            string helpLoc = System.Environment.GetEnvironmentVariable("SystemDrive"); ;
            if (helpLoc == null || helpLoc.Length == 0)
            {
                helpLoc = "c:";
            }
            helpLoc = helpLoc + "\\program files\\PIPC\\Help\\en";

            try
            {
                //Read the PI home directory from PIPC.ini.
                string iniFile = System.Environment.GetEnvironmentVariable("windir").ToString() + "\\PIPC.ini";
                // A missing windir variable or ini file throws here and lands in the empty outer
                // catch, which keeps the fallback path.
                StreamReader reader = new StreamReader(iniFile);
                string line;

                while ((line = reader.ReadLine()) != null)
                {
                    // The match is case-sensitive and must start the line. Only the first PIHOME
                    // line is used because of the break below.
                    if (line.StartsWith("PIHOME="))
                    {
                        // Everything after the first '=' is taken as the home directory, so
                        // "PIHOME=D:\PIPC" makes the help folder "D:\PIPC\Help".
                        helpLoc = line.Remove(0, line.IndexOf("=") + 1) + "\\Help";
                        try
                        {
                            CultureInfo ci = Thread.CurrentThread.CurrentUICulture;
                            string platform = ci.TwoLetterISOLanguageName;
                            if (!String.IsNullOrEmpty(platform))
                            {
                                // The UI language folder is appended only if it exists. A "de" UI
                                // culture gives "D:\PIPC\Help\de"; otherwise the path stays at
                                // "...\Help", without the "en" used by the fallback.
                                String tmpLoc2 = helpLoc + "\\" + platform;
                                if (Directory.Exists(tmpLoc2))
                                {
                                    helpLoc = tmpLoc2;
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            // Errors from the culture lookup are shown to the user. helpLoc keeps
                            // the value set from the PIHOME line.
                            MessageBox.Show(exception.Message);
                        }
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }

            return helpLoc + "\\PISDKControlsUsr.chm";
        }
        /// <summary>
        /// 判断是否为集合成员服务器名称
        /// </summary>
        /// <param name="servName"></param>
        /// <returns></returns>
        public static bool isMemberServer(string servName)
        {
            bool retVal = false;
            int size = 0;
            int ii = 0;
            // Returns true only for names shaped like "collective\member". The last backslash must
            // be past index 0, must not be the final character, and must not follow another
            // backslash. "coll\mem" gives true, while "mem", "\mem", "coll\" and "a\\b" give
            // false. A null name throws NullReferenceException here.
            int index = servName.LastIndexOf('\\');
            size = index;
            if (ii < index)
            {
                if (size < servName.Length - 1 && servName[size - 1] != '\\')
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// The server of a name as the controls hold it: a server name, a path "\\server\tag" (its
        /// server part) or "collective\member" (the collective). A disconnected server is logged in.
        /// Null when the server is not known or does not connect.
        /// </summary>
        public static global::PISDK.Server openServerByName(global::PISDK.PISDKClass piSDK, string servername)
        {
            try
            {
                string name = servername;
                if (name.StartsWith("\\\\"))
                {
                    name = name.Substring(2);
                    if (name.IndexOf('\\') >= 0)
                        name = name.Substring(0, name.IndexOf('\\'));
                }
                if (isMemberServer(name))
                    name = name.Substring(0, name.LastIndexOf('\\'));
                global::PISDK.Server srv = piSDK.Servers[name];
                if (!srv.Connected)
                    srv = new Connections().Login(srv);
                return srv;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 返回指定PISERVER名称
        /// </summary>
        /// <param name="serv"></param>
        /// <returns></returns>
        public static string getNameForServer(global::PISDK.Server serv)
        {
            string retVal = serv.Name;
            try
            {
                // A server object that does not expose IPICollective makes this cast throw. The
                // empty catch then leaves the plain name as the result.
                global::PISDK.IPICollective comm = (global::PISDK.IPICollective)serv;
                // Only members opened with the pisdkCWithNameMember connection type get the
                // "CollectiveName\ServerName" form, which isMemberServer recognises.
                if (comm.IsCollectiveMember && comm.CollectiveConnectionType == global::PISDK.pisdkCollectiveConnectionType.cctMember) // pisdkCWithNameMember in this interop's names
                {
                    retVal = comm.CollectiveName + "\\" + serv.Name;
                }
            }
            catch (Exception)
            {
            }
            return retVal;
        }
    }

    /// <summary>
    /// The extension merely keeps track of the format ints.
    /// </summary>
    [ComVisible(false)]
    public class DAndDData : DataObject
    {
        private int pathNameID = 0;
        private int persistenceID = 0;

        /// <summary>
        /// This DLL is used to register some of the clipboard formats from C#.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "RegisterClipboardFormat")]
        public static extern int RegisterClipboardFormat(string lpString);

        /// <summary>
        /// Used by the object to register the proper integer values of some of the data constants.
        /// </summary>
        override public object GetData(String format)
        {
            // Each of get, test and set registers first, so whichever runs first on this instance
            // triggers the registration.
            registerFormat(format);
            return base.GetData(format);
        }

        /// <summary>
        /// Used by the object to register the proper integer values of some of the data constants.
        /// </summary>
        override public Boolean GetDataPresent(String format)
        {
            registerFormat(format);
            return base.GetDataPresent(format);
        }

        /// <summary>
        /// Used by the object to register the proper integer values of some of the data constants.
        /// </summary>
        override public void SetData(string format, object data)
        {
            registerFormat(format);
            base.SetData(format, data);
        }

        /// <summary>
        /// Used by the object to register the proper integer values of some of the data constants.
        /// </summary>
        private void registerFormat(String format)
        {
            // Formats are registered on first use, and a stored ID of 0 means not yet registered.
            // Because RegisterClipboardFormat returns 0 on failure, a failed registration is tried
            // again on the next call. The string comparison is ordinal and case-sensitive, and any
            // other format name passes through untouched.
            if (DAndDFormats.PATHNAMES == format)
            {
                if (pathNameID == 0)
                {
                    pathNameID = RegisterClipboardFormat(DAndDFormats.PATHNAMES);
                }
            }
            else if (DAndDFormats.PERSISTENCE == format)
            {
                if (persistenceID == 0)
                {
                    persistenceID = RegisterClipboardFormat(DAndDFormats.PERSISTENCE);
                }
            }
        }
    }

    /// <summary>
    /// Drag source and drop target must use the same names, because RegisterClipboardFormat returns
    /// the same ID for the same string in every process. These fields are static and writable;
    /// changing them after registration leaves the IDs cached in DAndDData tied to the old names.
    /// </summary>
    [ComVisible(false)]
    public class DAndDFormats
    {
        // These 2 formats are for typical drag and drop operations
        public static string PATHNAMES = "PATHNAMESCLIPBOARDFORMAT";
        public static string PERSISTENCE = "PERSISTENCECLIPBOARDFORMAT";
    }

    #region 委托定义
    /// <summary>
    /// The ErrEventHandler delegate is used when building error handlers for your applications.
    /// <see cref="ErrEventArgs"/>
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void ErrEventHandler(object sender, ErrEventArgs e);

    /// <summary>
    /// The PickListClickEventHandler delegate is used when building PISrvPickListClick event handlers for your applications.
    /// </summary>
    /// <param name="sender">The object responsible for triggering the event.</param>
    /// <param name="e">The event data of the click.</param>
    public delegate void PickListClickEventHandler(object sender, System.EventArgs e);
    /// <summary>
    /// The PickListKeyDownEventHandler delegate is used when building PISrvPickListKeyDown event handlers for your applications. 
    /// </summary>
    /// <param name="sender">The object responsible for triggering the event.</param>
    /// <param name="e">The KeyDown event data of the ActiveX control.</param>
    public delegate void PickListKeyDownEventHandler(object sender, __PISrvPickList_KeyDownEvent e);

    /// <summary>
    /// The PickListKeyUpEventHandler delegate is used when building PISrvPickListKeyUp event handlers for your applications. 
    /// </summary>
    /// <param name="sender">The object responsible for triggering the event.</param>
    /// <param name="e">The KeyUp event data of the ActiveX control.</param>
    public delegate void PickListKeyUpEventHandler(object sender, __PISrvPickList_KeyUpEvent e);
    #endregion

    /// <summary>
    /// ServPickList - This class encapsulates a PISrvPickList ActiveX Control object also known as PISDKCtl.
    /// </summary>
    public class ServPickList : System.Windows.Forms.UserControl
    {
        #region Member Variables
        public event PickListClickEventHandler picklistClick;
        public event PickListKeyDownEventHandler picklistKDown;
        public event PickListKeyUpEventHandler picklistKUp;

        private AxPISDKCtl.AxPISrvPickList srvPickList;
        private System.ComponentModel.Container components = null;
        #endregion

        #region Constructor & Destructor
        public ServPickList()
        {
            // This call is required by the Windows.Forms Form Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in InitializeComponent, so it stays null. The ActiveX
            // host is released through base.Dispose as a child control.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region UserControl Generated Code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ServPickList));
            this.srvPickList = new AxPISDKCtl.AxPISrvPickList();
            ((System.ComponentModel.ISupportInitialize)(this.srvPickList)).BeginInit();
            this.SuspendLayout();
            // 
            // srvPickList
            // 
            this.srvPickList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.srvPickList.Enabled = true;
            this.srvPickList.Location = new System.Drawing.Point(0, 0);
            this.srvPickList.Name = "srvPickList";
            this.srvPickList.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("srvPickList.OcxState")));
            this.srvPickList.Size = new System.Drawing.Size(160, 26);
            this.srvPickList.TabIndex = 0;
            this.srvPickList.ClickEvent += new System.EventHandler(this.srvPickList_ClickEvent);
            this.srvPickList.KeyDownEvent += new AxPISDKCtl.__PISrvPickList_KeyDownEventHandler(this.srvPickList_KeyDownEvent);
            this.srvPickList.KeyUpEvent += new AxPISDKCtl.__PISrvPickList_KeyUpEventHandler(this.srvPickList_KeyUpEvent);
            // 
            // ServPickList
            // 
            this.Controls.Add(this.srvPickList);
            this.Name = "ServPickList";
            this.Size = new System.Drawing.Size(160, 23);
            this.Resize += new System.EventHandler(this.ServPickList_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.srvPickList)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Methods
        /// <summary>
        /// This property is used to set the server that should be selected in the list.
        /// </summary>
        public global::PISDK.Server SelectedServer
        {
            get { return srvPickList.SelectedServer; }
            set { srvPickList.SelectedServer = value; }
        }

        /// <summary>
        /// This property is used by the user to determine which server is selected in the pick list.
        /// </summary>
        public string SelectedServerName
        {
            get { return srvPickList.SelectedServerName; }
            set { srvPickList.SelectedServerName = value; }
        }

        /// <summary>
        /// This property is used to determine if the server should isconnect when it is selected or if it should be left disconnected.
        /// </summary>
        public bool ConnectOnSelect
        {
            get { return srvPickList.ConnectOnSelect; }
            set { srvPickList.ConnectOnSelect = value; }
        }

        /// <summary>
        /// This property is used to determine if the pick list should list the collective names as well as the collective members.
        /// </summary>
        public bool ShowCollectiveMembers
        {
            get { return srvPickList.ShowCollectiveMembers; }
            set { srvPickList.ShowCollectiveMembers = value; }
        }

        /// <summary>
        /// This read-only property is a helper function that can be used when building error messages.
        /// </summary>
        public string BuildDate
        {
            get { return srvPickList.BuildDate; }
        }

        /// <summary>
        /// This read-only property is a helper function that can be used when building error messages.
        /// </summary>
        public string version
        {
            get { return srvPickList.version; }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// srvPickList_ClickEvent - This control implements its own click event handler and promotes the ActiveX control event to a .NET event.
        /// </summary>
        private void srvPickList_ClickEvent(object sender, System.EventArgs e)
        {
            // Handlers receive this wrapper as sender rather than the inner ActiveX host. Nothing
            // is raised when there are no subscribers.
            if (picklistClick != null)
            {
                picklistClick(this, e);
            }
        }

        /// <summary>
        /// ServPickList_Resize - .NET controls resize where ActiveX controls do NOT resize.
        /// </summary>
        private void ServPickList_Resize(object sender, System.EventArgs e)
        {
            // The hosted ActiveX control does not follow the UserControl's size on its own, so the
            // size is copied across on every resize. The comparison skips assignments that would
            // change nothing.
            System.Drawing.Size newsize = new System.Drawing.Size(this.Width, this.Height);

            if (srvPickList.Size != newsize)
            {
                srvPickList.Size = newsize;
            }
        }

        /// <summary>
        /// srvPickList_KeyDownEvent - This control implements its own KeyDown event handler and promotes the ActiveX control event to a .NET event.
        /// </summary>
        private void srvPickList_KeyDownEvent(object sender, AxPISDKCtl.__PISrvPickList_KeyDownEvent e)
        {
            if (picklistKDown != null)
            {
                picklistKDown(this, e);
            }
        }

        /// <summary>
        /// srvPickList_KeyUpEvent - This control implements its own KeyUp event handler and promotes the ActiveX control event to a .NET event.
        /// </summary>
        private void srvPickList_KeyUpEvent(object sender, AxPISDKCtl.__PISrvPickList_KeyUpEvent e)
        {
            if (picklistKUp != null)
            {
                picklistKUp(this, e);
            }
        }
        #endregion
    }

    /// <summary>
    /// Connections - This class encapsulates the Connections ActiveX control object also known as PISDKDlg.
    /// </summary>
    public class Connections
    {
        private global::PISDKDlg.Connections connections;

        public Connections()
        {
            connections = new global::PISDKDlg.ConnectionsClass();
        }

        /// <summary>
        /// The shorter overloads pass null for omitted strings and false for Override and
        /// ForceShow.
        /// </summary>
        public global::PISDK.Server Login()
        {
            return Login(null, null, null, false, false);
        }

        public global::PISDK.Server Login(global::PISDK.Server PIServer)
        {
            return Login(PIServer, null, null, false, false);
        }

        public global::PISDK.Server Login(global::PISDK.Server PIServer, string PIUser)
        {
            return Login(PIServer, PIUser, null, false, false);
        }

        public global::PISDK.Server Login(global::PISDK.Server PIServer, string PIUser, string Password)
        {
            return Login(PIServer, PIUser, Password, false, false);
        }
        public global::PISDK.Server Login(global::PISDK.Server PIServer, string PIUser, string Password, bool Override, bool ForceShow)
        {
            // The COM method takes its arguments by ref. Anything the dialog writes back into
            // PIServer, PIUser or Password stays in these parameters, and only the returned Server
            // reaches the caller.
            return connections.Login(ref PIServer, ref PIUser, ref Password, Override, ForceShow);
        }

        public global::PISDK.Server Login2()
        {
            return Login2(null, null, null, null, false, false);
        }
        public global::PISDK.Server Login2(global::PISDK.Server PIServer)
        {
            return Login2(PIServer, null, null, null, false, false);
        }

        public global::PISDK.Server Login2(global::PISDK.Server PIServer, string PIUser)
        {
            return Login2(PIServer, PIUser, null, null, false, false);
        }

        public global::PISDK.Server Login2(global::PISDK.Server PIServer, string PIUser, string Password)
        {
            return Login2(PIServer, PIUser, Password, null, false, false);
        }
        public global::PISDK.Server Login2(global::PISDK.Server PIServer, string PIUser, string Password, string MemberType)
        {
            return Login2(PIServer, PIUser, Password, MemberType, false, false);
        }
        public global::PISDK.Server Login2(global::PISDK.Server PIServer, string PIUser, string Password, string MemberType, bool Override, bool ForceShow)
        {
            return connections.Login2(ref PIServer, ref PIUser, ref Password, ref MemberType, Override, ForceShow);
        }

        public global::PISDK.Server MemberLogin(global::PISDK.Server srv, string memberName)
        {
            return MemberLogin(srv, memberName, null, null, false, false);
        }

        public global::PISDK.Server MemberLogin(global::PISDK.Server srv, string memberName, string userName)
        {
            return MemberLogin(srv, memberName, userName, null, false, false);

        }
        public global::PISDK.Server MemberLogin(global::PISDK.Server srv, string memberName, string userName, string pwd)
        {
            return MemberLogin(srv, memberName, userName, pwd, false, false);
        }
        public global::PISDK.Server MemberLogin(global::PISDK.Server srv, string memberName, string userName, string pwd, bool ovrride)
        {
            return MemberLogin(srv, memberName, userName, pwd, ovrride, false);
        }
        public global::PISDK.Server MemberLogin(global::PISDK.Server srv, string memberName, string userName, string pwd, bool ovrride, bool forceShow)
        {
            // The COM signature expects the member as an object by ref, so the name is boxed into
            // a local first.
            object pServ = (object)memberName;
            return connections.MemberLogin(ref srv, ref pServ, ref userName, ref pwd, ovrride, forceShow);
        }

        public void ShowConnectionDialog()
        {
            // Defaults to read-only with Modal set to 1.
            ShowConnectionDialog(true, 1);
        }

        public void ShowConnectionDialog(bool ReadOnly)
        {
            ShowConnectionDialog(ReadOnly, 1);
        }

        public void ShowConnectionDialog(bool ReadOnly, short Modal)
        {
            connections.ShowConnectionDialog(ReadOnly, Modal);
        }

        public bool SwitchMember(global::PISDK.Server collective)
        {
            return SwitchMember(collective, null, null);
        }

        public bool SwitchMember(global::PISDK.Server collective, string connectionPreference)
        {
            return SwitchMember(collective, connectionPreference, null);
        }

        public bool SwitchMember(global::PISDK.Server collective, string connectionPreference, string memberName)
        {
            return connections.SwitchMember(ref collective, ref connectionPreference, ref memberName);
        }

        public void AllowCollectiveMemberOpen(bool AllowOpen)
        {
            connections.AllowCollectiveMemberOpen(AllowOpen);
        }

        public global::PISDK.Server OpenPrimary(global::PISDK.Server collective, string Username, string Password)
        {
            return connections.OpenPrimary(ref collective, ref Username, ref Password);
        }
    }

    public sealed class TagSearch
    {
        #region Members
        private PISDKDlg.TagSearch tagSearch;
        private PISDKDlg.AliasSearch aliasSearch;
        private bool showMembers = false;
        #endregion

        #region Constructors
        /// <summary>
        /// This default constructor creates a default instance of the TagSearch class.
        /// </summary>
        public TagSearch()
        {
            // Both dialog objects are created together, one pair per TagSearch instance.
            // showAliasSearch depends on aliasSearch being set here.
            if (tagSearch == null)  // check the instance HANDLE
            {
                tagSearch = new PISDKDlg.TagSearchClass();
                aliasSearch = new PISDKDlg.AliasSearchClass();
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// This method displays the Tag Search Dialog.
        /// </summary>
        /// <param name="selectedServers">An array of servers that determines the list of available servers shown in the dialog.</param>
        /// <param name="options">Values that control aspects of the display. <see cref="SearchOptions"/></param>
        /// <returns>A PointList containing point objects selected from the Search Dialog.</returns>
        public global::PISDK.PointList showTagSearch(string[] selectedServers, SearchOptions options)
        {
            global::PISDK.PISDK piSDK = new global::PISDK.PISDKClass();
            NamedValues servers = new NamedValues();
            object dummyObject = null;
            // Starts with no dialog options; flags are ORed in below.
            TagSearchOptions thisOption = (TagSearchOptions)0;

            if ((options & SearchOptions.SingleSelect) != 0)
                thisOption |= TagSearchOptions.TSO_SINGLE;

            if ((options & SearchOptions.DisableSearchContext) != 0)
                thisOption |= TagSearchOptions.TSO_NOCOMBO;

            // DisableServerPickList and DisableSearchContext both map to TSO_NOCOMBO, so setting
            // either or both gives the same dialog option.
            if ((options & SearchOptions.DisableServerPickList) != 0)
                thisOption |= TagSearchOptions.TSO_NOCOMBO;

            // Each host becomes a NamedValues entry with a null value. selectedServers must not be
            // null, and an empty array passes an empty list to the dialog.
            foreach (String host in selectedServers)
            {
                // Reset on every pass because Add takes the value by ref and may write back into
                // it.
                dummyObject = null;
                servers.Add(host, ref dummyObject);
            }
            return tagSearch.Show(servers, thisOption);
        }

        /// <summary>
        /// This method displays the Alias Search Dialog.
        /// </summary>
        /// <param name="searchContex">Search context object.</param>
        /// <param name="options">Values that control aspects of the display. <see cref="SearchOptions"/></param>
        /// <returns>A PIAliasList2 object containing the selected aliases.</returns>
        public global::PISDK.PIAliasList2 showAliasSearch(object searchContex, SearchOptions options)
        {
            // Uses the same option mapping as showTagSearch. searchContex is passed straight to
            // the alias dialog.
            PISDKDlg.TagSearchOptions thisOption = (PISDKDlg.TagSearchOptions)0;

            if ((options & SearchOptions.SingleSelect) != 0)
                thisOption |= PISDKDlg.TagSearchOptions.TSO_SINGLE;

            if ((options & SearchOptions.DisableSearchContext) != 0)
                thisOption |= PISDKDlg.TagSearchOptions.TSO_NOCOMBO;

            if ((options & SearchOptions.DisableServerPickList) != 0)
                thisOption |= PISDKDlg.TagSearchOptions.TSO_NOCOMBO;

            return aliasSearch.Show(searchContex, thisOption);
        }
        #endregion

        #region Properties
        /// <summary>
        /// A read-only boolean value indicating if collective memmbers have been expanded in the dialog.
        /// </summary>
        public bool expandCollectives
        {
            get { return showMembers; }
        }

        /// <summary>
        /// This object contains all of the named values for the tag fields.
        /// </summary>
        public PISDKCommon.NamedValues ExtraAttributes
        {
            get { return tagSearch.ExtraAttributes; }
        }

        public PISDKCommon.NamedValues SearchParameters
        {
            get { return tagSearch.SearchParameters; }
        }
        #endregion
    }
}
