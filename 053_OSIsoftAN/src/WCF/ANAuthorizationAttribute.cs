/*
 * Methods marked with ANRequiredAuthorizationAttribute state which operation flags a caller needs,
 * and ANServiceAuthorizationManager enforces this for each incoming WCF call. It matches the
 * message's Action header to a dispatch operation, finds the method of the same name on the
 * service type, and reads the attribute from it. The provider makes the final decision for the
 * caller's Windows identity. A method without the attribute is allowed, while an unmatched action
 * or any exception denies the call.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.ComponentModel;
using System.Security.Principal;
using System.Reflection;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Values are bit flags so that several operations can be combined; the provider tests each
    /// defined value with HasFlag.
    /// </summary>
    [Flags]
    internal enum ANOperationTypes
    {
        Backfill = 0x01,
    }

    [AttributeUsage(AttributeTargets.All)]
    sealed class ANRequiredAuthorizationAttribute : Attribute
    {
        private ANOperationTypes _requiredAuthorizations;

        /// <summary>
        /// Creates a new instance of ANRequiredAuthorizationAttribute.
        /// </summary>
        /// <param name="value">The required authorizations for the method where the security attribute is placed on.</param>
        public ANRequiredAuthorizationAttribute(ANOperationTypes value)
        {
            _requiredAuthorizations = value;
        }

        /// <summary>
        /// Retrieves the required authorizations for the method where the security attribute is placed on.
        /// </summary>
        public ANOperationTypes RequiredAuthorizations
        {
            get
            {
                return _requiredAuthorizations;
            }
        }
    }

    interface IANAuthorizationProvider
    {
        bool IsUserAuthorized(ANOperationTypes operations, WindowsIdentity currentUser);
    }

    class ANServiceAuthorizationManager : ServiceAuthorizationManager
    {
        private IANAuthorizationProvider _authorizationProvider;

        public ANServiceAuthorizationManager(IANAuthorizationProvider authorizationProvider)
        {
            _authorizationProvider = authorizationProvider;
        }

        protected override bool CheckAccessCore(OperationContext operationContext)
        {
            try
            {
                if (operationContext == null)
                    return false;

                var securityContext = operationContext.ServiceSecurityContext;
                var currentUser = securityContext.WindowsIdentity;

                var action = operationContext.IncomingMessageHeaders.Action;
                // The Action header is the only link from the raw message to an operation, so if
                // no operation matches, access is denied.
                var dispatchOperation = operationContext.EndpointDispatcher.DispatchRuntime.Operations.FirstOrDefault(o => o.Action == action);

                if (dispatchOperation == null)
                    return false;

                var type = operationContext.Host.Description.ServiceType;
                // If no method has this name, or the name is ambiguous, the lookup fails or
                // returns null, and the throw that follows is turned into a denial by the catch
                // below.
                var methodInfo = type.GetMethod(dispatchOperation.Name);
                var sa = methodInfo.GetCustomAttribute(typeof(ANRequiredAuthorizationAttribute), true) as ANRequiredAuthorizationAttribute;

                // Operations with no required authorization are open to any caller who got this
                // far.
                if (sa == null)
                    return true;

                return _authorizationProvider.IsUserAuthorized(sa.RequiredAuthorizations, currentUser);
            }
            catch (Exception)
            {
                // Any failure while resolving the caller or the method denies access rather than
                // allowing it.
                return false;
            }
        }
    }
}
