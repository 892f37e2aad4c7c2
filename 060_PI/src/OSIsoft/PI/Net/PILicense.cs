using System.Collections.Generic;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// This class has methods to read the server info
    /// </summary>
    public static class PILicense
    {
        /// <summary>
        /// Returns the license report
        /// </summary>
        /// <param name="clientChannel">a client channel</param>
        /// <returns>License Report</returns>
        public static PILicenseReport GetReport(ClientChannel clientChannel)
        {
            return PILicenseReport.Get(clientChannel);
        }

        /// <summary>
        /// Returns the collection of license entries
        /// </summary>
        /// <remarks>When multiple licenses are enabled for a given product, it is possible to have multiple license entries for
        /// the same product. Only license with the highest count will be honored.
        /// </remarks>
        /// <param name="clientChannel">a client channel</param>
        /// <returns>collection license report entries</returns>
        public static IReadOnlyDictionary<string, PILicenseEntry> GetEntries(ClientChannel clientChannel)
        {
            // Entries are keyed by string, so when a product has several licenses, the reader
            // decides which one fills that key.
            return PILicenseEntry.Get(clientChannel);
        }

        /// <summary>
        /// Returns the collection of license user
        /// </summary>
        /// <remarks>The license must be a trust license (in PI Server 2012 SP1 and above this is done with the iHub license).
        /// If the license is not a trust license, an error to that effect is returned.  If the user does not have PLADMIN privilege,
        /// there is an "unauthorized" error.  However, one can check if the SDK application to be required to be run
        /// under a trusted account.
        /// </remarks>
        /// <param name="clientChannel">a client channel</param>
        /// <returns>collection license report users</returns>
        public static IEnumerable<PILicenseUser> GetUsers(ClientChannel clientChannel)
        {
            return PILicenseUser.Get(clientChannel);
        }

        /// <summary>
        /// Check if the certain applications are explicitly listed in the license file
        /// </summary>
        /// <remarks>
        /// Currently implemented in PI Data Archive. The number of connections used by 
        /// those applications count for the overall number of connections allowed.
        /// </remarks>
        /// <param name="clientChannel">a client channel</param>
        /// <param name="allowedApplication">the list of application to check</param>
        /// <returns>a collection of license applications if any</returns>
        public static IEnumerable<PILicenseApplication> CheckAllowedApplication(ClientChannel clientChannel, IEnumerable<string> allowedApplication)
        {
            return PILicenseApplication.CheckAllowedApplication(clientChannel, allowedApplication);
        }

        /// <summary>
        /// Check if the certain applications are explicitly listed in the license file
        /// </summary>
        /// <remarks>
        /// Currently implemented in PI Data Archive. The number of connections used by 
        /// those applications count for the overall number of connections allowed.
        /// </remarks>
        /// <param name="clientChannel">a client channel</param>
        /// <param name="allowedApplication">the application to check</param>
        /// <returns>a license applications if any, otherwise null</returns>
        public static PILicenseApplication CheckAllowedApplication(ClientChannel clientChannel, string allowedApplication)
        {
            return PILicenseApplication.CheckAllowedApplication(clientChannel, allowedApplication);
        }

        /// <summary>
        /// Check if the currently connected application type is in the license file
        /// </summary>
        /// <param name="clientChannel">a client channel</param>
        /// <param name="piApplicationType">application type(s) to check</param>
        /// <returns>a collection of license applications if any</returns>
        public static IEnumerable<PILicenseApplication> GetAllowedApplication(ClientChannel clientChannel, params PIApplicationType[] piApplicationType)
        {
            return PILicenseApplication.GetAllowedApplication(clientChannel, piApplicationType);
        }

        /// <summary>
        /// Registers a temporary user on construction and unregisters it on Dispose; use it in a
        /// using block so the user and key are released.
        /// </summary>
        internal class RegisterPILicense : System.IDisposable
        {
            private readonly ClientChannel _clientChannel;
            public RegisterPILicense(ClientChannel clientChannel)
            {
                _clientChannel = clientChannel;

                int id;
                Blob key;
                string message;
                using (OperationHandle oh = new OperationHandle(_clientChannel, PIObjectType.User, isAuthenticationRequired: true))
                {
                    // The name combines machine, process id and a new Guid, so each instance
                    // registers a distinct user, even several in one process.
                    ServiceOperationFactory.Operations.RegisterUser(oh, string.Format("PIMDA_{0}_{1}_{2}", System.Environment.MachineName, System.Diagnostics.Process.GetCurrentProcess().Id, System.Guid.NewGuid()), string.Empty, out id, out key, out message);
                    // The out values are stored before checking the error, so Message stays
                    // readable on the failed path too.
                    Id = id;
                    Key = key;
                    Message = message;
                    if (oh.Error != null)
                    {
                        // If the constructor throws, no instance is returned and Dispose is never
                        // called, so the key must be released here.
                        key.Dispose();
                        throw oh.Error;
                    }
                }
            }

            public int Id {get;}
            public Blob Key {get;}
            public string Message {get; private set;}
            public void Dispose()
            {
                // Unregister failures are only traced, never thrown, so Dispose can run inside a
                // using block or finally without masking another exception.
                try
                {
                    using (OperationHandle oh = new OperationHandle(_clientChannel, PIObjectType.User, isAuthenticationRequired: true))
                    {
                        ServiceOperationFactory.Operations.UnregisterUser(oh, Id, Key);
                        if (oh.Error != null)
                        {
                            ExecutionTrace.TracePINetException(oh.Error);
                        }
                    }
                }
                catch (System.Exception e)
                {
                    ExecutionTrace.TracePINetException(e);
                }
                finally
                {
                    // The key is released whether unregistering succeeded or failed, and this is
                    // its only release on the success path.
                    Key.Dispose();
                }
            }
        }
    }
}
