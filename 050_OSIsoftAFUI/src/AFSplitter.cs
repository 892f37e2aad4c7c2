/*
 * Implements a draggable splitter bar that moves through a ghost preview instead of resizing live.
 * A left-button press shows a borderless, disabled top-level form (mForm) over the bar. Mouse
 * moves slide that form along one axis and raise SplitterMoving. On release the control reads the
 * ghost's position, hides it, moves the bar there and raises SplitterMoved. The ghost is created
 * once, reused for later drags and disposed with the control; both the bar and the ghost draw a
 * three-square grip, and the ghost adds hatching beside it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Provides an OSIsoft design-time look and feel for resizing docked areas within a form.
    /// Custom splitter control providing vertical or horizontal orientation.
    /// </summary>
    public class AFSplitter : UserControl
    {
        /// <summary>
        /// False means a horizontal bar dragged up and down, so Y follows the mouse; true means a
        /// vertical bar dragged sideways, so X follows it.
        /// </summary>
        private bool mVerticalOrientation;
        /// <summary>
        /// Ghost preview shown during a drag; null until the first left-button press, then kept and
        /// reused.
        /// </summary>
        private Form mForm;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public AFSplitter()
        {
            InitializeComponent();
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBoundsCore(x, y, width, height, specified);
        }

        public event EventHandler<SplitterEventArgs> SplitterMoving;

        /// <summary>
        /// Copies the delegate to a local before the null check, so a handler removed in between
        /// cannot cause a null call. Any exception a subscriber throws is swallowed, so the drag
        /// keeps going.
        /// </summary>
        private void OnSplitterMoving(SplitterEventArgs e)
        {
            try
            {
                EventHandler<SplitterEventArgs> handler = SplitterMoving;
                if (handler != null)
                {
                    handler(this, e);
                }
            }
            catch (Exception)
            {
                //ignore all
            }
        }
        public event EventHandler<SplitterEventArgs> SplitterMoved;

        /// <summary>
        /// Same pattern as OnSplitterMoving, but raised once per drag, on release.
        /// </summary>
        private void OnSplitterMoved(SplitterEventArgs e)
        {
            try
            {
                EventHandler<SplitterEventArgs> handler = SplitterMoved;
                if (handler != null)
                {
                    handler(this, e);
                }
            }
            catch (Exception)
            {
                //ignore all
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) { components.Dispose(); }

                try
                {
                    // mForm is a separate top-level window, not one of this control's children, so
                    // it has to be disposed here. Failures are ignored so that base.Dispose still
                    // runs.
                    if (mForm != null)
                    {
                        mForm.Dispose();
                        mForm = null;
                    }
                }
                catch (Exception)
                {
                    //ignore all
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets or sets the splitter orientation.
        /// </summary>
        /// <value>The orientation.</value>
        [System.ComponentModel.Description("Gets or sets the flag indicating the splitter is oriented vertically. Default behavior is horizontal.")]
        [System.ComponentModel.Category("AF")]
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Browsable(true)]
        public bool VerticalOrientation
        {
            get { return mVerticalOrientation; }
            set { mVerticalOrientation = value; }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Sets the north-south resize cursor for both orientations.
            Cursor = Cursors.SizeNS;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Hides any ghost still showing when the pointer leaves the control.
            if (mForm != null)
            {
                mForm.Visible = false;
            }
            Cursor = Cursors.Default;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Creates the ghost lazily, once, so the Paint handler is attached only a single
                // time.
                if (mForm == null)
                {
                    mForm = new Form();
                    mForm.StartPosition = FormStartPosition.Manual;
                    mForm.Paint += new PaintEventHandler(mForm_Paint);
                }

                // Screen coordinates are needed because the ghost is a top-level form, not a child
                // of Parent.
                Point pt = Parent.PointToScreen(Location);
                mForm.ShowInTaskbar = false;
                mForm.Location = pt;
                // A disabled form takes no input, so the ghost does not take the mouse from this
                // control during the drag.
                mForm.Enabled = false;
                mForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                mForm.Visible = true;
                mForm.Size = Size;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // mForm is still null if no left press has happened yet; in that case nothing
                // moves.
                if (mForm != null)
                {
                    Point pt = System.Windows.Forms.Control.MousePosition;
                    int xVal = pt.X;
                    int yVal = pt.Y;
                    if (!VerticalOrientation)
                    {

                        // Centres the ghost on the cursor along the drag axis and pins the other
                        // axis to the bar. Example: for a horizontal bar 6 px high with the cursor
                        // at screen Y 400, the ghost goes to Y 397 and keeps the bar's screen X.
                        yVal = pt.Y - (Size.Height / 2);
                        xVal = Parent.PointToScreen(Location).X;
                    }
                    else
                    {
                        xVal = pt.X - (Size.Width / 2);
                        yVal = Parent.PointToScreen(Location).Y;
                    }

                    mForm.Location = new Point(xVal, yVal);
                    SplitterEventArgs args = GetSplitterArgs(e, mForm);
                    OnSplitterMoving(args);
                }
            }
        }

        private SplitterEventArgs GetSplitterArgs(MouseEventArgs e, Form form)
        {
            // Starts from the bar's screen position and replaces the drag-axis coordinate with the
            // ghost's. It then converts the result to Parent client coordinates to get the split
            // point. The mouse point goes from this control's client space through screen space
            // into Parent's client space, so both points share one coordinate system.
            Point parentSplitPt = Parent.PointToScreen(Location);
            Point mouseSplitPt = Parent.PointToClient(PointToScreen(new Point(e.X, e.Y)));
            if (!VerticalOrientation)
            {
                parentSplitPt.Y = mForm.Location.Y;
            }
            else
            {
                parentSplitPt.X = mForm.Location.X;
            }

            parentSplitPt = Parent.PointToClient(parentSplitPt);

            return new SplitterEventArgs(mouseSplitPt.X, mouseSplitPt.Y, parentSplitPt.X, parentSplitPt.Y);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (mForm != null)
                {
                    // The args are computed before the ghost is hidden because they are taken from
                    // mForm.Location.
                    SplitterEventArgs args = GetSplitterArgs(e, mForm);

                    mForm.Visible = false;

                    //move the splitter to the splity position (within the parent constraints)
                    Location = new Point(args.SplitX, args.SplitY);
                    // Raised after Location has changed, so subscribers see the bar already in its
                    // new place.
                    OnSplitterMoved(args);
                }
            }
        }

        private void PaintEllipses(Graphics g, bool showHatch)
        {
            // A disabled splitter draws neither the grip nor the hatch.
            if (!Enabled)
            {
                return;
            }

            try
            {
                // Example for a 200x6 client area: sz is 100x3, middle is 100 and diameter is 3.
                // The squares start at x 94, 100 and 106, at y 1, each 3 px wide. The hatch covers
                // x 0 to 90 and x 112 to 199, which leaves the grip clear. Only horizontal bars
                // are drawn; a vertical bar gets nothing.
                Size sz = new System.Drawing.Size(ClientSize.Width / 2, ClientSize.Height / 2);
                SolidBrush b;
                if (!VerticalOrientation)
                {
                    // Math.Max keeps middle at least 2 when the bar is very narrow.
                    int middle = Math.Max(2, sz.Width);
                    int diameter = sz.Height;
                    if (showHatch)
                    {
                        // show a hatch to dark out the other stuff when the splitter is being moved.
                        HatchBrush hatch = new HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent80, SystemColors.ControlLight);
                        g.FillRectangle(hatch, new Rectangle(0, 0, middle - diameter * 2 - diameter, ClientSize.Height));
                        // now the other side
                        int start = middle + diameter * 4;
                        g.FillRectangle(hatch, new Rectangle(start, 0, ClientSize.Width - start, ClientSize.Height));
                    }
                    b = new SolidBrush(SystemColors.ControlText);
                    g.FillRectangle(b, middle, (ClientSize.Height - diameter) / 2, diameter, diameter);
                    g.FillRectangle(b, middle - diameter * 2, (ClientSize.Height - diameter) / 2, diameter, sz.Height);
                    g.FillRectangle(b, middle + diameter * 2, (ClientSize.Height - diameter) / 2, diameter, diameter);
                }

            }
            catch (Exception)
            {
                //ignore all
            }
        }

        /// <summary>
        /// The ghost form paints the grip with hatching on both sides.
        /// </summary>
        void mForm_Paint(object sender, PaintEventArgs e)
        {
            PaintEllipses(e.Graphics, true);
        }

        /// <summary>
        /// Overridden OnPaint event handler.
        /// </summary>
        /// <param name="e">Paint Event Arguments.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The bar itself paints the grip without the hatch.
            PaintEllipses(e.Graphics, false);
        }

        /// <summary>
        /// Applies the settings stored under "$this" in the control's resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFSplitter));
            this.SuspendLayout();
            // 
            // AFSplitter
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AFSplitter";
            this.ResumeLayout(false);
        }
    }
}
