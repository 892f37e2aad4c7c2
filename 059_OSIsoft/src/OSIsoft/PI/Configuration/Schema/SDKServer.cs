/*
 * Wraps another ISDKServer and forwards each method and property to it, tracing a request before
 * the call and a response after it, or the exception before rethrowing it. Nearly every call goes
 * through Do: GetValue captures a getter's result through it, and SetValue first reads the current
 * value and skips the write when a comparer finds it equal to the new one. The two timeout getters
 * replace a stored zero with the global defaults passed to the constructor and raise small values
 * to the ConnectionBinding minimums. TimeoutComparer lets a stored zero count as equal to the
 * global default.
 */
using OSIsoft.PI.Configuration.Schema;
using OSIsoft.PI.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace OSIsoft.PI.Configuration.Schema
{
    class SDKServer : PISDKRegistry.ISDKServer
    {
        /// <summary>
        /// The two global timeouts are the fallbacks the timeout getters return when the wrapped
        /// server reports zero, and the defaults handed to TimeoutComparer by the timeout setters.
        /// </summary>
        public SDKServer(PISDKRegistry.ISDKServer server, TimeSpan globalOpenTimeout, TimeSpan globalOperationTimeout)
        {
            _server = server;
            _globalOperationTimeout = globalOperationTimeout;
            _globalOpenTimeout = globalOpenTimeout;
        }


        [ExcludeFromCodeCoverage]
        public void Confirm(string serverID)
        {
            Do(() => _server.Confirm(serverID), TracingResource.Confirm);
        }
        [ExcludeFromCodeCoverage]
        public PISDKRegistry.SDKCollective GetCollective(ref Boolean CreateCollective)
        {
            try
            {
                DirectoryProviderTrace.TraceRequest(GetType(), TracingResource.GetCollective, null);
                // The ref flag is copied into a local and the local is passed on. Any value the
                // wrapped call writes back stays in the local, so the caller's CreateCollective
                // keeps the value it went in with.
                var createCollective = CreateCollective;
                var col = _server.GetCollective(ref createCollective);
                DirectoryProviderTrace.TraceResponse(GetType(), TracingResource.GetCollective, (string)null);
                return col;
            }
            catch (Exception ex)
            {
                DirectoryProviderTrace.TraceResponse(GetType(), TracingResource.GetCollective, ex);
                throw;
            }
        }
        [ExcludeFromCodeCoverage]
        public void GetMemberData(ref Int32 nodeType, ref Int32 priority, ref Int32 commPeriod, ref Int32 syncPeriod, ref String description, ref String extArg1, ref Object extArg2)
        {
            try
            {
                DirectoryProviderTrace.TraceRequest(GetType(), TracingResource.GetMemberData, null);
                // The ref arguments are passed straight through, so values the wrapped server
                // writes into them reach the caller.
                _server.GetMemberData(ref nodeType, ref priority, ref commPeriod, ref syncPeriod, ref description, ref extArg1, ref extArg2);
                DirectoryProviderTrace.TraceResponse(GetType(), TracingResource.GetMemberData, (string)null);
            }
            catch (Exception ex)
            {
                DirectoryProviderTrace.TraceResponse(GetType(), TracingResource.GetMemberData, ex);
                throw;
            }
        }
        [ExcludeFromCodeCoverage]
        public Object GetSDKServerKey(String SDKValueName)
        {
            // The trace is labelled with the GetSDKVersionKey resource, whatever key is requested.
            return GetValue(() => _server.GetSDKServerKey(SDKValueName), TracingResource.GetSDKVersionKey);
        }
        [ExcludeFromCodeCoverage]
        public PISDKRegistry.SDKCollective MakeCollective(String CollectiveID, String Description, Int32 LastChangeTime, ref Boolean DeleteOld)
        {
            try
            {
                DirectoryProviderTrace.TraceRequest(GetType(), TracingResource.MakeCollective, null);
                var col = _server.MakeCollective(CollectiveID, Description, LastChangeTime, ref DeleteOld);
                DirectoryProviderTrace.TraceResponse(GetType(), TracingResource.MakeCollective, (string)null);
                return col;
            }
            catch (Exception ex)
            {
                DirectoryProviderTrace.TraceResponse(GetType(), TracingResource.MakeCollective, ex);
                throw;
            }
        }
        [ExcludeFromCodeCoverage]
        public void ReLoad(Int32 depth)
        {
            Do(() => _server.ReLoad(depth), TracingResource.Reload);
        }
        [ExcludeFromCodeCoverage]
        public void RemoveCollective()
        {
            Do(() => _server.RemoveCollective(), TracingResource.RemoveCollective);
        }
        [ExcludeFromCodeCoverage]
        public void SetMemberData(Int32 nodeType, Int32 priority, Int32 commPeriod, Int32 syncPeriod, String description, String extArg1, ref Object extArg2)
        {
            try
            {
                DirectoryProviderTrace.TraceRequest(GetType(), TracingResource.SetMemberData, null);
                _server.SetMemberData(nodeType, priority, commPeriod, syncPeriod, description, extArg1, ref extArg2);
                DirectoryProviderTrace.TraceResponse(GetType(), TracingResource.SetMemberData, (string)null);
            }
            catch (Exception ex)
            {
                DirectoryProviderTrace.TraceResponse(GetType(), TracingResource.SetMemberData, ex);
                throw;
            }
        }
        [ExcludeFromCodeCoverage]
        public void SetSDKServerKey(String SDKValueName, ref Object SDKKeyValue)
        {
            try
            {
                // Only this request trace carries extra detail: the key name formatted through the
                // RegKeyName resource.
                DirectoryProviderTrace.TraceRequest(GetType(), TracingResource.SetSDKVersionKey, String.Format(TracingResource.RegKeyName, SDKValueName));
                _server.SetSDKServerKey(SDKValueName, ref SDKKeyValue);
                DirectoryProviderTrace.TraceResponse(GetType(), TracingResource.SetSDKVersionKey, (string)null);
            }
            catch (Exception ex)
            {
                DirectoryProviderTrace.TraceResponse(GetType(), TracingResource.SetSDKVersionKey, ex);
                throw;
            }
        }
        public String ConfigStr
        {
            [ExcludeFromCodeCoverage]
            get { return GetValue(() => _server.ConfigStr, TracingResource.ConfigStr_get); }
            // The current value is read through this wrapper's own traced getter, so a setter call
            // emits a get trace before any set trace. InvariantCulture string comparison is
            // case-sensitive, so a change of letter case alone is still written.
            set { SetValue<string>(value, () => ConfigStr, StringComparer.InvariantCulture, () => _server.ConfigStr = value, TracingResource.ConfigStr_set); }
        }
        public Int32 ConnectTimeout
        {
            [ExcludeFromCodeCoverage]
            get
            {
                // The raw value is read first and adjusted afterwards. A stored 0 means "use the
                // global default", so with a global open timeout of 30 seconds a stored 0 reads as
                // 30. A nonzero value at or below MinOpenTimeout reads as that minimum.
                var result = GetValue(() => _server.ConnectTimeout, TracingResource.ConnectTimeout_get);
                //PISDKReg should check if the open timeout is 0 and convert it to the value that is equal to the PICommonSDK/Comm/OpenTimeout in PISDK.ini.
                if (TimeSpan.FromSeconds(result) == TimeSpan.Zero)
                {
                    result = (int)_globalOpenTimeout.TotalSeconds;   //The global default open timeout
                }
                else if (TimeSpan.FromSeconds(result) <= ConnectionBinding.MinOpenTimeout)
                {
                    result = (int)ConnectionBinding.MinOpenTimeout.TotalSeconds;
                }
                return result;
            }
            // The comparison uses the getter's adjusted result, not the raw stored value. A new
            // value equal to what the getter reports, such as the global default over a stored 0
            // or the minimum over a smaller stored value, is therefore skipped and leaves the
            // stored value unchanged.
            set { SetValue(value, () => ConnectTimeout, new TimeoutComparer((int)_globalOpenTimeout.TotalSeconds), () => _server.ConnectTimeout = value, TracingResource.ConnectTimeout_set); }
        }
        public String DefaultUser
        {
            [ExcludeFromCodeCoverage]
            get { return GetValue(() => _server.DefaultUser, TracingResource.DefaultUser_get); }
            set { SetValue(value, () => DefaultUser, StringComparer.InvariantCulture, () => _server.DefaultUser = value, TracingResource.DefaultUser_set); }
        }
        public Boolean IsCollective
        {
            [ExcludeFromCodeCoverage]
            get { return GetValue(() => _server.IsCollective, TracingResource.IsCollective); }
        }
        public Boolean IsConfirmed
        {
            [ExcludeFromCodeCoverage]
            get { return GetValue(() => _server.IsConfirmed, TracingResource.IsConfirmed_get); }
            // Unlike ConfigStr, this compares against the wrapped server's value directly, so no
            // extra get trace is emitted.
            set { SetValue(value, () => _server.IsConfirmed, Comparer<bool>.Default, () => _server.IsConfirmed = value, TracingResource.IsConfirmed_set); }
        }
        public Boolean IsDefault
        {
            // The flag is read from the "defaultServer" SDK key rather than from the wrapped
            // IsDefault property: any nonzero integer reads as true. Writes still go through the
            // wrapped IsDefault property.
            [ExcludeFromCodeCoverage]
            get { return Convert.ToBoolean(GetValue(() => Convert.ToInt32(this._server.GetSDKServerKey("defaultServer")), TracingResource.IsDefault_get)); }
            set { SetValue(value, () => IsDefault, Comparer<bool>.Default, () => _server.IsDefault = value, TracingResource.IsDefault_set); }
        }
        public String Name
        {
            [ExcludeFromCodeCoverage]
            get { return GetValue(() => _server.Name, TracingResource.Name_get); }
            set { SetValue<string>(value, () => _server.Name, StringComparer.InvariantCulture, () => _server.Name = value, TracingResource.Name_set); }
        }
        public String Path
        {
            [ExcludeFromCodeCoverage]
            get { return GetValue(() => _server.Path, TracingResource.Path_get); }
            set { SetValue<string>(value, () => _server.Path, StringComparer.InvariantCulture, () => _server.Path = value, TracingResource.Path_set); }
        }
        public String PathOverride
        {
            [ExcludeFromCodeCoverage]
            get { return GetValue(() => _server.PathOverride, TracingResource.PathOverride_get); }
            set { SetValue<string>(value, () => _server.PathOverride, StringComparer.InvariantCulture, () => _server.PathOverride = value, TracingResource.PathOverride_set); }
        }
        public Int32 Port
        {
            [ExcludeFromCodeCoverage]
            get { return GetValue(() => _server.Port, TracingResource.Port_get); }
            set { SetValue<int>(value, () => _server.Port, Comparer<int>.Default, () => _server.Port = value, TracingResource.Port_set); }
        }
        public Int32 Priority
        {
            [ExcludeFromCodeCoverage]
            get { return GetValue(() => _server.Priority, TracingResource.Priority_get); }
            set { SetValue<int>(value, () => _server.Priority, Comparer<int>.Default, () => _server.Priority = value, TracingResource.Priority_set); }
        }
        public String ServerID
        {
            [ExcludeFromCodeCoverage]
            get { return GetValue(() => _server.ServerID, TracingResource.ServerID_get); }
            set { SetValue<string>(value, () => _server.ServerID, StringComparer.InvariantCulture, () => _server.ServerID = value, TracingResource.ServerID_set); }
        }
        public String SrvType
        {
            [ExcludeFromCodeCoverage]
            get { return GetValue(() => _server.SrvType, TracingResource.SrvType_get); }
            set { SetValue<string>(value, () => _server.SrvType, StringComparer.InvariantCulture, () => _server.SrvType = value, TracingResource.SrvType_set); }
        }
        public Int32 Timeout
        {
            [ExcludeFromCodeCoverage]
            get
            {
                //When the server timeout is 0, PI SDK is using the default value (PICommonSDK/Client/OperationTimeout in PISDK.ini).
                var result = GetValue(() => _server.Timeout, TracingResource.Timeout_get);
                // Same substitution as ConnectTimeout, using the global operation timeout and
                // MinOperationTimeout instead.
                if (TimeSpan.FromSeconds(result) == TimeSpan.Zero)
                {
                    result = (int)_globalOperationTimeout.TotalSeconds;   //The global default operation timeout
                }
                else if (TimeSpan.FromSeconds(result) <= ConnectionBinding.MinOperationTimeout)
                {
                    result = (int)ConnectionBinding.MinOperationTimeout.TotalSeconds;
                }
                return result;
            }
            // This compares against the raw stored timeout, so TimeoutComparer matters here. With
            // a global operation timeout of 60, a stored 0 and a new value of 60 give Compare(0,
            // 60) = 0 and no write happens. A new value of 59 is written.
            set { SetValue(value, () => _server.Timeout, new TimeoutComparer((int)_globalOperationTimeout.TotalSeconds), () => _server.Timeout = value, TracingResource.Timeout_set); }
        }

        /// <summary>
        /// Shared by GetValue, SetValue and most methods. The request trace carries no detail. A
        /// failure is traced with its exception and rethrown with throw;, which keeps the original
        /// stack trace, so callers see the wrapped server's exception unchanged.
        /// </summary>
        private void Do(Action action, string methodName)
        {
            try
            {
                DirectoryProviderTrace.TraceRequest(GetType(), methodName, null);
                action();
                DirectoryProviderTrace.TraceResponse(GetType(), methodName, (string)null);
            }
            catch (Exception ex)
            {
                DirectoryProviderTrace.TraceResponse(GetType(), methodName, ex);
                throw;
            }
        }

        /// <summary>
        /// The closure assigns the captured local inside Do. The initial default(T) is never handed
        /// back on failure, because an exception from the getter propagates out of Do.
        /// </summary>
        private T GetValue<T>(Func<T> getter, string methodName)
        {
            T value = default(T);
            Action action = () =>
            {
                value = getter();
            };
            Do(action, methodName);
            return value;
        }

        /// <summary>
        /// The getter runs outside Do, so a getter on the wrapped server is not traced here and an
        /// exception from it propagates without a response trace. When the comparer returns 0, only
        /// a SameValue trace is written and the setter never runs.
        /// </summary>
        private void SetValue<T>(T value, Func<T> getter, IComparer<T> comparer, Action setter, string methodName)
        {
            if (comparer.Compare(getter(), value) == 0)
            {
                DirectoryProviderTrace.Trace(GetType(), methodName, TracingResource.SameValue);
                return;
            }
            Do(setter, methodName);
        }

        /// <summary>
        /// The wrapped instance: every read and write in this class ends up on it.
        /// </summary>
        private readonly PISDKRegistry.ISDKServer _server;
        private TimeSpan _globalOperationTimeout;
        private TimeSpan _globalOpenTimeout;

    }
    /// <summary>
    /// Compares timeouts where zero stands for the global default. Only the first argument gets
    /// this treatment: Compare(0, 60) with a default of 60 returns 0, while Compare(60, 0) falls
    /// through to the ordinary integer comparison and returns nonzero.
    /// </summary>
    class TimeoutComparer : IComparer<int>
    {
        public TimeoutComparer(int defaultValue)
        {
            _defaultValue = defaultValue;
        }

        public int Compare(int actual, int expected)
        {
            // The special case needs both conditions. Compare(0, 45) with a default of 60 still
            // reports a difference, so the write happens.
            if (actual == 0 && expected == _defaultValue)
            {
                return 0;
            }
            else
            {
                return _baseComparer.Compare(actual, expected);
            }
        }

        private readonly IComparer<int> _baseComparer = Comparer<int>.Default;
        private readonly int _defaultValue;

    }
}
