using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using OSIsoft.Controls.Properties;
using Microsoft.Win32;
using OSIsoft.PI.Net;

namespace OSIsoft.Controls
{
    /// <summary>
    /// This class contains helper methods for parsing messages from the PI Message Logs.
    /// </summary>
    public class PIMessage
    {
        #region GetMessages

        /// <summary>
        /// This method makes a PI Message Query and returns an ObservableCollection containing result set.
        /// </summary>
        /// <param name="fromTime">The time you are querying FROM</param>
        /// <param name="toTime">The time you are querying TO</param>
        /// <param name="severity">The minimum severity to return (1=Informational, 2=Warning, 3=Error, 4=Critical)</param>
        /// <param name="maximumNumberOfMessagesToReturn">The maxiumum number of messages to return for the query.</param>
        /// <param name="piServer">The PI server you wan to connect to. If no piServer is provided it defaults to the local server.</param>
        /// <returns>An observable collection of MessageEntry objects.</returns>
        public static ObservableCollection<MessageEntry> GetMessages(DateTime fromTime, DateTime toTime,
            int severity, int maximumNumberOfMessagesToReturn, ClientChannel piServer = null)
        {
            // Query the PI Messages
            MessageQuery query = new MessageQuery(fromTime, toTime)
            {
                Severity = (MessageSeverity) severity,
                Count = maximumNumberOfMessagesToReturn,
            };
            // A null channel uses the overload without a server argument.
            IEnumerable<MessageEntry> messages = piServer == null
                ? MessageReader.Query(query)
                : MessageReader.Query(piServer, query);

            // Reverse buffers the whole query result. The collection is in the opposite order from
            // what MessageReader returns.
            return new ObservableCollection<MessageEntry>(messages.Reverse());
        }

        /// <summary>
        /// This method makes a PI Message Query and returns an ObservableCollection containing result set.
        /// </summary>
        /// <param name="fromTime">The time you are querying FROM</param>
        /// <param name="toTime">The time you are querying TO</param>
        /// <param name="maximumNumberOfMessagesToReturn">The maxiumum number of messages to return for the query.</param>
        /// <param name="piServer">The PI server you wan to connect to. If no piServer is provided it defaults to the local server.</param>
        /// <returns>An observable collection of MessageEntry objects.</returns>
        public static ObservableCollection<MessageEntry> GetMessages(DateTime fromTime, DateTime toTime, 
            int maximumNumberOfMessagesToReturn, ClientChannel piServer = null)
        {
            // Query the PI Messages
            MessageQuery query = new MessageQuery(fromTime, toTime)
            {
                Count = maximumNumberOfMessagesToReturn,
            };
            // Severity is not set, so the query uses MessageQuery's default severity.
            IEnumerable<MessageEntry> messages = piServer == null
                ? MessageReader.Query(query)
                : MessageReader.Query(piServer, query);

            // As in the overload above, the result is reversed from the order MessageReader
            // returns.
            return new ObservableCollection<MessageEntry>(messages.Reverse());
        }
        #endregion

        #region Parser

        /// <summary>
        /// Parses all the unique values from PI Message data.
        /// </summary>
        /// <param name="messages">The messages that are to be parsed the unique values</param>
        /// <param name="programs">The unique program names parsed from the messages.</param>
        /// <param name="source1">The unique source 1 values parsed from the messages.</param>
        /// <param name="source2">The unique source 2 values parsed from the messages.</param>
        public static void ParsePIMessages(ObservableCollection<MessageEntry> messages, out ObservableCollection<string> programs,
            out ObservableCollection<string> source1, out ObservableCollection<string> source2)
        {
            // A null input throws here, while UpdatePIMessages quietly ignores a null batch.
            if (messages == null)
            {
                throw new ArgumentNullException(nameof(messages));
            }

            // "*" is seeded at index 0 of each list as the match-all choice. Because it is already
            // present, a message whose value is "*" adds no second entry.
            programs = new ObservableCollection<string>{"*"};
            source1 = new ObservableCollection<string>{"*"};
            source2 = new ObservableCollection<string>{"*"};

            foreach (var message in messages)
            {
                // Null and empty values are skipped. Contains is a linear scan, so the cost grows
                // with the number of distinct values times the number of messages.
                if (!String.IsNullOrEmpty(message.ProgramName) && !programs.Contains(message.ProgramName))
                {
                    programs.Add(message.ProgramName);
                }
                if (!String.IsNullOrEmpty(message.Source1) && !source1.Contains(message.Source1))
                {
                    source1.Add(message.Source1);
                }
                if (!String.IsNullOrEmpty(message.Source2) && !source2.Contains(message.Source2))
                {
                    source2.Add(message.Source2);
                }
            }
        }

