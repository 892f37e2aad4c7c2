/*
 * Describes an update producer with a native name string, a display name and a PIproducers id. The
 * static constructor fills a cache with instances for five producers, and GetProducerInfo returns
 * a cached instance when the producer is in the cache and a new one otherwise. Dispose frees only
 * the native name.
 */
using OSIsoft.PI.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Permissions;
using Microsoft.Win32;

namespace OSIsoft.PI.Net
{
	internal partial class UpdateProducerInfo : IDisposable
    {
        /// <summary>
        /// Returns the raw native name, which becomes null once the instance is disposed.
        /// </summary>
        unsafe public PIstring* GetName()
        {
            return this._name;
        }

        /// <summary>
        /// Returns the display name for the producer.
        /// </summary>
        public string GetDisplayName()
        {
            return this._displayName;
        }

        public PIproducers GetID()
        {
            return this._producer;
        }

        /// <summary>
        /// Given a producer enumeration return an UpdateProducerInfo object for
        /// that producer if the producer is known. Otherwise create an
        /// UpdateProducerInfo object for the producer.
        /// </summary>
        public static UpdateProducerInfo GetProducerInfo(UpdateProducer producer)
        {
            // A cached instance is shared by every caller, so disposing it frees the name for all
            // later lookups. An uncached producer gets a fresh instance on each call, and that
            // instance is not added to the cache.
            UpdateProducerInfo updateProducerInfo = null;
            bool found = UpdateProducerInfo._producers.TryGetValue(producer, out updateProducerInfo);
            if (!found)
            {
                updateProducerInfo = new UpdateProducerInfo(producer);
            }
            return updateProducerInfo;
        }

        void Cleanup()
        {
            this.ReleaseNative();
        }

        /// <summary>
        /// Destroys the name string, frees its block, and nulls the field so repeat calls do
        /// nothing.
        /// </summary>
        unsafe void ReleaseNative()
        {
            PIstring* piStringRef;
            PIstring* piStringPtr = this._name;
            if (piStringPtr != null)
            {
                piStringRef = piStringPtr;
                global::Module1.DestroyString(piStringRef);
                global::Module1.delete((void*)piStringRef, 8u);
                this._name = null;
            }
        }

        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseNative();
            }
            else
            {
                this.ReleaseNative();
            }
        }

        unsafe public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each of the five producers can appear only
        /// once in the cache.
        /// </summary>
        static UpdateProducerInfo()
        {
            UpdateProducerInfo._producers = new Dictionary<UpdateProducer, UpdateProducerInfo>();
            UpdateProducerInfo._producers.Add(UpdateProducer.Snapshot, new UpdateProducerInfo(UpdateProducer.Snapshot));
            UpdateProducerInfo._producers.Add(UpdateProducer.Archive, new UpdateProducerInfo(UpdateProducer.Archive));
            UpdateProducerInfo._producers.Add(UpdateProducer.TimeSeries, new UpdateProducerInfo(UpdateProducer.TimeSeries));
            UpdateProducerInfo._producers.Add(UpdateProducer.DigitalSet, new UpdateProducerInfo(UpdateProducer.DigitalSet));
            UpdateProducerInfo._producers.Add(UpdateProducer.Point, new UpdateProducerInfo(UpdateProducer.Point));
        }

        private PIproducers _producer;

        private string _displayName;

        unsafe private PIstring* _name;

		private static Dictionary<UpdateProducer, UpdateProducerInfo> _producers;
    }
}
