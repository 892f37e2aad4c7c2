/*
 * Wraps a single AF attribute as a value-type context. Equality and hashing both defer to the
 * attribute, so two contexts match exactly when their attributes do.
 */
namespace OSIsoft.AF.Data
{
    internal struct AttributeContext : IAttributeContext, System.IEquatable<AttributeContext>
    {
        public readonly Asset.AFAttribute Attribute;

        public AttributeContext(Asset.AFAttribute attribute)
        {
            Attribute = attribute;
        }

        Asset.AFAttribute IAttributeContext.Attribute => Attribute;

        public bool Equals(AttributeContext other)
        {
            return Attribute.Equals(other.Attribute);
        }

        public override int GetHashCode()
        {
            return Attribute.GetHashCode();
        }
    }
}
