using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// One unbroken run of a trace's line: its points in plot-area pixels, drawn as a polyline
    /// with the segment's stroke (a template, such as a style palette's, may draw it instead).
    /// </summary>
    public class TraceSegment : Control
    {
        public static readonly DependencyProperty PointsProperty = DependencyProperty.Register(
            "Points", typeof(PointCollection), typeof(TraceSegment),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(
            "Stroke", typeof(Brush), typeof(TraceSegment),
            new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register(
            "StrokeThickness", typeof(double), typeof(TraceSegment),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty StrokeDashArrayProperty = DependencyProperty.Register(
            "StrokeDashArray", typeof(DoubleCollection), typeof(TraceSegment),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public PointCollection Points
        {
            get { return (PointCollection)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }

        public DoubleCollection StrokeDashArray
        {
            get { return (DoubleCollection)GetValue(StrokeDashArrayProperty); }
            set { SetValue(StrokeDashArrayProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            PointCollection points = Points;
            if (Template != null || points == null || points.Count < 2)
            {
                return;
            }

            var pen = new Pen(Stroke, StrokeThickness);
            if (StrokeDashArray != null)
            {
                pen.DashStyle = new DashStyle(StrokeDashArray, 0);
            }

            drawingContext.DrawGeometry(null, pen, CreatePolyline(points));
        }

        /// <summary>An open line through the points, in order.</summary>
        internal static StreamGeometry CreatePolyline(System.Collections.Generic.IList<Point> points)
        {
            var geometry = new StreamGeometry();
            using (StreamGeometryContext context = geometry.Open())
            {
                context.BeginFigure(points[0], false, false);
                for (int i = 1; i < points.Count; i++)
                {
                    context.LineTo(points[i], true, false);
                }
            }

            geometry.Freeze();
            return geometry;
        }
    }
}
