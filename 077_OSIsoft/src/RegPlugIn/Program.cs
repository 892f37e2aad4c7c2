/*
 * Registers AF plug-in assemblies and their support assemblies with a PI System, unregisters them,
 * or writes the same registration data to a SQL script or an XML reg file. Main parses the command
 * line and picks one mode: connect to a PI System and upload, open a SQL output file, or open an
 * XML reg file that describes one plug-in assembly. Each file or directory argument then goes
 * through ProcessFileOrDirectory, ProcessDirectory and ProcessFile. Plug-in assemblies are handled
 * at once and their IDs and folders are recorded in static maps. Other files are queued and
 * handled by ProcessSupportFile only after every argument is done, so that their owners can be
 * looked up in those maps. An optional listing of everything registered on the server runs last.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Time;
using OSIsoft.CommandLine;
using RegPlugIn.Properties;

namespace RegPlugIn
{
    /// <summary>
    /// All state is held in static fields shared by every method, so one process handles one
    /// command line; the maps filled while scanning are what later steps use to find owners and
    /// detect duplicates.
    /// </summary>
    class AFRegPlugIn
    {
        /// <summary>
        /// Pattern used when an argument names a directory without any wildcard.
        /// </summary>
        private const string DefaultSearchPattern = @"*.dll";

        /// <summary>
        /// Only the last folder name of the working directory at startup; GetSupportAssemblyInfo
        /// compares against it to leave support files found directly in that folder without a
        /// directory.
        /// </summary>
        static string currentDirectoryName = Path.GetFileName(Environment.CurrentDirectory);
        /// <summary>
        /// Base against which every relative path in messages, SQL rows and reg file elements is
        /// computed; Main sets it before any file is processed.
        /// </summary>
        static string rootDirectoryPath = null;
        /// <summary>
        /// Cache filled on first call to GetVersionString.
        /// </summary>
        static string versionString;
        /// <summary>
        /// Set by ProcessFile for the file being handled and reset to null in its finally block, so
        /// a reg file's data never leaks into the next file.
        /// </summary>
        static AFRegisterPlugIn.RegFileInfo regFileInfo = null;
        /// <summary>
        /// Non-plug-in files found during the scan; Main processes them only after all arguments so
        /// their owning plug-in has already been registered or recorded.
        /// </summary>
        static List<AFRegisterPlugIn.AssemblyInfo> supportAssemblyList = new List<AFRegisterPlugIn.AssemblyInfo>();
        /// <summary>
        /// Stays null when nothing is excluded; keys are bare file or folder names compared
        /// case-insensitively, so "Foo.dll" also excludes "foo.DLL" in any folder.
        /// </summary>
        static Dictionary<string, object> excludeDictionary = null;
        /// <summary>
        /// Filled only for plug-in assemblies, and the first folder seen for a file name is kept;
        /// GetSupportAssemblyInfo uses it to tell whether a support file sits in its owner's folder
        /// or a sub-folder.
        /// </summary>
        static Dictionary<string, string> plugInDirectories = new Dictionary<string, string>();                      // key is an assemblyname, value is dir
        /// <summary>
        /// Assembly IDs of plug-in assemblies handled in this run, keyed case-insensitively by file
        /// name; FindAssembly checks it before asking the server, and the SQL writers use it to
        /// spot a file name seen twice.
        /// </summary>
        static Dictionary<string, Guid> fileNameToAssemblyID = new Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Stays null in output-file or reg-file mode unless a PI System name was given, so every
        /// method that touches it checks for null first.
        /// </summary>
        static PISystem system;
        /// <summary>
        /// Main opens at most one of outputFile and regFileWriter; when OutputFile is given the reg
        /// file option is ignored.
        /// </summary>
        static StreamWriter outputFile;   // where to write output  (if not null)
        static XmlWriter regFileWriter;   // where to write reg file (if not null)

        /// <summary>
        /// Option definitions bound by CommandLineParser.Parse; Files is the positional, required
        /// option, while Version, List and RegFile carry OverrideRequiredArgs.
        /// </summary>
        class AppArguments
        {
            // Setup for command line arguments, note that each of these comes with a caption and description
            public FlagArgument         Version       = new FlagArgument () { LongName = NonTranslatable.PARAM_LONGNAME_VERSION,       ShortName = NonTranslatable.PARAM_SHORTNAME_VERSION, OverrideRequiredArgs = true, HelpText = Resources.PARAM_HELPTEXT_VERSION };
            public StringsArgument      Files         = new StringsArgument() { LongName = NonTranslatable.PARAM_LONGNAME_FILES,         IsDefault = true, IsRequired = true, Unique = true, HelpText = Resources.PARAM_HELPTEXT_FILES };
            public BooleanArgument      Silent        = new BooleanArgument() { LongName = NonTranslatable.PARAM_LONGNAME_SILENT,        ShortName = NonTranslatable.PARAM_SHORTNAME_SILENT, HelpText = Resources.PARAM_HELPTEXT_SILENT };
            public StringArgument       User          = new StringArgument()  { LongName = NonTranslatable.PARAM_LONGNAME_USER,          ShortName = NonTranslatable.PARAM_SHORTNAME_USER, HelpText = Resources.PARAM_HELPTEXT_USER };
            public StringArgument       Password      = new StringArgument()  { LongName = NonTranslatable.PARAM_LONGNAME_PASSWORD,      ShortName = NonTranslatable.PARAM_SHORTNAME_PASSWORD, HelpText = Resources.PARAM_HELPTEXT_PASSWORD };
            public StringArgument       PISystem      = new StringArgument()  { LongName = NonTranslatable.PARAM_LONGNAME_PISYSTEM,      ShortName = NonTranslatable.PARAM_SHORTNAME_PISYSTEM, HelpText = Resources.PARAM_HELPTEXT_PISYSTEM };
            public FlagArgument         List          = new FlagArgument()    { LongName = NonTranslatable.PARAM_LONGNAME_LIST,          ShortName = NonTranslatable.PARAM_SHORTNAME_LIST, OverrideRequiredArgs = true, HelpText = Resources.PARAM_HELPTEXT_LIST };
            public BooleanArgument      Force         = new BooleanArgument() { LongName = NonTranslatable.PARAM_LONGNAME_FORCE,         ShortName = NonTranslatable.PARAM_SHORTNAME_FORCE, HelpText = Resources.PARAM_HELPTEXT_FORCE };
            public FlagArgument         Unregister    = new FlagArgument()    { LongName = NonTranslatable.PARAM_LONGNAME_UNREGISTER,    ShortName = NonTranslatable.PARAM_SHORTNAME_UNREGISTER, HelpText = Resources.PARAM_HELPTEXT_UNREGISTER };
            public StringArgument       RegFile       = new StringArgument()  { LongName = NonTranslatable.PARAM_LONGNAME_REGFILE,       ShortName = NonTranslatable.PARAM_SHORTNAME_REGFILE, OverrideRequiredArgs = true, HelpText = Resources.PARAM_HELPTEXT_REGFILE };
            public StringArgument       OutputFile    = new StringArgument()  { LongName = NonTranslatable.PARAM_LONGNAME_OUTPUTFILE,    ShortName = NonTranslatable.PARAM_SHORTNAME_OUTPUTFILE, HelpText = Resources.PARAM_HELPTEXT_OUTPUTFILE };
            public BooleanArgument      AppendFile    = new BooleanArgument() { LongName = NonTranslatable.PARAM_LONGNAME_APPENDFILE,    ShortName = NonTranslatable.PARAM_SHORTNAME_APPENDFILE, HelpText = Resources.PARAM_HELPTEXT_APPENDFILE };
            public BooleanArgument      Recursive     = new BooleanArgument() { LongName = NonTranslatable.PARAM_LONGNAME_RECURSIVE,     ShortName = NonTranslatable.PARAM_SHORTNAME_RECURSIVE, HelpText = Resources.PARAM_HELPTEXT_RECURSIVE };
            public StringArgument       Owner         = new StringArgument()  { LongName = NonTranslatable.PARAM_LONGNAME_OWNER,         ShortName = NonTranslatable.PARAM_SHORTNAME_OWNER, HelpText = Resources.PARAM_HELPTEXT_OWNER };
            /// <summary>
            /// When given, its value replaces the computed install directory for every support
            /// assembly in GetSupportAssemblyInfo.
            /// </summary>
            public StringArgument       Directory     = new StringArgument()  { LongName = NonTranslatable.PARAM_LONGNAME_DIRECTORY,     ShortName = NonTranslatable.PARAM_SHORTNAME_DIRECTORY, AllowNullValue = true, HelpText = Resources.PARAM_HELPTEXT_DIRECTORY };
            public StringArgument       RootDirectory = new StringArgument()  { LongName = NonTranslatable.PARAM_LONGNAME_ROOTDIRECTORY, ShortName = NonTranslatable.PARAM_SHORTNAME_ROOTDIRECTORY, HelpText = Resources.PARAM_HELPTEXT_ROOTDIRECTORY };
            public StringsArgument      Exclude       = new StringsArgument() { LongName = NonTranslatable.PARAM_LONGNAME_EXCLUDE,       ShortName = NonTranslatable.PARAM_SHORTNAME_EXCLUDE, Unique = true, HelpText = Resources.PARAM_HELPTEXT_EXCLUDE };
        }
        /// <summary>
        /// Single instance read by all methods; Main may overwrite its Owner field in reg-file
        /// mode.
        /// </summary>
        static AppArguments appArgs = new AppArguments();

        // Main application entry point, returns negative number if error occurred
        [STAThread]
        static int Main(string[] args)
        {
            // Starts at 0 and only moves down to the lowest value returned for any argument; an
            // exception sets it to -1.
            int returnResult = 0;

            try
            {
                // Parse the command-line arguments, end if they fail to parse
                if (CommandLineParser.Parse(Resources.MSG_CAPTION, args, appArgs) == false)
                {
                    // Nothing has been opened yet, so the finally block has nothing to close.
                    return -1;
                }

                // exit if user requested version and done
                if (appArgs.Version.IsSet)
                {
                    CommandLineParser.PrintVersion(Resources.MSG_CAPTION);
                    return 0;
                }

                // Get the root directory against which relative paths are calculated
                if (appArgs.RootDirectory.HasValue)
                    rootDirectoryPath = appArgs.RootDirectory.Value;
                else
                    rootDirectoryPath = Environment.CurrentDirectory;

                // process list of assemblies to exclude (if any)
                if (appArgs.Exclude.HasValue)
                {
                    // Exclude names are loaded once here; reg-file mode may add one more entry
                    // below.
                    excludeDictionary = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    foreach (string exclude in appArgs.Exclude.Value)
                        excludeDictionary.Add(exclude, null);
                }

                // Live mode needs a connected PI System because it uploads and removes assemblies;
                // the two file modes only write text and connect to nothing.
                if ((appArgs.OutputFile.HasValue == false) && (appArgs.RegFile.HasValue == false))
                {
                    // Get access to the PI Data Access and make sure it is installed.
                    PISystems systems = new PISystems();
                    // The application identity is set on the collection before any system is taken
                    // from it.
                    systems.SetApplicationIdentity(NonTranslatable.APP_IDENTITY_GUID);
                    // The default system is used unless a name is given, in which case the named
                    // one replaces it.
                    system = systems.DefaultPISystem;
                    if (appArgs.PISystem.HasValue)
                    {
                        // A null result is treated as an unknown name and stops the run with an
                        // error.
                        system = systems[appArgs.PISystem.Value];
                        if (system == null)
                            throw new InvalidOperationException(String.Format(Resources.Culture, Resources.ERR_PISYSTEM_DOES_NOT_EXIST, appArgs.PISystem.Value));
                    }

                    // Reached when no name was given and no default system exists.
                    if (system == null)
                        throw new InvalidOperationException(Resources.ERR_NO_PISYSTEM_DEFINED);

                    // Green header naming the target system and its ID.
                    WriteHeaderLine(Resources.MSG_PISYSTEM, system.Name, system.ID);

                    // Connect with AF system.  We need connect to actually do operations on AF.
                    if ((appArgs.User.HasValue == true) && (string.IsNullOrEmpty(appArgs.User.Value) == false))
                    {
                        string[] nameParts = appArgs.User.Value.Split('\\');
                        if (nameParts.Length == 2)
                        {
                            string userName = nameParts[1];
                            string password = appArgs.Password.Value;
                            string domainName = nameParts[0];
                            // Password may be unset here; its value is passed as it stands.
                            system.Connect (new NetworkCredential(userName, password, domainName));
                        }
                        else
                        {
                            string userName = appArgs.User.Value;
                            string password = appArgs.Password.Value;
                            system.Connect(new NetworkCredential(userName, password));
                        }
                    }
                    else
                    {
                        // No user was given, so the connection is made without explicit
                        // credentials.
                        system.Connect(true, null);
                    }
                }
                else
                {
                    // File modes do not connect; a named system is looked up only so FindAssembly,
                    // FindSupportAssembly and ListAssemblies can read its installed plug-ins.
                    if (appArgs.PISystem.HasValue)
                    {
                        // In this case we only want a reference to the system, not to connect
                        PISystems systems = new PISystems();
                        systems.SetApplicationIdentity(NonTranslatable.APP_IDENTITY_GUID);
                        system = systems[appArgs.PISystem.Value];
                        if (system == null)
                            throw new InvalidOperationException(String.Format(Resources.Culture, Resources.ERR_PISYSTEM_DOES_NOT_EXIST, appArgs.PISystem.Value));
                    }

                    if (appArgs.OutputFile.HasValue)
                    {
                        // The second argument makes StreamWriter append; StartSQLFile writes the
                        // script header only when the file is newly created.
                        outputFile = new StreamWriter(appArgs.OutputFile.Value, appArgs.AppendFile.Value);
                        StartSQLFile();
                    }
                    else if (appArgs.RegFile.HasValue)
                    {
                        // The reg file option names an existing plug-in assembly whose description
                        // becomes the XML file.
                        if (!File.Exists(appArgs.RegFile.Value))
                            throw new FileNotFoundException(String.Format(Resources.Culture, Resources.ERR_CANNOT_FIND_FILE, appArgs.RegFile.Value));
                        // Defaulting the owner to that assembly makes every file on the command
                        // line a support assembly of it; StartRegFile records the assembly's ID,
                        // so GetSupportAssemblyInfo can resolve the owner.
                        if (appArgs.Owner.HasValue == false)
                            appArgs.Owner = appArgs.RegFile;
                        if (excludeDictionary == null)
                            excludeDictionary = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                        // Only the file name is kept, so "C:\bin\MyPlugIn.dll" gives
                        // "MyPlugIn.xml" in the working directory; excluding that name keeps a
                        // directory scan from picking up the XML being written.
                        string regFileName = Path.GetFileName(Path.ChangeExtension(appArgs.RegFile.Value, "xml"));
                        excludeDictionary.Add(regFileName, null);  // don't include the reg file itself

                        XmlWriterSettings writerSettings = new XmlWriterSettings();
                        writerSettings.Indent = true;
                        writerSettings.CheckCharacters = true;

                        // The relative name places the XML in the working directory, matching the
                        // name excluded above.
                        regFileWriter = XmlWriter.Create(regFileName, writerSettings);
                        // Writes the root and Assembly elements and leaves both open;
                        // FinishRegFile closes them after the support assemblies have been nested
                        // inside.
                        StartRegFile(regFileName, appArgs.RegFile.Value);
                    }
                }

                // Process each of the files/directories
                foreach (string arg in appArgs.Files.Value)
                {
                    // ProcessFileOrDirectory returns 0 or -1; a failure inside a single file is
                    // reported by ProcessFile and still counts as 0 here.
                    int processResult = ProcessFileOrDirectory(arg);
                    if (processResult < returnResult)
                        returnResult = processResult;
                }

                // Blank line separating the scan output from the support-assembly output below.
                WriteLine(String.Empty);

                // Process support assemblies at end in case plugin assembly not processed yet
                foreach (AFRegisterPlugIn.AssemblyInfo sa in supportAssemblyList)
                    ProcessSupportFile(sa);

                // FinishRegFile sets regFileWriter to null, so the finally block does not close it
                // a second time.
                if (regFileWriter != null)
                    FinishRegFile();
                
                // Listing runs after registration, so it shows the server's state including this
                // run's uploads; it prints nothing when system is null.
                if (appArgs.List.IsSet)
                    ListAssemblies();

            }
            catch (Exception ex)
            {
                // Any unhandled exception, from option checks, system lookup or file creation, is
                // shown and ends the run with -1.
                CommandLineParser.DisplayError(ex);
                returnResult = -1;
            }
            finally
            {
                // The writers are closed even after an error, so what was written so far is
                // flushed to disk.
                if (outputFile != null)
                    outputFile.Close();
                if (regFileWriter != null)
                    regFileWriter.Close();
            }

            return returnResult;
        }

        /// <summary>
        /// Console output at indent 0 in the current color.
        /// </summary>
        static void WriteLine(string format, params object[] args)
        {
            WriteLine (0, format, args);
        }

        static void WriteLine(int indent, string format, params object[] args)
        {
            // Keeps whatever console color is current.
            WriteLine (Console.ForegroundColor, indent, format, args);
        }

        static void WriteLine(ConsoleColor color, int indent, string format, params object[] args)
        {
            // Silent mode suppresses all output from these helpers, errors included; errors shown
            // through CommandLineParser.DisplayError bypass this check.
            if ((appArgs.Silent.Value == false))
            {
                // Arguments are formatted with the current culture, as the message resources are
                // localized text.
                string outStr = string.Format(CultureInfo.CurrentCulture, format, args);
                // The second width passed is always four more than the indent, e.g. 2 and 6.
                CommandLineParser.WriteLine(color, outStr, indent, indent+4);
            }
        }

        /// <summary>
        /// Red, unindented error text.
        /// </summary>
        static void WriteErrorLine(string format, params object[] args)
        {
            WriteLine(ConsoleColor.Red, 0, format, args);
        }

        /// <summary>
        /// Green, unindented header text.
        /// </summary>
        static void WriteHeaderLine(string format, params object[] args)
        {
            WriteLine(ConsoleColor.Green, 0, format, args);
        }

        /// <summary>
        /// Cyan assembly header lines used by the listing.
        /// </summary>
        static void WriteListHeaderLine(string format, params object[] args)
        {
            WriteLine(ConsoleColor.Cyan, 0, format, args);
        }

        /// <summary>
        /// Dark cyan detail lines indented by 2 under a listing header.
        /// </summary>
        static void WriteListInfoLine(string format, params object[] args)
        {
            WriteLine(ConsoleColor.DarkCyan, 2, format, args);
        }

        /// <summary>
        /// Returns -1 only when a name has no wildcard, is not a directory and is not an existing
        /// file; everything else returns 0.
        /// </summary>
        static int ProcessFileOrDirectory(string argName)
        {
            // "C:\bin\*.dll" gives folder "C:\bin" and pattern "*.dll"; a bare "*.dll" has an
            // empty folder part, which falls back to the working directory.
            if (argName.IndexOfAny(new char[] { '*', '?' }) >= 0)
            {
                // wildcard characters detected, assume argName has the form: path\searchpattern
                string path = Path.GetDirectoryName(argName);
                if (string.IsNullOrEmpty(path))
                    path = Environment.CurrentDirectory;
                // Only the last segment is treated as the pattern, so a wildcard in a folder name
                // is not expanded as a folder.
                string searchPattern = Path.GetFileName(argName);
                ProcessDirectory(path, searchPattern);
            }
            else if (Directory.Exists(argName))
                ProcessDirectory(argName, DefaultSearchPattern);
            else if (appArgs.Unregister.IsSet || File.Exists(argName))
                ProcessFile(argName);
            else
            {
                // When unregistering, this branch is never reached for a plain name, because the
                // file does not need to exist to be looked up and removed.
                WriteErrorLine(Resources.ERR_CANNOT_FIND_FILE, argName);
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Files matching the pattern are handled before sub-folders, so a plug-in in a folder is
        /// recorded before support files deeper down are queued.
        /// </summary>
        static void ProcessDirectory(string path, string searchPattern)
        {
            WriteLine(String.Empty);
            WriteLine(Resources.MSG_PROCESSING_DIRECTORY, path, searchPattern);

            // GetFileSystemEntries returns matching sub-folder names as well as files, and each is
            // handed to ProcessFile.
            foreach (string filePath in Directory.GetFileSystemEntries(path, searchPattern))
            {
                ProcessFile(filePath);
            }

            // Recursion uses the same pattern at every level and skips any sub-folder whose bare
            // name is in the exclude list.
            if (appArgs.Recursive.Value)
            {
                foreach (string subPath in Directory.GetDirectories(path))
                {
                    if (!IsExcluded(Path.GetFileName(subPath)))
                        ProcessDirectory(subPath, searchPattern);
                }
            }
        }

        /// <summary>
        /// Handles one path in one of three ways: a reg file produced earlier, a file to
        /// unregister, or an assembly to register directly or queue as a support assembly.
        /// </summary>
        static void ProcessFile(string filePath)
        {
            try
            {
                AFRegisterPlugIn.AssemblyInfo ai = new AFRegisterPlugIn.AssemblyInfo();
                // The full path is used from here on, so relative arguments are resolved against
                // the working directory.
                ai.FilePath = Path.GetFullPath(filePath);
                ai.FileName = Path.GetFileName(ai.FilePath);

                // Exclusion looks at the file name alone, ignoring its folder.
                if (IsExcluded(ai.FileName))
                    return;

                // A non-null result means the path is a reg file; its stored assembly details then
                // replace the ones built above, and the reg file's own path is kept for upload.
                regFileInfo = AFRegisterPlugIn.GetRegFileInfo(ai.FilePath);
                if (regFileInfo != null)
                {
                    string regFilePath = ai.FilePath;
                    ai = regFileInfo.AssemblyInfo;
                    WriteLine(2, Resources.MSG_PROCESSING_REGFILE, AFRegisterPlugIn.GetRelativePath(regFilePath, rootDirectoryPath));

                    // Unregistering through a reg file removes the plug-in assembly by the ID
                    // stored in the XML, without loading the assembly itself.
                    if (appArgs.Unregister.IsSet)
                    {
                        string assemblyName = AFRegisterPlugIn.GetRelativePath(ai.FilePath, rootDirectoryPath);
                        system.RemovePlugInAssembly(ai.AssemblyID);
                        WriteLine(4, Resources.MSG_ASSEMBLY_UNREGISTERED, assemblyName, ai.AssemblyID);
                    }
                    else
                    {
                        string existingFilePath;
                        // Only the first folder seen for a file name is kept.
                        if (plugInDirectories.TryGetValue(ai.FileName, out existingFilePath) == false)
                            plugInDirectories.Add(ai.FileName, Path.GetDirectoryName(ai.FilePath));  // For support assemblies to be found later

                        // Display name includes any load properties.
                        string assemblyName = GetAssemblyName(ai);   // account for Load Properties directive
                        if (appArgs.OutputFile.HasValue)
                        {
                            ProcessSQLFile(regFileInfo);
                        }
                        else
                        {
                            // The reg file path, not the assembly path, is uploaded; Force is
                            // passed through unchanged.
                            int regCount = system.UploadPlugInAssembly(regFilePath, appArgs.Force.Value);
                            // Add throws when the same file name was already registered in this
                            // run; the catch below reports it and moves on to the next file.
                            fileNameToAssemblyID.Add(ai.FileName, ai.AssemblyID);
                            WriteLine(6, Resources.MSG_NUM_PLUGINS_REGISTERED, regCount, assemblyName);
                        }
                    }
                }
                else if (appArgs.Unregister.IsSet)
                {
                    // Three lookups are tried in order: a plug-in assembly by file name, then a
                    // support assembly by owner, folder and name, then, with Force, the ID read
                    // from the file itself.
                    Guid assemblyID;
                    string assemblyName = AFRegisterPlugIn.GetRelativePath(ai.FilePath, rootDirectoryPath);

                    // Matches by file name only, first against this run's map and then against the
                    // server's installed plug-ins.
                    if (FindAssembly(ai.FileName, out ai.AssemblyID))
                    {
                        system.RemovePlugInAssembly(ai.AssemblyID);
                        WriteLine(Resources.MSG_ASSEMBLY_UNREGISTERED, assemblyName, ai.AssemblyID);
                    }
                    else if (FindSupportAssembly(ai.FilePath, out assemblyID, out ai.AssemblyID))
                    {
                        system.RemovePlugInSupportAssembly(assemblyID, ai.AssemblyID);
                        WriteLine(Resources.MSG_ASSEMBLY_UNREGISTERED, assemblyName, ai.AssemblyID);
                    }
                    else if (appArgs.Force.Value)
                    {
                        // Use the ID directly, no need to look it up, it may even not yet exist (if removing a support assembly that would still be pending to be added)
                        AFRegisterPlugIn.IsPlugInAssembly(ai.FilePath, rootDirectoryPath, out ai.AssemblyID, out ai.LoadProperties, out ai.LoadException);
                        system.RemovePlugInAssembly(ai.AssemblyID);
                        WriteLine(Resources.MSG_ASSEMBLY_UNREGISTERED, assemblyName, ai.AssemblyID);     // we don't even know whether it was a valid assembly or not, we use the ID if supplied
                    }
                    else
                    {
                        // No lookup matched and Force is off, so the file is reported as not
                        // registered.
                        throw new InvalidOperationException(String.Format(Resources.Culture, Resources.ERR_ASSEMBLY_NOT_REGISTERED, assemblyName));
                    }
                }
                else
                {
                    // Reads the assembly ID, load properties and any load error; the result
                    // decides whether the file is a plug-in or a support assembly.
                    ai.IsPlugInAssembly = AFRegisterPlugIn.IsPlugInAssembly(ai.FilePath, rootDirectoryPath, out ai.AssemblyID, out ai.LoadProperties, out ai.LoadException);

                    // In reg-file mode even plug-in assemblies take the support path below, so
                    // they end up as nested entries under the reg file's assembly.
                    if ((appArgs.RegFile.HasValue == false) && ai.IsPlugInAssembly)
                    {
                        string existingFilePath;
                        if (plugInDirectories.TryGetValue(ai.FileName, out existingFilePath) == false)
                            plugInDirectories.Add(ai.FileName, Path.GetDirectoryName(ai.FilePath));  // For support assemblies to be found later

                        string assemblyName = GetAssemblyName(ai);   // account for Load Properties directive
                        if (appArgs.OutputFile.HasValue)
                        {
                            // ProcessSQLFile returns -1 for a file name already written in this
                            // run, and otherwise the count of plug-in rows written, which can be
                            // 0.
                            int saveCount = ProcessSQLFile(ai.FilePath);
                            if (saveCount < 0)
                                WriteLine(4, Resources.MSG_DUPLICATE_ASSEMBLY_PROCESSED, assemblyName);
                            else
                                WriteLine(4, Resources.MSG_NUM_PLUGINS_PROCESSED, saveCount, assemblyName);
                        }
                        else
                        {
                            // Uploads the assembly itself; the server reports how many plug-ins it
                            // registered.
                            int regCount = system.UploadPlugInAssembly(ai.FilePath, appArgs.Force.Value);
                            // The indexer overwrites an earlier entry for the same file name
                            // instead of throwing.
                            fileNameToAssemblyID[ai.FileName] = ai.AssemblyID;
                            WriteLine(4, Resources.MSG_NUM_PLUGINS_REGISTERED, regCount, assemblyName);
                        }
                    }
                    else
                    {
                        // The last-write time in UTC becomes the file date that SaveAssembly later
                        // writes.
                        FileInfo fi = new FileInfo(ai.FilePath);
                        ai.FileDate = fi.LastWriteTimeUtc;
                        // Support assemblies get the default compatibility version of 2.
                        ai.CompatibilityVersion = 2;
                        try
                        {
                            // A failure reading the version resource leaves Version unchanged
                            // rather than stopping the file.
                            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(ai.FilePath);
                            ai.Version = fvi.FileVersion;
                        }
                        catch { }

                        // Queued; Main handles the whole list once every argument has been
                        // scanned.
                        supportAssemblyList.Add(ai);
                        WriteLine(4, Resources.MSG_FOUND_SUPPORT_ASSEMBLY, GetAssemblyName(ai));
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Errors stop only the current file, and ProcessFileOrDirectory still returns 0
                // for it.
                CommandLineParser.DisplayError(ex);
            }
            finally
            {
                // Runs on every exit path, including the early return for excluded files.
                regFileInfo = null;  // don't carry reg file info over to the next file
            }
        }

        /// <summary>
        /// Resolves the owner and install folder, then either writes the support assembly to the
        /// open output or uploads it beneath its owner.
        /// </summary>
        static void ProcessSupportFile(AFRegisterPlugIn.AssemblyInfo ai)       // collection of support files to process at the end
        {
            try
            {
                Guid ownerAssemblyID;
                string ownerName;
                string directoryName;
                // Refreshes the queued info from the file and throws when no owner can be found;
                // the catch below reports that and continues with the next queued file.
                GetSupportAssemblyInfo(ref ai, ai.FilePath, out ownerAssemblyID, out ownerName, out directoryName);

                // Relative path used only in the messages below.
                string assemblyName = AFRegisterPlugIn.GetRelativePath(ai.FilePath, rootDirectoryPath);

                // if writing to an output file or reg file, save the support assembly there instead of uploading it
                if (appArgs.OutputFile.HasValue || appArgs.RegFile.HasValue)
                {
                    SaveAssembly(ai, ownerName, ownerAssemblyID, directoryName);
                    if (!string.IsNullOrEmpty(directoryName))
                        WriteLine(Resources.MSG_SUPPORTASSEMBLY_PROCESSED_WITH_DIR, assemblyName, ownerName, directoryName);
                    else
                        WriteLine(Resources.MSG_SUPPORTASSEMBLY_PROCESSED, assemblyName, ownerName);
                }
                else if ((system != null) && (ownerAssemblyID != Guid.Empty))
                {
                    // The owner's assembly ID and the resolved folder place the file on the
                    // server; Force is passed through.
                    system.UploadPlugInSupportAssembly(ownerAssemblyID, directoryName, ai.FilePath, appArgs.Force.Value);
                    if (!string.IsNullOrEmpty(directoryName))
                        WriteLine(Resources.MSG_SUPPORTASSEMBLY_REGISTERED_WITH_DIR, assemblyName, ownerName, directoryName);
                    else
                        WriteLine(Resources.MSG_SUPPORTASSEMBLY_REGISTERED, assemblyName, ownerName);
                }
            }
            catch (System.Exception ex)
            {
                CommandLineParser.DisplayError(ex);
            }
        }

        /// <summary>
        /// Writes the script header only for a newly created file; when appending, the existing
        /// file is assumed to already begin with one.
        /// </summary>
        static void StartSQLFile()
        {
            // Called only right after outputFile is opened, so this guard does not normally
            // return.
            if (outputFile == null)
                return;

            string outFile = appArgs.OutputFile.Value;
            if (appArgs.AppendFile.Value)
            {
                WriteLine(Resources.MSG_APPENDED_OUTPUTFILE, outFile);
            }
            else
            {
                WriteLine(Resources.MSG_CREATED_OUTPUTFILE, outFile);
                outputFile.WriteLine(NonTranslatable.SQLFILE_COPYRIGHT, DateTime.Today.Year);
                // Batch separator lines split the header statements.
                outputFile.WriteLine(NonTranslatable.SQLFILE_GO);
                outputFile.WriteLine(NonTranslatable.SQLFILE_HEADER_LINE1);
                outputFile.WriteLine(NonTranslatable.SQLFILE_HEADER_LINE2);
                outputFile.WriteLine(NonTranslatable.SQLFILE_GO);
                // The third header line carries the output file name and the current local time in
                // the invariant long-date, short-time pattern.
                outputFile.WriteLine(NonTranslatable.SQLFILE_HEADER_LINE3, Path.GetFileName(outFile), DateTime.Now.ToString("f", CultureInfo.InvariantCulture));
                outputFile.WriteLine(NonTranslatable.SQLFILE_GO);
            }
        }
        /// <summary>
        /// If the assembly has already been processed then it will return -1, otherwise it returns count of plug-ins found.
        /// </summary>
        static int ProcessSQLFile(string filePath)
        {
            // Returns 0 without writing anything when no SQL output is open.
            if (outputFile == null)
                return 0;

            AFRegisterPlugIn.AssemblyInfo ai = new AFRegisterPlugIn.AssemblyInfo();
            ai.FilePath = filePath;
            ai.IsPlugInAssembly = true;
            // Lowered below to the smallest compatibility version of any plug-in type found: types
            // reporting 3 and 1 give 1, since 3 is not below 2 but 1 is.
            ai.CompatibilityVersion = 2; // by default assembly is compatible with earliest version of plugin

            // Load the assembly and collect all plug-in types
            Assembly assembly = AFRegisterPlugIn.GetAssemblyInfo(filePath, rootDirectoryPath, out ai.AssemblyID, out ai.Name, out ai.Description, out ai.Version, out ai.FileName, out ai.DirectoryName, out ai.FileDate, out ai.LoadProperties, out ai.Data, out ai.LoadException);
            List<AFRegisterPlugIn.PlugInInfo> plugInList = new List<AFRegisterPlugIn.PlugInInfo>();  // list of all plug-ins in the assembly
            bool addAssemblyData = true;

            if (assembly != null)
            {
                // A type that fails is traced and skipped, so one bad type does not lose the rest.
                foreach (Type t in AFRegisterPlugIn.GetAssemblyTypes(assembly))
                {
                    try
                    {
                        AFRegisterPlugIn.PlugInInfo plugInInfo = new AFRegisterPlugIn.PlugInInfo();
                        int compatibilityVersion;
                        // Only types that GetPlugInInfo accepts are added.
                        if (AFRegisterPlugIn.GetPlugInInfo(t, out plugInInfo.PlugInType, out compatibilityVersion, out plugInInfo.ID, out plugInInfo.Name, out plugInInfo.Description, out plugInInfo.TypeName, out plugInInfo.Flags))
                        {
                            plugInList.Add(plugInInfo);
                            if (compatibilityVersion < ai.CompatibilityVersion)
                                ai.CompatibilityVersion = compatibilityVersion;
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(String.Format(CultureInfo.CurrentCulture, Resources.ERR_FAILED_LOAD_PLUGIN, t.FullName, ex.Message));
                    }
                }
            }

            // An assembly with no plug-in types writes nothing and returns 0.
            if (plugInList.Count > 0)
            {
                Guid existingID;
                // The same file name with the same ID counts as a duplicate: the assembly row is
                // written again but its plug-in rows are not; a different ID is treated as a
                // conflict and throws.
                if (fileNameToAssemblyID.TryGetValue(ai.FileName, out existingID))
                {
                    if (existingID != ai.AssemblyID)
                        throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Resources.ERR_DUPLICATE_ID_MISMATCH, ai.AssemblyID, ai.FileName));

                    addAssemblyData = false;
                }
                else
                {
                    // Recording the file name lets later support files find this owner and lets a
                    // repeat of the file be spotted.
                    fileNameToAssemblyID.Add(ai.FileName, ai.AssemblyID);
                }

                // Dependent assemblies loaded for this assembly are not added here; run this tool against the support assemblies to add them
                SaveAssembly(ai, string.Empty, Guid.Empty, null);
                // Plug-in rows refer to the assembly by its ID, so they are written after its
                // assembly row.
                if (addAssemblyData)  // don't add plug-ins for a duplicate assembly
                {
                    foreach (AFRegisterPlugIn.PlugInInfo plugInInfo in plugInList)
                    {
                        // The plug-in type is written as a short and the flags as an int in the
                        // SQL format string.
                        short plugInType = (short)plugInInfo.PlugInType;

                        // Save the PlugIn data to the output file
                        outputFile.WriteLine(NonTranslatable.SQLFILE_EXEC_SAVEPLUGIN, plugInInfo.Name, plugInInfo.Description, plugInType, plugInInfo.TypeName, ai.AssemblyID, (int)plugInInfo.Flags, plugInInfo.ID);
                    }
                }
            }

            // -1 marks a duplicate; otherwise the count of plug-in rows written.
            return (addAssemblyData == false) ? -1 : plugInList.Count;
        }

        /// <summary>
        /// Writes the same rows as the other overload, but from data already stored in a reg file,
        /// so the assembly is not loaded again.
        /// </summary>
        static int ProcessSQLFile(AFRegisterPlugIn.RegFileInfo regFileInfo)
        {
            if (outputFile == null)
                return 0;

            // Support and child assemblies below are saved under this assembly's file name.
            AFRegisterPlugIn.AssemblyInfo ai = regFileInfo.AssemblyInfo;

            // Duplicate rules match the other overload: same name and ID skips the plug-in rows, a
            // different ID throws.
            bool addAssemblyData = true;
            Guid existingID;
            if (fileNameToAssemblyID.TryGetValue(ai.FileName, out existingID))
            {
                if (existingID != ai.AssemblyID)
                    throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Resources.ERR_DUPLICATE_ID_MISMATCH, ai.AssemblyID, ai.FileName));

                addAssemblyData = false;
            }
            else
            {
                fileNameToAssemblyID.Add(ai.FileName, ai.AssemblyID);
            }

            // Dependent assemblies loaded for this assembly are not added here; run this tool against the support assemblies to add them
            SaveAssembly(ai, string.Empty, Guid.Empty, null);
            // Display name for the messages below, including any load properties.
            string assemblyName = GetAssemblyName(ai);
            if (addAssemblyData)  // don't add plug-ins for a duplicate assembly
            {
                foreach (AFRegisterPlugIn.PlugInInfo plugInInfo in regFileInfo.PlugIns)
                {
                    short plugInType = (short)plugInInfo.PlugInType;

                    // Save the PlugIn data to the output file
                    outputFile.WriteLine(NonTranslatable.SQLFILE_EXEC_SAVEPLUGIN, plugInInfo.Name, plugInInfo.Description, plugInType, plugInInfo.TypeName, ai.AssemblyID, (int)plugInInfo.Flags, plugInInfo.ID);
                }
                // Printed only when the plug-in rows were written.
                WriteLine(6, Resources.MSG_NUM_PLUGINS_PROCESSED, regFileInfo.PlugIns.Count, assemblyName);
            }
            else
            {
                WriteLine(6, Resources.MSG_DUPLICATE_ASSEMBLY_PROCESSED, assemblyName);
            }

            // Support assemblies listed in the reg file are written with this assembly as their
            // owner, even when the assembly itself was a duplicate.
            foreach (AFRegisterPlugIn.AssemblyInfo sa in regFileInfo.SupportAssemblies)
            {
                // Relative path used only for the message.
                string saName = AFRegisterPlugIn.GetRelativePath(sa.FilePath, rootDirectoryPath);
                // Passing null lets SaveAssembly take each support assembly's stored directory.
                SaveAssembly(sa, ai.FileName, ai.AssemblyID, null);
                if (!string.IsNullOrEmpty(sa.DirectoryName))
                    WriteLine(4, Resources.MSG_SUPPORTASSEMBLY_PROCESSED_WITH_DIR, saName, ai.FileName, sa.DirectoryName);
                else
                    WriteLine(4, Resources.MSG_SUPPORTASSEMBLY_PROCESSED, saName, ai.FileName);
            }

            // Write out any child assemblies, which are assemblies that do not needed to be installed but which are a required subset of the plugin
            foreach (AFRegisterPlugIn.AssemblyInfo caInfo in regFileInfo.ChildAssemblies)
            {
                string caName = AFRegisterPlugIn.GetRelativePath(caInfo.FilePath, rootDirectoryPath);
                // Child assemblies are saved with an empty parent ID, so SaveAssembly uses their
                // own name and description and writes them with no owner ID.
                SaveAssembly(caInfo, ai.FileName, Guid.Empty, null);
                if (!string.IsNullOrEmpty(caInfo.DirectoryName))
                    WriteLine(4, Resources.MSG_SUPPORTASSEMBLY_PROCESSED_WITH_DIR, caName, ai.FileName, caInfo.DirectoryName);
                else
                    WriteLine(4, Resources.MSG_SUPPORTASSEMBLY_PROCESSED, caName, ai.FileName);
            }

            // Same return meaning as the other overload: -1 for a duplicate, otherwise the plug-in
            // count from the reg file.
            return (addAssemblyData == false) ? -1 : regFileInfo.PlugIns.Count;
        }
        /// <summary>
        /// Loads the reg file's assembly, records its ID and writes the opening XML: the root
        /// element, then an Assembly element with its details and one element per plug-in type.
        /// </summary>
        static void StartRegFile(string regFileName, string filePath)
        {
            // Relative paths below are resolved against the working directory, since the path is
            // made full first.
            AFRegisterPlugIn.AssemblyInfo ai = new AFRegisterPlugIn.AssemblyInfo();
            ai.FilePath = Path.GetFullPath(filePath);
            ai.CompatibilityVersion = 2; // by default assembly is compatible with earliest version of plugin

            // Load the assembly and collect all plug-in types
            string relativeFilePath = AFRegisterPlugIn.GetRelativePath(ai.FilePath, rootDirectoryPath);

            // Raw bytes are returned by GetAssemblyInfo but are not written to XML.
            byte[] data;  // we don't need to save this
            Assembly assembly = AFRegisterPlugIn.GetAssemblyInfo(ai.FilePath, rootDirectoryPath, out ai.AssemblyID, out ai.Name, out ai.Description, out ai.Version, out ai.FileName, out ai.DirectoryName, out ai.FileDate, out ai.LoadProperties, out data, out ai.LoadException);
            // Called before any file is processed, so the map is still empty; this entry is what
            // later lets the default owner resolve.
            fileNameToAssemblyID.Add(ai.FileName, ai.AssemblyID);

            // Reports the XML file name, not the assembly.
            WriteLine(Resources.MSG_CREATED_REGFILE, regFileName);

            // Root and Assembly elements are left open here and are closed only by FinishRegFile.
            regFileWriter.WriteStartElement("AFRegPlugIn");
            // Declares the xsi prefix so the schema location attribute on the next line can use
            // it.
            regFileWriter.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            regFileWriter.WriteAttributeString("xsi", "noNamespaceSchemaLocation", null, "OSIsoft.AF.RegPlugIn.xsd");
            regFileWriter.WriteAttributeString("SchemaVersion", "1.0");
            regFileWriter.WriteAttributeString("SoftwareVersion", GetVersionString());
            // Creation time is written in UTC in XML date-time form.
            regFileWriter.WriteAttributeString("Created", XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc));

            // Later SupportAssembly and Assembly elements written by SaveAssembly nest inside this
            // open element.
            regFileWriter.WriteStartElement("Assembly");
            regFileWriter.WriteElementString("FilePath", relativeFilePath);
            regFileWriter.WriteElementString("ID", ai.AssemblyID.ToString());
            regFileWriter.WriteElementString("Name", ai.Name);
            regFileWriter.WriteElementString("Description", ai.Description);
            regFileWriter.WriteElementString("Directory", ai.DirectoryName);
            // Load properties are written as the enum's text form.
            regFileWriter.WriteElementString("LoadProperties", ai.LoadProperties.ToString());

            if (assembly != null)
            {
                foreach (Type t in AFRegisterPlugIn.GetAssemblyTypes(assembly))
                {
                    try
                    {
                        AFRegisterPlugIn.PlugInInfo plugInInfo = new AFRegisterPlugIn.PlugInInfo();
                        int compatibilityVersion;
                        if (AFRegisterPlugIn.GetPlugInInfo(t, out plugInInfo.PlugInType, out compatibilityVersion, out plugInInfo.ID, out plugInInfo.Name, out plugInInfo.Description, out plugInInfo.TypeName, out plugInInfo.Flags))
                        {
                            if (compatibilityVersion < ai.CompatibilityVersion)
                                ai.CompatibilityVersion = compatibilityVersion;
                            
                            // Each plug-in element is named after its plug-in type enum value.
                            regFileWriter.WriteStartElement(plugInInfo.PlugInType.ToString());
                            regFileWriter.WriteElementString("ID", plugInInfo.ID.ToString());
                            regFileWriter.WriteElementString("Name", plugInInfo.Name);
                            regFileWriter.WriteElementString("Description", plugInInfo.Description);
                            regFileWriter.WriteElementString("TypeName", plugInInfo.TypeName);
                            regFileWriter.WriteElementString("Flags", plugInInfo.Flags.ToString());
                            regFileWriter.WriteEndElement();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A type that fails is traced and left out of the XML.
                        System.Diagnostics.Trace.WriteLine(String.Format(CultureInfo.CurrentCulture, Resources.ERR_FAILED_LOAD_PLUGIN, t.FullName, ex.Message));
                    }
                }
            }
            // Written after the plug-in loop because the lowest compatibility version is known
            // only once all types have been checked.
            regFileWriter.WriteElementString("CompatibilityVersion", ai.CompatibilityVersion.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Closes the Assembly element and then the root element, in that order, matching
        /// StartRegFile.
        /// </summary>
        static void FinishRegFile()
        {
            if (regFileWriter != null)
            {
                regFileWriter.WriteEndElement();
                regFileWriter.WriteEndElement();
                // Closing here, then clearing the field, keeps Main's finally block from closing
                // it again.
                regFileWriter.Close();
                regFileWriter = null;
            }
        }

        /// <summary>
        /// Refreshes the queued info from the file before owner and folder are resolved, then
        /// passes its stored directory as the last fallback folder.
        /// </summary>
        static void GetSupportAssemblyInfo(ref AFRegisterPlugIn.AssemblyInfo info, string fullFilePath, out Guid parentAssemblyID, out string parentName, out string directoryName)
        {
            // Updates info in place through the ref parameter, so the caller sees the new values.
            AFRegisterPlugIn.UpdateAssemblyInfo(ref info, fullFilePath, rootDirectoryPath);
            GetSupportAssemblyInfo(fullFilePath, info.DirectoryName, out parentAssemblyID, out parentName, out directoryName, info.LoadException);
        }

        // Complex logic follows to determine the owner of the support assembly, the directory to install it in, and whether it is part of the culture linked resources
        static void GetSupportAssemblyInfo(string fullFilePath, string relPath, out Guid parentAssemblyID, out string parentName, out string directoryName, Exception loadException = null)
        {
            // Use the owner from the command line if specified
            parentName = (appArgs.Owner.HasValue == true) ? Path.GetFileName(appArgs.Owner.Value) : null;

            // Attempt to auto-detect the parent assembly if not specified
            // This is very likely to fail though, hence the warning about specifying an owner from the caller
            if (String.IsNullOrEmpty(parentName))
                parentName = AFRegisterPlugIn.GetParentAssemblyName(fullFilePath);

            // The owner must already be in this run's map or installed on the server; a support
            // file whose owner is processed later in the same run fails here.
            if (!FindAssembly(parentName, out parentAssemblyID))
            {
                // Relative path used only in the error text.
                string relFilePath = AFRegisterPlugIn.GetRelativePath(fullFilePath, rootDirectoryPath);

                // Distinguishes no owner name at all from a name that matches nothing; any load
                // error is attached as the inner exception.
                if (String.IsNullOrEmpty(parentName))
                    throw new InvalidOperationException(String.Format(Resources.Culture, Resources.ERR_SUPPORT_ASSEMBLY_OWNER_NOT_DEFINED, relFilePath), loadException);
                throw new InvalidOperationException(String.Format(Resources.Culture, Resources.ERR_SUPPORT_ASSEMBLY_OWNER_NOT_FOUND, parentName, relFilePath), loadException); // must be in correct order of discovery
            }

            // Use the directory from the command line if specified, otherwise the path relative to the root directory
            string pathOnly = Path.GetDirectoryName(fullFilePath);
            // The Directory option wins outright; otherwise the file's folder relative to the root
            // is used.
            if (appArgs.Directory.HasValue)
                directoryName = appArgs.Directory.Value;
            else
                directoryName = AFRegisterPlugIn.GetRelativePath(pathOnly, rootDirectoryPath);

            // Presumably the last resort is if it is a language file in a "en" folder
            if (String.IsNullOrEmpty(directoryName))
            {
                // Fallbacks apply only when the folder came out empty.
                string knownDir;
                // When the owner's folder is known and differs from this file's, the file's last
                // folder name is used, so a file in "C:\work\en" owned by a plug-in in "C:\work"
                // gets "en"; when they are the same, the folder stays empty.
                if (plugInDirectories.TryGetValue(parentName, out knownDir) == true)  // use root directory of owner first, may have sub-directories
                {
                    if (!string.Equals(knownDir, pathOnly, StringComparison.OrdinalIgnoreCase))
                        directoryName = Path.GetFileName(pathOnly);      // use relative directory (ignoring drive letter path)
                }
                else
                {
                    // With an unknown owner folder, the last folder name is used unless it equals
                    // the startup working directory's own name.
                    directoryName = Path.GetFileName(pathOnly);
                    if (string.Equals(directoryName, currentDirectoryName, StringComparison.OrdinalIgnoreCase))   // only very first support file encountered from current dir
                        directoryName = string.Empty;
                }

                if (String.IsNullOrEmpty(directoryName))
                {
                    // relPath is the stored directory from the queued info, or null when called
                    // from FindSupportAssembly.
                    directoryName = relPath;

                    // As a last ditch effort do a LoadFile() on the library to read its culture
                    try
                    {
                        // Loads the file into this process only to read its culture; any failure
                        // is ignored and leaves the folder as set above.
                        Assembly supportAssembly = Assembly.LoadFile(fullFilePath);
                        if (supportAssembly != null)
                        {
                            object[] att = supportAssembly.GetCustomAttributes(typeof(AssemblyCultureAttribute), false);
                            if ((att != null) && (att.Length > 0))
                            {
                                // A culture differing from the folder is appended to it, so folder
                                // "bin" with culture "de" becomes "bin\de".
                                AssemblyCultureAttribute cultureAttrib = att[0] as AssemblyCultureAttribute;
                                if (!String.Equals(directoryName, cultureAttrib.Culture, StringComparison.OrdinalIgnoreCase))
                                    directoryName = Path.Combine(directoryName, cultureAttrib.Culture);
                            }
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Writes one assembly entry to whichever output is open, with SQL taking priority; it does
        /// nothing when neither is open.
        /// </summary>
        static void SaveAssembly(AFRegisterPlugIn.AssemblyInfo ai, string parentName, Guid parentID, string directoryName)
        {
            if ((outputFile == null) && (regFileWriter == null))
                return;
            string name;
            string description;

            // An empty parent ID means the entry describes itself; otherwise it is named after its
            // file and described by its owner.
            if (parentID == Guid.Empty)
            {
                name = ai.Name;
                description = ai.Description;
            }
            else
            {
                // "Helper.pdb" owned by "MyPlugIn.dll" gets name "Helper" and a description of
                // "MyPlugIn.dll" followed by the debug-symbol suffix and the support-assembly
                // suffix.
                name = Path.GetFileNameWithoutExtension(ai.FileName);
                description = parentName;
                if (string.Equals(Path.GetExtension(ai.FileName), ".pdb", StringComparison.OrdinalIgnoreCase))
                    description += NonTranslatable.SQLFILE_DESCRIPTION_PDB;
                description += NonTranslatable.SQLFILE_DESCRIPTION_SUPPORT_ASSEMBLY;
            }

            // Calculate the directory, overriding any previous value if specifically set for this operation
            if (directoryName == null)
            {
                // A null directoryName means none was forced, so the stored directory is used, or
                // else the file's folder relative to the root; an empty string passed in is kept
                // as it is.
                if (!string.IsNullOrEmpty(ai.DirectoryName))
                    directoryName = ai.DirectoryName;
                else
                    directoryName = AFRegisterPlugIn.GetRelativePath(Path.GetDirectoryName(ai.FilePath), rootDirectoryPath);
            }

            if (outputFile != null)
            {
                // Create a hex representation of the data
                StringBuilder sb = new StringBuilder();
                // Bytes { 0x0A, 0xFF } become "0x0AFF"; with no data, an empty value is written.
                if (ai.Data != null)
                {
                    sb.Append("0x");
                     for (int i = 0 ; i < ai.Data.Length ; i++)
                        sb.Append(ai.Data[i].ToString("X2", CultureInfo.InvariantCulture));   // convert to hex
                }
                // File date uses the "u" universal sortable format and load properties are written
                // as an int.
                outputFile.WriteLine(NonTranslatable.SQLFILE_EXEC_SAVEASSEMBLY21, name, description, ai.Version, ai.FileName, ai.FileDate.ToString("u"), ai.CompatibilityVersion, ai.AssemblyID, parentID, directoryName, (int)ai.LoadProperties, sb);
            }
            else if (regFileWriter != null)
            {
                // Relative path for the FilePath element.
                string relFilePath = AFRegisterPlugIn.GetRelativePath(ai.FilePath, rootDirectoryPath);

                // Plug-in assemblies get a short element with path, folder and load properties;
                // other assemblies also get their ID, name and description.
                if (ai.IsPlugInAssembly)
                {
                    regFileWriter.WriteStartElement("Assembly");
                    regFileWriter.WriteElementString("FilePath", relFilePath);
                    regFileWriter.WriteElementString("Directory", directoryName);
                    regFileWriter.WriteElementString("LoadProperties", ai.LoadProperties.ToString());
                    regFileWriter.WriteEndElement();
                }
                else
                {
                    regFileWriter.WriteStartElement("SupportAssembly");
                    regFileWriter.WriteElementString("FilePath", relFilePath);
                    regFileWriter.WriteElementString("ID", ai.AssemblyID.ToString());
                    regFileWriter.WriteElementString("Name", name);
                    regFileWriter.WriteElementString("Description", description);
                    regFileWriter.WriteElementString("Directory", directoryName);
                    regFileWriter.WriteElementString("LoadProperties", ai.LoadProperties.ToString());
                    regFileWriter.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Returns true with the assembly ID of the first match, checking this run's map before the
        /// server; on false the ID is Guid.Empty.
        /// </summary>
        static bool FindAssembly(string fileName, out Guid assemblyID)
        {
            // A null or empty name, as when no owner could be found, matches nothing.
            if (String.IsNullOrEmpty(fileName))
            {
                assemblyID = Guid.Empty;
                return false;
            }

            if (fileNameToAssemblyID.TryGetValue(fileName, out assemblyID) == true)
                return true;

            // This searches every plugin type (eg. all plug-ins installed on the system at present)
            if (system != null)
            {
                // Collections are searched in a fixed order and the first file-name match wins;
                // with no system, only this run's map is checked.
                if (FindAssembly(system.DataReferencePlugIns, fileName, out assemblyID))
                    return true;
                if (FindAssembly(system.AnalysisRulePlugIns, fileName, out assemblyID))
                    return true;
                if (FindAssembly(system.TimeRulePlugIns, fileName, out assemblyID))
                    return true;
                if (FindAssembly(system.DeliveryChannelPlugIns, fileName, out assemblyID))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Case-insensitive match on the plug-in's assembly file name; the first plug-in found
        /// supplies the ID.
        /// </summary>
        static bool FindAssembly(AFPlugIns plugins, string fileName, out Guid assemblyID)
        {
            foreach (AFPlugIn plugIn in plugins)
            {
                if (string.Equals(fileName, plugIn.AssemblyFileName, StringComparison.OrdinalIgnoreCase))
                {
                    assemblyID = plugIn.AssemblyID;
                    return true;
                }
            }

            assemblyID = Guid.Empty;
            return false;
        }

        /// <summary>
        /// Finds an installed support assembly by resolving its owner, then matching folder and
        /// file name among that owner's support assemblies; any exception, such as an unknown
        /// owner, yields false.
        /// </summary>
        static bool FindSupportAssembly(string fullFilePath, out Guid ownerPlugInID, out Guid assemblyID)
        {
            try
            {
                // This searches every plugin type (eg. all plug-ins installed on the system at present)
                if (system != null)
                {
                    string fileName = Path.GetFileName(fullFilePath);

                    Guid parentAssemblyID;
                    string parentName;
                    string directoryName;
                    // Passing null as the stored directory means only the computed folder rules
                    // apply here.
                    GetSupportAssemblyInfo(fullFilePath, null, out parentAssemblyID, out parentName, out directoryName);

                    // The same four collections are searched in the same order as FindAssembly.
                    if (FindSupportAssembly(system.DataReferencePlugIns, directoryName, fileName, parentAssemblyID, out ownerPlugInID, out assemblyID))
                        return true;
                    if (FindSupportAssembly(system.AnalysisRulePlugIns, directoryName, fileName, parentAssemblyID, out ownerPlugInID, out assemblyID))
                        return true;
                    if (FindSupportAssembly(system.TimeRulePlugIns, directoryName, fileName, parentAssemblyID, out ownerPlugInID, out assemblyID))
                        return true;
                    if (FindSupportAssembly(system.DeliveryChannelPlugIns, directoryName, fileName, parentAssemblyID, out ownerPlugInID, out assemblyID))
                        return true;
                }
            }
            catch { }

            // Reached when no system is set, nothing matched, or an exception was swallowed.
            ownerPlugInID = Guid.Empty;
            assemblyID = Guid.Empty;
            return false;
        }

        /// <summary>
        /// Only plug-ins whose assembly ID equals the owner's are searched; the returned owner ID
        /// is the plug-in's own ID, which ProcessFile passes to RemovePlugInSupportAssembly.
        /// </summary>
        static bool FindSupportAssembly(AFPlugIns plugins, string dirName, string fileName, Guid ownerAssemblyID, out Guid ownerPlugInID, out Guid assemblyID)
        {
            foreach (AFPlugIn plugIn in plugins)
            {
                if (plugIn.AssemblyID == ownerAssemblyID)
                {
                    foreach (AFPlugIn.SupportAssembly sa in plugIn.SupportAssemblies)
                    {
                        // Folder and file name must both match, case-insensitively; a null folder
                        // matches only a null support folder.
                        if (string.Equals(dirName, sa.Directory, StringComparison.OrdinalIgnoreCase) &&
                            string.Equals(fileName, sa.FileName, StringComparison.OrdinalIgnoreCase))
                        {
                            ownerPlugInID = plugIn.ID;
                            assemblyID = sa.AssemblyID;
                            return true;
                        }
                    }
                }
            }

            // No plug-in of the owner carries a matching support assembly.
            ownerPlugInID = Guid.Empty;
            assemblyID = Guid.Empty;
            return false;
        }

        /// <summary>
        /// Lists every installed assembly once, sorted by file name, even when it provides plug-ins
        /// of several types.
        /// </summary>
        static void ListAssemblies()
        {
            if (system != null)
            {
                // Assembly IDs already printed; an assembly appearing in several collections is
                // listed only at its first occurrence in sorted order.
                IList<Guid> assemblyNames = new List<Guid>();  // keep track of assemblies processed to avoid double processing
                List<AFPlugIn> plugins = new List<AFPlugIn>();

                // NOTE: some assemblies can provide more than 1 type of plug-in

                // Build unified list of names
                plugins.AddRange(system.DataReferencePlugIns);
                plugins.AddRange(system.AnalysisRulePlugIns);
                plugins.AddRange(system.TimeRulePlugIns);
                plugins.AddRange(system.DeliveryChannelPlugIns);
                // Case-insensitive sort on file name, so the listing is alphabetical by file.
                plugins.Sort (delegate (AFPlugIn lhs, AFPlugIn rhs) { return String.Compare(lhs.AssemblyFileName, rhs.AssemblyFileName, StringComparison.OrdinalIgnoreCase); });

                foreach (AFPlugIn plugin in plugins)
                {
                    if (assemblyNames.Contains(plugin.AssemblyID) == false)
                    {
                        ListAssemblies(plugin);
                        assemblyNames.Add(plugin.AssemblyID);
                    }
                }
            }
        }

        /// <summary>
        /// Prints one assembly header, then all plug-ins it provides, then its support assemblies.
        /// </summary>
        static void ListAssemblies(AFPlugIn plugin)
        {
            WriteLine(string.Empty);

            // The header form with load properties is used only when they are not None.
            if (plugin.AssemblyLoadProperties == AFPlugIn.LoadProperties.None)
                WriteListHeaderLine(Resources.MSG_ASSEMBLY_LISTING, plugin.AssemblyFileName, plugin.AssemblyID, plugin.Version, plugin.AssemblyTime.LocalTime, plugin.CompatibilityVersion);
            else
                WriteListHeaderLine(Resources.MSG_ASSEMBLY_LISTING_WITH_PROPERTIES, plugin.AssemblyFileName, plugin.AssemblyID, plugin.Version, plugin.AssemblyTime.LocalTime, plugin.AssemblyLoadProperties, plugin.CompatibilityVersion);

            // Every plug-in type collection is scanned again for this ID, so all plug-ins from one
            // assembly appear under a single header.
            ListPlugInsInAssembly(plugin.AssemblyID);
            ListPlugInSupportAssemblies(plugin.SupportAssemblies);
        }

        /// <summary>
        /// Scans each of the four plug-in collections and prints the plug-ins whose assembly ID
        /// matches, with flag suffixes built per type.
        /// </summary>
        static void ListPlugInsInAssembly(Guid assemblyUniqueID)
        {
            // NOTE: some assemblies can provide more than 1 type of plug-in

            foreach (AFPlugIn plugin in system.DataReferencePlugIns)
            {
                if (plugin.AssemblyID.Equals(assemblyUniqueID))
                {
                    // Suffixes are appended in a fixed order, so a browsable plug-in with a
                    // non-editable config shows both texts.
                    string moreInfo = (plugin.IsBrowsable == true) ? Resources.FMT_IsBrowsable : string.Empty;
                    if (plugin.IsNonEditableConfig == true)
                        moreInfo += Resources.FMT_IsNonEditableConfig;
                    // Data reference plug-ins additionally report whether they use internal AF
                    // values.
                    if (AFDataReference.UsesInternalAFValue(plugin) == true)
                        moreInfo += Resources.FMT_UsesInternalAFValue;

                    WriteListInfoLine(Resources.MSG_LISTING_DRPLUGIN, plugin.Name, plugin.ID, moreInfo);
                }
            }

            foreach (AFPlugIn plugin in system.AnalysisRulePlugIns)
            {
                if (plugin.AssemblyID.Equals(assemblyUniqueID))
                {
                    string moreInfo = (plugin.IsBrowsable == true) ? Resources.FMT_IsBrowsable : string.Empty;
                    if (plugin.IsNonEditableConfig == true)
                        moreInfo += Resources.FMT_IsNonEditableConfig;
                    // Analysis rule plug-ins report support for child rules and whether they are
                    // model rules.
                    if (AFAnalysisRule.SupportsChildAnalysisRule(plugin) == true)
                        moreInfo += Resources.FMT_SupportsChildAnalysisRule;
                    if (AFAnalysisRule.IsModelAnalysisRule(plugin) == true)
                        moreInfo += Resources.FMT_IsModelAnalysisRule;

                    WriteListInfoLine(Resources.MSG_LISTING_ARPLUGIN, plugin.Name, plugin.ID, moreInfo);
                }
            }

            foreach (AFPlugIn plugin in system.TimeRulePlugIns)
            {
                if (plugin.AssemblyID.Equals(assemblyUniqueID))
                {
                    string moreInfo = (plugin.IsBrowsable == true) ? Resources.FMT_IsBrowsable : string.Empty;
                    if (plugin.IsNonEditableConfig == true)
                        moreInfo += Resources.FMT_IsNonEditableConfig;
                    // Time rule plug-ins report support for child time rules.
                    if (AFTimeRule.SupportsChildTimeRule(plugin) == true)
                        moreInfo += Resources.FMT_SupportsChildTimeRule;

                    WriteListInfoLine(Resources.MSG_LISTING_TRPLUGIN, plugin.Name, plugin.ID, moreInfo);
                }
            }
        
            foreach (AFPlugIn plugin in system.DeliveryChannelPlugIns)
            {
                if (plugin.AssemblyID.Equals(assemblyUniqueID))
                {
                    string moreInfo = (plugin.IsBrowsable == true) ? Resources.FMT_IsBrowsable : string.Empty;
                    if (plugin.IsNonEditableConfig == true)
                        moreInfo += Resources.FMT_IsNonEditableConfig;

                    // Delivery channel plug-ins carry only the two shared flags.
                    WriteListInfoLine(Resources.MSG_LISTING_DCPLUGIN, plugin.Name, plugin.ID, moreInfo);
                }
            }
        }

        /// <summary>
        /// Prints support assemblies sorted by their display name; null or empty lists print
        /// nothing.
        /// </summary>
        static void ListPlugInSupportAssemblies(IList<AFPlugIn.SupportAssembly> supportAssemblies)
        {
            if ((supportAssemblies != null) && (supportAssemblies.Count > 0))
            {
                // Sorting a copy leaves the plug-in's own list in its original order.
                List<AFPlugIn.SupportAssembly> sortedAssemblies = new List<AFPlugIn.SupportAssembly>(supportAssemblies);
                sortedAssemblies.Sort (delegate (AFPlugIn.SupportAssembly lhs, AFPlugIn.SupportAssembly rhs)
                {
                    // Sort key is the same folder-plus-file display string that is printed, so the
                    // output appears in printed order.
                    string lhsValue = GetAssemblyName(lhs.Directory, lhs.FileName);
                    string rhsValue = GetAssemblyName(rhs.Directory, rhs.FileName);
                    return String.Compare(lhsValue, rhsValue, StringComparison.OrdinalIgnoreCase);
                });

                foreach (AFPlugIn.SupportAssembly supportAssembly in sortedAssemblies)
                {
                    // A missing version is shown with a placeholder, and load properties appear
                    // only when not None.
                    if (supportAssembly.LoadProperties == AFPlugIn.LoadProperties.None)
                        WriteListInfoLine(Resources.MSG_LISTING_SUPPORTASSEMBLY, GetAssemblyName(supportAssembly.Directory, supportAssembly.FileName), supportAssembly.AssemblyID, supportAssembly.AssemblyTime.LocalTime, (String.IsNullOrEmpty(supportAssembly.Version)) ? Resources.FMT_NoVersion : supportAssembly.Version);
                    else
                        WriteListInfoLine(Resources.MSG_LISTING_SUPPORTASSEMBLY_WITH_PROPERTIES, GetAssemblyName(supportAssembly.Directory, supportAssembly.FileName), supportAssembly.AssemblyID, supportAssembly.AssemblyTime.LocalTime, (String.IsNullOrEmpty(supportAssembly.Version)) ? Resources.FMT_NoVersion : supportAssembly.Version, supportAssembly.LoadProperties);
                }
            }
        }

        /// <summary>
        /// Returns false when no exclude list exists.
        /// </summary>
        static bool IsExcluded(string name)
        {
            return (excludeDictionary != null) && (excludeDictionary.ContainsKey(name));
        }

        // Returns something like "2.4.0.0510"
        static string GetVersionString()
        {
            // Computed on first use and then reused from the static field.
            if (versionString == null)
            {
                // There might be a race condition, but it doesn't matter if we calc the string multiple times
                System.Reflection.Assembly assemblyInfo = System.Reflection.Assembly.GetExecutingAssembly();
                // Prefers the file version attribute; without it, the assembly version is used.
                System.Reflection.AssemblyFileVersionAttribute fileVersion = System.Attribute.GetCustomAttribute(assemblyInfo, typeof(System.Reflection.AssemblyFileVersionAttribute)) as System.Reflection.AssemblyFileVersionAttribute;

                if (fileVersion != null)
                    versionString = fileVersion.Version;
                else
                    versionString = assemblyInfo.GetName().Version.ToString();
            }

            return versionString;
        }

        /// <summary>
        /// Plain file name when there are no load properties; otherwise a format that adds them.
        /// </summary>
        static string GetAssemblyName (AFRegisterPlugIn.AssemblyInfo ai)
        {
            // None means no load properties, so the file name alone is enough.
            if (ai.LoadProperties == AFPlugIn.LoadProperties.None)
                return ai.FileName;
            
            return string.Format(CultureInfo.InvariantCulture, NonTranslatable.FMT_LIST_ASSEMBLYNAME_WITH_PROPERTIES, ai.FileName, ai.LoadProperties);
        }

        /// <summary>
        /// A null or empty folder gives the bare file name; otherwise a format combining folder and
        /// file.
        /// </summary>
        static string GetAssemblyName(string directory, string fileName)
        {
            if (string.IsNullOrEmpty(directory))
                return fileName;
            return string.Format(CultureInfo.InvariantCulture, NonTranslatable.FMT_LIST_ASSEMBLYNAME_WITH_DIR, directory, fileName);
        }
    }
}
