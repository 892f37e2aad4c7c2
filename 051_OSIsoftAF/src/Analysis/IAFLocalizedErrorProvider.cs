/*
 * Builds message text for an error code, flagged as SDK or not, with format arguments.
 */
using System;

namespace OSIsoft.AF.Analysis;

public interface IAFLocalizedErrorProvider
{
    string GetLocalizedError(IFormatProvider formatProvider, int errorCode, bool isSdkError, params object[] args);
}
