namespace OSIsoft.PINotifications.WebService
{
    /// <summary>
    /// Gives access to the named slots of an object or parameter list; null for an unknown name.
    /// </summary>
    internal interface IStorageAccessProvider
    {
        IAccessor GetAccessor(string propertyName);
    }
}
