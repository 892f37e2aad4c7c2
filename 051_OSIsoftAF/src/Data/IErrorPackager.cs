/*
 * Turns an exception raised for an attribute into an AF value.
 */
using OSIsoft.AF.Asset;
using System;

namespace OSIsoft.AF.Data
{
    internal interface IErrorPackager
    {
        AFValue PackageError(AFAttribute attribute, Exception ex);
    }
}
