using System;

namespace OSIsoft.PISymbols.Utilities
{
    /// <summary>
    /// Forwards an event from a source to an instance without the source keeping the instance
    /// alive: the source's handler (OnEvent) holds the instance only weakly. Once the instance is
    /// collected, the next event detaches the listener (OnDetachAction unsubscribes it).
    /// </summary>
    /// <typeparam name="TInstance">The listening object.</typeparam>
    /// <typeparam name="TSource">The object raising the event.</typeparam>
    /// <typeparam name="TEventArgs">The event's arguments.</typeparam>
    public class WeakEventListener<TInstance, TSource, TEventArgs>
        where TInstance : class
    {
        private readonly WeakReference _instance;
        private TSource _source;

        public WeakEventListener(TInstance instance, TSource source)
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            _instance = new WeakReference(instance);
            _source = source;
        }

        /// <summary>Called with the live instance, the sender and the arguments of each event.</summary>
        public Action<TInstance, object, TEventArgs> OnEventAction { get; set; }

        /// <summary>Called once, to unsubscribe OnEvent from the source.</summary>
        public Action<WeakEventListener<TInstance, TSource, TEventArgs>, TSource> OnDetachAction { get; set; }

        /// <summary>The handler to subscribe to the source's event.</summary>
        public void OnEvent(object sender, TEventArgs eventArgs)
        {
            TInstance instance = _instance.Target as TInstance;
            if (instance != null)
            {
                OnEventAction?.Invoke(instance, sender, eventArgs);
            }
            else
            {
                Detach();
            }
        }

        /// <summary>Unsubscribes from the source; later calls do nothing.</summary>
        public void Detach()
        {
            Action<WeakEventListener<TInstance, TSource, TEventArgs>, TSource> detach = OnDetachAction;
            if (detach != null && _source != null)
            {
                detach(this, _source);
            }

            OnDetachAction = null;
            _source = default(TSource);
        }
    }
}
