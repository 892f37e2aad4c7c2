// Stand-in for the historian's .NET API (InStep.eDNA.EzDNAApiNet): the members GetValue (034)
// calls, written from that caller. A history request collects the point's stored values of the
// time range (see HistoryStore) under a key, and each DnaGetNextHistUTC hands on the next one.
// Only raw history, a zero interval, is kept; the user name is taken as given.
namespace InStep.eDNA.EzDNAApiNet
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// How a history request reports its times: seconds since 1970 in UTC.
    /// </summary>
    public enum eDNAHistoryEnum
    {
        TimestampUTC
    }

    /// <summary>
    /// Result of the history calls; zero is success, anything else ends a read.
    /// </summary>
    public enum eDNAHistoryReturnStatus
    {
        Success = 0,
        NoMoreData = 1,
        PointNotFound = 2,
        UnknownKey = 3,
        IntervalNotSupported = 4
    }

    public static class EzDNAApiNetSecure
    {
        /// <summary>
        /// Starts a read of the point's values from start to end (both included, local or UTC
        /// times) on behalf of user; key names the read for History.DnaGetNextHistUTC.
        /// </summary>
        public static int DnaGetHSHistSecure(string user, eDNAHistoryEnum type, string point, DateTime start, DateTime end, TimeSpan interval, out uint key)
        {
            key = 0;
            if (interval != TimeSpan.Zero)
                return (int)eDNAHistoryReturnStatus.IntervalNotSupported;
            List<HistoryValue> values = HistoryStore.Read(point);
            if (values == null)
                return (int)eDNAHistoryReturnStatus.PointNotFound;
            DateTime from = start.ToUniversalTime(), to = end.ToUniversalTime();
            key = History.Open(values.FindAll(v => v.Time >= from && v.Time <= to));
            return (int)eDNAHistoryReturnStatus.Success;
        }
    }

    public static class History
    {
        private static readonly Dictionary<uint, Queue<HistoryValue>> reads = new Dictionary<uint, Queue<HistoryValue>>();
        private static uint lastKey;

        internal static uint Open(List<HistoryValue> values)
        {
            lock (reads)
            {
                reads.Add(++lastKey, new Queue<HistoryValue>(values));
                return lastKey;
            }
        }

        /// <summary>
        /// The next value of the read named by key, its time in seconds since 1970 UTC and its
        /// status; NoMoreData once all are handed on, which also ends the read.
        /// </summary>
        public static int DnaGetNextHistUTC(uint key, out double value, out int time, out string status)
        {
            value = 0;
            time = 0;
            status = "";
            lock (reads)
            {
                Queue<HistoryValue> read;
                if (!reads.TryGetValue(key, out read))
                    return (int)eDNAHistoryReturnStatus.UnknownKey;
                if (read.Count == 0)
                {
                    reads.Remove(key);
                    return (int)eDNAHistoryReturnStatus.NoMoreData;
                }
                HistoryValue next = read.Dequeue();
                value = next.Value;
                time = Utility.GetSeconds(next.Time);
                status = next.Status;
                return (int)eDNAHistoryReturnStatus.Success;
            }
        }
    }

    public static class Utility
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The local time of a count of seconds since 1970 UTC.
        /// </summary>
        public static DateTime GetDateTime(int seconds)
        {
            return Epoch.AddSeconds(seconds).ToLocalTime();
        }

        internal static int GetSeconds(DateTime utc)
        {
            return (int)(utc - Epoch).TotalSeconds;
        }
    }
}
