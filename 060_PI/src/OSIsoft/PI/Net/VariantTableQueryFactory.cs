using System;
using System.Threading;
using System.Security.Principal;
using System.Collections.Generic;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// Class used to create queries to pass to PIQueryManager
	/// </summary>
	internal static class VariantTableQueryFactory
	{
        /// <summary>
        /// Creates a query to PI finds the location of any unlicensed nodes
        /// </summary>
        /// <returns></returns>
        public static VariantTable CreatePILicenseReportQuery()
        {
            // The status is checked before the handle is wrapped, so a failed call raises an error
            // and never yields a VariantTable.
            IntPtr ret_val;
            int status = UnsafeNativeMethods.License.CreateReportQuery(out ret_val);
            PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            return new VariantTable(ret_val, true);
        }

		/// <summary>
		/// Creates a query to get the PI Buffer's configuration
		/// </summary>
		/// <param name="logicalServerName"></param>
		/// <param name="physicalServerName"></param>
		/// <param name="verbose"></param>
		/// <returns></returns>
		public static VariantTable CreateBufferConfigurationQuery(String logicalServerName, String physicalServerName, Boolean verbose)
		{
			// A null name maps to a null buffer, and the length argument below becomes 0 so the
			// pair stays consistent.
			byte[] logicalServerNameBytes = (logicalServerName == null ? null : logicalServerName.ToByteArray());
			byte[] physicalServerNameBytes = (physicalServerName == null ? null : physicalServerName.ToByteArray());

			IntPtr retVal;
			// The native call takes the flag as an int, so true is sent as 1 and false as 0.
			int status = UnsafeNativeMethods.BufferConfiguration.CreateQuery((verbose == true ? 1 : 0),
				logicalServerNameBytes, (logicalServerNameBytes == null ? 0 : logicalServerNameBytes.Length),
				physicalServerNameBytes, (physicalServerNameBytes == null ? 0 : physicalServerNameBytes.Length),
				out retVal);

			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);

			return new VariantTable(retVal, true);
		}


		/// <summary>
		/// Creates a query to Buffer Subsystem for its health issues
		/// </summary>
		/// <param name="logicalServerName"></param>
		/// <param name="physicalServerName"></param>
		/// <param name="localeId"></param>
		/// <returns></returns>
		public static VariantTable CreateBufferHealthQuery(string logicalServerName, string physicalServerName, int? localeId)
		{
			// The null handling matches CreateBufferConfigurationQuery: null names become a null
			// buffer with length 0.
			byte[] logicalServerNameBytes = (logicalServerName == null ? null : logicalServerName.ToByteArray());
			byte[] physicalServerNameBytes = (physicalServerName == null ? null : physicalServerName.ToByteArray());

			IntPtr retVal;
			// A null localeId is sent as -1, because the native call takes a plain int rather than
			// a nullable value.
			int status = UnsafeNativeMethods.BufferHealth
				.CreateQuery(logicalServerNameBytes,
				(logicalServerNameBytes == null ? 0 : logicalServerNameBytes.Length),
				physicalServerNameBytes, 
				(physicalServerNameBytes == null ? 0 : physicalServerNameBytes.Length),
				localeId ?? -1,
				out retVal);

			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);

			return new VariantTable(retVal, true);
		}

		/// <summary>
		/// Create a query to get the buffer configuration details
		/// </summary>
		/// <returns>Query for Buffer Configuration</returns>
		public static VariantTable CreateBufferConfigurationDetailsQuery()
		{
			// This uses the C# 7 inline out declaration, so retVal is only in scope after this
			// call.
			int status = UnsafeNativeMethods.BufferConfiguration.CreateConfigurationDetailsQuery(out IntPtr retVal);

			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);

			return new VariantTable(retVal, true);
		}

		/// <summary>
		/// Create a request to reload the buffer configuration
		/// </summary>
		/// <returns>Buffer Configuration Reload Request</returns>
		public static VariantTable CreateBufferConfigurationReloadRequest()
		{
			int status = UnsafeNativeMethods.BufferConfiguration.CreateReloadConfigurationRequest(out IntPtr retVal);

			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);

			return new VariantTable(retVal, true);
		}

		/// <summary>
		/// Create a query to get the buffer configuration load time
		/// </summary>
		/// <returns>Query for Buffer Configuration Load Time</returns>
		public static VariantTable CreateBufferConfigurationLoadTimeQuery()
		{
			int status = UnsafeNativeMethods.BufferConfiguration.CreateConfigurationLoadTimeQuery(out IntPtr retVal);

			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);

			return new VariantTable(retVal, true);

		}

		/// <summary>
		/// Create a query to get buffer health issues pretaining to buffer silence
		/// </summary>
		/// <returns>Query to fetch Buffer Silence Health Issues</returns>
		public static VariantTable CreateBufferSilenceHealthIssuesQuery(int[] healthIssueIDs, string logicalServerName, string physicalServerName)
		{
			// Each name length is the byte array's length, not the string's, since the native side
			// reads bytes.
			byte[] logicalServerNameBytes = logicalServerName == null ? null : logicalServerName.ToByteArray();
			byte[] physicalServerNameBytes = physicalServerName == null ? null : physicalServerName.ToByteArray();

			// healthIssueIDs is dereferenced for its Length, so it must be non-null. An empty
			// array is passed with count 0.
			int status = UnsafeNativeMethods.BufferHealth
				.CreateBufferSilenceHealthIssuesQuery(healthIssueIDs, healthIssueIDs.Length, logicalServerNameBytes, logicalServerNameBytes == null ? 0 : logicalServerNameBytes.Length,
				physicalServerNameBytes, physicalServerNameBytes == null ? 0 : physicalServerNameBytes.Length, out IntPtr retVal);

			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);

			return new VariantTable(retVal, true);
		}

		/// <summary>
		/// Create a request to clear the point errors
		/// </summary>
		/// <param name="pointIds"></param>
		/// <param name="logicalServerName"></param>
		/// <param name="physicalServerName"></param>
		/// <param name="localeId"></param>
		/// <returns></returns>
		public static VariantTable CreateClearPointErrorsRequest(uint[] pointIds,
			string logicalServerName,
			string physicalServerName,
			int? localeId)
		{
			// Server names may be null, but pointIds must be non-null because its Length is read
			// below.
			byte[] logicalServerNameBytes = (logicalServerName == null ? null : logicalServerName.ToByteArray());
			byte[] physicalServerNameBytes = (physicalServerName == null ? null : physicalServerName.ToByteArray());
			// The user name comes from Thread.CurrentPrincipal, which can differ from the process
			// identity that CreateRemoveBufferedServerRequest uses.
			byte[] userNameBytes = Thread.CurrentPrincipal.Identity.Name.ToByteArray();

			// Each buffer is paired with its own byte length. The user name is never null-guarded
			// here, unlike the server names.
			int status = UnsafeNativeMethods.BufferPointError
				.CreateClearRequest(pointIds, pointIds.Length, logicalServerNameBytes, 
					(logicalServerNameBytes == null ? 0 : logicalServerNameBytes.Length),
					physicalServerNameBytes, 
					(physicalServerNameBytes == null ? 0 : physicalServerNameBytes.Length), 
					userNameBytes, userNameBytes.Length, localeId ?? -1, out IntPtr retVal);

			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);

			return new VariantTable(retVal, true);
		}

		/// <summary>
		/// Creates a query to the PI Buffer subsystem to retrieve a list of its clients
		/// </summary>
		/// <returns></returns>
		public static VariantTable CreateBufferClientsQuery()
		{
			int status = UnsafeNativeMethods.Buffer.CreateGetClientsQuery(out IntPtr retVal);

			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);

			return new VariantTable(retVal, true);
		}


		/// <summary>
		/// Creates a query to the PI Buffer subsystem to retrieve the table containing information
		/// on all of the buffer sessions to the given PI server.
		/// </summary>
		/// <param name="localeId">the LCID of the desired language</param>
		/// <returns></returns>
		public static VariantTable CreateGetBufferSessionQuery(int? localeId)
		{
			// Both names are passed as null buffers with length 0, the same shape the other
			// overloads produce for null names.
			int logicalServerNameLength = 0;
			int physicalServerNameLength = 0;

			int status = UnsafeNativeMethods.BufferSession
				.CreateQuery(null, logicalServerNameLength, 
				null, physicalServerNameLength,
				localeId ?? -1, out IntPtr retVal);

			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);

			return new VariantTable(retVal, true);
		}

		/// <summary>
		/// Creates a query to the PI Buffer subsystem to retrieve the table containing information
		/// on all of the buffer sessions to the given PI server.
		/// </summary>
		/// <param name="logicalServer"></param>
		/// <param name="physicalServer"></param>
		/// <param name="localeId"></param>
		/// <returns></returns>
		public static VariantTable CreateGetBufferSessionQuery(String logicalServer, String physicalServer, int? localeId)
		{
			// Unlike physicalServer, logicalServer has no null check here, and its byte array's
			// Length is read directly.
			byte[] logicalServerBytes = logicalServer.ToByteArray();
			byte[] physicalServerBytes = (physicalServer == null ? null : physicalServer.ToByteArray());

			// A null localeId becomes -1, as in the other buffer queries.
			int status = UnsafeNativeMethods.BufferSession
				.CreateQuery(logicalServerBytes, logicalServerBytes.Length, 
				physicalServerBytes, physicalServerBytes == null ? 0 : physicalServerBytes.Length,
				localeId ?? -1, out IntPtr retVal);

			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);

			return new VariantTable(retVal, true);
		}

		/// <summary>
		/// Create a query to Buffer Subsystem for its point errors
		/// </summary>
		/// <returns></returns>
		public static VariantTable CreatePointErrorQuery(int? localeId)
		{
			int status = UnsafeNativeMethods.BufferPointError.CreateQuery(localeId ?? -1, out IntPtr retVal);

			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);

			return new VariantTable(retVal, true);
		}

		/// <summary>
		/// Creates a query to the PI Buffer subsystem to retrieve the table containing information
		/// on all of the buffered servers connected to a node
		/// </summary>
		/// <param name="logicalServer"></param>
		/// <param name="physicalServer"></param>
		/// <param name="includeAllValues"></param>
		/// <param name="localeId"></param>
		/// <returns></returns>
		public static VariantTable CreateBufferedServerQuery(String logicalServer, String physicalServer, Boolean includeAllValues, int? localeId)
		{
			// Both names accept null, which maps to a null buffer with length 0.
			byte[] logicalServerBytes = (logicalServer == null ? null : logicalServer.ToByteArray());
			byte[] physicalServerBytes = (physicalServer == null ? null : physicalServer.ToByteArray());

			// includeAllValues is sent as 1 or 0, because the native call takes an int.
			int status = UnsafeNativeMethods.BufferedServerInfo
				.CreateQuery(logicalServerBytes, logicalServerBytes == null ? 0 : logicalServerBytes.Length, 
				physicalServerBytes, physicalServerBytes == null ? 0 : physicalServerBytes.Length, 
				includeAllValues ? 1 : 0, 
				localeId ?? -1, out IntPtr retVal);

			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);

			return new VariantTable(retVal, true);
		}

		public static VariantTable CreateRemoveBufferedServerRequest(String logicalServer)
		{
			// The user is taken from the Windows process identity, not Thread.CurrentPrincipal.
			string user = WindowsIdentity.GetCurrent().Name;
			byte[] userBytes = user.ToByteArray();
			// logicalServer has no null check, so callers must supply a name.
			byte[] logicalServerBytes = logicalServer.ToByteArray();

			int status = UnsafeNativeMethods.Buffer
				.CreateRemoveBufferedServerRequest(userBytes, userBytes.Length, logicalServerBytes, logicalServerBytes.Length, out IntPtr retVal);

			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);

			return new VariantTable(retVal, true);
		}

		public static VariantTable CreateBufferSetControlStateRequest(String logicalServer, String physicalServer, int commandID)
		{
			// Neither name is null-checked here, so both must be supplied.
			byte[] logicalServerBytes = logicalServer.ToByteArray();
			byte[] physicalServerBytes = physicalServer.ToByteArray();

			int status = UnsafeNativeMethods.Buffer
				.CreateSetControlStateRequest(logicalServerBytes, logicalServerBytes.Length, 
				physicalServerBytes, physicalServerBytes.Length, commandID, out IntPtr retVal);

			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);

			return new VariantTable(retVal, true);
		}

		/// <summary>
		/// Creates a query to PI finds the licese for a node
		/// </summary>
		/// <returns></returns>
		public static VariantTable CreatePILicenseEntryQuery()
		{
			IntPtr ret_val;
			int status = UnsafeNativeMethods.License.CreateEntryQuery(out ret_val);
			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
			return new VariantTable(ret_val, true);
		}

		/// <summary>
		/// Creates a query to PI finds the user counts for a node
		/// </summary>
		/// <returns></returns>
		public static VariantTable CreatePILicenseUserQuery()
		{
			IntPtr ret_val;
			int status = UnsafeNativeMethods.License.CreateUserQuery(out ret_val);
			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
			return new VariantTable(ret_val, true);
		}

		/// <summary>
		/// Creates a query to PI to check if export and import are allowed with the current license
		/// </summary>
		/// <returns></returns>
		public static VariantTable CreatePILicenseCheckAllowedAppsQuery(IEnumerable<string> appNames)
		{
			// The temporary table is disposed when the using block exits, after the native call
			// has read its Pointer. Only the returned table outlives this method.
			using (VariantTable appNamesTable = new VariantTable())
			{
				// An empty appNames sequence still creates a query, built over an empty table.
				foreach (string appName in appNames)
				{
					appNamesTable.Add(appName, true);
				}
				// ret_val is declared inline and is only valid once the status below is good.
				int status = UnsafeNativeMethods.License.CreateCheckAllowedApplicationQuery(out IntPtr ret_val, appNamesTable.Pointer);
				PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
				return new VariantTable(ret_val, true);
			}
		}

		/// <summary>
		/// Creates a query to PI to get the allowed apps with the current license
		/// </summary>
		/// <param name="appTypes"></param>
		/// <returns></returns>
		public static VariantTable CreatePILicenseGetAllowedAppsQuery(VariantArray appTypes)
		{
			// appTypes is dereferenced for its Pointer, so it must be non-null. It stays owned by
			// the caller.
			int status = UnsafeNativeMethods.License.CreateGetAllowedApplicationQuery(out IntPtr ret_val, appTypes.Pointer);
			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
			return new VariantTable(ret_val, true);
		}

		/// <summary>
		/// Creates a query to get the server time. The server time is in UTC.
		/// time precision: msec.
		/// </summary>
		/// <returns></returns>
		public static VariantTable CreateTimeQuery()
		{
			// Per the summary, this reports UTC with millisecond precision. CreateCoarseTimeQuery
			// is the second-precision variant.
			int status = UnsafeNativeMethods.TimeQuery.GetTimeQuery(out IntPtr retVal);
			
			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);

			return new VariantTable(retVal, true);
		}

		/// <summary>
		/// Creates a query to get the server time. The server time is in UTC.
		/// time precision: second.
		/// </summary>
		/// <returns></returns>
		public static VariantTable CreateCoarseTimeQuery()
		{
			// Same as CreateTimeQuery except for the coarser, second-level precision.
			int status = UnsafeNativeMethods.TimeQuery.GetCoarseTimeQuery(out IntPtr retVal);

			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);

			return new VariantTable(retVal, true);
		}

		/// <summary>
		/// Creates a query to get the server time zone offsets, including DST off-sets.		
		/// </summary>
		/// <returns></returns>
		public static VariantTable CreateTimeZoneQuery()
		{
			// Errors are raised with PIObjectType.Unknown, as in every factory here, because no
			// specific object is involved.
			int status = UnsafeNativeMethods.TimeQuery.GetTimeZoneQuery(out IntPtr retVal);

			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);

			return new VariantTable(retVal, true);
		}

		/// <summary>
		/// Creates a query to get the server schema. The server schema of the ODBC PI Server (SQL)can be 
		/// viewed using pdmn.exe.  
		/// </summary>
		/// <returns></returns>
		public static VariantTableTable GetServerSchemaQuery()
		{
			// This method returns a VariantTableTable rather than a VariantTable, so callers must
			// handle the nested table type.
			int status = UnsafeNativeMethods.SessionManager.CreateServerSchemaQuery(out IntPtr retVal);

			PIStatus.ThrowIfBad(status, PIObjectType.Unknown);

			// The handle is wrapped only after the status check, like every other method here.
			return new VariantTableTable(retVal, true);
		}
	}
}
