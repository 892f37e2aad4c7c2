using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;

namespace OSIsoft.AN.UI
{
	internal static class ANAttributeHelper
	{
		public enum SortInputOption
		{
			Default,
			NewDotNetList,
		}

		/// <summary>
		/// Helper to filter an IEnumerable<IAFAttributeBase>
		/// </summary>
		/// <typeparam name="T">Expected to be either IAFAttribute or IAFAttributeTemplate</typeparam>
		public static IEnumerable<T> Filter<T>(IEnumerable<T> attrList, bool checkMissingMethodException = false) where T : AFObject, IAFAttribute
		{
			if (attrList == null)
			{
				return Enumerable.Empty<T>();
			}

			// Lazy: predicates run each time the result is enumerated, not here.
			return attrList.Where(attr => AttributeFilter<T>.ValidateAttribute(attr, checkMissingMethodException));
		}

		/// <summary>
		/// Helper to filter and sort an AFCollection of IAFAttributeBase
		/// </summary>
		/// <remarks>This one will not mutate the original collection. If you want to make sure you have a collection explicitly. 
		/// NewDotNetList is the preferred methodology since it never mutates the original list and is faster.</remarks>
		/// <typeparam name="T">Expected to be either IAFAttribute or IAFAttributeTemplate</typeparam>
		public static IEnumerable<T> FilterAndSort<T>(IEnumerable<T> attrList, SortInputOption sortInputOption = SortInputOption.NewDotNetList, bool checkMissingException = true) where T : AFObject, IAFAttribute
		{
			var filteredList = Filter(attrList, checkMissingException);

			// Both named options copy into a new list, so the caller's sequence is never
			// reordered.
			if (sortInputOption == SortInputOption.Default || sortInputOption == SortInputOption.NewDotNetList)
			{
				var newDotNetList = filteredList.ToList();
				newDotNetList.Sort(new AttributeComparer<T>());
				return newDotNetList;
			}

			(filteredList as List<T>).Sort(new AttributeComparer<T>());

			return filteredList;
		}

		/// <summary>
		/// Helper to filter and sort an AFCollection of IAFAttributeBase
		/// </summary>
		public static FilteredPassThroughAFNamedCollection<TIn, TOut> FilterAndSort<TIn, TOut>(IAFChangedEvent targetObject, AFNamedCollection<TIn> afAttrList, Func<TIn, TOut> createWrapperForAfObject, bool checkMissingException = true) where TIn : AFObject, IAFAttribute where TOut : class, IAFNamedObject
		{
			if (afAttrList == null)
			{
				throw new ArgumentNullException("afAttrList");
			}

			// Sort
			((IAFList)afAttrList).Sort(GetAttributeComparer<TIn>());

			// With a null target the wrapper is built without a source to monitor.
			return FilterAFNamedCollection(afAttrList, targetObject, createWrapperForAfObject, checkMissingException);
		}

		/// <summary>
		/// Helper method to use a predicate, dumb predicate, to test if an attribute should be included in an expression
		/// </summary>
		public static bool IsIncludedForProcessing(IAFAttribute attributeOrTemplate, bool checkMissingMethodException = true)
		{
			// A null attribute is never included for processing
			if (attributeOrTemplate == null || !(attributeOrTemplate is AFObject))
			{
				return false;
			}

			// make sure the incoming type is supported
			if (attributeOrTemplate is AFAttribute)
			{
				// Anything that is an AFObject but not an AFAttribute is cast as a template; a
				// cast that yields null reaches the predicates as null.
				return AttributeFilter<AFAttribute>.ValidateAttribute(attributeOrTemplate as AFAttribute, checkMissingMethodException);
			}

			return AttributeFilter<AFAttributeTemplate>.ValidateAttribute(attributeOrTemplate as AFAttributeTemplate, checkMissingMethodException);
		}

		private class AttributeComparer<T> : IComparer<T> where T : AFObject, IAFAttribute
		{
			public int Compare(T x, T y)
			{
				return _comparer.Compare(x, y);
			}

			IComparer _comparer = GetAttributeComparer<T>();
		}

		private static FilteredPassThroughAFNamedCollection<TIn, TOut> FilterAFNamedCollection<TIn, TOut>(AFNamedCollection<TIn> collection, IAFChangedEvent sourceToMonitor, Func<TIn, TOut> createFromAFObject, bool exceptionChecking) where TIn : AFObject, IAFAttribute where TOut : class, IAFNamedObject
		{
			if (sourceToMonitor != null)
			{
				return new FilteredPassThroughAFNamedCollection<TIn, TOut>(
					collection,
					createFromAFObject,
					ANAttributeHelper.AttributeFilter<TIn>.ValidateAttribute,
					exceptionChecking,
					sourceToMonitor);
			}

			return new FilteredPassThroughAFNamedCollection<TIn, TOut>(
					collection,
					createFromAFObject,
					ANAttributeHelper.AttributeFilter<TIn>.ValidateAttribute,
					exceptionChecking);
		}

