using System;
using System.Linq;
using System.Reflection;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents a wrapper for the System.EventHandler class that
    /// won't prevent the garbage collector from deallocating the source.
    /// </summary>
    /// <remarks>
    /// Usually, if you add an event listener, you need to remove it properly,
    /// otherwise it won't get garbage collected.    
    /// This event wrapper reduces the work required (although you still need
    /// to remove the event listener).
    /// </remarks>
    public sealed class WeakEvent
    {
        #region Member Functions

        /// <summary>
        /// Adds an event handler to the event list.
        /// </summary>
        /// <param name="handler">
        /// New delegate to be added to the event.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// handler is null.
        /// </exception>
        public void AddHandler(EventHandler handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            Handler subscription = new Handler(this, handler);
            _handler += subscription.Execute;
        }

        /// <summary>
        /// Removes an event handler from current event list.
        /// </summary>
        /// <param name="handler">
        /// The delegate to remove from the event.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// handler is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The specified event handler is not found in the event list.
        /// </exception>
        public void RemoveHandler(EventHandler handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            // With no subscribers the list is empty, so removing then throws ArgumentException
            // rather than NullReferenceException.
            Delegate[] invocationList = _handler != null ? _handler.GetInvocationList() : new Delegate[0];
            // Every entry in the list is a Handler.Execute delegate added by AddHandler, so the
            // cast of Target holds.
            EventHandler queryHandler = invocationList.FirstOrDefault(h => 
            {
                Handler eventHandler = (Handler)h.Target;
                return eventHandler.IsEquivalent(handler);
            }) 
            as EventHandler;

            // A handler added twice sits in the list twice; each call removes one copy, so it must
            // be removed as often as it was added.
            if (queryHandler == null)
            {
                throw new ArgumentException("Event handler is not found","handler");
            }

            _handler -= queryHandler;
        }

        /// <summary>
        /// Raises an event.
        /// </summary>
        /// <param name="sender">
        /// The source of the event or event. 
        /// </param>
        /// <param name="e">
        /// The data for this event or event.
        /// </param>
        public void Raise(object sender, EventArgs e)
        {
            // Handlers run synchronously on the raising thread, in the order they were added.
            if (_handler != null)
            {
                // A handler whose target has been collected unsubscribes itself from inside
                // Execute during this call. The invocation list was captured before the call, so
                // it is not changed mid-dispatch.
                _handler(sender, e);
            }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// The internal event handler.
        /// </summary>
        private EventHandler _handler = null;

        #endregion

        /// <summary>
        /// Represents a close handler that doesn't prevent the handle
        /// from being garbage collected.
        /// </summary>
        private class Handler
        {
            /// <summary>
            /// Initializes a new instance of the Handler class. 
            /// </summary>
            /// <param name="parent">Parent of the handler</param>
            /// <param name="handler">Event handler</param>
            public Handler(WeakEvent parent, EventHandler handler)
            {
                // Only the method and a weak reference to the target are kept. Holding the
                // delegate itself would keep the target alive.
                _method = handler.Method;
                // Static methods have no target, so no reference is kept and they are never
                // dropped automatically.
                _targetReference = 
                    _method.IsStatic ? 
                    null : 
                    new WeakReference(handler.Target);

                _parent = parent;
            }
            
            /// <summary>
            /// Executes the delegate
            /// </summary>
            /// <param name="sender">sender of the event</param>
            /// <param name="e">event arguments</param>
            public void Execute(object sender, EventArgs e)
            {
                object target = null;
                if (_targetReference != null)
                {
                    target = _targetReference.Target;
                    // Once the subscriber has been collected, the entry removes itself and skips
                    // the call. Nothing cleans up dead entries until the event is raised.
                    if (target == null)
                    {
                        _parent._handler -= Execute;
                        return;
                    }
                }

                // The delegate is rebuilt on every raise so that no strong reference to the target
                // outlives the call.
                Action<object, EventArgs> action =
                (Action<object, EventArgs>)Delegate.CreateDelegate
                                                (typeof(Action<object, EventArgs>), 
                                                 target, 
                                                 _method);

                action(sender, e);
            }

            /// <summary>
            /// Checks to see if these are equivalent handlers
            /// </summary>
            /// <param name="other">other event handler</param>
            public bool IsEquivalent(EventHandler other)
            {
                // Matching compares the MethodInfo by reference and the target by identity. A
                // collected target never matches a live one, so such an entry cannot be removed by
                // RemoveHandler.
                if (object.ReferenceEquals(_method, other.Method))
                {
                    if (_targetReference == null)
                    {
                        return (other.Target == null);
                    }
 
                    return object.ReferenceEquals(_targetReference.Target, other.Target);
                }

                return false;
            }

            /// <summary>
            /// Weak reference of the client of PIConnection
            /// </summary>
            private readonly WeakReference _targetReference;

            /// <summary>
            /// Handler for the events
            /// </summary>
            private readonly MethodInfo _method;

            /// <summary>
            /// Parent instance of the event
            /// </summary>
            private WeakEvent _parent;
        } // Handler
    }
}
