using System;
using System.IO;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The numeric comparers that AFHelper hands out for a list's item identity (the version compare sorts the
    /// lists of a system with them): each sorts its list's items, names with numbers in number order.
    /// </summary>
    public sealed class NumericComparerTests : IDisposable
    {
        private readonly string _host = "afui-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "afui-tests");

        public void Dispose()
        {
            new PISystems().Remove(_host);
            string store = Path.Combine(_data, _host);
            if (Directory.Exists(store))
                Directory.Delete(store, true);
        }

        [Fact]
        public void ContactTemplateComparer_SortsAListOfContactTemplates()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            var list = new AFNamedCollectionList<AFNotificationContactTemplate>
            {
                new AFNotificationContactTemplate(system, "Shift 10"),
                new AFNotificationContactTemplate(system, "Shift 9"),
            };

            // As the version compare sorts a list: through IAFList, with the comparer of its item identity.
            ((IAFList)list).Sort(AFHelper.GetNumericComparer(AFIdentity.NotificationContactTemplate));

            Assert.Equal(new[] { "Shift 9", "Shift 10" }, list.Select(t => t.Name).ToArray());
        }
    }
}
