/*
 * Lazily turns the entries of an UpdateCollection into Stream or DigitalTableUpdate objects, one
 * per index. Nothing is read until enumeration starts.
 */
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
	internal static class UpdateCollectionExtensions 
	{
		public static IEnumerable<Stream> ToStreams(this UpdateCollection updates, ClientChannel connection)
		{
			// Count is captured once, when enumeration starts.
			var count = updates.Count;
			for (var i = 0; i < count; i++)
			{
				updates.GetStreamUpdateAt(i, out var streamId, out var path, out var updateType);
				// Each Stream is tied to the given channel and tagged with its update type.
				yield return new Stream(connection, streamId, path) { UpdateType = updateType };
			}
		} 

		public static IEnumerable<DigitalTableUpdate> ToDigitalUpdates(this UpdateCollection updates)
		{
			var count = updates.Count;
			for (var i = 0; i < count; i++)
			{
				updates.GetDigitalUpdateAt(i, out var updateId, out var digitalStateName, out var digitalSetName, out var type);
				yield return new DigitalTableUpdate(updateId, digitalStateName, digitalSetName, type);
			}
		}
	}
}
