// Stand-in for the COM client library (see Archive.cs): the registry object's stand-in
// (stubs/PISDK/PISDKRegistry) reads the known servers of this one.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PISDKRegistry")]
