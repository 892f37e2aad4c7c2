/*
 * Answers property requests about the event frame, reading each value from Provider again on every
 * call. contentName is ignored, because every case reads the provider's event frame or a
 * trait-marked attribute without naming one.
 */
using System;
using OSIsoft.AF.Asset;
using OSIsoft.AN;
using OSIsoft.AN.Notification.Content;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Retrieves values for event frame content.
    /// </summary>
    [ContentPropertyHandler("{9CFCDE7E-9975-4ACA-A6BA-47DC17119902}")]
    public class EventFramePropertyHandler : ContentHandler<EventFrameProperties>
    {
        /// <inheritdoc />
        public override object GetResult(EventFrameProperties property, string contentName)
        {
            switch (property)
            {
                case EventFrameProperties.Name:
                    return Provider.GetEventFrame().Name;

                case EventFrameProperties.ID:
                    return Provider.GetEventFrame().Id;

                case EventFrameProperties.StartTime:
                    return Provider.GetEventFrame().StartTime;

                case EventFrameProperties.EndTime:
                    return Provider.GetEventFrame().EndTime;

                case EventFrameProperties.Description:
                    // Description and Path pass the property's name to GetEventFrame, while the
                    // other cases call it with no argument.
                    return Provider.GetEventFrame("Description").Description;

                case EventFrameProperties.Path:
                    return Provider.GetEventFrame("Path").Path;

                case EventFrameProperties.Severity:
                    return Provider.GetEventFrame().Severity;

                // The trigger cases find an event frame attribute by its AFAttributeTrait rather
                // than by name and return that value's Value as whatever object the provider
                // gives.
                case EventFrameProperties.TriggerName:
                    return Provider.GetEventFrameAttributeValueByTrait(AFAttributeTrait.AnalysisStartTriggerName).Value;

                case EventFrameProperties.TriggerExpression:
                    return Provider.GetEventFrameAttributeValueByTrait(AFAttributeTrait.AnalysisStartTriggerExpression).Value;
                // Any other property throws ArgumentException.
                default:
                    throw new ArgumentException($"Invalid property value: {property}", nameof(property));
            }
        }
    }
}
