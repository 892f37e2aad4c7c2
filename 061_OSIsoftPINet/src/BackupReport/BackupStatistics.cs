namespace OSIsoft.PI.Net.BackupReport
{
    using System;
    using OSIsoft.PI.Resources;

    /// <summary>
    /// PI File that was part of a backup job.
    /// </summary>
    /// <remarks>
    /// No public constructor, use only what is returned from GetList()
    /// </remarks>
    public class File : IEquatable< File>
    {
        private string _name;
        private BackupFileReport _report;
        private string _errorMessage;
        private string _destination;
        private string _componentDescription;
        private int _status;
        private long _size;

        /// <summary>
        /// Private ctor makes the class uninstantiable, so pitools will mark constructors as unused.
        /// </summary>
        private File()
        {
        }

        /// <summary>
        /// File name.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Component result type.
        /// </summary>
        public BackupFileReport Report
        {
            get
            {
                return _report;
            }
        }

        /// <summary>
        /// Error message when report is error or critical and method that returned the message is supported by the C API.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
        }

        /// <summary>
        /// File's destination
        /// </summary>
        public string Destination
        {
            get
            {
                return _destination;
            }
        }

        /// <summary>
        /// Description of component that created the file, if available otherwise the server sets this to "Unknown Component", for exmaple piarchss that created the archives.
        /// </summary>
        public string ComponentDescription
        {
            get
            {
                return _componentDescription;
            }
        }

        /// <summary>
        /// File's status as returned from PI OLE
        /// </summary>
        public int Status
        {
            get
            {
                return _status;
            }
        }

        /// <summary>
        /// File's size in bytes
        /// </summary>
        public long Size
        {
            get
            {
                return _size;
            }
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="obj"></param>
        public override Boolean Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var that = obj as File;
            return this.Equals(that);
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="other"></param>
        public virtual Boolean Equals( File other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // This throws NullReferenceException if this instance's name, destination or component
            // description is null; the error message is not compared.
            return this._report == other._report &&
                this._size == other._size &&
                this._status == other._status &&
                this._name.Equals(other._name) &&
                this._destination.Equals(other._destination) &&
                this._componentDescription.Equals(other._componentDescription);
        }

        /// <summary>
        /// hashcode
        /// </summary>
        public override int GetHashCode()
        {
            // Only the name is hashed, which matches Equals because equal files must have equal
            // names.
            return this._name.GetHashCode();
        }
    }

    /// <summary>
    /// Status of last backup job.
    /// </summary>
    /// <remarks>
    /// No public constructor, use only what is returned from Get()
    /// </remarks>
    public class State
    {
        private bool _isInProgress;
        private BackupEvent _lastBackupEvent;
        private bool _isLastBackupEventChangeInProgress;
        private bool _isVssSupported;
        private Progress _backupProgress;
        private ClientChannel _channel;

        /// <summary>
        /// Private default ctor should never be used, so pitools will warn
        /// </summary>
        private State()
        {
        }

        /// <summary>
        /// Returns true if backup in progress.
        /// </summary>
        public bool IsInProgress
        {
            get { return _isInProgress; }
        }

        /// <summary>
        /// Last backup event.
        /// </summary>
        public BackupEvent LastBackupEvent
        {
            get { return _lastBackupEvent; }
        }

        /// <summary>
        /// Returns true if last backup event is current.  If last backup event doesn't match the current state of the backup progress, this will be true and stale data will be returned.
        /// </summary>
        public bool IsLastBackupEventChangeInProgress
        {
            // When true, the last backup event may lag behind the reported progress.
            get { return _isLastBackupEventChangeInProgress; }
        }

        /// <summary>
        /// returns true if VSS backups are supported.
        /// </summary>
        public bool IsVssSupported
        {
            get { return _isVssSupported; }
        }

        /// <summary>
        /// Backup progress.
        /// </summary>
        public Progress BackupProgress
        {
            get { return _backupProgress; }
        }
    }
}
