using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using OSIsoft.AF;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
using AFRes = OSIsoft.AF.Properties.Resources;
using NonTrans = OSIsoft.AF.Properties.NonTranslatable;

namespace OSIsoft.AF.PI
{
    /// <summary>Provides behavior and features for communicating with a <see cref="OSIsoft.AF.PISystem">PI System</see>.
    /// <para />
    /// The PIServer class is used to access an instance of the Data Archive, a component of the PI System.
    /// <h4>Search Capability</h4>
    /// <para>You can search for Points on a PIServer using one of the Find methods.</para>
    /// </summary>
    public sealed partial class PIServer : AFObject, IAFNamedObject, IAFTimeSource, IAFChangedEvent, ISerializable, IPIPersist, IComparable<PIServer>, IEquatable<PIServer>, IBulkAnnotationSource
    {
        #region CSV import related methods

        /// <summary>
        /// Constructs an <see cref="AFCsvColumns"/> representing the columns required to write <see cref="PIPoint"/> data
        /// of the specified <see cref="PIPointClass">PIPointClass(es)</see> to CSV file.
        /// </summary>
        /// <param name="desiredClasses">
        /// List of <see cref="PIPointClass"/> names for which to get the columns information.
        /// If null, columns information is derived from all <see cref="PIPointClass"/> on this <see cref="PIServer"/>.
        /// </param>
        /// <param name="useLegacyColumns">If true, legacy column names will be used in the returned AFCsvColumns object.</param>
        /// <returns>
        /// An <see cref="AFCsvColumns"/> object containing the columns required to export/import <see cref="PIPoint"/> data
        /// of the specified <see cref="PIPointClass">PIPointClass(es)</see>.
        /// </returns>
        private AFCsvColumns GetPtClassCsvColumns(IList<object> desiredClasses, bool useLegacyColumns)
        {
            AFCsvColumns columns = new AFCsvColumns();

            if (columns != null)
            {
                IList<object> classesList = desiredClasses;
                // A null list means every point class on this server. Classes with a null or empty
                // name are left out. An empty, non-null list yields no columns.
                if (classesList == null)
                {   // build list of point class names from this server
                    classesList = new List<object>();
                    foreach (PIPointClass afPtClass in this.PointClasses)
                    {
                        string afPtClassName = afPtClass.Name;
                        if (!String.IsNullOrEmpty(afPtClassName))
                        {
                            classesList.Add(afPtClassName);
                        }
                    }
                }

                if (classesList != null)
                {
                    // The security model is read once, before the loop, so every class in one call
                    // is filtered the same way.
                    bool usesLegacySecurityModel = UsesLegacySecurityModel();

                    // iterate through specified PI Point Classes
                    foreach (object ptClassName in classesList)
                    {
                        // Null entries are skipped. Other non-string entries are looked up by
                        // their ToString() text.
                        if (ptClassName != null)
                        {
                            // Names are looked up on this server. A name with no matching class is
                            // skipped rather than raising an error.
                            PIPointClass pointClass = this.PointClasses[ptClassName.ToString()];
                            if (pointClass != null)
                            {
                                // Only attribute sets that expose IDictionary are used. Any other
                                // shape is skipped without error.
                                IDictionary pointClassAttrDict = pointClass.GetAttributes() as IDictionary;
                                if (pointClassAttrDict != null)
                                {
                                    // sort by attribute name
                                    SortedList pointClassAttrs = new SortedList(pointClassAttrDict);
                                    // The SortedList copies the dictionary's entries and orders
                                    // them by key with the default comparer.
                                    if (pointClassAttrs != null)
                                    {
                                        // Within one class, columns follow attribute-name order
                                        // from the SortedList. Across classes, each later class
                                        // only appends attributes not already present.
                                        foreach (DictionaryEntry kvp in pointClassAttrs)
                                        {
                                            string ptAttrName = kvp.Key as string;

                                            // The columns collection is checked before adding, so
                                            // an attribute shared by several classes appears only
                                            // once. The first class in the list that reports it
                                            // decides its position.
                                            if (!columns.Contains(ptAttrName))
                                            {   // ignore case-insensitive duplicates

                                                // The point name and the class id and revision
                                                // attributes are never emitted as columns, whatever
                                                // the class reports.
                                                if (!string.Equals(ptAttrName, "tag", StringComparison.OrdinalIgnoreCase)
                                                    && !string.Equals(ptAttrName, "ptclassid", StringComparison.OrdinalIgnoreCase)
                                                    && !string.Equals(ptAttrName, "ptclassrev", StringComparison.OrdinalIgnoreCase))
                                                {
                                                    // True means the attribute is kept as a column. It
                                                    // is cleared only for the security attributes that
                                                    // do not belong to the server's current security
                                                    // model.
                                                    bool isNonLegacySecurity = true;
                                                    // On a server using the legacy model, the combined
                                                    // security attributes "datasecurity" and
                                                    // "ptsecurity" are dropped.
                                                    if (usesLegacySecurityModel)
                                                    {
                                                        if (string.Equals(ptAttrName, "datasecurity", StringComparison.OrdinalIgnoreCase)
                                                            || string.Equals(ptAttrName, "ptsecurity", StringComparison.OrdinalIgnoreCase))
                                                        {
                                                            isNonLegacySecurity = false;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // On a server not using the legacy model, the
                                                        // separate access, group and owner attributes for
                                                        // data and point are dropped.
                                                        if (string.Equals(ptAttrName, "dataaccess", StringComparison.OrdinalIgnoreCase)
                                                            || string.Equals(ptAttrName, "datagroup", StringComparison.OrdinalIgnoreCase)
                                                            || string.Equals(ptAttrName, "dataowner", StringComparison.OrdinalIgnoreCase)
                                                            || string.Equals(ptAttrName, "ptaccess", StringComparison.OrdinalIgnoreCase)
                                                            || string.Equals(ptAttrName, "ptgroup", StringComparison.OrdinalIgnoreCase)
                                                            || string.Equals(ptAttrName, "ptowner", StringComparison.OrdinalIgnoreCase))
                                                        {
                                                            isNonLegacySecurity = false;
                                                        }
                                                    }

                                                    // Each column is built with the attribute's name, a
                                                    // localized description and the runtime type of the
                                                    // class's default value for that attribute.
                                                    if (isNonLegacySecurity)
                                                    {
                                                        // With non-legacy columns, "descriptor" is emitted
                                                        // under the name "Description". The description
                                                        // dictionary holds both keys, so either spelling
                                                        // resolves to the same localized text.
                                                        if (!useLegacyColumns && string.Equals(ptAttrName, "descriptor", StringComparison.OrdinalIgnoreCase))
                                                            ptAttrName = "Description";

                                                        // add 'PointAttrEntry' to columns (using AFCsvColumn.Description for Point Attr description)
                                                        columns.Add(new AFCsvColumn(false, string.Empty, ptAttrName, GetPtAttrDescription(ptAttrName), typeof(PIPoint), kvp.Value.GetType()));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // This may be empty, for example when none of the requested classes exist.
            return columns;
        }

        /// <summary>
        /// Gets a translated and formatted description for a specified PI Point attribute.
        /// </summary>
        /// <param name="ptAttrName">The name of the PI Point attribute for which to get the description.</param>
        /// <returns>The description for the PI Point attribute, or string.Empty if ptAttrName is null or empty.</returns>
        private string GetPtAttrDescription(string ptAttrName)
        {
            string description = string.Empty;

            // A null or empty name returns string.Empty and never builds the dictionary.
            if (!string.IsNullOrEmpty(ptAttrName))
            {
                // The dictionary is built on first use and kept on this instance for later
                // lookups.
                if (_pointAttrNamesToDescriptions == null)
                {   // initialize translated dictionary on-demand
                    _pointAttrNamesToDescriptions = InitializePointAttrDictionary();
                }

                if (_pointAttrNamesToDescriptions != null)
                {
                    // On a miss, TryGetValue leaves description null, so the generic text must
                    // replace it. For example, an attribute "foo" gets the generic point text
                    // formatted with "foo".
                    if (!_pointAttrNamesToDescriptions.TryGetValue(ptAttrName, out description))
                    {   // odd, but a generic default should never happen since we always want to display something
                        description = AFSupport.FormatString(AFRes.CSVCOL_DESC_PIPOINT_GENERIC, ptAttrName);
                    }
                }
            }

            return description;
        }

        /// <summary>
        /// Initializes a case-insensitive dictionary of translated PIPoint attribute descriptions that are keyed-off of the attribute name.
        /// </summary>
        /// <returns>A new instance of the dictionary.</returns>
        /// <remarks>
        /// NOTE: If adding new point attributes below; double-check they are case-insensitive unique.
        /// </remarks>
        private static Dictionary<string, string> InitializePointAttrDictionary()
        {
            // Keys compare with OrdinalIgnoreCase, so "Descriptor" and "descriptor" find the same
            // entry. These entries use indexer initializers, so a repeated key does not throw. It
            // silently overwrites the earlier value, and the last assignment wins.
            return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                // PI Point regular attributes --------------------

                ["archiving"]                            = AFRes.CSVCOL_DESC_PIPOINT_ARCHIVING,
                ["changedate"]                           = AFRes.CSVCOL_DESC_PIPOINT_CHANGEDATE,
                ["changer"]                              = AFRes.CSVCOL_DESC_PIPOINT_CHANGER,
                ["compressing"]                          = AFRes.CSVCOL_DESC_PIPOINT_COMPRESSING,
                ["compdev"]                              = AFRes.CSVCOL_DESC_PIPOINT_COMPDEV,
                ["compmax"]                              = AFRes.CSVCOL_DESC_PIPOINT_COMPMAX,
                ["compmin"]                              = AFRes.CSVCOL_DESC_PIPOINT_COMPMIN,
                ["compdevpercent"]                       = AFRes.CSVCOL_DESC_PIPOINT_COMPDEVPCT,
                ["creationdate"]                         = AFRes.CSVCOL_DESC_PIPOINT_CREATIONDATE,
                ["creator"]                              = AFRes.CSVCOL_DESC_PIPOINT_CREATOR,
                ["dataaccess"]                           = AFRes.CSVCOL_DESC_PIPOINT_DATAACCESS,
                ["datagroup"]                            = AFRes.CSVCOL_DESC_PIPOINT_DATAGROUP,
                ["dataowner"]                            = AFRes.CSVCOL_DESC_PIPOINT_DATAOWNER,
                ["datasecurity"]                         = AFRes.CSVCOL_DESC_PIPOINT_DATASECURITY,
                ["descriptor"]                           = AFRes.CSVCOL_DESC_DESCRIPTION,
                ["Description"]                          = AFRes.CSVCOL_DESC_DESCRIPTION,                 // not a canonical attr
                ["digitalset"]                           = AFRes.CSVCOL_DESC_PIPOINT_DIGITALSET,
                ["displaydigits"]                        = AFRes.CSVCOL_DESC_PIPOINT_DISPLAYDIGITS,
                ["engunits"]                             = AFRes.CSVCOL_DESC_PIPOINT_ENGUNITS,
                ["excdev"]                               = AFRes.CSVCOL_DESC_PIPOINT_EXCDEV,
                ["excmax"]                               = AFRes.CSVCOL_DESC_PIPOINT_EXCMAX,
                ["excmin"]                               = AFRes.CSVCOL_DESC_PIPOINT_EXCMIN,
                ["excdevpercent"]                        = AFRes.CSVCOL_DESC_PIPOINT_EXCDEVPERCENT,
                ["exdesc"]                               = AFRes.CSVCOL_DESC_PIPOINT_EXDESC,
                ["pointid"]                              = AFRes.CSVCOL_DESC_PIPOINT_POINTID,
                ["pointsource"]                          = AFRes.CSVCOL_DESC_PIPOINT_POINTSOURCE,
                ["pointtype"]                            = AFRes.CSVCOL_DESC_PIPOINT_POINTTYPE,
                ["ptaccess"]                             = AFRes.CSVCOL_DESC_PIPOINT_PTACCESS,
                ["ptclassname"]                          = AFRes.CSVCOL_DESC_PIPOINT_PTCLASSNAME,
                ["ptgroup"]                              = AFRes.CSVCOL_DESC_PIPOINT_PTGROUP,
                ["ptowner"]                              = AFRes.CSVCOL_DESC_PIPOINT_PTOWNER,
                ["ptsecurity"]                           = AFRes.CSVCOL_DESC_PIPOINT_PTSECURITY,
                ["recno"]                                = AFRes.CSVCOL_DESC_PIPOINT_RECNO,
                ["scan"]                                 = AFRes.CSVCOL_DESC_PIPOINT_SCAN,
                ["shutdown"]                             = AFRes.CSVCOL_DESC_PIPOINT_SHUTDOWN,
                ["sourcetag"]                            = AFRes.CSVCOL_DESC_PIPOINT_SOURCETAG,
                ["span"]                                 = AFRes.CSVCOL_DESC_PIPOINT_SPAN,
                ["step"]                                 = AFRes.CSVCOL_DESC_PIPOINT_STEP,
                ["typicalvalue"]                         = AFRes.CSVCOL_DESC_PIPOINT_TYPICALVALUE,
                ["zero"]                                 = AFRes.CSVCOL_DESC_PIPOINT_ZERO,

                ["convers"]                              = AFRes.CSVOL_DESC_PIPOINT_CONVERS,
                ["filtercode"]                           = AFRes.CSVCOL_DESC_PIPOINT_FILTERCODE,
                ["instrumenttag"]                        = AFRes.CSVCOL_DESC_PIPOINT_INSTRUMENTTAG,
                ["location1"]                            = AFRes.CSVCOL_DESC_PIPOINT_LOCATION1,
                ["location2"]                            = AFRes.CSVCOL_DESC_PIPOINT_LOCATION2,
                ["location3"]                            = AFRes.CSVCOL_DESC_PIPOINT_LOCATION3,
                ["location4"]                            = AFRes.CSVCOL_DESC_PIPOINT_LOCATION4,
                ["location5"]                            = AFRes.CSVCOL_DESC_PIPOINT_LOCATION5,
                ["squareroot"]                           = AFRes.CSVCOL_DESC_PIPOINT_SQUAREROOT,
                ["srcptid"]                              = AFRes.CSVCOL_DESC_PIPOINT_SRCPTID,
                ["totalcode"]                            = AFRes.CSVCOL_DESC_PIPOINT_TOTALCODE,
                ["userint1"]                             = AFRes.CSVCOL_DESC_PIPOINT_USERINT1,
                ["userint2"]                             = AFRes.CSVCOL_DESC_PIPOINT_USERINT2,
                ["userreal1"]                            = AFRes.CSVCOL_DESC_PIPOINT_USERREAL1,
                ["userreal2"]                            = AFRes.CSVCOL_DESC_PIPOINT_USERREAL2,

                // PI Point extended attributes -------------------

                [NonTrans.ACTION1_PTATTR_STR]            = AFRes.CSVCOL_DESC_PIPOINT_ACTION1,
                [NonTrans.ACTION2_PTATTR_STR]            = AFRes.CSVCOL_DESC_PIPOINT_ACTION2,
                [NonTrans.ACTION3_PTATTR_STR]            = AFRes.CSVCOL_DESC_PIPOINT_ACTION3,
                [NonTrans.ACTION4_PTATTR_STR]            = AFRes.CSVCOL_DESC_PIPOINT_ACTION4,
                [NonTrans.ACTION5_PTATTR_STR]            = AFRes.CSVCOL_DESC_PIPOINT_ACTION5,
                [NonTrans.AUTOACK_PTATTR_STR]            = AFRes.CSVCOL_DESC_PIPOINT_AUTOACK,
                [NonTrans.CONTROLALG_PTATTR_STR]         = AFRes.CSVCOL_DESC_PIPOINT_CONTROLALG,
                [NonTrans.CONTROLTAG_PTATTR_STR]         = AFRes.CSVCOL_DESC_PIPOINT_CONTROLTAG,
                [NonTrans.DEADBAND_PTATTR_STR]           = AFRes.CSVCOL_DESC_PIPOINT_DEADBAND,
                [NonTrans.OPTIONS_PTATTR_STR]            = AFRes.CSVCOL_DESC_PIPOINT_OPTIONS,
                [NonTrans.REFERENCETAG_PTATTR_STR]       = AFRes.CSVCOL_DESC_PIPOINT_REFERENCETAG,
                [NonTrans.SRCPTID_PTATTR_STR]            = AFRes.CSVCOL_DESC_PIPOINT_SRCPTID,
                [NonTrans.TEST1_PTATTR_STR]              = AFRes.CSVCOL_DESC_PIPOINT_TEST1,
                [NonTrans.TEST2_PTATTR_STR]              = AFRes.CSVCOL_DESC_PIPOINT_TEST2,
                [NonTrans.TEST3_PTATTR_STR]              = AFRes.CSVCOL_DESC_PIPOINT_TEST3,
                [NonTrans.TEST4_PTATTR_STR]              = AFRes.CSVCOL_DESC_PIPOINT_TEST4,
                [NonTrans.TEST5_PTATTR_STR]              = AFRes.CSVCOL_DESC_PIPOINT_TEST5,
                [NonTrans.TXT1_PTATTR_STR]               = AFRes.CSVCOL_DESC_PIPOINT_TXT1,
                [NonTrans.TXT2_PTATTR_STR]               = AFRes.CSVCOL_DESC_PIPOINT_TXT2,
                [NonTrans.TXT3_PTATTR_STR]               = AFRes.CSVCOL_DESC_PIPOINT_TXT3,
                [NonTrans.TXT4_PTATTR_STR]               = AFRes.CSVCOL_DESC_PIPOINT_TXT4,
                [NonTrans.TXT5_PTATTR_STR]               = AFRes.CSVCOL_DESC_PIPOINT_TXT5,

                [NonTrans.CHARTTYPE_PTATTR_STR]          = AFRes.CSVCOL_DESC_PIPOINT_CHARTTYPE,
                [NonTrans.CLEARONLIMITCHANGE_PTATTR_STR] = AFRes.CSVCOL_DESC_PIPOINT_CLEARONLIMITCHANGE,
                [NonTrans.CLEARONSTART_PTATTR_STR]       = AFRes.CSVCOL_DESC_PIPOINT_CLEARONSTART,
                [NonTrans.CLTAG_PTATTR_STR]              = AFRes.CSVCOL_DESC_PIPOINT_CLTAG,
                [NonTrans.COMMENTTAG_PTATTR_STR]         = AFRes.CSVCOL_DESC_PIPOINT_COMMENTTAG,
                [NonTrans.LCLTAG_PTATTR_STR]             = AFRes.CSVCOL_DESC_PIPOINT_LCLTAG,
                [NonTrans.LSLTAG_PTATTR_STR]             = AFRes.CSVCOL_DESC_PIPOINT_LSLTAG,
                [NonTrans.MIXTURE_PTATTR_STR]            = AFRes.CSVCOL_DESC_PIPOINT_MIXTURE,
                [NonTrans.ONESIDEOFCL_PTATTR_STR]        = AFRes.CSVCOL_DESC_PIPOINT_ONESIDEOFCL,
                [NonTrans.OUTSIDECONTROL_PTATTR_STR]     = AFRes.CSVCOL_DESC_PIPOINT_OUTSIDECONTROL,
                [NonTrans.OUTSIDEONESIGMA_PTATTR_STR]    = AFRes.CSVCOL_DESC_PIPOINT_OUTSIDEONESIGMA,
                [NonTrans.OUTSIDETWOSIGMA_PTATTR_STR]    = AFRes.CSVCOL_DESC_PIPOINT_OUTSIDETWOSIGMA,
                [NonTrans.PIPRODUCTLIMITS_PTATTR_STR]    = AFRes.CSVCOL_DESC_PIPOINT_PIPRODUCTLIMITS,
                [NonTrans.PRODUCTTAG_PTATTR_STR]         = AFRes.CSVCOL_DESC_PIPOINT_PRODUCTTAG,
                [NonTrans.RESETTAG_PTATTR_STR]           = AFRes.CSVCOL_DESC_PIPOINT_RESETTAG,
                [NonTrans.SQCALARMPRIORITY_PTATTR_STR]   = AFRes.CSVCOL_DESC_PIPOINT_SQCALARMPRIORITY,
                [NonTrans.STRATIFICATION_PTATTR_STR]     = AFRes.CSVCOL_DESC_PIPOINT_STRATIFICATION,
                [NonTrans.TESTSTATUSTAG_PTATTR_STR]      = AFRes.CSVCOL_DESC_PIPOINT_TESTSTATUSTAG,
                [NonTrans.TREND_PTATTR_STR]              = AFRes.CSVCOL_DESC_PIPOINT_TREND,
                [NonTrans.UCLTAG_PTATTR_STR]             = AFRes.CSVCOL_DESC_PIPOINT_UCLTAG,
                [NonTrans.USLTAG_PTATTR_STR]             = AFRes.CSVCOL_DESC_PIPOINT_USLTAG,
                [NonTrans.WAITONLIMITCHANGE_PTATTR_STR]  = AFRes.CSVCOL_DESC_PIPOINT_WAITONLIMITCHANGE,

                [NonTrans.CALCMODE_PTATTR_STR]           = AFRes.CSVCOL_DESC_PIPOINT_CALCMODE,
                [NonTrans.COMPVALUE_PTATTR_STR]          = AFRes.CSVCOL_DESC_PIPOINT_COMPVALUE,
                [NonTrans.CONVERSION_PTATTR_STR]         = AFRes.CSVCOL_DESC_PIPOINT_CONVERSION,
                [NonTrans.EVENTEXPR_PTATTR_STR]          = AFRes.CSVCOL_DESC_PIPOINT_EVENTEXPR,
                [NonTrans.FILTEREXPR_PTATTR_STR]         = AFRes.CSVCOL_DESC_PIPOINT_FILTEREXPR,
                [NonTrans.FUNCTION_PTATTR_STR]           = AFRes.CSVCOL_DESC_PIPOINT_FUNCTION,
                [NonTrans.MOVINGCOUNT_PTATTR_STR]        = AFRes.CSVCOL_DESC_PIPOINT_MOVINGCOUNT,
                [NonTrans.OFFSET_PTATTR_STR]             = AFRes.CSVCOL_DESC_PIPOINT_OFFSET,
                [NonTrans.OFFSET2_PTATTR_STR]            = AFRes.CSVCOL_DESC_PIPOINT_OFFSET2,
                [NonTrans.PCTGOOD_PTATTR_STR]            = AFRes.CSVCOL_DESC_PIPOINT_PCTGOOD,
                [NonTrans.PERIOD_PTATTR_STR]             = AFRes.CSVCOL_DESC_PIPOINT_PERIOD,
                [NonTrans.PERIOD2_PTATTR_STR]            = AFRes.CSVCOL_DESC_PIPOINT_PERIOD2,
                [NonTrans.RATESAMPLEMODE_PTATTR_STR]     = AFRes.CSVCOL_DESC_PIPOINT_RATESAMPLEMODE,
                [NonTrans.REPORTMODE_PTATTR_STR]         = AFRes.CSVCOL_DESC_PIPOINT_REPORTMODE,
                [NonTrans.TOTALCLOSEMODE_PTATTR_STR]     = AFRes.CSVCOL_DESC_PIPOINT_TOTALCLOSEMODE,
                [NonTrans.ZEROBIAS_PTATTR_STR]           = AFRes.CSVCOL_DESC_PIPOINT_ZEROBIAS,
            };
        }
        #endregion CSV import related methods


        #region PIIdentity, PIIdentityMapping, PITrust (CSV import related methods)

        /// <summary>
        /// Constructs an <see cref="AFCsvColumns"/> representing the columns required to write objectType data.
        /// </summary>
        /// <param name="objType">
        /// The <see cref="PIIdentity"/>, <see cref="PIIdentityMapping"/> or <see cref="PITrust"/> for which to get the columns information.
        /// </param>
        /// <param name="desiredProperties">
        /// List of possible property names for objType containing columns to be added. Duplicate and not valid objType property names
        /// will be ignored. If null, columns are derived from all public instance properties of objType.
        /// </param>
        /// <returns>
        /// An <see cref="AFCsvColumns"/> object containing the columns required to export data for objType.
        /// </returns>
        internal AFCsvColumns GetTypePropertiesCsvColumns(Type objType, IList<object> desiredProperties)
        {
            // Server, IsNew, IsDirty and IsDeleted are excluded up front. They can never become
            // columns, even when named in desiredProperties.
            List<PropertyInfo> objTypePropertyInfos = GetTypePropertyInfosIgnoreServer(objType);
            AFCsvColumns columns = new AFCsvColumns();

            if (columns != null)
            {
                IList<object> propList = desiredProperties;
                // A null list means every remaining public instance property, in the order
                // reflection returns them. An empty, non-null list yields no columns.
                if (propList == null)
                {
                    propList = new List<object>();
                    foreach (PropertyInfo pi in objTypePropertyInfos)
                    {
                        string objTypePropName = pi.Name;
                        if (!String.IsNullOrEmpty(objTypePropName))
                        {
                            propList.Add(objTypePropName);
                        }
                    }
                }

                if (propList != null)
                {
                    // iterate through specified properties
                    foreach (object objTypeDesiredPropObj in propList)
                    {
                        // Null entries are skipped. Other entries are matched by their ToString()
                        // text.
                        if (objTypeDesiredPropObj != null)
                        {
                            // Names are matched with InvariantCultureIgnoreCase, and unknown names
                            // are dropped. The column then takes the property's declared casing.
                            // For example, "isenabled" becomes a column named "IsEnabled".
                            PropertyInfo foundDesiredPropInfo = objTypePropertyInfos.Find(
                                delegate (PropertyInfo p) { return (String.Compare(p.Name, objTypeDesiredPropObj.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0); });
                            if (foundDesiredPropInfo != null)
                            {
                                string foundPropName = foundDesiredPropInfo.Name;
                                // Requests such as "ID" and "id" resolve to the same property, so
                                // the second one is skipped here.
                                if (!columns.Contains(foundPropName))
                                {   // ignore case-insensitive duplicates (and we don't expect this to happen here given use of PropertyInfo instead of name string)
                                    // add PropInfo to columns (using AFCsvColumn.Description for prop description)
                                    columns.Add(new AFCsvColumn(false, string.Empty, foundPropName, GetPropertyDescription(objType, foundPropName), objType, foundDesiredPropInfo.PropertyType));
                                }
                            }
                        }
                    }
                }
            }

            // The columns keep the order of the request list, not the order of the type's
            // properties.
            return columns;
        }

        /// <summary>
        /// Gets a translated, formatted description for a specified PIIdentity, PIIdentityMapping or PITrust property.
        /// </summary>
        /// <param name="objType">The <see cref="PIIdentity"/>, <see cref="PIIdentityMapping"/> or <see cref="PITrust"/> Type of the property to decsribe.</param>
        /// <param name="propName">The name of the property for which to get a description.</param>
        /// <returns>The description for the property.</returns>
        internal string GetPropertyDescription(Type objType, string propName)
        {
            // Only PIIdentity and PIIdentityMapping have dedicated dictionaries. Every other type,
            // including PITrust, gets the generic text.
            if (objType == typeof(PIIdentity))
            {
                return GetPIIdentityPropertyDescription(propName);
            }
            else if (objType == typeof(PIIdentityMapping))
            {
                return GetPIIdentityMappingPropertyDescription(propName);
            }
            else
            {
                // The generic text is formatted with the property name first and the type's short
                // name second, for example "ID" and "PITrust".
                return AFSupport.FormatString(AFRes.CSVCOL_DESC_GENERIC, propName, objType.Name);
            }
        }

        /// <summary>
        /// Gets a translated, formatted description for a specified PIIdentity property.
        /// </summary>
        /// <param name="idPropName">The name of the PIIdentity property for which to get the description.</param>
        /// <returns>The description for the PIIdentity property, or string.Empty if the idPropName is null or empty.</returns>
        internal string GetPIIdentityPropertyDescription(string idPropName)
        {
            string description = string.Empty;

            // A null or empty name returns string.Empty without building the dictionary.
            if (!string.IsNullOrEmpty(idPropName))
            {
                // The dictionary is built on first use and kept on this instance.
                if (_identityPropNamesToDescriptions == null)
                {   // initialize translated dictionary on-demand
                    _identityPropNamesToDescriptions = InitializeIdentityPropDictionary();
                }

                if (_identityPropNamesToDescriptions != null)
                {
                    // A miss leaves description null, so the generic identity text is substituted,
                    // formatted with the requested name.
                    if (!_identityPropNamesToDescriptions.TryGetValue(idPropName, out description))
                    {   // odd, but a generic default should never happen since we always want to display something
                        description = AFSupport.FormatString(AFRes.CSVCOL_DESC_PIIdentity_GENERIC, idPropName);
                    }
                }
            }

            return description;
        }

        /// <summary>
        /// Gets a translated, formatted description for a specified PIIdentityMapping property.
        /// </summary>
        /// <param name="idMapPropName">The name of the PIIdentityMapping property for which to get the description.</param>
        /// <returns>The description for the PIIdentityMapping property, or string.Empty if the idMapPropName is null or empty.</returns>
        internal string GetPIIdentityMappingPropertyDescription(string idMapPropName)
        {
            string description = string.Empty;

            // A null or empty name returns string.Empty without building the dictionary.
            if (!string.IsNullOrEmpty(idMapPropName))
            {
                // The dictionary is built on first use and kept on this instance.
                if (_identityMappingPropNamesToDescriptions == null)
                {   // initialize translated dictionary on-demand
                    _identityMappingPropNamesToDescriptions = InitializeIdentityMappingPropDictionary();
                }

                if (_identityMappingPropNamesToDescriptions != null)
                {
                    // A miss leaves description null, so the generic identity-mapping text is
                    // substituted, formatted with the requested name.
                    if (!_identityMappingPropNamesToDescriptions.TryGetValue(idMapPropName, out description))
                    {   // odd, but a generic default should never happen since we always want to display something
                        description = AFSupport.FormatString(AFRes.CSVCOL_DESC_PIIdentityMapping_GENERIC, idMapPropName);
                    }
                }
            }

            return description;
        }


        /// <summary>
        /// Initializes a case-insensitive dictionary of translated PIIdentity property descriptions that are keyed-off of the property name.
        /// </summary>
        /// <returns>A new instance of the dictionary.</returns>
        private static Dictionary<string, string> InitializeIdentityPropDictionary()
        {
            // Keys are case-insensitive, so a property name in any casing finds its localized
            // description.
            return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                ["Description"] = AFRes.CSVCOL_DESC_DESCRIPTION,
                ["AllowExplicitLogin"] = AFRes.CSVCOL_DESC_PIIdentity_AllowExplicitLogin,
                ["AllowMappings"] = AFRes.CSVCOL_DESC_PIIdentity_AllowMappings,
                ["AllowTrusts"] = AFRes.CSVCOL_DESC_PIIdentity_AllowTrusts,
                ["CanDelete"] = AFRes.CSVCOL_DESC_PIIdentity_CanDelete,
                ["ID"] = AFRes.CSVCOL_DESC_PIIdentity_ID,
                ["IdentityType"] = AFRes.CSVCOL_DESC_PIIdentity_IdentityType,
                ["IsEnabled"] = AFRes.CSVCOL_DESC_PIIdentity_IsEnabled,
            };
        }

        /// <summary>
        /// Initializes a case-insensitive dictionary of translated PIIdentityMapping property descriptions that are keyed-off of the property name.
        /// </summary>
        /// <returns>A new instance of the dictionary.</returns>
        private static Dictionary<string, string> InitializeIdentityMappingPropDictionary()
        {
            // The identity column's key comes from XML_IDENTITY_COL. A PropertyInfo name only gets
            // its specific text if it matches that key, ignoring case.
            return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                ["Description"] = AFRes.CSVCOL_DESC_DESCRIPTION,
                ["ID"] = AFRes.CSVCOL_DESC_PIIdentityMapping_ID,
                [XML_IDENTITY_COL] = AFRes.CSVCOL_DESC_PIIdentityMapping_Identity,
                ["IdentityMappingType"] = AFRes.CSVCOL_DESC_PIIdentityMapping_IdentityMappingType,
                ["IsEnabled"] = AFRes.CSVCOL_DESC_PIIdentityMapping_IsEnabled,
                ["Principal"] = AFRes.CSVCOL_DESC_PIIdentityMapping_Principal,
                ["PrincipalName"] = AFRes.CSVCOL_DESC_PIIdentityMapping_PrincipalName,
            };
        }

        #region Helper methods

        /// <summary>
        /// Utility to return the list of <see cref="PropertyInfo"/>s for the specified type, but while
        /// ignoring those of <see cref="PropertyInfo.Name">Name</see> "Server", "IsNew", 
        /// "IsDirty", and "IsDeleted". 
        /// </summary> 
        internal static List<PropertyInfo> GetTypePropertyInfosIgnoreServer(Type objType)
        {
            // Only public instance properties are returned, inherited ones included. The four
            // names are removed with a case-insensitive invariant-culture comparison.
            return objType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => String.Compare(p.Name, "Server", StringComparison.InvariantCultureIgnoreCase) != 0
                && String.Compare(p.Name, "IsNew", StringComparison.InvariantCultureIgnoreCase) != 0
                && String.Compare(p.Name, "IsDirty", StringComparison.InvariantCultureIgnoreCase) != 0
                && String.Compare(p.Name, "IsDeleted", StringComparison.InvariantCultureIgnoreCase) != 0)
                .ToList();
        }
        #endregion Helper methods
        #endregion PIIdentity, PIIdentityMapping, PITrust (CSV import related methods)

        #region "ImportSupport" private methods

        /// <summary>
        /// Counts the item as imported and, if the import has an event handler, raises a progress event for it.
        /// </summary>
        /// <param name="importInfo">Information about the running import.</param>
        /// <param name="afIdentity">The identity of the item being processed.</param>
        /// <param name="itemName">The name of the item being processed.</param>
        /// <returns>True if the event handler asked to cancel the next item; otherwise false.</returns>
        private bool GetImportCancelNextEventArg(AFImportInfo importInfo, AFIdentity afIdentity, string itemName = null)
        {
            bool cancelNext = false;

            // The item is counted before the event is raised, so a handler sees counts that
            // already include this item.
            if (importInfo != null)
            {
                importInfo.IncrementImportedCounts(false, afIdentity);
            }

            // With no import info or no handler, no event is raised and false is returned.
            if (importInfo != null && importInfo.HasEventHandler)
            {
                // The message is formatted from the identity's text and the item name. The item
                // name may be null when the caller omits it.
                AFProgressEventArgs progressArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, afIdentity, Guid.Empty,
                    AFSupport.FormatString(AFRes.MSG_PROCESSING_LONG, afIdentity.ToString(), itemName));
                importInfo.RaiseProgressEvent(this, progressArgs);
                // CancelNext is read after the event returns, because the handler signals
                // cancellation by setting it on the same args object.
                cancelNext = progressArgs.CancelNext;
            }

            return cancelNext;
        }
        #endregion "ImportSupport" private methods
    }
}
