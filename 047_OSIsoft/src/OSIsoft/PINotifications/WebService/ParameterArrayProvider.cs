/*
 * Exposes a method's parameters as named storage slots, so injection code can fill arguments by
 * name and then read them out as an array in positional order. Each constructor maps every name to
 * its position and declared type and sizes the value array to the parameter count; FromMethod
 * builds that map from reflection. Accessors read and write the provider's own array directly, so
 * values set through any accessor show up in GetParametersArray.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace OSIsoft.PINotifications.WebService
{
    internal class ParameterArrayProvider : IStorageAccessProvider
    {
        private readonly Dictionary<string, PositionAndType> _parameters;
        private readonly object[] _values;

        public ParameterArrayProvider(IReadOnlyList<Tuple<string, Type>> formalParameters)
        {
            _values = new object[formalParameters.Count];
            _parameters = new Dictionary<string, PositionAndType>();
            for (int i = 0; i < formalParameters.Count; i++)
            {
                var indexedParam = formalParameters[i];
                // A duplicate name overwrites the earlier entry, leaving the earlier slot
                // reachable only by position.
                _parameters[indexedParam.Item1] = new PositionAndType
                {
                    Position = i, ParameterType = indexedParam.Item2
                };
            }
        }

        private ParameterArrayProvider(ParameterInfo[] parameters)
        {
            _values = new object[parameters.Length];
            _parameters = new Dictionary<string, PositionAndType>();
            foreach (var param in parameters)
            {
                // Position comes from reflection rather than loop order, so slots line up with the
                // method signature.
                _parameters[param.Name] = new PositionAndType
                {
                    Position = param.Position, ParameterType = param.ParameterType
                };
            }
        }

        public static ParameterArrayProvider FromMethod(MethodInfo methodInfo)
        {
            return new ParameterArrayProvider(methodInfo.GetParameters());
        }

        public IAccessor GetAccessor(string propertyName)
        {
            // An unknown name yields null, which JustInTimeInjection logs before skipping that
            // path.
            if (_parameters.TryGetValue(propertyName, out var paramInfo))
            {
                return new ParameterArrayAccessor(this, paramInfo);

            }

            return null;
        }

        public object[] GetParametersArray()
        {
            // Returns the provider's own array, not a copy, so later writes through accessors
            // change what the caller holds.
            return _values;
        }

        private struct PositionAndType
        {
            public int Position;
            public Type ParameterType;
        }

        private class ParameterArrayAccessor : IAccessor
        {
            private readonly ParameterArrayProvider _provider;
            private readonly PositionAndType _paramInfo;

            public ParameterArrayAccessor(ParameterArrayProvider provider, PositionAndType paramInfo)
            {
                _provider = provider;
                _paramInfo = paramInfo;
                // Ref and out parameters are unwrapped, so a ref int reports int as its type and
                // value conversion targets the underlying type.
                CoreType = UnwrappedType(paramInfo.ParameterType);
            }

            public Type CoreType { get; }

            public object GetValue()
            {
                var position = _paramInfo.Position;
                return _provider._values[position];
            }

            public void SetValue(object value)
            {
                var position = _paramInfo.Position;
                _provider._values[position] = value;
            }

            private static Type UnwrappedType(Type type)
            {
                if (!type.IsByRef)
                    return type;
                return type.GetElementType();
            }
        }
    }
}
