/*
 * Shows a direction text, collects one text value and closes with OK or Cancel through the
 * designer's button settings. Its properties read and write the label, text box and OK button
 * directly, so they are usable only after InitializeComponent runs in a constructor.
 */
using System.Windows.Forms;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    public partial class SingleParameterDialog : Form
    {
        public SingleParameterDialog()
        {
            InitializeComponent();
        }

        public SingleParameterDialog(string directions)
        {
            InitializeComponent();
            Directions = directions;
        }

        public SingleParameterDialog(string directions, string okbuttonText)
        {
            InitializeComponent();
            Directions = directions;
            // This replaces the OK caption loaded from resources.
            OkButtonText = okbuttonText;
        }

        public string Directions
        {
            set { lblDirection.Text = value; }

            get { return lblDirection.Text; }
        }

        public string ParameterText
        {
            set { txtParameter.Text = value; }

            get { return txtParameter.Text; }
        }

        public string OkButtonText
        {
            set { btnOK.Text = value; }

            get { return btnOK.Text; }
        }
    }
}
