using OSIsoft.AF;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace OSIsoft.PINotifications.Legacy.Common.UI
{
    /// <summary>
    /// Form showing a list of the Delivery Channels known by the system
    /// </summary>
    public class DeliveryChannelsListViewForm : Form
    {
        PISystem _system;
        IContainer components;
        Button btnClose;
        Panel panel1;
        DeliveryChannelsListView deliveryChannelsListView1;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryChannelsListViewForm"/> class.
        /// </summary>
        public DeliveryChannelsListViewForm()
        {
            // The embedded list starts with no system until PISystem is assigned.
            InitializeComponent();
        }

        /// <summary>
        /// Set the PI System to use when retrieving the name for a given Delivery Channel
        /// </summary>
        public PISystem PISystem
        {
            get
            {
                return _system;
            }
            set
            {
                _system = value;
                // The list view reloads only when this reference differs from the one it already
                // holds.
                deliveryChannelsListView1.PISystem = value;
            }
        }

        /// <summary>
        /// Handle Click event for the Close button
        /// </summary>
        /// <param name="sender">Button control</param>
        /// <param name="e">Event object</param>
        void btnClose_Click(object sender, EventArgs e)
        {
            // Close is also the AcceptButton, so pressing Enter closes the form too.
            Close();
        }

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

        void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DeliveryChannelsListViewForm));
            btnClose = new Button();
            panel1 = new Panel();
            deliveryChannelsListView1 = new DeliveryChannelsListView();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // btnClose
            // 
            resources.ApplyResources(btnClose, "btnClose");
            btnClose.Name = "btnClose";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += new EventHandler(btnClose_Click);
            // 
            // panel1
            // 
            panel1.Controls.Add(btnClose);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // deliveryChannelsListView1
            // 
            resources.ApplyResources(deliveryChannelsListView1, "deliveryChannelsListView1");
            deliveryChannelsListView1.Name = "deliveryChannelsListView1";
            deliveryChannelsListView1.PISystem = null;
            // 
            // DeliveryChannelsListViewForm
            // 
            AcceptButton = btnClose;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(deliveryChannelsListView1);
            Controls.Add(panel1);
            Name = "DeliveryChannelsListViewForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
