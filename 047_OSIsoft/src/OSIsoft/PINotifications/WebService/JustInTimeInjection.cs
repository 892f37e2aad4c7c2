/*
 * Writes values into an object graph by walking parameter paths segment by segment. For each path
 * it asks a storage provider for an accessor by segment name, creates missing intermediate objects
 * and arrays, and at the last segment converts the value to the target type and stores it.
 * Intermediate objects are wrapped in ReflectionPropertyProvider so the walk can continue into
 * their members. Arrays grow to fit an index, capped by ArraySizeLimit, and per-path failures are
 * logged at debug level and swallowed while CatchExceptions is true.
 */
using NLog;
using System;
using System.Collections.Generic;

namespace OSIsoft.PINotifications.WebService
{
    /// <summary>
    /// An injection strategy using <see cref="System.Reflection"/> on a POCO
    /// </summary>
    internal class JustInTimeInjection : IValueInjectionStrategy
    {
        private readonly ITypeConverter _conversionStrategy;
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        public static int DefaultArraySizeLimit { get; } = 100;

        public JustInTimeInjection(ITypeConverter conversionStrategy)
        {
            _conversionStrategy = conversionStrategy;
            CatchExceptions = true;
            // With the default of 100, indexes 0 to 99 are accepted.
            ArraySizeLimit = DefaultArraySizeLimit;
        }

        public bool CatchExceptions { get; set; }

        public int ArraySizeLimit { get; set; }

        /// <summary>
        /// Paths are independent: a skipped or failed path leaves earlier writes in place and does
        /// not stop later ones.
        /// </summary>
        public void InjectValues(IStorageAccessProvider obj, IDictionary<ParameterPath, object> values)
        {
            foreach (var pathAndValue in values)
            {
                try
                {
                    ProcessPath(obj, pathAndValue.Key, pathAndValue.Value);
                }
                catch (Exception e) when (LogException(e, pathAndValue.Key))
                { }
            }
        }

        /// <summary>
        /// Runs as an exception filter, so it logs before any unwinding; when it returns false the
        /// exception propagates and the remaining paths are not processed.
        /// </summary>
        private bool LogException(Exception e, ParameterPath path)
        {
            _Logger.Debug(e, "Exception processing {0}", path);
            return CatchExceptions;
        }

        private void ProcessPath(IStorageAccessProvider obj, ParameterPath path, object value)
        {
            IStorageAccessProvider item = obj;
            for (int i = 0; i < path.Segments.Count; i++)
            {
                PathSegment segment = path.Segments[i];

                bool isLastSegment = i == path.Segments.Count - 1;
                IAccessor propAccessor = item.GetAccessor(segment.Name);
                // An unknown name ends this path silently apart from a debug log entry, leaving
                // any objects already created along the way.
                if (propAccessor == null)
                {
                    _Logger.Debug("Could not find segment {0} in {1}", segment.Name, path);
                    return;
                }

                if (propAccessor.CoreType.IsArray)
                {
                    // If the path segment has no integer index, we're expected to assign the entire value.
                    if (!segment.Index.HasValue)
                    {
                        // A non-null value is assigned whole only if it is itself an array, and a
                        // null value only at the last segment; for example, path "Items" with an
                        // int[] value replaces the whole array.
                        if (value?.GetType().IsArray ?? isLastSegment)
                        {
                            UpdateItem(propAccessor, isLastSegment, value);
                            return;
                        }

                        _Logger.Debug("No index for array type in {0} of {1}", segment.RawValue, path);
                        return;
                    }

                    int index = segment.Index ?? -1;
                    // Bounds are checked against the configured limit, not the current length, so
                    // with a limit of 100 an index of 100 is rejected while 50 may grow the array.
                    if (index < 0 || index >= ArraySizeLimit)
                    {
                        _Logger.Debug("Invalid index {0} in {1} of {2}", segment.Index, segment.RawValue, path);
                        return;
                    }

                    var currentValue = (Array)propAccessor.GetValue();
                    if (currentValue == null)
                    {
                        // A missing array is created just large enough; for index 3 that is length
                        // 4, with slots 0 to 2 left at their default values.
                        currentValue = Array.CreateInstance(propAccessor.CoreType.GetElementType(), index+1);
                        propAccessor.SetValue(currentValue);
                    }
                    else if (index >= currentValue.Length)
                    {
                        // Growth copies the old contents into a larger array, so length 2 with
                        // index 5 gives length 6 with the first two slots kept.
                        var biggerArray = Array.CreateInstance(propAccessor.CoreType.GetElementType(), index+1);
                        Array.Copy(currentValue, biggerArray, currentValue.Length);
                        currentValue = biggerArray;
                        propAccessor.SetValue(currentValue);
                    }

                    // Replacing the accessor with the slot lets the step below treat the element
                    // exactly like a property.
                    propAccessor = new ArraySlotAccesssor(currentValue, index);
                }
                else if (segment.Index.HasValue)
                {
                    _Logger.Debug("Using index for non-array type {0} in {1} of {2}", propAccessor.CoreType, segment.RawValue, path);
                    return;
                }

                // After the last segment UpdateItem returns null, which is harmless because the
                // loop ends there.
                item = UpdateItem(propAccessor, isLastSegment, value);
            }
        }

        private IStorageAccessProvider UpdateItem(IAccessor propAccessor, bool isLastSegment, object value)
        {
            if (isLastSegment)
            {
                // Before assigning the value, we may want to coerce the type!
                var valueToInject = _conversionStrategy.ConvertValue(propAccessor.CoreType, value);
                propAccessor.SetValue(valueToInject);
                return null;
            }

            var item = propAccessor.GetValue();
            if (item == null)
            {
                // A missing intermediate object is built with its parameterless constructor; if
                // the type has none, the exception reaches the filter in InjectValues.
                item = Activator.CreateInstance(propAccessor.CoreType);
                propAccessor.SetValue(item);
            }
            return new ReflectionPropertyProvider(item);
        }
    }
}
