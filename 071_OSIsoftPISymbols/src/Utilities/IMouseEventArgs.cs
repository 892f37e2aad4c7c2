using System.Windows;
using System.Windows.Input;

namespace OSIsoft.PISymbols.Utilities
{
    /// <summary>
    /// The mouse arguments the symbols' commands take: where the pointer is relative to an
    /// element, and whether the event was handled.
    /// </summary>
    public interface IMouseEventArgs
    {
        Point GetPosition(IInputElement relativeTo);

        bool Handled { get; set; }
    }
}
