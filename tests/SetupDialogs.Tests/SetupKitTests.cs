/*
 * Checks the setup wizard's helpers against the kit that SetupKit writes. SetupIniHelper reads
 * modules, command lines, upgrade codes and saved services from the ini. SetupXmlParser matches
 * the wizard XML to the kit's modules. The file also tests a connection to an asset server and the
 * licence checks. The constructor calls SetupKit.Ensure so the ini and environment exist before
 * any helper reads them. All tests share one ini and one SetupWizardXml.xml.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Service;
using SetupDialogs.DataArchive;
using SetupDialogs.SetupXml;
using Xunit;

namespace SetupDialogs.Tests
{
    public class SetupKitTests
    {
        public SetupKitTests()
        {
            SetupKit.Ensure();
        }

        [Fact]
        public void SetupIniHelper_ReadsTheKitsModulesAndCommandLines()
        {
            Assert.Equal("PIServer_Test", SetupIniHelper.GetSetupKitName());
            // The lookup by file name ignores case and returns the full path from [SETUPMODULES].
            Assert.Equal(@"C:\kit\AFClient.msi", SetupIniHelper.GetSetupModuleFullPath("afclient.msi"));
            // The index is the key of the module's line in [SETUPMODULES], 3 for PIServer.msi.
            Assert.Equal(3, SetupIniHelper.GetSetupModuleIndex("PIServer.msi"));
            Assert.True(SetupIniHelper.DoesSetupBundleIncludePIbufss());
            // Only modules 1 and 3 carry /qn or /qb-, and they are returned in index order; module
            // 2, with an empty command line, is left out.
            Assert.Equal(new[] { @"C:\kit\pibufss_x64.msi", @"C:\kit\PIServer.msi" }, SetupIniHelper.GetSetupModuleNameListWithQbMinusOrQnOnCommandLine());
            Assert.Equal("{11111111-2222-3333-4444-555555555555}", SetupIniHelper.GetUpgradeCodeForModule("pibufss_x64.msi"));
            // A module with no [UPGRADECODE] entry gives null instead of throwing.
            Assert.Null(SetupIniHelper.GetUpgradeCodeForModule("AFClient.msi"));
        }

        [Fact]
        public void SetupIniHelper_ServicesToStartRoundTripThroughTheIni()
        {
            // Writes to the shared ini, and the order of the list survives the round trip.
            SetupIniHelper.SaveServicesToStartAtEndOfInstallation(new List<string> { "pinetmgr", "piarchss" });
            Assert.Equal(new[] { "pinetmgr", "piarchss" }, SetupIniHelper.GetServicesToStartAtEndOfInstallation());
        }

        [Fact]
        public void SetupIniHelper_ModuleNotInTheKitThrows()
        {
            Assert.False(SetupIniHelper.DoesSetupBundleIncludeMsi("PINotify.msi"));
            // Unlike the yes/no check above, asking for the index of a module the kit lacks throws
            // a plain Exception.
            Assert.Throws<Exception>(() => SetupIniHelper.GetSetupModuleIndex("PINotify.msi"));
        }

        /// <summary>
        /// Writes the XML where the parser reads it, then builds the parser from the named modules'
        /// full paths as the ini gives them.
        /// </summary>
        private static SetupXmlParser Parse(string xml, params string[] modules)
        {
            File.WriteAllText(SetupKit.SetupWizardXmlPath, xml);
            return new SetupXmlParser(modules.Select(m => new SetupIniModule(SetupIniHelper.GetSetupModuleFullPath(m))));
        }

        [Fact]
        public void SetupXmlParser_MatchesTheKitsModulesInDeploymentOrder()
        {
            var parser = Parse(@"<SetupWizard>
  <MSI Id='PIServer.msi'>
    <Service NameMask='pi*' Action='WizardStops' />
    <InUseCheck Path='C:\PIPC\bin\PIAPI.DLL' />
  </MSI>
  <MSI Id='PINotify.msi'>
    <Service NameMask='pinotify' Action='MSIStops' />
  </MSI>
  <MSI Id='{11111111-2222-3333-4444-555555555555}'>
    <Service NameMask='pibufss' Action='WizardEnusuresStarted' />
    <InUseCheck Path='c:\pipc\bin\piapi.dll' />
    <InUseCheck Path='{AAAAAAAA-BBBB-CCCC-DDDD-EEEEEEEEEEEE}' />
    <InUseCheck Path='C:\PIPC\bin\pibufss.exe' Condition='NOT VersionNT64' />
  </MSI>
</SetupWizard>", "pibufss_x64.msi", "PIServer.msi");

            // Deployment order, not xml order; the buffering module is matched by its upgrade code.
            Assert.Equal(new[] { "pibufss_x64.msi", "PIServer.msi" }, parser.ModulesToBeInstalledOrUpgraded.Select(m => m.SetupIniModuleInfo.Name));
            // Module names are compared without regard to case.
            Assert.True(parser.IsModuleBeingInstalledOrUpgraded("piserver.MSI"));
            Assert.False(parser.IsModuleBeingInstalledOrUpgraded("PINotify.msi"));
            // Service lists follow deployment order too, so pibufss comes before pi*.
            Assert.Equal(new[] { "pibufss", "pi*" }, parser.GetServiceActionLists().Select(s => s.NameMask));
            // The component of the GUID entry is not installed, so it adds no check.
            var inUse = new List<string> { @"c:\pipc\bin\piapi.dll" };
            // The pibufss.exe check carries the condition NOT VersionNT64, so it is expected only
            // on a 32-bit system.
            if (!Environment.Is64BitOperatingSystem)
                inUse.Add(@"c:\pipc\bin\pibufss.exe");
            Assert.Equal(inUse, parser.GetInUseCheckList());
        }

        [Fact]
        public void SetupXmlParser_RejectsAModuleWithNothingToDo()
        {
            // An MSI entry with no services and no checks is refused, and the message names the
            // module. XML that lists none of the kit's modules is refused as well.
            var ex = Assert.Throws<Exception>(() => Parse("<SetupWizard><MSI Id='PIServer.msi' /></SetupWizard>", "PIServer.msi"));
            Assert.Contains("PIServer.msi", ex.Message);
            Assert.Throws<Exception>(() => Parse("<SetupWizard />", "PIServer.msi"));
        }

        [Fact]
        public void ConnectToAFServer_ReachesTheAssetServer()
        {
            // A random host name keeps this run apart from any entry already in the known-server
            // list.
            string host = "setup-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var result = TestAFConnection.ConnectToAFServer(host, "2.6");
            // GetErrorMessage(true) serves only as the assertion's failure text.
            Assert.True(result.IsValid, result.GetErrorMessage(true));
            Assert.Null(result.GetErrorMessage(false));
            // A server that answered stays in the known-server list.
            Assert.True(new PISystems().Contains(host));

            // Same host, but with a minimum version of 99.0 that the server does not reach: the
            // result is invalid and the message states the required version.
            var tooOld = TestAFConnection.ConnectToAFServer(host, "99.0");
            Assert.False(tooOld.IsValid);
            Assert.Contains("minimum supported AF Server version is 99.0", tooOld.GetErrorMessage(false));
        }

        [Fact]
        public void Licensing_TheLicenceIsNotValid()
        {
            string dat = Path.Combine(SetupKit.Root, "dat");
            Directory.CreateDirectory(dat);
            // Any file content is enough for the path check to pass, while every licence reading
            // below reports a failure.
            File.WriteAllText(Path.Combine(dat, "pilicense.dat"), "licence file written by the test");
            Assert.True(Licensing.IsValidLicensePath(dat));

            var info = Licensing.GetLicenseInfo(dat);
            // A non-zero status code marks the failed read, and the formatted maximum point count
            // is then empty.
            Assert.NotEqual(0, info.pi3StatusCode);
            Assert.Equal(string.Empty, info.maximumPointCountFormatted);
            // The cached point-count info carries the same status code as the direct read above.
            Assert.Equal(info.pi3StatusCode, Licensing.GetLicensePointCountInfoCached().pi3StatusCode);
            Assert.False(Licensing.ValidateLicenseForMachine(dat).IsExactMatch());
            Assert.True(Licensing.GetLicenseExpirationInfo(dat).isExpired);
        }
    }
}
