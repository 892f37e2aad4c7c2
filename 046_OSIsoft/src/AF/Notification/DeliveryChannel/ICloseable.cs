namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// A window a view model can close without knowing its type.
    /// </summary>
    public interface ICloseable
    {
        void Close();
    }
}
