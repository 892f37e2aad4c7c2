using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Collective;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using System.Linq;

using OSIsoft.AF.Service;
using OSIsoft.PI.Net;

using System.Threading.Tasks;

namespace OSIsoft.AF.Support
{
	/// <summary>
	/// Contains methods to call directly into a WCF AFService instance.
	/// </summary>
	internal partial class AFSerialProxy : AFProxy
	{
		internal OSIsoft.AF.Service.dcObjectChange[] FindChangesRID(
			AFObject parent,
			AFIdentity findType, // 0 = All
			bool searchSandBox,
			int maxCount,
			long sinceID,
			System.DateTime sinceDate,
			long sinceSandboxID,
			out long lastUpdateID,
			out System.DateTime lastUpdateTime,
			out long lastSandboxUpdateID,
			out bool needsDBRefresh,
			ref long[] uncommittedChanges,
			ref IList<object> dbCookies,
            // Only used for full search (i.e., fullSearch==true)
			IEnumerable<AFDatabase> databasesForRefresh = null, 
			bool fullSearch = false,
			bool cookieOnly = false,
			bool systemRefresh = false)
		{
			// Common params
			OSIsoft.AF.Service.dcObjectIdentity parentIdentity = new dcObjectIdentity(parent);
			OSIsoft.AF.Service.dcTopObjects dcFindType = (
				findType == AFIdentity.Unknown)
			? OSIsoft.AF.Service.dcTopObjects.All
			: AFSerialize.AFIdentityToDCTopObjects(findType);

			if (AFETWTrace.IsServerEnabled)
			{
				if (base.ServerCompatibilityNumber >= 210000060)
				{
					AFETWTrace.Write(Properties.NonTranslatable.ETW_FINDCHANGESRID,
						"FindChangesRID5",
						dcFindType,
						searchSandBox,
						maxCount,
						sinceID,
						sinceDate,
						sinceSandboxID,
						fullSearch,
						cookieOnly,
						AFETWTrace.Format(parentIdentity));
				}
				else if (base.ServerCompatibilityNumber >= 210000050)
				{
					AFETWTrace.Write(Properties.NonTranslatable.ETW_FINDCHANGESRID,
						"FindChangesRID4",
						dcFindType,
						searchSandBox,
						maxCount,
						sinceID,
						sinceDate,
						sinceSandboxID,
						fullSearch,
						cookieOnly,
						AFETWTrace.Format(parentIdentity));
				}
				else
				{
					AFETWTrace.Write(Properties.NonTranslatable.ETW_FINDCHANGESRID,
						"FindChangesRID3",
						dcFindType,
						searchSandBox,
						maxCount,
						sinceID,
						sinceDate,
						sinceSandboxID,
						fullSearch,
						cookieOnly,
						AFETWTrace.Format(parentIdentity));
				}
			}

			needsDBRefresh = false;
			// Call into proxy and receive return value
			OSIsoft.AF.Service.dcObjectChange[] retVal = null;

			// These defaults are returned when the server call does not set them, e.g. in a
			// resumed full search that skips the parent call.
			long retLastUpdateID = 0;
			DateTime retLastUpdateTime = DateTime.MinValue;
			long retLastSandboxUpdateID = -1;

			// The caller's list is sent as is and replaced by the server's reply. Calls older than
			// version 4 leave it unchanged.
			long[] uncommittedList = uncommittedChanges;

			// Newer servers search all databases in one call. Older servers fall back to a
			// client-side search, one call per database, below.
			if (base.ServerCompatibilityNumber >= 2900000)
			{
				// Skip to latest FindChangesRID call
				this.Call("FindChangesRID",
					(bool firstAttempt) =>
					{
						dcServerError err;
						// The call version is picked from the server compatibility number. Only
						// version 5 sends the uncommitted change IDs up; versions 4 and 5 return
						// them.
						if (base.ServerCompatibilityNumber >= 210000060)
						{
							retVal = ServerProxy.FindChangesRID5(
								out retLastUpdateID, out retLastSandboxUpdateID, out retLastUpdateTime, out err, out uncommittedList,
								210000090, // ClientVersion
								parentIdentity,
								maxCount,
								(byte)dcFindType,
								sinceID,	// CutoffID_Element/CutoffID_Attribute
								sinceSandboxID, // CutoffSandboxID
								sinceDate,	// CutoffDate
								uncommittedList,
								searchSandBox, fullSearch, cookieOnly);
						}
						else if( base.ServerCompatibilityNumber >= 210000050)
						{
							retVal = ServerProxy.FindChangesRID4(
								out retLastUpdateID, out retLastSandboxUpdateID, out retLastUpdateTime, out err,
								out uncommittedList,
								210000090, // ClientVersion
								parentIdentity,
								maxCount,
								(byte)dcFindType,
								sinceID, // CutoffID_Element/CutoffID_Attribute
								sinceSandboxID, // CutoffSandboxID
								sinceDate, // CutoffDate
								searchSandBox, fullSearch, cookieOnly);
						}
						else
						{
							retVal = ServerProxy.FindChangesRID3(
								out retLastUpdateID, out retLastSandboxUpdateID, out retLastUpdateTime, out err,
								210000090, // ClientVersion
								parentIdentity,
								maxCount,
								(byte)dcFindType,
								sinceID, // CutoffID_Element/CutoffID_Attribute
								sinceSandboxID, // CutoffSandboxID
								sinceDate, // CutoffDate
								searchSandBox, fullSearch, cookieOnly);

						}
						this.PISystem.CheckServerError(err, firstAttempt);
					});

				// After a full system refresh, every database gets the same position returned by
				// the single server call.
				if (fullSearch & systemRefresh)
				{
					// databasesForRefresh has no null check; a full search with systemRefresh must
					// pass a non-null sequence.
					foreach (AFDatabase db in databasesForRefresh)
					{
						db.UpdateDatabaseCookie(retLastUpdateID, retLastUpdateTime, retLastSandboxUpdateID);
					}
				}
			}
			else
			{
				// A full or cookie-only search on an older server builds a per-database cookie
				// list. Any other search is one plain call on the parent.
				if (fullSearch | cookieOnly)
				{
					// Performs full search of elements, elementtemplates, categories, tables, analyses, table categories, analysis categories and pievents
					// databasesForRefresh specifies which databases to perform the search on
					// This is client side full search, where server calls are done in parallel to spread the database search
					List<OSIsoft.AF.Service.dcObjectChange> result = new List<dcObjectChange>();
					List<object> tmpDbCookies = new List<object>();
					Dictionary<Guid, AFDatabase> idToDb = new Dictionary<Guid, AFDatabase>();
					// A null dbCookies starts a new refresh. A non-null list continues one, and
					// databases already in it keep their stored positions.
					if (dbCookies == null)
					{
						// If nothing is passed for dbCookie, it is a first call. Set the default "since" time and create
						// a new dbCookie array.

						// Format of dbCookie is following
						// Cookie[0]: Integer value. Value acts like a flag. If non-zero, the refresh is incomplete for one or more databases.
						//            This is useful in a scenario where the first server call returns partial list of objects because it exceeds
						//            the max allowed object.
						// Cookie[1..n]: a opaque Tuple4 (DatabaseID, sinceID, sinceDate, sinceSandboxID) for each database refreshed.

						// Add a placeholder object for final Flag
						tmpDbCookies.Add(0);

						foreach (AFDatabase db in databasesForRefresh)
						{
							idToDb[db.ID] = db;
							// A system refresh resumes from each database's own stored position.
							// Other searches start every database from the caller's since values.
							if (systemRefresh)
							{
								// Get any previously stored refresh cookie, if any
								tmpDbCookies.Add(db.GetDatabaseCookieWithID());
							}
							else
							{
								// In Tuple4, the first element is to link cookies to database.
								tmpDbCookies.Add(db.GetDatabaseCookieWithID(sinceID, sinceDate, sinceSandboxID));
							}
						}
					}
					else
					{
						// If a non-null dbCookie is passed in, we need to recompute the refresh for all the databases
						
						// Scan the db cookie array to find what full search needs be refreshed
						Dictionary<Guid, object> dbCookiesDict = new Dictionary<Guid, object>(dbCookies.Count);
						// Slot 0 of a passed-in cookie list must be a boxed int flag; any other
						// type makes this cast throw. Slots 1..n must be object arrays whose first
						// item is the database Guid.
						int prevDbCookieFlag = (int)dbCookies[0];

						// Scan the cookie list
						for (int i = 1; i < dbCookies.Count; i++)
						{
							object[] tuple4 = dbCookies[i] as object[];
							// Entries that are not Guid-keyed arrays are dropped from the lookup,
							// so those databases restart from their default position. A slot that
							// is not an object array makes tuple4 null and throws here.
							if (tuple4.Length > 0 && tuple4[0] is Guid)
							{
								Guid dbId = (Guid)tuple4[0];
								dbCookiesDict[dbId] = tuple4;
							}
						}

						// The previous flag is carried over, so an unfinished refresh still skips
						// the parent search below.
						tmpDbCookies.Add(prevDbCookieFlag);

						// Scan all databases in this repository that needs refreshing
						foreach(AFDatabase db in databasesForRefresh)
						{							
							// Now see if we already search that database.
							Guid dbId = db.ID;
							idToDb[dbId] = db;
							object dbCookie;
							// Only databases in databasesForRefresh are kept. Cookies for
							// databases no longer listed are dropped from the new list.
							if (dbCookiesDict.TryGetValue(dbId, out dbCookie ))
							{
								tmpDbCookies.Add(dbCookie);
							}
							else
							{
								if (systemRefresh)
								{
									// Get any previously stored refresh cookie, if any
									tmpDbCookies.Add(db.GetDatabaseCookieWithID());
								}
								else
								{
									tmpDbCookies.Add(db.GetDatabaseCookieWithID(sinceID, sinceDate, sinceSandboxID));
								}
							}
						}
					}

					{
						int dbCookieFlag = (int)tmpDbCookies[0];
						// The parent is searched only when the previous refresh finished (flag 0),
						// so databases added since then are picked up. An unfinished refresh skips
						// this and resumes the per-database searches.
						if (dbCookieFlag <= 0)
						{
							// Search the parent first to pick up any new databases.
							foreach (dcObjectChange doc in CallOldVersionFindChanges(parentIdentity, dcFindType, sinceID, sinceSandboxID, sinceDate, searchSandBox, maxCount, out retLastUpdateID, out retLastSandboxUpdateID, out retLastUpdateTime))
							{
								// When we are doing refresh cache, we need to to extract Database ChangeID out
								// so we can create a tuple for this new database and then do new searching
								if (doc.Identity == AFIdentity.Database && doc.ChangeAction == AFChangeInfoAction.Added)
								{
									// A newly added database already in the cookie list is not
									// added twice. Adding it would search it twice in the parallel
									// loop.
									bool existing = false;
									// see if this one is already in the dbCookies list
									for (int i = 1; i < tmpDbCookies.Count; i++)
									{
										object[] tuple4 = tmpDbCookies[i] as object[];
										if (tuple4.Length > 0 && tuple4[0] is Guid && (Guid)tuple4[0] == doc.ID)
										{
											existing = true;
											break;
										}
									}

									if (!existing)
									{
										// Add Database Id: "doc.ID", lastUpdateID=sinceID, lastUpdateTime=sinceDate, lastSandboxUpdateID=sinceSandboxID as new member of our full search cookie list
										// Also set "<this>.needsDBRefresh = <true>"
										tmpDbCookies.Add(new object[] { doc.ID, sinceID, sinceDate, sinceSandboxID });
										needsDBRefresh = true;
									}
								}
								result.Add(doc);
							}

							// If the parent search alone already filled maxCount, the flag stays
							// at 0 and the per-database searches are skipped. The next call then
							// searches the parent again.
							if (result.Count < maxCount)
							{
								// Send back first batch of results;
								dbCookieFlag = 1;
							}
						}

						// A cookie-only call runs the per-database searches even when the parent
						// results reached maxCount, because it needs the updated cookies rather
						// than the changes.
						if (cookieOnly || result.Count < maxCount)
						{
							// Each database is searched on its own thread; iteration i owns only
							// cookie slot i, so concurrent writes into tmpDbCookies never touch
							// the same slot or the flag at slot 0.
							ParallelLoopResult ret = Parallel.For(
								1, // Initial state is skipping the first element, which is reserved for "incomplete refresh" flag
								tmpDbCookies.Count,
								(i, state) =>
								{
									// Perform a search for each database that have Tuple4.
									IEnumerable<dcObjectChange> changes;
									changes = FullSearchOldVersionFindChanges(idToDb, tmpDbCookies, i, dcFindType, systemRefresh, searchSandBox, maxCount);
									if (changes == null)
									{
										// A null return means the cookie slot was not in the
										// expected shape. The break stops later slots, and the
										// flag records this slot as the resume point.
										state.Break();
										return;
									}

									// The list is shared by all iterations, so adding and checking
									// the count must happen under one lock. Results may pass
									// maxCount by up to one database's batch, since a running
									// iteration still adds its whole batch.
									lock (result)
									{
										result.AddRange(changes);
										// Stop the search once we get max count results
										if (result.Count >= maxCount)
											state.Break();
									}
								});

							// Mark the refresh as incomplete if Parallel.For loop is terminated early.
							dbCookieFlag = ret.IsCompleted ? 0 : (int)ret.LowestBreakIteration.GetValueOrDefault();
							tmpDbCookies[0] = dbCookieFlag;
						}

						// Serialize the cookie
						dbCookies = new List<object>(tmpDbCookies);
						if (!cookieOnly)
						{
							// In cookie-only mode retVal stays null; the caller gets only the
							// updated cookies and the last-update outputs.
							retVal = result.ToArray();
						}
					}
				}
				else
				{
					// The single parent search sets the last-update outputs. In the full-search
					// branch those outputs come only from the parent search, and only when it ran.
					retVal = CallOldVersionFindChanges(parentIdentity, dcFindType, sinceID, sinceSandboxID, sinceDate, searchSandBox, maxCount,
							out retLastUpdateID, out retLastSandboxUpdateID, out retLastUpdateTime);
				}
			}
			lastSandboxUpdateID = retLastSandboxUpdateID;
			lastUpdateID = retLastUpdateID;
			lastUpdateTime = retLastUpdateTime;
			uncommittedChanges = uncommittedList;

			if (AFETWTrace.IsServerEnabled)
			{
				if (base.ServerCompatibilityNumber >= 210000060)
				{
					AFETWTrace.WriteObjectArray(retVal,
						Properties.NonTranslatable.ETW_FINDCHANGESRID_RETURN,
						"FindChangesRID5",
						lastUpdateID,
						lastUpdateTime,
						lastSandboxUpdateID);
				}
				else if (base.ServerCompatibilityNumber >= 210000050)
				{
					AFETWTrace.WriteObjectArray(retVal,
						Properties.NonTranslatable.ETW_FINDCHANGESRID_RETURN,
						"FindChangesRID4",
						lastUpdateID,
						lastUpdateTime,
						lastSandboxUpdateID);
				}
				else
				{
					AFETWTrace.WriteObjectArray(retVal,
						Properties.NonTranslatable.ETW_FINDCHANGESRID_RETURN,
						"FindChangesRID3",
						lastUpdateID,
						lastUpdateTime,
						lastSandboxUpdateID);
				}
			}

			return retVal;
		}

