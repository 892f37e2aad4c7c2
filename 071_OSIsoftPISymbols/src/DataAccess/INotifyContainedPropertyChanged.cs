using System.ComponentModel;

namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// Reports changes of properties of the objects it holds (such as "LatestValue.Time") apart
    /// from changes of its own properties.
    /// </summary>
    public interface INotifyContainedPropertyChanged : INotifyPropertyChanged
    {
        event PropertyChangedEventHandler ContainedPropertyChanged;
    }
}
