using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The password dialog of the table link (EnterPasswordDialog): OK only once a password is typed.
    /// </summary>
    public sealed class EnterPasswordDialogTests
    {
        [Fact]
        public void EnterPasswordDialog_NothingTyped_OKIsDisabled()
        {
            using (var dialog = new EnterPasswordDialog())
            {
                Button ok = dialog.Controls.OfType<Button>().First(b => b.Name == "buttonOK");
                TextBox password = dialog.Controls.OfType<TextBox>().First();

                Assert.False(ok.Enabled);
                password.Text = "secret";
                Assert.True(ok.Enabled);
            }
        }
    }
}
