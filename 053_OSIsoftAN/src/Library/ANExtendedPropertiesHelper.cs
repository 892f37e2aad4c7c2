/*
 * Reads and writes a boolean auto-recalculation flag stored under one key in the extended
 * properties of an analysis or of an analysis template. When an analysis has a template, both its
 * getter and its setter work on the template's properties instead of the analysis's own. Enabling
 * stores true under the key, and disabling removes the key. All reads go through the private
 * dictionary reader, which turns a missing key, a null dictionary or a non-bool value into false.
 */
using System.Collections.Generic;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AN.Library
{
    internal static class ANExtendedPropertiesHelper
    {
        internal static readonly string AutoRecalculationKey = "AutoRecalculationEnabled";
        /// <summary>
        /// Returned whenever the key is absent, the dictionary is null, or the stored value is not
        /// a bool.
        /// </summary>
        private static readonly bool DefaultIsAutoRecalculationEnabled = false;
        
        public static bool GetAutoRecalculationSetting(this AFAnalysis analysis)
        {
            //If the analysis is based on a template then use that instead
            if (analysis.Template != null)
                return GetAutoRecalculationSetting(analysis.Template);

            return GetAutoRecalculationSetting(analysis.ExtendedProperties);
        }

        public static bool GetAutoRecalculationSetting(this AFAnalysisTemplate analysisTemplate)
        {
            return GetAutoRecalculationSetting(analysisTemplate.ExtendedProperties);
        }


        public static void SetAutoRecalculationSetting(this AFAnalysis analysis, bool isEnabled)
        {
            // Choosing the template's properties here matches the getter, so a value set through
            // an analysis reads back the same way.
            var properties = analysis.Template != null ? analysis.Template.ExtendedProperties : analysis.ExtendedProperties;
            // Any exception thrown while updating the properties is caught and discarded, so the
            // caller is not told whether the change took effect.
            try
            {
                if (isEnabled)
                {
                    properties[AutoRecalculationKey] = isEnabled;
                }
                else
                {
                    // Removing the key instead of storing false leaves it absent, and the reader
                    // then falls back to the default of false.
                    properties.Remove(AutoRecalculationKey);
                }
            }
            catch
            {
            }
        }

        public static void SetAutoRecalculationSetting(this AFAnalysisTemplate analysisTemplate, bool isEnabled)
        {
            try
            {
                if (isEnabled)
                {
                    analysisTemplate.ExtendedProperties[AutoRecalculationKey] = isEnabled;
                }
                else
                {
                    analysisTemplate.ExtendedProperties.Remove(AutoRecalculationKey);
                }
            }
            catch
            {
            }
        }

        private static bool GetAutoRecalculationSetting(IDictionary<string, object> properties)
        {
            object value = null;
            if (properties != null && properties.TryGetValue(AutoRecalculationKey, out value))
            {
                // A value of another type, such as the string "true", is not converted and yields
                // the default.
                if (value is bool)
                {
                    return (bool)value;
                }
            }
            return DefaultIsAutoRecalculationEnabled;
        }
    }
}
