using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace OSIsoft.AN
{
    /// <summary>
    /// Base of the analytics view models and settings objects that tell bound views about changed
    /// properties.
    /// </summary>
    public abstract class ANNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property (the calling property when no name is given).
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
