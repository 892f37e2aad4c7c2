/*
 * Declares the internal contract a calculation receives (its attribute, executable query, data
 * reference and input attributes) and two status enums with explicit numeric values.
 */
using System;

using OSIsoft.AF.Data;

namespace OSIsoft.AF.Asset
{
   internal interface ICalculationParameters<TValue>
   {
      AFAttribute Attribute { get; }
      IExecutableDataQuery<TValue> Query { get; }
      AFDataReference DataReference { get; }
      AFAttributeList InputAttributes { get; }
   }

   /// <summary>
   /// ecGood is 0, so default(scErrCode) and any unset scErrCode field read as ecGood.
   /// </summary>
   internal enum scErrCode
   {
      ecGood = 0,
      ecOutOfSequenceCall = 1,
      ecAllFiltered = 2,
      ecNoGoodData = 3,
      ecOutOfSequenceEvent = 4,
      ecInternalError = 5,
      ecNotEnoughValues = 6,
      ecInvalidArg = 7,
      ecInvalidFirstEvent = 8,
      ecInterpolationError = 9
   }

   internal enum scEventStatus
   {
      evsGoodNumeric = 0,
      evsGood = 1,
      evsBad = 2,
      evsFiltered = 3
   }
}
