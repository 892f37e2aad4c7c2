/*
 * Runs two kinds of checks. One is a typed element search against a database built for the test.
 * The other is a race between unsubscribing one search and subscribing another, driven by
 * reflection on the internal SubscribedSearches. Each test instance gets its own host name and
 * temporary folder, which the constructor points the environment at and Dispose deletes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using Xunit;

namespace AFSDK.Tests
{
    /// <summary>
    /// Element searches written as a user types them, run against the asset server stand-in
    /// (AF_SERVER_STANDIN).
    /// </summary>
    public sealed class SearchQueryTests : IDisposable
    {
        private readonly string _host = "search-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _folder;

        public SearchQueryTests()
        {
            _folder = Path.Combine(Path.GetTempPath(), "afsdk-tests", _host);
            string config = Path.Combine(_folder, "config");
            Directory.CreateDirectory(Path.Combine(config, "OSIsoft", "AF"));
            File.WriteAllText(Path.Combine(config, "OSIsoft", "AF", "AFSDK.config"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Configuration>\n  <PISystems />\n</Configuration>\n");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", Path.Combine(_folder, "store"));
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void NameAfterAFilterValue_ThatBeginsWithAs_IsSearchedForAsAName()
        {
            var systems = new PISystems();
            PISystem system = systems[_host] ?? systems.Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Works");
            // Both elements share the description x, so only the name term can tell them apart.
            db.Elements.Add("Ashford").Description = "x";
            db.Elements.Add("Other").Description = "x";
            db.CheckIn();

            // The query is "Description:x Ashford"; the word after the filter value begins with
            // "As", and the test expects it to be matched against element names.
            using (var search = new AFElementSearch(db, "s", "Description:x Ashford"))
            {
                Assert.Equal(new[] { "Ashford" }, search.FindObjects().Select(e => e.Name).ToArray());
            }
        }

        [Fact]
        public void SearchSubscribedWhileTheLastOneIsUnsubscribed_KeepsReceivingChanges()
        {
            const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            Type type = typeof(AFSearch).Assembly.GetType("OSIsoft.AF.Search.SubscribedSearches");
            // Passing true lets Activator use a non-public parameterless constructor.
            object searches = Activator.CreateInstance(type, true);
            // The searches are made without running a constructor; the test only needs two
            // distinct objects to subscribe and unsubscribe.
            var first = (AFSearch)FormatterServices.GetUninitializedObject(typeof(AFElementSearch));
            var second = (AFSearch)FormatterServices.GetUninitializedObject(typeof(AFElementSearch));
            Action<string, AFSearch> call = (name, search) => type.GetMethod(name).Invoke(searches, new object[] { search });
            // The object held in _subscribedSearches is probed below as a lock, separate from the
            // lock on the SubscribedSearches instance itself.
            object subscriberLock = type.GetField("_subscribedSearches", Any).GetValue(searches);
            call("SubscribeSearch", first);

            bool subscribed = false;
            var unsubscriber = new Thread(() => call("UnsubscribeSearch", first));
            // While the test holds the instance lock, UnsubscribeSearch blocks when it reaches a
            // section locked on the instance.
            lock (searches)
            {
                unsubscriber.Start();
                // Waits up to 5 s for the unsubscriber to block.
                for (int i = 0; i < 500 && (unsubscriber.ThreadState & ThreadState.WaitSleepJoin) == 0; i++)
                    Thread.Sleep(10);
                // The second search subscribes while the unsubscriber waits between its two
                // lock sections, if there is such a gap.
                if (Monitor.TryEnter(subscriberLock))
                {
                    // Entering and leaving at once only shows that no other thread holds this lock
                    // at the moment.
                    Monitor.Exit(subscriberLock);
                    call("SubscribeSearch", second);
                    subscribed = true;
                }
            }
            unsubscriber.Join();
            // If no gap was found, the second search subscribes after the unsubscribe has
            // finished, so the check below runs in either order.
            if (!subscribed)
                call("SubscribeSearch", second);

            // An empty change list is enough to drive ObserveChanges.
            type.GetMethod("ObserveChanges", new[] { typeof(System.Collections.Generic.IEnumerable<AFChangeInfo>) })
                .Invoke(searches, new object[] { new AFChangeInfo[0] });
            // With the second search subscribed, _changeLists must still be present after the
            // first search was unsubscribed.
            Assert.NotNull(type.GetField("_changeLists", Any).GetValue(searches));
        }
    }
}
