/*
 * Reads registration details for plug-in assemblies, either by loading an assembly with reflection
 * or by parsing an XML registration file whose first element is AFRegPlugIn. GetAssemblyInfo is
 * the central probe: it loads the file and derives an ID, name, description, version,
 * load-property flags and a platform subdirectory name, then reads the raw bytes; when loading
 * fails it falls back to the file version resource and the PE header. The XML readers share one
 * forward-only XmlReader as it moves through the Assembly, SupportAssembly and plug-in elements,
 * filling AssemblyInfo and PlugInInfo structs. Each assembly entry then goes through
 * UpdateAssemblyInfo, which runs GetAssemblyInfo on the named file and fills only the fields the
 * XML left empty. IDs come from a GuidAttribute when present, and otherwise from a name folded
 * into a Guid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

using OSIsoft.AF.Diagnostics;
using OSIsoft.CommandLine;

namespace OSIsoft.AF
{
    internal static partial class AFRegisterPlugIn
    {
        internal const string CURRENT_SCHEMA_VERSION = "1.0";

        /// <summary>
        /// Compatibility version given to each new RegFileInfo, and by UpdateAssemblyInfo to any
        /// AssemblyInfo whose CompatibilityVersion is still 0.
        /// </summary>
        internal const int DefaultCompatibilityVersion = 2;

        /// <summary>
        /// Element names of the registration XML. The readers compare them with OrdinalIgnoreCase,
        /// so an element written as "filepath" matches FILEPATH_XMLNAME.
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

        /// <summary>
        /// Probes one assembly file and returns the loaded Assembly, or null if it could not be
        /// loaded. Load and reflection failures do not throw: the first one is kept in
        /// loadException and the fallbacks fill in what they can. File-system errors while reading
        /// the length or bytes do propagate, and a file longer than Int32.MaxValue bytes throws
        /// InvalidProgramException. When rootDir is empty, a path-derived ID uses only the file
        /// name.
        /// </summary>
        internal static Assembly GetAssemblyInfo(
            string assemblyFile,
            string rootDir,
            out Guid assemblyID,
            out string name,
            out string description,
            out string version,
            out string fileName,
            out string dirName,
            out DateTime fileDate,
            out AFPlugIn.LoadProperties loadProperties,
            out byte[] data,
            out Exception loadException)
        {
            // Defaults are set first so every out value is defined whichever step throws.
            // fileName, fileDate and data are assigned later on every path that returns.
            assemblyID = Guid.Empty;
            name = String.Empty;
            description = String.Empty;
            version = String.Empty;
            dirName = String.Empty;
            loadProperties = 0;
            loadException = null;

            Assembly assembly = null;

            try
            {
                // Any failure here, such as a file that is not a managed image, skips the rest of
                // this block, and the non-reflection fallbacks below are used instead.
                assembly = Assembly.LoadFile(assemblyFile);

                assemblyID = GetAssemblyID(assembly, rootDir);

                name = assembly.FullName;

                loadProperties = GetLoadProperties(assembly);

                // Builds the platform subdirectory name from the flags. Net4 plus Required32Bit
                // gives FMT_NET4_DIRNAME, a backslash, then FMT_32BIT_DIRNAME; Required64Bit alone
                // gives just FMT_64BIT_DIRNAME; with neither platform flag nor Net4 it stays
                // empty.
                if ((loadProperties & AFPlugIn.LoadProperties.Net4) > 0)
                {
                    dirName = RegPlugIn.Properties.NonTranslatable.FMT_NET4_DIRNAME;
                } 

                if ((loadProperties & AFPlugIn.LoadProperties.Required32Bit) > 0)
                {
                    // A backslash is added only when the Net4 part is already present, so the name
                    // never begins with a separator.
                    if (!String.IsNullOrEmpty(dirName))
                    {
                        dirName += "\\";
                    }
                    dirName += RegPlugIn.Properties.NonTranslatable.FMT_32BIT_DIRNAME;
                }
                else if ((loadProperties & AFPlugIn.LoadProperties.Required64Bit) > 0)
                {
                    if (!String.IsNullOrEmpty(dirName))
                    {
                        dirName += "\\";
                    }
                    dirName += RegPlugIn.Properties.NonTranslatable.FMT_64BIT_DIRNAME;
                }

                AssemblyDescriptionAttribute assemblyDescriptionAttrib = GetCustomAttribute<AssemblyDescriptionAttribute>(assembly);
                if (assemblyDescriptionAttrib != null)
                {
                    description = assemblyDescriptionAttrib.Description;
                }

                // Flags from LoadPropertiesAttribute are ORed onto those read from the PE header,
                // so they can add flags but never clear one. They are added after dirName was
                // built, so they do not change the directory name.
                IEnumerable<AFPlugIn.LoadPropertiesAttribute> attribs = GetCustomAttributes<AFPlugIn.LoadPropertiesAttribute>(assembly);
                if (attribs != null)
                {
                    foreach (AFPlugIn.LoadPropertiesAttribute attrib in attribs)
                    {
                        loadProperties |= attrib.LoadProperties;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the first exception is kept, so the earliest cause is the one reported to
                // the caller.
                if (loadException == null)
                {
                    loadException = ex;
                }
            }

            // A loaded assembly gets its version from attributes through GetVersionString.
            // Otherwise the Win32 file version resource is read directly from the file.
            if (assembly != null)
            {
                version = GetVersionString(assembly, null);
            }
            else
            {
                try
                {
                    var fileInfo = FileVersionInfo.GetVersionInfo(assemblyFile);
                    version = fileInfo.FileVersion;
                    // FileVersion is null when the file carries no version resource; it is
                    // normalised to an empty string so callers never see null.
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
                    // Without a loaded assembly, the 32-bit and 64-bit flags come from the raw PE
                    // header. Net4 is never set on this path.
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

            // Falls back to an ID built from the file path. This is reached mainly when loading
            // threw before GetAssemblyID(Assembly, ...) could run.
            if (assemblyID == Guid.Empty)
            {
                assemblyID = GetAssemblyID(assemblyFile, rootDir);
            }

            // Without a loaded assembly the display name is the bare file name, so for
            // "x64\Foo.dll" it becomes "Foo".
            if (String.IsNullOrEmpty(name))
            {
                name = Path.GetFileNameWithoutExtension(assemblyFile);
            }

            fileName = Path.GetFileName(assemblyFile);

            FileInfo finfo = new FileInfo(assemblyFile);
            fileDate = finfo.LastWriteTimeUtc;

            // The limit exists because GetFileData casts the length to int and reads the whole
            // file into one array.
            if (finfo.Length > Int32.MaxValue)
            {
                // Error, can't support files larger that an int can hold.    
                throw new InvalidProgramException(String.Format(RegPlugIn.Properties.Resources.Culture, RegPlugIn.Properties.Resources.ERR_ASSEMBLY_TOO_LARGE, assemblyFile));
            }

            data = GetFileData(finfo);

            return assembly;
        }

        /// <summary>
        /// Returns a byte array of binary data from the file.  Can be used to compare if the file
        /// has changed.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private static byte[] GetFileData(FileInfo info)
        {
            // The cast depends on GetAssemblyInfo having rejected files longer than Int32.MaxValue
            // bytes.
            int length = (int)info.Length;
            byte[] fileData = new byte[length];
            using (FileStream fs = info.OpenRead())
            {
                fs.Read(fileData, 0, length);
            }

            return fileData;
        }

        /// <summary>
        /// Returns true as soon as GetPlugInInfo accepts any type in the assembly. An exception
        /// from one type is recorded, if it is the first, and the scan moves on to the next type.
        /// The out values describe the assembly whether or not it holds a plug-in.
        /// </summary>
        internal static bool IsPlugInAssembly(
            string assemblyFile,
            string rootDir,
            out Guid assemblyID,
            out AFPlugIn.LoadProperties loadProperties,
            out Exception loadException)
        {
            assemblyID = Guid.Empty;
            loadProperties = 0;
            loadException = null;

            try
            {
                Assembly assembly = Assembly.LoadFile(assemblyFile);

                if (assembly != null)
                {
                    assemblyID = GetAssemblyID(assembly, rootDir);

                    loadProperties = GetLoadProperties(assembly);

                    // After a ReflectionTypeLoadException this array is partial and holds null
                    // entries for types that failed to load, which is why each entry is
                    // null-checked below.
                    Type[] types = GetAssemblyTypes(assembly);

                    if (types != null && types.Length > 0)
                    {
                        foreach (Type t in types)
                        {
                            try
                            {
                                AFPlugIn.PlugInType plugInType;
                                Int32 compatibilityVersion;
                                Guid plugInTypeID;
                                string plugInTypeName;
                                string plugInName;
                                string plugInDesc;
                                PlugInFlags plugInFlags;

                                if (t != null)
                                {
                                    // Only the boolean result matters here; the plug-in details
                                    // returned through the out parameters are discarded.
                                    if (GetPlugInInfo(t, out plugInType, out compatibilityVersion, out plugInTypeID, out plugInTypeName, out plugInName, out plugInDesc, out plugInFlags))
                                    {
                                        // On this early return assemblyID was already set from the
                                        // loaded assembly, so the path-based fallback below is not
                                        // needed.
                                        return true;
                                    }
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

            // Reached when loading threw or no plug-in type was found. It gives an ID from the
            // file path if none was derived from the assembly.
            if (assemblyID == Guid.Empty)
            {
                assemblyID = GetAssemblyID(assemblyFile, rootDir);
            }

            return false;
        }

        /// <summary>
        /// Gets the types defined in an assembly.
        /// </summary>
        /// <param name="assembly"></param>
        /// <returns>The Types defined in the assembly.  May be null if the code in the module is not compatible with the current CLR.</returns>
        internal static Type[] GetAssemblyTypes(Assembly assembly)
        {
            // Returns every type, or, when some fail to load, prints the errors in red to the
            // console and returns the partial array. In that array the failed types are null.
            // Other exception types propagate to the caller.
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("Error Processing '{0}': {1}", assembly.FullName, ex.Message);
                sb.AppendLine();

                // Only consecutive duplicate messages are dropped. Loader messages X, X, Y print X
                // then Y, while X, Y, X print all three; a first loader message equal to the outer
                // message is skipped too.
                string lastmsg = ex.Message;
                foreach (Exception x in ex.LoaderExceptions)
                {
                    if (!String.Equals(x.Message, lastmsg, StringComparison.OrdinalIgnoreCase))
                    {
                        sb.AppendLine(x.Message);
                    }
                    lastmsg = x.Message;
                }

                CommandLineParser.WriteLine(ConsoleColor.Red, sb.ToString());

                return ex.Types;
            }
        }

        /// <summary>
        /// Takes the display name and description from a DescriptionAttribute split at its first
        /// semicolon: "Limit Check; Checks a range" gives the name "Limit Check" and the
        /// description "Checks a range". A semicolon at position 0 is not treated as a split, so
        /// ";x" becomes the whole name. Without the attribute the name is Type.Name, which excludes
        /// the namespace. A GuidAttribute is required; without one this throws
        /// InvalidProgramException, and a malformed GUID value throws from the Guid constructor.
        /// </summary>
        internal static void GetTypeInfo(
            Type t, 
            out string typeName,
            out string name,
            out string description,
            out Guid id)
        {
            typeName = t.FullName;
            DescriptionAttribute descAttribute = GetCustomAttribute<DescriptionAttribute>(t);
            if (descAttribute != null)
            {
                string nameDesc = descAttribute.Description;
                int semi = nameDesc.IndexOf(';');
                if (semi > 0)
                {
                    name = nameDesc.Substring(0, semi).Trim();
                    description = nameDesc.Substring(semi + 1).Trim();
                }
                else
                {
                    name = nameDesc.Trim();
                    description = String.Empty;
                }
            }
            else
            {
                name = t.Name;
                description = String.Empty;
            }

            GuidAttribute guidAtt = GetCustomAttribute<GuidAttribute>(t);
            if (guidAtt != null)
            {
                id = new Guid(guidAtt.Value);

            }
            else
            {
                throw new InvalidProgramException(
                        String.Format(RegPlugIn.Properties.Resources.Culture, RegPlugIn.Properties.Resources.ERR_PLUGIN_GUID_NOT_FOUND, t.FullName, Path.GetFileName(t.Assembly.Location)));
            }
        }

        internal static string GetParentAssemblyName(string filePath)
        {
            // RegPlugIn often has the suffix [assemblyname].config.dll so the parent
            // assembly name must be obtained:

            string fileName = Path.GetFileName(filePath);
            // The name is derived from the file name only, with the directory dropped.
            string parent = null;

            // Examples of the three cases: "Foo.config.dll" gives "Foo", with no extension added;
            // "Foo.resources.dll" gives "Foo.dll"; any other name has its extension replaced, so
            // "Foo.exe" gives "Foo.dll". A match at position 0 is not used, so ".config.dll" falls
            // through to the later cases.
            int pos = fileName.LastIndexOf(".config", StringComparison.OrdinalIgnoreCase);
            if (pos > 0)
            {
                parent = fileName.Remove(pos);
            }
            else
            {
                pos = fileName.LastIndexOf(".resources", StringComparison.OrdinalIgnoreCase);
                if (pos > 0)
                {
                    parent = fileName.Remove(pos) + ".dll";
                }
                else
                {
                    parent = Path.ChangeExtension(fileName, ".dll");
                }
            }

            // A file that is its own parent, such as "Foo.dll", has no parent, and null is
            // returned.
            if (String.Equals(fileName, parent, StringComparison.OrdinalIgnoreCase))
            {
                parent = null;
            }

            return parent;
        }

        internal static string GetVersionString(Assembly theAssembly, string label)
        {
            StringBuilder sb = new StringBuilder();

            // Get File Version Attribute - This is for version numbering, never used as an increment counter.
            System.Reflection.AssemblyFileVersionAttribute vers = (System.Reflection.AssemblyFileVersionAttribute)
                System.Attribute.GetCustomAttribute(theAssembly, typeof(System.Reflection.AssemblyFileVersionAttribute));
            if (vers != null)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}", vers.Version);
            }
            else
            {
                System.Reflection.AssemblyName assemName = theAssembly.GetName();

                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}", assemName.Version.ToString());
            }

            if (String.IsNullOrEmpty(label) == false)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, " {0}", label);
            }

            AssemblyBuildLabelAttribute buildLabel = (AssemblyBuildLabelAttribute)
                System.Attribute.GetCustomAttribute(theAssembly, typeof(AssemblyBuildLabelAttribute));
            if (buildLabel != null && String.IsNullOrEmpty(buildLabel.BuildLabel) == false)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, " {0}", buildLabel.BuildLabel);
            }

            System.Reflection.AssemblyConfigurationAttribute build = (System.Reflection.AssemblyConfigurationAttribute)
                System.Attribute.GetCustomAttribute(theAssembly, typeof(System.Reflection.AssemblyConfigurationAttribute));

            if (build != null && String.IsNullOrEmpty(build.Configuration) == false && build.Configuration.IndexOf("RELEASE", StringComparison.OrdinalIgnoreCase) < 0)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, " ({0})", build.Configuration);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Splits both paths at the directory separator and counts leading segments that match
        /// case-insensitively, then returns the remaining segments of originalPath. With
        /// "C:\AF\PlugIns\x64\Foo.dll" and root "C:\AF\PlugIns" the result is "x64\Foo.dll".
        /// rootDir does not have to be a full prefix: "C:\Other\Foo.dll" with the same root matches
        /// only "C:" and gives "Other\Foo.dll". An empty rootDir returns the path unchanged.
        /// </summary>
        internal static string GetRelativePath(string originalPath, string rootDir)
        {
            if (String.IsNullOrEmpty(rootDir))
            {
                return originalPath;
            }

            List<string> relativeParts = new List<string>();
            string[] pathParts = originalPath.Split(new char[] { Path.DirectorySeparatorChar });
            string[] rootParts = rootDir.Split(new char[] { Path.DirectorySeparatorChar });
            int count = Math.Min(pathParts.Length, rootParts.Length);
            int lastMatch = -1;

            for (int i = 0; i < count; i++)
            {
                if (!String.Equals(pathParts[i], rootParts[i], StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }
                lastMatch = i;
            }

            // No segment in common at all gives an empty string, which GetAssemblyID(string) turns
            // into Guid.Empty.
            if (lastMatch == -1)
            {
                return String.Empty;
            }

            for (int i = lastMatch + 1; i < pathParts.Length; i++)
            {
                relativeParts.Add(pathParts[i]);
            }

            return String.Join(Path.DirectorySeparatorChar.ToString(), relativeParts.ToArray());
        }

        /// <summary>
        /// Prefers the assembly's GuidAttribute. A missing attribute, a malformed value or a failed
        /// attribute read is swallowed, and the ID is then derived from FullName instead.
        /// </summary>
        private static Guid GetAssemblyID(Assembly assembly, string rootDir)
        {
            Guid id = Guid.Empty;
            try
            {
                GuidAttribute guidAtt = GetCustomAttribute<GuidAttribute>(assembly);
                if (guidAtt != null)
                {
                    id = new Guid(guidAtt.Value);
                }
            }
            catch
            {
            }

            if (id == Guid.Empty)
            {
                id = GetAssemblyID(assembly.FullName, rootDir);
            }

            return id;
        }

        /// <summary>
        /// Chooses the text to fold into an ID: the file name alone when there is no rootDir,
        /// otherwise the path relative to rootDir. With rootDir empty, "C:\AF\Foo.dll" folds
        /// "Foo.dll". The same file therefore gets a different ID under a different root. A null or
        /// empty name returns Guid.Empty.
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

        internal static Guid GetAssemblyID(string assemblyName)
        {
            Guid id = Guid.Empty;
            // A null or empty name yields Guid.Empty, which callers treat as "no ID".
            if (!String.IsNullOrEmpty(assemblyName))
            {
                byte[] bytes = new byte[16];
                for (int i = 0; i < assemblyName.Length; i++)
                {
                    // Folds the name into 16 bytes by XOR, cycling by position, so the same name
                    // always gives the same ID. Example: for "ab", byte 0 is 0x61 and byte 1 is
                    // 0x62, and the other 14 bytes stay zero. For a name of 17 characters or more,
                    // character 16 lands on byte 0 again. Names of different lengths or orders can
                    // still produce the same ID. A character above U+00FF contributes only its
                    // low byte.
                    bytes[i % 16] ^= unchecked((byte)assemblyName[i]);
                }
                // The Guid(byte[]) constructor needs exactly 16 bytes, which the folding array
                // always has.
                id = new Guid(bytes);
            }

            return id;
        }

        /// <summary>
        /// Description of one assembly file, either read from XML or probed from disk. As a struct
        /// it is copied on assignment and when added to a list, so UpdateAssemblyInfo takes it by
        /// ref to change the caller's own variable. CompatibilityVersion 0 means not yet set.
        /// </summary>
        internal struct AssemblyInfo
        {
            public string Name;
            public string Description;
            public string Version;
            public string FileName;
            public string FilePath;
            public string DirectoryName;
            public Boolean IsPlugInAssembly;
            public AFPlugIn.LoadProperties LoadProperties;
            public DateTime FileDate;
            public int CompatibilityVersion;
            public Guid AssemblyID;
            public Byte[] Data;
            public Exception LoadException;
        }

        /// <summary>
        /// One plug-in entry read from a plug-in element of the registration XML. PlugInType is set
        /// from the element name, not from its content.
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
        /// Bitwise flags that are used for AFRegPlugin custom attributes.
        /// </summary>
        [Flags]
        internal enum PlugInFlags : int
        {
            /// <summary>
            /// Values are parsed from the XML Flags element with a case-insensitive Enum.Parse,
            /// which accepts comma-separated names: "IsNotBrowsable, SupportsChildRules" gives 4 |
            /// 2 = 6.
            /// </summary>
            None = 0,

            /// <summary>
            /// Indicates that the rule is a model rule used in AF Model Analysis.
            /// </summary>
            IsModelAnalysisRule = 1 << 0,

            /// <summary>
            /// Indicates that configurations for this rule may have child configurations.
            /// </summary>
            SupportsChildRules = 1 << 1,

            /// <summary>
            /// Indicates that the type is not to be used to be configured as a 
            /// an AF Analysis or Model rule in PI System Explorer.
            /// </summary>
            IsNotBrowsable = 1 << 2,

            /// <summary>
            /// Indicates that the Compute method(s) return an AFValue widget instead of a .NET Primitive type.
            /// </summary>
            UsesInternalAFValue = 1 << 3,

            /// <summary>
            /// Indicates that analysis configurations for this analysis rules are not editable.
            /// </summary>
            IsNonEditableConfig = 1 << 4,
        }

        #region Private Functions

        /// <summary>
        /// Attribute.GetCustomAttribute returns null when the attribute is absent and throws
        /// AmbiguousMatchException when it appears more than once.
        /// </summary>
        private static T GetCustomAttribute<T>(Assembly assembly) where T : System.Attribute
        {
            return (T)Attribute.GetCustomAttribute(assembly, typeof(T));
        }
        private static T GetCustomAttribute<T>(Type type) where T : System.Attribute
        {
            return (T)Attribute.GetCustomAttribute(type, typeof(T));
        }
        /// <summary>
        /// Attribute.GetCustomAttributes returns an empty array, not null, when no attribute of
        /// that type is present.
        /// </summary>
        private static IEnumerable<T> GetCustomAttributes<T>(Assembly assembly) where T : System.Attribute
        {
            return (T[])Attribute.GetCustomAttributes(assembly, typeof(T));
        }

        /// <summary>
        /// Derives flags from a loaded image. Required32Bit is set when the PE kind is
        /// Required32Bit or Unmanaged32Bit; otherwise PE32Plus gives Required64Bit; an image that
        /// is IL-only without either flag gets neither. Net4 is set when ImageRuntimeVersion starts
        /// with "v4.", so "v4.0.30319" qualifies and "v2.0.50727" does not. A null assembly returns
        /// 0.
        /// </summary>
        private static AFPlugIn.LoadProperties GetLoadProperties(Assembly assembly)
        {
            AFPlugIn.LoadProperties props = 0;
            if (assembly != null)
            {
                // 32 bit vs 64 bit
                PortableExecutableKinds kind;
                ImageFileMachine machine;
                assembly.ManifestModule.GetPEKind(out kind, out machine);
                // The 32-bit test runs first, so this method never sets both platform flags on the
                // same image.
                if ((kind & PortableExecutableKinds.Required32Bit) != 0 ||
                    (kind & PortableExecutableKinds.Unmanaged32Bit) != 0)
                {
                    props |= AFPlugIn.LoadProperties.Required32Bit;
                }
                else if ((kind & PortableExecutableKinds.PE32Plus) != 0)
                {
                    props |= AFPlugIn.LoadProperties.Required64Bit;
                }

                // .NET 4
                // We only ever care about version >= 4, so 'v4.' is fine since it won't be v40+ for quite some time.
                if (assembly.ImageRuntimeVersion.StartsWith("v4.", StringComparison.OrdinalIgnoreCase))
                {
                    props |= AFPlugIn.LoadProperties.Net4;
                }
            }
            return props;
        }

        /// <summary>
        /// Header-only fallback for files that cannot be loaded. I386 maps to Required32Bit, IA64
        /// and AMD64 map to Required64Bit, and any other machine value, including UNKNOWN, leaves
        /// the flags at 0. Read errors are traced and swallowed, and 0 is returned.
        /// </summary>
        private static AFPlugIn.LoadProperties GetLoadProperties(string filePath)
        {
            AFPlugIn.LoadProperties props = 0;
            if (!String.IsNullOrEmpty(filePath))
            {
                // 32 bit vs 64 bit
                try
                {
                    MachineType machineType = GetDllMachineType(filePath);

                    switch (machineType)
                    {
                        case MachineType.IMAGE_FILE_MACHINE_I386:
                            props |= AFPlugIn.LoadProperties.Required32Bit;
                            break;
                        case MachineType.IMAGE_FILE_MACHINE_IA64:
                        case MachineType.IMAGE_FILE_MACHINE_AMD64:
                            props |= AFPlugIn.LoadProperties.Required64Bit;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    WriteError(ex);
                }
            }
            return props;
        }

        /// <summary>
        /// Sends the exception to AFTrace only; nothing is written to the console.
        /// </summary>
        private static void WriteError(Exception ex)
        {
            AFTrace.TraceEvent(ex);
        }
        /// <summary>
        /// Machine field values of the COFF file header that follows the PE signature. Casting a
        /// ushort that is not listed here still succeeds, and such values fall into no case of the
        /// switch in GetLoadProperties.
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
            IMAGE_FILE_MACHINE_WCEMIPSV2 = 361,
        }

        /// <summary>
        /// Reads the 32-bit offset stored at 0x3C of the DOS header, seeks to it, and checks the PE
        /// signature. It then returns the 2-byte Machine field that directly follows the signature.
        /// A missing signature returns UNKNOWN, while a file too short to read throws
        /// EndOfStreamException for the caller to handle.
        /// </summary>
        private static MachineType GetDllMachineType(string dllPath)
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(dllPath, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read);
                using (BinaryReader br = new BinaryReader(fs))
                {
                    // After the BinaryReader takes the stream, the using block disposes both.
                    // Clearing fs means the finally block disposes the stream only if the
                    // BinaryReader constructor threw.
                    fs = null;
                    
                    br.BaseStream.Seek(0x3c, SeekOrigin.Begin);
                    Int32 peOffset = br.ReadInt32();
                    br.BaseStream.Seek(peOffset, SeekOrigin.Begin);

                    UInt32 peHead = br.ReadUInt32();
                    // "PE\0\0", little-endian
                    if (peHead != 0x00004550) 
                        return MachineType.IMAGE_FILE_MACHINE_UNKNOWN;

                    return ((MachineType)br.ReadUInt16());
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
        #endregion

        #region RegFile

        /// <summary>
        /// Result of parsing one registration file: the main assembly, its plug-ins, support
        /// assemblies and child assemblies. The constructor marks the main assembly as a plug-in
        /// assembly with the default compatibility version before any XML is read.
        /// </summary>
        internal class RegFileInfo
        {
            public AssemblyInfo AssemblyInfo;
            /// <summary>
            /// The setters are private; the XML readers add to these lists after construction.
            /// </summary>
            public IList<PlugInInfo> PlugIns { get; private set; }
            public IList<AssemblyInfo> SupportAssemblies { get; private set; }
            public IList<AssemblyInfo> ChildAssemblies { get; private set; }

            public RegFileInfo()
            {
                AssemblyInfo = new AssemblyInfo();
                AssemblyInfo.IsPlugInAssembly = true;
                AssemblyInfo.CompatibilityVersion = DefaultCompatibilityVersion;
                
                PlugIns = new List<PlugInInfo>();
                SupportAssemblies = new List<AssemblyInfo>();
                ChildAssemblies = new List<AssemblyInfo>();
            }
        }

        /// <summary>
        /// Parses a registration file and returns null unless the extension is ".xml" (any case)
        /// and the first start element is AFRegPlugIn (any case). ReadRegFileAssemblyInfo reads
        /// until the end of the document. Because of that, only the first Assembly element becomes
        /// the main assembly, and every later Assembly element, nested or not, is read as a child
        /// assembly. Malformed GUIDs, enum names or integers in the XML throw out of this method.
        /// </summary>
        internal static RegFileInfo GetRegFileInfo(string filePath)
        {
            RegFileInfo info = null;

            if (String.Equals(Path.GetExtension(filePath), ".xml", StringComparison.OrdinalIgnoreCase))
            {
                StreamReader stream = null;
                try
                {
                    stream = new StreamReader(filePath);
                    using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { CloseInput = true }))
                    {
                        // With CloseInput set, the XmlReader owns the stream and the using block
                        // closes it. Clearing the variable means the finally block disposes it
                        // only if XmlReader.Create threw.
                        stream = null;
                        while (reader.Read())
                        {
                            if (reader.IsStartElement())
                            {
                                if (info == null)
                                {
                                    if (String.Equals(reader.Name, "AFRegPlugIn", StringComparison.OrdinalIgnoreCase))
                                    {
                                        info = new RegFileInfo();
                                    }
                                    else
                                    {
                                        // we wont be able to parse this one.
                                        return null;
                                    }
                                }

                                if (String.Equals(reader.Name, ASSEMBLY_XMLNAME, StringComparison.OrdinalIgnoreCase))
                                {
                                    ReadRegFileAssemblyInfo(reader, info, filePath);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    if (stream != null)
                    {
                        stream.Dispose();
                    }
                }
            }

            return info;
        }

        /// <summary>
        /// Reads the main assembly's fields and dispatches nested elements until the end of the
        /// document. ReadElementContentAsString already leaves the reader on the node after the end
        /// tag, so advanced skips the next Read; without it, an element directly following another
        /// would be missed. The nested readers stop on their own end tag, and the loop then calls
        /// Read to move past it.
        /// </summary>
        private static void ReadRegFileAssemblyInfo(XmlReader reader, RegFileInfo info, string filePath)
        {
            string dir = Path.GetDirectoryName(filePath);

            bool advanced = false;
            while (advanced || reader.Read())
            {
                advanced = false;
                if (reader.IsStartElement())
                {
                    if (String.Equals(reader.Name, FILEPATH_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        string temp = reader.ReadElementContentAsString();
                        // FilePath is relative to the XML file's folder: a file at
                        // "C:\Reg\Foo.xml" with "x64\Foo.dll" gives "C:\Reg\x64\Foo.dll" and
                        // FileName "Foo.dll". An absolute FilePath is kept as written, because
                        // Path.Combine returns a rooted second argument unchanged.
                        info.AssemblyInfo.FilePath = Path.Combine(dir, temp);
                        info.AssemblyInfo.FileName = Path.GetFileName(temp);
                        advanced = true;
                    }
                    else if (String.Equals(reader.Name, ID_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        // The Guid constructor throws FormatException on malformed text, and the
                        // exception leaves GetRegFileInfo.
                        info.AssemblyInfo.AssemblyID = new Guid(reader.ReadElementContentAsString());
                        advanced = true;
                    }
                    else if (String.Equals(reader.Name, NAME_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        info.AssemblyInfo.Name = reader.ReadElementContentAsString();
                        advanced = true;
                    }
                    else if (String.Equals(reader.Name, DESCRIPTION_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        info.AssemblyInfo.Description = reader.ReadElementContentAsString();
                        advanced = true;
                    }
                    else if (String.Equals(reader.Name, DIRECTORY_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        info.AssemblyInfo.DirectoryName = reader.ReadElementContentAsString();
                        advanced = true;
                    }
                    else if (String.Equals(reader.Name, LOADPROPERTIES_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        // Enum.Parse ignores case here and accepts comma-separated flag names; an
                        // unknown name throws ArgumentException.
                        info.AssemblyInfo.LoadProperties = (AFPlugIn.LoadProperties)Enum.Parse(typeof(AFPlugIn.LoadProperties), reader.ReadElementContentAsString(), true);
                        advanced = true;
                    }
                    else if (String.Equals(reader.Name, COMPATIBILITYVERSION_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        info.AssemblyInfo.CompatibilityVersion = reader.ReadElementContentAsInt();
                        advanced = true;
                    }
                    else if (String.Equals(reader.Name, AFPlugIn.PlugInType.Analysis.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        // Plug-in elements are recognised by the PlugInType enum name, so an
                        // element such as "Analysis" starts an Analysis plug-in entry.
                        ReadRegFilePlugInInfo(reader, info, AFPlugIn.PlugInType.Analysis);
                    }
                    else if (String.Equals(reader.Name, AFPlugIn.PlugInType.UnitOfMeasure.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        ReadRegFilePlugInInfo(reader, info, AFPlugIn.PlugInType.UnitOfMeasure);
                    }
                    else if (String.Equals(reader.Name, AFPlugIn.PlugInType.Configuration.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        ReadRegFilePlugInInfo(reader, info, AFPlugIn.PlugInType.Configuration);
                    }
                    else if (String.Equals(reader.Name, AFPlugIn.PlugInType.SearchFolder.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        ReadRegFilePlugInInfo(reader, info, AFPlugIn.PlugInType.SearchFolder);
                    }
                    else if (String.Equals(reader.Name, SUPPORTASSEMBLY_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        ReadRegFileSupportAssemblyInfo(reader, info, dir);
                    }
                    else if (String.Equals(reader.Name, ASSEMBLY_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        // A child assembly copies the main assembly's ID, name and description as
                        // read so far. Main-assembly elements must therefore come before child
                        // Assembly elements, or the child gets empty values.
                        ReadRegFileChildAssemblyInfo(reader, info, dir);
                    }
                }
            }

            // update parent assembly
            UpdateAssemblyInfo(ref info.AssemblyInfo, info.AssemblyInfo.FilePath, dir);
        }

        /// <summary>
        /// Reads one plug-in element until its matching end tag, which is named after the plug-in
        /// type, then appends the entry. Fields absent from the XML stay at their defaults: null
        /// strings, Guid.Empty and PlugInFlags.None.
        /// </summary>
        private static void ReadRegFilePlugInInfo(
            XmlReader reader, 
            RegFileInfo info,
            AFPlugIn.PlugInType plugInType)
        {
            PlugInInfo pluginInfo = new PlugInInfo();
            pluginInfo.PlugInType = plugInType;
            string startString = plugInType.ToString();
           
            bool advanced = false;
            while (advanced || reader.Read())
            {
                advanced = false;
                if (reader.IsStartElement())
                {
                    if (String.Equals(reader.Name, ID_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        pluginInfo.ID = new Guid(reader.ReadElementContentAsString());
                        advanced = true;
                    }
                    else if (String.Equals(reader.Name, NAME_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        pluginInfo.Name = reader.ReadElementContentAsString();
                        advanced = true;
                    }
                    else if (String.Equals(reader.Name, DESCRIPTION_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        pluginInfo.Description = reader.ReadElementContentAsString();
                        advanced = true;
                    }
                    else if (String.Equals(reader.Name, TYPENAME_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        pluginInfo.TypeName = reader.ReadElementContentAsString();
                        advanced = true;
                    }
                    else if (String.Equals(reader.Name, FLAGS_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        // Flags are stored exactly as parsed; nothing is checked against the
                        // plug-in type or the assembly.
                        pluginInfo.Flags = (PlugInFlags)Enum.Parse(typeof(PlugInFlags), reader.ReadElementContentAsString(), true);
                        advanced = true;
                    }
                }
                else 
                {
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        if (String.Equals(reader.Name, startString, StringComparison.OrdinalIgnoreCase))
                        {
                            break;
                        }
                    }
                }
            }

            info.PlugIns.Add(pluginInfo);
        }

        /// <summary>
        /// Reads one SupportAssembly element up to its end tag, resolving FilePath against the XML
        /// folder. UpdateAssemblyInfo then fills the missing fields from the file itself.
        /// IsPlugInAssembly stays false, and CompatibilityVersion becomes the default because it is
        /// never read for support assemblies.
        /// </summary>
        private static void ReadRegFileSupportAssemblyInfo(XmlReader reader, RegFileInfo info, string rootDir)
        {
            AssemblyInfo assemblyInfo = new AssemblyInfo();

            bool advanced = false;
            while (advanced || reader.Read())
            {
                advanced = false;
                if (reader.IsStartElement())
                {
                    if (String.Equals(reader.Name, FILEPATH_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        string temp = reader.ReadElementContentAsString();
                        assemblyInfo.FilePath = Path.Combine(rootDir, temp);
                        assemblyInfo.FileName = Path.GetFileName(temp);
                        advanced = true;
                    }
                    else if (String.Equals(reader.Name, ID_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        assemblyInfo.AssemblyID = new Guid(reader.ReadElementContentAsString());
                        advanced = true;
                    }
                    else if (String.Equals(reader.Name, NAME_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        assemblyInfo.Name = reader.ReadElementContentAsString();
                        advanced = true;
                    }
                    else if (String.Equals(reader.Name, DESCRIPTION_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        assemblyInfo.Description = reader.ReadElementContentAsString();
                        advanced = true;
                    }
                    else if (String.Equals(reader.Name, DIRECTORY_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        assemblyInfo.DirectoryName = reader.ReadElementContentAsString();
                        advanced = true;
                    }
                    else if (String.Equals(reader.Name, LOADPROPERTIES_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        assemblyInfo.LoadProperties = (AFPlugIn.LoadProperties)Enum.Parse(typeof(AFPlugIn.LoadProperties), reader.ReadElementContentAsString(), true);
                        advanced = true;
                    }
                }
                else
                {
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        if (String.Equals(reader.Name, SUPPORTASSEMBLY_XMLNAME, StringComparison.OrdinalIgnoreCase))
                        {
                            break;
                        }
                    }
                }
            }

            // This probes the file on disk, so a missing support file makes file-system exceptions
            // propagate out of parsing.
            UpdateAssemblyInfo(ref assemblyInfo, assemblyInfo.FilePath, rootDir);

            info.SupportAssemblies.Add(assemblyInfo);
        }

        /// <summary>
        /// Child assemblies share the main assembly's identity: ID, name, description and
        /// compatibility version are copied from it. Only FilePath, Directory and LoadProperties
        /// are read from the child element, and other elements inside it are ignored. Because the
        /// copied ID is usually non-empty, UpdateAssemblyInfo keeps it instead of deriving one from
        /// the child file.
        /// </summary>
        private static void ReadRegFileChildAssemblyInfo(XmlReader reader, RegFileInfo info, string rootDir)
        {
            AssemblyInfo assemblyInfo = new AssemblyInfo();
            assemblyInfo.AssemblyID = info.AssemblyInfo.AssemblyID;
            assemblyInfo.Name = info.AssemblyInfo.Name;
            assemblyInfo.Description = info.AssemblyInfo.Description;
            assemblyInfo.CompatibilityVersion = info.AssemblyInfo.CompatibilityVersion;
            assemblyInfo.IsPlugInAssembly = true;

            bool advanced = false;
            while (advanced || reader.Read())
            {
                advanced = false;
                if (reader.IsStartElement())
                {
                    if (String.Equals(reader.Name, FILEPATH_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        string temp = reader.ReadElementContentAsString();
                        assemblyInfo.FilePath = Path.Combine(rootDir, temp);
                        assemblyInfo.FileName = Path.GetFileName(temp);
                        advanced = true;
                    }
                    else if (String.Equals(reader.Name, DIRECTORY_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        assemblyInfo.DirectoryName = reader.ReadElementContentAsString();
                        advanced = true;
                    }
                    else if (String.Equals(reader.Name, LOADPROPERTIES_XMLNAME, StringComparison.OrdinalIgnoreCase))
                    {
                        assemblyInfo.LoadProperties = (AFPlugIn.LoadProperties)Enum.Parse(typeof(AFPlugIn.LoadProperties), reader.ReadElementContentAsString(), true);
                        advanced = true;
                    }
                }
                else
                {
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        // The loop ends at the first Assembly end tag, which is this child's own
                        // end tag unless Assembly elements are nested inside it.
                        if (String.Equals(reader.Name, ASSEMBLY_XMLNAME, StringComparison.OrdinalIgnoreCase))
                        {
                            break;
                        }
                    }
                }
            }

            UpdateAssemblyInfo(ref assemblyInfo, assemblyInfo.FilePath, rootDir);

            info.ChildAssemblies.Add(assemblyInfo);
        }

        /// <summary>
        /// Completes an AssemblyInfo from the file at filePath. ID, Name, Description,
        /// DirectoryName and LoadException are filled only when empty, and CompatibilityVersion
        /// only when 0. LoadProperties from the XML and from the file are ORed, so "Net4" in the
        /// XML plus a 64-bit image gives both flags. Version, FileDate and Data are always replaced
        /// from the file.
        /// </summary>
        internal static void UpdateAssemblyInfo(ref AssemblyInfo info, string filePath, string rootDir)
        {
            // make sure a few items are set.
            Guid assemblyID;
            string name;
            string description;
            string version;
            string fileName;
            string dirName;
            DateTime fileDate;
            AFPlugIn.LoadProperties loadProperties;
            Byte[] data;
            Exception loadException;

            // The file is always probed, even when the XML already supplied every field, because
            // Version, FileDate and Data are taken only from the file.
            GetAssemblyInfo(
                filePath,
                rootDir,
                out assemblyID,
                out name,
                out description,
                out version,
                out fileName,
                out dirName,
                out fileDate,
                out loadProperties,
                out data,
                out loadException );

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

            if (info.CompatibilityVersion == 0)
            {
                info.CompatibilityVersion = DefaultCompatibilityVersion;
            }

            if (info.LoadException == null)
            {
                info.LoadException = loadException;
            }

            // ORing means the XML can add flags but cannot remove one the file implies.
            info.LoadProperties |= loadProperties;
            info.Version = version;
            info.FileDate = fileDate;
            info.Data = data;
        }
        #endregion
    }
}