        /// <summary>
        /// Updates the message collection with new messages, as well as updating the unique programs, source1, and source2 values.
        /// </summary>
        /// <param name="messages">The messages that should be updated.</param>
        /// <param name="newMessages">The messages that should be added to the messages collection.</param>
        /// <param name="programs">The unique program names parsed from the messages.</param>
        /// <param name="source1">The unique source 1 values parsed from the messages.</param>
        /// <param name="source2">The unique source 2 values parsed from the messages.</param>
        public static void UpdatePIMessages(ObservableCollection<MessageEntry> messages, ObservableCollection<MessageEntry> newMessages,
            ObservableCollection<string> programs, ObservableCollection<string> source1, ObservableCollection<string> source2)
        {
            // A null batch leaves everything unchanged and returns without an exception.
            if (newMessages == null)
            {
                return;
            }
            if (messages == null)
            {
                messages = new ObservableCollection<MessageEntry>();
            }

            foreach (var message in newMessages)
            {
                // Each new message goes to index 0, so a batch appears reversed above the old
                // items. New [a, b] onto [x] gives [b, a, x].
                messages.Insert(0, message);

                // No "*" is added here. The lists are expected to be already seeded, for example
                // by ParsePIMessages, and must be non-null.
                if (!String.IsNullOrEmpty(message.ProgramName) && !programs.Contains(message.ProgramName))
                {
                    programs.Add(message.ProgramName);
                }
                if (!String.IsNullOrEmpty(message.Source1) && !source1.Contains(message.Source1))
                {
                    source1.Add(message.Source1);
                }
                if (!String.IsNullOrEmpty(message.Source2) && !source2.Contains(message.Source2))
                {
                    source2.Add(message.Source2);
                }
            }
        }
        #endregion
        #region Files

        /// <summary>
        /// Loads PI Messages (in XML format) from a file into memory.
        /// </summary>
        /// <param name="fileInfo">The FileInfo containing the path to the file the messages are in.</param>
        /// <param name="messages">The collection of PI Messages that were found in the specified file.</param>
        /// <param name="programs">The unique program names found in the messages.</param>
        /// <param name="source1">The unique source1 values in the messages.</param>
        /// <param name="source2">The unique source2 values in the messages.</param>
        public static void LoadXMLFile(FileInfo fileInfo, out ObservableCollection<MessageEntry> messages,
            out ObservableCollection<string> programs, out ObservableCollection<string> source1, out ObservableCollection<string> source2)
        {
            // Open throws FileNotFoundException when the path does not exist. The file is opened
            // for reading only.
            FileStream fs = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read);
            messages = new ObservableCollection<MessageEntry>();
            bool isMessages = false;
            try
            {
                // Attempt to deserialize the xml into PI Message Objects
                DataContractSerializer ds = new DataContractSerializer(typeof(ObservableCollection<MessageEntry>));
                // Only SerializationException is treated as a format mismatch. Any other exception
                // propagates after the finally block closes the stream.
                messages = (ObservableCollection<MessageEntry>)ds.ReadObject(fs);
                isMessages = true;
            }
            catch (SerializationException)
            {
                // The fileInfo was not serializable as PI Messages
                isMessages = false;
            }
            finally
            {
                // The stream must be closed before TransformXML, which reopens the same file by
                // path.
                fs.Close();
            }

            // A file that is not a DataContract-serialized collection is assumed to be raw message
            // XML and goes through the stylesheet. If that also fails, the exception reaches the
            // caller.
            if (!isMessages)
            {
                // The fileInfo was not serializeable as PI Messages, so it might be in the wrong format
                TransformXML(fileInfo, out messages);
            }

            // Parse the messages for unique program, source1, and source2 values
            ParseForUniqueItems(messages, out programs, out source1, out source2);
        }

        /// <summary>
        /// Parses the unique programs, source1, and source2 values from the messages.
        /// </summary>
        /// <param name="messages">The messages that are to be parse for the unique values.</param>
        /// <param name="programs">The unique program names parsed from the messages.</param>
        /// <param name="source1">The unique source 1 values parsed from the messages.</param>
        /// <param name="source2">The unique source 2 values parsed from the messages.</param>
        static void ParseForUniqueItems(ObservableCollection<MessageEntry> messages,
            out ObservableCollection<string> programs, out ObservableCollection<string > source1,
            out ObservableCollection<string > source2)
        {
            // The collections are always new and each starts with "*", matching ParsePIMessages.
            programs = new ObservableCollection<string>();
            source1 = new ObservableCollection<string>();
            source2 = new ObservableCollection<string>();
            programs.Add("*");
            source1.Add("*");
            source2.Add("*");

            // There is no null check here. A null collection throws NullReferenceException at the
            // foreach.
            foreach (var message in messages)
            {
                if (!String.IsNullOrEmpty(message.ProgramName) && !programs.Contains(message.ProgramName))
                {
                    programs.Add(message.ProgramName);
                }
                if (!String.IsNullOrEmpty(message.Source1) && !source1.Contains(message.Source1))
                {
                    source1.Add(message.Source1);
                }
                if (!String.IsNullOrEmpty(message.Source2) && !source2.Contains(message.Source2))
                {
                    source2.Add(message.Source2);
                }
            }
        }