		private const string PathRelativeElementWithAttributeSeparator = @".\Elements[.]|";

		private const char CharPathAttributeSeparator = '|';

		/// <summary>
		/// Gets if the string is a reference to an AFAttribute.
		/// </summary>
		/// <returns>false if it's not a reference</returns>
		public static bool TryGetReferencedAttributePath(string path, out string name)
		{
			name = string.Empty;

			// Only a value quoted at both ends is unquoted; Trim also strips any repeated quotes
			// at either end.
			if (path.StartsWith("\"") && path.EndsWith("\""))
			{
				path = path.Trim('"');
			}

			//starts from the root
			if (!path.StartsWith("."))
			{
				// A path without a leading dot is made relative, so "\Elements[.]|X" is matched as
				// ".\Elements[.]|X".
				path = path.Insert(0, ".");
			}

			// looking for this kind of namespace: .\Elements[.]|Attribute
			if (path.StartsWith(PathRelativeElementWithAttributeSeparator, StringComparison.OrdinalIgnoreCase))
			{
				// Takes everything after the first '|', and anything after a ';' is then dropped:
				// ".\Elements[.]|Temp;x" yields "Temp".
				name = path.Substring(path.IndexOf(CharPathAttributeSeparator) + 1);
				name = name.Contains(';') ? name.Split(';').FirstOrDefault() : name;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Given simply a name, get the configured string from the name
		/// </summary>
		public static string GetReferencedAttributeConfigString(string assetAttributeName)
		{
			return PathRelativeElementWithAttributeSeparator + assetAttributeName;
		}

		private static IComparer GetAttributeComparer<T>() where T : AFObject, IAFAttribute
		{
			IComparer comparer;

			// True only when T is AFAttribute or a base of it; AFAttributeTemplate gets the
			// template comparer.
			if (typeof(T).IsAssignableFrom(typeof(AFAttribute)))
			{
				comparer = AFHelper.GetNumericComparer(AFIdentity.Attribute);
			}
			else
			{
				comparer = AFHelper.GetNumericComparer(AFIdentity.AttributeTemplate);
			}

			return comparer;
		}

		/// <summary>
		/// Helper to filter IAFAttribute and IAFAttributeTemplate generically 
		/// </summary>
		/// <description>
		/// This class will provide a base filter for all Attribute and Templates,
		/// as well as provide specific attribute related filtering
		/// </description>
		private static class AttributeFilter<T> where T : AFObject, IAFAttribute
		{
			/// <summary>
			/// Only these common predicates are applied; an attribute passes when none returns
			/// false.
			/// </summary>
			private static readonly Func<IAFAttribute, bool>[] CommonPredicateItems = new Func<IAFAttribute, bool>[]
			{
				(attr) => !attr.IsExcluded // excluded?
			};

			private static readonly Func<AFAttribute, bool>[] AttributeSpecificPredicateItems = new Func<IAFAttribute, bool>[]
			{ /* empty set */};

			private static readonly Func<AFAttributeTemplate, bool>[] TemplateSpecificPredicateItems = new Func<IAFAttribute, bool>[]
			{ /* empty set */};

			/// <summary>
			/// Validate an attribute against a list of predicates, optionally checking if there is
			/// an missing method exception on the AFSDK side.
			/// </summary>
			public static bool ValidateAttribute(T attr, bool checkMissingMethodException)
			{
				// An empty predicate list accepts every attribute.
				return ValidateUsingPredicates(attr, CommonPredicateItems, checkMissingMethodException);
			}

			/// <summary>
			/// Helper to get the specific filter based on the type. 
			/// </summary>
			private static Func<T, bool>[] GetSpecificFilters()
			{
				if (typeof(T).IsAssignableFrom(typeof(AFAttribute)))
				{
					return (Func<T, bool>[])(object)AttributeSpecificPredicateItems;
				}

				return (Func<T, bool>[])(object)TemplateSpecificPredicateItems;
			}

			private static bool ValidateUsingPredicates(T attr, Func<T, bool>[] predicateList, bool checkMissingExceptionChecking)
			{
				foreach (var predicate in predicateList)
				{
					var result = !checkMissingExceptionChecking ? predicate(attr) : RunPredicateWithMissingExceptionChecking(attr, predicate);

					if (!result)
					{
						return false;
					}
				}

				return true;
			}

			private static bool RunPredicateWithMissingExceptionChecking(T attr, Func<T, bool> predicate)
			{
				// Starts true so a predicate that throws MissingMethodException counts as passed.
				var returnResult = true;

				try
				{
					returnResult = predicate(attr);
				}
				catch (MissingMethodException)
				{
					// some methods won't exist on older versions, treat the predicate as passed
				}

				return returnResult;
			}
		}
	}
}
