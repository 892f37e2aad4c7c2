using System;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Implements the Null pattern for IDisposable. Used to return an object which will do nothing in 
    /// the Dispose call, used when we do not want to deal with null vs valid object handling upon a 
    /// call to Dispose.
    /// </summary>
    internal sealed class NoOperationDisposable : IDisposable
    {
        /// <summary>
        /// A single shared instance, since the object holds no state.
        /// </summary>
        static public IDisposable Instance { get; } = new NoOperationDisposable();
        /// <summary>
        /// The private constructor means Instance is the only way to get one.
        /// </summary>
        private NoOperationDisposable() { }
        void IDisposable.Dispose()
        { }
    }
}
