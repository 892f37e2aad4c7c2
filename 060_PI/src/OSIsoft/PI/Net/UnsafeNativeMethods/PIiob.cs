using System;
using System.Security;
using System.Runtime.InteropServices;
using OSIsoft.PI.Configuration;


#region PIiob class functions

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    /// <summary>
    /// Handles from either constructor are released with Destruct after all IO and callbacks on
    /// them are over.
    /// </summary>
    [SuppressUnmanagedCodeSecurity()]
    internal class PIiob
    {
        /// <summary>
        /// Native PIInterop will throw Invalid index exception if failed to construct IOB
        /// </summary>
        /// <param name="timeoutInSeconds"></param>
        /// <returns></returns>
        [DllImport("PIInterop", EntryPoint = "PIiob_ConstructSync", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructSync(int timeoutInSeconds);

        /// <summary>
        /// Native PIInterop will throw Invalid index exception if failed to construct IOB
        /// Timeout <= 0 mean its asyncrhonous IO
        /// </summary>
        /// <param name="timeoutInSeconds"></param>
        /// <returns></returns>
        [DllImport("PIInterop", EntryPoint = "PIiob_ConstructAsync", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructAsync(int timeoutInSeconds);

        /// <summary>
        /// A function pointer from GetFunctionPointerForDelegate does not keep the delegate alive,
        /// so the caller must keep a reference to the delegate for as long as the native side may
        /// invoke it.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIiob_SetCallback", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetCallback(IntPtr pointer, IntPtr callbackFuncPtr);
        //The value of the native parameter on calling SetCallback is checked
        //against NULL if it is NULL then a requried error will be thrown by the native iob layer
        //and will be shown as NativeRequiredError. In case of the managed wrapper, the callbackFuncPtr
        //passed to this method has been precautiously checked to be a delegate with an exception thrown 
        //in case of being a null pointer.
        //hence normally this function should not be receiving a native ptr as null as per the current
        //ways its used in the managed code. Now, before sending the callback to the native code hence the
        //GetFunctionPointerForDelegate() is used.


        [DllImport("PIInterop", EntryPoint = "PIiob_Destruct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Destruct(IntPtr pointer);
    }
}
#endregion
