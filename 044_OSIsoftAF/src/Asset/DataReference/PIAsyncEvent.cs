namespace OSIsoft.AF.Asset.DataReference
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Threading;
    using Microsoft.Win32.SafeHandles;
    using PISDKCommon;

    /// <summary>
    /// A managed class that represents an asynchronous status event.
    /// It is derived from System.Threading.WaitHandle to be used to wait on the
    /// event.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public class PIAsyncEvent : WaitHandle
    {
        #region Construction

        /// <summary>
        /// Construction creates the COM status object, and the wait handle borrows that object's
        /// call-complete event, so both must live and die together.
        /// </summary>
        internal PIAsyncEvent()
        {
            // Create the underlying PI async status object
            _asyncStatus = new PIAsynchStatusClass();

            // The wait handle is tied to the underlying PI async status object
            CreateWaitHandle();
        }

        internal void CreateWaitHandle()
        {
            // ownsHandle is false because the event handle belongs to the status object. Closing
            // this SafeWaitHandle therefore never closes the OS event itself.
            SafeWaitHandle = new SafeWaitHandle((IntPtr)((IPIAsynchStatus2)_asyncStatus).CallCompleteEvent, false);
        }

        #endregion Construction

        #region PIAsyncEvent Public Members

        /// <summary>
        /// The <see cref="PIAsyncEvent"/> wait handle's underlying PI async status object.
        /// </summary>
        public PIAsynchStatus AsyncStatus
        {
            get { return _asyncStatus; }
        }

        /// <summary>
        /// The <see cref="CallStatusConstants"/> value information result of just waiting on the wait handle 
        /// (before updating the <see cref="AsyncStatus"/> information into the underlying property 
        /// values.
        /// </summary>
        public CallStatusConstants LastStatus
        {
            get { return _lastStatus; }
        }

        /// <summary>
        /// Close the wait handle.
        /// </summary>
        /// <remarks>
        /// Releases the underlying PI async status object and closes the underlying
        /// synchronization handle.
        /// </remarks>
        public override void Close()
        {
            if (null != _asyncStatus)
            {
                // Releasing the COM reference before base.Close keeps it from outliving this
                // object. Nulling the field stops Dispose from releasing it a second time.
                Marshal.ReleaseComObject(_asyncStatus);
            }
            _asyncStatus = null;

            // The base class dispose should be called from Close
            base.Close();
        }

        /// <summary>
        /// Close all locally reference objects.
        /// </summary>
        /// <param name="explicitDisposing">A value indicating whether or not an explicit Dispose or implicit Dispose is in progress.</param>
        /// <remarks>
        /// This API releases this object's references to the <see cref="PIAsynchStatus"/> object, and it calls the base class's virtual
        /// <see cref="WaitHandle.Dispose"/> method.
        /// </remarks>
        protected override void Dispose( bool explicitDisposing )
        {
            // The try/finally makes base.Dispose run even if releasing the COM object throws.
            try
            {
                // All references must be released
                if (null != _asyncStatus)
                {
                    Marshal.ReleaseComObject(_asyncStatus);
                    _asyncStatus = null;
                }
            }
            finally
            {
                // Always release the base class
                // This also allows the WaitHandle to release the underlying
                // OS event object
                base.Dispose(explicitDisposing);
            }
        }

        /// <summary>
        /// Block the current wait for an infinite amount of time.
        /// </summary>
        /// <returns>A value indicating whether or not the wait is satisfied.</returns>
        /// <remarks>
        /// Block until the underlying PI async method is done.  The error code used when the async method
        /// is cancelled results in an exception to be thrown.  Any PI errors related to the async method will
        /// throw an exception.
        /// </remarks>
        public override bool WaitOne()
        {
            // Wait on the underlying PI async status object until
            // it's done.
            return null == _asyncStatus || WaitOne(System.Threading.Timeout.Infinite, false);
        }

        /// <summary>
        /// Overload of WaitHandle.WaitOne(int32, bool).
        /// </summary>
        /// <param name="millisecondsTimeout">Timeout in milliseconds.</param>
        /// <param name="exitContext">Whether or not to exit the synchronization domain for the context before the
        /// wait.</param>
        /// <returns>A value indicating whether or not the wait was satisfied within the specifed timeout.</returns>
        /// <remarks>
        /// Block until the underlying PI async method is done or the timeout has expired.  The error code used when the
        /// async method is cancelled results in an exception to be thrown.  Any PI errors related to the async method will
        /// throw an exception.
        /// </remarks>
        public override bool WaitOne( int millisecondsTimeout, bool exitContext )
        {
            // Wait on the underlying PI async status object until
            // it's done.
            if (null == _asyncStatus)
                return true;

            // result stays false if the wait or the status check throws, so the finally block then
            // skips Reset.
            bool result = false;
            try
            {
                // This returns false on timeout, but the status is still read and checked
                // afterwards.
                result = base.WaitOne( millisecondsTimeout, exitContext );

                // The status is captured before any Reset so that LastStatus reports how the call
                // ended rather than the cleared state.
                _lastStatus = _asyncStatus.Status;
                if (CallStatusConstants.csAsynchError == _lastStatus ||
                    CallStatusConstants.csAsynchPIError == _lastStatus ||
                    CallStatusConstants.csAsynchPISDKError == _lastStatus)
                {
                    // For the three error statuses the result is treated as a PIError. One
                    // specific error number is excluded from throwing and leaves result as the
                    // wait returned it.
                    PISDKCommon.PIError err = _asyncStatus.Result as PISDKCommon.PIError;
                    int error = err.Number;
                    if (-2147220184 != error)
                    {
                        // The PI error number is carried as the COMException's HRESULT.
                        throw new COMException( err.Description, error);
                    }
                }
                else if (PISDKCommon.CallStatusConstants.csAsynchCancelled == _lastStatus ||
                        PISDKCommon.CallStatusConstants.csAsynchInProgress == _lastStatus)
                {
                    // Cancelled and in-progress statuses make this call return false; every other
                    // non-error status keeps the wait's result.
                    result = false;
                }
            }
            finally
            {
                // Reset runs only after a satisfied wait, so the next wait starts from a cleared
                // status object.
                if( result )
                    Reset();
            }

            return result;
        }

        /// <summary>
        /// Block the current wait for the amount of time indicated.
        /// </summary>
        /// <param name="timeout">
        /// Amount of time to block waiting for the event to become available.
        /// </param>
        /// <param name="exitContext">Whether or not to exit the synchronization domain for the context before the
        /// wait.</param>
        /// <returns>A value indicating whether or not the wait was satisfied.</returns>
        /// <remarks>
        /// Block until the underlying PI async method is done or the timeout has expired.  The error code used when the
        /// async method is cancelled results in an exception to be thrown.  Any PI errors related to the async method will
        /// throw an exception.
        /// </remarks>
        public override bool WaitOne( TimeSpan timeout, bool exitContext )
        {
            // Wait on the underlying PI async status object until
            // it's done.
            return null == _asyncStatus || WaitOne( (int)timeout.TotalMilliseconds, exitContext );
        }

        /// <summary>
        /// Reset the last status and the underlying async status object.
        /// </summary>
        /// <remarks>
        /// This method can be used to reset the event to a non-signalled state.  This also resets the
        /// underlying <see cref="PIAsynchStatus"/> object.
        /// </remarks>
        public void Reset()
        {
            if (null != _asyncStatus)
            {
                // The status is snapshotted before clearing so LastStatus keeps the value the
                // finished call had.
                _lastStatus = _asyncStatus.Status;
                _asyncStatus.Reset();
            }
        }
        #endregion PIAsyncEvent Public Members

        #region PIAsyncEvent private properties

        /// <summary>
        /// The underlying PI async status object
        /// </summary>
        private PIAsynchStatus _asyncStatus;

        /// <summary>
        /// The status result of the WaitXXX methods before updating any of the values inside
        /// the <see cref="AsyncStatus"/> object.
        /// </summary>
        private CallStatusConstants _lastStatus;

        #endregion PIAsyncEvent private properties
    }
}
