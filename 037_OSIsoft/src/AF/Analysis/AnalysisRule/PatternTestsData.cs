/*
 * Holds the per-state data that the pattern tests share. This covers the rolling buffer of good
 * source values (oldest first), whether that buffer has been filled from history, and the three
 * control limits. The limits are nullable doubles that stay null until PatternTests stores a
 * complete good set.
 */
using System;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    // Keep this class for saving data regardless of the enabled/disabled state of the buffer field
    internal class PatternTestsData
    {
        /// <summary>
        /// Created once and exposed without a setter; PatternTests adds, inserts, removes and
        /// clears values in this same list.
        /// </summary>
        private AFValues _buffer = new AFValues();
        private bool _bufferInitialized = false;
        private double? _upperControlLimitValue = null;
        private double? _centerLineValue = null;
        private double? _lowerControlLimitValue = null;

        public AFValue LastPatternTestsResult
        {
            get;
            set;
        }

        public AFValues Buffer
        {
            get =>_buffer;
        }
        public bool IsBufferInitialized
        {
            get => _bufferInitialized;

            set
            {
                if (_bufferInitialized != value)
                {
                    _bufferInitialized = value;
                }
            }
        }

        /// <summary>
        /// The pattern tests read UCLValue, CLValue and LCLValue through .Value, which throws while
        /// they are still null.
        /// </summary>
        public double? UCLValue
        {
            get => _upperControlLimitValue;
            set
            {
                if (_upperControlLimitValue != value)
                {
                    _upperControlLimitValue = value;
                }
            }
        }

        public double? CLValue
        {
            get => _centerLineValue;
            set
            {
                if (_centerLineValue != value)
                {
                    _centerLineValue = value;
                }
            }
        }

        public double? LCLValue
        {
            get => _lowerControlLimitValue;
            set
            {
                if (_lowerControlLimitValue != value)
                {
                    _lowerControlLimitValue = value;
                }
            }
        }
    }
}
