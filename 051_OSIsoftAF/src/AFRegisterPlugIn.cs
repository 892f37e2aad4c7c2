/*
 * Reads plug-in assemblies and their XML registration files to collect what a plug-in registry
 * needs: an assembly id, name, description, version, target directory, load properties, the raw
 * file bytes and the plug-in types inside. GetAssemblyInfo and IsPlugInAssembly load a file by
 * path with Assembly.LoadFile. When that fails, they fall back to the file's version resource and
 * its PE header. GetPlugInInfo classifies each public concrete class by its base class or a legacy
 * interface and gathers flags from its attributes. GetRegFileInfo walks an AFRegPlugIn document
 * into a RegFileInfo, and UpdateAssemblyInfo then completes each entry from the file on disk,
 * filling only the values the XML left empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Xml;

using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Time;

// RegPlugIn (077) registers plug-ins through this class.
[assembly: InternalsVisibleTo("RegPlugIn")]

namespace OSIsoft.AF
{
	/// <summary>
	/// Holds only constants and static methods. No call keeps state between calls; each works from
	/// its arguments and the file system.
	/// </summary>
	static class AFRegisterPlugIn
	{
		// when reading details of assembly, maximum targeted version of AF plug-in model that can be accessed but is not necessarily used
		internal const int DefaultCompatibilityVersion = 2;	// v1.2

		// XML tag names. names must not change or break backward compatibility unless forced changed
		// names starting with "PI_" also resolve into resource.PI_ and may be localized
		internal const string CURRENT_SCHEMA_VERSION = "1.0";
		internal const string SCHEMAVERSION_XMLNAME = "SchemaVersion";
		internal const string SOFTWAREVERSION_XMLNAME = "SoftwareVersion";
		internal const string CREATED_XMLNAME = "Created";

		/// <summary>
		/// The reg-file readers match these element names without regard to case. Plug-in elements
		/// are matched against the PlugInType value names instead, and the root element against the
		/// literal AFRegPlugIn.
		/// </summary>
		internal const string ASSEMBLY_XMLNAME = "Assembly";
		internal const string SUPPORTASSEMBLY_XMLNAME = "SupportAssembly";
		internal const string ID_XMLNAME = "ID";
		internal const string NAME_XMLNAME = "Name";
		internal const string DESCRIPTION_XMLNAME = "Description";
		internal const string FLAGS_XMLNAME = "Flags";
		internal const string TYPENAME_XMLNAME = "TypeName";
		internal const string COMPATIBILITYVERSION_XMLNAME = "CompatibilityVersion";
		internal const string FILEPATH_XMLNAME = "FilePath";
		internal const string DIRECTORY_XMLNAME = "Directory";
		internal const string LOADPROPERTIES_XMLNAME = "LoadProperties";

		// get file information from a dll file and load the corresponding assembly
		internal static Assembly GetAssemblyInfo(string assemblyFile, string rootDir, out Guid assemblyID, out string name, out string description,
			out string version, out string fileName, out string dirName, out DateTime fileDate, out AFPlugIn.LoadProperties loadProperties, out byte[] data, out Exception loadException)
		{
			// Every out value except fileName, fileDate and data gets a default first, so partial
			// results survive a failed load. Those three are set unconditionally after the try
			// blocks.
			assemblyID = Guid.Empty;
			name = String.Empty;
			description = String.Empty;
			version = String.Empty;
			dirName = String.Empty;
			loadProperties = AFPlugIn.LoadProperties.None;
			loadException = null;

			Assembly assembly = null;
			try
			{
				// get information from the assembly
				assembly = Assembly.LoadFile(assemblyFile);
				// The id comes from the assembly's GuidAttribute when it is present and parses.
				// Otherwise it is derived from the assembly's location, the same way as for an
				// unloadable file.
				assemblyID = GetAssemblyID(assembly, rootDir);
				name = assembly.FullName;
				loadProperties = GetLoadProperties(assembly);
				// The directory joins a runtime folder and an architecture folder. NET4 with x86
				// gives FMT_NET4_DIRNAME, a backslash, then FMT_32BIT_DIRNAME. With neither flag
				// the directory stays empty, and x86 is checked before x64, so x86 wins if both
				// are set.
				if ((loadProperties & AFPlugIn.LoadProperties.NET4) != 0)
				{
					dirName = NonTranslatable.FMT_NET4_DIRNAME;
				}
				if ((loadProperties & AFPlugIn.LoadProperties.x86) != 0)
				{
					if (!String.IsNullOrEmpty(dirName))
					{
						dirName += "\\";
					}
					dirName += NonTranslatable.FMT_32BIT_DIRNAME;
				}
				else if ((loadProperties & AFPlugIn.LoadProperties.x64) != 0)
				{
					if (!String.IsNullOrEmpty(dirName))
					{
						dirName += "\\";
					}
					dirName += NonTranslatable.FMT_64BIT_DIRNAME;
				}
			
				AssemblyDescriptionAttribute adAttribute = GetCustomAttribute<AssemblyDescriptionAttribute>(assembly);
				if (adAttribute != null)
				{
					description = adAttribute.Description;
				}

				// Bits from LoadPropertiesAttribute are ORed onto the PE-derived ones. They do not
				// change dirName, which is already built at this point.
				IEnumerable<AFPlugIn.LoadPropertiesAttribute> lpAttributes = GetCustomAttributes<AFPlugIn.LoadPropertiesAttribute>(assembly);
				if (lpAttributes != null)
				{
					foreach (AFPlugIn.LoadPropertiesAttribute lpAttribute in lpAttributes)
					{
						loadProperties |= lpAttribute.LoadProperties;
					}
				}
			}
			catch (Exception ex)
			{
				// Only the first failure is kept. The later catches use the same check, so an
				// exception recorded here is never replaced.
				if (loadException == null)
				{
					loadException = ex;
				}
			}

			// version and load properties can still be fetched if LoadFile fails 
			if (assembly != null)
			{
				// A loaded assembly reports its version from its own attributes, with no release
				// label passed.
				version = GetVersionString(assembly, null);
			}
			else
			{
				// With no loaded assembly, the file's version resource and PE header are read
				// directly. A null or empty FileVersion ends up as an empty string.
				try
				{
					FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(assemblyFile);
					version = fileInfo.FileVersion;
					if (String.IsNullOrEmpty(version))
					{
						version = String.Empty;
					}
				}
				catch (Exception ex)
				{
					if (loadException == null)
					{
						loadException = ex;
					}
				}
				try
				{
					// This replaces loadProperties outright. The header read can only yield x86 or
					// x64, never NET4, because the runtime version needs a loaded assembly.
					loadProperties = GetLoadProperties(assemblyFile);
				}
				catch (Exception ex)
				{
					if (loadException == null)
					{
						loadException = ex;
					}
				}
			}

			// may get some info even if LoadFile fails. use data from file info if available
			if (assemblyID == Guid.Empty)
			{
				// Reached when loading failed, so the id is derived from the path relative to
				// rootDir, or from the file name when there is no root.
				assemblyID = GetAssemblyID(assemblyFile, rootDir);
			}
			if (String.IsNullOrEmpty(name))
			{
				// A failed load leaves no full name, so the file name without its extension is
				// used; PlugIns\MyRef.dll gives MyRef.
				name = Path.GetFileNameWithoutExtension(assemblyFile);
			}
			fileName = Path.GetFileName(assemblyFile);
			FileInfo fileInfo2 = new FileInfo(assemblyFile);
			fileDate = fileInfo2.LastWriteTimeUtc;
			// The check comes before reading because GetFileData casts Length to int to size its
			// buffer. This throw, like a failing Length access on a missing file, is not caught
			// here and reaches the caller.
			if (fileInfo2.Length > Int32.MaxValue)
			{
				throw new InvalidProgramException(String.Format(Properties.Resources.Culture, Properties.Resources.ERR_ASSEMBLY_TOO_LARGE, assemblyFile));
			}
			data = GetFileData(fileInfo2);

			return assembly;
		}

		static byte[] GetFileData(FileInfo info)
		{
			// Sizes the buffer from the file length and reads the whole file in one call. Callers
			// must first confirm that the length fits in an int.
			int size = (int)info.Length;
			byte[] data = new byte[size];

			using (FileStream fs = info.OpenRead())
			{
				fs.Read(data, 0, size);
			}

			return data;
		}

		// check if assembly has any plugins
		internal static bool IsPlugInAssembly(string assemblyFile, string rootDir, out Guid assemblyID, out AFPlugIn.LoadProperties loadProperties, out Exception loadException)
		{
			// Returns true at the first public concrete type that GetPlugInInfo accepts, and later
			// types are not examined. A type whose inspection throws, for example one with no
			// GuidAttribute, is recorded in loadException and the scan goes on.
			assemblyID = Guid.Empty;
			loadProperties = AFPlugIn.LoadProperties.None;
			loadException = null;

			try
			{
				Assembly assembly = Assembly.LoadFile(assemblyFile);
				if (assembly != null)
				{
					// get id and load properties for all assemblies
					assemblyID = GetAssemblyID(assembly, rootDir);
					loadProperties = GetLoadProperties(assembly);

					// GetAssemblyTypes can return a partial array with null entries for types that
					// failed to load, hence the null test on t below.
					Type[] types = GetAssemblyTypes(assembly);
					if ((types != null) && (types.Length > 0))
					{
						foreach (Type t in types)
						{
							try
							{
								AFPlugIn.PlugInType plugInType;
								int compatibilityVer;
								Guid pluginID;
								string pluginName, pluginDescription, pluginTypeName;
								PlugInFlags pluginFlags;
								if ((t != null) && GetPlugInInfo(t, out plugInType, out compatibilityVer, out pluginID, out pluginName, out pluginDescription, out pluginTypeName, out pluginFlags))
								{
									return true;
								}
							}
							catch (Exception ex)
							{
								if (loadException == null)
								{
									loadException = ex;
								}
							}
						}
					}
				}
				else
				{
					loadProperties = GetLoadProperties(assemblyFile);
				}
			}
			catch (Exception ex)
			{
				if (loadException == null)
				{
					loadException = ex;
				}
			}

			// Reached on every false result. If loading failed, the id is still derived from the
			// path so the caller always gets one for a non-empty file name.
			if (assemblyID == Guid.Empty)
			{
				assemblyID = GetAssemblyID(assemblyFile, rootDir);
			}

			return false;
		}

		/// <summary>
		/// When some types fail to load, this returns the array from the exception instead of
		/// throwing. That array holds the loaded types and null in place of each failed one. Loader
		/// messages are traced only when verbose cache tracing is enabled.
		/// </summary>
		internal static Type[] GetAssemblyTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException terr)
			{
				if (AFETWTrace.IsCacheVerboseEnabled)
				{
					AFETWTraceBuffer buf = new AFETWTraceBuffer();
					buf.AppendLine(NonTranslatable.ETW_ERROR_PROCESSING_PLUGIN, assembly.FullName, terr.Message);
					string message = terr.Message;
					buf.Indent();
					foreach (Exception loadError in terr.LoaderExceptions)
					{
						// Skips inner messages equal to the outer one, ignoring case, so the trace
						// does not repeat it.
						if (!String.Equals(loadError.Message, message, StringComparison.OrdinalIgnoreCase))
						{
							buf.AppendLine(NonTranslatable.ETW_INNEREXCEPTION, loadError.Message);
						}
					}
					buf.Flush();
				}
				return terr.Types;
			}
		}

		// iterate through a dll to look for AF plug-ins
		internal static bool GetPlugInInfo(Type t, out AFPlugIn.PlugInType pluginType, out int compatibilityVer, out Guid pluginID,
			out string pluginName, out string pluginDescription, out string pluginTypeName, out PlugInFlags pluginFlags)
		{
			// These defaults describe a version-2 data reference with no flags. They are still
			// what the outs hold when the method returns false, so callers should read the outs
			// only on true.
			bool isPlugin = false;
			pluginType = AFPlugIn.PlugInType.DataReference;
			compatibilityVer = DefaultCompatibilityVersion;
			pluginID = Guid.Empty;
			pluginName = null;
			pluginDescription = null;
			pluginTypeName = null;
			pluginFlags = PlugInFlags.None;

			// Only public, non-abstract classes qualify. The branches are tried in order and the
			// first match wins, so a subclass of AFDataReference is never tested for the legacy
			// interfaces.
			if ((t != null) && t.IsPublic && !t.IsAbstract && !t.IsInterface && t.IsClass)
			{
				if (t.IsSubclassOf(typeof(AFDataReference)))
				{
					isPlugin = true;
					pluginType = AFPlugIn.PlugInType.DataReference;
					AFDataReference.UsesInternalAFValueAttribute uiavAttribute = GetCustomAttribute<AFDataReference.UsesInternalAFValueAttribute>(t);
					if ((uiavAttribute != null) && uiavAttribute.Value)
					{
						pluginFlags |= PlugInFlags.UsesInternalAFValue;
					}
				}
				else if (t.IsSubclassOf(typeof(AFAnalysisRule)))
				{
					isPlugin = true;
					pluginType = AFPlugIn.PlugInType.AnalysisRule;
					AFAnalysisRule.IsModelAnalysisRuleAttribute mIsModelRuleAttribute = GetCustomAttribute<AFAnalysisRule.IsModelAnalysisRuleAttribute>(t);
					if ((mIsModelRuleAttribute != null) && mIsModelRuleAttribute.Value)
					{
						pluginFlags |= PlugInFlags.IsModelAnalysisRule;
					}
					AFAnalysisRule.SupportsChildAnalysisRuleAttribute mSupportsChildAttr = GetCustomAttribute<AFAnalysisRule.SupportsChildAnalysisRuleAttribute>(t);
					if ((mSupportsChildAttr != null) && mSupportsChildAttr.Value)
					{
						pluginFlags |= PlugInFlags.SupportsChildRules;
					}
				}
				else if (t.IsSubclassOf(typeof(AFTimeRule)))
				{
					isPlugin = true;
					pluginType = AFPlugIn.PlugInType.TimeRule;
				}
				else if (t.IsSubclassOf(typeof(AFDeliveryChannel)))
				{
					isPlugin = true;
					pluginType = AFPlugIn.PlugInType.DeliveryChannel;
				}
				// can also exclusively include IAFDataReference, IAFAnalysisRule, or IAFTimeRule
				else if (t.GetInterface("OSIsoft.PI.Modeling.IAFDataReference", true) != null)
				{
					// Interfaces are looked up by full name, ignoring case, and each such match
					// sets compatibility version 1 instead of the default.
					isPlugin = true;
					compatibilityVer = 1;
					pluginType = AFPlugIn.PlugInType.DataReference;
				}
				else if (t.GetInterface("OSIsoft.PI.Modeling.IAFAnalysisRule", true) != null)
				{
					isPlugin = true;
					compatibilityVer = 1;
					pluginType = AFPlugIn.PlugInType.AnalysisRule;
					// A legacy analysis rule is always flagged as a model rule, without reading
					// any attribute.
					pluginFlags |= PlugInFlags.IsModelAnalysisRule;
				}
				else if (t.GetInterface("OSIsoft.PI.Modeling.IAFTimeRule", true) != null)
				{
					isPlugin = true;
					compatibilityVer = 1;
					pluginType = AFPlugIn.PlugInType.TimeRule;
				}

				// The Browsable and NonEditableConfig flags apply to every plug-in kind and are
				// ORed onto any kind-specific flags set above.
				if (isPlugin)
				{
					// check for hidden plugins
					BrowsableAttribute bAttribute = GetCustomAttribute<BrowsableAttribute>(t);
					if ((bAttribute != null) && !bAttribute.Browsable)
					{
						pluginFlags |= PlugInFlags.IsNotBrowsable;
					}
					AFPlugIn.NonEditableConfigAttribute ncAttribute = GetCustomAttribute<AFPlugIn.NonEditableConfigAttribute>(t);
					if ((ncAttribute != null) && ncAttribute.Value)
					{
						pluginFlags |= PlugInFlags.IsNonEditableConfig;
					}

					// Throws when the type has no GuidAttribute, so a plug-in class without one
					// fails the whole call rather than returning false.
					GetTypeInfo(t, out pluginTypeName, out pluginName, out pluginDescription, out pluginID);
				}
			}

			return isPlugin;
		}

		internal static void GetTypeInfo(Type t, out string typeName, out string name, out string description, out Guid id)
		{
			typeName = t.FullName;

			DescriptionAttribute dAttribute = GetCustomAttribute<DescriptionAttribute>(t);
			if (dAttribute != null)
			{
				// The attribute text is split at its first semicolon: "My Ref; Reads values" gives
				// name "My Ref" and description "Reads values".
				string descriptionString = dAttribute.Description;
				int strIndex = descriptionString.IndexOf(';');
				// A semicolon at index 0 does not count, so ";text" becomes the whole trimmed
				// string as the name, with an empty description.
				if (strIndex > 0)
				{
					name = descriptionString.Substring(0, strIndex).Trim();
					description = descriptionString.Substring(strIndex + 1).Trim();
				}
				else
				{
					name = descriptionString.Trim();
					description = String.Empty;
				}
			}
			else
			{
				name = t.Name;	// defaults to name of type
				description = String.Empty;
			}

			// The Guid constructor throws if the attribute holds a malformed value, and that
			// exception reaches the caller.
			GuidAttribute idAttribute = GetCustomAttribute<GuidAttribute>(t);
			if (idAttribute != null)
			{
				id = new Guid(idAttribute.Value);
			}
			else
			{
				throw new InvalidProgramException(String.Format(Properties.Resources.Culture, Properties.Resources.ERR_PLUGIN_GUID_NOT_FOUND, t.FullName, Path.GetFileName(t.Assembly.Location)));
			}
		}

		// check for configuration files within the primary assembly
		internal static string GetParentAssemblyName(string filePath)
		{
			// Maps a companion file name to the name of the assembly it belongs to.
			// MyLib.dll.config gives MyLib.dll, MyLib.resources.dll gives MyLib.dll, and MyLib.pdb
			// gives MyLib.dll.
			string fileName = Path.GetFileName(filePath);
			string parentName = null;
			// LastIndexOf matches anywhere in the name, not only at the end. An index of 0,
			// meaning a name that starts with the suffix, counts as no match.
			int index = fileName.LastIndexOf(".config", StringComparison.OrdinalIgnoreCase);
			
			if (index > 0)
			{
				// example: ParentLibrary.dll.config
				parentName = fileName.Remove(index);
			}
			else
			{
				index = fileName.LastIndexOf(".resources", StringComparison.OrdinalIgnoreCase);

				if (index > 0)
				{
					// example: ParentLibrary.resources.dll
					parentName = fileName.Remove(index) + ".dll";
				}
				else
				{
					// example: ParentLibrary.XmlSerializers.dll   or   ParentLibrary.pdb
					parentName = Path.ChangeExtension(fileName, ".dll");
				}
			}
			// A result equal to the input means there is no separate parent. A plain MyLib.dll
			// maps to itself and returns null, as does any .dll name without a .config or
			// .resources part.
			if (String.Equals(fileName, parentName, StringComparison.OrdinalIgnoreCase))
			{
				parentName = null;
			}
			return parentName;
		}

		// get version of an assembly. label is optional release status
		internal static string GetVersionString(Assembly theAssembly, string label)
		{
			StringBuilder str = new StringBuilder();

			AssemblyFileVersionAttribute version = Attribute.GetCustomAttribute(theAssembly, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
			if (version != null)
			{
				str.AppendFormat(CultureInfo.InvariantCulture, "{0}", version.Version);
			}
			else
			{
				// Used only when the assembly has no AssemblyFileVersionAttribute.
				AssemblyName assemblyName = theAssembly.GetName();
				str.AppendFormat(CultureInfo.InvariantCulture, "{0}", assemblyName.Version.ToString());
			}

			if (!String.IsNullOrEmpty(label))
			{
				str.AppendFormat(CultureInfo.InvariantCulture, " {0}", label);
			}

			AssemblyBuildLabelAttribute labelAttribute = Attribute.GetCustomAttribute(theAssembly, typeof(AssemblyBuildLabelAttribute)) as AssemblyBuildLabelAttribute;
			if ((labelAttribute != null) && !String.IsNullOrEmpty(labelAttribute.BuildLabel))
			{
				str.AppendFormat(CultureInfo.InvariantCulture, " {0}", labelAttribute.BuildLabel);
			}

			AssemblyConfigurationAttribute configAttribute = Attribute.GetCustomAttribute(theAssembly, typeof(AssemblyConfigurationAttribute)) as AssemblyConfigurationAttribute;
			// A configuration containing RELEASE in any case is left out, so only other builds
			// show it in parentheses.
			if ((configAttribute != null) && !String.IsNullOrEmpty(configAttribute.Configuration) && (configAttribute.Configuration.IndexOf("RELEASE", StringComparison.OrdinalIgnoreCase)) < 0)
			{
				str.AppendFormat(CultureInfo.InvariantCulture, " ({0})", configAttribute.Configuration);
			}

			return str.ToString();
		}

		#region Helper functions

		// get a relative path given its original path and the root directory. if it shares no leading part with the root, this returns an empty string
		internal static string GetRelativePath(string originalPath, string rootDir)
		{
			// With no root, the path comes back unchanged.
			if (String.IsNullOrEmpty(rootDir))
			{
				return originalPath;
			}

			List<String> relativePaths = new List<String>();
			string[] originalArray = originalPath.Split(new char[] { Path.DirectorySeparatorChar });
			string[] rootArray = rootDir.Split(new char[] { Path.DirectorySeparatorChar });

			// Segments are compared from the start, ignoring case, and those after the last match
			// are kept. C:\AF\PlugIns\x64\My.dll against root C:\AF\PlugIns gives x64\My.dll, and
			// a root sharing only C: gives AF\PlugIns\x64\My.dll.
			int minLength = Math.Min(originalArray.Length, rootArray.Length);
			int finalMatch = -1;
			for (int i = 0; i < minLength; i++)
			{
				if (String.Equals(originalArray[i], rootArray[i], StringComparison.OrdinalIgnoreCase))
				{
					finalMatch = i;
				}
				else
				{
					break; // mismatch
				}
			}
			// The result is empty only when even the first segment differs, for example when the
			// path is on another drive.
			if (finalMatch == -1)
			{
				// fail
				return String.Empty;
			}
			for (int i = finalMatch + 1; i < originalArray.Length; i++)
			{
				relativePaths.Add(originalArray[i]);
			}
			return String.Join(Path.DirectorySeparatorChar.ToString(), relativePaths.ToArray());
		}

		private static Guid GetAssemblyID(Assembly assembly, string rootDir)
		{
			Guid assemblyID = Guid.Empty;
			try
			{
				GuidAttribute idAttribute = GetCustomAttribute<GuidAttribute>(assembly);
				if (idAttribute != null)
				{
					assemblyID = new Guid(idAttribute.Value);
				}
			}
			catch {}
			// A missing or unparsable GuidAttribute falls back to the id derived from the file's
			// path (relative to rootDir, else its name), as for a file that does not load. The empty
			// catch lets a malformed attribute value reach this fallback instead of failing the
			// load.
			if (assemblyID == Guid.Empty)
			{
				assemblyID = GetAssemblyID(assembly.Location, rootDir);
			}
			return assemblyID;
		}

		/// <summary>
		/// Null or empty input gives Guid.Empty. Without a root the id comes from the bare file
		/// name, otherwise from the path relative to rootDir, so one file can get different ids
		/// under different roots. A relative path that comes back empty also yields Guid.Empty.
		/// </summary>
		internal static Guid GetAssemblyID(string fullName, string rootDir)
		{
			if (String.IsNullOrEmpty(fullName))
			{
				return Guid.Empty;
			}
			string assemblyName;
			if (String.IsNullOrEmpty(rootDir))
			{
				assemblyName = Path.GetFileName(fullName);
			}
			else
			{
				assemblyName = GetRelativePath(fullName, rootDir);
			}
			return GetAssemblyID(assemblyName);
		}

		// to be consistent with PlugIn Manager, use a naïve way to generate id from file name. more data-specific methods generate id from hash of AssemblyName or fileinfo.
		// note if assembly's ID is stored on an attribute, the bytes from that field should be used instead
		internal static Guid GetAssemblyID(string assemblyName)
		{
			// Guid.Empty is the value callers test to mean that no id has been found yet.
			Guid assemblyID = Guid.Empty;
			if (!String.IsNullOrEmpty(assemblyName))
			{
				byte[] idBytes = new byte[16];
				for (int i = 0; i < assemblyName.Length; i++)
				{
					// Folds every character into one of 16 bytes by XOR, so the id depends only on
					// the name's characters and their positions modulo 16. For example, "ab" sets
					// byte 0 to 0x61 and byte 1 to 0x62, and the rest stay zero. Two names can
					// yield the same id. A character above 255 contributes only its low byte.
					idBytes[i % 16] ^= unchecked((byte)assemblyName[i]);
				}
				assemblyID = new Guid(idBytes);
			}
			return assemblyID;
		}

		/// <summary>
		/// Returns the one attribute of type T, or null if none is applied.
		/// CustomAttributeExtensions throws AmbiguousMatchException when several are applied.
		/// </summary>
		private static T GetCustomAttribute<T>(Assembly assembly) where T : Attribute
		{
			return CustomAttributeExtensions.GetCustomAttribute<T>(assembly);
		}

		private static T GetCustomAttribute<T>(Type type) where T : Attribute
		{
			return CustomAttributeExtensions.GetCustomAttribute<T>(type);
		}

		/// <summary>
		/// Returns every applied attribute of type T, or an empty sequence when none is applied.
		/// </summary>
		private static IEnumerable<T> GetCustomAttributes<T>(Assembly assembly) where T : Attribute
		{
			return CustomAttributeExtensions.GetCustomAttributes<T>(assembly);
		}

		// determine target properties for an assembly. necessary for deciding when to split local vs default and (x86 vs x64 vs AnyCPU)
		private static AFPlugIn.LoadProperties GetLoadProperties(Assembly assembly)
		{
			AFPlugIn.LoadProperties loadProperties = AFPlugIn.LoadProperties.None;

			if (assembly != null)
			{
				PortableExecutableKinds peKind;
				ImageFileMachine machine;
				assembly.ManifestModule.GetPEKind(out peKind, out machine);

				// Required32Bit or Unmanaged32Bit maps to x86. Otherwise PE32Plus maps to x64, and
				// an image with neither, such as AnyCPU IL-only, sets no architecture bit.
				if ((peKind & PortableExecutableKinds.Required32Bit) != 0 || (peKind & PortableExecutableKinds.Unmanaged32Bit) != 0)
				{
					loadProperties |= AFPlugIn.LoadProperties.x86;
				}
				else if ((peKind & PortableExecutableKinds.PE32Plus) != 0)
				{
					loadProperties |= AFPlugIn.LoadProperties.x64;
				}

				// A runtime version such as "v4.0.30319" adds NET4; any version string that does
				// not start with v4. adds nothing.
				if (assembly.ImageRuntimeVersion.StartsWith("v4.", StringComparison.OrdinalIgnoreCase))
				{
					loadProperties |= AFPlugIn.LoadProperties.NET4;
				}
			}

			return loadProperties;
		}

		private static AFPlugIn.LoadProperties GetLoadProperties(string filePath)
		{
			// Used when the file cannot be loaded as an assembly. AMD64 and IA64 map to x64, I386
			// maps to x86, and any other machine gives None. A read error is traced and also gives
			// None.
			AFPlugIn.LoadProperties loadProperties = AFPlugIn.LoadProperties.None;
			if (!String.IsNullOrEmpty(filePath))
			{
				try
				{
					MachineType dllType = GetDllMachineType(filePath);

					switch (dllType)
					{
						case MachineType.IMAGE_FILE_MACHINE_AMD64:
						case MachineType.IMAGE_FILE_MACHINE_IA64:
							loadProperties |= AFPlugIn.LoadProperties.x64;
							break;
						case MachineType.IMAGE_FILE_MACHINE_I386:
							loadProperties |= AFPlugIn.LoadProperties.x86;
							break;
						default:
							break;
					}
				}
				catch (Exception ex)
				{
					WriteError(ex);
				}
			}
			return loadProperties;
		}

		private static void WriteError(Exception ex)
		{
			// With error tracing off, the exception is dropped silently.
			if (AFETWTrace.IsErrorEnabled)
			{
				AFETWTrace.WriteError(ex);
			}
		}

		// read the machine type from the PE header of a dll file
		private static MachineType GetDllMachineType(string dllPath)
		{
			FileStream fs = null;
			try
			{
				fs = new FileStream(dllPath, FileMode.Open, FileAccess.Read);
				using (BinaryReader br = new BinaryReader(fs))
				{
					FileStream stream = fs;
					// Once the BinaryReader owns the stream, fs is cleared. The finally block then
					// disposes it only if the reader could not be built, and disposing the reader
					// closes it otherwise.
					fs = null;
					// location of the offset to the PE header
					stream.Seek(0x3c, SeekOrigin.Begin);
					// Both reads are little-endian. The two-byte machine field follows the
					// four-byte signature directly.
					int peOffset = br.ReadInt32();
					stream.Seek(peOffset, SeekOrigin.Begin);
					// "PE\0\0" signature
					if (br.ReadUInt32() != 0x4550)
					{
						return MachineType.IMAGE_FILE_MACHINE_UNKNOWN;
					}
					// A value that is not a member of MachineType still casts without error and
					// falls into the default case of GetLoadProperties.
					return (MachineType)br.ReadUInt16();
				}
			}
			finally
			{
				if (fs != null)
				{
					fs.Dispose();
				}
			}
		}

		/// <summary>
		/// Only AMD64, IA64 and I386 change a result in GetLoadProperties; every other member maps
		/// to no load property.
		/// </summary>
		private enum MachineType : ushort
		{
			IMAGE_FILE_MACHINE_UNKNOWN = 0,
			IMAGE_FILE_MACHINE_AM33 = 467,
			IMAGE_FILE_MACHINE_AMD64 = 34404,
			IMAGE_FILE_MACHINE_ARM = 448,
			IMAGE_FILE_MACHINE_EBC = 3772,
			IMAGE_FILE_MACHINE_I386 = 332,
			IMAGE_FILE_MACHINE_IA64 = 512,
			IMAGE_FILE_MACHINE_M32R = 36929,
			IMAGE_FILE_MACHINE_MIPS16 = 614,
			IMAGE_FILE_MACHINE_MIPSFPU = 870,
			IMAGE_FILE_MACHINE_MIPSFPU16 = 1126,
			IMAGE_FILE_MACHINE_POWERPC = 496,
			IMAGE_FILE_MACHINE_POWERPCFP = 497,
			IMAGE_FILE_MACHINE_R4000 = 358,
			IMAGE_FILE_MACHINE_SH3 = 418,
			IMAGE_FILE_MACHINE_SH3DSP = 419,
			IMAGE_FILE_MACHINE_SH4 = 422,
			IMAGE_FILE_MACHINE_SH5 = 424,
			IMAGE_FILE_MACHINE_THUMB = 450,
			IMAGE_FILE_MACHINE_WCEMIPSV2 = 361
		}

		/// <summary>
		/// Bit flags indicating runtime information about a Plug-In
		/// </summary>
		[Flags]
		internal enum PlugInFlags
		{
			/// <summary>
			/// No flags are set for this Plug-In
			/// </summary>
			None = 0,

			/// <summary>
			/// The Plug-In has the IsModelAnalysisRule attribute set to true
			/// </summary>
			IsModelAnalysisRule = 1,

			/// <summary>
			/// The Plug-In has the SupportsChildAnalysisRule attribute set to true
			/// </summary>
			SupportsChildRules = 2,

			/// <summary>
			/// The plug-in has set the Browsable attribute to false
			/// </summary>
			IsNotBrowsable = 4,

			/// <summary>
			/// The Plug-In has the UsesInternalAFValue attribute set to true
			/// </summary>
			UsesInternalAFValue = 8,

			/// <summary>
			/// The Plug-In has the NonEditableConfig attribute set to true
			/// </summary>
			IsNonEditableConfig = 16
		}

		#endregion

		#region Read/write methods for xml file

		// these structs are used for storing assembly and plugin information after reading from the above file
		internal struct AssemblyInfo
		{
			/// <summary>
			/// A mutable struct, so copies are independent. That is why UpdateAssemblyInfo takes it
			/// by ref and each reader fills a local before adding it to a list.
			/// </summary>
			public string Name;
			public string Description;
			public string Version;
			public string FileName;
			public string FilePath;
			public string DirectoryName;
			/// <summary>
			/// Set true for the main assembly and for child assemblies; support assemblies keep
			/// false.
			/// </summary>
			public bool IsPlugInAssembly;
			public AFPlugIn.LoadProperties LoadProperties;
			public DateTime FileDate;
			public int CompatibilityVersion;	// target version of AF plugin model
			public Guid AssemblyID;
			/// <summary>
			/// Holds the whole file as read by GetFileData, replaced on every UpdateAssemblyInfo
			/// call.
			/// </summary>
			public byte[] Data;
			public Exception LoadException;
		}

		internal struct PlugInInfo
		{
			public string Name;
			public string Description;
			public AFPlugIn.PlugInType PlugInType;
			public string TypeName;
			public Guid ID;	// used only for lookup
			public PlugInFlags Flags;
		}

		internal class RegFileInfo
		{
			public RegFileInfo()
			{
				// The main assembly starts as a plug-in assembly with compatibility version 2.
				// Support assemblies start with false and 0, and UpdateAssemblyInfo later replaces
				// the 0 with the default.
				AssemblyInfo = new AssemblyInfo();
				AssemblyInfo.IsPlugInAssembly = true;
				AssemblyInfo.CompatibilityVersion = 2;
				PlugIns = new List<PlugInInfo>();
				SupportAssemblies = new List<AssemblyInfo>();
				ChildAssemblies = new List<AssemblyInfo>();
			}
			/// <summary>
			/// This is a field rather than a property, so readers and UpdateAssemblyInfo can change
			/// the struct in place and pass it by ref.
			/// </summary>
			public AssemblyInfo AssemblyInfo;
			public IList<PlugInInfo> PlugIns { get; private set; }
			public IList<AssemblyInfo> SupportAssemblies { get; private set; }
			public IList<AssemblyInfo> ChildAssemblies { get; private set; }
		}

		internal static RegFileInfo GetRegFileInfo(string filePath)
		{
			// load file if it's a reg file. return null if file is not a reg file
			RegFileInfo regFileInfo = null;
			// Only names ending in .xml, in any case, are opened. Any other extension returns null
			// without touching the file.
			if (String.Equals(Path.GetExtension(filePath), ".xml", StringComparison.OrdinalIgnoreCase))
			{
				StreamReader reader = null;
				try
				{
					// Malformed XML, a bad ID or an unknown enum name throws out of this method;
					// the finally only releases the file.
					reader = new StreamReader(filePath);
					using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { CloseInput = true }))
					{
						// With CloseInput set, the XmlReader now closes the StreamReader, so
						// reader is cleared and the finally disposes it only if XmlReader.Create
						// threw.
						reader = null;
						while (xmlReader.Read())
						{
							if (xmlReader.IsStartElement())
							{
								// The first start element decides everything: anything other than
								// AFRegPlugIn returns null at once.
								if (regFileInfo == null)
								{
									if (String.Equals(xmlReader.Name, "AFRegPlugIn", StringComparison.OrdinalIgnoreCase))
									{
										regFileInfo = new RegFileInfo();
									}
									else
									{
										return null;
									}
								}
								else
								{
									if (String.Equals(xmlReader.Name, AFRegisterPlugIn.ASSEMBLY_XMLNAME, StringComparison.OrdinalIgnoreCase))
									{
										// ReadRegFileAssemblyInfo reads to the end of the
										// document, so only the first Assembly element becomes the
										// main one. Any later Assembly element is read there as a
										// child assembly.
										ReadRegFileAssemblyInfo(xmlReader, regFileInfo, filePath);
									}
								}
							}
						}
					}
				}
				finally
				{
					if (reader != null)
					{
						reader.Dispose();
					}
				}
			}
			return regFileInfo;
		}

		// read into the reader assuming that we are currently inside an AFRegPlugIn.Assembly element tag
		private static void ReadRegFileAssemblyInfo(XmlReader reader, RegFileInfo info, string filePath)
		{
			// Relative FilePath values are combined with the reg file's own directory;
			// Path.Combine keeps an absolute path as it is.
			string parentDir = Path.GetDirectoryName(filePath);

			// ReadElementContentAs moves the reader past the element, so advanced skips the next
			// Read. Without it, the following sibling element would be passed over.
			bool advanced = false;
			while (advanced || reader.Read())
			{
				advanced = false;
				if (reader.IsStartElement())
				{
					if (String.Equals(reader.Name, AFRegisterPlugIn.FILEPATH_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						string path = reader.ReadElementContentAsString();
						info.AssemblyInfo.FilePath = Path.Combine(parentDir, path);
						info.AssemblyInfo.FileName = Path.GetFileName(path);
						advanced = true;
					}
					else if (String.Equals(reader.Name, AFRegisterPlugIn.ID_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						info.AssemblyInfo.AssemblyID = new Guid(reader.ReadElementContentAsString());
						advanced = true;
					}
					else if (String.Equals(reader.Name, AFRegisterPlugIn.NAME_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						info.AssemblyInfo.Name = reader.ReadElementContentAsString();
						advanced = true;
					}
					else if (String.Equals(reader.Name, AFRegisterPlugIn.DESCRIPTION_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						info.AssemblyInfo.Description = reader.ReadElementContentAsString();
						advanced = true;
					}
					else if (String.Equals(reader.Name, AFRegisterPlugIn.DIRECTORY_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						info.AssemblyInfo.DirectoryName = reader.ReadElementContentAsString();
						advanced = true;
					}
					else if (String.Equals(reader.Name, AFRegisterPlugIn.LOADPROPERTIES_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						info.AssemblyInfo.LoadProperties = (AFPlugIn.LoadProperties)Enum.Parse(typeof(AFPlugIn.LoadProperties), reader.ReadElementContentAsString(), true);
						advanced = true;
					}
					else if (String.Equals(reader.Name, AFRegisterPlugIn.COMPATIBILITYVERSION_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						info.AssemblyInfo.CompatibilityVersion = reader.ReadElementContentAsInt();
						advanced = true;
					}
					else if (String.Equals(reader.Name, AFPlugIn.PlugInType.DataReference.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						// Plug-in elements are named after the PlugInType values, for example
						// DataReference or TimeRule.
						ReadRegFilePlugInInfo(reader, info, AFPlugIn.PlugInType.DataReference);
					}
					else if (String.Equals(reader.Name, AFPlugIn.PlugInType.AnalysisRule.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						ReadRegFilePlugInInfo(reader, info, AFPlugIn.PlugInType.AnalysisRule);
					}
					else if (String.Equals(reader.Name, AFPlugIn.PlugInType.TimeRule.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						ReadRegFilePlugInInfo(reader, info, AFPlugIn.PlugInType.TimeRule);
					}
					else if (String.Equals(reader.Name, AFPlugIn.PlugInType.DeliveryChannel.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						ReadRegFilePlugInInfo(reader, info, AFPlugIn.PlugInType.DeliveryChannel);
					}
					// this will be the case only when installing from a reg file
					else if (String.Equals(reader.Name, AFRegisterPlugIn.SUPPORTASSEMBLY_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						ReadRegFileSupportAssemblyInfo(reader, info, parentDir);
					}
					else if (String.Equals(reader.Name, AFRegisterPlugIn.ASSEMBLY_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						ReadRegFileChildAssemblyInfo(reader, info, parentDir);
					}
				}
			}

			// Runs after the whole document is read. It loads the main assembly from FilePath and
			// fills any value the XML left empty.
			UpdateAssemblyInfo(ref info.AssemblyInfo, info.AssemblyInfo.FilePath, parentDir);
		}
		private static void ReadRegFilePlugInInfo(XmlReader reader, RegFileInfo info, AFPlugIn.PlugInType plugInType)
		{
			// Fields not present in the XML stay null, Guid.Empty or None. The entry is added even
			// if no ID was read.
			PlugInInfo plugInInfo = new PlugInInfo();
			plugInInfo.PlugInType = plugInType;
			string xmlName = plugInType.ToString();

			bool advanced = false;
			while (advanced || reader.Read())
			{
				advanced = false;
				if (reader.IsStartElement())
				{
					if (String.Equals(reader.Name, AFRegisterPlugIn.ID_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						plugInInfo.ID = new Guid(reader.ReadElementContentAsString());
						advanced = true;
					}
					else if (String.Equals(reader.Name, AFRegisterPlugIn.NAME_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						plugInInfo.Name = reader.ReadElementContentAsString();
						advanced = true;
					}
					else if (String.Equals(reader.Name, AFRegisterPlugIn.DESCRIPTION_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						plugInInfo.Description = reader.ReadElementContentAsString();
						advanced = true;
					}
					else if (String.Equals(reader.Name, AFRegisterPlugIn.TYPENAME_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						plugInInfo.TypeName = reader.ReadElementContentAsString();
						advanced = true;
					}
					else if (String.Equals(reader.Name, AFRegisterPlugIn.FLAGS_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						plugInInfo.Flags = (PlugInFlags)Enum.Parse(typeof(PlugInFlags), reader.ReadElementContentAsString(), true);
						advanced = true;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && String.Equals(reader.Name, xmlName, StringComparison.OrdinalIgnoreCase))
				{
					// Ends at the end tag named after the plug-in type, for example the TimeRule
					// end tag.
					break;
				}
			}
			info.PlugIns.Add(plugInInfo);
		}
		private static void ReadRegFileSupportAssemblyInfo(XmlReader reader, RegFileInfo info, string rootDir)
		{
			// A support assembly keeps IsPlugInAssembly false and CompatibilityVersion 0 until
			// UpdateAssemblyInfo applies the default.
			AssemblyInfo suppAssemblyInfo = new AssemblyInfo();

			bool advanced = false;
			while (advanced || reader.Read())
			{
				advanced = false;
				if (reader.IsStartElement())
				{
					if (String.Equals(reader.Name, AFRegisterPlugIn.FILEPATH_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						string path = reader.ReadElementContentAsString();
						suppAssemblyInfo.FilePath = Path.Combine(rootDir, path);
						suppAssemblyInfo.FileName = Path.GetFileName(path);
						advanced = true;
					}
					else if (String.Equals(reader.Name, AFRegisterPlugIn.ID_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						suppAssemblyInfo.AssemblyID = new Guid(reader.ReadElementContentAsString());
						advanced = true;
					}
					else if (String.Equals(reader.Name, AFRegisterPlugIn.NAME_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						suppAssemblyInfo.Name = reader.ReadElementContentAsString();
						advanced = true;
					}
					else if (String.Equals(reader.Name, AFRegisterPlugIn.DESCRIPTION_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						suppAssemblyInfo.Description = reader.ReadElementContentAsString();
						advanced = true;
					}
					else if (String.Equals(reader.Name, AFRegisterPlugIn.DIRECTORY_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						suppAssemblyInfo.DirectoryName = reader.ReadElementContentAsString();
						advanced = true;
					}
					else if (String.Equals(reader.Name, AFRegisterPlugIn.LOADPROPERTIES_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						suppAssemblyInfo.LoadProperties = (AFPlugIn.LoadProperties)Enum.Parse(typeof(AFPlugIn.LoadProperties), reader.ReadElementContentAsString(), true);
						advanced = true;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && String.Equals(reader.Name, AFRegisterPlugIn.SUPPORTASSEMBLY_XMLNAME, StringComparison.OrdinalIgnoreCase))
				{
					break;
				}
			}
			// The support file is inspected at once, before the rest of the reg file is read.
			UpdateAssemblyInfo(ref suppAssemblyInfo, suppAssemblyInfo.FilePath, rootDir);
			info.SupportAssemblies.Add(suppAssemblyInfo);
		}
		private static void ReadRegFileChildAssemblyInfo(XmlReader reader, RegFileInfo info, string rootDir)
		{
			// child assemblies inherit some params from parent assembly
			AssemblyInfo childAssemblyInfo = new AssemblyInfo();
			// Copies the parent's values as read so far. Parent elements that appear after this
			// child element are not inherited, and the parent's own UpdateAssemblyInfo runs only
			// later.
			childAssemblyInfo.AssemblyID = info.AssemblyInfo.AssemblyID;
			childAssemblyInfo.Name = info.AssemblyInfo.Name;
			childAssemblyInfo.Description = info.AssemblyInfo.Description;
			childAssemblyInfo.CompatibilityVersion = info.AssemblyInfo.CompatibilityVersion;
			childAssemblyInfo.IsPlugInAssembly = true;
			
			bool advanced = false;
			while (advanced || reader.Read())
			{
				advanced = false;
				if (reader.IsStartElement())
				{
					if (String.Equals(reader.Name, AFRegisterPlugIn.FILEPATH_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						string path = reader.ReadElementContentAsString();
						childAssemblyInfo.FilePath = Path.Combine(rootDir, path);
						childAssemblyInfo.FileName = Path.GetFileName(path);
						advanced = true;
					}
					else if (String.Equals(reader.Name, AFRegisterPlugIn.DIRECTORY_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						childAssemblyInfo.DirectoryName = reader.ReadElementContentAsString();
						advanced = true;
					}
					else if (String.Equals(reader.Name, AFRegisterPlugIn.LOADPROPERTIES_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						childAssemblyInfo.LoadProperties = (AFPlugIn.LoadProperties)Enum.Parse(typeof(AFPlugIn.LoadProperties), reader.ReadElementContentAsString(), true);
						advanced = true;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && String.Equals(reader.Name, AFRegisterPlugIn.ASSEMBLY_XMLNAME, StringComparison.OrdinalIgnoreCase))
				{
					break;
				}
			}
			// Since the child already holds the parent's id, UpdateAssemblyInfo replaces it only
			// if the parent's id was still empty.
			UpdateAssemblyInfo(ref childAssemblyInfo, childAssemblyInfo.FilePath, rootDir);
			info.ChildAssemblies.Add(childAssemblyInfo);
		}

		internal static void UpdateAssemblyInfo(ref AssemblyInfo info, string filePath, string rootDir)
		{
			Guid assemblyID;
			string name, description, version, fileName, dirName;
			DateTime fileDate;
			AFPlugIn.LoadProperties loadProperties;
			byte[] data;
			Exception loadException;

			// An oversized file makes GetAssemblyInfo throw, which leaves this method and leaves
			// info partly filled; other failures arrive in loadException.
			GetAssemblyInfo(filePath, rootDir, out assemblyID, out name, out description, out version, out fileName, out dirName,
				out fileDate, out loadProperties, out data, out loadException);

			// Values from the XML win for id, name, description and directory; the file supplies
			// them only when they are empty.
			if (info.AssemblyID == Guid.Empty)
			{
				info.AssemblyID = assemblyID;
			}
			if (String.IsNullOrEmpty(info.Name))
			{
				info.Name = name;
			}
			if (String.IsNullOrEmpty(info.Description))
			{
				info.Description = description;
			}
			if (String.IsNullOrEmpty(info.DirectoryName))
			{
				info.DirectoryName = dirName;
			}
			// CompatibilityVersion is never read from the file here, only defaulted when it is 0.
			if (info.CompatibilityVersion == 0)
			{
				info.CompatibilityVersion = AFRegisterPlugIn.DefaultCompatibilityVersion;
			}

			// Keeps an earlier exception and takes the new one only when none is stored.
			if (info.LoadException == null)
			{
				info.LoadException = loadException;
			}
			// Bits are merged by OR, so XML-declared bits survive. For example, XML x86 with a
			// file detected as NET4 gives x86 plus NET4.
			info.LoadProperties |= loadProperties;

			// Version, date and bytes always come from the file and overwrite any earlier values.
			info.Version = version;
			info.FileDate = fileDate;
			info.Data = data;
		}
		#endregion
	}
}
