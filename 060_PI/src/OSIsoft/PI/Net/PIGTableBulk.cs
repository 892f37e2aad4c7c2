using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.PI.Net.ServiceOperations;
using OSIsoft.PI.Net.UnsafeNativeMethods;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// A class for openning Bulk versions of PIGTables from a ClientChannel and a 
    /// counter.
    /// </summary>
    /// <typeparam name="TItem">the type of element you're getting from the tables</typeparam>
    static class PIGTableBulk<TItem>
    {
        /// <summary>
        /// Converts the operation enum to a string for the vtFilter query
        /// </summary>
        /// <param name="filter">the filter to treat</param>
        /// <param name="table">the type of table being operated upon</param>
        /// <returns>a string that can be placed in a vtFilterQuery table</returns>
        private static string FilterEnumToString(BulkSearchFilter filter, PITableType table)
        {
            switch (filter.AttributeName)
            {
                case FilterField.Unknown:
                    // Unknown passes the caller's own attribute name straight through as the query
                    // key.
                    return filter.OverrideAttributeName;
                case FilterField.Name:
                    return "DispRName";
                case FilterField.Description:
                    // The description column name depends on the table: IdentityMapping and Trust
                    // use "Desc", all other tables use "Description".
                    switch (table)
                    {
                        // Mapping uses a simplified version of the description parameter
                        case PITableType.IdentityMapping:
                        case PITableType.Trust:
                            return "Desc";
                        default:
                            return "Description";
                    }
                case FilterField.Id:
                    return "DispRID";
                case FilterField.Identity:
                    // The identity column differs by table: "PIUser" for Trust, "PIIdent" for
                    // IdentityMapping, "Identity" for the rest.
                    switch (table)
                    {
                        case PITableType.Trust:
                            return "PIUser";
                        case PITableType.IdentityMapping:
                            return "PIIdent";
                        default:
                            return "Identity";
                    }
                case FilterField.PrincipalName:
                    return "PrincipalDisp";
                case FilterField.ApplicationName:
                    return "AppName";
                case FilterField.NetworkHost:
                    return "IPHost";
                case FilterField.IPAddress:
                    return "IPAddr";
                case FilterField.Flags:
                case FilterField.InvalidFlags:
                case FilterField.Type:
                case FilterField.Principal:
                case FilterField.Domain:
                case FilterField.Netmask:
                case FilterField.OSUser:
                case FilterField.Access:
                case FilterField.Group:
                case FilterField.Owner:
                case FilterField.Security:
                    // For these fields the enum member name is the same as the server's column
                    // name.
                    return filter.AttributeName.ToString();
                default:
                    // An unmapped value gives an empty key rather than an exception.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Obtains an item from the server.
        /// </summary>
        /// <param name="channel">The channel on which to get the item.</param>
        /// <param name="counter">The value that tells how far the client has already synchronized.</param>
        /// <param name="table">The table type containing the item.</param>
        /// <param name="parseVariantTable">The function that will parse the item we're getting.</param>
        /// <returns>The list of items parsed from the PIGTable.</returns>
        internal static IList<TItem> Get(ClientChannel channel, ref long counter, PITableType table, Func<string, IVariantTable, TItem> parseVariantTable)
        {
            List<TItem> res = new List<TItem>();

            // Replace contents of list.
            if (!Refresh(res, channel, ref counter, null, table, parseVariantTable)) return null;

            return res;
        }

        /// <summary>
        /// Obtains an item from the server.
        /// </summary>
        /// <param name="collection">the collection to write to</param>
        /// <param name="channel">The channel on which to get the item.</param>
        /// <param name="counter">The value that tells how far the client has already synchronized.</param>
        /// <param name="table">The table type containing the item.</param>
        /// <param name="filter">the filter object to treat</param>
        /// <param name="parseVariantTable">The function that will parse the item we're getting.</param>
        /// <returns>if the refresh existed properly</returns>
        internal static bool Refresh(IList<TItem> collection, ClientChannel channel, ref long counter, IEnumerable<BulkSearchFilter> filter, PITableType table, Func<string, IVariantTable, TItem> parseVariantTable)
        {
            //If counter is too far out of bounds, we don't know what to do.
            if (counter > uint.MaxValue && counter < 0)
                throw new ArgumentOutOfRangeException("counter", counter,
                    string.Format("{0} must be between {1} and {2}.", "counter", 0, uint.MaxValue));

            // This cast drops the high bits of a value above uint.MaxValue, so 4294967296 becomes
            // 0.
            uint locCount = (uint)counter;

            // Create the input table.
            VariantTable vtInput = new VariantTable {{ "ChangeCounter", locCount }};

            // Add the record filters, if any.
            using (VariantTable vtOptions = vtInput) {
                // A null filter sends no RecFilter entry, so the whole table is listed.
                if (filter != null) {
                    VariantTable vtTmp = new VariantTable();
                    foreach (BulkSearchFilter input in filter) {
                        vtTmp.AddPIGTFilterQuery(FilterEnumToString(input, table), input.Filter, input.ComparisonType);
                    }
                    vtOptions.Add("RecFilter", vtTmp);
                }

                // The handle uses the User object type whatever table is being read.
                using (OperationHandle handle = new OperationHandle(channel, PIObjectType.User, true)) {
                    IVariantTable res;

                    //Calls the shared ServiceOperation.
                    ServiceOperationFactory.Operations.AccessPIGTable(handle, table, PITableOperation.ListRecords, vtOptions,
                        out res);

                    try {
                        if (handle.Error != null) {
                            throw handle.Error;
                        }

                        //Retrieves a VariantTableTable from the response.  It has a lot of tables in it.
                        uint resultCount;
                        IntPtr pTableTable;
                        // A false result leaves the counter and the collection unchanged, so the
                        // caller's previous data stays in place.
                        if (!PIGTable.GetRecords(res.Pointer, out resultCount, out pTableTable)) {
                            return false;
                        }

                        // Store the counter reported with the records
                        counter = resultCount;

                        //Makes a VariantTable enumerator out of the VariantTableTable pointer.
                        using (VariantTableTable tableTable = new VariantTableTable(pTableTable, false)) {
                            // A new list made here is never visible to the caller, because the
                            // parameter is passed by value.
                            if (collection == null) {
                                collection = new List<TItem>();
                            } else {
                                // Clearing happens only after the server reply is parsed, so an
                                // error thrown earlier leaves the old contents in place.
                                collection.Clear();
                            }

                            //The IEnumerator object will then enumerate through the VariantTableTable.
                            //Parses the variant tables with our converter function.
                            foreach (KeyValuePair<string, IVariantTable> kvp in tableTable)
                            {
                                collection.Add(parseVariantTable(kvp.Key, kvp.Value));
                            }
                        }

                        return true;
                    } finally {
                        // The native result is freed on success, on failure and on a thrown error
                        // alike.
                        res.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Searches the table for the items matching the filters.
        /// </summary>
        internal static IList<TItem> Search(ClientChannel channel, ref long counter, IEnumerable<BulkSearchFilter> filter, PITableType table, Func<string, IVariantTable, TItem> parseVariantTable)
        {
            List<TItem> res = new List<TItem>();
            if (!Refresh(res, channel, ref counter, filter, table, parseVariantTable))
            {
                // Unlike Get, this returns an empty list rather than null when the server reports
                // no records.
                return new List<TItem>();
            }
            return res;
        }
    }
}
