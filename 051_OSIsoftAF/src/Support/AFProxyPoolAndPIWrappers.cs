namespace OSIsoft.AF.Support
{
    using OSIsoft.AF;
    using System;
    using System.Threading;

    internal struct AFParsedPathPart
    {
        public AFIdentity Identity;
        public AFParsedPathMode Mode;
        public string Name;
        public Guid ID;
        public int Index;
        public bool NameIsPreferred;
        public bool AttributeIsPreferred;
        public bool NeedsToBeSorted;
        public override string ToString()
        {
            // An empty ID is shown as {Empty}; any other ID is shown in braced B format.
            return AFSupport.FormatString("Identity={0}, Mode={1}, Name='{2}', ID={3}, Index={4}, NameIsPreferred={5}, AttributeIsPreferred={6}, NeedsToBeSorted={7}", new object[] { this.Identity, this.Mode, this.Name, (this.ID == Guid.Empty) ? "{Empty}" : this.ID.ToString("B"), this.Index, this.NameIsPreferred, this.AttributeIsPreferred, this.NeedsToBeSorted });
        }
    }
}
namespace OSIsoft.AF.Support
{
    using OSIsoft.AF;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Threading;

    /// <summary>
    /// Hands out AFSerialProxy instances, reusing up to Size idle connections and letting at most
    /// Size be checked out at once.
    /// </summary>
    internal sealed class AFProxyPool : IDisposable
    {
        private Semaphore _poolLock;
        private int _poolCount;
        private bool isDisposed;
        private Queue<AFSerialProxy> _pool = new Queue<AFSerialProxy>(AFGlobalSettings.PISystemProxyPoolSize);

        public AFProxyPool(AFProxyManager proxyManager)
        {
            this.ProxyManager = proxyManager;
            this.Size = AFGlobalSettings.PISystemProxyPoolSize;
            this._poolLock = new Semaphore(this.Size, this.Size);
            this._poolCount = this.Size;
        }

        private void CleanUp(bool disposing)
        {
            // Runs once; the semaphore is disposed only on an explicit Dispose, because the
            // finalizer must not touch other managed objects.
            if (!this.isDisposed)
            {
                this.isDisposed = true;
                if (disposing)
                {
                    IDisposable disposable = this._poolLock;
                    if (!object.ReferenceEquals(disposable, null))
                    {
                        disposable.Dispose();
                        this._poolLock = null;
                    }
                }
            }
        }

        ~AFProxyPool()
        {
            this.CleanUp(false);
        }

        public AFSerialProxy GetProxy()
        {
            // The semaphore is the pool's capacity gate: a caller blocks here once Size proxies
            // are checked out, and the slot stays held until ReturnProxy or Clear gives it back.
            this._poolLock.WaitOne();
            AFSerialProxy proxy;
            try
            {
                Interlocked.Decrement(ref this._poolCount);
                proxy = null;
                lock (this._pool)
                {
                    if (this._pool.Count > 0)
                    {
                        proxy = this._pool.Dequeue();
                    }
                }
                // A pooled proxy whose connection has dropped is discarded and a new one is built,
                // so callers never receive a disconnected proxy from the queue.
                if (!object.ReferenceEquals(proxy, null) && !proxy.IsConnected(true))
                {
                    proxy = null;
                }
                if (object.ReferenceEquals(proxy, null))
                {
                    proxy = new AFSerialProxy(this.ProxyManager);
                }
            }
            catch
            {
                // If dequeuing, the connection check or construction throws, the slot taken by
                // WaitOne is handed back so a failed call does not shrink the pool for good.
                this.ReleasePoolLock(1);
                throw;
            }
            return proxy;
        }

        public void ReturnProxy(AFSerialProxy proxy)
        {
            if (!object.ReferenceEquals(proxy, null))
            {
                bool lockShouldBeReleased = false;
                lock (this._pool)
                {
                    // Only proxies from the current session, and only while the queue has room, go
                    // back into the pool; any other proxy is disconnected instead of being reused.
                    if ((proxy.SessionID == this.ProxyManager.CurrentSessionID) && (this._pool.Count < this.Size))
                    {
                        this._pool.Enqueue(proxy);
                        lockShouldBeReleased = true;
                        if (this._pool.Count > this.MaxCount)
                        {
                            this.MaxCount = this._pool.Count;
                        }
                    }
                }
                try
                {
                    // The semaphore slot is released only when the proxy was queued; a rejected
                    // proxy does not release it here, leaving the slot for Clear to restore.
                    if (lockShouldBeReleased)
                    {
                        Interlocked.Increment(ref this._poolCount);
                        this._poolLock.Release();
                    }
                    else
                    {
                        proxy.Disconnect(AFGlobalSettings.PISystemProxyDisconnectTimeout);
                    }
                }
                catch
                {
                }
            }
        }

