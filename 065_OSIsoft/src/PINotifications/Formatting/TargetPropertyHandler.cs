/*
 * Answers Name, ID, Description and Path requests for the target element through
 * Provider.GetTarget; contentName is not used.
 */
using System;
using OSIsoft.AN;
using OSIsoft.AN.Notification.Content;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Retrieves values for target element content.
    /// </summary>
    [ContentPropertyHandler("{67fad554-031e-4e5f-9798-7ebccb4e909e}")]
    public class TargetPropertyHandler : ContentHandler<ElementProperties>
    {
        /// <inheritdoc />
        public override object GetResult(ElementProperties property, string contentName)
        {
            switch (property)
            {
                case ElementProperties.Name:
                    return Provider.GetTarget().Name;

                case ElementProperties.ID:
                    return Provider.GetTarget().Id;

                // Description and Path pass the property's name to GetTarget, while Name and ID
                // call it with no argument, and each case makes its own provider call.
                case ElementProperties.Description:
                    return Provider.GetTarget("Description").Description;

                case ElementProperties.Path:
                    return Provider.GetTarget("Path").Path;

                default:
                    throw new ArgumentException($"Invalid property value: {property}", nameof(property));
            }
        }
    }
}
