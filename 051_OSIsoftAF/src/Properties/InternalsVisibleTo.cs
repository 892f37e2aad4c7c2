using System.Runtime.CompilerServices;

// The UI library and the data reference plug-ins shipped with the SDK call internal helpers of
// this assembly.
[assembly: InternalsVisibleTo("OSIsoft.AF.UI")]
[assembly: InternalsVisibleTo("OSIsoft.AF.Asset.DataReference.Formula")]
[assembly: InternalsVisibleTo("OSIsoft.AF.Asset.DataReference.PIPoint")]
[assembly: InternalsVisibleTo("OSIsoft.AF.Asset.DataReference.TableLookup")]
[assembly: InternalsVisibleTo("OSIsoft.AF.Asset.DataReference.StringBuilder")]
