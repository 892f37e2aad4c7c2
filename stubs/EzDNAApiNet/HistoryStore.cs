// Stand-in for the historian behind InStep.eDNA.EzDNAApiNet: the history this stand-in answers
// from. Each point is one text file, <point>.csv, in the folder named by the environment variable
// EZDNA_HISTORY_DIR (default: EzDNAApiNet/History under the user's local application data). Each
// line holds one value: its UTC time (ISO 8601), the value and its status, separated by commas,
// for example "2025-01-31T08:00:00Z,42.5,OK". Add appends such a line; a text editor will do too.
namespace InStep.eDNA.EzDNAApiNet
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;

    public static class HistoryStore
    {
        public const string DirectoryVariable = "EZDNA_HISTORY_DIR";

        public static string Directory
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable(DirectoryVariable);
                return string.IsNullOrEmpty(dir)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EzDNAApiNet", "History")
                    : dir;
            }
        }

        /// <summary>
        /// Stores one value of a point; the point exists from its first value on.
        /// </summary>
        public static void Add(string point, DateTime time, double value, string status)
        {
            System.IO.Directory.CreateDirectory(Directory);
            string line = time.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture) + ","
                + value.ToString("R", CultureInfo.InvariantCulture) + "," + status;
            File.AppendAllText(PathOf(point), line + Environment.NewLine);
        }

        /// <summary>
        /// The stored values of a point in time order, or null where the point has no file.
        /// </summary>
        internal static List<HistoryValue> Read(string point)
        {
            if (point.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || !File.Exists(PathOf(point)))
                return null;
            var values = new List<HistoryValue>();
            foreach (string line in File.ReadAllLines(PathOf(point)))
            {
                if (line.Trim().Length == 0)
                    continue;
                string[] parts = line.Split(new[] { ',' }, 3);
                values.Add(new HistoryValue(
                    DateTime.Parse(parts[0], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal),
                    double.Parse(parts[1], CultureInfo.InvariantCulture),
                    parts.Length > 2 ? parts[2] : ""));
            }
            values.Sort((a, b) => a.Time.CompareTo(b.Time));
            return values;
        }

        private static string PathOf(string point)
        {
            return Path.Combine(Directory, point + ".csv");
        }
    }

    internal sealed class HistoryValue
    {
        internal HistoryValue(DateTime time, double value, string status)
        {
            Time = time;
            Value = value;
            Status = status;
        }

        internal DateTime Time { get; }
        internal double Value { get; }
        internal string Status { get; }
    }
}