		// Calls FindChanges on just one database, updates the db cookie if existing & returns the changes
		// It is a legacy approach of client side full search used if the server is not capable of processing multiple databases
		
		// databaseLookup - Used to find db cookie, needed when passing in a clean dbCookies list
		// dbCookies - Array, 1st element is flag, rest are only updated if incomplete or different
		// dbCookieIdx - Index to use for the operation
		private IEnumerable<dcObjectChange> FullSearchOldVersionFindChanges(Dictionary<Guid, AFDatabase> databaseLookup,
																			IList<object> dbCookies,
																			int dbCookieIdx,
																			dcTopObjects dcFindType,
																			bool systemRefresh,
																			bool searchSandBox,
																			int maxCount)
		{
			// Try to cast tuple4 obj: db-id, since-id, since-date, since-sandbox-id
			object[] tuple4 = dbCookies[dbCookieIdx] as object[];
			// A slot that is not a Guid-keyed array returns null, and the caller stops the
			// parallel loop at this index.
			if (tuple4.Length > 0 && tuple4[0] is Guid)
			{
				Guid dbId = (Guid)tuple4[0];
				// Missing or mistyped cookie items fall back to -1 and DateTime.MinValue, which
				// here mean no start position.
				long sinceID = -1;
				DateTime sinceDate = DateTime.MinValue;
				long sinceSandboxId = -1;

				if (tuple4.Length > 1 && tuple4[1] is long)
				{
					sinceID = (long)tuple4[1];
				}

				if (tuple4.Length > 3 && tuple4[3] is long)
				{
					sinceSandboxId = (long)tuple4[3];
				}

				AFDatabase db;
				if (databaseLookup.TryGetValue(dbId, out db))
				{
					// With no stored date, a known database starts from its ModifyDate. An unknown
					// one keeps DateTime.MinValue.
					if (tuple4.Length > 2 && tuple4[2] is DateTime)
					{
						// Use the cookie
						sinceDate = (DateTime)tuple4[2];
					}
					else
					{
						// Nothing on cookie, use the database value
						sinceDate = db.ModifyDate;
					}

					// Make a call to Server to search a database using its cookie
					dcObjectChange[] tmpResults = CallOldVersionFindChanges(
																																new dcObjectIdentity(db),
																																dcFindType,
																																sinceID,
																																sinceSandboxId,
																																sinceDate,
																																searchSandBox,
																																maxCount,
																																out sinceID,
																																out sinceSandboxId,
																																out sinceDate);

					// For cache refresh, store the new lastUpdate info on the database
					if (systemRefresh)
					{
						// Storing the position on the database lets a later system refresh resume
						// from it through GetDatabaseCookieWithID().
						db.UpdateDatabaseCookie(sinceID, sinceDate, sinceSandboxId);
					}

					// Update our dbCookie in case we don't process all databases
					dbCookies[dbCookieIdx] = db.GetDatabaseCookieWithID(sinceID, sinceDate, sinceSandboxId);

					// Return results
					return tmpResults;
				}
				else
				{
					// Make a call to Server to search a database which is not in the lookup
					dcObjectChange[] tmpResults = CallOldVersionFindChanges(
																																new dcObjectIdentity(AFIdentity.Database, dbId) { DatabaseID = dbId },
																																dcFindType,
																																sinceID,
																																sinceSandboxId,
																																sinceDate,
																																searchSandBox,
																																maxCount,
																																out sinceID,
																																out sinceSandboxId,
																																out sinceDate);
					// When a database not in the lookup is searched by ID, a first result of
					// "Database Added" stands for the database itself and is skipped. The server's
					// new position is still saved in the slot.
					bool existing = (tmpResults.Length > 0
						&& tmpResults[0].Identity == AFIdentity.Database
						&& tmpResults[0].ChangeAction == AFChangeInfoAction.Added);

					// Update our dbCookie in case we don't process all databases
					dbCookies[dbCookieIdx] = new object[] { dbId, sinceID, sinceDate, sinceSandboxId };

					// Return results (only ignoring the database creation if there was one)
					if (existing)
						return tmpResults.Skip(1);
					return tmpResults;
				}
			}
			// If something does not match, return null to abort
			return null;
		}

