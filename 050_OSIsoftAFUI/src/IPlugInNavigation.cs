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
    /// The explorer's main form as its plug-ins and pages reach it (the form found above them): it
    /// switches plug-ins and view tabs and selects an object in the browser.
    /// </summary>
    public interface IPlugInNavigation : ITabNavigation
    {
        /// <summary>Makes the navigator plug-in of that name the current one.</summary>
        void SetCurrentPlugIn(string plugInName);

        /// <summary>Selects the object in the browser, then calls <paramref name="completed"/> with <paramref name="userData"/>.</summary>
        void SetCurrentBrowserSelection(object afobject, BrowserSelectionCompleted completed, object userData);

        /// <summary>The view tabs now shown, by their names (with their controls).</summary>
        void GetCurrentViewTabs(out Dictionary<string, object> tabs);
    }
}
