using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OSIsoft.PI.Configuration
{
    /// <summary>
    ///     The binding info for session connections to the PI Data Archive.
    /// </summary>
    [DataContract]
    public class PINetBinding : ConnectionBinding
    {
        /// <summary>
        /// The default port of the PI Data Archive
        /// </summary>
        public const int DefaultPort = 5450;

        /// <summary>
        /// By default both Windows and Trust security modes are allowed.
        /// </summary>
        public PINetBinding()
        {
            _modes = new List<PISecurityMode>();
            _modes.Add(PISecurityMode.Windows);
            _modes.Add(PISecurityMode.Trust);
        }

        /// <summary>
        ///     (Required) The security level required to connect to the PI Data Archive.
        /// </summary>
        [DataMember(Order = 0)]
        public List<PISecurityMode> SecurityModes
        {
            get { return _modes; }
            set { _modes = value; }
        }

        /// <summary>
        ///     The type of connection behavior used when connecting to the PI Data Archive.
        /// </summary>
        [DataMember(Order = 1)]
        public BindingBehaviorType BehaviorType
        {
            get { return _behavior; }
            set { _behavior = value; }
        }

        /// <summary>
        ///     (Optional) The Assembly Qualified Name of a connection behavior type that is used when connecting to the PI Data
        ///     Archive.
        /// </summary>
        [DataMember(Order = 2)]
        public string BehaviorName
        {
            get { return _customBehaviorName; }
            set { _customBehaviorName = value; }
        }

        public void CopyTo(PINetBinding other)
        {
            base.CopyTo(other);
            // The modes list is copied so the two bindings do not share one list.
            other._modes = new List<PISecurityMode>(_modes);
            other._behavior = _behavior;
            other._customBehaviorName = _customBehaviorName;
        }

        #region Attributes and Operations

        private List<PISecurityMode> _modes;
        private BindingBehaviorType _behavior;
        private string _customBehaviorName;

        #endregion //Attributes and Operations
    }

    [DataContract]
    public class PICollectiveBinding : PINetBinding
    {
        public PICollectiveBinding()
            : base()
        {
            _settings = new RoleSettingsList();
        }

        /// <summary>
        /// Creates one settings entry per service member, all with default priority and timeouts.
        /// </summary>
        public PICollectiveBinding(ServiceEntity service)
            : this()
        {
            for (var i = 0; i < service.Roles.Count; i++)
            {
                var setting = new RoleSettings();
                setting.Uid = service.Roles.Values[i].Uid;
                _settings.Add(setting);
            }
        }

        [DataMember(Order = 0)]
        public RoleSettingsList RoleSettings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        /// <summary>
        /// Copies only the base binding fields; the new collective starts with empty role settings.
        /// </summary>
        public static new PICollectiveBinding Promote(PINetBinding binding)
        {
            var collective = new PICollectiveBinding();
            binding.CopyTo(collective);
            return collective;
        }

        public void CopyTo(PICollectiveBinding other)
        {
            base.CopyTo(other);
            // Replaces the target's settings with deep copies so later edits to either binding do
            // not affect the other.
            other._settings.Clear();
            foreach (var item in _settings)
            {
                var setting = new RoleSettings();
                item.Value.CopyTo(setting);
                setting.Uid = item.Value.Uid;
                other._settings.Add(setting);
            }
        }

        #region Attributes and Operations

        private RoleSettingsList _settings;

        #endregion //Attributes and Operations
    }

    /// <summary>
    /// Priority orders failover: lower values are tried first and negative values exclude the
    /// member.
    /// </summary>
    [DataContract(IsReference = true)]
    public class RoleSettings : BaseEntity, IEquatable<RoleSettings>
    {
        [DataMember(Order = 0)]
        public int Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }

        [DataMember(Order = 1)]
        public TimeSpan OpenTimeout
        {
            get
            {
                // The timeout holder is created lazily on first read or write, so unset settings
                // read as the ConnectionBinding defaults.
                if (_binding == null)
                {
                    _binding = new ConnectionBinding();
                }
                return _binding.OpenTimeout;
            }
            set
            {
                if (_binding == null)
                {
                    _binding = new ConnectionBinding();
                }
                _binding.OpenTimeout = value;
            }
        }

        [DataMember(Order = 2)]
        public TimeSpan OperationTimeout
        {
            get
            {
                if (_binding == null)
                {
                    _binding = new ConnectionBinding();
                }
                return _binding.OperationTimeout;
            }
            set
            {
                if (_binding == null)
                {
                    _binding = new ConnectionBinding();
                }
                _binding.OperationTimeout = value;
            }
        }

        public void CopyTo(RoleSettings other)
        {
            if (_binding == null)
            {
                // A source that was never touched leaves the target without a holder, so both read
                // as defaults.
                other._binding = null;
            }
            else
            {
                if (other._binding == null)
                {
                    other._binding = new ConnectionBinding();
                }
                _binding.CopyTo(other._binding);
            }

            other._priority = _priority;
        }

        public bool Equals(RoleSettings other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Timeouts are compared through ConnectionBinding equality; the Uid is not compared.
            return _priority == other._priority && object.Equals(_binding, other._binding);
        }

        #region Attributes and Operations

        private int _priority;
        private ConnectionBinding _binding;

        #endregion //Attributes and Operations
    }

    [CollectionDataContract(ItemName = "RoleSettingsKeyPair")]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class RoleSettingsList : BaseEntityList<RoleSettings>
    {
        /// <summary>
        /// Member ids are matched case-insensitively, the same as in IsCurrentRole.
        /// </summary>
        public RoleSettingsList()
            : base(StringComparer.InvariantCultureIgnoreCase) { }
    }

    #region Event Auditing

    /// <summary>
    ///     A helper class that tracks changes to a Directory Entity.
    /// </summary>
    [DataContract]
    public class DirectoryEntityChange
    {
        /// <summary>
        ///     The name of the Directory Entity that was changed.
        /// </summary>
        [DataMember]
        public string DirectoryEntityName { get; set; }

        /// <summary>
        ///     The old value of the entry.  It is null if the event was an addition.
        /// </summary>
        [DataMember]
        public string OldValue { get; set; }

        /// <summary>
        ///     The new value of the entry.  It is null if the event was a removal.
        /// </summary>
        [DataMember]
        public string NewValue { get; set; }
    }

    #endregion
}
