using OSIsoft.AF;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// An analysis rule or time rule plug-in as the analysis editors list it (ANDatabase's supported plug-ins).
    /// </summary>
    internal class AFPlugInViewModel : ANNotifyPropertyChanged
    {
        public AFPlugInViewModel(AFPlugIn plugIn)
        {
            PlugIn = plugIn;
        }

        public AFPlugIn PlugIn { get; }

        public override string ToString()
        {
            return PlugIn.Name;
        }
    }
}
