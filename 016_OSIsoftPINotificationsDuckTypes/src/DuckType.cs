using Castle.DynamicProxy;

namespace OSIsoft.PINotifications.DuckTypes
{
	/// <summary>
	/// Exposes a object as any interface type, if the object implements a compatible set of interfaces).
	/// </summary>
	public static class DuckType
	{
		/// <summary>
		/// Shared so generated proxy types are cached and reused across calls instead of being
		/// emitted again for each interface.
		/// </summary>
		static readonly ProxyGenerator Generator = new ProxyGenerator();

		/// <summary>
		/// Creates a proxy that maps the specified object to interface <typeparamref name="T"/>.
		/// </summary>
		/// <typeparam name="T">Interface type to duck type.</typeparam>
		/// <param name="obj">Object to provide the implementation for the duck type.</param>
		/// <returns><typeparamref name="T"/>.</returns>
		public static T Create<T>(object obj) where T : class
		{
			// Without callbacks, every method the object lacks returns null, zero or false, and
			// void methods do nothing.
			return Create<T>(obj, null);
		}

		/// <summary>
		/// Creates a proxy that maps the specified object to interface <typeparamref name="T"/>.
		/// </summary>
		/// <typeparam name="T">Interface type to duck type.</typeparam>
		/// <param name="obj">Object to provide the implementation for the duck type.</param>
		/// <param name="callbacks">Optional callbacks to be invoked during method invocation operation.</param>
		/// <returns><typeparamref name="T"/>.</returns>
		public static T Create<T>(object obj, DuckTypeCallbacks callbacks) where T : class
		{
			if (!typeof(T).IsInterface)
			{
				// Proxies are generated without a target class, so only interfaces can be duck
				// typed.
				throw new System.ArgumentException("Type parameter must be an interface type", nameof(T));
			}
			if (obj == null)
			{
				throw new System.ArgumentNullException(nameof(obj));
			}

			//Create an instance that is only backed by our interceptor
			var instance = Generator.CreateInterfaceProxyWithoutTarget<T>(new DuckCallInterceptor(obj, callbacks));
			// The proxy holds the object for its whole lifetime, and every call is resolved again
			// by reflection.
			return instance;
		}
	}
}
