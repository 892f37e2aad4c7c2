using System;
using System.Linq;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Helper functions for AF interactions with PI point values.
    /// <br />
    /// The resulting .NET type of AF attribute values may differ from .NET type implied by
    /// the PI point type.
    /// </summary>
    public static class AFPIPointHelper
    {
        /// <summary>
        /// Fallback for any type with no closer point type, so callers always get a usable name.
        /// </summary>
        private const string kDefaultPointType = "String";

        /// <summary>
        /// Get the PI point type that an AF attribute would be mapped to.
        /// </summary>
        /// <param name="attributeTemplate">The attribute template that will be mapped to a point type.</param>
        /// <returns>The point type in string format (e.g. String, Float64, Int32).</returns>
        /// <remarks>
        /// no exceptions are thrown.
        /// </remarks>
        public static string GetPointType(AFAttributeTemplate attributeTemplate)
        {
            // A deleted template is treated like a missing one rather than read further.
            if (attributeTemplate == null || attributeTemplate.IsDeleted)
            {
                return kDefaultPointType;
            }

            Type afType = attributeTemplate.Type;

            if (afType == null)
            {
                return kDefaultPointType;
            }

            return GetPointType(afType);
        }

        /// <summary>
        /// Get the PI point type that would map to a .NET data type.
        /// </summary>
        /// <param name="dataType">The .NET data type.</param>
        /// <returns>The point type in string format (e.g. String, Float64, Int32).</returns>
        /// <remarks>
        /// no exceptions are thrown.
        /// </remarks>
        public static string GetPointType(Type dataType)
        {
            if (dataType == null)
            {
                return kDefaultPointType;
            }

            // Arrays are mapped by element type, so int[] gives Int32 while bool[] and byte[] give
            // blob.
            bool isArray = dataType.IsArray;

            if (isArray)
            {
                dataType = dataType.GetElementType();
            }
            
            // A scalar bool or byte is stored in Int16.
            if (dataType == typeof(bool))
            {
                return isArray ? "blob" : "Int16";
            }
            else if (dataType == typeof(byte))
            {
                return isArray ? "blob" : "Int16";
            }
            else if (dataType == typeof(DateTime))
            {
                return "TimeStamp";
            }
            else if (dataType == typeof(double))
            {
                return "Float64";
            }
            else if (dataType == typeof(Guid))
            {
                // Guid, long, string and unlisted types all end up as text.
                return kDefaultPointType;
            }
            else if (dataType == typeof(short))
            {
                return "Int16";
            }
            else if (dataType == typeof(int))
            {
                return "Int32";
            }
            else if (dataType == typeof(long))
            {
                return kDefaultPointType;
            }
            else if (dataType == typeof(float))
            {
                return "Float32";
            }
            else if (dataType == typeof(string))
            {
                return kDefaultPointType;
            }
            else if (dataType == typeof(object))
            {
                // An untyped (object) attribute is assumed numeric and mapped to Float64.
                return "Float64";
            }
            else
            {
                return kDefaultPointType;
            }
        }
    }
}
