namespace OSIsoft.AN.PerformanceEquation.SteamFunctions
{
    /// <summary>
    /// The messages of the steam table errors (keys: the names of SteamErrors).
    /// </summary>
    internal class PESteamResources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("OSIsoft.AN.PerformanceEquation.SteamFunctions.PESteamResources", typeof(PESteamResources).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
