/*
 * Links an output port on one element to an input port on another inside a model, and handles the
 * connection's change tracking, lookup, ordering and import/export. The four stored Guids are the
 * lasting identity of the link. The element and port objects are caches that LoadSource and
 * LoadDestination fill on demand and drop again when they go stale. UpdateHeaderImplementation
 * takes IDs from incoming headers and clears the cache of whichever side changed, and GetChanges
 * writes the IDs back into a dcConnection on the model's change list. Equality defers to the base
 * class, while ordering compares display strings built from the resolved ports.
 */
using System;
using System.Security.Permissions;

using OSIsoft.AF;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Data;
using OSIsoft.AF.Search;

namespace OSIsoft.AF.Modeling
{
    [Serializable()]
	public sealed class AFConnection : AFObject, IComparable<AFConnection>, IEquatable<AFConnection>
	{
        #region Private members

		/// <summary>
		/// These four Guids are the stored identity of the link, and Guid.Empty means no element or
		/// port on that side; the object fields below are only caches resolved from them.
		/// </summary>
		private Guid _sourceID;
		private Guid _sourcePortID;
		private Guid _destinationID;
		private Guid _destinationPortID;
		/// <summary>
		/// Taken from the parent AFConnections in the constructor; it stays null when the parent
		/// collection is of any other type.
		/// </summary>
		private AFModel _model;
		/// <summary>
		/// True once Initialize or a lookup has filled the source cache for the current IDs;
		/// setting it false makes the next LoadSource look the objects up again.
		/// </summary>
		private bool _sourceLoaded;
		private AFBaseElement _source;
		private AFPort _sourcePort;
		private bool _destinationLoaded;
		private AFBaseElement _destination;
		private AFPort _destinationPort;

        #endregion

        #region Constants

        /// <summary>
        /// The XML column names double as keys in CsvColumnDictionary, which maps each one to its
        /// Connection-prefixed CSV column below.
        /// </summary>
        internal const string XML_SOURCE_COL = "Source";
		internal const string XML_SOURCEPORT_COL = "SourcePort";
		internal const string XML_DESTINATION_COL = "Destination";
		internal const string XML_DESTINATIONPORT_COL = "DestinationPort";

        /// <summary>
        /// Used as the object-type label of the four connection columns that GetCsvColumns adds.
        /// </summary>
        internal const string CSV_OBJECT_TYPE = "Connection";
        internal const string CSV_SOURCE_COL = "ConnectionSource";
        internal const string CSV_SOURCEPORT_COL = "ConnectionSourcePort";
        internal const string CSV_DESTINATION_COL = "ConnectionDestination";
        internal const string CSV_DESTINATIONPORT_COL = "ConnectionDestinationPort";

        /// <summary>
        /// Built on first use by CsvColumnDictionary and shared by all instances.
        /// </summary>
        private static System.Collections.Specialized.StringDictionary _csvColNameDictionary;

        #endregion

        #region Private methods

		/// <summary>
		/// Lets the base fill the common header fields, then copies the four IDs; the header is
		/// appended only when changes is a dcModel, so for any other change object it is built and
		/// then dropped.
		/// </summary>
		internal override void GetChanges(
			OSIsoft.AF.Service.IdcObjectData changes,
			OSIsoft.AF.Service.IdcObjectHeader header,
            AFCollection parentCollection = null,
            int idx = 0)
		{
			OSIsoft.AF.Service.dcConnection myHeader = new OSIsoft.AF.Service.dcConnection();
			base.GetChanges(changes, myHeader, parentCollection, idx);
			myHeader.SourceID = _sourceID;
			myHeader.SourcePortID = _sourcePortID;
			myHeader.DestinationID = _destinationID;
			myHeader.DestinationPortID = _destinationPortID;
			OSIsoft.AF.Service.dcModel myChanges = changes as OSIsoft.AF.Service.dcModel;
			if (myChanges != null)
				myChanges.ConnectionList.Add(myHeader);
		}

