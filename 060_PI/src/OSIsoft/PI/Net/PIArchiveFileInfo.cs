namespace OSIsoft.PI.Net
{
	using System;
	using System.Collections.Generic;

	using OSIsoft.PI.Diagnostics;
	using OSIsoft.PI.Net.ServiceOperations;

	/// <summary>
	/// Provides specific information about PI archive files.
	/// </summary>
	/// <seealso cref="System.IEquatable{PIArchiveFileInfo}" />
	public class PIArchiveFileInfo : IEquatable<PIArchiveFileInfo>
	{
		/// <summary>
		/// Leaves every property at its type default, with Path null and Index zero, and makes no
		/// server call.
		/// </summary>
		internal PIArchiveFileInfo()
		{
		}

		/// <summary>
		/// Each attribute is read only when the table holds it under the expected type. An absent
		/// key leaves the property at its default, so a zero or false can be either a reported
		/// value or a missing one. Index is resolved last because the path lookup below needs Path
		/// already set.
		/// </summary>
		internal PIArchiveFileInfo(
			ClientChannel clientChannel,
			IVariantTable attributes,
			uint version,
			int? index)
		{
			this.Version = version;

			if (attributes.TryGetValue("Path", out string path))
			{
				this.Path = path;
			}

			if (attributes.TryGetValue("Type", out string value))
			{
				this.Type = ConvertToType(value);
			}

			if (attributes.TryGetValue("State", out value))
			{
				this.State = ConvertToState(value);
			}

			if (attributes.TryGetValue("Writeable", out bool writable))
			{
				this.IsWriteable = writable;
			}

			if (attributes.TryGetValue("Shiftable", out bool shiftable))
			{
				this.IsShiftable = shiftable;
			}

			// BeginningOfPiTime acts as the server's "no time" marker and becomes null rather than
			// being stored. IsPrimary and the EndTime remarks rely on this.
			if (attributes.TryGetValue("StartTime", out DateTime timeVal))
			{
				if (timeVal != PIConstants.BeginningOfPiTime)
				{
					this.StartTime = timeVal;
				}
			}

			if (attributes.TryGetValue("LastBackup", out timeVal))
			{
				if (timeVal != PIConstants.BeginningOfPiTime)
				{
					this.LastBackupTime = timeVal;
				}
			}

			// An EndTime equal to the marker also stays null, which makes any file with a start
			// time count as primary.
			if (attributes.TryGetValue("EndTime", out timeVal))
			{
				if (timeVal != PIConstants.BeginningOfPiTime)
				{
					this.EndTime = timeVal;
				}
			}

			if (attributes.TryGetValue("RecordSize", out uint recordSize))
			{
				this.RecordSize = recordSize;
			}

			// The count is read as int first, then as uint when the signed read fails. A negative
			// int makes Convert.ToUInt32 throw OverflowException, which escapes the constructor.
			if (attributes.TryGetValue("RecordCount", out int recordCount))
			{
				this.RecordCount = Convert.ToUInt32(recordCount);
			}
			else if (attributes.TryGetValue("RecordCount", out uint recCnt))
			{
				// not a signed integer, but actually an unsigned one
				this.RecordCount = recCnt;
			}

			// The free and overflow counts come in as int and are converted the same way, so a
			// negative value throws OverflowException. recordCount and recordSize are reused as
			// scratch variables for these keys. MaxPrimary alone is read directly as uint.
			if (attributes.TryGetValue("FreePrimary", out recordCount))
			{
				this.FreePrimaryRecords = Convert.ToUInt32(recordCount);
			}

			if (attributes.TryGetValue("MaxPrimary", out recordSize))
			{
				this.MaxPrimaryRecords = recordSize;
			}

			if (attributes.TryGetValue("FreeOverflow", out recordCount))
			{
				this.FreeOverflowRecords = Convert.ToUInt32(recordCount);
			}

			if (attributes.TryGetValue("MaxOverflow", out recordCount))
			{
				this.MaxOverflowRecords = Convert.ToUInt32(recordCount);
			}

			// Index sources in order: an explicit index wins, then the ArchiveID attribute. The
			// server is asked for the file list only when neither exists, and each early return
			// skips that round trip.
			if (index != null)
			{
				// A negative index makes Convert.ToUInt32 throw OverflowException.
				this.Index = Convert.ToUInt32(index.Value);
				return;
			}

			if (attributes.TryGetValue("ArchiveID", out recordSize))
			{
				this.Index = recordSize;
				return;
			}

			IReadOnlyList<string> paths;
			// The read-only handle is disposed even when the error below is thrown, so the
			// exception leaves no open handle.
			using (var h1 = new OperationHandle(
				clientChannel,
				PIObjectType.User,
				isAuthenticationRequired: true))
			{
				// Get the List of Archives
				ServiceOperationFactory.Operations.GetArchiveFileList(
					h1,
					out paths,
					out DateTime time1,
					out string statusMessage);

				// The operation reports failure through the handle's Error instead of throwing, so
				// it is checked and rethrown here before paths is used.
				if (h1.Error != null)
				{
					throw h1.Error;
				}
			}

			// Now, loop through those archive files to get the original index
			uint nextactArchive = 0;
			// Index becomes the zero-based position of the first path that matches this.Path,
			// ignoring case. For a list of "a", "B", "c" and a Path of "b", Index becomes 1. If no
			// entry matches, Index keeps its default of zero.
			foreach (var item in paths)
			{
				if (string.Equals(item, this.Path, StringComparison.InvariantCultureIgnoreCase))
				{
					this.Index = nextactArchive;
					break;
				}

				nextactArchive++;
			}
		}

		/// <summary>
		/// Gets the version.
		/// </summary>
		public uint Version { get; }

		/// <summary>
		/// Gets the name of the disk cache file in which the PI Home node will look for this archive.
		/// </summary>
		public string Path { get; }

		/// <summary>
		/// Gets the type of the archive file.
		/// </summary>
		public PIArchiveFileInfoType Type { get; }

		/// <summary>
		/// Gets the state of the archive file.
		/// </summary>
		public PIArchiveFileInfoState State { get; }

		/// <summary>
		/// Gets value indicating whether this instance is writeable.
		/// </summary>
		public bool IsWriteable { get; }

		/// <summary>
		/// Gets value indicating whether this instance is shiftable.
		/// </summary>
		public bool IsShiftable { get; }

		/// <summary>
		/// Gets the earliest event time in the archive file if it is an archive or date/time created if it is an arch file.
		/// </summary>
		public DateTime? StartTime { get; }

		/// <summary>
		/// Gets the latest event time in the archive file
		/// </summary>
		/// <remarks>
		/// If this is the current archive, the value is null if the archive is the current archive file, since this file is open and events can still be written there.
		/// </remarks>
		public DateTime? EndTime { get; }

		/// <summary>
		/// Gets last time of backup.
		/// </summary>
		public DateTime? LastBackupTime { get; }

		/// <summary>
		/// Gets the size of a single archive record in bytes.
		/// </summary>
		public uint RecordSize { get; }

		/// <summary>
		/// Gets the number of primary records used.
		/// </summary>
		public uint RecordCount { get; }

		/// <summary>
		/// Gets the number of primary records that are currently free.
		/// </summary>
		public uint FreePrimaryRecords { get; }

		/// <summary>
		/// Gets the number of overflow records currently free.
		/// </summary>
		public uint FreeOverflowRecords { get; }

		/// <summary>
		/// Gets the maximum number of primary records available.
		/// </summary>
		public uint MaxPrimaryRecords { get; }

		/// <summary>
		/// Gets the maximum number of overflow records available.
		/// </summary>
		public uint MaxOverflowRecords { get; }

		/// <summary>
		/// Gets the original index of the archive in the unsorted archive list.
		/// </summary>
		public uint Index { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is the primary archive file.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is primary; otherwise, <c>false</c>.
		/// </value>
		public bool IsPrimary => this.StartTime != null && this.EndTime == null;

		/// <summary>
		/// Determines whether an archive item is equal to another Archive item.
		/// </summary>
		/// <param name="other">The item being compared to.</param>
		/// <returns><c>true</c> when both objects are equal.</returns>
		public virtual bool Equals(PIArchiveFileInfo other)
		{
			// Every property must match. Path is compared ordinally and case-sensitively, unlike
			// the case-insensitive match used to find Index. Nullable times are equal when both
			// are null.
			if (other == null)
			{
				return false;
			}

			// No == operator is declared in the shown code, so this is a reference check that
			// short-circuits comparing an instance with itself.
			if (this == other)
			{
				return true;
			}

			return this.Index.Equals(other.Index) &&
			       this.IsShiftable.Equals(other.IsShiftable) &&
			       this.IsWriteable.Equals(other.IsWriteable) &&
			       this.StartTime.Equals(other.StartTime) &&
			       this.EndTime.Equals(other.EndTime) &&
			       this.FreeOverflowRecords.Equals(other.FreeOverflowRecords) &&
			       this.FreePrimaryRecords.Equals(other.FreePrimaryRecords) &&
			       this.LastBackupTime.Equals(other.LastBackupTime) &&
			       this.MaxOverflowRecords.Equals(other.MaxOverflowRecords) &&
			       this.MaxPrimaryRecords.Equals(other.MaxPrimaryRecords) &&
			       this.RecordCount.Equals(other.RecordCount) &&
			       this.RecordSize.Equals(other.RecordSize) &&
			       this.State.Equals(other.State) &&
			       this.Type.Equals(other.Type) &&
			       this.Version.Equals(other.Version) &&
			       this.Path.Equals(other.Path);
		}

		/// <summary>
		/// Only the exact lowercase text "mounted" is recognized. Any other value, including
		/// different case, gives Unknown.
		/// </summary>
		private static PIArchiveFileInfoState ConvertToState(object value)
		{
			switch (value.ToString())
			{
				case "mounted":
					return PIArchiveFileInfoState.Mounted;
				default:
					return PIArchiveFileInfoState.Unknown;
			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive. Unrecognized type text maps to Unknown rather than
		/// throwing.
		/// </summary>
		private static PIArchiveFileInfoType ConvertToType(object value)
		{
			switch (value.ToString())
			{
				case "fixed":
					return PIArchiveFileInfoType.Fixed;
				case "dynamic":
					return PIArchiveFileInfoType.Dynamic;
				case "autodyn":
					return PIArchiveFileInfoType.AutoDynamic;
				default:
					return PIArchiveFileInfoType.Unknown;
			}
		}

		/// <summary>
		/// Picks the class from the table's Version. Versions 0 to 6 use this base class and 7 to
		/// 16 their numbered subclass. Each subclass reads its base's keys first and adds its own,
		/// so a version 12 file reads everything defined from 7 to 12.
		/// </summary>
		internal static PIArchiveFileInfo Parse(
			ClientChannel clientChannel,
			IVariantTable archive,
			int? index = null)
		{
			PIArchiveFileInfo archiveInfo;
			if (archive.TryGetValue("Version", out uint version))
			{
				version = Convert.ToUInt32(version);
			}
			else
			{
				// A missing Version is logged and then treated as 0, so only the base attributes
				// are read.
				ExecutionTrace.TraceWarning("PIArchiveFileInfo.GetArchiveFileInfo", "Version not found for archive");
				version = 0; // version 0 will go ahead and assume we are version 2.x server as that is the oldest version I can find
			}

			switch (version)
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
					archiveInfo = new PIArchiveFileInfo(
						clientChannel,
						archive,
						version,
						index);
					break;
				case 7:
					archiveInfo = new PIArchiveFileInfo7(
						clientChannel,
						archive,
						version,
						index);
					break;
				case 8:
					archiveInfo = new PIArchiveFileInfo8(
						clientChannel,
						archive,
						version,
						index);
					break;
				case 9:
					archiveInfo = new PIArchiveFileInfo9(
						clientChannel,
						archive,
						version,
						index);
					break;
				case 10:
					archiveInfo = new PIArchiveFileInfo10(
						clientChannel,
						archive,
						version,
						index);
					break;
				case 11:
					archiveInfo = new PIArchiveFileInfo11(
						clientChannel,
						archive,
						version,
						index);
					break;
				case 12:
					archiveInfo = new PIArchiveFileInfo12(
						clientChannel,
						archive,
						version,
						index);
					break;
				case 13:
					archiveInfo = new PIArchiveFileInfo13(
						clientChannel,
						archive,
						version,
						index);
					break;
				case 14:
					archiveInfo = new PIArchiveFileInfo14(
						clientChannel,
						archive,
						version,
						index);
					break;
				case 15:
					archiveInfo = new PIArchiveFileInfo15(
						clientChannel,
						archive,
						version,
						index);
					break;
				case 16:
					archiveInfo = new PIArchiveFileInfo16(
						clientChannel,
						archive,
						version,
						index);
					break;
				// Any version above 16 gets PIArchiveFileInfo17, the class with the largest known
				// set of properties.
				default:
					archiveInfo =
						new PIArchiveFileInfo17(
							clientChannel,
							archive,
							version,
							index);
					break;
			}

			return archiveInfo;
		}

		/// <inheritdoc />
		public override string ToString()
		{
			return "Path: " + this.Path;
		}

		/// <summary>
		/// Determines whether the specified <see cref="object" />, is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
		/// <returns>
		///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			return this.Equals(obj as PIArchiveFileInfo);
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
		public override int GetHashCode()
		{
			unchecked
			{
				// Version is uint and the path hash is int, so the sum is computed as long. The
				// unchecked block keeps the later additions from throwing. Every field added here
				// is also compared in Equals, so equal instances give equal hashes.
				var result = this.Version + this.Path.GetHashCode() + (int)this.Type + (int)this.State + (this.IsWriteable ? 1 : 0) + (this.IsShiftable ? 1 : 0);
				result += this.StartTime?.GetHashCode() ?? 0;
				result += this.EndTime?.GetHashCode() ?? 0;
				result += this.LastBackupTime?.GetHashCode() ?? 0;
				result = result + this.RecordSize + this.RecordCount + this.FreePrimaryRecords
					+ this.FreeOverflowRecords + this.MaxPrimaryRecords + this.MaxOverflowRecords
					+ this.Index;

				// long.GetHashCode folds the 64-bit total to int.
				return result.GetHashCode();
			}
		}
	}

	/// <inheritdoc cref="PIArchiveFileInfo" />
	public class PIArchiveFileInfo10 : PIArchiveFileInfo9, IEquatable<PIArchiveFileInfo10>
	{
		internal PIArchiveFileInfo10()
		{
		}

		/// <summary>
		/// Each missing key below is logged as a warning and its property keeps its default. A
		/// missing key does not stop construction.
		/// </summary>
		internal PIArchiveFileInfo10(
		ClientChannel clientChannel,
		IVariantTable attributes,
		uint version,
		int? index)
			: base(clientChannel, attributes, version, index)
		{
			if (attributes.TryGetValue("MaxOverlappingPrimary", out uint maxOverlappingPrimary))
			{
				this.OverlappingPrimaryMax = maxOverlappingPrimary;
			}
			else
			{
				ExecutionTrace.TraceWarning(this.GetType().Name, "MaxOverlappingPrimary not found for archive");
			}

			if (attributes.TryGetValue("TotEvents", out ulong totalEvents))
			{
				this.TotalEvents = totalEvents;
			}
			else
			{
				ExecutionTrace.TraceWarning(this.GetType().Name, "TotEvents not found for archive");
			}

			if (attributes.TryGetValue("PrimIndices", out int primaryIndexCount))
			{
				this.PrimaryIndexCount = primaryIndexCount;
			}
			else
			{
				ExecutionTrace.TraceWarning(this.GetType().Name, "PrimIndices not found for archive");
			}

			if (attributes.TryGetValue("OVIndices", out int overflowIndexCount))
			{
				this.OverflowIndexCount = overflowIndexCount;
			}
			else
			{
				ExecutionTrace.TraceWarning(this.GetType().Name, "OVIndices not found for archive");
			}
		}

		/// <summary>
		/// Gets total events in the archive.
		/// </summary>
		public ulong TotalEvents { get; }

		/// <summary>
		/// Gets the number of primary indexes in the archive file.
		/// </summary>
		public int PrimaryIndexCount { get; }

		/// <summary>
		/// Gets the number of overflow indexes in the archive file.
		/// </summary>
		public int OverflowIndexCount { get; }

		/// <summary>
		/// Gets the max overlapping primary archive.
		/// </summary>
		public uint OverlappingPrimaryMax { get; }

		/// <summary>
		/// Determines whether an archive item is equal to another Archive item.
		/// </summary>
		/// <param name="other">The item being compared to.</param>
		/// <returns><c>true</c> when both objects are equal.</returns>
		public virtual bool Equals(PIArchiveFileInfo10 other)
		{
			// base.Equals binds non-virtually to the PIArchiveFileInfo9 comparison. Each level
			// checks its own fields and passes the rest down to the base class.
			if (other == null)
			{
				return false;
			}

			if (this == other)
			{
				return true;
			}

			return base.Equals(other) &&
			       this.TotalEvents.Equals(other.TotalEvents) &&
			       this.PrimaryIndexCount.Equals(other.PrimaryIndexCount) &&
			       this.OverflowIndexCount.Equals(other.OverflowIndexCount) &&
			       this.OverlappingPrimaryMax.Equals(other.OverlappingPrimaryMax);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo other)
		{
			// Sending the base-type overloads here makes a call through a base reference also
			// compare the version 10 fields. Anything that is not a PIArchiveFileInfo10 casts to
			// null and compares unequal. A more derived instance passes the cast and is compared
			// only on the fields this level knows.
			return this.Equals(other as PIArchiveFileInfo10);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo9 other)
		{
			return this.Equals(other as PIArchiveFileInfo10);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return this.Equals(obj as PIArchiveFileInfo10);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// The four values are summed as ulong without overflow checks, so a negative index
			// count wraps. For example, -1 adds 18446744073709551615. The sum's hash is XORed with
			// the base hash.
			return base.GetHashCode() ^ unchecked(this.TotalEvents + (ulong)this.PrimaryIndexCount + (ulong)this.OverflowIndexCount + this.OverlappingPrimaryMax).GetHashCode();
		}
	}

	/// <inheritdoc cref="PIArchiveFileInfo" />
	public class PIArchiveFileInfo11 : PIArchiveFileInfo10, IEquatable<PIArchiveFileInfo11>
	{
		internal PIArchiveFileInfo11()
		{
		}

		internal PIArchiveFileInfo11(
			ClientChannel clientChannel,
			IVariantTable attributes,
			uint version,
			int? index)
			: base(clientChannel, attributes, version, index)
		{
			// ArcSetNo is read as ushort, and Convert.ToUInt16 returns it unchanged.
			if (attributes.TryGetValue("ArcSetNo", out ushort archiveSetNumber))
			{
				this.ArchiveSet = Convert.ToUInt16(archiveSetNumber);
			}
			else
			{
				ExecutionTrace.TraceWarning(this.GetType().Name, "ArcSetNo not found for archive");
			}
		}

		/// <summary>
		/// Gets the archive set number
		/// </summary>
		public ushort ArchiveSet { get; }

		/// <summary>
		/// Determines whether an archive item is equal to another Archive item.
		/// </summary>
		/// <param name="other">The item being compared to.</param>
		/// <returns><c>true</c> when both objects are equal.</returns>
		public virtual bool Equals(PIArchiveFileInfo11 other)
		{
			if (other == null)
			{
				return false;
			}

			if (this == other)
			{
				return true;
			}

			return base.Equals(other) &&
			       this.ArchiveSet.Equals(other.ArchiveSet);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo other)
		{
			return this.Equals(other as PIArchiveFileInfo11);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo9 other)
		{
			return this.Equals(other as PIArchiveFileInfo11);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo10 other)
		{
			return this.Equals(other as PIArchiveFileInfo11);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return this.Equals(obj as PIArchiveFileInfo11);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return base.GetHashCode() ^ this.ArchiveSet.GetHashCode();
		}
	}

	/// <inheritdoc cref="PIArchiveFileInfo" />
	public class PIArchiveFileInfo12 : PIArchiveFileInfo11, IEquatable<PIArchiveFileInfo12>
	{
		internal PIArchiveFileInfo12()
		{
		}

		internal PIArchiveFileInfo12(
			ClientChannel clientChannel,
			IVariantTable attributes,
			uint version,
			int? index)
			: base(clientChannel, attributes, version, index)
		{
			// When the Corrupt key is missing, IsCorrupt stays false. The file is then reported as
			// not corrupt whenever the server omits the flag.
			if (attributes.TryGetValue("Corrupt", out bool isCorrupt))
			{
				this.IsCorrupt = isCorrupt;
			}
			else
			{
				ExecutionTrace.TraceWarning(this.GetType().Name, "Corrupt not found for archive");
			}
		}

		/// <summary>
		/// Gets a value indicating whether this archive is corrupt.
		/// </summary>
		/// <value>
		///   <c>true</c> if this archive is corrupt; otherwise, <c>false</c>.
		/// </value>
		public bool IsCorrupt { get; }

		/// <summary>
		/// Determines whether an archive item is equal to another Archive item.
		/// </summary>
		/// <param name="other">The item being compared to.</param>
		/// <returns><c>true</c> when both objects are equal.</returns>
		public virtual bool Equals(PIArchiveFileInfo12 other)
		{
			if (other == null)
			{
				return false;
			}

			if (this == other)
			{
				return true;
			}

			return base.Equals(other) &&
			       this.IsCorrupt.Equals(other.IsCorrupt);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo other)
		{
			return this.Equals(other as PIArchiveFileInfo12);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo9 other)
		{
			return this.Equals(other as PIArchiveFileInfo12);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo10 other)
		{
			return this.Equals(other as PIArchiveFileInfo12);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo11 other)
		{
			return this.Equals(other as PIArchiveFileInfo12);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return this.Equals(obj as PIArchiveFileInfo12);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return base.GetHashCode() ^ this.IsCorrupt.GetHashCode();
		}
	}

	/// <inheritdoc cref="PIArchiveFileInfo" />
	public class PIArchiveFileInfo13 : PIArchiveFileInfo12, IEquatable<PIArchiveFileInfo13>
	{
		internal PIArchiveFileInfo13()
		{
		}

		/// <summary>
		/// Reads no attributes beyond PIArchiveFileInfo12. Parse still gives version 13 tables
		/// their own type.
		/// </summary>
		internal PIArchiveFileInfo13(
			ClientChannel clientChannel,
			IVariantTable attributes,
			uint version,
			int? index)
			: base(clientChannel, attributes, version, index)
		{
		}

		/// <summary>
		/// Determines whether an archive item is equal to another Archive item.
		/// </summary>
		/// <param name="other">The item being compared to.</param>
		/// <returns><c>true</c> when both objects are equal.</returns>
		public virtual bool Equals(PIArchiveFileInfo13 other)
		{
			if (other == null)
			{
				return false;
			}

			if (this == other)
			{
				return true;
			}

			return base.Equals(other);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo other)
		{
			// These overrides send every base-type comparison to this type's Equals. On this side,
			// an instance of an ancestor class is never equal to a PIArchiveFileInfo13, even with
			// identical values.
			return this.Equals(other as PIArchiveFileInfo13);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo9 other)
		{
			return this.Equals(other as PIArchiveFileInfo13);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo10 other)
		{
			return this.Equals(other as PIArchiveFileInfo13);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo11 other)
		{
			return this.Equals(other as PIArchiveFileInfo13);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo12 other)
		{
			return this.Equals(other as PIArchiveFileInfo13);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return this.Equals(obj as PIArchiveFileInfo13);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// No fields are added, so the base hash already covers everything Equals compares.
			return base.GetHashCode();
		}
	}

	/// <inheritdoc cref="PIArchiveFileInfo" />
	public class PIArchiveFileInfo14 : PIArchiveFileInfo13, IEquatable<PIArchiveFileInfo14>
	{
		internal PIArchiveFileInfo14()
		{
		}

		/// <summary>
		/// Reads no attributes beyond PIArchiveFileInfo13.
		/// </summary>
		internal PIArchiveFileInfo14(
			ClientChannel clientChannel,
			IVariantTable attributes,
			uint version,
			int? index)
			: base(clientChannel, attributes, version, index)
		{
		}

		/// <summary>
		/// Determines whether an archive item is equal to another Archive item.
		/// </summary>
		/// <param name="other">The item being compared to.</param>
		/// <returns><c>true</c> when both objects are equal.</returns>
		public virtual bool Equals(PIArchiveFileInfo14 other)
		{
			if (other == null)
			{
				return false;
			}

			if (this == other)
			{
				return true;
			}

			return base.Equals(other);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo other)
		{
			return this.Equals(other as PIArchiveFileInfo14);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo9 other)
		{
			return this.Equals(other as PIArchiveFileInfo14);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo10 other)
		{
			return this.Equals(other as PIArchiveFileInfo14);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo11 other)
		{
			return this.Equals(other as PIArchiveFileInfo14);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo12 other)
		{
			return this.Equals(other as PIArchiveFileInfo14);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo13 other)
		{
			return this.Equals(other as PIArchiveFileInfo14);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return this.Equals(obj as PIArchiveFileInfo14);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <inheritdoc cref="PIArchiveFileInfo" />
	public class PIArchiveFileInfo15 : PIArchiveFileInfo14, IEquatable<PIArchiveFileInfo15>
	{
		internal PIArchiveFileInfo15()
		{
		}

		/// <summary>
		/// Reads no attributes beyond PIArchiveFileInfo14.
		/// </summary>
		internal PIArchiveFileInfo15(
			ClientChannel clientChannel,
			IVariantTable attributes,
			uint version,
			int? index)
			: base(clientChannel, attributes, version, index)
		{
		}

		/// <summary>
		/// Determines whether an archive item is equal to another Archive item.
		/// </summary>
		/// <param name="other">The item being compared to.</param>
		/// <returns><c>true</c> when both objects are equal.</returns>
		public virtual bool Equals(PIArchiveFileInfo15 other)
		{
			if (other == null)
			{
				return false;
			}

			if (this == other)
			{
				return true;
			}

			return base.Equals(other);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo other)
		{
			return this.Equals(other as PIArchiveFileInfo15);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo9 other)
		{
			return this.Equals(other as PIArchiveFileInfo15);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo10 other)
		{
			return this.Equals(other as PIArchiveFileInfo15);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo11 other)
		{
			return this.Equals(other as PIArchiveFileInfo15);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo12 other)
		{
			return this.Equals(other as PIArchiveFileInfo15);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo13 other)
		{
			return this.Equals(other as PIArchiveFileInfo15);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo14 other)
		{
			return this.Equals(other as PIArchiveFileInfo15);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return this.Equals(obj as PIArchiveFileInfo15);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <inheritdoc cref="PIArchiveFileInfo" />
	public class PIArchiveFileInfo16 : PIArchiveFileInfo15, IEquatable<PIArchiveFileInfo16>
	{
		internal PIArchiveFileInfo16()
		{
		}

		/// <summary>
		/// Reads no attributes beyond PIArchiveFileInfo15.
		/// </summary>
		internal PIArchiveFileInfo16(
			ClientChannel clientChannel,
			IVariantTable attributes,
			uint version,
			int? index)
			: base(clientChannel, attributes, version, index)
		{
		}

		/// <summary>
		/// Determines whether an archive item is equal to another Archive item.
		/// </summary>
		/// <param name="other">The item being compared to.</param>
		/// <returns><c>true</c> when both objects are equal.</returns>
		public virtual bool Equals(PIArchiveFileInfo16 other)
		{
			if (other == null)
			{
				return false;
			}

			if (this == other)
			{
				return true;
			}

			return base.Equals(other);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo other)
		{
			return this.Equals(other as PIArchiveFileInfo16);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo9 other)
		{
			return this.Equals(other as PIArchiveFileInfo16);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo10 other)
		{
			return this.Equals(other as PIArchiveFileInfo16);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo11 other)
		{
			return this.Equals(other as PIArchiveFileInfo16);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo12 other)
		{
			return this.Equals(other as PIArchiveFileInfo16);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo13 other)
		{
			return this.Equals(other as PIArchiveFileInfo16);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo14 other)
		{
			return this.Equals(other as PIArchiveFileInfo16);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo15 other)
		{
			return this.Equals(other as PIArchiveFileInfo16);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return this.Equals(obj as PIArchiveFileInfo16);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <inheritdoc cref="PIArchiveFileInfo" />
	public class PIArchiveFileInfo17 : PIArchiveFileInfo16, IEquatable<PIArchiveFileInfo17>
	{
		internal PIArchiveFileInfo17()
		{
		}

		/// <summary>
		/// Parse also uses this class for every version above 16. It reads the same keys as
		/// PIArchiveFileInfo16 and nothing more.
		/// </summary>
		internal PIArchiveFileInfo17(
			ClientChannel clientChannel,
			IVariantTable attributes,
			uint version,
			int? index)
			: base(clientChannel, attributes, version, index)
		{
		}

		/// <summary>
		/// Determines whether an archive item is equal to another Archive item.
		/// </summary>
		/// <param name="other">The item being compared to.</param>
		/// <returns><c>true</c> when both objects are equal.</returns>
		public virtual bool Equals(PIArchiveFileInfo17 other)
		{
			if (other == null)
			{
				return false;
			}

			if (this == other)
			{
				return true;
			}

			return base.Equals(other);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo other)
		{
			return this.Equals(other as PIArchiveFileInfo17);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo9 other)
		{
			return this.Equals(other as PIArchiveFileInfo17);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo10 other)
		{
			return this.Equals(other as PIArchiveFileInfo17);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo11 other)
		{
			return this.Equals(other as PIArchiveFileInfo17);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo12 other)
		{
			return this.Equals(other as PIArchiveFileInfo17);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo13 other)
		{
			return this.Equals(other as PIArchiveFileInfo17);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo14 other)
		{
			return this.Equals(other as PIArchiveFileInfo17);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo15 other)
		{
			return this.Equals(other as PIArchiveFileInfo17);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo16 other)
		{
			return this.Equals(other as PIArchiveFileInfo17);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return this.Equals(obj as PIArchiveFileInfo17);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <inheritdoc cref="PIArchiveFileInfo" />
	public class PIArchiveFileInfo7 : PIArchiveFileInfo, IEquatable<PIArchiveFileInfo7>
	{
		internal PIArchiveFileInfo7()
		{
		}

		internal PIArchiveFileInfo7(
			ClientChannel clientChannel,
			IVariantTable attributes,
			uint version,
			int? index)
			: base(clientChannel, attributes, version, index)
		{
			// A LastModifiedTime equal to BeginningOfPiTime leaves the property null, the same
			// marker rule the base class applies to its times.
			if (attributes.TryGetValue("LastModifiedTime", out DateTime lmt))
			{
				if (lmt != PIConstants.BeginningOfPiTime)
				{
					this.LastModifiedTime = lmt;
				}
			}
			else
			{
				ExecutionTrace.TraceWarning(this.GetType().Name, "LastModifiedTime not found for archive");
			}

			// A present but null uidAnnotation becomes an empty string, while a missing key leaves
			// AnnotationUid null. Equals treats the two as different.
			if (attributes.TryGetValue("uidAnnotation", out Guid? uidAnnotation))
			{
				if (!uidAnnotation.HasValue)
				{
					this.AnnotationUid = string.Empty;
					ExecutionTrace.TraceWarning(this.GetType().Name, "uidAnnotation entry was empty in Variant Table");
				}
				else
				{
					this.AnnotationUid = uidAnnotation.ToString();
				}
			}
			else
			{
				ExecutionTrace.TraceWarning(this.GetType().Name, "uidAnnotation not found for archive");
			}

			if (attributes.TryGetValue("UsedAnnotatons", out uint usedAnnotations))
			{
				this.AnnotationsUsed = usedAnnotations;
			}
			else
			{
				ExecutionTrace.TraceWarning(this.GetType().Name, "UsedAnnotatons not found for archive");
			}

			if (attributes.TryGetValue("MaxAnnotation", out uint maxAnnotations))
			{
				this.AnnotationMax = maxAnnotations;
			}
			else
			{
				ExecutionTrace.TraceWarning(this.GetType().Name, "MaxAnnotation not found for archive");
			}

			// The double is rounded to the nearest whole number with ties to even, so 2.5 becomes
			// 2 and 3.5 becomes 4. A negative value or one above uint.MaxValue throws
			// OverflowException.
			if (attributes.TryGetValue("AnnotationFileSize", out double annotationFileSize))
			{
				this.AnnotationFileSize = Convert.ToUInt32(annotationFileSize);
			}
			else
			{
				ExecutionTrace.TraceWarning(this.GetType().Name, "AnnotationFileSize not found for archive");
			}

			if (attributes.TryGetValue("Add Rate/Hour", out float addRate))
			{
				this.AddRatePerHour = addRate;
			}
			else
			{
				ExecutionTrace.TraceWarning(this.GetType().Name, "Add Rate/Hour not found for archive");
			}
		}

		/// <summary>
		/// Gets the last modified time.
		/// </summary>
		public DateTime? LastModifiedTime { get; }

		/// <summary>
		/// Gets the add rate per hour.
		/// </summary>
		public float AddRatePerHour { get; }

		/// <summary>
		/// Gets maximum number of annotations in file.
		/// </summary>
		public uint AnnotationMax { get; }

		/// <summary>
		/// Gets the Size of the Annotation File.
		/// </summary>
		public uint AnnotationFileSize { get; }

		/// <summary>
		/// Gets the number of Current Annotations.
		/// </summary>
		public uint AnnotationsUsed { get; }

		/// <summary>
		/// Gets the Annotation UID.
		/// </summary>
		public string AnnotationUid { get; }

		/// <summary>
		/// Determines whether an archive item is equal to another Archive item.
		/// </summary>
		/// <param name="other">The item being compared to.</param>
		/// <returns><c>true</c> when both objects are equal.</returns>
		public virtual bool Equals(PIArchiveFileInfo7 other)
		{
			if (other == null)
			{
				return false;
			}

			if (this == other)
			{
				return true;
			}

			// AddRatePerHour uses float.Equals, so two NaN rates count as equal, which == would
			// not. AnnotationUid uses string ==, an ordinal comparison that accepts null on either
			// side.
			return base.Equals(other) &&
			       this.LastModifiedTime == other.LastModifiedTime &&
			       this.AddRatePerHour.Equals(other.AddRatePerHour) &&
			       this.AnnotationMax == other.AnnotationMax &&
			       this.AnnotationFileSize == other.AnnotationFileSize &&
			       this.AnnotationsUsed == other.AnnotationsUsed &&
			       this.AnnotationUid == other.AnnotationUid;
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo other)
		{
			// This is the only base-type overload to route here, since PIArchiveFileInfo is the
			// direct base.
			return this.Equals(other as PIArchiveFileInfo7);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return this.Equals(obj as PIArchiveFileInfo7);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// Terms are evaluated left to right. The numeric terms add up as float, and the total
			// is then joined with AnnotationUid as text, so the value hashed is a string. A null
			// AnnotationUid joins as empty text.
			return base.GetHashCode() ^ ((this.LastModifiedTime?.GetHashCode() ?? 0) + this.AddRatePerHour + this.AnnotationMax + this.AnnotationFileSize + this.AnnotationsUsed + this.AnnotationUid).GetHashCode();
		}
	}

	/// <inheritdoc cref="PIArchiveFileInfo" />
	public class PIArchiveFileInfo8 : PIArchiveFileInfo7, IEquatable<PIArchiveFileInfo8>
	{
		internal PIArchiveFileInfo8()
		{
		}

		/// <summary>
		/// Reads no attributes beyond PIArchiveFileInfo7.
		/// </summary>
		internal PIArchiveFileInfo8(
			ClientChannel clientChannel,
			IVariantTable attributes,
			uint version,
			int? index)
			: base(clientChannel, attributes, version, index)
		{
		}

		/// <summary>
		/// Determines whether an archive item is equal to another Archive item.
		/// </summary>
		/// <param name="other">The item being compared to.</param>
		/// <returns><c>true</c> when both objects are equal.</returns>
		public virtual bool Equals(PIArchiveFileInfo8 other)
		{
			if (other == null)
			{
				return false;
			}

			if (this == other)
			{
				return true;
			}

			return base.Equals(other);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo other)
		{
			return this.Equals(other as PIArchiveFileInfo8);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo7 other)
		{
			// Together with the PIArchiveFileInfo overload, this sends comparisons made through
			// either base type to the version 8 check.
			return this.Equals(other as PIArchiveFileInfo8);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return this.Equals(obj as PIArchiveFileInfo8);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <inheritdoc cref="PIArchiveFileInfo" />
	public class PIArchiveFileInfo9 : PIArchiveFileInfo8, IEquatable<PIArchiveFileInfo9>
	{
		internal PIArchiveFileInfo9()
		{
		}

		internal PIArchiveFileInfo9(
			ClientChannel clientChannel,
			IVariantTable attributes,
			uint version,
			int? index)
			: base(clientChannel, attributes, version, index)
		{
			// Fillpct and AvgEvPerRec are read as float. When absent they stay 0, the same as a
			// reported zero.
			if (attributes.TryGetValue("Fillpct", out float percentFull))
			{
				this.PercentFull = percentFull;
			}
			else
			{
				ExecutionTrace.TraceWarning(this.GetType().Name, "Fillpct not found for archive");
			}

			if (attributes.TryGetValue("AvgEvPerRec", out float averageEventsPerRecordCount))
			{
				this.AverageEventsPerRecordCount = averageEventsPerRecordCount;
			}
			else
			{
				ExecutionTrace.TraceWarning(this.GetType().Name, "AvgEvPerRec not found for archive");
			}
		}

		/// <summary>
		/// Gets Percent full of all files in this archive.
		/// </summary>
		public float PercentFull { get; }

		/// <summary>
		/// Gets the average events per record count.
		/// </summary>
		public float AverageEventsPerRecordCount { get; }

		/// <summary>
		/// Determines whether an archive item is equal to another Archive item.
		/// </summary>
		/// <param name="other">The item being compared to.</param>
		/// <returns><c>true</c> when both objects are equal.</returns>
		public virtual bool Equals(PIArchiveFileInfo9 other)
		{
			if (other == null)
			{
				return false;
			}

			if (this == other)
			{
				return true;
			}

			// float.Equals treats two NaN values as equal, so unset or NaN percentages still
			// compare equal.
			return base.Equals(other) &&
				this.PercentFull.Equals(other.PercentFull) &&
				this.AverageEventsPerRecordCount.Equals(other.AverageEventsPerRecordCount);
		}

		/// <inheritdoc />
		public override bool Equals(PIArchiveFileInfo other)
		{
			return this.Equals(other as PIArchiveFileInfo9);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return this.Equals(obj as PIArchiveFileInfo9);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// Besides the two version 9 values, this hash mixes in the version 7 annotation fields
			// again. Once AnnotationUid joins the sum, the result is a string, so the later terms
			// are appended as text rather than added.
			return base.GetHashCode() ^ (this.AddRatePerHour + this.AnnotationsUsed + this.AnnotationUid + this.AnnotationFileSize + (this.LastModifiedTime?.GetHashCode() ?? 0) + this.PercentFull + this.AverageEventsPerRecordCount).GetHashCode();
		}
	}
}
