/*
 * Describes one error state with a name, description, brush, visibility and blink flag, and raises
 * PropertyChanged for each setting that really changes. ContentProperty makes XAML element content
 * set Brush. StateName can only be set within this assembly.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace OSIsoft.PISymbols.Symbols
{
    [ContentProperty("Brush")]
    public class ErrorState : IState
    {
        string stateName;
        public string StateName
        {
            get { return stateName; }
            internal set
            {
                // Each setter raises PropertyChanged only when the value differs. Brush is
                // compared by reference, so assigning a different brush with the same colour still
                // raises the event.
                if (stateName != value)
                {
                    stateName = value;
                    FirePropertyChanged("StateName");
                }
            }
        }

        string description;
        public string Description
        {
            get { return description; }
            set
            {
                if (description != value)
                {
                    description = value;
                    FirePropertyChanged("Description");
                }
            }
        }

        Brush brush;
        public Brush Brush
        {
            get { return brush; }
            set
            {
                if (brush != value)
                {
                    brush = value;
                    FirePropertyChanged("Brush");
                }
            }
        }

        /// <summary>
        /// Defaults to Visibility.Visible, the enum's zero value, until it is set.
        /// </summary>
        Visibility visibility;
        public Visibility Visibility
        {
            get { return visibility; }
            set
            {
                if (visibility != value)
                {
                    visibility = value;
                    FirePropertyChanged("Visibility");
                }
            }
        }

        bool blink;
        public bool Blink
        {
            get { return blink; }
            set
            {
                if (blink != value)
                {
                    blink = value;
                    FirePropertyChanged("Blink");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
