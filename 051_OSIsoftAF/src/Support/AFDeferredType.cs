/*
 * Holds a value type and an optional type qualifier as serialized bytes and turns them back into
 * objects only when first read. The constructors that take a live Type serialize it at once and
 * check the bytes against a 1024 limit. The byte-array constructor keeps only bytes, so ValueType,
 * ValueTypeQualifier and IsValueTypeQualifierInvalid go through LoadType, which deserializes both
 * using the lookup's deserialization context. Equality and hashing use only the lookup and the
 * stored bytes, so they never force deserialization. The static helpers reconcile a type and a
 * qualifier when one of them changes.
 */
using System;

namespace OSIsoft.AF.Support
{
	/// <summary>
	/// Represents a data type deferred until it first needs to be accessed.
	/// </summary>
	internal sealed class AFDeferredType : IEquatable<AFDeferredType>
	{
		#region Construction

		public AFDeferredType(AFDeferredTypeLookup lookup, Type type, bool supportsInvariantTypeSerialize)
		{
			_lookup = lookup;
			_type = type;

			if ((_type != null))
			{
				_serializedType = AFSerialize.BinaryTypeSerialize(type, supportsInvariantTypeSerialize);
				AFObject.ValidateSerializedByteArray("Type", type.ToString(), _serializedType, 1024);
			}
		}

		/// <summary>
		/// Chains to the type constructor first, so the type is serialized and set before the
		/// qualifier; because _type is then non-null, LoadType does nothing and the qualifier stays
		/// as given.
		/// </summary>
		public AFDeferredType(AFDeferredTypeLookup lookup, Type type, Object typeQualifier, bool supportsInvariantTypeSerialize)
			: this(lookup, type, supportsInvariantTypeSerialize)
		{
			_typeQualifier = typeQualifier;

			if (_typeQualifier != null)
			{
				_serializedTypeQualifier = AFSerialize.BinaryValueSerialize(typeQualifier);
				AFObject.ValidateSerializedByteArray("TypeQualifier", typeQualifier.ToString(), _serializedTypeQualifier, 1024);
			}
		}

