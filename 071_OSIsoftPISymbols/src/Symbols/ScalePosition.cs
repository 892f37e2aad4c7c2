/*
 * Holds one scale tick: its position, scale value, relative value, major flag and visibility. It
 * gives value equality over exactly those five fields. ListsEqual compares two tick lists element
 * by element in order, using that value equality.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Scale Position, published event path of EventScalePositionChanged
    /// </summary>
    public class ScalePosition
    {
        internal double Position { get; set; } 
        internal bool Visible { 
            get
            {
                return _Visible;
            }
            set
            {
                _Visible = value;
            }
        }

        /// <summary>
        /// New instances start visible.
        /// </summary>
        bool _Visible = true;
        internal double ScaleValue { get; set; } 
        internal bool Major { get; set; }
        internal double RelativeValue { get; set; }

        #region Equality Operators
        /// <summary>
        /// Two nulls are equal, and a single null is unequal. The casts to object keep these null
        /// checks from calling this operator again.
        /// </summary>
        public static bool operator ==(ScalePosition data1, ScalePosition data2)
        {
            if ((object)data1 == null)
            {
                return ((object)data2 == null);
            }

            if ((object)data2 == null)
            {
                return false;
            }

            // Return true if the fields match:
            if (data1.ScaleValue != data2.ScaleValue || data1.Position != data2.Position
                || data1.Major != data2.Major || data1.RelativeValue != data2.RelativeValue
                || data1.Visible != data2.Visible)
            {
                return false;
            }

            return true;
        }
        public static bool operator !=(ScalePosition data1, ScalePosition data2)
        {
            return !(data1 == data2);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            ScalePosition sp = obj as ScalePosition;
            // A non-ScalePosition argument becomes null here and is reported unequal.
            if ((ScalePosition)sp == null)
            {
                return false;
            }

            return this == sp;
        }
        #endregion

        /// <summary>
        /// Two nulls, or the same list instance, are equal. Otherwise the counts must match and
        /// each pair at the same index must be value-equal. Example: the same ticks in a different
        /// order give false.
        /// </summary>
        public static bool ListsEqual(List<ScalePosition> thisList, List<ScalePosition> thatList)
        {
            if (thisList == null && thatList != null)
            {
                return false;
            }

            if (thisList != null && thatList == null)
            {
                return false;
            }

            if (thisList == thatList)
            {
                return true;
            }

            if (thisList.Count != thatList.Count)
            {
                return false;
            }

            for (int i = 0; i < thisList.Count; ++i )
            {
                if (thisList[i] != thatList[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
