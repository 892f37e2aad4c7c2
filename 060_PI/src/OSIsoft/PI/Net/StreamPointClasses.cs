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
    /// Defines a persistent, read only structure of all point classes.
    /// </summary>
    /// <remarks>
    /// The structure is defined via a collection of keys which are the point class names and values
    /// which are a collection of StreamAttributeIdentifier/value pairs. A StreamPointClasses object's
    /// primary use is to act as a "snapshot" of point classes when the structure is created. It may
    /// be passed around between multiple clients rather than having each client allocate its own
    /// intrinsic structures. If the list of all available point classes or the point classes themselves
    /// change, the information in a StreamPointClasses structure may become out of date.
    /// </remarks>
#pragma warning disable CA1710 // Identifiers should have correct suffix (disregarded for backwards compatibility)
    public class StreamPointClasses : IReadOnlyDictionary<string, StreamPointClass>
#pragma warning restore CA1710 // Identifiers should have correct suffix
    {
        #region Fields

        private readonly Dictionary<string, StreamPointClass> _pointClasses;

        #endregion

        #region Constructors

        /// <summary>
        /// Point class names are matched ignoring case under invariant culture; two names differing
        /// only in case make ToDictionary throw.
        /// </summary>
        private StreamPointClasses(IEnumerable<KeyValuePair<string, IEnumerable<KeyValuePair<StreamAttributeIdentifier, object>>>> pointClasses)
        {
            _pointClasses = pointClasses.ToDictionary(pointClass => pointClass.Key,
                                                      pointClass => new StreamPointClass(pointClass.Value),
                                                      StringComparer.InvariantCultureIgnoreCase);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Given a Channel, enumerates over all point classes and applies a factory to each point class.
        /// </summary>
        /// <param name="channel">Channel to communicate with the PI system.</param>
        /// <param name="factory">Factory to apply for each point class.</param>
        /// <exception cref="ArgumentNullException">The specified <para>channel</para> is <b>nullptr</b>.</exception>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Argument is checked at beginning of iterator block.")]
        public static IEnumerable<KeyValuePair<string, T>> Get<T>(ClientChannel channel, Func<IEnumerable<KeyValuePair<StreamAttributeIdentifier, object>>, T> factory)
        {
            // In an iterator block this check runs on the first MoveNext, not at the call; a null
            // channel throws only when enumeration starts.
            if (null == channel)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }

            // The handle and table stay open while the caller enumerates; they are released only
            // when enumeration finishes or the enumerator is disposed.
            using (OperationHandle handle = new OperationHandle(channel, PIObjectType.User, true))
            {
                //
                // Get the requested point classes
                //
                ServiceOperationFactory.Operations.GetPointClasses(handle, Nonlocalizable.Wildcard, false, false, out IVariantTableTable pointClasses);
                using (pointClasses)
                {
                    if (handle.Error != null)
                    {
                        // Status -15003 means no point classes exist, which ends the sequence
                        // empty instead of failing.
                        if (handle.Status.Code == PIStatus.NotFound)
                        {
                            // Returning no point classes is not an error in this case.
                            yield break;
                        }

                        throw handle.Error;
                    }

                    if (null == factory)
                    {
                        yield break;
                    }

                    foreach (KeyValuePair<string, IVariantTable> pointClass in pointClasses)
                    {
                        // Each class's attribute table is disposed as soon as its factory result
                        // is yielded, before the next class is read.
                        using (IVariantTable attributes = pointClass.Value)
                        {
                            // The factory must copy what it needs; anything it holds from the
                            // enumerable is invalid after this item.
                            yield return new KeyValuePair<string, T>(pointClass.Key, factory(attributes.ToEnumerable()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets all point classes.
        /// </summary>
        /// <param name="channel">Channel to communicate with the PI system.</param>
        /// <returns>All the point classes in the data store.</returns>
        /// <exception cref="ArgumentNullException">The specified <para>channel</para> is <b>nullptr</b>.</exception>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Argument is checked at helper methods.")]
        public static IReadOnlyDictionary<string, IReadOnlyDictionary<StreamAttributeIdentifier, object>> Get(
            ClientChannel channel)
        {
            // ToDictionary forces the whole enumeration here, so the server handle is closed
            // before this returns. Names are compared case-sensitively in this result.
            return Get(channel, attributes => attributes.ToDictionary(attr => attr.Key, attr => attr.Value))
                   .ToDictionary(pointClass => pointClass.Key, pointClass => pointClass.Value as IReadOnlyDictionary<StreamAttributeIdentifier, object>);
        }

        /// <summary>
        /// Gets all point classes.
        /// </summary>
        /// <param name="channel">Channel to communicate with the PI system.</param>
        /// <returns>All the point classes in the data store.</returns>
        /// <exception cref="ArgumentNullException">The specified <para>channel</para> is <b>nullptr</b>.</exception>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Argument is checked at helper methods.")]
        public static StreamPointClasses GetPointClasses(
            ClientChannel channel)
        {
            // The identity factory hands back the live attribute enumerable; it works only because
            // the constructor copies each class while enumerating, before its table is disposed.
            IEnumerable<KeyValuePair<string, IEnumerable<KeyValuePair<StreamAttributeIdentifier, object>>>> allPointClasses = Get(channel, pointClass => pointClass);

            return new StreamPointClasses(allPointClasses);
        }

        public IEnumerator<KeyValuePair<string, StreamPointClass>> GetEnumerator()
        {
            return _pointClasses.GetEnumerator();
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
        public int Count => _pointClasses.Count;

        public bool ContainsKey(string key)
        {
            return _pointClasses.ContainsKey(key);
        }

        public bool TryGetValue(string key, out StreamPointClass value)
        {
            return _pointClasses.TryGetValue(key, out value);
        }

        public StreamPointClass this[string key] => _pointClasses[key];

        public IEnumerable<string> Keys => _pointClasses.Keys;

        public IEnumerable<StreamPointClass> Values => _pointClasses.Values;
        #endregion
    }
}
