// Stand-in for the Windows service control manager functions of advapi32 (OpenSCManager,
// OpenService, CreateService, ChangeServiceConfig, QueryServiceConfig, QueryServiceStatus,
// ControlService, StartService, DeleteService, CloseServiceHandle) and for the account rights of
// the local security policy (LsaEnumerateAccountRights, LsaAddAccountRights), over the stand-in's
// table (ServiceTable.cs). They take and give what the Windows functions do: handles, the Win32
// numbers, the native QUERY_SERVICE_CONFIG and SERVICE_STATUS layouts; they return 0 on failure
// and then set the error that Marshal.GetLastWin32Error reads.
namespace Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Xml.Linq;

    public static class ServiceControlManager
    {
        private const int ERROR_INVALID_HANDLE = 6;
        private const int ERROR_INSUFFICIENT_BUFFER = 122;
        private const int NoChange = -1;
        private const int Stop = 1;
        private const int Win32OwnProcess = 0x10;

        /// <summary>Open handles: the manager's ("") or a service's name.</summary>
        private static readonly Dictionary<long, string> Handles = new Dictionary<long, string>();
        private static long _nextHandle = 0x1000;

        /// <summary>
        /// Ignores the machine, database and access and never fails, where the Windows function can
        /// fail, for instance with access denied.
        /// </summary>
        public static IntPtr OpenSCManager(string machineName, string databaseName, int desiredAccess)
        {
            return NewHandle("");
        }

        public static IntPtr OpenService(IntPtr scManager, string serviceName, int desiredAccess)
        {
            if (Name(scManager) != "")
                return Fail(ERROR_INVALID_HANDLE, IntPtr.Zero);
            XElement entry = ServiceTable.Find(ServiceTable.Load(), serviceName);
            if (entry == null)
                return Fail(ServiceTable.ERROR_SERVICE_DOES_NOT_EXIST, IntPtr.Zero);
            return NewHandle((string)entry.Attribute("name"));
        }

        /// <summary>
        /// Does not check the manager handle, unlike Windows, and keeps only name, display name,
        /// path, start type, account and dependencies; type, error control, group, tag and password
        /// are dropped.
        /// </summary>
        public static IntPtr CreateService(IntPtr scManager, string serviceName, string displayName, int desiredAccess, int serviceType, int startType,
            int errorControl, string binaryPathName, string loadOrderGroup, IntPtr tagId, string dependencies, string serviceStartName, string password)
        {
            XDocument table = ServiceTable.Load();
            if (ServiceTable.Find(table, serviceName) != null)
                return Fail(ServiceTable.ERROR_SERVICE_EXISTS, IntPtr.Zero);
            table.Root.Add(new XElement("service", new XAttribute("name", serviceName), new XAttribute("displayName", displayName ?? serviceName),
                new XAttribute("path", binaryPathName ?? ""), new XAttribute("startType", startType), new XAttribute("state", ServiceTable.Stopped),
                new XAttribute("account", serviceStartName ?? "LocalSystem"), new XAttribute("dependsOn", dependencies ?? "")));
            ServiceTable.Save(table);
            return NewHandle(serviceName);
        }

        /// <summary>Changes the start type, dependencies, logon account and display name; null (or -1) keeps a setting.</summary>
        public static int ChangeServiceConfig(IntPtr service, int serviceType, int startType, int errorControl, string binaryPathName, string loadOrderGroup,
            IntPtr tagId, string dependencies, string serviceStartName, string password, string displayName)
        {
            return Update(service, entry =>
            {
                if (startType != NoChange)
                    entry.SetAttributeValue("startType", startType);
                if (binaryPathName != null)
                    entry.SetAttributeValue("path", binaryPathName);
                if (dependencies != null)
                    entry.SetAttributeValue("dependsOn", dependencies);
                if (serviceStartName != null)
                    entry.SetAttributeValue("account", serviceStartName);
                if (displayName != null)
                    entry.SetAttributeValue("displayName", displayName);
            });
        }

        /// <summary>Writes a native QUERY_SERVICE_CONFIG, its strings after it, into the buffer.</summary>
        public static int QueryServiceConfig(IntPtr service, IntPtr buffer, int bufferSize, out int bytesNeeded)
        {
            bytesNeeded = 0;
            XElement entry = Entry(service);
            if (entry == null)
                return 0;
            string[] texts = { (string)entry.Attribute("path") ?? "", "", (string)entry.Attribute("dependsOn") ?? "", (string)entry.Attribute("account") ?? "", (string)entry.Attribute("displayName") ?? "" };
            byte[][] bytes = texts.Select(t => Encoding.Default.GetBytes(t + "\0")).ToArray();
            int size = Marshal.SizeOf(typeof(QueryServiceConfigLayout));
            bytesNeeded = size + bytes.Sum(b => b.Length);
            if (bufferSize < bytesNeeded)
                return Fail(ERROR_INSUFFICIENT_BUFFER, 0);
            IntPtr[] pointers = new IntPtr[bytes.Length];
            int offset = size;
            for (int i = 0; i < bytes.Length; i++)
            {
                pointers[i] = IntPtr.Add(buffer, offset);
                Marshal.Copy(bytes[i], 0, pointers[i], bytes[i].Length);
                offset += bytes[i].Length;
            }
            // Service type and error control are fixed, and group and tag are always empty and
            // zero, whatever was passed at creation, where Windows reports the stored values.
            QueryServiceConfigLayout config = new QueryServiceConfigLayout
            {
                dwServiceType = Win32OwnProcess,
                dwStartType = (int)entry.Attribute("startType"),
                dwErrorControl = 1,
                lpBinaryPathName = pointers[0],
                lpLoadOrderGroup = pointers[1],
                lpDependencies = pointers[2],
                lpServiceStartName = pointers[3],
                lpDisplayName = pointers[4],
            };
            Marshal.StructureToPtr(config, buffer, false);
            return 1;
        }

        public static int CloseServiceHandle(IntPtr handle)
        {
            lock (Handles)
            {
                if (!Handles.Remove(handle.ToInt64()))
                    return Fail(ERROR_INVALID_HANDLE, 0);
            }
            return 1;
        }

        /// <summary>Fills a SERVICE_STATUS (a formatted class of the caller's) with the service's state.</summary>
        public static int QueryServiceStatus(IntPtr service, object serviceStatus)
        {
            XElement entry = Entry(service);
            if (entry == null)
                return 0;
            WriteStatus(entry, serviceStatus);
            return 1;
        }

        public static int ControlService(IntPtr service, int control, object serviceStatus)
        {
            string name = Name(service);
            if (string.IsNullOrEmpty(name))
                return Fail(ERROR_INVALID_HANDLE, 0);
            try
            {
                // Any control code other than stop succeeds without effect, where Windows rejects
                // a control that the service does not accept.
                if (control == Stop)
                    ServiceTable.Stop(name);
            }
            catch (Win32Exception ex)
            {
                return Fail(ex.NativeErrorCode, 0);
            }
            WriteStatus(ServiceTable.Find(ServiceTable.Load(), name), serviceStatus);
            return 1;
        }

        public static int StartService(IntPtr service, int numServiceArgs, int serviceArgVectors)
        {
            string name = Name(service);
            if (string.IsNullOrEmpty(name))
                return Fail(ERROR_INVALID_HANDLE, 0);
            try
            {
                ServiceTable.Start(name);
            }
            catch (Win32Exception ex)
            {
                return Fail(ex.NativeErrorCode, 0);
            }
            return 1;
        }

        public static int DeleteService(IntPtr service)
        {
            XDocument table = ServiceTable.Load();
            XElement entry = ServiceTable.Find(table, Name(service) ?? "");
            if (entry == null)
                return Fail(ServiceTable.ERROR_SERVICE_DOES_NOT_EXIST, 0);
            // Removed at once, where Windows only marks the service for deletion until it has
            // stopped and its handles are closed.
            entry.Remove();
            ServiceTable.Save(table);
            return 1;
        }

        /// <summary>The rights the local security policy grants an account.</summary>
        public static string[] LsaEnumerateAccountRights(string account)
        {
            XElement entry = ServiceTable.Load().Root.Elements("account").FirstOrDefault(a => string.Equals((string)a.Attribute("name"), account, StringComparison.OrdinalIgnoreCase));
            // An account with no entry gives an empty array, where the Windows function fails with
            // a not-found status; accounts are matched by name, not by SID.
            return entry == null ? new string[0] : ((string)entry.Attribute("rights")).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static void LsaAddAccountRights(string account, string right)
        {
            XDocument table = ServiceTable.Load();
            XElement entry = table.Root.Elements("account").FirstOrDefault(a => string.Equals((string)a.Attribute("name"), account, StringComparison.OrdinalIgnoreCase));
            if (entry == null)
                table.Root.Add(entry = new XElement("account", new XAttribute("name", account), new XAttribute("rights", "")));
            entry.SetAttributeValue("rights", string.Join(" ", LsaEnumerateAccountRights(account).Concat(new[] { right }).Distinct()));
            ServiceTable.Save(table);
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct QueryServiceConfigLayout
        {
            public int dwServiceType;
            public int dwStartType;
            public int dwErrorControl;
            public IntPtr lpBinaryPathName;
            public IntPtr lpLoadOrderGroup;
            public int dwTagID;
            public IntPtr lpDependencies;
            public IntPtr lpServiceStartName;
            public IntPtr lpDisplayName;
        }

        private static void WriteStatus(XElement entry, object serviceStatus)
        {
            // Only the type and current state are filled; accepted controls, exit codes,
            // checkpoint and wait hint stay zero, where Windows reports the service's own values.
            int[] fields = { Win32OwnProcess, (int)entry.Attribute("state"), 0, 0, 0, 0, 0 };
            IntPtr native = Marshal.AllocHGlobal(fields.Length * 4);
            try
            {
                Marshal.Copy(fields, 0, native, fields.Length);
                Marshal.PtrToStructure(native, serviceStatus);
            }
            finally
            {
                Marshal.FreeHGlobal(native);
            }
        }

        private static int Update(IntPtr service, Action<XElement> change)
        {
            XDocument table = ServiceTable.Load();
            XElement entry = ServiceTable.Find(table, Name(service) ?? "");
            if (entry == null)
                return Fail(ERROR_INVALID_HANDLE, 0);
            change(entry);
            ServiceTable.Save(table);
            return 1;
        }

        private static XElement Entry(IntPtr service)
        {
            string name = Name(service);
            XElement entry = string.IsNullOrEmpty(name) ? null : ServiceTable.Find(ServiceTable.Load(), name);
            if (entry == null)
                Fail(string.IsNullOrEmpty(name) ? ERROR_INVALID_HANDLE : ServiceTable.ERROR_SERVICE_DOES_NOT_EXIST, 0);
            return entry;
        }

        private static IntPtr NewHandle(string name)
        {
            lock (Handles)
            {
                long handle = ++_nextHandle;
                Handles[handle] = name;
                return new IntPtr(handle);
            }
        }

        private static string Name(IntPtr handle)
        {
            lock (Handles)
            {
                string name;
                return Handles.TryGetValue(handle.ToInt64(), out name) ? name : null;
            }
        }

        /// <summary>Sets the calling thread's last Win32 error (Marshal's own setter), and returns the failure value.</summary>
        private static T Fail<T>(int error, T failure)
        {
            typeof(Marshal).GetMethod("SetLastWin32Error", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { error });
            return failure;
        }
    }
}
