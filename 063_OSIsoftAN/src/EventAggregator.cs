using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using OSIsoft.PINotifications.UI;

namespace OSIsoft.AN
{
    /// <summary>
    /// An event aggregator class that allows to generate, subscribe/unsubscribe to/from events.
    /// </summary>
    internal sealed class EventAggregator : IEventAggregator
    {
        /// <summary>
        /// Shared context used for ThreadPool subscriptions and as the last fallback for async
        /// dispatch.
        /// </summary>
        private static readonly SynchronizationContext ThreadPoolContext = new ThreadPoolSynchronizationContext();
        private static readonly Task TaskDone = Task.FromResult<object>(null);

        private static readonly EventAggregator _instance = new EventAggregator();
        private SynchronizationContext _uiContext;
        private readonly ConcurrentDictionary<Type, List<Subscription>> _messageTypeToSubscriptions = new ConcurrentDictionary<Type, List<Subscription>>();

        private EventAggregator() { }

        /// <summary>
        /// Gets the instance of the EventAggregator class.
        /// </summary>
        /// <value>The instance.</value>
        public static EventAggregator Instance => _instance;

        public static SynchronizationContext ThreadPoolSyncContext => ThreadPoolContext;

        /// <summary>
        /// Gets the user interface synchronize context.
        /// </summary>
        /// <value>The user interface synchronize context.</value>
        public SynchronizationContext UISyncContext
        {
            // Without an override, this is whatever context is current on the thread that reads
            // the property.
            get => _uiContext ?? GetSyncContext(ThreadOption.UIThread);
            internal set => _uiContext = value;
        }

        /// <summary>
        /// Subscribes to events of type T.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="callback">An asynchronous callback method that performs the subscriber action.
        /// The task should always be completed during the callback. If not, the asynchronous task flow will continue
        /// after the method has returned and perform next actions in the context defined by threadOption.
        /// The callback can then return a Task that will be waited for completion.
        /// To enable continuity, Task.CompletedTask can be used instead of Task.
        /// </param>
        /// <param name="threadOption">The threading context in which subscribe callback method should be invoked</param>
        /// <param name="refStrength">The reference strength that will be used for storing the subscription.
        /// If ReferenceStrength.Strong is used, the subscriber's lifespan is directly bound to the subscription lifespan.
        /// If ReferenceStrength.Weak is used, other subscribers can prevent this subscription from being deleted, if the publisher
        /// keeps raising T events.</param>
        /// <returns>An IDisposable instance that can be used for unsubscribing from the events of type T.</returns>
        public IDisposable Subscribe<T>(Action<T> callback, ThreadOption threadOption = ThreadOption.Default, ReferenceStrength refStrength = ReferenceStrength.Strong)
        {
            return SubscribeInternal(callback, typeof(T), threadOption, refStrength);
        }

        /// <summary>
        /// Subscribes to the asynchronous task events of type T.
        /// </summary>
        /// <typeparam name="T">The type of the events.</typeparam>
        /// <param name="callback">An asynchronous callback method that performs the subscriber action.
        /// The task should always be completed during the callback. If not, the asynchronous task flow will continue
        /// after the method has returned.
        /// </param>
        /// <param name="threadOption">The threading context in which subscribe callback method should be invoked</param>
        /// <param name="refStrength">The reference strength that will be used for storing the subscription.</param>
        /// <returns>An IDisposable instance that can be used for unsubscribing from the events of type T.</returns>
        public IDisposable SubscribeTask<T>(Func<T, Task> callback, ThreadOption threadOption = ThreadOption.Default, ReferenceStrength refStrength = ReferenceStrength.Strong)
        {
            return SubscribeInternal(callback, typeof(T), threadOption, refStrength);
        }

