/*
 * Maps a localized search-field label shown in the UI back to the invariant filter name used to
 * build a search query. Each label is compared in turn with a LocalizedResources string, and the
 * first match returns that filter's enum name.
 */
using OSIsoft.AF.Search;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Management.Searching
{
    /// <summary>
    /// Converts to display value when necessary since AF SDK doe snot lcoalize
    /// </summary>
    static internal class ANSearchLocalizedStringHelper
    {
        public static string ConvertLocalizedCriteriaToToken(string localizedString)
        {
            if (localizedString == LocalizedResources.Search_ElementNameTokenName)
            {
                return AFSearchFilter.ElementName.ToString();
            }
            if (localizedString == LocalizedResources.Search_NameTokenName)
            {
                return AFSearchFilter.Name.ToString();
            }
            if (localizedString == LocalizedResources.Search_DescriptionTokenName)
            {
                return AFSearchFilter.Description.ToString();
            }
            if (localizedString == LocalizedResources.Search_TemplateTokenName)
            {
                return AFSearchFilter.Template.ToString();
            }
            if (localizedString == LocalizedResources.Search_CategoryTokenName)
            {
                return AFSearchFilter.Category.ToString();
            }
            if (localizedString == LocalizedResources.Search_Enabled_DisabledTokenName)
            {
                return AFSearchFilter.IsEnabled.ToString();
            }
            // Runtime status is not an AFSearchFilter value, so its name comes from
            // ANSearchCriterion.Field.
            if (localizedString == LocalizedResources.Search_RuntimeStatusTokenName)
            {
                return ANSearchCriterion.Field.RuntimeStatus.ToString();
            }
            // Any label that matches none of the known fields maps to an empty string rather than
            // to null.
            return string.Empty;
        }
    }
}
