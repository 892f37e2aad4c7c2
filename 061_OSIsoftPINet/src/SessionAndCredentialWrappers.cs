/*
 * Wraps native PI SDK structures in disposable managed classes: bulk archive query arguments,
 * integer vectors, message users, operation argument packages and the process-wide session
 * manager. It also defines credential types that describe how a connection authenticates. The bulk
 * query, vector and operation wrappers each hold a raw pointer and read or write through
 * NativeMethods. Their Release destroys and frees the native object, then nulls the pointer so
 * that a second Release does nothing. SessionManager is a lazily created singleton that hands
 * native shutdown and collective-change callbacks to the thread pool, where the pooled work raises
 * managed events. Credential declares GetNativeSpec, which fills a native connection spec for a
 * server name.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using OSIsoft.PI.Collections;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Holds native chunk and function argument blocks for a bulk archive query; State,
    /// ChunkReason, Abort and GetChunkCount all read through _bulkChunkArgs, which Release sets to
    /// null.
    /// </summary>
    internal class BulkArchiveQueryArguments : System.IDisposable
    {
        // Fields
        private unsafe global::PIArcChunkArgs* _bulkChunkArgs;
        private unsafe global::PIArcFunctionArgs* _functionArgs;
        /// <summary>
        /// Public, static and writable, so a change made anywhere affects every later reader in the
        /// process.
        /// </summary>
        public static int DefaultPercentOperationTimeout = 0x5f;

        // Methods
        private void Destroy()
        {
            this.Release();
        }

        private unsafe void Release()
        {
            // Copying the field to a local and nulling it after the free means a repeated Release
            // or Dispose finds null and skips the free.
            global::PIArcChunkArgs* chunkArgs = this._bulkChunkArgs;
            if (chunkArgs != null)
            {
                // The chunk block is freed with a size of 80 bytes and no separate destroy call,
                // unlike the function args below.
                global::NativeMethods.delete((void*) chunkArgs, 80u);
                this._bulkChunkArgs = null;
            }
            global::PIArcFunctionArgs* argsPtr2 = this._functionArgs;
            if (argsPtr2 != null)
            {
                // Function args are torn down with DestroyFunctionArgs before their 0x128-byte
                // block is freed.
                global::NativeMethods.DestroyFunctionArgs(argsPtr2);
                global::NativeMethods.delete((void*) argsPtr2, 0x128u);
                this._functionArgs = null;
            }
        }

        public unsafe BulkArchiveQueryState State { get {
                // The native state value is cast straight to BulkArchiveQueryState, so the enum's
                // values must match the native numbering.
                return (BulkArchiveQueryState) global::NativeMethods.GetChunkState(this._bulkChunkArgs);
            }}

        public unsafe int ChunkReason { get {
                return global::NativeMethods.GetChunkReason(this._bulkChunkArgs);
            }}

        public unsafe void Abort()
        {
            global::NativeMethods.AbortChunk(this._bulkChunkArgs);
        }
        
        public unsafe int GetChunkCount()
        {
            // The native count is cast to int.
            return (int) global::NativeMethods.GetChunkCount(this._bulkChunkArgs);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Release touches only native memory, so it runs on both the explicit Dispose path and
            // the finalizer path.
            if (disposing)
            {
                this.Release();
            }
            else
            {
                this.Release();
            }
        }


        #region Implementation of IDisposable

        public void Dispose()
        {
            this.Dispose(true);
            // Runs after the release, telling the GC not to call a finalizer for this
            // already-released object.
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }


    /// <summary>
    /// Because GetNativeSpec is internal abstract, a class outside this assembly cannot override it
    /// and so cannot derive from Credential.
    /// </summary>
    public abstract class Credential
    {
        // Methods
        public Credential()
        {
        }

        /// <summary>
        /// Takes pointers to a native spec and the server name, and returns a spec pointer.
        /// </summary>
        internal abstract unsafe global::NativeConnectionSpec* GetNativeSpec(global::NativeConnectionSpec* spec, global::PIstring* serverName);
    }


    internal partial class ImplicitCredential : Credential
    {
        // Fields
        private string _serverName;
        private OSIsoft.PI.Collections.UniqueValueList<OSIsoft.PI.Configuration.PISecurityMode> _securityModes;

        // Methods
        public override string ToString()
        {
            // Joins the mode names with "|", so two modes give "SecurityModes: A|B" with the enum
            // names in list order, and an empty list gives "SecurityModes: ".
            return string.Format("SecurityModes: {0}", string.Join<OSIsoft.PI.Configuration.PISecurityMode>("|", (IEnumerable<OSIsoft.PI.Configuration.PISecurityMode>) this._securityModes));
        }
    }


    internal partial class Int32Array : IDisposable
    {
        // Fields
        private unsafe global::Int32Vector* _core;

        // Methods
        public unsafe Int32Array(global::Int32Vector* content)
        {
            global::Int32Vector* core;
            // Allocates 0x24 bytes, the same size Release later passes to delete; construction
            // runs only when the allocation is non-null, otherwise _core stays null.
            global::Int32Vector* memory = (global::Int32Vector*) global::NativeMethods.@new(0x24u);
            if (memory != null)
            {
                // Builds the new vector in that memory from the source obtained from content; the
                // content pointer itself is not kept.
                core = global::NativeMethods.ConstructInt32Vector(memory, global::NativeMethods.GetInt32VectorSource(content));
            }
            else
            {
                core = null;
            }
            this._core = core;
        }

        private void Destroy()
        {
            this.Release();
        }

        private unsafe void Release()
        {
            global::Int32Vector* core = this._core;
            if (core != null)
            {
                // Destroys the vector, then frees its 0x24-byte block, and nulls the field so
                // later calls skip this.
                global::NativeMethods.DestroyInt32Vector(core);
                global::NativeMethods.delete((void*) core, 0x24u);
                this._core = null;
            }
        }

        public unsafe int Count { get {
                // The native count is cast to int.
                return (int) global::NativeMethods.GetInt32VectorCount(this._core);
            }}

        public unsafe int this[int index]
        {
            get {
                // The index is cast to uint, so -1 reaches the native lookup as 4294967295; reads
                // and writes use separate native accessors.
                return *global::NativeMethods.GetInt32VectorItem(this._core, (uint) index);
            }
            set {
                *global::NativeMethods.GetInt32VectorItemForWrite(this._core, (uint) index) = value;
            }
        }

        /// <summary>
        /// The raw pointer stays owned by this object and is freed by Dispose.
        /// </summary>
        public unsafe global::Int32Vector* Core { get {
                return this._core;
            }}

        public unsafe int Pointer { get {
                return (int) this._core;
            }}

        public void AddRange(IEnumerable<int> values)
        {
            // Calls Add once per element in enumeration order, so a duplicate is passed to Add
            // each time; the using block disposes the enumerator even if Add throws.
            using (IEnumerator<int> enumerator = values.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    this.Add(enumerator.Current);
                }
            }
        }

        public void RemoveRange(IEnumerable<int> values)
        {
            // Calls Remove once per element in enumeration order, with the enumerator disposed on
            // exit or exception.
            using (IEnumerator<int> enumerator = values.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    this.Remove(enumerator.Current);
                }
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.Release();
            }
            else
            {
                this.Release();
            }
        }


        #region Implementation of IDisposable

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }


    internal partial class MessageUser : System.IDisposable
    {
        // Fields
        private unsafe global::PImsgusrSS* _msgUser;

        // Methods
        public unsafe MessageUser(global::PImsgusrSS* msgUser)
        {
            // Stores the pointer exactly as given; nothing is allocated here.
            this._msgUser = msgUser;
        }

        private void Destroy()
        {
            this.Release();
        }

        public unsafe uint MaxMessageRate { get {
                // The native rate is read back and cast to uint.
                return (uint) global::NativeMethods.GetMaxMessageRate((global::PImsgusr*) this._msgUser);
            } set {
                uint x;
                // Clamps to int.MaxValue before the int cast, so 3000000000 is sent as 2147483647
                // instead of wrapping to a negative number.
                if (value <= 0x7fffffff)
                {
                    x = value;
                }
                else
                {
                    x = 0x7fffffff;
                }
                global::NativeMethods.SetMaxMessageRate((global::PImsgusr*) this._msgUser, (int) x);
            }}

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.Release();
            }
            else
            {
                this.Release();
            }
        }


        #region Implementation of IDisposable

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }


    public partial class PICredential : Credential
    {
        // Fields
        private string _userName;
        /// <summary>
        /// The password is held as a SecureString, and ToString below shows only the user name.
        /// </summary>
        private SecureString _password;

        // Methods
        public override string ToString()
        {
            return string.Format("PIUser: {0}", this._userName);
        }
    }




    internal partial class SessionManager : IDisposable
    {
        // Fields
        private EventHandler<ShutdownEventArgs> _sessionShutdown;
        private EventHandler<int> _collectiveStructureChange;
        private EventHandler<int> _collectiveAvailabilityChange;
        /// <summary>
        /// Lazy with a factory defaults to thread-safe ExecutionAndPublication mode, so
        /// CreateInstance runs at most once even when first accessed concurrently.
        /// </summary>
        private static Lazy<SessionManager> _manager;
        private GCHandle _collectiveAvailabilityChangeGCHandle;
        private GCHandle _collectiveStructureChangeGCHandle;

        private CollectiveChangeDelegate _collectiveAvailabilityChangeDelegate;
        private CollectiveChangeDelegate _collectiveStructureChangeDelegate;
        /// <summary>
        /// The three int handles identify the native callback registrations and are passed back to
        /// the unregister calls in Release.
        /// </summary>
        private int _collectiveAvailabilityChangeHandle;
        private int _collectiveStructureChangeHandle;
        private GCHandle _shutdownGCHandle;
        private ShutdownDelegate _shutdownDelegate;
        private int _shutdownHandle;
        private string _appName;
        private unsafe OSIsoft.PI.Native.SessionManagerSingleton* _singleton;
        /// <summary>
        /// Set first thing in Release; the three callbacks check it and stop queuing work once it
        /// is true.
        /// </summary>
        private bool _finalizing;
        private static List<string> _appIDs;

        // Methods
        static SessionManager()
        {
            SessionManager._manager = new Lazy<SessionManager>(new Func<SessionManager>(SessionManager.CreateInstance));
            SessionManager._appIDs = new List<string>();
        }

        private void Destroy()
        {
            this.Release();
        }

        private unsafe void Release()
        {
            // Set before unregistering, so a native callback arriving during teardown queues
            // nothing.
            this._finalizing = true;
            if (this._singleton != null)
            {
                // The current managed thread id goes to every unregister call together with the
                // matching handle.
                int managedThreadId = Thread.CurrentThread.ManagedThreadId;
                global::NativeMethods.UnregisterShutdownCallback(this._singleton, this._shutdownHandle, managedThreadId);
                global::NativeMethods.UnregisterCollectiveAvailabilityCallback(this._singleton, this._collectiveAvailabilityChangeHandle, managedThreadId);
                global::NativeMethods.UnregisterCollectiveStructureCallback(this._singleton, this._collectiveStructureChangeHandle, managedThreadId);
                global::NativeMethods.UnregisterAppDomain(AppDomain.CurrentDomain.Id, managedThreadId);
                // The GC handles are freed only after all three callbacks and the app domain have
                // been unregistered.
                this._shutdownGCHandle.Free();
                this._collectiveAvailabilityChangeGCHandle.Free();
                this._collectiveStructureChangeGCHandle.Free();
                // Nulling _singleton makes any later Release skip this block, while _finalizing
                // stays true.
                this._singleton = null;
            }
        }

        private static SessionManager CreateInstance()
        {
            return new SessionManager();
        }

        public static string ApplicationName { get {
                // Either accessor goes through Instance and so creates the singleton if it does
                // not exist yet.
                return SessionManager.Instance._appName;
            } set {
                SessionManager.Instance._appName = value;
            }}

        public static unsafe void FreeUserToken(IntPtr userToken)
        {
            // IntPtr.Zero becomes a null pointer and nothing is freed; otherwise the token is
            // destroyed and its 56-byte block released.
            global::PIusertoken* token = (global::PIusertoken*) userToken.ToPointer();
            if (token != null)
            {
                global::NativeMethods.DestroyUserToken(token);
                global::NativeMethods.delete((void*) token, 56u);
            }
        }

        public static void FinalizeContext(int sessionID, int contextID, int managedThreadId)
        {
            global::NativeMethods.FinalizeSessionContext(sessionID, contextID, managedThreadId);
        }

        // Events
        public virtual event EventHandler<ShutdownEventArgs> SessionShutdown
        {
            // Synchronized accessors lock on the instance, so concurrent subscribes and
            // unsubscribes do not lose delegates while combining.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._sessionShutdown = (EventHandler<ShutdownEventArgs>) Delegate.Combine(this._sessionShutdown, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._sessionShutdown = (EventHandler<ShutdownEventArgs>) Delegate.Remove(this._sessionShutdown, value);
            }
        }

        protected virtual void RaiseSessionShutdown(object sender, ShutdownEventArgs args)
        {
            // Copying to a local means an unsubscribe on another thread between the null check and
            // the call cannot null the delegate being invoked.
            EventHandler<ShutdownEventArgs> handler = this._sessionShutdown;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        public virtual event EventHandler<int> CollectiveStructureChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._collectiveStructureChange = (EventHandler<int>) Delegate.Combine(this._collectiveStructureChange, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._collectiveStructureChange = (EventHandler<int>) Delegate.Remove(this._collectiveStructureChange, value);
            }
        }

        protected virtual void RaiseCollectiveStructureChange(object sender, int sessionID)
        {
            EventHandler<int> handler = this._collectiveStructureChange;
            if (handler != null)
            {
                handler(sender, sessionID);
            }
        }

        public virtual event EventHandler<int> CollectiveAvailabilityChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._collectiveAvailabilityChange = (EventHandler<int>) Delegate.Combine(this._collectiveAvailabilityChange, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._collectiveAvailabilityChange = (EventHandler<int>) Delegate.Remove(this._collectiveAvailabilityChange, value);
            }
        }

        protected virtual void RaiseCollectiveAvailabilityChange(object sender, int sessionID)
        {
            EventHandler<int> handler = this._collectiveAvailabilityChange;
            if (handler != null)
            {
                handler(sender, sessionID);
            }
        }

        /// <summary>
        /// Native callback entry point; the handlers run on a pool thread, not on the thread that
        /// delivered the callback.
        /// </summary>
        private void ShutdownCallBack(int sessionID, int producerID)
        {
            if (!this._finalizing)
            {
                // Both ids are packed into one Tuple because WaitCallback carries a single state
                // object.
                Tuple<int, int> ids = Tuple.Create(sessionID, producerID);
                // UnsafeQueueUserWorkItem does not capture the caller's execution context for the
                // queued work.
                ThreadPool.UnsafeQueueUserWorkItem(new WaitCallback(this.OnShutdown), ids);
            }
        }

        private void CollectiveAvailabilityChangeCallback(int sessionID)
        {
            if (!this._finalizing)
            {
                // The session id is boxed as the state object, and OnCollectiveAvailabilityChange
                // converts it back with Convert.ToInt32.
                ThreadPool.UnsafeQueueUserWorkItem(new WaitCallback(this.OnCollectiveAvailabilityChange), sessionID);
            }
        }

        private void CollectiveStructureChangeCallback(int sessionID)
        {
            if (!this._finalizing)
            {
                ThreadPool.UnsafeQueueUserWorkItem(new WaitCallback(this.OnCollectiveStructureChange), sessionID);
            }
        }

        private void OnShutdown(object state)
        {
            Tuple<int, int> ids = (Tuple<int, int>) state;
            int sessionID = ids.Item1;
            int producerID = ids.Item2;
            ExecutionTrace.Trace(TracingResource.PINet, TracingResource.SessionManagerShutdownCallBack, TracingResource.SessionManagerShutdownCallBackRequest, new object[] { sessionID, producerID });
            // Blocks until pending finalizers finish, so objects already queued for finalization
            // are done before subscribers learn of the shutdown.
            GC.WaitForPendingFinalizers();
            // The manager itself is the sender, and the args carry both the session and producer
            // ids.
            this.RaiseSessionShutdown(this, new ShutdownEventArgs(sessionID, producerID));
            ExecutionTrace.Trace(TracingResource.PINet, TracingResource.SessionManagerShutdownCallBack, TracingResource.SessionManagerShutdownCallBackResponse, new object[] { sessionID, producerID });
        }

        private void OnCollectiveAvailabilityChange(object state)
        {
            int sessionID = Convert.ToInt32(state);
            // Start and finish traces bracket the handlers and are tagged with the current app
            // domain's friendly name.
            ExecutionTrace.TraceCollectiveAvailabilityBroadcastStartEventHandler(sessionID, AppDomain.CurrentDomain.FriendlyName);
            this.RaiseCollectiveAvailabilityChange(this, sessionID);
            ExecutionTrace.TraceCollectiveAvailabilityBroadcastFinishEventHandler(sessionID, AppDomain.CurrentDomain.FriendlyName);
        }

        private void OnCollectiveStructureChange(object state)
        {
            int sessionID = Convert.ToInt32(state);
            // Same bracketing as the availability handler, but for structure changes.
            ExecutionTrace.TraceCollectiveStructureBroadcastStartEventHandler(sessionID, AppDomain.CurrentDomain.FriendlyName);
            this.RaiseCollectiveStructureChange(this, sessionID);
            ExecutionTrace.TraceCollectiveStructureBroadcastFinishEventHandler(sessionID, AppDomain.CurrentDomain.FriendlyName);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // The explicit path goes through Destroy and the finalizer path calls Release
            // directly; both end in the same Release.
            if (disposing)
            {
                this.Destroy();
            }
            else
            {
                this.Release();
            }
        }


        #region Implementation of IDisposable

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }


    internal partial class WindowsCredential : Credential
    {
        // Fields
        private NetworkCredential _credential;

        // Methods
        public override string ToString()
        {
            return string.Format("SSPI: {0}\\{1}", this._credential.Domain, this._credential.UserName);
        }

        public NetworkCredential ToNetworkCredential()
        {
            // Builds a new NetworkCredential from the stored user name, secure password and
            // domain, so the caller gets an instance separate from _credential.
            return new NetworkCredential(this._credential.UserName, this._credential.SecurePassword, this._credential.Domain);
        }
    }


    /// <summary>
    /// Bundles a native operation argument block with its operation name and context; Dispose frees
    /// only the native block.
    /// </summary>
    internal class OperationPackage : IDisposable
    {
        // Fields
        private unsafe global::OpArgsLite* _args;
        private OperationName _operation;
        private OperationContext _context;

        // Methods
        private void Destroy()
        {
            this.Release();
        }

        private unsafe void Release()
        {
            global::OpArgsLite* argsPtr2 = this._args;
            if (argsPtr2 != null)
            {
                // Destroys the op args, then frees their 0x24-byte block and nulls the field so
                // repeated calls skip this.
                global::NativeMethods.DestroyOpArgs(argsPtr2);
                global::NativeMethods.delete((void*) argsPtr2, 0x24u);
                this._args = null;
            }
        }

        /// <summary>
        /// Returns the raw pointer, which this package still owns and frees on Dispose.
        /// </summary>
        public unsafe global::OpArgsLite* Arguments { get {
                return this._args;
            }}

        public OperationName Operation { get {
                return this._operation;
            }}

        public OperationContext Context { get {
                return this._context;
            }}

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.Release();
            }
            else
            {
                this.Release();
            }
        }


        #region Implementation of IDisposable

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }
}
