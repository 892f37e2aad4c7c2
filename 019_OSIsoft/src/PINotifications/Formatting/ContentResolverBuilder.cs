/*
 * Collects handler factories by scanning an assembly for concrete, non-generic IContentHandler
 * types and keying each one by the GUID on its ContentPropertyHandler attribute. CreateResolver
 * gives every resolver this same dictionary, not a copy, so handlers added later are also visible
 * to resolvers already created.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using NLog;

namespace OSIsoft.PINotifications.Formatting
{
	public class ContentResolverBuilder
	{
		private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
		private readonly Dictionary<Guid, Func<IContentHandler>> _handlers = new Dictionary<Guid, Func<IContentHandler>>();

		public ContentResolverBuilder()
		{
		}

		public IReadOnlyDictionary<Guid, Func<IContentHandler>> Handlers => _handlers;

		public static void AddStandardAssemblies(ContentResolverBuilder builder)
		{
			builder.AddHandlers(typeof(IContentHandler).Assembly);
		}

		public void AddHandlers(Assembly assembly)
		{
			_Logger.Debug("Adding IContentHandler types in {0}", assembly);
			Type[] types;
			try
			{
				types = assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException ex)
			{
				// When some types fail to load, those that did load are still scanned; the failed
				// slots are null and are skipped below.
				types = ex.Types;
			}

			foreach (var type in types)
			{
				if (type == null || type.IsAbstract || type.IsGenericType)
					continue;

				Guid? contentId = null;
				try
				{
					if (typeof(IContentHandler).IsAssignableFrom(type))
					{
						ContentPropertyHandlerAttribute handlerAttribute = type.GetCustomAttribute<ContentPropertyHandlerAttribute>(false);
						// A type without the attribute fails here with contentId still null. A
						// duplicate id makes Add throw after contentId is set, so the first
						// registration is kept and the warning names the id.
						contentId = handlerAttribute.ContentId;
						// Each call creates a new instance, which needs a public parameterless
						// constructor.
						Func<IContentHandler> factory = () => (IContentHandler)Activator.CreateInstance(type);
						_handlers.Add(handlerAttribute.ContentId, factory);
					}
				}
				catch (Exception ex)
				{
					if (contentId.HasValue)
					{
						_Logger.Warn(ex, "Could not load content handlers for type={0}, contentId={1}", type, contentId);
					}
					else
					{
						_Logger.Warn(ex, "Could not load content handlers for type={0}", type);
					}
				}
			}
		}

		public IContentResolver CreateResolver(IContentObjectProvider provider, IContentConfigurationStore configStore,
			NotificationRuntimeInfo runtimeInfo, IReadOnlyDictionary<string, object> contextProperties)
		{
			return new ContentResolver(provider, configStore, runtimeInfo, _handlers) { ContextProperties = contextProperties};
		}
	}
}
