using System;
using System.Linq;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using UIResources = OSIsoft.AF.Notification.DeliveryChannel.UIResources;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Interaction logic for ImportanceToolbar.xaml
    /// </summary>
    internal partial class ImportanceToolbar : ToolBar
    {
        /// <summary>
        /// This Flag is used to avoid the OnModified events from firing when the toolbar is being loaded.
        /// </summary>
        private bool _isInitializing = false;

        /// <summary>
        /// Initializes a new instance of the ImportanceToolbar class.
        /// </summary>
        public ImportanceToolbar()
        {
            this.InitializeComponent();

            this.btnHighImportance.ToolTip = UIResources.N_HighImportance;
            this.btnLowImportance.ToolTip = UIResources.N_LowImportance;
        }

        /// <summary>
        /// the Event triggered when the values contained in the toolbar changes.
        /// </summary>
        public event EventHandler<EventArgs> Modified;

        /// <summary>
        /// Gets or sets the current selected value in this toolbar
        /// </summary>
        public MailPriority Priority
        {
            get
            {
                // Low is tested before High, so Low wins if both were ever checked. Neither
                // checked reads as Normal.
                if (this.btnLowImportance.IsChecked == true)
                {
                    return MailPriority.Low;
                }
                if (this.btnHighImportance.IsChecked == true)
                {
                    return MailPriority.High;
                }
                return MailPriority.Normal;
            }
            set
            {
                try
                {
                    // While this flag is true, OnModified raises nothing, so setting Priority from
                    // code never fires Modified. The finally block clears it even if a setter
                    // throws.
                    this._isInitializing = true;
                    switch (value)
                    {
                        case MailPriority.High:
                            this.btnHighImportance.IsChecked = true;
                            this.btnLowImportance.IsChecked = false;
                            break;
                        case MailPriority.Low:
                            this.btnHighImportance.IsChecked = false;
                            this.btnLowImportance.IsChecked = true;
                            break;
                        case MailPriority.Normal:
                        // Any other value, including an undefined cast of MailPriority, clears
                        // both buttons, which reads back as Normal.
                        default:
                            this.btnHighImportance.IsChecked = false;
                            this.btnLowImportance.IsChecked = false;
                            break;
                    }
                }
                finally
                {
                    this._isInitializing = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the toolbar is read only and user should not be allowed to make any changes to the values.
        /// </summary>
        public bool IsReadOnly
        {
            get { return !this.btnHighImportance.IsEnabled; }
            // Both buttons always share one enabled state, so the getter reads only the high
            // button.
            set { this.btnHighImportance.IsEnabled = this.btnLowImportance.IsEnabled = !value; }
        }

        private void BtnLowImportance_Click(object sender, RoutedEventArgs e)
        {
            // Checking one button unchecks the other, so at most one is on. Unchecking leaves both
            // off (Normal). Modified fires on every click, even when the priority did not change.
            if (this.btnLowImportance.IsChecked == true)
            {
                this.btnHighImportance.IsChecked = false;
            }
            this.OnModified();
        }

        private void BtnHighImportance_Click(object sender, RoutedEventArgs e)
        {
            if (this.btnHighImportance.IsChecked == true)
            {
                this.btnLowImportance.IsChecked = false;
            }
            this.OnModified();
        }

        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            var toolBar = sender as ToolBar;
            // The overflow toggle is looked up by name in the template. When the template has
            // none, the lookup gives null and the styling is skipped.
            var overflowGrid = toolBar.Template.FindName("OverflowButton", toolBar) as ToggleButton;
            if (overflowGrid != null)
            {
                overflowGrid.ToolTip = UIResources.N_ImportanceOptions;
                overflowGrid.Background = Brushes.Transparent;
            }
        }

        private void OnModified()
        {
            if (this._isInitializing) return;
            // The delegate is copied to a local so a handler removed between the null check and
            // the call cannot cause a null reference.
            var evt = this.Modified;
            if (evt != null)
            {
                evt(this, EventArgs.Empty);
            }
        }
    }
}
