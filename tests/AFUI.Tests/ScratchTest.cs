using System;
using System.Windows.Forms;
using Xunit;
namespace AFUI.Tests
{
    public class ScratchTest
    {
        [Fact]
        public void Scratch()
        {
            var t = typeof(OSIsoft.AF.UI.AFOperations).Assembly.GetType("OSIsoft.AF.UI.ElementQueryDialog");
            Form f = null;
            try
            {
                f = (Form)Activator.CreateInstance(t);
                var timer = new Timer { Interval = 1500 };
                timer.Tick += delegate { timer.Stop(); f.Close(); };
                timer.Start();
                f.ShowDialog();
            }
            catch (Exception e)
            {
                Assert.True(false, e.ToString());
            }
        }
    }
}
