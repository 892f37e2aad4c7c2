using System;

namespace OSIsoft.AF;

/// <summary>
/// The asset framework itself as one of the subsystems <see cref="PISubSystems"/> lists
/// (beside the units-of-measure database).
/// </summary>
#pragma warning disable 618
internal sealed class AFModelFramework : IPISubSystem
#pragma warning restore 618
{
    private readonly PISystem _piSystem;

    internal AFModelFramework(PISystem piSystem)
    {
        _piSystem = piSystem;
    }

    public string Name => "ModelFramework";

    public string UniqueID => "E181B753-C075-4CC8-8216-92F4F8D40E85";

    public string Version => AFSupport.GetVersionString();

    public string ServerVersion => _piSystem?.ServerVersion;
}
