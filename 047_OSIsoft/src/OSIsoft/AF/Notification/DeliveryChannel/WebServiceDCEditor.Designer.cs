using System.ComponentModel;
using System.Windows.Forms;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    partial class WebServiceDCEditor
    {
        private IContainer components = null;

        private GroupBox boxWebServiceConfiguration;
        private GroupBox styleGroupBox;

        private RadioButton radioButtonSoap;
        private RadioButton radioButtonRest;
        private Panel optionsPanel;

        #region Component Designer generated code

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebServiceDCEditor));
            this.boxWebServiceConfiguration = new System.Windows.Forms.GroupBox();
            this.optionsPanel = new System.Windows.Forms.Panel();
            this.styleGroupBox = new System.Windows.Forms.GroupBox();
            this.radioButtonSoap = new System.Windows.Forms.RadioButton();
            this.radioButtonRest = new System.Windows.Forms.RadioButton();
            this.boxWebServiceConfiguration.SuspendLayout();
            this.styleGroupBox.SuspendLayout();
            this.SuspendLayout();
            //
            // boxWebServiceConfiguration
            //
            resources.ApplyResources(this.boxWebServiceConfiguration, "boxWebServiceConfiguration");
            this.boxWebServiceConfiguration.Controls.Add(this.optionsPanel);
            this.boxWebServiceConfiguration.Controls.Add(this.styleGroupBox);
            this.boxWebServiceConfiguration.Name = "boxWebServiceConfiguration";
            this.boxWebServiceConfiguration.TabStop = false;
            //
            // optionsPanel
            //
            resources.ApplyResources(this.optionsPanel, "optionsPanel");
            this.optionsPanel.Name = "optionsPanel";
            //
            // styleGroupBox
            //
            this.styleGroupBox.Controls.Add(this.radioButtonSoap);
            this.styleGroupBox.Controls.Add(this.radioButtonRest);
            resources.ApplyResources(this.styleGroupBox, "styleGroupBox");
            this.styleGroupBox.Name = "styleGroupBox";
            this.styleGroupBox.TabStop = false;
            //
            // radioButtonSoap
            //
            resources.ApplyResources(this.radioButtonSoap, "radioButtonSoap");
            this.radioButtonSoap.Name = "radioButtonSoap";
            this.radioButtonSoap.TabStop = true;
            this.radioButtonSoap.UseVisualStyleBackColor = true;
            this.radioButtonSoap.CheckedChanged += new System.EventHandler(this.RadioButtonSoap_CheckedChanged);
            //
            // radioButtonRest
            //
            resources.ApplyResources(this.radioButtonRest, "radioButtonRest");
            this.radioButtonRest.Name = "radioButtonRest";
            this.radioButtonRest.TabStop = true;
            this.radioButtonRest.UseVisualStyleBackColor = true;
            this.radioButtonRest.CheckedChanged += new System.EventHandler(this.RadioButtonRest_CheckedChanged);
            //
            // WebServiceDCEditor
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.boxWebServiceConfiguration);
            this.Name = "WebServiceDCEditor";
            this.boxWebServiceConfiguration.ResumeLayout(false);
            this.boxWebServiceConfiguration.PerformLayout();
            this.styleGroupBox.ResumeLayout(false);
            this.styleGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
