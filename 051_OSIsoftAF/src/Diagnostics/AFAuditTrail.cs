using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.ComponentModel;
using OSIsoft.AF.Collective;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Service;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Diagnostics
{
	/// <summary>
	/// Class that retrieves the Audit Trail entries for any AF object that supports audit trail
	/// The audit trail can be retrieved in segments (chunks) of entries which can also be retrieved in either direction.
	/// </summary>
	[Serializable]
	[SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly", Justification = "No Finalizer needed for clean up.")]
	public class AFAuditTrail
	{
		/// <summary>
		/// Audit trail operations
		/// </summary>
		[TypeConverter(typeof(AFEnumConverter))]
		public enum AFOperation
		{
			/// <summary> No operation. </summary>
			None = 0,
			/// <summary> An object is deleted. </summary>
			Delete = 1,
			/// <summary> A new object is added. </summary>
			Insert = 2,
			/// <summary> An object is modified. </summary>
			Update = 4
		}

		/// <summary>
		/// Small internal class used to manage AuditTableData
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly", Justification = "ISafeSerializationData supported instead")]
		private class AuditTableData
		{
			/// <summary>
			/// Start of the time window that was sent to the server to fetch one page.
			/// </summary>
			private DateTime _StartTime;
			public DateTime StartTime
			{
				get
				{
					return _StartTime;
				}
			}

			/// <summary>
			/// Resume position within the start time. Entries that share a timestamp are told apart
			/// by this 10-byte sequence value.
			/// </summary>
			private byte[] _SeqVal;
			public byte[] SeqVal
			{
				get
				{
					return _SeqVal;
				}
			}

			private DateTime _EndTime;
			public DateTime EndTime
			{
				get
				{
					return _EndTime;
				}
			}

			/// <summary>
			/// One saved page request: the exact window and resume position used to fetch a page
			/// that has already been returned. Replaying it fetches that page again.
			/// </summary>
			public AuditTableData(DateTime input_firstTimestamp, DateTime input_lastTimestamp, byte[] input_SeqVal)
			{
				_StartTime = input_firstTimestamp;
				_EndTime = input_lastTimestamp;
				// Always copies exactly 10 bytes. An input shorter than 10 makes BlockCopy throw.
				// The private copy matters because _nextSeqVal is a single reused buffer that is
				// overwritten after every page and zeroed by GetFirst.
				_SeqVal = new byte[10];
				//because of concern(passing back a reference to  the variable)
				Buffer.BlockCopy(input_SeqVal, 0, _SeqVal, 0, 10);
			}
		}

		/// <summary>
		/// Null means whole-server paging. Otherwise paging is limited to this object, and to its
		/// descendants when _auditObjectHierarchy is set.
		/// </summary>
		private AFObject _auditObject;
		private bool _auditObjectHierarchy;
		/// <summary>Last Start Datetime</summary>
		private DateTime _nextStartTime = DateTime.MinValue;
		/// <summary>
		/// Fixed upper bound of the current paging run. GetNext and GetPrevious never change it.
		/// </summary>
		private DateTime _endTime = DateTime.MinValue;
		private byte[] _nextSeqVal;
		private PISystem _piSystem;
		/// <summary>
		/// Stays -1 until a GetFirst call gets a reply. GetNext and GetPrevious use a negative
		/// value to detect that GetFirst has not run.
		/// </summary>
		private int _maxCount = -1;

		/// <summary>List containing each time we need to drill down to get more Audit trail records</summary>
		private System.Collections.Generic.List<AuditTableData> _results = new System.Collections.Generic.List<AuditTableData>();

		/// <summary>
		/// Constructor for the AFAuditTrail class
		/// </summary>
		/// <param name="piSystem">PISystem object to use.</param>
		/// <exception cref="InvalidOperationException">Audittrail is supported only on servers with version 2.6 or later.</exception>
		/// <exception cref="System.ArgumentException">Argument 'varname' cannot be empty. (Parameter 'piSystem')</exception>
		/// <exception cref="AFException">Caller does not have access.</exception>
		public AFAuditTrail(PISystem piSystem)
		{
			// Only null is rejected. A null here would otherwise fail later on the version check.
			if (piSystem == null)
				throw new ArgumentException(AFSupport.FormatString(Resources.ERR_EMPTY_VARIABLE_ARGUMENT, nameof(piSystem)));

			// Whole-server audit trail needs compatibility 2600000 or higher. Per-object paging
			// needs a higher level, checked in GetFirst.
			if (piSystem.ServerCompatibilityNumber < 2600000)
				throw new InvalidOperationException(Resources.AUDITTRAIL_SERVERVERSION_NOT_SUPPORTED);

			// Runs at construction and again before every server call, so losing admin rights
			// fails the next request.
			piSystem.CheckAdminPermission();

			_piSystem = piSystem;
			_nextSeqVal = new byte[10];
			_maxCount = -1;
		}

		/// <summary>
		/// Get the first records for the audit trail
		/// Only get audit trail for the current server under the set collective
		/// </summary>
		/// <param name="timeRange">Time range filter.</param>
		/// <param name="maxCount">Maximum number of Audit trail entries to return.</param>
		/// <returns>Table of Audit Trail entries</returns>
		/// <exception cref="InvalidOperationException">Audittrail is supported only on servers with version 2.6 or later.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Argument 'maxCount' is negative.</exception>
		/// <exception cref="AFException">Caller does not have access.</exception>
		public DataTable GetFirst(AFTimeRange timeRange, int maxCount)
		{
			return GetFirst_Helper(null, false, timeRange, maxCount);
		}

		/// <summary>
		/// Get the first records for the audit trail, for the specified AF object.
		/// Only get audit trail for the current server under the set collective
		/// </summary>
		/// <param name="item">AF object being obtained for audit trail.</param>
		/// <param name="includeHierarchy">
		/// A boolean flag that indicates if the paging should include all of the 
		/// decendants of this item or only the AF item itself.
		/// </param>
		/// <param name="timeRange">Time range filter.</param>
		/// <param name="maxCount">Maximum number of Audit trail entries to return.</param>
		/// <returns>Table of Audit Trail entries</returns>
		/// <exception cref="ArgumentNullException">'item' is NULL.</exception>
		/// <exception cref="InvalidOperationException">Audittrail is supported only on servers with version 2.9 or later.</exception>
		/// <exception cref="AFException">Caller does not have access.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Argument 'maxCount' is negative.</exception>
		public DataTable GetFirst(AFObject item, bool includeHierarchy, AFTimeRange timeRange, int maxCount)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			// Per-object and hierarchy paging use GetAuditTrailHierarchy, which is gated at
			// 2900050.
			if (_piSystem.ServerCompatibilityNumber < 2900050)
				throw new InvalidOperationException(Resources.AUDITTRAIL_SERVERVERSION_NOT_SUPPORTED_OBJ);

			return GetFirst_Helper(item, includeHierarchy, timeRange, maxCount);
		}

		/// <summary>
		/// Return the next "maxCount" amount of Audit Trail entries since the last call to GetFirst() or GetNext().
		/// Only get audit trail for the current server under the set collective
		/// </summary>
		/// <returns>DataTable of Audit Trail entries</returns>
		/// <exception cref="InvalidOperationException">We cannot call GetNext without calling GetFirst first or no more records are available</exception>
		/// <exception cref="AFException">Caller does not have access.</exception>
		[SuppressMessage("Microsoft.Usage", "CA1811:AvoidUncalledPrivateCode", Justification = "Used internally.")]
		public DataTable GetNext()
		{
			DataTable auditData = null;

			// Paging needs the window, resume position and page size that GetFirst stores.
			if (_maxCount < 0)
			{
				throw new InvalidOperationException(Resources.ERR_GETFIRST_MUST_BE_CALLED);
			}

			// An empty stack means GetFirst found no entries, so there is no position to continue
			// from.
			if (_results.Count < 1)
			{
				InvalidOperationException newException = new InvalidOperationException(Resources.ERR_GETNEXT_NO_NEW_RECORDS);
				// The Source tag lets a caller tell "reached the end" apart from other
				// InvalidOperationExceptions with the same type.
				newException.Source = "AuditEndTime";
				throw newException;
			}

			_piSystem.CheckAdminPermission();
			_piSystem.SwitchToPrimary();
			dcAuditTrail auditResults = null;
			// Starts as "enabled". Only the value the server writes back decides whether the
			// helper throws.
			int isAuditEnabled = 1;
			lock (_piSystem.ProxyManager)
			{ /* scope of the lock */
				using (AFSerialProxy asp = _piSystem.GetProxy(false))
				{
					if (_auditObject == null)
					{
						// Resumes from the last row of the previous page. GetFirst passes false in
						// this argument and both paging calls pass true.
						auditResults = asp.GetAuditTrail(_nextStartTime, _endTime, _nextSeqVal, _maxCount, true, out isAuditEnabled);
					}
					else   // Get audit trail Hierarchy ( all children + itself or just itself )
					{
						auditResults = asp.GetAuditTrailHierarchy(_auditObject.ID,
																																			(byte)AFSerialize.AFIdentityToDCTopObjects(_auditObject.Identity),
																																			_auditObjectHierarchy,
																																			_nextStartTime,
																																			_endTime,
																																			_nextSeqVal,
																																			_maxCount,
																																			true,
																																			out isAuditEnabled);
					}

					//if audit trail is not enabled throw an exception
					AuditTrailNotEnabledHelper(_piSystem, isAuditEnabled);

					if (auditResults != null)
					{
						if (auditResults.atTable != null && auditResults.atTable.Count() > 0)
						{
							// Must come before GetServerResults. At this point _nextStartTime and
							// _nextSeqVal still describe where this page starts; GetServerResults
							// then moves them to its last row.
							_results.Add(new AuditTableData(_nextStartTime, _endTime, _nextSeqVal));
							auditData = GetServerResults(auditResults);
						}
						else
						{
							// An empty page pushes nothing and leaves the resume position
							// unchanged, so the same GetNext fails the same way if called again.
							auditData = null;
							InvalidOperationException newException = new InvalidOperationException(Resources.ERR_GETNEXT_NO_NEW_RECORDS);
							newException.Source = "AuditEndTime";
							throw newException;
						}
					}
				} // asp is disposed
			} // end of lock(_piSystem.ProxyManager)

			return auditData;
		}
		/// <summary>
		/// Return the previous "maxCount" amount of Audit Trail entries since the last call to GetNext().
		/// Only get audit trail for the current server under the set collective
		/// </summary>
		/// <returns>DataTable of Audit Trail entries</returns>
		/// <exception cref="InvalidOperationException">We cannot call GetPrevious without calling GetFirst or GetNext first or no more records are available</exception>
		/// <exception cref="AFException">Caller does not have access.</exception>
		[SuppressMessage("Microsoft.Usage", "CA1811:AvoidUncalledPrivateCode", Justification = "Used internally.")]
		public DataTable GetPrevious()
		{
			DataTable auditData = null;

			if (_maxCount < 0)
			{
				throw new InvalidOperationException(Resources.ERR_GETFIRST_GETNEXT_MUST_BE_CALLED);
			}

			// The top entry is the page currently shown and the one below it is the previous page.
			// With a single entry there is nothing before the current page.
			if (_results.Count < 2)
			{
				InvalidOperationException newException = new InvalidOperationException(Resources.ERR_GETPREVIOUS_NO_NEW_RECORDS);
				newException.Source = "AuditStartTime";
				throw newException;
			}

			_piSystem.CheckAdminPermission();
			_piSystem.SwitchToPrimary();
			dcAuditTrail auditResults = null;
			int isAuditEnabled = 1;
			lock (_piSystem.ProxyManager)
			{ /* scope of the lock */
				using (AFSerialProxy asp = _piSystem.GetProxy(false))
				{
					if (_auditObject == null)
					{
						// Replays the saved request of the previous page exactly, including its
						// original resume position.
						auditResults = asp.GetAuditTrail(_results[_results.Count - 2].StartTime, _results[_results.Count - 2].EndTime, _results[_results.Count - 2].SeqVal, _maxCount, true, out isAuditEnabled);
					}
					else	// Get audit trail Hierarchy ( all children + itself or just itself )
					{
						auditResults = asp.GetAuditTrailHierarchy(_auditObject.ID,
																																			(byte)AFSerialize.AFIdentityToDCTopObjects(_auditObject.Identity),
																																			_auditObjectHierarchy,
																																			_results[_results.Count - 2].StartTime,
																																			_results[_results.Count - 2].EndTime,
																																			_results[_results.Count - 2].SeqVal, _maxCount, true, out isAuditEnabled);
					}

					//if audit trail is not enabled throw an exception
					AuditTrailNotEnabledHelper(_piSystem, isAuditEnabled);

					//
					// Get results.
					//
					_results.Remove(_results[_results.Count - 1]);

					// The current page was popped before this point, so the previous page is now
					// on top. GetServerResults also moves the resume position to that page's last
					// row, and a following GetNext continues from there.
					if (auditResults != null)
					{
						auditData = GetServerResults(auditResults);
					}
				} // asp is disposed
			} // end of lock(_piSystem.ProxyManager)

			return auditData;
		}

		/// <summary>
		/// Get the list of details for a specific audit trail entry.
		/// </summary>
		/// <param name="row">Row of the Audit Trail entry for which you want information.</param>
		/// <returns>Audit trail details.</returns>
		/// <exception cref="ArgumentNullException">row is null</exception>
		/// <exception cref="AFException">Caller does not have access.</exception>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
		public DataTable GetDetails(DataRow row)
		{
			DataTable auditData = null;

			if (row == null)
				throw new ArgumentNullException(nameof(row));

			_piSystem.CheckAdminPermission();
			_piSystem.SwitchToPrimary();
			dcAuditTrailDetail[] auditResults = null;
			int isAuditEnabled = 1;
			lock (_piSystem.ProxyManager)
			{ /* scope of the lock */
				using (AFSerialProxy asp = _piSystem.GetProxy(false))
				{
					String childType = row[NonTranslatable.AUDITTRAIL_TYPE_COLUMN].ToString();
					DateTime EventTimeUTC;
					// The lookup key must match the columns GetServerResults created. Newer
					// servers key on the UTC column, older ones on the single date column.
					if (_piSystem.ServerCompatibilityNumber >= 210000050)
					{
						EventTimeUTC = Convert.ToDateTime(row[NonTranslatable.AUDITTRAIL_UTC_DATE_COLUMN], CultureInfo.InvariantCulture);
					}
					else
					{
						EventTimeUTC = Convert.ToDateTime(row[NonTranslatable.AUDITTRAIL_DATE_COLUMN], CultureInfo.InvariantCulture);
					}
					String childId = row[NonTranslatable.AUDITTRAIL_ID_COLUMN].ToString();
					auditResults = asp.GetAuditTrailDetail(childType, EventTimeUTC, childId, out isAuditEnabled);

					//if audit trail is not enabled throw an exception
					AuditTrailNotEnabledHelper(_piSystem, isAuditEnabled, childType);

					//
					// Get results.
					//
					auditData = new DataTable();
					auditData.Locale = CultureInfo.InvariantCulture;
					AddColumn(auditData, NonTranslatable.AUDITTRAIL_ACTION_COLUMN, typeof(String));
					AddColumn(auditData, NonTranslatable.AUDITTRAIL_NAME_COLUMN, typeof(String));
					AddColumn(auditData, NonTranslatable.AUDITTRAIL_ID_COLUMN, typeof(String));
					AddColumn(auditData, NonTranslatable.AUDITTRAIL_PROPERTYNAME_COLUMN, typeof(String));
					AddColumn(auditData, NonTranslatable.AUDITTRAIL_OLDVALUE_COLUMN, typeof(String));
					AddColumn(auditData, NonTranslatable.AUDITTRAIL_NEWVALUE_COLUMN, typeof(String));

					if (auditResults != null)
					{
						int index = 0;
						// UpdateBefore rows hold old values, and the Update entry that follows
						// fills in their new values. index remembers the first row of that group.
						bool foundBeforeUpdate = false;
						for (int itr = 0; itr < auditResults.Count(); itr++)
						{
							String ObjectName = auditResults[itr].ObjectName;
							String objectId = auditResults[itr].ObjectId;

							dcAuditTrailOperation operation = (dcAuditTrailOperation)auditResults[itr].OperationType;

							if (operation != dcAuditTrailOperation.Update)
							{
								DataRow newRow = auditData.NewRow();

								// Example: an UpdateBefore with two properties, added when the
								// table has 5 rows, creates rows 5 and 6 with old values. The
								// following Update writes its two new values into rows 5 and 6, in
								// the same order.
								if (operation == dcAuditTrailOperation.UpdateBefore)
								{
									foundBeforeUpdate = true;
									index = auditData.Rows.Count;

									newRow[NonTranslatable.AUDITTRAIL_ACTION_COLUMN] = "Update " + auditResults[itr].ObjectType;
								}
								else
								{
									foundBeforeUpdate = false;
									newRow[NonTranslatable.AUDITTRAIL_ACTION_COLUMN] = operation.ToString() + " " + auditResults[itr].ObjectType;
								}

								for (int itr2 = 0; itr2 < auditResults[itr].atTable.Count(); itr2++)
								{
									// Only the first row of an entry gets the action text. Later
									// properties of the same entry get fresh rows without it.
									if (newRow == null)
										newRow = auditData.NewRow();

									newRow[NonTranslatable.AUDITTRAIL_NAME_COLUMN] = ObjectName;
									newRow[NonTranslatable.AUDITTRAIL_ID_COLUMN] = objectId;
									newRow[NonTranslatable.AUDITTRAIL_PROPERTYNAME_COLUMN] = auditResults[itr].atTable[itr2].PropertyName;
									// Insert carries the new value. Delete and UpdateBefore carry
									// the value as it was, so it goes in the old-value column.
									if (auditResults[itr].OperationType == (Int32)AFAuditTrail.AFOperation.Insert)
									{
										newRow[NonTranslatable.AUDITTRAIL_NEWVALUE_COLUMN] = auditResults[itr].atTable[itr2].PropertyValue;
									}
									else
									{
										newRow[NonTranslatable.AUDITTRAIL_OLDVALUE_COLUMN] = auditResults[itr].atTable[itr2].PropertyValue;
									}

									auditData.Rows.Add(newRow);
									newRow = null;
								}
							}
							else
							{
								// Pairing relies on the Update listing the same properties, in the
								// same order, as the UpdateBefore just before it.
								if (foundBeforeUpdate)
								{
									foundBeforeUpdate = false;
									for (int itr2 = 0; itr2 < auditResults[itr].atTable.Count(); itr2++)
									{
										auditData.Rows[index][NonTranslatable.AUDITTRAIL_NEWVALUE_COLUMN] = auditResults[itr].atTable[itr2].PropertyValue;
										index = index + 1;
									}
								}
								else
								{
									for (int itr2 = 0; itr2 < auditResults[itr].atTable.Count(); itr2++)
									{
										DataRow newRow = auditData.NewRow();

										newRow[NonTranslatable.AUDITTRAIL_ACTION_COLUMN] = "Update " + auditResults[itr].ObjectType;
										newRow[NonTranslatable.AUDITTRAIL_NAME_COLUMN] = ObjectName;
										newRow[NonTranslatable.AUDITTRAIL_ID_COLUMN] = objectId;
										newRow[NonTranslatable.AUDITTRAIL_PROPERTYNAME_COLUMN] = auditResults[itr].atTable[itr2].PropertyName;
										newRow[NonTranslatable.AUDITTRAIL_NEWVALUE_COLUMN] = auditResults[itr].atTable[itr2].PropertyValue;

										auditData.Rows.Add(newRow);
									}
								}
							}
						}

						// Prevent updating values in the DataTable since this is done on the back-end
						for (int columnIndex = 0; columnIndex < auditData.Columns.Count; columnIndex++)
						{
							// Columns are made read-only only when the server returned details.
							// With no details the table has its columns but stays writable.
							auditData.Columns[columnIndex].ReadOnly = true;
						}
					}
				} // asp is disposed
			} // end of lock(_piSystem.ProxyManager)

			return auditData;
		}

		/// <summary>
		/// Helper function to throw exception if audit trail is not enabled. Used for Collective scenarios
		/// </summary>
		///
		/// <param name="myPISystem">PISystem object that will be checked for set Collective and verified that set Primary is being used</param>
		/// <param name="isEnabled">Status returned by the server; zero or less means the audit trail is not available.</param>
		/// <param name="childType">Child Object Type we want to see the audit trail details for ( table attribute ) only used if isEnabled is -3</param>
		private static void AuditTrailNotEnabledHelper(PISystem myPISystem, int isEnabled, String childType = "")
		{
			// The server reports zero or a negative value when the audit trail cannot be served.
			// Any positive value means the request is allowed.
			if (isEnabled <= 0)
			{
				String ExcMsg = "";
				String source = "AuditNotEnabled";
				if (isEnabled == -1)
				{
					// Collective != null checks for collective. CollectiveMember != null checks for 2.9 server
					if (myPISystem.Collective != null && myPISystem.CollectiveMember != null && myPISystem.CollectiveMember.ServerRole != AFServerRole.Primary)
					{
						source = "";
						ExcMsg = Resources.ERR_CANNOT_SWITCH_TO_PRIMARY;
					}
					else
					{
						ExcMsg = Resources.AUDITTRAIL_NOT_ENABLED;
					}
				}
				else if (isEnabled == -2)
				{
					ExcMsg = Resources.AUDITTRAIL_NOT_ENABLED;
				}
				else if (isEnabled == -3)
				{
					// -3 names the server-side detail procedure for this child type in the
					// message.
					String spName = AFSupport.FormatString("dbo.usp_audit_{0}_details", childType);
					ExcMsg = Resources.AUDITTRAIL_NOT_ENABLED3 + spName;
				}
				else	// general error
					ExcMsg = Resources.AUDITTRAIL_NOT_ENABLED;

				throw new NotSupportedException(ExcMsg) {Source = source};
			}
		}
		/// <summary>
		/// Reuses a column if it already exists, so adding the same name twice never throws.
		/// </summary>
		private static DataColumn AddColumn(DataTable table, String columnName, Type columnType)
		{
			DataColumn column = table.Columns[columnName];

			if (column == null)
				column = table.Columns.Add(columnName, columnType);

			return column;
		}

		private DataTable GetServerResults(dcAuditTrail myAFServerAuditResults)
		{
			DataTable dataTable = new DataTable();
			dataTable.Locale = CultureInfo.InvariantCulture;
			// Newer servers return UTC times. They get both a UTC column and a local-time date
			// column; older servers only get the date column, holding the time as returned.
			if (_piSystem.ServerCompatibilityNumber >= 210000050)	/*	PI 6.5	*/
			{
				AddColumn(dataTable, NonTranslatable.AUDITTRAIL_UTC_DATE_COLUMN, typeof(DateTime)).ReadOnly = true;
			}
			AddColumn(dataTable, NonTranslatable.AUDITTRAIL_DATE_COLUMN, typeof(DateTime)).ReadOnly = true;
			AddColumn(dataTable, NonTranslatable.AUDITTRAIL_SEQVAL_COLUMN, typeof(byte[])).ReadOnly = true;
			AddColumn(dataTable, NonTranslatable.AUDITTRAIL_ACTION_COLUMN, typeof(String)).ReadOnly = true;
			AddColumn(dataTable, NonTranslatable.AUDITTRAIL_TYPE_COLUMN, typeof(String)).ReadOnly = true;
			AddColumn(dataTable, NonTranslatable.AUDITTRAIL_DATABASE_COLUMN, typeof(String)).ReadOnly = true;
			AddColumn(dataTable, NonTranslatable.AUDITTRAIL_PATH_COLUMN, typeof(String)).ReadOnly = true;
			AddColumn(dataTable, NonTranslatable.AUDITTRAIL_NAME_COLUMN, typeof(String)).ReadOnly = true;
			AddColumn(dataTable, NonTranslatable.AUDITTRAIL_ID_COLUMN, typeof(String)).ReadOnly = true;
			AddColumn(dataTable, NonTranslatable.AUDITTRAIL_USER_COLUMN, typeof(String)).ReadOnly = true;

			if (myAFServerAuditResults.atTable != null)
			{
				for (int i = 0; i < myAFServerAuditResults.atTable.Length; i++)
				{
					DataRow newRow = dataTable.NewRow();
					if (_piSystem.ServerCompatibilityNumber >= 210000050)	/*	PI 6.5	*/
					{
						newRow[NonTranslatable.AUDITTRAIL_UTC_DATE_COLUMN] = myAFServerAuditResults.atTable[i].EventTime;
						newRow[NonTranslatable.AUDITTRAIL_DATE_COLUMN] = myAFServerAuditResults.atTable[i].EventTime.ToLocalTime();
					}
					else
					{
						newRow[NonTranslatable.AUDITTRAIL_DATE_COLUMN] = myAFServerAuditResults.atTable[i].EventTime;
					}
					// Each row gets its own 10-byte copy, so rows never share a buffer with the
					// server reply or with each other.
					newRow[NonTranslatable.AUDITTRAIL_SEQVAL_COLUMN] = new byte[10];
					Buffer.BlockCopy(myAFServerAuditResults.atTable[i].SeqVal, 0, ((byte[])newRow[NonTranslatable.AUDITTRAIL_SEQVAL_COLUMN]), 0, 10);
					newRow[NonTranslatable.AUDITTRAIL_ACTION_COLUMN] = ((AFAuditTrail.AFOperation)myAFServerAuditResults.atTable[i].OperationType).ToString();
					newRow[NonTranslatable.AUDITTRAIL_TYPE_COLUMN] = myAFServerAuditResults.atTable[i].ChildType;
					newRow[NonTranslatable.AUDITTRAIL_DATABASE_COLUMN] = myAFServerAuditResults.atTable[i].MyAFDatabase;
					newRow[NonTranslatable.AUDITTRAIL_PATH_COLUMN] = myAFServerAuditResults.atTable[i].ParentPath;
					newRow[NonTranslatable.AUDITTRAIL_NAME_COLUMN] = myAFServerAuditResults.atTable[i].ChildName;
					newRow[NonTranslatable.AUDITTRAIL_ID_COLUMN] = myAFServerAuditResults.atTable[i].ChildId;
					newRow[NonTranslatable.AUDITTRAIL_USER_COLUMN] = myAFServerAuditResults.atTable[i].ChangedByName;
					dataTable.Rows.Add(newRow);

					// Servers from 2900050 on honour the page size. With maxCount 0 the check
					// never matches once a row has been added, so no rows are cut.
					if(dataTable.Rows.Count == _maxCount && _piSystem.ServerCompatibilityNumber >= 2900050)		// MaxReturned is supported in 2.9 and later
						break;
				}
                String sortOnCol = (_piSystem.ServerCompatibilityNumber >= 210000050) ?
                    NonTranslatable.AUDITTRAIL_UTC_DATE_COLUMN : NonTranslatable.AUDITTRAIL_DATE_COLUMN;
                // Sorting affects only DefaultView. Rows keep server order, and that order decides
                // the resume position below.
                dataTable.DefaultView.Sort = String.Format(CultureInfo.InvariantCulture,
                    "{0} ASC, {1} ASC",
                    sortOnCol,
					NonTranslatable.AUDITTRAIL_SEQVAL_COLUMN);

				//
				// Set the next starting time and seqval for the next
				// retrieval.
				//
				if (dataTable.Rows.Count > 0)
				{
					DataRow lastRow = dataTable.Rows[dataTable.Rows.Count - 1];

					// Resumes after the last row in server order, using the date column. For newer
					// servers that column holds local time.
					_nextStartTime = (DateTime)lastRow[NonTranslatable.AUDITTRAIL_DATE_COLUMN];
					Buffer.BlockCopy(((byte[])lastRow[NonTranslatable.AUDITTRAIL_SEQVAL_COLUMN]), 0, _nextSeqVal, 0, 10);
				}
			}

			return dataTable;
		}

		private DataTable GetFirst_Helper(AFObject item, bool includeHierarchy, AFTimeRange timeRange, int maxCount)
		{
			DataTable auditData = null;

			if (maxCount < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(maxCount), maxCount, Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
			}

			_piSystem.CheckAdminPermission();
			_piSystem.SwitchToPrimary();

			// Start Date should be smaller than End Date.
			if (timeRange.StartTime.LocalTime > timeRange.EndTime.LocalTime)
			{
				_nextStartTime = timeRange.EndTime.LocalTime;
				_endTime = timeRange.StartTime.LocalTime;
			}
			else
			{
				_nextStartTime = timeRange.StartTime.LocalTime;
				_endTime = timeRange.EndTime.LocalTime;
			}

			// A zeroed sequence value starts at the very beginning of the start time.
			for (int i = 0; i < _nextSeqVal.Length; i++)
			{
				_nextSeqVal[i] = 0;
			}

			_auditObject = item;
			_auditObjectHierarchy = includeHierarchy;

			// A new GetFirst discards all earlier page history, so GetPrevious cannot step back
			// into an earlier run.
			_results.Clear();
			dcAuditTrail auditResults = null;
			int isAuditEnabled = 1;
			lock (_piSystem.ProxyManager)
			{ /* scope of the lock */
				using (AFSerialProxy asp = _piSystem.GetProxy(false))
				{
					if (_auditObject == null)
					{	// Get audit trail for all the objects
						auditResults = asp.GetAuditTrail(_nextStartTime, _endTime, _nextSeqVal, maxCount, false, out isAuditEnabled);
					}
					else   // Get audit trail Hierarchy for the specified object ( all children + itself or just itself )
					{
						auditResults = asp.GetAuditTrailHierarchy(item.ID,
																																			(byte)AFSerialize.AFIdentityToDCTopObjects(item.Identity),
																																			includeHierarchy,
																																			_nextStartTime,
																																			_endTime,
																																			_nextSeqVal,
																																			maxCount,
																																			false,
																																			out isAuditEnabled);
					}

					//if audit trail is not enabled throw an exception
					AuditTrailNotEnabledHelper(_piSystem, isAuditEnabled);

					//
					// Get results.
					//
					if (auditResults != null)
					{
						//Set the max count to be used later when 
						// retrieving next(previous sets
						_maxCount = maxCount;

						//
						// Save the first and last timestamp with audit information.
						//
						if (auditResults.atTable != null && auditResults.atTable.Count() > 0)
						{
							// Pushes the first page's start position only when it has entries, so
							// GetNext after an empty first page reports that no records exist.
							_results.Add(new AuditTableData(_nextStartTime, _endTime, _nextSeqVal));
						}

						auditData = GetServerResults(auditResults);
					}
				}
			} // end of lock(_piSystem.ProxyManager)

			return auditData;
		}
	}
}
