// Stand-in for the telemetry log service: an HttpListener on 127.0.0.1 serving the REST routes that 075's
// clients use, backed by EventStore.
//   POST   Tau/Log/{app}/{tenant}            one event or an array of events (LogEvent) -> 201, 400 on a taken timestamp
//   PUT    Tau/Log/{app}/{tenant}            an event with the timestamp of a stored one -> 200, else 404
//   GET    Tau/Log/{app}[/{tenant}]?start=&end=[&pageSize=&tenantMarker=&timeMarker=]  events, or a LogEventPage
//          whose markers name the first event of the next page (its tenant and its time in ticks), empty on the last
//   DELETE Tau/Log/{app}/{tenant}?time=      one event; ?start=&end= a range -> 200, 404 when nothing matched
//   GET    Tau/Log/Configuration/{app}/{tenant}   the rulesets (JSON array, [] when none); PUT stores them
// Requests without an Authorization header get 401.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LogServiceStandIn
{
    public class LogServiceHost : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly EventStore _store = new EventStore();
        private readonly List<string> _requestLog = new List<string>();
        private int _failCount;
        private HttpStatusCode _failStatus;

        public LogServiceHost(int port)
        {
            Port = port;
            BaseAddress = "http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/";
            _listener.Prefixes.Add(BaseAddress);
        }

        public int Port { get; private set; }

        /// <summary>The server address to hand to the clients, ending in '/'.</summary>
        public string BaseAddress { get; private set; }

        public EventStore Store { get { return _store; } }

        /// <summary>"METHOD path status" of every request answered so far.</summary>
        public string[] RequestLog
        {
            get { lock (_requestLog) return _requestLog.ToArray(); }
        }

        /// <summary>A port on 127.0.0.1 that is free now.</summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Answers the next count event requests with the given status instead of serving them.</summary>
        public void FailNext(int count, HttpStatusCode status)
        {
            lock (_requestLog)
            {
                _failCount = count;
                _failStatus = status;
            }
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true, Name = "LogServiceStandIn" }.Start();
        }

        public void Dispose()
        {
            if (_listener.IsListening)
                _listener.Stop();
            _listener.Close();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            int status;
            string body = null;
            try
            {
                status = Handle(request, out body);
            }
            catch (Exception ex) when (ex is JsonException || ex is FormatException || ex is InvalidCastException)
            {
                status = 400;
                body = JsonConvert.SerializeObject(new { Message = ex.Message });
            }
            catch (Exception ex)
            {
                status = 500;
                body = JsonConvert.SerializeObject(new { Message = ex.Message });
            }

            lock (_requestLog)
                _requestLog.Add(request.HttpMethod + " " + request.Url.AbsolutePath + " " + status.ToString(CultureInfo.InvariantCulture));

            try
            {
                var response = context.Response;
                response.StatusCode = status;
                if (body != null)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    response.ContentType = "application/json; charset=utf-8";
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        private int Handle(HttpListenerRequest request, out string body)
        {
            body = null;
            const string root = "/Tau/Log/";
            string path = request.Url.AbsolutePath;
            if (!path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                return 404;
            if (string.IsNullOrEmpty(request.Headers["Authorization"]))
                return 401;

            string[] segments = path.Substring(root.Length).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(Uri.UnescapeDataString).ToArray();
            var query = ParseQuery(request.Url.Query);

            if (segments.Length == 3 && string.Equals(segments[0], "Configuration", StringComparison.OrdinalIgnoreCase))
            {
                switch (request.HttpMethod)
                {
                    case "GET":
                        body = _store.GetRulesets(segments[1], segments[2]);
                        return 200;
                    case "PUT":
                    case "POST":
                        var rulesets = JArray.Parse(ReadBody(request));
                        _store.SetRulesets(segments[1], segments[2], rulesets.ToString(Formatting.None));
                        return 204;
                    default:
                        return 405;
                }
            }

            if (segments.Length < 1 || segments.Length > 2)
                return 404;

            lock (_requestLog)
            {
                if (_failCount > 0)
                {
                    _failCount--;
                    return (int)_failStatus;
                }
            }

            string application = segments[0];
            string tenant = segments.Length == 2 ? segments[1] : null;

            switch (request.HttpMethod)
            {
                case "GET":
                    return Get(application, tenant, query, out body);
                case "POST":
                    if (tenant == null)
                        return 404;
                    var posted = JToken.Parse(ReadBody(request));
                    IEnumerable<JToken> items = posted.Type == JTokenType.Array ? posted.Children().ToArray() : new[] { posted };
                    return _store.Add(application, tenant, items) ? 201 : 400;
                case "PUT":
                    if (tenant == null)
                        return 404;
                    return _store.Update(application, tenant, JToken.Parse(ReadBody(request))) ? 200 : 404;
                case "DELETE":
                    if (tenant == null)
                        return 404;
                    int deleted;
                    if (query.ContainsKey("time"))
                    {
                        DateTime time = ParseTime(query["time"]);
                        deleted = _store.Delete(application, tenant, time, time.AddTicks(1));
                    }
                    else if (query.ContainsKey("start") && query.ContainsKey("end"))
                    {
                        deleted = _store.Delete(application, tenant, ParseTime(query["start"]), ParseTime(query["end"]));
                    }
                    else
                    {
                        return 400;
                    }
                    return deleted > 0 ? 200 : 404;
                default:
                    return 405;
            }
        }

        private int Get(string application, string tenant, Dictionary<string, string> query, out string body)
        {
            body = null;
            if (!query.ContainsKey("start") || !query.ContainsKey("end"))
                return 400;
            if (query.ContainsKey("schema"))
                return 400; // typed queries are not served by this stand-in

            var events = _store.Query(application, tenant, ParseTime(query["start"]), ParseTime(query["end"]));
            string pageSizeText;
            if (!query.TryGetValue("pageSize", out pageSizeText))
            {
                body = new JArray(events.Select(e => e.ToJson())).ToString(Formatting.None);
                return 200;
            }

            int pageSize = int.Parse(pageSizeText, CultureInfo.InvariantCulture);
            if (pageSize <= 0)
                return 400;

            string tenantMarker, timeMarker;
            query.TryGetValue("tenantMarker", out tenantMarker);
            query.TryGetValue("timeMarker", out timeMarker);
            IEnumerable<StoredEvent> rest = events;
            if (!string.IsNullOrEmpty(tenantMarker) && !string.IsNullOrEmpty(timeMarker))
            {
                var markerTime = new DateTime(long.Parse(timeMarker, CultureInfo.InvariantCulture), DateTimeKind.Utc);
                rest = events.SkipWhile(e =>
                {
                    int c = string.CompareOrdinal(e.Tenant, tenantMarker);
                    return c < 0 || (c == 0 && e.Timestamp < markerTime);
                });
            }

            var remaining = rest.ToList();
            var page = remaining.Take(pageSize).ToList();
            var next = remaining.Skip(pageSize).FirstOrDefault();
            body = new JObject(
                new JProperty("TenantMarker", next == null ? string.Empty : next.Tenant),
                new JProperty("TimeMarker", next == null ? string.Empty : next.Timestamp.Ticks.ToString(CultureInfo.InvariantCulture)),
                new JProperty("EventPage", new JArray(page.Select(e => e.ToJson())))).ToString(Formatting.None);
            return 200;
        }

        /// <summary>Query values unescaped without turning '+' into a space, so a "+hh:mm" offset survives.</summary>
        private static Dictionary<string, string> ParseQuery(string query)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string name = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                values[name] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            return values;
        }

        /// <summary>The body decoded with the charset the client labelled it with (the clients send UTF-16 and the system code page).</summary>
        private static string ReadBody(HttpListenerRequest request)
        {
            Encoding encoding = Encoding.UTF8;
            string contentType = request.ContentType ?? string.Empty;
            int at = contentType.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
            if (at >= 0)
            {
                string charset = contentType.Substring(at + 8).Split(';')[0].Trim().Trim('"');
                encoding = Encoding.GetEncoding(charset);
            }
            using (var reader = new StreamReader(request.InputStream, encoding))
                return reader.ReadToEnd();
        }

        /// <summary>A time without an offset is taken as UTC.</summary>
        public static DateTime ParseTime(string text)
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
        }

        public static DateTime ToUtc(DateTime time)
        {
            return time.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(time, DateTimeKind.Utc) : time.ToUniversalTime();
        }
    }
}
