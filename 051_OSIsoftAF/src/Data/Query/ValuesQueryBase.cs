/*
 * Gives AFValues queries their error and conversion behavior: an error becomes a list that holds
 * one value, and a PI point result is converted for the attribute either in place or on a copy.
 * Both conversion paths catch failures and swap the result for a single error value instead of
 * throwing.
 */
using System;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.Data.Query
{
    /// <summary>
    /// Base query class for AFValues queries.  Provides some common implementation.
    /// This class cannot be instantiated outside of its defining assembly.
    /// </summary>
    internal abstract class ValuesQueryBase : DataQuery<AFValues>, IAFDataCallToPI<AFValues>, IErrorPackager<AFValues>, IErrorValuePackager<AFValues>
    {
        /// <inheritdoc />
        public sealed override AFValues PackageErrorValue(AFValue value)
        {
            return AFData.PackageValueInList(value);
        }

        /// <inheritdoc />
        public sealed override void UpdateWithErrorValue(AFValues returnValue, AFValue errorValue)
        {
            if (returnValue == null) { throw new ArgumentNullException("returnValue"); }
            if (errorValue == null) { throw new ArgumentNullException("errorValue"); }
            // The list is emptied first, so after an error it holds exactly one value and carries
            // that value's attribute.
            returnValue.Clear();
            returnValue.Add(errorValue);
            returnValue.SetAttribute(errorValue.Attribute, false);
        }

        #region Conversion methods

        /// <inheritdoc />
        public sealed override void ConvertResultFromPI(AFValues piPointResult, AFAttribute attribute)
        {
            try
            {
                // This converts the given list itself, so per the base contract the caller must
                // not reuse it afterwards.
                AFValueConverter.UpdateForAttribute(piPointResult, attribute, null, true);
            }
            catch (Exception ex)
            {
                // On failure the list's contents are replaced by the error value, and the caller's
                // reference still points at the same list.
                UpdateWithErrorValue(piPointResult, this.PackageErrorInValue(attribute, ex));
            }
        }

        /// <inheritdoc />
        public override void CloneAndConvertResultFromPI(ref AFValues piPointResult, AFAttribute attribute)
        {
            if (piPointResult == null)
            {
                throw new ArgumentNullException("piPointResult");
            }
            AFValues values = new AFValues(piPointResult.Count);
            foreach (AFValue value in piPointResult)
            {
                // Only the timestamp and measurement are copied, which leaves the shared source
                // intact; a source of 3 values yields 3 new values bound to this attribute.
                values.Add(new AFValue(value.Timestamp, value.Measurement, attribute));
            }

            try
            {
                AFValueConverter.UpdateForAttribute(values, attribute, null, false);
                values.SetAttribute(attribute, false);

                piPointResult = values;
            }
            catch (Exception ex)
            {
                // The ref now points at a new one-value error list, and the source list is
                // unchanged.
                piPointResult = PackageError(attribute, ex);
            }
        }
        #endregion
    }
}
