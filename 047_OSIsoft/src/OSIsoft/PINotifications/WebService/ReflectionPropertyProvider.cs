/*
 * Exposes the public properties of one object through accessors that read and write them by
 * reflection. GetAccessor looks a property up by name on the object's runtime type and returns
 * null when none exists. Each accessor holds that object and its PropertyInfo, so GetValue and
 * SetValue act on the live instance.
 */
using System;
using System.Reflection;

namespace OSIsoft.PINotifications.WebService
{
    internal class ReflectionPropertyProvider : IStorageAccessProvider
    {
        private readonly object _source;

        public ReflectionPropertyProvider(object source)
        {
            _source = source;
        }

        public IAccessor GetAccessor(string propertyName)
        {
            // GetProperty with no binding flags is case-sensitive and finds only public
            // properties. It throws AmbiguousMatchException when several properties match the
            // name.
            PropertyInfo propInfo = _source.GetType().GetProperty(propertyName);
            if (propInfo == null)
            {
                return null;
            }

            return new ReflectionPropertyAccessor(_source, propInfo);
        }

        private class ReflectionPropertyAccessor : IAccessor
        {
            private readonly object _source;
            private readonly PropertyInfo _propertyInfo;

            public ReflectionPropertyAccessor(object source, PropertyInfo propInfo)
            {
                _source = source;
                _propertyInfo = propInfo;
            }

            #region IAccessor

            public Type CoreType => _propertyInfo.PropertyType;

            public object GetValue()
            {
                return _propertyInfo.GetValue(_source);
            }

            public void SetValue(object value)
            {
                _propertyInfo.SetValue(_source, value);
            }

            #endregion IAccessor
        }
    }
}
