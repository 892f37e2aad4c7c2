/*
 * A serializable keyed collection of method entries, each item written under the element name
 * PIMethodEntityKeyPair.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System;

namespace OSIsoft.PI.Configuration
{
   /// <summary>
   /// represents the collection of PIMethodEntity objects
   /// </summary>
   [CollectionDataContract (ItemName="PIMethodEntityKeyPair")]
   [ExcludeFromCodeCoverage]
   public class PIMethodList : BaseEntityList<PIMethodEntity>
   {
      /// <summary>
      /// Hands the base list an ordinal, case-insensitive string comparer, cast to
      /// IComparer&lt;string&gt; to select that constructor.
      /// </summary>
      public PIMethodList()  
      : base ((IComparer<string>)StringComparer.OrdinalIgnoreCase)
      { 
      }
   }
}
