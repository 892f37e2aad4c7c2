using System.Windows.Forms;

namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// A form hosting ServerProperties: the control shows its save button as OK and closes the
    /// form through it.
    /// </summary>
    public interface ParentFormEvents
    {
        void CloseParentForm(object sender, DialogResult dialogResult);
    }
}
