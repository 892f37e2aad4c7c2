using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Net.ServiceOperations;
using System;
using System.Collections.Generic;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
   /// <summary>
    ///  Represents a Point Source in a PI Server.
    /// </summary>
   public class PIPointSource : IEquatable<PIPointSource>
   {
      /// <summary>
      /// The Name of the point source.
      /// </summary>
      public string Name { get; }

      /// <summary>
      /// The Description of the PIPointSource.
      /// </summary>
      public string Description { get; }

      /// <summary>
      /// The Count of the PIPointSource.
      /// </summary>
      public uint Count { get; }

      /// <summary>
      /// The Code of the PIPointSource.
      /// </summary>
      public uint Code { get; }

       /// <summary>
       /// Determines whether the specified <see cref="PIPointSource"/> is equal to the current <see cref="PIPointSource"/>.
       /// </summary>
       /// <param name="other">The <see cref="PIPointSource"/> to compare with the current <see cref="PIPointSource"/>.</param>
       /// <returns><c>true</c> if the specified <see cref="PIPointSource"/> is equal to this <see cref="PIPointSource"/>; otherwise, <c>false</c>.</returns>
       public bool Equals(PIPointSource other)
       {
           // A null argument is never equal; the overriding Equals sends a failed cast here as
           // null.
           if (other == null)
               return false;

           // All four fields must match, but GetHashCode uses only Code, so equal sources always
           // share a hash code while sources with the same code and different names simply
           // collide.
           return Code == other.Code
               && Count == other.Count
               && Name.Equals(other.Name)
               && string.Equals(Description, other.Description);
       }

      /// <summary>
      /// The constructor is private, so instances come only from Parse and always mirror what the
      /// server returned.
      /// </summary>
      private PIPointSource(string name, string description, uint count, uint code)
      {
         Name = name;
         Description = description;
         Count = count;
         Code = code;
      }

      /// <summary>
      /// Gets the collection of point sources from the PI Data Archive.
      /// </summary>
      public static IEnumerable<PIPointSource> Get(ClientChannel clientChannel)
      {
         if (clientChannel == null)
             throw new ArgumentNullException("clientChannel");

         // Because this method is an iterator, nothing here runs until the caller starts
         // enumerating, and the handle stays open until enumeration finishes or the enumerator is
         // disposed.
         using (OperationHandle handle = new OperationHandle(clientChannel, PIObjectType.User, isAuthenticationRequired: true))
         {
            IVariantTableTable retTable;

            ServiceOperationFactory.Operations.PointSourceTableGet(handle,PITableAction.List,out retTable);
            
            if (handle.Error != null)
            {
               // The table is released before the error is thrown because the throw skips the
               // dispose at the end of the loop.
               retTable.Dispose();
               
               throw handle.Error;
            }
            // Each entry's key is the point source name and its value holds that source's
            // attributes.
            foreach (KeyValuePair<string, IVariantTable> pair in retTable)
               yield return Parse(pair);
            // This dispose is reached only when enumeration runs to the end; a caller that stops
            // early leaves only the handle's using block to run.
            retTable.Dispose();
         }
      }

   private static PIPointSource Parse(KeyValuePair<string,IVariantTable> pointSource)
      {
         // Attributes the server leaves out keep these defaults: a null description and a zero
         // count and code.
         string desc = null;
         uint count = 0;
         uint code = 0;

         // Keys are matched by exact, case-sensitive text; any other key is traced as a warning
         // and skipped rather than failing the whole list.
         foreach (KeyValuePair<string, object> pair in (VariantTable) pointSource.Value)
         {
            switch (pair.Key)
            {
               case "Desc":
                  desc = pair.Value.ToString();
                  break;

               case "Count":
                  count = Convert.ToUInt32(pair.Value);
                  break;

               case "Code":
                  code = Convert.ToUInt32(pair.Value);
                  break;

               default:
                   ExecutionTrace.TraceWarning("PIPointSource Parse", "Unknown PIPointSource attribute found: " + pair.Key);
                   break;
            }
         }

         return new PIPointSource(pointSource.Key, desc, count, code);
      }

      /// <summary>
      /// Sets the description for the PI Point Source that corresponds to the passed in PI Point Source.
      /// </summary>
      /// <param name="clientChannel"></param>
      /// <param name="existingPIPointSource">PIPointSource to modify.</param>
      /// <param name="newDescription">New description for the PI point</param>
      public static void Set(ClientChannel clientChannel, PIPointSource existingPIPointSource, string newDescription)
      {
         if (clientChannel == null)
             throw new ArgumentNullException("clientChannel");

         if (existingPIPointSource == null)
            throw new ArgumentNullException("existingPIPointSource");

         if (newDescription == null)
            throw new ArgumentNullException("newDescription");

         using (VariantTableTable variantTableTable = new VariantTableTable())
         using (VariantTable variantTable = new VariantTable())
         using (OperationHandle handle = new OperationHandle(clientChannel, PIObjectType.User, isAuthenticationRequired: true))
         {
            // Only the description is sent, so the edit leaves the other attributes on the server
            // unchanged.
            variantTable.Add("Desc", newDescription);
            // The record is addressed by name alone, so the description, count and code held by
            // the passed object play no part.
            variantTableTable.Add(existingPIPointSource.Name, variantTable);

            ServiceOperationFactory.Operations.PointSourceTableSend(handle, PITableAction.Edit, variantTableTable);

            if (handle.Error != null)
               throw handle.Error;
         }
      }

      /// <summary>
      /// Sets the description for the PI Point Source that corresponds to the passed in PI Point Source name.
      /// </summary>
      /// <param name="clientChannel"></param>
      /// <param name="existingName">Name of PIPointSource to update</param>
      /// <param name="newDescription">New description for the PI point</param>
      public static void Set(ClientChannel clientChannel, string existingName, string newDescription)
      {
         if (clientChannel == null)
            throw new ArgumentNullException("clientChannel");

         if (existingName == null)
            throw new ArgumentNullException("existingName");

         // Unlike the overload that takes an object, this one also rejects a name made only of
         // whitespace.
         if (String.IsNullOrWhiteSpace(existingName))
            throw new ArgumentException(Localizable.PIPointSource_Set_Name_must_not_be_empty_, "existingName");

         if (newDescription == null)
            throw new ArgumentNullException("newDescription");
         
         using (VariantTableTable variantTableTable = new VariantTableTable())
         using (VariantTable variantTable = new VariantTable())
         using (OperationHandle handle = new OperationHandle(clientChannel, PIObjectType.User, isAuthenticationRequired: true))
         {
            variantTable.Add("Desc", newDescription);
            variantTableTable.Add(existingName, variantTable);

            ServiceOperationFactory.Operations.PointSourceTableSend(handle, PITableAction.Edit, variantTableTable);

            if (handle.Error != null)
               throw handle.Error;
         }
      }

      /// <summary>
      /// Adds the PIPointSource with the given name to the PI Data Archive.
      /// </summary>
      /// <param name="clientChannel"></param>
      /// <param name="name">Name of PIPointSource to create.</param>
      /// <param name="description">Description of PIPointSource to create.</param>
      public static void Add(ClientChannel clientChannel, string name, string description)
      {
         if (clientChannel == null)
            throw new ArgumentNullException("clientChannel");

         if (name == null)
            throw new ArgumentNullException("name");

         // Only the exact empty string is rejected here; a name of spaces passes through to the
         // server.
         if (name == string.Empty)
             throw new ArgumentException(Localizable.PIPointSource_Add_name_cannot_be_empty, "name");

         if (description == null)
             throw new ArgumentNullException("description");
         
         using (VariantTableTable variantTableTable = new VariantTableTable())
         using (VariantTable variantTable = new VariantTable())
         using (OperationHandle handle = new OperationHandle(clientChannel, PIObjectType.User, isAuthenticationRequired: true))
         {
            // An empty string is allowed as the description; only null is refused above.
            variantTable.Add("Desc", description);
            variantTableTable.Add(name, variantTable);

            ServiceOperationFactory.Operations.PointSourceTableSend(handle, PITableAction.Add, variantTableTable);

            if (handle.Error != null)
               throw handle.Error;
         }
      }

      /// <summary>
      /// Adds the PIPointSource with the given name to the PI Data Archive.
      /// </summary>
      /// <param name="clientChannel"></param>
      /// <param name="name">Name of PIPointSource to create.</param>
      public static void Add(ClientChannel clientChannel, string name)
      {
         if (clientChannel == null)
            throw new ArgumentNullException("clientChannel");

         if (name == null)
            throw new ArgumentNullException("name");

         if (name == string.Empty)
             throw new ArgumentException(Localizable.PIPointSource_Add_name_cannot_be_empty, "name");

         using (VariantTableTable variantTableTable = new VariantTableTable())
         using (VariantTable variantTable = new VariantTable())
         using (OperationHandle handle = new OperationHandle(clientChannel, PIObjectType.User, isAuthenticationRequired: true))
         {
            // The attribute table stays empty, so the source is added with no description field at
            // all.
            variantTableTable.Add(name, variantTable);

            ServiceOperationFactory.Operations.PointSourceTableSend(handle, PITableAction.Add, variantTableTable);

            if (handle.Error != null)
               throw handle.Error;
         }
      }

       /// <inheritdoc />
       public override bool Equals(object obj)
       {
           if (obj == null)
               return false;

           // Reference equality is checked first as a shortcut; the typed Equals would give the
           // same answer.
           if (ReferenceEquals(this, obj))
               return true;

           // A non-PIPointSource gives null after the cast, which the typed Equals turns into
           // false.
           PIPointSource other = obj as PIPointSource;
           return Equals(other);
       }

       /// <inheritdoc />
       public override int GetHashCode()
       {
           // Only Code is hashed, which stays consistent with Equals because equal objects always
           // have equal codes.
           int hashCode = Code.GetHashCode();

           return hashCode;
       }
   }
}
