using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace OSIsoft.PISymbols.Symbols
{
    // Derive a new type from Control.
    public class Strip : Control
    {
        /// <summary>
        /// Rect values start at zero, so the band stays empty until a size, position or orientation
        /// change runs Update.
        /// </summary>
        public Strip()
        {
            // Makes the control look up its default template under the Strip key instead of the
            // key for Control.
            DefaultStyleKey = typeof(Strip);

            // Set default values
            RectHeight = 0;
            RectWidth = 0;
            RectTop = 0;
            RectLeft = 0;

            // We need to track the size of the control, since the Rect position/size is dependent 
            // upon knowing the control's dimensions. Perform our calcualttions in the SizeChanged handler
            // 
            SizeChanged += Rect_SizeChanged;
        }

        // Fire when the size changes. We want to keep the rectangle aligned with the new size.
        // 
        private void Rect_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Clipping and the cross-axis length read ActualWidth and ActualHeight, so the
            // rectangle has to be recomputed whenever either one changes.
            Update();
        }

        //DependencyProperty for Fill property.
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register(
          "Fill", typeof(System.Windows.Media.Brush), typeof(Strip),
          new PropertyMetadata(new SolidColorBrush(Colors.Blue)));

        /// <summary>
        /// Gets or sets the fill color of the drawing strip.
        /// </summary>
        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        //DependencyProperty for Orientation property.
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation",
            typeof(StripOrientation),
            typeof(Strip),
            new PropertyMetadata(StripOrientation.Horizontal, OrientationPropertyChangedCallback));

        /// <summary>
        /// Indicates if the strip is vertical or horizontal. Horizontal strips have a fixed height and
        /// settable width. Vertical strips have a fixed width and settable height.
        /// 
        /// Format: StripOrientation.Horizontal or StripOrientation.Vertical.
        /// </summary>
        public StripOrientation Orientation
        {
            get
            {
                return (StripOrientation)GetValue(OrientationProperty);
            }
            set
            {
                SetValue(OrientationProperty, value);
            }
        }

        // Fire when the orientation changes. New orientations change the calculations.
        protected static void OrientationPropertyChangedCallback(
            DependencyObject dependencyObject,
        DependencyPropertyChangedEventArgs e)
        {
            ((Strip)dependencyObject).Update();
        }

        //DependencyProperty for StartPosition property.
        public static readonly DependencyProperty StartPositionProperty =
            DependencyProperty.Register("StartPosition",
            typeof(double),
            typeof(Strip),
            new PropertyMetadata(0.0, StartPositionPropertyChangedCallback));

        /// <summary>
        /// Sets or gets the relative start position of the size element, relative to the width or height depending
        /// upon the orientation.
        /// </summary>
        public double StartPosition
        {
            get
            {
                return (double)GetValue(StartPositionProperty);
            }
            set
            {
                SetValue(StartPositionProperty, value);
            }
        }

        // Fire when the start position changes. New positions change the calculations.
        protected static void StartPositionPropertyChangedCallback(
            DependencyObject dependencyObject,
        DependencyPropertyChangedEventArgs e)
        {
            ((Strip)dependencyObject).Update();
        }

        //DependencyProperty for EndPosition property.
        public static readonly DependencyProperty EndPositionProperty =
            DependencyProperty.Register("EndPosition",
            typeof(double),
            typeof(Strip),
            new PropertyMetadata(0.0, EndPositionPropertyChangedCallback));

        /// <summary>
        /// Sets or gets the relative end position of the size element, relative to the width or height depending
        /// upon the orientation.
        /// </summary>
        public double EndPosition
        {
            get
            {
                return (double)GetValue(EndPositionProperty);
            }
            set
            {
                SetValue(EndPositionProperty, value);
            }
        }

        // Fire when the end position changes. New positions change the calculations.
        protected static void EndPositionPropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            ((Strip)dependencyObject).Update();
        }

        //DependencyProperty for RectLeft property.
        public static readonly DependencyProperty RectLeftProperty =
            DependencyProperty.Register("RectLeft",
            typeof(double),
            typeof(Strip),
            new PropertyMetadata(0.0, RectLeftPropertyChangedCallback));

        /// <summary>
        /// Sets or gets the left position of the rectangle element, relative the the StartPosition property.
        /// </summary>
        public double RectLeft
        {
            get
            {
                return (double)GetValue(RectLeftProperty);
            }
            private set
            {
                // The field is written before SetValue because the change callback reads the value
                // back through this field. If the order were reversed, the callback would see the
                // previous value.
                _RectLeft = value;
                SetValue(RectLeftProperty, _RectLeft);
            }
        }

        // Fire when the Rectangle's size changes. 
        protected static void RectLeftPropertyChangedCallback(
        DependencyObject dependencyObject,
        DependencyPropertyChangedEventArgs e)
        {
            // Passes a reader for _RectLeft, which holds the value last assigned through the
            // private setter, rather than the value in the event args. The other Rect callbacks
            // follow the same pattern.
            OSIsoft.PISymbols.Utilities.Utility.ReadOnlyPropertyChangedHandler<Strip>(dependencyObject,
                RectLeftProperty, () => ((Strip)dependencyObject)._RectLeft, "RectLeft");
        }
        private double _RectLeft;

        //DependencyProperty for RectTop property.
        public static readonly DependencyProperty RectTopProperty =
            DependencyProperty.Register("RectTop",
            typeof(double),
            typeof(Strip),
            new PropertyMetadata(0.0, RectTopPropertyChangedCallback));

        /// <summary>
        /// Sets or gets the top position of the rectangle element, relative the the StartPosition property.
        /// </summary>
        public double RectTop
        {
            get
            {
                return (double)GetValue(RectTopProperty);
            }
            private set
            {
                _RectTop = value;
                SetValue(RectTopProperty, _RectTop);
            }
        }

        // Fire when the Rectangle's size changes. 
        protected static void RectTopPropertyChangedCallback(
        DependencyObject dependencyObject,
        DependencyPropertyChangedEventArgs e)
        {
            OSIsoft.PISymbols.Utilities.Utility.ReadOnlyPropertyChangedHandler<Strip>(dependencyObject,
                RectTopProperty, () => ((Strip)dependencyObject)._RectTop, "RectTop");
        }
        private double _RectTop;

        //DependencyProperty for RectWidth property.
        public static readonly DependencyProperty RectWidthProperty =
            DependencyProperty.Register("RectWidth",
            typeof(double),
            typeof(Strip),
            new PropertyMetadata(0.0, RectWidthPropertyChangedCallback));

        /// <summary>
        /// Sets or gets the width of the rectangle element, based upon the StartPosition and EndPosition property.
        /// </summary>
        public double RectWidth
        {
            get
            {
                return (double)GetValue(RectWidthProperty);
            }
            private set
            {
                _RectWidth = value;
                SetValue(RectWidthProperty, _RectWidth);
            }
        }

        // Fire when the Rectangle's width changes. 
        protected static void RectWidthPropertyChangedCallback(
        DependencyObject dependencyObject,
        DependencyPropertyChangedEventArgs e)
        {
            OSIsoft.PISymbols.Utilities.Utility.ReadOnlyPropertyChangedHandler<Strip>(dependencyObject,
                RectWidthProperty, () => ((Strip)dependencyObject)._RectWidth, "RectWidth");
        }
        private double _RectWidth;

        //DependencyProperty for RectHeight property.
        public static readonly DependencyProperty RectHeightProperty =
            DependencyProperty.Register("RectHeight",
            typeof(double),
            typeof(Strip),
            new PropertyMetadata(0.0, RectHeightPropertyChangedCallback));

        /// <summary>
        /// Sets or gets the height of the rectangle element, based upon the StartPosition and EndPosition property.
        /// </summary>
        public double RectHeight
        {
            get
            {
                return (double)GetValue(RectHeightProperty);
            }
            private set
            {
                _RectHeight = value;
                SetValue(RectHeightProperty, _RectHeight);
            }
        }

        // Fire when the Rectangle's height changes. 
        protected static void RectHeightPropertyChangedCallback(
        DependencyObject dependencyObject,
        DependencyPropertyChangedEventArgs e)
        {
            OSIsoft.PISymbols.Utilities.Utility.ReadOnlyPropertyChangedHandler<Strip>(dependencyObject,
                RectHeightProperty, () => ((Strip)dependencyObject)._RectHeight, "RectHeight");
        }
        private double _RectHeight;

        // Called when the Strip is updated (new size, new position, new orientation)
        // This method does the math and updates the Rectangle
        // Rectangle height and width understand the ratio of the Strip's width and height and the 
        // new Start and End positions.
        //
        // Note this does not work if the strip has a Stretch = true property. The Control's
        // width and height are not known until the UI Framework has completed a full layout pass.
        // So the very first time the strip is drawn, the Rectange will not be rendered.
        private void Update()
        {
            // StartPosition and EndPosition are in the same units as ActualWidth and ActualHeight,
            // not fractions. They are clamped to 0..ActualWidth when horizontal or 0..ActualHeight
            // when vertical, and may come in either order. Example, horizontal with ActualWidth
            // 200: Start 150 and End 50 give RectLeft 50 and RectWidth 100. Start -10 and End 300
            // give RectLeft 0 and RectWidth 200.
            double pos1 = StartPosition;
            double pos2 = EndPosition;
            double newPos = 0.0;          // left for horizontal, top for vertical
            double newLength = 0.0;       // width for horizontal, height for vertical

            // Clip to ranges.
            //
            if (pos1 <= 0.0) pos1 = 0.0;
            if (pos2 <= 0.0) pos2 = 0.0;

            // An orientation other than Horizontal or Vertical matches neither case and leaves the
            // rectangle as it was.
            switch (Orientation)
            {
                case StripOrientation.Horizontal:
                    // Before the first layout pass ActualWidth is 0, so both positions clamp to 0
                    // and the band has zero width.
                    if (pos1 >= ActualWidth) pos1 = ActualWidth;
                    if (pos2 >= ActualWidth) pos2 = ActualWidth;

                    // Calculate Left and Width
                    if (pos2 >= pos1)
                    {
                        // Equal positions give a zero-length band at that position.
                        newPos = pos1;
                        newLength = pos2 - pos1;
                    }
                    else
                    {
                        newPos = pos2;
                        newLength = pos1 - pos2;
                    }

                    // Update Rectangle
                    RectTop = 0.0;
                    // The band always spans the full height; only its horizontal extent follows
                    // the positions.
                    RectHeight = ActualHeight;
                    RectLeft = newPos;
                    RectWidth = newLength;

                    break;

                case StripOrientation.Vertical:
                    if (pos1 > ActualHeight) pos1 = ActualHeight;
                    if (pos2 > ActualHeight) pos2 = ActualHeight;

                    // Calculate Top and Height
                    if (pos2 >= pos1)
                    {
                        newPos = pos1;
                        newLength = pos2 - pos1;
                    }
                    else
                    {
                        newPos = pos2;
                        newLength = pos1 - pos2;
                    }

                    // Update Rectangle
                    RectLeft = 0.0;
                    // Vertical mirrors horizontal: the band takes the full width, and its top and
                    // height come from the positions.
                    RectWidth = ActualWidth;
                    RectHeight = newLength;
                    RectTop = newPos;
                    break;
            }
        }
    }
}
