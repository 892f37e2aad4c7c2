/*
 * Finds out whether the server is in stand-alone mode by running piartool from the adm directory
 * and reading its output, and waits for that mode to end. IsStandaloneMode makes one query and
 * throws a StandaloneModeException subtype when the tool hangs or exits with a nonzero code.
 * WaitToExitStandaloneMode repeats the query through IsStandaloneModeInternal, which turns those
 * exceptions into a logged answer of true. As a result, errors only end the wait through the
 * overall timeout.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace SetupDialogs.DataArchive
{
    public class StandaloneModeHelper
    {
        public class StandaloneModeException : Exception
        {
            public StandaloneModeException(string message) : base(message)
            {
            }
        }

        public class StandaloneModePIartoolTimeoutException : StandaloneModeException
        {
            public StandaloneModePIartoolTimeoutException(string message) : base(message)
            {
            }
        }

        public class StandaloneModeExitCodeException : StandaloneModeException
        {
            public StandaloneModeExitCodeException(string message) : base(message)
            {
            }
        }

        public class StandaloneModeOverallTimeoutException : StandaloneModeException
        {
            public StandaloneModeOverallTimeoutException(string message) : base(message)
            {
            }
        }

        public StandaloneModeHelper(string piServerAdmDirectory)
        {
            m_piServerAdmDirectory = piServerAdmDirectory;
        }

        private string PIartoolPath
        {
            get
            {
                return Path.Combine(m_piServerAdmDirectory, "piartool.exe");
            }
        }

        /// <summary>
        /// Polls every half second and throws if piartool has not exited within 60 seconds. The
        /// output is read only after the process exits.
        /// </summary>
        public bool IsStandaloneMode()
        {
            const int swStartTimeoutInSeconds = 60;

            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            TimeSpan timeOut = new TimeSpan(0, 0, swStartTimeoutInSeconds);
            DateTime startTime = DateTime.Now;

            processStartInfo.FileName = PIartoolPath;
            processStartInfo.Arguments = "-sys -standalone query";
            processStartInfo.UseShellExecute = false;
            processStartInfo.CreateNoWindow = true;
            processStartInfo.RedirectStandardOutput = true;

            string standardOutputText = string.Empty;
            int exitCode = -1;

            using (Process sw = Process.Start(processStartInfo))
            {
                using (StreamReader streamReader = sw.StandardOutput)
                {
                    while (!sw.HasExited)
                    {
                        Thread.Sleep(500);
                        if ((DateTime.Now - startTime) > timeOut)
                        {
                            throw new StandaloneModePIartoolTimeoutException(
                                string.Format("piartool {0} unresponsive for {1} seconds",
                                    processStartInfo.Arguments,
                                    timeOut.TotalSeconds)
                            );
                        }
                    }
                    
                    standardOutputText = streamReader.ReadToEnd();
                    exitCode = sw.ExitCode;
                }
            }

            if (exitCode != 0)
            {
                throw new StandaloneModeExitCodeException(
                    string.Format("Error: {0}. {1}", exitCode, standardOutputText)
                );
            }

            // Any output that lacks this phrase, in any letter case, counts as stand-alone,
            // including unexpected text.
            if (standardOutputText.IndexOf("Current mode: Normal", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A failed query counts as still stand-alone after a five-second pause, so the caller
        /// keeps waiting instead of failing on one bad run.
        /// </summary>
        private bool IsStandaloneModeInternal()
        {
            try
            {
                return IsStandaloneMode();
            }
            catch (StandaloneModeException ex)
            {
                Logger.LogException(ex, "IsStandaloneModeInternal");

                // Only sleep if we exited unexpectedly.
                Thread.Sleep(5000);
            }
            return true;
        }

        /// <summary>
        /// Each pass runs one query, checks the deadline and sleeps one second. The deadline is
        /// checked only between queries, so the wait can overrun timeoutInSeconds by the length of
        /// one query and its pauses.
        /// </summary>
        public void WaitToExitStandaloneMode(int timeoutInSeconds)
        {
            bool firstRun = true;
            DateTime startTime = DateTime.Now;
            TimeSpan timeOut = new TimeSpan(0, 0, timeoutInSeconds);

            while (IsStandaloneModeInternal())
            {
                if (firstRun)
                {
                    firstRun = false;
                    Logger.LogMessage("Waiting for Data Archive to exit stand alone mode");
                }
                if ((DateTime.Now - startTime) > timeOut)
                {
                    throw new StandaloneModeOverallTimeoutException(
                        string.Format(
                            "Timeout exceeded ({0}) waiting for stand alone mode to exit.", timeOut.ToString()
                        )
                    );
                }
                Thread.Sleep(1000);
            }

            // The closing message is logged only if the first query found stand-alone mode.
            if (firstRun == false)
            {
                Logger.LogMessage("Data Archive is no longer in stand alone mode");
            }
        }

        string m_piServerAdmDirectory;
    }
}
