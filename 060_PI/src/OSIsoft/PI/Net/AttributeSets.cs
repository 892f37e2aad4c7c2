namespace OSIsoft.PI.Net
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Globalization;
   using System.Linq;
   using Resources;
   using ServiceOperations;

   /// <summary>
   /// Provides access to the extended information about PI Points (i.e, characteristics that describe or define the
   /// behavior of a PI Point).
   /// </summary>
   public sealed class StreamAttributeIdentifier : IEquatable<StreamAttributeIdentifier>, IComparable<StreamAttributeIdentifier>, IDisposable
   {
      private readonly StreamAttribute _attributeID;
      private readonly string _name;
      private readonly Type _type;
      private readonly bool _default;
      private readonly PIString _nativeName;

      internal StreamAttributeIdentifier(StreamAttribute attribute, string name, Type type)
      {
         _attributeID = attribute;
         _name = name;
         _type = type ?? typeof(string);
         _default = true;
         _nativeName = new PIString(name);
      }

      internal StreamAttributeIdentifier(string name)
      {
         if (name == null)
         {
            throw new ArgumentNullException(nameof(name));
         }
         if (string.IsNullOrWhiteSpace(name))
         {
            throw new ArgumentException(Localizable.EmptyString, nameof(name));
         }

         _attributeID = StreamAttribute.Custom;
         _name = name;
         _nativeName = new PIString(name);
         _type = typeof(string);
         _default = false;
      }

      public string NativeAttributeName => _name;

      public Type AttributeType => _type;

      internal StreamAttribute Attribute => _attributeID;

      internal PIString NativeName
      {
         get
         {
            if (_nativeName == null)
            {
               throw new ObjectDisposedException(GetType().Name);
            }
            return _nativeName;
         }
      }

      public int CompareTo(StreamAttributeIdentifier other)
      {
         if (other == null)
         {
            // A null other sorts before this instance.
            return -1;
         }
         if (ReferenceEquals(this, other))
         {
            return 0;
         }
         if (_attributeID != other._attributeID)
         {
            // The difference of two enum values gives ordering by kind. No overflow is possible
            // for enum values in a small range.
            return _attributeID - other._attributeID;
         }
         if (_attributeID == StreamAttribute.Custom)
         {
            var nameComparison = string.Compare(_name, other._name);
            if (nameComparison != 0)
            {
               return nameComparison;
            }
            // Custom attributes with the same name are ordered by the full name of their value
            // type, so ordering stays consistent with Equals.
            return _type == other._type ? 0 : string.Compare(_type.FullName, other._type.FullName);
         }
         return 0;
      }

      public void Dispose()
      {
         // Identifiers built by the three-argument constructor, which covers the shared known and
         // custom instances, never release their native name. Only instances from the name-only
         // constructor own it and dispose it here.
         if (!_default)
         {
            _nativeName?.Dispose();
         }
      }

      public bool Equals(StreamAttributeIdentifier other)
      {
         if (other == null)
         {
            return false;
         }
         if (ReferenceEquals(this, other))
         {
            return true;
         }
         if (_attributeID != other._attributeID)
         {
            return false;
         }
         // Known attributes are equal by kind alone. Custom ones must also match name,
         // case-sensitively, and value type.
         return _attributeID != StreamAttribute.Custom || _name.Equals(other._name) && _type == other._type;
      }

      public object CoerceType(object value)
      {
         // A null native name is used as the disposed marker, although Dispose itself does not
         // clear the field.
         if (_nativeName == null)
         {
            throw new ObjectDisposedException(GetType().Name);
         }

         // If the input value type is the same as the output value type for this attribute, then there's
         // nothing more to do.
         if (value == null)
         {
            return null;
         }

         var type = value.GetType();
         if (_type == type)
         {
            return value;
         }

         // The PointType value from the service is represented as an integer value. Convert that to the
         // real enumeration type.
         if (_attributeID == StreamAttribute.PointType)
         {
            // The service sends the point type as an integer. Parsing its text form,
            // case-insensitively, maps it onto the enum and also accepts enum member names.
            return Enum.Parse(AttributeType, value.ToString(), true);
         }

         // Boolean values are represented as integers in the service. Allow boolean strings to be
         // converted to that integer representation.
         if (_type == typeof(sbyte) || _type == typeof(byte))
         {
            bool x;
            // Flag attributes are stored as sbyte or byte. "true" or "false" become a bool first,
            // which ChangeType turns into 1 or 0; any other string is left for ChangeType to parse
            // as a number.
            if (value is string && bool.TryParse((string)value, out x))
            {
               value = x;
            }
         }

         // For other standard types, just use ChangeType to convert.
         return Convert.ChangeType(value, _type, CultureInfo.InvariantCulture);
      }

      public override string ToString()
      {
         return _name;
      }

      public override int GetHashCode()
      {
         // Hashes only on the attribute kind, which is consistent with Equals. All custom
         // attributes share one hash bucket, so sets holding many custom attributes degrade
         // towards linear lookup.
         return (int)_attributeID;
      }

      public override bool Equals(object obj)
      {
         if (obj == null)
         {
            return false;
         }
         if (ReferenceEquals(this, obj))
         {
            return true;
         }
         var identity = obj as StreamAttributeIdentifier;
         return Equals(identity);
      }
   }

   public static class StreamAttributes
   {
      /// <summary>
      /// Sized one less than the number of StreamAttribute values, so the table holds one slot per
      /// named enum value except one. It relies on the list in the static constructor covering
      /// every slot once.
      /// </summary>
      private static readonly StreamAttributeIdentifier[] _knownAttributes = new StreamAttributeIdentifier[Enum.GetValues(typeof(StreamAttribute)).Length - 1];
      private static readonly SortedList<string, StreamAttributeIdentifier> _nameIndex;
      private static readonly SortedList<string, StreamAttributeIdentifier> _customAttributes = new SortedList<string, StreamAttributeIdentifier>();
      private static readonly object _lock = new object();

      static StreamAttributes()
      {
         var commonAttributes = new List<StreamAttributeIdentifier>
         {
            new StreamAttributeIdentifier(StreamAttribute.ID, "pointid", typeof(uint)),
            new StreamAttributeIdentifier(StreamAttribute.RecordNumber, "recno", typeof(uint)),
            new StreamAttributeIdentifier(StreamAttribute.ClassID, "ptclassid", typeof(uint)),
            new StreamAttributeIdentifier(StreamAttribute.ClassRevision, "ptclassrev", typeof(uint)),
            new StreamAttributeIdentifier(StreamAttribute.ClassName, "ptclassname", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.Tag, "tag", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.NewTag, "newtag", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.Owner, "ptowner", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.Group, "ptgroup", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.Access, "ptaccess", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.Security, "ptsecurity", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.DataOwner, "dataowner", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.DataGroup, "datagroup", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.DataAccess, "dataaccess", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.DataSecurity, "datasecurity", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.DigitalSetName, "digitalset", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.ExceptionPercentage, "excdevpercent", typeof(float)),
            new StreamAttributeIdentifier(StreamAttribute.CompressionPercentage, "compdevpercent", typeof(float)),
            new StreamAttributeIdentifier(StreamAttribute.SourceTag, "sourcetag", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.Descriptor, "descriptor", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.ExtendedDescriptor, "exdesc", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.TypicalValue, "typicalvalue", typeof(float)),
            new StreamAttributeIdentifier(StreamAttribute.EngineeringUnits, "engunits", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.Zero, "zero", typeof(float)),
            new StreamAttributeIdentifier(StreamAttribute.Span, "span", typeof(float)),
            new StreamAttributeIdentifier(StreamAttribute.PointType, "pointtype", typeof(PointType)),
            new StreamAttributeIdentifier(StreamAttribute.PointSource, "pointsource", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.Scan, "scan", typeof(sbyte)),
            new StreamAttributeIdentifier(StreamAttribute.ExceptionMinimum, "excmin", typeof(ushort)),
            new StreamAttributeIdentifier(StreamAttribute.ExceptionMaximum, "excmax", typeof(uint)),
            new StreamAttributeIdentifier(StreamAttribute.ExceptionDeviation, "excdev", typeof(float)),
            new StreamAttributeIdentifier(StreamAttribute.Shutdown, "shutdown", typeof(sbyte)),
            new StreamAttributeIdentifier(StreamAttribute.Archiving, "archiving", typeof(sbyte)),
            new StreamAttributeIdentifier(StreamAttribute.Compressing, "compressing", typeof(sbyte)),
            new StreamAttributeIdentifier(StreamAttribute.Step, "step", typeof(sbyte)),
            new StreamAttributeIdentifier(StreamAttribute.CompressionMinimum, "compmin", typeof(ushort)),
            new StreamAttributeIdentifier(StreamAttribute.CompressionMaximum, "compmax", typeof(uint)),
            new StreamAttributeIdentifier(StreamAttribute.CompressionDeviation, "compdev", typeof(float)),
            new StreamAttributeIdentifier(StreamAttribute.CreationDate, "creationdate", typeof(DateTime)),
            new StreamAttributeIdentifier(StreamAttribute.Creator, "creator", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.ChangeDate, "changedate", typeof(DateTime)),
            new StreamAttributeIdentifier(StreamAttribute.Changer, "changer", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.DisplayDigits, "displaydigits", typeof(sbyte)),
            new StreamAttributeIdentifier(StreamAttribute.Location1, "location1", typeof(int)),
            new StreamAttributeIdentifier(StreamAttribute.Location2, "location2", typeof(int)),
            new StreamAttributeIdentifier(StreamAttribute.Location3, "location3", typeof(int)),
            new StreamAttributeIdentifier(StreamAttribute.Location4, "location4", typeof(int)),
            new StreamAttributeIdentifier(StreamAttribute.Location5, "location5", typeof(int)),
            new StreamAttributeIdentifier(StreamAttribute.FilterCode, "filtercode", typeof(short)),
            new StreamAttributeIdentifier(StreamAttribute.SquareRoot, "squareroot", typeof(short)),
            new StreamAttributeIdentifier(StreamAttribute.TotalCode, "totalcode", typeof(short)),
            new StreamAttributeIdentifier(StreamAttribute.Conversion, "convers", typeof(float)),
            new StreamAttributeIdentifier(StreamAttribute.SourcePointID, "srcptid", typeof(int)),
            new StreamAttributeIdentifier(StreamAttribute.InstrumentTag, "instrumenttag", typeof(string)),
            new StreamAttributeIdentifier(StreamAttribute.UserInt1, "userint1", typeof(int)),
            new StreamAttributeIdentifier(StreamAttribute.UserInt2, "userint2", typeof(int)),
            new StreamAttributeIdentifier(StreamAttribute.UserReal1, "userreal1", typeof(float)),
            new StreamAttributeIdentifier(StreamAttribute.UserReal2, "userreal2", typeof(float)),
            new StreamAttributeIdentifier(StreamAttribute.Future, "future", typeof(byte))
         };
         // Lookups by native name ignore case, so "Tag" and "tag" find the same identifier. Adding
         // a name that differs from an existing one only by case throws in the Add below.
         _nameIndex = new SortedList<string, StreamAttributeIdentifier>(commonAttributes.Count, (IComparer<string>)StringComparer.InvariantCultureIgnoreCase);
         commonAttributes.ForEach(attribute =>
         {
            // Slot index is the enum value minus one, so enum value 1 lands in slot 0. This
            // assumes every listed attribute has a distinct value from 1 up to the array length; a
            // gap or a duplicate throws here or silently overwrites a slot.
            _knownAttributes[(int)attribute.Attribute - 1] = attribute;
            _nameIndex.Add(attribute.NativeAttributeName, attribute);
         });
      }

      /// <summary>
      /// Registers a new non-extended custom attribute with the library (for
      /// cross-referencing).
      /// </summary>
      private static StreamAttributeIdentifier GetCustomAttribute(string name, object value)
      {
         lock (_lock)
         {
            StreamAttributeIdentifier attribute;
            // This key comparison is ordinal and case-sensitive, unlike the known-name index.
            if (_customAttributes.TryGetValue(name, out attribute))
            {
               return attribute;
            }

            attribute = new StreamAttributeIdentifier(StreamAttribute.Custom, name, value?.GetType() ?? typeof(string));
            _customAttributes.Add(name, attribute);
            return attribute;
         }
      }

      /// <summary>
      /// Gets a <see cref="StreamAttributeIdentifier"/> instance corresponding to the specified
      /// <see cref="StreamAttribute"/> enumeration value.
      /// </summary>
      /// <param name="attribute">The <see cref="StreamAttribute"/> enumeration value.</param>
      /// <returns>The <see cref="StreamAttributeIdentifier"/> instance that corresponds to
      /// <paramref name="attribute"/>.</returns>
      public static StreamAttributeIdentifier GetAttributeIdentifier(this StreamAttribute attribute)
      {
         // Same minus-one indexing as the static constructor. Custom, or any value outside the
         // table, throws IndexOutOfRangeException or returns a null slot; custom attributes must
         // go through GetCustomAttribute instead.
         return _knownAttributes[(int)attribute - 1];
      }

      /// <summary>
      /// Gets the <see cref="StreamAttributeIdentifier"/> that represents the attribute with the specified native
      /// attribute name.
      /// </summary>
      /// <param name="attributeName">The attribute name for which to lookup an identity.</param>
      /// <param name="attribute">On return, contains the associated attribute identity instance if the attribute
      /// name is known; otherwise <c>null</c>.</param>
      /// <returns><c>true</c> if <paramref name="attributeName"/> identifies a known attribute; otherwise
      /// <c>false</c>.
      /// </returns>
      public static bool TryGetAttributeIdentifier(string attributeName, out StreamAttributeIdentifier attribute)
      {
         StreamAttributeIdentifier value;
         // Only known attributes are searched; registered custom names are not found. A null name
         // throws ArgumentNullException from SortedList.
         if (_nameIndex.TryGetValue(attributeName, out value))
         {
            attribute = value;
            return true;
         }

         attribute = null;
         return false;
      }

      /// <summary>
      /// Lazily yields each entry of the table, skipping any entry whose identifier appears in
      /// filter. A null filter means nothing is excluded. The table must stay alive until the
      /// enumeration completes.
      /// </summary>
      internal static IEnumerable<KeyValuePair<StreamAttributeIdentifier, object>> ToEnumerable(
         this IVariantTable table, HashSet<StreamAttributeIdentifier> filter = null)
      {
         if (filter == null)
         {
            filter = new HashSet<StreamAttributeIdentifier>();
         }
         var count = table.Count;
         for (var i = 0; i < count; i++)
         {
            int id;
            object value;
            table.GetStreamAttributeByIndex(i, out id, out value);

            // An entry whose value is a status, not data, is left out entirely.
            if (value is PIStatus)
            {
               continue;
            }

            // Convert the numeric ID into type information, or create unknown types on the fly as needed.
            StreamAttributeIdentifier attribute;
            if ((StreamAttribute)id == StreamAttribute.Custom)
            {
               var key = table.GetKeyByIndex(i);
               attribute = GetCustomAttribute(key, value);
            }
            else
            {
               attribute = ((StreamAttribute)id).GetAttributeIdentifier();
            }

            if (!filter.Contains(attribute))
            {
               // The point type value is cast to its enum so callers see the typed value, not the
               // raw integer.
               yield return new KeyValuePair<StreamAttributeIdentifier, object>(attribute, (StreamAttribute)id == StreamAttribute.PointType ? (object)(PointType)value : value);
            }
         }
      }

      /// <summary>
      /// These caches are filled without a lock. A race only stores the same shared instance twice,
      /// because the known table is fixed after the static constructor.
      /// </summary>
      private static StreamAttributeIdentifier _pointType;

      internal static StreamAttributeIdentifier PointTypeAttribute => _pointType ?? (_pointType = GetAttributeIdentifier(StreamAttribute.PointType));

      private static StreamAttributeIdentifier _pointId;

      internal static StreamAttributeIdentifier PointIdAttribute => _pointId ?? (_pointId = GetAttributeIdentifier(StreamAttribute.ID));

      private static StreamAttributeIdentifier _tag;

      internal static StreamAttributeIdentifier TagNameAttribute => _tag ?? (_tag = GetAttributeIdentifier(StreamAttribute.Tag));

      private static StreamAttributeIdentifier _newTag;

      internal static StreamAttributeIdentifier NewTagNameAttribute => _newTag ?? (_newTag = GetAttributeIdentifier(StreamAttribute.NewTag));

      private static StreamAttributeIdentifier _step;

      internal static StreamAttributeIdentifier StepAttribute => _step ?? (_step = GetAttributeIdentifier(StreamAttribute.Step));

      private static StreamAttributeIdentifier _future;

      internal static StreamAttributeIdentifier FutureAttribute => _future ?? (_future = GetAttributeIdentifier(StreamAttribute.Future));

      private static StreamAttributeIdentifier _pointSource;

      internal static StreamAttributeIdentifier PointSourceAttribute => _pointSource ?? (_pointSource = GetAttributeIdentifier(StreamAttribute.PointSource));
   }

   public class StreamAttributeSet : IReadOnlyDictionary<StreamAttributeIdentifier, object>
   {
      private readonly Dictionary<StreamAttributeIdentifier, object> _attributeSet;

      /// <summary>
      /// Duplicate identifiers in the input throw ArgumentException from ToDictionary.
      /// </summary>
      private StreamAttributeSet(IEnumerable<KeyValuePair<StreamAttributeIdentifier, object>> attrSet)
      {
         _attributeSet = attrSet.ToDictionary(attr => attr.Key, attr => attr.Value);
      }

      /// <summary>
      /// Gets the attribute set associated with a specific point. The attribute set is created using the
      /// supplied factory function.
      /// </summary>
      /// <param name="channel">The <see cref="ClientChannel"/> to be used to contact the PI Network Manager Service.</param>
      /// <param name="name">The name of the point to match.</param>
      /// <param name="factory">The factory function used to create the attribute set.</param>
      /// <returns>The attribute set, or <c>null</c> if there is no exact match for <paramref name="name" />.</returns>
      /// <exception cref="PIException">An error occurred on the PI Server while performing a remote operation.</exception>
      /// <exception cref="ArgumentNullException"><paramref name="channel"/> is <c>null</c>, or <paramref name="name"/> is <c>null</c>.</exception>
      /// <exception cref="ArgumentException"><paramref name="name"/> was empty, or contained only white spaces.</exception>
      public static T GetAttributeSet<T>(ClientChannel channel, string name, Func<IEnumerable<KeyValuePair<StreamAttributeIdentifier, object>>, T> factory)
      {
         if (channel == null)
         {
            throw new ArgumentNullException(Nonlocalizable.Channel);
         }
         if (name == null)
         {
            throw new ArgumentNullException(Nonlocalizable.Name);
         }
         if (string.IsNullOrWhiteSpace(name))
         {
            throw new ArgumentException(Localizable.StringEmptyOrWhiteSpace, Nonlocalizable.Name);
         }

         using (var handle = new OperationHandle(channel, PIObjectType.User, true))
         {
            IVariantTableTable results;
            // Errors are reported on the handle, not thrown, so the check below must come before
            // the results are used.
            ServiceOperationFactory.Operations.GetPointAttributeSets(handle, name, false, false, out results);
            try
            {
               if (handle.Error != null)
               {
                  throw handle.Error;
               }

               if (factory == null)
               {
                  // With a null factory the server is still queried and its errors still surface,
                  // but default(T) is returned.
                  return default(T);
               }
               if (results.Count == 0)
               {
                  return default(T);
               }

               // Single throws if the server returns more than one match for the name.
               var entry = results.Single();
               using (var result = entry.Value)
               {
                  // The factory must fully consume the lazy enumeration before returning, because
                  // the entry is disposed right after.
                  return factory(result.ToEnumerable(null));
               }
            }
            finally
            {
               results.Dispose();
            }
         }
      }

      /// <summary>
      /// Gets the set of attributes associated with a specific point, organized as a dictionary instance.
      /// </summary>
      /// <param name="channel">The <see cref="ClientChannel"/> to be used to contact the PI Network Manager Service.</param>
      /// <param name="name">The fully-qualified name of the point.</param>
      /// <returns>A dictionary of attributes (and corresponding values), or <c>null</c>, if there is no exact match for
      /// <paramref name="name" />.</returns>
      public static StreamAttributeSet GetAttributes(ClientChannel channel, string name)
      {
         return GetAttributeSet(channel, name, attrSet => new StreamAttributeSet(attrSet));
      }

      /// <summary>
      /// Gets the attribute sets, keyed by point name, for all PI Points that match the specified name, using the
      /// specified factory function to create the attribute set.
      /// </summary>
      /// <param name="channel">The <see cref="ClientChannel"/> to be used to contact the PI Network Manager Service.</param>
      /// <param name="factory">The factory function used to create the attribute set for each point.</param>
      /// <exception cref="ArgumentNullException"><paramref name="channel"/> is <c>null</c>.</exception>
      /// <exception cref="PIException">An error occurred on the PI Server while performing a remote operation.</exception>
      public static IEnumerable<KeyValuePair<string, T>> GetAttributeSets<T>(ClientChannel channel, Func<IEnumerable<KeyValuePair<StreamAttributeIdentifier, object>>, T> factory)
      {
         if (channel == null)
         {
            throw new ArgumentNullException(Nonlocalizable.Channel);
         }

         // Because this is an iterator, nothing runs until enumeration starts, including the null
         // channel check's exception. The handle and the results stay open until the caller
         // finishes or disposes the enumerator.
         using (var handle = new OperationHandle(channel, PIObjectType.User, true))
         {
            IVariantTableTable results;
            // Every point is requested through the wildcard name.
            ServiceOperationFactory.Operations.GetPointAttributeSets(handle, Nonlocalizable.Wildcard, false, false, out results);
            try
            {
               if (handle.Error != null)
               {
                  throw handle.Error;
               }
               if (factory == null)
               {
                  yield break;
               }

               foreach (var entry in results)
               {
                  using (var result = entry.Value)
                  {
                     // Each entry is disposed right after its factory call, so the factory must
                     // not keep the lazy sequence it receives.
                     yield return new KeyValuePair<string, T>(entry.Key, factory(result.ToEnumerable(null)));
                  }
               }
            }
            finally
            {
               results.Dispose();
            }
         }
      }

      public static IReadOnlyDictionary<string, StreamAttributeSet> GetAttributeSets(ClientChannel channel)
      {
         // ToDictionary enumerates everything at once, so all handles are released before
         // returning. A duplicate point name throws.
         return GetAttributeSets(channel, attrs => new StreamAttributeSet(attrs)).ToDictionary(entry => entry.Key, entry => entry.Value);
      }

      public IEnumerator<KeyValuePair<StreamAttributeIdentifier, object>> GetEnumerator()
      {
         return _attributeSet.GetEnumerator();
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
         return GetEnumerator();
      }

      public int Count => _attributeSet.Count;

      public bool ContainsKey(StreamAttributeIdentifier key)
      {
         return _attributeSet.ContainsKey(key);
      }

      public bool TryGetValue(StreamAttributeIdentifier key, out object value)
      {
         object v;
         if (_attributeSet.TryGetValue(key, out v))
         {
            value = v;
            return true;
         }
         // Sets value to null on a miss, as IReadOnlyDictionary requires.
         value = null;
         return false;
      }

      public object this[StreamAttributeIdentifier key] => _attributeSet[key];

      public IEnumerable<StreamAttributeIdentifier> Keys => _attributeSet.Keys;

      public IEnumerable<object> Values => _attributeSet.Values;
   }
}
