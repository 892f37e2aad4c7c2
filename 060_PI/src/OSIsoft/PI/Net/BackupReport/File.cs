/*
 * Turns one named entry of a backup report into a read-only record of how a single file was
 * handled. The entry's key becomes the file name, and its value, cast to a VariantTable, is
 * scanned for a fixed set of attribute keys. The free-text report is mapped onto BackupFileReport,
 * and failure text is kept as the error message. Equality and hashing cover all seven properties,
 * so parsed records can be compared or used as set and dictionary keys.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.PI.Net.BackupReport
{
    public class File : IEquatable<File>
    {
        internal File(KeyValuePair<string, object> file)
        {
            this.Name = file.Key;

            // The cast throws InvalidCastException if the value is not a VariantTable.
            // Unrecognised keys are ignored, and attributes that never appear keep their defaults
            // (null strings, zero Status and Size). A repeated key overwrites the earlier value.
            foreach (KeyValuePair<string, object> attribute in (VariantTable)file.Value)
            {
                switch (attribute.Key)
                {
                    case "Destination":
                        this.Destination = attribute.Value.ToString();
                        break;

                    case "Report":
                        // Matching is exact and case-sensitive: "backed up" and "backed up to"
                        // both give BackedUp, while "Backed up" would fall through to the default
                        // branch.
                        switch (attribute.Value.ToString())
                        {
                            case "unchanged skipped":
                                this.Report = BackupFileReport.Skipped;
                                break;
                            case "backed up":
                            case "backed up to":
                                this.Report = BackupFileReport.BackedUp;
                                break;
                            default:

                                string reportValue = attribute.Value.ToString();

                                // For example, "Backup failed. Error 42" gives Failed with that
                                // whole string as ErrorMessage; any other unmatched text gives
                                // Unknown and leaves ErrorMessage null.
                                if(reportValue.StartsWith("Backup failed. Error "))
                                {
                                    this.Report = BackupFileReport.Failed;
                                    this.ErrorMessage = reportValue;
                                }
                                else
                                {
                                    this.Report = BackupFileReport.Unknown;
                                }
                                break;
                        }
                        break;

                    case "Component Description":
                        this.ComponentDescription= attribute.Value.ToString();
                        break;

                    case "SizeInBytes":
                        // Convert maps a null value to 0 and throws on non-numeric text or on
                        // values outside the target range.
                        this.Size = Convert.ToInt64(attribute.Value);
                        break;
                    case "Status":
                        this.Status = Convert.ToInt32(attribute.Value);
                        break;
                    default:
                        break;
                }
            }
        }

        public string Name { get; }
        public BackupFileReport Report { get; }
        public string ErrorMessage { get; }
        public string Destination { get; }
        public string ComponentDescription { get; }
        public int Status { get; }
        public long Size { get; }

        public bool Equals(File other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // String properties use ordinal ==, so two nulls count as equal.
            return this.Name == other.Name &&
                this.Report == other.Report &&
                this.ErrorMessage == other.ErrorMessage &&
                this.Destination == other.Destination &&
                this.ComponentDescription == other.ComponentDescription &&
                this.Status == other.Status &&
                this.Size == other.Size;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as File);
        }

        public override int GetHashCode()
        {
            // Name is dereferenced, so it must be non-null here, while the other strings fall back
            // to 0. The numeric fields are summed as a long before hashing; for example, Size 100
            // and Status 2 add to 102 plus the report's enum value.
            return
                this.Name.GetHashCode() ^
                (this.ErrorMessage?.GetHashCode() ?? 0) ^
                (this.Destination?.GetHashCode() ?? 0) ^
                (this.ComponentDescription?.GetHashCode() ?? 0) ^
                (this.Size + this.Status + (int)Report).GetHashCode();
        }
    }
}
