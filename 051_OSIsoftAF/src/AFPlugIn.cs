using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Reflection;
using System.IO;
using System.Windows.Forms;

using OSIsoft.AF.Support;
using OSIsoft.AF.Service;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Notification;
using System.Diagnostics;

namespace OSIsoft.AF
{
	#region Plug-In classes
	/// <summary>
	/// Represents PlugIn for data delivery
	/// </summary>
	[Serializable()]
	public sealed class AFPlugIn : AFObject, IAFNamedObject, IAFObjectDescription, IComparable<AFPlugIn>
	{
		static AFPlugIn _piPointDRPlugIn = null;
		static IDictionary<PlugInCacheInfo, Assembly> _loadedAssemblies = new Dictionary<PlugInCacheInfo, Assembly>(PlugInCacheInfoComparer.Instance);

		#region [Nested Helper Classes]
		/// <summary>
		/// Flags for for loading plug-in
		/// </summary>
		[Flags]
		public enum LoadProperties
		{
			/// <summary>None</summary>
			None = 0,

			/// <summary>32-bit</summary>
			x86 = 0x0001,

			/// <summary>64-bit</summary>
			x64 = 0x0002,

			/// <summary>.NET 4</summary>
			NET4 = 0x0004,

			/// <summary>SDK for .NET 4</summary>
			SDK_NET4 = 0x0008,

			/// <summary>Default, anything supported</summary>
			Default = x86 | x64 | NET4
		}

		/// <summary>
		/// Attribute used to tag plug-in assemblies with preferred loading properties
		/// </summary>
		[AttributeUsage(AttributeTargets.Assembly, Inherited = true, AllowMultiple = false)]
		public sealed class LoadPropertiesAttribute : Attribute
		{
			/// <summary>
			/// Value for the loadProperties attribute
			/// </summary>
			public string Value { get; private set; }

			/// <summary>
			/// Gets the value of the loadProperties attribute
			/// </summary>
			public LoadProperties LoadProperties
			{
				get
				{
					if (!string.IsNullOrEmpty(Value))
					{
						// An invalid or unknown attribute string yields None rather than an error.
						// A comma list such as "x86, NET4" parses to the combined flags.
						try { return (LoadProperties)Enum.Parse(typeof(LoadProperties), Value); }
						catch { }
					}
					return LoadProperties.None;
				}
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="AFPlugIn.LoadPropertiesAttribute"/> class.
			/// </summary>
			/// <param name="value"></param>
			public LoadPropertiesAttribute(string value)
			{
				Value = value;
			}
		}

