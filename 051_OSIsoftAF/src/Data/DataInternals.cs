/*
 * Holds internal enums and one constant for the data-access code. Several of the enums use byte as
 * their underlying type.
 */
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data
{
   internal enum AttributeInputType
   {
      Direct = 0,
      Calculation = 1,
      Error = 2
   }

   internal static class DataConstants
   {
      /// <summary>
      /// A const of a reference type can only be null. This gives that null a name for UOM
      /// parameters such as the desiredUOM taken by the query interfaces.
      /// </summary>
      public const UOM NoDesiredUOM = null;
   }

   internal enum DataErrorType : byte
   {
      Unspecified = 0,
      AttributeDeleted = 1,
      CircularReference = 2,
      DataMethodNotSupported = 3,
      /// <summary>The attribute is excluded; it gives an error value instead of data.</summary>
      AttributeExcluded = 4
   }

   internal enum DataPipeOperation
   {
      None = 0,
      Add = 1,
      Update = 2,
      Remove = 3,
      GetData = 4
   }

   internal enum DataPipeUpdateAction
   {
      Unchanged = 0,
      Resubscribe = 1,
      Remove = 2
   }

   internal enum EndBoundaryBehavior : byte
   {
      ReadFromDataReference = 0,
      DoNotExtrapolate = 1,
      ExtrapolateToNow = 2,
      Extrapolate = 3,
      CacheMiss = 4
   }

   internal enum QueryRangeResult : byte
   {
      Miss = 0,
      Hit = 1,
      PartialHit = 2
   }
}
