/*
 * Holds command-action entries and finds one by its command text, ignoring letter case and any
 * trailing ":" on the text searched for. FindCommandAction asks FindCommandActionIndex for a
 * position, which starts at index 0, and turns a miss (-1) into null. The index search skips null
 * entries and returns the first match at or after the start, so later entries with the same
 * command are never reached from index 0.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.AF.UI.Search
{
    public class AFCommandActionCollectionCOPY : List<AFCommandActionCOPY>
    {
        #region Construction

        public AFCommandActionCollectionCOPY()
            : base()
        {
        }

        /// <summary>
        /// Find the command action.
        /// </summary>
        public AFCommandActionCOPY FindCommandAction(string command)
        {
            int commandActionIndex = FindCommandActionIndex(command);

            AFCommandActionCOPY result = null;

            if (commandActionIndex >= 0)
                result = this[commandActionIndex];

            return result;
        }

        /// <summary>
        /// Find the index of the command action.
        /// </summary>
        public int FindCommandActionIndex(string command)
        {
            return FindCommandActionIndex(command, 0);
        }

        /// <summary>
        /// Find the index of the command action, beginning the search at the starting index.
        /// </summary>
        public int FindCommandActionIndex(string command, int startingIndex)
        {
            if (string.IsNullOrEmpty(command))
                return -1;

            // Commands are stored without the trailing separator by the Command setter, so "run:"
            // and "run" both match an entry stored as "run".
            command = AFCommandActionCOPY.RemoveCommandActionSeparator(command);
            
            // A negative start is treated as 0; a start at or past Count skips the loop and
            // returns -1.
            if (startingIndex < 0)
                startingIndex = 0;

            int index = -1;

            for (int i = startingIndex; i < Count; i++)
            {
                AFCommandActionCOPY item = this[i];

                if (item == null)
                    continue;

                // Ordinal, case-insensitive: "RUN" matches an entry stored as "run".
                if (string.Equals(item.Command, command, StringComparison.OrdinalIgnoreCase))
                {
                    index = i;
                    break;
                }
            }

            return index;

        }
        #endregion
    }
}
