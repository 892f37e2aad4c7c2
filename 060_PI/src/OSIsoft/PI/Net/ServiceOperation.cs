using System;
using OSIsoft.PI.Net.Core;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// The class that defines the PI Inbound Services.
	/// </summary>
	internal class ServiceOperation : IServiceOperation
	{
		/// <summary>
		/// Get PI Points using a search query.
		/// </summary>
		public void GetPoints(OperationHandle handle, VariantTableTable query, VariantTable attributes, bool allAttributes, Bookmark bookmark, ref int count, out IVariantTableTable results)
		{
			// GetPoints streams its results into this object, which is handed back as the results.
			// The requested count sets its initial size.
			StreamSearchResults streamSearchResults = new StreamSearchResults(count, allAttributes);
			handle.Package = OperationPackageFactory.GetPoints(query, attributes, bookmark, streamSearchResults);
			handle.Invoke();
			results = streamSearchResults;
			// The count is in/out. After the call it holds the block size the results object
			// actually used, which may differ from what was requested.
			count = streamSearchResults.BlockSize;
		}

		/// <summary>
		/// Create a batch of PI Points.
		/// </summary>
		public unsafe void CreatePoints(OperationHandle handle, VariantTableTable pointDefinitions, bool checkonly, out IVariantTableTable results)
		{
			VariantTableTable createResults = new VariantTableTable();
			// This sends the newer request first. The pointer to checkonly refers to this method's
			// own parameter, so the package must be invoked before the method returns, as it is
			// here.
			handle.Package = OperationPackageFactory.CreatePoints2(pointDefinitions, createResults, &checkonly);
			int status = handle.Invoke();

			// The server asked for the older request form. The same createResults table is reused
			// for the retry.
			if (PIStatus.RedirectToLegacyCall(status))
			{
				if (checkonly)
				{
					// The older request has no check-only mode, so a validation-only call ends
					// with status -10008 instead of falling back.
					handle.Complete(-10008);
				}
				else
				{
					// The handle must be reset before a second package is assigned and invoked on
					// it.
					handle.Reset();
					handle.Package = OperationPackageFactory.CreatePoints(pointDefinitions, createResults);
					handle.Invoke();
				}
			}
			results = createResults;
		}

		/// <summary>
		/// Edit a batch of PI Points.
		/// </summary>
		public unsafe void EditPoints(OperationHandle handle, VariantTableTable pointDefinitions, bool checkonly, out IVariantTableTable results)
		{
			VariantTableTable editResults = new VariantTableTable();
			// Unlike CreatePoints, the check flag goes out as an int (0 or 1), not as a bool.
			int checkFlag = checkonly ? 1 : 0;
			handle.Package = OperationPackageFactory.EditPoints2(pointDefinitions, editResults, &checkFlag);
			int status = handle.Invoke();

			// The redirect handling is the same as in CreatePoints: check-only completes with
			// -10008, otherwise the call is reset and retried in the older form.
			if (PIStatus.RedirectToLegacyCall(status))
			{
				if (checkonly)
				{
					handle.Complete(-10008);
				}
				else
				{
					handle.Reset();
					handle.Package = OperationPackageFactory.EditPoints(pointDefinitions, editResults);
					handle.Invoke();
				}
			}
			results = editResults;
		}

		/// <summary>
		/// Delete a batch of PI Points.
		/// </summary>
		public void DeletePoints(OperationHandle handle, VariantTable tags, out IVariantTable results)
		{
			VariantTable deleteResults = new VariantTable();
			handle.Package = OperationPackageFactory.DeletePoints(tags, deleteResults);
			handle.Invoke();
			results = deleteResults;
		}

		/// <summary>
		/// Calculate the percent of time that a expression with an expected value match.
		/// </summary>
		public void GetExpressionTime(OperationHandle handle, DateTime startTime, DateTime endTime, string expression, int intervalCount, out double matchTime, out double percentGood)
		{
			using (PITimestamp pistartTime = new PITimestamp(DateTimeExtensions.ToValidPITicksForEventQuery(startTime)))
			{
				using (PITimestamp piendTime = new PITimestamp(DateTimeExtensions.ToValidPITicksForEventQuery(endTime)))
				{
					// This value is both input and output. It goes in as the interval count stored
					// as a single-precision float, and it comes back holding the matched time.
					using (PIValue pimatchTime = PIValue.FromSingle(intervalCount))
					{
						using (PIValue pipercentGood = new PIValue())
						{
							using (PIString piexpression = new PIString(expression))
							{
								handle.Package = OperationPackageFactory.GetExpressionTime(pistartTime, piendTime, piexpression, pimatchTime, pipercentGood);
								handle.Invoke();
								matchTime = pimatchTime.AsDouble();
								percentGood = pipercentGood.AsDouble();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Get available PI Point Attributes sets (where attributes are grouped by class).
		/// </summary>
		public unsafe void GetPointAttributeSets(OperationHandle handle, string mask, bool namesonly, bool editableonly, out IVariantTableTable results)
		{
			VariantTableTable attributeSets = new VariantTableTable();
			// Flag bits: 1 means names only, 2 means editable only. For example, both set gives 3.
			int flags = namesonly ? 1 : 0;
			flags |= editableonly ? 2 : 0;

			using (PIString piMask = new PIString(mask))
			{
				handle.Package = OperationPackageFactory.GetPointAttributeSets(piMask, &flags, attributeSets);
				handle.Invoke();
				results = attributeSets;
			}
		}

		/// <summary>
		/// Get available PI Point Classes.
		/// </summary>
		public unsafe void GetPointClasses(OperationHandle handle, string mask, bool infoonly, bool editableonly, out IVariantTableTable results)
		{
			VariantTableTable pointClasses = new VariantTableTable();
			// The bit layout matches GetPointAttributeSets: 1 means info only, 2 means editable
			// only.
			int flags = infoonly ? 1 : 0;
			flags |= editableonly ? 2 : 0;

			using (PIString piMask = new PIString(mask))
			{
				handle.Package = OperationPackageFactory.GetPointClasses(piMask, &flags, pointClasses);
				handle.Invoke();
				results = pointClasses;
			}
		}

		/// <summary>
		/// Allows management of PI Points of subsystems.
		/// </summary>
		public unsafe void AccessPIGTable(OperationHandle handle, PITableType table, PITableOperation operation, VariantTable input, out IVariantTable results)
		{
			VariantTable accessResult = new VariantTable();
			int piTable = (int)table;
			int piOperation = (int)operation;
			// The native helper decides from the raw operation code whether this table access
			// writes. That result is sent separately from the operation code itself.
			bool isWrite = OSIsoft.PI.Net.UnsafeNativeMethods.PIGTable.IsWriteOperation((uint)operation) != 0;
			handle.Package = OperationPackageFactory.AccessPIGTable(&piTable, &piOperation, isWrite, input, accessResult);
			handle.Invoke();
			results = accessResult;
		}

		/// <summary>
		/// Get State Set definitions.
		/// </summary>
		public unsafe void GetStateSets(OperationHandle handle, string mask, bool infoOnly, out IVariantTableTable results)
		{
			VariantTableTable stateSets = new VariantTableTable();
			using (PIString piMask = new PIString(mask))
			{
				handle.Package = OperationPackageFactory.GetStateSets(piMask, stateSets, &infoOnly);
				handle.Invoke();
				results = stateSets;
			}
		}

		/// <summary>
		/// Create or update State Set definitions.
		/// </summary>
		public unsafe void ChangeStateSets(OperationHandle handle, VariantTableTable setDefinitions, bool edit, out IVariantTableTable results)
		{
			VariantTableTable newset = new VariantTableTable();
			// The value is copied into a local so that its address can be passed to the factory.
			bool isEdit = edit;
			handle.Package = OperationPackageFactory.CreateOrEditStateSets(setDefinitions, &isEdit, newset);
			handle.Invoke();
			results = newset;
		}

		/// <summary>
		/// Delete a State Set.
		/// </summary>
		public void DeleteStateSet(OperationHandle handle, string setName)
		{
			using (PIString piActivity = new PIString(setName))
			{
				handle.Package = OperationPackageFactory.DeleteStateSet(piActivity);
				handle.Invoke();
			}
		}

		/// <summary>
		/// Rename a State Set.
		/// </summary>
		public void RenameStateSet(OperationHandle handle, string newSetName, string oldSetName)
		{
			using (PIString piNewSet = new PIString(newSetName))
			{
				using (PIString piOldSet = new PIString(oldSetName))
				{
					handle.Package = OperationPackageFactory.RenameStateSet(piNewSet, piOldSet);
					handle.Invoke();
				}
			}
		}

		/// <summary>
		/// Register a PI-API process.
		/// </summary>
		public unsafe void RegisterUser(OperationHandle handle, string userName, string userVersion, out int userID, out Blob key, out string message)
		{
			int pi2UserID = -1;
			Blob piKey = new Blob();
			// These output holders are filled by the server. The message is read back as a managed
			// string, and the key blob is returned as is.
			PIString piMessage = new PIString();

			using (PIString piUserName = new PIString(userName))
			{
				using (PIString piUserVersion = new PIString(userVersion))
				{
					handle.Package = OperationPackageFactory.RegisterUser(piUserName, piUserVersion, &pi2UserID, piKey, piMessage);
					handle.Invoke();

					userID = pi2UserID;
					key = piKey;
					message = piMessage.ToString();
				}
			}
		}

		/// <summary>
		/// Get the license status or full license report.
		/// </summary>
		public unsafe void GetLicenseReport(OperationHandle handle, int userID, Blob key, VariantTable specification, out IVariantTableTable report)
		{
			VariantTableTable licenseReport = new VariantTableTable();
			handle.Package = OperationPackageFactory.GetLicenseReport(&userID, key, specification, licenseReport);
			handle.Invoke();
			report = licenseReport;
		}

		/// <summary>
		/// Unregister a PI-API process.
		/// </summary>
		public unsafe void UnregisterUser(OperationHandle handle, int userID, Blob key)
		{
			handle.Package = OperationPackageFactory.UnregisterUser(&userID, key);
			handle.Invoke();
		}

		/// <summary>
		/// Get messages from the Messages Journal.
		/// </summary>
		public unsafe void GetMessages(OperationHandle handle, VariantTable query, Bookmark bookMark, ref int blockCount, out IVariantTableTable results)
		{
			VariantTableTable messages = new VariantTableTable();
			// The block count is in/out. The server may change it, and the new value is copied
			// back to the caller.
			int messageBlockCount = blockCount;

			handle.Package = OperationPackageFactory.GetMessages(query, bookMark, &messageBlockCount, messages);
			handle.Invoke();

			blockCount = messageBlockCount;

			results = messages;
		}

		/// <summary>
		/// Convert snapshots to archive events.
		/// </summary>
		public void AddSnapshots(OperationHandle handle, Events events, out Int32Array statuses)
		{
			Int32Array archiveErrors = new Int32Array();
			handle.Package = OperationPackageFactory.AddSnapshots(events, archiveErrors);
			handle.Invoke();
			statuses = archiveErrors;
		}

		/// <summary>
		/// Replace an existing archive value.
		/// </summary>
		public void ReplaceSpecificEvent(OperationHandle handle, ReplaceSpecificEventPackage package, out Int32Array statuses)
		{
			Int32Array archiveErrors = new Int32Array();
			handle.Package = OperationPackageFactory.ReplaceSpecificEvent(package, archiveErrors);
			handle.Invoke();
			statuses = archiveErrors;
		}

		/// <summary>
		/// Forward values to Piarget.
		/// </summary>
		public void BufferData(OperationHandle handle, Events events, BufferDataParameters parameters, VariantTable supportingParameters)
		{
			handle.Package = OperationPackageFactory.BufferData(events, parameters, supportingParameters);
			handle.Invoke();
		}

		/// <summary>
		/// Get information about database objects.
		/// </summary>
		public void DatabaseQuery(OperationHandle handle, VariantTableTable query, out IVariantTableTable result)
		{
			VariantTableTable queryResult = new VariantTableTable();
			handle.Package = OperationPackageFactory.DatabaseQuery(query, queryResult);
			handle.Invoke();

			result = queryResult;
		}

		/// <summary>
		/// Get a subsystem query.
		/// </summary>
		public void SubsystemQuery(OperationHandle handle, Subsystem subsystem, out IVariantTable result)
		{
			VariantTable queryResult = new VariantTable();

			handle.Package = OperationPackageFactory.SubsystemQuery2((int)subsystem, queryResult);
			int status = handle.Invoke();

			// The server wants the older subsystem query. The new-style table is discarded, and
			// the handle is reset before the legacy package is built.
			if (PIStatus.RedirectToLegacyCall(status))
			{
				handle.Reset();
				queryResult.Dispose();

				// The legacy ValueTable is disposed when this block ends. The caller gets only the
				// VariantTable converted from it.
				using (ValueTable tableResult = new ValueTable())
				{
					handle.Package = OperationPackageFactory.SubsystemQuery((int)subsystem, tableResult);
					handle.Invoke();

					result = tableResult.ToVariantTable();
				}
			}
			else
			{
				result = queryResult;
			}
		}

		/// <summary>
		/// Get information about a subsystem.
		/// </summary>
		public unsafe void GetSubsystemInfo(OperationHandle handle, Subsystem subsystem, SubsystemQueryOptions options, VariantTableTable query, out IVariantTableTable result)
		{
			VariantTableTable queryResult = new VariantTableTable();
			handle.Package = OperationPackageFactory.GetSubsystemInfo((int)subsystem, (int*)&options, query, queryResult);
			handle.Invoke();

			result = queryResult;
		}

		/// <summary>
		/// Get diagnostic statistics from a subsystem.
		/// </summary>
		public void GetSubsystemStatistics(OperationHandle handle, Subsystem subsystem, out IVariantTable result)
		{
			VariantTable queryResult = new VariantTable();
			handle.Package = OperationPackageFactory.SubsystemQuery2((int)subsystem, queryResult);
			int status = handle.Invoke();

			// This uses the same fallback as SubsystemQuery: drop the new-style table, reset, then
			// query in the legacy form and convert.
			if (PIStatus.RedirectToLegacyCall(status))
			{
				queryResult.Dispose();
				handle.Reset();

				using (ValueTable tableResult = new ValueTable())
				{
					handle.Package = OperationPackageFactory.SubsystemQuery((int)subsystem, tableResult);
					handle.Invoke();

					result = tableResult.ToVariantTable();
				}
			}
			else
			{
				result = queryResult;
			}
		}

		/// <summary>
		/// Get statistics of a subsystem's threads.
		/// </summary>
		public unsafe void GetSubsystemThreadInfo(OperationHandle handle, Subsystem subsystem, ThreadControlAction action, out IVariantTable results)
		{
			VariantTable tableResult = new VariantTable();

			// The input table is sent empty and disposed right after the call. Only tableResult is
			// returned.
			using (VariantTable varTable = new VariantTable())
			{
				handle.Package = OperationPackageFactory.GetSubsystemThreadInfo((int)subsystem, (int*)&action, varTable, tableResult);
				handle.Invoke();
			}
			results = tableResult;
		}

		/// <summary>
		/// Get statistics of the PI Update Manager.
		/// </summary>
		public void GetUpdateManagerStatistics(OperationHandle handle, VariantTable query, out IVariantTable result)
		{
			VariantTable queryResult = new VariantTable();
			handle.Package = OperationPackageFactory.GetUpdateManagerStatistics(query, queryResult);
			handle.Invoke();

			result = queryResult;
		}

		/// <summary>
		/// Get the current time zone offset on the PI Data Server.
		/// </summary>
		public void GetTimeZone(OperationHandle handle, out ITimeZoneInfo timezone)
		{
			using (VariantTable query = VariantTableQueryFactory.CreateTimeZoneQuery())
			{
				using (VariantTable result = new VariantTable())
				{
					handle.Package = OperationPackageFactory.GetTime(query, result);
					handle.Invoke();

					// On error the time zone is null rather than a parse of an unfilled table.
					timezone = (handle.Error == null) ? PITimeZoneInfo.Parse(result) : null;
				}
			}
		}

		/// <summary>
		/// Get the coarse timestamp from the PI Data Server.
		/// </summary>
		public void GetCoarseTime(OperationHandle handle, out DateTime time)
		{
			using (VariantTable query = VariantTableQueryFactory.CreateCoarseTimeQuery())
			{
				using (VariantTable result = new VariantTable())
				{
					handle.Package = OperationPackageFactory.GetTime(query, result);
					handle.Invoke();
					// On error this returns default(DateTime). Otherwise it returns the first
					// entry of the result table.
					time = (handle.Error == null) ? (DateTime)result[0] : default(DateTime);
				}
			}
		}

		/// <summary>
		/// Get the timestamp from the PI Data Server.
		/// </summary>
		public void GetTime(OperationHandle handle, out DateTime time)
		{
			using (VariantTable query = VariantTableQueryFactory.CreateTimeQuery())
			{
				using (VariantTable result = new VariantTable())
				{
					handle.Package = OperationPackageFactory.GetTime(query, result);
					handle.Invoke();
					time = (handle.Error == null) ? (DateTime)result[0] : default(DateTime);
				}
			}
		}

		/// <summary>
		/// Get a list of file names of the archive files registered with the PI Data Server together with an ordinal indicating the next archive to shift to.
		/// </summary>
		public void GetArchiveFileList(OperationHandle handle, out IReadOnlyList<string> archives, out DateTime nextShiftTime, out string targetArchive)
		{
			using (PIstringArray archiveList = new PIstringArray())
			{
				using (PITimestamp shiftTime = new PITimestamp())
				{
					using (PIString archivePath = new PIString())
					{
						handle.Package = OperationPackageFactory.GetArchiveFileList(archiveList, shiftTime, archivePath);
						handle.Invoke();

						// The strings are copied into a managed array before the native array is
						// disposed. On error all three outputs are null or default.
						if (handle.Error == null)
						{
							String[] result = new string[archiveList.Count];
							for (int i = 0; i < archiveList.Count; i++)
							{
								result[i] = archiveList[i];
							}
							archives = result;
							nextShiftTime = shiftTime.Value;
							targetArchive = archivePath.ToString();
						}
						else
						{
							archives = null;
							nextShiftTime = default(DateTime);
							targetArchive = null;
						}

					}
				}
			}
		}

		/// <summary>
		/// Get a list of file names of the archive files registered with the PI Data Server in the specified archive set acpecified together with an ordinal indicating the next archive to shift to.
		/// </summary>
		public unsafe void GetArchiveFileList(OperationHandle handle, int archiveSet, out IReadOnlyList<string> archives, out DateTime nextShiftTime, out string targetArchive)
		{
			using (PIstringArray archiveList = new PIstringArray())
			{
				using (PITimestamp shiftTime = new PITimestamp())
				{
					using (PIString archivePath = new PIString())
					{
						// This is the same as the overload without a set, except the archive set
						// number is sent by address.
						handle.Package = OperationPackageFactory.GetArchiveFileList(&archiveSet, archiveList, shiftTime, archivePath);
						handle.Invoke();

						if (handle.Error == null)
						{
							string[] result = new string[archiveList.Count];
							for (int i = 0; i < archiveList.Count; i++)
							{
								result[i] = archiveList[i];
							}
							archives = result;
							nextShiftTime = shiftTime.Value;
							targetArchive = archivePath.ToString();
						}
						else
						{
							archives = null;
							nextShiftTime = default(DateTime);
							targetArchive = null;
						}

					}
				}
			}
		}


		/// <summary>
		/// Get information about a registered archive file.
		/// </summary>
		public unsafe void GetArchiveHeader(OperationHandle handle, int fileId, VariantTable query, out IVariantTable result)
		{
			VariantTable header = new VariantTable();
			handle.Package = OperationPackageFactory.GetArchiveHeader(&fileId, query, header);
			handle.Invoke();

			result = header;
		}

		/// <summary>
		/// Unregister an archive file.
		/// </summary>
		public unsafe void UnregisterArchive(OperationHandle handle, string archivePath)
		{
			using (PIString piArchivePath = new PIString(archivePath))
			{
				// The factory requires this flag, but its value is never read back here.
				bool unused = false;
				handle.Package = OperationPackageFactory.UnregisterArchive(piArchivePath, &unused);
				handle.Invoke();
			}
		}

		/// <summary>
		/// Register an archive file with the PI Data Server.
		/// </summary>
		public unsafe void RegisterArchive(OperationHandle handle, string archivePath, PIArchiveCreateOptions flag, DateTime startTime, DateTime endTime)
		{
			// Both times are clamped to valid PI ticks before they are sent.
			using (PITimestamp piStartTime = new PITimestamp(DateTimeExtensions.ToValidPITicks(startTime)))
			{
				using (PITimestamp piEndTime = new PITimestamp(DateTimeExtensions.ToValidPITicks(endTime)))
				{
					using (PIString piArchivePath = new PIString(archivePath))
					{
						handle.Package = OperationPackageFactory.RegisterArchive(piArchivePath, &flag, piStartTime, piEndTime);
						handle.Invoke();
					}
				}
			}
		}

		/// <summary>
		/// Register an archive file with PI Data Server and set general archive attributes.
		/// </summary>
		public void RegisterArchive(OperationHandle handle, string archivePath, VariantTable archiveAttributes)
		{
			using (PIString piArchivePath = new PIString(archivePath))
			{
				handle.Package = OperationPackageFactory.RegisterArchive(piArchivePath, archiveAttributes);
				handle.Invoke();
			}
		}

		/// <summary>
		/// Force archive shift.
		/// </summary>
		public void ForceArchiveShift(OperationHandle handle)
		{
			handle.Package = OperationPackageFactory.ForceArchiveShift();
			handle.Invoke();
		}

		/// <summary>
		/// Initiate an archive backup.
		/// </summary>
		public unsafe void StartArchiveBackup(OperationHandle handle, int numberOfArchives, string archivePath)
		{
			using (PIString piArchivePath = new PIString(archivePath))
			{
				handle.Package = OperationPackageFactory.StartArchiveBackup(&numberOfArchives, piArchivePath);
				handle.Invoke();
			}
		}

		/// <summary>
		/// Complete the backup procdure. Subsystem 8 will shift to the current archive.
		/// </summary>
		public void EndArchiveBackup(OperationHandle handle)
		{
			handle.Package = OperationPackageFactory.EndArchiveBackup();
			handle.Invoke();
		}

		/// <summary>
		/// Flush events from memory buffers of subsystems to the current archives.
		/// </summary>
		public void FlushArchiveSets(OperationHandle handle)
		{
			handle.Package = OperationPackageFactory.FlushArchiveSets();
			handle.Invoke();
		}

		/// <summary>
		/// Get archive reprocessing queue contents.
		/// </summary>
		public void ArchiveReprocessing(OperationHandle handle, VariantTable vIn, out IVariantTable vOut)
		{
			VariantTable vTable = new VariantTable();
			handle.Package = OperationPackageFactory.ArchiveReprocessing(vIn, vTable);
			handle.Invoke();
			vOut = vTable;
		}

		/// <summary>
		/// Get statistics from the network manager.
		/// </summary>
		public void GetNetManagerStatistics(OperationHandle handle, out IVariantTableTable result)
		{
			// A null channel means the local network manager is queried. No package is sent in any
			// branch; the handle is only completed with the status.
			ClientChannel channel = handle.Channel;
			if (channel == null)
			{
				handle.Complete(SessionManager.Instance.GetLocalNetworkManagerStatistics(out result));
			}
			else
			{
				if (channel.Connected)
				{
					handle.Complete(SessionManager.Instance.GetNetworkManagerStatistics(channel, out result));
				}
				else
				{
					result = null;
					// On a disconnected channel the result is null and the call completes with
					// -10723.
					handle.Complete(-10723);
				}
			}
		}

		/// <summary>
		/// Get statistics from the network manager.
		/// </summary>
		public void GetNetManagerStatistics(OperationHandle handle, out IVariantTable result)
		{
			ClientChannel channel = handle.Channel;
			if (channel == null)
			{
				// This branch behaves the same as the table-of-tables overload above, but returns
				// a single table.
				handle.Complete(SessionManager.Instance.GetLocalNetworkManagerStatistics(out result));
			}
			else
			{
				if (channel.Connected)
				{
					handle.Complete(SessionManager.Instance.GetNetworkManagerStatistics(channel, out result));
				}
				else
				{
					result = null;
					handle.Complete(-10723);
				}
			}
		}

		/// <summary>
		/// Manage PI SDK data that are not as part of other PI SDK API calles.
		/// </summary>
		public unsafe void AccessSystemDatabase(OperationHandle handle, PITableAction action, VariantTableTable input, out IVariantTableTable result)
		{
			VariantTableTable accessResult = new VariantTableTable();
			handle.Package = OperationPackageFactory.AccessSystemDatabase((int*)&action, input, accessResult);
			handle.Invoke();
			result = accessResult;
		}

		/// <summary>
		/// Get database security data.
		/// </summary>
		public unsafe void GetDatabaseSecurityTable(OperationHandle handle, out IVariantTableTable result)
		{
			VariantTableTable securityTables = new VariantTableTable();
			// 0 selects a read. SetDatabaseSecurityTable sends 1 for a write, using the same
			// factory method.
			int write = 0;
			handle.Package = OperationPackageFactory.DatabaseSecurityTableAccess(&write, securityTables);
			// The trace context is taken from the package, so it has to be set after the package
			// is assigned and before Invoke.
			handle.TraceContext = handle.Package.Context;
			handle.Invoke();
			result = securityTables;
		}

		/// <summary>
		/// Update database security data.
		/// </summary>
		public unsafe void SetDatabaseSecurityTable(OperationHandle handle, VariantTableTable tableUpdates)
		{
			int write = 1;
			handle.Package = OperationPackageFactory.DatabaseSecurityTableAccess(&write, tableUpdates);
			handle.TraceContext = handle.Package.Context;
			handle.Invoke();
		}

		/// <summary>
		/// Get BUFSS capabilities.
		/// </summary>
		public void BufssCapabilities(OperationHandle handle, out IVariantTable capabilities)
		{
			VariantTable vTable = new VariantTable();
			handle.Package = OperationPackageFactory.BufssCapabilities(vTable);
			handle.Invoke();
			capabilities = vTable;
		}

		/// <summary>
		/// Configure BUFSS.
		/// </summary>
		public unsafe void BufssConfig(OperationHandle handle, int mode, VariantTable vIn, out IVariantTable vOut)
		{
			VariantTable vTable = new VariantTable();
			handle.Package = OperationPackageFactory.BufssConfig(&mode, vIn, vTable);
			handle.Invoke();
			vOut = vTable;
		}

		/// <summary>
		/// Get BUFSS statistics. See PIBUFSS.H for supported statistics.
		/// </summary>
		public void GetBufssStats(OperationHandle handle, VariantTable query, out IVariantTable results)
		{
			VariantTable vTable = new VariantTable();
			handle.Package = OperationPackageFactory.GetBufssStats(query, vTable);
			handle.Invoke();
			results = vTable;
		}

		/// <summary>
		/// Send a BufferHeartBeat.
		/// </summary>
		public unsafe bool TrySendBufferHeartBeat(OperationHandle handle)
		{
			using (Process proc = Process.GetCurrentProcess())
			{
				using (VariantTable vTable = new VariantTable())
				{
					// The current process id identifies the sender of the heartbeat.
					int proccessId = proc.Id;
					handle.Package = OperationPackageFactory.BufferHeartBeat(&proccessId, vTable);
					handle.Invoke();
					// This returns true only when the status type is Information. Any other
					// status, including a warning, counts as failure.
					return (handle.Status.Type == PIStatusType.Information);
				}
			}
		}

		/// <summary>
		/// Register a new buffered source.
		/// </summary>
		public unsafe void RegisterBufferedSource(OperationHandle handle, Guid bufferID, string processName, out uint registrationID)
		{
			using (PIVariant tableID = PIVariant.FromGuid(bufferID))
			{
				using (PIString process = new PIString(processName))
				{
					using (VariantTable table = new VariantTable())
					{
						// The "BV" entry is sent with the registration. Unregister and keep-alive
						// send different tables through the same BufferedSource call.
						table.Add("BV", (object)"5.0.0.0");
						// If the server does not set an id, the caller receives 0.
						uint newRegistrationID = 0u;
						handle.Package = OperationPackageFactory.BufferedSource(tableID, process, &newRegistrationID, table);
						handle.Invoke();
						registrationID = newRegistrationID;
					}
				}
			}

		}

		/// <summary>
		/// Unregister a buffered source.
		/// </summary>
		public unsafe void UnregisterBufferedSource(OperationHandle handle, string processName, uint registrationID)
		{
			// A dummy GUID is sent because the source is identified by registrationID here.
			using (PIVariant dummy = PIVariant.FromDummyGuid())
			{
				using (PIString process = new PIString(processName))
				{
					using (VariantTable table = new VariantTable())
					{
						// An "UNREG" key with a null value marks this BufferedSource call as an
						// unregister.
						table.Add("UNREG", (object)null);
						handle.Package = OperationPackageFactory.BufferedSource(dummy, process, &registrationID, table);
						handle.Invoke();
					}
				}
			}
		}

		/// <summary>
		/// Send a keep alive message.
		/// </summary>
		public unsafe bool BufferedSourceKeepAlive(OperationHandle handle, string processName, uint registrationID)
		{
			using (PIVariant dummy = PIVariant.FromDummyGuid())
			{
				using (PIString process = new PIString(processName))
				{
					using (VariantTable table = new VariantTable())
					{
						// The table is empty, so this BufferedSource call acts as a keep-alive
						// rather than an unregister.
						handle.Package = OperationPackageFactory.BufferedSource(dummy, process, &registrationID, table);
						handle.Invoke();
						return (handle.Status.Type == PIStatusType.Information);
					}
				}
			}
		}

		/// <summary>
		/// Post a number of values to the downstream caches.
		/// </summary>
		public unsafe void PostBufferedEvents(OperationHandle handle, uint registrationID, Events events, out Int32Array statuses, out IVariantTable results)
		{
			Int32Array statusArray = new Int32Array();
			VariantTable resultTable = new VariantTable();
			// This table is an extra output required by the factory. It is disposed here and never
			// returned.
			using (VariantTable parameters = new VariantTable())
			{
				handle.Package = OperationPackageFactory.PostBufferedEvents(&registrationID, events, statusArray, parameters, resultTable);
				handle.Invoke();
				// When the overall status is Information, the per-event statuses are disposed and
				// null is returned. Callers must check for null before reading statuses.
				if (handle.Status.Type == PIStatusType.Information)
				{
					statusArray.Dispose();
					statuses = null;
				}
				else
				{
					statuses = statusArray;
				}
				results = resultTable;
			}
		}


		/// <summary>
		/// Internal only: Manage registry server parameters.
		/// </summary>
		public unsafe void AccessRegistryParameters(OperationHandle handle, PIAccessRegistryParametersMode mode, VariantTableTable queryAndResults)
		{
			handle.Package = OperationPackageFactory.AccessRegistryParameters((int*)&mode, queryAndResults);
			handle.Invoke();
		}

		/// <summary>
		/// Displays User data.
		/// </summary>
		public void ListUser(OperationHandle handle, string user, out string description, out IList<string> groups, out string context)
		{
			using (PIString piUser = new PIString(user))
			{
				using (PIString piDescription = new PIString())
				{
					using (PIstringArray piGroups = new PIstringArray())
					{
						using (PIString piContext = new PIString())
						{
							handle.Package = OperationPackageFactory.ListUser(piUser, piDescription, piGroups, piContext);
							handle.Invoke();
							// On error all three outputs are null.
							if (handle.Error == null)
							{
								groups = piGroups.ToStringArray();
								description = piDescription.ToString();
								context = piContext.ToString();
							}
							else
							{
								groups = null;
								description = null;
								context = null;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Displays a list of Users.
		/// </summary>
		public void SearchUsers(OperationHandle handle, string wildcard, out IReadOnlyList<string> users)
		{
			using (PIString piWildcard = new PIString(wildcard))
			{
				using (PIstringArray piUsers = new PIstringArray())
				{
					handle.Package = OperationPackageFactory.SearchUsers(piWildcard, piUsers);
					handle.Invoke();
					if (handle.Error == null)
					{
						users = piUsers.ToStringArray();
					}
					else
					{
						users = null;
					}
				}
			}
		}

		/// <summary>
		/// Adds a user.
		/// </summary>
		public void AddUser(OperationHandle handle, string user, string description, SecureString password, IList<string> groups, string context)
		{
			using (PIString piUser = new PIString(user))
			{
				using (PIString piDescription = new PIString(description))
				{
					// The password is built together with the user string rather than from the
					// password alone.
					using (PIString piPassword = new PIString(piUser, password))
					{
						using (PIstringArray piGroups = new PIstringArray())
						{
							using (PIString piContext = new PIString(context))
							{
								// groups must not be null here. EditUser checks for null, but this
								// method does not.
								foreach (string group in groups)
								{
									piGroups.Add(group);
								}
								handle.Package = OperationPackageFactory.AddUser(piUser, piDescription, piPassword, piGroups, piContext);
								handle.Invoke();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Edits user data.
		/// </summary>
		public void EditUser(OperationHandle handle, string user, string description, IList<string> groups, string context)
		{
			using (PIString piUser = new PIString(user))
			{
				using (PIString piDescription = new PIString(description))
				{
					using (PIstringArray piGroups = new PIstringArray())
					{
						using (PIString piContext = new PIString(context))
						{
							// A null groups list sends an empty group array.
							if (groups != null)
							{
								foreach (string group in groups)
								{
									piGroups.Add(group);
								}
							}
							handle.Package = OperationPackageFactory.EditUser(piUser, piDescription, piGroups, piContext);
							handle.Invoke();
						}
					}
				}
			}
		}

		/// <summary>
		/// Renames a user.
		/// </summary>
		public void RenameUser(OperationHandle handle, string existingUser, string newUser)
		{
			using (PIString piExistingUser = new PIString(existingUser))
			{
				using (PIString piNewUser = new PIString(newUser))
				{
					handle.Package = OperationPackageFactory.RenameUser(piExistingUser, piNewUser);
					handle.Invoke();
				}
			}
		}

		/// <summary>
		/// Changes a user password.
		/// </summary>
		public void ChangeUserPassword(OperationHandle handle, string user, SecureString existingPassword, SecureString newPassword)
		{
			using (PIString piUser = new PIString(user))
			{
				using (PIString piExistingPassword = new PIString(piUser, existingPassword))
				{
					using (PIString piNewPassword = new PIString(piUser, newPassword))
					{
						handle.Package = OperationPackageFactory.ChangeUserPassword(piUser, piExistingPassword, piNewPassword);
						handle.Invoke();
					}
				}
			}
		}

		/// <summary>
		/// Deletes a user.
		/// </summary>
		public void DeleteUser(OperationHandle handle, string user)
		{
			using (PIString piUser = new PIString(user))
			{
				handle.Package = OperationPackageFactory.DeleteUser(piUser);
				handle.Invoke();
			}
		}

		/// <summary>
		/// Displays group data.
		/// </summary>
		public void ListGroup(OperationHandle handle, string group, out string description, out IReadOnlyList<string> users)
		{
			using (PIString piGroup = new PIString(group))
			{
				using (PIString piDescription = new PIString())
				{
					using (PIstringArray piUsers = new PIstringArray())
					{
						handle.Package = OperationPackageFactory.ListGroup(piGroup, piDescription, piUsers);
						handle.Invoke();
						if (handle.Error == null)
						{
							users = piUsers.ToStringArray();
							description = piDescription.ToString();
						}
						else
						{
							users = null;
							description = null;
						}
					}
				}
			}
		}

		/// <summary>
		/// Displays a list of Groups.
		/// </summary>
		public void SearchGroups(OperationHandle handle, string wildcard, out IReadOnlyList<string> groups)
		{
			using (PIString piWildcard = new PIString(wildcard))
			{
				using (PIstringArray piGroups = new PIstringArray())
				{
					handle.Package = OperationPackageFactory.SearchGroups(piWildcard, piGroups);
					handle.Invoke();
					if (handle.Error == null)
					{
						groups = piGroups.ToStringArray();
					}
					else
					{
						groups = null;
					}
				}
			}
		}

		/// <summary>
		/// Adds a group.
		/// </summary>
		public void AddGroup(OperationHandle handle, string group, string description)
		{
			using (PIString piGroup = new PIString(group))
			{
				using (PIString piDescription = new PIString(description))
				{
					handle.Package = OperationPackageFactory.AddGroup(piGroup, piDescription);
					handle.Invoke();
				}
			}
		}

		/// <summary>
		/// Edits a group.
		/// </summary>
		public void EditGroup(OperationHandle handle, string group, string description)
		{
			using (PIString piGroup = new PIString(group))
			{
				using (PIString piDescription = new PIString(description))
				{
					handle.Package = OperationPackageFactory.EditGroup(piGroup, piDescription);
					handle.Invoke();
				}
			}
		}

		/// <summary>
		/// Renames a group.
		/// </summary>
		public void RenameGroup(OperationHandle handle, string existingGroup, string newGroup)
		{
			using (PIString piExistingName = new PIString(existingGroup))
			{
				using (PIString piNewName = new PIString(newGroup))
				{
					handle.Package = OperationPackageFactory.RenameGroup(piExistingName, piNewName);
					handle.Invoke();
				}
			}
		}

		/// <summary>
		/// Deletes a group.
		/// </summary>
		public void DeleteGroup(OperationHandle handle, string group)
		{
			using (PIString piGroup = new PIString(group))
			{
				handle.Package = OperationPackageFactory.DeleteGroup(piGroup);
				handle.Invoke();
			}
		}

		/// <summary>
		/// Manage PI Point sources.
		/// </summary>
		public unsafe void PointSourceTableSend(OperationHandle handle, PITableAction action, VariantTableTable query)
		{
			handle.Package = OperationPackageFactory.PointSourceTable(&action, query);
			handle.Invoke();
		}

		/// <summary>
		/// Manage PI Point sources.
		/// </summary>
		public unsafe void PointSourceTableGet(OperationHandle handle, PITableAction action, out IVariantTableTable results)
		{
			VariantTableTable variantTableTable = new VariantTableTable();
			handle.Package = OperationPackageFactory.PointSourceTable(&action, variantTableTable);
			handle.Invoke();
			results = variantTableTable;
		}

		/// <summary>
		/// Send backup commands to the different subsystem.
		/// </summary>
		public void BackupCommand(OperationHandle handle, VariantTable parameters, out IVariantTable results)
		{
			VariantTable variantTable = new VariantTable();
			handle.Package = OperationPackageFactory.BackupCommand(parameters, variantTable);
			handle.Invoke();
			results = variantTable;
		}

		/// <summary>
		/// Send PI Points cache control commands to the PI Snapshot Subsystem.
		/// </summary>
		public unsafe void PointsCacheControl(OperationHandle handle, Int32Array streams, uint flag, out IReadOnlyList<object> results)
		{
			using (VariantArray vArray = new VariantArray())
			{
				handle.Package = OperationPackageFactory.PointsCacheControl(streams, &flag, vArray);
				handle.Invoke();

				if (handle.Error == null)
				{
					// The values are copied into a managed list before the native array is
					// disposed. On error the result is null.
					results = vArray.AsEnumerable().ToList();
				}
				else
				{
					results = null;
				}
			}
		}

		/// <summary>
		/// Get archive events from a specified point.
		/// </summary>
		public void GetPointEvents(OperationHandle handle, int streamID, int count, int callMode, DateTime startTime, DateTime endTime, out ArchiveEventQuery results)
		{
			// The query object is created and returned before the call, and Invoke fills it. The
			// caller gets it in every case.
			results = new ArchiveEventQuery(streamID, count, callMode, startTime, endTime, null);
			handle.Package = OperationPackageFactory.GetPointEvents(results);
			handle.Invoke();
		}

		/// <summary>
		/// Get archive events from a specified point.
		/// </summary>
		public void GetPointEvents(OperationHandle handle, int streamID, int callMode, IReadOnlyList<DateTime> times, out ArchiveEventQuery results)
		{
			results = new ArchiveEventQuery(streamID, callMode, times, null);
			handle.Package = OperationPackageFactory.GetPointEvents(results);
			handle.Invoke();
		}

		/// <summary>
		/// Get events which match a filter expression.
		/// </summary>
		public void GetFilteredEvents(OperationHandle handle, int streamID, int count, int callMode, DateTime startTime, DateTime endTime, string filterExpression, out ArchiveEventQuery results)
		{
			results = new ArchiveEventQuery(streamID, count, callMode, startTime, endTime, filterExpression);
			handle.Package = OperationPackageFactory.GetFilteredEvents(results);
			handle.Invoke();
		}

		/// <summary>
		/// Get events which match a filter expression.
		/// </summary>
		public void GetFilteredEvents(OperationHandle handle, int streamID, int callMode, IReadOnlyList<DateTime> times, string filterExpression, out ArchiveEventQuery results)
		{
			results = new ArchiveEventQuery(streamID, callMode, times, filterExpression);
			handle.Package = OperationPackageFactory.GetFilteredEvents(results);
			handle.Invoke();
		}

		/// <summary>
		/// Retrieve a limited compact version of archive data from which a trend can be plotted.
		/// </summary>
		public void GetPlotValues(OperationHandle handle, int streamID, int intervalCount, int count, DateTime startTime, DateTime endTime, out ArchiveEventQuery results)
		{
			results = new ArchiveEventQuery(streamID, intervalCount, count, startTime, endTime, null);
			handle.Package = OperationPackageFactory.GetPlotValues(results);
			handle.Invoke();
		}

		/// <summary>
		/// Get snapshot data for multiple points.
		/// </summary>
		public void GetSnapshotEvents(OperationHandle handle, Int32Array streams, out MultipleStreamSingleEventQuery results)
		{
			results = new MultipleStreamSingleEventQuery(streams);
			handle.Package = OperationPackageFactory.GetSnapshotEvents(results);
			handle.Invoke();
		}

		/// <summary>
		/// Get end of stream markers from multiple points.
		/// </summary>
		public void GetEndOfStreamEvents(OperationHandle handle, Int32Array streams, out MultipleStreamSingleEventQuery results)
		{
			results = new MultipleStreamSingleEventQuery(streams);
			handle.Package = OperationPackageFactory.GetEndOfStreamEvents(results);
			handle.Invoke();
		}

		/// <summary>
		/// Get archive data for multiple points at a specified time.
		/// </summary>
		public void GetPointsEvent(OperationHandle handle, Int32Array streams, DateTime timestamp, int archiveMode, out MultipleStreamSingleEventQuery results)
		{
			results = new MultipleStreamSingleEventQuery(streams, timestamp, archiveMode);
			handle.Package = OperationPackageFactory.GetPointsEvent(results);
			handle.Invoke();
		}

		/// <summary>
		/// Get the archive events for a time-range-based expression contained in a tag.
		/// </summary>
		public void GetExpressionCalculation(OperationHandle handle, string expression, int count, int callMode, DateTime startTime, DateTime endTime, out ArchiveEventQuery results)
		{
			// Stream id -1 is used because the events come from an expression, not from a point.
			results = new ArchiveEventQuery(-1, count, callMode, startTime, endTime, expression);
			handle.Package = OperationPackageFactory.GetExpressionCalculation(results);
			handle.Invoke();
		}

		/// <summary>
		/// Get the archive events for a time-range-based expression contained in a tag.
		/// </summary>
		public void GetExpressionCalculation(OperationHandle handle, string expression, int callMode, IReadOnlyList<DateTime> times, out ArchiveEventQuery results)
		{
			results = new ArchiveEventQuery(-1, callMode, times, expression);
			handle.Package = OperationPackageFactory.GetExpressionCalculation(results);
			handle.Invoke();
		}

		/// <summary>
		/// Retrieve a summary value evaluation from the PI archives over an array of time-ranges.
		/// </summary>
		public void GetArchiveSummaries(OperationHandle handle, int streamID, IReadOnlyList<DateTime> timestamps, IReadOnlyList<int> intervals, bool reverse, SummariesType type, CalculationBasis basis, out Summaries results)
		{
			results = new Summaries(streamID, timestamps, intervals, reverse, type, basis);
			handle.Package = OperationPackageFactory.GetArchiveSummaries(results);
			handle.Invoke();
		}

		/// <summary>
		/// Retrieve a summary value evaluation from the PI archives over an array of time-ranges.
		/// </summary>
		public void GetExpressionSummaries(OperationHandle handle, IReadOnlyList<DateTime> timestamps, IReadOnlyList<int> intervals, bool reverse, SummariesType type, CalculationBasis basis, string expression, out Summaries results)
		{
			// Without sample lists the sample type is RecordedValues. The overloads that take
			// samples use Interval instead.
			results = new Summaries(timestamps, intervals, reverse, type, basis, expression, SampleType.RecordedValues, null, null);
			handle.Package = OperationPackageFactory.GetExpressionSummaries(results);
			handle.Invoke();
		}

		/// <summary>
		/// Retrieve a summary value evaluation from the PI archives over an array of time-ranges.
		/// </summary>
		public void GetExpressionSummaries(
			OperationHandle handle,
			IReadOnlyList<DateTime> timestamps, IReadOnlyList<int> intervals,
			bool reverse,
			SummariesType type, CalculationBasis basis,
			string expression, IReadOnlyList<DateTime> samples, IReadOnlyList<int> sampleIntervals,
			out Summaries results
		)
		{
			results = new Summaries(timestamps, intervals, reverse, type, basis, expression, SampleType.Interval, samples, sampleIntervals);
			handle.Package = OperationPackageFactory.GetExpressionSummaries(results);
			handle.Invoke();
		}

		/// <summary>
		/// Retrieve a summary value evaluation from the PI archives over an array of time-ranges.
		/// </summary>
		public void GetFilteredSummaries(OperationHandle handle, int streamID, IReadOnlyList<DateTime> timestamps, IReadOnlyList<int> intervals, bool reverse, SummariesType type, CalculationBasis basis, string expression, out Summaries results)
		{
			results = new Summaries(streamID, timestamps, intervals, reverse, type, basis, expression, SampleType.RecordedValues, null, null);
			handle.Package = OperationPackageFactory.GetFilteredSummaries(results);
			handle.Invoke();
		}

		/// <summary>
		/// Retrieve a summary value evaluation from the PI archives over an array of time-ranges.
		/// </summary>
		public void GetFilteredSummaries(
			OperationHandle handle,
			int streamID, IReadOnlyList<DateTime> timestamps, IReadOnlyList<int> intervals,
			bool reverse,
			SummariesType type, CalculationBasis basis,
			string expression, IReadOnlyList<DateTime> samples, IReadOnlyList<int> sampleIntervals,
			out Summaries results
		)
		{
			results = new Summaries(streamID, timestamps, intervals, reverse, type, basis, expression, SampleType.Interval, samples, sampleIntervals);
			handle.Package = OperationPackageFactory.GetFilteredSummaries(results);
			handle.Invoke();
		}

		/// <summary>
		///  Retrieve a summary value evaluation from the PI archives over an array of time-ranges.
		/// </summary>
		public void GetFilteredSummaries(
			OperationHandle handle,
			int streamID, IReadOnlyList<DateTime> timestamps, IReadOnlyList<int> intervals,
			bool reverse,
			SummariesType type, CalculationBasis basis,
			string expression, TimeSpan minSampleInterval,
			out Summaries results
		)
		{
			results = new Summaries(streamID, timestamps, intervals, reverse, type, basis, expression, minSampleInterval);
			handle.Package = OperationPackageFactory.GetFilteredSummaries(results);
			handle.Invoke();
		}

         /// <summary>
         /// Retrieve a snapshot event for one point.
         /// </summary>
        public void GetSnapshotEvent(OperationHandle handle, int pointID, out LegacyEventQuery result)
        {
           result = new LegacyEventQuery(pointID);
           handle.Package = OperationPackageFactory.GetSnapshotEvent(result);
           handle.Invoke();
        }

		/// <summary>
		/// Retrieve an event for one point at a specified time.
		/// </summary>
		public void GetPointEvent(OperationHandle handle, int pointID, DateTime timestamp, ArchiveMode mode, out LegacyEventQuery result)
		{
			result = new LegacyEventQuery(pointID, timestamp, (int) mode);
			handle.Package = OperationPackageFactory.GetPointEvent(result);
			handle.Invoke();
		}

		/// <summary>
		/// Retrieve the text annotations for events.
		/// </summary>
		/// <remarks>This is a helper internal method that simplifies the PI Annotation queries for the caller.</remarks>
		public void GetAnnotations(OperationHandle handle, IReadOnlyList<Event> events)
		{
			using (Annotations annotations = new Annotations())
			{
				// Annotations are queued in the order of events. The index i below relies on that
				// order to map each reply back to its event.
				foreach (Event e in events)
				{
					annotations.Add(e.TimeStamp, e.Value, e.State, e.AnnotationHandle);
				}
				handle.Package = OperationPackageFactory.GetAnnotations(annotations);
				handle.Invoke();

				if (handle.Error == null)
				{
					for (int i = 0; i < events.Count; i++)
					{
						// Each returned variant is disposed after conversion. On error the events
						// are left unchanged.
						using (PIVariant annotation = annotations[i])
						{
							events[i].Annotation = annotation.AsAnnotationFromServer();
						}
					}
				}
			}
		}

		/// <summary>
		/// Retrieve the snapshot stream timestamp and a collection of statistic types and their values.
		/// </summary>
		public unsafe void GetSnapshotStatistics(OperationHandle handle, bool withTitles, out DateTime timeStamp, out IReadOnlyList<string> titles, out IReadOnlyList<uint> counters)
		{
			using (PITimestamp piTimeStamp = new PITimestamp())
			{
				using (PIstringArray piTitles = new PIstringArray())
				{
					using (UInt32Array piCounters = new UInt32Array())
					{
						// The withTitles flag is sent as a signed byte, 0 or 1.
						sbyte sbWithTitles = Convert.ToSByte(withTitles);
						handle.Package = OperationPackageFactory.GetSnapshotStatistics(piTimeStamp, piTitles, piCounters, &sbWithTitles);
						handle.Invoke();
						if (handle.Error == null)
						{
							titles = piTitles.ToStringArray();
							counters = piCounters.ToReadOnlyList();
							timeStamp = piTimeStamp.Value;
						}
						else
						{
							titles = null;
							counters = null;
							timeStamp = default(DateTime);
						}
					}
				}
			}
		}

		/// <summary>
		/// Retrieve the snapshot stream timestamp and a collection of statistic types and their values for the specified archive set.
		/// </summary>
		public unsafe void GetArchiveSetSnapshotStatistics(OperationHandle handle, ICollection<ushort> archiveSets, bool withTitles, out DateTime timeStamp, out IReadOnlyList<string> titles, out IReadOnlyList<uint> counters)
		{
			using (PITimestamp piTimeStamp = new PITimestamp())
			{
				using (PIstringArray piTitles = new PIstringArray())
				{
					using (UInt32Array piCounters = new UInt32Array())
					{
						using (UInt16Array piArchiveSets = new UInt16Array())
						{
							// A null collection sends an empty archive-set array.
							if (archiveSets != null)
							{
								piArchiveSets.AddRange(archiveSets);
							}

							sbyte sbWithTitles = Convert.ToSByte(withTitles);
							handle.Package = OperationPackageFactory.GetArchiveSetSnapshotStatistics(piArchiveSets, piTimeStamp, piTitles, piCounters, &sbWithTitles);
							handle.Invoke();
							if (handle.Error == null)
							{
								titles = piTitles.ToStringArray();
								counters = piCounters.ToReadOnlyList();
								timeStamp = piTimeStamp.Value;
							}
							else
							{
								titles = null;
								counters = null;
								timeStamp = default(DateTime);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Retrieve the PI Archive stream timestamp and a collection of statistic types and their values.
		/// </summary>
		public unsafe void GetArchiveStatistics(OperationHandle handle, bool withTitles, out DateTime timeStamp, out IReadOnlyList<string> titles, out IReadOnlyList<uint> counters)
		{
			using (PITimestamp piTimeStamp = new PITimestamp())
			{
				using (PIstringArray piTitles = new PIstringArray())
				{
					using (UInt32Array piCounters = new UInt32Array())
					{
						sbyte sbWithTitles = Convert.ToSByte(withTitles);
						handle.Package = OperationPackageFactory.GetArchiveStatistics(piTimeStamp, piTitles, piCounters, &sbWithTitles);
						handle.Invoke();
						if (handle.Error == null)
						{
							titles = piTitles.ToStringArray();
							counters = piCounters.ToReadOnlyList();
							timeStamp = piTimeStamp.Value;
						}
						else
						{
							titles = null;
							counters = null;
							timeStamp = default(DateTime);
						}
					}
				}
			}
		}

		/// <summary>
		/// Get update information for one or more consumers.
		/// </summary>
		public void UpdateSignup(OperationHandle handle, UpdateProducerInfo producer, UpdateRegistration registration, Int32Array qualifier, Int32Array databaseFlags, VariantTable options, out Int32Array errors, out BlobArray data)
		{
			errors = new Int32Array();
			data = new BlobArray();
			OperationPackage package = OperationPackageFactory.UpdateSignup(producer, registration, qualifier, databaseFlags, options, errors, data);
			handle.Package = package;
			// The trace context links this package to the registration for tracing. Every update
			// call below sets it before Invoke.
			handle.TraceContext = new UpdateTraceContext(package.Context, registration);
			handle.Invoke();
		}

		/// <summary>
		/// Get update information for one or more consumers.
		/// </summary>
		public unsafe void UpdateSignup(OperationHandle handle, UpdateProducerInfo producer, UpdateRegistration registration, Int32Array qualifier, Int32Array databaseFlags, ushort flag, out Int32Array errors)
		{
			errors = new Int32Array();
			OperationPackage package = OperationPackageFactory.UpdateSignup(producer, registration, qualifier, databaseFlags, errors, &flag);
			handle.Package = package;
			handle.TraceContext = new UpdateTraceContext(package.Context, registration);
			handle.Invoke();
		}

		/// <summary>
		/// Get update information for one or more consumers.
		/// </summary>
		public unsafe void UpdateSignup(OperationHandle handle, UpdateProducerInfo producer, UpdateRegistration registration, Int32Array qualifier, Int32Array databaseFlags, ushort flag)
		{
			OperationPackage package = OperationPackageFactory.UpdateSignup(producer, registration, qualifier, databaseFlags, &flag);
			handle.Package = package;
			handle.TraceContext = new UpdateTraceContext(package.Context, registration);
			handle.Invoke();
		}

		/// <summary>
		/// Get update information for one or more consumers.
		/// </summary>
		public unsafe void UpdateSignup(OperationHandle handle, UpdateProducerInfo producer, UpdateRegistration registration, int qualifier, int databaseFlag, ushort flag)
		{
			OperationPackage package = OperationPackageFactory.UpdateSignup(producer, registration, &qualifier, &databaseFlag, &flag);
			handle.Package = package;
			handle.TraceContext = new UpdateTraceContext(package.Context, registration);
			handle.Invoke();
		}

		/// <summary>
		/// Get a collection of update qualifier and database flag pairs for a consumer.
		/// </summary>
		public void GetConsumerSignups(OperationHandle handle, UpdateProducerInfo producer, UpdateRegistration registration, out Int32Array qualifiers, out Int32Array databaseFlags)
		{
			qualifiers = new Int32Array();
			databaseFlags = new Int32Array();
			OperationPackage package = OperationPackageFactory.GetConsumerSignups(producer, registration, qualifiers, databaseFlags);
			handle.Package = package;
			handle.TraceContext = new UpdateTraceContext(package.Context, registration);
			handle.Invoke();
		}

		/// <summary>
		/// Get information on the updates cached by the consumer.
		/// </summary>
		public void GetUpdates(OperationHandle handle, UpdateProducerInfo producer, UpdateRegistration registration, bool clear, int maxCount, out UpdateCollection updates)
		{
			OperationPackage package = OperationPackageFactory.GetUpdates(producer, registration, clear, maxCount, out updates);
			handle.Package = package;
			handle.TraceContext = new UpdateTraceContext(package.Context, registration);
			handle.Invoke();
		}

		/// <summary>
		/// Get information on the updates cached by the consumer.
		/// </summary>
		public void GetUpdates(OperationHandle handle, UpdateProducerInfo producer, UpdateRegistration registration, bool clear, int maxCount, int maxRemove, out UpdateCollection updates)
		{
			OperationPackage package = OperationPackageFactory.GetUpdates(producer, registration, clear, maxCount, maxRemove, out updates);
			handle.Package = package;
			handle.TraceContext = new UpdateTraceContext(package.Context, registration);
			handle.Invoke();
		}

		/// <summary>
		/// Get information on the updates cached by the consumer.
		/// </summary>
		public void GetData(OperationHandle handle, UpdateProducerInfo producer, UpdateRegistration registration, bool clear, int qualifier, int databaseFlag, int pending, out UpdateCollection updates)
		{
			OperationPackage package = OperationPackageFactory.GetData(producer, registration, clear, pending, qualifier, databaseFlag, out updates);
			handle.Package = package;
			handle.TraceContext = new UpdateTraceContext(package.Context, registration);
			handle.Invoke();
		}

		/// <summary>
		/// Cancel updates for one or more consumers.
		/// </summary>
		public void CancelUpdates(OperationHandle handle, UpdateProducerInfo producer, UpdateRegistration registration, Int32Array qualifier, Int32Array databaseFlags)
		{
			OperationPackage package = OperationPackageFactory.CancelUpdates(producer, registration, qualifier, databaseFlags);
			handle.Package = package;
			handle.TraceContext = new UpdateTraceContext(package.Context, registration);
			handle.Invoke();
		}

		/// <summary>
		/// Cancel updates for one or more consumers.
		/// </summary>
		public unsafe void CancelUpdate(OperationHandle handle, UpdateProducerInfo producer, UpdateRegistration registration, int qualifier, int databaseFlags)
		{
			OperationPackage package = OperationPackageFactory.CancelUpdate(producer, registration, &qualifier, &databaseFlags);
			handle.Package = package;
			handle.TraceContext = new UpdateTraceContext(package.Context, registration);
			handle.Invoke();
		}

		/// <summary>
		/// Register the client as an update consumer
		/// </summary>
		public unsafe void RegisterConsumer(OperationHandle handle, UpdateRegistration registration, TimeSpan timeout)
		{
			// Convert.ToUInt16 rounds to the nearest even number and throws OverflowException
			// above 65535 seconds, which is about 18.2 hours. For example, 90.5 s becomes 90 and
			// 91.5 s becomes 92.
			ushort timeoutSeconds = Convert.ToUInt16(timeout.TotalSeconds);
			OperationPackage package = OperationPackageFactory.RegisterConsumer(registration, &timeoutSeconds);
			handle.Package = package;
			handle.TraceContext = new UpdateTraceContext(package.Context, registration);
			handle.Invoke();
		}

		/// <summary>
		/// Register the client as an update consumer
		/// </summary>
		public unsafe void RegisterConsumer(OperationHandle handle, UpdateRegistration registration, TimeSpan timeout, ushort flag)
		{
			// Registrations with a GUID send the timeout as a uint, allowing larger values. Other
			// registrations are limited to ushort.
			if (registration.RegisteredWithGUID)
			{
				uint timeoutSeconds = Convert.ToUInt32(timeout.TotalSeconds);
				handle.Package = OperationPackageFactory.RegisterConsumer(registration, &timeoutSeconds, &flag);
			}
			else
			{
				ushort timeoutSeconds = Convert.ToUInt16(timeout.TotalSeconds);
				handle.Package = OperationPackageFactory.RegisterConsumer(registration, &timeoutSeconds, &flag);
			}
			// The context is read from handle.Package because the package was assigned in either
			// branch above.
			handle.TraceContext = new UpdateTraceContext(handle.Package.Context, registration);
			handle.Invoke();
		}

		/// <summary>
		/// Unregister as an update consumer
		/// </summary>
		public unsafe void UnregisterConsumer(OperationHandle handle, string producerName, UpdateRegistration registration, ushort type)
		{
			// Registrations with a GUID must be unregistered with the Uid form of the request.
			OperationPackage package = registration.RegisteredWithGUID ? OperationPackageFactory.UnregisterConsumerUid(registration, &type) : OperationPackageFactory.UnregisterConsumer(registration, &type);
			handle.Package = package;
			handle.TraceContext = new UpdateTraceContext(package.Context, producerName, registration);
			handle.Invoke();
		}

		/// <summary>
		/// Unregister as an update consumer
		/// </summary>
		public unsafe void UnregisterConsumer(OperationHandle handle, string producerName, UpdateRegistration registration, ushort type, ushort flag)
		{
			OperationPackage package = OperationPackageFactory.UnregisterConsumer(registration, &type, &flag);
			handle.Package = package;
			handle.TraceContext = new UpdateTraceContext(package.Context, producerName, registration);
			handle.Invoke();
		}
		
		/// <summary>
		/// Get a bulk archive query.
		/// </summary>
		public void GetArcBulkQuery(OperationHandle handle, Int32Array ptIDs, TimestampArray startTimes, TimestampArray endTimes, VariantTable functionArgs, VariantTable chunkArgs, out BulkArchiveQueryResults results)
		{
			// Each results object is new and filled by the call. Later chunks are fetched with
			// GetArcBulkQueryChunk.
			results = new BulkArchiveQueryResults();
			handle.Package = OperationPackageFactory.GetArcBulkQuery(ptIDs, startTimes, endTimes, functionArgs, chunkArgs, results);
			handle.Invoke();
		}

		/// <summary>
		/// Get a chunk from a previously created bulk query.
		/// </summary>
		public void GetArcBulkQueryChunk(OperationHandle handle, VariantTable chunkArgs, out BulkArchiveQueryResults results)
		{
			results = new BulkArchiveQueryResults();
			handle.Package = OperationPackageFactory.GetArcBulkQueryChunk(chunkArgs, results);
			handle.Invoke();
		}

		/// <summary>
		/// Query service for system configuration metrics used by the WAF Health Check Utility.
		/// </summary>
		public void HealthIncidentDBRequest(OperationHandle handle, VariantTable query, out IVariantTable result)
		{
			VariantTable resultTable = new VariantTable();

			handle.Package = OperationPackageFactory.HealthIncidentQuery(query, resultTable);
			handle.Invoke();

			result = resultTable;
		}
	}
}
