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
    /// Picker of the connections of this client: the known PI AF Servers and PI Data Archives in one
    /// list, shown by the list dialog as a list of servers and systems.
    /// </summary>
    public class PICommonPicker : AFBasePicker
    {
        private IAFList mPICommonList;

        public PICommonPicker()
        {
            ListContext = AFIdentity.PIServerAndPISystem;
            ListDialogToolTip = Properties.Resources.IDENTITY_AFCommonServers;
            mPICommonList = GetCommonList(null, AFHelper.PIServers, AFHelper.PISystems);
            AFList = mPICommonList;
            SetAFCollection(mPICommonList);
        }

        /// <summary>The PI AF Servers and PI Data Archives listed.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IAFList PICommonList
        {
            get { return mPICommonList; }
        }

        protected override void GetCollection()
        {
            mPICommonList = GetCommonList(mPICommonList, AFHelper.PIServers, AFHelper.PISystems);
            SetAFCollection(mPICommonList);
        }

        /// <summary>
        /// The list of the PI AF Servers followed by the PI Data Archives as they are known now (a
        /// list shown before may hold servers since removed or renamed, so it is made again).
        /// </summary>
        public static IAFList GetCommonList(IAFList list, PIServers servers, PISystems systems)
        {
            AFCollectionList<AFObject> common = new AFCollectionList<AFObject>();
            if (systems != null)
                foreach (PISystem system in systems)
                    if (AFHelper.AFValid(system))
                        common.Add(system);
            if (servers != null)
                foreach (PIServer server in servers)
                    if (AFHelper.AFValid(server))
                        common.Add(server);
            return common;
        }
    }
}