        public void Clear()
        {
            AFSerialProxy[] proxyArray = null;
            lock (this._pool)
            {
                if (this._pool.Count > 0)
                {
                    proxyArray = this._pool.ToArray();
                    this._pool.Clear();
                }
                this.MaxCount = 0;
                // When the configured pool size has changed, the old semaphore is closed and a
                // fresh one is created at full count, so outstanding slots from the old size are
                // simply dropped.
                if (this.Size != AFGlobalSettings.PISystemProxyPoolSize)
                {
                    this.ClosePoolLock();
                    this.Size = AFGlobalSettings.PISystemProxyPoolSize;
                    this._poolLock = new Semaphore(this.Size, this.Size);
                }
                else
                {
                    // Slots still held are Size minus _poolCount. For example, with Size 8 and
                    // _poolCount 5, three slots are released to bring the semaphore back to full.
                    int releaseCount = this.Size - this._poolCount;
                    // Release returns the count before releasing, so adding releaseCount gives the
                    // count afterwards; if it is still below Size, the remainder is released as
                    // well.
                    int countAfterRelease = this.ReleasePoolLock(releaseCount) + releaseCount;
                    if (countAfterRelease < this.Size)
                    {
                        this.ReleasePoolLock(this.Size - countAfterRelease);
                    }
                }
            }
            // Proxies are disconnected after the pool lock is left, so slow disconnects do not
            // block other threads waiting on the queue.
            if (!object.ReferenceEquals(proxyArray, null))
            {
                foreach (AFSerialProxy proxy in proxyArray)
                {
                    proxy.Disconnect(AFGlobalSettings.PISystemProxyDisconnectTimeout);
                }
            }
        }

        void IDisposable.Dispose()
        {
            this.CleanUp(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns the semaphore count from before the release, or Size when nothing was released
        /// or the release threw, which makes Clear skip its top-up.
        /// </summary>
        private int ReleasePoolLock(int releaseCount)
        {
            if (releaseCount > 0)
            {
                try
                {
                    // _poolCount is raised before Release, so if Release throws the count can run
                    // ahead of the semaphore.
                    Interlocked.Add(ref this._poolCount, releaseCount);
                    return this._poolLock.Release(releaseCount);
                }
                catch
                {
                }
            }
            return this.Size;
        }

        private void ClosePoolLock()
        {
            try
            {
                this._poolLock.Close();
            }
            catch
            {
            }
        }

        private AFProxyManager ProxyManager { get; set; }

        public int Size { get; private set; }

        public int MaxCount { get; private set; }
    }
}
#if PISDK_TYPED_WRAPPERS
// PIGlobalRestorer and the typed PIValueWrapper need the COM interop assemblies (PISDK,
// PISDKCommon, PITimeServer) at compile time; no build here has them. The late-bound
// OSIsoft.AF.PI.PIValueWrapper (src/PI/PIValueWrapper.cs) does the same work without them.
namespace OSIsoft.AF
{
    using OSIsoft.AF.Support;
    using PISDK;
    using PISDKCommon;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Thin adapter that turns a PI SDK NamedValues context into a case-insensitive dictionary and
    /// forwards to AFGlobalRestorer.
    /// </summary>
    [Browsable(false), CLSCompliant(false), Obsolete("This class has been replaced by the AFGlobalRestorer class.")]
    public sealed class PIGlobalRestorer
    {
        [Browsable(false), Obsolete("This method has been replaced by AFGlobalRestorer.RestoreObject.")]
        public object RestoreObject(string persistenceData, object nvsContext)
        {
            Dictionary<string, object> contextData = null;
            // A null context passes null on; a non-null object that is not NamedValues passes an
            // empty dictionary. Names that differ only by case cause Add to throw.
            if (nvsContext != null)
            {
                contextData = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                NamedValues values = nvsContext as NamedValues;
                if (values != null)
                {
                    foreach (NamedValue namedValue in values)
                    {
                        contextData.Add(namedValue.Name, namedValue.Value);
                    }
                }
            }
            return AFGlobalRestorer.RestoreObject(persistenceData, contextData);
        }

        [Browsable(false), Obsolete("This method has been replaced by AFGlobalRestorer.RestoreServers.")]
        public object RestoreServers(string persistenceData, object hErrors, object nvsContext)
        {
            Dictionary<string, object> contextData = null;
            if (nvsContext != null)
            {
                contextData = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                NamedValues values = nvsContext as NamedValues;
                if (values != null)
                {
                    foreach (NamedValue namedValue in values)
                    {
                        contextData.Add(namedValue.Name, namedValue.Value);
                    }
                }
            }
            return AFGlobalRestorer.RestoreServers(persistenceData, hErrors as IList<Exception>, contextData);
        }
    }
}
namespace OSIsoft.AF.Asset
{
    using OSIsoft.AF.Properties;
    using OSIsoft.AF.Support;
    using PISDK;
    using PISDKCommon;
    using PITimeServer;
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;

