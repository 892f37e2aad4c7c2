/*
 * Holds an immutable snapshot of backup progress: the file being copied and two completion figures
 * stored as floats. The parameterless constructor leaves the file null and both figures at zero.
 */
using System;

namespace OSIsoft.PI.Net.BackupReport {
    public class Progress : IEquatable<Progress> {
        internal Progress() { }
        internal Progress(string currentFile, float currentFilePercentComplete, float overallPercentComplete) {
            CurrentFile = currentFile;
            CurrentFilePercentComplete = currentFilePercentComplete;
            OverallPercentComplete = overallPercentComplete;
        }

        public string CurrentFile { get; }
        public float CurrentFilePercentComplete { get; }
        public float OverallPercentComplete { get; }

        public bool Equals(Progress other) {
            return other == null ? false :
                ReferenceEquals(this, other) ? true :
                string.Equals(this.CurrentFile, other.CurrentFile) && this.CurrentFilePercentComplete.Equals(other.CurrentFilePercentComplete) && this.OverallPercentComplete.Equals(other.OverallPercentComplete);
        }

        public override bool Equals(object obj) => Equals(obj as Progress);

        /// <summary>
        /// The two floats are added before hashing, so 20 and 80 give the same hash part as 80 and
        /// 20. Equals still tells those two apart.
        /// </summary>
        public override int GetHashCode() => (CurrentFile?.GetHashCode() ?? 0) ^ (CurrentFilePercentComplete + OverallPercentComplete).GetHashCode();
    }
}
