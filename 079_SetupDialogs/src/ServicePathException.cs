/*
 * Defines a SystemException-derived error that passes its message, and optionally a causing
 * exception, straight to the base class.
 */
using System;
namespace SetupDialogs
{
    /// <summary>
    /// Generic service path exception.
    /// </summary>
    public class ServicePathException : SystemException
    {
        public ServicePathException(string message)
            : base(message)
        { }

        /// <summary>
        /// The inner exception becomes InnerException, so callers can still see the underlying
        /// failure.
        /// </summary>
        public ServicePathException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
