using Castle.DynamicProxy;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace OSIsoft.PINotifications.DuckTypes
{
	/// <summary>
	/// <see cref="IInterceptor"/> implementation that implements duck types by forwarding invocations to <see cref="_target"/>.
	/// </summary>
	internal class DuckCallInterceptor : IInterceptor
	{
		/// <summary>
		/// Sentinel for "no usable callback value"; a private object so no value a callback returns
		/// can be mistaken for it.
		/// </summary>
		static readonly object UseDefaultValue = new object();
		private readonly DuckTypeCallbacks _callbacks;
		private readonly object _target;

		/// <summary>
		/// Initializes a new instance of the <see cref="DuckCallInterceptor"/> class.
		/// </summary>
		/// <param name="target">The target to forward method invocations to.</param>
		/// <param name="callbacks">Optional callbacks to be invoked during operation.</param>
		public DuckCallInterceptor(object target, DuckTypeCallbacks callbacks)
		{
			_target = target;
			_callbacks = callbacks;
		}

		/// <summary>
		/// Intercepts the specified invocation and returns a value, if <see cref="_target"/> doesn't implement a given method.
		/// </summary>
		/// <param name="invocation">The invocation.</param>
		public void Intercept(IInvocation invocation)
		{
			var method = SelectMethod(invocation);

			if (method == null)
			{
				var obj = UseDefaultValue;
				if (_callbacks != null)
				{
					// A null from the callback also falls back to the sentinel, so handlers cannot
					// force a null return for value types.
					obj = _callbacks.RaiseMethodNotImplemented(_target, invocation.Method) ?? UseDefaultValue;
				}

				var returnType = invocation.Method.ReturnType;
				if (returnType != typeof(void))
				{
					// A callback value of the wrong type is ignored and the default is used
					// instead, rather than letting the proxy throw on a bad cast.
					if (obj != UseDefaultValue && returnType.IsAssignableFrom(obj.GetType()))
					{
						invocation.ReturnValue = obj;
					}
					else if (returnType.IsValueType)
					{
						// Value types need a boxed default such as 0 or false; returning null for
						// them would fail when the proxy unboxes the result.
						invocation.ReturnValue = Activator.CreateInstance(returnType);
					}
					else
					{
						invocation.ReturnValue = null;
					}
				}
			}
			else
			{
				try
				{
					// The lookup matches name and parameter types only, so a target method with an
					// incompatible return type would fail here.
					invocation.ReturnValue = method.Invoke(_target, invocation.Arguments);
				}
				catch (TargetInvocationException ex)
				{
					//When we run via nUnit, the stack is lost past this point
					//This captures the exception and rethrows it without losing the stack so we can get info
					ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
				}
			}
		}

		private MethodInfo SelectMethod(IInvocation invocation)
		{
			var parameters = invocation.Method.GetParameters().Select(pi => pi.ParameterType).ToArray();
			// Exact parameter types are required; a target taking a base type or an interface of
			// the argument is not found.
			var method = _target.GetType().GetMethod(invocation.Method.Name, parameters);
			if (method == null && _callbacks != null)
			{
				// Only consulted when no same-named method matches; a selected method is then
				// invoked with the interface's arguments unchanged.
				method = _callbacks.RaiseSelectImplementation(_target, invocation.Method);
			}
			return method;
		}
	}
}
