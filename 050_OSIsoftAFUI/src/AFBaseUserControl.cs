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
    public class AFBaseUserControl : UserControl
    {
        public delegate void CancelEditEventHandler(object sender, EventArgs e);
        public delegate void ChangedDelegate(object sender, AFChangedEventArgs e);
        public delegate void CommitEventHandler(object sender, CommitEventArgs e);
        public delegate void DialogButtonClickEventHandler(object sender, DialogClickEventArgs e);
        public delegate void DialogButtonPressedEventHandler(object sender, EventArgs e);
        public delegate void DialogButtonPressingEventHandler(object sender, CancelEventArgs e);
        public delegate void LoadCompletedHandler(object sender, EventArgs e);
    }
}
