/*
 * Contract pairing an AF attribute with a substitution that rewrites a string, given a context
 * object and a time-context object.
 */
namespace OSIsoft.AF.Asset.DataReference
{
    using OSIsoft.AF.Data;
    using OSIsoft.AF.PI;
    using OSIsoft.AF.Time;

    using System;

    internal interface ISubstitutionSource
    {
        AFAttribute Attribute { get; }

        string Substitute(string inputString, object context, object timeContext);
    }
}
