/*
 * Extension helpers for read-only dictionary lookups with a default, predicate-based dictionary
 * removal, and AF analysis queries. The analysis helpers prefer settings from the analysis
 * template. The PI Point lookup reports exceptions through an out parameter instead of throwing.
 * The data-method check switches for good to comparing flag bits once the direct SDK call has
 * failed.
 */
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.PI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN
{
    internal static class ANExtensions
    {
        #region Dictionary and List extensions

        public static TValue GetValueOrDefault<TKey, TValue>(
            this IReadOnlyDictionary<TKey, TValue> dictionary,
            TKey key,
            TValue defaultValue)
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static TValue GetValueOrDefault<TKey, TValue>(
            this IReadOnlyDictionary<TKey, TValue> dictionary,
            TKey key)
        {
            return dictionary.GetValueOrDefault<TKey, TValue>(key, default(TValue));
        }

        /// <summary>
        /// Removes all elements that satisfy the given predicate
        /// </summary>
        public static void RemoveByPredicate<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Func<KeyValuePair<TKey, TValue>, bool> predicate)
        {
            // Keys are copied to a list first because removing entries while enumerating the
            // dictionary would invalidate the enumerator.
            var matchingKeys = dictionary.Where(predicate).Select(kvp => kvp.Key).ToList();
            foreach (var key in matchingKeys)
            {
                dictionary.Remove(key);
            }
        }

        #endregion

        #region Safe Functions

        public static AFAnalysisRule GetAnalysisRuleFromTemplateOrInstance(this AFAnalysis analysis)
        {
            return analysis.Template?.AnalysisRule ?? analysis.AnalysisRule;
        }

        public static AFTimeRule GetTimeRuleFromTemplateOrInstance(this AFAnalysis analysis)
        {
            // Uses the instance's own time rule when there is no template or the template does not
            // define the time rule.
            return analysis.Template != null && analysis.IsTimeRuleDefinedByTemplate
                        ? analysis.Template.TimeRule
                        : analysis.TimeRule;
        }

        /// <summary>
        /// Get the corresponding PI Point for the attribute.  Outputs the exception that occurred during processing
        /// </summary>
        public static PIPoint GetPiPointSafe(this IAFAttribute attribute, out Exception error)
        {
            try
            {
                // An input that is not an AFAttribute becomes null through the as cast, so reading
                // PIPoint throws and the exception is returned through error.
                PIPoint piPoint = (attribute as AFAttribute).PIPoint;

                var name = piPoint?.Name;

                error = null;
                return piPoint;
            }
            catch (Exception t)
            {
                error = t;
                return null;
            }
        }

        /// <summary>
        /// Shared by all calls. After one missing or inaccessible method failure, later calls go
        /// straight to the flag comparison.
        /// </summary>
        private static bool _tryOptimizedMethod = true;

        public static bool TryIsSupportedDataMethod(this AFAttribute attribute, AFDataMethods dataMethods)
        {
            if (attribute == null)
            {
                return false;
            }
            if (_tryOptimizedMethod)
            {
                try
                {
                    // May run into an exception:
                    //      will get MethodAccessException if open file vers of SDK
                    //      or MissingMethodException subclass if using unsigned SDK with old GAC version
                    return IsSupportedDataMethodUnsafe(attribute, dataMethods);
                }
                catch (MethodAccessException)
                {
                    _tryOptimizedMethod = false;
                }
                catch (MissingMethodException)
                {
                    _tryOptimizedMethod = false;
                }
            }

            // Every requested flag must be present. For example, asking for two methods when only
            // one is supported yields false.
            return (attribute.SupportedDataMethods & dataMethods) == dataMethods;
        }

        /// <summary>
        /// The SDK call sits in a separate method so that a missing member throws when this method
        /// is JIT-compiled, which happens inside the caller's try block.
        /// </summary>
        private static bool IsSupportedDataMethodUnsafe(AFAttribute attribute, AFDataMethods dataMethods)
        {
            return attribute.IsSupportedDataMethod(dataMethods);
        }

        #endregion
    }
}
