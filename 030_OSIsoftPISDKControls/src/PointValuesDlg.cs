/*
 * Shows a details list with one row per PI point: server, tag, descriptor, snapshot value and
 * snapshot time. Rows are built only when SelectedTags is assigned, which reads each point's
 * snapshot at that moment, so the display does not refresh on its own. Both the getter and the
 * setter throw ObjectDisposedException once the form is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.PISDKControls
{
    class PointValuesDlg : Form
    {
        private System.Collections.ArrayList selectedTags;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListView ptValuesList;
        private System.Windows.Forms.ColumnHeader serverColumnHdr;
        private System.Windows.Forms.ColumnHeader tagColumnHdr;
        private System.Windows.Forms.ColumnHeader valueColumnHdr;
        private System.Windows.Forms.ColumnHeader timeColumnHdr;
        private System.Windows.Forms.ColumnHeader descColumnHdr;

        /// <summary>
        /// Initializes a new instance of the <see cref="PointValuesDlg"/> class.
        /// </summary>
        public PointValuesDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the selected tags.
        /// </summary>
        /// <value>The selected tags.</value>
        /// <exception cref="System.ObjectDisposedException"/>
        internal System.Collections.ArrayList SelectedTags
        {
            get
            {
                if (this.IsDisposed)
                    throw new ObjectDisposedException(this.Name);
                return selectedTags;
            }
            set
            {
                string strValue;
                ListViewItem listItem;

                if (this.IsDisposed)
                    throw new ObjectDisposedException(this.Name);

                selectedTags = value;
                // Clearing first makes a new assignment replace the rows rather than append to
                // them; the list is stored before the loop, so a null list is kept and then makes
                // the loop throw.
                this.ptValuesList.Items.Clear();
                // The typed foreach casts each element, so an element that is not a PIPoint throws
                // InvalidCastException partway through, leaving the rows added so far.
                foreach (PISDK.PIPoint tagPoint in selectedTags)
                {
                    // Defaults to the value's ToString(); a digital state is replaced by its state
                    // name and a PITime by its local date, so both show readable text.
                    strValue = tagPoint.Data.Snapshot.Value.ToString();
                    if (tagPoint.Data.Snapshot.Value is PISDK.DigitalState)
                        strValue = ((PISDK.DigitalState)tagPoint.Data.Snapshot.Value).Name;
                    if (tagPoint.Data.Snapshot.Value is PITimeServer.PITime)
                    {
                        DateTime placeHolderTime = ((PITimeServer.PITime)tagPoint.Data.Snapshot.Value).LocalDate;
                        strValue = placeHolderTime.ToString();
                    }
                    // Display Values
                    listItem = this.ptValuesList.Items.Add(tagPoint.Server.Name);
                    // Sub-items follow the column order server, tag, descriptor, value, time; the
                    // Descriptor attribute value is cast to string.
                    listItem.SubItems.AddRange(new string[] { tagPoint.Name, (string)tagPoint.PointAttributes["Descriptor"].Value, strValue, tagPoint.Data.Snapshot.TimeStamp.LocalDate.ToString() });
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PointValuesDlg));
            this.ptValuesList = new System.Windows.Forms.ListView();
            this.serverColumnHdr = new System.Windows.Forms.ColumnHeader();
            this.tagColumnHdr = new System.Windows.Forms.ColumnHeader();
            this.descColumnHdr = new System.Windows.Forms.ColumnHeader();
            this.valueColumnHdr = new System.Windows.Forms.ColumnHeader();
            this.timeColumnHdr = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // ptValuesList
            // 
            this.ptValuesList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.serverColumnHdr,
            this.tagColumnHdr,
            this.descColumnHdr,
            this.valueColumnHdr,
            this.timeColumnHdr});
            resources.ApplyResources(this.ptValuesList, "ptValuesList");
            this.ptValuesList.FullRowSelect = true;
            this.ptValuesList.GridLines = true;
            this.ptValuesList.Name = "ptValuesList";
            this.ptValuesList.UseCompatibleStateImageBehavior = false;
            this.ptValuesList.View = System.Windows.Forms.View.Details;
            // 
            // serverColumnHdr
            // 
            resources.ApplyResources(this.serverColumnHdr, "serverColumnHdr");
            // 
            // tagColumnHdr
            // 
            resources.ApplyResources(this.tagColumnHdr, "tagColumnHdr");
            // 
            // descColumnHdr
            // 
            resources.ApplyResources(this.descColumnHdr, "descColumnHdr");
            // 
            // valueColumnHdr
            // 
            resources.ApplyResources(this.valueColumnHdr, "valueColumnHdr");
            // 
            // timeColumnHdr
            // 
            resources.ApplyResources(this.timeColumnHdr, "timeColumnHdr");
            // 
            // PointValuesDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ptValuesList);
            this.Name = "PointValuesDlg";
            this.ResumeLayout(false);
        }
    }
}
