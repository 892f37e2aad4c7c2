/*
 * Windows P/Invoke declarations for COM object creation, clipboard format registration, global
 * memory locking and Active Directory binding, with the flag constants they take.
 */
using System;
using System.Runtime.InteropServices;

namespace OSIsoft.AF.UI.ActiveDirectory
{
	internal class UnmanagedCode
	{
		/// <summary>
		/// PreserveSig = false turns a failing HRESULT into an exception and makes the created
		/// object the return value; context takes InprocServer or LocalServer.
		/// </summary>
		[DllImport("ole32.dll", CharSet = CharSet.Auto, PreserveSig = false)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public static extern object CoCreateInstance([In] ref Guid clsid, [MarshalAs(UnmanagedType.IUnknown)] object punkOuter, int context, [In] ref Guid iid);

		[DllImport("User32.Dll", CharSet = CharSet.Ansi)]
		public static extern int RegisterClipboardFormat(string lpszFormat);

		/// <summary>
		/// Pair each GlobalLock with GlobalUnlock once the memory has been read.
		/// </summary>
		[DllImport("kernel32.Dll")]
		public static extern IntPtr GlobalLock(IntPtr hMem);

		[DllImport("kernel32.dll")]
		public static extern int GlobalUnlock(IntPtr hMem);

		[DllImport("ole32.dll", PreserveSig = false)]
		public static extern void ReleaseStgMedium(ref stgMedium medium);

		/// <summary>
		/// Throws on failure; refIID picks the interface returned in ppObject.
		/// </summary>
		[DllImport("ActiveDS.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
		public static extern void ADsOpenObject(string lpszPath, string UserName, string Password, int dwReserved, ref Guid refIID, [MarshalAs(UnmanagedType.IUnknown)] out object ppObject);

		public const int InprocServer = 1;

		public const int LocalServer = 4;

		public const int TYMED_HGLOBAL = 1;

		public const int DVASPECT_CONTENT = 1;

		public const int ADS_AUTHENTICATION_SECURE = 1;

		/// <summary>
		/// A new Guid is built on every get.
		/// </summary>
		public static Guid IID_IADs
		{
			get
			{
				return new Guid("fd8256d0-fd15-11ce-abc4-02608c9e7553");
			}
		}
	}
}
