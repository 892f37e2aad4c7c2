using System;
using System.ServiceModel;
using System.Security.Principal;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Authorization manager that will check if the clients identity is the same as the identity running the service.
    /// </summary>
    internal class CurrentUserAuthorizationManager : ServiceAuthorizationManager
    {
        /// <summary>
        /// Checks the client identity against the current identity.
        /// </summary>
        /// <param name="operationContext">The operation context.</param>
        /// <returns>True if the client is the running user.</returns>
        protected override bool CheckAccessCore(OperationContext operationContext)
        {
            if (operationContext == null)
            {
                throw new ArgumentNullException(nameof(operationContext));
            }

            // Access is granted only when the caller's Windows SID matches the account this
            // service runs as.
            var current = WindowsIdentity.GetCurrent();
            var client = operationContext.ServiceSecurityContext.WindowsIdentity;
            // Anonymous or unauthenticated callers, or callers without a SID, are refused before
            // the SID compare.
            if (!client.IsAuthenticated ||
                client.IsAnonymous ||
                client.User == null)
            {
                return false;
            }

            return current.User.Equals(client.User);
        }
    }
}
