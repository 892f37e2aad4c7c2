/*
 * Shows at most one of three value-attribute icons (questionable, substituted, annotated) for a
 * bound EventDataVisual. Assigning EventData runs OnEventDataPropertyChanged, which works out all
 * three visibilities and pushes them through private setters. Each setter writes a backing field
 * first and then its dependency property. The changed-callback of each of those dependency
 * properties hands that backing field to the shared ReadOnlyPropertyChangedHandler, so the field
 * and the dependency property must be set in that order for the callback to see the new value.
 */
using OSIsoft.PISymbols.DataAccess;
using System;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Display Value Attributes as icons
    /// </summary>
    public class ValueAttributeIcon : Control
    {
        /// <summary>
        /// Backing copy read by QuestionableAttributeVisibilityPropertyChanged; it starts Collapsed
        /// to match the registered default.
        /// </summary>
        private Visibility _QuestionableAttributeVisibility = Visibility.Collapsed;
        /// <summary>
        /// <see cref="Visibility"/> to display the Questionable Attribute
        /// </summary>
        public Visibility QuestionableAttributeVisibility
        {
            get
            {
                // The nullable cast yields null if the stored value is not a Visibility, and the
                // getter then falls back to Collapsed.
                var vis = GetValue(QuestionableAttributeVisibilityProperty) as Visibility?;
                return vis == null ? Visibility.Collapsed : vis.Value;
            }
            private set
            {
                // The field is assigned before SetValue because SetValue can raise the
                // changed-callback, which reads this field.
                _QuestionableAttributeVisibility = value;
                SetValue(QuestionableAttributeVisibilityProperty, _QuestionableAttributeVisibility);
            }
        }

        /// <summary>
        /// Callback for QuestionableAttributeVisibilityProperty, passing the handler a delegate
        /// that reads the changed instance's backing field and the CLR property name.
        /// </summary>
        protected static void QuestionableAttributeVisibilityPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // Utility here resolves to Symbols.Utility, which forwards the call unchanged to
            // OSIsoft.PISymbols.Utilities.Utility.
            Utility.ReadOnlyPropertyChangedHandler<ValueAttributeIcon>(dependencyObject, QuestionableAttributeVisibilityProperty, delegate { return ((ValueAttributeIcon)dependencyObject)._QuestionableAttributeVisibility; }, "QuestionableAttributeVisibility");
        }

        /// <summary>
        /// Backing copy for the substituted icon, read by
        /// SubstitutedAttributeVisibilityPropertyChanged.
        /// </summary>
        private Visibility _SubstitutedAttributeVisibility = Visibility.Collapsed;
        /// <summary>
        /// <see cref="Visibility"/> to display the SubstitutedAttribute Attribute
        /// </summary>
        public Visibility SubstitutedAttributeVisibility
        {
            get
            {
                var vis = GetValue(SubstitutedAttributeVisibilityProperty) as Visibility?;
                return vis == null ? Visibility.Collapsed : vis.Value;
            }
            private set
            {
                // Same order as the questionable setter: field first, then the dependency property
                // whose callback reads it.
                _SubstitutedAttributeVisibility = value;
                SetValue(SubstitutedAttributeVisibilityProperty, _SubstitutedAttributeVisibility);
            }
        }

        protected static void SubstitutedAttributeVisibilityPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            Utility.ReadOnlyPropertyChangedHandler<ValueAttributeIcon>(dependencyObject, SubstitutedAttributeVisibilityProperty, delegate { return ((ValueAttributeIcon)dependencyObject)._SubstitutedAttributeVisibility; }, "SubstitutedAttributeVisibility");
        }

        /// <summary>
        /// Backing copy for the annotated icon, read by
        /// AnnotatedAttributeVisibilityPropertyChanged.
        /// </summary>
        private Visibility _AnnotatedAttributeVisibility = Visibility.Collapsed;
        /// <summary>
        /// <see cref="Visibility"/> to display the Annotated Attribute
        /// </summary>
        public Visibility AnnotatedAttributeVisibility
        {
            get
            {
                var vis = GetValue(AnnotatedAttributeVisibilityProperty) as Visibility?;
                return vis == null ? Visibility.Collapsed : vis.Value;
            }
            private set
            {
                // Same order as the other setters: field first, then the dependency property whose
                // callback reads it.
                _AnnotatedAttributeVisibility = value;
                SetValue(AnnotatedAttributeVisibilityProperty, _AnnotatedAttributeVisibility);
            }
        }

        protected static void AnnotatedAttributeVisibilityPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            Utility.ReadOnlyPropertyChangedHandler<ValueAttributeIcon>(dependencyObject, AnnotatedAttributeVisibilityProperty, delegate { return ((ValueAttributeIcon)dependencyObject)._AnnotatedAttributeVisibility; }, "AnnotatedAttributeVisibility");
        }

        #region Dependency Properties

        /// <summary>
        /// <see cref="Visibility"/> to display the Questionable Attribute
        /// </summary>
        public static readonly DependencyProperty QuestionableAttributeVisibilityProperty =
            DependencyProperty.Register("QuestionableAttributeVisibility",
                                            typeof(Visibility),
                                            typeof(ValueAttributeIcon),
                                            new PropertyMetadata(Visibility.Collapsed, QuestionableAttributeVisibilityPropertyChanged));

        /// <summary>
        /// <see cref="Visibility"/> to display the SubstitutedAttribute Attribute
        /// </summary>
        public static readonly DependencyProperty SubstitutedAttributeVisibilityProperty =
            DependencyProperty.Register("SubstitutedAttributeVisibility",
                                            typeof(Visibility),
                                            typeof(ValueAttributeIcon),
                                            new PropertyMetadata(Visibility.Collapsed, SubstitutedAttributeVisibilityPropertyChanged));

        /// <summary>
        /// <see cref="Visibility"/> to display the Annotated Attribute
        /// </summary>
        public static readonly DependencyProperty AnnotatedAttributeVisibilityProperty =
            DependencyProperty.Register("AnnotatedAttributeVisibility",
                                            typeof(Visibility),
                                            typeof(ValueAttributeIcon),
                                            new PropertyMetadata(Visibility.Collapsed, AnnotatedAttributeVisibilityPropertyChanged));

        /// <summary>
        /// <see cref="EventDataVisual"/> that contains the Value to display the attributes for.
        /// </summary>
        public static readonly DependencyProperty EventDataProperty =
            DependencyProperty.Register("EventData",
                                            typeof(EventDataVisual),
                                            typeof(ValueAttributeIcon),
                                            new PropertyMetadata(null, OnEventDataPropertyChanged));
        #endregion

        /// <summary>
        /// Get or set the <see cref="EventDataVisual"/> that contains the Value to display the attributes for.
        /// </summary>
        public EventDataVisual EventData
        {
            get { return (EventDataVisual)GetValue(EventDataProperty); }
            set { SetValue(EventDataProperty, value); }
        }

        /// <summary>
        /// Recomputes all three icon visibilities whenever EventData is assigned.
        /// </summary>
        private static void OnEventDataPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // The type check keeps the following cast from being applied to any other object.
            if (obj is ValueAttributeIcon)
            {
                ValueAttributeIcon control = obj as ValueAttributeIcon;
                // All three start Collapsed, so a null EventData or a disabled
                // DataServer.ShowValueAttributes hides every icon.
                Visibility questionable = Visibility.Collapsed;
                Visibility substituted = Visibility.Collapsed;
                Visibility annotated = Visibility.Collapsed;

                // In this code, the static ShowValueAttributes switch is read only when EventData
                // changes.
                if (control.EventData != null && DataServer.ShowValueAttributes)
                {
                    // The else-if chain sets a priority: questionable beats substituted, which
                    // beats annotated. For example, a value that is both questionable and
                    // annotated shows only the questionable icon.
                    if (control.EventData.Questionable)
                        questionable = Visibility.Visible;
                    else if (control.EventData.Substituted)
                        substituted = Visibility.Visible;
                    else if (control.EventData.Annotated)
                        annotated = Visibility.Visible;
                }

                // All three setters run on every change, so an icon shown for the previous
                // EventData is cleared when the new one lacks that attribute.
                control.QuestionableAttributeVisibility = questionable;
                control.SubstitutedAttributeVisibility = substituted;
                control.AnnotatedAttributeVisibility = annotated;
            }
        }

        /// <summary>
        /// Construtor
        /// </summary>
        public ValueAttributeIcon()
        {
            // Makes WPF look up the default style keyed by this type, which supplies the control's
            // template.
            DefaultStyleKey = typeof(ValueAttributeIcon);
        }
    }
}
