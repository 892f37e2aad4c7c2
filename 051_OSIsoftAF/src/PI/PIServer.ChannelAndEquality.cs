using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Configuration;
using System.Security.Principal;

using OSIsoft.PI.Net;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Data;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Time;
using PIConfig = OSIsoft.PI.Configuration;

namespace OSIsoft.AF.PI
{
	public sealed partial class PIServer : AFObject, IAFNamedObject, IAFTimeSource, IAFChangedEvent, System.Runtime.Serialization.ISerializable, IPIPersist, IComparable<PIServer>, IEquatable<PIServer>, IBulkAnnotationSource
	{
		internal ClientChannel Channel
		{
			get
			{
				// Events raised while the channel is opened are queued and only dispatched in the
				// finally block, after the lock is released, so handlers never run while
				// SyncObject is held.
				bool restoreThreadEvents = EventQueue.InitEventItems();
				try
				{
					// Open a connection if we haven't done so yet
					lock (SyncObject)
					{
						if (_channel == null)
							AutoConnect(true, false);

						return _channel;
					}
				}
				finally
				{
					EventQueue.RaiseEventItems(restoreThreadEvents);
				}
			}
		}

		internal Server Server
		{
			get
			{
				// Double-checked creation: the Server is built outside the lock, which can open a
				// connection through Channel. The lock then only decides which instance is kept,
				// and a losing thread's instance is discarded.
				if (_server == null)
				{
					// cache the current value into a local object without blocking the entire object
					var tempServer = new Server(Channel);

					// synchronize access to the object
					lock (SyncObject)
					{
						// ensure another thread hasn't also assigned
						// the local without blocking the entire object
						if (_server == null)
						{
							_server = tempServer;
						}
					}
				}
				return _server;
			}
			set
			{
				// synchronize access to the object
				lock (SyncObject)
				{
					if (_server != value)
					{
						_server = value;
					}
				}
			}
		}

		internal void CheckDefinedByCollective()
		{
			if (Collective != null)
			{
				throw new System.InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_PISERVER_DEFINED_BY_COLLECTIVE);
			}
		}

		internal PICollectiveMember CollectiveMember
		{
			get
			{
				return Collective?.CurrentMember;
			}
		}


		internal bool NeedToConnectToServer(bool allowDirectConnect)
		{
			ClientChannel tempchannel = _channel;

			// A reconnect is needed when there is no channel, when it is closed, or when its host
			// no longer matches the configured host (case-insensitive), for example after Host was
			// changed.
			if (tempchannel == null             // never connected
				|| !tempchannel.Connected       // connection is closed
				|| !String.Equals(tempchannel.Address.Host, _connectionInfo.Host, StringComparison.OrdinalIgnoreCase))
				return true;                    // connection is to different host...  
			else
			{
				// When direct connection is allowed, a live channel to the right host is always
				// reused, even for a member of a direct-connect collective.
				if (allowDirectConnect)
					return false;

				PICollective currentCollective = this.Collective;
				if (currentCollective == null || currentCollective.IsDirectConnect == false)
					return false;//not part of collective or a shared connection
				else
					return true;//member of direct-connect collective, need to ensure we are connected through the collective mechanism
			}
		}

		internal bool IsConnectedToServer
		{
			get
			{
				ClientChannel tempchannel = _channel;
				return tempchannel != null && tempchannel.Connected;
			}
		}

		/// <summary>
		/// Throws the error if the failure timeout has not expired for the given server.  Clears
		/// the saved error from the given server if it has expired.
		/// </summary>
		private static void CheckFailedServer(ref PIServerError serverError)
		{
			PIServerError tempServerError = serverError;
			if (tempServerError != null)
			{
				// A saved error is rethrown until its timeout expires, so repeated calls fail fast
				// instead of retrying a dead server; once it has expired the error is cleared and
				// the caller may try again.
				if (!tempServerError.HasTimeoutExpired())
					throw tempServerError.Error;
				else
					ClearFailedServerError(ref serverError);
			}
		}

		/// <summary>
		/// Saves the given error into the server error.
		/// </summary>
		private static void SetFailedServerError(ref PIServerError serverError, Exception ex)
		{
			serverError = new PIServerError(DateTime.UtcNow, ex);
		}

		/// <summary>
		/// Clears the saved error of the failed server.
		/// </summary>
		private static void ClearFailedServerError(ref PIServerError serverError)
		{
			serverError = null;
		}

