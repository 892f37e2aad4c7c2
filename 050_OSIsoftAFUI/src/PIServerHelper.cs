using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Helper class for working with PIServers.
    /// </summary>
    public static class PIServerHelper
    {
        #region AFIdentities

        /// <summary>
        /// Identity for PIServer.
        /// </summary>
        public const AFIdentity AFIdentity_PIServer = AFIdentity.PISDKPIServer;
        /// <summary>
        /// Identity for PIPointList.
        /// </summary>
        public const AFIdentity AFIdentity_PIPointList = AFIdentity.PISDKPIPointList;
        /// <summary>
        /// Identity for PointList.
        /// </summary>
        public const AFIdentity AFIdentity_PointList = AFIdentity.PISDKPointList;
        /// <summary>
        /// Identity for PIPoint.
        /// </summary>
        public const AFIdentity AFIdentity_PIPoint = AFIdentity.PISDKPIPoint;

        /// <summary>
        /// Checks to see if a specific AFIdentity is one of the regular PISDK types.
        /// </summary>
        public static bool IsPISDKIdentity(AFIdentity identity)
        {
            bool bResult = false;
            // True only for the four PISDK identities; every other identity gives false.
            switch (identity)
            {
                case AFIdentity.PISDKPIPoint:
                case AFIdentity.PISDKPIServer:
                case AFIdentity.PISDKPIPointList:
                case AFIdentity.PISDKPointList:
                    bResult = true;
                    break;

                default:
                    bResult = false;
                    break;
            }

            return bResult;
        }

        #endregion

        #region Tag Masks

        /// <summary>
        /// The localized "Tag Mask" (i.e. "tagmask") and "tag" attribute names used for PI Point name masking
        /// </summary>
        internal static List<string> TagMasks
        {
            get
            {
                if (mTagMasks == null)
                {
                    // Built once on first use: the localized resource name first, then the fixed
                    // server name "tag".
                    mTagMasks = new List<string>() { Properties.Resources.AS_TagMask, "tag" };
                }

                return mTagMasks;
            }
        }

        private static List<string> mTagMasks;

        /// <summary>
        /// Builds three maps, each only while it is still null, so later calls change nothing. They
        /// are: localized name to server name (current culture, case-insensitive), search-command
        /// form of the localized name to server name, and server name to localized name (ordinal,
        /// case-insensitive).
        /// </summary>
        private static void BuildAttributeMappings()
        {
            if (mModifiedAttributes == null)
            {
                // Uses indexer assignment, so two resource names equal under this comparer
                // overwrite each other instead of throwing.
                mModifiedAttributes = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

                mModifiedAttributes[Properties.Resources.AS_PointType] = "pointtype";
                mModifiedAttributes[Properties.Resources.AS_Descriptor] = "descriptor";
                mModifiedAttributes[Properties.Resources.AS_TagMask] = "tag";
                mModifiedAttributes[Properties.Resources.AS_PointClass] = "ptclassname";
                mModifiedAttributes[Properties.Resources.AS_EngineeringUnits] = "engunits";
                mModifiedAttributes[Properties.Resources.AS_PointSource] = "pointsource";
                mModifiedAttributes[Properties.Resources.AS_DisplayDigits] = "displaydigits";
            }


            if (mModifiedAttributesSearchCommands == null && mModifiedAttributes != null)
            {
                mModifiedAttributesSearchCommands = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
                foreach (KeyValuePair<string, string> kvp in mModifiedAttributes)
                {
                    // Keys are the search-command form, so lookups must pass through
                    // GetSearchCommand as well. Two localized names with the same command keep the
                    // later value.
                    mModifiedAttributesSearchCommands[AFCommandAction.GetSearchCommand(kvp.Key)] = kvp.Value;
                }
            }


            if (mAttributesToLocalized == null && mModifiedAttributes != null)
            {
                mAttributesToLocalized = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); // do ordinal compares...
                foreach (KeyValuePair<string, string> kvp in mModifiedAttributes)
                {
                    // Reverse map, for example "engunits" back to the AS_EngineeringUnits resource
                    // text.
                    mAttributesToLocalized[kvp.Value] = kvp.Key;
                }
            }
        }

        private static Dictionary<string, string> mModifiedAttributes;
        private static Dictionary<string, string> mModifiedAttributesSearchCommands;
        private static Dictionary<string, string> mAttributesToLocalized;

        #endregion

        #region Point Types

        /// <summary>
        /// The localized "Point Type" (i.e. "pointtype") and "pointtype" attribute names used for PI Point attributes
        /// </summary>
        internal static List<string> PointTypes
        {
            get
            {
                if (mPointTypes == null)
                {
                    mPointTypes = new List<string>() { Properties.Resources.AS_PointType, "pointtype" };
                }

                return mPointTypes;
            }
        }

        private static List<string> mPointTypes;

        #endregion

        #region Descriptors

        /// <summary>
        /// The localized "Descriptor" (i.e. "descriptor") and "descriptor" attribute names used for PI Point attributes
        /// </summary>
        internal static List<string> Descriptors
        {
            get
            {
                if (mDescriptors == null)
                {
                    mDescriptors = new List<string>() { Properties.Resources.AS_Descriptor, "descriptor" };
                }

                return mDescriptors;
            }
        }

        private static List<string> mDescriptors;

        #endregion

        #region Built-In PI Point Attributes
        
        private static string FindModifiedAttributes(string localized)
        {
            // Returns empty for null, empty or unmatched input, never null.
            if (String.IsNullOrEmpty(localized))
                return String.Empty;

            BuildAttributeMappings();

            string lookupCommand = AFCommandAction.GetSearchCommand(localized);
            if (mModifiedAttributesSearchCommands.ContainsKey(lookupCommand))
            {
                return mModifiedAttributesSearchCommands[lookupCommand];
            }
            return string.Empty;
        }

        #endregion

        #region GetPIPointAttribute

        internal static string GetPIPointAttribute(string localizedString)
        {
            // Translates a localized name to the server attribute name. Null, empty and unknown
            // names come back unchanged.
            if (String.IsNullOrEmpty(localizedString))
                return localizedString;

            string modifiedAttribute = FindModifiedAttributes(localizedString);
            if (!String.IsNullOrEmpty(modifiedAttribute))
                return modifiedAttribute;

            return localizedString;
        }

        #endregion

        #region GetLocalizedPIPointAttribute
        internal static bool HasLocalizedPIPointAttribute(string attribute)
        {
            if (String.IsNullOrEmpty(attribute))
                return false;

            // Does not build the mappings itself, so this stays false until another call has built
            // them.
            if ((mAttributesToLocalized == null) || (mAttributesToLocalized.Count <= 0))
                return false;

            return mAttributesToLocalized.ContainsKey(attribute);
        }

        internal static string GetLocalizedPIPointAttribute(string attribute)
        {
            // Reverse of GetPIPointAttribute; names not in the map are returned unchanged.
            if (String.IsNullOrEmpty(attribute))
                return attribute;

            BuildAttributeMappings();

            if ((mAttributesToLocalized != null) && (mAttributesToLocalized.ContainsKey(attribute)))
                return mAttributesToLocalized[attribute];

            return attribute;
        }
        #endregion

        private static bool Connect(PIServer server)
        {
            if (server == null)
                return false;

            try
            {
                // An existing connection is reused. A failed attempt, including one that throws,
                // yields false.
                if (server.ConnectionInfo.IsConnected)
                    return true;

                server.Connect(false, null);
                return server.ConnectionInfo.IsConnected;
            }
            catch (Exception)
            { }

            return false;
        }

        /// <summary>
        /// Get the common point attributes and the extended attributes for a PI server.
        /// </summary>
        /// <param name="server">The PI server to query.</param>
        /// <returns>The combined list of common and extended point attributes.</returns>
        internal static IList<string> GetPICommonPointAttributes(PIServer server)
        {
            // Returns null, not an empty list, for a null server, a failed connection or a server
            // that reports no names.
            List<string> attributes = null;

            if(server == null)
            {
                return attributes;
            }

            if(!Connect(server))
            {
                return attributes;
            }

            ICollection<string> names = server.GetPointAttributeNames();
            if ((names == null) || (names.Count <= 0))
                return attributes;

            attributes = new List<string>(names);
            // The following are not documented in the PI SDK .Net API doc, but they are true attributes of points
            List<string> additionalAttributes = new List<string>()
            {
                Properties.NonTranslatable.AS_Value,
                Properties.NonTranslatable.AS_TimeStamp,
                Properties.NonTranslatable.AS_IsGood,
                Properties.NonTranslatable.AS_Annotated,
                Properties.NonTranslatable.AS_Substituted,
                Properties.NonTranslatable.AS_Questionable,
            };
            if (attributes.Any())
            {
                // Adds the six extra names after the server's own names, skipping only exact
                // case-sensitive matches, so a server name that differs only in case stays beside
                // its extra counterpart.
                attributes.AddRange(additionalAttributes.Where(ca => !attributes.Any(a => a == ca)));
            }

            return attributes;
        }

        /// <summary>
        /// Get the point attributes for PI Servers.
        /// </summary>
        /// <param name="servers">The PI Servers to query</param>
        /// <param name="excludedAttributes">
        /// List of point attributes to exclude from the common list and from the extended attribute list.
        /// </param>
        /// <returns>The combined list of common and extended point attributes.</returns>
        internal static List<string> GetPICommonPointAttributes(List<PIServer> servers, HashSet<string> excludedAttributes)
        {
            if (servers == null || servers.Count <= 0)
                return null;

            // The default comparer is ordinal and case-sensitive, so names differing only in case
            // are both kept.
            HashSet<string> attributes = new HashSet<string>();

            foreach (PIServer server in servers)
            {
                // Null servers, unreachable servers and servers that report no names are skipped
                // without failing the merge.
                if (server == null)
                    continue;

                IList<string> applicable = GetPICommonPointAttributes(server);
                if ((applicable == null) || (applicable.Count <= 0))
                    continue;

                foreach (string attribute in applicable)
                {
                    if (String.IsNullOrEmpty(attribute) || attributes.Contains(attribute))
                        continue;
                    //Check excludedAttributes
                    if (excludedAttributes != null && excludedAttributes.Count > 0 && excludedAttributes.Contains(attribute))
                    {
                        continue;
                    }
                    attributes.Add(attribute);
                }
            }

            // Returns null rather than an empty list when no server contributes a name.
            if ((attributes == null) || (attributes.Count <= 0))
                return null;

            return attributes.ToList();
        }

        /// <summary>
        /// Get the point attributes for PI Servers returned as <see cref="ComboResourceCollection"/>.
        /// Each item in collection has value and display member set to the attribute name. 
        /// </summary>
        /// <param name="servers">The PI Servers to query</param>
        /// <param name="excludedAttributes">
        /// List of point attributes to exclude from the common list and from the extended attribute list.
        /// </param>
        /// <returns>The combined list of common and extended point attributes</returns>
        internal static ComboResourceCollection GetComboResourcesForPICommonPointAttributes(List<PIServer> servers, HashSet<string> excludedAttributes)
        {
            if (servers == null || servers.Count <= 0)
            {
                return null;
            }

            ComboResourceCollection resources = new ComboResourceCollection();

            // A null from the merge reaches the foreach and is absorbed by the outer catch, so the
            // result is then an empty collection, not null.
            try
            {
                // GetPICommonPointAttributes - Returns list of all applicable attribute names,
                //  it will exclude duplicates and combined attribute names of Extended PI and PI SDK.
                //  Returning list will also exclude excludedAttributes.
                foreach (string attribute in GetPICommonPointAttributes(servers, excludedAttributes))
                {
                    // A failing item is skipped and the remaining items are still added.
                    try
                    {
                        if (String.IsNullOrEmpty(attribute))
                        {
                            continue;
                        }
                        //Check excludedAttributes
                        if (excludedAttributes != null && excludedAttributes.Contains(attribute))
                        {
                            continue;
                        }
                        // Create ComboResourceItem of attribute name, value pairs.
                        ComboResourceItem resource = new ComboResourceItem(attribute, attribute);
                        resources.Add(resource);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }

            return resources;
        }

        /// <summary>
        /// Get the point attributes for PI Servers returned as <see cref="ComboResourceCollection"/>.
        /// Each item in collection has value and display member set to the attribute name. 
        /// </summary>
        /// <param name="server">The PI Server to query</param>
        /// <param name="excludedAttributes">
        /// List of point attributes to exclude from the common list and from the extended attribute list.
        /// </param>
        /// <returns>The combined list of common and extended point attributes</returns>
        internal static ComboResourceCollection GetComboResourcesForPICommonPointAttributes(PIServer server, HashSet<string> excludedAttributes)
        {
            // Never returns null; a null server, or a null name list absorbed by the outer catch,
            // gives an empty collection.
            ComboResourceCollection resources = new ComboResourceCollection();
            if (server == null)
            {
                return resources;
            }
            IList<string> attributeNames = GetPICommonPointAttributes(server);

            try
            {
                foreach (string attribute in attributeNames)
                {
                    try
                    {
                        if (String.IsNullOrEmpty(attribute))
                        {
                            continue;
                        }
                        //Check excludedAttributes
                        if (excludedAttributes != null && excludedAttributes.Contains(attribute))
                        {
                            continue;
                        }
                        // Create ComboResourceItem of attribute name, value pairs.
                        ComboResourceItem resource = new ComboResourceItem(attribute, attribute);
                        resources.Add(resource);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }

            return resources;
        }
    }
}
