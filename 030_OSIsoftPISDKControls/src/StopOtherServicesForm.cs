/*
 * Builds, entirely in code, a fixed-size dialog that lists the caller's running dependent service
 * names and answers through its DialogResult. The names are copied into the list box once, so
 * later changes to the caller's list don't show, and a null list throws at ToArray.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// Asks whether the running services that depend on the service being stopped may be stopped
    /// too: Yes lets the stop go ahead, No cancels it.
    /// </summary>
    internal class StopOtherServicesForm : Form
    {
        public StopOtherServicesForm(List<string> runningDependentServices)
        {
            Label question = new Label();
            ListBox services = new ListBox();
            Button yesButton = new Button();
            Button noButton = new Button();
            question.Text = "When this service stops, these services will also stop. Stop them?";
            question.SetBounds(12, 9, 300, 32);
            services.Items.AddRange(runningDependentServices.ToArray());
            services.SetBounds(12, 44, 300, 95);
            yesButton.Text = "Yes";
            // Each button carries a DialogResult, so clicking it sets the form's result and closes
            // a form opened with ShowDialog, with no click handlers needed.
            yesButton.DialogResult = DialogResult.Yes;
            yesButton.SetBounds(156, 148, 75, 23);
            noButton.Text = "No";
            noButton.DialogResult = DialogResult.No;
            noButton.SetBounds(237, 148, 75, 23);
            this.Text = "Stop Other Services";
            this.ClientSize = new Size(324, 183);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            // Enter picks Yes and Escape picks No; closing through the title-bar close button
            // yields Cancel, not No.
            this.AcceptButton = yesButton;
            this.CancelButton = noButton;
            this.Controls.AddRange(new Control[] { question, services, yesButton, noButton });
        }
    }
}
