using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.PI.Net;
using OSIsoft.AF.Time;
using Microsoft.CSharp;
using Microsoft.VisualBasic;

namespace OSIsoft.AF.PI  
{
    // --------------------------------------------------------------------
    /// <summary>
    /// This class stores all the attributes associated with a tag.
    /// </summary>
    // --------------------------------------------------------------------
    public sealed partial class PIPoint : IAFNamedObject, IComparable, IComparable<PIPoint>, IEquatable<PIPoint>
    {
        /// <summary>
        /// Return a list of PI Points with the specified IDs.
        /// </summary>
        /// <param name="piServer">The current PI server to use when retrieving the points</param>
        /// <param name="ids">The Points IDs that should be retrieved</param>
        /// <param name="attributeNames">The attributes to populate on the returned points.</param>
        /// <param name="cancellationToken">The CancellationToken used to cancel to the async operation.</param>
        /// <returns>The list containing the retrieved points.</returns>
        public static async Task<IList<PIPoint>> FindPIPointsAsync(PIServer piServer, IEnumerable<Int32> ids, IEnumerable<string> attributeNames = null, CancellationToken cancellationToken = default)
        {
            // piServer is validated before anything else because the cache and the connection both
            // come from it.
            AFObject.CheckNullOrDeleted(nameof(piServer), piServer);
            if (ids == null)
            {
                throw new ArgumentNullException(nameof(ids));
            }

            // The update token is only filled by a cache lookup that missed; it is handed back
            // with the result so the cache can tie the stored points to the lookup that preceded
            // the query.
            PointCache.UpdateToken updateToken = default;
            List<int> idList = null;

            PointCache pointCache = piServer.PointCache;
            if (pointCache != null)
            {
                // ids is materialized once so the cache lookup, the server query and the cache
                // store all see the same sequence; a lazy enumerable would otherwise be enumerated
                // several times and could yield different IDs each time.
                idList = ids.ToList();
                ids = idList;
                // A full cache hit returns immediately, without connecting to the server and
                // without honouring attributeNames, so the returned points carry whatever
                // attributes were cached.
                if (pointCache.TryGetCachedPoints(idList, out IList<PIPoint> pointList, out updateToken))
                {
                    return pointList;
                }
            }

            piServer.AutoConnect();

            if (attributeNames == null)
            {
                attributeNames = Enumerable.Empty<string>();
            }
            // The default load attributes are always requested in addition to the caller's names;
            // Union also drops duplicate names, so asking for one of the defaults again adds
            // nothing.
            attributeNames = attributeNames.Union(PIPoint.MasterDictionary.LoadByDefaultAttributes);

            try
            {
                IList<StreamAttributeIdentifier> streamAttrIdList = piServer.GetStreamAttributeIdentifiers(attributeNames);
                var pointList = await PIMDAHelper.StreamDirectoryGetStreamsAsync(piServer.Channel, ids, streamAttrIdList, piServer.StreamFactory, cancellationToken).ConfigureAwait(false);

                if (pointCache != null)
                {
                    pointCache.CacheQueryResult(updateToken, pointList, idList);
                }
                return pointList;
            }
            catch (OperationCanceledException)
            {
                // Cancellation is let through untouched so it never passes through the PI
                // exception conversion below.
                throw; // Rethrow as is so client knows task was cancelled instead of failing
            }
            catch (Exception ex)
            {
                PIException.ConvertAndThrowException(piServer, ex);
                // ConvertAndThrowException is expected to throw; this rethrow keeps the original
                // exception if it returns, and lets the compiler see that every path exits.
                throw;
            }
        }


