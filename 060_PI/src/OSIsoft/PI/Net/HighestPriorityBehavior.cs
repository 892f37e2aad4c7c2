/*
 * Adds failback on top of a wrapped FailoverBehavior, which answers every role, timeout and
 * reconnect query. After Bind, if the connection's current role is not first in priority order,
 * background channels are opened to the higher-priority roles. When one of them raises Opened, the
 * main connection is switched to that role on a worker task. An interlocked flag lets only one
 * switch run at a time, and Dispose, Reset and GetInternalBehavior set it to stop further switches
 * before tearing the channels down. Channels that are replaced are disposed on a background
 * cleanup task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Diagnostics;

namespace OSIsoft.PI.Net
{
  public class HighestPriorityBehavior : ConnectionBehavior
  {
    /// <summary>
    /// Owned by this object until GetInternalBehavior hands it out and nulls this field.
    /// </summary>
    private FailoverBehavior _behavior = new FailoverBehavior();
    /// <summary>
    /// 0 while a switch may start; 1 while one runs or once teardown has begun.
    /// </summary>
    private Int32 _switching;
    private Connection _connection;
    private Task _switchingTask;
    private Task _cleanupTask;
    private List<ClientChannel> _childConnections = new List<ClientChannel>();

    public override ConnectionPreference Preference
    {
      get { return ConnectionPreference.HighestPriority; }
    }

    public override BindingBehaviorType Type
    {
      get { return BindingBehaviorType.Failover; }
    }

    internal override RoleEntity GetPrincipalRole()
    {
      return _behavior.GetPrincipalRole();
    }

    #region Properties

    internal override Boolean IsCollectiveAware
    {
      get { return _behavior.IsCollectiveAware; }
    }

    #endregion

    #region Methods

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

    #endregion

    #region Internal Properties

    internal override Boolean ReconnectWhenDisconnected
    {
      get { return _behavior.ReconnectWhenDisconnected; }
    }

    internal override Boolean ReconnectSynchronously
    {
      get { return _behavior.ReconnectSynchronously; }
    }

    internal override Boolean ReinvokeRPCWhenReconnected
    {
      get { return _behavior.ReinvokeRPCWhenReconnected; }
    }

    internal override Int32 MaxConnectionAttempts
    {
      get { return _behavior.MaxConnectionAttempts; }
    }

    internal override TimeSpan TotalOpenTimeout
    {
      get { return _behavior.TotalOpenTimeout; }
    }

    private void WaitForSwitching()
    {
      // Takes the pending switch task and clears the field in one step, so the task is awaited at
      // most once. Waiting is skipped when called from inside that same task, because the wait
      // would never finish.
      var task = Interlocked.Exchange(ref _switchingTask, null);

      if (task != null && task.Id != Task.CurrentId)
      {
        task.Wait();
        task.Dispose();
      }
    }

    private void SwitchConnection(Object sender, EventArgs e)
    {
      // Only the caller that moves the flag from 0 to 1 goes on; Opened events that arrive in the
      // meantime are dropped.
      var switching = Interlocked.CompareExchange(ref _switching, 1, 0);

      if (switching == 1)
        return;

      if (_connection.DisconnectedByUser)
        return;

      var childConnection = sender as ClientChannel;

      if (childConnection != null)
      {
        // Read before the task starts, so the switch targets the role of the channel that opened.
        var currentRole = childConnection.CurrentRole;

        this._switchingTask = Task.Run
                        (() =>
                    {
                      if (_connection.DisconnectedByUser)
                          return;

                      try
                      {
                        _connection.SwitchRole(currentRole);
                         ExecutionTrace.TraceEndChildConnections
                            (_connection.Uid, _connection.Service.Name, CurrentRole);
                      }
                      catch (InvalidOperationException ex)
                      {
                        ExecutionTrace.TraceWarning
                           (nameof(HighestPriorityBehavior) + "." +
                            nameof(SwitchConnection), "{0}", ex.Message);
                      }
                      catch (PIConnectionException)
                      { }
                      catch (Exception ex)
                      {
                        ExecutionTrace.TraceAssert
                           (nameof(HighestPriorityBehavior) + "." +
                            nameof(SwitchConnection), "{0}", ex);
                      }

                      // Every exception is caught above, so the flag is cleared and a later Opened
                      // event can switch again.
                      _switching = 0;
                    }
                );
      }
    }

    private void ClearChildConnections()
    {
      WaitForSwitching();

      // A fresh list is swapped in before disposing, so channels added in the meantime are not
      // disposed with the old ones.
      var childConnections = Interlocked.Exchange
                                    (ref _childConnections, new List<ClientChannel>());

      // Waiting for the previous cleanup keeps at most one cleanup task alive.
      if (_cleanupTask != null)
      {
        _cleanupTask.Wait();
        _cleanupTask.Dispose();
      }

      this._cleanupTask = Task.Run
                        (() =>
                    {
                      foreach (var connection in childConnections)
                        connection.Dispose();
                    });
    }

    /// <summary>
    /// Returns true with a channel to watch when the role is not reachable yet, or when a direct
    /// switch failed with anything other than InvalidOperationException. Returns false when the
    /// user has disconnected, or when the role answered at once and the direct switch either
    /// succeeded or raised InvalidOperationException.
    /// </summary>
    private Boolean TryGetChildConnection
      (RoleEntity role, RoleSettings settings, out ClientChannel channel)
    {
      ExecutionTrace.TraceStartChildConnection(_connection.Uid,
                                               _connection.Service.Name,
                                               role);

      if (_connection.DisconnectedByUser)
      {
        ExecutionTrace.TraceDisconnectedByUser
             (nameof(HighestPriorityBehavior) + "." +
              nameof(TryGetChildConnection), _connection.Uid);
        channel = null;
        return false;
      }

      channel = ClientChannel.BindToServer(role.Host.Path,
                                           role.Host.Port,
                                           null,
                                           settings.OpenTimeout,
                                           settings.OperationTimeout,
                                           _connection.Credential,
                                           new ReconnectBehavior(),
                                           true);
      // The role is already reachable, so pending channels are dropped and the switch is made here
      // rather than through Opened.
      if (channel.Connected)
      {
        ClearChildConnections();

        try
        {
          _connection.SwitchRole(role);
        }
        catch (InvalidOperationException ex)
        {
          ExecutionTrace.TraceWarning
             (nameof(HighestPriorityBehavior) + "." +
              nameof(TryGetChildConnection), "{0}", ex.Message);
          channel = null;
          return false;
        }
        catch (Exception ex)
        {
          ExecutionTrace.TracePINetException(ex);
          channel.Dispose();
          // After any other failure, a new channel is opened so the switch can still happen when
          // its Opened event fires.
          channel =
            ClientChannel.BindToServer
              (role.Host.Path,
               role.Host.Port,
               null,
               settings.OpenTimeout,
               settings.OperationTimeout,
               _connection.Credential,
               new ReconnectBehavior(),
               true);
          return true;
        }

        // The switch succeeded, so this channel is no longer needed.
        channel.Dispose();
        channel = null;

        ExecutionTrace.TraceEndChildConnections(_connection.Uid, _connection.Service.Name, CurrentRole);
          
        return false;
      }

      return true;
    }

    internal override void Bind(Connection connection)
    {
      // Only the first connection is kept; later Binds reuse it.
      if (_connection == null)
      {
        _connection = connection;
      }

      // Existing channels are cleared before rebinding, so none of them keep watching roles from
      // an earlier binding.
      ClearChildConnections();
      _behavior.Bind(connection);

      var settings = _behavior.RoleSettings;
      var roles = _behavior.OrderedRoles;

      if (CurrentRole != null)
      {
        var roleSettings = settings[CurrentRole.Uid];
        var index = roles.IndexOf(CurrentRole);
        // Index 0 is already the highest priority, so no failback channel is needed.
        if (index > 0)
        {
          var newConnections = new List<ClientChannel>();

          // At priority 1, only the first ordered role is tried. Otherwise every role with a
          // smaller priority number that is not -1 gets a channel. Example: with the current role
          // at priority 3 and the others at 1, 2 and -1, the roles at 1 and 2 are tried.
          if (roleSettings.Priority == 1)
          {
            var role = roles[0];
            roleSettings = settings[role.Uid];

            ClientChannel channel;
            if (TryGetChildConnection(role, roleSettings, out channel))
              newConnections.Add(channel);
          }
          else
          {
            var service = connection.Service;

            foreach (var item in settings.Values.Where(s => s.Priority < roleSettings.Priority && s.Priority > -1))
            {
              var role = service.Roles[item.Uid];

              ClientChannel channel;
              if (TryGetChildConnection(role, item, out channel))
                newConnections.Add(channel);
            }
          }

          if (_connection.DisconnectedByUser)
          {
            foreach (var channel in newConnections)
            {
              channel.Dispose();
            }
          }

          if (newConnections.Any())
          {
            _childConnections.AddRange(newConnections);

            foreach (var channel in newConnections)
            {
              // A channel that opens triggers SwitchConnection for its role.
              channel.Opened += SwitchConnection;
            }
          }
        }
      }
    }

    override protected void Dispose(bool disposing)
    {
      // Null once GetInternalBehavior has handed the wrapped behavior out; it is then owned
      // elsewhere and is not disposed here.
      if (_behavior == null)
        return;

      // Set before clearing, so an Opened event during teardown cannot start a switch.
      _switching = 1;

      if (disposing)
      {
        ClearChildConnections();
        _behavior.Dispose();
      }
    }

    internal FailoverBehavior GetInternalBehavior()
    {
      _switching = 1;
      ClearChildConnections();
      // The field is nulled, so a later Dispose of this wrapper leaves the returned behavior
      // alone.
      return Interlocked.Exchange(ref _behavior, null);
    } 

    internal override RoleEntity CurrentRole
    {
      get { return _behavior.CurrentRole; }
      set { _behavior.CurrentRole = value; }
    }

    internal override Boolean HasMultipleRoles
    {
      get { return _behavior.HasMultipleRoles; }
    }

    internal override void Reset()
    {
      _switching = 1;
      ClearChildConnections();
      _behavior.Reset();
    }

    internal IList<RoleEntity> OrderedRoles
    {
      get { return _behavior.OrderedRoles; }
    }

    #endregion
  }
}
