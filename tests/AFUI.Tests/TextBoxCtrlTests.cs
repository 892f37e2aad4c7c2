using System.Windows.Forms;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The grid's shared text cell editor (AFTextBoxCtrl, loaded through IGridControl.InitializeObject).
    /// </summary>
    public sealed class TextBoxCtrlTests
    {
        [Fact]
        public void InitializeObject_ShortTextAfterATooLongOne_CanBeEditedAgain()
        {
            using (var box = new AFTextBoxCtrl())
            {
                // Over the 2048-character cap: shown cut and locked.
                box.InitializeObject(new string('x', 3000));
                Assert.True(((TextBoxBase)box).ReadOnly);

                box.InitializeObject("Pump1");

                Assert.Equal("Pump1", box.Text);
                Assert.False(((TextBoxBase)box).ReadOnly);
            }
        }
    }
}
