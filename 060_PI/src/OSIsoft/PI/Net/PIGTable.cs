using System;
using System.Collections.Generic;
using OSIsoft.PI.Net.ServiceOperations;
using OSIsoft.PI.Net.UnsafeNativeMethods;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// This class obtains items from the PIG Table with the native types one might expect.
    /// It gets certain types from certain tables.
    /// </summary>
    /// <typeparam name="T">The item type the gotten.</typeparam>
    internal class PIGTable<T>
    {
        /// <summary>
        /// Obtains an item from the server.
        /// </summary>
        /// <returns>The item parsed from the PIGTable.</returns>
        /// <param name="channel">The channel on which to get the item.</param>
        /// <param name="name">The name of the item we're getting.</param>
        /// <param name="table">The table type containing the item.</param>
        /// <param name="parseVariantTable">A function for parsing a variant table into the item.</param>
        public static T Get(ClientChannel channel, string name, PITableType table, Func<string, IVariantTable, T> parseVariantTable)
        {
            // The result table is disposed once parsing returns, so the parser must copy whatever
            // it keeps rather than hold on to the table.
            using (IVariantTable results = GetResult(channel, name, table)) {
                return parseVariantTable(name, results);
            }
        }

        static IVariantTable GetResult(ClientChannel channel, string name, PITableType table)
        {
            // Flag 0x10 asks the server to leave password information out of the returned record.
            VariantTable input = new VariantTable
            {
                {"DispRName", name}, //the name of the object we're looking for
                {"DispRFlags", 0x10} //no pw info
            };
            return AccessTable(channel, table, PITableOperation.ListRecord, input);
        }

        /// <summary>
        /// Sometimes we need just the Id of a user rather than the whole user.
        /// </summary>
        /// <param name="channel">The ClientChannel to use.</param>
        /// <param name="id">The Id we're looking up.</param>
        /// <param name="table">The Table we're looking up the name in.</param>
        /// <returns>A VariantTable describing the item.</returns>
        public static IVariantTable GetResult(ClientChannel channel, long id, PITableType table)
        {
            VariantTable input = new VariantTable
            {
                {"DispRID", (uint) id},
                {"DispRFlags", 0x10} //no pw info
            };
            return AccessTable(channel, table, PITableOperation.ListRecord, input);
        }

        /// <summary>
        /// Gets a list of names that match a wildcard.
        /// </summary>
        /// <param name="channel">The channel to use for the search.</param>
        /// <param name="wildcard">The wildcard to filter the results upon.  Returns all if the wildcard
        /// is nullOrEmpty.</param>
        /// <param name="table">The table to search.</param>
        /// <returns>An enumerable of names as strings.</returns>
        public static IEnumerable<string> Search(ClientChannel channel, string wildcard, PITableType table)
        {
            // An empty or null wildcard becomes "*", which matches every name in the table.
            if (string.IsNullOrEmpty(wildcard))
            {
                wildcard = "*";
            }

            VariantTable input = new VariantTable
            {
                {"DispRName", wildcard},
                {"DispRFlags", 0x10} //no pw info
            };

            // This is an iterator, so the server call runs only when enumeration starts, and the
            // table is disposed when enumeration ends or is abandoned.
            using (IVariantTable vtOutput = AccessTable(channel, table, PITableOperation.Search, input))
            {
                foreach (KeyValuePair<string, object> kvp in vtOutput)
                {
                    // Only the keys, which are the record names, are returned; the record values
                    // are thrown away.
                    yield return kvp.Key;
                }
            }
        }

        static IVariantTable AccessTable(ClientChannel channel, PITableType table, PITableOperation operation, VariantTable vtInput)
        {
            const bool hasReadOperation = true;
            // The handle is disposed on every path, so any error has to be read from it before the
            // using block ends.
            using (OperationHandle handle = new OperationHandle(channel, (PIObjectType) table, hasReadOperation))
            {
                IVariantTable results;
                
                ServiceOperationFactory.Operations.AccessPIGTable(handle, table, operation, vtInput, out results);

                // The results are disposed before the error is rethrown, so a failed call never
                // hands a live native table to the caller.
                if (handle.Error != null)
                {
                    results.Dispose();
                    throw handle.Error;
                }

                return results;
            }
        }

        /// <summary>
        /// Creates a new record in the PIGTable from the transmitted member.
        /// </summary>
        /// <param name="channel">The channel to use for the creation.</param>
        /// <param name="item">The item to create.</param>
        /// <param name="table">The PITable number representing the table that we should edit.</param>
        /// <param name="toVariantTable">Converts an item to its variant table representation.</param>
        public static void Create(ClientChannel channel, T item, PITableType table, Func<T, VariantTable> toVariantTable)
        {
            using (VariantTable vtInput = toVariantTable(item))
            {
                // The returned table is only disposed; the call matters for its side effect and
                // for the exception it raises on failure.
                using (AccessTable(channel, table, PITableOperation.CreateRecord, vtInput))
                {
                }
            }
        }

        /// <summary>
        /// Updates a member of the PIGTable to be the transmitted member.  The updated values must belong to the same object Id
        /// as the member being updated.
        /// </summary>
        /// <param name="channel">The channel to use for the edit.</param>
        /// <param name="item">The item to replace the old one with.</param>
        /// <param name="table">The PITable number representing the table that we should edit.</param>
        /// <param name="toVariantTable">Converts an item to its variant table representation.</param>
        public static void Edit(ClientChannel channel, T item, PITableType table, Func<T, VariantTable> toVariantTable)
        {
            using (VariantTable vtInput = toVariantTable(item))
            {
                using (AccessTable(channel, table, PITableOperation.EditRecord, vtInput))
                {
                }
            }
        }

        /// <summary>
        /// Deletes a record from the table and the server.
        /// </summary>
        /// <param name="channel">The channel to use for the operation.</param>
        /// <param name="name">The name of the object to delete.</param>
        /// <param name="table">The table the object is in.</param>
        public static void Delete(ClientChannel channel, string name, PITableType table)
        {
            using (VariantTable vtInput = new VariantTable())
            {
                // Only the name is sent, so the record is identified by its name alone.
                vtInput.Add("DispRName", name);
                using (AccessTable(channel, table, PITableOperation.DeleteRecord, vtInput))
                {
                }
            }
        }

        /// <summary>
        /// Renames a record in the table.
        /// </summary>
        /// <param name="channel">The channel to use for the operation.</param>
        /// <param name="name">The name of the item we want to change.</param>
        /// <param name="newName">The new name of the item.</param>
        /// <param name="table">The table the object is in.</param>
        public static void Rename(ClientChannel channel, string name, string newName, PITableType table)
        {
            using (VariantTable vtInput = new VariantTable())
            {
                vtInput.Add("DispRName", name);
                vtInput.Add("DispNewRName", newName);
                using (AccessTable(channel, table, PITableOperation.RenameRecord, vtInput)) {
                }
            }
        }
    }
}
