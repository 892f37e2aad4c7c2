using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceProcess;
using System.Threading;

namespace SetupDialogs.DataArchive
{
    /// <summary>
    /// Runs piartool -block for a service and waits for it, while watching that the service keeps
    /// running.
    /// </summary>
    public class BlockForSubsystem 
    {
        private string m_piServerAdmDirectory;
        private int m_TimeoutInSeconds;

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockForSubsystem"/> class.
        /// </summary>
        /// <param name="piServerAdmDirectory">The pi server adm directory.</param>
        /// <param name="timeoutInSeconds">The timeout in seconds.</param>
        public BlockForSubsystem(string piServerAdmDirectory, int timeoutInSeconds)
        {
            m_piServerAdmDirectory = piServerAdmDirectory;
            m_TimeoutInSeconds = timeoutInSeconds;
        }

        private string PIartoolPath
        {
            get { return Path.Combine(m_piServerAdmDirectory, "piartool.exe"); }
        }

        /// <summary>
        /// Blocks for subsystem.
        /// </summary>
        /// <param name="service">The service.</param>
        /// <exception cref="BlockServiceStoppedException"></exception>
        /// <exception cref="BlockTimeoutException"></exception>

        public void Block(ServiceController service)
        {
            ProcessStartInfo pInfo = new ProcessStartInfo();
            pInfo.FileName = PIartoolPath;
            // The timeout is passed to piartool in seconds. Block itself has no time limit: it
            // returns only when piartool exits or the service is seen stopped.
            pInfo.Arguments = String.Format("-block {0} {1} -verbose", service.ServiceName, m_TimeoutInSeconds);
            pInfo.UseShellExecute = false; 
            pInfo.CreateNoWindow = true;
            // Output is redirected so it can be put into the exception message on failure.
            pInfo.RedirectStandardOutput = true;

            string stdoutput = String.Empty;
            int pi3ec = -1;

            using (Process p = Process.Start(pInfo))
            using (StreamReader reader = p.StandardOutput)
            {
                // Output is drained on a separate thread so piartool never blocks on a full pipe.
                string readOutput = String.Empty;
                Thread readerThread = new Thread(() =>
                {
                    // The reader may be disposed under this thread when the service stops; any
                    // exception here would end the process, so none leaves the thread.
                    try { readOutput = reader.ReadToEnd(); }
                    catch (Exception) { }
                });
                readerThread.IsBackground = true;
                readerThread.Start();

                // Polls every 200 ms, and the service status is refreshed on each pass.
                while (!p.HasExited)
                {
                    // Poll until our process exits
                    Thread.Sleep(200);

                    // Refresh the status of the passed-in service controller instance
                    service.Refresh();

                    // We need to protect against the service stopping while we are blocking. If that does happen and we do not detect it
                    // through our periodic checks on the service status, our call to piartool may never return. To avoid this, check for
                    // the service status in our polling loop and bail out of the loop if it stops running
                    if (service.Status == ServiceControllerStatus.Stopped)
                    {
                        // Checked only while piartool is running; a stop after piartool has exited
                        // is not detected here.
                        throw new BlockServiceStoppedException(String.Format("Service {0} is not running. Terminating block operation", service.ServiceName));
                    }
                }
                readerThread.Join();
                stdoutput = readOutput;
                pi3ec = p.ExitCode;
            }

            // Any nonzero exit, not only a timeout, is reported as BlockTimeoutException, carrying
            // the exit code and output.
            if (pi3ec != 0)
            {
                throw new BlockTimeoutException(String.Format("Service {0}. Error: {1}. {2}", service.ServiceName, pi3ec, stdoutput));
            }
        }


        /// <summary>
        /// Common base, so callers can catch both block failures with one handler.
        /// </summary>
        public class BlockException : Exception, ISerializable
        {
            public BlockException(string message)
                : base(message)
            {
            }
        }

        public class BlockServiceStoppedException : BlockException, ISerializable
        {
            public BlockServiceStoppedException(string message)
                : base(message)
            {
            }
        }

        public class BlockTimeoutException : BlockException, ISerializable
        {
            public BlockTimeoutException(string message)
                : base(message)
            {
            }
        }
    }
}
