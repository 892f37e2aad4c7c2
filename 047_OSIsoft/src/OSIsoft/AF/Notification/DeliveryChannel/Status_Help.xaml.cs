namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Interaction logic for Status_Help.xaml
    /// </summary>
    public partial class Status_Help
    {
        /// <summary>
        /// Content comes entirely from Status_Help.xaml. There is no code behaviour.
        /// </summary>
        public Status_Help()
        {
            InitializeComponent();
        }
    }
}
