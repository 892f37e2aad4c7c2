/*
 * Routes data pipe signups, events and errors between consumers and upstream event sources.
 * AFDataPipeAggregator keeps one upstream source per key computed from each stream. It creates
 * that source on the first signup for the key and forwards signup, removal, metadata and polling
 * calls to it. It also wraps each upstream routing token in its own token that records the key.
 * AFDataPipeSplitter sits on one upstream AFAttribute source and exposes two sources, primary and
 * alternate, that share one upstream signup per attribute; per-attribute SplitterMetadata decides
 * which side receives each pushed event. Unsubscriber detaches an observer from its parent at most
 * once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.PI;
using OSIsoft.AF.Support;
using OSIsoft.AF.UnitsOfMeasure;

using Res=OSIsoft.AF.Properties.Resources;

namespace OSIsoft.AF.Data
{
	/// <summary>
	/// Fans one event source out over many upstream sources chosen by key; subclasses decide
	/// validity, key and how an upstream source is created for a key.
	/// </summary>
	internal abstract class AFDataPipeAggregator<TKey, TStream> : IAFEventSource<TStream> where TKey : class, IAFNamedObject
	{
		private readonly AFDataPipeContext _dataPipeContext;

		/// <summary>
		/// Built with the comparer given to the constructor. An entry is added on the first signup
		/// for a key and removed in ProcessRemoveSignups once IsDisposed reports its source.
		/// </summary>
		protected readonly Dictionary<TKey, IAFEventSource<TStream>> _upstreamPipes;

		/// <summary>
		/// Set once through SetEventSink and handed to each upstream source created afterwards, so
		/// sources created before the sink is set receive null.
		/// </summary>
		protected IAFEventSink<TStream> _eventSink;

		protected AFDataPipeAggregator(AFDataPipeContext dataPipeContext, IEqualityComparer<TKey> comparer)
		{
			if (dataPipeContext == null) { throw new ArgumentNullException("dataPipeContext"); }

			_dataPipeContext = dataPipeContext;
			_upstreamPipes = new Dictionary<TKey, IAFEventSource<TStream>>(comparer);
		}

		#region IAFEventSource<TStream> Members

		/// <summary>
		/// Polls every upstream source in dictionary order, adding up their counts and OR-ing their
		/// more-events flags. For example, counts 3 and 5 with flags false and true give 8 and
		/// hasMoreEvents true. An exception from one source is traced and swallowed, so the others
		/// are still polled and that source adds nothing to the total.
		/// </summary>
		int IAFEventSource<TStream>.GetEvents(out bool hasMoreEvents)
		{
			int eventCountTotal = 0;
			hasMoreEvents = false;
			foreach (KeyValuePair<TKey, IAFEventSource<TStream>> pair in _upstreamPipes)
			{
				TKey key = pair.Key;
				IAFEventSource<TStream> upstreamPipe = pair.Value;
				// The timer is labelled with the key's name and records the count of this source
				// only; the using block disposes it even when GetEvents throws.
				using (AFDataPipeContext.UpdateTimer timer = this.DataPipeContext.DefineUpdateTimer(key.Name))
				{
					try
					{
						bool childHasMoreEvents;
						int eventCount = upstreamPipe.GetEvents(out childHasMoreEvents);
						timer.EventCount = eventCount;

						eventCountTotal += eventCount;
						hasMoreEvents |= childHasMoreEvents;
					}
					catch (Exception ex)
					{
						if (AFETWTrace.IsErrorEnabled)
						{
							AFETWTrace.WriteError(ex);
						}
					}
				}
			}
			return eventCountTotal;
		}

		/// <summary>
		/// The sink can be assigned once; a second call throws even if it passes the same sink.
		/// </summary>
		void IAFEventSource<TStream>.SetEventSink(IAFEventSink<TStream> eventSink)
		{
			if (_eventSink != null)
			{
				throw new InvalidOperationException(Res.ERR_SETEVENTSINK);
			}
			_eventSink = eventSink;
		}

		/// <summary>
		/// Validation failures are returned inside the signup result rather than thrown, so a
		/// caller can queue a batch and inspect each result.
		/// </summary>
		DataPipeSignupResult IAFEventSource<TStream>.QueueAddSignup(TStream stream, object metadata)
		{
			Exception error = ValidateStream(stream);
			if (error != null)
			{
				return DataPipeSignupResult.WithError(error);
			}

			TKey streamKey = GetKeyForStream(stream);
			return QueueAddSignup(streamKey, stream, metadata);
		}

		/// <summary>
		/// Commits queued signups on every upstream source and sums their counts. Unlike GetEvents
		/// there is no catch here, so an exception from one source stops the loop and reaches the
		/// caller.
		/// </summary>
		int IAFEventSource<TStream>.ProcessAddSignups(bool getInitialEvents)
		{
			int totalEventCount = 0;
			foreach (KeyValuePair<TKey, IAFEventSource<TStream>> pair in _upstreamPipes)
			{
				TKey key = pair.Key;
				IAFEventSource<TStream> upstreamPipe = pair.Value;
				using (AFDataPipeContext.UpdateTimer timer = this.DataPipeContext.DefineUpdateTimer(key.Name))
				{
					int eventCount = upstreamPipe.ProcessAddSignups(getInitialEvents);
					timer.EventCount = eventCount;
					totalEventCount += eventCount;
				}
			}
			return totalEventCount;
		}

		/// <summary>
		/// An invalid stream is reported to the sink and yields a null token. For a known key, the
		/// upstream token is wrapped together with the key, so later calls can route by the
		/// recorded key even if the stream now maps elsewhere. A key with no upstream source
		/// throws.
		/// </summary>
		object IAFEventSource<TStream>.GetTokenForChangingStream(TStream stream)
		{
			Exception error = ValidateStream(stream);
			if (error != null)
			{
				_eventSink.ReportError(stream, null, error, false);
				return null;
			}

			TKey streamKey = GetKeyForStream(stream);
			IAFEventSource<TStream> upstreamPipe;
			if (_upstreamPipes.TryGetValue(streamKey, out upstreamPipe))
			{
				object token = upstreamPipe.GetTokenForChangingStream(stream);
				var result = new UpdateToken()
				{
					CurrentKey = streamKey,
					UpstreamToken = token
				};

				return result;
			}
			else
			{
				string errorString = AFSupport.FormatString(Res.ERR_STREAM_NOT_FOUND_IN_PIPE_MEHTOD, "GetTokenForChangingStream");
				throw new InvalidOperationException(errorString);
			}
		}

		/// <summary>
		/// Recomputes the key, using null when the stream is no longer valid, and compares it by
		/// reference with the key recorded in the token. Any difference, including keys that the
		/// dictionary comparer treats as equal but that are separate instances, answers
		/// Resubscribe. Only an unchanged key lets the upstream source decide.
		/// </summary>
		DataPipeUpdateAction IAFEventSource<TStream>.ValidateChangedStream(TStream stream, object streamToken)
		{
			var routingToken = (UpdateToken)streamToken;

			TKey newKeyForStream;
			if (ValidateStream(stream) == null)
			{
				newKeyForStream = GetKeyForStream(stream);
			}
			else
			{
				newKeyForStream = null;
			}
			if (!ReferenceEquals(newKeyForStream, routingToken.CurrentKey))
			{
				return DataPipeUpdateAction.Resubscribe;
			}
			else
			{
				IAFEventSource<TStream> pipeToModify = GetExistingPipe(newKeyForStream);
				return pipeToModify.ValidateChangedStream(stream, routingToken.UpstreamToken);
			}
		}

		/// <summary>
		/// Routes by the token's key when a token is given, otherwise by a key recomputed from the
		/// stream; a key with no upstream source makes GetExistingPipe throw.
		/// </summary>
		object IAFEventSource<TStream>.QueueRemoveSignup(TStream stream, object routingToken)
		{
			var token = (UpdateToken)routingToken;

			Exception error;
			TKey streamKey;
			if (TryGetKeyForStream(stream, token, out error, out streamKey))
			{
				IAFEventSource<TStream> pipeToModify = GetExistingPipe(streamKey);
				return pipeToModify.QueueRemoveSignup(stream, UnwrapUpstreamToken(token));
			}
			else
			{
				_eventSink.ReportError(stream, null, error, false);
				return null;
			}
		}

		/// <summary>
		/// Lets each upstream source commit its removals inside a timer and trace region, and
		/// collects the keys of sources that report themselves disposed.
		/// </summary>
		void IAFEventSource<TStream>.ProcessRemoveSignups()
		{
			List<TKey> pipesToRemove = null;
			foreach (KeyValuePair<TKey, IAFEventSource<TStream>> pair in _upstreamPipes)
			{
				TKey key = pair.Key;
				IAFEventSource<TStream> upstreamPipe = pair.Value;
				using (this.DataPipeContext.DefineUpdateTimer(key.Name))
				{
					AFETWTraceBuffer traceBuffer;
					using (AFETWTraceRegion traceRegion = _dataPipeContext.TraceRegion(out traceBuffer))
					{
						if (traceBuffer != null)
						{
							traceBuffer.AppendFormat("Removing signups from " + key.Name);
							traceBuffer.Flush();
						}

						upstreamPipe.ProcessRemoveSignups();
						if (IsDisposed(upstreamPipe))
						{
							LazyCollection.Get(ref pipesToRemove).Add(key);
							AFETWTraceBuffer endRegionBuffer = traceRegion.GetEndRegionBuffer();
							if (endRegionBuffer != null)
							{
								endRegionBuffer.Append("Source removed");
								endRegionBuffer.Flush();
							}
						}
					}
				}
			}

			// Keys are removed only after the loop because changing a Dictionary while enumerating
			// it makes the enumerator throw.
			if (LazyCollection.IsNullOrEmpty(pipesToRemove) == false)
			{
				foreach (TKey key in pipesToRemove)
				{
					_upstreamPipes.Remove(key);
				}
			}
		}

		/// <summary>
		/// The base answer is false, so no upstream source is ever dropped unless a subclass
		/// overrides this check.
		/// </summary>
		protected virtual bool IsDisposed(IAFEventSource<TStream> pipe)
		{
			return false;
		}

		/// <summary>
		/// Returns false with null metadata when the key cannot be found or has no upstream source,
		/// instead of throwing as SetMetadataForStream does.
		/// </summary>
		bool IAFEventSource<TStream>.TryGetMetadataForStream(TStream stream, object routingToken, out object metadata)
		{
			Exception error;
			TKey pipeKey;
			var token = (UpdateToken)routingToken;
			IAFEventSource<TStream> intermediatePipe;
			if (TryGetKeyForStream(stream, token, out error, out pipeKey) && this._upstreamPipes.TryGetValue(pipeKey, out intermediatePipe))
			{
				return intermediatePipe.TryGetMetadataForStream(stream, UnwrapUpstreamToken(token), out metadata);
			}
			else
			{
				metadata = null;
				return false;
			}
		}

		/// <summary>
		/// Routing token that this aggregator hands to its consumer. CurrentKey is the key at the
		/// time the token was made, and UpstreamToken is the inner source's own token, which is
		/// unwrapped before the inner source is called.
		/// </summary>
		private class UpdateToken
		{
			public TKey CurrentKey;
			public object UpstreamToken;

		}

		/// <summary>
		/// A null wrapper yields a null upstream token, which upstream sources receive when the
		/// caller gave no token.
		/// </summary>
		static object UnwrapUpstreamToken(UpdateToken updateToken)
		{
			return updateToken != null ? updateToken.UpstreamToken : null;
		}

		/// <summary>
		/// An invalid stream is reported to the sink. A valid key without an upstream source throws
		/// through GetExistingPipe.
		/// </summary>
		void IAFEventSource<TStream>.SetMetadataForStream(TStream stream, object routingToken, object metadata)
		{
			Exception error;
			TKey pipeKey;
			var token = (UpdateToken)routingToken;
			if (TryGetKeyForStream(stream, token, out error, out pipeKey))
			{
				IAFEventSource<TStream> intermediatePipe = GetExistingPipe(pipeKey);
				intermediatePipe.SetMetadataForStream(stream, UnwrapUpstreamToken(token), metadata);
			}
			else
			{
				_eventSink.ReportError(stream, null, error, false);
			}
		}

		#endregion

		/// <summary>
		/// Disposes every upstream source but leaves the dictionary and the event sink as they are.
		/// </summary>
		void IDisposable.Dispose()
		{
			foreach (IAFEventSource<TStream> pipe in this._upstreamPipes.Values)
			{
				pipe.Dispose();
			}
		}

		protected AFDataPipeContext DataPipeContext
		{
			get
			{
				return _dataPipeContext;
			}
		}

		#region Protected Methods

		/// <summary>
		/// Returns null for a usable stream, otherwise the exception that is returned as a signup
		/// error or reported to the sink.
		/// </summary>
		protected abstract Exception ValidateStream(TStream stream);
		/// <summary>
		/// Selects the upstream source for a stream. The key's Name labels the timers and trace
		/// output for that source.
		/// </summary>
		protected abstract TKey GetKeyForStream(TStream stream);
		/// <summary>
		/// The result is cast with as, so anything that is not an IAFEventSource&lt;TStream&gt;
		/// becomes null. The following SetEventSink call then throws, and QueueAddSignup turns that
		/// into a signup error.
		/// </summary>
		protected abstract Object GetEventSourceForKey(TKey key);
		public abstract void DumpStreams(object filterKey);
		public abstract void OnOperationChanged();
		#endregion

		#region Private Methods

		/// <summary>
		/// Finds or creates the upstream source for the key. When creation or sink assignment
		/// fails, the error is returned and nothing is stored, so a later signup for the key tries
		/// again.
		/// </summary>
		private DataPipeSignupResult QueueAddSignup(TKey pipeKey, TStream stream, object metadata)
		{
			IAFEventSource<TStream> targetPipe;
			if (!_upstreamPipes.TryGetValue(pipeKey, out targetPipe))
			{
				try
				{
					targetPipe = GetEventSourceForKey(pipeKey) as IAFEventSource<TStream>;
					targetPipe.SetEventSink(_eventSink);
				}
				catch (Exception ex)
				{
					return DataPipeSignupResult.WithError(ex);
				}

				_upstreamPipes.Add(pipeKey, targetPipe);
			}

			return targetPipe.QueueAddSignup(stream, metadata);
		}
		/// <summary>
		/// CallerMemberName fills in the calling member's name so the not-found message names the
		/// operation that failed.
		/// </summary>
		private IAFEventSource<TStream> GetExistingPipe(TKey pipeKey, [System.Runtime.CompilerServices.CallerMemberName] string callerName = "")
		{
			IAFEventSource<TStream> pipeToModify;
			if (_upstreamPipes.TryGetValue(pipeKey, out pipeToModify))
			{
				return pipeToModify;
			}
			else
			{
				string errorString = AFSupport.FormatString(Res.ERR_STREAM_NOT_FOUND_IN_PIPE_MEHTOD, callerName);
				throw new InvalidOperationException(errorString);
			}
		}
		/// <summary>
		/// A token takes precedence: its recorded key is used and no validation is done. Without a
		/// token, the stream is validated and its key recomputed. Both paths return false for a
		/// null key, and error stays null in that case.
		/// </summary>
		private bool TryGetKeyForStream(TStream stream, UpdateToken updateToken, out Exception error, out TKey pipeKey)
		{
			if (updateToken == null)
			{
				error = ValidateStream(stream);
				if (error == null)
				{
					pipeKey = GetKeyForStream(stream);
					return pipeKey != null;
				}
				else
				{
					pipeKey = null;
					return false;
				}
			}
			else
			{
				error = null;
				pipeKey = updateToken.CurrentKey;
				return pipeKey != null;
			}
		}

		#endregion
	}
	/// <summary>
	/// Takes in a stream of AFAttribute and splits out two different streams that are both of type AFAttribute. 
	/// The AFDataPipeSplitter is meant to be used as an adapter between two pipes with the same data type. 
	/// </summary>
	internal sealed class AFDataPipeSplitter : IAFEventSink<AFAttribute>
	{
		/// <summary>
		/// Passed to AFDataPipe.GetInitialValuesForList when initial values are fetched for
		/// attributes already signed up upstream.
		/// </summary>
		private readonly AFDataPipeContext _dataPipeContext;
		/// <summary>
		/// The constructor makes this splitter the upstream source's event sink, so every upstream
		/// event passes through the splitter's sink methods.
		/// </summary>
		private readonly IAFEventSource<AFAttribute> _upstreamPipe;
		/// <summary>
		/// Index 0 is exposed as PrimaryStream and index 1 as AlternateStream; the index is passed
		/// back on every call to tell the two sides apart.
		/// </summary>
		private readonly SplitStream _downstreamPipe0, _downstreamPipe1;

		/// <summary>
		/// Signups for attributes already present upstream that still need an initial value. Item3
		/// true sends the value to the primary side with ChildMetadata0; false sends it to the
		/// alternate side with ChildMetadata1.
		/// </summary>
		private List<Tuple<AFAttribute, SplitterMetadata, bool>> _existingSignupNeedingInitEvents;
		/// <summary>
		/// Attributes newly signed up upstream in the current batch; their initial values come from
		/// the upstream source, so ProcessAddSignups leaves them out of its own query.
		/// </summary>
		private HashSet<AFAttribute> _newSignups;

		public AFDataPipeSplitter(AFDataPipeContext dataPipeContext, IAFEventSource<AFAttribute> upstreamPipe)
		{
			if (dataPipeContext == null) { throw new ArgumentNullException("dataPipeContext"); }
			_dataPipeContext = dataPipeContext;

			if (upstreamPipe == null) { throw new ArgumentNullException("upstreamPipe"); }
			_upstreamPipe = upstreamPipe;
			_upstreamPipe.SetEventSink(this);

			_downstreamPipe0 = new SplitStream(this, streamIndex: 0);
			_downstreamPipe1 = new SplitStream(this, streamIndex: 1);
		}

		public IAFEventSource<AFAttribute> PrimaryStream { get { return _downstreamPipe0; } }
		public IAFEventSource<AFAttribute> AlternateStream { get { return _downstreamPipe1; } }

		/// <summary>
		/// Stored as the upstream metadata only when the alternate side is involved. When only the
		/// primary side is subscribed, the upstream holds the primary's own metadata unwrapped. The
		/// flags decide which downstream sinks receive an event.
		/// </summary>
		private class SplitterMetadata
		{
			public bool Stream0Subscribed;
			public bool Stream1Subscribed;
			public object ChildMetadata0;
			public object ChildMetadata1;
		}

		#region IAFEventSink<AFAttribute> Members

		/// <summary>
		/// Split metadata fans the event out to each subscribed side with that side's own child
		/// metadata; with both flags set it is published twice. Any other metadata belongs to the
		/// primary side and is passed through unchanged.
		/// </summary>
		void IAFEventSink<AFAttribute>.PublishEvent(AFDataPipeEvent data, object streamInfo)
		{
			var metadata = streamInfo as SplitterMetadata;
			if (metadata != null)
			{
				if (metadata.Stream0Subscribed)
				{
					_downstreamPipe0.EventSink.PublishEvent(data, metadata.ChildMetadata0);
				}
				if (metadata.Stream1Subscribed)
				{
					_downstreamPipe1.EventSink.PublishEvent(data, metadata.ChildMetadata1);
				}
			}
			else
			{
				_downstreamPipe0.EventSink.PublishEvent(data, streamInfo);
			}
		}

		void IAFEventSink<AFAttribute>.ReportStreamInfo(AFAttribute stream, object streamInfo, bool isDirect, string relationship)
		{
			var metadata = streamInfo as SplitterMetadata;
			if (metadata != null)
			{
				if (metadata.Stream0Subscribed)
				{
					_downstreamPipe0.EventSink.ReportStreamInfo(stream, metadata.ChildMetadata0, isDirect, relationship);
				}
				if (metadata.Stream1Subscribed)
				{
					_downstreamPipe1.EventSink.ReportStreamInfo(stream, metadata.ChildMetadata1, isDirect, relationship);
				}
			}
			else
			{
				_downstreamPipe0.EventSink.ReportStreamInfo(stream, streamInfo, isDirect, relationship);
			}
		}

		void IAFEventSink<AFAttribute>.ReportError(AFAttribute streamWithError, object streamInfo, Exception ex, bool isStreamRemoved)
		{
			var metadata = streamInfo as SplitterMetadata;
			if (metadata != null)
			{
				if (metadata.Stream0Subscribed)
				{
					_downstreamPipe0.EventSink.ReportError(streamWithError, metadata.ChildMetadata0, ex, isStreamRemoved);
				}
				if (metadata.Stream1Subscribed)
				{
					_downstreamPipe1.EventSink.ReportError(streamWithError, metadata.ChildMetadata1, ex, isStreamRemoved);
				}
			}
			else
			{
				_downstreamPipe0.EventSink.ReportError(streamWithError, streamInfo, ex, isStreamRemoved);
			}
		}

		/// <summary>
		/// System and server errors carry no stream metadata, so both sides receive them.
		/// </summary>
		void IAFEventSink<AFAttribute>.ReportPISystemError(PISystem errorSource, Exception ex)
		{
			_downstreamPipe0.EventSink.ReportPISystemError(errorSource, ex);
			_downstreamPipe1.EventSink.ReportPISystemError(errorSource, ex);
		}

		void IAFEventSink<AFAttribute>.ReportPIServerError(PIServer errorSource, Exception ex)
		{
			_downstreamPipe0.EventSink.ReportPIServerError(errorSource, ex);
			_downstreamPipe1.EventSink.ReportPIServerError(errorSource, ex);
		}

		#endregion

		#region SplitStream private class

		/// <summary>
		/// Downstream face of one side of the splitter. It forwards each call to the parent
		/// together with its index. Events are pushed through the parent's sink methods, and
		/// GetEvents and DumpStreams throw.
		/// </summary>
		private class SplitStream : IAFEventSource<AFAttribute>
		{
			/// <summary>
			/// Assigned once by SetEventSink and read by the parent through EventSink; publishing
			/// before it is set dereferences null.
			/// </summary>
			IAFEventSink<AFAttribute> _eventSink;
			readonly AFDataPipeSplitter _parent;
			readonly int _streamIndex;

			public SplitStream(AFDataPipeSplitter parent, int streamIndex)
			{
				_parent = parent;
				_streamIndex = streamIndex;
			}

			public IAFEventSink<AFAttribute> EventSink
			{
				get { return _eventSink; }
			}

			#region IAFEventSource<AFAttribute> Members

			void IAFEventSource<AFAttribute>.DumpStreams(object filterKey)
			{
				throw new InvalidOperationException(
					AFSupport.FormatString(Res.ERR_SUPPORTED_METHOD_IN_SPLITSTREAM, "DumpStreams"));
			}

			void IAFEventSource<AFAttribute>.SetEventSink(IAFEventSink<AFAttribute> eventSink)
			{
				if (_eventSink != null)
				{
					throw new InvalidOperationException(Res.ERR_SETEVENTSINK);
				}
				_eventSink = eventSink;
			}

			DataPipeSignupResult IAFEventSource<AFAttribute>.QueueAddSignup(AFAttribute stream, object childMetadata)
			{
				return _parent.QueueAddSignup(_streamIndex, stream, childMetadata);
			}

			/// <summary>
			/// Both sides call the same parent method, so processing from either one commits the
			/// whole batch for both.
			/// </summary>
			int IAFEventSource<AFAttribute>.ProcessAddSignups(bool getInitialEvents)
			{
				return _parent.ProcessAddSignups(getInitialEvents);
			}

			object IAFEventSource<AFAttribute>.GetTokenForChangingStream(AFAttribute stream)
			{
				return _parent.GetTokenForChangingStream(_streamIndex, stream);
			}

			DataPipeUpdateAction IAFEventSource<AFAttribute>.ValidateChangedStream(AFAttribute stream, object streamToken)
			{
				return _parent.ProcessChangedStream(_streamIndex, stream, streamToken);
			}

			object IAFEventSource<AFAttribute>.QueueRemoveSignup(AFAttribute stream, object routingToken)
			{
				return _parent.QueueRemoveSignup(_streamIndex, stream, routingToken);
			}

			void IAFEventSource<AFAttribute>.ProcessRemoveSignups()
			{
				_parent.ProcessRemoveSignups();
			}

			bool IAFEventSource<AFAttribute>.TryGetMetadataForStream(AFAttribute stream, object routingToken, out object metadata)
			{
				return _parent.TryGetMetadataForStream(_streamIndex, stream, routingToken, out metadata);
			}

			void IAFEventSource<AFAttribute>.SetMetadataForStream(AFAttribute stream, object routingToken, object metadata)
			{
				_parent.SetMetadataForStream(_streamIndex, stream, routingToken, metadata);
			}
			int IAFEventSource<AFAttribute>.GetEvents(out bool hasMoreEvents)
			{
				throw new InvalidOperationException(
					AFSupport.FormatString(Res.ERR_SUPPORTED_METHOD_IN_SPLITSTREAM, "GetEvents"));
			}
			void IAFEventSource<AFAttribute>.OnOperationChanged()
			{
				_parent.OnOperationChanged();
			}
			#endregion

			#region IDisposable Members

			void IDisposable.Dispose()
			{
				// NOOP
			}

			#endregion
		}

		#endregion

		#region QueueAddSignup

		/// <summary>
		/// Handles a signup from either side, depending on whether the attribute already has an
		/// upstream signup.
		/// </summary>
		private DataPipeSignupResult QueueAddSignup(int streamIndex, AFAttribute stream, object childMetadata)
		{
			object existingMetadata;
			// A null token asks the upstream source to locate the attribute from the attribute
			// itself.
			if (_upstreamPipe.TryGetMetadataForStream(stream, null, out existingMetadata))
			{
				// Metadata already split: the signup is recorded on the primary side and an
				// initial value is queued for it, with no new upstream signup.
				var splitData = (existingMetadata as SplitterMetadata);
				if (splitData != null)
				{
					splitData.Stream0Subscribed = true;
					splitData.ChildMetadata0 = childMetadata;

					if (_existingSignupNeedingInitEvents == null)
					{
						_existingSignupNeedingInitEvents = new List<Tuple<AFAttribute, SplitterMetadata, bool>>();
					}
					var item = new Tuple<AFAttribute, SplitterMetadata, bool>(stream, splitData, true);
					_existingSignupNeedingInitEvents.Add(item);
				}
				else
				{
					// Plain metadata belongs to the primary side, so it is moved into
					// ChildMetadata0 and the new signup becomes the alternate side. The wrapper is
					// written back upstream and an initial value is queued for the alternate side.
					splitData = new SplitterMetadata();
					splitData.Stream0Subscribed = true;
					splitData.ChildMetadata0 = existingMetadata;
					splitData.Stream1Subscribed = true;
					splitData.ChildMetadata1 = childMetadata;

					_upstreamPipe.SetMetadataForStream(stream, null, splitData);

					if (_existingSignupNeedingInitEvents == null)
					{
						_existingSignupNeedingInitEvents = new List<Tuple<AFAttribute, SplitterMetadata, bool>>();
					}
					var item = new Tuple<AFAttribute, SplitterMetadata, bool>(stream, splitData, false);
					_existingSignupNeedingInitEvents.Add(item);
				}

				// Success is returned without an upstream signup; the initial value for this side
				// is delivered by ProcessAddSignups.
				return DataPipeSignupResult.Success;
			}

			DataPipeSignupResult result;
			// A new primary signup passes its metadata upstream unwrapped. A new alternate signup
			// is wrapped with only Stream1Subscribed set, so events reach the alternate side
			// alone.
			if (streamIndex == 0)
			{
				result = _upstreamPipe.QueueAddSignup(stream, childMetadata);
			}
			else
			{
				var metadata = new SplitterMetadata();
				metadata.Stream1Subscribed = true;
				metadata.ChildMetadata1 = childMetadata;
				result = _upstreamPipe.QueueAddSignup(stream, metadata);
			}

			// Only successful signups are recorded, so failed ones are neither excluded from nor
			// added to the initial-value query.
			if (result.IsSuccess)
			{
				if (_newSignups == null)
				{
					_newSignups = new HashSet<AFAttribute>();
				}

				_newSignups.Add(stream);
			}
			return result;
		}

		#endregion

		#region ProcessAddSignups

		/// <summary>
		/// Commits the upstream signups first. When initial events are wanted, it fetches current
		/// values in one list call for existing signups whose attributes are not in _newSignups and
		/// publishes each value as an Add event to the side the signup was queued for. For example,
		/// with queued A and B and new B, only A is queried.
		/// </summary>
		private int ProcessAddSignups(bool getInitialEvents)
		{
			_upstreamPipe.ProcessAddSignups(getInitialEvents);
			if (getInitialEvents && _existingSignupNeedingInitEvents != null)
			{
				List<Tuple<AFAttribute, SplitterMetadata, bool>> signupsToQueryForInitialEvents;
				AFAttributeList attList;
				if (_newSignups == null)
				{
					signupsToQueryForInitialEvents = _existingSignupNeedingInitEvents;
					attList = new AFAttributeList(_existingSignupNeedingInitEvents.Select(info => info.Item1));
				}
				else
				{
					signupsToQueryForInitialEvents = new List<Tuple<AFAttribute, SplitterMetadata, bool>>();
					attList = new AFAttributeList();
					foreach (Tuple<AFAttribute, SplitterMetadata, bool> item in _existingSignupNeedingInitEvents)
					{
						if (_newSignups.Contains(item.Item1) == false)
						{
							signupsToQueryForInitialEvents.Add(item);
							attList.Add(item.Item1);
						}
					}
				}

				// Values are matched to signups by position, so the i-th value is treated as
				// belonging to the i-th queued signup.
				if (attList.Count > 0)
				{
					IList<AFValue> initValues = AFDataPipe.GetInitialValuesForList(attList, _dataPipeContext);
					for (int i = 0; i < initValues.Count; i++)
					{
						AFValue item = initValues[i];
						Tuple<AFAttribute, SplitterMetadata, bool> signup = signupsToQueryForInitialEvents[i];
						var pipeEvent = new AFDataPipeEvent(AFDataPipeAction.Add, item);
						if (signup.Item3)
						{
							_downstreamPipe0.EventSink.PublishEvent(pipeEvent, signup.Item2.ChildMetadata0);
						}
						else
						{
							_downstreamPipe1.EventSink.PublishEvent(pipeEvent, signup.Item2.ChildMetadata1);
						}
					}
				}
			}

			// Both lists are cleared whether or not initial events were requested, so a batch
			// processed without them never gets them later.
			_existingSignupNeedingInitEvents = null;
			_newSignups = null;

			// The upstream count is discarded; callers receive -1.
			return -1;
		}

		#endregion

		#region GetTokenForChangingStream

		/// <summary>
		/// Both sides share one upstream signup per attribute, so the upstream token is used
		/// unchanged and the index is ignored.
		/// </summary>
		private object GetTokenForChangingStream(int streamIndex, AFAttribute stream)
		{
			return _upstreamPipe.GetTokenForChangingStream(stream);
		}

		private DataPipeUpdateAction ProcessChangedStream(int streamIndex, AFAttribute stream, object streamToken)
		{
			return _upstreamPipe.ValidateChangedStream(stream, streamToken);
		}

		#endregion

		#region QueueRemoveSignup

		/// <summary>
		/// Removes one side's signup. If the attribute is not found upstream, this throws.
		/// </summary>
		private object QueueRemoveSignup(int streamIndex, AFAttribute stream, object routingToken)
		{
			object existingMetadata;
			if (_upstreamPipe.TryGetMetadataForStream(stream, routingToken, out existingMetadata))
			{
				var splitData = (existingMetadata as SplitterMetadata);
				if (splitData != null)
				{
					// Removing the primary side clears its flag and metadata and returns that
					// metadata; the upstream signup and the alternate side stay as they are.
					if (streamIndex == 0)
					{
						object savedMetadata = splitData.ChildMetadata0;
						splitData.Stream0Subscribed = false;
						splitData.ChildMetadata0 = null;
						return savedMetadata;
					}
					else if (splitData.Stream0Subscribed)
					{
						// Alternate removed while primary remains: the upstream metadata goes back
						// to the primary's unwrapped metadata, which drops the wrapper.
						_upstreamPipe.SetMetadataForStream(stream, routingToken, splitData.ChildMetadata0);
						return splitData.ChildMetadata1;
					}
					else
					{
						// Neither side remains, so the upstream signup itself is queued for
						// removal, and the alternate's metadata is returned.
						_upstreamPipe.QueueRemoveSignup(stream, routingToken);
						return splitData.ChildMetadata1;
					}
				}
				else
				{
					// Unwrapped metadata means only the primary side is subscribed, so the
					// upstream signup is removed directly.
					return _upstreamPipe.QueueRemoveSignup(stream, routingToken);
				}
			}
			else
			{
				string errorString = AFSupport.FormatString(Res.ERR_STREAM_NOT_FOUND_IN_PIPE_MEHTOD, "QueueRemoveSignup");
				throw new InvalidOperationException(errorString);
			}
		}
		#endregion

		#region ProcessRemoveSignup

		private void ProcessRemoveSignups()
		{
			_upstreamPipe.ProcessRemoveSignups();
		}

		#endregion

		#region OnOparationChanged
		private void OnOperationChanged()
		{
			_upstreamPipe.OnOperationChanged();
		}
		#endregion

		#region TryGetMetadataForSignup

		/// <summary>
		/// With split metadata, the result is the side's subscribed flag together with its child
		/// metadata. With unwrapped metadata, only the primary side has a signup, so the alternate
		/// side gets false and null.
		/// </summary>
		private bool TryGetMetadataForStream(int streamIndex, AFAttribute stream, object routingToken,
											 out object childMetadata)
		{
			object unwrappedMetadata;
			if (_upstreamPipe.TryGetMetadataForStream(stream, routingToken, out unwrappedMetadata))
			{
				var splitData = unwrappedMetadata as SplitterMetadata;
				if (splitData != null)
				{
					if (streamIndex == 0)
					{
						childMetadata = splitData.ChildMetadata0;
						return splitData.Stream0Subscribed;
					}
					else
					{
						childMetadata = splitData.ChildMetadata1;
						return splitData.Stream1Subscribed;
					}
				}
				else if (streamIndex == 0)
				{
					childMetadata = unwrappedMetadata;
					return true;
				}
			}

			childMetadata = null;
			return false;
		}

		#endregion

		#region SetMetadataForStream

		/// <summary>
		/// Replaces the metadata of a subscribed side. With unwrapped metadata only the primary
		/// side can be set, and it is written upstream directly. Every other case throws.
		/// </summary>
		private void SetMetadataForStream(int streamIndex, AFAttribute stream, object routingToken, object childMetadata)
		{
			object existingMetadata;
			if (_upstreamPipe.TryGetMetadataForStream(stream, routingToken, out existingMetadata))
			{
				var splitData = existingMetadata as SplitterMetadata;
				if (splitData != null)
				{
					if (streamIndex == 0 && splitData.Stream0Subscribed)
					{
						splitData.ChildMetadata0 = childMetadata;
						return;
					}

					if (streamIndex == 1 && splitData.Stream1Subscribed)
					{
						splitData.ChildMetadata1 = childMetadata;
						return;
					}
				}
				else if (streamIndex == 0)
				{
					_upstreamPipe.SetMetadataForStream(stream, routingToken, childMetadata);
					return;
				}
			}

			string errorString = AFSupport.FormatString(Res.ERR_STREAM_NOT_FOUND_IN_PIPE_MEHTOD, "SetMetaDataForStream");
			throw new InvalidOperationException(errorString);
		}

		#endregion
	}

	/// <summary>
	/// Disposable handle that removes one observer from its parent when disposed.
	/// </summary>
	internal class Unsubscriber : IDisposable
	{
		private IAFUnSubscribe _parent;
		private IObserver<AFDataPipeEvent> _observer;

		public Unsubscriber(IAFUnSubscribe parent, IObserver<AFDataPipeEvent> observer)
		{
			_parent = parent;
			_observer = observer;
		}

		/// <summary>
		/// Drops the parent without unsubscribing, so a later Dispose does nothing.
		/// </summary>
		public void Detach()
		{
			_parent = null;
		}

		[SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly", Justification = "No finalizer.")]
		public void Dispose()
		{
			if (_parent == null)
			{
				return;
			}
			_parent.Unsubscribe(_observer);
			_parent = null;
		}
	}

}
