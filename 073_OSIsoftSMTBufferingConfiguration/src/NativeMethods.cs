using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace OSIsoft.SMT.Buffering.Configuration
{
	/// <summary>
	/// INI file and SID access. On Windows the kernel32/advapi32 functions are called; elsewhere the same
	/// calls are answered by a managed reader and writer with the same rules (names match without
	/// regard to case, the default is returned for a missing file, section or key, a bare file
	/// name means a file in the Windows folder, a write creates the file and the section).
	/// </summary>
	internal static class NativeMethods
	{
		private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

		[ThreadStatic]
		private static int managedLastError;

		[DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileStringW", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern uint Win32GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);

		[DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileStringW", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool Win32WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

		/// <summary>
		/// Copies the value of key in section appName of the file into lpReturnedString (at most
		/// nSize - 1 characters), or lpDefault when there is none, and returns the number of
		/// characters copied.
		/// </summary>
		internal static uint GetPrivateProfileString(string appName, string keyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string fileName)
		{
			if (IsWindows)
			{
				return Win32GetPrivateProfileString(appName, keyName, lpDefault, lpReturnedString, nSize, fileName);
			}

			string value = null;
			string path = ResolvePath(fileName);
			if (File.Exists(path))
			{
				List<string> lines = new List<string>(File.ReadAllLines(path));
				int index = FindKey(lines, appName, keyName, out _);
				if (index >= 0)
				{
					string line = lines[index];
					value = line.Substring(line.IndexOf('=') + 1).Trim();
					// A value in matching quotes is returned without them.
					if (value.Length >= 2 && (value[0] == '"' || value[0] == '\'') && value[value.Length - 1] == value[0])
					{
						value = value.Substring(1, value.Length - 2);
					}
				}
			}

			if (value == null)
			{
				value = (lpDefault ?? string.Empty).TrimEnd(' ');
			}

			if (nSize == 0)
			{
				return 0;
			}

			if (value.Length > nSize - 1)
			{
				value = value.Substring(0, (int)nSize - 1);
			}

			lpReturnedString.Length = 0;
			lpReturnedString.Append(value);
			return (uint)value.Length;
		}

		/// <summary>
		/// Sets key=value in section appName of the file, adding the section and the file when
		/// they are missing. Returns false on failure; GetLastError then gives the reason.
		/// </summary>
		internal static bool WritePrivateProfileString(string appName, string keyName, string value, string fileName)
		{
			if (IsWindows)
			{
				return Win32WritePrivateProfileString(appName, keyName, value, fileName);
			}

			try
			{
				string path = ResolvePath(fileName);
				List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
				int sectionEnd;
				int index = FindKey(lines, appName, keyName, out sectionEnd);
				string entry = keyName + "=" + value;
				if (index >= 0)
				{
					lines[index] = entry;
				}
				else if (sectionEnd >= 0)
				{
					lines.Insert(sectionEnd, entry);
				}
				else
				{
					lines.Add("[" + appName + "]");
					lines.Add(entry);
				}

				File.WriteAllLines(path, lines.ToArray());
				managedLastError = 0;
				return true;
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
			{
				// The low word of the HRESULT is the Win32 error code, e.g. 3 for a missing folder.
				managedLastError = ex.HResult & 0xFFFF;
				return false;
			}
		}

		[DllImport("advapi32.dll", EntryPoint = "ConvertSidToStringSidW", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool Win32ConvertSidToStringSid(IntPtr pSid, out string strSid);

		/// <summary>
		/// The S-1-... text of the binary SID at pSid (used by 072's Globals).
		/// </summary>
		internal static bool ConvertSidToStringSid(IntPtr pSid, out string strSid)
		{
			if (IsWindows)
			{
				return Win32ConvertSidToStringSid(pSid, out strSid);
			}

			strSid = new System.Security.Principal.SecurityIdentifier(pSid).Value;
			return true;
		}

		/// <summary>
		/// The error code of the last failed profile call on this thread.
		/// </summary>
		internal static int GetLastError()
		{
			return IsWindows ? Marshal.GetLastWin32Error() : managedLastError;
		}

		private static string ResolvePath(string fileName)
		{
			if (Path.IsPathRooted(fileName) || !string.IsNullOrEmpty(Path.GetDirectoryName(fileName)))
			{
				return fileName;
			}

			string windowsDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
			if (windowsDirectory.Length == 0)
			{
				windowsDirectory = Environment.GetEnvironmentVariable("WINDIR") ?? string.Empty;
			}

			return Path.Combine(windowsDirectory, fileName);
		}

		/// <summary>
		/// Returns the line index of keyName in section appName, or -1. sectionEnd is the index
		/// after the last non-blank line of the section, or -1 when the section is missing.
		/// </summary>
		private static int FindKey(List<string> lines, string appName, string keyName, out int sectionEnd)
		{
			sectionEnd = -1;
			bool inSection = false;
			for (int i = 0; i < lines.Count; i++)
			{
				string line = lines[i].Trim();
				if (line.StartsWith("[", StringComparison.Ordinal) && line.IndexOf(']') > 0)
				{
					if (inSection)
					{
						break;
					}

					inSection = string.Equals(line.Substring(1, line.IndexOf(']') - 1).Trim(), appName, StringComparison.OrdinalIgnoreCase);
					if (inSection)
					{
						sectionEnd = i + 1;
					}

					continue;
				}

				if (!inSection || line.Length == 0)
				{
					continue;
				}

				sectionEnd = i + 1;
				int equals = line.IndexOf('=');
				if (equals > 0 && string.Equals(line.Substring(0, equals).Trim(), keyName, StringComparison.OrdinalIgnoreCase))
				{
					return i;
				}
			}

			return -1;
		}
	}
}