		/// <summary>
		/// Leaves _type null, so the first property read triggers deserialization.
		/// </summary>
		public AFDeferredType(AFDeferredTypeLookup lookup, byte[] serializedType, byte[] serializedTypeQualifier)
		{
			_lookup = lookup;
			_serializedType = serializedType;
			_serializedTypeQualifier = serializedTypeQualifier;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// A non-null qualifier survives only for AFEnumerationValue or AFEnumerationValue[] when
		/// its exact runtime type is AFEnumerationSet. For example, switching to Int32 with an
		/// AFEnumerationSet qualifier returns null, while Object keeps any qualifier.
		/// </summary>
		public static Object ValidateTypeQualifierForNewType(Type newType, Object existingTypeQualifier)
		{
			if (newType == typeof(Object))
				return existingTypeQualifier;

			if (existingTypeQualifier != null)
			{
				if (((newType != typeof(Asset.AFEnumerationValue)) && (newType != typeof(Asset.AFEnumerationValue[]))) ||
					(existingTypeQualifier.GetType() != typeof(Asset.AFEnumerationSet)))
				{
					return null;
				}
			}

			return existingTypeQualifier;
		}

		/// <summary>
		/// An AFEnumerationSet qualifier turns any other type into AFEnumerationValue: Double
		/// becomes AFEnumerationValue, but Int32 or string is kept.
		/// </summary>
		public static Type ValidateTypeForNewTypeQualifier(Type existingType, Object newTypeQualifier)
		{
			if (newTypeQualifier == null)
				return existingType;

			if ((newTypeQualifier.GetType() == typeof(Asset.AFEnumerationSet)) &&
				(existingType != typeof(string)) && (existingType != typeof(Int16)) && (existingType != typeof(Int32)) &&
				(existingType != typeof(Int64)) && (existingType != typeof(Asset.AFEnumerationValue[])))
			{
				return typeof(Asset.AFEnumerationValue);
			}

			return existingType;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the lookup for this deferred type
		/// </summary>
		public AFDeferredTypeLookup Lookup
		{
			get { return _lookup; }
		}

		/// <summary>
		/// Gets the serialized type.
		/// </summary>
		public byte[] SerializedType
		{
			get { return _serializedType; }
		}

				/// <summary>
		/// Gets the serialized type qualifier.
		/// </summary>
		public byte[] SerializedTypeQualifier
		{
			get { return _serializedTypeQualifier; }
		}

		/// <summary>
		/// Gets the value type.
		/// </summary>
		public Type ValueType
		{
			get
			{
				LoadType();
				return _type;
			}
		}

		/// <summary>
		/// Gets an indication whether the value type qualifier is invalid
		/// </summary>
		public bool IsValueTypeQualifierInvalid
		{
			// Only a deleted AFObject qualifier counts as invalid; any other qualifier, or none,
			// gives false.
			get
			{
				LoadType();

				AFObject afobject = _typeQualifier as AFObject;
				if (afobject != null)
					return (afobject.IsDeleted == true);

				return (false);
			}
		}

		/// <summary>
		/// Gets the value type qualifier.
		/// </summary>
		public Object ValueTypeQualifier
		{
			// Hides a deleted AFObject qualifier as null, which also makes IsQualified false.
			get
			{
				LoadType();

				AFObject afobject = _typeQualifier as AFObject;
				if ((afobject != null) && (afobject.IsDeleted == true))
					return null;

				return _typeQualifier;
			}
		}
		
		/// <summary>
		/// Gets an indication of whether the type is qualified
		/// </summary>
		public bool IsQualified
		{
			get { return (ValueTypeQualifier != null); }
		}
		#endregion

		#region Equality
		/// <summary>
		/// Built only from the bytes Equals compares. For example, with no qualifier and a two-byte
		/// type, it is the negated hash of the second byte.
		/// </summary>
		public override int GetHashCode()
		{
			if (_serializedTypeQualifier == null)
			{
				if (_serializedType.Length == 1)
					return _serializedType[0].GetHashCode();

				if (_serializedType.Length == 2)
					return -_serializedType[1].GetHashCode();

				return (-_serializedType.Length).GetHashCode();
			}

			return (_serializedTypeQualifier.Length).GetHashCode();
		}

		public override bool Equals(Object obj)
		{
			return (Equals(obj as AFDeferredType));
		}

		public bool Equals(AFDeferredType other)
		{
			if (other == null)
				return (false);

			// The lookup is compared by reference, so equal bytes under different lookups are not
			// equal.
			return ((this._lookup == other.Lookup) &&
					(AFSupport.ArrayCompare<byte>(this._serializedType, other._serializedType) == true) &&
					(AFSupport.ArrayCompare<byte>(_serializedTypeQualifier, other._serializedTypeQualifier) == true));
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Double-checked locking: the unlocked check skips the lock once loaded, and the recheck
		/// stops a second thread from deserializing again.
		/// </summary>
		private void LoadType()
		{
			if (_type != null)
				return;

			lock (this)
			{
				if (_type != null)
					return;
				
				Type type = AFSerialize.BinaryTypeDeserialize(_serializedType);
				
				_typeQualifier = AFSerialize.BinaryValueDeserialize(_serializedTypeQualifier, _lookup.DeserializationContext);
				// Assigned after the qualifier, so any thread that sees a non-null _type also
				// finds _typeQualifier already set.
				_type = type;
			}
		}

		#endregion

		#region Member variables

		private readonly AFDeferredTypeLookup _lookup;
		private readonly byte[] _serializedType;
		private readonly byte[] _serializedTypeQualifier;

		/// <summary>
		/// Volatile so the unlocked check in LoadType sees a write made by another thread.
		/// </summary>
		private volatile Type _type;
		private Object _typeQualifier;
		
		#endregion
	}
}
