using System.Security;

using OSIsoft.AF;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF
{
	/// <summary>
	/// AFActiveDirectoryProperties represents the user object portion of the PI System Explorer's PI System node.  
	/// It enables specification of the settings used when querying Microsoft Active Directory.
	/// </summary>
	public sealed class AFActiveDirectoryProperties
	{
		private string _domainController;
		private string _userFolder;

		private bool _useGlobalCatalog;
		private bool _returnAllPersons;
		private bool _impersonateUser;

		private bool _accountWasSet;
		private string _accountName;
		private SecureString _accountPassword;

		/// <summary />
		public AFActiveDirectoryProperties()
		{
		}

		/// <summary>
		/// The domain controller to use when reading users from Microsoft Active Directory.
		/// </summary>
		public string DomainController
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return AFObject.NonNullString(_domainController); }
			set
			{
				// The limit is 100 characters. The last argument to ValidateString is passed as
				// true here and in the other setters.
				AFObject.ValidateString("PISystem.DomainController", "DomainController", value, 100, true);
				_domainController = value;
			}
		}

		/// <summary>
		/// The domain user folder to use when reading users from Microsoft Active Directory. 
		/// </summary>
		public string UserFolder
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return AFObject.NonNullString(_userFolder); }
			set
			{
				AFObject.ValidateString("PISystem.UserFolder", "UserFolder", value, 100, true);
				_userFolder = value;
			}
		}

		/// <summary>
		/// True if the global catalog (as if in the Exchange server sense) is to be used to return global users.
		/// </summary>
		public bool UseGlobalCatalog
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _useGlobalCatalog; }
			set { _useGlobalCatalog = value; }
		}

		/// <summary>
		/// True if all users and groups should be returned from PISystem.UserFolder search.
		/// False if only users and group with an associated Windows SID should be returned.
		/// </summary>
		public bool ReturnAllPersons
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _returnAllPersons; }
			set { _returnAllPersons = value; }
		}

		/// <summary>
		/// Should the PI AF Service Account provide an impersonation context when
		/// querying Microsoft Active Directory for users.
		/// </summary>
		public bool ImpersonateUser
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _impersonateUser; }
			set { _impersonateUser = value; }
		}

		/// <summary>
		/// User account name which will be used to connect when querying Microsoft Active Directory.
		/// </summary>
		public string AccountName
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return AFObject.NonNullString(_accountName); }
			internal set => _accountName = value;
		}

		/// <summary>
		/// Set the user account name (in the PISystem object) and password
		/// to use when connectng when querying Microsoft Active Directory.
		/// This should refer to a domain user with appropriate rights to
		/// query the Active Directory User Folder.
		/// </summary>
		public void SetAccount(string name, SecureString password)
		{
			// The limit is 276 characters for the account name.
			AFObject.ValidateString("PISystem.AccountName", "name", name, 276, true);
			// The flag is set even when the name clears the account, recording that SetAccount was
			// called at all.
			_accountWasSet = true;
			_accountName = name;

			// An empty name or a null password clears the stored password. A supplied password is
			// copied, so the caller may dispose its own instance afterwards.
			if (string.IsNullOrEmpty(_accountName) || password == null)
				_accountPassword = null;
			else
				_accountPassword = password.Copy();
		}

		/// <summary>
		/// True if PISystem.SetAccount() was called sometime in the past
		/// </summary> 
		internal bool AccountWasSet
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _accountWasSet; }
		}

		/// <summary>
		/// A SecureString containing the account password.  This reference is not a copy but a reference to the internal object - BE CAREFUL!
		/// </summary>
		internal SecureString AccountPassword
		{
			// Returns the held instance, not a copy. Disposing it or changing it affects this
			// object.
			[System.Diagnostics.DebuggerStepThrough]
			get { return _accountPassword; }
		}

		/// <summary>
		/// Used for resetting password since the validate after set can reset it to null
		/// </summary>
		internal void ResetPassword()
		{
			// Clears the set flag together with the password, so AccountWasSet reads false until
			// SetAccount is called again.
			_accountWasSet = false;
			_accountPassword = null;
		}
	}
}
