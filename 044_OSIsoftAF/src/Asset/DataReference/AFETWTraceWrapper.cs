using System;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Used to abstract calls to AFETWTrace and AFETWTraceProvider that are not available on OSIsoft.AFSDK before 
    /// version 4.0.0.86.
    /// </summary>
    /// <remarks>
    /// Methods wrapped here are resolved by reflection so that SDK versions without them still work.
    /// </remarks>
    internal static class AFETWTraceWrapper
    {
        #region Public Static Methods

        /// <summary>
        /// Called to start a PI-Trace execution region. Makes call to AFETWTrace.TraceRegion.
        /// </summary>
        /// <param name="level">Level to enable this on in AFETWTrace itself.</param>
        /// <param name="keywords">Keyword(s) to use in evaluation of control/filtering in AFETWTrace itself.</param> 
        /// <param name="format">Format string for regions message.</param>
        /// <param name="args">Format args for regions message.</param>
        /// <returns></returns>
        public static IDisposable TraceRegion(ETWTraceLevel level, ETWTraceKeywords keywords, string format, params object[] args)
        {
            // Always returns a disposable, so callers can wrap work in a using block whatever the
            // SDK supports.
            return _factory.TraceRegion(level, keywords, format, args);
        }

        /// <summary>
        /// Called to start a PI-Trace execution region. Makes call to AFETWTrace.TraceRegion.
        /// </summary>
        /// <param name="level">Level to enable this on in AFETWTrace itself.</param>
        /// <param name="keywords">Keyword(s) to use in evaluation of control/filtering in AFETWTrace itself.</param> 
        /// <param name="format">Format string for regions message.</param>
        /// <returns></returns>
        public static IDisposable TraceRegion(ETWTraceLevel level, ETWTraceKeywords keywords, string format)
        {
            // Shared empty array, so calls with no arguments do not allocate each time.
            return TraceRegion(level, keywords, format, _emptyArgs);
        }

        /// <summary>
        /// Checks to see if the passed level and keyword will pass the PI-Trace filter. Makes call to AFETWTraceProvider.IsEnabled.
        /// </summary>
        /// <param name="level">Level to check the validity of.</param>
        /// <param name="keywords">Keyword(s) to check the validity of.</param>
        /// <returns>True if enabled; false otherwise.</returns>
        public static bool IsTraceEnabled(ETWTraceLevel level, ETWTraceKeywords keywords)
        {
            return _factory.IsTraceEnabled(level, keywords);
        }

        /// <summary>
        /// Writes an error out to be consumed by PI-Trace. Makes calls to AFETWTrace.WriteError.
        /// </summary>
        /// <param name="format">Format string for Error message.</param>
        /// <param name="args">Format args for Error message.</param>
        public static void WriteError(string format, params object[] args)
        {
            _factory.WriteError(format, args);
        }
        #endregion

        #region Private Static Stuff        


        private static object[] _emptyArgs = new object[0];
        /// <summary>
        /// Built once during static initialization, after _emptyArgs is set, because static fields
        /// are initialized in text order.
        /// </summary>
        private static TraceFactory _factory = CreateTraceFactory();

        private static TraceFactory CreateTraceFactory()
        {
            TraceFactory retVal = null;
            try
            {
                retVal = new TraceSupportedFactory(); // make call to the supported factory
            }
            catch // ... or don't instantiate the factory if not supported
            {
                retVal = null;
            }

            return retVal ?? new TraceNotSupportedFactory();
        }
        #endregion
        #region Factory Pattern
        /// <summary>
        /// Factory that abstracts AFETWTrace* method calls.
        /// </summary>
        private abstract class TraceFactory
        {
            /// <summary>
            /// Called to start a PI-Trace execution region. Makes call to AFETWTrace.TraceRegion.
            /// </summary>
            /// <param name="level">Level to enable this on in AFETWTrace itself.</param>
            /// <param name="keywords">Keyword(s) to use in evaluation of control/filtering in AFETWTrace itself.</param> 
            /// <param name="format">Format string for regions message.</param>
            /// <param name="args">Format args for regions message.</param>
            public abstract IDisposable TraceRegion(ETWTraceLevel level, ETWTraceKeywords keywords, string format, params object[] args);

            /// <summary>
            /// Checks to see if the passed level and keyword will pass the PI-Trace filter. Makes call to AFETWTraceProvider.IsEnabled.
            /// </summary>
            /// <param name="level">Level to check the validity of.</param>
            /// <param name="keywords">Keyword(s) to check the validity of.</param>
            /// <returns>True if enabled; false otherwise.</returns>
            public abstract bool IsTraceEnabled(ETWTraceLevel level, ETWTraceKeywords keywords);

            /// <summary>
            /// Writes an error out to be consumed by PI-Trace. Makes calls to AFETWTrace.WriteError.
            /// </summary>
            /// <param name="format">Format string for Error message.</param>
            /// <param name="args">Format args for Error message.</param>
            public abstract void WriteError(string format, params object[] args);
        }

        /// <summary>
        /// NullObject pattern specific to: traceRegion.. thing.
        /// </summary>
        private sealed class NoOp : IDisposable
        {
            public static NoOp Instance { get; } = new NoOp();

            private NoOp() { }

            void IDisposable.Dispose() { } // literally just here so we have some sort of 'this' when we make our no op.
        }

        /// <summary>
        /// Factory that handles the call to AFETWTrace when not supported by the SDK.
        /// </summary>
        private sealed class TraceNotSupportedFactory : TraceFactory
        {
            /// <summary>
            /// Noop'd version for not supporting factories.
            /// </summary>
            /// <param name="level"></param>
            /// <param name="keywords"></param>
            /// <param name="format"></param>
            /// <param name="args"></param>
            /// <returns></returns>
            public override IDisposable TraceRegion(ETWTraceLevel level, ETWTraceKeywords keywords, string format, params object[] args)
            {
                // AFETWTrace.TraceRegion never returns null, instead it's a no-op that returns an IDisposable that no-ops. mimic that behavior.
                return NoOp.Instance;
            }

            /// <summary>
            /// Noop'd version for not supporting factories.
            /// </summary>
            /// <param name="level"></param>
            /// <param name="keywords"></param>
            /// <returns></returns>
            public override bool IsTraceEnabled(ETWTraceLevel level, ETWTraceKeywords keywords)
            {
                // AFETWTraceProvider.IsEnabled defaults to false, mimic that behavior
                return false;
            }

            /// <summary>
            /// Noop'd version for not supporting factories.
            /// </summary>
            /// <param name="format"></param>
            /// <param name="args"></param>
            public override void WriteError(string format, params object[] args)
            {
                // Noop
            }
        }

        /// <summary>
        /// Factory that handles the call to AFETWTrace when it is supported by the SDK.
        /// </summary>
        private sealed class TraceSupportedFactory : TraceFactory
        {
            #region private members
            private Func<ETWTraceLevel, ETWTraceKeywords, string, object[], IDisposable> _traceRegion;
            private Action<string, object[]> _writeError;
            private Func<ETWTraceLevel, ETWTraceKeywords, bool> _isTraceEnabled;
            #endregion

            /// <summary>
            /// Binds to internal static members by reflection. Any type, method or delegate that
            /// fails to bind throws NotSupportedException, so the wrapper falls back to the no-op
            /// factory.
            /// </summary>
            public TraceSupportedFactory()
            {
                // get passed type and methods from CLR
                Type aftraceType = Type.GetType("OSIsoft.AF.Diagnostics.AFETWTrace,OSIsoft.AFSDK,Version=4.0.0.0,Culture=neutral,PublicKeyToken=6238be57836698e6");
                Type aftraceProviderType = Type.GetType("OSIsoft.AF.Diagnostics.AFETWTraceProvider,OSIsoft.AFSDK,Version=4.0.0.0,Culture=neutral,PublicKeyToken=6238be57836698e6");
                if (aftraceType == null || aftraceProviderType == null)
                {
                    throw new NotSupportedException(); // is not supported in this version of the Sdk
                }

                // TraceRegion is found by name alone, so this throws AmbiguousMatchException if
                // several overloads exist; CreateTraceFactory catches that and falls back.
                var traceRegionMethodInfo = aftraceType.GetMethod("TraceRegion", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
                // WriteError is looked up by exact signature (string, object[]) so it matches the
                // Action type below.
                var writeErrorMethodInfo = aftraceType.GetMethod("WriteError", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic, null, new Type[] { typeof(string), typeof(object[]) }, null);
                var isEnabledMethodInfo = aftraceProviderType.GetMethod("IsEnabled", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
                if (traceRegionMethodInfo == null || writeErrorMethodInfo == null || isEnabledMethodInfo == null)
                {
                    throw new NotSupportedException(); // is not supported in this version of the Sdk
                }

                // create function pointer to their methods
                _traceRegion = traceRegionMethodInfo.CreateDelegate(typeof(Func<ETWTraceLevel, ETWTraceKeywords, string, object[], IDisposable>)) as Func<ETWTraceLevel, ETWTraceKeywords, string, object[], IDisposable>;
                _writeError = writeErrorMethodInfo.CreateDelegate(typeof(Action<string, object[]>)) as Action<string, object[]>;
                _isTraceEnabled = isEnabledMethodInfo.CreateDelegate(typeof(Func<ETWTraceLevel, ETWTraceKeywords, bool>)) as Func<ETWTraceLevel, ETWTraceKeywords, bool>;
                if (_traceRegion == null || _writeError == null || _isTraceEnabled == null)
                {
                    throw new NotSupportedException(); // is not supported in this version of the Sdk
                }
            }

            public override IDisposable TraceRegion(ETWTraceLevel level, ETWTraceKeywords keywords, string format, params object[] args)
            {
                // Checking first skips building the region when nothing listens, and a null from
                // the SDK is swapped for NoOp.
                if (IsTraceEnabled(level, keywords))
                {
                    var r = _traceRegion(level, keywords, format, args);
                    return r ?? NoOp.Instance;
                }
                return NoOp.Instance;
            }

            public override bool IsTraceEnabled(ETWTraceLevel level, ETWTraceKeywords keywords)
            {
                return _isTraceEnabled(level, keywords);
            }

            public override void WriteError(string format, params object[] args)
            {
                _writeError(format, args);
            }
        }
        #endregion
    }
}
