using System;
using NLog;
using NLog.Fluent;
using OSIsoft.AN;
using OSIsoft.AN.Notification;
using OSIsoft.PINotifications.Formatting;
using System.Collections.Generic;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Handles return of content during MessageFormatter.format Evaluation. This class is
    /// compatible with PI Notificaions 3.0 Content Handling patterns.
    /// </summary>
    public class ContentResolver : IANContentResolver
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        private readonly IContentObjectProvider _provider;
        private readonly IContentConfigurationStore _contentConfigStore;
        private readonly NotificationRuntimeInfo _runtimeInfo;
        /// <summary>
        /// The handler map comes from the builder and is shared by reference, so handlers added to
        /// the builder later are also seen here.
        /// </summary>
        private readonly IReadOnlyDictionary<Guid, Func<IContentHandler>> _handlers;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentResolver"/> class.
        /// </summary>
        /// <param name="provider">Handler which allows the caller to query notification content</param>
        /// <param name="configStore">Provider which fetches content configuration items</param>
        /// <param name="runtimeInfo">Notification runtime information like evaluation time</param>
        /// <param name="handlers">Dictionary of handler factory methods</param>
        public ContentResolver(
            IContentObjectProvider provider,
            IContentConfigurationStore configStore,
            NotificationRuntimeInfo runtimeInfo,
            IReadOnlyDictionary<Guid, Func<IContentHandler>> handlers)
        {
            _provider = provider;
            _contentConfigStore = configStore;
            _runtimeInfo = runtimeInfo;
            _handlers = handlers;
        }

        /// <summary>
        /// Gets or sets properties for context like plugin ID.
        /// </summary>
        public IReadOnlyDictionary<string, object> ContextProperties { get; set; }

        /// <summary>
        /// Returns the notification Formatted string, defined by FormatSettings.
        /// The flow will be retrieving the PI resource with the API's getResult(ID,name) to get the raw resource_value.
        /// Then return the formatted_value by formatObject(raw_resource_value)
        /// </summary>
        /// <param name="evaluationInfo">Information required for evaluation.</param>
        /// <param name="formatSettings">Formatting settings such as datetime and array.</param>
        /// <returns>Formatted string</returns>
        public string GetFormattedResult(ContentEvaluationInfo evaluationInfo, ANFormatSettings formatSettings)
        {
            _Logger.Trace()
                .Message("Getting formatted content result for content: {0}", evaluationInfo)
                .Properties(ContextProperties)
                .Write();

            // The raw value is resolved first, then converted to text with the caller's date and
            // array settings.
            object resource_value = GetRawResultInternal(evaluationInfo);

            return formatSettings.FormatObject(resource_value);
        }

        /// <summary>
        /// Get the raw resource value for PI resource [attribute, elementtemplate, event frame, PI database].
        /// </summary>
        /// <param name="evaluationInfo">Information required for evaluation.</param>
        /// <returns>Content Object</returns>
        public object GetRawResult(ContentEvaluationInfo evaluationInfo)
        {
            _Logger.Trace()
                .Message("Getting raw content result for content: {0}", evaluationInfo)
                .Properties(ContextProperties)
                .Write();

            return GetRawResultInternal(evaluationInfo);
        }

        /// <summary>
        /// Internal raw resource value method.
        /// </summary>
        /// <param name="evaluationInfo">Information required for evaluation.</param>
        /// <returns>Object value of the Content resource. Ex. Event Name = "Reactor101ShutDown (Jul 12 2019 08:45:17)"</returns>
        public object GetRawResultInternal(ContentEvaluationInfo evaluationInfo)
        {
            var contentId = evaluationInfo.Id;
            var name = evaluationInfo.Name;
            var property = evaluationInfo.PropertyId;

            // The content id picks a handler factory; each call makes a new handler, so no state
            // is carried over between placeholders.
            if (_handlers.TryGetValue(contentId, out Func<IContentHandler> factory))
            {
                IContentHandler handler = factory();
                // The provider, store and runtime info must be set before GetResult, because the
                // handlers read them there.
                handler.Provider = _provider;
                handler.ConfigStore = _contentConfigStore;
                handler.RuntimeInfo = _runtimeInfo;

                object value;
                try
                {
                    value = handler.GetResult(property, name);
                }
                catch (ContentException ex)
                {
                    // The exception object is logged only when an inner cause exists, keeping
                    // trace output short for plain misses.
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

                    value = _contentConfigStore.GetContentConfiguration().ContentNotFoundMessage;
                }

                return value;
            }

            _Logger.Debug()
                .Message("Could not find content handler for Id:{0}, Property:{1}, Name:{2}", contentId, property, name)
                .Properties(ContextProperties)
                .Write();

            // An unregistered content id is a hard failure, unlike a missing resource, which gets
            // the not-found text.
            throw new ArgumentException("Content type could not be handled: " + contentId, "contentID");
        }
    }
}
