namespace OSIsoft.AF;

/// <summary>
/// Server compatibility numbers of the releases from which the notification searches accept a
/// filter or return a field. An "u5" release is its base release plus 50.
/// </summary>
internal enum PISystemVersions
{
    PI2017 = AFServerVersion.Version2800000,
    PI2017u5 = AFServerVersion.Version2800050,
    PI2018 = AFServerVersion.Version2900000,
    PI21 = AFServerVersion.Version210000000,
    PI21u5 = AFServerVersion.Version210000050,
}
