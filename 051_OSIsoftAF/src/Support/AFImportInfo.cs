using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Globalization;

using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Support
{
  internal class AFImportInfo
  {
    /// <summary>
    /// The reader is cast with "as", so a reader of the wrong kind for importXml leaves the
    /// matching field null rather than failing here.
    /// </summary>
    public AFImportInfo(PIImportMode mode, bool importXml, AFObject importObject, Object reader, EventHandler<AFProgressEventArgs> eventHandler)
    {
      _mode = mode;
      _importObject = importObject;
      _readerAlternateLineNumber = -1;
      _readerAlternatePosition = -1;
      // UseXML is set before UseCSV because each setter switches Culture: for XML the UseCSV=false
      // that follows leaves Culture invariant, and for CSV the UseCSV=true that follows switches
      // it to the current culture.
      this.UseXML = importXml;
      this.UseCSV = !importXml;
      this.AnalysisAttributeMapMode = AFAnalysisAttributeMappingMode.KeepAll;
      if (this.UseXML)
      {
        _reader = reader as XmlReader;
      }
      else if (this.UseCSV)
      {
        _csvReader = reader as AFCsvReader;
        // A CSV reader without the selected column marks the whole file for import.
        if (_csvReader != null && !_csvReader.IsSelectedPresent)
          this.ImportAllCSV = true;
      }
      _eventHandler = eventHandler;
      // just initialize this to Unknown now
      _lastIdentity = AFIdentity.Unknown;
      _skipNextRead = false;

    }

    #region AFImportInfo properties

    /// <summary>
    /// Starts as KeepAll from the constructor; callers may switch to Clear or TryToResolve.
    /// </summary>
    public AFAnalysisAttributeMappingMode AnalysisAttributeMapMode
    {
      get { return _attributeMapMode; }
      set { _attributeMapMode = value; }
    }

    public PIImportMode Mode
    {
      get { return _mode; }
      set { _mode = value; }
    }

    /// <summary>The mode bit of keeping the unique IDs the file gives (cleared for a paste
    /// into another system).</summary>
    internal const PIImportMode PreserveUniqueID = PIImportMode.PreserveUniqueIDs;

    /// <summary>The mode of placing objects at the paths the file gives. This version has no
    /// such mode, so it has no bits and clearing it changes nothing.</summary>
    internal const PIImportMode SetPath = (PIImportMode)0;

    public Version SchemaVersion
    {
      get { return _schemaVersion; }
      set { _schemaVersion = value; }
    }

    /// <summary>
    /// False when no schema version has been read yet, so callers need not check for null first.
    /// </summary>
    public bool IsAF1Schema
    {
      get
      {
        return _schemaVersion != null && _schemaVersion.Major == 1;
      }
    }

    public Version SoftwareVersion
    {
      get { return _softwareVersion; }
      set { _softwareVersion = value; }
    }

    public string ExportedType
    {
      get { return _exportedType; }
      set { _exportedType = value; }
    }

    public string ExportedMode
    {
      get { return _exportedMode; }
      set { _exportedMode = value; }
    }

    public string ExportedObjectName
    {
      get { return _exportedObjectName; }
      set { _exportedObjectName = value; }
    }

    public string ExportedParentKey
    {
      get { return _exportedParentKey; }
      set { _exportedParentKey = value; }
    }

    public AFObject ImportObject
    {
      get { return _importObject; }
      set { _importObject = value; }
    }

    public string ImportObjectAlternateName
    {
      get { return _importObjectAlternateName; }
      set { _importObjectAlternateName = value; }
    }


    protected XmlReader Reader
    {
      get { return _reader; }
    }

    protected AFCsvReader CSVReader
    {
      get { return _csvReader; }
    }

    public CultureInfo Culture
    {
      get { return _culture; }
      set { _culture = value; }
    }

    public bool HasEventHandler
    {
      get { return _eventHandler != null; }
    }

    /// <summary>
    /// Like the other mode properties below, tests whether every bit of one PIImportMode flag is
    /// set in the current mode.
    /// </summary>
    public bool AllowCreate
    {
      get
      {
        return (_mode & PIImportMode.AllowCreate) == PIImportMode.AllowCreate;
      }
    }

    public bool AllowUpdate
    {
      get
      {
        return (_mode & PIImportMode.AllowUpdate) == PIImportMode.AllowUpdate;
      }
    }

    public bool GenerateUniqueNames
    {
      get
      {
        return (_mode & PIImportMode.GenerateUniqueNames) == PIImportMode.GenerateUniqueNames;
      }
    }

    /// <summary>
    /// A plain auto-property that no other member of this class reads or sets.
    /// </summary>
    public bool SetUniqueIDDisabled { get; set; }

    public bool PasteOperation
    {
      get
      {
        return (_mode & PIImportMode.PasteOperation) == PIImportMode.PasteOperation;
      }
    }

    public bool AutoCheckIn
    {
      get
      {
        return (_mode & PIImportMode.AutoCheckIn) == PIImportMode.AutoCheckIn;
      }
    }

    public bool Compatibility
    {
      get
      {
        return (_mode & PIImportMode.Compatibility) == PIImportMode.Compatibility;
      }
    }

    public bool CreateCategories
    {
      get
      {
        return (_mode & PIImportMode.CreateCategories) == PIImportMode.CreateCategories;
      }
    }

    public bool CreateConfig
    {
      get
      {
        return (_mode & PIImportMode.CreateConfig) == PIImportMode.CreateConfig;
      }
    }

    public bool DeleteOperation
    {
      get
      {
        return (_mode & PIImportMode.DeleteOperation) == PIImportMode.DeleteOperation;
      }
    }

    public bool PreserveUniqueIDs
    {
      get { return (_mode & PIImportMode.PreserveUniqueIDs) == PIImportMode.PreserveUniqueIDs; }
    }

    public bool DisableNewAnalysesAndNotifications
    {
      get { return (_mode & PIImportMode.DisableNewAnalysesAndNotifications) == PIImportMode.DisableNewAnalysesAndNotifications; }
    }

    /// <summary>
    /// Errors may be continued past only when a progress handler exists to see them and this is not
    /// a paste; RaiseProgressEvent uses this to decide whether Cancel and CancelNext are cleared.
    /// </summary>
    public bool ContinueOnError
    {
        get
        {
            return !this.PasteOperation && _eventHandler != null;
        }
    }

    /// <summary>
    /// Set by RaiseProgressEvent when the handler cancels; ConfigureDataReferences stops early once
    /// it is true.
    /// </summary>
    public bool Canceled
    {
      get { return _canceled; }
    }

    public bool LoadingLibrary
    {
      get { return _loadingLibrary; }
      set { _loadingLibrary = value; }
    }

    /// <summary>
    /// Setting true also forces the invariant culture, so numbers and dates in XML are
    /// culture-independent.
    /// </summary>
    public bool UseXML
    {
      get { return _useXml; }
      set
      {
        _useXml = value;
        if (value)
          Culture = CultureInfo.InvariantCulture;
      }
    }

    /// <summary>
    /// Setting true switches to the current culture, so CSV values are read the way the local user
    /// writes them.
    /// </summary>
    public bool UseCSV
    {
      get { return _useCsv; }
      set
      {
        _useCsv = value;
        if (value)
          Culture = CultureInfo.CurrentCulture;
      }
    }

    public bool ImportAllCSV
    {
      get { return _importAllCSV; }
      set { _importAllCSV = value; }
    }

    public int ErrorCount
    {
      get { return _errorCount; }
    }

    public bool NeedCaseCollectElements
    {
      get { return _needCaseCollectElements; }
      set { _needCaseCollectElements = value; }
    }

    /// <summary>
    /// While this is 0 or greater it overrides the live reader position; ConfigureDataReferences
    /// uses it to report errors at the line where an object was read rather than where the reader
    /// is now.
    /// </summary>
    public int ReaderAlternateLineNumber
    {
      get { return _readerAlternateLineNumber; }
      set { _readerAlternateLineNumber = value; }
    }

    public int ReaderAlternatePosition
    {
      get { return _readerAlternatePosition; }
      set { _readerAlternatePosition = value; }
    }

    /// <summary>
    /// Always false for CSV, which exposes attributes only by column name through
    /// ReaderGetAttribute.
    /// </summary>
    public bool ReaderHasAttributes
    {
      get
      {
        if (!this.UseXML)
          return false;

        return this.Reader.HasAttributes;
      }
    }

    /// <summary>
    /// For CSV a node counts as empty when the current cell value is null or "".
    /// </summary>
    public bool ReaderCurrentNodeIsEmpty
    {
      get
      {
        if (this.UseXML)
          return this.Reader.IsEmptyElement;

        if (this.UseCSV)
          return String.IsNullOrEmpty(this.CSVReader.CurrentValue);

        return true;
      }
    }

    /// <summary>
    /// Returns the alternate line number when one is set, else the XmlTextReader line (other
    /// XmlReader types give no line info) or the CSV reader line; with no source it returns the
    /// initial -1.
    /// </summary>
    public int ReaderCurrentLineNumber
    {
      get
      {
        int nl = ReaderAlternateLineNumber;
        if (nl < 0)
        {
          if (this.UseXML && this.Reader != null)
          {
            XmlTextReader r = this.Reader as XmlTextReader;
            if (r != null && r.HasLineInfo())
              nl = r.LineNumber;
          }
          else if (this.UseCSV && this.CSVReader != null)
          {
            nl = this.CSVReader.LineNumber;
          }
        }
        return nl;
      }
    }

    /// <summary>
    /// For CSV the "node" is the current column, so its heading name is returned.
    /// </summary>
    public string ReaderCurrentNodeName
    {
      get
      {
        if (this.UseXML)
        {
          if (this.Reader != null)
            return this.Reader.Name;

          return String.Empty;
        }
        else  if (this.UseCSV)
        {
          if (CSVReader != null)
            return this.CSVReader.CurrentColName;

          return String.Empty;
        }

        return String.Empty;
      }
    }

    /// <summary>
    /// Same precedence as ReaderCurrentLineNumber, but for the column within the line.
    /// </summary>
    public int ReaderCurrentPosition
    {
      get
      {
        int np = ReaderAlternatePosition;
        if (np < 0)
        {
          if (this.UseXML && this.Reader != null)
          {
            XmlTextReader r = this.Reader as XmlTextReader;
            if (r != null && r.HasLineInfo())
              np = r.LinePosition;
          }
          else if (this.UseCSV && this.CSVReader != null)
          {
            np = this.CSVReader.LinePosition;
          }
        }
        return np;
      }
    }

    #endregion

    /// <summary>
    /// Every call adds to the total shown as OperationsCompleted in progress events; only calls
    /// with incrementSinceCounts feed the batch counter that SetNextIdentity compares against 150.
    /// </summary>
    public void IncrementImportedCounts(Boolean incrementSinceCounts, AFIdentity identity)
    {
      ++_importedCount;
      if (incrementSinceCounts)
      {
        ++_importedSinceApplyCount;
        ++_importedSinceCheckInCount;
      }

      // Importing a system-level object (units of measure, contacts, libraries, security
      // identities and mappings) makes the next ApplyChanges or CheckIn also apply or check in the
      // PISystem, not just the database.
      if (!_needSystemCheckIn)
      {
        switch (identity)
        {
          case AFIdentity.UOMDatabase:
          case AFIdentity.UOM:
          case AFIdentity.UOMBaseClass:
          case AFIdentity.UOMClass:
          case AFIdentity.Contact:
          case AFIdentity.NotificationContactTemplate:
          case AFIdentity.Library:
          case AFIdentity.UOMGroup:
          case AFIdentity.SecurityIdentity:
          case AFIdentity.SecurityMapping:
            _needSystemCheckIn = true;
            break;

          default:
            break;
        }
      }

    }

    public void CloseReader()
    {
      if (this.UseXML)
      {
        if (this.Reader != null)
          this.Reader.Close();
        return;
      }
      else if (this.UseCSV)
      {
        if (CSVReader != null)
          CSVReader.Close();
        return;
      }
    }

    /// <summary>
    /// After ReadInnerContent the XmlReader already stands on the node following the element, so
    /// one Read is answered with true without moving; otherwise that node would be stepped over.
    /// </summary>
    public Boolean Read()
    {
      if (this.UseXML)
      {
        if (_skipNextRead)
        {
          _skipNextRead = false;
          return true;
        }
        return this.Reader.Read();
      }

      if (this.UseCSV)
      {
        return CSVReader.Read();
      }

      return false;
    }

    /// <summary>
    /// Returns the element's inner XML and arranges for the next Read to be skipped; CSV has no
    /// nested content and gets "".
    /// </summary>
    public String ReadInnerContent()
    {
      if (this.UseXML)
      {
        String xml = Reader.ReadInnerXml();
        _skipNextRead = true;
        return xml;
      }
      else if (this.UseCSV)
      {
        return String.Empty;
      }

      return String.Empty;
    }

    public string ReadString()
    {
      if (this.UseXML)
      {
        if (this.Reader != null)
          return this.Reader.ReadString();

        return String.Empty;
      }
      else if (this.UseCSV)
      {
        if (CSVReader != null)
          return this.CSVReader.CurrentValue;

        return String.Empty;
      }

      return String.Empty;
    }

    /// <summary>
    /// For XML the reader must be on the end tag with exactly this name; CSV delegates the decision
    /// to the CSV reader.
    /// </summary>
    public Boolean ReaderAtObjectEnd(String name)
    {
      if (this.UseXML && this.Reader != null)
      {
        return (this.Reader.NodeType == XmlNodeType.EndElement) && (this.ReaderCurrentNodeName == name);
      }
      else if (this.UseCSV && CSVReader != null)
      {
        return this.CSVReader.AtObjectEnd();
      }

      return false;
    }



    /// <summary>
    /// Null or "" give Guid.Empty; any other text that is not a valid GUID makes XmlConvert.ToGuid
    /// throw a FormatException.
    /// </summary>
    public static Guid ToGuid(String value)
    {
      Guid theResult;
      if (!String.IsNullOrEmpty(value))
      {
        theResult = System.Xml.XmlConvert.ToGuid(value);
      }
      else
      {
        theResult = Guid.Empty;
      }

      return theResult;

    }

    public Guid ReaderGetAttributeAsGuid(string name)
    {
      return ToGuid(this.ReaderGetAttribute(name));
    }

    /// <summary>
    /// Attributes by index exist only for XML; CSV always gets null.
    /// </summary>
    public String ReaderGetAttribute(int index)
    {
      if (this.UseXML)
      {
        XmlReader r = this.Reader;
        if (r != null)
          return r.GetAttribute(index);
      }

      return null;
    }

    public String ReaderGetAttribute(string name)
    {
      XmlReader r = this.Reader;
      if (this.UseXML && r != null)
      {
        return r.GetAttribute(name);
      }
      else if (this.UseCSV && CSVReader != null)
      {
        return CSVReader.GetAttribute(name);
      }

      return null;
    }

    /// <summary>
    /// For XML, "found" means GetAttribute returned non-null; CSV reports its own found flag, which
    /// lets callers tell a missing column from an empty cell.
    /// </summary>
    public String ReaderGetAttribute(string name, out bool attributeFound)  
    {
      String resultString = null;
      attributeFound = false;
      XmlReader r = this.Reader;
      if (this.UseXML && r != null)
      {
        resultString = r.GetAttribute(name);
        if (resultString != null)
        {
          attributeFound = true;
        }
      }
      else if (this.UseCSV && CSVReader != null)
      {
        resultString = CSVReader.GetAttribute(name, out attributeFound);
      }

      return resultString;
    }

    public String ReaderGetAttribute(string name, string namespaceURI)
    {
      if (this.UseXML)
      {
        XmlReader r = this.Reader;
        if (r != null)
          return r.GetAttribute(name, namespaceURI);
      }

      return null;
    }

    public String[] ReaderGetHeadings()
    {
      if (this.UseCSV && CSVReader != null)
        return this.CSVReader.Headings;

      return null;
    }

    /// <summary>
    /// CSV has no element structure, so every position counts as a start element; the same holds
    /// for the two overloads below.
    /// </summary>
    public Boolean ReaderIsStartElement()
    {
      bool res = false;
      XmlReader r = this.Reader;
      if (this.UseXML && r != null)
      {
        res = r.IsStartElement();
      }
      else if (this.UseCSV)
      {
        res = true;
      }

      return res;
    }

    public Boolean ReaderIsStartElement(string name)
    {
      bool res = false;
      XmlReader r = this.Reader;
      if (this.UseXML && r != null)
      {
        res = r.IsStartElement(name);
      }
      else if (this.UseCSV)
      {
        res = true;
      }

      return res;
    }

    public Boolean ReaderIsStartElement(string name, string ns)
    {
      bool res = false;
      XmlReader r = this.Reader;
      if (this.UseXML && r != null)
      {
        res = r.IsStartElement(name, ns);
      }
      else if (this.UseCSV)
      {
        res = true;
      }

      return res;
    }

    /// <summary>
    /// CSV has no XML content model, so it always reports XmlNodeType.None.
    /// </summary>
    public XmlNodeType ReaderMoveToContent()
    {
      if (this.UseXML)
        return this.Reader.MoveToContent();

      if (this.UseCSV)
        return XmlNodeType.None;
    
    return XmlNodeType.None;
    }

    /// <summary>
    /// For CSV, skipping the current object means dropping the rest of the current line.
    /// </summary>
    public void ReaderSkip()
    {
      if (this.UseXML)
      {
        this.Reader.Skip();
        return;
      }

      else if (this.UseCSV)
      {
        this.CSVReader.SkipToEndOfLine();
        return;
      }
    }

    /// <summary>
    /// Errors are counted whether or not a handler exists; after the handler runs, a Cancel request
    /// throws for HasError and Canceled statuses, only marks the run canceled for other statuses,
    /// and is ignored for PromptForContinue.
    /// </summary>
    public void RaiseProgressEvent(object sender, AFProgressEventArgs args)
    {
      if (args.Status == AFProgressStatus.HasError)
        ++_errorCount;
      if (_eventHandler != null)
      {
        args.OperationsCompleted = _importedCount;   // feature 116356
        _eventHandler.Invoke(sender, args);
      }
      if (args.Cancel && args.Status != AFProgressStatus.PromptForContinue)
      {
        _canceled = true;
        if (args.Status == AFProgressStatus.HasError)
          throw new OperationCanceledException(args.ToString());
        else if (args.Status == AFProgressStatus.Canceled)
          throw new OperationCanceledException(OSIsoft.AF.Properties.Resources.ERR_IMPORT_CANCELED);
      }

    }

    /// <summary>
    /// Finds the best line and position for the error, then defers to the formatting overload; a
    /// paste counts the error and rethrows it at once instead of reporting it.
    /// </summary>
    public bool RaiseProgressEvent(AFObject sender, Exception ex, Boolean canContinue)
    {
      if (ex == null)
      {
        return true;
      }

      int nl = 0;
      int np = 0;
      if (PasteOperation)
      {
        ++_errorCount;
        throw ex;
      }
      // An XmlException carries its own location, which is more exact than the reader's current
      // position; with no source at all the location stays 0,0.
      if (ex is XmlException)
      {
        XmlException xmlex = ex as XmlException;
        nl = xmlex.LineNumber;
        np = xmlex.LinePosition;
      }
      else if (this.Reader != null && this.Reader is XmlTextReader && ((XmlTextReader)this.Reader).HasLineInfo())
      {
        XmlTextReader r = _reader as XmlTextReader;
        nl = r.LineNumber;
        np = r.LinePosition;
      }
      else if (this.CSVReader != null && CSVReader.HasLineInfo)
      {
        nl = CSVReader.LineNumber;
        np = CSVReader.LinePosition;
      }

      return this.RaiseProgressEvent(sender, ex, nl, np, canContinue);
    }

    /// <summary>
    /// Returns true for no exception; otherwise returns CancelNext as left by the handler, or
    /// throws OperationCanceledException when the handler keeps Cancel set.
    /// </summary>
    public bool RaiseProgressEvent(object sender, Exception ex, int lineNumber, int linePosition, Boolean canContinue)
    {
      if (ex == null)
      {
        return true;
      }

      ++_errorCount;
      string name = null;
      AFIdentity identity = AFIdentity.Unknown;
      AFObject afo = null;
      Guid id = Guid.Empty;

      // PISystem objects give no name, so their errors use the no-name messages; a PIPoint is
      // reported under its server with the point name.
      afo = sender as AFObject;
      if (afo != null)
      {
        if (!(afo is PISystem))
          name = afo.FriendlyName();
        identity = afo.Identity;
        id = afo.ID;
      }
      else
      {
        PI.PIPoint pipoint = sender as PI.PIPoint;
        if (pipoint != null)
        {
          afo = pipoint.Server;
          name = pipoint.Name;
          identity = AFIdentity.PIPoint;
        }
      }

      string message = ex.Message;
      XmlException xmlex = ex as XmlException;
      if (this.PasteOperation)
      {
        if (PasteOperation)
          throw ex;
      }
      else if (String.IsNullOrEmpty(name))
      {
        // A negative line number means no location is known, so the bare exception message is
        // used.
        if (lineNumber < 0)
          message = ex.Message;
        else if (xmlex != null)
        {
          if (String.IsNullOrEmpty(this.Reader.Name))
            message = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_ERROR_AT, lineNumber, linePosition, ex.Message);
          else
            message = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_ERROR_AT_AND_NEAR, lineNumber, linePosition, this.Reader.Name, ex.Message);
        }
        else if (this.Reader != null && this.Reader is XmlTextReader && ((XmlTextReader)this.Reader).HasLineInfo())
        {
          if (String.IsNullOrEmpty(_reader.Name))
            message = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_ERROR_AT, lineNumber, linePosition, ex.Message);
          else
            message = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_ERROR_AT_AND_NEAR, lineNumber, linePosition, _reader.Name, ex.Message);
        }
        else if (this.Reader != null && !String.IsNullOrEmpty(this.Reader.Name))
          message = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_ERROR_NEAR, this.Reader.Name, ex.Message);
        else if (this.CSVReader != null && CSVReader.HasLineInfo)
          message = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_ERROR_AT, lineNumber, linePosition, ex.Message);
        else
          message = OSIsoft.AF.Properties.Resources.ERR_IMPORT_ERROR_OCCURRED + "\r\n" + ex.Message;
      }
      else
      {
        if (lineNumber < 0)
          message = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_ERROR_OCCURRED_WHILE_PROCESSING, name, ex.Message);
        else if (xmlex != null)
        {
          if (String.IsNullOrEmpty(this.Reader.Name))
            message = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_ERROR_AT_WHILE_PROCESSING, lineNumber, linePosition, name, ex.Message);
          else
            message = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_ERROR_AT_AND_NEAR_WHILE_PROCESSING, lineNumber, linePosition, this.Reader.Name, name, ex.Message);
        }
        else if (this.Reader != null && this.Reader is XmlTextReader && ((XmlTextReader)this.Reader).HasLineInfo())
        {
          if (String.IsNullOrEmpty(_reader.Name))
            message = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_ERROR_AT_WHILE_PROCESSING, lineNumber, linePosition, name, ex.Message);
          else
            message = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_ERROR_AT_AND_NEAR_WHILE_PROCESSING, lineNumber, linePosition, _reader.Name, name, ex.Message);
        }
        else if (this.Reader != null && !String.IsNullOrEmpty(this.Reader.Name))
          message = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_ERROR_NEAR_WHILE_PROCESSING, this.Reader.Name, name, ex.Message);
        else if (this.CSVReader != null && CSVReader.HasLineInfo)
          message = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_ERROR_AT_WHILE_PROCESSING, lineNumber, linePosition, name, ex.Message);
        else
          message = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_ERROR_OCCURRED_WHILE_PROCESSING, name, ex.Message);
      }

      // The error message and location are packed into one HasError event for the handler.
      AFProgressEventArgs args = new AFProgressEventArgs(AFProgressStatus.HasError, identity, id, message, lineNumber, linePosition, null);

      // initialize to cancel only
      if (canContinue)
        args.CanContinue = true;

      // Only when the caller allows continuing and ContinueOnError holds are Cancel and CancelNext
      // cleared before the handler sees them; otherwise they keep what the AFProgressEventArgs
      // constructor gave them.
      if (canContinue && ContinueOnError)
      {
        args.CancelNext = false;
        args.Cancel = false;
      }

      if (_eventHandler != null)
      {
        args.OperationsCompleted = _importedCount;   // feature 116356
        _eventHandler.Invoke(sender, args);
      }

      if (args.Cancel)
      {
        _canceled = true;
        if (args.Status == AFProgressStatus.HasError)
        {
          // Without a handler the original exception is kept as the inner exception, because
          // nothing else has seen it; with a handler it was already reported through the event.
          if (_eventHandler == null)
            throw new OperationCanceledException(message, ex);
          else
            throw new OperationCanceledException(message);
        }
        else if (args.Status == AFProgressStatus.Canceled)
          throw new OperationCanceledException(OSIsoft.AF.Properties.Resources.ERR_IMPORT_CANCELED);
      }

      return args.CancelNext;
    }

    /// <summary>
    /// Call before each object is read, with Unknown at the end. A change of object kind flushes
    /// deferred changes and applies or checks in; a child read right after its parent (Analysis or
    /// NotificationRule after Element, Analysis after Notification, the template forms after their
    /// templates) does not count as a change.
    /// </summary>
    public void SetNextIdentity(AFIdentity nextIdentity)
    {
      // Because && binds tighter than ||, the flush runs when the next identity is Unknown, or
      // when it differs from the last one and is not one of the listed parent/child pairs.
      if (nextIdentity == AFIdentity.Unknown ||
        nextIdentity != _lastIdentity &&
        !(nextIdentity == AFIdentity.Analysis && _lastIdentity == AFIdentity.Element) &&
        !(nextIdentity == AFIdentity.AnalysisTemplate && _lastIdentity == AFIdentity.ElementTemplate) &&
        !(nextIdentity == AFIdentity.Analysis && _lastIdentity == AFIdentity.Notification) &&
        !(nextIdentity == AFIdentity.AnalysisTemplate && _lastIdentity == AFIdentity.NotificationTemplate) &&
        !(nextIdentity == AFIdentity.NotificationRule && _lastIdentity == AFIdentity.Element) &&
        !(nextIdentity == AFIdentity.NotificationRuleTemplate && _lastIdentity == AFIdentity.ElementTemplate)
        )
      {
        // deferred processing
        while (this.ProcessDeferredChanges()) ;

        // Both batch counters restart because everything so far is about to be applied or checked
        // in.
        _importedSinceApplyCount = 0;
        _importedSinceCheckInCount = 0;

        // With AutoCheckIn every change of kind checks in; otherwise changes are applied only when
        // moving into a top-level identity from a known one, or when finishing (Unknown) after
        // nothing or after a top-level one.
        try
        {
          if (this.AutoCheckIn)
          {
            this.CheckIn();
          }
          else if (_lastIdentity != AFIdentity.Unknown && AFObject.IdentityIsTopLevel(nextIdentity) ||
                   nextIdentity == AFIdentity.Unknown && (_lastIdentity == AFIdentity.Unknown || AFObject.IdentityIsTopLevel(_lastIdentity))
                  )
          {
            this.ApplyChanges();
          }
        }
        catch (Exception ex)
        {
          string message = this.AutoCheckIn ? AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_DURING_CHECKIN, ex.Message) : AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_DURING_APPLY, ex.Message);
          // Failures are reported as continuable errors with line -1, so the message leaves out a
          // location and the import goes on unless the handler cancels.
          this.RaiseProgressEvent(null, new InvalidOperationException(message, ex), -1, this.ReaderCurrentPosition, true);
        }

        // Cleared after the flush because the system objects it tracked were just handled; the
        // switch at the end of this method sets it again if the next identity is system-level.
        _needSystemCheckIn = false;

        // record the new identity
        _lastIdentity = nextIdentity;

        // if we are in the unknown state, we are either finished or about to exit function. just clean up and go home.
        if (nextIdentity == AFIdentity.Unknown && this.HasDeferredChanges)
        {
          //
          // If we still have changes (could be post all other operations at end of file),
          // apply/checkin those too
          //

          // deferred processing
          while (this.ProcessDeferredChanges()) ;

          _importedSinceApplyCount = 0;
          _importedSinceCheckInCount = 0;

          try
          {
            if (this.AutoCheckIn)
            {
              this.CheckIn();
            }
            else
            {
              this.ApplyChanges();
            }
          }
          catch (Exception ex)
          {
            string message = this.AutoCheckIn ? AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_DURING_CHECKIN, ex.Message) : AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_DURING_APPLY, ex.Message);
            this.RaiseProgressEvent(null, new InvalidOperationException(message, ex), -1, this.ReaderCurrentPosition, true);
          }
        }

      }
      else if (_importedSinceApplyCount >= 150)
      {
        _importedSinceApplyCount = 0;
        try
        {
          if (!this.AutoCheckIn)
          {
            this.ApplyChanges();
          }
          else
          {
            _importedSinceCheckInCount = 0;
            this.CheckIn();
          }
        }
        catch (Exception ex)
        {
          string message = this.AutoCheckIn ? AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_DURING_CHECKIN, ex.Message) : AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_DURING_APPLY, ex.Message);
          this.RaiseProgressEvent(null, new InvalidOperationException(message, ex), -1, this.ReaderCurrentPosition, true);
        }
      }
      else
      {
        // A Model is applied at once, before its contents are read; unlike the other failure paths
        // this one reports the real reader line.
        if (nextIdentity == AFIdentity.Model)
        {
          try
          {
            this.ApplyChanges();
          }
          catch (Exception ex)
          {
            this.RaiseProgressEvent(null, new InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_DURING_APPLY, ex.Message), ex), this.ReaderCurrentLineNumber, this.ReaderCurrentPosition, true);
          }
        }
      }

      // Records that system-level objects are coming, so the next flush also covers the PISystem.
      if (!_needSystemCheckIn)
      {
        switch (nextIdentity)
        {
          case AFIdentity.UOMDatabase:
          case AFIdentity.UOM:
          case AFIdentity.UOMBaseClass:
          case AFIdentity.UOMClass:
          case AFIdentity.Contact:
          case AFIdentity.NotificationContactTemplate:
          case AFIdentity.Library:
          case AFIdentity.UOMGroup:
          case AFIdentity.SecurityIdentity:
          case AFIdentity.SecurityMapping:
            _needSystemCheckIn = true;
            break;

          default:
            break;
        }
      }
    }

    public AFIdentity NextReferenceObjIdentity { get; set; }
    public string NextReferenceObjName { get; set; }

    public string NextOperation
    {
      get { return _nextOperation; }
      set { _nextOperation = value; }
    }


    public List<AFDeferredChange> DeferredChanges
    {
      get { return _deferredChanges; }
    }

    /// <summary>
    /// The list is created lazily, so DeferredChanges is null until the first change is queued.
    /// </summary>
    public void AddDeferredChange(AFDeferredChange deferredChange)
    {
      if (_deferredChanges == null)
        _deferredChanges = new List<AFDeferredChange>();
      _deferredChanges.Add(deferredChange);
    }

    public List<AFDeferredChange> FinalDeferredChanges
    {
      get { return _finalDeferredChanges; }
    }

    /// <summary>
    /// Final deferred changes are held back until ProcessFinalDeferredChanges runs, rather than
    /// being retried at each change of object kind.
    /// </summary>
    public void AddFinalDeferredChange(AFDeferredChange deferredChange)
    {
      if (_finalDeferredChanges == null)
        _finalDeferredChanges = new List<AFDeferredChange>();
      _finalDeferredChanges.Add(deferredChange);
    }


    #region String conversions and retrieval

    /// <summary>
    /// Empty input gives AFTime.MinValue. XML dates are read in the invariant culture and converted
    /// to UTC. CSV text in an invariant or neutral culture is taken as UTC; in a specific culture
    /// it is taken as local time. Text none of these accept goes to AFTime's own parser with the
    /// current culture.
    /// </summary>
    public AFTime ReadDateTime(string inputString)
    {
      if (!String.IsNullOrEmpty(inputString))
      {
        if (UseXML)
        {
          DateTime parsedDate;
          if (DateTime.TryParse(inputString, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out parsedDate))
            return new AFTime(parsedDate);
        }
        else
        {
          DateTime parsedDate;
          if (Culture == CultureInfo.InvariantCulture || _culture.IsNeutralCulture)
          {
            if (DateTime.TryParse(inputString, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out parsedDate))
              return new AFTime(parsedDate);
          }
          else
          {
            if (DateTime.TryParse(inputString, Culture, DateTimeStyles.AssumeLocal, out parsedDate))
              return new AFTime(parsedDate);
          }
        }

        return new AFTime(inputString, Culture);
      }

      return AFTime.MinValue;
    }

    /// <summary>
    /// XML accepts only what XmlConvert accepts ("true", "false", "1", "0"), lowercased first so
    /// "True" also passes, and throws otherwise. CSV accepts true/false in any case, plus "1" or
    /// "x" as true; any other text, including "0", gives false.
    /// </summary>
    public Boolean ReadBoolean(string inputString)
    {
      if (UseXML)
      {
        return XmlConvert.ToBoolean(inputString.ToLowerInvariant());
      }
      else
      {
        Boolean theResult;
        if (!Boolean.TryParse(inputString, out theResult))
        {
          if (string.Equals(inputString, bool.TrueString, StringComparison.OrdinalIgnoreCase))
          {
            theResult = true;
          }
          else if (string.Equals(inputString, "1", StringComparison.OrdinalIgnoreCase))
          {
            theResult = true;
          }
          else if (string.Equals(inputString, "x", StringComparison.OrdinalIgnoreCase))
          {
            theResult = true;
          }
          else
          {
            theResult = false;
          }
        }
        return theResult;
      }
    }


    /// <summary>
    /// Same rules as ReadBoolean, but for CSV unrecognized text returns false with outBool false;
    /// the XML path either returns true or throws.
    /// </summary>
    public static Boolean TryReadBoolean(string inputString, Boolean useXml, out Boolean outBool)
    {
      if (useXml)
      {
        outBool = XmlConvert.ToBoolean(inputString.ToLowerInvariant());
        return true;
      }
      else
      {
        Boolean b = true;
        if (!Boolean.TryParse(inputString, out outBool))
        {
          if (string.Equals(inputString, bool.TrueString, StringComparison.OrdinalIgnoreCase))
          {
            outBool = true;
          }
          else if (string.Equals(inputString, "1", StringComparison.OrdinalIgnoreCase))
          {
            outBool = true;
          }
          else if (string.Equals(inputString, "x", StringComparison.OrdinalIgnoreCase))
          {
            outBool = true;
          }
          else
          {
            outBool = false;
            b = false;
          }
        }
        return b;
      }
    }

    /// <summary>
    /// XML numbers use XmlConvert's culture-independent format (e.g. "1.5"); CSV numbers follow
    /// Culture, so "1,5" is one and a half under a comma-decimal culture. ReadInteger and ReadByte
    /// below follow the same split.
    /// </summary>
    public Double ReadDouble(string inputString)
    {
      if (UseXML)
      {
        return XmlConvert.ToDouble(inputString);
      }
      else
      {
        return Convert.ToDouble(inputString, Culture);
      }
    }

    public Int32 ReadInteger(string inputString)
    {
      if (UseXML)
      {
        return XmlConvert.ToInt32(inputString);
      }
      else
      {
        return Convert.ToInt32(inputString, Culture);
      }
    }

    public Byte ReadByte(string inputString)
    {
      if (UseXML)
      {
        return XmlConvert.ToByte(inputString);
      }
      else
      {
        return Convert.ToByte(inputString, Culture);
      }
    }

    /// <summary>
    /// Turns a persisted "&lt;type&gt; &lt;value&gt;" string into a value. It returns false with
    /// null for empty input, excluded CSV attributes, unsupported CSV types and objects deferred
    /// for later. It throws for a malformed string in XML, for a conversion failure, or for an
    /// object that cannot be found when deferring is not allowed.
    /// </summary>
    public bool ReadValue(string inputString, AFObject owner, Boolean deferMissingObjects, String columnName, out object newValue)
    {
      // first check if we excluded this value
      AFAttribute ownerAttr = owner as AFAttribute;
      if (this.UseCSV && ownerAttr != null && ownerAttr.IsExcluded)
      {
        newValue = null;
        return false;
      }

      Boolean result = true;
      if (String.IsNullOrEmpty(inputString))
      {
        newValue = null;
        result = false;
      }
      else
      {
        // Values that refer to objects are resolved within the owner's database, or its PISystem
        // when it has no database.
        AFObject objForContext = null;
        if (owner != null && owner.MyDatabase != null)
        {
          objForContext = owner.MyDatabase;
        }
        else if (owner != null)
        {
          objForContext = owner.PISystem;
        }

        // V1 for Host objects, they could have the full server in the value, we need to trim that out here and resume with local delimiters
        int i;
        // Files written by older builds may carry the server in an object value. For example
        // "AFObject \\Srv\Db\Elem" loses "Srv", then "Db" when the owner has a database, and
        // becomes "AFObject Elem".
        if (this.SoftwareVersion.MinorRevision < 1864 && this.SoftwareVersion.MinorRevision > 0 && inputString.StartsWith(ksAFObjectWithFullPath, StringComparison.OrdinalIgnoreCase))
        {
          i = inputString.IndexOf('\\', ksAFObjectWithFullPath.Length);
          if (i > 0)
          {
            inputString = inputString.Substring(i + 1);
            if (owner.MyDatabase != null)
            {
              i = inputString.IndexOf('\\');
              if (i > 0)
                inputString = inputString.Substring(i + 1);
            }

            inputString = "AFObject " + inputString;
          }
        }


        // The first space separates the type name from the value; a string with no space, or one
        // that starts with a space, has no value part.
        i = inputString.IndexOf(' ');
        if (i <= 0)
        {
          // special case for empty array;
          if (this.UseCSV)
          {
            // In CSV an empty array is written as just its type with brackets, e.g. "Double[]",
            // which yields a zero-length Double array.
            if (inputString.EndsWith("]", StringComparison.OrdinalIgnoreCase))
            {
              int ii = inputString.IndexOf("[", StringComparison.Ordinal);
              inputString = inputString.Substring(0, ii);
              Array emptyArray = Array.CreateInstance(AFSerialize.RestoreTypeFromString(inputString), 0);

              newValue = emptyArray;
            }
            else
            {
              newValue = null;
              result = false;
            }
            return result;
          }
          // In XML every persisted value needs a type and a value separated by a space, so this
          // form is a format error.
          throw new ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, inputString));
        }
        String typeString = inputString.Substring(0, i);
        String valueString = inputString.Substring(i + 1);
        if (typeString.StartsWith(ksAFFile, StringComparison.OrdinalIgnoreCase) ||
            typeString.StartsWith(ksAFFileShort, StringComparison.OrdinalIgnoreCase))
        {
          // File values cannot be carried in CSV, so the value is skipped and the skip is
          // announced as an InProgress event rather than as an error.
          if (this.UseCSV)
          {
            String msg = String.Empty;
            if (owner != null)
            {
              String iden = String.Empty;
              if (owner.Identity != AFIdentity.Unknown)
                iden = owner.IdentityString;
              else
                iden = owner.GetType().Name;

              msg = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.MSG_IMPORT_EXPORT_SKIPPING_VALUE_TYPE_NOT_SUPPORTED, iden, owner.MyName);
            }
            else
            {
              msg = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.MSG_IMPORT_EXPORT_NONAME_SKIPPING_VALUE_TYPE_NOT_SUPPORTED, String.IsNullOrEmpty(valueString) ? inputString : valueString);
            }

            result = false;
            newValue = null;
            this.RaiseProgressEvent(this, new AFProgressEventArgs(AFProgressStatus.InProgress,
              objForContext != null ? objForContext.Identity : AFIdentity.Unknown,
              objForContext != null ? objForContext.ID : Guid.Empty, msg));

          }
          else
          {
            // An AFResult is not kept as the file's owner; the file is created without one.
            if (owner is AFResult)
              owner = null;

            AFFile file = new AFFile(owner);
            // we skip the type name and pass the rest of the command to the AFFile
            file.ImportXml(valueString);

            newValue = file;
          }
        }
        else
        {
          try
          {
            // An XML array's size is part of the type, e.g. "Double[2]
            // <Item>1.5</Item><Item>2</Item>" gives a Double array of length 2. Items beyond the
            // size are ignored, and missing items leave the element type's default.
            if (this.UseXML && typeString.EndsWith("]", StringComparison.OrdinalIgnoreCase) && Char.IsDigit(typeString[typeString.Length - 2]))
            {
              // array
              int ii = typeString.IndexOf("[", StringComparison.Ordinal);
              int size = Convert.ToInt32(typeString.Substring(ii + 1, typeString.Length - (ii + 2)), CultureInfo.InvariantCulture);
              typeString = typeString.Substring(0, ii);
              Type arrayType = AFSerialize.RestoreTypeFromString(typeString);
              TypeCode typeCode = Type.GetTypeCode(arrayType);
              Array newArray = Array.CreateInstance(arrayType, size);

              // for the array, we have to wrap the item string with an array tag so the text reader can handle it properly
              // We don't need to do this for a single value case (as is below in the else)
              valueString = "<Array>" + valueString + "</Array>";

              XmlTextReader innerReader = new XmlTextReader(valueString, XmlNodeType.Document, null);
              int index = 0;
              try
              {
                while (innerReader.Read())
                {
                  if (innerReader.IsStartElement())
                  {
                    if (innerReader.Name == "Item")
                    {
                      innerReader.MoveToContent();
                      string itemString = innerReader.ReadString();
                      if (index < size)
                      {
                        object itemValue = AFSerialize.RestoreValueOnlyFromString(typeString, typeCode, itemString, objForContext, owner, Culture);
                        newArray.SetValue(itemValue, index);
                        ++index;
                      }
                    }
                  }
                }

                // We assign at end after all values have been read
                newValue = newArray;

              }
              finally
              {
                innerReader.Close();
              }
            }
            else if (this.UseCSV)
            {
              // we need to special case the array with [] value here because the value is now in 2 places rather than everything in typeString
              // xml is untouched because it was only the csv that we need to special case the value here since we don't do a special value element.)
              if (typeString.EndsWith("]", StringComparison.OrdinalIgnoreCase))
              {
                // array
                int ii = typeString.IndexOf("[", StringComparison.Ordinal);
                typeString = typeString.Substring(0, ii);

                String[] items = this.SplitCsvArrayString(valueString);
                Type arrayType = AFSerialize.RestoreTypeFromString(typeString);
                TypeCode typeCode = Type.GetTypeCode(arrayType);

                int size = items.Length;
                //
                // Count of 1 and not an object or guid (which request array counts)
                // it is a simple value of 1 vs array of 1
                //

                if (size == 1 && typeCode == TypeCode.Object && arrayType != typeof(Guid))
                {
                    newValue = AFSerialize.RestoreValueFromString(this, inputString, objForContext, owner, Culture);
                }
                else
                {
                Array newArray = Array.CreateInstance(arrayType, size);
                int index = 0;
                foreach (String valString in items)
                {
                  if (index < size)
                  {
                    object valueObj = AFSerialize.RestoreValueOnlyFromString(typeString, typeCode, valString, objForContext, owner, Culture);
                    newArray.SetValue(valueObj, index);
                    ++index;
                  }
                }

                // We assign at end after all values have been read
                newValue = newArray;
                }
              }
              else
              {
                newValue = AFSerialize.RestoreValueFromString(this, inputString, objForContext, owner, Culture);
              }
            }
            else
            {
                newValue = AFSerialize.RestoreValueFromString(this, inputString, objForContext, owner, Culture);
            }
          }
          catch (FormatException fe)
          {
            throw new FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_CANNOT_CONVERT_VALUE, valueString, typeString), fe);
          }
        }

        // A null result from a non-empty value means the referenced object was not found. When
        // allowed, the value is queued as a final deferred change with the reader location for
        // later error messages, and false tells the caller no value was set yet.
        if (newValue == null && result == true && !String.IsNullOrEmpty(valueString))
        {
          if (deferMissingObjects)
          {
            AFDeferredChange defer = new AFDeferredChange(new Object[] { owner, null, columnName, inputString }, this.ReaderCurrentLineNumber, this.ReaderCurrentPosition);
            this.AddFinalDeferredChange(defer);
            result = false;
          }
          else
            throw new ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_OBJECT_NOT_FOUND, valueString, AFImportInfo.OwnerName(owner)));
        }
      }
      return result;
    }

    private static String OwnerName(AFObject owner)
    {
      String name = String.Empty;
      if (owner != null)
        name = owner.FriendlyName();
      return name;
    }

    /// <summary>
    /// Splits on the culture's list separator while honouring CSV quoting. With "," the input
    /// a,"b,c",d gives [a, b,c, d], and "x""y" gives x"y.
    /// </summary>
    private String[] SplitCsvArrayString(String inputString)
    {
      String sep = this.Culture.TextInfo.ListSeparator;
      List<String> result = new List<string>();

      int start = 0;
      while (start < inputString.Length)
      {
        if (inputString[start] == '"')
        {
          // search for the end of the quote
          int end = inputString.IndexOf('"', start + 1);
          // A doubled quote inside a quoted item is an escaped quote, so the search continues past
          // it for the real closing quote.
          while (end > 0 && end < inputString.Length - 2 && inputString[end + 1] == '"')
            end = inputString.IndexOf('"', end + 2);

          if (end > 0)
          {
            // find the next delimiter
            int delim = inputString.IndexOf(sep, end, StringComparison.Ordinal);

            // Quotes are stripped from the item and doubled quotes are collapsed into single ones.
            result.Add(inputString.Substring(start + 1, end - (start + 1)).Replace("\"\"", "\""));

            // with no delimiter after the quote this was the last value, otherwise we continue with the next one
            if (delim < 0)
              break;
            start = delim + sep.Length;
            continue;
          }
          else
          {
            // A quote with no closing quote takes the rest of the string as the last item.
            result.Add(inputString.Substring(start + 1));
            break;
          }
        }
        // search for delimiter first
        int index = inputString.IndexOf(sep, start, StringComparison.Ordinal);
        if (0 <= index && start <= index)
        {
          result.Add(inputString.Substring(start, index - start));
          start = index + sep.Length;
          continue;
        }
        else
        {
          result.Add(inputString.Substring(start));
          break;
        }
      }

      return result.ToArray();
    }

    /// <summary>
    /// Parses an XML fragment and returns the text of the last start element read, e.g.
    /// "&lt;Name&gt;abc&lt;/Name&gt;" gives "abc"; null or "" give null.
    /// </summary>
    public static string ReadString(string inputString)
    {
      string theString = null;
      if (!String.IsNullOrEmpty(inputString))
      {
        using (XmlReader aReader = new XmlTextReader(inputString, XmlNodeType.Element, null))
        {
          while (aReader.Read())
          {
            if (aReader.IsStartElement())
            {
              aReader.MoveToContent();
              theString = aReader.ReadString();
            }
          }
        }
      }
      return theString;
    }

    /// <summary>
    /// Takes the first element's text as an object path and finds it in relativeTo's database; not
    /// finding it throws, and later elements are ignored once a target is set.
    /// </summary>
    public static AFObject ReadTarget(string inputString, AFObject relativeTo)
    {
      AFObject target = null;
      if (!String.IsNullOrEmpty(inputString))
      {
        using (XmlReader aReader = new XmlTextReader(inputString, XmlNodeType.Element, null))
        {
          while (aReader.Read())
          {
            if (target == null)
            {
              if (aReader.IsStartElement())
              {
                aReader.MoveToContent();
                string name = aReader.ReadString();
                target = AFObject.FindObject(name, relativeTo.MyDatabase);
                if (target == null)
                  throw new InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_TARGET_NOT_FOUND, name, relativeTo.FriendlyName()));
              }
            }
          }
        }
      }
      return target;
    }

    #endregion

    /// <summary>
    /// Cancellation, stack overflow, out-of-memory and XML parse errors are excluded, so callers
    /// let these end the import instead of reporting them and continuing.
    /// </summary>
    internal static Boolean IsCatchableException(Exception ex)
    {
      if (ex is OperationCanceledException)
        return false;
      if (ex is StackOverflowException)
        return false;
      if (ex is OutOfMemoryException)
        return false;
      if (ex is XmlException)
        return false;

      return true;
    }

    /// <summary>
    /// AF 1 PI point paths relative to the current object are converted, e.g. ".\Point" becomes
    /// "|Point"; other paths are returned unchanged.
    /// </summary>
    internal static string FixAF1PIPoint(String path)
    {
      if (path.StartsWith(".\\", StringComparison.OrdinalIgnoreCase))
      {
        return "|" + path.Substring(2);
      }

      return path;
    }

    /// <summary>
    /// Splits the formula on ';' and rewrites the path after each "X=" prefix, e.g. "A=Elem\Attr"
    /// becomes "A=.\Elem|Attr"; parts without such a prefix are kept as they are.
    /// </summary>
    internal static string FixAF1Formula(String path)
    {
      string[] formulas = path.Split(';');

      StringBuilder sb = new StringBuilder(path.Length);

      for (int i = 0; i < formulas.Length; ++i)
      {
        string formulaPart = formulas[i];
        if (i != 0)
          sb.Append(';');
        // if the prefix is done, we can fix the attribute path
        if (formulaPart.Length >= 2 && formulaPart[1] == '=')
        {
          sb.Append(formulaPart.Substring(0, 2));
          sb.Append(AFImportInfo.FixAF1AttributeRelativePaths(formulaPart.Substring(2)));
        }
        else
        {
          sb.Append(formulaPart);
        }
      }

      return sb.ToString();
    }

    /// <summary>
    /// Replaces the last backslash of each ';'-separated item with '|' to split element path from
    /// attribute. "Elem\Attr" becomes ".\Elem|Attr"; "\Srv\Db\Attr" becomes "\\.\Srv\Db|Attr";
    /// items with no backslash are unchanged.
    /// </summary>
    internal static string FixAF1AttributeRelativePaths(String path)
    {
      string[] attrPath = path.Split(';');
      StringBuilder sbItem = new StringBuilder(path.Length);

      for (int item = 0; item < attrPath.Length; ++item)
      {
        string pathItem = attrPath[item];
        if (item != 0)
          sbItem.Append(';');

        // handle server paths
        if (pathItem.Length > 2 && pathItem[0] == '\\' && pathItem[1] != '\\')
          sbItem.Append("\\\\.");

        int attrIndex;
        if ((attrIndex = pathItem.LastIndexOf('\\')) >= 0)
        {
          if (!pathItem.StartsWith("\\", StringComparison.OrdinalIgnoreCase) && !pathItem.StartsWith(".", StringComparison.OrdinalIgnoreCase))
            sbItem.Append(".\\");
          sbItem.Append(pathItem.Substring(0, attrIndex));
          sbItem.Append("|");
          sbItem.Append(pathItem.Substring(attrIndex + 1));
        }
        else
        {
          sbItem.Append(pathItem);
        }
      }
      return sbItem.ToString();
    }

    /// <summary>
    /// Turns an enumeration value into a path under the set. For example "2" becomes "&lt;set
    /// path&gt;\Open" when value 2 is named Open; non-numeric names containing '|' are quoted
    /// first. Values already containing "EnumerationSets[" are returned as they are.
    /// </summary>
    internal static String GetEnumValueImportPathName(String valueString, AFEnumerationSet enumSet)
    {
      String newPath = valueString;
      if (!String.IsNullOrEmpty(valueString) && enumSet != null)
      {
        // V1 fix 5206: we need to include the correct path
        if (valueString.IndexOf("EnumerationSets[", StringComparison.OrdinalIgnoreCase) < 0)
        {
          int value = -1;
          // A numeric value with no match in the set keeps its digits as the name.
          if (Int32.TryParse(valueString, out value))
          {
            AFEnumerationValue val = enumSet.GetByValue(value);
            if (val != null)
              newPath = val.Name;
          }
          else
          {
            newPath = AFImportInfo.EncloseNestedNameWithQuotes(newPath);
          }
          newPath = enumSet.FullPathName(AFEncodeType.Name, enumSet.Database, false, false) + "\\" + newPath;
        }
      }
      return newPath;
    }

    /// <summary>
    /// A name containing '|' is wrapped in quotes, adding only the missing ones, e.g. a|b becomes
    /// "a|b".
    /// </summary>
    private static string EncloseNestedNameWithQuotes(String valueString)
    {
      if (!String.IsNullOrEmpty(valueString))
      {
        if (valueString.Contains("|"))
        {
          if (!valueString.StartsWith("\"", StringComparison.OrdinalIgnoreCase))
          {
            valueString = "\"" + valueString;
          }
          if (!valueString.EndsWith("\"", StringComparison.OrdinalIgnoreCase))
          {
            valueString = valueString + "\"";
          }
        }
      }
      return valueString;
    }



    #region Internal Methods

    internal static Version Version20 = new Version(2, 0, 0, 0);
    internal static Version Version26 = new Version(2, 6, 0, 0);

    internal const String ksAFFileShort = "AFFile";
    internal const String ksAFFile = "OSIsoft.AF.Asset.AFFile";
    internal const String ksAFObject = "AFObject";
    /// <summary>
    /// The prefix of an object value that still names its server, checked by ReadValue.
    /// </summary>
    private const String ksAFObjectWithFullPath = ksAFObject + " \\\\";

    internal bool HasDeferredChanges
    {
      get { return _deferredChanges != null && _deferredChanges.Count > 0; }
    }

    /// <summary>
    /// Makes one pass over the deferred list. Changes that still cannot be applied are queued again
    /// on a fresh list. It returns true only if something succeeded and something remains, so
    /// callers loop with while until no further progress is made.
    /// </summary>
    private bool ProcessDeferredChanges()
    {
      int updateCount = 0;

      if (_deferredChanges != null)
      {
        // this will allow us to collect any new and still unresolvable changes without cycling through the 
        // same changes over and over. If a new deferred change is added to the list, we are guaranteed
        // a full pass of the original changes before we run into that list of changes.
        List<AFDeferredChange> deferredChanges = _deferredChanges;
        _deferredChanges = null;
        AFObject itemParent = null;
        foreach (AFDeferredChange deferredItem in deferredChanges)
        {
          if (deferredItem != null)
          {
            object[] changeData = deferredItem.ChangeData;
            if (changeData != null && changeData.Length > 0 && changeData[0] is AFObject)
            {
              AFObject obj = changeData[0] as AFObject;
              // ImportDeferred returns false while the change still cannot be applied, e.g. when
              // an object it refers to has not been imported yet.
              if (!obj.ImportDeferred(this, changeData))
              {
                this.AddDeferredChange(deferredItem);
              }
              else
              {
                ++updateCount;

                // deferred progress reporting
                if (_eventHandler != null)
                {
                  AFObject tmpObjParent = obj.FindTransactedParentObject(false);
                  // Progress is reported once each time the transacted parent changes, so a run of
                  // changes under one parent gives a single event and counts as one completed
                  // operation.
                  if (tmpObjParent != null && tmpObjParent != itemParent)
                  {
                    itemParent = tmpObjParent;
                    AFProgressEventArgs args = new AFProgressEventArgs(AFProgressStatus.InProgress, itemParent.Identity, itemParent.ID, AFSupport.FormatString(OSIsoft.AF.Properties.Resources.MSG_PROCESSING_DEFERRED, itemParent.EncodeName(AFEncodeType.FriendlyName, false)));
                    RaiseProgressEvent(itemParent, args);
                    ++_importedCount;
                  }
                }
              }
            }
          }
        }
      }

      // only return true if we made some changes and there is still more deferred changes
      return updateCount > 0 && _deferredChanges != null && _deferredChanges.Count > 0;
    }

    /// <summary>
    /// Makes one pass over the final deferred list, then applies or checks in if anything
    /// succeeded. An item that still fails is queued on the regular deferred list through
    /// AddDeferredChange. It returns true only when something succeeded and the final list has been
    /// refilled.
    /// </summary>
    internal bool ProcessFinalDeferredChanges()
    {
      int updateCount = 0;

      if (_finalDeferredChanges != null)
      {
        // this will allow us to collect any new and still unresolvable changes without cycling through the 
        // same changes over and over. If a new deferred change is added to the list, we are guaranteed
        // a full pass of the original changes before we run into that list of changes.
        List<AFDeferredChange> deferredChanges = _finalDeferredChanges;
        _finalDeferredChanges = null;
        AFObject itemParent = null;
        foreach (AFDeferredChange deferredItem in deferredChanges)
        {
          if (deferredItem != null)
          {
            object[] changeData = deferredItem.ChangeData;
            if (changeData != null && changeData.Length > 0 && changeData[0] is AFObject)
            {
              AFObject obj = changeData[0] as AFObject;
              bool updated = false;
              try
              {
                if (!(updated = obj.ImportDeferred(this, changeData)))
                {
                  this.AddDeferredChange(deferredItem);
                }
                else
                {
                  ++updateCount;

                  // deferred progress reporting
                  if (_eventHandler != null)
                  {
                    AFObject tmpObjParent = obj.FindTransactedParentObject(false);
                    if (tmpObjParent != null && tmpObjParent != itemParent)
                    {
                      itemParent = tmpObjParent;
                      AFProgressEventArgs args = new AFProgressEventArgs(AFProgressStatus.InProgress, itemParent.Identity, itemParent.ID, AFSupport.FormatString(OSIsoft.AF.Properties.Resources.MSG_PROCESSING_DEFERRED, itemParent.EncodeName(AFEncodeType.FriendlyName, false)));
                      RaiseProgressEvent(itemParent, args);
                      ++_importedCount;
                    }
                  }
                }
              }
              catch (Exception ex)
              {
                // we need to handle the exception with the most accurate line number and position informamtion, so let's kick it to the top level handler
                if (!updated)
                  this.RaiseProgressEvent(obj, ex, deferredItem.OriginalLineNumber, deferredItem.OriginalPosition, true);
                else
                  throw;
              }
            }
          }
        }
      }

      if (updateCount > 0)
        if (AutoCheckIn)
          CheckIn();
        else
          ApplyChanges();

      return updateCount > 0 && _finalDeferredChanges != null && _finalDeferredChanges.Count > 0;
    }

    /// <summary>
    /// Returns true only if the object was not already queued; queued objects are applied through
    /// the PISystem at the end of ApplyChanges or CheckIn.
    /// </summary>
    internal bool AddObjectToApply(IAFTransactable objToCheckIn)
    {
      bool result = false;
      if (objToCheckIn != null)
      {
        if (_objectsToApply == null)
          _objectsToApply = new List<IAFTransactable>();

        if (!_objectsToApply.Contains(objToCheckIn))
        {
          _objectsToApply.Add(objToCheckIn);
          result = true;
        }
      }
      return result;
    }

    /// <summary>
    /// Queues an element, or an attribute whose base element is not already queued, for data
    /// reference configuration. It stores the current reader location so errors found later point
    /// at the right line. Each object is queued once per ID.
    /// </summary>
    internal void AddObjectToConfigure(AFObject obj)
    {
      if (obj != null)
      {
        Guid id = obj.ID;
        AFAttribute attr = obj as AFAttribute;
        AFBaseElement element = obj as AFBaseElement;
        if (element != null)
        {
          if (_baseElementsToConfigure != null && !_baseElementsToConfigure.ContainsKey(id))
          {
            DataReferenceToConfigure<AFBaseElement> obje = new DataReferenceToConfigure<AFBaseElement>();
            obje.lineNumber = this.ReaderCurrentLineNumber;
            obje.position = this.ReaderCurrentPosition;
            obje.objectToConfigure = element;
            _baseElementsToConfigure[id] = obje;
          }
        }
        else if (attr != null)
        {
          AFBaseElement parenttoConfigure = attr.MyBaseElement;
          if (_baseElementsToConfigure != null && parenttoConfigure != null && !_baseElementsToConfigure.ContainsKey(parenttoConfigure.ID) &&
            _attributesToConfigure != null && !_attributesToConfigure.ContainsKey(id))
          {
            DataReferenceToConfigure<AFAttribute> obje = new DataReferenceToConfigure<AFAttribute>();
            obje.lineNumber = this.ReaderCurrentLineNumber;
            obje.position = this.ReaderCurrentPosition;
            obje.objectToConfigure = attr;
            _attributesToConfigure[id] = obje;
          }
        }
      }

    }

    /// <summary>
    /// Configuration is created before applying so new data reference configs are part of the same
    /// apply. The PISystem is applied only when system-level objects were imported; then database
    /// objects checked out on this thread, then the explicitly queued objects.
    /// </summary>
    internal void ApplyChanges()
    {
      if (this.UseCSV && this.CreateConfig)
      {
        // create configs before we acutally check in
        this.ConfigureDataReferences();
      }

      if (_needSystemCheckIn && _importObject != null && _importObject.PISystem != null)
        _importObject.PISystem.ApplyChanges();
      if (_importObject != null && _importObject.MyDatabase != null)
        _importObject.MyDatabase.ApplyChanges(AFCheckedOutMode.ObjectsCheckedOutThisThread);

      if (_importObject != null && _importObject.PISystem != null && _objectsToApply != null)
      {
        _importObject.PISystem.ApplyChanges(_objectsToApply);
        _objectsToApply.Clear();
      }
    }

    /// <summary>
    /// Same order as ApplyChanges, but checks in instead of applying. If a check-in fails, its
    /// checkouts are undone (errors from the undo are ignored) and the original exception is
    /// rethrown.
    /// </summary>
    internal void CheckIn()
    {
      if (this.UseCSV && this.CreateConfig)
      {
        // create configs before we acutally check in
        this.ConfigureDataReferences();
      }
      try
      {
        if (_needSystemCheckIn && _importObject != null && _importObject.PISystem != null)
        {
          _importObject.PISystem.CheckIn();
        }
      }
      catch
      {
        // try to clean up
        try
        {
          _importObject.PISystem.UndoCheckOut(false);
        }
        catch
        { }
        throw;
      }
      if (_importObject != null && _importObject.MyDatabase != null)
      {
        try
        {
          _importObject.MyDatabase.CheckIn(AFCheckedOutMode.ObjectsCheckedOutThisThread);
        }
        catch
        {
          // try to clean up
          try
          {
            _importObject.MyDatabase.UndoCheckOut(false);
          }
          catch
          { }
          throw;
        }
      }

      if (_importObject != null && _importObject.PISystem != null && _objectsToApply != null)
      {
        _importObject.PISystem.ApplyChanges(_objectsToApply);
        _objectsToApply.Clear();
      }
    }

    /// <summary>
    /// Creates data reference configs for the queued elements, then the queued attributes. The
    /// alternate reader location is set so errors raised inside CreateConfig point at where each
    /// object was read, and it is reset to -1 even on failure. Canceling stops the work and leaves
    /// the remaining entries queued.
    /// </summary>
    private void ConfigureDataReferences()
    {
      if (this.Canceled)
        return;

      AFObject currentObjectToConfigure = null;
      try
      {
        if (this._baseElementsToConfigure != null && this._baseElementsToConfigure.Count > 0)
        {
          foreach (DataReferenceToConfigure<AFBaseElement> dataReference in this._baseElementsToConfigure.Values)
          {
            if (this.Canceled)
              return;
            currentObjectToConfigure = dataReference.objectToConfigure;
            this.ReaderAlternateLineNumber = dataReference.lineNumber;
            this.ReaderAlternatePosition = dataReference.position;

            if (currentObjectToConfigure != null && !currentObjectToConfigure.IsDeleted)
              AFDataReference.CreateConfig((AFBaseElement)currentObjectToConfigure, false, null, this);
          }

          // Cleared only after the full pass, so an early return on cancel leaves the entries in
          // place.
          this._baseElementsToConfigure.Clear();
        }
        if (this._attributesToConfigure != null && this._attributesToConfigure.Count > 0)
        {
          foreach (DataReferenceToConfigure<AFAttribute> dataReference in this._attributesToConfigure.Values)
          {
            if (this.Canceled)
              return;
            currentObjectToConfigure = dataReference.objectToConfigure;
            this.ReaderAlternateLineNumber = dataReference.lineNumber;
            this.ReaderAlternatePosition = dataReference.position;

            if (currentObjectToConfigure != null && !currentObjectToConfigure.IsDeleted)
              AFDataReference.CreateConfig((AFAttribute)currentObjectToConfigure, false, null, this);
          }

          this._attributesToConfigure.Clear();
        }
      }
      finally
      {
        this.ReaderAlternateLineNumber = -1;
        this.ReaderAlternatePosition = -1;
      }
    }

    /// <summary>
    /// Records each notification rule ID once; HasResetNotificationRule answers from this list and
    /// is false while it is still null.
    /// </summary>
    internal void LogResetNotificationRule(Guid id)
    {
      if (_resetNotificationRuleIds == null)
        _resetNotificationRuleIds = new List<Guid>();

      if (!_resetNotificationRuleIds.Contains(id))
        _resetNotificationRuleIds.Add(id);
    }
    internal bool HasResetNotificationRule(Guid id)
    {
      return _resetNotificationRuleIds != null && _resetNotificationRuleIds.Contains(id);
    }

    #endregion

    #region Private Members

    /// <summary>
    /// Chooses how analysis attribute mappings are handled on import; the constructor starts it at
    /// KeepAll.
    /// </summary>
    internal enum AFAnalysisAttributeMappingMode { KeepAll, Clear, TryToResolve };

    private CultureInfo _culture = CultureInfo.InvariantCulture;
    private PIImportMode _mode;
    private Version _schemaVersion;
    private Version _softwareVersion;
    private string _exportedType;
    private string _exportedMode;
    private string _exportedObjectName;
    private string _exportedParentKey;
    private string _importObjectAlternateName;
    private AFCsvReader _csvReader;
    private AFObject _importObject;
    private XmlReader _reader;
    private EventHandler<AFProgressEventArgs> _eventHandler;
    private List<AFDeferredChange> _deferredChanges;
    private List<AFDeferredChange> _finalDeferredChanges;
    private List<IAFTransactable> _objectsToApply;
    private int _readerAlternateLineNumber;
    private int _readerAlternatePosition;
    /// <summary>
    /// The total of processed objects, passed to handlers as OperationsCompleted.
    /// </summary>
    private int _importedCount;
    /// <summary>
    /// Counted only for calls of IncrementImportedCounts with incrementSinceCounts; compared
    /// against 150 in SetNextIdentity.
    /// </summary>
    private int _importedSinceApplyCount;
    private int _importedSinceCheckInCount;
    /// <summary>
    /// The identity last given to SetNextIdentity, used to detect a change of object kind.
    /// </summary>
    private AFIdentity _lastIdentity;

    private string _nextOperation;

    /// <summary>
    /// True when system-level objects were imported since the last flush, so the PISystem must be
    /// applied or checked in too.
    /// </summary>
    private Boolean _needSystemCheckIn = false;
    private Boolean _needCaseCollectElements = false;
    private Boolean _canceled;
    private Boolean _loadingLibrary = false;
    private Boolean _useXml = false;
    private Boolean _useCsv = false;
    private Boolean _importAllCSV = false;

    /// <summary>
    /// Set by ReadInnerContent so that the next Read does not move the reader.
    /// </summary>
    private Boolean _skipNextRead = false;

    private int _errorCount;
    private AFAnalysisAttributeMappingMode _attributeMapMode;

    private List<Guid> _resetNotificationRuleIds;

    /// <summary>
    /// A queued object together with the reader line and position where it was read, used for error
    /// locations during ConfigureDataReferences.
    /// </summary>
    private struct DataReferenceToConfigure<T>
    {
      public T objectToConfigure;
      public int lineNumber;
      public int position;
    }

    /// <summary>
    /// Keyed by object ID so an object is configured once; both dictionaries are created up front,
    /// so AddObjectToConfigure's null checks always pass.
    /// </summary>
    private Dictionary<Guid, DataReferenceToConfigure<AFBaseElement>> _baseElementsToConfigure = new Dictionary<Guid, DataReferenceToConfigure<AFBaseElement>>();
    private Dictionary<Guid, DataReferenceToConfigure<AFAttribute>> _attributesToConfigure = new Dictionary<Guid, DataReferenceToConfigure<AFAttribute>>();
    #endregion
  }
}
