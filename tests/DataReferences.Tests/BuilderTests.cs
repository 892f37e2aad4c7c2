using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Asset.DataReference;
using Xunit;

namespace DataReferences.Tests
{
    /// <summary>
    /// The String Builder and URI Builder data references (021), loaded by the library for attributes
    /// configured with them.
    /// </summary>
    public sealed class BuilderTests : StandIn
    {
        private readonly AFElement _tank;

        public BuilderTests()
        {
            Register(typeof(StringBuilderDR), "String Builder");
            _tank = System.Databases.Add("Plant").Elements.Add("T-101");
            AFAttribute level = _tank.Attributes.Add("Level");
            level.Type = typeof(double);
            level.SetValue(new AFValue(42.5));
        }

        [Fact]
        public void StringFromTheElementNameAndAnotherAttribute()
        {
            AFPlugIn stringBuilder = System.DataReferencePlugIns["String Builder"];
            AFAttribute label = Configure(_tank, "Label", stringBuilder, "\"Tank \";%Element%;\" at \";'Level';\" %\"");
            Assert.Equal(typeof(StringBuilderDR).FullName, label.DataReference.GetType().FullName);
            Assert.Equal("Tank T-101 at 42.5 %", label.GetValue().Value);

            AFAttribute lower = Configure(_tank, "Lower", stringBuilder, "\"Tank \";LCase(%Element%)");
            Assert.Equal("Tank t-101", lower.GetValue().Value);
        }

        [Fact]
        public void FormatWithoutAWidth()
        {
            AFPlugIn stringBuilder = System.DataReferencePlugIns["String Builder"];
            Assert.Equal("42.50", Configure(_tank, "Real", stringBuilder, "Format('Level';\"%.2f\")").GetValue().Value);
            Assert.Equal("42", Configure(_tank, "Integer", stringBuilder, "Format('Level';\"%d\")").GetValue().Value);
        }

        [Fact]
        public void ParenthesesInsideAFunction()
        {
            AFAttribute label = Configure(_tank, "Grouped", System.DataReferencePlugIns["String Builder"], "LCase((%Element%));\" tank\"");
            Assert.Equal("t-101 tank", label.GetValue().Value);
        }

        [Fact]
        public void UnclosedQuoteOrWrongParameterCount_IsReported()
        {
            AFPlugIn stringBuilder = System.DataReferencePlugIns["String Builder"];
            AFAttribute broken = Configure(_tank, "Broken", stringBuilder, "\"Tank ;%Element%");
            Assert.Contains("end quote", Convert.ToString(broken.GetValue().Value));

            var error = Assert.ThrowsAny<ArgumentException>(() => Configure(_tank, "TwoArguments", stringBuilder, "UCase(\"a\";\"b\")"));
            Assert.Contains("UCase does not take 2 parameters", error.Message);
        }

        [Fact]
        public void EditorPreviewFollowsAMovedRow()
        {
            AFAttribute label = Configure(_tank, "Order", System.DataReferencePlugIns["String Builder"], "\"A\";\"B\"");
            using (var editor = (Form)Activator.CreateInstance(label.DataReference.EditorType, label.DataReference, false))
            {
                editor.Show();
                ((ListBox)editor.Controls["lstStringOperationSet"]).SelectedIndex = 1;
                ((Button)editor.Controls["MoveUp"]).PerformClick();
                Assert.Equal("BA", editor.Controls["txtOutputval"].Text);
            }
        }

        [Fact]
        public void UriFromTheElementNameAndAnotherAttribute()
        {
            AFAttribute link = Configure(_tank, "Link", System.DataReferencePlugIns["URI Builder"], "https://plant.example/tanks/%Element%?level='Level'");
            Assert.Equal(typeof(UriBuilderDR).FullName, link.DataReference.GetType().FullName);
            Assert.Equal("https://plant.example/tanks/T-101?level=42.5", link.GetValue().Value.ToString());
        }

        [Fact]
        public void UriWithADoubledQuote()
        {
            AFAttribute link = Configure(_tank, "Quoted", System.DataReferencePlugIns["URI Builder"], "https://plant.example/operator''s/%Element%");
            Assert.Equal("https://plant.example/operator's/T-101", link.GetValue().Value.ToString());
        }

        [Fact]
        public void UriWithoutScheme_IsRefused()
        {
            AFAttribute link = Configure(_tank, "NoScheme", System.DataReferencePlugIns["URI Builder"], "plant.example/tanks/%Element%");
            Assert.Contains("scheme", Refused(link).Message);
        }
    }
}
