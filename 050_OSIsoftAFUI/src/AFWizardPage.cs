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
    /// A page of a wizard. The wizard enables its Next (or Finish) button by
    /// <see cref="UserCompletedEntry"/>, which the page updates as the user fills it in, telling the
    /// wizard through <see cref="UserCriteriaChanged"/>.
    /// </summary>
    public class AFWizardPage : AFBaseUserControl
    {
        private bool mUserCompletedEntry;

        /// <summary>What the user entered on the page changed (and with it perhaps <see cref="UserCompletedEntry"/>).</summary>
        public event UserCriteriaChangedEventHandler UserCriteriaChanged;

        /// <summary>Whether the page holds what the wizard needs to go on.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool UserCompletedEntry
        {
            get { return mUserCompletedEntry; }
            set
            {
                if (mUserCompletedEntry == value)
                    return;
                mUserCompletedEntry = value;
                OnUserCriteriaChanged(EventArgs.Empty);
            }
        }

        protected virtual void OnUserCriteriaChanged(EventArgs e)
        {
            UserCriteriaChangedEventHandler handler = UserCriteriaChanged;
            if (handler != null)
                handler(this, e);
        }
    }
}
