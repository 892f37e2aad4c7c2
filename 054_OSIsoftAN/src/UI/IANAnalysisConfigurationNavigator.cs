/*
 * Navigates the configuration view to an analysis given as an IANSelectable.
 */
namespace OSIsoft.AN.UI
{
    internal interface IANAnalysisConfigurationNavigator
    {
        void NavigateTo(IANSelectable analysis);
    }
}
