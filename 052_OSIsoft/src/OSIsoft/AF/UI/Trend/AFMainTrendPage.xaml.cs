using OSIsoft.PISymbols;
using OSIsoft.PISymbols.DataLibrary;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AF.UI.Trend
{
    /// <summary>
    /// Main Page object with specific updates for AF.
    /// </summary>
    public partial class AFMainPage : UserControl
    {
        #region Members

        /// <summary>
        /// AF Trace Sets
        /// </summary>
        public AFTrendTraceSets mAFTraceSets;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AFMainPage()
        {

            // Loads the XAML content. The constructor does not assign mAFTraceSets, so it stays
            // null until set from outside.
            InitializeComponent();

        }

        #endregion
    }
}