        /// <summary>
        /// Transforms the XML that the fileInfo contains into a collection of PI Messages (if they exist.)
        /// </summary>
        /// <param name="fileInfo">The FileInfo that contains the PI Messages in an XML format.</param>
        /// <param name="messages">The PI Message objects from the transformed XML.</param>
        public static void TransformXML(FileInfo fileInfo, out ObservableCollection<MessageEntry> messages)
        {
            // Transform the xml file
            System.Xml.Xsl.XslCompiledTransform transform = new System.Xml.Xsl.XslCompiledTransform();
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            // The resource name has to match the assembly's default namespace plus the .xslt file
            // name. If it doesn't, the stream is null and the XmlTextReader below throws.
            System.IO.Stream stream = asm.GetManifestResourceStream("OSIsoft.Controls.PIMessage.xslt");
            XmlTextReader textReader = new XmlTextReader(stream);
            transform.Load(textReader);
            // The reader is not used again after Load, so the resource stream can be closed here.
            stream.Close();

            XmlTextReader reader = new XmlTextReader(fileInfo.FullName);
            // Input XML may carry a DTD or external entity references. With no resolver, none of
            // them are fetched from disk or the network while the document loads.
            reader.XmlResolver = null;
            System.Xml.XPath.XPathDocument doc = new System.Xml.XPath.XPathDocument(reader);
            // GetTempFileName creates a zero-byte file, so OpenOrCreate opens that file rather
            // than creating another.
            string tempFile = Path.GetTempFileName();
            FileStream fs = new FileStream(tempFile, FileMode.OpenOrCreate);
            try
            {
                // The XSLT output is deserialized with XmlSerializer, not DataContractSerializer.
                // The embedded stylesheet must therefore emit XmlSerializer's element shape for
                // ObservableCollection<MessageEntry>.
                transform.Transform(doc, null, fs);

                // Read the created file stream into the messages observable collection
                fs.Seek(0, SeekOrigin.Begin);
                System.Xml.Serialization.XmlSerializer ds =
                    new System.Xml.Serialization.XmlSerializer(typeof(ObservableCollection<MessageEntry>));
                messages = (ObservableCollection<MessageEntry>)ds.Deserialize(fs);
            }
            finally
            {
                // Cleanup runs whether the transform or the deserialize throws. Both handles are
                // closed before the delete, because an open FileStream would block File.Delete.
                reader.Close();
                fs.Close();

                File.Delete(tempFile);
            }
        }

        /// <summary>
        /// Loads PI Messages (in DAT format) from a file into memory.
        /// </summary>
        /// <param name="fileInfo">The FileInfo containing the path to the DAT file the messages are in.</param>
        /// <param name="messages">The collection of PI Messages that were found in the specified file.</param>
        /// <param name="programs">The resulting collection of programs</param>
        /// <param name="source1">The resulting collection of source1's </param>
        /// <param name="source2">The resulting collection of source2's</param>
        public static void LoadDATFile(FileInfo fileInfo, out ObservableCollection<MessageEntry> messages,
            out ObservableCollection<string> programs, out ObservableCollection<string> source1,
            out ObservableCollection<string> source2)
        {
            // Determine the PI installation path
            RegistryKey installKey = Registry.LocalMachine.OpenSubKey(@"Software\PISystem\PI") ??
                                     Registry.LocalMachine.OpenSubKey(@"Software\PISystem\PINS");
            // The PI key is tried first; the PINS key is used only when PI is absent.
            string installPath;
            if (installKey != null)
            {
                // GetValue returns null for a missing value. A key without InstallationPath
                // therefore throws NullReferenceException here, not PINotFoundException.
                installPath = installKey.GetValue("InstallationPath").ToString();
            }
            else
            {
                throw new PINotFoundException(Resources.UnableToFindPIInstallation);
            }

            // Determine if pimsgss.exe is version 3.4.380.12 or higher.
            // 3.4.380.12 is the version that introduced the XML formatted output
            string fileDir = Path.Combine(installPath, "bin");
            // A missing pimsgss.exe throws FileNotFoundException here.
            FileVersionInfo fnfo = FileVersionInfo.GetVersionInfo(Path.Combine(fileDir, "pimsgss.exe"));
            Version requiredVersion = new Version("3.4.380.12");
            Version actualVersion = new Version(fnfo.FileVersion);

            if (actualVersion < requiredVersion)
            {
                throw new PIMsgssVersionNotSupportedException(
                    String.Format(Resources.MessageSubsystemVersionError, fileDir));
            }

            // Make sure the file exists and we have read access to it.
            FileStream stream = File.Open(fileInfo.FullName, FileMode.Open, FileAccess.Read);
            // Opening for read throws FileNotFoundException or UnauthorizedAccessException before
            // any process is started. The stream is closed at once so it does not hold the file
            // while pimsgss reads it.
            stream.Close();


            // Parse the DAT file with pimsgss.exe to XML and then 
            string xmlOutFile = Path.GetTempFileName();
            // Int32.MaxValue (2147483647) is passed as the message count so that the count is
            // never what stops the conversion. Both paths are quoted so that spaces survive
            // argument parsing.
            Process process = new Process
            {
                // Using the -mc input flag we are able to make sure we parse the whole document, however, failing this
                // there is a possiblity that (1)the messages were not parsed and that (2) the documented did not fully
                // parse.
                StartInfo =
                {
                    Arguments = String.Format(
                        @"-if ""{0}"" -mc {1} -st 0 -fx -oa -of ""{2}""",
                        fileInfo.FullName, Int32.MaxValue, xmlOutFile),
                    WorkingDirectory = fileDir,
                    FileName = Path.Combine(fileDir, "pimsgss.exe"),
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                },
            };
            bool started = process.Start();
            // This blocks the calling thread with no timeout. The output file is read only after
            // pimsgss has exited.
            process.WaitForExit();
            process.Close();

            // Transform the machine message into human readable messages
            try
            {
                // Converted DAT output goes through the same stylesheet and deserializer as a
                // saved XML file.
                TransformXML(new FileInfo(xmlOutFile), out messages);
            }
            finally
            {
                // The temporary output is removed even when the transform or deserialize throws.
                File.Delete(xmlOutFile);
            }

            ParseForUniqueItems(messages, out programs, out source1, out source2);
        }
        #endregion