		/// <summary>
		/// Attribute used to tag plug-in assemblies that do not have editable configuration data
		/// </summary>
		[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
		public sealed class NonEditableConfigAttribute : Attribute
		{
			/// <summary>
			/// Value for the non-editable configuration attribute
			/// </summary>
			public bool Value { get; private set; }

			/// <summary>
			/// Initializes a new instance of the <see cref="AFPlugIn.NonEditableConfigAttribute"/> class.
			/// </summary>
			/// <param name="value"></param>
			public NonEditableConfigAttribute(bool value)
			{
				Value = value;
			}
		}

		/// <summary>
		/// Orders directory or version strings by their parsed numeric version. Unparseable strings
		/// compare equal to each other and below any parseable one.
		/// </summary>
		private class PlugInDirectoryNameComparer : IComparer<string>
		{
			static char[] separators = new char[] { '.', ' ' };

			public static PlugInDirectoryNameComparer Comparer = new PlugInDirectoryNameComparer();

			public int Compare(string x, string y)
			{
				Version tx, ty;
				if (!TryParseVersion(x, out tx))
				{
					if (!TryParseVersion(y, out ty))
					{
						return 0;
					}
					return -1;
				}
				if (!TryParseVersion(y, out ty))
					return 1;

				return tx.CompareTo(ty);
			}

			private static bool TryParseVersion(string version, out Version result)
			{
				result = null;

				if (string.IsNullOrEmpty(version))
					return false;

				var versionComponents = version.Split(separators);
				// A version needs at least major and minor. For example, "5" fails, while "5.1 x"
				// parses as 5.1, because the space is treated as a separator.
				if (versionComponents.Length < 2)
					return false;

				// first two components are required
				int major, minor;
				if (!TryParseComponent(versionComponents[0], out major))
					return false;

				if (!TryParseComponent(versionComponents[1], out minor))
					return false;

				// If there are additional components,
				// they are parsed as needed, but they are optional.
				if (versionComponents.Length >= 3)
				{
					int build;
					// A non-numeric third part stops parsing there, so "1.2.beta.7" becomes 1.2
					// and the 7 is ignored.
					if (!TryParseComponent(versionComponents[2], out build))
					{
						// it's ok if there is a third component but is not parseable, but we don't look at the following ones
						result = new Version(major, minor);
					}
					else
					{
						if (versionComponents.Length >= 4)
						{
							int revision;
							if (!TryParseComponent(versionComponents[3], out revision))
							{
								result = new Version(major, minor, build);
							}
							else
							{
								result = new Version(major, minor, build, revision);
							}
						}
						else
						{
							result = new Version(major, minor, build);
						}
					}
				}
				else
				{
					result = new Version(major, minor);
				}

				return true;
			}

			private static bool TryParseComponent(string component, out int parsedComponent)
			{
				if (!int.TryParse(component, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out parsedComponent))
					return false;

				// Negative parts are rejected because System.Version throws on negative
				// components.
				if (parsedComponent < 0)
					return false;

				return true;
			}
		}

		/// <summary>
		/// Different types of plug-ins
		/// </summary>
		public enum PlugInType : byte
		{
			/// <summary>
			/// DataReference type
			/// </summary>
			DataReference = 0,
			/// <summary>
			/// AnalysisRule type
			/// </summary>
			AnalysisRule = 1,
			/// <summary>
			/// TimeRule type
			/// </summary>
			TimeRule = 2,
			/// <summary>
			/// DeliveryChannel type
			/// </summary>
			DeliveryChannel = 3,
		}

		/// <summary>
		/// Dependency assembly with assembly information to complete a plug-in
		/// </summary>
		public struct SupportAssembly : IEquatable<SupportAssembly>
		{
			/// <summary>
			/// Empty structure
			/// </summary>
			public static readonly SupportAssembly Empty;

			/// <summary>
			/// Assembly ID
			/// </summary>
			public System.Guid AssemblyID { get; internal set; }

			/// <summary>
			/// Directory
			/// </summary>
			public string Directory { get; internal set; }

			/// <summary>
			/// File name
			/// </summary>
			public string FileName { get; internal set; }

			/// <summary>
			/// Assembly time.
			/// </summary>
			public AFTime AssemblyTime { get; internal set; }

			/// <summary>
			/// Assembly version
			/// </summary>
			public string Version { get; internal set; }

			/// <summary>
			/// Load properties for the assembly
			/// </summary>
			public LoadProperties LoadProperties { get; internal set; }

			/// <summary>
			/// Check whether the plug-in is marked as 32 bit only.
			/// </summary>
			public bool Is32Bit { get { return ((LoadProperties & LoadProperties.x86) != 0); } }

			/// <summary>
			/// Check whether the plug-in is marked as 64 bit (or not 32 bit).
			/// </summary>
			public bool Is64Bit { get { return ((LoadProperties & LoadProperties.x64) != 0); } }

			internal SupportAssembly(Guid assemblyID, string directory, string fileName, AFTime assemblyTime, string version, LoadProperties loadProperties)
				: this()
			{
				this.AssemblyID = assemblyID;
				// Strings are normalised to non-null so equality and hashing never see null.
				this.Directory = NonNullString(directory);
				this.FileName = NonNullString(fileName);
				this.AssemblyTime = assemblyTime;
				this.Version = NonNullString(version);
				this.LoadProperties = loadProperties;
			}

			/// <summary>
			/// Indicates whether this instance and a specified object are equal.
			/// </summary>
			/// <param name="obj">Another AFPlugIn.SupportAssembly object to compare to. </param>
			/// <returns>true if obj and this instance are the same type and represent the same value; otherwise, false. </returns>
			[DebuggerStepThrough]
			public override bool Equals(object obj)
			{
				return (obj is SupportAssembly && Equals((SupportAssembly)obj));
			}

			/// <summary>
			/// Indicates whether this instance and a specified object are equal.
			/// </summary>
			/// <param name="obj">Another AFPlugIn.SupportAssembly object to compare to. </param>
			/// <returns>true if obj and this instance are the same type and represent the same value; otherwise, false. </returns>
			public bool Equals(SupportAssembly obj)
			{
				// Identity is the assembly ID plus directory, with the directory compared
				// case-insensitively. GetHashCode uses the case-sensitive hash of Directory, so
				// two values equal only by case can hash differently.
				return ((AssemblyID == obj.AssemblyID) && AFSupport.StringCompare(Directory, obj.Directory, true));
			}

			/// <summary>
			/// Returns the hash code for this instance.
			/// </summary>
			/// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
			[DebuggerStepThrough]
			public override int GetHashCode()
			{
				string tmp = NonNullString(this.Directory);
				return AFSupport.CombineHashCodes(this.AssemblyID.GetHashCode(), tmp.GetHashCode());
			}

			/// <summary>
			/// Equality operator
			/// </summary>
			/// <param name="lhs"></param>
			/// <param name="rhs"></param>
			/// <returns>True if objecvts are equal</returns>
			[DebuggerStepThrough]
			public static bool operator ==(SupportAssembly lhs, SupportAssembly rhs)
			{
				// A struct boxed to object is never null, so these checks always fall through to
				// Equals.
				if ((object)lhs == null)
					return ((object)rhs == null);
				return lhs.Equals(rhs);
			}
			/// <summary>
			/// Inequality operator
			/// </summary>
			/// <param name="lhs"></param>
			/// <param name="rhs"></param>
			/// <returns>True if objecvts are not equal</returns>
			[DebuggerStepThrough]
			public static bool operator !=(SupportAssembly lhs, SupportAssembly rhs)
			{
				if ((object)lhs == null)
					return ((object)rhs != null);
				return !lhs.Equals(rhs);
			}
			/// <summary>
			/// If FileName is not empty, it is then Directory (if there) + '\\' + FileName, else it just FileName
			/// </summary>
			[DebuggerStepThrough]
			public override string ToString()
			{
				if (!string.IsNullOrEmpty(FileName))
				{
					if (!string.IsNullOrEmpty(Directory))
					{
						return Directory + '\\' + FileName;
					}
					return FileName;
				}
				return OSIsoft.AF.Properties.Resources.MSG_NULL;
			}
		}
		#endregion

		#region [Static Methods Section]
		private static bool IsNET4Process { get { return Environment.Version.Major >= 4; } }

		private static bool Is64BitProcess { get { return IntPtr.Size >= 8; } }

		internal static string GetPlugInAssemblyDir(string fileVersion)
		{
			string dir = Path.Combine(PISystem.CommonApplicationDataPath, Properties.NonTranslatable.FMT_PLUGINS_DIR);
			if (!string.IsNullOrEmpty(fileVersion))
			{
				// Strip off anything after the version number
				int index = fileVersion.IndexOf(' ');
				// Any suffix after the first space is cut off, so "2.9.5 (x)" maps to the folder
				// "2.9.5". An index of 0, meaning a leading space, leaves the string unchanged.
				if (index > 0)
				{
					fileVersion = fileVersion.Substring(0, index);
				}
				dir = Path.Combine(dir, fileVersion);
			}
			return dir;
		}

		private static string ResolvePlugInAssemblyPathImpl(string rootDir, string fileName, string fileVersion, LoadProperties loadProperties, bool defaultOnly, out bool isDefaultPath)
		{
			if (string.IsNullOrEmpty(rootDir))
				rootDir = GetPlugInAssemblyDir(null);

			// The root directory is searched with every load flag set, so any bitness or framework
			// layout is accepted there regardless of the requested loadProperties.
			string defaultPath = ResolvePlugInAssemblyPathForDirectory(rootDir, fileName, LoadProperties.x86 | LoadProperties.x64 | LoadProperties.NET4 | LoadProperties.SDK_NET4);
			isDefaultPath = true;
			if (defaultOnly)
				return defaultPath;

			if (!string.IsNullOrEmpty(fileVersion))
			{
				rootDir = GetPlugInAssemblyDir(fileVersion);
				string versionPath = ResolvePlugInAssemblyPathForDirectory(rootDir, fileName, loadProperties);

				// Prefer the root directory if its assembly is at least as new as the requested version
				if (!string.IsNullOrEmpty(defaultPath))
				{
					FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(defaultPath);
					// The root copy wins when its file version is greater than or equal to the
					// requested one. For example, a root copy at 2.10.0 satisfies a request for
					// "2.9.5 (x)", since the comparer splits on spaces and dots and compares
					// numerically rather than as text.
					if (PlugInDirectoryNameComparer.Comparer.Compare(fvi.FileVersion, fileVersion) >= 0)
						return defaultPath;
				}

				isDefaultPath = false;
				return versionPath;
			}

			if (!string.IsNullOrEmpty(defaultPath))
				return defaultPath;

			// Search the versioned sub-directories
			isDefaultPath = false;
			if (Directory.Exists(rootDir))
			{
				// GetDirectories already returns full paths, so the Path.Combine below returns
				// subDir unchanged.
				List<string> subDirs = new List<string>(Directory.GetDirectories(rootDir));
				// Sorted ascending by parsed version, so the first match found is the
				// lowest-versioned subdirectory. Folder names that do not parse as versions sort
				// before all parseable ones.
				subDirs.Sort(PlugInDirectoryNameComparer.Comparer);
				foreach (string subDir in subDirs)
				{
					string path = ResolvePlugInAssemblyPathForDirectory(Path.Combine(rootDir, subDir), fileName, loadProperties);
					if (!string.IsNullOrEmpty(path))
						return path;
				}
			}

			return null;
		}

		internal static string ResolvePlugInAssemblyPathForDirectory(string rootDir, string fileName, LoadProperties loadProperties = LoadProperties.x86 | LoadProperties.x64 | LoadProperties.NET4 | LoadProperties.SDK_NET4)
		{
			string path;
			// The NET4 subfolder is preferred when the process runs on CLR 4 or later and the flag
			// allows it. Within each folder, the bitness subfolder is preferred over the plain
			// folder.
			if (IsNET4Process && AFSDKExtension.IsFlagSet(loadProperties, LoadProperties.NET4))
			{
				path = ResolvePlugInAssemblyPath_32vs64(Path.Combine(rootDir, Properties.NonTranslatable.FMT_NET4_DIRNAME), fileName, loadProperties);
				if (!string.IsNullOrEmpty(path))
					return path;
			}

			path = ResolvePlugInAssemblyPath_32vs64(rootDir, fileName, loadProperties);
			if (!string.IsNullOrEmpty(path))
				return path;

			return null;
		}

		internal static string ResolvePlugInAssemblyPath_32vs64(string rootDir, string fileName, LoadProperties loadProperties)
		{
			string path;
			// A 64-bit process never looks in the 32-bit folder and a 32-bit process never looks
			// in the 64-bit one; both fall back to the plain folder when their own folder has no
			// match.
			if (Is64BitProcess)
			{
				if (AFSDKExtension.IsFlagSet(loadProperties, LoadProperties.x64))
				{
					path = Path.Combine(Path.Combine(rootDir, Properties.NonTranslatable.FMT_64BIT_DIRNAME), fileName);
					if (File.Exists(path))
						return path;
				}
			}
			else if (AFSDKExtension.IsFlagSet(loadProperties, LoadProperties.x86))
			{
				path = Path.Combine(Path.Combine(rootDir, Properties.NonTranslatable.FMT_32BIT_DIRNAME), fileName);
				if (File.Exists(path))
					return path;
			}

			path = Path.Combine(rootDir, fileName);
			if (File.Exists(path))
				return path;

			return null;
		}

		internal static AFPlugIn FindPlugIn(PISystem system, Guid id)
		{
			if (system != null)
			{
				AFPlugIn plugIn = system.DataReferencePlugIns[id];
				if (plugIn != null)
					return plugIn;

				plugIn = system.AnalysisRulePlugIns[id];
				if (plugIn != null)
					return plugIn;

				plugIn = system.TimeRulePlugIns[id];
				if (plugIn != null)
					return plugIn;

				plugIn = system.DeliveryChannelPlugIns[id];
				if (plugIn != null)
					return plugIn;
			}
			return null;
		}

		internal static string SplitDynamicPIPointPath(string fullPath)
		{
			// Remove the plug-in name prefix if there
			if (fullPath.StartsWith("PI Point", StringComparison.OrdinalIgnoreCase))
			{
				int prefixLength = "PI Point".Length;
				if (fullPath.Length > prefixLength && fullPath[prefixLength] == '.')
					fullPath = fullPath.Substring(prefixLength + 1);
			}

			// Remove any trailing options
			int index = fullPath.IndexOf(';');
			// An index of 0, meaning a leading ';', leaves the path unchanged.
			if (index > 0)
				fullPath = fullPath.Substring(0, index);

			// Every quote in the string is removed, not just the outer pair.
			if (fullPath.StartsWith("'", StringComparison.OrdinalIgnoreCase) && fullPath.EndsWith("'", StringComparison.OrdinalIgnoreCase))
				fullPath = fullPath.Replace("'", "");

			return fullPath;
		}

		internal static bool ParseDRConfigString(PISystem system, string drNameCfgStr, ref string extractedName, ref AFPlugIn drPlugin, ref string cfgStr)
		{
			bool result = true;
			// A name not starting with a backslash is "Name.config" or "Name:config", with an
			// optional quoted name. A string starting with a backslash is treated as a
			// \\server\point path and bound to the "PI Point" plug-in.
			if (!drNameCfgStr.StartsWith("\\", StringComparison.OrdinalIgnoreCase))
			{
				// The plug-in name ends at the first '.' or ':'
				int endIndex = -1;
				if (drNameCfgStr.Length > 1 && drNameCfgStr[0] == '\'')
				{
					// For quoted names only the quote followed by a dot or colon ends the name, so
					// dots and colons inside the quotes are kept. endIndex points just past the
					// closing quote.
					int dotIndex = drNameCfgStr.IndexOf("'.", 1, StringComparison.Ordinal);
					int colonIndex = drNameCfgStr.IndexOf("':", 1, StringComparison.Ordinal);
					if (dotIndex > 0)
					{
						if (colonIndex > 0 && colonIndex < dotIndex)
							endIndex = colonIndex + 1;
						else
							endIndex = dotIndex + 1;
					}
					else if (colonIndex > 0)
					{
						endIndex = colonIndex + 1;
					}
				}
				else
				{
					endIndex = drNameCfgStr.IndexOf('.');
					int colonIndex = drNameCfgStr.IndexOf(':');
					if (endIndex > 0)
					{
						// Whichever separator comes first ends the name. For example, "A:b.c"
						// yields the name "A" and the config "b.c".
						if (colonIndex > 0 && colonIndex < endIndex)
							endIndex = colonIndex;
					}
					else if (colonIndex > 0)
					{
						endIndex = colonIndex;
					}
				}

				// With no separator the whole string is the name and cfgStr is left unchanged.
				if (endIndex < 0)
					endIndex = drNameCfgStr.Length;

				extractedName = drNameCfgStr.Substring(0, endIndex);
				if (extractedName.StartsWith("'", StringComparison.OrdinalIgnoreCase) && extractedName.EndsWith("'", StringComparison.OrdinalIgnoreCase))
					extractedName = extractedName.Replace("'", "");

				drPlugin = FindDRPlugIn(system, extractedName);
				if (drPlugin == null)
					result = false;
				else if (endIndex < drNameCfgStr.Length)
					cfgStr = drNameCfgStr.Substring(endIndex + 1);
			}
			else
			{
				// Path in the form \\server\point;options
				int serverEnd = drNameCfgStr.IndexOf('\\', 2);
				if (serverEnd < 0)
				{
					result = false;
				}
				else
				{
					int endIndex = drNameCfgStr.IndexOf(';', serverEnd + 1);
					if (endIndex < 0)
						endIndex = drNameCfgStr.Length;

					// For example, "\\srv\tag?x;opt" yields "tag?x", which is trimmed at '?' to
					// "tag". cfgStr keeps the whole original string.
					extractedName = drNameCfgStr.Substring(serverEnd + 1, endIndex - (serverEnd + 1));
					if (extractedName.Length <= 0)
					{
						result = false;
					}
					else
					{
						int queryIndex = extractedName.IndexOf('?');
						if (queryIndex > 0)
							extractedName = extractedName.Substring(0, queryIndex);

						drPlugin = FindDRPlugIn(system, "PI Point");
						cfgStr = drNameCfgStr;
					}
				}
			}
			return result;
		}

		internal static AFPlugIn FindDRPlugIn(PISystem system, Guid plugInID)
		{
			// With no system, the built-in PI Point plug-in is created on first use and cached
			// statically, but only if its assembly exists in the root cache directory. Without it,
			// the default system is used.
			if (system == null && plugInID.Equals(AFConstants.PIPOINT_DR_PLUGIN_ID))
			{
				if (_piPointDRPlugIn == null && !string.IsNullOrEmpty(ResolvePlugInAssemblyPath("OSIsoft.AF.Asset.DataReference.PIPoint.dll", null, LoadProperties.Default, true)))
				{
					_piPointDRPlugIn = new AFPlugIn(AFIdentity.PlugInDataReference, AFConstants.PIPOINT_DR_PLUGIN_ASSEMBLYID, AFConstants.PIPOINT_DR_PLUGIN_ID, "PI Point", "OSIsoft.AF.Asset.DataReference.PIPointDR");
				}
				if (_piPointDRPlugIn != null)
					return _piPointDRPlugIn;
			}

			if (system == null)
				system = new PISystems().DefaultPISystem;

			if (system != null)
				return system.DataReferencePlugIns[plugInID];

			return null;
		}

		private static AFPlugIn FindDRPlugIn(PISystem system, string plugInName)
		{
			if (system == null && string.Equals(plugInName, "PI Point", StringComparison.OrdinalIgnoreCase))
			{
				if (_piPointDRPlugIn == null && !string.IsNullOrEmpty(ResolvePlugInAssemblyPath("OSIsoft.AF.Asset.DataReference.PIPoint.dll", null, LoadProperties.Default, true)))
				{
					_piPointDRPlugIn = new AFPlugIn(AFIdentity.PlugInDataReference, AFConstants.PIPOINT_DR_PLUGIN_ASSEMBLYID, AFConstants.PIPOINT_DR_PLUGIN_ID, "PI Point", "OSIsoft.AF.Asset.DataReference.PIPointDR");
				}
				if (_piPointDRPlugIn != null)
					return _piPointDRPlugIn;
			}

			if (system == null)
				system = new PISystems().DefaultPISystem;

			if (system != null)
				return system.DataReferencePlugIns[plugInName];

			return null;
		}

		int IComparable<AFPlugIn>.CompareTo(AFPlugIn other)
		{
			if (other == null)
				return 1;
			// Plug-ins sort by name in the current culture, ignoring case, and any plug-in sorts
			// after null.
			return string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Finds the assembly location for a given file name
		/// </summary>
		/// <param name="fileName">Plug-in assembly file name</param>
		/// <param name="fileVersion">Optionally used for versioned plug-in assembly directories</param>
		/// <param name="loadProperties">Optionally used for specifying bitness requirements</param>
		/// <param name="defaultOnly">Indicates to only look at the root directory for a matching assembly</param>
		/// <returns>String of the assembly location</returns>
		public static string ResolvePlugInAssemblyPath(string fileName, string fileVersion = null, LoadProperties loadProperties = LoadProperties.Default, bool defaultOnly = false)
		{
			bool isDefaultPath;
			return AFPlugIn.ResolvePlugInAssemblyPathImpl(null, fileName, fileVersion, loadProperties, defaultOnly, out isDefaultPath);
		}
		#endregion

		/// <summary>
		/// Name of the plug-in
		/// </summary>
		public string Name { [DebuggerStepThrough] get { return MyName; } }

		/// <summary>
		/// Description of the plug-in
		/// </summary>
		public string Description { [DebuggerStepThrough] get { return NonNullString(_description); } }

		/// <summary>
		/// Gets the version of the plug-in in the PI system
		/// </summary>
		/// <value>Version of the plug-in</value>
		public string Version
		{
			get
			{
				if (PISystem != null)
				{
					PISystem.AFPlugInAssemblyInfo info = PISystem.GetPlugInAssemblyInfo(this.AssemblyID);
					if (info != null)
						return info.VersionString;
				}
				else if (this.AssemblyID.Equals(AFConstants.PIPOINT_DR_PLUGIN_ASSEMBLYID))
				{
					return PISystemsGlobal.Version;
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Gets the loaded version of the plug-in on the current client system
		/// </summary>
		/// <value>Version of the plug-in</value>
		public string LoadedVersion
		{
			get
			{
				if (LoadedPlugInAssembly != null)
					return AFSupport.GetVersionString(_assembly, null);

				return string.Empty;
			}
		}

		private int _compatibilityVersion = 2;

		/// <summary>
		/// Gets the compatibility version of the plug-in
		/// </summary>
		/// <value>Compatibility version of the plug-in</value>
		public int CompatibilityVersion { [DebuggerStepThrough] get { return _compatibilityVersion; } }

		/// <summary>
		/// Gets whether the <see cref="AFPlugIn"/> is browsable to control visibility from <see cref="AFUIHelper"/>
		/// </summary>
		public bool IsBrowsable { [DebuggerStepThrough] get { return ((_plugInFlags & AFRegisterPlugIn.PlugInFlags.IsNotBrowsable) == 0); } }

		/// <summary>
		/// Gets whether the <see cref="AFPlugIn"/> configuration is editable to prevent users from editing the configuraton of a custom plugin
		/// </summary>
		public bool IsNonEditableConfig { [DebuggerStepThrough] get { return ((_plugInFlags & AFRegisterPlugIn.PlugInFlags.IsNonEditableConfig) != 0); } }

		private object _lock = new object();

		/// <summary>
		/// Gets the GUID portion of the item's path.
		/// </summary>
		/// <value><see cref="Guid"/> value for the assembly ID.</value>
		public Guid AssemblyID { get; private set; }

		/// <summary>
		/// Assembly file name.
		/// </summary>
		public string AssemblyFileName
		{
			get
			{
				if (PISystem != null)
				{
					PISystem.AFPlugInAssemblyInfo info = PISystem.GetPlugInAssemblyInfo(this.AssemblyID);
					if (info != null)
						return info.FileName;
				}
				else if (this.AssemblyID.Equals(AFConstants.PIPOINT_DR_PLUGIN_ASSEMBLYID))
				{
					return "OSIsoft.AF.Asset.DataReference.PIPoint.dll";
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets assembly load properties.
		/// </summary>
		public LoadProperties AssemblyLoadProperties
		{
			get
			{
				if (PISystem != null)
				{
					PISystem.AFPlugInAssemblyInfo info = PISystem.GetPlugInAssemblyInfo(this.AssemblyID);
					if (info != null)
						return info.LoadProperties;
				}
				return LoadProperties.None;
			}
		}

		/// <summary>
		/// Gets the assembly time stamp
		/// </summary>
		public AFTime AssemblyTime
		{
			get
			{
				if (PISystem != null)
				{
					PISystem.AFPlugInAssemblyInfo info = PISystem.GetPlugInAssemblyInfo(this.AssemblyID);
					if (info != null)
						return info.AssemblyTime;
				}
				return AFTime.MinValue;
			}
		}

		/// <summary>
		/// Gets the loaded assembly time stamp
		/// </summary>
		public AFTime LoadedAssemblyTime
		{
			[DebuggerStepThrough]
			get
			{
				if (LoadedPlugInAssembly != null)
				{
					try
					{
						string assemblyFile = _assembly.Location;
						if (!string.IsNullOrEmpty(assemblyFile))
						{
							FileInfo fi = new FileInfo(assemblyFile);
							return fi.LastWriteTimeUtc;
						}
					}
					catch { }
				}
				return AFTime.MinValue;
			}
		}

		/// <summary>
		/// Gets all support assemblies defined on the server
		/// </summary>
		public IList<SupportAssembly> SupportAssemblies
		{
			get
			{
				if (PISystem != null)
				{
					PISystem.AFPlugInAssemblyInfo info = PISystem.GetPlugInAssemblyInfo(this.AssemblyID);
					if (info != null)
						return info.SupportAssemblies;
				}
				return new List<SupportAssembly>();
			}
		}

		#region [Plug-In object methods]

		/// <summary>
		/// Returns a System.Type representing the control class.
		/// </summary>
		/// <returns>System.Type object for the control class in the plug-in</returns>
		public Type GetPlugInType()
		{
			return PlugInAssembly.GetType(TypeName, false, true);
		}

		/// <summary>
		/// Creates an instance of the <see cref="AFDataReference"/> object.
		/// This should be used when <see cref="AFPlugIn.Identity">AFPlugIn.Identity == AFIdentity.PlugInDataReference</see>.
		/// </summary>
		/// <param name="context">An optional <see cref="AFAttribute"/> or <see cref="AFAttributeTemplate"/> to use as context.  May be null.</param>
		/// <param name="configString">Configuration string passed to the data reference constructor.  May be null.</param>
		/// <returns>An instance of the <see cref="AFDataReference"/> object.</returns>
		public AFDataReference CreateDataReferenceInstance(AFObject context, string configString)
		{
			if (Identity != AFIdentity.PlugInDataReference)
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PLUGIN_TYPE, AFIdentity.DataReference, Identity));

			AFAttribute attr = context as AFAttribute;
			AFAttributeTemplate attrTemplate = context as AFAttributeTemplate;
			if (context != null && attrTemplate == null && attr == null)
				throw new ArgumentException(Properties.Resources.ERR_INVALID_DR_CONTEXT, nameof(context));

			AFDataReference dr = null;
			try
			{
				// A created object of the wrong type, or any exception, including one thrown by
				// Initialize itself, is replaced by a stub that carries the error. Callers
				// therefore receive an object rather than an exception, except when the stub's own
				// Initialize throws.
				dr = CreateInstance() as AFDataReference;
				if (dr == null)
					dr = new AFDataReferenceStub(this.Name, new InvalidCastException());

				// During persistence, the DR might not have a valid AFAttribute throw the context in (for a template, for example)
				Guid ctxID = (attr != null) ? attr.ID : (attrTemplate != null) ? attrTemplate.ID : Guid.NewGuid();
				dr.Initialize(attrTemplate, attr, this, ctxID, configString);
			}
			catch (Exception ex)
			{
				// Wrap invalid DRs with a stub
				dr = new AFDataReferenceStub(this.Name, ex);
				Guid ctxID = (attr != null) ? attr.ID : (attrTemplate != null) ? attrTemplate.ID : Guid.NewGuid();
				dr.Initialize(attrTemplate, attr, this, ctxID, configString);
			}

			return dr;
		}

		/// <summary>
		/// Creates an instance of the <see cref="AFDeliveryChannel"/> object.
		/// This should be used when <see cref="AFPlugIn.Identity">AFPlugIn.Identity == AFIdentity.PlugInDeliveryChannel</see>.
		/// </summary>
		/// <param name="context">An optional <see cref="AFNotificationRuleSubscriber"/>, <see cref="AFNotificationContact"/> or <see cref="AFNotificationContactTemplate"/> to use as context.  May be null.</param>
		/// <param name="configString">Configuration string passed to the delivery channel constructor.  May be null.</param>
		/// <returns>An instance of the <see cref="AFDeliveryChannel"/> object.</returns>
		public AFDeliveryChannel CreateDeliveryChannelInstance(AFObject context, string configString)
		{
			if (Identity != AFIdentity.PlugInDeliveryChannel)
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PLUGIN_TYPE, AFIdentity.DeliveryChannel, Identity));

			AFNotificationRuleSubscriber sub = context as AFNotificationRuleSubscriber;
			AFNotificationContact contact = context as AFNotificationContact;
			AFNotificationContactTemplate template = context as AFNotificationContactTemplate;
			if (context != null && sub == null && template == null && contact == null)
				throw new ArgumentException(Properties.Resources.ERR_INVALID_DC_CONTEXT, nameof(context));

			AFDeliveryChannel dc = null;
			try
			{
				dc = CreateInstance() as AFDeliveryChannel;
				if (dc == null)
					dc = new AFDeliveryChannelStub(this.Name, new InvalidCastException());

				if (sub != null)
					dc.Initialize(sub, this, sub.ID, configString);
				else if (contact != null)
					dc.Initialize(contact, this, contact.ID, configString);
				else if (template != null)
					dc.Initialize(template, this, template.ID, configString);
				else
					dc.Initialize(contact, this, Guid.NewGuid(), configString);
			}
			catch (Exception ex)
			{
				// Wrap invalid delivery channel with a stub
				dc = new AFDeliveryChannelStub(this.Name, ex);
				if (sub != null)
					dc.Initialize(sub, this, sub.ID, configString);
				else if (contact != null)
					dc.Initialize(contact, this, contact.ID, configString);
				else if (template != null)
					dc.Initialize(template, this, template.ID, configString);
				else
					dc.Initialize(contact, this, Guid.NewGuid(), configString);
			}

			return dc;
		}


		/// <summary>
		/// Creates an instance of the <see cref="AFTimeRule"/> object.
		/// This should be used when <see cref="AFPlugIn.Identity">AFPlugIn.Identity == AFIdentity.PlugInTimeRule</see>.
		/// </summary>
		/// <param name="context">An optional <see cref="AFAnalysis"/> or <see cref="AFAnalysisTemplate"/> to use as context.  May be null.</param>
		/// <param name="configString">Configuration string passed to the time rule constructor.  May be null.</param>
		/// <returns>An instance of the <see cref="AFTimeRule"/> object.</returns>
		public AFTimeRule CreateTimeRuleInstance(AFObject context, string configString)
		{
			if (Identity != AFIdentity.PlugInTimeRule)
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PLUGIN_TYPE, AFIdentity.TimeRule, Identity));

			AFAnalysis analysis = context as AFAnalysis;
			AFAnalysisTemplate analysisTemplate = context as AFAnalysisTemplate;
			if (context != null && analysisTemplate == null && analysis == null)
				throw new ArgumentException(Properties.Resources.ERR_INVALID_TR_CONTEXT, nameof(context));

			AFTimeRule tr = null;
			try
			{
				tr = CreateInstance() as AFTimeRule;
				if (tr == null)
					tr = new AFTimeRuleStub(this.Name, new InvalidCastException());
				tr.Initialize(analysisTemplate, analysis, this, configString);
			}
			catch (Exception ex)
			{
				// Wrap invalid Time Rules with a stub
				tr = new AFTimeRuleStub(this.Name, ex);
				tr.Initialize(analysisTemplate, analysis, this, configString);
			}

			return tr;
		}

		/// <summary>
		/// Creates an instance of the <see cref="AFAnalysisRule"/> object.
		/// This should be used when <see cref="AFPlugIn.Identity">AFPlugIn.Identity == AFIdentity.PlugInAnalysisRule</see>.
		/// </summary>
		/// <param name="context">An optional <see cref="AFAnalysis"/> or <see cref="AFAnalysisTemplate"/> to use as context.  May be null.</param>
		/// <param name="configString">Configuration string passed to the analysis rule constructor.  May be null.</param>
		/// <returns>An instance of the <see cref="AFAnalysisRule"/> object.</returns>
		public AFAnalysisRule CreateAnalysisRuleInstance(AFObject context, string configString)
		{
			return CreateAnalysisRuleInstance(null, context, null, NewGuid(AFIdentity.AnalysisRule), configString);
		}

		/// <summary>
		/// Creates an instance of a Windows Form class based on the class's System.Type type.
		/// </summary>
		/// <remarks>
		/// Windows Form classes derived from <see cref="AFPlugIn"/> must have two constructor method signatures: <br/>
		/// - Public, parameterless (no arguments) constructor, and <br/>
		/// - Public with 2 arguments: readOnly of type Boolean and the dataSource (<see cref="AFDataReference"/>, <see cref="AFAnalysisRule"/>, or <see cref="AFTimeRule"/>) based on the plug-in <see cref="AFPlugIn.Identity">Identity</see>.
		/// </remarks>
		/// <param name="type">System.Type of the form.</param>
		/// <param name="plugIn">Arguments for the 2nd constructor of the form.  May be null.</param>
		/// <param name="readOnly">Determines if the form is created in read-only mode.</param>
		/// <returns>An instance of the form</returns>
		public Form CreateFormInstance(Type type, object plugIn, bool readOnly)
		{
			if (type == null)
				return null;

			Form form = null;
			try
			{
				Assembly assembly = PlugInAssembly;
				// Compatibility version 1 forms are built through a wrapper in the legacy modeling
				// assembly, which takes the type itself as its first argument. A missing wrapper
				// type gives null rather than an error.
				if (CompatibilityVersion == 1)
				{
					object[] constructorArgs = new object[] { type, plugIn, readOnly };
					Type wrapperType = CompatibilityAssemblyV1.GetType("OSIsoft.PI.Modeling.AFPlugInEditorWrapper");
					if (wrapperType == null)
						return null;
					form = wrapperType.GetMethod("CreateFormInstance").Invoke(null, constructorArgs) as Form;
				}
				else
				{
					object[] constructorArgs = new object[] { plugIn, readOnly };
					form = type.Assembly.CreateInstance(type.FullName, true, BindingFlags.CreateInstance, null, constructorArgs, null, null) as Form;
				}
			}
			catch (TargetInvocationException exc)
			{
				// The constructor's own exception is rethrown as-is instead of the reflection
				// wrapper. Unlike the handler below, no plug-in name is added to the message.
				throw exc.InnerException;
			}
			catch (MissingMemberException exc)
			{
				throw new InvalidProgramException(AFSupport.FormatString(Properties.Resources.ERR_PLUGIN_CTOR_MISSING, this.Name), exc);
			}
			catch (Exception exc)
			{
				// The messages of every nested inner exception are chained with "\n>> " so the
				// full cause appears in one message.
				string message = exc.Message;
				while (exc.InnerException != null)
				{
					exc = exc.InnerException;
					message += "\n>> " + exc.Message;
				}
				throw new InvalidProgramException(AFSupport.FormatString(Properties.Resources.ERR_FAILED_LOADING_PLUGIN, Name, message));
			}

			return form;
		}

		/// <summary>
		/// Creates an instance of a Windows Form class based on the class's System.Type type.
		/// </summary>
		/// <remarks>
		/// Windows Form classes derived from <see cref="AFPlugIn"/> must have two constructor method signatures: <br/>
		/// - Public, parameterless (no arguments) constructor, and <br/>
		/// - Public with 2 arguments: readOnly of type Boolean and the dataSource (<see cref="AFDataReference"/>, <see cref="AFAnalysisRule"/>, or <see cref="AFTimeRule"/>) based on the plug-in <see cref="AFPlugIn.Identity">Identity</see>.
		/// </remarks>
		/// <param name="type">System.Type of the form.</param>
		/// <param name="plugIn">Arguments for the 2nd constructor of the form.  May be null.</param>
		/// <param name="readOnly">Determines if the form is created in read-only mode.</param>
		/// <param name="context">AFObject associated with the plug-in.  May be null.</param>
		/// <param name="value">The attribute's data value that is being drawn.  May be null.</param>
		/// <returns>An instance of the form</returns>
		public Form CreateValueFormInstance(Type type, object plugIn, bool readOnly, object context, object value)
		{
			if (type == null)
				return null;

			Form form = null;
			try
			{
				Assembly assembly = PlugInAssembly;
				if (CompatibilityVersion == 1)
				{
					object[] constructorArgs = new object[] { type, plugIn, readOnly, context, value };
					Type wrapperType = CompatibilityAssemblyV1.GetType("OSIsoft.PI.Modeling.AFPlugInEditorWrapper");
					if (wrapperType == null)
						return null;
					form = wrapperType.GetMethod("CreateValueFormInstance").Invoke(null, constructorArgs) as Form;
				}
				else
				{
					object[] constructorArgs = new object[] { plugIn, readOnly, context, value };
					form = type.Assembly.CreateInstance(type.FullName, true, BindingFlags.CreateInstance, null, constructorArgs, null, null) as Form;
				}
			}
			catch (TargetInvocationException exc)
			{
				throw exc.InnerException;
			}
			catch (MissingMemberException exc)
			{
				throw new InvalidProgramException(AFSupport.FormatString(Properties.Resources.ERR_PLUGIN_CTOR_MISSING, this.Name), exc);
			}
			catch (Exception exc)
			{
				string message = exc.Message;
				while (exc.InnerException != null)
				{
					exc = exc.InnerException;
					message += "\n>> " + exc.Message;
				}
				throw new InvalidProgramException(AFSupport.FormatString(Properties.Resources.ERR_FAILED_LOADING_PLUGIN, Name, message));
			}

			return form;
		}

		/// <summary>
		/// Returns if the specified Type uses a System.Windows.Result.Control object.
		/// </summary>
		/// <param name="type"></param>
		public static bool UsesAControl(Type type)
		{
			if (type == null)
				return false;

			return (typeof(Control).IsAssignableFrom(type) && !typeof(Form).IsAssignableFrom(type));
		}

		/// <summary>
		/// Creates an instance of a System.Windows.Forms.Control class based on the class's System.Type type.
		/// </summary>
		/// <remarks>
		/// System.Windows.Forms.Control classes derived from <see cref="AFPlugIn"/> must have two constructor with parameter signatures.<br/>
		/// - The first signature is the public, parameterless (no arguments) constructor, and <br/>
		/// - The second signature is the public constructor with 1 argument: readOnly of type Boolean
		/// </remarks>
		/// <param name="type">System.Type of the control.</param>
		/// <param name="plugIn">Arguments for the 2nd constructor of the control.  May be null.</param>
		/// <param name="readOnly">Determines if the control is created in read-only mode.</param>
		/// <returns>An instance of the control</returns>
		public Control CreateControlInstance(Type type, object plugIn, bool readOnly)
		{
			if (CompatibilityVersion == 1)
				return null;		// V1.5 did not support controls
			if (!UsesAControl(type))
				return null;		// if the control is really a form, use CreatePlugInUI

			if (type == null)
				return null;		// shouldn't happen, but lets be fully coded

			Control control = null;
			try
			{
				object[] constructorArgs = new object[] { plugIn, readOnly };
				control = type.Assembly.CreateInstance(type.FullName, true, BindingFlags.CreateInstance, null, constructorArgs, null, null) as Control;
			}
			catch (Exception)
			{
				// try to create a PIANO plug-in
				control = CreatePianoControlInstance(type, plugIn);
				if (control != null)
					return control;

				// try to create a plug-in without the readOnly parameter
				control = CreateNonReadOnlyControlInstance(type, plugIn);
				if (control != null)
					return control;

				throw;
			}

			return control;
		}

		private static Control CreateNonReadOnlyControlInstance(Type type, object plugIn)
		{
			Control control = null;
			try
			{
				object[] constructorArgs = new object[] { plugIn };
				control = type.Assembly.CreateInstance(type.FullName, true, BindingFlags.CreateInstance, null, constructorArgs, null, null) as Control;
			}
			catch (Exception exc)
			{
				if (exc.InnerException != null)
					throw exc.InnerException;
			}
			return control;
		}

		private static Control CreatePianoControlInstance(Type type, object plugIn)
		{
			if (type == null || plugIn == null)
				return null;

			Control control = null;
			try
			{
				// Get constructors
				var ctors = type.GetConstructors();
				if (ctors != null && ctors.Length > 0)
				{
					// Get AR & T
					object obj = GetAnalysisRuleAndTarget(type, plugIn);
					if (obj != null)
					{
						object[] constructorArgs = new object[] { obj };
						control = type.Assembly.CreateInstance(type.FullName, true, BindingFlags.CreateInstance, null, constructorArgs, null, null) as Control;
					}
				}
			}
			catch (Exception exc)
			{
				if (exc.InnerException != null)
					throw exc.InnerException;
			}

			return control;
		}

		private static object GetAnalysisRuleAndTarget(Type type, object plugIn)
		{
			if (type == null || plugIn == null)
				return null;


			object obj = null;
			try
			{
				// Get constructors
				var ctors = type.GetConstructors();
				if (ctors != null && ctors.Length > 0)
				{
					// The first one-parameter constructor whose parameter type can be created and
					// exposes both "AnalysisRule" and "Target" properties wins. All failures are
					// swallowed, which produces null.
					foreach (var ctor in ctors)
					{
						// Get parameters
						var ctorParams = ctor.GetParameters();
						if (ctorParams != null && ctorParams.Length == 1)
						{
							Type commonViewViewModelType = ctorParams[0].ParameterType;
							if (commonViewViewModelType != null)
							{
								var vm = commonViewViewModelType.Assembly.CreateInstance(commonViewViewModelType.FullName, true, BindingFlags.CreateInstance, null, null, null, null);
								if (vm != null)
								{
									Type vmType = vm.GetType();
									var analysisRuleProp = vmType.GetProperty(AnalysisRulePropertyName);
									if (analysisRuleProp != null)
									{
										analysisRuleProp.SetValue(vm, plugIn, null);
										var dataObjectProp = vmType.GetProperty(TargetPropertyName);
										if (dataObjectProp != null)
										{
											object target = FindTarget(plugIn as AFAnalysisRule);
											dataObjectProp.SetValue(vm, target, null);
											obj = vm;
											break;
										}
									}
								}
							}
						}
					}
				}
			}
			catch { }

			return obj;
		}

		private static object FindTarget(AFAnalysisRule analysisRule)
		{
			if (analysisRule == null)
				return null;

			AFAnalysis analysis = analysisRule.Analysis;
			if (analysis != null)
				return analysis.Target;

			return null;
		}

		/// <summary>
		/// Methods used to validate names before setting
		/// </summary>
		protected override void ValidateNameInParentCollection(string newName)
		{
		}

		/// <summary>
		/// Methods used to change the name of the object in its parent collection
		/// </summary>
		protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
		{
			AFPlugIns plugins = ParentCollection<AFPlugIns>();
			if (plugins != null)
				plugins.ChangeItemName(this, newName);
		}

		private string TypeName { get; set; }

		private string AssemblyName
		{
			get
			{
				if (PISystem != null)
				{
					PISystem.AFPlugInAssemblyInfo info = PISystem.GetPlugInAssemblyInfo(this.AssemblyID);
					if (info != null)
						return info.AssemblyName;
				}
				return string.Empty;
			}
		}

		private DataReferenceSource _dataReferenceSource;
		internal OSIsoft.AF.Data.DataReferenceSource DataSource
		{
			get
			{
				// Built outside the lock, so two racing threads may each construct one, but only
				// the first one stored is kept and returned.
				if (_dataReferenceSource == null)
				{
					DataReferenceSource temp = new DataReferenceSource(this);
					lock (_lock)
					{
						if (_dataReferenceSource == null)
							_dataReferenceSource = temp;
					}
				}
				return _dataReferenceSource;
			}
		}

		internal bool UsesInternalAFValue { [DebuggerStepThrough] get { return ((_plugInFlags & AFRegisterPlugIn.PlugInFlags.UsesInternalAFValue) != 0); } }
		internal bool IsModelAnalysisRule { [DebuggerStepThrough] get { return ((_plugInFlags & AFRegisterPlugIn.PlugInFlags.IsModelAnalysisRule) != 0); } }
		internal bool SupportsChildRules { [DebuggerStepThrough] get { return ((_plugInFlags & AFRegisterPlugIn.PlugInFlags.SupportsChildRules) != 0); } }

		/// <summary>
		/// Caches the reflected member once per plug-in, so the first data reference passed in
		/// fixes the result for all later calls. A null argument leaves the cache empty and returns
		/// null.
		/// </summary>
		internal PropertyInfo ReflectedRawPIPoint(AFDataReference dataReference)
		{
			PropertyInfo result = _piRawPIPoint;
			if (result == null)
			{
				lock (_lock)
				{
					if (_piRawPIPoint == null && dataReference != null)
					{
						_piRawPIPoint = dataReference.GetType().GetProperty("RawPIPoint");
					}
				}
				result = _piRawPIPoint;
			}
			return result;
		}

		internal MethodInfo ReflectedRawPIPointPath(AFDataReference dataReference)
		{
			MethodInfo result = _miRawPIPointPath;
			if (result == null)
			{
				lock (_lock)
				{
					if (_miRawPIPointPath == null && dataReference != null)
					{
						_miRawPIPointPath = dataReference.GetType().GetMethod("RawPIPointPath");
					}
				}
				result = _miRawPIPointPath;
			}
			return result;
		}

		internal PropertyInfo ReflectedTimeMethod(AFDataReference dataReference)
		{
			PropertyInfo result = _piTimeMethod;
			if (result == null)
			{
				lock (_lock)
				{
					if ((_piTimeMethod == null) && (dataReference != null))
					{
						_piTimeMethod = dataReference.GetType().GetProperty("TimeMethod", BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty);
					}
				}
				result = _piTimeMethod;
			}
			return result;
		}

		Assembly _assembly;

		private object CreateInstance()
		{
			object instance = null;
			try
			{
				Assembly assembly = PlugInAssembly;
				if (CompatibilityVersion == 1)
				{
					// Version 1 plug-ins are not instantiated directly; a wrapper from the legacy
					// assembly receives the plug-in's name, description, assembly and type name.
					// Identities other than analysis and time rules get the data reference
					// wrapper.
					string fullTypeName;
					switch (Identity)
					{
						case AFIdentity.PlugInAnalysisRule:
							fullTypeName = "OSIsoft.PI.Modeling.AFAnalysisRuleWrapper";
							break;
						case AFIdentity.PlugInTimeRule:
							fullTypeName = "OSIsoft.PI.Modeling.AFTimeRuleWrapper";
							break;
						default:
							fullTypeName = "OSIsoft.PI.Modeling.AFDataReferenceWrapper";
							break;
					}
					object[] constructorArgs = { Name, Description, assembly, TypeName };
					instance = CompatibilityAssemblyV1.CreateInstance(fullTypeName, true, BindingFlags.CreateInstance, null, constructorArgs, null, null);
				}
				else if (assembly != null)
				{
					instance = assembly.CreateInstance(TypeName, true, BindingFlags.CreateInstance, null, null, null, null);
				}

				// A null instance from either branch becomes an ArgumentException. The general
				// handler below then turns it into InvalidProgramException.
				if (instance == null)
					throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_PLUGIN_TYPE_NOTFOUND, TypeName));
			}
			catch (TargetInvocationException exc)
			{
				throw exc.InnerException;
			}
			catch (MissingMemberException exc)
			{
				throw new InvalidProgramException(AFSupport.FormatString(Properties.Resources.ERR_PLUGIN_CTOR_MISSING, this.Name), exc);
			}
			catch (Exception exc)
			{
				string message = exc.Message;
				while (exc.InnerException != null)
				{
					exc = exc.InnerException;
					message += "\n>> " + exc.Message;
				}
				throw new InvalidProgramException(AFSupport.FormatString(Properties.Resources.ERR_FAILED_LOADING_PLUGIN, Name, message));
			}

			return instance;
		}

