using OSIsoft.Context.Cog;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Contains a collection of utility functions.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Returns the placement/alignment of the item as a <see cref="Rect"/>, allowing for margins.
        /// </summary>
        /// <param name="frameworkElement">Item being measured</param>
        /// <param name="parentRect">Boundaries of the item being measured</param>
        /// <param name="orientation">The whether to operate horizontaly or vertically.</param>
        public static Rect DetermineElementRect(FrameworkElement frameworkElement, Rect parentRect, ScaleOrientation orientation)
        {
            // An empty rectangle at the origin is returned for a null or non-visible element, so
            // hidden or collapsed items take up no space in the layout.
            Rect returnRect = new Rect(0, 0, 0, 0);
            if (frameworkElement != null && frameworkElement.Visibility == Visibility.Visible)
            {
                // Only one axis is placed: the horizontal case leaves Y at 0 and the vertical case
                // leaves X at 0, so callers position the other axis themselves.
                switch (orientation)
                {
                    case ScaleOrientation.Horizontal:
                        switch (frameworkElement.HorizontalAlignment)
                        {
                            case HorizontalAlignment.Center:
                                // Centered items are clamped to start at 0 when wider than the
                                // parent. For example, a parent 100 wide and an element 40 wide
                                // give X = 50 - 20 = 30, while an element 120 wide gives 0 instead
                                // of -10.
                                returnRect = new Rect((parentRect.Width / 2 - frameworkElement.ActualWidth / 2) >= 0 ? parentRect.Width / 2 - frameworkElement.ActualWidth / 2 : 0, 0, frameworkElement.ActualWidth, frameworkElement.ActualHeight);
                                break;
                            case HorizontalAlignment.Left:
                                returnRect = new Rect(frameworkElement.Margin.Left, 0, frameworkElement.ActualWidth, frameworkElement.ActualHeight);
                                break;
                            case HorizontalAlignment.Right:
                                // The right edge is measured from parentRect.Right, not Width, so
                                // a parent rectangle with a nonzero X shifts the result. The
                                // result is clamped to 0. For example, Right 200, margin 10 and
                                // width 50 give X = 140.
                                returnRect = new Rect(parentRect.Right - frameworkElement.Margin.Right - frameworkElement.ActualWidth > 0 ? parentRect.Right - frameworkElement.Margin.Right - frameworkElement.ActualWidth : 0, 0, frameworkElement.ActualWidth, frameworkElement.ActualHeight);
                                break;
                            // Stretch and any other alignment fall back to left placement using
                            // the left margin.
                            default:
                                returnRect = new Rect(frameworkElement.Margin.Left, 0, frameworkElement.ActualWidth, frameworkElement.ActualHeight);
                                break;
                        }
                        break;
                    case ScaleOrientation.Vertical:
                        switch (frameworkElement.VerticalAlignment)
                        {
                            case VerticalAlignment.Center:
                                // This clamps like the horizontal center case: a parent 60 high
                                // and an element 20 high give Y = 30 - 10 = 20.
                                returnRect = new Rect(0, (parentRect.Height / 2 - frameworkElement.ActualHeight / 2) >= 0 ? parentRect.Height / 2 - frameworkElement.ActualHeight / 2 : 0, frameworkElement.ActualWidth, frameworkElement.ActualHeight);
                                break;
                            case VerticalAlignment.Top:
                                returnRect = new Rect(0, frameworkElement.Margin.Top, frameworkElement.ActualWidth, frameworkElement.ActualHeight);
                                break;
                            case VerticalAlignment.Bottom:
                                // Bottom placement is measured from parentRect.Bottom and clamped
                                // to 0, matching the horizontal Right case.
                                returnRect = new Rect(0, (parentRect.Bottom - frameworkElement.Margin.Bottom - frameworkElement.ActualHeight > 0 ? parentRect.Bottom - frameworkElement.Margin.Bottom - frameworkElement.ActualHeight : 0), frameworkElement.ActualWidth, frameworkElement.ActualHeight);
                                break;
                            default:
                                returnRect = new Rect(0, frameworkElement.Margin.Top, frameworkElement.ActualWidth, frameworkElement.ActualHeight);
                                break;
                        }
                        break;
                    default:
                        // Any orientation value other than the two handled throws, but only when
                        // the element is visible; a null or hidden element returns the empty
                        // rectangle first.
                        throw new ArgumentOutOfRangeException("orientation");
                }
            }
            return returnRect;
        }

        /// <summary>
        /// Returns the desired placement/alignment of the item as a <see cref="Rect"/>, allowing for margins.
        /// </summary>
        /// <param name="frameworkElement">Item being measured</param>
        /// <param name="parentRect">Boundaries of the item being measured</param>
        /// <param name="orientation">The whether to operate horizontaly or vertically.</param>
        public static Rect DetermineElementDesiredRect(FrameworkElement frameworkElement, Rect parentRect, System.Windows.Controls.Orientation orientation, bool isDesiredRect)
        {
            // This overload uses the WPF Orientation type and does not clamp, so Center, Right and
            // Bottom placements can produce negative offsets when the element is larger than the
            // parent.
            Rect returnRect = new Rect(0, 0, 0, 0);
            if (frameworkElement != null)
            {
                    double widthElement = 0;
                    double heightElement = 0;
                    // DesiredSize is the size after measure, while ActualWidth and ActualHeight
                    // are only set after arrange. The flag lets callers ask for placement during a
                    // measure pass, before actual sizes exist.
                    if (isDesiredRect)
                    {
                        widthElement = frameworkElement.DesiredSize.Width;
                        heightElement = frameworkElement.DesiredSize.Height;
                    }
                    else
                    {
                        widthElement = frameworkElement.ActualWidth;
                        heightElement  = frameworkElement.ActualHeight;
                    }
                if (frameworkElement.Visibility == Visibility.Visible)
                {
                    switch (orientation)
                    {
                        case System.Windows.Controls.Orientation.Horizontal:
                            switch (frameworkElement.HorizontalAlignment)
                            {
                                case HorizontalAlignment.Center:
                                    returnRect = new Rect(parentRect.Width / 2 - widthElement / 2, 0, widthElement, heightElement);
                                    break;
                                case HorizontalAlignment.Left:
                                    returnRect = new Rect(frameworkElement.Margin.Left, 0, widthElement, heightElement);
                                    break;
                                case HorizontalAlignment.Right:
                                    returnRect = new Rect(parentRect.Right - frameworkElement.Margin.Right - widthElement, 0, widthElement, heightElement);
                                    break;
                                // Unlike the other overload, the default case here ignores the
                                // margin and places the item at 0.
                                default:
                                    returnRect = new Rect(0, 0, widthElement, heightElement);
                                    break;
                            }
                            break;
                        case System.Windows.Controls.Orientation.Vertical:
                            switch (frameworkElement.VerticalAlignment)
                            {
                                case VerticalAlignment.Center:
                                    returnRect = new Rect(0, parentRect.Height / 2 - heightElement / 2, widthElement, heightElement);
                                    break;
                                case VerticalAlignment.Top:
                                    returnRect = new Rect(0, frameworkElement.Margin.Top, widthElement, heightElement);
                                    break;
                                case VerticalAlignment.Bottom:
                                    returnRect = new Rect(0, parentRect.Bottom - frameworkElement.Margin.Bottom - heightElement, widthElement, heightElement);
                                    break;
                                default:
                                    returnRect = new Rect(0, 0, widthElement, heightElement);
                                    break;
                            }
                            break;
                    }
                }
            }
            return returnRect;
        }

        /// <summary>
        /// This type holds an element's corners in the coordinate space of another element.
        /// RelativeRect and CenterX are rounded to 4 decimal places, while the corner fields keep
        /// their unrounded values.
        /// </summary>
        public class RelativeRectangle
        {
            const int POINT_PRECISION = 4;
            public System.Windows.Point TopLeft;
            public System.Windows.Point TopRight;
            public System.Windows.Point BottomLeft;
            public System.Windows.Point BottomRight;
            public Rect RelativeRect { get; private set; }
            public double CenterX { get; private set; }
            public RelativeRectangle()
            {

            }
            public RelativeRectangle(UIElement element, UIElement baseElement)
            {
                // With a null element the object stays all zeros rather than throwing.
                if (element == null || baseElement == null)
                    return;

                // TransformToVisual throws when the two elements share no common visual ancestor,
                // so both must be in the same visual tree.
                var topLeft = element.TransformToVisual(baseElement).Transform(new System.Windows.Point(0, 0));
                var bottomRight = element.TransformToVisual(baseElement).Transform(new System.Windows.Point(element.RenderSize.Width, element.RenderSize.Height));
                // CenterX is the midpoint of the transformed left and right edges. For example,
                // left 10 and right 30 give (30 - 10) / 2 + 10 = 20.
                CenterX = bottomRight.X - topLeft.X;
                CenterX /= 2;
                CenterX += topLeft.X;
                CenterX = Math.Round(CenterX, POINT_PRECISION);
                // Rounding absorbs tiny floating-point noise from the transform, so rectangles
                // compared later agree.
                RelativeRect = new Rect(RoundPoint(topLeft), RoundPoint(bottomRight));
                TopLeft = topLeft;
                TopRight = element.TransformToVisual(baseElement).Transform(new System.Windows.Point(element.RenderSize.Width, 0));
                BottomRight = bottomRight;
                BottomLeft = element.TransformToVisual(baseElement).Transform(new System.Windows.Point(0, element.RenderSize.Height));
            }

            public RelativeRectangle(System.Windows.Point topLeft, System.Windows.Point bottomRight)
            {
                CenterX = bottomRight.X - topLeft.X;
                CenterX /= 2;
                CenterX += topLeft.X;
                CenterX = Math.Round(CenterX, POINT_PRECISION);
                RelativeRect = new Rect(RoundPoint(topLeft), RoundPoint(bottomRight));
                TopLeft = topLeft;
                BottomRight = bottomRight;
                // The other two corners are derived by assuming an axis-aligned rectangle, which
                // differs from the element constructor when a rotation is involved.
                TopRight.X = bottomRight.X;
                TopRight.Y = topLeft.Y;
                BottomLeft.X = topLeft.X;
                BottomLeft.Y = bottomRight.Y;
            }

            static Point RoundPoint(Point pnt)
            {
                return new Point
                {
                    X = Math.Round(pnt.X, POINT_PRECISION),
                    Y = Math.Round(pnt.Y, POINT_PRECISION)
                };
            }
        }

        /// <summary>
        /// Checks to see if two doubles are the same to some pre-calculated precision.
        /// </summary>
        /// <param name="left">double value on the left</param>
        /// <param name="right">double value on the right</param>
        /// <returns></returns>
        public static bool AreClose(double left, double right)
        {
            // check for most cases first
            if (left == right)
            {
                return true;
            }

            // The tolerance scales with the operands' magnitude times double epsilon, with a +10
            // floor so values near zero still get a small absolute tolerance. For example, values
            // near 1 give (1 + 1 + 10) * 2.22e-16 ≈ 2.7e-15.
            double tolerance = (Math.Abs(left) + Math.Abs(right) + 10.0) * 2.2204460492503131e-16;
            double delta = left - right;
            // This checks that |left - right| < tolerance. Any comparison involving NaN is false, so
            // NaN is never close to anything, not even to another NaN.
            if ((-tolerance < delta))
            {
                return (tolerance > delta);
            }
            return false;
        }

        /// <summary>
        /// Creates the read-only getter/setter for the read-only dependency properties.
        /// </summary>
        public static void ReadOnlyPropertyChangedHandler<T>(DependencyObject obj, DependencyProperty dependencyProperty, Func<object> getClrProperty, string propertyName)
            where T : class
        {
            // This forwards to the shared implementation in the Utilities namespace so callers in
            // this namespace keep a local entry point.
            OSIsoft.PISymbols.Utilities.Utility.ReadOnlyPropertyChangedHandler<T>(obj, dependencyProperty, getClrProperty, propertyName);
        }

        /// <summary>
        /// Look for a control of the specified type in the visual tree starting with the given root element.
        /// </summary>
        /// <typeparam name="T">The child element type</typeparam>
        /// <param name="root">The root element of the visual tree.</param>
        /// <returns>The first found element of the specified child type</returns>
        public static FrameworkElement FindControlInVisualTree<T>(FrameworkElement root) where T : class
        {
            // Index 0 means the first match is returned.
            int index = 0;
            return FindControlInVisualTreeHelper<T>(root, ref index);
        }

        /// <summary>
        /// Look for a control of the specified type in the visual tree starting with the given root element and use index to locate a suitable element.
        /// </summary>
        /// <remarks>
        /// This method will always return after the first found element is found, and will return the element in the nth position in this visual tree.
        /// For example: <see cref="FindControlInVisualTree"/> with an index of 1 will return the second found object in the given visual tree and a
        /// suitably defined type.
        /// </remarks>
        /// <typeparam name="T">The child element type</typeparam>
        /// <param name="root">The root element of the visual tree.</param>
        /// <param name="index">Index of the found element</param>
        /// <returns>The first found element of the specified child type at the given index</returns>
        public static FrameworkElement FindControlInVisualTreeHelper<T>(FrameworkElement root, ref int index) where T : class
        {
            // Leaf elements and non-FrameworkElement children arrive here as null and end that
            // branch of the search.
            if (root == null)
            {
                return null;
            }

            // Check for children
            int childCount = VisualTreeHelper.GetChildrenCount(root);
            // The search is depth-first and pre-order: each child is tested before its own
            // subtree, and then the search moves to the next sibling.
            for (int i = 0; i < childCount; i++)
            {
                // Get the child and determine if it's the type
                FrameworkElement tempElement = VisualTreeHelper.GetChild(root, i) as FrameworkElement;
                // A ContentPresenter is replaced by its Content, so the search continues in the
                // presented content rather than the presenter's own visual children.
                ContentPresenter contentPresenter = tempElement as ContentPresenter;
                if (contentPresenter != null && contentPresenter.Content != null)
                {
                    tempElement = contentPresenter.Content as FrameworkElement;
                }

                // A child that is not a FrameworkElement inside a Viewbox is replaced by the
                // Viewbox's Child.
                if (tempElement == null)
                {
                    Viewbox viewBox = root as Viewbox;
                    if (viewBox != null && viewBox.Child != null)
                    {
                        tempElement = viewBox.Child as FrameworkElement;
                    }
                }

                T element = tempElement as T;
                if (element != null)
                {
                    // The shared index counts matches down. The element whose match drives it
                    // below zero is the one returned. Because it is passed by ref, matches in
                    // earlier subtrees use up the count as well.
                    index--;
                }

                if (element != null && index < 0)
                {
                    // Found it!!
                    return tempElement;
                }

                // Node not found, recurse
                FrameworkElement result = FindControlInVisualTreeHelper<T>(tempElement, ref index);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the placement/alignment of the item as a <see cref="Rect"/>.
        /// </summary>
        /// <param name="frameworkElement">Item being measured</param>
        /// <param name="parentRect">Boundaries of the item being measured</param>
        /// <param name="alignment">The alignment used</param>
        /// <param name="location">The starting horizontal location of this element</param>
        public static Rect DetermineElementRect(FrameworkElement frameworkElement, Rect parentRect, HorizontalAlignment alignment, double location)
        {
            Rect returnRect = new Rect(0, 0, 0, 0);
            if (frameworkElement != null && frameworkElement.Visibility == Visibility.Visible)
            {
                switch (alignment)
                {
                    case HorizontalAlignment.Center:
                        returnRect = new Rect((parentRect.Width / 2 - frameworkElement.DesiredSize.Width / 2) >= 0 ? parentRect.Width / 2 - frameworkElement.DesiredSize.Width / 2 : 0, 0, frameworkElement.DesiredSize.Width, frameworkElement.DesiredSize.Height);
                        break;
                    case HorizontalAlignment.Left:
                        returnRect = new Rect(frameworkElement.Margin.Left, 0, frameworkElement.DesiredSize.Width, frameworkElement.DesiredSize.Height);
                        break;
                    case HorizontalAlignment.Right:
                        returnRect = new Rect(parentRect.Right - frameworkElement.Margin.Right - frameworkElement.DesiredSize.Width - location, 0, frameworkElement.DesiredSize.Width, frameworkElement.DesiredSize.Height);
                        break;
                    default:
                        returnRect = new Rect(frameworkElement.Margin.Left, 0, frameworkElement.DesiredSize.Width, frameworkElement.DesiredSize.Height);
                        break;
                }
            }
            return returnRect;
        }
    }
}