        #region Custom Exceptions
        /// <summary>
        /// An exception used when the PI Message Subsystem is not available.
        /// </summary>
        [Serializable]
        public class PINotFoundException : Exception
        {
            /// <summary>
            /// Constructs a new instance of the <see cref="PINotFoundException" />. 
            /// </summary>
            public PINotFoundException()
            {
            }

            /// <summary>
            /// Constructs a new instance of the <see cref="PINotFoundException" />. 
            /// </summary>
            /// <param name="message">A message about why the exception was thrown.</param>
            public PINotFoundException(string message)
                : base(message)
            {
            }

            /// <summary>
            /// Constructs a new instance of the <see cref="PINotFoundException" />. 
            /// </summary>
            /// <param name="message">A message about why the exception was thrown.</param>
            /// <param name="inner">The inner exception that is the real error that is being wrapped by this terminology specific exception.</param>
            public PINotFoundException(string message, Exception inner)
                : base(message, inner)
            {
            }

            /// <summary>
            /// Constructs a new instance of the <see cref="PINotFoundException" />. 
            /// </summary>
            /// <param name="info">The serialized object data.</param>
            /// <param name="context">The source and destination of the serialization.</param>
            protected PINotFoundException(
                System.Runtime.Serialization.SerializationInfo info,
                System.Runtime.Serialization.StreamingContext context)
                : base(info, context)
            {
            }

        }

        /// <summary>
        /// An exception used when the pimsgss.exe version is not supported.
        /// </summary>
        [Serializable]
        public class PIMsgssVersionNotSupportedException : Exception
        {
            /// <summary>
            /// Constructs a new instance of the <see cref="PIMsgssVersionNotSupportedException" />. 
            /// </summary>
            public PIMsgssVersionNotSupportedException()
            {
            }

            /// <summary>
            /// Constructs a new instance of the <see cref="PIMsgssVersionNotSupportedException" />. 
            /// </summary>
            /// <param name="message">A message about why the exception was thrown.</param>
            public PIMsgssVersionNotSupportedException(string message)
                : base(message)
            {
            }

            /// <summary>
            /// Constructs a new instance of the <see cref="PIMsgssVersionNotSupportedException" />. 
            /// </summary>
            /// <param name="message">A message about why the exception was thrown.</param>
            /// <param name="inner">The inner exception that is the real error that is being wrapped by this terminology specific exception.</param>
            public PIMsgssVersionNotSupportedException(string message, Exception inner)
                : base(message, inner)
            {
            }

            /// <summary>
            /// Constructs a new instance of the <see cref="PIMsgssVersionNotSupportedException" />. 
            /// </summary>
            /// <param name="info">The serialized object data.</param>
            /// <param name="context">The source and destination of the serialization.</param>
            protected PIMsgssVersionNotSupportedException(
                System.Runtime.Serialization.SerializationInfo info,
                System.Runtime.Serialization.StreamingContext context)
                : base(info, context)
            {
            }

        }
        #endregion
    }
}