		/// <summary>
		/// Each side is handled on its own, so a new DestinationPortID clears only the destination
		/// cache and leaves a resolved source in place; either change marks the update as local.
		/// </summary>
		internal override bool UpdateHeaderImplementation(
			OSIsoft.AF.Service.IdcObjectData data,
			OSIsoft.AF.Service.IdcObjectHeader header)
		{
			bool updateLocal = base.UpdateHeaderImplementation(data, header);
			OSIsoft.AF.Service.dcConnection myData = header as OSIsoft.AF.Service.dcConnection;
			if (myData != null)
			{
				if (_sourceID != myData.SourceID || _sourcePortID != myData.SourcePortID)
				{
					AFObject.SetBool(ref updateLocal);
					_sourceLoaded = false;
					_source = null;
					_sourcePort = null;
					_sourceID = myData.SourceID;
					_sourcePortID = myData.SourcePortID;
				}

				if (_destinationID != myData.DestinationID || _destinationPortID != myData.DestinationPortID)
				{
					AFObject.SetBool(ref updateLocal);
					_destinationLoaded = false;
					_destination = null;
					_destinationPort = null;
					_destinationID = myData.DestinationID;
					_destinationPortID = myData.DestinationPortID;
				}

				// Runs even when no ID changed, to reset a side whose cache is marked loaded but
				// is missing an object its ID says should exist.
				this.CheckReloadPorts();
			}

			return updateLocal;
		}

        #endregion

