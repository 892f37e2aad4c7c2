using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// A group of cells of the connection diagram (the ports of one kind, the elements linked to a
    /// port, the cells one arrow key walks through). A cell equals the object it shows, so the
    /// group can also be searched by AF object (a port, a connected port).
    /// </summary>
    internal class DiagramCells : List<DiagramCell>
    {
        private readonly ConnectionDiagram mConnectionDiagram;

        public DiagramCells()
        {
        }

        public DiagramCells(ConnectionDiagram connectionDiagram)
        {
            mConnectionDiagram = connectionDiagram;
        }

        /// <summary>The diagram the cells belong to (may be null).</summary>
        public ConnectionDiagram ConnectionDiagram
        {
            get { return mConnectionDiagram; }
        }

        /// <summary>
        /// The index of the cell showing the object (or of the cell itself); -1 when none does.
        /// </summary>
        public int IndexOf(object item)
        {
            return FindIndex(item);
        }

        /// <summary>
        /// The index of the cell showing the object (or of the cell itself); -1 when none does.
        /// </summary>
        public int FindIndex(object item)
        {
            if (item == null)
            {
                return -1;
            }
            DiagramCell itemCell = item as DiagramCell;
            for (int index = 0; index < Count; index++)
            {
                DiagramCell cell = this[index];
                if (cell == null)
                {
                    continue;
                }
                if (itemCell != null ? ReferenceEquals(cell, itemCell) : cell.Equals(item))
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>The cell showing the object; null when none does.</summary>
        public DiagramCell FindCell(object item)
        {
            int index = FindIndex(item);
            return index >= 0 ? this[index] : null;
        }

        /// <summary>The cell after the given one in this group; null at the end or when it is not here.</summary>
        public DiagramCell GetNextSibling(DiagramCell cell)
        {
            int index = FindIndex(cell);
            if (index < 0 || index + 1 >= Count)
            {
                return null;
            }
            return this[index + 1];
        }

        /// <summary>The cell before the given one in this group; null at the start or when it is not here.</summary>
        public DiagramCell GetPreviousSibling(DiagramCell cell)
        {
            int index = FindIndex(cell);
            if (index <= 0)
            {
                return null;
            }
            return this[index - 1];
        }
    }
}
