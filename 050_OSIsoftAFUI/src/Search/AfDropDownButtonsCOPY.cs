/*
 * A list of drop-down button controls that can be looked up by their Name. FindDropDownButton
 * turns the -1 from the index search into null. The index search skips null entries and ignores
 * case under the current culture.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.AF.UI.Search
{
    public class AFDropDownButtonsCOPY : List<AFDropDownButtonCtrl>
    {
        #region Construction

        public AFDropDownButtonsCOPY()
            : base()
        {
        }
        #endregion

        #region Methods
        public AFDropDownButtonCtrl FindDropDownButton(string name)
        {
            int FindIndex = FindDropDownButtonIndex(name);

            AFDropDownButtonCtrl result = null;

            if (FindIndex >= 0)
                result = this[FindIndex];

            return result;
        }

        public int FindDropDownButtonIndex(string name)
        {
            return FindDropDownButtonIndex(name, 0);
        }

        /// <summary>
        /// Passing the index of a previous match plus one finds the next button with the same name.
        /// </summary>
        public int FindDropDownButtonIndex(string name, int startingIndex)
        {
            if (string.IsNullOrEmpty(name))
                return -1;

            // correct for if starting index is messed up
            if (startingIndex < 0)
                startingIndex = 0;

            int index = -1;

            for (int i = startingIndex; i < Count; i++)
            {
                AFDropDownButtonCtrl item = this[i];

                if (item == null)
                    continue;

                // Current-culture comparison, unlike the ordinal one used for commands, so which
                // names match can depend on the culture of the running thread.
                if (string.Equals(item.Name, name, StringComparison.CurrentCultureIgnoreCase))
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
