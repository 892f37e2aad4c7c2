/*
 * Holds a resolved configuration to evaluate, fixed at construction, and a settable PreviewValue
 * for the resulting AFValue.
 */
using System;

namespace OSIsoft.AF.Asset.DataReference
{
    internal sealed class PreviewValueEventArgs : EventArgs
    {
        public PreviewValueEventArgs(object resolvedConfigurationToEvaluate)
        {
            ResolvedConfigurationToEvaluate = resolvedConfigurationToEvaluate;
        }

        public object ResolvedConfigurationToEvaluate { get; }
        public AFValue PreviewValue { get; set; }
    }
}
