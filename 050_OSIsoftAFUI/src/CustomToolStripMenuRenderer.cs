using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    class CustomToolStripMenuRenderer : ToolStripProfessionalRenderer
    {
        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            // Disabled items get no hover or pressed background, so they do not look clickable.
            if (e.Item.Enabled)  // don't paint background for disabled items
                base.OnRenderMenuItemBackground(e);
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // Disabled buttons get no hover or pressed background, so they do not look clickable.
            if (e.Item.Enabled)  // don't paint background for disabled buttons
                base.OnRenderButtonBackground(e);
        }

    }
}
