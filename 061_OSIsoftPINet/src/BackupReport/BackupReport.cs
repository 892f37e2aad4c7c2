using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Diagnostics;

namespace OSIsoft.PI.Net.BackupReport
{
    /// <summary>
    /// Represents a record of parameters associated with an OSIsoft PI backup operation.
    /// </summary>
    public class Summary : IEquatable<Summary>
    {
        private int? _index;
        private DateTime? _backupStart;
        private DateTime? _backupEnd;
        private int _status;
        private string _statusMessage;
        private int _mbCopied;
        private int _filesCopied;
        private int _filesSkipped;
        private int _fileCopyFailures;
        private int _totalFiles;
        private BackupType _type;
        private bool? _isVss;
        private bool? _isComponentModel;
        private bool? _isThirdParty;
        private TimeSpan _initializationDuration;
        private DateTime? _freezeTime;
        private TimeSpan _freezeTransition;
        private TimeSpan _freezeDuration;
        private DateTime? _verificationStart;
        private DateTime? _identifyStart;
        private DateTime? _identifyEnd;

        /// <summary>
        /// Services a member call.
        /// </summary>
        public int? Index
        {
            get { return _index; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public DateTime? BackupStart
        {
            get { return _backupStart; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public DateTime? BackupEnd
        {
            get { return _backupEnd; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public int Status
        {
            get { return _status; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public string StatusMessage
        {
            get { return _statusMessage; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public int MBCopied
        {
            get { return _mbCopied; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public int FilesCopied
        {
            get { return _filesCopied; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public int FilesSkipped
        {
            get { return _filesSkipped; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public int FileCopyFailures
        {
            get { return _fileCopyFailures; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public int TotalFiles
        {
            get { return _totalFiles; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public BackupType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public bool? IsVss
        {
            get { return _isVss; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public bool? IsComponentModel
        {
            get { return _isComponentModel; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public bool? IsThirdParty
        {
            get { return _isThirdParty; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public TimeSpan InitializationDuration
        {
            get { return _initializationDuration; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public DateTime? FreezeTime
        {
            get { return _freezeTime; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public TimeSpan FreezeTransition
        {
            get { return _freezeTransition; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public TimeSpan FreezeDuration
        {
            get { return _freezeDuration; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public DateTime? VerificationStart
        {
            get { return _verificationStart; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public DateTime? IdentifyStart
        {
            get { return _identifyStart; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public DateTime? IdentifyEnd
        {
            get { return _identifyEnd; }
        }

        /// <summary>
        /// Two summaries are equal only when every recorded field matches, so a difference in any
        /// single field makes them unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (object.ReferenceEquals(this, obj)) return true;
            var other = obj as Summary;
            return this.Equals(other);
        }

        /// <summary>
        /// Nullable fields compare by value here, and two nulls count as equal. The status message
        /// is compared with Equals on this instance's string, so this summary must have a non-null
        /// message before it is compared.
        /// </summary>
        public virtual bool Equals(Summary other)
        {
            if (other == null) return false;
            return
                other._index == this._index
                && this._type == other._type
                && this._status == other._status
                && this._isComponentModel == other._isComponentModel
                && this._isThirdParty == other._isThirdParty
                && this._isVss == other._isVss
                && this._backupStart.Equals(other._backupStart)
                && this._backupEnd.Equals(other._backupEnd)
                && this._filesCopied.Equals(other._filesCopied)
                && this._filesSkipped.Equals(other._filesSkipped)
                && this._fileCopyFailures.Equals(other._fileCopyFailures)
                && this._totalFiles.Equals(other._totalFiles)
                && this._freezeDuration.Equals(other._freezeDuration)
                && this._freezeTime.Equals(other._freezeTime)
                && this._freezeTransition.Equals(other._freezeTransition)
                && this._identifyStart.Equals(other._identifyStart)
                && this._identifyEnd.Equals(other._identifyEnd)
                && this._initializationDuration.Equals(other._initializationDuration)
                && this._mbCopied == other._mbCopied
                && this._statusMessage.Equals(other._statusMessage)
                && this._verificationStart.Equals(other._verificationStart)
                ;
        }

        /// <summary>
        /// The hash uses only the index, which Equals also compares, so equal summaries always hash
        /// alike. All summaries without an index share one hash value.
        /// </summary>
        public override int GetHashCode()
        {
            return this._index.GetHashCode();
        }
    }

    /// <summary>
    /// Represents a report file of an OSIsoft PI backup operation.
    /// </summary>
    public class Report : IEquatable<Report>
    {
        private Summary _summary;
        private IList<File> _files;
        private IList<VssStatistic> _vssStatistics;
        private IList<VssExternalComponent> _vssExternalComponents;
        private IList<NonVssStatistic> _nonVssStatistics;
        private IList<PISubsystem> _subsystemsRegistered;

        private Report() { }

        public Summary Summary
        {
            get { return _summary; }
        }

        public IList<File> Files
        {
            get { return _files; }
        }

        public IList<VssStatistic> VssStatistics
        {
            get { return _vssStatistics; }
        }

        public IList<VssExternalComponent> VssExternalComponents
        {
            get { return _vssExternalComponents; }
        }

        public IList<NonVssStatistic> NonVssStatistics
        {
            get { return _nonVssStatistics; }
        }

        public IList<PISubsystem> SubsystemsRegistered
        {
            get { return _subsystemsRegistered; }
        }

        #region IEquatable<Report> Members

        /// <summary>
        /// File lists are compared element by element in order, so the same files in a different
        /// order make two reports unequal. The summary and the file list of this report must not be
        /// null.
        /// </summary>
        public virtual bool Equals(Report other)
        {
            if (null == other) return false;
            if (object.ReferenceEquals(this, other)) return true;

            if (!_summary.Equals(other._summary))
                return false;

            if (!_files.SequenceEqual(other._files))
            {
                return false;
            }

            // Non-VSS statistics must be null on both reports or present on both. If both are
            // present, they must match in order.
            if (null != _nonVssStatistics)
            {
                if (null == other._nonVssStatistics)
                    return false;
                if (!_nonVssStatistics.SequenceEqual(other._nonVssStatistics))
                    return false;
            }
            else if (null != other._nonVssStatistics)
                return false;

            // The remaining lists follow the same rule: each must be null on both reports or
            // present on both, and if present they must match in order.
            if (null != _subsystemsRegistered)
            {
                if (null == other._subsystemsRegistered)
                    return false;
                if (!_subsystemsRegistered.SequenceEqual(other._subsystemsRegistered))
                    return false;
            }
            else if (null != other._subsystemsRegistered)
                return false;

            if (null != _vssExternalComponents)
            {
                if (null == other._vssExternalComponents)
                    return false;
                if (!_vssExternalComponents.SequenceEqual(other._vssExternalComponents))
                    return false;
            }
            else if (null != other._vssExternalComponents)
                return false;

            if (null != _vssStatistics)
            {
                if (null == other._vssStatistics)
                    return false;
                if (!_vssStatistics.SequenceEqual(other._vssStatistics))
                    return false;
            }
            else if (null != other._vssStatistics)
                return false;

            return true;
        }

        #endregion

        #region Object Members

        public override bool Equals(object obj)
        {
            if (null == obj) return false;
            if (object.ReferenceEquals(this, obj)) return true;

            return this.Equals(obj as Report);
        }

        /// <summary>
        /// The hash follows the summary index, so two equal reports always share a hash. The
        /// summary must be set before this is called.
        /// </summary>
        public override int GetHashCode()
        {
            return this._summary.Index.GetHashCode();
        }

        #endregion
    }

    /// <summary>
    /// Represents statistics recorded to an OSIsoft PI backup report file of a VSS subsystem.
    /// </summary>
    public class VssStatistic : IEquatable<VssStatistic>
    {
        private string _name;
        private TimeSpan _freezeTransition;
        private TimeSpan _thawTransition;

        private VssStatistic() { }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public TimeSpan FreezeTransition
        {
            get { return _freezeTransition; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public TimeSpan ThawTransition
        {
            get { return _thawTransition; }
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (object.ReferenceEquals(this, obj)) return true;
            var other = obj as VssStatistic;
            return this.Equals(other);
        }

        /// <summary>
        /// Transitions are compared first and the name last. The name must not be null on this
        /// instance.
        /// </summary>
        public virtual bool Equals(VssStatistic other)
        {
            if (other == null) return false;
            if (object.ReferenceEquals(this, other)) return true;
            return
                this._freezeTransition == other._freezeTransition
                && this._thawTransition == other._thawTransition
                && this._name.Equals(other._name)
                ;
        }

        /// <summary>
        /// The hash uses only the name, which Equals also requires to match. A null name throws
        /// here.
        /// </summary>
        public override int GetHashCode()
        {
            return this._name.GetHashCode();
        }
    }

    /// <summary>
    /// Represents statistics recorded to an OSIsoft PI backup report file of a PI external component.
    /// </summary>
    public class VssExternalComponent : IEquatable<VssExternalComponent>
    {
        private string _name;
        private string _description;
        private string _statusMessage;

        private VssExternalComponent() { }

        #region VariantTable Parsers
        /// <summary>
        /// Each key/value pair in the native table is read by position from 0 up to the table's
        /// count. Keys are matched without regard to case.
        /// </summary>
        internal static unsafe VssExternalComponent ParseVariantTable(string name, VariantTable* piVT)
        {
            // If the count is zero, the component is returned with only its name set.
            var count = NativeMethods.Variant_DV_GetCount((PInt*)piVT);
            var vssComponent = new VssExternalComponent();
            vssComponent._name = name;

            for (var i = 0U; i < count; i++)
            {
                var key = NativeMethods.PIString(NativeMethods.Variant_DV_GetKey((PInt*)piVT, i));
                // A repeated key keeps the last value read, because each match overwrites the
                // field.
                if (string.Equals(key, "Description", StringComparison.OrdinalIgnoreCase))
                {
                    vssComponent._description = NativeMethods.NativeString(NativeMethods.Variant_GetStringFromDW(piVT, i));
                }
                else if (string.Equals(key, "Status", StringComparison.OrdinalIgnoreCase))
                {
                    vssComponent._statusMessage = NativeMethods.NativeString(NativeMethods.Variant_GetStringFromDW(piVT, i));
                }
                else
                {
                    // Unrecognised keys are written to the debug output and otherwise ignored, so
                    // a new key in the report does not stop parsing.
                    Debug.WriteLine("Unknown Non-Vss Subsystem Registered key found: {0}", key);
                }
            }

            return vssComponent;
        }

        #endregion

        /// <summary>
        /// Services a member call.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public string Description
        {
            get { return _description; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public string StatusMessage
        {
            get { return _statusMessage; }
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (object.ReferenceEquals(this, obj)) return true;
            var other = obj as VssExternalComponent;
            return this.Equals(other);
        }

        /// <summary>
        /// Name is compared through this instance's string. Description and status message are
        /// compared by value, and a field that was never read is null and equals only another null.
        /// </summary>
        public virtual bool Equals(VssExternalComponent other)
        {
            if (other == null) return false;
            if (object.ReferenceEquals(this, other)) return true;
            return
                this._name.Equals(other._name)
                && string.Equals(this._description, other._description)
                && string.Equals(this._statusMessage, other._statusMessage)
                ;
        }

        public override int GetHashCode()
        {
            return this._name.GetHashCode();
        }
    }

    /// <summary>
    /// Represents statistics recorded to an OSIsoft PI backup report file of a non-VSS subsystem.
    /// </summary>
    public class NonVssStatistic
    {
        private string _name;
        private DateTime? _backupStart;
        private TimeSpan _freezeTransition;
        private TimeSpan _backupDuration;

        private NonVssStatistic() { }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public DateTime? BackupStart
        {
            get { return _backupStart; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public TimeSpan FreezeTransition
        {
            get { return _freezeTransition; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public TimeSpan BackupDuration
        {
            get { return _backupDuration; }
        }
    }

    /// <summary>
    /// Represents statistics recorded to an OSIsoft PI backup report file for a PI subsystem.
    /// </summary>
    public class PISubsystem : IEquatable<PISubsystem>
    {
        private string _name;
        private DateTime? _registrationTime;
        private Version _version;
        private string _statusMessage;

        private PISubsystem() { }

        #region VariantTable Parsers
        /// <summary>
        /// This works the same way as the external-component parser. Keys are matched by position
        /// and without regard to case, and any field whose key never appears stays null.
        /// </summary>
        internal static unsafe PISubsystem ParseVariantTable(string name, VariantTable* piVT)
        {
            var count = NativeMethods.Variant_DV_GetCount((PInt*)piVT);
            var subsystem = new PISubsystem();
            subsystem._name = name;

            for (var i = 0U; i < count; i++)
            {
                var key = NativeMethods.PIString(NativeMethods.Variant_DV_GetKey((PInt*)piVT, i));
                if (string.Equals(key, "Registration Time", StringComparison.OrdinalIgnoreCase))
                {
                    // The registration time is passed to the shared date parser as the raw native
                    // value, while the other keys are turned into managed strings first.
                    var registrationTime = BackupCore.ParseDateTime(NativeMethods.Variant_GetStringFromDW(piVT, i));
                    subsystem._registrationTime = registrationTime;
                }
                else if (string.Equals(key, "Version", StringComparison.OrdinalIgnoreCase))
                {
                    var version = default(Version);
                    // If the version text cannot be parsed, the version stays null and no error is
                    // reported. For example, "3.4.380" gives a version, while "n/a" gives none.
                    if (Version.TryParse(NativeMethods.NativeString(NativeMethods.Variant_GetStringFromDW(piVT, i)), out version))
                    {
                        subsystem._version = version;
                    }
                }
                else if (string.Equals(key, "Status", StringComparison.OrdinalIgnoreCase))
                {
                    subsystem._statusMessage = NativeMethods.NativeString(NativeMethods.Variant_GetStringFromDW(piVT, i));
                }
                else
                {
                    Debug.WriteLine("Unknown Subsystem Registered key found: {0}", key);
                }
            }

            return subsystem;
        }

        #endregion

        /// <summary>
        /// Services a member call.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public DateTime? RegistrationTime
        {
            get { return _registrationTime; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public Version Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Services a member call.
        /// </summary>
        public string StatusMessage
        {
            get { return _statusMessage; }
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (object.ReferenceEquals(this, obj)) return true;
            var other = obj as PISubsystem;
            return this.Equals(other);
        }

        /// <summary>
        /// The version and status message can stay null after parsing; they are compared by value,
        /// and two nulls count as equal.
        /// </summary>
        public virtual bool Equals(PISubsystem other)
        {
            if (other == null) return false;
            if (object.ReferenceEquals(this, other)) return true;
            return
                this._registrationTime.Equals(other._registrationTime)
                && object.Equals(this._version, other._version)
                && this._name.Equals(other._name)
                && string.Equals(this._statusMessage, other._statusMessage)
                ;
        }

        /// <summary>
        /// The hash uses only the name, which Equals also compares.
        /// </summary>
        public override int GetHashCode()
        {
            return this._name.GetHashCode();
        }
    }
}
