/*
 * Routes messages to registered callbacks, keyed by the type argument T given at publish time.
 * Each callback runs on the publisher's thread, the thread pool or a UI synchronization context.
 * Subscribe and SubscribeTask wrap a delegate in a strong or weak Subscription, append it to a
 * per-type list in a concurrent dictionary and return a disposable that removes it. RaiseEvent and
 * RaiseEventAsync copy that list, flag subscriptions whose weak target was collected, and invoke
 * the rest one by one, waiting on any Task a callback returns. Flagged entries are purged the next
 * time the list is read, and each list is locked on itself whenever it is changed or copied.
 */
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace OSIsoft.PINotifications.UI
{
    public class EventAggregator : IEventAggregator
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Target context for ThreadOption.UIThread; if it is null, such subscribers are called
        /// directly on the publisher thread.
        /// </summary>
        private SynchronizationContext _uiContext;
        /// <summary>
        /// Keys are exact message types, with no lookup by base type when publishing; each list is
        /// guarded by locking the list itself.
        /// </summary>
        private ConcurrentDictionary<Type, List<Subscription>> _messageTypeToSubscriptions =
            new ConcurrentDictionary<Type, List<Subscription>>();
        /// <summary>
        /// Static, so every aggregator instance shares one thread-pool context.
        /// </summary>
        private static readonly SynchronizationContext ThreadPoolContext =
            new ThreadPoolSynchronizationContext();
        /// <summary>
        /// Already-completed task that stands in for callbacks that return no Task.
        /// </summary>
        private static readonly Task TaskDone =
            Task.FromResult<object>(null);

        private class Subscription
        {
            // Strong
            public bool IsWeak { get; private set; }

            // Thread Option context
            public SynchronizationContext SyncContext { get; private set; }

            // Strong or weak
            public Delegate Delegate { get; private set; }

            // Weak
            public WeakReference Target { get; private set; }
            public MethodInfo TargetMethod { get; private set; }
            /// <summary>
            /// Volatile because publishers set it outside the list lock, while GetSubscriptions
            /// reads it under the lock.
            /// </summary>
            private volatile bool _isDeleted;
            public bool IsDeleted
            {
                get { return _isDeleted; }
            }

            // Strong constructor
            public static Subscription CreateStrong(
                Delegate del,
                SynchronizationContext syncContext)
            {
                // The stored delegate references its target, keeping the subscriber alive for as
                // long as the subscription exists.
                return new Subscription
                {
                    IsWeak = false,
                    Delegate = del,
                    SyncContext = syncContext,
                    TargetMethod = del.Method
                };
            }

            // Weak constructor
            public static Subscription CreateWeak(
                Delegate callback,
                Type messageType,
                SynchronizationContext syncContext)
            {
                // Rebuilds the callback as an open-instance delegate so that only the
                // WeakReference points at the target. For example, an Action<Msg> bound to a Foo
                // becomes Action<Foo, Msg>, and a Func<Msg, Task> becomes Func<Foo, Msg, Task>.
                // The target is then supplied as the first argument at invoke time.
                Type delegateType;

                // IsAssignableFrom also matches Task<TResult> return types, so those keep a Func
                // shape and their task can be awaited.
                if (typeof(Task).IsAssignableFrom(callback.Method.ReturnType))
                {
                    delegateType = typeof(Func<,,>).MakeGenericType(
                    callback.Target.GetType(), messageType, callback.Method.ReturnType);
                }
                else
                {
                    delegateType = typeof(Action<,>).MakeGenericType(
                    callback.Target.GetType(), messageType);
                }

                Delegate del = Delegate.CreateDelegate(delegateType, callback.Method);

                return new Subscription
                {
                    IsWeak = true,
                    Target = new WeakReference(callback.Target),
                    Delegate = del,
                    SyncContext = syncContext,
                    TargetMethod = callback.Method
                };
            }

            public void Delete()
            {
                _isDeleted = true;
            }

            private Subscription() { }

            /// <summary>
            /// Used only to label subscriptions in the trace log.
            /// </summary>
            public override string ToString()
            {
                if (TargetMethod.IsStatic)
                {
                    return string.Format(
                        "Subscription: static {0} {1} {2}",
                        TargetMethod.ReturnType.Name,
                        TargetMethod.ReflectedType.Name,
                        TargetMethod.Name);
                }

                return string.Format(
                    "Subscription: instance {0} {1} {2}",
                    TargetMethod.ReturnType.Name,
                    TargetMethod.ReflectedType.Name,
                    TargetMethod.Name);
            }
        }

        public EventAggregator(SynchronizationContext uiContext)
        {
            _uiContext = uiContext;
        }

        /// <summary>
        /// Captures the constructing thread's context, so building the aggregator on the UI thread
        /// makes that thread the UIThread target.
        /// </summary>
        public EventAggregator()
        : this(SynchronizationContext.Current) { }

        public SynchronizationContext UISyncContext
        {
            get { return _uiContext; }
        }

        /// <summary>
        /// Gets the thread pool synchronization context.
        /// </summary>
        /// <value>The thread pool synchronization context.</value>
        public SynchronizationContext ThreadPoolSyncContext
        {
            get { return ThreadPoolContext; }
        }

        /// <summary>
        /// Subscribe to message.
        /// </summary>
        /// <param name="callback">The callback to execute when the message is published.</param>
        /// <param name="threadOption">The thread on which to execute the callback.</param>
        /// <param name="refStrength">Specifies whether the subscriber should be strongly or weakly referenced.</param>
        /// <typeparam name="T">The type of message.</typeparam>
        /// <returns>Instance of <see cref="IDisposable"/> which can be used to unsubscribe from the event.</returns>
        public IDisposable Subscribe<T>(
            Action<T> callback,
            ThreadOption threadOption = ThreadOption.Default,
            ReferenceStrength refStrength = ReferenceStrength.Strong)
        {
            // Both subscribe methods share SubscribeInternal; whether a callback's returned Task
            // is waited on is decided at invoke time from the value it returns.
            return SubscribeInternal(callback, typeof(T), threadOption, refStrength);
        }

        /// <summary>
        /// Subscribe to message.
        /// </summary>
        /// <param name="callback">The callback to execute when the message is published.</param>
        /// <param name="threadOption">The thread on which to execute the callback.</param>
        /// <param name="refStrength">Specifies whether the subscriber should be strongly or weakly referenced.</param>
        /// <typeparam name="T">The type of message.</typeparam>
        /// <returns>Instance of <see cref="IDisposable"/> which can be used to unsubscribe from the event.</returns>
        public IDisposable SubscribeTask<T>(
            Func<T, Task> callback,
            ThreadOption threadOption = ThreadOption.Default,
            ReferenceStrength refStrength = ReferenceStrength.Strong)
        {
            return SubscribeInternal(callback, typeof(T), threadOption, refStrength);
        }

        /// <summary>
        /// Sends a message to any subscribers of the message type. Subscribers can specify on which thread the callback will execute.
        /// </summary>
        /// <param name="message">The message instance.</param>
        /// <typeparam name="T">The type of message.</typeparam>
        public void RaiseEvent<T>(T message)
        {
            _Logger.Trace("Raising event {0} (sync)", typeof(T));

            // Works on a copied array, so subscribing or disposing during dispatch does not affect
            // this loop.
            Subscription[] subscriptions = GetSubscriptions(typeof(T));
            if (subscriptions == null)
                return;

            foreach (Subscription subs in subscriptions)
            {
                object[] args;
                if (subs.IsWeak)
                {
                    // Reading the target into a local keeps the object alive for the duration of
                    // the call.
                    object target = subs.Target.Target;
                    if (target == null)
                    {
                        _Logger.Trace("Deleting dead weak subscription: {0}", subs);
                        subs.Delete();     // clean the list later on
                        continue;
                    }

                    // For a weak subscription, we must prepend the target object
                    args = new object[]{ target, message };
                    _Logger.Trace("Sending {0} to {1} (weak)", message, subs);
                }
                else
                {
                    args = new object[] { message };
                    _Logger.Trace("Sending {0} to {1}", message, subs);
                }

                // The first failing subscriber stops delivery to the rest, and its unwrapped
                // exception propagates to the caller.
                Exception e = InvokeSync(subs, args);
                if (e != null)
                    throw e;
            }
        }

        /// <summary>
        /// Sends a message to any subscribers of the message type. Subscribers can specify on which thread the callback will execute.
        /// </summary>
        /// <param name="message">The message instance.</param>
        /// <typeparam name="T">The type of message.</typeparam>
        public async Task RaiseEventAsync<T>(T message)
        {
            _Logger.Trace("Raising event {0} (async)", typeof(T));

            // Same snapshot and weak-target handling as RaiseEvent, but dispatch goes through Post
            // and the returned tasks.
            Subscription[] subscriptions = GetSubscriptions(typeof(T));
            if (subscriptions == null)
                return;

            foreach (Subscription subs in subscriptions)
            {
                object[] args;

                if (subs.IsWeak)
                {
                    object target = subs.Target.Target;
                    if (target == null)
                    {
                        _Logger.Trace("Deleting dead weak subscription {0}", subs);
                        subs.Delete();     // clean the list later on
                        continue;
                    }

                    // Weak subscription, prefix the target object
                    args = new object[] { target, message };
                }
                else
                {
                    args = new object[]{ message };
                }

                string logText = string.Format("Send async {0} to {1}", message, subs);
                // Awaiting inside the loop makes subscribers run one after another; a fault ends
                // the loop and faults the returned task.
                await InvokeAsync(subs, logText, args);
            }
        }

        public void RemoveAll(Type messageType)
        {
            // Also removes every key that is a subtype of messageType, so passing typeof(object)
            // clears all subscriptions. Disposing an old cancellation afterwards finds no list, or
            // a different list, and changes nothing.
            List<Type> messagesToRemove = _messageTypeToSubscriptions.Keys.Where(
                m => messageType.IsAssignableFrom(m)).ToList();
            
            foreach (Type k in messagesToRemove)
            {
                List<Subscription> subscriptions;
                _messageTypeToSubscriptions.TryRemove(k, out subscriptions);
            }
        }

        #region Private

        /// <summary>
        /// Returned to subscribers; Dispose removes exactly one subscription, and calling it again
        /// is harmless because List.Remove simply finds nothing.
        /// </summary>
        private class SubscriptionCancellation : IDisposable
        {
            private EventAggregator _aggregator;
            private Type _messageType;
            private Subscription _subscription;

            public SubscriptionCancellation(
                EventAggregator aggregator,
                Type messageType,
                Subscription subscription)
            {
                _aggregator = aggregator;
                _messageType = messageType;
                _subscription = subscription;
            }

            public void Dispose()
            {
                _aggregator.Remove(_messageType, _subscription);
            }
        }

        /// <summary>
        /// Only Send is overridden; Post keeps the base behavior of queuing work to the thread
        /// pool.
        /// </summary>
        private class ThreadPoolSynchronizationContext : SynchronizationContext
        {
            /// <summary>
            /// When overridden in a derived class, dispatches a synchronous message to a synchronization context.
            /// </summary>
            /// <param name="d">The <see cref="SendOrPostCallback"/> delegate to call.</param>
            /// <param name="state">The object passed to the delegate.</param>
            public override void Send(SendOrPostCallback d, object state)
            {
                // Runs the callback on a pool thread and blocks the caller until it finishes,
                // which gives the synchronous semantics RaiseEvent needs.
                Task task = Task.Factory.StartNew(d.Invoke, state);
                try
                {
                    task.Wait();
                }
                catch (AggregateException exception)
                {
                    // Rethrows the callback's own exception with its original stack instead of the
                    // AggregateException wrapper.
                    ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                }
            }
        }

        private IDisposable SubscribeInternal(
            Delegate callback,
            Type messageType,
            ThreadOption threadOption,
            ReferenceStrength refStrength)
        {
            Subscription subscription;
            SynchronizationContext syncContext = GetSyncContext(threadOption);

            // Static methods have no Target, so they are always held strongly even when Weak is
            // requested.
            if (refStrength == ReferenceStrength.Weak && callback.Target != null)
            {
                // Only instance methods can be weakly referenced
                subscription = Subscription.CreateWeak(callback, messageType, syncContext);
            }
            else
            {
                subscription = Subscription.CreateStrong(callback, syncContext);
            }

            // GetOrAdd can be raced by concurrent subscribers, but it returns one shared list, and
            // the lock serializes the Add.
            List<Subscription> subscriptions = _messageTypeToSubscriptions.GetOrAdd(
                messageType, t => new List<Subscription>());
            lock (subscriptions)
            {
                subscriptions.Add(subscription);
            }

            return new SubscriptionCancellation(this, messageType, subscription);
        }

        /// <summary>
        /// Returns the subscriber's exception instead of throwing it, so the caller decides how to
        /// surface it; null means success.
        /// </summary>
        private Exception InvokeSync(Subscription subs, object[] args)
        {
            Exception exception = null;
            Task task = null;

            if (subs.SyncContext != null)
            {
                try
                {
                    // Send blocks until the callback has run on the target context. The exception
                    // is captured inside the delegate so it crosses back to the publisher thread.
                    subs.SyncContext.Send(delegate (object s)
                    {
                        try
                        {
                            task = subs.Delegate.DynamicInvoke((object[])s) as Task;
                        }
                        catch (TargetInvocationException e)
                        {
                            exception = ExceptionDispatchInfo.Capture(e.InnerException).SourceException;
                        }
                    }, args);
                }
                catch (InvalidOperationException e)
                {
                    // A context that refuses Send is only logged; that subscriber is skipped, and
                    // no exception is reported for it.
                    _Logger.Trace(e, "Error while Sending to sync context");
                }
            }
            else
            {
                try
                {
                    task = subs.Delegate.DynamicInvoke(args) as Task;
                }
                catch (TargetInvocationException e)
                {
                    exception = ExceptionDispatchInfo.Capture(e.InnerException).SourceException;
                }
            }

            if (exception != null)
                return exception;

            // A returned task is waited on in one of three ways, chosen by where the callback ran
            // and by the publisher's context.
            if (task != null)
            {
                // When the callback ran on a WPF dispatcher, the wait is sent to that dispatcher
                // through DispatcherHelper.Wait rather than blocking it with task.Wait.
                if (subs.SyncContext is DispatcherSynchronizationContext)
                {
                    // Add support for wait in WPF context
                    try
                    {
                        subs.SyncContext.Send(delegate (object _) {
                            DispatcherHelper.Wait(task);
                        }, null);
                    }
                    catch (Exception e1)
                    {
                        _Logger.Trace(e1, "Error while Sending task to wait to sync context");
                    }

                    // The fault is read after the wait; the first inner exception is reported, as
                    // in the other branches.
                    if (task.IsFaulted)
                        exception = ExceptionDispatchInfo.Capture(task.Exception.InnerException).SourceException;
                }
                else if (subs.SyncContext == null && SynchronizationContext.Current is DispatcherSynchronizationContext)
                {
                    // The publisher is on the dispatcher thread, which the task may need to finish.
                    DispatcherHelper.Wait(task);
                    if (task.IsFaulted)
                        exception = ExceptionDispatchInfo.Capture(task.Exception.InnerException).SourceException;
                }
                else
                {
                    // Otherwise plain blocking: a task faulted with an IOException throws
                    // AggregateException here, and the IOException is returned.
                    try
                    {
                        task.Wait();
                    }
                    catch (AggregateException e)
                    {
                        exception = ExceptionDispatchInfo.Capture(e.InnerException).SourceException;
                    }
                }
            }

            return exception;
        }

        private Task InvokeAsync(Subscription subs, string logMessage, object[] args)
        {
            // The completion carries the handler's own task, so Unwrap below yields a task that
            // finishes only when that handler task finishes.
            var completion = new TaskCompletionSource<Task>();

            // Context order: the subscription's own context, then the caller's current context,
            // then the thread pool.
            SynchronizationContext syncContext =
                subs.SyncContext ?? SynchronizationContext.Current ?? ThreadPoolContext;

            try
            {
                // Post returns at once; the callback and its logging run later on the chosen
                // context.
                syncContext.Post(delegate (object s)
                {
                    try
                    {
                        _Logger.Trace(logMessage);
                        Task task = subs.Delegate.DynamicInvoke((object[])s) as Task;
                        // Handlers that return no Task complete immediately through TaskDone.
                        completion.TrySetResult(task ?? TaskDone);
                    }
                    catch (TargetInvocationException e)
                    {
                        completion.TrySetException(e.InnerException);
                    }
                    catch (Exception e)
                    {
                        completion.TrySetException(e);
                    }
                }, args);
            }
            catch (InvalidOperationException e)
            {
                _Logger.Trace(e, "Error while Posting to sync context");
                // A failed Post counts as delivered with nothing to wait for, so RaiseEventAsync
                // continues with the next subscriber.
                completion.TrySetResult(TaskDone);
            }

            return completion.Task.Unwrap();
        }

        /// <summary>
        /// A null result means "invoke directly on the publisher's thread" for InvokeSync;
        /// InvokeAsync instead falls back to the current context.
        /// </summary>
        private SynchronizationContext GetSyncContext(ThreadOption threadOption)
        {
            switch (threadOption)
            {
                case ThreadOption.ThreadPool:
                    return ThreadPoolContext;

                case ThreadOption.UIThread:
                    return _uiContext;

                case ThreadOption.Default:
                case ThreadOption.Publisher:
                default:    // should never happen
                    return null;        // request direct call on publisher thread
            }
        }

        /// <summary>
        /// No-op when the type's list was never created or was removed by RemoveAll.
        /// </summary>
        private void Remove(Type messageType, Subscription subscription)
        {
            List<Subscription> subscriptions;
            if (!_messageTypeToSubscriptions.TryGetValue(messageType, out subscriptions) ||
                subscriptions == null)
                return;

            lock (subscriptions)
            {
                subscriptions.Remove(subscription);
            }
        }

        /// <summary>
        /// Returns null when there is no list or the list is empty. Because the Count check runs
        /// before purging, a list holding only deleted entries comes back as an empty array.
        /// </summary>
        private Subscription[] GetSubscriptions(Type messageType)
        {
            List<Subscription> subscriptions;
            if (!_messageTypeToSubscriptions.TryGetValue(messageType, out subscriptions) ||
                subscriptions == null)
                return null;

            lock (subscriptions)
            {
                if (subscriptions.Count == 0)
                    return null;

                // Purge any dead weak subscriptions from the list
                subscriptions.RemoveAll(s => s.IsDeleted);

                // Copies under the lock so callers can iterate without holding it.
                return subscriptions.ToArray();
            }
        }

        #endregion Private
    }
}
