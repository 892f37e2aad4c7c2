/*
 * Displays one ContentData item as a label and, unless read-only, a delete button whose click is
 * re-raised as DeleteClicked so the owner can remove the item.
 */
using OSIsoft.PINotifications.Formatting.UI;
using System;
using System.Windows;

namespace OSIsoft.AN.UI.WPF
{
    /// <summary>
    /// Interaction logic for ANContentDisplay.xaml
    /// </summary>
    internal partial class ANContentDisplay
    {
        private ContentData _fileData;
        public event EventHandler DeleteClicked;

        public ANContentDisplay(bool isReadOnly)
        {
            InitializeComponent();
            // Collapsing the button when read-only means DeleteClicked cannot be raised from the
            // UI.
            btnDelete.Visibility = (isReadOnly) ? Visibility.Collapsed : Visibility.Visible;
        }

        public ContentData FileData
        {
            get {return _fileData; }
            set
            {
                _fileData = value;
                // A null value is stored, but the label keeps its previous text.
                if (value != null)
                {
                    if (String.IsNullOrEmpty(value.DisplayName))
                    {
                        lblFileName.Content = LocalizedResources.E_AttachmentContentNotFound;
                    }
                    else
                    {
                        lblFileName.Content = value.DisplayName;
                    }
                }
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {

            if (DeleteClicked != null)
            {
                // The sender is this display, not the button, so handlers can read FileData from
                // it.
                DeleteClicked(this, e);
            }
        }

    }

}
