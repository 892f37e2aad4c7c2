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
    /// The view of a case with a Cancel button under it that stops the case operation running in
    /// the hosted case runner (<see cref="AFCaseRunnerCtrl"/>). The runner hides the button while
    /// it asks whether to go on after a failed stage (<see cref="setBtnCancelVisible"/>).
    /// </summary>
    public class AFCaseViewControl : AFViewControl
    {
        private readonly Button btnCancel;

        public AFCaseViewControl()
        {
            btnCancel = new Button();
            btnCancel.Name = "btnCancel";
            btnCancel.Text = Properties.Resources.LABEL_CancelButton;
            btnCancel.Dock = DockStyle.Bottom;
            btnCancel.Height = 23;
            btnCancel.Visible = false;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            Controls.Add(btnCancel);
        }

        /// <summary>
        /// Shows or hides the Cancel button and returns whether it was visible before, so the
        /// caller can put it back afterwards.
        /// </summary>
        public bool setBtnCancelVisible(bool visible)
        {
            bool wasVisible = btnCancel.Visible;
            btnCancel.Visible = visible;
            return wasVisible;
        }

        /// <summary>Cancels the operation of every case runner in the view.</summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            foreach (AFCaseRunnerCtrl runner in FindRunners(this))
            {
                runner.CancelOperation();
            }
        }

        private static IEnumerable<AFCaseRunnerCtrl> FindRunners(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                AFCaseRunnerCtrl runner = child as AFCaseRunnerCtrl;
                if (runner != null)
                {
                    yield return runner;
                }
                foreach (AFCaseRunnerCtrl inner in FindRunners(child))
                {
                    yield return inner;
                }
            }
        }
    }
}
