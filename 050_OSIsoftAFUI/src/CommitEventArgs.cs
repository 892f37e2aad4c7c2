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
    /// Raised when an editing control commits its text; handlers apply it and report whether that worked.
    /// </summary>
    public class CommitEventArgs : EventArgs
    {
        public CommitEventArgs()
        {
        }

        public CommitEventArgs(string text, object value, AFGridViewCell cell)
        {
            Text = text;
            Value = value;
            Cell = cell;
        }

        /// <summary>The text the user committed.</summary>
        public string Text { get; private set; }

        /// <summary>The value the text stands for, when the control knows it.</summary>
        public object Value { get; private set; }

        /// <summary>The grid cell the edit happened in, or null outside a grid.</summary>
        public AFGridViewCell Cell { get; private set; }

        /// <summary>Cleared by a handler that could not apply the value; the editing control then keeps the edit open.</summary>
        public bool CommitSuccessful { get; set; } = true;
    }
}
