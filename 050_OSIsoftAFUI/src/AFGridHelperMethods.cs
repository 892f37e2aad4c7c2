using System;
using System.Globalization;
using System.Text;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Small helpers of the grid (imported there as PiHelper).
    /// </summary>
    internal static class HelperMethods
    {
        /// <summary>
        /// The text written to the debug output for an exception the grid caught: the place, then
        /// type and message of the exception and of each inner exception, then the stack trace.
        /// </summary>
        internal static string FormatExceptionForOutput(string context, Exception exception)
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(context))
            {
                sb.Append(context).Append(' ');
            }
            if (exception == null)
            {
                return sb.ToString();
            }

            Exception current = exception;
            int level = 0;
            while (current != null)
            {
                if (level > 0)
                {
                    sb.Append(" ---> ");
                }
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}: {1}", current.GetType().FullName, current.Message);
                current = current.InnerException;
                level++;
            }
            if (!string.IsNullOrEmpty(exception.StackTrace))
            {
                sb.AppendLine();
                sb.Append(exception.StackTrace);
            }
            return sb.ToString();
        }
    }
}
