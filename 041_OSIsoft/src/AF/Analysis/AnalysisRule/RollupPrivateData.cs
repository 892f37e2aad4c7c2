using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AN;
using OSIsoft.AN.Aggregation;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    /// <summary>
    /// Private data used for the lifetime of the Rollup object.
    /// </summary>
    internal class RollupPrivateData
    {
        /// <summary>
        /// The unit of measure can be associated with the Rollup instance using the "UnitOfMeasure" variable and the <see cref="RollupPrivateData"/>
        /// class is used in conjuction with the ObjectData property to store this data and use it in the Rollup.
        /// </summary>
        public OSIsoft.AF.UnitsOfMeasure.UOM OutputUom { get; private set; }

        /// <summary>
        /// The With methods change this instance and return it, so calls can be chained; no copy is
        /// made, so every holder of the reference sees the new value.
        /// </summary>
        public OSIsoft.AF.UnitsOfMeasure.UOM OutputDeltaUom { get; private set; }

        public OSIsoft.AF.UnitsOfMeasure.UOM InputUomToSet { get; private set; }

        /// <summary>
        /// Returns the same instance rather than a copy, so the setting is visible wherever this
        /// object is shared.
        /// </summary>
        public RollupPrivateData WithOutputUom(OSIsoft.AF.UnitsOfMeasure.UOM uom)
        {
            this.OutputUom = uom;
            return this;
        }

        public RollupPrivateData WithOutputDeltaUom(OSIsoft.AF.UnitsOfMeasure.UOM outputDeltaUom)
        {
            this.OutputDeltaUom = outputDeltaUom;
            return this;
        }

        public RollupPrivateData WithInputUomToSet(OSIsoft.AF.UnitsOfMeasure.UOM inputUomToSet)
        {
            this.InputUomToSet = inputUomToSet;
            return this;
        }
    }

}
