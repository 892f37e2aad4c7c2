/*
 * Exposes the attribute that a context value refers to.
 */
using OSIsoft.AF.Asset;
using System;

namespace OSIsoft.AF.Data
{
    internal interface IAttributeContext
    {
        AFAttribute Attribute { get; }
    }
}
