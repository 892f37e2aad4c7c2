/*
 * Public enumerations, one native callback signature and two interfaces. The enumerations cover
 * archive statistics, backup events and reports, and buffer configuration, control and health. The
 * interfaces describe buffer errors and tables that refresh in bulk. Enums without explicit values
 * number from 0 in declaration order, so their integer values depend only on member order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace OSIsoft.PI.Net
{
	/// <summary>
	/// Unknown ends up as 24, and inserting or reordering a member shifts every value after it.
	/// </summary>
	public enum ArchiveStatistic
	{
		Events,
		OutOfOrderEvents,
		EventCascades,
		EventsRead,
		Reads,
		CacheRecords,
		CacheRecordsCreated,
		CacheRecordMemoryReads,
		CacheCleans,
		ArchiveRecordDiskReads,
		ArchiveRecordDiskWrites,
		UnflushedEvents,
		UnflushedPoints,
		PointFlushes,
		PrimaryArchive,
		ArchiveShiftPrediction,
		Archiving,
		ArchiveBackup,
		FlushedEvents,
		ShiftOrSystemBackup,
		FailedArchiveShift,
		OverflowIndexRecords,
		OverflowDataRecords,
		ArchiveLoaded,
		Unknown
	}
	/// <summary>
	/// Unknown is 0, so a default-initialized value reads as Unknown.
	/// </summary>
	public enum BackupEvent
	{
		Unknown,
		PrepareBackup,
		PrepareSnapshot,
		Freeze,
		Thaw,
		PostSnapshot,
		PreRestore,
		PrepareBackupPending,
		Abort,
		BackupComplete,
		BackupShutdown,
		PostRestore,
		Identify,
		Query,
		HeartBeat,
		UtilityCommand
	}
	public enum BackupFileReport
	{
		Unknown,
		BackedUp,
		Skipped,
		Failed
	}
	public enum BackupType
	{
		Unknown,
		Legacy,
		Copy,
		Incremental,
		Differential,
		Full
	}
	/// <summary>
	/// The delegate uses Cdecl so native code can call it through a function pointer. Its info
	/// argument is a raw pointer, which is why the delegate is declared unsafe.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	internal unsafe delegate void BroadcastDelegate(int sessionID, PIstream.MessageCode broadcastType, NativeBroadcastInfo* info);
	/// <summary>
	/// Each member is a separate bit, so locations combine with bitwise OR. For example,
	/// PIClientIni | KnownServersTable is 5, and a test for one location uses bitwise AND.
	/// </summary>
	[Flags]
	public enum BufferConfigurationLocation
	{
		PIClientIni = 1,
		PIBufCfgXml = 2,
		KnownServersTable = 4
	}
	/// <summary>
	/// These flags use the same bit layout as the location flags, so PIBufss | PhysicalServer gives
	/// 5.
	/// </summary>
	[Flags]
	public enum BufferConfigurationTarget
	{
		PIBufss = 1,
		LogicalServer = 2,
		PhysicalServer = 4
	}
	public enum BufferControlCommand
	{
		StartBuffering,
		StopBuffering,
		DismountBufferQueue
	}
	public enum BufferHealthAutotuneMode
	{
		Off,
		Starting,
		Initialized,
		Running,
		Optimized
	}
	public enum BufferHealthIssueID
	{
		GlobalLogicalServerHasIssue,
		GlobalFailedToInitializeServer,
		GlobalFailedProgramDataPath,
		GlobalFailedToLoadConfigFiles,
		GlobalProblemInConfigFiles,
		GlobalFailedToLoadInternalFiles,
		GlobalFailedToStartThreads,
		LogicalPhysicalServerHasIssue,
		LogicalFailedBufferedServerList,
		PhysicalStateNotConnected,
		PhysicalStateNotSendingOk,
		PhysicalStateSendingDisabled,
		PhysicalStateQueueingDisabled,
		PhysicalQueueWriteError,
		PhysicalQueueReadError,
		PhysicalPostPointInPostError,
		GeneralQueueLowCapacity
	}
	public enum BufferHealthPostMode
	{
		NotSending,
		LockError,
		Created,
		Initialized,
		NoEvents,
		PeekedFirstEvents,
		FinishedSendingAndEventsPeeked,
		Sending,
		SendError,
		WaitError,
		SendOk,
		SeekingSentEvents,
		SeekError,
		SeekOk,
		PeekError,
		PeekOk,
		PeekingNextEvents,
		SentEventsAndPeekedEventsBefore,
		SentEventsAndNoMoreToSend
	}
	/// <summary>
	/// Ok is 0, so an uninitialized status reads as Ok.
	/// </summary>
	public enum BufferHealthStatus
	{
		Ok,
		Warning,
		Error,
		Critical
	}
	public interface IPIBufferError
	{
		PIStatus Status
		{
			get;
		}
		string Message
		{
			get;
		}
	}
	/// <summary>
	/// The U1 attribute on Refresh makes its bool cross interop as a single byte.
	/// </summary>
	public interface IPIGTableBulk<TCollection>
	{
		long ChangeCounter
		{
			get;
		}
		ClientChannel Channel
		{
			get;
		}
		IEnumerable<BulkSearchFilter> SearchFilter
		{
			get;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		bool Refresh();
	}
}
