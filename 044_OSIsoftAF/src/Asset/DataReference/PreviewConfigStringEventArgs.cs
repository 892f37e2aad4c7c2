/*
 * Takes an example attribute and a configuration to preview, both fixed at construction.
 * ConfigString, ResolvedConfigurationToEvaluate and ErrorMessage are settable and hold the
 * results.
 */
using System;

namespace OSIsoft.AF.Asset.DataReference
{
    internal sealed class PreviewConfigStringEventArgs : EventArgs
    {
        public PreviewConfigStringEventArgs(AFAttribute exampleAttribute,
            object configurationToPreview)
        {
            ExampleAttribute = exampleAttribute;
            ConfigurationToPreview = configurationToPreview;
        }

        public object ConfigurationToPreview { get; }
        public AFAttribute ExampleAttribute { get; }
        public string ConfigString { get; set; }
        public object ResolvedConfigurationToEvaluate { get; set; }

        public string ErrorMessage { get; set; }
    }
}
