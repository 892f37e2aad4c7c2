/*
 * Authorizes a Windows user for a set of operation flags by checking every defined flag that is
 * present in the set. Each such flag has its own security element in the global configuration
 * store. A present flag is checked only if an element exists for it, and the user must have
 * write-data rights on that element. A null user or any exception denies the request.
 */
using System;
using System.Security.Principal;

namespace OSIsoft.AN.WCF
{
    using global::OSIsoft.AF;
    using global::OSIsoft.AF.Asset;

    class ANAuthorizationProvider : IANAuthorizationProvider
    {
        private IANGlobalConfigurationStore _globalConfigurationStore;

        /// <summary>
        /// Initializes an instance of ANAuthorizationProvider.
        /// </summary>
        /// <param name="globalConfigurationStore">The store that holds the security elements for each operation</param>
        public ANAuthorizationProvider(IANGlobalConfigurationStore globalConfigurationStore)
        {
            _globalConfigurationStore = globalConfigurationStore;
        }

        public bool IsUserAuthorized(ANOperationTypes operations, WindowsIdentity currentUser)
        {
            try
            {
                if (currentUser == null)
                    return false;

                // Example: for operations = Backfill, only the Backfill value passes HasFlag, so
                // only its element is checked.
                foreach (ANOperationTypes o in Enum.GetValues(typeof(ANOperationTypes)))
                {
                    if (operations.HasFlag(o))
                    {
                        AFElement element = null;
                        // A flag with no configured element imposes no check and is skipped.
                        if (_globalConfigurationStore.TryGetElement(out element, o))
                        {
                            // The element is refreshed first so the check uses its current
                            // security settings.
                            element.Refresh();
                            var effectiveRights = element.Security.CheckSecurity(currentUser);

                            // A single present flag without write-data rights is enough to deny
                            // the whole request.
                            if (!effectiveRights.CanWriteData())
                                return false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            // if there is no match default to nop authorization
            return true;
        }
    }
}
