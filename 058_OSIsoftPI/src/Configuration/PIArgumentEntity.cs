using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace OSIsoft.PI.Configuration
{
   /// <summary>
   /// represents the argument item in the argument set
   /// </summary>
   [DataContract(IsReference = true), ExcludeFromCodeCoverage]
   public class PIArgumentEntity : BaseEntity
   {
      /// <summary>
      /// Position is zero-based. PIMethodEntity.GetOrderedArguments stops at the first missing
      /// position, so positions should run from 0 to Count-1 with no gaps.
      /// </summary>
      private ushort  _position = 0;      
      private PIArgumentType _type;
      private PIArgumentMode _mode;
      private PIArgumentDirection _direction;      

      //parameter position in the CALL statement
      [DataMember(Order = 0)]
      public ushort Position 
      { 
         get { return _position; } 
         set { _position = value; } }

      // parameter datatype
      [DataMember(Order = 1)]
      public PIArgumentType Type 
      { 
         get { return _type; } 
         set { _type = value; } }

      // it gives the optional argument mode      
      [DataMember(Order = 2)]
      public PIArgumentMode Mode 
      { 
         get { return _mode; } 
         set { _mode = value; } }

      // to indicate if the parameter is passed or returned
      [DataMember(Order = 3)]
      public PIArgumentDirection Direction 
      { 
         get { return _direction; } 
         set { _direction = value; } }

     		/// <summary>
		/// Checks that the direction is "Returned" regardless of any other bits set
		/// </summary>
      public bool IsReturned
      {
	      // Direction is a bit set, so one argument can be both passed and returned, and then
	      // IsPassed and IsReturned are both true.
	      get { return ((_direction & PIArgumentDirection.Returned) != 0); }
      }
        
		/// <summary>
		/// Checks that the direction is "Passed" regardless of any other bits set
		/// </summary>
      public bool IsPassed
      {
	      get { return ((_direction & PIArgumentDirection.Passed) != 0); }
      }
   }
}
