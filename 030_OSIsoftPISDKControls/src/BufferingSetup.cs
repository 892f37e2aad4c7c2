using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Windows.Forms;
using PISDK;
using PISDKCommon;
using OSIsoft.PISDKControls.Properties;
// The service is asked for through the service control manager's stand-in (stubs/Services).
using ServiceController = Services.ServiceController;

namespace OSIsoft.PISDKControls
{
#pragma warning disable CA1805 // Do not initialize unnecessarily

    internal partial class BufferingSetup : UserControl
    {
        /// <summary>
        /// Flag used to check whether PIBufss service is running
        /// </summary>
        bool _isBufSSRunning = false;

        bool isBufSSInstalled = true;

        /// <summary>
        /// Milliseconds to pause after a successful restart before the configuration is read again,
        /// here 3 s.
        /// </summary>
        int _restartDelayTime = 3000;

        /// <summary>
        /// Flag used to check whether PISDK buffering is set or not
        /// </summary>
        bool _noSDKBuffering = false;



        /// <summary>
        /// Flag used to check whether PIBufss is buffering or not
        /// </summary>
        bool _isBufSSBuffering = false;

        /// <summary>
        /// gets whether PIBufss can buffer to multiple servers or not.
        /// </summary>
        bool _canBufferToMultipleServers = false;

        static string m_strNOPISDKBUF = "NOPISDKBUFFERING";


        static string m_strBUFSSRPCBUFFERING = "BUFFERING";

        /// <summary>
        /// readonly string containing the Service name.
        /// </summary>
        private const string _pibufssServiceName = "pibufss";

        static string m_strBufssConfigNotAllowed = "CONFIGURATIONNOTALLOWED";

        static string m_strBUFFEREDSERVCONFIG = "BUFFEREDSERVER";



        /// <summary>
        /// 30 seconds (30 × TicksPerSecond ticks), used both as the overall wait and as each
        /// WaitForStatus slice.
        /// </summary>
        TimeSpan _ServiceDelayInterval = new TimeSpan(TimeSpan.TicksPerSecond * 30);


        static string m_strBUFFEREDSERVNOW = "CURRENTBUFFEREDSERVER";
        static string m_strBUFSSERRORS = "BUFFERCONFIGERRORS";
        static string m_strCanBufferToMultipleServers = "CANBUFFERTOMULTIPLESERVERS";

        

        PISDKBufferingConfig _PISDKBufCnfg;

        /// <summary>
        /// Created at load; every handler that uses this list assumes load has run.
        /// </summary>
        List<string> _confErrorsList;

        bool _isinitializing = true;

        PISDK.PISDK _PISDK;

        string _BuffServer;

        string _currentBuffServer;

        bool _isConfigAllowed;

        ServiceController _scPibufssService;

        string[] _startupAgrs;



        /// <summary>
        /// defines the results of test on buffering settings
        /// </summary>
        private enum PIbufssErrTypes
        {
            /// <summary>do not change the ordinal value. It is used in bitmap and OR operations.</summary>
            NoErrors = 0,

            /// <summary>do not change the ordinal value. It is used in bitmap and OR operations.</summary>
            OtherError = 0x1,

            /// <summary>do not change the ordinal value. It is used in bitmap and OR operations.</summary>
            HasRegError = 0x2,

            /// <summary>do not change the ordinal value. It is used in bitmap and OR operations.</summary>
            HasAuthError = 0x4,
            
            /// <summary>do not change the ordinal value. It is used in bitmap and OR operations.</summary>
            HasSrvUnsupported = 0x8,

            /// <summary>do not change the ordinal value. It is used in bitmap and OR operations.</summary>
            BufssDisabledByBufserv = 0x00000010,

            /// <summary>do not change the ordinal value. It is used in bitmap and OR operations.</summary>
            BufssMisConfigured = 0x20,

            /// <summary>do not change the ordinal value. It is used in bitmap and OR operations.</summary>
            UnknownPIstat = 0x40,

            /// <summary>do not change the ordinal value. It is used in bitmap and OR operations.</summary>
            PISDKerror = 0x80
        }


