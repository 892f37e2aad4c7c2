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
        /// <summary>
        /// Relative path prefix that marks an attribute of the current element; the attribute name
        /// follows the final separator.
        /// </summary>
        private const string PathRelativeElementWithAttributeSeparator = ".\\Elements[.]|";
        private const char CharPathAttributeSeparator = '|';

        /// <summary>
        /// NewDotNetList sorts a fresh copy; Default sorts the filtered sequence in place when it is
        /// already a List&lt;T&gt;, and otherwise sorts a list made from it.
        /// </summary>
        internal enum SortInputOption
        {
            Default,
            NewDotNetList
        }

        #region Public Methods

        /// <summary>
        /// Returns a filtered ienumerable
        /// </summary>
        public static IEnumerable<T> Filter<T>(IEnumerable<T> attrList, bool checkMissingMethodException = false) where T : AFObject, IAFAttribute
        {
            if (attrList == null)
            {
                return Enumerable.Empty<T>();
            }

            return attrList.Where(attr => AttributeFilter<T>.ValidateAttribute(attr, checkMissingMethodException));
        }

        /// <summary>
        /// Returns a filtered and sorted IEnumerable
        /// </summary>
        public static IEnumerable<T> FilterAndSort<T>(IEnumerable<T> attrList, SortInputOption sortInputOption = SortInputOption.NewDotNetList, bool checkMissingException = true) where T : AFObject, IAFAttribute
        {
            var output = Filter(attrList, checkMissingException);

            if (sortInputOption == SortInputOption.NewDotNetList)
            {
                var sortedList = output.ToList();
                var comparer = new AttributeComparer<T>();
                sortedList.Sort(comparer);
                return sortedList;
            }

            // Filter returns a lazy Where sequence, so it is turned into a list when it is not
            // already one before the Sort call.
            var sortedAFList = output as List<T> ?? output.ToList();
            sortedAFList.Sort(new AttributeComparer<T>());

            return sortedAFList;
        }

        /// <summary>
        /// Returns a filtered and sorted collection
        /// </summary>
        public static FilteredPassThroughAFNamedCollection<TIn, TOut> FilterAndSort<TIn, TOut>(IAFChangedEvent targetObject, AFNamedCollection<TIn> afAttrList, Func<TIn, TOut> createWrapperForAfObject, bool checkMissingException = true) where TIn : AFObject, IAFAttribute where TOut : class, IAFNamedObject
        {
            if (afAttrList == null)
            {
                throw new ArgumentNullException(nameof(afAttrList));
            }

            afAttrList.Sort(new AttributeComparer<TIn>());
            return FilterAFNamedCollection(afAttrList, targetObject, createWrapperForAfObject, checkMissingException);
        }

        /// <summary>
        /// Determines if the attribute or template is included for processing
        /// </summary>
        public static bool IsIncludedForProcessing(IAFAttribute attributeOrTemplate, bool checkMissingMethodException = true)
        {
            // Null input, or an IAFAttribute that is not an AFObject, counts as not included.
            if (attributeOrTemplate == null || !(attributeOrTemplate is AFObject))
            {
                return false;
            }

            if (attributeOrTemplate is AFAttribute)
            {
                return AttributeFilter<AFAttribute>.ValidateAttribute(attributeOrTemplate as AFAttribute, checkMissingMethodException);
            }
            // Anything that is not an AFAttribute is treated as an attribute template; the cast
            // gives null for other types.
            return AttributeFilter<AFAttributeTemplate>.ValidateAttribute(attributeOrTemplate as AFAttributeTemplate, checkMissingMethodException);
        }

        /// <summary>
        /// Determines whether the given path is an asset referenced string and if it is, then it assigns the referenced attribute name to the out parameter. Note: It splits the name by a ';' because the referenced attribute name could either be the template attribute name, or the default PATP in case we don't find the attribute template with that name.
        /// </summary>
        public static bool TryGetReferencedAttributePath(string path, out string name)
        {
            name = string.Empty;

            if (path.StartsWith("\"") && path.EndsWith("\""))
            {
                path = path.Trim('"');
            }
            if (!path.StartsWith("."))
            {
                path = path.Insert(0, ".");
            }
            if (path.StartsWith(PathRelativeElementWithAttributeSeparator, StringComparison.OrdinalIgnoreCase))
            {
                // Takes the text after the first '|', so any further '|' characters stay in the
                // name.
                name = path.Substring(path.IndexOf(CharPathAttributeSeparator) + 1);
                // Keeps only the part before the first ';', so "Flow;Default" gives "Flow".
                name = name.Contains(';') ? name.Split(';').FirstOrDefault() : name;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets attribute name as referenced string attributable to current element
        /// </summary>
        public static string GetReferencedAttributeConfigString(string assetAttributeName)
        {
            // The inverse of TryGetReferencedAttributePath: "Flow" becomes ".\Elements[.]|Flow".
            return PathRelativeElementWithAttributeSeparator + assetAttributeName;
        }

        #endregion Public Methods 

        #region Private Methods

        /// <summary>
        /// Filters an afnamedcollection of a certain type using the attribute template filter and returns a collection of the wrapper type
        /// </summary>
        private static FilteredPassThroughAFNamedCollection<TIn, TOut> FilterAFNamedCollection<TIn, TOut>(AFNamedCollection<TIn> collection, IAFChangedEvent sourceToMonitor, Func<TIn, TOut> createFromAFObject, bool exceptionChecking) where TIn : AFObject, IAFAttribute where TOut : class, IAFNamedObject
        {
            // When there is a source to monitor, it is passed so the wrapper can track changes to
            // it.
            return sourceToMonitor != null
                ? new FilteredPassThroughAFNamedCollection<TIn, TOut>(collection, createFromAFObject, AttributeFilter<TIn>.ValidateAttribute, exceptionChecking, sourceToMonitor)
                : new FilteredPassThroughAFNamedCollection<TIn, TOut>(collection, createFromAFObject, AttributeFilter<TIn>.ValidateAttribute, exceptionChecking);
        }

        /// <summary>
        /// Gets the attribute comparer, one for attributes and another one for attribute templates.
        /// </summary>
        private static IComparer GetAttributeComparer<T>() where T : AFObject, IAFAttribute
        {
            IComparer comparer;
            // Chooses the comparer by whether T can hold an AFAttribute; every other T gets the
            // attribute template comparer.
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

        #endregion Private Methods 

        /// <summary>
        /// One static instance exists per T. Only the common predicates are applied; an attribute
        /// passes when every predicate returns true, and an empty predicate list passes everything.
        /// </summary>
        private static class AttributeFilter<T> where T : AFObject, IAFAttribute
        {
            private static readonly Func<IAFAttribute, bool>[] CommonPredicateItems =
            {
                attr => attr.IsExcluded == false
            };

            private static readonly Func<AFAttribute, bool>[] AttributeSpecificPredicateItems = new Func<IAFAttribute, bool>[0];

            private static readonly Func<AFAttributeTemplate, bool>[] TemplateSpecificPredicateItems = new Func<IAFAttribute, bool>[0];

            public static bool ValidateAttribute(T attr, bool checkMissingMethodException)
            {
                return ValidateUsingPredicates(attr, CommonPredicateItems, checkMissingMethodException);
            }

            private static Func<T, bool>[] GetSpecificFilters()
            {
                if (typeof(T).IsAssignableFrom(typeof(AFAttribute)))
                {
                    return AttributeSpecificPredicateItems as Func<T, bool>[];
                }
                return TemplateSpecificPredicateItems as Func<T, bool>[];
            }

            /// <summary>
            /// Returns false at the first failing predicate, so later predicates are not evaluated.
            /// </summary>
            private static bool ValidateUsingPredicates(T attr, Func<T, bool>[] predicateList, bool checkMissingExceptionChecking)
            {
                bool retVal;
                foreach (var predicate in predicateList)
                {
                    if (checkMissingExceptionChecking)
                    {
                        retVal = RunPredicateWithMissingExceptionChecking(attr, predicate);
                    }
                    else
                    {
                        retVal = predicate(attr);
                    }

                    if (retVal == false)
                    {
                        return false;
                    }
                }

                return true;
            }

            private static bool RunPredicateWithMissingExceptionChecking(T attr, Func<T, bool> predicate)
            {
                bool result = true;
                try
                {
                    result = predicate(attr);
                }
                catch (MissingMethodException)
                {
                    // A member missing for this kind of attribute counts as passing the filter.
                }
                return result;
            }
        }

        /// <summary>
        /// Adapts the non-generic AF numeric comparer to IComparer&lt;T&gt; so List&lt;T&gt;.Sort
        /// can use it.
        /// </summary>
        private class AttributeComparer<T> : IComparer<T> where T : AFObject, IAFAttribute
        {
            IComparer _comparer = GetAttributeComparer<T>();

            public int Compare(T x, T y)
            {
                return _comparer.Compare(x, y);
            }
        }
    }
}
