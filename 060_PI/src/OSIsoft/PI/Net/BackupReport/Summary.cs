/*
 * Parses one backup summary out of a VariantTable into typed, read-only properties. Timestamps go
 * through Backup.ParseDateTime, counts and flags through Convert.ToInt32, durations become
 * TimeSpans, and the type string is mapped to BackupType. Report builds one from the "Backup
 * Summary" section of a report, and GetSummary builds one per entry of the backup history. The
 * index is passed in by the caller, not read from the table. Equals compares every property, and
 * GetHashCode folds them together so that equal summaries hash alike.
 */
namespace OSIsoft.PI.Net.BackupReport {
    using System;
    using System.Collections.Generic;

    public class Summary : IEquatable<Summary> {
        /// <summary>
        /// Keys not listed here are ignored. A missing key leaves its property at its default: null
        /// for the DateTime? and bool? properties, 0 for the counts and Status, and TimeSpan.Zero
        /// for the durations. A value that Convert.ToInt32 cannot convert throws and aborts
        /// construction.
        /// </summary>
        internal Summary(int? index, VariantTable variantTable) {
            Index = index;
            foreach (KeyValuePair<string, object> kvPair in variantTable) {
                switch (kvPair.Key) {
                    case "BackupStart":
                        BackupStart = Backup.ParseDateTime(kvPair.Value); break;
                    case "BackupEnd":
                        BackupEnd = Backup.ParseDateTime(kvPair.Value); break;
                    case "Status":
                        // StatusMessage keeps the text, while Status holds the numeric code from
                        // StatusNum. The two are parsed independently of each other.
                        StatusMessage = kvPair.Value.ToString(); break;
                    case "StatusNum":
                        Status = Convert.ToInt32(kvPair.Value); break;
                    case "MegaBytesCopied":
                        MBCopied = Convert.ToInt32(kvPair.Value); break;
                    case "FilesCopied":
                        FilesCopied = Convert.ToInt32(kvPair.Value); break;
                    case "FilesSkipped":
                        FilesSkipped = Convert.ToInt32(kvPair.Value); break;
                    case "FileCopyFailures":
                        FileCopyFailures = Convert.ToInt32(kvPair.Value); break;
                    case "FilesTotal":
                        TotalFiles = Convert.ToInt32(kvPair.Value); break;
                    case "Type":
                        // Matching is exact and case-sensitive, so any other text, including a
                        // lowercase "full", maps to BackupType.Unknown. NUMARCH/CUTOFF maps to
                        // Legacy.
                        switch (kvPair.Value.ToString()) {
                            case "COPY":
                                Type = BackupType.Copy; break;
                            case "INCREMENTAL":
                                Type = BackupType.Incremental; break;
                            case "DIFFERENTIAL":
                                Type = BackupType.Differential; break;
                            case "FULL":
                                Type = BackupType.Full; break;
                            case "NUMARCH/CUTOFF":
                                Type = BackupType.Legacy; break;
                            default:
                                Type = BackupType.Unknown; break;
                        }
                        break;
                    case "VSS":
                        // Any nonzero integer means true, so 1 and -1 both set the flag. These
                        // flags stay null, not false, when their key is missing.
                        IsVss = Convert.ToInt32(kvPair.Value) != 0; break;
                    case "ComponentMode":
                        IsComponentMode = Convert.ToInt32(kvPair.Value) != 0; break;
                    case "ThirdParty":
                        IsThirdParty = Convert.ToInt32(kvPair.Value) != 0; break;
                    case "InitDuration(s)":
                        // The count is passed as seconds, so 90 becomes 1 minute 30 seconds.
                        InitializationDuration = new TimeSpan(0, 0, 0, Convert.ToInt32(kvPair.Value)); break;
                    case "FreezeTime":
                        FreezeTime = Backup.ParseDateTime(kvPair.Value); break;
                    case "FreezeTransition(ms)":
                        // The two freeze values are milliseconds, so 1500 becomes 1.5 seconds.
                        // Unlike FreezeTime, they are not nullable and read as zero when absent.
                        FreezeTransition = new TimeSpan(0, 0, 0, 0, Convert.ToInt32(kvPair.Value)); break;
                    case "FreezeDuration(ms)":
                        FreezeDuration = new TimeSpan(0, 0, 0, 0, Convert.ToInt32(kvPair.Value)); break;
                    case "VerificationStart":
                        VerificationStart = Backup.ParseDateTime(kvPair.Value); break;
                    case "IdentifyStart":
                        IdentifyStart = Backup.ParseDateTime(kvPair.Value); break;
                    case "IdentifyEnd":
                        IdentifyEnd = Backup.ParseDateTime(kvPair.Value); break;
                    default: break;
                }
            }
        }

