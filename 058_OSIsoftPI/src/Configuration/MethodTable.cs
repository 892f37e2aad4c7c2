/*
 * A data-contract table that carries a numeric unique ID, a generation number and a list of method
 * entries, and always reports its table kind as Method.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace OSIsoft.PI.Configuration
{
   /// <summary>
   /// represents an array of PIMethodEntities including a unique identifier and a generation.
   /// </summary>
   [DataContract]
   [ExcludeFromCodeCoverage]
   public class MethodTable : BaseTable
   {
      private uint _generation;
      private uint _uniqueID;

      private PIMethodList _methods;
      
      public MethodTable()
      {
         // Starts with an empty list, so Methods is non-null until a caller assigns through its
         // setter, which accepts any value unchecked.
         _methods = new PIMethodList();
		}

      /// <summary>
      /// Type of this table
      /// </summary>
      public override TableType Type
      {
         get
         {
            return TableType.Method;
         }
      }

      /// <summary>
      /// Order values 0, 1 and 2 fix the member order in the serialized form.
      /// </summary>
      [DataMember (Order = 0)]
      public uint UniqueID { get { return _uniqueID; } set { _uniqueID = value;} }

      [DataMember (Order = 1)]
      public uint Generation { get { return _generation; } set { _generation = value; } }

      [DataMember (Order = 2)]
      public PIMethodList Methods 
      { 
         get { return _methods; } 
         set { _methods = value; } 
      }
   }
}
