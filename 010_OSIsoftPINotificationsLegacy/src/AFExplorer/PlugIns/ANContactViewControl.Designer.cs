using OSIsoft.PINotifications.Legacy.Common.UI;
namespace OSIsoft.PINotifications.Legacy.AFExplorer.PlugIns
{
    partial class ANContactViewControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ANContactViewControl));
            this.lblFaxNumber = new System.Windows.Forms.Label();
            this.lblMobilePhone = new System.Windows.Forms.Label();
            this.lblHomePhone = new System.Windows.Forms.Label();
            this.lblPagerNumber = new System.Windows.Forms.Label();
            this.lblIpPhone = new System.Windows.Forms.Label();
            this.lblBusinessPhone = new System.Windows.Forms.Label();
            this.lblImAddress = new System.Windows.Forms.Label();
            this.lblEmail = new System.Windows.Forms.Label();
            this.lblPostalAddress = new System.Windows.Forms.Label();
            this.txtManager = new System.Windows.Forms.TextBox();
            this.lblManager = new System.Windows.Forms.Label();
            this.lblDepartment = new System.Windows.Forms.Label();
            this.txtDepartment = new System.Windows.Forms.TextBox();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.txtImAddress = new System.Windows.Forms.TextBox();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.txtHomePhone = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.txtBusinessPhone = new System.Windows.Forms.TextBox();
            this.lblPhoneNumbers = new System.Windows.Forms.Label();
            this.txtPagerNumber = new System.Windows.Forms.TextBox();
            this.txtMobilePhone = new System.Windows.Forms.TextBox();
            this.txtFaxNumber = new System.Windows.Forms.TextBox();
            this.txtIpPhone = new System.Windows.Forms.TextBox();
            this.txtPostalAddress = new System.Windows.Forms.TextBox();
            this.lblWeb = new System.Windows.Forms.Label();
            this.pnlPhoneNumbers = new System.Windows.Forms.Panel();
            this.lblPhoneNumbersLine = new System.Windows.Forms.Label();
            this.lblAddresses = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.tlpAll = new System.Windows.Forms.TableLayoutPanel();
            this.pnlAddresses = new System.Windows.Forms.Panel();
            this.lblAddressesLine = new System.Windows.Forms.Label();
            this.pnlWeb = new System.Windows.Forms.Panel();
            this.lblWebLine = new System.Windows.Forms.Label();
            this.pnlPhoneNumbers.SuspendLayout();
            this.tlpAll.SuspendLayout();
            this.pnlAddresses.SuspendLayout();
            this.pnlWeb.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblFaxNumber
            // 
            resources.ApplyResources(this.lblFaxNumber, "lblFaxNumber");
            this.lblFaxNumber.Name = "lblFaxNumber";
            // 
            // lblMobilePhone
            // 
            resources.ApplyResources(this.lblMobilePhone, "lblMobilePhone");
            this.lblMobilePhone.Name = "lblMobilePhone";
            // 
            // lblHomePhone
            // 
            resources.ApplyResources(this.lblHomePhone, "lblHomePhone");
            this.lblHomePhone.Name = "lblHomePhone";
            // 
            // lblPagerNumber
            // 
            resources.ApplyResources(this.lblPagerNumber, "lblPagerNumber");
            this.lblPagerNumber.Name = "lblPagerNumber";
            // 
            // lblIpPhone
            // 
            resources.ApplyResources(this.lblIpPhone, "lblIpPhone");
            this.lblIpPhone.Name = "lblIpPhone";
            // 
            // lblBusinessPhone
            // 
            resources.ApplyResources(this.lblBusinessPhone, "lblBusinessPhone");
            this.lblBusinessPhone.Name = "lblBusinessPhone";
            // 
            // lblImAddress
            // 
            resources.ApplyResources(this.lblImAddress, "lblImAddress");
            this.lblImAddress.Name = "lblImAddress";
            // 
            // lblEmail
            // 
            resources.ApplyResources(this.lblEmail, "lblEmail");
            this.lblEmail.Name = "lblEmail";
            // 
            // lblPostalAddress
            // 
            resources.ApplyResources(this.lblPostalAddress, "lblPostalAddress");
            this.lblPostalAddress.Name = "lblPostalAddress";
            // 
            // txtManager
            // 
            resources.ApplyResources(this.txtManager, "txtManager");
            this.txtManager.Name = "txtManager";
            this.txtManager.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // lblManager
            // 
            resources.ApplyResources(this.lblManager, "lblManager");
            this.lblManager.Name = "lblManager";
            // 
            // lblDepartment
            // 
            resources.ApplyResources(this.lblDepartment, "lblDepartment");
            this.lblDepartment.Name = "lblDepartment";
            // 
            // txtDepartment
            // 
            resources.ApplyResources(this.txtDepartment, "txtDepartment");
            this.txtDepartment.Name = "txtDepartment";
            this.txtDepartment.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // txtEmail
            // 
            resources.ApplyResources(this.txtEmail, "txtEmail");
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // txtImAddress
            // 
            resources.ApplyResources(this.txtImAddress, "txtImAddress");
            this.txtImAddress.Name = "txtImAddress";
            this.txtImAddress.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // txtDescription
            // 
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // txtHomePhone
            // 
            resources.ApplyResources(this.txtHomePhone, "txtHomePhone");
            this.txtHomePhone.Name = "txtHomePhone";
            this.txtHomePhone.Enter += new System.EventHandler(this.phoneTextBox_Enter);
            this.txtHomePhone.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            this.txtName.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // txtBusinessPhone
            // 
            resources.ApplyResources(this.txtBusinessPhone, "txtBusinessPhone");
            this.txtBusinessPhone.Name = "txtBusinessPhone";
            this.txtBusinessPhone.Enter += new System.EventHandler(this.phoneTextBox_Enter);
            this.txtBusinessPhone.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // lblPhoneNumbers
            // 
            resources.ApplyResources(this.lblPhoneNumbers, "lblPhoneNumbers");
            this.lblPhoneNumbers.ForeColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.lblPhoneNumbers.Name = "lblPhoneNumbers";
            // 
            // txtPagerNumber
            // 
            resources.ApplyResources(this.txtPagerNumber, "txtPagerNumber");
            this.txtPagerNumber.Name = "txtPagerNumber";
            this.txtPagerNumber.Enter += new System.EventHandler(this.phoneTextBox_Enter);
            this.txtPagerNumber.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // txtMobilePhone
            // 
            resources.ApplyResources(this.txtMobilePhone, "txtMobilePhone");
            this.txtMobilePhone.Name = "txtMobilePhone";
            this.txtMobilePhone.Enter += new System.EventHandler(this.phoneTextBox_Enter);
            this.txtMobilePhone.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // txtFaxNumber
            // 
            resources.ApplyResources(this.txtFaxNumber, "txtFaxNumber");
            this.txtFaxNumber.Name = "txtFaxNumber";
            this.txtFaxNumber.Enter += new System.EventHandler(this.phoneTextBox_Enter);
            this.txtFaxNumber.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // txtIpPhone
            // 
            resources.ApplyResources(this.txtIpPhone, "txtIpPhone");
            this.txtIpPhone.Name = "txtIpPhone";
            this.txtIpPhone.Enter += new System.EventHandler(this.phoneTextBox_Enter);
            this.txtIpPhone.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // txtPostalAddress
            // 
            resources.ApplyResources(this.txtPostalAddress, "txtPostalAddress");
            this.txtPostalAddress.Name = "txtPostalAddress";
            this.txtPostalAddress.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // lblWeb
            // 
            resources.ApplyResources(this.lblWeb, "lblWeb");
            this.lblWeb.ForeColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.lblWeb.Name = "lblWeb";
            // 
            // pnlPhoneNumbers
            // 
            this.pnlPhoneNumbers.Controls.Add(this.lblPhoneNumbersLine);
            resources.ApplyResources(this.pnlPhoneNumbers, "pnlPhoneNumbers");
            this.pnlPhoneNumbers.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pnlPhoneNumbers.Name = "pnlPhoneNumbers";
            // 
            // lblPhoneNumbersLine
            // 
            resources.ApplyResources(this.lblPhoneNumbersLine, "lblPhoneNumbersLine");
            this.lblPhoneNumbersLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblPhoneNumbersLine.Name = "lblPhoneNumbersLine";
            // 
            // lblAddresses
            // 
            resources.ApplyResources(this.lblAddresses, "lblAddresses");
            this.lblAddresses.ForeColor = System.Drawing.Color.FromArgb(0, 70, 213);
            this.lblAddresses.Name = "lblAddresses";
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // tlpAll
            // 
            resources.ApplyResources(this.tlpAll, "tlpAll");
            this.tlpAll.Controls.Add(this.pnlAddresses, 1, 14);
            this.tlpAll.Controls.Add(this.lblName, 0, 0);
            this.tlpAll.Controls.Add(this.lblAddresses, 0, 14);
            this.tlpAll.Controls.Add(this.pnlPhoneNumbers, 1, 7);
            this.tlpAll.Controls.Add(this.lblWeb, 0, 4);
            this.tlpAll.Controls.Add(this.txtPostalAddress, 1, 15);
            this.tlpAll.Controls.Add(this.txtIpPhone, 1, 13);
            this.tlpAll.Controls.Add(this.txtFaxNumber, 1, 11);
            this.tlpAll.Controls.Add(this.txtMobilePhone, 1, 10);
            this.tlpAll.Controls.Add(this.txtPagerNumber, 1, 12);
            this.tlpAll.Controls.Add(this.lblPhoneNumbers, 0, 7);
            this.tlpAll.Controls.Add(this.txtBusinessPhone, 1, 8);
            this.tlpAll.Controls.Add(this.txtName, 1, 0);
            this.tlpAll.Controls.Add(this.lblDescription, 0, 1);
            this.tlpAll.Controls.Add(this.txtHomePhone, 1, 9);
            this.tlpAll.Controls.Add(this.txtDescription, 1, 1);
            this.tlpAll.Controls.Add(this.txtImAddress, 1, 6);
            this.tlpAll.Controls.Add(this.txtEmail, 1, 5);
            this.tlpAll.Controls.Add(this.txtDepartment, 1, 2);
            this.tlpAll.Controls.Add(this.lblDepartment, 0, 2);
            this.tlpAll.Controls.Add(this.lblManager, 0, 3);
            this.tlpAll.Controls.Add(this.txtManager, 1, 3);
            this.tlpAll.Controls.Add(this.lblPostalAddress, 0, 15);
            this.tlpAll.Controls.Add(this.lblEmail, 0, 5);
            this.tlpAll.Controls.Add(this.lblImAddress, 0, 6);
            this.tlpAll.Controls.Add(this.lblBusinessPhone, 0, 8);
            this.tlpAll.Controls.Add(this.lblIpPhone, 0, 13);
            this.tlpAll.Controls.Add(this.lblPagerNumber, 0, 12);
            this.tlpAll.Controls.Add(this.lblHomePhone, 0, 9);
            this.tlpAll.Controls.Add(this.lblMobilePhone, 0, 10);
            this.tlpAll.Controls.Add(this.lblFaxNumber, 0, 11);
            this.tlpAll.Controls.Add(this.pnlWeb, 1, 4);
            this.tlpAll.Name = "tlpAll";
            // 
            // pnlAddresses
            // 
            this.pnlAddresses.Controls.Add(this.lblAddressesLine);
            resources.ApplyResources(this.pnlAddresses, "pnlAddresses");
            this.pnlAddresses.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pnlAddresses.Name = "pnlAddresses";
            // 
            // lblAddressesLine
            // 
            resources.ApplyResources(this.lblAddressesLine, "lblAddressesLine");
            this.lblAddressesLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblAddressesLine.Name = "lblAddressesLine";
            // 
            // pnlWeb
            // 
            this.pnlWeb.Controls.Add(this.lblWebLine);
            resources.ApplyResources(this.pnlWeb, "pnlWeb");
            this.pnlWeb.Name = "pnlWeb";
            // 
            // lblWebLine
            // 
            resources.ApplyResources(this.lblWebLine, "lblWebLine");
            this.lblWebLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblWebLine.Name = "lblWebLine";
            // 
            // ANContactViewControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlpAll);
            this.Name = "ANContactViewControl";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ANContactViewControl_HelpRequested);
            this.pnlPhoneNumbers.ResumeLayout(false);
            this.tlpAll.ResumeLayout(false);
            this.tlpAll.PerformLayout();
            this.pnlAddresses.ResumeLayout(false);
            this.pnlWeb.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblFaxNumber;
        private System.Windows.Forms.Label lblMobilePhone;
        private System.Windows.Forms.Label lblHomePhone;
        private System.Windows.Forms.Label lblPagerNumber;
        private System.Windows.Forms.Label lblIpPhone;
        private System.Windows.Forms.Label lblBusinessPhone;
        private System.Windows.Forms.Label lblImAddress;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.Label lblPostalAddress;
        private System.Windows.Forms.TextBox txtManager;
        private System.Windows.Forms.Label lblManager;
        private System.Windows.Forms.Label lblDepartment;
        private System.Windows.Forms.TextBox txtDepartment;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.TextBox txtImAddress;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.TextBox txtHomePhone;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.TextBox txtBusinessPhone;
        private System.Windows.Forms.Label lblPhoneNumbers;
        private System.Windows.Forms.TextBox txtPagerNumber;
        private System.Windows.Forms.TextBox txtMobilePhone;
        private System.Windows.Forms.TextBox txtFaxNumber;
        private System.Windows.Forms.TextBox txtIpPhone;
        private System.Windows.Forms.TextBox txtPostalAddress;
        private System.Windows.Forms.Label lblWeb;
        private System.Windows.Forms.Panel pnlPhoneNumbers;
        private System.Windows.Forms.Label lblAddresses;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TableLayoutPanel tlpAll;
        private System.Windows.Forms.Panel pnlWeb;
        private System.Windows.Forms.Label lblWebLine;
        private System.Windows.Forms.Label lblPhoneNumbersLine;
        private System.Windows.Forms.Panel pnlAddresses;
        private System.Windows.Forms.Label lblAddressesLine;
    }
}
