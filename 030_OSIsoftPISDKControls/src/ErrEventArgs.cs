/*
 * Carries the details of an error to event handlers: when it happened, who sent it, its message,
 * its source and a numeric code. Built from an exception, it takes the HRESULT only from a
 * COMException, leaving errCode 0 and sender null otherwise.
 */
using System;
using System.Runtime.InteropServices;

namespace OSIsoft.PISDKControls
{
    [ComVisible(false)]
    public class ErrEventArgs : EventArgs
    {
        public DateTime time;
        public string sender;
        public string message;
        public string origin;
        public int errCode;

        public ErrEventArgs()
        {
        }

        public ErrEventArgs(Exception ex)
        {
            // Time is local, not UTC.
            time = DateTime.Now;
            origin = ex.Source;
            message = ex.Message;
            if (ex is COMException)
            {
                COMException comEx = (COMException)ex;
                errCode = comEx.ErrorCode;
            }
        }

        public ErrEventArgs(string sndr, string msg, string orgn, int errc)
        {
            time = DateTime.Now;
            sender = sndr;
            origin = orgn;
            message = msg;
            errCode = errc;
        }
    }
}
