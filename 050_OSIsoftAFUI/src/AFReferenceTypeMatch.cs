using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// How closely a reference type fits a parent and child template, weakest first: an exact template match ranks above a derived one, and a derived one above none.
    /// </summary>
    public enum AFReferenceTypeMatch
    {
        None,
        AnyParentAnyChild,
        AnyParentDerivedChild,
        AnyParentExactChild,
        DerivedParentAnyChild,
        DerivedParentDerivedChild,
        DerivedParentExactChild,
        ExactParentAnyChild,
        ExactParentDerivedChild,
        ExactParentExactChild,
    }
}
