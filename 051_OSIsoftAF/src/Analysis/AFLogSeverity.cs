/*
 * Obsolete and hidden from property browsers; values start at 1, so 0 is unnamed.
 */
using System;
using System.ComponentModel;

namespace OSIsoft.AF.Analysis;

[Browsable(false)]
[Obsolete("Use AFTrace instead of AFCaseLog.")]
public enum AFLogSeverity
{
    Information = 1,
    Warning = 2,
    Error = 3,
}
