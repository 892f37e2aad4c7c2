/*
 * Runs the whole application from the WPF startup event. It parses the command-line switches,
 * registers with the local network subsystem, and then sends control down one of several modes:
 * silent ini edit, health query, about box, message window, upgrade, add-server or the main
 * window. ShutdownMode is explicit, so each mode ends by calling Shutdown with a value from
 * ShutdownCodes. Static state is shared across the modes: _silent, set while parsing, suppresses
 * prompts, and the two DNS bags filled by GetFoundServerCount and its helpers are handed to the
 * add-server wizard. Named global event handles keep a second UI instance out, and elevation is
 * obtained by relaunching the executable.
 */
using BufferingManager.Properties;
using OSIsoft.I18N;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Net;
using OSIsoft.PI.Net.BufferConfiguration;
using OSIsoft.PI.Net.BufferHealth;
using OSIsoft.PI.Net.Extensions.WPF;
using OSIsoft.SMT.Buffering;
using OSIsoft.SMT.Buffering.Configuration;
using OSIsoft.SMT.Buffering.Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Resources;
using System.Windows.Threading;
using OSIsoft;
using NonLocalizable = BufferingManager.Properties.NonLocalizable;
using Resources = BufferingManager.Properties.Resources;
using Buffer = OSIsoft.PI.Net.Buffer;

