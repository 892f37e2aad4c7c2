/*
 * Gathers PI SDK diagnostic data from the local machine and selected PI servers into one output
 * folder. Callers set the options through the properties, optionally call ShowProcModulePicker,
 * then call Collect. Collect creates the SDK object if needed and prepares the folder, then runs
 * each enabled collector in a fixed order. Most collectors run inside their own try block, so a
 * failure is written to the SDK message log and the next step still runs. Most reports serialize a
 * data object with XmlSerializer into a MemoryStream, load it into an XmlDocument field that a
 * property exposes, and write an indented copy to disk. The log collectors share one time window,
 * stored as text and parsed by PITimeFormat each time it is used.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using PISDK;
using PISDKCommon;
using PITimeServer;
using PISDKRegistry;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Xml.Schema;
using System.ServiceProcess;

namespace OSISoft.PISDKDiagnostics
{
    /// <summary>
    /// An instance keeps the SDK object, the process picker dialog and every generated XmlDocument
    /// between calls, so a later Collect reuses the same SDK object and replaces the documents one
    /// report at a time.
    /// </summary>
    public class PISDKDiagnostics
    {
        /// <summary>
        /// Home folder whose files go to the Win64 report and whose dat folder is searched for PIPC
        /// and setup logs; Collect skips the 64-bit file report and PIPC copy when it is null or
        /// empty.
        /// </summary>
        string sdkHomeDir;
        /// <summary>
        /// Home folder used for the 32-bit file report, PIPC logs and setup logs, all written to
        /// the output root rather than Win64.
        /// </summary>
        string sdkHomeDirAlt;
        /// <summary>
        /// Output folder for every file this class writes; CreateSupportFolder clears, renames or
        /// creates it at the start of Collect.
        /// </summary>
        string homeDir;
        /// <summary>
        /// When true, Collect also reports the files under piServerInstpath as
        /// FileInfo_PIServer.xml.
        /// </summary>
        bool isServerNode = false;
        bool serverIs32Bit = false;
        string piServerInstpath = "";
        /// <summary>
        /// Chooses what CreateSupportFolder does with an existing output folder: true deletes its
        /// contents, false renames the folder aside and starts a new one.
        /// </summary>
        bool deleteExistingFiles = true;
        bool includeEventLogs = false;
        bool includeSDKLogs = false;
        bool includeServerLogs = false;
        bool includeInstalledSW = true;
        /// <summary>
        /// When true, every server in the SDK server list is included and piServerList is not
        /// consulted.
        /// </summary>
        bool getAllServers = false;
        /// <summary>
        /// Compared against lowercased server names, so entries only match when they are lowercase;
        /// a non-null list makes Collect run the server diagnostics.
        /// </summary>
        ArrayList piServerList = null;
        bool getFileInfo = true;
        bool getSysInfo = true;
        bool getNetStats = false;
        bool getInterfaceSetup = false;
        /// <summary>
        /// Event log names compared against lowercased log names; with the default empty array no
        /// event log is included.
        /// </summary>
        string[] selectedEventLogs = new string[0];

        /// <summary>
        /// Created in Collect on first use; every catch block in Collect reports its failure
        /// through this object's message log.
        /// </summary>
        PISDK.PISDK piSDK;
        /// <summary>
        /// Reassigned by getServerLogs for each server and by getSDKLogs, so it only holds the log
        /// that was queried last.
        /// </summary>
        MessageLog2 msgLog;
        /// <summary>
        /// Start and end of the log window as PITimeFormat input text; the defaults cover the last
        /// day up to the moment each collector parses them.
        /// </summary>
        string startTimeText = "*-1d";
        string endTimeText = "*";
        Form parentForm = null;
        /// <summary>
        /// Created once and reused, so the selection dialog keeps its state between calls to
        /// ShowProcModulePicker.
        /// </summary>
        ProcessSelection procSel = null;

        //XmlDocument for File Report
        XmlDocument xmlDocHostInfo;
        /// <summary>
        /// Replaced by both installedSWReport and fileVersionReport, so after Collect it holds
        /// whichever of those reports ran last.
        /// </summary>
        XmlDocument xmlDocFileInfo;
        XmlDocument xmlDocNetStats;
        XmlDocument xmlDocPISrvDiag;
        XmlDocument xmlDocPISrvLogs;
        XmlDocument xmlDocPISDKLog;
        /// <summary>
        /// Set only by ShowProcModulePicker; null means Collect writes no process module report.
        /// </summary>
        XmlDocument xmlDocProcInfo;
        XmlDocument xmlDocPISrvcs;
        XmlDocument xmlDocEvlogs;
        /// <summary>
        /// Static flags set by the ICMP probes in getPIServInfo and read by printNetStats and
        /// getLocalNetStats; they are never reset to false, and Collect gathers network stats
        /// before getPIServInfo probes, so on a first run those stats see both as false.
        /// </summary>
        internal static bool hasIPV4 = false;
        internal static bool hasIPV6 = false;

        ArrayList fileList = new ArrayList(new string[] {"fileinfo.xml", "fileinfo_x32.xml", "hostinfo.xml", "networkstats.xml", "pisdklogs.xml", 
            "serverlogs.xml", "pisrvdiags.xml", "procmodulediags.xml", "eventlogs.xml", "dat.localhost.tz", "(x86)dat.localhost.tz", 
            "(x86)dat.pisubsys.cfg", "dat.pisubsys.cfg", "dat.pitimeout.tbl", "(x86)dat.pitimeout.tbl"});

        public XmlDocument HostInfoXml
        {
            get { return xmlDocHostInfo; }
        }

        public XmlDocument NetStatsXml
        {
            get { return xmlDocNetStats; }
        }

        /// <summary>
        /// Returns the last file or installed-products report built, as both write the same field.
        /// </summary>
        public XmlDocument FileInfoXml
        {
            get { return xmlDocFileInfo; }
        }
        public XmlDocument PISrvDiagXml
        {
            get { return xmlDocPISrvDiag; }
        }
        public XmlDocument PISrvLogsXml
        {
            get { return xmlDocPISrvLogs; }
        }
        public XmlDocument PISDKLogXml
        {
            get { return xmlDocPISDKLog; }
        }
        public XmlDocument EventLogsXml
        {
            get { return xmlDocEvlogs; }
        }
        /// <summary>
        /// Holds the process module document accepted in the picker, or null after a cancelled
        /// dialog or before any dialog.
        /// </summary>
        public XmlDocument DLLInfoXml
        {
            get { return xmlDocProcInfo; }
        }

        public XmlDocument PIServices
        {
            get { return xmlDocPISrvcs; }
        }

        /// <summary>
        /// Must be set before Collect and before ShowProcModulePicker, which passes it to the
        /// dialog as its save folder.
        /// </summary>
        public string OutputDirName
        {
            get { return homeDir; }
            set { homeDir = value; }
        }

        public string HomeDirName
        {
            get { return sdkHomeDir; }
            set { sdkHomeDir = value; }
        }

        public string HomeDirNameAlt
        {
            get { return sdkHomeDirAlt; }
            set { sdkHomeDirAlt = value; }
        }

        public string PIServerInstPath
        {
            get { return piServerInstpath; }
            set { piServerInstpath = value; }
        }

        public bool IsServerNode
        {
            get { return isServerNode; }
            set { isServerNode = value; }
        }
        public bool ServerIs32Bit
        {
            get { return serverIs32Bit; }
            set { serverIs32Bit = value; }
        }
        public bool DeleteExistingFiles
        {
            get { return deleteExistingFiles; }
            set { deleteExistingFiles = value; }
        }
        public bool GetEventLogs
        {
            get { return includeEventLogs; }
            set { includeEventLogs = value; }
        }

        public string[] SelectedEventLogs
        {
            get { return selectedEventLogs; }
            set { selectedEventLogs = value; }
        }
        public bool GetSDKMessageLogs
        {
            get { return includeSDKLogs; }
            set { includeSDKLogs = value; }
        }
        public bool GetServerMessageLogs
        {
            get { return includeServerLogs; }
            set { includeServerLogs = value; }
        }

        public bool GetAllPIServers
        {
            get { return getAllServers; }
            set { getAllServers = value; }
        }

        /// <summary>
        /// Defaults to false; when true Collect copies pipc*.log files from both home folders and
        /// from the common application data log folder.
        /// </summary>
        public bool IncludePIPCLogs { get; set;}

        public ArrayList PIServerList
        {
            get { return piServerList; }
            set { piServerList = value; }
        }

        /// <summary>
        /// Stores the text unchecked; each collector parses it later, so an unreadable value only
        /// fails the step that reads it.
        /// </summary>
        public void setMsgLogTimeRange(string start, string end)
        {
            startTimeText = start;
            endTimeText = end;
        }

        public bool GetFileInfo
        {
            get { return getFileInfo; }
            set { getFileInfo = value; }
        }
        /// <summary>
        /// Controls the InstalledProducts.xml report, which is on by default.
        /// </summary>
        public bool GetProductInfo
        {
            get { return includeInstalledSW; }
            set { includeInstalledSW = value; }
        }
        public bool GetSysInfo
        {
            get { return getSysInfo; }
            set { getSysInfo = value; }
        }
        public bool GetNetStats
        {
            get { return getNetStats; }
            set { getNetStats = value; }
        }
        /// <summary>
        /// Also passed into each PISystemProgramsAndFiles report, so it affects the file reports as
        /// well.
        /// </summary>
        public bool GetInterfaceSetup
        {
            get { return getInterfaceSetup; }
            set { getInterfaceSetup = value; }
        }
        public void Collect(ToolStripStatusLabel statusLabel)
        {
            // Creating the SDK here, before anything else, lets every later catch block log
            // through piSDK.MessageLog.
            if (piSDK == null)
            {
                piSDK = new PISDK.PISDK();
            }

            // Must come first: later steps write into homeDir and into its Setup, Win64 and
            // SDKTraceLogs subfolders without creating them all themselves.
            CreateSupportFolder();
            
            // Installed SW Report
            if (includeInstalledSW)
            {
                try
                {
                    // Always written as InstalledProducts.xml, because false is passed as the
                    // bitness flag.
                    installedSWReport(homeDir, true, false);
                }
                catch (Exception ex) 
                {
                    piSDK.MessageLog.PutString("Retrieving installed S/W info failed: " + ex.Message);
                }
            }
            
            //ComponentsFileVersion Report
            if (getFileInfo)
            {
                // With isX32 false the report lands in the Win64 subfolder; a null or empty folder
                // skips it without an error.
                if (!(string.IsNullOrEmpty(sdkHomeDir)))
                {
                    try
                    {
                        fileVersionReport(homeDir,sdkHomeDir, true , false, false);
                    }
                    catch (Exception ex)
                    {
                        piSDK.MessageLog.PutString("Retrieving OSI 64-bit files failed: " + ex.Message);
                    }
                }
                if (!(string.IsNullOrEmpty(sdkHomeDirAlt)))
                {
                    try
                    {
                        // With isX32 true the report is written to the output root.
                        fileVersionReport(homeDir, sdkHomeDirAlt, true,true, false);
                    }
                    catch (Exception ex)
                    {
                        piSDK.MessageLog.PutString("Retrieving OSI 32-bit files failed: " + ex.Message);
                    }
                }

                if (isServerNode)
                {
                    try
                    {
                        // With the server flag set the file name gets a _PIServer suffix and the
                        // Win64 folder is not used.
                        fileVersionReport(homeDir, piServerInstpath, true, false, true);
                    }
                    catch (Exception ex)
                    {
                        piSDK.MessageLog.PutString("Retrieving OSI server files failed: " + ex.Message);
                    }
                }

                // Copy PIPC.ini file to the support folder.
                try
                {
                    // The file is copied from the Windows folder with overwrite allowed; any
                    // failure is swallowed without a log entry.
                    string winDir = Environment.GetEnvironmentVariable("windir");
                    string pipcFileName = @"\pipc.ini";
                    if (File.Exists(winDir + pipcFileName))
                    {
                        File.Copy(winDir + pipcFileName, homeDir + pipcFileName, true);
                    }
                }
                catch (Exception)
                {
                }
             }
            
            //Include PI Server Message Logs
            if (includeServerLogs)
            {
                try
                {
                    // Server logs are filtered by the same server selection rules as the server
                    // diagnostics.
                    getServerLogs(homeDir, true);
                }
                catch (Exception ex)
                {
                    piSDK.MessageLog.PutString("Retrieving server logs failed: " + ex.Message);
                }
            }

            // Include system event logs
            if (includeEventLogs)
            {
                try
                {
                    // Only logs named in selectedEventLogs are read, restricted to the shared time
                    // window.
                    getSystemEventLogs(homeDir,true);
                }
                catch (Exception ex)
                {
                    piSDK.MessageLog.PutString("Retrieving event logs failed: " + ex.Message);
                }
            }

            //Include PIPC logs
            if (IncludePIPCLogs)
            {
                if (!(string.IsNullOrEmpty(sdkHomeDir)))
                {
                    try
                    {
                        // False marks this as the 64-bit folder, so its logs go to the Win64
                        // subfolder.
                        getPIPCLogs(homeDir, sdkHomeDir, false);
                    }
                    catch (Exception ex)
                    {
                        piSDK.MessageLog.PutString("Retrieving pipc logs (64-bit) failed: " + ex.Message);
                    }
                }
                if (!(string.IsNullOrEmpty(sdkHomeDirAlt)))
                {
                    try
                    {
                        getPIPCLogs(homeDir, sdkHomeDirAlt, true);
                    }
                    catch (Exception ex)
                    {
                        piSDK.MessageLog.PutString("Retrieving pipc logs (32-bit) failed: " + ex.Message);
                    }
                }
                try
                {
                    // Runs independently of both home folders, since it reads a fixed location
                    // under common application data.
                    getPIAPI64Logs(homeDir);
                }
                catch (Exception ex)
                {
                    piSDK.MessageLog.PutString("Retrieving piapi logs (64-bit) failed: " + ex.Message);
                }
            }

            // Include setup logs
            try
            {
                // Setup and trace logs are copied whatever options are set; each home folder has
                // its own try block, so a failure with one still lets the other run.
                getSetupLogs(homeDir, sdkHomeDir);
            }
            catch (Exception ex)
            {
                piSDK.MessageLog.PutString("Retrieving setup logs (64-bit) failed: " + ex.Message);
            }

            try
            {
                getSetupLogs(homeDir, sdkHomeDirAlt);
            }
            catch (Exception ex)
            {
                piSDK.MessageLog.PutString("Retrieving setup logs (32-bit) failed: " + ex.Message);
            }

            try
            {
                getSDKTraceLogs(homeDir);
            }
            catch (Exception ex)
            {
                piSDK.MessageLog.PutString("Retrieving SDK trace logs failed: " + ex.Message);
            }
            
            if (getSysInfo)
            {
                // Get System Diags
                try
                {
                    // Host information and PI services are both tied to the system info option and
                    // each has its own error handling.
                    getLocalHostInfo(homeDir, true);
                }
                catch (Exception ex)
                {
                    piSDK.MessageLog.PutString("Retrieving localhost info failed: " + ex.Message);
                }
                try
                {
                    getPIServices(homeDir, true);
                }
                catch (Exception ex)
                {
                    piSDK.MessageLog.PutString("Retrieving PI services info failed: " + ex.Message);
                }
            }
            
            if (getNetStats)
            {
                // Get My Networking Stats
                try
                {
                    // Uses the static IPv4/IPv6 flags as they stand at this point in the run.
                    getLocalNetStats(homeDir, true);
                }
                catch (Exception ex)
                {
                    piSDK.MessageLog.PutString("Retrieving network stats failed: " + ex.Message);
                }
            }
            if (getInterfaceSetup)
            {
                try
                {
                    interfaceSetup(homeDir, true);
                }
                catch (Exception ex)
                {
                    piSDK.MessageLog.PutString("Retrieving interface setup failed: " + ex.Message);
                }
            }

            // Server diagnostics run when a list is supplied or all servers are requested.
            if (piServerList != null || GetAllPIServers)
            {
                // Get PIServerDiags
                try
                {
                    getPIServInfo(homeDir, true);
                }
                catch (Exception ex)
                {
                    piSDK.MessageLog.PutString("Retrieving PI Server info failed: " + ex.Message);
                }
            }

            // Unlike the steps around it this write has no try block, so an I/O exception here
            // leaves Collect before the SDK logs are gathered.
            if (xmlDocProcInfo != null)
            {
                // Get ProcDLLDiags Info
                System.Xml.XmlWriterSettings settings = new XmlWriterSettings();
                //By setting XmlWriterSettings, we can control whether to indent or not, and how to indent.
                settings.Indent = true;
                settings.IndentChars = ("   ");
                // The document was built earlier by the picker dialog; only the writing to disk
                // happens here.
                System.Xml.XmlWriter w = System.Xml.XmlWriter.Create(Path.Combine(homeDir, "ProcModuleDiags.xml"), settings);
                xmlDocProcInfo.WriteContentTo(w);
                w.Flush();
                w.Close();
            }
            // Include SDK Message Logs
            
            if (includeSDKLogs)
            {
                // Running last means messages the earlier catch blocks wrote to the SDK log can
                // appear in PISDKLogs.xml when the time window reaches the present.
                try
                {
                    getSDKLogs(homeDir, true);
                }
                catch (Exception ex)
                {
                    piSDK.MessageLog.PutString("Retrieving SDK logs failed: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Shows the process picker modally and keeps its result for Collect; only an OK result
        /// stores a document, any other result clears it so no process module report is written.
        /// </summary>
        public DialogResult ShowProcModulePicker(IWin32Window ownerWindow, Form mainForm)
        {
            //declaring its ownership will make it modal to the calling window.
            parentForm  = mainForm;
            if (procSel == null)
            {
                procSel = new ProcessSelection();
            }
            procSel.StartPosition = FormStartPosition.CenterParent;
            // Reassigned on every call, so a changed OutputDirName reaches a reused dialog.
            procSel.SaveToFolderName = homeDir;
            procSel.ParentFrm = mainForm;
            DialogResult ret = procSel.ShowDialog(ownerWindow);
            
            if (ret == DialogResult.OK)
            {
                xmlDocProcInfo = procSel.ProcInfoXml;
            }
            else
            {
                xmlDocProcInfo = null;
            }
            return ret;
        }
        
        /// <summary>
        /// Prepares homeDir for a run: a missing folder is created, an existing one is emptied or
        /// moved aside, and the three subfolders are then created in every case.
        /// </summary>
        private void CreateSupportFolder()
        {
            //setup the output folder
            DirectoryInfo di = new DirectoryInfo(homeDir);
            // The DirectoryInfo state is read once here, so the branch reflects the folder at this
            // moment.
            if (!di.Exists)
            {
                Directory.CreateDirectory(homeDir);
            }
            else if (deleteExistingFiles)
            {
                FileSystemInfo[] fsinfo = di.GetFileSystemInfos();

                // Iterate through the FileSystemInfo objects deleting them without showing the Recycle Bin confirmation dialog box.
                // If a subfolder is found, the DeleteFileSystemInfo recursive method is called.
                foreach (FileSystemInfo fsi in fsinfo)
                {
                    // Each top-level entry is removed recursively; an entry that cannot be deleted
                    // throws out of CreateSupportFolder and Collect.
                    DeleteFileSystemInfo(fsi);
                }
            }
            else
            {
                // The old folder keeps a suffix of Ticks divided by 10000, that is milliseconds;
                // for Ticks 630000000000000000 the folder becomes homeDir_63000000000000.
                di.MoveTo(homeDir + "_" + (DateTime.Now.Ticks / 10000));
                // di is pointed at the fresh folder so the subfolders below are made in it rather
                // than in the renamed one.
                di = Directory.CreateDirectory(homeDir);
            }
            // In the deletion branch di still refers to the emptied folder, so the subfolders are
            // recreated there.
            di.CreateSubdirectory("Setup");
            di.CreateSubdirectory("Win64");
            di.CreateSubdirectory("SDKTraceLogs");
        }

        /// <summary>
        /// Serializes a new Products object to XML, keeps it in xmlDocFileInfo and optionally
        /// writes it, adding _x32 to the file name when isX32 is set.
        /// </summary>
        private void installedSWReport(string saveDir, bool saveToDisk, bool isX32)
        {
            Stream outStream = new MemoryStream();

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = ("   ");
            XmlWriter w;

            Products p = new Products();

            // Now Serialize to a Stream 
            XmlSerializer serializer = new XmlSerializer(typeof(Products));
            // Serializing to memory first lets the same XML be loaded into an XmlDocument for the
            // property and then written with indentation.
            serializer.Serialize(outStream, p);

            xmlDocFileInfo = new XmlDocument();

            try
            {
                // A schema that cannot be loaded is ignored; XmlDocument.Load does not validate
                // against these schemas, which only take effect in a later Validate call.
                xmlDocFileInfo.Schemas.Add("www.OSIsoft.com/PISDK-Diags.xsd", "PISDK-Diags.xsd");
            }
            catch (Exception)
            {
            }
            
            // The serializer leaves the stream at its end, so it must be rewound or Load finds no
            // content.
            outStream.Position = 0;
            xmlDocFileInfo.Load(outStream);

            string extInfo = isX32 ? "_x32" : "";
            if (saveToDisk)
            {
                w = System.Xml.XmlWriter.Create(Path.Combine(saveDir, "InstalledProducts" + extInfo + ".xml"), settings);
                xmlDocFileInfo.WriteContentTo(w);
                w.Flush();
                w.Close();
            }
        }

        /// <summary>
        /// The homeDir parameter hides the field of the same name; here it is the folder whose
        /// files are reported, while saveDir is where the XML goes.
        /// </summary>
        private void fileVersionReport(string saveDir, string homeDir, bool saveToDisk, bool isX32, bool isServer)
        {
            Stream outStream = new MemoryStream();


            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = ("   ");
            XmlWriter w;

            // The report object receives the scanned folder, the output folder, the bitness flag
            // and the interface setup option.
            PISystemProgramsAndFiles p = new PISystemProgramsAndFiles(homeDir, saveDir, isX32, getInterfaceSetup);

            // Now Serialize to a Stream 
            XmlSerializer serializer = new XmlSerializer(typeof(PISystemProgramsAndFiles));
            serializer.Serialize(outStream, p);

            xmlDocFileInfo = new XmlDocument();

            try
            {
                xmlDocFileInfo.Schemas.Add("www.OSIsoft.com/PISDK-Diags.xsd", "PISDK-Diags.xsd");
            }
            catch (Exception)
            {
            }
            
            outStream.Position = 0;
            xmlDocFileInfo.Load(outStream);

            // Output paths: 64-bit gives saveDir\Win64\FileInfo.xml, 32-bit gives
            // saveDir\FileInfo.xml, and server gives saveDir\FileInfo_PIServer.xml whatever isX32
            // is.
            string extInfo = isServer ? "_PIServer" : "";

            //we don't use x32 or x64 for the PIServer since that could be a 32 bit or a 64 bit OS
            if (string.IsNullOrEmpty(extInfo))
            {
                saveDir = isX32 ? saveDir : Path.Combine(saveDir, "Win64");
            }

            if (saveToDisk)
            {
                w = System.Xml.XmlWriter.Create(Path.Combine(saveDir, "FileInfo" + extInfo + ".xml"), settings);
                xmlDocFileInfo.WriteContentTo(w);
                w.Flush();
                w.Close();
            }
        }

        /// <summary>
        /// Returns piapi32.dll from System32 when get32Bit is false or from SysWOW64 when it is
        /// true, and null when the file is missing or the folder cannot be read.
        /// </summary>
        public static FileInfo getPIAPIInfo(bool get32Bit)
        {
            //Get piapi32.dll file info
            System.IO.FileInfo[] myFile = null;
            try
            {
                DirectoryInfo myDirInfo;
                if (!get32Bit)
                {
                    myDirInfo = new DirectoryInfo(Environment.GetEnvironmentVariable("windir") + @"\system32");
                    // GetFiles with a name containing no wildcard returns at most the one matching
                    // file.
                    myFile = myDirInfo.GetFiles(@"piapi32.dll");
                }
                else
                {
                    myDirInfo = new DirectoryInfo(Environment.GetEnvironmentVariable("windir") + @"\SysWOW64");
                    myFile = myDirInfo.GetFiles(@"piapi32.dll");
                }

            }
            catch (Exception)
            {
            }
            // Any exception above leaves myFile null, which folds into the not-found result.
            if (myFile == null || myFile.Length <= 0)
                return null;
            else
                return myFile[0];
        }

        /// <summary>
        /// Collects message log entries from each selected server in the shared time window and
        /// writes them to ServerLogs.xml as one PIMessages document.
        /// </summary>
        private void getServerLogs(string homeDirName, bool saveToDisk)
        {
            Stream outStream = new MemoryStream();

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = ("   ");
            XmlWriter w;
            PIMessages msgContainer = new PIMessages();
            msgContainer.CultureInfo = System.Globalization.CultureInfo.CurrentCulture.Name;
            int totMsgCount = 0;


            foreach (PISDK.Server piSrv in piSDK.Servers)
            {
                // A server is included when all servers are requested or its lowercased name is in
                // piServerList.
                if (GetAllPIServers || piServerList.Contains(piSrv.Name.ToLowerInvariant()))
                {                        
                    if (!piSrv.Connected)
                    {
                        // An empty connection string makes the SDK use its stored defaults. A
                        // server that cannot be opened is logged and skipped, and the others are
                        // still collected.
                        try
                        {
                            piSrv.Open("");
                        }
                        catch (Exception ex)
                        {
                            piSDK.MessageLog.PutString("Connecting to server " + piSrv.Name + " for logs failed: " + ex.Message);
                            continue;
                        }
                    }
                    // The cast requires the server's log object to support MessageLog2, which
                    // provides List2.
                    msgLog = (MessageLog2)piSrv.MessageLog;
                    
                    PITimeFormat timewrap = new PITimeFormatClass();
                    PITimeFormat timewrapEnd = new PITimeFormatClass();
                    timewrap.InputString = startTimeText;
                    timewrapEnd.InputString = endTimeText;

                    // The window text is parsed again for each server, so a relative end time is
                    // resolved at the moment that server is queried.
                    LogMessagesEx mlogMsgs = msgLog.List2(timewrap.LocalDate, timewrapEnd.LocalDate, 10000, "*", "*", -1, pisdkSeverityLevel.slNoSeverity, null, null, 0);
                    // MessageCount is the sum over servers, e.g. 40 messages from one server and
                    // 15 from another give 55.
                    totMsgCount += mlogMsgs.Count;
                    foreach (LogMessage2 log in mlogMsgs)
                    {

                        PIMessage msgStruct = new PIMessage();

                        IPICollective myPIColl = (IPICollective)piSrv;
                        if (myPIColl.IsCollectiveMember)
                        {
                            msgStruct.MachineName = myPIColl.CollectiveName;
                        }

                        // Every message is tagged with the server it was read from.
                        msgStruct.MachineName = piSrv.Name;
                        msgStruct.MessageTime = log.LogTime.ToString();
                        msgStruct.MessageID = log.ID;
                        msgStruct.Category = log.Category;
                        msgStruct.Priority = log.Priority;
                        // The cast keeps the numeric severity value, so FriendlySeverity must
                        // share its values with the SDK severity enumeration.
                        msgStruct.MessageSeverity = (FriendlySeverity)log.Severity;
                        msgStruct.ProcessName = log.ProgramName;
                        msgStruct.OriginatingHost = log.OriginatingHost;
                        msgStruct.OriginatingOSUser = log.OriginatingOSUser;
                        msgStruct.OriginatingPIUser = log.OriginatingPIUser;
                        msgStruct.Message = log.message;
                        msgContainer.PIMessageList.Add(msgStruct);
                    }

                }
            }
            // Stored as text because the container exposes the count as a string.
            msgContainer.MessageCount = totMsgCount.ToString();

            // Now Serialize to a Stream 
            XmlSerializer serializer = new XmlSerializer(typeof(PIMessages));
            serializer.Serialize(outStream, msgContainer);

            xmlDocPISrvLogs = new XmlDocument();
            try
            {
                xmlDocPISrvLogs.Schemas.Add("www.OSIsoft.com/PISDK-Diags.xsd", "PISDK-Diags.xsd");
            }
            catch (Exception) 
            {
            }
           
            // Rewinding is required before Load, as the serializer leaves the position at the end.
            outStream.Position = 0;
            xmlDocPISrvLogs.Load(outStream);

            if (saveToDisk)
            {
                w = System.Xml.XmlWriter.Create(Path.Combine(homeDirName, "ServerLogs.xml"), settings);
                xmlDocPISrvLogs.WriteContentTo(w);
                w.Flush();
                w.Close();
            }
        }

        /// <summary>
        /// Reads the local SDK message log for the shared time window and writes it to
        /// PISDKLogs.xml with the log type fields set for the SDK.
        /// </summary>
        private void getSDKLogs(string homeDirName, bool saveToDisk)
        {
            msgLog = (MessageLog2)piSDK.MessageLog;

            PITimeFormat timewrap = new PITimeFormatClass();
            PITimeFormat timewrapEnd = new PITimeFormatClass();
            timewrap.InputString = startTimeText;
            timewrapEnd.InputString = endTimeText;

            // Uses the same List2 query as getServerLogs, but against the local SDK log.
            LogMessagesEx mlogMsgs = msgLog.List2(timewrap.LocalDate, timewrapEnd.LocalDate, 10000, "*", "*", -1, pisdkSeverityLevel.slNoSeverity, null, null, 0);

            Stream outStream = new MemoryStream();

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = ("   ");
            XmlWriter w;
            PIMessages msgContainer = new PIMessages();
            msgContainer.CultureInfo = System.Globalization.CultureInfo.CurrentCulture.Name;
            msgContainer.Type = MessageLogType.I_SDK;
            msgContainer.LogType = "PISDKLog";
            // The count comes from the query result, so it matches the number of entries added
            // below.
            msgContainer.MessageCount = mlogMsgs.Count.ToString();

            foreach (LogMessage2 log in mlogMsgs)
            {
                PIMessage msgStruct = new PIMessage();
                // Each entry is tagged with this machine's host name, looked up once per message.
                msgStruct.MachineName = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().HostName;
                msgStruct.MessageTime = log.LogTime.ToString();
                msgStruct.MessageID = log.ID;
                msgStruct.Category = log.Category;
                msgStruct.Priority = log.Priority;
                msgStruct.MessageSeverity = (FriendlySeverity)log.Severity;
                msgStruct.ProcessName = log.ProgramName;
                msgStruct.OriginatingHost = log.OriginatingHost;
                msgStruct.OriginatingOSUser = log.OriginatingOSUser;
                msgStruct.OriginatingPIUser = log.OriginatingPIUser;
                msgStruct.Message = log.message;
                msgContainer.PIMessageList.Add(msgStruct);
            }

            // Now Serialize to a Stream 
            XmlSerializer serializer = new XmlSerializer(typeof(PIMessages));
            serializer.Serialize(outStream, msgContainer);

            xmlDocPISDKLog = new XmlDocument();

            try
            {
                xmlDocPISDKLog.Schemas.Add("www.OSIsoft.com/PISDK-Diags.xsd", "PISDK-Diags.xsd");
            }
            catch (Exception ex)
            { 
                // A schema load failure is ignored here, as in the other reports.
                ex.Message.ToString();
            }
            
            outStream.Position = 0;
            xmlDocPISDKLog.Load(outStream);

            if (saveToDisk)
            {
                w = System.Xml.XmlWriter.Create(Path.Combine(homeDirName, "PISDKLogs.xml"), settings);
                xmlDocPISDKLog.WriteContentTo(w);
                w.Flush();
                w.Close();
            }
        }

        /// <summary>
        /// Reads each event log named in selectedEventLogs, keeps the entries whose generation time
        /// falls in the window, and writes them to EventLogs.xml.
        /// </summary>
        private void getSystemEventLogs(string homeDirName, bool saveToDisk)
        {
            // Copied into an ArrayList so Contains can test the lowercased log names.
            ArrayList selectedLogs = new ArrayList(selectedEventLogs);

            Stream outStream = new MemoryStream();

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = ("   ");
            XmlWriter w;

            // Get each event log and write out each event attribute to the xmlDoc.
            EventLog[] logs = EventLog.GetEventLogs();

            SystemEventLogs SysLogs = new SystemEventLogs();

            PITimeFormatClass timewrap = new PITimeFormatClass();
            PITimeFormatClass timewrapEnd = new PITimeFormatClass();

            timewrap.InputString = startTimeText;
            timewrapEnd.InputString = endTimeText;
            // Times are compared as ticks of local DateTime values.
            long startTime = timewrap.LocalDate.Ticks;
            long endTime = timewrapEnd.LocalDate.Ticks;
            // A reversed window is swapped: with start "*" and end "*-1d" the range becomes one
            // day ago to now instead of matching nothing.
            if (startTime > endTime)
            {
                endTime = startTime;
                startTime = timewrapEnd.LocalDate.Ticks;
            }

            foreach (EventLog log in logs)
            {
                // Names in selectedEventLogs must be lowercase to match.
                if (selectedLogs.Contains(log.Log.ToLowerInvariant()))
                {
                    SystemLog eventLog = new SystemLog();

                    eventLog.LogName = log.Log;
                    eventLog.MsgCount = 0;
                    // The log is added before its entries are read, so a selected log with no
                    // entries in the window still appears with MsgCount 0.
                    SysLogs.SystemLog.Add(eventLog);


                    foreach (EventLogEntry entry in log.Entries)
                    {
                        // Both ends are inclusive; the filter uses TimeGenerated while the stored
                        // time is TimeWritten.
                        if ( entry.TimeGenerated.Ticks >= startTime && entry.TimeGenerated.Ticks <= endTime )
                        {
                            EvLogEntry newEntry = new EvLogEntry();
                            newEntry.Category = entry.Category;
                            newEntry.Message = entry.Message;
                            newEntry.MessageTime = entry.TimeWritten.ToString();
                            newEntry.UserName = entry.UserName;
                            newEntry.InstanceID = entry.InstanceId;
                            newEntry.Source = entry.Source;
                            newEntry.EntryType = entry.EntryType.ToString();

                            eventLog.MsgCount++;
                            eventLog.Event.Add(newEntry);
                        }
                        else if (entry.TimeGenerated.Ticks > endTime)
                        {
                            break;  // This will make sure we skip all messages that are delivered in chronological order
                        }
                    }
                }
            }


            // Now Serialize to a Stream 
            XmlSerializer serializer = new XmlSerializer(typeof(SystemEventLogs));
            serializer.Serialize(outStream, SysLogs);

            xmlDocEvlogs = new XmlDocument();

            try
            {
                xmlDocEvlogs.Schemas.Add("www.OSIsoft.com/PISDK-Diags.xsd", "PISDK-Diags.xsd");
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            
            outStream.Position = 0;
            xmlDocEvlogs.Load(outStream);


            if (saveToDisk)
            {
                w = System.Xml.XmlWriter.Create(Path.Combine(homeDirName, "EventLogs.xml"), settings);
                xmlDocEvlogs.WriteContentTo(w);
                w.Flush();
                w.Close();
            }
        }

        /// <summary>
        /// Copies pipc*.log files from the dat folder of the given home folder that overlap the
        /// time window; the parameters hide the fields of the same names.
        /// </summary>
        private void getPIPCLogs(string homeDir, string sdkHomeDir, bool is32BitOS)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(sdkHomeDir + @"\dat");
            FileInfo[] myFiles = dirInfo.GetFiles("pipc*.log");
            // GetFiles returns an empty array when nothing matches, so this ends the method
            // without copying.
            if (myFiles == null || myFiles.Length == 0)
            {
                return;
            }

            PITimeFormat timewrap = new PITimeFormatClass();
            PITimeFormat timewrapEnd = new PITimeFormatClass();
            timewrap.InputString = startTimeText;
            timewrapEnd.InputString = endTimeText;

            // Logs from the 32-bit home go to the output root and those from the 64-bit home to
            // Win64.
            string saveDir = homeDir + @"\";
            if (!is32BitOS)
            {
                saveDir += @"\Win64\";
            }
            foreach (FileInfo log in myFiles)
            {
                // A file is copied when its lifetime overlaps the window: created before the
                // window ends and last written after it starts; with a one-day window, a file
                // created three days ago but written an hour ago is copied, one last written two
                // days ago is not.
                if (log.CreationTime <= timewrapEnd.LocalDate && log.LastWriteTime >= timewrap.LocalDate)
                {
                    // CopyTo without overwrite throws if the name already exists, which ends this
                    // method and is logged by Collect.
                    log.CopyTo(saveDir + log.Name);
                }
            }
        }

        /// <summary>
        /// Copies pipc*.log files overlapping the time window from PISystem\LogFiles under common
        /// application data, prefixing each copy with API_, so pipc.log becomes API_pipc.log in the
        /// output root.
        /// </summary>
        private void getPIAPI64Logs(string homeDir)
        {
            string piapi64Folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\PISystem\LogFiles";
            if (Directory.Exists(piapi64Folder))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(piapi64Folder);
                FileInfo[] myFiles = dirInfo.GetFiles("pipc*.log");
                string saveDir = homeDir + @"\API_";
                // The window text is only parsed when there are files to test.
                if (myFiles != null && myFiles.Length > 0)
                {
                    PITimeFormat timewrap = new PITimeFormatClass();
                    PITimeFormat timewrapEnd = new PITimeFormatClass();
                    timewrap.InputString = startTimeText;
                    timewrapEnd.InputString = endTimeText;

                    foreach (FileInfo log in myFiles)
                    {
                        if (log.CreationTime <= timewrapEnd.LocalDate && log.LastWriteTime >= timewrap.LocalDate)
                        {
                            log.CopyTo(saveDir + log.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies every *setup*.log from the home folder's dat directory into Setup, with no time
        /// filter.
        /// </summary>
        private void getSetupLogs(string homeDir, string sdkHomeDir)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(sdkHomeDir + @"\dat");
            FileInfo[] myFiles = dirInfo.GetFiles("*setup*.log");
            if (myFiles == null || myFiles.Length == 0)
            {
                return;
            }
            string saveDir = homeDir + @"\Setup";

            // Setup normally exists after CreateSupportFolder; this covers a folder removed in
            // between.
            if (!Directory.Exists(saveDir))
            {
                Directory.CreateDirectory(saveDir);
            }

            foreach (FileInfo log in myFiles)
            {
                // Collect calls this for both home folders, so a name already copied from the
                // first gets a suffix of Ticks divided by 10000000, which is whole seconds, e.g.
                // pisetup.log_63800000000.
                if (File.Exists(saveDir + @"\" + log.Name))
                {
                    log.CopyTo(saveDir + @"\" + log.Name + @"_" + DateTime.Now.Ticks / 10000000);
                }
                else
                {
                    log.CopyTo(saveDir + @"\" + log.Name);
                }
            }
        }

        /// <summary>
        /// Finds the trace log folder from the TRACELOGPATH SDK registry value and copies
        /// pisdktrace*.log files overlapping the time window into SDKTraceLogs.
        /// </summary>
        private void getSDKTraceLogs(string homeDir)
        {
            PISDKRegClass ourReg = new PISDKRegClass();
            object sdkfilepath = null;

            try
            {
                // Any failure reading the value leaves sdkfilepath null, and the method then does
                // nothing.
                sdkfilepath = ourReg.GetSDKVersionKey("TRACELOGPATH");
            }
            catch
            { }

            if (sdkfilepath != null)
            {
                string myPath = sdkfilepath.ToString();

                if (Directory.Exists(myPath))
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(myPath);
                    FileInfo[] myFiles = dirInfo.GetFiles("pisdktrace*.log");
                    if (myFiles == null || myFiles.Length == 0)
                    {
                        return;
                    }

                    DirectoryInfo dirInfo2 = new DirectoryInfo(homeDir);
                    // Recreates the subfolder if it is missing, since CreateSupportFolder normally
                    // made it.
                    if (!Directory.Exists(homeDir + @"\SDKTraceLogs"))
                    {
                        dirInfo2.CreateSubdirectory("SDKTraceLogs");
                    }
                    PITimeFormat timewrap = new PITimeFormatClass();
                    PITimeFormat timewrapEnd = new PITimeFormatClass();
                    timewrap.InputString = startTimeText;
                    timewrapEnd.InputString = endTimeText;

                    // Get SDKPath value and retrieve pisdkTrace.log
                    foreach (FileInfo log in myFiles)
                    {
                        // Same overlap test as the PIPC logs: created before the window end and
                        // written after its start.
                        if (log.CreationTime <= timewrapEnd.LocalDate && log.LastWriteTime >= timewrap.LocalDate)
                        {
                            log.CopyTo(homeDir + @"\SDKTraceLogs\" + log.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds LocalHostInfo from the SDK object, keeps the serialized XML in xmlDocHostInfo and
        /// optionally writes HostInfo.xml.
        /// </summary>
        private void getLocalHostInfo(string homeDirName, bool saveToFile)
        {

            LocalHostInfo hostInfo = new LocalHostInfo(piSDK);

            XmlSerializer serializer = new XmlSerializer(typeof(LocalHostInfo));
            Stream stream = new MemoryStream();
            serializer.Serialize(stream, hostInfo);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = ("   ");

            // Now Load the Serialized Stream 
            xmlDocHostInfo = new XmlDocument();
            // The stream is rewound before Load; the schema step in between does not touch it.
            stream.Position = 0;
            try
            {
                xmlDocHostInfo.Schemas.Add("www.OSIsoft.com/PISDK-Diags.xsd", "PISDK-Diags.xsd");
            }
            catch (Exception)
            {
            }
            xmlDocHostInfo.Load(stream);

            if (saveToFile)
            {
                System.Xml.XmlWriter w = System.Xml.XmlWriter.Create(Path.Combine(homeDirName, "HostInfo.xml"), settings);
                xmlDocHostInfo.WriteContentTo(w);
                w.Flush();
                w.Close();
            }
        }

        /// <summary>
        /// Builds NetworkStatistics from the global IP properties and the static IPv4/IPv6 flags,
        /// then keeps and optionally writes it as NetworkStats.xml.
        /// </summary>
        private void getLocalNetStats(string homeDirName, bool saveToFile)
        {
            NetworkStatistics netInfo = new NetworkStatistics(IPGlobalProperties.GetIPGlobalProperties(),  hasIPV4, hasIPV6);

            XmlSerializer serializer = new XmlSerializer(typeof(NetworkStatistics));
            Stream stream = new MemoryStream();
            serializer.Serialize(stream, netInfo);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = ("   ");

            // Now Load the Serialized Stream 
            xmlDocNetStats = new XmlDocument();

            stream.Position = 0;
            try
            {
                xmlDocNetStats.Schemas.Add("www.OSIsoft.com/PISDK-Diags.xsd", "PISDK-Diags.xsd");
            }
            catch (Exception)
            {
            }

            xmlDocNetStats.Load(stream);

            if (saveToFile)
            {
                System.Xml.XmlWriter w = System.Xml.XmlWriter.Create(Path.Combine(homeDirName, "NetworkStats.xml"), settings);
                xmlDocNetStats.WriteContentTo(w);
                w.Flush();
                w.Close();
            }
        }

        private void interfaceSetup(string homeDir, bool saveToDisk)
        {
        }

        /// <summary>
        /// Probes which IP versions are available, builds a Server entry for each selected PI
        /// server, runs their collection, and writes the result to PISrvDiags.xml.
        /// </summary>
        private void getPIServInfo(string homeDirName, bool saveToFile)
        {
            // The IPv4 probe only runs while neither flag is set; a call that throws leaves the
            // flag false.
            if (!hasIPV4 && !hasIPV6)
            {
                try
                {
                    System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().GetIcmpV4Statistics();
                    hasIPV4 = true;
                }
                catch (Exception) 
                {
                }
            }
            //now try to get v6
            try
            {
                // IPv6 is probed on every call, since the flag only ever changes from false to
                // true.
                System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().GetIcmpV6Statistics();
                hasIPV6 = true;
            }
            catch (Exception) 
            {
            }

            Stream outStream = new MemoryStream();

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = ("   ");

            //Start:PISrvDiags
            xmlDocPISrvDiag = new XmlDocument();   

            // Servers are added first and collected together afterwards by collectNow.
            Servers srvs = new Servers();

            try
            {
                foreach (PISDK.Server piSrv in piSDK.Servers)
                {
                    if (getAllServers || piServerList.Contains(piSrv.Name.ToLowerInvariant()))
                    {
                        srvs.Server.Add(new Server(piSrv));
                    } 
                }
                // Any exception in selection or collection is swallowed, so whatever was gathered
                // up to that point is still serialized.
                srvs.collectNow();
            }
            catch (Exception)
            {
            }
            
            XmlSerializer serializer = new XmlSerializer(typeof(Servers));
            xmlDocPISrvDiag = new XmlDocument();
            // This document has no schema attached, unlike the other reports.
            serializer.Serialize(outStream, srvs);
            outStream.Position = 0;

            xmlDocPISrvDiag.Load(outStream);
            //End of:PISrvDiags
            if (saveToFile)
            {
                System.Xml.XmlWriter w = System.Xml.XmlWriter.Create(Path.Combine(homeDirName, "PISrvDiags.xml"), settings);
                xmlDocPISrvDiag.WriteContentTo(w);
                w.Flush();
                w.Close();
            }
        }
        
        /// <summary>
        /// Fills a ServerDiags with version, paths, time zone, clock offset, DNS results, ping and
        /// tracert output and matching hosts file lines for one server; everything runs in one try
        /// block, so a failure leaves the later fields unset.
        /// </summary>
        internal static void printNetStats(ServerDiags server, PISDK.Server piSrv)
        {
            try
            {
                server.Version = piSrv.ServerVersion.Version;
                server.InstallPath = piSrv.ServerVersion.FileLocation;
 		
                server.ID = piSrv.ServerID;
                server.OSInfo = piSrv.ServerVersion.OSName + " " + piSrv.ServerVersion.OSVersion;
                server.TZInfo = piSrv.PITimeZoneInfo.StandardShortName  + " Bias:"+ piSrv.PITimeZoneInfo.Bias;
               
                //Calculate the time difference between client and server.
                PITime b = new PITimeClass();
                // The server time is read before the client time is set, so the request delay is
                // included in the difference.
                PITime piSrvTime = piSrv.ServerTime();

                b.SetToCurrent(); //Set Client Time

                // Positive means the client clock is ahead: client 1000.5 and server 998.0 seconds
                // give 2.5.
                double calculateDiff 	= b.UTCSeconds - piSrvTime.UTCSeconds;
                server.UTC_Time_Diff = calculateDiff;

                server.DNS_Name	= System.Net.Dns.GetHostEntry(piSrv.Name).HostName;

                System.Net.IPAddress[] myAdd;
                myAdd = System.Net.Dns.GetHostAddresses(piSrv.Name);

                // One entry per address returned by DNS, in the order returned.
                server.IP_Addresses = new string[myAdd.Length];
                for (int i = 0; i < myAdd.Length; i++)
                {
                    server.IP_Addresses[i] = myAdd[i].ToString();
                }
            
                string argu = "";
                // With both IP versions available the first ping is forced to IPv4 and a second
                // ping with -6 follows; otherwise one ping runs with default settings.
                if (hasIPV4 && hasIPV6)
                {
                    argu = " -4";
                }
                // Do a PING
                runCMDProc("ping.exe", piSrv.Name + argu, ref server.Ping);
                // Do a PING v6
                if (hasIPV4 && hasIPV6)
                {
                    runCMDProc("ping", piSrv.Name + " -6", ref server.Ping_IPV6);
                }

                // Tracert follows the same rule, with the flag placed before the host name.
                argu = "";
                if (hasIPV4 && hasIPV6)
                {
                    argu = "-4 ";
                }
                // Do a TRACERT
                runCMDProc("tracert.exe", argu + piSrv.Name, ref server.Tracert);
                // Do a TRACERT v6
                if (hasIPV4 && hasIPV6)
                {
                    runCMDProc("tracert.exe", "-6 " + piSrv.Name, ref server.Tracert_IPV6);
                }

                // add host entries
                ArrayList hostList = new ArrayList();
                //Grab host/IP entry from HostFile
                string strHostEntries;
                // Reads the Windows hosts file line by line, lowercased so the match ignores case.
                StreamReader ts = new StreamReader(Environment.GetEnvironmentVariable("windir") + @"\system32\drivers\etc\hosts");
                while (!ts.EndOfStream)
                {

                    strHostEntries = ts.ReadLine().ToLowerInvariant();
                    //check if it contains the server name and skip comments '#'
                    if (!strHostEntries.StartsWith("#"))
                    {
                        // The match is a substring test on the whole line, so any line containing
                        // the server name is considered.
                        if (strHostEntries.Contains(piSrv.Name.ToLowerInvariant()))
                        {
                            // Text up to the last space is kept, falling back to the last tab; for
                            // "ipaddr srv1 alias" the stored text is "ipaddr srv1".
                            int spaceToDelimiter = strHostEntries.LastIndexOf(' ');
                            if(spaceToDelimiter <= 0)
                            {
                                spaceToDelimiter =  strHostEntries.LastIndexOf('\t');
                            }

                            // A line with no separator, or one only at its start, is skipped.
                            if (spaceToDelimiter > 0)
                            {
                                hostList.Add(strHostEntries.Substring(0, spaceToDelimiter));
                            }
                        }
                    }
                }
                server.Host_Entries = (string[])hostList.ToArray(typeof(string));
                // Closed only after the loop; an exception while reading skips this close as well
                // as the assignment above.
                ts.Close();

            }
            catch (Exception) 
            {
            }
        }

         /// <summary>
         /// Runs a console command hidden, captures its standard output, and returns its
         /// non-trivial lines through resultsObj; on failure it returns false and a single
         /// CMD_FAILED line.
         /// </summary>
         internal static bool runCMDProc(string cmdName, string args, ref string[] resultsObj)
        {
            String s = "";
            bool retVal = true;
            ArrayList strArr = new ArrayList();

            try
            {
                ProcessStartInfo info = new ProcessStartInfo();
                info.Arguments = args;
                info.FileName = cmdName;
                info.UseShellExecute = false;
                info.RedirectStandardOutput = true;
                info.CreateNoWindow = true;
                Process p = Process.Start(info);
                // Reading all output before WaitForExit keeps the child from blocking on a full
                // output pipe.
                s = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                string[] lines;
                String strlocal;
                char[] cChars = { '\r' };
                char[] cChars1 = { '\n' };

                // Output is split on carriage returns and leading or trailing line feeds are
                // trimmed; "Reply\r\n\r\nDone\r\n" yields "Reply" and "Done", as lines of one
                // character or less are dropped.
                lines = s.Split(cChars, StringSplitOptions.RemoveEmptyEntries);
                // This array is replaced at the end by the filtered list, so its length is not the
                // final count.
                resultsObj = new string[lines.Length];

                foreach (string strWrk in lines)
                {
                    strlocal = strWrk.Trim(cChars1);
                    if (strlocal.Length > 1)
                    {
                        strArr.Add(strlocal);
                    }
                }

            }
            catch (Exception e)
            {
                retVal = false;
                // The message is stored as the only output line, so the caller still gets a
                // readable result.
                strArr.Add("CMD_FAILED: + " + e.Message);
            }

            // Both paths end here, so resultsObj is always a new array, empty when a command
            // printed nothing useful.
            resultsObj = (string[])strArr.ToArray(typeof(string));
            return retVal;
        }

         /// <summary>
         /// Builds PISystemServices for the output folder, keeps the serialized XML in
         /// xmlDocPISrvcs and optionally writes PIServices.xml.
         /// </summary>
         private void getPIServices(string homeDirName, bool saveToFile)
        {
            // Create Our PI System Services Object
            PISystemServices pisSrvcs = new PISystemServices(homeDirName, false);

            // Create the XML Doc from the object
            XmlSerializer srl = new XmlSerializer(typeof(PISystemServices));
            Stream pisDat = new MemoryStream();
            srl.Serialize(pisDat, pisSrvcs);


            // Attach the XMLWriter Setttings (Used later to format xml output with Line feeds, etc)
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = ("   ");

            // Create the output XML Document.
            xmlDocPISrvcs = new XmlDocument();
       
            pisDat.Position = 0;
            try
            {
                xmlDocPISrvcs.Schemas.Add("www.OSIsoft.com/PISDK-Diags.xsd", "PISDK-Diags.xsd");
            }
            catch (Exception) { }
            
            xmlDocPISrvcs.Load(pisDat);

            //Only write out a copy if desired.
            if (saveToFile)
            {
                System.Xml.XmlWriter w = System.Xml.XmlWriter.Create(Path.Combine(homeDirName, "PIServices.xml"), settings);
                xmlDocPISrvcs.WriteContentTo(w);
                w.Flush();
                w.Close();
            }
        }
         
        // Delete the file System Info recursively.
        private static void DeleteFileSystemInfo(FileSystemInfo fileSystemInfo)
        {
            // Check to see if this FileSystemInfo object is a directory
            // If it is, then remove any objects it may have.
            fileSystemInfo.Attributes = FileAttributes.Normal;

            // Setting Normal attributes first lets read-only entries be deleted.
            DirectoryInfo directory = fileSystemInfo as DirectoryInfo;
            if (directory != null)
            {
                // Children are removed before the directory itself, as Delete on a non-empty
                // DirectoryInfo fails.
                foreach (FileSystemInfo childInfo in directory.GetFileSystemInfos())
                {
                    // Call DeleteFileSystemInfo recursivley to set all subfolders
                    // FileSystemInfo objects' attribute to normal.
                    // Once all subitems are set, the directories and subfolders' attributes
                    // will be set to normal.
                    DeleteFileSystemInfo(childInfo);
                }
            }
            // Delete the file system object.
            fileSystemInfo.Delete();
        }
    }

}
