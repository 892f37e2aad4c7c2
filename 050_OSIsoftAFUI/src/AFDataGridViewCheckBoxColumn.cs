/*
 * Adds a header checkbox to a checkbox column, holding its state in a single CheckBoxState field
 * so AFDataGridView can read it through ICheckBoxState. Mouse handling goes through SetCheckState,
 * which changes only the normal, hot or pressed look, and SwapPressState, which flips between
 * checked and unchecked. Checked folds the eight states into a bool. OverCheckBox hit-tests the
 * header using CheckBoxDimensions, which the grid recalculates when GetPreferredWidth runs.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel;

namespace OSIsoft.AF.UI
{
    // Boolean columns do not derive from ICheckBoxState, so have to create
    // a deriving class to get needed properties that we test for in AFDataGridView
    // to suppress it's checkbox drawing when this column type is used.
    class AFDataGridViewCheckBoxColumn : DataGridViewCheckBoxColumn, ICheckBoxState
    {
        /// <summary>
        /// Starts unchecked; it is written only by the CheckBoxState setter, which Checked,
        /// SwapPressState and SetCheckState all go through.
        /// </summary>
        private CheckBoxState mCheckBoxState = CheckBoxState.UncheckedNormal;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public CheckBoxState CheckBoxState
        {
            get
            {
                return mCheckBoxState;
            }
            // The setter is internal, so code outside this assembly changes the state only through
            // Checked, SwapPressState or SetCheckState.
            internal set
            {
                mCheckBoxState = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool Checked
        {
            get
            {
                // Disabled states are still checked or unchecked; any value outside the eight
                // listed reads as false.
                switch (CheckBoxState)
                {
                    case CheckBoxState.UncheckedNormal:
                    case CheckBoxState.UncheckedDisabled:
                    case CheckBoxState.UncheckedHot:
                    case CheckBoxState.UncheckedPressed:
                        return false;

                    case CheckBoxState.CheckedNormal:
                    case CheckBoxState.CheckedDisabled:
                    case CheckBoxState.CheckedHot:
                    case CheckBoxState.CheckedPressed:
                        return true;

                    default:
                        return false;
                }
            }
            set
            {
                // Assigning always lands on a Normal state, dropping any hot or pressed look.
                if (value)
                    CheckBoxState = CheckBoxState.CheckedNormal;
                else
                    CheckBoxState = CheckBoxState.UncheckedNormal;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public Rectangle CheckBoxDimensions
        {
            get
            {
                // With no grid, or a grid that is not an AFDataGridView, there is no checkbox to
                // measure, so the rectangle is empty.
                AFDataGridView gridView = this.DataGridView as AFDataGridView;
                if (gridView == null)
                    return Rectangle.Empty;
                return gridView.CheckBoxDimensions;
            }
        }

        public override int GetPreferredWidth(DataGridViewAutoSizeColumnMode autoSizeColumnMode, bool fixedHeight)
        {
            int width = base.GetPreferredWidth(autoSizeColumnMode, fixedHeight);

            // An empty header gets the base width, with no room added for text or the checkbox.
            if (String.IsNullOrEmpty(HeaderText))
                return width;

            AFDataGridView gridView = this.DataGridView as AFDataGridView;

            // don't need to handle default DataGridView (non AFDataGridView)
            if (gridView != null)
            {
                using (Graphics graphics = gridView.CreateGraphics())
                {
                    if (graphics != null)
                    {
                        // Any failure while measuring is swallowed, and the width keeps whatever
                        // value it had reached.
                        try
                        {
                            Size textSize = TextRenderer.MeasureText(HeaderText, DataGridView.Font);
                            if (width < textSize.Width)
                                width = textSize.Width;

                            // Refreshes the grid's checkbox size for the current state;
                            // CheckBoxDimensions and OverCheckBox read this result afterwards.
                            gridView.CalculateCheckboxDimensions(graphics, this.CheckBoxState);
                            // Adds the checkbox's right edge when it is positive: a width of 60
                            // with Right at 20 gives 80, while a negative Right leaves 60.
                            width = Math.Max(width, width + gridView.CheckBoxDimensions.Right);
                        }
                        catch (Exception)
                        { }
                    }
                }
            }

            return width;
        }

        public bool OverCheckBox(Point point)
        {
            Rectangle CheckBoxDim = CheckBoxDimensions;
            // Row index -1 gives the rectangle of this column's header cell in grid coordinates.
            Rectangle cellDisplayRectangle = this.DataGridView.GetCellDisplayRectangle(Index, -1, true);
            // Centers the checkbox vertically: a header 24 high with a 13 high box gives 1 + 11/2
            // = 6, and the floor at 0 keeps a taller box from starting above the header.
            int checkboxYPadding = Math.Max(0, 1 + (cellDisplayRectangle.Height - CheckBoxDim.Height) / 2);
            Rectangle checkBoxRectangle = new Rectangle(CheckBoxDim.Left + cellDisplayRectangle.Left, 
                checkboxYPadding + cellDisplayRectangle.Top, CheckBoxDim.Width, CheckBoxDim.Height);

            if (checkBoxRectangle.Contains(point))
                return true;

            return false;
        }

        public void SwapPressState()
        {
            // Disabled states flip too, and the result is always a Normal state; unknown values
            // are left as they are.
            switch(CheckBoxState)
            {
                case CheckBoxState.UncheckedNormal:
                case CheckBoxState.UncheckedDisabled:
                case CheckBoxState.UncheckedHot:
                case CheckBoxState.UncheckedPressed:
                    CheckBoxState = CheckBoxState.CheckedNormal;
                    break;

                case CheckBoxState.CheckedNormal:
                case CheckBoxState.CheckedDisabled:
                case CheckBoxState.CheckedHot:
                case CheckBoxState.CheckedPressed:
                    CheckBoxState = CheckBoxState.UncheckedNormal;
                    break;

                default:
                    break;
            }
        }

        public void SetCheckState(bool overCheckBox, bool leftKeyPressed)
        {
            // Only the look within the checked or unchecked group changes here, never the checked
            // value. For example, UncheckedNormal with the pointer over the box and the button
            // down becomes UncheckedPressed. Disabled states fall to the default case and stay
            // unchanged.
            switch (CheckBoxState)
            {
                case CheckBoxState.UncheckedNormal:
                case CheckBoxState.UncheckedHot:
                case CheckBoxState.UncheckedPressed:
                    {
                        if (overCheckBox && leftKeyPressed)
                            CheckBoxState = CheckBoxState.UncheckedPressed;
                        else if (overCheckBox)
                            CheckBoxState = CheckBoxState.UncheckedHot;
                        else
                            CheckBoxState = CheckBoxState.UncheckedNormal;
                    }
                    break;

                case CheckBoxState.CheckedNormal:
                case CheckBoxState.CheckedHot:
                case CheckBoxState.CheckedPressed:
                    {
                        if (overCheckBox && leftKeyPressed)
                            CheckBoxState = CheckBoxState.CheckedPressed;
                        else if (overCheckBox)
                            CheckBoxState = CheckBoxState.CheckedHot;
                        else
                            CheckBoxState = CheckBoxState.CheckedNormal;
                    }
                    break;

                default:
                    break;
            }

            // The column is repainted on every call, even when the state did not change, so the
            // header shows the current state.
            DataGridView.InvalidateColumn(Index);
        }
    }
}
