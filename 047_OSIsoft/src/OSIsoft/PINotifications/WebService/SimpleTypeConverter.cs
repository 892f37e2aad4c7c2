using OSIsoft.AF.Time;
using System;
using System.Reflection;

namespace OSIsoft.PINotifications.WebService
{
    /// <summary>
    /// Provides minimal type conversion capabilities to deal with some basic type mismatches
    /// </summary>
    internal class SimpleTypeConverter : ITypeConverter
    {
        private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Performs the conversion of the suppliede value to the handled target type
        /// </summary>
        /// <param name="targetType">The resulting target type (after conversion)</param>
        /// <param name="value">The value to be converted</param>
        /// <returns>The converted value.  Null if the conversion could not be performed.</returns>
        public object ConvertValue(Type targetType, object value)
        {
            // ref and out parameters arrive as by-reference types, so conversion targets the
            // referenced type.
            Type paramType = UnwrapByRef(targetType);
            return ConvertToTargetType(value, paramType);
        }

        private static Type UnwrapByRef(Type targetType)
        {
            if (!targetType.IsByRef)
            {
                return targetType;
            }
            return targetType.GetElementType();
        }

        /// <summary>
        /// Tries conversions in a fixed order and returns the first success; null input and an
        /// unconvertible value both yield null, even for value-type targets.
        /// </summary>
        private object ConvertToTargetType(object input, Type targetType)
        {
            if (input == null)
            {
                return null;
            }

            Type inputType = input.GetType();
            if (inputType == targetType || targetType.IsAssignableFrom(inputType))
            {
                // An AFTime is handed on as its UTC DateTime even when the target accepts AFTime
                // itself, for example a parameter of type object.
                if (inputType == typeof(AFTime))
                {
                    AFTime afTime = (AFTime)input;
                    return (afTime).UtcTime;
                }

                return input;
            }

            // Any value becomes a string through ToString before the general conversions are
            // tried.
            if (targetType == typeof(string))
            {
                return input.ToString();
            }

            // Converts element by element through these same rules; only the first dimension is
            // read, so inputs are expected to be single-dimension arrays.
            if (targetType.IsArray && inputType.IsArray)
            {
                Array inputArray = (Array)input;
                Array targetArray = Array.CreateInstance(targetType.GetElementType(), inputArray.GetLength(0));
                for (int index = 0; index < inputArray.GetLength(0); index++)
                {
                    object originalValue = inputArray.GetValue(index);
                    object convertedValue = ConvertToTargetType(originalValue, targetType.GetElementType());
                    targetArray.SetValue(convertedValue, index);
                }

                return targetArray;
            }

            if (input is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(IConvertible)))
            {
                // Failures are swallowed so the enum and Parse fallbacks still run;
                // Convert.ChangeType rejects enum targets, so "Red" for an enum reaches Enum.Parse
                // below.
                try
                {
                    return Convert.ChangeType(input, targetType);
                }
                catch
                {
                    // Nothing to do, go on to the next part.
                }
            }

            if (targetType.IsEnum)
            {
                if (input is string)
                {
                    try
                    {
                        return Enum.Parse(targetType, (string)input);
                    }
                    catch
                    {
                        // Nothing to do, go on to the next part.
                    }
                }
                else
                {
                    try
                    {
                        // Numeric input such as 2 maps to the enum value with that underlying
                        // number, whether or not a member defines it.
                        return Enum.ToObject(targetType, input);
                    }
                    catch
                    {
                        // Nothing to do, go on to the next part.
                    }
                }
            }

            if (targetType == typeof(DateTime) && inputType == typeof(AFTime))
                return ((AFTime)input).UtcTime;

            if (inputType == typeof(string))
            {
                string strData = (string)input;
                // Last resort for types with a static Parse(string), for example a string to Guid,
                // which Convert.ChangeType cannot produce.
                if (!string.IsNullOrEmpty(strData) && TryConvertViaParseMethod(strData, targetType, out object convertedValue))
                {
                    return convertedValue;
                }
            }

            if (_Logger.IsTraceEnabled)
            {
                _Logger.Trace("Unable to convert {0} ({1}) to the desired target type {2}", input, input.GetType(), targetType);
            }
            return null;
        }

        /// <summary>
        /// Attempts to convert to and from string using the ToString and Parse methods common on many .NET types.
        /// </summary>
        private bool TryConvertViaParseMethod(string input, Type targetType, out object convertedValue)
        {
            // Only a public static Parse taking one string and returning exactly the target type
            // qualifies; any exception it throws counts as failure.
            MethodInfo parseMethod = targetType.GetMethod("Parse", new Type[] { typeof(string) });
            if (parseMethod == null || !parseMethod.IsStatic || parseMethod.ReturnType != targetType)
            {
                convertedValue = null;
                return false;
            }

            try
            {
                convertedValue = parseMethod.Invoke(null, new[] { input });
                return true;
            }
            catch
            {
                convertedValue = null;
                return false;
            }
        }
    }
}
