/*
 * A serializable keyed collection of argument entries, each item written under the element name
 * PIArgumentEntityKeyPair.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System;

namespace OSIsoft.PI.Configuration
{

   /// <summary>
   /// represents the collection of PIArgumentEntity objects
   /// </summary>
   [CollectionDataContract (ItemName="PIArgumentEntityKeyPair")]
   [ExcludeFromCodeCoverage]
   public class PIArgumentList : BaseEntityList<PIArgumentEntity>
   {
      /// <summary>
      /// Hands the base list an ordinal, case-insensitive string comparer, cast to
      /// IComparer&lt;string&gt; to select that base constructor.
      /// </summary>
      public PIArgumentList()  
      : base ((IComparer<string>)StringComparer.OrdinalIgnoreCase)
      { 
      }
   }
}
