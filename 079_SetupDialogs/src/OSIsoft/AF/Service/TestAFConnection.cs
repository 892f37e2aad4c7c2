/*
 * Tests whether setup can use a given AF server. ConnectToAFServer connects through the AF SDK's
 * list of known servers, reads and parses the server version, and packs the outcome into an
 * AFConnectionResult. The result holds the connected flag, any exception, the parsed version and
 * an optional minimum version string. IsValid and GetErrorMessage judge it with the same checks in
 * the same order: exception, then connection, then version. A host added to the known-server list
 * only for this test is removed again when the connection did not succeed.
 */
using System;
using System.Diagnostics;
using System.Security.Authentication;
using System.Text;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using SetupDialogs;

namespace OSIsoft.AF.Service
{
    public static class TestAFConnection
    {
        public struct AFConnectionResult
        {
            bool m_IsConnected;
            Exception m_Exception;
            Version m_Version;
            /// <summary>
            /// Null means no minimum is enforced. Otherwise the string must parse as a Version, or
            /// IsSupportedVersion throws.
            /// </summary>
            private string m_OverrideMinimumVersionString;

            public AFConnectionResult(bool isConnected, Exception ex, Version version, string overrideMinimumVersionString)
            {
                m_IsConnected = isConnected;
                m_Exception = ex;
                m_Version = version;
                m_OverrideMinimumVersionString = overrideMinimumVersionString;
            }

            /// <summary>
            /// A missing version always fails, even with no minimum set. Against a minimum of 2.9,
            /// version 2.9 passes and 2.8 fails, because only a strictly lower version is rejected.
            /// </summary>
            private bool IsSupportedVersion()
            {
                if (m_Version == null)
                    return false;

                if (m_OverrideMinimumVersionString != null)
                {
                    Version overrideMinimumVersion = new Version(m_OverrideMinimumVersionString);
                    if (m_Version < overrideMinimumVersion)
                        return false;
                }

                return true;
            }

            public bool IsValid
            {
                get
                {
                    if (
                        m_Exception != null 
                             || !m_IsConnected
                             || !IsSupportedVersion()
                         )
                        return false;
                    return true;
                }
            }

            /// <summary>
            /// Writes the type and message of each exception and, when verbose, its source and
            /// stack trace before moving to InnerException. Without verbose, the loop stops after
            /// the outermost exception.
            /// </summary>
            private string GetExceptionString(string context, Exception e, bool verbose)
            {
                Exception currentException = e;
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(context);
                while (currentException != null)
                {
                    sb.AppendLine("Type:    ");
                    sb.AppendLine(currentException.GetType().ToString());

                    sb.Append("Message: ");
                    sb.AppendLine(currentException.Message);
                    if (!verbose)
                        break;
                    sb.Append("Source:  ");
                    sb.AppendLine(currentException.Source);

                    sb.AppendLine("StackTrace:");
                    sb.AppendLine(currentException.StackTrace);

                    currentException = currentException.InnerException;
                }
                return sb.ToString();
            }

            /// <summary>
            /// Returns null exactly when IsValid is true, because it tests the same conditions in
            /// the same order.
            /// </summary>
            public string GetErrorMessage(bool verbose)
            {
                if (m_Exception != null)
                {
                    return GetExceptionString("Failed to connect to AF Server.", m_Exception, verbose);
                }

                if (!m_IsConnected)
                {
                    return "Failed to connect to AF Server.";
                }

                // We have connected but the version is too old
                if ( ! IsSupportedVersion() )
                {
                    if ( m_OverrideMinimumVersionString != null )
                    {
                        if ( m_Version != null )
                            return string.Format("The minimum supported AF Server version is {0}. Your AF Server version is {1}. Please upgrade before continuing with setup.", m_OverrideMinimumVersionString, m_Version.ToString());
                        
                        return string.Format("The minimum supported AF Server version is {0}. Please upgrade before continuing with setup.", m_OverrideMinimumVersionString);
                    }

                    // Reached only when no minimum is set, which here means the version is null.
                    return string.Format("Your AF Server does not meet the minimum version requirements. Please upgrade before continuing with setup.", m_OverrideMinimumVersionString);
                }


                return null;
            }
        }

        public static AFConnectionResult ConnectToAFServer(string host, string minimumAFServerVersionString)
        {
            Version version = null;
            Exception exception = null;
            // Set only when this call added the host, so a server the user already had registered
            // is never removed.
            bool needsToBeRemoved = false;
            bool isConnected = false;
            try
            {
                PISystems systems = new PISystems();
                if (!systems.Contains(host))
                {
                    needsToBeRemoved = true;
                    systems.Add(host);
                }

                PISystem system = systems[host];
                // Control.FromHandle yields null when the process's main window handle has no
                // Windows Forms control behind it.
                system.Connect(true, System.Windows.Forms.Control.FromHandle(Process.GetCurrentProcess().MainWindowHandle));

                if (system.ConnectionInfo.IsConnected)
                {
                    isConnected = true;
                    // If the full string does not parse, it is cut at the first space; for
                    // example, "2.10.5.9050 extra" parses as 2.10.5.9050. Any other format error
                    // reaches the outer catch with isConnected already true, so the result is
                    // invalid but the host is kept.
                    string versionStr = system.ServerVersion.Trim();
                    Logger.LogMessage("AF Version string is {0}", versionStr);

                    try
                    {
                        version = new Version(versionStr);
                    }
                    catch (FormatException)
                    {
                        version = new Version(versionStr.Split(new char[] { ' '})[0]);
                    }
                    // Skipped when version parsing throws, since control jumps to the outer catch.
                    system.Disconnect();
                }
            }
            catch (Exception exceptionToAssign)
            {
                exception = exceptionToAssign;
            }
            // Removal goes through a fresh PISystems list, and a failure here is only logged.
            if (needsToBeRemoved && (isConnected == false))
            {
                try
                {
                    PISystems systems = new PISystems();
                    systems.Remove(host);
                }
                catch (Exception  e)
                {
                    Logger.LogException(e, "Failed to remove af client from known AF Servers");
                }
            }
            return new AFConnectionResult(isConnected, exception, version, minimumAFServerVersionString);
        }
    }
}
