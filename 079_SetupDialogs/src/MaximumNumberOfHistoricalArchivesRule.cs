/*
 * Validates the maximum number of historical archives by checking the view model's free-space
 * result and then the view model's evaluation of the default archive size, reporting the first
 * failure. Exceptions are turned into an invalid result.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace SetupDialogs
{
    public class MaximumNumberOfHistoricalArchivesRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                PI3ArchiveSettingsViewModel bcs = GetBoundValue(value);

                // An invalid free-space result is passed through unchanged and takes priority over
                // the size evaluation.
                if (!bcs.ValidationResultForCalculatingFreeSpaceForHistoricalArchives.IsValid)
                {
                    return bcs.ValidationResultForCalculatingFreeSpaceForHistoricalArchives;
                }

                // The view model evaluates itself with a null culture; a failure is wrapped so the
                // user sees that the error lies in the default archive size.
                ValidationResult vr = bcs.EvaluateDefaultArchiveSizeInMBRule(bcs, null);
                if (!vr.IsValid)
                {
                    return new ValidationResult(false,
                        String.Format("The default archive size is invalid. Error: {0}",
                            vr.ErrorContent));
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
