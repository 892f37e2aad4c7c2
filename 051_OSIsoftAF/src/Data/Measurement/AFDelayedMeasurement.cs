/*
 * Wraps a value that is produced lazily and turns it into a concrete measurement the first time
 * its content is needed. A single field holds the delayed value at first. When Measurement is
 * first read, the field is replaced by the reading that AFMeasurementFactory builds, and later
 * reads reuse that reading. Status and RawObjectValue can answer without forcing the evaluation.
 * ObjectValue and CloneWith always force it.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Measurement
{
    internal class AFDelayedMeasurement : AFMeasurement
    {
        /// <summary>
        /// Holds either the AFValue.AFValueDelayed or, after the first evaluation, the resulting
        /// AFMeasurement. An 'as' test on this field tells which state it is in.
        /// </summary>
        private object _delayedValueOrMeasurement;
        private AFValueStatus _status;

        public AFDelayedMeasurement(AFValue.AFValueDelayed delayedValue, AFValueStatus status, UOM uom)
        {
            _delayedValueOrMeasurement = delayedValue;
            _status = status;
            // ForceSetUOM is used instead of SetUOM because the SupportsUOM check reads Type and
            // therefore ObjectValue, which would evaluate the delayed value inside the
            // constructor.
            ForceSetUOM(uom);
        }

        public override AFValueStatus Status
        {
            get
            {
                AFMeasurement measurement;
                // Before evaluation this reports the status given to the constructor. Afterwards
                // it reports the evaluated reading's status, which may have become Bad.
                return TryGetMeasurement(out measurement) ? measurement.Status : _status;
            }
        }

        public override object RawObjectValue => _delayedValueOrMeasurement as AFValue.AFValueDelayed ?? ObjectValue;

        public override object ObjectValue => Measurement.ObjectValue;

        public override object AdditionalInfo => null;

        public override AFMeasurement CloneWith(AFValueStatus newStatus, object newAdditionalInfo)
            => Measurement.CloneWith(newStatus, newAdditionalInfo);

        private bool TryGetMeasurement(out AFMeasurement measurement)
        {
            measurement = _delayedValueOrMeasurement as AFMeasurement;
            return measurement != null;
        }

        private AFMeasurement Measurement
        {
            get
            {
                var delayedValue = _delayedValueOrMeasurement as AFValue.AFValueDelayed;
                if (delayedValue != null)
                {
                    object val = delayedValue.Value;
                    // When the header's ActualType byte is nonzero and the evaluated value is an
                    // Exception, the status is lowered to Bad. Otherwise the constructor's status
                    // is kept.
                    AFValueStatus status = (byte)delayedValue.Header.ActualType != 0 && val is System.Exception ?
                        AFValueStatus.Bad : _status;
                    // The factory is called with throwIfInvalid false, so a UOM that the evaluated
                    // type can't carry is dropped instead of throwing.
                    var measurement = AFMeasurementFactory.Create(val, UOM, status, null, false);
                    // Caching the result here means the delayed value is evaluated at most once
                    // per instance.
                    _delayedValueOrMeasurement = measurement;
                    return measurement;
                }
                return (AFMeasurement)_delayedValueOrMeasurement;
            }
        }
    }
}
