// Stand-in for the COM client library's call-status object (coclass PIAsynchStatus of PISDKCommon),
// built into OSIsoft.PISDKCommon in place of the [ComImport] shell. The stand-in's calls run to their
// end before they return, so a status handed to one is complete (or failed) when the call is back;
// CallCompleteEvent is the handle of an event set at that moment.
namespace PISDKCommon
{
    using System.Runtime.InteropServices;
    using System.Threading;

    [ClassInterface(ClassInterfaceType.None)]
    public class PIAsynchStatusClass : PIAsynchStatus, IPIAsynchStatus2, IPIAsynchStatusInt
    {
        private readonly ManualResetEvent _complete = new ManualResetEvent(false);

        public double ProgressPercent { get; private set; }

        public CallStatusConstants Status { get; private set; }

        public object Result { get; private set; }

        public long CallCompleteEvent
        {
            get { return _complete.SafeWaitHandle.DangerousGetHandle().ToInt64(); }
        }

        public void Cancel()
        {
            if ((Status & CallStatusConstants.csComplete) == 0)
                Status |= CallStatusConstants.csCancelPending;
        }

        public void SetComplete()
        {
            Status = (Status & (CallStatusConstants.csCancelFlag | CallStatusConstants.csHasErrors)) | CallStatusConstants.csComplete;
            ProgressPercent = 100;
            _complete.Set();
        }

        public void SetErrors()
        {
            Status |= CallStatusConstants.csHasErrors;
        }

        public void Reset()
        {
            Status = CallStatusConstants.csInitial;
            ProgressPercent = 0;
            Result = null;
            _complete.Reset();
        }

        public void AttachInternalResult(object newVal)
        {
            Result = newVal;
        }
    }
}
