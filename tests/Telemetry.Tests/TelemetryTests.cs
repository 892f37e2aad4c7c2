using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security;
using System.Security.Cryptography;
using System.Threading;
using LogServiceStandIn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OSIsoft.Tau.LogService.Contracts;
using OSIsoft.Tau.LogService.LogServiceClient;
using OSIsoft.Tau.LogService.LogServiceClient.Rules;
using Xunit;

namespace Telemetry.Tests
{
    /// <summary>Rule class a served ruleset names: blocks every message that carries a "secret".</summary>
    public class TelemetryRules
    {
        /// <summary>
        /// Returns true when the message, serialized to JSON, has a top-level "secret" property.
        /// For example, new { secret = "s3cr3t" } gives true and new { n = 1 } gives false.
        /// </summary>
        public bool BlockSecrets(object message, double rate)
        {
            return JToken.FromObject(message)["secret"] != null;
        }
    }

    public class TelemetryTests
    {
        private const string App = "TelemetryTests";
        /// <summary>
        /// The 1234567 added ticks are 0.1234567 s, so every timestamp built from T0 has a
        /// sub-second part. Update and Delete below find their events by such timestamps.
        /// </summary>
        private static readonly DateTime T0 = new DateTime(2024, 1, 1, 12, 0, 0, DateTimeKind.Utc).AddTicks(1234567);

        private static SecureString Secure(string text)
        {
            var s = new SecureString();
            foreach (char c in text) s.AppendChar(c);
            return s;
        }

        private static LogClient NewClient(LogServiceHost service, string tenant)
        {
            // Every client uses the same application name and fixed credentials; only the tenant
            // changes between tests.
            return new LogClient(App, service.BaseAddress, tenant, Secure("svc"), Secure("pw"), "ns", "realm");
        }

        private static LogServiceHost StartService()
        {
            // FreePort gives each test its own port, so the services of different tests stay
            // apart.
            var service = new LogServiceHost(LogServiceHost.FreePort());
            service.Start();
            return service;
        }

        /// <summary>
        /// Starts with both markers empty to ask for the first page. It then sends back the markers
        /// each page returns, until the tenant marker comes back empty. Because of the do-while, at
        /// least one request is made. With 5 events and a page size of 2, the pages hold 2, 2 and 1
        /// events, so pages ends at 3.
        /// </summary>
        private static JObject[] ReadAllPaged(LogClient client, string tenant, DateTime start, DateTime end, ushort pageSize, out int pages)
        {
            var events = new System.Collections.Generic.List<JObject>();
            string tenantMarker = string.Empty, timeMarker = string.Empty;
            pages = 0;
            do
            {
                var page = (JObject)client.GetPage(tenant, start, end, pageSize, tenantMarker, timeMarker);
                pages++;
                events.AddRange(page["EventPage"].Cast<JObject>());
                tenantMarker = (string)page["TenantMarker"];
                timeMarker = (string)page["TimeMarker"];
            } while (tenantMarker != string.Empty);
            return events.ToArray();
        }

        private static void WaitForRulesets(LogServiceHost service, string tenant)
        {
            string served = "GET /Tau/Log/Configuration/" + App + "/" + tenant + " 200";
            // Polls up to 100 times at 100 ms, about 10 s, before the assertion fails.
            for (int i = 0; i < 100 && !service.RequestLog.Contains(served); i++)
                Thread.Sleep(100);
            Assert.Contains(served, service.RequestLog);
            Thread.Sleep(500); // the engine reads the answer after the request is logged
        }

        [Fact]
        public void LogClientWritesReadsPagedUpdatesAndDeletesEvents()
        {
            using (var service = StartService())
            using (var client = NewClient(service, "tenant1"))
            {
                for (int i = 0; i < 5; i++)
                {
                    // Events sit one second apart, at T0 plus 0 to 4 s.
                    var evt = new LogEvent { TenantId = "tenant1", Timestamp = T0.AddSeconds(i), Payload = new { n = i } };
                    Assert.Equal(HttpStatusCode.Created, client.Write(evt).StatusCode);
                }

                int pages;
                var events = ReadAllPaged(client, "tenant1", T0.AddDays(-1), T0.AddDays(1), 2, out pages);
                Assert.Equal(3, pages);
                Assert.Equal(new[] { 0, 1, 2, 3, 4 }, events.Select(e => (int)e["Payload"]["n"]));

                // Matched by its timestamp, T0 + 2 s, so the event with n = 2 now carries 42.
                var update = new LogEvent { TenantId = "tenant1", Timestamp = T0.AddSeconds(2), Payload = new { n = 42 } };
                Assert.Equal(HttpStatusCode.OK, client.Update(update).StatusCode);

                // events[3] is the n = 3 event; its timestamp as read back is used to delete it,
                // leaving 0, 1, 42, 4.
                DateTime third = (DateTime)events[3]["Timestamp"];
                Assert.Equal(HttpStatusCode.OK, client.Delete(third).StatusCode);

                var left = client.Get(T0.AddDays(-1), T0.AddDays(1)).Cast<JObject>();
                Assert.Equal(new[] { 0, 1, 42, 4 }, left.Select(e => (int)e["Payload"]["n"]));
            }
        }

