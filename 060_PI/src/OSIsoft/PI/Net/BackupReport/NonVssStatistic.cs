/*
 * Parses one named entry from a backup report's non-VSS statistics into a start time, a freeze
 * transition and a backup duration. The key becomes Name, and the value, cast to a VariantTable,
 * is scanned for three fixed attribute keys; any others are ignored. Equality and hashing cover
 * all four properties.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.PI.Net.BackupReport
{
    public class NonVssStatistic : IEquatable<NonVssStatistic>
    {
        internal NonVssStatistic(KeyValuePair<string, object> nonVssStatistic)
        {
            this.Name = nonVssStatistic.Key;

            foreach (KeyValuePair<string, object> attribute in (VariantTable)nonVssStatistic.Value)
            {
                switch (attribute.Key)
                {
                    case "Backup Start":
                        this.BackupStart = Backup.ParseDateTime(attribute.Value);
                        break;
                    case "Freeze Transition (ms)":
                        // The raw value is in milliseconds: 1500 becomes a TimeSpan of 1.5
                        // seconds. A missing key leaves TimeSpan.Zero.
                        this.FreezeTransition = new TimeSpan(0, 0, 0, 0, Convert.ToInt32(attribute.Value));
                        break;
                    case "Backup Duration (s)":
                        // The raw value is in whole seconds: 90 becomes 1 minute 30 seconds.
                        // Convert.ToInt32 throws on non-numeric text or on values outside the
                        // Int32 range.
                        this.BackupDuration = new TimeSpan(0, 0, 0, Convert.ToInt32(attribute.Value));
                        break;
                    default:
                        break;
                }
            }
        }

        public string Name { get; }
        public DateTime? BackupStart { get; }
        public TimeSpan FreezeTransition { get; }
        public TimeSpan BackupDuration { get; }

        public bool Equals(NonVssStatistic other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return this.Name == other.Name &&
                this.BackupStart == other.BackupStart &&
                    this.FreezeTransition == other.FreezeTransition &&
                        this.BackupDuration == other.BackupDuration;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as NonVssStatistic);
        }

        public override int GetHashCode()
        {
            // Name must be non-null because it is dereferenced. A BackupStart without a value
            // hashes to 0, as any empty Nullable does.
            return
                this.Name.GetHashCode() ^
                this.BackupStart.GetHashCode() ^
                this.FreezeTransition.GetHashCode() ^
                this.BackupDuration.GetHashCode();
        }
    }
}
