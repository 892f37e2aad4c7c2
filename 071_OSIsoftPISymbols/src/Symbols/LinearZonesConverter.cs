/*
 * Turns a DataStatesCollection into a LinearGradientBrush made of solid colour bands, one band per
 * state, for use in a XAML binding; the converter parameter picks the direction of the bands.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace OSIsoft.PISymbols.Symbols
{
    public class LinearZonesConverter : IValueConverter
    {
        public LinearZonesConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var orientation = parameter as string;
            var result = new LinearGradientBrush();
            GradientStop gsStart;
            GradientStop gsStop;
            double offset = 0.0;

            // Only the exact string "Vertical" runs the gradient from bottom to top, so offset 0
            // sits at the bottom; any other parameter, null included, runs it from left to right.
            if (orientation == "Vertical")
            {
                result.StartPoint = new System.Windows.Point(0.5, 1.0);
                result.EndPoint = new System.Windows.Point(0.5, 0.0);
            }
            else
            {
                result.StartPoint = new System.Windows.Point(0.0, 0.5);
                result.EndPoint = new System.Windows.Point(1.0, 0.5);
            }

            // A null or empty collection still returns a brush, only one with no gradient stops.
            if (value != null)
            {
                DataStatesCollection srcgzones = (DataStatesCollection)value;

                if (srcgzones.Count > 0)
                {
                    // Each state adds two stops of the same colour, from the previous state's
                    // maximum to its own, which gives hard edges instead of a blend; e.g. maxima
                    // 0.304 and 1.0 give stops 0 and 0.3 in the first colour, then 0.3 and 1.0 in
                    // the second.
                    foreach (DataState gzone in srcgzones)
                    {
                        gsStart = new GradientStop();
                        // The state's brush must be a SolidColorBrush, because this cast throws
                        // for any other brush type.
                        SolidColorBrush brush = (SolidColorBrush)gzone.Brush;
                        gsStart.Color = brush.Color;
                        gsStart.Offset = offset;
                        result.GradientStops.Add(gsStart);

                        gsStop = new GradientStop();
                        gsStop.Color = brush.Color;
                        gsStop.Offset = Math.Round(gzone.Maximum, 2, MidpointRounding.ToEven);
                        result.GradientStops.Add(gsStop);
                        offset = Math.Round(gzone.Maximum, 2, MidpointRounding.ToEven);
                    }
                }
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
