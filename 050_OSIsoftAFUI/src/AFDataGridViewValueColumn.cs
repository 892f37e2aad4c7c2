/*
 * Defines a grid column whose cells are AFDataGridViewValueCell instances: the constructor
 * supplies that cell as the template, and the CellTemplate setter refuses templates of other
 * kinds.
 */
using System;

namespace OSIsoft.AF.UI
{
    using System.Windows.Forms;
    using System.ComponentModel;
    using OSIsoft.AF;
    using OSIsoft.AF.UI.Properties;
    using System.Diagnostics;

    class AFDataGridViewValueColumn: DataGridViewColumn
    {
        public AFDataGridViewValueColumn() : base(new AFDataGridViewValueCell())
        {
            InitializeComponent();
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Null passes; otherwise the runtime type must be AFDataGridViewValueCell or a
                // type it derives from, or Debug.Fail fires in debug builds and
                // InvalidCastException is thrown.
                if (value != null && !value.GetType().IsAssignableFrom(
                    typeof(AFDataGridViewValueCell)))
                {
                    Debug.Fail("Trying to assign an invalid CellTemplate.");
                    throw new InvalidCastException(Resources.ERR_MustBeAFDataGridViewValueCell);
                }

                base.CellTemplate = value;
            }
        }

        #region Windows Designer Code Down There (For Commenting)
        private void InitializeComponent()
        {
        }
        #endregion
    }
}
