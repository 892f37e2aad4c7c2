using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.ServiceModel;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Used to hold information about the identity of a user wanting to perform an operation.  If the user is null, the Guid array will be empty
    /// </summary>
    [DataContract]
    internal class ANSecurityIdentity : IEquatable<ANSecurityIdentity>
    {
        /// <summary>
        /// Represents an unknown user
        /// </summary>
        public static readonly ANSecurityIdentity UnknownUser = CreateUnAuthorizedUser("UnknownUser");

        /// <summary>
        /// Represents an AnalysisService account used in queue processing
        /// </summary>
        public static readonly ANSecurityIdentity AnalysisService = CreateAuthorizedUser("AnalysisService");
        
        /// <summary>
        /// An empty name with no authorization. It differs from UnknownUser only by name.
        /// </summary>
        public static readonly ANSecurityIdentity None = CreateUnAuthorizedUser(string.Empty);

        /// <summary>
        /// Creates an identity from a user name and its security identities
        /// </summary>
        /// <param name="userName">The domain account name</param>
        /// <param name="securityIds">The list of security identities for the user</param>
        public ANSecurityIdentity(string userName, IEnumerable<Guid> securityIds, bool ignoreAuthorization = false)
        {
            Name = userName;
            IsAuthorized = ignoreAuthorization;
            // A null list becomes empty. The input is copied, so later changes to the source are
            // not seen.
            _securityIds = (securityIds != null) ? securityIds.ToArray() : Array<Guid>.Empty;
        }

        /// <summary>
        /// Gets the domain account
        /// </summary>
        [DataMember]
        public string Name { get; private set; }

        public string DisplayName
        {
            // Only the exact built-in name is mapped to a display label. The comparison is
            // case-sensitive, and a null Name throws.
            get { return Name.Equals("AnalysisService") ? "PI Analysis Service" : Name; }
        } 

        /// <summary>
        /// Gets the Security identity
        /// </summary>
        [DataMember]
        private Guid[] _securityIds;

        public Guid[] SecurityIds
        {
            // Deserialization can leave the field null, so an empty array is returned instead.
            get { return _securityIds ?? Array<Guid>.Empty; }
        }


        /// <summary>
        /// Gets whether user identity is known by AF and is authorized with a pre established set of security identities
        /// </summary>
        [DataMember]
        public bool IsAuthorized { get; private set; }


        /// <summary>
        /// Creates a ANSecurityIdentity object with the user name and security identifiers 
        /// retrieved from the current operation context
        /// </summary>
        public static ANSecurityIdentity Create(PISystem system)
        {
            // Outside a service call, or with a non-Windows caller, this gives UnknownUser.
            return Create(ServiceSecurityContext.Current?.WindowsIdentity, system);
        }


        /// <summary>
        /// Creates an instance of ANSecurityIdentity based on the given name and set of security identities.
        /// </summary>
        /// <returns>A new instance of ANSecurityIdentity</returns>
        public static ANSecurityIdentity Create(WindowsIdentity identity, PISystem system)
        {
            if (identity == null)
            {
                return UnknownUser;
            }

            ANVersion afServerVersion = null;
            if (system == null || !ANVersion.TryParse(system.ServerVersion, out afServerVersion))
            {
                afServerVersion = new ANVersion(new Version(0, 0, 0, 0), "VERSIONNOTFOUND");
            }

            // Servers before 2.7 are not asked for the user's security identities. Those users are
            // marked authorized, so CanExecute lets them through without a check.
            if (afServerVersion.Version < new Version(2, 7, 0))
            {
                return CreateAuthorizedUser(identity.Name);
            }

            var userSids = AFSecurity.GetUserIdentities(system, identity).Select(afId => afId.ID);
            // Not authorized up front, so each analysis check uses these security identities.
            return new ANSecurityIdentity(identity.Name, userSids, false);
        }

        /// <summary>
        /// Preauthorized identities always pass. Otherwise an analysis with no PISystem denies, and
        /// the rest depends on the analysis security's execute right for the user's identities.
        /// </summary>
        public static bool CanExecute(AFAnalysis analysis, ANSecurityIdentity requestingUser)
        {
            if (analysis == null)
            {
                throw new ArgumentNullException("analysis");
            }
            if (requestingUser == null)
            {
                throw new ArgumentNullException("requestingUser");
            }
            if (requestingUser.IsAuthorized)
            {
                return true;
            }
            if (analysis.PISystem == null)
            {
                return false;
            }

            var userSecurityIdentities = AFSecurityIdentity.LoadSecurityIdentities(analysis.PISystem, requestingUser.SecurityIds);
            return analysis.Security.CheckSecurity(userSecurityIdentities).CanExecute();

        }

        public bool Equals(ANSecurityIdentity other)
        {
            return Equals(this, other);
        }

        private static ANSecurityIdentity CreateAuthorizedUser(string userName)
        {
            return new ANSecurityIdentity(userName, null, true);
        }

        private static ANSecurityIdentity CreateUnAuthorizedUser(string userName)
        {
            return new ANSecurityIdentity(userName, null, false);
        }

        private static bool Equals(ANSecurityIdentity x, ANSecurityIdentity y)
        {
            // Also covers both being null.
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            if (x == null)
            {
                return false;
            }
            if (y == null)
            {
                return false;
            }
            // Order matters in the security identity comparison. GetHashCode is not overridden to
            // match this equality.
            return x.IsAuthorized == y.IsAuthorized && x.Name == y.Name && x.SecurityIds.SequenceEqual(y.SecurityIds);
        }
    }
}