		internal MethodInfo GetMethod(string methodName, BindingFlags flags = BindingFlags.Public | BindingFlags.Static)
		{
			MethodInfo mi = null;
			try
			{
				Assembly assembly = PlugInAssembly;
				if (assembly != null)
				{
					Type type = assembly.GetType(TypeName);
					if (type == null)
						throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_PLUGIN_TYPE_NOTFOUND, TypeName));

					mi = type.GetMethod(methodName, flags);
				}
			}
			catch (Exception exc)
			{
				string message = exc.Message;
				while (exc.InnerException != null)
				{
					exc = exc.InnerException;
					message += "\n>> " + exc.Message;
				}
				throw new InvalidProgramException(AFSupport.FormatString(Properties.Resources.ERR_FAILED_LOADING_PLUGIN, this.Name, message));
			}

			return mi;
		}

		internal object CallMethod(MethodInfo method, object[] parameters = null)
		{
			object res = null;
			try
			{
				if (method != null)
					res = method.Invoke(null, parameters);
			}
			catch (TargetInvocationException exc)
			{
				throw exc.InnerException;
			}
			catch (Exception exc)
			{
				string message = exc.Message;
				while (exc.InnerException != null)
				{
					exc = exc.InnerException;
					message += "\n>> " + exc.Message;
				}
				throw new InvalidProgramException(AFSupport.FormatString(Properties.Resources.ERR_FAILED_LOADING_PLUGIN, this.Name, message));
			}
			return res;
		}

