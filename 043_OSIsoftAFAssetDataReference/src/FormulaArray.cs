/*
 * A list of strings whose FindStringExact does an ordinal, case-sensitive linear scan and returns
 * the first matching index, or -1.
 */
using System.Collections.Generic;

namespace OSIsoft.AF.Asset.DataReference
{
    internal class FormulaArray : System.Collections.Generic.List<string>
    {
        internal FormulaArray() { }

        internal int FindStringExact(string inString)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (inString == this[i])
                    return i;
            }
            return -1;
        }
    }
}
