using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Finds and caches the views (user controls of this assembly implementing IANView&lt;T&gt;) that
    /// show the analyses' view models; unlike ANDialogCache, a view is created once and reused.
    /// </summary>
    internal class ANViewCache : ANViewCacheBase<UserControl>
    {
        public ANViewCache() : base(true)
        {
        }
    }
}
