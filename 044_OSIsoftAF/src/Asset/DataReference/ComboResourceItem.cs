using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using OSIsoft.AF;
using OSIsoft.AF.Asset.DataReference.Properties;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Represents an emuneration of items where the ToString() gets resource strings
    /// </summary>
    internal class ComboResourceItem
    {
        /// <summary>
        /// The object that is this combo item.
        /// </summary>
        protected object mTag;
        /// <summary>
        /// The return of ToString();
        /// </summary>
        protected string mToString;
        /// <summary>
        /// Resource key built from the tag's type name and its text, e.g. a value Foo of type Bar
        /// gives ENUM_Bar_Foo.
        /// </summary>
        private const string kResourceFormat = "ENUM_{0}_{1}";

        /// <summary>
        /// Initializes a new instance of the <see cref="ComboResourceItem"/> class.
        /// </summary>
        /// <param name="tag">The tag object.</param>
        public ComboResourceItem(object tag)
        {
            Tag = tag;
        }

        /// <summary>
        /// Forces the display text to be rebuilt on the next ToString, e.g. after the UI culture
        /// changes.
        /// </summary>
        public void ClearToString()
        {
            mToString = null;
        }

        public object Tag
        {
            get 
            { 
                return mTag; 
            }
            set 
            { 
                // Clearing the cached text keeps ToString from showing the text of the previous
                // tag.
                mToString = null; 
                mTag = value; 
            }
        }

        /// <summary>
        /// Return the text to display in the drop down.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (mToString == null)
            {
                mToString = this.GetText();
            }

            return mToString;
        }

        #region Static Methods

        /// <summary>
        /// Determines whether [is string convertible type] [the specified in obj].
        /// </summary>
        /// <param name="inObj">In obj.</param>
        /// <returns>
        /// 	<c>true</c> if [is string convertible type] [the specified in obj]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool StringConvertibleType(object inObj)
        {
            string convertedString = null;
            return StringConvertibleType(inObj, out convertedString);
        }

        /// <summary>
        /// Determines whether [is string convertible type] [the specified in obj].
        /// </summary>
        /// <param name="inObj">In obj.</param>
        /// <param name="convertedString">The converted string.</param>
        /// <returns>
        /// 	<c>true</c> if [is string convertible type] [the specified in obj]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool StringConvertibleType(object inObj, out string convertedString)
        {
            convertedString = string.Empty;
            bool success = false;

            if (inObj != null)
            {
                Type type = inObj.GetType();
                TypeConverter converter = null;
                success = StringConvertibleType(type, out converter);
                if (success && converter!=null)
                {
                    convertedString = converter.ConvertToString(inObj);
                }
            }
            return success;
        }

        /// <summary>
        /// Determines whether [is string convertible type] [the specified type].
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="converter">The converter.</param>
        /// <returns>
        /// 	<c>true</c> if [is string convertible type] [the specified type]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool StringConvertibleType(Type type, out TypeConverter converter)
        {
            converter = null;
            bool success = false;
            if (type!=null)
            {
                // For an array the element type decides convertibility.
                if (type.IsArray && type.HasElementType)
                {
                    type = type.GetElementType();
                }
                converter = TypeDescriptor.GetConverter(type);
                // Only a converter that works both to and from string counts; otherwise no
                // converter is handed back.
                if (converter != null && converter.CanConvertFrom(typeof(string)) && converter.CanConvertTo(typeof(string)))
                {
                    success = true;
                }
                else
                {
                    converter = null;
                }
            }
            return success;
        }

        /// <summary>
        /// Gets the value text.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private static string GetValueText(object value)
        {
            if (value == null)
            {
                return null;
            }
            Type type = value.GetType();
            string resourceString = AFBackwardCompatibility.Format(CultureInfo.InvariantCulture, kResourceFormat, new object[] { type.Name, value.ToString() });
            string text = Resources.ResourceManager.GetString(resourceString);
            // Without a matching resource the value's own text is used.
            if (text == null)
            {
                text = value.ToString();
            }
            return text;
        }

        /// <summary>
        /// Gets the tag string.
        /// </summary>
        /// <returns></returns>
        protected string GetTagString()
        {
            if (Tag == null)
            {
                return string.Empty;
            }

            string str = GetValueText(Tag);
            if (!string.IsNullOrEmpty(str))
            {
                return str;
            }

            // Convertible values have a space put between each lower-case letter and a following
            // capital, so "HighLimit" reads "High Limit".
            if (ComboResourceItem.StringConvertibleType(Tag, out str) &&
                !string.IsNullOrEmpty(str))
            {
                string toReturn = regex.Replace(str, "$1 $2");
                return toReturn;
            }

            // Used when the converted text is empty or the type has no two-way string converter.
            return Tag.ToString();
        }

        private static Regex regex = new Regex("([a-z])([A-Z])");

        #endregion

        #region Overrides

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns></returns>
        protected string GetText()
        {
            if (Tag == null)
            {
                return string.Empty;
            }

            try
            {
                // A text already cached is returned as is; GetTagString only runs when nothing is
                // cached.
                if (mToString == null)
                {
                    mToString = GetTagString();
                }
            }
            catch (Exception ex)
            {
                // On failure the error is traced and the cached text, possibly null, is returned.
                AFTrace.TraceError(ex.Message, AFBackwardCompatibility.EmptyArray);
            }

            return mToString;
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
        /// <returns>
        /// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Compares the wrapped tag with the given object itself, so an item matches its raw
            // tag value, not another ComboResourceItem.
            return object.Equals(Tag, obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Hashing on the tag keeps items with equal tags in the same bucket; without a tag the
            // item's own identity is used.
            if (Tag != null)
            {
                return Tag.GetHashCode();
            }
            else
            {
                return base.GetHashCode();
            }
        }

        #endregion
    }
}
