using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.Xml;

using OSIsoft.AF.Service;
using OSIsoft.AF.Support;

using Res = OSIsoft.AF.Properties.Resources;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// Represents a value for an <see cref="AFEnumerationSet"/> in the AF Model.
    /// </summary>
    [Serializable]
    public sealed class AFEnumerationValue : AFObject, IAFNamedObject, IAFObjectDescription, IComparable<AFEnumerationValue>, IConvertible, IEquatable<AFEnumerationValue>
    {
        string _shortName;
        string _description;
        AFEnumerationValue _parent;
        int _enumValue;
        AFEnumerationValues _values;

        // XML
        private const string XML_DESCRIPTION_COL = "Description";

        // CSV
        internal const string CSV_OBJECT_TYPE = "Enumeration";
        internal const string CSV_VALUE_COL = "EnumerationValue";
        internal const string CSV_DESCRIPTION_COL = "Description";
        private static StringDictionary _csvColNameDictionary = null; // Set in CsvColumnDictionary

        internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            dcEnumerationValue evHeader = new dcEnumerationValue();
            base.GetChanges(changes, evHeader, parentCollection, idx);

            evHeader.Description = _description;
            evHeader.Value = _enumValue;

            // Add to the enumeration set's value list
            (changes as dcEnumerationSet).EnumerationValueList.Add(evHeader);
        }

        internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
        {
            bool changed = base.UpdateHeaderImplementation(data, header);

            dcEnumerationValue ev = header as dcEnumerationValue;
            if (ev != null)
            {
                // The description comparison ignores case, so a server value that differs only in
                // case does not count as a change and is not copied.
                if (!AFSupport.StringCompare(_description, ev.Description, true))
                {
                    SetBool(ref changed);
                    _description = ev.Description;
                }

                // A value change from the server is applied directly, without the duplicate check
                // done by the Value setter.
                if (_enumValue != ev.Value)
                {
                    SetBool(ref changed);
                    var oldValue = _enumValue;
                    _enumValue = ev.Value;

                    // The collection indexes values by their integer, so it must be told the old
                    // value to re-key this item. Skipping this leaves lookups by value pointing at
                    // the stale key.
                    ParentCollection<AFEnumerationValues>().ChangeItemValue(this, oldValue);
                }
            }

            return changed;
        }

        internal void ClearValues()
        {
            _values = null; // Force reload
        }

        /// <summary>
        /// Derives the parent and short name from a hierarchical name split at the last '|'. For
        /// "A|B|C" the parent is the value named "A|B" and the short name is "C". Returns true only
        /// when the parent or the short name actually changed.
        /// </summary>
        internal bool UpdateHierarchicalEnumValue()
        {
            if (EnumerationSet.IsPIStateSet)
                return false;

            int index = Name.LastIndexOf('|');

            // There is no '|', or the name starts with '|' (index 0), so the value is treated as
            // flat and any earlier parent link is dropped.
            if (index <= 0)
                return ClearHierarchicalEnumValue();

            string parentName = Name.Substring(0, index);
            AFEnumerationValue newParent = EnumerationSet[parentName];

            // The parent may not be loaded yet, or may be renamed later. Flagging the set lets a
            // later rename resolve every value again, and until then this value stays flat.
            if (newParent == null)
            {
                EnumerationSet.HasUnresolvedParentHierarchicalEnumValue = true;
                return ClearHierarchicalEnumValue();
            }

            bool changed = false;

            if (!newParent.Equals(_parent))
            {
                SetBool(ref changed);
                _parent = newParent;
            }

            string newShortName = Name.Substring(index + 1);

            if (!AFSupport.StringCompare(newShortName, _shortName, false))
            {
                SetBool(ref changed);
                _shortName = newShortName;
            }

            // The cached children depend on the hierarchy, so they are reloaded on the next access
            // to Values.
            ClearValues();

            return changed;
        }

        private bool ClearHierarchicalEnumValue()
        {
            bool changed = false;

            if (_parent != null)
            {
                SetBool(ref changed);
                _parent = null;
            }

            // The short name is cleared even when there was no parent, and this alone is not
            // reported as a change. ShortName then falls back to the full Name.
            _shortName = null;
            ClearValues();

            return changed;
        }

        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.EnumerationValue; }
        }

        internal sealed override AFName StorageForName { get; set; }

        internal override bool StorageForIsDeleted { get; set; }

        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        #region Constructors

        /// <summary>
        /// Initializes a new <see cref="AFEnumerationValue"/> having the specified name and value.
        /// </summary>
        /// <param name="name">
        /// The name to assign to the new <see cref="AFEnumerationValue"/>.
        /// </param>
        /// <param name="value">
        /// The integer value to assign to the new <see cref="AFEnumerationValue"/>.
        /// </param>
        public AFEnumerationValue(string name, int value) : this(AF.Support.AFGuid.NewGuid(AFIdentity.EnumerationValue, null), name, value, null) { }

        internal AFEnumerationValue(Guid id, string name, int value, AFEnumerationSet stateSet = null)
            : base(id)
        {
            // The name is trimmed before it is stored, but validation runs on the untrimmed
            // argument, so control characters in leading or trailing whitespace still throw.
            StorageForName = AFName.Create(AFSupport.TrimString(name));
            ValidateName(name);

            Initialize(value);

            EnumerationSet = stateSet;
        }

        internal AFEnumerationValue(AFCollection parentCollection, Guid id, string name, bool inLoad)
            : base(parentCollection, id)
        {
            StorageForName = AFName.Create(this, AFSupport.TrimString(name), inLoad);
            ValidateName(name);
            InitializeParentCollection(parentCollection);
        }

        internal void InitializeParentCollection(AFCollection parentCollection)
        {
            AFEnumerationValues col = parentCollection as AFEnumerationValues;

            if (col != null)
                EnumerationSet = col.EnumerationSet;
        }

        /// <summary>
        /// Only control characters are rejected here. Null or empty names pass, and uniqueness is
        /// checked against the collection elsewhere.
        /// </summary>
        internal static void ValidateName(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                foreach (char c in name)
                {
                    if (char.IsControl(c))
                        throw new ArgumentException(AFSupport.FormatString(Res.ERR_CONTROL_CHARACTER_NOT_ALLOWED_IN_NAME, name), nameof(name));
                }
            }
        }

        internal void Initialize(int enumValue)
        {
            _enumValue = enumValue;
        }

        #endregion

        #region IComparable<AFEnumerationValue> Comparison/Equality Members

        /// <summary>
        /// Orders by integer value first, then by name ignoring case under the current culture.
        /// Equals instead uses an ordinal comparison, so ordering and equality can differ for
        /// culture-specific names.
        /// </summary>
        int IComparable<AFEnumerationValue>.CompareTo(AFEnumerationValue other)
        {
            if (other == null)
                return 1;

            int compare = Value.CompareTo(other.Value);
            if (compare != 0)
                return compare;

            return string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">
        /// An <see cref="AFEnumerationValue"/> to compare the current value to.
        /// </param>
        /// <returns>
        /// Returns true if this instance of <see cref="AFEnumerationValue"/> has the same value of the name and value and is in the same type as <paramref name="other"/>.
        /// </returns>
        public bool Equals(AFEnumerationValue other)
        {
            if (other == null)
                return false;

            // Equality compares Value and Name only, not ID or owning set, so values with the same
            // name and integer in different sets are equal.
            return this.Value == other.Value && this.Name.Equals(other.Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to the current <see cref="AFEnumerationValue"/>.
        /// </summary>
        /// <remarks>
        /// If a null reference (Nothing in Visual Basic) is passed, this method returns false.
        /// Returns true if this instance of <see cref="AFEnumerationValue"/> has the same value of the name and value and is in the same type as <paramref name="obj"/>.
        /// </remarks>
        /// <param name="obj">
        /// The <see cref="object"/> to compare to the current <see cref="AFEnumerationValue"/>.
        /// </param>
        /// <returns>
        /// True if the specified <see cref="object"/> is equal to the current <see cref="AFEnumerationValue"/>; otherwise, false.
        /// </returns>
        public override bool Equals(Object obj)
        {
            return this.Equals(obj as AFEnumerationValue);
        }

        /// <summary>
        /// GetHashCode implementation is to be consistent w/ its Equals implementation.
        /// </summary>
        /// <returns>
        /// A hash code for the current AFEnumerationValue. 
        /// </returns>
        [DebuggerStepThrough]
        public override int GetHashCode()
        {
            // The name's hash ignores case, as Equals does, so "On" and "ON" with the same value
            // hash alike.
            return AFSupport.CombineHashCodes(this.Value.GetHashCode(), StringComparer.OrdinalIgnoreCase.GetHashCode(this.Name));
        }

        //--------------------------------------------------------
        // GetTypeCode
        //--------------------------------------------------------
        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Int32;
        }

        //--------------------------------------------------------
        // ToDecimal
        //--------------------------------------------------------
        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(this.Value, provider);
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            return Convert.ToBoolean(this.Value, provider);
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            return Convert.ToByte(this.Value, provider);
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            return Convert.ToChar(this.Value, provider);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            return Convert.ToDateTime(this.Value, provider);
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            return Convert.ToDouble(this.Value, provider);
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16(this.Value, provider);
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            return Convert.ToInt32(this.Value, provider);
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64(this.Value, provider);
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            return Convert.ToSByte(this.Value, provider);
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle(this.Value, provider);
        }

        string IConvertible.ToString(IFormatProvider provider)
        {
            // Converting to string yields the name rather than the number, while every other
            // conversion uses the integer Value.
            return this.Name;
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            return Convert.ChangeType(this.Value, conversionType, provider);
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            return Convert.ToUInt16(this.Value, provider);
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(this.Value, provider);
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64(this.Value, provider);
        }

        /// <summary>
        /// Tests for equality.
        /// </summary>
        /// <param name="lhs">
        /// The first <see cref="AFEnumerationValue"/> to compare.
        /// </param>
        /// <param name="rhs">
        /// The second <see cref="AFEnumerationValue"/> to compare.
        /// </param>
        /// <returns>
        /// True if <paramref name="lhs"/> is equal to <paramref name="rhs"/>; otherwise, false.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator ==(AFEnumerationValue lhs, AFEnumerationValue rhs)
        {
            // Null on both sides counts as equal. Otherwise this defers to Equals, which returns
            // false for a null right-hand side.
            if (object.ReferenceEquals(lhs, null))
                return object.ReferenceEquals(rhs, null);
            else
                return lhs.Equals(rhs);
        }

        /// <summary>
        /// Tests for inequality.
        /// </summary>
        /// <param name="lhs">
        /// The first <see cref="AFEnumerationValue"/> to compare.
        /// </param>
        /// <param name="rhs">
        /// The second <see cref="AFEnumerationValue"/> to compare.
        /// </param>
        /// <returns>
        /// True if <paramref name="lhs"/> is not equal to <paramref name="rhs"/>; otherwise, false.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator !=(AFEnumerationValue lhs, AFEnumerationValue rhs)
        {
            if (object.ReferenceEquals(lhs, null))
                return !object.ReferenceEquals(rhs, null);
            else
                return !lhs.Equals(rhs);
        }

        #endregion

        #region IAFPath Members

        /// <exclude/>
        /// <summary>
        /// Returns a string that can be used in client code to re-generate the value that called it.
        /// </summary>
        public override string Persist()
        {
            // Only dynamic values (no PISystem and not a PI state set value) need a custom chunk;
            // the rest use the standard persistence.
            if (!IsDynamic)
                return base.Persist();

            // Dynamic one
            string value = InvariantCultureFormat("{0}\\{1}", 2, PersistPath(true)); // Need IDThenName

            return AFGlobalRestorer.CreatePersistenceChunk("648CC2FA-790A-4B11-AA9C-C2BB99C50827", value);
        }

        #endregion

        /// <summary>
        /// Builds a deterministic ID for a state value from the set ID. The same set ID and state
        /// value always give the same Guid, so reloading a state set reproduces the same value IDs.
        /// </summary>
        internal static Guid CreateUniqueStateId(Guid setId, long stateValue)
        {
            byte[] idBytes = setId.ToByteArray();

            byte[] identityBytes = BitConverter.GetBytes((Int16)51);
            Array.Reverse(identityBytes); // BitConverter is little-endian, Guids are big-endian

            byte[] valueBytes = BitConverter.GetBytes((Int16)stateValue);
            Array.Reverse(valueBytes);

            // Replace bytes of the GUID with the state identity and value
            for (int i = 8; i < 10; i++)
                idBytes[i] = identityBytes[i - 8];

            // Overwrite the last two GUID bytes (14 and 15) with the big-endian low 16 bits of the
            // state value. The cast to Int16 truncates, so values that differ only above bit 15
            // produce the same ID, e.g. 65537 and 1 both become 0x0001.
            for (int i = 14; i < idBytes.Length; i++)
                idBytes[i] = valueBytes[i - 14];

            return new Guid(idBytes);
        }

        /// <summary>
        /// Produces "name\description\value". With isPersistPath it encodes ID-then-name; otherwise
        /// it writes "ID;Name". For example, value 3 with an empty description ends in "\\3".
        /// </summary>
        private string PersistPath(bool isPersistPath = false)
        {
            // Encoded name of self
            string myName;

            if (isPersistPath)
                myName = AFGlobalRestorer.EscapeString(EncodeName(AFEncodeType.IDThenName, false));
            else
            {
                myName = InvariantCultureFormat("{0}{1}{2}", EncodeName(AFEncodeType.ID, false), ';', AFGlobalRestorer.EscapeString(EncodeName(AFEncodeType.Name, false)));
            }

            // Encoded name of description
            string myDescription = AFGlobalRestorer.EscapeString(Description);

            // Encoded Value
            int encodedValue = Value;

            // Create the string now
            return InvariantCultureFormat("{0}\\{1}\\{2}", myName, myDescription, encodedValue);
        }


        #region AFNamedObject Members

        /// <summary>
        /// Name of the <see cref="AFEnumerationValue"/>.
        /// </summary>
        /// <remarks>
        /// Use the <see cref="ShortName"/> property to remove the hierarchical parent component of the enumeration value's name, if applicable.
        /// </remarks>
        /// <exception cref="OSIsoft.AF.PISystemExceptions.ServerRequestException">
        /// A general error is thrown if the enumeration value name or value is not unique within the parent enumeration set.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// An invalid name was provided as an argument.
        /// </exception>
        /// <exception cref="System.NotSupportedException">
        /// Exception thrown when the name of a state enumeration set value is changed.
        /// </exception>
        public string Name
        {
            [DebuggerStepThrough]
            get { return MyName; }

            set
            {
                MyName = value;
            }
        }

        /// <inherit/>
        internal override string MyName
        {
            set
            {
                // If we are in a dynamic state set, there is no database, yet CheckWritePermission
                // will still attempt to check the database, so need to prevent that here as name change should be permitted
                if (PISystem == null && !IsPIStateSetValue)
                    CheckWritePermission();

                // Need sink name here too for bubbling at the highest level
                bool anyEventConnection = InitEventItems();

                try
                {
                    base.MyName = value;

                    // Renaming a parent must cascade to its children's names, and the value's own
                    // parent link is then re-derived from the new name.
                    if (!IsPIStateSetValue && EnumerationSet != null)
                    {
                        UpdateChildNames(false);

                        // If any value in the set still has an unresolved parent, the whole set is
                        // re-scanned, because this rename may supply that missing parent.
                        if (EnumerationSet.HasUnresolvedParentHierarchicalEnumValue)
                            EnumerationSet.UpdateAllHierarchicalEnumValues();
                        else
                            UpdateHierarchicalEnumValue();
                    }
                }
                finally
                {
                    // Events are raised in finally so listeners are notified even when the rename
                    // throws partway through.
                    RaiseEventItems(anyEventConnection);
                }
            }
        }

        /// <see cref="Name"/>
        private void UpdateChildNames(bool updateThisName = true)
        {
            // This is basically a "save" to update child names. Just change the name now.
            if (updateThisName && Parent != null)
                base.MyName = Parent.Name + "|" + ShortName;

            foreach (var value in Values)
                value.UpdateChildNames();
        }

        /// <summary>
        /// Name of the <see cref="AFEnumerationValue"/> without the parent name if the value has a parent and the name is hierarchical.
        /// </summary>
        /// <remarks>
        /// If the AFEnumerationValue doesn't have a parent the full name is returned.
        /// </remarks>
        /// <exception cref="OSIsoft.AF.PISystemExceptions.ServerRequestException">
        /// A general error is thrown if the enumeration value name or value is not unique within the parent enumeration set.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// An invalid name was provided as an argument.
        /// </exception>
        /// <exception cref="System.NotSupportedException">
        /// Exception thrown when the name of a state enumeration set value is changed.
        /// </exception>
        public string ShortName
        {
            // With no hierarchical parent, the short name is the full name.
            get { return _shortName ?? Name; }
            set
            {
                if (Parent == null)
                {
                    Name = value;
                    return;
                }

                // Inside a hierarchy, a short name containing '|' would create a different parent
                // path, so it is rejected.
                if (!string.IsNullOrEmpty(value) && value.IndexOf('|') >= 0)
                    throw new ArgumentException(AFSupport.FormatString(Res.ERR_INVALID_CHARACTER_IN_NAME, "|", value, "|"), nameof(value));

                Name = Parent.Name + "|" + value;
            }
        }
        #endregion

        #region IAFObjectDescription Members

        /// <summary>
        /// Description of this <see cref="AFEnumerationValue"/>.
        /// </summary>
        /// <exception cref="ArgumentException">
        /// A description contained invalid characters.
        /// </exception>
        /// <exception cref="System.NotSupportedException">
        /// Exception thrown when part of *PI State* <see cref="AFEnumerationSet"/>.
        /// </exception>
        public string Description
        {
            [DebuggerStepThrough]
            get { return NonNullString(_description); }

            set
            {
                if (IsPIStateSetValue)
                    throw new System.NotSupportedException(Res.ERR_CANNOT_SET_DESCRIPTION_ON_STATE_SET);

                // Setting an unchanged description does nothing: no validation, no check-out and
                // no events.
                if (Description != value)
                {
                    ValidateDescription(value);

                    // Need sink name here too for bubbling at the highest level
                    bool anyEventConnection = InitEventItems();

                    try
                    {
                        // Only dynamic values, or values not yet attached to a system, check
                        // permissions here; others rely on the check-out.
                        if (PISystem == null)
                            CheckWritePermission();

                        AutoCheckOut(null, false, true, true, true);
                        _description = value;
                    }
                    finally
                    {
                        RaiseEventItems(anyEventConnection);
                    }
                }
            }
        }

        #endregion

        #region IAFDatabase Members

        /// <summary>
        /// The <see cref="AFDatabase">AFDatabase</see> context in which this AFEnumerationValue exists.
        /// </summary>
        public AFDatabase Database
        {
            [DebuggerStepThrough]
            get { return MyDatabase; }
        }

        #endregion

        public AFEnumerationSet EnumerationSet { get; internal set; }

        /// <summary>
        /// Parent <see cref="AFEnumerationValue"/>.
        /// </summary>
        /// <exception cref="ArgumentException">
        /// The object has a different parent enumeration set.
        /// </exception>
        /// <exception cref="System.NotSupportedException">
        /// Exception thrown when part of *PI State* <see cref="AFEnumerationSet"/>.
        /// </exception>
        public AFEnumerationValue Parent
        {
            get { return _parent; }
            set
            {
                if (IsPIStateSetValue)
                    throw new System.NotSupportedException(Res.ERR_CANNOT_SET_PARENT_ON_STATE_SET);

                if (Parent != value)
                {
                    // A parent must belong to the same enumeration set, because the parent is
                    // resolved by name within that set.
                    if (value != null && value.EnumerationSet != EnumerationSet)
                        throw new ArgumentException(Res.ERR_PARENT_DIFFERENT_ENUMSET, CSV_PARENT_COL);

                    AFEnumerationValue oldParent = _parent;

                    try
                    {
                        // Both the new parent's and the old parent's cached child lists become
                        // stale and must be reloaded.
                        AFEnumerationValue oldEnumValue = _parent; // For resetting cache
                        _parent = value;

                        if (value == null)
                            Name = ShortName;
                        else
                            Name = value.Name + "|" + ShortName;

                        // Clear cache
                        if (_parent != null)
                            _parent.ClearValues();

                        // Old parent is different, notify it too
                        if (oldEnumValue != null)
                            oldEnumValue.ClearValues();
                    }
                    catch
                    {
                        // If the rename fails (for example a duplicate name), the parent link is
                        // restored so the parent and the name stay consistent.
                        _parent = oldParent;
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// The integer value of this <see cref="AFEnumerationValue"/>.
        /// </summary>
        /// <exception cref="System.ArgumentException">
        /// An <see cref="AFEnumerationValue"/> with the specified value already existed in this <see cref="AFEnumerationSet"/>.
        /// </exception>
        public int Value
        {
            [DebuggerStepThrough]
            get { return _enumValue; }

            set
            {
                if (Value != value)
                {
                    // Need sink name here too for bubbling at the highest level
                    bool anyEventConnection = InitEventItems();

                    try
                    {
                        // Values attached to a system, or belonging to a state set, must stay
                        // unique within the collection and be re-keyed there. Dynamic values are
                        // only permission-checked.
                        if (PISystem != null || IsPIStateSetValue)
                        {
                            AFEnumerationValues col = ParentCollection<AFEnumerationValues>();

                            // The duplicate check runs before the check-out and assignment, so a
                            // conflicting value leaves this object unchanged.
                            AFEnumerationValue found = col.GetByValue(value); // With hierarchical names, there could be dups
                            if (found != null)
                                throw new ArgumentException(AFSupport.FormatString(Res.ERR_ENUMVALUE_DUPLICATE, FriendlyName(true, false), value, found));

                            AutoCheckOut(null, false, true, true, true);
                            int oldValue = Value;
                            _enumValue = value;

                            col.ChangeItemValue(this, oldValue);
                        }
                        else
                        {
                            CheckWritePermission();
                            _enumValue = value;
                        }
                    }
                    finally
                    {
                        RaiseEventItems(anyEventConnection);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the sub-values of this <see cref="AFEnumerationValue"/>.
        /// </summary>
        public AFEnumerationValues Values
        {
            get
            {
                // Loaded lazily and cached. ClearValues sets this to null so the next read reloads
                // it. This requires EnumerationSet to be non-null.
                if (_values == null)
                    _values = EnumerationSet.LoadEnumerationValues(this);

                return _values;
            }
        }

        private bool IsDynamic
        {
            get { return PISystem == null && !IsPIStateSetValue; }
        }

        internal bool IsPIStateSetValue
        {
            get { return EnumerationSet?.IsPIStateSet ?? false; }
        }

        /// <exclude/>
        protected override void ValidateNameInParentCollection(string newName)
        {
            // Dynamic values and state set values skip the collection's name-uniqueness check.
            if (!IsDynamic && !IsPIStateSetValue)
                this.ValidateName<AFEnumerationValue>(ParentCollection<AFEnumerationValues>(), newName, "name");
        }

        /// <exclude/>
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            AFEnumerationValues col = ParentCollection<AFEnumerationValues>();

            if (col != null)
                col.ChangeItemName(this, newName);
        }

        /// <exclude/>
        internal override string FullPathName(AFEncodeType encodeType, AFObject relativeTo, bool inLoad, bool checkInverseRelativity, Stack<AFObject> recurseList)
        {
            // Outside friendly names, dynamic values in a set that is not a system state set are
            // written inline with ID, name, description and value, because they cannot be resolved
            // by path.
            if (encodeType != AFEncodeType.FriendlyName && IsDynamic && !AFEnumerationSet.IsSystemStateSet(EnumerationSet))
                return InvariantCultureFormat("{0}[{1}]", AFIdentity.EnumerationValue, PersistPath(false)); // Need IDAndName

            return base.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, recurseList);
        }

        internal override string GetEncodedName(AFEncodeType encodeType, bool inLoad)
        {
            string name = base.GetEncodedName(encodeType, inLoad);

            // Special case for CSV so the enumeration value can be parsed properly from CSV file
            // Extra quotation marks are allowed without quotation for most Xml paths if there's no special
            // character.
            if (encodeType != AFEncodeType.FriendlyName)
            {
                // Names with path special characters, or starting with a quote or a dot, are
                // wrapped in double quotes with inner quotes doubled. For example, a"b becomes
                // "a""b".
                if (name.IndexOfAny(AFConstants.ANY_PATH_SPECIAL_CHARACTER) >= 0
                    || name.StartsWith("\"", StringComparison.Ordinal)
                    || name.StartsWith("'", StringComparison.Ordinal)
                    || name.StartsWith(".", StringComparison.Ordinal))
                {
                    name = "\"" + name.Replace("\"", "\"\"") + "\"";
                }
            }

            return name;
        }

        #region CSV columns

        private static StringDictionary CsvColumnDictionary
        {
            get
            {
                // Built lazily on first use. It maps XML column names to CSV column names.
                if (_csvColNameDictionary == null)
                {
                    _csvColNameDictionary = new StringDictionary();

                    _csvColNameDictionary[XML_DESCRIPTION_COL] = CSV_DESCRIPTION_COL;
                    _csvColNameDictionary[XML_VALUE_COL] = CSV_VALUE_COL;
                }
                return _csvColNameDictionary;
            }
        }

        internal static AFCsvColumns GetCsvColumns(bool isPIStateSet = false)
        {
            AFCsvColumns cols = AFObject.GetStandardCsvColumns(true);
            if (cols == null)
                cols = new AFCsvColumns();

            if (cols != null)
            {
                if (!isPIStateSet)
                {
                    cols.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, CSV_DESCRIPTION_COL,
                        Res.CSVCOL_DESC_DESCRIPTION,
                        typeof(AFEnumerationValue), typeof(string)));
                }

                cols.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, CSV_VALUE_COL,
                    Res.CSVCOL_DESC_ENUMERATION_VALUE,
                    typeof(AFEnumerationValue), typeof(Int32)));

                cols.SetType(typeof(AFEnumerationValue));
            }

            Debug.Assert(cols != null);
            return cols;
        }

        /// <exclude/>
        internal override void ExportCore(AFExportInfo exportInfo)
        {
            // Default core first
            base.ExportCore(exportInfo);

            bool writeDefaultValues = exportInfo.DefaultValues;

            // Attribute specific
            StringDictionary colNameDictionary = exportInfo.UseCSV
                ? CsvColumnDictionary
                : null;

            exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colNameDictionary, XML_VALUE_COL), Value.ToString(exportInfo.Culture));

            // Description is omitted for state set values, and omitted when empty unless default
            // values are requested.
            if (!IsPIStateSetValue && (!string.IsNullOrEmpty(Description) || writeDefaultValues))
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colNameDictionary, XML_DESCRIPTION_COL), Description);

            // Doing after attribute is set in case attribute constructor is called that requires attribute to be set...
            if (exportInfo.UseCSV)
            {
                if (EnumerationSet != null)
                {
                    exportInfo.ExportStringValue(CSV_PARENT_COL, EnumerationSet.Name);
                    exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, XmlConvert.ToString(EnumerationSet.ID));
                }

                // State set values are exported under the digital state identity with spaces
                // removed, not under their own identity.
                if (IsPIStateSetValue)
                    exportInfo.ExportStringValue(CSV_IDENTITY_COL, Res.ENUMExtra_AFIdentity_DigitalState.Replace(" ", string.Empty));
                else
                    exportInfo.ExportStringValue(CSV_IDENTITY_COL, Identity.ToString());

                // The CSV line is finished last, after the parent, unique ID and identity columns
                // have been written.
                exportInfo.ExportFinishCurrentLine(this);
            }
        }

        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
        {
            try
            {
                StringDictionary colNameDictionary = importInfo.UseCSV
                    ? CsvColumnDictionary
                    : null;

                // The name is assigned before the value, so a later failure on the value still
                // leaves the rename in effect.
                if (!string.Equals(Name, newName, StringComparison.Ordinal))
                    Name = newName;

                string tmpStr = nodeValues[AFCsvColumn.GetColumnName(colNameDictionary, XML_VALUE_COL)] as string;
                if (tmpStr != null)
                {
                    // Check system state string description appended in front
                    int space = tmpStr.IndexOf(' ');
                    if (space >= 0)
                        tmpStr = tmpStr.Substring(space + 1);

                    // This is parsed with the invariant culture even though export formats with
                    // exportInfo.Culture. Non-numeric text throws and is handled by the catch
                    // below.
                    Value = Convert.ToInt32(tmpStr, CultureInfo.InvariantCulture);
                }

                if (!IsPIStateSetValue)
                {
                    tmpStr = nodeValues[AFCsvColumn.GetColumnName(colNameDictionary, XML_DESCRIPTION_COL)] as string;

                    if (tmpStr != null)
                        Description = tmpStr;
                }
            }
            catch (Exception ex)
            {
                // Catchable errors are reported through progress events instead of aborting the
                // whole import. Other exceptions are rethrown.
                if (AFImportInfo.IsCatchableException(ex))
                {
                    // Raise only once
                    if (importInfo.RaiseProgressEvent(this, ex, true))
                        return;
                }
                else
                    throw;
            }
        }

        #endregion
    }
}
