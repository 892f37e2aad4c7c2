using System.Globalization;
using System.Resources;

namespace OSIsoft.AN.Management
{
    /// <summary>
    /// The texts of the Management navigator (the .resx file of the same name beside this file): the
    /// explorer tab names it switches to, the same texts as the analytics library's for these keys,
    /// so they match the tabs the property pages add.
    /// </summary>
    internal class LocalizedResources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("OSIsoft.AN.Management.LocalizedResources", typeof(LocalizedResources).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static string N_Analyses_String => ResourceManager.GetString("N_Analyses_String", Culture);
        internal static string N_Notifications => ResourceManager.GetString("N_Notifications", Culture);
    }
}
