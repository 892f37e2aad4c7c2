/*
 * Turns rollup error codes and analysis exceptions into localized messages, and builds
 * AFAnalysisException instances that carry this class's formatter. The integer overload looks up a
 * resource string named after the RollupError member and formats it with the supplied culture and
 * arguments. The shared formatter wraps that overload, so exceptions created here are rendered
 * through it. Before an exception is formatted, any aggregated inner errors have their Source
 * replaced by a localized aggregation function display name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using OSIsoft.AF.Analysis.AnalysisRule.Properties;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using OSIsoft.AN;
using OSIsoft.AN.Aggregation;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    internal static class RollupErrorSupport
    {
        /// <summary>
        /// Wraps the integer overload below as a delegate; each CreateError overload that takes a
        /// code hands this instance to the new exception.
        /// </summary>
        private static readonly ANErrorFormatProvider LocalizedErrorFormatter = new ANErrorFormatProvider(ErrorToLocalizedString);

        internal static string ErrorToLocalizedString(int errorCode, CultureInfo culture, params object[] args)
        {
            string localString = string.Empty;
            try
            {
                // Only codes defined in RollupError are looked up; any other code gets the fixed
                // ErrorCodeNotInRollupErrorEnumeration text and a trace entry.
                if (Enum.IsDefined(typeof(RollupError), errorCode))
                {
                    // A defined code of zero yields an empty string, as does a member with no
                    // resource string for the culture.
                    if (errorCode != 0)
                    {
                        string format = Resources.ResourceManager.GetString(Enum.GetName(typeof(RollupError), errorCode), culture);
                        if (!string.IsNullOrEmpty(format))
                        {
                            //If args is null format will be equal to formatString
                            if (args != null)
                            {
                                // The resource text is a composite format, so a placeholder index
                                // beyond the supplied args throws FormatException, which is caught
                                // below.
                                localString = string.Format(culture, format, args);
                            }
                            else
                            {
                                localString = string.Format(culture, format);
                            }
                        }
                    }
                }
                else
                {
                    // this should be a programming error
                    localString = Resources.ErrorCodeNotInRollupErrorEnumeration;
                    ANTrace.TraceDetail(localString);
                }
            }
            catch (ArgumentException ae)
            {
                // Formatting failures do not propagate; the exception's own message is returned in
                // place of the localized text.
                ANTrace.TraceError(ae);
                localString = ae.Message;
            }
            catch (FormatException fe)
            {
                ANTrace.TraceError(fe);
                localString = fe.Message;
            }

            return localString;
        }

        internal static string ErrorToLocalizedString(Exception ex)
        {
            if (ex == null)
            {
                return string.Empty;
            }

            // The aggregate may arrive directly or as the inner exception of an
            // AFAnalysisException, the shape the last CreateError overload builds; both are
            // rewritten in place before the shared formatter renders the message.
            if (ex is AggregateException)
            {
                ConvertSourcesToLocalizedFunctionNames((AggregateException)ex);
            }
            else if (ex is AFAnalysisException && ex.InnerException is AggregateException)
            {
                ConvertSourcesToLocalizedFunctionNames((AggregateException)ex.InnerException);
            }

            return LocalizedErrorFormatter.ErrorToLocalizedString(ex);
        }

        /// <summary>
        /// Loop though AFAnalysisExceptions from our AggregateException and convert the Source codes returned by
        /// the engine into localized function names if possible
        /// </summary>
        /// <param name="aggregateException">Our standard wrapper for a wrapped AFAnalysisException that was raised by the analysis engine</param>
        internal static void ConvertSourcesToLocalizedFunctionNames(AggregateException aggregateException)
        {
            foreach (var boundaryError in aggregateException.InnerExceptions)
            {
                if (boundaryError != null && !string.IsNullOrEmpty(boundaryError.Source))
                {
                    // compose the name of the Rule's inner exception Source property value
                    string resourceKey = "N_AggregationFunction_" + boundaryError.Source + "_DisplayName";
                    // A Source of "Abc" gives the key "N_AggregationFunction_Abc_DisplayName"; if
                    // the current UI culture has no string for it, the Source is left unchanged.
                    // The inner exceptions are mutated, so a repeat call builds its key from the
                    // display name already stored.
                    string displayName = UIResources.ResourceManager.GetString(resourceKey, CultureInfo.CurrentUICulture);
                    if (!string.IsNullOrEmpty(displayName))
                    {
                        boundaryError.Source = displayName;
                    }
                }
            }
        }

        internal static AFAnalysisException CreateError(RollupError code)
        {
            return new AFAnalysisException((int)code, LocalizedErrorFormatter);
        }

        internal static AFAnalysisException CreateError(RollupError code, AFAnalysisErrorSeverity severity, params string[] args)
        {
            return new AFAnalysisException((int)code, LocalizedErrorFormatter, severity, args);
        }

        internal static AFAnalysisException CreateError(int code, AFAnalysisErrorSeverity severity, params string[] args)
        {
            return new AFAnalysisException(code, LocalizedErrorFormatter, severity, args);
        }

        internal static AFAnalysisException CreateError(string msg, AFAnalysisErrorSeverity severity, Exception innerException)
        {
            return new AFAnalysisException(msg, innerException, severity);
        }

        internal static AFAnalysisException CreateError(AFAnalysisException ex)
        {
            // Rebuilds an exception with the same code, severity and arguments, now bound to this
            // class's formatter.
            return CreateError(ex.ErrorCode, ex.Severity, ex.ErrorStringArg.ToArray());
        }

        internal static AFAnalysisException CreateError(string msg, AFAnalysisErrorSeverity severity, IEnumerable<Exception> exceptions)
        {
            // The same message goes to the AggregateException and the outer exception, and the
            // aggregate becomes the inner exception that ErrorToLocalizedString(Exception)
            // recognizes.
            AggregateException aex = new AggregateException(msg, exceptions.ToArray());
            return new AFAnalysisException(msg, aex, severity);
        }
    }
}
