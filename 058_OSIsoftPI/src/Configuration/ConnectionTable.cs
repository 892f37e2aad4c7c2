using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace OSIsoft.PI.Configuration
{
    /// <summary>
    /// The known connections and which one is the default.
    /// </summary>
    public interface IConnectionTable
    {
        ConnectionEntity Default { get; set; }

        ConnectionList Connections { get; }
    }

    /// <summary>
    /// The connection table a directory provider stores.
    /// </summary>
    [DataContract]
    public class ConnectionTable : BaseTable, IConnectionTable
    {
        private ConnectionList _connections = new ConnectionList();

        public override TableType Type
        {
            get { return TableType.Connection; }
        }

        /// <summary>
        /// The Uid of the default connection.
        /// </summary>
        [DataMember(Order = 0)]
        public string DefaultEntity { get; set; }

        [DataMember(Order = 1)]
        public ConnectionList Connections
        {
            get { return _connections; }
            set { _connections = value; }
        }

        /// <summary>
        /// The default connection; null when none is set or it is not in the table.
        /// </summary>
        public ConnectionEntity Default
        {
            get
            {
                ConnectionEntity entity;
                if (string.IsNullOrWhiteSpace(DefaultEntity) || !_connections.TryGetValue(DefaultEntity, out entity))
                {
                    return null;
                }
                return entity;
            }
            set { DefaultEntity = value?.Uid; }
        }
    }

    [CollectionDataContract]
    [ExcludeFromCodeCoverage]
    public class ConnectionList : BaseEntityList<ConnectionEntity>
    {
        public ConnectionList()
            : base(StringComparer.InvariantCultureIgnoreCase) { }
    }
}
