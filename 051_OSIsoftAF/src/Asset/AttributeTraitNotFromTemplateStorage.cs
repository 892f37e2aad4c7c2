/*
 * Adds a stored, settable trait to template-less attribute storage, replacing the base class's
 * always-null trait that ignores writes.
 */
namespace OSIsoft.AF.Asset
{
    internal sealed class AttributeTraitNotFromTemplateStorage : AttributeNotFromTemplateStorage
    {
        internal AttributeTraitNotFromTemplateStorage(AFDatabase database, AFAttributeTrait newTrait)
            : base(database)
        {
            Trait = newTrait;
        }
        public override AFAttributeTrait Trait { get; set; }
    }
}
