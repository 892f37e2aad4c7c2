/*
 * Exports a PI System object, or one collection property of it, as XML to a file or to standard
 * output, as set by command-line options. Main parses and checks the options, connects to the PI
 * system named at the start of the path, splits an optional trailing collection segment off the
 * path, finds the object with AFObject.FindObject and, when a segment was given, reads that
 * property by reflection. It then builds PIExportMode flags and calls PISystem.ExportXml with an
 * indented XmlWriter. ProgressEventHandler runs during the export and shares static state with
 * Main: the parsed options, the continue-on-error choice and an error buffer that Main prints in
 * its finally block.
 */
using System;
using System.Runtime;
using System.Text;
using System.Xml;
using System.Reflection;
using System.Net;
using System.Security;
using System.Windows;
using System.Windows.Forms;
using System.Globalization;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.CommandLine;
using AFExport.Properties;

namespace AFExport
{
    /// <summary>
    /// AFExport is a tool for writing PI System configuration to XML.
    /// </summary>
    class AFExporter
    {
        /// <summary>
        /// Declares every command-line option as an argument object that CommandLineParser.Parse
        /// fills in. After parsing, Main and ProgressEventHandler read them through the static
        /// appArgs instance.
        /// </summary>
        private class AppArguments
        {
            /// <summary>
            /// The object path is the default argument, so it can be given without its option name,
            /// and it is required unless an option overrides required arguments.
            /// </summary>
            public StringArgument Path = new StringArgument 
            { 
                LongName = NonTranslatable.PARAM_LONGNAME_PATH, 
                HelpText = Resources.PARAM_HELPTEXT_PATH,
                IsDefault = true, 
                IsRequired=true 
            };

            /// <summary>
            /// When this is not set, the XML goes to standard output and no progress handler is
            /// attached.
            /// </summary>
            public StringArgument File = new StringArgument 
            { 
                LongName = NonTranslatable.PARAM_LONGNAME_FILE, 
                ShortName = NonTranslatable.PARAM_SHORTNAME_FILE,
                HelpText = Resources.PARAM_HELPTEXT_FILE 
            };
           
            /// <summary>
            /// Passed to ExportXml unchanged together with EndTime, so their format is whatever
            /// ExportXml accepts.
            /// </summary>
            public StringArgument StartTime = new StringArgument
            {
                LongName = NonTranslatable.PARAM_LONGNAME_STARTTIME,
                ShortName = NonTranslatable.PARAM_SHORTNAME_STARTTIME,
                HelpText = Resources.PARAM_HELPTEXT_STARTTIME 
            };

            public StringArgument EndTime = new StringArgument 
            { 
                LongName = NonTranslatable.PARAM_LONGNAME_ENDTIME, 
                ShortName = NonTranslatable.PARAM_SHORTNAME_ENDTIME,
                HelpText = Resources.PARAM_HELPTEXT_ENDTIME
            };

            /// <summary>
            /// Main rejects setting this together with NoReferences.
            /// </summary>
            public BooleanArgument AllReferences = new BooleanArgument
            {
                LongName = NonTranslatable.PARAM_LONGNAME_ALLREFERENCES,
                ShortName = NonTranslatable.PARAM_SHORTNAME_ALLREFERENCES, 
                HelpText = Resources.PARAM_HELPTEXT_ALLREFERENCES
            };

            public BooleanArgument NoReferences = new BooleanArgument
            {
                LongName = NonTranslatable.PARAM_LONGNAME_NOREFERENCES, 
                ShortName = NonTranslatable.PARAM_SHORTNAME_NOREFERENCES, 
                HelpText = Resources.PARAM_HELPTEXT_NOREFERENCES
            };

            public BooleanArgument DefaultValues = new BooleanArgument
            {
                LongName = NonTranslatable.PARAM_LONGNAME_DEFAULTVALUES,
                ShortName = NonTranslatable.PARAM_SHORTNAME_DEFAULTVALUES,
                 HelpText = Resources.PARAM_HELPTEXT_DEFAULTVALUES
            };

