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
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Picker of the known PI Data Archives (the PI servers of this client), with the list dialog in
    /// which they are managed.
    /// </summary>
    public class PIServerPicker : AFBasePicker
    {
        private readonly PIServers mPIServers;

        public PIServerPicker()
        {
            mPIServers = new PIServers();
            PickerIdentity = AFIdentity.PIServer;
            ListDialogToolTip = Properties.Resources.IDENTITY_PIServers;
            AFList = mPIServers;
            SetAFCollection(mPIServers);
        }

        /// <summary>The PI servers listed.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PIServers PIServers
        {
            get { return mPIServers; }
        }

        protected override void GetCollection()
        {
            SetAFCollection(mPIServers);
        }
    }
}
