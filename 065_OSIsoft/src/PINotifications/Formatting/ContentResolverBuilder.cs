/*
 * Collects content handler types from assemblies by reflection and hands them to resolvers.
 * AddHandlers registers a factory, keyed by the attribute's Guid, for each concrete non-generic
 * IContentHandler type marked with ContentPropertyHandlerAttribute. CreateResolver passes that
 * same dictionary, not a copy, to each new ContentResolver, which calls the factory to get a fresh
 * handler per lookup. Because the dictionary is shared, handlers added after a resolver is created
 * are still visible to it, and the Handlers property lets callers edit it directly.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using NLog;
using OSIsoft.AN;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Factory class of ContentResolver.
    /// </summary>
    public class ContentResolverBuilder
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Holds one factory per content id. The Add below throws ArgumentException when a second
        /// type has the same Guid.
        /// </summary>
        private readonly Dictionary<Guid, Func<IContentHandler>> _handlers = new Dictionary<Guid, Func<IContentHandler>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentResolverBuilder"/> class.
        /// </summary>
        public ContentResolverBuilder()
        {
        }

        /// <summary>
        /// Gets IContentHandler per contentId.
        /// </summary>
        public IDictionary<Guid, Func<IContentHandler>> Handlers => _handlers;

        /// <summary>
        /// Adds content resolvers from Assembly.
        /// </summary>
        /// <param name="assembly">Assembly</param>
        public void AddHandlers(Assembly assembly)
        {
            _Logger.Debug("Adding IContentHandler types in {0}", assembly);

            // GetTypes runs outside the try block, so if the assembly's types cannot be loaded,
            // the exception leaves AddHandlers instead of being logged.
            foreach (var type in assembly.GetTypes())
            {
                // Interfaces report IsAbstract, so this also skips IContentHandler itself. Generic
                // types cannot be created by Activator without type arguments.
                if (type.IsAbstract || type.IsGenericType)
                {
                    continue;
                }

                // Stays null until the attribute is read, which lets the catch tell which log
                // message applies.
                Guid? contentId = null;

                try
                {
                    if (typeof(IContentHandler).IsAssignableFrom(type))
                    {
                        // inherit is false, so the attribute must sit on the class itself. A
                        // handler type without it gets null here, the next line throws, and the
                        // catch logs the type without an id and skips it.
                        var ca = type.GetCustomAttribute<ContentPropertyHandlerAttribute>(false);
                        contentId = ca.ContentId;
                        // The lambda captures this iteration's type. Activator.CreateInstance
                        // needs a public parameterless constructor, and a failure there shows up
                        // only when a resolver calls the factory, not here.
                        Func<IContentHandler> creator = () =>
                        {
                            return (IContentHandler)Activator.CreateInstance(type);
                        };

                        // If duplicate handlers are added an ArgumentException will be thrown.
                        _handlers.Add(ca.ContentId, creator);
                    }
                }
                catch (Exception ex)
                {
                    // A non-null id means the attribute was read, so the failure came from
                    // registration, such as a duplicate Guid. The type registered first for that
                    // id stays.
                    if (contentId != null)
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

        /// <summary>
        /// Create's an instance of IANContentResolver.
        /// </summary>
        /// <param name="provider">IContentObjectProvider</param>
        /// <param name="configStore">IContentConfigurationStore</param>
        /// <param name="runtimeInfo">NotificationRuntimeInfo</param>
        /// <param name="contextProperties">IReadOnlyDictionary of context properties</param>
        /// <returns>IANContentResolver</returns>
        public IANContentResolver CreateResolver(
            IContentObjectProvider provider,
            IContentConfigurationStore configStore,
            NotificationRuntimeInfo runtimeInfo,
            IReadOnlyDictionary<string, object> contextProperties)
        {
            return new ContentResolver(provider, configStore, runtimeInfo, _handlers)
            {
                ContextProperties = contextProperties,
            };
        }
    }
}
