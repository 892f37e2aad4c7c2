/*
 * Defines publish-subscribe messaging keyed by message type T, with plain and task-returning
 * callbacks, synchronous and asynchronous raising, and removal of all subscriptions for a type.
 */
using System;
using System.Threading.Tasks;

namespace OSIsoft.PINotifications.UI
{
    public interface IEventAggregator
    {
        // subscribe to a message.  returns an object that represents this subscription.    
        IDisposable Subscribe<T>(Action<T> callback,
                        ThreadOption threadOption = ThreadOption.Default,
                        ReferenceStrength refStrength = ReferenceStrength.Strong);

        /// <summary>
        /// Task-returning variant of Subscribe; when omitted, the options again default to Default
        /// threading and a Strong reference.
        /// </summary>
        IDisposable SubscribeTask<T>(Func<T, Task> callback,
                        ThreadOption threadOption = ThreadOption.Default,
                        ReferenceStrength refStrength = ReferenceStrength.Strong);

        void RaiseEvent<T>(T message);
        Task RaiseEventAsync<T>(T message);

        void RemoveAll(Type messageType);
    }

    public enum ReferenceStrength
    {
        Strong,
        Weak
    }

    public enum ThreadOption
    {
        Default,
        ThreadPool,
        UIThread,
        Publisher
    }
}
