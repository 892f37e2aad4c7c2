/*
 * Splits the streams of attributes across one upstream event source per data reference plugin,
 * using the plugin as the key in the base aggregator. Attributes without a data reference are
 * grouped under one fixed static plugin key. GetEventSourceForKey builds the source for a key when
 * it is first needed: a PI point transformer, a static attribute source, a time-based source, or
 * whatever the plugin's own CreateDataPipe returns. Dumps, PI server lookups and operation changes
 * are passed on to the sources that are held.
 */
using System.Collections.Generic;
using System;
using System.Reflection;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;

using RR = OSIsoft.AF.Properties.NonTranslatable;

namespace OSIsoft.AF.Data
{
	/// <summary>
	/// Plays tee for a set of named, transforming data pipes.
	/// </summary>
	internal sealed class AFDataReferencePipeAggregator : AFDataPipeAggregator<AFPlugIn, AFAttribute>
	{
		// Data reference DRs that use the data pipe aggregator
		private static Guid _staticAttributeAssemblyID = new Guid("9AF521CD-604F-47CB-8419-8968B5F397D5");
		private static Guid _staticAttributePluginID = new Guid("1F878661-2CCC-4614-9409-A7E8D2D3FE55");
		/// <summary>
		/// Key shared by all attributes with no data reference; GetEventSourceForKey matches it by
		/// reference, so only this instance maps to the static source.
		/// </summary>
		private static AFPlugIn _staticAttributePlugin = new AFPlugIn(AFIdentity.PlugInDataReference, _staticAttributeAssemblyID, _staticAttributePluginID, "StaticDR", "OSIsoft.AF.Asset.DataReference.StaticDR");

		private static Guid _historizedAttributePluginID = new Guid("4275EED8-95E9-45F7-B598-E193923B910F");

		private class AFPlugInEqualityComparer : IEqualityComparer<AFPlugIn>
		{
			public static AFPlugInEqualityComparer Instance { get; } = new AFPlugInEqualityComparer();

			private AFPlugInEqualityComparer() { }

			public Boolean Equals(AFPlugIn x, AFPlugIn y)
			{
				if(x == null)
					return y == null;
				if(y == null)
					return false;

				// Two plugins are the same key when their PlugInKey strings match ignoring case;
				// two nulls are equal, one null is not.
				return String.Equals(x.PlugInKey, y.PlugInKey, StringComparison.OrdinalIgnoreCase);
			}

			public Int32 GetHashCode(AFPlugIn obj)
			{
				if(obj == null)
					return 0;

				return obj.GetHashCode();
			}
		}

		public AFDataReferencePipeAggregator(AFDataPipeContext dataPipeContext)
			: base(dataPipeContext, AFPlugInEqualityComparer.Instance)
		{
		}

		protected override Exception ValidateStream(AFAttribute attribute)
		{
			if(attribute == null)
				return new ArgumentNullException("attribute");

			return null;
		}

		protected override AFPlugIn GetKeyForStream(AFAttribute stream)
		{
			// No data reference means the static key, so all such attributes land in a single
			// AFStaticAttributesEventSource.
			if(stream.DataReference == null)
				return _staticAttributePlugin;

			return stream.DataReferencePlugIn;
		}

		protected override Object GetEventSourceForKey(AFPlugIn key)
		{
			if(key.ID == AFConstants.PIPOINT_DR_PLUGIN_ID)
			{
				return new PIPipeToAFPipeTransformer(DataPipeContext, key);
			}

			if(ReferenceEquals(key, _staticAttributePlugin))
			{
				return new AFStaticAttributesEventSource(DataPipeContext);
			}

			if(key.ID == _historizedAttributePluginID)
			{
				IAFEventSourceWithUpdatableContext<AFAttribute> eventSource = new AFTimeBasedEventSource();
				eventSource.SetDataPipeContext(DataPipeContext);
				return eventSource;
			}
			else
			{
				// The plugin type's public static CreateDataPipe is looked up through AFDataPipe's
				// per-plugin cache and invoked with no arguments; if it is absent the key cannot
				// be served and NotSupportedException is thrown.
				MethodInfo drMethod = AFDataPipe.GetDRCreatePipeMethod(key);
				if(drMethod == null)
				{
					string error = AFSupport.FormatString(Properties.Resources.ERR_NO_CreateDataPipe, key.Name);
					throw new NotSupportedException(error);
				}

				Object sink = drMethod.Invoke(null, new object[0]);
				IAFEventSourceWithUpdatableContext<AFAttribute> assourceupd = sink as IAFEventSourceWithUpdatableContext<AFAttribute>;
				// Only a returned source that implements the updatable-context interface gets the
				// shared context; any other object is returned as is.
				if(assourceupd != null)
				{
					assourceupd.SetDataPipeContext(DataPipeContext);
				}
				return sink;
			}
		}

		#region Dump
		/// <summary>
		/// Wrapper to dump attributes with specified PIServer as filter
		/// </summary>
		public override void DumpStreams(Object filterKey)
		{
			// With no filter, every source dumps all of its streams without routing info.
			if(filterKey == null)
			{
				foreach(IAFEventSource<AFAttribute> eventSource in _upstreamPipes.Values)
				{
					eventSource.DumpStreams(AFDataPipe.NoRoutingInfo);
				}
			}
			else {
				AFPlugIn plugIn = filterKey as AFPlugIn;
				if(plugIn != null)
				{
					IAFEventSource<AFAttribute> eventSource = null;
					if(_upstreamPipes.TryGetValue(plugIn, out eventSource))
					{
						eventSource.DumpStreams(AFDataPipe.NoRoutingInfo);
					}
				}
				else
				{
					// A filter that is not a plugin, such as the PIServer from
					// GetSignupsByPIServer, is passed to every source to apply.
					foreach(IAFEventSource<AFAttribute> eventSource in _upstreamPipes.Values)
					{
						eventSource.DumpStreams(filterKey);
					}
				}
			}
		}

		/// <summary>
		/// Returns the list of PI Data Archive (PIServer class) for which there is a data pipe 
		/// defined to retrieve data.
		/// </summary>
		public List<PIServer> PIServers
		{
			get
			{
				PIPipeToAFPipeTransformer eventSource = null;
				foreach(KeyValuePair<AFPlugIn, IAFEventSource<AFAttribute>> kvp in _upstreamPipes)
				{
					// The first PI point source found supplies the servers; with none, an empty
					// list is returned.
					if(kvp.Key.ID == AFConstants.PIPOINT_DR_PLUGIN_ID)
					{
						eventSource = kvp.Value as PIPipeToAFPipeTransformer;
						break;
					}
				}
				return eventSource == null ? new List<PIServer>() : eventSource.PIServers;
			}
		}

		public override void OnOperationChanged()
		{
			// Keeps each source in step with the operation set by AFDataPipe's BeginOperation and
			// EndOperation.
			foreach (var eventSource in this._upstreamPipes.Values)
				eventSource.OnOperationChanged();
		}

		#endregion

	}
}
