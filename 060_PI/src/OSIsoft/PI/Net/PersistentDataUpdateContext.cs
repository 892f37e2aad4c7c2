/*
 * Persistent form of a data update context that exposes its consumer UID so it can later be
 * reattached.
 */
using System;

namespace OSIsoft.PI.Net
{
    public sealed class PersistentDataUpdateContext<T> : DataUpdateContext<T>
    {
        public Guid RegistrationKey => Consumer.ConsumerUid;

        public void Disconnect()
        {
            // Cleans up as a disconnect.
            Cleanup(true);
        }

        internal PersistentDataUpdateContext(ClientChannel channel, int databaseFlag, ushort flag, TimeSpan timeout, UpdateProducer producer, IEventFactory<T> factory, Guid registrationKey = default)
            : base(channel, databaseFlag, flag, timeout, producer, factory, registrationKey)
        { }
    }
}
