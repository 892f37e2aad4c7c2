/*
 * Failure result for a steam calculation: instead of a value it carries an error code and format
 * arguments. ToString turns that pair into a localized message from the resource table, and falls
 * back to the name of SteamErrors.Unknown.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace OSIsoft.AN.PerformanceEquation.SteamFunctions
{
    internal class None<A> : ISteamData<A>
    {
        [DebuggerStepThrough]
        public None()
            : this(SteamErrors.Unknown) { }

        /// <summary>
        /// Keeps only the exception's message, which becomes the single format argument for the
        /// Exception message.
        /// </summary>
        [DebuggerStepThrough]
        public None(Exception e)
            : this(SteamErrors.Exception, new object[] { e.Message }) { }

        [DebuggerStepThrough]
        public None(SteamErrors error, params object[] args)
        {
            this.Error = error;
            Arguments = args;
        }

        public SteamErrors Error { [DebuggerStepThrough] get; [DebuggerStepThrough] private set; }

        public object[] Arguments { [DebuggerStepThrough] get; [DebuggerStepThrough] private set; }

        public override string ToString()
        {
            if (Enum.IsDefined(typeof(SteamErrors), Error))
            {
                var culture = Thread.CurrentThread.CurrentCulture;
                var message = PESteamResources.ResourceManager.GetString(Enum.GetName(typeof(SteamErrors), Error), culture);

                // A missing or empty resource string falls through to the Unknown text below. So
                // does an error value that the enum does not define.
                if (!string.IsNullOrEmpty(message))
                {
                    if (Arguments != null)
                        return string.Format(culture, message, Arguments);
                    else
                        return string.Format(culture, message);
                }
            }

            return SteamErrors.Unknown.ToString();
        }
    }
}
