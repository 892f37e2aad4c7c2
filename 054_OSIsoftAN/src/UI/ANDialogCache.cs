using System.Windows;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Internal class that is used to manage and cache the various analyses dialogs
    /// </summary>
    internal class ANDialogCache : ANViewCacheBase<Window>
    {
        /// <summary>
        /// Passes false to the base cache; what that flag controls is defined in ANViewCacheBase.
        /// </summary>
        public ANDialogCache() : base(false)
        {

        }
    }
}
