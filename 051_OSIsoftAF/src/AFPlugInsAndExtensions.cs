namespace OSIsoft.AF {
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.Xml.XPath;
    
    
    [System.SerializableAttribute()]
    public sealed class AFPlugIns : AFNamedCollection<AFPlugIn> {
        
        internal AFPlugIns(AFIdentity identity, AFCollectionType collectionType, PISystem parent) : 
                base(identity, collectionType, parent) {
        }
        
        internal static AFPlugIn CreateLoadItem(AFIdentity identity, AFCollection parentCollection, OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header, AFCollectionType collType) {
            AFIdentity plugInIdentity;
            // Both the single and the plural identity of each plug-in kind map to the single form,
            // so a plug-in built from either kind of collection gets the item identity; any other
            // identity becomes Unknown.
            switch (identity) {
                case (AFIdentity.PlugInAnalysisRule):
                case (AFIdentity.PlugInsAnalysisRule):
                    plugInIdentity = AFIdentity.PlugInAnalysisRule;
                    break;
                case (AFIdentity.PlugInTimeRule):
                case (AFIdentity.PlugInsTimeRule):
                    plugInIdentity = AFIdentity.PlugInTimeRule;
                    break;
                case (AFIdentity.PlugInDataReference):
                case (AFIdentity.PlugInsDataReference):
                    plugInIdentity = AFIdentity.PlugInDataReference;
                    break;
                case (AFIdentity.PlugInDeliveryChannel):
                case (AFIdentity.PlugInsDeliveryChannel):
                    plugInIdentity = AFIdentity.PlugInDeliveryChannel;
                    break;
                default:
                    plugInIdentity = AFIdentity.Unknown;
                    break;
            }
            // The wrapper is created first and then filled from the server data and header; the
            // header supplies the unique ID and name the wrapper is keyed by.
            AFPlugIn dbWrapper = new AFPlugIn(plugInIdentity, parentCollection, header.UniqueID, header.Name, true);
            dbWrapper.UpdateData(data, header, false, true);
            return dbWrapper;
        }
        
        /// <summary>
        /// Items loaded into this collection take the collection's own identity, which the static
        /// overload maps to an item identity.
        /// </summary>
        internal override AFPlugIn CreateLoadItem(OSIsoft.AF.Service.IdcObjectData  data, OSIsoft.AF.Service.IdcObjectHeader header) {
            return CreateLoadItem(this.Identity, this, data, header, this.CollectionType);
        }
    }
    
    
    /// <summary>
    ///    Provides the void GetObjectData(SerializationInfo info, StreamingContext context) method 
    ///         ISerializable interface.
    ///    Provides the object GetRealObject(StreamingContext context) method for
    ///         IObjectReference interface.
    /// </summary>
    [Serializable()]
    sealed internal class PIPersistSerializationHelper : ISerializable, IObjectReference {
        
        private Object _restoredObj;
        
        private String _persistString;

        /// <summary>
        ///     Used by PIBaseObject-derived to serialize it complied with this Helper.
        /// </summary>
        /// <param name="info">object to serialize into.</param>
        /// <param name="persistString">object persist string.</param>
        internal static void AddPersistString(SerializationInfo info, String persistString) {
            // A null info is ignored rather than rejected, so callers need no check of their own.
            if (info == null)
                return;

            info.AddValue("Persist", persistString);
        }

        /// <summary>
        ///     Constructor used by desrialzation subsystem to initialize this
        /// </summary>
        /// <param name="info">SerializationInfo to deserialize into retval</param>
        /// <param name="context">StreamingContext to use in deserialization</param>
        private PIPersistSerializationHelper(SerializationInfo info, StreamingContext context) {
            // The stored persist string is read back under the same "Persist" key that
            // AddPersistString writes.
            _persistString = info.GetString("Persist");
        }

        /// <summary>
        ///     Method called by the serialization subsystem to serialize this into info.
        /// </summary>
        /// <param name="info">SerializationInfo to serialize into</param>
        /// <param name="context">StreamingContext to use in serialization</param>
        [SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            AddPersistString(info, _persistString);
        }        

        /// <summary>
        ///     Method called when deserializing through ISerialization via the 
        ///     IObjectReference framework.  Each time this is called, it regenerates as
        ///     needed the object whose real type it represents.
        /// </summary>
        /// <param name="context">StreamingContext to use in serialization</param> 
        public Object GetRealObject(StreamingContext context) {
            // The restorer runs at most once per helper, so repeated calls return the same
            // instance; if the restorer returns null, the next call tries again.
            if (_restoredObj == null)   // restore only on demand and restore only once if demanded
                _restoredObj = AFGlobalRestorer.RestoreObjectSimpleContext(_persistString, context.Context);
            return _restoredObj;
        }
    }
    public static class AFSDKExtension {
        
        private const string IsRetryableKey = "IsRetryable";
        
        public static AFNamedCollectionList<OSIsoft.AF.Asset.AFElementTemplate> FilterBy(this IEnumerable<OSIsoft.AF.Asset.AFElementTemplate> list, System.Type instanceType) {
            if ((list == null)) {
                throw new ArgumentNullException("list");
            }
            if ((instanceType == null)) {
                throw new ArgumentNullException("instanceType");
            }
            AFObject parentObject = null;
            AFIdentity identity = AFIdentity.Unknown;
            AFCollection parentCollection = (list as AFCollection);
            if ((parentCollection != null)) {
                parentObject = parentCollection.ParentObject;
                identity = parentCollection.ItemIdentity;
            }
            // When the source is not an AFCollection, or reports no item identity, the result is
            // labelled as an element template list.
            if ((identity == AFIdentity.Unknown)) {
                identity = AFIdentity.ElementTemplate;
            }
            AFNamedCollectionList<OSIsoft.AF.Asset.AFElementTemplate> subList = new AFNamedCollectionList<OSIsoft.AF.Asset.AFElementTemplate>(identity, parentObject);
            foreach (OSIsoft.AF.Asset.AFElementTemplate item in list) {
                // Null and deleted items are dropped; the type match is exact, so templates of
                // derived instance types are not included.
                if (((item != null) 
                            && (!item.IsDeleted && instanceType.Equals(item.InstanceType)))) {
                    subList.Add(item);
                }
            }
            return subList;
        }

        public static AFNamedCollectionList<T> FilterBy<T>(this IEnumerable<T> list, AFCategory category) where T : AFObject, IAFCategories, IAFNamedObject {
            if ((list == null)) {
                throw new ArgumentNullException("list");
            }
            if ((category == null)) {
                throw new ArgumentNullException("category");
            }
            AFObject parentObject = null;
            AFIdentity identity = AFIdentity.Unknown;
            AFCollection parentCollection = (list as AFCollection);
            if ((parentCollection != null)) {
                parentObject = parentCollection.ParentObject;
                identity = parentCollection.ItemIdentity;
            }
            // Unlike the type filter, the result keeps Unknown identity when the source gives
            // none.
            AFNamedCollectionList<T> subList = new AFNamedCollectionList<T>(identity, parentObject);
            foreach (T item in list) {
                // Null and deleted items are skipped; items keep their order from the source.
                if (((item != null) 
                            && (!item.IsDeleted && item.Categories.Contains(category)))) {
                    subList.Add(item);
                }
            }
            return subList;
        }
        
        /// <summary>
        /// Gets an enumerator that enumerates an IEnumerable in chunks of an anonymous type defined by you
        /// Example:
        /// foreach (var chunk in enumerable.ChunkedBy(5)) 
        /// {
        ///     foreach (var item in chunk) 
        ///     {
        ///     }
        /// }
        /// </summary>
        /// <typeparam name="T">The type that you want back in each chunk.  This is inferred so it can be of an anonymous type</typeparam>
        /// <param name="chunkSize">The maximum size of the chunk queried</param>
        /// <returns>An enumerator chunking your enumeration</returns>
        public static System.Collections.Generic.IEnumerable<System.Collections.Generic.IList<T>> ChunkedBy<T>(this System.Collections.Generic.IEnumerable<T> enumerable, int chunkSize) {
            // The size check runs only when enumeration starts, because the method is an iterator;
            // a bad chunkSize does not throw at the call site.
            if ((chunkSize <= 0)) {
                throw new System.ArgumentOutOfRangeException("chunkSize", chunkSize, OSIsoft.AF.Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            }
            int cnt = 0;
            System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>(chunkSize);
            foreach (T cur in enumerable) {
                list.Add(cur);
                cnt = (cnt + 1);
                if ((cnt >= chunkSize)) {
                    // The full chunk is copied to an array because the same list is cleared and
                    // reused for the next chunk; yielding the list itself would let a caller's
                    // chunk change under it.
                    yield return list.ToArray();
                    cnt = 0;
                    list.Clear();
                }
            }
            // The final partial chunk hands out the buffer list itself, which is no longer reused.
            // Example: 7 items with chunkSize 3 yield arrays of 3 and 3, then a list of 1; an
            // empty sequence yields nothing.
            if ((cnt > 0)) {
                yield return list;
            }
        }
        
        public static bool IsGoodStatus(this OSIsoft.AF.Collective.AFSyncStatus status) {
            // Statuses whose underlying byte value is 0, 1 or 2 count as good; this depends on the
            // enum's numeric order.
            return (((byte)status) < 3);
        }
        
        internal static bool IsFlagSet(this AFCollectionType flags, AFCollectionType flag) {
            // True when any bit of flag is set in flags, so a combined flag matches if either part
            // is present.
            return ((flags & flag) != 0);
        }
        
        internal static bool IsFlagSet(this AFCollectionMode flags, AFCollectionMode flag) {
            return ((flags & flag) != 0);
        }
        
        internal static bool IsFlagSet(this AFPlugIn.LoadProperties flags, AFPlugIn.LoadProperties flag) {
            return ((flags & flag) != 0);
        }
        
        /// <summary>
        /// Returns a nullable boolean value indicating whether an exception is retryable.
        /// 
        /// This property will return a nullable value which should be checked before using. If the value is null, the 
        /// retryability was undetermined; if the value is true, the exception is retryable; if the value is false, the 
        /// exception is non-retryable.
        /// 
        /// This is a thread-unsafe property that should not be used while actively rethrowing an exception.
        /// </summary>
        /// <param name="error">The exception to check.</param>
        public static bool? IsRetryable(this System.Exception error) {
            // A null exception is undetermined; this also ends the walk down the InnerException
            // chain.
            if ((error == null)) {
                return null;
            }
            bool? isRetryable = null;
            // A value stored under the key takes precedence over every type-based rule below, so a
            // tagged ArgumentException can still be retryable. A stored null, or a non-bool value,
            // falls through to the type checks.
            if (error.Data.Contains(IsRetryableKey)) {
                bool? retryable = (error.Data[IsRetryableKey] as bool?);
                if (retryable.HasValue) {
                    return retryable;
                }
            }
            // Argument, NotSupported and Security exceptions are classed as non-retryable before
            // the communication check, so these types never reach the retryable branch.
            if (((error is System.ArgumentException) 
                        || ((error is System.NotSupportedException) 
                            || (error is System.Security.SecurityException)))) {
                return false;
            }
            if (((error is System.ServiceModel.CommunicationException) 
                        || (error is System.TimeoutException))) {
                return true;
            }
            System.AggregateException aggregate = (error as System.AggregateException);
            // A single-inner aggregate, or any non-aggregate, defers to its InnerException; a
            // chain that ends without a tagged or classified exception yields null.
            if (((aggregate == null) 
                        || (1 >= aggregate.InnerExceptions.Count))) {
                return IsRetryable(error.InnerException);
            }
            // With several inner exceptions the result starts as retryable: one non-retryable
            // inner makes the whole false and stops the loop, and an undetermined inner makes it
            // null unless a later inner is non-retryable. Example: {Timeout, Argument} gives
            // false; {Timeout, unknown} gives null; {Timeout, Timeout} gives true.
            isRetryable = true;
            foreach (System.Exception inner in aggregate.InnerExceptions) {
                bool? retryable = IsRetryable(inner);
                if (retryable.HasValue) {
                    if (retryable.Value) {
                        continue;
                    }
                    isRetryable = false;
                    break;
                }
                isRetryable = null;
            }
            return isRetryable;
        }
        
        /// <summary>
        /// Helper method to set an exception as retryable.
        /// 
        /// This is a thread-unsafe operation that should not be used while actively rethrowing an exception.
        /// </summary>
        internal static T SetRetryable<T>(this T error, bool forceOverride = false) where T : System.Exception {
            SetIsRetryable(error, true, forceOverride);
            return error;
        }
        
        /// <summary>
        /// Helper method to set an exception as non-retryable.
        /// 
        /// This is a thread-unsafe operation that should not be used while actively rethrowing an exception.
        /// </summary>
        internal static T SetNotRetryable<T>(this T error, bool forceOverride = false) where T : System.Exception {
            SetIsRetryable(error, false, forceOverride);
            return error;
        }
        
        /// <summary>
        /// Set internal state of an exception to retryable or non-retryable as read by <see cref="IsRetryable(System.Exception)"/>.
        /// </summary>
        /// <param name="ex">The exception to set the state for.</param>
        /// <param name="isRetryable">True if the exception should be retryable, otherwise False</param>
        /// <param name="forceOverride">Forcefully override any existing retryable state that may exist.</param>
        internal static void SetIsRetryable(this System.Exception ex, bool? isRetryable, bool forceOverride = false) {
            if ((ex == null)) {
                return;
            }
            // Without forceOverride the first stored value wins, so an inner layer's
            // classification is not replaced by an outer handler. A stored null still counts as
            // present and blocks later non-forced writes.
            if ((forceOverride 
                        || !ex.Data.Contains(IsRetryableKey))) {
                ex.Data[IsRetryableKey] = isRetryable;
            }
        }
    }
}
