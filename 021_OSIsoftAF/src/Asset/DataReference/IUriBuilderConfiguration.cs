using System;
using System.Windows.Forms;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// A URI Builder configuration as the editor (UriBuilderDRConfig) holds it: a plain URI
    /// (UriBuilderConfigurationForUI) or a display link (UriBuilderConfigurationForCoresight). Its
    /// ToString() is the configuration string.
    /// </summary>
    internal interface IUriBuilderConfiguration
    {
        event EventHandler ConfigurationChanged;

        Control GetEditorControl(UriBuilderDR dataReference);
    }
}
