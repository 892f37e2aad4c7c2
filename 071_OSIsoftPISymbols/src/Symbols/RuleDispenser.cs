using OSIsoft.PISymbols.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Represents a rule item consisting of name, string matching pattern and a style. 
    /// </summary>
    public struct Rule
    {
        /// <summary>
        /// Gets or sets the name of the rule.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the string matching pattern.
        /// </summary>
        public string Pattern { get; set; }

        /// <summary>
        /// Gets or sets the relative path to the property to retrieve data from.
        /// </summary>
        public string RelativePath { get; set; }

        /// <summary>
        /// Gets or sets the style associated with the Rule.
        /// </summary>
        public Style RuleStyle { get; set; }
    }

    /// <summary>
    /// Implements a strong-typed collection of Rule items(Rule structure).
    /// </summary>
    /// 
    /// <remarks>
    /// Note to developers from .NET framework:
    /// 
    /// List& lt; T&gt; class is not strictly inappropriate as the choice for exposing 
    /// type-safe lists from objects. However, when the object model could benefit from 
    /// notification about list changes, such as those provided with ObservableCollection&lt; T&gt;, 
    /// it might be better to inherit from the CollectionBase class and provide a strongly 
    /// typed class that wraps another collection class.
    /// </remarks>
    public sealed class RulesCollection : System.Collections.ObjectModel.ObservableCollection<Rule>
    {
        public RulesCollection() : base() { }
    }

    /// <summary>
    /// Represents a pluggable style dispenser which provides filter functionality 
    /// based on string matching for association of the visualization elements
    /// representing WPF objects e.g., lines/traces/trends, graph, cursors, state icons,etc.
    /// </summary>
    public sealed class RuleDispenser : StyleDispenser
    {
        /// <summary>
        /// Held so the subscription on the current Rules collection can be detached when Rules is
        /// replaced or set to null.
        /// </summary>
        private WeakEventListener<RuleDispenser, RulesCollection, NotifyCollectionChangedEventArgs> _weakCollectionEventListener;

        private bool rulesInitialized = false;           // Prevents update before styles are set in XAML
        /// <summary>
        /// Each uniqueId gets its own cursor into StylePalette, so different ids rotate through the
        /// palette independently.
        /// </summary>
        private Dictionary<string, IEnumerator<Style>> enumeratorList = new Dictionary<string, IEnumerator<Style>>();// Keep track of iterator per trace.

        public RuleDispenser()
        {
            // This first non-null assignment runs RulesPropertyChangedCallback, which only marks
            // the rules as initialized. Any later replacement of Rules raises FireStylesChanged.
            Rules = new RulesCollection();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Clearing Rules detaches the collection listener. Since the rules are initialized
                // by then, it also runs FireStylesChanged.
                Rules = null;
            }
        }
        #region Internals

        // Respond to changes of item count of RuleList.
        private void RuleList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove, replace or reset in the current Rules collection resets every style
            // cursor and notifies listeners.
            FireStylesChanged();
        }

        /// <summary>
        /// A matching rule takes precedence; otherwise the next style in rotation for uniqueId is
        /// used. A null trace or a null StylePalette throws ArgumentNullException before any style
        /// is assigned.
        /// </summary>
        public override void SetStyleFor(Trace trace, string uniqueId)
        {
            Style result = null;
            if (trace != null && StylePalette != null)
            {
                result = FindRuleStyle(trace);
                if (result == null)
                {
                    // Also reached when the first matching rule has a null RuleStyle, because only
                    // the first match is considered.
                    result = GetSequentialStyle(uniqueId);
                }
            }
            else
            {
                throw new ArgumentNullException(Properties.Resources.IDS_ERROR_NULL_STYLE);
            }

            // Only the sequential lookup can leave result null here.
            if (result == null)
            {
                throw new ArgumentOutOfRangeException(StylePalettePropertyString,
                    Properties.Resources.IDS_ERROR_NULL_STYLE);
            }

            trace.Style = result;
        }

        private Style GetSequentialStyle(string uniqueId)
        {
            // Get iterator or create one if not exist
            IEnumerator<Style> _enumerator = null;
            // A new id starts at the first style of the palette.
            if (!enumeratorList.TryGetValue(uniqueId, out _enumerator))
            {
                _enumerator = StylePalette.GetEnumerator();
                enumeratorList[uniqueId] = _enumerator;
            }

            // Advance iterator to the next position. Wrap around when beyond the end.
            if (!_enumerator.MoveNext())
            {
                // Wrap-around example: with three styles, an id gets styles 0, 1, 2, 0, 1 and so
                // on.
                _enumerator.Reset();
                _enumerator.MoveNext();
            }

            return _enumerator.Current;
        }

        private Style FindRuleStyle(Trace trace)
        {
            Style result = null;
            if (Rules != null)
            {
                foreach (Rule rule in Rules)
                {
                    // A null or empty RelativePath yields null and the rule is skipped. A path
                    // naming an unknown property throws ArgumentException out of SetStyleFor.
                    object value = RetrieveValue(trace, rule.RelativePath);
                    // Rules are tried in collection order and the first match wins. The pattern is
                    // unanchored, so "Flow" matches a value of "TankFlowRate".
                    if (value != null && (Regex.IsMatch(value.ToString(), rule.Pattern)))
                    {
                        result = rule.RuleStyle;
                        break;
                    }
                }
            }

            return result;
        }

        #endregion

        #region Dependancy Properties: RuleList

        // Backing for RuleList property.
        public static readonly DependencyProperty RulesProperty =
            DependencyProperty.Register("Rules",
                typeof(RulesCollection),
                typeof(StyleDispenser),
                new PropertyMetadata(null, RulesPropertyChangedCallback));

        /// <summary>
        /// Gets or sets collection of filter rules.
        /// </summary>
        /// <value>
        /// The rules property being accessed programmatically from the C# code or via XAML.
        /// </value>
        public RulesCollection Rules
        {
            get { return GetValue(RulesProperty) as RulesCollection; }
            set { SetValue(RulesProperty, value); }
        }

        private static void WeakEventListenerOnEventAction(
            RuleDispenser instance,
            object source,
            NotifyCollectionChangedEventArgs eventArgs)
        {
            instance.RuleList_CollectionChanged(source, eventArgs);
        }

        private static void WeakEventListenerOnOnDetachAction(
            WeakEventListener<RuleDispenser, RulesCollection, NotifyCollectionChangedEventArgs> weakEventListener,
            RulesCollection source)
        {
            source.CollectionChanged -= weakEventListener.OnEvent;
        }

        // _RuleList property's dependancy callback.
        private static void RulesPropertyChangedCallback(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            RuleDispenser ruleControl = d as RuleDispenser;

            // Detach from the old rules collection changed event handler.
            if (e.OldValue != null && ruleControl._weakCollectionEventListener != null)
            {
                // Detaching before attaching the new collection keeps at most one subscription
                // alive.
                ruleControl._weakCollectionEventListener.Detach();
                ruleControl._weakCollectionEventListener = null;
            }

            // Attach the new rules collection changed event handler.
            if (e.NewValue != null)
            {
                RulesCollection ruleList = (RulesCollection)e.NewValue;
                ruleControl._weakCollectionEventListener = new WeakEventListener<RuleDispenser, RulesCollection, NotifyCollectionChangedEventArgs>(ruleControl, ruleList);
                ruleControl._weakCollectionEventListener.OnEventAction = WeakEventListenerOnEventAction;
                ruleControl._weakCollectionEventListener.OnDetachAction = WeakEventListenerOnOnDetachAction;
                ruleList.CollectionChanged += ruleControl._weakCollectionEventListener.OnEvent;
            }

            // if we are initialized, call FireStylesChanged to re-sync everything
            if (ruleControl != null)
            {
                // The first non-null Rules only sets the flag. Every later change, including a
                // change to null, fires FireStylesChanged.
                if (ruleControl.rulesInitialized)
                {
                    ruleControl.FireStylesChanged();
                }
                else
                {
                    if (e.NewValue != null)
                    {
                        // If RuleList is not null, then we consider ourselves initialized and it's OK
                        // to call FireStylesChanged() next time.
                        ruleControl.rulesInitialized = true;
                    }
                }
            }
        }

        #endregion Dependancy Properties

        #region Utilities

        /// <summary>
        /// Retrieves values from an object's property through reflection.
        /// </summary>
        /// <param name="origin">An object from which property values are being retrieved through a
        /// relative path.</param>
        /// <param name="relativeUri">
        /// A relative path relating specific property path rooted from the origin object.
        /// </param>
        /// <returns>An object representing value found when following the relative path provided.</returns>
        internal static object RetrieveValue(object origin, string relativeUri)
        {
            object result = null;
            if (origin != null && !String.IsNullOrEmpty(relativeUri))
            {   // Split the relative uri into property names.
                // Example: "A.B" reads property A of origin, then property B of that value.
                string[] props = relativeUri.Split('.');
                Type objectType = origin.GetType();
                object finalObject = origin;

                foreach (string property in props)
                {
                    PropertyInfo pi = objectType.GetProperty(property, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                    if (pi != null)
                    {
                        // The next name is looked up on the declared property type, not on the
                        // runtime type of the value. A member that exists only on a derived
                        // runtime type is therefore not found.
                        objectType = pi.PropertyType;
                        try
                        {
                            finalObject = pi.GetValue(finalObject, null);
                        }
                        catch (TargetException)
                        {
                            // Reading an instance property when the previous step produced null
                            // raises TargetException. The whole lookup then yields null instead of
                            // throwing.
                            finalObject = null;
                            break;
                        }
                    }
                    else
                    {
                        throw new ArgumentException(String.Format(
                            CultureInfo.CurrentUICulture, Properties.Resources.ERROR_PROPERTY_URI,
                            property, objectType.ToString()));
                    }
                }

                result = finalObject;
            }

            return result;
        }
        #endregion

        #region IStyleDispenser

        /// <summary>
        /// Resets the style iterators of all traces.
        /// </summary>
        public override void ResetStyles()
        {
            // Every id restarts at the first style on its next request.
            enumeratorList.Clear();
        }

        public override void ResetStyles(string uniqueId)
        {
            enumeratorList.Remove(uniqueId);
        }

        #endregion
    }
}
