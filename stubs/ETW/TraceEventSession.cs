// Stand-in for the real-time trace session of the TraceEvent package: EnableProvider chooses the providers, the
// level and the keywords; Source.Process() hands every new event of the feed on this machine (EventFeed.cs) that
// one of them accepts to the Dynamic.All handlers until the session is stopped. As with ETW, the level and
// keywords filter the events: an event passes at its level or a more severe one, and an event without keywords
// passes any keyword mask.
using System;
using System.Collections.Generic;
using System.Threading;
using ETWStandIn;
using Microsoft.Diagnostics.Tracing.Parsers;

namespace Microsoft.Diagnostics.Tracing.Session
{
    public sealed class TraceEventSession : IDisposable
    {
        private readonly Dictionary<Guid, Tuple<TraceEventLevel, ulong>> _providers = new Dictionary<Guid, Tuple<TraceEventLevel, ulong>>();

        public TraceEventSession(string sessionName)
        {
            SessionName = sessionName;
            Source = new ETWTraceEventSource(this, new EventFeedReader());
        }

        public string SessionName { get; private set; }

        public ETWTraceEventSource Source { get; private set; }

        public bool EnableProvider(Guid providerGuid, TraceEventLevel providerLevel = TraceEventLevel.Verbose, ulong matchAnyKeywords = ulong.MaxValue)
        {
            lock (_providers)
            {
                bool known = _providers.ContainsKey(providerGuid);
                _providers[providerGuid] = Tuple.Create(providerLevel, matchAnyKeywords);
                return known;
            }
        }

        internal bool Accepts(TraceEvent data)
        {
            Tuple<TraceEventLevel, ulong> enabled;
            lock (_providers)
            {
                if (!_providers.TryGetValue(data.ProviderGuid, out enabled))
                    return false;
            }
            return (data.Level == TraceEventLevel.Always || data.Level <= enabled.Item1)
                && (data.Keywords == 0 || (data.Keywords & enabled.Item2) != 0);
        }

        public bool Stop(bool noThrow = false)
        {
            Source.StopProcessing();
            return true;
        }

        public void Dispose()
        {
            Stop(true);
        }
    }

    public sealed class ETWTraceEventSource
    {
        private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(100);

        private readonly TraceEventSession _session;
        private readonly EventFeedReader _reader;
        private readonly ManualResetEvent _stopped = new ManualResetEvent(false);

        internal ETWTraceEventSource(TraceEventSession session, EventFeedReader reader)
        {
            _session = session;
            _reader = reader;
            Dynamic = new DynamicTraceEventParser();
        }

        public DynamicTraceEventParser Dynamic { get; private set; }

        /// <summary>Events that no handler of Dynamic.All takes.</summary>
        public event Action<TraceEvent> UnhandledEvents;

        /// <summary>Delivers the events until the session stops; true when it stopped normally.</summary>
        public bool Process()
        {
            do
            {
                foreach (TraceEvent data in _reader.ReadNew())
                {
                    if (!_session.Accepts(data))
                        continue;
                    if (!Dynamic.Dispatch(data))
                        UnhandledEvents?.Invoke(data);
                }
            }
            while (!_stopped.WaitOne(PollInterval));
            return true;
        }

        public void StopProcessing()
        {
            _stopped.Set();
        }
    }
}

namespace Microsoft.Diagnostics.Tracing.Parsers
{
    public sealed class DynamicTraceEventParser
    {
        internal DynamicTraceEventParser()
        {
        }

        /// <summary>Every event of the enabled providers.</summary>
        public event Action<TraceEvent> All;

        internal bool Dispatch(TraceEvent data)
        {
            Action<TraceEvent> all = All;
            if (all == null)
                return false;
            all(data);
            return true;
        }
    }
}

namespace Microsoft.Diagnostics.Tracing.Stacks
{
    /// <summary>The package's stack-source namespace, which the tool imports; nothing of it runs here.</summary>
    internal static class StackSourceNamespace
    {
    }
}
