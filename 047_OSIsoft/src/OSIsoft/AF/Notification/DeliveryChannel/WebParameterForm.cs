/*
 * A small dialog for editing one name and value pair in two text boxes; OK and Cancel close it
 * with the matching dialog result.
 */
using System.Windows.Forms;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    public partial class WebParameterForm : Form
    {
        public WebParameterForm()
        {
            InitializeComponent();
        }

        public string ParameterName
        {
            get { return this.txtParameterName.Text; }
            set
            {
                // Null or empty input is ignored, so the box keeps its earlier text instead of
                // being cleared.
                if (!string.IsNullOrEmpty(value))
                    this.txtParameterName.Text = value;
            }
        }

        public string ParameterValue
        {
            get { return this.txtParameterValue.Text; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.txtParameterValue.Text = value;
            }
        }
    }
}
