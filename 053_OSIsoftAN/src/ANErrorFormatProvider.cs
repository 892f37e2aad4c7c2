using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AN
{
    /// <summary>
    /// Turns the error codes of an analysis rule (with their arguments) into localized messages,
    /// through the rule's own lookup.
    /// </summary>
    public sealed class ANErrorFormatProvider : IAFLocalizedErrorProvider
    {
        private readonly Func<int, CultureInfo, object[], string> _errorToLocalizedString;

        public ANErrorFormatProvider(Func<int, CultureInfo, object[], string> errorToLocalizedString)
        {
            _errorToLocalizedString = errorToLocalizedString ?? throw new ArgumentNullException(nameof(errorToLocalizedString));
        }

        public string GetLocalizedError(IFormatProvider formatProvider, int errorCode, bool isSdkError, params object[] args)
        {
            return _errorToLocalizedString(errorCode, formatProvider as CultureInfo ?? CultureInfo.CurrentUICulture, args);
        }

        /// <summary>
        /// The message of an exception: the localized text of its code for an analysis error of the
        /// rule, else its own message.
        /// </summary>
        public string ErrorToLocalizedString(Exception ex)
        {
            if (ex == null)
            {
                return string.Empty;
            }
            var analysisException = ex as AFAnalysisException;
            if (analysisException != null && analysisException.ErrorCode != 0 && !analysisException.IsSdkError)
            {
                string message = _errorToLocalizedString(analysisException.ErrorCode, CultureInfo.CurrentUICulture, analysisException.ErrorStringArg?.Cast<object>().ToArray());
                if (!string.IsNullOrEmpty(message))
                {
                    return message;
                }
            }
            return ex.Message;
        }

        /// <summary>
        /// The exception and its inner exceptions in order, an aggregate's inner exceptions expanded,
        /// each non-aggregate exception once.
        /// </summary>
        public static IEnumerable<Exception> FlattenError(Exception ex)
        {
            var seen = new HashSet<Exception>();
            var pending = new Stack<Exception>();
            if (ex != null)
            {
                pending.Push(ex);
            }
            while (pending.Count > 0)
            {
                Exception current = pending.Pop();
                var aggregate = current as AggregateException;
                if (aggregate != null)
                {
                    for (int i = aggregate.InnerExceptions.Count - 1; i >= 0; i--)
                    {
                        pending.Push(aggregate.InnerExceptions[i]);
                    }
                    continue;
                }
                if (!seen.Add(current))
                {
                    continue;
                }
                yield return current;
                if (current.InnerException != null)
                {
                    pending.Push(current.InnerException);
                }
            }
        }
    }
}
