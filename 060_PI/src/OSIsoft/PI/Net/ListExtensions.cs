/*
 * Adds extension methods on stream collections that hand each request to a DataUpdateContext or to
 * StreamList static methods, passing the caller's ClientChannel through unchanged.
 */
using System;
using System.ServiceModel;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace OSIsoft.PI.Net
{
    public static class ListExtensions
    {
        public static UpdateContext<ICollection<Event>> GetDataUpdateContext(this IEnumerable<Stream> source, ClientChannel channel, DataUpdateContextType type)
        {
            // The context is created before the streams are added, so the caller receives it
            // already populated; the status returned by Add is discarded.
            var context = new DataUpdateContext(channel, type);
            context.Add(source);
            return context;
        }

        public static UpdateContext<ICollection<Event>> GetDataUpdateContext(this IEnumerable<Stream> source, ClientChannel channel)
        {
            var context = new DataUpdateContext(channel);
            context.Add(source);
            return context;
        }

        public static IList<Event> GetEvent(this IList<Stream> source, ClientChannel channel)
        {
            // Returns the list StreamList produces, without copying it.
            return StreamList.GetEventFromList(channel, source);
        }

        public static Task<IList<Event>> GetEventAsync(this IList<Stream> source, ClientChannel channel)
        {
            return StreamList.GetEventFromListAsync(channel, source);
        }

        public static IList<Event> GetArchiveEvent(this IList<Stream> source, ClientChannel channel, DateTime timeStamp,  
            ArchiveMode mode)
        {
            return StreamList.GetArchiveEventFromList(channel, source, timeStamp, mode);
        }

        public static IList<Event> GetArchiveEvent(this IList<Stream> source, ClientChannel channel, DateTime timeStamp)
        {
            // Unlike the other overloads, this one copies the result into a new List<Event>, so
            // the caller gets a separate list.
            return new List<Event>(StreamList.GetArchiveEventFromList(channel, source, timeStamp));
        } 

        public static Task<IList<Event>> GetArchiveEventAsync(this IList<Stream> source, ClientChannel channel, DateTime timeStamp, ArchiveMode mode)
        {
            // The task from StreamList is returned directly, with no await or wrapping in this
            // method.
            return StreamList.GetArchiveEventFromListAsync(channel, source, timeStamp, mode);
        }

        public static Task<IList<Event>> GetArchiveEventAsync(this IList<Stream> source, ClientChannel channel, DateTime timeStamp)
        {
            return StreamList.GetArchiveEventFromListAsync(channel, source, timeStamp);
        }

    }
}
