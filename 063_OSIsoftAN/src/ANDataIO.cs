using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace OSIsoft.AN
{
    /// <summary>
    /// Handles basic IO operations for this assembly.
    /// </summary>
    internal class ANDataIO
    {
        /// <summary>
        /// Common folder used by this assembly before user has signed-on.
        /// </summary>
        public static readonly string OsiCommonFolder =
            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "OSIsoft");

        /// <summary>
        /// Folder for shared settings (system level).
        /// </summary>
        public static readonly string PianoCommonFolder =
            Path.Combine(OsiCommonFolder, "PIAnalysisNotifications");

        /// <summary>
        /// Folder for user specific settings.
        /// </summary>
        public static readonly string PianoUserLocalFolder =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "PISystem", "PIAnalysisNotifications");

        /// <summary>
        /// DTD processing is prohibited on every reader built from these settings, including the
        /// deserializers. A document that contains a DOCTYPE fails with an XmlException instead of
        /// being expanded.
        /// </summary>
        private static readonly XmlReaderSettings ReaderBaseSettings =
            new XmlReaderSettings()
            {
                DtdProcessing = DtdProcessing.Prohibit,
            };

        /// <summary>
        /// These settings are shared by all writers and must not be mutated. Callers that need
        /// different flags clone them first.
        /// </summary>
        private static readonly XmlWriterSettings WriterBaseSettings =
            new XmlWriterSettings()
            {
                Indent = true,
                Encoding = Encoding.UTF8,
            };

        private static object _streamProviderLock = new object();
        private static StreamProvider _streamProvider;

        internal static StreamProvider Provider
        {
            private get
            {
                // Double-checked initialization: the first check avoids taking the lock on every
                // read. The second check stops two threads from each creating a provider.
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

                return _streamProvider;
            }
            // The setter lets a different StreamProvider, for example a subclass that overrides
            // the virtual members, replace the file system access. The getter is private, so only
            // this class uses the provider.
            set
            {
                lock (_streamProviderLock)
                {
                    _streamProvider = value;
                }
            }
        }

        /// <summary>
        /// Returns the local, user-specific, OSI folder path.
        /// </summary>
        /// <returns />
        public static string GetUserLocalPath(
            string fileName,
            bool createFolder = false)
        {
            return GetPath(Folder.UserLocal, fileName, null, createFolder);
        }

        /// <summary>
        /// Gets a specific folder path.
        /// </summary>
        /// <remarks>
        /// WARNING: This method doesn't do any path validations
        /// and assumes that the caller has done so already.
        /// </remarks>
        /// <returns />
        public static string GetUserSpecifiedPath(
            string folderPath, string fileName, bool createFolder = false)
        {
            return GetPath(Folder.UserSpecified, fileName, folderPath, createFolder);
        }

        /// <summary>
        /// Returns the machine-wide common OSI folder path.
        /// </summary>
        /// <returns />
        public static string GetCommonPath(
            string fileName,
            bool createFolder = false)
        {
            return GetPath(Folder.Common, fileName, null, createFolder);
        }

        /// <summary>
        /// Returns the absolute file path of the file name given its folder.
        /// </summary>
        /// <returns />
        public static string GetPath(Folder folder,
            string fileName,
            string folderPath = null,
            bool tryCreateFolder = false)
        {
            // A null fileName throws rather than returning an empty path, because the catch below
            // would otherwise turn it into an empty string.
            if (fileName == null)
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            // Any exception here, including from Path.Combine on invalid
            // characters, is turned into String.Empty. Callers that pass the result on get an
            // empty path, and FileStream throws on an empty path, so GetStream reports it as
            // FileIO.
            try
            {
                switch (folder)
                {
                    case Folder.UserLocal:
                        {
                            if (tryCreateFolder)
                            {
                                TryCreateDirectory(PianoUserLocalFolder);
                            }

                            return Path.Combine(PianoUserLocalFolder, fileName);
                        }
                    case Folder.Common:
                        {
                            if (tryCreateFolder)
                            {
                                TryCreateDirectory(PianoCommonFolder);
                            }

                            return Path.Combine(PianoCommonFolder, fileName);
                        }
                    case Folder.UserSpecified:
                        {
                            if (tryCreateFolder)
                            {
                                // Folder creation failures are swallowed by TryCreateDirectory. A
                                // relative folderPath is never created, because IsValidPath
                                // rejects unrooted paths.
                                TryCreateDirectory(folderPath);
                            }

                            // Without a folder, fileName is already the full path of the file.
                            return folderPath == null ? fileName : Path.Combine(folderPath, fileName);
                        }
                    // Folder.None and any unknown value treat fileName as the full path.
                    default:
                        return fileName;
                }
            }
            catch (Exception)
            {
                // This is not a pure path combination now.
                // It also sets up the save folder if either of the two folders does not exist.
                return String.Empty;
            }
        }

        /// <summary>
        /// Returns the serializer based on the serializer type.
        /// </summary>
        public static Serialization<T> GetSerializer<T>(
            SerializerTypes type = SerializerTypes.DataContract) where T : class
        {
            switch (type)
            {
                case SerializerTypes.IXmlSerializable:
                    return new IXmlSerializableSerialization<T>();
                case SerializerTypes.Xml:
                    return new XmlSerialization<T>();
                default:
                    // DataContract is the default for any value other than the two listed above.
                    return new DataContractSerialization<T>(); // default is DataContractSerializer
            }
        }

        /// <summary>
        /// Try to read data from a file.
        /// If it fails, it returns an error.
        /// Validates the path, access, and size.
        /// </summary>
        /// <param name="fullPath">The absolute a file path to read from.</param>
        /// <param name="maxSizeInMb">The maximum file size to read. If not positive, it is
        /// not validated.</param>
        /// <param name="result">The result of the reading operation.</param>
        /// <returns>The Stream to read.</returns>
        public static Stream TryGetReadStream(string fullPath, int maxSizeInMb, out Result result)
        {
            if (fullPath == null)
            {
                throw new ArgumentNullException(nameof(fullPath));
            }

            // The provider is read once into a local, so validation and opening use the same
            // instance even if the setter swaps it in between.
            var provider = Provider;

            // Validation only checks that the file exists and its size. Permission errors show up
            // when GetStream opens the file and come back as AccessDenied or FileIO.
            result = provider.ValidateReadDestination(fullPath, maxSizeInMb);
            if (!result.IsGood)
            {
                return null;
            }

            // FileShare.Read lets other readers open the file at the same time but blocks writers
            // while this stream is open.
            return provider.GetStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read, out result);
        }

        /// <summary>
        /// Try to read data from a file.
        /// If it fails, it returns an error.
        /// Validates the path, access, and size.
        /// </summary>
        /// <param name="folder">The folder where the file is located (OSI folder) or user specified.</param>
        /// <param name="fileName">The file name including extension.
        /// If the Folder is user specified, the full path of the file.
        /// </param>
        /// <param name="maxSizeInMb">The maximum file size to read. If not positive, it is
        /// not validated.</param>
        /// <param name="result">The result of the reading operation.</param>
        /// <returns>The Stream to read.</returns>
        public static Stream TryGetReadStream(
            Folder folder, string fileName, int maxSizeInMb, out Result result)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            // Read paths never create folders, so a missing base folder shows up as an InvalidPath
            // result from validation.
            return TryGetReadStream(GetPath(folder, fileName), maxSizeInMb, out result);
        }

        /// <summary>
        /// Gets the default XmlReader.
        /// <remarks>
        /// WARNING: The stream is not closed once this reader is disposed.
        /// You need to close/dispose the stream on your own.
        /// </remarks>
        /// </summary>
        /// <returns>The XmlReader.</returns>
        public static XmlReader GetXmlReader(Stream input)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            return XmlReader.Create(input, ReaderBaseSettings);
        }

        /// <summary>
        /// Gets the default XmlReader based on the file name.
        /// </summary>
        /// <returns></returns>
        public static XmlReader TryGetXmlReader(
            string fullPath, int maxSizeInMb, out Result result)
        {
            if (fullPath == null)
            {
                throw new ArgumentNullException(nameof(fullPath));
            }

            // TryGetReadStream returns null whenever result is not good, so DisposeStream only
            // ever sees null here. It tolerates null anyway.
            Stream stream = TryGetReadStream(fullPath, maxSizeInMb, out result);
            if (!result.IsGood)
            {
                DisposeStream(stream);
                return null;
            }

            // Clone is required because the base settings are shared across calls. Setting
            // CloseInput on them directly would make every later GetXmlReader close the caller's
            // stream.
            var settings = ReaderBaseSettings.Clone();
            // The reader owns the stream from here on. Disposing the reader closes the file, so
            // callers must not dispose the stream separately.
            settings.CloseInput = true;

            return XmlReader.Create(stream, settings);
        }

        /// <summary>
        /// Gets the default XmlReader based on the file name.
        /// <remarks>
        /// There is no need to close the stream because the XmlReader is
        /// configured to close the stream when it is disposed.
        /// </remarks>
        /// </summary>
        /// <returns></returns>
        public static XmlReader TryGetXmlReader(
            Folder folder, string fileName, int maxSizeInMb, out Result result)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            return TryGetXmlReader(GetPath(folder, fileName), maxSizeInMb, out result);
        }

        /// <summary>
        /// Try to write data to a file.
        /// It creates any missing parent directories as well.
        /// If it fails, it returns an error.
        /// Validates the path and access.
        /// It overrides any existing file.
        /// </summary>
        /// <param name="fullPath">The absolute a file path to write to.</param>
        /// <param name="result">The result of the writing operation.</param>
        /// <returns>The Stream to write.</returns>
        public static Stream TryGetWriteStream(string fullPath, out Result result)
        {
            if (fullPath == null)
            {
                throw new ArgumentNullException(nameof(fullPath));
            }

            var provider = Provider;

            // Validation creates any missing parent folder before the file is opened, which
            // FileMode.Create needs.
            result = provider.ValidateWriteDestination(fullPath);
            if (!result.IsGood)
            {
                return null;
            }

            // FileMode.Create truncates an existing file or creates a new one. FileShare.None
            // blocks any other open of the file until this stream is disposed.
            return provider.GetStream(fullPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None, out result);

            // MSDN recommends to use FileMode.Create instead of FileMode.Truncate:
            // https://msdn.microsoft.com/en-us/library/system.io.filemode.aspx
            // The same for FileAcccess.Write vs ReadWrite
        }

        /// <summary>
        /// Try to write data to a file in one of the specific folders.
        /// It creates any missing parent directories as well.
        /// If it fails, it returns an error.
        /// Validates the path and access.
        /// It overrides any existing file.
        /// </summary>
        /// <param name="folder">The folder where the file is located (OSI folder) or user specified.</param>
        /// <param name="fileName">The file name including extension.
        /// If the Folder is user specified, the full path of the file.
        /// </param>
        /// <param name="result">The result of the writing operation.</param>
        /// <returns>The Stream to write.</returns>
        public static Stream TryGetWriteStream(Folder folder, string fileName, out Result result)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            // tryCreateFolder is true, so the base folder is created here as well as by the write
            // validation. For Folder.None, GetPath returns fileName unchanged.
            return TryGetWriteStream(GetPath(folder, fileName, null, true), out result);
        }

        /// <summary>
        /// Gets the StreamWriter for a specific file.
        /// It overwrites any existing file.
        /// </summary>
        /// <returns>The StreamWriter or null which means the operation failed.</returns>
        public static StreamWriter TryGetStreamWriter(string fullPath, out Result result)
        {
            if (fullPath == null)
            {
                throw new ArgumentNullException(nameof(fullPath));
            }

            Stream stream = TryGetWriteStream(fullPath, out result);
            if (!result.IsGood)
            {
                DisposeStream(stream);
                return null;
            }

            return new StreamWriter(stream);
        }

        /// <summary>
        /// Gets the StreamWriter for a specific file.
        /// It overwrites any existing file.
        /// </summary>
        /// <returns>The StreamWriter or null which means the operation failed.</returns>
        public static StreamWriter TryGetStreamWriter(
            Folder folder, string fileName, out Result result)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            return TryGetStreamWriter(GetPath(folder, fileName, null, true), out result);
        }

        /// <summary>
        /// Gets the default XmlWriter.
        /// <remarks>
        /// WARNING: The stream is not closed once this writer is disposed.
        /// You need to close/dispose the stream on your own.
        /// </remarks>
        /// </summary>
        /// <returns>The XmlWriter.</returns>
        public static XmlWriter GetXmlWriter(Stream output)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }

            return XmlWriter.Create(output, WriterBaseSettings);
        }

        /// <summary>
        /// Gets the default XmlWriter based on the file name.
        /// </summary>
        /// <returns></returns>
        public static XmlWriter TryGetXmlWriter(string fullPath, out Result result)
        {
            if (fullPath == null)
            {
                throw new ArgumentNullException(nameof(fullPath));
            }

            Stream stream = TryGetWriteStream(fullPath, out result);
            if (!result.IsGood)
            {
                DisposeStream(stream);
                return null;
            }

            // The shared writer settings are cloned for the same reason as the reader settings.
            // CloseOutput passes ownership of the file stream to the returned writer.
            var settings = WriterBaseSettings.Clone();
            settings.CloseOutput = true;

            return XmlWriter.Create(stream, settings);
        }

        /// <summary>
        /// Ensure the folder (parent folders too) gets created so the data can be written into it.
        /// </summary>
        /// <param name="path">The path to the folder.</param>
        public static bool EnsureFolderExists(string path)
        {
            // Any exception from creating the folder reaches the caller. The method only returns
            // true, so its return value carries no information.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return true;
        }

        /// <summary>
        /// Deletes each of the files given in the list.
        /// </summary>
        /// <param name="files">The list of files.</param>
        public static bool DeleteFiles(List<string> files)
        {
            if (files != null && files.Any())
            {
                // File.Delete does not throw when a file is missing, but other failures stop the
                // loop and the remaining files are not deleted.
                files.ForEach(file => File.Delete(file));
            }
            return true;
        }

        /// <summary>
        /// Utility method to dispose a stream safe.
        /// </summary>
        /// <param name="stream"></param>
        private static void DisposeStream(Stream stream)
        {
            try
            {
                // Exceptions thrown while disposing are deliberately swallowed so cleanup on an
                // error path cannot replace the original result.
                stream?.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Utility method to create a directory safely.
        /// </summary>
        private static bool TryCreateDirectory(string path)
        {
            try
            {
                // Validate path.
                if (IsValidPath(path))
                {
                    // Only rooted paths are created. Any IO or access error makes the method
                    // return false instead of throwing.
                    Directory.CreateDirectory(path);
                }
            }
            catch
            {
                // Validating a path fails?
                return false;
            }

            return true;
        }

        /// <summary>
        /// Utility method to validate if path is valid and has file system drive root.
        /// </summary>
        private static bool IsValidPath(string path)
        {
            try
            {
                // Check if the path is fully qualified and is valid.
                if (!Path.IsPathRooted(path))
                {
                    return false;
                }
            }
            catch
            {
                // Validating a path fails?
                return false;
            }

            return true;
        }

        #region Classes and Enums

        /// <summary>
        /// Base class for all (De)Serialization.
        /// </summary>
        public abstract class Serialization<T> where T : class
        {
            /// <summary>
            /// Pointer to the serialize method.
            /// </summary>
            public delegate void Serializer(XmlWriter writer, T data);

            /// <summary>
            /// Pointer to the deserialize method.
            /// </summary>
            /// <param name="data">If it is null, the instance is allocated by the method.
            /// Otherwise, the instance is returned from the method.
            /// Useful for supporting generic objects that may not be defaultable.
            /// </param>
            public delegate T Deserializer(XmlReader reader, T data);

            /// <summary>
            /// Protected constructor because this type is abstract.
            /// </summary>
            protected Serialization()
            {
            }

            /// <summary>
            /// The data contract serializer delegate.
            /// </summary>
            public static readonly Serializer DataContractSerializer =
                (writer, data) =>
                {
                    DataContractSerializerInstance.Value.WriteObject(writer, data);
                };

            /// <summary>
            /// The XML serializer delegate.
            /// </summary>
            public static readonly Serializer XmlSerializer =
                (writer, data) =>
                {
                    XmlSerializerInstance.Value.Serialize(writer, data);
                };

            /// <summary>
            /// The IXmlSerializable delegate.
            /// </summary>
            public static readonly Serializer IXmlSerializableSerializer =
                (writer, data) =>
                {
                    // Objects that do not implement IXmlSerializable are skipped without error,
                    // which leaves the XML empty while still reporting success.
                    if (data is IXmlSerializable)
                    {
                        (data as IXmlSerializable).WriteXml(writer);
                    }
                };

            /// <summary>
            /// The data contract deserializer delegate.
            /// </summary>
            public static readonly Deserializer DataContractDeserializer =
                (reader, unused) =>
                    {
                        // The incoming target object is ignored. The serializer builds a new
                        // instance from the XML.
                        return (T)DataContractSerializerInstance.Value.ReadObject(reader);
                    };

            /// <summary>
            /// The XML deserializer delegate.
            /// </summary>
            public static readonly Deserializer XmlDeserializer =
                (reader, unused) =>
                    {
                        return (T)XmlSerializerInstance.Value.Deserialize(reader);
                    };

            /// <summary>
            /// The IXmlSerializable deserializer delegate.
            /// </summary>
            public static readonly Deserializer IXmlSerializableDeserializer =
                (reader, data) =>
                    {
                        // The target object is filled in place and returned as it is. A
                        // non-IXmlSerializable or null target is returned unread and still
                        // reported as good.
                        if (data is IXmlSerializable)
                        {
                            (data as IXmlSerializable).ReadXml(reader);
                        }

                        return data;
                    };

            /// <summary>
            /// Serializers are built once per closed type T, on first use. Lazy uses thread-safe
            /// publication by default, so concurrent first calls share a single instance.
            /// </summary>
            private static readonly Lazy<DataContractSerializer> DataContractSerializerInstance =
                new Lazy<DataContractSerializer>(() =>
                {
                    return new DataContractSerializer(typeof(T));
                });

            private static readonly Lazy<System.Xml.Serialization.XmlSerializer> XmlSerializerInstance =
                new Lazy<System.Xml.Serialization.XmlSerializer>(() =>
                {
                    return new System.Xml.Serialization.XmlSerializer(typeof(T));
                });

            /// <summary>
            /// Serializes an object to a string.
            /// This is a generic method using the serializer type to create
            /// an instance of it.
            /// </summary>
            public static Result SerializeToString(T data, Serializer serializer, out string output)
            {
                if (data == null)
                {
                    throw new ArgumentNullException(nameof(data));
                }
                if (serializer == null)
                {
                    throw new ArgumentNullException(nameof(serializer));
                }

                StringBuilder sb = new StringBuilder();
                Result serializeResult = Result.Good;

                // Writing to a StringBuilder always produces UTF-16 text, whatever encoding the
                // writer settings name. The declaration in the output will say utf-16, which
                // matches the encoding DeserializeFromString feeds back in.
                using (XmlWriter writer = XmlWriter.Create(sb, WriterBaseSettings))
                {
                    serializeResult = Serialize(data, serializer, writer);
                }

                // The writer is disposed before the builder is read, so buffered output is flushed
                // into sb first. Reading sb inside the using block could return truncated XML.
                if (serializeResult.IsGood)
                {
                    output = sb.ToString();
                }
                else
                {
                    output = null;
                }

                return serializeResult;
            }

            /// <summary>
            /// Serializes an object to a file.
            /// This is a generic method using the serializer type to create
            /// an instance of it.
            /// </summary>
            public static Result SerializeToFile(T data, Serializer serializer, string fullPath)
            {
                if (data == null)
                {
                    throw new ArgumentNullException(nameof(data));
                }
                if (serializer == null)
                {
                    throw new ArgumentNullException(nameof(serializer));
                }

                // The method may already validate the access requirements:
                // i.e. TryGetWriteStream. No need to duplicate calls here.
                Result result = Result.Good;
                // On a failed validation or open the stream is null. The using statement skips
                // Dispose for null, so returning from inside the block is allowed.
                using (Stream stream = TryGetWriteStream(fullPath, out result))
                {
                    if (!result.IsGood)
                    {
                        return result;
                    }

                    // The inner XmlWriter is created without CloseOutput, so disposing it flushes
                    // but leaves the file stream open. This using block is what closes the file.
                    result = Serialize(data, serializer, stream);
                }

                return result;
            }

            /// <summary>
            /// Deserializes an object from a file.
            /// This is a generic method using the deserializer type to create
            /// an instance of it.
            /// </summary>
            public static Result<T> DeserializeFromFile(string fullPath,
                int maxSizeInMb, Deserializer deserializer, T targetObject = null)
            {
                if (fullPath == null)
                {
                    throw new ArgumentNullException(nameof(fullPath));
                }

                Result result;
                // When validation fails the stream is null. The using statement still runs and
                // disposes nothing, and the failed result is returned as a typed result.
                using (var stream = TryGetReadStream(fullPath, maxSizeInMb, out result))
                {
                    if (!result.IsGood)
                    {
                        return Result<T>.Convert(result);
                    }

                    // Deserializer exceptions are turned into a SerializationFailed result without
                    // a path, so ErrorMessage shows empty quotes where the file path would go.
                    return Deserialize(stream, deserializer, targetObject);
                }
            }

            /// <summary>
            /// Deserializes an object from a string.
            /// This is a generic method using the deserializer type to create
            /// an instance of it.
            /// </summary>
            public static Result<T> DeserializeFromString(string serializedString,
                Deserializer deserializer, T targetObject = null)
            {
                if (serializedString == null)
                {
                    throw new ArgumentNullException(nameof(serializedString));
                }

                // The string is encoded as UTF-16 little endian with no byte order mark, and the
                // reader has to detect that encoding from the bytes alone. The XML declaration
                // inside the string does not decide how these bytes are produced.
                using (MemoryStream ms = new MemoryStream(Encoding.Unicode.GetBytes(serializedString)))
                {
                    return Deserialize(ms, deserializer, targetObject);
                }
            }

            /// <summary>
            /// Serializes the object as XML in the specified file.
            /// </summary>
            /// <returns>Returns the reason why this failed.</returns>
            /// <remarks>
            /// This default implementation doesn't have a generic serializer, so
            /// it calls the specific ones.
            /// </remarks>
            public Result SerializeToFile(T data, Folder folder, string fileName)
            {
                // Dispatches virtually to the concrete class's path-based overload. The path is
                // not created here, but the write validation creates the parent folder.
                return SerializeToFile(data, GetPath(folder, fileName));
            }

            /// <summary>
            /// Method to serialize an instance of the class to XML.
            /// </summary>
            /// <returns>The result of the serialization.</returns>
            public abstract Result SerializeToString(T data, out string output);

            /// <summary>
            /// Serializes the object as XML in the specified file.
            /// </summary>
            /// <returns>Returns the reason why this failed.</returns>
            public abstract Result SerializeToFile(T data, string fullPath);

            /// <summary>
            /// Deserializes an object from a file.
            /// </summary>
            public abstract Result<T> DeserializeFromFile(Folder folder,
                string fileName, int maxSizeInMb);

            /// <summary>
            /// Deserializes an object from a file.
            /// </summary>
            /// <param name="folderPath">The path of the file to deserialize.</param>
            /// <param name="maxSizeInMb">The maximum size allowed to the file.</param>
            public abstract Result<T> DeserializeFromFile(string folderPath, int maxSizeInMb);

            /// <summary>
            /// Deserializes an object from a string.
            /// </summary>
            /// <param name="serializedString">The serialized string.</param>
            public abstract Result<T> DeserializeFromString(string serializedString);

            /// <summary>
            /// Serializes an object to a stream.
            /// The stream could be a file or network stream.
            /// </summary>
            private static Result Serialize(T data, Serializer serializer, Stream output)
            {
                if (output == null)
                {
                    throw new ArgumentNullException(nameof(output));
                }

                // The XmlWriter is disposed before the file stream, so its buffered output is
                // flushed into the file first.
                using (XmlWriter writer = XmlWriter.Create(output, WriterBaseSettings))
                {
                    return Serialize(data, serializer, writer);
                }
            }

            /// <summary>
            /// Serializes an object to a stream.
            /// The stream could be a file or network stream.
            /// </summary>
            private static Result Serialize(T data, Serializer serializer, XmlWriter writer)
            {
                try
                {
                    // Exceptions from the serializer become a SerializationFailed result with no
                    // path.
                    serializer(writer, data);
                    return Result.Good;
                }
                catch (Exception ex)
                {
                    return new Result(ResultCode.SerializationFailed, ex);
                }
            }

            /// <summary>
            /// Deserializes an object from a stream.
            /// The stream could be a file or a network stream.
            /// </summary>
            private static Result<T> Deserialize(
                Stream input, Deserializer deserializer, T targetObject)
            {
                if (input == null)
                {
                    throw new ArgumentNullException(nameof(input));
                }

                using (XmlReader reader = XmlReader.Create(input, ReaderBaseSettings))
                {
                    return Deserialize(reader, deserializer, targetObject);
                }
            }

            /// <summary>
            /// Deserializes an object from a stream.
            /// The stream could be a file or a network stream.
            /// </summary>
            private static Result<T> Deserialize(
                XmlReader reader, Deserializer deserializer, T targetObject)
            {
                try
                {
                    return new Result<T>(deserializer(reader, targetObject));
                }
                catch (Exception ex)
                {
                    return new Result<T>(ResultCode.SerializationFailed, ex);
                }
            }
        }

        /// <summary>
        /// Classification type of the reason why some IO operation failed.
        /// </summary>
        public enum ResultCode
        {
            /// <summary>
            /// It was successful.
            /// </summary>
            None,

            /// <summary>
            /// Bad path.
            /// </summary>
            InvalidPath,

            /// <summary>
            /// Insufficient access to the read/write a file.
            /// </summary>
            AccessDenied,

            /// <summary>
            /// Failed because of a file IO operation.
            /// </summary>
            FileIO,

            /// <summary>
            /// File too large to read/parse.
            /// </summary>
            TooLargeFile,

            /// <summary>
            /// Serialization or Deserialization failed (generic).
            /// </summary>
            SerializationFailed,
        }

        /// <summary>
        /// Flags to specified the XmlSerializer type to use.
        /// </summary>
        public enum SerializerTypes
        {
            /// <summary>
            /// Uses the object type's implementation.
            /// </summary>
            DataContract,

            /// <summary>
            /// Uses an XmlSerializer.
            /// </summary>
            Xml,

            /// <summary>
            /// Uses an object instance's IXmlSerialization.
            /// </summary>
            IXmlSerializable,
        }

        /// <summary>
        /// Path used to resolve relative local files.
        /// </summary>
        public enum Folder
        {
            /// <summary>
            /// There is not path, the file should be a absolute file path.
            /// </summary>
            None,

            /// <summary>
            /// The destination base path is the user-specific folder.
            /// </summary>
            UserLocal,

            /// <summary>
            /// The destination base path is the shared, all-users folder.
            /// </summary>
            Common,

            /// <summary>
            /// The destination base user-specified path is the user-specific folder.
            /// </summary>
            UserSpecified,
        }
        /// <summary>
        /// Consolidates reasons why an IO operation may fail.
        /// </summary>
        public class Result
        {
            private static readonly Result GoodResult = new Result(ResultCode.None);

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="reason">The reason why the operation failed.</param>
            public Result(ResultCode reason)
            {
                Code = reason;
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="exception">The exception caught while performing the operation.</param>
            /// <param name="contextPath">The file path where the exception happened.</param>
            public Result(ResultCode reason, Exception exception, string contextPath = null)
            {
                Code = reason;
                Error = exception;
                ContextPath = contextPath;
            }

            /// <summary>
            /// Static representation when the operation is good.
            /// </summary>
            public static Result Good
            {
                get
                {
                    return GoodResult;
                }
            }

            /// <summary>
            /// True if no errors occurred.
            /// </summary>
            public bool IsGood
            {
                get
                {
                    return this.Code == ResultCode.None;
                }
            }

            /// <summary>
            /// The reason why the operation failed.
            /// </summary>
            public ResultCode Code { get; protected set; }

            /// <summary>
            /// The exception passed to the constructor. It may be null or an ignorable
            /// exception because we simple wanted to wrap the exception and re-interface
            /// it with the caller as this instance.
            /// </summary>
            public Exception Error { get; protected set; }

            /// <summary>
            /// The path associated with the exception.
            /// </summary>
            public string ContextPath { get; protected set; }

            /// <summary>
            /// Gets an error message for this instance.
            /// </summary>
            public string ErrorMessage
            {
                get
                {
                    // The exception message is only added when there is one. For example, FileIO
                    // with no exception reads "Error opening file 'x'".
                    string message = Error == null ? string.Empty : (": " + Error.Message);
                    string path = ContextPath ?? string.Empty;

                    switch (Code)
                    {
                        case ResultCode.FileIO:
                            return "Error opening file '" + path + "'" + message;
                        case ResultCode.InvalidPath:
                            return "Invalid path '" + path + "'" + message;
                        case ResultCode.AccessDenied:
                            return "Access to the resource '" + path + "' was denied" + message;
                        case ResultCode.TooLargeFile:
                            // The TooLargeFile message never includes the exception text.
                            return "The size of the file '" + path + "' is above a threshold, " +
                                   "reading and parsing denied";
                        case ResultCode.SerializationFailed:
                            return "Serialization or deserialization '" + path + "' was unsuccessful" + message;
                        // Code None and any unknown value give an empty message.
                        default:
                            return string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Identifies additional information when getting the file.
        /// </summary>
        /// <typeparam name="T">The type of object serialized in the file.</typeparam>
        public class Result<T> : Result where T : class
        {
            /// <summary>
            /// The shared good result carries a null Deserialized. Convert returns it for
            /// Result.Good, so a caller that gets this instance has no object to read.
            /// </summary>
            private static readonly Result<T> GoodResult = new Result<T>(default(T));

            /// <summary>
            /// Constructor for when a the deserialization is successful.
            /// </summary>
            /// <param name="deserialized">The object deserialized.</param>
            public Result(T deserialized)
                : base(ResultCode.None)
            {
                // data is deserialized but it is not null it may be containing or not
                // containing elements. In all cases the data is good, meaning we successfully
                // interpreted what was saved in the file.
                // is the default object because it may come from a empty file.
                Deserialized = deserialized;
            }

            /// <summary>
            /// Constructor for failed deserialization.
            /// </summary>
            /// <param name="reason">The reason why the operation failed.</param>
            public Result(ResultCode reason)
                : base(reason)
            {
            }

            /// <summary>
            /// Constructor for failed deserialization, having an exception.
            /// </summary>
            /// <param name="exception">The exception caught while performing the operation.</param>
            /// <param name="contextPath">The file path where the exception happened.</param>
            public Result(ResultCode reason, Exception exception, string contextPath = null)
                : base(reason, exception, contextPath)
            {
            }

            /// <summary>
            /// Static representation when the operation is good.
            /// </summary>
            public static Result<T> Good
            {
                get
                {
                    return GoodResult;
                }
            }

            /// <summary>
            /// If deserialization was successful is the object deserialized.
            /// </summary>
            public T Deserialized
            {
                get;
                private set;
            }

            /// <summary>
            /// Converts a generic result to a typed one.
            /// The same result is forwarded to the converted.
            /// </summary>
            /// <param name="result">The result to convert.</param>
            /// <returns>The instance converted to the generic type.</returns>
            public static Result<T> Convert(Result result)
            {
                // Reference equality with the shared Result.Good is how a good result is
                // recognised here. A separately built Result with code None would go down the
                // other branch and be copied as a new typed result with a null Deserialized.
                Result<T> converted =
                    result == Result.Good ?
                        Result<T>.Good :
                        new Result<T>(result.Code, result.Error, result.ContextPath);
                return converted;
            }
        }

        /// <summary>
        /// Provisor mechanism to control access to os file system and other resources.
        /// </summary>
        internal class StreamProvider
        {
            /// <summary>
            /// Gets a stream to read from or write to.
            /// </summary>
            public virtual Stream GetStream(string fullPath, FileMode mode, FileAccess access, FileShare share, out Result result)
            {
                try
                {
                    result = Result.Good;
                    // result is set to Good before the constructor runs. If the constructor
                    // throws, result is overwritten in the matching catch.
                    return new FileStream(fullPath, mode, access, share);
                }
                catch (PathTooLongException ptlEx)
                {
                    result = new Result(ResultCode.InvalidPath, ptlEx, fullPath);
                }
                catch (System.Security.SecurityException sEx)
                {
                    result = new Result(ResultCode.AccessDenied, sEx, fullPath);
                }
                catch (UnauthorizedAccessException dEx)
                {
                    result = new Result(ResultCode.AccessDenied, dEx, fullPath);
                }
                catch (Exception ex)
                {
                    result = new Result(ResultCode.FileIO, ex, fullPath);
                }

                return null;
            }

            public virtual Result ValidateReadDestination(string fullPath, int maxSizeInMb)
            {
                try
                {
                    // Check if path is valid and has the proper permissions.
                    if (!File.Exists(fullPath))
                    {
                        return new Result(ResultCode.InvalidPath, null, fullPath);
                    }

                    // If max file size is set, check against that limit.
                    if (maxSizeInMb > 0 && new FileInfo(fullPath).Length / 1024 / 1024 > maxSizeInMb)
                    {
                        return new Result(ResultCode.TooLargeFile, null, fullPath);
                    }
                }
                catch (Exception ex)
                {
                    return new Result(ResultCode.FileIO, ex, fullPath);
                }

                return Result.Good;
            }

            public virtual Result ValidateWriteDestination(string fullPath)
            {
                try
                {
                    // An empty directory name, as for a bare file name, means the current folder
                    // and nothing is created.
                    string parentDirectory = Path.GetDirectoryName(fullPath);

                    // Check if path is valid and has the proper permissions.
                    if (!string.IsNullOrEmpty(parentDirectory) &&
                        !Directory.Exists(parentDirectory))
                    {
                        Directory.CreateDirectory(parentDirectory);
                    }
                }
                catch (PathTooLongException ptlEx)
                {
                    return new Result(ResultCode.InvalidPath, ptlEx, fullPath);
                }
                catch (UnauthorizedAccessException dEx)
                {
                    return new Result(ResultCode.AccessDenied, dEx, fullPath);
                }
                catch (Exception ex)
                {
                    return new Result(ResultCode.FileIO, ex, fullPath);
                }

                return Result.Good;
            }
        }

        /// <summary>
        /// Uses the cached XmlSerializer for T. The deserializer creates its own object, so no
        /// target instance is passed.
        /// </summary>
        private class XmlSerialization<T> : Serialization<T> where T : class
        {
            public XmlSerialization()
            {
            }

            public override Result SerializeToString(T data, out string output)
            {
                return SerializeToString(data, XmlSerializer, out output);
            }

            public override Result SerializeToFile(T data, string fullPath)
            {
                return SerializeToFile(data, XmlSerializer, fullPath);
            }

            public override Result<T> DeserializeFromFile(
                Folder folder, string fileName, int maxSizeInMb)
            {
                return DeserializeFromFile(
                    GetPath(folder, fileName), maxSizeInMb, XmlDeserializer, default(T));
            }

            public override Result<T> DeserializeFromFile(string folderPath, int maxSizeInMb)
            {
                return DeserializeFromFile(folderPath, maxSizeInMb, XmlDeserializer, default(T));
            }

            public override Result<T> DeserializeFromString(string serializedString)
            {
                return DeserializeFromString(serializedString, XmlDeserializer, default(T));
            }
        }

        /// <summary>
        /// Uses the cached DataContractSerializer for T. No target instance is passed because the
        /// deserializer creates its own.
        /// </summary>
        private class DataContractSerialization<T> : Serialization<T> where T : class
        {
            public DataContractSerialization()
            {
            }

            public override Result SerializeToString(T data, out string output)
            {
                return SerializeToString(data, DataContractSerializer, out output);
            }

            public override Result SerializeToFile(T data, string fullPath)
            {
                return SerializeToFile(data, DataContractSerializer, fullPath);
            }

            public override Result<T> DeserializeFromFile(
                Folder folder, string fileName, int maxSizeInMb)
            {
                return DeserializeFromFile(
                    GetPath(folder, fileName), maxSizeInMb, DataContractDeserializer, default(T));
            }

            public override Result<T> DeserializeFromFile(string folderPath, int maxSizeInMb)
            {
                return DeserializeFromFile(folderPath, maxSizeInMb, DataContractDeserializer, default(T));
            }

            public override Result<T> DeserializeFromString(string serializedString)
            {
                return DeserializeFromString(serializedString, DataContractDeserializer, default(T));
            }
        }

        /// <summary>
        /// The deserialize overrides build the target with T's public parameterless constructor,
        /// because ReadXml fills an existing instance.
        /// </summary>
        private class IXmlSerializableSerialization<T> : Serialization<T> where T : class
        {
            public IXmlSerializableSerialization()
            {
            }

            public override Result SerializeToString(T data, out string output)
            {
                return SerializeToString(data, IXmlSerializableSerializer, out output);
            }

            public override Result SerializeToFile(T data, string fullPath)
            {
                return SerializeToFile(data, IXmlSerializableSerializer, fullPath);
            }

            public override Result<T> DeserializeFromFile(
                Folder folder, string fileName, int maxSizeInMb)
            {
                try
                {
                    // Attempt to create an instance of object T.
                    T targetObject = Activator.CreateInstance<T>();
                    return DeserializeFromFile(
                        GetPath(folder, fileName),
                        maxSizeInMb,
                        IXmlSerializableDeserializer,
                        targetObject);
                }
                catch (System.MissingMethodException meEx)
                {
                    // Provided object cannot be made because it lacks approriate constructors.
                    return new Result<T>(
                        ResultCode.SerializationFailed, meEx, GetPath(folder, fileName));
                }
            }

            public override Result<T> DeserializeFromFile(string folderPath, int maxSizeInMb)
            {
                try
                {
                    // Attempt to create an instance of object T.
                    T targetObject = Activator.CreateInstance<T>();
                    return DeserializeFromFile(folderPath, maxSizeInMb, IXmlSerializableDeserializer, targetObject);
                }
                catch (System.MissingMethodException meEx)
                {
                    // Provided object cannot be made because it lacks approriate constructors.
                    return new Result<T>(ResultCode.SerializationFailed, meEx, folderPath);
                }
            }

            public override Result<T> DeserializeFromString(string serializedString)
            {
                try
                {
                    // Attempt to create an instance of object T.
                    T targetObject = Activator.CreateInstance<T>();
                    return DeserializeFromString(serializedString, IXmlSerializableDeserializer, targetObject);
                }
                catch (System.MissingMethodException meEx)
                {
                    // Provided object cannot be made because it lacks approriate constructors.
                    return new Result<T>(ResultCode.SerializationFailed, meEx, null);
                }
            }
        }

        #endregion Classes and Enums
    }
}
