using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    /// <summary>
    /// Tracks one analysis's event frame through open, child-open, child-closed and closed states.
    /// T is the trigger type; the value passed as defaultState means "no trigger" and never opens a
    /// frame.
    /// </summary>
    internal abstract class EventFramePrivateDataBase<T>
    {
        public enum State
        {
            Closed = 0,
            ParentOnlyOpen,
            ParentChildrenOpen,
            ParentChildrenClosed
        }

        public class TriggerContext
        {
            /// <summary>
            /// Defaults to always true, so a context built by the shorter constructors treats the
            /// previous trigger as having had output.
            /// </summary>
            public Func<T, bool> LastTriggerHadOutput { get; private set; } = (unused) => true;
            /// <summary>
            /// Minus one is passed on to frame creation when no severity was supplied.
            /// </summary>
            public int Severity { get; private set; } = -1;

            //TransitionTime is flexible, will be used for opening and closing event frames
            public TriggerContext(T newTrigger, AFTime transitionTime, string name)
            {
                NewTrigger = newTrigger;
                TransitionTime = transitionTime;
                // The shorter constructors use one time for both start and transition. Only the
                // full constructor lets them differ.
                StartTime = transitionTime;
                Name = name;
            }

            public TriggerContext(T newTrigger, AFTime transitionTime, string name, string expression)
                : this(newTrigger, transitionTime, name)
            {
                Expression = expression;
            }

            //StartTime is constant
            //TransitionTime is flexible, will be used for opening and closing event frames
            //Used by Behavioral Change based Summary
            public TriggerContext(T newTrigger, Func<T, bool> lastTriggerHadOutput, AFTime startTime, AFTime transitionTime, int severity, string name, string expression, bool isEndTriggerTrue)
            {
                NewTrigger = newTrigger;
                LastTriggerHadOutput = lastTriggerHadOutput;
                StartTime = startTime;
                TransitionTime = transitionTime;
                Severity = severity;
                Name = name;
                IsEndTriggerTrue = isEndTriggerTrue;
                Expression = expression;
            }

            public T NewTrigger { get; private set; }
            public AFTime StartTime { get; private set; }
            public AFTime TransitionTime { get; private set; }
            public string Name { get; private set; }
            public string Expression { get; private set; }
            public bool IsEndTriggerTrue { get; private set; }

            #region Functions

            /// <summary>
            /// Mutates this context and returns the same instance, so every holder of the reference
            /// sees the new time.
            /// </summary>
            public TriggerContext WithNewTransitionTime(AFTime newTransitionTime)
            {
                TransitionTime = newTransitionTime;
                return this;
            }

            #endregion
        }

        /// <summary>
        /// Triggers are compared with the default comparer, so T must be comparable or this throws
        /// at first use. Equality means Compare returns 0, not reference equality.
        /// </summary>
        static readonly Func<T, T, bool> AreEqual = (lhs, rhs) => Comparer<T>.Default.Compare(lhs, rhs) == 0;
        readonly EventFrameSettings _settings;
        T _noTrigger;
        Dictionary<object, AFValue> _pendingWrites;

        public EventFramePrivateDataBase(T defaultState, EventFrameSettings settings)
        {
            _noTrigger = defaultState;
            LastStartTrigger = _noTrigger;
            _settings = settings;
            // BackToBack keeps two slots, one for the frame being closed and one for the frame
            // being opened. Every other mode keeps one slot. A null settings object falls into the
            // single-slot branch.
            if (_settings?.GenerationMode == EventFrameGenerationMode.BackToBack)
            {
                EventFrames = new AFEventFrame[2];
            }
            else
            {
                EventFrames = new AFEventFrame[1];
            }
        }

        public Dictionary<object, AFValue> PendingWrites
        {
            get
            {
                // Created lazily on first read, so this property never returns null.
                if (_pendingWrites == null)
                {
                    _pendingWrites = new Dictionary<object, AFValue>();
                }

                return _pendingWrites;
            }
        }

        //EventFrames[0] is the current event frame trying to be BackToBack closed
        //EventFrames[1] is the current event frame trying to be BackToBack opened
        //EventFrames can be Null
        public AFEventFrame[] EventFrames { get; private set; }

        //Property to keep track of event frame start times to minimize overlaps
        public AFTime? EventFrameStartTime { get; internal set; }

        //Property that saves a reference to the most recent child frame from the current event frame found in the current state for event frame generation
        public AFEventFrame RecoveredLastChild { get; internal set; }

        //Keeps track of the end time of the last published event frame
        //Only used if an event frame start time is before the last published end time, to fix overlapping event frame overlaps
        public AFTime EventFrameLastPublishedEndTime { get; set; }

        //Property that keeps track of the last state change trigger value (from the start call)
        public T LastStartTrigger { get; set; }

        //Property to keep track of the event state
        public State CurrentState { get; set; }

        //Property that holds the current generating event frame living in the above array
        internal AFEventFrame EventFrame {
            get {
                // Any length other than two is treated as single-slot, and the slot index is 0. In
                // BackToBack the live frame is always slot 1.
                if (EventFrames.Length != 2)
                {
                    return EventFrames[0];
                }
                else
                {
                    return EventFrames[1];
                }
            }
            set {
                if (EventFrames.Length == 2)
                {
                    EventFrames[1] = value;
                }
                else
                {
                    EventFrames[0] = value;
                }
            }
        }

        //Property used to hold the event frame that is closing in BackToBack, waiting to be published
        internal AFEventFrame BackToBackClosedEventFrame {
            get {
                if (EventFrames.Length == 2)
                {
                    return EventFrames[0];
                }
                else
                {
                    return null;
                }
            }
            // Writes are silently ignored outside BackToBack, which lets Reset clear this without
            // checking the mode.
            set {
                if (EventFrames.Length == 2)
                {
                    EventFrames[0] = value;
                }
            }
        }

        //Function to handle recovering state for the above properties from a list of current event frames
        //Returns the result of the state recovery for the analysis to re-do historical generation
        //Properties set:
        //  EventFrame (State): This is allowed to be null, there was no open event frame
        //  StartTime (State): The start time of the event frame to use as a comparison for overlaps
        //  RecoveredLastChild (State): The most recent opened child event frame (if children are possible based off settings)
        //  CurrentState (State): The recovered state
        public EventFramePrivateDataBase<T> WithRecoverState(IEnumerable<AFEventFrame> currentEventFrames)
        {
            //If our settings are invalid, or our list of current event frames is invalid, just exit
            if (_settings == null || currentEventFrames == null || !currentEventFrames.Any())
            {
                return this; //Return because we didn't recover
            }

            // Reset runs only after the input is known to be non-empty. Empty or null input leaves
            // the current state untouched.
            Reset(); //Reset the properties to default, since we rely on them to be in default state to function properly
                     //Filter the list of event frames down to just the ones that are open
            var openEventFrames = currentEventFrames.Where(ef => IsOpen(ef));
            if (!openEventFrames.Any())
            {
                return this; //Return because we didn't recover
            }

            //Filter the list of event frames down to just the one that is the latest start time
            EventFrame = openEventFrames.OrderByDescending(ef => ef.StartTime).First();
            EventFrameStartTime = EventFrame.StartTime;

            //If our event frame settings are for HasChildren or Standard, we have special actions to do
            if (_settings.GenerationMode != EventFrameGenerationMode.BackToBack && EventFrame.HasChildEventFrames)
            {
                //If the only child event frame has an end time equal to the start time of the parent, assume this is BackToBackWithParent reopened and the child needs to be open
                if (EventFrame.EventFrames.Count == 1 && EventFrame.EventFrames[0].EndTime == EventFrame.StartTime)
                {
                    CurrentState = State.ParentOnlyOpen;
                }
                else
                {
                    //There is an open or closed last child, assume the "last child" that is most recent
                    RecoveredLastChild = EventFrame.EventFrames.OrderByDescending(ef => ef.StartTime).First();
                    //If any of the child event frames are also open, the parents children are currently open
                    if (EventFrame.EventFrames.Any(ef => IsOpen(ef)))
                    {
                        CurrentState = State.ParentChildrenOpen;
                    }
                    else
                    {
                        //All child event frames are closed, the parent is open still
                        CurrentState = State.ParentChildrenClosed;
                    }
                }
            }
            else
            {
                //Parent only open, no children to consider, or children don't exist yet
                CurrentState = State.ParentOnlyOpen;
            }

            //Return the result of the state recovery for the analysis to re-do historical generation
            return this;
        }

        //Called by the analysis to evaluate open or update
        //Handles the state transitions for this
        //If the context is invalid, we won't attempt anything
        //Return the status of the operation
        public bool TryOpenOrUpdate(TriggerContext context)
        {
            //Empty APIs, or invalid context, we return that we aren't changing anything
            if (_settings == null || context == null)
            {
                return false;
            }

            var status = false; //Assume no publish
            //Handle BackToBack analysis
            if (_settings.GenerationMode == EventFrameGenerationMode.BackToBack)
            {
                //Make sure there isn't a leftover BackToBackClosedEventFrame
                BackToBackClosedEventFrame = null;
                switch (CurrentState)
                {
                    case State.Closed:
                        //Closed -> OpenOnly: New trigger transition
                        status = TryOpen(context, suppressRootCause: false);
                        break;
                    case State.ParentOnlyOpen:
                        status = TryCloseAndReopenBackToBack(context);
                        break;
                    case State.ParentChildrenOpen:
                    // Closing in BackToBack goes only through Close. These states are reached only
                    // by recovery in other modes.
                    case State.ParentChildrenClosed:
                        //The state machine doesn't move or update anything when the BackToBack analysis is in the Parent or Children open states
                        return false;
                }
            }
            else
            {
                switch (CurrentState)
                {
                    case State.Closed:
                        //Closed -> OpenOnly: New trigger transition
                        status = TryOpen(context);
                        break;
                    case State.ParentOnlyOpen:
                        //OpenOnly -> OpenChild or EventFrameStartTime has an in progress trigger start time to replace: trigger transition/update
                        //Opens a child event frame
                        status = TryChildOpen(context);
                        break;
                    case State.ParentChildrenOpen:
                        //OpenChild -> CloseChild: End Trigger trigger transition
                        //If we are HasChildren, try to close open event frames if end trigger is true
                        //All states after close should eventually reach Closed -> OpenOnly
                        status |= TryCloseChild(context);
                        break;
                }

                //Does not need to be CloseChild if from the above, could be after re-opening because last child was closed but parent is open
                if (CurrentState == State.ParentChildrenClosed)
                {
                    //Don't re-open child if last trigger transition used to end the event frame 
                    // -- could result in child event frame duration length 0 and removed
                    if (RecoveredLastChild != null && context.TransitionTime <= RecoveredLastChild.EndTime)
                    {
                        return status; //Don't re-publish child event frame
                    }

                    if (RecoveredLastChild != null)
                    {
                        // The guard is used only once, on the first usable transition after
                        // recovery.
                        RecoveredLastChild = null;
                    }

                    status |= TryChildOpen(context);
                }
            }

            return status;
        }

        //Called by the analysis to close event frame
        //Handles the state transitions for this
        //If the context is invalid, we won't attempt anything
        //Return the status of the operation
        public bool Close(TriggerContext context)
        {
            //Empty APIs, or invalid context, we return that we aren't changing anything
            if (_settings == null || context == null)
            {
                return false;
            }

            //Nothing open to close
            if (CurrentState == State.Closed || EventFrame == null)
            {
                return false;
            }

            // The parent end time is set before its children, and all use the same transition
            // time. Children therefore never outlast the parent.
            EventFrame.SetEndTime(context.TransitionTime);

            //Close any open child event frames as well
            if (CurrentState == State.ParentChildrenOpen)
            {
                foreach (var child in EventFrame.EventFrames.Where(ef => IsOpen(ef)))
                {
                    child.SetEndTime(context.TransitionTime);
                }
            }

            CurrentState = State.Closed;
            // Later opens are clamped to this time, so the next frame cannot start before this one
            // ended.
            EventFrameLastPublishedEndTime = context.TransitionTime;

            return true;
        }

        //Called by the analysis to reset, generation end
        public void Reset()
        {
            // LastPublishedEndTime is deliberately left out, so overlap protection survives a
            // reset.
            EventFrameStartTime = null;
            RecoveredLastChild = null;
            EventFrame = null;
            BackToBackClosedEventFrame = null;
            LastStartTrigger = _noTrigger;
            CurrentState = State.Closed;
        }

        //Private functions

        //Function to test an event frame against one trigger, used in DetermineStateFromList
        //Returns nullable bool:
        //  True: Test successful
        //  False: Test failed/wrong type of event frame type
        //  Null: Invalid data
        //Returns whether this event frame is the one we are checking against by looking into its data
        //Return true futher if test is successful, if it wasn't tested, it must be true for it to return true
        internal bool IsEventFrameFromTrigger(AFEventFrame eventFrame, TriggerContext context)
        {
            //If the event frame is null, or the trigger is the base trigger, we won't test this event frame
            if (eventFrame == null || AreEqual(_noTrigger, context.NewTrigger))
            {
                return false;
            }

            //If the trigger name is being saved, test it first
            var nameTest = TestTriggerName(eventFrame, context.Name);
            // A null result means the name was not saved or was unreadable, and the test is
            // skipped. Only an explicit mismatch rejects the frame.
            if (nameTest.HasValue && !nameTest.Value)
            {
                return false;
            }

            //If the trigger expression is being saved, test it first
            var expressionTest = TestTriggerExpression(eventFrame, context.Expression);
            if (expressionTest.HasValue && !expressionTest.Value)
            {
                return false;
            }

            //Otherwise, we will check the actual trigger type
            return TestEventFrameAgainstTrigger(eventFrame, context.NewTrigger) ?? true;
        }

        protected bool? TestTriggerName(AFEventFrame eventFrame, String triggerName)
        {
            if (eventFrame == null)
            {
                return null;
            }

            // Dereferences _settings with no null check. Callers reach this only after their own
            // settings null guard.
            if (!_settings.SaveTriggerName)
            {
                return null;
            }

            return TestTrigger(() => EventFrameSettings.FindAttributeWithTriggerNameTraitSafe(eventFrame), triggerName);
        }

        protected bool? TestTriggerExpression(AFEventFrame eventFrame, String triggerExpression)
        {
            if (eventFrame == null)
            {
                return null;
            }

            if (!_settings.SaveTriggerExpression)
            {
                return null;
            }

            return TestTrigger(() => EventFrameSettings.FindAttributeWithTriggerExpressionTraitSafe(eventFrame), triggerExpression);
        }

        //Abstract function that is implemented by derived types to verify whether or not an event frame is an event frame coming from the derived type trigger
        //Returns a Nullable Boolean, true means the check was positive, false meaning was negative
        //Null means there was data in the event frame that was invalid or missing to make the comparison
        public abstract bool? TestEventFrameAgainstTrigger(AFEventFrame eventFrame, T trigger);

        //Static function to reduce duplicating null handling in the above functions
        static bool? TestTrigger(Func<AFAttribute> getAttribute, string comparison)
        {
            var attribute = getAttribute();
            if (attribute == null)
            {
                //Event frame attribute wasn't valid, can't be used for comparison
                return null;
            }

            //Get the value from the attribute
            var value = attribute.GetValue()?.Value;
            if (value == null)
            {
                //Event frame attribute value wasn't valid, can't be used for comparison
                return null;
            }

            //Compare the value as a string, ignoring case
            return String.Compare(comparison, value.ToString(), StringComparison.OrdinalIgnoreCase) == 0;
        }

        static bool IsOpen(AFEventFrame eventFrame)
        {
            // An open frame has an end time of AFTime.MaxValue. A null frame gives a lifted null,
            // which compares unequal, so it counts as closed.
            return eventFrame?.EndTime == AFTime.MaxValue;
        }

        //Function to be called from all event frame state closed transitions
        //Sets the Start Time for the new event frame (Controls the minimum start time)
        //Initializes the EventFrame
        //Returns the initialization was successful to show in the analysis a publish happened
        bool TryOpen(TriggerContext context, bool suppressRootCause = false)
        {
            //When _noTrigger, don't start an event frame
            if (AreEqual(context.NewTrigger, _noTrigger))
            {
                return false;
            }

            //Set the overridable EventFrameStartTime for trynig to not follow previously closed EF end time
            EventFrameStartTime = context.StartTime;

            //Check if last published EF end time is after the start time passed in
            if (EventFrameStartTime < EventFrameLastPublishedEndTime)
            {
                //Reset the EventFrameStartTime to the last published end time, since it is greater
                EventFrameStartTime = EventFrameLastPublishedEndTime;
            }

            //Create the event frame, start it up
            EventFrame = _settings.CreateAndStartEventFrame(EventFrameStartTime.Value, context.Severity, context.Name, context.Expression, suppressRootCause);

            //Record the current trigger as the last start trigger
            LastStartTrigger = context.NewTrigger;

            CurrentState = State.ParentOnlyOpen;

            return true;
        }

        //Function to be called from OpenParent transitions
        //Clones the current opened event frame (Sets all the settings and attributes up for a child)
        //Opens a new child. If EventFrameOnOverlap is set properly and we are recovering with an open event frame, overlaps will not be possible
        //Returns the initialization was successful to show in the analysis a publish happened
        bool TryChildOpen(TriggerContext context)
        {
            //When _noTrigger, don't start an event frame
            if (AreEqual(context.NewTrigger, _noTrigger))
            {
                return false;
            }

            //Make sure we aren't trying to open the same event
            if (AreEqual(context.NewTrigger, LastStartTrigger) && _settings.GenerationMode != EventFrameGenerationMode.BackToBackWithParent)
            {
                return false;
            }

            if (CurrentState == State.ParentOnlyOpen)
            {
                //Make sure our start time isn't before the trigger we are using
                if (EventFrameStartTime >= context.TransitionTime)
                {
                    LastStartTrigger = context.NewTrigger;
                    return false;
                }

                //First make sure we aren't trying to open the same event frame by recovery
                if (AreEqual(LastStartTrigger, _noTrigger))
                {
                    if (IsEventFrameFromTrigger(EventFrame, context))
                    {
                        LastStartTrigger = context.NewTrigger;
                        return false; //This is from an existing event frame
                                      //Determine the lastStartTrigger and return 
                    }
                }

                // Splitting works by turning the current open frame into the first closed child of
                // a clone. The clone becomes the new open parent.
                var eventFrame = _settings.CloneEventFrame(EventFrame);
                //The child event frame, created through cloning, should not be given acknowledgement settings.
                EventFrameSettings.SetCanBeAcknowledgedSafe(eventFrame, false);

                if (!EventFrame.IsTemporary && EventFrame.Analysis != null)
                {
                    eventFrame.Analysis = EventFrame.Analysis;
                }

                //If there children that are open or just one child event frame opened with an end time equal to the parent start time
                if (EventFrame.HasChildEventFrames && EventFrame.EventFrames.Count == 1 && EventFrame.EventFrames[0].EndTime == EventFrame.StartTime)
                {
                    var child = EventFrame.EventFrames[0];
                    //Remove the child if it isn't saved yet
                    if (child.IsNew)
                    {
                        // Deletion failures are swallowed. A root cause frame is added on the new
                        // parent whether or not the delete succeeded.
                        try
                        {
                            child.Delete();
                            EventFrame.EventFrames.Remove(child);
                        }
                        catch { }
                        //We will add the removed child to be the root cause event frame now
                        _settings.CreateAndAddRootCauseEventFrame(eventFrame);
                    }
                    else
                    {
                        // A placeholder that is already saved is moved under the new parent
                        // instead of being deleted.
                        eventFrame.EventFrames.Add(child);
                        EventFrame.EventFrames.Remove(child);
                    }
                }

                //Add the parent event frame to the closed child
                eventFrame.EventFrames.Add(EventFrame);

                // The old frame becomes a child ending at the transition. Its end time must be set
                // before the parent reference is swapped below.
                EventFrame.IsRoot = false;
                EventFrame.SetEndTime(context.TransitionTime);

                //Set as the new parent event frame
                EventFrame = eventFrame;
            }

            //Fix-up for getting the start time correct
            AFTime startTime = context.TransitionTime < EventFrame.StartTime ? EventFrame.StartTime : context.TransitionTime;

            //If we are continuing, just start a new child event frame
            _settings.OpenChildEventFrame(EventFrame, startTime, context.Severity, context.Name, context.Expression);

            //Record the current trigger as the last start trigger
            LastStartTrigger = context.NewTrigger;

            CurrentState = State.ParentChildrenOpen;

            return true;
        }

        //Function to be called when we are trying to close a child event frame
        //Returns whether a change occured and we requested or finished closing a child event frame or not
        bool TryCloseChild(TriggerContext context)
        {
            //Don't close child if the last trigger transition to opened it, could result in event frames with dur of 0
            if (RecoveredLastChild != null && context.TransitionTime <= RecoveredLastChild.StartTime)
            {
                return false;
            }

            //Only for recovery
            if (RecoveredLastChild != null)
            {
                var child = RecoveredLastChild;
                RecoveredLastChild = null;

                //Ensure this checks "For Trigger Type"
                if (!IsEventFrameFromTrigger(child, context))
                {
                    //This is for the recovered last child, there was no trigger since, so close all child event frames
                    EventFrameSettings.CloseChildEventFrames(EventFrame, context.TransitionTime);

                    //Record the current trigger as the last start trigger
                    LastStartTrigger = _noTrigger;
                    CurrentState = State.ParentChildrenClosed;

                    return true;
                }
                else
                {
                    //Record the current trigger as the last start trigger
                    LastStartTrigger = context.NewTrigger;
                    return false;
                }
            }

            //When _noTrigger, don't close an event frame
            //If we had no End Trigger, it is treated as a OnChange-based analysis, the LastStartTrigger will be null at this point, because the previous CloseChild set it to null
            //  -- and we will close the child and transition
            //If we had an End Trigger but the End Trigger is different than the trigger that was used to start the event frame, and LastTriggerHadOutput or "IsEndTriggerTrue", then we close event frame and transition
            //If we had an End Trigger but the End Trigger is the same as the trigger that was used to start the event frame, then we do back to back events, don't close event frame and don't transition()
            //This effectively means a child can open and close and a new child will open immediately if the event state doesnt change

            var startTriggerIsEndTrigger = AreEqual(context.NewTrigger, _noTrigger);
            var newTriggeIsStartTrigger = AreEqual(context.NewTrigger, LastStartTrigger);

            // Closes when any of these holds: the end trigger arrives and the previous trigger had
            // output; a different real trigger arrives; or, in BackToBackWithParent, the same
            // trigger arrives again. Otherwise nothing changes.
            if (
                (startTriggerIsEndTrigger && context.LastTriggerHadOutput(LastStartTrigger)) ||
                (!startTriggerIsEndTrigger && !newTriggeIsStartTrigger) ||
                (!startTriggerIsEndTrigger && newTriggeIsStartTrigger && _settings.GenerationMode == EventFrameGenerationMode.BackToBackWithParent)
            )
            {
                //These cases:
                //  -- There is no end trigger, so any event state change means the end of this event frame, but the previous one had output/outputs will be calculated (StateCountsSQC)
                //  -- Or There is an end trigger, but this trigger should close any open event frames
                //  -- Or There is an end trigger, and this trigger should close any open event frames, but we are doing BB events in Parent and the start/end trigger are the same value

                //This is for the current event frame open in this analysis, so close all child event frames
                EventFrameSettings.CloseChildEventFrames(EventFrame, context.TransitionTime);

                //Record the current trigger as the last start trigger
                LastStartTrigger = _noTrigger;
                CurrentState = State.ParentChildrenClosed;

                return true;
            }
            else
            {
                //These cases:
                //  -- There is no end trigger, so any event state change means the end of this event frame, but the last event frame had no output (StateCountsSQC)
                //  -- Or There is an end trigger and this trigger should NOT close any child event frames

                //Dont' record the current trigger as the last start trigger
                return false;
            }
        }

        //Function to close and open a new Back To Back event frame
        //Called during the above 'Update' states in Back To back
        //It closes and removes event frmaes with durations of 0 without publishing them to Production/Asset/Model
        //Opens up a new back to back event frame
        //Returns the success of the try close back to back
        bool TryCloseAndReopenBackToBack(TriggerContext context)
        {
            //_noTrigger case, don't allow a close
            if (AreEqual(context.NewTrigger, _noTrigger))
            {
                return false;
            }
            //Case where we don't allow removing an event frame that could have a duration greater than 0
            //We want to keep it, as is if this trigger will result in a close
            if (context.IsEndTriggerTrue)
            {
                return false;
            }

            //We don't allow an event frame to close that hasn't never opened
            //Ex. CloseAndReopenWhenUpdate -> Config is Off, On: The off trigger wrote 0 at 4:00PM and the on trigger wrote 1 and 4:15PM
            //  We dont want the BackToBack analysis to close the 0 and open a zero duration 1 at 4:15PM. We need an update to make sure the Off trigger happened at 4:00PM
            if (EventFrame.StartTime == context.TransitionTime)
            {
                return false;
            }

            // The closing frame is moved to slot 0 before TryOpen overwrites slot 1 through
            // EventFrame.
            BackToBackClosedEventFrame = EventFrame; //Remove the event frame that is closing from 'this' property
            BackToBackClosedEventFrame.SetEndTime(context.TransitionTime);
            EventFrameLastPublishedEndTime = context.TransitionTime;

            //Set the state to OpenOnly, so the new event frame can be generated
            CurrentState = State.Closed; //The state needs to be closed, so the next state machine transition is a Closed -> OpenOnly

            // Returns true even when the reopen fails. The old frame was still closed, and its end
            // time was recorded for clamping the next start.
            TryOpen(context, suppressRootCause: true);
            
            return true;
        }
    }
}
