/*
 * Drives a connection to one server without collective awareness. One open timeout and one
 * operation timeout apply to every role. The next role and the principal role are both whatever
 * CurrentRole holds, and only one connection attempt is allowed. Bind should run before use: it
 * loads the configured timeouts and, when no service uid is configured, builds the only role from
 * the configured server path and port.
 */
using System;
using OSIsoft.PI.Configuration;

namespace OSIsoft.PI.Net
{
  internal class BasicBehavior : ConnectionBehavior
  {
    /// <summary>
    /// These hold the binding defaults until Bind copies in the configured values. The setters
    /// ignore their role argument, so a change applies to every role.
    /// </summary>
    private TimeSpan _openTimeout = ConnectionBinding.DefaultOpenTimeout;
    private TimeSpan _operationTimeout = ConnectionBinding.DefaultOperationTimeout;

    public override ConnectionPreference Preference
    {
      get { return ConnectionPreference.Unknown; }
    }

    #region Properties

    internal override Boolean IsCollectiveAware
    {
      get { return false; }
    }

    #endregion

    #region Methods

    internal override RoleEntity GetNextRole()
    {
      return CurrentRole;
    }

    internal override TimeSpan GetOpenTimeout(RoleEntity role)
    {
      return _openTimeout;
    }

    internal override TimeSpan GetOperationTimeout(RoleEntity role)
    {
      return _operationTimeout;
    }

    internal override void SetOpenTimeout(RoleEntity role, TimeSpan timeout)
    {
      _openTimeout = timeout;
    }

    internal override void SetOperationTimeout(RoleEntity role, TimeSpan timeout)
    {
      _operationTimeout = timeout;
    }

    internal override RoleEntity GetPrincipalRole()
    {
      return CurrentRole;
    }

    #endregion

    #region Internal Properties

    internal override Int32 MaxConnectionAttempts
    {
      get { return 1; }
    }

    /// <summary>
    /// With one attempt allowed, the total equals the single open timeout.
    /// </summary>
    internal override TimeSpan TotalOpenTimeout
    {
      get { return _openTimeout; }
    }

    #endregion

    #region Internal Methods

    internal override void Bind(Connection connection)
    {
      _openTimeout = connection.Configuration.Binding.OpenTimeout;
      _operationTimeout = connection.Configuration.Binding.OperationTimeout;

      var serviceUid = connection.Configuration.ServiceUid;
      // When a service uid is set, no role is built here and CurrentRole keeps its previous value.
      if (String.IsNullOrWhiteSpace(serviceUid))
      {
        var host = new HostEntity
                     {
                       Path = connection.Configuration.ServerPath,
                       Port = connection.Configuration.ServerPort
                     };

        var role = new RoleEntity { Host = host };
        CurrentRole = role;
      }
    }

    internal override void Reset()
    { }

    #endregion
  }
}
