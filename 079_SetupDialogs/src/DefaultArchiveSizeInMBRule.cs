/*
 * Validates the default historical archive size held by the archive settings view model for a WPF
 * binding. It returns the first failing check: the view model's free-space result, then the
 * minimum size, the memory-based maximum size, and finally the archive count the size allows. Any
 * exception becomes an invalid result instead of escaping to the binding engine.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace SetupDialogs
{
    public class DefaultArchiveSizeInMBRule : ValidationRule
    {
        public DefaultArchiveSizeInMBRule()
        {
        }
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                PI3ArchiveSettingsViewModel bcs = GetBoundValue(value);

                // A failed free-space calculation is returned as it is, so its own message is
                // shown and the size checks below are skipped.
                if (!bcs.ValidationResultForCalculatingFreeSpaceForHistoricalArchives.IsValid)
                {
                    return bcs.ValidationResultForCalculatingFreeSpaceForHistoricalArchives;
                }

                // An empty size string is treated as 0, which then fails the minimum-size check
                // unless that minimum is 0 or below.
                int size = 0;
                if (bcs.DefaultArchiveSizeInMB.Length > 0)
                {
                    size = bcs.GetDefaultArchiveSizeInMBAsInteger();
                }

                if (size < 0 || size < DataArchive.Costing.GetMinArchiveSizeMB())
                {
                    return new ValidationResult(false,
                        "The minmum archive size in MB is: " + DataArchive.Costing.GetMinArchiveSizeMB().ToString() + ".");
                }

                if (size > DataArchive.Costing.GetMaxHistoricalArchiveSizeMBForAvailableMemory())
                {
                    return new ValidationResult(false,
                        "The maximum archive file size for the available physical memory is: " + DataArchive.Costing.GetMaxHistoricalArchiveSizeMBForAvailableMemory().ToString() + ".");
                }

                // Checked last, so a size within range is still rejected when the archive count it
                // allows is below the required fixed count, e.g. a maximum of 1 against a minimum
                // of 2.
                if (bcs.MaximumNumberOfHistoricalArchives < bcs.MinimumNumberOfFixedArchives)
                {
                    return new ValidationResult(false,
                           String.Format("{0} historical archives can be created for the current archive size and available disk space. {1} is the minimum.",
                           bcs.MaximumNumberOfHistoricalArchives, bcs.MinimumNumberOfFixedArchives));
                }
            }
            catch (Exception e)
            {
                // A null or wrong-type bound item, or any exception from the view model or the
                // cost queries, ends here, with the exception text appended to the generic
                // message.
                return new ValidationResult(false,
                    "Illegal characters or " + e.Message);
            }
            return new ValidationResult(true, null);
        }
        /// <summary>
        /// Takes either a BindingExpression, using its DataItem, or the view model itself; a
        /// DataItem of another type gives null, and any other value of the wrong type throws
        /// InvalidCastException, and both end in the catch in Validate.
        /// </summary>
        private PI3ArchiveSettingsViewModel GetBoundValue(object value)
        {
            if (value is BindingExpression)
            {
                return ((BindingExpression)value).DataItem as PI3ArchiveSettingsViewModel;
            }
            return (PI3ArchiveSettingsViewModel)value;
        }
    }
}
