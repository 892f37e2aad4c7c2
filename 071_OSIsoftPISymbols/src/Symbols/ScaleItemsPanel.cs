/*
 * Lays out a row or column of scale labels and makes transparent the ones that do not fit or that
 * overlap more important ones, using each child's attached Priority. Measuring sums child sizes
 * along the Orientation axis, then runs the avoidance pass without arranging so that label
 * opacities are settled, and reports zero size when every child ends up transparent. Arranging
 * first places each element at the rectangle that Utility.DetermineElementDesiredRect returns,
 * then reruns the avoidance pass with arranging switched on. ScaleItem children are measured but
 * are never placed or made transparent here. Priority changes and child size changes only
 * invalidate arrange, so they feed back through the arrange pass.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// A Panel that arranges children depending on priority
    /// </summary>
    public class ScaleItemsPanel : Panel
    {
        #region Properties

        /// <summary>
        /// Attached to children and defaults to PriorityLowest. Any child left at that value is
        /// treated as low priority, and any other value puts the child in the higher-priority group
        /// that wins overlaps.
        /// </summary>
        public static readonly DependencyProperty PriorityProperty = DependencyProperty.RegisterAttached(
            "Priority", typeof(Priorities), typeof(ScaleItemsPanel),
            new PropertyMetadata(Priorities.PriorityLowest, PropertyChangedCallback));
        /// <summary>
        /// Defaults to Horizontal. It picks the axis along which MeasureOverride sums child sizes,
        /// and it is passed to Utility.DetermineElementDesiredRect when bounds are computed.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            "Orientation", typeof(System.Windows.Controls.Orientation), typeof(ScaleItemsPanel),
            new PropertyMetadata(System.Windows.Controls.Orientation.Horizontal, PropertyChangedCallback));

        #endregion

        /// <summary>
        /// Holds the children currently subscribed to SizeChanged, so that CheckChildren can detach
        /// exactly those handlers before it subscribes again.
        /// </summary>
        List<FrameworkElement> EventsFrameworkElement { get; set; }
        /// <summary>
        /// Nothing in this class sets this back to true, so the subscriptions reflect the children
        /// present at the first measure.
        /// </summary>
        bool bCheckChildren = true;

        public ScaleItemsPanel()
            : base()
        {
            EventsFrameworkElement = new List<FrameworkElement>();
        }

        /// <summary>
        /// Hooks SizeChanged on every FrameworkElement child except ScaleItem instances, so that a
        /// label resizing itself triggers a new arrange and avoidance pass.
        /// </summary>
        protected void CheckChildren()
        {
            if (bCheckChildren)
            {
                bCheckChildren = false;
                for (int i = 0; i < EventsFrameworkElement.Count; i++)
                {
                    // Detaches the old handlers before the list is rebuilt, so that no element
                    // ends up with the handler attached twice.
                    EventsFrameworkElement[i].SizeChanged -= OnFrameworkElementSizeChanged;
                }
                EventsFrameworkElement.Clear();
                foreach (UIElement child in Children)
                {
                    FrameworkElement element = child as FrameworkElement;
                    if (element != null && !(child is ScaleItem))
                    {
                        element.SizeChanged += OnFrameworkElementSizeChanged;
                        EventsFrameworkElement.Add(element);
                    }
                }
            }
        }

        /// <summary>
        /// Runs CheckChildren first because it relies on the measure pass to start watching the
        /// children.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            CheckChildren();

            Size s = new Size();
            // The cross axis stays unbounded, and the main axis is bounded only by a nonzero
            // available size; a zero available size leaves both axes unbounded.
            Size infinity = new Size(double.PositiveInfinity, double.PositiveInfinity);
            if (Orientation == System.Windows.Controls.Orientation.Horizontal)
            {
                if (availableSize.Width != 0)
                {
                    infinity.Width = availableSize.Width;
                }
            }
            else
            {
                if (availableSize.Height != 0)
                {
                    infinity.Height = availableSize.Height;
                }
            }
            

            // Example: Horizontal with available (300, ∞) and children of desired size 40×20 and
            // 60×30 gives s = (100, 30). The finite width of 300 then replaces 100, so the result
            // is (300, 30).
            foreach (UIElement child in Children)
            {
                child.Measure(infinity);
                if (Orientation == System.Windows.Controls.Orientation.Horizontal)
                {
                    s.Width += child.DesiredSize.Width;
                    s.Height = Math.Max(s.Height, child.DesiredSize.Height);
                }
                else
                {
                    s.Height += child.DesiredSize.Height;
                    s.Width = Math.Max(s.Width, child.DesiredSize.Width);
                }
            }
            // A finite, positive available size wins over the summed size. Infinity or zero keeps
            // the summed value.
            if (!double.IsPositiveInfinity(availableSize.Width))
            {
                s.Width = (availableSize.Width > 0) ? availableSize.Width : s.Width;
            }
            if (!double.IsPositiveInfinity(availableSize.Height))
            {
                s.Height = (availableSize.Height > 0) ? availableSize.Height : s.Height;
            }

            // Uses desired rectangles and does not arrange. It only sets opacities, which the
            // zero-opacity count below depends on.
            ObjectAvoidance(s, true, false);

            // Counts every child, ScaleItem instances included. Children skipped by the avoidance
            // pass keep whatever opacity they already had.
            int zeroOpacityCount = 0;
            foreach (object obj in Children)
            {
                if (((UIElement)obj).Opacity == 0)
                {
                    zeroOpacityCount++;
                }
            }
            // Also true for a panel with no children, since 0 equals 0. The panel then reports (0,
            // 0) even when a finite available size was copied into s.
            if (zeroOpacityCount == Children.Count)
            {
                s = new Size(0, 0);
            }
            return s;
        }

        /// <summary>
        /// Always reports finalSize as its own size. The avoidance pass runs after the plain
        /// placement so that its Arrange calls override it for the labels it keeps or hides.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {

            CustomArrangeOverride(finalSize);
            ObjectAvoidance(finalSize, false, true);
            return finalSize;
        }

        /// <summary>
        /// Places every non-ScaleItem FrameworkElement at its desired rectangle within a wall the
        /// size of the arrange size. It does not check visibility or overlap.
        /// </summary>
        void CustomArrangeOverride(Size arrangeSize)
        {
            if (Children.Count > 0)
            {
                double width = arrangeSize.Width;
                double height = arrangeSize.Height;

                Rect wall = new Rect(0, 0, width, height);

                foreach (object obj in Children)
                {
                    FrameworkElement element = ((UIElement)obj) as FrameworkElement;
                    if (element != null && !(obj is ScaleItem))
                    {
                        Rect desiredRect = Utility.DetermineElementDesiredRect(element, wall, Orientation, true);
                        element.Arrange(desiredRect);
                    }
                }
            }
        }

        /// <summary>
        /// Sorts eligible children into higher and low priority groups, resolves overlaps so that
        /// the first higher-priority item and then higher items beat low ones, and writes opacity.
        /// bDesired is passed on to Utility.DetermineElementDesiredRect, and bArrange decides
        /// whether Arrange is called. Measure uses (true, false) and arrange uses (false, true).
        /// </summary>
        void ObjectAvoidance(Size arrangeSize, bool bDesired, bool bArrange)
        {
            if (Children.Count > 0)
            {
                double width = arrangeSize.Width;
                double height = arrangeSize.Height;

                Rect wall = new Rect(0, 0, width, height);

                List<ChildAvoidanceItem> higherPriorityChildren = new List<ChildAvoidanceItem>();
                List<ChildAvoidanceItem> lowPriorityChildren = new List<ChildAvoidanceItem>();

                foreach (UIElement child in Children)
                {
                    FrameworkElement element = child as FrameworkElement;
                    if (element != null && !(child is ScaleItem))
                    {
                        // Children whose bounds come back empty or without a positive width and
                        // height are skipped before any opacity change, so they are in neither
                        // group.
                        Rect bounds = Utility.DetermineElementDesiredRect(element, wall, Orientation, bDesired);

                        // if bounds.Width, or .Height < 0 then element has no bounds for some reason,
                        // such as the element has 0 opacity this will help prevent Status Scale from invisibly
                        // taking up space in the Trend when it has 0 opacity. [[GOT-2652]]

                        if (bounds.IsEmpty || bounds.Width <= 0 || bounds.Height <= 0)
                        {
                            continue;
                        }
                        var autoCollapseGrid = element as AutoCollapseGrid;
                        // Elements that are not Visible, or AutoCollapseGrid instances whose
                        // CustomVisibility is not Visible, are left out of both groups and keep
                        // their current opacity.
                        if (element.Visibility == Visibility.Visible && (autoCollapseGrid == null || (autoCollapseGrid != null && autoCollapseGrid.CustomVisibility == Visibility.Visible)))
                        {
                            Priorities priority = GetPriority(child);
                            if (priority == Priorities.PriorityLowest)
                            {
                                // Each corner is pulled 0.00001 inward before the containment
                                // test, so bounds that overshoot the wall edge by a rounding error
                                // still count as inside. Example: with Left = -0.000005, the test
                                // point is +0.000005, which passes.
                                if (wall.Contains(new Point(bounds.Left + 0.00001, bounds.Top + 0.00001))
                                    && wall.Contains(new Point(bounds.Right - 0.00001, bounds.Bottom - 0.00001)))
                                {
                                    // This opacity is provisional; the final loops below set it
                                    // again once overlaps are resolved.
                                    element.Opacity = 1;
                                    lowPriorityChildren.Add(new ChildAvoidanceItem()
                                    {
                                        Element = element,
                                        Bounds = bounds,
                                        Priority = priority
                                    });
                                }
                                else
                                {
                                    // Elements that poke out of the panel are made transparent and
                                    // are not added to any group, so they take no part in the
                                    // overlap checks.
                                    element.Opacity = 0;
                                }
                            }
                            else
                            {
                                if (wall.Contains(new Point(bounds.Left + 0.00001, bounds.Top + 0.00001)) &&
                                        wall.Contains(new Point(bounds.Right - 0.00001, bounds.Bottom - 0.00001)))
                                {
                                    element.Opacity = 1;
                                    higherPriorityChildren.Add(new ChildAvoidanceItem()
                                    {
                                        Element = element,
                                        Bounds = bounds,
                                        Priority = priority
                                    });
                                }
                                else
                                {
                                    element.Opacity = 0;
                                }
                            }
                        }
                    }
                }
                // Skips the low-priority collision pass below when it is set.
                bool higherPriorityZeroVisibility = false;
                if (higherPriorityChildren.Count > 0 || lowPriorityChildren.Count > 0)
                {
                    // Pairwise pass over the higher group: an item still marked Visible collapses
                    // each later item it overlaps. Because j always starts after i, the first item
                    // in the list is never collapsed by this loop.
                    if (higherPriorityChildren.Count > 1)
                    {
                        int higherPriorityZeroVisibilityCount = 0;
                        for (int i = 0; i < higherPriorityChildren.Count; i++)
                        {
                            if (higherPriorityChildren[i].Visibility == Visibility.Visible)
                            {
                                for (int j = i + 1; j < higherPriorityChildren.Count; j++)
                                {
                                    // Rect.Intersect leaves Empty when the rectangles do not meet,
                                    // and touching edges give zero width, so only a positive-area
                                    // overlap counts. Example: [0,50] and [50,100] share an edge
                                    // and both stay.
                                    Rect intersectionI = higherPriorityChildren[i].Bounds;
                                    intersectionI.Intersect(higherPriorityChildren[j].Bounds);
                                    if (intersectionI.Width > 0 && intersectionI.Height > 0)
                                    {
                                        // Counted only on the transition from Visible, so an item
                                        // hit by several earlier items is counted once.
                                        if (higherPriorityChildren[j].Visibility == Visibility.Visible)
                                        {
                                            higherPriorityZeroVisibilityCount++;
                                        }
                                        higherPriorityChildren[j].Visibility = Visibility.Collapsed;
                                    }
                                }
                            }
                        }
                        // The collapse count is counted once per collapsed child. When it reaches
                        // the list length, all scale labels, high and low, are hidden.
                        if (higherPriorityZeroVisibilityCount == higherPriorityChildren.Count)
                        {
                            higherPriorityZeroVisibility = true;
                            for (int i = 0; i < higherPriorityChildren.Count; i++)
                            {
                                higherPriorityChildren[i].Visibility = Visibility.Collapsed;
                            }
                            for (int i = 0; i < lowPriorityChildren.Count; i++)
                            {
                                lowPriorityChildren[i].Visibility = Visibility.Collapsed;
                            }
                        }
                    }
                    // Each higher item still marked Visible collapses every visible low item it
                    // overlaps. Low items never collapse each other.
                    if (lowPriorityChildren.Count > 0 && !higherPriorityZeroVisibility)
                    {
                        for (int i = 0; i < higherPriorityChildren.Count; i++)
                        {
                            if (higherPriorityChildren[i].Visibility == Visibility.Visible)
                            {
                                for (int j = 0; j < lowPriorityChildren.Count; j++)
                                {
                                    if (lowPriorityChildren[j].Visibility == Visibility.Visible)
                                    {
                                        Rect intersectionI = higherPriorityChildren[i].Bounds;
                                        intersectionI.Intersect(lowPriorityChildren[j].Bounds);
                                        if (intersectionI.Width > 0 && intersectionI.Height > 0)
                                        {
                                            lowPriorityChildren[j].Visibility = Visibility.Collapsed;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Settles the final state of the higher group: visible items become opaque
                    // and, when arranging, are placed at their computed bounds.
                    for (int i = 0; i < higherPriorityChildren.Count; i++)
                    {
                        if (higherPriorityChildren[i].Visibility == Visibility.Visible)
                        {
                            higherPriorityChildren[i].Element.Opacity = 1.0;
                            if (bArrange)
                            {
                                higherPriorityChildren[i].Element.Arrange(new Rect(
                                    higherPriorityChildren[i].Bounds.Left,
                                    higherPriorityChildren[i].Bounds.Top,
                                    higherPriorityChildren[i].Bounds.Width,
                                    higherPriorityChildren[i].Bounds.Height));
                            }
                        }
                        else
                        {
                            higherPriorityChildren[i].Element.Opacity = 0;
                            // A collapsed item that wants space but has no actual size yet is
                            // arranged at the origin with its desired size, so it still receives a
                            // layout slot while transparent.
                            if (bArrange && ((higherPriorityChildren[i].Element.DesiredSize.Height > 0) ||
                                (higherPriorityChildren[i].Element.DesiredSize.Width > 0)))
                            {
                                if (higherPriorityChildren[i].Element.ActualHeight == 0 || higherPriorityChildren[i].Element.ActualWidth == 0)
                                {
                                    higherPriorityChildren[i].Element.Arrange(new Rect(0, 0, higherPriorityChildren[i].Element.DesiredSize.Width, higherPriorityChildren[i].Element.DesiredSize.Height));
                                }
                            }
                        }
                    }
                    // A low item stays visible only if it is also strictly narrower than the wall.
                    // Example: with a width of 200, a label whose bounds are 200 wide is made
                    // transparent.
                    for (int i = 0; i < lowPriorityChildren.Count; i++)
                    {
                        if (lowPriorityChildren[i].Visibility == Visibility.Visible && width > lowPriorityChildren[i].Bounds.Width)
                        {
                            lowPriorityChildren[i].Element.Opacity = 1.0;
                            if (bArrange)
                            {
                                // Low items take their computed left, top and width but stretch to
                                // the full arrange height.
                                lowPriorityChildren[i].Element.Arrange(new Rect(
                                    lowPriorityChildren[i].Bounds.Left,
                                    lowPriorityChildren[i].Bounds.Top,
                                    lowPriorityChildren[i].Bounds.Width,
                                    arrangeSize.Height));
                            }
                        }
                        else
                        {
                            // Same origin fallback as for the higher group, except that the
                            // Arrange call is guarded by bArrange only at the innermost step.
                            lowPriorityChildren[i].Element.Opacity = 0;
                            if ((lowPriorityChildren[i].Element.DesiredSize.Height > 0) ||
                                (lowPriorityChildren[i].Element.DesiredSize.Width > 0))
                            {
                                if (lowPriorityChildren[i].Element.ActualHeight == 0 || lowPriorityChildren[i].Element.ActualWidth == 0)
                                {
                                    if (bArrange)
                                    {
                                        lowPriorityChildren[i].Element.Arrange(new Rect(0, 0, lowPriorityChildren[i].Element.DesiredSize.Width, lowPriorityChildren[i].Element.DesiredSize.Height));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #region DependencyProperty for Panel Members
        /// <summary>
        /// Throws ArgumentNullException on null, whereas SetPriority simply ignores a null target.
        /// </summary>
        public static Priorities GetPriority(DependencyObject dependencyObject)
        {
            if (dependencyObject == null)
            {
                throw new ArgumentNullException("dependencyObject");
            }

            return (Priorities)dependencyObject.GetValue(PriorityProperty);
        }

        public static void SetPriority(DependencyObject obj, Priorities value)
        {
            if (obj != null)
            {
                obj.SetValue(PriorityProperty, value);
            }
        }
        #endregion


        #region Orientation of Panel Dependency Property
        public Orientation Orientation
        {
            get
            {
                return (Orientation)GetValue(OrientationProperty);
            }
            set
            {
                SetValue(OrientationProperty, value);
            }
        }
        #endregion
        #region PropertyChangedCallback
        /// <summary>
        /// Shared by Priority and Orientation. It invalidates the arrange pass of the
        /// ScaleItemsPanel that is the changed element's Parent, and does nothing when there is no
        /// Parent or the Parent is another kind of element.
        /// </summary>
        public static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            var obj = dependencyObject as FrameworkElement;
            if (eventArgs.NewValue != eventArgs.OldValue && obj != null && obj.Parent != null)
            {
                var panel = obj.Parent as ScaleItemsPanel;
                if (panel != null)
                {
                    panel.InvalidateArrange();
                }
            }
        }
        #endregion

        #region OnFrameworkElementSizeChanged
        /// <summary>
        /// Rerunning arrange makes the avoidance pass see the element's new bounds.
        /// </summary>
        protected virtual void OnFrameworkElementSizeChanged(object sender, SizeChangedEventArgs e)
        {
            InvalidateArrange();
        }
        #endregion
    }
}
