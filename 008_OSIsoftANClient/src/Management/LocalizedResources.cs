namespace OSIsoft.AN.Management
{
    /// <summary>
    /// The texts of the Management navigator: the explorer tab names it switches to, read from the
    /// analytics library's resources (the same keys), so they match the tabs the property pages add.
    /// </summary>
    internal static class LocalizedResources
    {
        internal static string N_Analyses_String => global::OSIsoft.AN.LocalizedResources.N_Analyses_String;

        internal static string N_Notifications => global::OSIsoft.AN.LocalizedResources.N_Notifications;
    }
}
