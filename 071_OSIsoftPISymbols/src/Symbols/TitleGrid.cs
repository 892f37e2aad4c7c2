using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Panel that lays out title items in one row and hides them where they overlap. Each child's
    /// place comes from the attached CustomAlignment and Location values. Overlap is decided by the
    /// attached Priority value.
    /// </summary>
    public class TitleGrid : Panel
    {

        // Using a DependencyProperty as the backing store for Priority. This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PriorityProperty = DependencyProperty.RegisterAttached("Priority", typeof(Priorities), typeof(TitleGrid), new PropertyMetadata(Priorities.PriorityLowest, PropertyChangedCallback));

        // Using a DependencyProperty as the backing store for CustomAlignment. This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CustomAlignmentProperty = DependencyProperty.RegisterAttached("CustomAlignment", typeof(HorizontalAlignment), typeof(TitleGrid), new PropertyMetadata(HorizontalAlignment.Left, PropertyChangedCallback));

        /// <summary>
        /// There is no default value, so the metadata default for double (0) applies to children
        /// that never set Location.
        /// </summary>
        public static readonly DependencyProperty LocationProperty = DependencyProperty.RegisterAttached("Location", typeof(double), typeof(TitleGrid), new PropertyMetadata(PropertyChangedCallback));

        private List<FrameworkElement> EventsFrameworkElement { get; set; }

        /// <summary>
        /// Set to false on the first measure, so children are hooked up for SizeChanged only once.
        /// </summary>
        private bool bCheckChildren = true;

        public TitleGrid()
        {
            EventsFrameworkElement = new List<FrameworkElement>();
        }

        protected void CheckChildren()
        {
            if (bCheckChildren)
            {
                // The flag is cleared before the loops, so the subscription work runs at most once
                // per true flag.
                bCheckChildren = false;

                // Unsubscribe the SizeChanged handler from previously subscribed children
                for (int i = 0; i < EventsFrameworkElement.Count; i++)
                {
                    // Removing the handler before Clear keeps an element from being subscribed
                    // twice when the list is rebuilt.
                    EventsFrameworkElement[i].SizeChanged -= OnFrameworkElementSizeChanged;
                }
                EventsFrameworkElement.Clear();

                // Subscribe the SizeChanged handler to framework elements
                foreach (UIElement child in Children)
                {
                    FrameworkElement frameworkElement = child as FrameworkElement;
                    // Only FrameworkElement children raise SizeChanged; other UIElements are
                    // skipped.
                    if (frameworkElement != null)
                    {
                        frameworkElement.SizeChanged += OnFrameworkElementSizeChanged;
                        EventsFrameworkElement.Add(frameworkElement);
                    }
                }
            }
        }

        /// <summary>
        /// Enables ability to make proper layout calculations.
        /// </summary>
        /// <param name="availableSize">Available size that was computed by parent.
        /// This value also contains the information about which of the sizes are fixed.</param>
        /// <returns>Desirable size of the presenter.</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            CheckChildren();

            // Initialize measure size
            Size measureSize = new Size(0, 0);
            // Children are measured with no limit, so DesiredSize is each child's natural size.
            Size size = new Size(double.PositiveInfinity, double.PositiveInfinity);
            foreach (var child in Children)
            {
                ((UIElement)child).Measure(size);
                // For example, children 40×12 and 60×16 give a desired size of 100×16.
                measureSize.Width += ((UIElement)child).DesiredSize.Width;        // The sum of all child widths
                measureSize.Height = Math.Max(measureSize.Height, ((UIElement)child).DesiredSize.Height);   // Maximum of all child heights
            }

            // Override Width and Height if there is a constraint
            if (!double.IsPositiveInfinity(availableSize.Width))
            {
                // A finite, positive constraint replaces the content size. A zero constraint keeps
                // the summed width.
                measureSize.Width = availableSize.Width > 0 ? availableSize.Width : measureSize.Width;
            }
            if (!double.IsPositiveInfinity(availableSize.Height))
            {
                measureSize.Height = availableSize.Height > 0 ? availableSize.Height : measureSize.Height;
            }
            return measureSize;
        }

        /// <summary>
        /// Places children inside arrangeSize and hides them by collision rules. Non-lowest items
        /// that overlap one another hide every item. Lowest-priority items are hidden where they
        /// touch a visible higher item. Items are hidden through Opacity, not Visibility.
        /// </summary>
        private void ObjectAvoidance(Size arrangeSize)
        {
            if (Children.Count > 0)
            {
                double totalWidth = arrangeSize.Width;
                double totalHeight = arrangeSize.Height;
                Rect rectangle = new Rect(0, 0, totalWidth, totalHeight);

                List<ChildAvoidanceItem> itemList = new List<ChildAvoidanceItem>();
                List<ChildAvoidanceItem> evtList = new List<ChildAvoidanceItem>();

                // To avoid collisions, the elements will be evaluated from Left to Right
                foreach (UIElement child in Children)
                {
                    FrameworkElement frameworkElement = child as FrameworkElement;
                    if (frameworkElement != null)
                    {
                        double location = GetLocation(child);
                        Rect childRect = Utility.DetermineElementRect(frameworkElement, rectangle, GetCustomAlignment(child), location);
                        // Empty or zero-area rectangles are skipped entirely. Their arrangement
                        // and opacity stay as they were.
                        if (!childRect.IsEmpty && childRect.Width > 0 && childRect.Height > 0)
                        {
                            // The child's own Visibility is read here. That is why hiding below
                            // uses Opacity: changing Visibility would drop the child from every
                            // later pass.
                            if (frameworkElement.Visibility == System.Windows.Visibility.Visible)
                            {
                                Priorities priority = GetPriority(child);
                                if (priority == Priorities.PriorityLowest)
                                {
                                    // A lowest-priority item takes part only if both its top-left
                                    // and bottom-right corners lie inside the panel. Otherwise it
                                    // is made transparent and is not arranged.
                                    if (rectangle.Contains(new Point(childRect.Left, childRect.Top)) && rectangle.Contains(new Point(childRect.Right, childRect.Bottom)))
                                    {
                                        evtList.Add(new ChildAvoidanceItem() { Element = frameworkElement, Bounds = childRect, Priority = priority });
                                    }
                                    else
                                    {
                                        frameworkElement.Opacity = 0;
                                    }
                                }
                                else
                                {
                                    itemList.Add(new ChildAvoidanceItem() { Element = frameworkElement, Bounds = childRect, Priority = priority });
                                }
                            }
                        }
                    }
                }

                // With no candidates, nothing is arranged or changed.
                if (itemList.Count > 0 || evtList.Count > 0)
                {
                    bool boolHorizantalCollapsed = false;

                    // A single non-lowest item cannot collide, so the pairwise check is skipped.
                    if (itemList.Count > 1)
                    {
                        for (int i = 0; i < itemList.Count; i++)
                        {
                            // Only a still-visible item is tested against the items after it. The
                            // first overlap found marks that later item collapsed and ends this
                            // inner scan.
                            if (itemList[i].Visibility == System.Windows.Visibility.Visible)
                            {
                                for (int j = i + 1; j < itemList.Count; j++)
                                {
                                    Rect tempRect = itemList[i].Bounds;
                                    tempRect.Intersect(itemList[j].Bounds);
                                    if (!tempRect.IsEmpty)
                                    {
                                        itemList[j].Visibility = System.Windows.Visibility.Collapsed;
                                        boolHorizantalCollapsed = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // Any overlap among non-lowest items collapses every item, including the
                        // lowest-priority ones. In that case every item is made transparent, and
                        // non-lowest items are given an empty slot.
                        if (boolHorizantalCollapsed)
                        {
                            for (int i = 0; i < itemList.Count; i++)
                            {
                                itemList[i].Visibility = System.Windows.Visibility.Collapsed;
                                itemList[i].Element.Arrange(new Rect(0, 0, 0, 0));
                                itemList[i].Element.Opacity = 0;
                            }
                            for (int j = 0; j < evtList.Count; j++)
                            {
                                evtList[j].Visibility = System.Windows.Visibility.Collapsed;
                                evtList[j].Element.Opacity = 0;
                            }
                        }
                    }

                    // Runs only when the higher-priority items are free of overlaps. It collapses
                    // each lowest-priority item that intersects any visible higher one.
                    if (evtList.Count > 0 && !boolHorizantalCollapsed)
                    {
                        for (int i = 0; i < itemList.Count; i++)
                        {
                            if (itemList[i].Visibility == System.Windows.Visibility.Visible)
                            {
                                for (int j = 0; j < evtList.Count; j++)
                                {
                                    if (evtList[j].Visibility == System.Windows.Visibility.Visible)
                                    {
                                        Rect tempRect = itemList[i].Bounds;
                                        tempRect.Intersect(evtList[j].Bounds);
                                        if (!tempRect.IsEmpty)
                                        {
                                            evtList[j].Visibility = System.Windows.Visibility.Collapsed;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Items are arranged in their slots only when there was no collision among the
                    // higher-priority items.
                    if (!boolHorizantalCollapsed)
                    {
                        for (int i = 0; i < itemList.Count; i++)
                        {
                            if (itemList[i].Visibility == System.Windows.Visibility.Visible)
                            {
                                // Arranged from its computed left and top with the full panel
                                // width, not the width of its own bounds.
                                itemList[i].Element.Arrange(new Rect(itemList[i].Bounds.Left, itemList[i].Bounds.Top, totalWidth, itemList[i].Bounds.Height));
                                itemList[i].Element.Opacity = 1;
                            }
                            else
                            {
                                // A hidden item gets an empty slot and zero opacity. Its
                                // Visibility stays untouched so it is considered again on the next
                                // arrange.
                                itemList[i].Element.Arrange(new Rect(0, 0, 0, 0));
                                itemList[i].Element.Opacity = 0;

                            }
                        }

                        for (int i = 0; i < evtList.Count; i++)
                        {
                            if (evtList[i].Visibility == System.Windows.Visibility.Visible)
                            {
                                // A lowest-priority item is shown only if it is narrower than the
                                // panel. It is given the panel's full arrange height.
                                if (totalWidth > evtList[i].Bounds.Width)
                                {
                                    evtList[i].Element.Arrange(new Rect(evtList[i].Bounds.Left, evtList[i].Bounds.Top, evtList[i].Bounds.Width, arrangeSize.Height));
                                    evtList[i].Element.Opacity = 1;
                                }
                                else
                                {
                                    // Too wide for the panel: made transparent and not
                                    // re-arranged.
                                    evtList[i].Element.Opacity = 0;
                                }
                            }
                            else
                            {
                                evtList[i].Element.Opacity = 0;
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Arrange layout logic. Used to arrange children.
        /// </summary>
        /// <param name="finalSize">The size that is available , the size in which the panel needs to arrange the childrens.</param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // The panel always reports finalSize, whatever the children occupy.
            ObjectAvoidance(finalSize);
            return finalSize;
        }

        /// <summary>
        /// Sets the Priority property on the specified UIElement.
        /// </summary>
        /// <param name="element">The UIElement to which to apply the Priority property value.</param>
        /// <param name="value">The value to set.</param>
        public static void SetPriority(UIElement element, Priorities value)
        {
            // A null element is ignored silently. The getters throw on null instead.
            if (element != null)
            {
                element.SetValue(PriorityProperty, value);
            }
        }

        /// <summary>
        /// Gets the Priority property on the specified UIElement.
        /// </summary>
        /// <param name="element">The UIElement whose Priority property value is queried.></param>
        /// <returns></returns>
        public static Priorities GetPriority(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (Priorities)element.GetValue(PriorityProperty);
        }

        /// <summary>
        /// Gets the CustomAlignment property on the specified DependencyObject.
        /// </summary>
        /// <param name="dependencyObject">The DependencyObject whose CustomAlignment value is queried.</param>
        /// <returns></returns>
        public static HorizontalAlignment GetCustomAlignment(DependencyObject dependencyObject)
        {
            if (dependencyObject == null)
            {
                throw new ArgumentNullException("dependencyObject");
            }

            return (HorizontalAlignment)dependencyObject.GetValue(CustomAlignmentProperty);
        }

        /// <summary>
        /// Sets the CustomAlignment property on the specified DependencyObject.
        /// </summary>
        /// <param name="obj">The DependencyObject to which to apply the CustomAlignment property value.</param>
        /// <param name="value">The value to apply.</param>
        public static void SetCustomAlignment(DependencyObject obj, HorizontalAlignment value)
        {
            if (obj != null)
            {
                obj.SetValue(CustomAlignmentProperty, value);
            }
        }

        public static double GetLocation(DependencyObject dependencyObject)
        {
            if (dependencyObject == null)
            {
                throw new ArgumentNullException("dependencyObject");
            }
            return (double)dependencyObject.GetValue(LocationProperty);
        }

        public static void SetLocation(DependencyObject obj, double value)
        {
            if (obj != null)
            {
                obj.SetValue(LocationProperty, value);
            }
        }

        /// <summary>
        /// Invalidates the arrangement of the parent TitleGrid when an attached property changes.
        /// </summary>
        /// <param name="dependencyObject">The object whose property changed.</param>
        /// <param name="eventArgs">The property change data.</param>
        public static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            FrameworkElement frameworkElement = dependencyObject as FrameworkElement;
            // Only a FrameworkElement whose logical parent is a TitleGrid triggers a refresh.
            if (eventArgs.NewValue != eventArgs.OldValue && frameworkElement != null && frameworkElement.Parent != null)
            {
                TitleGrid TitleGrid = frameworkElement.Parent as TitleGrid;
                if (TitleGrid != null)
                {
                    // Attached-property changes re-run arrangement only. Measurement is not
                    // invalidated.
                    TitleGrid.InvalidateArrange();
                }
            }
        }

        /// <summary>
        /// Handle the SizeChanged event on the framework element.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnFrameworkElementSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A child's size change can alter its bounds and overlaps, so avoidance is re-run
            // through a new arrange pass.
            InvalidateArrange();
        }
    }
}
