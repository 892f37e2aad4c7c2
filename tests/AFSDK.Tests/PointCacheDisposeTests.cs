/*
 * Builds a PointCache without running its constructor, gives it a changes cookie, and disposes it
 * on another thread while the test holds the cache's lock. The cookie must stay undisposed while
 * that lock is held and be disposed once the thread finishes.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using OSIsoft.AF.PI;
using Xunit;

namespace AFSDK.Tests
{
    /// <summary>The PI point cache's periodic change scan, as a server disconnect disposes it.</summary>
    public sealed class PointCacheDisposeTests
    {
        [Fact]
        public void Dispose_ReleasesTheChangesCookieOnlyAfterTicksAreStopped()
        {
            const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic;
            Type type = typeof(PIServer).Assembly.GetType("OSIsoft.AF.PI.PointCache");
            // No constructor runs, so the cookie field set below is the only state the cache has.
            object cache = FormatterServices.GetUninitializedObject(type);
            var cookie = (PIPointChangesCookie)FormatterServices.GetUninitializedObject(typeof(PIPointChangesCookie));
            type.GetField("_changesCookie", Any).SetValue(cache, cookie);
            FieldInfo cookieDisposed = typeof(PIPointChangesCookie).GetField("_disposed", Any);

            var disposer = new Thread(((IDisposable)cache).Dispose);
            // The timer callback takes this lock before it runs a scan with the cookie.
            lock (cache)
            {
                disposer.Start();
                // Waits up to 500 × 10 ms = 5 s for the disposer to block; if it never blocks, the
                // assertion below still runs.
                for (int i = 0; i < 500 && (disposer.ThreadState & ThreadState.WaitSleepJoin) == 0; i++)
                    Thread.Sleep(10);
                Assert.False((bool)cookieDisposed.GetValue(cookie));
            }
            disposer.Join();
            // After Join, the disposer has got the lock and released the cookie.
            Assert.True((bool)cookieDisposed.GetValue(cookie));
        }
    }
}
