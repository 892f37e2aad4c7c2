using System;
using OSIsoft.AF;
using System.Linq;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Represents a wrapper around an AFPlugIn object.
    /// </summary>
    public class ANPlugIn
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ANPlugIn"/> class.
        /// </summary>
        /// <param name="name">The name of the plugin.</param>
        /// <param name="id">The plugin ID.</param>
        public ANPlugIn(string name, Guid id, AFVersionHelper version)
        {
            Name = name;
            ID = id;
            Version = version;
        }

        /// <summary>
        /// Gets the plugin name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the plugin ID.
        /// </summary>
        public Guid ID { get; private set; }

        /// <summary>
        /// Gets the plugin version.
        /// </summary>
        public AFVersionHelper Version { get; private set; }

        /// <summary>
        /// The version comes from the support assembly whose file name matches the plug-in's main
        /// assembly file. When several match, the highest version that parses wins.
        /// </summary>
        public static ANPlugIn FromPlugIn(AFPlugIn plugin)
        {
            if (plugin == null)
            {
                throw new ArgumentNullException("plugin");
            }

            AFVersionHelper version = null;
            foreach (AFPlugIn.SupportAssembly asm in plugin.SupportAssemblies.Where(a => a.FileName == plugin.AssemblyFileName))
            {
                AFVersionHelper parsedVersion;
                if (AFVersionHelper.TryParse(asm.Version, out parsedVersion))
                {
                    if (version == null)
                    {
                        version = parsedVersion;
                    }
                    else if (parsedVersion.Version > version.Version) {
                        version = parsedVersion;
                    }
                }
            }

            // If no assembly version parses, the plug-in's own version string is tried. If that
            // fails too, the version is 0.0 but keeps the raw text for display.
            if (version == null && !AFVersionHelper.TryParse(plugin.Version, out version))
            {
                version = new AFVersionHelper(new Version(0, 0), plugin.Version);
            }

            return new ANPlugIn(plugin.Name, plugin.ID, version);
        }

        /// <summary>
        /// Returns a string the provides the Name and the Version.
        /// </summary>
        /// <returns>The Name and Version in a format similar to "Name (Version)".</returns>
        public override string ToString()
        {
            return String.Format("{0} ({1})", Name, Version);
        }
    }
}
