namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    internal partial class PIInterop
    {
        /// <summary>
        /// The native library name the declarations bind to; the runtime adds the platform's
        /// extension and search path.
        /// </summary>
        internal const string DLLPath = "PIInterop";
    }
}
