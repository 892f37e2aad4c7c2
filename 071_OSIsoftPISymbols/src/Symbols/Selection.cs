using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// The class to hold selected elements and corresponding selection indicator in control
    /// </summary>
    internal class Selection
    {
        /// <summary>
        /// Pairs a selected element with the indicator drawn for it. The indicator reference is
        /// what allows it to be removed from the display area later.
        /// </summary>
        public Selection(FrameworkElement selectedElement, ContentControl selectionIndicator)
        {
            SelectedElement = selectedElement;
            SelectionIndicator = selectionIndicator;
        }
        /// <summary>
        /// Selected element
        /// </summary>
        public FrameworkElement SelectedElement { get; set; }

        /// <summary>
        /// selection indicator drawn on top of elements
        /// </summary>
        public ContentControl SelectionIndicator { get; set; }
    }
}
