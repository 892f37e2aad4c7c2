/*
 * WPF user control whose constructor only loads its markup-defined content.
 */
using System.Windows.Controls;

namespace OSIsoft.AN.UI.WPF
{
    public sealed partial class View : UserControl
    {
        public View()
        {
            this.InitializeComponent();
        }
    }

}
