using System;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The state part of an event: a digital state (state set and state code) and the event's
    /// flags. State set 0 holds the server's system states ("Bad Input", "No Data", ...); an
    /// event that stands for a failed read carries state set -1 and the status code as state.
    /// </summary>
    public struct EventState : IEquatable<EventState>
    {
        /// <summary>
        /// No state and no flags.
        /// </summary>
        public static readonly EventState Empty = default(EventState);

        public EventState(int stateSet, int state)
            : this(stateSet, state, false, false, false)
        {
        }

        public EventState(int stateSet, int state, bool isAnnotated, bool isSubstituted, bool isQuestionable)
        {
            StateSet = stateSet;
            State = state;
            IsAnnotated = isAnnotated;
            IsSubstituted = isSubstituted;
            IsQuestionable = isQuestionable;
        }

        public int StateSet { get; set; }

        public int State { get; set; }

        public bool IsAnnotated { get; set; }

        public bool IsSubstituted { get; set; }

        public bool IsQuestionable { get; set; }

        /// <summary>
        /// True for the event of a failed read: its state is the status code.
        /// </summary>
        public bool IsServerError()
        {
            return StateSet == -1;
        }

        /// <summary>
        /// True when the event's value is a digital state (of a state set or a system state).
        /// </summary>
        public bool HasState()
        {
            return !IsServerError() && (StateSet != 0 || State != 0);
        }

        /// <summary>
        /// False for a failed read and for a system state.
        /// </summary>
        public bool IsGood()
        {
            return !IsServerError() && !(StateSet == 0 && State != 0);
        }

        public bool Equals(EventState other)
        {
            return StateSet == other.StateSet && State == other.State && IsAnnotated == other.IsAnnotated
                && IsSubstituted == other.IsSubstituted && IsQuestionable == other.IsQuestionable;
        }

        public override bool Equals(object obj)
        {
            return obj is EventState && Equals((EventState)obj);
        }

        public override int GetHashCode()
        {
            return (StateSet * 397) ^ State;
        }

        public static bool operator ==(EventState left, EventState right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(EventState left, EventState right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", StateSet, State);
        }
    }
}
