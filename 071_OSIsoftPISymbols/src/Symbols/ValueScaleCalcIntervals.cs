using System;

namespace OSIsoft.PISymbols.Symbols
{
    internal static class ValueScaleCalcIntervals
    {
        #region Logic To Calculate Tick Interval
        /// <summary>
        /// interative search to find the best interval for data maximum and minimum
        /// </summary>
        internal static IntervalInfo FindingInterval(IntervalInfo oldInfo, double dDataMinimum, double dDataMaximum)
        {
            IntervalInfo intervalInfo = new IntervalInfo();
            double[] indexRange = { 1, 2, 2.5, 5, 10 };

            if (oldInfo == null)
            {
                double temp = (dDataMaximum - dDataMinimum);
                // For a range of 0 to 350 the ratio is 35, normalised to 3.5 with TenPower 1, so
                // the first step above it is 5 and the interval is 50.
                intervalInfo.Ratio = temp / 10;
                intervalInfo.TenPower = 0;

                // A zero range skips normalising and leaves TenPower 0.
                while (intervalInfo.Ratio != 0 && (intervalInfo.Ratio > 10 || intervalInfo.Ratio < 1))
                {
                    if (intervalInfo.Ratio > 1)
                    {
                        intervalInfo.TenPower++;
                        intervalInfo.Ratio = intervalInfo.Ratio / 10;
                    }
                    else if (intervalInfo.Ratio < 1)
                    {
                        intervalInfo.TenPower--;
                        intervalInfo.Ratio = intervalInfo.Ratio * 10;
                    }
                }
                intervalInfo.index = 0;
                while (intervalInfo.index < indexRange.Length && intervalInfo.Ratio > indexRange[intervalInfo.index])
                {
                    intervalInfo.index++;
                }
            }
            else
            {
                if ((oldInfo.index + 1) < indexRange.Length)
                {
                    intervalInfo.Ratio = oldInfo.Ratio;
                    intervalInfo.TenPower = oldInfo.TenPower;
                    intervalInfo.index = oldInfo.index + 1;
                }
                else
                {
                    // Null signals there is no larger step in the table.
                    return null;
                }
            }

            intervalInfo.minorInterval = indexRange[intervalInfo.index] * Math.Pow(10, intervalInfo.TenPower);
            // Rounding to one more digit than the power trims floating-point noise such as
            // 0.30000000000000004.
            if (intervalInfo.TenPower < 0 && intervalInfo.TenPower > -15) //max double rounding
                intervalInfo.minorInterval = Math.Round(intervalInfo.minorInterval, Math.Abs(intervalInfo.TenPower) + 1);
            intervalInfo.minorStart = 0;

            if (dDataMinimum >= 0)
                intervalInfo.minorStart = intervalInfo.minorInterval;
            else
                IterateBelow(dDataMinimum, intervalInfo.minorInterval, ref intervalInfo.minorStart, ref intervalInfo.originalStart, intervalInfo.TenPower, RoundtoTenPower);

            IterateAbove(dDataMinimum, intervalInfo.minorInterval, ref intervalInfo.minorStart, ref intervalInfo.originalStart, intervalInfo.TenPower, RoundtoTenPower);
            RoundtoTenPower(intervalInfo.minorStart, intervalInfo.TenPower);
            // If the start does not land on the data minimum, the next larger step is tried once
            // and kept only if it does.
            if (oldInfo == null && RoundtoTenPower(intervalInfo.originalStart, intervalInfo.TenPower) != dDataMinimum)
            {
                IntervalInfo tempInterval = FindingInterval(intervalInfo, dDataMinimum, dDataMaximum);
                if (tempInterval != null)
                {
                    if (RoundtoTenPower(tempInterval.minorStart, tempInterval.TenPower) == dDataMinimum || RoundtoTenPower(tempInterval.originalStart, tempInterval.TenPower) == dDataMinimum)
                        intervalInfo = tempInterval;
                }
            }

            return intervalInfo;
        }

