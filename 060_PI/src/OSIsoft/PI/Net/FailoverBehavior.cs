/*
 * Walks the members of a server collective in priority order to find one to connect to. Bind
 * builds the ordered role list and the per-role settings once, from the binding's collective
 * settings or from uniform defaults, and picks the one non-secondary role as principal. The
 * timeout accessors read and write those settings by role uid, so they need Bind to have run
 * first. GetNextRole moves a cursor through the ordered list, and the CurrentRole getter also
 * reads it. Reset clears all of this so the next Bind rebuilds from configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Diagnostics;

namespace OSIsoft.PI.Net
{
  internal sealed class FailoverBehavior : ConnectionBehavior
  {
    /// <summary>
    /// -1 means no walk is in progress; any other value is an index into OrderedRoles.
    /// </summary>
    private Int32 _position = -1;
    /// <summary>
    /// The role that was current when the walk began; it is returned once every other role has been
    /// tried.
    /// </summary>
    private RoleEntity _originalRole;
    private RoleEntity _primaryRole;

    public override ConnectionPreference Preference
    {
      get { return ConnectionPreference.NextPriority; }
    }

    public override BindingBehaviorType Type
    {
      get { return BindingBehaviorType.Failover; }
    }

    internal override RoleEntity GetPrincipalRole()
    {
      return _primaryRole;
    }

    #region Properties

    internal override Boolean IsCollectiveAware
    {
      get { return true; }
    }

    #endregion

    #region Methods

    internal override TimeSpan GetOpenTimeout(RoleEntity role)
    {
      var settings = RoleSettings[role.Uid];
      return settings.OpenTimeout;
    }

    internal override TimeSpan GetOperationTimeout(RoleEntity role)
    {
      var settings = RoleSettings[role.Uid];
      return settings.OperationTimeout;
    }

    internal override void SetOpenTimeout(RoleEntity role, TimeSpan timeout)
    {
      var settings = RoleSettings[role.Uid];
      settings.OpenTimeout = timeout;
    }

    internal override void SetOperationTimeout(RoleEntity role, TimeSpan timeout)
    {
      var settings = RoleSettings[role.Uid];
      settings.OperationTimeout = timeout;
    }

    /// <summary>
    /// A set CurrentRole starts a new walk: the role is remembered and cleared, and the walk begins
    /// at the first ordered role unless that is the role just left. Example with roles A, B, C and
    /// current B: successive calls return A, then C (B is skipped), then B, which leaves the cursor
    /// at 0. With a single role that is current, the cursor lands on 1, which equals the count, so
    /// that role comes straight back.
    /// </summary>
    internal override RoleEntity GetNextRole()
    {
      var currentRole = base.CurrentRole;

      if (currentRole != null)
      {
        _position = Object.Equals(currentRole, OrderedRoles[0]) ? 1 : 0;

        CurrentRole = null;
        _originalRole = currentRole;
      }
      else
      {
        _position++;

        if (_position == OrderedRoles.Count)
        {
          _position = 0;
          return _originalRole;
        }

        // Skip the role the walk started from; it is handed back only at the end of the cycle.
        if (Object.Equals(_originalRole, OrderedRoles[_position]))
          _position++;
      }

      if (_position == OrderedRoles.Count)
      {
        _position = 0;
        return _originalRole;
      }

      return OrderedRoles[_position];
    }

    #endregion

    #region Internal Properties

    internal override Boolean ReconnectWhenDisconnected
    {
      get { return true; }
    }

    internal override Boolean ReconnectSynchronously
    {
      get { return true; }
    }

    internal override Boolean ReinvokeRPCWhenReconnected
    {
      get { return true; }
    }

    /// <summary>
    /// One attempt per ordered role, matching one full walk.
    /// </summary>
    internal override Int32 MaxConnectionAttempts
    {
      get { return OrderedRoles.Count; }
    }

    internal override TimeSpan TotalOpenTimeout
    {
      get
      {
        // Sums every role's open timeout, so three roles at 10 seconds each give 30 seconds.
        return TimeSpan.FromSeconds
               (RoleSettings.Values.Sum(settings => settings.OpenTimeout.TotalSeconds));
      }
    }

    #endregion

    #region Internal Methods

    internal override void Bind(Connection connection)
    {
      // The list is built only once; later Binds only pick up the connection's current role until
      // Reset clears it.
      if (OrderedRoles == null)
      {
        var binding = connection.Configuration.Binding;

        if (binding.IsCollective)
        {
          RoleSettings = binding.RoleSettings;
        }

        var roles = connection.Service.Roles;

        // Without collective settings, every role gets the binding's timeouts and the same
        // priority, 1.
        if (RoleSettings == null)
        {
          RoleSettings = new RoleSettingsList();

          foreach (var role in roles.Values)
          {
            var settings = new RoleSettings
                             {
                               Uid = role.Uid,
                               Name = role.Name,
                               OpenTimeout = connection.Configuration.Binding.OpenTimeout,
                               OperationTimeout = connection.Configuration.Binding.OperationTimeout,
                               Priority = 1
                             };

            RoleSettings.Add(settings);
          }
        }

        if (roles.Count == 1)
        {
          _primaryRole = roles.Values.Single();
          OrderedRoles = new List<RoleEntity> { _primaryRole };
        }
        else
        {
          OrderedRoles = roles.OrderByPriority(RoleSettings);

          if (!OrderedRoles.Any())
            throw new PIConfigurationException
                  (Resources.Localizable.NoActiveCollectiveMember);

          // SingleOrDefault needs exactly one non-secondary role; when there are several, it
          // throws as well.
          _primaryRole = roles.Values.SingleOrDefault
                         (role => role.Type != RoleEntityType.Secondary);

          if (_primaryRole == null)
              throw new PIConfigurationException
                    (Resources.Localizable.NoPrimaryServerConfig);
        }

        for (var index = 0; index < OrderedRoles.Count; index++)
        {
          var role = OrderedRoles[index];
          ExecutionTrace.TraceRolePriority
            (connection.Uid,
             connection.Service.Name,
             role.Name,
             index,
             RoleSettings[role.Uid].Priority);
        }
      }

      if (connection.CurrentRole != null)
        CurrentRole = connection.CurrentRole;
    }

    internal override RoleEntity CurrentRole
    {
      // While a walk is running, base.CurrentRole is null, so the role under the cursor is
      // reported instead.
      get { return base.CurrentRole ?? (_position == -1 ? null : OrderedRoles[_position]); }
    }

    internal override Boolean HasMultipleRoles
    {
      get { return OrderedRoles.Count > 1; }
    }

    internal override void Reset()
    {
      RoleSettings = null;
      OrderedRoles = null;
      _primaryRole = null;
      _originalRole = null;
      _position = -1;
    }

    #endregion

    #region Public Properties

    public IList<RoleEntity> OrderedRoles
    {
      get;
      private set;
    }

    public RoleSettingsList RoleSettings
    {
      get;
      private set;
    }

    #endregion
  }
}
