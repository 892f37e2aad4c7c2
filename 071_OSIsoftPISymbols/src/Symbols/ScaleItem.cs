/*
 * A WPF control that shows one scale label. OnApplyTemplate finds its display part, and
 * MeasureOverride measures it without limits. CheckVisibility tests, by orientation, whether the
 * measured size fits inside a grid rectangle; on success it stores edge points and a pending
 * margin. SetVisibility then applies that margin, ResetPosition zeroes it again, and CalcRect
 * records a relative rectangle for radial scales only.
 */
using System.Windows ;
using System.Windows.Controls ;


namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// ScaleItem -- defines a single scale position / value 
    /// </summary>
    public class ScaleItem : Control
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScaleItem"/> class.
        /// </summary>
        public ScaleItem()
        {
            // Ties the control to the default style keyed by its own type, which supplies the
            // template that OnApplyTemplate searches.
            DefaultStyleKey = typeof(ScaleItem);
        }
        #region - Overloads...
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Yields null when the template has no UIElement part of that name; CalcRect then
            // leaves RelRect unchanged.
            ScaleItemDisplayElement = GetTemplateChild("ScaleItemDisplayElement") as UIElement;
        }
        #endregion

        #region - Rectangle management...
        /// <summary>
        /// Stays null until CalcRect succeeds, so Rect can return null.
        /// </summary>
        Utility.RelativeRectangle RelRect;
        public Utility.RelativeRectangle Rect => RelRect;
        public void CalcRect(FrameworkElement panel, ScaleOrientation scaleOrientation)
        {
            if (panel == null)
            {
                return;
            }

            // ActualWidth and ActualHeight are zero before layout, so an unmeasured item is
            // skipped here, and CheckVisibility returns Collapsed for it.
            if (ScaleSize.Width > 0 || ScaleSize.Height > 0)
            {
                // Only radial scales record a rectangle, and only when the item fits within the
                // panel's actual size in both dimensions.
                if (scaleOrientation == ScaleOrientation.Radial)
                {
                    if (ScaleSize.Width <= panel.ActualWidth)
                    {
                        if (ScaleSize.Height <= panel.ActualHeight)
                        {
                            if (ScaleItemDisplayElement != null)
                                RelRect = new Utility.RelativeRectangle(ScaleItemDisplayElement, panel);
                        }
                    }
                }
            }
        }
        #endregion
        #region - Visibility management...
        public Visibility CheckVisibility(Rect grid, ScaleOrientation scaleOrientation)
        {
            if (ScaleSize.Width > 0 || ScaleSize.Height > 0)
            {
                if (scaleOrientation == ScaleOrientation.Horizontal)
                {
                    if (ScaleSize.Width <= grid.Width)
                    {
                        // The label is centred on Position; for example, Position 100 and width 40
                        // give corners (80,0) and (120,height), and a left margin of 80 when both
                        // corners lie inside the grid.
                        Point leftPoint = new Point(Position - (ScaleSize.Width / 2), 0);
                        Point rightPoint = new Point(Position + (ScaleSize.Width / 2), ScaleSize.Height);
                        if (grid.Contains(leftPoint) && grid.Contains(rightPoint))
                        {
                            LeftPoint = leftPoint;
                            RightPoint = rightPoint;
                            CustomMargin = new Thickness(leftPoint.X, 0, 0, 0);
                            return Visibility.Visible;
                        }
                        else
                        {
                            // Rect.Contains includes the edges, so the right corner fails only on
                            // X or Y. This path accepts the item when its right edge X is still
                            // within grid.Right, which lets a label taller than the grid show.
                            if (grid.Contains(leftPoint))
                            {
                                if (grid.Right >= Position + (ScaleSize.Width / 2))
                                {
                                    LeftPoint = leftPoint;
                                    RightPoint = rightPoint;
                                    CustomMargin = new Thickness(leftPoint.X,0,0,0);
                                    return Visibility.Visible;
                                }
                            }
                        }
                    }

                }
                else if (scaleOrientation == ScaleOrientation.Vertical)
                {
                    if (ScaleSize.Height <= grid.Height)
                    {
                        // Mirrors the horizontal case along Y: the label is centred vertically on
                        // Position, and the fallback lets a label wider than the grid show when
                        // its bottom stays within grid.Bottom.
                        Point leftPoint = new Point(0, Position - (ScaleSize.Height / 2));
                        Point rightPoint = new Point(ScaleSize.Width, Position + (ScaleSize.Height / 2));
                        if (grid.Contains(leftPoint) && grid.Contains(rightPoint))
                        {
                            LeftPoint = leftPoint;
                            RightPoint = rightPoint;
                            CustomMargin = new Thickness(0, leftPoint.Y, 0, 0);
                            return Visibility.Visible;
                        }
                        else
                        {
                            if (grid.Contains(leftPoint))
                            {
                                if (grid.Bottom >= Position + (ScaleSize.Height / 2))
                                {
                                    LeftPoint = leftPoint;
                                    RightPoint = rightPoint;
                                    CustomMargin = new Thickness(0, leftPoint.Y, 0, 0);
                                    return Visibility.Visible;
                                }
                            }
                        }
                    }
                }
                else if (scaleOrientation == ScaleOrientation.Radial)
                {
                    // Radial items are checked for size only, not position, and CustomMargin keeps
                    // whatever value it already had.
                    if (ScaleSize.Width <= grid.Width)
                    {
                        if (ScaleSize.Height <= grid.Height)
                        {
                            return Visibility.Visible;
                        }
                    }
                }
            }
            // Reached for a zero size, an item larger than the grid, an off-grid position, or an
            // orientation not handled above.
            return Visibility.Collapsed;
        }
        #endregion
        #region - Measurement override...
        protected override Size MeasureOverride(Size availableSize)
        {
            // measure the scale items without size constraints.
            availableSize.Height = double.PositiveInfinity;
            // With unbounded space the item reports its natural size, which ScaleSize later reads
            // back through ActualWidth and ActualHeight.
            availableSize.Width = double.PositiveInfinity;
            return base.MeasureOverride(availableSize);
        }
        #endregion
        #region Dependency properties...
        /// <summary>
        /// Position is a coordinate along the axis, in the same space as the grid rectangle passed
        /// to CheckVisibility.
        /// </summary>
        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register("Position", typeof(double), typeof(ScaleItem), new PropertyMetadata(0.0));
        /// <summary>
        /// Gets or sets priority
        /// </summary>
        public Priorities Priority { get; set; }
        /// <summary>
        /// Gets or sets the position. This is where the item needs to be on the scale.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        public double Position
        {
            get => (double)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }
        /// <summary>
        /// Only a successful CheckVisibility writes this, so call it before SetVisibility;
        /// otherwise an empty default margin or an earlier margin is applied.
        /// </summary>
        protected Thickness CustomMargin { get; set; }

        public Point LeftPoint { get; set; }
        public Point RightPoint { get; set; }
        /// <summary>
        /// Clears a margin applied by SetVisibility, without changing Visibility.
        /// </summary>
        public void ResetPosition()
        {
            Margin = new Thickness(0, 0, 0, 0);
        }
        public void SetVisibility()
        {
            Visibility = Visibility.Visible;
            Margin = CustomMargin;
        }
        public Size ScaleSize
        {
            get => new Size(ActualWidth, ActualHeight);
        }
        public string ScaleLabel
        {
            get => GetValue(ScaleLabelProperty) as string;
            set => SetValue(ScaleLabelProperty, value);
        }
        public UIElement ScaleItemDisplayElement { get; set; }
        /// <summary>
        /// Registered with no metadata, so ScaleLabel is null until set;
        /// ScaleItems.NumberofEmptyItems counts collapsed items whose label is null or empty.
        /// </summary>
        public static readonly DependencyProperty ScaleLabelProperty = DependencyProperty.Register("ScaleLabel", typeof(string), typeof(ScaleItem), null);
        #endregion
    }
}
