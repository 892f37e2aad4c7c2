/*
 * Evaluates content requests for one notification and remembers each result by its evaluation key,
 * using ContentEvaluationInfoComparer. An uncached request finds a handler factory by the content
 * GUID, builds a new handler, gives it the provider, config store and runtime info, then calls
 * GetResult with the property and name. A missing handler or a ContentException turns into the
 * configured "content not found" message, which is cached like any other result. Every log entry
 * carries ContextProperties.
 */
using System;
using System.Collections.Generic;
using OSIsoft.PINotifications.Formatting.Content;
using OSIsoft.PINotifications.Formatting.Content.Metadata;
using NLog;
using NLog.Fluent;

namespace OSIsoft.PINotifications.Formatting
{
    internal class ContentResolver : IContentResolver
    {
        private readonly IContentObjectProvider _provider;

        private readonly IContentConfigurationStore _contentConfigStore;

        private readonly NotificationRuntimeInfo _runtimeInfo;

        private readonly IReadOnlyDictionary<Guid, Func<IContentHandler>> _handlers;

        /// <summary>
        /// Fallback messages are stored here too, so a failed lookup is not retried for the life of
        /// this resolver.
        /// </summary>
        private readonly Dictionary<ContentEvaluationInfo, ContextualizedValue> _cache;

        /// <summary>
        /// The configuration is read at most once, and only when a fallback message is first
        /// needed.
        /// </summary>
        private readonly Lazy<ContentGlobalConfiguration> _contentConfig;

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        private static readonly IContentMetadataResolver _Resolver = ContentMetadataResolver.Instance;

        /// <summary>
        /// Set by ContentResolverBuilder.CreateResolver and attached to every log entry written
        /// here.
        /// </summary>
        private IReadOnlyDictionary<string, object> _contextProperties;

        public ContentResolver(IContentObjectProvider provider, IContentConfigurationStore configStore, NotificationRuntimeInfo runtimeInfo, 
                               IReadOnlyDictionary<Guid, Func<IContentHandler>> handlers)
        {
            _provider = provider;
            _contentConfigStore = configStore;
            _runtimeInfo = runtimeInfo;
            _handlers = handlers;
            _cache = new Dictionary<ContentEvaluationInfo, ContextualizedValue>(ContentEvaluationInfoComparer.Instance);

            _contentConfig = new Lazy<ContentGlobalConfiguration>(() => 
            {
                return configStore.GetContentConfiguration();
            });            
        }

        public IReadOnlyDictionary<string, object> ContextProperties
        {
            get
            {
                return _contextProperties;
            }
            set
            {
                _contextProperties = value;
            }
        }

        /// <summary>
        /// Returns the value of the given content, evaluating it only the first time it is requested.
        /// </summary>
        /// <param name="evaluationInfo">Information about the item to be evaluated. This includes
        /// the GUID of the type \ content, the property id for that type, and the name.
        /// This name is the name of the actual instance of the type, e.g. Name, Trigger name etc.</param>
        /// <returns>The evaluated value, or the configured "content not found" message.</returns>
        public ContextualizedValue GetResult(ContentEvaluationInfo evaluationInfo)
        {
            // The cache is checked before logging, so the trace line can report whether the value
            // was already known.
            bool present = this._cache.TryGetValue(evaluationInfo, out ContextualizedValue result);

            // Metadata is only looked up while trace logging is on, so normal runs avoid that
            // extra resolution.
            if (_Logger.IsTraceEnabled)
            {
                var meta = _Resolver.GetContentProperty(evaluationInfo.Id, evaluationInfo.PropertyId);
                if (meta == null)
                {
                    _Logger.Trace()
                            .Message("Getting raw content result for unknown content: {0}. In cache:{1}",
                                    evaluationInfo,
                                    present)
                            .Properties(ContextProperties)
                            .Write();
                }
                else
                {
                    // Joins the content type and property names with a colon, so type "Target"
                    // with property "Name" logs as "Target:Name".
                    string contentName = meta.ContentTypeInfo.Name + ":" + meta.Name;
                    _Logger.Trace()
                            .Message("Getting raw content result for content '{0}': {1}. In cache:{2}",
                                    contentName,
                                    evaluationInfo,
                                    present)
                            .Properties(ContextProperties)
                            .Write();   
                }
            }
            
            if (present)
            {
                return result;
            }

            result = GetRawResultInternal(evaluationInfo);
            // Stored even when it holds the fallback message.
            _cache[evaluationInfo] = result;
            return result;
        }

        private ContextualizedValue GetRawResultInternal(ContentEvaluationInfo evaluationInfo)
        {
            var guid = evaluationInfo.Id;
            var name = evaluationInfo.Name;
            var property = evaluationInfo.PropertyId;

            if (this._handlers.TryGetValue(guid, out Func<IContentHandler> activator))
            {
                // Each uncached request gets a new handler instance, and its three properties must
                // be set before GetResult because handlers read them inside it.
                IContentHandler handler = activator();
                
                handler.Provider = this._provider;
                handler.ConfigStore = this._contentConfigStore;
                handler.RuntimeInfo = this._runtimeInfo;

                ContextualizedValue result;

                try
                {
                    result = handler.GetResult(property, name);
                }
                catch (ContentException ex)
                {
                    // When there is an inner cause, the whole exception goes into the trace entry;
                    // otherwise only the type name and message are logged.
                    if (ex.InnerException != null)
                    {
                        _Logger.Trace()
                            .Exception(ex)
                            .Message("Content exception {0}: {1}", ex.GetType().Name, ex.Message)
                            .Properties(ContextProperties)
                            .Write();
                    }
                    else
                    {
                        _Logger.Trace()
                            .Message("Content exception {0}: {1}", ex.GetType().Name, ex.Message)
                            .Properties(ContextProperties)
                            .Write();
                    }
                    
                    // A ContentException replaces the value with the configured message instead of
                    // failing the whole notification.
                    result = new ContextualizedValue() { Value = this._contentConfig.Value.ContentNotFoundMessage };
                }

                return result;
            }
            else
            {
                // A GUID with no registered handler is logged at Debug level and answered with the
                // same fallback message as a ContentException.
                _Logger.Debug()
                    .Message("Could not find content handler for Id:{0}, Property:{1}, Name:{2}", guid, property, name)
                    .Properties(ContextProperties)
                    .Write();
                
                return new ContextualizedValue { Value = this._contentConfig.Value.ContentNotFoundMessage };
            }
        }
    }
}
