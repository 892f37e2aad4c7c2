using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AN.PerformanceEquation
{
    /// <summary>
    /// Finds units of measure by name.
    /// </summary>
    internal interface IPEUomResolver
    {
        bool TryResolveUom(string uom, out UOM resolved);
    }
}
