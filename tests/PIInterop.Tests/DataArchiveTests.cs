/*
 * Tests the data archive client against a server on localhost, with the store redirected by
 * environment variables to a new temporary folder. ArchiveFixture sets those variables and binds
 * one ClientChannel before the first test. xUnit shares that fixture across the "archive"
 * collection and disposes it after the last test, which deletes the folder. The tests create
 * points, write hourly values from Start through a reflected Add, and read them back in several
 * ways: recorded, interpolated, summarised, filtered, or through an update signup. The store is
 * shared across tests, so each test uses point names of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Stream = OSIsoft.PI.Net.Stream;
using System.Linq;
using OSIsoft.PI.Net;
using Xunit;

namespace PIInterop.Tests
{
    /// <summary>
    /// The data archive on this machine over a store of its own in a temporary folder (and the COM
    /// client stand-in's known servers beside it), shared by the tests of the collection.
    /// </summary>
    public sealed class ArchiveFixture : IDisposable
    {
        public ArchiveFixture()
        {
            StorePath = Path.Combine(Path.GetTempPath(), "piinterop-tests-" + Guid.NewGuid().ToString("N"));
            // Both variables are set before BindToServer, the first call here that reaches the
            // server.
            Environment.SetEnvironmentVariable("PIINTEROP_STORE", Path.Combine(StorePath, "archive"));
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", Path.Combine(StorePath, "pisdk"));
            Channel = ClientChannel.BindToServer("localhost", 5450, null, TimeSpan.FromSeconds(30), null, false);
        }

        public string StorePath { get; }

        public ClientChannel Channel { get; }

        public void Dispose()
        {
            Channel.Dispose();
            // An IOException from the delete is ignored, for example when a file is still open, so
            // disposal never fails the run.
            try
            {
                Directory.Delete(StorePath, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// The collection name ties every class marked [Collection("archive")] to one shared
    /// ArchiveFixture instance.
    /// </summary>
    [CollectionDefinition("archive")]
    public class ArchiveCollection : ICollectionFixture<ArchiveFixture>
    {
    }

    [Collection("archive")]
    public class DataArchiveTests
    {
        /// <summary>
        /// All written event times are whole hours after this UTC instant.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 3, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Events.Add(stream id, time, value, mode, questionable, annotation): the internal call the core
        /// library writes values with (060 shows its internals to 051 only).
        /// </summary>
        private static readonly System.Reflection.MethodInfo AddEvent = typeof(Events).GetMethod("Add",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null,
            new[] { typeof(int), typeof(DateTime), typeof(object), typeof(EventWriteMode), typeof(bool), typeof(object) }, null);

        private readonly ClientChannel _channel;

        public DataArchiveTests(ArchiveFixture fixture)
        {
            _channel = fixture.Channel;
        }

        private Stream CreatePoint(string name, PointType type)
        {
            var definition = new Dictionary<StreamAttributeIdentifier, object>
            {
                { StreamAttribute.PointType.GetAttributeIdentifier(), type }
            };
            return Stream.CreateStream(_channel, name, definition);
        }

        /// <summary>
        /// Value i is stamped at Start plus i hours, so 10, 20, 30 land at 0h, 1h and 2h. All
        /// values go out in one Write, and the test fails if the status carries warnings.
        /// </summary>
        private void Write(Stream stream, EventWriteMode mode, params object[] hourlyValues)
        {
            using (var events = new Events())
            {
                for (int i = 0; i < hourlyValues.Length; i++)
                {
                    AddEvent.Invoke(events, new object[] { stream.ID, Start.AddHours(i), hourlyValues[i], mode, false, null });
                }
                var status = events.Write(_channel);
                Assert.Null(status.Warnings);
            }
        }

        private IReadOnlyList<Event> Recorded(Stream stream)
        {
            // The window from one day before Start to one day after covers every hourly value the
            // tests write.
            return stream.GetEvents(Start.AddDays(-1), Start.AddDays(1), 0, false, new DefaultEventFactory(_channel)).ToList();
        }

        [Fact]
        public void ServerReportsItsVersionTimeAndTimeZone()
        {
            var version = _channel.ServerVersion;
            Assert.True(version >= new Version(3, 4, 375) && version < new Version(3, 4, 390, 16), version.ToString());

            var server = new Server(_channel);
            // The server clock must be within one minute of this machine's.
            Assert.InRange(server.GetTime(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
            var zone = server.GetTimeZone();
            // Two instants six months apart are compared, so a zone that differs from the local
            // one only in its daylight-saving rule still fails.
            foreach (var time in new[] { new DateTime(2025, 1, 15, 12, 0, 0, DateTimeKind.Utc), new DateTime(2025, 7, 15, 12, 0, 0, DateTimeKind.Utc) })
            {
                Assert.Equal(TimeZoneInfo.Local.GetUtcOffset(time), zone.GetUtcOffset(time));
            }
        }

        [Fact]
        public void TwoPointsAreWrittenAndReadBackRecordedInterpolatedAndSummarised()
        {
            var flow = CreatePoint("job.flow", PointType.Float64);
            var count = CreatePoint("job.count", PointType.Int32);
            Assert.NotEqual(flow.ID, count.ID);
            // Names are sorted before the comparison, so the order in which the directory returns
            // them does not matter.
            Assert.Equal(new[] { "job.count", "job.flow" }, StreamDirectory.FindStreams(_channel, "job.*").Select(s => s.Name).OrderBy(n => n));

            Write(flow, EventWriteMode.Replace, 10.0, 20.0, 30.0, 40.0, 50.0);
            Write(count, EventWriteMode.Replace, 1, 2, 3);

            Assert.Equal(new object[] { 10.0, 20.0, 30.0, 40.0, 50.0 }, Recorded(flow).Select(e => e.Value));
            Assert.Equal(new object[] { 1, 2, 3 }, Recorded(count).Select(e => e.Value));
            Assert.Equal(50.0, flow.GetEvent(new DefaultEventFactory(_channel)).Value);

            // Five evenly spaced values from 0h to 2h fall every 30 minutes: 10, then 15 halfway
            // to 20, then 20, 25 and 30.
            var interpolated = flow.GetInterpolatedEvents(Start, Start.AddHours(2), 5, new DefaultEventFactory(_channel));
            Assert.Equal(new object[] { 10.0, 15.0, 20.0, 25.0, 30.0 }, interpolated.Select(e => e.Value));
            // 90 minutes lies halfway between 20 at 1h and 30 at 2h, so linear interpolation gives
            // 25.
            Assert.Equal(25.0, flow.GetEvent(Start.AddMinutes(90), ArchiveMode.Interpolated, new DefaultEventFactory(_channel)).Value);

            // The range 0h to 4h is split into two intervals, 0 to 2h and 2 to 4h. The
            // time-weighted average of the line from 10 to 30 is 20, and from 30 to 50 it is 40.
            var query = new SummaryQuery
            {
                Times = new[] { Start, Start.AddHours(4) },
                Intervals = new[] { 2 },
                Type = SummariesType.Average | SummariesType.Minimum | SummariesType.Maximum | SummariesType.Count,
                Calculation = CalculationBasis.TimeWeighted
            };
            var summaries = flow.GetSummary(query).ToList();
            Assert.Equal(2, summaries.Count);
            Assert.Equal(20.0, Convert.ToDouble(summaries[0].Values[SummariesType.Average].Value), 6);
            Assert.Equal(40.0, Convert.ToDouble(summaries[1].Values[SummariesType.Average].Value), 6);
            // The minimum 30 at 2h and the maximum 50 at 4h show that the second interval includes
            // both of its ends.
            var minimum = (TimestampedValue)summaries[1].Values[SummariesType.Minimum].Value;
            Assert.Equal(30.0, Convert.ToDouble(minimum.Value), 6);
            Assert.Equal(Start.AddHours(2), minimum.Timestamp);
            var maximum = (TimestampedValue)summaries[1].Values[SummariesType.Maximum].Value;
            Assert.Equal(50.0, Convert.ToDouble(maximum.Value), 6);
            Assert.Equal(Start.AddHours(4), maximum.Timestamp);
            // The count of 2 in the first interval means it holds the events at 0h and 1h, while
            // the one at 2h belongs to the second interval.
            Assert.Equal(2.0, Convert.ToDouble(summaries[0].Values[SummariesType.Count].Value), 6);
        }

        private static System.Security.SecureString Secure(string text)
        {
            var secure = new System.Security.SecureString();
            // The text is copied character by character, because SecureString only grows through
            // AppendChar.
            foreach (char c in text)
            {
                secure.AppendChar(c);
            }
            return secure;
        }

        [Fact]
        public void AnExplicitLoginNeedsTheRightPassword()
        {
            using (var channel = ClientChannel.BindToServerAs("localhost", new PICredential("piadmin", Secure(string.Empty)), false))
            {
                Assert.Equal("piadmin", channel.Principal);
            }
            // A wrong password makes BindToServerAs throw instead of returning a channel, and the
            // exception carries this status code.
            var error = Assert.ThrowsAny<PIException>(() => ClientChannel.BindToServerAs("localhost", new PICredential("piadmin", Secure("wrong")), false));
            Assert.Equal(-10413, error.StatusCode);
        }

        [Fact]
        public void AnUnknownPointNameGivesTheInvalidNameStatus()
        {
            // Opening a Stream by an unknown name throws in the constructor rather than returning
            // an empty stream.
            var error = Assert.ThrowsAny<PIException>(() => new Stream(_channel, "no.such.point"));
            Assert.Equal(-12011, error.StatusCode);
        }

        [Fact]
        public void APointNameIsTakenOnlyOnce()
        {
            CreatePoint("twice", PointType.Float32);
            // "TWICE" is refused after "twice", so point names compare without regard to case.
            Assert.ThrowsAny<Exception>(() => CreatePoint("TWICE", PointType.Float32));
        }

        [Fact]
        public void ReplaceOverwritesNoReplaceKeepsAndRemoveDeletes()
        {
            var level = CreatePoint("modes", PointType.Float32);
            Write(level, EventWriteMode.Replace, 1f, 2f);
            // Replace at 0h overwrites the 1 with 5 and leaves the 2 at 1h alone.
            Write(level, EventWriteMode.Replace, 5f);
            Assert.Equal(new object[] { 5f, 2f }, Recorded(level).Select(e => e.Value));

            // NoReplace at the same 0h adds 7 as a second event after the 5 instead of overwriting
            // it.
            Write(level, EventWriteMode.NoReplace, 7f);
            Assert.Equal(new object[] { 5f, 7f, 2f }, Recorded(level).Select(e => e.Value));

            // Remove at 0h leaves only the 1h value, so both events stored at that time are gone.
            Write(level, EventWriteMode.Remove, 0f);
            Assert.Equal(new object[] { 2f }, Recorded(level).Select(e => e.Value));
        }

        [Fact]
        public void FindingByMaskPagesThroughEveryMatch()
        {
            for (int i = 0; i < 5; i++)
            {
                CreatePoint("page." + i, PointType.Int16);
            }
            // Five matches in blocks of 2 take three pages, and the upper-case mask still finds
            // the lower-case names.
            var found = StreamDirectory.FindStreams(_channel, "PAGE.*", blockSize: 2).Select(s => s.Name).ToList();
            Assert.Equal(Enumerable.Range(0, 5).Select(i => "page." + i), found.OrderBy(n => n));
        }

        [Fact]
        public void ASnapshotSignupHandsOnTheValuesWrittenAfterIt()
        {
            var signed = CreatePoint("signed", PointType.Float64);
            Write(signed, EventWriteMode.Replace, 1.0);
            using (var context = UpdateProvider.GetDataUpdateContext(_channel, new DefaultEventFactory(_channel)))
            {
                Assert.Null(context.Add(new[] { signed }).Warnings);

                // The 1.0 written before the signup is not handed on. Only the three values
                // written after Add come back from Read, and the second Read is empty because each
                // event is delivered once.
                Write(signed, EventWriteMode.Replace, 1.0, 2.0, 3.0);
                Assert.Equal(new object[] { 1.0, 2.0, 3.0 }, context.Read().Select(e => e.Value));
                Assert.Empty(context.Read());
            }
        }

        [Fact]
        public void AFilterKeepsOnlyTheEventsItAccepts()
        {
            var temp = CreatePoint("filtered", PointType.Float64);
            Write(temp, EventWriteMode.Replace, 1.0, 8.0, 3.0, 9.0);
            // The expression compares each value with 5, so of 1, 8, 3 and 9 only 8 and 9 are
            // kept, in time order.
            var kept = temp.GetFilteredEvents(Start, Start.AddHours(4), 0, false, "'.' > 5", false, new DefaultEventFactory(_channel));
            Assert.Equal(new object[] { 8.0, 9.0 }, kept.Select(e => e.Value));
        }
    }
}