        /// <summary>
        /// Raises the event with specified message.
        /// </summary>
        /// <typeparam name="T">The type of the event.</typeparam>
        /// <param name="message">The message to be sent to the subscribers.</param>
        public void RaiseEvent<T>(T message)
        {
            // The snapshot is taken under lock, so subscribers can be added or removed during
            // dispatch without affecting this loop.
            var subscriptions = GetSubscriptions(typeof(T));

            // handle synchronous actions
            if (subscriptions == null) { return; }

            foreach (var subscription in subscriptions)
            {
                object[] args;
                if (subscription.IsWeak)
                {
                    // The target is read once into a local so it stays alive for the whole
                    // invocation.
                    var target = subscription.Target.Target;
                    // weak reference - see if target is still alive
                    if (target == null)
                    {
                        // target is no longer accessible - subscriber has been disposed
                        subscription.Delete();
                        continue;
                    }
                    // Weak callbacks are open-instance delegates, so the target is passed as the
                    // first argument.
                    args = new[] { target, message };
                }
                else
                {
                    // static or strong reference
                    args = new object[] { message };
                }

                var exception = InvokeSync(subscription, args);
                // throw exception in the publisher thread
                if (exception != null) { throw exception; }
            }
        }

        /// <summary>
        /// Raises the event asynchronously with specified message.
        /// </summary>
        /// <typeparam name="T">The type of the event.</typeparam>
        /// <param name="message">The message to be sent to the subscribers.</param>
        public async Task RaiseEventAsync<T>(T message)
        {
            var subscriptions = GetSubscriptions(typeof(T));

            // handle synchronous actions
            if (subscriptions == null) { return; }

            foreach (var subscription in subscriptions)
            {
                object[] args;
                if (subscription.IsWeak)
                {
                    var target = subscription.Target.Target;
                    // weak reference - see if target is still alive
                    if (target == null)
                    {
                        // target is no longer accessible - subscriber has been disposed
                        subscription.Delete();
                        continue;
                    }
                    args = new[] { target, message };
                }
                else
                {
                    // static or strong reference
                    args = new object[] { message };
                }

                // Subscribers run one after another; each one's task completes before the next is
                // posted.
                await InvokeAsync(subscription, args);
            }
        }

        /// <summary>
        /// Removes all subscriptions of the specified event type.
        /// </summary>
        /// <param name="messageType">Type of the message.</param>
        public void RemoveAll(Type messageType)
        {
            // This also removes subtypes of messageType; the list is copied before removal so the
            // key set can change during the loop.
            foreach (var subscribedMessageType in _messageTypeToSubscriptions.Keys.Where(m => messageType.IsAssignableFrom(m)).ToList())
            {
                _messageTypeToSubscriptions.TryRemove(subscribedMessageType, out List<Subscription> _);
            }
        }

        /// <summary>
        /// Resets EventAggregator by removing all subscriptions.
        /// </summary>
        internal void Reset()
        {
            _messageTypeToSubscriptions.Clear();
            _uiContext = null;
        }

        private static void Wait(Task task)
        {
            var frame = new DispatcherFrame();
            // Once the task finishes, the frame exits, ending the nested message loop started by
            // PushFrame.
            task.ContinueWith(t => frame.Continue = false, TaskScheduler.FromCurrentSynchronizationContext());
            // PushFrame runs a nested message loop, so the UI keeps processing messages while the
            // task completes on the same thread.
            Dispatcher.PushFrame(frame);
        }

