using System;
using System.Reflection;

namespace OSIsoft.PINotifications.DuckTypes
{
	/// <summary>
	/// Provides information about invocation of a method.
	/// </summary>
	public class InvocationInfoEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InvocationInfoEventArgs"/> class.
		/// </summary>
		/// <param name="target">Target object instance.</param>
		/// <param name="method">Method being invoked.</param>
		public InvocationInfoEventArgs(object target, MethodInfo method)
		{
			// Shared by both events, so Target is the wrapped object rather than the proxy.
			Target = target;
			Method = method;
		}

		/// <summary>
		/// Gets the target object instance.
		/// </summary>
		/// <value>The target object.</value>
		public object Target { get; }

		/// <summary>
		/// Gets the method being invoked.
		/// </summary>
		/// <value>The method being invoked.</value>
		public MethodInfo Method { get; }

		/// <summary>
		/// Gets or sets the return value.
		/// </summary>
		/// <value>The return value.</value>
		public object ReturnValue { get; set; }
	}
}
