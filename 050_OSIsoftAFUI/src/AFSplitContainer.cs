/*
 * Subclasses the WinForms SplitContainer so it shows the double-arrow resize cursors instead of
 * the split cursors. The constructor hooks handlers for mouse-down, hover, move and
 * SplitterMoving. The mouse handlers swap a current VSplit cursor for SizeWE and an HSplit cursor
 * for SizeNS, and leave any other cursor alone. During a drag, the SplitterMoving handler picks
 * the cursor from Orientation.
 */
using System;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Provides an OSIsoft look and feel splitter control.
    /// </summary>
    public class AFSplitContainer :
       SplitContainer,
       System.ComponentModel.ISupportInitialize
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public AFSplitContainer()
        {
            InitializeComponent();

            SplitterMoving += new SplitterCancelEventHandler(splitContainer1_SplitterMoving);
            MouseMove += new MouseEventHandler(AFSplitContainer_MouseMove);
            MouseHover += new EventHandler(AFSplitContainer_MouseHover);
            MouseDown += new MouseEventHandler(AFSplitContainer_MouseDown);
        }

        private void AFSplitContainer_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the two split cursors are replaced; any other current cursor is kept.
            if (Cursor.Current == Cursors.VSplit)
            {
                Cursor.Current = Cursors.SizeWE;
            }
            else if (Cursor.Current == Cursors.HSplit)
            {
                Cursor.Current = Cursors.SizeNS;
            }
        }

        /// <summary>
        /// Same swap as on mouse-down, so the cursor stays replaced while the pointer rests over
        /// the control.
        /// </summary>
        private void AFSplitContainer_MouseHover(object sender, EventArgs e)
        {
            if (Cursor.Current == Cursors.VSplit)
            {
                Cursor.Current = Cursors.SizeWE;
            }
            else if (Cursor.Current == Cursors.HSplit)
            {
                Cursor.Current = Cursors.SizeNS;
            }
        }

        /// <summary>
        /// Same swap again, so each mouse move keeps the resize cursor in place.
        /// </summary>
        private void AFSplitContainer_MouseMove(object sender, MouseEventArgs e)
        {
            if (Cursor.Current == Cursors.VSplit)
            {
                Cursor.Current = Cursors.SizeWE;
            }
            else if (Cursor.Current == Cursors.HSplit)
            {
                Cursor.Current = Cursors.SizeNS;
            }

        }

        private void splitContainer1_SplitterMoving(object sender, SplitterCancelEventArgs e)
        {
            // A vertical orientation puts the bar upright between side-by-side panels, so the drag
            // runs left-right and gets SizeWE; a horizontal orientation gets SizeNS.
            if (this.Orientation == Orientation.Vertical)
            {
                Cursor.Current = Cursors.SizeWE;
            }
            else
            {
                Cursor.Current = Cursors.SizeNS;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when disposing is true and the field is set;
            // base.Dispose runs in every case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// BeginInit/EndInit and SuspendLayout bracket the setup, and ResumeLayout(false) skips an
        /// immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

    }
}
