using System;

namespace OSIsoft.AF.UI.Trend
{
    /// <summary> Trend boundary.  The boundaries are minimums and maximums for additional on-demand values.  </summary>
    public class TrendBoundary
    {
        /// <summary>
        /// After construction Minimum is never greater than Maximum, and the values cannot be
        /// changed afterwards.
        /// </summary>
        private double mMinimum;
        private double mMaximum;

        /// <summary> Gets the minimum boundary value.  </summary>
        /// <value>    The minimum. </value>
        public double Minimum
        {
            get { return (this.mMinimum); }
        }

        /// <summary> Gets the maximum boundary value.  </summary>
        /// <value> The maximum. </value>
        public double Maximum
        {
            get { return (this.mMaximum); }
        }

        /// <summary> Gets the difference (Max - Min). </summary>
        /// <value> The difference. </value>
        public double Difference
        {
            get
            {
                // Because Maximum is never below Minimum, this equals Length. For example,
                // TrendBoundary(5, 2) stores 2 and 5, and both give 3.
                return (Math.Abs(Maximum - Minimum));
            }
        }

        /// <summary> Gets a length (Maximum - Minimum).  </summary>
        /// <value> The length. </value>
        public double Length
        {
            get
            {
                return (this.Maximum - this.Minimum);
            }
        }

        /// <summary> Initializes a new instance of the <see cref="TrendBoundary"/> class. </summary>
        /// <param name="minimum"> The minimum. </param>
        /// <param name="maximum">  The maximum. </param>
        public TrendBoundary(double minimum, double maximum)
        {
            // Swaps reversed input. Equal values take the else branch and give the same result.
            if (minimum < maximum)
            {
                this.mMinimum = minimum;
                this.mMaximum = maximum;
            }
            else
            {
                this.mMinimum = maximum;
                this.mMaximum = minimum;
            }
        }

        /// <summary> Creates a copy of this object. </summary>
        /// <returns>   A copy of this object. </returns>
        public TrendBoundary Copy()
        {
            return (new TrendBoundary(this.mMinimum, this.mMaximum));
        }

        /// <summary> Query if item's value within the boundaries. </summary>
        /// <param name="value">    The value. </param>
        /// <returns>   true if it within the boundaries, false if it is not. </returns>
        public bool IsItemWithinBoundary(double value)
        {
            // Inclusive at both ends, so 2 is inside [2,5]. The exclusive overload rejects 2 and
            // 5.
            return ((this.mMinimum <= value) && (value <= this.mMaximum));
        }

        /// <summary> Query if item's value within the boundaries. </summary>
        /// <param name="value">   The value. </param>
        /// <param name="exclusive">    true to exclusive. </param>
        /// <returns>   true if it within the boundaries, false if it is not. </returns>
        public bool IsItemWithinBoundary(double value, bool exclusive)
        {
            if (!exclusive)
                return IsItemWithinBoundary(value);
            return ((this.mMinimum < value) && (value < this.mMaximum));
        }

        /// <summary> Convert the boundary to a string.  </summary>
        /// <returns>   Boundary as a string. </returns>
        public override string ToString()
        {
            // The numbers are formatted with the current culture, for example "[2,5]".
            return (string.Format("[{0},{1}]", Minimum, Maximum));
        }
    }
}
