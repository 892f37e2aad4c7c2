/*
 * Exposes the objects a notification formatter can read (PI system, AF database, notification
 * rule, event frame and target element) as Content* data objects, and resolves attribute paths to
 * metadata, values and files. Three private adapters each wrap an AFObject that may be a concrete
 * instance or its template. Each adapter classifies its object once at construction and then
 * answers every property through a switch on that classification, throwing
 * ContentObjectNotFoundException when the classification is Invalid. One constructor takes a live
 * rule, event frame and element. The other derives the event frame and target from a rule or rule
 * template, so content can be produced without a real event. Attribute values go from an adapter's
 * path lookup through the settable AttributeValueProvider, and GetContentValue or GetContentFile
 * then turns them into output objects.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Time;
using System;
using System.Linq;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Implements IContentObjectProvider over AF SDK objects. The three adapter fields are assigned
    /// only in the constructors, so every Get method reflects the objects supplied there. A missing
    /// or unsuitable object does not fail construction; it surfaces as
    /// ContentObjectNotFoundException only when a member that needs it is called.
    /// </summary>
    public class ContentObjectProvider : IContentObjectProvider
    {
        /// <summary>
        /// The PI system that contains the objects to be formatted.
        /// </summary>
        private PISystem _system;
        /// <summary>
        /// The PI AF database that contains the objects to be formatted.
        /// </summary>
        private AFDatabase _database;

        /// <summary>
        /// Lets callers read Id, Name, Description, IsFromTemplate and path in the same way for an
        /// AFNotificationRule and an AFNotificationRuleTemplate. Any other object, including null,
        /// is classified Invalid, and every public member then throws
        /// ContentObjectNotFoundException("NotificationRule").
        /// </summary>
        private class NotificationRuleOrTemplate
        {
            private enum NotificationRuleContextType
            { 
                Invalid,
                Instance
                    , Template
            }

            public NotificationRuleOrTemplate(AFObject  rawObject)
            {
                this._rawObject = rawObject;
                // The classification must happen before any property is read, because every member
                // switches on _type rather than re-testing the casts.
                this.InitializeType();
            }

            private void InitializeType()
            {
                // The rule is tested before the template. When the raw object is null, both
                // as-casts yield null, so a null rule falls through to Invalid.
                if (this.RawObjectAsRule != null )
                {
                    this._type = NotificationRuleContextType.Instance;
                }
                else if (this.RawObjectAsTemplate != null)
                {
                    this._type = NotificationRuleContextType.Template;
                }
                else
                {
                    this._type = NotificationRuleContextType.Invalid;
                }
            }

            /// <summary>
            /// Unique identifier of the Notification Rule or Template represented by this instance.
            /// </summary>
            public Guid Id
            {
                get
                {
                    // Both valid kinds expose ID through their common AFObject base, so no cast is
                    // needed; only the Invalid case is rejected.
                    if (this._type == NotificationRuleContextType.Instance || this._type == NotificationRuleContextType.Template)
                    {
                        return this._rawObject.ID;
                    }
                
                    throw new ContentObjectNotFoundException("NotificationRule");
                }
            }

            /// <summary>
            /// The name of the Notification Rule or Template represented by this instance.
            /// </summary>
            public string Name
            {
                get
                {
                    switch (this._type)
                    {
                        case NotificationRuleContextType.Instance:
                            return this.RawObjectAsRule.Name;
                        case NotificationRuleContextType.Template:
                            return this.RawObjectAsTemplate.Name;
                     
                        default:
                            throw new ContentObjectNotFoundException("NotificationRule");
                    }
                }
            }

            /// <summary>
            /// The description of the Notification Rule or Template represented by this instance.
            /// </summary>
            public string Description
            {
                get
                {
                    switch (this._type)
                    {
                        case NotificationRuleContextType.Instance:
                            return this.RawObjectAsRule.Description;
                        case NotificationRuleContextType.Template:
                            return this.RawObjectAsTemplate.Description;
                        default:
                            throw new ContentObjectNotFoundException("NotificationRule");
                    }
                }
            }

            /// <summary>
            /// If The Notification Rule represent is made from Template, returns true.
            /// </summary>
            public bool IsFromTemplate
            {
                get
                {
                    switch (this._type)
                    {
                        case NotificationRuleContextType.Instance:
                            // An instance reports whether it was built from a template. A template
                            // is itself the template side, so it answers true without looking at
                            // the object.
                            return this.RawObjectAsRule.HasTemplate;
                        case NotificationRuleContextType.Template:
                            return true;
                        default:
                            throw new ContentObjectNotFoundException("NotificationRule");
                    }
                }
            }

            public string GetPath(AFObject relativeFrom)
            {
                switch (this._type)
                {
                    case NotificationRuleContextType.Instance:
                        // Both valid branches make the same AFObject.GetPath call. The switch only
                        // serves to reject Invalid with the usual exception.
                        return this._rawObject.GetPath(relativeFrom);
                    case NotificationRuleContextType.Template:
                        return this._rawObject.GetPath(relativeFrom);
                    default:
                        throw new ContentObjectNotFoundException("NotificationRule");
                }
            }

            private AFNotificationRule RawObjectAsRule
            {
                get
                {
                    // The as-cast yields null instead of throwing when the object is a template or
                    // something else, and InitializeType relies on this to classify without
                    // exceptions.
                    return this._rawObject as OSIsoft.AF.Notification.AFNotificationRule;
                }
            }

            private AFNotificationRuleTemplate RawObjectAsTemplate
            {
                get
                {
                    // The result is non-null only for a notification rule template, which makes
                    // this the second test in InitializeType.
                    return this._rawObject as OSIsoft.AF.Notification.AFNotificationRuleTemplate;
                }
            }

            /// <summary>
            /// The AF object that represent the instance or template of Notification Rule.
            /// </summary>
            private readonly AFObject _rawObject;
            /// <summary>
            /// The type of Notification Rule represented by this instance.
            /// </summary>
            private NotificationRuleContextType _type;
        }

        /// <summary>
        /// Wraps the event frame side of the content in one of three forms: a real AFEventFrame; an
        /// AFElementTemplate whose InstanceType is AFEventFrame; or, when neither is given but a
        /// database is, a placeholder AFEventFrame built in that database. Without a database and
        /// without a usable object, the wrapper is Invalid and its members throw
        /// ContentObjectNotFoundException("Event Frame").
        /// </summary>
        private class EventFrameOrTemplate
        {
            private enum EventFrameContextType
            { 
                Invalid,
                Instance,
                Template,
                Temporary
            }

            /// <summary>
            /// The database is only used for the placeholder. The first ContentObjectProvider
            /// constructor omits it, so a null event frame there is Invalid. The second constructor
            /// passes it, so an object that is neither an event frame nor an event frame template
            /// becomes Temporary.
            /// </summary>
            public EventFrameOrTemplate(AFObject rawObject, AFDatabase database = null )
            {
                this._rawObject = rawObject;
                this._database = database;
                // InitializeType may read TemporaryEventFrame, so _database must already be
                // assigned when it runs.
                this.InitializeType();
            }

            public Guid ID
            {
                get
                {
                    switch (_type)
                    {
                        case EventFrameContextType.Instance:
                        case EventFrameContextType.Template:
                            return this._rawObject.ID;
                        case EventFrameContextType.Temporary:
                            // The placeholder is created once and cached, so repeated reads of ID,
                            // Name or StartTime all come from the same object.
                            return this.TemporaryEventFrame.ID;
                        default:
                            throw new ContentObjectNotFoundException("Event Frame");
                    }
                }
            }

            public string Name
            {
                get
                {
                    switch (_type)
                    {
                        case EventFrameContextType.Instance:
                            return this.RawObjectAsEventFrame.Name;
                        case EventFrameContextType.Template:
                            return this.RawObjectAsEventFrameTemplate.Name;
                        case EventFrameContextType.Temporary:
                            return this.TemporaryEventFrame.Name;
                        default:
                            throw new ContentObjectNotFoundException("Event Frame");
                    }
                }
            }

            public string Description
            {
                get
                {
                    switch (_type)
                    {
                        case EventFrameContextType.Instance:
                            return this.RawObjectAsEventFrame.Description;
                        case EventFrameContextType.Template:
                            return this.RawObjectAsEventFrameTemplate.Description;
                        case EventFrameContextType.Temporary:
                            return this.TemporaryEventFrame.Description;
                        default:
                            throw new ContentObjectNotFoundException("Event Frame");
                    }
                }
            }

            public string Severity
            {
                get
                {
                    switch (_type)
                    {
                        case EventFrameContextType.Instance:
                            // Severity is returned as the enum's ToString text for every valid
                            // kind, so the output carries a name rather than a number.
                            return this.RawObjectAsEventFrame.Severity.ToString();
                        case EventFrameContextType.Template:
                            return this.RawObjectAsEventFrameTemplate.Severity.ToString();
                        case EventFrameContextType.Temporary:
                            return this.TemporaryEventFrame.Severity.ToString();
                        default:
                            throw new ContentObjectNotFoundException("Event Frame");
                    }
                }
            }

            public OSIsoft.AF.Time.AFTime StartTime
            {
                get
                {
                    switch (_type)
                    {
                        case EventFrameContextType.Instance:
                            return this.RawObjectAsEventFrame.StartTime;
                        case EventFrameContextType.Template:
                            // A template has no occurrence in time, so it reports AFTime.MinValue
                            // as its start and AFTime.MaxValue as its end. The AtStartTime lookups
                            // therefore query at MinValue when they run against a template.
                            return OSIsoft.AF.Time.AFTime.MinValue;
                        case EventFrameContextType.Temporary:
                            return this.TemporaryEventFrame.StartTime;
                        default:
                            throw new ContentObjectNotFoundException("Event Frame");
                    }
                }
            }

            public OSIsoft.AF.Time.AFTime EndTime
            {
                get
                {
                    switch (_type)
                    {
                        case EventFrameContextType.Instance:
                            return this.RawObjectAsEventFrame.EndTime;
                        case EventFrameContextType.Template:
                            return OSIsoft.AF.Time.AFTime.MaxValue;
                        case EventFrameContextType.Temporary:
                            return this.TemporaryEventFrame.EndTime;
                        default:
                            throw new ContentObjectNotFoundException("Event Frame");
                    }
                }
            }

            public string GetPath(AFObject relativeFrom)
            {
                switch (_type)
                {
                    case EventFrameContextType.Instance:
                        // Each valid kind calls GetPath on its own typed view. For Temporary the
                        // path is that of the placeholder frame.
                        return this.RawObjectAsEventFrame.GetPath(relativeFrom);
                    case EventFrameContextType.Template:
                        return this.RawObjectAsEventFrameTemplate.GetPath(relativeFrom);
                    case EventFrameContextType.Temporary:
                        return this.TemporaryEventFrame.GetPath(relativeFrom);
                    default:
                        throw new ContentObjectNotFoundException("Event Frame");
                }
            }

            /// <summary>
            /// Resolves a path in three forms. For example, "\\Server\Db\Element|Attr" takes the
            /// first branch, "\Element|Attr" the second, and "Limits|Hi" the third. A found object
            /// that is not an IAFAttribute comes back as null. Any exception raised inside is
            /// replaced by ContentObjectNotFoundException("Event Frame").
            /// </summary>
            public IAFAttribute GetAttribute(string path)
            {
                try
                {
                    // The double-backslash test must come first, since every double-backslash path
                    // also starts with one backslash. For an absolute path the PI system comes
                    // from the raw object or, when there is none as in the Temporary case, from
                    // the database.
                    if( string.IsNullOrEmpty(path) == false && path.StartsWith(@"\\"))
                    {
                        //absolute path
                        return AFObject.FindObject(path, (this._rawObject ?? this._database).PISystem) as IAFAttribute;
                    }
                    else if( string.IsNullOrEmpty(path) == false && path.StartsWith(@"\"))
                    {
                        // not fully qualified path
                        // starts with '\'
                        // use EventFrame.Database or EventFrameTemplate.Database

                        return AFObject.FindObject(path, (_type == EventFrameContextType.Instance) ? this.RawObjectAsEventFrame.Database : this.RawObjectAsEventFrameTemplate.Database) as IAFAttribute; 
                    }
                    else
                    {
                        // assume relative path
                        // find attribute directly in the EventFrame or EventFrameTemplate or from parent element templates
                        switch (_type)
                        {
                            case EventFrameContextType.Instance:
                                // A relative path is searched from the event frame itself. For the
                                // template kind it is searched from the element template's
                                // attribute templates.
                                return AFAttribute.FindAttribute(path, this.RawObjectAsEventFrame);
                            case EventFrameContextType.Template:
                                return AFAttributeTemplate.FindAttributeTemplate(path, this.RawObjectAsEventFrameTemplate);
                            case EventFrameContextType.Temporary:
                                // The placeholder frame has no attributes to search, so a relative
                                // path yields null. GetAttributeValue then turns that null into a
                                // not-found error that names the path.
                                return null;
                            default:
                                throw new ContentObjectNotFoundException("Event Frame");
                        }
                    }
                }
                catch
                {
                    // The bare catch also catches the exception thrown by the default case and
                    // throws a fresh one with the same text, so the inner exception and its stack
                    // are not carried along.
                    throw new ContentObjectNotFoundException("Event Frame");
                }
            }

            /// <summary>
            /// Looks up the path, then asks the value provider for the value. An AFAttribute is
            /// read at the given time or, when time is null, through the provider's time-less
            /// overload. An AFAttributeTemplate goes through the provider's template overload, and
            /// the raw result is wrapped in a new AFValue. Any other IAFAttribute leaves val null,
            /// and GetContentValue then reports that as not found.
            /// </summary>
            public AFValue GetAttributeValue(IAttributeValueProvider valueProvider, string path, OSIsoft.AF.Time.AFTime? time = null)
            {
                IAFAttribute attribute = GetAttribute(path);
                if (attribute == null)
                {
                    throw new ContentObjectNotFoundException(string.Format("Attribute:{0}", path));
                }

                AFValue val = null;

                // value provider only works by AFAttribute
                // provide a way to evaluate AFAttributeTemplate
                // as the Instance property returns Null in PI AF 2.7.x
                if (attribute is AFAttribute)
                {
                    if (time.HasValue)
                    {
                        val = valueProvider.GetValue(attribute as AFAttribute, time.Value);
                    }
                    else
                    {
                        val = valueProvider.GetValue(attribute as AFAttribute);
                    }
                }
                else if (attribute is AFAttributeTemplate)
                {
                    // Unlike the target adapter, no unit of measure is attached to the wrapped
                    // template value.
                    val = new AFValue(valueProvider.GetValue(attribute as AFAttributeTemplate));
                }

                return val;
            }

            /// <summary>
            /// Finds the attribute (for an instance) or attribute template (for a template) that
            /// carries the trait, and evaluates it with no explicit time. When nothing carries the
            /// trait, the result is ContentObjectNotFoundException("Attribute"). The placeholder
            /// frame instead answers with an empty-string value and does not throw.
            /// </summary>
            public AFValue GetAttributeValueByTrait(IAttributeValueProvider valueProvider, AFAttributeTrait trait)
            {
                AFObject attributeOrTemplate = null;

                switch (_type)
                {
                    case EventFrameContextType.Instance:
                        {
                            // The returned AFObject goes to the private overload below. That
                            // overload accepts either an attribute or an attribute template, which
                            // the public path-based overload cannot.
                            attributeOrTemplate = this.GetAttributeOrTemplateByTrait(this.RawObjectAsEventFrame, trait);
                            return GetAttributeValue(valueProvider, attributeOrTemplate);
                        }
                    case EventFrameContextType.Template:
                        {
                            var template = this.GetAttributeOrTemplateByTrait(this.RawObjectAsEventFrameTemplate, trait);
                            return GetAttributeValue(valueProvider, template);
                        }
                    case EventFrameContextType.Temporary:
                        {
                            // An empty string is returned in place of an error, so a trait
                            // placeholder renders as blank text when there is no real event frame.
                            return new AFValue((object)"");
                        }
                    default:
                        throw new ContentObjectNotFoundException("Event Frame");
                }
            }

            /// <summary>
            /// An element template searches its attribute templates, and an event frame searches
            /// its attributes. Any other object returns null, which the caller reports as a missing
            /// attribute.
            /// </summary>
            private AFObject GetAttributeOrTemplateByTrait(AFObject elementTemplateOrEventFrame, AFAttributeTrait trait)
            {
                var elementTemplate = elementTemplateOrEventFrame as AFElementTemplate;
                var eventFrame = elementTemplateOrEventFrame as AFEventFrame;

                if (elementTemplate != null)
                {
                    return elementTemplate.GetAttributeTemplateByTrait(trait);
                }
                else if (eventFrame != null)
                {
                    return eventFrame.GetAttributeByTrait(trait);
                }

                return null;
            }
            /// <summary>
            /// Gets the value of an attribute that is either an AFAttribute or an AFAttributeTemplate. It will throw ContentObjectNotFoundException if the attribute is not found. 
            /// </summary>
            /// <param name="attributeOrTemplate">The AFAttribute or AFAttributeTemplate of the AFValue to be evaluted.</param>
            /// <param name="time">Optional time of value to evaluate. When not set the current time is implied.</param>
            /// <returns>The AFValue of the specified attribute. </returns>
            private AFValue GetAttributeValue(IAttributeValueProvider valueProvider, AFObject attributeOrTemplate, OSIsoft.AF.Time.AFTime? time = null)
            {
                // Null here means no attribute carried the trait. Because no path exists in that
                // case, the error uses the generic name "Attribute".
                if (attributeOrTemplate == null)
                {
                    throw new ContentObjectNotFoundException("Attribute");
                }

                AFValue val = null;

                // Same dispatch as the path-based overload: an attribute is read at a time or
                // through the time-less call, and a template value is wrapped without a unit.
                if (attributeOrTemplate is AFAttribute)
                {
                    if (time.HasValue)
                    {
                        val = valueProvider.GetValue(attributeOrTemplate as AFAttribute, time.Value);
                    }
                    else
                    {
                        val = valueProvider.GetValue(attributeOrTemplate as AFAttribute);
                    }
                }
                else if (attributeOrTemplate is AFAttributeTemplate)
                {
                    val = new AFValue(valueProvider.GetValue(attributeOrTemplate as AFAttributeTemplate));
                }

                return val;
            }

            private AFEventFrame RawObjectAsEventFrame
            {
                get
                {
                    // The result is non-null only for a real event frame, which makes this the
                    // first test in InitializeType.
                    return this._rawObject as AFEventFrame;
                }
            }

            private AFElementTemplate RawObjectAsEventFrameTemplate
            {
                get
                {
                    var rawObjAsTemplate =  this._rawObject as AFElementTemplate;
                    // An element template counts only when its InstanceType is AFEventFrame. A
                    // template for ordinary elements returns null here, so InitializeType
                    // classifies it as Temporary or Invalid rather than as Template.
                    return (rawObjAsTemplate != null && rawObjAsTemplate.InstanceType == typeof(AFEventFrame))
                        ? rawObjAsTemplate: null;
                }
            }

            private AFEventFrame TemporaryEventFrame
            {
                get
                {
                    // Builds at most one placeholder, named "Event Frame", in _database and caches
                    // it in _tempEventFrame. Without a database it stays null. InitializeType
                    // reads this property, so for non-event-frame input with a database the
                    // placeholder already exists after construction.
                    if (_tempEventFrame == null && _database != null)
                    {
                        _tempEventFrame = new AFEventFrame(_database, "Event Frame", null, null, true);
                    }

                    return _tempEventFrame;
                }
            }

            /// <summary>
            /// The AF object that represent the instance or template of Event Frame.
            /// </summary>
            private readonly AFObject _rawObject;
            /// <summary>
            /// The AF database to hold an temporary AFEventFrame if Event Frame is not given when calling services.
            /// </summary>
            private readonly AFDatabase _database;
            /// <summary>
            /// The type of Event Frame represented by this instance.
            /// </summary>
            private EventFrameContextType _type;
            /// <summary>
            /// The temporary Event Frame used when no Event Frame or template is given.
            /// </summary>
            private AFEventFrame _tempEventFrame;
 

            /// <summary>
            /// Classification runs in this order: real frame, event frame template, placeholder,
            /// Invalid. The third test has the side effect of creating the placeholder.
            /// </summary>
            private void InitializeType()
            {
                if (this.RawObjectAsEventFrame != null)
                {
                    this._type = EventFrameContextType.Instance; 
                }
                else if (this.RawObjectAsEventFrameTemplate != null)
                {
                    this._type = EventFrameContextType.Template; 
                }
                else if (TemporaryEventFrame != null)
                {
                    this._type = EventFrameContextType.Temporary;
                }
                else
                {
                    this._type = EventFrameContextType.Invalid;
                }
            }
        }

        /// <summary>
        /// Wraps the notification target as an AFElement or an AFElementTemplate. Unlike the event
        /// frame adapter, any element template qualifies regardless of InstanceType, and there is
        /// no placeholder. Null or any other object is therefore Invalid, and members throw
        /// ContentObjectNotFoundException("Target").
        /// </summary>
        private class TargetElementOrTemplate
        {
            private enum TargetType
            {
                Invalid,
                Instance,
                Template
            }

            public TargetElementOrTemplate(AFObject rawObject)
            {
                this._rawObject = rawObject;
                this.InitializeType();
            }

            public Guid ID
            {
                get
                {
                    switch (this._type)
                    {
                        case TargetType.Instance:
                        case TargetType.Template:
                            // Both valid kinds read ID from the common AFObject base.
                            return this._rawObject.ID;
                        default:
                            throw new ContentObjectNotFoundException("Target");
                    }
                    
                }
            }

            public string Name
            {
                get
                {
                    switch (_type)
                    {
                        case TargetType.Instance:
                            return this.RawObjectAsElement.Name;
                        case TargetType.Template:
                            return this.RawObjectAsElementTemplate.Name;
                        default:
                            throw new ContentObjectNotFoundException("Target");
                    }
                    
                }
            }

            public string Description
            {
                get
                {
                    switch (_type)
                    {
                        case TargetType.Instance:
                            return this.RawObjectAsElement.Description;
                        case TargetType.Template:
                            return this.RawObjectAsElementTemplate.Description;
                        default:
                            throw new ContentObjectNotFoundException("Target");
                    }
                }
            }

            /// <summary>
            /// The path is taken from the typed element or element template, relative to the object
            /// the caller passes.
            /// </summary>
            public string GetPath(AFObject relativeFrom)
            {
                switch (_type)
                {
                    case TargetType.Instance:
                        return this.RawObjectAsElement.GetPath(relativeFrom);
                    case TargetType.Template:
                        return this.RawObjectAsElementTemplate.GetPath(relativeFrom);
                    default:
                        throw new ContentObjectNotFoundException("Target");
                }
            }

            /// <summary>
            /// Uses the same three path forms as the event frame adapter. The absolute branch reads
            /// PISystem from the raw object alone. For an Invalid target there is no raw object, so
            /// that branch ends in the catch and is reported as
            /// ContentObjectNotFoundException("Target").
            /// </summary>
            public IAFAttribute GetAttribute(string path)
            {
                try
                {
                    if (string.IsNullOrEmpty(path) == false && path.StartsWith(@"\\"))
                    {
                        //absolute path
                        return AFObject.FindObject(path, this._rawObject.PISystem) as IAFAttribute;
                    }
                    else if (string.IsNullOrEmpty(path) == false && path.StartsWith(@"\"))
                    {
                        // not fully qualified path
                        // starts with '\'
                        // use RawObjectAsElement.Database or RawObjectAsElementTemplate.Database

                        return AFObject.FindObject(path, (_type == TargetType.Instance) ? this.RawObjectAsElement.Database : this.RawObjectAsElementTemplate.Database) as IAFAttribute;
                    }
                    else
                    {
                        // assume relative path
                        // find attribute directly in the RawObjectAsElement or RawObjectAsElementTemplate or from parent element templates
                        switch (_type)
                        {
                            case TargetType.Instance:
                                // A relative path is searched from the element. For the template
                                // kind it is searched from the element template's attribute
                                // templates.
                                return AFAttribute.FindAttribute(path, this.RawObjectAsElement);
                            case TargetType.Template:
                                return AFAttributeTemplate.FindAttributeTemplate(path, this.RawObjectAsElementTemplate);
                            default:
                                throw new ContentObjectNotFoundException("Target");
                        }
                    }
                }
                catch
                {
                    throw new ContentObjectNotFoundException("Target");
                }
            }

            /// <summary>
            /// Works like the event frame version, except that a template value keeps the
            /// template's unit of measure.
            /// </summary>
            public AFValue GetAttributeValue(IAttributeValueProvider valueProvider, string path, OSIsoft.AF.Time.AFTime? time = null)
            {
                IAFAttribute attribute = GetAttribute(path);
                if (attribute == null)
                {
                    throw new ContentObjectNotFoundException(string.Format("Attribute:{0}", path));
                }

                AFValue val = null;

                // value provider only works by AFAttribute
                // provide a way to evaluate AFAttributeTemplate
                // as the Instance property returns Null in PI AF 2.7.x
                if (attribute is AFAttribute)
                {
                    if (time.HasValue)
                    {
                        val = valueProvider.GetValue(attribute as AFAttribute, time.Value);
                    }
                    else
                    {
                        val = valueProvider.GetValue(attribute as AFAttribute);
                    }
                }
                else if (attribute is AFAttributeTemplate)
                {
                    var attrTemplate = attribute as AFAttributeTemplate;
                    // The template's DefaultUOM is attached to the new AFValue, so a
                    // template-based value keeps its unit just as an attribute-based one does.
                    val = new AFValue(valueProvider.GetValue(attrTemplate), attribute.DefaultUOM);
                }

                return val;
            }

            private AFElement RawObjectAsElement
            {
                get
                {
                    // The result is non-null for any AFElement, which makes this the first test in
                    // InitializeType.
                    return this._rawObject as AFElement;
                }
            }

            private AFElementTemplate RawObjectAsElementTemplate
            {
                get
                {
                    return this._rawObject as AFElementTemplate;
                }
            }



            /// <summary>
            /// The AF object that represent the instance or template of Target.
            /// </summary>
            private readonly AFObject _rawObject;
            /// <summary>
            /// The type of Target represented by this instance.
            /// </summary>
            private TargetType _type;


            /// <summary>
            /// Classification runs in this order: element, element template, Invalid. Because _type
            /// is set once, later changes to the wrapped object's kind are not seen.
            /// </summary>
            private void InitializeType()
            {
                if (this.RawObjectAsElement != null)
                {
                    this._type = TargetType.Instance;
                }
                else if (this.RawObjectAsElementTemplate != null)
                {
                    this._type = TargetType.Template;
                }
                else
                {
                    this._type = TargetType.Invalid;
                }
            }
        }


        /// <summary>
        /// Default provider uses current value
        /// </summary>
        private static readonly IAttributeValueProvider _DefaultProvider = new AttributeValueProvider();

        /// <summary>
        /// The AFValue provider for attribute.
        /// </summary>
        public IAttributeValueProvider AttributeValueProvider { get; set; }

        /// <summary>
        /// The EventFrame or Template adapter.
        /// </summary>
        private EventFrameOrTemplate _eventFrameContext;

        /// <summary>
        /// The Notification Rule or Template adapter.
        /// </summary>
        private NotificationRuleOrTemplate _notificationRuleContext;

        /// <summary>
        /// The target element adapter.
        /// </summary>
        private TargetElementOrTemplate _targetContext;

        /// <summary>
        /// Initializes a new instance of the ContentObjectProvider class. 
        /// </summary>
        /// <remarks>
        /// For use in Notification Formatting service as the arguments should contains all required information.
        /// </remarks>
        /// <param name="notificationRule">The PI AF Notification Rule object in which to format notification text or value.</param>
        /// <param name="eventFrame">The PI AF Event Frame object in which to format notification text or value.</param>
        /// <param name="element">The PI AF target element in which to format notification text or value.</param>
        public ContentObjectProvider(PISystem system, AFDatabase database, AFNotificationRule notificationRule, AFEventFrame eventFrame, AFElement element )
        {
            // System and database are stored as given. GetSystem and GetDatabase check them for
            // null only when called.
            this._system = system;
            this._database= database;
            
            // The event frame adapter gets no database here, so a null eventFrame is classified
            // Invalid. GetEventFrame and the event frame lookups then throw rather than using a
            // placeholder.
            this._notificationRuleContext = new NotificationRuleOrTemplate(notificationRule);
            this._eventFrameContext = new EventFrameOrTemplate(eventFrame);
            this._targetContext = new TargetElementOrTemplate(element);

            // Every new provider starts with the one shared default value provider. Setting
            // AttributeValueProvider afterwards changes every later value lookup on this instance.
            this.AttributeValueProvider = ContentObjectProvider._DefaultProvider;
        }

        /// <summary>
        /// Initializes a new instance of the ContentObjectProvider class.
        /// </summary>
        /// <remarks>
        /// For use in Notification Format REST services to create a provider with a Notification Rule or Template.
        /// </remarks>
        /// <param name="notificationRuleOrTemplate">The AFNotificationRule or AFNotificationRuleTemplate in which to format notification text.</param>
        public ContentObjectProvider(PISystem system, AFDatabase database, OSIsoft.AF.AFObject notificationRuleOrTemplate)
        {
            this._system = system;
            this._database = database;

            // Event frame and target are derived from the rule or template itself rather than
            // passed in.
            this._notificationRuleContext = new NotificationRuleOrTemplate(notificationRuleOrTemplate);
            // The database is passed on so that a missing or unusable ContentExample falls back to
            // a placeholder event frame rather than to Invalid.
            this._eventFrameContext = GetEventFrameContext(notificationRuleOrTemplate, database);
            this._targetContext = GetTargetContext(notificationRuleOrTemplate);

            this.AttributeValueProvider = ContentObjectProvider._DefaultProvider;
        }

        /// <summary>
        /// Get metadata and content of the PI system from where the formatting happens.
        /// </summary>
        /// <returns>The metadata and content of PI system.</returns>
        public ContentSystem GetSystem()
        {
            // A null system becomes ContentObjectNotFoundException("System"), keeping error
            // reporting uniform with the other Get methods.
            if (this._system == null)
            {
                throw new ContentObjectNotFoundException("System");
            }

            return new ContentSystem
            {
                Name = this._system.Name,
                Description = _system.Description,
                Id = _system.ID
            };
        }

        /// <summary>
        /// Get metadata and content of the PI AF database from where the formatting happens.
        /// </summary>
        /// <returns>The metadata and content of PI AF database.</returns>
        public ContentDatabase GetDatabase()
        {
            // A null database becomes ContentObjectNotFoundException("Database"). Path lookups
            // elsewhere also use this same database as their base.
            if (this._database == null)
            {
                throw new ContentObjectNotFoundException("Database");
            }

            return new ContentDatabase
            {
                Name = this._database.Name,
                Description = _database.Description,
                Id = _database.ID
            };
        }

        /// <summary>
        /// Get metadata and content of the PI AF Event Frame from where the formatting happens.
        /// </summary>
        /// <returns>The metadata and content of PI AF Event Frame.</returns>
        public ContentEventFrame GetEventFrame()
        {
            // Each property read goes through the adapter and throws for an Invalid event frame.
            // For a template, StartTime and EndTime are MinValue and MaxValue. Path and
            // Description are left unset and are filled only by the overload that takes
            // additionalProperties.
            return new ContentEventFrame
            {
                Name = _eventFrameContext.Name,
                StartTime = _eventFrameContext.StartTime,
                EndTime = _eventFrameContext.EndTime,
                Id = _eventFrameContext.ID,
                Severity = _eventFrameContext.Severity
            };
        }

        /// <summary>
        /// Get metadata and content of the PI AF Notification Rule from where the formatting happens.
        /// </summary>
        /// <returns>The metadata and content of PI AF Notification Rule.</returns>
        public ContentNotificationRule GetNotificationRule()
        {
            // Path and Description stay unset here; the additionalProperties overload fills them
            // on request.
            return new ContentNotificationRule
            {
                Name = _notificationRuleContext.Name,
                Id = _notificationRuleContext.Id,
                IsFromTemplate = _notificationRuleContext.IsFromTemplate
            };
        }

        /// <summary>
        /// Returns only Name and Id. Path and Description are added by the additionalProperties
        /// overload.
        /// </summary>
        public ContenTargetElement GetTarget()
        {
            return new ContenTargetElement
            {
                Name = _targetContext.Name,
                Id = _targetContext.ID
            };
        }

        /// <summary>
        /// Get metadata and content of the PI AF Event Frame from where the formatting happens.
        /// </summary>
        /// <param name="additionalProperties">Additional properties of element to retrieve.</param>
        /// <returns>The metadata and content of PI AF Event Frame.</returns>
        public ContentEventFrame GetEventFrame(string[] additionalProperties)
        {
            // Only the exact strings "Path" and "Description" are recognised, because the string
            // switch is case-sensitive; any other entry is skipped. For example, {"Path", "path"}
            // sets Path once and ignores the second entry. A repeated name just recomputes the
            // same value, and a null array throws when the loop starts.
            ContentEventFrame ef = GetEventFrame();

            foreach (var p in additionalProperties)
            {
                switch (p)
                {
                    case "Path":
                        // The path is made relative to the provider's database, so it can differ
                        // from the form the object was looked up by.
                        ef.Path = _eventFrameContext.GetPath(this._database);
                        break;
                    case "Description":
                        ef.Description = _eventFrameContext.Description;
                        break;
                    default:
                        break;
                }
            }


            return ef;
        }

        /// <summary>
        /// Get metadata and content of the PI AF Notification Rule from where the formatting happens.
        /// </summary>
        /// <param name="additionalProperties">Additional properties of element to retrieve.</param>
        /// <returns>The metadata and content of PI AF Notification Rule.</returns>
        public ContentNotificationRule GetNotificationRule(string[] additionalProperties)
        {
            // Uses the same additionalProperties handling as the event frame overload: exact
            // "Path" and "Description" only, with the path relative to the provider's database.
            ContentNotificationRule rule = GetNotificationRule();

            foreach (var p in additionalProperties)
            {
                switch (p)
                {
                    case "Path":
                        rule.Path = _notificationRuleContext.GetPath(this._database);
                        break;
                    case "Description":
                        rule.Description = _notificationRuleContext.Description;
                        break;
                    default:
                        break;
                }
            }


            return rule;
        }

        public ContenTargetElement GetTarget(string[] additionalProperties)
        {
            // Uses the same additionalProperties handling as the event frame overload, applied to
            // the target adapter.
            ContenTargetElement target = GetTarget();

            foreach (var p in additionalProperties)
            {
                switch (p)
                {
                    case "Path":
                        target.Path = _targetContext.GetPath(this._database);
                        break;
                    case "Description":
                        target.Description = _targetContext.Description;
                        break;
                    default:
                        break;
                }
            }


            return target;
        }

        public ContentAttribute GetEventFrameAttribute(string path)
        {
            // Returns metadata only; no value is read.
            IAFAttribute attr = _eventFrameContext.GetAttribute(path);
            return GetContentAttribute(attr, path);
        }

        public ContentValue GetEventFrameAttributeValue(string path)
        {
            // No time is passed, so the provider's time-less overload decides which value is
            // returned.
            AFValue val = _eventFrameContext.GetAttributeValue(AttributeValueProvider, path);
            return GetContentValue(val, path);
        }

        public ContentValue GetEventFrameAttributeValueByTrait(AFAttributeTrait trait)
        {
            // A trait lookup has no path, so a null value is reported as plain "AttributeValue".
            AFValue val = _eventFrameContext.GetAttributeValueByTrait(this.AttributeValueProvider, trait);
            return GetContentValue(val);
        }

        public ContentValue GetEventFrameAttributeValueAtStartTime(string path)
        {
            // For a template this is AFTime.MinValue, and for an Invalid event frame the read
            // throws before the path is resolved.
            var time = _eventFrameContext.StartTime;
            AFValue val = _eventFrameContext.GetAttributeValue(AttributeValueProvider, path, time);

            return GetContentValue(val, path);
        }

        public ContentFile GetEventFrameAttributeFile(string path)
        {
            // Unlike GetEventFrameAttributeValue, this passes AFTime.Now explicitly, so it uses
            // the provider's timed overload.
            AFValue val = _eventFrameContext.GetAttributeValue(AttributeValueProvider, path, AFTime.Now);

            return GetContentFile(val, path);
        }

        public ContentAttribute GetTargetElementAttribute(string path)
        {
            IAFAttribute attr = _targetContext.GetAttribute(path);
            return GetContentAttribute(attr, path);
        }

        public ContentValue GetTargetElementAttributeValue(string path)
        {
            AFValue val = _targetContext.GetAttributeValue(AttributeValueProvider, path);
            return GetContentValue(val, path);
        }

        public ContentValue GetTargetElementAttributeValueAtStartTime(string path)
        {
            // The target value is read at the event frame's start time, which ties the two
            // adapters together. An Invalid event frame makes this throw even when the target is
            // valid.
            var time = _eventFrameContext.StartTime;
            AFValue val = _targetContext.GetAttributeValue(AttributeValueProvider, path, time);

            return GetContentValue(val, path); ;
        }

        public ContentFile GetTargetElementAttributeFile(string path)
        {
            // Passes AFTime.Now explicitly, matching the event frame file lookup.
            AFValue val = _targetContext.GetAttributeValue(AttributeValueProvider, path, AFTime.Now);

            return GetContentFile(val, path);
        }



        /// <summary>
        /// Turns a found attribute or attribute template into ContentAttribute. A null attribute
        /// means the lookup failed, and the error names the requested path.
        /// </summary>
        private ContentAttribute GetContentAttribute(IAFAttribute attribute, string path)
        {
            if (attribute == null)
            {
                throw new ContentObjectNotFoundException(string.Format("Attribute:{0}", path));
            }

            var uom = attribute.DefaultUOM;

            // Path may be resolved by AFAttribute.FindAttribute, so we assume the given path is not valid for him.
            var resolvedPath = attribute.Name;
            // The attribute name is used only as a fallback. For an attribute or attribute
            // template, the path is rebuilt relative to the provider's database. This reflects
            // where the object actually is, whichever of the three path forms was used to find it.
            if (attribute is AFAttribute)
            {
                resolvedPath = (attribute as AFAttribute).GetPath(this._database);
            }
            else if (attribute is AFAttributeTemplate)
            {
                resolvedPath = (attribute as AFAttributeTemplate).GetPath(this._database);
            }

            // UomAbbrevation is the empty string when the attribute has no default unit, so
            // consumers never see null there.
            return new ContentAttribute
            {
                Name = attribute.Name,
                Id = attribute.ID,
                Description = attribute.Description,
                UomAbbrevation = uom != null ? uom.Abbreviation : string.Empty,
                Path = resolvedPath
            };
        }

        private ContentValue GetContentValue(AFValue value, string path = null)
        {
            if (value == null)
            {
                // Path-based lookups pass the path and get "AttributeValue:<path>". Trait lookups
                // pass none and get plain "AttributeValue".
                throw new ContentObjectNotFoundException(string.IsNullOrEmpty(path) ? "AttributeValue" : string.Format("AttributeValue:{0}", path));
            }


            // IsBad is the inverse of AFValue.IsGood, and Questionable is copied as is.
            return new ContentValue
            {
                Value = value.Value,
                Timestamp = value.Timestamp,
                IsBad = !value.IsGood,
                IsQuestionable = value.Questionable
            };
        }

        private ContentFile GetContentFile(AFValue value, string path)
        {
            // Only a null AFValue throws, because it means no value could be produced.
            if (value == null)
            {
                throw new ContentObjectNotFoundException(string.Format("AttributeValue:{0}", path));
            }

            AFFile file = value.Value as AFFile;
            // A value that is not an AFFile, such as a number or text, yields an empty ContentFile
            // rather than an error, so callers must check its fields.
            if (file == null)
            {
                return new ContentFile();
            }

            return new ContentFile
            {
                File = file,
                FileName = file.Name,
                FileAuthor = file.Author,
                IsImageType = ContentObjectProvider.IsImageType(file.Name)
            };
        }

        /// <summary>
        /// Decides from the file extension alone, ignoring case, against png, jpg, jpeg, gif, tif
        /// and tiff. For example, "chart.PNG" gives idx 6, which is below the length of 9, so the
        /// extension is "png" and the result is true. "report." gives idx 7, equal to the length,
        /// so the result is false. "noext" gives idx 0, so the result is false.
        /// </summary>
        private static bool IsImageType(string fileName)
        {
            int idx = fileName.LastIndexOf('.') + 1;
            if (idx > 0 && idx < fileName.Length)
            {

                string extension = fileName.Substring(idx).ToLowerInvariant();
                if (extension == "png" || extension == "jpg" || extension == "jpeg" || extension == "gif" || extension == "tif" || extension == "tiff")
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Takes the ContentExample of a rule or rule template as the event frame context. Any
        /// other object, including null, produces an adapter over null with the database, which is
        /// a placeholder event frame whenever the database is not null.
        /// </summary>
        private EventFrameOrTemplate GetEventFrameContext(AFObject notificationRuleOrTemplate, AFDatabase database)
        {
            if (notificationRuleOrTemplate is AFNotificationRule)
            {
                return new EventFrameOrTemplate((notificationRuleOrTemplate as AFNotificationRule).ContentExample, database);
            }
            else if (notificationRuleOrTemplate is AFNotificationRuleTemplate)
            {
                return new EventFrameOrTemplate((notificationRuleOrTemplate as AFNotificationRuleTemplate).ContentExample, database);
            }

            return new EventFrameOrTemplate(null, database);
        }

        /// <summary>
        /// Takes the Target of a rule or rule template. Any other object, including null, gives an
        /// adapter over null, which is Invalid, so target lookups then throw
        /// ContentObjectNotFoundException("Target").
        /// </summary>
        private TargetElementOrTemplate GetTargetContext(AFObject notificationRuleOrTemplate)
        {
            if (notificationRuleOrTemplate is AFNotificationRule)
            {
                return new TargetElementOrTemplate((notificationRuleOrTemplate as AFNotificationRule).Target);
            }
            else if (notificationRuleOrTemplate is AFNotificationRuleTemplate)
            {
                return new TargetElementOrTemplate((notificationRuleOrTemplate as AFNotificationRuleTemplate).Target);
            }

            return new TargetElementOrTemplate(null);
        }

    }

}
