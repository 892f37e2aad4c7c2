/*
 * Carries a configuration object to preview and an error message; both properties are settable and
 * start null.
 */
using System;

namespace OSIsoft.AF.Asset.DataReference
{
    internal sealed class CaptureTemplateConfigurationEventArgs : EventArgs
    {
        public CaptureTemplateConfigurationEventArgs()
        {
        }

        public object ConfigurationToPreview { get; set; }
        public string ErrorMessage { get; set; }
    }
}
