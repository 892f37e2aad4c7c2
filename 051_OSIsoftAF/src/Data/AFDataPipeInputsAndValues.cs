/*
 * Pairs an attribute list with the values read for it, either as one AFValues collection or as an
 * array of AFValues. Both structs keep their two references in readonly fields and expose a static
 * None instance whose fields are both null.
 */
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Data
{
    internal struct InputsAndValues
    {
        private readonly AFAttributeList _inputAttributes;
        private readonly AFValues _inputValues;

        public AFAttributeList InputAttributes => _inputAttributes;
        public AFValues InputValues => _inputValues;

        /// <summary>
        /// Only the values are checked, so an instance with attributes but null values also reports
        /// no inputs; None reports true.
        /// </summary>
        public bool HasNoInputs => _inputValues == null;

        public InputsAndValues(AFAttributeList inputAttributes, AFValues inputValues)
        {
            _inputAttributes = inputAttributes;
            _inputValues = inputValues;
        }

        public static readonly InputsAndValues None = new InputsAndValues(null, null);
    }

    internal struct InputsAndValuesArrayAndOutputTimes
    {
        private readonly AFAttributeList _inputAttributes;
        private readonly AFValues[] _inputValuesArray;

        public AFAttributeList InputAttributes => _inputAttributes;
        public AFValues[] InputValuesArray => _inputValuesArray;

        public InputsAndValuesArrayAndOutputTimes(AFAttributeList inputAttributes, AFValues[] inputValuesArray)
        {
            _inputAttributes = inputAttributes;
            _inputValuesArray = inputValuesArray;
        }

        /// <summary>
        /// There is no HasNoInputs here, so callers must test InputValuesArray for null to
        /// recognise None.
        /// </summary>
        public static readonly InputsAndValuesArrayAndOutputTimes None = new InputsAndValuesArrayAndOutputTimes(null, null);
    }
}
