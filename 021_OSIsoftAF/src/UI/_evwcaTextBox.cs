/*
 * A TextBox used inside the completion-aid edit control that exposes AutoSize as Auto_Size; its
 * mouse-down override only calls the base handler.
 */
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    internal class _evwcaTextBox : TextBox
    {
        public _evwcaTextBox()
        {
        }

        public bool Auto_Size
        {
            get
            {
                return this.AutoSize;
            }
            set
            {
                this.AutoSize = value;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }
    }
}
