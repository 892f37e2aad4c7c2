using OSIsoft.PI.Configuration;
using OSIsoft.PI.Net.ServiceOperations;
using OSIsoft.PI.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Manages PI archives.
    /// </summary>
    public static class PIArchive
    {
        /// <summary>
        /// Opens one operation handle per call. On success the caller owns the returned table and
        /// must dispose it. On error the table is disposed here before the handle's error is
        /// rethrown, so the caller never receives it.
        /// </summary>
        private static IVariantTable GetArchiveHeader(ClientChannel clientChannel, int archiveId, VariantTable query)
        {
            IVariantTable result;

            using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            {
                ServiceOperationFactory.Operations.GetArchiveHeader(operationHandle, archiveId, query, out result);
                if (operationHandle.Error != null)
                {
                    // The result table is released here because the throw below means no caller
                    // will ever dispose it.
                    result.Dispose();
                    throw operationHandle.Error;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets information on all archives.
        /// </summary>
        /// <param name="clientChannel">The channel.</param>
        /// <returns></returns>
        public static PIArchiveInfo GetArchiveInfo(ClientChannel clientChannel)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            System.Version requiredVersion;
            if (!clientChannel.ServerVersion.SupportMultipleArchiveRetrieval(out requiredVersion))
            {
                throw new PIVersionNotSupportedException("Multiple archive retrieval is not supported", requiredVersion);
            }

            // arrange the header arguments
            using (VariantTable query = new VariantTable())
            {
                // Same query as the set-specific overload, except that ArcSetNo is fixed at 0.
                query.Add(PIConstants.ArchiveFileInfo.Indent, 0);
                query.Add(PIConstants.ArchiveFileInfo.PctUsage, new VariantTable());
                query.Add(PIConstants.ArchiveFileInfo.Flags, 131073u);
                query.Add(PIConstants.ArchiveFileInfo.MaxFiles, 0);
                query.Add(PIConstants.ArchiveFileInfo.ArcSetNo, 0);
                // Archive id 0 is passed for the set-wide query. Which archives are returned is
                // governed by the query table instead.
                using (IVariantTable table = GetArchiveHeader(clientChannel, 0, query))
                {
                    return PIArchiveInfo.Parse(clientChannel, table);
                }
            }
        }

        /// <summary>
        /// Gets the archive information for a specific archive set.
        /// </summary>
        /// <param name="clientChannel">The channel.</param>
        /// <param name="archiveSet">The archive set to return data for.</param>
        /// <returns>A <see cref="PIArchiveInfo"/> containing information about a specific archive set.</returns>
        public static PIArchiveInfo GetArchiveInfo(ClientChannel clientChannel, uint archiveSet)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            System.Version requiredVersion;
            if (!clientChannel.ServerVersion.SupportArchiveSets(out requiredVersion))
            {
                throw new PIVersionNotSupportedException("Archive retrieval by set is not supported", requiredVersion);
            }

            // arrange the header arguments
            using (VariantTable query = new VariantTable())
            {
                query.Add(PIConstants.ArchiveFileInfo.Indent, 0);
                query.Add(PIConstants.ArchiveFileInfo.PctUsage, new VariantTable());
                query.Add(PIConstants.ArchiveFileInfo.Flags, 131073u);
                query.Add(PIConstants.ArchiveFileInfo.MaxFiles, 0);
                // The only difference from the parameterless-set overload is the ArcSetNo value.
                query.Add(PIConstants.ArchiveFileInfo.ArcSetNo, archiveSet);
                using (IVariantTable table = GetArchiveHeader(clientChannel, 0, query))
                {
                    return PIArchiveInfo.Parse(clientChannel, table);
                }
            }
        }

        /// <summary>
        /// Gets information on the primary archive.
        /// </summary>
        /// <param name="clientChannel">The channel.</param>
        /// <returns></returns>
        public static PIArchiveInfo GetPrimaryArchiveInfo(ClientChannel clientChannel)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            System.Version requiredVersion;
            if (!clientChannel.ServerVersion.SupportMultipleArchiveRetrieval(out requiredVersion))
            {
                throw new PIVersionNotSupportedException("Multiple archive retrieval is not supported", requiredVersion);
            }

            // arrange the header arguments
            using (VariantTable query = new VariantTable())
            {
                query.Add(PIConstants.ArchiveFileInfo.Indent, 0);
                query.Add(PIConstants.ArchiveFileInfo.PctUsage, new VariantTable());
                query.Add(PIConstants.ArchiveFileInfo.Flags, 131073u);
                // Identical to GetArchiveInfo(clientChannel) except that MaxFiles is 1 instead of
                // 0.
                query.Add(PIConstants.ArchiveFileInfo.MaxFiles, 1);
                query.Add(PIConstants.ArchiveFileInfo.ArcSetNo, 0);
                using (IVariantTable table = GetArchiveHeader(clientChannel, 0, query))
                {
                    return PIArchiveInfo.Parse(clientChannel, table);
                }
            }
        }

        /// <summary>
        /// Gets information about a specific archive.
        /// </summary>
        /// <param name="clientChannel">The channel object.</param>
        /// <param name="archiveId">The archive identifier.</param>
        /// <returns></returns>
        public static PIArchiveFileInfo GetArchiveFileInfo(ClientChannel clientChannel, int archiveId)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            System.Version requiredVersion;
            if (!clientChannel.ServerVersion.SupportMultipleArchiveRetrieval(out requiredVersion))
            {
                throw new PIVersionNotSupportedException("Archive retrieval by index is not supported", requiredVersion);
            }

            using (VariantTable query = new VariantTable())
            {
                query.Add(PIConstants.ArchiveFileInfo.Indent, 0);
                query.Add(PIConstants.ArchiveFileInfo.PctUsage, new VariantTable());
                // Flags is 1u here, not the 131073u used by the GetArchiveInfo queries, and the
                // archive id is passed to GetArchiveHeader.
                query.Add(PIConstants.ArchiveFileInfo.Flags, 1u);
                query.Add(PIConstants.ArchiveFileInfo.MaxFiles, 0);
                query.Add(PIConstants.ArchiveFileInfo.ArcSetNo, 0);
                using (IVariantTable table = GetArchiveHeader(clientChannel, archiveId, query))
                {
                    // The archive id is passed to Parse as well, because the returned table
                    // describes only that one archive.
                    return PIArchiveFileInfo.Parse(clientChannel, table, archiveId);
                }
            }
        }

        /// <summary>
        /// Gets the archive information for a specific archive set.
        /// </summary>
        /// <param name="clientChannel">The channel object.</param>
        /// <param name="archiveSet">The archive set number.</param>
        /// <param name="archiveId">The archive identifier.</param>
        /// <returns>A <see cref="PIArchiveFileInfo"/> containing information about a specific archive.</returns>
        public static PIArchiveFileInfo GetArchiveFileInfo(ClientChannel clientChannel, uint archiveSet, int archiveId)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            System.Version requiredVersion;
            // This overload needs set support, not just multiple-archive retrieval, because it
            // sends ArcSetNo.
            if (!clientChannel.ServerVersion.SupportArchiveSets(out requiredVersion))
            {
                throw new PIVersionNotSupportedException("Archive retrieval by set is not supported", requiredVersion);
            }

            using (VariantTable query = new VariantTable())
            {
                query.Add(PIConstants.ArchiveFileInfo.Indent, 0);
                query.Add(PIConstants.ArchiveFileInfo.PctUsage, new VariantTable());
                query.Add(PIConstants.ArchiveFileInfo.Flags, 1u);
                query.Add(PIConstants.ArchiveFileInfo.MaxFiles, 0);
                query.Add(PIConstants.ArchiveFileInfo.ArcSetNo, archiveSet);
                using (IVariantTable table = GetArchiveHeader(clientChannel, archiveId, query))
                {
                    return PIArchiveFileInfo.Parse(clientChannel, table, archiveId);
                }
            }
        }

        /// <summary>
        /// Get information for a specific archive file.
        /// </summary>
        /// <param name="path">The archive file path.</param>
        /// <param name="clientChannel">The channel object.</param>
        /// <returns></returns>
        public static PIArchiveFileInfo GetArchiveFileInfo(ClientChannel clientChannel, string path)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentException("path");
            }

            IVariantTableTable tableTable = null;
            IVariantTable table = null;

            try
            {
                // prepare the query table of table
                VariantTableTable query = new VariantTableTable();
                // The path is the key and the value is null; the server fills in the entry for
                // that key. The same path string is then used to look the entry up in the answer.
                query.Add(path, null);

                using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
                {
                    ServiceOperationFactory.Operations.GetSubsystemInfo(operationHandle, Subsystem.Archive, SubsystemQueryOptions.ArchiveHeader, query, out tableTable);
                    if (operationHandle.Error != null)
                    {
                        tableTable.Dispose();
                        throw operationHandle.Error;
                    }

                    // A missing key means the server returned no header for this path, which is
                    // reported as PIObjectNotFoundException.
                    if (!tableTable.TryGetValue(path, out table))
                    {
                        throw new PIObjectNotFoundException("Archive " + path + " not found.", PIObjectType.Archive);
                    }

                    // Both tables are released by the finally block, so Parse must copy whatever
                    // it keeps from the table.
                    return PIArchiveFileInfo.Parse(clientChannel, table);
                }
            }
            finally
            {
                if (tableTable != null)
                {
                    tableTable.Dispose();
                }

                if (table != null)
                {
                    table.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets the the registered archive names.
        /// </summary>
        /// <param name="clientChannel">The channel object.</param>
        /// <returns>A list of names of the archives.</returns>
        public static IReadOnlyList<string> GetArchiveNames(ClientChannel clientChannel)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            {
                IReadOnlyList<string> fileList;
                DateTime timeStamp;
                string deferStatus;
                // Only the file list is returned. The timestamp and defer status from the call are
                // discarded.
                ServiceOperationFactory.Operations.GetArchiveFileList(operationHandle, out fileList, out timeStamp, out deferStatus);
                if (operationHandle.Error != null)
                {
                    throw operationHandle.Error;
                }

                return fileList;
            }
        }

        /// <summary>
        /// Registers an existing archive to the server.
        /// </summary>
        /// <param name="clientChannel">The channel object.</param>
        /// <param name="archivePath">The archive path.</param>
        public static void Register(ClientChannel clientChannel, string archivePath)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            if (archivePath == null)
            {
                throw new ArgumentNullException("archivePath");
            }

            if (string.IsNullOrWhiteSpace(archivePath))
            {
                throw new ArgumentException(Localizable.PIArchive_Empty_archive_path, "archivePath");
            }

            using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            {
                // Registration carries no time range, so default DateTime values are sent for both
                // times.
                ServiceOperationFactory.Operations.RegisterArchive(operationHandle, archivePath, PIArchiveCreateOptions.Register, new DateTime(), new DateTime());
                if (operationHandle.Error != null)
                {
                    throw operationHandle.Error;
                }
            }
        }

        /// <summary>
        /// Creates a new archive, takes default archive size from pisystem.ini file
        /// </summary>
        /// <param name="clientChannel">The channel object.</param>
        /// <param name="archivePath">The archive path.</param>
        public static void Create(ClientChannel clientChannel, string archivePath)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            if (archivePath == null)
            {
                throw new ArgumentNullException("archivePath");
            }

            if (string.IsNullOrWhiteSpace(archivePath))
            {
                throw new ArgumentException(Localizable.PIArchive_Empty_archive_path, "archivePath");
            }

            using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            {
                // Plain creation with default times, leaving the size to the server's defaults.
                ServiceOperationFactory.Operations.RegisterArchive(operationHandle, archivePath, PIArchiveCreateOptions.Create, new DateTime(), new DateTime());
                if (operationHandle.Error != null)
                {
                    throw operationHandle.Error;
                }
            }
        }

        /// <summary>
        /// Creates a new archive, size specified in parameter
        /// </summary>
        /// <param name="clientChannel">The channel object.</param>
        /// <param name="archivePath">The archive path.</param>
        /// <param name="archiveSize">The archive size to create (in Kbytes)</param>
        public static void Create(ClientChannel clientChannel, string archivePath, uint archiveSize)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            if (archivePath == null)
            {
                throw new ArgumentNullException("archivePath");
            }

            if (string.IsNullOrWhiteSpace(archivePath))
            {
                throw new ArgumentException(Localizable.PIArchive_Empty_archive_path, "archivePath");
            }

            using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            {
                // The size travels inside the path argument after a '|'. For example, "data.arc"
                // with size 256 is sent as "data.arc|256".
                ServiceOperationFactory.Operations.RegisterArchive(operationHandle, string.Format("{0}|{1}", archivePath, archiveSize), PIArchiveCreateOptions.Create, new DateTime(), new DateTime());
                if (operationHandle.Error != null)
                {
                    throw operationHandle.Error;
                }
            }
        }

        /// <summary>
        /// Creates a new archive.
        /// </summary>
        /// <remarks>
        /// The new archive can overlap (see the PI Server documentation for an explanation of
        /// archive overlapping) an existing one to split the load of some PI tags between these
        /// archives.
        /// Use this overload if you want to create only one archive, and you don't need this
        /// archive to overlap an existing one.
        /// </remarks>
        /// <param name="clientChannel">The channel object.</param>
        /// <param name="archivePath">The archive path.</param>
        /// <param name="startTime">The archive start time.</param>
        /// <param name="endTime">The archive end time.</param>
        public static void Create(ClientChannel clientChannel, string archivePath, DateTime startTime, DateTime endTime)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            if (archivePath == null)
            {
                throw new ArgumentNullException("archivePath");
            }

            if (string.IsNullOrWhiteSpace(archivePath))
            {
                throw new ArgumentException(Localizable.PIArchive_Empty_archive_path, "archivePath");
            }

            // The start time must be at or after PIConstants.BeginningOfPiTime. An end time equal
            // to the start time passes the check below.
            if (startTime < PIConstants.BeginningOfPiTime)
            {
                throw new ArgumentOutOfRangeException("startTime", Localizable.PIArchive_Create_startTime_is_before_beginning_of_PI_time__1_Jan_1970_);
            }

            if (endTime < startTime)
            {
                throw new ArgumentException(Localizable.PIArchive_Create_endTime_is_before_start_time, "endTime");
            }

            using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            {
                ServiceOperationFactory.Operations.RegisterArchive(operationHandle, archivePath, PIArchiveCreateOptions.Create, startTime, endTime);
                if (operationHandle.Error != null)
                {
                    throw operationHandle.Error;
                }
            }
        }

        /// <summary>
        /// Creates a new archive with a given archive size.
        /// </summary>
        /// <remarks>
        /// The new archive can overlap (see the PI Server documentation for an explanation of
        /// archive overlapping) an existing one to split the load of some PI tags between these
        /// archives.
        /// Use this overload if you want to create only one archive, and you don't need this
        /// archive to overlap an existing one.
        /// </remarks>
        /// <param name="clientChannel">The channel object.</param>
        /// <param name="archivePath">The archive path.</param>
        /// <param name="startTime">The archive start time.</param>
        /// <param name="endTime">The archive end time.</param>
        /// <param name="archiveSize">The archive size, expressed as a number of blocks.</param>
        public static void Create(ClientChannel clientChannel, string archivePath, DateTime startTime, DateTime endTime, uint archiveSize)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            if (archivePath == null)
            {
                throw new ArgumentNullException("archivePath");
            }

            if (string.IsNullOrWhiteSpace(archivePath))
            {
                throw new ArgumentException(Localizable.PIArchive_Empty_archive_path, "archivePath");
            }

            if (startTime < PIConstants.BeginningOfPiTime)
            {
                throw new ArgumentOutOfRangeException("startTime", Localizable.PIArchive_Create_startTime_is_before_beginning_of_PI_time__1_Jan_1970_);
            }

            if (endTime < startTime)
            {
                throw new ArgumentException(Localizable.PIArchive_Create_endTime_is_before_start_time, "endTime");
            }

            using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            {
                // Same '|' encoding of the size as the other sized overloads, together with the
                // explicit time range.
                ServiceOperationFactory.Operations.RegisterArchive(operationHandle, string.Format("{0}|{1}", archivePath, archiveSize), PIArchiveCreateOptions.Create, startTime, endTime);
                if (operationHandle.Error != null)
                {
                    throw operationHandle.Error;
                }
            }
        }

        /// <summary>
        /// Creates a new archive in an archive set.
        /// </summary>
        /// <remarks>
        /// The new archive can overlap (see the PI Server documentation for an explanation of
        /// archive overlapping) an existing one to split the load of some PI tags between these
        /// archives.
        /// Use this overload if you want to create only one archive, and you don't need this
        /// archive to overlap an existing one.
        /// </remarks>
        /// <param name="clientChannel">The channel object.</param>
        /// <param name="archivePath">The archive path.</param>
        /// <param name="archiveSet">The archive set number.</param>
        /// <param name="startTime">The archive start time.</param>
        /// <param name="endTime">The archive end time.</param>
        public static void Create(ClientChannel clientChannel, string archivePath, uint archiveSet, DateTime startTime, DateTime endTime)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            if (archivePath == null)
            {
                throw new ArgumentNullException("archivePath");
            }

            if (string.IsNullOrWhiteSpace(archivePath))
            {
                throw new ArgumentException(Localizable.PIArchive_Empty_archive_path, "archivePath");
            }

            if (startTime < PIConstants.BeginningOfPiTime)
            {
                throw new ArgumentOutOfRangeException("startTime", Localizable.PIArchive_Create_startTime_is_before_beginning_of_PI_time__1_Jan_1970_);
            }

            if (endTime < startTime)
            {
                throw new ArgumentException(Localizable.PIArchive_Create_endTime_is_before_start_time, "endTime");
            }

            // pre-flight: does this version of PI Archive support archive sets?
            System.Version requiredVersion;
            // The set check runs after argument validation, so bad arguments are reported even on
            // servers without set support.
            if (!clientChannel.ServerVersion.SupportArchiveSets(out requiredVersion))
            {
                throw new PIVersionNotSupportedException("Archive sets not supported", requiredVersion);
            }

            using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            {
                using (VariantTable archiveArguments = new VariantTable())
                {
                    // Set-based creation sends its options in a VariantTable rather than in the
                    // enum-based RegisterArchive overload.
                    archiveArguments.Add(PIConstants.ArchiveFileInfo.CreateFlags, 1);
                    archiveArguments.Add(PIConstants.ArchiveFileInfo.StartTime, startTime);
                    archiveArguments.Add(PIConstants.ArchiveFileInfo.EndTime, endTime);
                    archiveArguments.Add(PIConstants.ArchiveFileInfo.ArcSetNo, archiveSet);
                    ServiceOperationFactory.Operations.RegisterArchive(operationHandle, archivePath, archiveArguments);
                    if (operationHandle.Error != null)
                    {
                        throw operationHandle.Error;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new archive in an archive set with a given size.
        /// </summary>
        /// <remarks>
        /// The new archive can overlap (see the PI Server documentation for an explanation of
        /// archive overlapping) an existing one to split the load of some PI tags between these
        /// archives.
        /// Use this overload if you want to create only one archive, and you don't need this
        /// archive to overlap an existing one.
        /// </remarks>
        /// <param name="clientChannel">The channel object.</param>
        /// <param name="archivePath">The archive path.</param>
        /// <param name="archiveSet">The archive set number.</param>
        /// <param name="startTime">The archive start time.</param>
        /// <param name="endTime">The archive end time.</param>
        /// <param name="archiveSize">The archive size, expressed in Kbytes.</param>
        public static void Create(ClientChannel clientChannel, string archivePath, uint archiveSet, DateTime startTime, DateTime endTime, uint archiveSize)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            if (archivePath == null)
            {
                throw new ArgumentNullException("archivePath");
            }

            if (string.IsNullOrWhiteSpace(archivePath))
            {
                throw new ArgumentException(Localizable.PIArchive_Empty_archive_path, "archivePath");
            }

            if (startTime < PIConstants.BeginningOfPiTime)
            {
                throw new ArgumentOutOfRangeException("startTime", Localizable.PIArchive_Create_startTime_is_before_beginning_of_PI_time__1_Jan_1970_);
            }

            if (endTime < startTime)
            {
                throw new ArgumentException(Localizable.PIArchive_Create_endTime_is_before_start_time, "endTime");
            }

            // pre-flight: does this version of PI Archive support archive sets?
            System.Version requiredVersion;
            if (!clientChannel.ServerVersion.SupportArchiveSets(out requiredVersion))
            {
                throw new PIVersionNotSupportedException("Archive sets not supported", requiredVersion);
            }

            using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            {
                using (VariantTable archiveArguments = new VariantTable())
                {
                    archiveArguments.Add(PIConstants.ArchiveFileInfo.CreateFlags, 1);
                    archiveArguments.Add(PIConstants.ArchiveFileInfo.StartTime, startTime);
                    archiveArguments.Add(PIConstants.ArchiveFileInfo.EndTime, endTime);
                    archiveArguments.Add(PIConstants.ArchiveFileInfo.ArcSetNo, archiveSet);
                    // The size is appended to the path with '|', as in the other sized overloads,
                    // while the set and times travel in the table.
                    ServiceOperationFactory.Operations.RegisterArchive(operationHandle, string.Format("{0}|{1}", archivePath, archiveSize), archiveArguments);
                    if (operationHandle.Error != null)
                    {
                        throw operationHandle.Error;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new primary archive.
        /// </summary>
        /// <remarks>
        /// This method will close the existing primary archive.
        /// </remarks>
        /// <param name="clientChannel">The channel object.</param>
        /// <param name="archivePath">The archive path.</param>
        /// <param name="startTime">The archive start point.</param>
        public static void CreatePrimary(ClientChannel clientChannel, string archivePath, DateTime startTime)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            if (archivePath == null)
            {
                throw new ArgumentNullException("archivePath");
            }

            if (string.IsNullOrWhiteSpace(archivePath))
            {
                throw new ArgumentException(Localizable.PIArchive_Empty_archive_path, "archivePath");
            }

            if (startTime < PIConstants.BeginningOfPiTime)
            {
                throw new ArgumentOutOfRangeException("startTime", Localizable.PIArchive_Create_startTime_is_before_beginning_of_PI_time__1_Jan_1970_);
            }

            using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            {
                using (VariantTable archiveArguments = new VariantTable())
                {
                    // CreateFlags is 5 here, not the 1 used by the archive-set Create overloads.
                    archiveArguments.Add(PIConstants.ArchiveFileInfo.CreateFlags, 5);
                    archiveArguments.Add(PIConstants.ArchiveFileInfo.StartTime, startTime);
                    // Only a start point exists for a primary archive, so the start time is sent
                    // as the end time too.
                    archiveArguments.Add(PIConstants.ArchiveFileInfo.EndTime, startTime);
                    // ArcSetNo is fixed at 0, so primary creation never targets another set.
                    archiveArguments.Add(PIConstants.ArchiveFileInfo.ArcSetNo, 0);
                    ServiceOperationFactory.Operations.RegisterArchive(operationHandle, archivePath, archiveArguments);
                    if (operationHandle.Error != null)
                    {
                        throw operationHandle.Error;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new primary archive with a given archive size.
        /// </summary>
        /// <remarks>
        /// This method will close the existing primary archive.
        /// </remarks>
        /// <param name="clientChannel">The channel object.</param>
        /// <param name="archivePath">The archive path.</param>
        /// <param name="startTime">The archive start time.</param>
        /// <param name="archiveSize">The archive size, expressed as a number of blocks.</param>
        public static void CreatePrimary(ClientChannel clientChannel, string archivePath, DateTime startTime, uint archiveSize)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            if (archivePath == null)
            {
                throw new ArgumentNullException("archivePath");
            }

            if (string.IsNullOrWhiteSpace(archivePath))
            {
                throw new ArgumentException(Localizable.PIArchive_Empty_archive_path, "archivePath");
            }

            if (startTime < PIConstants.BeginningOfPiTime)
            {
                throw new ArgumentOutOfRangeException("startTime", Localizable.PIArchive_Create_startTime_is_before_beginning_of_PI_time__1_Jan_1970_);
            }

            using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            {
                using (VariantTable archiveArguments = new VariantTable())
                {
                    archiveArguments.Add(PIConstants.ArchiveFileInfo.CreateFlags, 5);
                    archiveArguments.Add(PIConstants.ArchiveFileInfo.StartTime, startTime);
                    archiveArguments.Add(PIConstants.ArchiveFileInfo.EndTime, startTime);
                    archiveArguments.Add(PIConstants.ArchiveFileInfo.ArcSetNo, 0);
                    // Same as the other CreatePrimary overload, with the size appended to the path
                    // after '|'.
                    ServiceOperationFactory.Operations.RegisterArchive(operationHandle, string.Format("{0}|{1}", archivePath, archiveSize), archiveArguments);
                    if (operationHandle.Error != null)
                    {
                        throw operationHandle.Error;
                    }
                }
            }
        }

        /// <summary>
        /// Detach an archive from the PI server.
        /// </summary>
        /// <param name="archivePath">The archive file path.</param>
        /// <param name="clientChannel">The channel object.</param>
        public static void Unregister(ClientChannel clientChannel, string archivePath)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            if (archivePath == null)
            {
                throw new ArgumentNullException("archivePath");
            }

            if (string.IsNullOrWhiteSpace(archivePath))
            {
                throw new ArgumentException(Localizable.PIArchive_Empty_archive_path, "archivePath");
            }

            using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            {
                // Only the path identifies the archive to unregister; no set number is sent.
                ServiceOperationFactory.Operations.UnregisterArchive(operationHandle, archivePath);
                if (operationHandle.Error != null)
                {
                    throw operationHandle.Error;
                }
            }
        }

        /// <summary>
        /// Forces a switch to a new primary archive. The current primary archive is closed, and a new one opens.
        /// </summary>
        /// <param name="clientChannel">The channel object.</param>
        public static void ForceArchiveShift(ClientChannel clientChannel)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            {
                // Takes no arguments. Any failure comes back through the handle and is rethrown.
                ServiceOperationFactory.Operations.ForceArchiveShift(operationHandle);
                if (operationHandle.Error != null)
                {
                    throw operationHandle.Error;
                }
            }
        }

        /// <summary>
        /// Flushes all of the memory-cached data to the primary archive
        /// </summary>
        /// <param name="clientChannel">The channel object.</param>
        public static void FlushCache(ClientChannel clientChannel)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            // depending on the version, we call either archiveSetsFlush or startBackup/endBackup.
            System.Version requiredVersion;
            // Servers with archive set support flush through FlushArchiveSets. Older servers go
            // through a start-backup and end-backup pair instead.
            if (clientChannel.ServerVersion.SupportArchiveSets(out requiredVersion))
            {
                using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
                {
                    ServiceOperationFactory.Operations.FlushArchiveSets(operationHandle);
                    if (operationHandle.Error != null)
                    {
                        throw operationHandle.Error;
                    }

                    return;
                }
            }
            else
            {
                try
                {
                    using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
                    {
                        // The start call uses fixed arguments. The finally below issues
                        // EndArchiveBackup on a separate handle whether the start succeeds, fails
                        // or returns.
                        ServiceOperationFactory.Operations.StartArchiveBackup(operationHandle, -9999, string.Empty);
                        if (operationHandle.Error != null)
                        {
                            throw operationHandle.Error;
                        }

                        // so this works as expected the end backup must happen atomically
                        return;
                    }
                }
                finally
                {
                    // Runs after the return in the try block as well as after a thrown start
                    // error. The end call is always attempted once the start call has been made.
                    using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
                    {
                        ServiceOperationFactory.Operations.EndArchiveBackup(operationHandle);
                        if (operationHandle.Error != null)
                        {
                            throw operationHandle.Error;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Waits for the specified archive to be registered.
        /// </summary>
        /// <param name="clientChannel">The channel object.</param>
        /// <param name="name">The name.</param>
        public static void WaitForArchiveRegistration(ClientChannel clientChannel, string name)
        {
            // Defaults to archive set 0 and a one-minute timeout.
            WaitForArchiveRegistration(clientChannel, name, 0u, TimeSpan.FromMinutes(1));
        }

        /// <summary>
        /// Waits for the specified archive to be registered.
        /// </summary>
        /// <param name="clientChannel">The channel object.</param>
        /// <param name="name">The name.</param>
        /// <param name="archiveSet">The archive set number of the archive you which to wait for registration of.</param>
        public static void WaitForArchiveRegistration(ClientChannel clientChannel, string name, uint archiveSet)
        {
            // Same as above with a caller-chosen set and the one-minute default timeout.
            WaitForArchiveRegistration(clientChannel, name, archiveSet, TimeSpan.FromMinutes(1));
        }

        /// <summary>
        /// Waits for the specified archive to be registered.
        /// </summary>
        /// <param name="clientChannel">The channel object.</param>
        /// <param name="name">The name.</param>
        /// <param name="waitForRegistrationTimeOut">The time to wait for registration to complete.</param>
        public static void WaitForArchiveRegistration(ClientChannel clientChannel, string name, TimeSpan waitForRegistrationTimeOut)
        {
            // Set 0 with a caller-chosen timeout. Whether sets are queried still depends on what
            // the server supports.
            WaitForArchiveRegistration(clientChannel, name, 0u, waitForRegistrationTimeOut);
        }

        /// <summary>
        /// Waits for the specified archive to be registered.
        /// </summary>
        /// <param name="clientChannel">The channel object.</param>
        /// <param name="name">The name.</param>
        /// <param name="archiveSet">The archive set number of the archive you which to wait for registration of.</param>
        /// <param name="waitForRegistrationTimeOut">The time to wait for registration to complete.</param>
        public static void WaitForArchiveRegistration(ClientChannel clientChannel, string name, uint archiveSet, TimeSpan waitForRegistrationTimeOut)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException(Localizable.PIArchive_Empty_archive_path, "name");
            }

            // we need to check versioning here to ensure we can support this set call
            // if we can't support this call it will fail
            bool archiveSetSupported;
            System.Version requiredVersion;
            archiveSetSupported = clientChannel.ServerVersion.SupportArchiveSets(out requiredVersion);

            // The loop body always runs at least once, so even a zero timeout performs one lookup.
            // Lookups repeat about every 500 ms until the elapsed wall-clock time exceeds the
            // timeout.
            DateTime startTime = DateTime.Now;
            do
            {

                bool archiveFound;
                // The set-based query is used whenever a set is named or the server supports sets.
                // A nonzero set on a server without set support reaches
                // GetArchiveInfo(clientChannel, archiveSet), which throws
                // PIVersionNotSupportedException.
                if (archiveSet != 0u || archiveSetSupported)
                {
                    // The path comparison ignores case, so a name that differs from the registered
                    // path only in case still counts as found.
                    archiveFound = GetArchiveInfo(clientChannel, archiveSet).ArchiveFileInfo.Any(item => string.Equals(item.Path, name, StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    archiveFound = GetArchiveInfo(clientChannel).ArchiveFileInfo.Any(item => string.Equals(item.Path, name, StringComparison.OrdinalIgnoreCase));
                }

                if (archiveFound)
                {
                    return;
                }

                // The sleep comes before the elapsed-time check, so the last lookup can happen up
                // to about 500 ms before the timeout is detected.
                Thread.Sleep(500);
            } while (((DateTime.Now - startTime) <= waitForRegistrationTimeOut));

            // Raised as a plain Exception only after the whole timeout has passed without the
            // archive appearing.
            throw new Exception("Timeout reached while waiting for registration of archive " + name + " to complete."
                                + "  Check the PI Message log for more information.");
        }

        /// <summary>
        /// Put given archive files into the reprocess queue. The list can contain existing or non-existing files.
        /// Existing files whose registration state matches they request, will be reprocessed.
        /// Files already in the reprocess queue are ignored.
        /// </summary>
        /// <remarks>
        /// This function requires the archive files to be given in the reverse order.
        /// If no more file fits into the reprocess queue, rest of the list is ignored.
        /// </remarks>
        /// <param name="clientChannel">The channel object.</param>
        /// <param name="inputArchiveCollection">The list of archive files to reprocess.</param>
        /// <param name="registrationState">The archive registration state.</param>
        /// <exception cref="PIArchiveParameterException">Failed to add requested archive to the reprocess list. A specific reason will be
        /// placed in the inner exception.</exception>
        /// <exception cref="PIArchiveInternalException">Internal archive subsystem problem. See inner exception for possible details.</exception>
        public static void ReprocessArchives(
            ClientChannel clientChannel,
            ICollection<string> inputArchiveCollection,
            ReprocessArchiveRegistrationState registrationState = ReprocessArchiveRegistrationState.MaintainRegistration)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            // pre-flight Reprocess commands
            if (inputArchiveCollection == null)
            {
                throw new ArgumentNullException("inputArchiveCollection");
            }

            // An empty list is rejected before the version check, so it fails the same way on
            // every server.
            if (inputArchiveCollection.Count == 0)
            {
                throw new ArgumentException(Localizable.EmptyListException, "inputArchiveCollection");
            }

            System.Version requiredVersion;
            if (!clientChannel.ServerVersion.SupportArchiveReprocess(out requiredVersion))
            {
                throw new PIVersionNotSupportedException("Reprocess archive commands are not supported", requiredVersion);
            }

            // Passing null leaves the auto-delete flag at -1 in ReprocessArchivesInternal. This
            // keeps the request valid for servers that only pass SupportArchiveReprocess and not
            // the input-delete check.
            ReprocessArchivesInternal(clientChannel, inputArchiveCollection, null, registrationState);
        }

        /// <summary>
        /// Put given archive files into the reprocess queue. The list can contain existing or non-existing files.
        /// Existing files whose registration state matches they request, will be reprocessed.
        /// Files already in the reprocess queue are ignored.
        /// </summary>
        /// <remarks>
        /// This function requires the archive files to be given in the reverse order.
        /// If no more file fits into the reprocess queue, rest of the list is ignored.
        /// </remarks>
        /// <param name="clientChannel">The channel object.</param>
        /// <param name="inputArchiveCollection">The list of archive files to reprocess.</param>
        /// <param name="autoDeleteInputArc">whether to delete the input archives after the reprocess function completes successfully</param>
        /// <param name="registrationState">The archive registration state.</param>
        /// <exception cref="PIArchiveParameterException">Failed to add requested archive to the reprocess list. A specific reason will be
        /// placed in the inner exception.</exception>
        /// <exception cref="PIArchiveInternalException">Internal archive subsystem problem. See inner exception for possible details.</exception>
        public static void ReprocessArchives(
            ClientChannel clientChannel,
            ICollection<string> inputArchiveCollection,
            bool autoDeleteInputArc,
            ReprocessArchiveRegistrationState registrationState = ReprocessArchiveRegistrationState.MaintainRegistration)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            // pre-flight Reprocess commands
            if (inputArchiveCollection == null)
            {
                throw new ArgumentNullException("inputArchiveCollection");
            }

            if (inputArchiveCollection.Count == 0)
            {
                throw new ArgumentException(Localizable.EmptyListException, "inputArchiveCollection");
            }

            System.Version requiredVersion;
            // This overload needs the input-delete capability, not only reprocess support, because
            // it always sends a defined auto-delete flag.
            if (!clientChannel.ServerVersion.SupportArchiveReprocessWithInputDelete(out requiredVersion))
            {
                throw new PIVersionNotSupportedException("Reprocess archive with input archive deletion commands are not supported", requiredVersion);
            }

            // The bool is wrapped as a nullable that always has a value, so the native flag
            // becomes 0 or 1. The overload without the bool passes null, which becomes -1.
            ReprocessArchivesInternal(clientChannel, inputArchiveCollection, autoDeleteInputArc, registrationState);
        }

        /// <summary>
        /// Shared body of both ReprocessArchives overloads. Callers have already checked the
        /// channel, the non-empty list and the server version.
        /// </summary>
        private static void ReprocessArchivesInternal(
            ClientChannel clientChannel,
            ICollection<string> inputArchiveCollection,
            bool? autoDeleteInputArc,
            ReprocessArchiveRegistrationState registrationState)
        {
            // assign to int as zero is undefined argument value, but doesn't go well with bool? types
            int autoDeleteInputArcFlag = -1; // -1 as undefined (has no value) argument value, see the native function
            if (autoDeleteInputArc.HasValue)
            {
                // encode off and on
                autoDeleteInputArcFlag = autoDeleteInputArc.Value ? 1 : 0; // off = 0, on = 1
            }
            // The enum's underlying integer is sent as-is, so its member values must match what
            // the native command expects.
            int registrationStateFlag = (int)registrationState;

            using (PIstringArray inputArchives = new PIstringArray(inputArchiveCollection))
            {
                // The command built from the native string array becomes owned by this
                // VariantTable through assumeOwnership. The nested usings dispose the query before
                // inputArchives, so the strings outlive every use of the command.
                using (VariantTable query = new VariantTable(UnsafeNativeMethods.ArchiveReprocess.CreateCommand(inputArchives.Pointer, autoDeleteInputArcFlag, registrationStateFlag), assumeOwnership: true))
                {
                    using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
                    {
                        IVariantTable results;
                        // The results table comes back even when the handle reports an error. The
                        // try/finally below therefore disposes it on every path, including the
                        // throws.
                        ServiceOperationFactory.Operations.ArchiveReprocessing(operationHandle, query, out results);

                        // in order to dispose the results table properly,
                        // no parameterless exceptions should occur
                        try
                        {
                            if (operationHandle.Error != null)
                            {
                                throw operationHandle.Error;
                            }

                            // parse results and return as much errors as possible
                            Collection<PIArchiveReprocessException> errors = null;

                            // Each entry maps an archive file name to its PIStatus. Every file
                            // whose status is not NormalStatus is collected, so one
                            // AggregateException reports all failing files at once. When every
                            // status is normal, nothing is thrown.
                            foreach (KeyValuePair<string, object> item in results)
                            {
                                PIStatus status = (PIStatus)item.Value;
                                if (!object.Equals(status, PIStatus.NormalStatus))
                                {
                                    if (errors == null)
                                    {
                                        errors = new Collection<PIArchiveReprocessException>();
                                    }

                                    errors.Add(new PIArchiveReprocessException(status.ToString(), item.Key, status));
                                }
                            }

                            if (errors != null)
                            {
                                // Thrown inside the try block so the finally still disposes the
                                // results table.
                                throw new AggregateException(errors);
                            }

                            // no return value
                        }
                        finally
                        {
                            results.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cancel Reprocessing of listed archive files. The list can contain existing or non-existing files.
        /// Files not already in the reprocess queue are ignored.
        /// </summary>
        /// <remarks>
        /// It is an error to cancel a file that is currently being reprocessed.
        /// </remarks>
        /// <param name="clientChannel">The channel object.</param>
        /// <param name="inputArchiveCollection">The list of archive files to cancel.</param>
        /// <exception cref="PIArchiveIsBeingReprocessedException">File is currently being reprocessed and cannot be canceled.</exception>
        /// <exception cref="PIArchiveInternalException">Internal archive subsystem problem. See inner exception for possible details.</exception>
        public static void CancelReprocessArchives(ClientChannel clientChannel, IEnumerable<string> inputArchiveCollection)
        {
            // Unlike ReprocessArchives, an empty collection is not rejected here and is passed
            // through to the native cancel command.
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            // pre-flight Reprocess commands
            if (inputArchiveCollection == null)
            {
                throw new ArgumentNullException("inputArchiveCollection");
            }

            System.Version requiredVersion;
            if (!clientChannel.ServerVersion.SupportArchiveReprocess(out requiredVersion))
            {
                throw new PIVersionNotSupportedException("Reprocess archive commands are not supported", requiredVersion);
            }

            // convert the inputArchiveCollection into PIstringArray (*char[])
            using (PIstringArray inputArchives = new PIstringArray(inputArchiveCollection))
            {
                // The cancel command built from the native string array is owned by this table. It
                // is disposed before the string array.
                using (VariantTable query = new VariantTable(UnsafeNativeMethods.ArchiveReprocess.CreateCancelCommand(inputArchives.Pointer), assumeOwnership: true))
                {
                    using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
                    {
                        IVariantTable results;
                        ServiceOperationFactory.Operations.ArchiveReprocessing(operationHandle, query, out results);

                        // in order to dispose the results table properly,
                        // no parameterless exceptions should occur
                        try
                        {
                            if (operationHandle.Error != null)
                            {
                                throw operationHandle.Error;
                            }

                            // parse results and return as much errors as possible
                            Collection<PIArchiveReprocessException> errors = null;

                            // Each entry's status is collected the same way as in
                            // ReprocessArchivesInternal. Files with NormalStatus add nothing, and
                            // any other status adds one exception to the aggregate.
                            foreach (KeyValuePair<string, object> item in results)
                            {
                                PIStatus status = (PIStatus)item.Value;
                                if (!object.Equals(status, PIStatus.NormalStatus))
                                {
                                    if (errors == null)
                                    {
                                        errors = new Collection<PIArchiveReprocessException>();
                                    }

                                    errors.Add(new PIArchiveReprocessException(status.ToString(), item.Key, status));
                                }
                            }

                            if (errors != null)
                            {
                                // Thrown inside the try block so the finally still disposes the
                                // results table.
                                throw new AggregateException(errors);
                            }

                            // no return value
                        }
                        finally
                        {
                            results.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns status of archive reprocessing queue.
        /// Queue won't return full and queued tasks at the same time, queued tasks are prioritized over completed tasks.
        /// </summary>
        /// <param name="clientChannel">The channel object.</param>
        public static unsafe IReadOnlyDictionary<string, PIArchiveReprocessTask> GetReprocessArchiveQueue(ClientChannel clientChannel)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            // pre-flight Reprocess commands
            System.Version requiredVersion;
            // All reprocess queries share this version gate and fail before any native command is
            // built.
            if (!clientChannel.ServerVersion.SupportArchiveReprocess(out requiredVersion))
            {
                throw new PIVersionNotSupportedException("Reprocess archive commands are not supported", requiredVersion);
            }

            // Same ownership rule as the other reprocess queries: the VariantTable frees the
            // native query it wraps.
            using (VariantTable query = new VariantTable(UnsafeNativeMethods.ArchiveReprocess.CreateReprocessArchiveQueueQuery(), assumeOwnership: true))
            {
                using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
                {
                    IVariantTable queuedTasks;
                    ServiceOperationFactory.Operations.ArchiveReprocessing(operationHandle, query, out queuedTasks);

                    // in order to dispose the queuedTasks table properly,
                    // no parameterless exceptions should occur
                    try
                    {
                        if (operationHandle.Error != null)
                        {
                            throw operationHandle.Error;
                        }

                        Dictionary<string, PIArchiveReprocessTask> tasks = new Dictionary<string, PIArchiveReprocessTask>(StringComparer.InvariantCultureIgnoreCase);
                        // The count is converted to UInt32 because the native accessor takes an
                        // unsigned index.
                        UInt32 count = (UInt32)queuedTasks.Count;

                        for (UInt32 index = 0; index < count; index++)
                        {
                            sbyte* fileName;
                            IntPtr varItem;
                            int resultCode = UnsafeNativeMethods.ArchiveReprocess.GetQueuedTaskAt(queuedTasks.Pointer,
                                                                                                  index,
                                                                                                  out fileName,
                                                                                                  out varItem);
                            // Only a result code of 1 yields a task. Any other code skips that
                            // index, so the returned dictionary can hold fewer entries than the
                            // table count.
                            if (resultCode != 1)
                            {
                                // skip tasks on error to be able to output as much as possible
                                continue;
                            }

                            // convert fileName
                            string name = PIString.FromSBytePointer(fileName);

                            // convert output table
                            using (VariantTable taskToParse = new VariantTable(varItem))
                            {
                                // The dictionary ignores case. Two queued names that differ only
                                // in case would make Add throw an ArgumentException.
                                tasks.Add(name, new PIArchiveReprocessTask(name, taskToParse));
                            }
                        }

                        return tasks;
                    }
                    finally
                    {
                        // Runs after the dictionary has been filled, so no entry still refers to
                        // queuedTasks once it is disposed.
                        queuedTasks.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Callers must have checked clientChannel for null, because it is used without a check
        /// here.
        /// </summary>
        private static IReadOnlyDictionary<string, IReadOnlyList<PIArchiveReprocessResult>> GetReprocessArchiveHistoryInternal(ClientChannel clientChannel, byte? count, DateTime? startTime, DateTime? endTime)
        {
            // pre-flight Reprocess commands
            System.Version requiredVersion;
            if (!clientChannel.ServerVersion.SupportArchiveReprocess(out requiredVersion))
            {
                throw new PIVersionNotSupportedException("Reprocess archive commands are not supported", requiredVersion);
            }

            // A null count is sent as 0 and a null start or end time as -1. A given time is sent
            // as PI ticks through ToValidPITicks. The native query owns its memory, so the
            // VariantTable takes ownership and frees it on dispose.
            using (VariantTable query = new VariantTable(UnsafeNativeMethods.ArchiveReprocess.CreateHistoryQuery(count ?? 0, startTime == null ? -1 : (long)startTime.Value.ToValidPITicks(), endTime == null ? -1 : (long)endTime.Value.ToValidPITicks()), assumeOwnership: true))
            {
                using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
                {
                    IVariantTable history;
                    ServiceOperationFactory.Operations.ArchiveReprocessing(operationHandle, query, out history);

                    // in order to dispose the history table properly,
                    // no parameterless exceptions should occur
                    try
                    {
                        if (operationHandle.Error != null)
                        {
                            throw operationHandle.Error;
                        }

                        // Each key is an archive file and each value is a table of that file's
                        // results, converted into one PIArchiveReprocessResult per entry. ToList
                        // materialises every list before the finally block disposes history. A
                        // deferred Select would read the table after it was disposed.
                        return history.ToDictionary(item => item.Key, item => (IReadOnlyList<PIArchiveReprocessResult>)((IVariantTable)item.Value).Select(result => new PIArchiveReprocessResult(item.Key, ((IVariantTable)result.Value))).ToList());
                    }
                    finally
                    {
                        history.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Returns archive reprocess history.
        /// History is not guaranteed to hold as much results as could have been possible within given limitations (not enough spare memory).
        /// 
        /// Input parameters are ANDed together. Only results matching all given criterias will be returned.
        /// Operation failure is reported using exceptions, returned data will not include unprocessed results.
        /// </summary>
        /// <param name="clientChannel">The channel object.</param>
        /// <param name="count">Maximum item count per file to return (subject to limit by argument memory, default 255).</param>
        /// <param name="startTime">Return only results that were closed after given date/time.</param>
        /// <param name="endTime">Return only results that were closed before given date/time.</param>
        public static IReadOnlyDictionary<string, IReadOnlyList<PIArchiveReprocessResult>> GetReprocessArchiveHistory(
            ClientChannel clientChannel,
            DateTime? startTime = null,
            DateTime? endTime = null,
            byte? count = null)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            // range checks
            if (startTime.HasValue && startTime.Value < PIConstants.BeginningOfPiTime)
            {
                throw new ArgumentOutOfRangeException("startTime", Localizable.PIArchive_Create_startTime_is_before_beginning_of_PI_time__1_Jan_1970_);
            }

            // Only each bound's lower limit is checked. A start time later than the end time is
            // still passed on.
            if (endTime.HasValue && endTime.Value < PIConstants.BeginningOfPiTime)
            {
                throw new ArgumentException(Localizable.PIArchive_GetReprocessArchiveHistory_endTime_is_before_beginning_of_PI_time__1_Jan_1970_, "endTime");
            }

            // Count is a byte, so this check can only reject 0. A null count skips the check and
            // is sent as 0 by the internal method.
            if (count.HasValue)
            {
                if (count <= 0)
                {
                    throw new ArgumentOutOfRangeException("count", Localizable.PIArchive_GetReprocessArchiveHistory_count_must_be_positive);
                }
            }

            return GetReprocessArchiveHistoryInternal(clientChannel, count, startTime, endTime);
        }

        /// <summary>
        /// Returns the amount of archives currently in reprocess queue.
        /// </summary>
        /// <param name="clientChannel"></param>
        /// <returns></returns>
        public static uint GetTotalReprocessedArchives(ClientChannel clientChannel)
        {
            // pre-flight Reprocess commands
            System.Version requiredVersion;
            // Reprocess support is required before the native query is built.
            if (!clientChannel.ServerVersion.SupportArchiveReprocess(out requiredVersion))
            {
                throw new PIVersionNotSupportedException("Reprocess archive commands are not supported", requiredVersion);
            }

            // The native query is owned by this VariantTable through assumeOwnership and freed
            // when the using ends.
            using (VariantTable query = new VariantTable(UnsafeNativeMethods.ArchiveReprocess.CreateTotalReprocessedArchiveQuery(), assumeOwnership: true))
            {
                using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
                {
                    IVariantTable archiveQueue;
                    ServiceOperationFactory.Operations.ArchiveReprocessing(operationHandle, query, out archiveQueue);

                    // in order to dispose the archiveQueue table properly, no parameterless exceptions should occur
                    try
                    {
                        if (operationHandle.Error != null)
                        {
                            throw operationHandle.Error;
                        }

                        // The count is read from the native table before the finally block
                        // disposes it.
                        return UnsafeNativeMethods.ArchiveReprocess.GetTotalReprocessedArchiveCount(archiveQueue.Pointer);
                    }
                    finally
                    {
                        archiveQueue.Dispose();
                    }
                }
            }
        }
    }
}
