/*
 * Declares Windows API entry points and message constants used by the controls. These cover theme
 * queries, several SendMessage overloads for tree-view and edit-control messages, and token
 * functions for logging on and impersonating a user. The overloads differ in how wParam and lParam
 * are marshaled, so a caller picks the one whose types match the message it sends.
 */
using System;
using System.Runtime.InteropServices;

namespace OSIsoft.SMT.Controls
{
   public static class Win32
   {
      [DllImport("uxtheme.dll", CharSet=CharSet.Unicode)]
      public static extern int SetWindowTheme(IntPtr hWnd, string pszSubAppName,
         string pszSubIdList);

      [DllImport("user32.dll", CharSet = CharSet.Unicode)]
      public static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

      /// <summary>
      /// CharSet.Auto marshals the string lParam as Unicode on current Windows.
      /// </summary>
      [DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(HandleRef hWnd, uint Msg, IntPtr wParam,
			string lParam);

		/// <summary>
		/// Tree-view messages are offsets from TV_FIRST, so TVM_SETEXTENDEDSTYLE is 0x1100 + 44 =
		/// 0x112C.
		/// </summary>
		public static uint TV_FIRST = 0x1100;
		public static uint TVM_SETEXTENDEDSTYLE = (TV_FIRST + 44);
		public static uint TVM_GETEXTENDEDSTYLE = (TV_FIRST + 45);
		public static uint TVM_SETAUTOSCROLLINFO = (TV_FIRST + 59);
		public static int TVS_NOHSCROLL = 0x8000;
		public static int TVS_EX_DOUBLEBUFFER = 0x0004;
		public static int TVS_EX_AUTOHSCROLL = 0x0020;
		public static int TVS_EX_FADEINOUTEXPANDOS = 0x0040;

      [DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, // handle to destination window
			int wMsg,           // message
			int wParam,         // first message parameter
			ref RECT lParam      // second message parameter
			);

      [DllImport("uxtheme.dll", ExactSpelling = true)]
      public static extern int IsThemeActive();

      /// <summary>
      /// Fields are laid out in declaration order, matching the native RECT passed by the ref
      /// overload.
      /// </summary>
      public struct RECT
      {
         public int left;
         public int top;
         public int right;
         public int bottom;
      }

      public static uint ECM_FIRST = 0x1500;
      /// <summary>
      /// Edit-control messages count from ECM_FIRST, giving 0x1501; RequiredTextBox sends this
      /// message to show its cue text.
      /// </summary>
      public static uint EM_SETCUEBANNER = (ECM_FIRST + 1);

		/// <summary>
		/// SetLastError lets a caller read the failure code with Marshal.GetLastWin32Error after a
		/// zero return.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int LogonUser(String lpszUserName, String lpszDomain,
			String lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

      public const int LOGON32_LOGON_INTERACTIVE = 2;
      public const int LOGON32_PROVIDER_DEFAULT = 0;

      [DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
      public extern static int DuplicateToken(IntPtr hToken, int impersonationLevel, ref IntPtr hNewToken);

      [DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
      public extern static bool RevertToSelf();
      
      [DllImport("kernel32.dll", CharSet=CharSet.Auto)]
      public extern static bool CloseHandle(IntPtr handle); 
   }
}
