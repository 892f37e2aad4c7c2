/*
 * Checks how BufferingConfiguration reads and writes buffering settings in piclient.ini files and
 * in pibufcfg.xml. Each test builds a private folder tree and points WINDIR and PIHOME64 into it,
 * so both PIPC roots resolve there. The machine's pibufcfg.xml is moved aside for the test and put
 * back in Dispose. Tests write piclient.ini text directly, call the static methods, and check
 * which values are taken, skipped, merged or reported.
 */
using System;
using System.IO;
using OSIsoft.SMT.Buffering.Configuration;
using Xunit;

namespace BufferingConfiguration.Tests
{
    /// <summary>
    /// Each test gets its own PIPC folders: PIPC.INI in the folder WINDIR names points PIHOME at
    /// pipc32, PIHOME64 points at pipc64. pibufcfg.xml lives where the code puts it (under
    /// CommonApplicationData) and is restored afterwards.
    /// </summary>
    public class BufferingConfigurationTests : IDisposable
    {
        /// <summary>
        /// A new Guid folder for each test instance keeps tests from seeing each other's ini files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "bufcfg-" + Guid.NewGuid().ToString("N"));
        private readonly string pipc32;
        private readonly string pipc64;
        private readonly string savedXml;

        public BufferingConfigurationTests()
        {
            pipc32 = Path.Combine(root, "pipc32");
            pipc64 = Path.Combine(root, "pipc64");
            Directory.CreateDirectory(Path.Combine(root, "win"));
            // pipc64 exists but has no dat folder, and pipc32 is not created until a test writes
            // its ini; the update test relies on this to get its path-not-found result.
            Directory.CreateDirectory(pipc64);
            // PIPC.INI is written with \n line endings, and its PIHOME names pipc32.
            File.WriteAllText(Path.Combine(root, "win", "PIPC.INI"), "[PIPC]\nPIHOME=" + pipc32 + "\n");
            Environment.SetEnvironmentVariable("WINDIR", Path.Combine(root, "win"));
            Environment.SetEnvironmentVariable("PIHOME64", pipc64);

            // GetFileName gives a machine-wide path rather than one under root, so any existing
            // file is kept in savedXml and removed for the test.
            string xml = OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.GetFileName();
            if (File.Exists(xml))
            {
                savedXml = File.ReadAllText(xml);
                File.Delete(xml);
            }
        }

        public void Dispose()
        {
            string xml = OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.GetFileName();
            // Removes whatever the test wrote, then restores the saved file if there was one;
            // savedXml stays null when no file existed.
            File.Delete(xml);
            if (savedXml != null)
            {
                File.WriteAllText(xml, savedXml);
            }

            Directory.Delete(root, true);
        }

        private void WriteClientIni(string pipc, string text)
        {
            // Creates the dat folder first, so any PIPC root can be passed in.
            Directory.CreateDirectory(Path.Combine(pipc, "dat"));
            File.WriteAllText(Path.Combine(pipc, "dat", "piclient.ini"), text);
        }

        [Fact]
        public void ReadLegacySettings_TakesQueueSettingsFromPIClientIni()
        {
            WriteClientIni(pipc32, "[PIBUFSS]\nQUEUESIZE=64\nQUEUEPATH=D:\\Queues\nCONTIMEOUT=90\n");

            var bc = OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.ReadLegacySettings();

            // Values come back as strings, exactly as they were written in the ini.
            Assert.Equal("64", bc.globalConfig.defaultPhysicalSrvConfig.queueSize);
            Assert.Equal("D:\\Queues", bc.globalConfig.defaultPhysicalSrvConfig.queuePath);
            Assert.Equal("90", bc.globalConfig.defaultPhysicalSrvConfig.conTimeout);
        }

        [Fact]
        public void ReadLegacySettings_SkipsDefaultsAndNonNumbers_AndKeepsVersion1XmlValues()
        {
            WriteClientIni(pipc32, "[PIBUFSS]\nQUEUESIZE=32\nFLUSHCYCLE=soon\nPAUSERATEMS=20\n[APIBUFFER]\nSENDRATE=200\n");

            var bc = OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.ReadLegacySettings();
            Assert.Null(bc.globalConfig.defaultPhysicalSrvConfig.queueSize);   // 32 is the default
            Assert.Null(bc.globalConfig.pibufssConfig.flushCycle);             // not a number
            Assert.Equal("20", bc.globalConfig.pibufssConfig.pauseRateMS);

            // The XML now says 150 while the ini still says SENDRATE=200. After Write, reading the
            // legacy settings again must give 150, so the version-1 XML value wins.
            bc.globalConfig.defaultPhysicalSrvConfig.sendRate = "150";
            OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.Write(bc);
            bc = OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.ReadLegacySettings();
            Assert.Equal("150", bc.globalConfig.defaultPhysicalSrvConfig.sendRate);
        }

