using System;
using System.Drawing;
using System.Windows.Forms;

namespace AFExplorer
{
    /// <summary>
    /// The stack of navigator buttons at the foot of the browser spine. One button is checked at a time:
    /// unchecking the checked button checks it again unless <see cref="IgnoreNoCheckedItems"/> is set
    /// (while the spine moves the check from one button to another).
    /// </summary>
    internal class StackStrip : ToolStrip
    {
        public StackStrip()
        {
            this.Dock = DockStyle.Fill;
            this.GripStyle = ToolStripGripStyle.Hidden;
            this.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.RenderMode = ToolStripRenderMode.Professional;
        }

        /// <summary>Allows a moment with no checked button.</summary>
        public bool IgnoreNoCheckedItems { get; set; }

        /// <summary>Draws a line under the last button (when the overflow bar shows below the stack).</summary>
        public bool DisplayTheBottomLine { get; set; }

        /// <summary>The checked button, or null.</summary>
        public ToolStripButton CheckedButton
        {
            get
            {
                foreach (ToolStripItem item in this.Items)
                {
                    ToolStripButton button = item as ToolStripButton;
                    if (button != null && button.Checked)
                        return button;
                }
                return null;
            }
        }

        /// <summary>The height of one button (0 while the stack is empty).</summary>
        public int ItemHeight
        {
            get
            {
                foreach (ToolStripItem item in this.Items)
                {
                    if (item.Height > 0)
                        return item.Height + item.Margin.Vertical;
                }
                return 0;
            }
        }

        protected override void OnItemAdded(ToolStripItemEventArgs e)
        {
            base.OnItemAdded(e);
            ToolStripButton button = e.Item as ToolStripButton;
            if (button != null)
            {
                button.CheckedChanged -= Button_CheckedChanged;
                button.CheckedChanged += Button_CheckedChanged;
            }
        }

        protected override void OnItemRemoved(ToolStripItemEventArgs e)
        {
            base.OnItemRemoved(e);
            ToolStripButton button = e.Item as ToolStripButton;
            if (button != null)
                button.CheckedChanged -= Button_CheckedChanged;
        }

        private void Button_CheckedChanged(object sender, EventArgs e)
        {
            ToolStripButton button = sender as ToolStripButton;
            if (button == null || button.Owner != this)
                return;
            if (!button.Checked && !IgnoreNoCheckedItems && CheckedButton == null)
            {
                button.Checked = true;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (DisplayTheBottomLine && this.Items.Count > 0)
            {
                ToolStripItem last = this.Items[this.Items.Count - 1];
                int y = Math.Min(last.Bounds.Bottom, this.ClientSize.Height - 1);
                e.Graphics.DrawLine(SystemPens.ControlDark, 0, y, this.ClientSize.Width, y);
            }
        }
    }
}
