/*
 * Adds, edits, removes and lists PI Systems in the PISystems collection from the command line.
 * Main parses the options into the static AppArguments holder. It then picks either the default
 * PISystem or the one given by the name option, adding it when missing unless removal was asked.
 * Next it either removes that system or applies each supplied connection setting, the default
 * choice and alias changes. With the list flag it then prints every system and its aliases through
 * the culture-aware WriteLine helper, and any exception becomes exit code -1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security.Principal;
using System.Text;
using OSIsoft.AF;
using OSIsoft.AF.SetPISystem.Properties;
using OSIsoft.CommandLine;
using System.Globalization;

namespace OSIsoft.AF.SetPISystem
{
    internal class SetPISystem
    {
        /// <summary>
        /// Passed to CommandLineParser.Parse and read afterwards; each field's HasValue or IsSet
        /// tells Main whether that option was given.
        /// </summary>
        private static AppArguments appArgs = new AppArguments();

        private static int Main(string[] args)
        {
            // A parse failure exits with -1 before any PI System is touched.
            if (!CommandLineParser.Parse(Resources.MSG_CAPTION, args, appArgs))
            {
                return -1;
            }

            // Checked before any other work, so a version request never changes or lists systems.
            if (appArgs.Version.IsSet)
            {
                CommandLineParser.PrintVersion(Resources.MSG_CAPTION);
                return 0;
            }

            int ret = 0;
            try
            {
                PISystems systems = new PISystems();
                // Without a name option every later step acts on the default system, so the remove
                // flag alone removes the default system.
                PISystem system = systems.DefaultPISystem;
				
                if (appArgs.Name.HasValue)
                {
                    system = systems[appArgs.Name.Value];
                    // An unknown name combined with the remove flag leaves system null, so nothing
                    // is removed, nothing is reported and the exit code stays 0.
                    if (system == null && appArgs.Remove.IsSet == false)
                    {
                        system = systems.Add(appArgs.Name.Value);
                    }
                }

                if (system != null)
                {
                    if (appArgs.Remove.IsSet)
                    {
                        systems.Remove(system);
                    }
                    else
                    {
                        // Each setting is applied only when supplied, so omitted options keep the
                        // system's current values.
                        if (appArgs.Host.HasValue)
                            system.ConnectionInfo.Host = appArgs.Host.Value;
                        if (appArgs.Protocol.HasValue)
                            system.ConnectionInfo.Protocol = appArgs.Protocol.Value;
                        if (appArgs.Port.HasValue)
                            system.ConnectionInfo.Port = appArgs.Port.Value;
                        // The option is whole seconds, for example 30 becomes a TimeSpan of
                        // 00:00:30.
                        if (appArgs.Timeout.HasValue)
                            system.ConnectionInfo.TimeOut = TimeSpan.FromSeconds(appArgs.Timeout.Value);
                        if (appArgs.AccountName.HasValue)
                            system.ConnectionInfo.AccountName = appArgs.AccountName.Value;
                        // Done before any listing, so the default marker printed below already
                        // reflects this change.
                        if (appArgs.DefaultPISystem.IsSet)
                            systems.DefaultPISystem = system;
                        // The add runs before the remove, so an alias given to both options is
                        // added first and then removed.
                        if (appArgs.AddAlias.HasValue)
                            system.AliasNames.Add(appArgs.AddAlias.Value);
                        if (appArgs.RemoveAlias.HasValue)
                            system.AliasNames.Remove(appArgs.RemoveAlias.Value);
                        // Skipped under the list flag because the listing prints this system again
                        // with all the others; Silent.Value stays false unless the switch was
                        // given.
                        if (!appArgs.Silent.Value && !appArgs.List.IsSet)
                            WriteLine(Resources.FMT_Listing, system.ConnectionInfo, system == systems.DefaultPISystem, system.ID);
                    }
                }

                if (appArgs.List.IsSet)
                {
                    // Lists every system, not only the one selected or edited above.
                    foreach (PISystem sys in systems)
                    {
                        WriteLine(Resources.FMT_Listing, sys.ConnectionInfo, sys == systems.DefaultPISystem, sys.ID);

                        IList<string> aliasNames = sys.AliasNames;
                        // Write alias list
                        if (aliasNames != null && aliasNames.Count > 0)
                        {
                            // The flag puts ", " only between names, for example "a, b, c" with no
                            // leading or trailing separator.
                            bool first = true;
                            StringBuilder aliasList = new StringBuilder();
                            foreach (string aliasName in aliasNames)
                            {
                                if (first == false)
                                {
                                    aliasList.Append(", ");
                                }
                                else
                                {
                                    first = false;
                                }
                                aliasList.Append(aliasName);
                            }
                            WriteLine(Resources.FMT_AliasList, aliasList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from parsing-time objects or the AF calls are shown here and end the run
                // with -1.
                CommandLineParser.DisplayError(ex);
                return ret = -1;
            }

            return ret;
        }

        private static void WriteLine(string format, params object[] args)
        {
            // Formats with the current culture first, so every line reaches
            // CommandLineParser.WriteLine as a finished string.
            CommandLineParser.WriteLine(string.Format(CultureInfo.CurrentCulture, format, args));
        }

        /// <summary>
        /// NoDefaultValue on these options makes GetHelpDefaultValue return null, so help shows no
        /// default for them.
        /// </summary>
        private class AppArguments
        {
            public StringArgument Name = new StringArgument {
                LongName = NonTranslatable.LONGNAME_NAME,
                HelpText = Resources.HELPTEXT_Name,
                NoDefaultValue = true
            };

            public StringArgument Host = new StringArgument
            {
                LongName = NonTranslatable.LONGNAME_HOST,
                HelpText = Resources.HELPTEXT_Host,
                NoDefaultValue = true
            };

            public EnumArgument<AFConnectionProtocol> Protocol = new EnumArgument<AFConnectionProtocol>
            {
                LongName = NonTranslatable.LONGNAME_PROTOCOL,
                ShortName = NonTranslatable.SHORTNAME_PROTOCOL,
                HelpText = Resources.HELPTEXT_Protocol,

                NoDefaultValue = true
            };

            public IntegerArgument Port = new IntegerArgument
            {
                LongName = NonTranslatable.LONGNAME_PORT,
                HelpText = Resources.HELPTEXT_Port,
                NoDefaultValue = true
            };

            public IntegerArgument Timeout = new IntegerArgument
            {
                LongName = NonTranslatable.LONGNAME_TIMEOUT,
                HelpText = Resources.HELPTEXT_Timeout,
                NoDefaultValue = true
            };

            public StringArgument AccountName = new StringArgument
            {
                LongName = NonTranslatable.LONGNAME_ACCOUNTNAME,
                HelpText = Resources.HELPTEXT_AccountName,
                NoDefaultValue = true
            };

            public FlagArgument DefaultPISystem = new FlagArgument
            {
                LongName = NonTranslatable.LONGNAME_DEFAULTPISYSTEM,
                HelpText = Resources.HELPTEXT_DefaultPISystem,
                NoDefaultValue = true
            };

            /// <summary>
            /// Besides removing, this flag stops Main from creating a missing named system.
            /// </summary>
            public FlagArgument Remove = new FlagArgument
            {
                LongName = NonTranslatable.LONGNAME_REMOVE,
                HelpText = Resources.HELPTEXT_Remove,
                NoDefaultValue = true
            };

            public StringArgument AddAlias = new StringArgument
            {
                LongName = NonTranslatable.LONGNAME_ADDALIAS,
                ShortName = NonTranslatable.SHORTNAME_ADDALIAS,
                HelpText = Resources.HELPTEXT_AddAlias, 
                NoDefaultValue = true
            };

            public StringArgument RemoveAlias = new StringArgument
            {
                LongName = NonTranslatable.LONGNAME_REMOVEALIAS,
                ShortName = NonTranslatable.SHORTNAME_REMOVEALIAS,
                HelpText = Resources.HELPTEXT_RemoveAlias, 
                NoDefaultValue = true
            };

            /// <summary>
            /// A bare switch sets Value to true because SetValue treats a null or empty string as
            /// true; any other text goes through Convert.ToBoolean.
            /// </summary>
            public BooleanArgument Silent = new BooleanArgument
            {
                LongName = NonTranslatable.LONGNAME_SILENT,
                HelpText = Resources.HELPTEXT_Silent,
                NoDefaultValue = true
            };

            public FlagArgument List = new FlagArgument
            {
                LongName = NonTranslatable.LONGNAME_LIST,
                HelpText = Resources.HELPTEXT_List,
                NoDefaultValue = true
            };

            /// <summary>
            /// Unlike the other options it sets OverrideRequiredArgs, which lets Validate skip the
            /// required-argument check.
            /// </summary>
            public FlagArgument Version = new FlagArgument
            {
                LongName = NonTranslatable.LONGNAME_VERSION,
                HelpText = Resources.HELPTEXT_Version,
                OverrideRequiredArgs = true
            };
        }
    }
}
