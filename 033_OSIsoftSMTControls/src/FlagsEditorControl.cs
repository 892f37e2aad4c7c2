/*
 * Shows the flags of an enumeration value as a checked list and reads the user's choice back as
 * text. The constructor checks each member whose bits are all set in the value passed in. The
 * Flags property joins the names of the checked members. Load and Resize both stretch the list
 * over the whole client area. A tooltip appears for an item whose text is wider than the list, and
 * only when the pointer moves onto a different item.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.SMT.Controls
{
    /// <summary>
    /// Lets the user pick the flags of an enumeration value.
    /// </summary>
    internal class FlagsEditorControl : UserControl
    {
        private CheckedListBox lstFlags;
        private ToolTip toolTip;
        private IContainer components;
        private int ItemProperty;
        private Array Values;
        private int iTip;

        /// <summary>
        /// Item must be a boxed enum whose underlying type is int, or the casts fail. Enum.GetNames
        /// and Enum.GetValues both order members by value, so index pairs each name with its value.
        /// A member is checked when (value &amp; Item) == value. For Item 5, member 4 is checked (4
        /// &amp; 5 = 4) and member 2 is not (2 &amp; 5 = 0). A member whose value is 0 is always
        /// checked.
        /// </summary>
        public FlagsEditorControl(object Item)
        {
            InitializeComponent();
            ItemProperty = (int)Item;
            int index = 0;
            iTip = -1;
            Values = Enum.GetValues(Item.GetType());
            foreach (string name in Enum.GetNames(Item.GetType()))
            {
                int value = (int)Values.GetValue(index++);
                lstFlags.Items.Add(name, (value & ItemProperty) == value);
            }
        }

        /// <summary>
        /// components owns the tooltip, so disposing it also disposes the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.lstFlags = new CheckedListBox();
            this.toolTip = new ToolTip(this.components);
            this.SuspendLayout();
            // 
            // lstFlags
            // 
            this.lstFlags.BorderStyle = BorderStyle.None;
            this.lstFlags.CheckOnClick = true;
            this.lstFlags.Location = new Point(4, 4);
            this.lstFlags.Name = "lstFlags";
            this.lstFlags.Size = new Size(176, 90);
            this.lstFlags.TabIndex = 0;
            this.lstFlags.MouseMove += new MouseEventHandler(this.lstFlags_MouseMove);
            // 
            // FlagsEditorControl
            // 
            this.Controls.AddRange(new Control[] { this.lstFlags });
            this.Name = "FlagsEditorControl";
            this.Size = new Size(184, 116);
            this.Resize += new EventHandler(this.FlagsEditorControl_Load);
            this.Load += new EventHandler(this.FlagsEditorControl_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Runs on both Load and Resize, so the list always fills the client area.
        /// </summary>
        private void FlagsEditorControl_Load(object sender, EventArgs e)
        {
            lstFlags.Left = lstFlags.Top = 0;
            lstFlags.Width = this.ClientSize.Width;
            lstFlags.Height = this.ClientSize.Height;
        }

        private void lstFlags_MouseMove(object sender, MouseEventArgs e)
        {
            // Reacts only when the item under the pointer differs from the one whose tooltip is
            // shown, which avoids re-measuring on every mouse move.
            int index = lstFlags.IndexFromPoint(e.X, e.Y);
            if (index != iTip)
            {
                Graphics g = lstFlags.CreateGraphics();
                try
                {
                    // Away from any item IndexFromPoint returns -1, so the indexer throws and the
                    // empty catch leaves the tooltip state as it was.
                    object item = lstFlags.Items[lstFlags.IndexFromPoint(e.X, e.Y)];
                    string text = lstFlags.GetItemText(item);
                    if (g.MeasureString(text, lstFlags.Font).Width > lstFlags.DisplayRectangle.Width)
                    {
                        iTip = index;
                        toolTip.SetToolTip(lstFlags, lstFlags.GetItemText(item));
                    }
                    else
                    {
                        toolTip.RemoveAll();
                        iTip = -1;
                    }
                }
                catch
                {
                }
                g.Dispose();
            }
        }

        /// <summary>
        /// The checked flags as a comma separated list, or "0" if none is checked
        /// </summary>
        public string Flags
        {
            get
            {
                // "0" works both as the result when nothing is checked and as a marker for the
                // first item. With A and B checked the result goes "0" → "A" → "A, B".
                string result = "0";
                foreach (object item in lstFlags.CheckedItems)
                {
                    result = (result == "0" ? "" : result) + (result == "0" ? "" : ", ") + item.ToString();
                }
                return result;
            }
        }
    }
}
