/*
 * Wraps another control in a titled pane. XAML child content goes into HostedControl through the
 * ContentProperty attribute. Each setting (the titles, close-button visibility, the read-only
 * state and its overlay message and margin) is a dependency property, so styles and bindings can
 * supply it, and the CLR properties only forward to GetValue and SetValue. Pulse plays a
 * storyboard resource on demand. The close handler hides the pane by collapsing it rather than
 * removing it, so a caller can show it again by setting Visibility back to Visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Interaction logic for ControlPaneContainer.xaml
    /// </summary>
    [ContentProperty("HostedControl")]
    public partial class ControlPaneContainer : UserControl
    {

        //As per DP documentation, should be public static readonly DependencyProperties
        //   https://msdn.microsoft.com/en-us/library/system.windows.dependencyproperty.aspx

        public static readonly DependencyProperty TitleProperty
            = DependencyProperty.Register(
                "Title", typeof(string), typeof(ControlPaneContainer), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Defaults to an empty string rather than null, like Title, so an unset value yields no
        /// text.
        /// </summary>
        public static readonly DependencyProperty SecondaryTitleProperty
            = DependencyProperty.Register(
                "SecondaryTitle", typeof(string), typeof(ControlPaneContainer), new PropertyMetadata(string.Empty));

        // Explicit 'content' property
        public static readonly DependencyProperty HostedControlProperty
            = DependencyProperty.Register(
                "HostedControl", typeof(Control), typeof(ControlPaneContainer), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to Collapsed; a caller must set it explicitly to get any other visibility.
        /// </summary>
        public static readonly DependencyProperty CloseButtonVisibilityProperty
            = DependencyProperty.Register(
                "CloseButtonVisibility", typeof(Visibility), typeof(ControlPaneContainer), new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty ReadOnlyOverlayMessageProperty
            = DependencyProperty.Register(
                "ReadOnlyOverlayMessage", typeof(string), typeof(ControlPaneContainer), new PropertyMetadata(string.Empty));


        public static readonly DependencyProperty ReadOnlyOverlayMarginProperty
            = DependencyProperty.Register(
                "ReadOnlyOverlayMargin", typeof(Thickness), typeof(ControlPaneContainer), new PropertyMetadata(new Thickness(0d)));

        /// <summary>
        /// Defaults to false; AllowInteractionWhenReadOnly, also false by default, is a separate
        /// flag that this class's code never reads.
        /// </summary>
        public static readonly DependencyProperty IsContentReadOnlyProperty
            = DependencyProperty.Register(
                "IsContentReadOnly", typeof(bool), typeof(ControlPaneContainer), new PropertyMetadata(false));


        public static readonly DependencyProperty AllowInteractionWhenReadOnlyProperty
            = DependencyProperty.Register(
                "AllowInteractionWhenReadOnly", typeof(bool), typeof(ControlPaneContainer), new PropertyMetadata(false));
        
        public ControlPaneContainer()
        {
            // Must run before anything else so the XAML-defined elements and resources are loaded.
            this.InitializeComponent();
        }

        /// <summary>
        /// As with every wrapper here, bindings and styles set the dependency property directly and
        /// bypass this setter, so logic added to a setter would not run for them.
        /// </summary>
        public bool AllowInteractionWhenReadOnly
        {
            get
            {
                return (bool)this.GetValue(AllowInteractionWhenReadOnlyProperty);
            }
            set
            {
                this.SetValue(AllowInteractionWhenReadOnlyProperty, (object)value);
            }
        }

        public string ReadOnlyOverlayMessage
        {
            get
            {
                return (string)this.GetValue(ReadOnlyOverlayMessageProperty);
            }
            set
            {
                this.SetValue(ReadOnlyOverlayMessageProperty, (object)value);
            }
        }

        public System.Windows.Thickness ReadOnlyOverlayMargin
        {
            get
            {
                return (System.Windows.Thickness)this.GetValue(ReadOnlyOverlayMarginProperty);
            }
            set
            {
                this.SetValue(ReadOnlyOverlayMarginProperty, (object)value);
            }
        }

        public bool IsContentReadOnly
        {
            get
            {
                return (bool)this.GetValue(IsContentReadOnlyProperty);
            }
            set
            {
                this.SetValue(IsContentReadOnlyProperty, (object)value);
            }
        }

        public Visibility CloseButtonVisibility
        {
            get
            {
                return (Visibility)GetValue(CloseButtonVisibilityProperty);
            }
            set
            {
                this.SetValue(CloseButtonVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Typed as Control, so only Control-derived objects can be hosted; assigning a plain
        /// FrameworkElement such as a Panel fails the type check in SetValue.
        /// </summary>
        public Control HostedControl
        {
            get
            {
                return (Control)GetValue(HostedControlProperty);
            }
            set
            {
                this.SetValue(HostedControlProperty, value);
            }
        }

        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }
            set
            {
                this.SetValue(TitleProperty, value);
            }
        }

        public string SecondaryTitle
        {
            get
            {
                return (string)GetValue(SecondaryTitleProperty);
            }
            set
            {
                this.SetValue(SecondaryTitleProperty, value);
            }
        }

        /// <summary>
        /// Looks the storyboard up by key on each call; FindResource throws if the key is not found
        /// in this control's or its ancestors' resources.
        /// </summary>
        public void Pulse()
        {
            (this.FindResource("pulsateStoryboard") as Storyboard).Begin();
        }

        /// <summary>
        /// Collapsing keeps the control and its hosted content alive and only removes it from
        /// layout; nothing in this class sets it back to Visible.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
        }
    }
}
