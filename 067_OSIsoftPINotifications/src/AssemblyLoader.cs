using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace OSIsoft.PINotifications
{
    /// <summary>
    /// Lets the process load assemblies this library needs from extra directories (the folder of the components for
    /// older notification server versions): an assembly the runtime can't find is looked up there by its file name.
    /// </summary>
    public static class AssemblyLoader
    {
        private static readonly object _lock = new object();
        private static readonly List<string> _directories = new List<string>();
        private static bool _attached;

        public static void Register(string directory)
        {
            if (string.IsNullOrEmpty(directory))
            {
                return;
            }
            lock (_lock)
            {
                if (!_directories.Exists(d => string.Equals(d, directory, StringComparison.OrdinalIgnoreCase)))
                {
                    _directories.Add(directory);
                }
                if (!_attached)
                {
                    AppDomain.CurrentDomain.AssemblyResolve += ResolveFromDirectories;
                    _attached = true;
                }
            }
        }

        private static Assembly ResolveFromDirectories(object sender, ResolveEventArgs args)
        {
            string fileName = new AssemblyName(args.Name).Name + ".dll";
            string[] directories;
            lock (_lock)
            {
                directories = _directories.ToArray();
            }
            foreach (string directory in directories)
            {
                string path = Path.Combine(directory, fileName);
                if (File.Exists(path))
                {
                    return Assembly.LoadFrom(path);
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Folders this library's files live in.
    /// </summary>
    public static class CommonFilePaths
    {
        /// <summary>
        /// The components for notification servers of version 2.8.5: the Version285 folder beside this assembly.
        /// </summary>
        public static string Version285DirectoryPath
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(CommonFilePaths).Assembly.Location) ?? string.Empty, "Version285"); }
        }
    }
}
