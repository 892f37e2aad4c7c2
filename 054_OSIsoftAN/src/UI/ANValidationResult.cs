/*
 * Outcome of a permission or capability check: a flag plus a reason in localized and
 * invariant-culture form, set once in the constructor.
 */
namespace OSIsoft.AN.UI
{
    internal class ANValidationResult
    {
        public static readonly ANValidationResult HasPermissionResult = new ANValidationResult(true, string.Empty, string.Empty);

        public ANValidationResult(bool hasPermission, string localizedReason, string invariantCultureReason)
        {
            HasPermission = hasPermission;
            // Reasons are stored only on failure, so a passing result keeps both reasons null
            // whatever was passed in.
            if (!HasPermission)
            {
                LocalizedReason = localizedReason;
                InvariantCultureReason = invariantCultureReason;
            }
        }

        public bool HasPermission
        {
            get; private set;
        }

        public string LocalizedReason
        {
            get; private set;
        }

        public string InvariantCultureReason
        {
            get; private set;
        }
    }
}
