/*
 * Draws one copy of a marker shape at every point of a collection, all held in a single Path
 * placed in Content. Replacing Points or Shape rebuilds the whole path, while changing Stroke
 * recolours the existing path in place, or builds it when there is none yet. Each copy comes from
 * ClonePathFigure, which shifts the shape's start point and segment points by the target point.
 * When no Stroke is set, OnApplyTemplate binds it to the templated parent's DefaultColor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using OSIsoft.PISymbols.LogManager;

namespace OSIsoft.PISymbols.Symbols
{
    public class Markers : ContentControl
    {
        public Markers()
        { }

        #region Properties
        // Using a DependencyProperty as the backing store for Points.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PointsProperty =
            DependencyProperty.Register("Points", typeof(PointCollection), typeof(Markers), new PropertyMetadata(null, OnPointsChanged));

        public PointCollection Points
        {
            get { return GetValue(PointsProperty) as PointCollection; }
            set { SetValue(PointsProperty, value); }
        }

        /// <summary>
        /// PointsProperty value changed
        /// </summary>
        private static void OnPointsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            Markers src = obj as Markers;
            if (src != null)
                src.CreateMarkers();
        }

        // Using a DependencyProperty as the backing store for Shape.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ShapeProperty =
            DependencyProperty.Register("Shape", typeof(PathFigure), typeof(Markers), new PropertyMetadata(null, OnShapeChanged));

        public PathFigure Shape
        {
            get { return (PathFigure)GetValue(ShapeProperty); }
            set { SetValue(ShapeProperty, value); }
        }

        /// <summary>
        /// ShapeProperty value changed
        /// </summary>
        private static void OnShapeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            Markers src = obj as Markers;
            if (src != null)
                src.CreateMarkers();
        }

        // Using a DependencyProperty as the backing store for Stroke.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register("Stroke", typeof(Brush), typeof(Markers), new PropertyMetadata(null, OnStrokeChanged));

        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        /// <summary>
        /// StrokeProperty value changed
        /// </summary>
        private static void OnStrokeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            Markers src = obj as Markers;
            // With a path already built, a null Stroke removes it and any other brush recolours
            // both outline and fill without rebuilding the geometry; with no path yet, a full
            // build is attempted.
            if (src != null && src.MarkerPath != null)
            {
                if (e.NewValue == null)
                    src.MarkerPath = null;
                else
                {
                    src.MarkerPath.Stroke = (Brush)e.NewValue;
                    src.MarkerPath.Fill = (Brush)e.NewValue;
                }
            }
            else if (src != null)
                src.CreateMarkers();
        }

        /// <summary>
        /// Content doubles as the store for the built path; reading gives null whenever Content
        /// holds anything other than a Path.
        /// </summary>
        private Path MarkerPath
        {
            get { return Content as Path; }
            set { Content = value; }
        }
        #endregion

        /// <summary>
        /// ApplyTemplate Handler
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Only a still-null Stroke is bound to the templated parent's DefaultColor, so an
            // explicit Stroke wins; when the binding supplies a brush, the resulting Stroke change
            // triggers the first build.
            if (Stroke == null)
            {
                Binding bnd_stroke = new Binding();
                bnd_stroke.RelativeSource = new RelativeSource();
                bnd_stroke.RelativeSource.Mode = RelativeSourceMode.TemplatedParent;
                bnd_stroke.Path = new PropertyPath("DefaultColor");
                SetBinding(Markers.StrokeProperty, bnd_stroke);
            }
        }

        private void CreateMarkers()
        {
            // Clearing first means that any missing input (no points, no shape, no stroke) leaves
            // the control empty instead of showing stale markers.
            MarkerPath = null;

            if (Points == null || Points.Count < 1 ||
                Shape == null)
                return;

            if (Stroke == null)
                return;

            // All copies go into one geometry so that a single Path draws every marker; Freeze
            // makes the geometry unmodifiable once built.
            PathGeometry PG = new PathGeometry();
            Path path;

            foreach (Point pt in Points)
            {
                PG.Figures.Add(ClonePathFigure(pt, Shape));
            }
            PG.Freeze();

            path = new Path();
            path.StrokeLineJoin = PenLineJoin.Bevel;
            // Fill and Stroke share one brush, so filled figures render as markers of a single
            // solid colour.
            path.Fill = Stroke;
            path.Stroke = Stroke;
            path.Data = PG;

            MarkerPath = path;
        }

        /// <summary>
        /// Returns a new figure with the source's closed and filled flags and every point shifted
        /// by offset; e.g. a shape starting at (-2,-2) placed at (10,5) starts at (8,3). The source
        /// figure is left unchanged, so one Shape serves every point.
        /// </summary>
        internal static PathFigure ClonePathFigure(Point offset, PathFigure src)
        {
            PathFigure result = new PathFigure();
            result.IsClosed = src.IsClosed;
            result.IsFilled = src.IsFilled;
            result.StartPoint = OffsetPoint(src.StartPoint, offset);

            foreach (PathSegment seg in src.Segments)
            {
                PolyLineSegment pls = seg as PolyLineSegment;
                if (pls != null)
                    result.Segments.Add(new PolyLineSegment { Points = CopyPoints(offset, pls.Points) });
                else
                {
                    ArcSegment arcSeg = seg as ArcSegment;
                    if (arcSeg != null)
                    {
                        // An arc's Size holds its radii, not a position, so it is copied unshifted
                        // along with the large-arc flag and the sweep direction.
                        result.Segments.Add(new ArcSegment
                        {
                            Point = OffsetPoint(arcSeg.Point, offset),
                            Size = arcSeg.Size,
                            IsLargeArc = arcSeg.IsLargeArc,
                            SweepDirection = arcSeg.SweepDirection
                        });
                    }
                    else
                    {
                        LineSegment lineSeg = seg as LineSegment;
                        if (lineSeg != null)
                            result.Segments.Add(new LineSegment { Point = OffsetPoint(lineSeg.Point, offset) });
                        else
                        {
                            // Any other segment type is logged and left out of the copy, so the
                            // marker is drawn without that segment.
                            Log.AddLogEntry(new Markers(), "PISymbols_Marker", "Error_Marker", ErrorSeverity.Error, null, 4);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a new collection instead of shifting the source, which keeps the template shape
        /// intact for the next point.
        /// </summary>
        private static PointCollection CopyPoints(Point offset, PointCollection src)
        {
            PointCollection result = new PointCollection();
            foreach (Point pt in src)
            {
                result.Add(OffsetPoint(pt, offset));
            }

            return result;
        }

        private static Point OffsetPoint(Point pt, Point offset)
        {
            return new Point(pt.X + offset.X, pt.Y + offset.Y);
        }
    }
}
