/*
 * Answers Name, ID and Description requests for the AF database; contentName is not used.
 */
using System;
using OSIsoft.AN;
using OSIsoft.AN.Notification.Content;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Retrieves values for AF Database content.
    /// </summary>
    [ContentPropertyHandler("{A5407735-C1DA-4659-8B46-0C82A2450D30}")]
    public class DatabasePropertyHandler : ContentHandler<ObjectProperties>
    {
        /// <inheritdoc />
        public override object GetResult(ObjectProperties property, string contentName)
        {
            // The database is fetched once before the switch. Even an unsupported property calls
            // the provider first, so a provider failure surfaces before the ArgumentException.
            ContentDatabase database = Provider.GetDatabase();

            switch (property)
            {
                case ObjectProperties.Name:
                    return database.Name;

                case ObjectProperties.ID:
                    return database.Id;

                case ObjectProperties.Description:
                    return database.Description;

                default:
                    throw new ArgumentException($"Invalid property value: {property}", nameof(property));
            }
        }
    }
}
