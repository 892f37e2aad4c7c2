/*
 * Holds one error reported for a point on a server: the server name, the point, the error text,
 * when it first occurred and how many times. Only the point name can change after construction.
 * Changing it to a different value raises PropertyChanged so a bound view can refresh; the other
 * values are set once in the constructor.
 */
using System;
using System.ComponentModel;

namespace OSIsoft.SMT.Buffering.PointErrors
{
    public class PointError : INotifyPropertyChanged
    {
        public PointError(string serverName, 
                          string pointName, 
                          string error, 
                          DateTime firstOccurred, 
                          UInt32 count)
        {
            ServerName = serverName;
            _pointName = pointName;
            Error = error;
            FirstOccurred = firstOccurred;
            Count = count;
        }

        public string ServerName { get; private set; }

        public string PointName
        {
            get
            {
                return _pointName;
            }
            set 
            {
                // Assigning the same name again raises no event.
                if (value != _pointName)
                {
                    _pointName = value;
                    OnPropertyChanged("PointName");
                }
            }
        }
        
        public string Error { get; private set; }

        public DateTime FirstOccurred { get; private set; }

        public UInt32 Count { get; private set; }

        [Localizable(false)]
        protected void OnPropertyChanged(string name)
        {
            // The handler is copied to a local first so that a subscriber removed between the null
            // check and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        string _pointName;
        public event PropertyChangedEventHandler PropertyChanged;

    }

}