namespace BufferingManager
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region Fields

        /// <summary>
        /// Exit codes passed to Application.Shutdown so a calling setup kit or script can tell why
        /// the process ended. Failures are negative values, and the plain Shutdown() calls
        /// elsewhere leave the exit code at 0 for success or nothing-to-do.
        /// </summary>
        internal static class ShutdownCodes
        {
            /// <summary>
            /// Used for elevation relaunch failures other than a cancelled prompt, unexpected
            /// buffer subsystem errors and unhandled dispatcher exceptions.
            /// </summary>
            internal const int Generic = -1;
            /// <summary>
            /// Set when ConnectionManager.AddApplicationID still fails on its second attempt in
            /// Application_Startup.
            /// </summary>
            internal const int UnableToStartPINS = -2;
            internal const int InvalidArgument = -3;
            internal const int PIBufssNotRunning = -4;
            /// <summary>
            /// Set by GetHealth when the selected health collection lacks the InputBuffering entry.
            /// </summary>
            internal const int HealthNotReturned = -5;
            internal const int PIBufferingNotEnabled = -6;
            internal const int PIBufferingCouldNotBeEnabled = -7;
            internal const int PIApiBufferingCouldNotBeEnabled = -8;
            /// <summary>
            /// Set by IsProcessRunning when the named global event already existed, meaning another
            /// instance holds that UI slot.
            /// </summary>
            internal const int ProgramAlreadyInUse = -9;
            internal const int PIBufssVersionNotSupported = -10;
            internal const int AdminPrivilegesNotGranted = -11;
            internal const int UserCanceled = -12;
            /// <summary>
            /// Only a silent add-server run returns this, when at least one requested server could
            /// be neither matched nor verified with default settings.
            /// </summary>
            internal const int NotAllServersAdded = -13;
            /// <summary>
            /// The health query reports its result only through the exit code. Even a healthy
            /// buffer exits with a negative value here, -16 to -19 for Ok, Warning, Error and
            /// Critical.
            /// </summary>
            internal const int HealthOK = -16;
            internal const int HealthWarning = -17;
            internal const int HealthError = -18;
            internal const int HealthCritical = -19;
            /// <summary>
            /// Returned when the health call throws, or when the requested server appears in
            /// FailedToInitializeBufferServers rather than in the health collection.
            /// </summary>
            internal const int HealthFailedToInitialize = -20;
            internal const int HealthServerNotReturned = -21;
        }

        /// <summary>
        /// Status codes compared against PIStatus.Code and PIException.StatusCode.
        /// BufferTempFilesStillExist turns a failed default-settings buffer test into a success in
        /// GetFoundServerCount.
        /// </summary>
        private const int BufferTempFilesStillExist = -11417;
        /// <summary>
        /// ShowMainUI and AddNewServer treat these two codes as the buffer subsystem not running
        /// and exit with PIBufssNotRunning instead of the generic code.
        /// </summary>
        private const int BufferClientIsNotConnected = -10733;
        private const int BufferClientIsNotInitialized = -10727;

        /// <summary>
        /// ApplicationGuid is registered with ConnectionManager at startup. MainUIGuid and
        /// AddServerUIGuid name the global event handles that IsProcessRunning uses to allow one
        /// main window and one add-server wizard at a time.
        /// </summary>
        internal static string ApplicationGuid = NonLocalizable.bd7a892b_d561_4383_b441_7b5aa8b55f29;
        internal static string MainUIGuid = NonLocalizable._79CE59DC_EFFA_4EE2_AEBF_AED27AE5EFCF;
        internal static string AddServerUIGuid = NonLocalizable._3AB1B092_0A59_4777_9102_F9055D8239BB;

        /// <summary>
        /// Set once by the silent switch during argument parsing and read by every later path: it
        /// hides message boxes, makes GetFoundServerCount test buffering itself, and makes
        /// AddNewServer exit instead of opening the wizard.
        /// </summary>
        private static bool _silent;

        /// <summary>
        /// Holds the handle created by the latest IsProcessRunning call, so the named event stays
        /// referenced after that method returns.
        /// </summary>
        private static EventWaitHandle _processStartEventWaitHandle;

        #endregion
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public App()
        {
            // Sets the UI culture on the startup thread so resource strings load in the chosen
            // language. Culture is per thread, so every worker lambda below repeats this call.
            LanguageRegistry.SetMyCurrentThreadUICulture(true);
        }

        #endregion

        /// <summary>
        /// Returns how many of addServers are either already buffered or pass a default-settings
        /// buffer test in silent mode. Each non-empty entry adds at most one to the count. As side
        /// effects it rebuilds _addServerDnsEntries, builds _kstDnsEntries on first need, and may
        /// add missing servers to the known servers table. If either batch of DNS lookups fails as
        /// a whole, it returns 0.
        /// </summary>
        private static int GetFoundServerCount(string[] addServers, BufferedServerInformation bufferedServers)
        {
            int foundCount = 0;

            // Recreated on every call so the wizard later receives only the lookups for this
            // request.
            _addServerDnsEntries = new ConcurrentBag<Tuple<string, IPHostEntry>>();
            Task retrieveAddServerDns = null;
            if (addServers != null)
            {
                // The add-server lookups run in the background while the existing-configuration
                // lookups below also run. Both are joined before any matching starts.
                retrieveAddServerDns = Task.Factory.StartNew(
                    () =>
                    {
                        return Parallel.ForEach(
                            addServers,
                            (addServerName) =>
                            {
                                LanguageRegistry.SetMyCurrentThreadUICulture(true);
                                if (string.IsNullOrEmpty(addServerName))
                                {
                                    // Empty names produce no bag entry, so they are never matched
                                    // or counted.
                                    return;
                                }
                                IPHostEntry addServerDnsEntry = null;
                                try
                                {
                                    // A failed lookup is logged but the tuple is still added with
                                    // a null IPHostEntry. Matching then falls back to comparing
                                    // the raw name only.
                                    addServerDnsEntry = Dns.GetHostEntry(addServerName);
                                    Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Successfully_looked_up_DNS_entry_for_server_to_be_added___0__, addServerName), 1051, false);
                                }
                                catch (Exception e)
                                {
                                    Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Unable_to_lookup_DNS_entry_for_server_to_be_added___0______1_, addServerName, e.Message), 1052, false);
                                }
                                _addServerDnsEntries.Add(new Tuple<string, IPHostEntry>(addServerName, addServerDnsEntry));
                            });
                    });
            }

            // Holds one (physical server name, DNS entry or null) pair for each physical member of
            // every logical server in the current buffer configuration.
            ConcurrentBag<Tuple<string, IPHostEntry>> existingConfigurationDnsEntries = new ConcurrentBag<Tuple<string, IPHostEntry>>();
            if (bufferedServers != null && bufferedServers.LogicalServers != null)
            {
                Task retrieveDns = null;
                retrieveDns = Task.Factory.StartNew(
                    () =>
                    {
                        // Nested parallel loops: one task per logical server, each fanning out
                        // over its physical servers. Exceptions from inner loops arrive nested,
                        // which is why the handler below flattens them.
                        return Parallel.ForEach(
                            bufferedServers.LogicalServers,
                            (logical) =>
                            {
                                if (logical.Value != null && logical.Value.PhysicalServersBufferConfiguration != null)
                                {
                                    Parallel.ForEach(logical.Value.PhysicalServersBufferConfiguration,
                                        (physical) =>
                                        {
                                            LanguageRegistry.SetMyCurrentThreadUICulture(true);
                                            IPHostEntry configuredServerDnsEntry = null;
                                            try
                                            {
                                                configuredServerDnsEntry = Dns.GetHostEntry(physical.Key);
                                                Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Successfully_looked_up_DNS_entry_for_existing_configured_buffered_server___0__, physical.Key), 1053, false);
                                            }
                                            catch (Exception e)
                                            {
                                                Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Unable_to_lookup_DNS_entry_for_existing_configured_buffered_server___0______1_, physical.Key, e.Message), 1054, false);
                                            }
                                            existingConfigurationDnsEntries.Add(new Tuple<string, IPHostEntry>(physical.Key, configuredServerDnsEntry));
                                        });
                                }
                            });
                    });

                if (retrieveDns != null)
                {
                    try
                    {
                        // The existing-configuration lookups are joined first. Flatten unwraps the
                        // AggregateExceptions nested by the inner Parallel.ForEach so each message
                        // is logged on its own line.
                        retrieveDns.Wait();
                    }
                    catch (AggregateException ex)
                    {
                        StringBuilder error = new StringBuilder(BufferingManager.Properties.Resources.Error_retrieving_DNS_entries_for_existing_known_servers_table_entries_);
                        ex = ex.Flatten();
                        foreach (var e in ex.InnerExceptions)
                        {
                            error.AppendLine(e.Message);
                        }
                        Globals.WriteMessage(error.ToString(), 1057, true);
                        // Returning 0 makes AddNewServer treat every server as unconfigured, so it
                        // opens the wizard, or exits with NotAllServersAdded in silent mode.
                        return 0;
                    }
                    catch (Exception e)
                    {
                        Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Generic_error_retrieving_DNS_entries_for_existing_known_servers_table_entries____0_, e.Message), 1058, true);
                        return 0;
                    }
                }
            }

            if (retrieveAddServerDns != null)
            {
                try
                {
                    // Join the add-server lookups started at the top, with the same all-or-nothing
                    // failure handling as above.
                    retrieveAddServerDns.Wait();
                }
                catch (AggregateException ex)
                {
                    StringBuilder error = new StringBuilder(BufferingManager.Properties.Resources.Error_retrieving_DNS_entries_for_servers_being_added_);
                    ex = ex.Flatten();
                    foreach (var e in ex.InnerExceptions)
                    {
                        error.AppendLine(e.Message);
                    }
                    Globals.WriteMessage(error.ToString(), 1055, true);
                    return 0;
                }
                catch (Exception e)
                {
                    Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Generic_error_retrieving_DNS_entries_for_servers_being_added____0_, e.Message), 1056, true);
                    return 0;
                }
            }

            if (_addServerDnsEntries != null)
            {
                foreach (var addServerEntry in _addServerDnsEntries)
                {
                    if (!string.IsNullOrEmpty(addServerEntry.Item1))
                    {
                        // Set by any of the name, host-name or address tests below, not only by
                        // literal name equality, and it ends the scan at the first hit.
                        bool exactNameMatch = false;
                        foreach (var existingConfigurationEntry in existingConfigurationDnsEntries)
                        {
                            if (!string.IsNullOrEmpty(addServerEntry.Item1))
                            {
                                if (String.Equals(addServerEntry.Item1, existingConfigurationEntry.Item1, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    //Added server matches existing configuration
                                    exactNameMatch = true;
                                    break;
                                }
                                else
                                {
                                    if (addServerEntry.Item2 != null)
                                    {
                                        //Added server looked up: host name matches existing configuration
                                        if (String.Equals(addServerEntry.Item2.HostName, existingConfigurationEntry.Item1, StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            exactNameMatch = true;
                                            break;
                                        }

                                        //Added server looked up: ip matches existing configuration
                                        if (addServerEntry.Item2.AddressList.Any(addServerIP => String.Equals(addServerIP.ToString(), existingConfigurationEntry.Item1, StringComparison.CurrentCultureIgnoreCase)))
                                        {
                                            exactNameMatch = true;
                                        }
                                        if (exactNameMatch)
                                        {
                                            break;
                                        }
                                    }
                                    if (existingConfigurationEntry.Item2 != null)
                                    {
                                        //Added server matches existing configuration host name
                                        if (String.Equals(addServerEntry.Item1, existingConfigurationEntry.Item2.HostName, StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            exactNameMatch = true;
                                            break;
                                        }
                                        if (addServerEntry.Item2 != null)
                                        {
                                            //Added server looked up: host name matches existing configuration
                                            if (String.Equals(addServerEntry.Item2.HostName, existingConfigurationEntry.Item1, StringComparison.CurrentCultureIgnoreCase))
                                            {
                                                exactNameMatch = true;
                                                break;
                                            }

                                            //Added server looked up: ip matches existing configuration
                                            foreach (var addServerIP in addServerEntry.Item2.AddressList)
                                            {
                                                // Addresses are compared through their ToString
                                                // text, so an IPv4 address and its IPv6-mapped form
                                                // count as different.
                                                if (existingConfigurationEntry.Item2.AddressList.Any(existingConfigurationIP => addServerIP.ToString() == existingConfigurationIP.ToString()))
                                                {
                                                    exactNameMatch = true;
                                                }
                                                if (exactNameMatch)
                                                {
                                                    break;
                                                }
                                            }
                                            if (exactNameMatch)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }


                            }
                        }

                        ConnectionEntity existingKnownServersTableEntry = null;
                        if (exactNameMatch)
                        {
                            // A matched server counts as found and skips the buffering test below,
                            // because that test only runs when no match was found.
                            foundCount++;
                            Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Found_an_existing_buffered_connection_for_server___0__, addServerEntry.Item1), 1059, false);
                        }
                        else
                        {
                            Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.No_existing_buffered_connection_found_for_server___0__, addServerEntry.Item1), 1060, false);
                        }

                        // The known-servers DNS cache is built lazily on the first requested
                        // server and reused for the rest of this call and for any later call in
                        // the process. It is then handed to AddNewServerWindow.
                        if (_kstDnsEntries == null)
                        {
                            GetKstDnsEntries();
                        }
                        // Globals.AnyNameMatch decides whether a cached entry refers to the same
                        // server. Only the first match is used; its ConnectionEntity is the third
                        // tuple item.
                        foreach (var kstEntry in _kstDnsEntries.Where(kstEntry => Globals.AnyNameMatch(kstEntry, addServerEntry)))
                        {
                            Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Found_a_Known_Servers_Table_match_for_server___0__, addServerEntry.Item1), 1061, false);
                            existingKnownServersTableEntry = kstEntry.Item3;
                            break;
                        }

                        bool wasNewlyAdded = false;
                        // A server missing from the known servers table is added by name, with the
                        // name also used as its path and the port fixed at 5450. The entry is then
                        // re-read so alias and DNS handling work on the stored form.
                        if (existingKnownServersTableEntry == null)
                        {
                            Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.No_Known_Servers_Table_entry_found_for_server___0__, addServerEntry.Item1), 1062, false);
                            //Server not found in Known Servers Table, add it
                            ConnectionEntity serverEntity = new ConnectionEntity
                            {
                                Name = addServerEntry.Item1,
                                ServerPath = addServerEntry.Item1,
                                ServerPort = 5450
                            };
                            // If AddAndConfirmConnection fails, existingKnownServersTableEntry
                            // stays null. The server is then neither tested nor counted, so it is
                            // left for the wizard.
                            if (Globals.AddAndConfirmConnection(serverEntity, out string returnMessage))
                            {
                                wasNewlyAdded = true;
                                try
                                {
                                    existingKnownServersTableEntry = Globals.PISDKRegDP.GetConnection(addServerEntry.Item1);
                                }
                                catch (Exception ex)
                                {
                                    Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Error_retrieving_server_from_the_KST___0_____1_, addServerEntry.Item1, ex.Message), 1063, true);
                                }

                                // An alias entry points at another entry through ServerPath. The
                                // target is followed one step so the DNS cache and buffer test use
                                // the real connection.
                                if (existingKnownServersTableEntry != null && existingKnownServersTableEntry.IsAlias)
                                {
                                    try
                                    {
                                        existingKnownServersTableEntry = Globals.PISDKRegDP.GetConnection(existingKnownServersTableEntry.ServerPath);
                                    }
                                    catch (Exception ex)
                                    {
                                        Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Error_retrieving_server_from_the_KST___0_____1_, addServerEntry.Item1, ex.Message), 1064, true);
                                    }
                                }
                                if (existingKnownServersTableEntry != null)
                                {
                                    DomainTable domainTable = Globals.PISDKRegDP.GetDomainTable();
                                    // Adding the new entry to the shared KST cache lets later
                                    // servers in this same loop match against it without
                                    // rebuilding the cache.
                                    AddKstDnsEntry(existingKnownServersTableEntry.Name, existingKnownServersTableEntry, domainTable);
                                }
                            }
                        }


                        if (!exactNameMatch && existingKnownServersTableEntry != null)
                        {
                            if (Globals.PISDKRegDP == null)
                            {
                                //There was an exception getting the old regDP, make a new one
                                Globals.PISDKRegDP = new PISDKRegistryDirectoryProvider();
                            }
                            Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Retrieving_entry_details_from_known_servers_table_for_connection___0__, existingKnownServersTableEntry.Name), 1065, false);
                            var currentService = Globals.PISDKRegDP.GetService(existingKnownServersTableEntry);
                            if (currentService == null)
                            {
                                //This shouldn't happen, but just in case report this
                                Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Unable_to_retrieve_entry_details_for_connection___0__, existingKnownServersTableEntry.Name), 1066, false);
                                // Skips to the next requested server without counting this one.
                                continue;
                            }
                            // A connection that was just added was confirmed by
                            // AddAndConfirmConnection. An existing entry is re-confirmed only when
                            // its service has no roles. An existing entry with roles keeps the
                            // default of true.
                            bool promptToTestConnection = true;
                            if (!wasNewlyAdded)
                            {
                                if ((currentService.Roles == null) || currentService.Roles.Count == 0)
                                {
                                    promptToTestConnection = Globals.ConfirmConnection(currentService.Name, out string connectionErrorMessage);
                                }
                            }
                            // The default-settings buffer test only runs in silent mode. In
                            // interactive mode these servers stay uncounted, so the not-all-found
                            // branch in AddNewServer opens the wizard to configure them.
                            if (promptToTestConnection && _silent)
                            {
                                string verifyBufferingErrorMessage = null;
                                bool verifyBufferingSuccess = false;
                                PIStatus verifyBufferingStatus = null;
                                Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Check_buffering_connection_to___0___using_default_settings, currentService.Name), 1067, false);
                                try
                                {
                                    // A thrown exception is treated like a failed test, with its
                                    // message kept for the log line below.
                                    verifyBufferingSuccess = Buffer.CanCreateBuffer(currentService, out verifyBufferingStatus, out verifyBufferingErrorMessage);

                                }
                                catch (Exception e)
                                {
                                    verifyBufferingSuccess = false;
                                    verifyBufferingErrorMessage = String.Format(BufferingManager.Properties.Resources.Exception___0_, e.Message);
                                }
                                // BufferTempFilesStillExist overrides a failure result: the
                                // connection is counted as buffered even though CanCreateBuffer
                                // returned false.
                                if ((verifyBufferingStatus != null) && (verifyBufferingStatus.Code == BufferTempFilesStillExist))
                                {
                                    verifyBufferingSuccess = true;
                                }
                                if (verifyBufferingSuccess)
                                {
                                    Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Buffering_connection_to___0___using_default_settings_was_successful__no_additional_configuration_needed_, currentService.Name), 1068, false);
                                    foundCount++;
                                }
                                else
                                {
                                    Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Buffering_connection_to___0___using_default_settings_failed____1_, currentService.Name, verifyBufferingErrorMessage), 1069, false);
                                }
                            }
                        }
                    }
                }
            }

            // AddNewServer compares this against the number of entries after loopback removal.
            // Equality means nothing needs the wizard.
            return foundCount;
        }

        /// <summary>
        /// Known servers table cache: for a collective, one tuple per member (member name, role
        /// host path, collective entity, DNS entry or null); otherwise one tuple (connection name,
        /// server path, entity, DNS entry or null). It is filled concurrently, hence ConcurrentBag.
        /// </summary>
        private static ConcurrentBag<Tuple<string, string, ConnectionEntity, IPHostEntry>> _kstDnsEntries = null;
        /// <summary>
        /// Rebuilds the known servers table cache from scratch and looks up every non-alias
        /// connection in parallel. If the connection table cannot be read, the exception is
        /// swallowed and the cache stays empty, so no known-servers matches are found.
        /// </summary>
        private static void GetKstDnsEntries()
        {
            _kstDnsEntries = new ConcurrentBag<Tuple<string, string, ConnectionEntity, IPHostEntry>>();

            IConnectionTable connectionTable = null;
            try
            {
                connectionTable = Globals.PISDKRegDP.GetConnectionTable();
            }
            catch (Exception)
            {

            }
            // One domain table is read up front and shared by all parallel workers for role
            // resolution in AddKstDnsEntry.
            DomainTable domainTable = Globals.PISDKRegDP.GetDomainTable();
            if (connectionTable != null && connectionTable.Connections != null)
            {
                Parallel.ForEach(connectionTable.Connections,
                    item =>
                    {
                        LanguageRegistry.SetMyCurrentThreadUICulture(true);
                        // Aliases are skipped here because they only point at another entry that
                        // is cached under its own name.
                        if (item.Value.IsAlias)
                        {
                            return;
                        }
                        AddKstDnsEntry(item.Key, item.Value, domainTable);
                    });
            }

        }

        /// <summary>
        /// Adds DNS data for one known servers table connection to _kstDnsEntries. It is called
        /// from parallel workers and from GetFoundServerCount, so it only appends to the concurrent
        /// bag. A collective expands into one entry per member; a single server yields one entry.
        /// </summary>
        private static void AddKstDnsEntry(string entryName, ConnectionEntity ce, DomainTable domainTable)
        {
            ConnectionBinding binding = ce.Binding; // ce is the collective

            if (binding.IsCollective)
            {
                //It is a collective
                Parallel.ForEach(binding.RoleSettings,
                    member =>
                    {
                        LanguageRegistry.SetMyCurrentThreadUICulture(true);
                        IPHostEntry dnsEntry = null;
                        try
                        {
                            dnsEntry = Dns.GetHostEntry(member.Value.Name);
                            Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Successfully_looked_up_DNS_entry_for_KST_member_node___0__, member.Value.Name), 1070, false);
                        }
                        catch (Exception hEx)
                        {
                            Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Unable_to_lookup_DNS_entry_for_KST_member_node___0______1_, member.Value.Name, hEx.Message), 1071, false);
                        }
                        // Each member must correspond to exactly one role whose host name equals
                        // the member name, ignoring case. Single throws on zero or several
                        // matches, and inside Parallel.ForEach that exception reaches the caller
                        // wrapped in an AggregateException.
                        var role = ce.GetOrCreateService(domainTable)
                            .Roles.Values.Single(x => string.Equals(x.Host.Name, member.Value.Name, StringComparison.InvariantCultureIgnoreCase));
                        _kstDnsEntries.Add(new Tuple<string, string, ConnectionEntity, IPHostEntry>(member.Value.Name, role.Host.Path, ce, dnsEntry));
                    });
            }
            else
            {
                IPHostEntry dnsEntry = null;
                try
                {
                    // entryName is used only for this lookup. The stored tuple below takes its
                    // name and path from the ConnectionEntity itself.
                    dnsEntry = Dns.GetHostEntry(entryName);
                    Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Successfully_looked_up_DNS_entry_for_KST_server___0__, entryName), 1072, false);
                }
                catch (Exception ex)
                {
                    Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Unable_to_lookup_DNS_entry_for_KST_server___0______1_, entryName, ex.Message), 1073, false);
                }
                _kstDnsEntries.Add(new Tuple<string, string, ConnectionEntity, IPHostEntry>(ce.Name, ce.ServerPath, ce, dnsEntry));
            }
        }


        /// <summary>
        /// Requested server names with their DNS results (null when lookup failed). Filled by
        /// GetFoundServerCount and passed to AddNewServerWindow as AddServerInfo.
        /// </summary>
        private static ConcurrentBag<Tuple<string, IPHostEntry>> _addServerDnsEntries = null;


        /// <summary>
        /// Performs an upgrade with no UI through a BufferingWizard instance. It reads the existing
        /// interfaces, the PIClient ini servers and the legacy XML, settles the queue path and the
        /// service account SID, and loads the servers. It then either finishes an earlier upgrade
        /// with a small cleanup, or rewrites the ini, XML and upgrade-marker files, reconfigures
        /// and restarts services, checks connections and writes an upgrade report.
        /// </summary>
        private static void SilentUpgradeBufss(bool setupStoppedBufserv, bool setupStoppedBufservX64, bool dataArchiveSetup, Version previousBufss)
        {
            Globals.WriteMessage(BufferingManager.Properties.Resources.Silent_upgrade_running_, 1074, false);
            // TaskScheduler.FromCurrentSynchronizationContext throws when the calling thread has
            // no synchronization context, so this must run on the WPF startup thread.
            Globals.MakeSilent(TaskScheduler.FromCurrentSynchronizationContext());
            BufferingWizard bufferingWizard = new BufferingWizard();
            bufferingWizard.AllBufferingSettings.Global.TempDirectory = Globals.CreateTempDirectoryIfNotExists();
            // Service and interface discovery come before the configuration reads so that
            // LoadServers and the later service steps see the current machine state.
            bufferingWizard.GetBufferingService();
            bufferingWizard.Interfaces.FullInterfaceScan();
            Globals.WriteMessage(BufferingManager.Properties.Resources.Read_BSL_from_piclient_ini_, 1075, false);
            bufferingWizard.PIClientINIServers = BufferingConfiguration.GetPIClientIniServerInformation();
            Globals.WriteMessage(BufferingManager.Properties.Resources.Read_existing_buffering_configuration_XML_file_, 1076, false);
            bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml = BufferingConfiguration.ReadLegacySettings();
            Globals.WriteMessage(BufferingManager.Properties.Resources.Read_local_machine_drive_information_, 1077, false);
            bufferingWizard.AllBufferingSettings.Global.UpdateDriveInfo();
            // The queue path is chosen in one of three ways: reuse a queuePath already present in
            // the existing XML; when setup stopped either bufserv, pick GetBestBufferLocation and
            // create the XML chain to hold it; otherwise derive a location from the dat folder
            // under the PIPC path and move the queue files there.
            if (bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml != null
                && bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig != null
                && bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig != null
                && !string.IsNullOrWhiteSpace(bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig.queuePath))
            {
                Globals.VerifyDirectoryExistsAndSetSecurity(bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig.queuePath);
                bufferingWizard.AllBufferingSettings.Global.BufferQueuePath = bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig.queuePath;
            }
            else if (setupStoppedBufserv || setupStoppedBufservX64)
            {
                if (bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml == null)
                {
                    // Each level of the XML object chain is created only if missing, so an
                    // existing partial configuration keeps its other values.
                    bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml = new BufferingConfiguration();
                }
                if (bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig == null)
                {
                    bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig = new BufferingConfigurationGlobalConfig();
                }
                if (bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig == null)
                {
                    bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig = new physicalSrvConfigType();
                }
                bufferingWizard.AllBufferingSettings.Global.BufferQueuePath = bufferingWizard.AllBufferingSettings.Global.GetBestBufferLocation();
                bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig.queuePath = bufferingWizard.AllBufferingSettings.Global.BufferQueuePath;
                Globals.VerifyDirectoryExistsAndSetSecurity(bufferingWizard.AllBufferingSettings.Global.BufferQueuePath);
            }
            else
            {
                //Get the .dat queue file
                Globals.GetPIPCPath();
                string origFileLocation = Path.Combine(Globals.PIPCPath, NonLocalizable.dat);
                string newFileLocation = origFileLocation;
                // The length check makes the three-character Substring below valid.
                if (!string.IsNullOrEmpty(origFileLocation) && origFileLocation.Length > 2)
                {
                    if (!origFileLocation.StartsWith(@"\\"))
                    {
                        // A local path is reduced to its drive root, for example D:\PIPC\dat gives
                        // D:\ to GetQueuePathForDrive.
                        newFileLocation = Globals.GetQueuePathForDrive(origFileLocation.Substring(0, 3));
                    }
                    else //UNC path
                    {
                        // For a UNC path the server and share part is kept. For \\fs1\pipc\dat,
                        // the separator after the server is at index 5, the next at index 10, so
                        // the result is \\fs1\pipc\ with a trailing separator.
                        int index = origFileLocation.IndexOf(Path.DirectorySeparatorChar, 2);
                        int nextIndex;
                        if (index + 1 > origFileLocation.Length)
                        {
                            nextIndex = -1;
                        }
                        else
                        {
                            nextIndex = origFileLocation.IndexOf(Path.DirectorySeparatorChar, index + 1);
                        }
                        if (nextIndex == -1)
                        {
                            // When there is no separator after the share name, the original
                            // location is used unchanged.
                            newFileLocation = origFileLocation;
                        }
                        else
                        {
                            newFileLocation = origFileLocation.Substring(0, nextIndex) + Path.DirectorySeparatorChar;
                        }
                    }
                }
                bufferingWizard.AllBufferingSettings.Global.BufferQueuePath = newFileLocation;
                // Queue files are moved only in this third case; the first two cases keep files
                // where they are.
                Globals.MoveQueueFiles(origFileLocation, newFileLocation);
                if (bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml == null)
                {
                    bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml = new BufferingConfiguration();
                }
                if (bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig == null)
                {
                    bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig = new BufferingConfigurationGlobalConfig();
                }
                if (bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig == null)
                {
                    bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig = new physicalSrvConfigType();
                }
                bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig.queuePath = bufferingWizard.AllBufferingSettings.Global.BufferQueuePath;
            }
            // Servers are loaded after the queue path is set, and before the switch below rewrites
            // their ConnectionType.
            bufferingWizard.LoadServers();
            // For a machine account on a domain, the SID of the machine account is used, the
            // machine name with a trailing $. If there is no domain, or that SID lookup fails,
            // AccountSid is cleared and every server is switched to MEMBER_WITH_NO_AUTH. For a
            // domain account, a failed lookup is only logged and AccountSid keeps its prior value.
            // Local accounts need nothing.
            switch (bufferingWizard.AllBufferingSettings.Global.BufferingAccountInformation.BufferingServiceAccountType)
            {
                case ServiceAccountInformation.AccountType.LocalMachine:
                    if (!string.IsNullOrEmpty(IPGlobalProperties.GetIPGlobalProperties().DomainName))
                    {
                        try
                        {
                            bufferingWizard.AllBufferingSettings.Global.AccountSid = Globals.GetAccountSid(bufferingWizard.AllBufferingSettings.Global.DefaultTrustInformation.Machine + "$"); //Set the service account sid
                        }
                        catch (Exception)
                        {
                            Globals.WriteMessage(BufferingManager.Properties.Resources.Unable_to_get_machine_SID__assuming_machine_is_not_on_a_domain_, 1078, false);
                            bufferingWizard.AllBufferingSettings.Global.AccountSid = null;
                            foreach (BufferedServerSettings bufferedServerSettings in bufferingWizard.AllBufferingSettings.Servers)
                            {
                                bufferedServerSettings.ConnectionType = MemberNode.ConnectionTypes.MEMBER_WITH_NO_AUTH;
                            }
                        }
                    }
                    else
                    {
                        Globals.WriteMessage(BufferingManager.Properties.Resources.Machine_is_not_on_a_domain_, 1079, false);
                        bufferingWizard.AllBufferingSettings.Global.AccountSid = null;
                        foreach (BufferedServerSettings bufferedServerSettings in bufferingWizard.AllBufferingSettings.Servers)
                        {
                            bufferedServerSettings.ConnectionType = MemberNode.ConnectionTypes.MEMBER_WITH_NO_AUTH;
                        }
                    }
                    break;
                case ServiceAccountInformation.AccountType.Domain:
                    try
                    {
                        bufferingWizard.AllBufferingSettings.Global.AccountSid = Globals.GetAccountSid(bufferingWizard.AllBufferingSettings.Global.BufferingAccountInformation.AccountName); //Set the service account sid
                    }
                    catch (Exception ex)
                    {
                        Globals.WriteError(ex);
                    }
                    break;
                case ServiceAccountInformation.AccountType.Local:
                //No account information is needed.
                default:
                    break;
            }

            bool pibufssConfigurationExists = BufferingConfiguration.IfConfigurationFileExists();
            bool upgradeFileExists = File.Exists(Globals.GetUpgradeFileName());
            bool pibufssServiceDoesNotExistOrDisabled = Globals.DoesServiceNotExistOrDisabled(NonLocalizable.pibufss);
            // Treated as a repeat of an earlier upgrade only when the XML configuration exists,
            // the upgrade marker file exists, and the pibufss service exists and is not disabled.
            // Then only the ini is updated and the queue folder checked; no files are rewritten
            // and no services are restarted.
            bool bufservUsedPreviously = (pibufssConfigurationExists && upgradeFileExists && !pibufssServiceDoesNotExistOrDisabled);
            if (bufservUsedPreviously)
            {
                //This is a cleanup of when bufserv might have been used previously
                bufferingWizard.AllBufferingSettings.UpdatePIClientINI();
                Globals.VerifyDirectoryExistsAndSetSecurity(bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig.queuePath);
                Globals.WriteMessage(BufferingManager.Properties.Resources.Existing_PI_Buffering_upgrade_cleaned_up_configuration_, 1088, false);
            }
            else
            {
                Globals.WriteMessage(BufferingManager.Properties.Resources.Clean_piclient_ini_, 1080, false);
                // Read before CleanPIClientIni runs, so the flag records whether any of the three
                // rate keys were present in the file's earlier content.
                if (BufferingConfiguration.IsPIClientIniMaxPostRateSpecified() || BufferingConfiguration.IsPIClientIniMaxTransferObjsSpecified() || BufferingConfiguration.IsPIClientIniSendRateSpecified())
                {
                    bufferingWizard.AllBufferingSettings.IsMaxPostRateSpecified = true;
                }
                else
                {
                    bufferingWizard.AllBufferingSettings.IsMaxPostRateSpecified = false;
                }
                BufferingConfiguration.CleanPIClientIni();
                // Gets the ini queue path for the bitness or bitnesses whose bufserv the setup kit
                // stopped.
                Globals.GetPIAPIFileBufPath(out string pibufssQueuePath, setupStoppedBufserv, setupStoppedBufservX64);
                bufferingWizard.AllBufferingSettings.UpdatePIClientINI(pibufssQueuePath);
                bufferingWizard.AllBufferingSettings.UpdateBufferingConfigurationXml();

                Globals.WriteMessage(BufferingManager.Properties.Resources.Write_buffering_configuration_XML_file_, 1081, false);
                Globals.VerifyDirectoryExistsAndSetSecurity(Path.GetDirectoryName(BufferingConfiguration.GetFileName())); // Create directory if it doesn't exist
                BufferingConfiguration.Write(bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml);
                bufferingWizard.AllBufferingSettings.CreateUpgradeFile();
                if (bufferingWizard.AllBufferingSettings.Global?.BufferingConfigurationXml?.globalConfig?.defaultPhysicalSrvConfig != null) //Create directory if it doesn't exist
                {
                    if (!string.IsNullOrEmpty(bufferingWizard.AllBufferingSettings.Global?.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig.queuePath))
                    {
                        Globals.VerifyDirectoryExistsAndSetSecurity(bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig.queuePath);
                    }
                }
                bufferingWizard.AllBufferingSettings.CleanPISDKBufferingRegistry();

                // Service order: register buffering dependencies, stop bufserv, update the pibufss
                // service configuration, then start pibufss. The restart lists from the first and
                // third steps are merged so StartPIBufss restarts every affected service.
                List<ServiceToRestart> dependentServicesToRestart = bufferingWizard.AllBufferingSettings.AddBufferingDependencies();
                bufferingWizard.AllBufferingSettings.StopBufserv();
                if (dependentServicesToRestart == null)
                {
                    dependentServicesToRestart = new List<ServiceToRestart>();
                }
                List<ServiceToRestart> pibufservModification = bufferingWizard.AllBufferingSettings.UpdatePIBufssServiceConfiguration();
                if (pibufservModification != null)
                {
                    dependentServicesToRestart.AddRange(pibufservModification);
                }

                bufferingWizard.AllBufferingSettings.StartPIBufss(dependentServicesToRestart);
                bool ok = false;
                // Waiting for pibufss to answer only happens when neither the service nor the
                // dependent-service restarts reported RESTART_ERROR. Otherwise ok stays false and
                // the connection checks are skipped.
                if (bufferingWizard.AllBufferingSettings.Global.PIBufSSService.Status != ServiceToRestart.RestartStatus.RESTART_ERROR && bufferingWizard.AllBufferingSettings.Global.ServiceRestartStatus != ServiceToRestart.RestartStatus.RESTART_ERROR)
                {
                    ok = bufferingWizard.AllBufferingSettings.WaitForPIBufssToRespond(wait: true);
                }

                // When setup runs on a data archive machine, the connection checks are skipped
                // even if pibufss responded.
                if (ok && !dataArchiveSetup)
                {
                    //Lookup servers in different thread
                    List<Task> hostTasks = new List<Task>();
                    foreach (BufferedServerSettings server in bufferingWizard.AllBufferingSettings.Servers)
                    {
                        server.CheckPISecurityServers.Refresh();
                        DomainTable domainTable = Globals.PISDKRegDP.GetDomainTable();

                        // One task per member node of every buffered server. CheckConnectionOnline
                        // runs with forceShowLogonIfNeeded set, and any failures are gathered by
                        // WaitAll into one AggregateException that is logged, not rethrown.
                        hostTasks.AddRange(server.CheckPISecurityServers.Cast<MemberNode>().Select(node =>
                            Task.Factory.StartNew(() =>
                            {
                                LanguageRegistry.SetMyCurrentThreadUICulture(true);
                                //start task
                                node.CheckConnectionOnline(null, domainTable, out string connectionErrorMessage, forceShowLogonIfNeeded: true);
                            })));
                    }
                    try
                    {
                        Task.WaitAll(hostTasks.ToArray());
                    }
                    catch (AggregateException ex)
                    {
                        Globals.WriteError(ex);
                    }
                }

                // Warnings are gathered in silent form when setup stopped either bufserv. The
                // report write below is logged on failure so the upgrade still finishes.
                var upgradeOutput = bufferingWizard.AllBufferingSettings.GetWarnings(silent: (setupStoppedBufserv | setupStoppedBufservX64));
                Globals.VerifyDirectoryExistsAndSetSecurity(Path.GetDirectoryName(UpgradeOutput.GetFileName()));
                try
                {
                    UpgradeOutput.WriteXML(upgradeOutput);
                }
                catch (Exception ex)
                {
                    Globals.WriteError(ex);
                }
                Globals.WriteMessage(BufferingManager.Properties.Resources.Finished_silent_upgrade_, 1082, false);
            }

        }

        /// <summary>
        /// Elevation counts as missing only on OS major version 6 or later, when the current token
        /// is not in the Administrators role. On older versions this always returns false.
        /// </summary>
        private static bool IsRestartNeeded()
        {
            if (Environment.OSVersion.Version.Major >= 6) // Windows Vista or higher
            {
                if (!IsAdmin())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the current process token. Under UAC an unelevated administrator's filtered token
        /// is not in the Administrators role, so this returns false until the process is elevated.
        /// </summary>
        private static bool IsAdmin()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Relaunches this executable through the shell with the verb held in NonLocalizable.runas,
        /// passing the arguments through the NonLocalizable format string. A declined elevation
        /// prompt surfaces as a Win32Exception, which the callers catch. When waitForExit is true,
        /// the calling thread blocks until the child exits.
        /// </summary>
        private static void Restart(string arguments, bool waitForExit)
        {
            Globals.WriteMessage(BufferingManager.Properties.Resources.Restarting_and_requesting_Administrator_credentials_, 1083, false);
            System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
            info.UseShellExecute = true;
            info.FileName = Assembly.GetExecutingAssembly().Location;
            info.Arguments = String.Format(NonLocalizable._0___RestartAsAdminUsed, arguments);
            info.Verb = NonLocalizable.runas;

            Process process = Process.Start(info);
            if (waitForExit)
            {
                process.WaitForExit();
            }                
        }

        /// <summary>
        /// Reads InputBuffering health and reports it only through the exit code. Every path
        /// requests shutdown and returns false. A null argument reads global health; one element
        /// reads that logical server; two or more read the physical server named by the second
        /// element under the logical server named by the first, and any further elements are
        /// ignored.
        /// </summary>
        private static bool GetHealth(string[] getHealthServer)
        {
            OSIsoft.PI.Net.BufferHealth.BufferHealth health;
            BufferHealthStatus bufferHealthStatus;
            if (getHealthServer == null)
            {
                try
                {
                    health = Buffer.GetHealth(lcid: CultureInfo.CurrentCulture.LCID);
                }
                catch (Exception ex)
                {
                    Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Error_retrieving_health_information___0_, ex.Message), 1084, false);
                    Application.Current?.Shutdown(ShutdownCodes.HealthFailedToInitialize);
                    return false;
                }
                // Missing global health or a missing InputBuffering entry ends with
                // HealthNotReturned rather than a status code.
                if (health.GlobalHealth == null || !health.GlobalHealth.Contains(LogicalServerBufferHealth.InputBuffering))
                {
                    Application.Current?.Shutdown(ShutdownCodes.HealthNotReturned);
                    return false;
                }

                bufferHealthStatus = (BufferHealthStatus)health.GlobalHealth.Get(LogicalServerBufferHealth.InputBuffering).Value;
            }
            else if (getHealthServer.GetUpperBound(0) == 0)
            {
                try
                {
                    health = Buffer.GetHealth(getHealthServer[0], lcid: CultureInfo.CurrentCulture.LCID);
                }
                catch (Exception ex)
                {
                    Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Error_retrieving_health_information___0_, ex.Message), 1085, false);
                    Application.Current?.Shutdown(ShutdownCodes.HealthFailedToInitialize);
                    return false;
                }

                // A server absent from the results exits with HealthFailedToInitialize if the
                // subsystem lists it as failed to initialize, and otherwise with
                // HealthServerNotReturned.
                if (health.ServerHealthCollection == null || !health.ServerHealthCollection.ContainsKey(getHealthServer[0]))
                {
                    if (health.FailedToInitializeBufferServers != null)
                    {
                        if (health.FailedToInitializeBufferServers.ContainsKey(getHealthServer[0]))
                        {
                            Application.Current?.Shutdown(ShutdownCodes.HealthFailedToInitialize);
                            return false;
                        }
                    }
                    Application.Current?.Shutdown(ShutdownCodes.HealthServerNotReturned);
                    return false;
                }
                
                if (health.ServerHealthCollection[getHealthServer[0]].LogicalServerHealth == null || !health.ServerHealthCollection[getHealthServer[0]].LogicalServerHealth.Contains(LogicalServerBufferHealth.InputBuffering))
                {
                    Application.Current?.Shutdown(ShutdownCodes.HealthNotReturned);
                    return false;
                }

                bufferHealthStatus = (BufferHealthStatus)health.ServerHealthCollection[getHealthServer[0]].LogicalServerHealth.Get(LogicalServerBufferHealth.InputBuffering).Value;

            }
            else
            {
                try
                {
                    health = Buffer.GetHealth(getHealthServer[0], getHealthServer[1], lcid: CultureInfo.CurrentCulture.LCID);
                }
                catch (Exception ex)
                {
                    Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Error_retrieving_health_information___0_, ex.Message), 1086, false);
                    Application.Current?.Shutdown(ShutdownCodes.HealthFailedToInitialize);
                    return false;
                }

                if (health.ServerHealthCollection == null || !health.ServerHealthCollection.ContainsKey(getHealthServer[0]))
                {
                    if (health.FailedToInitializeBufferServers != null)
                    {
                        // In the two-name form, either the logical or the physical name appearing
                        // in FailedToInitializeBufferServers selects HealthFailedToInitialize.
                        if (health.FailedToInitializeBufferServers.ContainsKey(getHealthServer[0]) || health.FailedToInitializeBufferServers.ContainsKey(getHealthServer[1]))
                        {
                            Application.Current?.Shutdown(ShutdownCodes.HealthFailedToInitialize);
                            return false;
                        }
                    }
                    Application.Current?.Shutdown(ShutdownCodes.HealthServerNotReturned);
                    return false;
                }
                // The physical server is looked up under the logical server's
                // PhysicalServersHealth, so the pair must match the subsystem's own nesting.
                IReadOnlyDictionary<string, PhysicalServerHealthCollection> physicalServersHealth = health.ServerHealthCollection[getHealthServer[0]].PhysicalServersHealth;
                if (physicalServersHealth == null || !physicalServersHealth.ContainsKey(getHealthServer[1]))
                {
                    if (health.FailedToInitializeBufferServers != null)
                    {
                        if (health.FailedToInitializeBufferServers.ContainsKey(getHealthServer[0]) || health.FailedToInitializeBufferServers.ContainsKey(getHealthServer[1]))
                        {
                            Application.Current?.Shutdown(ShutdownCodes.HealthFailedToInitialize);
                            return false;
                        }
                    }
                    Application.Current?.Shutdown(ShutdownCodes.HealthServerNotReturned);
                    return false;
                }
                    
                if (!physicalServersHealth[getHealthServer[1]].Contains(PhysicalServerBufferHealth.InputBuffering))
                {
                    Application.Current?.Shutdown(ShutdownCodes.HealthNotReturned);
                    return false;
                }
                bufferHealthStatus = (BufferHealthStatus)health.ServerHealthCollection[getHealthServer[0]].PhysicalServersHealth[getHealthServer[1]].Get(PhysicalServerBufferHealth.InputBuffering).Value;
            }

            // Ok, Warning and Error map to their own codes. Critical and any other value fall to
            // HealthCritical.
            switch (bufferHealthStatus)
            {
                case BufferHealthStatus.Ok:
                    Application.Current?.Shutdown(ShutdownCodes.HealthOK);
                    return false;
                case BufferHealthStatus.Warning:
                    Application.Current?.Shutdown(ShutdownCodes.HealthWarning);
                    return false;
                case BufferHealthStatus.Error:
                    Application.Current?.Shutdown(ShutdownCodes.HealthError);
                    return false;
                case BufferHealthStatus.Critical:
                default:
                    Application.Current?.Shutdown(ShutdownCodes.HealthCritical);
                    return false;
            }
        }

        #region Methods

        /// <summary>
        /// Called when the application starts.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Required so we can do logic after the main window is closed
            ShutdownMode = ShutdownMode.OnExplicitShutdown;

            // Makes threads in this AppDomain carry a WindowsPrincipal for the current user as
            // Thread.CurrentPrincipal.
            AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);

            bool upgrade = false;
            bool addServer = false;
            bool silentAbout = false;
            bool silentRenderExtendedMessage = false;
            bool silentGetHealth = false;
            bool newInstall = false;

            bool setupStoppedBufss = false;
            bool setupStoppedBufserv = false;
            bool setupStoppedBufservX64 = false;
            bool dataArchiveSetup = false;
            bool restartedAsAdmin = false;
            bool silentModifyPiClientIniSilently = false;

            // Starts as PI_SDK. Later connection-type switches overwrite it in argument order, so
            // the last one wins, and the parent-process check further down can override all of
            // them.
            PIConnectionTypes connectionType = PIConnectionTypes.PI_SDK;
            Version previousBufss = null;
            string[] piapiServers = null;
            string[] bufssServers = null;
            string[] showHealthServers = null;
            string[] getHealthServers = null;
            string[] addServers = null;

            // The file-version attribute is logged as the build label. If the attribute is absent,
            // the Unknown resource string is logged instead.
            string buildDate = (Assembly.GetExecutingAssembly()
                 .GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false)
                 .FirstOrDefault() as AssemblyFileVersionAttribute)?.Version;
            Globals.WriteMessage(string.Format(BufferingManager.Properties.Resources.Buffering_Manager___0___Startup_arguments___1___Has_administrator_token___2_, buildDate ?? BufferingManager.Properties.Resources.Unknown, string.Join(" ", e.Args), IsAdmin()), 1001, false);

            //Iterate over the arguments
            foreach (var argument in e.Args)
            {
                string nArgument;
                // A leading / or a leading pair of backslashes has its first character replaced by
                // -, so /x and -x are treated alike.
                if (argument.StartsWith("/") || argument.StartsWith("\\\\"))
                    nArgument = string.Format("-{0}", argument.Substring(1));
                else
                    nArgument = argument;

                // Switches match whole arguments ignoring case. The prefix switches further down
                // match by StartsWith, so they are tested only after every exact form has failed.
                if (string.Equals(nArgument, NonLocalizable._Upgrade, StringComparison.InvariantCultureIgnoreCase))
                {
                    upgrade = true;
                }
                else if (string.Equals(nArgument, NonLocalizable._NewInstall, StringComparison.InvariantCultureIgnoreCase))
                {
                    newInstall = true;
                }
                else if (string.Equals(nArgument, NonLocalizable._DataArchiveSetup, StringComparison.InvariantCultureIgnoreCase))
                {
                    dataArchiveSetup = true;
                }
                else if (string.Equals(nArgument, NonLocalizable._SilentSetPIClientINIBufferingToOn))
                {
                    silentModifyPiClientIniSilently = true;
                }
                else if (string.Equals(nArgument, NonLocalizable._Silent, StringComparison.InvariantCultureIgnoreCase))
                {
                    _silent = true;
                }
                else if (string.Equals(nArgument, NonLocalizable._About, StringComparison.InvariantCultureIgnoreCase))
                {
                    silentAbout = true;
                }
                else if (string.Equals(nArgument, NonLocalizable._Messages, StringComparison.InvariantCultureIgnoreCase))
                {
                    silentRenderExtendedMessage = true;
                }
                else if (string.Equals(nArgument, NonLocalizable._SetupStoppedBufserv, StringComparison.InvariantCultureIgnoreCase))
                {
                    setupStoppedBufserv = true;
                }
                else if (string.Equals(nArgument, NonLocalizable._SetupStoppedBufservX64, StringComparison.InvariantCultureIgnoreCase))
                {
                    setupStoppedBufservX64 = true;
                }
                else if (string.Equals(nArgument, NonLocalizable._SetupStoppedBufss, StringComparison.InvariantCultureIgnoreCase))
                {
                    setupStoppedBufss = true;
                }
                else if (string.Equals(nArgument, NonLocalizable._AddServer, StringComparison.InvariantCultureIgnoreCase))
                {
                    addServer = true;
                }
                else if (string.Equals(nArgument, NonLocalizable._PIAPI, StringComparison.InvariantCultureIgnoreCase))
                {
                    connectionType = PIConnectionTypes.PI_API;
                }
                else if (string.Equals(nArgument, "-interface", StringComparison.InvariantCultureIgnoreCase))
                {
                    connectionType = PIConnectionTypes.PI_API;
                }
                else if (string.Equals(nArgument, "-piace", StringComparison.InvariantCultureIgnoreCase))
                {
                    connectionType = PIConnectionTypes.ACE_API;
                }
                else if (string.Equals(nArgument, "-other", StringComparison.InvariantCultureIgnoreCase))
                {
                    connectionType = PIConnectionTypes.Other_API;
                }
                else if (string.Equals(nArgument, NonLocalizable._ShowHealth, StringComparison.InvariantCultureIgnoreCase))
                {
                    //Accepted without further effect
                }
                else if (string.Equals(nArgument, NonLocalizable._GetHealth, StringComparison.InvariantCultureIgnoreCase))
                {
                    silentGetHealth = true;
                }
                else if (string.Equals(nArgument, NonLocalizable._RestartAsAdminUsed, StringComparison.InvariantCultureIgnoreCase))
                {
                    restartedAsAdmin = true;
                }
                else if (nArgument.StartsWith(NonLocalizable._PIAPI_, StringComparison.InvariantCultureIgnoreCase))
                {
                    //They also listed out the servers
                    connectionType = PIConnectionTypes.PI_API;

                    // The text after the prefix is split on commas and empty pieces are dropped.
                    // For example, a,,b becomes ["a","b"], and a list with nothing in it becomes
                    // null.
                    piapiServers = nArgument.Substring(NonLocalizable._PIAPI_.Length).Split(',');
                    piapiServers = RemoveEmptyEntries(piapiServers);
                }
                else if (nArgument.StartsWith(NonLocalizable._GetHealth_, StringComparison.InvariantCultureIgnoreCase))
                {
                    getHealthServers = nArgument.Substring(NonLocalizable._GetHealth_.Length).Split(',');
                    getHealthServers = RemoveEmptyEntries(getHealthServers);
                }
                else if (nArgument.StartsWith(NonLocalizable._ShowHealth_, StringComparison.InvariantCultureIgnoreCase))
                {
                    showHealthServers = nArgument.Substring(NonLocalizable._ShowHealth_.Length).Split(',');
                    showHealthServers = RemoveEmptyEntries(showHealthServers);
                }
                else if (nArgument.StartsWith(NonLocalizable._AddServer_, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The list form of the add-server switch also turns on add-server mode, so the
                    // bare switch is not needed with it.
                    addServer = true;
                    addServers = nArgument.Substring(NonLocalizable._AddServer_.Length).Split(',');
                    addServers = RemoveEmptyEntries(addServers);
                }
                else if (nArgument.StartsWith(NonLocalizable._Services_, StringComparison.InvariantCultureIgnoreCase))
                {
                    bufssServers = nArgument.Substring(NonLocalizable._Services_.Length).Split(',');
                    bufssServers = RemoveEmptyEntries(bufssServers);
                }
                else if (nArgument.StartsWith(NonLocalizable._PrevBufssVersion_, StringComparison.InvariantCultureIgnoreCase))
                {
                    var bufferVersionString = nArgument.Substring(NonLocalizable._PrevBufssVersion_.Length);
                    // -1 becomes version 0.0, which the upgrade path treats the same as no
                    // previous version. Text that Version cannot parse is logged and also leaves
                    // null.
                    if (bufferVersionString == "-1")
                    {
                        previousBufss = new Version(0, 0);
                    }
                    else
                    {
                        try
                        {
                            previousBufss = new Version(bufferVersionString);
                        }
                        catch (Exception ex)
                        {
                            Globals.WriteMessage(string.Format(BufferingManager.Properties.Resources.Unable_to_parse_previous_bufss_version__0_____1_, bufferVersionString, ex.Message), 1002, false);
                            previousBufss = null;
                        }
                    }

                }
                else // Invalid argument:
                {
                    // Any unrecognised argument stops startup with InvalidArgument before the
                    // network subsystem is contacted or any UI is shown.
                    Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Argument_is_unsupported___0_, nArgument), 1003, true);
                    Application.Current.Shutdown(ShutdownCodes.InvalidArgument);
                    return;
                }
            }

            #region Startup PINS
            // Registration gets at most two attempts. After the first failure the thread sleeps
            // until 30 seconds have passed since startTime, then retries once. For example, a
            // failure after 2 s sleeps 28 s, while a failure that itself took 40 s retries at
            // once. A second failure logs both exception records, shows a box unless silent, and
            // exits with UnableToStartPINS.
            bool startServiceCalled = false;
            StringBuilder exceptionDetails = new StringBuilder();
            DateTime startTime = DateTime.Now;
            while (true)
            {
                try
                {
                    ConnectionManager.AddApplicationID(ApplicationGuid);
                    break;
                }
                catch (Exception ex)
                {
                    if (!startServiceCalled)
                    {
                        exceptionDetails.AppendLine(String.Format(BufferingManager.Properties.Resources.First_exception___0_, DateTime.Now.ToString(NonLocalizable.dd_MMM_yyyy_HH_mm_ss)));
                    }
                    else
                    {
                        exceptionDetails.AppendLine().AppendLine().AppendLine(String.Format(BufferingManager.Properties.Resources.Second_exception___0_, DateTime.Now.ToString(NonLocalizable.dd_MMM_yyyy_HH_mm_ss)));
                    }
                    Exception currentEx = ex;
                    // Walks the whole InnerException chain. For SEH exceptions the native error
                    // code is also recorded, because the message alone may not identify the
                    // failure.
                    while (currentEx != null)
                    {
                        exceptionDetails.AppendLine(String.Format(BufferingManager.Properties.Resources.Exception_type___0_, currentEx.GetType()));
                        if (currentEx is System.Runtime.InteropServices.SEHException sehException)
                        {
                            exceptionDetails.AppendLine(String.Format(BufferingManager.Properties.Resources.Error_code___0_, sehException.ErrorCode));
                        }
                        exceptionDetails.AppendLine(String.Format(BufferingManager.Properties.Resources.Exception_message___0_, currentEx.Message));
                        exceptionDetails.AppendLine();

                        currentEx = currentEx.InnerException;
                    }
                    // The full ToString output, including the stack, follows the per-level summary
                    // so the log keeps both views.
                    exceptionDetails.AppendFormat("{0}", ex).AppendLine();


                    
                    if (startServiceCalled)
                    {
                        Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Unable_to_connect_to_the_local_PI_network_subsystem__0_, exceptionDetails), 1004, true);
                        if (!_silent)
                        {
                            MessageBox.Show(BufferingManager.Properties.Resources.Unable_to_connect_to_the_local_PI_network_subsystem___Please_verify_that_the_local_PI_network_subsystem_is_running_before_starting_Buffering_Manager_again_, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        Application.Current.Shutdown(ShutdownCodes.UnableToStartPINS);
                        return;
                    }
                    TimeSpan timeFailed = DateTime.Now - startTime;
                    TimeSpan tryingTime = new TimeSpan(0, 0, 30);
                    if (timeFailed < tryingTime)
                    {
                        Thread.Sleep(tryingTime - timeFailed);
                    }
                    startServiceCalled = true;
                    continue;
                }

            }
            // Clears the accumulated text once registration has succeeded.
            exceptionDetails.Clear();
            exceptionDetails = null;
            #endregion

            bool forcedPiApi = false;
            #region Check the parent process
            try
            {
                // The parent process can override the switches. A parent named by
                // NonLocalizable.PI_ICU forces PI_API and sets forcedPiApi, which
                // IsBufferingEnabled later receives as fromIcu. The two other named parents select
                // Other_API. A failure to read the parent is only logged.
                Process parentProcess = ParentProcessUtilities.GetParentProcess();
                if (parentProcess != null)
                {
                    if (string.Equals(parentProcess.ProcessName, NonLocalizable.PI_ICU, StringComparison.InvariantCultureIgnoreCase)) // process invoked from PI ICU
                    {
                        Globals.WriteMessage(BufferingManager.Properties.Resources.Parent_process_is_PI_ICU__forcing_PIAPI_to_be_enabled_, 1005, false);
                        forcedPiApi = true;
                        connectionType = PIConnectionTypes.PI_API;
                    }
                    else if (string.Equals(parentProcess.ProcessName, "AFExplorer", StringComparison.InvariantCultureIgnoreCase)) // process invoked from PI System Explorer
                    {
                        Globals.WriteMessage(BufferingManager.Properties.Resources.Parent_process_is_PI_System_Explorer__defaulting_add_new_server_to_Other_, 1006, false);
                        connectionType = PIConnectionTypes.Other_API;
                    }
                    else if (string.Equals(parentProcess.ProcessName, "PISDKUtility", StringComparison.InvariantCultureIgnoreCase)) // process invoked from PI SDK Utility
                    {
                        Globals.WriteMessage(BufferingManager.Properties.Resources.Parent_process_is_PI_SDK_Utility__defaulting_add_new_server_to_Other_, 1007, false);
                        connectionType = PIConnectionTypes.Other_API;
                    }
                    else
                    {
                        Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Parent_process_is___0_, parentProcess.ProcessName), 1008, false);
                    }
                }
                else
                {
                    Globals.WriteMessage(BufferingManager.Properties.Resources.Parent_process_is_null, 1009, false);
                }
            }
            catch (Exception ex)
            {
                Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Error_determining_parent_process___0_, ex.Message), 1010, false);
            }
            #endregion

            #region Parameterized silentModifyPiClientIniSilently modify piclient silently and exit
            // This mode runs before the elevation check because IsBufferingEnabled passes this
            // switch constant to Restart for an elevated child. It enables buffer subsystem
            // buffering in the PIClient ini, plus API buffering for PI_API and ACE_API, then exits
            // with 0 or PIBufferingCouldNotBeEnabled.
            if (silentModifyPiClientIniSilently)
            {
                int iniRetVal = BufferingConfiguration.UpdatePIClientIniBufssToEnabled();
                if (iniRetVal != 0)
                {
                    Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.There_was_an_error_updating_the_PIClient_ini____0_, iniRetVal), 1011, true);
                    Application.Current.Shutdown(ShutdownCodes.PIBufferingCouldNotBeEnabled);
                    return;
                }

                if (connectionType == PIConnectionTypes.PI_API || connectionType == PIConnectionTypes.ACE_API)
                {
                    iniRetVal = BufferingConfiguration.UpdatePIClientIniApiBufferToEnabled();
                    if (iniRetVal != 0)
                    {
                        Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.There_was_an_error_updating_the_PIClient_ini____0_, iniRetVal), 1012, true);
                        Application.Current.Shutdown(ShutdownCodes.PIBufferingCouldNotBeEnabled);
                        return;
                    }
                }
                Application.Current?.Shutdown();
                return;
            }
            #endregion

            //Restart if necessary for upgrades, "Add new server" or changing the .ini file
            if (upgrade || addServer || connectionType == PIConnectionTypes.PI_API || connectionType == PIConnectionTypes.ACE_API)
            {
                // Upgrades, adding servers and API connection types edit machine-wide
                // configuration, so an unelevated instance relaunches itself with its original
                // arguments and exits.
                if (IsRestartNeeded())
                {
                    RestartAsAdminAndExit(e.Args, "", restartedAsAdmin);
                    return;
                }
            }

            if (upgrade)
            {
                // For an upgrade, the 32-bit ini and, on 64-bit systems, the 64-bit ini are each
                // read for API buffering. Bufserv is disabled for each side whose ini exists but
                // has API buffering turned off.
                string pipcPath32 = BufferingConfiguration.Get32BitPIClientIni();
                string pipcPath64 = string.Empty;
                bool pipcPath32Enabled = false;
                bool pipcPath64Enabled = false;
                if (pipcPath32 != null)
                {
                    pipcPath32Enabled = BufferingConfiguration.IsPIClientIniApiBufferEnabled(pipcPath32);
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    pipcPath64 = BufferingConfiguration.Get64BitPIClientIni();
                    if (pipcPath64 != null)
                    {
                        pipcPath64Enabled = BufferingConfiguration.IsPIClientIniApiBufferEnabled(pipcPath64);
                    }
                }

                #region Disable bufserv if necessary

                if (!String.IsNullOrWhiteSpace(pipcPath32) && !pipcPath32Enabled)
                {
                    Globals.WriteMessage(BufferingManager.Properties.Resources.API_Buffering_in_the_32_bit_PIClient_ini_is_disabled_, 1013, false);
                    Globals.DisableBufserv32();
                }

                if ((Environment.Is64BitOperatingSystem) && !String.IsNullOrWhiteSpace(pipcPath64) && !pipcPath64Enabled)
                {
                    Globals.WriteMessage(BufferingManager.Properties.Resources.API_Buffering_in_the_64_bit_PIClient_ini_is_disabled_, 1014, false);
                    Globals.DisableBufserv64();
                }
                #endregion

                #region Hard quit if this wasn't an upgrade
                // hard quit if this wasn't an upgrade instance
                if (previousBufss == null || previousBufss == new Version(0, 0))
                {
                    // With no usable previous version and API buffering off in both inis, setup is
                    // treated as a fresh install and the process exits with 0 without running the
                    // upgrade.
                    if (!pipcPath32Enabled && !pipcPath64Enabled)
                    {
                        Globals.WriteMessage(BufferingManager.Properties.Resources.Setup_has_determined_this_is_a_new_install_of_pibufss_and_bufserv_is_not_being_used__the_upgrade_wizard_will_not_be_run_, 1015, false);
                        Application.Current?.Shutdown(0);
                        return;
                    }
                }
                #endregion

                // Rename existing upgrade reports if exist
                if (File.Exists(UpgradeOutput.GetFileName()))
                {
                    // The old report is renamed so the upgrade writes a fresh one. A failure is
                    // logged and the upgrade still proceeds.
                    try
                    {
                        UpgradeOutput.RenameXML();
                    }
                    catch (Exception ex)
                    {
                        Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Unable_to_rename_existing_upgrade_report___0_, ex.Message), 1016, true);
                    }
                }
            }

            #region Show health
            if (silentGetHealth)
            {
                // GetHealth has already requested shutdown with the status code, so this branch
                // only makes sure the process ends and nothing below runs.
                GetHealth(getHealthServers);
                if (!Environment.HasShutdownStarted)
                {
                    Application.Current?.Shutdown();
                }
                return;
            }
            #endregion

            #region About
            if (silentAbout)
            {
                // Show the about dialog and then exit (for Systems Management Tool)
                AboutWindow aboutWindow = new AboutWindow();
                // Modal, so shutdown happens only after the about window closes.
                aboutWindow.ShowDialog();

                Application.Current?.Shutdown();
                return;
            }
            #endregion

            #region Exit Extended Message
            if (silentRenderExtendedMessage)
            {
                // Set only on the error paths below. A true value stops the message window from
                // opening.
                bool startedPiMessageService = false;
                // Only an administrator tries to start the message service. For other users the
                // window opens directly, whatever state the service is in.
                if (IsAdmin())
                {
                    try
                    {
                        ServiceController piMessageSrv = new ServiceController(NonLocalizable.pimsgss);
                        // Start is issued for a stopped or start-pending service, then the code
                        // waits up to one minute for Running. Whether or not a start was needed,
                        // the thread then sleeps 20 seconds before the window opens.
                        if (piMessageSrv.Status == ServiceControllerStatus.Stopped ||
                        piMessageSrv.Status == ServiceControllerStatus.StartPending)
                        {
                            piMessageSrv.Start();

                            try
                            {
                                piMessageSrv.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 1, 0));
                            }
                            catch (Exception ex)
                            {
                                Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Error_waiting_for_the_message_subystem_to_start___0_, ex.Message), 1017, false);
                                MessageBox.Show(BufferingManager.Properties.Resources.Error_waiting_for_the_message_subsystem_to_start___Please_check_the_Windows_event_log_for_more_details_, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                                startedPiMessageService = true;
                            }
                        }
                        // Sleep for a little while to allow the message subsystem to connect to the server
                        Thread.Sleep(20000);
                    }
                    catch (Exception ex)
                    {
                        Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Unable_to_start_the_local_PI_message_subsystem___0_, ex.Message), 1018, false);
                        MessageBox.Show(BufferingManager.Properties.Resources.Unable_to_start_the_local_PI_message_subsystem___Please_check_the_Windows_event_log_for_more_details_, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                        startedPiMessageService = true;
                    }
                }
                if (!startedPiMessageService) // No error occurred while trying to start the service
                {
                    // Show the message windows
                    var serverMessageWindow = new PIServerMessageWindow();
                    serverMessageWindow.ShowDialog();
                }

                Application.Current?.Shutdown();
                return;
            }
            #endregion

            // These flags record which single-instance handles this run already holds, so a later
            // branch does not take the same named event again and see its own instance as a rival.
            bool promiscuousProcess = false;
            bool gotExtraProcessGuid = false;
            if (upgrade)
            {
                if (!promiscuousProcess)
                {
                    // IsProcessRunning returns false after it has already called Shutdown with
                    // ProgramAlreadyInUse, so returning here is enough.
                    if (!IsProcessRunning(AddServerUIGuid, BufferingManager.Properties.Resources.An_instance_of_the_Buffering_Manager_Add_Server_Wizard_is_already_running_, _silent))
                    {
                        return;
                    }
                }

                promiscuousProcess = true;
                if (!gotExtraProcessGuid)
                {
                    // An upgrade holds both the add-server and the main UI handles, so neither of
                    // those windows can start in another instance while it runs.
                    if (!IsProcessRunning(MainUIGuid, BufferingManager.Properties.Resources.An_instance_of_Buffering_Manager_is_already_running_, _silent))
                    {
                        return;
                    }
                }
                gotExtraProcessGuid = true;

                bool? upgradeResult;
                // Only a false dialog result, meaning the wizard was cancelled, exits with
                // UserCanceled. Every other outcome, including UpgradeBufss returning false, exits
                // with 0.
                UpgradeBufss(connectionType, false, setupStoppedBufserv, ref previousBufss, setupStoppedBufservX64, setupStoppedBufss, dataArchiveSetup, out upgradeResult);
                if (upgradeResult.HasValue && !upgradeResult.Value)
                {
                    Application.Current?.Shutdown(ShutdownCodes.UserCanceled);
                    return;
                }
                Application.Current?.Shutdown();
                return;

            }

            // Reached without the upgrade switch when no upgrade marker exists or the buffer
            // version is below 4.3. Unless this is a new install or a silent run, the user is
            // asked first, and declining exits with PIBufferingNotEnabled.
            if (IsUpgradeRequired()) //Previous bufferMgr.exe not found
            {
                if (!newInstall)
                {
                    if (!_silent)
                    {
                        if (MessageBoxResult.No == MessageBox.Show(BufferingManager.Properties.Resources.PI_Buffer_Subsystem_has_not_been_configured_on_this_system___Would_you_like_to_configure_it_now_, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.YesNo, MessageBoxImage.Question))
                        {
                            Application.Current?.Shutdown(ShutdownCodes.PIBufferingNotEnabled);
                            return;
                        }
                    }
                }

                if (!promiscuousProcess)
                {
                    if (!IsProcessRunning(AddServerUIGuid, BufferingManager.Properties.Resources.An_instance_of_the_Buffering_Manager_Add_Server_Wizard_is_already_running_, _silent))
                    {
                        return;
                    }
                }

                promiscuousProcess = true;
                if (!gotExtraProcessGuid)
                {
                    if (!IsProcessRunning(MainUIGuid, BufferingManager.Properties.Resources.An_instance_of_Buffering_Manager_is_already_running_, _silent))
                    {
                        return;
                    }
                }
                gotExtraProcessGuid = true;

                if (IsRestartNeeded())
                {
                    // The relaunch adds the new-install switch so the elevated instance skips the
                    // configure-now prompt already answered here.
                    RestartAsAdminAndExit(e.Args, NonLocalizable._NewInstall, restartedAsAdmin);
                    return;
                }

                bool? upgradeResult;
                // Runs as a new install with all setup-stopped flags false. A false return or a
                // cancelled wizard exits with PIApiBufferingCouldNotBeEnabled. Success falls
                // through to the buffering check and then the main UI.
                bool upgradeSuccessful = UpgradeBufss(connectionType, true, false, ref previousBufss, false, false, dataArchiveSetup, out upgradeResult);
                if (!upgradeSuccessful || (upgradeResult.HasValue && !upgradeResult.Value))
                {
                    Application.Current?.Shutdown(ShutdownCodes.PIApiBufferingCouldNotBeEnabled);
                    return;
                }
            }

            // A false result means IsBufferingEnabled has already requested shutdown.
            if (!IsBufferingEnabled(connectionType, forcedPiApi))
            {
                return;
            }

            if (addServer)
            {
                if (!promiscuousProcess)
                {
                    if (!IsProcessRunning(AddServerUIGuid, BufferingManager.Properties.Resources.An_instance_of_the_Buffering_Manager_Add_Server_Wizard_is_already_running_, _silent))
                    {
                        return;
                    }
                }

                promiscuousProcess = true;
                // AddNewServer either exits or shows a non-modal wizard. Either way startup ends
                // here, and the open window keeps the application alive.
                AddNewServer(ref addServers, connectionType, piapiServers, bufssServers);
                return;
            }

            if (!gotExtraProcessGuid)
            {
                if (!IsProcessRunning(MainUIGuid, BufferingManager.Properties.Resources.An_instance_of_Buffering_Manager_is_already_running_, _silent))
                {
                    return;
                }
            }
            gotExtraProcessGuid = true;

            // A silent run with no other mode switch has nothing to show and exits with 0.
            if (!_silent)
            {
                ShowMainUI(showHealthServers, connectionType);
            }
            else
            {
                Application.Current?.Shutdown();
            }
        }

        /// <summary>
        /// Relaunches elevated without waiting and then ends this instance with exit code 0. When
        /// this instance is itself a relaunch (alreadyRestarted), it fails with Generic instead, so
        /// a declined or failed elevation cannot loop. Error code 1223 is the Win32 cancellation
        /// code, raised when the elevation prompt is declined, and maps to
        /// AdminPrivilegesNotGranted.
        /// </summary>
        private void RestartAsAdminAndExit(string[] args, string additionalArguments, bool alreadyRestarted)
        {
            if (alreadyRestarted)
            {
                //Shutdown the app, password wasn't entered correctly
                string message = BufferingManager.Properties.Resources.Buffering_Manager_was_unable_to_obtain_Administrator_access___Please_manually_start_Buffering_Manager_as_an_Administrator_;
                Globals.WriteMessage(message, 1019, true);
                if (!_silent)
                {
                    MessageBox.Show(message, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                Application.Current?.Shutdown(ShutdownCodes.Generic);
                return;
            }

            try
            {
                // Extra arguments come first. For example, "-x" with args [a, b] gives "-x a b",
                // and an empty extra gives a leading space.
                Restart(String.Format("{0} {1}", additionalArguments, string.Join(" ", args)), false);
            }
            catch (Win32Exception ex)
            {
                if (ex.NativeErrorCode == 1223)
                {
                    Globals.WriteMessage(BufferingManager.Properties.Resources.Operation_canceled_by_user__application_exiting_, 1020, true);
                    MessageBox.Show(BufferingManager.Properties.Resources.Operation_canceled_by_user__application_exiting_, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                    Application.Current?.Shutdown(ShutdownCodes.AdminPrivilegesNotGranted);
                    return;
                }

                Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Generic_error_when_relaunching_elevated_process___0_, ex.Message), 1021, true);
                MessageBox.Show(String.Format(BufferingManager.Properties.Resources.Generic_error_when_relaunching_elevated_process___0_, ex.Message), BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current?.Shutdown(ShutdownCodes.Generic);
                return;
            }
            Application.Current?.Shutdown();
        }

        /// <summary>
        /// Drops null and empty strings but keeps whitespace-only ones. Returns null instead of an
        /// empty array, and callers rely on null to mean the list was not given.
        /// </summary>
        private string[] RemoveEmptyEntries(string[] entries)
        {
            List<string> goodEntries = new List<string>();
            foreach (string entry in entries)
            {
                if (!string.IsNullOrEmpty(entry))
                {
                    goodEntries.Add(entry);
                }
            }
            if (goodEntries.Count == 0)
            {
                return null;
            }

            return goodEntries.ToArray();
        }

        /// <summary>
        /// Determines whether the bufferig configuration needs to be upgraded
        /// </summary>
        /// <returns>Returns whether or not the buffering configuration needs to be upgrade</returns>
        private bool IsUpgradeRequired()
        {
            // The marker file written by the upgrade path means the upgrade already ran, whatever
            // the buffer version.
            if (File.Exists(Globals.GetUpgradeFileName()))
            {
                return false;
            }

            // Check the Buffer version.
            try
            {
                Version bufferingVersion = Buffer.Version;
                if (bufferingVersion != null)
                {
                    // Version comparison is component-wise: 4.2.9 is below 4.3 and needs an
                    // upgrade, while 4.3.0 is not below 4.3.
                    return bufferingVersion < new Version(4, 3); // Versions below 4.3 need an upgrade.
                }
                // A null version also counts as needing an upgrade.
                return true;
            }
            catch (PIVersionNotSupportedException) // Previous versions of bufferMgr.exe do not have support for this method
            {
                // 4.2 and older do not have support for Buffer.Version.
                return true;
            }
            catch (PIException)
            {
                // Other PI exceptions, are typically due to connectivity with the server and can be ignored.
                return true;
            }
        }

        /// <summary>
        /// Returns true when this call created the named event, meaning no other instance holds it.
        /// Returns false after showing a box (unless silent) and requesting shutdown with
        /// ProgramAlreadyInUse. The Global\ prefix puts the event in the machine-wide kernel
        /// namespace, so instances in other user sessions also collide.
        /// </summary>
        private bool IsProcessRunning(string guid, string errorMessage, bool silent)
        {
            bool createdNew;
            _processStartEventWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset, "Global\\" + guid, out createdNew);
            if (!createdNew) // An instance of the Buffering Manager is already running
            {
                // Warn the user and exit application
                if (!silent)
                {
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    // Index [0] requires the assembly to carry an AssemblyTitleAttribute.
                    string title = (assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false)[0] as AssemblyTitleAttribute).Title;
                    MessageBox.Show(errorMessage, title, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                Application.Current?.Shutdown(ShutdownCodes.ProgramAlreadyInUse);
                return false;
            }
            return true;
        }

        private bool ShowMainUI(string[] bufferServerFilter, PIConnectionTypes connectionType)
        {
            // Buffer.Version is the probe for a reachable and supported buffer subsystem. A null
            // result, or one of the two not-connected status codes, exits with PIBufssNotRunning.
            // An unsupported version exits with PIBufssVersionNotSupported, and other PI errors
            // exit with Generic.
            try
            {
                // check if PI Buffer Subsystem is running and the version is supported.
                if (Buffer.Version == null)// Null version means failed to connect with BSS.
                {
                    MessageBox.Show(BufferingManager.Properties.Resources.The_PI_Buffer_Subsystem_is_not_running__please_start_the_PI_Buffer_Subsystem_before_running_Buffering_Manager_, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                    Application.Current?.Shutdown(ShutdownCodes.PIBufssNotRunning);
                    return false;
                }
            }
            catch (PIVersionNotSupportedException)
            {
                Globals.WriteMessage(BufferingManager.Properties.Resources.The_version_of_PI_Buffer_Subsystem_running_is_not_supported_, 1022, true);
                MessageBox.Show(BufferingManager.Properties.Resources.The_version_of_PI_Buffer_Subsystem_running_is_not_supported_, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current?.Shutdown(ShutdownCodes.PIBufssVersionNotSupported);
                return false;
            }
            catch (PIException ex)
            {
                if (ex.StatusCode == BufferClientIsNotConnected || ex.StatusCode == BufferClientIsNotInitialized)
                {
                    string errorMessage = String.Format(OSIsoft.SMT.Buffering.Properties.Resources._0____1__, BufferingManager.Properties.Resources.The_PI_Buffer_Subsystem_is_not_running__please_start_the_PI_Buffer_Subsystem_before_running_Buffering_Manager_, ex.StatusCode);
                    Globals.WriteMessage(errorMessage, 1023, false);
                    MessageBox.Show(errorMessage, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                    Application.Current?.Shutdown(ShutdownCodes.PIBufssNotRunning);
                }
                else
                {
                    Globals.WriteMessage(BufferingManager.Properties.Resources.Generic_error_communicating_with_the_PI_Buffer_Subsystem__ + ex.Message, 1024, true);
                    MessageBox.Show(BufferingManager.Properties.Resources.There_was_a_generic_error_communicating_with_the_PI_Buffer_Subsystem_service___Please_check_the_Windows_application_event_log_for_details_, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                    Application.Current?.Shutdown(ShutdownCodes.Generic);
                }
                return false;
            }

            // Show the UI
            BufferingManagerWindow bufferingManagerWindow = new BufferingManagerWindow();
            // With ShutdownMode set to explicit, closing this window would not end the process, so
            // the Closed handler requests shutdown.
            bufferingManagerWindow.Closed +=
                new EventHandler(startup_Closed);
            bufferingManagerWindow.BufferServerFilter = bufferServerFilter;
            bufferingManagerWindow.PIConnectionType = connectionType;
            // Show is non-modal, so Application_Startup returns while the window keeps the process
            // alive.
            bufferingManagerWindow.Show();
            return true;
        }

        /// <summary>
        /// Called when the bufferingManagerWindow is closed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void startup_Closed(object sender, EventArgs e)
        {
            Application.Current?.Shutdown();
        }

        /// <summary>
        /// Confirms the buffer subsystem is reachable and supported, then picks the server list by
        /// connection type: piapiServers for PI_API, addServers for the rest. With a non-empty list
        /// it removes loopback names and counts already-configured servers. If all are configured
        /// it updates the ini server lists and reloads; otherwise it exits in silent mode or opens
        /// the wizard with the DNS caches. With no list it opens the wizard directly.
        /// </summary>
        private bool AddNewServer(ref string[] addServers, PIConnectionTypes connectionType, string[] piapiServers, string[] services)
        {
            try
            {
                Version version = Buffer.Version;
                if (version == null)
                {
                    //Potentially the bufServices was reporting it wasn't running because it was returning default state information on startup
                    TimeSpan timespan = new TimeSpan(0, 0, 1);
                    // One retry after a one-second pause before concluding the subsystem is not
                    // running. The second null result exits with PIBufssNotRunning and status 0 in
                    // the message.
                    Thread.Sleep(timespan);
                    version = Buffer.Version;
                }
                if (version == null)
                {
                    string versionErrorMessage = String.Format(OSIsoft.SMT.Buffering.Properties.Resources._0____1__, BufferingManager.Properties.Resources.The_PI_Buffer_Subsystem_is_not_running__please_start_the_PI_Buffer_Subsystem_before_running_Buffering_Manager_, 0);
                    Globals.WriteMessage(versionErrorMessage, 1026, false);
                    MessageBox.Show(versionErrorMessage, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                    Application.Current?.Shutdown(ShutdownCodes.PIBufssNotRunning);
                    return false;
                }
            }
            catch (PIVersionNotSupportedException)
            {
                Globals.WriteMessage(BufferingManager.Properties.Resources.The_version_of_PI_Buffer_Subsystem_running_is_not_supported_, 1025, true);
                MessageBox.Show(BufferingManager.Properties.Resources.The_version_of_PI_Buffer_Subsystem_running_is_not_supported_, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current?.Shutdown(ShutdownCodes.PIBufssVersionNotSupported);
                return false;
            }
            catch (PIException ex)
            {
                if (ex.StatusCode == BufferClientIsNotConnected || ex.StatusCode == BufferClientIsNotInitialized)
                {
                    string errorMessage = String.Format(OSIsoft.SMT.Buffering.Properties.Resources._0____1__, BufferingManager.Properties.Resources.The_PI_Buffer_Subsystem_is_not_running__please_start_the_PI_Buffer_Subsystem_before_running_Buffering_Manager_, ex.StatusCode);
                    Globals.WriteMessage(errorMessage, 1026, false);
                    MessageBox.Show(errorMessage, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                    Application.Current?.Shutdown(ShutdownCodes.PIBufssNotRunning);
                }
                else
                {
                    Globals.WriteMessage(BufferingManager.Properties.Resources.Generic_error_communicating_with_the_PI_Buffer_Subsystem__ + ex.Message, 1027, true);
                    MessageBox.Show(BufferingManager.Properties.Resources.There_was_a_generic_error_communicating_with_the_PI_Buffer_Subsystem_service___Please_check_the_Windows_application_event_log_for_details_, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                    Application.Current?.Shutdown(ShutdownCodes.Generic);
                }
                return false;
            }

            bool konversionNeeded = false;
            string[] updateKnownServersTable = null;

            switch (connectionType)
            {
                case PIConnectionTypes.PI_API:
                    // GetUpperBound(0) != -1 means the array has at least one element.
                    konversionNeeded = piapiServers != null && piapiServers.GetUpperBound(0) != -1;
                    updateKnownServersTable = piapiServers;
                    break;
                case PIConnectionTypes.PI_SDK:
                case PIConnectionTypes.Other_API:
                case PIConnectionTypes.ACE_API:
                default:
                    konversionNeeded = addServers != null && addServers.GetUpperBound(0) != -1;
                    updateKnownServersTable = addServers;
                    break;
            }

            if (konversionNeeded)
            {
                BufferingWizard bufferingWizard = new BufferingWizard();
                if (connectionType == PIConnectionTypes.PI_API || connectionType == PIConnectionTypes.ACE_API)
                {
                    // For API connection types the ini is updated before any server checks.
                    bufferingWizard.AllBufferingSettings.UpdatePIClientINI();
                }
                bufferingWizard.AllBufferingSettings.Global.TempDirectory = Globals.CreateTempDirectoryIfNotExists();
                BufferedServerInformation bufferedServers = null;
                try
                {
                    // If the buffered-server configuration cannot be read, bufferedServers stays
                    // null. GetFoundServerCount then does no existing-configuration matching, and
                    // servers can only be counted through the known-servers path.
                    bufferedServers = Buffer.GetBufferedServers(System.Globalization.CultureInfo.CurrentCulture.LCID);
                }
                catch (Exception ex)
                {
                    Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.There_was_an_error_retrieving_buffered_server_configuration___0_, ex.Message), 1028, false);
                }

                Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Checking_existing_buffered_servers_to_see_if_the_following_servers_are_already_configured___0_, string.Join(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ", updateKnownServersTable)), 1029, false);
                List<string> cleanedAddServers = updateKnownServersTable.ToList();
                // Every occurrence of a loopback name is removed, because each duplicate in the
                // original list triggers its own Remove on the copy.
                foreach (string dirtyServerNameItem in updateKnownServersTable.Where(item => Globals.IsAddressLoopback(item)))
                {
                    Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Server_passed_in_is_the_loopback_address___The_loopback_address_is_not_supported____0_, dirtyServerNameItem), 1030, false);
                    cleanedAddServers.Remove(dirtyServerNameItem);
                }
                updateKnownServersTable = cleanedAddServers.ToArray();
                int foundCount = GetFoundServerCount(updateKnownServersTable, bufferedServers);
                // For example, three names with one loopback leave two, and foundCount 2 means all
                // are configured. If every name was loopback, the list is empty and a count of 0
                // also takes this all-configured branch.
                if (foundCount == updateKnownServersTable.GetUpperBound(0) + 1)
                {
                    Globals.WriteMessage(BufferingManager.Properties.Resources.All_servers_being_added_are_already_configured_, 1031, false);
                    //Update buffered servers list in the piclient ini
                    if (connectionType == PIConnectionTypes.PI_API || connectionType == PIConnectionTypes.ACE_API)
                    {
                        List<string> machinesToInclude = null;
                        machinesToInclude = new List<string>(updateKnownServersTable);
                        // The buffered server list in the PIClient ini under the 32-bit dat folder
                        // is rewritten, and on 64-bit systems the 64-bit one as well.
                        bufferingWizard.AllBufferingSettings.UpdateBufferedServerList(machinesToInclude, System.IO.Path.Combine(BufferingConfiguration.Get32BitPipcDirectory(), NonLocalizable.dat, NonLocalizable.piclient_ini));
                        if (Environment.Is64BitOperatingSystem)
                        {
                            bufferingWizard.AllBufferingSettings.UpdateBufferedServerList(machinesToInclude, System.IO.Path.Combine(BufferingConfiguration.Get64BitPipcDirectory(), NonLocalizable.dat, NonLocalizable.piclient_ini));
                        }
                    }

                    // Reload the configuration since we don't start the Wizard if all servers already exist
                    Globals.WriteMessage(BufferingManager.Properties.Resources.Reloading_configuration, 1032, false);
                    try
                    {
                        // A failed reload is logged and the process still exits with 0.
                        Buffer.ReloadConfiguration();
                    }
                    catch (Exception ex)
                    {
                        Globals.WriteError(ex);
                    }
                    Application.Current?.Shutdown();
                    return true;
                }

                if (_silent)
                {
                    // Silent mode cannot show the wizard, so servers left unconfigured are
                    // reported through the exit code only.
                    Application.Current?.Shutdown(ShutdownCodes.NotAllServersAdded);
                    return true;
                }
                Globals.WriteMessage(BufferingManager.Properties.Resources.Not_all_servers_being_added_are_already_or_can_be_automatically_configured__displaying_Add_New_Server_wizard_, 1033, false);
                // The wizard gets the DNS caches built by GetFoundServerCount. AddServers and
                // PIClientINIServers receive the original arguments, not the list with loopback
                // names removed.
                AddNewServerWindow addNewServerWindow = new AddNewServerWindow()
                {
                    KstInfo = _kstDnsEntries,
                    AddServerInfo = _addServerDnsEntries,
                    WizardType = Globals.Wizards.AddNewServerWizard,
                    PIConnectionType = connectionType,
                    AddServers = addServers,
                    PIClientINIServers = piapiServers,
                    MakeServiceDependentOnBuffering = services,
                };
                addNewServerWindow.Show();
            }
            else
            {
                AddNewServerWindow addNewServerWindow = new AddNewServerWindow()
                {
                    WizardType = Globals.Wizards.AddNewServerWizard,
                    PIConnectionType = connectionType,
                    PIClientINIServers = piapiServers,
                    AddServers = addServers,
                    MakeServiceDependentOnBuffering = services
                };
                addNewServerWindow.Show();
            }
            return true;
        }

        /// <summary>
        /// Returns true when startup should continue. When buffer subsystem buffering is off in the
        /// ini, a silent run or a Yes enables it: an unelevated user relaunches elevated with a
        /// silent-set switch and waits, while an administrator edits the ini, reloads and waits for
        /// the reload to land. When only API buffering is off for an API connection type, the same
        /// happens; an unelevated user gets no prompt before the relaunch. After enabling, a launch
        /// from the ICU parent is told to finish there and the process exits.
        /// </summary>
        private bool IsBufferingEnabled(PIConnectionTypes connectionType, bool fromIcu)
        {
            if (BufferingConfiguration.IsPIClientIniBufssDisabled())//new install
            {
                if (_silent || MessageBoxResult.Yes == MessageBox.Show(BufferingManager.Properties.Resources.Buffering_via_the_PI_Buffer_Subsystem_has_been_disabled__would_you_like_to_enable_it_now_, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.YesNo, MessageBoxImage.Question))
                {
                    if (!IsAdmin())
                    {
                        string silentSetPIClientINIBufferingToOn;
                        if (connectionType == PIConnectionTypes.PI_API || connectionType == PIConnectionTypes.ACE_API)
                        {
                            silentSetPIClientINIBufferingToOn = NonLocalizable._SilentSetPIClientINIBufferingToOn__PIAPI;
                        }
                        else
                        {
                            silentSetPIClientINIBufferingToOn = NonLocalizable._SilentSetPIClientINIBufferingToOn;
                        }
                        try
                        {
                            // Waiting for the elevated child matters: it edits the ini, and this
                            // instance continues as soon as that child exits.
                            Restart(silentSetPIClientINIBufferingToOn, true);
                        }
                        catch (Win32Exception ex)
                        {
                            if (ex.NativeErrorCode == 1223)
                            {
                                Globals.WriteMessage(BufferingManager.Properties.Resources.Operation_canceled_by_user__application_exiting_, 1034, true);
                                if (!_silent)
                                {
                                    MessageBox.Show(BufferingManager.Properties.Resources.Operation_canceled_by_user__application_exiting_, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                Application.Current?.Shutdown(ShutdownCodes.AdminPrivilegesNotGranted);
                                return false;
                            }

                            Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Generic_error_when_relaunching_elevated_process___0_, ex.Message), 1035, true);
                            if (!_silent)
                            {
                                MessageBox.Show(String.Format(BufferingManager.Properties.Resources.Generic_error_when_relaunching_elevated_process___0_, ex.Message), BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            Application.Current?.Shutdown(ShutdownCodes.Generic);
                            return false;
                        }
                    }
                    else
                    {
                        // The last load time is captured before editing so
                        // WaitForConfigurationToLoad can detect the reload. If it cannot be read,
                        // the wait is skipped.
                        DateTime? bufferingImpetus = null;
                        try
                        {
                            bufferingImpetus = Buffer.GetLastConfigurationLoadTime();
                        }
                        catch (Exception ex)
                        {
                            Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Unable_to_retrieve_last_configuration_load_time___0_, ex.Message), 1036, false);
                        }
                        // A non-zero return from the ini update is treated as failure, and the
                        // numeric value is shown in the message.
                        int iniRetVal = BufferingConfiguration.UpdatePIClientIniBufssToEnabled();
                        if (iniRetVal != 0)
                        {
                            if (!_silent)
                            {
                                MessageBox.Show(String.Format(BufferingManager.Properties.Resources.There_was_an_error_updating_the_PIClient_ini____0_, iniRetVal), BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            Application.Current?.Shutdown(ShutdownCodes.PIBufferingCouldNotBeEnabled);
                            return false;
                        }
                        if (connectionType == PIConnectionTypes.PI_API || connectionType == PIConnectionTypes.ACE_API)
                        {
                            iniRetVal = BufferingConfiguration.UpdatePIClientIniApiBufferToEnabled();
                            if (iniRetVal != 0)
                            {
                                if (!_silent)
                                {
                                    MessageBox.Show(String.Format(BufferingManager.Properties.Resources.There_was_an_error_updating_the_PIClient_ini____0_, iniRetVal), BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                Application.Current?.Shutdown(ShutdownCodes.PIBufferingCouldNotBeEnabled);
                                return false;
                            }
                        }
                        try
                        {
                            Buffer.ReloadConfiguration();
                        }
                        catch (Exception ex)
                        {
                            Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Unable_to_reload_configuration___0_, ex.Message), 1037, false);
                        }
                        if (bufferingImpetus != null)
                        {
                            if (!Globals.WaitForConfigurationToLoad(bufferingImpetus, _silent))
                            {
                                Application.Current?.Shutdown(ShutdownCodes.PIBufferingCouldNotBeEnabled);
                                return false;
                            }
                        }
                    }
                    if (fromIcu)
                    {
                        MessageBox.Show(BufferingManager.Properties.Resources.Please_use_the_PI_ICU_to_complete_buffering_configuration_, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Information);
                        Application.Current?.Shutdown();
                        return false;
                    }
                }
                else
                {
                    // Declining to enable buffering exits with PIBufferingNotEnabled.
                    Application.Current?.Shutdown(ShutdownCodes.PIBufferingNotEnabled);
                    return false;
                }
            }
            else if ((connectionType == PIConnectionTypes.PI_API || connectionType == PIConnectionTypes.ACE_API) && BufferingConfiguration.IsPIClientIniApiBufferDisabled())
            {
                if (!IsAdmin())//connecting through PI AFLINK or other API application
                {
                    string silentSetPIClientINIBufferingToOn;
                    if (connectionType == PIConnectionTypes.PI_API || connectionType == PIConnectionTypes.ACE_API)
                    {
                        silentSetPIClientINIBufferingToOn = NonLocalizable._SilentSetPIClientINIBufferingToOn__PIAPI;
                    }
                    else
                    {
                        silentSetPIClientINIBufferingToOn = NonLocalizable._SilentSetPIClientINIBufferingToOn;
                    }
                    try
                    {
                        Restart(silentSetPIClientINIBufferingToOn, true);
                    }
                    catch (Win32Exception ex)
                    {
                        if (ex.NativeErrorCode == 1223)
                        {
                            Globals.WriteMessage(BufferingManager.Properties.Resources.Operation_canceled_by_user__application_exiting_, 1038, true);
                            if (!_silent)
                            {
                                MessageBox.Show(BufferingManager.Properties.Resources.Operation_canceled_by_user__application_exiting_, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            Application.Current?.Shutdown(ShutdownCodes.AdminPrivilegesNotGranted);
                            return false;
                        }

                        Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Generic_error_when_relaunching_elevated_process___0_, ex.Message), 1039, true);
                        if (!_silent)
                        {
                            MessageBox.Show(String.Format(BufferingManager.Properties.Resources.Generic_error_when_relaunching_elevated_process___0_, ex.Message), BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        Application.Current?.Shutdown(ShutdownCodes.Generic);
                        return false;
                    }
                }
                else if (_silent || MessageBoxResult.Yes == MessageBox.Show(BufferingManager.Properties.Resources.PI_API_buffering_via_the_PI_Buffer_Subsystem_has_been_disabled__would_you_like_to_enable_it_now_, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.YesNo, MessageBoxImage.Question))
                {
                    DateTime? bufferingImpetus = null;
                    try
                    {
                        bufferingImpetus = Buffer.GetLastConfigurationLoadTime();
                    }
                    catch (Exception ex)
                    {
                        string faultMessage = String.Format(BufferingManager.Properties.Resources.Unable_to_retrieve_last_configuration_load_time___0_, ex.Message);
                        Globals.WriteMessage(faultMessage, 1040, false);
                    }

                    int iniRetVal = BufferingConfiguration.UpdatePIClientIniApiBufferToEnabled();
                    if (iniRetVal != 0)
                    {
                        if (!_silent)
                        {
                            MessageBox.Show(String.Format(BufferingManager.Properties.Resources.There_was_an_error_updating_the_PIClient_ini____0_, iniRetVal), BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        Application.Current?.Shutdown(ShutdownCodes.PIApiBufferingCouldNotBeEnabled);
                        return false;
                    }
                    try
                    {
                        Buffer.ReloadConfiguration();
                    }
                    catch (Exception ex)
                    {
                        Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Unable_to_reload_configuration___0_, ex.Message), 1041, false);
                    }
                    if (bufferingImpetus != null)
                    {
                        if (!Globals.WaitForConfigurationToLoad(bufferingImpetus, _silent))
                        {
                            Application.Current?.Shutdown(ShutdownCodes.PIBufferingCouldNotBeEnabled);
                            return false;
                        }
                    }

                    if (fromIcu)
                    {
                        MessageBox.Show(BufferingManager.Properties.Resources.Please_use_the_PI_ICU_to_complete_buffering_configuration_, BufferingManager.Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Information);
                        Application.Current?.Shutdown();
                        return false;
                    }
                }
                else if (fromIcu)
                {
                    Application.Current?.Shutdown(ShutdownCodes.PIBufferingNotEnabled);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Decides how to run the upgrade and returns false only when a non-new install shows no
        /// sign that bufserv or pibufss buffering is in use. A silent run, or one forced silent
        /// below, goes through SilentUpgradeBufss. Otherwise the modal upgrade wizard's result is
        /// returned through dialogResult, which stays null on the silent and early-return paths.
        /// </summary>
        private bool UpgradeBufss(PIConnectionTypes connectionType, bool newInstall, bool setupStoppedBufserv, ref Version previousBufss, bool setupStoppedBufservX64, bool setupStoppedBufss, bool dataArchiveSetup, out bool? dialogResult)
        {
            dialogResult = null;

            Globals.WriteMessage(BufferingManager.Properties.Resources.Upgrade_mode_enabled_, 1042, false);
            // A local copy, so forcing silent mode here does not change _silent for the rest of
            // the process.
            bool silent = _silent;
            bool bufservInPiClientIni = BufferingConfiguration.IsPIClientIniApiBufferEnabled();

            if (!newInstall)
            {
                bool existingPibufssConfigurationExists = false;
                try
                {
                    existingPibufssConfigurationExists = BufferingConfiguration.IfConfigurationFileExists();
                }
                catch (Exception ex)
                {
                    Globals.WriteMessage(String.Format(BufferingManager.Properties.Resources.Unable_to_verify_if_existing_configuration_file_exists__assuming_not____0_, ex.Message), 1044, false);
                }

                // An existing configuration file with no version given implies pibufss was
                // installed, and 4.3 is assumed.
                if (existingPibufssConfigurationExists && previousBufss == null)
                {
                    previousBufss = new Version(4, 3);
                }

                bool bufservInPiClientIniPreUpgrade = BufferingConfiguration.IsPreUpgradePIClientIniBufssEnabled();
                bool bufservInPiClientIniBufss = Globals.IsServiceRunningOrSetToAuto(NonLocalizable.pibufss);
                bool bufservInPISDK = BufferingConfiguration.IsPISDKBufferEnabled();
                bool pibufssServiceDoesNotExistOrDisabled = Globals.DoesServiceNotExistOrDisabled(NonLocalizable.pibufss);

                // The upgrade is skipped when SDK buffering and ini bufserv are both off, pibufss
                // is neither pre-enabled with a usable service nor running or automatic, and setup
                // did not stop it. For example, SDK off, ini bufserv off, the pre-upgrade pibufss
                // flag on but the service disabled, and the service not running: every test holds
                // and the method returns false.
                if (!bufservInPISDK && !bufservInPiClientIni && (!bufservInPiClientIniPreUpgrade || pibufssServiceDoesNotExistOrDisabled) && !setupStoppedBufss && !bufservInPiClientIniBufss)
                {
                    StringBuilder defaultValues = new StringBuilder(BufferingManager.Properties.Resources.Upgrade_Wizard_not_needed__bufserv_and_pibufss_not_configured_to_be_used_);
                    defaultValues.AppendLine().AppendFormat(BufferingManager.Properties.Resources.PISDK_Buffering_Enabled___0_, bufservInPISDK);
                    defaultValues.AppendLine().AppendFormat(BufferingManager.Properties.Resources.PIClient_ini_set_to_use_bufserv___0_, bufservInPiClientIni);
                    defaultValues.AppendLine().AppendFormat(BufferingManager.Properties.Resources.PIClient_ini_set_to_use_pibufss___0_, bufservInPiClientIniPreUpgrade);
                    defaultValues.AppendLine().AppendFormat(BufferingManager.Properties.Resources.PI_Buffer_subsystem_service_is_disabled___0_, pibufssServiceDoesNotExistOrDisabled);
                    defaultValues.AppendLine().AppendFormat(BufferingManager.Properties.Resources.Setup_kit_stopped_pibufss_service_prior_to_running___0_, setupStoppedBufss);
                    defaultValues.AppendLine().AppendFormat(BufferingManager.Properties.Resources.PIBufss_service_is_running_or_set_to_automatic___0_, bufservInPiClientIniBufss);
                    Globals.WriteMessage(defaultValues.ToString(), 1047, false);
                    return false;
                }

                bool bufservInPiClientIniPreUpgradeSpecified = BufferingConfiguration.IsPreUpgradePIClientIniBufssSpecified();
                if (!silent)
                {
                    // Interactive runs are forced silent when the ini does not use bufserv; or
                    // when the pre-upgrade key is present, enables pibufss and the service is
                    // usable; or when that key is absent but SDK buffering, the setup-stopped flag
                    // or a running pibufss shows pibufss in use.
                    if (!bufservInPiClientIni)
                    {
                        Globals.WriteMessage(BufferingManager.Properties.Resources.Bufserv_is_not_being_used_due_to_APIBUFFER_BUFFERING, 1048, false);
                        silent = true;
                    }
                    else if ((bufservInPiClientIniPreUpgradeSpecified && bufservInPiClientIniPreUpgrade) && !pibufssServiceDoesNotExistOrDisabled) // IF the key is not specified, the claim about PIBUFSS being used is not reliable as it may be set elsewhere
                    {
                        Globals.WriteMessage(BufferingManager.Properties.Resources.Bufserv_is_not_being_used_due_to_PIBUFSS_BUFFERING, 1049, false);
                        silent = true;
                    }
                    else if (!bufservInPiClientIniPreUpgradeSpecified && (bufservInPISDK || setupStoppedBufss || bufservInPiClientIniBufss))
                    {
                        StringBuilder bufssCheck = new StringBuilder(BufferingManager.Properties.Resources.Bufserv_is_not_being_used_due_to_PIBUFSS_BUFFERING_and___);
                        bufssCheck.AppendLine().AppendFormat(BufferingManager.Properties.Resources.PISDK_Buffering_Enabled___0_, bufservInPISDK);
                        bufssCheck.AppendLine().AppendFormat(BufferingManager.Properties.Resources.Setup_kit_stopped_pibufss_service_prior_to_running___0_, setupStoppedBufss);
                        bufssCheck.AppendLine().AppendFormat(BufferingManager.Properties.Resources.PIBufss_service_is_running_or_set_to_automatic___0_, bufservInPiClientIniBufss);
                        bufssCheck.AppendLine().AppendFormat(BufferingManager.Properties.Resources.Force_upgrade_to_be_silent_);
                        Globals.WriteMessage(bufssCheck.ToString(), 1050, false);
                        silent = true;
                    }
                }
            }

            // If bufserv is running or automatic, or the ini uses it, there is an existing setup
            // to migrate, so the wizard is not run as a new install.
            bool configuredForBufserv = Globals.IsBufservRunningOrSetToAuto();
            if (configuredForBufserv || bufservInPiClientIni)
            {
                newInstall = false;
            }

            if (silent)
            {
                SilentUpgradeBufss(setupStoppedBufserv, setupStoppedBufservX64, dataArchiveSetup, previousBufss);
                return true;
            }

            AddNewServerWindow upgradeWindow = new AddNewServerWindow
            {
                WizardType = Globals.Wizards.UpgradeWizard,
                PIConnectionType = connectionType,
                NewInstall = newInstall,
            };
            // Modal, so the caller reads the result only after the wizard closes.
            dialogResult = upgradeWindow.ShowDialog();
            return true;
        }

        /// <summary>
        /// Backup event handler for unhandled exceptions.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Last-chance handler for exceptions on the UI dispatcher. It logs the exception,
            // marks it handled so WPF does not end the process on its own, shows details unless
            // silent, and exits with Generic. The outer empty catch keeps a failure inside this
            // handler from raising another unhandled exception during shutdown.
            try
            {
                if (Application.Current != null)
                {
                    Globals.WriteError(e.Exception);

                    e.Handled = true;
                    if (!_silent)
                    {
                        //Hack: The following try-catch is to protect against the situation
                        //where main window was not able to get initialized before an unhandled exception
                        //is thrown.
                        try
                        {
                            // The dialog is guarded by its own empty catch so a failure to build
                            // or show it still reaches the Shutdown call below.
                            WindowUnhandledException wdwUnhandledException = new WindowUnhandledException(e.Exception, false);
                            wdwUnhandledException.ShowDialog();
                        }
                        catch { }
                    }

                    Application.Current?.Shutdown(ShutdownCodes.Generic);
                }
            }
            catch { } // Ensure we don't crash on exit in case we already handled this
        }

        #endregion
    }
}
