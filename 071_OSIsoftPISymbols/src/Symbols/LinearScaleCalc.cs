using System;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Base object to contain logic for calculating linear scales.
    /// </summary>
    public abstract class LinearScaleCalc : ScaleCalc
    {
        /// <summary>
        /// The scale ends in linear space. These are the raw data limits, or their base-10
        /// logarithms when the scale is logarithmic.
        /// </summary>
        private double LinearScaleMinimum;
        private double LinearScaleMaximum;

        /// <summary>
        /// Automatically, internally calculated.  The conversion factor between scale value and scale position.
        /// </summary>
        internal double LinearScaleFactor { get; private set; }

        private bool _logarithmic;
        /// <summary>
        /// Gets or sets whether the scale should be logarithmic.
        /// </summary>
        public virtual bool Logarithmic
        {
            get
            {
                // Secondary scales return the primary calc's logarithmic state.
                return (PrimaryCalc == null) ? _logarithmic : ((LinearScaleCalc)PrimaryCalc).Logarithmic;
            }
            // The flag is stored even on a secondary, but the getter there still reports the
            // primary's state. Only a primary recalculates.
            set
            {
                // did value change?
                bool valueChanged = _logarithmic != value;

                _logarithmic = value;

                // Note: Logarithmic should only be directly set for primary so update
                // only if it is a primary.
                if (valueChanged && PrimaryCalc == null)
                {
                    OnUpdateScaleCalc();
                    SetSingleScaleActualDataRange(MasterDatasource);
                }
                
                // only fire change if ActualDataRange has been calculated.
                if (ActualDataRangeValid)
                    OnActualDataRangeChange();
            }
        }

        /// <summary>
        /// Specifies whether this calculation is for a secondary scale.
        /// </summary>
        protected override bool IsSecondary
        {
            get
            {
                // if this is logarithmic and no secondaries
                // claim to be a secondary since primary is displayed on secondary axis
                if (_logarithmic && SecondaryCalcs.Count == 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Validates the limit value.
        /// <para>Called to validate <see cref="ScaleCalc.ActualDataMinimum"/> and <see cref="ScaleCalc.MaximumDataLimit"/> values.</para>
        /// </summary>
        /// <param name="limit">Value to check.</param>
        /// <returns>True if value is valid.</returns>
        protected override bool IsValidMinMax(double limit)
        {
            // Log10 of zero or a negative number gives -Infinity or NaN, so a log scale accepts
            // only positive limits.
            return (Logarithmic ? base.IsValidMinMax(limit) && limit > 0.0 : base.IsValidMinMax(limit));
        }

        /// <summary>
        /// See <see cref="ScaleCalc.OnActualDataRangeChange"/>.
        /// </summary>
        protected override void OnActualDataRangeChange()
        {
            // A non-positive limit falls back to 0 or 1 in log space, which is data 1 or 10. Data
            // 1..1000 becomes 0..3, and with ScaleLength 300 the factor is 100 per decade.
            if (Logarithmic)
            {
                LinearScaleMinimum = 0.0;
                LinearScaleMaximum = 1.0;

                if (ActualDataMinimum > 0.0)
                    LinearScaleMinimum = Math.Log10(ActualDataMinimum);
                if (ActualDataMaximum > 0.0)
                    LinearScaleMaximum = Math.Log10(ActualDataMaximum);
            }
            else
            {
                LinearScaleMinimum = ActualDataMinimum;
                LinearScaleMaximum = ActualDataMaximum;
            }

            double delta = LinearScaleMaximum - LinearScaleMinimum;

            // A zero-width range gives a factor of 0 instead of dividing by zero. Every value then
            // maps to 0 except an exact end value, which is caught first.
            if (delta != 0.0)
                LinearScaleFactor = ScaleLength / delta;
            else
                LinearScaleFactor = 0.0;
        }

        /// <summary>
        /// See <see cref="ScaleCalc.GetScalePosition"/>.
        /// </summary>
        public override double GetScalePosition(double dataValue)
        {
            // This picks the mapping on every call. Callers mapping many points can fetch
            // GetScalePositionFunction once and reuse it.
            return GetScalePositionFunction()(dataValue);
        }

        /// <summary>
        /// Efficient version of GetScalePosition with Flip = true and Logarighmic = false.
        /// </summary>
        public double GetScalePositionFlip(double dataValue)
        {
            // The end value returns ScaleLength directly, so the end lands exactly even when the
            // factor is 0. With min 0, max 100 and length 200, 25 maps to (100 - 25) * 2 = 150.
            if (dataValue == LinearScaleMinimum)
                return ScaleLength;

            return (LinearScaleMaximum - dataValue) * LinearScaleFactor;
        }

        /// <summary>
        /// Efficient version of GetScalePosition with Flip = true and Logarighmic = true.
        /// </summary>
        public double GetScalePositionFlipLog(double dataValue)
        {
            // A non-positive value has no logarithm. NaN marks it as unplottable, and LinearScale
            // leaves NaN unclamped.
            if (dataValue <= 0.0)
                return double.NaN;

            dataValue = Math.Log10(dataValue);

            // This compares in log space, against the logged minimum.
            if (dataValue == LinearScaleMinimum)
                return ScaleLength;

            return (LinearScaleMaximum - dataValue) * LinearScaleFactor;
        }

        /// <summary>
        /// Efficient version of GetScalePosition with Flip = false and Logarighmic = false.
        /// </summary>
        public double GetScalePositionNotFlip(double dataValue)
        {
            if (dataValue == LinearScaleMaximum)
                return ScaleLength;

            return (dataValue - LinearScaleMinimum) * LinearScaleFactor;
        }

        /// <summary>
        /// Efficient version of GetScalePosition with Flip = false and Logarighmic = true.
        /// </summary>
        public double GetScalePositionNotFlipLog(double dataValue)
        {
            if (dataValue <= 0.0)
                return double.NaN;

            dataValue = Math.Log10(dataValue);

            if (dataValue == LinearScaleMaximum)
                return ScaleLength;

            return (dataValue - LinearScaleMinimum) * LinearScaleFactor;
        }


        /// <summary>
        /// See <see cref="ScaleCalc.GetScalePositionFunction"/>.
        /// </summary>
        public override ScalePositionHandler GetScalePositionFunction()
        {
            if (Logarithmic)
            {
                if (Flip)
                    return GetScalePositionFlipLog;
                else
                    return GetScalePositionNotFlipLog;
            }
            else
            {
                if (Flip)
                    return GetScalePositionFlip;
                else
                    return GetScalePositionNotFlip;
            }
        }

        /// <summary>
        /// See <see cref="ScaleCalc.GetDataValueFromScalePosition"/>.
        /// </summary>
        public override double GetDataValueFromScalePosition(double scalePosition)
        {
            // This is the inverse of the position mapping. The end of the scale and a zero factor
            // return the data limit directly, which avoids a division by zero. With a log range of
            // 1..1000, length 300 and position 150, the result is 10^1.5, about 31.6.
            double value;

            if (Flip)
            {
                if (scalePosition == ScaleLength)
                    return ActualDataMinimum;

                if (LinearScaleFactor == 0.0)
                    return ActualDataMinimum;

                value = LinearScaleMaximum - (scalePosition / LinearScaleFactor);
            }
            else
            {
                if (scalePosition == ScaleLength)
                    return ActualDataMaximum;

                if (LinearScaleFactor == 0.0)
                    return ActualDataMaximum;
                value = (scalePosition / LinearScaleFactor) + LinearScaleMinimum;
            }
            // Only the computed value is in log space. The early returns above are already data
            // values.
            if (Logarithmic)
                value = Math.Pow(10, value);

            return value;
        }
    }
}
