using System;
using OSIsoft.AF;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// A security mapping being made in the property sheet: it holds the name, account, identity and
    /// description the user enters until the page creates the mapping (<see cref="Mapping"/>); once
    /// the mapping exists the wrapper shows its values.
    /// </summary>
    public class AFSecurityMappingWrapper
    {
        private string mName;
        private string mDescription;
        private string mAccount;
        private string mAccountSID;
        private AFSecurityIdentity mSecurityIdentity;

        public AFSecurityMappingWrapper(PISystem system)
            : this(system, null)
        {
        }

        public AFSecurityMappingWrapper(PISystem system, AFSecurityMapping mapping)
        {
            PISystem = system;
            Mapping = mapping;
            AllowIdentityChange = true;
        }

        /// <summary>The PI System the mapping is made on.</summary>
        public PISystem PISystem { get; private set; }

        /// <summary>The mapping, once the page created it (or the one being edited).</summary>
        public AFSecurityMapping Mapping { get; set; }

        /// <summary>Whether the user may choose another identity than the one given.</summary>
        public bool AllowIdentityChange { get; set; }

        /// <summary>The machine whose accounts are offered (the server's when empty).</summary>
        public string HostMachineName { get; set; }

        public string Name
        {
            get { return Mapping != null ? Mapping.Name : mName; }
            set { mName = value; }
        }

        public string Description
        {
            get { return Mapping != null ? Mapping.Description : mDescription; }
            set { mDescription = value; }
        }

        /// <summary>The Windows account (DOMAIN\name) mapped.</summary>
        public string Account
        {
            get { return Mapping != null ? Mapping.Account : mAccount; }
            set { mAccount = value; }
        }

        /// <summary>The security identifier of the account.</summary>
        public string AccountSID
        {
            get { return mAccountSID; }
            set { mAccountSID = value; }
        }

        public AFSecurityIdentity SecurityIdentity
        {
            get { return Mapping != null ? Mapping.SecurityIdentity : mSecurityIdentity; }
            set { mSecurityIdentity = value; }
        }

        public override string ToString()
        {
            return Name ?? string.Empty;
        }
    }
}