        [Fact]
        public void BufferedLogClientFlushesItsQueueAndTheEventsAreReadBackPaged()
        {
            using (var service = StartService())
            {
                using (var buffered = new BufferedLogClient(App, service.BaseAddress, "tenant2", Secure("svc"), Secure("pw"), "ns", "realm"))
                {
                    // With a queue size of 3, four writes give one post when the queue fills and
                    // one more for the rest.
                    buffered.MaxQueueSize = 3;
                    for (int i = 0; i < 4; i++)
                        buffered.Write(new { n = i });
                } // the fourth event is flushed by Dispose

                Assert.Equal(2, service.RequestLog.Count(r => r.StartsWith("POST /Tau/Log/" + App + "/tenant2 201")));
                using (var client = NewClient(service, "tenant2"))
                {
                    int pages;
                    // The window is an hour either side of now, since the buffered writes get no
                    // timestamp from the test. A page size of 3 over four events gives pages of 3
                    // and 1.
                    var events = ReadAllPaged(client, "tenant2", DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddHours(1), 3, out pages);
                    Assert.Equal(2, pages);
                    Assert.Equal(new[] { 0, 1, 2, 3 }, events.Select(e => (int)e["Payload"]["n"]));

                    Assert.Equal(HttpStatusCode.OK, client.DeleteEventsByRange(DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddHours(1)).StatusCode);
                    Assert.Empty(client.Get(DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddHours(1)));
                }
            }
        }

        [Fact]
        public void ServedRulesetBlocksAMatchingEvent()
        {
            using (var service = StartService())
            {
                // The ruleset carries the true hash of this assembly, so its Block rule applies
                // once the client has read it.
                service.Store.SetRulesets(App, "tenant3", JsonConvert.SerializeObject(new[] { RulesetFor("BlockSecrets", OwnHash()) }));
                using (var client = NewClient(service, "tenant3"))
                {
                    WaitForRulesets(service, "tenant3");
                    // The blocked write still returns Created; it is only missing when the events
                    // are read back.
                    Assert.Equal(HttpStatusCode.Created, client.Write(new { secret = "s3cr3t" }).StatusCode);
                    Assert.Equal(HttpStatusCode.Created, client.Write(new { n = 1 }).StatusCode);

                    var stored = client.Get(DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddHours(1)).Cast<JObject>().ToArray();
                    Assert.Single(stored);
                    Assert.Equal(1, (int)stored[0]["Payload"]["n"]);
                }
            }
        }

        [Fact]
        public void RulesetWhoseHashDoesNotMatchItsAssemblyIsNotApplied()
        {
            using (var service = StartService())
            {
                var hash = OwnHash();
                // XOR with 0xFF flips every bit of the first byte, so the hash no longer matches
                // the assembly.
                hash[0] ^= 0xFF;
                service.Store.SetRulesets(App, "tenant4", JsonConvert.SerializeObject(new[] { RulesetFor("BlockSecrets", hash) }));
                using (var client = NewClient(service, "tenant4"))
                {
                    WaitForRulesets(service, "tenant4");
                    client.Write(new { secret = "s3cr3t" });
                    // The ruleset was not applied, so the "secret" event was stored.
                    Assert.Single(client.Get(DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddHours(1)));
                }
            }
        }

        // The policy retries answers above 500 up to 504; a plain 500 is handed back as it is; a fault after a retry is
        // retried again.
        [Theory]
        [InlineData(AsyncRetryStrategy.BackoffInterval, 1, HttpStatusCode.ServiceUnavailable, HttpStatusCode.Created, "503,201")]
        [InlineData(AsyncRetryStrategy.BackoffInterval, 1, HttpStatusCode.InternalServerError, HttpStatusCode.InternalServerError, "500")]
        [InlineData(AsyncRetryStrategy.FixedInterval, 2, HttpStatusCode.ServiceUnavailable, HttpStatusCode.Created, "503,503,201")]
        public void ServerFaultIsRetriedByTheRetryPolicy(AsyncRetryStrategy strategy, int faults, HttpStatusCode fault, HttpStatusCode answer, string answers)
        {
            using (var service = StartService())
            using (var client = NewClient(service, "tenant5"))
            {
                // Three attempts, 200 ms apart, with the strategy from the test data.
                client.SetRetryPolicy(3, TimeSpan.FromMilliseconds(200), strategy);
                service.FailNext(faults, fault);

                var evt = new LogEvent { TenantId = "tenant5", Timestamp = T0, Payload = new { n = 7 } };
                Assert.Equal(answer, client.Write(evt).StatusCode);

                var posts = service.RequestLog.Where(r => r.StartsWith("POST /Tau/Log/" + App + "/tenant5 ")).Select(r => r.Split(' ')[2]);
                Assert.Equal(answers, string.Join(",", posts));
            }
        }