    internal class PIValueWrapper
    {
        public static bool IsInstanceOfPIValue(object obj)
        {
            // Tests for the PIValue interface through QueryInterface on the COM object, so any COM
            // object exposing that interface passes.
            if (obj != null && Marshal.IsComObject(obj))
            {
                IntPtr punk = Marshal.GetIUnknownForObject(obj);
                IntPtr ppv = IntPtr.Zero;
                // A nonzero HRESULT means the interface is missing; only punk is held then, so
                // only punk is released.
                if (Marshal.QueryInterface(punk, ref _piValueInterfaceID, out ppv) != 0)
                {
                    Marshal.Release(punk);
                    return false;
                }
                Marshal.Release(ppv);
                Marshal.Release(punk);
                return true;
            }
            return false;
        }

        public PIValueWrapper()
        {
            this._theObject = new PIValueClass();
        }

        /// <summary>
        /// A null object is accepted and leaves the wrapper empty, so every accessor falls back to
        /// its empty result.
        /// </summary>
        public PIValueWrapper(object theObject)
        {
            if (theObject != null)
            {
                if (!IsInstanceOfPIValue(theObject))
                {
                    throw new ArgumentException(AFSupport.FormatString(Resources.ERR_INVALID_PARAMETER_TYPE, new object[] { "PISDK.PIValue" }), "theObject");
                }
                this._theObject = theObject;
            }
        }

        public bool GetQuality(out bool annotated, out bool questionable, out bool substituted)
        {
            annotated = false;
            questionable = false;
            substituted = false;
            if (this.TheObject != null)
            {
                IPIValueAttribute theObject = this.TheObject as IPIValueAttribute;
                if (theObject != null)
                {
                    try
                    {
                        // Bit 1 is annotated, bit 2 questionable and bit 4 substituted. For
                        // example, flags 5 sets annotated and substituted.
                        int flags = theObject.Flags;
                        annotated = (flags & 1) != 0;
                        questionable = (flags & 2) != 0;
                        substituted = (flags & 4) != 0;
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        public bool SetQuality(bool annotated, bool questionable, bool substituted)
        {
            if (this.TheObject == null)
            {
                return false;
            }
            // With only the questionable flag in play it is set directly; annotated or substituted
            // needs the whole attribute set replaced.
            if (!annotated && !substituted)
            {
                IPIValueAttribute theObject = this.TheObject as IPIValueAttribute;
                if (theObject != null)
                {
                    try
                    {
                        theObject.Questionable = questionable;
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            else
            {
                NamedValues values = new NamedValuesClass();
                // Each flag that is present is added with the value 1, and flags that are false
                // are left out of the set.
                object theObject = 1;
                if (questionable)
                {
                    values.Add("Questionable", ref theObject);
                }
                if (substituted)
                {
                    values.Add("Substituted", ref theObject);
                }
                if (annotated)
                {
                    values.Add("Annotated", ref theObject);
                }
                ((PIValue) this.TheObject).ValueAttributes = values;
            }
            // The attribute-set path also reaches here, so false does not by itself mean the flags
            // were not applied.
            return false;
        }

        public object TheObject
        {
            get
            {
                return this._theObject;
            }
        }

        public bool IsGood
        {
            get
            {
                if (this.TheObject == null)
                {
                    return false;
                }
                try
                {
                    return ((PIValue) this._theObject).IsGood();
                }
                catch (TargetInvocationException exception)
                {
                    // Reflection-based COM calls wrap the real failure, so the inner exception is
                    // rethrown for callers; this resets its stack trace.
                    throw exception.InnerException;
                }
            }
        }

        public object TimeStamp
        {
            get
            {
                if (this.TheObject == null)
                {
                    // With no wrapped value this returns the boxed integer 0, not a PITime.
                    return 0;
                }
                try
                {
                    return ((PIValue) this._theObject).TimeStamp;
                }
                catch (TargetInvocationException exception)
                {
                    throw exception.InnerException;
                }
            }
            set
            {
                if (this.TheObject != null)
                {
                    try
                    {
                        ((PIValue) this._theObject).TimeStamp = value as PITime;
                    }
                    catch (TargetInvocationException exception)
                    {
                        throw exception.InnerException;
                    }
                }
            }
        }

        public object Value
        {
            get
            {
                if (this.TheObject == null)
                {
                    return null;
                }
                try
                {
                    return ((PIValue) this._theObject).Value;
                }
                catch (TargetInvocationException exception)
                {
                    throw exception.InnerException;
                }
            }
            set
            {
                if (this.TheObject != null)
                {
                    try
                    {
                        ((PIValue) this._theObject).Value = value;
                    }
                    catch (TargetInvocationException exception)
                    {
                        throw exception.InnerException;
                    }
                }
            }
        }

        private static Guid _piValueInterfaceID = new Guid("F293A839-D998-11d3-853F-00C04F45D1DA");

        private object _theObject;
    }
}
#endif
namespace OSIsoft.AF.Support
{
    using System;

    internal enum AFParsedPathMode
    {
        NameOrID = 0,
        Name = 1,
        Index = 2,
        Template = 3,
        Category = 4,
        ReferenceType = 5,
        Description = 6,
        Type = 7,
        UOM = 8
    }
}
