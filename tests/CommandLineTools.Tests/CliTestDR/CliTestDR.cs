/*
 * A data reference whose value is its own configuration string. Its CreateConfig sets that string
 * to configured and saves it, which ToolRunTests checks in an export after /Repair. The fixed Guid
 * is the id the registration listing must show in lower case.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using OSIsoft.AF.Asset;

namespace CommandLineTools.Tests
{
    /// <summary>Gives its configuration string as the value; CreateConfig (what /Repair runs) sets it to "configured".</summary>
    [Guid("5B7D8B0E-3F4A-4C8B-9B57-1D2E6F0A9C31")]
    [Description("CliTestDR;Test data reference: gives its configuration string.")]
    public sealed class CliTestDR : AFDataReference
    {
        public override AFDataReferenceMethod SupportedMethods
        {
            get { return AFDataReferenceMethod.GetValue | AFDataReferenceMethod.CreateConfig; }
        }

        public override void CreateConfig()
        {
            ConfigString = "configured";
            SaveConfigChanges();
        }

        public override AFValue GetValue(object context, object timeContext, AFAttributeList inputAttributes, AFValues inputValues)
        {
            return new AFValue(ConfigString);
        }
    }
}
