/*
 * A read-only Name; IAFNamedCollection and IAFNameIndexedCollection require their items to have
 * it.
 */
namespace OSIsoft.AF;

public interface IAFNamedObject
{
    string Name { get; }
}
