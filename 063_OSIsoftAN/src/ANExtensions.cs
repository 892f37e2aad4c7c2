/*
 * Wraps dictionary lookups and removal, picks template or instance rules for an analysis, and
 * reads an attribute's PI point or supported data methods so that SDK failures come back as null
 * or false rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;

namespace OSIsoft.AN
{
    internal static class ANExtensions
	{
		public static TValue GetValueOrDefault<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
		{
			if (!dictionary.TryGetValue(key, out TValue value))
			{
				return defaultValue;
			}

			return value;
		}

		public static TValue GetValueOrDefault<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key)
		{
			return GetValueOrDefault(dictionary, key, default(TValue));
		}

		/// <summary>
		/// Keys are copied to a list first, since removing entries while enumerating the dictionary
		/// would throw.
		/// </summary>
		public static void RemoveByPredicate<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Func<KeyValuePair<TKey, TValue>, bool> predicate) {
			foreach (var item in dictionary.Where(k => predicate(k)).Select(kvp => kvp.Key).ToList()){
                dictionary.Remove(item);
            }
        }
		public static AFAnalysisRule GetAnalysisRuleFromTemplateOrInstance(this AFAnalysis analysis)
		{
			// The template's rule wins only when the template exists and has one.
			return analysis.Template?.AnalysisRule ?? analysis.AnalysisRule;
		}
		public static OSIsoft.AF.Time.AFTimeRule GetTimeRuleFromTemplateOrInstance(this AFAnalysis analysis)
		{
			return (analysis.Template != null) && analysis.IsTimeRuleDefinedByTemplate ? analysis.Template.TimeRule : analysis.TimeRule;
		}

		public static OSIsoft.AF.PI.PIPoint SafeGetPIPoint(this AFAttribute attribute)
		{
			return attribute.GetPiPointSafe(out _);
		}

		public static OSIsoft.AF.PI.PIPoint GetPiPointSafe(this OSIsoft.AF.Asset.IAFAttribute attribute, out Exception error)
		{
			try
			{
				// A non-AFAttribute input makes the cast null, so the property access throws and
				// the exception is returned through error.
				var pt = (attribute as AFAttribute).PIPoint;
				var name = pt?.Name; //try getting something to force an exception through which can be trapped
				error = null;
				return pt;
			}
			catch (Exception ex)
			{
				error = ex;
				return null;
			}
		}
		/// <summary>
		/// Shared by all callers: after one failure of the SDK call, every later check uses the bit
		/// mask instead.
		/// </summary>
		private static bool _tryOptimizedMethod = true;
		public static bool TryIsSupportedDataMethod(this AFAttribute attribute, AFDataMethods dataMethods)
		{
			if (attribute == null) return false;
			if (_tryOptimizedMethod)
			{
				try
				{
					return IsSupportedDataMethodUnsafe(attribute, dataMethods);
				}
				catch (Exception ex) when (ex is MethodAccessException || ex is MissingMethodException)
				{
					_tryOptimizedMethod = false; // do not call the optimized method again...
				}
			}

			// Every requested flag must be set, so asking for two methods when only one is
			// supported gives false.
			return (attribute.SupportedDataMethods & dataMethods) == dataMethods;
		}

		private static bool IsSupportedDataMethodUnsafe(AFAttribute attribute, AFDataMethods dataMethods)
		{
			// Kept as a separate method so that a missing SDK member throws inside the try above
			// rather than when the caller is compiled.
			return attribute.IsSupportedDataMethod(dataMethods);
		}
	}
}