            public BooleanArgument Library = new BooleanArgument
            {
                LongName = NonTranslatable.PARAM_LONGNAME_LIBRARY, 
                ShortName = NonTranslatable.PARAM_SHORTNAME_LIBRARY, 
                HelpText = Resources.PARAM_HELPTEXT_LIBRARY
            };

            public BooleanArgument Security = new BooleanArgument
            {
                LongName = NonTranslatable.PARAM_LONGNAME_SECURITY,
                ShortName = NonTranslatable.PARAM_SHORTNAME_SECURITY,
                HelpText = Resources.PARAM_HELPTEXT_SECURITY
            };

            public BooleanArgument SimplifiedConfigStrings = new BooleanArgument 
            { 
                LongName = NonTranslatable.PARAM_LONGNAME_SIMPLIFIEDCONFIGSTRINGS, 
                ShortName = NonTranslatable.PARAM_SHORTNAME_SIMPLIFIEDCONFIGSTRINGS, 
                HelpText = Resources.PARAM_HELPTEXT_SIMPLIFIEDCONFIGSTRINGS 
            };

            /// <summary>
            /// Inverted when building the export mode: NoUniqueID is added unless this is set.
            /// </summary>
            public BooleanArgument UniqueIDs = new BooleanArgument 
            {
                LongName = NonTranslatable.PARAM_LONGNAME_UNIQUEIDS,
                ShortName = NonTranslatable.PARAM_SHORTNAME_UNIQUEIDS,
                HelpText = Resources.PARAM_HELPTEXT_UNIQUEIDS
            };

            /// <summary>
            /// Default is Prompt, so a continuable error asks the user unless another choice is
            /// given.
            /// </summary>
            public EnumArgument<ContinueOnErrorEnum> ContinueOnError = new EnumArgument<ContinueOnErrorEnum>
            {
                LongName = NonTranslatable.PARAM_LONGNAME_CONTINUE_ON_ERROR,
                ShortName = NonTranslatable.PARAM_SHORTNAME_CONTINUE_ON_ERROR,
                HelpText = Resources.PARAM_HELPTEXT_CONTINUE_ON_ERROR,
                DefaultValue = ContinueOnErrorEnum.Prompt
            };

            /// <summary>
            /// Main rejects setting this together with Summary.
            /// </summary>
            public BooleanArgument Silent = new BooleanArgument
            {
                LongName = NonTranslatable.PARAM_LONGNAME_SILENT, 
                ShortName = NonTranslatable.PARAM_SHORTNAME_SILENT, 
                HelpText = Resources.PARAM_HELPTEXT_SILENT 
            };
            
            public BooleanArgument Summary = new BooleanArgument
            {
                LongName = NonTranslatable.PARAM_LONGNAME_SUMMARY,
                ShortName = NonTranslatable.PARAM_SHORTNAME_SUMMARY,
                HelpText = Resources.PARAM_HELPTEXT_SUMMARY
            };

            /// <summary>
            /// A value with exactly one backslash is read as domain and user name; any other value
            /// is passed whole as the user name.
            /// </summary>
            public StringArgument User = new StringArgument 
            { 
                LongName = NonTranslatable.PARAM_LONGNAME_USER, 
                ShortName = NonTranslatable.PARAM_SHORTNAME_USER, 
                HelpText = Resources.PARAM_HELPTEXT_USER
            };

            public StringArgument Password = new StringArgument 
            { 
                LongName = NonTranslatable.PARAM_LONGNAME_PASSWORD, 
                ShortName = NonTranslatable.PARAM_SHORTNAME_PASSWORD, 
                HelpText = Resources.PARAM_HELPTEXT_PASSWORD
            };

