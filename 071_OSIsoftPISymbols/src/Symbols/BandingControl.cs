/*
 * Draws alternating horizontal bands as rectangles in the template's BandRoot canvas. The Y values
 * of Points mark the band boundaries, ordered from bottom to top. CreateBands rebuilds all
 * rectangles when Points change, or when the first resize finds none. ReformatBands only recolours
 * the bands when a brush changes, and later resizes only stretch their width.
 */
namespace OSIsoft.PISymbols.Symbols
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;

    [TemplatePart(Name =  "BandRoot", Type = typeof(Canvas))]
    public class BandingControl : Control
    {
        public static readonly DependencyProperty PointsProperty = 
            DependencyProperty.Register("Points", typeof(PointCollection), typeof(BandingControl), new PropertyMetadata(null, OnPointsChanged));
        /// <summary>
        /// The default Fill is white at low alpha and AltFill defaults to transparent;
        /// even-numbered bands use AltFill.
        /// </summary>
        public static readonly DependencyProperty FillProperty = 
            DependencyProperty.Register("Fill", typeof(Brush), typeof(BandingControl), new PropertyMetadata(new SolidColorBrush { Color = Color.FromArgb(25, 255, 255, 255) }, OnColorChanged));
        public static readonly DependencyProperty AltFillProperty = 
            DependencyProperty.Register("AltFill", typeof(Brush), typeof(BandingControl), new PropertyMetadata(new SolidColorBrush { Color = Colors.Transparent }, OnColorChanged));

        private Canvas bandRoot;

        public BandingControl()
        {
            DefaultStyleKey = typeof(BandingControl);
        }

        public PointCollection Points
        {
            get { return (PointCollection)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        public Brush AltFill
        {
            get { return (Brush)GetValue(AltFillProperty); }
            set { SetValue(AltFillProperty, value); }
        }

        /// <summary>
        /// SizeChanged is hooked here, so bands are built or widened only once a template has
        /// supplied BandRoot.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            bandRoot = GetTemplateChild("BandRoot") as Canvas;

            SizeChanged += OnSizeChanged;
        }

        private static void OnPointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BandingControl)d).CreateBands();
        }

        private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BandingControl)d).ReformatBands();
        }

        /// <summary>
        /// Before the first layout ActualHeight is 0, so ValidatePoints rejects the points and no
        /// bands exist; the first resize that finds an empty canvas builds them. Later resizes only
        /// widen the rectangles, and tops and heights stay as built.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (bandRoot == null)
                return;

            if (bandRoot.Children.Count == 0)
            {
                CreateBands();
                return;
            }

            foreach (Rectangle child in bandRoot.Children)
            {
                child.Width = e.NewSize.Width;
            }
        }

        /// <summary>
        /// Recolours in child order, which matches creation order, so the even/odd brush pattern is
        /// kept.
        /// </summary>
        private void ReformatBands()
        {
            if (bandRoot == null)
                return;

            int bandNum = 0;
            foreach (Rectangle rect in bandRoot.Children)
            {
                rect.Fill = GetBandBrush(bandNum++);
            }
        }

        /// <summary>
        /// Band i runs from point i down to the previous point, or down to the bottom for the first
        /// one. Example: height 100 with Y values 80, 50 and 20 gives 80-100 (AltFill), 50-80
        /// (Fill), 20-50 (AltFill) and a top band 0-20 (Fill).
        /// </summary>
        private void CreateBands()
        {
            if (bandRoot == null)
                return;

            bandRoot.Children.Clear();

            if (!ValidatePoints())
                return;

            int pointCount = Points.Count;

            for (int i = 0; i < pointCount; i++)
            {
                Point point = Points[i];
                Rectangle rect = MakeBandingRect(i);

                Canvas.SetTop(rect, point.Y);

                if (i == 0)
                {
                    rect.Height = (ActualHeight - point.Y);
                }
                else
                {
                    Point lastPoint = Points[i-1];
                    rect.Height = (lastPoint.Y - point.Y);
                }
            }

            // Extra band from the top of the canvas down to the last point.
            Rectangle topRect = MakeBandingRect(pointCount);
            Canvas.SetTop(topRect, 0);
            topRect.Height = Points[pointCount - 1].Y;
        }

        /// <summary>
        /// Every band is left-aligned at the first point's X, is as wide as the control, and is
        /// added to the canvas before it is returned.
        /// </summary>
        private Rectangle MakeBandingRect(int i)
        {
            Rectangle rect = new Rectangle();
            double rectLeft = Points[0].X;

            Canvas.SetLeft(rect, rectLeft);

            rect.Fill = GetBandBrush(i);
            rect.Width = ActualWidth;

            bandRoot.Children.Add(rect);

            return rect;
        }

        private Brush GetBandBrush(int i)
        {
            if (i % 2 == 0)
            {
                return AltFill;
            }
            return Fill;
        }

        /// <summary>
        /// Accepts only a non-empty list whose last Y is above 0, whose first Y is below
        /// ActualHeight and whose Y values strictly decrease, so every band height is positive.
        /// </summary>
        private bool ValidatePoints()
        {
            if (Points == null || Points.Count == 0)
                return false;

            Point lastPoint = new Point(double.NaN, double.NaN);
            bool first = true;

            int pointCount = Points.Count;
            if (Points[pointCount - 1].Y <= 0)
                return false;

            foreach (Point point in Points)
            {
                if (first)
                {
                    if (point.Y >= ActualHeight)
                        return false;

                    first = false;
                }
                else
                {
                    if (point.Y >= lastPoint.Y)
                        return false;
                }

                lastPoint = point;
            }
            return true;
        }
    }
}
