using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace OSIsoft.AF.Data.Aggregate
{
    /// <summary>
    /// The result of an <see cref="AFAggregateRequest"/>: its values, or the error that kept them
    /// from being computed.
    /// </summary>
    public abstract class AFAggregateResult
    {
        internal AFAggregateResult(AFAggregateRequest request)
        {
            Request = request ?? throw new ArgumentNullException(nameof(request));
        }

        internal AFAggregateResult(AFAggregateRequest request, Exception error)
            : this(request)
        {
            Error = error;
        }

        /// <summary>Retrieves the request this result answers.</summary>
        public AFAggregateRequest Request { get; }

        /// <summary>Retrieves the error that kept the result from being computed, or null.</summary>
        public Exception Error { get; }

        /// <summary>
        /// The results as pairs of a localized label and a value (a value, a count or nested
        /// pairs), for <see cref="ToString"/>. Not called for an error result.
        /// </summary>
        protected abstract IEnumerable<KeyValuePair<object, object>> ToLocalizedResults();

        /// <summary>
        /// Gets the description of the request followed by the results, one per line, or by the
        /// error message.
        /// </summary>
        public override string ToString()
        {
            var text = new StringBuilder(Request.Description);
            if (Error != null)
            {
                text.AppendLine();
                text.Append(Error.Message);
                return text.ToString();
            }

            Append(text, ToLocalizedResults(), 1);
            return text.ToString();
        }

        private static void Append(StringBuilder text, IEnumerable<KeyValuePair<object, object>> results, int depth)
        {
            if (results == null)
                return;

            foreach (KeyValuePair<object, object> result in results)
            {
                text.AppendLine();
                text.Append(' ', depth * 2);
                text.Append(Convert.ToString(result.Key, CultureInfo.CurrentCulture));
                if (result.Value is IEnumerable<KeyValuePair<object, object>> nested)
                {
                    Append(text, nested, depth + 1);
                }
                else
                {
                    text.Append(": ");
                    text.Append(Convert.ToString(result.Value is Asset.AFValue value ? value.Value : result.Value, CultureInfo.CurrentCulture));
                }
            }
        }
    }
}
