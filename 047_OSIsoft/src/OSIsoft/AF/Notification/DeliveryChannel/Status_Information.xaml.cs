namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Interaction logic for Status_Information.xaml
    /// </summary>
    public partial class Status_Information
    {
        /// <summary>
        /// Content comes entirely from Status_Information.xaml. There is no code behaviour.
        /// </summary>
        public Status_Information()
        {
            InitializeComponent();
        }
    }
}
