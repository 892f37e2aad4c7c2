/*
 * Reads process-wide tracing settings from an XML file in PISystem.CommonApplicationDataPath,
 * writing a default file first if none exists. Load walks the file's nodes and sends each
 * TraceSwitch element to ReadTraceSwitch, which sets AFTrace's level. Each Listener element goes
 * to ReadListener, which builds a TraceListener by reflection and registers it with
 * AFTrace.AddListener. A failure while creating or reading the file is written to
 * System.Diagnostics.Trace and ends loading, while a failure inside a single listener entry only
 * skips that entry.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Principal;
using System.Xml;
using OSIsoft.AF.Data;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Diagnostics
{
    internal static class AFTraceConfigSettings
    {
        public static void Load()
        {
            try
            {
                string configFile = ConfigFile;
                if (!File.Exists(configFile))
                {
                    CreateDefault();
                }
                
                // Checked again so reading only starts once the file is present.
                if (File.Exists(configFile))
                {
                    using (XmlReader reader = XmlReader.Create(configFile))
                    {
                        reader.MoveToContent();
                        while (reader.Read())
                        {
                            if (reader.IsStartElement(TraceSwitchKeyName)) { ReadTraceSwitch(reader); }
                            else if (reader.IsStartElement(ListenerKeyName)) { ReadListener(reader); }                            
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
        }
 
        /// <summary>
        /// The default file has a Configuration root holding a comment that lists every
        /// AFTraceSwitchLevel name and a TraceSwitch element set to Error, Warning and Information.
        /// It also holds two example Listener elements written only as comments, so no listener is
        /// active by default.
        /// </summary>
        private static void CreateDefault()
        {            
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            writerSettings.Indent = true;
            writerSettings.CloseOutput = true;

            using (XmlWriter writer = XmlWriter.Create(ConfigFile, writerSettings))
            {
                writer.WriteStartElement("Configuration");
                
                // defaults
                string comment = string.Empty;
                AFTraceSwitchLevel defaultTraceLevel = AFTraceSwitchLevel.Error | AFTraceSwitchLevel.Warning | AFTraceSwitchLevel.Information;
                string[] traceLevels = Enum.GetNames(typeof(AFTraceSwitchLevel));
                foreach (string traceLevel in traceLevels)
                {
                    // Each name is followed by the separator, so the list ends with one too.
                    comment += traceLevel + NonTranslatable.FMT_CommaSeparator;
                }
                writer.WriteComment(comment);
                writer.WriteElementString(TraceSwitchKeyName, defaultTraceLevel.ToString());

                comment = AFObject.InvariantCultureFormat("<{0} name=\"AFSDKEventLog\" type=\"{1}\" initializeData=\"AFSDK\" />", ListenerKeyName, typeof(EventLogTraceListener).AssemblyQualifiedName);
                writer.WriteComment(comment);
                
                comment = AFObject.InvariantCultureFormat("<{0} name=\"PIMessageLog\" type=\"OSIsoft.AF.Diagnostics.PIMessageLogTraceListener, OSIsoft.PIMessageLogTraceListener, Version=2.0.0.0, Culture=neutral, PublicKeyToken=6238be57836698e6\" />", ListenerKeyName);
                writer.WriteComment(comment);

                writer.WriteEndElement();
            }
        }

        // keys
        private const string ConfigFileName = "AFTrace4.config";
        private const string TraceSwitchKeyName = "TraceSwitch";
        private const string ListenerKeyName = "Listener";

        private static string ConfigFile
        {
            get
            {
                return System.IO.Path.Combine(PISystem.CommonApplicationDataPath, ConfigFileName);
            }
        }

        /// <summary>
        /// Empty element text sets the level to None. Enum.Parse ignores case and accepts
        /// comma-separated names such as "Error, Warning"; an unknown name throws, and Load's catch
        /// then stops reading the rest of the file.
        /// </summary>
        private static void ReadTraceSwitch(XmlReader reader)
        {
            // trace switch is a custom extension for process-wide tracing
            // if configured, the setting will override whatever was previously set
            AFTraceSwitchLevel level = AFTrace.TraceLevel;
            string s = reader.ReadString();
            if (string.IsNullOrEmpty(s))
            {
                AFTrace.SetTraceLevel(AFTraceSwitchLevel.None);
            }
            else
            {
                AFTrace.SetTraceLevel((AFTraceSwitchLevel)Enum.Parse(typeof(AFTraceSwitchLevel), s, true));
            }
        }

        private static void ReadListener(XmlReader reader)
        {
            try
            {
                string name = reader.GetAttribute("name");
                string type = reader.GetAttribute("type");
                string initializeData = reader.GetAttribute("initializeData");                                
                string indentLevel = reader.GetAttribute("indentLevel");
                string indentSize = reader.GetAttribute("indentSize");
                string traceOutputOptions = reader.GetAttribute("traceOutputOptions");
                
                // need to have a type to resolve the proper trace listener
                if (!string.IsNullOrEmpty(type))
                {
                    // With these flags, Type.GetType ignores case and returns null instead of
                    // throwing for an unknown type name, so an unresolved type skips the entry.
                    Type traceListenerType = Type.GetType(type, false, true);
                    if (traceListenerType != null)
                    {
                        TraceListener listener;
                        // When present, initializeData is passed as the single constructor
                        // argument, for example "AFSDK" for an EventLogTraceListener; otherwise
                        // the parameterless constructor is used.
                        if (string.IsNullOrEmpty(initializeData))
                        {
                            listener = Activator.CreateInstance(traceListenerType) as TraceListener;
                        }
                        else
                        {
                            listener = Activator.CreateInstance(traceListenerType, new object[] { initializeData }) as TraceListener;
                        }

                        // A type that is not a TraceListener yields null from the cast and is
                        // skipped.
                        if (listener != null)
                        {
                            // set the identifying name
                            if (!string.IsNullOrEmpty(name))
                            {
                                listener.Name = name;
                            }

                            // set any indent settings
                            if (!string.IsNullOrEmpty(indentLevel))
                            {
                                // Numbers are parsed with the invariant culture; a bad value
                                // throws, and the empty catch drops the whole entry.
                                listener.IndentLevel = Convert.ToInt32(indentLevel, CultureInfo.InvariantCulture);
                            }
                            if (!string.IsNullOrEmpty(indentSize))
                            {
                                listener.IndentSize = Convert.ToInt32(indentSize, CultureInfo.InvariantCulture);
                            }

                            // set any output settings
                            if (!string.IsNullOrEmpty(traceOutputOptions))
                            {
                                // Enum.Parse accepts several comma-separated TraceOptions names,
                                // ignoring case.
                                listener.TraceOutputOptions = (TraceOptions)Enum.Parse(typeof(System.Diagnostics.TraceOptions), traceOutputOptions, true);
                            }

                            AFTrace.AddListener(listener);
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
