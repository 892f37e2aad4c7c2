using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace OSIsoft.PINotifications.WebService.Rest
{
    /// <summary>
    /// Defines a converter to convert parameters to/from JSON content.
    /// </summary>
    internal class JsonContentConverter : IHttpContentConverter
    {
        #region Constructors

        /// <summary>
        /// Default ctor. Initializes to receive all defaults.
        /// </summary>
        public JsonContentConverter()
        {
            // Defaults: a failure in one parameter is logged and skipped, and array indexes 0
            // through 99 are accepted.
            CatchExceptions = true;
            ArraySizeLimit = DefaultArraySizeLimit;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Describes whether to catch exceptions processing content or to throw to the callers.
        /// </summary>
        public bool CatchExceptions { get; set; }

        /// <summary>
        /// Determines what array sizes are protected from in this conversion.
        /// </summary>
        public int ArraySizeLimit { get; set; }

        /// <summary>
        /// Returns the default JSON array size limit.
        /// </summary>
        public static int DefaultArraySizeLimit { get; } = 100;

        #endregion Public Properties

        #region IHttpContentConverter Members
        /// <summary>
        /// Returns JSON formatted web request content from a set of parameters.
        /// <param name="parameters">The parameters to use for the content.</param>
        /// </summary>
        public string GetContentString(IDictionary<ParameterPath, object> parameters)
        {
            // Parameters are applied in dictionary order into one shared object, and an empty set
            // yields "{}". A leaf that already holds a scalar is kept, and a later parameter aimed
            // at it is dropped.
            var root = new JObject();

            foreach (var entry in parameters)
            {
                try
                {
                    // A failure affects only this entry, and anything it added before throwing
                    // stays in the output.
                    ProcessPath(root, entry.Key, entry.Value);
                }
                catch (Exception ex) when (LogException(ex, entry.Key)) { }
            }

            return root.ToString(Newtonsoft.Json.Formatting.None);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Converts an object into a primitive JSON object if possible.
        /// </summary>
        /// <param name="inputValue">The input value to convert to a primitive JSON object.</param>
        /// <returns>A primitive JSON object if possible.</returns>
        private static JToken ConvertToTargetValue(object inputValue)
        {
            if (inputValue == null)
                return JValue.CreateNull();
            // The enumeration check comes before the string test because such a value is not a
            // string and would otherwise go to the serializer.
            if (inputValue is OSIsoft.AF.Asset.AFEnumerationValue enumValue)
                return new JValue(inputValue.ToString());

            var valueString = inputValue as string;
            if (valueString == null)
                return JToken.FromObject(inputValue, _Serializer);

            // Strings are typed by trying long, then double, then bool, and otherwise stay text.
            // "42" gives 42, "1.5" gives 1.5, "true" gives true and "abc" stays "abc". Long goes
            // first so whole numbers stay integral, and "007" becomes 7.
            if (long.TryParse(valueString, NumberStyles.Integer, CultureInfo.InvariantCulture, out var longValue))
                return new JValue(longValue);
            if (double.TryParse(valueString, NumberStyles.Float, CultureInfo.InvariantCulture, out var doubleValue))
                return new JValue(doubleValue);
            if (bool.TryParse(valueString, out var boolValue))
                return new JValue(boolValue);

            return new JValue(valueString);
        }

        /// <summary>
        /// Centralizes logging exceptions to properly combine with the rethrow logic.
        /// </summary>
        private bool LogException(Exception e, ParameterPath path)
        {
            // This runs inside the exception filter, before the stack unwinds. Returning false
            // lets the exception leave GetContentString unchanged.
            _Logger.Debug(e, "Exception processing {0}", path);

            return CatchExceptions;
        }

        /// <summary>
        /// Process a single path, adding to existing JSON as necessary.
        /// </summary>
        /// <param name="root">The root JSON object to add to.</param>
        /// <param name="path">The parameter path to process.</param>
        /// <param name="value">The value to set at the end of the path.</param>
        private void ProcessPath(JObject root, ParameterPath path, object value)
        {
            var current = root;
            var segments = path.Segments;
            // Walks the segments, creating objects and arrays as needed. Example: segments a and
            // b, where b has index 2, with value "5" on an empty root give
            // {"a":{"b":[null,null,5]}}.
            for (var i = 0; i < segments.Count; ++i)
            {
                var segment = segments[i];
                var isFinalSegment = i == segments.Count - 1;
                var token = current.GetValue(segment.Name);

                // No existing entry, create a new one
                if (token == null)
                {
                    if (isFinalSegment)
                    {
                        var valueToken = ConvertToTargetValue(value);
                        JToken segmentValue;
                        if (segment.Index == null)
                            segmentValue = valueToken;
                        else
                        {
                            // Create a new array for the target index and assign
                            var newArray = new JArray();
                            // An index at or past ArraySizeLimit leaves the new array empty, but
                            // the property is still added as [].
                            FillArrayToIndex(newArray, segment.Index.Value, valueToken);
                            segmentValue = newArray;
                        }

                        current.Add(new JProperty(segment.Name, segmentValue));
                        continue;
                    }

                    var newObj = new JObject();

                    JToken newSegmentValue;
                    if (segment.Index == null)
                        newSegmentValue = newObj;
                    else
                    {
                        // Create a new array for the target index and assign
                        var newArray = new JArray();
                        FillArrayToIndex(newArray, segment.Index.Value, newObj);
                        newSegmentValue = newArray;
                    }
                    current.Add(new JProperty(segment.Name, newSegmentValue));

                    current = newObj;
                    continue;
                }

                var jObject = token as JObject;
                
                // Not an object - how to determine what the relationship is between the object and the next or final segment.
                if (jObject == null)
                {
                    // Not an object, check for a JSON array
                    var jsonArray = token as JArray;
                    if (jsonArray == null)
                    {
                        // Not an object or a JSON array. Unsupported at the moment. log and return.
                        _Logger.Trace("Token was not valid: {0} of {1} in {2}", token, segment, path);
                        // The path runs through a scalar, so the whole parameter is dropped and
                        // only traced.
                        return;
                    }

                    JToken arrayValue;
                    // Final segment, just set the value
                    if (isFinalSegment)
                        arrayValue = ConvertToTargetValue(value);
                    else
                    {
                        // Not final, so determine the next object
                        // Attempt to find an index, otherwise create a new
                        JObject arrayObject = null;
                        // Reuses the object already at this index. Anything else there, including
                        // null, is replaced by a new object.
                        if (segment.Index != null)
                        {
                            if (segment.Index < jsonArray.Count)
                                arrayObject = jsonArray[segment.Index.Value] as JObject;
                        }
                        if (arrayObject == null)
                            arrayObject = new JObject();
                        current = arrayObject;
                        arrayValue = arrayObject;
                    }
                    // A segment with no index targets element 0 of an existing array.
                    FillArrayToIndex(jsonArray, segment.Index.GetValueOrDefault(), arrayValue);
                    continue;
                }

                // Segment includes an index, but the returned token is not an array, so we can't add an index.
                if (segment.Index != null)
                {
                    // An indexed segment cannot address a plain object, so the parameter is
                    // dropped.
                    _Logger.Trace("Segment contains an index for a value that is not an array: {0} of {1} in {2}", token, segment, path);
                    return;
                }
                // Continue down the path
                current = jObject;
            }
        }

        /// <summary>
        /// Adds additional entries to the indicated JSON array to fill the array up to the indicated index.
        /// </summary>
        /// <param name="array">The array to append to.</param>
        /// <param name="finalIndex">The final index.</param>
        /// <param name="indexValue">The object to set.</param>
        private void FillArrayToIndex(JArray array, int finalIndex, JToken indexValue)
        {
            // Arrays are too big.
            if (finalIndex >= ArraySizeLimit)
                return;

            // Indexes at or past ArraySizeLimit were rejected above, which caps each array at that
            // many elements. Padding example: an array of count 1 with index 3 gets three nulls
            // added, then element 3 is set.
            var nullValue = JValue.CreateNull();
            for (var i = array.Count; i < finalIndex + 1; ++i)
                array.Add(nullValue);

            // Skips the assignment when the element already is this very token, as happens when an
            // existing object in the array is reused.
            if (array[finalIndex] != indexValue)
                array[finalIndex] = indexValue;
        }
        #endregion Private Methods

        #region Private Data Members
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        // Double check Newtonsoft documentation if you are modifying the JsonSerializer.
        private static readonly JsonSerializer _Serializer = new JsonSerializer {Converters = {new AFTimeConverter()}, Formatting = Newtonsoft.Json.Formatting.None};
        #endregion Private Data Members
    }
}
