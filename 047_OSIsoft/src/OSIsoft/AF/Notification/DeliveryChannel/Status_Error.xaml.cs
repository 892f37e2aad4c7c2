namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Interaction logic for Status_Error.xaml
    /// </summary>
    public partial class Status_Error
    {
        /// <summary>
        /// The icon is drawn by the paths in Status_Error.xaml. There is no code behaviour.
        /// </summary>
        public Status_Error()
        {
            InitializeComponent();
        }
    }
}
