// Part of the asset server stand-in: the server's data, one store per asset server (host name) on this
// machine, shared by every program that uses the stand-in. The store is one file of serialized dc* objects,
// <data folder>\<host>\store.xml; a lock file beside it serializes the programs and tells each one when
// another has saved. The data folder is the environment variable AF_SERVER_STANDIN_DATA, else
// ServerStandIn under the common application-data folder of the client (else the user's, when the common
// one cannot be written).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using OSIsoft.AF.Service;

namespace AFServerStandIn
{
    /// <summary>One object of the server (a database, an element, a template...), as checked in and as
    /// checked out.</summary>
    [DataContract(Namespace = "urn:AFServerStandIn")]
    internal sealed class StoredObject
    {
        [DataMember] public dcTopObjects Kind;
        [DataMember] public Guid ID;
        [DataMember] public Guid DatabaseID;
        /// <summary>The checked-in object; null while a new object exists only in its owner's check-out.</summary>
        [DataMember] public object Committed;
        /// <summary>The checked-out copy with its owner's changes.</summary>
        [DataMember] public object Pending;
        [DataMember] public bool PendingDelete;
        [DataMember] public string CheckOutUser;
        [DataMember] public string CheckOutMachine;
        [DataMember] public DateTime CheckOutTime;
        [DataMember] public int Revision;
        [DataMember] public DateTime CreationDate;
        [DataMember] public DateTime ModifyDate;
        [DataMember] public long ModifyID;
        /// <summary>The annotations on the object (kept apart from its check-outs).</summary>
        [DataMember] public List<dcAnnotation> Annotations;
        /// <summary>The element's other versions, copies of it at their effective dates; Committed is the latest.</summary>
        [DataMember] public List<object> Versions;

        public bool IsCheckedOut { get { return CheckOutUser != null; } }
    }

    /// <summary>A change that the client can ask for since a time or change number (FindChanges), and an
    /// entry of the audit trail: who made it, the object's name, and for an update its header's changed
    /// properties.</summary>
    [DataContract(Namespace = "urn:AFServerStandIn")]
    internal sealed class ChangeRecord
    {
        [DataMember] public long ID;
        [DataMember] public DateTime Time;
        [DataMember] public dcTopObjects Kind;
        [DataMember] public Guid ObjectID;
        [DataMember] public Guid DatabaseID;
        [DataMember] public Guid ParentID;
        [DataMember] public OSIsoft.AF.AFChangeInfoAction Action;
        [DataMember] public string User;
        [DataMember] public string Name;
        [DataMember] public List<ChangedProperty> Properties;
    }

    /// <summary>A header property an update changed, with its values before and after.</summary>
    [DataContract(Namespace = "urn:AFServerStandIn")]
    internal sealed class ChangedProperty
    {
        [DataMember] public string Name;
        [DataMember] public string Before;
        [DataMember] public string After;
    }

    [DataContract(Namespace = "urn:AFServerStandIn")]
    internal sealed class StoreData
    {
        [DataMember] public dcSystem System;
        [DataMember] public List<StoredObject> Objects = new List<StoredObject>();
        [DataMember] public List<dcAssembly> Assemblies = new List<dcAssembly>();
        [DataMember] public List<dcSecurityDescriptor> SecurityDescriptors = new List<dcSecurityDescriptor>();
        /// <summary>The descriptor ID of an object's security item ("objectID:item"), where it is not the default.</summary>
        [DataMember] public Dictionary<string, long> ObjectSecurity = new Dictionary<string, long>();
        [DataMember] public List<ChangeRecord> Changes = new List<ChangeRecord>();
        [DataMember] public long LastChangeID;
        [DataMember] public long NextKey;

        private Dictionary<Guid, List<StoredObject>> _index;

        [OnDeserialized]
        private void Loaded(StreamingContext context)
        {
            Objects = Objects ?? new List<StoredObject>();
            Assemblies = Assemblies ?? new List<dcAssembly>();
            SecurityDescriptors = SecurityDescriptors ?? new List<dcSecurityDescriptor>();
            ObjectSecurity = ObjectSecurity ?? new Dictionary<string, long>();
            Changes = Changes ?? new List<ChangeRecord>();
        }

