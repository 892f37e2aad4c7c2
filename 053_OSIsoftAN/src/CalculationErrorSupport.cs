/*
 * Turns analysis error codes and exceptions into display strings and builds error wrappers for
 * output problems. The string methods route through ErrorInfoToString, which picks a translator by
 * ANErrorSource: this service's resource lookup in ErrorToLocalizedString, the analysis rule, the
 * time rule, or the raw message text. An empty string from that dispatch means no translation was
 * found, and the exception-based callers then fall back to the exception's message or its inner
 * message. The FlattenError overloads turn an exception chain into ANAnalysisErrorInfo entries
 * whose sources steer that same dispatch later.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NLog;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AN;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN
{
    internal static class CalculationErrorSupport
    {
        #region Private Fields

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Given to each AFAnalysisException that CreateError builds; it turns codes into text
        /// through ErrorToLocalizedString.
        /// </summary>
        private static readonly ANErrorFormatProvider LocalizedErrorFormatter =
            new ANErrorFormatProvider(ErrorToLocalizedString);
        #endregion Private Fields

        #region Public Methods

        /// <summary>
        /// Looks up, in the given culture, the resource string named after the CalculationError
        /// member for code, then fills in args. The range test compares code with the index bounds
        /// of the array that Enum.GetValues returns, 0 through member count minus one, not with
        /// member values; codes outside it give the not-in-enumeration text. An ArgumentException
        /// (including a null member name reaching the resource lookup) or a FormatException is
        /// returned as its message instead of thrown.
        /// </summary>
        internal static string ErrorToLocalizedString(int code, CultureInfo info, params object[] args)
        {

            string result = LocalizedResources.Unknown;
            try
            {
                CalculationError evalError = (CalculationError)code;
                if (code >= Enum.GetValues(typeof(CalculationError)).GetLowerBound(0) &&
                    code <= Enum.GetValues(typeof(CalculationError)).GetUpperBound(0))
                {
                    string errorFormat = LocalizedResources.ResourceManager.GetString(
                        Enum.GetName(typeof(CalculationError), evalError), info);

                    // A call with no args gets an empty params array, so formatting still runs;
                    // only an explicit null returns the raw format text.
                    if (args != null)
                    {
                        result = string.Format(info, errorFormat, args);
                    }
                    else
                    {
                        result = errorFormat;
                    }
                }
                else
                {
                    result = LocalizedResources.ErrorCodeNotInCalculationErrorEnumeration;
                }
            }
            catch (System.ArgumentException ax)
            {
                result = ax.Message;
            }
            catch (System.FormatException fx)
            {
                result = fx.Message;
            }
            return result;
        }

        /// <summary>
        /// Returns empty when no analysis is given; otherwise converts each entry and puts one
        /// message per line.
        /// </summary>
        internal static string ANAnalysisErrorInfoCollectionString(IEnumerable<ANAnalysisErrorInfo> errorList,
            CultureInfo info, AFAnalysis an)
        {
            if (an == null)
            {
                return string.Empty;
            }
            return string.Join(Environment.NewLine, errorList.Select(e => ANAnalysisErrorInfoToLocalizedString(e, info, an)));
        }

        /// <summary>
        /// The entry's ErrorMessage becomes the fallback text that the AnalysisService case uses
        /// for codes outside the CalculationError range.
        /// </summary>
        internal static string ANAnalysisErrorInfoToLocalizedString(ANAnalysisErrorInfo errorInfo, CultureInfo info, AFAnalysis an)
        {
            string result = string.Empty;
            if (errorInfo != null && an != null)
            {
                result = ErrorInfoToString(errorInfo.Source, errorInfo.Code, errorInfo.Parameters, errorInfo.IsAFSDKError, errorInfo.Message, info, an, errorInfo.ErrorMessage);
            }
            return result;
        }

        /// <summary>
        /// Tries the code-based translation first; if it gives nothing, uses the exception's
        /// Message, then its inner exception's message, else empty. No fallback text is passed, so
        /// AnalysisService codes always go through ErrorToLocalizedString.
        /// </summary>
        internal static string AFAnalysisExceptionToLocalizedString(AFAnalysisException exp, ANErrorSource source, CultureInfo info, AFAnalysis an)
        {
            string result = string.Empty;
            if (exp != null)
            {
                result = ErrorInfoToString(source, exp.ErrorCode, exp.ErrorStringArg.ToArray(), exp.IsSdkError, exp.Message, info, an);
                if (result.Length == 0)
                {
                    if (exp.Message.Length > 0)
                    {
                        result = exp.Message;
                    }
                    else if (exp.InnerException != null)
                    {
                        result = exp.InnerException.Message;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same chain as the analysis overload, but rule lookups use the template's AnalysisRule
        /// and TimeRule.
        /// </summary>
        internal static string AFAnalysisTemplateExceptionToLocalizedString(AFAnalysisException exp, ANErrorSource source, CultureInfo info, AFAnalysisTemplate an)
        {
            string result = string.Empty;
            if (exp != null)
            {
                result = ErrorInfoToString(source, exp.ErrorCode, exp.ErrorStringArg.ToArray(), exp.IsSdkError, exp.Message, info, an);
                if (result.Length == 0)
                {
                    if (exp.Message.Length > 0)
                    {
                        result = exp.Message;
                    }
                    else if (exp.InnerException != null)
                    {
                        result = exp.InnerException.Message;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike the localized methods, a non-empty Message wins here; the code lookup runs, in
        /// the invariant culture, only when Message is empty.
        /// </summary>
        internal static string AFAnalysExceptionToCulturalInvariantString(AFAnalysisException exp,
            ANErrorSource source, AFAnalysis an)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            if (exp != null)
            {
                if (exp.Message.Length > 0)
                {
                    result.Append(exp.Message);
                }
                else
                {
                    result.Append(ErrorInfoToString(source, exp.ErrorCode, exp.ErrorStringArg.ToArray(),
                        exp.IsSdkError, exp.Message, CultureInfo.InvariantCulture, an));
                }

                // The inner message follows the outer text directly with no separator, and a line
                // break is added after it.
                if (exp.InnerException != null)
                {
                    result.AppendLine(exp.InnerException.Message);
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// One line per wrapper, each produced by the wrapper for the given analysis.
        /// </summary>
        internal static string BuildTraceString(IEnumerable<ANExceptionWrapper> coll, AFAnalysis analysis)
        {
            return string.Join(Environment.NewLine, coll.Select(w => w.GetErrorString(analysis)));
        }
        /// <summary>
        /// Build error for duplicate output found
        /// </summary>
        /// <param name="duplicateAttributesByAnalysis">Mapping between analysis and duplciated outputs</param>
        /// <returns>Error if there are any duplicates</returns>
        internal static ANExceptionWrapper BuildDuplicateOutputError(Dictionary<string, List<string>> duplicateAttributesByAnalysis)
        {
            //if there are any duplicates
            if (duplicateAttributesByAnalysis.Count > 0)
            {
                //using the localized lookup list for all the duplicate attributes
                List<string> ErrorAttribute = new List<string>();
                // Example: {"Calc1": ["a","b"]} gives one entry formatted from
                // ListofAttributesByAnalysis with "a,b" as argument 0 and "Calc1" as argument 1;
                // entries for several analyses are joined with "; ".
                foreach (KeyValuePair<string, List<string>> pair in duplicateAttributesByAnalysis)
                {
                    string AttributesInAnalysis = string.Join(",", pair.Value);
                    ErrorAttribute.Add(string.Format(LocalizedResources.ListofAttributesByAnalysis, AttributesInAnalysis, pair.Key));
                }
                //generating the error message for all the duplicate attributes with their corressponding Analysis Names
                return new ANExceptionWrapper(CalculationError.OutputsUsedMoreThanOnceOnOtherAnalyses, string.Join("; ", ErrorAttribute));
            }
            // Null tells the caller that no duplicates were found.
            return null;
        }

        /// <summary>
        /// Any, Count and Take each enumerate the sequence, so a lazily built one is evaluated up
        /// to three times. Example: 8 invalid outputs give a newline and then five "'name' :
        /// 'message'" lines, plus the partial-count text formatted with 5 and 8; with 5 or fewer
        /// that text is null. isError picks AllInvalidOutputs as an error or PartialInvalidOutputs
        /// as a warning; an empty sequence returns null.
        /// </summary>
        internal static ANExceptionWrapper BuildInvalidOutputException(IEnumerable<(string outputName, Exception exception)> invalidOutputs, bool isError)
        {
            if (invalidOutputs.Any())
            {
                const int ProblemLimit = 5;// The UI only shows 5 rows of problems and most of the time, one reason makes many attributes invalid at once so 5 is a good row count
                int totalProblemCount = invalidOutputs.Count();
                var problemBuilder = new System.Text.StringBuilder();
                problemBuilder.Append(Environment.NewLine);
                // First parameter (index 0) is the problems that just be appended at the end (if there is more than 5 of them), second is the actual problems
                problemBuilder.Append(string.Join(Environment.NewLine, invalidOutputs.Take(ProblemLimit).Select(i => string.Format("'{0}' : '{1}'", i.outputName, i.exception.Message))));
                string partialProblem = totalProblemCount > ProblemLimit ? string.Format(LocalizedResources.PartialCountMessage, ProblemLimit, totalProblemCount) : null;

                return isError ?
                    new ANExceptionWrapper(CalculationError.AllInvalidOutputs, AFAnalysisErrorSeverity.Error, partialProblem, problemBuilder.ToString()) :
                    new ANExceptionWrapper(CalculationError.PartialInvalidOutputs, AFAnalysisErrorSeverity.Warning, partialProblem, problemBuilder.ToString());
            }

            return null;
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Puts an entry for the given code first, with an empty message and the given arguments,
        /// then the entries for the inner exception chain in order.
        /// </summary>
        internal static List<ANAnalysisErrorInfo> FlattenError(int code, Exception innerException, ANErrorSource source, params string[] args)
        {
            List<ANAnalysisErrorInfo> result = new List<ANAnalysisErrorInfo>
            {
                new ANAnalysisErrorInfo(string.Empty, code, source, 0, false, args)
            };

            result.AddRange(FlattenError(innerException, source));
            return result;
        }

        internal static List<ANAnalysisErrorInfo> FlattenError(Exception ex, ANErrorSource source)
        {
            var result = new List<ANAnalysisErrorInfo>();
            foreach (var item in OSIsoft.AN.ANErrorFormatProvider.FlattenError(ex))
            {
                AFAnalysisException afe = item as AFAnalysisException;
                // Analysis exceptions keep their code, arguments and source; any other exception
                // becomes a code-0, Unknown-source entry carrying its message, which
                // ErrorInfoToString later returns unchanged.
                if (afe != null)
                {
                    result.Add(new ANAnalysisErrorInfo(new ANExceptionWrapper(afe, source)));
                }
                else
                {
                    // PI3 Message updated but we can still provide standard message
                    result.Add(new ANAnalysisErrorInfo(
                            item.Message,
                            0,
                            ANErrorSource.Unknown,
                            0,
                            false,
                            new string[0]));
                }
            }
            return result;
        }

        /// <summary>
        /// Return a wrapper to an Analysis Error code
        /// </summary>
        /// <param name="code">The Analysis code Error code</param>
        /// <param name="innerException">Runtime Exception that occured related to this analysis error</param>
        /// <returns></returns>
        internal static AFAnalysisException CreateError(CalculationError code, Exception innerException)
        {
            // The code is stored as its integer value, and the exception gets
            // LocalizedErrorFormatter, built on ErrorToLocalizedString, to turn it into text.
            return new AFAnalysisException((int)code, LocalizedErrorFormatter, innerException);
        }

        /// <summary>
        /// Chooses the translator by source. The result is empty when a rule source has no analysis
        /// or no rule, when an Unknown source has no message, or when the source is unset; the last
        /// two also log an error.
        /// </summary>
        private static string ErrorInfoToString(ANErrorSource source, int errorCode, string[] parameters, bool isSdkError, string message, CultureInfo info, AFAnalysis an, string fallbackErrorStr = null)
        {
            string result = string.Empty;
            switch (source)
            {
                case ANErrorSource.AnalysisService:
                    // The caller's fallback text is used only when one is given and the code is
                    // outside the range HasErrorCode accepts; otherwise this service's resources
                    // translate the code.
                    if (fallbackErrorStr != null && !HasErrorCode(errorCode))
                    {
                        if (parameters != null)
                        {
                            // The fallback text is itself a format string, filled with the
                            // parameters.
                            result = string.Format(fallbackErrorStr, parameters);
                        }
                        else
                        {
                            result = fallbackErrorStr;
                        }
                    }
                    else
                    {
                        result = ErrorToLocalizedString(errorCode, info, parameters);
                    }
                    break;

                case ANErrorSource.AnalysisRule:
                    if (an != null && an.AnalysisRule != null)
                    {
                        result = an.AnalysisRule.GetLocalizedError(info, errorCode, isSdkError, parameters);
                    }
                    break;

                case ANErrorSource.TimeRule:
                    if (an != null && an.TimeRule != null)
                    {
                        result = an.TimeRule.ErrorToLocalizedString(errorCode, info, parameters);
                    }
                    break;

                case ANErrorSource.Unknown:
                    if (!string.IsNullOrEmpty(message))
                    {
                        result = message;
                    }
                    else
                    {
                        _Logger.Error("Error source is set to Unknown for analysis ({0}) and no string message is provided. The given error code can not be translated to an error string. Error parameters: error code: {1} isSdkError: {2} ",
                          an != null ? an.Name : "Analysis name not known", errorCode.ToString(), isSdkError.ToString());
                    }
                    break;

                default:
                    _Logger.Error("Error source is not set for analysis ({0}). The error code can not be translated to an error string. Error parameters: error code: {1} isSdkError: {2} ",
                      an != null ? an.Name : "Analysis name not known", errorCode.ToString(), isSdkError.ToString());
                    break;
            }

            return result;
        }

        /// <summary>
        /// Twin of the analysis overload for a template; only the type that supplies Name,
        /// AnalysisRule and TimeRule differs.
        /// </summary>
        private static string ErrorInfoToString(ANErrorSource source, int errorCode, string[] parameters, bool isSdkError, string message, CultureInfo info, AFAnalysisTemplate an, string fallbackErrorStr = null)
        {
            string result = string.Empty;
            switch (source)
            {
                case ANErrorSource.AnalysisService:
                    if (fallbackErrorStr != null && !HasErrorCode(errorCode))
                    {
                        if (parameters != null)
                        {
                            result = string.Format(fallbackErrorStr, parameters);
                        }
                        else
                        {
                            result = fallbackErrorStr;
                        }
                    }
                    else
                    {
                        result = ErrorToLocalizedString(errorCode, info, parameters);
                    }
                    break;

                case ANErrorSource.AnalysisRule:
                    if (an != null && an.AnalysisRule != null)
                    {
                        result = an.AnalysisRule.GetLocalizedError(info, errorCode, isSdkError, parameters);
                    }
                    break;

                case ANErrorSource.TimeRule:
                    if (an != null && an.TimeRule != null)
                    {
                        result = an.TimeRule.ErrorToLocalizedString(errorCode, info, parameters);
                    }
                    break;

                case ANErrorSource.Unknown:
                    if (!string.IsNullOrEmpty(message))
                    {
                        result = message;
                    }
                    else
                    {
                        var templateName = an != null ? an.Name : "Analysis name not known";
                        _Logger.Error("Error source is set to Unknown for analysis ({0}) and no string message is provided. The given error code can not be translated to an error string. Error parameters: error code: {1} isSdkError: {2} ",
                          templateName, errorCode.ToString(), isSdkError.ToString());
                    }
                    break;

                default:
                    _Logger.Error("Error source is not set for analysis ({0}). The error code can not be translated to an error string. Error parameters: error code: {1} isSdkError: {2} ",
                      an != null ? an.Name : "Analysis name not known", errorCode.ToString(), isSdkError.ToString());
                    break;
            }

            return result;
        }

        /// <summary>
        /// Applies the same index-bounds test as ErrorToLocalizedString. Returning true on
        /// ArgumentException or FormatException sends such codes to the resource lookup instead of
        /// the fallback text.
        /// </summary>
        private static bool HasErrorCode(int code)
        {
            try
            {
                return code >= Enum.GetValues(typeof(CalculationError)).GetLowerBound(0) &&
                       code <= Enum.GetValues(typeof(CalculationError)).GetUpperBound(0);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException)
            {
                return true;
            }
        }

        #endregion Private Methods
    }
}
