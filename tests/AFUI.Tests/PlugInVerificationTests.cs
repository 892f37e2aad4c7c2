using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The explorer's plug-in scan (001 PlugInServices.FindPlugins → AFViewControl.VerifyAssemblies):
    /// a strong-named plug-in is loaded and examined; an unsigned one only when the legacy check lets it pass.
    /// </summary>
    public sealed class PlugInVerificationTests
    {
        private static readonly string Signed = typeof(FactAttribute).Assembly.Location;
        private static readonly string Unsigned = typeof(PlugInVerificationTests).Assembly.Location;

        private static List<string> Verify(AFViewControl.CheckLegacyPlugInsDelegate legacyCheck, List<string> legacyChecked)
        {
            var examined = new List<string>();
            AFViewControl.VerifyAssemblies(false, new List<string> { Signed, Unsigned, Path.Combine(Path.GetTempPath(), "AFPlugInMissing.dll") },
                (assembly, start, verbose) => examined.Add(Path.GetFileName(assembly.Location)),
                file => { legacyChecked.Add(Path.GetFileName(file)); legacyCheck(file); });
            return examined;
        }

        [Fact]
        public void VerifyAssemblies_UntrustedUnsignedPlugIn_IsSkipped()
        {
            var legacyChecked = new List<string>();
            List<string> examined = Verify(file => throw new FileLoadException("not trusted", file), legacyChecked);

            Assert.Equal(new[] { Path.GetFileName(Signed) }, examined);
            Assert.Equal(new[] { Path.GetFileName(Unsigned), "AFPlugInMissing.dll" }, legacyChecked);
        }

        [Fact]
        public void VerifyAssemblies_UnsignedPlugInTheLegacyCheckTrusts_IsExamined()
        {
            var legacyChecked = new List<string>();
            List<string> examined = Verify(file => { }, legacyChecked);

            // The missing file passes the legacy check but cannot be loaded: it is skipped.
            Assert.Equal(new[] { Path.GetFileName(Signed), Path.GetFileName(Unsigned) }, examined);
        }
    }
}