		internal AFAnalysisRule CreateAnalysisRuleInstance(AFAnalysisRules parentCollection, AFObject context, AFAnalysisRule arTemplate, Guid id, string configString)
		{
			if (Identity != AFIdentity.PlugInAnalysisRule)
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PLUGIN_TYPE, AFIdentity.AnalysisRule, Identity));

			var analysis = context as OSIsoft.AF.Analysis.AFAnalysis;
			var analysisTemplate = context as OSIsoft.AF.Analysis.AFAnalysisTemplate;
			if (context != null && analysisTemplate == null && analysis == null)
				throw new ArgumentException(Properties.Resources.ERR_INVALID_AR_CONTEXT, nameof(context));

			// If the template is null but the analysis is non-null, use the underlying template
			if (arTemplate == null && analysis != null && analysis.Template != null)
				arTemplate = analysis.Template.AnalysisRule;

			AFAnalysisRule analysisRule = null;
			try
			{
				analysisRule = CreateInstance() as AFAnalysisRule;
				if (analysisRule == null)
					analysisRule = new AFAnalysisRuleStub(this.Name, new InvalidCastException());

				analysisRule.Initialize(parentCollection, analysisTemplate, analysis, this, arTemplate, id, configString);
			}
			catch (Exception ex)
			{
				// Wrap invalid reference with a stub
				analysisRule = new AFAnalysisRuleStub(this.Name, ex);
				analysisRule.Initialize(parentCollection, analysisTemplate, analysis, this, arTemplate, id, configString);
			}

			return analysisRule;
		}

		string _assemblyKey;
		string _pluginKey;

		internal string AssemblyKey
		{
			get
			{
				if (string.IsNullOrEmpty(_assemblyKey))
				{
					// Computed once and then kept. A later change of Version does not refresh the
					// key while it is non-empty, but an empty Version leaves the field empty, so
					// the key is rebuilt on the next read.
					_assemblyKey = AssemblyID.ToString() + Version;
				}
				return _assemblyKey;
			}
		}

		internal string PlugInKey
		{
			get
			{
				if (string.IsNullOrEmpty(_pluginKey))
				{
					_pluginKey = ID.ToString() + Version;
				}
				return _pluginKey;
			}
		}

		private Assembly LoadedPlugInAssembly
		{
			get
			{
				if (_assembly != null)
				{
					return _assembly;
				}

				// Falls back to the process-wide cache when this instance has no assembly of its
				// own, and copies the hit into _assembly through the out parameter.
				var level = GetPluginVerifyLevel(PISystem);
				var info = new PlugInCacheInfo(this.AssemblyKey, level);
				lock (_loadedAssemblies)
				{
					if (_loadedAssemblies.TryGetValue(info, out _assembly))
					{
						return _assembly;
					}
				}

				return null;
			}
		}

		internal static AFVerifySignatureLevel GetPluginVerifyLevel(PISystem sys)
		{
			// AllowUnsigned and Default are both raised to RequireSigned, and so is a null system,
			// so this method never returns a level looser than RequireSigned. Only levels other
			// than those two are passed through unchanged.
			AFVerifySignatureLevel level = AFVerifySignatureLevel.RequireSigned;
			if (sys != null)
			{
				if (sys.PlugInVerifyLevel == AFVerifySignatureLevel.AllowUnsigned || sys.PlugInVerifyLevel == AFVerifySignatureLevel.Default)
				{
					level = AFVerifySignatureLevel.RequireSigned;
				}
				else
				{
					level = sys.PlugInVerifyLevel;
				}
			}
			return level;
		}

		private Assembly PlugInAssembly
		{
			get
			{
				// Double-checked: the cheap lookup holds the lock only briefly, and the lookup is
				// repeated inside it so two threads do not both resolve and load the same plug-in.
				if (LoadedPlugInAssembly == null)
				{
					lock (_loadedAssemblies)
					{
						if (LoadedPlugInAssembly == null)
						{

							bool exists = true;
							bool createFiles = false;
							bool isDefaultPath;

							bool deleteAfterLoad = false;
							string rootDir = string.Empty;

							// Resolves against the cache before any download; isDefaultPath tells
							// whether the hit came from the unversioned root, which is trusted
							// as-is, or from a versioned folder that still needs its file version
							// checked against the server's.
							string filePath = ResolvePlugInAssemblyPathImpl(null, AssemblyFileName, Version, AssemblyLoadProperties, false, out isDefaultPath);
							// If the file doesn't exist then we need to create it from the server.
							// If it does exist and is not the direct file path check the version and update if necessary.
							// The latter catches the scenario of a user uploading a new plug-in on the server.
							if (filePath == null)
							{
								createFiles = true;
							}
							else if (!isDefaultPath)
							{
								FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(filePath);
								// A versioned copy with no file version, or one older than the
								// server's version, is treated as stale and downloaded again; this
								// is how a newer package uploaded to the server reaches clients
								// that already cached an older one.
								if ((fvi.FileVersion == null) || (PlugInDirectoryNameComparer.Comparer.Compare(fvi.FileVersion, Version) < 0))
								{
									createFiles = true;
								}
							}

							// Create any missing support assemblies
							if (createFiles)
							{
								exists = CreateAssemblyFiles(out rootDir, out deleteAfterLoad);
								// After a download only the directory just written is searched
								// (defaultOnly is true), so a different copy elsewhere in the
								// cache cannot be picked up in place of the files just fetched.
								filePath = ResolvePlugInAssemblyPathImpl(rootDir, AssemblyFileName, Version, AssemblyLoadProperties, true, out isDefaultPath);
							}

							// Load the correct version of the main assembly and support assemblies
							if (exists && !string.IsNullOrEmpty(filePath))
							{
								// The signature is checked before either load path runs, so an
								// assembly that fails verification is never loaded, whether it
								// comes from the cache or from a fresh download.
								VerifyAssemblySignature(filePath);

								// Only the last fallback location is deleted after loading.
								// Loading from a byte array keeps no lock on the file, which is
								// what allows the directory to be removed. Any failure here is
								// swallowed and falls through to loading from the path.
								if (deleteAfterLoad)
								{
									// Load the assembly from memory so that the temporary directory can be deleted
									try
									{
										byte[] rawAssembly = File.ReadAllBytes(filePath);
										_assembly = Assembly.Load(rawAssembly);
										Directory.Delete(rootDir, true);
									}
									catch { }
								}

								{
									// Reached when the load from memory was skipped or failed. The
									// FileLoadException handler makes a single retry only while
									// the file still exists; if the file is gone, the exception is
									// rethrown to the caller.
									if (_assembly == null)
									{
										try
										{
											if (_assembly == null)
											{
												_assembly = Assembly.LoadFile(filePath);
											}
										}
										catch (FileLoadException exc)
										{
											if (File.Exists(filePath))
											{
												// Log the exception because this was unexpected and will probably not work
												if (OSIsoft.AF.Diagnostics.AFETWTrace.IsErrorEnabled)
													OSIsoft.AF.Diagnostics.AFETWTrace.WriteError(exc);

												_assembly = Assembly.LoadFile(filePath);
											}
											else
											{
												throw;
											}
										}
									}
								}

							}

							var level = GetPluginVerifyLevel(PISystem);

							if (_assembly != null)
							{
								// The cache key pairs the assembly key with the verify level, so
								// the same assembly loaded under a stricter level is looked up and
								// verified again rather than reused. Both checks run under the
								// lock on _loadedAssemblies, so Add is not reached twice for the
								// same key.
								_loadedAssemblies.Add(new PlugInCacheInfo(this.AssemblyKey, level), _assembly);
							}

							if (OSIsoft.AF.Diagnostics.AFETWTrace.IsCacheVerboseEnabled)
								OSIsoft.AF.Diagnostics.AFETWTrace.WritePlugIns(_assembly, this.AssemblyFileName, this.Version);

						}
					}
				}

				return _assembly;
			}
		}

		internal class PlugInCacheInfo
		{
			private string _assemblyKey;
			public string AssemblyKey { get { return _assemblyKey; } }

			private AFVerifySignatureLevel _pisystemverifysignaturelevel;
			public AFVerifySignatureLevel PISystemVerifySignatureLevel { get { return _pisystemverifysignaturelevel; } }

			internal PlugInCacheInfo(string assemblyKey, AFVerifySignatureLevel pisystemverifysignaturelevel)
			{
				this._assemblyKey = assemblyKey;
				this._pisystemverifysignaturelevel = pisystemverifysignaturelevel;
			}
		}

		internal class PlugInCacheInfoComparer : IEqualityComparer<PlugInCacheInfo>
		{
			public static PlugInCacheInfoComparer Instance { get; } = new PlugInCacheInfoComparer();

			private PlugInCacheInfoComparer() { }

			public bool Equals(PlugInCacheInfo x, PlugInCacheInfo y)
			{
				if (x == null)
				{
					return y == null;
				}
				else
				{
					if (y == null)
					{
						return false;
					}

					// The key compares case-insensitively, yet GetHashCode uses the case-sensitive
					// string hash. Equality and hashing therefore agree only when keys differ in
					// nothing but their letters' case, which here means for Guid plus version text
					// that differs at most in case.
					if (string.Equals(x.AssemblyKey, y.AssemblyKey, StringComparison.OrdinalIgnoreCase))
					{
						if (x.PISystemVerifySignatureLevel.Equals(y.PISystemVerifySignatureLevel))
						{
							return true;
						}
						else
							return false;
					}

					return false;
				}
			}

			public int GetHashCode(PlugInCacheInfo obj)
			{
				if (obj == null)
					throw new ArgumentNullException(nameof(obj), "GetHashCode PlugInCacheInfo is null");

				var hashKey = obj.AssemblyKey.GetHashCode();
				var hashVerify = obj.PISystemVerifySignatureLevel.GetHashCode();

				return AFSupport.CombineHashCodes(hashKey, hashVerify);
			}
		}

		private void VerifyAssemblySignature(string assemblyPath)
		{
			if (!AFSecurity.VerifySignature(assemblyPath, GetPluginVerifyLevel(PISystem), PISystem?.PlugInTrustedProviders))
			{
				throw new FileLoadException(OSIsoft.AF.Properties.Resources.ERR_INVALID_SIGNATURE, assemblyPath);
			}
		}

		private static Assembly _compatibilityAssemblyV1;

		private static Assembly CompatibilityAssemblyV1
		{
			get
			{
				if (_compatibilityAssemblyV1 == null)
				{
					_compatibilityAssemblyV1 = Assembly.Load("OSIsoft.PI.Modeling, Version=1.5.0.0, Culture=neutral, PublicKeyToken=6238be57836698e6");
				}
				return _compatibilityAssemblyV1;
			}
		}

		private bool CreateAssemblyFiles(out string rootDir, out bool deleteAfterLoad)
		{
			rootDir = null;
			deleteAfterLoad = false;

			if (PISystem == null)
				return false;

			dcAssembly[] dcItems;
			using (AFSerialProxy proxy = GetProxy(false))
			{
				dcItems = proxy.DownloadAssemblies(this.AssemblyID, this.Name);
			}

			if (dcItems != null && dcItems.Length > 0)
			{
				// Attempt to write
				rootDir = GetPlugInAssemblyDir(Version);
				// Write locations are tried in order: the versioned cache directory, then a random
				// folder under the user temp path, then a random folder under the cache's "Temp"
				// subdirectory. Only the last one sets deleteAfterLoad.
				if (CreateAssemblyFiles(rootDir, dcItems))
				{
					return true;
				}

				rootDir = Path.Combine(Path.GetTempPath(), Properties.NonTranslatable.FMT_PLUGINS_DIR, Path.GetRandomFileName());
				if (CreateAssemblyFiles(rootDir, dcItems))
				{
					return true;
				}

				// Attempt to write out of temp
				rootDir = Path.Combine(GetPlugInAssemblyDir("Temp"), Path.GetRandomFileName());
				if (CreateAssemblyFiles(rootDir, dcItems))
				{
					deleteAfterLoad = true;
					return true;
				}

				// Cleanup and fail
				try { Directory.Delete(rootDir, true); }
				catch { }

				return false;
			}

			return false;
		}

		private bool CreateAssemblyFiles(string rootDir, dcAssembly[] dcItems)
		{
			// Create directory if necessary
			try
			{
				if (!Directory.Exists(rootDir))
					Directory.CreateDirectory(rootDir);
			}
			catch (Exception exc)
			{
				if (OSIsoft.AF.Diagnostics.AFETWTrace.IsErrorEnabled)
					OSIsoft.AF.Diagnostics.AFETWTrace.WriteError(exc, true, Properties.Resources.ERR_CREATING_CACHED_PLUGIN, rootDir, exc.Message);
				return false;
			}

			foreach (dcAssembly data in dcItems)
			{
				string path = AssemblyFileName;
				int cnt = 0;
				// Each file is retried up to five times, 100 ms apart, for example while another
				// process briefly holds the file open; the fifth failure fails the whole set.
				while (true)
				{
					try
					{
						dcAssemblyHeader header = data.Header;
						string fileName = (string.IsNullOrEmpty(header.FileName)) ? AssemblyFileName : header.FileName;
						if (string.IsNullOrEmpty(header.DirectoryName))
						{
							path = Path.Combine(rootDir, fileName);
							// Each written path must resolve inside rootDir, so a header file or
							// directory name containing ".." or an absolute path aborts the whole
							// write instead of writing outside the cache.
							if (!IsPathUnderDirectory(rootDir, path))
								return false;
						}
						else
						{
							string dirPath = Path.Combine(rootDir, header.DirectoryName);
							path = Path.Combine(dirPath, fileName);
							if (!IsPathUnderDirectory(rootDir, path))
								return false;
							if (!Directory.Exists(dirPath))
								Directory.CreateDirectory(dirPath);
						}
						byte[] bytes = header.Data;
						using (FileStream fs = File.Open(path, FileMode.Create, FileAccess.Write, FileShare.None))
						{
							fs.Write(bytes, 0, bytes.Length);
						}

						// Make sure we write out assemblies with the correct timestamp because
						// we are doing time checks to ensure we are using the latest server version.
						FileInfo fi = new FileInfo(path);
						// A FileDate of MinValue falls back to the plug-in's AssemblyTime. Local
						// times are converted to UTC so the stored timestamp matches the UTC time
						// the server reports.
						fi.LastWriteTimeUtc = (header.FileDate == DateTime.MinValue) ? this.AssemblyTime.UtcTime :
							(header.FileDate.Kind == DateTimeKind.Local) ? header.FileDate.ToUniversalTime() : header.FileDate;
					}
					catch (Exception exc)
					{
						if (OSIsoft.AF.Diagnostics.AFETWTrace.IsErrorEnabled)
							OSIsoft.AF.Diagnostics.AFETWTrace.WriteError(exc, true, Properties.Resources.ERR_CREATING_CACHED_PLUGIN, path, exc.Message);

						cnt++;
						if (cnt >= 5)
							return false;
						System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(100));
						continue;
					}
					break;
				}
			}
			return true;
		}

		private static bool IsPathUnderDirectory(string rootDir, string path)
		{
			string root = Path.GetFullPath(rootDir);
			if (!root.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
				root += Path.DirectorySeparatorChar;
			// The separator appended to root stops a sibling folder from matching as a prefix. For
			// example, C:\a\plug passes under C:\a\plug\, but C:\a\plugX\f.dll does not.
			return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}
		#endregion

		#region [AFObject overrides]

		const string XML_DESCRIPTION_COL = "Description";
		const string XML_TYPENAME_COL = "TypeName";
		const string XML_COMPATIBILITYVERSION_COL = "CompatibilityVersion";
		const string XML_ASSEMBLYID_COL = "AssemblyID";
		const string XML_ASSEMBLYNAME_COL = "AssemblyName";
		const string XML_ASSEMBLYVERSION_COL = "AssemblyVersion";
		const string XML_ASSEMBLYTIME_COL = "AssemblyTime";
		const string XML_FILENAME_COL = "FileName";
		const string XML_SUPPORTASSEMBLY_COL = "SupportAssembly";
		const string XML_DIRECTORY_COL = "Directory";

		internal override AFIdentity StorageForIdentity { [DebuggerStepThrough] get { return _identity; } }
		internal override sealed AFName StorageForName { get; set; }
		internal override bool StorageForIsDeleted { get; set; }
		internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

		internal AFPlugIn(AFIdentity identity, Guid assemblyID, Guid id, string name, string typeName)
			: base(id)
		{
			this.StorageForName = AFName.Create(name);
			this._identity = identity;
			this.AssemblyID = assemblyID;
			this.TypeName = typeName;
		}

		internal AFPlugIn(AFIdentity identity, AFCollection parentCollection, Guid id, string name, bool inLoad)
			: base(parentCollection, id)
		{
			this.StorageForName = AFName.Create<AFPlugIn>(this, name, inLoad);
			this._identity = identity;
		}

		internal override void ExportStart(AFExportInfo exportInfo)
		{
			string xmlElementName = null;
			switch (Identity)
			{
				case AFIdentity.PlugInAnalysisRule:
					xmlElementName = "AFAnalysisRulePlugIn";
					break;
				case AFIdentity.PlugInDataReference:
					xmlElementName = "AFDataReferencePlugIn";
					break;
				case AFIdentity.PlugInDeliveryChannel:
					xmlElementName = "AFDeliveryChannelPlugIn";
					break;
				case AFIdentity.PlugInTimeRule:
					xmlElementName = "AFTimeRulePlugIn";
					break;
				default:
					xmlElementName = GetType().Name;
					break;
			}
			exportInfo.ExportStartElement(xmlElementName);
		}

		internal override void ExportCore(AFExportInfo exportInfo)
		{
			base.ExportCore(exportInfo);
			bool forceIt = exportInfo.DefaultValues;
			if (!string.IsNullOrEmpty(Description) || forceIt)
				exportInfo.ExportStringValue(AFPlugIn.XML_DESCRIPTION_COL, Description);
			if (!string.IsNullOrEmpty(TypeName) || forceIt)
				exportInfo.ExportStringValue(AFPlugIn.XML_TYPENAME_COL, TypeName);
			exportInfo.WriteElementInteger(AFPlugIn.XML_COMPATIBILITYVERSION_COL, CompatibilityVersion);
			if (AssemblyID != Guid.Empty || forceIt)
				exportInfo.ExportStringValue(AFPlugIn.XML_ASSEMBLYID_COL, XmlConvert.ToString(AssemblyID));
			if (!string.IsNullOrEmpty(AssemblyName) || forceIt)
				exportInfo.ExportStringValue(AFPlugIn.XML_ASSEMBLYNAME_COL, AssemblyName);
			if (!string.IsNullOrEmpty(Version) || forceIt)
				exportInfo.ExportStringValue(AFPlugIn.XML_ASSEMBLYVERSION_COL, Version);
			if (!AssemblyTime.IsEmpty || forceIt)
				exportInfo.WriteElementDateTime(AFPlugIn.XML_ASSEMBLYTIME_COL, AssemblyTime, PISystem?.ServerTimeZone);
			if (!string.IsNullOrEmpty(AssemblyFileName) || forceIt)
				exportInfo.ExportStringValue(AFPlugIn.XML_FILENAME_COL, AssemblyFileName);
		}

		internal override void ExportChildren(AFExportInfo exportInfo)
		{
			base.ExportChildren(exportInfo);
			if (!exportInfo.NoReferences)
			{
				foreach (SupportAssembly subPlugIn in this.SupportAssemblies)
				{
					exportInfo.ExportStartElement(AFPlugIn.XML_SUPPORTASSEMBLY_COL);
					try
					{
						exportInfo.ExportStringValue(AFPlugIn.XML_DIRECTORY_COL, subPlugIn.Directory);
						exportInfo.ExportStringValue(AFPlugIn.XML_FILENAME_COL, subPlugIn.FileName);
						exportInfo.WriteElementDateTime(AFPlugIn.XML_ASSEMBLYTIME_COL, subPlugIn.AssemblyTime, PISystem?.ServerTimeZone);
					}
					finally
					{
						exportInfo.ExportEndElement();
					}
				}
			}
		}

		internal override void ExportReference(AFExportInfo exportInfo)
		{
			if (exportInfo.UseXML)
			{
				string xmlElementName = this.GetType().Name;
				if (exportInfo.UniqueID)
				{
					exportInfo.ExportStartElement(xmlElementName);
					exportInfo.WriteAttributeID(this.ID);
					exportInfo.ExportValue(MyName);
					exportInfo.ExportEndElement();
				}
				else
				{
					exportInfo.ExportStringValue(xmlElementName, MyName);
				}
			}
		}
		#endregion

		#region [Obsolete methods]
		/// <summary>
		/// Creates an instance of the AFPlugIn PlugIn class.  
		/// The type of object is determined based on the Identity of the AFPlugIn
		/// </summary>
		/// <param name="context">An optional AFAttribute to use as context.  May be null.</param>
		/// <returns>An instance of the plug-in.</returns>
		[Browsable(false)]
		[Obsolete("Replace with 'CreateDataReferenceInstance()', 'CreateTimeRuleInstance()', or 'CreateAnalysisRuleInstance()'.")]
		public object CreateInstance(object context)
		{
			switch (this.Identity)
			{
				case AFIdentity.PlugInTimeRule:
					return CreateTimeRuleInstance(context as AFObject, null);
				case AFIdentity.PlugInAnalysisRule:
					return CreateAnalysisRuleInstance(context as AFObject, null);
				case AFIdentity.PlugInDeliveryChannel:
					return CreateDeliveryChannelInstance(context as AFObject, null);
				default:
					return CreateDataReferenceInstance(context as AFObject, null);
			}
		}
		#endregion

		#region [Upload Assembly Section]
		internal static int UploadFile(PISystem system, string filePath, bool force)
		{
			if (OSIsoft.AF.Diagnostics.AFETWTrace.IsServerEnabled)
				OSIsoft.AF.Diagnostics.AFETWTrace.Write(Properties.NonTranslatable.ETW_UPLOAD_PLUGIN_ASSEMBLY, filePath, force);

			// A registration file is tried first. A negative result means the path is not a
			// registration file, so it is uploaded as a plug-in assembly instead.
			int result = ProcessRegFile(system, filePath, force);
			if (result < 0)
			{
				result = UploadAssembly(system, filePath, force);
			}

			if (OSIsoft.AF.Diagnostics.AFETWTrace.IsServerEnabled)
				OSIsoft.AF.Diagnostics.AFETWTrace.Write(Properties.NonTranslatable.ETW_UPLOAD_PLUGIN_ASSEMBLY_RETURN, result);

			return result;
		}

		private static int ProcessRegFile(PISystem system, string filePath, bool force)
		{
			AFRegisterPlugIn.RegFileInfo regFile = AFRegisterPlugIn.GetRegFileInfo(filePath);
			if (null == regFile)
				return -1;

			dcAssembly dcAssembly = new dcAssembly(regFile.AssemblyInfo);
			if (!force)
			{
				SupportAssembly info = system.GetPlugInAssemblyInfo(regFile.AssemblyInfo.FileName, regFile.AssemblyInfo.DirectoryName);
				if (info != SupportAssembly.Empty)
				{
					CheckVersion(regFile.AssemblyInfo.DirectoryName, regFile.AssemblyInfo.FileName, info.Version, regFile.AssemblyInfo.Version,
						(DateTime)info.AssemblyTime.UtcTime, regFile.AssemblyInfo.FileDate);
				}
			}

			int plugInCount = 0;
			foreach (AFRegisterPlugIn.PlugInInfo plugInInfo in regFile.PlugIns)
			{
				AFObject.ValidateString(filePath, "PlugInName", plugInInfo.Name, 260, false);
				AFObject.ValidateString(filePath, "PlugInDescription", plugInInfo.Description, 1000, false);
				AFObject.ValidateString(filePath, "PlugInType", plugInInfo.TypeName, 255, false);
				dcAssemblyPlugIn desc = new dcAssemblyPlugIn(plugInInfo);
				dcAssembly.PlugInList.Add(desc);
				plugInCount++;
			}

			foreach (AFRegisterPlugIn.AssemblyInfo subItm in regFile.ChildAssemblies)
			{
				dcAssembly subDcAssembly = new dcAssembly(subItm);
				if (!force)
				{
					// The version check for child assemblies looks up the main assembly's entry
					// and compares against its version and date, not the child's own entry.
					SupportAssembly info = system.GetPlugInAssemblyInfo(regFile.AssemblyInfo.FileName, regFile.AssemblyInfo.DirectoryName);
					if (info != SupportAssembly.Empty)
					{
						CheckVersion(subItm.DirectoryName, subItm.FileName, info.Version, regFile.AssemblyInfo.Version,
							(DateTime)info.AssemblyTime.UtcTime, regFile.AssemblyInfo.FileDate);
					}
				}
				// Upload the child assemly first
				using (var proxy = system.GetPrimaryProxyForEditOperation("ProcessRegFile"))
				{
					proxy.UploadAssembly(subDcAssembly);
				}
			}

			dcAssembly.PlugIns = dcAssembly.PlugInList.ToArray();

			using (var proxy = system.GetPrimaryProxyForEditOperation("ProcessRegFile"))
			{
				proxy.UploadAssembly(dcAssembly);
			}

			foreach (AFRegisterPlugIn.AssemblyInfo subItm in regFile.SupportAssemblies)
			{
				// Support assemblies are linked to the main assembly's ID as their owner.
				dcAssembly subDcAssembly = new dcAssembly(subItm, regFile.AssemblyInfo.AssemblyID);
				if (!force)
				{
					SupportAssembly info = system.GetPlugInAssemblyInfo(subItm.FileName, subItm.DirectoryName);
					if (info != SupportAssembly.Empty)
					{
						CheckVersion(subItm.DirectoryName, subItm.FileName, info.Version, regFile.AssemblyInfo.Version,
							(DateTime)info.AssemblyTime.UtcTime, regFile.AssemblyInfo.FileDate);
					}
				}
				using (var proxy = system.GetPrimaryProxyForEditOperation("ProcessRegFile"))
				{
					proxy.UploadAssembly(subDcAssembly);
				}
			}

			return plugInCount;
		}

		private static int UploadAssembly(PISystem system, string assemblyFile, bool force)
		{
			// Register the manifest for the plug-in
			string assemblyName, description, version, fileName, directoryName, typeName, msg;
			Guid packageID;
			DateTime fileDate;
			LoadProperties loadProps;
			byte[] data;
			Exception ex;
			Assembly assembly = AFRegisterPlugIn.GetAssemblyInfo(assemblyFile, null, out packageID, out assemblyName, out description,
				out version, out fileName, out directoryName, out fileDate, out loadProps, out data, out ex);

			// Verify just the assembly information
			AFObject.ValidateString(assemblyFile, AFPlugIn.XML_ASSEMBLYNAME_COL, assemblyName, 260, false);
			AFObject.ValidateString(assemblyFile, "AssemblyDescription", description, 1000, false);
			AFObject.ValidateString(assemblyFile, AFPlugIn.XML_ASSEMBLYVERSION_COL, version, 255, false);
			AFObject.ValidateString(assemblyFile, "AssemblyFileName", fileName, 255, false);

			// Create dc structure
			dcAssembly dcAssembly = new dcAssembly();
			dcAssembly.Header = new dcAssemblyHeader();
			dcAssembly.Header.ID = packageID;
			dcAssembly.Header.Name = assemblyName;
			dcAssembly.Header.Description = description;
			dcAssembly.Header.Version = version;
			dcAssembly.Header.FileName = fileName;
			dcAssembly.Header.FileDate = fileDate;
			dcAssembly.Header.DirectoryName = directoryName;
			dcAssembly.Header.AssemblyLoadProperties = loadProps;
			dcAssembly.Header.Data = data;
			// Starts at 2 and is lowered to the smallest SDK version declared by any plug-in type,
			// so the package records the oldest compatibility level it needs.
			dcAssembly.Header.SDKVersion = 2;

			if (!force)
			{
				SupportAssembly info = system.GetPlugInAssemblyInfo(fileName, directoryName);
				if (info != SupportAssembly.Empty)
				{
					CheckVersion(String.Empty, Path.GetFileName(assemblyFile), info.Version, version, info.AssemblyTime.UtcTime, fileDate);
				}
				else
				{
					// Let's see if this ID is already taken by another assembly
					PISystem.AFPlugInAssemblyInfo dup = system.GetPlugInAssemblyInfo(packageID);
					// With no existing entry for this file and directory, a package ID already
					// held by another file is refused unless force is set.
					if (dup != null)
					{
						msg = AFSupport.FormatString(Properties.Resources.ERR_PLUGIN_ASSEMBLY_DEFINED_BY_ANOTHER_ASSEMBLY,
							fileName, dup.FileName, assemblyFile);
						throw new InvalidProgramException(msg);
					}
				}
			}

			// Add plug-in entries
			Type[] types = AFRegisterPlugIn.GetAssemblyTypes(assembly);
			int plugInCount = 0;
			if (types != null && types.Length > 0)
			{
				Exception innerException = null;

				foreach (Type type in types)
				{
					try
					{
						if (type != null)
						{
							if (AFRegisterPlugIn.GetPlugInInfo(type, out PlugInType pluginType, out int sdkVersion, out Guid plugInID, out string plugInName, out description, out typeName, out AFRegisterPlugIn.PlugInFlags flags))
							{
								try
								{
									AFObject.ValidateString(assemblyName, "PlugInName", plugInName, 260, false);
									AFObject.ValidateString(assemblyName, "PlugInDescription", description, 1000, false);
									AFObject.ValidateString(assemblyName, "PlugInType", typeName, 255, false);
								}
								catch (Exception localEx)
								{
									// Field validation errors are saved before rethrowing, so the
									// catch below only logs them and the check after it aborts the
									// whole upload. Other per-type errors are logged and that type
									// is skipped.
									innerException = localEx;
									throw;
								}

								ValidatePlugIn(system, packageID, assemblyFile, pluginType, plugInID, plugInName, ref innerException);

								// Reset the SDK compatibility version (lowest attribute needed)
								if (sdkVersion < dcAssembly.Header.SDKVersion)
									dcAssembly.Header.SDKVersion = sdkVersion;

								dcAssemblyPlugIn subAsm = new dcAssemblyPlugIn();
								subAsm.Type = (byte)pluginType;
								subAsm.ID = plugInID;
								subAsm.Name = plugInName;
								subAsm.Description = description;
								subAsm.TypeName = typeName;
								subAsm.Flags = (int)flags;
								dcAssembly.PlugInList.Add(subAsm);

								plugInCount++;
							}
						}
					}
					catch (Exception exc)
					{
						if (OSIsoft.AF.Diagnostics.AFETWTrace.IsErrorEnabled)
							OSIsoft.AF.Diagnostics.AFETWTrace.WriteError(exc, true, Properties.Resources.ERR_PLUGIN_LOAD, type.FullName, exc.Message);
					}


					if (innerException != null)
					{
						// The upload stops at the first type that failed validation; nothing has
						// been sent to the server by then.
						throw innerException;
					}
				}
			}

			// Multi-plug-in assemblies must upload everything in one chunk.
			if (plugInCount > 0)
			{
				dcAssembly.PlugIns = dcAssembly.PlugInList.ToArray();

				using (var proxy = system.GetPrimaryProxyForEditOperation("UploadAssembly"))
				{
					proxy.UploadAssembly(dcAssembly);
				}
			}

			return plugInCount;
		}

		private static void ValidatePlugIn(PISystem system, Guid assemblyID, string assemblyFile, PlugInType pluginType, Guid plugInID, string name, ref Exception ex)
		{
			// Searches the four collections in order by ID, falling back to name only within the
			// collection of the incoming type. plugInType records which collection produced the
			// match.
			AFPlugIn.PlugInType plugInType = AFPlugIn.PlugInType.DataReference;
			AFPlugIn plugInByGuid = system.DataReferencePlugIns[plugInID];
			if (pluginType == PlugInType.DataReference &&
			plugInByGuid == null)
			{
				plugInByGuid = system.DataReferencePlugIns[name];
			}

			if (plugInByGuid == null)
			{
				plugInType = AFPlugIn.PlugInType.AnalysisRule;
				plugInByGuid = system.AnalysisRulePlugIns[plugInID];
				if (pluginType == PlugInType.AnalysisRule &&
				plugInByGuid == null)
				{
					plugInByGuid = system.AnalysisRulePlugIns[name];
				}
			}

			if (plugInByGuid == null)
			{
				plugInType = AFPlugIn.PlugInType.TimeRule;
				plugInByGuid = system.TimeRulePlugIns[plugInID];
				if (pluginType == PlugInType.TimeRule &&
				plugInByGuid == null)
				{
					plugInByGuid = system.TimeRulePlugIns[name];
				}
			}

			if (plugInByGuid == null)
			{
				plugInType = AFPlugIn.PlugInType.DeliveryChannel;
				plugInByGuid = system.DeliveryChannelPlugIns[plugInID];
				if (pluginType == PlugInType.DeliveryChannel &&
				plugInByGuid == null)
				{
					plugInByGuid = system.DeliveryChannelPlugIns[name];
				}
			}

			// Verify plug-in
			if (plugInByGuid != null)
			{
				// An existing plug-in is accepted only if it belongs to the same package and the
				// same kind of plug-in, so an upload cannot take over another assembly's plug-in
				// ID or name.
				if (plugInByGuid.AssemblyID != assemblyID || plugInType != pluginType)
				{
					ex = new InvalidProgramException(AFSupport.FormatString(Properties.Resources.ERR_PLUGIN_DEFINED_BY_ANOTHER_ASSEMBLY,
						name, plugInByGuid.AssemblyFileName, assemblyFile, plugInID));
					throw ex;
				}
			}
		}
		#endregion

		#region [Support Assembly Section]

		internal static void UploadSupportAssembly(PISystem system, Guid ownerAssemblyID, string directoryName, string assemblyFile, bool force)
		{
			if (OSIsoft.AF.Diagnostics.AFETWTrace.IsServerEnabled)
				OSIsoft.AF.Diagnostics.AFETWTrace.Write(Properties.NonTranslatable.ETW_UPLOAD_SUPPORT_ASSEMBLY, ownerAssemblyID, directoryName, assemblyFile, force);

			// Register the manifest for the plug-in
			string assemblyName, description, version, fileName, filePath, typeName, msg;
			Guid packageID;
			DateTime fileDate;
			LoadProperties loadProps;
			byte[] data;
			Exception ex;
			AFRegisterPlugIn.GetAssemblyInfo(assemblyFile, null, out packageID, out assemblyName, out description,
				out version, out fileName, out filePath, out fileDate, out loadProps, out data, out ex);

			// Look up the package based on the FileName and Directory
			packageID = AFRegisterPlugIn.GetAssemblyID(Path.Combine(directoryName, fileName));

			// Verify just the assembly information
			AFObject.ValidateString(assemblyFile, AFPlugIn.XML_ASSEMBLYNAME_COL, assemblyName, 260, false);
			AFObject.ValidateString(assemblyFile, "AssemblyDescription", description, 1000, false);
			AFObject.ValidateString(assemblyFile, AFPlugIn.XML_ASSEMBLYVERSION_COL, version, 255, false);
			AFObject.ValidateString(assemblyFile, "AssemblyFileName", fileName, 255, false);

			if (string.IsNullOrEmpty(description))
			{
				// Reset the description based on the parent plug-in
				AFPlugIn plugIn = FindPlugInByAssemblyID(system, ownerAssemblyID);
				if (plugIn != null)
					description = AFSupport.FormatString(Properties.Resources.FMT_SupportAssemblyDesc, plugIn.Name);
			}

			// Create dc structure
			dcAssembly dcAssembly = new dcAssembly();
			dcAssembly.Header = new dcAssemblyHeader();
			dcAssembly.Header.ID = (packageID == Guid.Empty) ? Guid.NewGuid() : packageID;
			dcAssembly.Header.Name = assemblyName;
			dcAssembly.Header.Description = description;
			dcAssembly.Header.Version = version;
			dcAssembly.Header.FileName = fileName;
			dcAssembly.Header.FileDate = fileDate;
			dcAssembly.Header.DirectoryName = directoryName;
			dcAssembly.Header.ParentID = ownerAssemblyID;
			dcAssembly.Header.AssemblyLoadProperties = loadProps;
			dcAssembly.Header.Data = data;
			dcAssembly.Header.SDKVersion = 2;

			if (!force)
			{
				SupportAssembly info = system.GetPlugInAssemblyInfo(fileName, directoryName);
				if (info != SupportAssembly.Empty)
				{
					CheckVersion(String.Empty, Path.GetFileName(assemblyFile), info.Version, version, info.AssemblyTime.UtcTime, fileDate);
				}
			}

			using (var proxy = system.GetPrimaryProxyForEditOperation("UploadSupportAssembly"))
			{
				proxy.UploadAssembly(dcAssembly);
			}
		}

		private static AFPlugIn FindPlugInByAssemblyID(PISystem system, Guid assemblyID)
		{
			AFPlugIn foundIt;
			foundIt = FindPlugInByAssemblyID(system.DataReferencePlugIns, assemblyID);

			if (foundIt == null)
			{
				foundIt = FindPlugInByAssemblyID(system.AnalysisRulePlugIns, assemblyID);
			}

			if (foundIt == null)
			{
				foundIt = FindPlugInByAssemblyID(system.TimeRulePlugIns, assemblyID);
			}

			if (foundIt == null)
			{
				foundIt = FindPlugInByAssemblyID(system.DeliveryChannelPlugIns, assemblyID);
			}

			return foundIt;
		}

		private static AFPlugIn FindPlugInByAssemblyID(AFPlugIns plugins, Guid assemblyID)
		{
			foreach (AFPlugIn plugIn in plugins)
			{
				if (plugIn.AssemblyID == assemblyID)
					return plugIn;
			}

			return null;
		}
		#endregion

		#region [Version Checks]
		private static void CheckVersion(string dirName, string fileName, string oldFileVersion, string newFileVersion, DateTime oldFileTime, DateTime newFileTime)
		{
			// Check versions
			if (!string.IsNullOrEmpty(oldFileVersion) && !string.IsNullOrEmpty(newFileVersion) && !AFSupport.StringCompare(oldFileVersion, newFileVersion, true))
			{
				// Strip off "WINDIR" in parenthesis if there
				int index = oldFileVersion.IndexOf(' ');
				if (index > 0)
				{
					oldFileVersion = oldFileVersion.Substring(0, index);
				}
				// The Version constructor throws for text that is not a plain dotted number after
				// trimming; the exception propagates to the uploader.
				Version previousVersion = new Version(oldFileVersion);
				// Strip off "WINDIR" in parenthesis if there
				index = newFileVersion.IndexOf(' ');
				if (index > 0)
				{
					newFileVersion = newFileVersion.Substring(0, index);
				}
				Version newVersion = new Version(newFileVersion);

				if (newVersion.Equals(previousVersion))
				{
					throw new InvalidProgramException(FormatCheckVersionError(Properties.Resources.ERR_PLUGIN_SAME_VERSION, dirName, fileName,
						oldFileVersion, newFileVersion, oldFileTime, newFileTime));
				}
				else if (newVersion.CompareTo(previousVersion) < 0)
				{
					throw new InvalidProgramException(FormatCheckVersionError(Properties.Resources.ERR_PLUGIN_OLDER_VERSION, dirName, fileName,
						oldFileVersion, newFileVersion, oldFileTime, newFileTime));
				}
			}
			else
			{
				// Otherwise, when a version is missing or the versions are textually the same,
				// file times decide. Times within one second count as the same version, and a new
				// time more than a second earlier counts as older. For example, old 10:00:00 and
				// new 10:00:00.8 is refused as the same version.
				if (Math.Abs(new TimeSpan(newFileTime.Ticks - oldFileTime.Ticks).TotalSeconds) <= 1)
				{
					throw new InvalidProgramException(FormatCheckVersionError(Properties.Resources.ERR_PLUGIN_SAME_VERSION, dirName, fileName,
						oldFileVersion, newFileVersion, oldFileTime, newFileTime));
				}
				// A new time of MinValue, meaning the date is unknown, is never refused as older.
				if ((newFileTime.AddSeconds(-1.0) < oldFileTime) && (newFileTime != DateTime.MinValue))
				{
					throw new InvalidProgramException(FormatCheckVersionError(Properties.Resources.ERR_PLUGIN_OLDER_VERSION, dirName, fileName,
						oldFileVersion, newFileVersion, oldFileTime, newFileTime));
				}
			}
		}

		private static string FormatCheckVersionError(string format, string dirName, string fileName, string oldFileVersion,
			string newFileVersion, DateTime oldFileTime, DateTime newFileTime)
		{
			string oldName = Path.Combine(dirName, fileName);
			return AFSupport.FormatString(format, oldName, FormatVersion(newFileVersion, newFileTime), FormatVersion(oldFileVersion, oldFileTime));
		}

		private static string FormatVersion(string fileVersion, DateTime fileTime)
		{
			if (string.IsNullOrEmpty(fileVersion))
				return fileTime.ToString(System.Globalization.CultureInfo.CurrentCulture);
			return fileVersion + " (" + fileTime.ToString(System.Globalization.CultureInfo.CurrentCulture) + ')';
		}
		#endregion

		#region [AFObject Update Methods]

		internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
		{
			bool result = base.UpdateHeaderImplementation(data, header);
			dcPlugIn dc = header as dcPlugIn;
			if (dc != null)
			{
				if (!AFSupport.StringCompare(_description, dc.Description, true))
				{
					AFObject.SetBool(ref result);
					_description = dc.Description;
				}

				if (!AFSupport.StringCompare(TypeName, dc.TypeName, true))
				{
					AFObject.SetBool(ref result);
					TypeName = dc.TypeName;
				}

				if (_compatibilityVersion != dc.SDKVersion)
				{
					AFObject.SetBool(ref result);
					_compatibilityVersion = dc.SDKVersion;
				}

				if (AssemblyID != dc.AssemblyID)
				{
					AFObject.SetBool(ref result);
					// Changing the assembly ID clears only this instance's assembly; the static
					// cache entry under the old key stays, and AssemblyKey keeps its old cached
					// value.
					_assembly = null;
					AssemblyID = dc.AssemblyID;
				}

				AFRegisterPlugIn.PlugInFlags flags = (AFRegisterPlugIn.PlugInFlags)dc.Flags;
				if (Identity == AFIdentity.PlugInAnalysisRule)
				{
					// Some flags are forced from the compatibility version or from fixed plug-in
					// IDs in addition to the server's flags, so those plug-ins behave as composite
					// or model rules even when the registration omits the flags.
					if (_compatibilityVersion == 1 || ID == AF_ImbalanceAR_ID)
						flags |= AFRegisterPlugIn.PlugInFlags.IsModelAnalysisRule;

					if (ID == PIANO_AndConditionsAR_ID || ID == PIANO_OrConditionsAR_ID ||
						ID == PIANO_SequentialAR_ID || ID == PIANO_ConditionGroupAR_ID)
						flags |= AFRegisterPlugIn.PlugInFlags.SupportsChildRules;

				}
				else if (Identity == AFIdentity.PlugInTimeRule)
				{
					if (ID == PIANO_OrTR_ID)
						flags |= AFRegisterPlugIn.PlugInFlags.SupportsChildRules;
				}

				if (_plugInFlags != flags)
				{
					AFObject.SetBool(ref result);
					_plugInFlags = flags;
				}
			}

			return result;
		}
		#endregion

		#region [Private Fields]

		private const string AnalysisRulePropertyName = "AnalysisRule";
		private const string TargetPropertyName = "Target";

		private string _description;
		private AFIdentity _identity;
		private AFRegisterPlugIn.PlugInFlags _plugInFlags;
		private PropertyInfo _piRawPIPoint;
		private MethodInfo _miRawPIPointPath;
		private PropertyInfo _piTimeMethod;

		// string constants for the feature analysis rule ID from the AF database config
		private static Guid PIANO_AndConditionsAR_ID = new Guid("ac188da2-1032-4049-b14e-a0b210dd0a24"); //AND_CONDITIONS_AR_ID
		private static Guid PIANO_OrConditionsAR_ID = new Guid("ba00cc16-0374-4abe-8556-b323cf6c2d11"); // OR_CONDITIONS_AR_ID
		private static Guid PIANO_SequentialAR_ID = new Guid("c12343b1-b7d3-4bdf-a125-c4fbe24c7b53"); //SEQUENTIAL_AR_ID
		private static Guid PIANO_ConditionGroupAR_ID = new Guid("737dafe3-788f-401f-9e2a-67e03932b521");  //CONDITION_GROUP_AR_ID
		private static Guid PIANO_OrTR_ID = new Guid("256a33d7-61f0-4211-99d6-a8dfe3583e86"); //OR_TR_ID
		private static Guid AF_ImbalanceAR_ID = new Guid("C4DDCE01-68F2-48C0-B164-33BA5FDE30E0");

		#endregion
	}
	#endregion
}
