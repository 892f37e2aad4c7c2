using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.PI.Collections;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Resources;
using System.Threading.Tasks;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// static functions to access a PI Server
    /// </summary>
    public sealed class StreamDirectory
    {
        #region constants

        /// <summary>
        /// Default number of streams per block, used by every overload that is not given a block
        /// size.
        /// </summary>
        internal const int DefaultBlockSize = 10000;

        #endregion

        #region IEnumerables

        #region FindStreams{Async} with default attributes

        /// <summary>
        /// Asynchronously retrieves the streams for the given tag pattern, using the default point source '*', and the given block size.
        /// The only new block is the one containing the results; once the block has been yielded, the reference is terminated.
        /// </summary>
        /// <remarks>
        /// It is valid to use a searchstring similar to the syntax of a Win32 &quot;file find&quot; '*' and '?' operations.
        /// The underlying sdk is case insensitive. The PI Server applies the '*' operator on a tag name to take any string; whereas
        /// the '?' single character wildcard is normalized and replaced by '*' by the PI3.4.370 server.  The SDK reponse for FindPIPoints
        /// uses wildcards differently than the PI Server; both the single character wildcard '_' (the single match) and the match more
        /// than the single character wildcard '*' has a match more than single character support.  The search tagPattern string is taken as is,
        /// no respect is offered for '\' to escape a wildcard.
        /// </remarks>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="tagPattern">pattern to match; cannot be null or empty</param>
        /// <param name="pointSource">point source to match; cannot be null or empty</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns>Streams matching the tag pattern</returns>
        public static IEnumerable<Task<IEnumerable<Stream>>> FindStreamsAsync(ClientChannel channel, string tagPattern, string pointSource = "*", int blockSize = DefaultBlockSize)
        {
            // This method is an iterator, so these argument checks run on the first MoveNext, not
            // when the method is called. A null argument surfaces only when the caller starts
            // enumerating.
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( tagPattern == null )
                throw new ArgumentNullException("tagPattern");
            if ( pointSource == null )
                throw new ArgumentNullException("pointSource");
            // A block size of zero or less is rejected because each block must hold at least one
            // stream.
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            // The usings nest so that the search is disposed before the query it reads from. Both
            // stay alive until the caller finishes the enumeration or disposes the enumerator.
            using( var query = new StreamQueries(tagPattern, pointSource) )
            using( var search = new StreamSearch<Stream>(channel, query, TakeStreamOnly, blockSize, StreamSearchDefaultAttributes.NameAndID) )
            {
                // Each yielded item is a task for one block. The search is disposed when the
                // enumeration ends, whether or not those tasks have completed.
                foreach( var block in search.FindStreamsAsync() )
                    yield return block;
            }

            yield break;
        }

        /// <summary>
        /// Factory for the plain Stream overloads. It ignores the attribute pairs and returns the
        /// stream itself, so only the attributes requested by NameAndID are fetched.
        /// </summary>
        static Stream TakeStreamOnly(Stream stream, IEnumerable<KeyValuePair<StreamAttributeIdentifier, object>> attributes)
        {
            return stream;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified attribute, in order of the conditions, using the given block size.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="attribute">attribute to search on</param>
        /// <param name="conditions">conditions to evaluate based on the attribute</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns>Streams sorted by the order of the conditions</returns>
        /// <seealso cref="OSIsoft.PI.Net.PIPoint.StreamAttributes" />
        public static IEnumerable<Task<IEnumerable<Stream>>> FindStreamsAsync(ClientChannel channel, StreamAttributeIdentifier attribute, IList<object> conditions, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( attribute == null )
                throw new ArgumentNullException("attribute");
            if ( conditions == null )
                throw new ArgumentNullException("conditions");
            // An empty condition list is rejected here with a localized message. A null list is
            // rejected by the check above.
            if ( conditions.Count == 0 )
                throw new ArgumentException(Localizable.StreamDirectory_FindStreams_empty_list, "conditions");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            // The query is built from one attribute and its ordered conditions. The results follow
            // the order of the conditions.
            using( var query = new StreamQueries(attribute, conditions) )
            using( var search = new StreamSearch<Stream>(channel, query, TakeStreamOnly, blockSize, StreamSearchDefaultAttributes.NameAndID) )
            {
                foreach( var block in search.FindStreamsAsync() )
                    yield return block;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <remarks>
        /// Each query will return attribute/value pairs which will be used in an AND operation with the results of other queries.
        /// </remarks>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="query">condition to evaluate based on the attribute/values</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns></returns>
        public static IEnumerable<Task<IEnumerable<Stream>>> FindStreamsAsync(ClientChannel channel, IDictionary<StreamAttributeIdentifier,object> query, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( query == null )
                throw new ArgumentNullException("query");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            // The local is named queryData so it does not clash with the dictionary parameter
            // named query.
            using( var queryData = new StreamQueries(query) )
            using( var search = new StreamSearch<Stream>(channel, queryData, TakeStreamOnly, blockSize, StreamSearchDefaultAttributes.NameAndID) )
            {
                foreach( var block in search.FindStreamsAsync() )
                    yield return block;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="queries">sequence of attribute/values pairs based on which matching streams are retrieved</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns></returns>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <remarks>
        /// Each query will return attribute/value pairs which will be used in an AND operation with the results of other queries.
        /// </remarks>
        public static IEnumerable<Task<IEnumerable<Stream>>> FindStreamsAsync(ClientChannel channel, IEnumerable<IDictionary<StreamAttributeIdentifier, object>> queries, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( queries == null )
                throw new ArgumentNullException("queries");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var queryData = new StreamQueries(queries) )
            using( var search = new StreamSearch<Stream>(channel, queryData, TakeStreamOnly, blockSize, StreamSearchDefaultAttributes.NameAndID) )
            {
                foreach( var block in search.FindStreamsAsync() )
                    yield return block;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="query">condition to evaluate based on the attribute/values</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns></returns>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        public static IEnumerable<Task<IEnumerable<Stream>>> FindStreamsAsync(ClientChannel channel, StreamQuery query, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( query == null )
                throw new ArgumentNullException("query");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            // A single query is wrapped in a one-element array so it takes the same path as the
            // sequence overloads.
            using( var search = new StreamSearch<Stream>(channel, new[] { query }, TakeStreamOnly, blockSize, StreamSearchDefaultAttributes.NameAndID) )
            {
                foreach( var block in search.FindStreamsAsync() )
                    yield return block;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="queries">sequence of queries used to evaluate the search criteria determining the matching streams</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns></returns>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        public static IEnumerable<Task<IEnumerable<Stream>>> FindStreamsAsync(ClientChannel channel, IEnumerable<StreamQuery> queries, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( queries == null )
                throw new ArgumentNullException("queries");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            // The queries are materialized once so the search never enumerates the caller's
            // sequence twice. A sequence that is already a read-only collection is used as it is,
            // not copied.
            var reads = queries as IReadOnlyCollection<StreamQuery> ?? queries.ToList();

            using( var search = new StreamSearch<Stream>(channel, reads, TakeStreamOnly, blockSize, StreamSearchDefaultAttributes.NameAndID) )
            {
                foreach( var block in search.FindStreamsAsync() )
                    yield return block;
            }

            yield break;
        }

        #endregion

        #region FindStreams{Async} with custom attributes

        /// <summary>
        /// Asynchronously retrieves the streams for the given tag pattern and point source, returning the requested attributes, using the given block size.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <remarks>
        /// It is valid to use a searchstring similar to the syntax of a Win32 &quot;file find&quot; '*' and '?' operations.
        /// The underlying sdk is case insensitive. The PI Server applies the '*' operator on a tag name to take any string; whereas
        /// the '?' single character wildcard is normalized and replaced by '*' by the PI3.4.370 server.  The SDK reponse for FindPIPoints
        /// uses wildcards differently than the PI Server; both the single character wildcard '_' (the single match) and the match more
        /// than the single character wildcard '*' has a match more than single character support.  The search tagPattern string is taken as is,
        /// no respect is offered for '\' to escape a wildcard.
        /// </remarks>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="tagPattern">pattern to match; cannot be null or empty</param>
        /// <param name="attributes">attributes of each stream to return</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns>Streams matching the tag pattern</returns>
        public static IEnumerable<Task<IEnumerable<T>>> FindStreamsAsync<T>(ClientChannel channel, string tagPattern, IEnumerable<StreamAttributeIdentifier> attributes, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            // This method is not an iterator, but it returns one. Its argument checks are
            // therefore also deferred until enumeration.
            return FindStreamsAsync(channel, tagPattern, Nonlocalizable.Wildcard, attributes, factory, blockSize);
        }

        /// <summary>
        /// Asynchronously retrieves the streams for the given tag pattern and point source, returning the requested attributes, using the given block size.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <remarks>
        /// It is valid to use a searchstring similar to the syntax of a Win32 &quot;file find&quot; '*' and '?' operations.
        /// The underlying sdk is case insensitive. The PI Server applies the '*' operator on a tag name to take any string; whereas
        /// the '?' single character wildcard is normalized and replaced by '*' by the PI3.4.370 server.  The SDK reponse for FindPIPoints
        /// uses wildcards differently than the PI Server; both the single character wildcard '_' (the single match) and the match more
        /// than the single character wildcard '*' has a match more than single character support.  The search tagPattern string is taken as is,
        /// no respect is offered for '\' to escape a wildcard.
        /// </remarks>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="tagPattern">pattern to match; cannot be null or empty</param>
        /// <param name="pointSource">point source to match; cannot be null or empty</param>
        /// <param name="attributes">attributes of each stream to return</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns>Streams matching the tag pattern</returns>
        public static IEnumerable<Task<IEnumerable<T>>> FindStreamsAsync<T>(ClientChannel channel, string tagPattern, string pointSource, IEnumerable<StreamAttributeIdentifier> attributes, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( tagPattern == null )
                throw new ArgumentNullException("tagPattern");
            if ( pointSource == null )
                throw new ArgumentNullException("pointSource");
            if ( attributes == null )
                throw new ArgumentNullException("attributes");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var query = new StreamQueries(tagPattern, pointSource) )
            using( var search = new StreamSearch<T>(channel, query, factory, blockSize, StreamSearchDefaultAttributes.StreamProperties, attributes) )
            {
                foreach( var block in search.FindStreamsAsync() )
                    yield return block;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified attribute, in order of the conditions, using the given block size.
        /// Custom attributes can be retrieved.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="attribute">attribute to search on</param>
        /// <param name="conditions">conditions to evaluate based on the attribute</param>
        /// <param name="attributes">attributes of each stream to return</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns>Streams sorted by the order of the conditions</returns>
        /// <seealso cref="OSIsoft.PI.Net.PIPoint.StreamAttributes" />
        public static IEnumerable<Task<IEnumerable<T>>> FindStreamsAsync<T>(ClientChannel channel, StreamAttributeIdentifier attribute, IList<object> conditions, IEnumerable<StreamAttributeIdentifier> attributes, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( attribute == null )
                throw new ArgumentNullException(Nonlocalizable.Attribute);
            if ( conditions == null )
                throw new ArgumentNullException("conditions");
            if( attributes == null )
                throw new ArgumentNullException("attributes");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var query = new StreamQueries(attribute, conditions) )
            using( var search = new StreamSearch<T>(channel, query, factory, blockSize, StreamSearchDefaultAttributes.StreamProperties, attributes) )
            {
                foreach( var block in search.FindStreamsAsync() )
                    yield return block;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// Custom attributes can be retrieved.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <remarks>
        /// Each query will return attribute/value pairs which will be used in an AND operation with the results of other queries.
        /// </remarks>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="query">condition to evaluate based on the attribute/values</param>
        /// <param name="attributes">attributes of each stream to return</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns></returns>
        public static IEnumerable<Task<IEnumerable<T>>> FindStreamsAsync<T>(ClientChannel channel, IDictionary<StreamAttributeIdentifier, object> query, IEnumerable<StreamAttributeIdentifier> attributes, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( query == null )
                throw new ArgumentNullException("query");
            if ( attributes == null )
                throw new ArgumentNullException("attributes");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var queryData = new StreamQueries(query) )
            using( var search = new StreamSearch<T>(channel, queryData, factory, blockSize, StreamSearchDefaultAttributes.StreamProperties, attributes) )
            {
                foreach( var block in search.FindStreamsAsync() )
                    yield return block;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// Custom attributes can be retrieved.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="queries">condition to evaluate based on the attribute/values</param>
        /// <param name="attributes">attributes of each stream to return</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns></returns>
        public static IEnumerable<Task<IEnumerable<T>>> FindStreamsAsync<T>(ClientChannel channel, IEnumerable<IDictionary<StreamAttributeIdentifier, object>> queries, IEnumerable<StreamAttributeIdentifier> attributes, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( queries == null )
                throw new ArgumentNullException("queries");
            if ( attributes == null )
                throw new ArgumentNullException("attributes");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var queryData = new StreamQueries(queries) )
            using( var search = new StreamSearch<T>(channel, queryData, factory, blockSize, StreamSearchDefaultAttributes.StreamProperties, attributes) )
            {
                foreach( var block in search.FindStreamsAsync() )
                    yield return block;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// Custom attributes can be retrieved.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="query">condition to evaluate based on the attribute/values</param>
        /// <param name="attributes">attributes of each stream to return</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns></returns>
        public static IEnumerable<Task<IEnumerable<T>>> FindStreamsAsync<T>(ClientChannel channel, StreamQuery query, IEnumerable<StreamAttributeIdentifier> attributes, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( query == null )
                throw new ArgumentNullException("query");
            if ( attributes == null )
                throw new ArgumentNullException("attributes");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var search = new StreamSearch<T>(channel, new[] { query }, factory, blockSize, StreamSearchDefaultAttributes.StreamProperties, attributes) )
            {
                foreach( var block in search.FindStreamsAsync() )
                    yield return block;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// Custom attributes can be retrieved.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="queries">condition for querying data</param>
        /// <param name="attributes">attributes of each stream to return</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns></returns>
        public static IEnumerable<Task<IEnumerable<T>>> FindStreamsAsync<T>(ClientChannel channel, IEnumerable<StreamQuery> queries, IEnumerable<StreamAttributeIdentifier> attributes, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( queries == null )
                throw new ArgumentNullException("queries");
            if ( attributes == null )
                throw new ArgumentNullException("attributes");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            var reads = queries as IReadOnlyCollection<StreamQuery> ?? queries.ToList();

            using( var search = new StreamSearch<T>(channel, reads, factory, blockSize, StreamSearchDefaultAttributes.StreamProperties, attributes) )
            {
                foreach( var block in search.FindStreamsAsync() )
                    yield return block;
            }

            yield break;
        }

        #endregion

        #region FindStreams{Async} with all attributes

        /// <summary>
        /// Asynchronously retrieves the streams for the given tag pattern and point source retrieving all available attributes, using the given block size.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <remarks>
        /// It is valid to use a searchstring similar to the syntax of a Win32 &quot;file find&quot; '*' and '?' operations.
        /// The underlying sdk is case insensitive. The PI Server applies the '*' operator on a tag name to take any string; whereas
        /// the '?' single character wildcard is normalized and replaced by '*' by the PI3.4.370 server.  The SDK reponse for FindPIPoints
        /// uses wildcards differently than the PI Server; both the single character wildcard '_' (the single match) and the match more
        /// than the single character wildcard '*' has a match more than single character support.  The search tagPattern string is taken as is,
        /// no respect is offered for '\' to escape a wildcard.
        /// </remarks>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="tagPattern">pattern to match; cannot be null or empty</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns>Streams matching the tag pattern</returns>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        public static IEnumerable<Task<IEnumerable<T>>> FindStreamsWithAllAttributesAsync<T>(ClientChannel channel, string tagPattern, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            // The point source defaults to the wildcard, so the match is on tag pattern alone.
            return FindStreamsWithAllAttributesAsync(channel, tagPattern, Nonlocalizable.Wildcard, factory, blockSize);
        }

        /// <summary>
        /// Asynchronously retrieves the streams for the given tag pattern and point source retrieving all available attributes, using the given block size.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <remarks>
        /// It is valid to use a searchstring similar to the syntax of a Win32 &quot;file find&quot; '*' and '?' operations.
        /// The underlying sdk is case insensitive. The PI Server applies the '*' operator on a tag name to take any string; whereas
        /// the '?' single character wildcard is normalized and replaced by '*' by the PI3.4.370 server.  The SDK reponse for FindPIPoints
        /// uses wildcards differently than the PI Server; both the single character wildcard '_' (the single match) and the match more
        /// than the single character wildcard '*' has a match more than single character support.  The search tagPattern string is taken as is,
        /// no respect is offered for '\' to escape a wildcard.
        /// </remarks>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="tagPattern">pattern to match; cannot be null or empty</param>
        /// <param name="pointSource">point source to match; cannot be null or empty</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns>Streams matching the tag pattern</returns>
        public static IEnumerable<Task<IEnumerable<T>>> FindStreamsWithAllAttributesAsync<T>(ClientChannel channel, string tagPattern, string pointSource, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( tagPattern == null )
                throw new ArgumentNullException("tagPattern");
            if ( pointSource == null )
                throw new ArgumentNullException("pointSource");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var queries = new StreamQueries(tagPattern, pointSource) )
            using( var search = new StreamSearch<T>(channel, queries, factory, blockSize, StreamSearchDefaultAttributes.AllAttributes) )
            {
                foreach( var block in search.FindStreamsAsync() )
                    yield return block;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified attribute, in order of the conditions, using the given block size.
        /// All available attributes can be retrieved.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="attribute">attribute to search on</param>
        /// <param name="conditions">conditions to evaluate based on the attribute</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns>Streams sorted by the order of the conditions</returns>
        /// <seealso cref="OSIsoft.PI.Net.PIPoint.StreamAttributes" />
        public static IEnumerable<Task<IEnumerable<T>>> FindStreamsWithAllAttributesAsync<T>(ClientChannel channel, StreamAttributeIdentifier attribute, IList<object> conditions, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( attribute == null )
                throw new ArgumentNullException("attribute");
            if ( conditions == null )
                throw new ArgumentNullException("conditions");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var queries = new StreamQueries(attribute, conditions) )
            using( var search = new StreamSearch<T>(channel, queries, factory, blockSize, StreamSearchDefaultAttributes.AllAttributes) )
            {
                foreach( var block in search.FindStreamsAsync() )
                    yield return block;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// All available attributes can be retrieved.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="query">condition to evaluate based on the attribute/values</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns></returns>
        public static IEnumerable<Task<IEnumerable<T>>> FindStreamsWithAllAttributesAsync<T>(ClientChannel channel, IDictionary<StreamAttributeIdentifier, object> query, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( query == null )
                throw new ArgumentNullException("query");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var queries = new StreamQueries(query) )
            using( var search = new StreamSearch<T>(channel, queries, factory, blockSize, StreamSearchDefaultAttributes.AllAttributes) )
            {
                foreach( var block in search.FindStreamsAsync() )
                    yield return block;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// All available attributes can be retrieved.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="query">condition to evaluate based on the attribute/values</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns></returns>
        public static IEnumerable<Task<IEnumerable<T>>> FindStreamsWithAllAttributesAsync<T>(ClientChannel channel, IEnumerable<IDictionary<StreamAttributeIdentifier, object>> query, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( query == null )
                throw new ArgumentNullException("query");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var queries = new StreamQueries(query) )
            using( var search = new StreamSearch<T>(channel, queries, factory, blockSize, StreamSearchDefaultAttributes.AllAttributes) )
            {
                foreach( var block in search.FindStreamsAsync() )
                    yield return block;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// All available attributes can be retrieved.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="query">condition to evaluate based on the attribute/values</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns></returns>
        public static IEnumerable<Task<IEnumerable<T>>> FindStreamsWithAllAttributesAsync<T>(ClientChannel channel, StreamQuery query, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( query == null )
                throw new ArgumentNullException("query");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var search = new StreamSearch<T>(channel, new[] { query }, factory, blockSize, StreamSearchDefaultAttributes.AllAttributes) )
            {
                foreach( var block in search.FindStreamsAsync() )
                    yield return block;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// All available attributes can be retrieved.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="queries">sequence of queries used to evaluate the search criteria determining the matching streams</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns></returns>
        public static IEnumerable<Task<IEnumerable<T>>> FindStreamsWithAllAttributesAsync<T>(ClientChannel channel, IEnumerable<StreamQuery> queries, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( queries == null )
                throw new ArgumentNullException("queries");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            var reads = queries as IReadOnlyCollection<StreamQuery> ?? queries.ToList();

            using( var search = new StreamSearch<T>(channel, reads, factory, blockSize, StreamSearchDefaultAttributes.AllAttributes) )
            {
                foreach( var block in search.FindStreamsAsync() )
                    yield return block;
            }

            yield break;
        }

        #endregion

        #region GetStream{Async}

        /// <summary>
        /// Asynchronously fetches stream information for the given names, providing the specified attributes for each stream.
        /// A maximum of BlockSize streams will be processed as part the same operation.  The only new thread that would be
        /// created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the names are terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="names">stream unique identifiers/names</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns>The stream, or null if the tag name can't be found.</returns>
        public static IEnumerable<Task<IEnumerable<Stream>>> GetStreamsAsync(ClientChannel channel, IEnumerable<string> names, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( names == null )
                throw new ArgumentNullException("names");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            // Names are cut into blocks of at most blockSize. For example, 25000 names with the
            // default block size give blocks of 10000, 10000 and 5000, and one task per block.
            foreach( var block in names.Partition<string>(blockSize) )
            {
                // Each block gets its own query and search. They are disposed when the caller asks
                // for the next task, which can be before the yielded task completes.
                using( var query = new StreamQueries(block) )
                using( var search = new StreamSearch<Stream>(channel, query, TakeStreamOnly, blockSize, StreamSearchDefaultAttributes.NameAndID) )
                    yield return search.GetStreamsAsync();
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously fetches stream information for the given names, providing the specified attributes for each stream.
        /// The tag name attribute is always requested. A maximum of BlockSize streams will be processed as part the same operation.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="names">stream names/unique identifiers</param>
        /// <param name="attributes">attributes of each stream to return</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to requested in each block</param>
        /// <returns>the found streams</returns>
        public static IEnumerable<Task<IEnumerable<T>>> GetStreamsAsync<T>(ClientChannel channel, IEnumerable<string> names, IEnumerable<StreamAttributeIdentifier> attributes, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( names == null )
                throw new ArgumentNullException("names");
            if( attributes == null )
                throw new ArgumentNullException("attributes");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            // The attribute list is materialized so that Contains and the later searches do not
            // enumerate the caller's sequence more than once.
            IEnumerable<StreamAttributeIdentifier> requestedAttributes = attributes as IReadOnlyCollection<StreamAttributeIdentifier> ?? attributes.ToList();
            var tagName = StreamAttributes.TagNameAttribute;

            // The tag name attribute is appended only when it is missing, so it is never requested
            // twice. Concat is lazy, so every search re-enumerates this wrapped list.
            if( false == requestedAttributes.Contains(tagName) )
                requestedAttributes = requestedAttributes.Concat(new[] {tagName});

            foreach( var block in names.Partition<string>(blockSize) )
            {
                using( var queries = new StreamQueries(block) )
                using( var search = new StreamSearch<T>(channel, queries, factory, blockSize, StreamSearchDefaultAttributes.NameAndID, requestedAttributes) )
                    yield return search.GetStreamsAsync();
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously fetches stream information for the given streamIds, providing the specified attributes for each stream.
        /// A maximum of BlockSize streams will be processed as part the same operation.  The only new thread that would be
        /// created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the ids are terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="streamIds">stream unique identifiers</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns>the found streams</returns>
        public static IEnumerable<Task<IEnumerable<T>>> GetStreamsAsync<T>(ClientChannel channel, IEnumerable<int> streamIds, IEnumerable<StreamAttributeIdentifier> attributes, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( streamIds == null )
                throw new ArgumentNullException("streamIds");
            if( attributes == null )
                throw new ArgumentNullException("attributes");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            IEnumerable<StreamAttributeIdentifier> requestedAttributes = attributes as IReadOnlyCollection<StreamAttributeIdentifier> ?? attributes.ToList();
            // For id lookups the point id attribute is the one forced into the request, in place
            // of the tag name.
            var pointId = StreamAttributes.PointIdAttribute;

            if( false == requestedAttributes.Contains(pointId) )
                requestedAttributes = requestedAttributes.Concat(new[] {pointId});

            // Ids are partitioned the same way as names. For example, 15000 ids with a block size
            // of 10000 give two blocks, of 10000 and 5000.
            foreach( var block in streamIds.Partition<int>(blockSize) )
            {
                using( var queries = new StreamQueries(block) )
                using( var search = new StreamSearch<T>(channel, queries, factory, blockSize, StreamSearchDefaultAttributes.NameAndID, requestedAttributes) )
                    yield return search.GetStreamsAsync();
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously fetches stream information for the given names, providing all available attributes for each stream.
        /// A maximum of BlockSize streams will be processed as part the same operation.  The only new thread that would be
        /// created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the names are terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="names">stream unique identifiers</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns>the found streams</returns>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        public static IEnumerable<Task<IEnumerable<T>>> GetStreamsWithAllAttributesAsync<T>(ClientChannel channel, IEnumerable<string> names, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( names == null )
                throw new ArgumentNullException("names");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            foreach( var block in names.Partition<string>(blockSize) )
            {
                using( var queries = new StreamQueries(block) )
                using( var search = new StreamSearch<T>(channel, queries, factory, blockSize, StreamSearchDefaultAttributes.AllAttributes) )
                    yield return search.GetStreamsAsync();
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously fetches stream information for the given streamIds, providing all attributes for each stream.
        /// A maximum of BlockSize streams will be processed as part the same operation.  The only new thread that would be
        /// created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the ids are terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="streamIds">stream unique identifiers</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns>the found streams</returns>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        internal static IEnumerable<Task<IEnumerable<T>>> GetStreamsWithAllAttributesAsync<T>(ClientChannel channel, IEnumerable<int> streamIds, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( streamIds == null )
                throw new ArgumentNullException("streamIds");
            if ( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            // This overload is internal. Public callers reach ids with all attributes only through
            // the other id overloads.
            foreach( var block in streamIds.Partition<int>(blockSize) )
            {
                using( var queries = new StreamQueries(block) )
                using( var search = new StreamSearch<T>(channel, queries, factory, blockSize, StreamSearchDefaultAttributes.AllAttributes) )
                    yield return search.GetStreamsAsync();
            }

            yield break;
        }

        #endregion

        #region FindStreamIds{Async}

        /// <summary>
        /// Factory for id searches. It reads the first column of each row as the point id.
        /// </summary>
        private static IEnumerable<int> GetStreamIds(IVariantTableTable results)
        {
            for( int n = 0; n < results.Count; ++n )
            {
                // Each row is a variant table, and index 0 holds the id.
                IVariantTable matches = results[n];
                yield return matches.GetInt32AtIndex(0);
            }

            // The result table is disposed only after the last row has been yielded. It stays open
            // while the caller is still enumerating.
            results.Dispose();

            yield break;
        }

        /// <summary>
        /// Asynchronously queries the directory for streams matching the queries and returns their ids.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="queries">each query to execute</param>
        /// <param name="blockSize">the maximum number of StreamQuery objects processed in a group as part of a query</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns>The native PointIDs of the matching streams</returns>
        public static IEnumerable<Task<IEnumerable<int>>> FindStreamIdsAsync(ClientChannel channel, IEnumerable<StreamQuery> queries, int blockSize = DefaultBlockSize)
        {
            if ( channel == null )
                throw new ArgumentNullException("channel");
            if ( queries == null )
                throw new ArgumentNullException("queries");

            // The queries are passed on without being materialized, and no attribute set is chosen
            // here.
            using( var search = new StreamSearch<int>(channel, queries, GetStreamIds, blockSize) )
            {
                // One task per block of ids.
                foreach( var block in search.FindStreamsAsync() )
                    yield return block;
            }

            yield break;
        }

        #endregion

        #endregion
        #region Enumerable Sequences

        #region FindStreams with default attributes

        /// <summary>
        /// Retrieves the streams for the given tag pattern, using the default point source '*', and the given block size.
        /// </summary>
        /// <remarks>
        /// It is valid to use a searchstring similar to the syntax of a Win32 &quot;file find&quot; '*' and '?' operations.
        /// The underlying sdk is case insensitive. The PI Server applies the '*' operator on a tag name to take any string; whereas
        /// the '?' single character wildcard is normalized and replaced by '*' by the PI3.4.370 server.  The SDK reponse for FindPIPoints
        /// uses wildcards differently than the PI Server; both the single character wildcard '_' (the single match) and the match more
        /// than the single character wildcard '*' has a match more than single character support.  The search tagPattern string is taken as is,
        /// no respect is offered for '\' to escape a wildcard.
        /// </remarks>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="tagPattern">pattern to match; cannot be null or empty</param>
        /// <param name="pointSource">point source to match; cannot be null or empty</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns>Streams matching the tag pattern</returns>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        public static IEnumerable<Stream> FindStreams(ClientChannel channel, string tagPattern, string pointSource = "*", int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( tagPattern == null )
                throw new ArgumentNullException("tagPattern");
            if( pointSource == null )
                throw new ArgumentNullException("pointSource");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            // This is the synchronous counterpart of the tag-pattern search. Streams are yielded
            // one by one instead of as tasks per block.
            using( var query = new StreamQueries(tagPattern, pointSource) )
            using( var search = new StreamSearch<Stream>(channel, query, TakeStreamOnly, blockSize, StreamSearchDefaultAttributes.NameAndID) )
            {
                // The search stays open for the whole enumeration. Breaking out of a foreach
                // disposes it through the enumerator.
                foreach( var stream in search.FindStreams() )
                    yield return stream;
            }

            yield break;
        }

        /// <summary>
        /// Retrieves streams based on their values for the specified attribute, in order of the conditions, using the given block size.
        /// The only new block is the one containing the results; once the block
        /// has been yielded, the reference is terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="attribute">attribute to search on</param>
        /// <param name="conditions">conditions to evaluate based on the attribute</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns>Streams sorted by the order of the conditions</returns>
        /// <seealso cref="OSIsoft.PI.Net.PIPoint.StreamAttributes" />
        /// <seealso cref="OSIsoft.PI.Net.StreamAttributes"/>
        public static IEnumerable<Stream> FindStreams(ClientChannel channel, StreamAttributeIdentifier attribute, IList<object> conditions, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( attribute == null )
                throw new ArgumentNullException("attribute");
            if( conditions == null )
                throw new ArgumentNullException("conditions");
            if( conditions.Count == 0 )
                throw new ArgumentException(Localizable.StreamDirectory_FindStreams_empty_list, "conditions");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var query = new StreamQueries(attribute, conditions) )
            using( var search = new StreamSearch<Stream>(channel, query, TakeStreamOnly, blockSize, StreamSearchDefaultAttributes.NameAndID) )
            {
                foreach( var stream in search.FindStreams() )
                    yield return stream;
            }

            yield break;
        }

        /// <summary>
        /// Retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// The only new block is the one containing the results; once the block
        /// has been yielded, the results are terminated.
        /// </summary>
        /// <remarks>
        /// Each query will return attribute/value pairs which will be used in an AND operation with the results of other queries.
        /// </remarks>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="query">condition to evaluate based on the attribute/values</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns></returns>
        /// <seealso cref="OSIsoft.PI.Net.StreamAttributes"/>
        public static IEnumerable<Stream> FindStreams(ClientChannel channel, IDictionary<StreamAttributeIdentifier, object> query, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( query == null )
                throw new ArgumentNullException("query");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var queryData = new StreamQueries(query) )
            using( var search = new StreamSearch<Stream>(channel, queryData, TakeStreamOnly, blockSize, StreamSearchDefaultAttributes.NameAndID) )
            {
                foreach( var stream in search.FindStreams() )
                    yield return stream;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the results are terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="queries">sequence of attribute/values pairs based on which matching streams are retrieved</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns></returns>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <remarks>
        /// Each query will return attribute/value pairs which will be used in an AND operation with the results of other queries.
        /// </remarks>
        public static IEnumerable<Stream> FindStreams(ClientChannel channel, IEnumerable<IDictionary<StreamAttributeIdentifier, object>> queries, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( queries == null )
                throw new ArgumentNullException("queries");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var queryData = new StreamQueries(queries) )
            using( var search = new StreamSearch<Stream>(channel, queryData, TakeStreamOnly, blockSize, StreamSearchDefaultAttributes.NameAndID) )
            {
                foreach( var stream in search.FindStreams() )
                    yield return stream;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the results are terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="query">condition to evaluate based on the attribute/values</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns></returns>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        public static IEnumerable<Stream> FindStreams(ClientChannel channel, StreamQuery query, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( query == null )
                throw new ArgumentNullException("query");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var search = new StreamSearch<Stream>(channel, new[] { query }, TakeStreamOnly, blockSize, StreamSearchDefaultAttributes.NameAndID) )
            {
                foreach( var stream in search.FindStreams() )
                    yield return stream;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the results are terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="queries">sequence of queries used to evaluate the search criteria determining the matching streams</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns></returns>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        public static IEnumerable<Stream> FindStreams(ClientChannel channel, IEnumerable<StreamQuery> queries, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( queries == null )
                throw new ArgumentNullException("queries");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            // The queries are materialized once, for the same reason as in the asynchronous
            // overload.
            var reads = queries as IReadOnlyCollection<StreamQuery> ?? queries.ToList();

            using( var search = new StreamSearch<Stream>(channel, reads, TakeStreamOnly, blockSize, StreamSearchDefaultAttributes.NameAndID) )
            {
                foreach( var stream in search.FindStreams() )
                    yield return stream;
            }

            yield break;
        }

        #endregion

        #region GetStreams with default attributes

        /// <summary>
        /// Asynchronously fetches stream information for the given names, providing the default attributes for each stream.
        /// A maximum of BlockSize streams will be processed as part the same operation.  The only new thread that would be
        /// created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the names are terminated.
        /// </summary>
        /// <remarks>
        /// <para>
        /// <see cref="OSIsoft.PI.Net.StreamAttributes.TagNameAttribute" />is the attribute returned for every stream.
        /// </para>
        /// </remarks>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="names">stream unique identifiers/names</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns>Stream corresponding to the requested name (if the name is invald the i-th element is null)</returns>
        public static IEnumerable<Stream> GetStreams(ClientChannel channel, IEnumerable<string> names, int blockSize = DefaultBlockSize)
        {
            // Only the tag name is requested, and the lambda keeps the stream and drops the
            // attribute pairs.
            return GetStreams(channel, names, new[] {StreamAttributes.TagNameAttribute}, (stream, attrs) => stream, blockSize);
        }

        /// <summary>
        /// Retrieves the streams for the given tag pattern, using the default point source '*', returning the requested attributes.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="tagPattern">tag patterns to query against</param>
        /// <param name="attributes">attributes of interest</param>
        /// <param name="factory">factory method</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns>Streams matching the tag pattern</returns>
        public static IEnumerable<T> FindStreams<T>(ClientChannel channel, string tagPattern, IEnumerable<StreamAttributeIdentifier> attributes, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            // The point source defaults to the wildcard, and argument checks are deferred to
            // enumeration.
            return FindStreams(channel, tagPattern, Nonlocalizable.Wildcard, attributes, factory, blockSize);
        }

        /// <summary>
        /// Retrieves the streams for the given tag pattern and point source, returning the requested attributes.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="tagPattern">tag patterns to query against</param>
        /// <param name="pointSource">point sources to search against</param>
        /// <param name="attributes">attributes of interest</param>
        /// <param name="factory">factory method</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns>Streams matching the tag pattern</returns>
        public static IEnumerable<T> FindStreams<T>(ClientChannel channel, string tagPattern, string pointSource, IEnumerable<StreamAttributeIdentifier> attributes, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( tagPattern == null )
                throw new ArgumentNullException("tagPattern");
            if( pointSource == null )
                throw new ArgumentNullException("pointSource");
            if( attributes == null )
                throw new ArgumentNullException("attributes");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var query = new StreamQueries(tagPattern, pointSource) )
            using( var search = new StreamSearch<T>(channel, query, factory, blockSize, StreamSearchDefaultAttributes.StreamProperties, attributes) )
            {
                foreach( var stream in search.FindStreams() )
                    yield return stream;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified attribute, in order of the conditions, using the given block size.
        /// Only specified attributes will be retrieved.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the results are terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="attribute">attribute to search on</param>
        /// <param name="conditions">conditions to evaluate based on the attribute</param>
        /// <param name="attributes">attributes of interest</param>
        /// <param name="factory">factory method</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns>Streams sorted by the order of the conditions</returns>
        /// <seealso cref="OSIsoft.PI.Net.PIPoint.StreamAttributes" />
        public static IEnumerable<T> FindStreams<T>(ClientChannel channel, StreamAttributeIdentifier attribute, IList<object> conditions, IEnumerable<StreamAttributeIdentifier> attributes, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( attribute == null )
                throw new ArgumentNullException("attribute");
            if( conditions == null )
                throw new ArgumentNullException("conditions");
            if( attributes == null )
                throw new ArgumentNullException("attributes");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var query = new StreamQueries(attribute, conditions) )
            using( var search = new StreamSearch<T>(channel, query, factory, blockSize, StreamSearchDefaultAttributes.StreamProperties, attributes) )
            {
                foreach( var stream in search.FindStreams() )
                    yield return stream;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// all available attributes can be retrieved.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the results are terminated.
        /// </summary>
        /// <remarks>
        /// Each query will return attribute/value pairs which will be used in an AND operation with the results of other queries.
        /// </remarks>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="query">condition to evaluate based on the attribute/values</param>
        /// <param name="attributes">attributes of interest</param>
        /// <param name="factory">factory method</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns></returns>
        public static IEnumerable<T> FindStreams<T>(ClientChannel channel, IDictionary<StreamAttributeIdentifier, object> query, IEnumerable<StreamAttributeIdentifier> attributes, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( query == null )
                throw new ArgumentNullException("query");
            if( attributes == null )
                throw new ArgumentNullException("attributes");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var queryData = new StreamQueries(query) )
            using( var search = new StreamSearch<T>(channel, queryData, factory, blockSize, StreamSearchDefaultAttributes.StreamProperties, attributes) )
            {
                foreach( var stream in search.FindStreams() )
                    yield return stream;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// all available attributes can be retrieved.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the results are terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="queries">condition to evaluate based on the attribute/values</param>
        /// <param name="attributes">attributes of interest</param>
        /// <param name="factory">factory method</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns></returns>
        public static IEnumerable<T> FindStreams<T>(ClientChannel channel, IEnumerable<IDictionary<StreamAttributeIdentifier, object>> queries, IEnumerable<StreamAttributeIdentifier> attributes, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( queries == null )
                throw new ArgumentNullException("queries");
            if( attributes == null )
                throw new ArgumentNullException("attributes");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var queryData = new StreamQueries(queries) )
            using( var search = new StreamSearch<T>(channel, queryData, factory, blockSize, StreamSearchDefaultAttributes.StreamProperties, attributes) )
            {
                foreach( var stream in search.FindStreams() )
                    yield return stream;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// all available attributes can be retrieved.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the results are terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="query">condition to evaluate based on the attribute/values</param>
        /// <param name="attributes">attributes of interest</param>
        /// <param name="factory">factory method</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns></returns>
        public static IEnumerable<T> FindStreams<T>(ClientChannel channel, StreamQuery query, IEnumerable<StreamAttributeIdentifier> attributes, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( query == null )
                throw new ArgumentNullException("query");
            if( attributes == null )
                throw new ArgumentNullException("attributes");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var search = new StreamSearch<T>(channel, new[] { query }, factory, blockSize, StreamSearchDefaultAttributes.StreamProperties, attributes) )
            {
                foreach( var stream in search.FindStreams() )
                    yield return stream;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// all available attributes can be retrieved.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the results are terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="queries">condition for querying data</param>
        /// <param name="attributes">attributes of interest</param>
        /// <param name="factory">factory method</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns></returns>
        public static IEnumerable<T> FindStreams<T>(ClientChannel channel, IEnumerable<StreamQuery> queries, IEnumerable<StreamAttributeIdentifier> attributes, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( queries == null )
                throw new ArgumentNullException("queries");
            if( attributes == null )
                throw new ArgumentNullException("attributes");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            var reads = queries as IReadOnlyCollection<StreamQuery> ?? queries.ToList();

            using( var search = new StreamSearch<T>(channel, reads, factory, blockSize, StreamSearchDefaultAttributes.StreamProperties, attributes) )
            {
                foreach( var stream in search.FindStreams() )
                    yield return stream;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously fetches stream information for the given names, providing the default attributes for each stream.
        /// A maximum of BlockSize streams will be processed as part the same operation.  The only new thread that would be
        /// created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the names are terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="names">stream unique identifiers</param>
        /// <param name="attributes">attributes of interest</param>
        /// <param name="factory">factory method</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns>Stream corresponding to the requested name (if the name is invald the i-th element is null)</returns>
        public static IEnumerable<T> GetStreams<T>(ClientChannel channel, IEnumerable<string> names, IEnumerable<StreamAttributeIdentifier> attributes, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( names == null )
                throw new ArgumentNullException("names");
            if( attributes == null )
                throw new ArgumentNullException("attributes");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            // The attribute list is materialized before the tag name check so the caller's
            // sequence is read only once.
            IEnumerable<StreamAttributeIdentifier> requestedAttributes = attributes as IReadOnlyCollection<StreamAttributeIdentifier> ?? attributes.ToList();
            var tagName = StreamAttributes.TagNameAttribute;

            // The tag name is added only when absent, so it appears once in the request.
            if( false == requestedAttributes.Contains(tagName) )
                requestedAttributes = requestedAttributes.Concat(new[] {tagName});

            // Names are processed block by block. The next block is not requested from the server
            // until the caller has consumed the current one.
            foreach( var block in names.Partition<string>(blockSize) )
            {
                // Each block's query and search are disposed before the next block is started.
                using( var queries = new StreamQueries(block) )
                using( var search = new StreamSearch<T>(channel, queries, factory, blockSize, StreamSearchDefaultAttributes.NameAndID, requestedAttributes) )
                    foreach( var stream in search.GetStreams() )
                        yield return stream;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously fetches stream information for the given PointIDs, providing the specified attributes for each stream.
        /// A maximum of BlockSize streams will be processed as part the same operation.  The only new thread that would be
        /// created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the streamId collection is terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="streamIds">stream unique identifiers</param>
        /// <param name="attributes">attributes of interest</param>
        /// <param name="factory">factory method</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns>Stream corresponding to the requested name (if the name is invald the i-th element is null)</returns>
        public static IEnumerable<T> GetStreams<T>(ClientChannel channel, IEnumerable<int> streamIds, IEnumerable<StreamAttributeIdentifier> attributes, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( streamIds == null )
                throw new ArgumentNullException("streamIds");
            if( attributes == null )
                throw new ArgumentNullException("attributes");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            IEnumerable<StreamAttributeIdentifier> requestedAttributes = attributes as IReadOnlyCollection<StreamAttributeIdentifier> ?? attributes.ToList();
            var pointId = StreamAttributes.PointIdAttribute;

            // The point id is forced into the request for id lookups, and added only when absent.
            if( false == requestedAttributes.Contains(pointId) )
                requestedAttributes = requestedAttributes.Concat(new[] {pointId});

            // For example, 20001 ids with a block size of 10000 give blocks of 10000, 10000 and 1.
            foreach( var block in streamIds.Partition<int>(blockSize) )
            {
                using( var queries = new StreamQueries(block) )
                using( var search = new StreamSearch<T>(channel, queries, factory, blockSize, StreamSearchDefaultAttributes.NameAndID, requestedAttributes) )
                    foreach( var stream in search.GetStreams() )
                        yield return stream;
            }

            yield break;
        }

        #endregion

        #region FindStreams with all attributes

        /// <summary>
        /// Asynchronously retrieves the streams for the given tag pattern and point source retrieving all available attributes, using the given block size.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the results are terminated.
        /// </summary>
        /// <remarks>
        /// It is valid to use a searchstring similar to the syntax of a Win32 &quot;file find&quot; '*' and '?' operations.
        /// The underlying sdk is case insensitive. The PI Server applies the '*' operator on a tag name to take any string; whereas
        /// the '?' single character wildcard is normalized and replaced by '*' by the PI3.4.370 server.  The SDK reponse for FindPIPoints
        /// uses wildcards differently than the PI Server; both the single character wildcard '_' (the single match) and the match more
        /// than the single character wildcard '*' has a match more than single character support.  The search tagPattern string is taken as is,
        /// no respect is offered for '\' to escape a wildcard.
        /// </remarks>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="tagPattern">pattern to match; cannot be null or empty</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns>Streams matching the tag pattern</returns>
        public static IEnumerable<T> FindStreamsWithAllAttributes<T>(ClientChannel channel, string tagPattern, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            // The point source defaults to the wildcard.
            return FindStreamsWithAllAttributes(channel, tagPattern, Nonlocalizable.Wildcard, factory, blockSize);
        }

        /// <summary>
        /// Asynchronously retrieves the streams for the given tag pattern and point source retrieving all available attributes, using the given block size.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the results are terminated.
        /// </summary>
        /// <remarks>
        /// It is valid to use a searchstring similar to the syntax of a Win32 &quot;file find&quot; '*' and '?' operations.
        /// The underlying sdk is case insensitive. The PI Server applies the '*' operator on a tag name to take any string; whereas
        /// the '?' single character wildcard is normalized and replaced by '*' by the PI3.4.370 server.  The SDK reponse for FindPIPoints
        /// uses wildcards differently than the PI Server; both the single character wildcard '_' (the single match) and the match more
        /// than the single character wildcard '*' has a match more than single character support.  The search tagPattern string is taken as is,
        /// no respect is offered for '\' to escape a wildcard.
        /// </remarks>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="tagPattern">pattern to match; cannot be null or empty</param>
        /// <param name="pointSource">point source to match; cannot be null or empty</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns>Streams matching the tag pattern</returns>
        public static IEnumerable<T> FindStreamsWithAllAttributes<T>(ClientChannel channel, string tagPattern, string pointSource, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( tagPattern == null )
                throw new ArgumentNullException("tagPattern");
            if( pointSource == null )
                throw new ArgumentNullException("pointSource");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var queries = new StreamQueries(tagPattern, pointSource) )
            using( var search = new StreamSearch<T>(channel, queries, factory, blockSize, StreamSearchDefaultAttributes.AllAttributes) )
            {
                foreach( var stream in search.FindStreams() )
                    yield return stream;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified attribute, in order of the conditions, using the given block size.
        /// All available attributes can be retrieved.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the results are terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="attribute">attribute to search on</param>
        /// <param name="conditions">conditions to evaluate based on the attribute</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns>Streams sorted by the order of the conditions</returns>
        /// <seealso cref="OSIsoft.PI.Net.PIPoint.StreamAttributes" />
        public static IEnumerable<T> FindStreamsWithAllAttributes<T>(ClientChannel channel, StreamAttributeIdentifier attribute, IList<object> conditions, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( attribute == null )
                throw new ArgumentNullException("attribute");
            if( conditions == null )
                throw new ArgumentNullException("conditions");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var queries = new StreamQueries(attribute, conditions) )
            using( var search = new StreamSearch<T>(channel, queries, factory, blockSize, StreamSearchDefaultAttributes.AllAttributes) )
            {
                foreach( var stream in search.FindStreams() )
                    yield return stream;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// All available attributes can be retrieved.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the results are terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="query">condition to evaluate based on the attribute/values</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns></returns>
        public static IEnumerable<T> FindStreamsWithAllAttributes<T>(ClientChannel channel, IDictionary<StreamAttributeIdentifier, object> query, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( query == null )
                throw new ArgumentNullException("query");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var queries = new StreamQueries(query) )
            using( var search = new StreamSearch<T>(channel, queries, factory, blockSize, StreamSearchDefaultAttributes.AllAttributes) )
            {
                foreach( var stream in search.FindStreams() )
                    yield return stream;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// All available attributes can be retrieved.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the results are terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="query">condition to evaluate based on the attribute/values</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns></returns>
        public static IEnumerable<T> FindStreamsWithAllAttributes<T>(ClientChannel channel, IEnumerable<IDictionary<StreamAttributeIdentifier, object>> query, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( query == null )
                throw new ArgumentNullException("query");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            using( var queries = new StreamQueries(query) )
            using( var search = new StreamSearch<T>(channel, queries, factory, blockSize, StreamSearchDefaultAttributes.AllAttributes) )
            {
                foreach( var stream in search.FindStreams() )
                    yield return stream;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// All available attributes can be retrieved.
        /// The only new block to be created (by GetStreamAttributesArg) if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the results are terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="query">condition to evaluate based on the attribute/values</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns></returns>
        public static IEnumerable<T> FindStreamsWithAllAttributes<T>(ClientChannel channel, StreamQuery query, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( query == null )
                throw new ArgumentNullException("query");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            // A single query is wrapped in a one-element array.
            using( var search = new StreamSearch<T>(channel, new[] { query }, factory, blockSize, StreamSearchDefaultAttributes.AllAttributes) )
            {
                foreach( var stream in search.FindStreams() )
                    yield return stream;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously retrieves streams based on their values for the specified set of attribute/value pairs, using the given block size.
        /// All available attributes can be retrieved.
        /// The only new thread that would be created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the results are terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="queries">sequence of queries used to evaluate the search criteria determining the matching streams</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        /// <returns></returns>
        public static IEnumerable<T> FindStreamsWithAllAttributes<T>(ClientChannel channel, IEnumerable<StreamQuery> queries, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( queries == null )
                throw new ArgumentNullException("queries");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            // The queries go to the search as given, without being materialized here.
            using( var search = new StreamSearch<T>(channel, queries, factory, blockSize, StreamSearchDefaultAttributes.AllAttributes) )
            {
                foreach( var stream in search.FindStreams() )
                    yield return stream;
            }

            yield break;
        }

        /// <summary>
        /// Asynchronously fetches stream information for the given names, providing all available attributes for each stream.
        /// A maximum of BlockSize streams will be processed as part the same operation.  The only new thread that would be
        /// created if the blockSize is large enough is the one containing the results; once the block
        /// has been yielded, the names are terminated.
        /// </summary>
        /// <param name="channel">channel to use to retrieve the stream somewhere</param>
        /// <param name="names">stream unique identifiers</param>
        /// <param name="factory">factory method invoked for each stream returned by the query</param>
        /// <param name="blockSize">the requested number of streams to be part of each block</param>
        /// <returns>the found streams</returns>
        /// <exception cref="OSIsoft.PI.Net.QueryJobException">.Is thrown at read time.</exception>
        public static IEnumerable<T> GetStreamsWithAllAttributes<T>(ClientChannel channel, IEnumerable<string> names, StreamFactory<T> factory, int blockSize = DefaultBlockSize)
        {
            if( channel == null )
                throw new ArgumentNullException("channel");
            if( names == null )
                throw new ArgumentNullException("names");
            if( blockSize <= 0 )
                throw new ArgumentOutOfRangeException("blockSize");

            // Names are partitioned into blocks of at most blockSize, and each block runs through
            // its own search.
            foreach( var block in names.Partition<string>(blockSize) )
            {
                // The query and search for a block are disposed once all of that block's streams
                // have been yielded.
                using( var queries = new StreamQueries(block) )
                using( var search = new StreamSearch<T>(channel, queries, factory, blockSize, StreamSearchDefaultAttributes.AllAttributes) )
                    foreach( var stream in search.GetStreams() )
                        yield return stream;
            }

            yield break;
        }

        #endregion

        #endregion
    }
}
