/*
 * Parses AF path strings into a list of typed path parts, then resolves those parts one at a time
 * against PI servers, PI systems, databases and their child collections. ParseObjectPath walks the
 * string with NextPathPart, which peels off one segment and any bracket filter, and fills
 * PathParts. ResolveObjectPath and ResolveSubObjectPath then consume PathParts from the front and
 * move RelativeFrom to each object they match, so resolution uses up a parsed path.
 * FindObjectsByPath drives this for many paths at once: it defers plain element and event-frame
 * chains to per-database bulk loaders and batches dynamic PI point attributes into one point
 * lookup. It records each miss or failure as a keyed error rather than throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.ServiceModel;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF;
using OSIsoft.PI.Net;


namespace OSIsoft.AF.Support
{
////------------------------------------------------------------------------------

internal class AFParsedPath
{
    /// <summary>
    /// The path string as given, with null turned into an empty string by the constructor and never
    /// trimmed; error messages and the dynamic-attribute checks read this text, not the trimmed
    /// copy that parsing consumes.
    /// </summary>
    public string Path { get; private set; }

    /// <summary>
    /// Fixed at construction, either from the caller or from the version query date of the relative
    /// object; ResolveSubObjectPath uses it for ID lookups and to reopen a matched database at the
    /// same date.
    /// </summary>
    public AFTime QueryDate { get; private set; }

    /// <summary>
    /// Starts as the object passed to the constructor and is moved forward each time resolution
    /// matches a part. After a failed resolution it therefore points at the last object reached,
    /// which the not-found error attaches as context.
    /// </summary>
    public AFObject RelativeFrom { get; set; }

    /// <summary>
    /// Filled only by the bulk branch of ResolveObjectPath: a backslash-joined, database-relative
    /// chain of element or event-frame names. Null or empty means the path was resolved, or failed,
    /// directly and must not be queued for bulk loading.
    /// </summary>
    public string BulkLoadPath { get; set; }

    /// <summary>
    /// Identity shared by every name folded into BulkLoadPath, Element(s) or EventFrame(s);
    /// FindObjectsByPath uses it to pick the element or the event-frame loader.
    /// </summary>
    public AFIdentity BulkLoadIdentity { get; set; }

    /// <summary>
    /// Count of names in BulkLoadPath, including the levels of the relative object's own path that
    /// were prefixed to it.
    /// </summary>
    public int BulkLoadDepth { get; set; }

    /// <summary>
    /// After bulk preparation, the index in PathParts of the first part not folded into
    /// BulkLoadPath, or -1 when every remaining part was folded in; element and event-frame queries
    /// only queue paths with -1.
    /// </summary>
    public int PathPartIndex { get; set; }

    /// <summary>
    /// Ordered path segments. Resolution removes parts from the front as it matches them, so after
    /// a miss the first entry is the part that could not be found.
    /// </summary>
    public List<AFParsedPathPart> PathParts { get; private set; }

    // //------------------------------------------------------------------------------

    //<summary>
    //Searches one or more subobjects for the specified object given a paths for the objects.  Throws
    //an exception if any of the objects cannot be found.
    //</summary>
    //<param name="paths">Object path names to find.</param>
    //<param name="relativeFrom">The object from which to start the search.  Set this to null to declare the path as absolute.</param>
    //<returns>The objects that were found.</returns>
    public static AFKeyedResults<string, T> FindObjectsByPath<T>(
        IEnumerable<string> paths,
        AFObject relativeFrom,
        bool disableBulkLoad = false
    ) where T : AFObject, IAFNamedObject
    {
        // The relative object is checked only when one is given; a null relativeFrom makes every
        // path in the batch absolute.
        if (relativeFrom != null)
            AF.AFObject.CheckNullOrDeleted("relativeFrom", relativeFrom);

        if (paths == null) // Note: relativeFrom could be null so can't do AFArgument.RequiredPathCollection(...)
            throw new ArgumentNullException("paths");

        // Determine if we should bulk load
        bool bulkLoadObjects = false;
        bool bulkLoadElementHierarchy = false;
        bool bulkLoadAttributeHierarchy = false;
        AFIdentity bulkLoadIdentity = AFIdentity.Unknown;

        // Bulk loading depends on the requested type alone: elements and event frames use the
        // element hierarchy, attributes use the attribute hierarchy, and any other type, or
        // disableBulkLoad, resolves each path one by one.
        Type queryType = typeof(T);
        if (queryType == typeof(AFElement))
        {
            // Query for AFElement objects without knowing the class
            bulkLoadObjects = true;
            bulkLoadElementHierarchy = true;
            bulkLoadIdentity = AFIdentity.Element;
        }
        else if (queryType == typeof(AFEventFrame))
        {
            // Query for AFEventFrame objects without knowing the class
            bulkLoadObjects = true;
            bulkLoadElementHierarchy = true;
            bulkLoadIdentity = AFIdentity.EventFrame;
        }
        else if (queryType == typeof(AFAttribute))
        {
            // Query for AFAttribute objects without knowing the class
            bulkLoadObjects = true;
            bulkLoadElementHierarchy = false;
            bulkLoadAttributeHierarchy = true;
            bulkLoadIdentity = AFIdentity.Attribute;
        }

        if (disableBulkLoad)
            bulkLoadObjects = false;

        // Results and errors are keyed by the input path string, with null turned into an empty
        // string, so the caller can match each outcome to the path it passed.
        AFKeyedResults<string, T> allResults = new AFKeyedResults<string, T>();

        // Loop thru the paths while processing objects that are not bulk loaded
        Dictionary<AFDatabase, List<AFParsedPath>> bulkLoadingItems = null;
        // Created only when bulk loading is on. It groups deferred parsed paths by the database
        // they are relative to, so each database gets one loader pass for all of its paths.
        if (bulkLoadObjects)
            bulkLoadingItems = new Dictionary<AFDatabase, List<AFParsedPath>>();

        // Passed by reference into every ResolveObjectPath call in the loop, so the relative
        // object's database path and depth are computed on the first bulk-eligible path and reused
        // for the rest of the batch, which all share the same relativeFrom.
        string currentParentPath = null;
        int currentParentPathDepth = 0;

        // Set relativeFrom to the appropriate default so that paths like '>Temperature' can be processed correctly
        AFDatabase defaultRelativeFrom = (relativeFrom != null) ? relativeFrom.MyDatabase : null;

        // Create lists for any PI Point attributes that we might find
        List<string> nestedPIPointPaths = null;
        // The three lists grow together, one entry per dynamic PI point path. Index i in each
        // refers to the same input: the split point path sent to the lookup, the original path
        // used as the result key, and the normalized path used as the attribute's name.
        List<string> originalPIPointPaths = null;
        List<string> normalizedPIPointPaths = null;

        foreach (string path in paths)
        {
            AFParsedPath parsedPath = null;
            try
            {
                // For attribute queries the parser is allowed to accept dynamic attributes; for
                // element and event-frame queries it is told to prefer elements when a bare name
                // could be either.
                bool preferAttribute = bulkLoadAttributeHierarchy;
                bool preferElement = bulkLoadElementHierarchy;
                parsedPath = ParseObjectPath(path, relativeFrom, null, preferAttribute, preferElement);
                // With bulk loading on, a null return means either not found or prepared for bulk
                // loading; only a non-empty BulkLoadPath marks the second case.
                AFObject obj = ResolveObjectPath(parsedPath, bulkLoadObjects, ref currentParentPath, ref currentParentPathDepth);
                if (bulkLoadObjects && obj == null)
                {
                    // Attribute queries defer any prepared path, because the parts after the
                    // element chain stay in PathParts from PathPartIndex on. Element and
                    // event-frame queries defer only when the whole path folded into the bulk
                    // path, so that PathPartIndex is -1.
                    if (bulkLoadIdentity == AFIdentity.Attribute || parsedPath.PathPartIndex < 0)
                    {
                        if (!string.IsNullOrEmpty(parsedPath.BulkLoadPath))
                        {
                            // ResolveObjectPath sets RelativeFrom to the database whenever it
                            // fills BulkLoadPath, so this cast yields the grouping key.
                            AFDatabase bulkLoadDatabase = parsedPath.RelativeFrom as AFDatabase;
                            List<AFParsedPath> bulkLoadParents;
                            if (!bulkLoadingItems.TryGetValue(bulkLoadDatabase, out bulkLoadParents))
                            {
                                bulkLoadParents = new List<AFParsedPath>();
                                bulkLoadingItems.Add(bulkLoadDatabase, bulkLoadParents);
                            }

                            bulkLoadParents.Add(parsedPath);
                            // Deferred paths skip the per-path result handling below and get their
                            // result or error during the bulk loading pass at the end.
                            continue;
                        }
                    }
                }

                bool foundDynamicPIPointAttribute = false;
                if (bulkLoadIdentity == AFIdentity.Attribute)
                {
                    // When an attribute was requested but the path ended on an element or event
                    // frame, that object's default attribute is returned in its place; when it has
                    // none the cast yields null and a not-found error follows.
                    AFBaseElement baseElement = obj as AFBaseElement;
                    if (baseElement != null)
                    {
                        obj = baseElement.DefaultAttribute as T;
                    }
                    else if (obj == null && bulkLoadAttributeHierarchy && !string.IsNullOrEmpty(path))
                    {
                        // Failures while recognizing dynamic attributes are swallowed; the path
                        // then ends with a not-found error rather than an exception.
                        try
                        {
                            string normalizedPath = path;
                            // The check may rewrite normalizedPath through ref. The rewritten form
                            // becomes the attribute name, while its split form is what the batched
                            // point lookup searches for.
                            if (AFAttribute.LooksLikeDynamicPIPointAttribute(ref normalizedPath, relativeFrom))
                            {
                                foundDynamicPIPointAttribute = true;

                                if (nestedPIPointPaths == null)
                                {
                                    nestedPIPointPaths = new List<string>();
                                    originalPIPointPaths = new List<string>();
                                    normalizedPIPointPaths = new List<string>();
                                }

                                nestedPIPointPaths.Add(AFPlugIn.SplitDynamicPIPointPath(normalizedPath));
                                originalPIPointPaths.Add(path);
                                normalizedPIPointPaths.Add(normalizedPath);
                            }
                            else if (AFAttribute.LooksLikeDynamicAttribute(path, false))
                            {
                                // A path that looks like a dynamic attribute but not like a PI
                                // point attribute becomes a new standalone attribute tied to the
                                // relative object's database, or to none for absolute paths.
                                obj = new AFAttribute(defaultRelativeFrom, path);
                            }
                        }
                        catch
                        {
                            obj = null;
                        }
                    }
                }

                // Dynamic PI point paths get their result only after the batched point lookup
                // below, so they are skipped here.
                if (!foundDynamicPIPointAttribute)
                {
                    // A failed cast, which includes an object resolved to the wrong type, is
                    // reported through the parsed path, so the error names the first part left
                    // unmatched.
                    T casted = obj as T;
                    if (casted != null)
                        allResults.AddResult(AFObject.NonNullString(path), casted);
                    else
                        parsedPath.AddPathNotFoundError<T>(allResults, relativeFrom);
                }
            }
            catch (Exception ex)
            {
                // Errors are tied to the parse's current relative object when parsing got far
                // enough to create one, so a communication failure can also be recorded against
                // its PI system.
                AFObject exFrom = null;
                if (parsedPath != null)
                    exFrom = parsedPath.RelativeFrom;
                AddError<T>(allResults, exFrom, AFObject.NonNullString(path), ex);
            }
        }

        // Process any PI Point attributes
        if (nestedPIPointPaths != null)
        {
            // One lookup serves all collected point paths; its results and its errors are both
            // keyed by the split point path.
            var points = PIPoint.FindPIPointsByPath(nestedPIPointPaths);
            
            var allPoints = points.Results;

            var allErrors = points.Errors;

            // Each collected path ends in one outcome: a new attribute wrapping the found point,
            // the lookup's own error for that path, or a not-found error typed "PIPoint" when the
            // lookup returned a null point or no entry at all.
            for (int i = 0; i < normalizedPIPointPaths.Count; ++i)
            {
                string originalPath = originalPIPointPaths[i];
                string normalizedPath = nestedPIPointPaths[i];

                PIPoint point = null;
                if (allPoints.TryGetValue(normalizedPath, out point))
                {
                    if (point != null)
                    {
                        string attributeName = point.Name;
                        string normalizedName = normalizedPIPointPaths[i];
                        // The attribute gets a fresh Guid here, so asking twice for the same point
                        // path yields attributes with different IDs.
                        allResults.AddResult(originalPath, new AFAttribute(defaultRelativeFrom, Guid.NewGuid(), attributeName, normalizedName, point) as T);
                    }
                    else
                    {
                        AddPathNotFoundError<T>(allResults, relativeFrom, originalPath, type: "PIPoint");
                    }
                }
                else
                {
                    Exception ex;
                    if (allErrors.TryGetValue(normalizedPath, out ex))
                    {
                        AddError<T>(allResults, null, originalPath, ex);
                    }
                    else
                    {
                        AddPathNotFoundError<T>(allResults, relativeFrom, originalPath, type: "PIPoint");
                    }
                }
            }

            // Server-level errors from the point lookup are copied into the results so callers see
            // connection problems next to the per-path errors.
            if (points.PIServerErrors.Count > 0)
            {
                foreach (var kv in points.PIServerErrors)
                {
                    allResults.AddPIServerError(kv.Key, kv.Value);
                }
            }
        }

        // Return the objects we found so far.
        if (bulkLoadingItems == null)
            return allResults;

        // Process bulk loaded items
        foreach (var kv in bulkLoadingItems)
        {
            // At most one element loader and one event-frame loader are built per database, each
            // on first need, and every matching deferred path is added to it.
            AFDatabase bulkLoadDatabase = kv.Key;
            AFBulkLoadItem elementLoader = null;
            AFBulkLoadItem eventFrameLoader = null;
            foreach (AFParsedPath para in kv.Value)
            {
                // Event-frame chains are loaded only for event-frame or attribute queries, element
                // chains only for element or attribute queries. A chain of the other kind, such as
                // an event-frame path in an element query, gets a not-found error naming its first
                // part.
                if ((para.BulkLoadIdentity == AFIdentity.EventFrame || para.BulkLoadIdentity == AFIdentity.EventFrames) &&
                    (bulkLoadIdentity == AFIdentity.EventFrame || bulkLoadIdentity == AFIdentity.Attribute))
                {
                    if (eventFrameLoader == null)
                        eventFrameLoader = new AFBulkLoadItem(bulkLoadDatabase, AFIdentity.EventFrame, bulkLoadAttributeHierarchy);
                    eventFrameLoader.Add(para);
                    continue;
                }

                if ((para.BulkLoadIdentity == AFIdentity.Element || para.BulkLoadIdentity == AFIdentity.Elements) &&
                     (bulkLoadIdentity == AFIdentity.Element || bulkLoadIdentity == AFIdentity.Attribute))
                {
                    if (elementLoader == null)
                        elementLoader = new AFBulkLoadItem(bulkLoadDatabase, AFIdentity.Element, bulkLoadAttributeHierarchy);
                    elementLoader.Add(para);
                    continue;
                }

                para.AddPathNotFoundError<T>(allResults, relativeFrom);
            }

            // Loaders run only after all deferred paths for the database are collected; each one
            // adds its own results and errors to allResults using the original path keys.
            if (elementLoader != null)
                elementLoader.GetObjects<T>(allResults, relativeFrom);

            if (eventFrameLoader != null)
                eventFrameLoader.GetObjects<T>(allResults, relativeFrom);
        }

        return allResults;
    }

    //<summary>
    //Validates the path against PI conventions as opposed to AF conventions.
    //Follows the resolution method of just accepting best match without checking ambiuguity.
    //</summary>
    //<param name="path"></param>
    //<param name="relativeFrom"></param>
    //<param name="queryDate"></param>
    //<returns></returns>
    public static AFParsedPath ParseObjectPath(
        string path,
        AFObject relativeFrom,
        AFTime? queryDate = null,
        bool allowDynamicAttribute = false,
        bool elementIsPreferred = false)
    {
        // Path keeps the untrimmed string; parsing works on nextPath, the copy returned by
        // TrimString, which shrinks as each segment is consumed.
        AFParsedPath parsedPath = new AFParsedPath(path, relativeFrom, queryDate);

        // Remove any uneccessary whitespace
        string nextPath = AFSupport.TrimString(path);

        // Support relativeFrom == null or nextPath == null
        if (string.IsNullOrEmpty(nextPath))
        {
            // An empty path means the relative object itself and is recorded as one "." part
            // carrying its identity; with no relative object there is nothing to refer to, so it
            // is invalid.
            if (relativeFrom == null)
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, path), "path");

            AFParsedPathPart pathPart = new AFParsedPathPart();
            pathPart.Identity = relativeFrom.Identity;
            pathPart.Name = ".";
            parsedPath.PathParts.Add(pathPart);
            return parsedPath;
        }

        // Support invalid end path
        if (nextPath.EndsWith("\\", StringComparison.OrdinalIgnoreCase) || nextPath.EndsWith("|", StringComparison.OrdinalIgnoreCase))
        {
            // A trailing "\" or "|" would leave an empty last segment, so such paths are rejected
            // before any parsing.
            throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, path), "path");
        }

        // Parse the path
        try
        {
            // identity holds the identity of the last part added and drives the keyword checks in
            // the loop; nextDefaultIdentity is the type given to the next segment when that
            // segment names none.
            AFIdentity identity = AFIdentity.Unknown;
            AFIdentity nextDefaultIdentity = AFIdentity.Unknown;

            // Support PI servers path
            if (nextPath.StartsWith("\\\\PIServers[", StringComparison.OrdinalIgnoreCase))
            {
                AFParsedPathPart pathPart = new AFParsedPathPart();
                // The two leading backslashes are dropped and the first segment must parse as a
                // PIServers part, as in "\\PIServers[name]"; any other identity makes the path
                // invalid. A path of just the server part ends here.
                nextPath = NextPathPart(nextPath.Substring("\\\\".Length), relativeFrom, false, AFIdentity.PIServers, out pathPart, out nextDefaultIdentity);
                if (pathPart.Identity != AFIdentity.PIServers)
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, path), "path");
                parsedPath.PathParts.Add(pathPart);
                if (string.IsNullOrEmpty(nextPath))
                    return parsedPath;
               identity = pathPart.Identity;
               // Segments after a PI server default to the identity a server holds, which
               // NextDefaultChildIdentity gives as Attributes.
               nextDefaultIdentity = NextDefaultChildIdentity(AFIdentity.PIServer, relativeFrom);
            }

            // The PI point test runs on the original path and may rewrite it through ref. A match
            // returns with no parts, which ResolveObjectPath reports as nothing found and
            // FindObjectsByPath then treats as a dynamic PI point attribute.
            if (allowDynamicAttribute && AFAttribute.LooksLikeDynamicPIPointAttribute(ref path, relativeFrom))
            {
                parsedPath.PathParts.Clear();
                return parsedPath;
            }

            // Support Systems path
            if (nextPath.StartsWith("\\\\.\\", StringComparison.OrdinalIgnoreCase))
            {
                // "\\.\" names the current PI system through a "." Systems part; the segment after
                // it defaults to Databases.
                AFParsedPathPart pathPart = new AFParsedPathPart();
                pathPart.Identity = AFIdentity.Systems;
                pathPart.Name = ".";
                nextPath = nextPath.Substring("\\\\.\\".Length);
                parsedPath.PathParts.Add(pathPart);
                identity = pathPart.Identity;
                nextDefaultIdentity = AFIdentity.Databases;
            }
            else if (nextPath.StartsWith("\\\\", StringComparison.OrdinalIgnoreCase))
            {
                AFParsedPathPart pathPart = new AFParsedPathPart();
                // "\\name" must parse as a Systems part naming the PI system; the text after the
                // first separator remains, and a path with only the system part ends here.
                nextPath = NextPathPart(nextPath.Substring("\\\\".Length), relativeFrom, false, AFIdentity.Systems, out pathPart, out nextDefaultIdentity);
                if (pathPart.Identity != AFIdentity.Systems)
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, path), "path");
                parsedPath.PathParts.Add(pathPart);
                if (string.IsNullOrEmpty(nextPath))
                    return parsedPath;
               identity = pathPart.Identity;
            }
            else if (relativeFrom != null && relativeFrom.PISystem != null)
            {
                // Do nothing
            }
            else if (allowDynamicAttribute && AFAttribute.LooksLikeDynamicAttribute(path, false))
            {
                // A dynamic attribute match is accepted here only when the path is neither
                // absolute nor relative to an object on a PI system; it returns with no parts,
                // like the PI point case.
                parsedPath.PathParts.Clear();
                return parsedPath;
            }

            // Support UOM Database path
            if (nextPath.StartsWith(AFIdentity.UOMDatabase.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                // A segment starting with the UOM database identity name is parsed as the UOM
                // database part; the prefix test is case-insensitive and runs after any system
                // part.
                AFParsedPathPart pathPart = new AFParsedPathPart();
                nextPath = NextPathPart(nextPath, relativeFrom, false, AFIdentity.UOMDatabase, out pathPart, out nextDefaultIdentity);
                if (pathPart.Identity != AFIdentity.UOMDatabase)
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, path), "path");
                parsedPath.PathParts.Add(pathPart);
                if (string.IsNullOrEmpty(nextPath))
                    return parsedPath;
               identity = pathPart.Identity;
            }

            // Support relative object
            if (nextPath.StartsWith("\\", StringComparison.OrdinalIgnoreCase))
            {
                // A leading "\" is relative to the root of the relative object's database. For any
                // object inside a database other than the database itself, a "." Databases part is
                // added so resolution climbs back to that database; objects inside a UOM database
                // get a "." UOMDatabase part instead.
                nextPath = nextPath.Substring("\\".Length);
                bool addCurrentRoot = false;
                if (relativeFrom != null)
                {
                    AFDatabase objectDatabase = relativeFrom.MyDatabase;
                    if (objectDatabase != null && objectDatabase.PISystem != null)
                    {
                        // Override identity in case for AFAttribute where default child is Attribute
                        if (relativeFrom is AFDatabase == false)
                        {
                            addCurrentRoot = true;
                            AFParsedPathPart rootPathPart = new AFParsedPathPart();
                            rootPathPart.Identity = AFIdentity.Databases;
                            rootPathPart.Name = ".";
                            parsedPath.PathParts.Add(rootPathPart);
                            identity = rootPathPart.Identity;
                        }

                        nextDefaultIdentity = NextDefaultChildIdentity(AFIdentity.Database, relativeFrom);
                    }
                    else
                    {
                        UOMDatabase objectUOMDatabase = relativeFrom.MyUOMDatabase;
                        if (objectUOMDatabase != null && objectUOMDatabase.PISystem != null)
                        {
                            // Override identity in case for AFAttribute where default child is Attribute
                            if (relativeFrom is UOMDatabase == false)
                            {
                                addCurrentRoot = true;
                                AFParsedPathPart rootPathPart = new AFParsedPathPart();
                                rootPathPart.Identity = AFIdentity.UOMDatabase;
                                rootPathPart.Name = ".";
                                parsedPath.PathParts.Add(rootPathPart);
                                identity = rootPathPart.Identity;
                            }

                            nextDefaultIdentity = NextDefaultChildIdentity(AFIdentity.UOMDatabase, relativeFrom);
                        }
                    }
                    // "\." from an object inside a database stops at the inserted root part, which
                    // resolves to that database.
                    if (addCurrentRoot && nextPath == ".")
                        return parsedPath;
                }
            }

            // Support Databases path if required
            if (nextDefaultIdentity == AFIdentity.Databases)
            {
                // Reached only after a system part, whose children default to Databases: the first
                // segment names the database. For example "\\Server1\Plant\Pump" yields a Systems
                // part, a Databases part named Plant, and leaves "Pump" for the loop.
                AFParsedPathPart pathPart = new AFParsedPathPart();
                nextPath = NextPathPart(nextPath, relativeFrom, false, AFIdentity.Databases, out pathPart, out nextDefaultIdentity);
                parsedPath.PathParts.Add(pathPart);

                // Validate
                if (string.IsNullOrEmpty(nextPath))
                    return parsedPath;
               identity = pathPart.Identity;
            }

            // "..\" needs a relative object. From an attribute it becomes two BaseElements parts,
            // "." and "..": resolution first steps to the owning element, then to its parent.
            // relativeFrom moves to the element so later defaults come from it.
            if (nextPath.StartsWith("..\\", StringComparison.OrdinalIgnoreCase))
            {
                if (relativeFrom == null)
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, path), "path");

                if (relativeFrom.Identity == AFIdentity.Attribute)
                {
                    AFParsedPathPart pathPart;

                    // AFElement
                    pathPart = new AFParsedPathPart();
                    pathPart.Identity = AFIdentity.BaseElements;
                    pathPart.Name = ".";
                    parsedPath.PathParts.Add(pathPart);

                    pathPart = new AFParsedPathPart();
                    pathPart.Identity = AFIdentity.BaseElements;
                    pathPart.Name = "..";
                    nextPath = nextPath.Substring("..\\".Length);
                    parsedPath.PathParts.Add(pathPart);

                    // Update defaults
                    nextDefaultIdentity = AFIdentity.Elements;

                    // Move relative
                    AFAttribute attribute = relativeFrom as AFAttribute;
                    if (!object.ReferenceEquals(attribute, null))
                    {
                        relativeFrom = attribute.Element;
                    }
                }
                else if (relativeFrom.Identity == AFIdentity.AttributeTemplate)
                {
                    AFParsedPathPart pathPart;

                    //Element Template
                    pathPart = new AFParsedPathPart();
                    pathPart.Identity = AFIdentity.ElementTemplates;
                    pathPart.Name = ".";
                    parsedPath.PathParts.Add(pathPart);

                    pathPart = new AFParsedPathPart();
                    pathPart.Identity = AFIdentity.Databases;
                    pathPart.Name = "..";
                    nextPath = nextPath.Substring("..\\".Length);
                    parsedPath.PathParts.Add(pathPart);

                    // Update defaults
                    nextDefaultIdentity = AFIdentity.ElementTemplates;

                    // Move relative
                    AFAttributeTemplate att = relativeFrom as AFAttributeTemplate;
                    if (!object.ReferenceEquals(att, null))
                    {
                        relativeFrom = att.ElementTemplate;
                    }
                }
            }

            // "." alone refers to the relative object itself and ends the parse with one part of
            // its identity.
            if (nextPath == ".")
            {
                if (relativeFrom == null)
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, path), "path");

                AFParsedPathPart pathPart = new AFParsedPathPart();
                pathPart.Identity = relativeFrom.Identity;
                pathPart.Name = ".";
                parsedPath.PathParts.Add(pathPart);
                return parsedPath;
            }
            else if (nextPath.StartsWith(".\\", StringComparison.OrdinalIgnoreCase))
            {
                if (relativeFrom == null)
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, path), "path");

                // ".\" takes its default from the relative object's identity. ".\DataReference"
                // skips the rewriting below and is left for the loop, which turns that name into
                // the attribute's data reference part.
                nextDefaultIdentity = relativeFrom.Identity;

                // Support DataReference on attributes that where a '.' is not used to denote the defferent levels 
                //    Ex.: ".\Attributes[Tag1]\|DataReference"
                if (!nextPath.StartsWith(".\\" + AFIdentity.DataReference.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    // From an attribute, ".\" means the owning element: a "." BaseElements part is
                    // added, the prefix is consumed, and relativeFrom moves to the element. With
                    // an attribute on an element, for example, the next segment then defaults to
                    // Elements.
                    if (nextDefaultIdentity == AFIdentity.Attribute)
                    {
                        // AFElement
                        AFParsedPathPart pathPart = new AFParsedPathPart();
                        pathPart.Identity = AFIdentity.BaseElements;
                        pathPart.Name = ".";
                        nextPath = nextPath.Substring(".\\".Length);
                        parsedPath.PathParts.Add(pathPart);

                        // Update defaults
                        nextDefaultIdentity = NextDefaultChildIdentity(nextDefaultIdentity, relativeFrom);

                        // Move relative
                        AFAttribute attribute = relativeFrom as AFAttribute;
                        if (!object.ReferenceEquals(attribute, null))
                        {
                            relativeFrom = attribute.Element;
                        }
                    }
                    else if (nextDefaultIdentity == AFIdentity.AttributeTemplate)
                    {
                        // ElementTemplate
                        AFParsedPathPart pathPart = new AFParsedPathPart();
                        // From an attribute template, ".\" means the owning element template; the
                        // next segment defaults to that template's child identity.
                        pathPart.Identity = AFIdentity.ElementTemplates;
                        pathPart.Name = ".";
                        nextPath = nextPath.Substring(".\\".Length);
                        parsedPath.PathParts.Add(pathPart);

                        // Update defaults
                        nextDefaultIdentity = NextDefaultChildIdentity(pathPart.Identity, relativeFrom);

                        // Move relative
                        AFAttributeTemplate att = relativeFrom as AFAttributeTemplate;
                        if (!object.ReferenceEquals(att, null))
                        {
                            relativeFrom = att.ElementTemplate;
                        }
                    }
                    else if ((nextDefaultIdentity == AFIdentity.NotificationContact || nextDefaultIdentity == AFIdentity.NotificationContent) &&
                             !nextPath.StartsWith(".\\" + AFIdentity.DeliveryChannel.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        // The delivery channel templated contact/content were incorrectly put in the AF SDK without a template in the path.  
                        // For backwards compatibility need to support this syntax where the tempaltes are added as attributes
                        AFParsedPathPart pathPart = new AFParsedPathPart();
                        // With a base element present, the "." part is typed Notification and
                        // relativeFrom moves to that element; otherwise the part is typed
                        // ElementTemplates and relativeFrom moves to the element template.
                        if (relativeFrom.MyBaseElement != null)
                        {
                            pathPart.Identity = AFIdentity.Notification;
                            relativeFrom = relativeFrom.MyBaseElement;
                        }
                        else
                        {
                            pathPart.Identity = AFIdentity.ElementTemplates;
                            relativeFrom = relativeFrom.MyElementTemplate;
                        }
                        pathPart.Name = ".";
                        nextPath = nextPath.Substring(".\\".Length);
                        parsedPath.PathParts.Add(pathPart);
                    }
                }
            }
            else if (nextPath.StartsWith(".|", StringComparison.OrdinalIgnoreCase))
            {
                // ".|" keeps its prefix for the loop: "." is parsed with the relative object's
                // identity, and the "|" after it makes the next segment default to attributes.
                if (relativeFrom == null)
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, path), "path");

                nextDefaultIdentity = relativeFrom.Identity;
            }

            // If it smells like an Attribute, look for an attribute.
            bool attributeIsPreferred = false;
            bool isTemplate = relativeFrom is AFElementTemplate;
            bool isAttributeTemplate = relativeFrom is AFAttributeTemplate;
            if (nextDefaultIdentity == AFIdentity.Unknown)
            {
                // Because && binds before ||, elementIsPreferred only blocks the element and
                // element template cases; an attribute or attribute template as the relative
                // object qualifies either way.
                if (!elementIsPreferred && (isTemplate || relativeFrom is AFBaseElement) ||
                    (isAttributeTemplate || relativeFrom is AFAttribute))
                {
                    if (path.IndexOf('[') < 0 || (path.IndexOf('\\') > 0 && path.IndexOf('[') > path.IndexOf('\\')))
                    {
                        attributeIsPreferred = true;
                        if (isTemplate ||
                            isAttributeTemplate)
                            nextDefaultIdentity = AFIdentity.AttributeTemplates;
                        else
                            nextDefaultIdentity = AFIdentity.Attributes;
                    }
                }
            }

            // Support default child where no type is specified
            if (nextDefaultIdentity == AFIdentity.Unknown)
            {
                // Otherwise an untyped first segment gets the relative object's usual child
                // collection, or Unknown when there is no relative object.
                nextDefaultIdentity = NextDefaultChildIdentity(relativeFrom);
            }

            // Parse the path parts
            while (!string.IsNullOrEmpty(nextPath))
            {
                // A "|" at the front of what remains, as in "|Temp", needs a relative object. It
                // adds a "." part for the owning element so later segments default to Attributes,
                // or for the owning element template so they default to AttributeTemplates.
                if (nextPath.StartsWith("|", StringComparison.OrdinalIgnoreCase))
                {
                    if (relativeFrom == null)
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, path), "path");

                    // Strip off leading '|'
                    nextPath = nextPath.Substring("|".Length);

                    // Override identity if specified using"|"
                    AFBaseElement baseElement = relativeFrom.MyBaseElement;
                    if (baseElement != null && baseElement.PISystem != null)
                    {
                        AFParsedPathPart pathPart = new AFParsedPathPart();
                        pathPart.Identity = AFIdentity.BaseElements;
                        pathPart.Name = ".";
                        parsedPath.PathParts.Add(pathPart);
                        identity = pathPart.Identity;
                        nextDefaultIdentity = AFIdentity.Attributes;
                    }
                    else
                    {
                        AFElementTemplate elementTemplate = relativeFrom.MyElementTemplate;
                        if (elementTemplate != null && elementTemplate.PISystem != null)
                        {
                            AFParsedPathPart pathPart = new AFParsedPathPart();
                            pathPart.Identity = AFIdentity.ElementTemplates;
                            pathPart.Name = ".";
                            parsedPath.PathParts.Add(pathPart);
                            identity = pathPart.Identity;
                            nextDefaultIdentity = AFIdentity.AttributeTemplates;
                        }
                    }
                }

                // Find the next path part
                AFParsedPathPart parsedPathPart = new AFParsedPathPart();
                // Each pass parses one segment, typed by the current default when it names no
                // type, and returns the default for the segment after it.
                nextPath = NextPathPart(nextPath, relativeFrom, false, nextDefaultIdentity, out parsedPathPart, out nextDefaultIdentity);

                // Emptiness and keyword checks apply only to plain name or ID segments; filtered
                // segments such as "[@Index=2]" are added as parsed.
                if (parsedPathPart.Mode == AFParsedPathMode.NameOrID)
                {
                    // Allow for DynamicPIPointAttribute
                    if (parsedPathPart.ID == Guid.Empty
                        && string.IsNullOrEmpty(parsedPathPart.Name))
                    {
                        // A segment with neither name nor ID, as from "Elements[]", is invalid
                        // unless the whole path can be a dynamic attribute, in which case parsing
                        // stops with no parts.
                        if (allowDynamicAttribute && AFAttribute.LooksLikeDynamicAttribute(parsedPath.Path, true))
                        {
                            parsedPath.PathParts.Clear();
                            break;
                        }
                        else
                        {
                            throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, path), "path");
                        }
                    }

                    //------------------------------------------------------------------------------
                    // Post Path Part evaluation based on the type of parsedPathPart and the previous identity
                    if (attributeIsPreferred == true)
                    {
                        // Only the first segment after the preference decision is marked;
                        // ResolveObjectPath uses the mark to retry under the default child
                        // identity when the attribute lookup fails.
                        if (parsedPathPart.Identity == AFIdentity.Attributes ||
                            parsedPathPart.Identity == AFIdentity.AttributeTemplates)
                            parsedPathPart.AttributeIsPreferred = true;
                    }

                    // Support Attributes: "|DataReference", "|Analysis" and "|AnalysisRule"
                    if (identity == AFIdentity.Attribute ||
                        identity == AFIdentity.Attributes ||
                        identity == AFIdentity.AttributeTemplate ||
                        identity == AFIdentity.AttributeTemplates)
                    {
                        // Under an attribute or attribute template, the exact, case-sensitive name
                        // "DataReference" selects the data reference rather than a child
                        // attribute; likewise "AnalysisRule" and "TimeRule" under analyses and
                        // "DeliveryChannel" under notification contacts.
                        if (string.Equals(parsedPathPart.Name, AFIdentity.DataReference.ToString(), StringComparison.Ordinal))
                        {
                            parsedPathPart.Identity = AFIdentity.DataReference;
                        }
                    }
                    else if (identity == AFIdentity.Analysis ||
                             identity == AFIdentity.Analyses ||
                             identity == AFIdentity.AnalysisTemplate ||
                             identity == AFIdentity.AnalysisTemplates)
                    {
                        if (string.Equals(parsedPathPart.Name, AFIdentity.AnalysisRule.ToString(), StringComparison.Ordinal))
                        {
                            parsedPathPart.Identity = AFIdentity.AnalysisRule;
                        }
                        else if (string.Equals(parsedPathPart.Name, AFIdentity.TimeRule.ToString(), StringComparison.Ordinal))
                        {
                            parsedPathPart.Identity = AFIdentity.TimeRule;
                        }
                    }
                    else if (identity == AFIdentity.NotificationContact ||
                             identity == AFIdentity.NotificationContacts ||
                             identity == AFIdentity.NotificationContactTemplate ||
                             identity == AFIdentity.NotificationContactTemplates)
                    {
                        if (string.Equals(parsedPathPart.Name, AFIdentity.DeliveryChannel.ToString(), StringComparison.Ordinal))
                        {
                            parsedPathPart.Identity = AFIdentity.DeliveryChannel;
                        }
                    }
                }

                //------------------------------------------------------------------------------
                parsedPath.PathParts.Add(parsedPathPart);
                // The identity of the part just added feeds the keyword checks for the next
                // segment, and the attribute preference is cleared so it applies to a single
                // segment only.
                identity = parsedPathPart.Identity;
                attributeIsPreferred = false;
            }
        }
        catch (Exception)
        {
            // Any parse failure, including brace mismatches, unknown identity names and malformed
            // IDs, becomes an empty part list when the whole path can be a dynamic attribute;
            // otherwise the original exception propagates.
            if (allowDynamicAttribute && AFAttribute.LooksLikeDynamicAttribute(parsedPath.Path, true))
            {
                parsedPath.PathParts.Clear();
            }
            else
            {
                throw;
            }
        }

        return parsedPath;
    }

    // //------------------------------------------------------------------------------

    //<summary>
    //Resolves the ParsedPath object.  
    //</summary>
    //<param name="parsedPath"></param>
    //<returns></returns>
    public static AFObject ResolveObjectPath(AFParsedPath parsedPath)
    {
        // Resolves without bulk loading and with a fresh parent-path cache, so a null result here
        // means a part was not found.
        string parentPath = null;
        int parentPathDepth = 0;
        return ResolveObjectPath(parsedPath, false, ref parentPath, ref parentPathDepth);
    }

    /// <summary>
    /// Resolves any leading server, system and database parts here, then hands the rest to
    /// ResolveSubObjectPath. Each matched part is removed and RelativeFrom advanced. With
    /// enableBulkLoad it may instead fill the bulk fields and return null without resolving
    /// further.
    /// </summary>
    private static AFObject ResolveObjectPath(AFParsedPath parsedPath, bool enableBulkLoad, ref string parentPath, ref int parentPathDepth)
    {
        // Validate
        if (parsedPath.PathParts == null || parsedPath.PathParts.Count == 0)
            return null;

        AFParsedPathPart pathPart = parsedPath.PathParts[0];

        //------------------------------------------------------------------------------

        // Find the PI Server if PI server was specified in the path
        if (pathPart.Identity == AFIdentity.PIServer ||
            pathPart.Identity == AFIdentity.PIServers)
        {
            // A PI server part is resolved first; the remaining parts are then resolved from that
            // server, and a path that named only the server returns it.
            PIServer piServer = PIServersGlobal.FindPIServerInCollection(pathPart, parsedPath.RelativeFrom, false);

            if (piServer == null)
                return null;

            // Set the relative collection
            parsedPath.PathParts.RemoveAt(0);
            parsedPath.RelativeFrom = piServer;
            if (parsedPath.PathParts.Count == 0)
                return piServer;

            // Get the next one
            pathPart = parsedPath.PathParts[0];
            parsedPath.RelativeFrom = piServer;
        }

        //------------------------------------------------------------------------------

        // Find the system if you can
        PISystem system = null;
        // A "." system part means the relative object's system, or the default system when there
        // is no relative object. Otherwise the search runs over the collection holding the
        // relative object's system, or over a new PISystems collection.
        if (pathPart.Identity == AFIdentity.System ||
            pathPart.Identity == AFIdentity.Systems)
        {
            if (pathPart.Mode == AFParsedPathMode.NameOrID &&
                pathPart.Name == ".")
            {
                // AFDataObject overrides the system
                system = (parsedPath.RelativeFrom != null) ? parsedPath.RelativeFrom.PISystem : PISystemsManager.DefaultPISystem;
            }
            else
            {
                PISystems systems;
                if ((parsedPath.RelativeFrom != null) && (parsedPath.RelativeFrom.PISystem != null))
                {
                    systems = new PISystems(parsedPath.RelativeFrom.PISystem.ParentCollection);
                }
                else
                {
                    systems = new PISystems();
                }

                switch (pathPart.Mode)
                {
                    case AFParsedPathMode.NameOrID:
                        // Name-or-ID order: "[.]" picks the collection's default system, a
                        // preferred name is tried first, then the ID, then a name that was not
                        // preferred. So "{id};Name" finds by ID and falls back to the name, while
                        // "Name;{id}" tries the name first.
                        if (pathPart.Name == "[.]")
                        {
                            system = systems.DefaultPISystem;
                        }
                        else if (pathPart.NameIsPreferred && !string.IsNullOrEmpty(pathPart.Name))
                        {
                            system = systems[pathPart.Name];
                        }
                        if (system == null)
                        {
                            Guid guid = Guid.Empty;
                            if (!guid.Equals(pathPart.ID))
                            {
                                system = systems[pathPart.ID];
                            }
                        }

                        if (system == null)
                        {
                            if (!pathPart.NameIsPreferred && !string.IsNullOrEmpty(pathPart.Name))
                            {
                                system = systems[pathPart.Name];
                            }
                        }
                        break;

                    case AFParsedPathMode.Index:
                        // The index is zero-based because the parser subtracts one, so
                        // "[@Index=1]" takes the first system; an index past the end finds
                        // nothing.
                        if (pathPart.Index < systems.Count)
                        {
                            system = systems[pathPart.Index];
                        }
                        break;

                    case AFParsedPathMode.Description:
                        // A description filter takes the first system whose description compares
                        // equal under StringCompare.
                        foreach (PISystem s in systems)
                        {
                            if (AFSupport.StringCompare(s.Description, pathPart.Name))
                            {
                                system = s;
                                break;
                            }
                        }
                        break;
                }

                if (system == null)
                    return null;
            }

            // Set the relative collection
            parsedPath.PathParts.RemoveAt(0);
            parsedPath.RelativeFrom = system;
            if (parsedPath.PathParts.Count == 0)
                return system;

            // Get the next one
            pathPart = parsedPath.PathParts[0];
        }
        else
        {
            // AFDataObject overrides the system
            system = (parsedPath.RelativeFrom != null) ? parsedPath.RelativeFrom.PISystem : PISystemsManager.DefaultPISystem;

            if (system == null)
            {
                // Attributes and PI servers may carry no system; in that case they fall back to
                // the default system.
                if (parsedPath.RelativeFrom is AFAttribute ||
                    parsedPath.RelativeFrom is PIServer)
                {
                    system = PISystemsManager.DefaultPISystem;
                }
            }
        }

        // From here on a system is required; without one the path is invalid rather than merely
        // not found.
        if (system == null)
            throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, parsedPath.Path), "path");

        // Find the database if you can
        AFDatabase database = null;
        // A UOM database part moves to the system's UOM database; a path ending there returns it,
        // and deeper paths need that database to exist.
        if (pathPart.Identity == AFIdentity.UOMDatabase)
        {
            parsedPath.PathParts.RemoveAt(0);
            parsedPath.RelativeFrom = system.UOMDatabase;
            if (parsedPath.PathParts.Count == 0)
                return system.UOMDatabase;

            pathPart = parsedPath.PathParts[0];
            if (system.UOMDatabase == null)
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, parsedPath.Path), "path");
        }
        else if (pathPart.Identity == NextDefaultChildIdentity(AFIdentity.UOMDatabase, parsedPath.RelativeFrom))
        {
            UOMDatabase uomDbContext = (parsedPath.RelativeFrom != null) ? parsedPath.RelativeFrom.MyUOMDatabase : null;
            if (uomDbContext == null)
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH, parsedPath.Path), "path");

            parsedPath.RelativeFrom = uomDbContext;
        }
        else if (pathPart.Identity == AFIdentity.Database ||
                 pathPart.Identity == AFIdentity.Databases)
        {
            // A database part is looked up in the system's database collection; a miss returns
            // null and leaves the part at the front for the error.
            database = system.Databases.FindItemInCollection(pathPart, parsedPath.RelativeFrom, false);

            if (database == null)
                return null;

            // Set the relative collection
            parsedPath.PathParts.RemoveAt(0);
            parsedPath.RelativeFrom = database;
            if (parsedPath.PathParts.Count == 0)
                return database;

            // Get the next one
            pathPart = parsedPath.PathParts[0];
        }
        else
        {
            // AFDataObject overrides the database
            database = (parsedPath.RelativeFrom != null) ? parsedPath.RelativeFrom.MyDatabase : system.DefaultDatabase;
        }

        //------------------------------------------------------------------------------
        // Bulk Loading Support
        if (enableBulkLoad &&
            pathPart.Mode == AFParsedPathMode.NameOrID &&
            database != null &&
            system != null &&
            system.SupportsFindObjectsByPath &&
            (pathPart.Identity == AFIdentity.Element ||
             pathPart.Identity == AFIdentity.Elements ||
             pathPart.Identity == AFIdentity.EventFrame ||
             pathPart.Identity == AFIdentity.EventFrames))
        {
            // Bulk preparation covers only chains of element or event-frame names on systems that
            // support path queries. It builds a database-relative path: if the relative object's
            // path is "Plant\Area" (depth 1 plus one backslash = 2) and the parts are Pump1 and
            // Motor, BulkLoadPath becomes "Plant\Area\Pump1\Motor" with depth 4.
            int pathDepth = 0;
            StringBuilder bulkLoadPath = new StringBuilder();

            // Absolute chains start at the database, so no parent path is prefixed.
            if (object.ReferenceEquals(parsedPath.RelativeFrom, null))
                parsedPath.RelativeFrom = database;

            if (parsedPath.RelativeFrom as AFDatabase == null)
            {
                // Calculate the parent path once
                if (parentPath == null)
                {
                    // Computed once through the ref parameters and reused for later paths in the
                    // same batch; the depth starts at 1 and adds one per backslash.
                    parentPath = parsedPath.RelativeFrom.GetPath(AFEncodeType.ShortName, database);
                    parentPathDepth = 1;
                    for (int i = 0; i < parentPath.Length; ++i)
                    {
                        if (parentPath[i].Equals('\\'))
                            parentPathDepth++;
                    }
                }
                bulkLoadPath.Append(parentPath);
                bulkLoadPath.Append(@"\");
                pathDepth = parentPathDepth;
            }

            AFIdentity bulkLoadIdentity = pathPart.Identity;
            int i2 = 0;
            // The chain stops at the first part of another identity, leaving i2 at its index, or
            // at the end of the list, where i2 becomes -1. A part with an ID, an empty name, ".",
            // ".." or "[.]" abandons bulk preparation and resolution goes on normally.
            do
            {
                // Only deal with the simple case
                if (pathPart.ID != Guid.Empty || string.IsNullOrEmpty(pathPart.Name) ||
                    pathPart.Name == "." || pathPart.Name == ".." || pathPart.Name == "[.]")
                {
                    bulkLoadPath = null;
                    break;
                }

                if (i2 > 0)
                    bulkLoadPath.Append(@"\");

                bulkLoadPath.Append(pathPart.Name);
                pathDepth++;

                i2++;
                if (i2 >= parsedPath.PathParts.Count)
                {
                    i2 = -1;
                    break;
                }
                pathPart = parsedPath.PathParts[i2];

            } while (pathPart.Identity == bulkLoadIdentity);

            if (!object.ReferenceEquals(bulkLoadPath, null))
            {
                // The parts stay in the list, RelativeFrom becomes the database, and null is
                // returned; the caller queues the path instead of treating null as not found.
                parsedPath.RelativeFrom = database;
                parsedPath.BulkLoadPath = bulkLoadPath.ToString();
                parsedPath.BulkLoadIdentity = bulkLoadIdentity;
                parsedPath.BulkLoadDepth = pathDepth;
                parsedPath.PathPartIndex = i2;
                return null;
            }
        }

        //------------------------------------------------------------------------------

        // Set the relative collection back to the default if it hasn't been set.
        if (parsedPath.RelativeFrom == null)
        {
            // A path that still has no relative object starts at the system for system-level
            // collections such as databases, libraries, plug-ins, UOM items, contact templates and
            // collectives, and at the database for every other identity.
            switch (pathPart.Identity)
            {
                case AFIdentity.System:
                case AFIdentity.Systems:
                case AFIdentity.UOMDatabase:
                case AFIdentity.UOM:
                case AFIdentity.UOMs:
                case AFIdentity.UOMBaseClass:
                case AFIdentity.UOMBaseClasses:
                case AFIdentity.UOMClass:
                case AFIdentity.UOMClasses:
                case AFIdentity.Database:
                case AFIdentity.Databases:
                case AFIdentity.Library:
                case AFIdentity.Libraries:
                case AFIdentity.NotificationContactTemplate:
                case AFIdentity.NotificationContactTemplates:
                case AFIdentity.PlugInAnalysisRule:
                case AFIdentity.PlugInsAnalysisRule:
                case AFIdentity.PlugInTimeRule:
                case AFIdentity.PlugInsTimeRule:
                case AFIdentity.PlugInDataReference:
                case AFIdentity.PlugInsDataReference:
                case AFIdentity.PlugInDeliveryChannel:
                case AFIdentity.PlugInsDeliveryChannel:
                case AFIdentity.Collective:
                case AFIdentity.CollectiveMember:
                case AFIdentity.CollectiveMembers:
                    parsedPath.RelativeFrom = system;
                    break;

                default:
                    parsedPath.RelativeFrom = database;
                    break;
            }
        }

        //------------------------------------------------------------------------------

        // Find the sub object in the collection contained within the object
        if (parsedPath.RelativeFrom == null)
            return null;

        // The copy is taken before ResolveSubObjectPath removes parts, so it still holds the first
        // part and the starting relative object for a retry.
        AFParsedPath preferNameParsedPath = null;
        if (pathPart.AttributeIsPreferred)
            preferNameParsedPath = new AFParsedPath(parsedPath); // Easier than making a deep clone

        AFObject isPreferredObj = ResolveSubObjectPath(parsedPath, parsedPath.RelativeFrom);
        // If the attribute-first lookup fails, the copy's first part is retyped to the starting
        // object's default child identity and resolved again; "Pump" relative to an element is
        // tried as an attribute, then as a child element. Writing the part back into the list
        // makes the retry see the new identity.
        if (isPreferredObj == null && preferNameParsedPath != null && preferNameParsedPath.PathParts.Count > 0)
        {
            pathPart = preferNameParsedPath.PathParts[0];
            pathPart.Identity = NextDefaultChildIdentity(preferNameParsedPath.RelativeFrom);
            preferNameParsedPath.PathParts[0] = pathPart;
            isPreferredObj = ResolveSubObjectPath(preferNameParsedPath, preferNameParsedPath.RelativeFrom);
        }

        return isPreferredObj;
    }

    // //------------------------------------------------------------------------------

    private static AFObject ResolveSubObjectPath(AFParsedPath parsedPath, AFObject relativeFrom)
    {
        // Resolves the first part against relativeFrom, removes it, and recurses on the match
        // until no parts remain. It returns relativeFrom when the list is empty, and null at the
        // first part that cannot be matched, leaving that part at the front for error reporting.
        if (relativeFrom == null || parsedPath.PathParts == null || parsedPath.PathParts.Count == 0)
            return relativeFrom;

        AFParsedPathPart pathPart = parsedPath.PathParts[0];

        // Try to locate the object internally first
        AFObject obj = null;
        if (pathPart.Mode == AFParsedPathMode.NameOrID)
        {
            AFAttribute relativeFromAttribute = relativeFrom as AFAttribute;
            AFAttributeTemplate relativeFromAttributeTemplate = relativeFrom as AFAttributeTemplate;
            // ".." climbs to the parent object; when it was the last part that parent is the
            // result, otherwise resolution continues from it.
            if (pathPart.Name == "..")
            {
                AFObject parentObj = relativeFrom.FindParentObject();
                if (parentObj == null)
                    return null;

                // Set up the next one
                parsedPath.PathParts.RemoveAt(0);
                parsedPath.RelativeFrom = parentObj;
                if (parsedPath.PathParts.Count == 0)
                    return parentObj;
                pathPart = parsedPath.PathParts[0];

                //------------------------------------------------------------------------------
                //The attributeTemplate parent object is an ElementTemplate. 
                //If the next part of the path is an Attribute check the current object 
                //and see if it's and attribute and get it's defining template.  
                //The instances do not have a one to one relationship to child objects.
                if (pathPart.Identity != AFIdentity.Attribute &&
                    pathPart.Identity != AFIdentity.Attributes &&
                    relativeFromAttribute != null &&
                    relativeFrom.MyBaseElement != null &&
                    pathPart.Name != ".")
                {
                    // When climbing from an attribute toward something other than an attribute,
                    // the parent of the attribute's owning element is used instead of the
                    // attribute's own parent; the same holds for an attribute template climbing
                    // toward something other than an attribute template.
                    AFObject attTemplate = relativeFrom.MyBaseElement.FindParentObject();
                    if (attTemplate != null)
                        parentObj = attTemplate;
                }
                else if (pathPart.Identity != AFIdentity.AttributeTemplate &&
                         pathPart.Identity != AFIdentity.AttributeTemplates &&
                         relativeFromAttributeTemplate != null &&
                         relativeFrom.MyElementTemplate != null &&
                         pathPart.Name != ".")
                {
                    AFObject attTemplate = relativeFrom.MyElementTemplate.FindParentObject();
                    if (attTemplate != null)
                        parentObj = attTemplate;
                }

                // Find again
                return ResolveSubObjectPath(parsedPath, parentObj);
            }

            //------------------------------------------------------------------------------
            // Support default child where no type is specified
            if (pathPart.Identity == AFIdentity.Unknown)
            {
                // An untyped part takes the current object's default child identity.
                pathPart.Identity = NextDefaultChildIdentity(relativeFrom);
            }

            //------------------------------------------------------------------------------
            // Deal with weird AFSDK syntax.  ".\" implies the object should set to reference the same name.
            if (pathPart.Name == ".")
            {
                // "." consumes the part and moves to the owner of the requested type: the
                // database, the base element or the element template, keeping the current object
                // when it has no such owner. For attribute types, a non-attribute moves to its
                // owner's default attribute, and with no owner nothing is found.
                parsedPath.PathParts.RemoveAt(0);
                parsedPath.RelativeFrom = relativeFrom;

                switch (pathPart.Identity)
                {
                    case AFIdentity.Database:
                    case AFIdentity.Databases:
                        if (relativeFrom.MyDatabase != null)
                            parsedPath.RelativeFrom = relativeFrom.MyDatabase;
                        break;

                    case AFIdentity.BaseElement:
                    case AFIdentity.BaseElements:
                    case AFIdentity.Element:
                    case AFIdentity.Elements:
                    case AFIdentity.Case:
                    case AFIdentity.Model:
                    case AFIdentity.Notification:
                    case AFIdentity.Transfer:
                    case AFIdentity.EventFrame:
                    case AFIdentity.EventFrames:
                        if (relativeFrom.MyBaseElement != null)
                            parsedPath.RelativeFrom = relativeFrom.MyBaseElement;
                        break;

                    case AFIdentity.Attribute:
                    case AFIdentity.Attributes:
                        if (relativeFromAttribute == null)
                        {
                            if (relativeFrom.MyBaseElement != null)
                                parsedPath.RelativeFrom = relativeFrom.MyBaseElement.DefaultAttribute;
                            else
                                parsedPath.RelativeFrom = null; // Not applicable
                        }
                        break;


                    case AFIdentity.ElementTemplate:
                    case AFIdentity.ElementTemplates:
                        if (relativeFrom.MyElementTemplate != null)
                            parsedPath.RelativeFrom = relativeFrom.MyElementTemplate;
                        break;

                    case AFIdentity.AttributeTemplate:
                    case AFIdentity.AttributeTemplates:
                        if (relativeFromAttributeTemplate == null)
                        {
                            if (relativeFrom.MyElementTemplate != null)
                                parsedPath.RelativeFrom = relativeFrom.MyElementTemplate.DefaultAttribute;
                            else
                                parsedPath.RelativeFrom = null; // Not applicable
                        }
                        break;
                }

                return ResolveSubObjectPath(parsedPath, parsedPath.RelativeFrom);
            }

            // A part with no name but an ID is looked up by ID at the query date; a match from a
            // different database is discarded, unless it is the system state enumeration set.
            if (string.IsNullOrEmpty(pathPart.Name))
            {
                Guid guid = Guid.Empty;
                if (!guid.Equals(pathPart.ID))
                {
                    obj = AFObject.FindObjectByID(relativeFrom, pathPart.Identity, pathPart.ID, Guid.Empty, parsedPath.QueryDate, true);
                    // Special case: Check also that find id from the system is in the same database
                    if (obj != null && relativeFrom.MyDatabase != null && obj.MyDatabase != relativeFrom.MyDatabase && !AFEnumerationSet.IsSystemStateSet(obj))
                        obj = null;
                }
            }
        }

        //------------------------------------------------------------------------------
        // Conditional to support the attributes in templated elements.
        if (obj == null)
        {
            // Attribute and attribute template parts search the current object's attributes; every
            // other part searches the child collection named by the part's identity, which also
            // applies name, index and other filters.
            if (pathPart.Identity == AFIdentity.Attribute ||
                pathPart.Identity == AFIdentity.Attributes ||
                pathPart.Identity == AFIdentity.AttributeTemplate ||
                pathPart.Identity == AFIdentity.AttributeTemplates)
            {
                AFObject att = relativeFrom;
                bool includeAttributesOTA = false;
                obj = att.FindChildAttribute(pathPart, includeAttributesOTA);
            }
            else
            {
                obj = relativeFrom.FindChildObject(pathPart, false);
            }
        }

        //------------------------------------------------------------------------------
        // Special logic to dynamically adjust the open database for the query date.
        // We aren't going to worry about specifies databases in this case
        AFDatabase database = obj as AFDatabase;
        // A matched database whose query date differs is replaced by the result of FindDatabase
        // for the parsed path's date.
        if (database != null && database.QueryDate != parsedPath.QueryDate)
            obj = database.FindDatabase(parsedPath.QueryDate, false);

        //------------------------------------------------------------------------------

        // Return the direct object
        if (obj == null)
            return null;

        // Set up the next one
        parsedPath.PathParts.RemoveAt(0);
        // The matched object becomes the relative object for the remaining parts.
        parsedPath.RelativeFrom = obj;
        return ResolveSubObjectPath(parsedPath, obj);
    }

    //<summary>
    //Determines if the given AFCollection is considered the default collection on its parent object type.
    //</summary>
    //<param name="collection">The AFCollection to check</param>
    //<returns>True if the AFCollection is the default collection for the parents oject type otherwise false.</returns>
    internal static bool IsDefaultCollection(AFCollection collection)
    {
        // A collection is the default one when its identity equals the type a bare name would get
        // under its parent: Attributes under an attribute, AttributeTemplates under an attribute
        // template, otherwise NextDefaultChildIdentity of the parent. A null collection or parent
        // gives false.
        if (!object.ReferenceEquals(collection, null) && collection.ParentObject != null)
        {
            AFIdentity defaultIdentity;

            if (collection.ParentObject is AFAttribute)
            {
                defaultIdentity = AFIdentity.Attributes;
            }
            else if (collection.ParentObject is AFAttributeTemplate)
            {
                defaultIdentity = AFIdentity.AttributeTemplates;
            }
            else
            {
                defaultIdentity = AFParsedPath.NextDefaultChildIdentity(collection.ParentObject.Identity, collection.ParentObject);
            }
            return collection.Identity == defaultIdentity;
        }

        return false;
    }

    /// <summary>
    /// Uses the object's own identity, and returns Unknown when there is no object, so absolute
    /// paths get no implied child type.
    /// </summary>
    private static AFIdentity NextDefaultChildIdentity(AFObject relativeFrom)
    {
        if (relativeFrom == null)
            return  AFIdentity.Unknown;
        return NextDefaultChildIdentity(relativeFrom.Identity, relativeFrom);
    }

    /// <summary>
    /// Maps an identity to the type a bare segment under it receives, e.g. Systems to Databases, a
    /// database or element to Elements, a UOM database to UOMs; unlisted identities give Unknown.
    /// Attributes defer to their owning element's identity, so under an attribute on an element the
    /// result is Elements, and with no owner BaseElements.
    /// </summary>
    private static AFIdentity NextDefaultChildIdentity(AFIdentity identity, AFObject relativeFrom)
    {
        switch (identity)
        {
            case AFIdentity.System:
            case AFIdentity.Systems:
                return AFIdentity.Databases;

            case AFIdentity.PIServer:
            case AFIdentity.PIServers:
                return AFIdentity.Attributes;

            case AFIdentity.UOMDatabase:
            case AFIdentity.UOMClass:
            case AFIdentity.UOMClasses:
                return AFIdentity.UOMs;

            case AFIdentity.Layer:
            case AFIdentity.Layers:
            case AFIdentity.Database:
            case AFIdentity.Databases:
            case AFIdentity.BaseElement:
            case AFIdentity.BaseElements:
            case AFIdentity.Element:
            case AFIdentity.Elements:
            case AFIdentity.Case:
            case AFIdentity.Model:
                return AFIdentity.Elements;

            case AFIdentity.Analysis:
            case AFIdentity.Analyses:
                return AFIdentity.Case;

            case AFIdentity.AnalysisRule:
            case AFIdentity.AnalysisRules:
                return AFIdentity.AnalysisRules;

            case AFIdentity.Attribute:
            case AFIdentity.Attributes:
            case AFIdentity.AttributeList:
                if (relativeFrom != null)
                {
                    AFAttribute attribute = relativeFrom as AFAttribute;
                    if (attribute != null)
                    {
                        AFBaseElement baseElement = attribute.MyBaseElement;
                        if (baseElement != null)
                            return NextDefaultChildIdentity(baseElement.Identity, relativeFrom);
                    }
                }
                return AFIdentity.BaseElements;

            case AFIdentity.AttributeTemplate:
            case AFIdentity.AttributeTemplates:
                return AFIdentity.ElementTemplates;
            case AFIdentity.Collective:
                return AFIdentity.CollectiveMembers;
            case AFIdentity.EnumerationSet:
            case AFIdentity.EnumerationSets:
                return AFIdentity.EnumerationValue;
            case AFIdentity.EventFrame:
            case AFIdentity.EventFrames:
                return AFIdentity.EventFrames;
           
            // Element templates and every notification identity listed here map to
            // NotificationContacts.
            case AFIdentity.ElementTemplate:
            case AFIdentity.ElementTemplates:
            case AFIdentity.Notification:
            case AFIdentity.Notifications:
            case AFIdentity.NotificationContact:
            case AFIdentity.NotificationContacts:
            case AFIdentity.NotificationContent:
            case AFIdentity.NotificationContents:
            case AFIdentity.NotificationTemplate:
                return AFIdentity.NotificationContacts;

            case AFIdentity.NotificationContactTemplate:
            case AFIdentity.NotificationContactTemplates:
                return AFIdentity.NotificationContactTemplates;

            case AFIdentity.Result:
            case AFIdentity.Results:
                return AFIdentity.Adjustments;

            case AFIdentity.TimeRule:
            case AFIdentity.TimeRules:
                return AFIdentity.TimeRules;

            default:
                return AFIdentity.Unknown;
        }
    }

    // //------------------------------------------------------------------------------

    //<summary>
    //Given an AF Path in custom AFSDK syntax, parse the first path part.
    //</summary>
    //<param name="path">The path</param>
    //<param name="preferName">When no syntax is specified, does the name rather than the Guid</param>
    //<param name="identity">The object identity AFIdentity that was determined from the path syntax</param>
    //<param name="name">The object name that was determined from path syntax.</param>
    //<param name="id">The object Guid that determined from path syntax.</param>
    //<param name="nameIsPreferred">Specifies that the name in a NameOrID path is the preferred method of locating the object.</param>
    //<param name="nextIsAttribute">The next path is an attribute</param>
    //<returns>The rest of the path after the parsing is complete.</returns>
    public static string NextPathPart(string path, bool preferName, out AFIdentity identity, out string name, out Guid id, out bool nameIsPreferred, out bool nextIsAttribute)
    {
        // Parses one segment and copies the part's fields to the out parameters; no default
        // identity is applied here, so a segment that names no type comes back as Unknown.
        AFParsedPathPart item;
        string nextPath = AFParsedPath.NextPathPart(path, preferName, out item, out nextIsAttribute);
        identity = item.Identity;
        name = item.Name;
        id = item.ID;
        nameIsPreferred = item.NameIsPreferred;

        return nextPath;
    }

    //<summary>
    //Finds the next parent object to resolve.
    //</summary>
    //<param name="path">The path being evaluated</param>
    //<param name="relativeFrom">The object the path is relative to</param>
    //<param name="preferName">True if name is prefered otherwise False.</param>
    //<param name="defaultIdentity">The identity used when the path does not specify one</param>
    //<param name="pathPart">The parsed path part</param>
    //<param name="nextDefaultIdentity">The next default identity</param>
    //<returns>The rest of the path after the parsing is complete.</returns>
    private static string NextPathPart(string path, AFObject relativeFrom, bool preferName, AFIdentity defaultIdentity, out AFParsedPathPart pathPart, out AFIdentity nextDefaultIdentity)
    {
        // After the raw parse an untyped segment gets defaultIdentity, except that ".\" under an
        // Attributes default takes the element-side default and clears the attribute flag. The
        // next default then follows the separator: after "|" AttributeTemplates for template
        // identities and Attributes otherwise, after any other separator the default child of this
        // part's identity.
        bool nextIsAttribute;
        string nextPath = NextPathPart(path, preferName, out pathPart, out nextIsAttribute);

        // Override identity
        if (pathPart.Identity == AFIdentity.Unknown)
        {
            // Support Attribute (Attribute Reference) where default default query is Attributes
            if (defaultIdentity == AFIdentity.Attributes &&
                path.StartsWith(@".\", StringComparison.OrdinalIgnoreCase))
            {
                pathPart.Identity = NextDefaultChildIdentity(defaultIdentity, relativeFrom);
                nextIsAttribute = false;
            }
            else
            {
                pathPart.Identity = defaultIdentity;
            }
        }

        if (nextIsAttribute)
        {
            if (pathPart.Identity == AFIdentity.ElementTemplate ||
                pathPart.Identity == AFIdentity.ElementTemplates ||
                pathPart.Identity == AFIdentity.AttributeTemplate ||
                pathPart.Identity == AFIdentity.AttributeTemplates)
            {
                nextDefaultIdentity = AFIdentity.AttributeTemplates;
            }
            else
            {
                nextDefaultIdentity = AFIdentity.Attributes;
            }
        }
        else
        {
            nextDefaultIdentity = NextDefaultChildIdentity(pathPart.Identity, relativeFrom);
        }

        // Filter and index modes mark the part for sorting when its identity appears in
        // DetermineIfNeedsToBeSorted; name-or-ID parts are never marked.
        switch (pathPart.Mode)
        {
            case AFParsedPathMode.Name:
            case AFParsedPathMode.Index:
            case AFParsedPathMode.Template:
            case AFParsedPathMode.Category:
            case AFParsedPathMode.ReferenceType:
            case AFParsedPathMode.Description:
            case AFParsedPathMode.Type:
            case AFParsedPathMode.UOM:
            {
                pathPart.NeedsToBeSorted = DetermineIfNeedsToBeSorted(pathPart.Identity);
                break;
            }

            case AFParsedPathMode.NameOrID:
                break;
        }

        return nextPath;
    }

    //<summary>
    //Given an AF Path in custom AFSDK syntax, parse the first path part.
    //</summary>
    //<param name="path">The path</param>
    //<param name="preferName">When no syntax is specified, does the name rather than the Guid</param>
    //<param name="pathPart">The parsed path part</param>
    //<param name="nextIsAttribute">The next path is an attribute</param>
    //<returns>The rest of the path after the parsing is complete.</returns>
    private static string NextPathPart(string path, bool preferName, out AFParsedPathPart pathPart, out bool nextIsAttribute)
    {
        // Starts from an untyped name-or-ID part with an empty name, an empty ID, index 0 and the
        // caller's name preference.
        pathPart = new AFParsedPathPart();
        pathPart.Identity = AFIdentity.Unknown;
        pathPart.Mode = AFParsedPathMode.NameOrID;
        pathPart.Name = string.Empty;
        pathPart.ID = Guid.Empty;
        pathPart.Index = 0;
        pathPart.NameIsPreferred = preferName;
        nextIsAttribute = false;

        // Find any path separator
        int pathSeparatorIndex = path.IndexOfAny(AFConstants.ANY_PATH_SEPARATOR);

        // The current name and the rest of the path
        string currentName;
        string nextPath;
        char pathSeparator;
        // The segment runs up to the first separator, and a "|" separator marks the next segment
        // as an attribute. Without any separator the whole remainder is this segment, nextPath
        // becomes empty and the separator is taken as "\".
        if (pathSeparatorIndex >= 0)
        {
            currentName = path.Substring(0, pathSeparatorIndex);
            nextPath = path.Substring(pathSeparatorIndex + 1);
            pathSeparator = path[pathSeparatorIndex];
            nextIsAttribute = pathSeparator == '|';
        }
        else
        {
            currentName = path;
            nextPath = string.Empty;
            pathSeparator = '\\';
        }


        // Find type and mode based on any braces
        pathSeparatorIndex = currentName.IndexOf('[');
        // Text before "[" names the identity; the text inside the brackets is a name, an ID or an
        // "@" filter.
        if (pathSeparatorIndex >= 0)
        {
            int closingBraceIndex = currentName.IndexOf(']', pathSeparatorIndex + 1);

            // Support a preceding Name (v.s. ID) for enumeration sets
            //    Ex.: "{00000000-0000-0000-0000-000000000000};EnumerationValues[1]"
            if (closingBraceIndex == pathSeparatorIndex + 1 && currentName.StartsWith("{", StringComparison.OrdinalIgnoreCase))
            {
                // With empty brackets and a name starting with "{", everything up to ";" is
                // dropped and the brackets are located again in what remains.
                int semiColonIndex = currentName.IndexOf(';');
                if (semiColonIndex > 0)
                {
                    currentName = currentName.Substring(semiColonIndex + 1);
                    pathSeparatorIndex = currentName.IndexOf('[');
                    closingBraceIndex = pathSeparatorIndex + 1;
                }
            }

            // Deterime type
            if (pathSeparatorIndex > 0)
            {
                // A few plural names map to specific identities, and "PIPoints" maps to Attribute;
                // any other text must be an AFIdentity name, matched ignoring case, or Enum.Parse
                // throws. "Elements[Pump]" gives identity Elements.
                string indentityName = currentName.Substring(0, pathSeparatorIndex);
                if (AFSupport.StringCompare(indentityName, "EnumerationValues"))
                {
                    pathPart.Identity = AFIdentity.EnumerationSet;
                }
                else if (AFSupport.StringCompare(indentityName, "Contacts"))
                {
                    pathPart.Identity = AFIdentity.Contact;
                }
                else if (AFSupport.StringCompare(indentityName, "Transfers"))
                {
                    pathPart.Identity = AFIdentity.Transfer;
                }
                else if (AFSupport.StringCompare(indentityName, "Cases"))
                {
                    pathPart.Identity = AFIdentity.Case;
                }
                else if (AFSupport.StringCompare(indentityName, "PIPoints"))
                {
                    pathPart.Identity = AFIdentity.Attribute;
                }
                else
                {
                    pathPart.Identity = (AFIdentity)Enum.Parse(typeof(AFIdentity), indentityName, true);
                }
            }

            // Look ahead to the closing brace in spite of '\' surrounded by quotes '\'
            if (closingBraceIndex < 0)
            {
                // A "[" with no "]" means the separator split fell inside the brackets. The text
                // up to the next "]" is joined back with that separator: "Elements[A\B]\C" first
                // splits into "Elements[A" and "B]\C", is rebuilt as "Elements[A\B]", and the
                // character after "]" becomes the separator, leaving "C".
                int pathSeparatorNextIndex = nextPath.IndexOf(']');
                if (pathSeparatorNextIndex >= 0)
                {
                    currentName += pathSeparator + nextPath.Substring(0, pathSeparatorNextIndex + 1);
                    if (nextPath.Length > pathSeparatorNextIndex + 1)
                    {
                        pathSeparatorNextIndex++;
                        pathSeparator = nextPath[pathSeparatorNextIndex];
                        nextIsAttribute = pathSeparator == '|';
                    }
                    nextPath = nextPath.Substring(pathSeparatorNextIndex + 1);

                    // Unquote
                    if (currentName.Length > 1 && currentName.StartsWith("\"", StringComparison.OrdinalIgnoreCase) && currentName.EndsWith("\"", StringComparison.OrdinalIgnoreCase))
                    {
                        // Surrounding quotes are stripped only when the rebuilt text both starts
                        // and ends with a quote and is longer than one character.
                        currentName = currentName.Substring(1, currentName.Length - 2);
                    }

                    // A non-negative closing index lets the rebuilt segment pass the brace check
                    // below.
                    closingBraceIndex = pathSeparatorIndex + 1;
                }
            }

            // Validate
            int openingBraceIndex = currentName.IndexOf('[', pathSeparatorIndex + 1);
            // A missing "]", or a second "[" before the first "]", is reported as a brace mismatch
            // for this segment.
            if (closingBraceIndex < 0 || (openingBraceIndex >= 0 && openingBraceIndex < closingBraceIndex))
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_PATH_BRACE_MISMATCH, currentName));
            }

            // Evaluate anything between the brackets
            bool overrideName = false;
            // From here currentName holds the bracket contents with the closing "]" and any later
            // filters, e.g. "@Index=2]" or "Pump]".
            currentName = currentName.Substring(pathSeparatorIndex + 1);
            if (currentName.StartsWith(".]", StringComparison.OrdinalIgnoreCase))
            {
                // "[.]" is kept as the literal name "[.]", which ResolveObjectPath reads as the
                // default system.
                currentName = "[.]";
            }
            else if (pathPart.Identity == AFIdentity.EnumerationSets && currentName.StartsWith("]", StringComparison.OrdinalIgnoreCase))
            {
                // Empty brackets on an EnumerationSets segment select the system state set by its
                // ID.
                pathPart.ID = AFEnumerationSet.SystemStateSet.ID;
                overrideName = true;
            }
            else if (currentName.StartsWith("@Name=", StringComparison.OrdinalIgnoreCase))
            {
                // Example: "Name[@Name=MyName]"
                overrideName = true;
                int startNameIndex = "@Name=".Length;
                // The value length leaves out the prefix and the final "]": for "@Name=Pump]" (11
                // characters) the value starts at 6 and is 11 - 6 - 1 = 4 characters long, "Pump".
                // A trailing "][@Index=n" stays in the value for ParseNameAndIndex to split off.
                int closeingNameEndIndex = currentName.Length - startNameIndex - 1;
                if (!ParseNameAndIndex(currentName.Substring(startNameIndex, closeingNameEndIndex), out pathPart.Name, out pathPart.Index))
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH_FILTER, currentName), "@Name=".TrimEnd('='));

                pathPart.Mode = AFParsedPathMode.Name;
            }
            else if (currentName.StartsWith("@Index=", StringComparison.OrdinalIgnoreCase))
            {
                // Example: "Name[@Index=1]"
                overrideName = true;
                int startNameIndex = "@Index=".Length;
                int closeingNameEndIndex = currentName.Length - startNameIndex - 1;
                string idxStr = currentName.Substring(startNameIndex, closeingNameEndIndex);
                if (idxStr.IndexOf("][", StringComparison.OrdinalIgnoreCase) >= 0)
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH_FILTER, currentName), "@Index=".TrimEnd('='));

                // The one-based index becomes zero-based: "@Index=2]" yields "2" and Index 1. A
                // "][" inside the value is rejected, and non-numeric text throws from Convert.
                pathPart.Index = Convert.ToInt32(idxStr, CultureInfo.InvariantCulture) - 1;
                pathPart.Mode = AFParsedPathMode.Index;
                overrideName = true;
            }
            else if (currentName.StartsWith("@Template=", StringComparison.OrdinalIgnoreCase))
            {
                // Example: "Name[@Template=MyTemplate]", "Name[@Template=MyTemplate]][@Index=1]"
                overrideName = true;
                // "Elements[@Template=T1][@Index=2]" yields the value "T1][@Index=2", so the part
                // gets Template mode, Name "T1" and Index 1.
                int startNameIndex = "@Template=".Length;
                int closeingNameEndIndex = currentName.Length - startNameIndex - 1;
                if (!ParseNameAndIndex(currentName.Substring(startNameIndex, closeingNameEndIndex), out pathPart.Name, out pathPart.Index))
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH_FILTER, currentName), "@Template=".TrimEnd('='));

                pathPart.Mode = AFParsedPathMode.Template;
            }
            else if (currentName.StartsWith("@Category=", StringComparison.OrdinalIgnoreCase))
            {
                // Example: "Name[@Category=MyCategory][@Index=1]" 
                overrideName = true;
                int startNameIndex = "@Category=".Length;
                int closeingNameEndIndex = currentName.Length - startNameIndex - 1;
                if (!ParseNameAndIndex(currentName.Substring(startNameIndex, closeingNameEndIndex), out pathPart.Name, out pathPart.Index))
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH_FILTER, currentName), "@Category=".TrimEnd('='));

                pathPart.Mode = AFParsedPathMode.Category;
            }
            else if (currentName.StartsWith("@ReferenceType=", StringComparison.OrdinalIgnoreCase))
            {
                // Example: "Name[@ReferenceType=MyReference][@Index=1]" 
                overrideName = true;
                int startNameIndex = "@ReferenceType=".Length;
                int closeingNameEndIndex = currentName.Length - startNameIndex - 1;
                if (!ParseNameAndIndex(currentName.Substring(startNameIndex, closeingNameEndIndex), out pathPart.Name, out pathPart.Index))
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH_FILTER, currentName), "@ReferenceType=".TrimEnd('='));

                pathPart.Mode = AFParsedPathMode.ReferenceType;
            }
            else if (currentName.StartsWith("@Description=", StringComparison.OrdinalIgnoreCase))
            {
                // Example: "Name[@Description=MyDesc][@Index=1]"
                overrideName = true;
                int startNameIndex = "@Description=".Length;
                int closeingNameEndIndex = currentName.Length - startNameIndex - 1;
                if (!ParseNameAndIndex(currentName.Substring(startNameIndex, closeingNameEndIndex), out pathPart.Name, out pathPart.Index))
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH_FILTER, currentName), "@Description=".TrimEnd('='));

                pathPart.Mode = AFParsedPathMode.Description;
            }
            else if (currentName.StartsWith("@Type=", StringComparison.OrdinalIgnoreCase))
            {
                // Example: "Name[@Type=MyType][@Index=1]"
                overrideName = true;
                int startNameIndex = "@Type=".Length;
                int closeingNameEndIndex = currentName.Length - startNameIndex - 1;
                if (!ParseNameAndIndex(currentName.Substring(startNameIndex, closeingNameEndIndex), out pathPart.Name, out pathPart.Index))
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH_FILTER, currentName), "@Type=".TrimEnd('='));

                pathPart.Mode = AFParsedPathMode.Type;
            }
            else if (currentName.StartsWith("@UOM=", StringComparison.OrdinalIgnoreCase))
            {
                // Example: "UOM[@UOM=MyAbbrev][@Index=1]"
                overrideName = true;
                int startNameIndex = "@UOM=".Length;
                int closeingNameEndIndex = currentName.Length - startNameIndex - 1;
                if (!ParseNameAndIndex(currentName.Substring(startNameIndex, closeingNameEndIndex), out pathPart.Name, out pathPart.Index))
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PATH_FILTER, currentName), "@UOM=".TrimEnd('='));

                pathPart.Mode = AFParsedPathMode.UOM;
            }
            else
            {
                // Trim off closing bracket
                currentName = currentName.Substring(0, (currentName.Length - 1));
            }

            // Validate
            if (pathPart.Index < 0)
                throw new ArgumentOutOfRangeException("@Index=".TrimEnd('='), pathPart.Index + 1, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);

            // Override name with index
            if (overrideName)
            {
                // Filter segments end here. The index check just above rejects "@Index=0", whose
                // zero-based -1 is reported as 0, and a filter name still holding "]" means
                // unmatched brackets.
                if (!string.IsNullOrEmpty(pathPart.Name) && pathPart.Name.IndexOf(']') >= 0)
                {
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_PATH_BRACE_MISMATCH, "[" + currentName));
                }
                return nextPath;
            }
        }

        // If following "ID;Name" rather than by "ID"
        pathSeparatorIndex = currentName.IndexOf(';');
        // "ID;Name" or "Name;ID": with a leading "{" the ID is read from between "{" and the "}"
        // just before ";"; otherwise the name before ";" is stored and preferred. The text after
        // ";" is parsed below, so "Pump;{id}" keeps both.
        if (pathSeparatorIndex > 0)
        {
            if (currentName.StartsWith("{", StringComparison.OrdinalIgnoreCase))
            {
                pathPart.ID = new Guid(currentName.Substring(1, pathSeparatorIndex - 2));
            }
            else
            {
                pathPart.Name = currentName.Substring(0, pathSeparatorIndex);
                pathPart.NameIsPreferred = true;
            }
            currentName = currentName.Substring(pathSeparatorIndex + 1);
        }

        // Determine if ID or Name by braces
        if (currentName.StartsWith("{", StringComparison.OrdinalIgnoreCase) && currentName.Length >= 2)
        {
            // A segment starting with "{" is read as a Guid from between its first and last
            // characters, and new Guid throws on malformed text. Anything else, including plain
            // bracket contents such as "Pump" from "Elements[Pump]", becomes the name.
            pathPart.ID = new Guid(currentName.Substring(1, currentName.Length - 2));
        }
        else
        {
            // Otherwise, use Name
            pathPart.Name = currentName;
        }

        return nextPath;
    }

    //<summary>
    // Parse out the base name and index fromthe input string.
    //</summary>
    //<param name="input"></param>
    //<param name="name"></param>
    //<param name="index"></param>
    //<returns></returns>
    private static bool ParseNameAndIndex(string input, out string name, out int index)
    {
        // Splits "name][index" at the first "][" past position 0, accepting "name][n" or
        // "name][@Index=n", and returns a zero-based index: "T1][@Index=2" gives name "T1" and
        // index 1. Without "][" the whole input is the name and the index is 0. Non-numeric index
        // text returns false; "][0" yields -1, which the caller rejects.
        name = input;
        index = 0;

        try
        {
            if (!string.IsNullOrEmpty(input))
            {
                int closeIndexIndex = input.IndexOf("][", StringComparison.OrdinalIgnoreCase);
                if (closeIndexIndex > 0)
                {
                    name = input.Substring(0, closeIndexIndex);
                    closeIndexIndex += "][".Length; ;
                    string indexPart = input.Substring(closeIndexIndex);
                    if (indexPart.StartsWith("@Index=", StringComparison.OrdinalIgnoreCase))
                    {
                        closeIndexIndex += "@Index=".Length;
                        indexPart = input.Substring(closeIndexIndex);
                    }
                    index = Convert.ToInt32(indexPart, CultureInfo.InvariantCulture) - 1;
                }
            }
        }
        catch
        {
            return false;
        }

        return true;
    }

    //<summary>
    //Determines if an AFIdentity needs to be sorted.
    //</summary>
    //<param name="identity"></param>
    //<returns></returns>
    private static bool DetermineIfNeedsToBeSorted(AFIdentity identity)
    {
        // True only for the collection identities listed; every other identity leaves the part
        // unmarked.
        switch (identity)
        {
            case AFIdentity.Adjustment:
            case AFIdentity.Adjustments:
            case AFIdentity.Attribute:
            case AFIdentity.Attributes:
            case AFIdentity.AttributeTemplate:
            case AFIdentity.AttributeTemplates:
            case AFIdentity.CategoryAnalysis:
            case AFIdentity.CategoriesAnalysis:
            case AFIdentity.CategoryAttribute:
            case AFIdentity.CategoriesAttribute:
            case AFIdentity.CategoryElement:
            case AFIdentity.CategoriesElement:
            case AFIdentity.CategoryReferenceType:
            case AFIdentity.CategoriesReferenceType:
            case AFIdentity.CategoryTable:
            case AFIdentity.CategoriesTable:
            case AFIdentity.Connection:
            case AFIdentity.Connections:
            case AFIdentity.EnumerationValue:
            case AFIdentity.Layer:
            case AFIdentity.Layers:
            case AFIdentity.Libraries:
            case AFIdentity.Library:
            case AFIdentity.NotificationContent:
            case AFIdentity.NotificationContents:
            case AFIdentity.PlugInAnalysisRule:
            case AFIdentity.PlugInsAnalysisRule:
            case AFIdentity.PlugInTimeRule:
            case AFIdentity.PlugInsTimeRule:
            case AFIdentity.PlugInDataReference:
            case AFIdentity.PlugInsDataReference:
            case AFIdentity.PlugInDeliveryChannel:
            case AFIdentity.PlugInsDeliveryChannel:
            case AFIdentity.Port:
            case AFIdentity.Ports:
            case AFIdentity.Result:
            case AFIdentity.Results:
            case AFIdentity.CollectiveMember:
            case AFIdentity.CollectiveMembers:
            case AFIdentity.UOM:
            case AFIdentity.UOMs:
            case AFIdentity.UOMBaseClass:
            case AFIdentity.UOMBaseClasses:
            case AFIdentity.UOMClass:
            case AFIdentity.UOMClasses:
                return true;
        }
        return false;
    }

    #region constructors
    //<summary>
    //Initializes a new AFParsedPath.
    //</summary>
    //<param name="path"></param>
    //<param name="relativeFrom"></param>
    //<param name="queryDate"></param>
    public AFParsedPath(string path, AFObject relativeFrom, AFTime? queryDate)
    {
        // Initialize
        Path = AFObject.NonNullString(path);
        // An explicit query date wins; otherwise the date comes from the relative object through
        // AFVersion.
        if (queryDate != null)
            QueryDate = queryDate.Value;
        else
            QueryDate = AFVersion.GetQueryDate(relativeFrom);
        RelativeFrom = relativeFrom;
        // Every parsed path starts with its own empty part list, filled by ParseObjectPath.
        PathParts = new List<AFParsedPathPart>();
    }

    //<summary>
    //Initializes an instance of <see cref="AFParsedPath"/>
    //</summary>
    //<param name="origItem"></param>
    public AFParsedPath(AFParsedPath origItem)
    {
        Path = origItem.Path;
        QueryDate = origItem.QueryDate;
        RelativeFrom = origItem.RelativeFrom;
        BulkLoadPath = origItem.BulkLoadPath;
        BulkLoadIdentity = origItem.BulkLoadIdentity;
        BulkLoadDepth = origItem.BulkLoadDepth;
        PathPartIndex = origItem.PathPartIndex;
        // The part list is copied into a new list, so removing parts while resolving one parsed
        // path leaves the other's list intact.
        PathParts = new List<AFParsedPathPart>(origItem.PathParts);
    }
    #endregion

    #region Internal methods
    //<summary>
    //Adds errors to the results collection.
    //</summary>
    //<param name="results"></param>
    //<param name="relativeFrom"></param>
    public void AddPathNotFoundError<T>(AFKeyedResults<string, T> results, AFObject relativeFrom)
    {
        // Resolution stops with the unmatched part at the front, so the error names that part, by
        // its name or else its ID in braces, along with its identity, and attaches RelativeFrom,
        // the last object reached. The message text uses the caller's relativeFrom instead.
        if (PathParts != null && PathParts.Count > 0)
        {
            AFParsedPathPart part = PathParts[0];
            string partName = (!string.IsNullOrEmpty(part.Name)) ? part.Name : part.ID.ToString("B");
            AddPathNotFoundError<T>(results, relativeFrom, Path, RelativeFrom, partName, part.Identity.ToString());
        }
        else
        {
            AddPathNotFoundError<T>(results, relativeFrom, Path, RelativeFrom);
        }

        // Add PI System error if it can't connect
        if (RelativeFrom != null && RelativeFrom.PISystem != null && !RelativeFrom.PISystem.ConnectionInfo.IsConnected)
        {
            // A disconnected PI system behind the last object reached is also recorded as a system
            // error, so callers can tell a connection failure from a true miss.
            results.AddPISystemError(RelativeFrom.PISystem, new CommunicationException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_CONNECT, RelativeFrom.PISystem.Name)));
        }
    }

    private static void AddPathNotFoundError<T>(AFKeyedResults<string, T> results, AFObject relativeFrom, string path, AFObject relativePathObject = null, string name = null, string type = null)
    {
        string msg;
        // The message form depends on whether the caller's lookup was absolute or relative; the
        // relative form names the starting object.
        if (object.ReferenceEquals(relativeFrom, null))
            msg = AFSupport.FormatString(Properties.Resources.ERR_OBJECT_PATH_NOT_FOUND, path);
        else
            msg = AFSupport.FormatString(Properties.Resources.ERR_OBJECT_RELATIVE_PATH_NOT_FOUND, path, relativeFrom.FriendlyName(false));

        AddError<T>(results, path, msg, relativePathObject, name, type);
    }

    //<summary>
    //Adds errors to the results collection.
    //</summary>
    //<param name="results"></param>
    //<param name="path"></param>
    //<param name="message"></param>
    //<param name="relativeFrom"></param>
    //<param name="name"></param>
    //<param name="type"></param>
    //<typeparam name="T"></typeparam>
    private static void AddError<T>(AFKeyedResults<string, T> results, string path, string message, AFObject relativeFrom = null, string name = null, string type = null)
    {
        // The message is wrapped in a KeyNotFoundException carrying the context entries, then
        // recorded like any other error.
        AddError<T>(results, relativeFrom, path, CreateKeyNotFoundException(message, relativeFrom, name, type));
    }

    //<summary>
    //AddErrors to the results collection.
    //</summary>
    //<param name="relativeFrom"></param>
    //<param name="results"></param>
    //<param name="path"></param>
    //<param name="ex"></param>
    //<typeparam name="T"></typeparam>
    private static void AddError<T>(AFKeyedResults<string, T> results, AFObject relativeFrom, string path, Exception ex)
    {
        // Every error is keyed by path. In addition, PI connection and PI exceptions that name a
        // server are recorded against that server, and communication failures under a relative
        // object on a PI system are recorded against that system.
        results.AddError(path, ex);

        PIConnectionException connectionEx = ex as PIConnectionException;
        if (connectionEx != null)
        {
            if (connectionEx.Server != null)
            {
                results.AddPIServerError(connectionEx.Server, ex);
                return;
            }
            return;
        }

        PIException piEx = ex as PIException;
        if (piEx != null)
        {
            if (piEx.Server != null)
            {
                results.AddPIServerError(piEx.Server, ex);
                return;
            }

            return;
        }

        // Online mode
        if (relativeFrom != null && ex is CommunicationException && relativeFrom.PISystem != null)
        {
            results.AddPISystemError(relativeFrom.PISystem, ex);
        }
    }

    public static Exception CreateKeyNotFoundException(string message, AFObject relativeFrom = null, string name = null, string type = null)
    {
        // Context comes from the relative object's path and identity name; with no relative object
        // both stay null and are left out of the exception data.
        string from = null, fromType = null;
        if (!object.ReferenceEquals(relativeFrom, null))
        {
            from = relativeFrom.GetPath();
            fromType = relativeFrom.Identity.ToString();
        }
        return CreateKeyNotFoundException(message, from, fromType, name, type);
    }

    public static Exception CreateKeyNotFoundException(string message, string from, string fromType = null, string name = null, string type = null)
    {
        // Data entries are added only for values that are present: "From" is skipped when null or
        // empty, and the others only when null.
        Exception ex = new KeyNotFoundException(message);
        if (!string.IsNullOrEmpty(from))
            ex.Data.Add("From", from);
        if (!object.ReferenceEquals(fromType, null))
            ex.Data.Add("FromType", fromType);
        if (!object.ReferenceEquals(name, null))
            ex.Data.Add("Name", name);
        if (!object.ReferenceEquals(type, null))
            ex.Data.Add("Type", type);

        return ex;
    }

    //<summary>
    //The object's string representation is its parsed path.
    //</summary>
    //<returns>The parsed path.</returns>
    public override string ToString()
    {
        // The parsed path prints as the string it was created from, with null shown as empty.
        return Path;
    }
    #endregion
}

//------------------------------------------------------------------------------

} // namespace OSIsoft.AF.Support
