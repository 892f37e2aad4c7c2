/*
 * Resolves assemblies the runtime cannot find by supplying copies embedded as manifest resources
 * in the executing assembly. Attach hooks ResolveAssembly onto the current AppDomain's
 * AssemblyResolve event. Each resolve first checks a cache of names already known to be missing,
 * then reuses a matching assembly already loaded in the domain. Failing that, it looks up the
 * lowercase short name in the resource maps that the static constructor fills, inflating
 * .compressed resources and loading any matching symbols along with the image. A miss is cached,
 * so a later request for the same full name returns null at once.
 */
namespace Costura
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Reflection;
    using System.Threading;

    static class AssemblyLoader
    {
        /// <summary>
        /// Guards nullCache, because the resolve event can be raised on several threads and
        /// Dictionary is not safe for concurrent writes.
        /// </summary>
        readonly static object nullCacheLock = new object();
        /// <summary>
        /// Keyed by the full requested name string, so requests that differ only in version or
        /// token are cached separately; the stored bool is only ever true.
        /// </summary>
        readonly static Dictionary<string, bool> nullCache = new Dictionary<string, bool>();
        /// <summary>
        /// Maps lowercase short names, with a culture prefix for non-neutral cultures, to manifest
        /// resource names; filled once in the static constructor and only read after that.
        /// </summary>
        readonly static Dictionary<string, string> assemblyNames;
        readonly static Dictionary<string, string> symbolNames;

        /// <summary>
        /// Treats a null culture like the invariant culture, whose Name is also empty, so the two
        /// compare as equal.
        /// </summary>
        static string CultureToString(CultureInfo culture)
        {
            if (culture == null)
            {
                return "";
            }
            return culture.Name;
        }

        /// <summary>
        /// Compares only name and culture, case-insensitively, ignoring version and public key
        /// token, and returns the first loaded match or null.
        /// </summary>
        static Assembly ReadExistingAssembly(AssemblyName name)
        {
            var currentDomain = AppDomain.CurrentDomain;
            var assemblies = currentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                var assemblyName = assembly.GetName();
                if (String.Equals(assemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase)
                    && String.Equals(CultureToString(assemblyName.CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase)
                    )
                {
                    return assembly;
                }
            }

            return null;
        }

        static void CopyTo(Stream source, Stream destination)
        {
            var buffer = new byte[81920];
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, read);
            }
        }

        static Stream LoadStream(string fullName)
        {
            var currentAssembly = Assembly.GetExecutingAssembly();
            // Resources ending in .compressed hold Deflate data and are inflated fully into
            // memory; any other resource is returned as the manifest stream itself.
            if (fullName.EndsWith(".compressed"))
            {
                using (var stream = currentAssembly.GetManifestResourceStream(fullName))
                using (var compressStream = new DeflateStream(stream, CompressionMode.Decompress))
                {


                    // The memory stream outlives the using blocks, which dispose only the resource
                    // and Deflate streams, so the caller owns it.
                    var memStream = new MemoryStream();
                    CopyTo(compressStream, memStream);
                    // Rewinds after the copy; without this the caller would start reading at the
                    // end and get no bytes.
                    memStream.Position = 0;

                    return memStream;
                }
            }
            return currentAssembly.GetManifestResourceStream(fullName);
        }

        /// <summary>
        /// Returns null when the name has no entry, which callers treat as meaning the assembly is
        /// not embedded.
        /// </summary>
        static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            string resourceName;
            if (resourceNames.TryGetValue(name, out resourceName))
            {
                return LoadStream(resourceName);
            }

            return null;
        }

        static byte[] ReadStream(Stream stream)
        {
            var buffer = new byte[stream.Length];

            stream.Read(buffer, 0, buffer.Length);

            return buffer;
        }

        static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames,
            Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            // Builds the lookup key from the lowercased short name, prefixed with the culture name
            // and a dot for non-neutral cultures. For example, Castle.Core with a neutral culture
            // gives castle.core, and with culture fr it gives fr.castle.core.
            var assemblyShortName = requestedAssemblyName.Name.ToLowerInvariant();
            if (requestedAssemblyName.CultureInfo != null && !String.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                assemblyShortName = requestedAssemblyName.CultureInfo.Name + "." + assemblyShortName;
            }

            byte[] assemblyData;
            using (var stream = LoadStream(assemblyNames, assemblyShortName))
            {
                if (stream == null)
                {
                    return null;
                }
                assemblyData = ReadStream(stream);
            }

            // Symbols are optional: when a pdb resource exists it is loaded with the image,
            // otherwise the image is loaded alone.
            using (var stream = LoadStream(symbolNames, assemblyShortName))
            {
                if (stream != null)
                {
                    var symbolData = ReadStream(stream);
                    return Assembly.Load(assemblyData, symbolData);
                }
            }
            return Assembly.Load(assemblyData);
        }

        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            lock (nullCacheLock)
            {
                if (nullCache.ContainsKey(e.Name))
                {
                    return null;
                }
            }
            // Parsing the display name exposes the short name, culture and flags used in the steps
            // below.
            var requestedAssemblyName = new AssemblyName(e.Name);

            var existingAssembly = ReadExistingAssembly(requestedAssemblyName);

            if (existingAssembly != null)
            {
                return existingAssembly;
            }

            var assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, requestedAssemblyName);

            if (assembly == null)
            {
                lock (nullCacheLock)
                {
                    nullCache[e.Name] = true;
                }
                // Only retargetable references fall back to an ordinary Assembly.Load by name. The
                // miss is cached before that load, so a nested resolve for the same full name
                // stops at the first check.
                if ((requestedAssemblyName.Flags & AssemblyNameFlags.Retargetable) != 0)
                {
                    assembly = Assembly.Load(requestedAssemblyName);
                }

            }

            return assembly;
        }


        /// <summary>
        /// Only these keys can be served from resources, and only two of them have symbol entries.
        /// </summary>
        static AssemblyLoader()
        {
            assemblyNames = new Dictionary<string, string>();
            symbolNames = new Dictionary<string, string>();

            assemblyNames.Add("castle.core", "costura.castle.core.dll.compressed");
            assemblyNames.Add("newtonsoft.json", "costura.newtonsoft.json.dll.compressed");
            assemblyNames.Add("osisoft.pinotifications.ducktypes", "costura.osisoft.pinotifications.ducktypes.dll.compressed");
            symbolNames.Add("osisoft.pinotifications.ducktypes", "costura.osisoft.pinotifications.ducktypes.pdb.compressed");
            assemblyNames.Add("osisoft.pinotifications.formatting.new", "costura.osisoft.pinotifications.formatting.new.dll.compressed");
            symbolNames.Add("osisoft.pinotifications.formatting.new", "costura.osisoft.pinotifications.formatting.new.pdb.compressed");
        }

        /// <summary>
        /// Stays 0 until Attach first runs, then becomes 1.
        /// </summary>
        static int isAttached;


        public static void Attach()
        {
            // Interlocked.Exchange sets the flag and returns its old value atomically, so only the
            // first call adds the handler, even when threads race.
            if (Interlocked.Exchange(ref isAttached, 1) == 1)
            {
                return;
            }
            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;

        }


    }
}
