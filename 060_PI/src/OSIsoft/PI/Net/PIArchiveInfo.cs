using System;
using System.Collections.Generic;
using System.Text;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents information about the PI Archives on a given PI Server.
    /// </summary>
    public class PIArchiveInfo
    {
        #region Constructors

        private PIArchiveInfo()
        {            
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets archive file information
        /// </summary>
        public IReadOnlyList<PIArchiveFileInfo> ArchiveFileInfo { get; private set; }
            
        /// <summary>
        /// Gets the directory that shift will move the historical and future
        /// archives too.
        /// </summary>
        /// <value>
        /// A user-supplied value that defines a target directory to which the next 
        /// automatic archive shift operation will move the historical and future archives.
        /// The directory must be identified by its full specification
        /// (for example, U:\ArchiveDirectory_Name). 
        /// Setting this value to an empty string will cause the use of the directory 
        /// specified in the Archive_AutoArchiveFileRoot/Archive_FutureAutoArchiveFileRoot 
        /// attribute for the next automatic shift.
        /// </value>
        public string ShiftTargetPath { get; private set; }
        
        /// <summary>
        /// Gets the predicted date and time of the next archive shift.
        /// </summary>
        public DateTime? PredictedShiftTime { get; private set; }

        /// <summary>
        /// Gets whether a shift is in progress.
        /// </summary>
        public bool IsShiftInProgress { get; private set; }

        /// <summary>
        /// Gets whether the shift has failed.
        /// </summary>
        public bool HasShiftFailed { get; private set; }

        /// <summary>
        /// Gets the reason the shift has failed. When the shift did not fail, returns an empty string.
        /// </summary>
        public string ShiftFailedStatus { get; private set; }

        /// <summary>
        /// Gets the shift frequency to be used in the next automatic archive shift.
        /// </summary>
        /// <value>
        /// One of the ScheduleFrequency values to use for the shift frequency.  
        /// The specified ScheduleFrequency value must have a corresponding shift 
        /// parameter set; otherwise, an invalid parameter error will be thrown.
        /// For example, the value cannot be PIScheduleFrequency.Weekly unless
        /// the value of the Archive_ShiftWeek attribute has been set.
        /// </value>
        public ScheduleFrequency? ShiftFrequency { get; private set; }

        /// <summary>
        /// Gets the Time Zone in which the Archive Shift event will be scheduled to occur.
        /// </summary>
        public string ShiftTimezone { get; private set; }

        /// <summary>
        /// Gets information about the historic and future archive drives.
        /// </summary>
        public IReadOnlyList<PIArchiveDriveInfo> DriveInfo { get; private set; }

        #endregion

        /// <summary>
        /// Parse the variant table into a PIArchiveInfo object
        /// </summary>
        /// <param name="clientChannel">The PI SDK client channel</param>
        /// <param name="piArchiveInfo">The variant table</param>
        /// <returns></returns>
        internal static PIArchiveInfo Parse(ClientChannel clientChannel, IVariantTable piArchiveInfo)
        {
            // ArcList holds the archive file names packed as a byte array. Its position in that
            // list gives each archive its index, so it is read before the loop that matches table
            // keys against it.
            byte[] arcListbytes;
            List<string> arcListNames = null;
            if (piArchiveInfo.TryGetValue("ArcList", out arcListbytes))
            {
                arcListNames = ReadPIArrayPIString(arcListbytes);
            }

            var archiveFileInfo = new List<PIArchiveFileInfo>();

            // Only Parse builds instances (the constructor is private), so every property left
            // unset by the server's table stays null or false.
            var archiveInfo = new PIArchiveInfo();
            foreach (var entry in piArchiveInfo)
            {
                switch (entry.Key)
                {
                    // Already consumed above; skipping it here keeps it from being traced as an
                    // unknown attribute.
                    case "ArcList":
                        continue;
                    case "Archive_FutureAutoArchiveFileRoot":
                        continue;
                    case "Shifttm": // predicted next shift time
                        var shiftTime = (DateTime) entry.Value;
                        // The beginning of PI time means no shift is predicted, so
                        // PredictedShiftTime stays null instead of holding that sentinel.
                        if (shiftTime == PIConstants.BeginningOfPiTime)
                        {
                            continue;
                        }
                        archiveInfo.PredictedShiftTime = shiftTime;
                        continue;
                    case "ShiftInProgress":
                        archiveInfo.IsShiftInProgress = Convert.ToBoolean(entry.Value);
                        continue;
                    case "ShiftFailed":
                        archiveInfo.HasShiftFailed = Convert.ToBoolean(entry.Value);
                        continue;
                    case "ShiftFailedStatus":
                        archiveInfo.ShiftFailedStatus = entry.Value.ToString();
                        continue;
                    case "TargetArc":
                        archiveInfo.ShiftTargetPath = entry.Value.ToString();
                        continue;
                    case "DriveInfo":
                        archiveInfo.DriveInfo = GetArchiveDriveInfo((VariantTable) entry.Value);
                        continue;
                    case "ShiftType":
                        // This is a direct cast of the boxed value, so the server value must be
                        // boxed as ScheduleFrequency itself or as its exact underlying type, or
                        // the unboxing throws.
                        archiveInfo.ShiftFrequency = (ScheduleFrequency) entry.Value;
                        continue;
                    case "ShiftTimezone":
                        archiveInfo.ShiftTimezone = entry.Value.ToString();
                        continue;
                    default:
                        // Every key that is not a fixed attribute but is named in ArcList is an
                        // archive file entry. The index passed along is its position in ArcList,
                        // not its order in this table.
                        if (arcListNames != null && arcListNames.Contains(entry.Key))
                        {
                            archiveFileInfo.Add(PIArchiveFileInfo.Parse(clientChannel, (VariantTable) entry.Value, arcListNames.IndexOf(entry.Key)));
                        }
                        else
                        {
                            // Unrecognised keys are only traced, so newer server attributes do not
                            // break parsing.
                            ExecutionTrace.TraceWarning("PIArchiveInfo Parse", "Unknown PIArchiveInfo attribute found: " + entry.Key);
                        }
                        break;
                }
            }

            // This is always set, even when ArcList was absent, so callers get an empty list
            // rather than null.
            archiveInfo.ArchiveFileInfo = archiveFileInfo;
            return archiveInfo;
        }

        /// <summary>
        /// The result is null when none of the six drive keys is present. Otherwise index 0 is the
        /// historic drive and index 1 is the future drive.
        /// </summary>
        private static IReadOnlyList<PIArchiveDriveInfo> GetArchiveDriveInfo(VariantTable variantTable)
        {
            List<PIArchiveDriveInfo> driveInfo = null;

            string driveLetter;
            int free, size;

            // Any one of the three historic keys is enough to add a historic entry. Missing parts
            // keep the out-parameter defaults (null letter, zero sizes).
            bool historical = false;
            if (variantTable.TryGetValue("HistoricDriveLetter", out driveLetter))
            {
                historical = true;
                driveInfo = new List<PIArchiveDriveInfo>();
            }
            else
            {
                ExecutionTrace.TraceWarning("PIArchiveInfo.GetArchiveDriveInfo", "HistoricDriveLetter not found");
            }

            if (variantTable.TryGetValue("HistoricDriveFree", out free))
            {
                historical = true;
                if (driveInfo == null)
                {
                    driveInfo = new List<PIArchiveDriveInfo>();
                }
            }
            else
            {
                ExecutionTrace.TraceWarning("PIArchiveInfo.GetArchiveDriveInfo", "HistoricDriveFree not found");
            }

            if (variantTable.TryGetValue("HistoricDriveSize", out size))
            {
                historical = true;
                if (driveInfo == null)
                {
                    driveInfo = new List<PIArchiveDriveInfo>();
                }
            }
            else
            {
                ExecutionTrace.TraceWarning("PIArchiveInfo.GetArchiveDriveInfo", "HistoricDriveSize not found");
            }

            if (historical)
            {
                driveInfo.Add(new PIArchiveDriveInfo(driveLetter, free, size));
            }

            // driveLetter, free and size are reused. Each TryGetValue overwrites them, so a
            // missing future key yields the default value, not the historic one.
            bool future = false;            
            if (variantTable.TryGetValue("FutureDriveLetter", out driveLetter))
            {
                future = true;
                if (driveInfo == null)
                {
                    driveInfo = new List<PIArchiveDriveInfo>();
                }
            }
            else
            {
                ExecutionTrace.TraceWarning("PIArchiveInfo.GetArchiveDriveInfo", "FutureDriveLetter not found");
            }

            if (variantTable.TryGetValue("FutureDriveFree", out free))
            {
                future = true;
                if (driveInfo == null)
                {
                    driveInfo = new List<PIArchiveDriveInfo>();
                }
            }
            else
            {
                ExecutionTrace.TraceWarning("PIArchiveInfo.GetArchiveDriveInfo", "FutureDriveFree not found");
            }

            if (variantTable.TryGetValue("FutureDriveSize", out size))
            {
                future = true;
                if (driveInfo == null)
                {
                    driveInfo = new List<PIArchiveDriveInfo>();
                }
            }
            else
            {
                ExecutionTrace.TraceWarning("PIArchiveInfo.GetArchiveDriveInfo", "FutureDriveSize not found");
            }

            if (future)
            {
                // Puts a null placeholder at index 0 so the future drive is always at index 1,
                // even when no historic data came back.
                if (!historical)
                {
                    driveInfo.Add(null);
                }
                driveInfo.Add(new PIArchiveDriveInfo(driveLetter, free, size));
            }

            return driveInfo;
        }

        /// <summary>
        /// Layout: a 4-byte big-endian string count, then 4 bytes of total length, then the strings
        /// back to back starting at offset 8. The total length is read into the buffer but never
        /// used.
        /// </summary>
        private static List<string> ReadPIArrayPIString(byte[] data)
        {
            var lengthbytes = new byte[4];
            lengthbytes[0] = data[0];
            lengthbytes[1] = data[1];
            lengthbytes[2] = data[2];
            lengthbytes[3] = data[3];
            // The data is big-endian and BitConverter follows host order, so on little-endian
            // hosts the bytes are reversed. For example, 00 00 00 03 gives 3.
            Array.Reverse(lengthbytes);
            var stringCount = BitConverter.ToUInt32(lengthbytes, 0);

            //total length
            lengthbytes[0] = data[4];
            lengthbytes[1] = data[5];
            lengthbytes[2] = data[6];
            lengthbytes[3] = data[7];
            Array.Reverse(lengthbytes);

            // The count is cast to int for the capacity, so a count above int.MaxValue would
            // overflow to a negative capacity and throw.
            var stringList = new List<string>((int) stringCount);
            uint offset = 8;

            for (uint i = 1; i <= stringCount; i++)
            {
                stringList.Add(ReadPIString(data, ref offset));
            }

            return stringList;
        }

        /// <summary>
        /// Reads one length-prefixed ASCII string and moves offset past it. The prefix has three
        /// forms, and 0xbf is tested first because it also has the high bit set.
        /// </summary>
        private static string ReadPIString(byte[] data, ref uint offset)
        {
            var startByte = data[offset];
            var lengthbytes = new byte[4];
            offset++;
            uint length;
            // With 0xbf, the next 4 bytes give a big-endian 32-bit length.
            if (startByte == 0xbf)
            {
                lengthbytes[0] = data[offset];
                offset++;
                lengthbytes[1] = data[offset];
                offset++;
                lengthbytes[2] = data[offset];
                offset++;
                lengthbytes[3] = data[offset];
                Array.Reverse(lengthbytes);
                length = BitConverter.ToUInt32(lengthbytes, 0);
                offset++;
            }
            else if ((startByte & 0x80) != 0)
            {
                var nextByte = data[offset];
                length = (uint)(((startByte & 0x3f) << 8) | nextByte);
                offset++;
            }
            else
            {
                // If the high bit is clear, the byte itself is the length (0 to 127).
                length = startByte;
            }

            var value = new byte[length];
            for (uint i = 0; i < length; i++)
            {
                value[i] = data[offset + i];
            }

            offset += (uint) length;

            // Bytes above 0x7F decode to '?' under ASCII.
            return Encoding.ASCII.GetString(value);
        }   
    }
}