        /// <summary>
        /// Return a boolean value indicating whether or not the point is a future point.
        /// </summary>
        // --------------------------------------------------------------------
        public bool Future
        {
            get
            {
                try
                {
                    return Stream.IsFuture;
                }
                catch (Exception ex)
                {
                    PIException.ConvertAndThrowExceptionFromGetAttributeCalls(Server, ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Return a boolean value indicating whether or not the point has been resolved.
        /// </summary>
        public Boolean IsResolved
        {
            get
            {
                return Stream.IsNameResolved();
            }
        }

        /// <summary>
        /// Return a boolean value indicating whether or not the point has been attributes loaded for data access on the point.
        /// </summary>
        public Boolean IsLoadedForDataAccess
        {
            get
            {
                return Stream.IsFullyResolved();
            }
        }

        /// <summary>
        /// Return the ID of the point.
        /// </summary>
        // --------------------------------------------------------------------
        public int ID
        {
            get
            {
                return Stream.ID;
            }
        }

        /// <summary>
        /// Set or return the name of the point.
        /// </summary>
        // --------------------------------------------------------------------
        public string Name
        {
            get
            {
                try
                {
                    return Convert.ToString(GetAttributeInternal("tag", true), CultureInfo.CurrentCulture);
                }
                catch (Exception ex)
                {
                    PIException.ConvertAndThrowExceptionFromGetAttributeCalls(Server, ex);
                    throw;
                }
            }
            set
            {
                // Null, empty and whitespace-only names are rejected before any comparison or
                // server call.
                if (String.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException(Properties.Resources.ERR_INVALID_NEW_PI_POINT_NAME);
                }

                // The comparison is ordinal, so a new name that differs only in letter case still
                // causes a rename.
                if (Stream.Name.Equals(value, StringComparison.Ordinal))
                {
                    return;
                }

                // Setting Name renames the point on the server immediately, unlike setting "tag"
                // through SetAttribute, which only marks the name dirty until SaveAttributes.
                Rename(value);
                return;
            }
        }

        /// <summary>
        /// Return the type of the point.
        /// </summary>
        // --------------------------------------------------------------------
        public PIPointType PointType
        {
            get
            {
                try
                {
                    return (PIPointType)Stream.Type;
                }
                catch (Exception ex)
                {
                    OSIsoft.AF.PI.PIException.ConvertAndThrowExceptionFromGetAttributeCalls(Server, ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Return the point class of the point.
        /// </summary>
        // --------------------------------------------------------------------
        public PIPointClass PointClass
        {
            get
            {
                // A point with no server has no point class table to look in, so null is returned
                // instead of loading the class name.
                if (Server == null)
                {
                    return null;
                }
                // Passing true loads "ptclassname" from the server on first access if it is not
                // cached yet.
                String className = GetAttributeInternal("ptclassname", true) as String;
                return Server.PointClasses[className];
            }
        }

        /// <summary>
        /// Return the PI Server of the point.
        /// </summary>
        public PIServer Server { get; private set; }

        /// <summary>
        /// Return a boolean value indicating whether or not the point is a step point.
        /// </summary>
        // --------------------------------------------------------------------
        public Boolean Step
        {
            get
            {
                try
                {
                    return Stream.IsStep;
                }
                catch (Exception ex)
                {
                    OSIsoft.AF.PI.PIException.ConvertAndThrowExceptionFromGetAttributeCalls(Server, ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Get the path of the PI point using the Name encoding option.
        /// </summary>
        /// <returns>the path as a string</returns>
        public string GetPath()
        {
            return GetPath(AFEncodeType.Name);
        }

        /// <summary>
        /// Get the path of the PI point using the given encoding type
        /// </summary>
        /// <param name="encodeType">the encoding type to use for encoding the names of the elements in the path</param>
        /// <returns>the path as a string</returns>
        public string GetPath(AFEncodeType encodeType)
        {
            // Without a server the path is only the encoded point name, with no server prefix.
            if (Server == null)
            {
                return EncodeName(encodeType);
            }

            string serverPath;
            // These encodings build the server part by hand as a double backslash plus the encoded
            // server name; the other encodings use the server's own full path.
            if (encodeType is AFEncodeType.None or
                     AFEncodeType.Name or
                     AFEncodeType.ID or
                     AFEncodeType.NameThenID or
                     AFEncodeType.IDThenName)
            {
                serverPath = AFObject.InvariantCultureFormat("{0}{1}", @"\\", Server.EncodeName(encodeType, false));
            }
            else
            {
                serverPath = Server.FullPathName(encodeType);
            }

            // FriendlyName puts the point name first and the server after it, using a resource
            // format; LongName puts the point in brackets under a PIPoints segment, for example
            // server path \\S and point P give \\S\PIPoints[P].
            if (encodeType == AFEncodeType.FriendlyName)
            {
                return AFObject.InvariantCultureFormat(Properties.Resources.FMT_PATH_In, EncodeName(encodeType), serverPath);
            }
            else if (encodeType == AFEncodeType.LongName)
            {
                return AFObject.InvariantCultureFormat(@"{0}\{1}[{2}]", serverPath, @"PIPoints", EncodeName(encodeType));
            }
            else
            {
                return AFObject.InvariantCultureFormat(@"{0}\{1}", serverPath, EncodeName(encodeType));
            }
        }

        public object GetAnnotation(AFValue value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // The stored annotation may already be loaded, may be missing, or may be only a PI
            // event handle; only the event case needs a round trip to the server.
            object annotationObj = GetAnnotationLoadedOrEvent(value, this, Server);
            if (annotationObj is OSIsoft.PI.Net.Event piEvent)
            {
                annotationObj = GetAnnotationRemote(piEvent);
            }

            if (annotationObj != null)
            {
                // Cache the loaded annotation.
                (value.AdditionalInfo as PIAnnotationHandle)?.UpdateLoadedAnnotation(annotationObj);

                // The loaded annotation replaces the handle, so a later call returns it from
                // memory instead of asking the server again.
                value.AdditionalInfo = annotationObj;
            }

            return annotationObj;
        }

        internal static object GetAnnotationLoadedOrEvent(AFValue value, PIPoint validatePoint, PIServer validateServer)
        {
            // Values that are null or not marked as annotated yield null with no server check.
            if (value == null || !value.Annotated)
            {
                return null;
            }

            // The AFValue passed into this method has to be from this PI Point to perform any operation like add, update, or remove annotation.
            if (validatePoint.Server.ID != validateServer.ID)
            {
                throw new InvalidOperationException(Properties.Resources.ERR_INVALID_PIPOINT_FOR_GET_ANNOTATION).SetNotRetryable();
            }

            if (value.AdditionalInfo is PIAnnotationHandle piAnnotationHandle)
            {
                // A handle returns either an already loaded annotation or the event that still has
                // to be fetched; it is given the point so it can check the value belongs to it.
                return piAnnotationHandle.ValidateAndGetEventOrAnnotation(validatePoint);
            }

            // Anything else stored in AdditionalInfo, such as an annotation set earlier through
            // SetAnnotation, is returned as is.
            return value.AdditionalInfo;
        }

        private object GetAnnotationRemote(OSIsoft.PI.Net.Event piEvent)
        {
            if (piEvent == null)
            {
                return null;
            }

            AutoConnect();

            try
            {
                object obj = PIMDAHelper.EventGetAnnotation(Server.Channel, piEvent);    // returns a nameTable object or null

                // The server returns a name table or null; a name table is wrapped in an
                // AFAnnotations object and null is passed through.
                if (obj is NameTable tempNameTable)
                {
                    obj = AFAnnotations.CreateAnnotations(Server, tempNameTable);
                }

                return obj;
            }
            catch (Exception ex)
            {
                // ConvertAndThrowException is expected to throw; the rethrow covers the case where
                // it returns.
                OSIsoft.AF.PI.PIException.ConvertAndThrowException(Server, ex);
                throw;
            }
        }

        public void SetAnnotation(AFValue value, object annotation)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (annotation == null)
            {
                throw new ArgumentNullException(nameof(annotation));
            }

            // The annotation is only attached to the in-memory value here; nothing is sent to the
            // server by this method.
            value.AdditionalInfo = annotation;
            // Marking the value as annotated is what makes GetAnnotationLoadedOrEvent look at
            // AdditionalInfo at all.
            value.Annotated = true;
        }


        public AFEnumerationSet GetStateSet()
        { 
            AFEnumerationSet enumerationSet = null;

            // Get attribute throws exception if not loaded so need to get the name
            String enumSetName = GetAttributeInternal("digitalset", true) as String;
            // Points without a digital state set name, such as non-digital points, return null.
            if (String.IsNullOrEmpty(enumSetName))
            {
                return null;
            }

            // Now try and get the state set and return it
            try
            {
                enumerationSet = Server.StateSets[enumSetName];
            }
            catch (NullReferenceException)
            {
                Server.StateSets.Refresh();
                enumerationSet = Server.StateSets[enumSetName];
            }

            return enumerationSet;
        }

        /// <summary>
        /// Convert the PI point to a string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// This method will return a list of the attribute names that exist on this PIpoint and match the filter criteria.
        /// </summary>
        /// <param name="nameFilter"></param>
        /// <returns></returns>
        public IEnumerable<string> FindAttributeNames(string nameFilter)
        {
            var familyList = new List<string>();
            
            // First add in the known attributes
            foreach (string attrName in MasterDictionary.STREAM_ATTRIBUTES)
            {
                // The filter is evaluated as a case-insensitive equality pattern against each
                // name; no de-duplication is done, so a name found in both lists appears twice.
                if (AFSearch.EvaluateString(true, 
                                          AFSearchOperator.Equal,
                                          attrName, 
                                          nameFilter, 
                                          true) &&
                    !MasterDictionary.IsFutureAttributeAndNotInPIServer(attrName, Server))
                {
                    familyList.Add(attrName);
                }
            }

            // Load the attributes so we can check the cached loaded names
            if (_attributeValues == null)
            {
                LoadAttributes();
            }

            // Then add the cached attributes
            if (_attributeValues != null)
            {
                foreach (String attrName in _attributeValues.NameValueMappings.Keys)
                {
                    if (AFSearch.EvaluateString(true,
                                                  AFSearchOperator.Equal,
                                                  attrName,
                                                  nameFilter,
                                                  true))
                    {
                        familyList.Add(attrName);
                    }
                }
            }

            return familyList;
        }


        /// <summary>
        /// Refresh all the PIPoint attributes
        /// </summary>
        // --------------------------------------------------------------------
        public void LoadAttributes(params String[] names)
        {
            AutoConnect();
            // The attribute values and the dirty flags are shared state, so every load, unload,
            // read and write holds LockObject.
            lock (LockObject)
            {
                try
                {
                    // Null or empty names load all attributes and replace the collection; named
                    // loads merge into the existing collection by reference.
                    if (names == null || names.Length == 0)
                    {
                        _tblMasterMappings.LoadAttributes(this, out _attributeValues);
                    }
                    else
                    {
                        _tblMasterMappings.LoadAttributes(this, names, ref _attributeValues);
                    }

                    // Set the flag indicating that we are using the shared dictionary.
                    _isUsingSharedDictionary = true;
                }
                catch (Exception ex)
                {
                    OSIsoft.AF.PI.PIException.ConvertAndThrowException(Server, ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Releases the values of the specified attributes from memory. 
        /// </summary>
        /// <param name="names">The names of the attributes to be released. Valid values are: PointClass, DigitalSet, PointSource, Engineering Units, Convers, Shutdown</param>
        /// <remarks>
        /// If no attribute names are given, all attributes will be released.
        /// If any attribute name is missing or is invalid, none of the attributes will be released.
        /// Loaded attribute values, whether they are loaded automatically or manually, are stored in memory for performance concerns.
        /// If an attribute is frequently accessed, we recommend that you use AFPIPoint.LoadAttributes() and AFPIPoint.Attributes.Refresh()
        /// to keep the this PI point up to date instead of releasing and loading the attribute over and over again.
        /// If you need to use this method to optimize memory usage, releasing one attribute at a time will yield better performance.
        /// </remarks>
        public void UnloadAttributes(params String[] names)
        {
            lock (LockObject)
            {
                // Null or no names leave everything loaded here, and with nothing loaded there is
                // nothing to release.
                if (names != null && names.Length > 0)
                {
                    if (_attributeValues != null)
                    {
                        // Copy the stored name-value mappings.
                        var tblUpdatedAttributes = new Dictionary<String, object>(_attributeValues.AttributeValues.Length);

                        // Create a copy of the array to remove the requested names.
                        var tblMapping = new Dictionary<String, Int32>(_attributeValues.NameValueMappings);

                        List<Exception> errors = null;

                        // Convert the attribute values to a dictionary.
                        foreach (string name in names)
                        {
                            // Remove the requested attribute from the collection.
                            if (tblMapping.ContainsKey(name))
                            {
                                tblMapping.Remove(name);
                            }
                        }

                        // Copy the remaining values to the collection of attribute values.
                        foreach (KeyValuePair<String, Int32> pair in tblMapping)
                        {
                            // The kept values are looked up by their old index before the
                            // collection is rebuilt, because the rebuild gives them new indexes.
                            tblUpdatedAttributes.Add(pair.Key, _attributeValues.AttributeValues[pair.Value]);
                        }
                            
                        // Reset the master mapping
                        _tblMasterMappings.ConvertAttributeValues(this, tblUpdatedAttributes, out _attributeValues, out errors, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Releases the values of all the attributes from memory. 
        /// </summary>
        /// <param name="exceptNames">The names of the attributes <B>NOT</B> to be released. Valid values are: PointClass, DigitalSet, PointSource, Engineering Units, Convers, Shutdown</param>
        /// <remarks>
        /// The name, type, indextype, id, and changedate attribute cannot be released.
        /// Loaded attribute values, whether they are loaded automatically or manually, are stored in memory for performance concerns.
        /// If an attribute is frequently accessed, we recommend that you use AFPIPoint.LoadAttributes() and AFPIPoint.Attributes.Refresh()
        /// to keep the this PI point up to date instead of releasing and loading the attribute over and over again.
        /// </remarks>
        public void UnloadAllAttributes(params String[] exceptNames)
        {
            lock (LockObject)
            {
                if (_attributeValues != null)
                {
                    // With keep-names, only those that are loaded survive and everything else is
                    // released; with none, the whole collection is dropped.
                    if (exceptNames != null && exceptNames.Length > 0)
                    {
                        // Copy the stored name-value mappings.
                        var tblUpdatedAttributes = new Dictionary<String, object>(exceptNames.Length);
                        List<Exception> errors = null;

                        // Convert the attribute values to a dictionary.
                        foreach (string name in exceptNames)
                        {
                            // Keep the requested attribute within the collection.
                            if (_attributeValues.NameValueMappings.ContainsKey(name))
                            {
                                // A keep-name that is not loaded is skipped instead of raising an
                                // error.
                                tblUpdatedAttributes.Add(name, _attributeValues.AttributeValues[_attributeValues.NameValueMappings[name]]);
                            }
                        }

                        // Reset the master mapping
                        _tblMasterMappings.ConvertAttributeValues(this, tblUpdatedAttributes, out _attributeValues, out errors, false, false);
                    }
                    else
                    {
                        // Dropping the collection means the next auto-loading read fetches from
                        // the server again.
                        _attributeValues = null;
                    }
                }
            }
        }

        /// <summary>
        /// Get the specific attribute for processing elsewhere.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public object GetAttribute(string name)
        {
            // Unlike the property getters, this read never auto-loads, so an attribute that is not
            // loaded throws a key-not-found exception.
            return GetAttributeInternal(name, false);
        }

        /// <summary>
        /// Check whether the specified attribute is loaded on PIPoint without automatically loading the attribute.
        /// </summary>
        /// <param name="name">The attribute name to check</param>
        /// <returns>True if attribute is loaded, else false</returns>
        public bool IsAttributeLoaded(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                return false;
            }

            // "tag" counts as loaded only once the name has been resolved, even though it is a
            // stream attribute.
            if (name.Equals("tag", StringComparison.OrdinalIgnoreCase))
            {
                return IsResolved;
            }

            // Stream attributes that this server supports are read from the stream, so they always
            // count as loaded.
            if (MasterDictionary.IsStreamAttributeAndInPIServer(name, Server))
            {
                return true;
            }

            if (_attributeValues == null)
            {
                return false;
            }

            // Check if the name is already loaded in the dictionary.
            return _attributeValues.NameValueMappings.ContainsKey(name);
        }

        // --------------------------------------------------------------------
        public IDictionary<string, object> GetAttributes(params string[] names)
        {
            AutoConnect();
            IDictionary<string, object> attributes = null;
            lock (LockObject)
            {
                if (names != null && names.Length > 0)
                {
                    // With nothing cached, every name is fetched from the server and the result is
                    // patched with any pending in-memory edits.
                    if (_attributeValues == null)
                    {
                        // The point ID and "tag" columns are removed from the result afterwards
                        // unless the caller asked for them; the loop stops early once both have
                        // been found.
                        bool addPointIdIfMissing = true;
                        bool addTagIfMissing = true;
                        // The current type and step are captured before the server call, which may
                        // overwrite the stream with the saved values.
                        PointType currentPointType = Stream.Type;
                        Boolean isCurrentStep = Stream.IsStep;

                        for (int i = 0; i < names.Length && (addPointIdIfMissing || addTagIfMissing); i++)
                        {
                            if (names[i].Equals(PIPoint.CSV_POINTID_COL, StringComparison.OrdinalIgnoreCase))
                            {
                                addPointIdIfMissing = false;
                            }
                            else if (names[i].Equals("tag", StringComparison.OrdinalIgnoreCase))
                            {
                                addTagIfMissing = false;
                            }
                        }

                        attributes = GetAttributesFromServer(names);

                        // Unsaved renames win over the server value, but only when the caller
                        // asked for "tag".
                        if (!addTagIfMissing && _isNameDirty && attributes.ContainsKey("tag"))
                        {
                            // Replace the name with the updated dirty name.
                            attributes["tag"] = _dirtyName;
                        }

                        if (_isTypeDirty && attributes.ContainsKey("pointtype"))
                        {
                            // Reset the stream point type.
                            Stream.Type = currentPointType;
                            attributes["pointtype"] = PointType;    // Replace the value with the updated dirty type.
                        }

                        if (_isStepDirty && attributes.ContainsKey("step"))
                        {
                            // Reset the stream point type.
                            Stream.IsStep = isCurrentStep;
                            // Step is reported as byte 1 or 0, the same form that is used when it
                            // is saved.
                            attributes["step"] = Step ? (byte)0x1 : (byte)0x0; // Replace the value with the updated dirty step.
                        }

                        if (attributes.ContainsKey("tag") && addTagIfMissing)
                        {
                            attributes.Remove("tag");
                        }

                        if (addPointIdIfMissing && attributes.ContainsKey(PIPoint.CSV_POINTID_COL))
                        {
                            attributes.Remove(PIPoint.CSV_POINTID_COL);
                        }

                        return attributes;
                    }

                    // The result is keyed without regard to letter case, so names that differ only
                    // in case end up as one entry.
                    attributes = new Dictionary<String, object>(names.Length, StringComparer.OrdinalIgnoreCase);
                    var serverAttrs = new List<string>();
                    foreach (string name in names)
                    {
                        // Cached values are used first, then stream values, and only the rest is
                        // requested from the server in a single call.
                        if (_attributeValues.NameValueMappings.TryGetValue(name, out int valueIndex))
                        {
                            attributes[name] = _attributeValues.AttributeValues[valueIndex];
                        }
                        else if (MasterDictionary.IsStreamAttributeAndInPIServer(name, Server))
                        {
                            attributes[name] = GetStreamAttributeValue(name);
                        }
                        else
                        {
                            serverAttrs.Add(name);
                        }
                    }

                    if (serverAttrs.Count > 0)
                    {
                        IDictionary<string, object> retAttrs = GetAttributesFromServer(serverAttrs.ToArray());
                        foreach (KeyValuePair<string, object> pair in retAttrs)
                        {
                            // Stream attributes in the server reply are ignored so they cannot
                            // overwrite the stream values already taken.
                            if (!MasterDictionary.IsStreamAttributeAndInPIServer(pair.Key, Server))
                            {
                                attributes[pair.Key] = pair.Value;
                            }
                        }
                    }
                }
                else
                {
                    // With no names, all attributes are fetched, pending edits are applied, and
                    // cached values then overwrite the server values.
                    PointType currentPointType = Stream.Type;
                    Boolean isCurrentStep = Stream.IsStep;

                    attributes = GetAllAttributesFromServer();

                    if (_isNameDirty && attributes.ContainsKey("tag"))
                    {
                        // Replace the name with the updated dirty name.
                        attributes["tag"] = _dirtyName;
                    }

                    if (_isTypeDirty && attributes.ContainsKey("pointtype"))
                    {
                        // Reset the stream point type.
                        Stream.Type = currentPointType;
                        attributes["pointtype"] = PointType;    // Replace the value with the updated dirty type.
                    }

                    if (_isStepDirty && attributes.ContainsKey("step"))
                    {
                        // Reset the stream point type.
                        Stream.IsStep = isCurrentStep;
                        attributes["step"] = Step ? (byte)0x1 : (byte)0x0; // Replace the value with the updated dirty step.
                    }

                    // Keep a reference to the existing values within the attribute values collection.
                    if (_attributeValues != null)
                    {
                        // Copy the name-value mappings of the previously loaded attribute values to the initialized collection.
                        foreach (KeyValuePair<String, Int32> pair in _attributeValues.NameValueMappings)
                        {
                            // This lookup always succeeds because the key comes from the same
                            // mapping; the value index is then used to read the cached array.
                            if (_attributeValues.NameValueMappings.TryGetValue(pair.Key, out int valueIndex))
                            {
                                attributes[pair.Key] = _attributeValues.AttributeValues[valueIndex];
                            }
                        }
                    }
                }
            }
            return attributes;
        }

        /// <summary>
        /// Update stored Attribute information of PI Point.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="newValue"></param>
        // --------------------------------------------------------------------
        public void SetAttribute(string name, object newValue)
        {
            lock (LockObject)
            {
                // Stream attributes supported by this server never go into the attribute cache;
                // they update the stream and the dirty flags.
                if (MasterDictionary.IsStreamAttributeAndInPIServer(name, Server))
                {
                    SetStreamAttributeValue(name, newValue);
                    return;
                }

                // Writes to cached attributes are silently ignored.
                if (MasterDictionary.IsCachedAttribute(name))
                {
                    SetCachedAttributeValue(name, newValue);
                    return;
                }

                // The first write to a point with no cache builds a private one-entry collection,
                // so it is not marked as shared.
                if (_attributeValues == null)
                {
                    _isUsingSharedDictionary = false;
                    _attributeValues = new PIPointAttributeValues()
                    {
                        AttributeValues = new object[1] { newValue },
                        NameValueMappings = new Dictionary<string, int>()
                    };
                    _attributeValues.NameValueMappings.Add(name, 0);
                }
                else if (!_attributeValues.NameValueMappings.ContainsKey(name))
                {
                    // The mapping may belong to other points, so it is copied before the new name
                    // is added.
                    if (_isUsingSharedDictionary)
                    {
                        _isUsingSharedDictionary = false;
                        _attributeValues.NameValueMappings = new Dictionary<string, int>(_attributeValues.NameValueMappings);
                    }

                    // The values array is grown by one, and the new name maps to the old length;
                    // for example with 3 values the new value goes to index 3.
                    List<object> valueList = new List<object>(_attributeValues.AttributeValues);
                    _attributeValues.NameValueMappings.Add(name, valueList.Count);
                    valueList.Add(newValue);
                    _attributeValues.AttributeValues = valueList.ToArray();
                }
                else
                {
                    // An existing name is overwritten in place; the values array is not copied
                    // first.
                    _attributeValues.AttributeValues[_attributeValues.NameValueMappings[name]] = newValue;
                }


            }
        }

        /// <summary>
        /// Save stored Attribute changes to the PI Server.
        /// </summary>
        /// <param name="names">The names of the attributes to save. If none are given, all changed attributes are saved.</param>
        /// <returns>AFErrors object with any Attribute that has not been saved or saved with problems</returns>
        // --------------------------------------------------------------------
        public AFErrors<string> SaveAttributes(params String[] names)
        {
            // A null or empty names list means saving every changed attribute.
            return SaveAttributesInternal(names, names != null ? names.Length : 0);
        }

        private void Rename(string newName)
        {
            AutoConnect();

            try
            {
                var attrs = new Dictionary<string, object>();
                // A rename is sent as point ID, current name and new name together; the server
                // needs all three to apply it.
                attrs.Add(PIPoint.CSV_POINTID_COL, Stream.ID);
                attrs.Add("tag", Stream.Name);
                attrs.Add("newtag", newName);

                lock (LockObject)
                {
                    AFErrors<string> errors;
                    // Conversion errors are not reported here; if no attribute converts, nothing
                    // is sent.
                    var streamAttrs = PICommonPointAttributes.ConvertToStreamAttributes(Server, attrs, out errors);
                    if (streamAttrs.Count > 0)
                    {
                        PIMDAHelper.StreamSetAttributes(Stream, streamAttrs);
                    }
                }
            }
            catch (Exception ex)
            {
                PIException.ConvertAndThrowException(Server, ex);
                throw;
            }

            // The server is notified only after the rename succeeded, since any failure above
            // throws first.
            Server.ReportNewPoint(this);
        }

        /// <summary>
        /// Save stored Attribute changes in PIAttributes Collection
        /// </summary>
        /// <param name="attributeValues">the attribute values to save.</param> 
        /// <returns>AFErrors object with any Attribute that has not been saved or saved with problems</returns>
        /// <exception cref="ArgumentNullException"/>
        // --------------------------------------------------------------------
        public AFErrors<string> SaveAttributes(IDictionary<string, object> attributeValues)
        {
            if (attributeValues == null)
            {
                throw new ArgumentNullException(nameof(attributeValues));
            }

            // An empty dictionary returns null, the same as a save with no errors.
            if (attributeValues.Count <= 0)
            {
                return null;
            }

            List<Exception> errors = null;
            Exception exception = null;
            AFErrors<string> saveErrors = null;

            lock (LockObject)
            {
                // Convert the attribute names to the actual stream attribute names
                PICommonPointAttributes.ConvertToStreamAttributeValues(Server, attributeValues);
                // The given values replace the whole attribute collection before saving.
                SetAttributesInternal(attributeValues, out errors);

                if (errors != null && errors.Count > 0)
                {
                    // Validation errors are remembered but do not stop the save; one error is kept
                    // as is and several are wrapped.
                    exception = errors.Count > 1 ? new AggregateException(errors) : errors[0];
                }

                // Set the flag indicating that we are using the shared dictionary.
                _isUsingSharedDictionary = true;

                // Only the given names are saved.
                saveErrors = SaveAttributesInternal(attributeValues.Keys, attributeValues.Keys != null ? attributeValues.Keys.Count : 0);

                if (exception != null)
                {
                    if (saveErrors == null)
                    {
                        saveErrors = new AFErrors<string>();
                    }

                    // The exception can be an AggregateException with multiple errors in it.
                    if (exception is ArgumentException)
                    {
                       saveErrors.MergeError(Name, exception);
                    }
                    else if (exception is AggregateException aex && aex.InnerExceptions.Count > 0 && aex.InnerExceptions[0] is ArgumentException)
                    {
                        saveErrors.MergeError(Name, exception);
                    }
                }

                return saveErrors;
            }
        }
        #region Private Helpers
        private void SetCachedAttributeValue(string name, object value)
        {
            // We do not support sets on cached attributes. No op.
        }

        /// <summary>
        /// Reads one of the attributes the stream itself holds (tag, pointtype, pointid, step,
        /// future), with an unsaved rename winning over the stream's name.
        /// </summary>
        private object GetStreamAttributeValue(string name)
        {
            if (name.Equals("tag", StringComparison.OrdinalIgnoreCase))
                return _isNameDirty ? _dirtyName : Stream.Name;
            if (name.Equals("pointtype", StringComparison.OrdinalIgnoreCase))
                return (PIPointType)(int)Stream.Type;
            if (name.Equals(PIPoint.CSV_POINTID_COL, StringComparison.OrdinalIgnoreCase))
                return Stream.ID;
            if (name.Equals("step", StringComparison.OrdinalIgnoreCase))
                return Stream.IsStep;
            if (name.Equals("future", StringComparison.OrdinalIgnoreCase))
                return Stream.IsFuture;
            return null;
        }

        private void SetStreamAttributeValue(string name, object value, Boolean setOnStream = false)
        {
            // Handle the updating of tag changes.
            if (name.Equals("tag", StringComparison.OrdinalIgnoreCase))
            {
                // Only save if something changed
                if (!Stream.Name.Equals(value.ToString(), StringComparison.Ordinal))
                {
                    _dirtyName = value.ToString();
                    _isNameDirty = true;
                }
            }
            else if (name.Equals("pointtype", StringComparison.OrdinalIgnoreCase))
            {
                PointType newType;
                if (value is OSIsoft.PI.Net.PointType || value is PIPointType)
                {
                    newType = (PointType)value;
                }
                else if (!Enum.TryParse<PointType>(value.ToString(), true, out newType))
                {
                    throw new InvalidCastException();
                }
                if (newType == OSIsoft.PI.Net.PointType.Bad)
                {
                    throw new InvalidOperationException(Properties.Resources.ERR_INVALID_PI_POINT_TYPE);
                }

                if (setOnStream)
                {
                    Stream.Type = newType;
                    return;
                }

                // Only save if something changed
                if (newType != Stream.Type)
                {
                    Stream.Type = newType;
                    _isTypeDirty = true;
                }
            }
            else if (name.Equals(PIPoint.CSV_POINTID_COL, StringComparison.OrdinalIgnoreCase))
            {
                if (Stream.ID != Convert.ToInt32(value, CultureInfo.InvariantCulture))
                {
                    throw new InvalidOperationException(Properties.Resources.ERR_CANNOT_SET_POINT_ID).SetNotRetryable();
                }
            }
            else if (name.Equals("step", StringComparison.OrdinalIgnoreCase))
            {
                Boolean val;
                SByte pVal = 0;
                if (!SByte.TryParse(value.ToString(), out pVal))
                {
                    val = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                }
                else
                {
                    val = (pVal != 0);
                }

                if (setOnStream)
                {
                    Stream.IsStep = val;
                    return;
                }

                // Only save if something changed
                if (val != Stream.IsStep)
                {
                    Stream.IsStep = val;
                    _isStepDirty = true;
                }
            }
            else if (name.Equals("future", StringComparison.OrdinalIgnoreCase))
                {
                    bool val;
                    SByte pVal = 0;
                    if (!SByte.TryParse(value.ToString(), out pVal))
                    {
                        val = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        val = (pVal != 0);
                    }

                    // Don't allow the user to change the "future" attribute
                    if (Stream.IsFuture != val)
                    {
                        throw new InvalidOperationException(Properties.Resources.ERR_CANNOT_SET_POINT_FUTURE);
                    }
                }
        }

        private object GetAttributeInternal(string name, bool autoLoad)
        {
            lock (LockObject)
            {
                // Attributes listed as cached are never read from the loaded values; if they are
                // not stream attributes they fall through to the auto-load or the exception.
                bool isCachedAttribute = MasterDictionary.IsCachedAttribute(name);
                if (MasterDictionary.IsStreamAttributeAndInPIServer(name, Server))
                {
                    return GetStreamAttributeValue(name);
                }

                if (_attributeValues != null && !isCachedAttribute)
                {
                    if (_attributeValues.NameValueMappings.TryGetValue(name, out int value))
                    {
                        return _attributeValues.AttributeValues[value];
                    }
                }

                if (autoLoad)
                {
                    // The point is loaded once and read again without auto-load, so a name the
                    // server does not know throws instead of recursing forever.
                    LoadAttributes(name);
                    return GetAttributeInternal(name, false);
                }
            }
            throw OSIsoft.AF.Support.AFPath.CreateKeyNotFoundException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_PIPOINT_ATTRIBUTE_NOT_FOUND, name), GetPath(), "PIPoint", name, "PIPointAttribute");
        }

        internal void SetAttributesInternal(IDictionary<string, object> attributeValues, out List<Exception> errors)
        {
            // The collection is replaced with the converted values; conversion problems come back
            // in errors instead of being thrown.
            _tblMasterMappings.ConvertAttributeValues(this, attributeValues, out _attributeValues, out errors, true, false);
        }

        /// <summary>
        /// Takes attribute values a bulk read of a point list returned for this point: all of them
        /// replace the loaded ones, named ones are merged into them.
        /// </summary>
        internal void LoadAttributesFromList(IDictionary<string, object> attributeValues, bool allAttributes, out List<Exception> errors)
        {
            lock (LockObject)
            {
                if (allAttributes)
                    SetAttributesInternal(attributeValues, out errors);
                else
                    MergeAttributesInternal(attributeValues, out errors);
                _isUsingSharedDictionary = true;
            }
        }

        internal void MergeAttributesInternal(IDictionary<string, object> attributeValues, out List<Exception> errors)
        {
            // The given values are merged into the loaded collection by reference, so values not
            // named are kept.
            _tblMasterMappings.MergeAttributeValues(this, attributeValues, CurrentAttributeNames, ref _attributeValues, out errors);
        }

        private AFErrors<string> SaveAttributesInternal(IEnumerable<string> names, int count)
        {
            AutoConnect();

            AFErrors<string> errors = null;
            lock (LockObject)
            {
                AFErrors<string> filterErrors = null;
                var attrsToSave = SaveAttributesInternalGetAttributesToSave(names, count, ref filterErrors);

                // Names that could not be selected are reported under the point name, but the
                // selectable ones are still saved.
                if (filterErrors != null && filterErrors.HasErrors)
                {
                    if (errors == null)
                    {
                        errors = new AFErrors<string>();
                    }

                    Exception ex = filterErrors.Errors.Count > 1
                                    ? new AggregateException(filterErrors.Errors.Values)
                                    : filterErrors.Errors.First().Value;

                    errors.MergeError(Name, ex);
                }

                if (attrsToSave != null)
                {
                    try
                    {
                        AFErrors<string> convertErrors;
                        // Conversion errors are also reported under the point name while the
                        // converted attributes are still sent.
                        var streamAttrs = PICommonPointAttributes.ConvertToStreamAttributes(Server, attrsToSave, out convertErrors);

                        if (convertErrors != null && convertErrors.HasErrors)
                        {
                            if (errors == null)
                            {
                                errors = new AFErrors<string>();
                            }

                            Exception ex = convertErrors.Errors.Count > 1
                                ? new AggregateException(convertErrors.Errors.Values)
                                : convertErrors.Errors.First().Value;

                            errors.MergeError(Name, ex);
                        }


                        if (streamAttrs.Count > 0)
                        {
                            StreamOperationStatus status = PIMDAHelper.StreamSetAttributes(Stream, streamAttrs);
                            // A warning status is turned into per-attribute errors instead of
                            // failing the whole save.
                            if (status.Type == PIStatusType.Warning && status.Warnings.Count > 0)
                            {
                                if (errors == null)
                                {
                                    errors = new AFErrors<string>();
                                }

                                AFErrors<string>.AddStreamOperationStatusErrors(Server, errors, status);
                            }

                            // Dirty flags are cleared only for attributes without an error, so
                            // failed ones can be saved again.
                            if (errors != null && errors.Errors.Count > 0)
                            {
                                // Clearing only the portion of the result we got successfully executed
                                Dictionary<string, object> reducedSetToClear = attrsToSave.Where(v => !errors.Errors.ContainsKey(v.Key))
                                                                                          .ToDictionary(v => v.Key, v => v.Value);
                                ResetDirtyAttributes(reducedSetToClear);
                            }
                            else
                            {
                                // No validation errors, save everything we had
                                ResetDirtyAttributes(attrsToSave);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while sending is returned in the result instead of thrown;
                        // connection errors are reported as server errors for this point.
                        ex = PIException.ConvertToException(Server, ex);
                        if (errors == null)
                        {
                            errors = new AFErrors<string>();
                        }
                        if (ex is PIConnectionException piconnEx)
                        {
                            errors.AddPIServerError(Server, piconnEx, new HashSet<string>(StringComparer.OrdinalIgnoreCase) { Name });
                        }
                        else
                        {
                            errors.AddError(Name, ex);
                        }
                    }
                }
            }
            return errors;
        }

        internal IDictionary<string, object> SaveAttributesInternalGetAttributesToSave(IEnumerable<string> names, int count, ref AFErrors<string> errors, bool ignoreDirtyFlag = false)
        {
            var attrsToSave = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            try
            {
                // Named save: loaded values are taken first, then the dirty stream attributes;
                // unknown names are reported as not found.
                if (names != null && count > 0)
                {
                    foreach (string name in names)
                    {
                        // Check getAttributes first to see if the attribute is already in the attrs list.
                        if (_attributeValues != null && _attributeValues.NameValueMappings.TryGetValue(name, out int valueIndex))
                        {
                            attrsToSave[name] = _attributeValues.AttributeValues[valueIndex];
                        }
                        else if (MasterDictionary.IsStreamAttributeAndInPIServer(name, Server))
                        {
                            if (name.Equals("tag", StringComparison.OrdinalIgnoreCase))
                            {
                                if (_isNameDirty || ignoreDirtyFlag)
                                {
                                    // A dirty name is saved as point ID, current name and new
                                    // name, the same form Rename sends.
                                    attrsToSave.Add(PIPoint.CSV_POINTID_COL, ID);
                                    attrsToSave.Add("tag", Stream.Name);
                                    attrsToSave.Add("newtag", _dirtyName);
                                }
                            }
                            else if (name.Equals("pointtype", StringComparison.OrdinalIgnoreCase))
                            {
                                if (_isTypeDirty || ignoreDirtyFlag)
                                {
                                    attrsToSave.Add("pointtype", Stream.Type);
                                }
                            }
                            else if (name.Equals("step", StringComparison.OrdinalIgnoreCase))
                            {
                                if (_isStepDirty || ignoreDirtyFlag)
                                {
                                    attrsToSave.Add("step", Step ? (byte)0x1 : (byte)0x0);
                                }
                            }
                            else if (name.Equals(PIPoint.CSV_POINTID_COL, StringComparison.OrdinalIgnoreCase))
                            {
                                // Cannot update the ID. Don't do anything.
                            }
                            else if (name.Equals("future", StringComparison.OrdinalIgnoreCase))
                            {
                                // Cannot update the future attribute. Don't do anything.
                            }
                        }
                        else
                        {
                            if (errors == null)
                            {
                                errors = new AFErrors<string>();
                            }

                            errors.AddError(name, OSIsoft.AF.Support.AFPath.CreateKeyNotFoundException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_PIPOINT_ATTRIBUTE_NOT_FOUND, name), GetPath(), "PIPoint", name, "PIPointAttribute"));
                        }
                    }
                }
                else if (_attributeValues != null || _isNameDirty || _isTypeDirty || _isStepDirty)
                {
                    if (_isNameDirty || ignoreDirtyFlag)
                    {
                        attrsToSave.Add(PIPoint.CSV_POINTID_COL, ID);
                        attrsToSave.Add("tag", Stream.Name);
                        attrsToSave.Add("newtag", _dirtyName);
                    }

                    if (_isTypeDirty || ignoreDirtyFlag)
                    {
                        attrsToSave.Add("pointtype", Stream.Type);
                    }

                    if (_attributeValues != null)
                    {
                        // Copy the name-value mappings of the previously loaded attribute values to the initialized collection.
                        foreach (KeyValuePair<String, Int32> pair in _attributeValues.NameValueMappings)
                        {
                            // Add throws if a loaded name matches one of the stream names already
                            // added; that error is caught below and reported under the point name.
                            attrsToSave.Add(pair.Key, _attributeValues.AttributeValues[pair.Value]);
                        }
                    }

                    if (_isStepDirty || ignoreDirtyFlag)
                    {
                        attrsToSave.Add("step", Step ? (byte)0x1 : (byte)0x0); // Replace the value with the updated dirty step.
                    }
                }
            }
            catch (Exception ex)
            {
                ex = PIException.ConvertToException(Server, ex);
                // The error collection is created only when an error actually occurs.
                LazyCollection.Get(ref errors);
                if (ex is PIConnectionException piconnEx)
                {
                    errors.AddPIServerError(Server, piconnEx, new HashSet<string>(StringComparer.OrdinalIgnoreCase) { Name });
                }
                else
                {
                    errors.AddError(Name, ex);
                }
            }

            return attrsToSave;
        }

        #endregion
    }
}
