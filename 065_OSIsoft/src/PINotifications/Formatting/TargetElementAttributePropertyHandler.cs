/*
 * Resolves properties of a named attribute on the target element. It matches
 * AttributePropertyHandler case for case, but goes through the provider's
 * GetTargetElementAttribute family. Each request calls the provider again with contentName as the
 * attribute name, and nothing is cached. Evaluation-time and start-time cases differ only in which
 * value method they call.
 */
using System;
using OSIsoft.AN;
using OSIsoft.AN.Notification.Content;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Retrieves values for target element attribute content.
    /// </summary>
    [ContentPropertyHandler("{02BB2A93-34EC-4CFC-9624-C1FE5CAF4287}")]
    public class TargetElementAttributePropertyHandler : ContentHandler<AttributeProperties>
    {
        /// <inheritdoc />
        public override object GetResult(AttributeProperties property, string contentName)
        {
            // contentName names the target element attribute in every case except
            // TimeStampAtStartTime.
            switch (property)
            {
                case AttributeProperties.Name:
                    var name = Provider.GetTargetElementAttribute(contentName);
                    return name.Name;

                case AttributeProperties.ID:
                    var id = Provider.GetTargetElementAttribute(contentName);
                    return id.Id;

                case AttributeProperties.Description:
                    var description = Provider.GetTargetElementAttribute(contentName);
                    return description.Description;

                case AttributeProperties.ValueAtEvaluationTime:
                    return Provider.GetTargetElementAttributeValue(contentName).Value;

                case AttributeProperties.ValueAtStartTime:
                    return Provider.GetTargetElementAttributeValueAtStartTime(contentName).Value;

                case AttributeProperties.TimeStampAtEvaluationTime:
                    return Provider.GetTargetElementAttributeValue(contentName).Timestamp;

                // Even for a target element attribute, this timestamp is the event frame's
                // StartTime, not a timestamp from the attribute's value.
                case AttributeProperties.TimeStampAtStartTime:
                    return Provider.GetEventFrame().StartTime;

                case AttributeProperties.UOM:
                    var uom = Provider.GetTargetElementAttribute(contentName);
                    return uom.UomAbbrevation;

                case AttributeProperties.IsQuestionableValueAtEvaluationTime:
                    return Provider.GetTargetElementAttributeValue(contentName).IsQuestionable;

                case AttributeProperties.IsQuestionableValueAtStartTime:
                    return Provider.GetTargetElementAttributeValueAtStartTime(contentName).IsQuestionable;

                case AttributeProperties.IsBadValueAtEvaluationTime:
                    return Provider.GetTargetElementAttributeValue(contentName).IsBad;

                case AttributeProperties.IsBadValueAtStartTime:
                    return Provider.GetTargetElementAttributeValueAtStartTime(contentName).IsBad;

                case AttributeProperties.Path:
                    var path = Provider.GetTargetElementAttribute(contentName);
                    return path.Path;

                // Both cases return the whole ContentFile, so the caller gets the file together
                // with its name, author and image flag.
                case AttributeProperties.File:
                case AttributeProperties.EmbeddedImage:
                    return Provider.GetTargetElementAttributeFile(contentName);

                case AttributeProperties.FileName:
                    return Provider.GetTargetElementAttributeFile(contentName).FileName;

                case AttributeProperties.FileAuthor:
                    return Provider.GetTargetElementAttributeFile(contentName).FileAuthor;

                // DisplayName returns the same Name as the Name case.
                case AttributeProperties.DisplayName:
                    var displayName = Provider.GetTargetElementAttribute(contentName);
                    return displayName.Name;

                case AttributeProperties.URL:
                    return Provider.GetTargetElementAttributeValue(contentName).Value.ToString();

                case AttributeProperties.Hyperlink:
                    // A null Value becomes a null string instead of throwing. Example: a null or
                    // empty Value returns N_ErrorInsertingContent, while a non-empty Value yields
                    // a ContentLink with that text as Link.
                    string hyperlinkURL = Provider.GetTargetElementAttributeValue(contentName).Value?.ToString();

                    // If unable to retrieve the attributes this will inserted into Notifications
                    // as a Content Insertion Error
                    if (string.IsNullOrEmpty(hyperlinkURL))
                    {
                        return LocalizedResources.N_ErrorInsertingContent;
                    }

                    // The attribute is read only after the value passed the check, and its Name
                    // becomes the link's display text.
                    var hyperlinkDisplayName = Provider.GetTargetElementAttribute(contentName);
                    return new ContentLink
                    {
                        Link = hyperlinkURL,
                        DisplayName = hyperlinkDisplayName.Name,
                    };

                // Unsupported properties throw ArgumentException rather than returning error text.
                default:
                    throw new ArgumentException($"Invalid property value: {property}", nameof(property));
            }
        }
    }
}
