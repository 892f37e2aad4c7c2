/*
 * Lists the Windows services whose executable lives under a PI install directory. The constructor
 * asks the service control manager for every service. It reads each service's ImagePath from the
 * registry and normalises it. It then compares it by prefix with the lowercased PIHOME, PIHOME64
 * and PISERVER environment variables. Each match becomes a PIService, carrying the startup type
 * mapped from the registry Start value and the ObjectName account.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Net.NetworkInformation;

namespace OSISoft.PISDKDiagnostics
{
    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c> Gather information about the PI Services and the computers PI components.</para>     
    /// </summary>
    /// 
    [Serializable]
    public class PISystemServices
    {
        /// <summary>
        /// Windows API call that reads a value from an INI-format file into a caller-supplied
        /// buffer of nSize characters.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Namespace.</para>     
        /// </summary>
        ///
        [XmlAttribute]
        public string xmlns = "www.vendor.example/PISDK-Diags.xsd";

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> List of Services that match the PI setup.</para>     
        /// </summary>
        ///
        [XmlElement]
        public List<PIService> PIService = new List<PIService>();

        /// <summary>
        /// Indexed by a service key's DWORD Start value, so Start=3 gives "Manual"; a value above 4
        /// throws IndexOutOfRangeException.
        /// </summary>
        static string[] SrvStartupType = { "", "Boot", "Automatic", "Manual", "Disabled" };

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public PISystemServices()
        {
        }

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Class construction.</para>     
        /// </summary>
        /// <param name="homeDir">PIHOME directory path.</param>
        /// <param name="isX32">Whther it is 32bit or 64bit application.</param>
        public PISystemServices(String homeDir, bool isX32)
        {
            // Where the service control manager can't be asked (Mono), no service is listed.
            ServiceController[] allServices = new ServiceController[0];
            try { allServices = System.ServiceProcess.ServiceController.GetServices(); } catch (NotImplementedException) { }

            string PIHOME = "";
            string PIHOME64 = "";
            string PISERVER = "";
            // An unset variable comes back null, so ToLowerInvariant throws; the catch leaves "",
            // which the Length checks below treat as "no such directory".
            try
            {
                PIHOME = Environment.GetEnvironmentVariable("PIHOME").ToLowerInvariant();
            }
            catch (Exception) { }
            try
            {
                PIHOME64 = Environment.GetEnvironmentVariable("PIHOME64").ToLowerInvariant();
            }
            catch (Exception) { }
            try
            {
                PISERVER = Environment.GetEnvironmentVariable("PIServer").ToLowerInvariant();
            }
            catch (Exception) { }

            foreach (ServiceController srv in allServices)
            {
                string srvname = srv.ServiceName;

                RegistryKey subkey = Registry.LocalMachine.OpenSubKey("System\\CurrentControlSet\\Services\\" + srvname);
                string imagepath = (String)subkey.GetValue("ImagePath");
                if (!string.IsNullOrEmpty(imagepath))
                {

                    // Paths containing spaces are stored quoted; dropping the opening quote lets
                    // the prefix test match, and the closing quote after the file name doesn't
                    // affect StartsWith.
                    if (imagepath.StartsWith("\""))
                    {
                        imagepath = imagepath.Substring(1);
                    }

                    imagepath = imagepath.ToLowerInvariant();

                    // Expands the short folder name, so c:\progra~1\pipc\x.exe becomes c:\program
                    // files\pipc\x.exe and can match a long-form PIHOME.
                    if (imagepath.Contains("progra~1"))
                    {
                        imagepath = imagepath.Replace("progra~1", "program files");
                    }
                    // The Length guards matter because StartsWith("") is true for every path and
                    // would list every service.
                    if ((PIHOME.Length > 0 && imagepath.StartsWith(PIHOME)) || (PIHOME64.Length > 0 && imagepath.StartsWith(PIHOME64)) || (PISERVER.Length > 0 && imagepath.StartsWith(PISERVER)))
                    {
                        // GetValue returns a boxed object, so the cast to int assumes Start is
                        // stored as a DWORD.
                        string startupType = SrvStartupType[(int)subkey.GetValue("Start")];
                        String user = (String)subkey.GetValue("ObjectName");
                        PIService pis = new PIService(srv, imagepath, startupType, user);
                        this.PIService.Add(pis);
                    }
                    subkey.Close();
                }
            }
            return;
        }
    }
}
