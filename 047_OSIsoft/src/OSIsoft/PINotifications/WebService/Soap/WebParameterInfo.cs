/*
 * Describes one parameter of a proxy method: its name, zero-based position, type description,
 * whether it is out, and the settable public properties of its type. Create builds it from
 * reflection's ParameterInfo.
 */
using System.Collections.Generic;
using System.Reflection;

namespace OSIsoft.PINotifications.WebService.Soap
{
    public class WebParameterInfo
    {
        public WebParameterInfo(string name, int position, WebTypeInfo parameterType, bool isOut)
        {
            Name = name;
            Position = position;
            ParameterType = parameterType;
            IsOut = isOut;
        }

        public string Name { get; }
        public int Position { get; }
        public WebTypeInfo ParameterType { get; }
        public bool IsOut { get; }
        public IEnumerable<WebParameterPropertyInfo> ChildProperties { get; private set; }

        public static WebParameterInfo Create(ParameterInfo parameterInfo)
        {
            var paramType = parameterInfo.ParameterType;
            WebTypeInfo typeInfo = WebTypeInfo.Create(paramType);

            // ChildProperties holds an iterator rather than a list. Every enumeration repeats the
            // reflection and creates new WebParameterPropertyInfo objects.
            return new WebParameterInfo(parameterInfo.Name, parameterInfo.Position, typeInfo, parameterInfo.IsOut)
            {
                ChildProperties = WebParameterPropertyInfo.GetChildProperties(paramType)
            };
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", ParameterType, Name);
        }
    }
}
