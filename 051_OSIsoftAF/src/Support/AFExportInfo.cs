using System;
using System.Xml;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.PI;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Support
{
	/// <summary>
	/// One instance carries the options, writer and growing lists for a single export; its counters
	/// and lists are never reset here, except that bad positions are cleared when a line is
	/// finished and objects can be removed from the recursion list.
	/// </summary>
	internal class AFExportInfo
	{
		/// <summary>
		/// Bit-combined export options; every flag property below tests bits of this value, so
		/// assigning Mode changes them all at once.
		/// </summary>
		private PIExportMode _mode;
        /// <summary>
        /// Only the writer for the chosen format is assigned by the constructor; the other stays
        /// null, and the assigned one is null too if the passed object is not of that type.
        /// </summary>
        private AFCsvWriter _csvWriter;
        private XmlWriter _writer;
        private EventHandler<AFProgressEventArgs> _eventHandler;                // for throwing our own AF progress events
        /// <summary>
        /// Start and end of the export time range, stored for callers and exposed read-only.
        /// </summary>
        private AFTime _startTime;
        private AFTime _endTime;
        /// <summary>
        /// Maps a type's short name to an AFCollectionList of objects of that type; it is created
        /// on the first AddToExportList call and seeded with null placeholders in a fixed key
        /// order.
        /// </summary>
        private ListDictionary _exportList;
        /// <summary>
        /// Security ids already recorded; the HashSet makes AddToExportSecurityIdList report
        /// repeats as false.
        /// </summary>
        private HashSet<long> _exportSecurityIdList;
        /// <summary>
        /// Created case-insensitive on the first mapped heading, so lookups by original heading
        /// ignore letter case.
        /// </summary>
        private ListDictionary _mappedHeadings;                                 // mapping exported heading to another column heading
        /// <summary>
        /// Objects are added when entered and taken out by RemoveFromRecurseList, so a hit in
        /// RecurseListContains means the object is already being processed higher up.
        /// </summary>
        private AFCollectionList<AFObject> _recurseList;                        // remember objects being part of an unfinished recursion

        /// <summary>
        /// Null means no restriction; the list is consulted only in CSV mode, by IsExportingType.
        /// </summary>
        private IList<Type> _objectTypesToExport;

        private int _exportedCount;	                    // used to tell progress event how many objects exported so far
        private int _lineNumber;	                    // used to tell progress event which line number we are on
		/// <summary>
		/// When true, finishing a header or line bumps LineNumber before the progress event; when
		/// false LineNumber keeps whatever value was set through the property.
		/// </summary>
		private bool _autoIncrementLineNumbers;

        // Boolean flags
        private bool _isTransposedValueExport;
        private bool _databaseExport;
        private bool _isDatabaseElementsExport;
		private bool _exportObjectIsReference;
        private bool _subObjectExport;

        /// <summary>
        /// Starts equal to UseCSV, so it is true only for CSV exports unless set later.
        /// </summary>
        private bool _includeCSVSelected;

        // Export types
        private bool _useCsv;
        /// <summary>
        /// The constructor sets exactly one of these two flags true.
        /// </summary>
        private bool _useXml;

		// Properties of an object that we're exporting
		private AFObject _exportObject;
        private AFObject _currentParent;
        /// <summary>
        /// When non-null, these arguments are raised right after the next finished CSV line's own
        /// event and then cleared.
        /// </summary>
        private AFProgressEventArgs _deferredProgressArgs = null;
        private AFReferenceType _currentReferenceType;

        // transposed export table values on top row
        private AFAttributeList _exportValueAttributes;
        /// <summary>
        /// Values held alongside ExportValueAttributes for a transposed export; this class only
        /// stores them.
        /// </summary>
        private AFValues _attributeValues;
        /// <summary>
        /// Column indexes flagged for the CSV row being built; handed to the progress handler with
        /// that row and then emptied.
        /// </summary>
        private List<int> _badPositions;

		//constants
        private const string SECONDS_ONLY_PATTERN = "ss";
        /// <summary>
        /// Two-digit pad used for the hour and minute parts of a server UTC offset, so 5 becomes
        /// "05".
        /// </summary>
        private const string OFFSET_STRING_TIME_PAD = "00";
        private const string UTC_Z = "Z";

		/// <summary>
		/// UseCSV replaces this with CultureInfo.CurrentCulture, so CSV text follows the user's
		/// culture while XML stays invariant.
		/// </summary>
		private CultureInfo _culture = CultureInfo.InvariantCulture;	// Default is what XML needs

        /// <summary>
        /// Fractional-second specifiers; if either already follows the seconds field, no
        /// milliseconds are added.
        /// </summary>
        private readonly char[] FRACTIONAL_PATTERN_CHARS = new char[] { 'f', 'F' };

        /// <summary>
        /// The writer is passed as object and cast by format, so a CSV export must pass an
        /// AFCsvWriter and an XML export an XmlWriter, or the writer field stays null.
        /// </summary>
        public AFExportInfo(PIExportMode mode, bool exportXml, object writer,
                                EventHandler<AFProgressEventArgs> eventHandler, AFTime startTime, AFTime endTime)
		{
            _mode = mode;
			// Order matters: UseXML may set the invariant culture, then UseCSV sets the current
			// culture only when it is true, leaving invariant for XML and current culture for CSV.
			UseXML = exportXml;
            UseCSV = !exportXml;
			IncludeCSVSelected = UseCSV;
            IsTransposedValueExport = false;
            // Line numbers count up automatically until a caller turns this off.
            _autoIncrementLineNumbers = true;
            if (UseXML)
            {
                _writer = writer as XmlWriter;
            }
            else if (UseCSV)
            {
                _csvWriter = writer as AFCsvWriter;
            }
            _eventHandler = eventHandler;
            _startTime = startTime;
            _endTime = endTime;
            // Created here so the first AddToBadPositionList call already has a list.
            _badPositions = new List<int>();
		}

		//************************************
		// These are named properties to check PIExportMode
		//************************************
		public PIExportMode Mode
		{
			// Assigning Mode changes every flag property below together.
			get { return _mode; }
			set { _mode = value; }
		}

        protected XmlWriter Writer
		{
			get { return _writer; }
		}

        protected AFCsvWriter CsvWriter
        {
            get { return _csvWriter; }
        }

        public CultureInfo Culture
		{
			// A null, invariant or neutral culture makes PersistDateTimeToString use the fixed UTC
			// export pattern instead of culture patterns.
			get { return _culture; }
			set { _culture = value; }
		}

		public bool HasEventHandler
		{
			// RaiseProgressEvent calls no handler when this is false, and the CSV header and line
			// events are skipped entirely.
			get { return (_eventHandler != null); }
		}

        public AFTime StartTime
        {
            get { return _startTime; }
        }

        public AFTime EndTime
        {
            get { return _endTime; }
        }

		public bool StrongReferences
		{ 
			get 
			{
				// True only when neither the AllReferences nor the NoReferences bit is set; for
				// example a mode with just Security set gives true, while one with NoReferences
				// gives false.
				return ((_mode & (PIExportMode.AllReferences | PIExportMode.NoReferences)) == 0);
			}
		}

		public bool AllReferences
		{ 
			get 
			{
				// The masked value must equal the whole flag, so every bit of AllReferences must
				// be set.
				return ((_mode & PIExportMode.AllReferences) == PIExportMode.AllReferences);
			}
		}

		public bool NoReferences 
		{ 
			get 
			{
				return ((_mode & PIExportMode.NoReferences) == PIExportMode.NoReferences);
			}
		}

		public bool NoUniqueID 
		{ 
			get 
			{
				return ((_mode & PIExportMode.NoUniqueID) == PIExportMode.NoUniqueID);
			}
		}

        public bool UniqueID
        {
            // Plain negation of NoUniqueID, so unique ids are included unless that bit is set.
            get { return !NoUniqueID; }
        }

        public bool ChangesOnly 
		{ 
			get
			{
				// Each flag property below tests its own bit in the same masked-equality way.
				return ((_mode & PIExportMode.ChangesOnly) == PIExportMode.ChangesOnly);
			}
		}

		public bool DefaultValues 
		{ 
			get 
			{
				return ((_mode & PIExportMode.DefaultValues) == PIExportMode.DefaultValues);
			}
		}

		public bool Library
		{
			get 
			{
				return ((_mode & PIExportMode.Library) == PIExportMode.Library);
			}
		}

        public bool ReferencedAttributeValues
        {
            get
            {
                return ((_mode & PIExportMode.ReferencedAttributeValues) == PIExportMode.ReferencedAttributeValues);
            }
        }

        public bool ReferencedTransposedValues
        {
            get
            {
                return ((_mode & PIExportMode.ReferencedTransposedValues) == PIExportMode.ReferencedTransposedValues);
            }
        }

		public bool Security
		{
			get 
			{
				return ((_mode & PIExportMode.Security) == PIExportMode.Security);
			}
		}

		public bool SimplifiedConfigStrings
		{
			get 
			{
				return ((_mode & PIExportMode.SimplifiedConfigStrings) == PIExportMode.SimplifiedConfigStrings);
			}
		}

		public bool Flat
		{
			get 
			{
				return ((_mode & PIExportMode.Flat) == PIExportMode.Flat);
			}
		}

		public bool AppendUnitsOfMeasure
		{
			get 
			{
				return ((_mode & PIExportMode.AppendUnitsOfMeasure) == PIExportMode.AppendUnitsOfMeasure);
			}
		}

        public bool UseMilliseconds
        {
            get
            {
                // Read by PersistDateTimeToString, where it switches the culture's date and time
                // patterns on and widens seconds to milliseconds.
                return ((_mode & PIExportMode.UseMilliseconds) == PIExportMode.UseMilliseconds);
            }
        }

		public bool PasteOperation
		{
			get 
			{
				return ((_mode & PIExportMode.PasteOperation) == PIExportMode.PasteOperation);
			}
		}

		public bool UseServerTimeZone
		{
			get 
			{
				// PersistDateTimeToString throws ArgumentException when this and UseUtcTime are
				// both set, but only on its culture-specific path.
				return ((_mode & PIExportMode.UseServerTimeZone) == PIExportMode.UseServerTimeZone);
			}
		}

		public bool UseUtcTime
		{
			get 
			{
				// With this set, culture-specific dates are written converted to UTC with a
				// literal Z after the pattern.
				return ((_mode & PIExportMode.UseUtcTime) == PIExportMode.UseUtcTime);
			}
		}

		// These are named properties to check internal and external state variables
		public bool AutoIncrementLineNumbers
		{
			// Read by ExportFinishHeader and internalExportFinishCurrentLine just before they
			// build the event arguments.
			get { return _autoIncrementLineNumbers; }
			set { _autoIncrementLineNumbers = value; }
		}

		public bool UseXML
		{
			get { return _useXml; }
			// Setting false only clears the flag; the culture chosen earlier is kept.
			set
			{
				_useXml = value;
				if (value) 
				{	
                    Culture = CultureInfo.InvariantCulture;  // set only if we are going to xml, if csv, can change to currentculture
				}
			}
		}

		public bool UseCSV
		{
			get { return _useCsv; }
            // Writes the culture field directly rather than through Culture; setting false keeps
            // the current culture.
            set
            {
                _useCsv = value;
                if (value)
                {
                    _culture = CultureInfo.CurrentCulture;
                }
            }
		}

		public bool IncludeCSVSelected
		{
			// Stored for callers; nothing in this class reads it.
			get { return _includeCSVSelected; }
			set { _includeCSVSelected = value; }
		}

		public bool DatabaseExport
		{
			// Caller-set flags describing the current export; this class only stores them.
			get { return _databaseExport; }
			set { _databaseExport = value; }
		}

		public bool ExportObjectIsReference
		{
			get { return _exportObjectIsReference; }
			set { _exportObjectIsReference = value; }
		}

		public bool SubObjectExport
		{
			get { return _subObjectExport; }
			set { _subObjectExport = value; }
		}

		public AFObject ExportObject
		{
			// The object the export started from, set and read by callers.
			get { return _exportObject; }
			set { _exportObject = value; }
		}

        public AFObject CurrentParent
        {
            // Parent of the object being exported, kept here so nested export calls can reach it.
            get { return _currentParent; }
            set { _currentParent = value; }
        }

		public AFReferenceType CurrentReferenceType
		{
			get { return _currentReferenceType; }
			set { _currentReferenceType = value; }
		}

		public int ExportedCount
		{
			// Copied into OperationsCompleted on every raised progress event.
			get { return _exportedCount; }
			set { _exportedCount = value; }
		}

		public int LineNumber
		{
			// Passed as the line number in header and line progress events.
			get { return _lineNumber; }
			set { _lineNumber = value; }
		}

        public IList<System.Type> ObjectTypesToExport
        {
            // Exact Type objects are compared by Contains, so a subclass must be listed itself to
            // be exported.
            get { return _objectTypesToExport; }
            set { _objectTypesToExport = value; }
        }

        /// <summary>
        /// Returns false only in CSV mode when a type list is set and lacks the type; XML exports,
        /// and CSV exports without a list, accept every type.
        /// </summary>
        public bool IsExportingType(System.Type type)
        {
            if (UseCSV && _objectTypesToExport != null && !_objectTypesToExport.Contains(type))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The handler may set args.Cancel; the check runs even without a handler, so arguments
        /// already marked for cancel still stop the export.
        /// </summary>
        public void RaiseProgressEvent(object sender, AFProgressEventArgs args)
		{
            if (_eventHandler != null)
            {
                // Reports how many objects are done so far, overwriting any count the caller put
                // in the arguments.
                args.OperationsCompleted = ExportedCount;
                _eventHandler(sender, args);
            }

			if (args.Cancel)
            {
                // A cancel with error status becomes an InvalidOperationException carrying the
                // argument text, a plain cancel becomes OperationCanceledException, and a cancel
                // with any other status lets the export continue.
                if (args.Status == AFProgressStatus.HasError)
                {
                    throw new InvalidOperationException(args.ToString());
                }
                else if (args.Status == AFProgressStatus.Canceled)
                {
                    throw new OperationCanceledException(Resources.ERR_EXPORT_CANCELED);
                }
            }

		}

		public ListDictionary ExportList
		{
            get { return _exportList; }
            set { _exportList = value; }
		}

        /// <summary>
        /// Looks up the list under the object's runtime type short name; a placeholder key still
        /// holding null gives false.
        /// </summary>
        public bool ExportListContains(AFObject afobject)
        {
            if (_exportList == null)
            {
                return false;
            }
            string typeName = afobject.GetType().Name;
            AFCollectionList<AFObject> list = _exportList[typeName] as AFCollectionList<AFObject>;
            return (list != null && list.Contains(afobject));
        }

        /// <summary>
        /// Adds each non-null item through the single-object overload and returns true if at least
        /// one was new; a null or all-duplicate list gives false.
        /// </summary>
        public bool AddToExportList(IAFList list)
        {
            bool addedSomething = false;
            if (list != null)
            {
                foreach (AFObject obj in list)
                {
                    if (obj != null)
                    {
                        if (AddToExportList(obj))
                        {
                            if (!addedSomething)
                            {
                                addedSomething = true;
                            }
                        }
                    }
                }
            }
            return addedSomething;
        }

        /// <summary>
        /// Returns true only when the object was not yet in the list for its type; a null object or
        /// a repeat gives false.
        /// </summary>
        public bool AddToExportList(AFObject afobject)
        {
            if (afobject != null)
            {
                // The first call seeds keys in this order with null values; ListDictionary keeps
                // insertion order, so enumerating ExportList yields these types in this order
                // whatever order objects arrive, and unlisted types follow in the order first
                // seen.
                if (_exportList == null)
                {
                    _exportList = new ListDictionary();
                    _exportList.Add(typeof(AFSecurityIdentity).Name, null);
                    _exportList.Add(typeof(AFSecurityMapping).Name, null);
                    _exportList.Add(typeof(Notification.AFDeliveryFormat).Name, null);
                    _exportList.Add(typeof(AFContact).Name, null);
                    _exportList.Add(typeof(Notification.AFNotificationContactTemplate).Name, null);
                    _exportList.Add(typeof(AFPlugIn).Name, null);
                    _exportList.Add(typeof(UnitsOfMeasure.UOMDatabase).Name, null);
                    _exportList.Add(typeof(UnitsOfMeasure.UOMClass).Name, null);
                    _exportList.Add(typeof(UnitsOfMeasure.UOMGroup).Name, null);
                    _exportList.Add(typeof(UnitsOfMeasure.UOM).Name, null);
                    _exportList.Add(typeof(AFLibrary).Name, null);
                    _exportList.Add(typeof(AFDatabase).Name, null);
                    _exportList.Add(typeof(AFCategory).Name, null);
                    _exportList.Add(typeof(Asset.AFTableConnection).Name, null);
                    _exportList.Add(typeof(Asset.AFTable).Name, null);
                    _exportList.Add(typeof(Asset.AFEnumerationSet).Name, null);
                    _exportList.Add(typeof(Asset.AFElementTemplate).Name, null);
                    _exportList.Add(typeof(Notification.AFNotificationTemplate).Name, null);
                    _exportList.Add(typeof(AFReferenceType).Name, null);
                    _exportList.Add(typeof(AFElement).Name, null);
                    _exportList.Add(typeof(Modeling.AFModel).Name, null);
                    _exportList.Add(typeof(Analysis.AFAnalysisTemplate).Name, null);
                    _exportList.Add(typeof(Analysis.AFAnalysis).Name, null);
                    _exportList.Add(typeof(Analysis.AFModelAnalysis).Name, null);
                    _exportList.Add(typeof(Notification.AFNotification).Name, null);
                    _exportList.Add(typeof(EventFrame.AFEventFrame).Name, null);
                    _exportList.Add(typeof(EventFrame.AFTransfer).Name, null);
                    _exportList.Add(typeof(Analysis.AFCase).Name, null);
                    _exportList.Add(typeof(Notification.AFNotificationRuleTemplate).Name, null);
                    _exportList.Add(typeof(Notification.AFNotificationRule).Name, null);
                }
                string typeName = afobject.GetType().Name;
                // Null here means either a seeded placeholder or a type name not seen before; the
                // indexer set below replaces the placeholder or appends a new key.
                object obj = _exportList[typeName];
                AFCollectionList<AFObject> list;
                if (obj == null)
                {
                    list = new AFCollectionList<AFObject>();
                    _exportList[typeName] = list;
                }
                else
                {
                    list = obj as AFCollectionList<AFObject>;
                }
                // Duplicates are found by the list's Contains, so adding the same object twice
                // leaves one entry.
                if (!list.Contains(afobject))
                {
                    list.Add(afobject);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates the set on first use and returns true only the first time an id is seen; adding
        /// 42 twice gives true, then false.
        /// </summary>
        public bool AddToExportSecurityIdList(long securityId)
        {
            if (_exportSecurityIdList == null)
            {
                _exportSecurityIdList = new HashSet<long>();
            }
            if (!_exportSecurityIdList.Contains(securityId))
            {
                _exportSecurityIdList.Add(securityId);
                return true;
            }
            return false;
        }

        private PIPointList _pipointExportList;
        /// <summary>
        /// Null until the first add; the PI point, identity and mapping lists keep repeats, unlike
        /// the export list.
        /// </summary>
        public PIPointList PIPointExportList
        {
            get { return _pipointExportList; }
        }
        /// <summary>
        /// The first non-null sequence seeds the list through the PIPointList constructor; later
        /// sequences are appended item by item, skipping null items.
        /// </summary>
        public void AddToPIPointExportList(IEnumerable<PIPoint> ptList)
        {
            if (ptList != null)
            {
                if (_pipointExportList == null)
                {
                    _pipointExportList = new PIPointList(ptList);
                }
                else
                {
                    foreach (PIPoint pt in ptList)
                    {
                        if (pt != null)
                        {
                            _pipointExportList.Add(pt);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Creates the list even for a null point, so after this call PIPointExportList is
        /// non-null; returns true whenever a point was added.
        /// </summary>
        public bool AddToPIPointExportList(PIPoint pt)
        {
            if (_pipointExportList == null)
            {
                _pipointExportList = new OSIsoft.AF.PI.PIPointList();
            }
            if (pt != null)
            {
                _pipointExportList.Add(pt);
                return true;
            }
            return false;
        }

        private List<PIIdentity> _piidentityExportList;
        public List<PIIdentity> PIIdentityExportList
        {
            get { return _piidentityExportList; }
        }
        /// <summary>
        /// The first sequence is copied whole by the List constructor; later ones are appended with
        /// null items skipped.
        /// </summary>
        public void AddToPIIdentityExportList(IEnumerable<PIIdentity> identityList)
        {
            if (identityList != null)
            {
                if (_piidentityExportList == null)
                {
                    _piidentityExportList = new List<PIIdentity>(identityList);
                }
                else
                {
                    foreach (PIIdentity id in identityList)
                    {
                        if (id != null)
                        {
                            _piidentityExportList.Add(id);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same pattern as AddToPIPointExportList: the list is created first, and only a non-null
        /// identity is added and gives true.
        /// </summary>
        public bool AddToPIIdentityExportList(PIIdentity id)
        {
            if (_piidentityExportList == null)
            {
                _piidentityExportList = new List<PIIdentity>();
            }
            if (id != null)
            {
                _piidentityExportList.Add(id);
                return true;
            }
            return false;
        }

        private List<PIIdentityMapping> _piidentityMappingExportList;
        public List<PIIdentityMapping> PIIdentityMappingExportList
        {
            get { return _piidentityMappingExportList; }
        }
        /// <summary>
        /// Mirrors AddToPIIdentityExportList for identity mappings.
        /// </summary>
        public void AddToPIIdentityMappingExportList(IEnumerable<PIIdentityMapping> identityMapList)
        {
            if (identityMapList != null)
            {
                if (_piidentityMappingExportList == null)
                {
                    _piidentityMappingExportList = new List<PIIdentityMapping>(identityMapList);
                }
                else
                {
                    foreach (PIIdentityMapping idMap in identityMapList)
                    {
                        if (idMap != null)
                        {
                            _piidentityMappingExportList.Add(idMap);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Creates the list if needed, then adds a non-null mapping and returns true.
        /// </summary>
        public bool AddToPIIdentityMappingExportList(PIIdentityMapping idMap)
        {
            if (_piidentityMappingExportList == null)
            {
                _piidentityMappingExportList = new List<PIIdentityMapping>();
            }
            if (idMap != null)
            {
                _piidentityMappingExportList.Add(idMap);
                return true;
            }
            return false;
        }

        public bool IsDatabaseElementsExport
        {
            get { return _isDatabaseElementsExport; }
            set { _isDatabaseElementsExport = value; }
        }

        public bool IsTransposedValueExport
        {
            get { return _isTransposedValueExport; }
            set { _isTransposedValueExport = value; }
        }

        /// <summary>
        /// Safe before any object was added, because the list is created lazily.
        /// </summary>
        public bool RecurseListContains(AFObject afobject)
        {
            return (_recurseList != null && _recurseList.Contains(afobject));
        }

        /// <summary>
        /// Returns false when the object is already in the list, which callers can treat as a
        /// cycle; on the first call the list is created holding just this object.
        /// </summary>
        public bool AddToRecurseList(AFObject afobject)
        {
            if (_recurseList == null)
            {
                _recurseList = new AFCollectionList<AFObject>();
                _recurseList.Add(afobject);
                return true;
            }
            else
            {
                if (!_recurseList.Contains(afobject))
                {
                    _recurseList.Add(afobject);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves the heading to its column index through the CSV writer; unknown headings
        /// (negative index) and indexes already flagged are ignored, and in XML mode nothing is
        /// recorded.
        /// </summary>
        public bool AddToBadPositionList(string headingLabel)
        {
            bool addSomething = false;
            if (UseCSV && CsvWriter != null)
            {
                if (_badPositions == null)
                {
                    _badPositions = new List<int>();
                }
                if (_badPositions != null)
                {
                    int pos = CsvWriter.PositionFromHeading(headingLabel);
                    if (pos >= 0)
                    {
                        if (!_badPositions.Contains(pos))
                        {
                            _badPositions.Add(pos);
                            addSomething = true;
                        }
                    }
                }
            }
            return addSomething;
        }

        /// <summary>
        /// Matches the CSV writer's own headings first, then the original names of mapped headings
        /// (case-insensitive); XML mode always gives false.
        /// </summary>
        public bool ContainsExportHeading(string headingLabel)
        {
            bool contains = false;
            if (UseCSV && CsvWriter != null)
            {
                contains = CsvWriter.ContainsHeading(headingLabel);
                if (contains == false)
                {
                    if (_mappedHeadings != null)
                    {
                        contains = _mappedHeadings.Contains(headingLabel);
                    }
                }
            }
            return contains;
        }

        /// <summary>
        /// Null in XML mode; in CSV mode these are the writer's headings before any mapping.
        /// </summary>
        public string[] ExportHeadings
        {
            get
            {
                string[] headings = null;
                if (UseCSV && CsvWriter != null)
                {
                    headings = CsvWriter.Headings;
                }
                return headings;
            }
        }

        /// <summary>
        /// Same headings with mapped names substituted; see internalMapHeadings for the empty and
        /// unmapped cases.
        /// </summary>
        public string[] MappedExportHeadings
        {
            get
            {
                string[] headings = null;
                if (UseCSV && CsvWriter != null)
                {
                    headings = internalMapHeadings(CsvWriter.Headings);
                }
                return headings;
            }
        }

        /// <summary>
        /// Called when an object's processing ends, so later references to it are no longer seen as
        /// recursion.
        /// </summary>
        public void RemoveFromRecurseList(AFObject afobject)
        {
            if (_recurseList != null)
            {
                _recurseList.Remove(afobject);
            }
        }

        /// <summary>
        /// Attributes whose values form the top row of a transposed export; stored for callers
        /// only.
        /// </summary>
        public AFAttributeList ExportValueAttributes
        {
            get { return _exportValueAttributes; }
            set { _exportValueAttributes = value; }
        }

        public AFValues AttributeValues
        {
            get { return _attributeValues; }
            set { _attributeValues = value; }
        }

        /// <summary>
        /// Turns a 12-hour long-time pattern into a 24-hour one and drops the AM/PM designator,
        /// with the designator either leading or trailing.
        /// </summary>
        static private string ReplaceWith24HourClock(string fmt)
        {
            // With a trailing designator, "h:mm:ss tt" matches as h, then ":mm:ss " as nonHours,
            // then "tt", and becomes "HH:mm:ss " (trailing space kept); with a leading one, "tt
            // h:mm:ss" becomes "HH:mm:ss". Patterns already using H contain no h to match and are
            // returned unchanged.
            const string timePat = @"^(?<openAMPM>\s*t+\s*)?
                                    (?(openAMPM) h+(?<nonHours>[^ht]+)$ | \s*h+(?<nonHours>[^ht]+)\s*t+)";
            return System.Text.RegularExpressions.Regex.Replace(fmt, timePat, @"HH${nonHours}", System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace);
        }

        /// <summary>
        /// Dates are written in UTC with the fixed export pattern for a null, invariant or neutral
        /// culture; otherwise the culture's patterns and the server-zone, UTC and milliseconds
        /// flags shape the text.
        /// </summary>
        internal string PersistDateTimeToString(DateTime value, AFTimeZone serverTimeZone)
        {
            string valueAsString = null;

            // The null test comes first so the later comparisons and the IsNeutralCulture read
            // never see a null culture.
            if ((Culture == null) || (Culture == CultureInfo.InvariantCulture) || (Culture.IsNeutralCulture))
            {

                // Values already in UTC go through XmlConvert's UTC mode without further
                // conversion.
                if (value.Kind == DateTimeKind.Utc)
                {
                    valueAsString = XmlConvert.ToString(value, XmlDateTimeSerializationMode.Utc);
                }
                else if ((value.Kind == DateTimeKind.Local || (value.Kind == DateTimeKind.Unspecified)) &&
                         ((value > AFTime.MinValue.LocalTime) && (value < AFTime.MaxValue.LocalTime)))
                {
                    // Passing a local time here ensures that the timezone is interpreted correctly
                    AFTime timeV = new AFTime(DateTime.SpecifyKind(value, DateTimeKind.Local));
                    // The AFTime built from a local-kind value yields the matching UTC time, which
                    // is written with the fixed export pattern in invariant culture.
                    valueAsString = timeV.UtcTime.ToString(NonTranslatable.FMT_DATETIME_EXPORT_PATTERN, System.Globalization.CultureInfo.InvariantCulture);
                }
                else if ((value > AFTime.MinValue.LocalTime) && (value < AFTime.MaxValue.LocalTime))
                {
                    AFTime timeV = new AFTime(value);
                    valueAsString = timeV.UtcTime.ToString(NonTranslatable.FMT_DATETIME_EXPORT_PATTERN, System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    // Local or Unspecified values at or beyond the AFTime limits skip AFTime and
                    // are converted with DateTime.ToUniversalTime, which treats Unspecified as
                    // local.
                    valueAsString = value.ToUniversalTime().ToString(NonTranslatable.FMT_DATETIME_EXPORT_PATTERN, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            else
            {
                // Unspecified is treated as local time, so the same wall-clock value gives the
                // same output as a Local one.
                AFTime timeV = new AFTime(value.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(value, DateTimeKind.Local) : value);
                // Client local time is the default output; the server-zone and UTC branches
                // replace it.
                DateTime timeValue = timeV.LocalTime;


                // Without either zone flag the fixed export pattern stays unless UseMilliseconds
                // is set, in which case the culture's short date plus long time pattern is used.
                string formatString = NonTranslatable.FMT_DATETIME_EXPORT_PATTERN;
                if ((!UseServerTimeZone) &&
                    (!UseUtcTime))
                {
                    if (UseMilliseconds)
                    {
                        formatString = Culture.DateTimeFormat.ShortDatePattern + " " + Culture.DateTimeFormat.LongTimePattern;
                    }
                }
                else
                {
                    if (UseServerTimeZone && UseUtcTime)
                    {
                        // Server zone and UTC output exclude each other, so the pair is rejected
                        // before any text is built.
                        throw new ArgumentException(Resources.ERR_BOTH_TIME_ZONES_SPECIFIED);
                    }
                    else if (UseServerTimeZone)
                    {
                        // With no server time zone, the fixed pattern and client local time from
                        // above are kept.
                        if (serverTimeZone != null)
                        {
                            // Server local time is derived from the UTC instant, so the client's
                            // own zone has no effect here.
                            DateTime serverTimeValue = serverTimeZone.ToLocalTime(timeV.UtcTime);

                            // The server-zone output uses a 24-hour clock, for example "HH:mm:ss "
                            // from "h:mm:ss tt".
                            string timeString = ReplaceWith24HourClock(Culture.DateTimeFormat.LongTimePattern);

                            // The offset is taken at the server-local time being written, so a
                            // date in a different season can get a different offset.
                            TimeSpan offset = serverTimeZone.GetUtcOffset(serverTimeValue);

                            // Hours and minutes are used as absolute values because a negative
                            // offset makes both parts negative; the sign is decided from the whole
                            // offset below.
                            int wholeHours = offset.Hours;
                            // Builds the server UTC offset as hours, the culture's time separator
                            // and minutes, each padded to two digits. For example, 5 hours 30
                            // minutes gives "05:30", and the next step makes it "+05:30". The
                            // sign is added once, in front of the whole offset.
                            string utcOffsetString = (Math.Abs(wholeHours).ToString(OFFSET_STRING_TIME_PAD, Culture) + Culture.DateTimeFormat.TimeSeparator + Math.Abs(offset.Minutes).ToString(OFFSET_STRING_TIME_PAD, Culture));
                            // Comparing the whole TimeSpan keeps the sign right when the hour part
                            // is zero; an offset of minus 30 minutes has Hours 0 and gives
                            // "-00:30".
                            if (offset >= TimeSpan.Zero)
                            {
                                utcOffsetString = "+" + utcOffsetString;
                            }
                            else
                            {
                                utcOffsetString = "-" + utcOffsetString;
                            }
                            // For a long-time pattern "h:mm:ss tt" and offset +05:30 the pattern
                            // ends in "HH:mm:ss +05:30", the offset being fixed text inside the
                            // format string.
                            formatString = Culture.DateTimeFormat.ShortDatePattern + " " + timeString + utcOffsetString;

                            timeValue = serverTimeValue;
                        }
                    }
                    else if (UseUtcTime)
                    {
                        // The UTC pattern is built the same way as the server-zone one, with the
                        // 24-hour time followed by Z instead of an offset.
                        string timeString = ReplaceWith24HourClock(Culture.DateTimeFormat.LongTimePattern);
                        formatString = Culture.DateTimeFormat.ShortDatePattern + " " + timeString + "Z";

                        // UTC output formats the value converted to UTC; the literal "Z" is
                        // appended to the pattern.
                        timeValue = timeV.UtcTime;
                    }
                }

                // Special handling to force seconds to include .000 milliseconds in the output
                if (UseMilliseconds && (timeValue.Millisecond > 0))
                {
                    // The culture's number decimal separator goes between seconds and
                    // milliseconds, so a culture with "," gives "ss,fff".
                    string decimalSeperator = NumberFormatInfo.GetInstance(Culture).NumberDecimalSeparator;
                    string SECONDS_MILLISECONDS_PATTERN = SECONDS_ONLY_PATTERN + decimalSeperator + "fff";  // Do not localize!

                    // Only values with a nonzero millisecond part are widened; for example
                    // "HH:mm:ss" becomes "HH:mm:ss.fff" in a culture using ".", while whole-second
                    // values keep the plain pattern.
                    int indexS = formatString.IndexOf(SECONDS_ONLY_PATTERN, StringComparison.OrdinalIgnoreCase);
                    if (indexS >= 0)
                    {
                        // If an f or F already follows the seconds field, the pattern already
                        // shows fractions and is left alone.
                        int indexF = formatString.IndexOfAny(FRACTIONAL_PATTERN_CHARS, indexS);
                        if (indexF < 0)
                        {
                            formatString = formatString.Replace(SECONDS_ONLY_PATTERN, SECONDS_MILLISECONDS_PATTERN);
                        }
                    }
                }

                // Values strictly inside the AF time range are written with the computed time and
                // formatString; Local and Unspecified values outside it keep the fixed export pattern.
                if ((value.Kind == DateTimeKind.Local) || (value.Kind == DateTimeKind.Unspecified))
                {
                    if ((value > AFTime.MinValue.LocalTime) && (value < AFTime.MaxValue.LocalTime))
                        valueAsString = timeValue.ToString(formatString, Culture);
                    else
                        valueAsString = value.ToString(NonTranslatable.FMT_DATETIME_EXPORT_PATTERN, Culture);
                }
                else if ((value > AFTime.MinValue.UtcTime) && (value < AFTime.MaxValue.UtcTime))
                {
                    // UTC-kind values inside the AF UTC range use the computed time and pattern
                    // just like local ones.
                    valueAsString = timeValue.ToString(formatString, Culture);
                }
                else
                {
                    // UTC-kind values outside the range are converted to local time and written
                    // with the fixed pattern in the export culture.
                    valueAsString = value.ToLocalTime().ToString(NonTranslatable.FMT_DATETIME_EXPORT_PATTERN, Culture);
                }
            }

            return valueAsString;
        }

        /// <summary>
        /// Dates go through PersistDateTimeToString using the server time zone reached from
        /// relativeFrom, and the culture argument is not used for them; every other type code is
        /// handed to AFSerialize.PersistValueOnlyToString.
        /// </summary>
        internal string PersistValueToString(object value, AFObject relativeFrom, TypeCode typecode, CultureInfo culture)
        {
            if (typecode == TypeCode.DateTime)
            {
                // The null-conditional chain gives a null zone when relativeFrom or its PISystem
                // is missing, which leaves server-zone output at client local time.
                return this.PersistDateTimeToString((DateTime)value, relativeFrom?.PISystem?.ServerTimeZone);
            }
            else
            {
                return AFSerialize.PersistValueOnlyToString(value, relativeFrom, typecode, culture);
            }
        }

        /// <summary>
        /// Chooses among four value shapes: AFFile, one-dimensional arrays of simple elements or
        /// Guid, other non-null values, and null; each is written as an XML element or as CSV type
        /// and value cells.
        /// </summary>
        public void WriteElementValue(string valueColName, string typeColName, object value, AFObject relativeFrom, bool markAsDefaultValue = false)
        {
            // At most one of these casts succeeds; all are null when relativeFrom is null or of
            // another kind.
            AFAttribute attr = relativeFrom as AFAttribute;
            AFAttributeTemplate attrTemplate = relativeFrom as AFAttributeTemplate;
            AFExtendedProperty extProp = relativeFrom as AFExtendedProperty;

            // True when the attribute or template is declared as object; CSV output then puts the
            // type name before the value so the type also appears in the value cell.
            bool isUntypedValue = false;
            if ((attr != null) && (attr.Type == typeof(object)))
            {
                isUntypedValue = true;
            }
            else if ((attrTemplate != null) && (attrTemplate.Type == typeof(object)))
            {
                isUntypedValue = true;
            }

            // In XML the file content is written by file.ExportXml through this same instance,
            // inside the element opened here with a type attribute.
            if (value is AFFile)
            {
                AFFile file = value as AFFile;
                if (UseXML)
                {
                    Writer.WriteStartElement(valueColName);
                    if (markAsDefaultValue)
                    {
                        Writer.WriteAttributeString("default", XmlConvert.ToString(true));
                    }
                    Writer.WriteAttributeString("type", typeof(AFFile).FullName);
                    file.ExportXml(this);
                    Writer.WriteEndElement();
                }
                else if (UseCSV)
                {
                    // In CSV only the file name is written, and if a handler exists a progress
                    // event reports that the value was skipped; an empty type string writes
                    // nothing at all.
                    string typeString = AFSerialize.PersistTypeToString(this, value.GetType(), value);
                    if (!string.IsNullOrEmpty(typeString))
                    {
                        if (!string.IsNullOrEmpty(typeColName))
                        {
                            ExportStringValue(typeColName, typeString);
                        }

                        if (isUntypedValue)
                        {
                            // Untyped values carry the AFFile type name before the file name in
                            // the value cell.
                            ExportStringValue(valueColName, typeof(AFFile).Name + " " + file.Name);
                        }
                        else
                        {
                            ExportStringValue(valueColName, file.Name);
                        }

                        // error handling
                        if (HasEventHandler)
                        {
                            string sStatus = string.Empty;
                            Guid guid = Guid.Empty;
                            AFIdentity afid = AFIdentity.Unknown;
                            if (relativeFrom != null)
                            {
                                string errorString = string.Empty;
                                // Unknown identities fall back to the runtime type name in the
                                // message.
                                if (relativeFrom.Identity != AFIdentity.Unknown)
                                {
                                    errorString = relativeFrom.IdentityString;
                                }
                                else
                                {
                                    errorString = relativeFrom.GetType().Name;
                                }
                                sStatus = AFSupport.FormatString(Resources.MSG_IMPORT_EXPORT_SKIPPING_VALUE_TYPE_NOT_SUPPORTED, errorString, relativeFrom.MyName);
                                afid = relativeFrom.Identity;
                                guid = relativeFrom.ID;
                            }
                            else
                            {
                                sStatus = AFSupport.FormatString(Resources.MSG_IMPORT_EXPORT_NONAME_SKIPPING_VALUE_TYPE_NOT_SUPPORTED, file.Name);
                            }

                            // The handler can cancel here, making RaiseProgressEvent throw out of
                            // this method.
                            RaiseProgressEvent(this, new AFProgressEventArgs(AFProgressStatus.InProgress, afid, guid, sStatus));
                        }
                    }
                }
            }
            else if ((value is Array) && (((Array)value).GetType().GetArrayRank() == 1)
                          && ((Type.GetTypeCode(((Array)value).GetType().GetElementType()) != TypeCode.Object) || (value is Guid[])))
            {
                // Accepted arrays are one-dimensional with a non-Object element type code, or Guid
                // arrays, whose element type code is Object; so int[] qualifies while object[] and
                // int[,] fall to the generic branch.
                Array arrayValue = (Array)value;
                if (UseXML)
                {
                    Type valType = value.GetType();
                    Writer.WriteStartElement(valueColName);
                    if (markAsDefaultValue)
                    {
                        Writer.WriteAttributeString("default", XmlConvert.ToString(true));
                    }

                    string typeString = AFSerialize.PersistTypeToString(this, valType, value);
                    string typeStringStart = typeString.Substring(0, typeString.Length - 1);        // String[]
                    string typeStringEnd = typeString.Substring(typeString.Length - 1);             // String + []
                    // Puts the length before the final bracket, so a three-element array whose
                    // type string ends in "[]" gets "[3]" at its end; this relies on the type
                    // string ending in a single closing bracket.
                    typeString = typeStringStart + arrayValue.Length.ToString(Culture) + typeStringEnd;

                    Writer.WriteAttributeString("type", typeString);

                    // Each element is persisted with the element type code, so a DateTime array
                    // uses the date rules, and each becomes its own Item child.
                    TypeCode elementTypeCode = Type.GetTypeCode(valType.GetElementType());
                    foreach (object elementValue in arrayValue)
                    {
                        string elementValueString = this.PersistValueToString(elementValue, relativeFrom, elementTypeCode, Culture);
                        Writer.WriteElementString("Item", elementValueString);
                        
                    }
                    Writer.WriteEndElement();
                }
                else if (UseCSV)
                {
                    // Need to get the type name, plus [] for the csv type column
                    string nonArrayTypeString = AFSerialize.PersistTypeToString(this, value.GetType(), value);
                    if (!string.IsNullOrEmpty(nonArrayTypeString))
                    {
                        // The type column gets the array type string, while the value cell gets
                        // all elements joined.
                        if (!string.IsNullOrEmpty(typeColName))
                        {
                            ExportStringValue(typeColName, nonArrayTypeString);
                        }

                        // Untyped attributes get the runtime type name first, so an int array 1,
                        // 2, 3 with a comma list separator gives "Int32[] 1,2,3".
                        StringBuilder valueString = new StringBuilder();
                        if (isUntypedValue)
                        {
                            valueString.Append(value.GetType().Name);
                            valueString.Append(" ");
                        }
                        TypeCode elementTypeCode = Type.GetTypeCode(value.GetType().GetElementType());
                        bool first = true;
                        // Elements are joined with the culture's list separator, matching how the
                        // rest of the CSV text follows Culture.
                        string listSeparator = Culture.TextInfo.ListSeparator;
                        foreach (object elementValue in arrayValue)
                        {
                            string elementString;
                            if (string.Equals(nonArrayTypeString, "String[]") && (arrayValue.Length == 1) && object.Equals(elementValue, string.Empty))
                            {
                                // The special case of an empty String[] is a string value of "" so that a single value string[]
                                // of empty string does not get incorrectly imported as string[0], and an empty sting[] does
                                elementString = "\"\"";
                                valueString.Append(elementString);
                            }
                            else
                            {
                                elementString = this.PersistValueToString(elementValue, relativeFrom, elementTypeCode, Culture);
                                // A null element becomes an empty entry, so the count of
                                // separators still matches the element count.
                                if (elementString == null)
                                {
                                    elementString = string.Empty;
                                }

                                // The separator goes before every element except the first.
                                if (first)
                                {
                                    first = false;
                                }
                                else
                                {
                                    valueString.Append(listSeparator);
                                }

                                // Elements holding a quote, line break, the list separator or a
                                // leading space are quoted with inner quotes doubled; with a comma
                                // separator, a,b becomes "a,b" and say "hi" becomes "say ""hi""".
                                if ((elementString.IndexOfAny("\"\n\r".ToCharArray()) > -1)
                                    || elementString.IndexOf(listSeparator, StringComparison.Ordinal) > -1
                                    || elementString.StartsWith(" ", StringComparison.Ordinal))
                                {
                                    valueString.Append("\"" + elementString.Replace("\"", "\"\"") + "\"");
                                }
                                else
                                {
                                    valueString.Append(elementString);
                                }


                            }

                        } // foreach on values

                        // The whole joined text is written as one String cell.
                        ExportStringValue(valueColName, valueString.ToString());
                    }
                } // CSV
            }
            else if (value != null)
            {
                // An empty or null type string marks a type that cannot be persisted; XML then
                // gets an empty element and CSV gets nothing.
                string typeCode = AFSerialize.PersistTypeToString(this, value.GetType(), value);
                if (!string.IsNullOrEmpty(typeCode))
                {                    
                    // Serialized once with the export culture and reused by both formats.
                    string valueString = PersistValueToString(value, relativeFrom, Type.GetTypeCode(value.GetType()), this.Culture);
                    if (UseXML)
                    {
                        Writer.WriteStartElement(valueColName);
                        if (markAsDefaultValue)
                        {
                            Writer.WriteAttributeString("default", XmlConvert.ToString(true));
                        }
                        Writer.WriteAttributeString("type", typeCode);
                        Writer.WriteValue(valueString);
                        Writer.WriteEndElement();
                    }
                    else if (UseCSV)
                    {
                        // CSV writes the type cell first, then the value cell only when a value
                        // column name is given.
                        if (!string.IsNullOrEmpty(typeColName))
                        {
                            ExportStringValue(typeColName, typeCode);
                        }

                        if (!string.IsNullOrEmpty(valueColName))
                        {
                            string uomAppend = null;
                            // The cell type defaults to String and is replaced by the declared
                            // type's code when that type is not an array, so the cell is typed by
                            // the declaration rather than by the runtime value.
                            TypeCode csvValueTypeCode = TypeCode.String;
                            if (relativeFrom != null)
                            {
                                // For an enumeration-typed attribute, the member name replaces the
                                // serialized text when the attribute's set contains the value;
                                // otherwise the serialized text is kept.
                                AFEnumerationValue enVal = value as AFEnumerationValue;
                                if (attr != null)
                                {
                                    AFEnumerationSet enSet = attr.TypeQualifier as AFEnumerationSet;
                                    if (attr.Type == typeof(AFEnumerationValue) && enSet != null && enVal != null)
                                    {
                                        if (enSet.Contains(enVal))
                                        {
                                            valueString = enVal.Name;
                                        }
                                    }
                                    else if ((attr.Type == typeof(object)) || string.Equals("IPIPersist", typeCode, StringComparison.OrdinalIgnoreCase))
                                    {
                                        valueString = typeCode + " " + valueString;
                                    }
                                    if (!attr.Type.IsArray)
                                    {
                                        csvValueTypeCode = Type.GetTypeCode(attr.Type);
                                    }
                                    // Units are added only for primitive, non-Boolean, non-String
                                    // declared types when AppendUnitsOfMeasure is set; the
                                    // attribute falls back to the UOM of its current value when it
                                    // has no default.
                                    if (AppendUnitsOfMeasure && attr.Type.IsPrimitive && (csvValueTypeCode != TypeCode.Boolean) && (csvValueTypeCode != TypeCode.String))
                                    {
                                        UnitsOfMeasure.UOM defaultUOM = attr.DefaultUOM;
                                        if (defaultUOM == null)
                                        {
                                            defaultUOM = attr.GetValue().UOM;
                                        }
                                        if (defaultUOM != null)
                                        {
                                            if (!string.IsNullOrEmpty(defaultUOM.Abbreviation))
                                            {
                                                uomAppend = defaultUOM.Abbreviation;
                                            }
                                        }
                                    }
                                }
                                else if (attrTemplate != null)
                                {
                                    AFEnumerationSet enSet = attrTemplate.TypeQualifier as AFEnumerationSet;
                                    if (attrTemplate.Type == typeof(AFEnumerationValue) && enSet != null && enVal != null)
                                    {
                                        // The same set instance gives the name when it contains
                                        // the value; a value with no set gives the name only if
                                        // the template's set has both its name and its value under
                                        // that name, so "Open" = 1 matches a set where "Open" is 1
                                        // but not one where "Open" is 2.
                                        if (object.ReferenceEquals(enSet, enVal.EnumerationSet))
                                        {
                                            if (enSet.Contains(enVal))
                                            {
                                                valueString = enVal.Name;
                                            }
                                        }
                                        else if ((enVal.EnumerationSet == null) && enSet.Contains(enVal.Name) && enSet.Contains(enVal.Value) && (enSet[enVal.Name].Value == enVal.Value))
                                        {
                                            valueString = enVal.Name;
                                        }
                                    }
                                    else if ((attrTemplate.Type == typeof(object)) || string.Equals("IPIPersist", typeCode, StringComparison.OrdinalIgnoreCase))
                                    {
                                        valueString = typeCode + " " + valueString;
                                    }
                                    if (!attrTemplate.Type.IsArray)
                                    {
                                        csvValueTypeCode = Type.GetTypeCode(attrTemplate.Type);
                                    }
                                    // Templates use only their default UOM; unlike attributes
                                    // there is no fallback to a current value.
                                    if (AppendUnitsOfMeasure && attrTemplate.Type.IsPrimitive && (csvValueTypeCode != TypeCode.Boolean) && (csvValueTypeCode != TypeCode.String))
                                    {
                                        UnitsOfMeasure.UOM defaultUOM = attrTemplate.DefaultUOM;
                                        if (defaultUOM != null)
                                        {
                                            if (!string.IsNullOrEmpty(defaultUOM.Abbreviation))
                                            {
                                                uomAppend = defaultUOM.Abbreviation;
                                            }
                                        }
                                    }
                                }
                                else if (extProp != null)
                                {
                                    // Extended properties have no declared type, so the runtime
                                    // type of the stored value sets the cell type.
                                    Type type = extProp.Value.GetType();
                                    if (!type.IsArray)
                                    {
                                        csvValueTypeCode = Type.GetTypeCode(type);
                                    }
                                }

                            } // related from not null

                            // In a transposed export a value "=A1" is written as "=.=A1".
                            if (IsTransposedValueExport && valueString.StartsWith("=", StringComparison.OrdinalIgnoreCase)) // formula check
                            {
                                // prefix keeps the leading '=' from being parsed as a formula
                                valueString = "=." + valueString;
                            }


                            string appendValueString = valueString;
                            if (!string.IsNullOrEmpty(uomAppend))
                            {
                                // The UOM abbreviation is combined with the value through the
                                // FMT_ValueExportWithUOM resource pattern in invariant culture.
                                appendValueString = AFObject.InvariantCultureFormat(Resources.FMT_ValueExportWithUOM, valueString, uomAppend);
                            }
                            // Goes through the typed writer so the CSV cell carries
                            // csvValueTypeCode rather than String.
                            ExportTypedStringValue(valueColName, appendValueString, csvValueTypeCode);
                        }
                    }
                }
                else
                {
                    // A value whose type cannot be persisted still gets an empty XML element,
                    // keeping its default marker; CSV writes no cell for it.
                    if (UseXML)
                    {
                        Writer.WriteStartElement(valueColName);
                        if (markAsDefaultValue)
                        {
                            Writer.WriteAttributeString("default", XmlConvert.ToString(true));
                        }
                        Writer.WriteEndElement();
                    }
                }
            }
            else
            {
                // A null value is written the same way: an empty XML element and no CSV cell.
                if (UseXML)
                {
                    Writer.WriteStartElement(valueColName);
                    if (markAsDefaultValue)
                    {
                        Writer.WriteAttributeString("default", XmlConvert.ToString(true));
                    }
                    Writer.WriteEndElement();
                }
            }
        }

       /// <summary>
       /// XML text comes from XmlConvert and is culture-independent, while CSV text follows
       /// Culture; each typed writer tags the CSV cell with its type code.
       /// </summary>
       public void WriteElementBoolean(string name, bool value)
        {
            if (UseXML)
            {
                _writer.WriteElementString(name, XmlConvert.ToString(value));
            }
            else if (UseCSV)
            {
                _csvWriter.SetValue(name, value.ToString(Culture), TypeCode.Boolean);
            }
        }

        public void WriteElementInteger(string name, int value)
        {
            if (UseXML)
            {
                _writer.WriteElementString(name, XmlConvert.ToString(value));
            }
            else if (UseCSV)
            {
                _csvWriter.SetValue(name, value.ToString(Culture), System.TypeCode.Int32);
            }
        }

        public void WriteElementBigInt(string name, long value)
        {
            if (UseXML)
            {
                _writer.WriteElementString(name, XmlConvert.ToString(value));
            }
            else if (UseCSV)
            {
                _csvWriter.SetValue(name, value.ToString(Culture), TypeCode.Int64);
            }
        }

        public void WriteElementDouble(string name, double value)
        {
            if (UseXML)
            {
                _writer.WriteElementString(name, XmlConvert.ToString(value));
            }
            else if (UseCSV)
            {
                // The round-trip "R" format keeps full precision when the text is read back.
                _csvWriter.SetValue(name, value.ToString("R", Culture), TypeCode.Double);
            }
        }

        public void WriteElementFloat(string name, float value)
        {
            if (UseXML)
            {
                _writer.WriteElementString(name, XmlConvert.ToString(value));
            }
            else if (UseCSV)
            {
                // Floats are written with "R" but tagged Double, so the CSV cell is typed like a
                // double.
                _csvWriter.SetValue(name, value.ToString("R", Culture), TypeCode.Double);
            }
        }

        /// <summary>
        /// XML always gets the UTC form from XmlConvert regardless of the time flags, while CSV
        /// goes through PersistDateTimeToString and its flags.
        /// </summary>
        public void WriteElementDateTime(string name, DateTime value, AFTimeZone serverTimeZone)
        {
            if (UseXML)
            {
                _writer.WriteElementString(name, XmlConvert.ToString(value, XmlDateTimeSerializationMode.Utc));
            }
            else if (UseCSV)
            {
				string valueAsString = this.PersistDateTimeToString(value, serverTimeZone);
                _csvWriter.SetValue(name, valueAsString, TypeCode.DateTime);
            }
        }

        /// <summary>
        /// Writes an element marked with xsi:nil; every call here is XML-only, so CSV writes
        /// nothing.
        /// </summary>
        public void WriteNilElement(string name)
        {
            ExportStartElement(name);
            ExportAttributeString("xsi", "nil", null, XmlConvert.ToString(true));
            ExportEndElement();
        }

        /// <summary>
        /// Must be called while an element's start tag is still open, as XmlWriter allows
        /// attributes only there; CSV ignores it.
        /// </summary>
        public void WriteAttributeID(Guid id)
        {
            ExportAttributeString("id", XmlConvert.ToString(id));
        }

		/// <summary>
		/// CSV cells written here are always typed String.
		/// </summary>
		public void ExportStringValue(string name, string value)
		{
			if (UseXML)
			{
				_writer.WriteElementString(name, value);
			}
			else if (UseCSV)
			{
                _csvWriter.SetValue(name, value, System.TypeCode.String);
			}
		}

		/// <summary>
		/// Same as ExportStringValue, except the CSV cell is tagged with the given type code.
		/// </summary>
		public void ExportTypedStringValue(string name, string value, TypeCode valTypeCode)
		{
			if (UseXML)
			{
				_writer.WriteElementString(name, value);
			}
			else if (UseCSV)
			{
				_csvWriter.SetValue(name, value, valTypeCode);
			}
		}

		/// <summary>
		/// This and the other XML-structure methods down to ExportRaw are no-ops in CSV mode, so
		/// shared export code can call them for either format.
		/// </summary>
		public void ExportStartElement(string name)
		{
			if (UseXML)
			{
				_writer.WriteStartElement(name);
			}
		}

		public void ExportEndElement()
		{
			if (UseXML)
			{
				_writer.WriteEndElement();
			}
		}

		public void ExportValue(string name)
		{
			if (UseXML)
			{
				_writer.WriteValue(name);
			}
		}

		public void ExportAttributeString(string localName, string value)
		{
			if (UseXML)
			{
				_writer.WriteAttributeString(localName, value);
			}
		}

		public void ExportAttributeString(string localName, string ns, string value)
		{
			if (UseXML)
			{
				_writer.WriteAttributeString(localName, ns, value);
			}
		}

		public void ExportAttributeString(string prefix, string localName, string ns, string value)
		{
			if (UseXML)
			{
				_writer.WriteAttributeString(prefix, localName, ns, value);
			}
		}

		/// <summary>
		/// The text goes into the XML output without escaping.
		/// </summary>
		public void ExportRaw(string data)
		{
			if (UseXML)
			{
				_writer.WriteRaw(data);
			}
		}

        /// <summary>
        /// Both identity overloads build the status from MSG_PROCESSING_LONG; this one takes the
        /// identity as text and reports Unknown as the event's identity.
        /// </summary>
        internal void ExportFinishCurrentLine(string identityString, string subIdentifier, Guid uniqueId, string objName)
        {
            if (UseCSV)
            {
                internalExportFinishCurrentLine(AFIdentity.Unknown, subIdentifier, uniqueId,
                    AFSupport.FormatString(Resources.MSG_PROCESSING_LONG, identityString, objName));
            }
        }
        public void ExportFinishCurrentLine(AFIdentity identity, string subIdentifier, Guid uniqueId, string objName)
        {
            if (UseCSV)
            {
                internalExportFinishCurrentLine(identity, subIdentifier, uniqueId,
                    AFSupport.FormatString(Resources.MSG_PROCESSING_LONG, identity.ToString(), objName));
            }
        }

        /// <summary>
        /// PI state-set values are labelled as digital states, using the numeric value when the
        /// name is empty; other objects use their friendly encoded name, and a null object finishes
        /// the line with an empty status.
        /// </summary>
        public void ExportFinishCurrentLine(AFObject currentObj)
        {
            if (UseCSV)
            {
                if (currentObj != null)
                {
                    AFEnumerationValue enVal = currentObj as AFEnumerationValue;
                    if ((enVal != null) && (enVal.IsPIStateSetValue))
                    {
                        if (string.IsNullOrEmpty(enVal.Name))
                        {
                            internalExportFinishCurrentLine(currentObj.Identity, null, currentObj.ID,
                                AFSupport.FormatString(Resources.MSG_PROCESSING_LONG_WITH_VALUE,
                                                Resources.ENUMExtra_AFIdentity_DigitalState, enVal.Value));
                        }
                        else
                        {
                            internalExportFinishCurrentLine(currentObj.Identity, null, currentObj.ID,
                                AFSupport.FormatString(Resources.MSG_PROCESSING_LONG,
                                            Resources.ENUMExtra_AFIdentity_DigitalState, enVal.Name));
                        }
                    }
                    else
                    {
                        internalExportFinishCurrentLine(currentObj.Identity, null, currentObj.ID,
                                AFSupport.FormatString(Resources.MSG_PROCESSING_SHORT,
                                                currentObj.EncodeName(AFEncodeType.FriendlyName, false)));
                    }
                }
                else
                {
                    internalExportFinishCurrentLine(AFIdentity.Unknown, null, Guid.Empty, string.Empty);
                }
            }

        }

        /// <summary>
        /// Headings are added only to the CSV writer; XML has no header.
        /// </summary>
        public void ExportAddHeading(string headingLabel)
        {
            if (UseCSV)
            {
                _csvWriter.AddHeading(headingLabel);
            }
        }

        /// <summary>
        /// The original heading goes into the CSV header, and the mapping is applied later by
        /// internalMapHeadings; ListDictionary.Add throws on a key already present, and keys
        /// compare case-insensitively.
        /// </summary>
        public void ExportAddMappedHeading(string origHeading, string mappedHeading)
        {
            if (UseCSV)
            {
                ExportAddHeading(origHeading);
                if (_mappedHeadings == null)
                {
                    // ignore case on heading comparison
                    _mappedHeadings = new ListDictionary(System.StringComparer.OrdinalIgnoreCase);
                }
                if (_mappedHeadings != null)
                {
                    _mappedHeadings.Add(origHeading, mappedHeading);
                }
            }
        }

        /// <summary>
        /// Takes the header row and column types from the CSV writer and, if a handler exists and
        /// the row is not empty, sends them as callback data in an event.
        /// </summary>
        public void ExportFinishHeader(bool applyMappings)
        {
            if (UseCSV)
            {
                TypeCode[] valTypes;
                string[] values = _csvWriter.FinishHeader(out valTypes);
                if ((values != null) && (values.Length > 0) && (valTypes != null) && HasEventHandler)
                {
                    object[] cbData = new object[2];
                    if (applyMappings)
                    {
                        // With applyMappings the handler receives mapped headings, for example
                        // "ElementName" in place of an original "Name".
                        cbData[0] = internalMapHeadings(values);
                    }
                    else
                    {
                        cbData[0] = values;
                    }
                    cbData[1] = valTypes;
                    if (this.AutoIncrementLineNumbers)
                    {
                        this.LineNumber++;
                    }
                    AFProgressEventArgs args = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.Unknown, Guid.Empty, string.Empty,
                                                                       this.LineNumber, 0, cbData);
                    RaiseProgressEvent(this, args);
                }
            }
        }

        /// <summary>
        /// Takes the finished row and its types from the CSV writer and sends them, with flagged
        /// column indexes and the subIdentifier, to the handler as a four-entry array.
        /// </summary>
        internal void internalExportFinishCurrentLine(AFIdentity identity, string subIdentifier, Guid uniqueId, string statusText)
        {
            if (UseCSV)
            {
                TypeCode[] valTypes;
                string[] values = _csvWriter.FinishCurrentLine(out valTypes);
                if ((values != null) && (valTypes != null) && (HasEventHandler))
                {
                    int[] badPositionIndexes = null;
                    // The flagged indexes are copied and then cleared, so each row reports only
                    // its own columns; without a handler or a row, they are kept for the next
                    // line.
                    if (_badPositions != null)
                    {
                        badPositionIndexes = _badPositions.ToArray();
                        _badPositions.Clear();
                    }
                    object[] cbData = new object[4];
                    cbData[0] = values;
                    cbData[1] = valTypes;
                    cbData[2] = badPositionIndexes;
                    cbData[3] = subIdentifier;          // special handling for tables, extra column or two
                    if (this.AutoIncrementLineNumbers)
                    {
                        this.LineNumber++;
                    }
                    AFProgressEventArgs args = new AFProgressEventArgs(AFProgressStatus.InProgress, identity, uniqueId, statusText,
                                                                       this.LineNumber, 0, cbData);
                    // Raised before the deferred event, so the handler sees the line first; either
                    // call can throw if the handler cancels.
                    RaiseProgressEvent(this, args);

                    if (_deferredProgressArgs != null)
                    {
                        RaiseProgressEvent(this, _deferredProgressArgs);
                        _deferredProgressArgs = null;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the input unchanged when no mappings exist; with mappings, each heading present
        /// as a key is replaced and the rest copied, and a null or empty input gives null.
        /// </summary>
        private string[] internalMapHeadings(string[] sourceHeadings)
        {
            string[] result = null;
            if ((_mappedHeadings != null) && (_mappedHeadings.Count > 0))
            {
                if ((sourceHeadings != null) && (sourceHeadings.Length > 0))
                {
                    int count = sourceHeadings.Length;
                    result = new string[count];
                    for (int i = 0; i < count; i++)
                    {
                        string header = sourceHeadings[i];
                        if (_mappedHeadings.Contains(header))
                        {
                            // With a mapping "Name" to "ElementName", headings Name, Parent become
                            // ElementName, Parent.
                            result[i] = _mappedHeadings[header] as string;
                        }
                        else
                        {
                            result[i] = header;
                        }
                    }
                }
                return result;
            }
            return sourceHeadings;
        }

	}
}
