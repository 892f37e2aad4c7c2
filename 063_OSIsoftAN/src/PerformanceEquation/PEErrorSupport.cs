/*
 * Turns numeric Performance Equation and steam-function error codes into localized messages, and
 * builds AFAnalysisException instances around those codes or around other exceptions. Each
 * code-based exception gets one shared ANErrorFormatProvider that wraps the code-to-message lookup
 * below. The exception-based ErrorToLocalizedString also goes through that same provider. The
 * lookup tries PEError before SteamErrors, reads the resource string named after the matching enum
 * member, and fills in the supplied arguments.
 */
using OSIsoft.AF.Analysis;
using OSIsoft.AN.PerformanceEquation.SteamFunctions;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace OSIsoft.AN.PerformanceEquation
{
    /// <summary>
    /// Provides helper methods for presenting Performance Equation errors
    /// </summary>
    internal static class PEErrorSupport
    {
        /// <summary>
        /// Gets the localized error message corresponding to the error code presented.
        /// </summary>
        internal static string ErrorToLocalizedString(int errorCode, CultureInfo info, params object[] args)
        {
            // The result stays empty for code 0, and also when the resource string is missing or
            // empty.
            string message = string.Empty;

            try
            {
                // PEError is our main enumeration of possible evaluation errors.  But there might be errors from 
                // local dependencies, so look elsewhere to resolve additional errors
                Func<string> lookupErrorAsString = null;
                // PEError is checked first, so a value defined in both enumerations resolves to
                // the PEError resource.
                if (Enum.IsDefined(typeof(PEError), errorCode))
                {
                    // The resource key is the enum member's name, looked up for the requested
                    // culture. The delegate delays the lookup until the code is known and
                    // non-zero.
                    lookupErrorAsString = () => Resources.ResourceManager.GetString(Enum.GetName(typeof(PEError), errorCode), info);
                }
                else if (Enum.IsDefined(typeof(SteamErrors), errorCode))
                {
                    lookupErrorAsString = () => PESteamResources.ResourceManager.GetString(Enum.GetName(typeof(SteamErrors), errorCode), info);
                }

                if (lookupErrorAsString == null)
                {
                    // An unknown code returns a fixed message. It is read through the Resources
                    // property rather than with the info culture, and it is traced rather than
                    // thrown.
                    message = Resources.ErrorCodeNotInPEErrorEnumeration;
                    ANTrace.TraceDetail(message);
                    return message;
                }

                // Code 0 gets no lookup at all when it is defined in either enumeration, so the
                // empty string is returned.
                if (errorCode != 0)
                {
                    string errorStr = lookupErrorAsString();
                    if (string.IsNullOrEmpty(errorStr) == false)
                    {
                        if (args != null)
                        {
                            // Resource placeholders take args in order; for example, a text "{0}
                            // missing" with args {"X"} gives "X missing".
                            message = string.Format(info, errorStr, args);
                        }
                        else
                        {
                            // Even without args, braces in the resource text are still parsed, so
                            // a "{0}" placeholder raises a FormatException that is caught below.
                            message = string.Format(info, errorStr);
                        }
                    }
                }
            }
            catch (ArgumentException caught)
            {
                // Bad arguments and format errors are traced, and their exception text becomes the
                // message, so these exceptions never reach the caller.
                ANTrace.TraceError(caught);
                message = caught.Message;
            }
            catch (FormatException caught)
            {
                ANTrace.TraceError(caught);
                message = caught.Message;
            }

            return message;
        }

        /// <summary>
        /// Gets the localized error messages from thrown exception.
        /// </summary>
        internal static string ErrorToLocalizedString(Exception ex)
        {
            // Uses the same provider that the code-based exceptions carry, so both paths share one
            // formatting route.
            return LocalizedErrorFormatter.ErrorToLocalizedString(ex);
        }

        internal static AFAnalysisException CreateError(PEError code)
        {
            // The enum is cast to int, and the attached provider turns that int back into text
            // through the code-based ErrorToLocalizedString.
            return new AFAnalysisException((int)code, LocalizedErrorFormatter);
        }

        internal static AFAnalysisException CreateError(PEError code, AFAnalysisErrorSeverity errorSeverity, params string[] elementNames)
        {
            return new AFAnalysisException((int)code, LocalizedErrorFormatter, errorSeverity, elementNames);
        }

        internal static AFAnalysisException CreateError(PEError code, AFAnalysisErrorSeverity errorSeverity, object[] elementNames)
        {
            // A null array stays null and null elements stay null; every other element is
            // converted with ToString before forwarding to the string[] overload.
            return CreateError(code, errorSeverity, elementNames?.Select(e => e?.ToString()).ToArray());
        }

        internal static AFAnalysisException CreateError(SteamErrors code, AFAnalysisErrorSeverity severity, params string[] args)
        {
            // Steam codes share the PE provider; the lookup finds them in SteamErrors whenever
            // PEError does not define the value.
            return new AFAnalysisException((int)code, LocalizedErrorFormatter, severity, args);
        }

        internal static AFAnalysisException CreateError(Exception exp, AFAnalysisErrorSeverity severity = default(AFAnalysisErrorSeverity))
        {
            // Wraps exp with an empty message; severity defaults to the enum's zero value.
            return new AFAnalysisException(string.Empty, exp, severity);
        }

        internal static AFAnalysisException CreateEvaluationException(string msg, Exception exception, AFAnalysisErrorSeverity severity = default(AFAnalysisErrorSeverity))
        {
            return new AFAnalysisException(msg, exception, severity);
        }

        internal static AFAnalysisException CreateEvaluationException(string msg, IEnumerable<Exception> exceptions, AFAnalysisErrorSeverity severity)
        {
            // exceptions is enumerated once into an array, and a null sequence throws
            // ArgumentNullException from ToArray. The same msg goes on both the aggregate and the
            // outer exception.
            AggregateException aggregateException = new AggregateException(msg, exceptions.ToArray());
            return new AFAnalysisException(msg, aggregateException, severity);
        }

        /// <summary>
        /// Provides an AF error that formats strings based on PE  evaluation errors.
        /// </summary>
        private static readonly ANErrorFormatProvider LocalizedErrorFormatter = new ANErrorFormatProvider(ErrorToLocalizedString);
    }
}