        private static Exception InvokeSync(Subscription subs, object[] args)
        {
            Exception exception = null;
            Task taskSync = null;

            if (subs.SyncContext != null)
            {
                try
                {
                    // Send blocks until the callback has run on the subscriber's context, so
                    // taskSync and exception are set after this call.
                    subs.SyncContext.Send(s =>
                    {
                        try
                        {
                            taskSync = subs.Delegate.DynamicInvoke((object[])s) as Task;
                        }
                        catch (TargetInvocationException ex)
                        {
                            // The reflection wrapper is removed so the publisher sees the
                            // subscriber's own exception.
                            exception = ExceptionDispatchInfo.Capture(ex.InnerException).SourceException;
                        }
                    }, args);
                }
                catch (InvalidOperationException) { /* invalid SyncContext: ignore it */ }
            }

            // if there is no syncContext, run it at the current location
            if (subs.SyncContext == null)
            {
                try
                {
                    taskSync = subs.Delegate.DynamicInvoke(args) as Task;
                }
                catch (TargetInvocationException ex)
                {
                    exception = ExceptionDispatchInfo.Capture(ex.InnerException).SourceException;
                }
            }

            // if the action or the syncContext.Send() itself threw an error, we're done
            if (exception != null)
            {
                return exception;
            }

            // if the action returns a task, we want to continue after that
            // do not use Task.Wait(): could be still running or could be on a different synchronization context
            // that will wait forever for the original thread to get out of the lock held by Task.Wait().
            // Instead, do a on a low-level "continue" handler in the original sync context
            if (taskSync != null)
            {
                // On a dispatcher context, a blocking Wait could deadlock when the task resumes on
                // the same UI thread, so a nested frame is used instead.
                if (subs.SyncContext is DispatcherSynchronizationContext)
                {
                    // wait for task without blocking the main thread
                    try
                    {
                        subs.SyncContext.Send(a =>
                        {
                            Wait(taskSync);
                        }, null);
                    }
                    catch (Exception) { }

                    if (taskSync.IsFaulted && taskSync.Exception != null)
                    {
                        exception = ExceptionDispatchInfo.Capture(taskSync.Exception.InnerException).SourceException;
                    }
                }
                else if (subs.SyncContext == null && SynchronizationContext.Current is DispatcherSynchronizationContext)
                {
                    // publisher is on a dispatcher thread: wait without blocking it
                    Wait(taskSync);
                    if (taskSync.IsFaulted && taskSync.Exception != null)
                    {
                        exception = ExceptionDispatchInfo.Capture(taskSync.Exception.InnerException).SourceException;
                    }
                }
                else
                {
                    // do not try to run asynchronous methods in synchronously,
                    // as it would either lock the main thread and the task, or it would jump to different context.
                    try
                    {
                        taskSync.Wait();
                    }
                    catch (AggregateException ex)
                    {
                        // Only the first inner exception of the task is reported.
                        exception = ExceptionDispatchInfo.Capture(ex.InnerException).SourceException;
                    }
                }
            }
            return exception;
        }

        private static Task InvokeAsync(Subscription subs, object[] args)
        {
            var tcs = new TaskCompletionSource<Task>();
            // if no context is specified, and we called from a synchronous context,
            // we will still show the amount of awaited actions via a ThreadPool
            var context = subs.SyncContext ?? SynchronizationContext.Current ?? ThreadPoolContext;

            try
            {
                context.Post(s =>
                {
                    try
                    {
                        var result = subs.Delegate.DynamicInvoke((object[])s) as Task;
                        // A synchronous (void) callback completes with TaskDone, so Unwrap gives a
                        // finished task.
                        tcs.TrySetResult(result ?? TaskDone);
                    }
                    catch (TargetInvocationException ex)
                    {
                        tcs.TrySetException(ex.InnerException);
                    }
                    catch (Exception ex)
                    {
                        tcs.TrySetException(ex);
                    }
                }, args);
            }
            catch (InvalidOperationException)
            {
                // cannot call context in this thread, give up immediately and return
                tcs.TrySetResult(TaskDone);
            }

            // the caller thread can use "await RaiseEventAsync(msg)", which will be asynchronous,
            // or "RaiseEventAsync(msg).Wait()" which will block.
            return tcs.Task.Unwrap();
        }

        private SynchronizationContext GetSyncContext(ThreadOption threadOption)
        {
            switch (threadOption)
            {
                case ThreadOption.ThreadPool:
                    return ThreadPoolContext;
                case ThreadOption.UIThread:
                    // first check for an override
                    // if none is set, we need to capture the initial UI thread context
                    // this is to be used for setting subscriptions and publish to UI thread
                    // the assumtion is that always the first time from UI thread!
                    return _uiContext ?? SynchronizationContext.Current;
                case ThreadOption.Default:
                case ThreadOption.Publisher:
                default:
                    return null;
            }
        }

        private IDisposable SubscribeInternal(Delegate callback, Type messageType, ThreadOption threadOption, ReferenceStrength refStrength)
        {
            Subscription subscription;
            var syncContext = GetSyncContext(threadOption);
            // Static callbacks have no target, so they are always stored strongly even when Weak
            // is requested.
            if (refStrength == ReferenceStrength.Weak && callback.Target != null)
            {
                subscription = Subscription.CreateWeak(callback, messageType, syncContext);
            }
            else
            {
                subscription = Subscription.CreateStrong(callback, syncContext);
            }

            // GetOrAdd is thread-safe, but the list itself is not, so every access locks the list.
            var subs = _messageTypeToSubscriptions.GetOrAdd(messageType, t => new List<Subscription>());
            lock (subs)
            {
                subs.Add(subscription);
            }

            return new SubscriptionCancellation(this, messageType, subscription);
        }

