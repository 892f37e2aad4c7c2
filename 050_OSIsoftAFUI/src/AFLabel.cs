/*
 * Label whose background is transparent from construction, so the parent's background shows
 * through.
 */
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Summary description for AFLabel.
    /// </summary>
    public class AFLabel : System.Windows.Forms.Label
    {
        public AFLabel() : base()
        {
            BackColor = Color.Transparent;
		}
	}
}