        [Fact]
        public void PibufcfgXmlAndPIClientIni_RoundTrip()
        {
            var written = new OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration
            {
                globalConfig = new BufferingConfigurationGlobalConfig
                {
                    defaultPhysicalSrvConfig = new physicalSrvConfigType
                    {
                        queueSize = "128",
                        authenticationOptions = authOptionType.TRUSTSSPI,
                        authenticationOptionsSpecified = true
                    }
                },
                serverConfig = new[] { new logicalSrvType { name = "srvA" }, new logicalSrvType { name = "srvB" } }
            };
            // Write must produce a version-1 file, and Read must give back the queue size, the
            // authentication option and both server names in order.
            OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.Write(written);

            Assert.Equal(1, OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.GetPIBufssXmlVersion());
            var read = OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.Read();
            Assert.Equal("128", read.globalConfig.defaultPhysicalSrvConfig.queueSize);
            Assert.Equal(authOptionType.TRUSTSSPI, read.globalConfig.defaultPhysicalSrvConfig.authenticationOptions);
            Assert.Equal(new[] { "srvA", "srvB" }, Array.ConvertAll(read.serverConfig, s => s.name));

            WriteClientIni(pipc32, "[TCP/IP]\nPORT=5460\n");
            // No ini has been written under pipc64 yet, so its dat folder is created here; the
            // pipc32 ini already holds the [TCP/IP] section.
            Directory.CreateDirectory(Path.Combine(pipc64, "dat"));
            Assert.True(OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.WritePIClientIniSetting(pipc32, "BUFFEREDSERVERLIST", "BUFSERV1", "srvA"));
            Assert.True(OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.WritePIClientIniSetting(pipc32, "BUFFEREDSERVERLIST", "BUFSERV2", "srvB"));
            Assert.True(OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.WritePIClientIniSetting(pipc64, "BUFFEREDSERVERLIST", "BUFSERV1", "srvC"));
            Assert.True(OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.WritePIClientIniSetting(pipc32, "PIBUFSS", "AUTOCONFIG", "0"));

            PIClientINIServers servers = OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.GetPIClientIniServerInformation();
            // Servers from both files are merged with pipc32 first: srvA and srvB, then srvC from
            // pipc64.
            Assert.Equal(new[] { "srvA", "srvB", "srvC" }, servers.Servers);
            // The port comes from the [TCP/IP] section, and AUTOCONFIG=0 reads as false.
            Assert.Equal(5460, servers.Port);
            Assert.False(servers.AutoConfig);
        }

        [Fact]
        public void UpdatePIClientIniBufssToEnabled_ReportsMissingFolder_ThenEnablesBothFiles()
        {
            Assert.Equal(3, OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.UpdatePIClientIniBufssToEnabled());   // ERROR_PATH_NOT_FOUND: no dat folder

            // With BUFFERING=0 in pipc32 and both dat folders present, the update now returns 0.
            WriteClientIni(pipc32, "[PIBUFSS]\nBUFFERING=0\n");
            Directory.CreateDirectory(Path.Combine(pipc64, "dat"));
            Assert.Equal(0, OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.UpdatePIClientIniBufssToEnabled());

            // After the update both checks agree: buffering is enabled and not disabled.
            Assert.True(OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.IsPIClientIniBufssEnabled());
            Assert.False(OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.IsPIClientIniBufssDisabled());
        }

        [Fact]
        public void IsPreUpgradePIClientIniBufssEnabled_CountsMissingKeyAsEnabled()
        {
            WriteClientIni(pipc32, "[PIBUFSS]\nQUEUESIZE=64\n");

            // A [PIBUFSS] section without a BUFFERING key counts as enabled; the explicit 0 below
            // turns it off.
            Assert.True(OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.IsPreUpgradePIClientIniBufssEnabled());

            WriteClientIni(pipc32, "[PIBUFSS]\nBUFFERING=0\n");
            Assert.False(OSIsoft.SMT.Buffering.Configuration.BufferingConfiguration.IsPreUpgradePIClientIniBufssEnabled());
        }
    }
}
