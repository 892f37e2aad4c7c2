/*
 * Resolves a batch of AFPath lookups for one identity, element or event frame, in a single server
 * call instead of one call per path. Add files each path under its BulkLoadPath, ignoring case,
 * and tracks the deepest BulkLoadDepth seen. GetObjects then sends every collected bulk path with
 * that depth to the proxy and builds a header collection and an object list from the returned
 * headers. Each header is matched back to all AFPaths filed under its path, and each of those
 * paths yields either an object or a not-found error in the supplied results. All Add calls must
 * come before GetObjects, because the query is built from the lists as they stand at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Service;

namespace OSIsoft.AF.Support
{
    #region AFBulkLoadItem

    /// <summary>
    /// Object used to materialize multiple AF Objects simultaneously.
    /// </summary>
    internal class AFBulkLoadItem
    {
        AFDatabase _database;
        AFIdentity _bulkLoadIdentity;
        /// <summary>
        /// Largest BulkLoadDepth among the added paths, sent as the depth of the header query; it
        /// starts at 0.
        /// </summary>
        int _maxDepth;
        /// <summary>
        /// Every added path in insertion order, scanned to report the paths for which no header
        /// came back.
        /// </summary>
        List<AFPath> _pathList = new List<AFPath>();
        /// <summary>
        /// Gets one entry per Add call, so a bulk path shared by two AFPaths appears twice; this
        /// array is what the server receives.
        /// </summary>
        List<string> _bulkLoadPathList = new List<string>();
        /// <summary>
        /// Maps a bulk path to all AFPaths that need it, so one returned header can serve several
        /// requests; for example, "A\B" and "a\b" share one list.
        /// </summary>
        Dictionary<string, List<AFPath>> _bulkLoadPathDict = new Dictionary<string, List<AFPath>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// enableAttributeLookup decides whether a path that ends on the bulk-loaded object yields
        /// that object's DefaultAttribute instead of the object itself.
        /// </summary>
        public AFBulkLoadItem(AFDatabase database, AFIdentity bulkLoadIdentity, bool enableAttributeLookup)
        {
            _database = database;
            _bulkLoadIdentity = bulkLoadIdentity;

            LookupAttributes = enableAttributeLookup;
        }

        /// <summary>
        /// Determine if the DefaultAttribute or Object should be returned from the result set provided by the GetObject method.
        /// </summary>
        bool LookupAttributes
        {
            get;
            set;
        }

        public void Add(AFPath path)
        {
            List<AFPath> currentList;

            if (!_bulkLoadPathDict.TryGetValue(path.BulkLoadPath, out currentList))
            {
                currentList = new List<AFPath>();
                _bulkLoadPathDict.Add(path.BulkLoadPath, currentList);
            }

            currentList.Add(path);
            _bulkLoadPathList.Add(path.BulkLoadPath);

            if (path.BulkLoadDepth > _maxDepth)
            {
                _maxDepth = path.BulkLoadDepth;
            }
            _pathList.Add(path);
        }

        /// <summary>
        /// relativeFrom is used only when reporting not-found errors. With any identity other than
        /// Element or EventFrame, headerDict stays null and nothing is added to results.
        /// </summary>
        public void GetObjects<T>(AFKeyedResults<string, T> results, AFObject relativeFrom)
            where T : AFObject, IAFNamedObject
        {
            if (_bulkLoadPathList == null)
            {
                return;
            }

            AFKeyedPathHeaderCollection headerDict = null;
            AFNamedCollectionList<AFElement> elementList = null;
            AFNamedCollectionList<AFEventFrame> eventFrameList = null;

            if (_bulkLoadIdentity == AFIdentity.Element)
            {
                dcElementPathHeader[] headerArray;
                using (AFSerialProxy proxy = _database.GetProxy(false))
                {
                    // Only the element query passes a query date from AFVersion; the event frame
                    // query below does not.
                    headerArray = proxy.GetElementHeadersByPath(_database.ID, _maxDepth, _bulkLoadPathList.ToArray(), AFVersion.GetQueryDate(_database));
                }

                // The header collection keeps only the first header for each path, ignoring case,
                // so a repeated path from the server is dropped.
                headerDict = new AFKeyedPathHeaderCollection(headerArray);

                elementList = new AFNamedCollectionList<AFElement>(AFIdentity.Element, AFCollectionType.Default, _database, headerArray);

                // Elements are loaded as a batch only when attribute lookup is on, before
                // DefaultAttribute is read further down.
                if (LookupAttributes)
                {
                    AFElement.LoadElements(elementList);
                }

                // Check if full results
                if (headerArray != null && headerArray.Length != _bulkLoadPathList.Count)
                {
                    // A count mismatch means some bulk paths got no header, so each AFPath whose
                    // BulkLoadPath is absent is reported as not found; when the counts match, this
                    // scan is skipped.
                    foreach (AFPath path in _pathList)
                    {
                        if (!headerDict.Contains(path.BulkLoadPath))
                        {
                            path.AddPathNotFoundError(results, relativeFrom);
                        }
                    }
                }
            }
            else if (_bulkLoadIdentity == AFIdentity.EventFrame)
            {
                dcEventFramePathHeader[] headerArray;
                using (AFSerialProxy proxy = _database.GetProxy(false))
                {
                    headerArray = proxy.GetEventFrameHeadersByPath(_database.ID, _maxDepth, _bulkLoadPathList.ToArray());
                }

                headerDict = new AFKeyedPathHeaderCollection(headerArray);

                eventFrameList = new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame, AFCollectionType.Default, _database, headerArray);
                if (LookupAttributes)
                {
                    AFEventFrame.LoadEventFrames(eventFrameList);
                }

                // Check if full results
                if (headerArray != null && headerArray.Length != _bulkLoadPathList.Count)
                {
                    foreach (AFPath path in _pathList)
                    {
                        if (!headerDict.Contains(path.BulkLoadPath))
                        {
                            path.AddPathNotFoundError(results, relativeFrom);
                        }
                    }
                }
            }

            if (headerDict != null)
            {
                foreach (IdcPathHeader header in headerDict)
                {
                    List<AFPath> pathList;

                    // The lookup ignores case, so a header path that differs from the request only
                    // in case still finds its AFPaths.
                    if (_bulkLoadPathDict.TryGetValue(header.Path, out pathList))
                    {
                        AFBaseElement item = null;
                        if (elementList != null)
                        {
                            // The item comes from the list built from the same header array,
                            // indexed by the header's UniqueID.
                            item = elementList[header.UniqueID];
                        }
                        else if (eventFrameList != null)
                        {
                            item = eventFrameList[header.UniqueID];
                        }

                        foreach (AFPath path in pathList)
                        {
                            T obj = default(T);
                            if (item != null)
                            {
                                // Later resolution of this path starts from the loaded item.
                                path.RelativeFrom = item;

                                // When PathTokenIndex is positive, the remainder is resolved
                                // through FindObject from the item; if the result is not a T but
                                // is an AFBaseElement, its DefaultAttribute is tried instead.
                                if (path.PathTokenIndex > 0)
                                {
                                    path.TokensRemoveRange();

                                    AFObject partialItem = AFPath.FindObject(path, null, AFExcludedOption.UseGlobalSetting);
                                    obj = partialItem as T;

                                    if (obj == null)
                                    {
                                        AFBaseElement itemBase = partialItem as AFBaseElement;
                                        if (itemBase != null)
                                        {
                                            obj = itemBase.DefaultAttribute as T;
                                        }
                                    }
                                }
                                else if (LookupAttributes)
                                {
                                    obj = item.DefaultAttribute as T;
                                }
                                else
                                {
                                    obj = item as T;
                                }
                            }

                            // A null obj can come from a missing item, a type that is not T, or a
                            // missing default attribute; in every case this AFPath gets exactly
                            // one result or one error.
                            if (obj != null)
                            {
                                results.AddResult(path.Path, obj);
                            }
                            else
                            {
                                path.AddPathNotFoundError(results, relativeFrom);
                            }
                        }
                    }
                }
            }

            return;
        }
    }
    #endregion

}
