using System;

using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset
{
   /// <summary>
   /// Represents an object that supports versions and query dates.
   /// </summary>
   public interface IAFVersionable
   {
      /// <summary>
      /// Gets the version of the object.
      /// </summary>
      AFVersion Version { get; }

      /// <summary>
      /// Gets the query date of the object.
      /// </summary>
      AFTime QueryDate { get; }

      /// <summary>
      /// Applies the specified query date to the object.
      /// </summary>
      /// <param name="queryDate">The query date to apply.</param>
      /// <returns>The object for the query date.</returns>
      IAFVersionable ApplyQueryDate( object queryDate );
   }
}
