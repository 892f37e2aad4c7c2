/*
 * Holds the outcome of a dialog that asks for one value: whether it was confirmed, and the text
 * entered.
 */
using System.Windows.Forms;
using OSIsoft.AN.UI;
using System.Net.Mail;
using OSIsoft.AF.UI;
using OSIsoft.AF;
using UIResources = OSIsoft.AF.Notification.DeliveryChannel.UIResources;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    public class SingleParameterDialogResult
    {
        public SingleParameterDialogResult()
        {
            // A new result holds an empty string rather than null, and Ok starts false.
            ParameterValue = string.Empty;
        }
        public bool Ok { get; set; }

        public string ParameterValue { get; set; }
    }
}
