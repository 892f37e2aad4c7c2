/*
 * Supplies one shared, stateless creator that builds each new context from the attribute alone and
 * ignores the existing context, so nothing carries over between attributes.
 */
namespace OSIsoft.AF.Data
{
    internal class AttributeContextCreator : IAttributeContextCreator<AttributeContext>
    {
        private AttributeContextCreator()
        {
        }

        AttributeContext IAttributeContextCreator<AttributeContext>.CreateContext(AttributeContext existingContext, Asset.AFAttribute attribute)
        {
            return new AttributeContext(attribute);
        }

        public static AttributeContextCreator Instance { get; } = new AttributeContextCreator();
    }
}
