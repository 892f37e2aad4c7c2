/*
 * Converts raw PI events into AFValue objects. Each typed Create*Event method builds one AFValue
 * and passes it to the subclass's PostProcessValue, along with the stream ID and whether the event
 * state is a server error; whatever PostProcessValue returns is the result. Float32, Float64 and
 * Int32 events take a direct path: the status comes from ConvertGoodStatus and the annotation
 * handle from GetAdditionalInfo. Every other kind goes through CreateFromObject, which also
 * handles bad states, digital states, server-error statuses and null payloads. The subclass
 * supplies the PIServer, whose state sets resolve digital states and whose ID goes into annotation
 * handles.
 */
using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;
using Event = OSIsoft.PI.Net.Event;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// Class responsible for creating AFValue from pi data
    /// </summary>
    internal abstract class AFFromPIEventFactory : IEventFactory<AFValue>
    {
        /// <summary>
        /// Read whenever a digital state must be resolved or an annotation handle built, so it must
        /// be available before any event is converted.
        /// </summary>
        protected abstract PIServer Server { get; }

        /// <summary>
        /// Last step for every value this factory produces, and its return value is what callers
        /// receive. The flag is false for range deletes and otherwise follows the event state's
        /// server-error test.
        /// </summary>
        protected abstract AFValue PostProcessValue(Int32 streamID, AFValue value, bool isEventStateServerError);

        public AFValue CreateBlobEvent(DateTime timestamp, EventState state, Byte[] value, int streamID, Event e, EventUpdateType updateType)
        {

            return PostProcessValue(streamID, CreateFromObject(timestamp, state, value, e), state.IsServerError());
        }

        public AFValue CreateDigitalEvent(DateTime timestamp, EventState state, EventState value, int streamID, Event e, EventUpdateType updateType)
        {
            if ((value.StateSet == 0) && (value.State == 0)) // Not an actual digital state
            {
                // With a zero set and a zero state, the value becomes an empty-named enumeration
                // value with code 0. IsGood is forced to false after construction because
                // CreateFromObject may have given it a good status.
                AFEnumerationValue nullDigitalState = new AFEnumerationValue(String.Empty, 0);
                AFValue digitalAFValue = CreateFromObject(timestamp, state, nullDigitalState, e);
                digitalAFValue.IsGood = false;
                return PostProcessValue(streamID, digitalAFValue, state.IsServerError());
            }
            return PostProcessValue(streamID, CreateFromObject(timestamp, state, value, e), state.IsServerError());
        }

        public AFValue CreateErrorEvent(DateTime timestamp, EventState state, object value, int streamID, Event e, EventUpdateType updateType)
        {
            return PostProcessValue(streamID, CreateFromObject(timestamp, state, value, e), state.IsServerError());
        }

        /// <summary>
        /// Direct path: the status comes only from ConvertGoodStatus, so it always starts from Good
        /// or Questionable and never from Bad, and CreateFromObject's digital-state and null
        /// handling is not applied.
        /// </summary>
        public AFValue CreateFloat32Event(DateTime timestamp, EventState state, Single value, int streamID, Event e, EventUpdateType updateType)
        {
            bool isAnnotated;
            AFValue result = AFValue.Create(null, value, new AFTime(timestamp, false), null, ConvertGoodStatus(state, out isAnnotated), GetAdditionalInfo(isAnnotated, e));
            return PostProcessValue(streamID, result, state.IsServerError());
        }

        public AFValue CreateFloat64Event(DateTime timestamp, EventState state, Double value, int streamID, Event e, EventUpdateType updateType)
        {
            bool isAnnotated;
            AFValue result = AFValue.Create(null, value, new AFTime(timestamp, false), null, ConvertGoodStatus(state, out isAnnotated), GetAdditionalInfo(isAnnotated, e));
            return PostProcessValue(streamID, result, state.IsServerError());
        }

        public AFValue CreateInt16Event(DateTime timestamp, EventState state, Int16 value, int streamID, Event e, EventUpdateType updateType)
        {
            return PostProcessValue(streamID, CreateFromObject(timestamp, state, value, e), state.IsServerError());
        }

        public AFValue CreateInt32Event(DateTime timestamp, EventState state, Int32 value, int streamID, Event e, EventUpdateType updateType)
        {
            bool isAnnotated;
            AFValue result = AFValue.Create(null, value, new AFTime(timestamp, false), null, ConvertGoodStatus(state, out isAnnotated), GetAdditionalInfo(isAnnotated, e));
            return PostProcessValue(streamID, result, state.IsServerError());
        }

        public AFValue CreateStringEvent(DateTime timestamp, EventState state, String value, int streamID, Event e, EventUpdateType updateType)
        {
            return PostProcessValue(streamID, CreateFromObject(timestamp, state, value, e), state.IsServerError());
        }

        public AFValue CreateTimestampEvent(DateTime timestamp, EventState state, DateTime value, int streamID, Event e, EventUpdateType updateType)
        {
            return PostProcessValue(streamID, CreateFromObject(timestamp, state, value, e), state.IsServerError());
        }

        /// <summary>
        /// A range delete becomes a single value stamped at endTime whose payload is startTime,
        /// with an empty state and no event. For example, deleting from t1 to t2 yields a value at
        /// t2 holding t1.
        /// </summary>
        public AFValue CreateRangeDeleteEvent(DateTime startTime, DateTime endTime, int streamID)
        {
            return PostProcessValue(streamID, CreateFromObject(endTime, EventState.Empty, startTime, null), false);
        }

        /// <summary>
        /// Builds a value from any boxed payload by branching on whether the state is good. Status
        /// flags are composed first, then the payload is chosen, and the annotation handle is
        /// attached last, whichever branch produced the result.
        /// </summary>
        private AFValue CreateFromObject(DateTime timestamp, EventState state, object eventValue, Event eventAnnotation)
        {
            AFValue result = null;
            // The AFValue constructors below receive the timestamp as ticks.
            Int64 eventTime = timestamp.Ticks;
            bool isAnnotated = state.IsAnnotated;

            if (state.IsGood())
            {
                AFValueStatus valueStatus = AFValueStatus.Good;

                // Questionable replaces Good rather than adding to it. Substitution then maps to
                // UncertainSubstituteValue for questionable data and to Substituted otherwise. For
                // example, a questionable, substituted, annotated state gives Questionable |
                // UncertainSubstituteValue | Annotated.
                if (state.IsQuestionable)
                {
                    valueStatus = AFValueStatus.Questionable;
                    if (state.IsSubstituted)
                    {
                        valueStatus |= AFValueStatus.UncertainSubstituteValue;
                    }
                }
                else if (state.IsSubstituted)
                {
                    valueStatus |= AFValueStatus.Substituted;
                }

                if (isAnnotated)
                {
                    valueStatus |= AFValueStatus.Annotated;
                }

                // When the state carries a digital state, that state wins over eventValue: the
                // payload becomes the server's digital state for that set and code.
                if (state.HasState())
                {
                    result = new AFValue(Server.StateSets.GetDigitalState(state.StateSet, state.State), eventTime, valueStatus);
                }
                else
                {
                    // need to check for nulls, piadvansyn sends nulls value with good status
                    if (eventValue == null)
                    {
                        // A null payload with a good state becomes the system no-data value, and
                        // the status computed above is not applied to it.
                        result = AFValue.CreateSystemNoDataFound(null, new AFTime(eventTime));
                    }
                    else
                    {
                        result = new AFValue(eventValue, eventTime, valueStatus);
                    }
                }
            }
            else
            {
                // Bad branch: Annotated is added here as in the good branch, but questionable
                // status is not consulted.
                AFValueStatus badValueStatus = AFValueStatus.Bad;

                if (isAnnotated)
                {
                    badValueStatus |= AFValueStatus.Annotated;
                }
                if (state.IsSubstituted)
                {
                    badValueStatus |= AFValueStatus.SubstatusMask;
                }

                // For server errors, a PIStatus payload is turned into either the system no-data
                // value or an exception object stored as the value. Any other payload is kept as
                // it is with the bad status.
                if (state.IsServerError())
                {
                    if (eventValue.GetType() == typeof(PIStatus))
                    {
                        PIStatus status = (PIStatus)eventValue;
                        // Handle special status (record not found and no data)
                        if (status.Code == -30200 ||
                            status.Code == -11032)
                        {
                            result = AFValue.CreateSystemNoDataFound(null, new AFTime(eventTime));
                        }
                        else
                        {
                            result = new AFValue(PIServer.ConvertPIStatusToException(Server, status), eventTime, badValueStatus);
                        }
                    }
                    else
                    {
                        result = new AFValue(eventValue, eventTime, badValueStatus);
                    }
                }
                else if (state.HasState())
                {
                    // System states are looked up first, by state code alone. The server's state
                    // set for this set and code is used only when no system state matches.
                    AFEnumerationValue stateValue = AFEnumerationSet.SystemStateSet.GetByValue(state.State);
                    if (stateValue == null) // no matching system state
                    {
                        stateValue = Server.StateSets.GetDigitalState(state.StateSet, state.State);
                    }
                    result = new AFValue(stateValue, eventTime, badValueStatus);
                }
                else
                {
                    result = new AFValue(eventValue, eventTime, badValueStatus);
                }
            }

            // Applied after both branches, so any result, including a no-data value, gets a handle
            // whenever the state is annotated.
            if (isAnnotated)
            {
                result.AdditionalInfo = new PIPoint.PIAnnotationHandle(Server.ID, eventAnnotation);
            }

            return result;
        }

        /// <summary>
        /// Follows the same status rules as CreateFromObject's good branch. It also reports through
        /// isAnnotated whether Annotated was set, so the caller can build the annotation handle
        /// without testing the state again.
        /// </summary>
        private static AFValueStatus ConvertGoodStatus(EventState state, out bool isAnnotated)
        {
            AFValueStatus valueStatus;
            if (state.IsQuestionable)
            {
                valueStatus = AFValueStatus.Questionable;
                if (state.IsSubstituted)
                {
                    valueStatus |= AFValueStatus.UncertainSubstituteValue;
                }
            }
            else
            {
                valueStatus = AFValueStatus.Good;
                if (state.IsSubstituted)
                {
                    valueStatus |= AFValueStatus.Substituted;
                }
            }

            if (state.IsAnnotated)
            {
                isAnnotated = true;
                valueStatus |= AFValueStatus.Annotated;
            }
            else
            {
                isAnnotated = false;
            }

            return valueStatus;
        }

        /// <summary>
        /// Returns a handle pairing the server ID with the event when the value is annotated, and
        /// null otherwise, so the value then carries no additional info.
        /// </summary>
        private object GetAdditionalInfo(bool isAnnotated, Event e)
        {
            if (isAnnotated)
            {
                return new PIPoint.PIAnnotationHandle(Server.ID, e);
            }

            return null;
        }
    }
}
