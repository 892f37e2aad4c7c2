namespace OSIsoft.AF.UI
{
    public partial class AFPropertyPage
    {
        /// <summary>The database of the object a page shows (null when it has none).</summary>
        protected static AFDatabase GetDatabase(object afobject)
        {
            return AFHelper.GetDatabase(afobject);
        }
    }

    /// <summary>
    /// The kinds of explorer view a plug-in page names as its <see cref="AFPropertyPage.UIPageIdentity"/>
    /// (the notification rules pages: element and element template views).
    /// </summary>
    public static class PIPageType
    {
        public const AFIdentity Element = AFIdentity.Element;
        public const AFIdentity ElementTemplate = AFIdentity.ElementTemplate;
    }
}
