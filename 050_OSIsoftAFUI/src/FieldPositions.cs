/*
 * Holds whether a field is shown, its bounds and an optional page number, and formats them as
 * text.
 */
using System.Drawing;

namespace OSIsoft.AF.UI {
    internal class FieldPositions {
        /// <summary>
        /// Leaves PageNumber at -1.
        /// </summary>
        public FieldPositions(bool visible, Rectangle rect) {
            this.Visible = visible;
            this.Rectangle = rect;
        }
        public FieldPositions(bool visible, Rectangle rect, int pageNumber) {
            this.Visible = visible;
            this.Rectangle = rect;
            this.PageNumber = pageNumber;
        }
        public bool Visible { get; set; }
        public Rectangle Rectangle { get; set; }

        /// <summary>
        /// Stays -1 unless a page number is passed to the constructor or set later.
        /// </summary>
        protected int mPageNumber = -1;
        public int PageNumber {
            get {
                return this.mPageNumber;
            }
            set {
                this.mPageNumber = value;
            }
        }

        public override string ToString() {
            return string.Format("Visible({0}) rect({1}) pageNumber({2})", this.Visible, this.Rectangle, this.PageNumber);
        }
        /// <summary>
        /// Returns the default object hash, so it depends on the instance and not on the stored
        /// values.
        /// </summary>
        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }
}
