using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace OSIsoft.PINotifications
{
internal partial class ANDataIO
{
   

    /// <summary>
    /// A predefined folder for piano to store and read data.  Possible values are
    ///
    /// None (no base folder)
    /// UserLocalAppData 
    /// CommonAppData
    /// </summary>
    public enum Folder { None, UserLocal, Common }

    /// <summary>
    /// A list of all possible i/o failures from proviced methods.
    /// </summary>
    public enum ResultCode { None, InvalidPath, AccessDenied, FileIO, TooLargeFile, SerializationFailed }

    /// <summary>
    /// A predefined list of serializers that ANDataIO can use to invoke serialization or deserialization.
    /// </summary>
    public enum SerializerTypes { DataContract, Xml, IXmlSerializable }

    /// <summary>
    /// The base folder for storing OSIsoft (tm) application settings and data.
    /// </summary>
    public static readonly string OsiCommonFolder =
        Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "OSIsoft");

    /// <summary>
    /// The base folder for storing Piano settings and data (Common for all users). 
    /// </summary>
    public static readonly string PianoCommonFolder =
        Path.Combine(OsiCommonFolder, "PIAnalysisNotifications");

    /// <summary>
    /// The base folder for storing Piano settings and data (User-local). 
    /// </summary>
    public static readonly string PianoUserLocalFolder =
        Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "PISystem",
            "PIAnalysisNotifications");

    /// <summary>
    /// The base settings for XML readers (DTD processing is prohibited).
    /// </summary>
    private static readonly XmlReaderSettings ReaderBaseSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit };

    /// <summary>
    /// The base settings for XML writers (indented, UTF-8 encoding).
    /// </summary>
    private static readonly XmlWriterSettings WriterBaseSettings = new XmlWriterSettings { Indent = true, Encoding = Encoding.UTF8 };

    /// <summary>
    /// Lock guarding the creation and replacement of the stream provider.
    /// </summary>
    private static object _streamProviderLock = new object();

    /// <summary>
    /// The stream provider used for file access.
    /// </summary>
    private static StreamProvider _streamProvider;

    /// <summary>
    /// The stream provider used for file access, created on first use.
    /// </summary>
    internal static StreamProvider Provider
    {
        // The first null check skips the lock once the provider exists; the second one, inside the
        // lock, keeps two threads that both saw null from each building a provider.
        private get
        {
            if (_streamProvider == null)
            {
                lock (_streamProviderLock)
                {
                    if (_streamProvider == null)
                    {
                        _streamProvider = new StreamProvider();
                    }
                }
            }
            // May return a provider that the setter swapped in after the check above; callers copy
            // it into a local so that one operation uses a single provider.
            return _streamProvider;
        }
        set
        {
            // A replacement takes effect for operations started after this point; callers already
            // holding the old provider keep using it.
            lock (_streamProviderLock)
            {
                _streamProvider = value;
            }
        }
    }

    #region Public Helpers

    /// <summary>
    /// Returns user-local path (depending on current user) to store or retrieve a file from.
    /// </summary>
    /// <param name="fileName">The name of the file to store at the base path.</param>
    /// <param name="createFolder">If true, tries and create the required folder.</param>
    /// <returns>The required path for the file (may not exist).</returns>
    public static string GetUserLocalPath(string fileName, bool createFolder = false)
    {

        // The folder is created only when asked, so a plain lookup has no side effects on disk.
        return GetPath(Folder.UserLocal, fileName, createFolder);

    }

    /// <summary>
    /// Returns common (user-independent) path to store or retrieve a file from.
    /// </summary>
    /// <param name="fileName">The name of the file to store at the base path.</param>
    /// <param name="createFolder">If true, tries and create the required folder.</param>
    /// <returns>The required path for the file (may not exist).</returns>
    public static string GetCommonPath(string fileName, bool createFolder = false)
    {
        return GetPath(Folder.Common, fileName, createFolder);
    }

    /// <summary>
    /// General method for returning a file path
    /// </summary>
    /// <param name="folder">The target base folder type for the file.</param>
    /// <param name="fileName">The name of the file to store at the base path.</param>
    /// <param name="tryCreateFolder">If true, tries and create the required folder.</param>
    /// <returns>The file path or the exact filename received</returns>
    public static string GetPath(Folder folder, string fileName, bool tryCreateFolder = false)
    {
        // Only fileName is checked here; an unknown folder value still returns fileName unchanged.
        if (fileName == null) { throw new ArgumentNullException(nameof(fileName)); }

        switch (folder)
        {

            case Folder.UserLocal:

                // A failed directory creation is ignored here, so the returned path may point into
                // a folder that does not exist; the failure shows up later, when the file is
                // opened.
                if (tryCreateFolder) { TryCreateDirectory(PianoUserLocalFolder); }
                // If fileName is already rooted, Path.Combine returns it as given and the base
                // folder is dropped.
                return Path.Combine(PianoUserLocalFolder, fileName);

            case Folder.Common:

                if (tryCreateFolder) { TryCreateDirectory(PianoCommonFolder); }
                return Path.Combine(PianoCommonFolder, fileName);

            // Folder.None, and any value outside the enum, treats fileName as a path that is
            // already complete, relative to the working directory if it is not rooted.
            default: return fileName;

        }
    }

    /// <summary>
    /// A general-purpose serialization factory.
    /// </summary>
    /// <typeparam name="T">The target type to serialize.</typeparam>
    /// <param name="type">The serialization method to use to serialize T.</param>
    /// <returns>A new serialization with the indicated serialization method and target type.</returns>
    public static Serialization<T> GetSerializer<T>(SerializerTypes type = SerializerTypes.DataContract) where T : class
    {
        switch (type)
        {
            case SerializerTypes.IXmlSerializable: return new IXmlSerializableSerialization<T>();
            case SerializerTypes.Xml: return new XmlSerialization<T>();
            // DataContract and any unrecognised value both fall through to the data contract
            // serializer.
            default: return new DataContractSerialization<T>();
        }
    }

    /// <summary>
    /// Method for getting a stream to read from a file.
    /// </summary>
    /// <param name="fullPath">The path to the target file.</param>
    /// <param name="maxSizeInMb">The maximum allowed size for the file (shuts down reading if file is too large).</param>
    /// <param name="result">Any problem found will be returned in this out parameter.</param>
    /// <returns>A valid stream for reading in the requested file or null on any error.</returns>
    public static Stream TryGetReadStream(string fullPath, int maxSizeInMb, out Result result)
    {

        if (fullPath == null) { throw new ArgumentNullException(nameof(fullPath)); }

        // Copied once so that validation and opening use the same provider even if Provider is
        // replaced in between.
        var provider = Provider;
        // Existence and size are checked before opening, so a missing or oversized file fails with
        // InvalidPath or TooLargeFile instead of an exception from FileStream.
        result = provider.ValidateReadDestination(fullPath, maxSizeInMb);

        // The out result already holds the validation failure, so the caller sees why no stream
        // came back.
        if (!result.IsGood) { return null; }
        // FileShare.Read lets other readers open the file at the same time but blocks writers
        // while the stream is open.
        return provider.GetStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read, out result);

    }

    /// <summary>
    /// Method for getting a read stream from a file.
    /// </summary>
    /// <param name="folder">The target base folder type for the file.</param>
    /// <param name="fileName">The name of the target file at the base path.</param>
    /// <param name="maxSizeInMb">The maximum allowed size for the file (shuts down reading if file is too large).</param>
    /// <param name="result">Any problem found will be returned in this out parameter.</param>
    /// <returns>A valid stream for reading in the requested file or null on any error.</returns>
    public static Stream TryGetReadStream(Folder folder, string fileName, int maxSizeInMb, out Result result)
    {

        if (fileName == null) { throw new ArgumentNullException(nameof(fileName)); }

        // No folder is created for reads; a missing folder simply gives InvalidPath from
        // validation.
        return TryGetReadStream(GetPath(folder, fileName), maxSizeInMb, out result);

    }

    /// <summary>
    /// Gets an XmlReader for the given input stream.
    /// </summary>
    /// <param name="input">The target input stream to read in XML structure from.</param>
    /// <returns>An XmlReader to read in Xml from the given stream.</returns>
    /// <remarks>The reader has DTD processing disabled.</remarks>
    public static XmlReader GetXmlReader(Stream input)
    {
        if (input == null) { throw new ArgumentNullException(nameof(input)); }

        // The shared settings are used as they are; CloseInput stays false, so disposing this
        // reader leaves the caller's stream open.
        return XmlReader.Create(input, ReaderBaseSettings);
    }

    /// <summary>
    /// Method for getting an XmlReader to read from a file.
    /// </summary>
    /// <param name="fullPath">The path to the target file.</param>
    /// <param name="maxSizeInMb">The maximum allowed size for the file (shuts down reading if file is too large).</param>
    /// <param name="result">Any problem found will be returned in this out parameter.</param>
    /// <returns>A valid XML reader for reading in the requested file or null on any error.</returns>
    /// <remarks>The method opens a sub-stream and set the "close input" property to true, allowing the underlying stream to close when XML reader is disposed.</remarks>
    public static XmlReader TryGetXmlReader(string fullPath, int maxSizeInMb, out Result result)
    {

        if (fullPath == null) { throw new ArgumentNullException(nameof(fullPath)); }

        var sub = TryGetReadStream(fullPath, maxSizeInMb, out result);
        // On failure sub is null and the out result carries the reason, so nothing needs closing
        // here.
        if (!result.IsGood) { return null; }

        // Cloned so that setting CloseInput does not change the shared settings used by
        // GetXmlReader and Deserialize.
        var settings = ReaderBaseSettings.Clone();
        // The reader now owns the file stream: disposing the reader releases the file handle, and
        // the caller never sees the stream.
        settings.CloseInput = true;

        return XmlReader.Create(sub, settings);

    }

    /// <summary>
    /// Method for getting an Xml read from a file.
    /// </summary>
    /// <param name="folder">The target base folder type for the file.</param>
    /// <param name="fileName">The name of the target file at the base path.</param>
    /// <param name="maxSizeInMb">The maximum allowed size for the file (shuts down reading if file is too large).</param>
    /// <param name="result">Any problem found will be returned in this out parameter.</param>
    /// <returns>A valid Xml reader for reading in the requested file or null on any error.</returns>
    /// <remarks>The method opens a sub-stream and set the "close input" property to true, allowing the underlying stream and file to close when XML reader is disposed.</remarks>
    public static XmlReader TryGetXmlReader(Folder folder, string fileName, int maxSizeInMb, out Result result)
    {

        // Both the Folder and the fileName are passed on unchanged to the path overload.
        if (fileName == null) { throw new ArgumentNullException(nameof(fileName)); }

        return TryGetXmlReader(GetPath(folder, fileName), maxSizeInMb, out result);

    }

    /// <summary>
    /// A method to get a write stream to a file.
    /// </summary>
    /// <param name="fullPath">The path of the output file to write to.</param>
    /// <param name="result">Any potential problem will be detailed in this out parameter.</param>
    /// <returns>A valid write stream to output or null on any error.</returns>
    public static Stream TryGetWriteStream(string fullPath, out Result result)
    {

        if (fullPath == null) { throw new ArgumentNullException(nameof(fullPath)); }

        var provider = Provider;
        // Validation creates the missing parent directory, so a write to a new folder can still
        // succeed.
        result = provider.ValidateWriteDestination(fullPath);

        if (!result.IsGood) { return null; }
        // FileMode.Create truncates an existing file as soon as it is opened, even if nothing is
        // written afterwards; FileShare.None keeps others from reading a half-written file.
        return provider.GetStream(fullPath, FileMode.Create, FileAccess.Write, FileShare.None, out result);

    }

    /// <summary>
    /// A method to get a write stream to a file.
    /// </summary>
    /// <param name="folder">The target base folder type for the file.</param>
    /// <param name="fileName">The path of the output file to write to.</param>
    /// <param name="result">Any potential problem will be detailed in this out parameter.</param>
    /// <returns>A valid write stream to output or null on any error.</returns>
    public static Stream TryGetWriteStream(Folder folder, string fileName, out Result result)
    {
        if (fileName == null) { throw new ArgumentNullException(nameof(fileName)); }

        // Unlike the read overloads, this one asks GetPath to create the base folder first.
        return TryGetWriteStream(GetPath(folder, fileName, true), out result);

    }

    /// <summary>
    /// A method to get a stream writer to a file.
    /// </summary>
    /// <param name="fullPath">The path of the output file to write to.</param>
    /// <param name="result">Any potential problem will be detailed in this out parameter.</param>
    /// <returns>A valid stream writer to output or null on any error.</returns>
    /// <remarks>To create more complex output streams or include streams as part of a larger output (i.e Zip), use TryGetWriteStream and then constructing a StreamWriter from the stream manually.</remarks>
    public static StreamWriter TryGetStreamWriter(string fullPath, out Result result)
    {
        if (fullPath == null) { throw new ArgumentNullException(nameof(fullPath)); }

        var output = TryGetWriteStream(fullPath, out result);
        // On failure the out result keeps the reason and no writer is built around a null stream.
        if (!result.IsGood) return null;

        // The writer takes ownership of the stream, so disposing the writer closes the file.
        return new StreamWriter(output);
    }

    /// <summary>
    /// A method to get a stream writer to a file.
    /// </summary>
    /// <param name="folder">The target base folder type for the file.</param>
    /// <param name="fileName">The path of the output file to write to.</param>
    /// <param name="result">Any potential problem will be detailed in this out parameter.</param>
    /// <returns>A valid stream writer to output or null on any error.</returns>
    /// <remarks>To create more complex output streams or include streams as part of a larger output (i.e Zip), use TryGetWriteStream and then constructing a StreamWriter from the stream manually.</remarks>
    public static StreamWriter TryGetStreamWriter(Folder folder, string fileName, out Result result)
    {
        if (fileName == null) { throw new ArgumentNullException(nameof(fileName)); }

        var output = TryGetWriteStream(folder, fileName, out result);
        if (!result.IsGood) return null;

        // The same ownership rule applies: dispose the writer to release the file.
        return new StreamWriter(output);
    }

    /// <summary>
    /// Gets an XmlWriter for the given output stream.
    /// </summary>
    /// <param name="output">The target write stream to write XML structure to.</param>
    /// <returns>An XmlWriter to write Xml into the given stream.</returns>
    /// <remarks>The writer uses indenting and UTF-8 encoding settings.</remarks>
    public static XmlWriter GetXmlWriter(Stream output)
    {
        if (output == null) { throw new ArgumentNullException(nameof(output)); }

        // CloseOutput stays false here, so the caller still owns and closes the stream.
        return XmlWriter.Create(output, WriterBaseSettings);
    }

    /// <summary>
    /// A method to get an Xml write output to a file. 
    /// </summary>
    /// <param name="fullPath">The path to the target file.</param>
    /// <param name="result">Any potential problem will be detailed in this out parameter.</param>
    /// <returns>An Xml stream writer or null on any error.</returns>
    /// <remarks>The method opens a sub-stream and set the "close output" property to true, allowing the underlying stream to close when XML writer is disposed.</remarks>
    public static XmlWriter TryGetXmlWriter(string fullPath, out Result result)
    {

        if (fullPath == null) { throw new ArgumentNullException(nameof(fullPath)); }

        var sub = TryGetWriteStream(fullPath, out result);
        if (!result.IsGood) { return null; }

        // Cloned for the same reason as the reader settings: the shared writer settings must keep
        // CloseOutput false.
        var settings = WriterBaseSettings.Clone();
        // Disposing the XmlWriter flushes and closes the file; without this the file handle would
        // stay open after the writer is disposed.
        settings.CloseOutput = true;

        return XmlWriter.Create(sub, settings);

    }

    /// <summary>
    /// A method to get an Xml write output to a file. 
    /// </summary>
    /// <param name="folder">The target base folder type for the file.</param>
    /// <param name="fileName">The name of the target file at the base path.</param>
    /// <param name="result">Any potential problem will be detailed in this out parameter.</param>
    /// <returns>An Xml stream writer or null on any error.</returns>
    /// <remarks>The method opens a sub-stream and set the "close output" property to true, allowing the underlying stream and file to close when XML writer is disposed.</remarks>
    public static XmlWriter TryGetXmlWriter(Folder folder, string fileName, out Result result)
    {

        // There is no null check here; the base folder is created before the path is handed on.
        return TryGetXmlWriter(GetPath(folder, fileName, true), out result);

    }
    #endregion

    #region Internal

    /// <summary>
    /// Tries to create the given directory.
    /// </summary>
    /// <param name="path">The directory to create.</param>
    /// <returns>True if the directory exists or was created, false on any error.</returns>
    private static bool TryCreateDirectory(string path)
    {
        // Any failure, including access or path errors, is reported only as false; callers that
        // ignore the return value get no detail.
        try
        {
            // CreateDirectory does nothing when the folder already exists, so this is safe to call
            // repeatedly.
            Directory.CreateDirectory(path);
        }
        catch
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Result object indicating success or failure, and details on potential errors.
    /// </summary>
    public class Result
    {

        /// <summary>
        /// Creates a simple result with the given reason.
        /// </summary>
        /// <param name="reason">The reason for the result object.</param>
        public Result(ResultCode reason) { Code = reason; }

        /// <summary>
        /// Creates a result with the given problem, exception object and context path/filename.
        /// </summary>
        /// <param name="reason">The reason for the result object.</param>
        /// <param name="exception">An exception associated with the error or null.</param>
        /// <param name="contextPath">The path pertaining to this operation which caused the problem.</param>
        public Result(ResultCode reason, Exception exception, string contextPath = null)
        {
            // A result built with ResultCode.None counts as good even when an exception or path is
            // passed along with it.
            Code = reason;
            Error = exception;
            ContextPath = contextPath;
        }

        /// <summary>
        /// Publicly exposed pre-made good result.
        /// </summary>
        public static Result Good 
        { 
            // The same instance is shared by every caller; since the setters are protected, it
            // cannot be changed from outside the class family.
            get { return GoodResult; } 
        }

        /// <summary>
        /// Indicates whether the result is a good result (indicates success).
        /// </summary>
        public bool IsGood 
        {
            // Only ResultCode.None means success; every other code, including unknown ones, is a
            // failure.
            get { return Code == ResultCode.None; }
        }

        /// <summary>
        /// The result code of the operation (specific error identification).
        /// </summary>
        public ResultCode Code { get; protected set; }

        /// <summary>
        /// An exception associated with the error, or 'null' if there is no associated CLR exception.
        /// </summary>
        public Exception Error { get; protected set; }

        /// <summary>
        /// The path to the target of the operation or 'null' if there is no associated path
        /// </summary>
        public string ContextPath { get; protected set; }

        /// <summary>
        /// The error message, representing a detailed explanation of the error to help investigate or report to the user.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                // Appended as ": message" only when an exception exists, so results without an
                // exception end at the quoted path.
                var exmsg = Error == null ? string.Empty : ": " + Error.Message;
                // A null path shows as empty quotes, for example "Invalid path ''".
                var contextPath = ContextPath ?? string.Empty;

                switch (Code)
                {
                    case ResultCode.FileIO: return "Error opening file '" + contextPath + "'" + exmsg;
                    case ResultCode.InvalidPath: return "Invalid path '" + contextPath + "'" + exmsg;
                    case ResultCode.AccessDenied: return "Access to the resource '" + contextPath + "' was denied" + exmsg;
                    // This message never includes the exception text; size failures are created
                    // without an exception.
                    case ResultCode.TooLargeFile: return "The size of the file '" + contextPath + "' is above a threshold, reading and parsing denied";
                    case ResultCode.SerializationFailed: return "Serialization or deserialization '" + contextPath + "' was unsuccessful" + exmsg;
                    // None and unknown codes give an empty message, so an empty string does not by
                    // itself tell success from failure.
                    default: return string.Empty;
                }
            }
        }

        /// <summary>
        /// Built once, when the type is first used, and returned by Good.
        /// </summary>
        private static readonly Result GoodResult = new Result(ResultCode.None);
    }

    /// <summary>
    /// Result object indicating success or failure and containing deserialized data.
    /// </summary>
    /// <typeparam name="T">The serialized object type.</typeparam>
    public class Result<T> : Result where T : class
    {
        /// <summary>
        /// Creates a successful result holding the deserialized object in the Deserialized property.
        /// </summary>
        /// <param name="deserialized">The deserialized object.</param>
        public Result(T deserialized) : base(ResultCode.None) { Deserialized = deserialized; }

        /// <summary>
        /// Creates an error result with the given error code.
        /// </summary>
        /// <param name="reason">The error code and reason for this result.</param>
        public Result(ResultCode reason) : base(reason) { }

        /// <summary>
        /// Create an error result with the following error code, exception data and context path.
        /// </summary>
        /// <param name="reason">The error code and reason for this result.</param>
        /// <param name="exception">An exception associated with the error or null.</param>
        /// <param name="contextPath">The path pertaining to this operation which caused the problem.</param>
        public Result(ResultCode reason, Exception exception, string contextPath = null) : base(reason, exception, contextPath) { }

        /// <summary>
        /// Publicly exposed pre-made good result.
        /// </summary>
        public static new Result<T> Good
        {
            // There is one instance per closed generic type, and its Deserialized is always null.
            get { return GoodResult; }
        }

        /// <summary>
        /// Deserialized object, held if IsGood is true, or 'null' if the serialization/deserialization process failed.
        /// </summary>
        public T Deserialized
        {
            // Also null when deserialization succeeded but the deserializer returned null.
            get;
            private set;
        }

        /// <summary>
        /// A helper method for converting a non-generic Result into this class.
        /// </summary>
        /// <param name="result">The parent Result object containing the error information.</param>
        /// <returns>A Result object without a deserialized object member and having the error information stored in the base result</returns>
        public static Result<T> Convert(Result result)
        {
            // This is a reference comparison: only the shared good instance maps to Good. Any
            // other result, even one with code None, is copied into a new Result<T> with the same
            // code, error and path.
            if (result != Result.Good)
            {
                return new Result<T>(result.Code, result.Error, result.ContextPath);
            }
            return Good;
        }

        /// <summary>
        /// Passing null picks the T constructor, giving a good result with no deserialized object.
        /// </summary>
        private static readonly Result<T> GoodResult = new Result<T>(null);
    }

    /// <summary>
    /// A definition for the base file access methods for ANDataIO.  Inheriting classes can override these methods to test or 
    /// create a more elaborate form of file IO (i.e. isolated storage usage, SFTP/FTP communication, etc.)
    /// </summary>
    internal class StreamProvider
    {
        /// <summary>
        /// The general method for generating a read stream for a given path.  Inheriting classes can override
        /// this method to open a stream from an isolated storage location or a remote URL.  
        /// </summary>
        /// <param name="fullPath">The path to the input file to read from.</param>
        /// <param name="mode">The FileMode to access the file with.</param>
        /// <param name="access">The FileAccess to access the file with.</param>
        /// <param name="share">The FileShare to access the file with.</param>
        /// <param name="result">Any potential problem will be detailed in this out parameter.</param>
        /// <returns>A valid read stream to input or null on any error.</returns>
        public virtual Stream GetStream(string fullPath, FileMode mode, FileAccess access, FileShare share, out Result result)
        {
            // result is set to good before the constructor runs, so the catch blocks below
            // overwrite it on any failure.
            try
            {
                result = Result.Good;
                // The catch order matters: the specific path and access exceptions must come
                // before the general Exception catch, or they would all be reported as FileIO.
                return new FileStream(fullPath, mode, access, share);
            }
            catch (PathTooLongException pathTooLong) { result = new Result(ResultCode.InvalidPath, pathTooLong, fullPath); }
            catch (System.Security.SecurityException security) { result = new Result(ResultCode.AccessDenied, security, fullPath); }
            catch (UnauthorizedAccessException unauthorized) { result = new Result(ResultCode.AccessDenied, unauthorized, fullPath); }
            catch (Exception ex) { result = new Result(ResultCode.FileIO, ex, fullPath); }
            // Reached only after an exception; result then holds the mapped error.
            return null;
        }

        /// <summary>
        /// Method to evaluate if a file is suitable for reading (performs initial evaluation before opening stream)
        /// </summary>
        /// <param name="fullPath">The path to the input file to read from.</param>
        /// <param name="maxSizeInMb">The maximum allowed size for the file (shuts down reading if file is too large).</param>
        /// <returns>A Result object indicating whether the file can be read.</returns>
        public virtual Result ValidateReadDestination(string fullPath, int maxSizeInMb)
        {
            // Exceptions from the existence and size checks are all reported as FileIO, with no
            // finer mapping.
            try
            {
                // make sure file exists
                if (File.Exists(fullPath) == false)
                {
                    // File.Exists also returns false for invalid paths and for files the process
                    // cannot see, so all of those report InvalidPath with no exception.
                    return new Result(ResultCode.InvalidPath, null, fullPath);
                }

                // check file size
                if (maxSizeInMb > 0)
                {
                    // Integer division rounds down to whole megabytes. For example, a
                    // 1,900,000-byte file gives 1 MB, which passes a limit of 1; a file fails only
                    // once it reaches maxSizeInMb + 1 whole megabytes. A zero or negative limit
                    // skips the check entirely.
                    if (new FileInfo(fullPath).Length / (1024) / (1024) > maxSizeInMb)
                    {
                        // No exception is attached, which is why the TooLargeFile message has no
                        // exception text.
                        return new Result(ResultCode.TooLargeFile, null, fullPath);
                    }
                }
            }
            catch (Exception exception)
            {
                // The FileInfo length can fail if the file is removed or locked after the
                // existence check.
                return new Result(ResultCode.FileIO, exception, fullPath);
            }

            // This does not prove the open will succeed; GetStream still maps its own failures.
            return Result.Good;
        }

        /// <summary>
        /// Method to evaluate if a file is suitable for writing (performs initial evaluation before opening stream)
        /// </summary>
        /// <param name="fullPath">The path to the output file.</param>
        /// <returns>A Result object indicating whether the file can be written.</returns>
        public virtual Result ValidateWriteDestination(string fullPath)
        {
            // This checks only that the directory exists or can be created; write permission on
            // the file itself is tested when the stream is opened.
            try
            {
                // try and create a directory if it does not exist     
                var directoryName = Path.GetDirectoryName(fullPath);
                // A bare file name has an empty directory part and is written to the working
                // directory without creating anything.
                if (!string.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
                {
                    // This also creates any missing parent folders along the way.
                    Directory.CreateDirectory(directoryName);
                }
            }
            catch (PathTooLongException pathTooLong) { return new Result(ResultCode.InvalidPath, pathTooLong, fullPath); }
            catch (UnauthorizedAccessException unauthorized) { return new Result(ResultCode.AccessDenied, unauthorized, fullPath); }
            catch (Exception exception) { return new Result(ResultCode.FileIO, exception, fullPath); }

            // Returning good here does not guarantee the open will succeed; an existing read-only
            // or locked file still fails in GetStream.
            return Result.Good;
        }
    }
    #endregion
}
}
