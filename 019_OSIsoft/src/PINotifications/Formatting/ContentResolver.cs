/*
 * Turns a content evaluation request into a ContextualizedValue by finding the handler registered
 * for the request's content id and asking it for one property. Results are cached per resolver
 * instance, keyed by ContentEvaluationInfo under ContentEvaluationInfoComparer, so a repeated
 * request reaches its handler only once. A missing handler and a ContentException both yield the
 * configured content-not-found message, and that fallback is cached like any other result.
 */
using System;
using System.Collections.Generic;
using NLog;
using NLog.Fluent;
using OSIsoft.AN.Notification.Content;
using OSIsoft.PINotifications.Formatting.Content;
using OSIsoft.PINotifications.Formatting.Content.Metadata;

namespace OSIsoft.PINotifications.Formatting
{
	public class ContentResolver : IContentResolver
	{
		private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
		private static readonly IContentMetadataResolver _Resolver = ContentMetadataResolver.Instance;
		private readonly IContentObjectProvider _provider;
		private readonly IContentConfigurationStore _contentConfigStore;
		private readonly NotificationRuntimeInfo _runtimeInfo;
		private readonly IReadOnlyDictionary<Guid, Func<IContentHandler>> _handlers;
		/// <summary>
		/// Lives as long as the resolver and is never evicted. Only values returned from
		/// GetRawResultInternal are stored, so an exception other than ContentException propagates
		/// and leaves no entry.
		/// </summary>
		private readonly Dictionary<ContentEvaluationInfo,ContextualizedValue> _cache;
		private readonly Lazy<ContentGlobalConfiguration> _contentConfig;

		public ContentResolver(IContentObjectProvider provider, IContentConfigurationStore configStore, NotificationRuntimeInfo runtimeInfo, IReadOnlyDictionary<Guid, Func<IContentHandler>> handlers)
		{
			_provider = provider;
			_contentConfigStore = configStore;
			_runtimeInfo = runtimeInfo;
			_handlers = handlers;
			_cache = new Dictionary<ContentEvaluationInfo, ContextualizedValue>(ContentEvaluationInfoComparer.Instance);
			// The configuration is read from the store only the first time a fallback message is
			// needed.
			_contentConfig = new Lazy<ContentGlobalConfiguration>(() => configStore.GetContentConfiguration());
		}

		public IReadOnlyDictionary<string, object> ContextProperties { get; set; }

		public ContextualizedValue GetResult(ContentEvaluationInfo evaluationInfo)
		{
			var cached = _cache.TryGetValue(evaluationInfo, out var result);
			// The metadata lookup for the log text runs only when trace logging is on. The cache
			// lookup comes first so the message can report whether the result was cached.
			if (_Logger.IsTraceEnabled)
			{
				var propInfo = _Resolver.GetContentProperty(evaluationInfo.Id, evaluationInfo.PropertyId);
				if (propInfo == null)
				{
					_Logger.Trace().Message("Getting raw content result for unknown content: {0}. In cache:{1}", evaluationInfo, cached).Properties(ContextProperties).Write();
				}
				else
				{
					var name = propInfo.ContentTypeInfo.Name + ":" + propInfo.Name;
					_Logger.Trace().Message("Getting raw content result for content '{0}': {1}. In cache:{2}", name, evaluationInfo, cached).Properties(ContextProperties).Write();
				}
			}
			if (cached)
			{
				return result;
			}
			result = GetRawResultInternal(evaluationInfo);
			_cache[evaluationInfo] = result;
			return result;
		}

		private ContextualizedValue GetRawResultInternal(ContentEvaluationInfo evaluationInfo)
		{
			Guid contentId = evaluationInfo.Id;
			string name = evaluationInfo.Name;
			int propertyId = evaluationInfo.PropertyId;
			if (_handlers.TryGetValue(contentId, out var factory))
			{
				// A new handler is built on every cache miss and given the provider, store and
				// runtime info before GetResult runs, because the handlers read these properties.
				var provider = factory();
				provider.Provider = _provider;
				provider.ConfigStore = _contentConfigStore;
				provider.RuntimeInfo = _runtimeInfo;
				ContextualizedValue result;
				try
				{
					result = provider.GetResult(propertyId, name);
				}
				catch (ContentException ex)
				{
					// The exception object is attached to the log entry only when it wraps an
					// inner cause.
					if(ex.InnerException != null)
						_Logger.Trace().Exception(ex).Message("Content exception {0}: {1}", ex.GetType().Name, ex.Message).Properties(ContextProperties).Write();
					else
						_Logger.Trace().Message("Content exception {0}: {1}", ex.GetType().Name, ex.Message).Properties(ContextProperties).Write();
					result = new ContextualizedValue { Value = _contentConfig.Value.ContentNotFoundMessage };
				}
				return result;
			}

			_Logger.Debug().Message("Could not find content handler for Id:{0}, Property:{1}, Name:{2}", contentId, propertyId, name).Properties(ContextProperties).Write();
			return new ContextualizedValue { Value = _contentConfig.Value.ContentNotFoundMessage };
		}
	}
}
