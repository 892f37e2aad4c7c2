/*
 * A top-docked tool strip with no grip or overflow that keeps its own
 * ToolStripProfessionalRenderer. That renderer paints the background as a vertical gradient taken
 * from its colour table.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AFExplorer
{

    internal class GradientToolStrip : ToolStrip
    {
        public GradientToolStrip()
        {
            this.Dock = DockStyle.Top;
            this.GripStyle = ToolStripGripStyle.Hidden;
            this.AutoSize = false;
            this.CanOverflow = false;

            SetRenderer();
        }

        protected override void OnRendererChanged(EventArgs e)
        {
            base.OnRendererChanged(e);
            // Another professional renderer assigned from outside is swapped back for the private
            // one. Any other renderer type is left as it is.
            SetRenderer();
        }

        private ToolStripProfessionalRenderer m_pr = null;

        private void SetRenderer()
        {
            if ((this.Renderer is ToolStripProfessionalRenderer) &&
                (this.Renderer != m_pr))
            {
                // The renderer is created, and its handler attached, only once, so repeated swaps
                // add no duplicate handlers.
                if (m_pr == null)
                {
                    m_pr = new ToolStripProfessionalRenderer();
                    m_pr.RenderToolStripBackground += new ToolStripRenderEventHandler(Renderer_RenderToolStripBackground);
                }
                this.Renderer = m_pr;
            }
        }

        private void Renderer_RenderToolStripBackground(object sender, ToolStripRenderEventArgs e)
        {

            if (this.Renderer is ToolStripProfessionalRenderer)
            {
                ToolStripProfessionalRenderer r = this.Renderer as ToolStripProfessionalRenderer;

                Color begin = r.ColorTable.ToolStripGradientBegin;
                Color end = r.ColorTable.ToolStripGradientEnd;

                Rectangle bounds = new Rectangle(Point.Empty, e.ToolStrip.Size);
                // An empty rectangle cannot define a gradient brush, so a strip with zero width or
                // height is left unpainted.
                if ((bounds.Width <= 0) || (bounds.Height <= 0))
                    return;

                using (Brush b = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, begin, end, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
                {
                    e.Graphics.FillRectangle(b, bounds);
                }
            }

        }
    }
}
