/*
 * Converts values and CLR types to and from three forms: a tagged byte layout, a "type value"
 * string with one space between the two parts, and BinaryFormatter streams behind an optional
 * one-byte header. It also maps between AFIdentity, dcIdentity and dcTopObjects through one shared
 * table. Every binary reader decides its branch from the first byte: a TypeCode, 0 for an array
 * followed by the element code, or a separate tag for IPIPersist objects and invariant type
 * records. Writers and readers therefore have to change together. Text persistence pairs
 * PersistTypeToString with RestoreTypeFromString and GetTypeCodeFromString, and
 * PersistValueOnlyToString with RestoreValueOnlyFromString. Anything without a fixed layout falls
 * back to BinaryFormatter, optionally base64-encoded for text or GZip-compressed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Collective;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Support;
using OSIsoft.AF.Service;
using OSIsoft.AF.Properties;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.PI;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Time;

namespace OSIsoft.AF
{
    /// <summary>
    /// The only shared state is IdentityInfoList, and the members shown here only read it, so the
    /// conversions have no required call order and no setup step.
    /// </summary>
    internal static class AFSerialize
    {
        /// <summary>
        /// Type name match string indicating version 4.0.0
        /// </summary>
        private const string Version40Match = "Version=4.0.0.0";

        /// <summary>
        /// Type name match string indicating AF
        /// </summary>
        private const string AFSDKMatch = "AFSDK,";

        /// <summary>
        /// Type code for persistable AF objects
        /// </summary>
        private const int PIPersistTypeCode = 119;

        /// <summary>
        /// Type code for type objects that can be serialized with service contract invariant objects.
        /// </summary>
        private const int InvariantSerializeTypeCode = 255;

        /// <summary>
        /// Type name for AFObject types
        /// </summary>
        private const string TYPE_AFOBJECT = "AFObject";

        /// <summary>
        /// Type name for AFAttribute type
        /// </summary>
        private const string TYPE_AFATTRIBUTE = "AFAttribute";

        /// <summary>
        /// Type name for AFElement type
        /// </summary>
        private const string TYPE_AFELEMENT = "AFElement";

        /// <summary>
        /// Type name for AFEnumerationValue type
        /// </summary>
        private const string TYPE_AFENUMVALUE = "AFEnumerationValue";

        /// <summary>
        /// Type name for AFFile type
        /// </summary>
        private const string TYPE_AFFILE = "AFFile";

        /// <summary>
        /// Type name for AF Model type
        /// </summary>
        private const string TYPE_AFMODEL = "AFModel";

        /// <summary>
        /// Type name for IPIPersist type
        /// </summary>
        private const string TYPE_IPIPERSIST = "IPIPersist";

        /// <summary>
        /// Full type name for System.Guid type
        /// </summary>
        private const string TYPE_GUID = "System.Guid";

        /// <summary>
        /// Short type name for System.Guid type
        /// </summary>
        private const string TYPE_GUID_SHORT_NAME = "Guid";

        /// <summary>
        /// One row of the identity table. It joins the client identity, the server identity, the
        /// server top-object kind and the CLR type with its single-dimension array type. Every
        /// identity conversion below is a linear scan over these rows.
        /// </summary>
        private struct AFIdentityInfo
        {
            /// <summary>
            /// Client-side identity, used as the search key by AFIdentityToDCIdentity and
            /// AFIdentityToDCTopObjects.
            /// </summary>
            public AFIdentity Identity;
            /// <summary>
            /// Server-side identity. DCIdentityToAFIdentity and GetTypeFromDCIdentity search on it,
            /// and InvariantTypeSerialize writes its low byte.
            /// </summary>
            public dcIdentity ServerIdentity;
            /// <summary>
            /// Remains dcTopObjects.Unknown for rows built without the optional argument, and
            /// AFIdentityToDCTopObjects then returns Unknown instead of throwing.
            /// </summary>
            public dcTopObjects ServerTopObject;
            /// <summary>
            /// CLR type compared by GetDCIdentityFromType when the type being encoded is not an
            /// array, and returned by GetTypeFromDCIdentity for non-array records.
            /// </summary>
            public Type Type;
            /// <summary>
            /// Compared instead of Type when the type being encoded is an array, and returned when
            /// a decoded invariant record has its array flag set.
            /// </summary>
            public Type ArrayType;

            /// <summary>
            /// topObject is optional so that collection and child rows can leave it at Unknown.
            /// </summary>
            public AFIdentityInfo(AFIdentity identity, dcIdentity serverIdentity, Type type, Type arrayType, dcTopObjects topObject = dcTopObjects.Unknown)
            {
                this.Identity = identity;
                this.ServerIdentity = serverIdentity;
                this.ServerTopObject = topObject;
                this.Type = type;
                this.ArrayType = arrayType;
            }
        }

        /// <summary>
        /// Every scan returns the first matching row, so row order decides results. The Unknown row
        /// comes first, so dcIdentity.Unknown and dcTopObjects.Unknown resolve to
        /// AFIdentity.Unknown rather than to the Library rows or rows without a top object. Several
        /// rows share one CLR type, for example six AFCategory rows. GetDCIdentityFromType
        /// therefore gives CategoryAnalysis for AFCategory, which still decodes back to AFCategory:
        /// the CLR type survives the round trip, but the specific kind does not.
        /// </summary>
        private static List<AFIdentityInfo> IdentityInfoList  = new List<AFIdentityInfo> {
            new AFIdentityInfo(AFIdentity.Unknown, dcIdentity.Unknown, typeof(object), typeof(object[])),
            new AFIdentityInfo(AFIdentity.System, dcIdentity.System, typeof(PISystem), typeof(PISystem[]), dcTopObjects.System),
            new AFIdentityInfo(AFIdentity.UOMDatabase, dcIdentity.UOMDatabase, typeof(UOMDatabase), typeof(UOMDatabase[]), dcTopObjects.UOMDatabase),
            new AFIdentityInfo(AFIdentity.UOM, dcIdentity.UOM, typeof(UOM), typeof(UOM[])),
            new AFIdentityInfo(AFIdentity.UOMs, dcIdentity.UOMs, typeof(UOMs), typeof(UOMs[])),
            new AFIdentityInfo(AFIdentity.UOMClass, dcIdentity.UOMClass, typeof(UOMClass), typeof(UOMClass[])),
            new AFIdentityInfo(AFIdentity.UOMClasses, dcIdentity.UOMClasses, typeof(UOMClasses), typeof(UOMClasses[])),
            new AFIdentityInfo(AFIdentity.UOMGroup, dcIdentity.UOMGroup, typeof(UOMGroup), typeof(UOMGroup[])),
            new AFIdentityInfo(AFIdentity.UOMGroups, dcIdentity.UOMGroups, typeof(UOMGroups), typeof(UOMGroups[])),
            new AFIdentityInfo(AFIdentity.Database, dcIdentity.Database, typeof(AFDatabase), typeof(AFDatabase[]), dcTopObjects.Database),
            new AFIdentityInfo(AFIdentity.Databases, dcIdentity.Databases, typeof(AFDatabases), typeof(AFDatabases[])),
            new AFIdentityInfo(AFIdentity.Adjustment, dcIdentity.Adjustment, typeof(AFAdjustment), typeof(AFAdjustment[])),
            new AFIdentityInfo(AFIdentity.Adjustments, dcIdentity.Adjustments, typeof(AFAdjustments), typeof(AFAdjustments[])),
            new AFIdentityInfo(AFIdentity.Analysis, dcIdentity.Analysis, typeof(AFAnalysis), typeof(AFAnalysis[]), dcTopObjects.Analysis),
            new AFIdentityInfo(AFIdentity.AnalysisService, dcIdentity.AnalysisService, typeof(AFAnalysisService), typeof(AFAnalysisService[]), dcTopObjects.AnalysisService),
            new AFIdentityInfo(AFIdentity.AnalysisTemplate, dcIdentity.AnalysisTemplate, typeof(AFAnalysisTemplate), typeof(AFAnalysisTemplate[]), dcTopObjects.AnalysisTemplate),
            new AFIdentityInfo(AFIdentity.AnalysisTemplates, dcIdentity.AnalysisTemplates, typeof(AFAnalysisTemplates), typeof(AFAnalysisTemplates[])),
            new AFIdentityInfo(AFIdentity.Attribute, dcIdentity.Attribute, typeof(AFAttribute), typeof(AFAttribute[])),
            new AFIdentityInfo(AFIdentity.Attributes, dcIdentity.Attributes, typeof(AFAttributes), typeof(AFAttributes[])),
            new AFIdentityInfo(AFIdentity.AttributeTemplate, dcIdentity.AttributeTemplate, typeof(AFAttributeTemplate), typeof(AFAttributeTemplate[])),
            new AFIdentityInfo(AFIdentity.AttributeTemplates, dcIdentity.AttributeTemplates, typeof(AFAttributeTemplates), typeof(AFAttributeTemplates[])),
            new AFIdentityInfo(AFIdentity.Case, dcIdentity.Case, typeof(AFCase), typeof(AFCase[]), dcTopObjects.Case),
            new AFIdentityInfo(AFIdentity.CategoryAnalysis, dcIdentity.CategoryAnalysis, typeof(AFCategory), typeof(AFCategory[]), dcTopObjects.CategoryAnalysis),
            new AFIdentityInfo(AFIdentity.CategoryAttribute, dcIdentity.CategoryAttribute, typeof(AFCategory), typeof(AFCategory[]), dcTopObjects.CategoryAttribute),
            new AFIdentityInfo(AFIdentity.CategoryElement, dcIdentity.CategoryElement, typeof(AFCategory), typeof(AFCategory[]), dcTopObjects.CategoryElement),
            new AFIdentityInfo(AFIdentity.CategoryNotificationRule, dcIdentity.CategoryNotificationRule, typeof(AFCategory), typeof(AFCategory[]), dcTopObjects.CategoryNotificationRule),
            new AFIdentityInfo(AFIdentity.CategoryReferenceType, dcIdentity.CategoryReferenceType, typeof(AFCategory), typeof(AFCategory[]), dcTopObjects.CategoryReferenceType),
            new AFIdentityInfo(AFIdentity.CategoryTable, dcIdentity.CategoryTable, typeof(AFCategory), typeof(AFCategory[]), dcTopObjects.CategoryTable),
            new AFIdentityInfo(AFIdentity.CategoriesAnalysis, dcIdentity.CategoriesAnalysis, typeof(AFCategories), typeof(AFCategories[])),
            new AFIdentityInfo(AFIdentity.CategoriesAttribute, dcIdentity.CategoriesAttribute, typeof(AFCategories), typeof(AFCategories[])),
            new AFIdentityInfo(AFIdentity.CategoriesElement, dcIdentity.CategoriesElement, typeof(AFCategories), typeof(AFCategories[])),
            new AFIdentityInfo(AFIdentity.CategoriesNotificationRule, dcIdentity.CategoriesNotificationRule, typeof(AFCategories), typeof(AFCategories[])),
            new AFIdentityInfo(AFIdentity.CategoriesReferenceType, dcIdentity.CategoriesReferenceType, typeof(AFCategories), typeof(AFCategories[])),
            new AFIdentityInfo(AFIdentity.CategoriesTable, dcIdentity.CategoriesTable, typeof(AFCategories), typeof(AFCategories[])),
            new AFIdentityInfo(AFIdentity.Collective, dcIdentity.Collective, typeof(AFCollective), typeof(AFCollective[])),
            new AFIdentityInfo(AFIdentity.Connection, dcIdentity.Connection, typeof(AFConnection), typeof(AFConnection[])),
            new AFIdentityInfo(AFIdentity.Connections, dcIdentity.Connections, typeof(AFConnections), typeof(AFConnections[])),
            new AFIdentityInfo(AFIdentity.Contact, dcIdentity.Contact, typeof(AFContact), typeof(AFContact[]), dcTopObjects.Contact),
            new AFIdentityInfo(AFIdentity.Element, dcIdentity.Element, typeof(AFElement), typeof(AFElement[]), dcTopObjects.Element),
            new AFIdentityInfo(AFIdentity.Elements, dcIdentity.Elements, typeof(AFElements), typeof(AFElements[])),
            new AFIdentityInfo(AFIdentity.ElementTemplate, dcIdentity.ElementTemplate, typeof(AFElementTemplate), typeof(AFElementTemplate[]), dcTopObjects.ElementTemplate),
            new AFIdentityInfo(AFIdentity.ElementTemplates, dcIdentity.ElementTemplates, typeof(AFElementTemplates), typeof(AFElementTemplates[])),
            new AFIdentityInfo(AFIdentity.EnumerationSet, dcIdentity.EnumerationSet, typeof(AFEnumerationSet), typeof(AFEnumerationSet[]), dcTopObjects.EnumerationSet),
            new AFIdentityInfo(AFIdentity.EnumerationSets, dcIdentity.EnumerationSets, typeof(AFEnumerationSets), typeof(AFEnumerationSets[])),
            new AFIdentityInfo(AFIdentity.EnumerationValue, dcIdentity.EnumerationValue, typeof(AFEnumerationValue), typeof(AFEnumerationValue[])),
            new AFIdentityInfo(AFIdentity.EventFrame, dcIdentity.EventFrame, typeof(AFEventFrame), typeof(AFEventFrame[]), dcTopObjects.EventFrame),
            new AFIdentityInfo(AFIdentity.EventFrames, dcIdentity.EventFrames, typeof(AFEventFrames), typeof(AFEventFrames[])),
            new AFIdentityInfo(AFIdentity.Layer, dcIdentity.Layer, typeof(AFLayer), typeof(AFLayer[])),
            new AFIdentityInfo(AFIdentity.Layers, dcIdentity.Layers, typeof(AFLayers), typeof(AFLayers[])),
            new AFIdentityInfo(AFIdentity.Library, dcIdentity.Unknown, typeof(AFLibrary), typeof(AFLibrary[]), dcTopObjects.Library),
            new AFIdentityInfo(AFIdentity.Libraries, dcIdentity.Unknown, typeof(AFLibraries), typeof(AFLibraries[])),
            new AFIdentityInfo(AFIdentity.Model, dcIdentity.Model, typeof(AFModel), typeof(AFModel[]), dcTopObjects.Model),
            new AFIdentityInfo(AFIdentity.Notification, dcIdentity.Notification, typeof(AFNotification), typeof(AFNotification[]), dcTopObjects.Notification),
            new AFIdentityInfo(AFIdentity.NotificationContact, dcIdentity.NotificationContact, typeof(AFNotificationContact), typeof(AFNotificationContact[])),
            new AFIdentityInfo(AFIdentity.NotificationContactTemplate, dcIdentity.NotificationContactTemplate, typeof(AFNotificationContactTemplate), typeof(AFNotificationContactTemplate[]), dcTopObjects.NotificationContactTemplate),
            new AFIdentityInfo(AFIdentity.NotificationContent, dcIdentity.NotificationContent, typeof(AFNotificationContent), typeof(AFNotificationContent[])),
            new AFIdentityInfo(AFIdentity.NotificationRule, dcIdentity.NotificationRule, typeof(AFNotificationRule), typeof(AFNotificationRule[]), dcTopObjects.NotificationRule),
            new AFIdentityInfo(AFIdentity.NotificationRuleSubscriber, dcIdentity.NotificationRuleSubscriber, typeof(AFNotificationRuleSubscriber), typeof(AFNotificationRuleSubscriber[])),
            new AFIdentityInfo(AFIdentity.NotificationRuleTemplate, dcIdentity.NotificationRuleTemplate, typeof(AFNotificationRuleTemplate), typeof(AFNotificationRuleTemplate[]), dcTopObjects.NotificationRuleTemplate),
            new AFIdentityInfo(AFIdentity.NotificationTemplate, dcIdentity.NotificationTemplate, typeof(AFNotificationTemplate), typeof(AFNotificationTemplate[]), dcTopObjects.NotificationTemplate),
            new AFIdentityInfo(AFIdentity.PIServer, dcIdentity.PIServer, typeof(PIServer), typeof(PIServer[])),
            new AFIdentityInfo(AFIdentity.PIPoint, dcIdentity.PIPoint, typeof(PIPoint), typeof(PIPoint[])),
            new AFIdentityInfo(AFIdentity.PlugInAnalysisRule, dcIdentity.PlugInAnalysisRule, typeof(AFPlugIn), typeof(AFPlugIn[])),
            new AFIdentityInfo(AFIdentity.PlugInTimeRule, dcIdentity.PlugInTimeRule, typeof(AFPlugIn), typeof(AFPlugIn[])),
            new AFIdentityInfo(AFIdentity.PlugInDataReference, dcIdentity.PlugInDataReference, typeof(AFPlugIn), typeof(AFPlugIn[])),
            new AFIdentityInfo(AFIdentity.PlugInDeliveryChannel, dcIdentity.PlugInDeliveryChannel, typeof(AFPlugIn), typeof(AFPlugIn[])),
            new AFIdentityInfo(AFIdentity.PlugInsAnalysisRule, dcIdentity.PlugInsAnalysisRule, typeof(AFPlugIns), typeof(AFPlugIns[])),
            new AFIdentityInfo(AFIdentity.PlugInsTimeRule, dcIdentity.PlugInsTimeRule, typeof(AFPlugIns), typeof(AFPlugIns[])),
            new AFIdentityInfo(AFIdentity.PlugInsDataReference, dcIdentity.PlugInsDataReference, typeof(AFPlugIns), typeof(AFPlugIns[])),
            new AFIdentityInfo(AFIdentity.PlugInsDeliveryChannel, dcIdentity.PlugInsDeliveryChannel, typeof(AFPlugIns), typeof(AFPlugIns[])),
            new AFIdentityInfo(AFIdentity.Port, dcIdentity.Port, typeof(AFPort), typeof(AFPort[])),
            new AFIdentityInfo(AFIdentity.Ports, dcIdentity.Ports, typeof(AFPorts), typeof(AFPorts[])),
            new AFIdentityInfo(AFIdentity.ReferenceType, dcIdentity.ReferenceType, typeof(AFReferenceType), typeof(AFReferenceType[]), dcTopObjects.ReferenceType),
            new AFIdentityInfo(AFIdentity.ReferenceTypes, dcIdentity.ReferenceTypes, typeof(AFReferenceTypes), typeof(AFReferenceTypes[])),
            new AFIdentityInfo(AFIdentity.Result, dcIdentity.Result, typeof(AFResult), typeof(AFResult[])),
            new AFIdentityInfo(AFIdentity.Results, dcIdentity.Results, typeof(AFResults), typeof(AFResults[])),
            new AFIdentityInfo(AFIdentity.SecurityIdentity, dcIdentity.SecurityIdentity, typeof(AFSecurityIdentity), typeof(AFSecurityIdentity[]), dcTopObjects.SecurityIdentity),
            new AFIdentityInfo(AFIdentity.SecurityIdentities, dcIdentity.SecurityIdentities, typeof(AFSecurityIdentities), typeof(AFSecurityIdentities[])),
            new AFIdentityInfo(AFIdentity.SecurityMapping, dcIdentity.SecurityMapping, typeof(AFSecurityMapping), typeof(AFSecurityMapping[]), dcTopObjects.SecurityMapping),
            new AFIdentityInfo(AFIdentity.SecurityMappings, dcIdentity.SecurityMappings, typeof(AFSecurityMappings), typeof(AFSecurityMappings[])),
            new AFIdentityInfo(AFIdentity.Table, dcIdentity.Table, typeof(AFTable), typeof(AFTable[]), dcTopObjects.Table),
            new AFIdentityInfo(AFIdentity.Tables, dcIdentity.Tables, typeof(AFTables), typeof(AFTables[])),
            new AFIdentityInfo(AFIdentity.TableConnection, dcIdentity.TableConnection, typeof(AFTableConnection), typeof(AFTableConnection[]), dcTopObjects.TableConnection),
            new AFIdentityInfo(AFIdentity.TableConnections, dcIdentity.TableConnections, typeof(AFTableConnections), typeof(AFTableConnections[])),
            new AFIdentityInfo(AFIdentity.Transfer, dcIdentity.Transfer, typeof(AFTransfer), typeof(AFTransfer[]), dcTopObjects.Transfer)
        };

        #region Persist Type Serialization

        /// <summary>
        /// Returns the persist type name for the specified type
        /// </summary>
        /// <param name="type">Type whose name to return</param>
        /// <returns>The name of the type</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static string GetTypeName(Type type)
        {
            // Arrays are classified by their element type, so only one array level is seen: int[]
            // counts as Int32, but int[][] has the element int[], whose code is Object.
            TypeCode typeCode = type.IsArray ? Type.GetTypeCode(type.GetElementType()) : Type.GetTypeCode(type);

            // Every non-Object TypeCode is named by its enum name, so typeof(double) gives
            // "Double" and typeof(string[]) gives "String[]". GetTypeCodeFromString and
            // RestoreTypeFromString parse these names back.
            if (typeCode != TypeCode.Object)  // Most of cases!
            {
                if (type.IsArray)
                { 
                    return typeCode + "[]";
                }
                return typeCode.ToString();
            }

            // object and object[] both have TypeCode.Object and become "Object" and "Object[]".
            // GetTypeFromTypeCode resolves these names to the same two types.
            if (type == typeof(object[]))
            {
                return typeCode + "[]";
            }

            if (type == typeof(object))
            {
                return typeCode.ToString();
            }

            // Constructed generic types carry assembly-qualified argument names, which contain
            // spaces, in FullName. They skip the short-name checks and get their FullName at the
            // end.
            if (type.FullName.IndexOf(' ') < 0)  // do NOT look for space in serialized type, object names may contain space!
            {
                // AFEnumerationValue and AFAttribute always get the bare class name, which matches
                // the constants that RestoreTypeFromString compares against.
                if (type == typeof(AFEnumerationValue) || type == typeof(AFAttribute))
                {
                    return type.Name;
                }

                // Other frequent types also get bare names; for Guid[] the Name is "Guid[]", which
                // RestoreTypeFromString strips and rebuilds into an array. This list ignores
                // export options and, unlike PersistTypeToString, leaves out AFModel, which falls
                // through to its full name.
                bool isCommonType = (type == typeof(AFElement) ||
                    type == typeof(AFAttribute) || type == typeof(AFObject) ||
                    type == typeof(AFFile) || type == typeof(Guid) ||
                    type == typeof(Guid[]));
                if (isCommonType)
                {
                    return type.Name;
                }

                 // Compare type assmebly with our own - no string manipulation
                if ((type.FullName.StartsWith("OSIsoft.AF", StringComparison.OrdinalIgnoreCase) && (type.Assembly == Assembly.GetExecutingAssembly())) ||
                    (type.FullName.StartsWith("System.Data.", StringComparison.OrdinalIgnoreCase) && (type.Assembly == Assembly.GetAssembly(typeof(DataTable)))) ||
                    (type.FullName.StartsWith("System.", StringComparison.OrdinalIgnoreCase) && (type.Assembly == Assembly.GetAssembly(typeof(Guid)))))
                {
                    // For types from this assembly, System.Data or the core library, FullName is
                    // all that RestoreTypeFromString needs, because it searches exactly those
                    // assemblies by namespace prefix.
                    return type.FullName;
                }
            }

            // Types from other assemblies are also named by FullName, but RestoreTypeFromString
            // looks only in the three assemblies above and at the short names, so its lookups do
            // not resolve such a name.
            return type.FullName;
        }

        /// <summary>
        /// Returns a type code based on the specified type name 
        /// </summary>
        /// <param name="typeString">Serialize type name</param>
        /// <returns>The type code of the specified type or a 0 if the type name is unknown</returns>
        internal static TypeCode GetTypeCodeFromString(string typeString)
        {
            // Object is the answer for anything that is not a basic type name, for example "Guid",
            // "AFElement" or "Int32[]".
            TypeCode typeCode = TypeCode.Object;
            // A null typeString throws at Length, and the catch turns that into Object as well.
            try
            {
                // There must be no '.' in the first 10 characters because type namespace instead of Guid can start it.
                if (typeString.Length < 10 && typeString.IndexOf('.') < 0 && !typeString.EndsWith("]", StringComparison.OrdinalIgnoreCase) && !Enum.TryParse(typeString, true, out typeCode))
                {
                    // This reset is needed because a failed Enum.TryParse writes
                    // default(TypeCode), which is Empty, into typeCode; without it "Guid" would
                    // come back as Empty. Parsing ignores case and accepts numbers, so "int32"
                    // gives Int32 and "9" also gives Int32. A name of ten or more characters never
                    // reaches TryParse and keeps Object.
                    typeCode = TypeCode.Object;
                }
            }
            catch
            {
                typeCode = TypeCode.Object;
            }

            // RestoreValueOnlyFromString checks the raw name for Guid, AF and IPIPersist forms
            // before it uses this code, so returning Object for those names does not stop them
            // from being restored.
            return typeCode;
        }
        #endregion Persist Type Serialization

        #region Binary Serialization
        /// <summary>
        /// Determines whether the specified type can be persisted.
        /// </summary>
        /// <param name="valueType">The type whose persistability should be determined.</param>
        /// <returns><c>true</c> iff the type is serializable.</returns>
        internal static bool IsTypeSerializable(Type valueType)
        {
            // object and interfaces qualify because the runtime type of the value decides later.
            // Types marked serializable qualify because BinaryFormatter, which the fallback paths
            // use, requires that mark. IsValueSerializable adds IPIPersist values on top of this.
            return valueType == typeof(object) || valueType.IsPrimitive || valueType.IsSerializable || valueType.IsInterface;
        }

        /// <summary>
        /// Serializes the specified type to its binary representation.
        /// </summary>
        /// <param name="type">The type to serialize.</param>
        /// <param name="supportsInvariantSerialize">Indicates whether new AF service contract supports invariant type serialization.</param>
        /// <returns>The binary representation of the specified type.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static byte[] BinaryTypeSerialize(Type type, bool supportsInvariantSerialize)
        {
            // Same element-type rule as GetTypeName: arrays are encoded by their element's code
            // plus a leading array marker.
            TypeCode typeCode = type.IsArray ? Type.GetTypeCode(type.GetElementType()) : Type.GetTypeCode(type);
            bool isArray = type.IsArray;
            // The listed cases are exactly the codes that GetTypeFromTypeCode maps back to a
            // specific CLR type. Object, and arrays whose element code is Object, take the default
            // branch.
            switch (typeCode)
            {
                case TypeCode.DBNull:
                case TypeCode.Boolean:
                case TypeCode.Char:
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                case TypeCode.DateTime:
                case TypeCode.String:
                    // Basic types take one or two bytes: typeof(int) becomes {9} and
                    // typeof(string[]) becomes {0, 18}, where the leading 0 is TypeCode.Empty
                    // marking an array. BinaryTypeDeserialize expects exactly this length.
                    return isArray ? new byte[] { 0, (byte)typeCode } : new byte[] { (byte)typeCode };
                default:

                    // Surprisingly some backwards compatibility issues have also arose from just serializing an actual Type object,
                    // e.g. writing pre-4.0 Exceptions to 3.5 clients. This will fix those problems.
                    if (supportsInvariantSerialize)
                    {
                        // The invariant record starts with tag 255 and names the type by its
                        // dcIdentity byte or its assembly-qualified name, so the receiving side
                        // reads it without BinaryFormatter.
                        return InvariantTypeSerialize(type);
                    }
                    return BinarySerialize(type, new byte[] { 1 }, true);
            }
        }
        
        /// <summary>
        /// Deserializes the specified serialized type to its corresponding .NET type.
        /// </summary>
        /// <param name="serializedType">The serialized type.</param>
        /// <returns>The .NET type.</returns>
        internal static Type BinaryTypeDeserialize(byte[] serializedType)
        {
            // Empty input and null input both mean no type.
            if (serializedType == null || serializedType.Length == 0)
            {
                return null;
            }
            bool isArray = false;
            // The first byte is a TypeCode, 0 for an array, or the invariant tag 255.
            TypeCode typeCode = (TypeCode)serializedType[0];
            if (typeCode == TypeCode.Empty)
            {
                // An array record is exactly two bytes, {0, elementCode}. A leading 0 with any
                // other length gives null.
                if (serializedType.Length != 2)
                {
                    return null;
                }

                // array first, and then the type code
                isArray = true;
                typeCode = (TypeCode)serializedType[1];
            }

            // For basic codes this is already the answer: {9} gives int and {0, 9} gives int[].
            // Code 1, tag 255 and unused codes come back as typeof(object) and are resolved below,
            // while {0, 1} yields object[] and is returned unchanged.
            Type type = GetTypeFromTypeCode(typeCode, isArray);
            if (type == typeof(object))  // Most common for up-level & down-level compatibility
            {
                // Offset 1 skips the tag byte, so InvariantTypeDeserialize starts at the array
                // flag.
                if (typeCode == (TypeCode)InvariantSerializeTypeCode)
                {
                    type = InvariantTypeDeserialize(serializedType, 1);
                }
                else
                {
                    try
                    {
                        // Any other case is read as a BinaryFormatter Type behind a one-byte
                        // header. A failed read inside BinaryDeserialize returns the
                        // SerializationException object, whose cast to Type throws here. The catch
                        // then leaves typeof(object), for example for the single byte {1}.
                        return BinaryDeserialize<Type>(serializedType, 1, null);
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// Returns the persist type name using the new type names from 4.0.0
        /// </summary>
        /// <param name="exportInfo">Export Information indicating whether to use Simple Types</param>
        /// <param name="type">Type to serialize</param>
        /// <param name="value">Value of the specified type or null</param>
        /// <returns>The name of the type</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static string PersistTypeToString(AFExportInfo exportInfo, Type type, object value = null)
        {
            // A null type is treated as object and therefore written as "Object".
            if (type == null)
            {
                type = typeof(object);
            }

            // Basic datatypes
            TypeCode typeCode = type.IsArray ? Type.GetTypeCode(type.GetElementType()) : Type.GetTypeCode(type);

            // Basic codes get their enum name, with "[]" added for arrays, for example "Int32" or
            // "DateTime[]".
            if (typeCode != TypeCode.Object)  // Most of cases!
            {
                if (type.IsArray)
                {
                    return typeCode + "[]";
                }

                return typeCode.ToString();
            }

            // Short names for AFElement, AFModel, Guid and similar types apply only to an export
            // with UseCSV set. PersistValueToString passes null, so it never gets them.
            bool useSimpleTypes = exportInfo != null && exportInfo.UseCSV;
            // object[] and object become "Object[]" and "Object", as in GetTypeName.
            if (type == typeof(object[]))
            {
                return typeCode + "[]";
            }

            if (type == typeof(object))
            {
                return typeCode.ToString();
            }

            // Handle dynamic AFObject
            if (value != null)
            {
                // An exception is tagged "String" because PersistValueOnlyToString writes only its
                // message, and RestoreValueOnlyFromString returns that text as a plain string.
                if (value is Exception)
                {
                    return TypeCode.String.ToString();
                }
                else if (value is AFObject)
                {
                    // For AF objects the declared type decides the name. The four listed classes
                    // keep their own names, AFModel becomes "AFElement", and any other subtype
                    // becomes "AFObject". The reader resolves AFObject, AFElement and AFModel
                    // alike through AFObject.FindObject, so the exact subclass is not needed.
                    if (type == typeof(AFEnumerationValue) || type == typeof(AFAttribute) || type == typeof(AFElement) || type == typeof(AFObject))
                        return type.Name;
                    else if (type == typeof(AFModel))
                        return typeof(AFElement).Name;
                    else
                        return TYPE_AFOBJECT;
                }
                else if (value is IPIPersist)
                {
                    // This check comes after the AFObject check, so an AF object implementing
                    // IPIPersist is still written by path. Only other IPIPersist values get this
                    // tag and are rebuilt later through AFGlobalRestorer.
                    return TYPE_IPIPERSIST;   // Check .Net Serializable types: string, DateTime, and others
                }
            }

            // A type with a space in its FullName, or one that fits no rule below, gets a final
            // fallback name. With no value, the name is the base64 BinaryFormatter form of the
            // Type itself, which RestoreTypeFromString decodes as its last resort. With a value,
            // the name is "Object", since typeCode must be Object here, and
            // PersistValueOnlyToString base64-encodes the value.
            if (type.FullName.IndexOf(' ') < 0)  // do NOT look for space in serialized type name, object names may contain space!
            {
                if (type == typeof(AFEnumerationValue) || type == typeof(AFAttribute))
                {
                    return type.Name;
                }

                // With CSV export, the common AF and Guid types get bare names, including
                // "AFModel", which RestoreTypeFromString maps back directly.
                if (useSimpleTypes)
                {
                    bool isCommonType = (type == typeof(AFElement) || type == typeof(AFModel) ||
                        type == typeof(AFFile) || type == typeof(AFObject) ||
                        type == typeof(Guid) || type == typeof(Guid[]));
                    if (isCommonType)
                    {
                        return type.Name;
                    }
                }

                // Compare type assmebly with our own - no string manipulation
                if ((type.FullName.StartsWith("OSIsoft.AF", StringComparison.OrdinalIgnoreCase) && (type.Assembly == Assembly.GetExecutingAssembly())) ||
                    (type.FullName.StartsWith("System.", StringComparison.OrdinalIgnoreCase) && (type.Assembly == Assembly.GetAssembly(typeof(Guid)))) ||
                    type.FullName.StartsWith("System.Data.", StringComparison.OrdinalIgnoreCase))
                {
                    // Unlike GetTypeName, any name starting with System.Data. qualifies here,
                    // whichever assembly it comes from.
                    return type.FullName;
                }
            }

            // If the value is null we return the serialized type such that the type can be restored if this string is persisted.
            return value == null ? Bytes2String(BinarySerialize(type, null)) : typeCode.ToString();
        }

        /// <summary>
        /// Returns the full name of the specified type name
        /// </summary>
        /// <param name="serializedType">Serialized type name whose type to return</param>
        /// <returns>The type for the specified serialized type name</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static Type RestoreTypeFromString(string serializedType)
        {
            // Stays null unless one of the lookups below succeeds.
            Type type = null;
            bool isArray = false;
            // The string must not be null: EndsWith runs outside every try block. Only one "[]" is
            // stripped, and it is added back after the lookup, so "Guid[]" resolves as Guid and
            // becomes Guid[].
            if (serializedType.EndsWith("[]", StringComparison.OrdinalIgnoreCase))
            {
                isArray = true;
                serializedType = serializedType.Substring(0, serializedType.Length - 2);
            }

            try 
            {
                // Full names are looked up only in this assembly, the System.Data assembly or the
                // core library, chosen by prefix. System.Data. is tested before System. because
                // names of the first kind also match the second prefix.
                if (serializedType.StartsWith("OSIsoft.AF", StringComparison.OrdinalIgnoreCase))
                {
                    type = Assembly.GetExecutingAssembly().GetType(serializedType);
                }
                else if (serializedType.StartsWith("System.Data.", StringComparison.OrdinalIgnoreCase))
                {
                    type = Assembly.GetAssembly(typeof(DataTable)).GetType(serializedType);
                }
                else if (serializedType.StartsWith("System.", StringComparison.OrdinalIgnoreCase))
                {
                    type = Assembly.GetAssembly(typeof(Guid)).GetType(serializedType);
                }

                // Now, check shortcuts to simple types (in priority order of usage)
                else
                {
                    // Bare names are compared ignoring case, so "guid" and "afelement" resolve as
                    // well.
                    if (serializedType.Equals(TYPE_GUID_SHORT_NAME, StringComparison.OrdinalIgnoreCase))
                        type = typeof(Guid);

                    else if (serializedType.Equals(TYPE_AFELEMENT, StringComparison.OrdinalIgnoreCase))
                        type = typeof(AFElement);

                    else if (serializedType.Equals(TYPE_AFMODEL, StringComparison.OrdinalIgnoreCase))
                        type = typeof(AFModel);

                    else if (serializedType.Equals(TYPE_AFATTRIBUTE, StringComparison.OrdinalIgnoreCase))
                        type = typeof(AFAttribute);

                    else if (serializedType.Equals(TYPE_AFENUMVALUE, StringComparison.OrdinalIgnoreCase))
                        type = typeof(AFEnumerationValue);

                    else if (serializedType.Equals(TYPE_AFFILE, StringComparison.OrdinalIgnoreCase))
                        type = typeof(AFFile);

                    else if (serializedType.Equals(TYPE_AFOBJECT, StringComparison.OrdinalIgnoreCase))
                        type = typeof(AFObject);
                }

                // Already dealt with arrays in this fucntion (cut off "[] above")
                if (isArray && type != null)
                {
                    // MakeArrayType builds the single-dimension array of the resolved element
                    // type.
                    type = type.MakeArrayType();
                }
            }  catch {}

            // Names under ten characters that matched nothing are tried as TypeCode names.
            // "Int32[]" was cut to "Int32" above and comes back as int[], and "Object" gives
            // typeof(object). Enum.Parse throws for unknown names, and the empty catch absorbs
            // that.
            if (type == null && serializedType.Length < 10)
            {
                try
                {
                    return GetTypeFromTypeCode((TypeCode) Enum.Parse(typeof(TypeCode), serializedType, true), isArray);
                }
                catch
                {
                }
            }

            if (type == null)
            { 
                try
                {
                    // This is the last resort: the base64 text that PersistTypeToString writes for
                    // a type with no value. Invalid base64 makes Convert.FromBase64String throw,
                    // and a result that is not a Type becomes null through the as cast, so an
                    // unresolvable name returns null.
                    return BinaryDeserialize<object>(String2Bytes(serializedType), 0, null) as Type;
                }
                catch
                {
                }
            }

            return type;
        }
        #endregion Binary Serialization 

        #region Invariant Serialization

        /// <summary>
        /// Determines whether the specified value can be persisted.
        /// </summary>
        /// <param name="value">The value whose persistability should be determined.</param>
        /// <returns><c>true</c> iff the value is serializable.</returns>
        internal static bool IsValueSerializable(object value)
        {
            // null counts as persistable. IPIPersist values pass even when their type lacks the
            // serializable mark, because the writers here store them through Persist().
            return value == null || IsTypeSerializable(value.GetType()) || value is IPIPersist;
        }

        /// <summary>
        /// Fake "converter" see ConvertToLong
        /// </summary>
        /// <param name="newValue">Ulong that is stored as .Net int64 and needs to be properly interpreted.</param>
        /// <returns>Same long as passed in, packed back as ulong.</returns>
        internal static ulong ConvertToULong(Int64 newValue)
        {
            // Reinterprets the 64 bits without a range check: -1 becomes ulong.MaxValue and
            // long.MinValue becomes 9223372036854775808. ConvertToLong(UInt64) is its exact
            // inverse.
            return unchecked((UInt64)newValue);
        }

        /// <summary>
        /// Fake conversion from ulong to int64.
        /// </summary>
        /// <param name="newValue">Long to be recognized as an unsigned value, like an AF level type ulong.</param>
        /// <returns>Same long a passed in, safe for PI API calls that don't support ulong.</returns>
        internal static Int64 ConvertToLong(UInt64 newValue)
        {
            // Inverse bit reinterpretation: ulong.MaxValue becomes -1, and every value above
            // long.MaxValue turns negative. The result has to be read back through ConvertToULong
            // to get the original number.
            return unchecked((Int64)newValue);
        }

        /// <summary>
        /// Convert date since 4.0: We need to set dates without time zone to local time, only then can we convert
        /// safely to and from UTC.
        /// </summary>
        /// <param name="newValue">Value before passing to server (needs conversion if not regular AF time with time)</param>
        /// <returns>Int64 PI API value to pass through</returns>
        internal static Int64 ConvertToLong(DateTime newValue)
        {
            // A value with no kind is treated as local, so the conversions below shift it by the
            // local zone offset.
            if (newValue.Kind == DateTimeKind.Unspecified)
            {
                newValue = DateTime.SpecifyKind(newValue, DateTimeKind.Local);   // We can be certain that dates without time zone are local!
            }
            // DateTime equality compares ticks only, so MinValue and MaxValue of any kind keep
            // their raw ticks. A local-to-UTC shift would move them off those exact values or past
            // the representable range, and ConvertToDateTime could no longer recognise them.
            if (newValue == DateTime.MinValue)
            {
                return DateTime.MinValue.Ticks;
            }
            if (newValue == DateTime.MaxValue)
            {
                return DateTime.MaxValue.Ticks;
            }
            
            // Quick check to see if this time is already in UTC
            if (newValue.Kind == DateTimeKind.Utc)
            {
                // UTC input is used directly: a Utc value of 1,000 ticks returns 1000.
                return newValue.Ticks;
            }

            // Exclude local dates outside range of +-14 hours of time zone!
            if (newValue >= AFTime.MinValue.LocalTime && newValue <= AFTime.MaxValue.LocalTime)
            {
                return new AFTime(newValue).UtcTime.Ticks;
            }

            return (newValue.ToUniversalTime()).Ticks;
        }

        /// <summary>
        /// Convert date from server since 4.0: We need to set dates without time zone to local time, only then can we convert
        /// safely to and from UTC.
        /// </summary>
        /// <param name="newValue">Value from API (typically UTC) or the AFSDK (should be UTC)</param>
        /// <returns>With Kind.Utc set as the kind</returns>
        internal static DateTime ConvertToDateTime(Int64 newValue)
        {
            // Sentinel ticks come back as DateTime.MinValue and MaxValue, whose Kind is
            // Unspecified, so they compare equal after a round trip through ConvertToLong.
            if (newValue == DateTime.MinValue.Ticks)
            {
                return DateTime.MinValue;
            }

            if (newValue == DateTime.MaxValue.Ticks)
            {
                return DateTime.MaxValue;
            }

            // Every other tick count is labelled Utc without any shift, so 1000 gives a Utc
            // DateTime of 1000 ticks. A negative count or one above MaxValue.Ticks makes the
            // constructor throw.
            return new DateTime(newValue, DateTimeKind.Utc);
        }
        
        /// <summary>
        /// Converts the specified Exception object to a localized string
        /// </summary>
        /// <param name="ex">Exception object to convert to a string</param>
        /// <returns>Localized string from the Exception object</returns>
        internal static string ConvertToString(Exception ex)
        {
            // A null exception gives an empty string, never null.
            if (ex != null)
            {
                // Only one level of TargetInvocationException is unwrapped, so the message comes
                // from the exception it wraps.
                if (ex is TargetInvocationException && ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }

                return ex.Message;
            }

            return string.Empty;
        }

        /// <summary>
        /// Serializes the specified CLR value to its binary representation.
        /// </summary>
        /// <param name="value">The value to serialize.</param>
        /// <returns>The binary representation of the specified value.</returns>
        internal static byte[] BinaryValueSerialize(object value)
        {
            // null is written as the single byte 2, which is TypeCode.DBNull, and
            // BinaryValueDeserialize turns it back into null. A DBNull value produces the same
            // byte through its case below.
            if (value == null)
            {
                return new byte[] { 2 };
            }

            int lengthOfArray = 0;
            Array arrayValue = null;
            List<byte> data = new List<byte>();
            Type type = value.GetType();
            // Arrays take the element's code, so an array of IPIPersist objects has code Object
            // but fails the IPIPersist test below and takes the array path.
            TypeCode typeCode = type.IsArray ? Type.GetTypeCode(type.GetElementType()) : Type.GetTypeCode(type);

            // IPIPersist objects are tagged 119, which lies outside the 0 to 18 range of TypeCode
            // values. The tag is followed by the Persist() string in the length-prefixed UTF-16
            // layout: a persist string "ab" gives {119, 2,0,0,0, 97,0, 98,0} on a little-endian
            // machine.
            if (typeCode == TypeCode.Object && value is IPIPersist)
            {
                data.Add(PIPersistTypeCode);
                BinaryStringSerialize(data, ((IPIPersist)value).Persist());
                return data.ToArray();
            }

            // Scalar layout is one TypeCode byte followed by the payload, so the int 5 gives {9,
            // 5,0,0,0}.
            if (!type.IsArray)
            {
                data.Add((byte)typeCode);
            }
            else
            {
                // Array layout is 0 (TypeCode.Empty), the element code, the element count as a
                // 4-byte Int32, then the elements back to back. new int[] {1, 2} gives {0, 9,
                // 2,0,0,0, 1,0,0,0, 2,0,0,0}. BitConverter uses the machine's byte order, so
                // writer and reader need the same order.
                data.Add(0);
                data.Add((byte)typeCode);
                arrayValue = value as Array;
                lengthOfArray = arrayValue.Length;
                data.AddRange(BitConverter.GetBytes(lengthOfArray));
            }

            switch (typeCode)
            {
                // Each case writes the fixed width BitConverter gives for its type: bool 1, char,
                // Int16 and UInt16 2, Int32, UInt32 and Single 4, Int64, UInt64 and Double 8.
                // BinaryValueDeserialize advances by the same widths, so a width change here needs
                // the matching change there.
                case TypeCode.Boolean:
                    if (!type.IsArray)
                    {
                        data.AddRange(BitConverter.GetBytes((bool)value));
                    }
                    else
                    {
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            data.AddRange(BitConverter.GetBytes((bool)(arrayValue.GetValue(idx))));
                        }
                    }

                    break;

                case TypeCode.Byte:
                    if (!type.IsArray)
                    {
                        // Bytes are stored as is, one byte per value.
                        data.Add(Convert.ToByte(value, CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            data.Add(Convert.ToByte(arrayValue.GetValue(idx), CultureInfo.InvariantCulture));
                        }
                    }

                    break;

                case TypeCode.SByte:
                    if (!type.IsArray)
                    {
                        // SByte is stored as its two's-complement byte, so -1 becomes 255; the
                        // reader casts it back unchecked.
                        data.Add(unchecked((byte)Convert.ToSByte(value, CultureInfo.InvariantCulture)));
                    }
                    else
                    {
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            data.Add(unchecked((byte)Convert.ToSByte(arrayValue.GetValue(idx), CultureInfo.InvariantCulture))
);
                        }
                    }

                    break;

                case TypeCode.Char:
                    if (!type.IsArray)
                    {
                        // A char is one UTF-16 code unit, written as 2 bytes.
                        data.AddRange(BitConverter.GetBytes((char)value));
                    }
                    else
                    {
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            data.AddRange(BitConverter.GetBytes((char)(arrayValue.GetValue(idx))));
                        }
                    }

                    break;

                case TypeCode.Int16:
                    if (!type.IsArray)
                    {
                        data.AddRange(BitConverter.GetBytes((Int16)value));
                    }
                    else
                    {
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            data.AddRange(BitConverter.GetBytes((Int16)(arrayValue.GetValue(idx))));
                        }
                    }

                    break;

                case TypeCode.Int32:
                    if (!type.IsArray)
                    {
                        data.AddRange(BitConverter.GetBytes((int)value));
                    }
                    else
                    {
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            data.AddRange(BitConverter.GetBytes((int)(arrayValue.GetValue(idx))));
                        }
                    }

                    break;

                case TypeCode.Int64:
                    if (!type.IsArray)
                    {
                        data.AddRange(BitConverter.GetBytes((long)value));
                    }
                    else
                    {
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            data.AddRange(BitConverter.GetBytes((long)(arrayValue.GetValue(idx))));
                        }
                    }

                    break;

                case TypeCode.UInt16:
                    if (!type.IsArray)
                    {
                        data.AddRange(BitConverter.GetBytes((UInt16)value));
                    }
                    else
                    {
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            data.AddRange(BitConverter.GetBytes((UInt16)(arrayValue.GetValue(idx))));
                        }
                    }

                    break;

                case TypeCode.UInt32:
                    if (!type.IsArray)
                    {
                        data.AddRange(BitConverter.GetBytes((UInt32)value));
                    }
                    else
                    {
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            data.AddRange(BitConverter.GetBytes((UInt32)(arrayValue.GetValue(idx))));
                        }
                    }

                    break;

                case TypeCode.UInt64:
                    if (!type.IsArray)
                    {
                        data.AddRange(BitConverter.GetBytes((UInt64)value));
                    }
                    else
                    {
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            data.AddRange(BitConverter.GetBytes((UInt64)(arrayValue.GetValue(idx))));
                        }
                    }

                    break;

                case TypeCode.Double:
                    if (!type.IsArray)
                    {
                        data.AddRange(BitConverter.GetBytes((double)value));
                    }
                    else
                    {
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            data.AddRange(BitConverter.GetBytes((double)(arrayValue.GetValue(idx))));
                        }
                    }

                    break;

                case TypeCode.Single:
                    if (!type.IsArray)
                    {
                        data.AddRange(BitConverter.GetBytes((float)value));
                    }
                    else
                    {
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            data.AddRange(BitConverter.GetBytes((float)(arrayValue.GetValue(idx))));
                        }
                    }

                    break;

                case TypeCode.DateTime:
                    if (!type.IsArray)
                    {
                        // DateTime goes through ConvertToLong, so UTC ticks are stored. The reader
                        // returns a Utc DateTime, or a MinValue or MaxValue sentinel, so the
                        // original Kind is not kept.
                        data.AddRange(BitConverter.GetBytes(ConvertToLong((DateTime)value)));
                    }
                    else
                    {
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            data.AddRange(BitConverter.GetBytes(ConvertToLong((DateTime)(arrayValue.GetValue(idx)))));
                        }
                    }

                    break;

                case TypeCode.String:
                    if (!type.IsArray)
                    {
                        // String layout is an Int32 length (-1 for null, 0 for empty) followed by
                        // 2 bytes per char, so "Hi" gives {18, 2,0,0,0, 72,0, 105,0}.
                        BinaryStringSerialize(data, (string)value);
                    }
                    else
                    {
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            // Each element carries its own length prefix, so null and empty
                            // elements survive in place.
                            BinaryStringSerialize(data, (string)(arrayValue.GetValue(idx)));
                        }
                    }

                    break;

                case TypeCode.Decimal:
                    // Decimal has no fixed layout here. The bytes collected so far are dropped,
                    // and the scalar or array is BinaryFormatter-serialized behind header byte 1
                    // (TypeCode.Object), which sends the reader to BinaryFormatter at offset 1.
                    return BinarySerialize(value, new byte[] { 1 });

                case TypeCode.DBNull:
                    // DBNull writes only its header. The reader returns null for it, even for the
                    // array form {0, 2, count}.
                    return data.ToArray();

                case TypeCode.Object:
                default:
                    // A type without the serializable mark writes only its header bytes, for
                    // example {1} for a scalar, and no value data at all.
                    if (!(value.GetType().IsSerializable))
                    {
                        return data.ToArray();
                    }

                    // Serializable objects, including object arrays, become a BinaryFormatter
                    // stream behind byte 1. Unlike BinaryTypeSerialize, no version rewrite is
                    // applied here.
                    return BinarySerialize(value, new byte[] { 1 });
            }

            return data.ToArray();
        }
        
        /// <summary>
        /// Serializes the specified CLR value to its binary representation.
        /// </summary>
        /// <param name="value">The value to serialize.</param>
        /// <param name="compress">Whether to compress the generated serialized value.</param>
        /// <returns>The binary representation of the specified value.</returns>
        internal static byte[] BinaryValueSerialize(object value, bool compress)
        {
            // The compressed form is a plain GZip stream of these bytes. The reader decompresses
            // only when its caller passes true, because it does not inspect the bytes.
            byte[] serializeValue = BinaryValueSerialize(value);
            if (!compress)
            {
                return serializeValue;
            }
            MemoryStream ms;
            // leaveOpen keeps ms usable after the GZipStream is disposed. The disposal has to come
            // before ms.ToArray because it flushes the final compressed block and the GZip
            // trailer.
            using (GZipStream gz = new GZipStream(ms = new MemoryStream(), CompressionMode.Compress, true))
            {
                gz.Write(serializeValue, 0, serializeValue.Length);
            }

            return ms.ToArray();
        }

        /// <summary>
        /// Deserializes the specified serialized value to its corresponding .NET type.
        /// </summary>
        /// <param name="serializedValue">The serialized value.</param>
        /// <param name="context">The context used to restore persisted objects.</param>
        /// <returns>The .NET value.</returns>
        internal static object BinaryValueDeserialize(byte[] serializedValue, object context)
        {
            // Empty input and null input both yield null.
            if (serializedValue == null || serializedValue.Length == 0)
            {
                return null;
            }

            int currentOffset = 0;
            bool isArray = false;

            int lengthOfArray = 0;
            // currentOffset then tracks the read position: 1 after a scalar tag.
            int typeByte = serializedValue[currentOffset++];

            // IPIPersist: the rest of the buffer is the persist string, which is restored with the
            // caller's context.
            if (typeByte == PIPersistTypeCode)
            {
                return AFGlobalRestorer.RestoreObjectSimpleContext(BinaryStringDeserialize(serializedValue, currentOffset), context);
            }

            TypeCode typeCode = (TypeCode)typeByte;
            // Array tag: a lone 0 byte yields null. Otherwise the next byte is the element code
            // and the next 4 bytes the element count, so the elements start at offset 6.
            if (typeCode == TypeCode.Empty)
            {
                if (serializedValue.Length <= currentOffset)
                {
                    return null;
                }

                isArray = true;
                typeCode = (TypeCode)serializedValue[currentOffset++];
                lengthOfArray = BitConverter.ToInt32(serializedValue, currentOffset);
                currentOffset += 4;
            }

            // There are no bounds checks beyond BitConverter's and the array indexer's, so a
            // truncated buffer throws from them rather than returning a partial value.
            switch (typeCode)
            {
                case TypeCode.Boolean:
                    if (!isArray)
                    {
                        // BitConverter.ToBoolean is true for any nonzero byte, so only 0 reads as
                        // false.
                        return BitConverter.ToBoolean(serializedValue, currentOffset);
                    }
                    else
                    {
                        bool[] array = new bool[lengthOfArray];
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            array[idx] = BitConverter.ToBoolean(serializedValue, currentOffset);
                            currentOffset += 1;
                        }

                        return array;
                    }

                case TypeCode.Byte:
                    if (!isArray)
                    {
                        return serializedValue[currentOffset];
                    }
                    else
                    {
                        byte[] array = new byte[lengthOfArray];
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            array[idx] = serializedValue[currentOffset];
                            currentOffset += 1;
                        }

                        return array;
                    }

                case TypeCode.SByte:
                    if (!isArray)
                    {
                        // The unchecked cast restores the sign written by the serializer, so 255
                        // reads as -1.
                        return unchecked((sbyte)serializedValue[currentOffset]);
                    }
                    else
                    {
                        sbyte[] array = new sbyte[lengthOfArray];
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            array[idx] = unchecked((sbyte)serializedValue[currentOffset]);
                            currentOffset += 1;
                        }

                        return array;
                    }

                case TypeCode.Char:
                    if (!isArray)
                    {
                        return BitConverter.ToChar(serializedValue, currentOffset);
                    }
                    else
                    {
                        char[] array = new char[lengthOfArray];
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            array[idx] = BitConverter.ToChar(serializedValue, currentOffset);
                            currentOffset += 2;
                        }

                        return array;
                    }

                case TypeCode.Int16:
                    if (!isArray)
                    {
                        return BitConverter.ToInt16(serializedValue, currentOffset);
                    }
                    else
                    {
                        short[] array = new short[lengthOfArray];
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            array[idx] = BitConverter.ToInt16(serializedValue, currentOffset);
                            currentOffset += 2;
                        }

                        return array;
                    }

                case TypeCode.Int32:
                    if (!isArray)
                    {
                        return BitConverter.ToInt32(serializedValue, currentOffset);
                    }
                    else
                    {
                        int[] array = new int[lengthOfArray];
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            array[idx] = BitConverter.ToInt32(serializedValue, currentOffset);
                            currentOffset += 4;
                        }

                        return array;
                    }

                case TypeCode.Int64:
                    if (!isArray)
                    {
                        return BitConverter.ToInt64(serializedValue, currentOffset);
                    }
                    else
                    {
                        long[] array = new long[lengthOfArray];
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            array[idx] = BitConverter.ToInt64(serializedValue, currentOffset);
                            currentOffset += 8;
                        }

                        return array;
                    }

                case TypeCode.UInt16:
                    if (!isArray)
                    {
                        return BitConverter.ToUInt16(serializedValue, currentOffset);
                    }
                    else
                    {
                        ushort[] array = new ushort[lengthOfArray];
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            array[idx] = BitConverter.ToUInt16(serializedValue, currentOffset);
                            currentOffset += 2;
                        }

                        return array;
                    }

                case TypeCode.UInt32:
                    if (!isArray)
                    {
                        return BitConverter.ToUInt32(serializedValue, currentOffset);
                    }
                    else
                    {
                        uint[] array = new uint[lengthOfArray];
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            array[idx] = BitConverter.ToUInt32(serializedValue, currentOffset);
                            currentOffset += 4;
                        }

                        return array;
                    }

                case TypeCode.UInt64:
                    if (!isArray)
                    {
                        return BitConverter.ToUInt64(serializedValue, currentOffset);
                    }
                    else
                    {
                        ulong[] array = new ulong[lengthOfArray];
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            array[idx] = BitConverter.ToUInt64(serializedValue, currentOffset);
                            currentOffset += 8;
                        }

                        return array;
                    }

                case TypeCode.Double:
                    if (!isArray)
                    {
                        return BitConverter.ToDouble(serializedValue, currentOffset);
                    }
                    else
                    {
                        double[] array = new double[lengthOfArray];
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            array[idx] = BitConverter.ToDouble(serializedValue, currentOffset);
                            currentOffset += 8;
                        }

                        return array;
                    }

                case TypeCode.Single:
                    if (!isArray)
                    {
                        return BitConverter.ToSingle(serializedValue, currentOffset);
                    }
                    else
                    {
                        float[] array = new float[lengthOfArray];
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            array[idx] = BitConverter.ToSingle(serializedValue, currentOffset);
                            currentOffset += 4;
                        }

                        return array;
                    }

                case TypeCode.DateTime:
                    if (!isArray)
                    {
                        // Ticks go through ConvertToDateTime, so the result is Utc except for the
                        // MinValue and MaxValue sentinels.
                        return ConvertToDateTime(BitConverter.ToInt64(serializedValue, currentOffset));
                    }
                    else
                    {
                        DateTime[] array = new DateTime[lengthOfArray];
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            array[idx] = ConvertToDateTime(BitConverter.ToInt64(serializedValue, currentOffset));
                            currentOffset += 8;
                        }

                        return array;
                    }

                case TypeCode.String:
                    if (!isArray)
                    {
                        // Same layout as BinaryStringDeserialize: -1 gives null, 0 gives an empty
                        // string, and {18, 2,0,0,0, 72,0, 105,0} reads as "Hi".
                        int lengthOfString = BitConverter.ToInt32(serializedValue, currentOffset);
                        currentOffset += 4;
                        if (lengthOfString == -1)
                        {
                            return null;
                        }
                        else if (lengthOfString == 0)
                        {
                            return string.Empty;
                        }
                        else
                        {
                            StringBuilder sb = new StringBuilder(lengthOfString);
                            for (int idx = 0; idx < lengthOfString; idx++)
                            {
                                sb.Append(BitConverter.ToChar(serializedValue, currentOffset));
                                currentOffset += 2;
                            }

                            return sb.ToString();
                        }
                    }
                    else
                    {
                        // Strings are read one after another, each advancing currentOffset past
                        // its own prefix and characters.
                        string[] array = new string[lengthOfArray];
                        for (int idx = 0; idx < lengthOfArray; idx++)
                        {
                            int lengthOfString = BitConverter.ToInt32(serializedValue, currentOffset);
                            currentOffset += 4;
                            if (lengthOfString == -1)
                            {
                                array[idx] = null;
                            }
                            else if (lengthOfString == 0)
                            {
                                array[idx] = string.Empty;
                            }
                            else
                            {
                                StringBuilder sb = new StringBuilder(lengthOfString);
                                for (int idx2 = 0; idx2 < lengthOfString; idx2++)
                                {
                                    sb.Append(BitConverter.ToChar(serializedValue, currentOffset));
                                    currentOffset += 2;
                                }

                                array[idx] = sb.ToString();
                            }
                        }

                        return array;
                    }

                case TypeCode.DBNull:
                    // Returns null for both the scalar and the array form of DBNull.
                    return null;

                case TypeCode.Object:
                default:
                    // Object, Decimal and unused codes are passed to BinaryFormatter from the
                    // current offset, which is 1 after the header byte that BinaryValueSerialize
                    // writes.
                    return BinaryDeserialize<object>(serializedValue, currentOffset, context);
            }
        }
        
        /// <summary>
        /// Deserializes the specified serialized value to its corresponding .NET type.
        /// </summary>
        /// <param name="serializedValue">The serialized value.</param>
        /// <param name="decompress">Whether to decmopress the generated serialized value.</param>
        /// <returns>The .NET value.</returns>
        internal static object BinaryValueDeserialize(byte[] serializedValue, bool decompress)
        {
            byte[] toProcess;
            // decompress has to match how the bytes were written; nothing checks the bytes to
            // decide.
            if (decompress)
            {
                using (MemoryStream dms = new MemoryStream())
                {
                    using (GZipStream gz = new GZipStream(new MemoryStream(serializedValue), CompressionMode.Decompress, true))
                    {
                        // The uncompressed size is not stored, so the loop reads 4096-byte chunks
                        // until Read returns 0.
                        byte[] buffer = new byte[4096];
                        int n;
                        while ((n = gz.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            dms.Write(buffer, 0, n);
                        }
                    }

                    toProcess = dms.ToArray();
                }
            }
            else
            {
                toProcess = serializedValue;
            }

            // This path passes a null context, so IPIPersist restore and BinaryFormatter get no
            // context object.
            return BinaryValueDeserialize(toProcess, null);
        }

        /// <summary>
        /// Persists the specified 4.0.0 service value to a string
        /// </summary>
        /// <param name="value">Value to persist</param>
        /// <param name="relativeFrom">Element from which to create relative paths to value</param>
        /// <returns>String that represents the specified value</returns>
        internal static string PersistValueToString(object value, AFObject relativeFrom)
        {
            // null and DBNull both give an empty string, which RestoreValueFromString reads back
            // as null.
            if (value == null || value == DBNull.Value)
            {
                return string.Empty;
            }

            Type type = value.GetType();
            // The name comes from the runtime type with no export options. 42 gives "Int32 42",
            // 0.1 gives "Double 0.1", and a Guid gives "System.Guid" followed by its XmlConvert
            // text.
            string typeString = PersistTypeToString(null, type, value);
            if (!string.IsNullOrEmpty(typeString))
            {
                // Type.GetTypeCode of an array is Object, so arrays are written as base64
                // BinaryFormatter text after a name like "Int32[]". GetTypeCodeFromString maps
                // that name to Object, so the reader also uses BinaryFormatter.
                string persistString = PersistValueOnlyToString(value, relativeFrom, Type.GetTypeCode(type), CultureInfo.InvariantCulture);

                // We exported the value as "" in the past, so NULL check is still needed.
                if (persistString != null)
                {
                    // One space separates name and value. The reader splits at the first space
                    // only, so the value may contain spaces, as in "String a b".
                    return typeString + " " + persistString;
                }
            }

            // Reached when the value cannot be written, for example a non-serializable object that
            // is not an AFObject, IPIPersist, Guid or Exception, so it reads back as null.
            return string.Empty;
        }

        /// <summary>
        /// Returns the persist string of the specified value.
        /// </summary>
        /// <param name="value">Value to persist</param>
        /// <param name="relativeFrom">Object that provides the context for creating relative path. Null if no relative path.</param>
        /// <param name="typecode">The typecode of the the value to be persisted.</param>
        /// <param name="culture">The culture to use to persist</param>
        /// <returns>Persist string of the specified value.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static string PersistValueOnlyToString(object value, AFObject relativeFrom, TypeCode typecode, CultureInfo culture)
        {
            // The caller sees null here, not an empty string.
            if (value == null || value == DBNull.Value)
            {
                return null;
            }

            switch (typecode)
            {
                case TypeCode.Boolean:
                case TypeCode.Char:
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Decimal:
                case TypeCode.String:
                    // Integers, decimal and string use Convert.ToString with the given culture.
                    // PersistValueToString always passes InvariantCulture, so its text parses back
                    // the same way on any machine.
                    return Convert.ToString(value, culture);
                case TypeCode.Single:
                    // The "R" round-trip format keeps the exact binary value, so 0.1f gives "0.1"
                    // and reads back as the same Single.
                    return ((Single)value).ToString("R", culture);
                case TypeCode.Double:
                    return ((Double)value).ToString("R", culture);
                case TypeCode.DateTime:
                    {
                        // DateTime becomes UTC ticks as decimal text: Utc is used as is, Local
                        // inside AFTime's range goes through AFTime, and anything else goes
                        // through ToUniversalTime, which treats Unspecified as local. The reader
                        // turns such digits back into a Utc DateTime.
                        DateTime timeDate = (DateTime)value;
                        if (timeDate.Kind == DateTimeKind.Utc) // Quick check to see if this time is already in UTC
                            return Convert.ToString(timeDate.Ticks, culture);
                        else if (timeDate.Kind == DateTimeKind.Local &&
                            timeDate >= AFTime.MinValue.LocalTime && timeDate <= AFTime.MaxValue.LocalTime)  // Exclude kind local dates outside range of +-14 hours of time zone
                            return Convert.ToString((new AFTime(timeDate)).UtcTime.Ticks, culture);
                        else
                            return Convert.ToString(timeDate.ToUniversalTime().Ticks, culture);
                    }
                case TypeCode.Object:
                default:
                    {
                        if (value is Guid)
                        {
                            // XmlConvert writes the hyphenated 36-character form, which new
                            // Guid(string) in RestoreValueOnlyFromString accepts.
                            return XmlConvert.ToString((Guid)value);
                        }

                        Exception exceptionObj = value as Exception;
                        if (exceptionObj != null)
                        {
                            // Only the message is kept, through ConvertToString, so the reader
                            // gets a string, not an exception.
                            return ConvertToString(exceptionObj);
                        }

                        AFEnumerationValue enumerationValue = value as AFEnumerationValue;
                        // The object casts force reference comparison, so any overloaded equality
                        // on these AF types is bypassed. A value without a set is written as ID,
                        // numeric value and name through FMT_DYN_ENUMVALUE, the three fields the
                        // reader splits apart again.
                        if ((object)enumerationValue != null && (object)enumerationValue.EnumerationSet == null)
                        {
                            // special value
                            var name = enumerationValue.Name;
                            // Names containing path special characters, or starting with a double
                            // quote, apostrophe or period, are quoted with inner quotes doubled,
                            // so a"b becomes "a""b". All other names are written bare.
                            if (name.IndexOfAny(AFConstants.ANY_PATH_SPECIAL_CHARACTER) >= 0 ||
                                name.StartsWith("\"", StringComparison.OrdinalIgnoreCase) ||
                                name.StartsWith("'", StringComparison.OrdinalIgnoreCase) ||
                                name.StartsWith(".", StringComparison.OrdinalIgnoreCase))
                            {
                                name = "\"" + name.Replace("\"", "\"\"") + "\"";
                            }
                            return string.Format(CultureInfo.InvariantCulture, NonTranslatable.FMT_DYN_ENUMVALUE, enumerationValue.ID.ToString(), enumerationValue.Value, name);
                        }

                        AFObject afObject = value as AFObject;
                        if ((object)afObject != null)
                        {
                            // AF objects are written as their name-encoded full path, relative to
                            // relativeFrom's database when one is given. The reader resolves the
                            // path with the same relativeFrom.
                            return afObject.FullPathName(AFEncodeType.Name, relativeFrom != null ? relativeFrom.MyDatabase : null);
                        }

                        IPIPersist persistObject = value as IPIPersist;   // Check .Net Serializable types: string, DateTime, and others

                        if (persistObject != null)
                        {
                            // IPIPersist values supply their own text, and the reader rebuilds
                            // them through AFGlobalRestorer.
                            return persistObject.Persist();
                        }

                        // Other serializable values become base64 BinaryFormatter bytes with no
                        // header, the form the reader passes to BinaryDeserialize at offset 0. A
                        // non-serializable value gives null.
                        return value.GetType().IsSerializable ? Bytes2String(BinarySerialize(value, null)) : null;
                    }
            }
        }
        
        /// <summary>
        /// Returns the 4.0.0 service value represented by the specified string.
        /// </summary>
        /// <param name="importInfo">Import Information indicating whether to use Simple Types</param>
        /// <param name="persistString">String to restore into a value</param>
        /// <param name="relativeFrom">Element from which to create relative paths from the specified string</param>
        /// <param name="owner">The object which is the owner of the specified string</param>
        /// <param name="culture">The culture to use when restoring the string</param>
        /// <returns>The 4.0.0 value represented by the specified string</returns>
        internal static object RestoreValueFromString(AFImportInfo importInfo, string persistString, AFObject relativeFrom, AFObject owner, CultureInfo culture)
        {
            // Empty input and null input both mean no value.
            if (string.IsNullOrEmpty(persistString))
            {
                return null;
            }

            string typeString = string.Empty;
            string valueString = string.Empty;

            // Pre 4.0, single non-array strings have allowed spaces. So we can not simply check for index of whitespace and substring then
            // but we need to check against all supported types and substring on match. This is rather expansive so for performance see
            // if we can find a whitespace first and check against all known types with only 1 whitespace!
            int spaceIdx = persistString.IndexOf(' '); 

            // spaceIdx is -1 without a space and 0 when the string starts with one; both mean
            // there is no type prefix. A CSV import then takes the whole string as the type name
            // with an empty value; any other import rejects the string.
            if (spaceIdx <= 0)
            {
                if (importInfo != null && importInfo.UseCSV)
                {
                    typeString = persistString;
                }
                else
                {
                    throw new ArgumentException(AFSupport.FormatString(Resources.ERR_INVALID_PERSISTANCE_FORMAT, persistString));
                }
            }
            else
            {
                // Splits at the first space only, so "String hello world" gives the type "String"
                // and the value "hello world".
                typeString = persistString.Substring(0, spaceIdx);
                valueString = persistString.Substring(spaceIdx + 1);
            }

            // Names such as "Guid" or "AFElement" get Object here and are recognised by name in
            // RestoreValueOnlyFromString.
            TypeCode typeCode = GetTypeCodeFromString(typeString);

            return RestoreValueOnlyFromString(typeString, typeCode, valueString, relativeFrom, owner, culture);
        }
        
        /// <summary>
        /// Returns the 4.0.0 service value represented by the specified type and value string.
        /// </summary>
        /// <param name="typeString">The type of the value in the string</param>
        /// <param name="typeCode">The TypeCode to use to parse the value</param>
        /// <param name="valueString">Value to restore</param>
        /// <param name="relativeFrom">Element from which to create relative paths from the specified string</param>
        /// <param name="owner">The object which is the owner of the specified string</param>
        /// <param name="culture">The culture to use when restoring the string</param>
        /// <returns>The 4.0.0 value represented by the specified string</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static object RestoreValueOnlyFromString(string typeString, TypeCode typeCode, string valueString, AFObject relativeFrom, AFObject owner, CultureInfo culture)
        {
            // An empty type name means no value, whatever the value text holds.
            if (string.IsNullOrEmpty(typeString))
            {
                return null;
            }

            // Both spellings of Guid are accepted. Bad text makes the Guid constructor throw
            // FormatException, which is not caught here.
            if (string.Equals(typeString, TYPE_GUID, StringComparison.OrdinalIgnoreCase) || string.Equals(typeString, TYPE_GUID_SHORT_NAME, StringComparison.OrdinalIgnoreCase))
            {
                return new Guid(valueString);
            }

            if (string.Equals(typeString, TYPE_AFENUMVALUE, StringComparison.OrdinalIgnoreCase))
            {
                // The text is first resolved as a path from relativeFrom; the dynamic form is
                // parsed only when that finds no enumeration value.
                AFEnumerationValue enumValue = AFObject.FindObject(valueString, relativeFrom) as AFEnumerationValue;
                if ((object)enumValue == null)
                {
                    // dynamic enum values are only supported for transition from 2.x to 2014, their persist strings are
                    // stored in the form of "{guid}/numvalue/namestring" (name as string only). Guid is the id of
                    // AFEnumerationSet.SystemStateSet. We recreate those enum values from the persist strings in the
                    // assumption that SystemStateSet is the universal and only core used ID, and it cannot be modified
                    // to change its ID internally.
                    var values = valueString.Split(AFConstants.DYNENUMVALUE_SEPARATOR_ARRAY, 3);
                    int numValue;
                    Guid uuid;
                    // The text must split into exactly three parts, with a middle part of plain
                    // digits: NumberStyles.None rejects signs and spaces, so "-1" fails and null
                    // is returned. The first part must be a valid Guid or the constructor throws.
                    if (values.Length == 3 && int.TryParse(values[1], NumberStyles.None, culture, out numValue))
                    {
                        uuid = new Guid(values[0]);
                        // An existing value with that ID in SystemStateSet is reused. Otherwise a
                        // new value with no set is built from the persisted ID, name and number,
                        // which PersistValueOnlyToString writes back in the same three-part form.
                        enumValue = AFEnumerationSet.SystemStateSet[uuid];
                        if (enumValue == null)
                        {
                            enumValue = new AFEnumerationValue(uuid, values[2], numValue, null);
                        }
                    }
                }

                return enumValue;
            }

            if (string.Equals(typeString, TYPE_AFATTRIBUTE, StringComparison.OrdinalIgnoreCase))
            {
                // Attribute paths are resolved relative to relativeFrom by
                // AFAttribute.FindAttribute.
                return AFAttribute.FindAttribute(valueString, relativeFrom);
            }

            if (string.Equals(typeString, TYPE_AFOBJECT, StringComparison.OrdinalIgnoreCase) || 
                string.Equals(typeString, TYPE_AFELEMENT, StringComparison.OrdinalIgnoreCase) || 
                string.Equals(typeString, TYPE_AFMODEL, StringComparison.OrdinalIgnoreCase)) // AF Element and Analysis template share the same type so we need to handle.
            {
                // All three names go through FindObject, so the object found decides the returned
                // type, not the persisted name.
                return AFObject.FindObject(valueString, relativeFrom);
            }

            if (string.Equals(typeString, TYPE_IPIPERSIST, StringComparison.OrdinalIgnoreCase))
            {
                // With a PISystem reachable from relativeFrom, the restorer gets its
                // SystemProvider as context; otherwise it runs without one.
                if (relativeFrom != null && relativeFrom.PISystem != null)
                    return AFGlobalRestorer.RestoreObjectSimpleContext(valueString, relativeFrom.PISystem.SystemProvider);
                else
                    return AFGlobalRestorer.RestoreObject(valueString, null);
            }

            // Starts as the raw text and may be replaced by the UOM-adjusted text below.
            object value = valueString;

            // UOM conversion - check if type supports UOM
            // in pre-4.0, the default UOM of child attributes are not consulted, the new uom conversion
            // is only performed when the default is different than the configured UOM of template.
            object convertTo = valueString;
            UOM fromUOM = null;
            PISystem system = null;
            // With no owner, the system passed to ConvertStringValue is null.
            if (owner != null)
            {
                system = owner.PISystem;
            }

            // ConvertStringValue may rewrite convertTo and report a source UOM. When it returns
            // true and the owner's default UOM differs, the value is converted to the owner's
            // type, qualifier and UOM and returned at once, bypassing the TypeCode switch.
            if (AFAttributeTemplate.ConvertStringValue(system, typeCode, culture, ref convertTo, ref fromUOM))
            {
                bool isConverted = false;
                object dbValue = null;
                Type dbType = typeof(object);
                UOM toUOM = null;

                AFAttribute att = owner as AFAttribute;
                // An attribute owner is checked before a template owner. Owners of any other kind
                // never trigger a conversion and just use the rewritten text.
                if (att != null)
                {
                    toUOM = att.DefaultUOM;
                    if (toUOM != fromUOM)
                    {
                        isConverted = true;
                        dbType = att.Type;
                        dbValue = att.TypeQualifier;
                    }
                }
                else
                {
                    AFAttributeTemplate template = owner as AFAttributeTemplate;
                    if (template != null)
                    {
                        toUOM = template.DefaultUOM;
                        if (toUOM != fromUOM)
                        {
                            isConverted = true;
                            dbType = template.Type;
                            dbValue = template.TypeQualifier;
                        }
                    }
                }

                if (isConverted)
                {
                    return AFAttributeTemplate.ConvertValue(convertTo, fromUOM, dbType, dbValue, toUOM, culture);
                }

                // There is no differing UOM, so the text rewritten by ConvertStringValue is what
                // gets parsed below.
                value = convertTo;
            }

            // The Convert methods parse with the given culture and throw FormatException or
            // OverflowException on bad text; that exception reaches the caller.
            switch (typeCode)
            {
                case TypeCode.Boolean:
                    return Convert.ToBoolean(value, culture);
                case TypeCode.Byte:
                    return Convert.ToByte(value, culture);
                case TypeCode.SByte:
                    return Convert.ToSByte(value, culture);
                case TypeCode.Char:
                    return Convert.ToChar(value, culture);
                case TypeCode.Int16:
                    return Convert.ToInt16(value, culture);
                case TypeCode.Int32:
                    return Convert.ToInt32(value, culture);
                case TypeCode.Int64:
                    return Convert.ToInt64(value, culture);
                case TypeCode.UInt16:
                    return Convert.ToUInt16(value, culture);
                case TypeCode.UInt32:
                    return Convert.ToUInt32(value, culture);
                case TypeCode.UInt64:
                    return Convert.ToUInt64(value, culture);
                case TypeCode.Double:
                    return Convert.ToDouble(value, culture);
                case TypeCode.Single:
                    return Convert.ToSingle(value, culture);
                case TypeCode.String:
                    // Returns the original text, not value, so no UOM rewrite applies to strings.
                    return valueString;
                case TypeCode.Decimal:
                    return Convert.ToDecimal(value, culture);
                case TypeCode.DateTime:
                    long timeStamp;
                    // Plain digits are UTC ticks as written by PersistValueOnlyToString, so "1000"
                    // gives a Utc DateTime of 1000 ticks.
                    if (long.TryParse(valueString, NumberStyles.None, culture, out timeStamp))
                    {
                        return ConvertToDateTime(timeStamp);
                    }

                    // Consider the string a date string
                    if (culture == CultureInfo.InvariantCulture || culture.IsNeutralCulture)
                    {
                        // With the invariant or a neutral culture, text without a zone is taken as
                        // UTC and returned as UTC.
                        DateTime parsedTime;
                        if (DateTime.TryParse(valueString, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out parsedTime))
                        {
                            return parsedTime;
                        }
                    }
                    else
                    {
                        // With a specific culture, text without a zone is taken as local time and
                        // adjusted to UTC.
                        DateTime parsedTime;
                        if (DateTime.TryParse(valueString, culture, DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal, out parsedTime))
                        {
                            return parsedTime;
                        }
                    }

                    // Text neither parse accepts is handed to AFTime in the given culture, and its
                    // UTC time is returned.
                    return new AFTime(valueString, culture).UtcTime;

                case TypeCode.Object:
                default:
                    // Check for IPIPersist
                    if (valueString.StartsWith(TYPE_IPIPERSIST, StringComparison.OrdinalIgnoreCase))
                    {
                        // Skips "IPIPersist" plus one separator character, so "IPIPersist:abc"
                        // leaves "abc".
                        string persistString = valueString.Substring(TYPE_IPIPERSIST.Length + 1);
                        if (relativeFrom != null && relativeFrom.PISystem != null)
                        {
                            return AFGlobalRestorer.RestoreObjectSimpleContext(persistString, relativeFrom.PISystem.SystemProvider);
                        }

                        return AFGlobalRestorer.RestoreObject(persistString, null);
                    }

                    // The rest is base64 BinaryFormatter data with no header, read at offset 0
                    // with relativeFrom as context. Arrays and values written under the name
                    // "Object" arrive here.
                    return BinaryDeserialize<object>(String2Bytes(valueString), 0, relativeFrom);
            }
        }
        #endregion Invariant Serialization

        #region Identity Conversions
        /// <summary>
        /// First matching row wins. Identities missing from the table give dcIdentity.Unknown, and
        /// so do Library and Libraries, because their rows carry it.
        /// </summary>
        internal static dcIdentity AFIdentityToDCIdentity(AFIdentity identity)
        {
            foreach (AFIdentityInfo identityInfo in IdentityInfoList)
            {
                if (identityInfo.Identity == identity)
                    return identityInfo.ServerIdentity;
            }

            return dcIdentity.Unknown;
        }

        /// <summary>
        /// The Unknown row is first, so dcIdentity.Unknown maps to AFIdentity.Unknown, never to
        /// Library or Libraries.
        /// </summary>
        internal static AFIdentity DCIdentityToAFIdentity(dcIdentity identity)
        {
            foreach (AFIdentityInfo identityInfo in IdentityInfoList)
            {
                if (identityInfo.ServerIdentity == identity)
                    return identityInfo.Identity;
            }
                
            return AFIdentity.Unknown;
        }

        internal static dcTopObjects AFIdentityToDCTopObjects(AFIdentity identity)
        {
            // The six category identities collapse to dcTopObjects.Category and both template
            // kinds to ElementTemplate, whatever their rows hold.
            switch (identity)
            {
                // Category objects
                case AFIdentity.CategoryAnalysis:
                case AFIdentity.CategoryAttribute:
                case AFIdentity.CategoryElement:
                case AFIdentity.CategoryReferenceType:
                case AFIdentity.CategoryTable:
                case AFIdentity.CategoryNotificationRule:
                    return dcTopObjects.Category;
                
                // Template objects
				case AFIdentity.ElementTemplate:
                case AFIdentity.NotificationTemplate:
                    return dcTopObjects.ElementTemplate;

                default:
                    // Rows built without a top object return dcTopObjects.Unknown. Only an
                    // identity missing from the table throws.
                    foreach (AFIdentityInfo identityInfo in IdentityInfoList)
                    {
                        if (identityInfo.Identity == identity)
                            return identityInfo.ServerTopObject;
                    }

                    throw new ArgumentException(AFSupport.FormatString(Resources.ERR_INVALID_TOPOBJECT_IDENTITY, identity), "identity");  
            }
        }

        internal static AFIdentity DCTopObjectToAFIdentity(int topObject)
        {
            // Only the low byte counts, because the value is cast to byte before dcTopObjects, so
            // 261 is treated like 5.
            return DCTopObjectToAFIdentity((dcTopObjects) (byte)topObject);
        }

        private static AFIdentity DCTopObjectToAFIdentity(dcTopObjects topObject)
        {
            // Category has no row of its own, so every category top object comes back as
            // CategoriesElement, whichever category identity produced it.
            if (topObject == dcTopObjects.Category)       // Is there a specific category top object?
                return AFIdentity.CategoriesElement;       // Stand-in!
    
            // First match wins: Unknown gives AFIdentity.Unknown because its row is first, and
            // ElementTemplate finds the ElementTemplate row rather than NotificationTemplate.
            foreach (AFIdentityInfo identityInfo in IdentityInfoList)
            {
                if (identityInfo.ServerTopObject == topObject)
                    return identityInfo.Identity;
            }

            return AFIdentity.Unknown;
        }
    
        internal static AFIdentity DCBaseElementTypeToAFIdentity(dcBaseElementType baseElementType)
        {
            // Only these six base element types have a mapping; every other value gives
            // AFIdentity.Unknown.
            switch(baseElementType)
            { 
                case dcBaseElementType.Element:
                    return AFIdentity.Element;
                case dcBaseElementType.Model:
                    return AFIdentity.Model;
                case dcBaseElementType.Transfer:
                    return AFIdentity.Transfer;
                case dcBaseElementType.Notification:
                    return AFIdentity.Notification;
                case dcBaseElementType.Case:
                    return AFIdentity.Case;
                case dcBaseElementType.EventFrame:
                    return AFIdentity.EventFrame;
                default:
                    return AFIdentity.Unknown;
            }
        }
        #endregion

        /// <summary>
        /// Each basic code maps to its CLR type or single-dimension array. Object, Empty, the tag
        /// 255 and unused codes all give object or object[], which BinaryTypeDeserialize takes as
        /// its cue to keep decoding.
        /// </summary>
        private static Type GetTypeFromTypeCode(TypeCode typeCode, bool isArray)
        {
            switch (typeCode)
            {
                case TypeCode.Boolean:
                    return isArray ? typeof(bool[]) : typeof(bool);
                case TypeCode.Byte:
                    return isArray ? typeof(byte[]) : typeof(byte);
                case TypeCode.SByte:
                    return isArray ? typeof(sbyte[]) : typeof(sbyte);
                case TypeCode.Char:
                    return isArray ? typeof(char[]) : typeof(char);
                case TypeCode.DBNull:
                    return isArray ? typeof(DBNull[]) : typeof(DBNull);
                case TypeCode.DateTime:
                    return isArray ? typeof(DateTime[]) : typeof(DateTime);
                case TypeCode.Decimal:
                    return isArray ? typeof(decimal[]) : typeof(decimal);
                case TypeCode.Int16:
                    return isArray ? typeof(short[]) : typeof(short);
                case TypeCode.Int32:
                    return isArray ? typeof(int[]) : typeof(int);
                case TypeCode.Int64:
                    return isArray ? typeof(long[]) : typeof(long);
                case TypeCode.UInt16:
                    return isArray ? typeof(ushort[]) : typeof(ushort);
                case TypeCode.UInt32:
                    return isArray ? typeof(uint[]) : typeof(uint);
                case TypeCode.UInt64:
                    return isArray ? typeof(ulong[]) : typeof(ulong);
                case TypeCode.Double:
                    return isArray ? typeof(double[]) : typeof(double);
                case TypeCode.Single:
                    return isArray ? typeof(float[]) : typeof(float);
                case TypeCode.String:
                    return isArray ? typeof(string[]) : typeof(string);
                case TypeCode.Object:
                default:
                    return isArray ? typeof(object[]) : typeof(object);
            }
        }

        /// <summary>
        /// First matching row wins; an identity not in the table gives object or object[].
        /// Identities that share a CLR type, such as the category kinds, all give that same type.
        /// </summary>
        private static Type GetTypeFromDCIdentity(dcIdentity identity, bool isArray)
        {
            foreach (AFIdentityInfo identityInfo in IdentityInfoList)
            {
                if (identityInfo.ServerIdentity == identity)
                    return isArray ? identityInfo.ArrayType : identityInfo.Type;
            }

            return isArray ? typeof(object[]) : typeof(object);
        }

        private static dcIdentity GetDCIdentityFromType(Type type)
        {
            if (type != null)
            {
                // Arrays are compared with ArrayType, so AFElement[] gives the Element identity. A
                // type not in the table, such as int[], and a null type both give
                // dcIdentity.Unknown.
                bool isArray = type.IsArray;

                // Many objects first
                foreach (AFIdentityInfo identityInfo in IdentityInfoList)
                {
                    if ((isArray ? identityInfo.ArrayType : identityInfo.Type) == type)
                        return identityInfo.ServerIdentity;
                }
            }
            return dcIdentity.Unknown;
        }

        #region Internal Serialization Functions

        /// <summary>
        /// Serialize the byte array to a string.
        /// </summary>
        /// <param name="value">The byte array.</param>
        /// <returns>The string representation.</returns>
        private static string Bytes2String(byte[] value)
        {
            if (value == null)
            {
                return null;
            }

            // null passes through as null, so a missing byte array stays missing in text.
            return Convert.ToBase64String(value);
        }

        /// <summary>
        /// Deserializes the specified string to its corresponding byte array.
        /// </summary>
        /// <param name="value">The string.</param>
        /// <returns>The byte array.</returns>
        private static byte[] String2Bytes(string value)
        {
            if (value == null)
            {
                return null;
            }

            // Invalid base64 makes Convert.FromBase64String throw FormatException.
            // RestoreTypeFromString catches it; RestoreValueOnlyFromString does not.
            return Convert.FromBase64String(value);
        }

        /// <summary>
        /// Serialize the specified type to its binary invariant representation.
        /// </summary>
        /// <param name="type">The type to serialize.</param>
        /// <returns>The binary representation of the specified type.</returns>
        private static byte[] InvariantTypeSerialize(Type type)
        {
            List<byte> data = new List<byte>();
            // The layout is: tag 255, one byte for IsArray, the dcIdentity's low byte widened to a
            // 4-byte Int32, then the assembly-qualified name only when that byte is 0. AFElement[]
            // gives {255, 1, id,0,0,0}, and InvariantTypeDeserialize reads the fields in this
            // order from offset 1.
            data.Add(InvariantSerializeTypeCode);
            data.AddRange(BitConverter.GetBytes(type.IsArray));

            dcIdentity identity = GetDCIdentityFromType(type);
            // The identity is cut to a byte before widening, so identities outside the byte range
            // do not survive the round trip unchanged.
            data.AddRange(BitConverter.GetBytes((int)(byte)identity));
            // A zero identity byte means the reader cannot use the table, so the type is named in
            // full for Type.GetType.
            if ((byte)identity == 0)
            {
                BinaryStringSerialize(data, type.AssemblyQualifiedName);
            }

            return data.ToArray();
        }

        /// <summary>
        /// Deserializes the specified serialized type to its corresponding .NET type.
        /// </summary>
        /// <param name="serializedValue">The serialized type.</param>
        /// <param name="offset">The location to begin deserialization from in the serializedValue array.</param>
        /// <returns>The .NET type.</returns>
        private static Type InvariantTypeDeserialize(byte[] serializedValue, int offset)
        {
            // offset points at the array flag, just after the tag byte.
            if (serializedValue == null)
            {
                return null;
            }

            bool isArray = BitConverter.ToBoolean(serializedValue, offset);
            offset++;

            // Four bytes are read but only the low byte is kept, mirroring the writer.
            dcIdentity identity = (dcIdentity)(byte)BitConverter.ToInt32(serializedValue, offset);
            offset += 4;

            if ((byte)identity != 0)
            {
                return GetTypeFromDCIdentity(identity, isArray);
            }

            string assemblyQualifiedName = BinaryStringDeserialize(serializedValue, offset);
            if (string.IsNullOrEmpty(assemblyQualifiedName))
            {
                return null;
            }

            // Type.GetType with this overload returns null when the type cannot be found.
            return Type.GetType(assemblyQualifiedName);
        }

        /// <summary>
        /// Serializes the specified value to its binary representation
        /// </summary>
        /// <param name="value">The value to serialize.</param>
        /// <param name="header">The serialization header.</param>
        /// <param name="convertToNET35">Convert serialization info to .NET 3.5 for down-level compatibility</param>
        /// <returns>The binary representation of the specified value.</returns>
        private static byte[] BinarySerialize(object value, byte[] header, bool convertToNET35 = false)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream memoryStream;
            // The header is written first so the tag byte precedes the BinaryFormatter payload.
            // Readers skip it by passing its length as the offset.
            using (memoryStream = new MemoryStream(100))
            {
                if (header != null && header.Length > 0)
                {
                    memoryStream.Write(header, 0, header.Length);
                }

                formatter.Serialize(memoryStream, value);
            }

            // ToArray still works on a disposed MemoryStream, so it can run after the using block.
            byte[] result = memoryStream.ToArray();
            if (convertToNET35)
            {
                // The rewrite runs in place on the finished bytes, header included, and changes
                // only the first match.
                ConvertSerializationInfoToNET35(result);
            }

            return result;
        }

        /// <summary>
        /// Deserializes the specified byte array to the corresponding .NET type. 
        /// </summary>
        /// <typeparam name="T">The specified type.</typeparam>
        /// <param name="serializedValue">The byte array.</param>
        /// <param name="offset">The location to begin deserialization from in the serializedValue array.</param>
        /// <param name="context">Deserialization context. Pass AFObject for type restoration from binary package.</param>
        /// <param name="convertToNET35">Parameter to detemrine if the serialized values need to be converted before deserializing</param>
        /// <returns>The .NET value.</returns>
        private static T BinaryDeserialize<T>(byte[] serializedValue, int offset, object context, bool convertToNET35 = false)
        {

            if (serializedValue == null)
            {
                return default(T);
            }

            if (convertToNET35)
            {
                // This rewrites the caller's own array, not a copy.
                ConvertSerializationInfoToNET35(serializedValue);
            }

            // The stream covers only the bytes from offset to the end, so the header bytes are not
            // fed to the formatter.
            using (MemoryStream memoryStream = new MemoryStream(serializedValue, offset, (serializedValue.Length - offset)))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // The AF context reaches deserialization only when a context is given and the raw
                // bytes, header included, contain "AFSDK,". Otherwise the formatter's default
                // context applies.
                if (context != null && IsAFSerializedObject(serializedValue))
                {
                    formatter.Context = new System.Runtime.Serialization.StreamingContext(
                        System.Runtime.Serialization.StreamingContextStates.Other, context);
                }
                
                object result = null;
                try
                {
                    // A SerializationException does not propagate: the exception becomes the
                    // result. A caller asking for object receives that exception as the value,
                    // while a caller asking for Type gets an InvalidCastException from the cast
                    // below. Other exceptions propagate.
                    result = formatter.Deserialize(memoryStream);
                }
                catch (System.Runtime.Serialization.SerializationException ex)
                {
                    // if source obj has upgraded guid from 4.x release to a later one, target obj has serialized
                    // the new guid, and old obj is not de-serializable. We need to create a dummy to proceed.
                    result = ex;
                }

                if (result != null)
                {
                    return (T)result;
                }
                return default(T);
            }
        }

        /// <summary>
        /// Serializes the specified string
        /// </summary>
        /// <param name="data">The byte array to store the serialized value</param>
        /// <param name="strValue">The string to serialize</param>
        private static void BinaryStringSerialize(List<byte> data, string strValue)
        {
            // null is written as length -1 with no characters, which the readers turn back into
            // null.
            if (strValue == null)
            {
                data.AddRange(BitConverter.GetBytes(-1));
                return;
            }

            // The length is the count of UTF-16 code units at 2 bytes each, so "Hi" adds {2,0,0,0,
            // 72,0, 105,0} and an empty string adds only {0,0,0,0}.
            data.AddRange(BitConverter.GetBytes(strValue.Length));
            for (int idx = 0; idx < strValue.Length; idx++)
            {
                data.AddRange(BitConverter.GetBytes(strValue[idx]));
            }
        }

        /// <summary>
        /// Deserializes the specified serialized string to its string value
        /// </summary>
        /// <param name="data">The byte array that contains the serialized string</param>
        /// <param name="idx">The index in the specified byte array to start reading from</param>
        /// <returns>The deserialized string</returns>
        private static string BinaryStringDeserialize(byte[] data, int idx)
        {
            // idx is a local copy, and the caller never learns how many bytes were read. This
            // suits only a string that ends its record, as in both callers.
            int len = BitConverter.ToInt32(data, idx);
            idx += 4;
            if (len == -1)
            {
                return null;
            }

            if (len == 0)
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder(len);
            for (int idx2 = 0; idx2 < len; idx2++)
            {
                sb.Append(BitConverter.ToChar(data, idx));
                idx += 2;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Rewrites the first version 4.0.0.0 in the serialized type name to version 2.0.0.0 for down-level compatibility
        /// </summary>
        /// <param name="data">Byte array that contains the binary serialized object with the type name</param>
        private static void ConvertSerializationInfoToNET35(byte[] data)
        {
            int j = 0;
            for (int i = 0; i < data.Length; ++i)
            {
                if (data[i] == Version40Match[j])
                {
                    ++j;
                    // On the full match, i is on the final "0", and i - 6 is the "4" after
                    // "Version=". A match starting at byte 100 ends at byte 114 and rewrites byte
                    // 108.
                    if (j == Version40Match.Length)
                    {
                        // Version=4.0.0.0 -> Version=2.0.0.0
                        data[i - 6] = (byte)'2';
                        // Only the first occurrence is rewritten; later ones keep Version=4.0.0.0.
                        break;
                    }
                }
                else
                {
                    j = 0;
                }
            }
        }

        /// <summary>
        /// Determines whether the specified binary serialized object represents an instance of an AF SDK class
        /// </summary>
        /// <param name="data">Byte array that contains the binary serialized object</param>
        /// <returns>A value indicating whether the specified serialized object represents an instance of an AF SDK class</returns>
        private static bool IsAFSerializedObject(byte[] data)
        {
            // Same byte-by-byte match for the six characters "AFSDK,". Returns true at the first
            // full match, and false when there is none, including for an empty array.
            int j = 0;
            for (int i = 0; i < data.Length; ++i)
            {
                if (data[i] == AFSDKMatch[j])
                {
                    ++j;
                    if (j == AFSDKMatch.Length)
                    {
                        return true;
                    }
                }
                else
                {
                    j = 0;
                }
            }

            return false;
        }

        #endregion Internal Serialization Functions
    }
}
