/*
 * Imports AF objects from XML into a PI AF hierarchy, driven by command-line options. Main parses
 * the arguments, picks the target PISystem from the path, connects to it, and splits off any
 * trailing sub-object part of the path. It then finds the target object, creating a missing
 * database if allowed, builds a PIImportMode from the flags, and streams the XML from a file or
 * standard input into PISystem.ImportXml. ProgressEventHandler is called during the import and
 * decides whether to continue after each error. Both methods share the static error log and the
 * continue-on-error state.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Text;
using System.Reflection;
using System.Globalization;
using OSIsoft.AF;
using OSIsoft.CommandLine;

namespace AFImport
{
    /// <summary>
    /// Holds all state in static fields, because the progress callback has no other link to Main's
    /// arguments or its error log.
    /// </summary>
    class AFImporter
    {
        /// <summary>
        /// Command-line options read by Main and by ProgressEventHandler. Only AutoCheckIn,
        /// AllowCreate, AllowUpdate and CreateCategories default to true; the other boolean options
        /// are off unless given.
        /// </summary>
        private class AppArguments
        {
            /// <summary>
            /// Required target path, marked as the default argument. Main falls back to "." only
            /// when it has no value.
            /// </summary>
            public StringArgument Path = new StringArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_PATH,
                HelpText = Properties.Resources.PARAM_HELPTEXT_PATH,
                IsDefault = true,
                IsRequired = true
            };

            /// <summary>
            /// XML source file. When absent, Main reads the XML from standard input instead.
            /// </summary>
            public StringArgument File = new StringArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_FILE,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_FILE,
                HelpText = Properties.Resources.PARAM_HELPTEXT_FILE
            };

            public BooleanArgument AutoCheckIn = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_AUTOCHECKIN,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_AUTOCHECKIN,
                HelpText = Properties.Resources.PARAM_HELPTEXT_AUTOCHECKIN,
                DefaultValue = true
            };

            /// <summary>
            /// Together with AllowUpdate this selects the import mode in Main. AllowCreate is also
            /// what permits creating a missing top-level database.
            /// </summary>
            public BooleanArgument AllowCreate = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_CREATE,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_CREATE,
                HelpText = Properties.Resources.PARAM_HELPTEXT_CREATE,
                DefaultValue = true
            };

            public BooleanArgument AllowUpdate = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_UPDATE,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_UPDATE,
                HelpText = Properties.Resources.PARAM_HELPTEXT_UPDATE,
                DefaultValue = true
            };

            public BooleanArgument CreateCategories = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_CREATECATEGORIES,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_CREATECATEGORIES,
                HelpText = Properties.Resources.PARAM_HELPTEXT_CREATECATEGORIES,
                DefaultValue = true
            };

            public BooleanArgument CreateUpdatePI = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_CREATEUPDATEPI,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_CREATEUPDATEPI,
                HelpText = Properties.Resources.PARAM_HELPTEXT_CREATEUPDATEPI
            };

            public BooleanArgument PreserveUniqueIDs = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_PRESERVEUNIQUEIDS,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_PRESERVEUNIQUEIDS,
                HelpText = Properties.Resources.PARAM_HELPTEXT_PRESERVEUNIQUEIDS
            };

            public BooleanArgument DisableNewAnalysesAndNotifications = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_DISABLE_NEW_ANALYSES_NOTIFICATIONS,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_DISABLE_NEW_ANALYSES_NOTIFICATIONS,
                HelpText = Properties.Resources.PARAM_HELPTEXT_DISABLE_NEW_ANALYSES_NOTIFICATIONS
            };

            public BooleanArgument DisableConfigStringValidation = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_DISABLE_CONFIGSTRING_VALIDATION,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_DISABLE_CONFIGSTRING_VALIDATION,
                HelpText = Properties.Resources.PARAM_HELPTEXT_DISABLE_CONFISTRING_VALIDATION
            };

            public BooleanArgument GenerateUniqueNames = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_GENERATEUNIQUENAMES,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_GENERATEUNIQUENAMES,
                HelpText = Properties.Resources.PARAM_HELPTEXT_GENERATEUNIQUENAMES
            };

            public BooleanArgument Paste = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_PASTE,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_PASTE,
                HelpText = Properties.Resources.PARAM_HELPTEXT_PASTE
            };

            /// <summary>
            /// Starting policy for errors the import can continue past. ProgressEventHandler may
            /// change it while the import runs, in response to prompt answers.
            /// </summary>
            public EnumArgument<ContinueOnErrorEnum> ContinueOnError = new EnumArgument<ContinueOnErrorEnum>
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_CONTINUE_ON_ERROR,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_CONTINUE_ON_ERROR,
                HelpText = Properties.Resources.PARAM_HELPTEXT_CONTINUE_ON_ERROR,
                DefaultValue = ContinueOnErrorEnum.Prompt
            };

            /// <summary>
            /// Cannot be combined with Summary: Main throws if both are set. It also stops the
            /// error summary from being printed.
            /// </summary>
            public BooleanArgument Silent = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_SILENT,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_SILENT,
                HelpText = Properties.Resources.PARAM_HELPTEXT_SILENT
            };

            public BooleanArgument Summary = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_SUMMARY,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_SUMMARY,
                HelpText = Properties.Resources.PARAM_HELPTEXT_SUMMARY
            };

            public StringArgument User = new StringArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_USER,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_USER,
                HelpText = Properties.Resources.PARAM_HELPTEXT_USER
            };

            public StringArgument Password = new StringArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_PASSWORD,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_PASSWORD,
                HelpText = Properties.Resources.PARAM_HELPTEXT_PASSWORD
            };

            /// <summary>
            /// Marked to override required arguments. Main checks it immediately after parsing and
            /// exits with 0 before any connection is made.
            /// </summary>
            public FlagArgument Version = new FlagArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_VERSION,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_VERSION,
                OverrideRequiredArgs = true,
                HelpText = Properties.Resources.PARAM_HELPTEXT_VERSION
            };
        }

        /// <summary>
        /// Policy used when an import error allows continuing: ask each time, always continue, or
        /// stop.
        /// </summary>
        public enum ContinueOnErrorEnum
        {
            /// <summary>
            /// Ask on the console at each continuable error. In Silent mode no question is asked,
            /// and this value stops the import like No.
            /// </summary>
            Prompt,
            /// <summary>
            /// Continue past every continuable error without asking.
            /// </summary>
            Yes,
            /// <summary>
            /// Cancel the current and later operations at the next continuable error.
            /// </summary>
            No
        }

        /// <summary>
        /// Error text collected from Main's catch block and from non-silent progress errors. The
        /// finally block in Main prints it as a summary.
        /// </summary>
        static StringBuilder errors = new StringBuilder();
        static AppArguments appArgs = new AppArguments();
        /// <summary>
        /// Changed by prompt answers in ProgressEventHandler, so an "always" answer stays in effect
        /// for every later error in the same run.
        /// </summary>
        static ContinueOnErrorEnum mContinueOnError = ContinueOnErrorEnum.Prompt;

        [STAThread]
        static int Main(string[] args)
        {
            // Stays 0 on success; every failure path returns -1 instead.
            int retVal = 0;

            Stream sourceStream = null;
            XmlReader xmlReader = null;

            try
            {
                if (!CommandLineParser.Parse(Properties.Resources.MSG_CAPTION, args, appArgs))
                {
                    // Parse failure returns -1. The finally block still runs, but there is nothing
                    // to close or summarize.
                    return -1;
                }

                if (appArgs.Version.IsSet)
                {
                    CommandLineParser.PrintVersion(Properties.Resources.MSG_CAPTION);
                    return 0;
                }

                // Silent and Summary conflict. The exception is caught below, shown, and leads to
                // exit code -1.
                if (appArgs.Silent.Value && appArgs.Summary.Value)
                {
                    throw new InvalidOperationException(
                        string.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_INCOMPATIBLE_OPTIONS, appArgs.Silent.LongName, appArgs.Summary.LongName));
                }

                mContinueOnError = appArgs.ContinueOnError.Value;

                // Get PISystem, Database, and Element
                PISystems afServers = new PISystems();
                afServers.SetApplicationIdentity("e1daa0f4-265a-47e4-b538-f5a08496e836");

                string objectPath = ".";
                // For example, "\\Srv\Db\Elem" selects the system named Srv, while "\\.\Db" or
                // "\\%SYSTEM%\Db" keep the default system.
                if (appArgs.Path.HasValue)
                {
                    objectPath = appArgs.Path.Value;
                }

                PISystem system = afServers.DefaultPISystem;

                // Parse path and make sure the appropriate objects exist
                if (objectPath.Length > 2 &&
                    objectPath.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase) &&
                    !objectPath.StartsWith(@"\\.\", StringComparison.OrdinalIgnoreCase) &&
                    !objectPath.StartsWith(@"\\%SYSTEM%\", StringComparison.OrdinalIgnoreCase))
                {
                    // "\\Srv\Db" gives "Srv\Db", which is cut at the backslash to "Srv". "\\Srv"
                    // alone has no further backslash and gives "Srv".
                    string systemToFind = objectPath.Substring(2);
                    int nextSlashIndex = systemToFind.IndexOf('\\');

                    if (nextSlashIndex > 0)
                    {
                        systemToFind = systemToFind.Substring(0, nextSlashIndex);
                    }

                    // An unknown name leaves system null, which the next check reports as object
                    // not found.
                    system = afServers[systemToFind];
                }

                if (system != null)
                {
                    // Connect to the server because it exists (and we will need to have authenticated connection for some stuff like creating child PISystem objects)
                    if (appArgs.User.HasValue)
                    {
                        // "DOM\bob" becomes user "bob" in domain "DOM". A value with zero or two
                        // or more backslashes is passed whole as the user name.
                        string[] userDomain = appArgs.User.Value.Split('\\');
                        if (userDomain.Length == 2)
                        {
                            system.Connect(new NetworkCredential(userDomain[1], appArgs.Password.Value, userDomain[0]));
                        }
                        else
                        {
                            system.Connect(new NetworkCredential(appArgs.User.Value, appArgs.Password.Value));
                        }
                    }
                    else
                    {
                        // Without a User value, connects without supplying an explicit credential.
                        system.Connect(true, null);
                    }
                }
                else
                {
                    throw new InvalidOperationException(
                        string.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_NO_OBJECT_FOUND, objectPath));
                }

                // The three branches below take a trailing sub-object from the path. Each one
                // needs the path to be longer than 5 characters.
                string subObjectPath = null;
                if (objectPath.EndsWith(@"\", StringComparison.OrdinalIgnoreCase) && objectPath.Length > 5)
                {
                    // This path contains a sub object specification. For example \\Asset Server\Database\Property\ imports Property
                    int index = objectPath.LastIndexOf('\\', objectPath.Length - 2);
                    // Trace for "\\S\D\P\" (length 8): the search starts at index 6 and finds the
                    // backslash at 5. subObjectPath is Substring(6, 1) = "P" and objectPath
                    // becomes "\\S\D".
                    subObjectPath = objectPath.Substring(index + 1, objectPath.Length - (2 + index));
                    objectPath = objectPath.Substring(0, index);
                }
                else if (objectPath.EndsWith(@"[]", StringComparison.OrdinalIgnoreCase) && objectPath.Length > 5)
                {
                    // This path contains a sub object specification. For example \\Asset Server\Database\[] imports Attributes from Database
                    int index = objectPath.LastIndexOfAny(new[] { '|', '\\' }, objectPath.Length - 3);
                    // Trace for "\\S\D\X[]" (length 9): the backslash at index 5 is found.
                    // subObjectPath is Substring(6, 1) = "X" and objectPath becomes "\\S\D". With
                    // nothing before "[]", subObjectPath is empty and the import goes to the
                    // trimmed object itself.
                    subObjectPath = objectPath.Substring(index + 1, objectPath.Length - (3 + index));
                    objectPath = objectPath.Substring(0, index);
                }
                else if (objectPath.EndsWith(@"|", StringComparison.OrdinalIgnoreCase) && objectPath.Length > 5)
                {
                    // This path contains a sub object specification. For example \\Asset Server\Database\Property| imports Property
                    int index = objectPath.LastIndexOfAny(new[] { '|', '\\' }, objectPath.Length - 2);
                    // Trace for "\\S\D\E|" (length 8): the backslash at 5 gives subObjectPath "E".
                    // "\\S\D\E|Attributes|" finds the pipe after E and gives "Attributes".
                    subObjectPath = objectPath.Substring(index + 1, objectPath.Length - (2 + index));

                    if (string.Equals(subObjectPath, "Attributes", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(subObjectPath, "AttributeTemplates", StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the names Attributes and AttributeTemplates are taken as
                        // collections. For these, the path is cut before the pipe, so
                        // "\\S\D\E|Attributes|" targets element "\\S\D\E".
                        objectPath = objectPath.Substring(0, index);
                    }
                    else
                    {
                        // Any other name before the pipe is the object itself. Only the trailing
                        // pipe is dropped, and its Attributes collection becomes the target:
                        // "\\S\D\E|" imports into E's Attributes.
                        objectPath = objectPath.Substring(0, objectPath.Length - 1);
                        subObjectPath = "Attributes";
                    }
                }

                AFObject element = AFObject.FindObject(objectPath);
                bool elementCreated = false;
                // Creation is tried only when the object is missing, a system was found, the path
                // is absolute, and creating is allowed.
                if (element == null &&
                    system != null &&
                    objectPath.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase) &&
                    appArgs.AllowCreate.Value)
                {
                    // The path might be for a AFDatabase that does not yet exist so we would have to create the AFDatabase
                    // However we can only create it if the full path did not exist; otherwise if there is a sub objects we will fail below with object not found
                    // We also don't want to create it if there is a sub path as well
                    int slashBeforeDatabase = objectPath.IndexOf('\\', 2 /*skip over the first two slashes*/);
                    // For "\\S\NewDb": the slash at index 3 is not the last character, and no
                    // slash follows it, so database "NewDb" is created. "\\S\Db\Elem" has another
                    // slash and is not created.
                    if (slashBeforeDatabase > 0 && slashBeforeDatabase < objectPath.Length - 1 /*not last character*/ &&
                        objectPath.IndexOf('\\', slashBeforeDatabase + 1) < 0 /*could be another slash here but then the path does not doesn't contain a child*/)
                    {
                        string databaseName = objectPath.Substring(slashBeforeDatabase + 1);
                        element = system.Databases.Add(databaseName);
                        // Recorded so that the import mode below leaves out AllowUpdate for a
                        // database that was just made.
                        elementCreated = true;
                    }
                }

                // Covers both a path that was not found and a found object with no owning
                // PISystem.
                if (element == null || element.PISystem == null)
                {
                    throw new InvalidOperationException(
                        string.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_NO_OBJECT_FOUND, objectPath));
                }

                object subObject = null;
                if (!string.IsNullOrEmpty(subObjectPath))
                {
                    try
                    {
                        // Case-insensitive lookup of a public instance property by name, so
                        // "attributes" matches Attributes. An unknown name leaves propertyInfo
                        // null, which leads to the null check below.
                        PropertyInfo propertyInfo = element.GetType().GetProperty(subObjectPath, BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty | BindingFlags.IgnoreCase);

                        if (propertyInfo != null)
                        {
                            subObject = propertyInfo.GetValue(element, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while reading the property is wrapped as object-not-found,
                        // using the original path argument rather than the trimmed one.
                        throw new InvalidOperationException(
                            string.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_NO_OBJECT_FOUND, appArgs.Path.Value), ex);
                    }
                    if (subObject == null)
                    {
                        throw new InvalidOperationException(
                            string.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_NO_OBJECT_FOUND, appArgs.Path.Value));
                    }
                }

                // From here on, the system that owns the found object is used for settings and the
                // import, not the one chosen from the path.
                system = element.PISystem;

                system.EventsEnabled = false;

                // Determine the import mode to use based on the arguments and on what is being imported to.
                PIImportMode importMode;
                // With the defaults (both true, no new database) the mode is create plus update.
                // After creating a database, only AllowCreate is used. If both flags are false,
                // the import is refused.
                if (appArgs.AllowCreate.Value && appArgs.AllowUpdate.Value && !elementCreated)
                {
                    importMode = PIImportMode.AllowCreate | PIImportMode.AllowUpdate;
                }
                else if (appArgs.AllowCreate.Value)
                {
                    importMode = PIImportMode.AllowCreate;
                }
                else if (appArgs.AllowUpdate.Value)
                {
                    importMode = PIImportMode.AllowUpdate;
                }
                else
                {
                    throw new InvalidOperationException(
                        string.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_MUST_ALLOW_CREATE_OR_UPDATE, objectPath));
                }

                // Each set option below adds one more flag to the mode given to ImportXml.
                if (appArgs.AutoCheckIn.Value)
                {
                    importMode |= PIImportMode.AutoCheckIn;
                }

                if (appArgs.CreateCategories.Value)
                {
                    importMode |= PIImportMode.CreateCategories;
                }

                if (appArgs.CreateUpdatePI.Value)
                {
                    importMode |= PIImportMode.CreateConfig;
                }

                if (appArgs.PreserveUniqueIDs.Value)
                {
                    importMode |= PIImportMode.PreserveUniqueIDs;
                }

                if (appArgs.GenerateUniqueNames.Value)
                {
                    importMode |= PIImportMode.GenerateUniqueNames;
                }

                if (appArgs.Paste.Value)
                {
                    importMode |= PIImportMode.PasteOperation;
                }

                if (appArgs.DisableNewAnalysesAndNotifications.Value)
                {
                    importMode |= PIImportMode.DisableNewAnalysesAndNotifications;
                }

                // Load the XML
                if (appArgs.File.HasValue)
                {
                    StreamReader reader = new StreamReader(appArgs.File.Value);
                    // XmlResolver is null, so the reader does not fetch external resources
                    // referenced by the XML.
                    xmlReader = new XmlTextReader(reader) { XmlResolver = null };
                    // Kept so that the finally block can close the underlying file stream as well
                    // as the reader.
                    sourceStream = reader.BaseStream;
                }
                else
                {
                    sourceStream = Console.OpenStandardInput();
                    xmlReader = XmlReader.Create(Console.OpenStandardInput());
                }

                EventHandler<AFProgressEventArgs> progressEventHandler = null;
                progressEventHandler = new EventHandler<AFProgressEventArgs>(ProgressEventHandler);

                // Turned off only when asked for; otherwise the system's current setting is left
                // as it is.
                if (appArgs.DisableConfigStringValidation.Value)
                {
                    system.ConfigStringValidationEnabled = false;
                }

                // A sub-object found through reflection, such as an Attributes collection, is the
                // import target in place of the element.
                if (subObject != null)
                {
                    system.ImportXml(subObject, importMode, xmlReader, progressEventHandler);
                }
                else
                {
                    system.ImportXml(element, importMode, xmlReader, progressEventHandler);
                }

                // Only a database target gets ApplyChanges after the import; other targets rely on
                // the import mode, for example AutoCheckIn.
                AFDatabase database = element as AFDatabase;
                if (database != null)
                {
                    database.ApplyChanges();
                }
            }
            catch (OperationCanceledException)
            {
                // Exit silently if the operation is canceled
                return retVal = -1;
            }
            catch (Exception ex)
            {
                CommandLineParser.DisplayError(ex);
                // Logged so that the finally block can repeat it in the error summary, unless
                // Silent is set.
                errors.AppendLine(ex.Message);
                return retVal = -1;
            }
            finally
            {
                // Runs on every exit path after parsing, including early returns, so the input is
                // always released when it was opened.
                if (xmlReader != null) xmlReader.Close();
                if (sourceStream != null) sourceStream.Close();

                // We can print error summary only if available. we should not write if doing silent.
                // When Silent parameter is on, do not print summary
                if ((errors.Length > 0) && (!appArgs.Silent.Value))
                {
                    // In Summary mode the progress line was written with "\r" and no newline, so a
                    // newline ends it before the summary is printed.
                    if (appArgs.Summary.Value)
                    {
                        Console.WriteLine();
                    }
                    ConsoleColor prevColor1 = Console.ForegroundColor;
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine(Properties.Resources.MSG_ERROR_SUMMARY);
                    // The heading goes to standard output and the collected errors go to standard
                    // error, both while the console color is red.
                    Console.Error.Write(errors.ToString());
                    Console.ForegroundColor = prevColor1;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Called by ImportXml for each progress report. It prints the report according to the
        /// Silent and Summary options, records errors, and sets Cancel and CancelNext to decide
        /// whether the import goes on after a continuable error.
        /// </summary>
        static void ProgressEventHandler(Object sender, AFProgressEventArgs args)
        {
            if (appArgs.Silent.Value)
            {
                // In Silent mode nobody can be asked, so any policy other than Yes, including
                // Prompt, cancels at a continuable error.
                if (args.Status == AFProgressStatus.HasError && args.CanContinue)
                {
                    args.Cancel = mContinueOnError != ContinueOnErrorEnum.Yes;
                    args.CancelNext = mContinueOnError != ContinueOnErrorEnum.Yes;
                }

                // Silent mode prints a report only when it is being canceled. It adds nothing to
                // the error log, which is not printed in Silent mode anyway.
                if (args.Cancel)
                {
                    CommandLineParser.WriteLine(ConsoleColor.Red, args.ToString());
                }
            }
            else
            {
                if (appArgs.Summary.Value)
                {
                    // The carriage return rewrites the same console line, so the count of
                    // completed operations updates in place.
                    Console.Write("\r");
                    Console.Write(Properties.Resources.MSG_SUMMARY, args.OperationsCompleted);
                    if (args.Status == AFProgressStatus.HasError)
                    {
                        // Ends the in-place count line first, so the error text starts on its own
                        // line.
                        Console.WriteLine();
                        CommandLineParser.WriteLine(ConsoleColor.Red, args.ToString());
                        errors.AppendLine(args.ToString());
                    }
                }
                else
                {
                    if (args.Status == AFProgressStatus.HasError)
                    {
                        CommandLineParser.WriteLine(ConsoleColor.Red, args.ToString());
                        errors.AppendLine(args.ToString());
                    }
                    else
                    {
                        CommandLineParser.WriteLine(string.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_PROGRESS, args.OperationsCompleted, args.ToString()));
                    }
                }

                // Canceled reports are handled here too, so a cancellation that can be continued
                // is also subject to the policy and the prompt.
                if ((args.Status == AFProgressStatus.HasError || args.Status == AFProgressStatus.Canceled) && args.CanContinue)
                {
                    if (mContinueOnError == ContinueOnErrorEnum.Prompt)
                    {
                        string response = null;
                        // Asks again until it gets a usable answer or reaches the end of input.
                        while (response == null)
                        {
                            Console.Write(Properties.Resources.MSG_CONTINUE_ON_ERROR, Properties.Resources.LABEL_PROMPT_YES_SINGLE_CHARACTER, Properties.Resources.LABEL_PROMPT_NO_SINGLE_CHARACTER);
                            response = Console.ReadLine();
                            // A null answer means standard input has ended, for example when the
                            // XML was piped in through standard input.
                            if (response == null)
                            {
                                // No answer can be read, so this behaves like No.
                                mContinueOnError = ContinueOnErrorEnum.No;
                                break;
                            }
                            if (response.StartsWith(Properties.Resources.LABEL_PROMPT_YES_SINGLE_CHARACTER, StringComparison.CurrentCultureIgnoreCase) ||
                                response.StartsWith("1", StringComparison.CurrentCultureIgnoreCase))
                            {
                                // Yes continues this time only, and keeps the policy at Prompt so
                                // the next error asks again.
                                mContinueOnError = ContinueOnErrorEnum.Prompt;
                            }
                            else if (response.StartsWith(Properties.Resources.LABEL_PROMPT_NO_SINGLE_CHARACTER, StringComparison.CurrentCultureIgnoreCase) ||
                                response.StartsWith("0", StringComparison.CurrentCultureIgnoreCase))
                            {
                                mContinueOnError = ContinueOnErrorEnum.No;
                            }
                            else if (response.StartsWith(Properties.Resources.LABEL_PROMPT_ALWAYS_SINGLE_CHARACTER, StringComparison.CurrentCultureIgnoreCase) ||
                                response.StartsWith("-", StringComparison.CurrentCultureIgnoreCase))
                            {
                                mContinueOnError = ContinueOnErrorEnum.Yes;
                            }
                            else
                            {
                                // An unrecognized answer is cleared so the loop asks again.
                                response = null;
                            }
                        }
                    }

                    // Prompt reaching this point means the answer was yes, so only No cancels the
                    // current and the next operations.
                    if (mContinueOnError == ContinueOnErrorEnum.No)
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
