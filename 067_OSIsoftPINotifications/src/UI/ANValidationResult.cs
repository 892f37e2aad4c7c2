/*
 * Immutable outcome of a permission check: a flag plus a localized reason and an invariant-culture
 * reason. HasPermissionResult is one shared granted instance that every success path returns.
 */
namespace OSIsoft.PINotifications.UI
{
    public class ANValidationResult
    {
        public static readonly ANValidationResult HasPermissionResult = new ANValidationResult(true, string.Empty, string.Empty);

        public ANValidationResult(bool hasPermission, string localizedReason, string invariantCultureReason)
        {
            HasPermission = hasPermission;

            // Reasons are stored only on denial, so a granted result leaves both reasons null,
            // even though HasPermissionResult passes empty strings.
            if (!HasPermission)
            {
                LocalizedReason = localizedReason;
                InvariantCultureReason = invariantCultureReason;
            }
        }

        public bool HasPermission { get; private set; }

        public string LocalizedReason { get; private set; }

        public string InvariantCultureReason { get; private set; }
    }
}
