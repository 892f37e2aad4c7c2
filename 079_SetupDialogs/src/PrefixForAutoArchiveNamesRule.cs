/*
 * Validates the prefix for auto-archive names by passing it to
 * DataArchive.Archives.GetAutoArchiveName and rejecting it when that call returns false.
 * Exceptions, including those from a null or wrong-type bound item, become an invalid result.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace SetupDialogs
{
    public class PrefixForAutoArchiveNamesRule : ValidationRule
    {
        public PrefixForAutoArchiveNamesRule()
        {
        }
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                PI3ArchiveSettingsViewModel bcs = GetBoundValue(value);

                int maxPathSize = 256;
                // The StringBuilder is created with the same capacity that is passed alongside it,
                // so the two stay in step if the size changes.
                System.Text.StringBuilder buffer = new System.Text.StringBuilder(maxPathSize);

                if (!DataArchive.Archives.GetAutoArchiveName(bcs.PrefixForAutoArchiveNames,
                    buffer, maxPathSize))
                {
                    // The same fixed message is given for every false return.
                    return new ValidationResult(false,
                        "The prefix for auto-archive names cannot contain \\/:*?\"<>| or white space");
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
