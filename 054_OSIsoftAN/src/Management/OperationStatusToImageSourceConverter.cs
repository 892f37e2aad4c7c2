/*
 * WPF value converter that turns an OperationStatus into a new status image control for the
 * analysis results status bar: Success shows the running image, Warning the warning image, and
 * Error the error image. Null, any other type, or any other status value yields null. A fresh
 * control is created on every call. Converting back is not supported, so only one-way bindings can
 * use it.
 */
using OSIsoft.AN.UI;
using System;
using System.Globalization;
using System.Windows.Data;

namespace OSIsoft.AN.Management
{
    /// <summary>
    /// Converter for the status bar button for the analysis result page
    /// Creates an image control for the given operation status
    /// </summary>
    class OperationStatusToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An exact type check, so a boxed OperationStatus is required and a plain integer is
            // rejected.
            if ((value == null) || (value.GetType() != typeof(OperationStatus)))
            {
                return null;
            }

            switch ((OperationStatus)value)
            {
                case OperationStatus.Success:
                    {
                        // A new element per call, because a WPF element can have only one parent
                        // and cannot be shared between bindings.
                        return new StatusRunning();
                    }
                case OperationStatus.Warning:
                    {
                        return new StatusWarning();                    
                    }
                case OperationStatus.Error:
                    {
                        return new StatusError();              
                    }
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Always throws, so a two-way binding through this converter fails when it writes
            // back.
            throw new NotSupportedException();
        }
    }
}
