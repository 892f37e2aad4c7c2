using System.ComponentModel;
using System.Windows;
using OSIsoft.PIDataServices.DataAccess;
using OSIsoft.PISymbols.DataAccess;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// What a trend cursor shows for one trace: the trace's value where the cursor stands, and
    /// whether that value (and the trace's current value) is shown.
    /// </summary>
    public class TrendCursorValue : INotifyPropertyChanged
    {
        private Trace _trace;
        private EventDataVisual _eventData;
        private Visibility _itemVisibility = Visibility.Visible;
        private Visibility _currentValueVisibility = Visibility.Visible;

        public Trace Trace
        {
            get { return _trace; }
            set
            {
                _trace = value;
                NotifyPropertyChanged("Trace");
            }
        }

        /// <summary>The trace's value at the cursor.</summary>
        public EventDataVisual EventData
        {
            get { return _eventData; }
            set
            {
                _eventData = value;
                NotifyPropertyChanged("EventData");
            }
        }

        public Visibility ItemVisibility
        {
            get { return _itemVisibility; }
            set
            {
                _itemVisibility = value;
                NotifyPropertyChanged("ItemVisibility");
            }
        }

        public Visibility CurrentValueVisibility
        {
            get { return _currentValueVisibility; }
            set
            {
                _currentValueVisibility = value;
                NotifyPropertyChanged("CurrentValueVisibility");
            }
        }

        /// <summary>Takes the value of the trace's y scale at the point (of the plot area) as the value.</summary>
        public void SetYEventData(Point point)
        {
            if (Trace == null || Trace.yScale == null)
            {
                return;
            }

            SymbolEventDataSet set = Trace.TraceDataResults != null ? Trace.TraceDataResults.EventDataSet : null;
            double value = Trace.GetDataValueFromYScalePosition(point.Y);
            EventData = new EventDataVisual(value, string.Empty, 0, EventAttributes.IsGood, set);
        }

        /// <summary>The value of the trace's x scale at the point (of the plot area).</summary>
        public double GetXValue(Point point)
        {
            if (Trace == null || Trace.xScale == null)
            {
                return double.NaN;
            }

            return Trace.GetDataValueFromXScalePosition(point.X);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}
