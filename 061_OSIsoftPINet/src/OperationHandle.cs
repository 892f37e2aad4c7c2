using System;
using System.Diagnostics;
using System.Threading;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
  /// <summary>
  /// A handle on a PI operation. This structure:
  ///   - establishes an operation tracking ticket;
  ///   - holds the RPC connection with the server;
  ///   - allocates request/reply parameters;
  ///   - contains status about the operation;
  ///   - generates the appropriate error message if the operation intention does not correspond to the operation reply.
  /// </summary>
  internal partial class OperationHandle : IDisposable
  {
    #region Construction & desctruction

    /// <summary>
    /// Initializes the static members of the <see cref="OperationHandle"/> class.
    /// </summary>
    static OperationHandle()
    {
      // The count of pending operations is shared by every handle; it starts at zero when the type
      // is first used.
      __pendingOperations = 0;
      // One generator serves all handles, so operation identifiers come from a single source for
      // the whole process.
      _idGenerator = new IdentifierGenerator();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OperationHandle"/> class.
    /// </summary>
    /// <param name="timeout">The timeout.</param>
    /// <param name="objectType">Type of object affected by the operation.</param>
    public OperationHandle(TimeSpan timeout, PIObjectType objectType)
    {
      this._status = new PIStatus(objectType);
      this._precondition = null;
      this._closeTemporaryChannel = true;
      // Unless a constructor is given its own handler, the exception for a finished operation
      // comes from the status through GetException.
      this._generateException = new System.Func<OperationHandle, PIException>(GetException);
      // The timeout here is the caller's value as given; a zero timeout is not replaced, unlike in
      // the constructor that takes a channel and a timeout.
      this.Initialize(timeout);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OperationHandle"/> class.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="precondition">The precondition.</param>
    public OperationHandle(ClientChannel channel, Action precondition)
    {
      if (channel == null)
        throw new ArgumentNullException("channel");

      // The channel's own operation timeout becomes the timeout of this handle.
      this._channel = channel;
      this._status = new PIStatus();
      // The precondition is kept only by this constructor; every other constructor sets it to
      // null.
      this._precondition = precondition;
      this._generateException = new System.Func<OperationHandle, PIException>(GetException);
      this._closeTemporaryChannel = true;
      TimeSpan timeout = this._channel.OperationTimeout;
      this.Initialize(timeout);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OperationHandle"/> class.
    /// </summary>
    /// <param name="timeout">The timeout.</param>
    /// <param name="errorHandler">The error handler.</param>
    public OperationHandle(TimeSpan timeout, Func<OperationHandle, PIException> errorHandler)
    {
      this._channel = null;
      this._status = new PIStatus();
      this._precondition = null;
      // The handler is stored without a null check; a null handler makes Release throw once it has
      // to build the exception.
      this._generateException = errorHandler;
      this._closeTemporaryChannel = true;

      this.Initialize(timeout);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OperationHandle"/> class.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="errorHandler">The error handler.</param>
    public OperationHandle(ClientChannel channel, Func<OperationHandle, PIException> errorHandler)
    {
      if (channel == null)
        throw new ArgumentNullException("channel");

      this._channel = channel;
      this._status = new PIStatus();
      this._precondition = null;
      // The error handler replaces GetException, so the caller decides which exception a completed
      // or cancelled operation reports.
      this._generateException = errorHandler;
      this._closeTemporaryChannel = true;
      TimeSpan timeout = this._channel.OperationTimeout;
      this.Initialize(timeout);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OperationHandle"/> class.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="timeout">The timeout.</param>
    public OperationHandle(ClientChannel channel, TimeSpan timeout)
    {
      if (channel == null)
        throw new ArgumentNullException("channel");

      this._channel = channel;
      this._status = new PIStatus();
      this._precondition = null;
      this._generateException = new System.Func<OperationHandle, PIException>(GetException);
      this._closeTemporaryChannel = true;

      // A zero timeout means "use the channel default"; any other value, including a negative one,
      // is passed on unchanged.
      TimeSpan timeSpan = TimeSpan.Zero;
      if (timeout == timeSpan)
        timeout = this._channel.OperationTimeout;

      this.Initialize(timeout);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OperationHandle"/> class.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="objectType">Type of object affected by the operation.</param>
    public OperationHandle(ClientChannel channel, PIObjectType objectType)
    {
      if (channel == null)
        throw new ArgumentNullException("channel");

      this._channel = channel;
      this._status = new PIStatus(objectType);
      this._precondition = null;
      this._closeTemporaryChannel = true;
      this._generateException = new System.Func<OperationHandle, PIException>(GetException);
      TimeSpan timeout = this._channel.OperationTimeout;
      this.Initialize(timeout);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OperationHandle"/> class.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="closeTemporaryChannel">True, to close temporary channel; otherwise, false.</param>
    public OperationHandle(ClientChannel channel, [MarshalAs(UnmanagedType.U1)] bool closeTemporaryChannel)
    {
      if (channel == null)
        throw new ArgumentNullException("channel");

      this._channel = channel;
      this._status = new PIStatus();
      this._precondition = null;
      this._generateException = new System.Func<OperationHandle, PIException>(GetException);
      // False keeps the channel open when a reset channel is released; every other constructor
      // passes true.
      this._closeTemporaryChannel = closeTemporaryChannel;
      TimeSpan timeout = this._channel.OperationTimeout;
      this.Initialize(timeout);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OperationHandle"/> class.
    /// </summary>
    /// <param name="channel">The channel.</param>
    public OperationHandle(ClientChannel channel)
    {
      if (channel == null)
        throw new ArgumentNullException("channel");

      this._channel = channel;
      this._status = new PIStatus();
      this._precondition = null;
      this._generateException = new System.Func<OperationHandle, PIException>(GetException);
      this._closeTemporaryChannel = true;
      TimeSpan timeout = this._channel.OperationTimeout;
      this.Initialize(timeout);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OperationHandle"/> class.
    /// </summary>
    public OperationHandle(PIObjectType objectType)
    {
      this._channel = null;
      this._closeTemporaryChannel = true;
      this._status = new PIStatus(objectType);
      this._generateException = new System.Func<OperationHandle, PIException>(GetException);
      this._precondition = null;
      // With no channel there is no operation timeout to inherit, so one minute is used.
      TimeSpan timeout = TimeSpan.FromMinutes(1.0);
      this.Initialize(timeout);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OperationHandle"/> class.
    /// </summary>
    public OperationHandle()
    {
      this._channel = null;
      this._closeTemporaryChannel = true;
      this._status = new PIStatus();
      this._generateException = new System.Func<OperationHandle, PIException>(GetException);
      this._precondition = null;
      TimeSpan timeout = TimeSpan.FromMinutes(1.0);
      this.Initialize(timeout);
    } 
    #endregion Construction & desctruction

    #region Properties

    /// <summary>
    /// Gets the status.
    /// </summary>
    /// <value>The status.</value>
    public PIStatus Status
    {
      get { return this._status; }
    }

    /// <summary>
    /// Gets the channel.
    /// </summary>
    public ClientChannel Channel
    {
      get { return this._channel; }
    }

    /// <summary>
    /// Gets the parameters.
    /// </summary>
    /// <value>The parameters.</value>
    public unsafe global::bd* Parameters
    {
      // The raw native pointer is returned; it becomes null once the parameters are freed, so
      // callers must not keep it past Dispose.
      get { return this._parameters; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="OperationHandle"/> is completed.
    /// </summary>
    /// <value><c>true</c> if completed; otherwise, <c>false</c>.</value>
    public bool IsCompleted
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return this._completed; }
      [param: MarshalAs(UnmanagedType.U1)]
      set { this._completed = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="OperationHandle"/> is a retry.
    /// </summary>
    /// <value><c>true</c> if a retry; otherwise, <c>false</c>.</value>
    public bool IsRetry
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return this._retry; }
      [param: MarshalAs(UnmanagedType.U1)]
      set { this._retry = value; }
    }

    /// <summary>
    /// Gets or sets the error.
    /// </summary>
    /// <value>The error.</value>
    public Exception Error
    {
      get { return this._exception; }
      set
      {
        this._exception = value;
      }
    }

    /// <summary>
    /// Gets or sets the trace context.
    /// </summary>
    /// <value>The trace context.</value>
    public ITraceContext TraceContext
    {
      get { return this._traceContext; }
      set { this._traceContext = value; }
    }

    /// <summary>
    /// Gets the operation identifier.
    /// </summary>
    public ushort ID
    {
      get { return this._id; }
    } 
    #endregion Properties

    #region Methods

    /// <summary>
    /// Completes this instance.
    /// </summary>
    public void Complete()
    {
      // Complete marks a normal end; the cancelled path, with completed set to false, builds an
      // OperationCanceledException instead.
      Release(true);
    } 

    /// <summary>
    /// Resets the channel.
    /// </summary>
    /// <param name="channel">The channel.</param>
    public void ResetChannel(ClientChannel channel)
    {
      if (channel == null)
        throw new ArgumentNullException("channel");

      // The previous channel is kept, and a non-null _originalChannel later tells ReleaseResources
      // that the current channel is temporary.
      this._originalChannel = this._channel;
      this._channel = channel;
      TimeSpan operationTimeout = channel.OperationTimeout;
      // The timeout follows the new channel, so a timeout given to the constructor is lost after a
      // reset.
      this._timeout = operationTimeout;
    }

    #region Generation of status or reply PIException

    /// <summary>
    /// Gets the exception.
    /// </summary>
    /// <param name="handle">The handle.</param>
    /// <returns></returns>
    public static PIException GetException(OperationHandle handle)
    {
      // The status builds the exception and receives the handle for context.
      return handle._status.ToException(handle);
    } 
    #endregion Generation of status or reply PIException 
    #endregion Methods

    #region Privates

      #region Implementation

    /// <summary>
    /// Disconnects the temporary channel, if required, and frees the parameters.
    /// </summary>
    private void ReleaseResources()
    {
      if (!this._disposed)
      {
        // The current channel is disconnected only after ResetChannel has run; a channel passed to
        // the constructor is never disconnected here.
        if (this._closeTemporaryChannel && this._originalChannel != null)
          this._channel.Disconnect();

        this.FreeParameters();
        // The flag is set after clean-up, so a second Dispose does nothing and never disconnects
        // twice.
        this._disposed = true;
      }
    }

    /// <summary>
    /// Frees the request/reply parameters.
    /// </summary>
    private unsafe void FreeParameters()
    {
      // The pointer is copied before the check; the native buffer is cleaned up first, then
      // deleted, then the field is cleared so a repeat call skips it.
      global::bd* parameters = this._parameters;
      if (parameters != null)
      {
        global::Module1.fxq(parameters);
        global::Module1.delete((void*)parameters);
        this._parameters = null;
      }
    }

    /// <summary>
    /// Completes the with reconnection.
    /// </summary>
    private void CompleteWithReconnection()
    {
      // Only a Connection can reconnect; any other channel, or none, falls through to a normal
      // release.
      Connection connection = this._channel as Connection;
      if (connection != null)
      {
        Reconnect(connection);
        // After a successful reconnect the handle stays open so the operation can go on; only a
        // failed reconnect completes it.
        if (!this._status.IsError)
        {
          ExecutionTrace.Trace
          (
            TracingResource.PINet,
            "CompleteWithReconnection",
            string.Format
            (
              "{0} - OperationHandle status type: {1}",
              DateTime.Now.TimeOfDay,
              this._status.Type
            )
          );
          return;
        }
      }
      Release(true);
    }

    /// <summary>
    /// Releases this instance.
    /// </summary>
    /// <param name="completed">True, if the operation completed normally; otherwise, false.</param>
    private void Release([MarshalAs(UnmanagedType.U1)] bool completed)
    {
      // The flag is checked before taking the lock, so two threads that both see it unset still
      // pass one after the other; the exception is set only while it is null.
      if (!this.IsCompleted)
      {
        bool lockTaken = false;
        try
        {
          Monitor.Enter(this, ref lockTaken);
          if (this._traceContext != null)
          {
            string host;
            string pidentity;

            ClientChannel channel = this._channel;
            if (channel == null)
            {
              // With no channel the operation is traced as a local session under the current
              // thread's principal.
              host = TracingResource.LocalSession;
              pidentity = Thread.CurrentPrincipal.Identity.Name;
            }
            else
            {
              host = channel.Address.Host;
              pidentity = this._channel.Principal;
            }

            ExecutionTrace.TraceOperationResponse
            (
              this._traceContext, 
              host,
              pidentity,
              this._id,
              this._status
            );
          }
          // The handle is marked completed before the exception is built, so a handler that calls
          // back into Release returns at once.
          this._completed = true;
          // An error already set by the caller wins; the generated exception is built only when
          // none exists.
          if (this._exception == null)
          {
            if (completed)
            {
              this._exception = this._generateException.Invoke(this);
            }
            else
            {
              // This path reads the trace context key only when a trace context is set; otherwise
              // no key is shown.
              ITraceContext traceContext = this._traceContext;
              // The cancellation wraps the status exception as its inner exception, so the
              // server-side cause stays visible.
              this._exception =
                new OperationCanceledException
                (
                  string.Format
                  (
                    Localizable.RPCCanceled,
                    traceContext != null ? (object)traceContext.Key : null
                  ),
                  this._generateException.Invoke(this)
                );
            }
          }
        }
        finally
        {
          if (lockTaken)
            Monitor.Exit(this);
        }
      }
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to releases only unmanaged resources.</param>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // Only an explicit Dispose disconnects channels; the other path frees only the native
      // parameters, since other managed objects may already be gone.
      if (disposing)
        this.ReleaseResources();
      else
        this.FreeParameters();
    }
      #endregion Implementation

      #region IDisposable Members

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      // Once disposed explicitly, the native parameters are freed and finalization is not needed.
      GC.SuppressFinalize(this);
    }
      #endregion IDisposable Members 
    #endregion Privates

    #region Fields

    private bool _completed;

    private bool _retry;

      private ITraceContext _traceContext;

    private TimeSpan _timeout;

    private unsafe global::bd* _parameters;

    private static int __pendingOperations;

    private ClientChannel _originalChannel;

    private ClientChannel _channel;

    private bool _disposed;

    private bool _closeTemporaryChannel;

    private PIStatus _status;

    private Exception _exception;

    private OperationContext _context;

    private ushort _id;

    private static IdentifierGenerator _idGenerator;

    private Func<OperationHandle, PIException> _generateException;

    private Action _precondition; 
    #endregion Fields
  }
}
