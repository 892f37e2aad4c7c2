/*
 * Builds a read-only description of one subsystem from a single entry of a backup report. The
 * entry's key becomes the name, and its nested VariantTable supplies the registration time,
 * version and status text. Equality compares all four properties, and the hash XORs the same four
 * so that equal instances hash alike.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.PI.Net.BackupReport {
    public class PISubsystem : IEquatable<PISubsystem> {
        /// <summary>
        /// The pair's value must be a VariantTable, or the cast throws. Keys other than the three
        /// handled are ignored, so any property whose key is missing stays null.
        /// </summary>
        internal PISubsystem(KeyValuePair<string, object> piSubsystem) {
            Name = piSubsystem.Key;

            foreach (KeyValuePair<string, object> kvPair in (VariantTable)piSubsystem.Value) {
                switch (kvPair.Key) {
                    case "Registration Time":
                        RegistrationTime = Backup.ParseDateTime(kvPair.Value); break;
                    case "Version":
                        Version parsed;
                        // A version string that does not parse leaves Version null instead of
                        // throwing.
                        if (Version.TryParse(kvPair.Value.ToString(), out parsed))
                            Version = parsed;
                        break;
                    case "Status":
                        StatusMessage = kvPair.Value.ToString(); break;
                    default: break;
                }
            }
        }

        public string Name { get; }
        public DateTime? RegistrationTime { get; }
        public Version Version { get; }
        public string StatusMessage { get; }

        public bool Equals(PISubsystem other) {
            return other == null ? false :
                ReferenceEquals(this, other) ? true :
                this.Name == other.Name &&
                this.RegistrationTime == other.RegistrationTime &&
                this.Version == other.Version && this.StatusMessage == other.StatusMessage;
        }

        public override bool Equals(object obj) => Equals(obj as PISubsystem);

        /// <summary>
        /// An absent RegistrationTime hashes to 0, as Nullable does for no value. Version
        /// and StatusMessage are guarded by hand.
        /// </summary>
        public override int GetHashCode() => Name.GetHashCode() ^
            RegistrationTime.GetHashCode() ^ (Version?.GetHashCode() ?? 0) ^ (StatusMessage?.GetHashCode() ?? 0);
    }
}