            /// <summary>
            /// OverrideRequiredArgs lets the version option be used without the otherwise required
            /// Path.
            /// </summary>
            public FlagArgument Version = new FlagArgument 
            {
                LongName = NonTranslatable.PARAM_LONGNAME_VERSION, 
                ShortName = NonTranslatable.PARAM_SHORTNAME_VERSION, 
                OverrideRequiredArgs = true,
                HelpText = Resources.PARAM_HELPTEXT_VERSION
            };

            public BooleanArgument Flat = new BooleanArgument 
            {
                LongName = NonTranslatable.PARAM_LONGNAME_FLAT,
                ShortName = NonTranslatable.PARAM_SHORTNAME_FLAT,
                HelpText = Resources.PARAM_HELPTEXT_FLAT
            };

            public BooleanArgument Paste = new BooleanArgument
            {
                LongName = NonTranslatable.PARAM_LONGNAME_PASTE,
                ShortName = NonTranslatable.PARAM_SHORTNAME_PASTE,
                HelpText = Resources.PARAM_HELPTEXT_PASTE
            };
        }

        /// <summary>
        /// How a continuable export error is handled, both as the option value and as the current
        /// choice in mContinueOnError.
        /// </summary>
        public enum ContinueOnErrorEnum
        {
            /// <summary>
            /// Ask on each continuable error; answering yes keeps this value, so the next error
            /// asks again.
            /// </summary>
            Prompt,
            /// <summary>
            /// Continue on every error without asking.
            /// </summary>
            Yes,
            /// <summary>
            /// Cancel at the next continuable error.
            /// </summary>
            No
        }

        /// <summary>
        /// Collects exception messages from Main and error messages from progress events, printed
        /// as a summary when Main ends.
        /// </summary>
        private static StringBuilder errors = new StringBuilder();
        /// <summary>
        /// Static so that ProgressEventHandler, which receives only the event arguments, can read
        /// the options.
        /// </summary>
        private static AppArguments appArgs = new AppArguments();
        /// <summary>
        /// Starts from the option value and changes when the user answers a prompt, so one answer
        /// affects all later errors.
        /// </summary>
        private static ContinueOnErrorEnum mContinueOnError = ContinueOnErrorEnum.Prompt;

        /// <summary>
        /// Gives the main thread a single-threaded COM apartment, which Windows Forms UI needs.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // Stays 0 on success and on --version; becomes -1 only when parsing fails or an
            // exception is caught, so errors reported through progress events do not change it.
            int returnValue = 0;
            // Declared outside the try so the finally block can close it after any exception.
            XmlWriter writer = null;

