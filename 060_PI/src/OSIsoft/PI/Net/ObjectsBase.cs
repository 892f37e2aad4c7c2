using System;
using System.Linq;
 
using System.Runtime.CompilerServices;
using System.Security;

namespace OSIsoft.PI.Net
{
    //
    // Some base classes to handle arguments
    //
    /// <summary>
    /// A class that represents a handle to the PI subsystem with one input or output arguments.
    /// </summary>
    /// <typeparam name="T">
    /// The type of the object that the definition class represents.
    /// </typeparam>
    /// <seealso cref="OSIsoft.PI.Net.PIStatusObject"/>
    internal class OperationHandleT1<T1> : OperationHandle
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the OperationHandleT1 class.
        /// </summary>
        public OperationHandleT1()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT1 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// 
        public OperationHandleT1(ClientChannel channel)
            : base(channel)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT1 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// <param name="timeout">
        /// A <see cref="System.TimeSpan"/> representing the maximum time in whole ticks
        /// that the operation should be allowed to execute.  If the timeout expires
        /// the operation is terminated.
        /// </param>
        /// 
        public OperationHandleT1(ClientChannel channel, TimeSpan timeout)
            : base(channel, timeout)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT1 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// <param name="isAsync">
        /// A <see cref="System.Boolean"/> indicating whether the operation should execute
        /// as an asynchronous operation or not.  When <b>isAsync</b> is false, the
        /// object will wait for a response.
        /// </param>
        /// 
        public OperationHandleT1(ClientChannel channel, bool isAsync)
            : base(channel, isAsync)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT1 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// <param name="asyncState">
        /// A value representing the state of the operation.
        /// </param>
        public OperationHandleT1(ClientChannel channel, Object asyncState)
            : base(channel, asyncState)
        {
        }

        #endregion

