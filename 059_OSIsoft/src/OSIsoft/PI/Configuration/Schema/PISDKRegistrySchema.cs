/*
 * Keeps the machine's SDK registry settings and the server and alias directories behind one lazily
 * built singleton. Every registry read or write goes through RunInReaderLock or RunInWriterLock.
 * These take a shared recursive ReaderWriterLockSlim and then call AccessRegistry, which creates a
 * fresh PISDKReg COM object, counts concurrent users so the registry stays loaded via
 * DeferRegUnload, runs the action and releases the object. Timeouts, default servers, the login
 * prompt and security modes are thin property wrappers that read or write single values this way.
 * The collective methods rewrite the Services and Aliases dictionaries when a standalone server
 * becomes a collective, when a collective's members change, or when a collective shrinks back;
 * they move absorbed names into aliases and call UpdateDefaultServer before the old entries
 * disappear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using OSIsoft.PI.Collections;
using OSIsoft.PI.Diagnostics;
using PIRes = OSIsoft.PI.Resources;

[assembly:System.CLSCompliant(true)]
namespace OSIsoft.PI.Configuration.Schema
{
    /// <summary>
    /// Singleton with a private constructor, reached only through Instance; after Dispose releases
    /// the shared lock, every locked accessor throws ObjectDisposedException.
    /// </summary>
    internal sealed class PISDKRegistrySchema : IDisposable
    {
        /// <summary>
        /// Created on first use of Aliases or Services rather than in the constructor; the
        /// collective methods read and change these dictionaries directly without taking _lock.
        /// </summary>
        private readonly Lazy<IDictionary<string, PIServerAlias>> _aliases; 
        private readonly Lazy<IDictionary<string, PIService>> _services;
        /// <summary>
        /// Recursive, so a thread already inside a read action may enter further reads; a thread
        /// holding the read lock that asks for the write lock still gets LockRecursionException,
        /// which the Run methods trace and rethrow.
        /// </summary>
        private readonly ReaderWriterLockSlim _lock;
        /// <summary>
        /// Serializes changes to _registryAccessCount together with the DeferRegUnload calls, so
        /// the first-in and last-out transitions cannot interleave.
        /// </summary>
        private readonly object _registryLoadLock;
        /// <summary>
        /// Starts true and becomes false the first time the COM object cannot be cast to
        /// IPISDKReg3; once it is false, the load and unload bookkeeping is skipped.
        /// </summary>
        private bool _registryUnloadDeferExists;
        /// <summary>
        /// Number of AccessRegistry calls, across all threads, currently between
        /// RestrictRegistryUnload and AllowRegistryUnload.
        /// </summary>
        private int _registryAccessCount;

        public void Dispose()
        {
            _lock.Dispose();
        }

        private PISDKRegistrySchema()
        {
            _aliases =
                new Lazy<IDictionary<string, PIServerAlias>>(() => new PIServerAliasDirectory());
            _services =
                new Lazy<IDictionary<string, PIService>>(() => new PIServiceDirectory());
            _lock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            _registryUnloadDeferExists = true;
            _registryAccessCount = 0;
            _registryLoadLock = new object();
        }

        public static PISDKRegistrySchema Instance
        {
            get
            {
                return _instance.Value;
            }
        }
        /// <summary>
        /// Lazy uses its default thread-safe mode, so concurrent first callers get the same
        /// instance and the private constructor runs once.
        /// </summary>
        private static readonly Lazy<PISDKRegistrySchema> _instance = new Lazy<PISDKRegistrySchema>(() => new PISDKRegistrySchema());

        public IList<PISecurityMode> SecurityModes
        {
            get
            {
                IList<PISecurityMode> securityModes = null;
                // The reader action fills the local; when the key is missing, GetSecurityModes may
                // still write a default value, even under the reader lock.
                RunInReaderLock(sdkReg => securityModes = GetSecurityModes(sdkReg));
                // Wrapped read-only so callers cannot change the returned list; changes must go
                // through the setter.
                return new ReadOnlyCollection<PISecurityMode>(securityModes);
            }
            set
            {
                // The list is built before the writer lock is taken, so only the registry work
                // runs under the lock.
                UniqueValueList<PISecurityMode> securityModes = new UniqueValueList<PISecurityMode>(value, EqualityComparer<PISecurityMode>.Default);
                RunInWriterLock(sdkReg => SetSecurityModes(sdkReg, securityModes));
            }
        }

        public TimeSpan OpenTimeout
        {
            get
            {
                TimeSpan timeout = new TimeSpan();
                RunInReaderLock(sdkReg =>
                {
                    PISDKRegistry.ISDKServers pis = null;
                    try
                    {
                        pis = sdkReg.Servers;
                        // ConnectTimeout is stored as whole seconds; a stored 30 becomes a
                        // 30-second TimeSpan.
                        timeout = TimeSpan.FromSeconds(pis.ConnectTimeout); //ConnectTimeout is in seconds
                    }
                    finally
                    {
                        // The Servers object is a separate COM reference and is released here even
                        // when reading it fails; AccessRegistry releases only the registry object
                        // itself.
                        if (pis != null && Marshal.IsComObject(pis)) Marshal.ReleaseComObject(pis);
                    }
                });
                // A zero-length TimeSpan stands for nothing stored: when ConnectTimeout reads 0,
                // ConnectionBinding.DefaultOpenTimeout is returned instead.
                return (timeout != new TimeSpan()) ? timeout : ConnectionBinding.DefaultOpenTimeout;
            }
            set
            {
                // Values below ConnectionBinding.MinOpenTimeout are rejected before any registry
                // access.
                if (value < ConnectionBinding.MinOpenTimeout)
                    throw new ArgumentOutOfRangeException(PIRes.Nonlocalizable.Value, 
                        String.Format(PIRes.Localizable.InvalidTimeout, ConnectionBinding.MinOpenTimeout));

                RunInWriterLock(sdkReg =>
                {
                    PISDKRegistry.ISDKServers pis = null;
                    try
                    {
                        pis = sdkReg.Servers;
                        // The write is skipped when the whole-second part already matches; for
                        // example, 45 seconds against a stored 45 leaves the registry untouched.
                        if ((int) value.TotalSeconds != pis.ConnectTimeout) //ConnectTimeout is in seconds
                            pis.ConnectTimeout = Convert.ToInt32(value.TotalSeconds);
                    }
                    finally
                    {
                        if (pis != null && Marshal.IsComObject(pis)) Marshal.ReleaseComObject(pis);
                    }
                });
            }
        }

        /// <summary>
        /// Works like OpenTimeout, but over the Servers DefaultTimeout value and the operation
        /// default and minimum from ConnectionBinding.
        /// </summary>
        public TimeSpan OperationTimeout
        {
            get
            {
                TimeSpan timeout = new TimeSpan();
                RunInReaderLock(sdkReg =>
                {
                    PISDKRegistry.ISDKServers pis = null;
                    try
                    {
                        pis = sdkReg.Servers;
                        timeout = TimeSpan.FromSeconds(pis.DefaultTimeout); //DefaultTimeout is in seconds
                    }
                    finally
                    {
                        if (pis != null && Marshal.IsComObject(pis)) Marshal.ReleaseComObject(pis);
                    }
                });
                // A stored 0 falls back to ConnectionBinding.DefaultOperationTimeout.
                return (timeout != new TimeSpan()) ? timeout : ConnectionBinding.DefaultOperationTimeout;
            }
            set
            {
                // Values below ConnectionBinding.MinOperationTimeout are rejected before the
                // writer lock is taken.
                if (value < ConnectionBinding.MinOperationTimeout)
                    throw new ArgumentOutOfRangeException(PIRes.Nonlocalizable.Value,
                        String.Format(PIRes.Localizable.InvalidTimeout, ConnectionBinding.MinOperationTimeout));

                RunInWriterLock(sdkReg =>
                {
                    PISDKRegistry.ISDKServers pis = null;
                    try
                    {
                        pis = sdkReg.Servers;
                        if ((int) value.TotalSeconds != pis.DefaultTimeout)
                            pis.DefaultTimeout = Convert.ToInt32(value.TotalSeconds);
                    }
                    finally
                    {
                        if (pis != null && Marshal.IsComObject(pis)) Marshal.ReleaseComObject(pis);
                    }
                });
            }
        }

        public IDictionary<string, PIService> Services
        {
            // Returns the directory itself, so changes made through it are not guarded by _lock.
            get { return _services.Value; }
        }

        public IDictionary<string, PIServerAlias> Aliases
        {
            get { return _aliases.Value; }
        }

        public String DefaultServer
        {
            get
            {
                string defaultServer = null;
                RunInReaderLock(sdkReg =>
                {
                    // pisServers is obtained before the try, so a failure inside sdkReg.Servers is
                    // not traced as a response and leaves nothing to release.
                    PISDKRegistry.ISDKServers pisServers = sdkReg.Servers;
                    Type t = typeof(PISDKRegistry.ISDKServers);

                    DirectoryProviderTrace.TraceCreateComObject(GetType(), PIRes.TracingResource.DefaultServer_get, t);

                    try
                    {
                        DirectoryProviderTrace.TraceRequest(t, PIRes.TracingResource.DefaultServer_get, null);
                        defaultServer = pisServers.DefaultServer;
                        DirectoryProviderTrace.TraceResponse(t, PIRes.TracingResource.DefaultServer_get, (string)null);
                    }
                    catch (Exception ex)
                    {
                        DirectoryProviderTrace.TraceResponse(t, PIRes.TracingResource.DefaultServer_get, ex);
                        // The bare throw keeps the original stack after the failure has been
                        // traced.
                        throw;
                    }
                    finally
                    {
                        if (Marshal.IsComObject(pisServers)) Marshal.ReleaseComObject(pisServers);
                        DirectoryProviderTrace.TraceReleaseComObject(GetType(), PIRes.TracingResource.DefaultServer_get, t);
                    }
                });

                return defaultServer;
            }

            set
            {
                // The name must already be a key in Services; unlike UserDefaultServer, alias
                // names are not accepted here.
                if (!Services.ContainsKey(value))
                    throw new ArgumentException(PIRes.Localizable.PISDKRegistrySchemaDefaultServerNotExisted, value);

                RunInWriterLock(sdkReg =>
                {
                    PISDKRegistry.ISDKServers pisServers = sdkReg.Servers;
                    Type t = typeof(PISDKRegistry.ISDKServers);

                    DirectoryProviderTrace.TraceCreateComObject(GetType(), PIRes.TracingResource.DefaultServer_set,
                        t);

                    try
                    {
                        DirectoryProviderTrace.TraceRequest(t, PIRes.TracingResource.DefaultServer_set, null);
                        pisServers.DefaultServer = value;
                        DirectoryProviderTrace.TraceResponse(t, PIRes.TracingResource.DefaultServer_set, (string)null);
                    }
                    catch (Exception ex)
                    {
                        DirectoryProviderTrace.TraceResponse(t, PIRes.TracingResource.DefaultServer_get, ex);
                        throw;
                    }
                    finally
                    {
                        if (Marshal.IsComObject(pisServers)) Marshal.ReleaseComObject(pisServers);
                        DirectoryProviderTrace.TraceReleaseComObject(GetType(),
                            PIRes.TracingResource.DefaultServer_set, t);
                    }
                });
            }
        }

        public string UserDefaultServer
        {
            get
            {
                // Starts as String.Empty, so the getter returns an empty string rather than null
                // when the user has no default server of their own.
                string result = String.Empty;
                RunInReaderLock(sdkReg =>
                {
                    PISDKRegistry.ISDKCurrentUser currentUser = sdkReg.CurrentUser;
                    Type t = typeof(PISDKRegistry.ISDKCurrentUser);
                    DirectoryProviderTrace.TraceCreateComObject(GetType(),
                        PIRes.TracingResource.UserDefaultServer_get, t);

                    try
                    {
                        // HasDefaultServer gets its own try so that its failure is traced under
                        // its own name before the outer finally releases the COM object.
                        DirectoryProviderTrace.TraceRequest(t, PIRes.TracingResource.HasDefaultServer, null);

                        bool userHasDefaultServer;

                        try
                        {
                            userHasDefaultServer = currentUser.HasDefaultServer;
                            DirectoryProviderTrace.TraceResponse(t, PIRes.TracingResource.HasDefaultServer, (string)null);
                        }
                        catch (Exception ex)
                        {
                            DirectoryProviderTrace.TraceResponse(t, PIRes.TracingResource.HasDefaultServer, ex);
                            throw;
                        }

                        // DefaultServerName is read only after HasDefaultServer reports true.
                        if (userHasDefaultServer)
                        {
                            try
                            {
                                DirectoryProviderTrace.TraceRequest(t, PIRes.TracingResource.DefaultServerName_get,
                                    null);
                                result = currentUser.DefaultServerName;
                                DirectoryProviderTrace.TraceResponse(t, PIRes.TracingResource.DefaultServerName_get,
                                    (string)null);
                            }
                            catch (Exception ex)
                            {
                                DirectoryProviderTrace.TraceResponse(t, PIRes.TracingResource.DefaultServerName_get,
                                    ex);
                                throw;
                            }
                        }
                    }
                    finally
                    {
                        if (Marshal.IsComObject(currentUser)) Marshal.ReleaseComObject(currentUser);
                        DirectoryProviderTrace.TraceReleaseComObject(GetType(),
                            PIRes.TracingResource.DefaultServerName_get, t);
                    }
                });

                return result;
            }

            set
            {
                // Null, empty or whitespace passes the check and clears the user's default; any
                // other value must name either a service or an alias.
                if (!string.IsNullOrWhiteSpace(value) && 
                    !Services.ContainsKey(value) && !Aliases.ContainsKey(value))
                    throw new ArgumentException(PIRes.Localizable.PISDKRegistrySchemaDefaultServerNotExisted, value);

                RunInReaderLock(sdkReg =>
                {
                    PISDKRegistry.ISDKCurrentUser currentUser = sdkReg.CurrentUser;
                    Type t = typeof(PISDKRegistry.ISDKCurrentUser);

                    DirectoryProviderTrace.TraceCreateComObject(GetType(),
                        PIRes.TracingResource.UserDefaultServer_set, t);

                    try
                    {
                        DirectoryProviderTrace.TraceRequest(t, PIRes.TracingResource.DefaultServerName_set, null);

                        // Null is written as an empty string, so the COM property never receives
                        // null.
                        currentUser.DefaultServerName = value ?? String.Empty;

                        DirectoryProviderTrace.TraceResponse(t, PIRes.TracingResource.DefaultServerName_set, (string)null);
                    }
                    catch (Exception ex)
                    {
                        DirectoryProviderTrace.TraceResponse(t, PIRes.TracingResource.DefaultServerName_set, ex);
                        throw;
                    }
                    finally
                    {
                        if (Marshal.IsComObject(currentUser)) Marshal.ReleaseComObject(currentUser);
                        DirectoryProviderTrace.TraceReleaseComObject(GetType(),
                            PIRes.TracingResource.UserDefaultServer_set, t);
                    }
                });
            }
        }

        public bool AllowLoginPrompt
        {
            get
            {
                bool result = false;
                RunInReaderLock(sdkReg =>
                {
                    Type t = typeof(PISDKRegistry.PISDKReg);
                    try
                    {
                        object ret = GetRegValue(sdkReg, "AllowLoginPrompt");
                        // Only a stored value of exactly 1 means true; 0, 2 or any other number
                        // gives false.
                        result = 1 == (Convert.ToInt32(ret));
                    }
                    catch (Exception ex)
                    {
                        // Any failure while reading or converting is treated as a missing key: the
                        // key is created with 0 and the getter returns false. If creating the key
                        // also fails, that exception propagates.
                        DirectoryProviderTrace.TraceException("PISDKRegistrySchema.AllowLoginPrompt", ex);
                        DirectoryProviderTrace.TraceCreateKey(GetType(), PIRes.TracingResource.AllowLoginPrompt_get,
                            "AllowLoginPrompt");
                        object value = 0;
                        try
                        {
                            DirectoryProviderTrace.TraceRequest(sdkReg.GetType(),
                                PIRes.TracingResource.SetSDKVersionKey,
                                String.Format(PIRes.TracingResource.RegKeyName, "AllowLoginPrompt"));
                            sdkReg.SetSDKVersionKey("AllowLoginPrompt", ref value);
                        }
                        catch (Exception setExcp)
                        {
                            DirectoryProviderTrace.TraceResponse(t, PIRes.TracingResource.SetSDKVersionKey, ex);
                            DirectoryProviderTrace.TraceException("PISDKRegistrySchema.AllowLoginPrompt", setExcp);
                            throw;
                        }
                        finally
                        {
                            DirectoryProviderTrace.TraceResponse(t, PIRes.TracingResource.SetSDKVersionKey, (string)null);
                        }
                    }
                });
                return result;
            }

            set
            {
                RunInWriterLock(sdkReg =>
                {
                    // Stored as the int 1 or 0; SetRegValue compares it with the current value and
                    // skips the write when nothing changes.
                    int val = (value == true) ? 1 : 0;
                    SetRegValue(sdkReg, "AllowLoginPrompt", val);
                });
            }
        }

        public bool Exists()
        {
            bool exist = false;
            // True when the registry lists at least one server; an empty Servers collection reads
            // as not existing.
            RunInReaderLock(sdkReg => exist = sdkReg.Servers.Count > 0);
            return exist;
        }

        public IEnumerable<PIService> FindServicesByID(string serverID)
        {
            // Matches case-insensitively on a service's own ServerID or on any member server's
            // ServerID, so a collective is found through any of its members; the query is lazy and
            // runs against Services only when enumerated.
            return Services.Values.Where(
                service =>
                    String.Compare(service.ServerID, serverID, StringComparison.InvariantCultureIgnoreCase) == 0 ||
                    service.Servers.Any(
                        server =>
                            String.Compare(server.ServerID, serverID, StringComparison.InvariantCultureIgnoreCase) ==
                            0));
        }

        public IEnumerable<PIService> FindServicesByServerPath(string serverPath)
        {
            // Same scheme as FindServicesByID, but on the service Path or any member's ServerPath,
            // ignoring case.
            return Services.Values.Where(
                service =>
                    String.Compare(service.Path, serverPath, StringComparison.InvariantCultureIgnoreCase) == 0 ||
                    service.Servers.Any(
                        server =>
                            String.Compare(server.ServerPath, serverPath, StringComparison.InvariantCultureIgnoreCase) ==
                            0));
        }

        public IEnumerable<IGrouping<string, PIService>> GroupServicesByID()
        {
            // Services with a null or whitespace ServerID are left out; GroupBy uses the default
            // case-sensitive string comparer.
            return Services.Values.Where(service => !String.IsNullOrWhiteSpace(service.ServerID))
                                  .GroupBy(service => service.ServerID);
        }

        /// <summary>
        /// Replaces a standalone service with the collective newService and turns every name that
        /// resolved to one of its members into an alias of newService.Name. Example: old A (ID X)
        /// becomes C with members A (X) and B (Y) while service B2 has ID Y. The alias set is {A,
        /// B2, B}, C is added, services A and B2 are removed, and A, B2 and B become aliases of C.
        /// </summary>
        public void UpgradeToCollective(PIService oldService, PIService newService)
        {
            DirectoryProviderTrace.TraceMethodEnter(GetType(), PIRes.TracingResource.UpdateToCollective);

            try
            {
                // A name already used by an alias cannot become the collective's service name.
                if (Aliases.ContainsKey(newService.Name))
                    throw new InvalidOperationException(string.Format(PIRes.Localizable.PISDKRegistrySchemaUpdateToCollective_NameExistsInAlias, newService.Name));

                HashSet<string> newAliases =
                    new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
                HashSet<string> updatedNames =
                    new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

                // Applies only when the service is renamed. An existing service under the new name
                // is allowed only if it has no ServerID or its ID belongs to one of the new
                // members; the old name is then kept as an alias.
                if (String.Compare(oldService.Name, newService.Name, StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    PIService duplicateService;
                    if (Services.TryGetValue(newService.Name, out duplicateService) &&
                        !String.IsNullOrEmpty(duplicateService.ServerID) &&
                        !newService.Servers.Exists(server => String.Compare(server.ServerID, duplicateService.ServerID, StringComparison.OrdinalIgnoreCase) == 0))
                        throw new InvalidOperationException(string.Format(PIRes.Localizable.PISDKRegistrySchemaUpdateToCollective_NameExistsInServerList, newService.Name));

                    newAliases.Add(oldService.Name);
                }

                // Each member's own name is aliased, and so is any existing service found by that
                // member's name or ServerID under a different name.
                foreach (var server in newService.Servers)
                {
                    // handle exist service
                    foreach (var service in Services.Values.Where(svc => String.Equals(svc.Name, server.Name, StringComparison.InvariantCultureIgnoreCase) || 
                                                                          String.Equals(svc.ServerID, server.ServerID, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        if (!String.Equals(service.Name, server.Name, StringComparison.InvariantCultureIgnoreCase))
                            newAliases.Add(service.Name);
                    }
                    newAliases.Add(server.Name);
                }
                // The collective's own name must stay a service, so it is dropped from the set
                // even when a member shares it.
                newAliases.Remove(newService.Name);


                // Aliases that point at services about to be removed are noted now and retargeted
                // at the end.
                foreach (var @alias in Aliases.Values.Where(@alias => newAliases.Contains(@alias.ServiceName)))
                {
                    updatedNames.Add(@alias.Name);
                }

                // Adds the collective, or replaces an existing entry of the same name.
                if (!Services.ContainsKey(newService.Name))
                {
                    Services.Add(newService.Name, newService);
                }
                else
                {
                    Services[newService.Name] = newService;
                }
                // Must run after newService is in Services, because the DefaultServer setter
                // rejects unknown names, and before the absorbed services are removed.
                UpdateDefaultServer(newAliases, newService.Name);

                foreach (string name in newAliases)
                {
                    Services.Remove(name);

                    // Names that already exist as aliases are not recreated here.
                    if (!Aliases.ContainsKey(name))
                    {
                        PIServerAlias alias =
                            new PIServerAlias(name)
                            {
                                ServiceName = newService.Name
                            };
                        Aliases.Add(alias.Name, alias);
                    }
                }

                foreach (var name in updatedNames)
                {
                    // The alias is changed and then written back through the indexer, so the
                    // directory sees an assignment.
                    PIServerAlias alias = Aliases[name];
                    alias.ServiceName = newService.Name;
                    Aliases[name] = alias;
                }
            }
            catch (Exception ex)
            {
                DirectoryProviderTrace.TraceException("PISDKRegistraySchema.UpgradeToCollective", ex);

                throw;
            }
            finally
            {
                DirectoryProviderTrace.TraceMethodExit(GetType(), PIRes.TracingResource.UpdateToCollective);
            }
        }

        /// <summary>
        /// Reconciles an existing collective with its new member list. Members kept by name keep
        /// their PathOverride; members matched only by ServerID become renamed aliases; unmatched
        /// old members are split out as standalone services; and new members absorb any services
        /// that match them by name or ID.
        /// </summary>
        public void UpdateCollective(PIService oldService, PIService newService)
        {
            DirectoryProviderTrace.TraceMethodEnter(GetType(), PIRes.TracingResource.UpdateCollective);

            try
            {
                HashSet<PIServer> removedMembers = new HashSet<PIServer>();
                Dictionary<string, string> renamedMembers =
                    new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                HashSet<string> newMembers =
                    new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

                foreach (var oldMember in oldService.Servers)
                {
                    var updatedMember = newService.Servers.FirstOrDefault(
                        svr => String.Equals(svr.Name, oldMember.Name, StringComparison.InvariantCultureIgnoreCase));
                    
                    // if service is not found by name, try to find server by server ID
                    if (updatedMember == null)
                    {
                        updatedMember = newService.Servers.FirstOrDefault(
                        svr => String.Equals(svr.ServerID, oldMember.ServerID, StringComparison.InvariantCultureIgnoreCase));
                        // No match by name or by ID means the member left the collective; it is
                        // restored as its own service further down.
                        if (updatedMember == null)
                        {
                            removedMembers.Add(oldMember);
                        }
                        else if (String.Equals(updatedMember.Name, newService.Name, StringComparison.InvariantCultureIgnoreCase) == false &&
                            (!Services.ContainsKey(updatedMember.Name) || 
                                String.IsNullOrEmpty(Services[updatedMember.Name].ServerID)))
                        {
                            // Recorded only when the new name differs from the collective's name
                            // and is either unused in Services or held by a service without a
                            // ServerID. Dictionary.Add throws ArgumentException if two old members
                            // share a name.
                            renamedMembers.Add(oldMember.Name, updatedMember.Name);
                        }
                    }
                    else
                    {
                        // Matched by name: the old entry's path override is carried over to the
                        // new member object.
                        updatedMember.PathOverride = oldMember.PathOverride;
                    }
                }

                foreach (var newMember in newService.Servers)
                {
                    // Only members that the old collective knows by neither name nor ServerID are
                    // treated as new.
                    if (!oldService.Servers.Exists(svr => String.Equals(svr.Name, newMember.Name, StringComparison.InvariantCultureIgnoreCase) ||
                                                          String.Equals(svr.ServerID, newMember.ServerID, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        // handle exist service
                        foreach (var service in Services.Values.Where(svc => String.Equals(svc.Name, newMember.Name, StringComparison.InvariantCultureIgnoreCase) || 
                            String.Equals(svc.ServerID, newMember.ServerID, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            if (String.Equals(service.Name, newMember.Name, StringComparison.InvariantCultureIgnoreCase) == false)
                                newMembers.Add(service.Name);
                        }
                        newMembers.Add(newMember.Name);
                    }
                }
                // The collective's own name is kept as a service, not turned into an alias.
                newMembers.Remove(newService.Name);

                // Called before any removals; the DefaultServer setter requires newService.Name to
                // be a key in Services at this point.
                UpdateDefaultServer(newMembers, newService.Name);

                // Aliases that pointed at absorbed services now point at the collective; each
                // alias object is written back through the indexer.
                foreach (var alias in Aliases.Values.Where(@alias => newMembers.Contains(@alias.ServiceName)))
                {
                    alias.ServiceName = newService.Name;
                    Aliases[alias.Name] = alias;
                }
                foreach (string name in newMembers)
                {
                    // Absorbed services disappear and their names become aliases of the collective
                    // unless an alias of that name already exists.
                    Services.Remove(name);

                    if (!Aliases.ContainsKey(name))
                    {
                        PIServerAlias alias =
                            new PIServerAlias(name)
                            {
                                ServiceName = newService.Name
                            };
                        Aliases.Add(alias.Name, alias);
                    }
                }

                // Departed members lose their alias and become standalone services again, unless a
                // service of that name already exists.
                foreach (var server in removedMembers)
                {
                    PIService service =
                        new PIService(server);
                    Aliases.Remove(server.Name);
                    if (!Services.ContainsKey(server.Name))
                        Services.Add(server.Name, service);
                }

                // The old member name's alias is dropped, and the new name is added as an alias of
                // the collective if it is not one already.
                foreach (var alias in renamedMembers)
                {
                    Aliases.Remove(alias.Key);

                    if (!Aliases.ContainsKey(alias.Value))
                    {
                        PIServerAlias newAlias =
                            new PIServerAlias(alias.Value)
                            {
                                ServiceName = newService.Name
                            };
                        Aliases.Add(newAlias.Name, newAlias);
                    }
                }

                // update the service name and info
                Services[oldService.Name] = newService;
            }
            catch (Exception ex)
            {
                DirectoryProviderTrace.TraceException("PISDKRegistrySchema.UpdateCollective", ex);

                throw;
            }
            finally
            {
                DirectoryProviderTrace.TraceMethodExit(GetType(), PIRes.TracingResource.UpdateCollective);
            }
        }

        /// <summary>
        /// Splits a collective back into the standalone newService. newService must match one of
        /// the old members by ServerID; otherwise a ConfigurationErrorsException is thrown.
        /// </summary>
        public void DowngradeFromCollective(PIService oldService, PIService newService)
        {
            DirectoryProviderTrace.TraceMethodEnter(GetType(), PIRes.TracingResource.DowngradeFromCollective);

            try
            {
                PIServer collectiveMetadata =
                    oldService.Servers.Find(svr => String.Compare(svr.ServerID, newService.ServerID, StringComparison.InvariantCultureIgnoreCase) == 0);

                if (collectiveMetadata == null)
                    throw new System.Configuration.ConfigurationErrorsException(String.Format(PIRes.Localizable.PISDKRegistrySchemaDowngradeFromCollective_CollectiveMetadataNotFound, newService.Path, newService.ServerID));

                // If the kept server is the primary, it takes over the collective's entry and
                // name, and every other member becomes a standalone service again.
                if (collectiveMetadata.NodeType == PIServerNodeType.Primary)
                {
                    // Built under oldService.Name so the existing key and name stay, while all
                    // other data comes from newService.
                    newService = 
                        new PIService(oldService.Name)
                        {
                            ServerID = newService.ServerID,
                            Path = newService.Path,
                            Port = newService.Port,
                            ConfigString = newService.ConfigString,
                            IsCollective = newService.IsCollective,
                            LastCollectiveConfigChange = newService.LastCollectiveConfigChange,
                            Servers = newService.Servers
                        };
                    Services[oldService.Name] = newService;

                    for (int i = 0; i < oldService.Servers.Count; ++i)
                    {
                        var server = oldService.Servers[i];
                        // The matched primary is skipped by reference, because it now lives in the
                        // replaced entry.
                        if (ReferenceEquals(server, collectiveMetadata))
                            continue;
                        Aliases.Remove(server.Name);
                        PIService service =
                            new PIService(server);
                        if (!Services.ContainsKey(service.Name))
                            Services.Add(service.Name, service);
                    }
                }
                else
                {
                    // Otherwise the collective survives without that member, and newService is
                    // added under its own name after any alias of that name is removed.
                    Aliases.Remove(newService.Name);
                    oldService.Servers.Remove(collectiveMetadata);
                    Services[oldService.Name] = oldService;
                    Services.Add(newService.Name, newService);
                }
            }
            catch (Exception ex)
            {
                DirectoryProviderTrace.TraceException("PISDKRegistrySchema.DowngradeFromCollective", ex);

                throw;
            }
            finally
            {
                DirectoryProviderTrace.TraceMethodExit(GetType(), PIRes.TracingResource.DowngradeFromCollective);
            }
        }

        /// <summary>
        /// Each call creates its own PISDKReg COM object. RestrictRegistryUnload and
        /// AllowRegistryUnload bracket the action so the access count stays balanced even when the
        /// action throws, and the object is released in the finally.
        /// </summary>
        private void AccessRegistry(Action<PISDKRegistry.IPISDKReg> action)
        {
            PISDKRegistry.IPISDKReg sdkReg = new PISDKRegistry.PISDKReg();
            Type t = typeof(PISDKRegistry.PISDKReg);

            DirectoryProviderTrace.TraceCreateComObject(GetType(), PIRes.TracingResource.AccessRegistry,
                t);

            // Runs before the action so the registry is loaded before the first read or write.
            RestrictRegistryUnload(sdkReg);
            try
            {
                action(sdkReg);                
            }
            finally
            {
                AllowRegistryUnload(sdkReg);
                if (Marshal.IsComObject(sdkReg)) Marshal.ReleaseComObject(sdkReg);
                DirectoryProviderTrace.TraceReleaseComObject(GetType(), PIRes.TracingResource.AccessRegistry,
                    t);
            }
        }

        /// <summary>
        /// Last-out side of the count: only the call that brings the count from 1 to 0 calls
        /// DeferRegUnload(0). For example, two overlapping reads count 1, 2, 1, 0, and only the
        /// last release lifts the deferral.
        /// </summary>
        private void AllowRegistryUnload(PISDKRegistry.IPISDKReg sdkReg)
        {
            if (!_registryUnloadDeferExists)
                return;

            lock (_registryLoadLock)
            {
                if (Interlocked.Decrement(ref _registryAccessCount) == 0)
                {
                    try
                    {
                        ((PISDKRegistry.IPISDKReg3) sdkReg).DeferRegUnload(0);
                        DirectoryProviderTrace.Trace(GetType(), PIRes.TracingResource.AccessRegistry, 
                            "PISDKReg.DeferRegUnload(0) called");
                    }
                    catch (InvalidCastException)
                    {
                        // The cast throws when the COM object lacks IPISDKReg3; deferral is then
                        // disabled for this instance instead of failing the access.
                        _registryUnloadDeferExists = false;
                        DirectoryProviderTrace.TraceWarning(GetType(), PIRes.TracingResource.AccessRegistry,
                            PIRes.TracingResource.RegistryUnloadWarning);
                    }
                }
            }
        }

        /// <summary>
        /// First-in side of the count: the call that raises the count from 0 to 1 asks the registry
        /// to defer unloading and then loads it; later overlapping calls rely on that load.
        /// </summary>
        private void RestrictRegistryUnload(PISDKRegistry.IPISDKReg sdkReg)
        {
            if (!_registryUnloadDeferExists)
                return;

            lock (_registryLoadLock)
            {
                if (Interlocked.Increment(ref _registryAccessCount) == 1)
                {
                    try
                    {
                        ((PISDKRegistry.IPISDKReg3)sdkReg).DeferRegUnload(1);
                        DirectoryProviderTrace.Trace(GetType(), PIRes.TracingResource.AccessRegistry,
                            "PISDKReg.DeferRegUnload(1) called");
                        sdkReg.Load();
                    }
                    catch (InvalidCastException)
                    {
                        // On a failed cast the Load call is skipped and deferral is switched off,
                        // so later calls skip this method entirely.
                        _registryUnloadDeferExists = false;
                        DirectoryProviderTrace.TraceWarning(GetType(), PIRes.TracingResource.AccessRegistry,
                            PIRes.TracingResource.RegistryUnloadWarning);
                    }
                }
            }
        }

        /// <summary>
        /// Shared access: several reader actions may run at once, each with its own COM object. A
        /// LockRecursionException on entry is reported through ExecutionTrace.TraceAssert and
        /// rethrown; in that case no exit is attempted, because the lock was never taken.
        /// </summary>
        public void RunInReaderLock(Action<PISDKRegistry.IPISDKReg> action)
        {
            try
            {
                _lock.EnterReadLock();
            }
            catch (LockRecursionException ex)
            {
                ExecutionTrace.TraceAssert("PISDKRegistrySchema.RunInReaderLock",
                                     ex.ToString());
                throw;
            }
            try
            {
                AccessRegistry(action);
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }

        /// <summary>
        /// Exclusive access for registry writes; it waits until all readers have left. Entering
        /// from a thread that holds the read lock throws LockRecursionException, which is traced
        /// and rethrown.
        /// </summary>
        public void RunInWriterLock(Action<PISDKRegistry.IPISDKReg> action)
        {
            try
            {
                _lock.EnterWriteLock();
            }
            catch (LockRecursionException ex)
            {
                ExecutionTrace.TraceAssert("PISDKRegistrySchema.RunInWriterLock",
                                     ex.ToString());
                throw;
            }
            try
            {
                AccessRegistry(action);
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Maps the semicolon list in AUTHENTICATIONOPTIONS to modes, ignoring case: SSPI gives
        /// Windows and Trust gives UserDefined, while other tokens such as DefaultUser are skipped.
        /// Example: 'SSPI;DefaultUser' yields [Windows]; an empty or whitespace value yields an
        /// empty list.
        /// </summary>
        private static IList<PISecurityMode> GetSecurityModes(PISDKRegistry.IPISDKReg sdkRegObj)
        {
            try
            {
                UniqueValueList<PISecurityMode> result = new UniqueValueList<PISecurityMode>(EqualityComparer<PISecurityMode>.Default);
                try
                {
                    // A null value fails at ToString and is then handled like an unreadable key by
                    // the catch below.
                    string authOptions = GetRegValue(sdkRegObj, "AUTHENTICATIONOPTIONS").ToString();

                    if (!String.IsNullOrWhiteSpace(authOptions))
                    {
                        string[] options = authOptions.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string opt in options)
                        {
                            if (opt.Equals("SSPI", StringComparison.InvariantCultureIgnoreCase))
                                result.TryAdd(PISecurityMode.Windows);
                            if (opt.Equals("Trust", StringComparison.InvariantCultureIgnoreCase))
                                result.TryAdd(PISecurityMode.UserDefined);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // When the key cannot be read, it is created from the resource format with
                    // SSPI, Trust and DefaultUser, and both modes are reported.
                    DirectoryProviderTrace.TraceException("PISDKRegistraySchema.GetSecurityModes", ex);
                    DirectoryProviderTrace.TraceCreateKey(typeof(PISDKRegistrySchema),
                        PIRes.TracingResource.GetSecurityMode, "AUTHENTICATIONOPTIONS");

                    try
                    {
                        object newAuthOptions = string.Format(
                            PIRes.Nonlocalizable.PISDKRegistry_AuthenticationOptionFormat, "SSPI", "Trust", "DefaultUser");
                        sdkRegObj.SetSDKVersionKey("AUTHENTICATIONOPTIONS", ref newAuthOptions);

                        result.TryAdd(PISecurityMode.Windows);
                        result.TryAdd(PISecurityMode.UserDefined);
                    }
                    catch (Exception excp)
                    {
                        DirectoryProviderTrace.TraceException("PISDKRegistraySchema.GetSecurityModes", excp);
                        throw;
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                // The outer catch only traces the exception and rethrows it.
                DirectoryProviderTrace.TraceException("PISDKRegistraySchema.GetSecurityModes", ex);
                throw;
            }
        }

        /// <summary>
        /// Rebuilds AUTHENTICATIONOPTIONS from the requested modes in list order, keeps a
        /// DefaultUser entry near its old position, and writes only when the result differs from
        /// the current value.
        /// </summary>
        private static void SetSecurityModes(PISDKRegistry.IPISDKReg sdkRegObj, UniqueValueList<PISecurityMode> securityModes)
        {
            List<string> authOptions = new List<string>();

            for (int i = 0; i < securityModes.Count; ++i)
            {
                PISecurityMode securityMode = securityModes[i];
                // Modes other than Windows and UserDefined add no token.
                switch (securityMode)
                {
                    case PISecurityMode.Windows:
                        authOptions.Add("SSPI");
                        break;
                    case PISecurityMode.UserDefined:
                        authOptions.Add("Trust");
                        break;
                }
            }

            string currentSec;
            string newSec;
            object regValue;
            List<string> currentAuthOptions;
            List<String> currentAuthModesToRetain;
            int index;

            try
            {
                // If the key cannot be read, it is created with the default format, and that value
                // becomes the current value to compare against.
                currentSec = GetRegValue(sdkRegObj, "AUTHENTICATIONOPTIONS").ToString();
            }
            catch (Exception ex)
            {
                DirectoryProviderTrace.TraceException("PISDKRegistrySchema.SetSecurityModes", ex);
                DirectoryProviderTrace.TraceCreateKey(typeof(PISDKRegistrySchema), PIRes.TracingResource.SetSecurityMode,
                                                                                   "AUTHENTICATIONOPTIONS");
                try
                {
                    newSec = string.Format(PIRes.Nonlocalizable.PISDKRegistry_AuthenticationOptionFormat,
                                                                                    "SSPI", "Trust", "DefaultUser");
                    regValue = newSec;
                    sdkRegObj.SetSDKVersionKey("AUTHENTICATIONOPTIONS", ref regValue);
                    currentSec = newSec;
                }
                catch (Exception excp)
                {
                    DirectoryProviderTrace.TraceException("PISDKRegistrySchema.SetSecurityModes", excp);
                    throw;
                }
            }

            // This split keeps empty entries and the matching is case-sensitive, so only exact
            // SSPI, DefaultUser and Trust tokens count towards the DefaultUser position.
            currentAuthOptions = currentSec.Split(new[] { ';' }).ToList();
            currentAuthModesToRetain = new List<string>();
            for (int i = 0; i < currentAuthOptions.Count; ++i)
            {
                switch (currentAuthOptions[i])
                {
                    case "SSPI":
                    case "DefaultUser":
                    case "Trust":
                        currentAuthModesToRetain.Add(currentAuthOptions[i]) ;
                        break;
                }
            }

            // DefaultUser's index among the retained tokens is clamped to the new list's length.
            // Example: current 'SSPI;DefaultUser;Trust' gives index 1; modes [UserDefined] give
            // ['Trust'], and the result is 'Trust;DefaultUser'.
            index = currentAuthModesToRetain.IndexOf("DefaultUser");
            if (index != -1)
            {
                index = Math.Min(authOptions.Count, index);
                authOptions.Insert(index, "DefaultUser");
            }

            newSec = String.Join(";", authOptions);

            // The comparison ignores case. For example, modes [Windows, UserDefined] against
            // 'SSPI;DefaultUser;Trust' rebuild the same string, and nothing is written.
            if (String.Compare(newSec, currentSec, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                DirectoryProviderTrace.Trace(typeof(PISDKRegistrySchema), PIRes.TracingResource.SetSecurityMode,
                    PIRes.TracingResource.SameValue);
                return;
            }

            try
            {
                regValue = newSec;
                sdkRegObj.SetSDKVersionKey("AUTHENTICATIONOPTIONS", ref regValue);
            }
            catch (Exception ex)
            {
                DirectoryProviderTrace.TraceException("PISDKRegistrySchema.SetSecurtyModes", ex);
                throw;
            }            
        }
 
        /// <summary>
        /// Single point for key reads; failures are traced and rethrown unchanged, so callers can
        /// decide whether to create the key.
        /// </summary>
        private static object GetRegValue(PISDKRegistry.IPISDKReg sdkRegObj, string regKey)
        {
            try
            {
                return sdkRegObj.GetSDKVersionKey(regKey);
            }
            catch (Exception ex)
            {
                DirectoryProviderTrace.TraceException("PISDKRegistrySchema.GetRegValue", ex);
                throw;
            }
        }

        /// <summary>
        /// Reads the current value first and writes only when it differs under comparer, which
        /// defaults to EqualityComparer&lt;T&gt;.Default when none is given.
        /// </summary>
        private static void SetRegValue<T>(PISDKRegistry.IPISDKReg sdkRegObj, string regKey, T value, IEqualityComparer<T> comparer = null)
        {
            Type t = typeof (PISDKRegistry.IPISDKReg);
            DirectoryProviderTrace.TraceRequest(t,PIRes.TracingResource.SetSDKVersionKey, 
                String.Format(PIRes.TracingResource.RegKeyName,regKey));

            if (comparer == null)
            {
                comparer = EqualityComparer<T>.Default;
            }
            // The unboxing cast requires the stored value to be exactly a boxed T; anything else
            // throws InvalidCastException, and null throws NullReferenceException for a value
            // type, before any write.
            T oldValue = (T)GetRegValue(sdkRegObj, regKey);
            if (comparer.Equals(oldValue, value))
            {
                DirectoryProviderTrace.Trace(typeof (PISDKRegistrySchema),PIRes.TracingResource.SetSDKVersionKey,
                    PIRes.TracingResource.SameValue);
                return;
            }

            try
            {
                // SetSDKVersionKey takes the value by ref as an object, so it is boxed into a
                // local first.
                object boxedValue = value;
                sdkRegObj.SetSDKVersionKey(regKey, ref boxedValue);
            }
            catch (Exception ex)
            {
                DirectoryProviderTrace.TraceException(PIRes.TracingResource.SetSDKVersionKey, ex);
                throw;
            }
            finally
            {
                DirectoryProviderTrace.TraceResponse(t, PIRes.TracingResource.SetSDKVersionKey,
                    String.Format(PIRes.TracingResource.RegKeyName, regKey));
            }
        }

        /// <summary>
        /// Moves the machine default server away from names that are about to disappear. If
        /// DefaultServer is in servicesToRemove, the user's own default is cleared when it equals
        /// the machine default, and DefaultServer is then set to newDefaultServer, or to the first
        /// service not being removed when newDefaultServer is blank.
        /// </summary>
        private void UpdateDefaultServer(ISet<string> servicesToRemove, string newDefaultServer)
        {
            DirectoryProviderTrace.TraceMethodEnter(GetType(), PIRes.TracingResource.UpdateDefaultServer);            
            try
            {
                // Each read of DefaultServer and UserDefaultServer is its own locked registry
                // access; this method holds no lock itself, which lets the setters take the writer
                // lock.
                if (servicesToRemove.Contains(DefaultServer))
                {
                    if (String.IsNullOrWhiteSpace(newDefaultServer))
                        newDefaultServer = Services.Values.First(svc => !servicesToRemove.Contains(svc.Name)).Name;
                    // Compared before DefaultServer changes, so the user default is cleared only
                    // when it matched the old machine default.
                    if (String.Compare(UserDefaultServer, DefaultServer, StringComparison.InvariantCultureIgnoreCase) ==
                        0)
                        UserDefaultServer = String.Empty;
                    DefaultServer = newDefaultServer;
                }
            }
            catch (Exception ex)
            {
                DirectoryProviderTrace.TraceException(PIRes.TracingResource.UpdateDefaultServer, ex);
                throw;
            }
            finally
            {
                DirectoryProviderTrace.TraceMethodExit(GetType(), PIRes.TracingResource.UpdateDefaultServer);
            }
        }        
    }
}
