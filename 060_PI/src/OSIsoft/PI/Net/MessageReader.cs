using System;
using System.Collections.Generic;
using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net {
    public class MessageReader {
        /// <summary>
        /// Queries the PI message log on the server behind the given channel for messages that meet the specified criteria.
        /// </summary>
        /// <returns>
        /// Returns an enumerable collection of message entries retrieved from the PI message log.
        /// </returns>
        public static IEnumerable<MessageEntry> Query(ClientChannel channel, MessageQuery messageQuery) {
            if (channel == null) {
                throw new ArgumentNullException("channel");
            }
            if (messageQuery == null) {
                throw new ArgumentNullException("messageQuery");
            }
            // The query table is built for the server's version, so the same query may encode
            // differently on other servers.
            var version = channel.ServerVersion;
            return GetMessages(channel, messageQuery.ToVariantTable(version));
        }

        /// <summary>
        /// Queries the local PI message log for messages that meet the specified criteria.
        /// </summary>
        /// <returns>
        /// Returns an enumerable collection of message entries retrieved from the PI message log.
        /// </returns>
        public static IEnumerable<MessageEntry> Query(MessageQuery messageQuery) {
            if (messageQuery == null) {
                throw new ArgumentNullException("messageQuery");
            }
            var version = SessionManager.Instance.GetLocalPIMsgSSVersion();
            return GetMessages(null, messageQuery.ToVariantTable(version));
        }

        private const int _blockSize = 100;

        // Helper.
        private static IEnumerable<MessageEntry> GetMessages(ClientChannel channel, VariantTable messageQuery) {
            // This runs lazily: nothing is sent until the caller enumerates, and the bookmark
            // lives until enumeration finishes or the enumerator is disposed.
            using (var bookmark = new Bookmark()) {
                // Passed by ref, so the server may change it; the next page asks for whatever size
                // it left.
                var blockSize = _blockSize;
                do {
                    // A null channel means the local machine; otherwise each page opens a fresh
                    // handle on the given channel.
                    using (var handle = (channel == null)
                        ? new OperationHandle(PIObjectType.User)
                        : new OperationHandle(channel, PIObjectType.User, true))
                    {
                        IVariantTableTable results;
                        ServiceOperationFactory.Operations.GetMessages(
                            handle,
                            messageQuery,
                            bookmark,
                            ref blockSize,
                            out results);
                        try {
                            // Not-found is how the server reports no more matches, so the sequence
                            // ends quietly instead of throwing; an empty log yields an empty
                            // result.
                            if (handle.Error is PIObjectNotFoundException) {
                                yield break;
                            }
                            if (handle.Error != null) {
                                throw handle.Error;
                            }
                            foreach (var result in results) {
                                yield return new MessageEntry((VariantTable)result.Value);
                            }
                        }
                        finally {
                            // Runs even when the caller stops enumerating partway or a page
                            // throws.
                            results.Dispose();
                        }
                    }
                } while (bookmark.Continue);
            }
        }
    } // MessageReader
} // OSIsoft.PI.Net
