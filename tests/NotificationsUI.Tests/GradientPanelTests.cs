/*
 * Paints a GradientPanel subclass directly with a zero-height client rectangle and passes as long
 * as OnPaint throws nothing.
 */
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.PINotifications.Legacy.Common.UI;
using Xunit;

namespace NotificationsUI.Tests
{
    /// <summary>The contact viewer window's caption panel painted while the window is shrunk to no height.</summary>
    public class GradientPanelTests
    {
        /// <summary>
        /// The nested subclass only makes the protected OnPaint reachable from the test.
        /// </summary>
        private sealed class PaintedPanel : GradientPanel
        {
            internal void PaintOn(Graphics graphics)
            {
                OnPaint(new PaintEventArgs(graphics, ClientRectangle));
            }
        }

        [Fact]
        public void PanelWithNoHeight_PaintsWithoutError()
        {
            // Height 0 gives an empty client rectangle; the 200 by 10 bitmap only supplies a real
            // Graphics to draw on.
            using (var panel = new PaintedPanel { Size = new Size(200, 0), Text = "Contact" })
            using (var bitmap = new Bitmap(200, 10))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                panel.PaintOn(graphics);
            }
        }
    }
}
