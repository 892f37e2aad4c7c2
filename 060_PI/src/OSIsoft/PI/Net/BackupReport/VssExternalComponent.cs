/*
 * Describes one external VSS component from a report entry. The entry's key is the Name, and
 * Description and StatusMessage come from the nested VariantTable, with other keys ignored.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.PI.Net.BackupReport {
    public class VssExternalComponent : IEquatable<VssExternalComponent> {
        /// <summary>
        /// The entry value must be a VariantTable, and a missing key leaves its property null.
        /// </summary>
        internal VssExternalComponent(KeyValuePair<string, object> vssExternalComponent) {
            Name = vssExternalComponent.Key;

            foreach (KeyValuePair<string, object> kvPair in (VariantTable)vssExternalComponent.Value) {
                switch (kvPair.Key) {
                    case "Description":
                        Description = kvPair.Value.ToString(); break;
                    case "Status":
                        StatusMessage = kvPair.Value.ToString(); break;
                    default: break;
                }
            }
        }

        public string Name { get; }
        public string Description { get; }
        public string StatusMessage { get; }

        public bool Equals(VssExternalComponent other) {
            // Name is compared with an instance call, so Equals and GetHashCode expect a non-null
            // Name. Description and StatusMessage may be null on either side.
            return other == null ? false :
                ReferenceEquals(this, other) ? true :
                this.Name.Equals(other.Name) && string.Equals(this.Description, other.Description) && string.Equals(this.StatusMessage, other.StatusMessage);
        }

        public override bool Equals(object obj) => Equals(obj as VssExternalComponent);

        public override int GetHashCode() => Name.GetHashCode() ^ (Description?.GetHashCode() ?? 0) ^ (StatusMessage?.GetHashCode() ?? 0);
    }
}
