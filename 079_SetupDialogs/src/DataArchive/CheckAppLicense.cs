/*
 * Asks piartool.exe, found in the given adm directory, whether the license permits a named
 * application, and turns its exit code into a yes or no answer. IsAllowed starts the tool hidden
 * with its output redirected, polls until it exits, then reads the output and the exit code. Exit
 * code -15003 gives false, zero gives true, and any other code raises CheckAppLicenseException
 * carrying the code and the tool's output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;

namespace SetupDialogs.DataArchive
{
    internal class CheckAppLicense
    {
        private readonly string _mPiServerAdmDirectory;

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckAppLicense"/> class.
        /// </summary>
        /// <param name="piServerAdmDirectory">The pi server adm directory.</param>
        public CheckAppLicense(string piServerAdmDirectory)
        {
            _mPiServerAdmDirectory = piServerAdmDirectory;
        }

        private string PIartoolPath
        {
            get { return Path.Combine(_mPiServerAdmDirectory, "piartool.exe"); }
        }


        /// <summary>
        /// Checks whether the license allows the given application.
        /// </summary>
        /// <param name="serviceName">The name of the service</param>
        /// <returns>True if allowed, False if not allowed</returns>
        /// <exception cref="CheckAppLicenseException"></exception>
        public bool IsAllowed(string serviceName)
        {
            ProcessStartInfo pInfo = new ProcessStartInfo();
            pInfo.FileName = PIartoolPath;
            // The service name is the last argument, so "piarchss" gives "-lic allowedapps -check
            // piarchss".
            pInfo.Arguments = String.Format("-lic allowedapps -check {0}", serviceName);

            pInfo.UseShellExecute = false;
            pInfo.CreateNoWindow = true;
            // Redirecting standard output requires UseShellExecute to be false; the captured text
            // is used only in the exception message.
            pInfo.RedirectStandardOutput = true;

            string stdoutput = String.Empty;
            int pi3ec = -1;

            using (Process p = Process.Start(pInfo))
            using (StreamReader reader = p.StandardOutput)
            {
                // Polls every 200 ms with no timeout, so the loop ends only when piartool exits.
                while (!p.HasExited)
                {
                    Thread.Sleep(200);
                }

                stdoutput = reader.ReadToEnd();
                pi3ec = p.ExitCode;
            }

            // This code is tested before the generic nonzero check, so it returns false instead of
            // throwing.
            if (pi3ec == -15003)
            {
                Logger.LogMessage("LICENSE CHECK: {0} is not allowed", serviceName);
                return false;
            }
            if (pi3ec != 0)
            {
                throw new CheckAppLicenseException(String.Format("piartool -lic allowedapps -check {0} failed. Error: {1}. {2}", serviceName, pi3ec, stdoutput));
            }

            Logger.LogMessage("LICENSE CHECK: {0} is allowed", serviceName);
            return true;
        }

        /// <summary>
        /// Raised for every exit code other than 0 and -15003.
        /// </summary>
        public class CheckAppLicenseException : Exception, ISerializable
        {
            public CheckAppLicenseException(string message)
                : base(message)
            {
            }
        }
    }
}
