using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using OSIsoft.PI.Net.UnsafeNativeMethods;
using OSIsoft.PI.Diagnostics;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Loader for visual studio C++ dll to work around design time self registration.
    /// This ModuleInitializer would perform a self registration of C++ assembly to work around the case when design time registration would not work.
    /// </summary>
    public static class ModuleInitializer
    {
        /// <summary>
        /// Uses the ANSI entry point, so the path has to be representable in the system code page.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "LoadLibrary", CharSet = CharSet.Ansi, SetLastError = true)]
        static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPStr)]string lpFileName);

        /// <summary>
        /// Loads PIInterop and verifies that its version is compatible with this assembly. It runs
        /// when the module loads; off Windows (no kernel32, no Windows paths) the runtime finds
        /// the native library by itself and nothing is done here.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        public static void Run()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }

            // Assembly version and location decide where the native component is looked up.
            var moduleAssembly = Assembly.GetExecutingAssembly();
            Version assemblyVersion = moduleAssembly.GetName().Version;
            string assemblyLocation = Path.GetDirectoryName(moduleAssembly.Location);

            string lpRoot;
            // if the assembly is loaded in GAC, do not use the ..\..\build, proceed to load PIInterop from \PIPC
            if (moduleAssembly.GlobalAssemblyCache)
            {
                // A 32-bit process on 64-bit Windows must use the x86 common files folder to match
                // its bitness.
                if (!Environment.Is64BitProcess && Environment.Is64BitOperatingSystem)
                {
                    // 32-bit application on 64-bit operating system
                    // /CommonProgramFiles(x86)/
                    lpRoot = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86) + @"\OSIsoft\PIInterop\" + String.Format(@"{0}\", assemblyVersion);
                }
                else
                {
                    // 32-bit application on 32-bit operating system
                    // 64-bit application on 64-bit operating system
                    // /CommonProgramFiles/
                    lpRoot = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + @"\OSIsoft\PIInterop\" + String.Format(@"{0}\", assemblyVersion);
                }
            }
            else
            {
                string lpArchitecture;

                // assembly is not loaded in GAC, during debug, load from ..\..\build\ ,
                if (Environment.Is64BitProcess)
                {
                    lpArchitecture = @"\x64\";
                }
                else
                {
                    lpArchitecture = @"\x86\";
                }

                // the hard corded relative path is to ensure the module can find PIPC compilations during debug
                // if the \..\..\build is not found, this is probably running in a developer's machine with a real PIPC installation
                // load PIInterop from PIPC installation and avoid finding it in one level back
                string lpBuildPropsPath = Path.GetFullPath(assemblyLocation + @"\..\..\build\OSIsoft.PI.MDA.Release.props");
                // The props file marks a build tree; without it the architecture subfolder next to
                // the assembly is used.
                if (File.Exists(lpBuildPropsPath))
                {
                    lpRoot = Path.GetFullPath(assemblyLocation + @"\..\..\build\native\lib\" + lpArchitecture);
                }
                else
                {
                    lpRoot = assemblyLocation + lpArchitecture;
                }
            }

            // Load PIInterop
            IntPtr result = LoadLibrary(lpRoot + @"PIInterop.dll");
            if (result == IntPtr.Zero)
            {
                // Falls back to the assembly's own folder; the last Win32 error reported is from
                // this second attempt.
                result = LoadLibrary(assemblyLocation + @"\PIInterop.dll");
                if (result == IntPtr.Zero)
                {
                    int err = Marshal.GetLastWin32Error();
                    Win32Exception e = new Win32Exception(err);
                    e.Data.Add("LastWin32Error", err);
                    // The message names only the first path tried, though both paths failed.
                    throw new Exception("Unable to load PIInterop from path: " + lpRoot, e);
                }
            }

            #region Self registration
            // There are chances when GAC-installed PIInterop is deployed but the assemblies are not deployed if the build is not installed
            // this results in a mismatch that would cause undefined behavior.
            // perform a runtime load of OSIsoft.PI.MDA currently touch nothing more than PIInterop, but does provide a verification that
            // PIInterop is compatible with the assembly version.
            if (!PIInterop.VerifyPIInteropCompatibility(assemblyVersion.Major, assemblyVersion.Minor, assemblyVersion.Build))
            {
                throw new System.InvalidOperationException(string.Format("Incompatible PIInterop assembly version loaded: Should be loading PIInterop version {0}", assemblyVersion.ToString()));
            }
            #endregion
        }
    }
}
