/*
 * Uses the shared Notifications collection fixture, whose Server is the system these tests write
 * configuration strings to. Each test builds its string name from a fixed prefix plus six hex
 * characters of a new GUID, so names from earlier runs or other tests on the same server cannot
 * collide.
 */
using System;
using OSIsoft.AF;
using OSIsoft.AN;
using Xunit;

namespace Notifications.Tests
{
    /// <summary>
    /// The legacy notification settings (065's ANConfigurationManager): strings kept as attributes of the
    /// PIANO element in the configuration database of the asset-server stand-in.
    /// </summary>
    [Collection("Notifications")]
    public class ConfigurationTests
    {
        private readonly NotificationsFixture _fixture;

        public ConfigurationTests(NotificationsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void AddedStringIsReadBackFromTheServer()
        {
            // Takes the first 6 of the GUID's 32 hex digits, giving a name such as
            // "EscalationDelay-3f9a1c".
            string name = "EscalationDelay-" + Guid.NewGuid().ToString("N").Substring(0, 6);

            ANConfigurationManager.AddString(_fixture.Server, name, "15 min");

            // A second PISystem object is looked up by the same name from a new PISystems
            // collection, so the value is read through a different object than the one that wrote
            // it.
            PISystem other = new PISystems()[_fixture.Server.Name];
            Assert.Equal("15 min", ANConfigurationManager.GetString(other, name));
            Assert.True(ANConfigurationManager.ContainsString(other, name));
        }

        [Fact]
        public void ExistingOrMissingStringIsRefused()
        {
            string name = "Retries-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            ANConfigurationManager.AddString(_fixture.Server, name, "3");

            // Adding the same name again throws with "already exists" and leaves the first value,
            // "3", in place, as the next line checks.
            Assert.Contains("already exists", Assert.Throws<ANException>(() => ANConfigurationManager.AddString(_fixture.Server, name, "4")).Message);
            Assert.Equal("3", ANConfigurationManager.GetString(_fixture.Server, name));
            // Reading a name that was never added throws rather than returning null or an empty
            // string.
            Assert.Contains("does not exist", Assert.Throws<ANException>(() => ANConfigurationManager.GetString(_fixture.Server, name + "-none")).Message);
        }
    }
}
