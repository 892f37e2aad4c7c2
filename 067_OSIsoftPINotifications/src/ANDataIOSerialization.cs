using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace OSIsoft.PINotifications
{
/// <summary>
/// The ANDataIO class contains methods to assist in file IO and general serializatio operations.  
/// The serialization methods return Result objects describing success or failure.
/// </summary>
internal partial class ANDataIO
{

    /// <summary>
    /// A general serialization for serializing and deserializing strings, memory streams and files.  Result objects contain success/failure information - see documentation for more details.
    /// </summary>
    /// <typeparam name="T">The object type to serialize and deserialize.</typeparam>
    public abstract class Serialization<T> where T : class
    {
        #region Statics
        /// <summary>
        /// A delegate function that handles deserialization.  See the static serializer listed below for more details.
        /// </summary>
        /// <param name="reader">The input Xml to read from.</param>
        /// <param name="data">The data into which context to serialize into.</param>
        public delegate T Deserializer(XmlReader reader, T data);

        /// <summary>
        /// A delegate function that handles serialization.  See the static serializer listed below for more details.
        /// </summary>
        /// <param name="writer">The output target to write the serialized Xml data to.</param>
        /// <param name="data">The object to serialize to output.</param>
        public delegate void Serializer(XmlWriter writer, T data);

        /// <summary>
        /// A default serializer utilizing DataContractSerialization.
        /// </summary>
        public static readonly Serializer DataContractSerializer = (writer, data) =>
        {
            // The serializer is built once per T and shared; the same instance is used for every
            // write and read of that type.
            DataContractSerializerInstance.Value.WriteObject(writer, data);
        };

        /// <summary>
        /// An XmlSerializer-based object serializer.
        /// </summary>
        /// <remarks>All classes need to have Attributes set up for serialization.  By default, XmlSerializer does not like readonly properties.</remarks>
        public static readonly Serializer XmlSerializer = (writer, data) =>
        {
            // Construction happens on first use through Lazy, so a type that XmlSerializer cannot
            // handle throws there. The caller's try/catch turns that into SerializationFailed.
            XmlSerializerInstance.Value.Serialize(writer, data);
        };

        /// <summary>
        /// An IXmlSerializable serializer, defaulting to an empty implementation.  Classes implementing IXmlSerializable are then responsible for implementing their own serialization.
        /// </summary>
        public static readonly Serializer IXmlSerializableSerializer = (writer, data) =>
        {
            // Data that does not implement IXmlSerializable writes nothing, and the call still
            // reports success.
            if (data is IXmlSerializable)
            {
                (data as IXmlSerializable).WriteXml(writer);
            }
        };

        /// <summary>
        /// A default deserializer utilizing DataContractSerialization.
        /// </summary>
        public static readonly Deserializer DataContractDeserializer = (reader, unused) =>
        {
            // The target object argument is ignored; a new instance always comes from the stream.
            return (T)DataContractSerializerInstance.Value.ReadObject(reader);
        };

        /// <summary>
        /// A default deserializer utilizing XmlSerialization.
        /// </summary>
        public static readonly Deserializer XmlDeserializer = (reader, unused) =>
        {
            // The cast throws if the root element maps to a type that is not T; Deserialize
            // reports that as SerializationFailed.
            return (T)XmlSerializerInstance.Value.Deserialize(reader);
        };

        /// <summary>
        /// An IXmlSerializable deserializer, defaulting to an empty implementation.  Classes implementing IXmlSerializable are then responsible for implementing their own deserialization.
        /// </summary>
        public static readonly Deserializer IXmlSerializableDeserializer = (reader, data) =>
        {
            // The object passed in is filled in place and returned, so it must already exist; with
            // null or a non-IXmlSerializable type it comes back untouched.
            if (data is IXmlSerializable)
            {
                (data as IXmlSerializable).ReadXml(reader);
            }

            // This is the same reference that was passed in, not a new object.
            return data;
        };

        /// <summary>
        /// A static singleton instance of the DataContractSerializer for deserialization.
        /// </summary>
        private static readonly Lazy<DataContractSerializer> DataContractSerializerInstance =
            new Lazy<DataContractSerializer>(() => new DataContractSerializer(typeof(T)));

        /// <summary>
        /// A static singleton instance of the XmlSerializer for deserialization.
        /// </summary>
        private static readonly Lazy<XmlSerializer> XmlSerializerInstance =
            new Lazy<XmlSerializer>(() => new XmlSerializer(typeof(T)));
        #endregion

        /// <summary>
        /// An object method that can serialize to a string using an output string.
        /// </summary>
        /// <param name="data">The data to serialize.</param>
        /// <param name="output">The target output to place the serialized output into.</param>
        /// <returns>Result object containing the serialization status and a potential error.</returns>
        public abstract Result SerializeToString(T data, out string output);

        /// <summary>
        /// An object method that can implicitly serialize to a file output target based on the object type.
        /// </summary>
        /// <param name="data">The data to serialize.</param>
        /// <param name="fullPath">The path of the target file (complete paths only for now).</param>
        /// <returns>Result object containing the serialization status and a potential error.</returns>
        public abstract Result SerializeToFile(T data, string fullPath);

        /// <summary>
        /// An object method that can implicitly deserialize from a file output path an object type.
        /// </summary>
        /// <param name="folder">The target base folder type for the file.</param>
        /// <param name="fileName">The name of the target file at the base path.</param>
        /// <param name="maxSizeInMb">The maximum allowed size for the file (shuts down reading if file is too large).</param>
        /// <returns>Result object containing the serialization status and a potential error.</returns>
        public abstract Result<T> DeserializeFromFile(Folder folder, string fileName, int maxSizeInMb);

        /// <summary>
        /// An object method that can implicitly deserialize from a file output path an object type.
        /// </summary>
        /// <param name="serializedString">The serialized chunk of data to deserialize.</param>
        /// <returns>Result object containing the serialization status and a potential error.</returns>
        public abstract Result<T> DeserializeFromString(string serializedString);

        /// <summary>
        /// A helper method for serializing an object instance to a string using the given serialization method.
        /// </summary>
        /// <param name="data">The object to serialize.</param>
        /// <param name="serializer">The serialization method used to serialize an instance of T.</param>
        /// <param name="output">The serialized string upon success, null upon error.</param>
        /// <returns>A Result object indicating success or failure and details on a potential error.</returns>
        /// <remarks>This method serializes using the given method into a string builder and returns its content only if serialization is successful.</remarks>
        public static Result SerializeToString(T data, Serializer serializer, out string output)
        {
            if (data == null) { throw new ArgumentNullException(nameof(data)); }
            if (serializer == null) { throw new ArgumentNullException(nameof(serializer)); }

            // Writing to a StringBuilder makes XmlWriter ignore the UTF-8 setting and declare
            // UTF-16; DeserializeFromString relies on that by encoding the text as
            // Encoding.Unicode.
            var write = new StringBuilder();

            Result result = Result.Good;
            // The writer is disposed before the builder is read, which flushes every pending
            // element into the builder.
            using (XmlWriter writer = XmlWriter.Create(write, WriterBaseSettings))
            {
                result = Serialize(data, serializer, writer);
            }

            // On failure no partial XML leaks out; output is null.
            output = result.IsGood ? write.ToString() : null;
            return result;
        }

        /// <summary>
        /// A helper method for serializing an object instance to a file using the given serialization method and path.
        /// </summary>
        /// <param name="data">The object to serialize.</param>
        /// <param name="serializer">The serialization method used to serialize an instance of T.</param>
        /// <param name="fullPath">The path of the target file.</param>
        /// <returns>A Result object indicating success or failure and details on a potential error.</returns>
        /// <remarks>This method serializes directly into the file stream using the given method.</remarks>
        public static Result SerializeToFile(T data, Serializer serializer, string fullPath)
        {
            if (data == null) { throw new ArgumentNullException(nameof(data)); }
            if (serializer == null) { throw new ArgumentNullException(nameof(serializer)); }

            Result result = Result.Good;
            // A using block on a null stream is allowed, so the failure path below returns without
            // disposing anything.
            using (Stream stream = TryGetWriteStream(fullPath, out result))
            {
                // Returns the open-stage failure as it is, with its path.
                if (!result.IsGood) { return result; }
                // The XmlWriter made inside Serialize does not close the stream; this using block
                // does.
                result = Serialize(data, serializer, stream);
            }

            // Serialization failures carry no context path, unlike the open failures.
            return result;
        }

        /// <summary>
        /// A helper method for deserializing a file from the given serialization method and path into an instance of T.
        /// </summary>
        /// <param name="fullPath">The path of the target file.</param>
        /// <param name="maxSizeInMb">The maximum allowed size for the file (shuts down reading if file is too large).</param>
        /// <param name="deserializer">The deserialization method used to deserialize T.</param>
        /// <param name="targetObject">An optional instance of the target object to utilize in the deserialization method.</param>
        /// <returns>A Result object containing a potentially nullable deserialized object.</returns>
        public static Result<T> DeserializeFromFile(string fullPath, int maxSizeInMb, Deserializer deserializer, T targetObject = null)
        {
            if (fullPath == null) { throw new ArgumentNullException(nameof(fullPath)); }

            Result result;
            // As with writing, input is null on failure and the using block tolerates that.
            using (var input = TryGetReadStream(fullPath, maxSizeInMb, out result))
            {
                // Converts the error into a Result<T> so callers always get the generic type.
                if (!result.IsGood) { return Result<T>.Convert(result); }
                // The file is closed when the using block ends, after deserialization has
                // finished.
                return Deserialize(input, deserializer, targetObject);
            }
        }

        /// <summary>
        /// A helper method for deserializing a string chunk (treated as UTF-16) into an instance of T.
        /// </summary>
        /// <param name="serializedString">The serialized chunk of data to deserialize.</param>
        /// <param name="deserializer">The deserialization method used to deserialize T.</param>
        /// <param name="targetObject">An optional instance of the target object to utilize in the deserialization method.</param>
        /// <returns>A Result object containing a potentially nullable deserialized object.</returns>
        public static Result<T> DeserializeFromString(string serializedString, Deserializer deserializer, T targetObject = null)
        {
            if (serializedString == null) { throw new ArgumentNullException(nameof(serializedString)); }

            // Encoding.Unicode is UTF-16 little-endian, which matches the declaration that
            // SerializeToString writes; text declaring another encoding may then fail to parse.
            using (var memory = new MemoryStream(Encoding.Unicode.GetBytes(serializedString)))
            {
                return Deserialize(memory, deserializer, targetObject);
            }
        }

        /// <summary>
        /// A helper method for serializing an object instance to a file using the given serialization method and Folder-type and filename source/destination combination.
        /// </summary>
        /// <param name="data">The object to serialize.</param>
        /// <param name="folder">The target base folder type for the file.</param>
        /// <param name="fileName">The name of the target file at the base path.</param>
        /// <returns>A Result object indicating success or failure and details on a potential error.</returns>
        public Result SerializeToFile(T data, Folder folder, string fileName)
        {
            // GetPath is called without creating the folder, but the write validation creates any
            // missing directory anyway. Overloads that take a serializer choose by the runtime
            // instance's implementation.
            return SerializeToFile(data, GetPath(folder, fileName));
        }

        /// <summary>
        /// A helper method for serializing an object instance T to an output stream using the given serialization method.  Used by other methods to serialize to a filepath.
        /// </summary>
        /// <param name="data">The object to serialize.</param>
        /// <param name="serializer">The desired serialization method to use to serialize T.</param>
        /// <param name="output">The output stream to serialize to.</param>
        /// <returns>A Result object indicating success or failure and details on a potential error.</returns> 
        private static Result Serialize(T data, Serializer serializer, Stream output)
        {
            if (output == null) { throw new ArgumentNullException(nameof(output)); }

            // The writer is disposed, and so flushed, before returning; the stream is left open
            // for the caller to close.
            using (XmlWriter writer = XmlWriter.Create(output, WriterBaseSettings))
            {
                return Serialize(data, serializer, writer);
            }
        }

        /// <summary>
        /// A helper method for serializing to an output XmlWriter an object instance T using the given serialization method.  Used by other methods to serialize to a filepath or string destination.
        /// </summary>
        /// <param name="data">The object to serialize.</param>
        /// <param name="serializer">The desired serialization method to use to serialize T.</param>
        /// <param name="writer">The XML writer to serialize to.</param>
        /// <returns>A Result object indicating success or failure and details on a potential error.</returns> 
        /// <remarks>This is a basic serializer method with limited error handling.</remarks>
        private static Result Serialize(T data, Serializer serializer, XmlWriter writer)
        {
            try
            {
                // Any exception from the serializer becomes SerializationFailed; no exception
                // reaches the caller.
                serializer(writer, data);
                return Result.Good;
            }
            catch (Exception exception) { return new Result(ResultCode.SerializationFailed, exception); }
        }

        /// <summary>
        /// A helper method for deserializing from an input stream into an instance of T.
        /// </summary>
        /// <param name="input">The input stream to read from.</param>
        /// <param name="deserializer">The deserialization method used to deserialize T.</param>
        /// <param name="targetObject">An optional instance of the target object to utilize in the deserialization method.</param>
        /// <returns>A Result object containing a potentially nullable deserialized object.</returns>
        private static Result<T> Deserialize(Stream input, Deserializer deserializer, T targetObject)
        {
            if (input == null) { throw new ArgumentNullException(nameof(input)); }

            // DTD processing is prohibited, so input containing a DTD fails with
            // SerializationFailed.
            using (var reader = XmlReader.Create(input, ReaderBaseSettings))
            {
                return Deserialize(reader, deserializer, targetObject);
            }
        }

        /// <summary>
        /// A helper method for deserializing from an input XmlReader into an instance of T.
        /// </summary>
        /// <param name="reader">The input reader to read from.</param>
        /// <param name="deserializer">The deserialization method used to deserialize T.</param>
        /// <param name="targetObject">An optional instance of the target object to utilize in the deserialization method.</param>
        /// <returns>A Result object containing a potentially nullable deserialized object.</returns>
        private static Result<T> Deserialize(XmlReader reader, Deserializer deserializer, T targetObject)
        {
            try
            {
                // A null return from the deserializer still counts as success.
                return new Result<T>(deserializer(reader, targetObject));
            }
            catch (Exception exception) { return new Result<T>(ResultCode.SerializationFailed, exception); }
        }
    }

    /// <summary>
    /// Data contract implementation of the serialization class.
    /// </summary>
    /// <typeparam name="T">The class type to serialize.</typeparam>
    private class DataContractSerialization<T> : Serialization<T> where T : class
    {
        public override Result SerializeToString(T data, out string output)
        {
            // Data contract serialization needs no public setters, which makes it the default.
            return SerializeToString(data, DataContractSerializer, out output);
        }

        public override Result SerializeToFile(T data, string fullPath)
        {
            return SerializeToFile(data, DataContractSerializer, fullPath);
        }

        public override Result<T> DeserializeFromFile(Folder folder, string fileName, int maxSizeInMb)
        {
            // The base folder is not created for reads; a missing file reports InvalidPath.
            return DeserializeFromFile(GetPath(folder, fileName), maxSizeInMb, DataContractDeserializer);
        }

        public override Result<T> DeserializeFromString(string serializedString)
        {
            return DeserializeFromString(serializedString, DataContractDeserializer);
        }
    }

    /// <summary>
    /// Xml serializer-based serializer for data that is not tagged with data contract attributes or serialization intended data structures (i.e. read only properties).
    /// </summary>
    /// <typeparam name="T">The class type to serialize.</typeparam>
    private class XmlSerialization<T> : Serialization<T> where T : class
    {

        public override Result SerializeToString(T data, out string output)
        {
            // This requires T to be public with a parameterless constructor, as XmlSerializer
            // demands.
            return SerializeToString(data, XmlSerializer, out output);
        }

        public override Result SerializeToFile(T data, string fullPath)
        {
            return SerializeToFile(data, XmlSerializer, fullPath);
        }

        public override Result<T> DeserializeFromFile(Folder folder, string fileName, int maxSizeInMb)
        {
            return DeserializeFromFile(GetPath(folder, fileName), maxSizeInMb, XmlDeserializer);
        }

        public override Result<T> DeserializeFromString(string serializedString)
        {
            return DeserializeFromString(serializedString, XmlDeserializer);
        }
    }

    /// <summary>
    /// Custom IXmlSerializable serializer utilizing an implicit serialization and deserialzation class written by the instanciator of the object.
    /// </summary>
    /// <typeparam name="T">The IXmlSerializable-implemented class type to serialize.</typeparam>
    private class IXmlSerializableSerialization<T> : Serialization<T> where T : class
    {
        public override Result SerializeToString(T data, out string output)
        {
            return SerializeToString(data, IXmlSerializableSerializer, out output);
        }

        public override Result SerializeToFile(T data, string fullPath)
        {
            return SerializeToFile(data, IXmlSerializableSerializer, fullPath);
        }

        public override Result<T> DeserializeFromFile(Folder folder, string fileName, int maxSizeInMb)
        {
            try
            {
                // IXmlSerializableDeserializer only fills an existing object, so one is created
                // first; this needs a public parameterless constructor.
                var target = Activator.CreateInstance<T>();
                return DeserializeFromFile(GetPath(folder, fileName), maxSizeInMb, IXmlSerializableDeserializer, target);
            }
            catch (MissingMethodException exception) { return new Result<T>(ResultCode.SerializationFailed, exception, GetPath(folder, fileName)); }
        }

        public override Result<T> DeserializeFromString(string serializedString)
        {
            try
            {
                // The same rule applies: the target must be created before it can be filled from
                // the string.
                var target = Activator.CreateInstance<T>();
                return DeserializeFromString(serializedString, IXmlSerializableDeserializer, target);
            }
            catch (MissingMethodException exception) { return new Result<T>(ResultCode.SerializationFailed, exception); }
        }
    }
}
}