        #region Properties
        /// <summary>
        /// Storage slot for the operation's first argument or result. It is not set by any
        /// constructor and stays default(T1) until assigned.
        /// </summary>
        private T1 _value1;
        /// <summary>
        /// Gets the value of the first argument
        /// </summary>
        internal T1 Value1
        {
            get { return _value1; }
            set { _value1 = value; }
        }
        #endregion
    }

    /// <summary>
    /// A class that represents a handle to the PI subsystem with two input or output arguments.
    /// </summary>
    /// <seealso cref="OSIsoft.PI.Net.PIStatusObject"/>
    internal class OperationHandleT2<T1, T2> : OperationHandle
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the OperationHandleT2 class.
        /// </summary>
        public OperationHandleT2()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT2 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// 
        public OperationHandleT2(ClientChannel channel)
            : base(channel)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT2 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// <param name="timeout">
        /// A <see cref="System.TimeSpan"/> representing the maximum time in whole ticks
        /// that the operation should be allowed to execute.  If the timeout expires
        /// the operation is terminated.
        /// </param>
        /// 
        public OperationHandleT2(ClientChannel channel, TimeSpan timeout)
            : base(channel, timeout)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT2 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// <param name="isAsync">
        /// A <see cref="System.Boolean"/> indicating whether the operation should execute
        /// as an asynchronous operation or not.  When <b>isAsync</b> is false, the
        /// object will wait for a response.
        /// </param>
        /// 
        public OperationHandleT2(ClientChannel channel, bool isAsync)
            : base(channel, isAsync)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT2 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// <param name="asyncState">
        /// A value representing the state of the operation.
        /// </param>
        public OperationHandleT2(ClientChannel channel, Object asyncState)
            : base(channel, asyncState)
        {
        }

        #endregion

        #region Properties
        /// <summary>
        /// Holds the first argument and is default(T1) until it is assigned.
        /// </summary>
        private T1 _value1;
        /// <summary>
        /// Gets the value of the first argument
        /// </summary>
        internal T1 Value1
        {
            get { return _value1; }
            set { _value1 = value; }
        }

        /// <summary>
        /// Holds the second argument and is default(T2) until it is assigned.
        /// </summary>
        private T2 _value2;
        /// <summary>
        /// Gets the value of the second argument
        /// </summary>
        internal T2 Value2
        {
            get { return _value2; }
            set { _value2 = value; }
        }
        #endregion
    }

    /// <summary>
    /// A class that represents a handle to the PI subsystem with three input or output arguments.
    /// </summary>
    /// <typeparam name="T">
    /// The type of the object that the definition class represents.
    /// </typeparam>
    /// <seealso cref="OSIsoft.PI.Net.PIStatusObject"/>
    internal class OperationHandleT3<T1, T2, T3> : OperationHandle
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the OperationHandleT3 class.
        /// </summary>
        public OperationHandleT3()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT3 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// 
        public OperationHandleT3(ClientChannel channel)
            : base(channel)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT3 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// <param name="timeout">
        /// A <see cref="System.TimeSpan"/> representing the maximum time in whole ticks
        /// that the operation should be allowed to execute.  If the timeout expires
        /// the operation is terminated.
        /// </param>
        /// 
        public OperationHandleT3(ClientChannel channel, TimeSpan timeout)
            : base(channel, timeout)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT3 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// <param name="isAsync">
        /// A <see cref="System.Boolean"/> indicating whether the operation should execute
        /// as an asynchronous operation or not.  When <b>isAsync</b> is false, the
        /// object will wait for a response.
        /// </param>
        /// 
        public OperationHandleT3(ClientChannel channel, bool isAsync)
            : base(channel, isAsync)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT3 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// <param name="asyncState">
        /// A value representing the state of the operation.
        /// </param>
        public OperationHandleT3(ClientChannel channel, Object asyncState)
            : base(channel, asyncState)
        {
        }

        #endregion

        #region Properties
        /// <summary>
        /// Holds the first argument. The handles for two through five arguments differ only in how
        /// many such slots they have.
        /// </summary>
        private T1 _value1;
        /// <summary>
        /// Gets the value of the first argument
        /// </summary>
        internal T1 Value1
        {
            get { return _value1; }
            set { _value1 = value; }
        }

        /// <summary>
        /// Holds the second argument and is default(T2) until it is assigned.
        /// </summary>
        private T2 _value2;
        /// <summary>
        /// Gets the value of the second argument
        /// </summary>
        internal T2 Value2
        {
            get { return _value2; }
            set { _value2 = value; }
        }

        /// <summary>
        /// Holds the third argument and is default(T3) until it is assigned.
        /// </summary>
        private T3 _value3;
        /// <summary>
        /// Gets the value of the third argument
        /// </summary>
        internal T3 Value3
        {
            get { return _value3; }
            set { _value3 = value; }
        }
        #endregion
    }

    /// <summary>
    /// A class that represents a handle to the PI subsystem with four input or output arguments.
    /// </summary>
    /// <typeparam name="T">
    /// The type of the object that the definition class represents.
    /// </typeparam>
    /// <seealso cref="OSIsoft.PI.Net.PIStatusObject"/>
    internal class OperationHandleT4<T1, T2, T3, T4> : OperationHandle
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the OperationHandleT4 class.
        /// </summary>
        public OperationHandleT4()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT4 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// 
        public OperationHandleT4(ClientChannel channel)
            : base(channel)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT4 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// <param name="timeout">
        /// A <see cref="System.TimeSpan"/> representing the maximum time in whole ticks
        /// that the operation should be allowed to execute.  If the timeout expires
        /// the operation is terminated.
        /// </param>
        /// 
        public OperationHandleT4(ClientChannel channel, TimeSpan timeout)
            : base(channel, timeout)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT4 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// <param name="isAsync">
        /// A <see cref="System.Boolean"/> indicating whether the operation should execute
        /// as an asynchronous operation or not.  When <b>isAsync</b> is false, the
        /// object will wait for a response.
        /// </param>
        /// 
        public OperationHandleT4(ClientChannel channel, bool isAsync)
            : base(channel, isAsync)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT4 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// <param name="asyncState">
        /// A value representing the state of the operation.
        /// </param>
        public OperationHandleT4(ClientChannel channel, Object asyncState)
            : base(channel, asyncState)
        {
        }

        #endregion

        #region Properties
        /// <summary>
        /// Holds the first argument and is default(T1) until it is assigned.
        /// </summary>
        private T1 _value1;
        /// <summary>
        /// Gets the value of the first argument
        /// </summary>
        internal T1 Value1
        {
            get { return _value1; }
            set { _value1 = value; }
        }

        /// <summary>
        /// Holds the second argument and is default(T2) until it is assigned.
        /// </summary>
        private T2 _value2;
        /// <summary>
        /// Gets the value of the second argument
        /// </summary>
        internal T2 Value2
        {
            get { return _value2; }
            set { _value2 = value; }
        }

        /// <summary>
        /// Holds the third argument and is default(T3) until it is assigned.
        /// </summary>
        private T3 _value3;
        /// <summary>
        /// Gets the value of the third argument
        /// </summary>
        internal T3 Value3
        {
            get { return _value3; }
            set { _value3 = value; }
        }


        /// <summary>
        /// Holds the fourth argument and is default(T4) until it is assigned.
        /// </summary>
        private T4 _value4;
        /// <summary>
        /// Gets the value of the fourth argument
        /// </summary>
        internal T4 Value4
        {
            get { return _value4; }
            set { _value4 = value; }
        }
        #endregion
    }

    /// <summary>
    /// A class that represents a handle to the PI subsystem with five input or output arguments.
    /// </summary>
    /// <typeparam name="T">
    /// The type of the object that the definition class represents.
    /// </typeparam>
    /// <seealso cref="OSIsoft.PI.Net.PIStatusObject"/>
    internal class OperationHandleT5<T1, T2, T3, T4, T5> : OperationHandle
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the OperationHandleT5 class.
        /// </summary>
        public OperationHandleT5()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT5 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// 
        public OperationHandleT5(ClientChannel channel)
            : base(channel)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT5 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// <param name="timeout">
        /// A <see cref="System.TimeSpan"/> representing the maximum time in whole ticks
        /// that the operation should be allowed to execute.  If the timeout expires
        /// the operation is terminated.
        /// </param>
        /// 
        public OperationHandleT5(ClientChannel channel, TimeSpan timeout)
            : base(channel, timeout)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT5 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// <param name="isAsync">
        /// A <see cref="System.Boolean"/> indicating whether the operation should execute
        /// as an asynchronous operation or not.  When <b>isAsync</b> is false, the
        /// object will wait for a response.
        /// </param>
        /// 
        public OperationHandleT5(ClientChannel channel, bool isAsync)
            : base(channel, isAsync)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OperationHandleT5 class.
        /// </summary>
        /// <param name="channel">
        /// A <see cref="OSIsoft.PI.Net.ClientChannel"/> used by the RPC interface
        /// with which to identify which RPC connection to a particular PI server
        /// to use
        /// </param>
        /// <param name="asyncState">
        /// A value representing the state of the operation.
        /// </param>
        public OperationHandleT5(ClientChannel channel, Object asyncState)
            : base(channel, asyncState)
        {
        }

        #endregion

        #region Properties
        /// <summary>
        /// Holds the first argument and is default(T1) until it is assigned.
        /// </summary>
        private T1 _value1;
        /// <summary>
        /// Gets the value of the first argument
        /// </summary>
        internal T1 Value1
        {
            get { return _value1; }
            set { _value1 = value; }
        }

        /// <summary>
        /// Holds the second argument and is default(T2) until it is assigned.
        /// </summary>
        private T2 _value2;
        /// <summary>
        /// Gets the value of the second argument
        /// </summary>
        internal T2 Value2
        {
            get { return _value2; }
            set { _value2 = value; }
        }

        /// <summary>
        /// Holds the third argument and is default(T3) until it is assigned.
        /// </summary>
        private T3 _value3;
        /// <summary>
        /// Gets the value of the third argument
        /// </summary>
        internal T3 Value3
        {
            get { return _value3; }
            set { _value3 = value; }
        }


        /// <summary>
        /// Holds the fourth argument and is default(T4) until it is assigned.
        /// </summary>
        private T4 _value4;
        /// <summary>
        /// Gets the value of the fourth argument
        /// </summary>
        internal T4 Value4
        {
            get { return _value4; }
            set { _value4 = value; }
        }

        /// <summary>
        /// Holds the fifth argument and is default(T5) until it is assigned.
        /// </summary>
        private T5 _value5;
        /// <summary>
        /// Gets the value of the fifth argument
        /// </summary>
        internal T5 Value5
        {
            get { return _value5; }
            set { _value5 = value; }
        }
        #endregion
    }

    /// <summary>
    /// A class that represents an asynchronous state object that is immediately complete.
    /// </summary>
    /// <seealso cref="OSIsoft.PI.Net.OperationHandle"/>
    /// <seealso cref="OSIsoft.PI.Net.PIStatusObject"/>
    internal class NullHandle : IAsyncResult
    {
        #region Fields
        private System.Threading.ManualResetEvent _handle;
        private PIStatus _status;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the NullHandle class.
        /// </summary>
        /// 
        /// <param name="asyncState">
        /// An object containing additional information that applications can use
        /// after an asynchronous request from the PI server has completed.
        /// </param>
        /// 
        /// <param name="callback">
        /// The method to execute when the PI server responds to the current request.
        /// If <b>callback</b> is null no delegate will be executed when the PI server
        /// responds.
        /// </param>
        /// 
        public NullHandle(Object asyncState, AsyncCallback callback)
        {
            // The event is created already signaled, so any wait returns at once.
            _handle = new System.Threading.ManualResetEvent(true);
            // asyncState must be a PIStatus or null; any other type throws InvalidCastException.
            _status = (PIStatus)asyncState;

            IsCompleted = true;
            CompletedSynchronously = true;

            // The callback runs synchronously inside the constructor, before the caller holds the
            // reference. IsCompleted is already true at that point.
            if (callback != null) callback(this);
        }

        /// <summary>
        /// Initializes a new instance of the NullHandle class.
        /// </summary>
        public NullHandle()
        {
            _handle = new System.Threading.ManualResetEvent(true);
            _status = new PIStatus();
            IsCompleted = true;
            CompletedSynchronously = true;
        }
        #endregion

        /// <summary>
        /// Gets the status of the current operation.
        /// </summary>
        /// <remarks>
        /// A <see cref="PIStatus"/> <b>Status</b> object reports result of the
        /// request was successful, or why the request failed.
        /// </remarks>
        public PIStatus Status
        {
            get { return _status; }
        }

        #region IAsyncResult Members

        /// <summary>
        /// This property contains the object that was specified when the operation
        /// was started.  For this implementation the property returns
        /// the status of the operation.
        /// </summary>
        public virtual Object AsyncState
        {
            get { return _status; }
        }

        /// <summary>
        /// Gets the WaitHandle that is used to wait for an asynchronous operation to complete.
        /// </summary>
        /// 
        /// <remarks>
        /// This is an O/S <b>WaitHandle</b> object that may be used by your application
        /// to block execution until the asynchronous process has completed.
        /// </remarks>
        public virtual System.Threading.WaitHandle AsyncWaitHandle
        {
            get { return _handle; }
        }

        /// <summary>
        /// Gets or sets whether the asynchronous operation completed synchronously.
        /// </summary>
        public virtual bool CompletedSynchronously
        {
            // Both flags are set to true by either constructor.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether the asynchronous operation has completed.
        /// </summary>
        public virtual bool IsCompleted
        {
            get;
            set;
        }

        #endregion
    }
}
