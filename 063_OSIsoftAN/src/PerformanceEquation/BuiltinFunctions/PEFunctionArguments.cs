/*
 * Builds an ordered argument list from three parallel arrays, giving each entry its array position
 * as its argument index.
 */
using System.Collections.Generic;

namespace OSIsoft.AN.PerformanceEquation.BuiltinFunctions
{
    internal class PEFunctionArguments : List<PEFunctionArgument>
    {
        internal PEFunctionArguments(int[] argTypes, string[] argNames, string[] argDescriptions)
        {
            // If any array is null or the lengths differ, the list is left empty rather than
            // throwing.
            if (null != argNames && null != argTypes && null != argDescriptions &&
                argNames.Length == argTypes.Length && argTypes.Length == argDescriptions.Length)
            {
                int length = argNames.Length;
                for (int i = 0; i < length; i++)
                {
                    this.Add(new PEFunctionArgument(argTypes[i], argNames[i], argDescriptions[i], i));
                }
            }
        }
    }
}
