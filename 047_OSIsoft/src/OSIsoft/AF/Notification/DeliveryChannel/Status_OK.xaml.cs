namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Interaction logic for Status_OK.xaml
    /// </summary>
    public partial class Status_OK
    {
        /// <summary>
        /// The icon is drawn by the paths in Status_OK.xaml. There is no code behaviour.
        /// </summary>
        public Status_OK()
        {
            InitializeComponent();
        }
    }
}