        // A server address with a path and no trailing slash: events are posted under that path, as reads go.
        [Fact]
        public void ServerAddressWithAPathKeepsItForPostedEvents()
        {
            using (var service = StartService())
            {
                string server = service.BaseAddress + "logs";
                using (var client = new LogClient(App, server, "tenant6", Secure("svc"), Secure("pw"), "ns", "realm"))
                    client.Write(new LogEvent { TenantId = "tenant6", Timestamp = T0, Payload = new { n = 1 } });
                using (var buffered = new BufferedLogClient(App, server, "tenant6", Secure("svc"), Secure("pw"), "ns", "realm"))
                {
                    buffered.MaxQueueSize = 1;
                    buffered.Write(new { n = 2 });
                }

                // One post from the direct client and one from the buffered client, which posts
                // when its queue of one fills or at Dispose.
                Assert.Equal(2, service.RequestLog.Count(r => r.StartsWith("POST /logs/Tau/Log/" + App + "/tenant6 ")));
            }
        }

        // The rule engine given such an address reads its rulesets under that path too.
        [Fact]
        public void RuleEngineGivenAServerAddressWithAPathReadsItsRulesetsUnderIt()
        {
            using (var service = StartService())
            using (var client = NewClient(service, "tenant7"))
            using (var engine = new RuleEngine(client, App, service.BaseAddress + "logs", "tenant8", Secure("svc"), Secure("pw"), "ns", "realm"))
            {
                // Asks for the configuration directly instead of waiting for a scheduled read.
                engine.RefreshConfiguration(null);
                Assert.Contains(service.RequestLog, r => r.StartsWith("GET /logs/Tau/Log/Configuration/" + App + "/tenant8 "));
            }
        }

        [Fact]
        public void BufferedLogClientPostsWithItsRetrySettings()
        {
            using (var service = StartService())
            {
                using (var buffered = new BufferedLogClient(App, service.BaseAddress, "tenant7", Secure("svc"), Secure("pw"), "ns", "realm"))
                {
                    buffered.RetryAttempts = 1;
                    buffered.RetryInterval = 100;
                    buffered.MaxQueueSize = 1;
                    // Two failures outlast one retry: the first attempt and the single retry both
                    // get 503, and no third post is made.
                    service.FailNext(2, HttpStatusCode.ServiceUnavailable);
                    buffered.Write(new { n = 1 });
                }

                var posts = service.RequestLog.Where(r => r.StartsWith("POST /Tau/Log/" + App + "/tenant7 ")).Select(r => r.Split(' ')[2]);
                Assert.Equal("503,503", string.Join(",", posts));
            }
        }

        // A post still failing when the client is disposed: Dispose finishes instead of throwing.
        [Fact]
        public void BufferedLogClientDisposesWhileAPostFails()
        {
            // Nothing is started on this free port, so every post to it fails.
            var buffered = new BufferedLogClient(App, "http://127.0.0.1:" + LogServiceHost.FreePort() + "/", "tenant8", Secure("svc"), Secure("pw"), "ns", "realm");
            buffered.RetryAttempts = 1;
            buffered.RetryInterval = 300;
            buffered.MaxQueueSize = 1;
            buffered.Write(new { n = 1 });
            buffered.Dispose();
        }

        [Fact]
        public void FailedRequestIsRetriedByTheRetryPolicy()
        {
            int calls = 0;
            var policy = new OSIsoft.Tau.RetryHandler.RESTRetryPolicy(new OSIsoft.Tau.RetryHandler.FixedIntervalRetryStrategy(TimeSpan.FromMilliseconds(50), 3));
            // The first call fails with HttpRequestException after 100 ms, and later calls answer
            // OK. So calls == 2 shows exactly one retry after the exception.
            policy.GetProvider = url => ++calls == 1
                ? System.Threading.Tasks.Task.Run<HttpResponseMessage>(async () => { await System.Threading.Tasks.Task.Delay(100); throw new HttpRequestException("connection refused"); })
                : System.Threading.Tasks.Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK));

            Assert.Equal(HttpStatusCode.OK, policy.ExecuteGet("http://localhost/").Result.StatusCode);
            Assert.Equal(2, calls);
        }

        [Fact]
        public void LogEventRefusesAnEmptyTenantWithItsResourceText()
        {
            // The TenantId setter throws on an empty string; only the start of the message is
            // compared.
            var ex = Assert.Throws<ArgumentException>(() => new LogEvent { TenantId = string.Empty });
            Assert.StartsWith("The property cannot be null or empty.", ex.Message);
        }

        private static Ruleset RulesetFor(string rule, byte[] hash)
        {
            // Points the ruleset at this test assembly and the TelemetryRules class, with one rule
            // that blocks when the named method returns true.
            return new Ruleset
            {
                AssemblyQName = typeof(TelemetryRules).Assembly.FullName,
                RulesClass = typeof(TelemetryRules).FullName,
                Rules = new[] { new Rule { Name = rule, Action = "Block" } },
                Hash = hash
            };
        }

        private static byte[] OwnHash()
        {
            // SHA-512 over the assembly file's bytes on disk, in the form compared with the
            // ruleset's Hash.
            using (var sha = SHA512.Create())
                return sha.ComputeHash(File.ReadAllBytes(typeof(TelemetryRules).Assembly.Location));
        }
    }
}
