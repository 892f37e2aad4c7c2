using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Linq.Expressions;

namespace OSIsoft.PI.Configuration
{
   /// <summary>
   /// represents one method (bsi) that is associated with a MethodTable.
   /// </summary>
   [DataContract (IsReference=true), ExcludeFromCodeCoverage]
   public class PIMethodEntity : BaseEntity
   {

      uint _methodID = 0;
      uint _serverID = 0;
      uint _serverTableID = 0;

      PIArgumentList _arguments;

      /// <summary>
      /// Arguments starts as an empty list so callers can add to it at once. The setter can still
      /// replace it.
      /// </summary>
      public PIMethodEntity()
      {
         _arguments = new PIArgumentList();
      }

      /// <summary>
      /// the ID associated with one base table item
      ///  this can be an ID associated with an item in a module database
      ///  an ID associated with a menu item in a Virtual Screen
      ///  an ID associated with a binary file
      /// </summary>
      [DataMember (Order=0)]
      public uint MethodID 
      { 
         get {return _methodID;} 
         set {_methodID = value;} 
      }

      /// <summary>
      /// this is the unique key associated with the server (server ID)
      /// </summary>
      [DataMember(Order = 1)]
      public uint ServerID 
      { 
         get {return _serverID;} 
         set {_serverID = value; } 
      }

      [DataMember(Order = 2)]
      public uint ServerTableID 
      { 
         get {return _serverTableID;} 
         set {_serverTableID = value;} 
      }

      /// <summary>
      /// includes the list of parameters 
      /// it can be both passed and returned
      /// </summary>
      [DataMember(Order = 3)]      
      public PIArgumentList Arguments 
      { 
         get { return _arguments; } 
         set { _arguments = value; } 
      }


      /// <summary>
      /// Method used to return the Ordered enumeration of the Arguments
      /// </summary>
      /// <returns>IEnumerable - list of ordered properties</returns>
      public IEnumerable<PIArgumentEntity> GetOrderedArguments()
      {
         // Yields arguments in Position order 0, 1, 2 and so on. Each step scans all values, so
         // the cost grows with the square of the argument count. Example: positions {0,1,3} yield
         // 0 and 1, then stop because 2 is missing, and 3 is never returned. With duplicate
         // positions only the first match is yielded.
         int i = 0;

         while(i < _arguments.Count)
         {
            bool found = false;

            foreach(PIArgumentEntity argumentEntity in _arguments.Values)
            {
               if(argumentEntity.Position == i)
               {
                  found = true;
                  yield return argumentEntity;
                  i++;
                  break;
               }
            }

            if (!found)
            {
               yield break;
            }
         }
      }
   }
}