        private void Remove(Type messageType, Subscription subscription)
        {
            if (!_messageTypeToSubscriptions.TryGetValue(messageType, out List<Subscription> subs) || subs == null) { return; }
            lock (subs)
            {
                // Removal is by reference; disposing twice has no further effect.
                subs.Remove(subscription);
            }
        }

        private Subscription[] GetSubscriptions(Type messageType)
        {
            if (!_messageTypeToSubscriptions.TryGetValue(messageType, out List<Subscription> subs) || subs == null) { return null; }

            lock (subs)
            {
                // An existing but empty list returns null, the same as no list, so publishers exit
                // early.
                if (subs.Count == 0) { return null; }
                // Subscriptions flagged by Delete are purged lazily here while the lock is held.
                subs.RemoveAll(s => s.IsDeleted);
                return subs.ToArray();
            }

        }

        private class Subscription
        {
            /// <summary>
            /// Volatile because Delete may run on a publishing thread while another thread filters
            /// under the list lock.
            /// </summary>
            private volatile bool _isDeleted;

            private Subscription() { }

            public bool IsWeak { get; private set; }

            public SynchronizationContext SyncContext { get; private set; }

            public bool IsDeleted => _isDeleted;

            public Delegate Delegate { get; private set; }

            public WeakReference Target { get; private set; }

            public MethodInfo TargetMethod { get; private set; }

            public static Subscription CreateStrong(Delegate del, SynchronizationContext syncContext)
            {
                return new Subscription
                {
                    IsWeak = false,
                    Delegate = del,
                    SyncContext = syncContext,
                    TargetMethod = del.Method
                };
            }

            public static Subscription CreateWeak(Delegate callback, Type messageType, SynchronizationContext syncContext)
            {
                // weak reference - dynamically construct weak-specific callback
                Type delegateType;
                // Task-returning callbacks become Func<TTarget, TMessage, TTask>; others become
                // Action<TTarget, TMessage>.
                if (typeof(Task).IsAssignableFrom(callback.Method.ReturnType))
                {
                    delegateType = typeof(Func<,,>).MakeGenericType(callback.Target.GetType(), messageType, callback.Method.ReturnType);
                }
                else
                {
                    delegateType = typeof(Action<,>).MakeGenericType(callback.Target.GetType(), messageType);
                }

                // Binding only the MethodInfo keeps no strong reference to the target, so the
                // subscriber can be collected.
                var weakCallback = Delegate.CreateDelegate(delegateType, callback.Method);
                return new Subscription
                {
                    IsWeak = true,
                    Target = new WeakReference(callback.Target),
                    Delegate = weakCallback,
                    SyncContext = syncContext,
                    TargetMethod = callback.Method
                };
            }

            public void Delete()
            {
                _isDeleted = true;
            }

            public override string ToString()
            {
                return TargetMethod.IsStatic
                    ? $"Subscription: static {TargetMethod.ReturnType.Name} {TargetMethod.ReflectedType.Name} {TargetMethod.Name}"
                    : $"Subscription: instance {TargetMethod.ReturnType.Name} {TargetMethod.ReflectedType.Name} {TargetMethod.Name}";
            }
        }


        private class SubscriptionCancellation : IDisposable
        {
            private EventAggregator _aggregator;
            private Type _messageType;
            private Subscription _subscription;

            public SubscriptionCancellation(EventAggregator aggregator, Type messageType, Subscription subscription)
            {
                _aggregator = aggregator;
                _messageType = messageType;
                _subscription = subscription;
            }

            public void Dispose()
            {
                // The subscription is removed immediately, not just flagged, so a later raise will
                // not see it.
                _aggregator.Remove(_messageType, _subscription);
            }
        }

        private class ThreadPoolSynchronizationContext : SynchronizationContext
        {
            public override void Send(SendOrPostCallback d, object state)
            {
                // Send must block, so the work is started on the pool and waited on here.
                var task = Task.Factory.StartNew(new Action<object>(d), state);
                try
                {
                    task.Wait();
                }
                catch (AggregateException ex)
                {
                    // on wait fail, capture and re-throw inner exception as-is
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
        }
    }
}
