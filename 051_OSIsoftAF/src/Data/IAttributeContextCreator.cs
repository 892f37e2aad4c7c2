/*
 * Derives a new context for an attribute from an existing one.
 */
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Data
{
    internal interface IAttributeContextCreator<TContext>
    {
        TContext CreateContext(TContext existingContext, AFAttribute attribute);
    }
}