        /// <summary>
        /// Construct a buffering GUI control 
        /// </summary>
        public BufferingSetup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Buffer GUI form load
        /// </summary>
        /// <param name="sender">The source object</param>
        /// <param name="e">The event arguments</param> 
        private void GUICtrl_Load(object sender, EventArgs e)
        {
            toolStripStatusLabel1.Text = "";
            bufErrorProvider.Clear();
            _confErrorsList = new List<string>();
            using (new TraceUtils.TraceSection("BufferingSetup.Load", TraceUtils.traceLevel.LEVEL_1))
            {
                try
                {
                    _scPibufssService = new ServiceController(_pibufssServiceName);
                    isBufSSInstalled = ServiceFunctions.ServiceIsInstalled(_pibufssServiceName);

                    if (!isBufSSInstalled)
                    {
                        _isBufSSRunning = false;
                        addErrorString(string.Format(CultureInfo.CurrentCulture, Properties.Resources.BUF_NOT_INST, "PIBuffSS"));
                    }
                    else
                    {
                        var bufssStatus = ServiceFunctions.GetServiceStatus(_pibufssServiceName);
                        _isBufSSRunning = bufssStatus == ServiceState.Running;
                    }

                    _PISDK = new PISDK.PISDK();

                    // The list holds server names as strings, so every selection below is made by
                    // name.
                    serverListComboBox.Items.Clear();
                    foreach (Server server in _PISDK.Servers)
                    {
                        serverListComboBox.Items.Add(server.Name);
                    }

                    _PISDKBufCnfg = new PISDKBufferingConfig();

                    // A non-zero result only warns, and not in the designer; loading continues
                    // either way.
                    if (_PISDKBufCnfg.Initialize(_PISDK) != 0 && !DesignMode)
                    {
                        MessageBox.Show(this, Properties.Resources.BUF_PICL_INIT, Properties.Resources.BUF_ERR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    
                    var _errsSDK = RetrieveConfig(_PISDK, ref _noSDKBuffering, ref _isBufSSBuffering, ref _isConfigAllowed, ref _BuffServer, ref _currentBuffServer, ref _canBufferToMultipleServers);

                    // if PISDK is buffering but pibufss was not running then wait. pibufss may be starting.
                    if (isBufSSInstalled && !_noSDKBuffering && !isBufssRunning(false) &&
                        (isBufssRunning(true) || getServiceStatus(false) == ServiceControllerStatus.StartPending))
                    {
                        // The one-second pause gives a starting service time to report its
                        // configuration before it is read again.
                        System.Threading.Thread.Sleep(1000);
                        // The first PIErrors object is released before its reference is replaced
                        // by the second read.
                        if (Marshal.IsComObject(_errsSDK)) Marshal.ReleaseComObject(_errsSDK);
                        _errsSDK = RetrieveConfig(_PISDK, ref _noSDKBuffering, ref _isBufSSBuffering, ref _isConfigAllowed, ref _BuffServer, ref _currentBuffServer, ref _canBufferToMultipleServers);
                    }

                    
                    f1HelpProvider.HelpNamespace = Utility.getHelpFile();

                    ActiveControl = serverListComboBox;

                    // isBufssRunning(false) returns the flag last set by the install check or by
                    // the refreshing call in the wait test.
                    ResetDialog((!_noSDKBuffering), isBufssRunning(false), _isBufSSBuffering, false, _isConfigAllowed, _canBufferToMultipleServers, _BuffServer, _currentBuffServer, _errsSDK);

                    
                    SaveBtn.Enabled = false;

                    // _isinitializing stays true until the controls are filled, so the
                    // CheckedChanged and SelectedIndexChanged handlers skip their dirty checks and
                    // Save stays disabled.
                    _isinitializing = false;
                    if (isBufSSInstalled && !_noSDKBuffering)
                    {
                        ServiceFunctions.QUERY_SERVICE_CONFIG querySrvs;
                        try
                        {
                            ServiceFunctions.QueryServiceConfig(_pibufssServiceName, out querySrvs);
                            // A disabled start type is reported only while SDK buffering is on; if
                            // the query fails, its message goes straight into the status label.
                            if (querySrvs.dwStartType == ServiceStartType.Disabled)
                            {
                                addErrorString(Properties.Resources.BUF_SRV_DISABLED);
                            }
                        }
                        catch (Exception exp)
                        {
                            toolStripStatusLabel1.Text = exp.Message;
                        }

                    }    
                }
                catch (Exception ex)
                {
                    // Cleared here as well, so the handlers work after a failed load.
                    _isinitializing = false;
                    if(_confErrorsList != null || _confErrorsList.Count == 0)
                    {
                        addErrorString(Properties.Resources.BUF_PICL_LOAD_FAIL + " - " + ex.Message);
                    }                    
                }
                // Runs on both success and failure, so collected messages always reach the status
                // bar.
                SetStatusBar(_confErrorsList);
            }
        }

        /// <summary>
        /// Resets the dialog, and shows the configuration in dialog fields
        /// </summary>
        /// <param name="bSDKBuffering">whether PISDK is buffering or not</param>
        /// <param name="bBufssRunning">whether PIBufss is running or not</param>
        /// <param name="bBufssBuffering">whether PID is buffering</param>
        /// <param name="bSrvConfigChanged">whether the user changed the config</param>
        /// <param name="lBufssConfigAllowed">whether user can change config</param>
        /// <param name="bCanBufferToMultipleServers">whether PIBufss can buffer to multiple servers</param>
        /// <param name="BufferedServer">the server configured to be buffered to</param>
        /// <param name="CurrentBufferedServer">The server currently being buffered to</param>
        /// <param name="pierrs"> PIErrors containing the Buffering configuration errors </param>
        private void ResetDialog(bool bSDKBuffering, bool bBufssRunning, bool bBufssBuffering, bool bSrvConfigChanged, bool lBufssConfigAllowed,
                            bool bCanBufferToMultipleServers, string BufferedServer, string CurrentBufferedServer, PIErrors pierrs)
        {

            long buffErrorValue = 0;

            // A single-space placeholder item; it is inserted at most once and removed again when
            // the list becomes editable.
            object sRemove = " ";

            using (new TraceUtils.TraceSection("BufferingSetup.ResetDialog", TraceUtils.traceLevel.LEVEL_1))
            {
                cbSDKBufferingEnabled.Enabled = true;
                if (bSDKBuffering)
                {
                    cbSDKBufferingEnabled.Checked = true;
                }
                else
                {
                    cbSDKBufferingEnabled.Checked = false;
                }


                // The list can be edited only while the service runs and allows configuration.
                // Otherwise it shows the server currently buffered to, or a placeholder at index 0
                // when there is none.
                if (bBufssRunning && lBufssConfigAllowed)
                {
                    //add selected item if contains and not empty
                    if (BufferedServer.Length > 0)
                    {
                        serverListComboBox.SelectedItem = BufferedServer;
                    }

                    serverListComboBox.Enabled = true;

                    try
                    {
                        serverListComboBox.Items.Remove(sRemove);
                    }
                    catch (Exception)
                    {
                    
                    }
                }
                else
                {
                    serverListComboBox.Enabled = false;

                    if(CurrentBufferedServer.Length > 0)
                    {
                        serverListComboBox.SelectedItem = CurrentBufferedServer;
                    }
                    else if(!serverListComboBox.Items.Contains(sRemove))
                    {
                        serverListComboBox.Items.Insert(0, sRemove);
                        serverListComboBox.SelectedIndex = 0;
                    }

                    
                }


                // Enabled unless configuration is not allowed while the service runs, that is,
                // enabled when configuration is allowed or the service is not running.
                this.restartService.Enabled =  (!(lBufssConfigAllowed == false && bBufssRunning != false)); 

                // When the service can buffer to several servers, the single-server picker, its
                // label and the restart button are hidden.
                if (bCanBufferToMultipleServers)
                {
                    this.serverListComboBox.Visible = false;
                    this.restartService.Visible = false;
                    this.label1.Visible = false;                                   

                }
                else
                {
                    this.serverListComboBox.Visible = true;
                    this.restartService.Visible = true;               
                    this.label1.Visible = true;
                }

#pragma warning disable CA1502 // Avoid excessive complexity
                if (bSDKBuffering)
                {                    
                    if (bBufssRunning)
                    {
                        // Each error number adds its flag, and the sum is tested bit by bit below.
                        // -11456 and -11425 share one flag, as do -11419 and -11416. Any number
                        // not listed sets UnknownPIstat.
                        foreach (PIError err in pierrs)
                        {
                            switch (err.Number)
                            {
                                case -2147220472:
                                    buffErrorValue += (long)PIbufssErrTypes.PISDKerror;
                                    break;
                                case -11463:
                                    buffErrorValue += (long)PIbufssErrTypes.BufssDisabledByBufserv;
                                    break;
                                case -11456:
                                case -11425:
                                    buffErrorValue += (long)PIbufssErrTypes.HasAuthError;
                                    break;
                                case -11446:
                                    buffErrorValue += (long)PIbufssErrTypes.HasRegError;
                                    break;
                                case -11421:
                                    buffErrorValue += (long)PIbufssErrTypes.HasSrvUnsupported;
                                    break;
                                case -11419:
                                case -11416:
                                    buffErrorValue += (long)PIbufssErrTypes.BufssMisConfigured;
                                    break;
                                default:
                                    buffErrorValue += (long)PIbufssErrTypes.UnknownPIstat;
                                    break;
                            }                        
                        }




                        

                        //we only have errors for the buffered server
                        //so we need add to the list of errors anything which we discovered from pibufss
                        if (!bCanBufferToMultipleServers)
                        {
                            // A current server means the service is buffering; its name is
                            // compared with the saved one.
                            if (CurrentBufferedServer.Length > 0)
                            {                                
                                if (!lBufssConfigAllowed)
                                {
                                    addErrorString(Properties.Resources.BUF_SRV_NOT_ALLOWED);
                                }
                                else if ( (BufferedServer.Length  > 0 ) && (CurrentBufferedServer != BufferedServer))
                                {
                                    addErrorString(string.Format(CultureInfo.CurrentCulture, Properties.Resources.BUF_SRVRS_MISMATCH, CurrentBufferedServer, BufferedServer));
                                    // Adds 1 as a warning, which is the same value as OtherError;
                                    // see the check after this block.
                                    buffErrorValue++;
                                }
                                else
                                {
                                    //PIBufss is configured successfully. But discovered some stray error
                                    addErrorString(string.Format(CultureInfo.CurrentCulture, Properties.Resources.BUF_SRV_CURRENT, CurrentBufferedServer));                                    
                                }


                            }
                            else if (BufferedServer.Length > 0 && (lBufssConfigAllowed == true))
                            {
                                // A registration error or a change just saved means the service
                                // must restart to take up the server, so no warning is counted.
                                if ((buffErrorValue & (long)PIbufssErrTypes.HasRegError) > 0 || bSrvConfigChanged)
                                {
                                    addErrorString(string.Format(CultureInfo.CurrentCulture, Properties.Resources.BUF_SRV_RESTART));
                                    //no need to increment buffErrorValue, since we won't perform any buffering tests
                                }
                                else if (((buffErrorValue & (long)PIbufssErrTypes.PISDKerror) == 0) &&
                                        ((buffErrorValue & (long)PIbufssErrTypes.HasSrvUnsupported) == 0) &&
                                        ((buffErrorValue & (long)PIbufssErrTypes.HasAuthError) == 0) &&
                                        ((buffErrorValue & (long)PIbufssErrTypes.BufssDisabledByBufserv) == 0))
                                {
                                    //we did not discover any PISDK connectivity related issues, so due to transient reason, pibufss is not buffering to the expected server.
                                    addErrorString(Properties.Resources.BUF_SRV_NOPISDKDATA);
                                    buffErrorValue++;
                                }
                            }
                            else
                            {
                                // With no saved server, or with configuration not allowed,
                                // misconfiguration is reported first, then a registration error,
                                // then a transient state.
                                if ((buffErrorValue & (long)PIbufssErrTypes.BufssMisConfigured) > 0)
                                {
                                    addErrorString(Properties.Resources.BUF_SRV_NOT_ALLOWED);
                                }
                                else if ((buffErrorValue & (long)PIbufssErrTypes.HasRegError) > 0)
                                {
                                    addErrorString(string.Format(CultureInfo.CurrentCulture, Properties.Resources.BUF_SRV_NOTDEF));
                                }
                                else if (((buffErrorValue & (long)PIbufssErrTypes.PISDKerror) == 0) &&
                                        ((buffErrorValue & (long)PIbufssErrTypes.HasSrvUnsupported) == 0) &&
                                        ((buffErrorValue & (long)PIbufssErrTypes.HasAuthError) == 0) &&
                                        ((buffErrorValue & (long)PIbufssErrTypes.BufssDisabledByBufserv) == 0))
                                {
                                    //we did not discover any PISDK connectivity related issues, so due to transient reason, pibufss is not buffering to the expected server.
                                    addErrorString(string.Format(CultureInfo.CurrentCulture, Properties.Resources.BUF_SRV_TRANSIENTRESTART));
                                    buffErrorValue++;
                                }
                            }


                        }

                        
                        //if buffErrorValue == 1, then we know its an error we have found. only report errors if an error is found 
                        //and not a warning. if this is the case, we simply show it in the status message bar. 
                        if(buffErrorValue > 1)
                        {
                            //populate the list of errors to show to the user
                            foreach (PIError err in pierrs)
                            {
                                switch (err.Number)
                                {
                                    case -11456:
                                    case -11425:
                                        addErrorString(string.Format(CultureInfo.CurrentCulture, Properties.Resources.BUF_SRV_INITAUTHFAIL));
                                        break;
                                    case -11421:
                                        addErrorString(string.Format(CultureInfo.CurrentCulture, Properties.Resources.BUF_SRV_NOTIMPLSRVVERS));
                                        break;
                                    case -11463:
                                        addErrorString(string.Format(CultureInfo.CurrentCulture, Properties.Resources.BUFSS_DISABLED));
                                        break;
                                    case -11446:
                                        // No text is added for -11446 here; when no server is
                                        // currently buffered to, the checks above report it.
                                        break;
                                    default:
                                        addErrorString(err.Description);
                                        break;
                                }
                            }
                        }

                        // A configuration that is not allowed is always reported, even when
                        // nothing else was.
                        if (!lBufssConfigAllowed && _confErrorsList.Count < 1)
                        {
                            addErrorString(Properties.Resources.BUF_SRV_NOT_ALLOWED);
                        }

                    }
                    else //pibufss not running. PISDK buffering is on, so pibufssCtrl shows which server to start PIbufss for
                    {
                        serverListComboBox.Enabled = false;
                        if (bSDKBuffering)
                        {
                            addErrorString(Properties.Resources.BUF_SRV_STOP);
                            buffErrorValue++;
                        }
                    }
                }
                else
                {
                    // With SDK buffering off, only this notice is added; the value stays 0, so it
                    // becomes plain status text.
                    addErrorString(Properties.Resources.TS_NOPISDKBUFF);
                }

                //need to make sure non error message get shown in the StatusBar if there is only a single error message.
                if(_confErrorsList.Count == 1 &&  buffErrorValue <= 0)
                {
                    toolStripStatusLabel1.Text = _confErrorsList[0];
                    _confErrorsList.Clear();
                }
#pragma warning restore CA1502 // Avoid excessive complexity
            }
        }
 

        /// <summary>Populates the FreeText and the less-frequently used error messages. The frequently used error messages are handled elseware</summary>
        /// <param name="ErrorsList">List<string> containing the errors which occur </param>
        private void SetStatusBar(List<string> ErrorsList)
        {

            // The copy item is disabled first and enabled only when there is error text.
            ToolStripItem[] ts = toolsToolStripMenuItem.DropDownItems.Find(copyErrsToolStripItem.Name, false);

            if (ts.Length > 0)
            {
                ts[0].Enabled = false;
            }

            string statusBarText = "";

            try
            {          
                foreach (string err in ErrorsList )
                {
                    if (string.IsNullOrEmpty(statusBarText))
                    {
                        statusBarText = err;
                    }
                    else
                    {
                        statusBarText = statusBarText + Environment.NewLine + err;
                    }
                }

                // An empty string removes the error icon, so this also clears a previous error.
                bufErrorProvider.SetError(errCtrlForErrProvider, statusBarText);

                if (!string.IsNullOrEmpty(statusBarText) && ts.Length > 0 )
                {
                    ts[0].Enabled = true;
                }                
            }
            catch (Exception)
            {
                //show the best possible string
            }

            // Shows Ready when there is no message. Otherwise the tooltip shows all messages
            // joined by new lines, or the label text alone.
            if (string.IsNullOrEmpty(toolStripStatusLabel1.Text))
            {
                toolStripStatusLabel1.Text = Properties.Resources.GEN_TXT_READY;
            }
            else
            {
                if (!string.IsNullOrEmpty(statusBarText))
                {
                    bufErrToolTip.SetToolTip(statusStrip1, statusBarText);
                }
                else
                {
                    bufErrToolTip.SetToolTip(statusStrip1, toolStripStatusLabel1.Text);
                }
            }
        }


        /// <summary>
         /// recursively gets the innermost textual error message, starting with the Exception passed in
         /// </summary>
         /// <param name="ex">the topmost exception</param>
         /// <returns>the innermost exception's text</returns>
         private String GetInnerMostExceptionMessage(Exception ex)
         {
             // keep recursively getting the innermost exception text.
             while (ex.InnerException != null)
                 ex = ex.InnerException;

            return ex.Message;
         }

        




        /// <summary>
        /// Save button click handler
        /// </summary>
        /// <param name="sender">The source object</param>
        /// <param name="e">The event arguments</param>
        private void SaveBtn_Click(object sender, EventArgs e)
        {
            using (CursorHelper cursor = new CursorHelper())
            {
                // Clearing the label lets the first new message become the status text.
                _confErrorsList.Clear(); 
                bufErrorProvider.Clear();
                toolStripStatusLabel1.Text = "";

                if (isdirty())
                {   //first set the ones which do not need a PIBufss restart.
                    try
                    {
                        var Server = serverListComboBox.Text;          
                        _noSDKBuffering = (cbSDKBufferingEnabled.CheckState == CheckState.Unchecked) ? true : false ;

                        // The off flag is always written. The server is written only when
                        // configuration is allowed and a name is shown.
                        _PISDKBufCnfg.SetValue(SDK_BUFFSETTINSG.NOPISDKBUFFERING, _noSDKBuffering);

                        if (_isConfigAllowed && Server.Length > 0)
                        {
                            _PISDKBufCnfg.SetValue(SDK_BUFFSETTINSG.BUFFEREDSERVER, Server);
                        }
                    }
                    catch (Exception ex)
                    {
                        addErrorString(Properties.Resources.COLL_NAME_EDIT_TITLE + " - " + ex.Message);
                    }
                }

                // Configuration is read back after saving, so the dialog shows what was stored
                // rather than what was chosen.
                PIErrors errorsSDK = RetrieveConfig(_PISDK, ref _noSDKBuffering, ref _isBufSSBuffering, ref _isConfigAllowed, ref _BuffServer, ref _currentBuffServer, ref _canBufferToMultipleServers);
                // Passes true as changed, so a saved server that is not yet being buffered to is
                // reported as needing a restart.
                ResetDialog((!_noSDKBuffering), isBufssRunning(false), _isBufSSBuffering, true, _isConfigAllowed, _canBufferToMultipleServers, _BuffServer, _currentBuffServer, errorsSDK);
                SetStatusBar(_confErrorsList);
                SaveBtn.Enabled = false;
            }
        }

        /// <summary>
        /// Waits for the Service to respond with the requested status.
        /// </summary>
        /// <param name="srv"> ServiceController of the service whose response we are waiting for.</param>
        /// <param name="targetStatus">The requested ServiceControllerStatus</param>
        /// <param name="timeout">the timeout, after which we no longer wait for the Service to respond.</param>
        /// <returns>true when the target status is met, else false</returns>
        private bool WaitForServiceResponse(ServiceController srv, ServiceControllerStatus targetStatus, TimeSpan timeout)
        {
            DateTime timerStart = DateTime.UtcNow;

            // Each pass refreshes the status, then waits up to _ServiceDelayInterval more. The
            // total can therefore exceed timeout by one interval; with both at 30 s, about one
            // WaitForStatus runs.
            while ((DateTime.UtcNow - timerStart) < timeout)
            {
                try
                {
                    srv.Refresh();
                    if (targetStatus == srv.Status)
                    {
                        return true;
                    }


                    // The service TimeoutException is swallowed and the loop ends on the clock;
                    // any other exception reaches the caller.
                    srv.WaitForStatus(targetStatus, _ServiceDelayInterval);
                }
                catch (System.ServiceProcess.TimeoutException)
                {
                    //Nothing to do, this fails when it continues the loop.
                }
            }
            return false;

        }



        /// <summary>
        /// Start the pibufss service
        /// </summary>
        /// <returns>Whether or not the service was successfully started</returns>
        private bool StartPibufssService(bool waitForCompletion, bool isFullRestart)
        {
            using (new TraceUtils.TraceSection("BufferingSetup.StartPibufssService", TraceUtils.traceLevel.LEVEL_1))
            {
                try
                {
                    //wait for prior stop process to complete
                    if (getServiceStatus(false) == ServiceControllerStatus.StopPending)
                    {
                        WaitForServiceResponse(_scPibufssService, ServiceControllerStatus.Stopped, _ServiceDelayInterval);
                    }

                    // Start is skipped when the service is running or already starting, so a
                    // second call does not issue a second Start.
                    if ((!isBufssRunning(true)) && getServiceStatus(false) != ServiceControllerStatus.StartPending)
                    {
                        _scPibufssService.Start();
                    }

                    if (waitForCompletion)
                    {
                        WaitForServiceResponse(_scPibufssService, ServiceControllerStatus.Running, _ServiceDelayInterval);
                    }
                }

                catch (Exception e)
                {
                    string msg = "StartPibufssService: " + e.Message;
                    if(e.InnerException != null)
                    {
                        msg = msg +  " [" + e.InnerException.Message + "]";          
                    }
                    TraceUtils.TraceSection.WriteMsg(" VERB:MSG ", msg, "");
                       
                    string strAction = BufferingSetupForm._restartPIBufss;
                    // In a full restart where the service is already stopped, only the start is
                    // left, so the action is named as a start rather than a restart.
                    if (isFullRestart && getServiceStatus(false) == ServiceControllerStatus.Stopped)
                    {
                        strAction = "StartPibufssService";
                    }
                    ServiceFunctions.checkForElevation(e, this.ParentForm, BufferingSetupForm._bufferingGUICtrl +","+ strAction);                    
                    return false;
                }

            }
            // True means only that no exception was raised, whether or not Running was reached
            // within the wait.
            return true;

        }

        /// <summary>
        ///Stops the pibufss service
        /// </summary>
        /// <returns>Whether or not the service was successfully stopped</returns>
        private bool StopPibufssService(bool waitForCompletion, bool isFullRestart)
        {
            using (new TraceUtils.TraceSection("BufferingSetup.StopPibufssService", TraceUtils.traceLevel.LEVEL_1))
            {
                try
                {
                    //if if pi buffss is running, then only attempt to shut it down. if not then don't bother doing anything at all
                    if ((isBufssRunning(true) || getServiceStatus(false) == ServiceControllerStatus.StartPending) )
                    {

                        //we might be stoping pibufss when it is trying to reconnect to the server. This is generally a busy time for the server as 
                        //all interfaces are trying to synchronize because their buffered events are now draining to the server 
                        //As such we let the server recover for a bit 
                        for (int i = 0; i < 6; i++)
                        {
                            bool noBuffering = false;
                            bool bufssBuffering = false;
                            bool configAllowed = false;
                            bool multipleServers = false;
                            string bufferedServer = null;
                            string currentServer = null;

                            PIErrors se = RetrieveConfig(_PISDK, ref noBuffering, ref bufssBuffering, ref configAllowed, ref bufferedServer, ref currentServer, ref multipleServers);
                            // Only item 1 of the returned errors is checked for the busy code.
                            // There are up to 6 tries 5 s apart, so a stop waits at most about 30
                            // s and is then issued anyway. The values read go into locals, so the
                            // dialog's fields are untouched.
                            if ( (se.Count > 0) && se[1].Number == -2147209194)
                            {
                                //server is busy
                                System.Threading.Thread.Sleep(5000);
                            }
                            else
                            {
                                break;
                            }
                        }
                        _scPibufssService.Stop();
                        if (waitForCompletion)
                        {
                            WaitForServiceResponse(_scPibufssService, ServiceControllerStatus.Stopped, _ServiceDelayInterval);
                        }
                    }

                }
                catch (Exception e)
                {
                    string msg = "StopPibufssService: " + e.Message;
                    if (e.InnerException != null)
                    {
                        msg = msg + " [" + e.InnerException.Message + "]";
                    }
                    TraceUtils.TraceSection.WriteMsg(" VERB:MSG ", msg, "");
                    

                    string strAction = BufferingSetupForm._stopPIBufss;
                    if (isFullRestart)
                    {
                        strAction = BufferingSetupForm._restartPIBufss;
                    }
                    // On failure, the result of the elevation check is returned. The string pairs
                    // this control's name with the action, in the same two parts that RestartArgs
                    // tests.
                    return ServiceFunctions.checkForElevation(e, this.ParentForm, BufferingSetupForm._bufferingGUICtrl + "," + strAction);
                }
            }
            return true;

        }



        /// <summary>
        /// Server list selection event handler
        /// </summary>
        /// <param name="sender">The source object</param>
        /// <param name="e">The event arguments</param>
        private void serverListComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isinitializing)
            {
                if (isdirty())
                {
                    SaveBtn.Enabled = true;
                }
                else
                {
                    SaveBtn.Enabled = false;
                }
            }

        }

