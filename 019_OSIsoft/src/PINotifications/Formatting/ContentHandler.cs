/*
 * Maps one requested property of a content type to a value taken from the content object provider,
 * the notification runtime information or the content configuration store. Each handler class
 * carries a ContentPropertyHandler GUID naming the content type it serves. ContentResolverBuilder
 * reads that GUID to register the class. ContentResolver creates an instance, sets Provider,
 * ConfigStore and RuntimeInfo, then calls GetResult with the property and the content name. The
 * attribute handlers use contentName to pick the attribute, and the other handlers ignore it. A
 * property a handler does not list raises ArgumentException, and a few failures return localized
 * error text in place of a value.
 */
using System;
using System.Web;
using NLog;
using OSIsoft.AF.Asset;
using OSIsoft.AN;
using OSIsoft.AN.Notification.Content;

namespace OSIsoft.PINotifications.Formatting
{
	/// <summary>
	/// Allowed on classes only. The builder reads it with inherit set to false, so a subclass does
	/// not take its base class's id.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ContentPropertyHandlerAttribute : Attribute
	{
		public ContentPropertyHandlerAttribute(string contentId)
		{
			// Guid.Parse accepts the braced form used on the handlers below and throws
			// FormatException on a malformed string. That exception surfaces when the builder
			// reads the attribute, and the builder logs the type without an id.
			ContentId = Guid.Parse(contentId);
		}

		public Guid ContentId { get; private set; }
	}

