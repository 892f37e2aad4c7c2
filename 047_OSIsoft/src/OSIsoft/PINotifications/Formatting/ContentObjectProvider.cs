/*
 * Builds the flat content objects that notification formatting reads: system, database,
 * notification rule, event frame, target element, attributes, values and files. It works from
 * either a live rule, event frame and element, or from a notification rule or template used to
 * design content. Three private wrappers normalize the inputs. Each classifies its raw AF object
 * once at construction as instance, template or invalid, and event frames add a temporary kind.
 * Every wrapper property switches on that classification and throws ContentObjectNotFoundException
 * when no usable object backs it. Attribute reads go through a wrapper's GetAttribute, then its
 * GetAttributeValue hands the found attribute to the lazily selected IAttributeValueProvider, and
 * the static helpers turn the resulting AFValueContext into ContentValue or ContentFile; the
 * provider's database anchors every relative path.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AN;
using System;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// This class provides default implementation of <see cref="IContentObjectProvider"/>.  A default attribute value selector is used
    /// to point to an implementation of <see cref="IAttributeValueProvider"/>, for retrieving the attribute values
    /// </summary>
    internal class ContentObjectProvider : IContentObjectProvider
    {
        /// <summary>
        /// _system and _database may be null; GetSystem and GetDatabase then throw
        /// ContentObjectNotFoundException, and _database is also the base object for every relative
        /// Path produced in this class.
        /// </summary>
        private PISystem _system;
        private AFDatabase _database;
        private EventFrameOrTemplate _eventFrameContext;
        private NotificationRuleOrTemplate _notificationRuleContext;
        private TargetElementOrTemplate _targetContext;
        /// <summary>
        /// Cached result of ProviderSelector; filled on the first read of AttributeValueProvider
        /// and reused by every later value lookup on this instance.
        /// </summary>
        private IAttributeValueProvider _valueProvider;

        /// <summary>
        /// Built once per process from the running AF SDK version and shared by every instance;
        /// both constructors assign it to ProviderSelector, so replacing ProviderSelector affects
        /// only the instance it is set on.
        /// </summary>
        private static readonly IAttributeValueProviderSelector _DefaultSelector = CreateSelector(AFVersionHelper.CurrentSdkVersion);

        /// <summary>
        /// Runtime form: wraps the concrete rule, event frame and element directly. The event frame
        /// wrapper gets no database here, so a null eventFrame becomes Invalid rather than
        /// Temporary, and its properties throw instead of falling back to a temporary frame.
        /// </summary>
        public ContentObjectProvider(PISystem system, AFDatabase database, AFNotificationRule notificationRule, AFEventFrame eventFrame, AFElement element)
        {
            _system = system;
            _database = database;
            _notificationRuleContext = new NotificationRuleOrTemplate(notificationRule);
            _eventFrameContext = new EventFrameOrTemplate(eventFrame);
            _targetContext = new TargetElementOrTemplate(element);

            ProviderSelector = _DefaultSelector;
        }

        /// <summary>
        /// Design form: expects an AFNotificationRule or AFNotificationRuleTemplate and derives the
        /// event frame from its ContentExample and the target from its Target. If the object is
        /// neither type, the rule and target wrappers are Invalid, while the event frame wrapper
        /// becomes Temporary whenever database is non-null.
        /// </summary>
        public ContentObjectProvider(PISystem system, AFDatabase database, AFObject notificationRuleOrTemplate)
        {
            _system = system;
            _database = database;
            _notificationRuleContext = new NotificationRuleOrTemplate(notificationRuleOrTemplate);
            _eventFrameContext = GetEventFrameContext(notificationRuleOrTemplate, database);
            _targetContext = GetTargetContext(notificationRuleOrTemplate);

            ProviderSelector = _DefaultSelector;
        }

        /// <summary>
        /// Gets or sets the <see cref="IAttributeValueProviderSelector"/> that selects an implementing class of <see cref="IAttributeValueProvider"/>, for retrieving the attribute values
        /// </summary>
        public IAttributeValueProviderSelector ProviderSelector { get; set; }

        /// <summary>
        /// Gets the <see cref="IAttributeValueProvider"/> based on the <see cref="ProviderSelector"/>
        /// </summary>
        public IAttributeValueProvider AttributeValueProvider
        {
            // Lazy selection: the selector runs only when this is read while _valueProvider is
            // null. Changing ProviderSelector after that first read has no effect unless this
            // property is set to null first. ProviderSelector must be non-null when the selection
            // happens.
            get
            {
                if (_valueProvider == null)
                {
                    _valueProvider = ProviderSelector.GetValueProvider();
                }
                return _valueProvider;
            }
            // Assigning a provider bypasses the selector entirely; assigning null makes the next
            // read run the selector again.
            set
            {
                _valueProvider = value;
            }
        }

        /// <summary>
        /// Retrieves the system information.  Expected to be used as low fidelity to indicate which system
        /// </summary>
        /// <returns>The system information</returns>
        public ContentSystem GetSystem()
        {
            // A missing system is reported as a missing content object instead of an empty
            // ContentSystem.
            if (_system == null)
            {
                throw new ContentObjectNotFoundException("System");
            }

            return new ContentSystem
            {
                Name = _system.Name,
                Description = _system.Description,
                Id = _system.ID
            };
        }

        /// <summary>
        /// Retrieves the database information
        /// </summary>
        /// <returns>The database information</returns>
        public ContentDatabase GetDatabase()
        {
            // Same rule as GetSystem: a null database throws instead of returning empty content.
            if (_database == null)
            {
                throw new ContentObjectNotFoundException("Database");
            }

            return new ContentDatabase
            {
                Name = _database.Name,
                Description = _database.Description,
                Id = _database.ID
            };
        }

        /// <summary>
        /// Retrieves the basic event frame information
        /// </summary>
        /// <returns>The event frame information</returns>
        public ContentEventFrame GetEventFrame()
        {
            // Each property read goes through the wrapper, so an Invalid event frame context
            // throws ContentObjectNotFoundException on Name. For a template, StartTime and EndTime
            // come back as AFTime.MinValue and AFTime.MaxValue.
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
        /// Retrieves the basic notification rule information
        /// </summary>
        /// <returns>The notification rule information</returns>
        public ContentNotificationRule GetNotificationRule()
        {
            // IsFromTemplate is true for any template context and mirrors HasTemplate for a rule
            // instance; an Invalid context throws on Name before the object is built.
            return new ContentNotificationRule
            {
                Name = _notificationRuleContext.Name,
                Id = _notificationRuleContext.Id,
                IsFromTemplate = _notificationRuleContext.IsFromTemplate
            };
        }

        /// <summary>
        /// Retrieves basic target element information
        /// </summary>
        /// <returns>The target element information</returns>
        public ContenTargetElement GetTarget()
        {
            // Name and Id throw ContentObjectNotFoundException("Target") when the target wrapper
            // is Invalid, for example when a rule's Target is neither an AFElement nor an
            // AFElementTemplate.
            return new ContenTargetElement
            {
                Name = _targetContext.Name,
                Id = _targetContext.ID
            };
        }

        /// <summary>
        /// Returns the event frame information with the provided set of additional properties
        /// </summary>
        /// <param name="additionalProperties">The list of additional properties
        /// <para>Enum: Path, Description</para></param>
        /// <returns>The event frame information</returns>
        public ContentEventFrame GetEventFrame(string[] additionalProperties)
        {
            // Starts from the basic event frame content and then fills only the requested extras.
            // The array itself must not be null. Null entries are skipped, unknown names are
            // ignored, and matching is exact and case-sensitive, so "path" adds nothing. A
            // repeated name just recomputes the same value. Example: { "Description", null,
            // "Other" } sets only Description.
            var content = GetEventFrame();

            foreach (string property in additionalProperties)
            {
                if (property != null)
                {
                    switch (property)
                    {
                        case "Path":
                            // The path is made relative to the provider's database, not absolute;
                            // a null _database is passed through as the base object.
                            content.Path = _eventFrameContext.GetPath(_database);
                            break;
                        case "Description":
                            content.Description = _eventFrameContext.Description;
                            break;
                        default:
                            break;
                    }
                }
            }

            return content;
        }

        /// <summary>
        /// Retrieves the notification rule information with the provided set of additional properties
        /// <para>Enum: Path, Description</para>
        /// </summary>
        /// <param name="additionalProperties">The list of additional properties</param>
        /// <returns>The notification rule information</returns>
        public ContentNotificationRule GetNotificationRule(string[] additionalProperties)
        {
            // Same filtering as the event frame overload: null and unrecognized entries are
            // ignored, and only the exact strings Path and Description add data.
            var content = GetNotificationRule();

            foreach (string property in additionalProperties)
            {
                if (property != null)
                {
                    switch (property)
                    {
                        case "Path":
                            content.Path = _notificationRuleContext.GetPath(_database);
                            break;
                        case "Description":
                            content.Description = _notificationRuleContext.Description;
                            break;
                        default:
                            break;
                    }
                }
            }

            return content;
        }

        /// <summary>
        /// Returns the target element information with the provided set of additional properties
        /// </summary>
        /// <param name="additionalProperties">The list of additional properties
        /// <para>Enum: Path, FullPath, Description</para></param>
        /// <returns>The target element information</returns>
        public ContenTargetElement GetTarget(string[] additionalProperties)
        {
            // Accepts Path, FullPath and Description. Path is relative to _database, while
            // FullPath uses the parameterless GetPath for the absolute path. Null and unknown
            // entries are skipped.
            var content = GetTarget();

            foreach (string property in additionalProperties)
            {
                if (property != null)
                {
                    switch (property)
                    {
                        case "Path":
                            content.Path = _targetContext.GetPath(_database);
                            break;
                        case "FullPath":
                            content.FullPath = _targetContext.GetFullPath();
                            break;
                        case "Description":
                            content.Description = _targetContext.Description;
                            break;
                        default:
                            break;
                    }
                }
            }

            return content;
        }

        /// <summary>
        /// Returns the event frame attribute at the provided path
        /// </summary>
        /// <param name="path">The path to retrieve the attribute from</param>
        /// <returns>The event frame attribute</returns>
        public ContentAttribute GetEventFrameAttribute(string path)
        {
            // The wrapper resolves absolute and relative paths and turns lookup failures into
            // ContentObjectNotFoundException. A null result becomes an Attribute:{path} error in
            // GetContentAttribute.
            var attribute = _eventFrameContext.GetAttribute(path);
            return GetContentAttribute(attribute, path);
        }

        /// <summary>
        /// Returns the value of the attribute at the provided path
        /// </summary>
        /// <param name="path">The path to retrieve the attribute value from</param>
        /// <returns>The value of the attribute</returns>
        public ContentValue GetEventFrameAttributeValue(string path)
        {
            // No time is passed, so the provider decides which value to return. A missing
            // attribute throws Attribute:{path}, and a null context or value throws
            // AttributeValue:{path}.
            return GetContentValue(_eventFrameContext.GetAttributeValue(AttributeValueProvider, path), path);
        }

        /// <summary>
        /// Returns the value of the attribute containing the supplied <see cref="AFAttributeTrait"/>
        /// </summary>
        /// <param name="trait">The <see cref="AFAttributeTrait"/> to retrieve the attribute value from</param>
        /// <returns>The value of the attribute</returns>
        public ContentValue GetEventFrameAttributeValueByTrait(AFAttributeTrait trait)
        {
            // No path is passed, so a missing value is reported as plain AttributeValue. A
            // temporary event frame yields a placeholder context whose value is built from
            // string.Empty; that value is non-null, so it passes GetContentValue.
            return GetContentValue(_eventFrameContext.GetAttributeValueByTrait(AttributeValueProvider, trait));
        }

        /// <summary>
        /// Returns the value of the attribute at the provided path at the event frame's start time
        /// </summary>
        /// <param name="path">The path to retrieve the attribute value from</param>
        /// <returns>The value of the attribute</returns>
        public ContentValue GetEventFrameAttributeValueAtStartTime(string path)
        {
            // For a template event frame StartTime is AFTime.MinValue, so the value is requested
            // at that minimum time. For an Invalid context this read throws before any attribute
            // lookup.
            var time = _eventFrameContext.StartTime;
            return GetContentValue(_eventFrameContext.GetAttributeValue(AttributeValueProvider, path, time), path);
        }

        /// <summary>
        /// Gets the file from the attribute of the event frame at the path provided
        /// </summary>
        /// <param name="path">The path to the file attribute</param>
        /// <returns>A file with name and content</returns>
        public ContentFile GetEventFrameAttributeFile(string path)
        {
            // No time is given here, unlike GetTargetElementAttributeFile, which asks for
            // AFTime.Now. GetContentFile then requires a non-null value.
            var valueContext = _eventFrameContext.GetAttributeValue(AttributeValueProvider, path);
            return GetContentFile(valueContext, path);
        }

        /// <summary>
        /// Returns the target attribute at the provided path
        /// </summary>
        /// <param name="path">The path to retrieve the attribute from</param>
        /// <returns>The target element attribute</returns>
        public ContentAttribute GetTargetElementAttribute(string path)
        {
            // Same steps as the event frame variant, but resolved against the target element or
            // element template.
            var attribute = _targetContext.GetAttribute(path);
            return GetContentAttribute(attribute, path);
        }

        /// <summary>
        /// Returns the value of the attribute at the provided path
        /// </summary>
        /// <param name="path">The path to retrieve the attribute value from</param>
        /// <returns>The value of the attribute</returns>
        public ContentValue GetTargetElementAttributeValue(string path)
        {
            // No time is passed, leaving the choice of value to the provider.
            return GetContentValue(_targetContext.GetAttributeValue(AttributeValueProvider, path), path);
        }

        /// <summary>
        /// Returns the value of the attribute at the provided path at the event frame's start time
        /// </summary>
        /// <param name="path">The path to retrieve the attribute value from</param>
        /// <returns>The value of the attribute</returns>
        public ContentValue GetTargetElementAttributeValueAtStartTime(string path)
        {
            // The time comes from the event frame context, not the target, so the target's value
            // is read at the event frame's start. With a template event frame that time is
            // AFTime.MinValue, and an Invalid event frame context throws here even when the target
            // itself is valid.
            var time = _eventFrameContext.StartTime;
            return GetContentValue(_targetContext.GetAttributeValue(AttributeValueProvider, path, time), path);
        }

        /// <summary>
        /// Gets the file from the attribute of the target at the path provided
        /// </summary>
        /// <param name="path">The path to the file attribute</param>
        /// <returns>A file with name and content</returns>
        public ContentFile GetTargetElementAttributeFile(string path)
        {
            // AFTime.Now only matters when the path resolves to an AFAttribute, because attribute
            // templates are always read without a time.
            var valueContext = _targetContext.GetAttributeValue(AttributeValueProvider, path, AFTime.Now);
            return GetContentFile(valueContext, path);
        }

        /// <summary>
        /// Wraps the selector construction so the static field initializer can build it from a
        /// single version value.
        /// </summary>
        private static IAttributeValueProviderSelector CreateSelector(Version afsdkVersion)
        {
            return new AttributeValueProviderSelector(afsdkVersion);
        }

        /// <summary>
        /// Throws when either the context or its AFValue is null. The label carries the path when
        /// one is given: path "Level" gives AttributeValue:Level, while a null or empty path gives
        /// AttributeValue. IsBad is the inverse of AFValue.IsGood, and DisplayDigits comes from the
        /// context rather than from the value.
        /// </summary>
        private static ContentValue GetContentValue(AFValueContext valueContext, string path = null)
        {
            if (valueContext?.Value == null)
            {
                throw new ContentObjectNotFoundException(string.IsNullOrEmpty(path) ? "AttributeValue" : $"AttributeValue:{path}");
            }

            var afvalue = valueContext.Value;
            return new ContentValue()
            {
                Value = afvalue.Value,
                DisplayDigits = valueContext.DisplayDigits,
                Timestamp = afvalue.Timestamp,
                IsBad = !afvalue.IsGood,
                IsQuestionable = afvalue.Questionable
            };
        }

        /// <summary>
        /// Computes two paths: Path relative to _database and FullPath absolute. For AFAttribute
        /// and AFAttributeTemplate both come from GetPath. Any other IAFAttribute keeps its Name
        /// for both. A missing default UOM gives an empty abbreviation rather than null.
        /// </summary>
        private ContentAttribute GetContentAttribute(IAFAttribute attribute, string path)
        {
            if (attribute == null)
            {
                throw new ContentObjectNotFoundException($"Attribute:{path}");
            }

            UOM defaultUom = attribute.DefaultUOM;
            string shortPath = attribute.Name;
            string fullPath = attribute.Name;

            if (attribute is AFAttribute realAttribute)
            {
                fullPath = realAttribute.GetPath();
                shortPath = realAttribute.GetPath(_database);
            }
            else if (attribute is AFAttributeTemplate attrTemplate)
            {
                fullPath = attrTemplate.GetPath();
                shortPath = attrTemplate.GetPath(_database);
            }

            return new ContentAttribute
            {
                Name = attribute.Name,
                Id = attribute.ID,
                Description = attribute.Description,
                UomAbbrevation = defaultUom != null ? defaultUom.Abbreviation : string.Empty,
                Path = shortPath,
                FullPath = fullPath
            };
        }

        /// <summary>
        /// A null context or value throws AttributeValue:{path}. When the value holds an AFFile,
        /// the result carries its name, its author, an image flag derived from the file name, and
        /// content from DownloadFileLazy. Any other value type yields a ContentFile with only
        /// Content set to AFFileHelper.Empty.
        /// </summary>
        private ContentFile GetContentFile(AFValueContext valueContext, string path)
        {
            if (valueContext?.Value == null)
            {
                throw new ContentObjectNotFoundException($"AttributeValue:{path}");
            }

            var afFile = valueContext?.Value?.Value as AFFile;
            if (afFile != null)
            {
                return new ContentFile
                {
                    FileName = afFile.Name,
                    FileAuthor = afFile.Author,
                    IsImageType = FileHelper.IsImageFileExtension(afFile.Name),
                    Content = AFFileHelper.DownloadFileLazy(afFile)
                };
            }
            else
            {
                return new ContentFile
                {
                    Content = AFFileHelper.Empty
                };
            }
        }

        /// <summary>
        /// Uses the rule's or template's ContentExample as the event frame source and passes the
        /// database along. If ContentExample is null or of another type, the wrapper can fall back
        /// to a temporary event frame in that database.
        /// </summary>
        private EventFrameOrTemplate GetEventFrameContext(AFObject notificationRuleOrTemplate, AFDatabase database)
        {
            if (notificationRuleOrTemplate is AFNotificationRule rule)
            {
                return new EventFrameOrTemplate(rule.ContentExample, database);
            }
            else if (notificationRuleOrTemplate is AFNotificationRuleTemplate template)
            {
                return new EventFrameOrTemplate(template.ContentExample, database);
            }

            return new EventFrameOrTemplate(null, database);
        }

        /// <summary>
        /// Takes the rule's or template's Target. Any other input, or a Target that is neither an
        /// element nor an element template, gives an Invalid target whose members throw
        /// ContentObjectNotFoundException("Target").
        /// </summary>
        private TargetElementOrTemplate GetTargetContext(AFObject notificationRuleOrTemplate)
        {
            if (notificationRuleOrTemplate is AFNotificationRule rule)
            {
                return new TargetElementOrTemplate(rule.Target);
            }
            else if (notificationRuleOrTemplate is AFNotificationRuleTemplate template)
            {
                return new TargetElementOrTemplate(template.Target);
            }

            return new TargetElementOrTemplate(null);
        }

        #region scenario based object wrapper holders
        /// <summary>
        ///  control object for the raw AFNotificationRule or AFNotificationRuleTemplate
        /// </summary>
        private class NotificationRuleOrTemplate
        {
            /// <summary>
            /// Fixed once by InitializeType. Every public member switches on it, and Invalid makes
            /// all of them throw ContentObjectNotFoundException("NotificationRule").
            /// </summary>
            private enum NotificationRuleContextType
            {
                Invalid,
                Instance,
                Template
            }

            private readonly AFObject _rawObject;

            private NotificationRuleContextType _type;

            public NotificationRuleOrTemplate(AFObject rawObject)
            {
                _rawObject = rawObject;
                // _rawObject is readonly, so the kind decided here holds for the wrapper's
                // lifetime.
                InitializeType();
            }

            /// <summary>
            /// Id and GetPath read _rawObject directly for both kinds, since both are AFObject;
            /// Name and Description cast to the concrete type first.
            /// </summary>
            public Guid Id
            {
                get
                {
                    switch (_type)
                    {
                        case NotificationRuleContextType.Instance:
                        case NotificationRuleContextType.Template:
                            return _rawObject.ID;

                        default:
                            throw new ContentObjectNotFoundException("NotificationRule");
                    }
                }
            }

            public string Name
            {
                get
                {
                    switch (_type)
                    {
                        case NotificationRuleContextType.Instance:
                            return RawObjectAsRule.Name;

                        case NotificationRuleContextType.Template:
                            return RawObjectAsTemplate.Name;

                        default:
                            throw new ContentObjectNotFoundException("NotificationRule");
                    }
                }
            }

            public string Description
            {
                get
                {
                    switch (_type)
                    {
                        case NotificationRuleContextType.Instance:
                            return RawObjectAsRule.Description;

                        case NotificationRuleContextType.Template:
                            return RawObjectAsTemplate.Description;

                        default:
                            throw new ContentObjectNotFoundException("NotificationRule");
                    }
                }
            }

            /// <summary>
            /// A template counts as from a template by definition, while a rule reports whether it
            /// was created from one.
            /// </summary>
            public bool IsFromTemplate
            {
                get
                {
                    switch (_type)
                    {
                        case NotificationRuleContextType.Instance:
                            return RawObjectAsRule.HasTemplate;

                        case NotificationRuleContextType.Template:
                            return true;

                        default:
                            throw new ContentObjectNotFoundException("NotificationRule");
                    }
                }
            }

            /// <summary>
            /// The as casts return null for the other kind, which InitializeType uses to classify
            /// the object.
            /// </summary>
            private AFNotificationRule RawObjectAsRule
            {
                get
                {
                    return _rawObject as AFNotificationRule;
                }
            }

            private AFNotificationRuleTemplate RawObjectAsTemplate
            {
                get
                {
                    return _rawObject as AFNotificationRuleTemplate;
                }
            }

            public string GetPath(AFObject relativeFrom)
            {
                switch (_type)
                {
                    case NotificationRuleContextType.Instance:
                    case NotificationRuleContextType.Template:
                        return _rawObject.GetPath(relativeFrom);

                    default:
                        throw new ContentObjectNotFoundException("NotificationRule");
                }
            }

            /// <summary>
            /// Rule is checked before template; null or any other object type ends as Invalid.
            /// </summary>
            private void InitializeType()
            {
                if (RawObjectAsRule != null)
                {
                    _type = NotificationRuleContextType.Instance;
                }
                else if (RawObjectAsTemplate != null)
                {
                    _type = NotificationRuleContextType.Template;
                }
                else
                {
                    _type = NotificationRuleContextType.Invalid;
                }
            }
        }

        /// <summary>
        /// control object for the raw AFEventFrame, AFEventFrameTemplate and temp event frame
        /// </summary>
        private class EventFrameOrTemplate
        {
            /// <summary>
            /// Temporary applies when no event frame or event frame template was supplied but a
            /// database was, so design content still has an event frame to describe.
            /// </summary>
            private enum EventFrameContextType
            {
                Invalid,
                Instance,
                Template,
                Temporary
            }

            private readonly AFObject _rawObject;
            private readonly AFDatabase _database;

            private EventFrameContextType _type;
            /// <summary>
            /// Created lazily by TemporaryEventFrame and reused afterwards; stays null when
            /// _database is null.
            /// </summary>
            private AFEventFrame _tempEventFrame;

            public EventFrameOrTemplate(AFObject rawObject, AFDatabase database = null)
            {
                _rawObject = rawObject;
                _database = database;
                // InitializeType may create the temporary event frame as a side effect, so
                // construction can already touch _database.
                InitializeType();
            }

            /// <summary>
            /// Instance and Template share _rawObject.ID, while Temporary reads the ID of the frame
            /// created in _database.
            /// </summary>
            public Guid ID
            {
                get
                {
                    switch (_type)
                    {
                        case EventFrameContextType.Instance:
                        case EventFrameContextType.Template:
                            return _rawObject.ID;

                        case EventFrameContextType.Temporary:
                            return TemporaryEventFrame.ID;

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
                            return RawObjectAsEventFrame.Name;

                        case EventFrameContextType.Template:
                            return RawObjectAsEventFrameTemplate.Name;

                        case EventFrameContextType.Temporary:
                            return TemporaryEventFrame.Name;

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
                            return RawObjectAsEventFrame.Description;

                        case EventFrameContextType.Template:
                            return RawObjectAsEventFrameTemplate.Description;

                        case EventFrameContextType.Temporary:
                            return TemporaryEventFrame.Description;

                        default:
                            throw new ContentObjectNotFoundException("Event Frame");
                    }
                }
            }

            /// <summary>
            /// Severity is returned as the enum's ToString text for every valid kind.
            /// </summary>
            public string Severity
            {
                get
                {
                    switch (_type)
                    {
                        case EventFrameContextType.Instance:
                            return RawObjectAsEventFrame.Severity.ToString();

                        case EventFrameContextType.Template:
                            return RawObjectAsEventFrameTemplate.Severity.ToString();

                        case EventFrameContextType.Temporary:
                            return TemporaryEventFrame.Severity.ToString();

                        default:
                            throw new ContentObjectNotFoundException("Event Frame");
                    }
                }
            }

            /// <summary>
            /// A template has no real time range, so it reports the widest one: MinValue for start
            /// and MaxValue for end. Callers that use StartTime as a query time therefore ask for
            /// the earliest possible time in template mode.
            /// </summary>
            public AFTime StartTime
            {
                get
                {
                    switch (_type)
                    {
                        case EventFrameContextType.Instance:
                            return RawObjectAsEventFrame.StartTime;

                        case EventFrameContextType.Template:
                            return AFTime.MinValue;

                        case EventFrameContextType.Temporary:
                            return TemporaryEventFrame.StartTime;

                        default:
                            throw new ContentObjectNotFoundException("Event Frame");
                    }
                }
            }

            public AFTime EndTime
            {
                get
                {
                    switch (_type)
                    {
                        case EventFrameContextType.Instance:
                            return RawObjectAsEventFrame.EndTime;

                        case EventFrameContextType.Template:
                            return AFTime.MaxValue;

                        case EventFrameContextType.Temporary:
                            return TemporaryEventFrame.EndTime;

                        default:
                            throw new ContentObjectNotFoundException("Event Frame");
                    }
                }
            }

            /// <summary>
            /// Null whenever the raw object is not an AFEventFrame, including the template and
            /// temporary cases.
            /// </summary>
            private AFEventFrame RawObjectAsEventFrame
            {
                get
                {
                    return _rawObject as AFEventFrame;
                }
            }

            /// <summary>
            /// Only element templates whose InstanceType is AFEventFrame count. An element template
            /// for ordinary elements returns null here, and InitializeType then moves on to the
            /// temporary or Invalid case.
            /// </summary>
            private AFElementTemplate RawObjectAsEventFrameTemplate
            {
                get
                {
                    var template = _rawObject as AFElementTemplate;
                    if (template != null && template.InstanceType == typeof(AFEventFrame))
                    {
                        return template;
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            /// <summary>
            /// Creates the frame on first read when a database exists, named from the localized
            /// resources. Without a database it stays null, which InitializeType turns into
            /// Invalid.
            /// </summary>
            private AFEventFrame TemporaryEventFrame
            {
                get
                {
                    if (_tempEventFrame == null && _database != null)
                    {
                        _tempEventFrame = new AFEventFrame(_database, LocalizedResources.N_TempEventFrameName, null, null, true);
                    }
                    return _tempEventFrame;
                }
            }

            public string GetPath(AFObject relativeFrom)
            {
                switch (_type)
                {
                    case EventFrameContextType.Instance:
                        return RawObjectAsEventFrame.GetPath(relativeFrom);

                    case EventFrameContextType.Template:
                        return RawObjectAsEventFrameTemplate.GetPath(relativeFrom);

                    case EventFrameContextType.Temporary:
                        return TemporaryEventFrame.GetPath(relativeFrom);

                    default:
                        throw new ContentObjectNotFoundException("Event Frame");
                }
            }

            /// <summary>
            /// Resolves a path in three ways. A path starting with two backslashes is looked up
            /// from the PI System; it is tested first because such a path also starts with one
            /// backslash. A path with one backslash is looked up from the database of the event
            /// frame or template. Anything else, including null or empty, is a relative lookup on
            /// the instance or template. A temporary frame returns null for relative paths.
            /// </summary>
            public IAFAttribute GetAttribute(string path)
            {
                try
                {
                    if (!string.IsNullOrEmpty(path) && path.StartsWith("\\\\"))
                    {
                        // With a temporary frame _rawObject is null, so the PI System comes from
                        // _database instead.
                        return AFObject.FindObject(path, (_rawObject ?? _database).PISystem) as IAFAttribute;
                    }
                    else if (!string.IsNullOrEmpty(path) && path.StartsWith("\\"))
                    {
                        // Only Instance uses the event frame's database; every other kind goes
                        // through the template cast.
                        return AFObject.FindObject(path, _type == EventFrameContextType.Instance ? RawObjectAsEventFrame.Database : RawObjectAsEventFrameTemplate.Database) as IAFAttribute;
                    }

                    switch (_type)
                    {
                        case EventFrameContextType.Instance:
                            return AFAttribute.FindAttribute(path, RawObjectAsEventFrame);

                        case EventFrameContextType.Template:
                            return AFAttributeTemplate.FindAttributeTemplate(path, RawObjectAsEventFrameTemplate);

                        case EventFrameContextType.Temporary:
                            return null;

                        default:
                            throw new ContentObjectNotFoundException("Event Frame");
                    }
                }
                catch
                {
                    // Any failure in the block, including the Invalid case's own exception, is
                    // rethrown as the same Event Frame error, so callers see one error shape for
                    // every lookup failure.
                    throw new ContentObjectNotFoundException("Event Frame");
                }
            }

            /// <summary>
            /// Finds the attribute and throws Attribute:{path} when none is found. A real
            /// AFAttribute is read at time when one is given and through the provider's untimed
            /// overload otherwise. An attribute template is always read untimed. Any other
            /// attribute type leaves the context null, which GetContentValue later reports as a
            /// missing value.
            /// </summary>
            public AFValueContext GetAttributeValue(IAttributeValueProvider valueProvider, string path, AFTime? time = null)
            {
                IAFAttribute attribute = GetAttribute(path);

                if (attribute == null)
                {
                    throw new ContentObjectNotFoundException($"Attribute:{path}");
                }

                AFValueContext valueContext = null;

                if (attribute is AFAttribute realAttribute)
                {
                    if (time != null)
                    {
                        valueContext = valueProvider.GetValue(realAttribute, time.Value);
                    }
                    else
                    {
                        valueContext = valueProvider.GetValue(realAttribute);
                    }
                }
                else if (attribute is AFAttributeTemplate attributeTemplate)
                {
                    valueContext = valueProvider.GetValue(attributeTemplate);
                }

                return valueContext;
            }

            /// <summary>
            /// Instance and Template look up the trait on the event frame or its template and share
            /// the private GetAttributeValue below, called without a time. A temporary frame skips
            /// the lookup and returns a placeholder context.
            /// </summary>
            public AFValueContext GetAttributeValueByTrait(IAttributeValueProvider valueProvider, AFAttributeTrait trait)
            {
                AFObject attribute = null;
                switch (_type)
                {
                    case EventFrameContextType.Instance:
                        attribute = GetAttributeOrTemplateByTrait(RawObjectAsEventFrame, trait);
                        return GetAttributeValue(valueProvider, attribute);

                    case EventFrameContextType.Template:
                        AFObject attributeTemplate = GetAttributeOrTemplateByTrait(RawObjectAsEventFrameTemplate, trait);
                        return GetAttributeValue(valueProvider, attributeTemplate);

                    case EventFrameContextType.Temporary:
                        return new AFValueContext()
                        {
                            Value = new AFValue(string.Empty)
                        };

                    default:
                        throw new ContentObjectNotFoundException("Event Frame");
                }
            }

            /// <summary>
            /// Same dispatch as the path-based overload, but it starts from an AFObject. A null
            /// object, meaning no attribute carries the trait, throws plain Attribute.
            /// </summary>
            private AFValueContext GetAttributeValue(IAttributeValueProvider valueProvider, AFObject attributeOrTemplate, AFTime? time = null)
            {
                if (attributeOrTemplate == null)
                {
                    throw new ContentObjectNotFoundException("Attribute");
                }

                AFValueContext valueContext = null;

                if (attributeOrTemplate is AFAttribute realAttribute)
                {
                    if (time != null)
                    {
                        valueContext = valueProvider.GetValue(realAttribute, time.Value);
                    }
                    else
                    {
                        valueContext = valueProvider.GetValue(realAttribute);
                    }
                }
                else if (attributeOrTemplate is AFAttributeTemplate attributeTemplate)
                {
                    valueContext = valueProvider.GetValue(attributeTemplate);
                }

                return valueContext;
            }

            /// <summary>
            /// Order matters: Instance, then Template, then Temporary. The Temporary test reads
            /// TemporaryEventFrame, which creates the frame when _database is set. So any raw
            /// object that is neither an event frame nor an event frame template, including null,
            /// becomes Temporary whenever a database was supplied.
            /// </summary>
            private void InitializeType()
            {
                if (RawObjectAsEventFrame != null)
                {
                    _type = EventFrameContextType.Instance;
                }
                else if (RawObjectAsEventFrameTemplate != null)
                {
                    _type = EventFrameContextType.Template;
                }
                else if (TemporaryEventFrame != null)
                {
                    _type = EventFrameContextType.Temporary;
                }
                else
                {
                    _type = EventFrameContextType.Invalid;
                }
            }

            /// <summary>
            /// Returns an attribute template for an element template, an attribute for an event
            /// frame, and null for anything else.
            /// </summary>
            private AFObject GetAttributeOrTemplateByTrait(AFObject elementTemplateOrEventFrame, AFAttributeTrait trait)
            {
                if (elementTemplateOrEventFrame is AFElementTemplate template)
                {
                    return template.GetAttributeTemplateByTrait(trait);
                }
                else if (elementTemplateOrEventFrame is AFEventFrame eventFrame)
                {
                    return eventFrame.GetAttributeByTrait(trait);
                }

                return null;
            }
        }

        /// <summary>
        /// control object for the raw AFElement and AFElementTemplate
        /// </summary>
        private class TargetElementOrTemplate
        {
            /// <summary>
            /// Invalid covers null and any raw object that is not an AFElement or
            /// AFElementTemplate; every public member then throws
            /// ContentObjectNotFoundException("Target").
            /// </summary>
            private enum TargetType
            {
                Invalid,
                Instance,
                Template
            }

            private readonly AFObject _rawObject;

            private TargetType _type;

            /// <summary>
            /// The kind is decided once here from the readonly raw object and never changes
            /// afterwards.
            /// </summary>
            public TargetElementOrTemplate(AFObject rawObject)
            {
                _rawObject = rawObject;
                InitializeType();
            }

            public Guid ID
            {
                get
                {
                    switch (_type)
                    {
                        case TargetType.Instance:
                        case TargetType.Template:
                            return _rawObject.ID;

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
                            return RawObjectAsElement.Name;

                        case TargetType.Template:
                            return RawObjectAsElementTemplate.Name;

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
                            return RawObjectAsElement.Description;

                        case TargetType.Template:
                            return RawObjectAsElementTemplate.Description;

                        default:
                            throw new ContentObjectNotFoundException("Target");
                    }
                }
            }

            private AFElement RawObjectAsElement
            {
                get
                {
                    return _rawObject as AFElement;
                }
            }

            private AFElementTemplate RawObjectAsElementTemplate
            {
                get
                {
                    return _rawObject as AFElementTemplate;
                }
            }

            /// <summary>
            /// Returns the path relative to relativeFrom; GetContentObjectProvider callers pass the
            /// provider's database, so the result omits the server and database prefix that
            /// GetFullPath keeps.
            /// </summary>
            public string GetPath(AFObject relativeFrom)
            {
                switch (_type)
                {
                    case TargetType.Instance:
                        return RawObjectAsElement.GetPath(relativeFrom);

                    case TargetType.Template:
                        return RawObjectAsElementTemplate.GetPath(relativeFrom);

                    default:
                        throw new ContentObjectNotFoundException("Target");
                }
            }

            /// <summary>
            /// Uses the parameterless GetPath, giving the absolute path with no base object.
            /// </summary>
            public string GetFullPath()
            {
                switch (_type)
                {
                    case TargetType.Instance:
                        return RawObjectAsElement.GetPath();

                    case TargetType.Template:
                        return RawObjectAsElementTemplate.GetPath();

                    default:
                        throw new ContentObjectNotFoundException("Target");
                }
            }

            /// <summary>
            /// Supports the same three path forms as the event frame wrapper, but has no temporary
            /// fallback. The two-backslash form reads _rawObject.PISystem directly, and every
            /// failure in the block, including those of an Invalid target, is rethrown as
            /// ContentObjectNotFoundException("Target").
            /// </summary>
            public IAFAttribute GetAttribute(string path)
            {
                try
                {
                    if (!string.IsNullOrEmpty(path) && path.StartsWith("\\\\"))
                    {
                        return AFObject.FindObject(path, _rawObject.PISystem) as IAFAttribute;
                    }
                    else if (!string.IsNullOrEmpty(path) && path.StartsWith("\\"))
                    {
                        return AFObject.FindObject(path, _type == TargetType.Instance ? RawObjectAsElement.Database : RawObjectAsElementTemplate.Database) as IAFAttribute;
                    }

                    switch (_type)
                    {
                        case TargetType.Instance:
                            return AFAttribute.FindAttribute(path, RawObjectAsElement);

                        case TargetType.Template:
                            return AFAttributeTemplate.FindAttributeTemplate(path, RawObjectAsElementTemplate);

                        default:
                            throw new ContentObjectNotFoundException("Target");
                    }
                }
                catch
                {
                    throw new ContentObjectNotFoundException("Target");
                }
            }

            /// <summary>
            /// Mirrors the event frame version. It throws Attribute:{path} when nothing is found,
            /// makes a timed read only for a real AFAttribute given a time, makes an untimed read
            /// for attribute templates, and returns a null context for other attribute types.
            /// </summary>
            public AFValueContext GetAttributeValue(IAttributeValueProvider valueProvider, string path, AFTime? time = null)
            {
                IAFAttribute attribute = GetAttribute(path);

                if (attribute == null)
                {
                    throw new ContentObjectNotFoundException($"Attribute:{path}");
                }

                AFValueContext valueContext = null;

                if (attribute is AFAttribute realAttribute)
                {
                    if (time != null)
                    {
                        valueContext = valueProvider.GetValue(realAttribute, time.Value);
                    }
                    else
                    {
                        valueContext = valueProvider.GetValue(realAttribute);
                    }
                }
                else if (attribute is AFAttributeTemplate attributeTemplate)
                {
                    valueContext = valueProvider.GetValue(attributeTemplate);
                }

                return valueContext;
            }

            /// <summary>
            /// Element is tested before element template; unlike the event frame wrapper, there is
            /// no temporary fallback for targets.
            /// </summary>
            private void InitializeType()
            {
                if (RawObjectAsElement != null)
                {
                    _type = TargetType.Instance;
                }
                else if (RawObjectAsElementTemplate != null)
                {
                    _type = TargetType.Template;
                }
                else
                {
                    _type = TargetType.Invalid;
                }
            }
        }
        #endregion
    }
}
