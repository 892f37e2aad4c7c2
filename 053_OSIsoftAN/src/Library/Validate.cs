/*
 * Argument guard helpers that throw the standard argument exceptions.
 */
using System;

namespace OSIsoft.AN.Library
{
    internal static class Validate
    {
        public static void NotNull<T>(T obj, string parameterName) where T : class
        {
            if (obj == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        /// <summary>
        /// A null string throws ArgumentNullException via NotNull; an empty one throws
        /// ArgumentException with the name only in the message, not in ParamName.
        /// </summary>
        public static void NotNullOrEmpty(string obj, string parameterName)
        {
            NotNull(obj, parameterName);
            if (string.IsNullOrEmpty(obj))
            {
                throw new ArgumentException($"{parameterName} can not be null or empty.");
            }
        }
    }
}
