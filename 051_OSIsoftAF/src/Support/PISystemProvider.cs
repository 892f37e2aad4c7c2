using OSIsoft.AF;
using OSIsoft.AF.Support;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Provides PI Systems
    /// </summary>
    internal static class PISystemProvider
    {
        /// <summary>
        /// Returns the default <see cref="OSIsoft.AF.Support.IPISystemProvider"/>
        /// </summary>
        public static IPISystemProvider Default
        {
            // A new PISystems instance is built on every read; the returned provider is its
            // PISystemsGlobal.
            get { return new PISystems().PISystemsGlobal; }
        }
    }
}
