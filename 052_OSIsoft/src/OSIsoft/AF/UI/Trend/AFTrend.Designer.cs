using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI.Trend.Properties;
using OSIsoft.PISymbols;
using OSIsoft.PISymbols.DataLibrary;

namespace OSIsoft.AF.UI.Trend
{
    public partial class AFTrend : System.Windows.Forms.UserControl
    {
        #region Drag Operation Classes

        /// <summary> Drag Drop Info. </summary>
        public class DragDropInfo
        {
            [Serializable]
            public enum DragTypeEnum
            {
                Unknown,
                Over,
                Enter,
                Leave,
                Drop
            }

            #region Members

            private DragTypeEnum mDragType;
            private bool mValidDropObject;
            private System.Windows.Forms.IDataObject mData;
            private System.Drawing.Point mScreenLocation;
            #endregion

            #region Public Methods
            /// <summary>Constructor.</summary>
            public DragDropInfo(DragTypeEnum dragType, System.Windows.Forms.IDataObject data, System.Drawing.Point screenLocation)
            {
                DragType = dragType;
                Data = data;
                ScreenLocation = screenLocation;
            }
            #endregion

            #region Properties

            /// <summary> type of drag.  </summary>
            /// <value> The type of the drag. </value>
            public DragTypeEnum DragType
            {
                get { return this.mDragType; }
                set { this.mDragType = value; }
            }

            /// <summary> Is it a valid drop object.  </summary>
            /// <value> The valid drop object. </value>
            public bool ValidDropObject
            {
                get { return this.mValidDropObject; }
                set { this.mValidDropObject = value; }
            }

            /// <summary> data containing the drop info.  </summary>
            /// <value> The data. </value>
            public System.Windows.Forms.IDataObject Data
            {
                get { return this.mData; }
                set { this.mData = value; }
            }

            /// <summary> screen location for the drop.  </summary>
            /// <value> The screen location. </value>
            public System.Drawing.Point ScreenLocation
            {
                get { return this.mScreenLocation; }
                set { this.mScreenLocation = value; }
            }
            #endregion
        }

        /// <summary> Operation to perform for dragging an AFValue into the trend.  </summary>
        /// <typeparam name="DragDropInfo">   The type of the drag drop information. </typeparam>
        /// <param name="info"> The information. </param>
        public delegate void DragOperation<DragDropInfo>(DragDropInfo info);
        #endregion

