/*
 * Gathers static helpers that answer capability questions about AF objects and servers (version
 * thresholds, feature support, and which identities can be categorized, captured, templated or
 * given a naming pattern). They also page through an element's parents, rewrite PI point paths for
 * tag creation, fill search combo boxes, translate between SIDs and account names, and hold the
 * selected UI culture string. Most helpers return false or null on null input rather than throw,
 * and several swallow exceptions so that a failed lookup reads as "not supported" or "no value".
 * Parent paging is split between GetInitialParents and GetNextParents, which share a
 * GetParentsState that must come from the initial call; GetAllTheParents and GetAllTheModelParents
 * drive that loop. The culture string lives in mCurrentCulture, which RestoreLanguage loads from
 * the registry, SetCurrentCulture changes after validation, and SaveLanguage writes back.
 */
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Dialog;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UI.Search;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    public static partial class AFHelper
    {
        public static bool PianoVersionIsMinimum(Version minimumVersion)
        {
            bool isMinimumVersion = false;
            if (minimumVersion != null)
            {
                if (PianoLoaded())
                {
                    string pianoPath = GetAFExplorerPlugInPath();
                    if (!string.IsNullOrEmpty(pianoPath))
                    {
                        pianoPath = pianoPath + @"\AFPlugInNotifications.dll";
                        FileVersionInfo vInfo = FileVersionInfo.GetVersionInfo(pianoPath);
                        if (vInfo != null)
                        {
                            if (!string.IsNullOrEmpty(vInfo.FileVersion))
                            {
                                Version version = new Version(vInfo.FileVersion);
                                if (version >= minimumVersion)
                                {
                                    isMinimumVersion = true;
                                }
                            }
                        }
                    }
                }
            }
            return isMinimumVersion;
        }

        /// <summary>
        /// Resolves the owning PISystem through GetPISystem, so any AF object whose system can be
        /// found can be asked. A null object or a system that cannot be resolved reads as
        /// unsupported rather than throwing.
        /// </summary>
        public static bool SupportsFeature(object afobject, PISystemFeatures feature)
        {
            if (afobject == null) return false;
            PISystem system = GetPISystem(afobject);
            if (system == null) return false;
            return system.Supports(feature);
        }

        public static bool EventFramesSupported(PISystem system)
        {
            return SupportsFeature(system, PISystemFeatures.EventFrame);
        }

        public static bool NotificationTemplatesSupported(PISystem system)
        {
            return SupportsFeature(system, PISystemFeatures.NotificationTemplate);
        }

        /// <summary>
        /// The migration state is reported only when the server supports both features at once:
        /// notification templates and migrated default notification support.
        /// </summary>
        public static bool NotificationsInMigrationState(PISystem system)
        {
            return SupportsFeature(system, PISystemFeatures.NotificationTemplate) && SupportsFeature(system, PISystemFeatures.MigratedDefaultNotificationSupport);
        }

        /// <summary>
        /// A value is writable only when no exception is pending and either the context is an
        /// AFCase, which skips the data reference check, or the data reference's SupportedMethods
        /// flags include SetValue. The attribute is dereferenced only when the context is not an
        /// AFCase.
        /// </summary>
        internal static bool SupportsSetValue(AFAttribute attribute, bool bWaitingException, object AFContext)
        {
            return !bWaitingException && (AFContext is AFCase || (attribute.SupportedMethods & AFDataReferenceMethod.SetValue) != AFDataReferenceMethod.None);
        }

        /// <summary>
        /// Cuts ServerVersion at the first space before parsing, so "2.10.5.9602 build" is compared
        /// as 2.10.5.9602. A space at index 0 is not treated as a cut, and the whole string then
        /// goes to Version. A null system or a null minimum gives false, and an unparsable version
        /// throws.
        /// </summary>
        public static bool PISystemVersionIsMinimum(PISystem system, Version minimumVersion)
        {
            if (system != null && minimumVersion != null)
            {
                String pistr = system.ServerVersion;
                int firstblank = pistr.IndexOf(' ');
                if (firstblank > 0)
                {
                    pistr = pistr.Substring(0, firstblank);
                }
                Version pisversion = new Version(pistr);
                if (pisversion >= minimumVersion)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same prefix parsing as PISystemVersionIsMinimum but compares Major, Minor and
        /// Build only, ignoring Revision, so 2.10.5.9602 matches an exactVersion of 2.10.5.0. A
        /// two-part exactVersion has a Build of -1, so it matches only a server version that also
        /// has no build part.
        /// </summary>
        internal static bool PISystemVersionIsExact(PISystem system, Version exactVersion)
        {
            if (system != null && exactVersion != null)
            {
                String pistr = system.ServerVersion;
                int firstblank = pistr.IndexOf(' ');
                if (firstblank > 0)
                {
                    pistr = pistr.Substring(0, firstblank);
                }
                Version pisversion = new Version(pistr);
                if (pisversion.Major == exactVersion.Major && pisversion.Minor == exactVersion.Minor && pisversion.Build == exactVersion.Build)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The editor type comes from the attribute's data reference; a null attribute or an
        /// attribute with no data reference yields null.
        /// </summary>
        public static Type GetValueEditorType(AFAttribute attribute)
        {
            if (attribute == null) return null;
            Type t = null;
            AFDataReference dataReference = attribute.DataReference;
            if (dataReference != null)
            {
                t = dataReference.ValueEditorType;
            }
            return t;
        }

        /// <summary>
        /// Template counterpart of the attribute overload, with the same null results.
        /// </summary>
        public static Type GetValueEditorType(AFAttributeTemplate template)
        {
            if (template == null) return null;
            Type t = null;
            AFDataReference dataReference = template.DataReference;
            if (dataReference != null)
            {
                t = dataReference.ValueEditorType;
            }
            return t;
        }

        /// <summary>
        /// True exactly when the matching GetValueEditorType overload would return a non-null type.
        /// </summary>
        public static bool HasValueEditor(AFAttribute attribute)
        {
            if (attribute == null) return false;
            AFDataReference dataReference = attribute.DataReference;
            if (dataReference != null)
            {
                return dataReference.ValueEditorType != null;
            }
            return false;
        }

        public static bool HasValueEditor(AFAttributeTemplate template)
        {
            if (template == null) return false;
            AFDataReference dataReference = template.DataReference;
            if (dataReference != null)
            {
                return dataReference.ValueEditorType != null;
            }
            return false;
        }

        /// <summary>
        /// Builds a display label for COM-based PI objects and returns true when it produces one.
        /// An AFValue is unwrapped and its inner Value examined recursively, so nested AFValues are
        /// peeled one layer at a time. Values that are not COM objects return false before any
        /// wrapper check, and exceptions thrown by the wrapper type tests are swallowed, which
        /// leaves the label null and the result false.
        /// </summary>
        internal static bool GetPIObjectString(object value, bool includeTime, out string label)
        {
            label = null;
            if (value == null) return false;

            if (value is AFValue)
            {
                return GetPIObjectString(((AFValue)value).Value, includeTime, out label);
            }
            try
            {
                if (!value.GetType().IsCOMObject) return false;

                // With includeTime, the label is the FMT_PITime resource formatted with the time's
                // LocalDate in the current culture; without it, the fixed PITime label is used.
                if (PITimeWrapper.IsInstanceOfPITime(value))
                {
                    if (includeTime)
                    {
                        PITimeWrapper pitime = new PITimeWrapper(value);
                        if (pitime != null)
                        {
                            label = string.Format(CultureInfo.CurrentCulture, Properties.Resources.FMT_PITime, pitime.LocalDate);
                        }
                        else
                        {
                            label = Properties.Resources.LABEL_PITime;
                        }
                    }
                    else
                    {
                        label = Properties.Resources.LABEL_PITime;
                    }
                }
                else if (PIValueWrapper.IsInstanceOfPIValue(value))
                {
                    label = Properties.Resources.LABEL_PIValue;
                }
                else if (PIPointWrapper.IsInstanceOfPIPoint(value))
                {
                    label = Properties.Resources.LABEL_PIPoint;
                }
            }
            catch (Exception) { }

            return label != null;
        }

        /// <summary>
        /// Fetches the first page of the element's parents, sorted by name in ascending order,
        /// starting at index 0, with UserSettings.MaximumQueryCount as the page size. A fresh
        /// GetParentsState records the server's total, the running count found and the next start
        /// index. Finished is set when the page is null or empty or the running count reaches the
        /// total. An invalid element returns null but still hands back a new state. Example: with
        /// 250 parents and a page size of 100, this call fetches 100 and leaves Finished false.
        /// </summary>
        internal static AFNamedCollectionList<AFElement> GetInitialParents(AFElement element, out GetParentsState state)
        {
            state = new GetParentsState();
            if (!AFValid(element)) return null;
            int totalCount = 0;

            AFNamedCollectionList<AFElement> coll = element.GetParents(AFSortField.Name, AFSortOrder.Ascending, 0, UserSettings.MaximumQueryCount, out totalCount);
            state.TotalCount = totalCount;

            if (coll != null)
                state.CountFoundSoFar += coll.Count;

            if (coll == null || coll.Count == 0 || state.CountFoundSoFar >= totalCount)
            {
                state.Finished = true;
            }
            else
            {
                state.Finished = false;
            }
            // Advances by a whole page size whatever number actually came back, so the next call
            // requests the following page.
            state.StartingIndex = state.StartingIndex + UserSettings.MaximumQueryCount;

            return coll;
        }

        /// <summary>
        /// Continues paging with a state produced by GetInitialParents. It returns null once
        /// Finished is set or when the state is null, which is what ends the callers' loops.
        /// Continuing the example of 250 parents: the second call fetches 100 (200 found), the
        /// third fetches 50 (250 found, so Finished is set), and a fourth call returns null.
        /// </summary>
        internal static AFNamedCollectionList<AFElement> GetNextParents(AFElement element, ref GetParentsState state)
        {
            if (!AFValid(element)) return null;
            if (state == null || state.Finished) return null;

            int totalCount = 0;

            AFNamedCollectionList<AFElement> coll = element.GetParents(AFSortField.Name, AFSortOrder.Ascending, state.StartingIndex, UserSettings.MaximumQueryCount, out totalCount);
            state.TotalCount = totalCount;

            if (coll != null)
                state.CountFoundSoFar += coll.Count;

            if (coll == null || coll.Count == 0 || state.CountFoundSoFar >= totalCount)
            {
                state.Finished = true;
            }
            else
            {
                state.Finished = false;
            }
            state.StartingIndex = state.StartingIndex + UserSettings.MaximumQueryCount;

            return coll;
        }

        /// <summary>
        /// Concatenates every page in the order fetched. An invalid element gives null, and an
        /// element with no parents gives an empty list; entries repeated across pages are kept.
        /// </summary>
        internal static AFNamedCollectionList<AFElement> GetAllTheParents(AFElement element)
        {
            if (!AFValid(element)) return null;
            AFNamedCollectionList<AFElement> allParents = new AFNamedCollectionList<AFElement>();

            GetParentsState state = null;
            AFNamedCollectionList<AFElement> currParents = AFHelper.GetInitialParents(element, out state);
            while (currParents != null && currParents.Count > 0)
            {
                allParents.AddRange(currParents);

                currParents = AFHelper.GetNextParents(element, ref state);
            }
            return allParents;
        }

        /// <summary>
        /// Collects distinct, valid AFModel parents, using Contains to skip duplicates. Each
        /// non-model parent is searched in turn while lookUpMultipleLevels is above zero, with the
        /// depth reduced by one per step, so a depth of n looks n levels above the direct parents.
        /// Example: element E has a non-model parent P, whose parent is model M; a depth of 0 gives
        /// an empty list, and a depth of 1 gives M.
        /// </summary>
        internal static AFNamedCollectionList<AFModel> GetAllTheModelParents(AFElement element, int lookUpMultipleLevels)
        {
            if (!AFValid(element)) return null;
            AFNamedCollectionList<AFModel> allModelParents = new AFNamedCollectionList<AFModel>();
            GetParentsState state = null;
            AFNamedCollectionList<AFElement> currParents = AFHelper.GetInitialParents(element, out state);
            while (currParents != null && currParents.Count > 0)
            {
                foreach (AFElement parent in currParents)
                {
                    if (parent is AFModel)
                    {
                        AFModel model = parent as AFModel;
                        if (AFValid(model))
                        {
                            if (!allModelParents.Contains(model))
                            {
                                allModelParents.Add(model);
                            }
                        }
                    }
                    else if (AFValid(parent)) 
                    {
                        if (lookUpMultipleLevels > 0)
                        {
                            // The parent passed AFValid just before this call, so the recursive
                            // call returns a list rather than null.
                            AFNamedCollectionList<AFModel> models = AFHelper.GetAllTheModelParents(parent, lookUpMultipleLevels - 1);
                            foreach (AFModel model in models)
                            {
                                if (AFValid(model))
                                {
                                    if (!allModelParents.Contains(model))
                                    {
                                        allModelParents.Add(model);
                                    }
                                }
                            }
                        }
                    }
                }
                // The next page is requested for the original element, not for the parent just
                // searched, so the recursion leaves this loop's paging state untouched.
                currParents = AFHelper.GetNextParents(element, ref state);
            }
            return allModelParents;
        }
        /// <summary>
        /// Maps a container-like object to its child element collection. An AFElements is returned
        /// as is, elements and models give their Elements, and an event frame gives its
        /// ReferencedElements; anything else, including null, gives null.
        /// </summary>
        internal static AFElements GetAFElements(object afobject)
        {
            if (afobject is AFElements)
            {
                return afobject as AFElements;
            }
            AFElement element = afobject as AFElement;
            if (element != null)
            {
                return element.Elements;
            }
            AFModel model = afobject as AFModel;
            if (model != null)
            {
                return model.Elements;
            }
            AFEventFrame eventFrame = afobject as AFEventFrame;
            if (eventFrame != null)
            {
                return eventFrame.ReferencedElements;
            }
            return null;
        }

        /// <summary>
        /// For a path that begins with kPISystemStart, removes the prefix, then drops up to two
        /// leading backslash-separated segments and trims the result; for example, prefix +
        /// "Sys\DB\Elem|Attr" becomes "Elem|Attr". A segment is removed only when something follows
        /// its backslash, so prefix + "Sys\" stays "Sys\". Paths without the prefix are only
        /// trimmed, and any exception leaves the partly processed path as the result.
        /// </summary>
        internal static string StripDatabaseFromPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return path;
            try
            {
                if (path.StartsWith(kPISystemStart))
                {
                    path = path.Substring(kPISystemStart.Length);
                    for (int i = 0; i < 2; i++)
                    {
                        int index = path.IndexOf(@"\");
                        if (index >= 0)
                        {
                            index += 1;
                            if (index < path.Length)
                            {
                                path = path.Substring(index);
                            }
                        }
                    }
                }
                path = path.Trim();
            }
            catch (Exception) { }
            return path;
        }

        /// <summary>
        /// For a path starting with kPISystemStart, replaces the text after the first backslash, up
        /// to the next backslash or list delimiter, with substitutePIPointName. Example: prefix +
        /// "Srv\OldTag" + delimiter + "rest" with "New" gives prefix + "Srv\New" + delimiter +
        /// "rest". A null substitute counts as empty, which removes the name. Blank paths, paths
        /// without the prefix and paths with no backslash after it come back unchanged as the
        /// original string, whereas a rebuilt result starts from the trimmed path.
        /// </summary>
        internal static string SubstitutePIPointName(AFAttribute attribute, string path, string substitutePIPointName, bool tagCreation, string attributesPortion)
        {
            string test = path.Trim();
            if (string.IsNullOrEmpty(test))
            {
                return path;
            }
            if (!test.StartsWith(AFHelper.kPISystemStart))
            {
                return path;
            }
            if (substitutePIPointName == null)
            {
                substitutePIPointName = string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(AFHelper.kPISystemStart);
            bool bFoundOneSubstitution = false;
            bool bWaitingOnAnotherCharacter = false;
            test = test.Substring(kPISystemStart.Length);

            // Copies characters until the first backslash, which triggers writing the substitute.
            // While bWaitingOnAnotherCharacter is set, characters of the old name are dropped
            // until a backslash or the first character of ksListDelimiter ends it. After that
            // everything is copied, and later backslashes no longer cause a substitution.
            foreach (char c in test)
            {
                if (bWaitingOnAnotherCharacter)
                {
                    if (c == '\\' || c == AFHelper.ksListDelimiter[0])
                    {
                        bWaitingOnAnotherCharacter = false;
                        sb.Append(c);
                        bFoundOneSubstitution = true;
                    }
                }
                else if (!bFoundOneSubstitution && c == '\\')
                {
                    bWaitingOnAnotherCharacter = true;
                    sb.Append(c);
                    sb.Append(substitutePIPointName);
                }
                else
                {
                    sb.Append(c);
                }
            }

            // The path ended inside the old name, as in prefix + "Srv\OldTag"; the name is still
            // counted as replaced, which gives prefix + "Srv\New".
            if (bWaitingOnAnotherCharacter)
            {
                bFoundOneSubstitution = true;
            }

            if (!bFoundOneSubstitution) //Nothing was found!
            {
                return path;
            }

            // For tag creation, point settings are appended, each preceded by ksListDelimiter:
            // pointtype with its leading type characters removed, digitalset for digital points,
            // and the caller's attributesPortion. These are added only when a point type string
            // was found. ptclassname is appended on its own whenever GetPIPointType supplied a
            // class name.
            if (tagCreation && attribute != null )
            {
                bool bDigital = false;
                string pointClassName = null;
                string stringType = AFHelper.GetPIPointType(attribute, ref pointClassName, ref bDigital);
                if (!string.IsNullOrEmpty(stringType))
                {
                    sb.Append(AFHelper.ksListDelimiter);
                    sb.AppendFormat("pointtype={0}", AFType.RemoveLeadingPointTypeCharacters(stringType));

                    // if the attribute type is an enumeration, we need the digital state set
                    if (bDigital)
                    {
                        AFHelper.AddDigitalStateInfo(attribute, sb);
                    }

                    // pass along any attribute properties
                    if (!string.IsNullOrEmpty(attributesPortion))
                    {
                        sb.Append(AFHelper.ksListDelimiter);
                        sb.Append(attributesPortion);
                    }
                }

                if (!string.IsNullOrEmpty(pointClassName))
                {
                    sb.Append(AFHelper.ksListDelimiter);
                    sb.AppendFormat("ptclassname={0}", pointClassName);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Appends the digital state set name of the attribute's resolved PIPoint, loading the
        /// "digitalset" point attribute first so that GetAttribute can return it. Nothing is
        /// appended when the attribute is invalid, there is no PIPoint, the set name is empty, or
        /// any step throws.
        /// </summary>
        private static void AddDigitalStateInfo(AFAttribute attribute, StringBuilder str)
        {
            if (!AFValid(attribute)) return;
            if (str == null) return;
            try
            {
                string digitalSetName = null;

                PIPoint pi = attribute.PIPoint as PIPoint;
                if (pi == null) return;

                pi.LoadAttributes("digitalset");
                digitalSetName = pi.GetAttribute("digitalset") as string;
                if (string.IsNullOrEmpty(digitalSetName)) return;

                str.Append(AFHelper.ksListDelimiter);
                str.AppendFormat("digitalset={0}", digitalSetName);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Prefers the type of the attribute's resolved PIPoint. If resolving it throws or yields
        /// no PIPoint, it falls back to a type string derived from the attribute's value Type
        /// through AFType, leaves digital false and does not touch pointClassName. With a point,
        /// digital reflects PIPointType.Digital, and pointClassName is set when the point has a
        /// class.
        /// </summary>
        private static string GetPIPointType(AFAttribute attribute, ref string pointClassName, ref bool digital)
        {
            digital = false;
            if (attribute == null)
            {
                return null;
            }
            PIPoint pi = null;
            try
            {
                pi = attribute.PIPoint as PIPoint;
            }
            catch
            {
                pi = null;
            }
            if (pi == null)
            {
                return AFType.GetPIPointTypeString(new AFType(attribute.Type));
            }
            digital = (pi.PointType == PIPointType.Digital);
            if (pi.PointClass != null)
            {
                pointClassName = pi.PointClass.Name;
            }
            return pi.PointType.ToString();
        }

        /// <summary>
        /// Accepts either an AFBaseSearches collection or a single AFSearchBase and returns the
        /// search's AFBaseSearches; any other object, including null, gives null.
        /// </summary>
        internal static AFBaseSearches GetBaseSearches(object inObj)
        {
            if (inObj == null) return null;
            if (inObj is AFBaseSearches)
            {
                return inObj as AFBaseSearches;
            }
            if (inObj is AFSearchBase)
            {
                AFSearchBase search = inObj as AFSearchBase;
                return search.AFBaseSearches;
            }
            return null;
        }

        /// <summary>
        /// An object counts as top level when GetOwningObject finds no owner or the owner is an
        /// AFDatabase. Null objects, IList collections and IAFList collections are never top level.
        /// </summary>
        internal static bool IsTopLevelObject(object afobject)
        {
            if (afobject == null) return false;
            if (afobject is IList) return false;
            if (afobject is IAFList) return false;
            object owningObject = GetOwningObject(afobject);
            if (owningObject == null) return true;
            if (owningObject is AFDatabase) return true;
            return false;
        }

        /// <summary>
        /// Builds the list of PreCannedComboBoxItem from every PreCannedTime value once, caches it
        /// in mPreCannedTimes and reuses it on later calls. NoneNoCustomMapping is shown with the
        /// custom-mapping label, and every other value with its enum display string.
        /// </summary>
        internal static void FillPreCannedCombo(AFComboBox combo)
        {
            if (combo == null) return;
            combo.DataSource = null;
            combo.Items.Clear();
            Array a = Enum.GetValues(typeof(OSIsoft.AF.UI.Search.PreCannedTime));
            if (mPreCannedTimes == null)
            {
                mPreCannedTimes = new List<PreCannedComboBoxItem>();
                if (a != null && a.Length > 0)
                {
                    foreach (Object o in a)
                    {
                        OSIsoft.AF.UI.Search.PreCannedTime pct = (OSIsoft.AF.UI.Search.PreCannedTime)o;
                        if (pct == OSIsoft.AF.UI.Search.PreCannedTime.NoneNoCustomMapping)
                        {
                            mPreCannedTimes.Add(new PreCannedComboBoxItem(pct, Properties.Resources.LABEL_CustomMapping));
                        }
                        else
                        {
                            mPreCannedTimes.Add(new PreCannedComboBoxItem(pct, GetEnumTypeString(o)));
                        }
                    }
                }
            }
            if (mPreCannedTimes != null)
            {
                // The combo is bound to its own copy of the cached list, so every combo filled this
                // way shows the same item instances.
                combo.DataSource = new List<PreCannedComboBoxItem>(mPreCannedTimes);
                if (a != null && a.Length > 0)
                {
                    foreach (Object o in a)
                    {
                        OSIsoft.AF.UI.Search.PreCannedTime pct = (OSIsoft.AF.UI.Search.PreCannedTime)o;
                        if (pct != OSIsoft.AF.UI.Search.PreCannedTime.NoneNoCustomMapping)
                        {
                            string label = GetEnumTypeString(o);
                            combo.FindString(label);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the enum values themselves as items, in the fixed order given by the Add calls
        /// rather than the enum's declaration order: the four range types first, then, unless
        /// excludeSingleTimes is set, the four single-bound types held in exclusions.
        /// </summary>
        internal static void FillAFEventFrameSearchTypeCombo(AFComboBox combo, bool excludeSingleTimes)
        {
            if (combo == null) return;
            combo.Items.Clear();

            Array a = Enum.GetValues(typeof(OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType));
            if (a != null && a.Length > 0)
            {
                List<AFBaseEventFrameCriteria.EventFrameSearchType> exclusions = new List<AFBaseEventFrameCriteria.EventFrameSearchType>()
                {
                    AFBaseEventFrameCriteria.EventFrameSearchType.EndingAfter,
                    AFBaseEventFrameCriteria.EventFrameSearchType.EndingBefore,
                    AFBaseEventFrameCriteria.EventFrameSearchType.StartingAfter,
                    AFBaseEventFrameCriteria.EventFrameSearchType.StartingBefore
                };

                //make sure to get the order correct
                combo.Items.Add(AFBaseEventFrameCriteria.EventFrameSearchType.ActiveBetween);
                combo.Items.Add(AFBaseEventFrameCriteria.EventFrameSearchType.EndingBetween);
                combo.Items.Add(AFBaseEventFrameCriteria.EventFrameSearchType.StartingBetween);
                combo.Items.Add(AFBaseEventFrameCriteria.EventFrameSearchType.EntirelyBetween);

                if (!excludeSingleTimes)    //add the exclusions
                {
                    foreach (AFBaseEventFrameCriteria.EventFrameSearchType item in exclusions)
                    {
                        combo.Items.Add(item);
                    }
                }

                foreach (OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType o in a)
                {
                    if (!excludeSingleTimes || !exclusions.Contains(o))
                    {
                        string label = GetEnumTypeString(o);
                        combo.FindString(label);
                    }
                }
            }
        }

        /// <summary>
        /// Items are ComboResourceItem wrappers. ByTimeRange is added first when includeTimeRange
        /// is set, so the index of each directional mode shifts by one depending on that flag.
        /// </summary>
        internal static void FillAFEventFrameSearchModeCombo(AFComboBox combo, bool includeTimeRange)
        {
            if (combo == null) return;
            combo.Items.Clear();
            if (includeTimeRange)
            {
                combo.Items.Add(new ComboResourceItem(EventFrameComboSearchValue.ByTimeRange));
            }
            combo.Items.Add(new ComboResourceItem(EventFrameComboSearchValue.BackwardFromStartTime));
            combo.Items.Add(new ComboResourceItem(EventFrameComboSearchValue.BackwardFromEndTime));
            combo.Items.Add(new ComboResourceItem(EventFrameComboSearchValue.ForwardFromStartTime));
            combo.Items.Add(new ComboResourceItem(EventFrameComboSearchValue.ForwardFromEndTime));
        }

        /// <summary>
        /// Tests only for the EventFrame identity; objects that report ActualEventFrame or
        /// ManualEventFrame give false.
        /// </summary>
        internal static bool IsActualEventFrame(object afobject)
        {
            return (GetIdentity(afobject) == AFIdentity.EventFrame);
        }

        /// <summary>
        /// Maps an object identity to the combined identity used for its category collection; for
        /// example, TimeRuleSchedule maps to AnalysisTemplateAndCategories and Model maps to
        /// ElementAndElementTemplate. Identities not listed give AFIdentity.Fail.
        /// </summary>
        internal static AFIdentity GetCategoryCollectionIdentity(AFIdentity identity)
        {
            AFIdentity collectionIdentity = AFIdentity.Fail;
            switch (identity)
            {
                case AFIdentity.AnalysisTemplate:
                case AFIdentity.Analysis:
                case AFIdentity.SignalSchedule:
                case AFIdentity.TimeRuleSchedule:
                case AFIdentity.AnalysisTemplateAndCategories:
                case AFIdentity.CategoryAnalysis:
                    collectionIdentity = AFIdentity.AnalysisTemplateAndCategories;
                    break;
                case AFIdentity.PathAttribute:
                case AFIdentity.TransferAttribute:
                case AFIdentity.ExpressionAttribute:
                case AFIdentity.AttributeTemplate:
                case AFIdentity.PIPointAttribute:
                case AFIdentity.AttributeTemplateAndPathAttribute:
                case AFIdentity.CategoryAttribute:
                    collectionIdentity = AFIdentity.AttributeTemplateAndPathAttribute;
                    break;
                case AFIdentity.NotificationReportAndCategories:
                case AFIdentity.NotificationReportCategory:
                case AFIdentity.NotificationReport:
                case AFIdentity.NotificationReportTemplate:
                    collectionIdentity = AFIdentity.NotificationReportAndCategories;
                    break;
                case AFIdentity.NotificationRuleTemplate:
                case AFIdentity.CategoryNotificationRule:
                case AFIdentity.Notification:
                case AFIdentity.NotificationAndCategories:
                    collectionIdentity = AFIdentity.NotificationAndCategories;
                    break;
                case AFIdentity.NotificationContactAndCategories:
                case AFIdentity.NotificationContactCategory:
                case AFIdentity.NotificationContact:
                case AFIdentity.NotificationContactTemplate:
                    collectionIdentity = AFIdentity.NotificationContactAndCategories;
                    break;
                case AFIdentity.ElementTemplate:
                case AFIdentity.ElementAndElementTemplate:
                case AFIdentity.CategoryElement:
                case AFIdentity.EventFrameTemplate:
                case AFIdentity.EventFrame:
                case AFIdentity.ElementSearch:
                case AFIdentity.EventFrameSearch:
                case AFIdentity.ElementList:
                case AFIdentity.PISystemBrowser:
                case AFIdentity.EventFrameList:
                case AFIdentity.Element:
                case AFIdentity.ActualEventFrame:
                case AFIdentity.ManualEventFrame:
                case AFIdentity.Model:
                    collectionIdentity = AFIdentity.ElementAndElementTemplate;
                    break;
            }
            return collectionIdentity;
        }

        /// <summary>
        /// Every identity supports a template except seven: path, transfer and expression
        /// attributes, and notification reports and contacts together with their template
        /// identities. Unknown identities also return true.
        /// </summary>
        internal static bool SupportsTemplate(AFIdentity identity)
        {
            bool supportsTemplate = true;
            if ((identity == AFIdentity.PathAttribute)
                ||(identity == AFIdentity.TransferAttribute)
                ||(identity == AFIdentity.ExpressionAttribute)
                ||(identity == AFIdentity.NotificationReport)
                ||(identity == AFIdentity.NotificationReportTemplate)
                ||(identity == AFIdentity.NotificationContact)
                ||(identity == AFIdentity.NotificationContactTemplate))
            {
                supportsTemplate = false;
            }
            else
            {
                supportsTemplate = true;
            }
            return supportsTemplate;
        }

        /// <summary>
        /// Takes the identity from the object, then replaces it with the contents identity for a
        /// search or the item identity for a list, so a list of elements is judged as elements. If
        /// an object is both a search and a list, the list's identity wins because it is checked
        /// last. AFTemplateType objects are refused first, and the object must not be null because
        /// GetType is called on it.
        /// </summary>
        internal static bool SupportsCategorize(object afobject)
        {
            if (afobject.GetType() == typeof(AFTemplateType)) return false;

            AFIdentity identity = GetIdentity(afobject);

            if (afobject is AFSearchBase)
            {
                AFSearchBase baseSearch = afobject as AFSearchBase;
                identity = baseSearch.SearchContentsIdentity;
            }
            if (afobject is IAFList)
            {
                IAFList baseSearch = afobject as IAFList;
                identity = baseSearch.ItemIdentity;
            }

            return SupportsCategorize(identity);
        }

        /// <summary>
        /// Works as an allow-list: the listed identities give true, and anything else, including
        /// the combined "AndCategories" identities and Fail, gives false.
        /// </summary>
        internal static bool SupportsCategorize(AFIdentity identity)
        {
            bool result = false;
            switch (identity)
            {
                case AFIdentity.AnalysisTemplate:
                case AFIdentity.Analysis:
                case AFIdentity.SignalSchedule:
                case AFIdentity.TimeRuleSchedule:
                case AFIdentity.PathAttribute:
                case AFIdentity.TransferAttribute:
                case AFIdentity.ExpressionAttribute:
                case AFIdentity.AttributeTemplate:
                case AFIdentity.PIPointAttribute:
                case AFIdentity.ElementTemplate:
                case AFIdentity.EventFrameTemplate:
                case AFIdentity.EventFrame:
                case AFIdentity.ElementSearch:
                case AFIdentity.EventFrameSearch:
                case AFIdentity.ElementList:
                case AFIdentity.PISystemBrowser:
                case AFIdentity.EventFrameList:
                case AFIdentity.NotificationReport:
                case AFIdentity.NotificationReportTemplate:
                case AFIdentity.NotificationContact:
                case AFIdentity.NotificationContactTemplate:
                case AFIdentity.Element:
                case AFIdentity.ActualEventFrame:
                case AFIdentity.ManualEventFrame:
                case AFIdentity.Model:
                case AFIdentity.NotificationRuleTemplate:
                case AFIdentity.Notification:
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Resolves the identity the same way SupportsCategorize does, without the AFTemplateType
        /// exception, and lets the identity overload decide.
        /// </summary>
        internal static bool SupportsCapture(object afobject)
        {
            AFIdentity identity = GetIdentity(afobject);

            if (afobject is AFSearchBase)
            {
                AFSearchBase baseSearch = afobject as AFSearchBase;
                identity = baseSearch.SearchContentsIdentity;
            }
            if (afobject is IAFList)
            {
                IAFList baseSearch = afobject as IAFList;
                identity = baseSearch.ItemIdentity;
            }

            return SupportsCapture(identity);
        }

        /// <summary>
        /// Searches are refused outright, and lists are judged by their item identity. A list whose
        /// identity is one of the pattern containers is approved without any template check. Any
        /// other object must be an AFObject; if its identity is a pattern container, it also needs
        /// a template from GetTemplate with a non-empty NamingPattern, while an AFObject of any
        /// other identity returns true. Example: an element whose template has a naming pattern
        /// gives true, and an element with no template gives false.
        /// </summary>
        internal static bool SupportsNamePattern(object afobject)
        {
            AFIdentity identity = GetIdentity(afobject);

            if (afobject is AFSearchBase)
            {
                return false;
            }
            if (afobject is IAFList)
            {
                IAFList baseSearch = afobject as IAFList;
                identity = baseSearch.ItemIdentity;
            }

            bool containerSupportsPattern = false;
            switch (identity)
            {
                case AFIdentity.TemplateType:
                case AFIdentity.ElementTemplateAndCategories:
                case AFIdentity.ElementTemplate:
                case AFIdentity.EventFrameTemplate:
                case AFIdentity.EventFrame:
                case AFIdentity.ElementList:
                case AFIdentity.Element:
                case AFIdentity.ActualEventFrame:
                case AFIdentity.ManualEventFrame:
                    containerSupportsPattern = true;
                    break;
                default:
                    containerSupportsPattern = false;
                    break;
            }

            if (containerSupportsPattern && afobject is IAFList)
            {
                //if is the collection there, don't ask the template, just approve it
                return true; 
            }

            AFObject afobj = afobject as AFObject;
            if (afobj == null) return false;
            if (containerSupportsPattern)
            {
                AFElementTemplate template = GetTemplate(afobj);
                if (template == null) return false;
                if (string.IsNullOrEmpty(template.NamingPattern)) return false;
            }
            return true;
        }


        /// <summary>
        /// Invalid objects, as judged by AFValid, yield null instead of their Template, here and in
        /// the two getters that follow.
        /// </summary>
        internal static AFElementTemplate GetElementTemplate(AFBaseElement element)
        {
            if (!AFValid(element)) return null;
            return element.Template;
        }

        internal static AFAnalysisTemplate GetAnalysisTemplate(AFAnalysis analysis)
        {
            if (!AFValid(analysis)) return null;
            return analysis.Template;
        }

        internal static AFNotificationContactTemplate GetNotificationTemplate(AFNotificationContact notificationContact)
        {
            if (!AFValid(notificationContact)) return null;
            return notificationContact.Template;
        }

        /// <summary>
        /// Only elements and event frames give an AFElementTemplate. An object with, for example,
        /// the ElementTemplate identity that is neither of these gets null, so SupportsNamePattern
        /// refuses it.
        /// </summary>
        private static AFElementTemplate GetTemplate(AFObject afobject)
        {
            if (afobject == null) return null;
            AFElement element = afobject as AFElement;
            if (element != null)
            {
                return element.Template;
            }
            AFEventFrame eventFrame = afobject as AFEventFrame;
            if (eventFrame != null)
            {
                return eventFrame.Template;
            }
            return null;
        }

        /// <summary>
        /// Only four identities qualify; ManualEventFrame is included while ActualEventFrame is
        /// not.
        /// </summary>
        internal static bool SupportsCapture(AFIdentity identity)
        {
            bool result = false;
            switch (identity)
            {//these are currently the only AF objects that support Capture Object
                case AFIdentity.ElementTemplate:
                case AFIdentity.Element:
                case AFIdentity.ManualEventFrame:
                case AFIdentity.EventFrame:
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Recognises the PI Point data reference by its plug-in name, ignoring case.
        /// </summary>
        internal static bool IsPIPointDataReference(AFPlugIn plugin)
        {
            if (plugin == null) return false;
            return string.Equals(plugin.Name, "PI Point", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns false for an attribute that fails AFValid or has no data reference plug-in,
        /// before the name test.
        /// </summary>
        internal static bool IsPIPointDataReference(AFAttribute attribute)
        {
            if (!AFValid(attribute)) return false;
            AFPlugIn plugin = attribute.DataReferencePlugIn;
            if (plugin == null) return false;
            return IsPIPointDataReference(plugin);
        }

        /// <summary>
        /// An exact match on "PI Point Array" regardless of case, so the "PI Point" test and this
        /// one never both match the same plug-in.
        /// </summary>
        internal static bool IsPIPointArrayDataReference(AFPlugIn plugin)
        {
            if (plugin == null) return false;
            return string.Equals(plugin.Name, "PI Point Array", StringComparison.OrdinalIgnoreCase);
        }

        internal static bool IsPIPointArrayDataReference(AFAttribute attribute)
        {
            if (!AFValid(attribute)) return false;
            AFPlugIn plugin = attribute.DataReferencePlugIn;
            if (plugin == null) return false;
            return IsPIPointArrayDataReference(plugin);
        }

        internal static bool UnsupportedVersion(PIServer server)
        {
            if (server == null) return true;
            try
            {
                if (string.IsNullOrEmpty(server.ServerVersion)) return false;
                Version version = GetServerVersion(server.ServerVersion);
                if (version == null) return true;
                if (version.Major < 3) return true;
                if (version.Minor < 4) return true;
                if (version.Build < 380) return true;
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Keeps the text before the first space, or the whole string when it has none. Null input
        /// or text that Version cannot parse throws to the caller.
        /// </summary>
        internal static Version GetServerVersion(string serverVersion)
        {
            string[] serverParts = serverVersion.Split(' ');
            return new Version(serverParts[0]);
        }

        /// <summary>
        /// Resolves a SID string to an account name. When the lookup returns the SID text itself,
        /// it is treated as unresolved; if a host name is given, the lookup is retried on that host
        /// and the result is prefixed as host\account. Example: an unresolved SID found as "svc" on
        /// host "H" gives "H\svc". A string that is not a valid SID gives null, and a failed host
        /// lookup is swallowed, which keeps the first result.
        /// </summary>
        internal static string GetAccountName(string sid, string hostName)
        {
            string acctName = null;
            SecurityIdentifier sID = GetSID(sid);
            if (sID != null)
            {
                acctName = AFSecurity.GetAccountNameForSID(sID, true);
                if (string.Equals(sid, acctName, StringComparison.OrdinalIgnoreCase))
                {
                    if (!string.IsNullOrEmpty(hostName))
                    {
                        try
                        {
                            string localAcctName = AFSecurity.GetAccountNameForSID(sID, true, hostName);
                            if (!string.IsNullOrEmpty(localAcctName))
                            {
                                acctName = string.Format("{0}\\{1}", hostName, localAcctName);
                            }
                        }
                        catch (Exception) { }
                    }
                }
                return acctName;
            }
            return null;
        }

        /// <summary>
        /// Checks only the prefix: any string starting with "S-", in any case, passes, and full
        /// parsing is left to GetSID.
        /// </summary>
        internal static bool IsValidSID(string sid)
        {
            if (string.IsNullOrEmpty(sid))
                return false;
            return sid.StartsWith("S-", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns null rather than throwing for empty strings, strings without the "S-" prefix and
        /// strings that SecurityIdentifier rejects, because its constructor's exceptions are
        /// caught.
        /// </summary>
        internal static SecurityIdentifier GetSID(string sid)
        {
            if (string.IsNullOrEmpty(sid))
                return null;
            if (!IsValidSID(sid))
                return null;
            try
            {
                return new SecurityIdentifier(sid);
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// Looks the name up without a host first and retries with hostName only when the name is
        /// not mapped. The retry is not guarded, so its exceptions reach the caller, as do any
        /// other exceptions from the first lookup.
        /// </summary>
        internal static SecurityIdentifier GetSIDfromAccountName(string acctName, string hostName)
        {
            SecurityIdentifier aSid = null;
            try
            {
                aSid = AFSecurity.GetSIDForAccountName(acctName);
            }
            catch (IdentityNotMappedException)
            {
                aSid = AFSecurity.GetSIDForAccountName(acctName, hostName);
            }
            return aSid;
        }

        internal static void SetCulture(string culture)
        {
        }

        /// <summary>
        /// Loads the culture at most once: when mCurrentCulture already holds a value, including an
        /// empty string, the registry is not read. A missing registry value leaves the field null,
        /// so a later call tries again.
        /// </summary>
        internal static void RestoreLanguage()
        {
            if (mCurrentCulture != null) return;

            mCurrentCulture = UserSettings.GetRegistryString(kLanguageLocationKey, kLanguageName, null);
        }

        /// <summary>
        /// Writes to the same registry key and value name that RestoreLanguage reads, and skips
        /// null or empty values so that a blank never overwrites a stored choice.
        /// </summary>
        private static void SaveLanguage()
        {
            if (string.IsNullOrEmpty(mCurrentCulture)) return;
            UserSettings.SaveRegistryString(kLanguageLocationKey, kLanguageName, mCurrentCulture);
        }

        /// <summary>
        /// Returns null until RestoreLanguage finds a stored value or SetCurrentCulture accepts
        /// one.
        /// </summary>
        internal static string GetCurrentCulture()
        {
            return mCurrentCulture;
        }

        /// <summary>
        /// Changes only the in-memory value; an empty name or one rejected by
        /// SelectCultureDlg.IsValidCulture is ignored and the previous culture kept. Storing the
        /// value is a separate step done by SaveLanguage.
        /// </summary>
        internal static void SetCurrentCulture(string culture)
        {
            if (string.IsNullOrEmpty(culture)) return;

            if (!SelectCultureDlg.IsValidCulture(culture)) return;

            mCurrentCulture = culture;
        }
    }
}
