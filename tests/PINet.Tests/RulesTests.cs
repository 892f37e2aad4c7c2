/*
 * Stand-alone tests of PINet helpers: retry decisions by exception type, timeout limits, time
 * conversion, ordered and unique collections, service update, a named reader-writer lock,
 * VariantTable counts, trust flags, async handle cleanup and a time zone built from rules.
 * ProbedAsyncHandle exposes the _iob field of AsyncOperationHandle so cleanup can be checked, and
 * Rule and Zone supply fixed time-change data to the zone conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.PI.Collections;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Net;
using Xunit;

namespace PINet.Tests
{
    public class RulesTests
    {
        [Fact]
        public void RetryDecisionFollowsTheKindOfError()
        {
            // IsRetryable has three outcomes: true for timeouts and lost connections, false for
            // security and argument errors, null for a plain PIException.
            Assert.True(new PITimeoutException("timed out").IsRetryable());
            Assert.True(new PIConnectionException("lost").IsRetryable());
            Assert.False(new PISecurityException("denied").IsRetryable());
            Assert.False(new ArgumentException("bad").IsRetryable());
            Assert.Null(new PIException("other").IsRetryable());

            // An aggregate is retryable only when all its inner exceptions are; one undecided
            // (null) inner exception makes the whole false.
            Assert.True(new AggregateException(new PITimeoutException("a"), new PIConnectionException("b")).IsRetryable());
            Assert.False(new AggregateException(new PITimeoutException("a"), new PIException("b")).IsRetryable());
        }

        [Fact]
        public void TimeoutsBelowTheMinimumAreRefusedWithTheMinimumInTheMessage()
        {
            var binding = new ConnectionBinding();

            // 500 ms is below MinOpenTimeout; ParamName "value" is the name of the property
            // setter's parameter.
            var error = Assert.Throws<ArgumentOutOfRangeException>(() => binding.OpenTimeout = TimeSpan.FromMilliseconds(500));

            Assert.Equal("value", error.ParamName);
            Assert.Contains(ConnectionBinding.MinOpenTimeout.ToString(), error.Message);
            Assert.Throws<ArgumentOutOfRangeException>(() => binding.OperationTimeout = TimeSpan.Zero);
        }

        [Fact]
        public void ServerSecondsAndTicksConvertBothWays()
        {
            // One and a half seconds past the Unix epoch: ToUTC gives 1.5 seconds, and
            // FromUTC(1.5) gives back the same ticks.
            long ticks = new DateTime(1970, 1, 1, 0, 0, 1, 500, DateTimeKind.Utc).Ticks;

            Assert.Equal(1.5, Modify.ToUTC(ticks));
            Assert.Equal(ticks, Modify.FromUTC(1.5));
        }

        [Fact]
        public void AnOrderedSetClearedAndFilledAgainListsItsNewEntries()
        {
            // After Clear and Add, enumeration must show only (3, "c") and none of the cleared
            // entries.
            var set = new OrderedSet<int, string> { { 1, "a" }, { 2, "b" } };
            set.Clear();
            set.Add(3, "c");

            var pairs = new List<KeyValuePair<int, string>>();
            foreach (var pair in set)
                pairs.Add(pair);
            Assert.Equal(new[] { new KeyValuePair<int, string>(3, "c") }, pairs);
        }

        [Fact]
        public void AnOrderedDictionaryEnumeratesAnInsertedKeyInItsPlace()
        {
            var dictionary = new OrderedDictionary<string, int> { { "b", 2 }, { "c", 3 } };
            // Inserting at index 0 puts "a" ahead of the existing "b" and "c".
            dictionary.Insert(0, "a", 1);

            var keys = new List<string>();
            foreach (var pair in dictionary)
                keys.Add(pair.Key);
            Assert.Equal(new[] { "a", "b", "c" }, keys);
        }

        [Fact]
        public void AUniqueValueListRemovesAnItemEqualUnderItsComparer()
        {
            // The comparer ignores case, so "TRUST" matches the stored "Trust".
            var names = new UniqueValueList<string>(StringComparer.OrdinalIgnoreCase) { "Trust" };

            Assert.True(names.Remove("TRUST"));
            Assert.Empty(names);
        }

        [Fact]
        public void UpdateFillsAMissingRoleListFromTheOtherService()
        {
            // The stored service has no role list at all; Update is expected to report a change
            // and take the one role from the read service.
            var stored = new ServiceEntity { Uid = "srv1", Name = "srv1", Roles = null };
            var read = new ServiceEntity { Uid = "srv1", Name = "srv1" };
            read.Roles.Add(new RoleEntity { Uid = "srv1", Name = "srv1" });

            Assert.True(stored.Update(read));
            Assert.Single(stored.Roles);
        }

        [Fact]
        public void AReaderTimeoutLeavesTheLockToAWriter()
        {
            var rwLock = new NamedReaderWriterLock("pinet-tests-" + Guid.NewGuid().ToString("N"), null, 200, 1);
            rwLock.EnterReadLock();
            // A second read entry on the same thread is expected to time out rather than nest.
            Assert.Throws<TimeoutException>(() => rwLock.EnterReadLock());
            rwLock.ExitReadLock();

            // Once the single read is released, a writer on another thread and Dispose must each
            // finish within five seconds.
            Assert.True(Task.Run(() => { rwLock.EnterWriteLock(); rwLock.ExitWriteLock(); }).Wait(5000));
            Assert.True(Task.Run(() => rwLock.Dispose()).Wait(5000));
        }

        [Fact]
        public void AnEntryRemovedAndAnotherAddedLeavesTheRightCount()
        {
            using (var table = new VariantTable())
            {
                table.Add("a", 1);
                table.Add("b", 2);
                table.Add("c", 3);
                table.Remove("b");
                // Three adds, one remove, one add: three entries remain; the keys are sorted
                // before comparing, so the table's own order is not checked.
                table.Add("d", 4);

                Assert.Equal(3, table.Count);
                Assert.Equal(new[] { "a", "c", "d" }, table.Select(entry => entry.Key).OrderBy(key => key));
            }
        }

        [Fact]
        public void ATableReadWithForeachKeepsItsEntries()
        {
            using (var table = new VariantTable())
            {
                table.Add("a", 1);
                // The loop body is empty: enumerating by itself must leave the entry and the count
                // in place.
                foreach (var entry in table)
                {
                }

                Assert.Equal(1, table.Count);
                Assert.Equal(1, table["a"]);
            }
        }

        [Fact]
        public void ATrustEditedWithoutAnEnabledFlagSendsNoFlags()
        {
            // ToVariantTable is private and static, so it is reached by reflection and invoked
            // with a null target.
            var toTable = typeof(Trust).GetMethod("ToVariantTable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // The nine-argument constructor leaves the enabled flag unset and the ten-argument one
            // passes false: unset writes no Flags field under TruTrDef, and false writes Flags =
            // 1.
            var unset = new Trust("t1", null, null, null, null, "app.exe", null, null, null);
            var disabled = new Trust("t1", null, null, null, null, "app.exe", null, null, null, false);

            using (var table = (VariantTable)toTable.Invoke(null, new object[] { unset }))
            {
                Assert.True(table.TryGetValue("TruTrDef", out IVariantTable fields));
                Assert.False(fields.TryGetValue("Flags", out int flags));
            }
            using (var table = (VariantTable)toTable.Invoke(null, new object[] { disabled }))
            {
                Assert.True(table.TryGetValue("TruTrDef", out IVariantTable fields));
                Assert.True(fields.TryGetValue("Flags", out int flags));
                Assert.Equal(1, flags);
            }
        }

        [Fact]
        public void AnAsyncHandleUsedOnlyOnTheRetryPathFreesItsIOBOnDispose()
        {
            // With IsRetry set, the IOB is taken only on the retry path; Dispose must still set
            // the field back to IntPtr.Zero.
            var handle = new ProbedAsyncHandle { IsRetry = true };
            Assert.NotEqual(IntPtr.Zero, handle.GetIOB());

            handle.Dispose();

            Assert.Equal(IntPtr.Zero, handle.IOB);
        }

        [Fact]
        public void AnAsyncHandleWhoseCallbackNeverCameFreesItsIOBOnDispose()
        {
            // A 100 ms timeout and no callback ever arrives; Dispose must still free the IOB.
            var handle = new ProbedAsyncHandle(TimeSpan.FromMilliseconds(100));
            Assert.NotEqual(IntPtr.Zero, handle.GetIOB());

            handle.Dispose();

            Assert.Equal(IntPtr.Zero, handle.IOB);
        }

        [Fact]
        public void AZoneWhoseRulesHaveNoDaylightOffsetConvertsWithoutAdjustments()
        {
            // Both rules have a zero daylight difference, so no adjustment rules result;
            // Zone.DifferenceFromUtc of -1 hour comes out as a BaseUtcOffset of +1 hour.
            var zone = new Zone(new Rule(3, 2), new Rule(10, 1)).ToTimeZoneInfo();

            Assert.Equal(TimeSpan.FromHours(1), zone.BaseUtcOffset);
            Assert.Empty(zone.GetAdjustmentRules());
        }

        private sealed class ProbedAsyncHandle : AsyncOperationHandle
        {
            public ProbedAsyncHandle() : this(TimeSpan.FromSeconds(5)) { }

            public ProbedAsyncHandle(TimeSpan timeout) : base(null, timeout, GetException) { }

            /// <summary>
            /// Exposes the base class's _iob field so the tests can see it after Dispose.
            /// </summary>
            public IntPtr IOB => _iob;
        }

        private sealed class Rule : ITimeChangeRule
        {
            public Rule(short month, short week)
            {
                Month = month;
                Week = week;
            }

            public short StartYear => 2020;
            public short EndYear => 2021;
            public short Month { get; }
            public short Week { get; }
            public short Day => 1;
            public TimeSpan TimeOfChange => TimeSpan.FromHours(2);
            /// <summary>
            /// Zero difference from standard time makes each rule a change with no daylight offset.
            /// </summary>
            public TimeSpan DifferenceFromStandardTime => TimeSpan.Zero;
            public void Dispose() { }
        }

        private sealed class Zone : ITimeZoneInfo
        {
            private readonly ITimeChangeRule[] _rules;

            public Zone(params ITimeChangeRule[] rules) { _rules = rules; }

            /// <summary>
            /// RuleCount and GetRuleAt give the conversion the rules by index, in the order given
            /// to the constructor.
            /// </summary>
            public ushort RuleCount => (ushort)_rules.Length;
            public bool IsJanuaryStandard => true;
            public ITimeChangeRule GetRuleAt(ushort index) => _rules[index];
            public string ZoneName => "Plain";
            public string StandardTimeName => "Plain Standard Time";
            public string DaylightSavingTimeName => "Plain Daylight Time";
            public TimeSpan DifferenceFromUtc => TimeSpan.FromHours(-1);
            public void Dispose() { }
        }
    }
}