        /// <summary>
        /// Called when the form is closing
        /// </summary>
        private void CloseApplication()
        {

        }

        /// <summary>
        /// Handles the event when user closes the form
        /// </summary>
        private void GUI_FormClosing(object sender, FormClosingEventArgs e)
        {
            CloseApplication();
        }

        /// <summary>
        /// Close button click handler
        /// </summary>
        /// <param name="sender">The source object</param>
        /// <param name="e">The event arguments</param>
        private void CloseBtn_Click(object sender, EventArgs e)
        {
            ((Form)this.Parent).Close();
        }

        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {

            _confErrorsList.Clear();
            toolStripStatusLabel1.Text = ""; 
            bufErrorProvider.Clear();
            PIErrors _errsSDK = RetrieveConfig(_PISDK, ref _noSDKBuffering, ref _isBufSSBuffering, ref _isConfigAllowed, ref _BuffServer, ref _currentBuffServer, ref _canBufferToMultipleServers);
            // The refresh queries the service state again, unlike Save, which uses the cached
            // running flag.
            ResetDialog((!_noSDKBuffering), isBufssRunning(true), _isBufSSBuffering, false, _isConfigAllowed, _canBufferToMultipleServers, _BuffServer, _currentBuffServer, _errsSDK);
            
            SetStatusBar(_confErrorsList);
            SaveBtn.Enabled = false;


        }

