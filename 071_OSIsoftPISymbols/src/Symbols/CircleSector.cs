/*
 * Computes the geometry of a pie-chart wedge from a start and end angle and the control's actual
 * size. It publishes the results as dependency properties that the control's default style, keyed
 * by the CircleSector type, can bind to draw an arc. The results are StartPoint, EndPoint,
 * CenterPoint, LabelPoint, ArcSize, IsLargeArc and SweepDirection. SetPositions recomputes every
 * one of these on each size change and whenever DegreeStart or DegreeEnd changes. Each computed
 * property has a private setter that writes a backing field before the dependency property, and a
 * change callback handing that field to Utility.ReadOnlyPropertyChangedHandler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using OSIsoft.PISymbols.Symbols.Properties;

namespace OSIsoft.PISymbols.Symbols
{
    public class CircleSector : Control
    {
        public CircleSector()
        {
            DefaultStyleKey = typeof(CircleSector);
            // The radius depends on ActualWidth and ActualHeight, so every resize must recompute
            // all positions.
            this.SizeChanged += Wedge_SizeChanged;
        }

        void Wedge_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetPositions();
        }

        /// <summary>
        /// Backing field read by StartPointPropertyChangedCallback; it holds the last value
        /// SetPositions wrote.
        /// </summary>
        Point _StartPoint = new Point(0, 0);
        public static readonly DependencyProperty StartPointProperty =
            DependencyProperty.Register("StartPoint", typeof(Point), typeof(CircleSector),
            new PropertyMetadata(
                new Point(0, 0),
                new PropertyChangedCallback(StartPointPropertyChangedCallback)
                ));

        public Point StartPoint
        {
            get
            {
                return (Point)GetValue(StartPointProperty);
            }
            private set
            {
                _StartPoint = value;
                // The field is updated before SetValue, so the callback raised by SetValue reads
                // the new point.
                SetValue(StartPointProperty, _StartPoint);
            }
        }

        protected static void StartPointPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            Utility.ReadOnlyPropertyChangedHandler<CircleSector>(dependencyObject, StartPointProperty,
                                                                () => ((CircleSector)dependencyObject)._StartPoint,
                                                                "StartPoint");
        }

        Point _EndPoint = new Point(0, 0);
        public static readonly DependencyProperty EndPointProperty =
            DependencyProperty.Register("EndPoint", typeof(Point), typeof(CircleSector),
            new PropertyMetadata(
                new Point(0, 0),
                new PropertyChangedCallback(EndPointPropertyChangedCallback)
                ));

        public Point EndPoint
        {
            get
            {
                return (Point)GetValue(EndPointProperty);
            }
            private set
            {
                _EndPoint = value;
                SetValue(EndPointProperty, _EndPoint);
            }
        }

        protected static void EndPointPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            Utility.ReadOnlyPropertyChangedHandler<CircleSector>(dependencyObject, EndPointProperty,
                                                                () => ((CircleSector)dependencyObject)._EndPoint,
                                                                "EndPoint");
        }

        /// <summary>
        /// The wedge's centre is always (radius, radius), so the circle sits against the top-left
        /// corner rather than being centred in the longer dimension.
        /// </summary>
        Point _CenterPoint = new Point(0, 0);
        public static readonly DependencyProperty CenterPointProperty =
            DependencyProperty.Register("CenterPoint", typeof(Point), typeof(CircleSector),
            new PropertyMetadata(
                new Point(0, 0),
                new PropertyChangedCallback(CenterPointPropertyChangedCallback)
                ));

        public Point CenterPoint
        {
            get
            {
                return (Point)GetValue(CenterPointProperty);
            }
            private set
            {
                _CenterPoint = value;
                SetValue(CenterPointProperty, _CenterPoint);
            }
        }

        protected static void CenterPointPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            Utility.ReadOnlyPropertyChangedHandler<CircleSector>(dependencyObject, CenterPointProperty,
                                                                () => ((CircleSector)dependencyObject)._CenterPoint,
                                                                "CenterPoint");
        }

        Point _LabelPoint = new Point(0, 0);
        public static readonly DependencyProperty LabelPointProperty =
            DependencyProperty.Register("LabelPoint", typeof(Point), typeof(CircleSector),
            new PropertyMetadata(
                new Point(0, 0),
                new PropertyChangedCallback(LabelPointPropertyChangedCallback)
                ));

        public Point LabelPoint
        {
            get
            {
                return (Point)GetValue(LabelPointProperty);
            }
            private set
            {
                _LabelPoint = value;
                SetValue(LabelPointProperty, _LabelPoint);
            }
        }

        protected static void LabelPointPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            Utility.ReadOnlyPropertyChangedHandler<CircleSector>(dependencyObject, LabelPointProperty,
                                                                () => ((CircleSector)dependencyObject)._LabelPoint,
                                                                "LabelPoint");
        }

        public static readonly DependencyProperty SectorLabelProperty =
            DependencyProperty.Register("SectorLabel", typeof(string), typeof(CircleSector),
            new PropertyMetadata(
                ""
                ));

        public string SectorLabel
        {
            get { return GetValue(SectorLabelProperty) as string; }
            set
            {
                SetValue(SectorLabelProperty, value);
            }
        }

        /// <summary>
        /// Both width and height equal the radius, giving a circular rather than elliptical arc.
        /// </summary>
        Size _ArcSize = new Size(0, 0);
        public static readonly DependencyProperty ArcSizeProperty =
            DependencyProperty.Register("ArcSize", typeof(Size), typeof(CircleSector),
            new PropertyMetadata(
                new Size(0, 0),
                new PropertyChangedCallback(ArcSizePropertyChangedCallback)
                ));

        public Size ArcSize
        {
            get
            {
                var size = (Size)GetValue(ArcSizeProperty);

                return size;
            }
            private set
            {
                _ArcSize = value;
                SetValue(ArcSizeProperty, _ArcSize);
            }
        }

        protected static void ArcSizePropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            Utility.ReadOnlyPropertyChangedHandler<CircleSector>(dependencyObject, ArcSizeProperty,
                                                                () => ((CircleSector)dependencyObject)._ArcSize,
                                                                "ArcSize");
        }

        /// <summary>
        /// Set when the span between the two angles is more than 180 degrees, so the arc takes the
        /// long way round.
        /// </summary>
        bool _IsLargeArc = false;
        public static readonly DependencyProperty IsLargeArcProperty =
            DependencyProperty.Register("IsLargeArc", typeof(bool), typeof(CircleSector),
            new PropertyMetadata(
                false,
                new PropertyChangedCallback(IsLargeArcPropertyChangedCallback)
               ));

        public bool IsLargeArc
        {
            get
            {
                // Read as a nullable bool so that a stored value that is not a bool yields false
                // instead of throwing.
                bool? value = GetValue(IsLargeArcProperty) as bool?;
                if (!value.HasValue)
                    return false;

                return value.Value;
            }
            private set
            {
                _IsLargeArc = value;
                SetValue(IsLargeArcProperty, _IsLargeArc);
            }
        }

        protected static void IsLargeArcPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            Utility.ReadOnlyPropertyChangedHandler<CircleSector>(dependencyObject, IsLargeArcProperty,
                                                                () => ((CircleSector)dependencyObject)._IsLargeArc,
                                                                "IsLargeArc");
        }

        public static readonly DependencyProperty DegreeEndProperty = DependencyProperty.Register(
            "DegreeEnd",
            typeof(double),
            typeof(CircleSector),
            new PropertyMetadata(0.0, DegreePropertyChanged));

        public double DegreeEnd
        {
            get => (double)GetValue(DegreeEndProperty);
            set => SetValue(DegreeEndProperty, value);
        }

        /// <summary>
        /// Rejects any value that ScaleCalc.IsValidDouble does not accept, throwing
        /// ArgumentException with a localized message and the property name as the parameter name.
        /// </summary>
        private static void CheckRadialRange(double value, string popertyName)
        {
            if (!ScaleCalc.IsValidDouble(value))
            {
                throw new ArgumentException(
                    string.Format(
                        System.Globalization.CultureInfo.CurrentUICulture,
                        Properties.Resources.PROPERTY_INVALID,
                        value),
                    popertyName);
            }

        }

        /// <summary>
        /// Both angles are validated whenever either one changes. If either is rejected, the
        /// exception is thrown before SetPositions, so the computed points keep their previous
        /// values.
        /// </summary>
        public static void DegreePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs eventArgs)
        {
            var slice = obj as CircleSector;
            CheckRadialRange(slice.DegreeStart, nameof(slice.DegreeStart));
            CheckRadialRange(slice.DegreeEnd, nameof(slice.DegreeEnd));
            slice.SetPositions();
        }

        public static readonly DependencyProperty DegreeStartProperty = DependencyProperty.Register(
            "DegreeStart",
            typeof(double),
            typeof(CircleSector),
            new PropertyMetadata(0.0, DegreePropertyChanged));

        public double DegreeStart
        {
            get => (double)GetValue(DegreeStartProperty);
            set => SetValue(DegreeStartProperty, value);
        }

        /// <summary>
        /// Angles use 0 at the top of the circle and grow clockwise. Subtracting 90 converts them
        /// to CalcPoint's convention, where 0 points right. Example: a 100×80 control with
        /// DegreeStart 0 and DegreeEnd 90 gives radius 40 and centre (40, 40). The start angle
        /// becomes 270, giving StartPoint (40, 0), and the end becomes 0, giving EndPoint (80, 40).
        /// The span is 90, so the sweep is Clockwise and IsLargeArc is false. The mid angle is 315,
        /// placing LabelPoint at about (56.1, 23.9).
        /// </summary>
        internal void SetPositions()
        {

            // Half of the smaller dimension, so the full circle fits the control; a zero-size
            // control gives radius 0 and every point at the origin.
            var actualRadius = Math.Min(ActualHeight, ActualWidth) / 2.0;

            ArcSize = new Size(actualRadius, actualRadius);

            var translatedStartAngle = DegreeStart - 90;
            // A single wrap by 360; for example, a start of 45 becomes −45 and then 315.
            if (translatedStartAngle < 0)
                translatedStartAngle = 360 + translatedStartAngle;

            var translatedEndAngle = DegreeEnd - 90;
            if (translatedEndAngle < 0)
                translatedEndAngle = 360 + translatedEndAngle;

            // The sign decides direction. A positive span draws clockwise; zero or negative draws
            // counterclockwise.
            var totalAngle = DegreeEnd - DegreeStart;

            if (totalAngle > 0)
                SweepDirection = SweepDirection.Clockwise;
            else
                SweepDirection = SweepDirection.Counterclockwise;

            // Halfway along the span from the translated start; a result of 360 or more is wrapped
            // once.
            var midAngle = (totalAngle * 0.5) + translatedStartAngle;
            if (midAngle >= 360.0)
                midAngle -= 360;

            CenterPoint = new Point(actualRadius, actualRadius);

            StartPoint = CalcPoint(actualRadius, translatedStartAngle, CenterPoint);
            EndPoint = CalcPoint(actualRadius, translatedEndAngle, CenterPoint);
            IsLargeArc = Math.Abs(DegreeEnd - DegreeStart) > 180;

            // The label sits on the bisecting ray at 0.57 of the radius, inside the wedge rather
            // than on its rim.
            LabelPoint = CalcPoint(actualRadius * 0.57, midAngle, CenterPoint);
        }

        /// <summary>
        /// The angle is converted from degrees to radians, and cos and sin are offset from the
        /// centre. Screen y grows downward, so increasing angles move clockwise on screen; 90 gives
        /// the bottom point (cx, cy + r).
        /// </summary>
        private static Point CalcPoint(double radius, double degree, Point CenterPoint)
        {
            var angle = (Math.PI * degree) / 180;

            var x = Math.Cos(angle) * radius + CenterPoint.X;
            var y = Math.Sin(angle) * radius + CenterPoint.Y;
            return new Point(x, y);
        }

        public static readonly DependencyProperty RotationAngleProperty = DependencyProperty.Register(
            "RotationAngle",
            typeof(double),
            typeof(CircleSector),
            new PropertyMetadata(0.0));

        public double RotationAngle
        {
            get => (double)GetValue(RotationAngleProperty);
            set => SetValue(RotationAngleProperty, value);
        }

        SweepDirection _SweepDirection = SweepDirection.Clockwise;
        public static readonly DependencyProperty SweepDirectionProperty =
            DependencyProperty.Register("SweepDirection", typeof(SweepDirection), typeof(CircleSector),
            new PropertyMetadata(
                SweepDirection.Clockwise,
                new PropertyChangedCallback(SweepDirectionPropertyChangedCallback)
               ));
        
        public SweepDirection SweepDirection
        {
            get
            {
                // A stored value that is not a SweepDirection falls back to Clockwise, matching
                // the registered default.
                var value = GetValue(SweepDirectionProperty) as SweepDirection?;
                if (!value.HasValue)
                    return SweepDirection.Clockwise;

                return value.Value;
            }
            private set
            {
                _SweepDirection = value;
                SetValue(SweepDirectionProperty, _SweepDirection);
            }
        }

        protected static void SweepDirectionPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            Utility.ReadOnlyPropertyChangedHandler<CircleSector>(dependencyObject, SweepDirectionProperty,
                                                                () => ((CircleSector)dependencyObject)._SweepDirection,
                                                                "SweepDirection");
        }
    }
}
