/*
 * Builds a database with an element template whose InstanceType is AFEventFrame and a plain
 * element B1. It then calls AFOperations.NewEventFrame with B1, a name, that template and a null
 * reference type, and checks that the new event frame references B1 alone. Dispose removes the
 * registered host and its data folder.
 */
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
    /// The explorer's New Event Frame on an element (AFOperations.NewEventFrame) on the asset server stand-in.
    /// </summary>
    public sealed class NewEventFrameTests : IDisposable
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
        public void NewEventFrameOfAnElement_WithATemplateAndNoReferenceType_ReferencesTheElement()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFElementTemplate batch = db.ElementTemplates.Add("Batch");
            // With InstanceType set to AFEventFrame, Batch is a template for event frames, which
            // is how NewEventFrame is given it here.
            batch.InstanceType = typeof(AFEventFrame);
            AFElement b1 = db.Elements.Add("B1");
            db.CheckIn();

            // As a template picker hands it over: template given, no reference type.
            AFEventFrame eventFrame = AFOperations.NewEventFrame(null, b1, "Run1", batch, null, null, false);
            // Checked in again so the new event frame and its reference are committed before
            // ReferencedElements is read.
            db.CheckIn();

            // Exactly one referenced element named B1; an empty list or a duplicate reference
            // fails the array comparison.
            Assert.Equal(new[] { "B1" }, eventFrame.ReferencedElements.Select(e => e.Name).ToArray());
        }
    }
}