		// Calls FindChangesRID2 on the given parent & returns the changes
		// It is a legacy approach used if the server is not capable of processing multiple databases
		// parentIdentity: identity of the system or database to search
		// dcFindType, sinceID, sinceSandboxID, sinceDate, searchSandBox, maxCount: equivalent to search params
		// lastUpdateID, lastSandboxUpdateID, lastUpdateTime: return values: the updated database cookie	
		private dcObjectChange[] CallOldVersionFindChanges(
			dcObjectIdentity parentIdentity,
			dcTopObjects dcFindType,
			long sinceID,
			long sinceSandboxID,
			DateTime sinceDate,
			bool searchSandBox,
			int maxCount,
			out long lastUpdateID,
			out long lastSandboxUpdateID,
			out System.DateTime lastUpdateTime)
		{
			// Call into proxy and receive return value
			dcObjectChange[] retVal = null;
			long tmpReturnID = -1;
			long tmpReturnSandBoxID = -1;
			DateTime tmpReturnTime = DateTime.MinValue;

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_FINDCHANGESRID,
					"FindChangesRID2",
					dcFindType,
					searchSandBox,
					maxCount,
					sinceID,
					sinceDate,
					sinceSandboxID,
					false,
					false,
					AFETWTrace.Format(parentIdentity));
			}

