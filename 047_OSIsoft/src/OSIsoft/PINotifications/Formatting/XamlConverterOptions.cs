/*
 * Carries a single XAML converter setting, the GenerateHtmlDocument flag.
 */
namespace OSIsoft.PINotifications.Formatting
{
	class XamlConverterOptions
	{
		public bool GenerateHtmlDocument { get; set; }
    }
}
