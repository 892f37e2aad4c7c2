using System.Collections.Generic;

namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// The set of results a symbol shows (ShaperResult.Parent), with the UI thread their
    /// notifications go to.
    /// </summary>
    public interface IResultShaper : IEventMarshal
    {
        /// <summary>Removes the results at these positions.</summary>
        void RemoveItem(IList<int> indexes);

        /// <summary>The display the results are shown on.</summary>
        ShaperDisplay Display { get; }

        /// <summary>The name of the symbol showing the results.</summary>
        string SymbolName { get; }

        /// <summary>Whether the display's time range is pinned.</summary>
        bool IsPinned();
    }
}
