/*
 * Command-line tool that applies one of three data-reference maintenance operations to every
 * attribute under a PI System or AF database: create configuration, repair, or swap one PI server
 * name for another. With the list flag it only prints the attribute and attribute-template paths
 * the chosen operation would touch. Main parses arguments into the static AppArguments, then
 * resolves the root object and picks the operation and an optional event-frame time range. It then
 * either dispatches to the AFDataReference bulk methods with ProgressEventHandler as callback, or
 * calls the List helpers. Those helpers walk elements and event frames, flatten nested attributes
 * or templates recursively, and count what they print.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.EventFrame;
using OSIsoft.CommandLine;
using AFUpdatePlugInConfigurations.Properties;

namespace AFUpdatePlugInConfigurations
{
    [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", Justification = "Conditional Compilation")]
    internal class AFUpdatePlugInConfigurations
    {
        /// <summary>
        /// Argument definitions filled by CommandLineParser.Parse; Main reads each field's Value,
        /// and for EventFrames also its end-time flag and UTC start and end times, after a
        /// successful parse.
        /// </summary>
        private class AppArguments
        {
            public StringArgument Root = new StringArgument
            {
                LongName = NonTranslatable.PARAM_LONGNAME_ROOT,
                ShortName = NonTranslatable.PARAM_SHORTNAME_ROOT,
                HelpText = Resources.PARAM_HELPTEXT_ROOT
            };
            public StringArgument ReplacePIServer = new StringArgument
            {
                LongName = NonTranslatable.PARAM_LONGNAME_REPLACEPISERVER,
                ShortName = NonTranslatable.PARAM_SHORTNAME_REPLACEPISERVER,
                HelpText = Resources.PARAM_HELPTEXT_REPLACEPISERVER
            };
            public BooleanArgument Repair = new BooleanArgument
            {
                LongName = NonTranslatable.PARAM_LONGNAME_REPAIR,
                ShortName = NonTranslatable.PARAM_SHORTNAME_REPAIR,
                HelpText = Resources.PARAM_HELPTEXT_REPAIR
            };
            public BooleanArgument CreateConfig = new BooleanArgument
            {
                LongName = NonTranslatable.PARAM_LONGNAME_CREATECONFIG,
                ShortName = NonTranslatable.PARAM_SHORTNAME_CREATECONFIG,
                HelpText = Resources.PARAM_HELPTEXT_CREATECONFIG
            };
            public BooleanArgument List = new BooleanArgument
            {
                LongName = NonTranslatable.PARAM_LONGNAME_LIST,
                ShortName = NonTranslatable.PARAM_SHORTNAME_LIST,
                HelpText = Resources.PARAM_HELPTEXT_LIST
            };
            public AFTimeRangeArgument EventFrames = new AFTimeRangeArgument
            {
                LongName = NonTranslatable.PARAM_LONGNAME_EVENTFRAMES,
                ShortName = NonTranslatable.PARAM_SHORTNAME_EVENTFRAMES,
                HelpText = Resources.PARAM_HELPTEXT_EVENTFRAMES
            };
        }
        /// <summary>
        /// Operation picked in Main; when several flags are given, Repair takes precedence over
        /// ReplacePIServer, which takes precedence over CreateConfig.
        /// </summary>
        private enum AFOperation
        {
            CreateConfig,
            Repair,
            ReplacePIServer
        };

        /// <summary>
        /// Passed to PISystems.SetApplicationIdentity before any server work starts.
        /// </summary>
        private const string s_appGuid = "59b2bd98-5bfb-4c8a-8eec-bd6fcdd496d3";

        /// <summary>
        /// Shared static state, filled in place by CommandLineParser.Parse and read only by Main.
        /// </summary>
        static AppArguments appArgs = new AppArguments();

        static void Main(string[] args)
        {
            try
            {
                PISystems systems = new PISystems();
                // Repair stays in effect when no operation flag is given.
                AFOperation oper = AFOperation.Repair;
                AFObject root = null;
                string[] servernames = null;
                // The full DateTime span serves as a placeholder; it is replaced only when an
                // event-frame range is supplied, and the times are only read when
                // includeEventFrames is true.
                DateTime utcEventFramesStartTime = DateTime.MinValue;
                DateTime utcEventFramesEndTime = DateTime.MaxValue;
                bool includeEventFrames = false;

                systems.SetApplicationIdentity(s_appGuid);

                // If Parse returns false, none of the work below runs and Main simply ends.
                if (CommandLineParser.Parse(Resources.MSG_CAPTION, args, appArgs))
                {
                    if (!string.IsNullOrEmpty(appArgs.Root.Value))
                    {
                        // The root is looked up by path; a path that resolves to nothing is
                        // reported, and the default database of the default PI System is used
                        // instead.
                        root = AFObject.FindObject(appArgs.Root.Value);
                        if (root == null)
                        {
                            Console.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.MSG_UNKNOWN_ROOT, appArgs.Root.Value));
                            root = systems.DefaultPISystem.Databases.DefaultDatabase;
                        }
                    }
                    else
                    {
                        // With no root argument, the same message is printed with the empty value
                        // and the default database is used.
                        Console.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.MSG_UNKNOWN_ROOT, appArgs.Root.Value));
                        root = systems.DefaultPISystem.Databases.DefaultDatabase;

                    }

                    if (!string.IsNullOrEmpty(appArgs.EventFrames.Value))
                    {
                        // A range without an end time is rejected, and the program stops before
                        // any operation or listing runs.
                        if (!appArgs.EventFrames.HasEndTime)
                        {
                            Console.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.ERR_INVALID_EF_TIMESTAMPS));
                            return;
                        }
                        else
                        {
                            includeEventFrames = true;
                            // Both bounds are taken in UTC from the argument and reused for
                            // listing and for the event-frame passes.
                            utcEventFramesStartTime = appArgs.EventFrames.UtcStartTime;
                            utcEventFramesEndTime = appArgs.EventFrames.UtcEndTime;
                        }
                    }

                    if (appArgs.Repair.Value)
                    {
                        oper = AFOperation.Repair;
                    }
                    else if (!string.IsNullOrEmpty(appArgs.ReplacePIServer.Value)) 
                    {
                        oper = AFOperation.ReplacePIServer;
                        // Expects two names separated by ';'. Example: 'S1;S2' gives [S1, S2];
                        // 'S1' gives one entry and is rejected; ';S2' has an empty first name and
                        // is rejected; entries after the second are ignored.
                        servernames = appArgs.ReplacePIServer.Value.Split(';');
                        if (servernames.Length <= 1)
                        {
                            Console.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.ERR_INVALID_PISERVERS, appArgs.ReplacePIServer.Value, string.Empty));
                            return;
                        }
                        else if (string.IsNullOrEmpty(servernames[0]) || string.IsNullOrEmpty(servernames[1]))
                        {
                            Console.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.ERR_INVALID_PISERVERS, servernames[0], servernames[1]));
                            return;
                        }
                    }
                    else if (appArgs.CreateConfig.Value)
                    {
                        oper = AFOperation.CreateConfig;
                    }
                    else
                    {
                        // No operation flag was given, so a notice is printed and the Repair
                        // default stays.
                        Console.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.MSG_DEFAULT_REPAIR));
                    }

                    // List mode prints paths and counts without calling the AFDataReference update
                    // methods; roots that are neither a PI System nor a database produce no
                    // listing.
                    if (appArgs.List.Value)
                    {
                        int numAttributesSupported = 0;
                        int numAttributeTemplatesSupported = 0;
                        if (root is PISystem)
                        {
                            // For a PI System root, each database is listed separately with its
                            // own counts.
                            foreach(AFDatabase db in ((PISystem)root).Databases)
                            {
                                Console.WriteLine(string.Format(CultureInfo.CurrentCulture, "{0}:", db.Name));
                                // Attribute templates are scanned only for server replacement, and
                                // are matched against servernames[0].
                                if (oper == AFOperation.ReplacePIServer)
                                {
                                    numAttributeTemplatesSupported = ListSupportedAttributeTemplates(FindAttributeTemplates(db), includeEventFrames, servernames[0]);
                                    Console.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.MSG_NUM_OPERATIONS_ATTRIBUTE_TEMPLATES, numAttributeTemplatesSupported));
                                }
                                // servernames is null unless the operation is ReplacePIServer, and
                                // only that branch of the helper reads it.
                                numAttributesSupported = ListSupportedAttributes(db, oper, includeEventFrames, servernames, utcEventFramesStartTime, utcEventFramesEndTime);
                                Console.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.MSG_NUM_OPERATIONS_ATTRIBUTES, numAttributesSupported));
                            }
                        }
                        else if (root is AFDatabase)
                        {
                            Console.WriteLine(string.Format(CultureInfo.CurrentCulture, "{0}:", ((AFDatabase)root).Name));
                            if (oper == AFOperation.ReplacePIServer)
                            {
                                numAttributeTemplatesSupported = ListSupportedAttributeTemplates(FindAttributeTemplates((AFDatabase)root), includeEventFrames, servernames[0]);
                                Console.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.MSG_NUM_OPERATIONS_ATTRIBUTE_TEMPLATES, numAttributeTemplatesSupported));
                            }
                            numAttributesSupported = ListSupportedAttributes((AFDatabase)root, oper, includeEventFrames, servernames, utcEventFramesStartTime, utcEventFramesEndTime);
                            Console.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.MSG_NUM_OPERATIONS_ATTRIBUTES, numAttributesSupported));
                        }
                    }
                    else
                    {
                        // Update mode runs the attribute pass first. Then, if a range was given,
                        // it runs the event-frame pass for the same operation over that range.
                        // Both passes report through ProgressEventHandler.
                        if (root is PISystem)
                        {
                            if (oper == AFOperation.CreateConfig)
                            {
                                AFDataReference.CreateConfig((PISystem)root, ProgressEventHandler);
                            }
                            else if (oper == AFOperation.Repair)
                            {
                                AFDataReference.Repair((PISystem)root, ProgressEventHandler);
                            }
                            else if (oper == AFOperation.ReplacePIServer)
                            {
                                // The list helpers compare servernames[0] with each stored server
                                // name, so it is the name being replaced and servernames[1] is its
                                // replacement.
                                AFDataReference.ReplacePIServer((PISystem)root, servernames[0], servernames[1], ProgressEventHandler);
                            }
                            if (includeEventFrames)
                            {
                                if (oper == AFOperation.CreateConfig)
                                {
                                    AFDataReference.CreateConfigEventFrames((PISystem)root, utcEventFramesStartTime, utcEventFramesEndTime, ProgressEventHandler);
                                }
                                else if (oper == AFOperation.Repair)
                                {
                                    AFDataReference.RepairEventFrames((PISystem)root, utcEventFramesStartTime, utcEventFramesEndTime, ProgressEventHandler);
                                }
                                else if (oper == AFOperation.ReplacePIServer)
                                {
                                    AFDataReference.ReplacePIServerEventFrames((PISystem)root, servernames[0], servernames[1], utcEventFramesStartTime, utcEventFramesEndTime, ProgressEventHandler);
                                }
                            }
                        }
                        else if (root is AFDatabase)
                        {
                            if (oper == AFOperation.CreateConfig)
                            {
                                AFDataReference.CreateConfig((AFDatabase)root, ProgressEventHandler);
                            }
                            else if (oper == AFOperation.Repair)
                            {
                                AFDataReference.Repair((AFDatabase)root, ProgressEventHandler);
                            }
                            else if (oper == AFOperation.ReplacePIServer)
                            {
                                AFDataReference.ReplacePIServer((AFDatabase)root, servernames[0], servernames[1], ProgressEventHandler);
                            }
                            if (includeEventFrames)
                            {
                                if (oper == AFOperation.CreateConfig)
                                {
                                    AFDataReference.CreateConfigEventFrames((AFDatabase)root, utcEventFramesStartTime, utcEventFramesEndTime, ProgressEventHandler);
                                }
                                else if (oper == AFOperation.Repair)
                                {
                                    AFDataReference.RepairEventFrames((AFDatabase)root, utcEventFramesStartTime, utcEventFramesEndTime, ProgressEventHandler);
                                }
                                else if (oper == AFOperation.ReplacePIServer)
                                {
                                    AFDataReference.ReplacePIServerEventFrames((AFDatabase)root, servernames[0], servernames[1], utcEventFramesStartTime, utcEventFramesEndTime, ProgressEventHandler);
                                }
                            }
                        }
                        else if (root is AFElement)
                        {
                            // Element and attribute roots are refused with a message; any other
                            // object type found as root does nothing.
                            Console.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.ERR_NOT_SUPPORTED));
                        }
                        else if (root is AFAttribute)
                        {
                            Console.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.ERR_NOT_SUPPORTED));
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception ends the run with only its message printed.
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Counts and prints the attributes under every element in the database at any depth. When
        /// requested, it does the same for every event frame overlapping startTime..endTime. Each
        /// element or event frame goes to the per-element overload, and the counts are summed.
        /// </summary>
        private static int ListSupportedAttributes(AFDatabase db, AFOperation oper, bool includeEventFrames, string[] servernames, DateTime startTime, DateTime endTime)
        {
            int attributesSupported = 0;
            using (AFElementSearch elemSearch = new AFElementSearch(db, string.Empty, "AllDescendants:true"))
            {
                elemSearch.CacheTimeout = TimeSpan.FromHours(1);
                foreach (AFElement elem in elemSearch.FindObjects())
                {
                    attributesSupported += ListSupportedAttributes(elem, oper, servernames);
                }
            }
            if (includeEventFrames)
            {
                // Overlapped mode selects event frames whose time span overlaps the given range;
                // they go through the same overload as elements because the overload takes
                // AFBaseElement.
                using (AFEventFrameSearch efSearch = new AFEventFrameSearch(db, string.Empty, AFSearchMode.Overlapped, startTime, endTime, "AllDescendants:true"))
                {
                    efSearch.CacheTimeout = TimeSpan.FromHours(1);
                    foreach (AFEventFrame elem in efSearch.FindObjects())
                    {
                        attributesSupported += ListSupportedAttributes(elem, oper, servernames);
                    }
                }
            }
            return attributesSupported;
        }

        /// <summary>
        /// For each top-level attribute of the element, the attribute and all nested children are
        /// gathered into one list. That list is checked for the chosen operation, and each
        /// supported attribute's path is printed and counted.
        /// </summary>
        private static int ListSupportedAttributes(AFBaseElement elem, AFOperation oper, string[] servernames)
        {
            int attributesSupported = 0;
            AFAttributeList attributeList = new AFAttributeList();
            foreach (AFAttribute attribute in elem.Attributes)
            {
                // Reset for each top-level attribute so every hierarchy is checked once; without
                // it, earlier hierarchies would be printed and counted again.
                attributeList.Clear();
                FindFullHiearchyOfAttributes(attributeList, attribute);
                if (oper == AFOperation.CreateConfig)
                {
                    // attributeList is reassigned to the filtered result, and the next iteration
                    // clears that list before refilling it.
                    attributeList = AFDataReference.FilterCreateConfigSupportedAttributes(attributeList);
                    foreach(AFAttribute attrib in attributeList)
                    {
                        System.Console.WriteLine(attrib.GetPath());
                        attributesSupported++;
                    }
                }
                else if (oper == AFOperation.Repair)
                {
                    // The whole hierarchy is resolved in bulk with GetPIPoint and GetValue before
                    // each attribute is tested with IsRepairSupported.
                    attributeList.GetPIPoint();
                    attributeList.GetValue();
                    foreach (AFAttribute attrib in attributeList)
                    {
                        if (AFDataReference.IsRepairSupported(attrib))
                        {
                            System.Console.WriteLine(attrib.GetPath());
                            attributesSupported++;
                        }
                    }
                }
                else if (oper == AFOperation.ReplacePIServer)
                {
                    foreach (AFAttribute attrib in attributeList)
                    {
                        if (AFDataReference.IsReplacePIServerSupported(attrib))
                        {
                            string drstr = attrib.DataReference.ConfigStringStored;
                            // Reads the server from a config string shaped like a UNC path.
                            // Example: \\S1?x\tag splits on backslash into '', '', 'S1?x', 'tag'.
                            // dr[2] split on '?' gives 'S1', which is compared case-insensitively
                            // with servernames[0]. Strings with fewer than three parts are
                            // skipped.
                            string[] dr = drstr.Split('\\');
                            if (dr.Length >= 3)
                            {
                                string[] server = dr[2].Split('?');
                                if (string.Equals(server[0], servernames[0], StringComparison.OrdinalIgnoreCase))
                                {
                                    System.Console.WriteLine(attrib.GetPath());
                                    attributesSupported++;
                                }
                            }
                        }
                    }
                }
            }

            return attributesSupported;
        }

        /// <summary>
        /// Applies the same server-name test as the ReplacePIServer branch above, but to attribute
        /// templates, and returns how many matching template paths were printed.
        /// </summary>
        private static int ListSupportedAttributeTemplates(List<AFAttributeTemplate> attribTemplateList, bool includeEventFrames, string serverName)
        {
            int attribTemplatesSupported = 0;
            foreach (AFAttributeTemplate attribtemplate in attribTemplateList)
            {
                // Every template passes when includeEventFrames is true; otherwise only templates
                // whose ElementTemplate.InstanceType is not AFEventFrame are checked.
                if (includeEventFrames || (!includeEventFrames && (attribtemplate.ElementTemplate.InstanceType != typeof(AFEventFrame))))
                {
                    if (AFDataReference.IsReplacePIServerSupported(attribtemplate))
                    {
                        string drstr = attribtemplate.DataReference.ConfigStringStored;
                        string[] dr = drstr.Split('\\');
                        if (dr.Length >= 3)
                        {
                            string[] server = dr[2].Split('?');
                            if (string.Equals(server[0], serverName, StringComparison.OrdinalIgnoreCase))
                            {
                                System.Console.WriteLine(attribtemplate.GetPath());
                                attribTemplatesSupported++;
                            }
                        }
                    }
                 }
            }

            return attribTemplatesSupported;
        }

        /// <summary>
        /// Progress callback for the AFDataReference bulk calls. Each report is prefixed with the
        /// PI System or database name, or with the sender's type name for any other sender.
        /// </summary>
        private static void ProgressEventHandler(object sender, AFProgressEventArgs args)
        {
            if (sender is PISystem)
            {
                System.Console.WriteLine(((PISystem)sender).Name + ": " + args.ToString());
            } 
            else if (sender is AFDatabase)
            {
                System.Console.WriteLine(((AFDatabase)sender).Name + ": " + args.ToString());
            }
            else
            {
                System.Console.WriteLine(sender.GetType().Name + ": " + args.ToString());
            }
        }

        /// <summary>
        /// Appends the attribute, then recursively its children, so parents come before their
        /// descendants. Example: A with child B, which has child C, appends A, B, C.
        /// </summary>
        private static void FindFullHiearchyOfAttributes(AFAttributeList attributeList, AFAttribute attribute)
        {
            attributeList.Add(attribute);
            foreach(AFAttribute a in attribute.Attributes) //need to used the queried attributes (do not use element.Attributes)
            {
                FindFullHiearchyOfAttributes(attributeList, a);
            }
        }

        /// <summary>
        /// Uses the same parent-before-children walk as FindFullHiearchyOfAttributes, but over
        /// nested attribute templates.
        /// </summary>
        private static void FindFullHiearchyOfAttributeTemplates(List<AFAttributeTemplate> attributeTemplateList, AFAttributeTemplate attribTemplate)
        {
            attributeTemplateList.Add(attribTemplate);
            foreach (AFAttributeTemplate a in attribTemplate.AttributeTemplates)
            {
                FindFullHiearchyOfAttributeTemplates(attributeTemplateList, a);
            }
        }

        /// <summary>
        /// Flattens every attribute template of every element template in the database, nested ones
        /// included, into one list for ListSupportedAttributeTemplates.
        /// </summary>
        private static List<AFAttributeTemplate> FindAttributeTemplates(AFDatabase database)
        {
            List<AFAttributeTemplate> attribTemplateList = new List<AFAttributeTemplate>();
            foreach (AFElementTemplate elemTemplate in database.ElementTemplates)
            {
                foreach (AFAttributeTemplate attribTemplate in elemTemplate.AttributeTemplates)
                {
                    FindFullHiearchyOfAttributeTemplates(attribTemplateList, attribTemplate);
                }
            }
            return attribTemplateList;
        }

    }
}
