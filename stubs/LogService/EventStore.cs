// Stand-in for the telemetry log service's store: events per application and tenant, keyed by their
// timestamp, and the rulesets the service hands to clients. Held in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace LogServiceStandIn
{
    public class StoredEvent
    {
        public string Application;
        public string Tenant;
        public DateTime Timestamp;
        public JToken Payload;

        /// <summary>The event as the service hands it out: the LogEvent contract.</summary>
        public JObject ToJson()
        {
            return new JObject(
                new JProperty("TenantId", Tenant),
                new JProperty("Timestamp", Timestamp),
                new JProperty("Payload", Payload));
        }
    }

    public class EventStore
    {
        private readonly object _lock = new object();
        private readonly List<StoredEvent> _events = new List<StoredEvent>();
        private readonly Dictionary<string, string> _rulesets = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Stores all items or none: false when one of them has the timestamp of a stored event of the tenant
        /// or of another item.
        /// </summary>
        public bool Add(string application, string tenant, IEnumerable<JToken> items)
        {
            lock (_lock)
            {
                var batch = new List<StoredEvent>();
                foreach (var item in items)
                {
                    var evt = FromItem(application, tenant, item);
                    if (evt.Timestamp == DateTime.MinValue)
                    {
                        // No timestamp given: the service stamps its own, unique within the tenant.
                        evt.Timestamp = DateTime.UtcNow;
                        while (Find(application, tenant, evt.Timestamp) != null || batch.Any(b => b.Timestamp == evt.Timestamp))
                            evt.Timestamp = evt.Timestamp.AddTicks(1);
                    }
                    else if (Find(application, tenant, evt.Timestamp) != null || batch.Any(b => b.Timestamp == evt.Timestamp))
                    {
                        return false;
                    }
                    batch.Add(evt);
                }
                _events.AddRange(batch);
                return true;
            }
        }

        /// <summary>Replaces the payload of the stored event with the item's timestamp; false when there is none.</summary>
        public bool Update(string application, string tenant, JToken item)
        {
            lock (_lock)
            {
                var evt = FromItem(application, tenant, item);
                var stored = Find(application, tenant, evt.Timestamp);
                if (stored == null)
                    return false;
                stored.Payload = evt.Payload;
                return true;
            }
        }

        /// <summary>Events of the application (of one tenant, or of all when tenant is null) in [start, end), ordered by tenant and time.</summary>
        public List<StoredEvent> Query(string application, string tenant, DateTime start, DateTime end)
        {
            lock (_lock)
            {
                return _events
                    .Where(e => Matches(e, application, tenant) && e.Timestamp >= start && e.Timestamp < end)
                    .OrderBy(e => e.Tenant, StringComparer.Ordinal).ThenBy(e => e.Timestamp)
                    .ToList();
            }
        }

        /// <summary>Deletes the events of the tenant in [start, end); returns how many.</summary>
        public int Delete(string application, string tenant, DateTime start, DateTime end)
        {
            lock (_lock)
            {
                return _events.RemoveAll(e => Matches(e, application, tenant) && e.Timestamp >= start && e.Timestamp < end);
            }
        }

        public string GetRulesets(string application, string tenant)
        {
            lock (_lock)
            {
                string json;
                return _rulesets.TryGetValue(application + "/" + tenant, out json) ? json : "[]";
            }
        }

        public void SetRulesets(string application, string tenant, string json)
        {
            lock (_lock)
            {
                _rulesets[application + "/" + tenant] = json;
            }
        }

        private StoredEvent Find(string application, string tenant, DateTime timestamp)
        {
            return _events.FirstOrDefault(e => Matches(e, application, tenant) && e.Timestamp == timestamp);
        }

        private static bool Matches(StoredEvent e, string application, string tenant)
        {
            return string.Equals(e.Application, application, StringComparison.OrdinalIgnoreCase)
                && (tenant == null || string.Equals(e.Tenant, tenant, StringComparison.Ordinal));
        }

        /// <summary>
        /// A LogEvent item ({TenantId, Timestamp, Payload}) keeps its timestamp and payload; any other item is
        /// all payload, without a timestamp.
        /// </summary>
        private static StoredEvent FromItem(string application, string tenant, JToken item)
        {
            var evt = new StoredEvent { Application = application, Tenant = tenant, Payload = item, Timestamp = DateTime.MinValue };
            var obj = item as JObject;
            if (obj != null)
            {
                var time = obj.GetValue("Timestamp", StringComparison.OrdinalIgnoreCase);
                if (time != null)
                {
                    evt.Timestamp = LogServiceHost.ToUtc(time.Type == JTokenType.Date ? time.Value<DateTime>() : LogServiceHost.ParseTime((string)time));
                    var payload = obj.GetValue("Payload", StringComparison.OrdinalIgnoreCase);
                    evt.Payload = payload ?? JValue.CreateNull();
                }
            }
            return evt;
        }
    }
}
