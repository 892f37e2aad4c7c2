/*
 * Contract for rewriting a string; Parser uses it to resolve substitution tokens.
 */
namespace OSIsoft.AF.Asset.DataReference
{
    internal interface ISubstituter
    {
        string Substitute(string inputString);
    }
}
