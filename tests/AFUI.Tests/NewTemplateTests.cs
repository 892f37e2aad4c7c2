using System;
using System.IO;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The explorer's New template (AFOperations.NewElementTemplate) in a database of the asset server stand-in
    /// with element categories Rotating and Static.
    /// </summary>
    public sealed class NewTemplateTests : IDisposable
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

        private AFDatabase Plant()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            db.ElementCategories.Add("Rotating");
            db.ElementCategories.Add("Static");
            db.CheckIn();
            return db;
        }

        [Fact]
        public void NewEventFrameTemplate_HasNoCategory()
        {
            AFDatabase db = Plant();

            AFElementTemplate template = AFOperations.NewElementTemplate(null, db.ElementTemplates, null, (object)typeof(AFEventFrame), false);

            Assert.Equal(string.Empty, template.CategoriesString);
        }
    }
}
