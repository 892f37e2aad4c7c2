/*
 * Adds a check box column whose cells can be marked disabled. The column installs
 * DataGridViewDisableCheckBoxCell as its cell template. Each cell with Enabled false paints its
 * own background, border and grayed glyph instead of using the base painting. Only painting
 * changes here, and no other code in these classes reads the Enabled flag.
 */
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// Adds nothing to DataGridView beyond its constructor.
    /// </summary>
    class DataGridViewDisable : DataGridView
    {
        public DataGridViewDisable()
            : base()
        {
        }


       
    }

    class DataGridViewDisableCheckBoxColumn : DataGridViewCheckBoxColumn
    {
        public DataGridViewDisableCheckBoxColumn()
            : base()
        {
            // The grid clones this template for each new row, which is why the cell overrides
            // Clone.
            this.CellTemplate = new DataGridViewDisableCheckBoxCell();
        }


    }

    class DataGridViewDisableCheckBoxCell : DataGridViewCheckBoxCell
    {
        private bool enabledValue;
        public bool Enabled
        {
            get
            {
                return enabledValue;
            }
            set
            {
                enabledValue = value;
            }
        }

        // Override the Clone method so that the Enabled property is copied.
        public override object Clone()
        {
            // Without this copy, every clone would get true from the constructor instead of the
            // source cell's value.
            DataGridViewDisableCheckBoxCell cell =
                (DataGridViewDisableCheckBoxCell)base.Clone();
            cell.Enabled = this.Enabled;
            return cell;
        }

        // By default, enable the CheckBox cell.
        public DataGridViewDisableCheckBoxCell()
            : base()
        {
            this.enabledValue = true;
        }

        protected override void Paint(Graphics graphics,
            Rectangle clipBounds, Rectangle cellBounds,
            int rowIndex, DataGridViewElementStates elementState,
            object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            // The disabled path paints only the background, border and glyph, so focus and
            // error-icon parts are not drawn.
            if (!enabledValue)
            {
                // Draw the cell background, if specified.
                if ((paintParts & DataGridViewPaintParts.Background) ==
                    DataGridViewPaintParts.Background)
                {
                    // Selected cells use the selection back color, and the brush is disposed right
                    // after the fill.
                    SolidBrush cellBackground =
                        new SolidBrush(cellStyle.BackColor);
                    if (this.Selected)
                    {
                        cellBackground.Color = cellStyle.SelectionBackColor;
                    }
                    graphics.FillRectangle(cellBackground, cellBounds);
                    cellBackground.Dispose();
                }

                // Draw the cell borders, if specified.
                if ((paintParts & DataGridViewPaintParts.Border) ==
                    DataGridViewPaintParts.Border)
                {
                    PaintBorder(graphics, clipBounds, cellBounds, cellStyle,
                        advancedBorderStyle);
                }

                // Calculate the area in which to draw the checkbox.
                CheckState state = CheckState.Unchecked;
                // A CheckState is used as is, and bool true means Checked. Null, false or any
                // other type means Unchecked. An Indeterminate state also ends up with the
                // unchecked glyph below.
                if (formattedValue != null)
                {
                    if (formattedValue is CheckState)
                    {
                        state = (CheckState)formattedValue;
                    }
                    else
                    {
                        if (formattedValue is bool)
                        {
                            if ((bool)formattedValue == true)
                            {
                                state = CheckState.Checked;
                            }
                        }
                    }
                }
                CheckBoxState cbState;
                if (state == CheckState.Checked)
                {
                    cbState = CheckBoxState.CheckedDisabled;
                }
                else
                {
                    cbState = CheckBoxState.UncheckedDisabled;
                }
                Size glyphSize = CheckBoxRenderer.GetGlyphSize(graphics, cbState);
                Point glyphLocation = new Point(cellBounds.X, cellBounds.Y);
                // Centers the glyph using integer division. For example, a 60x20 cell and a 13x13
                // glyph give an offset of 23 across and 3 down.
                glyphLocation.X += (cellBounds.Width - glyphSize.Width) / 2;
                glyphLocation.Y += (cellBounds.Height - glyphSize.Height) / 2;

                // Only draw if the checkbox is small enough to fit in the cell.
                if (glyphSize.Width + 4 < cellBounds.Width)
                {
                    // With a 13-pixel glyph the cell must be at least 18 pixels wide. Narrower
                    // cells show only the background and border.
                    CheckBoxRenderer.DrawCheckBox(graphics, glyphLocation, cbState);
                }
            }
            else
            {
                base.Paint(graphics, clipBounds, cellBounds,
                    rowIndex, elementState, value,
                    formattedValue, errorText, cellStyle,
                    advancedBorderStyle, paintParts);
            }
        }
    }
}
