/*
 * Code-behind for the analysis overview view; the constructor only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AN.Management
{
    internal partial class ANAnalysisOverviewView
    {
        public ANAnalysisOverviewView()
        {
            InitializeComponent();
        }
    }
}
