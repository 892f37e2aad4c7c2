/*
 * Validates the number of fixed historical archives, but only when auto-archiving is set to No;
 * any other setting is accepted without checks. The entered text is parsed and compared with the
 * view model's minimum fixed and maximum historical archive counts, and any exception becomes an
 * invalid result.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace SetupDialogs
{
    public class NumberOfFixedArchivesRule : ValidationRule
    {
        public NumberOfFixedArchivesRule()
        {
        }
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                PI3ArchiveSettingsViewModel bcs = GetBoundValue(value);

                // With auto-archiving on, the fixed count is not checked and the method falls
                // through to a valid result.
                if (bcs.AutoArchivingEnabled == PI3ArchiveSettingsViewModel.AutoArchivingEnabledEnum.No)
                {
                    int number = 0;
                    // An empty field counts as 0; non-numeric or out-of-range text makes int.Parse
                    // throw, and the catch reports it as illegal characters.
                    if (bcs.NumberOfFixedArchives.Length > 0)
                    {
                        number = int.Parse(bcs.NumberOfFixedArchives);
                    }
                    // Checked before the entered number, so a disk too small for even the minimum
                    // is reported as a space problem, e.g. minimum 2 with maximum 1 fails here
                    // whatever was typed.
                    if (bcs.MinimumNumberOfFixedArchives > bcs.MaximumNumberOfHistoricalArchives)
                    {
                        return new ValidationResult(false,
                            String.Format("There is not enough disk space to accomodate the minimal number of archives ({0}). The default historical archive size of {1} MB might be too large.",
                                bcs.MinimumNumberOfFixedArchives, bcs.DefaultArchiveSizeInMB));
                    }
                    // With minimum 2 and maximum 10, an entry of 1 fails here and 12 fails the
                    // next check, while 2 through 10 pass.
                    if (number < bcs.MinimumNumberOfFixedArchives)
                    {
                        return new ValidationResult(false,
                            String.Format("The minimum number of historical archive files that can be specified is {0}.",
                                bcs.MinimumNumberOfFixedArchives));
                    }
                    if (number > bcs.MaximumNumberOfHistoricalArchives)
                    {
                        return new ValidationResult(false,
                            String.Format("The maximum number of historical archives is {0} for the default historical archive size of {1} MB.",
                            bcs.MaximumNumberOfHistoricalArchives, bcs.DefaultArchiveSizeInMB));
                    }
                }
            }
            catch (Exception e)
            {
                return new ValidationResult(false,
                    "Illegal characters or " + e.Message);
            }
            return new ValidationResult(true, null);
        }
        /// <summary>
        /// Same unwrapping as the other archive rules: a BindingExpression's DataItem, or the value
        /// cast directly.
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
