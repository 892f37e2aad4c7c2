using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using OSIsoft.PI.Net;

namespace OSIsoft.Controls
{
    /// <summary>
    /// Displays the details of a message.
    /// </summary>
    public partial class MessageDetails : UserControl
    {
        /// <summary>
        /// Initializes a new message detail.
        /// </summary>
        public MessageDetails()
        {
            // InitializeComponent must run first, because UpdateTimeFormatting reads textBoxTime,
            // which it creates.
            InitializeComponent();

            UpdateTimeFormatting();
        }

        private string _dateTimeFormat = "dd-MMM-yyyy HH:mm:ss";
        /// <summary>
        /// Gets or sets the data time format.
        /// </summary>
        /// <value>
        /// The data time format.
        /// </value>
        public string DateTimeFormat
        {
            get
            {
                return this._dateTimeFormat;
            }
            set
            {
                // Store the format before reapplying it, since UpdateTimeFormatting reads the
                // field rather than the value.
                this._dateTimeFormat = value;
                this.UpdateTimeFormatting();
            }
        }

        /// <summary>
        /// Updates the time format.
        /// </summary>
        private void UpdateTimeFormatting()
        {
            BindingExpression expression = this.textBoxTime.GetBindingExpression(TextBox.TextProperty);

            // Only a Text binding already on textBoxTime is reformatted; with none, the format
            // takes effect nowhere.
            if (expression != null)
            {
                // A binding in use cannot be changed, so a new one copies path, mode and
                // converter; "dd-MMM-yyyy HH:mm:ss" becomes "{0:dd-MMM-yyyy HH:mm:ss}".
                Binding timeBinding = new Binding()
                {
                    Path = expression.ParentBinding.Path,
                    StringFormat = "{0:" + this._dateTimeFormat + "}",
                    Mode = expression.ParentBinding.Mode,
                    Converter = expression.ParentBinding.Converter
                };
                this.textBoxTime.SetBinding(TextBox.TextProperty, timeBinding);
            }
        }
    }
}
