using System;
using System.Linq.Expressions;
using System.Reflection;

namespace OSIsoft.PI.Net
{
    #region Util Classes
    /// <summary>
    /// Provides means to map given attributes to internal constructs that can perform efficient get operations
    /// System.Reflection, eventhough powerful, merely uses interface into the runtime that is considered slow in access.
    /// The expression trees are compiled through dynamic methods into constructs that are directly managed by the runtime
    /// and hence efficient to access.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="P"></typeparam>
    internal class PropertyMap<T, P>
    {
        private PropertyInfo _Property;
        private Func<T, P> _GetDelegate;
        private Action<T, P> _SetDelegate;

        /// <summary>
        /// Constructs an instance that gets the given property.
        /// </summary>
        /// <param name="propertyInfo"></param>
        public PropertyMap(PropertyInfo propertyInfo)
        {
            this._Property = propertyInfo;
            var lInstanceExpression = Expression.Parameter(typeof(T), "instance");
            var lValueExpression = Expression.Parameter(typeof(P), "value");
            // Expression.Call throws here when the property has no public getter, because
            // GetGetMethod returns null in that case.
            var lGetExpression = Expression.Call(lInstanceExpression, this._Property.GetGetMethod());

            // The lambda's type is Func<T, P> only when the property type matches P exactly;
            // otherwise 'as' gives null and Get throws.
            this._GetDelegate = Expression.Lambda(lGetExpression, lInstanceExpression).Compile() as Func<T, P>;
        }

        /// <summary>
        /// Constructs an instance that gets properties.
        /// </summary>
        /// <param name="propertyName"></param>
        public PropertyMap(String propertyName)
        {
            // GetProperty returns null for an unknown name, and the next GetGetMethod call then
            // throws NullReferenceException.
            this._Property = typeof(T).GetProperty(propertyName);
            var lInstanceExpression = Expression.Parameter(typeof(T), "instance");
            var lValueExpression = Expression.Parameter(typeof(P), "value");
            var lGetExpression = Expression.Call(lInstanceExpression, this._Property.GetGetMethod());

            this._GetDelegate = Expression.Lambda(lGetExpression, lInstanceExpression).Compile() as Func<T, P>;
        }

        /// <summary>
        /// Uses the delegate-method indirection to access the property's get method.
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        public P Get(T instance)
        {
            // Calls the compiled delegate, so no reflection cost is paid on each call.
            return this._GetDelegate(instance);
        }
    }
    #endregion
}
