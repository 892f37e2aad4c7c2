/*
 * Prints the historical values of one eDNA point from the last few minutes. The window ends now
 * and begins the given number of minutes earlier, five by default. It opens a secure history query
 * under the current Windows user, reads samples until a read returns a nonzero status, and then
 * prints that status.
 */
using System;
using System.Threading;
using InStep.eDNA.EzDNAApiNet;

namespace GetValue
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine(
                    "USAGE:" + Environment.NewLine +
                    "    GetValue Point [Minutes]" + Environment.NewLine);

                return;
            }

            string point = args[0];
            double eDNASeconds = 5;

            // TryParse sets its output to 0 on failure, so unparsable input is put back to five.
            if (args.Length > 1 && !double.TryParse(args[1], out eDNASeconds))
                eDNASeconds = 5;

            var dateTimeNow = DateTime.UtcNow;
            var dateTimeStart = dateTimeNow - TimeSpan.FromMinutes(eDNASeconds);

            // The UTC window is passed in local time; repeatIndex identifies this query for the
            // reads that follow.
            int flag = EzDNAApiNetSecure.DnaGetHSHistSecure(GetCurrentUserName(), eDNAHistoryEnum.TimestampUTC, point, dateTimeStart.ToLocalTime(), 
                            dateTimeNow.ToLocalTime(), TimeSpan.FromSeconds(0), out uint repeatIndex);

            // Each read returns one sample, and the first nonzero flag ends the loop and is the
            // status shown below.
            while (flag == 0)
            {
                flag = History.DnaGetNextHistUTC(repeatIndex, out double value, out int time, out string state);
                if (flag == 0)
                    Console.WriteLine($"   -> @[{Utility.GetDateTime(time):yyyy-MM-dd HH:mm:ss.fff}] = {value}");
            }

            Console.WriteLine("eDNA Result = " + (eDNAHistoryReturnStatus)flag);
        }

        /// <summary>
        /// Returns the name in user@domain form, for example "DOMAIN\name" becomes "name@DOMAIN".
        /// </summary>
        private static string GetCurrentUserName()
        {
            string processName = System.Security.Principal.WindowsIdentity.GetCurrent().Name;

            if (processName.Contains("@"))
                return processName;

            if (!processName.Contains("\\"))
                return string.Format("{0}@{1}", processName, Environment.UserDomainName);

            var userDetails = processName.Split('\\');
            return userDetails[1] + "@" + userDetails[0];
        }
    }
}
