/*
 * Answers Name, ID and Description requests for the PI system returned by Provider.GetSystem;
 * contentName is ignored.
 */
using System;
using OSIsoft.AN;
using OSIsoft.AN.Notification.Content;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Retrieves values for PI system content.
    /// </summary>
    [ContentPropertyHandler("{888F1705-C21E-49cb-8941-89ECC83EF8C1}")]
    public class SystemPropertyHandler : ContentHandler<ObjectProperties>
    {
        /// <inheritdoc />
        public override object GetResult(ObjectProperties property, string contentName)
        {
            // Fetched once before the switch, so the provider is called even when the property
            // turns out to be unsupported and throws below.
            ContentSystem system = Provider.GetSystem();

            switch (property)
            {
                case ObjectProperties.Name:
                    return system.Name;

                case ObjectProperties.ID:
                    return system.Id;

                case ObjectProperties.Description:
                    return system.Description;

                default:
                    throw new ArgumentException($"Invalid property value: {property}", nameof(property));
            }
        }
    }
}