        #region Storage properties

        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.Connection; }
        }

        internal override bool StorageForIsDeleted { get; set; }

        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The model comes from the parent collection, so Model and Database depend on the
        /// connection being created inside an AFConnections collection.
        /// </summary>
        internal AFConnection(
			AFCollection parentCollection,
			Guid id)
			: base(parentCollection, id)
		{
			AFConnections myParentCollection = parentCollection as AFConnections;
			if (myParentCollection != null)
				_model = myParentCollection.Model;
		}

		/// <summary>
		/// Marks both sides loaded so no lookup happens; a null port leaves that side's IDs and
		/// caches untouched, while a non-null port fills the element, the port and both IDs from
		/// it.
		/// </summary>
		internal void Initialize(
			AFPort sourcePort,
			AFPort destinationPort)
		{
			_sourceLoaded = true;
			if (sourcePort != null)
			{
				_source = sourcePort.Element;
				_sourcePort = sourcePort;
				_sourceID = sourcePort.Element.ID;
				_sourcePortID = sourcePort.ID;
			}
			_destinationLoaded = true;
			if (destinationPort != null)
			{
				_destination = destinationPort.Element;
				_destinationPort = destinationPort;
				_destinationID = destinationPort.Element.ID;
				_destinationPortID = destinationPort.ID;
			}
		}

        #endregion

        #region IComparable implementation

        /// <summary>
        /// Accepts only an object of this type or one related to it by inheritance, then defers to
        /// the typed overload; a null argument returns 1, so null sorts first.
        /// </summary>
        public override int CompareTo(object obj)
        {
            if (obj == null)
                return 1;

            if (GetType() != obj.GetType() && !GetType().IsSubclassOf(obj.GetType())
                                           && !obj.GetType().IsSubclassOf(GetType()))
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_TYPE_MISMATCH, obj.GetType(), GetType()), "obj");
            }
            return this.CompareTo(obj as AFConnection);
        }

        #endregion

        #region IComparable<AFConnection> Members

        /// <summary>
        /// Compares the ToString texts case-insensitively in the current culture, so two distinct
        /// connections whose port texts differ only in case compare as 0 even though their IDs
        /// differ.
        /// </summary>
        public int CompareTo(AFConnection obj)
        {
            if (obj == null)
                return 1;

            return String.Compare(this.ToString(), obj.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }

        #endregion

        #region IEquatable<AFConnection> Members

        /// <summary>
        /// Equality is left to the base class, while the hash code is taken from ID.
        /// </summary>
        public bool Equals(AFConnection obj)
        {
            return base.Equals(obj);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as AFConnection);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        #endregion

        #region Public properties

        public AFDatabase Database
        { 
			[System.Diagnostics.DebuggerStepThrough]
			get { return Model.Database; }
		}

        public AFModel Model
        { 
			[System.Diagnostics.DebuggerStepThrough]
			get { return _model; }
		}

		/// <summary>
		/// Every read calls LoadSource, which checks the cached element again against deletion, ID
		/// and query date before returning it.
		/// </summary>
		public AFBaseElement Source
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				this.LoadSource();
				return _source;
			}
		}

		/// <summary>
		/// Reading Source first makes LoadSource refresh _sourcePort as well, so a port is returned
		/// only when its element resolves.
		/// </summary>
		public AFPort SourcePort
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				if (this.Source != null)
					return _sourcePort;
				else
					return null;
			}
		}

        public AFBaseElement Destination
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				this.LoadDestination();
				return _destination;
			}
		}

		public AFPort DestinationPort
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				if (this.Destination != null)
					return _destinationPort;
				else
					return null;
			}
		}

		/// <summary>
		/// A missing port is replaced by a resource message. This text is also the friendly name
		/// and the sort key used by CompareTo.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public override string ToString()
		{
			return AFSupport.FormatString(
				Properties.Resources.FMT_Connection,
				(this.SourcePort != null)? this.SourcePort.ToString(this.Model): Properties.Resources.MSG_NO_SOURCE,
				(this.DestinationPort != null)? this.DestinationPort.ToString(this.Model): Properties.Resources.MSG_NO_DESTINATION);
		}

        #endregion

        #region Operators

        /// <summary>
        /// Two null operands are equal, and a null left operand equals only a null right operand.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
		public static bool operator ==(AFConnection lhs, AFConnection rhs)
		{
			if (Object.ReferenceEquals(lhs, null))
				return Object.ReferenceEquals(rhs, null);

			return lhs.Equals(rhs);
		}

		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator !=(AFConnection lhs, AFConnection rhs)
		{
			if (Object.ReferenceEquals(lhs, null))
				return !Object.ReferenceEquals(rhs, null);

			return !lhs.Equals(rhs);
		}

		/// <summary>
		/// A null left operand is less than any non-null operand, which matches CompareTo returning
		/// 1 when its argument is null.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator <(AFConnection lhs, AFConnection rhs)
		{
			if (Object.ReferenceEquals(lhs, null))
				return !Object.ReferenceEquals(rhs, null);

			return lhs.CompareTo(rhs) < 0;
		}

		/// <summary>
		/// A null left operand is always less than or equal to the right operand, whether or not
		/// that is null.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator <=(AFConnection lhs, AFConnection rhs)
		{
			if (Object.ReferenceEquals(lhs, null))
				return true;

			return lhs.CompareTo(rhs) <= 0;
		}

		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator >(AFConnection lhs, AFConnection rhs)
		{
			if (Object.ReferenceEquals(lhs, null))
				return false;

			return lhs.CompareTo(rhs) > 0;
		}

		/// <summary>
		/// A null left operand counts as greater than or equal to the right operand only when the
		/// right operand is also null.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator >=(AFConnection lhs, AFConnection rhs)
		{
			if (Object.ReferenceEquals(lhs, null))
				return Object.ReferenceEquals(rhs, null);

			return lhs.CompareTo(rhs) >= 0;
		}

        #endregion

        #region Internal and protected methods

        /// <summary>
        /// Connections have no name of their own, so only FriendlyName encoding yields text (the
        /// ToString form); every other encoding returns null.
        /// </summary>
        internal override String GetEncodedName(AFEncodeType encodeType, bool inLoad)
		{
			if (encodeType == AFEncodeType.FriendlyName)
				return ToString();
			return null;
		}

		protected override void ValidateNameInParentCollection(String newName)
        {
            // connections don't have names
        }

		protected override void ChangeItemName(String oldName, String newName, bool force, bool inLoad)
        {
            // connections don't have names
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns the owner of the parent collection when that owner is an AFCase, and null
        /// otherwise.
        /// </summary>
        internal AFCase ParentCase
        {
            get { return this.ParentCollection<AFConnections>().ParentObject as AFCase; }
        }

        #endregion

        #region Private methods

		/// <summary>
		/// For example, with _sourceLoaded true, _sourceID set and _source null, the source side is
		/// reset to unloaded so the next Source read tries the lookup again.
		/// </summary>
		private void CheckReloadPorts()
		{
			if (_sourceLoaded)
			{
				if ((_source == null && _sourceID != Guid.Empty) ||
					(_sourcePort == null && _sourcePortID != Guid.Empty))
				{
					_source = null;
					_sourcePort = null;
					_sourceLoaded = false;
				}
			}

			if (_destinationLoaded)
			{
				if ((_destination == null && _destinationID != Guid.Empty) ||
					(_destinationPort == null && _destinationPortID != Guid.Empty))
				{
					_destination = null;
					_destinationPort = null;
					_destinationLoaded = false;
				}
			}
		}

		/// <summary>
		/// First discards the cache if the element or port is deleted, no longer matches its stored
		/// ID, or was read at a different query date than this connection. When unloaded, it
		/// searches the PI system at that date, falls back to the parent case's elements, and then
		/// takes the port from the element's Ports. Loaded is set before the lookup, so a lookup
		/// that finds nothing leaves the side loaded with empty caches.
		/// </summary>
		private void LoadSource()
		{
			AFTime queryDate = AFVersion.GetQueryDate(this);
			if ((_source != null && (_source.IsDeleted || _source.ID != _sourceID)) ||
				(_sourcePort != null && (_sourcePort.IsDeleted || _sourcePort.ID != _sourcePortID)) ||
				AFVersion.GetQueryDate(_source) != queryDate)
			{
				_source = null;
				_sourcePort = null;
				_sourceLoaded = false;
			}

			if (!_sourceLoaded)
			{
				_sourceLoaded = true;
				if (_sourceID != Guid.Empty)
				{
					_source = OSIsoft.AF.Asset.AFElement.FindElement(this.PISystem, _sourceID, queryDate);
					if (_source == null)
					{
						AFCase myCase = ParentCase;
						if (myCase != null)
							_source = myCase.Elements[_sourceID];
					}
				}

				// A port is resolved only through its element, so with no element found the port
				// cache stays null.
				if (_source != null && _sourcePortID != Guid.Empty)
				{
					_sourcePort = _source.Ports[_sourcePortID];
				}
			}
		}

		/// <summary>
		/// Mirrors LoadSource for the destination side, with the same invalidation checks and the
		/// same case fallback.
		/// </summary>
		private void LoadDestination()
		{
			AFTime queryDate = AFVersion.GetQueryDate(this);
			if ((_destination != null && (_destination.IsDeleted || _destination.ID != _destinationID)) ||
				(_destinationPort != null && (_destinationPort.IsDeleted || _destinationPort.ID != _destinationPortID)) ||
				AFVersion.GetQueryDate(_destination) != queryDate)
			{
				_destination = null;
				_destinationPort = null;
				_destinationLoaded = false;
			}

			if (!_destinationLoaded)
			{
				_destinationLoaded = true;
				if (_destinationID != Guid.Empty)
				{
					_destination = OSIsoft.AF.Asset.AFElement.FindElement(this.PISystem, _destinationID, queryDate);
					if (_destination == null)
					{
						AFCase myCase = ParentCase;
						if (myCase != null)
							_destination = myCase.Elements[_destinationID];
					}
				}

				if (_destination != null && _destinationPortID != Guid.Empty)
				{
					_destinationPort = _destination.Ports[_destinationPortID];
				}
			}
		}

		/// <summary>
		/// Matches on both the port ID and its element's ID and uses only the stored Guids, so no
		/// lookup is triggered; a port without an element never matches.
		/// </summary>
		internal Boolean UsesPort(AFPort port)
		{
			if (port.Element != null)
			{
				if ((port.ID == _sourcePortID && port.Element.ID == _sourceID) ||
					(port.ID == _destinationPortID && port.Element.ID == _destinationID))
				{
					return true;
				}
			}
			return false;
		}

        #endregion

        #region CSV support

        /// <summary>
        /// Maps the four plain XML column names to their Connection-prefixed CSV names on first
        /// access.
        /// </summary>
        internal static System.Collections.Specialized.StringDictionary CsvColumnDictionary
        {
            get
            {
                if (_csvColNameDictionary == null)
                {
                    _csvColNameDictionary = new System.Collections.Specialized.StringDictionary();
                    _csvColNameDictionary[XML_SOURCE_COL] = CSV_SOURCE_COL;
                    _csvColNameDictionary[XML_SOURCEPORT_COL] = CSV_SOURCEPORT_COL;
                    _csvColNameDictionary[XML_DESTINATION_COL] = CSV_DESTINATION_COL;
                    _csvColNameDictionary[XML_DESTINATIONPORT_COL] = CSV_DESTINATIONPORT_COL;

                }
                return _csvColNameDictionary;
            }
        }

        /// <summary>
        /// Appends the four connection columns after the standard object columns, typing each
        /// source or destination column as AFBaseElement and each port column as AFPort.
        /// </summary>
        internal static AFCsvColumns GetCsvColumns()
        {
            AFCsvColumns cols = AFObject.GetStandardCsvColumns(true);
            if (cols == null)
                cols = new AFCsvColumns();

            if (cols != null)
            {
                cols.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, CSV_SOURCE_COL, Properties.Resources.CSVCOL_DESC_CONN_SOURCE, typeof(AFConnection), typeof(AFBaseElement)));
                cols.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, CSV_SOURCEPORT_COL, Properties.Resources.CSVCOL_DESC_CONN_SOURCEPORT, typeof(AFConnection), typeof(AFPort)));
                cols.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, CSV_DESTINATION_COL, Properties.Resources.CSVCOL_DESC_CONN_DESTINATION, typeof(AFConnection), typeof(AFBaseElement)));
                cols.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, CSV_DESTINATIONPORT_COL, Properties.Resources.CSVCOL_DESC_CONN_DESTINATIONPORT, typeof(AFConnection), typeof(AFPort)));

                cols.SetType(typeof(AFConnection));
            }
            return cols;
        }

        /// <summary>
        /// A connection whose element or port on either side cannot be resolved is left out of the
        /// export.
        /// </summary>
        internal override Boolean ExportSkip(AFExportInfo exportInfo)
        {
            // skip the connection if any element is null
            if (this.Source == null || this.SourcePort == null || this.Destination == null || this.DestinationPort == null)
                return true;
            return false;
        }

        /// <summary>
        /// CSV rows first carry the parent model's path and ID and the identity, then the
        /// connection columns, and end with ExportFinishCurrentLine. For XML, colDict stays null
        /// and the plain column names are passed to GetColumnName.
        /// </summary>
        internal override void ExportCore(AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);

            System.Collections.Specialized.StringDictionary colDict = null;
            if (exportInfo.UseCSV)
                colDict = CsvColumnDictionary;

            if (exportInfo.UseCSV)
            {
                AFModel model = this.Model;
                if (model != null && !model.IsDeleted)
                {
                    exportInfo.ExportStringValue(CSV_PARENT_COL, model.PrimaryPathFromDatabase);
                    exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, System.Xml.XmlConvert.ToString(model.ID));
                }
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, this.Identity.ToString());
            }

            if (this.Source != null)
            {
                // The element path is written relative to the model; for CSV a leading ".\" is
                // removed, so ".\Pump1" is written as "Pump1".
                string elementPathString = this.Source.FullPathName(AFEncodeType.Name, (AFObject)this.Model, false, false);
                if (exportInfo.UseCSV && elementPathString.StartsWith(".\\", StringComparison.OrdinalIgnoreCase))
                    elementPathString = elementPathString.Substring(".\\".Length);
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDict, XML_SOURCE_COL), elementPathString);
            }

            if (this.SourcePort != null)
            {
                // Ports are written by name, not by ID.
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDict, XML_SOURCEPORT_COL), this.SourcePort.Name);
            }

            if (this.Destination != null)
            {
                string elementPathString = this.Destination.FullPathName(AFEncodeType.Name, (AFObject)this.Model, false, false);
                if (exportInfo.UseCSV && elementPathString.StartsWith(".\\", StringComparison.OrdinalIgnoreCase))
                    elementPathString = elementPathString.Substring(".\\".Length);
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDict, XML_DESTINATION_COL), elementPathString);
            }

            if (this.DestinationPort != null)
            {
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDict, XML_DESTINATIONPORT_COL), this.DestinationPort.Name);
            }

            if (exportInfo.UseCSV)
            {
                exportInfo.ExportFinishCurrentLine((AFObject)this);
            }
        }

        /// <summary>
        /// Existing connections are not updated from CSV, so after the base update a CSV import
        /// that has a progress handler only receives a message that the update was skipped.
        /// </summary>
        internal override void ImportNodeUpdate(AFImportInfo importInfo, String newName, System.Collections.IDictionary nodeValues)
        {
            base.ImportNodeUpdate(importInfo, newName, nodeValues);

            // Since connections can not be modified via csv export, we notify the user any attempt to update an existing element should be skipped
            if (importInfo != null && importInfo.UseCSV && importInfo.HasEventHandler)
            {
                AFProgressEventArgs progArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, this.Identity, this.ID,
                    AFSupport.FormatString(Properties.Resources.MSG_SKIPPING_PROCESSING_UPDATES_NOT_ALLOWED, this.IdentityString, this.ToString()));
                importInfo.RaiseProgressEvent(this, progArgs);
            }
        }

        #endregion
	}
}
