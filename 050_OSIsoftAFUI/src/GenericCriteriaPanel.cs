namespace OSIsoft.AF.UI
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;

    using OSIsoft.AF.Asset;

    /// <summary>
    /// Expandable panel in the criteria dialog. Its usable area is everything below PaintBottom,
    /// and the region above belongs to the base control.
    /// </summary>
    public class GenericCriteriaPanel : AFExpanderControl, ICriteriaPanel
    {
        Size mInitialMinimumSize;
        private const int kSplitterSpacing = 3;

        /// <summary>
        /// Constructor
        /// </summary>
        public GenericCriteriaPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets/Sets the defailt minimum size
        /// </summary>
        protected Size InitialMinimumSize
        {
            get
            {
                return mInitialMinimumSize;
            }

            set
            {
                mInitialMinimumSize = value;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Recorded after the base load has laid out the header, so it holds the content height
            // below PaintBottom at load time.
            this.InitialMinimumSize = PanelSize;
        }
        /// <summary>
        /// #ICriteriaPanel
        /// Gets the location of the panel on the AFCriteriaDialog
        /// (do not need to set as it depends on the controls already added).
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Bindable(false)]
        public Point PanelLocation
        {
            
            get
            {
                // This control wants to be just below the region defined by the
                // base-class, but has the same left-side and right-sides as the
                // base-class.
                return new Point(2, this.PaintBottom);
            }
        }

        /// <summary>
        /// #ICriteriaPanel
        /// Get/sets the default minimum size.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Bindable(false)]
        public Size PanelInitialMinimumSize
        { 
            get 
            { 
                return this.InitialMinimumSize;
            }

            set
            {                
                this.InitialMinimumSize = value;
            }
        }

        /// <summary>
        /// #ICriteriaPanel
        /// Get/sets the Size of the panel on the 
        /// AFCriteriaDialog(set by the form).
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Bindable(false)]
        public Size PanelSize
        {
            get
            {
                // Only the part below PaintBottom counts. For example, Height 200 with PaintBottom
                // 50 gives 150.
                return new Size(this.Width, this.Height - this.PanelLocation.Y);
            }
            
            set
            {
                // Height never falls below PaintBottom, so the header region stays whole. For
                // example, PaintBottom 50 and requested height 400 give Height = 50 + 400 = 450.
                this.Height = this.PanelLocation.Y + Math.Max(0, value.Height);
            }
        }

		/// <summary>
		/// #ICriteriaPanel
		/// Method used by the Criteria dialog
		/// to add the PanelCtl to itself
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		public bool AddControl(Control control)
		{
			// Returns true only when the control was actually added; null or already-present
			// controls return false and change nothing.
			if(control == null)
				return false;

			if(this.Controls.Contains(control))
				return false; //already added!
			this.Controls.Add(control);
			return true;
		}

        /// <summary>
        /// #ICriteriaPanel
        /// Remove the UI element from the dialog interface.
        /// </summary>
        /// <param name="control"></param>
        public void RemoveControl(Control control)
        {
            if (control == null)
                return;
                
            // Null or absent controls are ignored, so calling this twice is harmless.
            if (this.Controls.Contains(control))
                this.Controls.Remove(control);
        }

		/// <summary>
		///#ICriteriaPanel
		/// set/get if the panel is opened or not.
		/// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
		public bool PanelOpened
		{
			get
			{
                return this.Expanded;
			}
			set
			{
                this.Expanded = value; 
			}
		}

        /// <summary>
        /// #ICriteriaPanel Sets the default minimum height.
        /// </summary>
		/// <param name="height">new minimum height of the selection control Panel </param>
        public void SetParentMinimumHeight(int height)
        {
            // Non-positive heights are ignored. The minimum only grows, when the current panel
            // area is shorter than the request, and the width is kept.
            if (height <= 0)
                return;

            // Clamped at 0 for the case where the control is shorter than its header.
            int panelHeight = Math.Max(0, this.Height - this.PaintBottom);
            if (panelHeight < height)
            {
                // Reduces to PaintBottom + height + 1. For example, PaintBottom 50 and height 120
                // give a minimum of 171.
                int totalHeight = panelHeight + this.PaintBottom + height - panelHeight + 1;
                this.MinimumSize = new Size(this.MinimumSize.Width, totalHeight);
            }
        }

        /// <summary>
        /// Displose of the objects created in this control.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
		{
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
			
            base.Dispose(disposing);
		}
        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GenericCriteriaPanel));
            this.SuspendLayout();
            // 
            // GenericCriteriaPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Expanded = true;
            this.Name = "GenericCriteriaPanel";
            this.ResumeLayout(false);
        }
        #endregion
    }

    /// <summary>
    /// Carries the new contents size and whether the results area is collapsed. Both are settable,
    /// so any handler can change what later handlers and the sender read.
    /// </summary>
    public class ContentsSizeChangedArgs : EventArgs
	{
        private Size mContentsSize;
		private bool mResultsCollapsed;

        public ContentsSizeChangedArgs(Size contentsSize, bool resultsCollapsed)
        {
            this.ContentsSize = contentsSize;
            this.ResultsCollapsed = resultsCollapsed;
        }

		/// <summary>
		/// Gets/Sets the contents size
		/// </summary>
		public Size ContentsSize
		{
			get
			{
				return this.mContentsSize;
			}
			set
			{
				this.mContentsSize = value;
			}
		}

        public bool ResultsCollapsed
		{
			get
			{
				return this.mResultsCollapsed;
			}
			set
			{
				this.mResultsCollapsed = value;
			}
		}
    }
}
