/*
 * Adapts an item deserializer into a collection deserializer. Each Deserialize call wraps the
 * store and ID arrays in a new UpdateEnumerable without reading them; the events are read only
 * when the result is enumerated. The producer ID is forwarded from the wrapped deserializer.
 */
using System.Collections.Generic;
using OSIsoft.PI.Native;
namespace OSIsoft.PI.Net
{
	internal sealed class UpdateEnumerableDeserializer<T> : IUpdateCollectionDeserializer<IEnumerable<T>> where T : class
	{
		private IUpdateDeserializer<T> _deserializer;
		public PIproducers UpdateProducerID
		{
			get
			{
				return this._deserializer.UpdateProducerID;
			}
		}
		public UpdateEnumerableDeserializer(IUpdateDeserializer<T> deserializer)
		{
			this._deserializer = deserializer;
		}
		public IEnumerable<T> Deserialize(EventUpdateStore data, UnsafeIntegerArray primaryIDs, UnsafeIntegerArray secondaryIDs)
		{
			return new UpdateEnumerable<T>(this._deserializer, data, primaryIDs, secondaryIDs);
		}
	}
}
