/*
 * Data reference configuration states; OK is zero, and each other value names a misconfiguration
 * or pending setup.
 */
namespace OSIsoft.AF.UI;

internal enum DataReferenceConfigStatus
{
	OK = 0,
	Misconfigured = 1,
	MisconfiguredPIPointName = 2,
	MisconfiguredPIPointID = 3,
	MisconfiguredPIServerName = 4,
	MisconfiguredPIServerID = 5,
	NoPIPointID = 6,
	NoPIServerID = 7,
	NeedsConfiguration = 8,
	NeedsAutoPointCreate = 9
}
