/*
 * Declares interop types for native directory calls. One is a struct laid out sequentially with
 * Unicode strings to match the native initialization record; the other is a flags enum of binding
 * options combined with bitwise OR.
 */
using System;
using System.Runtime.InteropServices;

namespace OSIsoft.AF.UI.ActiveDirectory
{
	/// <summary>The DSOP_INIT_INFO structure the object picker is initialized with.</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct dsopInitInfo
	{
		/// <summary>
		/// The native API expects the byte size of this struct here.
		/// </summary>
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

	/// <summary>The ADS_AUTHENTICATION_ENUM flags of ADsOpenObject.</summary>
	[Flags]
	internal enum adsFlags
	{
		ADS_FLAG_SECURE_AUTHENTICATION = 0x1,
		ADS_FLAG_USE_ENCRYPTION = 0x2,
		ADS_FLAG_READONLY_SERVER = 0x4,
		ADS_FLAG_NO_AUTHENTICATION = 0x10,
		ADS_FLAG_SERVER_BIND = 0x200,
	}
}
