using System.Collections.Generic;
using OSIsoft.Context.Cog;

namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>Called with the time range a display was zoomed to or reverted to.</summary>
    public delegate void DisplayZoomEventHandler(Range range);

    /// <summary>
    /// The display a shaper's results are shown on: its identity, whether its time range is pinned,
    /// and the zooms made on it. Zoom narrows the shown time range and remembers the range before;
    /// Revert goes back one zoom. Both raise OnZoom, so the host can fetch data for the new range.
    /// </summary>
    public class ShaperDisplay
    {
        private readonly Stack<Range> _zooms = new Stack<Range>();

        public ShaperDisplay()
        {
            UniqueID = string.Empty;
            Name = string.Empty;
        }

        public string UniqueID { get; set; }

        public string Name { get; set; }

        /// <summary>A pinned display keeps its time range while data updates.</summary>
        public bool IsPinned { get; set; }

        /// <summary>The time range shown now (null: the data's own range).</summary>
        public Range Range { get; private set; }

        public event DisplayZoomEventHandler OnZoom;

        /// <summary>Raised after every zoom and revert, also when reverting to the data's own range (Range null).</summary>
        public event System.EventHandler RangeChanged;

        public bool CanRevert
        {
            get { return _zooms.Count > 0; }
        }

        /// <summary>Shows the given range, remembering the one shown before.</summary>
        public void Zoom(Range range)
        {
            _zooms.Push(Range);
            Range = range;
            OnZoom?.Invoke(range);
            RangeChanged?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>Goes back to the range shown before the last zoom; without a zoom nothing happens.</summary>
        public void Revert()
        {
            if (_zooms.Count == 0)
            {
                return;
            }

            Range = _zooms.Pop();
            if (Range != null)
            {
                OnZoom?.Invoke(Range);
            }

            RangeChanged?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
