/*
 * Static factory methods that create update contexts bound to a ClientChannel. There is one family
 * per producer: Snapshot, Archive and TimeSeries data contexts, plus Point and DigitalSet contexts
 * that yield Stream or DigitalTableUpdate sequences. Each overload without a timeout forwards to
 * its timeout overload with DefaultTimeout, and every method checks for a null channel before
 * building anything. Data contexts are returned straight from their constructors, while stream and
 * digital contexts are signed up here before being returned. Persistent variants differ by passing
 * true and a consumer key to the context.
 */
using System;
using System.Collections.Generic;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// This is the "root" provider class that the SDK uses to communicate with the archive update system.
    /// It is deliberately kept stateless and side-effect free to help avoid problems due to poor descruction during exceptions.
    /// </summary>
    public static class UpdateProvider
    {
        /// <summary>
        /// Ten minutes, used by every overload that takes no timeout argument.
        /// </summary>
        private static readonly TimeSpan DefaultTimeout = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Zero, passed to the DataUpdateContext and PersistentDataUpdateContext constructors in
        /// the integer slots a producer does not use. The snapshot overload fills both slots with
        /// it; the archive and time-series overloads fill only the second.
        /// </summary>
        private const UInt16 NotInUse = 0;

        public static DataUpdateContext<T> GetDataUpdateContext<T>(ClientChannel channel, ArchiveUpdateFilter filter, IEventFactory<T> factory) where T : class
        {
            return GetDataUpdateContext(channel, filter, factory, DefaultTimeout);
        }

        public static DataUpdateContext<T> GetDataUpdateContext<T>(ClientChannel channel, ArchiveUpdateFilter filter, IEventFactory<T> factory, TimeSpan timeout) where T : class
        {
            // The ArchiveUpdateFilter value is handed to the context as its int representation in
            // the first integer slot.
            if (channel == null) throw new ArgumentNullException(nameof(channel));
            return new DataUpdateContext<T>(channel, (int)filter, NotInUse, timeout, UpdateProducer.Archive, factory);
        }

        public static DataUpdateContext<T> GetDataUpdateContext<T>(ClientChannel channel, DataUpdateContextType type, IEventFactory<T> factory) where T : class
        {
            return GetDataUpdateContext(channel, type, factory, DefaultTimeout);
        }

        public static DataUpdateContext<T> GetDataUpdateContext<T>(ClientChannel channel, DataUpdateContextType type, IEventFactory<T> factory, TimeSpan timeout) where T : class
        {
            // Maps the context type onto another overload and keeps the caller's timeout. Snapshot
            // goes to the filterless overload, Archive uses ArchiveUpdateFilter.Default, and
            // TimeSeries uses TimeSeriesUpdateFilter.All, so it also gets that overload's server
            // version check. Any other value throws ArgumentException.
            switch (type)
            {
                case DataUpdateContextType.Snapshot:
                    return GetDataUpdateContext(channel, factory, timeout);
                case DataUpdateContextType.Archive:
                    return GetDataUpdateContext(channel, ArchiveUpdateFilter.Default, factory, timeout);
                case DataUpdateContextType.TimeSeries:
                    return GetDataUpdateContext(channel, TimeSeriesUpdateFilter.All, factory, timeout);
                default:
                    throw new ArgumentException($"DataUpdateContextType.{type} is not supported", nameof(type));
            }
        }

        public static DataUpdateContext<T> GetDataUpdateContext<T>(ClientChannel channel, IEventFactory<T> factory) where T : class
        {
            return GetDataUpdateContext(channel, factory, DefaultTimeout);
        }

        public static DataUpdateContext<T> GetDataUpdateContext<T>(ClientChannel channel, IEventFactory<T> factory, TimeSpan timeout) where T : class
        {
            if (channel == null) throw new ArgumentNullException(nameof(channel));
            // Snapshot contexts take no filter, so both integer slots are NotInUse.
            return new DataUpdateContext<T>(channel, NotInUse, NotInUse, timeout, UpdateProducer.Snapshot, factory);
        }

        public static UpdateContext<IEnumerable<Stream>> GetStreamUpdateContext(ClientChannel channel)
        {
            return GetStreamUpdateContext(channel, DefaultTimeout);
        }

        public static UpdateContext<IEnumerable<DigitalTableUpdate>> GetDigitalUpdateContext(ClientChannel channel)
        {
            return GetDigitalUpdateContext(channel, DefaultTimeout);
        }

        public static UpdateContext<IEnumerable<Stream>> GetStreamUpdateContext(ClientChannel channel, TimeSpan timeout)
        {
            if (channel == null) throw new ArgumentNullException(nameof(channel));

            // The conversion lambda captures the channel so ToStreams can use it for each update
            // collection. False and new Guid() mark the context as non-persistent.
            var context = new UpdateContext<IEnumerable<Stream>>(channel, timeout, UpdateProducer.Point,
                collection => UpdateCollectionExtensions.ToStreams(collection, channel), false, new Guid());
            try
            {
                // Signup happens before the caller gets the context, so a returned context is
                // already signed up.
                context.Signup(true);
            }
            catch (Exception)
            {
                // Disposing before rethrowing means a failed signup leaves no undisposed context
                // behind, since the caller never receives a reference to it.
                context.Dispose();
                throw;
            }
            return context;
        }

        public static UpdateContext<IEnumerable<DigitalTableUpdate>> GetDigitalUpdateContext(ClientChannel channel, TimeSpan timeout)
        {
            if (channel == null) throw new ArgumentNullException(nameof(channel));

            // Same pattern as the stream context, but for the DigitalSet producer.
            // ToDigitalUpdates needs no channel, so the lambda captures nothing.
            var context = new UpdateContext<IEnumerable<DigitalTableUpdate>>(channel, timeout, UpdateProducer.DigitalSet,
                collection => UpdateCollectionExtensions.ToDigitalUpdates(collection), false, new Guid());
            try
            {
                context.Signup(true);
            }
            catch (Exception)
            {
                context.Dispose();
                throw;
            }
            return context;
        }

        public static UpdateContext<IEnumerable<Stream>> GetPersistentStreamUpdateContext(ClientChannel channel)
        {
            return GetPersistentStreamUpdateContext(channel, DefaultTimeout);
        }

        public static UpdateContext<IEnumerable<DigitalTableUpdate>> GetPersistentDigitalUpdateContext(ClientChannel channel)
        {
            return GetPersistentDigitalUpdateContext(channel, DefaultTimeout);
        }

        public static UpdateContext<IEnumerable<Stream>> GetPersistentStreamUpdateContext(ClientChannel channel, TimeSpan timeout)
        {
            if (channel == null) throw new ArgumentNullException(nameof(channel));

            // Persistent version of the stream context: true is passed instead of false, with new
            // Guid(), which equals default(Guid), as the consumer key.
            var context = new UpdateContext<IEnumerable<Stream>>(channel, timeout, UpdateProducer.Point,
                updates => UpdateCollectionExtensions.ToStreams(updates, channel), true, new Guid());
            try
            {
                context.Signup(true);
            }
            catch (Exception)
            {
                context.Dispose();
                throw;
            }
            return context;
        }

        public static UpdateContext<IEnumerable<DigitalTableUpdate>> GetPersistentDigitalUpdateContext(ClientChannel channel, TimeSpan timeout)
        {
            if (channel == null) throw new ArgumentNullException(nameof(channel));

            var context = new UpdateContext<IEnumerable<DigitalTableUpdate>>(channel, timeout, UpdateProducer.DigitalSet,
                 updates => UpdateCollectionExtensions.ToDigitalUpdates(updates), true, new Guid());
            try
            {
                context.Signup(true);
            }
            catch (Exception)
            {
                context.Dispose();
                throw;
            }
            return context;
        }

        /// <summary>
        /// Keyed overloads forward to their timeout overloads, where consumerUid is validated.
        /// </summary>
        public static UpdateContext<IEnumerable<Stream>> GetPersistentStreamUpdateContext(ClientChannel channel, Guid consumerUid)
        {
            return GetPersistentStreamUpdateContext(channel, consumerUid, DefaultTimeout);
        }

        public static UpdateContext<IEnumerable<DigitalTableUpdate>> GetPersistentDigitalUpdateContext(ClientChannel channel, Guid consumerUid)
        {
            return GetPersistentDigitalUpdateContext(channel, consumerUid, DefaultTimeout);
        }

        public static UpdateContext<IEnumerable<Stream>> GetPersistentStreamUpdateContext(ClientChannel channel, Guid consumerUid, TimeSpan timeout)
        {
            if (channel == null) throw new ArgumentNullException(nameof(channel));
            // Rejects default(Guid), the same value the keyless overloads pass, so an explicit key
            // always differs from it.
            if (consumerUid == default(Guid)) throw new ArgumentException("Default Guid value not allowed for persistent update context.", nameof(consumerUid));

            var context = new UpdateContext<IEnumerable<Stream>>(channel, timeout, UpdateProducer.Point,
                updates => UpdateCollectionExtensions.ToStreams(updates, channel), true, consumerUid);
            try
            {
                context.Signup(true);
            }
            catch (Exception)
            {
                context.Dispose();
                throw;
            }
            return context;
        }

        public static UpdateContext<IEnumerable<DigitalTableUpdate>> GetPersistentDigitalUpdateContext(ClientChannel channel, Guid consumerUid, TimeSpan timeout)
        {
            if (channel == null) throw new ArgumentNullException(nameof(channel));
            if (consumerUid == default(Guid)) throw new ArgumentException("Default Guid value not allowed for persistent update context.", nameof(consumerUid));

            var context = new UpdateContext<IEnumerable<DigitalTableUpdate>>(channel, timeout, UpdateProducer.DigitalSet,
                updates => UpdateCollectionExtensions.ToDigitalUpdates(updates), true, consumerUid);
            try
            {
                context.Signup(true);
            }
            catch (Exception)
            {
                context.Dispose();
                throw;
            }
            return context;
        }

        public static DataUpdateContext<T> GetDataUpdateContext<T>(ClientChannel channel, TimeSeriesUpdateFilter filter, IEventFactory<T> factory) where T : class
        {
            return GetDataUpdateContext(channel, filter, factory, DefaultTimeout);
        }

        public static DataUpdateContext<T> GetDataUpdateContext<T>(ClientChannel channel, TimeSeriesUpdateFilter filter, IEventFactory<T> factory, TimeSpan timeout) where T : class
        {
            if (channel == null) throw new ArgumentNullException(nameof(channel));

            Version minVersion;
            // Servers without time-series update support fail fast with
            // PIVersionNotSupportedException. The exception carries the minimum version reported
            // by SupportTimeSeriesUpdates.
            if (!channel.ServerVersion.SupportTimeSeriesUpdates(out minVersion))
                throw new PIVersionNotSupportedException(Localizable.TimeSeriesUpdateNotSupported, minVersion);

            // Uses the TimeSeries producer, with the filter cast to int in the first integer slot.
            return new DataUpdateContext<T>(channel, (int)filter, NotInUse, timeout, UpdateProducer.TimeSeries, factory);
        }

        public static PersistentDataUpdateContext<T> GetPersistentDataUpdateContext<T>(ClientChannel channel, TimeSeriesUpdateFilter filter, IEventFactory<T> factory, TimeSpan timeout) where T : class
        {
            if (channel == null) throw new ArgumentNullException(nameof(channel));

            // Returned straight from the constructor with no Signup call in this method, and new
            // Guid() as the registration key.
            return new PersistentDataUpdateContext<T>(channel, (int)filter, NotInUse, timeout, UpdateProducer.TimeSeries, factory, new Guid());
        }

        public static PersistentDataUpdateContext<T> GetPersistentDataUpdateContext<T>(ClientChannel channel, TimeSeriesUpdateFilter filter, Guid registrationKey, IEventFactory<T> factory, TimeSpan timeout) where T : class
        {
            if (channel == null) throw new ArgumentNullException(nameof(channel));
            // Same default-Guid rule as the persistent stream and digital overloads.
            if (registrationKey == default(Guid)) throw new ArgumentException("Default Guid value not allowed for persistent update context.", nameof(registrationKey));

            return new PersistentDataUpdateContext<T>(channel, (int)filter, NotInUse, timeout, UpdateProducer.TimeSeries, factory, registrationKey);
        }
    }
}
