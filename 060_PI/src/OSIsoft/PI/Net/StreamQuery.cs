namespace OSIsoft.PI.Net
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using OSIsoft.PI.Resources;

    /// <summary>
    /// Defines a single PI query
    /// </summary>
    /// <remarks>
    /// The query is defined via a collection of stream attribute identifier/value pairs
    /// A StreamQuery should be added to a StreamQueries instance before performing an operation
    /// </remarks>
    [DebuggerDisplay("attributeCount = {Identifiers.Count, nq}")]
    public sealed class StreamQuery : IDisposable
    {
        #region Fields

        /// <summary>
        /// Mirrors the attributes in the table so duplicate checks and Identifiers need not read
        /// the native table.
        /// </summary>
        private readonly HashSet<StreamAttributeIdentifier> _identifiers;
        /// <summary>
        /// Null means the query was disposed or its table handed off; every public member then
        /// throws ObjectDisposedException.
        /// </summary>
        private VariantTable _query;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamQuery"/> class.
        /// </summary>
        public StreamQuery()
        {
            _query = new VariantTable();
            _identifiers = new HashSet<StreamAttributeIdentifier>();
        }

        #endregion

        #region Properties

        internal VariantTable Query
        {
            get
            {
                // The table can be taken only once; after a read the query counts as disposed and
                // the caller owns the table.
                if (null == _query)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
                // Debugger may attempt to force property, so do not null REF
                VariantTable query = _query;
                // With a debugger attached the reference is kept, so a property evaluation in the
                // debugger does not consume the query.
                if (!Debugger.IsAttached)
                {
                    _query = null;
                }

                return query;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds the specified attribute and value conditional to the query.
        /// </summary>
        /// <param name="attribute">The attribute to add</param>
        /// <param name="value">The attribute value to add</param>
        /// <param name="relationalOperator">The relational operator of the value</param>
        /// <exception cref="System.ObjectDisposedException">The query has been finalized and cannot be added.</exception>
        /// <exception cref="System.ArgumentNullException">Either <paramref name="attribute"/> or <paramref name="value"/> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException">The query already contains an entry for <paramref name="attribute"/>.</exception>
        public void Add(StreamAttributeIdentifier attribute, object value, PIRelationalOperator relationalOperator)
        {
            if (null == _query)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            if (null == attribute)
            {
                throw new ArgumentNullException(Nonlocalizable.Attribute);
            }

            if (null == value)
            {
                throw new ArgumentNullException(Nonlocalizable.Value);
            }

            // Each attribute may appear only once per query; use AddOrReplace to change a
            // condition.
            if (_identifiers.Contains(attribute))
            {
                throw new ArgumentException(
                        string.Format(Localizable.DuplicateAttribute, attribute.NativeAttributeName),
                        nameof(attribute));
            }

            // The value is converted to the attribute's type before storing, so a conversion
            // failure leaves the query unchanged.
            object coercedValue = attribute.CoerceType(value);

            // The table is keyed by NativeName here, while Remove uses NativeAttributeName.
            _query.AddAttributeQuery(attribute.NativeName, coercedValue, relationalOperator);
            _identifiers.Add(attribute);
        }

        /// <summary>
        /// Adds or replaces the attribute
        /// </summary>
        /// <param name="attribute">The attribute to add or replace</param>
        /// <param name="value">The attribute value</param>
        /// <param name="relationalOperator">The relational operator of the value</param>
        /// <exception cref="System.ObjectDisposedException">The query has been finalized and cannot be added.</exception>
        /// <exception cref="System.ArgumentNullException">Either <paramref name="attribute"/> or <paramref name="value"/> is <c>null</c>.</exception>
        public void AddOrReplace(StreamAttributeIdentifier attribute, object value, PIRelationalOperator relationalOperator)
        {
            if (null == _query)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            // There is no null check on the attribute; a null reaches Add, which throws
            // ArgumentNullException.
            if (_identifiers.Contains(attribute))
            {
                Remove(attribute);
            }

            Add(attribute, value, relationalOperator);
        }

        /// <summary>
        /// Checks whether or not the specified attribute is present in the query
        /// </summary>
        /// <param name="attribute">The attribute to check for.</param>
        /// <returns>Whether or not the specified attribute is present in the query</returns>
        /// <exception cref="System.ObjectDisposedException">The query has been finalized and cannot be checked.</exception>
        public bool ContainsAttribute(StreamAttributeIdentifier attribute)
        {
            if (null == _query)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            return _identifiers.Contains(attribute);
        }

        /// <summary>
        /// Removes the specified attribute from the query.
        /// </summary>
        /// <param name="attribute">The attribute to remove.</param>
        /// <exception cref="System.ObjectDisposedException">The query has been finalized and cannot be removed.</exception>
        public void Remove(StreamAttributeIdentifier attribute)
        {
            if (null == _query)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            _query.Remove(attribute.NativeAttributeName);
            _identifiers.Remove(attribute);
        }

        /// <summary>
        /// Clears the query.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">The query has been finalized and cannot be cleared.</exception>
        public void Clear()
        {
            if (null == _query)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            _query.Clear();
            _identifiers.Clear();
        }

        /// <summary>
        /// Returns a snapshot array; later adds or removes do not show in it.
        /// </summary>
        internal IReadOnlyCollection<StreamAttributeIdentifier> Identifiers => _identifiers.ToArray();

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Peforms application-defined tasks associated with freeing, releasing, or resetting
        /// <see cref="VariantTable">Variant Table</see> resources.
        /// </summary>
        public void Dispose()
        {
            // Under a debugger disposal is skipped entirely, matching the Query getter that keeps
            // the table there.
            if (Debugger.IsAttached)
                return;

            _query?.Dispose();
        }

        #endregion
    }
}