            try
            {
                // Parse the command line arguments.

                if (!CommandLineParser.Parse(Resources.MSG_CAPTION, args, appArgs))
                {
                    // Parse returned false, so nothing is exported and no writer exists yet.
                    return -1;
                }

                // Print version.

                if (appArgs.Version.IsSet)
                {
                    CommandLineParser.PrintVersion(Resources.MSG_CAPTION);
                    return 0;
                }

                // Validate command line combinations.

                if (appArgs.AllReferences.Value && appArgs.NoReferences.Value)
                {
                    // Both reference options would set conflicting base export modes, so the pair
                    // is refused before any connection is made.
                    throw new InvalidOperationException(
                       string.Format(
                          CultureInfo.CurrentCulture,
                          Resources.ERR_INCOMPATIBLE_OPTIONS,
                          appArgs.AllReferences.LongName,
                          appArgs.NoReferences.LongName));
                }

                if (appArgs.Silent.Value && appArgs.Summary.Value)
                {
                    throw new InvalidOperationException(
                       string.Format(
                          CultureInfo.CurrentCulture,
                          Resources.ERR_INCOMPATIBLE_OPTIONS,
                          appArgs.Silent.LongName,
                          appArgs.Summary.LongName));
                }

                // Copied before the export so the progress handler can read and change it.
                mContinueOnError = appArgs.ContinueOnError.Value;

                // Get the AF Server.

                PISystems systems = new PISystems();
                systems.SetApplicationIdentity("3e2669a9-ffa0-4874-afe8-a4aef113b6ec");

                // Trimmed because every prefix and suffix test below is made on this copy, while
                // error messages still show the raw value.
                string path = appArgs.Path.Value.Trim();
                // Paths starting with .\ or %SYSTEM%\ after the double backslash, and paths
                // without a leading double backslash, use the default PI system.
                PISystem system = systems.DefaultPISystem;

                if (path.Length > 2 && path.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase) &&
                       !path.StartsWith(@"\\.\", StringComparison.OrdinalIgnoreCase) &&
                       !path.StartsWith(@"\\%SYSTEM%\", StringComparison.OrdinalIgnoreCase))
                {
                    // Takes the server name from the text after the leading double backslash, up
                    // to the next backslash. Example: \\Srv\DB\Elem gives Srv\DB\Elem, the
                    // backslash is at index 3, so systemName is Srv.
                    string systemName = path.Substring(2);

                    int pos = systemName.IndexOf('\\');
                    if (pos > 0)
                    {
                        systemName = systemName.Substring(0, pos);
                    }

                    // An unknown name leaves system null, which is reported below as the object
                    // not being found.
                    system = systems[systemName];
                }

                if (system != null)
                {
                    // An empty user value counts as no user and falls through to the prompting
                    // connect.
                    if (appArgs.User.HasValue && !string.IsNullOrEmpty(appArgs.User.Value))
                    {
                        string[] userInfo = appArgs.User.Value.Split('\\');

                        //  Connect with passing a network credential
                        if (userInfo.Length == 2)
                        {
                            string userName = userInfo[1];
                            string password = appArgs.Password.Value;
                            string domain = userInfo[0];
                            // For DOMAIN\name, userInfo[0] is the domain and userInfo[1] the name;
                            // the password may be absent.
                            system.Connect(new NetworkCredential(userName, password, domain));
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
                        // Connects without explicit credentials; the true argument lets the
                        // library prompt for a login if it needs one.
                        system.Connect(true, null);
                    }
                }
                else
                {
                    throw new InvalidOperationException(
                       string.Format(
                          CultureInfo.CurrentCulture,
                          Resources.ERR_NO_OBJECT_FOUND,
                          appArgs.Path.Value));
                }

                // Holds the name of a collection property to export instead of the whole object;
                // it stays null when the path has no recognised suffix. Each branch below requires
                // a path longer than five characters.
                string subPropertyPath = null;

                if (path.EndsWith(@"\", StringComparison.OrdinalIgnoreCase) && path.Length > 5)
                {
                    // A trailing backslash marks the last segment as a property name. Example:
                    // \\S\D\E\Attributes\ finds the backslash before Attributes, so
                    // subPropertyPath is Attributes and path becomes \\S\D\E.
                    int subPropertyPos = path.LastIndexOf('\\', path.Length - 2);
                    subPropertyPath = path.Substring(subPropertyPos + 1, path.Length - (2 + subPropertyPos));

                    if (subPropertyPos > 0)
                    {
                        path = path.Substring(0, subPropertyPos);
                    }
                    else
                    {
                        // When the separator is at index 0 or not found, nothing is left for the
                        // object part and the path becomes empty.
                        path = string.Empty;
                    }
                }
                else if (path.EndsWith(@"[]", StringComparison.OrdinalIgnoreCase) && path.Length > 5)
                {
                    // A trailing [] marks a property name that ends at the last bar or backslash.
                    // Example: \\S\D\E|Categories[] gives Categories and path \\S\D\E.
                    int subPropertyPos = path.LastIndexOfAny(new char[] { '|', '\\' }, (path.Length - 2) - 1);
                    subPropertyPath = path.Substring(subPropertyPos + 1, path.Length - (3 + subPropertyPos));

                    if (subPropertyPos > 0)
                    {
                        path = path.Substring(0, subPropertyPos);
                    }
                    else
                    {
                        path = string.Empty;
                    }
                }
                else if (path.EndsWith(@"|", StringComparison.OrdinalIgnoreCase) && path.Length > 5)
                {
                    // A trailing bar takes the segment between it and the previous bar or
                    // backslash.
                    int subPropertyPos = path.LastIndexOfAny(new char[] { '|', '\\' }, (path.Length - 1) - 1);
                    subPropertyPath = path.Substring(subPropertyPos + 1, path.Length - (2 + subPropertyPos));

                    // Any name other than Attributes or AttributeTemplates is kept as part of the
                    // object path and its Attributes property is exported instead. Example:
                    // \\S\D\E|A1| becomes path \\S\D\E|A1 with property Attributes, while
                    // \\S\D\E|Attributes| becomes path \\S\D\E with property Attributes.
                    if (!string.Equals(subPropertyPath, "Attributes", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(subPropertyPath, "AttributeTemplates", StringComparison.OrdinalIgnoreCase))
                    {
                        path = path.Substring(0, path.Length - 1);
                        subPropertyPath = "Attributes";
                    }
                    else
                    {
                        path = path.Substring(0, subPropertyPos);
                    }
                }

                // The object must belong to a PI system, because its PISystem runs the export
                // below.
                AFObject afObject = AFObject.FindObject(path);
                if (afObject == null || afObject.PISystem == null)
                {
                    throw new InvalidOperationException(
                       string.Format(
                          CultureInfo.CurrentCulture,
                          Resources.ERR_NO_OBJECT_FOUND,
                          appArgs.Path.Value));
                }

                object property = null;

                if (!string.IsNullOrEmpty(subPropertyPath))
                {
                    try
                    {
                        // Looks up a public instance property by name, ignoring case, so the path
                        // suffix can be written in any case.
                        PropertyInfo subProperty = afObject.GetType().GetProperty(subPropertyPath, (BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase | BindingFlags.GetProperty));
                        if (subProperty != null)
                        {
                            property = subProperty.GetValue(afObject, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while reading the property is reported as the object not being
                        // found, with the original exception kept as the inner exception.
                        throw new InvalidOperationException(
                           string.Format(
                              CultureInfo.CurrentCulture,
                              Resources.ERR_NO_OBJECT_FOUND,
                              appArgs.Path.Value),
                           ex);
                    }

                    // Also covers a name with no matching property, since property then stays
                    // null.
                    if (property == null)
                    {
                        throw new InvalidOperationException(
                           string.Format(
                              CultureInfo.CurrentCulture,
                              Resources.ERR_NO_OBJECT_FOUND,
                              appArgs.Path.Value));
                    }
                }

                // The export runs on the system that owns the found object, not on the one chosen
                // from the path prefix.
                system = afObject.PISystem;
                system.EventsEnabled = false;

                // At most one of the two reference options can be set here, so the base mode is
                // None, AllReferences or NoReferences, and the later options are ORed onto it.
                PIExportMode exportMode = PIExportMode.None;
                if (appArgs.AllReferences.Value)
                {
                    exportMode = PIExportMode.AllReferences;
                }
                else if (appArgs.NoReferences.Value)
                {
                    exportMode = PIExportMode.NoReferences;
                }

                if (appArgs.DefaultValues.Value)
                {
                    exportMode |= PIExportMode.DefaultValues;
                }

                if (appArgs.Library.Value)
                {
                    exportMode |= PIExportMode.Library;
                }

                if (!appArgs.UniqueIDs.Value)
                {
                    exportMode |= PIExportMode.NoUniqueID;
                }

                if (appArgs.Security.Value)
                {
                    exportMode |= PIExportMode.Security;
                }

                if (appArgs.SimplifiedConfigStrings.Value)
                {
                    exportMode |= PIExportMode.SimplifiedConfigStrings;
                }

                if (appArgs.Flat.Value)
                {
                    exportMode |= PIExportMode.Flat;
                }

                if (appArgs.Paste.Value)
                {
                    exportMode |= PIExportMode.PasteOperation;
                }

                if (appArgs.File.HasValue)
                {
                    // Indented output; CheckCharacters makes the writer throw on characters XML
                    // does not allow, and Entitize writes line breaks in values as character
                    // references so they survive a later reading of the XML.
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    settings.CheckCharacters = true;
                    settings.NewLineHandling = NewLineHandling.Entitize;
                    writer = XmlWriter.Create(appArgs.File.Value, settings);
                }
                else
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    settings.CheckCharacters = true;
                    settings.NewLineHandling = NewLineHandling.Entitize;
                    // With no file option the XML itself goes to standard output.
                    writer = XmlWriter.Create(Console.OpenStandardOutput(), settings);
                }

                // Export the Asset to an XmlWriter.

                EventHandler<AFProgressEventArgs> progressEvent = null;
                // Progress is attached only when writing to a file and not silent, so with XML on
                // standard output the handler never runs.
                if (!appArgs.Silent.Value && appArgs.File.HasValue)
                {
                    progressEvent = new EventHandler<AFProgressEventArgs>(ProgressEventHandler);
                }

                // A resolved property is exported in place of the object that owns it.
                if (property != null)
                {
                    system.ExportXml(property, exportMode, writer, appArgs.StartTime.Value, appArgs.EndTime.Value, progressEvent);
                }
                else
                {
                    system.ExportXml(afObject, exportMode, writer, appArgs.StartTime.Value, appArgs.EndTime.Value, progressEvent);
                }
            }
            catch (Exception ex)
            {
                // Reports the error and records its message so the summary in the finally block
                // lists it as well.
                CommandLineParser.DisplayError(ex);
                errors.AppendLine(ex.Message);
                returnValue = -1;
                // Returning here still runs the finally block, which closes the writer and prints
                // the summary.
                return returnValue;
            }
            finally
            {
                if (writer != null)
                {
                    // Closing flushes the XML, including after a failed export.
                    writer.Close();
                }

                // The summary is written only when something was recorded and Silent is off.
                if (errors.Length > 0 && !appArgs.Silent.Value)
                {
                    // Summarize errors.
                    if (appArgs.Summary.Value)
                    {
                        // Start summar on a new line.
                        Console.WriteLine();
                    }

                    // The heading goes to standard output and the collected messages to standard
                    // error; the previous console colour is then restored.
                    ConsoleColor forecolor = Console.ForegroundColor;
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine(Resources.MSG_ERROR_SUMMARY);
                    Console.Error.Write(errors.ToString());
                    Console.ForegroundColor = forecolor;
                }
            }

            // Reached only when the try block finishes without an exception.
            return returnValue;
        }

        /// <summary>
        /// Delegate used to handle progress events.  
        /// </summary>
        static void ProgressEventHandler(object sender, AFProgressEventArgs args)
        {
            // In silent mode there is no prompt: a continuable error is cancelled unless
            // ContinueOnError is Yes.
            if (appArgs.Silent.Value)
            {
                // No progress reporting is done except to cancel on errors
                if (args.Status == AFProgressStatus.Error && args.CanContinue)
                {
                    // CancelNext is used to cancel the error event instead of
                    // just sending the event for every operation performed.
                    args.Cancel = mContinueOnError == AFExporter.ContinueOnErrorEnum.Yes ? false : true;
                    args.CancelNext = mContinueOnError == AFExporter.ContinueOnErrorEnum.Yes ? false : true;
                }

                // Also reached when the event arrived already cancelled; only cancelled events are
                // printed in silent mode.
                if (args.Cancel)
                {
                    // Non-recoverable event so store or output it.
                    CommandLineParser.WriteLine(ConsoleColor.Red, args.ToString());
                    return;
                }
            }
            else
            {
                // Provides a summary of the operations and errors performed
                if (appArgs.Summary.Value)
                {
                    // The carriage return rewrites the running count on the same console line, so
                    // summary mode shows one updating counter.
                    Console.Write("\r");
                    Console.Write(Resources.MSG_SUMMARY, args.OperationsCompleted);

                    // Output it in red only if this is an error message.
                    if (args.Status == AFProgressStatus.Error)
                    {
                        // Moves off the counter line first so the error message starts on its own
                        // line.
                        Console.WriteLine();
                        CommandLineParser.WriteLine(ConsoleColor.Red, args.ToString());
                        errors.AppendLine(args.ToString());
                    }
                }
                else
                {
                    // Output it in red only if this is an error message.
                    if (args.Status == AFProgressStatus.Error)
                    {
                        CommandLineParser.WriteLine(ConsoleColor.Red, args.ToString());
                        errors.AppendLine(args.ToString());
                    }
                    else
                    {
                        // Non-error events are printed with the count of completed operations in
                        // normal mode.
                        CommandLineParser.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.MSG_PROGRESS, args.OperationsCompleted, args.ToString()));
                    }
                }

                // PromptForContinue is also treated as a point where the user may choose whether to continue,
                // even though it is not printed as an error above.
                if (args.Status == AFProgressStatus.Error || args.Status == AFProgressStatus.PromptForContinue)
                {
                    // Provides a means to prompt the user for whether the export should continue
                    if (args.CanContinue)
                    {
                        // Asks until an answer matches. Yes or 1 continues this time and keeps
                        // Prompt, No or 0 sets No, and the always character or a minus sign sets
                        // Yes; anything else clears response and asks again.
                        if (mContinueOnError == AFExporter.ContinueOnErrorEnum.Prompt)
                        {
                            string response = null;
                            while (response == null)
                            {
                                Console.Write(Resources.MSG_CONTINUE_ON_ERROR,
                                   Resources.LABEL_PROMPT_YES_SINGLE_CHARACTER,
                                   Resources.LABEL_PROMPT_NO_SINGLE_CHARACTER);
                                // When standard input has ended, ReadLine returns null and the
                                // answer is taken as no, so the loop cannot spin forever.
                                response = Console.ReadLine() ?? Resources.LABEL_PROMPT_NO_SINGLE_CHARACTER;
                                if (response.StartsWith(Resources.LABEL_PROMPT_YES_SINGLE_CHARACTER, StringComparison.CurrentCultureIgnoreCase) ||
                                    response.StartsWith("1", StringComparison.CurrentCultureIgnoreCase)) // For European languages (e.g.French) that prefer 1/0 instead of Y/N
                                {
                                    mContinueOnError = AFExporter.ContinueOnErrorEnum.Prompt;
                                }
                                else if (response.StartsWith(Resources.LABEL_PROMPT_NO_SINGLE_CHARACTER, StringComparison.CurrentCultureIgnoreCase) ||
                                    response.StartsWith("0", StringComparison.CurrentCultureIgnoreCase)) // For European languages (e.g.French) that prefer 1/0 instead of Y/N
                                {
                                    mContinueOnError = AFExporter.ContinueOnErrorEnum.No;
                                }
                                else if (response.StartsWith(Resources.LABEL_PROMPT_ALWAYS_SINGLE_CHARACTER, StringComparison.CurrentCultureIgnoreCase) ||
                                    response.StartsWith("-", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    mContinueOnError = AFExporter.ContinueOnErrorEnum.Yes;
                                }
                                else
                                {
                                    response = null;
                                }
                            }
                        }

                        // No cancels this operation and sets CancelNext; Prompt after a yes
                        // answer, or Yes, lets the export go on.
                        if (mContinueOnError == AFExporter.ContinueOnErrorEnum.No)
                        {
                            args.Cancel = true;
                            args.CancelNext = true;
                        }
                        else
                        {
                            args.Cancel = false;
                            args.CancelNext = false;
                        }
                    }
                }
            }
        }
    }
}
