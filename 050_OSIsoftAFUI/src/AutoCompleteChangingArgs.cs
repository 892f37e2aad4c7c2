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
    /// Raised before an auto-complete text box takes a suggestion, so the owner can change the text taken.
    /// </summary>
    public class AutoCompleteChangingArgs : EventArgs
    {
        public AutoCompleteChangingArgs(string autoCompleteString)
        {
            AutoCompleteString = autoCompleteString;
        }

        /// <summary>The text the auto-complete list is about to put in the box.</summary>
        public string AutoCompleteString { get; private set; }

        /// <summary>Text to put in the box instead, or null to keep <see cref="AutoCompleteString"/>.</summary>
        public string OverrideString { get; set; }
    }
}