		/// <summary>
		/// Clears the saved error of the failed server.
		/// </summary>
		internal void ClearFailedServerError()
		{
			ClearFailedServerError(ref _serverError);
			ClearFailedServerError(ref _primaryError);
		}

		/// <summary>
		/// The host name or IP address of the PI server.
		/// </summary>
		internal string Host
		{
			get
			{
				PICollectiveMember member = CollectiveMember;
				if (member != null)
					return member.Host;
				else
				{
					// With no collective member and no explicit host, the server name doubles as
					// the host name.
					if (String.IsNullOrEmpty(_host))
						return Name;
					else
						return _host;
				}
			}
			set
			{
				// Local-host aliases are normalised to the machine name before the comparison
				// below, so setting "localhost" on a server already set to the machine name does
				// nothing.
				if (AFSupport.IsLocalHostAddress(value))
					value = System.Environment.MachineName;

				// only do work if the value is different
				if (_host != value)
				{
					// The duplicate-host check runs before the lock and before the stored
					// connection entry is changed, so a rejected host leaves both unchanged.
					if (ParentPIServersCollection != null)
					{
						// verification that we are not already using this host
						ParentPIServersCollection.CheckHost(value, this);
					}

					// synchronize access to the object
					lock (SyncObject)
					{
						// The persisted connection entry is updated together with the field, so
						// the new value outlives this instance.
						var entry = PIServersGlobal.GetConnection(ConnectionKey);
						if (entry != null)
						{
							entry.ServerPath = value;

							// update the registry
							PIServersGlobal.PIDirectoryProvider.UpdateConnection(entry);
						}
						_host = value;
					}
				}
			}
		}

		/// <summary>
		/// The port number for the PI server.
		/// </summary>
		internal int ConnectionPort
		{
			get
			{
				PICollectiveMember member = CollectiveMember;
				if (member != null)
					return member.Port;
				else
					return _port;
			}
			set
			{
				// synchronize access to the object
				lock (SyncObject)
				{
					var entry = PIServersGlobal.GetConnection(ConnectionKey);
					if (entry != null)
					{
						entry.ServerPort = value;
						// update the registry
						PIServersGlobal.PIDirectoryProvider.UpdateConnection(entry);
					}
					_port = value;
				}
			}
		}


