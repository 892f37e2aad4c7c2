/*
 * Makes the collective's primary server the preferred connection target by adjusting role
 * priorities in the binding's settings, then delegates everything else to a wrapped behavior. The
 * Failback feature and the public constructor wrap a HighestPriorityBehavior, which also fails
 * back to higher-priority roles. Any other feature wraps a plain FailoverBehavior. Bind edits the
 * priorities first and then binds the wrapped behavior, so the ordering it builds reflects them.
 */
using System;
using System.Linq;
using OSIsoft.PI.Resources;
using OSIsoft.PI.Configuration;

namespace OSIsoft.PI.Net
{
  public sealed class PreferPrimaryBehavior : ConnectionBehavior
  {
    private readonly ConnectionBehavior _behavior;

    public PreferPrimaryBehavior() : this(PreferPrimaryFeature.Failback) {}

    internal PreferPrimaryBehavior(PreferPrimaryFeature feature)
    {
      Feature = feature;
      // Failback, the default, selects the behavior that also watches higher-priority roles; every
      // other feature uses ordered failover only.
      _behavior = feature != PreferPrimaryFeature.Failback
                    ? (ConnectionBehavior)new FailoverBehavior()
                    : new HighestPriorityBehavior();
    }

    internal PreferPrimaryFeature Feature
    {
      get;
    }

    public override ConnectionPreference Preference
    {
      get { return ConnectionPreference.PreferPrimary; }
    }

    internal override Boolean HasMultipleRoles
    {
      get { return _behavior.HasMultipleRoles; }
    }

    internal override Boolean IsCollectiveAware
    {
      get { return _behavior.IsCollectiveAware; }
    }

    internal override RoleEntity CurrentRole
    {
      get { return _behavior.CurrentRole; }
      set { _behavior.CurrentRole = value; }
    }

    internal override Int32 MaxConnectionAttempts
    {
      get { return _behavior.MaxConnectionAttempts; }
    }

    internal override Boolean ReconnectSynchronously
    {
      get { return _behavior.ReconnectSynchronously; }
    }

    internal override Boolean ReconnectWhenDisconnected
    {
      get { return _behavior.ReconnectWhenDisconnected; }
    }

    internal override Boolean ReinvokeRPCWhenReconnected
    {
      get { return _behavior.ReinvokeRPCWhenReconnected; }
    }

    public override BindingBehaviorType Type
    {
      get { return _behavior.Type; }
    }

    /// <summary>
    /// Only the managed disposal path disposes the wrapped behavior.
    /// </summary>
    override protected void Dispose(Boolean disposing)
    {
      if (disposing)
        _behavior.Dispose();
    }

    internal override RoleEntity GetPrincipalRole()
    {
      return _behavior.GetPrincipalRole();
    }

    internal override RoleEntity GetNextRole()
    {
      return _behavior.GetNextRole();
    }

    internal override TimeSpan GetOpenTimeout(RoleEntity role)
    {
      return _behavior.GetOpenTimeout(role);
    }

    internal override TimeSpan GetOperationTimeout(RoleEntity role)
    {
      return _behavior.GetOperationTimeout(role);
    }

    internal override void SetOpenTimeout(RoleEntity role, TimeSpan timeout)
    {
      _behavior.SetOpenTimeout(role, timeout);
    }

    internal override void SetOperationTimeout(RoleEntity role, TimeSpan timeout)
    {
      _behavior.SetOperationTimeout(role, timeout);
    }

    internal override TimeSpan TotalOpenTimeout
    {
      get { return _behavior.TotalOpenTimeout; }
    }

    internal override void Bind(Connection connection)
    {
      var service = connection.Service;
      var config = connection.Configuration;
      var currentRole = connection.CurrentRole;
      var binding = config.Binding;

      // When there are no settings yet, defaults are written back to the binding: non-secondary
      // roles get priority 1 and secondary roles get 2, so a primary is ordered first.
      if (binding.RoleSettings == null)
      {
        var roleSettingsList = new RoleSettingsList();

        foreach (var role in service.Roles.Values)
        {
          var roleSettings = new RoleSettings
                               {
                                 Uid = role.Uid,
                                 Name = role.Name,
                                 OpenTimeout = connection.Configuration.Binding.OpenTimeout,
                                 OperationTimeout = connection.Configuration.Binding.OperationTimeout,
                                 Priority = role.Type == RoleEntityType.Secondary ? 2 : 1
                               };
          roleSettingsList.Add(roleSettings);
        }

        binding.RoleSettings = roleSettingsList;
      }
      else
      {
        // Exactly one non-secondary role is required: when there is none, the check below throws,
        // and when there is more than one, SingleOrDefault throws.
        var primaryRole = service.Roles.Values.SingleOrDefault
                          (role => role.Type != RoleEntityType.Secondary);

        if (primaryRole == null)
            throw new PIConfigurationException(Localizable.NoPrimaryServerConfig);

        if (currentRole != null)
        {
          var settings = config.Binding.RoleSettings;
          var roleSettings = settings[currentRole.Uid];

          // A secondary that is current at priority 0 is moved down one step, and the primary is
          // set to 0. Example: primary 1, current secondary 0 and another secondary 2 become 0, 1
          // and 3.
          if (currentRole.Type == RoleEntityType.Secondary &&
              roleSettings.Priority == 0)
          {
            foreach (var item in settings.Values)
            {
              if (String.Equals(item.Uid, primaryRole.Uid, StringComparison.InvariantCultureIgnoreCase))
              {
                item.Priority = 0;
              }
              else
              {
                item.Priority = item.Priority + 1;
              }
            }

            // Returns early so the primary's priority, already set to 0, is not touched again
            // below.
            _behavior.Bind(connection);
            return;
          }
        }

        var primarySettings = binding.RoleSettings[primaryRole.Uid];
        // Otherwise the primary is raised to priority 0 unless it is already at 0 or below; for
        // example, a configured 2 becomes 0.
        if (primarySettings.Priority > 0)
          primarySettings.Priority = 0;
      }

      _behavior.Bind(connection);
    }

    /// <summary>
    /// Reset is passed on unchanged; the priorities written into the binding are not restored.
    /// </summary>
    internal override void Reset()
    {
      _behavior.Reset();
    }
  }
}
