/*
 * Supports the buffering report window. Two one-way WPF converters turn an UpgradeOutput.Statuses
 * value into an icon or a localized label, and the window's only handler closes it.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using OSIsoft.SMT.Buffering.Properties;
using OSIsoft.SMT.Buffering.Configuration;

namespace OSIsoft.SMT.Buffering.BufferingReport
{
    /// <summary>
    /// Warning and SevereWarning share one icon. Error and any other value get the bad icon.
    /// </summary>
    public class StatusToImageValueConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed UpgradeOutput.Statuses. Null or any other type makes this
            // cast throw.
            UpgradeOutput.Statuses status = (UpgradeOutput.Statuses)value;
            switch (status)
            {
                case UpgradeOutput.Statuses.Information:
                    return Globals.ImageInformational16;
                case UpgradeOutput.Statuses.Warning:
                case UpgradeOutput.Statuses.SevereWarning:
                    return Globals.ImageWarning16;
                case UpgradeOutput.Statuses.Error:
                default:
                    return Globals.ImageBad16;
            }
        }
        /// <summary>
        /// Throws NotSupportedException, so bindings that use this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
    /// <summary>
    /// Gives each of the four statuses its own text, unlike the icon converter.
    /// </summary>
    public class StatusToTextValueConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            UpgradeOutput.Statuses status = (UpgradeOutput.Statuses)value;
            switch (status)
            {
                case UpgradeOutput.Statuses.Information:
                    return Resources.Informational;
                case UpgradeOutput.Statuses.Warning:
                    return Resources.Warning;
                case UpgradeOutput.Statuses.SevereWarning:
                    return Resources.Severe_Warning;
                case UpgradeOutput.Statuses.Error:
                    return Resources.Error;
                // Any value outside the four named statuses shows the Unknown text.
                default:
                    return Resources.Unknown;
            }
        }
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
    /// <summary>
    /// Interaction logic for BufferingReportWindow.xaml
    /// </summary>
    public partial class BufferingReportWindow 
    {
        public BufferingReportWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Closes the window without returning any result.
        /// </summary>
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }
    }
}
