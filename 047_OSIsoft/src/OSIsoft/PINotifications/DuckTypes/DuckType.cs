/*
 * Wraps any object in a generated proxy for interface T, with every member call routed through
 * DuckCallInterceptor to the object's matching methods.
 */
using Castle.DynamicProxy;
using System;

namespace OSIsoft.PINotifications.DuckTypes
{
    internal static class DuckType
    {
        /// <summary>
        /// Shared, so generated proxy types are cached and reused across calls instead of being
        /// generated again.
        /// </summary>
        static readonly ProxyGenerator Generator = new ProxyGenerator();

        public static T Create<T>(object obj)
            where T : class
        {
            return Create<T>(obj, null);
        }

        public static T Create<T>(object obj, DuckTypeCallbacks callbacks)
           where T : class
        {
            if (!typeof(T).IsInterface)
            {
                throw new ArgumentException("Type parameter must be an interface type", nameof(T));
            }

            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            return Generator.CreateInterfaceProxyWithoutTarget<T>(new DuckCallInterceptor(obj, callbacks));
        }
    }
}