        /// <summary>The objects with an ID (the system-wide ones and those of every database).</summary>
        public IEnumerable<StoredObject> WithID(Guid id)
        {
            if (_index == null)
            {
                _index = new Dictionary<Guid, List<StoredObject>>();
                foreach (StoredObject o in Objects)
                    AddToIndex(o);
            }
            List<StoredObject> list;
            return _index.TryGetValue(id, out list) ? list : Enumerable.Empty<StoredObject>();
        }

        public void Add(StoredObject o)
        {
            Objects.Add(o);
            if (_index != null)
                AddToIndex(o);
        }

        public void Remove(StoredObject o)
        {
            Objects.Remove(o);
            List<StoredObject> list;
            if (_index != null && _index.TryGetValue(o.ID, out list))
                list.Remove(o);
        }

        private void AddToIndex(StoredObject o)
        {
            List<StoredObject> list;
            if (!_index.TryGetValue(o.ID, out list))
                _index[o.ID] = list = new List<StoredObject>();
            list.Add(o);
        }
    }

    /// <summary>The file behind one server's data and the lock that every program takes to use it.</summary>
    internal sealed class Store
    {
        private readonly object _sync = new object();
        private readonly string _dataFile;
        private readonly string _lockFile;
        private readonly Func<StoreData> _seed;
        private StoreData _data;
        private string _stamp;

        public Store(string folder, Func<StoreData> seed)
        {
            Directory.CreateDirectory(folder);
            _dataFile = Path.Combine(folder, "store.xml");
            _lockFile = Path.Combine(folder, "store.lock");
            _seed = seed;
        }

        internal static string DataFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("AF_SERVER_STANDIN_DATA");
                if (!string.IsNullOrEmpty(folder))
                    return folder;
                folder = Path.Combine(dcServerCommon.CommonApplicationDataPath, "ServerStandIn");
                try
                {
                    Directory.CreateDirectory(folder);
                    return folder;
                }
                catch (UnauthorizedAccessException)
                {
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "OSIsoft", "AF", "ServerStandIn");
                }
            }
        }

        /// <summary>Runs a read of the data under the lock.</summary>
        public T Read<T>(Func<StoreData, T> read)
        {
            return Use(read, false);
        }

        /// <summary>Runs a change of the data under the lock and saves it for the other programs.</summary>
        public T Write<T>(Func<StoreData, T> change)
        {
            return Use(change, true);
        }

        private T Use<T>(Func<StoreData, T> action, bool save)
        {
            lock (_sync)
            {
                using (FileStream lockStream = LockFile())
                {
                    try
                    {
                        string stamp = new StreamReader(lockStream).ReadToEnd();
                        if (_data == null || stamp != _stamp)
                        {
                            _data = File.Exists(_dataFile) ? DataCopy.Read<StoreData>(_dataFile) : null;
                            _stamp = stamp;
                            if (_data == null)
                            {
                                _data = _seed();
                                save = true;
                            }
                        }
                        if (!save)
                            return action(_data);

                        // A failed change leaves the data as the file holds it.
                        T result;
                        try
                        {
                            result = action(_data);
                        }
                        catch
                        {
                            _data = null;
                            throw;
                        }
                        DataCopy.Write(_dataFile, _data);
                        _stamp = Guid.NewGuid().ToString();
                        lockStream.SetLength(0);
                        var writer = new StreamWriter(lockStream);
                        writer.Write(_stamp);
                        writer.Flush();
                        return result;
                    }
                    finally
                    {
                        lockStream.Unlock(0, 1);
                    }
                }
            }
        }

        /// <summary>Opens the lock file and holds its lock; another program holding it makes this one wait.</summary>
        private FileStream LockFile()
        {
            DateTime giveUp = DateTime.UtcNow.AddSeconds(60);
            while (true)
            {
                var stream = new FileStream(_lockFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                try
                {
                    stream.Lock(0, 1);
                    return stream;
                }
                catch (IOException)
                {
                    stream.Dispose();
                    if (DateTime.UtcNow > giveUp)
                        throw new TimeoutException("The asset server stand-in's store " + _dataFile + " stays locked by another program.");
                    Thread.Sleep(20);
                }
            }
        }
    }
}
