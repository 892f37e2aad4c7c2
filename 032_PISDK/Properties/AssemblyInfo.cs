using System.Reflection;

// The callers load this library by its full name, version 1.4.0.0 (044/051 PISDKTypes).
[assembly: AssemblyVersion("1.4.0.0")]
