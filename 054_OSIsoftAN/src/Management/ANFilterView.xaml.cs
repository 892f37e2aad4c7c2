/*
 * Code-behind for the filter view; construction only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AN.Management
{
    internal partial class ANFilterView
    {

        public ANFilterView()
        {
            InitializeComponent();
        }
    }
}
