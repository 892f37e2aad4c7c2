namespace OSIsoft.PI.Configuration
{
    using System;
    using OSIsoft.PI.Resources;
    using System.Security.Principal;

    /// <summary>
    /// Provides a mechanism to create consistent PI SDK Registery Directory Provider execution traces.
    /// </summary>
    internal static class DirectoryProviderTrace
    {
        /// <summary>
        /// Joins the type name and method name in every trace record.
        /// </summary>
        private const string separator = ".";

        /// <summary>
        /// Returns the full method name (ClassName.MethodName) of the calling method as a string.
        /// </summary>
        /// <param name="methodName">The name of the method being traced.</param>
        /// <returns>The full method name (ClassName.MethodName) of the calling method as a string.</returns>
        private static String GetFullMethodName(Type objectType, string methodName)
        {
            // The method name is prefixed with the short type name only, so
            // "PIServerAliasDirectory" and "Add" give "PIServerAliasDirectory.Add"; two types with
            // the same short name in different namespaces produce identical trace names.
            return String.Join(separator, new [] { objectType.Name, methodName });
        }

        /// <summary>
        /// Writes an execution trace beginning an execution of the provided method name.
        /// </summary>
        /// <param name="methodName">The name of the method being traced.</param>
        /// <returns>True if the invocation list was invoked successfully; otherwise, false.</returns>
        public static bool TraceMethodEnter(Type objectType, string methodName)
        {
            return Trace(objectType, methodName, TracingResource.Enter);
        }
        /// <summary>
        /// Writes an execution trace ending an execution of the provided method name.
        /// </summary>
        /// <param name="methodName">The name of the method being traced.</param>
        /// <returns>True if the invocation list was invoked successfully; otherwise, false.</returns>
        public static bool TraceMethodExit(Type objectType, string methodName)
        {
            return Trace(objectType, methodName, TracingResource.Exit);
        }
        /// <summary>
        /// Logs a method request with an optional message.
        /// </summary>
        /// <param name="methodName">The method name being requested.</param>
        /// <returns>True if the invocation succeeds; otherwise, false.</returns>
        public static bool TraceRequest(Type objectType, string methodName, string message = null)
        {
            // A null message is logged as an empty string, and the current Windows user name is
            // read on every call so each request is tied to whoever is running the process at that
            // moment.
            return PI.Diagnostics.ExecutionTrace.TracePISDKRegExecutionRequest(GetFullMethodName(objectType, methodName), WindowsIdentity.GetCurrent().Name, message ?? string.Empty);
        }

        /// <summary>
        /// Logs a failure response with the type and message of the given exception.
        /// </summary>
        /// <param name="methodName">The method name that encountered the failure.</param>
        /// <param name="ex">The exception.</param>
        /// <returns>true if the TracePublisher handled the call.</returns>
        public static bool TraceResponse(Type objectType, string methodName, Exception ex)
        {
            // With a null exception the message stays null and the overload below records a
            // success, so passing null here never logs a failure.
            string message = null;
            if (ex != null)
                message = string.Format(TracingResource.Fail, ex.GetType(), ex.Message);

            return TraceResponse(objectType, methodName, message);
        }
        /// <summary>
        /// Logs a response; an empty message is logged as a success.
        /// </summary>
        /// <param name="methodName">The method name that was successful.</param>
        /// <returns>True if the invocation succeeds; otherwise, false.</returns>
        public static bool TraceResponse(Type objectType, string methodName, string message = null)
        {
            // Null, empty and whitespace-only messages are all treated as success; a caller cannot
            // log a blank failure text.
            if (string.IsNullOrWhiteSpace(message))
                message = TracingResource.Success;
            return PI.Diagnostics.ExecutionTrace.TracePISDKRegExecutionResponse(GetFullMethodName(objectType, methodName), WindowsIdentity.GetCurrent().Name, message);
        }

        /// <summary>
        /// Logs an execution trace record to create a COM objecgt.
        /// </summary>
        /// <param name="methodName">The method used to create the object.</param>
        /// <param name="comObjectType">The type of object being created.</param>
        /// <returns>True if the invocation succeeds; otherwise, false.</returns>
        public static bool TraceCreateComObject(Type objectType, string methodName, Type comObjectType)
        {
            return Trace(objectType, methodName, string.Format(TracingResource.CreateCOM, comObjectType));
        }
        /// <summary>
        /// Logs an execution trace record to release a COM object.
        /// </summary>
        /// <param name="methodName">The method used to release the object.</param>
        /// <param name="comObjectType">The type of object being released.</param>
        /// <returns>True if the invocation succeeds; otherwise, false.</returns>
        public static bool TraceReleaseComObject(Type objectType, string methodName, Type comObjectType)
        {
            return Trace(objectType, methodName, string.Format(TracingResource.ReleaseCOM, comObjectType));
        }

        /// <summary>
        /// Logs an exception with the name of the current Windows user.
        /// </summary>
        /// <param name="methodName">The method in execution that generated the exception.</param>
        /// <param name="ex">The ex being thrown.</param>
        /// <returns>True if the invocation succeeds; otherwise, false.</returns>
        public static bool TraceException(string methodName, Exception ex)
        {
            // Unlike the other methods this one takes the method name as given, with no type
            // prefix, and passes the exception object itself rather than a formatted message.
            return PI.Diagnostics.ExecutionTrace.TracePISDKRegExecutionResponse(methodName, WindowsIdentity.GetCurrent().Name, ex);
        }

        /// <summary>
        /// Logs a key creation trace entry.
        /// </summary>
        /// <param name="methodName">The method creating the key.</param>
        /// <param name="key">The key being created.</param>
        /// <returns>True if the invocation succeeds; otherwise, false.</returns>
        public static bool TraceCreateKey(Type objectType, string methodName, string key)
        {
            return Trace(objectType, methodName, string.Format(TracingResource.CreateKey, key));
        }

        /// <summary>
        /// Writes an execution trace using the provided method name and trace message.
        /// </summary>
        /// <param name="methodName">The name of the method being traced.</param>
        /// <param name="message">The trace message.</param>
        /// <returns>True if the invocation list was invoked successfully; otherwise, false.</returns>
        public static bool Trace(Type objectType, string methodName, string message)
        {
            // Registry-access records carry no user name; only the request and response traces
            // include the Windows identity.
            return PI.Diagnostics.ExecutionTrace.TracePISDKRegistryAccess(GetFullMethodName(objectType, methodName), message);
        }


        /// <summary>
        /// Logs a warning trace using the provided method name and trace message.
        /// </summary>
        /// <param name="methodName">The name of the method being traced.</param>
        /// <param name="message">The trace message.</param>
        /// <returns><c>True</c> if the invocation list was invoked successfully; otherwise, <c>False</c>.</returns>
        public static bool TraceWarning(Type objectType, string methodName, string message)
        {
            return PI.Diagnostics.ExecutionTrace.TraceWarning(GetFullMethodName(objectType, methodName), message);
        }

    }

}
