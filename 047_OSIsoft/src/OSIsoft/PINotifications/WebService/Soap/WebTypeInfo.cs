/*
 * Describes a reflected type for display: its full and short name, whether it is an array, and the
 * element type's name. It sees through a by-ref wrapper, so "ref int[]" reports IsArray true and
 * element Int32.
 */
using System;

namespace OSIsoft.PINotifications.WebService.Soap
{
    public class WebTypeInfo
    {
        System.Type _type;

        /// <summary>
        /// This constructor sets only the names, so IsArray stays false and ElementTypeName stays
        /// null.
        /// </summary>
        public WebTypeInfo(string fullName, string name)
        {
            FullName = fullName;
            Name = name;
        }

        public WebTypeInfo(System.Type type)
        {
            _type = type;
            FullName = type.FullName;
            Name = type.Name;
            if (!type.IsByRef)
            {
                this.IsArray = type.IsArray;
                ElementTypeName = type.GetElementType()?.Name;
            }
            else
            {
                this.IsArray = type.GetElementType().IsArray;
                ElementTypeName = type.GetElementType().GetElementType()?.Name;
            }
        }

        public string FullName { get; }
        public string Name { get; }
        public string ElementTypeName { get; }
        public bool IsArray { get; }

        public static WebTypeInfo Create(Type type)
        {
            return new WebTypeInfo(type);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
