/*
 * Gives configuration entities a keyed identity and reflection-driven change handling, and keeps
 * them in sorted lists keyed by Uid. GetChanges, Update and Merge each walk the public instance
 * properties that pass IsDataMember. They recurse into properties that are IDirectoryEntity and
 * compare the rest with Equivalent when the property type IsBasic. GetChanges only reports
 * differences, Update copies every differing value from the other object, and Merge copies only
 * non-empty incoming values and matches properties by name. The string-keyed variants store Uids
 * lowercased and refuse entities without one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.Serialization;


namespace OSIsoft.PI.Configuration
{
    /// <summary>
    /// IsReference keeps shared and cyclic references intact when the data contract serializer
    /// writes entities, so a shared object is not written once per reference.
    /// </summary>
    [DataContract(IsReference = true)]
    public class BaseEntity<T> : IExtensibleDataObject, IDirectoryEntity
    {
        private T _uid;

        private string _name;

        /// <summary>
        /// Holds members the data contract serializer read but this type does not declare, so they
        /// survive a read followed by a write.
        /// </summary>
        private ExtensionDataObject _extensionData;

        /// <summary>
        /// Unique Identifier.
        /// </summary>
        [DataMember(Order = 0)]
        public virtual T Uid
        {
            get { return _uid; }
            set
            {
                _uid = value;
            }
        }

        /// <summary>
        /// Human readable name. It is used as the secondary key.
        /// </summary>
        [DataMember(Order = 1)]
        public string Name
        {
            // A blank or whitespace-only name falls back to the Uid's text, so any entity with a
            // Uid has a usable secondary key. For example, with no name set and Uid "pump1", Name
            // returns "pump1"; with neither set, it returns an empty string.
            get
            {
                if (string.IsNullOrWhiteSpace(_name))
                {
                    if (Uid != null)
                    {
                        return Uid.ToString();
                    }
                    return string.Empty;
                }
                return _name;
            }
            set { _name = value; }
        }

        public ExtensionDataObject ExtensionData
        {
            get { return _extensionData; }
            set { _extensionData = value; }
        }

        /// <summary>
        /// Returns one change per differing basic data member, with the old value from this object
        /// and the new value from other, and appends the changes that nested entities report for
        /// themselves. A null other yields an empty list. Values are read from other with this
        /// type's PropertyInfo, so other must be an instance of the declaring type.
        /// </summary>
        public List<DirectoryEntityChange> GetChanges(object other)
        {
            List<DirectoryEntityChange> changes = new List<DirectoryEntityChange>();
            if (other == null)
            {
                return changes;
            }

            Type myType = this.GetType();
            PropertyInfo[] myproperties = myType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            // get the delta between the current entity and otherCurrent
            foreach (PropertyInfo p in myproperties)
            {
                if (p.IsDataMember())
                {
                    if (p.IsDirectoryEntity())
                    {
                        IDirectoryEntity directoryEntity = p.GetValue(this, null) as IDirectoryEntity;
                        object otherEntity = p.GetValue(other, null);

                        // A nested entity that is missing here but present in other is reported as
                        // one whole-object change rather than recursed into. When it is missing on
                        // both sides, nothing is reported.
                        if (directoryEntity == null)
                        {
                            if (otherEntity != null)
                            {
                                changes.Add(new DirectoryEntityChange()
                                {
                                    DirectoryEntityName = this.ToString(),
                                    OldValue = ((object)directoryEntity).ToStringValue(),
                                    NewValue = otherEntity.ToStringValue()
                                });
                            }
                        }
                        else
                        {
                            changes.AddRange(directoryEntity.GetChanges(otherEntity));
                        }
                    }
                    else if (p.PropertyType.IsBasic())
                    {
                        object thisval = p.GetValue(this, null);
                        object otherVal = p.GetValue(other, null);
                        if (!thisval.Equivalent(otherVal))
                        {
                            DirectoryEntityChange entityChange = new DirectoryEntityChange()
                            {
                                DirectoryEntityName = this.ToString(),
                                OldValue = thisval.ToStringValue(),
                                NewValue = otherVal.ToStringValue()
                            };
                            changes.Add(entityChange);
                        }
                    }
                }
            }
            return changes;
        }

        /// <summary>
        /// Makes this object match other: each differing basic data member is overwritten, even
        /// with null or empty values, and nested entities are updated recursively. Returns true
        /// when anything changed; a null other returns false.
        /// </summary>
        public bool Update(object other)
        {
            if (other == null)
            {
                return false;
            }
            bool changed = false;
            Type myType = this.GetType();
            PropertyInfo[] myproperties = myType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            // only update what has changed
            foreach (PropertyInfo p in myproperties)
            {
                if (p.IsDataMember())
                {
                    if (p.IsDirectoryEntity())
                    {
                        IDirectoryEntity directoryEntity = p.GetValue(this, null) as IDirectoryEntity;
                        object otherEntity = p.GetValue(other, null);
                        if (directoryEntity == null)
                        {
                            if (otherEntity != null)
                            {
                                // Adopts other's nested instance itself rather than a copy, so
                                // afterwards both objects share it.
                                p.SetValue(this, otherEntity, null);
                                changed = true;
                            }
                        }
                        else if (directoryEntity.Update(otherEntity))
                        {
                            changed = true;
                        }
                    }
                    else if (p.PropertyType.IsBasic())
                    {
                        object thisval = p.GetValue(this, null);
                        object otherVal = p.GetValue(other, null);
                        if (!thisval.Equivalent(otherVal))
                        {
                            p.SetValue(this, otherVal, null);
                            changed = true;
                        }
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Unlike Update, incoming null or empty basic values never overwrite current ones.
        /// Properties are looked up on other's type by name, and data members that type lacks are
        /// skipped.
        /// </summary>
        public bool Merge(object other)
        {
            if (other == null)
            {
                return false;
            }
            bool changed = false;
            Type myType = this.GetType();
            Type otherType = other.GetType();
            PropertyInfo[] myproperties = myType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            // only update what has changed
            foreach (PropertyInfo p in myproperties)
            {
                if (p.IsDataMember())
                {
                    PropertyInfo otherProperty = otherType.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance);
                    if (otherProperty == null)
                    {
                        continue;
                    }
                    if (p.IsDirectoryEntity())
                    {
                        IDirectoryEntity directoryEntity = p.GetValue(this, null) as IDirectoryEntity;
                        object otherEntity = otherProperty.GetValue(other, null);
                        // When the nested entity here is null, the incoming one, if any, is taken.
                        if(directoryEntity == null)
                        {
                            if (otherEntity != null)
                            {
                                p.SetValue(this, otherEntity, null);
                                changed = true;
                            }
                        }
                        else if (directoryEntity.Merge(otherEntity))
                        {
                            changed = true;
                        }
                    }
                    else if (p.PropertyType.IsBasic())
                    {
                        object thisval = p.GetValue(this, null);
                        object otherVal = otherProperty.GetValue(other, null);
                        if (!thisval.Equivalent(otherVal))
                        {
                            // A difference still counts as a change when the incoming value is
                            // empty and the current one is kept, so the result can be true with
                            // nothing written.
                            if (!otherVal.IsNullorEmpty())
                            {
                                p.SetValue(this, otherVal, null);
                            }
                            changed = true;
                        }
                    }
                }
            }
            return changed;
        }
    }

    /// <summary>
    /// Basic directory entities with string identifiers. Each instance is a combination/aggregation of name, 
    /// credentials and configuration addresses - used for tracking a conceptual entity.
    /// </summary>
    [DataContract(IsReference=true)]
    public class BaseEntity : BaseEntity<string>
    {
        /// <summary>
        /// This type uses its own backing field for Uid, and the base Name getter reaches it
        /// through the virtual Uid.
        /// </summary>
        private string _uid;

        [DataMember(Order = 0)]
        public override string Uid
        {
            get { return _uid; }
            // Uids are stored lowercased, so "Pump1" and "pump1" become the same key in
            // BaseEntityList.
            set { _uid = value.ToLower(); }
        }
    }

    [CollectionDataContract]
    public partial class BaseEntityList<E, T> : SortedList<T, E>, IDirectoryEntity where E : BaseEntity<T>
    {
        public BaseEntityList() : base() { }

        public BaseEntityList(IComparer<T> comparer)
            : base(comparer)
        {
        }

        /// <summary>
        /// Inserts or replaces by Uid: a second entity with an existing Uid overwrites the first
        /// instead of throwing, as SortedList.Add would.
        /// </summary>
        public virtual void Add(E entity)
        {
            if (ContainsKey(entity.Uid))
            {
                this[entity.Uid] = entity;
            }
            else
            {
                base.Add(entity.Uid, entity);
            }
        }

        /// <summary>
        /// Succeeds only when the key exists and the stored entity is an S. Otherwise it returns
        /// false with value null, so a missing key and a wrong type look the same. With the default
        /// comparer, the key must match the lowercase Uid.
        /// </summary>
        public virtual bool TryGetValue<S>(T key, out S value) where S : class
        {
            value = default(S);
            E storedValue = default(E);
            if (!base.TryGetValue(key, out storedValue))
            {
                return false;
            }
            value = storedValue as S;
            return value != null;
        }
    }

    [CollectionDataContract]
    public class BaseEntityList<T> : BaseEntityList<T, string> where T : BaseEntity<string>
    {
        public BaseEntityList() : base() { }

        public BaseEntityList(IComparer<string> comparer)
            : base(comparer)
        {
        }

        /// <summary>
        /// Entities with a null or empty Uid are rejected before the insert-or-replace, because
        /// they cannot form a key.
        /// </summary>
        public override void Add(T entity)
        {
            if (string.IsNullOrEmpty(entity.Uid)) 
            {
                throw new ArgumentException(Resources.Localizable.MissingUid, Resources.Nonlocalizable.Entity);
            }
            base.Add(entity);
        }

        /// <summary>
        /// Removes each key of list from this list; keys absent here are ignored, and entity
        /// contents are not compared.
        /// </summary>
        public void Remove(BaseEntityList<T> list)
        {
            foreach (var item in list)
            {
                base.Remove(item.Key);
            }
        }
    }
}
