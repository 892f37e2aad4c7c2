/*
 * Starts the server's Windows services in a fixed order at the end of setup and checks that they
 * came up. The constructor builds ordered groups of service names, each with flags that decide
 * whether a service is required, started only if automatic, license-checked, verified, or allowed
 * to stop the whole run on failure. It then creates one view model for each service to be
 * monitored. StartServices walks the groups in that same order, starting each group's services and
 * verifying the group before moving on. The five exception types let callers tell apart a missing
 * service, a start failure, an unresponsive subsystem, a stuck stand-alone mode and a piaflink
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;

namespace SetupDialogs.DataArchive
{
    /// <summary>
    /// Derives from StartServiceException, like the four types after it, so code that catches that
    /// base type also catches these.
    /// </summary>
    public class DataArchiveStartupServiceStartFailedException : EndOfSetupServiceViewModel.StartServiceException
    {
        public DataArchiveStartupServiceStartFailedException(string message) : base(message)
        {
        }

        public DataArchiveStartupServiceStartFailedException(string message, Exception ex) : base(message, ex)
        {
        }
    }

    public class DataArchiveStartupServiceUnresponsiveException : EndOfSetupServiceViewModel.StartServiceException
    {
        public DataArchiveStartupServiceUnresponsiveException(string message) : base(message)
        {
        }

        public DataArchiveStartupServiceUnresponsiveException(string message, Exception ex) : base(message, ex)
        {
        }
    }

    public class DataArchiveStartupServiceDoesNotExistException : EndOfSetupServiceViewModel.StartServiceException
    {
        public DataArchiveStartupServiceDoesNotExistException(string message) : base(message)
        {
        }

        public DataArchiveStartupServiceDoesNotExistException(string message, Exception ex) : base(message, ex)
        {
        }
    }

    public class DataArchiveStartupStandaloneModeException : EndOfSetupServiceViewModel.StartServiceException
    {
        public DataArchiveStartupStandaloneModeException(string message) : base(message)
        {
        }

        public DataArchiveStartupStandaloneModeException(string message, Exception ex) : base(message, ex)
        {
        }
    }

    public class PiAflinkServiceStartupException : EndOfSetupServiceViewModel.StartServiceException
    {
        public PiAflinkServiceStartupException(string message) : base(message)
        {
        }

        public PiAflinkServiceStartupException(string message, Exception ex) : base(message, ex)
        {
        }
    }

    public class ServiceStartupHelper
    {
        /// <summary>
        /// Combinable options for a ServiceGroup; each value is a distinct bit, so IsFlagSet can
        /// test one option at a time.
        /// </summary>
        [Flags]
        private enum ServiceFlags
        {
            None = 0,
            RequiresValidation = 1,
            /// <summary>
            /// After the group's services are verified, waits up to 120 seconds for the Data
            /// Archive to leave stand-alone mode.
            /// </summary>
            WaitToExitStandAloneModeAfterGroupStarts = 2,
            CheckIfLicensedBeforeStarting = 4,
            /// <summary>
            /// Services with this flag get no view model, so StartServices starts them directly and
            /// nothing waits for them to keep running.
            /// </summary>
            ExpectServiceToExitAfterStartup = 8,
            /// <summary>
            /// Services not set to start automatically are neither added to the view model nor
            /// started, and a missing service is tolerated.
            /// </summary>
            StartOnlyIfAutomaticService = 16,
            /// <summary>
            /// A StartServiceException from this group is rethrown, which stops all later groups.
            /// Without the flag the failure is swallowed and startup continues.
            /// </summary>
            TerminiateStartupOnFailure = 32,
            /// <summary>
            /// Verification waits for a piaflink connection message instead of blocking on the
            /// subsystem, and it uses only the first service in the group.
            /// </summary>
            UseAflinkSpecialValidation = 64
        }

        /// <summary>
        /// ServiceGroup is a container class for services that need to be started together
        /// </summary>
        private class ServiceGroup
        {
            ServiceFlags m_Flags;
            ServiceStartupHelper m_ServiceStartupHelper;
            /// <summary>
            /// Services found when the group was built; optional services that could not be looked
            /// up are left out.
            /// </summary>
            List<ServiceController> m_ServiceList = new List<ServiceController>();

            /// <summary>
            /// True when the flag passed in is set; given a combined value, it is true if any of
            /// its bits are set.
            /// </summary>
            bool IsFlagSet(ServiceFlags flag)
            {
                if ((flag & m_Flags) != 0)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Keys are lower-cased names, matching how AddToViewModel stores them. Throws
            /// KeyNotFoundException for a service that got no view model, which StartServices
            /// relies on.
            /// </summary>
            EndOfSetupServiceViewModel GetServiceViewModel(ServiceController service)
            {
                return m_ServiceStartupHelper.m_ServiceViewModelDictionary[service.ServiceName.ToLowerInvariant()];
            }

            void Block(ServiceController service)
            {
                m_ServiceStartupHelper.m_BlockForSubsystemHelper.Block(service);
            }

            /// <summary>
            /// Looks up every named service. When the lookup throws, an optional group skips the
            /// service; otherwise the ServiceStartupHelper constructor fails with
            /// DataArchiveStartupServiceDoesNotExistException.
            /// </summary>
            internal ServiceGroup(ServiceStartupHelper servicesStartupHelper, ServiceFlags flags, string[] serviceNames)
            {
                m_ServiceStartupHelper = servicesStartupHelper;
                m_Flags = flags;
                foreach (string serviceName in serviceNames)
                {
                    try
                    {
                        m_ServiceList.Add(ServicesHelper.GetService(serviceName));
                    }
                    catch (Exception)
                    {
                        if (IsFlagSet(ServiceFlags.StartOnlyIfAutomaticService))
                        {
                            // This service doesn't have to exist, and the service exception can be ignored
                        }
                        else
                        {
                            // This service doesn't exist, and we've been told that the service needs to exist
                            throw new DataArchiveStartupServiceDoesNotExistException("Service " + serviceName + " does not exist.");
                        }
                    }
                }
            }

            /// <summary>
            /// Add services in the group to the view model
            /// </summary>
            internal void AddToViewModel()
            {
                // Groups of services that are expected to stop on their own are not monitored.
                if (IsFlagSet(ServiceFlags.ExpectServiceToExitAfterStartup))
                {
                    return;
                }
                foreach (ServiceController service in m_ServiceList)
                {
                    if (IsFlagSet(ServiceFlags.StartOnlyIfAutomaticService) &&
                        !ServicesHelper.IsServiceAutomatic(service.ServiceName))
                    {
                        // This service doesn't need to be started, so don't add it to the the view model
                        continue;
                    }

                    // Dictionary.Add throws on a duplicate key, so each service name may get a
                    // view model from only one group.
                    m_ServiceStartupHelper.m_ServiceViewModelDictionary.Add(service.ServiceName.ToLowerInvariant(), new EndOfSetupServiceViewModel(m_ServiceStartupHelper.m_Wizard, service, IsFlagSet(ServiceFlags.RequiresValidation)));
                }
            }

            internal bool ContainsService(string serviceName)
            {
                // Case-insensitive match, so the caller's casing does not matter.
                return m_ServiceList.Any(service => String.Compare(service.ServiceName, serviceName, StringComparison.OrdinalIgnoreCase) == 0);
            }

            /// <summary>
            /// Start the services in the group
            /// </summary>
            internal void StartServices()
            {
                foreach (ServiceController service in m_ServiceList)
                {
                    // A license checker is created for each service. If it throws
                    // CheckAppLicenseException, the failure is logged and the service is started
                    // anyway.
                    CheckAppLicense license = new CheckAppLicense(Directories.GetAdmDirectory());
                    try
                    {
                        if (IsFlagSet(ServiceFlags.CheckIfLicensedBeforeStarting))
                        {
                            // Only the start is skipped. The group that uses this flag also lacks
                            // RequiresValidation, so VerifyGroup does nothing for it.
                            if (!license.IsAllowed(service.ServiceName))
                            {
                                // If we are told to check the license before starting the service, and the service is not allowed, we should bail out
                                continue;
                            }
                        }
                    }
                    catch (CheckAppLicense.CheckAppLicenseException ex)
                    {
                        Logger.LogException(ex, "LICENSE CHECK. Failed to determine whether or not {0} is allowed.", service.ServiceName);
                    }

                    try
                    {
                        EndOfSetupServiceViewModel svcModel = GetServiceViewModel(service);
                        // A service that is already running is marked verified at once instead of
                        // being started again.
                        if (svcModel.GetServiceStatus() != ServiceControllerStatus.Running)
                        {
                            svcModel.StartService();
                        }
                        else
                        {
                            svcModel.SetVerificationComplete();
                        }
                    }
                    catch (EndOfSetupServiceViewModel.StartServiceException)
                    {
                        if (IsFlagSet(ServiceFlags.TerminiateStartupOnFailure))
                        {
                            throw;
                        }
                    }
                    catch (KeyNotFoundException)
                    {
                        // Reached when the service has no view model. A service in a self-exiting
                        // group is started directly here; an optional service that is not
                        // automatic is left alone.
                        if (IsFlagSet(ServiceFlags.ExpectServiceToExitAfterStartup))
                        {
                            try
                            {
                                // Start failures here are only logged, so a self-exiting service
                                // never stops startup.
                                service.Start();
                            }
                            catch (Exception exception)
                            {
                                // Very unlikely that starting pishutev itself would bring down startup,
                                // but the thought has been raised, so I'm adding this log message to cover that scenario
                                Logger.LogMessage("Failed to start service: {0}, Error: {1}", service.ServiceName, exception.Message);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Runs after StartServices for the same group; groups without RequiresValidation
            /// return at once.
            /// </summary>
            internal void VerifyGroup()
            {
                if (!IsFlagSet(ServiceFlags.RequiresValidation))
                {
                    return;
                }

                if (IsFlagSet(ServiceFlags.UseAflinkSpecialValidation))
                {
                    // Returns quietly when piaflink is missing, or when it was left out of the
                    // view model because it is not automatic.
                    if (!m_ServiceList.Any() ||
                        !m_ServiceStartupHelper.m_ServiceViewModelDictionary.ContainsKey(m_ServiceList[0].ServiceName.ToLowerInvariant()))
                    {
                        Logger.LogMessage("Skipping PI AF Link validation because PIAFLink is not installed or not set to start automatically.");
                        return;
                    }

                    EndOfSetupServiceViewModel svcModel = GetServiceViewModel(m_ServiceList[0]);
                    try
                    {
                        var helper = new PIaflinkHelper(m_ServiceStartupHelper.m_Wizard);
                        // The returned message is not inspected here. Any exception, including one
                        // from the message query, marks the service failed and is rethrown as
                        // PiAflinkServiceStartupException.
                        helper.WaitForAfLinkConnectionMessage();
                        svcModel.SetVerificationComplete();
                    }
                    catch (Exception exception)
                    {
                        svcModel.SetVerificationFailure(exception.Message);
                        throw new PiAflinkServiceStartupException("Rethrowing exception", exception);
                    }
                }
                else
                {
                    foreach (ServiceController service in m_ServiceList)
                    {
                        EndOfSetupServiceViewModel svcModel = GetServiceViewModel(service);
                        // Block uses the BlockForSubsystem helper built in the constructor. A
                        // BlockException marks the service failed and ends startup through
                        // DataArchiveStartupServiceUnresponsiveException.
                        if (svcModel.IsVerificationRequired())
                        {
                            try
                            {
                                Logger.LogMessage("Blocking until Data Archive service {0} is responsive", service.ServiceName);
                                Block(service);
                                svcModel.SetVerificationComplete();
                            }
                            catch (BlockForSubsystem.BlockException exception)
                            {
                                svcModel.SetVerificationFailure(exception.Message);
                                throw new DataArchiveStartupServiceUnresponsiveException("Rethrowing block exception", exception);
                            }
                        }
                    }

                    // Runs only after every service in the group has passed verification, because
                    // the check sits outside the loop.
                    if (IsFlagSet(ServiceFlags.WaitToExitStandAloneModeAfterGroupStarts))
                    {
                        try
                        {
                            // The status text is shown while waiting and is cleared in the finally
                            // block, whether the wait succeeds or throws.
                            m_ServiceStartupHelper.m_EndOfSetupServiceListViewModel.ServiceListStateMessage = "Waiting for Data Archive to exit stand alone mode";
                            StandaloneModeHelper standAloneHelper = new StandaloneModeHelper(Directories.GetAdmDirectory());
                            standAloneHelper.WaitToExitStandaloneMode(120);
                        }
                        catch (StandaloneModeHelper.StandaloneModeException exception)
                        {
                            throw new DataArchiveStartupStandaloneModeException("Re-throwing StandaloneModeException", exception);
                        }
                        finally
                        {
                            m_ServiceStartupHelper.m_EndOfSetupServiceListViewModel.ServiceListStateMessage = null;
                        }
                    }
                }
            }
        }

        #region Constructors
        /// <summary>
        /// Groups run in the order they are added here, so moving an AddGroup call changes the
        /// start order. View models are created only after every group exists, so a missing
        /// required service aborts construction before any view model is made.
        /// </summary>
        public ServiceStartupHelper(WizardViewModel wizard, EndOfSetupServiceListViewModel viewModel)
        {
            m_Wizard = wizard;
            m_EndOfSetupServiceListViewModel = viewModel;
            m_BlockForSubsystemHelper = new BlockForSubsystem(Directories.GetAdmDirectory(), 600);

            /// Set up the group of services that need to be started in the proper order (PI service dependencies aren't always what we want)
            /// Service groups are started in the order that they are declared here

            AddGroup(ServiceFlags.StartOnlyIfAutomaticService, "afservice");

            AddGroup(ServiceFlags.TerminiateStartupOnFailure, "pinetmgr");
            AddGroup(
                        ServiceFlags.RequiresValidation |
                        ServiceFlags.TerminiateStartupOnFailure,
                        "pimsgss",
                        "pilicmgr"
                        );
            AddGroup(
                        ServiceFlags.RequiresValidation |
                        ServiceFlags.WaitToExitStandAloneModeAfterGroupStarts |
                        ServiceFlags.TerminiateStartupOnFailure,
                        "piupdmgr",
                        "pibasess",
                        "pisnapss",
                        "piarchss"
                        );

            AddGroup(
                        ServiceFlags.RequiresValidation |
                        ServiceFlags.TerminiateStartupOnFailure,
                        "pibackup"
                        );

            // Decided once, when the helper is built: pishutev is added only if pisnapss is not
            // running at that moment.
            if (ServicesHelper.GetService("pisnapss").Status != ServiceControllerStatus.Running)
            {
                Logger.LogMessage("The pishutev service will be started because pisnapss was not running");

                AddGroup(
                            ServiceFlags.ExpectServiceToExitAfterStartup,
                            "pishutev"
                            );
            }

            AddGroup(
                        ServiceFlags.RequiresValidation |
                        ServiceFlags.StartOnlyIfAutomaticService |
                        ServiceFlags.UseAflinkSpecialValidation,
                        "piaflink");

            AddGroup(
                        ServiceFlags.CheckIfLicensedBeforeStarting |
                        ServiceFlags.StartOnlyIfAutomaticService,
                        "pisqlss",
                        "pitotal",
                        "pialarm",
                        "pipeschd",
                        "pibatch"
                        );

            AddGroup(
                        ServiceFlags.StartOnlyIfAutomaticService,
                        "piacenetscheduler",
                        "PIAnalyticsScheduler",
                        "pisqldas",
                        "pioledbentagent",
                        "pilogsrv",
                        "rmp_sk",
                        "random",
                        "piperfmon",
                        "piping",
                        "pisnmp",
                        "pibagen",
                        "pirecalc"
                        );

            // Creates the monitored view models in group order.
            foreach (ServiceGroup serviceGroup in m_ServiceGroupList)
            {
                serviceGroup.AddToViewModel();
            }
        }

        /// <summary>
        /// The flags apply to every name in the call.
        /// </summary>
        private void AddGroup(ServiceFlags flags, params string[] serviceNames)
        {
            m_ServiceGroupList.Add(new ServiceGroup(this, flags, serviceNames.ToArray()));
        }

        private WizardViewModel m_Wizard;
        private List<ServiceGroup> m_ServiceGroupList = new List<ServiceGroup>();
        /// <summary>
        /// Keyed by the lower-cased service name; holds only the services that are monitored.
        /// </summary>
        private Dictionary<string, EndOfSetupServiceViewModel> m_ServiceViewModelDictionary = new Dictionary<string, EndOfSetupServiceViewModel>();
        private EndOfSetupServiceListViewModel m_EndOfSetupServiceListViewModel;
        private BlockForSubsystem m_BlockForSubsystemHelper;
        #endregion

        /// <summary>
        /// Get the view models for all services that need to be monitored
        /// </summary>
        public List<EndOfSetupServiceViewModel> GetEndOfSetupServiceViewModelList()
        {
            return m_ServiceViewModelDictionary.Values.ToList();
        }

        /// <summary>
        /// Start all the PI services
        /// </summary>
        public void StartServices()
        {
            // Each group is started and verified before the next one starts, so a rethrown failure
            // leaves later groups untouched.
            foreach (ServiceGroup serviceGroup in m_ServiceGroupList)
            {
                serviceGroup.StartServices();
                serviceGroup.VerifyGroup();
            }

            // After all groups, the collective view model, if present, is updated: synchronously
            // in silent installs and asynchronously otherwise.
            if (m_Wizard.PublicViews.pi3ShowCollectiveManagerViewModel != null)
            {
                if (m_Wizard.GetCommandLineOptions().IsSilentInstallation)
                {
                    m_Wizard.PublicViews.pi3ShowCollectiveManagerViewModel.UpdateCollective();
                }
                else
                {
                    m_Wizard.PublicViews.pi3ShowCollectiveManagerViewModel.UpdateCollectiveAsync();
                }
            }
        }

        public bool ContainsService(string serviceName)
        {
            // True if any group built its list with this service, even an optional service that
            // has no view model.
            return m_ServiceGroupList.Any(group => @group.ContainsService(serviceName));
        }
    }
}