        #region MenuOptionChanged
        /// <summary>  Operation to perform for menu options for the trend.  </summary>
        /// <typeparam name="EventArgs">  The type of the event arguments. </typeparam>
        /// <param name="e"> . </param>
        public delegate void MenuOptionChanged<EventArgs>(EventArgs e);
        #endregion
        #region Components
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFTrend));
            this.elementHost = new System.Windows.Forms.Integration.ElementHost();
            this.mainPage = new TrendFormatExample.MainPage();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemRevert = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.showValueToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showTrendTitleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showDescriptionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showServerNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showValueNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showUOMToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showCorrelationCoefficientToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.singleScaledToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // elementHost
            // 
            this.elementHost.ContextMenuStrip = this.contextMenuStrip;
            resources.ApplyResources(this.elementHost, "elementHost");
            this.elementHost.Name = "elementHost";
            this.elementHost.Child = this.mainPage;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemRevert,
            this.toolStripSeparator1,
            this.showValueToolStripMenuItem,
            this.showTrendTitleToolStripMenuItem,
            this.showDescriptionToolStripMenuItem,
            this.showServerNameToolStripMenuItem,
            this.showValueNameToolStripMenuItem,
            this.showUOMToolStripMenuItem,
            this.showCorrelationCoefficientToolStripMenuItem,
            this.singleScaledToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.ShowCheckMargin = true;
            this.contextMenuStrip.ShowImageMargin = false;
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            this.contextMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip_ItemClicked);
            // 
            // toolStripMenuItemRevert
            // 
            this.toolStripMenuItemRevert.Name = "toolStripMenuItemRevert";
            resources.ApplyResources(this.toolStripMenuItemRevert, "toolStripMenuItemRevert");
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // showValueToolStripMenuItem
            // 
            this.showValueToolStripMenuItem.Name = "showValueToolStripMenuItem";
            resources.ApplyResources(this.showValueToolStripMenuItem, "showValueToolStripMenuItem");
            // 
            // showTrendTitleToolStripMenuItem
            // 
            this.showTrendTitleToolStripMenuItem.Name = "showTrendTitleToolStripMenuItem";
            resources.ApplyResources(this.showTrendTitleToolStripMenuItem, "showTrendTitleToolStripMenuItem");
            // 
            // showDescriptionToolStripMenuItem
            // 
            this.showDescriptionToolStripMenuItem.Name = "showDescriptionToolStripMenuItem";
            resources.ApplyResources(this.showDescriptionToolStripMenuItem, "showDescriptionToolStripMenuItem");
            // 
            // showServerNameToolStripMenuItem
            // 
            this.showServerNameToolStripMenuItem.Name = "showServerNameToolStripMenuItem";
            resources.ApplyResources(this.showServerNameToolStripMenuItem, "showServerNameToolStripMenuItem");
            // 
            // showValueNameToolStripMenuItem
            // 
            this.showValueNameToolStripMenuItem.Name = "showValueNameToolStripMenuItem";
            resources.ApplyResources(this.showValueNameToolStripMenuItem, "showValueNameToolStripMenuItem");
            // 
            // showUOMToolStripMenuItem
            // 
            this.showUOMToolStripMenuItem.Name = "showUOMToolStripMenuItem";
            resources.ApplyResources(this.showUOMToolStripMenuItem, "showUOMToolStripMenuItem");
            // 
            // showCorrelationCoefficientToolStripMenuItem
            // 
            this.showCorrelationCoefficientToolStripMenuItem.Name = "showCorrelationCoefficientToolStripMenuItem";
            resources.ApplyResources(this.showCorrelationCoefficientToolStripMenuItem, "showCorrelationCoefficientToolStripMenuItem");
            // 
            // singleScaledToolStripMenuItem
            // 
            this.singleScaledToolStripMenuItem.Name = "singleScaledToolStripMenuItem";
            resources.ApplyResources(this.singleScaledToolStripMenuItem, "singleScaledToolStripMenuItem");
            // 
            // AFTrend
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.Name = "AFTrend";
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Private Members
        private System.Windows.Forms.Integration.ElementHost elementHost;
        private System.ComponentModel.IContainer components = null;
        private TrendFormatExample.MainPage mainPage;
        private MenuOptionChanged<EventArgs> mMenuOptionChanged;
        private DragOperation<DragDropInfo> mDragOperation;
        private System.Windows.Forms.ToolStripMenuItem showValueToolStripMenuItem;
        bool mShowTraceLines = true;
        bool mShowValue = true;
        bool mShowTraceMarkers = true;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem showTrendTitleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showDescriptionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showServerNameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showValueNameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showUOMToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showCorrelationCoefficientToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemRevert;
        private System.Windows.Forms.ToolStripMenuItem singleScaledToolStripMenuItem;
        private AFTrendTraceSets mAFTraceSets;
        private AFValues mAFValues;
        private DateTime mStartTime;
        private DateTime mEndTime;
        private String mTrendTitle;
        private Boolean mShowTrendTitle;
        private Boolean mShowDescription;
        private Boolean mShowServerName;
        private Boolean mShowValueName;
        private Boolean mShowUOM;
        private Boolean mShowCorrelationCoefficient;
        private Boolean mShowGridLines;
        private Boolean mHideAllMenuOptions;
        private Boolean mOnLoadCompleted;
        private Boolean mLoadRefreshTheTrendDispay;
        Dictionary<Guid, AFTrendTraceSet> mAttributeTraceSets;
        private bool mIssueTheRevert;
        private string kTimeColumn = OSIsoft.AF.UI.Trend.Properties.Resources.LABEL_TimeColum;
        private string kValueName = OSIsoft.AF.UI.Trend.Properties.Resources.LABEL_ValueColumn;
        #endregion

    }
}
