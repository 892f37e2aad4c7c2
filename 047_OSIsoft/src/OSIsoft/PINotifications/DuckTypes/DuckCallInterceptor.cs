/*
 * Routes each call on an interface proxy to a public method of a plain target object with the same
 * name and exactly matching parameter types, so the target need not implement the interface. When
 * no such method exists, optional callbacks may supply a substitute method or a return value.
 * Otherwise the call returns its return type's default.
 */
using Castle.DynamicProxy;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace OSIsoft.PINotifications.DuckTypes
{
    internal class DuckCallInterceptor : IInterceptor
    {
        /// <summary>
        /// Sentinel meaning no usable value was supplied. A callback result of null is mapped to it
        /// too, so the check below never calls GetType on null.
        /// </summary>
        static readonly object UseDefaultValue = new object();

        private readonly DuckTypeCallbacks _callbacks;
        private readonly object _target;

        public DuckCallInterceptor(object target, DuckTypeCallbacks callbacks)
        {
            _target = target;
            _callbacks = callbacks;
        }

        public void Intercept(IInvocation invocation)
        {
            var implementationMethod = SelectMethod(invocation);
            if (implementationMethod == null)
            {
                object returnValueIfMetodNotImplemented = UseDefaultValue;
                if (_callbacks != null)
                {
                    returnValueIfMetodNotImplemented = _callbacks.RaiseMethodNotImplemented(_target, invocation.Method) ?? UseDefaultValue;
                }

                var resultType = invocation.Method.ReturnType;
                if (resultType != typeof(void))
                {
                    // A supplied value is used only if it can be assigned to the return type. For
                    // example, a string offered for an int method is dropped and 0 is returned.
                    if (returnValueIfMetodNotImplemented != UseDefaultValue && resultType.IsAssignableFrom(returnValueIfMetodNotImplemented.GetType()))
                    {
                        invocation.ReturnValue = returnValueIfMetodNotImplemented;
                    }
                    else if (resultType.IsValueType)
                    {
                        invocation.ReturnValue = Activator.CreateInstance(resultType);
                    }
                    else
                    {
                        invocation.ReturnValue = null;
                    }
                }
                return;
            }

            try
            {
                var returnValue = implementationMethod.Invoke(_target, invocation.Arguments);
                invocation.ReturnValue = returnValue;
            }
            catch (TargetInvocationException ex)
            {
                // Rethrows the target's own exception with its original stack trace, rather than
                // the reflection wrapper.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }

        private MethodInfo SelectMethod(IInvocation invocation)
        {
            var argumentTypes = invocation.Method.GetParameters().Select(pi => pi.ParameterType).ToArray();

            var target = _target.GetType();
            var result = target.GetMethod(invocation.Method.Name, argumentTypes);
            if (result == null && _callbacks != null)
            {
                result = _callbacks.RaiseSelectImplementation(_target, invocation.Method);
            }
            return result;
        }
    }
}
