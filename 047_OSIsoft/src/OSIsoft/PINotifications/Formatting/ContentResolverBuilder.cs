/*
 * Finds content handler classes by reflection and builds the GUID-to-factory table that each
 * ContentResolver uses. AddHandlers scans an assembly and registers every concrete, non-generic
 * IContentHandler type under the GUID from its ContentPropertyHandler attribute. Handlers must be
 * added before CreateResolver, which passes this same dictionary to the resolver without copying
 * it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using NLog;

namespace OSIsoft.PINotifications.Formatting
{
    internal class ContentResolverBuilder
    {
        private readonly Dictionary<Guid, Func<IContentHandler>> _handlers = new Dictionary<Guid, Func<IContentHandler>>();

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        public IReadOnlyDictionary<Guid, Func<IContentHandler>> Handlers
        {
            get
            {
                return _handlers;
            }
        }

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
                // Types that could not be loaded appear as null entries in this array, which is
                // why the loop skips nulls.
                types = ex.Types;
            }

            foreach (var type in types)
            {
                // Check for dynamics / compiler generated classes
                if (type == null || type.IsAbstract || type.IsGenericType)
                {
                    continue;                    
                }

                Guid? contentGuid = null;
                try
                {
                    if (typeof(IContentHandler).IsAssignableFrom(type))
                    {
                        // A handler type without the attribute gets null here, so reading
                        // ContentId throws and the type is logged without a GUID and skipped.
                        var attribute = type.GetCustomAttribute<ContentPropertyHandlerAttribute>(false);
                        contentGuid = attribute.ContentId;
                        // Activator.CreateInstance needs a public parameterless constructor; a
                        // missing one only fails when the resolver calls the factory.
                        var creator = new Func<IContentHandler>(() => { return (IContentHandler)Activator.CreateInstance(type); });
                        // A second type with an already used GUID makes Add throw; the first
                        // registration is kept and the warning names the GUID.
                        this._handlers.Add(attribute.ContentId, creator);
                    }
                }
                catch (Exception ex)
                {
                    if (contentGuid != null)
                    {
                        _Logger.Warn(ex, "Could not load content handlers for type={0}, contentId={1}", type, contentGuid);
                    }
                    else
                    {
                        _Logger.Warn(ex, "Could not load content handlers for type={0}", type);
                    }
                }
            }
        }

        public IContentResolver CreateResolver(IContentObjectProvider provider, IContentConfigurationStore configStore, NotificationRuntimeInfo runtimeInfo, IReadOnlyDictionary<string, object> contextProperties)
        {
            // The builder's own dictionary is passed, so handlers added afterwards are also seen
            // by resolvers created earlier.
            return new ContentResolver(provider, configStore, runtimeInfo, this._handlers)
            {
                ContextProperties = contextProperties
            };
        }        
    }
}
