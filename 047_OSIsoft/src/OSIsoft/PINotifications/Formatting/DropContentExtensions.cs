/*
 * Converts drop content data into a WPF ContentData. It copies the display name, ID, name and
 * property, and always marks the result as not a link.
 */
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.Formatting
{
	internal static class DropContentExtensions
	{
		public static OSIsoft.AN.UI.WPF.ContentData ToContentData(this IDropContentData dropData)
		{
			return new OSIsoft.AN.UI.WPF.ContentData()
			{
				IsLinkType = false,
				DisplayName = dropData.DisplayName,
				Id = dropData.Id,
				Name = dropData.Name,
				Property = dropData.Property,
			};
		}
	}
}
