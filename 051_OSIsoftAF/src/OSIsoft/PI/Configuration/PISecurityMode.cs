/*
 * Enumerates PI security modes; Unknown is zero, so it is the default.
 */
namespace OSIsoft.PI.Configuration
{
	internal enum PISecurityMode
	{
		Unknown,
		Windows,
		Trust
	}
}