	[ContentPropertyHandler("{9CFCDE7E-9975-4ACA-A6BA-47DC17119902}")]
	public class EventFramePropertyHandler : ContentHandler<EventFrameProperties>
	{
		/// <summary>
		/// Each case calls the provider again and does not keep the event frame. Description and
		/// Path pass the one field they read as an array, while the other cases call without one.
		/// </summary>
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
					return Provider.GetEventFrame(new[] { "Description" }).Description;
				case EventFrameProperties.Path:
					return Provider.GetEventFrame(new[] { "Path" }).Path;
				case EventFrameProperties.Severity:
					return Provider.GetEventFrame().Severity;
				case EventFrameProperties.TriggerName:
					// Trigger name and expression come from the event frame attribute that carries
					// the matching analysis trait, and only that value's Value is returned.
					return Provider.GetEventFrameAttributeValueByTrait(AFAttributeTrait.AnalysisStartTriggerName).Value;
				case EventFrameProperties.TriggerExpression:
					return Provider.GetEventFrameAttributeValueByTrait(AFAttributeTrait.AnalysisStartTriggerExpression).Value;
				default:
					throw new ArgumentException($"Invalid property value: {property}", nameof(property));
			}
		}
	}

	[ContentPropertyHandler("{A2B13347-444A-44C1-9792-0E0EB56F336F}")]
	public class EventDetailsLinkHandler : ContentHandler<EventFrameProperties>
	{
		/// <summary>
		/// The property argument is not consulted. Every property of this content yields the same
		/// event-details link or error text.
		/// </summary>
		public override object GetResult(EventFrameProperties property, string contentName)
		{
			// With the dummy provider there is no real event frame or server, so the result is a
			// placeholder link whose address and text are both the localized label.
			if (Provider is GlobalDummyContentObjectProvider)
			{
				return new ContentLink { Link = LocalizedResources.N_EventDetailsHyperlink, DisplayName = LocalizedResources.N_EventDetailsHyperlink };
			}

			var eventFrame = Provider.GetEventFrame();
			var coresightServerUrl = ConfigStore.GetCoresightServerURL();
			// Without a configured server URL no link can be built, so the localized error string
			// is returned instead of a ContentLink.
			if (string.IsNullOrEmpty(coresightServerUrl))
			{
				return LocalizedResources.N_ErrorInsertingContent;
			}

			// Both query values pass through Uri.EscapeDataString. For example, a system named
			// "Plant A" is written as server=Plant%20A, and the event frame GUID appears in its
			// default hyphenated form.
			var url = $"{coresightServerUrl}/#/EventDetails?server={Uri.EscapeDataString(Provider.GetSystem().Name)}&eventid={Uri.EscapeDataString(eventFrame.Id.ToString())}";
			return new ContentLink { Link = url, DisplayName = LocalizedResources.N_EventDetailsHyperlink };
		}
	}

	[ContentPropertyHandler("{67fad554-031e-4e5f-9798-7ebccb4e909e}")]
	public class TargetPropertyHandler : ContentHandler<ElementProperties>
	{
		/// <summary>
		/// Follows the same pattern as the event frame handler. Description, Path and FullPath name
		/// the field they need, while Name and Id call without one.
		/// </summary>
		public override object GetResult(ElementProperties property, string contentName)
		{
			switch (property)
			{
				case ElementProperties.Name:
					return Provider.GetTarget().Name;
				case ElementProperties.ID:
					return Provider.GetTarget().Id;
				case ElementProperties.Description:
					return Provider.GetTarget(new[] { "Description" }).Description;
				case ElementProperties.Path:
					return Provider.GetTarget(new[] { "Path" }).Path;
				case ElementProperties.FullPath:
					return Provider.GetTarget(new[] { "FullPath" }).FullPath;
				default:
					throw new ArgumentException($"Invalid property value: {property}", nameof(property));
			}
		}
	}

	[ContentPropertyHandler("{888F1705-C21E-49cb-8941-89ECC83EF8C1}")]
	public class SystemPropertyHandler : ContentHandler<ObjectProperties>
	{
		public override object GetResult(ObjectProperties property, string contentName)
		{
			// The system is fetched before the switch, so even an unlisted property reaches the
			// provider before ArgumentException is thrown.
			var system = Provider.GetSystem();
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

	[ContentPropertyHandler("{A5407735-C1DA-4659-8B46-0C82A2450D30}")]
	public class DatabasePropertyHandler : ContentHandler<ObjectProperties>
	{
		public override object GetResult(ObjectProperties property, string contentName)
		{
			// The database is also fetched before the switch, so an unlisted property still costs
			// one provider call.
			var database = Provider.GetDatabase();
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

	[ContentPropertyHandler("{15628018-3792-4aad-b13f-ad324c406a84}")]
	public class TriggeringConditionHandler : ContentHandler<TriggerConditionProperties>
	{
		public override object GetResult(TriggerConditionProperties property, string contentName)
		{
			// The close state comes from the runtime information, not from the provider.
			var isCloseMessage = RuntimeInfo.IsCloseMessage;
			switch (property)
			{
				case TriggerConditionProperties.IsNotificationClosed:
					return isCloseMessage;
				case TriggerConditionProperties.NotificationClosedMessage:
					// The configured closed message is returned only for a close message;
					// otherwise the result is an empty string.
					return isCloseMessage ? ConfigStore.GetContentConfiguration().ClosedMessage : string.Empty;
				default:
					throw new ArgumentException($"Invalid property value: {property}", nameof(property));
			}
		}
	}

	[ContentPropertyHandler("{418DF2DB-58ED-4c27-97DE-0A909BD8B2FE}")]
	public class NotificationPropertyHandler : ContentHandler<NotificationProperties>
	{
		public override object GetResult(NotificationProperties property, string contentName)
		{
			switch (property)
			{
				case NotificationProperties.Name:
					return Provider.GetNotificationRule().Name;
				case NotificationProperties.ID:
					return Provider.GetNotificationRule().Id;
				case NotificationProperties.Description:
					return Provider.GetNotificationRule(new[] { "Description" }).Description;
				case NotificationProperties.Path:
					return Provider.GetNotificationRule(new[] { "Path" }).Path;
				case NotificationProperties.EscalationLevel:
					// Escalation level and evaluation time are read from the runtime information
					// given to the resolver, not from the notification rule.
					return RuntimeInfo.EscalationLevel;
				case NotificationProperties.IsFromTemplate:
					return Provider.GetNotificationRule().IsFromTemplate;
				case NotificationProperties.EvaluationTime:
					return RuntimeInfo.EvaluationTime;
				default:
					throw new ArgumentException($"Invalid property value: {property}", nameof(property));
			}
		}
	}

	[ContentPropertyHandler("{1E30FB46-1CB7-4FA6-8B11-5D017CF4E944}")]
	public class EventFrameAttributePropertyHandler : ContentHandler<AttributeProperties>
	{
		/// <summary>
		/// contentName selects the event frame attribute. Every case fetches it again from the
		/// provider, so reading several properties of the same attribute makes separate calls.
		/// </summary>
		public override object GetResult(AttributeProperties property, string contentName)
		{
			switch (property)
			{
				case AttributeProperties.Name:
					var attribute = Provider.GetEventFrameAttribute(contentName);
					return attribute.Name;
				case AttributeProperties.ID:
					attribute = Provider.GetEventFrameAttribute(contentName);
					return attribute.Id;
				case AttributeProperties.Description:
					attribute = Provider.GetEventFrameAttribute(contentName);
					return attribute.Description;
				case AttributeProperties.ValueAtEvaluationTime:
					var value = Provider.GetEventFrameAttributeValue(contentName);
					// The value is wrapped together with its DisplayDigits so the digit count
					// travels with it. The timestamp and quality flags are left out here and are
					// served by their own cases.
					return new ContextualizedValue { Value = value.Value, DisplayDigits = value.DisplayDigits };
				case AttributeProperties.ValueAtStartTime:
					var valueAtStart = Provider.GetEventFrameAttributeValueAtStartTime(contentName);
					return new ContextualizedValue { Value = valueAtStart.Value, DisplayDigits = valueAtStart.DisplayDigits };
				case AttributeProperties.TimeStampAtEvaluationTime:
					var valueDetails = Provider.GetEventFrameAttributeValue(contentName);
					return valueDetails.Timestamp;
				case AttributeProperties.TimeStampAtStartTime:
					// The start-time timestamp is the event frame's StartTime, not the timestamp
					// of the value read at start time.
					return Provider.GetEventFrame().StartTime;
				case AttributeProperties.UOM:
					var attr = Provider.GetEventFrameAttribute(contentName);
					return attr.UomAbbrevation;
				case AttributeProperties.IsQuestionableValueAtEvaluationTime:
					var valDetail = Provider.GetEventFrameAttributeValue(contentName);
					return valDetail.IsQuestionable;
				case AttributeProperties.IsQuestionableValueAtStartTime:
					var valDetailsQstAtStart = Provider.GetEventFrameAttributeValueAtStartTime(contentName);
					return valDetailsQstAtStart.IsQuestionable;
				case AttributeProperties.IsBadValueAtEvaluationTime:
					var valDetailBad = Provider.GetEventFrameAttributeValue(contentName);
					return valDetailBad.IsBad;
				case AttributeProperties.IsBadValueAtStartTime:
					var valDetailsBad = Provider.GetEventFrameAttributeValueAtStartTime(contentName);
					return valDetailsBad.IsBad;
				case AttributeProperties.Path:
					var attributeContent = Provider.GetEventFrameAttribute(contentName);
					return attributeContent.Path;
				case AttributeProperties.File:
				// File and EmbeddedImage both return the whole file object from the provider,
				// unchanged.
				case AttributeProperties.EmbeddedImage:
					return Provider.GetEventFrameAttributeFile(contentName);
				case AttributeProperties.FileName:
					return Provider.GetEventFrameAttributeFile(contentName).FileName;
				case AttributeProperties.FileAuthor:
					return Provider.GetEventFrameAttributeFile(contentName).FileAuthor;
				case AttributeProperties.DisplayName:
					// DisplayName returns the attribute's Name, the same value as the Name case.
					var at = Provider.GetEventFrameAttribute(contentName);
					return at.Name;
				case AttributeProperties.URL:
					var val = Provider.GetEventFrameAttributeValue(contentName);
					// URL returns the string form of the value as plain text rather than a
					// ContentLink.
					return val.Value.ToString();
				case AttributeProperties.Hyperlink:
					var contentValue = Provider.GetEventFrameAttributeValue(contentName);
					// The null-conditional ToString turns a null value into null, so both null and
					// empty values fall through to the error text. Any other text becomes the
					// link, labelled with the attribute name.
					var attrValue = contentValue.Value?.ToString();
					if (string.IsNullOrEmpty(attrValue))
					{
						return LocalizedResources.N_ErrorInsertingContent;
					}
					var att = Provider.GetEventFrameAttribute(contentName);
					return new ContentLink { Link = attrValue, DisplayName = att.Name };
				default:
					throw new ArgumentException($"Invalid property value: {property}", nameof(property));
			}
		}
	}

	[ContentPropertyHandler("{02BB2A93-34EC-4CFC-9624-C1FE5CAF4287}")]
	public class TargetElementAttributePropertyHandler : ContentHandler<AttributeProperties>
	{
		/// <summary>
		/// Has the same cases as the event frame attribute handler but reads the target element's
		/// attributes, and adds FullPath.
		/// </summary>
		public override object GetResult(AttributeProperties property, string contentName)
		{
			switch (property)
			{
				case AttributeProperties.Name:
					var attribute = Provider.GetTargetElementAttribute(contentName);
					return attribute.Name;
				case AttributeProperties.ID:
					attribute = Provider.GetTargetElementAttribute(contentName);
					return attribute.Id;
				case AttributeProperties.Description:
					attribute = Provider.GetTargetElementAttribute(contentName);
					return attribute.Description;
				case AttributeProperties.ValueAtEvaluationTime:
					var value = Provider.GetTargetElementAttributeValue(contentName);
					return new ContextualizedValue { DisplayDigits = value.DisplayDigits, Value = value.Value };
				case AttributeProperties.ValueAtStartTime:
					var valueAtStart = Provider.GetTargetElementAttributeValueAtStartTime(contentName);
					return new ContextualizedValue { DisplayDigits = valueAtStart.DisplayDigits, Value = valueAtStart.Value };
				case AttributeProperties.TimeStampAtEvaluationTime:
					var valueDetails = Provider.GetTargetElementAttributeValue(contentName);
					return valueDetails.Timestamp;
				case AttributeProperties.TimeStampAtStartTime:
					// As with event frame attributes, the start-time timestamp comes from the
					// event frame, not from this attribute's value.
					return Provider.GetEventFrame().StartTime;
				case AttributeProperties.UOM:
					var attr = Provider.GetTargetElementAttribute(contentName);
					return attr.UomAbbrevation;
				case AttributeProperties.IsQuestionableValueAtEvaluationTime:
					var valDetail = Provider.GetTargetElementAttributeValue(contentName);
					return valDetail.IsQuestionable;
				case AttributeProperties.IsQuestionableValueAtStartTime:
					var valDetailsQstAtStart = Provider.GetTargetElementAttributeValueAtStartTime(contentName);
					return valDetailsQstAtStart.IsQuestionable;
				case AttributeProperties.IsBadValueAtEvaluationTime:
					var valDetailBad = Provider.GetTargetElementAttributeValue(contentName);
					return valDetailBad.IsBad;
				case AttributeProperties.IsBadValueAtStartTime:
					var valDetailsBad = Provider.GetTargetElementAttributeValueAtStartTime(contentName);
					return valDetailsBad.IsBad;
				case AttributeProperties.Path:
					var attributeContent = Provider.GetTargetElementAttribute(contentName);
					return attributeContent.Path;
				case AttributeProperties.FullPath:
					attributeContent = Provider.GetTargetElementAttribute(contentName);
					// FullPath exists only here. The event frame attribute handler has no such
					// case and throws ArgumentException for it.
					return attributeContent.FullPath;
				case AttributeProperties.File:
				case AttributeProperties.EmbeddedImage:
					return Provider.GetTargetElementAttributeFile(contentName);
				case AttributeProperties.FileName:
					return Provider.GetTargetElementAttributeFile(contentName).FileName;
				case AttributeProperties.FileAuthor:
					return Provider.GetTargetElementAttributeFile(contentName).FileAuthor;
				case AttributeProperties.DisplayName:
					var at = Provider.GetTargetElementAttribute(contentName);
					return at.Name;
				case AttributeProperties.URL:
					var val = Provider.GetTargetElementAttributeValue(contentName);
					return val.Value.ToString();
				case AttributeProperties.Hyperlink:
					var contentValue = Provider.GetTargetElementAttributeValue(contentName);
					// Applies the same null-or-empty test as for event frame attributes before a
					// ContentLink is built.
					var attrValue = contentValue.Value?.ToString();
					if (string.IsNullOrEmpty(attrValue))
					{
						return LocalizedResources.N_ErrorInsertingContent;
					}
					var att = Provider.GetTargetElementAttribute(contentName);
					return new ContentLink { Link = attrValue, DisplayName = att.Name };
				default:
					throw new ArgumentException($"Invalid property value: {property}", nameof(property));
			}
		}
	}
}
