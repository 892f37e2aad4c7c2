/*
 * Declares what a data reference exposes: its PI system and default PI server, owning attribute,
 * template, plug-in and path. It also covers parameter substitution in strings, attribute lookup
 * by name, a compare-exchange of PIPointConfiguration values, and access to an underlying data
 * reference.
 */
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.Asset.DataReference
{
    internal interface IDataReference
    {
        PISystem PISystem { get; }

        PIServer DefaultPIServer { get; }

        string DefaultPIServerName { get; }

        AFAttribute Attribute { get; }

        AFAttributeTemplate Template { get; }

        AFPlugIn PlugIn { get; }

        string Path { get; }

        bool IsDefinedByTemplate { get; }

        string GetSubstitutedUnquotedString(string input);

        string SubstituteParameters(AFCase caseContext, string input);

        AFAttribute GetAttribute(string name);

        bool CompareExchangeConfiguration(PIPointConfiguration oldConfiguration, PIPointConfiguration newConfiguration);

        IDataReference GetUnderlyingDataReference();
    }
}
