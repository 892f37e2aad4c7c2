using System;
using System.IO;
using System.Xml;
using System.IO.Compression;

using OSIsoft.AF;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

using Resx = OSIsoft.AF.Properties.Resources;
using NonTranslatable = OSIsoft.AF.Properties.NonTranslatable;

using dcServerCommon = OSIsoft.AF.Service.dcServerCommon;
using dcObjectIdentity = OSIsoft.AF.Service.dcObjectIdentity;
using dcFile = OSIsoft.AF.Service.dcFile;
using dcTopObjects = OSIsoft.AF.Service.dcTopObjects;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// Represents an AF file that provides storage for a variety of AF objects.
    /// </summary>
    /// <threadsafety static="true" instance="true" />
  [Serializable, System.Diagnostics.DebuggerDisplay("AFFile '{ToString()}' {ID}")]
  public class AFFile : IAFNamedObject, IAFObjectDescription, IComparable, IComparable<AFFile>, IEquatable<AFFile>
  {
    #region Private/internal fields

    string _fileName;
    string _description;
    string _author;
    [NonSerialized]
    AFObject _owner;
    [NonSerialized]
    dcServerCommon.dcFunctionType _ownerSecurityCheck;
    [NonSerialized]
    object _tag;
    [NonSerialized]
    byte[] _bufferedData;

    //XML file strings
    const string XML_AFFILE = "AFFile";
    const string XML_FILENAME_COL = "FileName";
    const string XML_DESCRIPTION_COL = "Description";
    const string XML_AUTHOR_COL = "Author";
    const string XML_DATA_COL = "Data";
    const string XML_CHANGEDATE_COL = "ChangeDate";
    const string XML_FILESIZE_COL = "FileSize";
    #endregion

    /// <summary>
    /// Initializes a new instance of the AFFile class.
    /// </summary>
    public AFFile()
      : this((AFObject)null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the AFFile class.
    /// </summary>
    /// <param name="owner">
    /// The object that owns this file.
    ///   owner can be <see langword="null"/> if the file is not owned by another object.
    /// </param>
    public AFFile(AFObject owner)
    {
      SetOwnerInfo(owner, dcServerCommon.dcFunctionType.fileupload); // UploadFile
      ID = Guid.NewGuid();
      ChangeDate = AFTime.Now;
    }

    /// <summary>
    /// Initializes a new instance of the AFFile class.
    /// </summary>
    /// <param name="item">
    /// item can be <see langword="null"/>, in that case, a blank AFFile will be created.
    /// </param>
    public AFFile(AFFile item)
      : this()
    {
      if (item != null)
      {
        // Server-held data is downloaded and re-uploaded, decompressing and compressing again;
        // buffered data shares the same compressed array, which is never changed in place here.
        if (!item.DoBuffering)
          this.Upload(item.Name, item.Download());
        else
        {
          this._bufferedData = item._bufferedData;
          this.Name = item.Name;
          this.FileSize = item.FileSize;
        }

        this.Description = item.Description;
        this.Author = item.Author;
        this.ChangeDate = item.ChangeDate;
        this.Tag = item.Tag;
      }
    }

    internal AFFile(AFObject owner, dcFile data)
      :this(owner)
    {
      UpdateData(data);
    }

    #region Public properties

    /// <summary>
    /// Gets the name of the file.
    /// </summary>
    public string Name
    {
      get
      {
        return AFObject.NonNullString(_fileName);
      }
      private set
      {
        _fileName = value;
      }
    }


    /// <summary>
    /// Gets or sets the description of the file.
    /// </summary>
    public string Description
    {
      [System.Diagnostics.DebuggerStepThrough]
      get
      {
        return AFObject.NonNullString(_description);
      }
      set
      {
        if (Description != value)
        {
          // Descriptions are limited to 1000 characters.
          AFObject.ValidateString(XML_AFFILE, XML_DESCRIPTION_COL, value, 1000, true);
          // Only server-owned files check out the owner and raise change events; buffered files
          // just store the value.
          if (this.DoBuffering)
            _description = value;
          else
          {
            bool eventsInited = this._owner.InitEventItems();
            try
            {
              _owner.AutoCheckOut(null, false, true, true, true);
              _description = value;        
            }
            finally
            {
              this._owner.RaiseEventItems(eventsInited);
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets a context-specific tag for the file.
    /// </summary>
    public object Tag
    {
      [System.Diagnostics.DebuggerStepThrough]
      get
      {
        return _tag;
      }
      set
      {
        _tag = value;
      }
    }

    /// <summary>
    /// Gets the File owner
    /// i.e. the object (Element, attribute, event frame, database, etc...) that owns this file.
    ///
    /// Can be <see langword="null"/>.
    /// </summary>
    /// <value>
    /// The File owner
    /// </value>
    public AFObject Owner
    {
      [System.Diagnostics.DebuggerStepThrough]
      get { return _owner; }
    }

    private void SetOwnerInfo(AFObject value, dcServerCommon.dcFunctionType securityCheck)
    {
      if (_owner == value)
        return;

      // An owner can be set once and cleared, but one owner cannot be replaced by another
      // directly; both non-null throws.
      if ((object)_owner != null && (object)value != null)
        throw new InvalidOperationException(AFSupport.FormatString(Resx.ERR_FILEOWNER_SET, value.FriendlyName(true, false), _owner.FriendlyName(true, false)));

      _owner = value;
      _ownerSecurityCheck = securityCheck;
      
      // Attributes that are not configuration items are checked with the setvalue right instead of
      // the right passed in.
      AFAttribute attr = _owner as AFAttribute;
      if(attr?.IsConfigurationItem == false)
        _ownerSecurityCheck = dcServerCommon.dcFunctionType.setvalue;

      // When a file first gets a server owner, data uploaded while it was buffered is pushed to
      // the server here and the local copy is dropped, so it is not held twice.
      if (!DoBuffering && _bufferedData != null)
      {
        RemoteUpload(_bufferedData);
        _bufferedData = null;
      }
    }

    /// <summary>
    /// Gets the author of the file.
    /// </summary>
    public string Author
    {
      [System.Diagnostics.DebuggerStepThrough]
      get
      {
        return AFObject.NonNullString(_author);
      }
      private set
      {
        _author = value;
      }
    }

    /// <summary>
    /// Gets the date the file was last changed.
    /// </summary>
    public AFTime ChangeDate { get; private set; }

    /// <summary>
    /// Gets the size (in bytes) of the file.
    /// </summary>
    public long FileSize { get; private set; }
    #endregion

    #region Public methods
    /// <summary>
    /// Gets the file's data as a stream.
    /// </summary>
    /// <returns>
    /// A stream object containing the file's data on success, 
    /// or <see langword="null"/> if the file does not exist.
    /// </returns>
    public Stream Download()
    {
      MemoryStream downloadedStream = new MemoryStream();
      if (!DownloadToStream(downloadedStream))
        return null;
      return downloadedStream;
    }

    /// <summary>
    /// Gets the file and saves it to a local file.
    /// </summary>
    /// <param name="path">
    /// path is either a fully qualified file name or the drive and directory where the file will be written.
    /// </param>
    /// <returns>
    /// A path of the file (same as path if path is a fully qualified file name)
    /// </returns>
    public string Download(string path)
    {
      path = AFSupport.TrimString(path);
      if (String.IsNullOrEmpty(path))
        throw new ArgumentNullException("path");

      string fileName = path;
      // A path ending in a separator, or an existing folder, gets the file's own name appended;
      // otherwise the path itself is the target file.
      if (path.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.OrdinalIgnoreCase) ||
          path.EndsWith(Path.AltDirectorySeparatorChar.ToString(), StringComparison.OrdinalIgnoreCase)) //if only a directory provided
        fileName += Path.GetFileName(Name);
      else if(Directory.Exists(path))//if user specified a folder, append the file name
        fileName += Path.DirectorySeparatorChar + Path.GetFileName(Name);

      // File.Create truncates an existing file; if the data is missing, an empty file is left
      // behind and null is returned.
      using (FileStream downloadStream = File.Create(fileName) ) //if file does exist - it is overwritten
      {
        if (!DownloadToStream(downloadStream))
          return null;
      }

      //set the file's time stamp after the download went well
      File.SetLastWriteTimeUtc(fileName, ChangeDate.UtcTime);

      return fileName;
    }

    /// <summary>
    /// Uploads a file.
    /// </summary>
    /// <param name="name">
    /// Identifies the file.
    /// </param>
    /// <param name="stream">
    /// A system.io.stream that contains the data to be uploaded.
    /// </param>
    public void Upload(string name, Stream stream)
    {
      if (stream == null)
        throw new ArgumentNullException("stream");

      if (!this.DoBuffering && _owner.PISystem == null)
        throw new InvalidOperationException(Resx.ERR_FILEOWNER_NOTSET);

      string currentUser;
      if (!this.DoBuffering)
      {
        // A server-owned file connects on demand before reading the current user name from the
        // server.
        if (_owner.PISystem.ConnectionInfo == null || !_owner.PISystem.ConnectionInfo.IsConnected)
          _owner.PISystem.Connect();

        currentUser = _owner.PISystem.CurrentUserName;
      }
      else
        currentUser = AFSupport.CurrentUserName;

      // Only the file name part is stored, so a full path passed to Upload(path) does not leak
      // into Name.
      Name = Path.GetFileName(name);
      Author = currentUser;
      // FileSize is the uncompressed length; Length throws for streams that cannot seek.
      FileSize = stream.Length;
      ChangeDate = AFTime.Now;

      MemoryStream uploadedData;
      // The GZipStream is created with leaveOpen true and must be disposed before ToArray, so the
      // gzip footer is flushed into uploadedData.
      using (GZipStream gzip = new GZipStream(uploadedData = new MemoryStream(), CompressionMode.Compress, true))
        CopyStream(stream, gzip);

      //currently, we do the compression locally.
      BufferedUpload(uploadedData.ToArray());
    }

    /// <summary>
    /// Uploads a file.
    /// </summary>
    /// <param name="path">
    /// fully qualified file name of file that will be uploaded.
    /// </param>
    public void Upload(string path)
    {
      if (string.IsNullOrEmpty(path))
        throw new ArgumentNullException("path");

      using (FileStream fileInStream = File.OpenRead(path))
        Upload(path, fileInStream);
    }

    /// <summary>
    /// Deletes a file.
    /// </summary>
    public void Delete()
    {
      if (!this.DoBuffering)
      {
        if (_owner.PISystem == null)
          throw new InvalidOperationException(Resx.ERR_FILEOWNER_NOTSET);

        RemoteDelete();
      }
 
      _fileName = null;
      _author = null;
      ChangeDate = AFTime.Now;
      FileSize = 0;
      _bufferedData = null;
    }

    /// <summary>
    /// Compares two files.
    /// </summary>
    /// <param name="obj">
    /// The object to be compared.
    /// </param>
    /// <returns>
    ///  The method returns 0 if file1, the handle of the current instance, is equal to file2, the handle of the other file.
    ///  The method returns 1 if file1, the handle of the current instance, is greater than file2, the handle of the other file.
    ///  The method returns -1 if file1, the handle of the current instance, is less than file2, the handle of the other file.
    ///  In case where the two objects are equal, the method returns 0.
    ///  In the other cases, the comparison is based on, in the order listed, the Name of the file, and
    ///  the ChangeDate when the name is the same.
    /// </returns>
    public int CompareTo(object obj)
    {
      if (obj == null)
        return 1;

      // Types related by inheritance in either direction are accepted; any other type throws.
      if (GetType() != obj.GetType() && !GetType().IsSubclassOf(obj.GetType()) && !obj.GetType().IsSubclassOf(GetType()))
        throw new ArgumentException(AFSupport.FormatString(Resx.ERR_TYPE_MISMATCH, obj.GetType(), GetType()), "obj");

      return CompareTo((AFFile)obj);
    }

    /// <summary>
    /// Compares two files.
    /// </summary>
    /// <param name="obj">
    /// An File type - the other file.
    /// </param>
    /// <returns>
    ///  The method returns 0 if file1, the handle of the current instance, is equal to file2, the handle of the other file.
    ///  The method returns 1 if file1, the handle of the current instance, is greater than file2, the handle of the other file.
    ///  The method returns -1 if file1, the handle of the current instance, is less than file2, the handle of the other file.
    ///  In case where the two objects are equal, the method returns 0.
    ///  In the other cases, the comparison is based on, in the order listed, the Name of the file, and
    ///  the ChangeDate when the name is the same.
    /// </returns>
    public int CompareTo(AFFile obj)
    {
      if (obj == null)
        return 1;

      // Names compare case-insensitively in the current culture, and ChangeDate decides ties.
      int comparison = string.Compare(Name, obj.Name, System.StringComparison.CurrentCultureIgnoreCase);
      if (comparison == 0)
        comparison = this.ChangeDate.CompareTo(obj.ChangeDate);

      return comparison;
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="obj">
    /// file - a file to compare the current file to.
    /// </param>
    /// <returns>
    /// True if both files have the same identifier, false otherwise.
    /// </returns>
    public bool Equals(AFFile obj)
    {
      if ((object)obj == null)
        return false;

      return ID == obj.ID;
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="obj">
    /// Object to be compared to the current File Object.
    /// </param>
    /// <returns>
    /// True if the object is a file with the same identifier as the current File object.
    /// </returns>
    [System.Diagnostics.DebuggerStepThrough]
    public override bool Equals(object obj)
    {
      return Equals(obj as AFFile);
    }

    /// <summary>
    ///  Returns a hash code for the value.
    /// </summary>
    /// <returns>
    /// A hash code for the value.
    /// </returns>
    [System.Diagnostics.DebuggerStepThrough]
    public override int GetHashCode()
    {
      return ID.GetHashCode();
    }


    /// <summary>
    /// Returns the name of this file.
    /// </summary>
    /// <returns>
    /// Returns the object's FileName.
    /// </returns>
    [System.Diagnostics.DebuggerStepThrough]
    public override string ToString()
    {
      return Name;
    }

    #region Equality and comparison operators
    /// <summary>
    /// Determines whether the specified lhs is equal to the current object.
    /// </summary>
    /// <param name="lhs">
    /// The lhs.
    /// </param>
    /// <param name="rhs">
    /// The rhs.
    /// </param>
    /// <returns>
    /// True if the specified lhs is equal; otherwise, false.
    /// </returns>
    [System.Diagnostics.DebuggerStepThrough]
    public static bool operator ==(AFFile lhs, AFFile rhs)
    {
      if ((object)lhs == null)
        return (object)rhs == null;

      return lhs.Equals(rhs);
    }

    /// <summary>
    /// Determines whether the specified lhs is not equal to the current object.
    /// </summary>
    /// <param name="lhs">
    /// The lhs.
    /// </param>
    /// <param name="rhs">
    /// The rhs.
    /// </param>
    /// <returns>
    /// True if the specified lhs is not equal; otherwise, false.
    /// </returns>
    [System.Diagnostics.DebuggerStepThrough]
    public static bool operator !=(AFFile lhs, AFFile rhs)
    {
      if ((object)lhs == null)
        return (object)rhs != null;

      return !lhs.Equals(rhs);
    }

    /// <summary>
    /// Implements the &lt; operator.
    /// </summary>
    /// <param name="lhs">
    /// The lhs.
    /// </param>
    /// <param name="rhs">
    /// The rhs.
    /// </param>
    /// <returns>
    /// True if lhs is less than rhs; otherwise, false.
    /// </returns>
    [System.Diagnostics.DebuggerStepThrough]
    public static bool operator <(AFFile lhs, AFFile rhs)
    {
      if ((object)lhs == null)
        return (object)rhs != null;

      return lhs.CompareTo(rhs) < 0;
    }

    /// <summary>
    /// Implements the &lt;= operator.
    /// </summary>
    /// <param name="lhs">
    /// The lhs.
    /// </param>
    /// <param name="rhs">
    /// The rhs.
    /// </param>
    /// <returns>
    /// True if lhs is less than or equal to rhs; otherwise, false.
    /// </returns>
    [System.Diagnostics.DebuggerStepThrough]
    public static bool operator <=(AFFile lhs, AFFile rhs)
    {
      // A null left side counts as less than or equal to anything, including null.
      if ((object)lhs == null)
        return true; // null is less than everything

      return lhs.CompareTo(rhs) <= 0;
    }

    /// <summary>
    /// Implements the &gt; operator.
    /// </summary>
    /// <param name="lhs">
    /// The lhs.
    /// </param>
    /// <param name="rhs">
    /// The rhs.
    /// </param>
    /// <returns>
    /// True if lhs is greater than rhs; otherwise, false.
    /// </returns>
    [System.Diagnostics.DebuggerStepThrough]
    public static bool operator >(AFFile lhs, AFFile rhs)
    {
      if ((object)lhs == null)
        return false; // null is less than everything

      return lhs.CompareTo(rhs) > 0;
    }

    /// <summary>
    /// Implements the &gt;= operator.
    /// </summary>
    /// <param name="lhs">
    /// The lhs.
    /// </param>
    /// <param name="rhs">
    /// The rhs.
    /// </param>
    /// <returns>
    /// True if lhs is greater than or equal to rhs; otherwise, false.
    /// </returns>
    [System.Diagnostics.DebuggerStepThrough]
    public static bool operator >=(AFFile lhs, AFFile rhs)
    {
      // A null left side is greater than or equal only to another null.
      if ((object)lhs == null)
        return (object)rhs == null;

      return lhs.CompareTo(rhs) >= 0;
    }

    #endregion Equality and comparison operators

    #endregion

    #region internal methods
    internal Guid ID { get; private set; }

    internal byte[] ToByteArray()
    {
      using(MemoryStream downloadStream = new MemoryStream())
      {
        if (!DownloadToStream(downloadStream))
          return null;

        return downloadStream.ToArray();
      }
    }
    #endregion
    #region private methods

    bool DownloadToStream(Stream downloadStream)
    {
      if (!this.DoBuffering && _owner.PISystem == null)
        throw new InvalidOperationException(Resx.ERR_FILEOWNER_NOTSET);

      if (downloadStream == null)
        return false;
    
      // Both sources hold gzip-compressed bytes, so the data is always decompressed before being
      // written to the caller's stream.
      byte[] fileData = this.DoBuffering ? _bufferedData : RemoteDownload();
      if (fileData == null)
        return false;

      using (var gzip = new GZipStream(new MemoryStream(fileData), CompressionMode.Decompress))
      {
        CopyStream(gzip, downloadStream); //for decompression
        // The stream is rewound so the caller can read from the start; this requires a seekable
        // stream, which Download supplies with MemoryStream and FileStream.
        downloadStream.Position = 0;
      }

      return true;
    }

    bool DoBuffering
    {
      // Buffering applies with no owner or when the owner is a PIServer; in both cases the
      // compressed bytes live in _bufferedData and no remote call is made.
      get { return (object)_owner == null || _owner is PIServer; }
    }

    void BufferedUpload(byte[] data)
    {
      if (this.DoBuffering)
        _bufferedData = data;
      else
        RemoteUpload(data);
    }

    internal static void UpdateOwner(AFObject owner, object value, dcServerCommon.dcFunctionType securityCheck = dcServerCommon.dcFunctionType.fileupload)
    {
      AFValue afValue = value as AFValue;
      if ((object)afValue != null)
        value = afValue.Value;

      AFFile file = value as AFFile;
      if ((object)file != null)
        file.SetOwnerInfo(owner, securityCheck);
      else
      {
        AFFile[] files = value as AFFile[];
        if (files != null)
        {
          foreach (AFFile f in files)
          {
            if ((object)f != null)
              f.SetOwnerInfo(owner, securityCheck);
          }
        }
      }
    }

    //this will return null if the value is not an AFFile[] or AFFile
    internal static object CopyValue(AFObject owner, object value)
    {
      AFValue afValue = value as AFValue;
      if (afValue != null)
        value = afValue.Value;

      AFFile file = value as AFFile;
      if (file != null)
        return CopyAFile(owner, file);

      AFFile[] fileArrayIn = value as AFFile[];
      if (fileArrayIn != null)
      {
        AFFile[] fileArrayOut = new AFFile[fileArrayIn.Length];
        for (int i = 0; i < fileArrayIn.Length; i++)
          fileArrayOut[i] = CopyAFile(owner, fileArrayIn[i]);
        return fileArrayOut;
      }

      // Any value that is neither an AFFile nor an AFFile array gives null.
      return null;
    }

    static AFFile CopyAFile(AFObject owner, AFFile inFile)
    {
      if (inFile == null)
        return null;

      AFFile tmp = new AFFile(owner);

      //get file stream
      Stream fileStreamIn = inFile.Download();
      // A source with no data gives an empty copy attached to the new owner rather than null.
      if (fileStreamIn != null)
        tmp.Upload(inFile.Name, fileStreamIn);

      return tmp;
    }

    static void CopyStream(Stream inStream, Stream outStream)
    {
      const int BUFFER_SIZE = 1024;
      byte[] buffer = new byte[BUFFER_SIZE];

      // Input is rewound when possible, so a stream the caller has already read is still copied in
      // full.
      if (inStream.CanSeek)
        inStream.Seek(0, SeekOrigin.Begin);

      while (true)
      {
        int readCount = inStream.Read(buffer, 0, buffer.Length);
        if (readCount == 0)
          break;
        outStream.Write(buffer, 0, readCount);
      }
    }

    internal void ExportXml(AFExportInfo exportInfo)
    {
      byte[] fileData = null;
      try
      {
        // Export always reads from the server; on failure a progress event is raised and no
        // element is written for this file.
        fileData = RemoteDownload();
      }
      catch (Exception ex)
      {
        AFProgressEventArgs args2 = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.Unknown, Guid.Empty, AFSupport.FormatString(Resx.ERR_CANNOT_DOWNLOAD_FILE, Name, ex.Message));
        exportInfo.RaiseProgressEvent(this, args2);

        return;
      }

      exportInfo.ExportStartElement(XML_AFFILE);

      bool writeDefaultValues = exportInfo.DefaultValues;

      // FileName and Data are always written, even when empty, while other fields are skipped when
      // empty unless default values are requested.
      if (String.IsNullOrEmpty(Name))
        exportInfo.ExportStringValue(XML_FILENAME_COL, String.Empty);
      else
        exportInfo.ExportStringValue(XML_FILENAME_COL, Name);

      if (!String.IsNullOrEmpty(Description) || writeDefaultValues)
        exportInfo.ExportStringValue(XML_DESCRIPTION_COL, Description);
      if (!String.IsNullOrEmpty(Author) || writeDefaultValues)
        exportInfo.ExportStringValue(XML_AUTHOR_COL, Author);
      if (!ChangeDate.IsEmpty || writeDefaultValues)
        exportInfo.WriteElementDateTime(XML_CHANGEDATE_COL, (DateTime)ChangeDate, Owner?.PISystem?.ServerTimeZone);

      if (FileSize > 0 || writeDefaultValues)
        exportInfo.WriteElementBigInt(XML_FILESIZE_COL, FileSize);
      if (fileData != null && fileData.Length > 0)
        exportInfo.ExportStringValue(XML_DATA_COL, Convert.ToBase64String(fileData));
      else
        exportInfo.ExportStringValue(XML_DATA_COL, String.Empty);

      exportInfo.ExportEndElement(); // AFFile
    }

    internal void ImportXml(string nodeValue)
    {
      if (String.IsNullOrEmpty(nodeValue))
        return;

      using (XmlTextReader r = new XmlTextReader(nodeValue, XmlNodeType.Document, null))
      {
        // Clearing the resolver stops the reader from loading external entities or DTDs.
        r.XmlResolver = null;
        while (r.Read())
        {
          if (r.IsStartElement() && r.Name != XML_AFFILE)
          {
            string nodeName = r.Name;
            r.MoveToContent();
            string nodeString = r.ReadString();

            if (nodeName == XML_FILENAME_COL)
              Name = nodeString;
            else if (nodeName == XML_AUTHOR_COL)
              Author = nodeString;
            else if (nodeName == XML_DESCRIPTION_COL)
              Description = nodeString;
            else if (nodeName == XML_FILESIZE_COL)
              FileSize = XmlConvert.ToInt64(nodeString);
            else if (nodeName == XML_DATA_COL)
            {
              // Data is applied only after FileName has been read, so FileName must come before
              // Data in the XML; non-empty data with no name throws.
              if (!String.IsNullOrEmpty(Name))
              {
                ChangeDate = AFTime.Now;
                // Imported data is stored as-is and is expected to be already gzip-compressed, as
                // written by ExportXml.
                byte[] fileData = Convert.FromBase64String(nodeString);
                BufferedUpload(fileData);
              }
              else if (!String.IsNullOrEmpty(nodeString))
                throw new ArgumentNullException(NonTranslatable.NAME_PROPERTY_STR);
            }
          }
        }
      }
    }

    byte[] RemoteDownload()
    {
      dcFile fileData;

      using (AFSerialProxy connection = _owner.GetProxy(false))
        fileData = connection.GetFile(this.ID, this.Name);

      // A null result is treated as a recently deleted file, not as an error.
      if (fileData == null)
        return null; //the file may have been delete recently (in which case this is a valid case).
      
      //update properties
      this.UpdateData(fileData);
      
      return fileData.FileData;
    }

    void RemoteUpload(byte[] fileData)
    {
      dcFile[] fileArray = new dcFile[1];
      fileArray[0] = new dcFile();

      GetChanges(fileArray[0]);
      fileArray[0].FileData = fileData;

      using (AFSerialProxy connection = _owner.GetProxy(false))
        connection.ApplyChangesFile(fileArray, null);
    }

    void RemoteDelete()
    {
      //since this was introduced in 280, check for version
      if (_owner.PISystem.ServerCompatibilityNumber >= 2800000)
      {
        dcFile[] fileArray = new dcFile[1];
        fileArray[0] = new dcFile();
        fileArray[0].ID = this.ID;
        fileArray[0].Name = this.Name;
        fileArray[0].OwnerSecurityCheck = (byte)_ownerSecurityCheck;
        UpdateHeader(fileArray[0]);
        fileArray[0].FileData = null;
        using (AFSerialProxy connection = _owner.GetProxy(false))
          connection.ApplyChangesFile(fileArray, null);
      }
      else
      {        
      dcObjectIdentity[] fileArray = new dcObjectIdentity[1];
        fileArray[0] = new dcObjectIdentity(dcTopObjects.tsfile, this.ID, this.Name);

        using (AFSerialProxy connection = _owner.GetProxy(false))
          connection.ApplyChangesFile(null, fileArray);
      }
    }

    void UpdateHeader(dcFile header)
    {
      // The header carries the identity of the nearest securable parent, which can differ from the
      // direct owner.
      AFObject owner = _owner?.FindSecurableParentObject(true);
      if ((object)owner != null)
      {
        header.OwnerAFIdentity = owner.Identity;
        header.OwnerID = owner.ID;
      }
    }

    internal void GetChanges(dcFile header)
    {
      header.ID = ID;
      if (_owner != null && _owner.MyDatabase != null)
        header.DatabaseID = _owner.MyDatabase.ID;
      header.Name = _fileName;
      header.Description = _description;
      header.Author = _author;
      header.ChangeDate = ChangeDate.UtcTime;
      // FileSize is narrowed to int, so sizes over int.MaxValue do not fit in the header.
      header.FileSize = (int)FileSize;
      header.OwnerSecurityCheck = (byte)_ownerSecurityCheck;
      UpdateHeader(header);
    }

    internal bool UpdateData(dcFile data)
    {
      bool isDirty = false;
      ID = data.ID;

      if (_fileName != data.Name)
      {
        AFObject.SetBool(ref isDirty);
        _fileName = data.Name;
      }

      if (_description != data.Description)
      {
        AFObject.SetBool(ref isDirty);
        _description = data.Description;
      }

      if (_author != data.Author)
      {
        AFObject.SetBool(ref isDirty);
        _author = data.Author;
      }

      AFTime changeDate = (AFTime)data.ChangeDate;
      if (ChangeDate != changeDate)
      {
        // A ChangeDate difference within a tolerance of 1 still updates the value but does not
        // mark the file dirty.
        if (!ChangeDate.Equals(changeDate, 1d))
          AFObject.SetBool(ref isDirty); 
        ChangeDate = changeDate;
      }

      if (FileSize != data.FileSize)
      {
        AFObject.SetBool(ref isDirty);
        FileSize = data.FileSize;
      }

      // Data from the server arrives gzip-compressed and is stored as-is, so buffered storage stays
      // gzip-compressed.
      if (this.DoBuffering && data.FileData != null)
        _bufferedData = data.FileData;

      return isDirty;
    }
    #endregion
  }
}
