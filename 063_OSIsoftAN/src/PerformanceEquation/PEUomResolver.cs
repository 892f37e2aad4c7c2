/*
 * Looks up a unit of measure by name in an AF UOM database, either the one the instance holds or
 * that of a given PISystem; every path reports failure as false with a null result.
 */
using OSIsoft.AF;
using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;


namespace OSIsoft.AN.PerformanceEquation
{
    internal class PEUomResolver : IPEUomResolver
    {
        private readonly UOMDatabase _database;

        public PEUomResolver(UOMDatabase database)
        {
            _database = database;
        }

        public static bool TryResolveUom(PISystem piSystem, string uom, out UOM resolved)
        {
            if (piSystem == null)
            {
                // Without a PISystem there is no database to search.
                resolved = null;
                return false;
            }

            return TryResolveUom(piSystem.UOMDatabase, uom, out resolved);
        }

        public bool TryResolveUom(string uom, out UOM resolved)
        {
            return TryResolveUom(this._database, uom, out resolved);
        }

        private static bool TryResolveUom(UOMDatabase database, string uom, out UOM resolved)
        {
            // A null name or null database fails without touching the UOMs collection.
            if (uom == null || database == null)
            {
                resolved = null;
                return false;
            }
            resolved = database.UOMs[uom];
            // Success depends only on whether the UOMs indexer returned a non-null unit for the
            // name.
            return resolved != null;
        }
    }
}
