/*
 * Lists contact properties, with None as zero and the other eight numbered one through nine.
 */
namespace OSIsoft.PINotifications.Legacy.Common.UI
{
	public enum AFContactProperty
	{
		None = 0,
		BusinessPhone = 1,
		Email = 2,
		FaxNumber = 3,
		HomePhone = 4,
		IMAddress = 5,
		IPPhone = 6,
		MobilePhone = 7,
		PagerNumber = 8,
		PostalAddress = 9,
	}
}