		/// <summary>
		/// Gets or sets the <see cref="System.TimeSpan"/> value indicating connection timeout.
		/// </summary>
		internal TimeSpan ConnectionTimeout
		{
			get
			{
				// synchronize access to the object
				lock (SyncObject)
				{
					// While connected, the live channel's value is returned, which can differ from
					// the stored field.
					if (IsConnectedToServer)
						return Channel.OpenTimeout;
					else
						return _connectionTimeout;
				}
			}
			set
			{
				bool restoreThreadEvents = EventQueue.InitEventItems();
				try
				{
					// synchronize access to the object
					lock (SyncObject)
					{
						ClientChannel tempchannel = _channel;
						if (tempchannel != null)
						{
							// The new timeout is applied to the open channel, the persisted
							// binding and the field, so current and future connections both use
							// it.
							tempchannel.OpenTimeout = value;
						}

						var entry = PIServersGlobal.GetConnection(ConnectionKey);
						if (entry != null && entry.Binding != null)
						{
							entry.Binding.OpenTimeout = value;
							// update the registry
							PIServersGlobal.PIDirectoryProvider.UpdateConnection(entry);
						}
						_connectionTimeout = value;
					}
				}
				finally
				{
					EventQueue.RaiseEventItems(restoreThreadEvents);
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="System.TimeSpan"/> value indicating server communication timeout.
		/// </summary>
		internal TimeSpan OperationTimeout
		{
			get
			{
				// synchronize access to the object
				lock (SyncObject)
				{
					if (IsConnectedToServer)
						return Channel.OperationTimeout;
					else
						return _operationTimeout;
				}
			}
			set
			{
				bool restoreThreadEvents = EventQueue.InitEventItems();
				try
				{
					// synchronize access to the object
					lock (SyncObject)
					{
						ClientChannel tempchannel = _channel;
						if (tempchannel != null)
							tempchannel.OperationTimeout = value;

						var entry = PIServersGlobal.GetConnection(ConnectionKey);
						if (entry != null && entry.Binding != null)
						{
							entry.Binding.OperationTimeout = value;
							PIServersGlobal.PIDirectoryProvider.UpdateConnection(entry);
						}
						_operationTimeout = value;
					}
				}
				finally
				{
					EventQueue.RaiseEventItems(restoreThreadEvents);
				}
			}
		}

		#region DebugOut

		[System.Diagnostics.Conditional("DEBUG")]
		private void DebugOut(string method)
		{
		}

		#endregion

		internal bool UsesLegacySecurityModel()
		{
			bool usesLegacy = false;
			Version currentVersion = null;
			// An unparsable or missing version counts as not legacy; only parsed versions below
			// 3.4.380 return true.
			if (Version.TryParse(ServerVersion, out currentVersion) && currentVersion != null)
			{
				Version firstVersionWithNewSecurity = new Version(3, 4, 380);  //Uses new security
				usesLegacy = currentVersion < firstVersionWithNewSecurity;
			}
			return usesLegacy;
		}

		internal StreamAttributeIdentifier GetStreamAttributeIdentifier(string attributeName)
		{
			LoadPointAttributes();

			StreamAttributeIdentifier result;
			// The lookup ignores case; an unknown name gives null rather than throwing.
			if (_pointAttributes.TryGetValue(attributeName, out result))
				return result;

			return null;
		}

		internal IList<StreamAttributeIdentifier> GetStreamAttributeIdentifiers(IEnumerable<string> attributeNames)
		{
			// Null input and an input where no name resolves both give null, never an empty list,
			// and unknown names are skipped silently.
			if (attributeNames == null)
				return null;

			var results = new List<StreamAttributeIdentifier>();

			foreach (var attributeName in attributeNames)
			{
				var attribute = GetStreamAttributeIdentifier(attributeName);
				if (attribute != null)
					results.Add(attribute);
			}

			if (results.Count > 0)
				return results;

			return null;
		}

		private void LoadPointAttributes()
		{
			// The dictionary is built outside the lock, and _pointAttributeNames is the "loaded"
			// flag. Under the lock, whichever thread finishes first publishes its result and later
			// results are dropped. _pointAttributes must be assigned before the names list,
			// because readers test the names.
			if (_pointAttributeNames == null)
			{
				// Allocate a new list. Any thread reading the current list
				// to perform an access will get a {Get|Set}Attribute exception
				var pointAttributes = new Dictionary<string, StreamAttributeIdentifier>(StringComparer.OrdinalIgnoreCase);

				// Set up base attributes from OSIsoft.PI.Net.StreamAttributes
				pointAttributes.Add("ptclassname", StreamAttributes.GetAttributeIdentifier(StreamAttribute.PointClassName));
				// Adding the same key twice throws, so point classes must not add these three base
				// names again; "newtag" below is guarded for that reason.
				pointAttributes.Add("ptclassid", StreamAttributes.GetAttributeIdentifier(StreamAttribute.PointClassID));
				pointAttributes.Add("ptclassrev", StreamAttributes.GetAttributeIdentifier(StreamAttribute.PointClassRev));

				foreach (PIPointClass pointClass in PointClasses)
				{
					pointClass.LoadPointAttributes(pointAttributes);
				}

				//For tags with multiple pt:Source sets, we see differences in the 'NewTag' attribute for each set. Add the value found
				//for set 0 to the set of base attributes since its useful to consider it when determining singleton status of a point.
				if (!pointAttributes.ContainsKey("newtag"))
					pointAttributes.Add("newtag", StreamAttributes.GetAttributeIdentifier(StreamAttribute.NewTag));

				// synchronize access to the object
				lock (SyncObject)
				{
					// ensure another thread hasn't also updated cache
					// without blocking the entire object
					if (_pointAttributeNames == null)
					{
						// Assign the dictionary of attributes
						// Another thread looking for attributes will not be blocked
						_pointAttributes = pointAttributes;

						// Allocate a new list of attribute names.
						_pointAttributeNames = new List<string>(_pointAttributes.Keys);
						// Sort the attributes - this should make the Headings
						// come out with a stable order
						_pointAttributeNames.Sort(StringComparer.OrdinalIgnoreCase);
					}
				}
			}
		}

		private static void VerifyRequiredColumns(IList<string> headings)
		{
			// A null or empty heading list is rejected outright.
			if (headings != null && headings.Count > 0)
			{
				IList<AFCsvColumn> reqeustedHeadings;

				// This indicates a legacy style csv - PointColumn is using tag instead of name
				if (headings.Contains("tag", StringComparer.OrdinalIgnoreCase) && !(headings.Contains("Name", StringComparer.OrdinalIgnoreCase)))
				{
					reqeustedHeadings = PIPoint.GetLegacyRequiredCsvColumns();
				}
				else
				{
					//csv format is not legacy
					reqeustedHeadings = PIPoint.GetRequiredCsvColumns();
				}

				if (reqeustedHeadings != null)
				{
					foreach (object attrName in reqeustedHeadings)
					{
						if (attrName != null)
						{
							string attrString = attrName.ToString();
							if (!String.IsNullOrEmpty(attrString))
							{
								// skip tag selected column check
								if (String.Equals(attrString, CSV_SELECTED_COL, StringComparison.OrdinalIgnoreCase) ||
									String.Equals(attrString, CSV_SELECTED_COL_SHORT_WITHSPACE, StringComparison.OrdinalIgnoreCase))
									continue;

								bool isAvailable = false;
								foreach (var heading in headings)
								{
									if (String.Equals(attrString, heading, StringComparison.OrdinalIgnoreCase))
									{
										isAvailable = true;
										break;
									}
								}

								if (!isAvailable)
								{
									throw new System.InvalidOperationException(
										AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_REQUIRED_HEADING_NOT_FOUND, attrString));
								}
							}
						}
					}
				}
			}
			else
			{
				throw new System.InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_NO_REQUIRED_HEADINGS_FOUND);
			}
		}

		#region  IComparable<PIServer> Members

		int IComparable<PIServer>.CompareTo(PIServer other)
		{
			// We want the default PI server to be first, so if obj is null, 
			// return that 'this' is higher in the sort order (this=1)
			if (other == null)
				return 1;

			// Two servers compare by ID only when both have a channel; if either lacks one, both
			// fall back to a culture-sensitive, case-insensitive name comparison, so the ordering
			// depends on connection state.
			if (_channel != null && other._channel != null)
			{
				// if we are in a list, ID is set, otherwise _channel is null
				return this.ID.CompareTo(other.ID);
			}
			else
			{

				// if we are not in a list, ID is _not_ set, use the name
				return String.Compare(this.Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
			}

		}

		#endregion

		#region IEquatable<PIServer> Members

		/// <summary>
		/// Returns whether two PIServer objects are the same.
		/// </summary>
		/// <param name="obj">The PIServer to compare for equality.</param>
		/// <returns>Whether or not the objects are equal.</returns>
		public bool Equals(PIServer obj)
		{
			// Any exception thrown while reading either ID is swallowed and treated as "not
			// equal", so Equals never throws.
			try
			{
				if (obj == null)
					return false;

				return this.ID.Equals(obj.ID);
			}
			catch
			{
			}
			return false;
		}

		#endregion

		/// <summary>
		/// Returns whether two PIServer objects are the same.
		/// </summary>
		/// <param name="obj">The PIServer to compare for equality.</param>
		/// <returns>Whether or not the objects are equal.</returns>
		public override bool Equals(object obj)
		{
			return Equals(obj as PIServer);
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
		/// </returns>
		[System.Diagnostics.DebuggerStepThrough]
		public override int GetHashCode()
		{
			// The hash uses the same ID as Equals, which keeps equal servers in the same hash
			// bucket; changing either member requires changing the other.
			return ID.GetHashCode();
		}

		/// <summary>
		/// Compares two PIServer objects for equality.
		/// </summary>
		/// <param name="lhs">Left hand side of ==.</param>
		/// <param name="rhs"></param>
		/// <returns>Whether the two objects are the same or not.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator ==(PIServer lhs, PIServer rhs)
		{
			// Reference checks come first so that == and != never call Equals on a null left
			// operand; two nulls are equal.
			if (ReferenceEquals(lhs, null))
				return ReferenceEquals(rhs, null);

			return lhs.Equals(rhs);
		}

		/// <summary>
		/// Determined if two PIServer objects are different.
		/// </summary>
		/// <param name="lhs">Left hand side of !=.</param>
		/// <param name="rhs"></param>
		/// <returns>Whether the two objects are different or not.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator !=(PIServer lhs, PIServer rhs)
		{
			if (ReferenceEquals(lhs, null))
				return !ReferenceEquals(rhs, null);

			return !lhs.Equals(rhs);
		}

		#region ISerializable Members

		/// <summary>
		/// Populates a <see cref="System.Runtime.Serialization.SerializationInfo"/> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="System.Runtime.Serialization.StreamingContext"/>) for this serialization.</param>
		[System.Security.SecurityCritical]
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
		void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null) return;
			// Only the persist string is serialized, and deserialization goes through
			// PIPersistSerializationHelper rather than this type.
			info.SetType(typeof(PIPersistSerializationHelper));
			PIPersistSerializationHelper.AddPersistString(info, Persist());
		}

		#endregion

		/// <summary>
		/// String for use with Persist()
		/// </summary>
		/// <returns></returns>
		public override string Persist()
		{
			// Create global database reference
			string persistString = InvariantCultureFormat("{0}\\{1}", 2,
				AFGlobalRestorer.EscapeString(EncodeName(AFEncodeType.IDThenName, false)));

			// This GUID marks the chunk as a PIServer reference, and restoring depends on it, so
			// it must not change.
			return AFGlobalRestorer.CreatePersistenceChunk("D52BC2AA-8493-415A-A6EA-D2D97228F352", persistString);	// Persist as a PIServer object
		}
		internal static Dictionary<string, long> PIIdentitiesToExcludeOnExport
		{
			get
			{
				// A new dictionary is built on every access, so callers may change it freely. The
				// lookup ignores case.
				var excludeList = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);

				excludeList.Add(OSIsoft.AF.Properties.NonTranslatable.PIIDENTITY_PIUserIncompatibleName, 3);
				excludeList.Add(OSIsoft.AF.Properties.NonTranslatable.PIIDENTITY_PIGroupIncompatibleName, 4);
				return excludeList;
			}
		}

