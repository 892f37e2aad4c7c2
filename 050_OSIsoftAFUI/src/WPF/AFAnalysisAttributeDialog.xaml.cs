/*
 * A modal window edits an attribute through the view model passed to its constructor, which it
 * uses as its data context. OK runs the view model's OkCommand and shows any error the view model
 * then reports, unless FailSilently is true. It then closes with a true result. Cancel closes with
 * a false result. If OK throws, the window stays open.
 */
using OSIsoft.AF.Analysis;
using OSIsoft.AF.PI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace OSIsoft.AF.UI.WPF
{
    /// <summary>
    /// Interaction logic for AFAnalysisAttributeDialog.xaml
    /// </summary>
    public partial class AFAnalysisAttributeDialog : Window
    {
        public AFAnalysisAttributeDialog(AFAttributePropertyViewModel viewModel)
        {
            InitializeComponent();
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Identifies the <see cref="FailSilently"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty FailSilentlyProperty = DependencyProperty.Register
        (
            "FailSilently",
            typeof(bool),
            typeof(AFAnalysisAttributeDialog),
            new PropertyMetadata(false)
        );

        /// <summary>
        /// Indicates whether errors should not be displayed to the end user.
        /// </summary>
        public bool FailSilently
        {
            get { return (bool)GetValue(FailSilentlyProperty); }
            set { SetValue(FailSilentlyProperty, value); }
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If the data context has been replaced by something else, nothing is saved and
                // the dialog closes as if cancelled.
                AFAttributePropertyViewModel viewModel = this.DataContext as AFAttributePropertyViewModel;
                if(viewModel == null)
                {
                    this.DialogResult = false;
                    this.Close();
                    return;
                }
                viewModel.OkCommand.Execute(null);
                // Failures of OkCommand are read from viewModel.Error rather than caught. The
                // dialog still closes with a true result after the error is shown.
                if(viewModel.Error != null && !FailSilently)
                {
                    DrawingHelper.DisplayErrorMessage(new Win32WindowHelper(), string.Empty, string.Empty, viewModel.Error);
                }

                this.DialogResult = true;
                this.Close();
            }
            catch(Exception ex)
            {
                // DialogResult and Close are skipped here, so the user can correct the input and
                // press OK again.
                if(!FailSilently)
                {
                    DrawingHelper.ShowErrorMessage(new Win32WindowHelper(), ex, true);
                }
            }
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
