/*
 * Exposes one read-only flag that tells whether email search is supported.
 */
namespace OSIsoft.PINotifications.Legacy.Common.UI
{
	public interface ICompatibilityHelper
	{
		bool IsEmailSearchSupported { get; }
	}
}
