using System;
using Microsoft.Win32;
namespace OSIsoft.PINotifications.Legacy.Common {
internal static class AFHelp {
	const string KsHelpFile = "AF.chm";
	const string AFCommonRegPath = @"Software\PISystem\AF 2.x Client";
	static string _resolvedHelpFile;
	/// <summary>
	/// Resolved once on first use and cached, so a later change of install path or UI culture is
	/// not picked up.
	/// </summary>
	public static string HelpFile {
		get {
			if (_resolvedHelpFile == null) {
				_resolvedHelpFile = FindHelpFile (KsHelpFile);
			}
			return _resolvedHelpFile;
		}
	}
	///<summary>
	///Finds the help file in AF core dir, or 'help' in AF installation path, given the CultureInfo.CurrentUICulture, and reutrns the default help file (without locale).
	///</summary>
	public static string FindHelpFile (string baseFileName) {
		// Never returns null: it starts empty, and any exception in the search is swallowed,
		// leaving whatever path was set before the failure.
		string helpFile = string.Empty;
		try {
			using (RegistryKey AFKey = Registry.LocalMachine.OpenSubKey (AFHelp.AFCommonRegPath)) {
				if (AFKey != null) {
					object currentDirValue = AFKey.GetValue ("CurrentInstallationPath");
					string currentDir = currentDirValue as string;
					if (! string.IsNullOrEmpty (currentDir) && System.IO.Directory.Exists (currentDir)) {
						// The Help folder is a sibling of the install folder, e.g. install "X\AF"
						// gives "X\Help\AF.chm".
						string rootDir = System.IO.Directory.GetParent (currentDir).FullName;
						if (System.IO.Directory.Exists (rootDir)) {
							string helpDir = System.IO.Path.Combine (rootDir, "Help");
							if (System.IO.Directory.Exists (helpDir)) {
								// A culture name such as "de-DE" looks in "Help\de-DE" first,
								// falling back to "Help" when the file is not there.
								string localeHelpDir = System.IO.Path.Combine (helpDir, System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
								if (System.IO.Directory.Exists (localeHelpDir)) {
									helpFile = System.IO.Path.Combine (localeHelpDir, baseFileName);
									if (! System.IO.File.Exists (helpFile)) {
										helpFile = System.IO.Path.Combine (helpDir, baseFileName);
									}
								} else {
									helpFile = System.IO.Path.Combine (helpDir, baseFileName);
								}
							}
						}
					}
				}
			}
			//Just in case the above code breaks or doesn't find the AF help file, check for the PIPC folder in program files
			if (string.IsNullOrEmpty (helpFile) || (! System.IO.File.Exists (helpFile))) {
				// Same locale-then-neutral lookup as above, rooted at Program Files\PIPC.
				string root = System.Environment.GetFolderPath (Environment.SpecialFolder.ProgramFiles);
				if (! string.IsNullOrEmpty (root) && System.IO.Directory.Exists (root)) {
					string rootDir = System.IO.Path.Combine (root, "PIPC");
					if (System.IO.Directory.Exists (rootDir)) {
						string helpDir = System.IO.Path.Combine (rootDir, "Help");
						if (System.IO.Directory.Exists (helpDir)) {
							string localeHelpDir = System.IO.Path.Combine (helpDir, System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
							if (System.IO.Directory.Exists (localeHelpDir)) {
								helpFile = System.IO.Path.Combine (localeHelpDir, baseFileName);
								if (! System.IO.File.Exists (helpFile)) {
									helpFile = System.IO.Path.Combine (helpDir, baseFileName);
								}
							} else {
								helpFile = System.IO.Path.Combine (helpDir, baseFileName);
							}
						}
					}
				}
			}
			//Sometimes, this can return a file path with an invalid char, just check
			if (string.IsNullOrEmpty (helpFile) || (! System.IO.File.Exists (helpFile))) {
				//Note that C:\Program Files (x86)\PIPC\AF\Client is the current AF path
				helpFile = @"..\Help\" + baseFileName;
			}

			// Last resort is the bare file name, returned even if no such file exists.
			if (string.IsNullOrEmpty (helpFile) || (! System.IO.File.Exists (helpFile))) {
				helpFile = baseFileName;

			}

		} catch { }
		return helpFile;
	}
	public static void ShowHelpTopic (string url, string topic) {
		if (string.IsNullOrEmpty (url)) {
			url = AFHelp.HelpFile;
		}
		// A value with no backslash is taken as a file name only, so the cached HelpFile is opened
		// and the name is joined to the topic as "name::/topic".
		if (url.IndexOf ('\\') < 0) {
			//Checks if we were given a file name only
			IntPtr hWnd = new IntPtr (0);
			// Shadows the class constant of the same value.
			const int HH_DISPLAY_TOPIC = 0x0000;

			NativeMethods.HtmlHelp (hWnd, AFHelp.HelpFile, HH_DISPLAY_TOPIC, topic); //The first time you call HtmlHelp, it fails to navigate
			System.Threading.Thread.Sleep (100);
			NativeMethods.HtmlHelp (hWnd, AFHelp.HelpFile, HH_DISPLAY_TOPIC, url + "::/" + topic); //Try again after a awhile
		} else {
			// A value containing a backslash is passed to HtmlHelp as the file path unchanged.
			NativeMethods.HtmlHelp (new IntPtr (0), url, HH_DISPLAY_TOPIC, topic);
		}
	}
	static class NativeMethods {
		/// <summary>
		/// Two overloads because HtmlHelp takes either a string or an integer as its last argument;
		/// Unicode marshalling matches the wide-character entry point.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("hhctrl.ocx", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		internal static extern bool HtmlHelp (IntPtr handle, string file, int command, string dwData);
		[System.Runtime.InteropServices.DllImport("hhctrl.ocx", CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
		internal static extern bool HtmlHelp (IntPtr handle, string file, int command, int dwData);
	}
	//HTML Help constants
	const int HH_DISPLAY_TOPIC  = 0x0000;
	const int HH_DISPLAY_TOC    = 0x0001;
	const int HH_DISPLAY_INDEX  = 0x0002;
	const int HH_DISPLAY_SEARCH = 0x0003;
	const int HH_HELP_CONTEXT   = 0x000F;
}
}
