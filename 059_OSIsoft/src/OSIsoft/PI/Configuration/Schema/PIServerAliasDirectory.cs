namespace OSIsoft.PI.Configuration.Schema
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using PISDKRegistry;
    
    using OSIsoft.PI.Resources;

    /// <summary>
    /// Provides a dictionary-based object model for the Aliases collection of the PI SDK Registry.
    /// </summary>
    internal class PIServerAliasDirectory : IDictionary<string,PIServerAlias>
    {
        private readonly PISDKRegistrySchema _schema;

        /// <summary>
        /// Initializes a new instance of the PIServerAliasDirectory class.
        /// </summary>
        public PIServerAliasDirectory()
        {
            // Every instance shares the single schema instance, so all locking and COM access goes
            // through that one object.
            _schema = PISDKRegistrySchema.Instance;
        }

        /// <summary>
        /// Provides an enumerator to iterate over the elements of a dictionary.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public IEnumerator<KeyValuePair<string, PIServerAlias>> GetEnumerator()
        {
            // The array is sized from a separate locked Count call before CopyTo takes its own
            // lock, so an alias added in between makes CopyTo write past the end and throw.
            var keys = new KeyValuePair<string, PIServerAlias>[this.Count];
            this.CopyTo(keys, 0);

            // Enumeration runs over a snapshot; later registry changes are not seen by an
            // enumerator already handed out.
            return keys.ToList().GetEnumerator();
        }
        /// <summary>
        /// Provides an enumerator to iterate over the elements of a dictionary.
        /// </summary>
        /// <returns>The enumerator.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Same snapshot approach as the generic enumerator, with the same gap between the
            // Count and CopyTo locks.
            var keys = new KeyValuePair<string, PIServerAlias>[this.Count];
            this.CopyTo(keys, 0);

            return ((System.Collections.IEnumerable)keys).GetEnumerator();
        }

        /// <summary>
        /// Runs the given action within a reader lock.
        /// </summary>
        /// <param name="action">The action to run in a lock.</param>
        private void RunInReaderLock(Action<ISDKRegCollection> action)
        {
            _schema.RunInReaderLock((sdkReg) =>
            {
                // Both COM objects are obtained before the try, so if reading ServerAliases
                // throws, the servers object is not released here.
                var servers = sdkReg.Servers;
                var t1 = typeof(ISDKServers);
                DirectoryProviderTrace.TraceCreateComObject(GetType(), TracingResource.RunInReaderLock, t1);
                var aliases = servers.ServerAliases;
                var t2 = typeof(SDKRegCollection);
                DirectoryProviderTrace.TraceCreateComObject(GetType(), TracingResource.RunInReaderLock, t2);
                
                try
                {
                    action(aliases);
                }
                finally
                {
                    // The aliases collection is released before the servers object it came from,
                    // the reverse of the order they were obtained.
                    if (Marshal.IsComObject(aliases)) Marshal.ReleaseComObject(aliases);
                    DirectoryProviderTrace.TraceReleaseComObject(GetType(), TracingResource.RunInReaderLock, t2);
                    if (Marshal.IsComObject(servers)) Marshal.ReleaseComObject(servers);
                    DirectoryProviderTrace.TraceReleaseComObject(GetType(), TracingResource.RunInReaderLock, t1);
                }
            });
        }
        /// <summary>
        /// Runs the given action within a writer lock.
        /// </summary>
        /// <param name="action">The action to run in a lock.</param>
        private void RunInWriterLock(Action<ISDKRegCollection> action)
        {
            _schema.RunInWriterLock((sdkReg) =>
            {
                // Same acquire order as the reader path, but under the writer lock so edits do not
                // interleave with reads.
                var servers = sdkReg.Servers;
                var t1 = typeof(ISDKServers);
                DirectoryProviderTrace.TraceCreateComObject(GetType(), TracingResource.RunInWriterLock, t1);
                var aliases = servers.ServerAliases;
                var t2 = typeof(SDKRegCollection);
                DirectoryProviderTrace.TraceCreateComObject(GetType(), TracingResource.RunInWriterLock, t2);

                try
                {
                    action(aliases);
                }
                finally
                {
                    // Release happens in finally so the COM references are dropped even when the
                    // action throws.
                    if (Marshal.IsComObject(aliases)) Marshal.ReleaseComObject(aliases);
                    DirectoryProviderTrace.TraceReleaseComObject(GetType(), TracingResource.RunInWriterLock, t2);
                    if (Marshal.IsComObject(servers)) Marshal.ReleaseComObject(servers);
                    DirectoryProviderTrace.TraceReleaseComObject(GetType(), TracingResource.RunInWriterLock, t1);
                }
            });
        }

        /// <summary>
        /// Adds an element with the provided key and value to the directory.
        /// </summary>
        /// <param name="key">The object to use as the key of the element to add. This name is also the alias name.</param>
        /// <param name="value">The object to use as the value of the element to add.</param>
        public void Add(string key, PIServerAlias value)
        {
            this.RunInWriterLock((aliases) =>
            {
                var t = typeof(SDKRegCollection);
                try
                {
                    DirectoryProviderTrace.TraceRequest(t, TracingResource.Add);
                    // The COM method takes the value by reference as an object, so the service
                    // name is boxed into a local first.
                    object serviceName = value.ServiceName;
                    aliases.Add(key, ref serviceName);
                    DirectoryProviderTrace.TraceResponse(t, TracingResource.Add);
                }
                catch (COMException ex)
                {
                    DirectoryProviderTrace.TraceResponse(t, TracingResource.Add, ex);
                    // Every COMException from Add is reported as an already-existing alias,
                    // whatever the underlying cause.
                    throw new InvalidOperationException(String.Format(Localizable.PIServerAliasDirectoryAliasExisted, key), ex);
                }
            });
        }

        /// <summary>
        /// Determines whether the directory contains an element with the specified key.
        /// </summary>
        /// <param name="key">The name of the alias to check for.</param>
        /// <returns>True if the element exists; otherwise, false.</returns>
        public bool ContainsKey(string key)
        {
            // Null, empty and whitespace keys are rejected before any lock or COM call is made.
            if (String.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(Nonlocalizable.Key);

            bool result = false;

            this.RunInReaderLock((aliases) =>
            {
                var t = typeof(SDKRegCollection);
                try
                {
                    DirectoryProviderTrace.TraceRequest(t, TracingResource.FindStringItem, string.Format(TracingResource.RegKeyName, key));
                    // The found value is ignored; existence is signalled only by FindStringItem
                    // not throwing, and a COMException means the alias is absent.
                    aliases.FindStringItem(key);
                    DirectoryProviderTrace.TraceResponse(t, TracingResource.FindStringItem);
                    result = true;
                }
                catch (COMException ex)
                {
                    DirectoryProviderTrace.TraceResponse(t, TracingResource.FindStringItem, ex);
                }
            });
            return result;
        }

        /// <summary>
        /// Gets an ICollection containing the alias names of the dictionary.
        /// </summary>
        public ICollection<string> Keys
        {
            get 
            {
                List<string> keys = null;
                // Values takes its own reader lock, so this lock is taken again inside the outer
                // one and depends on the schema allowing re-entrant reads.
                this.RunInReaderLock((aliases) =>
                {
                    keys = new List<string>();
                    // Names come from GItem, so the collection keeps the registry's index order.
                    foreach (var alias in this.Values)
                    {
                        keys.Add(alias.Name);
                    }

                });

                return keys;
            }
        }

        /// <summary>
        /// Removes the element with the specified key from the directory.
        /// </summary>
        /// <param name="key">The name of the alias to remove.</param>
        /// <returns>True if the alias is successfully removed; otherwise, false.</returns>
        public bool Remove(string key)
        {
            // Keys are not validated here, unlike the lookup methods.
            bool result = false;

            this.RunInWriterLock((aliases) =>
            {
                try
                {
                    DirectoryProviderTrace.TraceRequest(this.GetType(), TracingResource.Remove, string.Format(TracingResource.RegKeyName, key));
                    aliases.Remove(key);
                    DirectoryProviderTrace.TraceResponse(this.GetType(), TracingResource.Remove);
                    result = true;
                }
                catch(ArgumentException ex)
                {
                    DirectoryProviderTrace.TraceResponse(this.GetType(), TracingResource.Remove, ex);
                }
                catch (Exception ex)
                {
                    DirectoryProviderTrace.TraceResponse(this.GetType(), TracingResource.Remove, ex);
                    throw;
                }
            });

            return result;
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <param name="key">The alias name of the value to fetch.</param>
        /// <param name="value">The value, if found; null otherwise.</param>
        /// <returns>True if the value exists; otherwise, false.</returns>
        public bool TryGetValue(string key, out PIServerAlias value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(Nonlocalizable.Key);

            PIServerAlias alias = null;
            bool result = false;

            this.RunInReaderLock((aliases) =>
            {
                try
                {
                    DirectoryProviderTrace.TraceRequest(this.GetType(), TracingResource.FindStringItem, string.Format(TracingResource.RegKeyName, key));
                    // Any exception during lookup, not just a COMException, yields false with a
                    // null value.
                    var serviceName = aliases.FindStringItem(key);
                    DirectoryProviderTrace.TraceResponse(this.GetType(), TracingResource.FindStringItem);
                    alias = new PIServerAlias(key) { ServiceName = serviceName };
                    result = true;
                }
                catch (Exception ex)
                {
                    DirectoryProviderTrace.TraceResponse(this.GetType(), TracingResource.FindStringItem, ex);
                }
            });

            value = alias;

            return result;
        }

        /// <summary>
        /// Gets an ICollection containing the named objects of the dictionary.
        /// </summary>
        public ICollection<PIServerAlias> Values
        {
            get
            {
                List<PIServerAlias> result = null;

                this.RunInReaderLock((aliases) =>
                {
                    result = new List<PIServerAlias>();

                    var t = typeof(SDKRegCollection);
                    // Count is read again from COM on every loop pass.
                    for (int i = 0; i < aliases.Count; i++)
                    {
                        try
                        {
                            DirectoryProviderTrace.TraceRequest(t, TracingResource.GItem, string.Format(TracingResource.RegKeyIndex, i));
                            // A value that is not a string becomes a null ServiceName through the
                            // "as" cast.
                            aliases.GItem(i, out var key, out var value);
                            DirectoryProviderTrace.TraceResponse(t, TracingResource.GItem);
                            var alias = new PIServerAlias(key) { ServiceName = value as string };
                            result.Add(alias);
                        }
                        catch (Exception ex)
                        {
                            // Failures here are traced under this class's type, while requests use
                            // the COM collection type.
                            DirectoryProviderTrace.TraceResponse(this.GetType(), TracingResource.GItem, ex);
                            throw;
                        }
                    }
                });

                return result;
            }
        }

        /// <summary>
        /// Gets or sets the element with the specified key.
        /// </summary>
        /// <param name="key">The name of the alias to get or change.</param>
        /// <returns>The alias with the specified name.</returns>
        public PIServerAlias this[string key]
        {
            get 
            {
                if (string.IsNullOrWhiteSpace(key))
                    throw new ArgumentNullException(Nonlocalizable.Key);

                PIServerAlias alias = null;

                this.RunInReaderLock((aliases) =>
                {
                    var t = typeof(SDKRegCollection);
                    try
                    {
                        DirectoryProviderTrace.TraceRequest(t, TracingResource.FindStringItem, string.Format(TracingResource.RegKeyName, key));
                        var value = aliases.FindStringItem(key);
                        DirectoryProviderTrace.TraceResponse(t, TracingResource.FindStringItem);
                        alias = new PIServerAlias(key) { ServiceName = value };
                    }
                    catch (COMException ex)
                    {
                        DirectoryProviderTrace.TraceResponse(t, TracingResource.FindStringItem, ex);
                        // A COMException means the alias is missing and is reported as
                        // KeyNotFoundException, matching the dictionary contract; other exceptions
                        // pass through unchanged.
                        throw new KeyNotFoundException(ex.Message, ex);
                    }
                    catch (Exception ex)
                    {
                        DirectoryProviderTrace.TraceResponse(t, TracingResource.FindStringItem, ex);
                        throw;
                    }
                });

                return alias;
            }
            set
            {
                this.RunInWriterLock((aliases) =>
                {
                    var t = typeof(SDKRegCollection);
                    string found;
                    try
                    {
                        DirectoryProviderTrace.TraceRequest(t, TracingResource.FindStringItem, string.Format(TracingResource.RegKeyName, key));
                        // The lookup and edit use value.Name, not the indexer key; the key only
                        // appears in the trace text.
                        found = aliases.FindStringItem(value.Name);
                        DirectoryProviderTrace.TraceResponse(t, TracingResource.FindStringItem);
                    }
                    catch (COMException ex)
                    {
                        DirectoryProviderTrace.TraceResponse(t, TracingResource.FindStringItem, ex);
                        // Setting an alias that does not exist throws rather than adding it; use
                        // Add to create one.
                        throw new KeyNotFoundException(ex.Message, ex);
                    }
                    catch (Exception ex)
                    {
                        DirectoryProviderTrace.TraceResponse(t, TracingResource.FindStringItem, ex);
                        throw;
                    }

                    // Only a service name that differs ignoring case is written, so "SrvA" to
                    // "srva" makes no registry change.
                    if (String.Compare(found, value.ServiceName, StringComparison.InvariantCultureIgnoreCase) != 0)
                    {
                        try
                        {
                            DirectoryProviderTrace.TraceRequest(t, TracingResource.EditValue, string.Format(TracingResource.RegKeyName, key));
                            object serviceName = value.ServiceName;
                            // The final argument to EditValue is passed as false.
                            aliases.EditValue(value.Name, ref serviceName, false);
                            DirectoryProviderTrace.TraceResponse(t, TracingResource.EditValue);
                        }
                        catch(Exception ex)
                        {
                            DirectoryProviderTrace.TraceResponse(t, TracingResource.EditValue, ex);
                            throw;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Adds an item to the directory.
        /// </summary>
        /// <param name="item">The object to add to the directory.</param>
        public void Add(KeyValuePair<string, PIServerAlias> item)
        {
            // Delegates to Add(key, value), so the key, not value.Name, becomes the alias name.
            Add(item.Key, item.Value);
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        void ICollection<KeyValuePair<string, PIServerAlias>>.Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        bool ICollection<KeyValuePair<string, PIServerAlias>>.Contains(KeyValuePair<string, PIServerAlias> item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Copies the elements of the directory to an array, starting at a particular array index.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the destination of the elements copied from the directory. The Array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        public void CopyTo(KeyValuePair<string,PIServerAlias>[] array, int arrayIndex)
        {
            this.RunInReaderLock((aliases) =>
            {
                var t = typeof(SDKRegCollection);
                // Entries land at arrayIndex plus their registry index; the array must have room
                // for Count entries from arrayIndex on.
                for (int i = 0; i < aliases.Count; i++)
                {
                    try
                    {
                        DirectoryProviderTrace.TraceRequest(t, TracingResource.GItem, string.Format(TracingResource.RegKeyIndex, i));
                        aliases.GItem(i, out var key, out var value);
                        DirectoryProviderTrace.TraceResponse(t, TracingResource.GItem);
                        var alias = new PIServerAlias(key) { ServiceName = value as string };
                        array[i + arrayIndex] = new KeyValuePair<string, PIServerAlias>(key, alias);
                    }
                    catch (Exception ex)
                    {
                        DirectoryProviderTrace.TraceResponse(this.GetType(), TracingResource.GItem, ex);
                        throw;
                    }
                }
            });
        }

        /// <summary>
        /// Gets the number of elements contained in the directory.
        /// </summary>
        public int Count
        {
            get 
            {
                int count = 0;
                this.RunInReaderLock((aliases) =>
                {
                    var t = typeof(SDKRegCollection);
                    try
                    {
                        DirectoryProviderTrace.TraceRequest(t, TracingResource.Count);
                        count = aliases.Count;
                        DirectoryProviderTrace.TraceResponse(t, TracingResource.Count);
                    }
                    catch (Exception ex)
                    {
                        DirectoryProviderTrace.TraceResponse(t, TracingResource.Count, ex);
                        throw;
                    }
                });

                return count;
            }
        }

        /// <summary>
        /// Gets whether the directory is read only.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public bool IsReadOnly { get { return false; } }
        
        /// <summary>
        /// Not supported.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        bool ICollection<KeyValuePair<string, PIServerAlias>>.Remove(KeyValuePair<string, PIServerAlias> item)
        {
            throw new NotSupportedException();
        }
    }
}
