/*
 * Wraps an array of deferred change data together with an optional source line number and
 * position, where -1 marks a value that was not supplied. The shorter constructors chain to the
 * three-argument one, filling each omitted value with -1.
 */
using System.Diagnostics.Contracts;
using OSIsoft.AF.PI;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AF.Support
{
    internal class AFDeferredChange
    {
        /// <summary>
        /// Sentinel for an unset line or position, so a real value of -1 would read as absent.
        /// </summary>
        private const int kNoPositionValue = -1;

        public AFDeferredChange(object[] deferredChangeData)
            : this(deferredChangeData, kNoPositionValue)
        { }

        public AFDeferredChange(object[] deferredChangeData, int lineNum)
            : this(deferredChangeData, lineNum, kNoPositionValue)
        { }

        public AFDeferredChange(object[] deferredChangeData, int lineNum, int pos)
        {
            ChangeData = deferredChangeData;
            OriginalLineNumber = lineNum;
            OriginalPosition = pos;
        }

        /// <summary>
        /// False when built with the one-argument constructor.
        /// </summary>
        public bool HasLineNumberInfo
        {
            get
            {
                // For example, new AFDeferredChange(data, 5) gives true here but false for
                // HasLinePositionInfo.
                return (OriginalLineNumber != kNoPositionValue);
            }
        }

        public bool HasLinePositionInfo
        {
            get
            {
                return (OriginalPosition != kNoPositionValue);
            }
        }

        public object[] ChangeData { get; set; }

        public int OriginalLineNumber { get; set; }
        public int OriginalPosition { get; set; }
    }
}
