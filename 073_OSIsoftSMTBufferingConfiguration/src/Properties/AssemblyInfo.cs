using System.Runtime.CompilerServices;

// 072 (OSIsoft.SMT.Buffering) calls NativeMethods.GetPrivateProfileString and ConvertSidToStringSid (Globals.cs).
[assembly: InternalsVisibleTo("OSIsoft.SMT.Buffering")]
[assembly: InternalsVisibleTo("SetupDialogs")]
