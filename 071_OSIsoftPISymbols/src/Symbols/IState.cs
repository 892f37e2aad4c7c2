using System.Windows;
using System.Windows.Media;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// A state a multi-state can put a symbol in (a data range, a digital state or an error): its
    /// name (the visual state the symbol goes to), the brush it is drawn with, and whether it is
    /// shown and blinks.
    /// </summary>
    public interface IState
    {
        string StateName { get; }

        string Description { get; set; }

        Brush Brush { get; set; }

        Visibility Visibility { get; }

        bool Blink { get; set; }
    }
}
