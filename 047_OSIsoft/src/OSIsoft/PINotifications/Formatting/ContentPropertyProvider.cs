/*
 * Holds one content handler per kind of notification content, each turning an enum property into a
 * value for a message template. ContentResolver sets Provider, ConfigStore and RuntimeInfo on a
 * fresh handler instance before it calls GetResult, so every case here can read them. Most cases
 * ask Provider for the object and return one of its fields. Attribute handlers use contentName as
 * the attribute path. Link cases return a ContentLink, or the localized error string when there is
 * nothing to link to. Any enum value without a case throws ArgumentException naming "property".
 */
using System;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AN;
using OSIsoft.AN.Notification.Content;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    ///     Resolves the properties of the event frame that triggered the notification.
    /// </summary>
    /// <remarks>
    ///     Each handler in this file is registered by the GUID given in its ContentPropertyHandler attribute
    ///     and evaluates the properties of one kind of content.
    /// </remarks>
    [ContentPropertyHandler("{9CFCDE7E-9975-4ACA-A6BA-47DC17119902}")]
    class EventFramePropertyHandler : ContentHandler<EventFrameProperties> {
        /// <summary>
        ///     Returns the value of the requested event frame property.
        /// </summary>
        /// <param name="property">The EventFrameProperties property associated with the item in the dictionary definition</param>
        /// <param name="contentName">The content name; unused by this handler.</param>
        /// <returns>The value of the requested property.</returns>
        public override object GetResult(EventFrameProperties property, string contentName) {
            // Description and Path pass a one-element array naming the field they read, while the
            // other frame fields call GetEventFrame with no arguments; a new case reading such a
            // field should follow the same pattern.
            switch (property) {
                case EventFrameProperties.Name:
                    // Each case calls the provider again rather than sharing one fetched frame;
                    // the result is then cached per evaluation key by ContentResolver, so a given
                    // property is read once per resolver.
                    return Provider.GetEventFrame().Name;
                case EventFrameProperties.ID:
                    return Provider.GetEventFrame().Id;
                case EventFrameProperties.StartTime:
                    return Provider.GetEventFrame().StartTime;
                case EventFrameProperties.EndTime:
                    return Provider.GetEventFrame().EndTime;
                case EventFrameProperties.Description:
                    return Provider.GetEventFrame(new[] {"Description"}).Description;
                case EventFrameProperties.Path:
                    return Provider.GetEventFrame(new[] {"Path"}).Path;
                case EventFrameProperties.Severity:
                    return Provider.GetEventFrame().Severity;
                case EventFrameProperties.TriggerName:
                    // The trigger name and expression are not fields of the frame but attribute
                    // values found by their analysis trait; the raw Value is returned, not a
                    // ContextualizedValue.
                    return Provider.GetEventFrameAttributeValueByTrait(AFAttributeTrait.AnalysisStartTriggerName).Value;
                case EventFrameProperties.TriggerExpression:
                    return Provider.GetEventFrameAttributeValueByTrait(AFAttributeTrait.AnalysisStartTriggerExpression).Value;
                default:
                    // Reached for an enum value with no case here, such as an integer cast to
                    // EventFrameProperties outside its defined members.
                    throw new ArgumentException(string.Format("Invalid property value: {0}", property),
                        "property");
            }
        }
    }

    /// <summary>
    ///     Build a link that will direct the user to the event details page in Coresight
    ///     for the appropriate event frame.
    /// </summary>
    [ContentPropertyHandler("{A2B13347-444A-44C1-9792-0E0EB56F336F}")]
    class EventDetailsLinkHandler : ContentHandler<EventFrameProperties> {
        /// <summary>
        ///     Invokes the underlying function for a link to Coresight event details
        /// </summary>
        /// <param name="property">Unused for this content handler, since it uses the event frame context.</param>
        /// <param name="contentName">Unused for this content handler, since it uses the event frame context.</param>
        /// <returns>On success, returns a formatted string pointing to the Event Details in Coresight</returns>
        public override object GetResult(EventFrameProperties property, string contentName) {
            // With the global placeholder provider there is no real event frame or server, so a
            // link whose target and text are both the localized hyperlink label is returned before
            // any provider or config store call is made.
            if (Provider is GlobalDummyContentObjectProvider) {
                var globalLink = new ContentLink {
                    Link        = LocalizedResources.N_EventDetailsHyperlink,
                    DisplayName = LocalizedResources.N_EventDetailsHyperlink
                };
                    
                return globalLink;
            }

            // The frame is read before the server URL is checked, so the provider is still queried
            // when the URL turns out to be missing.
            var eventFrame         = Provider.GetEventFrame();
            var coresightServerURL = ConfigStore.GetCoresightServerURL();

            if (string.IsNullOrEmpty(coresightServerURL)) {
                // Returns a plain string instead of a ContentLink, so callers of this handler can
                // receive either type.
                return LocalizedResources.N_ErrorInsertingContent;
            }

            var link = string.Format("{0}/#/EventDetails?server={1}&eventid={2}",
                                     coresightServerURL,
                                     Uri.EscapeDataString(Provider.GetSystem().Name),
                                     Uri.EscapeDataString(eventFrame.Id.ToString())
                                    );

            // The same localized label serves as the link text in both the placeholder and the
            // real branch.
            var coresightDisplayName = LocalizedResources.N_EventDetailsHyperlink;

            var hyperLink = new ContentLink {
                Link        = link,
                DisplayName = coresightDisplayName
            };

            return hyperLink;
        }
    }

    /// <summary>
    /// Reads the notification's target element; Description, Path and FullPath pass the field name
    /// to GetTarget, while Name and ID use the call without arguments.
    /// </summary>
    [ContentPropertyHandler("{67fad554-031e-4e5f-9798-7ebccb4e909e}")]
    class TargetPropertyHandler : ContentHandler<ElementProperties> {
        /// <summary>
        ///     Returns the value of the requested target element property.
        /// </summary>
        /// <param name="property">The ElementProperties property associated with the item in the dictionary definition</param>
        /// <param name="contentName">The content name; unused by this handler.</param>
        /// <returns>The value of the requested property.</returns>
        public override object GetResult(ElementProperties property, string contentName) {
            switch (property) {
                case ElementProperties.Name:
                    // As in the event frame handler, each case makes its own provider call.
                    return Provider.GetTarget().Name;
                case ElementProperties.ID:
                    return Provider.GetTarget().Id;
                case ElementProperties.Description:
                    return Provider.GetTarget(new[] {"Description"}).Description;
                case ElementProperties.Path:
                    return Provider.GetTarget(new[] {"Path"}).Path;
                case ElementProperties.FullPath:
                    return Provider.GetTarget(new[] {"FullPath"}).FullPath;
                default:
                    // Unlike AttributeProperties, ElementProperties members without a case here
                    // are rejected.
                    throw new ArgumentException(string.Format("Invalid property value: {0}", property), "property");
            }
        }
    }

    /// <summary>
    /// Reads the system object; unlike the frame and target handlers it fetches its object once,
    /// before choosing a case.
    /// </summary>
    [ContentPropertyHandler("{888F1705-C21E-49cb-8941-89ECC83EF8C1}")]
    class SystemPropertyHandler : ContentHandler<ObjectProperties> {
        /// <summary>
        ///     Returns the value of the requested system property.
        /// </summary>
        /// <param name="property">The ObjectProperties property associated with the item in the dictionary definition</param>
        /// <param name="contentName">The content name; unused by this handler.</param>
        /// <returns>The value of the requested property.</returns>
        public override object GetResult(ObjectProperties property, string contentName) {
            // Because the fetch precedes the switch, even an invalid property triggers a GetSystem
            // call before the exception is thrown.
            var system = Provider.GetSystem();

            switch (property) {
                case ObjectProperties.Name:
                    return system.Name;
                case ObjectProperties.ID:
                    return system.Id;
                case ObjectProperties.Description:
                    return system.Description;
                default:
                    throw new ArgumentException(string.Format("Invalid property value: {0}", property), "property");
            }
        }
    }

    /// <summary>
    /// Reads the database object, following the same fetch-once-then-switch pattern as
    /// SystemPropertyHandler.
    /// </summary>
    [ContentPropertyHandler("{A5407735-C1DA-4659-8B46-0C82A2450D30}")]
    class DatabasePropertyHandler : ContentHandler<ObjectProperties> {
        /// <summary>
        ///     Returns the value of the requested database property.
        /// </summary>
        /// <param name="property">The ObjectProperties property associated with the item in the dictionary definition</param>
        /// <param name="contentName">The content name; unused by this handler.</param>
        /// <returns>The value of the requested property.</returns>
        public override object GetResult(ObjectProperties property, string contentName) {
            // Fetched before the switch, so an invalid property still costs one GetDatabase call.
            var db = Provider.GetDatabase();
            switch (property) {
                case ObjectProperties.Name:
                    return db.Name;
                case ObjectProperties.ID:
                    return db.Id;
                case ObjectProperties.Description:
                    return db.Description;
                default:
                    throw new ArgumentException(string.Format("Invalid property value: {0}", property), "property");
            }
        }
    }

    /// <summary>
    /// Reports whether the message being built closes the notification, and supplies the configured
    /// closing text for that case.
    /// </summary>
    [ContentPropertyHandler("{15628018-3792-4aad-b13f-ad324c406a84}")]
    class TriggeringConditionHandler : ContentHandler<TriggerConditionProperties> {
        /// <summary>
        ///     Returns the value of the requested triggering condition property.
        /// </summary>
        /// <param name="property">The TriggerConditionProperties property associated with the item in the dictionary definition</param>
        /// <param name="contentName">The content name; unused by this handler.</param>
        /// <returns>The value of the requested property.</returns>
        public override object GetResult(TriggerConditionProperties property, string contentName) {
            // Read once so both cases agree on the same value.
            bool isCloseMessage = RuntimeInfo.IsCloseMessage;
            switch (property) {
                case TriggerConditionProperties.IsNotificationClosed:
                    return isCloseMessage;
                case TriggerConditionProperties.NotificationClosedMessage:
                    // The content configuration is only read for a close message; any other
                    // message gets an empty string, so the template renders nothing there.
                    return isCloseMessage ? ConfigStore.GetContentConfiguration().ClosedMessage : string.Empty;
                default:
                    throw new ArgumentException(string.Format("Invalid property value: {0}", property), "property");
            }
        }
    }

    /// <summary>
    /// Reads the notification rule; EscalationLevel and EvaluationTime come from RuntimeInfo for
    /// the current run, not from the rule object.
    /// </summary>
    [ContentPropertyHandler("{418DF2DB-58ED-4c27-97DE-0A909BD8B2FE}")]
    class NotificationPropertyHandler : ContentHandler<NotificationProperties> {
        /// <summary>
        ///     Returns the value of the requested notification rule property.
        /// </summary>
        /// <param name="property">The NotificationProperties property associated with the item in the dictionary definition</param>
        /// <param name="contentName">The content name; unused by this handler.</param>
        /// <returns>The value of the requested property.</returns>
        public override object GetResult(NotificationProperties property, string contentName) {
            switch (property) {
                case NotificationProperties.Name:
                    // Name, ID and IsFromTemplate use the call without arguments, while
                    // Description and Path pass the field name.
                    return Provider.GetNotificationRule().Name;
                case NotificationProperties.ID:
                    return Provider.GetNotificationRule().Id;
                case NotificationProperties.Description:
                    return Provider.GetNotificationRule(new[] {"Description"}).Description;
                case NotificationProperties.Path:
                    return Provider.GetNotificationRule(new[] {"Path"}).Path;
                case NotificationProperties.EscalationLevel:
                    // The escalation level belongs to this send, so it is taken from RuntimeInfo
                    // rather than the rule.
                    return RuntimeInfo.EscalationLevel;
                case NotificationProperties.IsFromTemplate:
                    return Provider.GetNotificationRule().IsFromTemplate;
                case NotificationProperties.EvaluationTime:
                    // Also run-specific, taken from RuntimeInfo like the escalation level.
                    return RuntimeInfo.EvaluationTime;
                default:
                    throw new ArgumentException(string.Format("Invalid property value: {0}", property), "property");
            }
        }
    }

    /// <summary>
    /// Resolves an event frame attribute whose path is contentName, reading its definition, its
    /// value at evaluation time or its value at the frame's start time depending on the property.
    /// </summary>
    [ContentPropertyHandler("{1E30FB46-1CB7-4FA6-8B11-5D017CF4E944}")]
    class EventFrameAttributePropertyHandler : ContentHandler<AttributeProperties> {
        /// <summary>
        ///     Returns the value of the requested event frame attribute property.
        /// </summary>
        /// <param name="property">The AttributeProperties property associated with the item in the dictionary definition</param>
        /// <param name="contentName">The Path that was mapped to AttributeProperties</param>
        /// <returns>The value of the requested property.</returns>
        public override object GetResult(AttributeProperties property, string contentName) {
            switch (property) {
                case AttributeProperties.Name:
                    // Name, ID, Description, UOM, Path and DisplayName read the attribute
                    // definition; value, quality and timestamp cases read one of the two value
                    // calls instead.
                    var tmpEventAttrType = Provider.GetEventFrameAttribute(contentName);
                    return tmpEventAttrType.Name;
                case AttributeProperties.ID:
                    var tmpEventAttrId = Provider.GetEventFrameAttribute(contentName);
                    return tmpEventAttrId.Id;
                case AttributeProperties.Description:
                    var tmpEventDesp = Provider.GetEventFrameAttribute(contentName);
                    return tmpEventDesp.Description;
                case AttributeProperties.ValueAtEvaluationTime:
                    var tmpEventValueAtEvalTime = Provider.GetEventFrameAttributeValue(contentName);
                    // DisplayDigits travels with the value so the number can be rounded when
                    // formatted; with 3.14159 and DisplayDigits 2, for example, two decimal places
                    // are kept.
                    return new ContextualizedValue {
                        Value         = tmpEventValueAtEvalTime.Value,
                        DisplayDigits = tmpEventValueAtEvalTime.DisplayDigits
                    };
                case AttributeProperties.ValueAtStartTime:
                    // Start-time cases use the value read at the frame's start time, not at
                    // evaluation time.
                    var tmpEventValueAtStartTime = Provider.GetEventFrameAttributeValueAtStartTime(contentName);
                    return new ContextualizedValue {
                        Value         = tmpEventValueAtStartTime.Value,
                        DisplayDigits = tmpEventValueAtStartTime.DisplayDigits
                    };
                case AttributeProperties.TimeStampAtEvaluationTime:
                    var tmpEventTimestampAtEvalTime = Provider.GetEventFrameAttributeValue(contentName);
                    // This is the timestamp carried by the value fetched for evaluation time,
                    // which may differ from the evaluation time itself.
                    return tmpEventTimestampAtEvalTime.Timestamp;
                case AttributeProperties.TimeStampAtStartTime:
                    // Ignores contentName and returns the frame's StartTime rather than a
                    // timestamp from the start-time value.
                    return Provider.GetEventFrame().StartTime;
                case AttributeProperties.UOM:
                    var tmpEventUOM = Provider.GetEventFrameAttribute(contentName);
                    // UomAbbrevation is the property name as declared on ContentAttribute.
                    return tmpEventUOM.UomAbbrevation;
                case AttributeProperties.IsQuestionableValueAtEvaluationTime:
                    var tmpEventIsQuestionableAtEvalTime = Provider.GetEventFrameAttributeValue(contentName);
                    return tmpEventIsQuestionableAtEvalTime.IsQuestionable;
                case AttributeProperties.IsQuestionableValueAtStartTime:
                    var tmpEventIsQuestionableAtStartTime = Provider.GetEventFrameAttributeValueAtStartTime(contentName);
                    return tmpEventIsQuestionableAtStartTime.IsQuestionable;
                case AttributeProperties.IsBadValueAtEvaluationTime:
                    var tmpEventIsBadAtEvalTime = Provider.GetEventFrameAttributeValue(contentName);
                    return tmpEventIsBadAtEvalTime.IsBad;
                case AttributeProperties.IsBadValueAtStartTime:
                    var tmpEventIsBadAtStartTime = Provider.GetEventFrameAttributeValueAtStartTime(contentName);
                    return tmpEventIsBadAtStartTime.IsBad;
                case AttributeProperties.Path:
                    var tmpEventPath = Provider.GetEventFrameAttribute(contentName);
                    return tmpEventPath.Path;
                case AttributeProperties.File:
                    // File and EmbeddedImage both return the whole ContentFile, so the caller
                    // decides how to render it; FileName and FileAuthor return single fields.
                    return Provider.GetEventFrameAttributeFile(contentName);
                case AttributeProperties.FileName:
                    return Provider.GetEventFrameAttributeFile(contentName).FileName;
                case AttributeProperties.FileAuthor:
                    return Provider.GetEventFrameAttributeFile(contentName).FileAuthor;
                case AttributeProperties.EmbeddedImage:
                    return Provider.GetEventFrameAttributeFile(contentName);
                case AttributeProperties.DisplayName:
                    var tmpAttrDisplayName = Provider.GetEventFrameAttribute(contentName);
                    // Returns the attribute's Name, the same value as the Name case.
                    return tmpAttrDisplayName.Name;
                case AttributeProperties.URL:
                    var tmpAttrURL = Provider.GetEventFrameAttributeValue(contentName);
                    // Returns the value's string form directly, with no ContentLink wrapper and no
                    // empty check.
                    return tmpAttrURL.Value.ToString();
                case AttributeProperties.Hyperlink:
                    var tmpEventAttrValue = Provider.GetEventFrameAttributeValue(contentName);
                    // The null-conditional makes a null value produce a null URL, which the next
                    // check treats like an empty one.
                    string URL            = tmpEventAttrValue.Value?.ToString();

                    if (string.IsNullOrEmpty(URL)) {
                        // Returns the localized error text instead of a link whose target would be
                        // empty.
                        return LocalizedResources.N_ErrorInsertingContent;
                    }

                    // The attribute definition is looked up only after the URL passes the check,
                    // to supply the link text.
                    var tmpEventAttrDisplayName = Provider.GetEventFrameAttribute(contentName);
                    var hyperLink = new ContentLink {
                        Link        = URL,
                        DisplayName = tmpEventAttrDisplayName.Name
                    };

                    return hyperLink;
                default:
                    throw new ArgumentException(string.Format("Invalid property value: {0}", property), "property");
            }
        }
    }

    /// <summary>
    /// Follows the same case layout as EventFrameAttributePropertyHandler, but the attribute
    /// belongs to the target element; it adds FullPath and has no trigger cases.
    /// </summary>
    [ContentPropertyHandler("{02BB2A93-34EC-4CFC-9624-C1FE5CAF4287}")]
    class TargetElementAttributePropertyHandler : ContentHandler<AttributeProperties> {
        /// <summary>
        ///     Returns the value of the requested target element attribute property.
        /// </summary>
        /// <param name="property">The AttributeProperties property associated with the item in the dictionary definition</param>
        /// <param name="contentName">The attribute Path that was mapped to AttributeProperties</param>
        /// <returns>The value of the requested property.</returns>
        public override object GetResult(AttributeProperties property, string contentName) {
            switch (property) {
                case AttributeProperties.Name:
                    // Definition cases read GetTargetElementAttribute; value, quality and
                    // timestamp cases read the evaluation-time or start-time value.
                    var targetElementAttrType = Provider.GetTargetElementAttribute(contentName);
                    return targetElementAttrType.Name;
                case AttributeProperties.ID:
                    var targetElementAttrId = Provider.GetTargetElementAttribute(contentName);
                    return targetElementAttrId.Id;
                case AttributeProperties.Description:
                    var targetElementDesp = Provider.GetTargetElementAttribute(contentName);
                    return targetElementDesp.Description;
                case AttributeProperties.ValueAtEvaluationTime:
                    var targetElementValueAtEvalTime = Provider.GetTargetElementAttributeValue(contentName);
                    // DisplayDigits is carried with the value for rounding, exactly as in the
                    // event frame attribute handler.
                    return new ContextualizedValue {
                        DisplayDigits = targetElementValueAtEvalTime.DisplayDigits,
                        Value         = targetElementValueAtEvalTime.Value
                    };
                case AttributeProperties.ValueAtStartTime:
                    var targetElementValueAtStartTime = Provider.GetTargetElementAttributeValueAtStartTime(contentName);
                    return new ContextualizedValue {
                        DisplayDigits = targetElementValueAtStartTime.DisplayDigits,
                        Value         = targetElementValueAtStartTime.Value
                    };
                case AttributeProperties.TimeStampAtEvaluationTime:
                    var targetElementTimestampAtEvalTime = Provider.GetTargetElementAttributeValue(contentName);
                    return targetElementTimestampAtEvalTime.Timestamp;
                case AttributeProperties.TimeStampAtStartTime:
                    // Start-time timestamps still come from the event frame, since the frame's
                    // start is the moment the start-time values refer to.
                    return Provider.GetEventFrame().StartTime;
                case AttributeProperties.UOM:
                    var targetElementUOM = Provider.GetTargetElementAttribute(contentName);
                    return targetElementUOM.UomAbbrevation;
                case AttributeProperties.IsQuestionableValueAtEvaluationTime:
                    var targetElementIsQuestionableAtEvalTime = Provider.GetTargetElementAttributeValue(contentName);
                    return targetElementIsQuestionableAtEvalTime.IsQuestionable;
                case AttributeProperties.IsQuestionableValueAtStartTime:
                    var targetElementIsQuestionableAtStartTime = Provider.GetTargetElementAttributeValueAtStartTime(contentName);
                    return targetElementIsQuestionableAtStartTime.IsQuestionable;
                case AttributeProperties.IsBadValueAtEvaluationTime:
                    var targetElementIsBadAtEvalTime = Provider.GetTargetElementAttributeValue(contentName);
                    return targetElementIsBadAtEvalTime.IsBad;
                case AttributeProperties.IsBadValueAtStartTime:
                    var targetElementIsBadAtStartTime = Provider.GetTargetElementAttributeValueAtStartTime(contentName);
                    return targetElementIsBadAtStartTime.IsBad;
                case AttributeProperties.Path:
                    var targetElementPath = Provider.GetTargetElementAttribute(contentName);
                    return targetElementPath.Path;
                case AttributeProperties.FullPath:
                    var targetElementFullPath = Provider.GetTargetElementAttribute(contentName);
                    // FullPath is offered here but has no case in the event frame attribute
                    // handler, where it falls to the ArgumentException.
                    return targetElementFullPath.FullPath;
                case AttributeProperties.File:
                    return Provider.GetTargetElementAttributeFile(contentName);
                case AttributeProperties.FileName:
                    return Provider.GetTargetElementAttributeFile(contentName).FileName;
                case AttributeProperties.FileAuthor:
                    return Provider.GetTargetElementAttributeFile(contentName).FileAuthor;
                case AttributeProperties.EmbeddedImage:
                    return Provider.GetTargetElementAttributeFile(contentName);
                case AttributeProperties.DisplayName:
                    var tmpAttrDisplayName = Provider.GetTargetElementAttribute(contentName);
                    return tmpAttrDisplayName.Name;
                case AttributeProperties.URL:
                    var tmpAttrURL = Provider.GetTargetElementAttributeValue(contentName);
                    // The string form of the value at evaluation time, returned without a link
                    // wrapper.
                    return tmpAttrURL.Value.ToString();
                case AttributeProperties.Hyperlink:
                    var tmpAttrValue = Provider.GetTargetElementAttributeValue(contentName);
                    // A null value becomes a null URL through the null-conditional, handled by the
                    // check below.
                    string URL       = tmpAttrValue.Value?.ToString();

                    if (string.IsNullOrEmpty(URL)) {
                        // An empty or null value yields the localized error text, not a
                        // ContentLink.
                        return LocalizedResources.N_ErrorInsertingContent;
                    }

                    // Only fetched once the URL is known to be non-empty; its Name becomes the
                    // link text.
                    var tmpAttrDisplayName2 = Provider.GetTargetElementAttribute(contentName);
                    var hyperLink = new ContentLink {
                        Link        = URL,
                        DisplayName = tmpAttrDisplayName2.Name
                    };

                    return hyperLink;
                default:
                    throw new ArgumentException(string.Format("Invalid property value: {0}", property), "property");
            }
        }
    }
}