		/// <summary>
		/// Populates the target server collective with CSV data from the specified stream. 
		/// </summary>
		/// <param name="importMode">Specifies how objects in the CSV are imported. Please see <see cref="PIImportMode"/> for more details.</param>
		/// <param name="culture">An optional parameter to specify the culture to parse the csv data with. By default, the current culture will be used.</param>
		/// <param name="csvData">The in-memory CSV data to use for import.</param>
		/// <param name="handler">An optional parameter to provide a handler to subscribe to import progress percentage change event notification.</param>
		/// <returns>The number of objects imported.</returns>
		public int ImportCsv(PIImportMode importMode, CultureInfo culture, string csvData, EventHandler<AFProgressEventArgs> handler)
		{
			// Null or empty text imports nothing and returns 0.
			if (!string.IsNullOrEmpty(csvData))
			{
				// Text with a line break, or text that names no existing file, is parsed as CSV
				// content; other text is opened as a file path.
				if (csvData.Contains("\n") || !System.IO.File.Exists(csvData))
				{
					using (System.IO.StringReader inputStringReader = new System.IO.StringReader(csvData))
					using (Microsoft.VisualBasic.FileIO.TextFieldParser textFieldParser = new Microsoft.VisualBasic.FileIO.TextFieldParser(inputStringReader))
					{
						return ImportCsv(importMode, culture, textFieldParser, handler);
					}
				}
				else
				{
					// The input string names an existing file
					var textFieldParser = new Microsoft.VisualBasic.FileIO.TextFieldParser(csvData);
					// The TextFieldParser(string) constructor takes its single string argument as a
					// file path; unlike the in-memory branch, the parser is not disposed here.
					return ImportCsv(importMode, culture, textFieldParser, handler);
				}
			}

			return 0;
		}


		/// <summary>
		/// Populates the target server collective with CSV data from the specified stream. 
		/// </summary>
		/// <param name="importMode">Specifies how objects in the CSV are imported. Please see <see cref="PIImportMode"/> for more details.</param>
		/// <param name="culture">An optional parameter to specify the culture to parse the csv data with. By default, the current culture will be used.</param>
		/// <param name="csvStream">The stream of CSV data to use for import.</param>
		/// <param name="handler">An optional parameter to provide a handler to subscribe to import progress percentage change event notification.</param>
		/// <returns>The number of objects imported.</returns>
		public int ImportCsv(PIImportMode importMode, CultureInfo culture, System.IO.Stream csvStream, EventHandler<AFProgressEventArgs> handler)
		{
			// Parse the CSV file
			Microsoft.VisualBasic.FileIO.TextFieldParser parser = new Microsoft.VisualBasic.FileIO.TextFieldParser(csvStream);
			return ImportCsv(importMode, culture, parser, handler);
		}
	}
}
