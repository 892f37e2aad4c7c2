using System;
using System.Runtime.InteropServices;

namespace OSIsoft.SMT.Controls
{
	/// <summary>
	/// Options of the directory object picker (the DSOP_FLAG values of the Windows object picker).
	/// </summary>
	[Flags]
	public enum adPickerOptions
	{
		MultiSelect = 0x1,
		SkipTargetComputerDCCheck = 0x2
	}

	/// <summary>
	/// The kinds of scope the picker searches (DSOP_SCOPE_TYPE values); ADPicker's own code uses
	/// the short names, its callers the Windows names.
	/// </summary>
	[Flags]
	public enum adPickerScopeType
	{
		TargetComputer = 0x1,
		UplevelJoinedDomain = 0x2,
		DSOP_SCOPE_TYPE_TARGET_COMPUTER = 0x1,
		DSOP_SCOPE_TYPE_UPLEVEL_JOINED_DOMAIN = 0x2,
		DSOP_SCOPE_TYPE_DOWNLEVEL_JOINED_DOMAIN = 0x4,
		DSOP_SCOPE_TYPE_ENTERPRISE_DOMAIN = 0x8,
		DSOP_SCOPE_TYPE_GLOBAL_CATALOG = 0x10,
		DSOP_SCOPE_TYPE_EXTERNAL_UPLEVEL_DOMAIN = 0x20,
		DSOP_SCOPE_TYPE_EXTERNAL_DOWNLEVEL_DOMAIN = 0x40
	}

	/// <summary>
	/// How a scope is offered and what paths it returns (DSOP_SCOPE_FLAG values).
	/// </summary>
	[Flags]
	public enum adPickerScopeFormat
	{
		StartingScope = 0x1,
		DSOP_SCOPE_FLAG_STARTING_SCOPE = 0x1,
		DSOP_SCOPE_FLAG_WANT_PROVIDER_WINNT = 0x2,
		DSOP_SCOPE_FLAG_WANT_SID_PATH = 0x10,
		DSOP_SCOPE_FLAG_WANT_DOWNLEVEL_BUILTIN_PATH = 0x20,
		DSOP_SCOPE_FLAG_DEFAULT_FILTER_USERS = 0x40,
		DSOP_SCOPE_FLAG_DEFAULT_FILTER_GROUPS = 0x80
	}

	/// <summary>
	/// The objects offered in uplevel (Active Directory) scopes (DSOP_FILTER values).
	/// </summary>
	[Flags]
	public enum adPickerUplevelFilter
	{
		Users = 0x2,
		DSOP_FILTER_INCLUDE_ADVANCED_VIEW = 0x1,
		DSOP_FILTER_USERS = 0x2,
		DSOP_FILTER_BUILTIN_GROUPS = 0x4,
		DSOP_FILTER_WELL_KNOWN_PRINCIPALS = 0x8,
		DSOP_FILTER_UNIVERSAL_GROUPS_SE = 0x20,
		DSOP_FILTER_GLOBAL_GROUPS_SE = 0x80,
		DSOP_FILTER_DOMAIN_LOCAL_GROUPS_SE = 0x200,
		DSOP_FILTER_COMPUTERS = 0x800
	}

	/// <summary>
	/// The objects offered in downlevel scopes (DSOP_DOWNLEVEL_FILTER values without their top
	/// bit, which ADPicker adds).
	/// </summary>
	[Flags]
	public enum adPickerDownlevelFilter
	{
		Users = 0x1,
		DSOP_DOWNLEVEL_FILTER_USERS = 0x1,
		DSOP_DOWNLEVEL_FILTER_LOCAL_GROUPS = 0x2,
		DSOP_DOWNLEVEL_FILTER_GLOBAL_GROUPS = 0x4,
		DSOP_DOWNLEVEL_FILTER_ALL_WELLKNOWN_SIDS = 0x20000
	}

	/// <summary>
	/// What ADPicker returns for each object picked.
	/// </summary>
	public enum adPickerReturnFormat
	{
		Name = 0,
		ADsPath = 1,
		Class = 2,
		Object = 3,
		UPN = 4
	}

	/// <summary>The Windows DSOP_INIT_INFO structure.</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct dsopInitInfo
	{
		public int cbSize;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pwzTargetComputer;
		public int cDsScopeInfos;
		public IntPtr aDsScopeInfos;
		public int flOptions;
		public int cAttributesToFetch;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string apwzAttributeNames;
	}

	/// <summary>The Windows DSOP_SCOPE_INIT_INFO structure.</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct dsopScopeInitInfo
	{
		public int cbSize;
		public int flType;
		public int flScope;
		public dsopFilter FilterFlags;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pwzDcName;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pwzADZPath;
		public IntPtr hr;
	}

	/// <summary>The Windows DSOP_FILTER_FLAGS structure.</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct dsopFilter
	{
		public dsopUplevelFilter Uplevel;
		public int flDownlevel;
	}

	/// <summary>The Windows DSOP_UPLEVEL_FILTER_FLAGS structure.</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct dsopUplevelFilter
	{
		public int flBothModes;
		public int flMixedModeOnly;
		public int flNativeModeOnly;
	}

	/// <summary>The Windows FORMATETC structure.</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct formatetc
	{
		public int cfFormat;
		public IntPtr ptd;
		public int dwAspect;
		public int lindex;
		public int tymed;
	}

	/// <summary>The Windows STGMEDIUM structure (HGLOBAL storage).</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct stgMedium
	{
		public int tymed;
		public IntPtr hGlobal;
		public IntPtr pUnk;
	}

	/// <summary>The Windows IDsObjectPicker interface.</summary>
	[ComImport]
	[Guid("0c87e64e-3b7a-11d2-b9e0-00c04fd8dbf7")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IDSObjectPicker
	{
		void Initialize([In] ref dsopInitInfo InitInfo);
		void InvokeDialog([In] IntPtr hwndParent, ref IDataObject ppdoSelection);
	}

	/// <summary>The Windows (OLE) IDataObject interface, as far as the picker's selection is read.</summary>
	[ComImport]
	[Guid("0000010e-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IDataObject
	{
		void GetData(ref formatetc pFormatc, ref stgMedium pStg);
	}
}
