using System;
using System.Reflection;

namespace OSIsoft.PINotifications.DuckTypes
{
	/// <summary>
	/// Allows providing optional virtual method resolution behavior when using <see cref="DuckType"/> methods.
	/// </summary>
	public class DuckTypeCallbacks
	{
		/// <summary>
		/// Occurs when a method is not implemented.
		/// </summary>
		public event EventHandler<InvocationInfoEventArgs> MethodNotImplemented;

		/// <summary>
		/// Occurs when a method is being resolved.
		/// </summary>
		public event EventHandler<InvocationInfoEventArgs> SelectImplementation;

		internal object RaiseMethodNotImplemented(object target, MethodInfo method)
		{
			// Copying the delegate first keeps the check and call consistent if a handler is
			// removed concurrently.
			var handler = MethodNotImplemented;
			if (handler != null)
			{
				var args = new InvocationInfoEventArgs(target, method);
				handler(this, args);
				// With several handlers, the last one to set ReturnValue wins.
				return args.ReturnValue;
			}
			return null;
		}

		internal MethodInfo RaiseSelectImplementation(object target, MethodInfo method)
		{
			var handler = SelectImplementation;
			if (handler != null)
			{
				var args = new InvocationInfoEventArgs(target, method);
				handler(this, args);
				// A handler must set a MethodInfo or leave it null; any other type throws
				// InvalidCastException here.
				return (MethodInfo)args.ReturnValue;
			}
			return null;
		}
	}
}
