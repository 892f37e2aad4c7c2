// Part of the asset server stand-in: deep copies and files of the dc* data contracts, made with the
// DataContractSerializer as the WCF channel of the real server would make them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using OSIsoft.AF.Service;

namespace AFServerStandIn
{
    internal static class DataCopy
    {
        private static readonly ConcurrentDictionary<Type, DataContractSerializer> Serializers = new ConcurrentDictionary<Type, DataContractSerializer>();

        /// <summary>Every data contract of the service, for members typed object.</summary>
        internal static readonly Type[] KnownTypes = LoadableTypes()
            .Where(t => t.Namespace == typeof(dcServerError).Namespace && !t.IsGenericTypeDefinition
                && (t.IsClass || t.IsEnum) && t.IsDefined(typeof(DataContractAttribute), false))
            .ToArray();

        private static IEnumerable<Type> LoadableTypes()
        {
            try
            {
                return typeof(dcServerError).Assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        internal static DataContractSerializer SerializerFor(Type type)
        {
            return Serializers.GetOrAdd(type, t => new DataContractSerializer(t, KnownTypes, int.MaxValue, false, true, null));
        }

        internal static T Clone<T>(T value)
        {
            return (T)Clone((object)value);
        }

        internal static object Clone(object value)
        {
            if (value == null)
                return null;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is Guid || value is DateTime || value is decimal || value is TimeSpan)
                return value;
            var array = value as Array;
            if (array != null && type.GetElementType().IsPrimitive)
                return array.Clone();

            DataContractSerializer serializer = SerializerFor(type);
            using (var stream = new MemoryStream())
            {
                using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateBinaryWriter(stream, null, null, false))
                    serializer.WriteObject(writer, value);
                stream.Position = 0;
                using (XmlDictionaryReader reader = XmlDictionaryReader.CreateBinaryReader(stream, XmlDictionaryReaderQuotas.Max))
                    return serializer.ReadObject(reader);
            }
        }

        internal static void Write(string path, object value)
        {
            string temp = path + ".tmp";
            using (var stream = new FileStream(temp, FileMode.Create, FileAccess.Write))
            using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true }))
                SerializerFor(value.GetType()).WriteObject(writer, value);
            if (File.Exists(path))
                File.Replace(temp, path, null);
            else
                File.Move(temp, path);
        }

        internal static T Read<T>(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(stream, XmlDictionaryReaderQuotas.Max))
                return (T)SerializerFor(typeof(T)).ReadObject(reader);
        }
    }
}
