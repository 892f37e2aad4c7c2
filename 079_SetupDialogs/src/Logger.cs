using System;
using System.Text;
using System.IO;
using System.Linq;

namespace SetupDialogs
{
    /// <summary>
    /// Simple logger class. Log messages are written to a file named after
    /// the setup kit in the setup log directory.
    /// </summary>
    public static class Logger
    {
        static Logger()
        {
            // construct the log file
            m_LogFileName = SetupIniHelper.GetSetupKitName() + "_Dialogs.log";

            // setup the application directory
            var scriptLogDirectoryPath = PathHelper.GetOSIsoftSetupLogFilePath();

            // test existence of the log directory and create it if it doesn't exist
            if (!Directory.Exists(scriptLogDirectoryPath))
            {
                Directory.CreateDirectory(scriptLogDirectoryPath);
            }

            // set the log file full path
            m_LogFileFullPath = Path.Combine(scriptLogDirectoryPath, m_LogFileName);

            // open the log file stream
            m_MessageLogWriter = new StreamWriter(m_LogFileFullPath, true);
            if (m_MessageLogWriter != null)
            {
                // The banner line marks where one run starts within the shared appended file.
                LogMessage("\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/");
                LogMessage("Opening log");
            }
        }

        /// <summary>
        /// After this call the writer is null, so any later LogMessage throws; a second CloseLog
        /// does nothing.
        /// </summary>
        public static void CloseLog()
        {
            if (m_MessageLogWriter != null)
            {
                LogMessage("Closing log");
                LogMessage("/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\/\\");

                m_MessageLogWriter.Close();
                m_MessageLogWriter = null;
            }
        }

        public static string LogFileFullPath { get { return m_LogFileFullPath; } }
        public static string LogFileName { get { return m_LogFileName; } }

        /// <summary>
        ///  Log a message. Handles all of the formatting for arguments that the user may pass in.
        ///  Args are optional, message does not need to have any substitution parameters.
        ///  Example:
        ///  int x = 3
        ///  Logger.LogMessage("Printing an argument: {0}",x);
        /// </summary>
        public static void LogMessage(string format, params object[] args)
        {
            // The lock is taken on the path string, so all callers serialize on one shared object;
            // this fails if the static constructor did not set the path.
            lock (m_LogFileFullPath)
            {
                string outputMessage = format;
                // Without arguments the format is written literally, so braces in a plain message
                // never reach string.Format and cannot throw a FormatException.
                if (args.Count() > 0)
                {
                    outputMessage = string.Format(format, args);
                }

                // conctruct the final output message for logging
                string finalOutputMessage = String.Format("{0},{1}", DateTime.Now.ToString(), outputMessage);

                // write the message log to the output stream
                m_MessageLogWriter.WriteLine(finalOutputMessage);
                // Flushing after every line keeps the file complete even if the process ends
                // before CloseLog runs.
                m_MessageLogWriter.Flush();
            }
        }

        /// <summary>
        /// Context formatting matches LogMessage, and the combined text is then passed with no
        /// arguments so braces in exception text are not reparsed.
        /// </summary>
        public static void LogException(Exception e, string format, params object[] args)
        {
            string outputMessage = format;
            if (args.Count() > 0)
            {
                outputMessage = string.Format(format, args);
            }

            LogMessage(GetExceptionString(outputMessage, e));
        }

        public static string GetExceptionString(string context, Exception e)
        {
            var currentException = e;
            StringBuilder errorMessageBuilder = new StringBuilder();

            errorMessageBuilder.Append("Error! Exception occurred. Context: ");
            errorMessageBuilder.AppendLine(context);

            // Walks the whole InnerException chain, writing one Type/Message/Source/StackTrace
            // block per level, outermost first.
            while (currentException != null)
            {
                errorMessageBuilder.Append("Type:    ");
                errorMessageBuilder.AppendLine(currentException.GetType().ToString());

                errorMessageBuilder.Append("Message: ");
                errorMessageBuilder.AppendLine(currentException.Message);

                errorMessageBuilder.Append("Source:  ");
                errorMessageBuilder.AppendLine(currentException.Source);

                errorMessageBuilder.AppendLine("StackTrace:");
                errorMessageBuilder.AppendLine(currentException.StackTrace);

                currentException = currentException.InnerException;
            }

            return errorMessageBuilder.ToString();
        }

        private static StreamWriter m_MessageLogWriter;
        private static string m_LogFileFullPath;
        private static string m_LogFileName;
    }
}
