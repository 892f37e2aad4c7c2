using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;

[assembly: AssemblyTitle("OSIsoft.SMT.Buffering")]
[assembly: AssemblyProduct("Buffering Manager")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

// The buffering manager program (013) uses the library's internal globals, resources and view models.
[assembly: InternalsVisibleTo("BufferingManager")]
