/*
 * Shows hosted content over a grid and, while the overlay is visible, disables the element named
 * by OverlayOnElement. The template must supply OverlayGrid and contentHost. OnApplyTemplate
 * places HostedContent in the presenter and hooks visibility changes only when the grid exists.
 * Each time the overlay becomes visible, a storyboard from the grid's resources slides the content
 * in, either from above or from the right. A mouse press on the bare grid collapses the control,
 * which re-enables the covered element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Interaction logic for ModalOverlayControl.xaml
    /// </summary>

    [TemplatePart(Name = "OverlayGrid", Type = typeof(Grid))]
    [TemplatePart(Name = "contentHost", Type = typeof(ContentPresenter))]
    [ContentProperty("HostedContent")]
    public partial class ModalOverlayControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Disabled while the overlay is visible and re-enabled when it hides; when null, no
        /// element is touched and no animation runs.
        /// </summary>
        public static readonly DependencyProperty OverlayOnElementProperty = DependencyProperty.Register("OverlayOnElement", typeof(UIElement), typeof(ModalOverlayControl), new UIPropertyMetadata(null));
        /// <summary>
        /// False starts the storyboard's first animation one grid height above; true retargets it
        /// to the X translation and starts it two grid widths to the right.
        /// </summary>
        public static readonly DependencyProperty IsSlideInFromRightProperty = DependencyProperty.Register("IsSlideInFromRight", typeof(bool), typeof(ModalOverlayControl), new UIPropertyMetadata(false));
        private Grid _overlayGrid;
        private ContentPresenter _contentHost;

        public ModalOverlayControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A plain property, not a dependency property, read only in OnApplyTemplate, so a value
        /// set later does not change what the presenter shows.
        /// </summary>
        public Control HostedContent { get; set; }

        public UIElement OverlayOnElement
        {
            get { return (UIElement)GetValue(OverlayOnElementProperty); }
            set { SetValue(OverlayOnElementProperty, value); }
        }

        public bool IsSlideInFromRight
        {
            get { return (bool)GetValue(IsSlideInFromRightProperty); }
            set { SetValue(IsSlideInFromRightProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Either part may be missing; the as casts leave that field null and the matching step
            // below is skipped.
            _overlayGrid = GetTemplateChild("OverlayGrid") as Grid;
            _contentHost = GetTemplateChild("contentHost") as ContentPresenter;

            if (_overlayGrid != null)
            {
                // OnVisibilityChanged uses _overlayGrid, so it is attached only when the grid part
                // exists.
                IsVisibleChanged += OnVisibilityChanged;
            }

            if (_contentHost != null)
            {
                _contentHost.Content = HostedContent;
            }
        }

        private void OnVisibilityChanged(object obj, DependencyPropertyChangedEventArgs e)
        {
            var modalOverlayControl = obj as ModalOverlayControl;
            // Visibility changes before the control has loaded are ignored.
            if (modalOverlayControl != null && modalOverlayControl.IsLoaded && OverlayOnElement != null)
            {
                // Showing (NewValue true) disables the covered element, and hiding enables it
                // again.
                OverlayOnElement.IsEnabled = !(bool)e.NewValue;
                if ((bool)e.NewValue)
                {
                    if (_overlayGrid.FindResource("ShowContentHostStoryboard") is Storyboard sb)
                    {
                        // The storyboard's first child must be a DoubleAnimation, otherwise this
                        // cast throws.
                        var animationLeft = (DoubleAnimation)sb.Children[0];
                        if (!IsSlideInFromRight)
                        {
                            // Example: an ActualHeight of 600 gives From = -600, one full height
                            // above the resting position.
                            animationLeft.From = -1 * _overlayGrid.ActualHeight;
                        }
                        else
                        {
                            //Reset to X translation
                            Storyboard.SetTargetProperty(animationLeft, new PropertyPath("RenderTransform.(TranslateTransform.X)"));
                            // Example: an ActualWidth of 800 gives From = 1600, past the right
                            // edge.
                            animationLeft.From = 2 * _overlayGrid.ActualWidth;
                        }

                        sb.Begin();
                    }
                }
            }
        }

        private void OverlayGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var origingalSource = e.OriginalSource as Grid;
            // Only a press whose original source is the grid itself closes the overlay; presses on
            // the hosted content have a different source and pass through.
            if (origingalSource != null && origingalSource.Name == "OverlayGrid")
            {
                e.Handled = true;
                // Collapsing raises IsVisibleChanged, and OnVisibilityChanged then re-enables
                // OverlayOnElement.
                Visibility = Visibility.Collapsed;
            }
        }
    }
}
