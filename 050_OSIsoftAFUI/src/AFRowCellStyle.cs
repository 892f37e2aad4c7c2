using System;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Holds the cell styles applied to a row and to its cells.
	/// </summary>
	public class AFRowCellStyle : System.ICloneable
	{
		/// <summary>
		/// DataGridViewCellStyle that will be used for the row.
		/// </summary>
		protected System.Windows.Forms.DataGridViewCellStyle mRowStyle;
		/// <summary>
		/// DataGridViewCellStyle that will be used for the cell.
		/// </summary>
		protected System.Windows.Forms.DataGridViewCellStyle mCellStyle;

		/// <summary>
		/// Initializes a new instance of the AFRowCellStyle class.
		/// </summary>
		public AFRowCellStyle()
		{
			// The default constructor guarantees non-null styles; the other constructor stores
			// whatever it is given, including null.
			RowStyle = new System.Windows.Forms.DataGridViewCellStyle();
			CellStyle = new System.Windows.Forms.DataGridViewCellStyle();
		}

		/// <summary>
		/// Initializes a new instance of the AFRowCellStyle class.
		/// </summary>
		/// <param name="rowStyle">The DataGridViewCellStyle that should be used to style a row.</param>
		/// <param name="cellStyle">The DataGridViewCellStyle that should be used to style a cell.</param>
		public AFRowCellStyle(System.Windows.Forms.DataGridViewCellStyle rowStyle, System.Windows.Forms.DataGridViewCellStyle cellStyle)
		{
			RowStyle = rowStyle;
			CellStyle = cellStyle;
		}

		/// <summary>
		/// Gets or sets a DataGridViewCellStyle that will apply to the row.
		/// </summary>
		public System.Windows.Forms.DataGridViewCellStyle RowStyle
		{
			get {return mRowStyle;}
			set {mRowStyle = value;}
		}

		/// <summary>
		/// Gets or sets a DataGridViewCellStyle that will apply to a cell.
		/// </summary>
		public System.Windows.Forms.DataGridViewCellStyle CellStyle
		{
			get {return mCellStyle;}
			set {mCellStyle = value;}
		}

		/// <summary>
		/// Supports ICloneable.  This allows the object to be copied.
		/// </summary>
		/// <returns>The AFRowCellStyle</returns>
		object System.ICloneable.Clone()
		{
			return this.Clone();
		}

		/// <summary>
		/// Clones this instance of AFRowCellStyle.
		/// </summary>
		/// <returns></returns>
		public virtual AFRowCellStyle Clone()
		{
			// Each style is cloned so edits to the copy do not change the original; null styles
			// stay null.
			AFRowCellStyle clonedRowCellStyle = this.MemberwiseClone() as AFRowCellStyle;
			
			if (mRowStyle != null)
			{
				clonedRowCellStyle.RowStyle = mRowStyle.Clone();
			}

			if (mCellStyle != null)
			{
				clonedRowCellStyle.CellStyle = mCellStyle.Clone();
			}

			return clonedRowCellStyle;
		}
	}
}
