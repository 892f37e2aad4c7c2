/*
 * Finds PI interface programs on the local machine and groups the Windows services that run them
 * by the PI server named in their batch files. FullInterfaceScan first records each service's
 * start mode through WMI. It then gathers candidate interface directories from the 32- and 64-bit
 * registry views, the PIPC Interfaces folder and the services that depend on the buffering
 * services, and parses each batch file there for a host= argument to fill KnownInterfaces. Finally
 * it walks every installed service and matches its ImagePath, minus the extension and plus any
 * trailing numeric ID, against KnownInterfaces. Matches are filed in ServiceListToServer under
 * their server, and unmatched services with a known start mode go to OptionallyBufferedServices.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Security.Principal;
using System.IO;
using System.Management; // add reference to System.Management.dll
using System.ServiceProcess;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Windows.Threading;
using OSIsoft.SMT.Buffering.Configuration;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// Class to encapsulate buffered services
    /// </summary>
    public class BufferedServices : INotifyPropertyChanged
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="global"></param>
        public BufferedServices(BufferingSettingsGlobal global)
        {
            Global = global;
            // Server names are compared case-insensitively, so "SRV1" and "srv1" share one restart
            // list.
            ServiceListToServer = new Dictionary<string, List<ServiceToRestart>>(StringComparer.OrdinalIgnoreCase);
            OptionallyBufferedServices = new ObservableCollection<SelectService>();
            _checkedServices = new List<string>();
            KnownInterfaces = new List<InterfaceInformation>();
            // Filled by GetStartModesLocal and read by FindInterfaceServices. It uses the default
            // case-sensitive comparer, so the lookup relies on WMI and ServiceController spelling
            // a service name the same way.
            _serviceStatuses = new Dictionary<string, ServiceStartMode>();
        }

        /// <summary>
        /// Global settings
        /// </summary>
        public BufferingSettingsGlobal Global { get; set; }

        /// <summary>
        /// Collection of all services which could be reconfigured for buffering
        /// </summary>
        public ObservableCollection<SelectService> OptionallyBufferedServices { get; set; }

        /// <summary>
        /// Known interfaces
        /// </summary>
        public List<InterfaceInformation> KnownInterfaces { get; set; }

        /// <summary>
        /// Services to restart
        /// </summary>
        public Dictionary<string, List<ServiceToRestart>> ServiceListToServer { get; set; }

        /// <summary>
        /// Whether interface inspection services is currently in progress
        /// </summary>
        public bool IsChecking
        {
            get => _isChecking;

            // Unlike the ConnectionTest setters, this raises PropertyChanged even when the value
            // is unchanged.
            set
            {
                _isChecking = value;
                OnPropertyChanged(nameof(IsChecking));
            }
        }

        /// <summary>
        /// Property changed handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// put the path extracted from the service into standard form
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns>Item1 = path, Item2 = service ID, null if error occurred</returns>
        internal static Tuple<string, string> GetImagePathWithoutExtension(string serviceName)
        {
            // Returns null when the service key can't be opened, doesn't exist or has no
            // ImagePath. Otherwise it returns the executable path without extension plus the last
            // space-separated token when that token is an integer. Example: "C:\Ifc\abc.exe" 3
            // gives (C:\Ifc\abc, "3").
            RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;

            RegistryKey rk;
            try
            {
                rk = hklm.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + serviceName);
            }
            catch (Exception ex)
            {
                Globals.WriteMessage(string.Format(Properties.Resources.Unable_to_open_services_subkey_for_service__0____1_, serviceName, ex.Message), 86, true);

                return null;
            }

            if (rk == null)
            {
                return null;
            }

            string value;

            try
            {
                object sd = rk.GetValue("ImagePath", null);
                if (sd == null)
                {
                    return null;
                }
                value = sd.ToString();
            }
            catch (Exception ex)
            {
                Globals.WriteMessage(string.Format(Properties.Resources.Unable_to_read_ImagePath_for_service_name__0____1_, serviceName, ex.Message), 87, true);

                return null;
            }
            finally
            {
                // Runs on every path out of the try, including the early null return when
                // ImagePath is missing, so the key is always closed once opened.
                rk.Close();
            }

            // Expands variables such as %SystemRoot% so that the path and ID parsing below see
            // real text.
            string imagePathExp = Environment.ExpandEnvironmentVariables(value);
            string retPath = imagePathExp;

            // May be in quotes or may be in quotes and have parameters following
            if (retPath.StartsWith("\""))
            {
                // Drops the opening quote, then cuts at the closing quote so that arguments after
                // a quoted path are discarded. An unquoted value is left whole, arguments
                // included.
                retPath = retPath.Substring(1, retPath.Length - 1);
                if (retPath.Contains('"'))
                {
                    retPath = retPath.Substring(0, retPath.IndexOf('"'));
                }
            }

            // Splits the expanded value, not retPath, so the ID comes from trailing arguments. A
            // value with no arguments ends with the path itself, which fails TryParse and leaves
            // serviceId null.
            string[] pieces = imagePathExp.Split(' ');
            string serviceId = null;

            // last piece may be id string
            if (int.TryParse(pieces[pieces.GetUpperBound(0)], out int id))
            {
                // Normalises the token, so "007" becomes "7", matching how
                // GetPIServersFromInterfaceDirectories formats IDs.
                serviceId = id.ToString();
            }

            // Remove invalid path characters
            retPath = Path.GetInvalidPathChars()
                    .Aggregate(retPath, (current, c) => current.Replace(c.ToString(), string.Empty));

            // remove extension
            string final = retPath;
            try
            {
                // Everything after the last dot counts as the extension. An unquoted
                // C:\Ifc\abc.exe 3 therefore also reduces to C:\Ifc\abc, because ".exe 3" is
                // treated as the extension.
                if (Path.HasExtension(retPath))
                {
                    retPath = Path.Combine(Path.GetDirectoryName(retPath), Path.GetFileNameWithoutExtension(retPath));
                }
            }
            catch (Exception ex)
            {
                // Logged as a non-error. The path is then returned with its extension still
                // attached, which will not match any KnownInterfaces entry.
                Globals.WriteMessage(string.Format(Properties.Resources.Unable_to_parse_ImagePath__0_____1_, final, ex.Message), 88, false);
            }

            return new Tuple<string, string>(retPath, serviceId);
        }

        /// <summary>
        /// Find hostname in interface batch file
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="exeFiles"></param>
        /// Tuple:
        /// item1 = hostname, item2 = port, item3 = serviceId, item4 = exe
        /// <returns></returns>
        internal static Tuple<string, int, int, string> GetServerFromInterfaceBatFile(string fileName, string[] exeFiles = null)
        {

            // Scans the batch file, skipping REM and label lines, and returns on the first line
            // with -host= or /host=. Item2 is -1 when no numeric port follows a colon, and Item3
            // is -1 when no ID was derived. It returns null when no host appears or a quoted
            // command lacks its closing quote.
            if (exeFiles == null)
            {
                // Listing is done here only when the caller supplies no list.
                // GetPIServersFromInterfaceDirectories passes one per directory so that the folder
                // is not listed again for every batch file.
                exeFiles = Directory.GetFiles(Path.GetDirectoryName(fileName), "*.exe");
            }

            // "abc.exe /ps=x /host=srv1:5450" yields Host "srv1" and Port "5450". The port pattern
            // is tried first because rxHost would also match and return "srv1:5450" as the host.
            Regex rxHostWithPort = new Regex(@".*\s*[-/]host=(?<Host>[^ :]*):(?<Port>[^\s]*)", RegexOptions.IgnoreCase);
            Regex rxHost = new Regex(@".*\s*[-/]host=(?<Host>[^\s]*)", RegexOptions.IgnoreCase);

            Globals.WriteMessage(string.Format(Properties.Resources.Looking_for_host_parameter_in___0_, fileName), 92, false);
            // Read lazily, so reading stops as soon as the method returns on a match.
            IEnumerable<string> lines = File.ReadLines(fileName);
            string serviceId = string.Empty;
            int iServiceID = -1;
            // True when the previous line ended with ^. The next line is then treated as more
            // arguments rather than a new command, so the executable name and ID are not
            // re-derived.
            bool lineContinued = false;
            string exeNameFromBatFile = string.Empty;


            // Can contain multiple REMs and :s. Will not follow line feeds (^)
            foreach (string line in lines.Where(line => !line.StartsWith(Properties.NonLocalizable.REM, StringComparison.OrdinalIgnoreCase) && !line.StartsWith(":")))
            {
                // Each non-continued line is taken as a command whose first token is the
                // executable.
                if (!lineContinued)
                {
                    // We are now at the executable line contained in the batch file
                    exeNameFromBatFile = line.Trim();
                    if (exeNameFromBatFile.StartsWith("\""))
                    {
                        exeNameFromBatFile = exeNameFromBatFile.Substring(1);
                        if (!exeNameFromBatFile.Contains("\""))
                        {
                            // A quoted command with no closing quote ends the whole scan, so the
                            // method returns null.
                            break;
                        }
                        exeNameFromBatFile = exeNameFromBatFile.Substring(0, exeNameFromBatFile.IndexOf("\""));
                    }
                    else
                    {
                        // An unquoted command takes its first space-separated token, e.g. abc.exe
                        // /host=srv1 gives abc.exe.
                        exeNameFromBatFile = exeNameFromBatFile.Split(' ')[0];
                    }

                    try
                    {
                        // Strips the directory and extension: C:\Ifc\abc.exe becomes abc.
                        exeNameFromBatFile = Path.GetFileNameWithoutExtension(exeNameFromBatFile); ;
                    }
                    catch (Exception ex)
                    {
                        Globals.WriteError(ex);
                        // Skips the rest of the loop body for this line, including the host match
                        // and the lineContinued update.
                        continue;
                    }

                    // find the EXE with upper matching text (This is trying to match abc.exe and abc1.exe for example)
                    foreach (string all in from exe in exeFiles
                                           let fileWithoutExtension = Path.GetFileNameWithoutExtension(fileName)

                                           where fileWithoutExtension.StartsWith(exeNameFromBatFile, StringComparison.OrdinalIgnoreCase)
                                           select fileWithoutExtension)
                    {
                        // all is the batch file's own name without extension, selected once per
                        // exe file. The text after the command name, up to any dot, is taken as
                        // the ID: abc1.bat with command abc gives 1. The loop always stops after
                        // the first item. A non-numeric suffix makes TryParse set iServiceID to 0,
                        // not -1.
                        serviceId = all.Substring(exeNameFromBatFile.Length).Split('.')[0];
                        if (string.IsNullOrEmpty(serviceId))
                        {
                            break;
                        }
                        int.TryParse(serviceId, out iServiceID);
                        break;
                    }
                }

                // Set before matching so that the following line knows whether it continues this
                // one; a host found on this line still returns at once.
                lineContinued = line.TrimEnd().EndsWith("^");
                MatchCollection matches = rxHostWithPort.Matches(line);
                if (matches.Count > 0)
                {
                    foreach (Match match in matches)
                    {
                        int port = -1;
                        // An empty or non-numeric port, as in "srv1:", leaves -1.
                        if (!int.TryParse(match.Groups["Port"].Value, out port))
                        {
                            port = -1;
                        }

                        Globals.WriteMessage(port == -1 ? string.Format(Properties.Resources.Found_parameters_in____cannot_parse, fileName, match.Groups["Host"].Value, match.Groups["Port"].Value) : string.Format(Properties.Resources.Found_parameters_in____, fileName, match.Groups["Host"].Value, port), 93);
                        // Returns on the first match. Item4 is the name from the most recent
                        // command line, without extension.
                        return new Tuple<string, int, int, string>(match.Groups["Host"].Value, port, iServiceID, exeNameFromBatFile);
                    }
                }

                matches = rxHost.Matches(line);
                if (matches.Count > 0)
                {
                    foreach (Match match in matches)
                    {
                        Globals.WriteMessage(string.Format(Properties.Resources.Found_parameters_in____Not_specified, fileName, match.Groups["Host"].Value), 94);
                        // Only reached when no host:port pair was found on this line, so the port
                        // is reported as -1.
                        return new Tuple<string, int, int, string>(match.Groups["Host"].Value, -1, iServiceID, exeNameFromBatFile);
                    }
                }
            }

            return null;
        }

        public void FullInterfaceScan()
        {
            // The order of the steps matters: start modes and KnownInterfaces must both be filled
            // before FindInterfaceServices reads them.
            IsChecking = true;

            Globals.WriteMessage(Properties.Resources.Scan_PI_interfaces_for_PI_Data_Archives_, 84);

            GetStartModesLocal();

            ScanForInterfaces();

            FindInterfaceServices();

            IsChecking = false;
        }

        /// <summary>
        /// Probe local machine's windows services for start modes.  
        /// Determines whether services are automatic, manual or disabled.
        /// </summary>
        private void GetStartModesLocal()
        {
            // Maps WMI StartMode "Auto" and "Manual". Every other value, including "Disabled" and
            // boot or system modes, is recorded as Disabled.
            ManagementObjectSearcher searcher =
                    new ManagementObjectSearcher(Properties.NonLocalizable.SELECT_name__startmode_FROM_Win32_Service);
            try
            {
                using (var collection = searcher.Get())
                {
                    foreach (var info in collection)
                    {
                        switch (info.GetPropertyValue(Properties.NonLocalizable.StartMode).ToString())
                        {
                            case "Auto":
                                _serviceStatuses.Add(info.GetPropertyValue(Properties.NonLocalizable.Name).ToString(),
                                    ServiceStartMode.Automatic);
                                break;

                            case "Manual":
                                _serviceStatuses.Add(info.GetPropertyValue(Properties.NonLocalizable.Name).ToString(),
                                    ServiceStartMode.Manual);
                                break;

                            case "Disabled":
                            default:
                                _serviceStatuses.Add(info.GetPropertyValue(Properties.NonLocalizable.Name).ToString(),
                                    ServiceStartMode.Disabled);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure, entries added before the exception stay in _serviceStatuses, and the
                // scan continues with a partial map.
                Globals.WriteMessage(string.Format(Properties.Resources.Error_checking_startup_modes_for_local_windows_services___0_, ex.Message), 85, true);
                return;
            }
            finally
            {
                if (searcher != null)
                {
                    // Runs whether the query succeeded or failed, so the searcher is released on
                    // both paths.
                    searcher.Dispose();
                }
            }

            return;
        }

        /// <summary>
        /// Method to add a buffered service to be restarted
        /// </summary>
        /// <param name="service"></param>
        public void AddBufferedService(ServiceController service)
        {
            string server = null;

            // When KnownInterfaces is null, the service is filed under the Unknown server without
            // reading its registry entry.
            if (KnownInterfaces != null)
            {
                Tuple<string, string> imagePath = GetImagePathWithoutExtension(service.ServiceName);

                if (imagePath == null)
                {
                    Globals.WriteMessage(string.Format(Properties.Resources.Unable_to_locate_image_path_for_service___0_, service.ServiceName), 89);
                    // Returns without filing the service when its ImagePath can't be read, so it
                    // appears under no server.
                    return;
                }

                InterfaceInformation ii = FindInterface(KnownInterfaces, imagePath.Item1, imagePath.Item2);

                if (!_checkedServices.Contains(service.ServiceName))
                {
                    _checkedServices.Add(service.ServiceName);
                }

                // A service whose path matches no known interface is grouped under the localized
                // Unknown label.
                server = ii != null ? ii.PIServer : Properties.Resources.Unknown;
            }
            else
            {
                server = Properties.Resources.Unknown;
            }

            var itemToRestart = new ServiceToRestart(service, false);

            // No duplicate check is made: adding the same service twice leaves two entries in the
            // server's list.
            if (ServiceListToServer.ContainsKey(server))
            {
                (ServiceListToServer[server]).Add(itemToRestart);
            }
            else
            {
                var newList = new List<ServiceToRestart> { itemToRestart };
                ServiceListToServer.Add(server, newList);
            }
        }

        /// <summary>
        /// Method to update PI Servers in buffered services
        /// </summary>
        public void UpdateBufferedPIServers()
        {
        }
        
        private void RebuildList()
        {
        }

        /// <summary>
        /// Method to remove buffered service
        /// </summary>
        /// <param name="piServerName"></param>
        /// <param name="item"></param>
        public void RemoveBufferedService(string piServerName, ServiceController item)
        {
            // Scans from the end and removes only the last entry with that service name. An
            // unknown server or service changes nothing, and an emptied list stays under its key.
            if (ServiceListToServer != null)
            {
                if (ServiceListToServer.ContainsKey(piServerName))
                {
                    var list = ServiceListToServer[piServerName];
                    for (int i = list.Count - 1; i >= 0; i--)
                    {
                        if (list[i].Service.ServiceName == item.ServiceName)
                        {
                            list.RemoveAt(i);
                            return;
                        }
                    }
                }
            }
        }

        #region private methods
        private InterfaceInformation FindInterface(List<InterfaceInformation> knownInterfaces, string imagePath, string serviceID)
        {
            // Paths match case-insensitively. IDs then match when both are null or empty, or
            // otherwise by exact equality. Example: entry C:\Ifc\abc with ID "" matches a service
            // resolving to (C:\IFC\ABC, null), since the two empty forms are treated alike.
            return knownInterfaces.FirstOrDefault((x) =>
            {
                if (x.FileWithoutExtension.Equals(imagePath, StringComparison.OrdinalIgnoreCase))
                {
                    if (string.IsNullOrEmpty(x.ServiceID) && string.IsNullOrEmpty(serviceID))
                    {
                        return true;
                    }

                    if (x.ServiceID.Equals(serviceID))
                    {
                        return true;
                    }

                    return false;
                }

                return false;
            });
        }

        /// <summary>
        /// Find interface services in services
        /// </summary>
        private void FindInterfaceServices()
        {
            // Three services named in NonLocalizable are skipped. Any other service whose
            // ImagePath can't be read is ignored.
            var services = ServiceController.GetServices();

            foreach (ServiceController service in services)
            {
                if (string.Equals(service.ServiceName, Properties.NonLocalizable.BUFSERV, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(service.ServiceName, Properties.NonLocalizable.PIBUFSS, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(service.ServiceName, Properties.NonLocalizable.pinetmgr, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                Tuple<string, string> imagePath = GetImagePathWithoutExtension(service.ServiceName);

                if (imagePath != null)
                {
                    InterfaceInformation ii = FindInterface(KnownInterfaces, imagePath.Item1, imagePath.Item2);

                    if (ii != null)
                    {
                        // AddBufferedService resolves the image path again and repeats the match
                        // to find the server name.
                        AddBufferedService(service);
                    }
                    else if (_serviceStatuses.ContainsKey(service.ServiceName))
                    {
                        OptionallyBufferedServices.Add(new SelectService(service, _serviceStatuses[service.ServiceName]));
                    }
                }
            }
        }

        /// <summary>
        /// Scans for known interfaces in the interface folder locations pointed to by the following registry keys:
        /// 	HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\Interfaces 
        /// The keys pointed to by 
        /// 	SOFTWARE\PISystem\PI-SDK\1.3.7.315\PathToPipc  +  Interfaces 
        /// The locations pointed to by service dependencies (AF server and PI Windows Buffering Services
        /// </summary>
        public void ScanForInterfaces()
        {
            var interfacePaths = new List<string>();

            //scan 32 bit registry and directories/sub directories defined in the registry for interfaces
            RegistryKey regKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            // The registry and PIPC scans skip duplicate directories, but the dependency scans add
            // theirs unchecked. Later, GetPIServersFromInterfaceDirectories merges entries that
            // share a path and ID, so a repeated directory updates entries rather than adding new
            // ones.
            scanRegistryForInterfaceDirectories(regKey, interfacePaths);

            scanPIPCDirectoryForInterfaceDirectories(
                BufferingConfiguration.Get32BitPipcDirectory(), interfacePaths);

            // Empty catches stop a missing service or a WMI failure from ending the scan.
            try
            {
                scanServiceDependencies(Properties.NonLocalizable.BUFSERV, interfacePaths);
            }
            catch { }
            try
            {
                scanServiceDependencies(Properties.NonLocalizable.PIBUFSS, interfacePaths);
            }
            catch { }


            // The 64-bit registry view and PIPC folder are scanned only on a 64-bit OS.
            if (Environment.Is64BitOperatingSystem)
            {   //scan 64 bit registry and directories/sub directories defined in the registry for interfaces
                regKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                scanRegistryForInterfaceDirectories(regKey, interfacePaths);

                scanPIPCDirectoryForInterfaceDirectories(
                    BufferingConfiguration.Get64BitPipcDirectory(), interfacePaths);

                try
                {
                    scanServiceDependencies(Properties.NonLocalizable.bufservx64, interfacePaths);
                }
                catch { }
            }

            // Replaces the list instead of merging, so a rescan drops interfaces that are no
            // longer found.
            KnownInterfaces = GetPIServersFromInterfaceDirectories(interfacePaths);
        }

        /// <summary>
        /// scan directories of other known services like AF server and PI AF Client for paths to locations of interfaces.
        /// </summary>
        /// <param name="serviceName"></param>
        /// <param name="interfacePaths"></param>
        private void scanServiceDependencies(string serviceName, List<string> interfacePaths)
        {
            // Collects the directory of each executable run by services that depend on the named
            // service.
            ServiceController sc = new ServiceController(serviceName);

            try
            {
                // Reading DisplayName forces the service to be looked up, so a missing service
                // throws here and is reported instead of failing later.
                string name = sc.DisplayName;
            }
            catch (Exception)
            {
                Globals.WriteMessage(string.Format(Properties.Resources._0__service_was_not_found_, serviceName), 90);
                return;
            }

            if (!sc.DependentServices.Any())
            {
                Globals.WriteMessage(string.Format(Properties.Resources._0__service_has_no_dependencies_, serviceName), 91);
                return;
            }
            // Builds one WMI query per dependent service to read its PathName.
            var selectQueries = from dep in sc.DependentServices
                                select new SelectQuery(string.Format(Properties.NonLocalizable.Select_pathname_from_win32_service_where_name____0__, dep.ServiceName));
            foreach (var selectQuery in selectQueries)
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(selectQuery))
                {
                    foreach (var lo in searcher.Get())
                    {
                        if (lo[Properties.NonLocalizable.pathname] != null)
                        {
                            string imagePath = Environment.ExpandEnvironmentVariables(lo[Properties.NonLocalizable.pathname].ToString());

                            // May be in quotes or may be in quotes and have parameters following
                            if (imagePath.StartsWith("\""))
                            {
                                // Quoted paths are cut at the closing quote, dropping any
                                // arguments.
                                imagePath = imagePath.Substring(1, imagePath.Length - 1);
                                if (imagePath.Contains('"'))
                                {
                                    imagePath = imagePath.Substring(0, imagePath.IndexOf('"'));
                                }
                            }
                            else
                            {
                                // Unquoted paths are cut after the last occurrence of
                                // NonLocalizable._exe and checked with File.Exists. Example:
                                // C:\Ifc\abc.exe /x becomes C:\Ifc\abc.exe.
                                var partial = imagePath;
                                var end = partial.LastIndexOf(Properties.NonLocalizable._exe);
                                bool broken = false;
                                while (end != -1)
                                {
                                    partial = partial.Substring(0, end + 4);
                                    if (File.Exists(partial))
                                    {
                                        imagePath = partial;
                                        break;
                                    }
                                    // The shortened string ends at that same occurrence, so this
                                    // finds the same index, and a missing file ends the loop with
                                    // broken set. With no occurrence at all, the whole string is
                                    // kept.
                                    var lastend = partial.LastIndexOf(Properties.NonLocalizable._exe);
                                    if (lastend == end)
                                    {
                                        broken = true;
                                        break;
                                    }
                                    end = lastend;
                                }

                                if (broken)
                                {
                                    continue;
                                }
                            }
                            try
                            {
                                // Only the directory is kept; any exception from GetDirectoryName
                                // is ignored and that path is skipped.
                                interfacePaths.Add(Path.GetDirectoryName(imagePath));
                            }
                            catch { }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// start with Registry key: HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\Interfaces
        /// which should includes a key for each interface installed.  
        /// 
        /// each folder has a CurrentInstallationPath which is added to a list to populate find the BAT files defining the interfaces
        /// </summary>
        /// <param name="regKey"></param>
        /// <param name="interfacePaths"></param>
        private void scanRegistryForInterfaceDirectories(RegistryKey regKey, List<string> interfacePaths)
        {
            // Rebinds the parameter to the Interfaces subkey of the given view. A view without
            // that key adds nothing.
            regKey = regKey.OpenSubKey(@"SOFTWARE\PISystem\Interfaces");
            if (regKey != null)
            {
                foreach (string subKey in regKey.GetSubKeyNames())
                {
                    // Each subkey except the one named by NonLocalizable.Instances contributes its
                    // CurrentInstallationPath.
                    if (!String.Equals(subKey, Properties.NonLocalizable.Instances, StringComparison.CurrentCultureIgnoreCase))
                    {
                        object value = null;
                        value = regKey.OpenSubKey(subKey).GetValue("CurrentInstallationPath");
                        // The duplicate check uses the trimmed value, case-insensitively, but the
                        // untrimmed value is stored.
                        if (value != null && !interfacePaths.Contains((value.ToString()).Trim(), StringComparer.CurrentCultureIgnoreCase))
                        {
                            interfacePaths.Add(value.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// scan the PIPC folder path
        /// </summary>
        /// <param name="pipcPath"></param>
        /// <param name="interfacePaths"></param>
        private void scanPIPCDirectoryForInterfaceDirectories(string pipcPath, List<string> interfacePaths)
        {
            // A null or missing PIPC path, or a missing Interfaces folder under it, adds nothing.
            if (pipcPath != null)
            {
                if (Directory.Exists(pipcPath))
                {
                    pipcPath = Path.Combine(pipcPath, "Interfaces");
                    if (Directory.Exists(pipcPath))
                    {
                        // Only immediate subfolders of Interfaces are added; deeper folders are
                        // not searched.
                        string[] interfaceDirectories = Directory.GetDirectories(pipcPath);
                        foreach (var iDir in interfaceDirectories)
                        {
                            if (!interfacePaths.Contains(iDir.Trim(), StringComparer.CurrentCultureIgnoreCase))
                            {
                                interfacePaths.Add(iDir);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get the interface services 
        /// </summary>
        /// <param name="interfacePaths"></param>
        /// <returns></returns>
        private List<InterfaceInformation> GetPIServersFromInterfaceDirectories(List<string> interfacePaths)
        {
            List<InterfaceInformation> nodeVersions = new List<InterfaceInformation>();

            string[] batFiles;
            string[] exeFiles;

            foreach (var interfacePath in interfacePaths)
            {
                // Directories listed in the registry that no longer exist are skipped.
                if (!Directory.Exists(interfacePath))
                {
                    continue;
                }

                exeFiles = Directory.GetFiles(interfacePath, "*.exe");
                batFiles = Directory.GetFiles(interfacePath, "*.bat");

                // Keeps only names ending with NonLocalizable._bat, which is a case-sensitive
                // comparison on top of the *.bat filter.
                foreach (var file in batFiles.Where(file => file.EndsWith(Properties.NonLocalizable._bat)))
                {
                    Tuple<string, int, int, string> server = GetServerFromInterfaceBatFile(file, exeFiles);
                    if (server != null)
                    {
                        // The key is the batch file's folder plus the command name. abc1.bat
                        // running abc.exe with host srv1:5450 gives C:\Ifc\abc, ID "1", srv1,
                        // 5450. That entry matches a service whose ImagePath is "C:\Ifc\abc.exe"
                        // 1.
                        var exe = Path.Combine(Path.GetDirectoryName(file), server.Item4);

                        // An ID of -1 becomes the empty string, so FindInterface treats it like
                        // the null ID of a service without one.
                        InterfaceInformation found = FindInterface(nodeVersions, exe, server.Item3 == -1 ? string.Empty : server.Item3.ToString());

                        if (found == null)
                        {
                            nodeVersions.Add(new InterfaceInformation(exe, server.Item3 == -1 ? string.Empty : server.Item3.ToString(), server.Item1, server.Item2));
                        }
                        else
                        {
                            // A later batch file with the same path and ID overwrites the earlier
                            // one, so the last file read wins.
                            found.FileWithoutExtension = exe;
                            found.PIServer = server.Item1;
                            found.Port = server.Item2;
                            found.ServiceID = server.Item3 == -1 ? string.Empty : server.Item3.ToString();
                        }
                    }
                }
            }
            return nodeVersions;
        }
        #endregion

        #region INotifyPropertyChanged
        /// <summary>
        /// Property changed trigger
        /// </summary>
        /// <param name="name"></param>
        [System.ComponentModel.Localizable(false)]
        protected void OnPropertyChanged(string name)
        {
            // The handler is read inside the action, so the subscribers present when it runs on
            // the UI thread are the ones called.
            Action a = () =>
            {
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(name));
                }
            };

            Globals.RunOnUIThread(a);
        }
        #endregion

        #region Private Variables
        /// <summary>
        /// Each service name passed to AddBufferedService while KnownInterfaces is set is recorded
        /// once.
        /// </summary>
        private List<string> _checkedServices;
        private bool _isChecking;
        private Dictionary<string, ServiceStartMode> _serviceStatuses;
        #endregion

    }
}
