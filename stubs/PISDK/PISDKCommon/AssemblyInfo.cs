// Stand-in for the COM client library (see NamedValuesClass.cs): the stand-in's classes of
// OSIsoft.PISDK build on the helpers of this one.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("OSIsoft.PISDK")]
