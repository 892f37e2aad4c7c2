/*
 * Turns one property request about a named event frame attribute into a value for a notification
 * message. ContentResolver makes a fresh instance of this handler for each lookup, sets Provider,
 * ConfigStore and RuntimeInfo on it, and then the request reaches GetResult with the property and
 * the attribute's name. Each case makes one or two Provider calls of its own, and nothing is
 * cached between cases or calls. The returned object is either handed back raw or passed through
 * the format settings by ContentResolver.
 */
using System;
using OSIsoft.AN;
using OSIsoft.AN.Notification.Content;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Retrieves values for event frame attribute content.
    /// </summary>
    [ContentPropertyHandler("{1E30FB46-1CB7-4FA6-8B11-5D017CF4E944}")]
    public class AttributePropertyHandler : ContentHandler<AttributeProperties>
    {
        /// <inheritdoc />
        public override object GetResult(AttributeProperties property, string contentName)
        {
            // contentName is the attribute name in every case except TimeStampAtStartTime, which
            // reads only the event frame.
            switch (property)
            {
                case AttributeProperties.Name:
                    var name = Provider.GetEventFrameAttribute(contentName);
                    return name.Name;

                case AttributeProperties.ID:
                    var id = Provider.GetEventFrameAttribute(contentName);
                    return id.Id;

                case AttributeProperties.Description:
                    var description = Provider.GetEventFrameAttribute(contentName);
                    return description.Description;

                // Evaluation-time cases read GetEventFrameAttributeValue and start-time cases read
                // GetEventFrameAttributeValueAtStartTime. Each returns a ContentValue, and the
                // case picks out its Value, Timestamp, IsBad or IsQuestionable.
                case AttributeProperties.ValueAtEvaluationTime:
                    return Provider.GetEventFrameAttributeValue(contentName).Value;

                case AttributeProperties.ValueAtStartTime:
                    return Provider.GetEventFrameAttributeValueAtStartTime(contentName).Value;

                case AttributeProperties.TimeStampAtEvaluationTime:
                    return Provider.GetEventFrameAttributeValue(contentName).Timestamp;

                // The start-time timestamp is the event frame's StartTime, not a timestamp from
                // the attribute's value, so it is the same whatever attribute name is asked for.
                case AttributeProperties.TimeStampAtStartTime:
                    return Provider.GetEventFrame().StartTime;

                case AttributeProperties.UOM:
                    var uom = Provider.GetEventFrameAttribute(contentName);
                    return uom.UomAbbrevation;

                case AttributeProperties.IsQuestionableValueAtEvaluationTime:
                    return Provider.GetEventFrameAttributeValue(contentName).IsQuestionable;

                case AttributeProperties.IsQuestionableValueAtStartTime:
                    return Provider.GetEventFrameAttributeValueAtStartTime(contentName).IsQuestionable;

                case AttributeProperties.IsBadValueAtEvaluationTime:
                    return Provider.GetEventFrameAttributeValue(contentName).IsBad;

                case AttributeProperties.IsBadValueAtStartTime:
                    return Provider.GetEventFrameAttributeValueAtStartTime(contentName).IsBad;

                case AttributeProperties.Path:
                    var path = Provider.GetEventFrameAttribute(contentName);
                    return path.Path;

                // Both cases return the whole ContentFile object rather than a string, so the
                // caller gets File, FileName, FileAuthor and IsImageType together.
                case AttributeProperties.File:
                case AttributeProperties.EmbeddedImage:
                    return Provider.GetEventFrameAttributeFile(contentName);

                case AttributeProperties.FileName:
                    return Provider.GetEventFrameAttributeFile(contentName).FileName;

                case AttributeProperties.FileAuthor:
                    return Provider.GetEventFrameAttributeFile(contentName).FileAuthor;

                // DisplayName and Name both return the attribute's Name.
                case AttributeProperties.DisplayName:
                    var displayName = Provider.GetEventFrameAttribute(contentName);
                    return displayName.Name;

                case AttributeProperties.URL:
                    return Provider.GetEventFrameAttributeValue(contentName).Value.ToString();

                case AttributeProperties.Hyperlink:
                    // The null-conditional keeps a null Value from throwing, and both null and
                    // empty text lead to the error text below. Example: a Value of "" returns
                    // N_ErrorInsertingContent, while a non-empty Value returns a ContentLink whose
                    // Link is that text and whose DisplayName is the attribute's Name.
                    string hyperlinkURL = Provider.GetEventFrameAttributeValue(contentName).Value?.ToString();

                    // If unable to retrieve the attributes this will inserted into Notifications
                    // as a Content Insertion Error
                    if (string.IsNullOrEmpty(hyperlinkURL))
                    {
                        return LocalizedResources.N_ErrorInsertingContent;
                    }

                    // The attribute itself is fetched only after the value check passes.
                    var hyperlinkDisplayName = Provider.GetEventFrameAttribute(contentName);
                    return new ContentLink
                    {
                        Link = hyperlinkURL,
                        DisplayName = hyperlinkDisplayName.Name,
                    };

                // Any property without a case throws ArgumentException. ContentResolver's catch
                // handles ContentException, not this, so it does not become the configured
                // not-found message there.
                default:
                    throw new ArgumentException($"Invalid property value: {property}", nameof(property));
            }
        }
    }
}
