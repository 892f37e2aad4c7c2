/*
 * Collects registration metadata for plug-in assemblies, either by loading an assembly file from
 * disk or by parsing an XML registration file whose root element is AFRegPlugIn. For a file on
 * disk, GetAssemblyInfo derives an ID, name, description, version, bitness and runtime flags and a
 * target subdirectory, and reads the whole file into memory. When loading fails, it falls back to
 * the file's version resource and its raw PE header. For a registration file, GetRegFileInfo
 * builds a RegFileInfo with nested readers for plug-in, support-assembly and child-assembly
 * entries, and then calls UpdateAssemblyInfo on each assembly entry to fill its gaps from the file
 * on disk. Load errors are kept as the first exception seen rather than thrown, but an oversized
 * file, a malformed XML value or a plug-in type without a Guid attribute still throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using OSIsoft.CommandLine;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF
{
	#region AFRegisterPlugIn Class

    internal static partial class AFRegisterPlugIn
	{
		#region Constants

		/// <summary>
		/// Applied by the RegFileInfo constructor, and by UpdateAssemblyInfo whenever a
		/// compatibility version is still 0, meaning it was not given.
		/// </summary>
		internal const int DefaultCompatibilityVersion = 2;

        internal const string CURRENT_SCHEMA_VERSION = "1.0";

		/// <summary>
		/// Element names matched case-insensitively by the registration file readers below.
		/// </summary>
		internal const string SCHEMAVERSION_XMLNAME = "SchemaVersion";
		internal const string SOFTWAREVERSION_XMLNAME = "SoftwareVersion";
		internal const string CREATED_XMLNAME = "Created";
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

		#endregion

		#region Internal Methods

		/// <summary>
		/// Loads the assembly and derives each out value. Exceptions from loading or reflection are
		/// stored in loadException instead of thrown, and later fallbacks fill whatever is still
		/// empty. The file's name, timestamp and bytes are read after all the try blocks, so a
		/// missing file throws from here even though load errors do not.
		/// </summary>
		internal static Assembly GetAssemblyInfo(
			string assemblyFile, string rootDir, 
			out Guid assemblyID, out string name, out string description, out string version,
			out string fileName, out string dirName, out DateTime fileDate, 
			out AFPlugIn.LoadProperties loadProperties, out byte[] data, out Exception loadException)
		{
			// These outs are preset so that each has a defined value if a call below throws
			// partway through; fileName, fileDate and data are assigned unconditionally at the
			// end.
			assemblyID = Guid.Empty;
			name = string.Empty;
			description = string.Empty;
			version = string.Empty;
			dirName = string.Empty;
			loadProperties = AFPlugIn.LoadProperties.None;
			loadException = null;

			Assembly a = null;
			try
			{
				a = Assembly.LoadFile(assemblyFile);
				assemblyID = GetAssemblyID(a, rootDir);
				
				name = a.FullName;

				// The subdirectory is built from the PE-derived flags, and Bits32 wins over
				// Bits64. For example, Net4 plus Bits64 gives FMT_NET4_DIRNAME, a backslash, then
				// FMT_64BIT_DIRNAME, while Net4 alone gives just FMT_NET4_DIRNAME.
				loadProperties = GetLoadProperties(a);
				if((loadProperties & AFPlugIn.LoadProperties.Net4) != AFPlugIn.LoadProperties.None)
					dirName = RegPlugIn.Properties.NonTranslatable.FMT_NET4_DIRNAME;
				if((loadProperties & AFPlugIn.LoadProperties.Bits32) != AFPlugIn.LoadProperties.None)
				{
					if(!string.IsNullOrEmpty(dirName))
						dirName += "\\";
					dirName += RegPlugIn.Properties.NonTranslatable.FMT_32BIT_DIRNAME;
				}
				else if((loadProperties & AFPlugIn.LoadProperties.Bits64) != AFPlugIn.LoadProperties.None)
				{
					if(!string.IsNullOrEmpty(dirName))
						dirName += "\\";
					dirName += RegPlugIn.Properties.NonTranslatable.FMT_64BIT_DIRNAME;
				}

				AssemblyDescriptionAttribute desc = GetCustomAttribute<AssemblyDescriptionAttribute>(a);
				if(!object.ReferenceEquals(desc, null))
					description = desc.Description;

                // Flags from LoadPropertiesAttribute are OR'ed in after dirName is built, so they
                // change the returned flags but never the directory.
                IEnumerable<AFPlugIn.LoadPropertiesAttribute> assemProps = GetCustomAttributes<AFPlugIn.LoadPropertiesAttribute>(a);
                if (!object.ReferenceEquals(assemProps, null))
                {
                    foreach (AFPlugIn.LoadPropertiesAttribute prop in assemProps)
                    {
                        loadProperties |= prop.LoadProperties;
                    }
                }
			}
			catch(Exception exc)
			{
				// Only the first exception is kept, so the reported error is the earliest failure.
				if(loadException == null)
					loadException = exc;
			}

			// A loaded assembly gives its version from attributes; otherwise the Win32 file
			// version resource is used, with null normalised to empty.
			if(a != null)
				version = GetVersionString(a, null);
			else
			{
				try
				{
					FileVersionInfo verInfo = FileVersionInfo.GetVersionInfo(assemblyFile);
					version = verInfo.FileVersion;
					if(string.IsNullOrEmpty(version))
						version = string.Empty;
				}
				catch(Exception exc)
				{
					if(loadException == null)
						loadException = exc;
				}

				try
				{
					// This PE-header fallback runs only when Assembly.LoadFile itself failed; if
					// loading succeeded and a later step threw, the flags gathered up to that
					// point are kept.
					loadProperties = GetLoadProperties(assemblyFile);
				}
				catch(Exception exc)
				{
					if(loadException == null)
						loadException = exc;
				}
			}

			// When no Guid attribute produced an ID, the ID is derived from the file path relative
			// to rootDir, so it stays stable for the same layout.
			if(assemblyID == Guid.Empty)
				assemblyID = GetAssemblyID(assemblyFile, rootDir);
			if(string.IsNullOrEmpty(name))
				name = Path.GetFileNameWithoutExtension(assemblyFile);

			fileName = Path.GetFileName(assemblyFile);
			FileInfo info = new FileInfo(assemblyFile);
			fileDate = info.LastWriteTimeUtc;
			// GetFileData sizes its buffer with an int, so files over Int32.MaxValue bytes are
			// rejected before reading.
			if(info.Length > Int32.MaxValue)
				throw new InvalidProgramException(string.Format(RegPlugIn.Properties.Resources.Culture, RegPlugIn.Properties.Resources.ERR_ASSEMBLY_TOO_LARGE, assemblyFile));
			data = GetFileData(info);

			return a;
		}

		/// <summary>
		/// Reads the entire file into one array; the caller has already checked that the length
		/// fits in an int.
		/// </summary>
		private static byte[] GetFileData(FileInfo info)
		{
			int size = (int)info.Length;
			byte[] data = new byte[size];
			using(FileStream strm = info.OpenRead())
			{
				strm.Read(data, 0, size);
			}
			return data;
		}

		/// <summary>
		/// Returns true as soon as GetPlugInInfo accepts any type in the assembly, and the assembly
		/// ID is already set when it does. Returns false when no type qualifies or loading fails.
		/// An exception from one type is recorded and the scan moves on to the next type.
		/// </summary>
		internal static bool IsPlugInAssembly(string assemblyFile, string rootDir, out Guid assemblyID, out AFPlugIn.LoadProperties loadProperties, out Exception loadException)
		{
			assemblyID = Guid.Empty;
			loadProperties = AFPlugIn.LoadProperties.None;
			loadException = null;

			try
			{
				Assembly a = Assembly.LoadFile(assemblyFile);
				if(a != null)
				{
					assemblyID = GetAssemblyID(a, rootDir);
					loadProperties = GetLoadProperties(a);

					Type[] theTypes = GetAssemblyTypes(a);
					if(theTypes != null && theTypes.Length > 0)
					{
						foreach(Type t in theTypes)
						{
							try
							{
								// Types may be null here because GetAssemblyTypes can return the
								// partial array from ReflectionTypeLoadException, where types that
								// failed to load are null.
								if(t != null)
								{
									AFPlugIn.PlugInType plugInType;
									int compatibilityVersion;
									Guid id;
									string typeName, name, description;
									PlugInFlags flags;
									if(GetPlugInInfo(t, out plugInType, out compatibilityVersion, out id, out typeName, out name, out description, out flags))
										return true;
								}
							}
							catch(Exception exc)
							{
								if(loadException == null)
									loadException = exc;
							}
						}
					}
				}
				else
					loadProperties = GetLoadProperties(assemblyFile);
			}
			catch(Exception exc)
			{
				if(loadException == null)
					loadException = exc;
			}

			if(assemblyID == Guid.Empty)
				assemblyID = GetAssemblyID(assemblyFile, rootDir);

			return false;
		}

		/// <summary>
		/// On a partial type-load failure this prints the loader messages in red to the console and
		/// still returns the types that did load, so scanning can continue.
		/// </summary>
		internal static Type[] GetAssemblyTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException exc)
			{
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("Error Processing '{0}': {1}", assembly.FullName, exc.Message);
                sb.AppendLine();

                // A message is printed only if it differs from the one just before it, starting
                // from the outer message. Repeated adjacent loader errors collapse to one line,
                // but duplicates that are not adjacent are printed again.
                string lastMessage = exc.Message;
                foreach (Exception inner in exc.LoaderExceptions)
                {
                    if (!string.Equals(inner.Message, lastMessage, StringComparison.OrdinalIgnoreCase))
                        sb.AppendLine(inner.Message);
                    lastMessage = inner.Message;
                }

                CommandLineParser.WriteLine(ConsoleColor.Red, sb.ToString());
				
				return exc.Types;
			}
		}

		/// <summary>
		/// The Description attribute text is split at its first semicolon into a name and a
		/// description. For example, "Pump Rule; Checks flow" gives name "Pump Rule" and
		/// description "Checks flow". A semicolon at index 0 is not treated as a split point, so
		/// the whole trimmed text becomes the name. Throws when the type has no GuidAttribute,
		/// because the ID is required.
		/// </summary>
		internal static void GetTypeInfo(Type t, out string typeName, out string name, out string description, out Guid id)
		{
			typeName = t.FullName;

			DescriptionAttribute desc = GetCustomAttribute<DescriptionAttribute>(t);
			if(!object.ReferenceEquals(desc, null))
			{
				string text = desc.Description;
				int i = text.IndexOf(';');
				if(i > 0)
				{
					name = text.Substring(0, i).Trim();
					description = text.Substring(i+1).Trim();
				}
				else
				{
					name = text.Trim();
					description = string.Empty;
				}
			}
			else
			{
				name = t.Name;
				description = string.Empty;
			}

			GuidAttribute guidAttr = GetCustomAttribute<GuidAttribute>(t);
			if (!object.ReferenceEquals(guidAttr, null))
			{
				id = new Guid(guidAttr.Value);
				return;
			}

            throw new InvalidProgramException(string.Format(RegPlugIn.Properties.Resources.Culture, RegPlugIn.Properties.Resources.ERR_PLUGIN_GUID_NOT_FOUND, t.FullName, Path.GetFileName(t.Assembly.Location)));
		}

		/// <summary>
		/// Maps a companion file to the assembly it belongs to. "Foo.dll.config" gives "Foo.dll",
		/// "Foo.resources.dll" gives "Foo.dll", and "Foo.pdb" gives "Foo.dll". The check index &gt;
		/// 0 ignores names that start with the suffix.
		/// </summary>
		internal static string GetParentAssemblyName(string filePath)
		{
			string fileName = Path.GetFileName(filePath);

			string parentName = null;
			int index = fileName.LastIndexOf(".config", StringComparison.OrdinalIgnoreCase);
			if(index > 0)
				parentName = fileName.Remove(index);
			else
			{
				index = fileName.LastIndexOf(".resources", StringComparison.OrdinalIgnoreCase);
				if(index > 0)
					parentName = fileName.Remove(index) + ".dll";
				else
					parentName = Path.ChangeExtension(fileName, ".dll");
			}
			
			// "Foo.dll" maps to itself, so an assembly gets null rather than being its own parent.
			if(string.Equals(fileName, parentName, StringComparison.OrdinalIgnoreCase))
				parentName = null;

			return parentName;
		}

		internal static string GetVersionString(Assembly theAssembly, string label)
		{
			StringBuilder sb = new StringBuilder();
						
			AssemblyFileVersionAttribute ver = Attribute.GetCustomAttribute(theAssembly, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
			if(ver != null)
				sb.AppendFormat("{0}", ver.Version);
			else
			{
				AssemblyName n = theAssembly.GetName();
				sb.AppendFormat("{0}", n.Version.ToString());
			}
			if(!string.IsNullOrEmpty(label))
				sb.AppendFormat(" {0}", label);

			AssemblyBuildLabelAttribute lbl = Attribute.GetCustomAttribute(theAssembly, typeof(AssemblyBuildLabelAttribute)) as AssemblyBuildLabelAttribute; 
			if((lbl != null) && !string.IsNullOrEmpty(lbl.BuildLabel))
				sb.AppendFormat(" {0}", lbl.BuildLabel);

			AssemblyConfigurationAttribute cfg = Attribute.GetCustomAttribute(theAssembly, typeof(AssemblyConfigurationAttribute)) as AssemblyConfigurationAttribute; 
			if((cfg != null) && !string.IsNullOrEmpty(cfg.Configuration) && (cfg.Configuration.IndexOf("RELEASE", StringComparison.OrdinalIgnoreCase) < 0))
				sb.AppendFormat(" ({0})", cfg.Configuration);

			return sb.ToString(); 
		}

		/// <summary>
		/// Splits both paths on the directory separator and drops the longest common leading run of
		/// segments, compared case-insensitively. For example, "C:\A\B\x.dll" under root "C:\A"
		/// gives "B\x.dll", and a trailing separator on the root gives the same result. If even the
		/// first segment differs, the result is empty, not a relative path.
		/// </summary>
		internal static string GetRelativePath(string originalPath, string rootDir)
		{
			if(string.IsNullOrEmpty(rootDir))
				return originalPath;

			List<string> list = new List<string>();
			string[] origParts = originalPath.Split(Path.DirectorySeparatorChar);
			string[] rootParts = rootDir.Split(Path.DirectorySeparatorChar);

			int minIndex = Math.Min(origParts.Length, rootParts.Length);
			int rootIndex = -1;
			int index;
			for(index = 0; index < minIndex; index++)
			{
				if(!string.Equals(origParts[index], rootParts[index],StringComparison.OrdinalIgnoreCase))
					break;
				rootIndex = index;
			}
			if(rootIndex == -1)
				return string.Empty;

			for(index = rootIndex+1; index < origParts.Length; index++)
				list.Add(origParts[index]);
			
			return string.Join(Path.DirectorySeparatorChar.ToString(), list.ToArray());
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Prefers the assembly's Guid attribute. A malformed value is swallowed so that it falls
		/// through to the name-derived ID.
		/// </summary>
		private static Guid GetAssemblyID(Assembly assembly, string rootDir)
		{
			Guid assemblyId = Guid.Empty;
			try
			{
				GuidAttribute guidAttr = GetCustomAttribute<GuidAttribute>(assembly);
				if(!object.ReferenceEquals(guidAttr, null))
					assemblyId = new Guid(guidAttr.Value);
			}
			catch
			{
				// ignore this one
			}

			if(assemblyId == Guid.Empty)
				assemblyId = GetAssemblyID(assembly.FullName, rootDir);

			return assemblyId;
		}

		/// <summary>
		/// Without a root only the file name is hashed, so the same file gets the same ID wherever
		/// it sits. With a root, an empty relative path (no common prefix) yields Guid.Empty.
		/// </summary>
		internal static Guid GetAssemblyID(string fullName, string rootDir)
		{
			if(string.IsNullOrEmpty(fullName))
				return Guid.Empty;

			string relativePath;
			if(string.IsNullOrEmpty(rootDir))
				relativePath = Path.GetFileName(fullName);
			else
				relativePath = GetRelativePath(fullName, rootDir);

			return GetAssemblyID(relativePath);
		}

		/// <summary>
		/// XOR-folds the low byte of each character into 16 bytes. For example, "ab" gives 0x61 and
		/// 0x62 in the first two bytes and zero elsewhere, and a 17th character folds back into
		/// byte 0. The result is deterministic, but different strings can produce the same ID.
		/// </summary>
		internal static Guid GetAssemblyID(string assemblyName)
		{
			Guid assemblyId = Guid.Empty;
			if(!string.IsNullOrEmpty(assemblyName))
			{
				byte[] idBytes = new byte[16];
				for(int i = 0; i < assemblyName.Length; i++)
					idBytes[i%16] ^= unchecked((byte)assemblyName[i]);
				assemblyId = new Guid(idBytes);
			}
			return assemblyId;
		}

		/// <summary>
		/// Thin wrappers over the reflection extension methods; the single-attribute forms return
		/// null when the attribute is absent.
		/// </summary>
		private static T GetCustomAttribute<T>(Assembly assembly) where T : Attribute
		{
			return assembly.GetCustomAttribute<T>();
		}

		private static T GetCustomAttribute<T>(Type type) where T : Attribute
		{
			return type.GetCustomAttribute<T>();
		}

		private static IEnumerable<T> GetCustomAttributes<T>(Assembly assembly) where T : Attribute
		{
			return assembly.GetCustomAttributes<T>();
		}

		/// <summary>
		/// Required32Bit or Unmanaged32Bit means Bits32, and otherwise PE32Plus means Bits64. An
		/// IL-only AnyCPU image gets neither flag. Each test compares against
		/// NotAPortableExecutableImage because that member is zero.
		/// </summary>
		private static AFPlugIn.LoadProperties GetLoadProperties(Assembly assembly)
		{
			AFPlugIn.LoadProperties loadProperties = AFPlugIn.LoadProperties.None;

			if(assembly != null)
			{
				PortableExecutableKinds ptype;
				ImageFileMachine imachine;
				assembly.ManifestModule.GetPEKind(out ptype, out imachine);
				if(((ptype & PortableExecutableKinds.Required32Bit) != PortableExecutableKinds.NotAPortableExecutableImage) ||
					(((ptype & PortableExecutableKinds.Unmanaged32Bit) != PortableExecutableKinds.NotAPortableExecutableImage)))
				{
					loadProperties |= AFPlugIn.LoadProperties.Bits32;
				}
				else if((ptype & PortableExecutableKinds.PE32Plus) != PortableExecutableKinds.NotAPortableExecutableImage)
					loadProperties |= AFPlugIn.LoadProperties.Bits64;
			
				if(assembly.ImageRuntimeVersion.StartsWith("v4.", StringComparison.OrdinalIgnoreCase))
					loadProperties |= AFPlugIn.LoadProperties.Net4;
			}

			return loadProperties;
		}

		/// <summary>
		/// Fallback for files that will not load as managed assemblies. It maps the PE machine
		/// field to a bitness, logs any error through tracing and returns None instead of throwing.
		/// This path never sets Net4.
		/// </summary>
		private static AFPlugIn.LoadProperties GetLoadProperties(string filePath)
		{
			AFPlugIn.LoadProperties loadProperties = AFPlugIn.LoadProperties.None;

			if(!string.IsNullOrEmpty(filePath))
			{
				try
				{
					MachineType machType = GetDllMachineType(filePath);
					switch(machType)
					{
						case MachineType.IMAGE_FILE_MACHINE_IA64:
						case MachineType.IMAGE_FILE_MACHINE_AMD64:
							loadProperties |= AFPlugIn.LoadProperties.Bits64;
							break;
						case MachineType.IMAGE_FILE_MACHINE_I386:
							loadProperties |= AFPlugIn.LoadProperties.Bits32;
							break;
						default:
							break;
					}
				}
				catch(Exception exc)
				{
                    WriteError(exc);
				}
			}

			return loadProperties;
		}

		private static void WriteError(Exception ex)
		{
			AFTrace.TraceEvent(ex);
		}

		#region Assembly Machine Type

		/// <summary>
		/// Machine field values from the PE/COFF header; only AMD64, IA64 and I386 affect the
		/// result.
		/// </summary>
		private enum MachineType : ushort
		{
			IMAGE_FILE_MACHINE_UNKNOWN = 0,
			IMAGE_FILE_MACHINE_AM33 = 0x01d3,
			IMAGE_FILE_MACHINE_AMD64 = 0x8664,
			IMAGE_FILE_MACHINE_ARM = 0x01c0,
			IMAGE_FILE_MACHINE_EBC = 0x0EBC,
			IMAGE_FILE_MACHINE_I386 = 0x014c,
			IMAGE_FILE_MACHINE_IA64 = 0x0200,
			IMAGE_FILE_MACHINE_M32R = 0x9041,
			IMAGE_FILE_MACHINE_MIPS16 = 0x0266,
			IMAGE_FILE_MACHINE_MIPSFPU = 0x0366,
			IMAGE_FILE_MACHINE_MIPSFPU16 = 0x0466,
			IMAGE_FILE_MACHINE_POWERPC = 0x01F0,
			IMAGE_FILE_MACHINE_POWERPCFP = 0x01f1,
			IMAGE_FILE_MACHINE_R4000 = 0x0166,
			IMAGE_FILE_MACHINE_SH3 = 0x01a2,
			IMAGE_FILE_MACHINE_SH3DSP = 0x01a3,
			IMAGE_FILE_MACHINE_SH4 = 0x01a6,
			IMAGE_FILE_MACHINE_SH5 = 0x01a8,
			IMAGE_FILE_MACHINE_THUMB = 0x01c2,
			IMAGE_FILE_MACHINE_WCEMIPSV2 = 0x0169
		}

		/// <summary>
		/// Follows the 4-byte pointer stored at offset 0x3c to the PE signature, checks it, and
		/// returns the 2-byte machine field that follows it. A file without the signature gives
		/// UNKNOWN.
		/// </summary>
		private static MachineType GetDllMachineType(string dllPath)
		{
			FileStream fs = null;
			try
			{
				fs = new FileStream(dllPath, FileMode.Open);
				using(BinaryReader br = new BinaryReader(fs))
				{
					// Ownership passes to the BinaryReader, which disposes the stream; fs is
					// cleared so that finally disposes it only if creating the reader threw.
					var fsTmp = fs;
					fs = null;
					fsTmp.Seek(0x3c, SeekOrigin.Begin);
					int peOffset = br.ReadInt32();
					fsTmp.Seek(peOffset, SeekOrigin.Begin);
					uint peHead = br.ReadUInt32();
				    if(peHead != 0x00004550) // "PE\0\0", little-endian
						return MachineType.IMAGE_FILE_MACHINE_UNKNOWN;
					return (MachineType)br.ReadUInt16();
				}
			}
			finally
			{
				if(fs != null)
					fs.Dispose();
			}
		}

		#endregion

		#endregion

		#region Assembly Info

		/// <summary>
		/// A value type, so code that changes one must work on a variable or a ref and store it
		/// back, as ReadRegFileAssemblyInfo does.
		/// </summary>
		internal struct AssemblyInfo
		{
			public string Name;
			public string Description;
			public string Version;
			public string FileName;
			public string FilePath;
			public string DirectoryName;
			public bool IsPlugInAssembly;
			public AFPlugIn.LoadProperties LoadProperties;
			public DateTime FileDate;
			public int CompatibilityVersion;
			public Guid AssemblyID;
			public byte[] Data;
			public Exception LoadException;
		}

		#endregion

		#region Plug In Info

		/// <summary>
		/// One plug-in entry read from a registration file.
		/// </summary>
		internal struct PlugInInfo
		{
			public string Name;
			public string Description;
			public AFPlugIn.PlugInType PlugInType;
			public string TypeName;
			public Guid ID;
            public PlugInFlags Flags;
		}

        /// <summary>
        /// Parsed from registration text by Enum.Parse with ignoreCase, so comma-separated names
        /// such as "IsNotBrowsable, SupportsChildRules" combine.
        /// </summary>
        [Flags]
        internal enum PlugInFlags
        {
            None = 0,
            IsModelAnalysisRule = 0x01,
            SupportsChildRules = 0x02,
            IsNotBrowsable = 0x04,
            UsesInternalAFValue = 0x08,
            IsNonEditableConfig = 0x10
        }
		#endregion

		#region Reg File Info

		/// <summary>
		/// Holds a parsed registration file. The main assembly is assumed to be a plug-in assembly
		/// with the default compatibility version until the XML says otherwise.
		/// </summary>
		internal class RegFileInfo
		{
			public RegFileInfo()
			{
				// AssemblyInfo is a field, not a property, so these assignments change the stored
				// struct in place rather than a copy.
				AssemblyInfo.IsPlugInAssembly = true;
				AssemblyInfo.CompatibilityVersion = DefaultCompatibilityVersion;
				PlugIns = new List<PlugInInfo>();
				SupportAssemblies = new List<AssemblyInfo>();
				ChildAssemblies = new List<AssemblyInfo>();
			}

			public AssemblyInfo AssemblyInfo;
			public IList<PlugInInfo> PlugIns { get; private set; }
			public IList<AssemblyInfo> SupportAssemblies { get; private set; }
			public IList<AssemblyInfo> ChildAssemblies { get; private set; }
		}

		/// <summary>
		/// Returns null for a non-.xml path or for a first element other than AFRegPlugIn.
		/// ReadRegFileAssemblyInfo reads to the end of the document, so any later Assembly element
		/// is handled there as a child assembly, not by this loop.
		/// </summary>
		internal static RegFileInfo GetRegFileInfo(string filePath)
		{
			RegFileInfo theInfo = null;
			if(string.Equals(Path.GetExtension(filePath), ".xml", StringComparison.OrdinalIgnoreCase))
			{
                // Cleared once the XmlReader owns the stream with CloseInput, so finally disposes
                // it only if XmlReader.Create throws.
                StreamReader strm = null; 
                try
				{
                    strm = new StreamReader(filePath);
					using(XmlReader reader = XmlReader.Create(strm, new XmlReaderSettings { CloseInput = true }))
					{
                        strm = null;
						while(reader.Read())
						{
							if(reader.IsStartElement())
							{
								if(theInfo == null)
								{
									if(string.Equals(reader.Name, "AFRegPlugIn", StringComparison.OrdinalIgnoreCase))
										theInfo = new RegFileInfo() { };
									else
										return null;
								}
								else if(string.Equals(reader.Name, ASSEMBLY_XMLNAME, StringComparison.OrdinalIgnoreCase))
									ReadRegFileAssemblyInfo(reader, theInfo, filePath);
							}
						}
					}
				}
				finally
				{
					if(strm != null)
						strm.Dispose();
				}
			}

			return theInfo;
		}

		/// <summary>
		/// Reads the main assembly's fields until the document ends. ReadElementContentAsString
		/// already moves past the element, so advanced skips the next Read to avoid skipping a
		/// sibling. FilePath is resolved against the registration file's directory.
		/// </summary>
		private static void ReadRegFileAssemblyInfo(XmlReader reader, RegFileInfo info, string filePath)
		{
			string dir = Path.GetDirectoryName(filePath);
			bool advanced = false;
			while(advanced || reader.Read())
			{
				advanced = false;
				if(reader.IsStartElement())
				{
					if(string.Equals(reader.Name, FILEPATH_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						string path = reader.ReadElementContentAsString();
						info.AssemblyInfo.FilePath = Path.Combine(dir, path);
						info.AssemblyInfo.FileName = Path.GetFileName(path);
						advanced = true;
					}
					else if(string.Equals(reader.Name, ID_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						// A malformed Guid, enum or integer value throws here, and the exception
						// leaves GetRegFileInfo.
						info.AssemblyInfo.AssemblyID = new Guid(reader.ReadElementContentAsString());
						advanced = true;
					}
					else if (string.Equals(reader.Name, NAME_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						info.AssemblyInfo.Name = reader.ReadElementContentAsString();
						advanced = true;
					}
					else if (string.Equals(reader.Name, DESCRIPTION_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						info.AssemblyInfo.Description = reader.ReadElementContentAsString();
						advanced = true;
					}
					else if (string.Equals(reader.Name, DIRECTORY_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						info.AssemblyInfo.DirectoryName = reader.ReadElementContentAsString();
						advanced = true;
					}
					else if (string.Equals(reader.Name, LOADPROPERTIES_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						info.AssemblyInfo.LoadProperties = (AFPlugIn.LoadProperties)Enum.Parse(typeof(AFPlugIn.LoadProperties), reader.ReadElementContentAsString(), true);
						advanced = true;
					}
					else if (string.Equals(reader.Name, COMPATIBILITYVERSION_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						info.AssemblyInfo.CompatibilityVersion = reader.ReadElementContentAsInt();
						advanced = true;
					}
					else if(string.Equals(reader.Name, AFPlugIn.PlugInType.Data.ToString(), StringComparison.OrdinalIgnoreCase))
						ReadRegFilePlugInInfo(reader, info, AFPlugIn.PlugInType.Data);
					else if(string.Equals(reader.Name, AFPlugIn.PlugInType.Rule.ToString(), StringComparison.OrdinalIgnoreCase))
						ReadRegFilePlugInInfo(reader, info, AFPlugIn.PlugInType.Rule);
                    else if (string.Equals(reader.Name, AFPlugIn.PlugInType.RuleTemplate.ToString(), StringComparison.OrdinalIgnoreCase))
						ReadRegFilePlugInInfo(reader, info, AFPlugIn.PlugInType.RuleTemplate);
                    else if (string.Equals(reader.Name, AFPlugIn.PlugInType.ModelingRuleHelper.ToString(), StringComparison.OrdinalIgnoreCase))
                        ReadRegFilePlugInInfo(reader, info, AFPlugIn.PlugInType.ModelingRuleHelper);
					else if(string.Equals(reader.Name, SUPPORTASSEMBLY_XMLNAME, StringComparison.OrdinalIgnoreCase))
						ReadRegFileSupportAssemblyInfo(reader, info, dir);
					else if(string.Equals(reader.Name, ASSEMBLY_XMLNAME, StringComparison.OrdinalIgnoreCase))
						ReadRegFileChildAssemblyInfo(reader, info, dir);
				}
			}
            
            // Runs after the whole document is read, so ID, name, description and directory given
            // in the XML take precedence over what is read from the file. Child entries were
            // filled earlier, so they see only the main-assembly elements that came before them.
            AssemblyInfo tmpInfo = info.AssemblyInfo;
            UpdateAssemblyInfo(ref tmpInfo, info.AssemblyInfo.FilePath, dir);
            info.AssemblyInfo = tmpInfo; 

		}

		/// <summary>
		/// Reads fields until the end element named after the plug-in type. The entry is added even
		/// when fields are missing, in which case the ID stays Guid.Empty.
		/// </summary>
		private static void ReadRegFilePlugInInfo(XmlReader reader, RegFileInfo info, AFPlugIn.PlugInType plugInType)
		{
			PlugInInfo pluginInfo = new PlugInInfo();
			pluginInfo.PlugInType = plugInType;
			string plugInTypeString = plugInType.ToString();
			bool advanced = false;
			while(advanced || reader.Read())
			{
				advanced = false;
				if(reader.IsStartElement())
				{
					if(string.Equals(reader.Name, ID_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						pluginInfo.ID = new Guid(reader.ReadElementContentAsString());
						advanced = true;
					}
					else if(string.Equals(reader.Name, NAME_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						pluginInfo.Name = reader.ReadElementContentAsString();
						advanced = true;
					}
					else if(string.Equals(reader.Name, DESCRIPTION_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						pluginInfo.Description = reader.ReadElementContentAsString();
						advanced = true;
					}
					else if(string.Equals(reader.Name, TYPENAME_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						pluginInfo.TypeName = reader.ReadElementContentAsString();
						advanced = true;
					}
                    else if(string.Equals(reader.Name, FLAGS_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        pluginInfo.Flags = (PlugInFlags)Enum.Parse(typeof(PlugInFlags), reader.ReadElementContentAsString(), true);
                        advanced = true;
                    }
				}
				else if(reader.NodeType == XmlNodeType.EndElement)
				{
					if(string.Equals(reader.Name, plugInTypeString, StringComparison.OrdinalIgnoreCase))
						break;
				}
			}
			info.PlugIns.Add(pluginInfo);
		}

		/// <summary>
		/// Stops at the SupportAssembly end element. No compatibility version is read here, so
		/// UpdateAssemblyInfo sets the default, and IsPlugInAssembly stays false.
		/// </summary>
		private static void ReadRegFileSupportAssemblyInfo(XmlReader reader, RegFileInfo info, string rootDir)
		{
			AssemblyInfo assemInfo = new AssemblyInfo();
			bool advanced = false;
			while(advanced || reader.Read())
			{
				advanced = false;
				if(reader.IsStartElement())
				{
					if(string.Equals(reader.Name, FILEPATH_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						string path = reader.ReadElementContentAsString();
						assemInfo.FilePath = Path.Combine(rootDir, path);
						assemInfo.FileName = Path.GetFileName(path);
						advanced = true;
					}
					else if(string.Equals(reader.Name, ID_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						assemInfo.AssemblyID = new Guid(reader.ReadElementContentAsString());
						advanced = true;
					}
					else if (string.Equals(reader.Name, NAME_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						assemInfo.Name = reader.ReadElementContentAsString();
						advanced = true;
					}
					else if (string.Equals(reader.Name, DESCRIPTION_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						assemInfo.Description = reader.ReadElementContentAsString();
						advanced = true;
					}
					else if (string.Equals(reader.Name, DIRECTORY_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						assemInfo.DirectoryName = reader.ReadElementContentAsString();
						advanced = true;
					}
					else if (string.Equals(reader.Name, LOADPROPERTIES_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						assemInfo.LoadProperties = (AFPlugIn.LoadProperties)Enum.Parse(typeof(AFPlugIn.LoadProperties), reader.ReadElementContentAsString(), true);
						advanced = true;
					}
				}
				else if(reader.NodeType == XmlNodeType.EndElement)
				{
					if(string.Equals(reader.Name, SUPPORTASSEMBLY_XMLNAME, StringComparison.OrdinalIgnoreCase))
						break;
				}
			}
			UpdateAssemblyInfo(ref assemInfo, assemInfo.FilePath, rootDir);
			info.SupportAssemblies.Add(assemInfo);
		}

		/// <summary>
		/// A child shares the main assembly's ID, name, description and compatibility version, and
		/// reads only its own path, directory and load flags.
		/// </summary>
		private static void ReadRegFileChildAssemblyInfo(XmlReader reader, RegFileInfo info, string rootDir)
		{
			AssemblyInfo assemInfo = new AssemblyInfo();
			assemInfo.AssemblyID = info.AssemblyInfo.AssemblyID;
			assemInfo.Name = info.AssemblyInfo.Name;
			assemInfo.Description = info.AssemblyInfo.Description;
			assemInfo.CompatibilityVersion = info.AssemblyInfo.CompatibilityVersion;
			assemInfo.IsPlugInAssembly = true;
			bool advanced = false;
			while(advanced || reader.Read())
			{
				advanced = false;
				if(reader.IsStartElement())
				{
					if(string.Equals(reader.Name, FILEPATH_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						string path = reader.ReadElementContentAsString();
						assemInfo.FilePath = Path.Combine(rootDir, path);
						assemInfo.FileName = Path.GetFileName(path);
						advanced = true;
					}
					else if (string.Equals(reader.Name, DIRECTORY_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						assemInfo.DirectoryName = reader.ReadElementContentAsString();
						advanced = true;
					}
					else if (string.Equals(reader.Name, LOADPROPERTIES_XMLNAME, StringComparison.OrdinalIgnoreCase))
					{
						assemInfo.LoadProperties = (AFPlugIn.LoadProperties)Enum.Parse(typeof(AFPlugIn.LoadProperties), reader.ReadElementContentAsString(), true);
						advanced = true;
					}
				}
				else if(reader.NodeType == XmlNodeType.EndElement)
				{
					if(string.Equals(reader.Name, ASSEMBLY_XMLNAME, StringComparison.OrdinalIgnoreCase))
						break;
				}
			}
			UpdateAssemblyInfo(ref assemInfo, assemInfo.FilePath, rootDir);
			info.ChildAssemblies.Add(assemInfo);
		}
		
		#endregion

        #region Internal Methods

        /// <summary>
        /// Fills only the empty ID, name, description, directory, compatibility version and load
        /// exception from the file on disk, ORs the load flags, and always overwrites version, date
        /// and data. It throws when the file is missing or too large.
        /// </summary>
        internal static void UpdateAssemblyInfo(ref AssemblyInfo info, string filePath, string rootDir)
        {
            Guid assemblyID;
            string name, description, version, fileName, dirName;
            DateTime fileDate;
            AFPlugIn.LoadProperties loadProperties;
            byte[] data;
            Exception loadException;

            GetAssemblyInfo(filePath, rootDir, out assemblyID, out name, out description, out version, 
                out fileName, out dirName, out fileDate, out loadProperties, out data, out loadException);

            if (info.AssemblyID == Guid.Empty)
                info.AssemblyID = assemblyID;

            if (string.IsNullOrEmpty(info.Name))
                info.Name = name;

            if (string.IsNullOrEmpty(info.Description))
                info.Description = description;

            if (string.IsNullOrEmpty(info.DirectoryName))
                info.DirectoryName = dirName;

            // A value of 0 means none was given, so the default applies.
            if (info.CompatibilityVersion == 0)
                info.CompatibilityVersion = DefaultCompatibilityVersion;

            if (info.LoadException == null)
                info.LoadException = loadException;

            info.LoadProperties |= loadProperties;
            info.Version = version;
            info.FileDate = fileDate;
            info.Data = data;
        }

        #endregion
    }

	#endregion
}
