using System;
using System.Collections.Generic;
using OSIsoft.PI.Net.Interop;
using OSIsoft.PI.Net.Base;
using System.Collections;


namespace OSIsoft.PI.Net
{
      /// <summary>
    /// This is the primary class to access archived messages
    /// </summary>
    public partial class MessageLog
    {
        #region Private Members
        private ClientChannel _channel;
        private MessageBookmark _bookmark;
        private MessageQueryDefinition _queryDefinition;
        private ResultBuffer _results;

        private bool _continue;
        #endregion
        /// <summary>
        /// Shared by every MessageLog instance because it is static.
        /// </summary>
        static int _targetRequestCount = 100;
        #region Public Members
        /// <summary>
        /// Queries the archived messages within a specific time range.
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static IEnumerable<MessageEntry> Query(DateTime startTime, DateTime endTime, int count)
        {
            MessageLog log = new MessageLog();
            // Mode 5 is passed to both Query overloads; they differ only in the channel used.
            return log.QueryInternal(startTime, endTime, 5, count, true);
        }

        /// <summary>
        /// Queries the archived messages within a specific time range through the given channel.
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static IEnumerable<MessageEntry> Query(ClientChannel channel, DateTime startTime, DateTime endTime, int count)
        {
            MessageLog log = new MessageLog(channel);
            return log.QueryInternal(startTime, endTime, 5, count, true);
        }
        #endregion
        #region Private Member Functions
        private MessageLog(ClientChannel channel)
        {
            this._channel = channel;
            this._queryDefinition = new MessageQueryDefinition();
            this._results = new ResultBuffer();
            this._bookmark = new MessageBookmark();
        }

        /// <summary>
        /// No channel is set here, so _channel stays null for queries made through the channel-less
        /// Query overload.
        /// </summary>
        private MessageLog()
        {
            this._queryDefinition = new MessageQueryDefinition();
            this._results = new ResultBuffer();
            this._bookmark = new MessageBookmark();
        }

        unsafe private void Reset()
        {
            this._continue = true;
            // The bookmark must be reset so a new enumeration starts over instead of continuing
            // from the last position.
            _ArchiveMsgReadBookmark.Reset(_bookmark.GetPointer());
        }

        private void DisposeEnumerator(bool disposing)
        {
            if (disposing)
            {
                // Each field is null-checked, so disposing after a partial construction does not
                // throw.
                if(_queryDefinition != null) ((IDisposable)_queryDefinition).Dispose();
                if (_results != null) ((IDisposable)_results).Dispose();
                if (_bookmark != null) ((IDisposable)_bookmark).Dispose();
            }
        }
        #endregion
    }
}
