using System;
using System.Collections.Generic;

namespace OSIsoft.AF.UI
{

    /// <summary>
    /// List of AFCaseButton types.
    /// </summary>
    internal class AFCaseButtons : List<AFCaseButton>
    {

        /// <summary>
        /// AFCaseButtons Constructor
        /// </summary>
        public AFCaseButtons()
        {
        }

        /// <summary>
        /// Find AFCaseButton by name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public int FindIndex(string name)
        {
            // A null name never matches, even a button whose text is null.
            if (name != null)
            {
                for (int nButtonIndex = 0; nButtonIndex < this.Count; nButtonIndex++)
                {
                    AFCaseButton afCaseButton = this[nButtonIndex];
                    // Null entries are skipped rather than failing the search.
                    if (afCaseButton != null)
                        if (string.Equals(name, afCaseButton.Text) == true)
                            return nButtonIndex;
                }
            }

            // Returns -1 when nothing matches, the same as the list's own search methods.
            return -1;
        }

        /// <summary>
        /// Find AFCaseButton by ID.  
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int FindIndex(CaseRunnerButton ID)
        {
            for (int nButtonIndex = 0; nButtonIndex < this.Count; nButtonIndex++)
            {
                AFCaseButton afCaseButton = this[nButtonIndex];
                if (afCaseButton != null)
                    if (afCaseButton.ButtonID == ID)
                        return nButtonIndex;
            }
            return -1;
        }

        /// <summary>
        /// Indexer (in place of the GET method).
        /// </summary>
        public new AFCaseButton this[int index]
        {
            get
            {
                // Out-of-range reads return null instead of throwing, so callers can pass a -1
                // from FindIndex directly.
                if (index < 0 || index >= this.Count)
                    return null;

                return base[index];
            }

            set
            {
                // Out-of-range writes are silently ignored. This only hides the base indexer, so a
                // call through a List reference still throws.
                if ((index >= 0) && (index < this.Count))
                    base[index] = value;
            }
        }
    }
}
