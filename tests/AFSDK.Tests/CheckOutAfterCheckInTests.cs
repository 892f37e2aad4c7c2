using System;
using System.IO;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using Xunit;

namespace AFSDK.Tests
{
    /// <summary>
    /// The explorer's first edit after Check In, against the asset server stand-in: the check-out it makes must find
    /// nothing newer on the server, or the enumeration set page cancels the edit ("could not be checked out").
    /// </summary>
    public sealed class CheckOutAfterCheckInTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "afsdk-tests", "co-" + Guid.NewGuid().ToString("N").Substring(0, 8));

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void CheckOutRightAfterCheckIn_RefreshesNothing()
        {
            string config = Path.Combine(_folder, "config");
            Directory.CreateDirectory(Path.Combine(config, "OSIsoft", "AF"));
            File.WriteAllText(Path.Combine(config, "OSIsoft", "AF", "AFSDK.config"), "<Configuration><PISystems /></Configuration>");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", Path.Combine(_folder, "store"));
            PISystem system = new PISystems().Add(Path.GetFileName(_folder));
            system.Connect();

            // The page applies each edit; Check In then checks in the database.
            AFDatabase db = system.Databases.Add("Works");
            AFEnumerationSet set = db.EnumerationSets.Add("Levels");
            set.Add("Five", 5);
            db.ApplyChanges();
            db.CheckIn();

            Assert.False(set.CheckOut());
        }
    }
}
