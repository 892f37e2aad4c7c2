namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Typed base for content handlers; T is the property enum of the handler, and the untyped int
    /// property is cast to it.
    /// </summary>
    public abstract class ContentHandler<T> : IContentHandler
    {
        /// <summary>
        /// Gets the result of the content request.
        /// </summary>
        /// <param name="property">The requested value.</param>
        /// <param name="contentName">The persisted name of the requested content element. Useful for naming and looking up a result in a dictionary.</param>
        public abstract object GetResult(T property, string contentName);

        /// <inheritdoc />
        public IContentObjectProvider Provider { get; set; }

        /// <inheritdoc />
        public IContentConfigurationStore ConfigStore { get; set; }

        /// <summary>
        /// Provides the runtime information for this content request.
        /// </summary>
        /// <value>The runtime information.</value>
        public NotificationRuntimeInfo RuntimeInfo { get; set; }

        ContextualizedValue IContentHandler.GetResult(int property, string contentName)
        {
            // Boxing the int and unboxing to T only succeeds when T is an int-based enum, or int
            // itself; any other T throws InvalidCastException.
            return GetContextValue((T)(object)property, contentName);
        }

        private ContextualizedValue GetContextValue(T property, string contentName)
        {
            object result = GetResult(property, contentName);
            // Handlers may return a ContextualizedValue directly; any other result, null included,
            // is wrapped as its Value.
            if (result is ContextualizedValue val)
                return val;
            return new ContextualizedValue { Value = result };
        }
    }
}
