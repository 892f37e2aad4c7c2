/*
 * Holds, for a templated control, the point sets to be marked (data, error and colour-blind
 * points), the styles for data and error markers and a default brush. The class has no drawing
 * code of its own, so what appears comes from its template. A Markers element whose templated
 * parent is this control and that has no Stroke of its own binds its Stroke to DefaultColor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace OSIsoft.PISymbols.Symbols
{
    public class MarkerArea : Control
    { 
        public PointCollection DataPoints
        {
            get { return GetValue(DataPointsProperty) as PointCollection; }
            set { SetValue(DataPointsProperty, value); }
        }

        /// <summary>
        /// Registered with no metadata, so the default value is null and no change callback runs;
        /// the constructor gives each instance its own empty collection.
        /// </summary>
        public static readonly DependencyProperty DataPointsProperty =
            DependencyProperty.Register("DataPoints", typeof(PointCollection), typeof(MarkerArea), null);

        public PointCollection ErrorPoints
        {
            get { return GetValue(ErrorPointsProperty) as PointCollection; }
            set { SetValue(ErrorPointsProperty, value); }
        }
        public static readonly DependencyProperty ErrorPointsProperty =
            DependencyProperty.Register("ErrorPoints", typeof(PointCollection), typeof(MarkerArea), null);

        public Style DataStyle
        {
            get { return GetValue(DataStyleProperty) as Style; }
            set { SetValue(DataStyleProperty, value); }
        }

        public static readonly DependencyProperty DataStyleProperty =
            DependencyProperty.Register("DataStyle", typeof(Style), typeof(MarkerArea), null);

        public Style ErrorStyle
        {
            get { return GetValue(ErrorStyleProperty) as Style; }
            set { SetValue(ErrorStyleProperty, value); }
        }

        public static readonly DependencyProperty ErrorStyleProperty =
            DependencyProperty.Register("ErrorStyle", typeof(Style), typeof(MarkerArea), null);

        /// <summary>
        /// Fallback marker brush, read through a TemplatedParent binding by Markers elements that
        /// have no Stroke set.
        /// </summary>
        public Brush DefaultColor
        {
            get { return GetValue(DefaultColorProperty) as Brush; }
            set { SetValue(DefaultColorProperty, value); }
        }

        public static readonly DependencyProperty DefaultColorProperty =
            DependencyProperty.Register("DefaultColor", typeof(Brush), typeof(MarkerArea), null);

        public MarkerArea()
        {
            // Makes the control look up its default style, and with it the template, by its own
            // type.
            this.DefaultStyleKey = typeof(MarkerArea);

            // Fresh collections per instance mean no two controls share one point set and bindings
            // see empty sets instead of null.
            ErrorPoints = new PointCollection();
            DataPoints = new PointCollection();
            ColorblindPoints = new PointCollection();
        }

        public PointCollection ColorblindPoints
        {
            get { return GetValue(ColorblindPointsProperty) as PointCollection; }
            set { SetValue(ColorblindPointsProperty, value); }
        }

        public static readonly DependencyProperty ColorblindPointsProperty =
            DependencyProperty.Register("ColorblindPoints", typeof(PointCollection), typeof(MarkerArea), null);
    }
}
