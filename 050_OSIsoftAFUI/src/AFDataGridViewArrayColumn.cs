/*
 * Defines a grid column whose cells are AFArrayCell instances: the constructor hands the base
 * column an AFArrayCell template, and the CellTemplate setter rejects any replacement template of
 * another kind.
 */
using System;

namespace OSIsoft.AF.UI
{
    using System.Windows.Forms;
    using System.ComponentModel;
    using OSIsoft.AF;
    using OSIsoft.AF.UI.Properties;
    using System.Diagnostics;

    class AFDataGridViewArrayColumn: DataGridViewColumn
    {
        public AFDataGridViewArrayColumn() : base(new AFArrayCell())
        {}

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Null passes; otherwise the template's runtime type must be AFArrayCell itself or
                // a type AFArrayCell derives from, else Debug.Fail fires in debug builds and
                // InvalidCastException is thrown.
                if (value != null && !value.GetType().IsAssignableFrom(
                    typeof(AFArrayCell)))
                {
                    Debug.Fail("Trying to assign an invalid CellTemplate.");
                    throw new InvalidCastException(Resources.ERR_MustBeAFArrayCell);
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
