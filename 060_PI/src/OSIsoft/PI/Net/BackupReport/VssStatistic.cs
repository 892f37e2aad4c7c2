/*
 * Holds the freeze and thaw transition times reported for one named VSS item. It is built from a
 * report entry whose key is the Name and whose nested VariantTable gives both values in
 * milliseconds. Equality compares the name and both durations, and the hash XORs the same three.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.PI.Net.BackupReport {
    public class VssStatistic : IEquatable<VssStatistic> {
        internal VssStatistic(KeyValuePair<string, object> vssStatistic) {
            Name = vssStatistic.Key;

            foreach (KeyValuePair<string, object> kvPair in (VariantTable)vssStatistic.Value)
                switch (kvPair.Key) {
                    case "Freeze Transition (ms)":
                        // A value of 250 becomes a TimeSpan of 0.25 seconds. A missing key leaves
                        // the duration at TimeSpan.Zero, and a value that Convert.ToInt32 cannot
                        // convert throws.
                        FreezeTransition = new TimeSpan(0, 0, 0, 0, Convert.ToInt32(kvPair.Value)); break;
                    case "Thaw Transition (ms)":
                        ThawTransition = new TimeSpan(0, 0, 0, 0, Convert.ToInt32(kvPair.Value)); break;
                    default: break;
                }
        }

        public string Name { get; }
        public TimeSpan FreezeTransition { get; }
        public TimeSpan ThawTransition { get; }

        public bool Equals(VssStatistic other) {
            return other == null ? false :
                ReferenceEquals(this, other) ? true :
                this.FreezeTransition == other.FreezeTransition &&
                this.ThawTransition == other.ThawTransition &&
                this.Name.Equals(other.Name);
        }

        public override bool Equals(object obj) => Equals(obj as VssStatistic);

        public override int GetHashCode() => Name.GetHashCode() ^ FreezeTransition.GetHashCode() ^ ThawTransition.GetHashCode();
    }
}
