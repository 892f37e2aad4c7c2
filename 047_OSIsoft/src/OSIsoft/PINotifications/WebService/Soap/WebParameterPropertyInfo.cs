/*
 * Describes a settable public property of a parameter type as a node in a tree. It holds the name,
 * type name, array flag and element type name, and its children are computed only when first asked
 * for. GetChildProperties looks through a by-ref wrapper and an array to the element type before
 * listing properties, so an Order[] parameter lists Order's properties.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace OSIsoft.PINotifications.WebService.Soap
{
    public class WebParameterPropertyInfo
    {
        IEnumerable<WebParameterPropertyInfo> _childProperties;
        System.Type _type;
        System.Type _elementType;

        public WebParameterPropertyInfo(string name, System.Type type)
        {
            this.Name = name;
            _type = type;
            // For a by-ref type such as "int[]&", the first GetElementType removes the reference,
            // which gives IsArray true and an element type of Int32.
            if (!type.IsByRef)
            {
                this.IsArray = type.IsArray;
                _elementType = type.GetElementType();
            }
            else
            {
                this.IsArray = type.GetElementType().IsArray;
                _elementType = type.GetElementType().GetElementType();
            }
        }

        public string Name { get; }
        public string TypeName => _type.Name;
        public string ElementTypeName => _elementType?.Name;
        public bool IsArray { get; }

        public IEnumerable<WebParameterPropertyInfo> ChildProperties
        {
            get
            {
                // The cached value is a lazy iterator, so later enumerations still run reflection
                // again and build new nodes.
                if (_childProperties == null)
                {
                    _childProperties = GetChildProperties(_type);
                }

                return _childProperties;
            }
        }

        public static IEnumerable<WebParameterPropertyInfo> GetChildProperties(System.Type type)
        {
            System.Type testType;
            if (type.IsByRef)
            {
                // Under a by-ref wrapper only an array element is unwrapped: "Order[]&" becomes
                // Order.
                testType = type.GetElementType().GetElementType();
            }
            else
            {
                testType = type.GetElementType();
            }

            if (testType != null)
            {
                type = testType;
            }

            // Read-only properties and properties with non-public setters are skipped, because
            // SetMethod is then null or not public.
            var records = type.GetProperties().Where(p => p.SetMethod?.IsPublic ?? false);
            foreach (PropertyInfo record in records)
            {
                yield return new WebParameterPropertyInfo(record.Name, record.PropertyType);
            }
        }
    }
}
