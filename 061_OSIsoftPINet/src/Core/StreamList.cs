using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net.Core
{
	/// <summary>
	/// Provides an internal interface for the queries. 
	/// </summary>
	internal partial class StreamList : IDisposable
	{
		ClientChannel _channel;
        eo _streamArray;
		public static Int32 CurrentValueMode = 128;

		/// <summary>
		/// Constructor takes a channel object to communicate with the native layer.
		/// </summary>
		/// <param name="channel">Object use for communication with the native layer.</param>
		public StreamList(ClientChannel channel)
		{
            _channel = channel;
            _streamArray = new eo();
        }
        private void CleanupManagedResources()
        {
            ((IDisposable)this._streamArray)?.Dispose();
        }

        /// <summary>
        /// Gets the unmanaged array pointer for the identifiers.
        /// </summary>
        unsafe public bf* Identifiers
        {
            get
            {
                return _streamArray.GetReference();
            }
        }


		/// <summary>
		/// Adds streams to the list using their stream IDs.
		/// </summary>
		/// <param name="streamIDs">IDs of the streams to add</param>
        public void AddRange(IEnumerable<int> streamIDs)
        {
            // IDs are added one at a time, so if Add throws partway, the earlier IDs stay in the
            // list. A null sequence throws NullReferenceException.
            foreach (Int32 streamID in streamIDs)
            {
                Add(streamID);
            }
		}

		/// <summary>
		/// Removes streams from the list using their stream IDs.
		/// </summary>
		/// <param name="streamIDs">IDs of the streams to remove</param>
        public void RemoveRange(IEnumerable<int> streamIDs)
        {
            foreach (Int32 streamID in streamIDs)
            {
                Remove(streamID);
            }
		}

        /// <summary>
        /// Indexer for stream array.
        /// </summary>
        /// <param name="key">
        /// Index to get the stream ID from.
        /// </param>
        /// <returns>
        /// Stream ID at the given index.
        /// </returns>
        public virtual unsafe Int32 this[Int32 key]
        {
            get
            {
                // The key is cast to UInt64, so -1 becomes 18446744073709551615.
                return *Module1.fia(_streamArray.GetReference(), (UInt64)key);
            }
            set
            {
                *Module1.fia(_streamArray.GetReference(), (UInt64)key) = value;
            }
        }

        public virtual Boolean IsReadOnly
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Number of streams in the list.
        /// </summary>
        public virtual unsafe Int32 Count
        {
            get
            {
                // The native count is narrowed to Int32.
                return (Int32)Module1.fid(_streamArray.GetReference());
            }
        }

		/// <summary>
		/// Access underlying ClientChannel object
		/// </summary>
		public ClientChannel Channel
		{
			// Changing this does not affect a BulkArchiveQuery already built from this list,
			// because that query copied the channel at construction.
			get { return _channel; }
			set { _channel = value; }
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
			{
				// Cleanup Managed Memory
				CleanupManagedResources();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
        }
	}
}
