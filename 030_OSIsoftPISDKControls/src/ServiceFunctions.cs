/*
 * Wraps Windows service control manager calls to install, start, stop, query, reconfigure and
 * uninstall services by name. It also decides whether an access-denied failure should restart the
 * tool with administrator rights. Each public method opens a manager handle through
 * OpenSCManager(Rights), then a service handle with only the rights it needs, and closes both in
 * nested finally blocks so they are released even when a call throws. Zero results become a
 * Win32Exception built from the last Win32 error. Start and stop go through private handle-based
 * helpers that send the request and then poll WaitForServiceStatus until the target state is
 * reached or progress stalls.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using OSIsoft.PISDKControls.Properties;
using OSIsoft.PISDKControls.SMT;
using Services;

namespace OSIsoft.PISDKControls
{
    public class ServiceFunctions
    {
        private const int STANDARD_RIGHTS_REQUIRED = 0xF0000;

        /// <summary>
        /// Sequential layout lets QueryServiceStatus and ControlService fill this class in place,
        /// so the field order must match the native SERVICE_STATUS structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class SERVICE_STATUS
        {
            public ServiceType dwServiceType;
            public ServiceState dwCurrentState;
            public uint dwControlsAccepted;
            public uint dwWin32ExitCode;
            public uint dwServiceSpecificExitCode;
            /// <summary>
            /// The checkpoint and the wait hint drive the polling pace and the stall detection in
            /// WaitForServiceStatus.
            /// </summary>
            public uint dwCheckPoint;
            public uint dwWaitHint;
        }
        // The service control manager functions come from its stand-in (stubs/Services), which
        // takes and gives what the advapi32 functions do.
        private static IntPtr OpenSCManager(string lpMachineName, string lpDatabaseName, ServiceManagerRights dwDesiredAccess) => ServiceControlManager.OpenSCManager(lpMachineName, lpDatabaseName, (int)dwDesiredAccess);
        /// <summary>
        /// These wrappers cast the enum arguments to int before forwarding them. Their int results
        /// follow the Win32 rule that zero means failure, and the callers turn a zero into a
        /// Win32Exception.
        /// </summary>
        private static IntPtr OpenService(IntPtr hSCManager, string lpServiceName, ServiceRights dwDesiredAccess) => ServiceControlManager.OpenService(hSCManager, lpServiceName, (int)dwDesiredAccess);
        private static IntPtr CreateService(IntPtr hSCManager, string lpServiceName, string lpDisplayName,ServiceRights dwDesiredAccess, ServiceType dwServiceType, ServiceStartType dwStartType, ServiceErrorControl dwErrorControl, string lpBinaryPathName, string lpLoadOrderGroup, IntPtr lpdwTagId, string lpDependencies,string lpServiceStartName, string lpPassword) => ServiceControlManager.CreateService(hSCManager, lpServiceName, lpDisplayName, (int)dwDesiredAccess, (int)dwServiceType, (int)dwStartType, (int)dwErrorControl, lpBinaryPathName, lpLoadOrderGroup, lpdwTagId, lpDependencies, lpServiceStartName, lpPassword);
        private static int ChangeServiceConfig(IntPtr hService, ServiceType dwServiceType, ServiceStartType dwStartType, ServiceErrorControl dwErrorControl, string lpBinaryPathName, string lpLoadOrderGroup, IntPtr lpdwTagId, string lpDependencies, string lpServiceStartName, string lpPassword, string lpDisplayName) => ServiceControlManager.ChangeServiceConfig(hService, (int)dwServiceType, (int)dwStartType, (int)dwErrorControl, lpBinaryPathName, lpLoadOrderGroup, lpdwTagId, lpDependencies, lpServiceStartName, lpPassword, lpDisplayName);
        /// <summary>
        /// Converts the byte counts between uint and int around the call. The only caller here
        /// passes a 4096-byte buffer and ignores the needed size.
        /// </summary>
        private static int QueryServiceConfig(IntPtr hService, IntPtr intPtrQueryConfig, uint cbBufSize, out uint pcbBytesNeeded) { int needed; int ok = ServiceControlManager.QueryServiceConfig(hService, intPtrQueryConfig, (int)cbBufSize, out needed); pcbBytesNeeded = (uint)needed; return ok; }
        private static int CloseServiceHandle(IntPtr hSCObject) => ServiceControlManager.CloseServiceHandle(hSCObject);
        private static int QueryServiceStatus(IntPtr hService, SERVICE_STATUS lpServiceStatus) => ServiceControlManager.QueryServiceStatus(hService, lpServiceStatus);
        private static int DeleteService(IntPtr hService) => ServiceControlManager.DeleteService(hService);
        private static int ControlService(IntPtr hService, ServiceControl dwControl, SERVICE_STATUS lpServiceStatus) => ServiceControlManager.ControlService(hService, (int)dwControl, lpServiceStatus);
        private static int StartService(IntPtr hService, int dwNumServiceArgs, int lpServiceArgVectors) => ServiceControlManager.StartService(hService, dwNumServiceArgs, lpServiceArgVectors);

        /// <summary>
        /// Stops the service and waits for it to stop before deleting it. StandardRightsRequired
        /// includes the delete right, and QueryStatus and Stop are needed by StopService.
        /// </summary>
        public static void Uninstall(string ServiceName)
        {
            IntPtr scman = OpenSCManager(ServiceManagerRights.Connect);

            try
            {
                IntPtr service = OpenService(scman, ServiceName, ServiceRights.QueryStatus | ServiceRights.Stop |
                                                                 ServiceRights.StandardRightsRequired);
                if (service == IntPtr.Zero)
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                try
                {
                    // If the service is already stopped, the stop request fails unchecked but the
                    // wait returns at once, so deletion still goes ahead. A service that will not
                    // stop makes the wait throw, and nothing is deleted.
                    StopService(service);
                    int ret = DeleteService(service);

                    if (ret == 0)
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                finally
                {
                    CloseServiceHandle(service);
                }
            }
            finally
            {
                CloseServiceHandle(scman);
            }
        }

        /// <summary>
        /// Any failure to open the service reports false, not only a missing service. A failure to
        /// open the manager still throws.
        /// </summary>
        public static Boolean ServiceIsInstalled(string ServiceName)
        {
            IntPtr scman = OpenSCManager(ServiceManagerRights.Connect);

            try
            {
                IntPtr service = OpenService(scman, ServiceName, ServiceRights.QueryStatus);

                if (service == IntPtr.Zero)
                    return false;

                CloseServiceHandle(service);
                return true;
            }
            finally
            {
                CloseServiceHandle(scman);
            }
        }

        /// <summary>
        /// Reads the configuration into a fixed 4096-byte unmanaged buffer. There is no retry with
        /// the size the query reports: a failed query throws.
        /// </summary>
        public static void QueryServiceConfig(string ServiceName, out QUERY_SERVICE_CONFIG ServiceConfiguration)
        {
            var scman = OpenSCManager(ServiceManagerRights.Connect);

            try
            {
                IntPtr service = OpenService(scman, ServiceName, ServiceRights.QueryConfig);
                if (service == IntPtr.Zero)
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                var intPtrQueryConfig = Marshal.AllocHGlobal(4096);
                try
                {

                    var uSize = (uint)0;
                    if (QueryServiceConfig(service, intPtrQueryConfig, 4096, out uSize) == 0)
                        throw new Win32Exception(Marshal.GetLastWin32Error());

                    ServiceConfiguration = new QUERY_SERVICE_CONFIG();
                    // PtrToStructure copies the string pointers out as managed strings, so the
                    // result stays valid after the buffer is freed in the finally block.
                    Marshal.PtrToStructure(intPtrQueryConfig, ServiceConfiguration);
                }
                finally
                {
                    Marshal.FreeHGlobal(intPtrQueryConfig);
                    CloseServiceHandle(service);
                }
            }
            finally
            {
                CloseServiceHandle(scman);
            }
        }

        /// <summary>
        /// Field order and sequential layout mirror the native QUERY_SERVICE_CONFIG, so
        /// PtrToStructure can map the buffer directly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class QUERY_SERVICE_CONFIG
        {
            public ServiceType dwServiceType;
            public ServiceStartType dwStartType;
            public ServiceErrorControl dwErrorControl;
            public string lpBinaryPathName;
            public string lpLoadOrderGroup;
            public uint dwTagID;
            public string lpDependencies;
            public string lpServiceStartName;
            public string lpDisplayName;
        }

		/// <summary>
		/// Service type and error control are passed as NoChange, and the binary path and
		/// load-order group as null, so only the start type, dependencies, account, password and
		/// display name can change. Under the Win32 rules, a null among those leaves that setting
		/// as it is.
		/// </summary>
		public static void ChangeServiceConfig(string ServiceName,
			ServiceStartType StartType, string Dependencies, string ServiceStartName, string Password, string DisplayName)
		{
			var scman = OpenSCManager(ServiceManagerRights.Connect);

			try
			{
				IntPtr service = OpenService(scman, ServiceName, ServiceRights.ChangeConfig);
				if (service == IntPtr.Zero)
				    throw new Win32Exception(Marshal.GetLastWin32Error());

				try
				{
				    if (
				        ChangeServiceConfig(service, ServiceType.NoChange, StartType, ServiceErrorControl.NoChange, null, null, IntPtr.Zero,
				                            Dependencies, ServiceStartName, Password, DisplayName) == 0)
				        throw new Win32Exception(Marshal.GetLastWin32Error());
				}
				finally
				{
					CloseServiceHandle(service);
				}
			}
			finally
			{
				CloseServiceHandle(scman);
			}
		}

		/// <summary>
		/// Starts an existing service as it stands, without updating its configuration from these
		/// arguments. If the open fails for any reason, it creates an auto-start own-process
		/// service running FileName with no account given. In both cases it then starts the service
		/// and waits until it is running.
		/// </summary>
		public static void InstallAndStart(string ServiceName, string DisplayName, string FileName)
		{
			var scman = OpenSCManager(ServiceManagerRights.Connect | ServiceManagerRights.CreateService);

			try
			{
				var service = OpenService(scman, ServiceName, ServiceRights.QueryStatus | ServiceRights.Start);
				if (service == IntPtr.Zero)
					service = CreateService(scman, ServiceName, DisplayName,
											ServiceRights.QueryStatus | ServiceRights.Start, ServiceType.Win32OwnProcess,
											ServiceStartType.AutoStart, ServiceErrorControl.Normal, FileName, null, IntPtr.Zero,
											null, null, null);

				// This covers a failed open followed by a failed create, so the error code comes
				// from the create.
				if (service == IntPtr.Zero)
				    throw new Win32Exception(Marshal.GetLastWin32Error());

				try
				{
					// Win32 StartService fails for a service that is already running, so this
					// throws in that case too.
					StartService(service);
				}
				finally
				{
					CloseServiceHandle(service);
				}
			}
			finally
			{
				CloseServiceHandle(scman);
			}
		}
		
        public static void StartService(string Name)
		{
			var scman = OpenSCManager(ServiceManagerRights.Connect);

			try
			{

			    var service = OpenService(scman, Name, ServiceRights.QueryStatus | ServiceRights.Start);
			    if (service == IntPtr.Zero)
			        throw new Win32Exception(Marshal.GetLastWin32Error());

			    try
			    {
			        StartService(service);
			    }
			    finally
			    {
			        CloseServiceHandle(service);
			    }
			}
			finally
			{
				CloseServiceHandle(scman);
			}
		}

		public static void StopService(string Name)
		{
			var scman = OpenSCManager(ServiceManagerRights.Connect);

			try
			{
				var service = OpenService(scman, Name, ServiceRights.QueryStatus | ServiceRights.Stop);
				if (service == IntPtr.Zero)
				    throw new Win32Exception(Marshal.GetLastWin32Error());

				try
				{
					StopService(service);
				}
				finally
				{
					CloseServiceHandle(service);
				}
			}
			finally
			{
				CloseServiceHandle(scman);
			}
		}

		/// <summary>
		/// Requests a start with no arguments, then waits through StartPending to Running. The wait
		/// throws if the service ends in any other state.
		/// </summary>
		private static void StartService(IntPtr hService)
		{
			var status = new SERVICE_STATUS();

            if (StartService(hService, 0, 0) == 0)
                throw new Win32Exception(Marshal.GetLastWin32Error());

			WaitForServiceStatus(hService, ServiceState.StartPending, ServiceState.Running);
		}

		/// <summary>
		/// The result of the stop request is not checked. Success depends only on whether the wait
		/// reaches Stopped, so a service that is already stopped passes.
		/// </summary>
		private static void StopService(IntPtr hService)
		{
			var status = new SERVICE_STATUS();

			ControlService(hService, ServiceControl.Stop, status);

			WaitForServiceStatus(hService, ServiceState.StopPending, ServiceState.Stopped);
		}

		/// <summary>
		/// Returns NotFound whenever the service cannot be opened, whatever the reason, instead of
		/// throwing.
		/// </summary>
		public static ServiceState GetServiceStatus(string ServiceName)
		{
			var scman = OpenSCManager(ServiceManagerRights.Connect);

			try
			{
				var service = OpenService(scman, ServiceName, ServiceRights.QueryStatus);

				if (service == IntPtr.Zero)
					return ServiceState.NotFound;

				try
				{
					return GetServiceStatus(service);
				}
				finally
				{
					CloseServiceHandle(service);
				}
			}
			finally
			{
				CloseServiceHandle(scman);
			}
		}

		private static ServiceState GetServiceStatus(IntPtr hService)
		{
			var status = new SERVICE_STATUS();

            if (QueryServiceStatus(hService, status) == 0)
                throw new Win32Exception(Marshal.GetLastWin32Error());

			return status.dwCurrentState;
		} 

		/// <summary>
		/// Polls until DesiredStatus is reached. It stops early when the state leaves WaitStatus or
		/// when the checkpoint has failed to advance on six polls. After that it throws unless
		/// DesiredStatus was reached.
		/// </summary>
		private static void WaitForServiceStatus(IntPtr hService, ServiceState WaitStatus, ServiceState DesiredStatus)
		{
			var status = new SERVICE_STATUS();

            if (QueryServiceStatus(hService, status) == 0)
                throw new Win32Exception(Marshal.GetLastWin32Error());

			var dwStartTickCount = Environment.TickCount;
			var dwOldCheckPoint = status.dwCheckPoint;
			var check = 0;

			while (status.dwCurrentState != DesiredStatus)
			{
				// A service that falls back to Stopped during a start has failed, so this throws
				// at once with the resource message.
				if (status.dwCurrentState == ServiceState.Stopped && DesiredStatus == ServiceState.Running)
					throw new Win32Exception(Resources.SVC_START_STOP);
				
				// An advancing checkpoint counts as progress, but it never resets the stall count.
				// The sixth poll without a change, counted over the whole wait, therefore ends the
				// loop.
				if (dwOldCheckPoint != status.dwCheckPoint)
				{
					dwOldCheckPoint = status.dwCheckPoint;
				}
				else
				{
				    check++;
					if (check > 5)
				        break;
				}

				// Sleeps one tenth of the wait hint, clamped to 1–10 seconds. For example, a 30000
				// ms hint gives 3000 ms, a 5000 ms hint gives 1000 ms, and a 200000 ms hint gives
				// 10000 ms.
				int dwWaitTime = ((int)status.dwWaitHint / 10);

				if (dwWaitTime < 1000)
					dwWaitTime = 1000;

				if (dwWaitTime > 10000)
					dwWaitTime = 10000;

				Thread.Sleep(dwWaitTime);

                if (QueryServiceStatus(hService, status) == 0)
                    throw new Win32Exception(Marshal.GetLastWin32Error());

				// Any state other than the pending one ends polling, whether or not the target was
				// reached; the check after the loop decides the outcome.
				if (status.dwCurrentState != WaitStatus)
					break;
			}

			if (status.dwCurrentState != DesiredStatus)
			    throw new Win32Exception(1053);// We waited and the service is still not responding
		}

		/// <summary>
		/// Opens the manager on the local machine and its default database, the two nulls. It
		/// throws instead of returning a zero handle, so callers can count on a valid handle inside
		/// their try blocks.
		/// </summary>
		private static IntPtr OpenSCManager(ServiceManagerRights Rights)
		{
			var scman = OpenSCManager(null, null, Rights);

            if (scman == IntPtr.Zero)
                throw new Win32Exception(Marshal.GetLastWin32Error());

			return scman;
		}

        /// <summary>
        /// Takes the Win32Exception from the inner exception first, or else from the exception
        /// itself. On access denied it offers a restart as administrator and returns false if
        /// RestartAsAdmin returns false. Otherwise, and for any other Win32 error, it shows the
        /// message and returns true. Other exceptions return true and show nothing.
        /// </summary>
        internal static bool checkForElevation(Exception ex, Form form, string arguments)
        {
            Win32Exception innerException = null;
            if ((ex.InnerException is Win32Exception))
                innerException = (Win32Exception)ex.InnerException;
            else if (ex is Win32Exception)
                innerException = (Win32Exception)ex;

            if (innerException != null)
            {
                if (innerException.NativeErrorCode == (int)SystemErrorCode.ERROR_ACCESS_DENIED)
                {
                    bool result = Elevation.RestartAsAdmin(form, "PISDKUtility",
                                                           Resources.SVC_TOOL_RESTART_TXT1,
                                                           Resources.SVC_TOOL_RESTART_TXT2,
                                                           Resources.SVC_TOOL_RESTART_TXT3, arguments);
                    if (!result)
                        return false;
                }
                MessageBox.Show(form, String.Format(Resources.BUF_UPD_SRVSTAT, innerException.Message),
                                Resources.BUF_ERR_TITLE,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
            return true;
        }
    }
}
