using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.Security;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The basic helpers of <see cref="AFHelper"/> that the other parts build on: whether an object is
    /// usable, its name and ID, list delimiters and paging of large collections.
    /// </summary>
    public static partial class AFHelper
    {
        /// <summary>The attribute properties offered as check items in the properties drop-down.</summary>
        public enum AFAttributePropertyValues
        {
            Hidden,
            Excluded,
            ConfigurationItem,
            Index,
            ManualDataEntry,
            Forecast,
            // The other traits, named as the traits are (AFAttributeTrait.Name), so that a menu item
            // of the properties drop-down stands for the trait it names.
            LimitMinimum,
            LimitLoLo,
            LimitLo,
            LimitTarget,
            LimitHi,
            LimitHiHi,
            LimitMaximum,
            LocationLatitude,
            LocationLongitude,
            LocationAltitude,
            Reason,
            HealthScore,
            HealthStatus,
            AnalysisStartTriggerName,
            AnalysisStartTriggerExpression,
        }

        /// <summary>An entry of the ready-made time ranges combo box.</summary>
        public class PreCannedComboBoxItem
        {
            public PreCannedComboBoxItem()
            {
            }

            public PreCannedComboBoxItem(PreCannedTime preCannedTime, string label)
            {
                PreCannedTime = preCannedTime;
                Label = label;
            }

            public PreCannedTime PreCannedTime { get; set; }

            /// <summary>The value shown by a combo box that binds to it.</summary>
            public PreCannedTime PreCannedValue
            {
                get { return PreCannedTime; }
            }

            public string Label { get; set; }

            public override string ToString()
            {
                return Label;
            }
        }

        /// <summary>Orders enumeration values by their names.</summary>
        public class EnumerationValueStringComparer : IComparer<AFEnumerationValue>
        {
            public int Compare(AFEnumerationValue x, AFEnumerationValue y)
            {
                return string.Compare(x == null ? null : x.Name, y == null ? null : y.Name, StringComparison.CurrentCultureIgnoreCase);
            }
        }

        /// <summary>Orders enumeration values by their values.</summary>
        public class EnumerationValueValueComparer : IComparer<AFEnumerationValue>
        {
            public int Compare(AFEnumerationValue x, AFEnumerationValue y)
            {
                if (x == null || y == null)
                    return x == null ? (y == null ? 0 : -1) : 1;
                return x.Value.CompareTo(y.Value);
            }
        }

        /// <summary>Start of a path that names a PI System.</summary>
        public const string kPISystemStart = @"\\";
        /// <summary>Delimiter of the items of a list kept as one string.</summary>
        public const string ksListDelimiter = ";";
        /// <summary>Delimiter between an element path and an attribute name.</summary>
        public const char AttributePathDelimiter = '|';
        public const string ksStandardParentChildName = "Parent-Child";
        public const string ksStandardCompositionName = "Composition";
        public const string ksStandardWeakReferenceName = "Weak Reference";
        /// <summary>Above this many items a collection is not sorted on the client.</summary>
        private const int kCollectionSortLimit = 10000;

        private static HybridDictionary mAFIdentityStrings;
        private static HybridDictionary mAFMenuSecurityIdentityStrings;
        private static PISystems mPISystems;
        private static PIServers mPIServers;

        /// <summary>The trait an attribute property stands for, or null for the plain properties.</summary>
        public static AFAttributeTrait GetTrait(this AFAttributePropertyValues value)
        {
            if (value < AFAttributePropertyValues.Forecast)
                return null;
            return AFAttributeTrait.FindAttributeTrait(value.ToString());
        }

        /// <summary>The attribute property (menu value) that stands for the trait.</summary>
        public static AFAttributePropertyValues GetEnum(this AFAttributeTrait trait)
        {
            AFAttributePropertyValues value;
            if (trait != null && Enum.TryParse(trait.Name, out value) && value >= AFAttributePropertyValues.Forecast)
                return value;
            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "'{0}' is not an attribute trait the properties list offers.", trait));
        }

        /// <summary>The tooltip that explains the trait (its name when there is no text for it).</summary>
        public static string GetToolTip(this AFAttributeTrait trait)
        {
            if (trait == null)
                return string.Empty;
            string tip = Properties.Resources.ResourceManager.GetString("TT_Trait_" + trait.Name, Properties.Resources.Culture);
            return string.IsNullOrEmpty(tip) ? trait.Name : tip;
        }

        /// <summary>Whether an object can be used: it exists and, for an AF object, is not deleted.</summary>
        public static bool AFValid(object inObj)
        {
            if (inObj == null)
                return false;
            AFObject afobject = inObj as AFObject;
            return afobject == null || !afobject.IsDeleted;
        }

        /// <summary>The name of an object: its AF name, else its text.</summary>
        public static string GetName(object inObj)
        {
            if (inObj == null)
                return string.Empty;
            IAFNamedObject named = inObj as IAFNamedObject;
            if (named != null)
                return named.Name;
            return Convert.ToString(inObj, CultureInfo.CurrentCulture);
        }

        /// <summary>The ID of an AF object, or an empty ID.</summary>
        public static Guid GetID(object inObj)
        {
            AFObject afobject = inObj as AFObject;
            return afobject == null ? Guid.Empty : afobject.ID;
        }

        private static int CountOf(object collection)
        {
            ICollection c = collection as ICollection;
            if (c != null)
                return c.Count;
            IAFList list = collection as IAFList;
            return list == null ? 0 : list.Count;
        }

        /// <summary>Whether a collection is too large to show at once, so it is shown page by page.</summary>
        public static bool PagedCollection(object collection)
        {
            return CountOf(collection) > UserSettings.MaximumQueryCount;
        }

        /// <summary>Number of pages the collection takes.</summary>
        public static int MaximumPageCount(object collection)
        {
            int pageSize = Math.Max(1, UserSettings.MaximumQueryCount);
            return Math.Max(1, (CountOf(collection) + pageSize - 1) / pageSize);
        }

        /// <summary>Whether the collection is too large to sort on the client.</summary>
        public static bool ExceedsCollectionSortLimit(object collection)
        {
            return CountOf(collection) > kCollectionSortLimit;
        }

        /// <summary>The list joined with <see cref="ksListDelimiter"/>.</summary>
        public static string DelimitedString(IEnumerable<string> list)
        {
            return list == null ? string.Empty : string.Join(ksListDelimiter, list);
        }

        /// <summary>The names of the objects of a list joined with <see cref="ksListDelimiter"/>.</summary>
        public static string GetDelimitedString(IEnumerable list)
        {
            if (list == null)
                return string.Empty;
            List<string> names = new List<string>();
            foreach (object item in list)
                names.Add(GetName(item));
            return string.Join(ksListDelimiter, names);
        }

        /// <summary>The list as the cells of one spreadsheet row (tab separated).</summary>
        public static string ExcelCellSeparatedString(IEnumerable<string> list)
        {
            return list == null ? string.Empty : string.Join("\t", list);
        }

        /// <summary>Splits a string kept by <see cref="DelimitedString"/> into its items.</summary>
        public static StringList GetStringList(string text)
        {
            return GetStringList(text, ksListDelimiter[0]);
        }

        public static StringList GetStringList(string text, char delimiter)
        {
            StringList list = new StringList();
            if (!string.IsNullOrEmpty(text))
                list.AddRange(text.Split(delimiter));
            return list;
        }

        /// <summary>Whether values of the type are numbers.</summary>
        public static bool IsNumeric(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == null || type.IsEnum)
                return false;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Whether an image has no visible pixel.</summary>
        public static bool IsBlank(Image image)
        {
            Bitmap bitmap = image as Bitmap;
            if (bitmap == null)
                return image == null;
            for (int y = 0; y < bitmap.Height; y++)
                for (int x = 0; x < bitmap.Width; x++)
                    if (bitmap.GetPixel(x, y).A != 0)
                        return false;
            return true;
        }

        /// <summary>Whether an input method editor is composing text in the focused control.</summary>
        public static bool IsIMEActive()
        {
            System.Windows.Forms.Form form = System.Windows.Forms.Form.ActiveForm;
            System.Windows.Forms.Control control = form == null ? null : form.ActiveControl;
            return control != null && control.ImeMode == System.Windows.Forms.ImeMode.On;
        }

        public static SecureString StringToSecureString(string text)
        {
            SecureString secure = new SecureString();
            if (text != null)
                foreach (char c in text)
                    secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }

        /// <summary>The name of a unit of measure followed by its abbreviation.</summary>
        public static string NameWithAbbr(UOM uom)
        {
            if (uom == null)
                return string.Empty;
            if (string.IsNullOrEmpty(uom.Abbreviation) || string.Equals(uom.Name, uom.Abbreviation, StringComparison.Ordinal))
                return uom.Name;
            return string.Format(CultureInfo.CurrentCulture, "{0} ({1})", uom.Name, uom.Abbreviation);
        }
    }
}
