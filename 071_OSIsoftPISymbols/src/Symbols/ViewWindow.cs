using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// This class defines properties that specify a view box into which the content is rendered.
    /// </summary>
    public class ViewWindow : ContentControl
    {
        public ViewWindow()
        {
            SizeChanged += ViewWindow_SizeChanged;
        }

        private void ViewWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // if the parent canvas changes we need to run the transformations again.
            ApplyTransform();
        }

        /// <summary>
        /// The content is measured unconstrained so its full desired size is known, while the
        /// control itself asks for no space and takes whatever the parent gives.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            // we need to measure the content
            base.MeasureOverride(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return new Size(0, 0);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (VisualTreeHelper.GetChildrenCount(this) > 0)
            {
                var child = VisualTreeHelper.GetChild(this, 0) as UIElement;// should always just be one

                if (child != null)
                {
                    scale = 0;

                    // With a zero, negative or infinite size on either side the scale stays 0,
                    // collapsing the content.
                    if ((finalSize.Height > 0 && finalSize.Width > 0) && (boxHeight > 0 && boxWidth > 0) && !double.IsInfinity(finalSize.Height) && !double.IsInfinity(finalSize.Width))
                    {
                        // Uniform fit: the tighter side decides the scale, so a 200x100 window
                        // with a 100x100 box gives scale 1 and content centred with 50 on each
                        // side.
                        if (finalSize.Width/finalSize.Height > boxWidth/boxHeight)
                        {
                            scale = finalSize.Height/boxHeight;
                        }
                        else
                        {
                            scale = finalSize.Width/boxWidth;
                        }
                    }
                    
                    double height = (finalSize.Height - boxHeight*scale)/2; 
                    double width = (finalSize.Width - boxWidth*scale)/2;
                    child.Arrange(new Rect(new Point(width, height), new Size(child.DesiredSize.Width, child.DesiredSize.Height)));
                }
            }
            // The render transform does the fitting, so the returned size only needs to fill the
            // slot.
            return finalSize; //what we are returning does not matter we se the scale transform to make it fit the needed size
        }

        /// <summary>
        /// Attached properties can be hard to get a reference on.  When they are applied
        /// the transform will be applied to the actual geometry as it's arranged.  This allows
        /// us to work around that obstacle.  Since there's no danger of a recursive arrange
        /// since we aren't changing the underlying geometry we are fine with "dirtying" the 
        /// arrange.
        /// </summary>
        protected void ApplyTransform()
        {
            if (VisualTreeHelper.GetChildrenCount(this) > 0)
            {
                var child = VisualTreeHelper.GetChild(this, 0) as UIElement; // we want to get the first element since we only allow one child element
                TransformGroup t = child.RenderTransform as TransformGroup;

                // A new group replaces any existing transform on every call.
                t = BuildTransformGroup();
                var _sTransform = t.Children[0] as ScaleTransform;
                var _tTransform = t.Children[1] as TranslateTransform;

                //edge case: found when a trace symbol was used with the viewwindow.  Our view box for the plot area 
                //coordinates were 0,0, so we skipped translate transform completely.
                if (boxLeft != 0)
                {
                    _tTransform.X = boxLeft*scale*-1;
                }

                if (boxTop != 0)
                {
                    _tTransform.Y = boxTop*scale*-1;
                }

                _sTransform.ScaleX = scale;
                _sTransform.ScaleY = scale;
                child.RenderTransform = t; // this sets our transformations

                switch (Crop)
                {
                    // Display clips the content to the view box in its own coordinates; Window
                    // clips to this control's bounds instead.
                    case Crop.Display:
                        child.Clip = new RectangleGeometry{ Rect = new Rect(boxLeft,boxTop,boxWidth,boxHeight)};
                        Clip = null;
                        break;
                    case Crop.Window:
                        Clip = new RectangleGeometry { Rect = new Rect(0, 0, ActualWidth, ActualHeight) };
                        child.Clip = null;
                        break;
                    case Crop.None:
                        Clip = null;
                        child.Clip = null;
                        break;
                }
            }
        }

        private static TransformGroup BuildTransformGroup()
        {
            var transformGroup = new TransformGroup(); ;

            var scaleTransform = new ScaleTransform(); // we only need one scale transform.
            transformGroup.Children.Add(scaleTransform);

            var translateTransform = new TranslateTransform();
            transformGroup.Children.Add(translateTransform);

            return transformGroup;
        }

        /// <summary>
        /// Identifies the BoxProperty.
        /// </summary>
        /// <value>
        /// The Box.
        /// </value>
        public static readonly DependencyProperty ViewBoxProperty = DependencyProperty.Register(
            "ViewBox", typeof(Rect?), typeof(ViewWindow), new PropertyMetadata(null, OnViewBoxChanged)
        );

        public Rect? ViewBox
        {
            get
            {
                return (Rect?)GetValue(ViewBoxProperty);
            }
            set
            {
                SetValue(ViewBoxProperty, value);
            }
        }

        double boxLeft
        {
            get
            {
                return ((ViewBox) != null) ? ((Rect) ViewBox).Left : 0;
            }
        }

        double boxTop
        {
            get
            {
                return ((ViewBox) != null) ? ((Rect) ViewBox).Top : 0;
            }
        }

        double boxWidth
        {
            get
            {
                // Without a view box the content's own desired size acts as the box.
                if ((ViewBox) == null)
                {
                    if (VisualTreeHelper.GetChildrenCount(this) > 0)
                    {
                        var child = VisualTreeHelper.GetChild(this, 0) as UIElement;
                        return child.DesiredSize.Width;
                    }

                    return 0;
                }
                else
                {
                    return ((Rect)ViewBox).Width;
                }
            }
        }

        double boxHeight
        {
            get
            {
                if ((ViewBox) == null)
                {
                    if (VisualTreeHelper.GetChildrenCount(this) > 0)
                    {
                        var child = VisualTreeHelper.GetChild(this, 0) as UIElement;
                        return child.DesiredSize.Height;
                    }

                    return 0;
                }
                else
                {
                    return ((Rect) ViewBox).Height;
                }
            }
        }

        double scale = 1;

        private static void OnViewBoxChanged(DependencyObject obj,
           DependencyPropertyChangedEventArgs e)
        {
            ViewWindow w = obj as ViewWindow;
            if (w != null)
            {
                // Measure and layout are forced so scale is current before the transform is
                // rebuilt.
                w.InvalidateMeasure();
                w.UpdateLayout();
                w.ApplyTransform();
            }
        }

        public static readonly DependencyProperty CropProperty = DependencyProperty.Register(
            "Crop", typeof(Crop), typeof(ViewWindow), new PropertyMetadata(Crop.Display, OnCropChanged)
        );

        public Crop Crop
        {
            get { return (Crop)GetValue(CropProperty); }
            set { SetValue(CropProperty, value); }
        }

        private static void OnCropChanged(DependencyObject obj,
           DependencyPropertyChangedEventArgs e)
        {
            ViewWindow w = obj as ViewWindow;
            if (w != null)
            {
                w.ApplyTransform();
            }
        }

    }
}
