/*
 * Names three categories an attribute input can take: Direct, Calculation or Error.
 */
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset
{
    internal enum AttributeInputType
    {
        Direct,
        Calculation,
        Error
    }
}
