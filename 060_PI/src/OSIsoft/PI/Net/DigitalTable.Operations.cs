/*
 * Reads, lists, renames, creates and replaces digital state sets through the server's state-set
 * operations. Every call opens an OperationHandle on the channel and runs one operation. It throws
 * the handle's error before touching the reply, and it disposes reply tables as soon as they are
 * read. Listing asks for names with IDs only, and GetDigitalTables then fills each set by a
 * separate LoadValues call. Writing sends the states as a table keyed by their zero-based index
 * and reads back the set's ID together with any states the server refused one by one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The server calls of <see cref="DigitalTable"/>. A state set travels as a table of its states
    /// keyed "0", "1", ...; asked for information only, the server answers each set's name with
    /// its ID.
    /// </summary>
    public partial class DigitalTable
    {
        /// <summary>
        /// Fetches this set's states by its own name and hands them to Marshal as a NameTable, so
        /// _name and _channel must already be set on the instance.
        /// </summary>
        private void LoadValues()
        {
            using (var handle = new OperationHandle(_channel, _errorHandler.Value))
            {
                // false asks for the full states rather than the name-to-ID summary, so the reply
                // entry for _name is the state table itself.
                ServiceOperationFactory.Operations.GetStateSets(handle, _name, false, out IVariantTableTable results);
                using (results)
                {
                    // The error is checked inside the using block, so the reply is still disposed
                    // when it throws.
                    if (handle.Error != null)
                    {
                        throw handle.Error;
                    }
                    IVariantTable states;
                    // When the handle has no error but the reply has no entry under the name, the
                    // set is reported as an invalid digital set.
                    if (!results.TryGetValue(_name, out states))
                    {
                        throw new PIInvalidObjectException(_name, PIObjectType.DigitalSet);
                    }
                    // The using blocks unwind in reverse, so the NameTable is disposed before the
                    // states it was built over; the cast requires the entry to be the concrete
                    // VariantTable.
                    using (states)
                    using (var table = new NameTable((VariantTable)states))
                    {
                        Marshal(table);
                    }
                }
            }
        }

        /// <summary>
        /// The sets whose names match the mask, with their IDs and without their states.
        /// </summary>
        private static IEnumerable<DigitalTable> GetDigitalTableNames(ClientChannel channel, string mask)
        {
            // The list is filled completely before it is returned, so the handle and reply are
            // already closed when the caller enumerates.
            var tables = new List<DigitalTable>();
            using (var handle = new OperationHandle(channel, _errorHandler.Value))
            {
                // true asks for information only, so each reply entry is a small table that maps
                // the set's name to its ID.
                ServiceOperationFactory.Operations.GetStateSets(handle, mask, true, out IVariantTableTable results);
                using (results)
                {
                    if (handle.Error != null)
                    {
                        throw handle.Error;
                    }
                    foreach (var set in results)
                    {
                        using (var info = set.Value)
                        {
                            // A set whose info table lacks its own name as a key is skipped; for
                            // example an entry "Modes" holding {"Modes": 12} yields a DigitalTable
                            // named Modes with ID 12.
                            if (info.TryGetValue(set.Key, out int id))
                            {
                                tables.Add(new DigitalTable(channel, set.Key, id));
                            }
                        }
                    }
                }
            }
            return tables;
        }

        /// <summary>
        /// The sets whose names match the mask, with their states loaded.
        /// </summary>
        private static IEnumerable<DigitalTable> GetDigitalTables(ClientChannel channel, string mask)
        {
            // ToList fixes the list of names before the loads start, and each LoadValues is one
            // more server call, so n matching sets cost n + 1 calls; one failing load throws and
            // no list is returned.
            var tables = GetDigitalTableNames(channel, mask).ToList();
            foreach (var table in tables)
            {
                table.LoadValues();
            }
            return tables;
        }

        /// <summary>
        /// Renames a set on the server and changes no local object; the operation takes the new
        /// name before the old one.
        /// </summary>
        private static void RenameTable(ClientChannel channel, string oldName, string newName)
        {
            using (var handle = new OperationHandle(channel, _errorHandler.Value))
            {
                ServiceOperationFactory.Operations.RenameStateSet(handle, newName, oldName);
                if (handle.Error != null)
                {
                    throw handle.Error;
                }
            }
        }

        /// <summary>
        /// Creates the set (add) or replaces its states. The states the server refused come back in
        /// errors (null when there are none); a set the server refused as a whole throws.
        /// </summary>
        private static DigitalTable AddOrReplaceTable(ClientChannel channel, string name, IList<string> states, bool add, out NameTable errors)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }
            // errors stays null unless at least one state comes back as a status.
            errors = null;
            using (var definitions = new VariantTableTable())
            using (var stateTable = new VariantTable())
            using (var handle = new OperationHandle(channel, _errorHandler.Value))
            {
                // States are keyed by position as invariant-culture text, so ["Off", "On"] becomes
                // {"0": "Off", "1": "On"}, and the keys stay plain digits whatever the thread
                // culture.
                for (int i = 0; i < states.Count; i++)
                {
                    stateTable.Add(i.ToString(System.Globalization.CultureInfo.InvariantCulture), states[i]);
                }
                definitions.Add(name, stateTable);
                // The request holds just this one set, and the reply is looked up by the same set
                // name below.
                ServiceOperationFactory.Operations.ChangeStateSets(handle, definitions, !add, out IVariantTableTable results);
                using (results)
                {
                    // An error whose status is only a warning is let through so the per-state
                    // results can still be read; any other error throws before the reply is read.
                    if (handle.Error != null && handle.Status.Type != PIStatusType.Warning)
                    {
                        throw handle.Error;
                    }
                    int? id = null;
                    IVariantTable result;
                    if (results.TryGetValue(name, out result))
                    {
                        using (result)
                        {
                            // A PIStatus value marks a refused state and goes into errors under
                            // its key with the status text; an entry whose key matches the set's
                            // name, ignoring case, carries the ID.
                            foreach (var entry in result)
                            {
                                if (entry.Value is PIStatus)
                                {
                                    errors = errors ?? new NameTable();
                                    errors.AddField(entry.Key, entry.Value.ToString());
                                }
                                else if (string.Equals(entry.Key, name, StringComparison.OrdinalIgnoreCase))
                                {
                                    // Convert.ToInt32 accepts any convertible form the reply holds
                                    // the ID in and throws if it cannot convert it.
                                    id = Convert.ToInt32(entry.Value);
                                }
                            }
                        }
                    }
                    // Without an ID the call failed as a whole: a pending warning is thrown if
                    // there is one, otherwise an invalid-object exception, so a reply holding only
                    // {"1": status} under a warning throws that warning.
                    if (id == null)
                    {
                        throw handle.Error ?? new PIInvalidObjectException(name, PIObjectType.DigitalSet);
                    }
                    return new DigitalTable(channel, name, id.Value);
                }
            }
        }
    }
}
