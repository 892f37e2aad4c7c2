using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Helpers of the explorer host and of the pages: the process, paths of objects in the hierarchy,
    /// attributes made from PI points, and the kinds of categories and templates of the lists.
    /// </summary>
    public static partial class AFHelper
    {
        /// <summary>The identity the category lists of the UI stand for (all kinds of categories).</summary>
        public const AFIdentity UICategories = AFIdentity.Category;

        /// <summary>The identity the template lists of the UI stand for (all kinds of templates).</summary>
        public const AFIdentity UITemplates = AFIdentity.Template;

        /// <summary>The server feature of attribute traits (AF 2.0).</summary>
        internal const PISystemFeatures AF_200_ATTRIBUTE_TRAITS_FEATURE = PISystemFeatures.Traits;

        #region process

        /// <summary>Whether the process runs as a 64-bit process.</summary>
        public static bool Is64BitProcess
        {
            get { return Environment.Is64BitProcess; }
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool SetProcessDPIAware();

        /// <summary>
        /// Makes the process aware of the screen resolution before WPF content is shown in the
        /// WinForms windows, so WPF and WinForms scale alike. Only on Windows; elsewhere there is
        /// nothing to do.
        /// </summary>
        public static void FixWpfDpiBug()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;
            try
            {
                SetProcessDPIAware();
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
            }
        }

        #endregion

        #region kinds

        /// <summary>The kinds of categories (with <paramref name="allKinds"/> also those of analyses, notification rules, reference types and tables).</summary>
        public static IList<AFIdentity> GetCategoryIdentities(bool allKinds)
        {
            List<AFIdentity> identities = new List<AFIdentity> { AFIdentity.CategoryElement, AFIdentity.CategoryAttribute };
            if (allKinds)
            {
                identities.Add(AFIdentity.CategoryAnalysis);
                identities.Add(AFIdentity.CategoryNotificationRule);
                identities.Add(AFIdentity.CategoryReferenceType);
                identities.Add(AFIdentity.CategoryTable);
            }
            return identities;
        }

        /// <summary>Whether objects of the identity belong to an element template (attribute templates, ports, analysis and notification rule templates).</summary>
        internal static bool IsElementTemplateItemIdentity(AFIdentity identity)
        {
            switch (identity)
            {
                case AFIdentity.AttributeTemplate:
                case AFIdentity.AttributeTemplates:
                case AFIdentity.Port:
                case AFIdentity.Ports:
                case AFIdentity.AnalysisTemplate:
                case AFIdentity.AnalysisTemplates:
                case AFIdentity.NotificationRuleTemplate:
                case AFIdentity.NotificationRuleTemplates:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Whether values of the trait class must be numbers (limits and forecasts).</summary>
        internal static bool AttributeTraitClassRequiresNumeric(AFAttributeTraitClass traitClass)
        {
            return traitClass == AFAttributeTraitClass.Limit || traitClass == AFAttributeTraitClass.Forecast;
        }

        #endregion

        #region paths

        /// <summary>The character between the object and its children in a path: "|" below attributes, "\" elsewhere.</summary>
        internal static string PathDelimiter(object afobject)
        {
            return (afobject is AFAttribute || afobject is AFAttributeTemplate) ? "|" : "\\";
        }

        /// <summary>The full path of the object (its name for objects without a path).</summary>
        internal static string GetFullPath(object afobject)
        {
            AFObject obj = afobject as AFObject;
            if (obj != null)
                return obj.GetPath();
            PISystem system = afobject as PISystem;
            if (system != null)
                return "\\\\" + system.Name;
            return GetName(afobject);
        }

        /// <summary>The path of the parent of the object (the object's path without its own name).</summary>
        internal static string GetParentPath(object afobject)
        {
            return GetParentPath(afobject, null);
        }

        /// <summary>
        /// The path of the parent of the object, relative to <paramref name="parent"/> when that is
        /// an AF object (a collection or other parent gives the full path's parent part).
        /// </summary>
        internal static string GetParentPath(object afobject, object parent)
        {
            AFObject relativeTo = parent as AFObject;
            AFObject obj = afobject as AFObject;
            if (obj == null)
                return string.Empty;
            string path = (relativeTo != null) ? obj.GetPath(relativeTo) : obj.GetPath();
            if (string.IsNullOrEmpty(path))
                return string.Empty;
            int index = path.LastIndexOf(PathDelimiter(obj)[0]);
            if (obj is AFAttribute && index < 0)
                index = path.LastIndexOf('\\');
            return (index > 0) ? path.Substring(0, index) : string.Empty;
        }

        /// <summary>The path of the parent of the object within its database.</summary>
        internal static string GetParentPathWithoutDatabase(AFObject afobject)
        {
            if (afobject == null)
                return string.Empty;
            return GetParentPath(afobject, GetDatabase(afobject));
        }

        /// <summary>The parent the element was reached by along the path (the object whose path is the path without the element).</summary>
        public static object GetParentFromPath(AFBaseElement element, string path)
        {
            if (element == null)
                return null;
            if (!string.IsNullOrEmpty(path))
            {
                string trimmed = path.TrimEnd('\\');
                int index = trimmed.LastIndexOf('\\');
                if (index > 0)
                {
                    string parentPath = trimmed.Substring(0, index);
                    string name = trimmed.Substring(index + 1);
                    if (string.Equals(name, element.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            AFObject parent = AFObject.FindObject(parentPath, element.Database);
                            if (parent != null)
                                return parent;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            AFElement asElement = element as AFElement;
            if (asElement != null && asElement.Parent != null)
                return asElement.Parent;
            return element.Database;
        }

        /// <summary>The paths of the element (all of them, joined with semicolons), relative to <paramref name="relativeParent"/> when given.</summary>
        internal static string GetRelativePathsString(AFBaseElement element, AFElement relativeParent)
        {
            if (element == null)
                return string.Empty;
            AFElement asElement = element as AFElement;
            if (asElement != null)
            {
                // Every path that leads to the element (one per parent reference), relative to
                // the parent's path when given; joined with semicolons.
                string[] paths = asElement.GetPaths(relativeParent != null ? relativeParent.GetPath() : null);
                if (paths != null && paths.Length > 0)
                    return string.Join(";", paths);
            }
            return (relativeParent != null) ? element.GetPath(relativeParent) : element.GetPath(element.Database);
        }

        /// <summary>The database the explorer shows (through its trend window), if any.</summary>
        internal static AFDatabase GetAFExplorerCurrentDatabase()
        {
            ITrendHost host = AFBaseDataPage.FindPSETrendHost();
            return (host != null) ? host.GetCurrentDatabase() : null;
        }

        /// <summary>The value of a property found by reflection (null when there is none).</summary>
        internal static object GetPropertyValue(object instance, string name, BindingFlags flags)
        {
            if (instance == null || string.IsNullOrEmpty(name))
                return null;
            PropertyInfo property = instance.GetType().GetProperty(name, flags);
            return (property != null) ? property.GetValue(instance, null) : null;
        }

        #endregion

        #region PI points

        /// <summary>The description, unit and display digits of the PI point (from its point attributes).</summary>
        internal static void GetAttributesFromPiPoint(PIPoint point, IList<string> extraAttributes, out string description, out UOM unit, out int displayDigits)
        {
            description = string.Empty;
            unit = null;
            displayDigits = -5;
            if (point == null)
                return;
            try
            {
                point.LoadAttributes(PICommonPointAttributes.Descriptor, PICommonPointAttributes.EngineeringUnits, PICommonPointAttributes.DisplayDigits);
                description = Convert.ToString(point.GetAttribute(PICommonPointAttributes.Descriptor)) ?? string.Empty;
                string units = Convert.ToString(point.GetAttribute(PICommonPointAttributes.EngineeringUnits));
                object digits = point.GetAttribute(PICommonPointAttributes.DisplayDigits);
                if (digits != null)
                    displayDigits = Convert.ToInt32(digits, System.Globalization.CultureInfo.InvariantCulture);
                if (!string.IsNullOrEmpty(units) && point.Server != null)
                {
                    PISystem system = new PISystems().DefaultPISystem;
                    UOMDatabase uomDatabase = (system != null) ? system.UOMDatabase : null;
                    if (uomDatabase != null)
                        unit = uomDatabase.UOMs[units];
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>The value type of an attribute reading the PI point.</summary>
        private static Type GetPointValueType(PIPoint point)
        {
            switch (point.PointType)
            {
                case PIPointType.Int16:
                    return typeof(short);
                case PIPointType.Int32:
                    return typeof(int);
                case PIPointType.Float16:
                case PIPointType.Float32:
                    return typeof(float);
                case PIPointType.Float64:
                    return typeof(double);
                case PIPointType.Digital:
                    return typeof(AFEnumerationValue);
                case PIPointType.Timestamp:
                    return typeof(DateTime);
                default:
                    return null;
            }
        }

        /// <summary>Gives the attribute the value type, unit and description of the PI point it reads.</summary>
        internal static void SetAttributePropertiesFromPiPoint(PIPoint point, AFAttribute attribute, out UOM uom)
        {
            uom = null;
            if (point == null || attribute == null)
                return;
            string description;
            int displayDigits;
            GetAttributesFromPiPoint(point, null, out description, out uom, out displayDigits);
            Type type = GetPointValueType(point);
            if (type != null)
                attribute.Type = type;
            if (uom != null)
                attribute.DefaultUOM = uom;
            if (string.IsNullOrEmpty(attribute.Description))
                attribute.Description = description;
            attribute.DisplayDigits = displayDigits;
        }

        /// <summary>Gives the attribute template the value type, unit and description of the PI point.</summary>
        internal static void SetAttributePropertiesFromPiPoint(PIPoint point, AFAttributeTemplate attributeTemplate, out UOM uom)
        {
            uom = null;
            if (point == null || attributeTemplate == null)
                return;
            string description;
            int displayDigits;
            GetAttributesFromPiPoint(point, null, out description, out uom, out displayDigits);
            Type type = GetPointValueType(point);
            if (type != null)
                attributeTemplate.Type = type;
            if (uom != null)
                attributeTemplate.DefaultUOM = uom;
            if (string.IsNullOrEmpty(attributeTemplate.Description))
                attributeTemplate.Description = description;
            attributeTemplate.DisplayDigits = displayDigits;
        }

        #endregion
    }
}
