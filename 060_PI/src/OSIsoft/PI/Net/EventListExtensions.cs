/*
 * Reads the annotations for a list of events while making as few server calls as possible.
 * GetAnnotations first requires every event to share the session of the first event's channel. It
 * then folds repeated Event objects into one entry each. Annotations already on hand are taken
 * locally, and the rest are fetched in a single batched operation over that channel. Finally the
 * results are spread back out so that the output lines up with the input list.
 */
using JetBrains.Annotations;
using OSIsoft.PI.Net.ServiceOperations;
using OSIsoft.PI.Resources;
using System;
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
    public static class EventListExtensions
    {
        #region GetAnnotations

        /// <summary>
        /// Retrieves the annotations from associated events.
        /// </summary>
        /// <param name="events">The list of <see cref="Event"/>s</param>
        /// <returns>A list of annotations. The length of returned list is identical to that of given event list.</returns>
        /// <exception cref="ArgumentException">
        /// When <paramref name="events"/> contains <see cref="Event"/>s originated from different 
        /// <see cref="ClientChannel"/>s.
        /// </exception>
        [NotNull, ItemCanBeNull]
        public static IReadOnlyList<object> GetAnnotations([NotNull]this IReadOnlyList<Event> events)
        {
            // An empty list returns at once, before the first event's channel is read, so no
            // channel is needed.
            if (events.Count == 0)
            {
                return new List<object>();
            }

            // ReSharper disable once PossibleNullReferenceException
            var channel = events[0].Channel;

            // uniqueEvents keeps each distinct Event object once, matched by reference. indexMap
            // sends each input position to its slot in uniqueEvents. For example, [A, B, A] gives
            // uniqueEvents [A, B] and indexMap {0:0, 1:1, 2:0}.
            var uniqueEvents = new List<Event>();
            var indexMap = new SortedList<int, int>
            {
                {0, 0}
            };
            uniqueEvents.Add(events[0]);
            for (var i = 1; i < events.Count; i++)
            {
                // ReSharper disable once PossibleNullReferenceException
                if (events[i].Channel.Connection.SessionID != channel.Connection.SessionID)
                {
                    throw new ArgumentException(Localizable.EventListExtensions_GetAnnotations_events_are_not_assiciated_with_the_same_server, nameof(events));
                }
                // The linear reference search makes the dedup quadratic in the number of events.
                var index = uniqueEvents.FindIndex(x => ReferenceEquals(x, events[i]));
                if (index == -1)
                {
                    uniqueEvents.Add(events[i]);
                    indexMap.Add(i, uniqueEvents.Count - 1);
                }
                else
                {
                    indexMap.Add(i, index);
                }
            }

            // indexMap2 sends each position in toBePulled back to its slot in uniqueEvents. After
            // the batch call, this is how the fetched annotations reach the right slots.
            var indexMap2 = new SortedList<int, int>();
            var toBePulled = new List<Event>();
            var untransformedAnnotations = new object[uniqueEvents.Count];
            for (var i = 0; i < uniqueEvents.Count; i++)
            {
                var item = uniqueEvents[i];
                // A zero handle means there is nothing to fetch, and a non-null Annotation is
                // already loaded, so only the remaining events go to the server.
                if (item.AnnotationHandle == 0 || item.Annotation != null)
                {
                    untransformedAnnotations[i] = item.Annotation.AsAnnotationFromServer();
                }
                else
                {
                    indexMap2.Add(toBePulled.Count, i);
                    toBePulled.Add(item);
                }
            }
            if (indexMap2.Count > 0)
            {
                // A single operation carries every pending event. Afterwards the results are read
                // from each event's Annotation property.
                using (var handle = new OperationHandle(channel, PIObjectType.User, true))
                {
                    ServiceOperationFactory.Operations.GetAnnotations(handle, toBePulled);

                    // If this operation fails, it should fail for all
                    if (handle.Error != null)
                    {
                        // Any error aborts the whole call, so no partial result is returned.
                        throw handle.Error;
                    }
                    foreach (var pair in indexMap2)
                    {
                        untransformedAnnotations[pair.Value] = toBePulled[pair.Key].Annotation;
                    }
                }
            }

            // Equal counts mean there were no duplicates, so indexMap is the identity and the
            // array is already in input order.
            if (uniqueEvents.Count == events.Count)
            {
                return untransformedAnnotations;
            }

            var transformedAnnotations = new object[events.Count];
            for (var i = 0; i < events.Count; i++)
            {
                transformedAnnotations[i] = untransformedAnnotations[indexMap[i]];
            }
            return transformedAnnotations;
        }

        #endregion

    }
}