			//  Convert after pass sinceDate to SqlDateTime.Min for backward compatibility.
			if (base.ServerCompatibilityNumber < 2600000)
			{
				// Servers below 2600000 get a date no earlier than the SQL minimum;
				// DateTime.MinValue lies below it.
				if (sinceDate < SqlDateTime.MinValue.Value)
				{
					sinceDate = SqlDateTime.MinValue.Value;
				}
			}
			
			this.Call("FindChangesRID",
				(bool firstAttempt) =>
				{
					dcServerError err;
					retVal = ServerProxy.FindChangesRID2(
						out tmpReturnID, out tmpReturnSandBoxID, out tmpReturnTime, out err,
						210000090, // ClientVersion
						parentIdentity,
						maxCount,
						(byte)dcFindType,
						sinceID, // CutoffID_Element/CutoffID_Attribute
						sinceSandboxID, // CurrentSandbox
						sinceDate, // CutoffDate
						searchSandBox);
					this.PISystem.CheckServerError(err, firstAttempt);
				});

			lastUpdateID = tmpReturnID;
			lastSandboxUpdateID = tmpReturnSandBoxID;
			lastUpdateTime = tmpReturnTime;

			// Changes from a database-scoped search get the searched database's ID. Searches
			// scoped to the system leave the ID the server sent.
			if (parentIdentity.DatabaseID != Guid.Empty)
			{
				// For each changed item set the DatabaseID to the expected value (if we made it specifically for the database)
				foreach (dcObjectChange doc in retVal)
				{
					doc.DatabaseID = parentIdentity.DatabaseID;
				}
			}

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectArray(retVal,
					Properties.NonTranslatable.ETW_FINDCHANGESRID_RETURN,
					"FindChangesRID2",
					lastUpdateID,
					lastUpdateTime,
					lastSandboxUpdateID);
			}

			return retVal;
		}

		internal OSIsoft.AF.Service.dcVersion[] GetVersions(
			AFIdentity identity,
			System.Guid id,
			string objectName)
		{
			// Common params
			dcObjectIdentity objIdentity = new dcObjectIdentity(identity, id, objectName);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_GETVERSIONS,
					AFETWTrace.Format(objIdentity));
			}

			// Call into proxy and receive return value
			dcVersion[] retVal = null;
			this.Call("GetVersions",
				(bool firstAttempt) =>
				{
					dcServerError err;
					retVal = ServerProxy.GetVersions(
						out err,
						210000090, // ClientVersion
						objIdentity);
					this.PISystem.CheckServerError(err, firstAttempt);
				});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectArray(retVal, Properties.NonTranslatable.ETW_GETVERSIONS_RETURN);
			}

			return retVal;
		}

		internal bool DeleteVersion(
			AFIdentity identity, 
			System.Guid id, 
			string objectName, 
			System.Guid versionID)
		{
			// Common params
			dcObjectIdentity objIdentity = new dcObjectIdentity(identity, id, objectName, versionID);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_DELETEVERSION,
					versionID,
					AFETWTrace.Format(objIdentity));
			}

			// Call into proxy and receive return value
			bool retVal = false;
			this.Call("DeleteVersion",
				(bool firstAttempt) =>
				{
					dcServerError err;
					retVal = ServerProxy.DeleteVersion(
						out err,
						210000090, // ClientVersion
						objIdentity,
						versionID);
					this.PISystem.CheckServerError(err, firstAttempt);
				});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_DELETEVERSION_RETURN, retVal);
			}

			return retVal;
		}

		internal string[] ExecuteCommand(int command, string[] args)
		{
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteArray<string>(args,
					Properties.NonTranslatable.ETW_EXECUTECOMMAND,
					(dcExecuteCommand)command);
			}

			// Call into proxy and receive return value
			string[] retVal = null;
			this.Call("ExecuteCommand",
				(bool firstAttempt) =>
				{
					dcServerError err;
					retVal = ServerProxy.ExecuteCommand(
						out err,
						210000090, // ClientVersion
						command,
						args);
					this.PISystem.CheckServerError(err, firstAttempt);
				});

			// The local feature flags follow the command only after the server call succeeds. An
			// error stops before here, so the local state does not drift from the server.
			switch ((dcExecuteCommand)command)
			{
				case dcExecuteCommand.EnableNotificationRules:
					ProxyManager.EnableFeature(PISystemFeatures.NotificationRule);
					break;

				case dcExecuteCommand.DisableNotificationRules:
					ProxyManager.DisableFeature(PISystemFeatures.NotificationRule);
					break;

				// Enabling or disabling notifications always switches the notification and
				// notification-template features together.
				case dcExecuteCommand.EnableNotifications:
					ProxyManager.EnableFeature(PISystemFeatures.Notification);
					ProxyManager.EnableFeature(PISystemFeatures.NotificationTemplate);
					break;

				case dcExecuteCommand.DisableNotifications:
					ProxyManager.DisableFeature(PISystemFeatures.Notification);
					ProxyManager.DisableFeature(PISystemFeatures.NotificationTemplate);
					break;
				case dcExecuteCommand.None:
				default:
					break;
			}

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteArray<string>(retVal,
					Properties.NonTranslatable.ETW_EXECUTECOMMAND_RETURN);
			}

			return retVal;
		}

		internal dcSystem GetSystem()
		{
			// Common params
			dcObjectIdentity objIdentity = new dcObjectIdentity(this.PISystem);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_GETSYSTEM,
					AFETWTrace.Format(objIdentity));
			}

			// Call into proxy and receive return value
			dcSystem retVal = null;
			this.Call("GetSystem", 
				(bool firstAttempt) => 
				{
					dcServerError err;
					retVal = ServerProxy.GetSystem(
						out err, 
						210000090, // ClientVersion
						objIdentity);
					this.PISystem.CheckServerError(err, firstAttempt);
				});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObject(retVal, Properties.NonTranslatable.ETW_GETSYSTEM_RETURN);
			}
			// A reply with no header or an empty header ID gives null to the caller instead of a
			// partial system.
			if (retVal != null && retVal.Header != null && retVal.Header.ID != System.Guid.Empty)
			{
				AFCollective collective = this.PISystem.Collective;
				if (collective != null)
				{
					// With a collective, the reply is shown as the collective, and the member that
					// actually answered is recorded from the server's original ID.
					System.Guid tmpId = retVal.Header.ID;
					retVal.Header.ID = collective.ID;
					retVal.Header.Name = collective.Name;
					retVal.Header.Description = collective.Description;
					collective.UpdateCurrentMember(tmpId);
				}
				// No collective member name so origin must be PIFD
				else if (String.IsNullOrEmpty(retVal.Header.Name) ||
					AFSupport.StringCompare(retVal.Header.Name, "PIFD", true))
				{
					retVal.Header.Name = this.PISystem.Name;
				}
				return retVal;
			}
			return null;
		}

		internal DateTime ApplyChangesSystem(dcSystem changes)
		{
			// A null change set makes no server call and returns DateTime.MinValue.
			if (changes == null)
			{
				return DateTime.MinValue;
			}

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObject(changes, Properties.NonTranslatable.ETW_APPLYCHANGES_SYSTEM);
			}

			string machineName = System.Environment.MachineName;
			dcServerError err = null;
			this.Call("ApplyChangesSystem",
				(bool firstAttempt) =>
				{
					err = ServerProxy.ApplyChangesSystem(
						210000090, // ClientVersion
						changes, machineName);
					this.PISystem.CheckServerError(err, firstAttempt);
				});

			// The new modify date comes from the server's error/status object, which is set inside
			// the retried call.
			return SetModifyDate(err);
		}

		internal DateTime CheckInSystem()
		{
			// Common params
			dcObjectIdentity objIdentity = new dcObjectIdentity(this.PISystem);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_CHECKIN_SYSTEM,
					AFETWTrace.Format(objIdentity));
			}

			// Call into proxy and receive return value
			string machineName = System.Environment.MachineName;
			dcServerError err = null;
			this.Call("CheckInSystem",
				(bool firstAttempt) =>
				{
					err = ServerProxy.CheckInSystem(
						210000090, // ClientVersion
						objIdentity, machineName);
					this.PISystem.CheckServerError(err, firstAttempt);
				});

			return SetModifyDate(err);
		}

		internal void SetADAccount(string name, byte[] password)
		{
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_SETADACCOUNT,
					name,
					password != null ? password.Length.ToString(System.Globalization.CultureInfo.CurrentCulture) : OSIsoft.AF.Properties.Resources.MSG_NULL);
			}

			// Call into proxy and receive return value
			this.Call("SetADAccount",
			(bool firstAttempt) =>
			{
				dcServerError err = ServerProxy.SetADAccount(
					210000090, // ClientVersion
					name, password);
				this.PISystem.CheckServerError(err, firstAttempt);
			});
		}

		internal void ClearChangeTables()
		{
			// Admin commands check for the feature first, so unsupported servers fail before
			// anything is traced or sent.
			ProxyManager.CheckFeatureSupported(this, PISystemFeatures.AdminFunctionality, true);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_CLEARCHANGESTABLE);
			}

			// Call into proxy and receive return value
			dcServerError err = null;
			this.Call("ClearChangeTables",
				(bool firstAttempt) =>
				{
					err = ServerProxy.ClearChangeTables(
						210000090); // ClientVersion
					this.PISystem.CheckServerError(err, firstAttempt);
				});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_CLEARCHANGESTABLE_RETURN);
			}
		}

		internal void DeleteOrphans(int delayMinutes)
		{
			ProxyManager.CheckFeatureSupported(this, PISystemFeatures.AdminFunctionality, true);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_DELETE_ORPHANS,
					delayMinutes);
			}

			// Call into proxy and receive return value
			dcServerError err = null;
			this.Call("DeleteOrphans",
				(bool firstAttempt) =>
				{
					err = ServerProxy.DeleteOrphans(
						210000090, // ClientVersion
						delayMinutes);
					this.PISystem.CheckServerError(err, firstAttempt);
				});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_DELETE_ORPHANS_RETURN);
			}
		}

		internal void EnableExternalDataTables(bool enable)
		{
			ProxyManager.CheckFeatureSupported(this, PISystemFeatures.AdminFunctionality, true);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_ENABLE_EXTERNALDATATABLES,
					enable);
			}

			// Call into proxy and receive return value
			dcServerError err = null;
			this.Call("EnableExternalDataTables",
				(bool firstAttempt) =>
				{
					err = ServerProxy.EnableExternalDataTables(
						210000090, // ClientVersion
						enable);
					this.PISystem.CheckServerError(err, firstAttempt);
				});

			// Applies to all PI System objects
			if (enable)
			{
				ProxyManager.EnableFeature(PISystemFeatures.ExternallyLinkedTable);
			}
			else
			{
				ProxyManager.DisableFeature(PISystemFeatures.ExternallyLinkedTable);
			}

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_ENABLE_EXTERNALDATATABLES_RETURN);
			}
		}

		internal void EnableExternalDataTablesAllowNonImpersonatedUsers(bool enable)
		{
			ProxyManager.CheckFeatureSupported(this, PISystemFeatures.AdminFunctionality, true);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_ENABLE_EXTERNALDATATABLES_ALLOWNONIMPERSONATEDUSERS,
					enable);
			}

			// Call into proxy and receive return value
			dcServerError err = null;
			this.Call("EnableExternalDataTablesAllowNonImpersonatedUsers",
		(bool firstAttempt) =>
		{
			err = ServerProxy.EnableExternalDataTablesAllowNonImpersonatedUsers(
				210000090, // ClientVersion
				enable);
			this.PISystem.CheckServerError(err, firstAttempt);
		});

			if (enable)
			{
				ProxyManager.EnableFeature(PISystemFeatures.ExternallyLinkedTableWithNonImpersonatedUser);
			}
			else
			{
				ProxyManager.DisableFeature(PISystemFeatures.ExternallyLinkedTableWithNonImpersonatedUser);
			}

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_ENABLE_EXTERNALDATATABLES_ALLOWNONIMPERSONATEDUSERS_RETURN);
			}
		}

		internal void EnablePropagationOfTargetDeletion(bool enable)
		{
			ProxyManager.CheckFeatureSupported(this, PISystemFeatures.AdminFunctionality, true);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_ENABLE_PROPAGATIONOFTARGETDELETION,
					enable);
			}

			// Call into proxy and receive return value
			dcServerError err = null;
			this.Call("EnablePropagationOfTargetDeletion",
				(bool firstAttempt) =>
				{
					err = ServerProxy.EnablePropagationOfTargetDeletion(
						210000090, // ClientVersion
						enable);
					this.PISystem.CheckServerError(err, firstAttempt);
				});

			if (enable)
			{
				ProxyManager.EnableFeature(PISystemFeatures.EnablePropagationOfTargetDeletion);
			}
			else
			{
				ProxyManager.DisableFeature(PISystemFeatures.EnablePropagationOfTargetDeletion);
			}

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_ENABLE_PROPAGATIONOFTARGETDELETION_RETURN);
			}
		}
	}
}
