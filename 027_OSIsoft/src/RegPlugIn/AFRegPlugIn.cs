/*
 * Registers plug-in assemblies with a PI System, removes them from it, or writes them out as a SQL
 * script or an XML registration file. Main parses the command line into the static appArgs and
 * picks one mode: a SQL writer, an XML writer, or a live connection to the chosen system. Each
 * file argument goes through ProcessFileOrDirectory and ProcessDirectory into ProcessFile.
 * ProcessFile handles plug-in assemblies at once and queues other files in supportAssemblyList.
 * After all arguments are done, ProcessSupportFile resolves each queued file's parent ID through
 * fileNameToAssemblyID or the server's plug-in collections, so file order matters less.
 */
namespace RegPlugIn
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using OSIsoft.AF;
    using OSIsoft.AF.Analysis;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Time;
    using OSIsoft.CommandLine;

    /// <summary>
    /// All members are static and share the fields declared at the bottom of the class, so the code
    /// supports one run per process; nothing resets the dictionaries or lists between runs.
    /// </summary>
    class AFRegPlugIn
    {
        /// <summary>
        /// Pattern used when an argument names a plain directory with no wildcard of its own.
        /// </summary>
        private const string DefaultSearchPattern = "*.dll";
        /// <summary>
        /// Filled on first use by GetVersionString and then reused.
        /// </summary>
        private static string versionString;
        /// <summary>
        /// Target PI System; may stay null in the SQL and XML modes when no system argument is
        /// given, so FindAssembly, FindSupportAssembly, ProcessSupportFile and ListAssemblies test
        /// it before use.
        /// </summary>
        private static PISystem system;
        /// <summary>
        /// SQL script writer; when it is non-null, SaveAssembly and both ProcessSQLFile overloads
        /// emit SQL instead of XML.
        /// </summary>
        private static StreamWriter outputFile;
        /// <summary>
        /// XML registration writer; it is non-null from StartRegFile until FinishRegFile closes it
        /// and sets it back to null.
        /// </summary>
        private static XmlWriter regFileWriter;

        /// <summary>
        /// Returns 0 when everything succeeds or only the version is printed, and -1 when parsing
        /// fails, an exception escapes, or any file argument cannot be found.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // Holds the lowest code returned by ProcessFileOrDirectory, so one missing argument
            // makes the exit code -1 while the remaining arguments are still processed.
            int result = 0;

            try
            {
                #region Parse-Arguments

                // Parse the application arguments.
                if (!CommandLineParser.Parse(Properties.Resources.MSG_CAPTION, args, appArgs))
                {
                    // Both writers are still null here, so the finally block below has nothing to
                    // close.
                    return -1;
                }

                // If the version information was requested then just print the version and exit.
                if (appArgs.Version.IsSet)
                {
                    CommandLineParser.PrintVersion(Properties.Resources.MSG_CAPTION);
                    return 0;
                }

                // rootDirectoryPath is the base for every relative path printed, written to SQL or
                // XML, or compared when deriving support-assembly directories.
                if (appArgs.RootDirectory.HasValue)
                {
                    rootDirectoryPath = appArgs.RootDirectory.Value;
                }
                else
                {
                    rootDirectoryPath = Directory.GetCurrentDirectory();
                }

                // If an exclusion list was specified add it to the exclusion dictionary.
                if (appArgs.Exclude.HasValue)
                {
                    // Keys are compared ignoring case, so excluding "Foo.dll" also skips
                    // "FOO.DLL"; only key membership is used, and the values stay null.
                    excludeDictionary = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

                    foreach (string name in appArgs.Exclude.Value)
                    {
                        excludeDictionary.Add(name, null);
                    }
                }

                #endregion

                #region Setup-Output

                // If an output file is specified then the target PI System is optional.
                if (appArgs.OutputFile.HasValue || appArgs.RegFile.HasValue)
                {
                    // Get the target PI System.
                    if (appArgs.PISystem.HasValue)
                    {
                        // No Connect call is made in this branch, so the system object is only
                        // read later by the assembly lookups and by the listing.
                        PISystems systems = new PISystems();
                        systems.SetApplicationIdentity(Properties.NonTranslatable.APP_IDENTITY_GUID);

                        // An unknown name yields null from the indexer, which is turned into an
                        // error that Main's catch reports as exit code -1.
                        system = systems[appArgs.PISystem.Value];
                        if (system == null)
                        {
                            throw new InvalidOperationException(
                                string.Format(Properties.Resources.Culture,
                                              Properties.Resources.ERR_PISYSTEM_DOES_NOT_EXIST,
                                              appArgs.PISystem.Value));
                        }
                    }

                    // OutputFile is checked first, so when both OutputFile and RegFile are given
                    // only the SQL mode is set up and the XML writer is never created.
                    if (appArgs.OutputFile.HasValue)
                    {
                        // The second argument is the append flag: true appends to an existing
                        // script, false overwrites it. StartSQLFile writes the header only in the
                        // overwrite case.
                        outputFile = new StreamWriter(appArgs.OutputFile.Value, appArgs.AppendFile.Value);
                        StartSQLFile();
                    }
                    else if (appArgs.RegFile.HasValue)
                    {
                        // RegFile names the plug-in assembly that the XML describes, and
                        // StartRegFile loads it, so the file has to exist before anything is
                        // written.
                        if (!File.Exists(appArgs.RegFile.Value))
                        {
                            throw new FileNotFoundException(
                                string.Format(Properties.Resources.Culture,
                                              Properties.Resources.ERR_CANNOT_FIND_FILE,
                                              appArgs.RegFile.Value));
                        }

                        // Without an explicit owner, every support assembly found later is
                        // attached to the registration file's own assembly, because
                        // GetSupportAssemblyInfo takes the parent name from Owner first.
                        if (!appArgs.Owner.HasValue)
                        {
                            appArgs.Owner = appArgs.RegFile;
                        }

                        // The dictionary is created on demand so that the generated XML can be
                        // added to it even when no exclusions were given.
                        if (excludeDictionary == null)                      
                        {
                            excludeDictionary = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                        }

                        // The XML file is named after the assembly with its extension changed,
                        // e.g. "C:\p\MyPlugIns.dll" gives "MyPlugIns.xml". It is created under
                        // that bare name, which resolves against the working directory, and it is
                        // excluded so a directory scan does not queue it as a support assembly.
                        string regfileName = Path.GetFileName(Path.ChangeExtension(appArgs.RegFile.Value, "xml"));
                        excludeDictionary.Add(regfileName, null);

                        // CheckCharacters makes the writer throw on characters that XML does not
                        // allow instead of writing them out.
                        XmlWriterSettings settings = new XmlWriterSettings();
                        settings.Indent = true;
                        settings.CheckCharacters = true;

                        regFileWriter = XmlWriter.Create(regfileName, settings);
                        // StartRegFile leaves the root and Assembly elements open. SaveAssembly
                        // nests support entries inside them, and FinishRegFile closes both, so the
                        // calls must happen in that order.
                        StartRegFile(regfileName, appArgs.RegFile.Value);
                    }
                }
                else
                {
                    // Direct registration mode: a live, connected system is required because
                    // uploads and removals go straight to it.
                    PISystems systems = new PISystems();
                    systems.SetApplicationIdentity(Properties.NonTranslatable.APP_IDENTITY_GUID);

                    // The default system is used unless a name is given; an unknown name or a
                    // missing default both end in an exception.
                    system = systems.DefaultPISystem;

                    if (appArgs.PISystem.HasValue)
                    {
                        system = systems[appArgs.PISystem.Value];
                        if (system == null)
                        {
                            throw new InvalidOperationException(
                                string.Format(Properties.Resources.Culture,
                                              Properties.Resources.ERR_PISYSTEM_DOES_NOT_EXIST,
                                              appArgs.PISystem.Value));
                        }
                    }

                    // If we still don't have a PISystem then show a message and bail out.
                    if (system == null)
                    {
                        throw new InvalidOperationException(Properties.Resources.ERR_NO_PISYSTEM_DEFINED);
                    }

                    WriteHeaderLine(Properties.Resources.MSG_PISYSTEM, system.Name, system.ID);

                    // Handle user credentials.
                    if (appArgs.User.HasValue && !string.IsNullOrEmpty(appArgs.User.Value))
                    {
                        // There are two possible formats: "domain\user" and "user".
                        string[] parts = appArgs.User.Value.Split('\\');
                        if (parts.Length == 2)
                        {
                            // It's the domain+username format.
                            string username = parts[1];
                            string password = appArgs.Password.Value;
                            string domain = parts[0];

                            system.Connect(new NetworkCredential(username, password, domain));
                        }
                        else
                        {
                            // It's the username only format.
                            string username = appArgs.User.Value;
                            string password = appArgs.Password.Value;

                            system.Connect(new NetworkCredential(username, password));
                        }
                    }
                    else
                    {
                        // Without a user name, the connection uses this Connect overload instead
                        // of explicit credentials.
                        system.Connect(true, null);
                    }
                }

                #endregion

                #region Process-Files

                // Process the plug-in assemblies.
                foreach (string argName in appArgs.Files.Value)
                {
                    // Each argument is handled on its own; a failure only lowers result and does
                    // not stop the loop.
                    int ret = ProcessFileOrDirectory(argName);
                    if (ret < result)
                    {
                        result = ret;
                    }
                }

                WriteLine(string.Empty);

                // Support files are handled only after every argument has been processed, so that
                // parent plug-in assemblies are already in fileNameToAssemblyID when
                // GetSupportAssemblyInfo looks them up.
                foreach (AFRegisterPlugIn.AssemblyInfo info in supportAssemblyList)
                {
                    ProcessSupportFile(info);
                }

                // This has to follow the support-file loop, because SaveAssembly writes
                // SupportAssembly elements inside the Assembly element that FinishRegFile closes.
                if (regFileWriter != null)
                {
                    FinishRegFile();
                }

                // Listing runs after registration, so it reflects any uploads or removals. With no
                // system set, ListAssemblies prints nothing.
                if (appArgs.List.IsSet)
                {
                    ListAssemblies();
                }

                #endregion
            }
            catch (Exception ex)
            {
                // This catches failures in setup, connection, or the XML finish. Per-file failures
                // are caught inside ProcessFile and ProcessSupportFile and do not reach this
                // point.
                CommandLineParser.DisplayError(ex);
                result = -1;
            }
            finally
            {
                // On success the XML writer was already closed and set to null by FinishRegFile,
                // so this mainly releases writers left open by an exception.
                if (outputFile != null)
                {
                    outputFile.Close();
                }

                if (regFileWriter != null)
                {
                    regFileWriter.Close();
                }
            }

            return result;
        }

        #region Console-Output

        /// <summary>
        /// Helper method for WriteLine that outputs the message at the current
        /// indentation level, using the specified string formatting arguments.
        /// </summary>
        private static void WriteLine(string format, params object[] args)
        {
            // Indent 0 places the message at the left margin.
            WriteLine(0, format, args);
        }

        /// <summary>
        /// Indents the string and writes it to the output device at the standard foreground color.
        /// </summary>
        private static void WriteLine(int indent, string format, params object[] args)
        {
            WriteLine(Console.ForegroundColor, indent, format, args);
        }

        /// <summary>
        /// Indents the string and writes it to the output device at the specified foreground color.
        /// </summary>
        private static void WriteLine(ConsoleColor color, int indent, string format, params object[] args)
        {
            // Silent suppresses every message routed through these helpers, including red error
            // lines; CommandLineParser.DisplayError calls are not routed through here.
            if (appArgs.Silent.Value)
            {
                return;
            }

            // Formatting uses the current culture, so numbers and dates in messages follow the
            // user's locale.
            string message = string.Format(CultureInfo.CurrentCulture, format, args);
            CommandLineParser.WriteLine(color, message, indent, indent + 4);
        }

        /// <summary>
        /// Writes an error message to the output device using the standard error color.
        /// </summary>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects to write using format.</param>
        private static void WriteErrorLine(string format, params object[] args)
        {
            WriteLine(ConsoleColor.Red, 0, format, args);
        }

        /// <summary>
        /// Writes a message to the output device using the standard header color.
        /// </summary>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects to write using format.</param>
        private static void WriteHeaderLine(string format, params object[] args)
        {
            WriteLine(ConsoleColor.Green, 0, format, args);
        }

        /// <summary>
        /// Writes a message to the output device using the standard listing header color.
        /// </summary>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects to write using format.</param>
        private static void WriteListHeaderLine(string format, params object[] args)
        {
            WriteLine(ConsoleColor.Cyan, 0, format, args);
        }

        /// <summary>
        /// Writes a message to the output device using the standard listing info color.
        /// </summary>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects to write using format.</param>
        private static void WriteListInfoLine(string format, params object[] args)
        {
            // An indent of 2 nests each plug-in or support line under the cyan assembly header
            // written by WriteListHeaderLine.
            WriteLine(ConsoleColor.DarkCyan, 2, format, args);
        }

        #endregion

        #region File-Processing

        /// <summary>
        /// Processes the specified file or directory.
        /// </summary>
        /// <param name="argName">Name of the argument.</param>
        /// <returns></returns>
        private static int ProcessFileOrDirectory(string argName)
        {
            // A '*' or '?' anywhere makes the argument a wildcard. Otherwise the argument is
            // checked as a directory first and then as a file. Only the final not-found case
            // returns -1; errors inside ProcessFile are reported there and still count as 0 here.
            int index = argName.IndexOfAny(new char[] { '*', '?' });
            if (index >= 0)
            {
                // Do a wildcard load.
                string path = Path.GetDirectoryName(argName);
                // For a bare pattern such as "*.dll", GetDirectoryName returns an empty string, so
                // the working directory is searched. For "bin\*.dll" the path is "bin" and the
                // pattern is "*.dll".
                if (string.IsNullOrEmpty(path))
                {
                    path = Directory.GetCurrentDirectory();
                }

                string wildCard = Path.GetFileName(argName);
                ProcessDirectory(path, wildCard);
            }
            else if (Directory.Exists(argName))
            {
                // Do a directory load using default wildcards.
                ProcessDirectory(argName, DefaultSearchPattern);
            }
            else if (appArgs.Unregister.IsSet || File.Exists(argName))
            {
                // Load the specific file. If "unregister" the file may not exist in 
                // the source directory.
                ProcessFile(argName);
            }
            else
            {
                // During unregistration, the earlier branch is taken even for files that do not
                // exist locally, so this error only occurs when registering or writing output.
                WriteErrorLine(Properties.Resources.ERR_CANNOT_FIND_FILE, argName);
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Processes all the files in the specified directory that match the search pattern.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="searchPattern">The search pattern.</param>
        private static void ProcessDirectory(string path, string searchPattern)
        {
            WriteLine(string.Empty);
            WriteLine(Properties.Resources.MSG_PROCESSING_DIRECTORY, path, searchPattern);
            // GetFileSystemEntries returns every entry whose name matches the pattern. Exclusion
            // of individual files is applied later, in ProcessFile.
            string[] files = Directory.GetFileSystemEntries(path, searchPattern);
            foreach (string filePath in files)
            {
                ProcessFile(filePath);
            }

            // Subdirectories are searched with the same pattern. An excluded directory is skipped
            // along with everything under it, matched on its last path segment only.
            if (appArgs.Recursive.Value)
            {
                // If we're recursing then process all subdirectories.
                string[] directories = Directory.GetDirectories(path);
                foreach (string dirPath in directories)
                {
                    // For a directory path, GetFileName returns its last segment, e.g. "C:\p\de"
                    // gives "de", which is the form the exclusion list is checked against.
                    string directoryName = Path.GetFileName(dirPath);
                    if (!IsExcluded(directoryName))
                    {
                        ProcessDirectory(dirPath, searchPattern);
                    }
                }
            }
        }

        /// <summary>
        /// Processes the specified file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        private static void ProcessFile(string filePath)
        {
            // Three paths: a registration file is registered or unregistered as a whole; with
            // Unregister, a plain file is looked up and removed; otherwise a plain file is either
            // registered as a plug-in assembly or queued as a support assembly. Exceptions are
            // reported per file and swallowed.
            try
            {
                AFRegisterPlugIn.AssemblyInfo info = new AFRegisterPlugIn.AssemblyInfo();
                // The full path makes relative arguments comparable with rootDirectoryPath, while
                // exclusion checks only the bare file name.
                info.FilePath = Path.GetFullPath(filePath);
                info.FileName = Path.GetFileName(info.FilePath);

                if (IsExcluded(info.FileName))
                {
                    return;
                }

                // When AFRegisterPlugIn.GetRegFileInfo yields a description, the file is treated
                // as a registration file, and info is replaced by the assembly it describes.
                regFileInfo = AFRegisterPlugIn.GetRegFileInfo(info.FilePath);
                if (regFileInfo != null)
                {
                    // The registration file's own path is kept because the upload below is given
                    // that path, while messages and IDs come from the described assembly.
                    string regFilePath = info.FilePath;

                    info = regFileInfo.AssemblyInfo;

                    WriteLine(2, Properties.Resources.MSG_PROCESSING_REGFILE,
                        AFRegisterPlugIn.GetRelativePath(regFilePath, rootDirectoryPath));

                    // Unregistration of a registration file removes the described assembly by the
                    // ID stored in the file; it does not search the server.
                    if (appArgs.Unregister.IsSet)
                    {
                        string relFilePath = AFRegisterPlugIn.GetRelativePath(info.FilePath, rootDirectoryPath);

                        system.RemovePlugInAssembly(info.AssemblyID);

                        WriteLine(4, Properties.Resources.MSG_ASSEMBLY_UNREGISTERED,
                                  relFilePath, info.AssemblyID);
                    }
                    else
                    {
                        string directory;

                        // Only the first directory seen for a given plug-in file name is kept. The
                        // default comparer is used here, so this key match is case-sensitive.
                        // GetSupportAssemblyInfo reads this to decide whether a support assembly
                        // needs an explicit directory.
                        if (!plugInDirectories.TryGetValue(info.FileName, out directory))
                        {
                            plugInDirectories.Add(info.FileName, Path.GetDirectoryName(info.FilePath));
                        }

                        string assemblyName = GetAssemblyName(info);
                        if (appArgs.OutputFile.HasValue)
                        {
                            // In SQL mode the overload taking the description writes the assembly,
                            // its plug-ins, and its support and child assemblies, and prints its
                            // own counts.
                            ProcessSQLFile(regFileInfo);
                        }
                        else
                        {
                            // The count returned by the upload is only used for the message.
                            // Recording the ID afterwards lets queued support assemblies find this
                            // parent without asking the server.
                            int plugInCount = system.UploadPlugInAssembly(regFilePath, appArgs.Force.Value);

                            fileNameToAssemblyID.Add(info.FileName, info.AssemblyID);

                            WriteLine(6, Properties.Resources.MSG_NUM_PLUGINS_REGISTERED,
                                      plugInCount, assemblyName);
                        }
                    }
                }
                else if (appArgs.Unregister.IsSet)
                {
                    // If "unregister" is set then look for existing assemblies in that particular PI System.
                    Guid parentAssemblyID;
                    // Lookup order: a plug-in assembly by name (local map, then server), then a
                    // support assembly under its resolved parent, and finally, with Force, an ID
                    // computed from the file itself.
                    string relFilePath = AFRegisterPlugIn.GetRelativePath(info.FilePath, rootDirectoryPath);

                    // The out argument writes the found ID straight into info.AssemblyID, which
                    // the removal call and the message then use.
                    if (FindAssembly(info.FileName, out info.AssemblyID))
                    {
                        system.RemovePlugInAssembly(info.AssemblyID);

                        WriteLine(Properties.Resources.MSG_ASSEMBLY_UNREGISTERED,
                                  relFilePath, info.AssemblyID);
                    }
                    else if (FindSupportAssembly(info.FilePath, out parentAssemblyID, out info.AssemblyID))
                    {
                        // Support assemblies are removed through their owner, so the owner ID
                        // found by FindSupportAssembly is passed along with the file's own ID.
                        system.RemovePlugInSupportAssembly(parentAssemblyID, info.AssemblyID);

                        WriteLine(Properties.Resources.MSG_ASSEMBLY_UNREGISTERED,
                                  relFilePath, info.AssemblyID);
                    }
                    else if (appArgs.Force.Value)
                    {
                        // If the force flag is true then always regenerate the name
                        // even if this isn't a valid spec.
                        AFRegisterPlugIn.IsPlugInAssembly(info.FilePath, rootDirectoryPath,
                            out info.AssemblyID, out info.LoadProperties, out info.LoadException);

                        // The return value of IsPlugInAssembly above is ignored; the call is made
                        // only for the AssemblyID it computes, which is then removed even if the
                        // server does not know it.
                        system.RemovePlugInAssembly(info.AssemblyID);

                        WriteLine(Properties.Resources.MSG_ASSEMBLY_UNREGISTERED,
                                  relFilePath, info.AssemblyID);
                    }
                    else
                    {
                        // This exception is caught at the end of this method, so the error is
                        // shown and the remaining files are still processed.
                        throw new InvalidOperationException(
                            string.Format(Properties.Resources.Culture,
                                          Properties.Resources.ERR_ASSEMBLY_NOT_REGISTERED,
                                          relFilePath));
                    }
                }
                else
                {
                    // IsPlugInAssembly decides whether the file holds plug-ins. It also fills the
                    // ID, load properties and any load exception that later messages and
                    // GetSupportAssemblyInfo use.
                    info.IsPlugInAssembly = AFRegisterPlugIn.IsPlugInAssembly(info.FilePath, rootDirectoryPath,
                        out info.AssemblyID, out info.LoadProperties, out info.LoadException);

                    // Assembly has potential plug-ins.
                    if (!appArgs.RegFile.HasValue && info.IsPlugInAssembly)
                    {
                        string directory;

                        if (!plugInDirectories.TryGetValue(info.FileName, out directory))
                        {
                            plugInDirectories.Add(info.FileName, Path.GetDirectoryName(info.FilePath));
                        }

                        string assemblyName = GetAssemblyName(info);

                        if (appArgs.OutputFile.HasValue)
                        {
                            // A negative count means the same file name was already processed with
                            // the same ID, so only the duplicate message is printed.
                            int plugInCount = ProcessSQLFile(info.FilePath);
                            if (plugInCount < 0)
                            {
                                // Duplicate assembly detected.
                                WriteLine(4, Properties.Resources.MSG_DUPLICATE_ASSEMBLY_PROCESSED, assemblyName);
                            }
                            else
                            {
                                WriteLine(4, Properties.Resources.MSG_NUM_PLUGINS_PROCESSED, plugInCount,
                                          assemblyName);
                            }
                        }
                        else
                        {
                            // The indexer is used here, so a second file with the same name
                            // overwrites the recorded ID instead of throwing.
                            int plugInCount = system.UploadPlugInAssembly(info.FilePath, appArgs.Force.Value);

                            fileNameToAssemblyID[info.FileName] = info.AssemblyID;

                            WriteLine(4, Properties.Resources.MSG_NUM_PLUGINS_REGISTERED, plugInCount, assemblyName);
                        }
                    }
                    else
                    {
                        // Support files get their timestamp and version from the file system here;
                        // UpdateAssemblyInfo fills in the rest when ProcessSupportFile runs.
                        FileInfo fi = new FileInfo(info.FilePath);
                        info.FileDate = fi.LastWriteTimeUtc;
                        // 2 is the starting compatibility value. For plug-in assemblies it is
                        // lowered to the minimum of their plug-ins; support files have no
                        // plug-ins, so it stays 2.
                        info.CompatibilityVersion = 2;

                        try
                        {
                            // Reading the version can fail for some files. The exception is
                            // swallowed and Version keeps whatever value it already had.
                            FileVersionInfo vi = FileVersionInfo.GetVersionInfo(info.FilePath);
                            info.Version = vi.FileVersion;
                        }
                        catch
                        {
                            // Not a big deal...
                        }

                        // Queued for Main's second pass, once every parent plug-in assembly is
                        // known.
                        supportAssemblyList.Add(info);

                        WriteLine(4, Properties.Resources.MSG_FOUND_SUPPORT_ASSEMBLY,
                                  GetAssemblyName(info));
                    }
                }
            }
            catch (Exception ex)
            {
                // Reporting here instead of rethrowing keeps one bad file from stopping the rest
                // of the run.
                CommandLineParser.DisplayError(ex);
            }
            finally
            {
                // regFileInfo is a static field, so it is cleared after every file so that the
                // next file never sees a stale description.
                regFileInfo = null;
            }
        }

        /// <summary>
        /// Processes the supporting file.
        /// </summary>
        /// <param name="ai">The assembly info.</param>
        private static void ProcessSupportFile(AFRegisterPlugIn.AssemblyInfo ai)
        {
            // Failures such as a missing parent are reported and swallowed, so each queued support
            // file succeeds or fails on its own.
            try
            {
                Guid parentAssemblyID;
                string parentName;
                string directoryName;

                // The ref parameter lets UpdateAssemblyInfo fill in ID, name and directory on the
                // queued info before the parent and target directory are resolved.
                GetSupportAssemblyInfo(ref ai, ai.FilePath, out parentAssemblyID,
                                       out parentName, out directoryName);
                string relFilePath = AFRegisterPlugIn.GetRelativePath(ai.FilePath, rootDirectoryPath);

                // In either file mode the entry goes to whichever writer is open; the computed
                // directoryName is passed in, so SaveAssembly does not derive it again.
                if (appArgs.OutputFile.HasValue || appArgs.RegFile.HasValue)
                {
                    SaveAssembly(ai, parentName, parentAssemblyID, directoryName);

                    if (!string.IsNullOrEmpty(directoryName))
                    {
                        WriteLine(Properties.Resources.MSG_SUPPORTASSEMBLY_PROCESSED_WITH_DIR,
                                  relFilePath, parentName, directoryName);
                    }
                    else
                    {
                        WriteLine(Properties.Resources.MSG_SUPPORTASSEMBLY_PROCESSED,
                                  relFilePath, parentName);
                    }
                }
                else if (system != null && parentAssemblyID != Guid.Empty)
                {
                    // An upload needs both a system and a parent ID. If either is missing, the
                    // file is skipped without a message.
                    system.UploadPlugInSupportAssembly(parentAssemblyID, directoryName, ai.FilePath,
                                                       appArgs.Force.Value);

                    if (!string.IsNullOrEmpty(directoryName))
                    {
                        WriteLine(Properties.Resources.MSG_SUPPORTASSEMBLY_REGISTERED_WITH_DIR,
                                  relFilePath, parentName, directoryName);
                    }
                    else
                    {
                        WriteLine(Properties.Resources.MSG_SUPPORTASSEMBLY_REGISTERED,
                                  relFilePath, parentName);
                    }
                }
            }
            catch (Exception ex)
            {
                CommandLineParser.DisplayError(ex);
            }
        }

        #endregion

        #region OutputFile

        /// <summary>
        /// Starts the SQL file.
        /// </summary>
        private static void StartSQLFile()
        {
            // If the writer was not opened, there is nothing to start.
            if (outputFile == null)
            {
                return;
            }

            string outputFileName = appArgs.OutputFile.Value;
            // When appending, the header is not repeated, so an appended script keeps only the
            // header it started with.
            if (appArgs.AppendFile.Value)
            {
                WriteLine(Properties.Resources.MSG_APPENDED_OUTPUTFILE, outputFileName);
            }
            else
            {
                WriteLine(Properties.Resources.MSG_CREATED_OUTPUTFILE, outputFileName);

                // The header lines come from resource format strings; the year and the "f"
                // timestamp are filled in using invariant formatting.
                outputFile.WriteLine(Properties.NonTranslatable.SQLFILE_COPYRIGHT, DateTime.Today.Year);
                outputFile.WriteLine(Properties.NonTranslatable.SQLFILE_GO);
                outputFile.WriteLine(Properties.NonTranslatable.SQLFILE_HEADER_LINE1);
                outputFile.WriteLine(Properties.NonTranslatable.SQLFILE_HEADER_LINE2);
                outputFile.WriteLine(Properties.NonTranslatable.SQLFILE_GO);
                outputFile.WriteLine(Properties.NonTranslatable.SQLFILE_HEADER_LINE3, Path.GetFileName(outputFileName),
                                     DateTime.Now.ToString("f", CultureInfo.InvariantCulture));
                outputFile.WriteLine(Properties.NonTranslatable.SQLFILE_GO);
            }
        }

        /// <summary>
        /// Processes the SQL file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        private static int ProcessSQLFile(string filePath)
        {
            // Loads the assembly, collects every type that qualifies as a plug-in, and writes one
            // assembly row plus one row per plug-in. Returns the plug-in count, 0 when none were
            // found, or -1 for a repeated file name with a matching ID.
            if (outputFile == null)
            {
                return 0;
            }

            // The info starts as a plug-in assembly at compatibility 2; the loop below can only
            // lower that value.
            AFRegisterPlugIn.AssemblyInfo info = new AFRegisterPlugIn.AssemblyInfo();
            info.FilePath = filePath;
            info.IsPlugInAssembly = true;
            info.CompatibilityVersion = 2;

            // The returned Assembly may be null if loading fails; the out fields are still used
            // for the assembly row.
            Assembly assembly = AFRegisterPlugIn.GetAssemblyInfo(filePath, rootDirectoryPath,
                out info.AssemblyID, out info.Name, out info.Description, out info.Version,
                out info.FileName, out info.DirectoryName, out info.FileDate, out info.LoadProperties,
                out info.Data, out info.LoadException);

            List<AFRegisterPlugIn.PlugInInfo> plugInList = new List<AFRegisterPlugIn.PlugInInfo>();

            if (assembly != null)
            {
                foreach (Type type in AFRegisterPlugIn.GetAssemblyTypes(assembly))
                {
                    try
                    {
                        int compatVersion;
                        AFRegisterPlugIn.PlugInInfo infoPI;

                        // GetPlugInInfo returns false for types that are not plug-ins and fills
                        // the struct's fields through the out parameters.
                        if (AFRegisterPlugIn.GetPlugInInfo(type, out infoPI.PlugInType,
                            out compatVersion, out infoPI.ID, out infoPI.Name, out infoPI.Description,
                            out infoPI.TypeName, out infoPI.Flags))
                        {
                            plugInList.Add(infoPI);

                            // The assembly's compatibility is the minimum over its plug-ins:
                            // plug-ins reporting 2 and 1 give the assembly 1.
                            if (compatVersion < info.CompatibilityVersion)
                            {
                                info.CompatibilityVersion = compatVersion;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A type that cannot be inspected is only traced and skipped, so the other
                        // plug-ins in the assembly are still written.
                        Trace.WriteLine(string.Format(
                            CultureInfo.CurrentCulture,
                            Properties.Resources.ERR_FAILED_LOAD_PLUGIN, type.FullName, ex.Message));
                    }
                }
            }

            bool isUnique = true;

            // An assembly with no plug-ins writes nothing, leaves fileNameToAssemblyID unchanged
            // and returns 0.
            if (plugInList.Count > 0)
            {
                // If the same file name was seen with a different ID, this throws. If the ID
                // matches, the assembly row is written again but its plug-in rows are not.
                Guid assemblyID;

                // Make sure no other file in this file set has already been added with the same name.
                if (fileNameToAssemblyID.TryGetValue(info.FileName, out assemblyID))
                {
                    if (assemblyID != info.AssemblyID)
                    {
                        throw new InvalidOperationException(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Properties.Resources.ERR_DUPLICATE_ID_MISMATCH,
                                info.AssemblyID,
                                info.FileName));
                    }

                    isUnique = false;
                }
                else
                {
                    // The first occurrence is recorded, so later files and support lookups resolve
                    // this name to this ID.
                    fileNameToAssemblyID.Add(info.FileName, info.AssemblyID);
                }

                // Guid.Empty as the parent makes SaveAssembly use the assembly's own name and
                // description instead of the support-assembly naming.
                SaveAssembly(info, string.Empty, Guid.Empty, null);

                if (isUnique)
                {
                    foreach (AFRegisterPlugIn.PlugInInfo infoPI in plugInList)
                    {
                        // The plug-in type is written as a short and the flags as an int, to fill
                        // the numeric placeholders of the SQL format string.
                        short type = (short)infoPI.PlugInType;
                        outputFile.WriteLine(Properties.NonTranslatable.SQLFILE_EXEC_SAVEPLUGIN,
                            infoPI.Name, infoPI.Description, type, infoPI.TypeName,
                            info.AssemblyID, (int)infoPI.Flags, infoPI.ID);
                    }
                }
            }

            if (!isUnique)
            {
                return -1;
            }

            return plugInList.Count;
        }

        /// <summary>
        /// Processes the SQL file.
        /// </summary>
        /// <param name="regFileInfo">The regfile info.</param>
        private static int ProcessSQLFile(AFRegisterPlugIn.RegFileInfo regFileInfo)
        {
            // Same duplicate rule as the file overload, but the plug-ins, support assemblies and
            // child assemblies come from the registration file instead of reflection. Returns the
            // plug-in count, or -1 for a repeat.
            if (outputFile == null)
            {
                return 0;
            }

            AFRegisterPlugIn.AssemblyInfo info = regFileInfo.AssemblyInfo;

            bool isUnique = true;

            Guid assemblyID;

            // Make sure no other file in this file set has already been added with the same name.
            if (fileNameToAssemblyID.TryGetValue(info.FileName, out assemblyID))
            {
                // A name seen before with a different ID means two different assemblies would
                // share a file name, so processing of this file stops with an exception.
                if (assemblyID != info.AssemblyID)
                {
                    throw new InvalidOperationException(
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Properties.Resources.ERR_DUPLICATE_ID_MISMATCH,
                            info.AssemblyID,
                            info.FileName));
                }

                isUnique = false;
            }
            else
            {
                fileNameToAssemblyID.Add(info.FileName, info.AssemblyID);
            }

            // The assembly row is written even for a repeat; only the plug-in rows depend on
            // isUnique.
            SaveAssembly(info, string.Empty, Guid.Empty, null);

            string assemblyName = GetAssemblyName(info);

            if (isUnique)
            {
                foreach (AFRegisterPlugIn.PlugInInfo infoPI in regFileInfo.PlugIns)
                {
                    short type = (short)infoPI.PlugInType;
                    outputFile.WriteLine(Properties.NonTranslatable.SQLFILE_EXEC_SAVEPLUGIN,
                        infoPI.Name, infoPI.Description, type, infoPI.TypeName,
                        info.AssemblyID, (int)infoPI.Flags, infoPI.ID);
                }

                WriteLine(6, Properties.Resources.MSG_NUM_PLUGINS_PROCESSED,
                    regFileInfo.PlugIns.Count, assemblyName);
            }
            else
            {
                WriteLine(6, Properties.Resources.MSG_DUPLICATE_ASSEMBLY_PROCESSED, assemblyName);
            }

            // Support assemblies are saved with this assembly's ID as parent, so each one gets the
            // support naming and a description derived from the parent file name.
            foreach (AFRegisterPlugIn.AssemblyInfo infoSA in regFileInfo.SupportAssemblies)
            {
                string filePath = AFRegisterPlugIn.GetRelativePath(infoSA.FilePath, rootDirectoryPath);

                // Passing null as the directory lets SaveAssembly take the description's own
                // DirectoryName, or else derive one relative to the root.
                SaveAssembly(infoSA, info.FileName, info.AssemblyID, null);

                if (!string.IsNullOrEmpty(infoSA.DirectoryName))
                {
                    WriteLine(4, Properties.Resources.MSG_SUPPORTASSEMBLY_PROCESSED_WITH_DIR,
                            filePath, info.FileName, infoSA.DirectoryName);
                }
                else
                {
                    WriteLine(4, Properties.Resources.MSG_SUPPORTASSEMBLY_PROCESSED,
                            filePath, info.FileName);
                }
            }

            // Child assemblies get the parent's name but Guid.Empty as parent ID, so SaveAssembly
            // writes them with their own name and description, like a top-level assembly.
            foreach (AFRegisterPlugIn.AssemblyInfo infoCA in regFileInfo.ChildAssemblies)
            {
                string filePath = AFRegisterPlugIn.GetRelativePath(infoCA.FilePath, rootDirectoryPath);

                SaveAssembly(infoCA, info.FileName, Guid.Empty, null);

                if (!string.IsNullOrEmpty(infoCA.DirectoryName))
                {
                    WriteLine(4, Properties.Resources.MSG_SUPPORTASSEMBLY_PROCESSED_WITH_DIR,
                            filePath, info.FileName, infoCA.DirectoryName);
                }
                else
                {
                    WriteLine(4, Properties.Resources.MSG_SUPPORTASSEMBLY_PROCESSED,
                            filePath, info.FileName);
                }
            }

            if (!isUnique)
            {
                return -1;
            }

            return regFileInfo.PlugIns.Count;
        }

        /// <summary>
        /// Starts the regmeta XML file.
        /// </summary>
        /// <param name="regFileName">The reg-file name.</param>
        /// <param name="filePath">The file path.</param>
        private static void StartRegFile(string regFileName, string filePath)
        {
            // Loads the registration assembly and records its ID. It then writes the root element,
            // one Assembly element, one child element per plug-in and the compatibility value, and
            // leaves Assembly and the root open for FinishRegFile.
            AFRegisterPlugIn.AssemblyInfo info = new AFRegisterPlugIn.AssemblyInfo();
            info.FilePath = Path.GetFullPath(filePath);
            info.CompatibilityVersion = 2;

            string filePathRel = AFRegisterPlugIn.GetRelativePath(info.FilePath, rootDirectoryPath);

            // The assembly bytes are needed for the call but are not written to the XML.
            byte[] data;
            Assembly assembly = AFRegisterPlugIn.GetAssemblyInfo(info.FilePath, rootDirectoryPath,
                out info.AssemblyID, out info.Name, out info.Description, out info.Version,
                out info.FileName, out info.DirectoryName, out info.FileDate, out info.LoadProperties,
                out data, out info.LoadException);

            // This is the first entry in the map, so queued support files that resolve to this
            // assembly's file name find its ID without asking the server.
            fileNameToAssemblyID.Add(info.FileName, info.AssemblyID);

            WriteLine(Properties.Resources.MSG_CREATED_REGFILE, regFileName);

            regFileWriter.WriteStartElement("AFRegPlugIn");
            // Declares the xsi prefix used by the schema-location attribute written next.
            regFileWriter.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            regFileWriter.WriteAttributeString("xsi", "noNamespaceSchemaLocation", null, "OSIsoft.AF.RegPlugIn.xsd");

            regFileWriter.WriteAttributeString("SchemaVersion", "1.0");
            regFileWriter.WriteAttributeString("SoftwareVersion", GetVersionString());
            // The creation time is written in UTC in XML date format, so the value does not depend
            // on the local time zone.
            regFileWriter.WriteAttributeString("Created", System.Xml.XmlConvert.ToString(
                DateTime.UtcNow, XmlDateTimeSerializationMode.Utc));

            regFileWriter.WriteStartElement("Assembly");
            regFileWriter.WriteElementString("FilePath", filePathRel);
            regFileWriter.WriteElementString("ID", info.AssemblyID.ToString());
            regFileWriter.WriteElementString("Name", info.Name);
            regFileWriter.WriteElementString("Description", info.Description);
            regFileWriter.WriteElementString("Directory", info.DirectoryName);
            // Load properties are written by enum name, not by number.
            regFileWriter.WriteElementString("LoadProperties", info.LoadProperties.ToString());

            if (assembly != null)
            {
                foreach (Type type in AFRegisterPlugIn.GetAssemblyTypes(assembly))
                {
                    try
                    {
                        int compatVersion;
                        AFRegisterPlugIn.PlugInInfo infoPI;

                        if (AFRegisterPlugIn.GetPlugInInfo(type, out infoPI.PlugInType,
                            out compatVersion, out infoPI.ID, out infoPI.Name, out infoPI.Description,
                            out infoPI.TypeName, out infoPI.Flags))
                        {
                            if (compatVersion < info.CompatibilityVersion)
                            {
                                info.CompatibilityVersion = compatVersion;
                            }

                            // Each plug-in element is named after its plug-in type enum value, so
                            // different plug-in types produce different element names.
                            regFileWriter.WriteStartElement(infoPI.PlugInType.ToString());
                            regFileWriter.WriteElementString("ID", infoPI.ID.ToString());
                            regFileWriter.WriteElementString("Name", infoPI.Name);
                            regFileWriter.WriteElementString("Description", infoPI.Description);
                            regFileWriter.WriteElementString("TypeName", infoPI.TypeName);
                            regFileWriter.WriteElementString("Flags", infoPI.Flags.ToString());
                            regFileWriter.WriteEndElement();
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(string.Format(
                            CultureInfo.CurrentCulture,
                            Properties.Resources.ERR_FAILED_LOAD_PLUGIN, type.FullName, ex.Message));
                    }
                }
            }

            // Written after the plug-in loop because its value is the minimum of the plug-ins'
            // compatibility versions, in invariant format.
            regFileWriter.WriteElementString("CompatibilityVersion",
                                             info.CompatibilityVersion.ToString(CultureInfo.InvariantCulture));

        }

        /// <summary>
        /// Finishes the XML file and persists it to disk.
        /// </summary>
        private static void FinishRegFile()
        {
            // The null check lets this run safely when no registration file was started.
            if (regFileWriter != null)
            {
                regFileWriter.WriteEndElement(); // End assembly.
                regFileWriter.WriteEndElement(); // End AFRegPlugIn.
                // The writer is closed here and set to null, so Main's finally does not close it a
                // second time.
                regFileWriter.Close();
                regFileWriter = null;
            }
        }

        /// <summary>
        /// Gets the support assembly information.
        /// </summary>
        private static void GetSupportAssemblyInfo(
            ref AFRegisterPlugIn.AssemblyInfo info, string fullFilePath,
            out Guid parentAssemblyID, out string parentName, out string directoryName)
        {
            // UpdateAssemblyInfo refreshes info from the file first, so its DirectoryName can
            // serve as the fallback relative path.
            AFRegisterPlugIn.UpdateAssemblyInfo(ref info, fullFilePath, rootDirectoryPath);
            GetSupportAssemblyInfo(fullFilePath, info.DirectoryName, out parentAssemblyID,
                                   out parentName, out directoryName, info.LoadException);
        }

        /// <summary>
        /// Gets the support assembly information.
        /// </summary>
        private static void GetSupportAssemblyInfo(
            string fullFilePath, string relPath, out Guid parentAssemblyID,
            out string parentName, out string directoryName,
            Exception loadException = null)
        {
            // Only the file name of Owner is used, so a path such as "bin\Main.dll" matches a
            // parent recorded as "Main.dll".
            parentName = (appArgs.Owner.HasValue) ? Path.GetFileName(appArgs.Owner.Value) : null;
            if (string.IsNullOrEmpty(parentName))
            {
                // Can't rely on the directory name, so just use the one listed.
                parentName = AFRegisterPlugIn.GetParentAssemblyName(fullFilePath);
            }

            // The parent must already be known, either from this run's map or from the server. The
            // file's load exception is attached as the inner exception to help explain the
            // failure.
            if (!FindAssembly(parentName, out parentAssemblyID))
            {
                // Support assembly must have parent assembly already registered.
                string fileName = AFRegisterPlugIn.GetRelativePath(fullFilePath, rootDirectoryPath);

                // If no owner could be determined at all, the error says so instead of naming a
                // parent that was not found.
                if (string.IsNullOrEmpty(parentName))
                {
                    throw new InvalidOperationException(
                        string.Format(Properties.Resources.Culture,
                                      Properties.Resources.ERR_SUPPORT_ASSEMBLY_OWNER_NOT_DEFINED, fileName), loadException);
                }

                throw new InvalidOperationException(
                        string.Format(Properties.Resources.Culture,
                                      Properties.Resources.ERR_SUPPORT_ASSEMBLY_OWNER_NOT_FOUND,
                                      parentName, fileName), loadException);
            }

            string directoryPath = Path.GetDirectoryName(fullFilePath);

            // An explicit directory from the command line replaces the computed one. If it is
            // empty or null, the fallback below still runs.
            if (appArgs.Directory.HasValue)
            {
                // Directory overridden from command-line.
                directoryName = appArgs.Directory.Value;
            }
            else
            {
                // Get the relative path up to the directory containing the executing assembly.
                directoryName = AFRegisterPlugIn.GetRelativePath(directoryPath, rootDirectoryPath);
            }

            // If no directory is defined then derive it from the file's location.
            if (string.IsNullOrEmpty(directoryName))
            {
                // If the assembly was registed with an explicit directory defined then
                // make sure we use that directory.
                string dir;
                // When the parent was registered in this run from a different directory, the
                // support file's own folder name is used, e.g. parent in "C:\p" and support in
                // "C:\p\de" gives "de". In the same directory the value stays empty.
                if (plugInDirectories.TryGetValue(parentName, out dir))
                {
                    if (!string.Equals(dir, directoryPath, StringComparison.OrdinalIgnoreCase))
                    {
                        // The support assembly is NOT in the same directory as the plug-in
                        // assembly, so we have to declare the directory in which the support 
                        // assembly resides.
                        directoryName = Path.GetFileName(directoryPath);
                    }
                }
                else
                {
                    // For a parent not seen in this run, the folder name is used unless it equals
                    // the name of the working directory captured at startup.
                    directoryName = Path.GetFileName(directoryPath);

                    // If the directory name is the same as the current working directory then
                    // there is no reason to explicitly call out the directory.
                    if (string.Equals(directoryName, currentDirectoryName, StringComparison.OrdinalIgnoreCase))
                    {
                        directoryName = string.Empty;
                    }
                }

                // If still empty, the fallback relative path is used. For a satellite assembly,
                // its culture name is appended, e.g. "" and culture "de" combine to "de".
                if (string.IsNullOrEmpty(directoryName))
                {
                    // Use the explicitly defined directory, but make sure we use only the directory name
                    // and not the file name.
                    directoryName = relPath;
                    // Any failure to load the file or read its attributes is swallowed, and the
                    // fallback path is kept as it is.
                    try
                    {
                        // If the support assembly is a culture directory then set that in the Directory attribute.
                        Assembly tempAssembly = Assembly.LoadFile(fullFilePath);
                        if (tempAssembly != null)
                        {
                            // Only the first AssemblyCultureAttribute is read; the culture is not
                            // appended when it already equals the directory name.
                            object[] attributes = tempAssembly.GetCustomAttributes(typeof(AssemblyCultureAttribute), false);
                            if (attributes != null && attributes.Length > 0)
                            {
                                AssemblyCultureAttribute cultureAttribute = attributes[0] as AssemblyCultureAttribute;
                                // If it's a valid culture directory then use it.
                                if (!string.Equals(directoryName, cultureAttribute.Culture, StringComparison.OrdinalIgnoreCase))
                                {
                                    directoryName = Path.Combine(directoryName, cultureAttribute.Culture);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Saves the specified assembly information to the output file.
        /// </summary>
        private static void SaveAssembly(
            AFRegisterPlugIn.AssemblyInfo ai, 
            string parentName, 
            Guid parentID,
            string directoryName)
        {
            // With neither writer open, there is nowhere to save, so nothing is done.
            if (outputFile == null && regFileWriter == null)
            {
                return;
            }
            
            string name;
            string description;
            // Guid.Empty as the parent means a top-level entry: its own name and description are
            // used. Otherwise the name is the file name without its extension and the description
            // is built from the parent name.
            if (parentID == Guid.Empty)
            {
                name = ai.Name;
                description = ai.Description;
            }
            else
            {
                name = Path.GetFileNameWithoutExtension(ai.FileName);
                description = parentName;

                // For "Helper.pdb" under parent "MyPlugIn.dll", the name is "Helper" and the
                // description is "MyPlugIn.dll" followed by the PDB suffix and then the support
                // suffix.
                string extension = Path.GetExtension(ai.FileName);
                if (string.Equals(extension, ".pdb", StringComparison.OrdinalIgnoreCase))
                {
                    description += Properties.NonTranslatable.SQLFILE_DESCRIPTION_PDB;
                }
                description += Properties.NonTranslatable.SQLFILE_DESCRIPTION_SUPPORT_ASSEMBLY;
            }

            // Only null triggers derivation; an explicitly passed empty string is kept and written
            // as an empty directory.
            if (directoryName == null)
            {
                if (!string.IsNullOrEmpty(ai.DirectoryName))
                {
                    directoryName = ai.DirectoryName;
                }
                else
                {
                    directoryName = AFRegisterPlugIn.GetRelativePath(
                        Path.GetDirectoryName(ai.FilePath), rootDirectoryPath);
                }
            }

            if (outputFile != null)
            {
                StringBuilder sqlData = new StringBuilder();

                // The bytes are written as a hexadecimal binary literal, e.g. bytes 0x0A, 0xFF
                // become "0x0AFF". Without data, the placeholder receives empty text.
                if (ai.Data != null)
                {
                    // Encode the bytes.
                    sqlData.Append(@"0x");
                    for (int indx = 0; indx < ai.Data.Length; indx++)
                    {
                        sqlData.Append(ai.Data[indx].ToString("X2", CultureInfo.InvariantCulture));
                    }
                }

                // The file date is written in the "u" sortable format and the load properties as
                // an int.
                outputFile.WriteLine(Properties.NonTranslatable.SQLFILE_EXEC_SAVEASSEMBLY21,
                    name, description, ai.Version, ai.FileName, ai.FileDate.ToString("u"), ai.CompatibilityVersion,
                    ai.AssemblyID, parentID, directoryName, (int)ai.LoadProperties, sqlData);
            }
            else if (regFileWriter != null)
            {
                string filePath = AFRegisterPlugIn.GetRelativePath(ai.FilePath, rootDirectoryPath);
                // In the XML, plug-in assemblies carry only their path, directory and load
                // properties, while support assemblies also carry ID, name and description. Both
                // are nested in the open top-level Assembly element.
                if (ai.IsPlugInAssembly)
                {
                    regFileWriter.WriteStartElement("Assembly");
                    regFileWriter.WriteElementString("FilePath", filePath);
                    regFileWriter.WriteElementString("Directory", directoryName);
                    regFileWriter.WriteElementString("LoadProperties", ai.LoadProperties.ToString());
                    regFileWriter.WriteEndElement();
                }
                else
                {
                    regFileWriter.WriteStartElement("SupportAssembly");
                    regFileWriter.WriteElementString("FilePath", filePath);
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
        /// Determines whether the specified file name matches the source file name of any loaded plug-in assembly.
        /// </summary>
        /// <param name="fileName">The file name of the assembly.</param>
        /// <param name="assemblyID">The unique ID of an assembly.</param>
        /// <returns></returns>
        private static bool FindAssembly(string fileName, out Guid assemblyID)
        {
            // An empty name never matches, and Guid.Empty is returned with false.
            if (string.IsNullOrEmpty(fileName))
            {
                assemblyID = Guid.Empty;
                return false;
            }

            // This run's map is checked first, ignoring case. The server's four plug-in
            // collections are searched only after that, in a fixed order, and the first match
            // wins.
            if (fileNameToAssemblyID.TryGetValue(fileName, out assemblyID))
            {
                return true;
            }

            if (system != null)
            {
                if (FindAssembly(system.DataReferencePlugIns, fileName, out assemblyID))
                {
                    return true;
                }

                if (FindAssembly(system.AnalysisRulePlugIns, fileName, out assemblyID))
                {
                    return true;
                }

                if (FindAssembly(system.TimeRulePlugIns, fileName, out assemblyID))
                {
                    return true;
                }

                if (FindAssembly(system.DeliveryChannelPlugIns, fileName, out assemblyID))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks for assemblies that match the specified file name.
        /// </summary>
        /// <param name="plugins">The plug-ins.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="assemblyID">The assembly ID.</param>
        /// <returns></returns>
        private static bool FindAssembly(AFPlugIns plugins, string fileName, out Guid assemblyID)
        {
            // A linear scan, comparing file names without regard to case; the first plug-in from
            // the matching assembly supplies its ID.
            foreach (AFPlugIn plugin in plugins)
            {
                if (string.Equals(fileName, plugin.AssemblyFileName, StringComparison.OrdinalIgnoreCase))
                {
                    assemblyID = plugin.AssemblyID;
                    return true;
                }
            }

            assemblyID = Guid.Empty;
            return false;
        }

        /// <summary>
        /// Finds the support assembly.
        /// </summary>
        /// <param name="fullFilePath">Name of the file.</param>
        /// <returns></returns>
        private static bool FindSupportAssembly(string fullFilePath, out Guid ownerPlugInID, out Guid assemblyID)
        {
            // Resolves the parent and the directory the same way registration does, then searches
            // every plug-in of that parent for a support entry with the same directory and file
            // name. Any exception, including a parent that cannot be found, yields false.
            try
            {
                if (system != null)
                {
                    string fileName = Path.GetFileName(fullFilePath);

                    Guid parentAssemblyID;
                    string parentName;
                    string directoryName;
                    // Passing null as the fallback path means the culture-directory step starts
                    // from null when no other directory was derived.
                    GetSupportAssemblyInfo(fullFilePath, null, out parentAssemblyID, out parentName, out directoryName, null);

                    if (FindSupportAssembly(system.DataReferencePlugIns, directoryName, fileName, parentAssemblyID,
                        out ownerPlugInID, out assemblyID))
                    {
                        return true;
                    }

                    if (FindSupportAssembly(system.AnalysisRulePlugIns, directoryName, fileName, parentAssemblyID,
                        out ownerPlugInID, out assemblyID))
                    {
                        return true;
                    }

                    if (FindSupportAssembly(system.TimeRulePlugIns, directoryName, fileName, parentAssemblyID,
                        out ownerPlugInID, out assemblyID))
                    {
                        return true;
                    }

                    if (FindSupportAssembly(system.DeliveryChannelPlugIns, directoryName, fileName, parentAssemblyID,
                        out ownerPlugInID, out assemblyID))
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }

            ownerPlugInID = Guid.Empty;
            assemblyID = Guid.Empty;
            return false;
        }

        /// <summary>
        /// Checks for support assemblies within the specified plug-ins.
        /// </summary>
        /// <param name="plugins">The plug-ins.</param>
        /// <param name="dirName">Name of the dir.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="ownerAssemblyID">The owner assembly ID.</param>
        /// <param name="ownerPlugInID">The owner plug-in ID.</param>
        /// <param name="assemblyID">The assembly ID.</param>
        /// <returns></returns>
        private static bool FindSupportAssembly(
            AFPlugIns plugins, 
            string dirName, 
            string fileName, 
            Guid ownerAssemblyID,
            out Guid ownerPlugInID,
            out Guid assemblyID)
        {
            // Only plug-ins belonging to the owner assembly are checked. Both names must match
            // ignoring case, and string.Equals treats null and an empty string as different.
            foreach (AFPlugIn plugin in plugins)
            {
                if (plugin.AssemblyID == ownerAssemblyID)
                {
                    foreach (AFPlugIn.SupportAssembly sa in plugin.SupportAssemblies)
                    {
                        if (string.Equals(dirName, sa.Directory, StringComparison.OrdinalIgnoreCase) &&
                            string.Equals(fileName, sa.FileName, StringComparison.OrdinalIgnoreCase))
                        {
                            // ownerPlugInID receives the plug-in's ID, and assemblyID receives the
                            // support entry's own ID.
                            ownerPlugInID = plugin.ID;
                            assemblyID = sa.AssemblyID;
                            return true;
                        }
                    }
                }
            }

            ownerPlugInID = Guid.Empty;
            assemblyID = Guid.Empty;
            return false;
        }

        #endregion

        #region List-Output

        /// <summary>
        /// Lists the assemblies registered in the PI System.
        /// </summary>
        private static void ListAssemblies()
        {
            // Merges the four plug-in collections and sorts them by assembly file name, ignoring
            // case. Each assembly is printed once even if it holds several plug-ins.
            if (system != null)
            {
                IList<Guid> listed = new List<Guid>();
                List<AFPlugIn> all = new List<AFPlugIn>();
                all.AddRange(system.DataReferencePlugIns);
                all.AddRange(system.AnalysisRulePlugIns);
                all.AddRange(system.TimeRulePlugIns);
                all.AddRange(system.DeliveryChannelPlugIns);
                all.Sort(
                    delegate(AFPlugIn lhs, AFPlugIn rhs)
                    {
                        return string.Compare(lhs.AssemblyFileName, rhs.AssemblyFileName, StringComparison.OrdinalIgnoreCase);
                    }
                    );

                foreach (AFPlugIn plugin in all)
                {
                    if (!(listed.Contains(plugin.AssemblyID)))
                    {
                        // The first plug-in in sorted order stands in for its assembly, so that
                        // plug-in's support-assembly list is the one printed.
                        ListAssemblies(plugin);
                        listed.Add(plugin.AssemblyID);
                    }
                }
            }
        }

        /// <summary>
        /// Lists the assemblies.
        /// </summary>
        /// <param name="plugin">A plug-in of the assembly to list.</param>
        private static void ListAssemblies(AFPlugIn plugin)
        {
            WriteLine(string.Empty);
            // The longer header format, which includes the load properties, is used only when they
            // differ from None.
            if (plugin.AssemblyLoadProperties == AssemblyLoadProperties.None)
            {
                WriteListHeaderLine(Properties.Resources.MSG_ASSEMBLY_LISTING,
                    plugin.AssemblyFileName, plugin.AssemblyID, 
                    plugin.Version, plugin.AssemblyTime.LocalTime, plugin.CompatibilityVersion);
            }
            else
            {
                WriteListHeaderLine(Properties.Resources.MSG_ASSEMBLY_LISTING_WITH_PROPERTIES,
                    plugin.AssemblyFileName, plugin.AssemblyID,
                    plugin.Version, plugin.AssemblyTime.LocalTime, plugin.AssemblyLoadProperties, plugin.CompatibilityVersion);
            }

            // Each plug-in collection is scanned again, so an assembly's plug-ins are printed
            // grouped by type in a fixed order.
            ListPlugInsInAssembly(plugin.AssemblyID);
            ListPlugInSupportAssemblies(plugin.SupportAssemblies);
        }

        /// <summary>
        /// Lists the plug-ins in the specified assembly.
        /// </summary>
        /// <param name="assemblyUniqueID">The assembly's unique ID. If the assembly reference is valid and it has plug-ins
        /// associated with it in the PI System, then the plug-ins are listed.</param>
        private static void ListPlugInsInAssembly(Guid assemblyUniqueID)
        {
            // Optional markers are appended in a fixed order; a browsable, non-editable plug-in
            // shows both texts one after the other.
            foreach (AFPlugIn plugin in system.DataReferencePlugIns)
            {
                if (plugin.AssemblyID.Equals(assemblyUniqueID))
                {
                    string optional = (plugin.IsBrowsable) ? Properties.Resources.FMT_IsBrowsable : string.Empty;
                    if (plugin.IsNonEditableConfig) optional += Properties.Resources.FMT_IsNonEditableConfig;

                    // UsesInternalAFValue
                    if (AFDataReference.UsesInternalAFValue(plugin))
                    {
                        optional += Properties.Resources.FMT_UsesInternalAFValue;
                    }

                    WriteListInfoLine(Properties.Resources.MSG_LISTING_DRPLUGIN, plugin.Name, plugin.ID, optional);
                }
            }
            foreach (AFPlugIn plugin in system.AnalysisRulePlugIns)
            {
                if (plugin.AssemblyID.Equals(assemblyUniqueID))
                {
                    string optional = (plugin.IsBrowsable) ? Properties.Resources.FMT_IsBrowsable : string.Empty;
                    if (plugin.IsNonEditableConfig) optional += Properties.Resources.FMT_IsNonEditableConfig;
                    // Analysis-rule plug-ins can add two extra markers, checked in this order.
                    if (AFAnalysisRule.SupportsChildAnalysisRule(plugin))
                    {
                        optional += Properties.Resources.FMT_SupportsChildAnalysisRule;
                    }
                    if (AFAnalysisRule.IsModelAnalysisRule(plugin))
                    {
                        optional += Properties.Resources.FMT_IsModelAnalysisRule;
                    }

                    WriteListInfoLine(Properties.Resources.MSG_LISTING_ARPLUGIN, plugin.Name, plugin.ID, optional);
                }
            }

            foreach (AFPlugIn plugin in system.TimeRulePlugIns)
            {
                if (plugin.AssemblyID.Equals(assemblyUniqueID))
                {
                    string optional = (plugin.IsBrowsable) ? Properties.Resources.FMT_IsBrowsable : string.Empty;
                    if (plugin.IsNonEditableConfig) optional += Properties.Resources.FMT_IsNonEditableConfig;
                    // Time-rule plug-ins can add one extra marker, for child time-rule support.
                    if (AFTimeRule.SupportsChildTimeRule(plugin))
                    {
                        optional += Properties.Resources.FMT_SupportsChildTimeRule;
                    }

                    WriteListInfoLine(Properties.Resources.MSG_LISTING_TRPLUGIN, plugin.Name, plugin.ID, optional);
                }
            }

            foreach (AFPlugIn plugin in system.DeliveryChannelPlugIns)
            {
                if (plugin.AssemblyID.Equals(assemblyUniqueID))
                {
                    string optional = (plugin.IsBrowsable) ? Properties.Resources.FMT_IsBrowsable : string.Empty;
                    if (plugin.IsNonEditableConfig) optional += Properties.Resources.FMT_IsNonEditableConfig;

                    WriteListInfoLine(Properties.Resources.MSG_LISTING_DCPLUGIN, plugin.Name, plugin.ID, optional);
                }
            }
        }

        /// <summary>
        /// Lists each plug-in's supporting file.
        /// </summary>
        /// <param name="supportAssemblies">The file list.</param>
        private static void ListPlugInSupportAssemblies(IList<AFPlugIn.SupportAssembly> supportAssemblies)
        {
            // A null or empty list prints nothing. A copy is sorted, so the plug-in's own list is
            // not reordered.
            if (supportAssemblies != null && supportAssemblies.Count > 0)
            {
                List<AFPlugIn.SupportAssembly> list
                    = new List<AFPlugIn.SupportAssembly>(supportAssemblies);
                // Sorting uses the displayed name, directory plus file name, so entries in the
                // same directory are listed together.
                list.Sort(
                    delegate(AFPlugIn.SupportAssembly lhs, AFPlugIn.SupportAssembly rhs)
                    {
                        string lhsName = GetAssemblyName(lhs.Directory, lhs.FileName);
                        string rhsName = GetAssemblyName(rhs.Directory, rhs.FileName);
                        return string.Compare(lhsName, rhsName, StringComparison.OrdinalIgnoreCase);
                    }
                    );

                foreach (AFPlugIn.SupportAssembly sa in list)
                {
                    // A missing version is printed as the no-version text instead of an empty
                    // field.
                    if (sa.LoadProperties == AssemblyLoadProperties.None)
                    {
                        WriteListInfoLine(Properties.Resources.MSG_LISTING_SUPPORTASSEMBLY,
                            GetAssemblyName(sa.Directory, sa.FileName),
                            sa.AssemblyID, sa.AssemblyTime.LocalTime,
                            (string.IsNullOrEmpty(sa.Version)) ? Properties.Resources.FMT_NoVersion : sa.Version);
                    }
                    else
                    {
                        WriteListInfoLine(Properties.Resources.MSG_LISTING_SUPPORTASSEMBLY_WITH_PROPERTIES,
                            GetAssemblyName(sa.Directory, sa.FileName),
                            sa.AssemblyID, sa.AssemblyTime.LocalTime,
                            (string.IsNullOrEmpty(sa.Version)) ? Properties.Resources.FMT_NoVersion : sa.Version, sa.LoadProperties);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Determines whether the specified assembly or directory file is in the exclude list.
        /// </summary>
        private static bool IsExcluded(string name)
        {
            // A null dictionary means no exclusions were given, so nothing is excluded.
            return (excludeDictionary != null && excludeDictionary.ContainsKey(name));
        }

        /// <summary>
        /// Gets the current version of the application.
        /// </summary>
        private static string GetVersionString()
        {
            // The file version attribute is preferred; the assembly version is used only when that
            // attribute is absent.
            if (versionString == null)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                AssemblyFileVersionAttribute attrVersion
                    = Attribute.GetCustomAttribute(assembly, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
                if (attrVersion != null)
                {
                    versionString = attrVersion.Version;
                }
                else
                {
                    AssemblyName assemblyName = assembly.GetName();
                    versionString = assemblyName.Version.ToString();
                }
            }

            return versionString;
        }

        /// <summary>
        /// Gets the assembly name displayed to the user and based upon the file name and load properties.
        /// </summary>
        /// <param name="ai">The AFRegisterPlugIn.AssemblyInfo.</param>
        /// <returns></returns>
        private static string GetAssemblyName(AFRegisterPlugIn.AssemblyInfo ai)
        {
            // Assemblies without load properties are shown by bare file name; otherwise the
            // properties are added through an invariant format.
            if (ai.LoadProperties == AssemblyLoadProperties.None)
            {
                return ai.FileName;
            }

            return string.Format(CultureInfo.InvariantCulture,
                Properties.NonTranslatable.FMT_LIST_ASSEMBLYNAME_WITH_PROPERTIES,
                ai.FileName, ai.LoadProperties);
        }

        /// <summary>
        /// Gets the assembly name displayed to the user and based upon the specified directory and file name.
        /// </summary>
        private static string GetAssemblyName(string directory, string fileName)
        {
            // Support files with no directory are shown by bare file name; otherwise the directory
            // and name are combined through the format string.
            if (string.IsNullOrEmpty(directory))
            {
                return fileName;
            }

            return string.Format(CultureInfo.InvariantCulture,
                Properties.NonTranslatable.FMT_LIST_ASSEMBLYNAME_WITH_DIR,
                directory, fileName);
        }

        #region AppArguments

        /// <summary>
        /// Holds one descriptor per command-line option. CommandLineParser.Parse receives this
        /// instance and fills each descriptor in place; the rest of the class reads values through
        /// HasValue, IsSet and Value.
        /// </summary>
        private class AppArguments
        {
            public StringArgument PISystem = new StringArgument()
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_PISYSTEM,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_PISYSTEM,
                HelpText = Properties.Resources.PARAM_HELPTEXT_PISYSTEM,
            };

            public FlagArgument List = new FlagArgument()
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_LIST,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_LIST,
                OverrideRequiredArgs = true,
                HelpText = Properties.Resources.PARAM_HELPTEXT_LIST,
            };

            public BooleanArgument Force = new BooleanArgument()
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_FORCE,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_FORCE,
                HelpText = Properties.Resources.PARAM_HELPTEXT_FORCE,
            };

            public FlagArgument Unregister = new FlagArgument()
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_UNREGISTER,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_UNREGISTER,
                HelpText = Properties.Resources.PARAM_HELPTEXT_UNREGISTER,
            };

            /// <summary>
            /// Besides selecting XML output, this value becomes the default owner of support
            /// assemblies when Owner is not given.
            /// </summary>
            public StringArgument RegFile = new StringArgument()
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_REGFILE,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_REGFILE,
                OverrideRequiredArgs = true,
                HelpText = Properties.Resources.PARAM_HELPTEXT_REGFILE,
            };

            public StringArgument OutputFile = new StringArgument()
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_OUTPUTFILE,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_OUTPUTFILE,
                HelpText = Properties.Resources.PARAM_HELPTEXT_OUTPUTFILE,
            };

            public BooleanArgument AppendFile = new BooleanArgument()
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_APPENDFILE,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_APPENDFILE,
                HelpText = Properties.Resources.PARAM_HELPTEXT_APPENDFILE,
            };

            public BooleanArgument Recursive = new BooleanArgument()
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_RECURSIVE,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_RECURSIVE,
                HelpText = Properties.Resources.PARAM_HELPTEXT_RECURSIVE,
            };

            /// <summary>
            /// Only the file name part is used when resolving a support assembly's parent.
            /// </summary>
            public StringArgument Owner = new StringArgument()
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_OWNER,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_OWNER,
                HelpText = Properties.Resources.PARAM_HELPTEXT_OWNER,
            };

            /// <summary>
            /// AllowNullValue is set, so the option may carry no value; an empty result leaves
            /// directory derivation to GetSupportAssemblyInfo.
            /// </summary>
            public StringArgument Directory = new StringArgument()
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_DIRECTORY,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_DIRECTORY,
                AllowNullValue = true,
                HelpText = Properties.Resources.PARAM_HELPTEXT_DIRECTORY,
            };

            /// <summary>
            /// Base for all relative paths; when it is absent, Main uses the working directory.
            /// </summary>
            public StringArgument RootDirectory = new StringArgument()
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_ROOTDIRECTORY,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_ROOTDIRECTORY,
                HelpText = Properties.Resources.PARAM_HELPTEXT_ROOTDIRECTORY,
            };

            /// <summary>
            /// Names are matched against file names and against single directory names during
            /// recursion, ignoring case.
            /// </summary>
            public StringsArgument Exclude = new StringsArgument()
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_EXCLUDE,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_EXCLUDE,
                Unique = true,
                HelpText = Properties.Resources.PARAM_HELPTEXT_EXCLUDE,
            };

            public StringArgument User = new StringArgument()
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_USER,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_USER,
                HelpText = Properties.Resources.PARAM_HELPTEXT_USER,
            };

            public StringArgument Password = new StringArgument()
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_PASSWORD,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_PASSWORD,
                HelpText = Properties.Resources.PARAM_HELPTEXT_PASSWORD,
            };

            public BooleanArgument Silent = new BooleanArgument()
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_SILENT,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_SILENT,
                HelpText = Properties.Resources.PARAM_HELPTEXT_SILENT,
            };

            public FlagArgument Version = new FlagArgument()
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_VERSION,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_VERSION,
                OverrideRequiredArgs = true,
                HelpText = Properties.Resources.PARAM_HELPTEXT_VERSION,
            };

            /// <summary>
            /// The files, directories or wildcard patterns that Main processes in the order given.
            /// </summary>
            public StringsArgument Files = new StringsArgument()
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_FILES,
                IsDefault = true,
                IsRequired = true,
                Unique = true,
                HelpText = Properties.Resources.PARAM_HELPTEXT_FILES,
            };
        }

        #endregion

        /// <summary>
        /// Captured when the class is initialized; GetSupportAssemblyInfo compares folder names
        /// with it to decide when a support directory need not be written.
        /// </summary>
        private static string currentDirectoryName = Path.GetFileName(Directory.GetCurrentDirectory());
        /// <summary>
        /// Set once in Main before any file is processed.
        /// </summary>
        private static string rootDirectoryPath = null;
        /// <summary>
        /// Holds the current registration-file description only while ProcessFile runs, and is
        /// cleared in its finally block.
        /// </summary>
        private static AFRegisterPlugIn.RegFileInfo regFileInfo = null;
        /// <summary>
        /// Support files queued by ProcessFile and handled by Main after all arguments, once parent
        /// IDs are known.
        /// </summary>
        private static List<AFRegisterPlugIn.AssemblyInfo> supportAssemblyList = new List<AFRegisterPlugIn.AssemblyInfo>();
        /// <summary>
        /// Stays null when there are no exclusions; it is created by the Exclude option or by
        /// RegFile mode.
        /// </summary>
        private static Dictionary<string, object> excludeDictionary = null;
        /// <summary>
        /// Maps each plug-in file name to the first directory it was seen in, using the default
        /// case-sensitive comparer.
        /// </summary>
        private static Dictionary<string, string> plugInDirectories = new Dictionary<string, string>();
        /// <summary>
        /// Maps file names to assembly IDs, ignoring case. It is filled by StartRegFile,
        /// ProcessFile and both ProcessSQLFile overloads and read by FindAssembly, so it drives
        /// duplicate detection and parent lookup.
        /// </summary>
        private static Dictionary<string, Guid> fileNameToAssemblyID = new Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Created when the class is initialized, before Main runs, so Parse fills it in place and
        /// every helper can read options such as Silent.
        /// </summary>
        private static AppArguments appArgs = new AppArguments();
    }
}
