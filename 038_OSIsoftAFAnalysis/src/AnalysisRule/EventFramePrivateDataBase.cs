/*
 * Tracks the event frames that one analysis has open and the trigger that opened them, as a state
 * machine over State. Callers pass in TriggerContext values. TryOpenOrUpdate opens a root frame
 * from Closed; in back-to-back mode it closes and reopens that frame, and otherwise it opens and
 * closes child frames beneath a parent. Close ends the current frame and any open children.
 * WithRecoverState rebuilds state from existing frames before processing resumes, and Reset
 * returns to Closed. A default-state value of T stands for "no trigger", and subclasses decide
 * whether a frame matches a trigger.
 */
namespace OSIsoft.AF.Analysis.AnalysisRule
{
    using AF.Time;
    using AF.Asset;
    using AF.EventFrame;
    using OSIsoft.AN;
    using OSIsoft.AN.UI;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    internal abstract class EventFramePrivateDataBase<T>
    {
        /// <summary>
        /// Bundles one trigger evaluation: the new trigger value, its times, severity, name and
        /// expression.
        /// </summary>
        public class TriggerContext
        {
            /// <summary>
            /// The short constructors set the start time equal to the transition time and leave
            /// severity at -1.
            /// </summary>
            public TriggerContext(T newTrigger, AFTime transitionTime, string name)
            {
                NewTrigger = newTrigger;
                TransitionTime = transitionTime;
                StartTime = transitionTime;
                Name = name;
            }

            public TriggerContext(T newTrigger, AFTime transitionTime, string name, string expression)
                : this(newTrigger, transitionTime, name)
            {
                this.Expression = expression;
            }

            public TriggerContext(T newTrigger, Func<T, bool> lastTriggerHadOutput, AFTime startTime, AFTime transitionTime, int severity, string name, string expression, bool isEndTriggerTrue)
            {
                NewTrigger = newTrigger;
                LastTriggerHadOutput = lastTriggerHadOutput;
                StartTime = startTime;
                TransitionTime = transitionTime;
                Severity = severity;
                Name = name;
                IsEndTriggerTrue = isEndTriggerTrue;
                this.Expression = expression;
            }

            /// <summary>
            /// By default every previous trigger counts as having had output, unless the full
            /// constructor supplies a test. TryCloseChild uses this test to decide whether a return
            /// to no trigger closes a child.
            /// </summary>
            public Func<T, bool> LastTriggerHadOutput { get; private set; } = (unused) => true;
            public T NewTrigger { get; private set; }
            public AFTime StartTime { get; private set; }
            public AFTime TransitionTime { get; private set; }
            public int Severity { get; private set; } = -1;
            public string Name { get; private set; }
            public string Expression { get; private set; }
            public bool IsEndTriggerTrue { get; private set; }

            /// <summary>
            /// Mutates this instance in place and returns it, so every holder of the context sees
            /// the new time.
            /// </summary>
            public TriggerContext WithNewTransitionTime(AFTime newTransitionTime)
            {
                this.TransitionTime = newTransitionTime;
                return this;
            }
        }

        private readonly EventFrameSettings _settings;

        /// <summary>
        /// The T value that means no trigger is active; it is also restored into LastStartTrigger
        /// by Reset.
        /// </summary>
        private T _noTrigger;

        /// <summary>
        /// Null means inconclusive, and IsEventFrameFromTrigger treats null as a match.
        /// </summary>
        public abstract bool? TestEventFrameAgainstTrigger(AFEventFrame eventFrame, T trigger);

        /// <summary>
        /// Equality is Comparer&lt;T&gt;.Default returning zero, so T must be comparable by the
        /// default comparer.
        /// </summary>
        private static readonly Func<T, T, bool> AreEqual = (T lhs, T rhs) => Comparer<T>.Default.Compare(lhs, rhs) == 0;

        public EventFramePrivateDataBase(T defaultState, EventFrameSettings settings)
        {
            this._noTrigger = defaultState;
            this.LastStartTrigger = this._noTrigger;
            this._settings = settings;
            // Back-to-back mode keeps two slots: slot 0 holds the frame just closed and slot 1 the
            // current frame. Otherwise there is one slot, and null settings also give one slot.
            if (_settings?.GenerationMode == EventFrameGenerationMode.BackToBack)
            {
                EventFrames = new AFEventFrame[2];
            }
            else
            {
                EventFrames = new AFEventFrame[1];
            }
        }

        private Dictionary<Object, AFValue> _pendingWrites;

        /// <summary>
        /// Dictionary of key-value pairs that will be published to their corresponding attributes.
        /// </summary>
        public Dictionary<Object, AFValue> PendingWrites
        {
            get
            {
                // Created on first read, so callers never receive null.
                if (_pendingWrites == null)
                {
                    _pendingWrites = new Dictionary<object, AFValue>();
                }

                return _pendingWrites;
            }
        }

        public AFEventFrame[] EventFrames { get; private set; }

        internal AFEventFrame EventFrame
        {
            // The current frame always lives in the last slot.
            get { return EventFrames.Length == 2 ? EventFrames[1] : EventFrames[0]; }
            set
            {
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

        internal AFEventFrame BackToBackClosedEventFrame
        {
            // Outside back-to-back mode there is no slot for a closed frame, so reads give null
            // and writes are ignored.
            get { return EventFrames.Length == 2 ? EventFrames[0] : null; }
            set
            {
                if (EventFrames.Length == 2)
                {
                    EventFrames[0] = value;
                }
            }
        }

        /// <summary>
        /// TryOpen uses EventFrameLastPublishedEndTime to keep a new frame from starting before the
        /// previous one ended.
        /// </summary>
        public AFTime? EventFrameStartTime { get; internal set; }
        public AFEventFrame RecoveredLastChild { get; internal set; }
        public AFTime EventFrameLastPublishedEndTime { get; set; }

        public T LastStartTrigger { get; set; }

        public State CurrentState { get; set; }

        /// <summary>
        /// Closed means no frame is open. ParentOnlyOpen means a root is open without real
        /// children. ParentChildrenOpen means the root has an open child. ParentChildrenClosed
        /// means the root is open and its children have ended.
        /// </summary>
        public enum State
        {
            Closed,
            ParentOnlyOpen,
            ParentChildrenOpen,
            ParentChildrenClosed
        }

        public EventFramePrivateDataBase<T> WithRecoverState(IEnumerable<AFEventFrame> currentEventFrames)
        {
            // When there is nothing to recover, the state is left untouched rather than reset.
            if (_settings == null || currentEventFrames == null || !currentEventFrames.Any())
            {
                return this;
            }

            // Reset runs before the search, so if no frame is still open the result is Closed.
            Reset();

            var currentOpenEventFrames = currentEventFrames
                .Where(ef => IsOpen(ef));

            if (!currentOpenEventFrames.Any())
            {
                return this;
            }

            // The open frame that starts latest becomes current; any other open frames are
            // ignored.
            this.EventFrame = currentOpenEventFrames.OrderByDescending(ef => ef.StartTime).First();

            EventFrameStartTime = EventFrame.StartTime;

            if (_settings.GenerationMode != EventFrameGenerationMode.BackToBack && this.EventFrame.HasChildEventFrames)
            {
                // A single child that ends exactly at the parent's start is treated as a
                // placeholder, so the parent counts as alone. TryChildOpen checks for the same
                // shape.
                if (this.EventFrame.EventFrames.Count == 1 && this.EventFrame.EventFrames[0].EndTime == this.EventFrame.StartTime)
                {
                    CurrentState = State.ParentOnlyOpen;
                }
                else
                {
                    // The latest child is remembered so that transitions at or before it are
                    // skipped until the restore finishes.
                    RecoveredLastChild = this.EventFrame.EventFrames.OrderByDescending(ef => ef.StartTime).First();

                    if (this.EventFrame.EventFrames.Any(ef => IsOpen(ef)))
                    {
                        CurrentState = State.ParentChildrenOpen;
                    }
                    else
                    {
                        CurrentState = State.ParentChildrenClosed;
                    }
                }
            }
            else
            {
                // Back-to-back frames, and frames without children, recover as a lone open root.
                CurrentState = State.ParentOnlyOpen;
            }

            return this;
        }

        public bool TryOpenOrUpdate(TriggerContext context)
        {
            // With no settings or no context, the call does nothing and reports false.
            if (_settings == null || context == null) return false;

            bool beganCreating = false;

            if (_settings.GenerationMode == EventFrameGenerationMode.BackToBack)
            {
                // Cleared on each call, so BackToBackClosedEventFrame only exposes a frame that
                // this call closed.
                BackToBackClosedEventFrame = null;

                if (CurrentState == State.Closed)
                {
                    beganCreating = TryOpen(context);
                }
                else if (CurrentState == State.ParentOnlyOpen)
                {
                    beganCreating = TryCloseAndReopenBackToBack(context);
                }
            }
            else
            {
                if (CurrentState == State.Closed)
                {
                    beganCreating = TryOpen(context);
                }
                else if (CurrentState == State.ParentOnlyOpen)
                {
                    beganCreating = TryChildOpen(context);
                }
                else if (CurrentState == State.ParentChildrenOpen)
                {
                    beganCreating |= TryCloseChild(context);
                }

                // This is not an else-if. When TryCloseChild moves to ParentChildrenClosed, the
                // same call falls through and may open the next child at once. Example: a child
                // for trigger A is open and B arrives. The child is closed and LastStartTrigger
                // becomes no trigger, then TryChildOpen opens a child for B at the same transition
                // time.
                if (CurrentState == State.ParentChildrenClosed)
                {
                    // Transitions at or before the recovered child's end are already recorded in
                    // it, so they are skipped and the recovered child is kept.
                    if (RecoveredLastChild != null && context.TransitionTime <= RecoveredLastChild.EndTime)
                    {
                        return beganCreating;
                    }

                    if (RecoveredLastChild != null)
                    {
                        // The first later transition ends the restore.
                        RecoveredLastChild = null;
                    }

                    beganCreating |= TryChildOpen(context);
                }
            }

            return beganCreating;
        }

        public bool Close(TriggerContext context)
        {
            if (_settings == null || context == null) return false;

            // Returns false when nothing is open. EventFrame keeps referencing the frame after it
            // closes, until Reset clears it.
            if (CurrentState == State.Closed || this.EventFrame == null)
            {
                return false;
            }

            this.EventFrame.SetEndTime(context.TransitionTime);
            // Children need explicit ends only while one is open; in ParentChildrenClosed they
            // already have ends.
            if (CurrentState == State.ParentChildrenOpen)
            {
                foreach (var child in this.EventFrame.EventFrames.Where(ef => IsOpen(ef)))
                {
                    child.SetEndTime(context.TransitionTime);
                }
            }

            CurrentState = State.Closed;
            // Recorded so the next TryOpen starts no earlier than this time.
            EventFrameLastPublishedEndTime = context.TransitionTime;

            return true;
        }

        /// <summary>
        /// EventFrameLastPublishedEndTime and PendingWrites survive a reset.
        /// </summary>
        public void Reset()
        {
            EventFrameStartTime = null;
            RecoveredLastChild = null;
            this.EventFrame = null;
            BackToBackClosedEventFrame = null;
            LastStartTrigger = _noTrigger;
            CurrentState = State.Closed;
        }

        internal bool IsEventFrameFromTrigger(AFEventFrame eventFrame, TriggerContext context)
        {
            // The no-trigger value never matches. Each later test fails the frame only on a
            // definite false, and if every test is inconclusive the frame counts as a match.
            // Example: no name is saved, and a stored expression "a>1" is compared with "A>1"
            // without regard to case, so the frame matches.
            if (eventFrame == null || AreEqual(_noTrigger, context.NewTrigger)) return false;

            var triggerNameTest = TestTriggerName(eventFrame, context.Name);
            if (triggerNameTest.HasValue && !triggerNameTest.Value) return false;

            var triggerExpTest = TestTriggerExpression(eventFrame, context.Expression);
            if (triggerExpTest.HasValue && !triggerExpTest.Value) return false;

            var triggerTest = TestEventFrameAgainstTrigger(eventFrame, context.NewTrigger);
            return triggerTest.HasValue ? triggerTest.Value : true;
        }

        protected bool? TestTriggerName(AFEventFrame eventFrame, string triggerName)
        {
            if (eventFrame == null) return null;
            // If the name is not saved, the frame cannot be judged by name.
            if (!_settings.SaveTriggerName) return null;
            return TestTrigger(
                getAttribute: () => EventFrameSettings.FindAttributeWithTriggerNameTraitSafe(eventFrame),
                comparison: triggerName);
        }

        protected bool? TestTriggerExpression(AFEventFrame eventFrame, string triggerExpression)
        {
            if (eventFrame == null) return null;
            if (!_settings.SaveTriggerExpression) return null;
            return TestTrigger(
                getAttribute: () => EventFrameSettings.FindAttributeWithTriggerExpressionTraitSafe(eventFrame),
                comparison: triggerExpression);
        }

        private static bool IsOpen(AFEventFrame eventFrame)
        {
            // A frame is open when its end is AFTime.MaxValue; a null frame is never open.
            return eventFrame?.EndTime == AFTime.MaxValue;
        }

        private static bool? TestTrigger(Func<AFAttribute> getAttribute, string comparison)
        {
            var attribute = getAttribute();
            if (attribute == null) return null;
            var value = attribute.GetValue()?.Value;
            if (value == null) return null;
            // Returns null when there is no attribute or value. Otherwise it compares the value's
            // text with the expected string, ignoring case; a null expected string against a value
            // gives false.
            return string.Compare(comparison, value.ToString(), System.StringComparison.OrdinalIgnoreCase) == 0;
        }

        private bool TryOpen(TriggerContext context, bool suppressRootCause = false)
        {
            // No trigger means nothing to open, and the state is unchanged.
            if (AreEqual(context.NewTrigger, _noTrigger))
            {
                return false;
            }

            EventFrameStartTime = context.StartTime;
            // Example: the context starts at 10:00 but the previous frame ended at 10:05, so the
            // new frame starts at 10:05.
            if (EventFrameStartTime < EventFrameLastPublishedEndTime)
            {
                EventFrameStartTime = EventFrameLastPublishedEndTime;
            }

            this.EventFrame = _settings.CreateAndStartEventFrame(EventFrameStartTime.Value, context.Severity, context.Name, context.Expression, suppressRootCause);

            // The opening trigger is recorded so that TryChildOpen and TryCloseChild can compare
            // later triggers with it.
            LastStartTrigger = context.NewTrigger;
            CurrentState = State.ParentOnlyOpen;
            return true;
        }

        private bool TryChildOpen(TriggerContext context)
        {
            if (AreEqual(context.NewTrigger, _noTrigger))
            {
                return false;
            }

            // We should never take in the same trigger twice in a row for child
            // event frames.  This happens in smoke out mode.  The following code
            // checks for this situation and returns false if it's happening.  It
            // prevents analysis load where a root event frame is created, since
            // we know it's certainly not going to create any children between
            // this event and the last one.
            if (AreEqual(context.NewTrigger, LastStartTrigger) &&
                _settings.GenerationMode != EventFrameGenerationMode.BackToBackWithParent)
            {
                return false;
            }

            // The open root has no real children yet. It is turned into a child of a new parent
            // cloned from it.
            if (CurrentState == State.ParentOnlyOpen)
            {
                // A transition at or before the root's start cannot split it, so only the trigger
                // is recorded.
                if (EventFrameStartTime >= context.TransitionTime)
                {
                    LastStartTrigger = context.NewTrigger;
                    return false;
                }

                // Don't want to duplicate the event frame
                // Use the last trigger from this check because it is still open/triggered.
                if (AreEqual(LastStartTrigger, _noTrigger) && this.IsEventFrameFromTrigger(this.EventFrame, context))
                {
                    LastStartTrigger = context.NewTrigger;
                    return false;
                }

                // The clone becomes the new parent and cannot be acknowledged. It takes the
                // analysis only from a non-temporary root.
                AFEventFrame newEvent = _settings.CloneEventFrame(this.EventFrame);
                newEvent.SetCanBeAcknowledgedSafe(false);
                if (!this.EventFrame.IsTemporary && this.EventFrame.Analysis != null)
                {
                    newEvent.Analysis = this.EventFrame.Analysis;
                }

                // This is the placeholder child shape from recovery. An unsaved placeholder is
                // deleted and replaced by a root cause frame on the new parent; a saved one is
                // moved to the new parent.
                if (this.EventFrame.HasChildEventFrames &&
                    this.EventFrame.EventFrames.Count == 1 &&
                    this.EventFrame.EventFrames[0].EndTime == this.EventFrame.StartTime)
                {
                    AFEventFrame oldChild = this.EventFrame.EventFrames[0];

                    // For special case where we finish a child, we delete the temporary
                    // even frame in the hierarchy and add a new root cause event frame.
                    if (oldChild.IsNew)
                    {
                        try
                        {
                            oldChild.Delete();
                            this.EventFrame.EventFrames.Remove(oldChild);
                        }
                        catch
                        {
                            // Sometimes, we cannot delete a child (no create rights)
                        }

                        _settings.CreateAndAddRootCauseEventFrame(newEvent);
                    }
                    else
                    {
                        newEvent.EventFrames.Add(oldChild);
                        this.EventFrame.EventFrames.Remove(oldChild);
                    }
                }

                // The old root becomes the parent's first real child, ending at the transition.
                // Example: root opened at 10:00 by trigger A, then B arrives at 10:30. The A frame
                // ends at 10:30 under the new parent, and a child for B opens below.
                newEvent.EventFrames.Add(this.EventFrame);
                this.EventFrame.IsRoot = false;

                this.EventFrame.SetEndTime(context.TransitionTime);

                this.EventFrame = newEvent;
            }

            // The child starts no earlier than its parent.
            AFTime childStartTime = context.TransitionTime < this.EventFrame.StartTime ? this.EventFrame.StartTime : context.TransitionTime;

            _settings.OpenChildEventFrame(this.EventFrame, childStartTime, context.Severity, context.Name, context.Expression);

            LastStartTrigger = context.NewTrigger;
            CurrentState = State.ParentChildrenOpen;
            return true;
        }

        private bool TryCloseChild(TriggerContext context)
        {
            // We need to finish restoring before we can properly look at the 
            // current value to determine whether the children need to be closed.
            if (RecoveredLastChild != null && context.TransitionTime <= RecoveredLastChild.StartTime)
            {
                // Returns false while the transition is at or before the recovered child's start;
                // the recovered child is kept for later calls.
                return false;
            }

            if (RecoveredLastChild != null)
            {
                var lastChild = RecoveredLastChild;
                RecoveredLastChild = null;

                // If the recovered child does not match the current trigger, the trigger changed
                // while processing was stopped, so the children are closed at this transition.
                var lastChildWasReplaced = !IsEventFrameFromTrigger(lastChild, context);

                if (lastChildWasReplaced)
                {
                    EventFrameSettings.CloseChildEventFrames(this.EventFrame, context.TransitionTime);

                    LastStartTrigger = _noTrigger;
                    CurrentState = State.ParentChildrenClosed;
                    return true;
                }
                else
                {
                    // The recovered child still matches, so it stays open with this trigger
                    // recorded.
                    LastStartTrigger = context.NewTrigger;
                    return false;
                }
            }
            else
            {
                var isNewTriggerNoTrigger = AreEqual(context.NewTrigger, _noTrigger);
                var isLastStartTriggerEqual = AreEqual(context.NewTrigger, LastStartTrigger);

                // The child closes in three cases: when the trigger returns to none and the last
                // trigger had output, when a different real trigger arrives, or when the same
                // trigger repeats in BackToBackWithParent mode. A return to none after a trigger
                // without output leaves the child open.
                if ((isNewTriggerNoTrigger && context.LastTriggerHadOutput(LastStartTrigger)) ||
                    (!isNewTriggerNoTrigger && !isLastStartTriggerEqual) ||
                    (!isNewTriggerNoTrigger && isLastStartTriggerEqual &&
                    _settings.GenerationMode == EventFrameGenerationMode.BackToBackWithParent))
                {
                    EventFrameSettings.CloseChildEventFrames(this.EventFrame, context.TransitionTime);
                    LastStartTrigger = _noTrigger;
                    CurrentState = State.ParentChildrenClosed;
                    return true;
                }
            }

            // Otherwise the child stays open and the state is unchanged.
            return false;
        }

        private bool TryCloseAndReopenBackToBack(TriggerContext context)
        {
            // Reopening requires a real trigger that is not an end trigger and a transition time
            // different from the current frame's start.
            if ((!AreEqual(context.NewTrigger, _noTrigger)) &&
                (!context.IsEndTriggerTrue) &&
                (this.EventFrame.StartTime != context.TransitionTime))
            {
                // The current frame moves to slot 0 and ends at the transition. The published end
                // time is updated so the new frame starts no earlier than that.
                BackToBackClosedEventFrame = this.EventFrame;
                BackToBackClosedEventFrame.SetEndTime(context.TransitionTime);

                EventFrameLastPublishedEndTime = context.TransitionTime;

                CurrentState = State.Closed;

                // TryOpen only declines a no-trigger value, which is excluded above, so a new
                // frame always opens here, with root cause creation suppressed.
                TryOpen(context, suppressRootCause: true);
                return true;
            }

            return false;
        }
    }
}
