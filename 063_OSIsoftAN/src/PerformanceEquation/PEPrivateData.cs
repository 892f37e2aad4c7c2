using OSIsoft.AN.PerformanceEquation.Evaluation;

using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN.PerformanceEquation
{
    /// <summary>
    /// Provides support for allowing stateful functions to be created for PE functions
    /// </summary>
    /// <remarks>
    /// The private data is deep copied when the object is cloned.
    /// </remarks>
    internal class PEPrivateData : ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PEPrivateData"/> class.
        /// </summary>
        /// <param name="functions">Number of functions that the private data should be able to hold.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="functions"/> is negative.</exception>
        public PEPrivateData(int functions)
        {
            // A negative count throws here from the list constructor. Slots are indexed per
            // function node and start as NoOutput.
            _nodesPreviousValues = new List<PEValue>(functions);
            for (int i = 0; i < functions; i++)
            {
                _nodesPreviousValues.Add(PEValue.NoOutput);
            }
        }
 
        /// <summary>
        /// Gets or sets the previous values of all PEFunctions.
        /// </summary>
        /// <value>
        /// the collection of <see cref="PEValue"/>s for all <see cref="PEFunction"/>s
        /// </value>
        public IList<PEValue> PENodesPreviousValues
        {
            get
            {
                return _nodesPreviousValues;
            }
            private set
            {
                // We need to clone for deep copy, but we don't know how "value" was allocated.
                // Using ToList() to guarantee a new List<T> is used.
                _nodesPreviousValues = value.ToList();
            }
        }

        #region Public Methods
        /// <summary>
        /// Creates a copy of the object
        /// </summary>
        /// <returns>A new object copy with the same contents</returns>
        public object Clone()
        {
            // MemberwiseClone alone would share the list. The setter below replaces it with a
            // copy.
            PEPrivateData clone = (PEPrivateData)this.MemberwiseClone();
            clone.PENodesPreviousValues = this.PENodesPreviousValues;
            return clone;
        }

        /// <summary>
        /// Resets the previous values.
        /// </summary>
        /// <remarks>
        /// This method is used just before expression evaluation, it keeps an object
        /// from having to be reconstructed.
        /// </remarks>
        public void ResetData()
        {
            if (_nodesPreviousValues != null)
            {
                var count = _nodesPreviousValues.Count;

                _nodesPreviousValues.Clear();

                for (int i = 0; i < count; i++)
                {
                    _nodesPreviousValues.Add(PEValue.NoOutput);
                }
            }
        }

        #endregion Public Methods

        #region Private fields
        private List<PEValue> _nodesPreviousValues;
        #endregion
    }
}
