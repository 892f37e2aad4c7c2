/*
 * Holds a plug-in's name, ID and version, built from an AFPlugIn by FromPlugIn. The version is the
 * highest parseable version among support assemblies whose file name equals the plug-in's assembly
 * file. Failing that it is the plug-in's own version string, and as a last resort 0.0 with the raw
 * text.
 */
namespace OSIsoft.AN.UI
{
    using System;
    using System.Linq;
    using OSIsoft.AF;

    internal class ANPlugIn
    {
        public ANPlugIn(string name, Guid id, ANVersion version)
        {
            this.Name = name;
            this.ID = id;
            this.Version = version;
        }

        public string Name { get; private set; }

        public Guid ID { get; private set; }

        public ANVersion Version { get; private set; }

        public static ANPlugIn FromPlugIn(AFPlugIn plugin)
        {
            if (plugin == null)
            {
                throw new ArgumentNullException(nameof(plugin));
            }

            ANVersion version = null;
            // Entries that fail to parse are skipped; if matching assemblies have parsed Version
            // values 2.1 and 2.3, the loop ends holding 2.3 whatever their order.
            foreach (var assembly in plugin.SupportAssemblies.Where(a => a.FileName == plugin.AssemblyFileName))
            {
                ANVersion assemblyVersion;
                if (ANVersion.TryParse(assembly.Version, out assemblyVersion))
                {
                    if (version == null)
                    {
                        version = assemblyVersion;
                    }
                    else if (assemblyVersion.Version > version.Version)
                    {
                        version = assemblyVersion;
                    }
                }
            }

            // fallback in case the plugin doesn't record the assembly version
            if (version == null && !ANVersion.TryParse(plugin.Version, out version))
            {
                // This overwrites whatever the failed TryParse left in version, so the result is
                // never null and ToString always has a version to show.
                version = new ANVersion(new Version(0, 0), plugin.Version);
            }

            return new ANPlugIn(plugin.Name, plugin.ID, version);
        }

        public override string ToString()
        {
            return $"{this.Name} ({this.Version})";
        }
    }
}