        private void serversDGV_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {


        }

        private void cbSDKBufferingEnabled_SelectedIndexChanged(object sender, EventArgs e)
        {

            if (!_isinitializing)
            {
                var _isbuffering = cbSDKBufferingEnabled.Checked;
                var _servername = serverListComboBox.Text;

                // The list is filled only when buffering is switched on with no server shown.
                // Order: saved server, then current server, then the SDK default server. When
                // configuration is not allowed, only the current server is used.
                if (_isbuffering && _servername.Length<=0 )
                {
                    try
                    {
                        // This read replaces every cached field, including _noSDKBuffering, so
                        // isdirty below compares against the stored configuration.
                        RetrieveConfig(_PISDK, ref _noSDKBuffering, ref _isBufSSBuffering, ref _isConfigAllowed, ref _BuffServer, ref _currentBuffServer, ref _canBufferToMultipleServers);
                        if (_isConfigAllowed)
                        {
                            if (!string.IsNullOrEmpty(_BuffServer))
                            {
                                serverListComboBox.SelectedItem = _BuffServer;
                            }
                            else if (!string.IsNullOrEmpty(_currentBuffServer))
                            {
                                serverListComboBox.SelectedItem = _currentBuffServer;
                            }
                            else
                            {
                                Servers _Servers = _PISDK.Servers;
                                serverListComboBox.Text = _Servers.DefaultServer.Name;
                            }

                        }
                        else if (!string.IsNullOrEmpty(_currentBuffServer))
                        {
                            serverListComboBox.SelectedItem = _currentBuffServer;
                        }                       
                    }
                    catch (Exception ex)
                    {
                        addErrorString( ex.Message);
                    }

                }


                if (isdirty())
                {
                    SaveBtn.Enabled = true;
                }
                else
                {
                    SaveBtn.Enabled = false;
                }
            }
        }


