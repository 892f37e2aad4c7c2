// Stand-in for the Windows account lookups (the local security authority: an account name to its
// SID and back) that 033 makes through NTAccount and SecurityIdentifier; Mono maps only its
// well-known accounts. Compiled into OSIsoft.SMT.Controls (033), where these two names come before
// the framework's, it answers the well-known accounts as the framework does and any other
// "DOMAIN\name" with the SID the directory picker stand-in gives it (UnmanagedCode.AccountSid).
#if !AFUI_DIRECTORY_PICKER
namespace OSIsoft.SMT.Controls
{
	using System;
	using Principal = System.Security.Principal;

	/// <summary>An account, by name or by SID.</summary>
	internal abstract class AccountReference
	{
		public abstract string Value { get; }

		/// <summary>The same account as an NTAccount or a SecurityIdentifier.</summary>
		public abstract AccountReference Translate(Type targetType);

		public override string ToString()
		{
			return Value;
		}
	}

	internal sealed class NTAccount : AccountReference
	{
		private readonly string name;

		public NTAccount(string name)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("An account needs a name", "name");
			this.name = name;
		}

		public override string Value
		{
			get { return name; }
		}

		/// <summary>A well-known account's SID, else that of "DOMAIN\name"; a name without both parts is not mapped.</summary>
		public override AccountReference Translate(Type targetType)
		{
			if (targetType == typeof(NTAccount))
				return this;
			try
			{
				return new SecurityIdentifier(new Principal.NTAccount(name).Translate(typeof(Principal.SecurityIdentifier)).Value);
			}
			catch (Principal.IdentityNotMappedException)
			{
			}
			int slash = name.IndexOf('\\');
			if (slash <= 0 || slash == name.Length - 1)
				throw new Principal.IdentityNotMappedException("Cannot map account name: " + name);
			return new SecurityIdentifier(UnmanagedCode.AccountSid(name.Substring(0, slash), name.Substring(slash + 1)));
		}
	}

	internal sealed class SecurityIdentifier : AccountReference
	{
		private readonly string sid;

		public SecurityIdentifier(string sddlForm)
		{
			sid = new Principal.SecurityIdentifier(sddlForm).Value;
		}

		public SecurityIdentifier(byte[] binaryForm, int offset)
		{
			sid = new Principal.SecurityIdentifier(binaryForm, offset).Value;
		}

		public override string Value
		{
			get { return sid; }
		}

		/// <summary>The account given this SID here, else the well-known account; any other SID is not mapped.</summary>
		public override AccountReference Translate(Type targetType)
		{
			if (targetType == typeof(SecurityIdentifier))
				return this;
			string name = UnmanagedCode.AccountName(sid);
			if (name != null)
				return new NTAccount(name);
			return new NTAccount(new Principal.SecurityIdentifier(sid).Translate(typeof(Principal.NTAccount)).Value);
		}
	}
}
#endif
