/*
 * Exposes the PI SDK registry's server list as a dictionary keyed by alias name with PIService
 * values. Each member runs through RunInReaderLock or RunInWriterLock, which take the schema's
 * matching lock. RunInLock then fetches the ISDKServers COM collection, runs a delegate on it and
 * releases it afterward. Values are built from registry entries with ToPIService and written back
 * with PIService.CopyTo. Nothing is cached, so each call reads the registry anew, and requests,
 * responses and COM object lifetimes are traced through DirectoryProviderTrace. Clear, and
 * Contains and Remove of a key-value pair, throw NotSupportedException.
 */
namespace OSIsoft.PI.Configuration.Schema
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Runtime.InteropServices;
    using OSIsoft.PI.Resources;

    internal class PIServiceDirectory : IDictionary<string, PIService>
    {
        /// <summary>
        /// Registry schema to use
        /// </summary>
        private readonly PISDKRegistrySchema _schema;

        /// <summary>
        /// Instantiates an instance of <see cref="PIServiceDirectory" />.
        /// </summary>
        public PIServiceDirectory()
        {
            // The schema singleton is captured once; it supplies both locks and the global
            // timeouts passed to writes.
            _schema = PISDKRegistrySchema.Instance;
        }

        /// <summary>
        /// Returns an enumerator that iterates through each name / service pair in the PI service security.
        /// </summary>
        /// <returns>An enumerator that iterates through each name / service pair in the PI service security.</returns>
        public IEnumerator<KeyValuePair<string, PIService>> GetEnumerator()
        {
            // The array is sized from Count and filled by CopyTo before enumeration begins, so
            // registry changes made afterward are not seen by this enumerator.
            var array = new KeyValuePair<string, PIService>[this.Count];
            this.CopyTo(array, 0);
            return array.ToList().GetEnumerator();
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Cannot merge IDictionary into one interface.  Property syntax benefits cannot be wrapped in methods with ICollection.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Both parameters are optional.")]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Takes the same snapshot as the generic enumerator but enumerates the array directly.
            var array = new KeyValuePair<string, PIService>[this.Count];
            this.CopyTo(array, 0);
            return array.GetEnumerator();
        }

        /// <summary>
        /// Runs an action in a reader lock facilitating either a read or a write.
        /// </summary>
        /// <param name="sdkReg">PI registry</param>
        /// <param name="action">Action to perform in the lock</param>
        /// <param name="methodName">Caller's method name for tracing</param>
        private void RunInLock(PISDKRegistry.IPISDKReg sdkReg, Action<PISDKRegistry.ISDKServers, Type> action, string methodName)
        {
            // Shared by both lock helpers: the caller already holds the schema lock, and this
            // method only manages the ISDKServers object for the duration of action.
            var objType = typeof(PISDKRegistry.IPISDKReg);
            DirectoryProviderTrace.TraceRequest(objType, TracingResource.Servers);
            PISDKRegistry.ISDKServers servers;
            var servType = typeof(PISDKRegistry.ISDKServers);
            // A failure reading Servers is traced and rethrown before action runs, so no release
            // is attempted for a collection that was never obtained.
            try
            {
                servers = sdkReg.Servers;
                DirectoryProviderTrace.TraceResponse(objType, TracingResource.Servers);
                DirectoryProviderTrace.TraceCreateComObject(GetType(), methodName, servType);
            }
            catch (Exception ex)
            {
                DirectoryProviderTrace.TraceResponse(objType, TracingResource.Servers, ex);
                throw;
            }

            // The finally releases the collection even when action throws; the IsComObject check
            // lets a non-COM implementation pass through without a release.
            try
            {
                action(servers, servType);
            }
            finally
            {
                if (Marshal.IsComObject(servers)) Marshal.ReleaseComObject(servers);
                DirectoryProviderTrace.TraceReleaseComObject(GetType(), methodName, servType);
            }
        }

        /// <summary>
        /// Runs an action in a reader lock facilitating a read operation.
        /// </summary>
        /// <param name="action">Action to perform in the lock</param>
        private void RunInReaderLock(Action<PISDKRegistry.ISDKServers, Type> action)
        {
            // Read-only members use this path, which holds the schema's reader lock around the
            // whole action, including the fetch and release of the collection.
            _schema.RunInReaderLock((sdkReg) =>
            {
                this.RunInLock(sdkReg, action, TracingResource.RunInReaderLock);
            });
        }

        /// <summary>
        /// Runs an action in a writer lock facilitating a write operation.
        /// </summary>
        /// <param name="action">Action to perform in the lock</param>
        private void RunInWriterLock(Action<PISDKRegistry.ISDKServers, Type> action)
        {
            // Add, Remove and the indexer setter use this path, which holds the schema's writer
            // lock around the whole action.
            _schema.RunInWriterLock((sdkReg) =>
            {
                this.RunInLock(sdkReg, action, TracingResource.RunInWriterLock);
            });
        }

        #region IDictionary<TKey,TValue> Interface

        /// <summary>
        /// Adds one element to the PI service security.
        /// </summary>
        /// <param name="key">An element name, sometimes called a PI alias.</param>
        /// <param name="value">A PI service instance.</param>
        public void Add(string key, PIService value)
        {
            // Creates the registry entry under key with the value's path and port, then lets
            // value.CopyTo fill in the rest. CopyTo writes value.Name into the entry, so a key
            // that differs from value.Name does not stay as the entry's name.
            this.RunInWriterLock((servers, objType) =>
            {
                // These global timeouts are passed to CopyTo, which builds its SDKServer wrapper
                // from them.
                var configurationTimeout = _schema.OpenTimeout;
                var operationTimeout = _schema.OperationTimeout;
                PISDKRegistry.ISDKServer srv = null;
                var objServer = typeof(PISDKRegistry.ISDKServer);
                try
                {
                    DirectoryProviderTrace.TraceRequest(objType, TracingResource.AddServer);
                    srv = servers.AddServer(key, value.Path, "pidemo", string.Empty, false, false, value.Port,
                        "PI3", string.Empty);
                    // objServer switches to the returned object's runtime type so the traces
                    // record it.
                    objServer = srv.GetType();
                    DirectoryProviderTrace.TraceResponse(objType, TracingResource.AddServer);
                    DirectoryProviderTrace.TraceCreateComObject(GetType(), TracingResource.Add, objServer);
                    value.CopyTo(srv, configurationTimeout, operationTimeout);
                }
                catch (COMException ex)
                {
                    // Any COMException from AddServer or CopyTo becomes an
                    // InvalidOperationException with the name-exists message, keeping the original
                    // as inner exception; other exceptions propagate unchanged.
                    DirectoryProviderTrace.TraceResponse(objType, TracingResource.AddServer, ex);
                    throw new InvalidOperationException(string.Format(Localizable.ServerNameExistsInList, key), ex);
                }
                finally
                {
                    // srv stays null when AddServer fails, and nothing is released then.
                    if (srv != null)
                    {
                        if (Marshal.IsComObject(srv)) Marshal.ReleaseComObject(srv);
                        DirectoryProviderTrace.TraceReleaseComObject(GetType(), TracingResource.Add, objServer);
                    }
                }
            });
        }

        /// <summary>
        /// Determines if this dictionary contains an element with the specified name / key.
        /// </summary>
        /// <param name="key">An element name, sometimes called a PI alias.</param>
        /// <returns>true if this dictionary contains an element with the specified name / key.</returns>
        public bool ContainsKey(string key)
        {
            // A null, empty or whitespace key throws ArgumentNullException before any lock is
            // taken.
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(Nonlocalizable.Key);

            var retVal = false;
            // Presence is decided by whether GetByName succeeds: a COMException means absent and
            // yields false, while any other exception propagates.
            this.RunInReaderLock((servers, objType) =>
            {
                PISDKRegistry.ISDKServer srv = null;
                var objServer = typeof(PISDKRegistry.ISDKServer);
                try
                {
                    DirectoryProviderTrace.TraceRequest(objType, TracingResource.GetByName, string.Format(TracingResource.RegKeyName, key));
                    srv = servers.GetByName(key);
                    DirectoryProviderTrace.TraceResponse(objType, TracingResource.GetByName);
                    DirectoryProviderTrace.TraceCreateComObject(GetType(), TracingResource.ContainsKey, objServer);
                    retVal = true;
                }
                catch (COMException ex)
                {
                    DirectoryProviderTrace.TraceResponse(objType, TracingResource.GetByName, ex);
                }
                finally
                {
                    if (srv != null)
                    {
                        if (Marshal.IsComObject(srv)) Marshal.ReleaseComObject(srv);
                        DirectoryProviderTrace.TraceReleaseComObject(GetType(), TracingResource.ContainsKey, objServer);
                    }
                }
            });

            return retVal;
        }


        /// <summary>
        /// Gets a collection of element names from this PI service security.
        /// </summary>
        public ICollection<string> Keys
        {
            get
            {
                // The list is filled inside the lock and returned after the lock is released; each
                // read builds a new list.
                List<string> keys = null;
                this.RunInReaderLock((servers, objType) =>
                {
                    try
                    {
                        DirectoryProviderTrace.TraceRequest(objType, TracingResource.Keys);
                        var names = servers.Names;
                        var count = servers.Count;
                        keys = new List<string>(count);
                        // The Names array is read from index 0 to Count - 1, whereas Values and
                        // CopyTo index the servers collection from 1.
                        for (var i = 0; i < count; i++)
                            keys.Add((string)names.GetValue(i));
                        DirectoryProviderTrace.TraceResponse(objType, TracingResource.Keys);
                    }
                    catch (Exception ex)
                    {
                        DirectoryProviderTrace.TraceResponse(objType, TracingResource.Keys, ex);
                        throw;
                    }
                });

                return keys;
            }
        }

        /// <summary>
        /// Removes a PI service instance from the PI service security.
        /// </summary>
        /// <param name="key">An element name, sometimes called a PI alias.</param>
        /// <returns>true if the element is successfully removed; otherwise, false.</returns>
        public bool Remove(string key)
        {
            // Returns true once RemoveServer returns and false when the registry rejects the
            // removal with a COMException.
            var removed = false;
            this.RunInWriterLock((servers, objType) =>
            {
                try
                {
                    // The default server, matched ignoring case, cannot be removed. This
                    // InvalidOperationException is not a COMException, so it escapes the catch and
                    // reaches the caller instead of becoming false.
                    if (string.Compare(servers.DefaultServer, key, StringComparison.InvariantCultureIgnoreCase) == 0)
                        throw new InvalidOperationException(Localizable.CannotRemoveDefaultServer);
                    DirectoryProviderTrace.TraceRequest(objType, TracingResource.RemoveServer, string.Format(TracingResource.RegKeyName, key));
                    servers.RemoveServer(key);
                    DirectoryProviderTrace.TraceResponse(objType, TracingResource.RemoveServer);
                    removed = true;
                }
                catch (COMException ex)
                {
                    DirectoryProviderTrace.TraceResponse(objType, TracingResource.RemoveServer, ex);
                }
            });

            return removed;
        }

        /// <summary>
        /// Gets the associated PI service instance with the specified element name.
        /// </summary>
        /// <param name="key">An element name, sometimes called a PI alias.</param>
        /// <param name="value">The element associated with the PI service security.</param>
        /// <returns>
        ///   true if this dictionary contains an element with the specified name / key;
        ///   otherwise, false.
        /// </returns>
        public bool TryGetValue(string key, out PIService value)
        {
            // Unlike ContainsKey, the key is not checked first; a null or blank key goes straight
            // to GetByName.
            var foundIt = false;
            PIService service = null;
            this.RunInReaderLock((servers, objType) =>
            {
                PISDKRegistry.ISDKServer srv = null;
                var objServer = typeof(PISDKRegistry.ISDKServer);
                try
                {
                    DirectoryProviderTrace.TraceRequest(objType, TracingResource.GetByName);
                    // A COMException anywhere in this try, from the lookup or from the conversion,
                    // reports the key as missing.
                    srv = servers.GetByName(key);
                    DirectoryProviderTrace.TraceCreateComObject(GetType(), TracingResource.TryGetValue, objServer);
                    DirectoryProviderTrace.TraceResponse(objType, TracingResource.GetByName);
                    service = srv.ToPIService();
                    foundIt = true;
                }
                catch (COMException ex)
                {
                    DirectoryProviderTrace.TraceResponse(objType, TracingResource.GetByName, ex);
                    foundIt = false;
                }
                finally
                {
                    if (srv != null)
                    {
                        if (Marshal.IsComObject(srv)) Marshal.ReleaseComObject(srv);
                        DirectoryProviderTrace.TraceReleaseComObject(GetType(), TracingResource.TryGetValue, objServer);
                    }
                }
            });

            // value is null on every miss, so callers must check the return value first.
            value = foundIt ? service : null;
            return foundIt;
        }

        /// <summary>
        /// Gets a collection of PI service instances in the PI service security.
        /// </summary>
        public ICollection<PIService> Values
        {
            get
            {
                List<PIService> services = null;
                this.RunInReaderLock((servers, objType) =>
                {
                    try
                    {
                        DirectoryProviderTrace.TraceRequest(objType, TracingResource.Values);
                        var count = servers.Count;
                        services = new List<PIService>(count);
                        // The registry collection is indexed from 1 through Count; with three
                        // servers this reads servers[1], servers[2] and servers[3].
                        for (var i = 1; i <= count; i++)
                        {
                            PISDKRegistry.ISDKServer srv = null;
                            var objServer = typeof(PISDKRegistry.ISDKServer);
                            // Each entry is released in its own finally, so a failure partway
                            // still releases the entry being read before the outer catch traces
                            // and rethrows.
                            try
                            {
                                srv = servers[i];
                                DirectoryProviderTrace.TraceCreateComObject(GetType(), TracingResource.Values, objServer);
                                var server = srv.ToPIService();
                                // Duplicates, as judged by PIService equality, are dropped, so
                                // Values can hold fewer items than Count.
                                if (!services.Contains(server))
                                    services.Add(server);
                            }
                            finally
                            {
                                if (srv != null)
                                {
                                    if (Marshal.IsComObject(srv)) Marshal.ReleaseComObject(srv);
                                    DirectoryProviderTrace.TraceReleaseComObject(GetType(), TracingResource.Values, objServer);
                                }
                            }
                        }
                        DirectoryProviderTrace.TraceResponse(objType, TracingResource.Values);
                    }
                    catch (Exception ex)
                    {
                        DirectoryProviderTrace.TraceResponse(objType, TracingResource.Values, ex);
                        throw;
                    }
                });

                return services;
            }
        }

        /// <summary>
        /// Gets or sets a PI service instance in the PI service security.
        /// </summary>
        /// <param name="key">An element name, sometimes called a PI alias.</param>
        /// <param name="value">The element with the specified key.</param>
        public PIService this[string key]
        {
            get
            {
                // Unlike TryGetValue, a missing key surfaces as KeyNotFoundException.
                PIService value = null;
                this.RunInReaderLock((servers, objType) =>
                {
                    PISDKRegistry.ISDKServer srv = null;
                    var objServer = typeof(PISDKRegistry.ISDKServer);
                    try
                    {
                        DirectoryProviderTrace.TraceRequest(objType, TracingResource.GetByName);
                        srv = servers.GetByName(key);
                        DirectoryProviderTrace.TraceCreateComObject(GetType(), TracingResource.Item, objServer);
                        DirectoryProviderTrace.TraceResponse(objType, TracingResource.GetByName);
                        value = srv.ToPIService();
                    }
                    catch (COMException ex)
                    {
                        DirectoryProviderTrace.TraceResponse(objType, TracingResource.GetByName, ex);
                        throw new KeyNotFoundException(string.Format(Localizable.KeyNotFoundInServiceDirectory, key), ex);
                    }
                    finally
                    {
                        if (srv != null)
                        {
                            if (Marshal.IsComObject(srv)) Marshal.ReleaseComObject(srv);
                            DirectoryProviderTrace.TraceReleaseComObject(GetType(), TracingResource.Item, objServer);
                        }
                    }
                });

                return value;
            }

            set
            {
                // The setter only updates existing entries; an unknown key throws
                // KeyNotFoundException instead of adding one.
                this.RunInWriterLock((servers, objType) =>
                {
                    var configurationTimeout = _schema.OpenTimeout;
                    var operationTimeout = _schema.OperationTimeout;
                    PISDKRegistry.ISDKServer srv;
                    var objServer = typeof(PISDKRegistry.ISDKServer);
                    try
                    {
                        DirectoryProviderTrace.TraceRequest(objType, TracingResource.GetByName);
                        srv = servers.GetByName(key);
                        DirectoryProviderTrace.TraceCreateComObject(GetType(), TracingResource.Item, objServer);
                        DirectoryProviderTrace.TraceResponse(objType, TracingResource.GetByName);
                    }
                    catch (COMException ex)
                    {
                        DirectoryProviderTrace.TraceResponse(objType, TracingResource.GetByName, ex);
                        throw new KeyNotFoundException(string.Format(Localizable.KeyNotFoundInServiceDirectory, key), ex);
                    }
                    catch (Exception ex)
                    {
                        // Non-COM failures of the lookup are traced and rethrown unchanged.
                        DirectoryProviderTrace.TraceResponse(objType, TracingResource.GetByName, ex);
                        throw;
                    }
                    
                    try
                    {
                        // Turning a collective entry into a non-collective one removes the
                        // registry entry and adds a new one built from value's fields. Every other
                        // combination updates the existing entry in place.
                        if (srv.IsCollective && !value.IsCollective)
                        {
                            try
                            {
                                DirectoryProviderTrace.TraceRequest(objType, TracingResource.RemoveServer);
                                // The entry is removed by the name stored in the registry, not by
                                // key.
                                servers.RemoveServer(srv.Name);
                                DirectoryProviderTrace.TraceResponse(objType, TracingResource.RemoveServer);
                            }
                            catch (Exception ex)
                            {
                                DirectoryProviderTrace.TraceResponse(objType, TracingResource.RemoveServer, ex);
                                throw;
                            }

                            // The old entry is released before srv is reassigned to the newly
                            // added one, which the finally releases in turn.
                            if (Marshal.IsComObject(srv)) Marshal.ReleaseComObject(srv);
                            DirectoryProviderTrace.TraceReleaseComObject(GetType(), TracingResource.Item, objServer);

                            DirectoryProviderTrace.TraceRequest(objType, TracingResource.AddServer);
                            try
                            {
                                // The new entry takes its settings from value, with the server ID
                                // passed through ToPIServerID as PIServer.CopyTo does.
                                srv = servers.AddServer(value.Name, value.Path, "pidemo", value.ServerID.ToPIServerID(),
                                    value.IsConfirmed, value.IsDefaultServer, value.Port, "PI3", value.ConfigString);
                                DirectoryProviderTrace.TraceCreateComObject(GetType(), TracingResource.Item, objServer);
                                DirectoryProviderTrace.TraceResponse(objType, TracingResource.AddServer);
                            }
                            catch (Exception ex)
                            {
                                DirectoryProviderTrace.TraceResponse(objType, TracingResource.AddServer, ex);
                                throw;
                            }
                        }

                        // Both paths end here, so CopyTo writes the full settings whether the
                        // entry was kept or recreated.
                        value.CopyTo(srv, configurationTimeout, operationTimeout);
                    }
                    finally
                    {
                        if (srv != null)
                        {
                            if (Marshal.IsComObject(srv)) Marshal.ReleaseComObject(srv);
                            DirectoryProviderTrace.TraceReleaseComObject(GetType(), TracingResource.Item, objServer);
                        }
                    }
                });
            }
        }
        #endregion


        #region ICollection<KeyValuePair<TKey,TValue>> Interface

        /// <summary>
        /// Adds an entry to the current PI service security.
        /// </summary>
        /// <param name="item">An entry to add to the PI service security.</param>
        public void Add(KeyValuePair<string, PIService> item)
        {
            // Follows the same rules as Add(key, value), including the name-exists error.
            this.Add(item.Key, item.Value);
        }

        [ExcludeFromCodeCoverage]
        void ICollection<KeyValuePair<string, PIService>>.Clear()
        {
            throw new NotSupportedException();
        }

        [ExcludeFromCodeCoverage]
        bool ICollection<KeyValuePair<string, PIService>>.Contains(KeyValuePair<string, PIService> item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Copies the entire collection of PI servers into an array.
        /// </summary>
        /// <param name="array">The target one-dimensional array of PI servers.</param>
        /// <param name="arrayIndex">
        /// The zero-based index in the array at which to begin a copy operation.
        /// </param>
        public void CopyTo(KeyValuePair<string, PIService>[] array, int arrayIndex)
        {
            // Writes Count entries starting at arrayIndex. The array needs room for all of them;
            // for example, index 2 with five servers needs a length of at least 7.
            this.RunInReaderLock((servers, objType) =>
            {
                // Count is read before the traced section, so a failure here propagates without a
                // CopyTo trace response.
                var count = servers.Count;
                try
                {
                    DirectoryProviderTrace.TraceRequest(objType, TracingResource.CopyTo);
                    for (var i = 1; i <= count; i++)
                    {
                        PISDKRegistry.ISDKServer srv = null;
                        var objServer = typeof(PISDKRegistry.ISDKServer);
                        try
                        {
                            srv = servers[i];
                            DirectoryProviderTrace.TraceCreateComObject(GetType(), TracingResource.CopyTo, objServer);
                            var service = srv.ToPIService();
                            // The key comes from each service's Name; arrayIndex advances once per
                            // entry.
                            array[arrayIndex++] = new KeyValuePair<string, PIService>(service.Name, service);
                        }
                        finally
                        {
                            if (srv != null)
                            {
                                if (Marshal.IsComObject(srv)) Marshal.ReleaseComObject(srv);
                                DirectoryProviderTrace.TraceReleaseComObject(GetType(), TracingResource.CopyTo, objServer);
                            }
                        }
                    }
                    DirectoryProviderTrace.TraceResponse(objType, TracingResource.CopyTo);
                }
                catch (Exception ex)
                {
                    DirectoryProviderTrace.TraceResponse(objType, TracingResource.CopyTo, ex);
                    throw;
                }
            });
        }

        public int Count
        {
            get
            {
                var count = 0;
                // Each read queries the registry under its own reader lock, so two calls can
                // return different counts if a write runs between them.
                this.RunInReaderLock((servers, objType) =>
                {
                    try
                    {
                        DirectoryProviderTrace.TraceRequest(objType, TracingResource.Count);
                        count = servers.Count;
                        DirectoryProviderTrace.TraceResponse(objType, TracingResource.Count);
                    }
                    catch (Exception ex)
                    {
                        DirectoryProviderTrace.TraceResponse(objType, TracingResource.Count, ex);
                        throw;
                    }
                });

                return count;
            }
        }

        [ExcludeFromCodeCoverage]
        public bool IsReadOnly
        {
            // Reports the directory as writable even though Clear and the pair-based Contains and
            // Remove are not supported.
            get { return false; }
        }

        /// <summary>
        /// Removes the first occurrence of an entry from the current PI service security.
        /// </summary>
        /// <param name="item">An entry to remove from the current PI service security.</param>
        [ExcludeFromCodeCoverage]
        bool ICollection<KeyValuePair<string, PIService>>.Remove(KeyValuePair<string, PIService> item)
        {
            // Key-based removal is available through Remove(string).
            throw new NotSupportedException();
        }

        #endregion
    }
}
