/*
 * Holds one serializable connection configuration: the Uid of the service it targets, its binding,
 * a server path and port, a load error and an alias flag, written in the DataMember order shown.
 * GetService resolves the stored service Uid against a DomainTable's Services. IsDefault and
 * SetAsDefault read and write a ConnectionTable's DefaultEntity by comparing it with this entity's
 * Uid.
 */
#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
#endregion //Using Directives

namespace OSIsoft.PI.Configuration
{
    [ExcludeFromCodeCoverage]
    [DataContract]
    public class ConnectionEntity : BaseEntity
    {
        #region Properties

        [DataMember(Order = 0)]
        public string ServiceUid
        {
            get { return _serviceUid; }
            set { _serviceUid = value; }
        }

        [DataMember(Order = 1)]
        public ConnectionBinding Binding
        {
            get { return _binding; }
            set { _binding = value; }
        }

        [DataMember(Order = 2)]
        public string ServerPath
        {
            get { return _serverPath; }
            set { _serverPath = value; }
        }

        [DataMember(Order = 3)]
        public int ServerPort { get; set; }

        [DataMember(Order = 4)]
        public Exception LoadError { get; set; }

        [DataMember(Order = 5)]
        public bool IsAlias { get; set; }
        #endregion //Properties

        #region Methods

        /// <summary>
        /// Returns null when the table is null, when no service Uid is set, or when Services has no
        /// entry under that key; otherwise it returns the matching service.
        /// </summary>
        public ServiceEntity GetService(DomainTable tableReference)
        {
            if (tableReference == null)
            {
                return null;
            }

            if (_serviceUid == null)
            {
                return null;
            }

            ServiceEntity domainEntity;
            if (tableReference.Services.TryGetValue(_serviceUid, out domainEntity))
            {
                return domainEntity;
            }

            return null;
        }

        /// <summary>
        /// Yields false while the table's Default is null; otherwise true only when DefaultEntity
        /// equals this entity's Uid.
        /// </summary>
        public bool IsDefault(ConnectionTable tableReference)
        {
            if (tableReference.Default == null)
            {
                return false;
            }

            return tableReference.DefaultEntity == Uid;
        }

        /// <summary>
        /// Overwrites DefaultEntity, so the entity that was marked default before stops matching in
        /// IsDefault.
        /// </summary>
        public void SetAsDefault(ConnectionTable tableReference)
        {
            tableReference.DefaultEntity = Uid;
        }

        public override string ToString()
        {
            return String.Format("Name {0}", Name);
        }

        #endregion //Methods

        #region Attributes and Operations

        private string _serviceUid;
        private string _serverPath;
        private ConnectionBinding _binding;

        #endregion //Attributes and Operations
    }
}
