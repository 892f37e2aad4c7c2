using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace OSIsoft.PINotifications.WebService.Soap
{
    internal class WebMethodInfo
    {
        public WebMethodInfo(string name, WebTypeInfo returnType, IEnumerable<WebParameterInfo> parameters, bool hasComplex, MethodInfo proxyMethod)
        {
            Name = name;
            ReturnType = returnType;
            Parameters = parameters.ToArray();
            HasComplexParameters = hasComplex;
            ProxyMethod = proxyMethod;
        }

        public string Name { get; }
        public WebTypeInfo ReturnType { get; }
        public IReadOnlyList<WebParameterInfo> Parameters { get; }
        public bool HasComplexParameters { get; }

        internal MethodInfo ProxyMethod { get; }

        /// <summary>
        /// Built once per proxy method; ProxyMethod keeps the reflected method alongside the
        /// display data.
        /// </summary>
        public static WebMethodInfo Create(MethodInfo methodInfo)
        {
            WebTypeInfo returnTypeInfo = WebTypeInfo.Create(methodInfo.ReturnType);

            ParameterInfo[] parameterInfo = methodInfo.GetParameters();
            // A parameter counts as complex if it is a class or array other than string or object;
            // ref parameters are judged by the referenced type.
            bool hasComplex = parameterInfo.Any(IsComplexParameterType);

            return new WebMethodInfo(methodInfo.Name, returnTypeInfo, parameterInfo.Select(WebParameterInfo.Create), hasComplex, methodInfo);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Renders as a signature, for example "String Send(String to, Int32[] ids)".
            sb.Append(ReturnType).Append(" ").Append(Name).Append("(");
            foreach (var parameter in this.Parameters)
            {
                sb.Append(parameter).Append(", ");
            }

            // Removes the trailing ", " left by the loop; with no parameters nothing is removed.
            if (Parameters.Count > 0 && sb.Length >= 2)
            {
                sb.Length -= 2;
            }

            sb.Append(")");

            return sb.ToString();
        }

        /// <summary>
        /// Checks the supplied ParameterInfo object to determine if it is a complex (i.e. an actual class) type.
        /// </summary>
        /// <param name="paramInfo">ParameterInfo object supplied to check type</param>
        /// <returns>True if this is a complex type, false if it is not</returns>
        private static bool IsComplexParameterType(ParameterInfo paramInfo)
        {
            System.Type type;
            if (paramInfo.ParameterType.IsByRef)
                type = paramInfo.ParameterType.GetElementType();
            else
                type = paramInfo.ParameterType;

            //Explicitly test and return false for string and object to make the rest of the check simpler
            if (type == typeof(string) || type == typeof(object))
                return false;

            // string and object are classes but were ruled out above; structs and enums are never
            // complex.
            return type.IsClass || type.IsArray;
        }
    }
}