        public int? Index { get; }
        public DateTime? BackupStart { get; }
        public DateTime? BackupEnd { get; }
        public int Status { get; }
        public string StatusMessage { get; }
        public int MBCopied { get; }
        public int FilesCopied { get; }
        public int FilesSkipped { get; }
        public int FileCopyFailures { get; }
        public int TotalFiles { get; }
        public BackupType Type { get; }
        public bool? IsVss { get; }
        public bool? IsComponentMode { get; }
        public bool? IsThirdParty { get; }

        public TimeSpan InitializationDuration { get; }
        public DateTime? FreezeTime { get; }
        public TimeSpan FreezeTransition { get; }
        public TimeSpan FreezeDuration { get; }
        public DateTime? VerificationStart { get; }
        public DateTime? IdentifyStart { get; }
        public DateTime? IdentifyEnd { get; }

        /// <summary>
        /// Equality compares all 21 properties. StatusMessage is compared ordinally by
        /// string.Equals, and nullable values are equal when both are null.
        /// </summary>
        public bool Equals(Summary other) {
            return other == null ? false :
                ReferenceEquals(this, other) ? true :
                this.Index == other.Index &&
                this.Type == other.Type &&
                this.Status == other.Status &&
                this.IsComponentMode == other.IsComponentMode &&
                this.IsThirdParty == other.IsThirdParty &&
                this.IsVss == other.IsVss &&
                this.BackupStart == other.BackupStart &&
                this.BackupEnd == other.BackupEnd &&
                this.FilesCopied == other.FilesCopied &&
                this.FilesSkipped == other.FilesSkipped &&
                this.FileCopyFailures == other.FileCopyFailures &&
                this.TotalFiles == other.TotalFiles &&
                this.FreezeDuration == other.FreezeDuration &&
                this.FreezeTime == other.FreezeTime &&
                this.FreezeTransition == other.FreezeTransition &&
                this.IdentifyStart == other.IdentifyStart &&
                this.IdentifyEnd == other.IdentifyEnd &&
                this.InitializationDuration == other.InitializationDuration &&
                this.MBCopied == other.MBCopied &&
                string.Equals(this.StatusMessage, other.StatusMessage) &&
                this.VerificationStart == other.VerificationStart;
        }

        public override bool Equals(object obj) {
            return Equals(obj as Summary);
        }

        /// <summary>
        /// The Index, the counts other than TotalFiles, the Type and the flags are summed first,
        /// with a null Index or flag adding 0 and true adding 1. That sum is then XORed with each
        /// remaining hash. Because of the sum, Status 1 with MBCopied 2 contributes the same as
        /// Status 2 with MBCopied 1. TotalFiles takes no part in the hash, which still keeps equal
        /// summaries hashing equally.
        /// </summary>
        public override int GetHashCode() =>
            ((Index == null ? 0 : Index.GetValueOrDefault()) + Status + MBCopied + FilesCopied + FilesSkipped + FileCopyFailures + (int)Type +
            (IsVss == null ? 0 : (IsVss.Value ? 1 : 0)) +
            (IsComponentMode == null ? 0 : (IsComponentMode.Value ? 1 : 0)) +
            (IsThirdParty == null ? 0 : (IsThirdParty.Value ? 1 : 0))).GetHashCode() ^
            (BackupStart == null ? 0 : BackupStart.GetHashCode()) ^
            (BackupEnd == null ? 0 : BackupEnd.GetHashCode()) ^
            (StatusMessage == null ? 0 : StatusMessage.GetHashCode()) ^
            InitializationDuration.GetHashCode() ^
            (FreezeTime == null ? 0 : FreezeTime.GetHashCode()) ^
            FreezeTransition.GetHashCode() ^
            FreezeDuration.GetHashCode() ^
            (VerificationStart == null ? 0 : VerificationStart.GetHashCode()) ^
            (IdentifyStart == null ? 0 : IdentifyStart.GetHashCode()) ^
            (IdentifyEnd == null ? 0 : IdentifyEnd.GetHashCode());
    }
}
