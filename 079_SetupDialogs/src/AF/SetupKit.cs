/*
 * Exposes one fixed GUID string as the upgrade code, and the module id returns that same value.
 */
namespace SetupDialogs.AF
{
    class SetupKit
    {
        public static string UpgradeCode { get { return "{4EF3B527-049E-4042-94B5-C9E869C740BC}"; } }
        public static string ModuleId { get { return SetupDialogs.AF.SetupKit.UpgradeCode; } }
    }
}
