namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Dynamic Endpoint View State enum
    /// </summary>
    public enum DynamicEndpointViewState
    {
        /// <summary>Dynamic Endpoint List</summary>
        List,

        /// <summary>Dynamic Endpoint Edit</summary>
        Edit,
    }
}
