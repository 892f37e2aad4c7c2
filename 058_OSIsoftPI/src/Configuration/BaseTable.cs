/*
 * Serves as the base for serialized configuration tables that carry a last-update timestamp.
 * Tables compare, update and merge themselves with the same reflection walk over data members that
 * the entity classes use. The KnownType attributes let the data contract serializer read a
 * ConnectionTable or DomainTable where a BaseTable is declared. Each concrete table states its
 * kind through the abstract Type property.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.Serialization;

namespace OSIsoft.PI.Configuration
{
    [DataContract]
    [KnownType(typeof(ConnectionTable))]
    [KnownType(typeof(DomainTable))]
    public abstract class BaseTable : IExtensibleDataObject, IDirectoryEntity
    {
        private DateTime _lastUpdateTimeStamp;

        /// <summary>
        /// Holds members the serializer read but the table does not declare, so they are written
        /// back out unchanged.
        /// </summary>
        private ExtensionDataObject _extensionData;

        /// <summary>Retrieves the type of the table.</summary>
        public abstract TableType Type { get; }


        [DataMember(Order = 0)]
        [ExcludeFromCodeCoverage]
        public DateTime LastUpdateTimeStamp
        {
            get { return _lastUpdateTimeStamp; }
            set { _lastUpdateTimeStamp = value; }
        }

        [ExcludeFromCodeCoverage]
        public ExtensionDataObject ExtensionData
        {
            get { return _extensionData; }
            set { _extensionData = value; }
        }

        /// <summary>
        /// Same reflection-based comparison as BaseEntity.
        /// </summary>
        public List<DirectoryEntityChange> GetChanges(object other)
        {
            List<DirectoryEntityChange> changes = new List<DirectoryEntityChange>();
            if (other == null)
            {
                return changes;
            }

            Type myType = this.GetType();
            // Type.GetProperties returns properties in no defined order, so the order of the
            // reported changes is not fixed either.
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
                        // A nested entity held only by other is reported as one change, with the
                        // whole object as the new value and no recursion.
                        if (directoryEntity == null)
                        {
                            if (otherEntity != null)
                            {
                                // Changes are labelled with this table's ToStringValue text,
                                // whereas entities use ToString.
                                changes.Add(new DirectoryEntityChange()
                                {
                                    DirectoryEntityName = this.ToStringValue(),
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
                                DirectoryEntityName = this.ToStringValue(),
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
        /// Overwrites each differing basic data member with other's value, null and empty values
        /// included, and recurses into nested entities. A nested entity absent here is taken from
        /// other by reference, so both tables then hold the same instance. Returns whether anything
        /// changed; a null other returns false.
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
        /// Keeps the current basic value when the incoming one is null or empty, yet still reports
        /// that difference as a change. A null other returns false.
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
                    // This lookup only decides whether to skip a member; values are then read with
                    // this table's own PropertyInfo, so other must be an instance of this table's
                    // type.
                    PropertyInfo otherProperty = otherType.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance);
                    if (otherProperty == null)
                    {
                        continue;
                    }
                    if (p.IsDirectoryEntity())
                    {
                        IDirectoryEntity directoryEntity = p.GetValue(this, null) as IDirectoryEntity;
                        object otherEntity = p.GetValue(other, null);
                        if (directoryEntity.Merge(otherEntity))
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
}
