using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace AFExplorer
{
    /// <summary>
    /// The title strip above an area of the explorer (navigator, palette): no grip, the text in bold, over a
    /// vertical gradient of the renderer's colours. A large header uses a bigger font than a small one.
    /// </summary>
    internal class HeaderStrip : ToolStrip
    {
        private AreaHeaderStyle mHeaderStyle = AreaHeaderStyle.Large;

        public HeaderStrip()
        {
            this.Dock = DockStyle.Top;
            this.GripStyle = ToolStripGripStyle.Hidden;
            this.AutoSize = false;
            this.Renderer = new HeaderRenderer();
            SetHeaderStyle();
        }

        public AreaHeaderStyle HeaderStyle
        {
            get { return mHeaderStyle; }
            set
            {
                mHeaderStyle = value;
                SetHeaderStyle();
            }
        }

        private void SetHeaderStyle()
        {
            float size = (mHeaderStyle == AreaHeaderStyle.Large) ? 12F : SystemFonts.MenuFont.SizeInPoints;
            this.Font = new Font(SystemFonts.MenuFont.FontFamily, size, FontStyle.Bold);
            this.Height = (mHeaderStyle == AreaHeaderStyle.Large) ? 26 : 21;
        }

        private sealed class HeaderRenderer : ToolStripProfessionalRenderer
        {
            protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
            {
                Rectangle bounds = new Rectangle(Point.Empty, e.ToolStrip.Size);
                if (bounds.Width <= 0 || bounds.Height <= 0)
                    return;
                using (Brush brush = new LinearGradientBrush(bounds, ColorTable.ToolStripGradientBegin, ColorTable.ToolStripGradientEnd, LinearGradientMode.Vertical))
                {
                    e.Graphics.FillRectangle(brush, bounds);
                }
            }

            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
            }
        }
    }
}
