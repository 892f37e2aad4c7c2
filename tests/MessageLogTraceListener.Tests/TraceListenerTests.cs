/*
 * Each test gives the message log an empty archive directory of its own. The constructor points an
 * environment variable at the directory, and Dispose clears the variable and deletes the directory
 * if it was created. A test writes through a listener, then flushes and disposes it. Logged then
 * reads back every message near the current time, and the test checks the text, severity and
 * category of the single message expected.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using OSIsoft.AF.Diagnostics;
using PISDK;
using Xunit;

namespace MessageLogTraceListener.Tests
{
    /// <summary>
    /// Trace output sent through the listener, read back from the library's message log of the
    /// COM client stand-in, whose archive is a directory of its own.
    /// </summary>
    public class TraceListenerTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format makes the directory unique to this test instance, so messages
        /// from other tests never show up in Logged.
        /// </summary>
        private readonly string _archive = Path.Combine(Path.GetTempPath(), "msglog-tests-" + Guid.NewGuid().ToString("N"));

        public TraceListenerTests()
        {
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", _archive);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", null);
            if (Directory.Exists(_archive))
                Directory.Delete(_archive, true);
        }

        /// <summary>
        /// Creates a new client object on every call, so the read goes through the archive the
        /// variable names at that moment. The window runs from one hour before now to one hour
        /// after, which is enough for messages written moments earlier.
        /// </summary>
        private static LogMessage2[] Logged()
        {
            MessageLog2 log = (MessageLog2)new PISDKClass().MessageLog;
            return log.List2(DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1), 0, "*", "*", -1, pisdkSeverityLevel.slNoSeverity, null, null, 0)
                .Cast<LogMessage2>().ToArray();
        }

        [Fact]
        public void ATraceEventReachesTheMessageLogWithItsSeverityAndSource()
        {
            using (PIMessageLogTraceListener listener = new PIMessageLogTraceListener())
            {
                // The arguments are formatted into "level 9.5 too high", and the logged text is
                // the source, the event type, a colon, then that text: "Tank7 Error: level 9.5 too
                // high".
                listener.TraceEvent(new TraceEventCache(), "Tank7", TraceEventType.Error, 3, "level {0} too high", 9.5);
                // Both Flush and the Dispose at the end of the using block complete before Logged
                // reads, so the message is already in the archive.
                listener.Flush();
            }

            LogMessage2 message = Assert.Single(Logged());
            Assert.Equal("Tank7 Error: level 9.5 too high", message.message);
            Assert.Equal(pisdkSeverityLevel.slError, message.Severity);
            Assert.Equal("Tank7", message.Category);
        }

        [Fact]
        public void WrittenTextIsSentAsOneInformationLineWithoutCategory()
        {
            // A name passed to the constructor does not become the category: the message below is
            // expected to have an empty one.
            using (PIMessageLogTraceListener listener = new PIMessageLogTraceListener("MyApp"))
            {
                // Write and WriteLine produce one message, "pump started", not two; the fragment
                // from Write waits for the line to end.
                listener.Write("pump ");
                listener.WriteLine("started");
                listener.Flush();
            }

            LogMessage2 message = Assert.Single(Logged());
            Assert.Equal("pump started", message.message);
            Assert.Equal(pisdkSeverityLevel.slInformation, message.Severity);
            Assert.Equal("", message.Category);
        }

        [Fact]
        public void AFilterThatRejectsTheEventKeepsItOutOfTheLog()
        {
            using (PIMessageLogTraceListener listener = new PIMessageLogTraceListener())
            {
                // EventTypeFilter with SourceLevels.Error passes only Error and Critical events.
                // The Warning (id 1) is dropped and the Critical (id 2) is logged, so exactly one
                // message is expected.
                listener.Filter = new EventTypeFilter(SourceLevels.Error);
                listener.TraceEvent(new TraceEventCache(), "Tank7", TraceEventType.Warning, 1, "ignored");
                listener.TraceEvent(new TraceEventCache(), "Tank7", TraceEventType.Critical, 2, "kept");
                listener.Flush();
            }

            LogMessage2 message = Assert.Single(Logged());
            Assert.Equal("Tank7 Critical: kept", message.message);
            Assert.Equal(pisdkSeverityLevel.slCritical, message.Severity);
        }
    }
}
