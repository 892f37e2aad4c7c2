/*
 * Prepares, once per test process, a temporary folder holding a pisetup.ini for a three-module kit
 * and an empty AFSDK.config known-server list. It then points the environment variables that the
 * code under test reads at that folder. All the work is in the static constructor. Ensure has an
 * empty body: calling it makes the runtime run that constructor before a test first uses the
 * helpers. A ProcessExit handler removes the folder and the SetupWizardXml.xml file that the tests
 * write.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SetupDialogs.Tests
{
    /// <summary>
    /// The run's own folder: pisetup.ini (named by PISETUP_INI, read once per process by
    /// SetupIniHelper), the known-server list (XDG_CONFIG_HOME) and the asset server stand-in's store.
    /// </summary>
    internal static class SetupKit
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "setupdialogs-" + Guid.NewGuid().ToString("N"));
        public static readonly string IniPath = Path.Combine(Root, "pisetup.ini");

        static SetupKit()
        {
            // XDG_CONFIG_HOME is set to Root/config below, so this AFSDK.config is the file that
            // the known-server list is read from and written to.
            string config = Path.Combine(Root, "config", "OSIsoft", "AF");
            Directory.CreateDirectory(config);
            File.WriteAllText(Path.Combine(config, "AFSDK.config"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Configuration>\n  <PISystems />\n</Configuration>\n");
            // The command lines are chosen for the quiet-switch tests: module 1 has /qn, module 2
            // has none and module 3 has /qb-. Only pibufss_x64.msi has an upgrade code.
            File.WriteAllText(IniPath, string.Join("\n",
                "[SETUPKIT]",
                "NAME=PIServer_Test",
                "DISPLAYNAME=Test Kit",
                "[NUMSETUPMODULES]",
                "NUM=3",
                "[SETUPMODULES]",
                @"1=C:\kit\pibufss_x64.msi",
                @"2=C:\kit\AFClient.msi",
                @"3=C:\kit\PIServer.msi",
                "[COMMANDLINE]",
                "1=/qn REBOOT=Suppress",
                "2=",
                "3=/qb-",
                "[UPGRADECODE]",
                "pibufss_x64.msi={11111111-2222-3333-4444-555555555555}",
                ""));
            Environment.SetEnvironmentVariable("PISETUP_INI", IniPath);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", Path.Combine(Root, "data"));
            AppDomain.CurrentDomain.ProcessExit += (s, e) =>
            {
                // Only IOException is caught, so a file that is still in use does not break
                // process exit. Other exception types are not caught.
                try { Directory.Delete(Root, true); } catch (IOException) { }
                try { File.Delete(SetupWizardXmlPath); } catch (IOException) { }
            };
        }

        /// <summary>SetupWizardXml.xml is read from the wizard's folder, the test output folder here.</summary>
        public static string SetupWizardXmlPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SetupWizardXml.xml"); }
        }

        public static void Ensure()
        {
        }
    }
}
