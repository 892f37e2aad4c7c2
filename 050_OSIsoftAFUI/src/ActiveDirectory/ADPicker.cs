/*
 * Wraps the Windows directory object picker COM dialog as a WinForms CommonDialog that returns the
 * users, groups, computers or other principals chosen in it. The picker settings live in an
 * options record and two scope records: UpLevelFilter, DownLevelFilter, ScopeType and ScopeFormat
 * write scope 0, their Default* counterparts write scope 1, and each of those setters marks the
 * picker for reinitialization. When ShowDialog calls RunDialog, the Boolean Show and Include flags
 * can be folded into the scope records, starting from the static PersistSettings values. The
 * records are then copied into unmanaged memory, the COM picker is created once and initialized
 * when needed, and the chosen objects are read from the returned selection list into ReturnValues
 * in the form set by ReturnFormat. PersistSettings holds the shared starting flags, which the
 * static helpers load from user settings and save back.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI.ActiveDirectory
{
	/// <summary>
	/// Class that encapsulates an Active Directory picker dialog.
	/// </summary>
	public class ADPicker : CommonDialog
	{
		/// <summary>
		/// Options record passed to the picker's Initialize call. It holds its own size, the scope
		/// count, the pointer to the scope array, the option flags and the target computer.
		/// </summary>
		private dsopInitInfo m_Options;
		/// <summary>
		/// Two scope records. Index 0 is edited through UpLevelFilter, DownLevelFilter, ScopeType
		/// and ScopeFormat; index 1 is edited through their Default* counterparts. The array length
		/// must equal ScopeInfoCount, because RunDialog and Dispose walk that many slots.
		/// </summary>
		private dsopScopeInitInfo[] m_Scope;
		/// <summary>
		/// Unmanaged block that holds copies of m_Scope made by RunDialog. Dispose destroys and
		/// frees the block and resets this field to zero.
		/// </summary>
		private IntPtr m_ArrayPointer;
		/// <summary>
		/// True when m_Options or m_Scope has changed since the picker last received them.
		/// RunDialog calls Initialize only while this is set, and then clears it.
		/// </summary>
		private bool m_MustInit;
		/// <summary>
		/// COM picker, created on the first RunDialog and reused by later calls until Dispose drops
		/// it.
		/// </summary>
		private IDSObjectPicker m_Picker;
		/// <summary>
		/// Clipboard format id registered by the constructor and used to ask the returned data
		/// object for the selection list. It stays zero when the object is built in design mode.
		/// </summary>
		private int m_Clipboard;
		/// <summary>
		/// Results of the last RunDialog, exposed as ReturnValues. It is null after a cancel or
		/// after any failure while reading the selection.
		/// </summary>
		private object[] m_dsObject;
		private System.ComponentModel.Container components;

        /// <summary>
        /// Creates an ADPicker object
        /// </summary>
        /// <param name="container">The container control.</param>
		internal unsafe ADPicker(IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);

			// Only creates the components container; no child components are added to it.
			InitializeComponent();

			// Forces the first RunDialog to pass the options to Initialize.
			m_MustInit = true;
			mReturnFormat = adPickerReturnFormat.Name;

			// cbSize must hold the marshalled size of the record, so it is computed with
			// Marshal.SizeOf rather than written as a constant.
			m_Options.cbSize = Marshal.SizeOf(m_Options);
			// Both scope records are announced. No extra attributes are fetched, so the
			// attribute-name pointer is left null.
			m_Options.cDsScopeInfos = ScopeInfoCount;
			m_Options.cAttributesToFetch = 0;
            unsafe
            {
                m_Options.apwzAttributeNames = null;
            }


			// Both scope records start out the same: target computer plus joined domain, marked as
			// the starting scope, filtering users only. The downlevel field stores the high bit
			// together with USERS; the DownLevelFilter properties add and subtract 2^31 so that
			// this stored value reads back as plain USERS.
			m_Scope = new dsopScopeInitInfo[ScopeInfoCount];
            m_Scope[0].cbSize = Marshal.SizeOf(typeof(dsopScopeInitInfo));
            m_Scope[0].pwzADZPath = null;
            m_Scope[0].pwzDcName = null;
            m_Scope[0].hr = null;
            m_Scope[0].flType = (int)adPickerScopeType.TARGET_COMPUTER | (int)adPickerScopeType.UPLEVEL_JOINED_DOMAIN;
            m_Scope[0].flScope = (int)adPickerScopeFormat.STARTING_SCOPE;
            m_Scope[0].FilterFlags.flDownlevel = unchecked((int)0x80000000) | (int)adPickerDownlevelFilter.USERS;
            m_Scope[0].FilterFlags.Uplevel.flBothModes = (int)adPickerUplevelFilter.USERS;
            m_Scope[0].FilterFlags.Uplevel.flMixedModeOnly = (int)adPickerUplevelFilter.USERS;
            m_Scope[0].FilterFlags.Uplevel.flNativeModeOnly = (int)adPickerUplevelFilter.USERS;

            // Scope 1 gets the same initial values; it is the record edited through the Default*
            // properties.
            m_Scope[1].cbSize = Marshal.SizeOf(typeof(dsopScopeInitInfo));
            m_Scope[1].pwzADZPath = null;
            m_Scope[1].pwzDcName = null;
            m_Scope[1].hr = null;
            m_Scope[1].flType = (int)adPickerScopeType.TARGET_COMPUTER | (int)adPickerScopeType.UPLEVEL_JOINED_DOMAIN;
            m_Scope[1].flScope = (int)adPickerScopeFormat.STARTING_SCOPE;
            m_Scope[1].FilterFlags.flDownlevel = unchecked((int)0x80000000) | (int)adPickerDownlevelFilter.USERS;
            m_Scope[1].FilterFlags.Uplevel.flBothModes = (int)adPickerUplevelFilter.USERS;
            m_Scope[1].FilterFlags.Uplevel.flMixedModeOnly = (int)adPickerUplevelFilter.USERS;
            m_Scope[1].FilterFlags.Uplevel.flNativeModeOnly = (int)adPickerUplevelFilter.USERS;

			// m_ArrayPointer has not been allocated yet, so this stores zero. RunDialog replaces
			// it with the real block before Initialize runs.
			m_Options.aDsScopeInfos = m_ArrayPointer;			
		
			// DesignMode reads the site assigned by container.Add above, so the clipboard format
			// is registered only outside the designer.
			if (!this.DesignMode)
			{
				m_Clipboard = UnmanagedCode.RegisterClipboardFormat(CFSTR_DSOP_DS_SELECTION_LIST);
			}
		}

        /// <summary>
        /// Creates an ADPicker object
        /// </summary>
		internal unsafe ADPicker()
		{
			// Repeats the container constructor's setup line for line, but does not add the dialog
			// to a container.
			InitializeComponent();

			m_MustInit = true;
			mReturnFormat = adPickerReturnFormat.Name;

			m_Options.cbSize = Marshal.SizeOf(m_Options);
			m_Options.cDsScopeInfos = ScopeInfoCount;
			m_Options.cAttributesToFetch = 0;
            unsafe
            {
                m_Options.apwzAttributeNames = null;
            }

			m_Scope = new dsopScopeInitInfo[ScopeInfoCount];
            m_Scope[0].cbSize = Marshal.SizeOf(typeof(dsopScopeInitInfo));
            m_Scope[0].pwzADZPath = null;
            m_Scope[0].pwzDcName = null;
            m_Scope[0].hr = null;
            m_Scope[0].flType = (int)adPickerScopeType.TARGET_COMPUTER | (int)adPickerScopeType.UPLEVEL_JOINED_DOMAIN;
            m_Scope[0].flScope = (int)adPickerScopeFormat.STARTING_SCOPE;
            m_Scope[0].FilterFlags.flDownlevel = unchecked((int)0x80000000) | (int)adPickerDownlevelFilter.USERS;
            m_Scope[0].FilterFlags.Uplevel.flBothModes = (int)adPickerUplevelFilter.USERS;
            m_Scope[0].FilterFlags.Uplevel.flMixedModeOnly = (int)adPickerUplevelFilter.USERS;
            m_Scope[0].FilterFlags.Uplevel.flNativeModeOnly = (int)adPickerUplevelFilter.USERS;

            m_Scope[1].cbSize = Marshal.SizeOf(typeof(dsopScopeInitInfo));
            m_Scope[1].pwzADZPath = null;
            m_Scope[1].pwzDcName = null;
            m_Scope[1].hr = null;
            m_Scope[1].flType = (int)adPickerScopeType.TARGET_COMPUTER | (int)adPickerScopeType.UPLEVEL_JOINED_DOMAIN;
            m_Scope[1].flScope = (int)adPickerScopeFormat.STARTING_SCOPE;
            m_Scope[1].FilterFlags.flDownlevel = unchecked((int)0x80000000) | (int)adPickerDownlevelFilter.USERS;
            m_Scope[1].FilterFlags.Uplevel.flBothModes = (int)adPickerUplevelFilter.USERS;
            m_Scope[1].FilterFlags.Uplevel.flMixedModeOnly = (int)adPickerUplevelFilter.USERS;
            m_Scope[1].FilterFlags.Uplevel.flNativeModeOnly = (int)adPickerUplevelFilter.USERS;

			m_Options.aDsScopeInfos = m_ArrayPointer;			
		
			// No site is assigned in this constructor, so DesignMode is false and the format is
			// always registered.
			if (!this.DesignMode)
			{
				m_Clipboard = UnmanagedCode.RegisterClipboardFormat(CFSTR_DSOP_DS_SELECTION_LIST);
			}
		}

		/// <summary>
		/// Hard-coded string to register the clipboard format DSOP uses to store the
		/// selected objects.
		/// </summary>
		private const string CFSTR_DSOP_DS_SELECTION_LIST = "CFSTR_DSOP_DS_SELECTION_LIST";

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		
		/// <summary>
		/// Resets the dialog to its default settings.
		/// </summary>
		public override void Reset()
		{
            // Restores the scope 0 flags by writing the fields directly, bypassing the property
            // setters; scope 1 keeps its values. m_MustInit makes the next RunDialog pass the
            // result to Initialize.
            m_Scope[0].flType = (int)adPickerScopeType.TARGET_COMPUTER | (int)adPickerScopeType.UPLEVEL_JOINED_DOMAIN;
            m_Scope[0].flScope = (int)adPickerScopeFormat.STARTING_SCOPE;
            m_Scope[0].FilterFlags.flDownlevel = (int)adPickerDownlevelFilter.USERS;
            m_Scope[0].FilterFlags.Uplevel.flBothModes = (int)adPickerUplevelFilter.USERS;
            m_Scope[0].FilterFlags.Uplevel.flMixedModeOnly = (int)adPickerUplevelFilter.USERS;
            m_Scope[0].FilterFlags.Uplevel.flNativeModeOnly = (int)adPickerUplevelFilter.USERS;
			// Sets the target computer to an empty string, not null.
			m_Options.pwzTargetComputer = "";
			m_MustInit = true;
		}

		/// <summary>
		/// The Show and Include flags are read only by SetupSimpleEnumerations, so they have no
		/// effect while UseSimplePropertyInitialization is false. The Show flags mainly drive scope
		/// 1 (the Default* values), and the Include flags drive scope 0.
		/// </summary>
		private bool mIncludeUsers = true;
		/// <summary>
		/// Gets or sets the flag to include (initially checked) users.
		/// </summary>
		/// <remarks>
		/// This property is initialized each time the picker is displayed 
		/// (by a call to ShowDialog).  
		/// </remarks>
		[System.ComponentModel.DefaultValue(true)]
		[Bindable(false), Browsable(false)]
		[Description("Gets or sets the flag to include (initially checked) users.")]		
		public bool IncludeUsers
		{
			get {return mIncludeUsers;}
			set {mIncludeUsers = value;}
		}

		private bool mShowUsers = true;
		/// <summary>
		/// Gets or sets the flag to show users.
		/// </summary>
		/// <remarks>
		/// This property is initialized each time the picker is displayed 
		/// (by a call to ShowDialog).  
		/// </remarks>
		[System.ComponentModel.DefaultValue(true)]
		[Bindable(false), Browsable(false)]
		[Description("Gets or sets the flag to show users.")]
		public bool ShowUsers
		{
			get {return mShowUsers;}
			set {mShowUsers = value;}
		}

		private bool mIncludeComputers = true;
		/// <summary>
		/// Gets or sets the flag to include (initially checked) computers.
		/// </summary>
		/// <remarks>
		/// This property is initialized each time the picker is displayed 
		/// (by a call to ShowDialog).  
		/// </remarks>
		[System.ComponentModel.DefaultValue(true)]
		[Bindable(false), Browsable(false)]
		[Description("Gets or sets the flag to include (initially checked) computers.")]
		public bool IncludeComputers
		{
			get {return mIncludeComputers;}
			set {mIncludeComputers = value;}
		}

		private bool mShowComputers = true;
		/// <summary>
		/// Gets or sets the flag to show computers.
		/// </summary>
		/// <remarks>
		/// This property is initialized each time the picker is displayed 
		/// (by a call to ShowDialog).  
		/// </remarks>
		[System.ComponentModel.DefaultValue(true)]
		[Bindable(false), Browsable(false)]
		[Description("Gets or sets the flag to show computers.")]
		public bool ShowComputers
		{
			get {return mShowComputers;}
			set {mShowComputers = value;}
		}

		/// <summary>
		/// Defaults to false, so SetupSimpleEnumerations clears the service-account default-filter
		/// bit in both scope formats unless this flag is set.
		/// </summary>
		private bool mIncludeServiceAccounts;
		/// <summary>
		/// Gets or sets the flag to include (initially checked) service accounts.
		/// </summary>
		/// <remarks>
		/// This property is initialized each time the picker is displayed 
		/// (by a call to ShowDialog).  
		/// </remarks>
		[System.ComponentModel.DefaultValue(false)]
		[Bindable(false), Browsable(false)]
		[Description("Gets or sets the flag to include (initially checked) service accounts.")]
		public bool IncludeServiceAccounts
		{
			get {return mIncludeServiceAccounts;}
			set {mIncludeServiceAccounts = value;}
		}

		private bool mShowServiceAccounts = true;
		/// <summary>
		/// Gets or sets the flag to show service accounts.
		/// </summary>
		/// <remarks>
		/// This property is initialized each time the picker is displayed 
		/// (by a call to ShowDialog).  
		/// </remarks>
		[System.ComponentModel.DefaultValue(true)]
		[Bindable(false), Browsable(false)]
		[Description("Gets or sets the flag to show service accounts.")]
		public bool ShowServiceAccounts
		{
			get {return mShowServiceAccounts;}
			set {mShowServiceAccounts = value;}
		}

		private bool mIncludeGroups = true;
		/// <summary>
		/// Gets or sets the flag to include (initially checked) groups.
		/// </summary>
		/// <remarks>
		/// This property is initialized each time the picker is displayed 
		/// (by a call to ShowDialog).  
		/// </remarks>
		[System.ComponentModel.DefaultValue(true)]
		[Bindable(false), Browsable(false)]
		[Description("Gets or sets the flag to include (initially checked) groups.")]
		public bool IncludeGroups
		{
			get {return mIncludeGroups;}
			set {mIncludeGroups = value;}
		}

		private bool mShowGroups = true;
		/// <summary>
		/// Gets or sets the flag to show groups.
		/// </summary>
		/// <remarks>
		/// This property is initialized each time the picker is displayed 
		/// (by a call to ShowDialog).  
		/// </remarks>
		[System.ComponentModel.DefaultValue(true)]
		[Bindable(false), Browsable(false)]
		[Description("Gets or sets the flag to show groups.")]
		public bool ShowGroups
		{
			get {return mShowGroups;}
			set {mShowGroups = value;}
		}

		private bool mIncludeContacts;
		/// <summary>
		/// Gets or sets the flag to include (initially checked) contacts.
		/// </summary>
		/// <remarks>
		/// This property is initialized each time the picker is displayed 
		/// (by a call to ShowDialog).  
		/// </remarks>
		[System.ComponentModel.DefaultValue(false)]
		[Bindable(false), Browsable(false)]
		[Description("Gets or sets the flag to include (initially checked) contacts.")]
		public bool IncludeContacts
		{
			get {return mIncludeContacts;}
			set {mIncludeContacts = value;}
		}

		private bool mShowContacts;
		/// <summary>
		/// Gets or sets the flag to show contacts.
		/// </summary>
		/// <remarks>
		/// This property is initialized each time the picker is displayed 
		/// (by a call to ShowDialog).  
		/// </remarks>
		[System.ComponentModel.DefaultValue(false)]
		[Bindable(false), Browsable(false)]
		[Description("Gets or sets the flag to show contacts.")]
		public bool ShowContacts
		{
			get {return mShowContacts;}
			set {mShowContacts = value;}
		}

		private bool mIncludeWellKnownSecurityPrincipals = true;
		/// <summary>
		/// Gets or sets a flag to include (initially checked) the well-known 
		/// security principals in the list.
		/// </summary>
		/// <remarks>
		/// This property is initialized each time the picker is displayed 
		/// (by a call to ShowDialog).  
		/// </remarks>
		[System.ComponentModel.DefaultValue(true)]
		[Bindable(false), Browsable(false)]
		[Description("Gets or sets a flag to include (initially checked) the well-known security principals in the list.")]
		public bool IncludeWellKnownSecurityPrincipals
		{
			get {return mIncludeWellKnownSecurityPrincipals;}
			set {mIncludeWellKnownSecurityPrincipals = value;}
		}

		private bool mShowWellKnownSecurityPrincipals = true;
		/// <summary>
		/// Gets or sets a flag to include show the well-known security principals in the list.
		/// </summary>
		/// <remarks>
		/// This property is initialized each time the picker is displayed 
		/// (by a call to ShowDialog).  
		/// </remarks>
		[System.ComponentModel.DefaultValue(true)]
		[Bindable(false), Browsable(false)]
		[Description("Gets or sets a flag to include show the well-known security principals in the list.")]
		public bool ShowWellKnownSecurityPrincipals
		{
			get {return mShowWellKnownSecurityPrincipals;}
			set {mShowWellKnownSecurityPrincipals = value;}
		}

		/// <summary>
		/// When true, RunDialog rebuilds both scope records from PersistSettings and the Boolean
		/// flags on every call, overwriting anything set directly through the filter and scope
		/// properties.
		/// </summary>
		private bool mUseSimplePropertyInitialization = true;
		/// <summary>
		/// Gets or sets a flag to initialize the dialog using the simple Boolean properties.
		/// </summary>
		/// <remarks>
		/// This property is initialized each time the picker is displayed 
		/// (by a call to ShowDialog).  
		/// If false then the enumeration properties values are used.
		/// </remarks>
		[System.ComponentModel.DefaultValue(true)]
		[Bindable(false), Browsable(false)]
		[Description("Gets or sets a flag to initialize the dialog using the simple Boolean properties. If false then the enumeration properties values are used.")]
		public bool UseSimplePropertyInitialization
		{
			get {return mUseSimplePropertyInitialization;}
			set {mUseSimplePropertyInitialization = value;}
		}
		/// <summary>
		/// Gets or sets a flag to allow users from the target computer.  If false, user is prevented from entering local users.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		[Bindable(false), Browsable(false)]
		[Description("Gets or sets a flag to allow users from the target computer. If false, user is prevented from entering local users.")]
		public bool AllowTargetComputer { get; set; } = true;
		/// <summary>
		/// Rebuilds both scope records from the static PersistSettings fields, then applies the
		/// flags in a fixed order: users, groups, computers, service accounts, well-known
		/// principals, and finally the target-computer restriction. Every assignment goes through a
		/// property setter, so m_MustInit ends up true. A later step wins over an earlier one: with
		/// ShowUsers false and IncludeUsers true, the Show branch strips USERS from UpLevelFilter
		/// and the Include branch then adds it back.
		/// </summary>
		void SetupSimpleEnumerations()
		{
			DefaultUpLevelFilter = PersistSettings.mDefaultUpLevelFilter; 
			UpLevelFilter = PersistSettings.mUpLevelFilter; 
			DefaultDownLevelFilter = PersistSettings.mDefaultDownLevelFilter;
			DownLevelFilter = PersistSettings.mDefaultDownLevelFilter;
			DefaultScopeFormat = PersistSettings.mDefaultScopeFormat;
			ScopeFormat = PersistSettings.mScopeFormat;
			DefaultScopeType = PersistSettings.mDefaultScopeType;
			ScopeType = PersistSettings.mScopeType;

			// Show Users 
			if (ShowUsers)
			{
				// The Show branch adds only to scope 1. When ShowUsers is false, the else branch
				// also strips users from scope 0.
				DefaultScopeFormat |= adPickerScopeFormat.DEFAULT_FILTER_USERS;
				DefaultScopeType |= (adPickerScopeType.USER_ENTERED_UPLEVEL_SCOPE | adPickerScopeType.USER_ENTERED_DOWNLEVEL_SCOPE);
				DefaultUpLevelFilter |= adPickerUplevelFilter.USERS;
				DefaultDownLevelFilter |= adPickerDownlevelFilter.USERS;
			}
			else
			{
				DefaultScopeFormat &= ~adPickerScopeFormat.DEFAULT_FILTER_USERS;
				DefaultScopeType &= ~(adPickerScopeType.USER_ENTERED_UPLEVEL_SCOPE | adPickerScopeType.USER_ENTERED_DOWNLEVEL_SCOPE);
				DefaultUpLevelFilter &= ~adPickerUplevelFilter.USERS;
				DefaultDownLevelFilter &= ~adPickerDownlevelFilter.USERS;
				UpLevelFilter &= ~adPickerUplevelFilter.USERS;
				DownLevelFilter &= ~adPickerDownlevelFilter.USERS;
			}
			// Include Users
			if (IncludeUsers)
			{
				ScopeFormat |= adPickerScopeFormat.DEFAULT_FILTER_USERS;
				ScopeType |= (adPickerScopeType.USER_ENTERED_UPLEVEL_SCOPE | adPickerScopeType.USER_ENTERED_DOWNLEVEL_SCOPE);
				UpLevelFilter |= adPickerUplevelFilter.USERS;
				DownLevelFilter |= adPickerDownlevelFilter.USERS;
			}
			else
			{
				ScopeFormat &= ~adPickerScopeFormat.DEFAULT_FILTER_USERS;
				ScopeType &= ~(adPickerScopeType.USER_ENTERED_UPLEVEL_SCOPE | adPickerScopeType.USER_ENTERED_DOWNLEVEL_SCOPE);
				UpLevelFilter &= ~adPickerUplevelFilter.USERS;
				DownLevelFilter &= ~adPickerDownlevelFilter.USERS;
			}

			// Show Groups
			if (ShowGroups)
			{
				DefaultScopeFormat |= adPickerScopeFormat.DEFAULT_FILTER_GROUPS;
				DefaultUpLevelFilter |= (adPickerUplevelFilter.BUILTIN_GROUPS 
					| adPickerUplevelFilter.UNIVERSAL_GROUPS_DL 
					| adPickerUplevelFilter.UNIVERSAL_GROUPS_SE 
					| adPickerUplevelFilter.GLOBAL_GROUPS_DL
					| adPickerUplevelFilter.GLOBAL_GROUPS_SE
					| adPickerUplevelFilter.DOMAIN_LOCAL_GROUPS_DL
					| adPickerUplevelFilter.DOMAIN_LOCAL_GROUPS_SE);
				DefaultDownLevelFilter |= adPickerDownlevelFilter.GLOBAL_GROUPS;
			}
			else
			{
				DefaultScopeFormat &= ~adPickerScopeFormat.DEFAULT_FILTER_GROUPS;
				DefaultUpLevelFilter &= ~(adPickerUplevelFilter.BUILTIN_GROUPS 
					| adPickerUplevelFilter.UNIVERSAL_GROUPS_DL 
					| adPickerUplevelFilter.UNIVERSAL_GROUPS_SE 
					| adPickerUplevelFilter.GLOBAL_GROUPS_DL
					| adPickerUplevelFilter.GLOBAL_GROUPS_SE
					| adPickerUplevelFilter.DOMAIN_LOCAL_GROUPS_DL
					| adPickerUplevelFilter.DOMAIN_LOCAL_GROUPS_SE);
				DefaultDownLevelFilter &= ~adPickerDownlevelFilter.GLOBAL_GROUPS;
				UpLevelFilter &= ~(adPickerUplevelFilter.BUILTIN_GROUPS 
					| adPickerUplevelFilter.UNIVERSAL_GROUPS_DL 
					| adPickerUplevelFilter.UNIVERSAL_GROUPS_SE 
					| adPickerUplevelFilter.GLOBAL_GROUPS_DL 
					| adPickerUplevelFilter.GLOBAL_GROUPS_SE
					| adPickerUplevelFilter.DOMAIN_LOCAL_GROUPS_DL
					| adPickerUplevelFilter.DOMAIN_LOCAL_GROUPS_SE);

				DownLevelFilter &= ~(adPickerDownlevelFilter.GLOBAL_GROUPS | adPickerDownlevelFilter.LOCAL_GROUPS);
			}
			// Include Groups
			if (IncludeGroups)
			{
				ScopeFormat |= adPickerScopeFormat.DEFAULT_FILTER_GROUPS;
				UpLevelFilter |= (adPickerUplevelFilter.BUILTIN_GROUPS 
					| adPickerUplevelFilter.UNIVERSAL_GROUPS_DL 
					| adPickerUplevelFilter.UNIVERSAL_GROUPS_SE 
					| adPickerUplevelFilter.GLOBAL_GROUPS_DL
					| adPickerUplevelFilter.GLOBAL_GROUPS_SE
					| adPickerUplevelFilter.DOMAIN_LOCAL_GROUPS_DL
					| adPickerUplevelFilter.DOMAIN_LOCAL_GROUPS_SE);
				// Scope 0's downlevel filter gets both global and local groups, while the Show
				// branch gives scope 1 only global groups.
				DownLevelFilter |= (adPickerDownlevelFilter.GLOBAL_GROUPS | adPickerDownlevelFilter.LOCAL_GROUPS);
			}
			else
			{
				ScopeFormat &= ~adPickerScopeFormat.DEFAULT_FILTER_GROUPS;
				UpLevelFilter &= ~(adPickerUplevelFilter.BUILTIN_GROUPS 
					| adPickerUplevelFilter.UNIVERSAL_GROUPS_DL 
					| adPickerUplevelFilter.UNIVERSAL_GROUPS_SE 
					| adPickerUplevelFilter.GLOBAL_GROUPS_DL 
					| adPickerUplevelFilter.GLOBAL_GROUPS_SE
					| adPickerUplevelFilter.DOMAIN_LOCAL_GROUPS_DL
					| adPickerUplevelFilter.DOMAIN_LOCAL_GROUPS_SE);
				DownLevelFilter &= ~(adPickerDownlevelFilter.GLOBAL_GROUPS | adPickerDownlevelFilter.LOCAL_GROUPS);
			}
			// Show Computers
			if (ShowComputers)
			{
				DefaultScopeFormat |= adPickerScopeFormat.DEFAULT_FILTER_COMPUTERS;
				DefaultUpLevelFilter |= adPickerUplevelFilter.COMPUTERS;
				// Unlike users and groups, showing computers also adds them to scope 0. The
				// Include-false branch below clears only scope-format bits, so COMPUTERS stays in
				// UpLevelFilter whenever ShowComputers is true.
				UpLevelFilter |= adPickerUplevelFilter.COMPUTERS;
			}
			else
			{
				DefaultScopeFormat &= ~adPickerScopeFormat.DEFAULT_FILTER_COMPUTERS;
				DefaultUpLevelFilter &= ~adPickerUplevelFilter.COMPUTERS;
				UpLevelFilter &= ~adPickerUplevelFilter.COMPUTERS;
			}
			// Include Computers
			if (IncludeComputers)
			{
				ScopeFormat |= adPickerScopeFormat.DEFAULT_FILTER_COMPUTERS;
				UpLevelFilter |= adPickerUplevelFilter.COMPUTERS;
			}
			else
			{
				// Excluding computers clears the default-filter bit in both scope formats, which
				// overrides the Show branch above.
				DefaultScopeFormat &= ~adPickerScopeFormat.DEFAULT_FILTER_COMPUTERS;
				ScopeFormat &= ~adPickerScopeFormat.DEFAULT_FILTER_COMPUTERS;
			}
			// Show Service Accounts
			if (ShowServiceAccounts)
			{
				DefaultScopeFormat |= adPickerScopeFormat.DEFAULT_FILTER_SERVICE_ACCOUNTS;
				DefaultUpLevelFilter |= adPickerUplevelFilter.SERVICE_ACCOUNTS;
				UpLevelFilter |= adPickerUplevelFilter.SERVICE_ACCOUNTS;
			}
			else
			{
				DefaultScopeFormat &= ~adPickerScopeFormat.DEFAULT_FILTER_SERVICE_ACCOUNTS;
				DefaultUpLevelFilter &= ~adPickerUplevelFilter.SERVICE_ACCOUNTS;
				UpLevelFilter &= ~adPickerUplevelFilter.SERVICE_ACCOUNTS;
			}
			// Include Service Accounts
			if (IncludeServiceAccounts)
			{	
				// Follows the same pattern as computers: when IncludeServiceAccounts is false, the
				// default-filter bit is cleared from both formats, but the uplevel flag added by
				// ShowServiceAccounts stays.
				ScopeFormat |= adPickerScopeFormat.DEFAULT_FILTER_SERVICE_ACCOUNTS;
				UpLevelFilter |= adPickerUplevelFilter.SERVICE_ACCOUNTS;
			}
			else
			{
				DefaultScopeFormat &= ~adPickerScopeFormat.DEFAULT_FILTER_SERVICE_ACCOUNTS;
				ScopeFormat &= ~adPickerScopeFormat.DEFAULT_FILTER_SERVICE_ACCOUNTS;
			}

			// Show Well-Known Principals
			if (ShowWellKnownSecurityPrincipals)
			{
				// This step affects both scopes, but for scope 0 the Include test that follows
				// overrides it, so IncludeWellKnownSecurityPrincipals alone decides scope 0.
				DefaultUpLevelFilter |= adPickerUplevelFilter.WELL_KNOWN_PRINCIPALS;
				UpLevelFilter |= adPickerUplevelFilter.WELL_KNOWN_PRINCIPALS;
			}
			else
			{
				DefaultUpLevelFilter &= ~adPickerUplevelFilter.WELL_KNOWN_PRINCIPALS;
				UpLevelFilter &= ~adPickerUplevelFilter.WELL_KNOWN_PRINCIPALS;
			}
			// Include Well-Known Principals
			if (IncludeWellKnownSecurityPrincipals)
				UpLevelFilter |= adPickerUplevelFilter.WELL_KNOWN_PRINCIPALS;
			else
				UpLevelFilter &= ~adPickerUplevelFilter.WELL_KNOWN_PRINCIPALS;


			// Allow Target Computer
			if (!AllowTargetComputer)
			{
				// Runs last, so it overrides the user-entered scope bits that ShowUsers or
				// IncludeUsers may have added. With AllowTargetComputer false, neither scope keeps
				// TARGET_COMPUTER or the two user-entered scope flags.
				DefaultScopeType &= ~adPickerScopeType.TARGET_COMPUTER;
				DefaultScopeType &= ~adPickerScopeType.USER_ENTERED_DOWNLEVEL_SCOPE;
				DefaultScopeType &= ~adPickerScopeType.USER_ENTERED_UPLEVEL_SCOPE;
				

				ScopeType &= ~adPickerScopeType.TARGET_COMPUTER;
				ScopeType &= ~adPickerScopeType.USER_ENTERED_DOWNLEVEL_SCOPE;
				ScopeType &= ~adPickerScopeType.USER_ENTERED_UPLEVEL_SCOPE;
			}
		}

		/// <summary>
		/// Called by ShowDialog; returns true only when at least one item was selected and read. It
		/// creates or reuses the COM picker, optionally rebuilds the scopes from the Boolean flags,
		/// and copies both scope records into a newly allocated unmanaged block. It then
		/// initializes the picker if anything changed, shows it, and parses the selection list.
		/// </summary>
		protected override bool RunDialog(System.IntPtr hwndOwner)
		{
			// Clears the previous results so that a cancel or a failure leaves ReturnValues null.
			m_dsObject = null;

			IDataObject DataObject;

			//
			// We store the picker object in a member variable because we can reuse it.
			//
			if (m_Picker == null)
			{
				try
				{
					Guid clsid = CLSID;
					Guid iid = IID;
					// CLSID and IID identify the picker class and interface. COM errors are
					// rewrapped as ApplicationException with the resource message, and m_Picker
					// stays null, so the next call tries to create it again.
					m_Picker = (IDSObjectPicker) UnmanagedCode.CoCreateInstance(ref clsid, null, 5, ref iid);
				}
				catch (COMException e)
				{
					throw new System.ApplicationException( String.Format(OSIsoft.AF.UI.Properties.Resources.ERR_ADPickerCOMError, e.Message), e);
				}
			}

			if (UseSimplePropertyInitialization)
				SetupSimpleEnumerations();

			int scopeInfoSize = Marshal.SizeOf( typeof ( dsopScopeInitInfo ));
			// A new block is allocated on each call and m_Options is pointed at it. Slot i starts
			// at i times scopeInfoSize bytes, so slot 1 begins right after slot 0. StructureToPtr
			// gets fDeleteOld false because the block is fresh and holds no earlier strings.
			m_ArrayPointer = Marshal.AllocHGlobal( scopeInfoSize * ScopeInfoCount );
			for (int i = 0; i < ScopeInfoCount; i++)
				unsafe
				{
					Marshal.StructureToPtr( (object) m_Scope[i], (IntPtr) ((byte*) (void* ) m_ArrayPointer + ( scopeInfoSize * i)), false );
				}
			
			m_Options.aDsScopeInfos = m_ArrayPointer;

			// When UseSimplePropertyInitialization is true, the setters in SetupSimpleEnumerations
			// always set m_MustInit, so Initialize runs on every call.
			if (m_MustInit)
			{
				m_Picker.Initialize(ref m_Options);
				m_MustInit = false;
			}
			DataObject = null;

			
			try
			{
				// InvokeDialog fills DataObject; it stays null when the user cancels.
				m_Picker.InvokeDialog(hwndOwner, ref DataObject);
			}
			catch (COMException e)
			{
				throw new System.ApplicationException(String.Format(OSIsoft.AF.UI.Properties.Resources.ERR_ADPickerCOMError, e.Message),e);
			}

			//
			// Check to make sure we returned a DataObject. If Cancel was clicked, this didn't
			// happen.
			// 
			try
			{
				// Requests the selection list in the registered clipboard format as an HGLOBAL,
				// for the content aspect, with lindex -1 to ask for all of the data.
				formatetc format;
				stgMedium medium;

				medium.hGlobal = System.IntPtr.Zero;
				medium.tymed   = (int) System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL;
				medium.pUnk    = System.IntPtr.Zero;

				format.cfFormat = m_Clipboard;
				format.ptd      = System.IntPtr.Zero;
				format.lindex   = -1;
				format.dwAspect = (int) System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT;
				format.tymed    = (int) System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL;

				if (DataObject != null)
				{					
					DataObject.GetData(ref format, ref medium);
					// Locks the global memory to get a readable pointer to the selection list.
					IntPtr pdsResults = UnmanagedCode.GlobalLock(medium.hGlobal);
					if (pdsResults != IntPtr.Zero)
					{
						// The list starts with a 32-bit item count. Entries begin at byte 8 and
						// each is six pointer-widths long. Within an entry, the name pointer is at
						// offset 0, the ADs path at one pointer width, the class at two and the
						// UPN at three. For example, on a 64-bit process size is 8 and the stride
						// is 48, so item 2's class pointer is read at 16 + 8 + 96 = 120.
						int objects = Marshal.ReadInt32(pdsResults);
						int size = Marshal.SizeOf(typeof(IntPtr));
						// Array.Resize on the null array allocates one slot per item. A count of
						// zero gives an empty array, and RunDialog then returns false.
						Array.Resize(ref m_dsObject,objects);
						for (int index = 0 ; index < objects ; index++)
						{
							switch (mReturnFormat)
							{
								case adPickerReturnFormat.ADsPath:
									m_dsObject[index] = Marshal.PtrToStringUni(Marshal.ReadIntPtr(pdsResults,size + 8 + index * (6*size)));
									break;
								case adPickerReturnFormat.Class:
									m_dsObject[index] = Marshal.PtrToStringUni(Marshal.ReadIntPtr(pdsResults,size*2 + 8 + index * (6*size)));
									break;
								case adPickerReturnFormat.Name:
									m_dsObject[index] = Marshal.PtrToStringUni(Marshal.ReadIntPtr(pdsResults,8 + index * (6*size)));
									break;
								// The Object format reads the ADs path, then tries to bind to it
								// with secure authentication. If binding throws, the path string
								// stays in that slot.
								case adPickerReturnFormat.Object:
									m_dsObject[index] = Marshal.PtrToStringUni(Marshal.ReadIntPtr(pdsResults,size + 8 + index * (6*size)));
									try
									{
										object newObject;
										Guid	gd	= UnmanagedCode.IID_IADs;
										UnmanagedCode.ADsOpenObject((String)m_dsObject[index],null,null, (int) adsFlags.ADS_FLAG_SECURE_AUTHENTICATION,ref gd,out newObject);
										m_dsObject[index] = newObject;
									}
									catch
									{}
									break;
								case adPickerReturnFormat.UPN:
									m_dsObject[index] = Marshal.PtrToStringUni(Marshal.ReadIntPtr(pdsResults,size*3 + 8 + index * (6*size)));
									break;
							}
						}
					}
					// Unlocks the memory and releases the storage medium once every item has been
					// read.
					UnmanagedCode.GlobalUnlock(medium.hGlobal);
					UnmanagedCode.ReleaseStgMedium(ref medium);
				}
			}
			catch
			{
				// Any failure while fetching or parsing throws away partial results.
				m_dsObject = null;
			}
			
			// A cancel, an empty selection and a failure all report false.
			if (m_dsObject == null || m_dsObject.GetLength(0) == 0)
				return false;
			return true;
		}

		/// <summary>
		/// Runs only on explicit disposal. It destroys each marshalled scope record, which frees
		/// memory the marshaller allocated for its fields, and then frees the block. The pointer is
		/// zeroed so that a second Dispose skips this step.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (m_ArrayPointer != System.IntPtr.Zero)
					unsafe
					{
						int scopeInfoSize = Marshal.SizeOf( typeof ( dsopScopeInitInfo ));
						for (int i = 0; i < ScopeInfoCount; i++)
							Marshal.DestroyStructure((IntPtr) ((byte*) (void*) m_ArrayPointer + ( scopeInfoSize * i)), typeof (dsopScopeInitInfo));
						Marshal.FreeHGlobal( m_ArrayPointer);
						m_ArrayPointer = System.IntPtr.Zero;
					}

				// Drops the reference to the COM picker.
				m_Picker = null;
			}
			base.Dispose(disposing);
		}
		#region Variables
		/// <summary>
		/// Class id passed to CoCreateInstance; a new Guid is built on each read.
		/// </summary>
		protected static Guid CLSID 
		{
			get
			{
				return new Guid("17d6ccd8-3b7b-11d2-b9e0-00c04fd8dbf7");
			}
		}
		/// <summary>
		/// Interface id requested from CoCreateInstance; the result is cast to IDSObjectPicker.
		/// </summary>
		protected static Guid IID
		{
			get
			{
				return new Guid("0c87e64e-3b7a-11d2-b9e0-00c04fd8dbf7");
			}
		}

		[System.ComponentModel.Description("The object picker options")]
		[System.ComponentModel.DefaultValue(typeof(adPickerOptions),"0")]
		internal adPickerOptions Options
		{
			get {return (adPickerOptions) m_Options.flOptions;}
			// The options and the target computer reach the picker only through Initialize, so
			// setting either one marks the picker for reinitialization.
			set {m_MustInit = true; m_Options.flOptions = (int) value;}
		}

		[System.ComponentModel.Description("Target computer")]
		[System.ComponentModel.DefaultValue("")]
		internal string TargetComputer
		{
			get{return  m_Options.pwzTargetComputer;}
			set {m_MustInit = true; m_Options.pwzTargetComputer = value;}
		}

		#region Scope: Union of Down and Up Level Filters
		/// <summary>
		/// The setter writes the same value to the both-modes, mixed-mode and native-mode fields of
		/// scope 0, and the getter reads back only the both-modes field.
		/// </summary>
		[System.ComponentModel.Description("Flags that indicate the filters to use for an up level scope")]
		[System.ComponentModel.DefaultValue(typeof(adPickerUplevelFilter),"USERS")]
		internal adPickerUplevelFilter UpLevelFilter
		{
			get 
			{
				return (adPickerUplevelFilter) m_Scope[0].FilterFlags.Uplevel.flBothModes;
			}
			set 
			{
				m_MustInit = true; 
				m_Scope[0].FilterFlags.Uplevel.flBothModes = (int) value;
				m_Scope[0].FilterFlags.Uplevel.flMixedModeOnly = (int) value;
				m_Scope[0].FilterFlags.Uplevel.flNativeModeOnly = (int) value;
			}
		}

		[System.ComponentModel.Description("Filter flags to use for down level scopes")]
		[System.ComponentModel.DefaultValue(typeof(adPickerDownlevelFilter),"FILTER_USERS")]
		internal adPickerDownlevelFilter DownLevelFilter
		{
			get 
			{
				// The stored int is the enum value minus 2^31, and the getter adds 2^31 back as a
				// long. For example, the constructor stores 0x80000000 | USERS, which as an int is
				// -2147483648 + USERS; adding 2147483648 gives USERS. The setter reverses this for
				// values below 2^32.
				return unchecked ((adPickerDownlevelFilter) (( (long) m_Scope[0].FilterFlags.flDownlevel) + (long) 2147483648));
			}
			set 
			{m_MustInit = true; m_Scope[0].FilterFlags.flDownlevel = unchecked ( (int) ((long) value - (long) 2147483648));
			}
		}

		[System.ComponentModel.Description("A scope is an entry in the \"Look In\" drop down list of the Object Picker\tdialog")]
		[System.ComponentModel.DefaultValue(typeof(adPickerScopeType),"TARGET_COMPUTER,UPLEVEL_JOINED_DOMAIN")]
		internal adPickerScopeType ScopeType
		{
			// Reads and writes scope 0's flType directly.
			get {return (adPickerScopeType) m_Scope[0].flType;}
			set {m_MustInit = true; m_Scope[0].flType = (int) value;}
		}

		[System.ComponentModel.Description("Flags that indicate the format used to return ADs paths for objects selected from this scope. The flScope member can also indicate the initial scope displayed in the Look in drop-down list.")]
		[System.ComponentModel.DefaultValue(typeof(adPickerScopeFormat),"STARTING_SCOPE")]
		internal adPickerScopeFormat ScopeFormat
		{
			// Reads and writes scope 0's flScope directly.
			get {return (adPickerScopeFormat) m_Scope[0].flScope;}
			set {m_MustInit = true; m_Scope[0].flScope = (int) value;}
		}
		#endregion

		#region DefaultValues used to initialize the dialog scopes
		[System.ComponentModel.Description("Flags that indicate the filters to use for an up level scope")]
		[System.ComponentModel.DefaultValue(typeof(adPickerUplevelFilter),"USERS")]
		internal adPickerUplevelFilter DefaultUpLevelFilter
		{
			get 
			{
				// Scope 1 counterpart of UpLevelFilter, with the same three-field write and
				// both-modes read.
				return (adPickerUplevelFilter) m_Scope[1].FilterFlags.Uplevel.flBothModes;
			}
			set 
			{				
				m_MustInit = true; 
				m_Scope[1].FilterFlags.Uplevel.flBothModes = (int) value;
				m_Scope[1].FilterFlags.Uplevel.flMixedModeOnly = (int) value;
				m_Scope[1].FilterFlags.Uplevel.flNativeModeOnly = (int) value;
			}
		}

		[System.ComponentModel.Description("Filter flags to use for down level scopes")]
		[System.ComponentModel.DefaultValue(typeof(adPickerDownlevelFilter),"FILTER_USERS")]
		internal adPickerDownlevelFilter DefaultDownLevelFilter
		{
			get 
			{return unchecked ((adPickerDownlevelFilter) (( (long) m_Scope[1].FilterFlags.flDownlevel) + (long) 2147483648)); }
			set {m_MustInit = true; m_Scope[1].FilterFlags.flDownlevel = (int) ((long) value - (long) 2147483648);}
		}

		[System.ComponentModel.Description("A scope is an entry in the \"Look In\" drop down list of the Object Picker\tdialog")]
		[System.ComponentModel.DefaultValue(typeof(adPickerScopeType),"TARGET_COMPUTER,UPLEVEL_JOINED_DOMAIN")]
		internal adPickerScopeType DefaultScopeType
		{
			// Reads and writes scope 1's flType directly.
			get {return (adPickerScopeType) m_Scope[1].flType;}
			set {m_MustInit = true; m_Scope[1].flType = (int) value;}
		}

		[System.ComponentModel.Description("Flags that indicate the format used to return ADs paths for objects selected from this scope. The flScope member can also indicate the initial scope displayed in the Look in drop-down list.")]
		[System.ComponentModel.DefaultValue(typeof(adPickerScopeFormat),"STARTING_SCOPE")]
		internal adPickerScopeFormat DefaultScopeFormat
		{
			// Reads and writes scope 1's flScope directly.
			get {return (adPickerScopeFormat) m_Scope[1].flScope;}
			set {m_MustInit = true; m_Scope[1].flScope = (int) value;}
		}
		#endregion
		#endregion

		/// <summary>
		/// Chooses which string each selected item yields in RunDialog. The setter does not set
		/// m_MustInit, because this value affects only the parsing of results.
		/// </summary>
		private adPickerReturnFormat mReturnFormat;
		[System.ComponentModel.Description("What information about object the user selected to return")]
		[System.ComponentModel.DefaultValue(typeof(adPickerReturnFormat),"Name")]
		internal adPickerReturnFormat ReturnFormat
		{
			get {return  mReturnFormat;}
			set {mReturnFormat = value;}
		}
		/// <summary>
		/// Number of scope records allocated, marshalled and destroyed; it must match the entries
		/// filled in the constructors.
		/// </summary>
		static private int ScopeInfoCount = 2;

		/// <summary>
		/// Holds the starting flags read by SetupSimpleEnumerations and saves them under a settings
		/// key. Every property reads and writes a static field, so all instances, including clones,
		/// share the same values, and SetupSimpleEnumerations reads those static fields directly.
		/// </summary>
		internal class PersistSettings: ICloneable 
		{
			internal adPickerReturnFormat ReturnFormat
			{
				get {return  mReturnFormat;}
				set {mReturnFormat = value;}
			}
	
			internal adPickerDownlevelFilter DefaultDownLevelFilter
			{
				get {return mDefaultDownLevelFilter;}
				set {mDefaultDownLevelFilter = value;}
			}
			internal adPickerScopeFormat DefaultScopeFormat
			{
				get {return mDefaultScopeFormat;}
				set {mDefaultScopeFormat = value;}
			}
			internal adPickerUplevelFilter DefaultUpLevelFilter
			{
				get {return mDefaultUpLevelFilter;}
				set {mDefaultUpLevelFilter = value;}
			}
			internal adPickerDownlevelFilter DownLevelFilter
			{
				get {return mDownlevelFilter;}
				set {mDownlevelFilter = value;}
			}
			internal adPickerScopeFormat ScopeFormat
			{
				get {return mScopeFormat;}
				set {mScopeFormat = value;}
			}
			internal adPickerScopeType ScopeType
			{
				get {return mScopeType;}
				set {mScopeType = value;}
			}
			internal adPickerScopeType DefaultScopeType
			{
				get {return mDefaultScopeType;}
				set {mDefaultScopeType = value;}
			}
			internal adPickerUplevelFilter UpLevelFilter
			{
				get {return mUpLevelFilter;}
				set {mUpLevelFilter = value;}
			}

			/// <summary>
			/// Initial values of the shared settings, used as the base for both scope records.
			/// </summary>
			internal static adPickerReturnFormat mReturnFormat = adPickerReturnFormat.ADsPath;
			internal static adPickerDownlevelFilter mDefaultDownLevelFilter = adPickerDownlevelFilter.USERS | adPickerDownlevelFilter.LOCAL_GROUPS | adPickerDownlevelFilter.GLOBAL_GROUPS | adPickerDownlevelFilter.ALL_WELLKNOWN_SIDS;
			internal static adPickerScopeFormat mDefaultScopeFormat = adPickerScopeFormat.STARTING_SCOPE | adPickerScopeFormat.WANT_PROVIDER_WINNT | adPickerScopeFormat.WANT_SID_PATH | adPickerScopeFormat.DEFAULT_FILTER_USERS | adPickerScopeFormat.DEFAULT_FILTER_GROUPS;
			internal static adPickerUplevelFilter mDefaultUpLevelFilter = adPickerUplevelFilter.INCLUDE_ADVANCED_VIEW | adPickerUplevelFilter.USERS | adPickerUplevelFilter.BUILTIN_GROUPS | adPickerUplevelFilter.WELL_KNOWN_PRINCIPALS | adPickerUplevelFilter.UNIVERSAL_GROUPS_SE | adPickerUplevelFilter.GLOBAL_GROUPS_SE | adPickerUplevelFilter.DOMAIN_LOCAL_GROUPS_SE | adPickerUplevelFilter.COMPUTERS | adPickerUplevelFilter.SERVICE_ACCOUNTS;
			internal static adPickerDownlevelFilter mDownlevelFilter = adPickerDownlevelFilter.USERS | adPickerDownlevelFilter.LOCAL_GROUPS | adPickerDownlevelFilter.GLOBAL_GROUPS | adPickerDownlevelFilter.ALL_WELLKNOWN_SIDS;
			internal static adPickerScopeFormat mScopeFormat = adPickerScopeFormat.WANT_PROVIDER_WINNT | adPickerScopeFormat.WANT_SID_PATH | adPickerScopeFormat.WANT_DOWNLEVEL_BUILTIN_PATH | adPickerScopeFormat.DEFAULT_FILTER_USERS | adPickerScopeFormat.DEFAULT_FILTER_GROUPS | adPickerScopeFormat.DEFAULT_FILTER_SERVICE_ACCOUNTS;
			internal static adPickerScopeType mScopeType = adPickerScopeType.TARGET_COMPUTER | adPickerScopeType.DOWNLEVEL_JOINED_DOMAIN | adPickerScopeType.ENTERPRISE_DOMAIN | adPickerScopeType.GLOBAL_CATALOG | adPickerScopeType.EXTERNAL_UPLEVEL_DOMAIN | adPickerScopeType.EXTERNAL_DOWNLEVEL_DOMAIN;
			internal static adPickerScopeType mDefaultScopeType = adPickerScopeType.UPLEVEL_JOINED_DOMAIN;
			internal static adPickerUplevelFilter mUpLevelFilter = adPickerUplevelFilter.INCLUDE_ADVANCED_VIEW | adPickerUplevelFilter.USERS | adPickerUplevelFilter.BUILTIN_GROUPS | adPickerUplevelFilter.WELL_KNOWN_PRINCIPALS | adPickerUplevelFilter.UNIVERSAL_GROUPS_SE | adPickerUplevelFilter.GLOBAL_GROUPS_SE | adPickerUplevelFilter.DOMAIN_LOCAL_GROUPS_SE | adPickerUplevelFilter.SERVICE_ACCOUNTS;
			/// <summary>
			/// Settings key used when a method is given a null or empty name.
			/// </summary>
			[NonSerialized()]
			static private string kDefaultKey = "ADPickerSettings";

			/// <summary>
			/// Falls back to the default key, then asks whether a stored key exists under that
			/// name.
			/// </summary>
			internal bool PersistedDataExists(string name)
			{
				if (string.IsNullOrEmpty(name))
					name = kDefaultKey;

				return UserSettings.RegistryKeyExists(name);
			}

			/// <summary>
			/// Deletes the class key for the name first, then saves this object under the same
			/// name.
			/// </summary>
			internal void SaveCriteria(string name)
			{
				if (string.IsNullOrEmpty(name))
					name = kDefaultKey;
				UserSettings.DeleteClassKey(name, this);
				UserSettings.SaveClass(name,this,null);
			}

			/// <summary>
			/// Loads stored values into this object from the given name, or from the default key.
			/// </summary>
			internal void RestoreCriteria(string name)
			{
				if (string.IsNullOrEmpty(name))
					name = kDefaultKey;

				UserSettings.RestoreClass(name,GetType(),this,true,null);
			}

			internal PersistSettings Clone()
			{
				// MemberwiseClone copies no state of its own here, because every field is static.
				return this.MemberwiseClone() as PersistSettings;
			}

			#region ICloneable Members

			object System.ICloneable.Clone()
			{
				return this.Clone() as object;
			}

			#endregion
		}

		#region Persistence
		/// <summary>
		/// Creates the shared settings object and loads stored values only on the first call. Load
		/// errors are ignored, which leaves the built-in values in place. Callers always get a
		/// clone.
		/// </summary>
		internal static ADPicker.PersistSettings RestorePersistSettings()
		{
			if (mPersistSettings == null)
			{
				mPersistSettings = new ADPicker.PersistSettings();
				try
				{
					mPersistSettings.RestoreCriteria(null);
				}
				catch (System.Exception)
				{ }
			}
			// return a copy
			return mPersistSettings.Clone();
		}
		/// <summary>
		/// Saves the shared settings, creating the object first if needed. Errors are swallowed, so
		/// a failed save never reaches the caller.
		/// </summary>
		internal static void SavePersistSettings()
		{
			if (mPersistSettings == null)
				mPersistSettings = new ADPicker.PersistSettings();

			if (mPersistSettings != null)
				try
				{
					mPersistSettings.SaveCriteria(null);
				}
				catch (System.Exception)
				{ }
		}
		/// <summary>
		/// Ignores null. Otherwise it stores a clone as the shared settings and, if asked, saves it
		/// at once, swallowing any error.
		/// </summary>
		internal static void SetPersistSettings(ADPicker.PersistSettings persistSettings, bool savePersistSettings)
		{
			if (persistSettings == null)
				return;
			try
			{
				mPersistSettings = persistSettings.Clone();
				if (savePersistSettings)
					SavePersistSettings();
			}
			catch (System.Exception)
			{}
		}
		/// <summary>
		/// Created lazily by the static helpers above; null until one of them runs.
		/// </summary>
		static private ADPicker.PersistSettings mPersistSettings;
		#endregion
		/// <summary>
		/// Items selected in the last ShowDialog: strings, or for ReturnFormat.Object the bound ADs
		/// objects where binding succeeded. It is null after a cancel or a failure.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		internal object[] 	ReturnValues {get {return m_dsObject;}}
	}
}
