using System.Runtime.CompilerServices;

// The asset server stand-in (stubs/AFServer) implements the internal contract IAFServer in-process.
[assembly: InternalsVisibleTo("AFServerStandIn")]
