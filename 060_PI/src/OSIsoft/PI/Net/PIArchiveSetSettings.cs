using System;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Archive set settings
    /// </summary>
    public class PIArchiveSetSettings
    {
        /// <summary>
        /// These are the server's names for the default archive sets. Only the historical one is
        /// exposed through GetDefaultHistoricalSet.
        /// </summary>
        private const string DefaultHistoricalArchiveSetName = "0_Historical";
        private const string DefaultFutureArchiveSetName = "1_Future";
        /// <summary>
        /// This field stays null until it is set or parsed. The ShiftFrequency getter throws while
        /// it is null, and ToVariantTable leaves the shift type out.
        /// </summary>
        private ScheduleFrequency? _shiftFrequency;

        /// <summary>
        /// Creates a new PIArchiveSetSettings object
        /// </summary>
        /// <param name="setName">The archive set name</param>
        /// <param name="shiftFrequency">The archive set shift frequency</param>
        /// <param name="archiveSizeMB">The archive file size in megabytes</param>
        public PIArchiveSetSettings(string setName, ScheduleFrequency shiftFrequency, int archiveSizeMB)
        {
            if (setName == null)
            {
                throw new ArgumentNullException(nameof(setName));
            }

            if (String.IsNullOrWhiteSpace(setName))
            {
                throw new ArgumentException("Set name cannot be empty", nameof(setName));
            }

            // Zero is rejected as well, even though the message names non-negative. Only sizes of
            // 1 MB or more are accepted.
            if (archiveSizeMB <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(archiveSizeMB), Localizable.ValueNonNegative);
            }

            SetName = setName;
            ShiftFrequency = shiftFrequency;
            ArchiveSize = archiveSizeMB;
        }

        /// <summary>
        /// Used by ParseVariantTable, which fills every property through an object initializer.
        /// </summary>
        internal PIArchiveSetSettings() {}

        /// <summary>
        /// The name of the archive set
        /// </summary>
        public string SetName { get; internal set; }
        /// <summary>
        /// Size of archive files in the archive set in megabytes
        /// </summary>
        public long ArchiveSize { get; set; }
        /// <summary>
        /// Description of the archive set
        /// </summary>
        public string Description { get; private set; }
        /// <summary>
        /// Shift frequency of the archive set
        /// </summary>
        public ScheduleFrequency ShiftFrequency
        {
            // Throws rather than returning a default, because 0 would be a real ScheduleFrequency
            // value and could be mistaken for a setting.
            get
            {
                if (_shiftFrequency != null)
                    return _shiftFrequency.Value;
                throw new InvalidOperationException("ShiftFrequency value has not been set or retrieved.");
            }
            set
            {
                _shiftFrequency = value;
            }
        }
        /// <summary>
        /// Time zone of the archive set
        /// </summary>
        public TimeZoneInfo TimeZone { get; private set; }
        /// <summary>
        /// The future archive limit of the archive.  This is the amount of time from current (pitime) that will
        /// be used to return an archive for writing future data.
        /// </summary>
        public TimeSpan FutureLimit { get; private set; }

        internal long ShiftOffset { get; private set; }
        internal long ShiftParameter { get; private set; }
        internal long ShiftPeriodCount { get; private set; }

        /// <summary>
        /// Get the 0_Historical archive set
        /// </summary>
        /// <param name="channel">PI Server client channel</param>
        /// <returns>PIArchiveSetSettings for the 0_Historical archive set.</returns>
        public static PIArchiveSetSettings GetDefaultHistoricalSet(ClientChannel channel)
        {
            return Get(channel, DefaultHistoricalArchiveSetName);
        }

        // We don't support the default Future archive set as it is not 
        // configured to be used.

        #region Non-public members

        internal static PIArchiveSetSettings Get(ClientChannel channel, string setName)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            if (setName == null)
            {
                throw new ArgumentNullException(nameof(setName));
            }

            MinimumServerVersionCheck(channel);

            // Checks the server version before the table is read, so older servers fail with a
            // version exception rather than a table error.
            return PIGTable<PIArchiveSetSettings>.Get(channel, setName, PITableType.ArchiveSet, ParseVariantTable);
        }

        /// <summary>
        /// Edit the specified archive set settings.
        /// </summary>
        /// <param name="channel">PI Server client channel</param>
        /// <param name="setSettings">Archive set settings</param>
        public static void Edit(ClientChannel channel, PIArchiveSetSettings setSettings)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            if (setSettings == null)
            {
                throw new ArgumentNullException(nameof(setSettings));
            }

            MinimumServerVersionCheck(channel);

            PIGTable<PIArchiveSetSettings>.Edit(channel, setSettings, PITableType.ArchiveSet, ToVariantTable);
        }

        internal unsafe static PIArchiveSetSettings ParseVariantTable(string name, IVariantTable variantTable)
        {
            sbyte* resName;
            sbyte* resDescription;

            uint archiveSize;
            uint shiftFrequency;
            uint shiftOffset;
            uint shiftParameter;
            uint shiftPeriodCount;
            IntPtr timeZonePtr;
            uint futureLimit;
            UnsafeNativeMethods.PIGTable.GetSetSettings(variantTable.Pointer, out resName, out resDescription, out archiveSize, out shiftFrequency, 
                out shiftOffset, out shiftParameter, out shiftPeriodCount, out timeZonePtr, out futureLimit);

            var timeZone = (timeZonePtr != IntPtr.Zero) ? new PITimeZoneInfo(timeZonePtr) : null;

            // If the native name or description is missing, the requested name and an empty string
            // are used instead.
            return new PIArchiveSetSettings
            {
                SetName = (resName != (sbyte*)0) ? PIString.FromSBytePointer(resName) : name,
                Description = (resDescription != (sbyte*) 0) ? PIString.FromSBytePointer(resDescription) : String.Empty,
                ArchiveSize = archiveSize,
                ShiftFrequency = (ScheduleFrequency) shiftFrequency,
                ShiftOffset = Convert.ToInt64(shiftOffset),
                ShiftParameter = Convert.ToInt64(shiftParameter),
                ShiftPeriodCount = Convert.ToInt64(shiftPeriodCount),
                TimeZone = (timeZone != null) ? timeZone.ToTimeZoneInfo() : null,
                FutureLimit = TimeSpan.FromSeconds(futureLimit)
            };
        }

        /// <summary>
        /// Only the name, the shift type and the size are sent. Description, time zone, future
        /// limit and the shift offset, parameter and period are read-only here.
        /// </summary>
        private static VariantTable ToVariantTable(PIArchiveSetSettings setSettings)
        {
            var schema = new VariantTable
            {
                {"DispRName", setSettings.SetName}
            };

            // The backing field is tested instead of the property, whose getter would throw when
            // the frequency was never set.
            if (setSettings._shiftFrequency.HasValue)
            {
                schema.Add("ShiftType", (uint) setSettings.ShiftFrequency);
            }

            // A size of zero or less is left out, so editing a set never sends an invalid size. A
            // size above uint.MaxValue would be truncated by the cast.
            if (setSettings.ArchiveSize > 0)
            {
                schema.Add("ArchiveSizeMB", (uint) setSettings.ArchiveSize);
            }

            return schema;
        }

        private static void MinimumServerVersionCheck(ClientChannel channel)
        {
            Version serverMinVersion;
            // Servers whose version is still the default (not yet known) are let through, and the
            // check only blocks versions known to be too old.
            if (!channel.ServerVersion.SupportScheduledShifts(out serverMinVersion) && !channel.ServerVersion.IsDefault())
                throw new PIVersionNotSupportedException(
                    String.Format(
                        "Archive set settings operations are not supported on pre-{0} servers.  The server you are operating against is {1}.",
                        serverMinVersion, channel.ServerVersion), serverMinVersion);
        }
        #endregion Non-public members
    }
}
