/*
 * Turns an object's categories, or a semicolon-separated string, into a sequence of category
 * names. As a discrete converter of strings, it still refuses numeric, unit and ordering work.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data.Aggregate;
using OSIsoft.AF.Support;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AF.Data
{
    class CategoriesExpander : DiscreteConverter<string>,
                                      IFieldSelector<AFObject, IEnumerable<string>>,
                                      IFieldSelector<string, IEnumerable<string>>
    {
        private static readonly char[] SplitCharacters = new[] {';'};


        public IEnumerable<string> Select(AFObject obj)
        {
            var catObj = obj as IAFCategories;
            // An object that does not expose categories gives an empty sequence rather than null.
            var output = ((catObj == null) 
                ? null 
                : (from c in catObj.Categories select c.Name)) ?? ArrayHelper<string>.Empty;

            return output;
        }

        public IEnumerable<string> Select(string categoriesString)
        {
            // Adjacent or trailing separators add no empty names: ";a;;b;" gives "a" and "b".
            return categoriesString.Split(SplitCharacters, System.StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
