/*
 * Gives typed access to WPF styles and other objects kept in one XAML resource dictionary inside
 * the assembly named by resourceURI. Nearly every static property hands LoadObject a key, either a
 * string or a Type, and casts the result to the type it expects. LoadObject takes a lock and calls
 * LoadDictionary, which keeps one dictionary in static fields shared by all callers and rebuilds
 * it whenever the calling managed thread differs from the one that built it. SafeLoadObject and
 * the two-argument LoadObject skip that cache and lock, and parse a fresh dictionary from a URI on
 * every call.
 */
#region Namespace imports

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

#endregion Namespace imports

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Provides access to the resources used in the symbols.
    /// </summary>
    internal class SymbolResources
    {
        /// <summary>
        /// Relative URI of the XAML dictionary, used by LoadDictionary for the cached copy and by
        /// SafeLoadObject for a fresh copy on each call.
        /// </summary>
        protected const string resourceURI = @"/OSIsoft.PISymbols.SymbolsLite;component/Themes/Generic.xaml";

        /// <summary>
        /// Loads the default resource dictionary.
        /// </summary>
        /// <returns>False if the default resource dictionary could not be loaded, True otherwise.</returns>
        protected static bool LoadDictionary()
        {
            // Takes no lock itself, so it relies on being called from LoadObject while accessLock
            // is held, because it reads and writes the shared static fields.
            try
            {
                // Rebuilds when nothing is cached or the cache was built on another thread. For
                // example, thread 5 loads and then thread 9 asks, so the ids differ, a new
                // dictionary replaces thread 5's, and thread 5's next request rebuilds again;
                // callers that alternate between threads pay a full load each time.
                if (resourceDictionary == null || ownerThreadId != System.Threading.Thread.CurrentThread.ManagedThreadId)
                {
                    Uri uri = new Uri(resourceURI, UriKind.RelativeOrAbsolute);

                    // The owner id and an empty dictionary are stored before Source is set, so a
                    // throwing load leaves them half-set until the catch below clears them.
                    ownerThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
                    resourceDictionary = new ResourceDictionary();
                    // Assigning Source is the step that loads and parses the XAML, so a missing or
                    // malformed resource throws here, not earlier.
                    resourceDictionary.Source = uri;
                    return true;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
                // Clearing both fields makes the test above true on the next call, so every later
                // request tries the load again and no empty dictionary is ever used.
                resourceDictionary = null;
                ownerThreadId = 0;
            }

            // Reached only after an exception; LoadObject turns this into a null result.
            return false;
        }

        ///************ BEGIN RequestStyle

        #region Template Styles

        public static Style HorizontalFullTimeScale
        {
            get
            {
                // Keyed by the Type object instead of a string, so it finds the style registered
                // with that type as its key (an implicit style) and not a named entry.
                return LoadObject<Style>(typeof(UtcSecondScale));
            }
        }

        public static Style VerticalValueScale
        {
            get
            {
                // Also a type key, for ValueScale; the other scale styles below use string keys.
                return LoadObject<Style>(typeof(ValueScale));
            }
        }

        public static Style HorizontalPartialTimeScale
        {
            get
            {
                // From here on each getter is a plain string-key lookup through the cached
                // dictionary, so each read takes the lock and may trigger a reload if made on a
                // new thread.
                return LoadObject<Style>("HorizontalPartialTimeScale");
            }
        }

        public static Style VerticalFullTimeScale
        {
            get
            {
                return LoadObject<Style>("VerticalFullTimeScale");
            }
        }

        public static Style VerticalPartialTimeScale
        {
            get
            {
                return LoadObject<Style>("VerticalPartialTimeScale");
            }
        }

        public static Style VerticalRelativeTimeScale
        {
            get
            {
                return LoadObject<Style>("VerticalRelativeTimeScale");
            }
        }

        public static Style HorizontalRelativeTimeScale
        {
            get
            {
                return LoadObject<Style>("HorizontalRelativeTimeScale");
            }
        }

        public static Style HorizontalValueScale
        {
            get
            {
                return LoadObject<Style>("HorizontalValueScale");
            }
        }

        public static Style VerticalValueScaleMinMaxOnly
        {
            get
            {
                return LoadObject<Style>("VerticalValueScaleMinMaxOnly");
            }
        }

        #endregion Template Styles
        ///************ END RequestStyle

        ///************ BEGIN RequestType

        #region Trend Template Styles

        #endregion Trend Template Styles

        #region Repsonse Template Styles

        #endregion Response Template Styles

        #region Timebar template Styles

        #endregion Timebar template Styles

        #region Style Collections

        public static UtcSecondIntervalRuleCollection DefaultUtcSecondIntervalRuleCollection
        {
            get
            {
                // The object is cast to the rule collection type, so an entry of another type
                // under this key throws InvalidCastException from LoadObject.
                return LoadObject<UtcSecondIntervalRuleCollection>("DefaultUtcSecondIntervalRuleCollection");
            }
        }

        public static MinorIntervalFormatRules DefaultMinorIntervalFormatRules
        {
            get
            {
                return LoadObject<MinorIntervalFormatRules>("DefaultMinorIntervalFormatRules");
            }
        }

        public static Style TraceLineSegmentStyle
        {
            get
            {
                return LoadObject<Style>("TraceLineSegmentStyle");
            }
        }

        public static Style AreaSegmentStyle
        {
            get
            {
                return LoadObject<Style>("AreaSegmentStyle");
            }
        }
        
        public static Style DefaultSegmentStyle
        {
            get
            {
                return LoadObject<Style>("DefaultSegmentStyle");
            }
        }

        public static Style DefaultAnalysisSegmentStyle
        {
            get
            {
                // Uses the key "AnalysisSegmentStyle", the same key as the AnalysisSegmentStyle
                // property further down, so both return the same dictionary entry.
                return LoadObject<Style>("AnalysisSegmentStyle");
            }
        }

        public static StylePalette DefaultAnalysisStylePalette
                {
            get
                    {
                // Palettes share the same cached dictionary as the styles, so a palette and a
                // style read on the same thread come from one loaded copy.
                return LoadObject<StylePalette>("DefaultAnalysisStylePalette");
                    }
                    }

        public static StylePalette DefaultStylePalette
                    {
            get
                        {
                return LoadObject<StylePalette>("DefaultStylePalette");
                        }
                    }

        public static Style LoadMarkerByName(string name)
                    {
            // Builds the key by suffix, e.g. "Circle_Filled" gives "Circle_Filled_MarkerStyle",
            // the same entry as the Circle_Filled_MarkerStyle property; a null name concatenates
            // to just "_MarkerStyle".
            return LoadObject<Style>(name + "_MarkerStyle");
                    }

        #endregion Style Collections

        #region Indicator Template Styles

        public static Style VerticalTrendTimeUp
                    {
            get
                    {
                // The up and down variants are separate string keys; neither is derived from the
                // other.
                return LoadObject<Style>("VerticalTrendTimeUp");
                    }
                }

        public static Style VerticalTrendTimeDown
                {
            get
                    {
                return LoadObject<Style>("VerticalTrendTimeDown");
                    }
                }

        #endregion Indicator Template Styles

        #region Trend Template Styles

        public static Style HorizontalTrend
        {
            get
            {
                // Same Type key as DefaultTrend, so HorizontalTrend and DefaultTrend return the
                // identical entry.
                return LoadObject<Style>(typeof(Trend));
            }
        }
        
        public static Style DefaultTrend
        {
            get
            {
                return LoadObject<Style>(typeof(Trend));
            }
        }

        #endregion Trend Template Styles

        #region RadialGauge Template Styles

        public static Style RadialGauge
        {
            get
            {
                // String key, unlike the Trend styles, so this style must carry an explicit x:Key
                // of "RadialGauge" in the dictionary.
                return LoadObject<Style>("RadialGauge");
            }
        }
        
        public static Style ValueContent
        {
            get
            {
                return LoadObject<Style>("ValueContent");
            }
        }

        #endregion RadialGauge Template Styles

        #region Bar Template Styles

        public static Style VerticalBar
        {
            get
            {
                return LoadObject<Style>("VerticalBar");
            }
        }
        
        public static Style HorizontalBar
        {
            get
            {
                return LoadObject<Style>("HorizontalBar");
            }
        }

        #endregion Bar Template Styles

        #region Linear Template Styles

        public static Style VerticalLinear
        {
            get
            {
                return LoadObject<Style>("VerticalLinear");
            }
        }

        public static Style HorizontalLinear
        {
            get
            {
                return LoadObject<Style>("HorizontalLinear");
            }
        }

        #endregion Linear Template Styles

        #region Color Resources

        public static ColorsCollection DefaultColorsCollection
        {
            get
            {
                // Returned as ColorsCollection, so the entry under this key must be that class or
                // a subclass, or the cast in LoadObject throws.
                return LoadObject<ColorsCollection>("DefaultColorsCollection");
            }
        }
        
        #endregion Color Resources

        #region Marker Template Styles

        #region Filled Circle
        
        /// <summary>
        /// Each marker property is the fixed-key counterpart of LoadMarkerByName with the shape
        /// name already joined to "_MarkerStyle".
        /// </summary>
        public static Style Circle_Filled_MarkerStyle
        {
            get
            {
                return LoadObject<Style>("Circle_Filled_MarkerStyle");
            }
        }
        
        #endregion Filled Circle

        #region Hollow Circle
        
        public static Style Circle_Hollow_MarkerStyle
        {
            get
            {
                return LoadObject<Style>("Circle_Hollow_MarkerStyle");
            }
        }
        
        #endregion Hollow Circle

        #region Filled Diamond
        
        public static Style Diamond_Filled_MarkerStyle
        {
            get
            {
                return LoadObject<Style>("Diamond_Filled_MarkerStyle");
            }
        }
        
        #endregion Filled Diamond

        #region Hollow Diamond
        
        public static Style Diamond_Hollow_MarkerStyle
        {
            get
            {
                return LoadObject<Style>("Diamond_Hollow_MarkerStyle");
            }
        }
        
        #endregion Hollow Diamond

        #region Filled Square
        
        public static Style Square_Filled_MarkerStyle
        {
            get
            {
                return LoadObject<Style>("Square_Filled_MarkerStyle");
            }
        }
        
        #endregion Filled Square

        #region Hollow Square
        
        public static Style Square_Hollow_MarkerStyle
        {
            get
            {
                return LoadObject<Style>("Square_Hollow_MarkerStyle");
            }
        }
        
        #endregion Hollow Square

        #region Filled Triangle
        
        public static Style Triangle_Filled_MarkerStyle
        {
            get
            {
                return LoadObject<Style>("Triangle_Filled_MarkerStyle");
            }
        }
        
        #endregion Filled Triangle

        #region Hollow Triangle
        
        public static Style Triangle_Hollow_MarkerStyle
        {
            get
            {
                return LoadObject<Style>("Triangle_Hollow_MarkerStyle");
            }
        }
        
        #endregion Hollow Triangle

        #region Cross
        
        public static Style Cross_MarkerStyle
        {
            get
            {
                return LoadObject<Style>("Cross_MarkerStyle");
            }
        }        
        
        #endregion Cross

        #region X
        
        public static Style X_MarkerStyle
        {
            get
            {
                return LoadObject<Style>("X_MarkerStyle");
            }
        }
        
        #endregion X

        #region Star
        
        public static Style Star_MarkerStyle
        {
            get
            {
                return LoadObject<Style>("Star_MarkerStyle");
            }
        }
        
        #endregion Star

        #region Inverted Filled Triangle
        
        public static Style InvertedTriangle_Filled_MarkerStyle
        {
            get
            {
                return LoadObject<Style>("InvertedTriangle_Filled_MarkerStyle");
            }
        }
        
        #endregion Inverted Filled Triangle

        #region Inverted Hollow Triangle
        
        public static Style InvertedTriangle_Hollow_MarkerStyle
        {
            get
            {
                return LoadObject<Style>("InvertedTriangle_Hollow_MarkerStyle");
            }
        }
        
        #endregion Inverted Hollow Triangle

        #region Error
        
        public static Style Error_MarkerStyle
        {
            get
            {
                // Follows the same naming pattern, so LoadMarkerByName("Error") reaches this entry
                // as well.
                return LoadObject<Style>("Error_MarkerStyle");
            }
        }
        
        #endregion Error

        #region Hourglass_Filled
        
        public static Style Hourglass_Filled_MarkerStyle
        {
                get
                {
                return LoadObject<Style>("Hourglass_Filled_MarkerStyle");
                }
        }
        
        #endregion Hourglass_Filled

        #region Hourglass_Hollow
        
        public static Style Hourglass_Hollow_MarkerStyle
        {
                get
                {
                // Like the other markers, returns null when the key is absent or the dictionary
                // failed to load.
                return LoadObject<Style>("Hourglass_Hollow_MarkerStyle");
                }
        }
        
        #endregion Hourglass_Hollow

        #endregion Marker Template Styles

#region Timeplot Template Styles


        public static Style TraceLegendItem
        {
            get
                {
                // The legend and description styles use separate keys for items and for their list
                // boxes.
                return LoadObject<Style>("TraceLegendItem");
                }
            }

        public static Style TraceDescriptionItem
        {
            get
            {
                return LoadObject<Style>("TraceDescriptionItem");
            }
        }

        public static Style TraceLegendListBox
        {
            get
            {
                return LoadObject<Style>("TraceLegendListBox");
            }
        }

        public static Style TraceDescriptionListBox
        {
            get
            {
                return LoadObject<Style>("TraceDescriptionListBox");
            }
        }

#endregion Timeplot Template Styles

        ///************ END RequestType

        ///************ BEGIN PlotType

        #region Xy Template Styles

        public static Style XYPlotHorizontal
        {
            get
            {
                // String-key lookup through the same cached, thread-checked dictionary as every
                // other property.
                return LoadObject<Style>("XYPlotHorizontal");
            }
        }
        
        #endregion Xy Template Styles

        #region Column Template Styles

        #endregion Column Template Styles

        #region Analysis Template Styles

        public static Style MarkerAreaStyle
        {
            get
            {
                // Like every getter, it returns whatever the dictionary holds under the key at the
                // time of the call.
                return LoadObject<Style>("MarkerAreaStyle");
            }
        }
        public static Style AnalysisSegmentStyle
        {
            get
            {
                return LoadObject<Style>("AnalysisSegmentStyle");
            }
        }
        
        #endregion Analysis Template Styles

        ///************ END PlotType

        #region Violation Template Styles

        #endregion Violation Template Styles

        #region Static LoadObject Methods

        /// <summary>
        /// Loads the appropriate type out of the symbol resources dictionary.
        /// </summary>
        /// <typeparam name="t">Type of the object to load from the symbol resources dictionary.</typeparam>
        /// <param name="key">String key for the symbol resources dictionary.</param>
        /// <returns></returns>
        protected static t LoadObject<t> (object key) where t : class
        {
            // The lock makes the owner-thread check, any rebuild and the lookup one step, so two
            // threads cannot interleave writes to resourceDictionary and ownerThreadId.
            lock (accessLock)
            {
                // False only when loading threw; the method then falls through to return null.
                if (LoadDictionary ())
                {
                    // The WPF ResourceDictionary indexer yields null for a missing key, so an
                    // absent entry gives null; an entry of the wrong type throws
                    // InvalidCastException, and the lock is released as the exception leaves.
                    return (t) resourceDictionary[GetLookupKey (key)];
                }
            }
            // Reached only when the dictionary could not be loaded.
            return null;
        }

        /// <summary>
        /// Returns the key used to look up a resource in a resource dictionary,
        /// which is the key itself.
        /// </summary>
        /// <param name="key">Value used to look for a resource.</param>
        /// <returns></returns>
        private static object GetLookupKey (object key)
        {
            // Returns the key unchanged; both LoadObject overloads pass their keys through here,
            // so each one looks keys up the same way.
            return key;
        }

        /// <summary>
        /// Loads the appropriate type out of the symbol resources dictionary.
        /// </summary>
        /// <typeparam name="t">Type of the object to load from the symbol resources dictionary.</typeparam>
        /// <param name="key">String key for the symbol resources dictionary.</param>
        /// <returns></returns>
        public static t LoadObject<t> (object key, string uri) where t : class
        {
            // Builds a new dictionary on every call, with no cache and no lock, so each call
            // parses the XAML again on the calling thread.
            ResourceDictionary document = new ResourceDictionary ();
            // Unlike LoadDictionary, nothing catches a failed load here, so a bad URI or malformed
            // XAML reaches the caller as an exception and not as null.
            document.Source = new Uri (uri, UriKind.RelativeOrAbsolute);
            // Same lookup rule as the cached path: null for a missing key, InvalidCastException
            // for a wrong type.
            return (t) document [GetLookupKey (key)];
        }

        /// <summary>
        /// Loads the appropriate type out of the symbol resources dictionary.
        /// </summary>
        /// <typeparam name="t">Type of the object to load from the symbol resources dictionary.</typeparam>
        /// <param name="key">String key for the symbol resources dictionary.</param>
        /// <returns></returns>
        public static t SafeLoadObject<t>(object key) where t : class
        {
            // Reads from the same resourceURI as the cache but ignores the cached copy and its
            // owner thread, so the returned object always comes from a dictionary built on the
            // calling thread, at the cost of a full load per call.
            return LoadObject<t>( key, resourceURI);
        }

        #endregion Static LoadObject Methods

        #region Static Class Members

        /// <summary>
        /// Managed id of the thread that built resourceDictionary; 0 together with a null
        /// dictionary means nothing is loaded.
        /// </summary>
        protected static int ownerThreadId = 0;
        /// <summary>
        /// Shared cached dictionary, replaced whenever another thread asks; read and written only
        /// under accessLock through LoadObject.
        /// </summary>
        protected static ResourceDictionary resourceDictionary = null;
        /// <summary>
        /// Guards the two fields above for the cached LoadObject path; the URI-based overload does
        /// not use it.
        /// </summary>
        private static object accessLock = new object();

        #endregion Static Class Members
    }
}
