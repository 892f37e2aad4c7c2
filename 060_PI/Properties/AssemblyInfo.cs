using System.Runtime.CompilerServices;

// The core library calls internal members of this assembly (no key is used for either).
[assembly: InternalsVisibleTo("OSIsoft.AFSDK")]
[assembly: InternalsVisibleTo("PINet.Tests")]
[assembly: InternalsVisibleTo("PIInterop.Tests")]

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Marks the method the compiler runs when the module loads (ModuleInitializer.Run); the
    /// target framework does not declare this attribute itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
