/*
 * Builds OperationPackage objects, each describing one server call. Every static method creates a
 * package, either from an OperationName or from an OperationContext that the caller or the method
 * supplies. It then appends the pointers, wrapper handles and wrapper fields the call needs, and
 * returns the package without running it. No method dereferences a raw pointer argument: input and
 * result buffers are only handed over, so callers fill inputs beforehand and read results from the
 * same wrapper objects afterwards. The methods share no state and can be called in any order, but
 * within each one the sequence of AddArgument calls sets the argument order, which in several
 * methods differs from the parameter order.
 */
using System;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Net.Core;
using OSIsoft.PI.Resources;
using OSIsoft.PI.Resources.Native;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Declared abstract and holding only static methods, so it cannot be instantiated directly and
    /// is used through its type name. The unsafe modifier is what lets these methods accept raw
    /// pointers such as bool*, int*, UInt32* and sbyte* and pass them to AddArgument.
    /// </summary>
    internal unsafe abstract class OperationPackageFactory
    {
        /// <summary>
        /// Low-level access to dttable (for GetPoints Api Call)
        /// </summary>
        /// <param name="query">A Variant table of variant tables. Each varianttable in this table specifies a set
        /// of attributes that can be used to query for points on the server</param>
        /// <param name="attributes">A varianttable of tag attributes that are to be returned by the system</param>
        /// <param name="bookmark">If multiple rounds of querying of points are required in the form of repeated calls
        /// to GetPoints, a bookmark needs to be set before the first call and then application needs to reset
        /// the mBlockSize before subsequent calls. This bookmark needs to be deleted after the last call.</param>
        /// <param name="results">The search results that receive the points, the block size and the attribute selection.</param>
        /// <returns>An Operation Package</returns>
        public static OperationPackage GetPoints(VariantTableTable query, VariantTable attributes, Bookmark bookmark, StreamSearchResults results)
        {
            // The results object contributes three arguments (its AllAttributes selection, its
            // points array pointer and its block-size pointer) between the attribute table and the
            // bookmark. The package therefore holds six arguments with the bookmark last, even
            // though the bookmark comes before results in the parameter list.
            var package = new OperationPackage(OperationName.GetPoints);
            package.AddArgument(query.Pointer);                             // query
            package.AddArgument(attributes.Pointer);                       // attributes array
            package.AddArgument(results.AllAttributes);                           // AllAttributes
            package.AddArgument(results.Pointer);                                 // points array
            package.AddArgument(results.BlockSizePointer);                        // block size
            package.AddArgument(bookmark.Pointer);                          // bookmark

            return package;
        }

        /// <summary>
        /// Definitions then results, two tables of tables. CreatePoints2 below uses the same two
        /// arguments and adds a trailing checkonly pointer under its own operation name.
        /// </summary>
        public static OperationPackage CreatePoints(VariantTableTable pointDefinitions, VariantTableTable results)
        {
            var package = new OperationPackage(OperationName.CreatePoints);

            package.AddArgument(pointDefinitions.Pointer);
            package.AddArgument(results.Pointer);

            return package;
        }

        public static OperationPackage CreatePoints2(VariantTableTable pointDefinitions, VariantTableTable results, bool* checkonly)
        {
            // Apart from the CreatePoints2 operation name and the checkonly pointer appended
            // third, this matches CreatePoints exactly, so choose this overload only when that
            // flag has to travel with the request.
            var package = new OperationPackage(OperationName.CreatePoints2);

            package.AddArgument(pointDefinitions.Pointer);
            package.AddArgument(results.Pointer);
            package.AddArgument(checkonly);

            return package;
        }

        public static OperationPackage EditPoints(VariantTableTable pointDefinitions, VariantTableTable results)
        {
            // Same argument shape as CreatePoints, definitions first and results second; only the
            // EditPoints operation name tells the two requests apart.
            var package = new OperationPackage(OperationName.EditPoints);

            package.AddArgument(pointDefinitions.Pointer);
            package.AddArgument(results.Pointer);

            return package;
        }

        public static OperationPackage EditPoints2(VariantTableTable pointDefinitions, VariantTableTable results, bool* checkonly)
        {
            // Mirrors CreatePoints2 for editing: definitions, results, then the checkonly pointer,
            // under the EditPoints2 operation.
            OperationPackage package = new OperationPackage(OperationName.EditPoints2);

            package.AddArgument(pointDefinitions.Pointer);
            package.AddArgument(results.Pointer);
            package.AddArgument(checkonly);

            return package;
        }

        /// <summary>
        /// Sends Tags, and gets back results.
        /// </summary>
        public static OperationPackage DeletePoints(VariantTable tags, VariantTable results)
        {
            // The tag list goes first and the result table second; unlike the create and edit
            // methods, both are single VariantTable objects rather than tables of tables.
            var package = new OperationPackage(OperationName.DeletePoints);

            package.AddArgument(tags.Pointer);
            package.AddArgument(results.Pointer);

            return package;
        }

        /// <summary>
        /// Sends a mask and flags, and gets back results.
        /// </summary>
        public static OperationPackage GetPointAttributeSets(OperationName operation, PIString mask, int* flags, VariantTableTable results)
        {
            // The operation name comes from the caller instead of being fixed here, so this one
            // method serves any operation that takes a mask string, a flags pointer and a result
            // table in that order.
            var package = new OperationPackage(operation);

            package.AddArgument(mask.Pointer);      // Mask
            package.AddArgument(flags);             // FLags
            package.AddArgument(results.Pointer);   // results

            return package;

        }

        public static OperationPackage AccessPIGTable(PITableType* table, PITableOperation* operation, VariantTable input, VariantTable results)
        {
            // The table-type and table-operation pointers lead, followed by input and result
            // tables. Every table and action goes through the same PIGTAccess operation and
            // differs only in the two pointer values passed.
            var package = new OperationPackage(OperationName.PIGTAccess);

            package.AddArgument(table);
            package.AddArgument(operation);
            package.AddArgument(input.Pointer);
            package.AddArgument(results.Pointer);

            return package;
        }

        public static OperationPackage GetStateSets(PIString mask, VariantTableTable results, bool* infoOnly)
        {
            // Mask, result table, then the infoOnly flag. Here the flag trails the results, unlike
            // CreateOrEditStateSets, where the flag sits between the definitions and the results.
            var package = new OperationPackage(OperationName.GetStateSets);

            package.AddArgument(mask.Pointer);
            package.AddArgument(results.Pointer);
            package.AddArgument(infoOnly);

            return package;
        }

        public static OperationPackage CreateOrEditStateSets(VariantTableTable setDefinitions, bool* edit, VariantTableTable results)
        {
            // Creating and editing share the CreateStateSets operation name; the only difference
            // between the two uses is the value behind the edit pointer, which is placed second.
            var package = new OperationPackage(OperationName.CreateStateSets);

            package.AddArgument(setDefinitions.Pointer);
            package.AddArgument(edit);
            package.AddArgument(results.Pointer);

            return package;
        }

        public static OperationPackage DeleteStateSet(PIString setName)
        {
            // A single argument, the name of the set to delete.
            var package = new OperationPackage(OperationName.DeleteStateSet);

            package.AddArgument(setName.Pointer);

            return package;
        }

        public static OperationPackage RenameStateSet(PIString newSetName, PIString oldSetName)
        {
            // The new name is appended before the old one. This is the reverse of RenameUser and
            // RenameGroup, which put the existing name first, so keep each method's order when
            // editing them.
            var package = new OperationPackage(OperationName.RenameStateSet);

            package.AddArgument(newSetName.Pointer);
            package.AddArgument(oldSetName.Pointer);

            return package;
        }

        /// <summary>
        /// Low-level access to piregister2 (for PISubsystems.RegisterUser Api Call)
        /// </summary>
        /// <returns>An Operation Package</returns>
        public static OperationPackage RegisterUser(PIString userName, PIString userVersion, int* userID, Blob key, PIString message)
        {
            // Name, version, user ID pointer, key blob and message are appended in parameter
            // order. GetLicenseReport and UnregisterUser take the same int* userID and Blob key
            // pair as their first two arguments.
            var package = new OperationPackage(OperationName.RegisterUser);

            package.AddArgument(userName.Pointer);
            package.AddArgument(userVersion.Pointer);
            package.AddArgument(userID);
            package.AddArgument(key.Pointer);
            package.AddArgument(message.Pointer);

            return package;
        }

        public static OperationPackage GetLicenseReport(int* userID, Blob key, VariantTable specification, VariantTableTable report)
        {
            // The userID pointer and key lead, as in UnregisterUser, followed by the specification
            // table and then the report table that receives the output.
            var package = new OperationPackage(OperationName.GetLicenseReport);

            package.AddArgument(userID);
            package.AddArgument(key.Pointer);
            package.AddArgument(specification.Pointer);
            package.AddArgument(report.Pointer);

            return package;
        }

        public static OperationPackage UnregisterUser(int* userID, Blob key)
        {
            // Only the userID pointer and key blob are sent; this is the two-argument prefix
            // shared with GetLicenseReport.
            var package = new OperationPackage(OperationName.UnregisterUser);

            package.AddArgument(userID);
            package.AddArgument(key.Pointer);

            return package;
        }

        public static OperationPackage GetMessages(VariantTable query, Bookmark bookMark, int* blockCount, VariantTableTable results)
        {
            // The result table is appended second, before blockCount and the bookmark. The package
            // order is therefore query, results, block count, bookmark, although the parameter
            // list puts the bookmark second and results last.
            var package = new OperationPackage(OperationName.GetMessages);

            package.AddArgument(query.Pointer);
            package.AddArgument(results.Pointer);
            package.AddArgument(blockCount);
            package.AddArgument(bookMark.Pointer);

            return package;
        }

        public static OperationPackage AddSnapshots(Events events, Int32Array statuses)
        {
            // Events then the statuses array, two arguments in parameter order.
            var package = new OperationPackage(OperationName.AddSnapshots);

            package.AddArgument(events.Pointer);
            package.AddArgument(statuses.Pointer);

            return package;
        }

        public static OperationPackage ReplaceSpecificEvent(ReplaceSpecificEventPackage events , Int32Array statuses)
        {
            // The ReplaceSpecificEventPackage is spread into three arguments (its stream ID, its
            // mode and its events) followed by the statuses array, four arguments in all.
            var package = new OperationPackage(OperationName.ReplaceSpecificEvent);

            package.AddArgument(events.StreamId);
            package.AddArgument(events.Mode);
            package.AddArgument(events.Events);
            package.AddArgument(statuses.Pointer);

            return package;
        }

        public static OperationPackage BufferData(IntPtr bufferKey, Events events, BufferDataCallType* callType, VariantTable supportingParameters)
        {
            // ToPointer only reinterprets the IntPtr as a void* so the buffer key can be appended
            // like the other raw pointers; nothing is read from the address here.
            void* ptr = bufferKey.ToPointer();
            OperationPackage package = new OperationPackage(OperationName.BufferData);

            package.AddArgument(ptr);               //Buffer Key
            package.AddArgument(events.Pointer);    //Events
            package.AddArgument(callType);          //Call Type
            package.AddArgument(supportingParameters.Pointer); //Suppoting Parameters
            return package;
        }

        public static OperationPackage DatabaseQuery(VariantTableTable query, VariantTableTable result)
        {
            // Query table first, result table second, both tables of tables.
            var package = new OperationPackage(OperationName.QueryDatabase);

            package.AddArgument(query.Pointer);     // Query
            package.AddArgument(result.Pointer);    // Results

            return package;
        }

        public static OperationPackage AccessSystemDatabase(PITableAction* action, VariantTableTable input, VariantTableTable result)
        {
            // The action pointer leads, ahead of input and result tables; every action value goes
            // through the same AccessSystemDatabase operation.
            var package = new OperationPackage(OperationName.AccessSystemDatabase);

            package.AddArgument(action);            // Action
            package.AddArgument(input.Pointer);     // Input
            package.AddArgument(result.Pointer);    // Results

            return package;
        }
        
        /// <summary>
        /// Low-level access to pigq3 (for PISubsystems.SubsystemQuery2 Api Call) and (pigqu4-piguqidc) for PISubsystems.SubsystemQuery
        /// </summary>
        /// <param name="result">A Variant table that contains the requested status information of the subsystem </param>
        /// <returns>An Operation Package</returns>
        public static OperationPackage SubsystemQuery2(OperationContext context, VariantTable result)
        {
            // Built from the caller's OperationContext rather than an OperationName, so the target
            // is whatever that context names. The only argument is the result table, and
            // SubsystemQuery below does the same with a ValueTable.
            var package = new OperationPackage(context);

            package.AddArgument(result.Pointer);       // Results

            return package;
        }

        /// <summary>
        /// Low-level access to pigq3 (for PISubsystems.SubsystemQuery Api Call)
        /// </summary>
        /// <param name="result">A Variant table that contains the requested status information of the subsystem </param>
        /// <returns>An Operation Package</returns>
        public static OperationPackage SubsystemQuery(OperationContext context, ValueTable result)
        {
            // Identical to SubsystemQuery2 except that the single result argument comes from a
            // ValueTable instead of a VariantTable.
            var package = new OperationPackage(context);

            package.AddArgument(result.Pointer);       // Results

            return package;
        }
        
        public static OperationPackage GetSubsystemInfo(OperationContext context, SubsystemQueryOptions* options, VariantTableTable query, VariantTableTable result)
        {
            // Context-based like the subsystem queries. The options pointer precedes the query and
            // result tables, giving three arguments.
            OperationPackage package = new OperationPackage(context);

            package.AddArgument(options);
            package.AddArgument(query.Pointer);
            package.AddArgument(result.Pointer);

            return package;
        }

        public static OperationPackage GetSubsystemThreadInfo(OperationContext context, Int32* action, VariantTable dummy, VariantTable result)
        {
            // The action pointer comes first, then the dummy table, then results; the dummy table
            // still occupies the second position and has to be supplied.
            OperationPackage package = new OperationPackage(context);

            package.AddArgument(action);
            package.AddArgument(dummy.Pointer);
            package.AddArgument(result.Pointer);

            return package;
        }

        /// <summary>
        /// Low-level access to pigq3 (for PISubsystems.GetUpdateManagerStatistics Api Call)
        /// </summary>
        /// <param name="result">A Variant table that contains the requested status information of the subsystem </param>
        /// <returns>An Operation Package</returns>
        public static OperationPackage GetUpdateManagerStatistics(VariantTable query, VariantTable result)
        {
            // Query then results, under a fixed operation name rather than a caller-supplied
            // context.
            var package = new OperationPackage(OperationName.GetUpdateManagerStatistics);

            package.AddArgument(query.Pointer);       // Query
            package.AddArgument(result.Pointer);       // Results

            return package;
        }

        /// <param name="result">A Variant table that contains the requested time from the server</param>
        public static OperationPackage GetTime(OperationContext context, VariantTable query, VariantTable result)
        {
            // Context-based, with the query table placed before the result table.
            var package = new OperationPackage(context);

            package.AddArgument(query.Pointer);
            package.AddArgument(result.Pointer);

            return package;
        }

        public static OperationPackage GetArchiveFileList(Int32* archiveSet, PIstringArray archives, PITimestamp nextShiftTime, PIString targetArchive)
        {
            // This overload adds a leading archive-set pointer and selects
            // GetArchiveFileListArcSet. The overload below omits that pointer and uses
            // GetArchiveFileList, keeping the other three arguments in the same order.
            var package = new OperationPackage(OperationName.GetArchiveFileListArcSet);

            package.AddArgument(archiveSet);
            package.AddArgument(archives.Pointer);
            package.AddArgument(nextShiftTime.Pointer);
            package.AddArgument(targetArchive.Pointer);

            return package;
        }

        public static OperationPackage GetArchiveFileList(PIstringArray archives, PITimestamp nextShiftTime, PIString targetArchive)
        {
            // Archives array, next shift timestamp and target archive string: the same three
            // trailing arguments as the archive-set overload.
            var package = new OperationPackage(OperationName.GetArchiveFileList);

            package.AddArgument(archives.Pointer);
            package.AddArgument(nextShiftTime.Pointer);
            package.AddArgument(targetArchive.Pointer);

            return package;
        }
        
        public static OperationPackage GetArchiveHeader(Int32* fileId, VariantTable query, VariantTable result)
        {
            // The file ID pointer leads, followed by the query and result tables.
            var package = new OperationPackage(OperationName.GetArchiveHeader);

            package.AddArgument(fileId);
            package.AddArgument(query.Pointer);
            package.AddArgument(result.Pointer);

            return package;
        }

        public static OperationPackage UnregisterArchive(PIString archivePath, bool* deleteFile)
        {
            // Archive path first, deleteFile flag pointer second.
            var package = new OperationPackage(OperationName.UnregisterArchive);

            package.AddArgument(archivePath.Pointer);
            package.AddArgument(deleteFile);

            return package;
        }

        public static OperationPackage RegisterArchive(PIString archivePath, VariantTable archiveAttributes)
        {
            // This overload passes attributes as a table and uses RegisterArchive2. The next
            // overload passes a creation-options pointer plus start and end timestamps and uses
            // RegisterArchive.
            var package = new OperationPackage(OperationName.RegisterArchive2);

            package.AddArgument(archivePath.Pointer);
            package.AddArgument(archiveAttributes.Pointer);

            return package;
        }

        public static OperationPackage RegisterArchive(PIString archivePath, PIArchiveCreateOptions* flag, PITimestamp startTime, PITimestamp endTime)
        {

            // Path, options flag, then start and end timestamps, four arguments in parameter
            // order.
            var package = new OperationPackage(OperationName.RegisterArchive);

            package.AddArgument(archivePath.Pointer);
            package.AddArgument(flag);
            package.AddArgument(startTime.Pointer);
            package.AddArgument(endTime.Pointer);

            return package;
        }

        public static OperationPackage StartArchiveBackup(Int32* numberOfArchives, PIString archivePath)
        {
            // The count pointer is appended before the archive path.
            var package = new OperationPackage(OperationName.StartArchiveBackup);

            package.AddArgument(numberOfArchives);
            package.AddArgument(archivePath.Pointer);

            return package;
        }

        public static OperationPackage ArchiveReprocessing(VariantTable vIn, VariantTable vOut)
        {
            // The vIn table is added first and the vOut table second.
            var package = new OperationPackage(OperationName.ArchiveReprocessing);

            package.AddArgument(vIn.Pointer);
            package.AddArgument(vOut.Pointer);

            return package;
        }

        /// <summary>
        /// Request the User Mapping Table
        /// </summary>
        /// <param name="set">If true, Request the User Mapping Table, else Request the Group Mapping Table </param>
        /// <param name="result">The returned table (User or Group Mapping)</param>
        public static OperationPackage DatabaseSecurityTableAccess(bool* set, VariantTableTable result)
        {
            // Builds its own OperationContext instead of taking one from the caller. The target
            // string comes from formatting PISubsystem.DBSecurity with PISubsystem.PIbasess as its
            // argument, and RPC.DBSecurity, the numbers 1 and 0 and OperationType.RpcQuery are
            // passed as given.
            var context = new OperationContext(
                string.Format(
                    PISubsystem.DBSecurity, 
                    PISubsystem.PIbasess), 
                    RPC.DBSecurity, 
                    1, 
                    0, 
                    OperationType.RpcQuery);

            // The set flag pointer precedes the result table in the package built on that context.
            var package = new OperationPackage(context);
            package.AddArgument(set);
            package.AddArgument(result.Pointer);

            return package;
        }
        
        /// <summary>
        /// Provides low-level access to pifbq_capabilities (for PISubsystems.ClusterCapailities Api Call)
        /// </summary>
        /// <returns>The Results of the operation</returns>        
        public static OperationPackage BufssCapabilities(VariantTable capabilities)
        {
            // The capabilities table is the only argument.
            var package = new OperationPackage(OperationName.BufssCapabilities);

            package.AddArgument(capabilities.Pointer);

            return package;
        }

        /// <summary>
        /// Provides low-level access to pifbq_config (for PISubsystems.ClusterConfiguration Api Call)
        /// </summary>
        public static OperationPackage BufssConfig(Int32* mode, VariantTable vIn, VariantTable vOut)
        {
            // The mode pointer leads, followed by the vIn and vOut tables.
            var package = new OperationPackage(OperationName.BufssConfig);

            package.AddArgument(mode);
            package.AddArgument(vIn.Pointer);
            package.AddArgument(vOut.Pointer);

            return package;
        }

        /// <summary>
        /// Provides low-level access to pifbq_get_stats (for PISubsystems.ClusterStatistics Api Call)
        /// </summary>
        public static OperationPackage GetBufssStats(VariantTable query, VariantTable results)
        {
            // Fixed BufssStatistics operation, with the query table before the results table.
            var package = new OperationPackage(OperationName.BufssStatistics);

            package.AddArgument(query.Pointer);
            package.AddArgument(results.Pointer);

            return package;
        }

        /// <summary>
        /// Provides low-level access to pifbq_heartbeat (for PISubsystems.SearchBufferSubsystems Api Call)
        /// </summary>
        public static OperationPackage BufferHeartBeat(Int32* processId, VariantTable supportParameters)
        {
            // Process ID pointer first, supportParameters table second.
            var package = new OperationPackage(OperationName.BufferHeartBeat);

            package.AddArgument(processId);
            package.AddArgument(supportParameters.Pointer);

            return package;
        }

        public static OperationPackage BufferedSource(PIVariant bufferID, PIString processName, UInt32* registerationID, VariantTable supportParameters)
        {
            // Registration and unregistration share the RegUnregBufferedSource operation. The
            // buffer ID variant, process name, registration ID pointer and support parameters
            // follow in parameter order.
            var package = new OperationPackage(OperationName.RegUnregBufferedSource);

            package.AddArgument(bufferID.Pointer);
            package.AddArgument(processName.Pointer);
            package.AddArgument(registerationID);
            package.AddArgument(supportParameters.Pointer);

            return package;
        }

        public static OperationPackage PostBufferedEvents(UInt32* registrationID, Events events, Int32Array statuses, VariantTable parameters, VariantTable results)
        {
            // The registration ID pointer leads, then events, statuses, parameters and results:
            // five arguments in parameter order.
            var package = new OperationPackage(OperationName.PostBufferedEvents);

            package.AddArgument(registrationID);
            package.AddArgument(events.Pointer);
            package.AddArgument(statuses.Pointer);
            package.AddArgument(parameters.Pointer);
            package.AddArgument(results.Pointer);

            return package;
        }

        /// <summary>
        /// Provides low-level access to pismreg_access_parameters2 (for PISubsystems.GetRegistryParameters Api Call)
        /// </summary>
        public static OperationPackage AccessRegistryParameters(PIAccessRegistryParametersMode* mode, VariantTableTable queryAndResults)
        {
            // The mode pointer precedes a single table that serves as both query and results, so
            // the caller's input rows and the returned values share one object.
            var package = new OperationPackage(OperationName.AccessRegistryParameters);

            package.AddArgument(mode);
            package.AddArgument(queryAndResults.Pointer);

            return package;
        }

        public static OperationPackage ListUser(PIString user, PIString description, PIstringArray groups, PIString context)
        {
            // Four arguments in parameter order. EditUser uses this same user, description,
            // groups, context layout, and AddUser inserts the password third.
            var package = new OperationPackage(OperationName.ListUser);

            package.AddArgument(user.Pointer);
            package.AddArgument(description.Pointer);
            package.AddArgument(groups.Pointer);
            package.AddArgument(context.Pointer);

            return package;
        }

        public static OperationPackage SearchUsers(PIString wildcard, PIstringArray users)
        {
            // The wildcard string comes first and the users array second; SearchGroups follows the
            // same two-argument pattern.
            var package = new OperationPackage(OperationName.SearchUser);

            package.AddArgument(wildcard.Pointer);
            package.AddArgument(users.Pointer);

            return package;
        }

        public static OperationPackage AddUser(PIString user, PIString description, PIString password, PIstringArray groups, PIString context)
        {
            // Same as the ListUser layout with the password inserted third, giving five arguments.
            var package = new OperationPackage(OperationName.AddUser);

            package.AddArgument(user.Pointer);
            package.AddArgument(description.Pointer);
            package.AddArgument(password.Pointer);
            package.AddArgument(groups.Pointer);
            package.AddArgument(context.Pointer);

            return package;
        }

        public static OperationPackage EditUser(PIString user, PIString description, PIstringArray groups, PIString context)
        {
            // Same four arguments as ListUser, under the EditUser operation.
            var package = new OperationPackage(OperationName.EditUser);

            package.AddArgument(user.Pointer);
            package.AddArgument(description.Pointer);
            package.AddArgument(groups.Pointer);
            package.AddArgument(context.Pointer);

            return package;
        }

        public static OperationPackage RenameUser(PIString existingUser, PIString newUser)
        {
            // Existing name first and new name second, the opposite of RenameStateSet.
            var package = new OperationPackage(OperationName.RenameUser);

            package.AddArgument(existingUser.Pointer);
            package.AddArgument(newUser.Pointer);

            return package;
        }

        public static OperationPackage ChangeUserPassword(PIString user, PIString existingPassword, PIString newPassword)
        {
            // Sent under the EditUserPassword operation name. The user, existing password and new
            // password are appended in that order.
            var package = new OperationPackage(OperationName.EditUserPassword);

            package.AddArgument(user.Pointer);
            package.AddArgument(existingPassword.Pointer);
            package.AddArgument(newPassword.Pointer);

            return package;
        }

        public static OperationPackage DeleteUser(PIString user)
        {
            // A single argument, the user name.
            var package = new OperationPackage(OperationName.DeleteUser);

            package.AddArgument(user.Pointer);

            return package;
        }

        public static OperationPackage ListGroup(PIString group, PIString description, PIstringArray users)
        {
            // Group name, description, then the users array.
            var package = new OperationPackage(OperationName.ListGroup);

            package.AddArgument(group.Pointer);
            package.AddArgument(description.Pointer);
            package.AddArgument(users.Pointer);

            return package;
        }

        public static OperationPackage SearchGroups(PIString wildcard, PIstringArray groups)
        {
            // Mirrors SearchUsers under the SearchGroup operation: wildcard, then the groups
            // array.
            OperationPackage p = new OperationPackage(OperationName.SearchGroup);

            p.AddArgument(wildcard.Pointer);
            p.AddArgument(groups.Pointer);

            return p;
        }

        public static OperationPackage AddGroup(PIString group, PIString description)
        {
            // AddGroup and EditGroup build identical argument lists, group then description, and
            // differ only in operation name.
            var p = new OperationPackage(OperationName.AddGroup);

            p.AddArgument(group.Pointer);
            p.AddArgument(description.Pointer);
            return p;
        }

        public static OperationPackage EditGroup(PIString group, PIString description)
        {
            var p = new OperationPackage(OperationName.EditGroup);

            p.AddArgument(group.Pointer);
            p.AddArgument(description.Pointer);
            return p;
        }

        public static OperationPackage RenameGroup(PIString existingGroup, PIString newGroup)
        {
            // Uses the EditGroupName operation, with the existing name before the new one as in
            // RenameUser.
            var package = new OperationPackage(OperationName.EditGroupName);

            package.AddArgument(existingGroup.Pointer);
            package.AddArgument(newGroup.Pointer);

            return package;
        }

        public static OperationPackage DeleteGroup(PIString group)
        {
            // A single argument, the group name.
            OperationPackage p = new OperationPackage(OperationName.DeleteGroup);

            p.AddArgument(group.Pointer);
            return p;
        }
        public static OperationPackage PointSourceTable(PITableAction* action, VariantTableTable query)
        {
            // The action pointer comes first, followed by a single table of tables.
            var package = new OperationPackage(OperationName.PointSourceTable);

            package.AddArgument(action);
            package.AddArgument(query.Pointer);

            return package;
        }
                

        public static OperationPackage BackupCommand(VariantTable parameters, VariantTable results)
        {
            // Parameters table first, results table second.
            var package = new OperationPackage(OperationName.BackupCommand);

            package.AddArgument(parameters.Pointer);
            package.AddArgument(results.Pointer);

            return package;
        }

        public static OperationPackage PointsCacheControl(Int32Array streams, UInt32* flag, PIvariantArray results)
        {
            // Streams array, flag pointer, then the results variant array.
            var package = new OperationPackage(OperationName.PointsCacheControl);
            package.AddArgument(streams.Pointer);
            package.AddArgument(flag);
            package.AddArgument(results.Pointer);
            return package;
        }

        /// <summary>
        /// Pack the least amount of data to just get the events.
        /// </summary>
        public static OperationPackage GetPointEvents(ReadEvents query)
        {
            // Six fields of the ReadEvents query are added: stream ID, max count, call mode, start
            // time, end time and the native event buffer. GetFilteredEvents appends Expression to
            // this same list, while GetPlotValues swaps call mode and max count.
            var package = new OperationPackage(OperationName.GetPointEvents);
            package.AddArgument(query.StreamID);
            package.AddArgument(query.MaxCount);
            package.AddArgument(query.CallMode);
            package.AddArgument(query.StartTime);
            package.AddArgument(query.EndTime);
            package.AddArgument(query.NativeEvents);

            return package;

        }

        public static OperationPackage GetFilteredEvents(ReadEvents query)
        {
            // Same first six arguments as GetPointEvents, with the filter expression appended as a
            // seventh.
            var package = new OperationPackage(OperationName.GetFilteredEvents);
            package.AddArgument(query.StreamID);
            package.AddArgument(query.MaxCount);
            package.AddArgument(query.CallMode);
            package.AddArgument(query.StartTime);
            package.AddArgument(query.EndTime);
            package.AddArgument(query.NativeEvents);
            package.AddArgument(query.Expression);

            return package;
        }

        public static OperationPackage GetPlotValues(ReadEvents query)
        {
            // Call mode is added before max count here, the reverse of GetPointEvents and
            // GetFilteredEvents. A shared builder for the three would have to keep this
            // difference.
            OperationPackage package = new OperationPackage(OperationName.GetPlotValues);
            package.AddArgument(query.StreamID);
            package.AddArgument(query.CallMode);
            package.AddArgument(query.MaxCount);
            package.AddArgument(query.StartTime);
            package.AddArgument(query.EndTime);
            package.AddArgument(query.NativeEvents);

            return package;
        }


        public static OperationPackage GetEndOfStreamEvents(OperationName operation, ReadEvents results)
        {
            // The operation name is supplied by the caller. The ReadEvents parameter, named
            // results, provides the stream ID list, native event buffer and status codes as the
            // three arguments.
            var package = new OperationPackage(operation);

            package.AddArgument(results.StreamIDList);
            package.AddArgument(results.NativeEvents);
            package.AddArgument(results.StatusCodes);

            return package;

        }
        
        public static OperationPackage GetPointsEvent(ReadEvents query)
        {
            // Uses the stream ID list rather than a single stream ID and only a start time,
            // followed by call mode, native events and status codes.
            var package = new OperationPackage(OperationName.GetPointsEvent);

            package.AddArgument(query.StreamIDList);
            package.AddArgument(query.StartTime);
            package.AddArgument(query.CallMode);
            package.AddArgument(query.NativeEvents);
            package.AddArgument(query.StatusCodes);

            return package;

        }



        public static OperationPackage GetArchiveSummaries(Summaries query)
        {
            // Seven fields of the Summaries query, in this order: stream ID, times, intervals,
            // reverse, type, calculation, results.
            var package = new OperationPackage(OperationName.GetArchiveSummaries);
            package.AddArgument(query.StreamID);
            package.AddArgument(query.Times);
            package.AddArgument(query.Intervals);
            package.AddArgument(query.Reverse);
            package.AddArgument(query.Type);
            package.AddArgument(query.Calculation);
            package.AddArgument(query.Results);

            return package;

        }

        public static OperationPackage GetFilteredSummaries(Summaries query)
        {
            // Extends the GetArchiveSummaries list by inserting expression, mode, sample times and
            // sample intervals before Results. Results stays last, as the eleventh argument.
            var package = new OperationPackage(OperationName.GetFilteredSummaries);
            package.AddArgument(query.StreamID);
            package.AddArgument(query.Times);
            package.AddArgument(query.Intervals);
            package.AddArgument(query.Reverse);
            package.AddArgument(query.Type);
            package.AddArgument(query.Calculation);
            package.AddArgument(query.Expression);
            package.AddArgument(query.Mode);
            package.AddArgument(query.SampleTimes);
            package.AddArgument(query.SampleIntervals);
            package.AddArgument(query.Results);

            return package;
        }

        public static OperationPackage GetSnapshotEvent(ReadEvents query)
        {
            // Only the stream ID and FirstEvent are sent; GetPointEvent below adds the call mode
            // as a third argument.
            var package = new OperationPackage(OperationName.GetSnapshotEvent);
            package.AddArgument(query.StreamID);
            package.AddArgument(query.FirstEvent);

            return package;
        }

        public static OperationPackage GetPointEvent(ReadEvents query)
        {
            // Stream ID, FirstEvent, then call mode, the same prefix as GetSnapshotEvent under a
            // different operation.
            var package = new OperationPackage(OperationName.GetPointEvent);

            package.AddArgument(query.StreamID);
            package.AddArgument(query.FirstEvent);
            package.AddArgument(query.CallMode);

            return package;
        }

        public static OperationPackage GetAnnotations(Annotations annotations)
        {
            // The annotations object supplies its events first and its statuses second.
            var package = new OperationPackage(OperationName.GetAnnotations);

            package.AddArgument(annotations.Events);
            package.AddArgument(annotations.Statuses);

            return package;
        }

        public static OperationPackage GetExpressionCalculation(ReadEvents query)
        {
            // The same list as GetPointEvents without the stream ID, with the expression appended
            // last: max count, call mode, times, native events, expression.
            var package = new OperationPackage(OperationName.GetExpressionCalculation);

            package.AddArgument(query.MaxCount);
            package.AddArgument(query.CallMode);
            package.AddArgument(query.StartTime);
            package.AddArgument(query.EndTime);
            package.AddArgument(query.NativeEvents);
            package.AddArgument(query.Expression);

            return package;
        }

        public static OperationPackage GetExpressionTime(PITimestamp startTime, PITimestamp endTime, PIString expression, Int32 intervalCount, PIValue result, PIValue percentGood)
        {
            // The result PIValue is first written with intervalCount and then passed by pointer,
            // so one object carries the interval count and also provides the result slot. For
            // example, an intervalCount of 10 stores 10 in result before its pointer becomes the
            // fourth argument.
            result.SetValue(intervalCount);

            // The expression is added first, then the start and end times, result and percentGood.
            // This order differs from the parameter list, which starts with the times.
            var package = new OperationPackage(OperationName.GetExpressionTime);

            package.AddArgument(expression.Pointer);
            package.AddArgument(startTime.Pointer);
            package.AddArgument(endTime.Pointer);
            package.AddArgument(result.Pointer);
            package.AddArgument(percentGood.Pointer);

            return package;
        }

        public static OperationPackage GetExpressionSummaries(Summaries query)
        {
            // Same as GetFilteredSummaries without the stream ID: ten arguments, from times
            // through Results.
            var package = new OperationPackage(OperationName.GetExpressionSummaries);

            package.AddArgument(query.Times);
            package.AddArgument(query.Intervals);
            package.AddArgument(query.Reverse);
            package.AddArgument(query.Type);
            package.AddArgument(query.Calculation);
            package.AddArgument(query.Expression);
            package.AddArgument(query.Mode);
            package.AddArgument(query.SampleTimes);
            package.AddArgument(query.SampleIntervals);
            package.AddArgument(query.Results);

            return package;
        }

        /// <summary>
        /// Sends Timestamp, gets back titles and counters.
        /// </summary>
        public static OperationPackage GetEventStatistics(OperationName operation, PITimestamp timestamp, PIstringArray titles, UInt32Array counters, sbyte* flag)
        {

            // The operation name comes from the caller, followed by timestamp, titles, counters
            // and the sbyte flag pointer.
            var package = new OperationPackage(operation);



            package.AddArgument(timestamp.Pointer);
            package.AddArgument(titles.Pointer);
            package.AddArgument(counters.Pointer);
            package.AddArgument(flag);

            return package;

        }

        public static OperationPackage GetArchiveSetSnapshotStatistics(UInt16Array archiveSets, PITimestamp timeStamp, PIstringArray titles, UInt32Array counters, sbyte* flag)
        {
            // Adds the archive-set array in front of the four arguments used by
            // GetEventStatistics, under a fixed operation name.
            var package = new OperationPackage(OperationName.GetArchiveSetSnapshotStatistics);

            package.AddArgument(archiveSets.Pointer);
            package.AddArgument(timeStamp.Pointer);
            package.AddArgument(titles.Pointer);
            package.AddArgument(counters.Pointer);
            package.AddArgument(flag);

            return package;
        }

        /// <summary>
        /// Packs all of the parameters used to register a consumer using a Persist Flag, and a GUID as a package
        /// </summary>
        public static OperationPackage RegisterConsumer(PIString consumerName, UInt32* timeout, UInt16* persistFlag, PIVariant guid, UInt32* id)
        {
            // Maps to RegisterConsumerUID with five arguments: name, UInt32 timeout, persist flag,
            // GUID variant and id pointer. The three RegisterConsumer overloads differ in timeout
            // width and extra arguments, and each selects its own operation name.
            var package = new OperationPackage(OperationName.RegisterConsumerUID);

            package.AddArgument(consumerName.Pointer);
            package.AddArgument(timeout);
            package.AddArgument(persistFlag);
            package.AddArgument(guid.Pointer);
            package.AddArgument(id);


            return package;
        }

        public static OperationPackage RegisterConsumer(PIString consumerName, UInt16* timeout, UInt16* flags, UInt32* id)
        {
            // Maps to RegisterConsumer2 with a UInt16 timeout, and adds the flags pointer between
            // the timeout and the id.
            var package = new OperationPackage(OperationName.RegisterConsumer2);

            package.AddArgument(consumerName.Pointer);
            package.AddArgument(timeout);
            package.AddArgument(flags);
            package.AddArgument(id);

            return package;
        }

        public static OperationPackage RegisterConsumer(PIString consumerName, UInt16* timeout, UInt32* id)
        {
            // The smallest form, under RegisterConsumer: name, UInt16 timeout and id pointer.
            var package = new OperationPackage(OperationName.RegisterConsumer);
            package.AddArgument(consumerName.Pointer);
            package.AddArgument(timeout);
            package.AddArgument(id);
            return package;
        }

        /// <summary>
        /// Packs the parameters to unregister a consumer.
        /// </summary>
        public static OperationPackage UnregisterConsumer(PIString consumerName, UInt16* persistFlag, PIVariant guid)
        {
            // Under UnregisterConsumerUID the package holds the name, persist flag and GUID. There
            // is no timeout or id, unlike the UID registration it pairs with by name.
            var package = new OperationPackage(OperationName.UnregisterConsumerUID);

            package.AddArgument(consumerName.Pointer);
            package.AddArgument(persistFlag);
            package.AddArgument(guid.Pointer);

            return package;

        }

        /// <summary>
        /// Pack the unregister consumer function with parameters.
        /// </summary>
        public static OperationPackage UnregisterConsumer(UInt16* type, UInt16* persist, UInt32* id)
        {
            // Type, persist flag and id pointer, under UnregisterConsumer2.
            var package = new OperationPackage(OperationName.UnregisterConsumer2);
            package.AddArgument(type);
            package.AddArgument(persist);
            package.AddArgument(id);
            return package;
        }

        /// <summary>
        /// Pack the Unregister consumer without persist flag or guid, but WITH consumer ID.
        /// </summary>
        public static OperationPackage UnregisterConsumer(UInt16* type, UInt32* id)
        {
            // Type and id pointer only, under UnregisterConsumer.
            var package = new OperationPackage(OperationName.UnregisterConsumer);

            package.AddArgument(type);
            package.AddArgument(id);

            return package;
        }

        /// <summary>
        /// Pack the Update Signup Function with a single qualifier and database flag.
        /// </summary>
        public static OperationPackage UpdateSignup(UpdateProducerInfo producer, UInt32* consumerID, Int32* qualifier, Int32* databaseFlag, UInt16* flag)
        {
            // The producer name from GetName leads this package and every update-related package
            // below it except GetConsumerSignups. This overload takes single qualifier and
            // database-flag pointers and uses RequestUpdate.
            var package = new OperationPackage(OperationName.RequestUpdate);
            package.AddArgument(producer.GetName());
            package.AddArgument(consumerID);
            package.AddArgument(qualifier);
            package.AddArgument(databaseFlag);
            package.AddArgument(flag);

            return package;
        }

        /// <summary>
        /// Pack the Update Signup Function 
        /// </summary>
        public static OperationPackage UpdateSignup(UpdateProducerInfo producer, UInt32* consumerID, Int32Array qualifier, Int32Array databaseFlags, UInt16* flag)
        {
            // Array versions of qualifier and database flags under RequestUpdates, with the flag
            // pointer still last.
            var package = new OperationPackage(OperationName.RequestUpdates);


            package.AddArgument(producer.GetName());
            package.AddArgument(consumerID);
            package.AddArgument(qualifier.Pointer);
            package.AddArgument(databaseFlags.Pointer);
            package.AddArgument(flag);

            return package;

        }

        public static OperationPackage UpdateSignup(UpdateProducerInfo producer, UInt32* consumerID, Int32Array qualifier, Int32Array databaseFlags, Int32Array errors, UInt16* flag)
        {
            // Adds an errors array between the database flags and the trailing flag pointer, under
            // RequestUpdates2.
            var package = new OperationPackage(OperationName.RequestUpdates2);

            package.AddArgument(producer.GetName());
            package.AddArgument(consumerID);
            package.AddArgument(qualifier.Pointer);
            package.AddArgument(databaseFlags.Pointer);
            package.AddArgument(errors.Pointer);
            package.AddArgument(flag);

            return package;

        }

        /// <summary>
        /// The full three array update signup.
        /// </summary>
        public static OperationPackage UpdateSignup(UpdateProducerInfo producer, UInt32* consumerID, Int32Array qualifier, Int32Array databaseFlags, VariantTable options, Int32Array errors, BlobArray data)
        {
            // After the database flags, the package takes errors, data and then options, while the
            // parameters list options before errors. RequestUpdates3 carries no flag pointer.
            var package = new OperationPackage(OperationName.RequestUpdates3);

            package.AddArgument(producer.GetName());
            package.AddArgument(consumerID);
            package.AddArgument(qualifier.Pointer);
            package.AddArgument(databaseFlags.Pointer);
            package.AddArgument(errors.Pointer);
            package.AddArgument(data.Pointer);
            package.AddArgument(options.Pointer);

            return package;
        }


        public static OperationPackage GetConsumerSignups(PIString consumerName, PIVariant guid, UpdateProducerInfo producer, Int32Array qualifiers, Int32Array databaseFlags)
        {
            // Consumer name and GUID come before the producer name here, so the producer name is
            // third rather than first, followed by the qualifiers and database flags arrays.
            var package = new OperationPackage(OperationName.GetConsumerSignups);

            package.AddArgument(consumerName.Pointer);
            package.AddArgument(guid.Pointer);
            package.AddArgument(producer.GetName());
            package.AddArgument(qualifiers.Pointer);
            package.AddArgument(databaseFlags.Pointer);

            return package;
        }

        public static OperationPackage GetUpdates(UpdateProducerInfo producer, UpdateCollection updates)
        {
            // The producer name is followed by six UpdateCollection fields: consumer ID, clear,
            // max count, primary IDs, secondary IDs and data.
            var package = new OperationPackage(OperationName.GetUpdates);

            package.AddArgument(producer.GetName());
            package.AddArgument(updates.ConsumerID);
            package.AddArgument(updates.Clear);
            package.AddArgument(updates.MaxCount);

            package.AddArgument(updates.PrimaryIDs);
            package.AddArgument(updates.SecondaryIDs);
            package.AddArgument(updates.Data);

            return package;
        }


        public static OperationPackage GetUpdates2(UpdateProducerInfo producer, UpdateCollection updates)
        {
            // The same seven arguments as GetUpdates, plus MaxRemove as the eighth.
            var package = new OperationPackage(OperationName.GetUpdates2);

            package.AddArgument(producer.GetName());
            package.AddArgument(updates.ConsumerID);
            package.AddArgument(updates.Clear);
            package.AddArgument(updates.MaxCount);

            package.AddArgument(updates.PrimaryIDs);
            package.AddArgument(updates.SecondaryIDs);
            package.AddArgument(updates.Data);
            package.AddArgument(updates.MaxRemove);

            return package;
        }

        public static OperationPackage GetData(UpdateProducerInfo producer, UpdateCollection updates, Int32* qualifier, Int32* databaseFlag)
        {
            // The qualifier and database-flag pointers are inserted after the consumer ID. Clear,
            // max count and data follow, with no primary or secondary ID arrays.
            var package = new OperationPackage(OperationName.GetData);

            package.AddArgument(producer.GetName());
            package.AddArgument(updates.ConsumerID);
            package.AddArgument(qualifier);
            package.AddArgument(databaseFlag);
            package.AddArgument(updates.Clear);
            package.AddArgument(updates.MaxCount);
            package.AddArgument(updates.Data);

            return package;
        }

        public static OperationPackage CancelUpdates(UpdateProducerInfo producer, UInt32* consumerID, Int32Array qualifier, Int32Array databaseFlags)
        {
            // Array form under CancelUpdates; CancelUpdate below is the single-pointer form with
            // the same four-argument order.
            var package = new OperationPackage(OperationName.CancelUpdates);

            package.AddArgument(producer.GetName());
            package.AddArgument(consumerID);
            package.AddArgument(qualifier.Pointer);
            package.AddArgument(databaseFlags.Pointer);

            return package;
        }


        public static OperationPackage CancelUpdate(UpdateProducerInfo producer, UInt32* consumerID, Int32* qualifier, Int32* databaseFlag)
        {
            // Producer name, consumer ID, then single qualifier and database-flag pointers.
            var package = new OperationPackage(OperationName.CancelUpdate);

            package.AddArgument(producer.GetName());
            package.AddArgument(consumerID);
            package.AddArgument(qualifier);
            package.AddArgument(databaseFlag);

            return package;
        }


        public static OperationPackage GetArcBulkQuery(Int32Array streamIDs, VariantTable functionArgs, VariantTable chunkArgs, BulkArchiveQueryResults query)
        {
            // The five result arrays are turned into raw pointers before the package is created.
            // GetArcBulkQueryChunk fetches the same five in the same order, so both packages end
            // with errors, status codes, times, event counts and original times.
            void* golly = query.Results.Errors.GetPointer();
            void* aMST = query.Results.StatusCodes.GetPointer();
            void* aMT = query.Results.Times.GetPointer();
            void* pth = query.Results.EventCounts.GetPointer();
            void* ptr = query.Results.OriginalTimes.GetPointer();

            // Stream IDs, start times, end times, function args and chunk args come first, then
            // the five result pointers: ten arguments.
            OperationPackage package = new OperationPackage(OperationName.GetArcBulkQuery);

            package.AddArgument(streamIDs.Pointer);
            package.AddArgument(query.StartTimes);
            package.AddArgument(query.EndTimes);
            package.AddArgument(functionArgs.Pointer);
            package.AddArgument(chunkArgs.Pointer);
            package.AddArgument(golly);
            package.AddArgument(aMST);
            package.AddArgument(aMT);
            package.AddArgument(pth);
            package.AddArgument(ptr);
            
            return package;        
        }

        /// <summary>
        /// Request the Chunk of BulkArchiveQuery
        /// </summary>
        public static OperationPackage GetArcBulkQueryChunk(VariantTable chunkArgs, BulkArchiveQueryResults query)
        {
            // The same five result pointers as GetArcBulkQuery, taken from the same query.Results
            // object.
            void* golly = query.Results.Errors.GetPointer();
            void* aMST = query.Results.StatusCodes.GetPointer();
            void* aMT = query.Results.Times.GetPointer();
            void* pth = query.Results.EventCounts.GetPointer();
            void* ptr = query.Results.OriginalTimes.GetPointer();

            // Only the chunk args table precedes the five result pointers, giving six arguments.
            OperationPackage package = new OperationPackage(OperationName.GetArcBulkQueryChunk);

            package.AddArgument(chunkArgs.Pointer);
            package.AddArgument(golly);
            package.AddArgument(aMST);
            package.AddArgument(aMT);
            package.AddArgument(pth);
            package.AddArgument(ptr);

            return package;
        }

        public static OperationPackage HealthIncidentQuery(VariantTable query, VariantTable result)
        {
            // Query table first, result table second.
            var package = new OperationPackage(OperationName.HealthIncidentQuery);

            package.AddArgument(query.Pointer);
            package.AddArgument(result.Pointer);

            return package;

        }


    }
}
