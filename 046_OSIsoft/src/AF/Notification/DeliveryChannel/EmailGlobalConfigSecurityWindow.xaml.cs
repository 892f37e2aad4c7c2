/*
 * WPF window whose ICloseable.Close forwards to Window.Close, so code holding only the interface
 * can close it.
 */
using System.Windows;
using OSIsoft.AF.UI;
using OSIsoft.AF;
using OSIsoft.AF.Search;
using System.Security;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    public partial class EmailGlobalConfigSecurityWindow : System.Windows.Window, ICloseable
    {
        public EmailGlobalConfigSecurityWindow()
        {
            this.InitializeComponent();
        }
        void ICloseable.Close()
        {
            this.Close();
        }
    }
}
