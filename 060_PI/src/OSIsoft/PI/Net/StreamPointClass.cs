namespace OSIsoft.PI.Net
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using OSIsoft.PI.Net.ServiceOperations;
    using OSIsoft.PI.Resources;

    /// <summary>
    /// Defines a current, read only structure of attributes for a point class.
    /// </summary>
    /// <remarks>
    /// A point class has a template of one or more attributes. Those attributes which previously
    /// did not exist on those point class, but are present when this structure is created, appear
    /// in this structure with null values. Conversely those attributes on this point class which
    /// previously existed but are not present when this structure is created, are not present in
    /// this structure.
    /// </remarks>
#pragma warning disable CA1710 // Identifiers should have correct suffix (disregarded for backwards compatibility)
    public class StreamPointClass : IReadOnlyDictionary<StreamAttributeIdentifier, object>
#pragma warning restore CA1710 // Identifiers should have correct suffix
    {
        #region Fields

        /// <summary>
        /// Keys use the default equality of StreamAttributeIdentifier; no custom comparer is given.
        /// </summary>
        private readonly Dictionary<StreamAttributeIdentifier, object> _pointClass;

        #endregion

        #region Constructors

        internal StreamPointClass(
            IEnumerable<KeyValuePair<StreamAttributeIdentifier, object>> attributes)
        {
            // ToDictionary throws ArgumentException if the source repeats an attribute identifier.
            _pointClass = attributes.ToDictionary(attr => attr.Key, attr => attr.Value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Given a point class, performs an action on the point attributes of that point class.
        /// </summary>
        /// <param name="channel">Client channel to use.</param>
        /// <param name="name">Name of point class.</param>
        /// <param name="factory">Factory to create the result from the point attributes of the point class.</param>
        /// <returns>The result of the action performed on the point class.</returns>
        /// <exception cref="ArgumentException">
        /// The specified <para>name</para> is an empty string (""), or contains only white space.
        /// </exception>
        /// <exception cref="ArgumentNullException">The specified <para>channel</para> is <b>nullptr</b>. -or- The specified <para>name</para> is <b>nullptr</b>.</exception>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Argument is checked at beginning of chaining.")]
        public static T Get<T>(ClientChannel channel, string name, Func<IEnumerable<KeyValuePair<StreamAttributeIdentifier, object>>, T> factory)
        {
            // Argument checks run before any server call, so bad input never opens an operation
            // handle.
            if (null == channel)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }

            if (null == name)
            {
                throw new ArgumentNullException(Nonlocalizable.Name);
            }

            if (String.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException(Localizable.StringEmptyOrWhiteSpace, Nonlocalizable.Name);
            }

            // The handle and the returned table are both disposed before returning, whichever path
            // is taken.
            using (OperationHandle handle = new OperationHandle(channel, PIObjectType.User, true))
            {
                //
                // Get the requested point class
                //
                ServiceOperationFactory.Operations.GetPointClasses(handle, name, false, false, out IVariantTableTable pointClasses);
                using (pointClasses)
                {
                    if (handle.Error != null)
                    {
                        // Status -15003 is treated as "point class not found" and yields
                        // default(T), which is null for reference results.
                        if (handle.Status.Code == PIStatus.NotFound)
                        {
                            // Returning no point class is not an error in this case.
                            return default(T);
                        }

                        throw handle.Error;
                    }

                    // A null factory still sends the request and surfaces server errors, but
                    // returns default(T).
                    if (null == factory)
                    {
                        return default(T);
                    }

                    // Single() throws InvalidOperationException unless the server returns exactly
                    // one point class for the name.
                    KeyValuePair<string, IVariantTable> pointClass = pointClasses.Single();
                    using (IVariantTable attributes = pointClass.Value)
                    {
                        // The factory must consume the attributes now; the table is disposed once
                        // it returns, so a lazy enumerable it keeps would outlive its data.
                        return factory(attributes.ToEnumerable());
                    }
                }
            }
        }

        /// <summary>
        /// Gets the read only structure of attributes for the specified point class.
        /// </summary>
        /// <param name="channel">Channel to communicate with the PI system.</param>
        /// <param name="name">Name of the point class to operate on.</param>
        /// <returns>
        /// If successful, a <see cref="Net.StreamPointClass" /> object corresponding to the specified
        /// point class; otherwise <b>null</b> indicating the specified point class does not exist.
        /// </returns>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Argument is checked at beginning of chaining.")]
        public static IReadOnlyDictionary<StreamAttributeIdentifier, object> Get(
            ClientChannel channel,
            string name)
        {
            // Returns a plain Dictionary copy rather than a StreamPointClass; both give null when
            // the class is missing.
            return Get(channel, name, attributes => attributes.ToDictionary(attr => attr.Key, attr => attr.Value));
        }

        /// <summary>
        /// Gets the read only structure of attributes for the specified point class.
        /// </summary>
        /// <param name="channel">Channel to communicate with the PI system.</param>
        /// <param name="name">Name of the point class to operate on.</param>
        /// <returns>
        /// If successful, a <see cref="Net.StreamPointClass" /> object corresponding to the specified
        /// point class; otherwise <b>null</b> indicating the specified point class does not exist.
        /// </returns>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Argument is checked at beginning of chaining.")]
        public static StreamPointClass GetPointClass(
            ClientChannel channel,
            string name)
        {
            return Get(channel, name, attributes => new StreamPointClass(attributes));
        }

        public IEnumerator<KeyValuePair<StreamAttributeIdentifier, object>> GetEnumerator()
        {
            return _pointClass.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IReadOnlyDictionary implementation

        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        /// <value>The number of items in the collection.</value>
        public int Count => _pointClass.Count;

        public bool ContainsKey(StreamAttributeIdentifier key)
        {
            return _pointClass.ContainsKey(key);
        }

        public bool TryGetValue(StreamAttributeIdentifier key, out object value)
        {
            return _pointClass.TryGetValue(key, out value);
        }

        public object this[StreamAttributeIdentifier key] => _pointClass[key];

        public IEnumerable<StreamAttributeIdentifier> Keys => _pointClass.Keys;

        public IEnumerable<object> Values => _pointClass.Values;
        #endregion
    }
}
