using System.Reflection;
using System.Windows;

[assembly: AssemblyTitle("Buffering Manager")]
[assembly: AssemblyProduct("Buffering Manager")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