        /// <summary>
        /// find interval less than the lowest valueScale value
        /// </summary>
        internal static void IterateBelow(double dDataMinimum, double interval, ref double start, ref double originalStart, int precision, Func<double, int, double> roundFunc)
        {
            originalStart = start;

            if (interval == 0)
                return;

            if (start > dDataMinimum)
            {
                //calculate the closest interval to data minimum based on mod tick Interval.
                double interieMultiiplier = Math.Floor(Math.Abs(dDataMinimum / interval));
                if (interieMultiiplier > 0)// for negative data min
                {
                    double tempStart = start - (interval * interieMultiiplier);
                    if (roundFunc(tempStart, precision) >= (dDataMinimum) && !Double.IsInfinity(tempStart))// updated to >= for modulo caused errors at lower intervals          
                    {
                        start = tempStart;
                    }
                    else// check the next multiple below the above's start so it rounds up.
                    {
                        interieMultiiplier--;
                        start = start - (interval * interieMultiiplier);
                        if (roundFunc(tempStart, precision) >= (dDataMinimum))// updated to >= for modulo caused errors at lower intervals
                        {
                            start = tempStart;
                        }
                    }
                }

                originalStart = start; //store the calculated start by modulo

                // A step too small to change start, or one that would overflow, skips the walk.
                if (start != (start - interval) && !double.IsInfinity(start - interval)) //avoids infinite iteration, but still sets values.
                {
                    bool ismin = false;
                    while (roundFunc(start, precision) >= dDataMinimum)
                    {
                        if (roundFunc(start, precision) == dDataMinimum)
                        {
                            originalStart = start;
                            ismin = true; //at this point we don't need to continue to store starts if data is min is a multiple
                        }

                        if (Double.IsInfinity(start - interval)) // there is a limit to double size.
                            break;

                        start = start - interval;
                    }
                    if (!ismin)
                        originalStart = start; //if we need to store non multiple minimum we need to break out at the first iteration below the dataMinimum.
                }
            }
        }

        /// <summary>
        /// find interval greater than the lowest valueScale value
        /// </summary>
        internal static void IterateAbove(double dDataMinimum, double interval, ref double start, ref double originalStart, int RoundPrecision, Func<double, int, double> roundFunc)
        {
            originalStart = start;

            if (interval == 0)
                return;

            if (start <= dDataMinimum)
            {
                //calculate the closest interval to data minimum based on mod tick Interval.
                double interieMultiiplier = Math.Floor(Math.Abs((dDataMinimum - start) / interval));
                if (interieMultiiplier > 0)// for positive data min
                {
                    double tempStart = start + (interval * interieMultiiplier);
                    if (roundFunc(tempStart, RoundPrecision) <= (dDataMinimum) && !Double.IsInfinity(tempStart))// updated to <= for modulo caused errors at lower intervals          
                    {
                        start = tempStart;
                    }
                    else // check the next multiple below the above's start so it rounds up.
                    {
                        interieMultiiplier--;
                        tempStart = start + (interval * interieMultiiplier);
                        if (roundFunc(tempStart, RoundPrecision) <= (dDataMinimum))// updated to <= for modulo caused errors at lower intervals
                        {
                            start = tempStart;
                        }
                    }
                }

                originalStart = start; //store the calculated start by modulo

                // Skipped when adding the interval no longer changes start or would overflow.
                if (start != (start + interval) && !double.IsInfinity(start + interval)) //avoids infinite iteration, but still sets values.
                {
                    bool ismin = false;
                    while (roundFunc(start, RoundPrecision) <= dDataMinimum)
                    {
                        if (roundFunc(start, RoundPrecision) == dDataMinimum)
                        {
                            originalStart = start;
                            ismin = true; //at this point we don't need to continue to store starts if data is min is a multiple
                        }

                        if (Double.IsInfinity(start + interval)) // there is a limit to double size.
                            break;

                        start = start + interval;
                    }
                    if (!ismin)
                        originalStart = start; //if we need to store non multiple minimum, we need to break at first iteration we go above.
                }
            }
        }

        /// <summary>
        /// Powers of 0 and above, or of -15 and below, are returned unrounded.
        /// </summary>
        internal static double RoundtoTenPower(double dValue, int TenPower)
        {
            //round to the precision of the interval, acceptable no round if interval < -15 or > 15
            return TenPower < 0 && TenPower > -15 ? Math.Round(dValue, Math.Abs(TenPower) + 1) : dValue;
        }
        #endregion
    }
}
