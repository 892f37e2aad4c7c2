using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Container for commonly used AF methods
    /// </summary>
    public static partial class AFHelper
    {
        /// <summary>
        /// Gets reference UOM string using UOM abbreviations 
        /// </summary>
        /// <param name="strAbbreviation">Specified Parent UOM Abbreviation</param>
        /// <param name="strReferenceUOM">Specified Reference UOM</param>
        /// <param name="factor">The UOM conversion factor between two UOMs</param>
        /// <param name="offset">The UOM conversion offset between two UOMs</param>
        /// <param name="formulaTo">Returns a string containing the formula representing the UOM conversion formula to this UOM from the reference UOM as an argument.</param>
        /// <param name="formulaFrom">Returns a string containing the formula representing the UOM conversion formula to this UOM from the stream UOM as an argument.</param>
        /// <returns>Returns a string containing the Reference UOM string</returns>
        internal static string GetReferenceUOMString(string strAbbreviation, string strReferenceUOM, double factor, double offset, out string formulaTo, out string formulaFrom)
        {
            // Both formulas and the return value stay empty when there is no reference UOM or when
            // the factor is zero. A zero factor would make the "from" formula divide by zero.
            formulaTo = string.Empty;
            formulaFrom = string.Empty;
            string returnVal = string.Empty;
            // A factor of zero is checked with exact equality, so any nonzero value, however
            // small, passes.
            if (!string.IsNullOrEmpty(strReferenceUOM) && factor != 0)
            {
                // The offset is written as an absolute value because its sign is spelled out as "+
                // " or "- " in each branch. Writing the sign here as well would give "- -3".
                string strOffset = Math.Abs(offset).ToString(CultureInfo.CurrentCulture);
                string strFactor = factor.ToString(CultureInfo.CurrentCulture);

                // With no offset, returnVal is just the scale. For example, factor 2, abbreviation
                // "ft" and reference "m" give "2 m", formulaTo "2 * ft" and formulaFrom "m / 2".
                if (offset == 0)
                {
                    returnVal = string.Format(CultureInfo.CurrentCulture, "{0} {1}", strFactor, strReferenceUOM);
                    formulaTo = string.Format(CultureInfo.CurrentCulture, "{0} * {1}", strFactor, strAbbreviation);
                    formulaFrom = string.Format(CultureInfo.CurrentCulture, "{0} / {1}", strReferenceUOM, strFactor);
                }
                else if (factor == 1)
                {
                    if (offset > 0)
                    {
                        // The offset sign in returnVal flips between the forward half and the
                        // inverse half, and formulaTo and formulaFrom take the matching halves.
                        returnVal = string.Format(CultureInfo.CurrentCulture, "{0} = {1} {2}, {1} = {0} {3}", strReferenceUOM, strAbbreviation, "+ " + strOffset, "- " + strOffset);
                        formulaTo = string.Format(CultureInfo.CurrentCulture, "{0} {1}", strAbbreviation, "+ " + strOffset);
                        formulaFrom = string.Format(CultureInfo.CurrentCulture, "{0} {1}", strReferenceUOM, "- " + strOffset);
                    }
                    else
                    {
                        returnVal = string.Format(CultureInfo.CurrentCulture, "{0} = {1} {2}, {1} = {0} {3}", strReferenceUOM, strAbbreviation, "- " + strOffset, "+ " + strOffset);
                        formulaTo = string.Format(CultureInfo.CurrentCulture, "{0} {1}", strAbbreviation, "- " + strOffset);
                        formulaFrom = string.Format(CultureInfo.CurrentCulture, "{0} {1}", strReferenceUOM, "+ " + strOffset);
                    }
                }
                else
                {
                    // In the general case the inverse subtracts the offset before it divides. For
                    // example, factor 2 and offset -3 give "m = (2 * ft) - 3, ft = (m + 3) / 2".
                    if (offset > 0)
                    {
                        returnVal = string.Format(CultureInfo.CurrentCulture, "{0} = ({1} * {2}) {3}, {2} = ({0} {4}) / {1}", strReferenceUOM, strFactor, strAbbreviation, "+ " + strOffset, "- " + strOffset);
                        formulaTo = string.Format(CultureInfo.CurrentCulture, "({1} * {0}) {2}", strAbbreviation, strFactor, "+ " + strOffset);
                        formulaFrom = string.Format(CultureInfo.CurrentCulture, "({0} {2}) / {1}", strReferenceUOM, strFactor, "- " + strOffset);
                    }
                    else
                    {
                        returnVal = string.Format(CultureInfo.CurrentCulture, "{0} = ({1} * {2}) {3}, {2} = ({0} {4}) / {1}", strReferenceUOM, strFactor, strAbbreviation, "- " + strOffset, "+ " + strOffset);
                        formulaTo = string.Format(CultureInfo.CurrentCulture, "({1} * {0}) {2}", strAbbreviation, strFactor, "- " + strOffset);
                        formulaFrom = string.Format(CultureInfo.CurrentCulture, "({0} {2}) / {1}", strReferenceUOM, strFactor, "+ " + strOffset);
                    }
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Gets the AFAttribute with the supplied id by recursively searching the supplied AF attribute's sub attributes.
        /// </summary>
        /// <param name="parent">The parent AF attribute.</param>
        /// <param name="id">The id to search for.</param>
        /// <returns>
        /// The AF attribute with the supplied id or null if not found.
        /// </returns>
        internal static AFAttribute FindAttribute(AFAttribute parent, Guid id)
        {
            // bad parameter checks
            if (!AFValid(parent))
            {
                return null;
            }

            // The direct child lookup runs first, so an immediate match wins over a deeper one
            // with the same id. Descent is depth-first in collection order and stops at the first
            // hit.
            AFAttribute attribute = parent.Attributes[id];
            if (attribute == null)
            {
                foreach (AFAttribute child in parent.Attributes)
                {
                    // Invalid children are skipped rather than searched, so their sub attributes
                    // are never visited.
                    if (AFValid(child))
                    {
                        attribute = FindAttribute(child, id);
                        if (attribute != null)
                        {
                            break;
                        }
                    }
                }
            }

            return attribute;
        }

        /// <summary>
        /// Gets the AFAttribute with the supplied element and id by recursively searching the supplied attribute's attributes collection.
        /// </summary>
        /// <param name="element">The element containing the AF attribute.</param>
        /// <param name="id">The id to search for.</param>
        /// <returns>
        /// The AF attribute with the supplied id or null if not found.
        /// </returns>
        internal static AFAttribute FindAttribute(AFElement element, Guid id)
        {
            // bad parameter checks
            if (!AFValid(element))
            {
                return null;
            }

            AFAttribute attribute = element.Attributes[id];
            if (attribute == null)
            {
                foreach (AFAttribute child in element.Attributes)
                {
                    if (AFValid(child))
                    {
                        attribute = FindAttribute(child, id);
                        if (attribute != null)
                        {
                            break;
                        }
                    }
                }
            }

            return attribute;
        }

        /// <summary>
        /// Gets the AFAttribute with the supplied element and id by recursively searching the supplied attribute's attributes collection.
        /// </summary>
        /// <param name="element">The element containing the AF attribute.</param>
        /// <param name="id">The id to search for.</param>
        /// <returns>
        /// The AF attribute with the supplied id or null if not found.
        /// </returns>
        internal static AFAttribute FindAttribute(AFBaseElement element, Guid id)
        {
            // bad parameter checks
            if (!AFValid(element))
            {
                return null;
            }

            AFAttribute attribute = element.Attributes[id];
            if (attribute == null)
            {
                foreach (AFAttribute child in element.Attributes)
                {
                    if (AFValid(child))
                    {
                        attribute = FindAttribute(child, id);
                        if (attribute != null)
                        {
                            break;
                        }
                    }
                }
            }

            return attribute;
        }

        /// <summary>
        /// Gets the AFAttribute with the supplied name by recursively searching the sub attributes on the supplied attribute.
        /// </summary>
        /// <param name="parent">The parent AF attribute.</param>
        /// <param name="name">The name to search for.</param>
        /// <returns>
        /// The AF attribute with the supplied name or null if not found.
        /// </returns>
        internal static AFAttribute FindAttribute(AFAttribute parent, string name)
        {
            // bad parameter checks
            if (!AFValid(parent))
            {
                return null;
            }

            // Name lookup uses the collection indexer, so how names are matched depends on that
            // collection. The first match found depth-first is returned even if a deeper attribute
            // has the same name.
            AFAttribute attribute = parent.Attributes[name];
            if (attribute == null)
            {
                foreach (AFAttribute child in parent.Attributes)
                {
                    if (AFValid(child))
                    {
                        attribute = FindAttribute(child, name);
                        if (attribute != null)
                        {
                            break;
                        }
                    }
                }
            }

            return attribute;
        }

        /// <summary>
        /// Gets the AFAttribute with the supplied name by recursively searching the supplied element's attributes.
        /// </summary>
        /// <param name="element">The element to search for.</param>
        /// <param name="name">The name to search for.</param>
        /// <returns>
        /// The AF attribute with the supplied name or null if not found.
        /// </returns>
        internal static AFAttribute FindAttribute(AFBaseElement element, string name)
        {
            // bad parameter checks
            if (!AFValid(element))
            {
                return null;
            }

            AFAttribute attribute = element.Attributes[name];
            if (attribute == null)
            {
                foreach (AFAttribute child in element.Attributes)
                {
                    if (AFValid(child))
                    {
                        attribute = FindAttribute(child, name);
                        if (attribute != null)
                        {
                            break;
                        }
                    }
                }
            }

            return attribute;
        }

        /// <summary>
        /// Gets the AFAttribute with the supplied name by recursively searching the supplied element's attributes.
        /// </summary>
        /// <param name="element">The element to search for.</param>
        /// <param name="name">The name to search for.</param>
        /// <returns>
        /// The AF attribute with the supplied name or null if not found.
        /// </returns>
        internal static AFAttribute FindAttribute(AFElement element, string name)
        {
            // bad parameter checks
            if (!AFValid(element))
            {
                return null;
            }

            AFAttribute attribute = element.Attributes[name];
            if (attribute == null)
            {
                foreach (AFAttribute child in element.Attributes)
                {
                    if (AFValid(child))
                    {
                        attribute = FindAttribute(child, name);
                        if (attribute != null)
                        {
                            break;
                        }
                    }
                }
            }

            return attribute;
        }

        /// <summary>
        /// Gets the AFAttributeTemplate with the supplied id by recursively searching the supplied attribute template's attribute templates.
        /// </summary>
        /// <param name="parent">The parent AF attribute template.</param>
        /// <param name="id">The id to search for.</param>
        /// <returns>
        /// The AF attribute with the supplied id or null if not found.
        /// </returns>
        internal static AFAttributeTemplate FindAttributeTemplate(AFAttributeTemplate parent, Guid id)
        {
            // bad parameter checks
            if (!AFValid(parent))
            {
                return null;
            }

            // Searches the nested attribute templates depth-first and returns the first match. It
            // returns null when no template in the tree has the id.
            AFAttributeTemplate template = parent.AttributeTemplates[id];
            if (template == null)
            {
                foreach (AFAttributeTemplate child in parent.AttributeTemplates)
                {
                    if (AFValid(child))
                    {
                        template = FindAttributeTemplate(child, id);
                        if (template != null)
                        {
                            break;
                        }
                    }
                }
            }

            return template;
        }

        /// <summary>
        /// Gets the AFAttributeTemplate with the supplied id by recursively searching the supplied element template's attributes template.
        /// </summary>
        /// <param name="elementTemplate">The element template to search for.</param>
        /// <param name="id">The id to search for.</param>
        /// <returns>
        /// The AF attribute with the supplied id or null if not found.
        /// </returns>
        internal static AFAttributeTemplate FindAttributeTemplate(AFElementTemplate elementTemplate, Guid id)
        {
            // bad parameter checks
            if (!AFValid(elementTemplate))
            {
                return null;
            }

            AFAttributeTemplate template = elementTemplate.AttributeTemplates[id];
            if (template == null)
            {
                foreach (AFAttributeTemplate child in elementTemplate.AttributeTemplates)
                {
                    if (AFValid(child))
                    {
                        template = FindAttributeTemplate(child, id);
                        if (template != null)
                        {
                            break;
                        }
                    }
                }
            }

            return template;
        }

        /// <summary>
        /// Gets the AFPort with the supplied id by recursively searching the supplied element's ports.
        /// </summary>
        /// <param name="element">The element containing the AF port.</param>
        /// <param name="id">The id to search for.</param>
        /// <returns>
        /// The AF port with the supplied id or null if not found.
        /// </returns>
        internal static AFPort FindPort(AFElement element, Guid id)
        {
            // bad parameter checks
            if (!AFValid(element))
            {
                return null;
            }

            // Only the element's own ports are checked, with no descent into children.
            return element.Ports[id];
        }

        /// <summary>
        /// Gets the category specified by the id, and the specified database and category type.
        /// </summary>
        /// <param name="database">The database to search for.</param>
        /// <param name="name">The Category Name.</param>
        /// <param name="identity">The AFidentity of the owning element.</param>
        /// <returns>
        /// The category specified by the supplied parameters or null if not found.
        /// </returns>
        internal static AFCategory FindCategory(AFDatabase database, string name, AFIdentity identity)
        {
            // bad parameter checks
            if (!AFValid(database))
            {
                return null;
            }

            // An empty or null name returns null before any collection is touched.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            AFCategory category = null;
            // Each template identity and its instance identity share one category collection.
            // Identities not listed here return null.
            switch (identity)
            {
                case AFIdentity.AnalysisTemplate:
                case AFIdentity.Analysis:
                    category = database.AnalysisCategories[name];
                    break;
                case AFIdentity.AttributeTemplate:
                case AFIdentity.Attribute:
                    category = database.AttributeCategories[name];
                    break;
                case AFIdentity.ElementTemplate:
                case AFIdentity.Element:
                    category = database.ElementCategories[name];
                    break;
                case AFIdentity.NotificationRuleTemplate:
                case AFIdentity.NotificationRule:
                    // Notification rule categories are only read when the server supports the
                    // feature. Otherwise the result stays null.
                    if (database.PISystem.Supports(PISystemFeatures.NotificationRule))
                        category = database.NotificationRuleCategories[name];
                    break;
                case AFIdentity.ReferenceType:
                case AFIdentity.ReferenceTypeChild:
                    category = database.ReferenceTypeCategories[name];
                    break;
                case AFIdentity.Table:
                case AFIdentity.CategoryTable:
                    category = database.TableCategories[name];
                    break;
            }

            return category;
        }

        /// <summary>
        /// Gets the category specified by the id, and the specified database and category type.
        /// </summary>
        /// <param name="database">The database to search for.</param>
        /// <param name="id">The id to search for.</param>
        /// <param name="identity">The AFidentity of the owning element.</param>
        /// <returns>
        /// The category specified by the supplied parameters or null if not found.
        /// </returns>
        internal static AFCategory FindCategory(AFDatabase database, Guid id, AFIdentity identity)
        {
            AFCategory category = null;

            // bad parameter checks
            if (!AFValid(database))
            {
                return category;
            }

            switch (identity)
            {
                case AFIdentity.AnalysisTemplate:
                case AFIdentity.Analysis:
                    category = database.AnalysisCategories[id];
                    break;
                case AFIdentity.AttributeTemplate:
                case AFIdentity.Attribute:
                    category = database.AttributeCategories[id];
                    break;
                case AFIdentity.ElementTemplate:
                case AFIdentity.Element:
                    category = database.ElementCategories[id];
                    break;
                case AFIdentity.NotificationRuleTemplate:
                case AFIdentity.NotificationRule:
                    if (database.PISystem.Supports(PISystemFeatures.NotificationRule))
                        category = database.NotificationRuleCategories[id];
                    break;
                case AFIdentity.ReferenceType:
                case AFIdentity.ReferenceTypeChild:
                    category = database.ReferenceTypeCategories[id];
                    break;
                case AFIdentity.Table:
                case AFIdentity.CategoryTable:
                    category = database.TableCategories[id];
                    break;
            }

            return category;
        }

        /// <summary>
        /// Finds the named AFCategory
        /// </summary>
        /// <param name="analysis">The AF Analysis to search for.</param>
        /// <param name="id">The category guide id.</param>
        /// <returns>
        /// The named AFCategory or NULL if not found.
        /// </returns>
        internal static AFCategory FindCategory(AFAnalysis analysis, Guid id)
        {
            // bad parameter checks
            if (!AFValid(analysis))
            {
                return null;
            }

            AFCategory category = analysis.Categories[id];
            if (category == null)
            {
                // Falls back to the database's analysis categories when the analysis itself does
                // not carry the category.
                category = FindCategory(analysis.Database, id, AFIdentity.AnalysisTemplate);
            }

            return category;
        }

        /// <summary>
        /// Finds the named AFCategory
        /// </summary>
        /// <param name="element">The AF Element to search for.</param>
        /// <param name="id">The category guide id.</param>
        /// <returns>
        /// The named AFCategory or NULL if not found.
        /// </returns>
        internal static AFCategory FindCategory(AFBaseElement element, Guid id)
        {
            // bad parameter checks
            if (!AFValid(element))
            {
                return null;
            }

            AFCategory category = element.Categories[id];
            if (category == null)
            {
                // Element categories act as the fallback, through the ElementTemplate identity.
                category = FindCategory(element.Database, id, AFIdentity.ElementTemplate);
            }

            return category;
        }

        /// <summary>
        /// Gets the AFPort with the supplied id by recursively searching the supplied element template's ports.
        /// </summary>
        /// <param name="elementTemplate">The element template containing the AF port.</param>
        /// <param name="id">The id to search for.</param>
        /// <returns>
        /// The AF port with the supplied id or null if not found.
        /// </returns>
        internal static AFPort FindPort(AFElementTemplate elementTemplate, Guid id)
        {
            // bad parameter checks
            if (!AFValid(elementTemplate))
            {
                return null;
            }

            return elementTemplate.Ports[id];
        }

        /// <summary>
        /// Finds the named AFCategory
        /// </summary>
        /// <param name="elementTemplate">The AF Element Template to search for.</param>
        /// <param name="id">The category guide id.</param>
        /// <returns>
        /// The named AFCategory or NULL if not found.
        /// </returns>
        internal static AFCategory FindCategory(AFElementTemplate elementTemplate, Guid id)
        {
            // bad parameter checks
            if (!AFValid(elementTemplate))
            {
                return null;
            }

            AFCategory category = elementTemplate.Categories[id];
            if (category == null)
            {
                category = FindCategory(elementTemplate.Database, id, AFIdentity.ElementTemplate);
            }

            return category;
        }

        /// <summary>
        /// Finds the named AFCategory
        /// </summary>
        /// <param name="attribute">The AF Attribute to search for.</param>
        /// <param name="id">The category guide id.</param>
        /// <returns>
        /// The named AFCategory or NULL if not found.
        /// </returns>
        internal static AFCategory FindCategory(AFAttribute attribute, Guid id)
        {
            // bad parameter checks
            if (!AFValid(attribute))
            {
                return null;
            }

            AFCategory category = attribute.Categories[id];
            if (category == null)
            {
                // Attribute categories act as the fallback, through the AttributeTemplate
                // identity.
                category = FindCategory(attribute.Database, id, AFIdentity.AttributeTemplate);
            }

            return category;
        }

        /// <summary>
        /// Finds the named AFCategory
        /// </summary>
        /// <param name="attributeTemplate">The AF Attribute Template to search for.</param>
        /// <param name="id">The category guide id.</param>
        /// <returns>
        /// The named AFCategory or NULL if not found.
        /// </returns>
        internal static AFCategory FindCategory(AFAttributeTemplate attributeTemplate, Guid id)
        {
            // bad parameter checks
            if (!AFValid(attributeTemplate))
            {
                return null;
            }

            AFCategory category = attributeTemplate.Categories[id];
            if (category == null)
            {
                category = FindCategory(attributeTemplate.Database, id, AFIdentity.AttributeTemplate);
            }

            return category;
        }

        /// <summary>
        /// Finds the named AFCategory
        /// </summary>
        /// <param name="notification">The AF Notification to search for.</param>
        /// <param name="id">The category guide id.</param>
        /// <returns>
        /// The named AFCategory or NULL if not found.
        /// </returns>
        internal static AFCategory FindCategory(AFNotification notification, Guid id)
        {
            // bad parameter checks
            if (!AFValid(notification))
            {
                return null;
            }

            AFCategory category = notification.Categories[id];
            if (category == null)
            {
                // A notification falls back to the database's element categories, not to
                // notification rule categories.
                category = FindCategory(notification.Database, id, AFIdentity.Element);
            }

            return category;
        }

        /// <summary>
        /// Determines whether identity is a category.
        /// </summary>
        /// <param name="identity">The AF identity.</param>
        /// <returns>True if identity is a category, false otherwise.</returns>
        internal static bool IsCategory(AFIdentity identity)
        {
            bool isCategory;
            switch (identity)
            {
                // Only one identity from each category family counts here. For example,
                // AnalysisTemplate counts but Analysis does not, and NotificationRule counts but
                // NotificationRuleTemplate does not.
                case AFIdentity.AnalysisTemplate:
                case AFIdentity.AttributeTemplate:
                case AFIdentity.ElementTemplate:
                case AFIdentity.NotificationRule:
                case AFIdentity.ReferenceType:
                case AFIdentity.Table:
                    isCategory = true;
                    break;
                default:
                    isCategory = false;
                    break;
            }

            return isCategory;
        }

        /// <summary>
        /// Compares the given object types to each other, returns TRUE if identical
        /// </summary>
        /// <param name="in1">First item for comparison</param>
        /// <param name="in2">Second item for comparison</param>
        /// <returns>Whether the the two items have the same type or not</returns>
        public static bool TypesMatch(object in1, object in2)
        {
            // Two nulls are treated as not matching. Any null input gives false, which keeps
            // GetType from being called on null.
            if ((in1 == null) && (in2 == null))
            {
                return false;
            }
            else if ((in1 != null) && (in2 == null))
            {
                return false;
            }
            else if ((in1 == null) && (in2 != null))
            {
                return false;
            }

            Type type1 = in1.GetType();
            Type type2 = in2.GetType();

            // The types must be exactly equal, so a subclass and its base type do not match.
            return (type1 == type2);
        }

        /// <summary>
        /// Retrieves the AF persisted string for the given object.
        /// </summary>
        /// <param name="afobject">The AF object to persist.</param>
        /// <returns>The AF persisted string if it is persistable.  Empty string otherwise.</returns>
        public static string AFPersist(object afobject)
        {
            string persist = string.Empty;

            if (afobject == null)
            {
                return persist;
            }

            // A non-AF object becomes null here, and the validity check then leaves the result
            // empty.
            AFObject afObject = afobject as AFObject;
            try
            {
                // Any exception from the validity check or from Persist is dropped, and the caller
                // gets an empty string.
                if (AFValid(afObject))
                {
                    persist = afObject.Persist();
                }
            }
#pragma warning disable 168
            catch (Exception e)
#pragma warning restore 168
            {                
            }

            return persist;
        }

        /// <summary>
        /// Recreates an AF object that has been persisted.
        /// </summary>
        /// <param name="persist">The AF persisted string.</param>
        /// <returns>The instantiated object.</returns>
        public static object AFRestore(string persist)
        {
            if (string.IsNullOrEmpty(persist))
            {
                return null;
            }

            object afObject = null;
            try
            {
                // A failed restore is dropped, and the caller gets null, the same as for empty
                // input.
                afObject = AFGlobalRestorer.RestoreObject(persist);
            }
#pragma warning disable 168
            catch (Exception e)
#pragma warning restore 168
            {                
            }

            return afObject;
        }

        /// <summary>
        /// Gets the local time string of provided time for system defined display
        /// </summary>
        /// <param name="afTime">The AF tim</param>
        /// <returns>Local Time</returns>
        public static string GetLocalTimeString(AFTime afTime)
        {
            // AFTime.MaxValue and anything beyond it are shown as blank, not as a date.
            if (afTime >= AFTime.MaxValue)
            {
                return string.Empty;
            }

            // Uses the current culture's default DateTime format, without milliseconds.
            return afTime.LocalTime.ToString();
        }

        /// <summary>
        /// Returns millisecond culture format
        /// </summary>
        /// <param name="reset">if flag, function resets the millisecond date format to culture default</param>
        /// <returns>Culture format </returns>
        private static CultureInfo GetMillisecondFormat(bool reset)
        {
            // use the cached date culture format
            if (mMillisecondFormat != null && !reset)
            {
                // The cached culture is returned unchanged until a caller passes reset. A change
                // to the current culture after the first call is only picked up on a reset.
                return mMillisecondFormat;
            }

            // The current culture is cloned because the pattern is changed below. This change must
            // only affect the cached copy, never the culture the rest of the thread uses for
            // formatting.
            mMillisecondFormat = CultureInfo.CurrentCulture.Clone() as CultureInfo;

            // parse the current appended date format to include milliseconds
            string longTimePattern = mMillisecondFormat.DateTimeFormat.LongTimePattern;
            // The pattern is rewritten only when it does not already hold ":ss.FFF", so a second
            // pass over a pattern that was already changed adds nothing. A pattern that uses ":s"
            // with a fraction already in place is not caught by this check.
            if (!string.IsNullOrEmpty(longTimePattern) && longTimePattern.IndexOf(":ss.FFF", StringComparison.CurrentCulture) < 0)
            {
                // Each seconds field gets ".FFF" appended. For example, "h:mm:ss tt" becomes
                // "h:mm:ss.FFF tt". The alternation tries ":ss" before ":s", so a two-digit
                // seconds field is kept whole and not split. "FFF" leaves out trailing zeros, so
                // 12:00:05.500 is shown as 12:00:05.5, and a value with no milliseconds is shown
                // with no fraction at all.
                mMillisecondFormat.DateTimeFormat.LongTimePattern = Regex.Replace(longTimePattern, "(:ss|:s)", "$1.FFF");
            }

            return mMillisecondFormat;
        }

        /// <summary>
        /// Convert the specified datetime to a string with milliseconds
        /// </summary>
        /// <param name="date">Input time object</param>
        /// <param name="convertToLocal">indicates whether to convert to local time or not</param>
        /// <returns>Converted string</returns>
        internal static string GetTimeStringWithMilliseconds(DateTime date, bool convertToLocal)
        {
            // Only values of Kind Utc are converted. Local and Unspecified values are formatted as
            // they are, even when convertToLocal is true.
            if (convertToLocal && date.Kind == DateTimeKind.Utc)
            {
                date = date.ToLocalTime();
            }

            CultureInfo localCultureInfo = GetMillisecondFormat(false);
            // "G" is the short date with the long time pattern, so it picks up the ".FFF" added to
            // LongTimePattern.
            return date.ToString("G", localCultureInfo.DateTimeFormat);
        }

        /// <summary>
        /// Convert the specified date to a string with milliseconds
        /// </summary>
        /// <param name="date">Input time object</param>
        /// <param name="convertToLocal">indicates whether to convert to local time or not</param>
        /// <returns>Converted string</returns>
        internal static string GetTimeStringWithMilliseconds(AFTime date, bool convertToLocal)
        {
            if (convertToLocal)
            {
                // AFTime.LocalTime returns a DateTime, so from here on the DateTime overload of
                // ToString formats the value.
                date = date.LocalTime;
            }
            
            CultureInfo localCultureInfo = GetMillisecondFormat(false);
            return date.ToString("G", localCultureInfo.DateTimeFormat);
        }

        /// <summary>
        /// Determines whether the list contains only AF objects.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <returns>
        /// 	<c>true</c> if the specified list contains only AF objects; otherwise, <c>false</c>.
        /// </returns>
        public static bool ContainsOnlyAFObjects(IList list)
        {
            // bad parameter checking
            if (list == null)
            {
                return false;
            }

            // if list is empty
            if (list.Count <= 0)
            {
                // An empty list is not treated as containing only AF objects.
                return false;
            }

            // parse each object in the collection for type
            foreach (object item in list)
            {
                // if item is null OR is not an AFObject, return false
                if (item == null)
                {
                    return false;
                }
                else if (item is IList)
                {
                    // A nested list makes the whole list fail, even if it holds only AF objects
                    // itself.
                    return false;
                }
                else
                {
                    AFIdentity identity = GetIdentity(item);
                    // Any item without a known AF identity makes the whole list fail.
                    if (identity == AFIdentity.None)
                    {
                        return false;
                    }

                    continue;
                }
            }

            // entire list consists solely of AF objects
            return true;
        }

        /// <summary>
        /// Gets a named collection based on the provided list and AF object.
        /// </summary>
        /// <param name="collection">The list.</param>
        /// <param name="parent">The AF object.</param>
        /// <returns>
        /// An IList that supported named retrieval or NULL if the list can't be persisted.
        /// </returns>
        public static IList GetNamedCollection(IList collection, AFObject parent)
        {
            // The list's identity alone picks the collection type. The items are not added to the
            // result.
            return GetNamedCollection(GetListIdentity(collection), parent);
        }

        /// <summary>
        /// Gets an IAFList that supports lookup based on id or name.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <returns>
        /// An IAFList that supports lookup based on id or name.
        /// </returns>
        internal static IAFList GetNamedCollectionList(Array array)
        {
            // bad parameter checking
            if (array == null || array.Length <= 0)
            {
                return null;
            }

            AFDatabase database = null;
            AFIdentity collectionType = AFIdentity.None;
            foreach (object item in array)
            {
                AFIdentity itemIdentity = GetIdentity(item);

                // if object is not an AF object, don't bother descending further
                if (itemIdentity == AFIdentity.None ||
                    IsPluralIdentity(itemIdentity))
                {
                    return null;
                }

                if (itemIdentity != collectionType)
                {
                    // special condition - elmtref subclasses
                    if (item.GetType().IsSubclassOf(typeof(AFBaseElement)))
                    {
                        if (collectionType != AFIdentity.None && collectionType != AFIdentity.BaseElement)
                        {
                            return null;
                        }

                        collectionType = AFIdentity.BaseElement;
                    }
                    else if (collectionType == AFIdentity.None)
                    {
                        collectionType = itemIdentity;
                    }
                    else
                    {
                        return null;
                    }
                }

                AFDatabase itemDatabase = GetDatabase(item);

                // if database does not match a previous database, don't descend further
                if (database != null && !Equals(database, itemDatabase))
                {
                    return null;
                }
                else if (database == null)
                {
                    database = itemDatabase;
                }
            }

            if (collectionType == AFIdentity.None)
            {
                return null;
            }

            // A collection is only built when at least one item gave a database.
            if (database == null)
            {
                return null;
            }

            IAFList namedList = null;
            namedList = GetNamedCollection(collectionType, database) as IAFList;
            // Items are added only when the named collection for this type can be treated as an
            // IAFList. Otherwise the result is null.
            if (namedList != null)
            {
                foreach (object item in array)
                {
                    ((IList)namedList).Add(item);
                }
            }

            return namedList;
        }

        /// <summary>
        /// Attempts to figure out the common identity of a list.
        /// </summary>
        /// <param name="list">The List.</param>
        /// <returns>AFIdentity.</returns>
        internal static AFIdentity FindCommonIdentity(List<AFIdentity> list)
        {
            // bad parameter checks
            if (list == null || list.Count <= 0)
            {
                return AFIdentity.None;
            }

            // A single identity is returned as it is. Two or more always give None, even when they
            // are all the same.
            if (list.Count == 1)
            {
                return list[0];
            }

            const AFIdentity CommonIdentity = AFIdentity.None;

            return CommonIdentity;
        }
    }
}
