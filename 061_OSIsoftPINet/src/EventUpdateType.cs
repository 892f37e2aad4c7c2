/*
 * Fifteen update kinds are numbered from 0. None is 0 and the default, and Snapshot is 1.
 */
namespace OSIsoft.PI.Net
{
	public enum EventUpdateType
	{
		None,
		Snapshot,
		Archive_NoReplace,
		Archive_Replace,
		Archive_Append,
		Archive_Remove,
		Archive_StoreRecord,
		Archive_Shift,
		TimeSeries_AppendDiscardEOS,
		TimeSeries_AppendPersistEOS,
		TimeSeries_Insert,
		TimeSeries_Update,
		TimeSeries_Delete,
		TimeSeries_UpdateSpecifiedOld,
		TimeSeries_UpdateSpecifiedNew
	}
}