        private void serversDGV_KeyDown(object sender, KeyEventArgs e)
        {
            // Every key is marked handled, so the grid ignores keyboard input.
            e.Handled = true;
        }

        private void serversDGV_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // The new row's Enabled cell follows the grid's Enabled state; the cast requires that
            // column to hold DataGridViewDisableCheckBoxCell cells.
            DataGridViewDisableCheckBoxCell serverDisableCell = 
                (DataGridViewDisableCheckBoxCell)serversDGV.Rows[e.RowIndex].Cells["Enabled"];
                serverDisableCell.Enabled = serversDGV.Enabled;
        }

        private void pibufssCapabilitiesToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }



        private void serviceConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ServiceFunctions.ServiceIsInstalled(_pibufssServiceName))
            {
                ServiceControlForm serviceConfigForm = new ServiceControlForm(_pibufssServiceName);
                serviceConfigForm.StartPosition = FormStartPosition.CenterParent;
                if (e is KeyPressEventArgs)
                {
                    // A non-zero KeyChar, set only when RestartArgs asks for a start, tells the
                    // dialog to start the service.
                    serviceConfigForm._serviceActionStart = ((KeyPressEventArgs)e).KeyChar > '\0';
                }
                serviceConfigForm.ShowDialog();
                // The refresh after the dialog closes shows any change it made.
                refreshToolStripMenuItem_Click(sender, e);
            }
            else
            {
                MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Properties.Resources.BUF_SRV_NOTINST , _pibufssServiceName)
                                    , Properties.Resources.BUF_ERR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

        }


        private void restartService_Click(object sender, EventArgs e)
        {

            if (serverListComboBox.Enabled)
            {
                if (serverListComboBox.SelectedItem != null)
                {
                    // Offers to save first when the chosen server differs from the saved one;
                    // declining restarts without saving the selection.
                    if (!_BuffServer.Equals(serverListComboBox.SelectedItem.ToString()))
                    {
                        DialogResult dResult = MessageBox.Show(this,
                                                               Properties.Resources.SAVE_CHANGES_TXT,
                                                               Properties.Resources.SAVE_CHANGES_TITLE,
                                                               MessageBoxButtons.YesNo);
                        if (dResult == DialogResult.Yes)
                        {
                            SaveBtn_Click(SaveBtn, e);
                        }

                    }
                }


            }
            
            Cursor currCursor = Cursor;
            Cursor = Cursors.WaitCursor;
            Refresh();
            try
            {
                // The if below assigns the stop result, and start runs only when the stop
                // succeeded.
                bool succeeded = false;
                
                //first stop the service
                if (succeeded = StopPibufssService(true, true))
                {
                    //now start it
                    succeeded = StartPibufssService(true, true);
                }

                if (succeeded)
                {
                    // Gives the restarted service 3 s before the refresh reads its configuration.
                    System.Threading.Thread.Sleep(_restartDelayTime);
                }
   
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message
                    , Properties.Resources.BUF_ERR_TITLE);
            }
            // The refresh runs even when the restart failed or threw, so the dialog shows the
            // state afterwards.
            refreshToolStripMenuItem_Click(sender, e);
            Cursor = currCursor;
        }


        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutForm aboutForm = new AboutForm();
            aboutForm.StartPosition = FormStartPosition.CenterScreen;
            aboutForm.ShowDialog();
        }


        private void selectMembersToolStripItem_Click(object sender, EventArgs e)
        {

        }

        private void advSettingsToolStripItem_DropDownOpening(object sender, EventArgs e)
        {
            bool enableItem = false;
            // Opening the menu copies the current errors to the clipboard, and the copy item is
            // shown only when there are errors.
            if (!string.IsNullOrEmpty(bufErrorProvider.GetError(errCtrlForErrProvider)))
            {
                Clipboard.SetText(bufErrorProvider.GetError(errCtrlForErrProvider));
                enableItem = true;
            }
            copyErrsToolStripItem.Visible = enableItem;
        }


        private void statusStrip1_MouseDown(object sender, MouseEventArgs e)
        {
            // Left clicks do nothing; other buttons open the copy menu only when there is error
            // text.
            if (e.Button == MouseButtons.Left)
            {
                return;
            }

            string errMsg = bufErrorProvider.GetError(errCtrlForErrProvider);
            if (!string.IsNullOrEmpty(errMsg))
            {
                contextMenuStrip1.Show(this.statusStrip1, e.Location);
            }
        }

        private void tsMnuItemCopyError_Click(object sender, EventArgs e)
        {
            string strErrMsg = bufErrorProvider.GetError(errCtrlForErrProvider);
            if (!string.IsNullOrEmpty(strErrMsg))
            {                
                Clipboard.SetText(strErrMsg);
            }
        }

        /// <summary>to populate the FreeText and any errors afterwards. Do not add any frequently used error messages using this method. 
        /// Populates the entire list, others where the first message is not a free text message but an actual error message.
        /// </summary>
        /// <param name="errText">The error to be added</param>
        private void addErrorString(string errText)
        {
            // Only the first message after the label was cleared becomes the status text; every
            // message goes to the list.
            if (string.IsNullOrEmpty(toolStripStatusLabel1.Text))
            {
                toolStripStatusLabel1.Text = errText;
            }
            _confErrorsList.Add(errText);
        }

        bool isdirty()
        {
            //determines if the default configuration has been changed
            bool noBufState; string serverName;
            noBufState = cbSDKBufferingEnabled.Checked;
            serverName = serverListComboBox.Text;

            // The checkbox means buffering is on, while _noSDKBuffering means it is off, so equal
            // values mean the user changed the box. Example: saved _noSDKBuffering is false and
            // the box is checked (true), so true != false and it is not dirty. Unchecking gives
            // false == false, which is dirty. A server name that differs from the saved one also
            // counts as a change.
            if (noBufState == _noSDKBuffering || serverName != _BuffServer)
            {
                return true;
            }
            return false;
        }


        void logmessage(MsgSeverityConstants sc, string strmsg)
        {
            PISDK.MessageLog2 msgLog;
            msgLog = (PISDK.MessageLog2)_PISDK.MessageLog;
            PISDKCommon.NamedValues nv = new PISDKCommon.NamedValuesClass();
            PISDKCommon.NamedValues empty = new PISDKCommon.NamedValuesClass();

            object vanywhere = strmsg;

            // The message text is passed as the named value "1", with an empty second collection.
            nv.Add("1", ref vanywhere);
            msgLog.SendLogMessage((int)sc, nv, empty);

        }


        /// <summary>
        /// returns the status of the pibufss service.
        /// </summary>
        /// <param name="bDoRefresh">if true, re-fetch status from the service regardless, else use the previously fetched status value</param>
        /// <returns>the Windows COM/pibufss status as an enum </returns>
        ServiceControllerStatus getServiceStatus(bool bDoRefresh)
        {
            // Without a refresh, the status last fetched by the ServiceController is returned.
            // With a refresh, a change is also written to the PI message log and the trace.
            if (bDoRefresh)
            {
                ServiceControllerStatus _OldStatus;

                _OldStatus = _scPibufssService.Status;
                _scPibufssService.Refresh();


                if (_OldStatus != _scPibufssService.Status)
                {
                    string _msg = "PIBufss status changed: " + _scPibufssService.Status.ToString();
                    logmessage(MsgSeverityConstants.sevEvent, _msg);
                    TraceUtils.TraceSection.WriteMsg(" VERB:MSG ", _msg, "");
                }
            }

            return _scPibufssService.Status;
        }


        /// <summary>
        /// returns whether or not the pibufss service is running
        /// </summary>
        /// <param name="bDoRefresh">if true, re-fetch status from the service regardless, else use the previously fetched status value</param>
        /// <returns>a value showing if the service is running or not</returns>
        bool isBufssRunning(bool bDoRefresh)
        {
            if (!bDoRefresh)
            {
                return _isBufSSRunning;
            }
            else
            {
                // Each refreshing call on a missing service adds another not-installed message.
                if (!ServiceFunctions.ServiceIsInstalled(_pibufssServiceName))
                {
                    _isBufSSRunning = false;

                    addErrorString(string.Format(CultureInfo.CurrentCulture, 
                                   Properties.Resources.BUF_NOT_INST , "PIBuffSS"));
                }
                else
                {
                    _isBufSSRunning = getServiceStatus(bDoRefresh) == ServiceControllerStatus.Running;
                }

                return _isBufSSRunning;
            }
        }


        /// <summary>
        /// property to set the restart parameters
        /// </summary>
        internal string[] RestartArgs
        {
            set
            {
                // One argument opens the service dialog. With two or more, value[0] picks this
                // control or the service control form, and value[1] the action. A restart action
                // reruns the restart; any other action for this control only starts the service.
                if (value != null && value.Length > 0)
                {                    
                    using (new TraceUtils.TraceSection("BufferingSetup.RestartArgs", TraceUtils.traceLevel.LEVEL_1))
                    {
                        this._startupAgrs = value; //these are elevated params.
                        if (value.Length > 1)
                        {
                            if (value[0].Contains(BufferingSetupForm._bufferingGUICtrl))
                            {
                                if (value[1].Contains(BufferingSetupForm._restartPIBufss))
                                {
                                    restartService_Click(this, new System.EventArgs());
                                }
                                else
                                {
                                    StartPibufssService(true, false);
                                }
                            }
                            else if (value[0].Contains(BufferingSetupForm._serviceControlForm))
                            {
                                char sAction = '\0';
                                // A start action for the service form is passed on as KeyChar 1.
                                if (value[1].Contains(BufferingSetupForm._serviceActionStart))
                                {
                                    //set KeyChar to 1, to indicate that we are trying to start PIBufss
                                    sAction = '\u0001';
                                }
                                EventArgs e = new KeyPressEventArgs(sAction);
                                serviceConfigurationToolStripMenuItem_Click(this, e);
                            }
                        }
                        else
                        {
                            serviceConfigurationToolStripMenuItem_Click(this, new System.EventArgs());
                        }
                    }
                }
            }
        }

#pragma warning restore CA1805 // Do not initialize unnecessarily

    }
}
