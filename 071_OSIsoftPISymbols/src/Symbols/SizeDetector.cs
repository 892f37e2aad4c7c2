/*
 * Exposes the actual width and height of its content, and the smaller of the two, as bindable
 * dependency properties. On every layout pass it watches the content if that is a
 * FrameworkElement, and otherwise watches itself. Switching the watched element moves the
 * SizeChanged hook and copies its sizes at once, and later size changes copy them again.
 */
namespace OSIsoft.PISymbols.Symbols
{
    using System.Windows;
    using System.Windows.Controls;

    public class SizeDetector : ContentControl
    {
        public static readonly DependencyProperty ActualWidthBindableProperty =
            DependencyProperty.Register("ActualWidthBindable", typeof(double), typeof(SizeDetector), new PropertyMetadata((double)0));

        public static readonly DependencyProperty ActualHeightBindableProperty =
            DependencyProperty.Register("ActualHeightBindable", typeof(double), typeof(SizeDetector), new PropertyMetadata((double)0));

        public static readonly DependencyProperty ActualMinimumWidthHeightBindableProperty =
            DependencyProperty.Register("ActualMinimumWidthHeightBindable", typeof(double), typeof(SizeDetector), new PropertyMetadata((double)0));

        private FrameworkElement _ContentWatch;

        public SizeDetector()
        {
            this.LayoutUpdated += SizeDetector_LayoutUpdated;
        }

        /// <summary>
        /// Equal values return early, so the assignment made on every layout pass only rewires the
        /// hook when the watched element actually changes.
        /// </summary>
        FrameworkElement ContentWatch
        {
            get
            { return _ContentWatch; }
            set
            {
                if (_ContentWatch == value)
                    return;

                if (_ContentWatch != null)
                {
                    _ContentWatch.SizeChanged -= ContentWatch_SizeChanged;
                }

                _ContentWatch = value;

                if (_ContentWatch != null)
                {
                    // The handler ignores its arguments, so it is called with nulls to copy the
                    // new element's size before its first SizeChanged arrives.
                    this.ContentWatch_SizeChanged(null, null);
                    _ContentWatch.SizeChanged += ContentWatch_SizeChanged;
                }
            }
        }

        void ContentWatch_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (ContentWatch != null)
            {
                ActualWidthBindable = ContentWatch.ActualWidth;
                ActualHeightBindable = ContentWatch.ActualHeight;
                // The smaller of width and height, e.g. 120 by 80 gives 80.
                ActualMinimumWidthHeightBindable = (ActualWidthBindable < ActualHeightBindable ? ActualWidthBindable : ActualHeightBindable);
            }
        }

        /// <summary>
        /// When Content is not a FrameworkElement, such as a string or null, the control watches
        /// its own size.
        /// </summary>
        void SizeDetector_LayoutUpdated(object sender, System.EventArgs e)
        {
            FrameworkElement contentFElement = Content as FrameworkElement;
            if (contentFElement == null)
                contentFElement = this;            

            ContentWatch = contentFElement;
        }

        public double ActualWidthBindable
        {
            get { return (double)GetValue(ActualWidthBindableProperty); }
            set { SetValue(ActualWidthBindableProperty, value); }
        }

        public double ActualHeightBindable
        {
            get { return (double)GetValue(ActualHeightBindableProperty); }
            set { SetValue(ActualHeightBindableProperty, value); }
        }

        public double ActualMinimumWidthHeightBindable
        {
            get { return (double)GetValue(ActualMinimumWidthHeightBindableProperty); }
            set { SetValue(ActualMinimumWidthHeightBindableProperty, value); }
        }
    }
}
