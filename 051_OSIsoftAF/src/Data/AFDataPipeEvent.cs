using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// An AFDataPipeEvent is contained in update events sent from a 
    /// data pipe to its changing items.
    /// </summary>
    public class AFDataPipeEvent
    {
        #region Constructors

        public AFDataPipeEvent()
        {
        }

        /// <summary>
        /// Creates an event for sending on a data pipe. SpecificUpdatedValue and PreviousEventAction
        /// will be given default values.
        /// </summary>
        /// <param name="action">The action</param>
        /// <param name="value">The value</param>
        public AFDataPipeEvent(AFDataPipeAction action, AFValue value)
        {
            Action = action;
            Value = value;
        }

        #endregion

        #region Properties


        /// <summary>
        /// The action type (Add, Update, Remove, etc) for this update event.
        /// </summary>
        public AFDataPipeAction Action { get; internal set; }
         
        /// <summary>
        /// The value in this update provided by a data pipe computation.
        /// </summary>
        public AFValue Value { get; internal set; }

        /// <summary>
        /// If our action is Replace or Insert, this is the action type prior
        /// to the Replace or Insert. This allows you to know whether the Insert
        /// was originally an Insert or an Add.
        /// 
        /// This may be ignored by internal consumers of data pipes, as the classes
        /// have the logic already to handle POT downgrading actions we don't
        /// understand, but should be provided so that C# code will work with the
        /// normal m:n ActionType mappings.
        /// </summary>
        public AFDataPipePreviousEventAction PreviousEventAction { get; set; }

        /// <summary>
        /// If our action has been down-graded, because this stream doesn't signup
        /// to receive specific action types (like Update) the value we return here
        /// should be option based if they had chosen to signup for the specific 
        /// action instead.
        /// 
        /// i.e. If they only signuped for Add, we return an Add action, with this
        /// set to Update.
        /// </summary>
        public AFValue SpecificUpdatedValue { get; set; }

        #endregion
        

        /// <summary>Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.</summary>
        /// <returns>A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.</returns>
        public override string ToString()
        {
            if (Value != null)
            {
                return AFSupport.FormatString("Action={0}, Source='{1}', Value={2}",
                    Action, Value.Attribute, Value.ToString());
            }
            else
            {
                return AFSupport.FormatString("Action={0}, Source=<null>, Value=<null>", Action);
            }
        }

        internal AFDataPipeEvent Clone()
        {
            // Value is copied into a new AFValue, so the clone does not share it with the
            // original; Value must not be null here.
            var r = CreateClone(Action, new AFValue(Value));
            r.PreviousEventAction = PreviousEventAction;
            if (SpecificUpdatedValue != null)
            {
                r.SpecificUpdatedValue = new AFValue(SpecificUpdatedValue);
            }
            return r;
        }

        /// <summary>
        /// Subclasses override this so that a clone keeps their extra fields and runtime type.
        /// </summary>
        protected virtual AFDataPipeEvent CreateClone(AFDataPipeAction action, AFValue value)
        {
            return new AFDataPipeEvent(action, value);
        }
    }

    public class AFDataPipeEventWithChangeTime : AFDataPipeEvent
    {
        public AFDataPipeEventWithChangeTime(AFDataPipeAction action, AFValue value, AFTime changeTime)
            : base(action, value)
        {
            ChangeTime = changeTime;
        }

        public AFTime ChangeTime { get; }

        protected override AFDataPipeEvent CreateClone(AFDataPipeAction action, AFValue value)
        {
            return new AFDataPipeEventWithChangeTime(action, value, ChangeTime);
        }
    }

    public class AFDataPipeRangeDeletedEvent : AFDataPipeEvent
    {
        public AFDataPipeRangeDeletedEvent(AFDataPipeAction action, AFValue value, AFTime startTime, AFTime endTime)
            : base(action, value)
        {
            StartTime = startTime;
            EndTime = endTime;
        }

        public AFTime StartTime { get; }

        public AFTime EndTime { get; }

        protected override AFDataPipeEvent CreateClone(AFDataPipeAction action, AFValue value)
        {
            return new AFDataPipeRangeDeletedEvent(action, value, StartTime, EndTime);
        }
    }
}
