/*
 * Splits one PI server pipe in two: points whose Future flag is set go to a time-based pipe made
 * in the constructor, and all other points go to the base pipe. Per-point calls are routed by that
 * flag. Batch calls such as processing signups, reading events, setting the sink, dumping, listing
 * and disposing reach both pipes, and their counts and more-events flags are combined.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
	internal class PIServerPipeWithFutureEvents : PIServerPipe
	{
		internal PIServerPipeWithFutureEvents(AFDataPipeContext dataPipeContext, AFDataPipeType pipeType, PIServer server, IObserver<ServerPointChanges> downstreamPointChangeObserver) : base(pipeType, server, downstreamPointChangeObserver)
		{
			if (dataPipeContext == null)
			{
				throw new ArgumentNullException("dataPipeContext");
			}
			// The last argument tells the time-based pipe whether this is a snapshot pipe.
			this._futurePipe = new PITimeBasedServerPipe(dataPipeContext, server, pipeType == AFDataPipeType.Snapshot);
		}

		public override void DumpStreams(object filterKey)
		{
			base.DumpStreams(filterKey);
			this._futurePipe.DumpStreams(filterKey);
		}

		/// <summary>
		/// Any exception becomes a false result with null metadata, and both branches pass a null
		/// routing token.
		/// </summary>
		public override bool TryGetMetadataForStream(PIPoint stream, object routingToken, out object metadata)
		{
			bool result;
			try
			{
				if (PIServerPipeWithFutureEvents.CheckFutureTag(stream))
				{
					result = this._futurePipe.TryGetMetadataForStream(stream, null, out metadata);
				}
				else
				{
					result = base.TryGetMetadataForStream(stream, null, out metadata);
				}
			}
			catch
			{
				metadata = null;
				result = false;
			}
			return result;
		}

		public override void SetMetadataForStream(PIPoint stream, object routingToken, object metadata)
		{
			if (PIServerPipeWithFutureEvents.CheckFutureTag(stream))
			{
				this._futurePipe.SetMetadataForStream(stream, routingToken, metadata);
			}
			else
			{
				base.SetMetadataForStream(stream, routingToken, metadata);
			}
		}

		public override void SetEventSink(IAFEventSink<PIPoint> eventSink)
		{
			base.SetEventSink(eventSink);
			this._futurePipe.SetEventSink(eventSink);
		}

		public override DataPipeSignupResult QueueAddSignup(PIPoint source, object sourceInfo)
		{
			DataPipeSignupResult result;
			try
			{
				if (PIServerPipeWithFutureEvents.CheckFutureTag(source))
				{
					result = this._futurePipe.QueueAddSignup(source, sourceInfo);
				}
				else
				{
					result = base.QueueAddSignup(source, sourceInfo);
				}
			}
			catch (PIException ex)
			{
				result = DataPipeSignupResult.WithError(ex);
			}
			return result;
		}

		public override int ProcessAddSignups(bool getInitialEvents)
		{
			// The future pipe's batch is processed before the base pipe's, and both initial-event
			// counts are summed.
			int futureCount = this._futurePipe.ProcessAddSignups(getInitialEvents);
			int baseCount = base.ProcessAddSignups(getInitialEvents);
			return futureCount + baseCount;
		}

		public override object QueueRemoveSignup(PIPoint sourcePt, object routingToken)
		{
			object result;
			if (PIServerPipeWithFutureEvents.CheckFutureTag(sourcePt))
			{
				result = this._futurePipe.QueueRemoveSignup(sourcePt, routingToken);
			}
			else
			{
				result = base.QueueRemoveSignup(sourcePt, routingToken);
			}
			return result;
		}

		public override void ProcessRemoveSignups()
		{
			this._futurePipe.ProcessRemoveSignups();
			base.ProcessRemoveSignups();
		}

		public override int GetEvents(out bool hasMoreEvents)
		{
			int eventCount = this._futurePipe.GetEvents(out hasMoreEvents);
			// The base read size is twice the number of points in the lookup table, clamped to the
			// per-call limits. For example, 3 points ask for 6, which is raised to
			// minEventCountPerCall if that is larger. With no points in the table, the base pipe
			// is not read at all.
			int maxCount = this._piPointLookupTable.Count * 2;
			if (maxCount != 0)
			{
				if (maxCount > maxEventCountPerCall)
				{
					maxCount = maxEventCountPerCall;
				}
				else if (maxCount < minEventCountPerCall)
				{
					maxCount = minEventCountPerCall;
				}
				bool baseHasMore;
				// This virtual call runs the override below, which reads the future pipe again
				// before reading the base pipe.
				int events = this.GetEventsInternal(maxCount, out baseHasMore);
				hasMoreEvents = (hasMoreEvents || baseHasMore);
				eventCount += events;
			}
			return eventCount;
		}

		public override bool IsEmpty
		{
			get
			{
				PITimeBasedServerPipe futurePipe = this._futurePipe as PITimeBasedServerPipe;
				// True only when both pipes are empty; a future pipe of any other type makes this
				// false.
				return futurePipe != null && futurePipe.IsEmpty && base.IsEmpty;
			}
		}

		protected override int GetEventsInternal(int maxCount, out bool hasMoreEvents)
		{
			bool futureHasMore;
			int futureCount = this._futurePipe.GetEvents(out futureHasMore);
			bool baseHasMore;
			int eventsInternal = base.GetEventsInternal(maxCount, out baseHasMore);
			hasMoreEvents = (futureHasMore || baseHasMore);
			return futureCount + eventsInternal;
		}

		public override IList<PIPoint> ListSignups()
		{
			// Future signups are appended to the list returned by the base pipe.
			IList<PIPoint> list = base.ListSignups();
			PITimeBasedServerPipe futurePipe = this._futurePipe as PITimeBasedServerPipe;
			if (futurePipe != null)
			{
				foreach (PIPoint point in futurePipe.Signups)
				{
					list.Add(point);
				}
			}
			return list;
		}

		public override void SetIsDirectPipe()
		{
			base.SetIsDirectPipe();
			PITimeBasedServerPipe futurePipe = this._futurePipe as PITimeBasedServerPipe;
			if (futurePipe != null)
			{
				futurePipe.SetIsDirectPipe();
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The base pipe is disposed first, and the future pipe is disposed only on an explicit
			// dispose.
			base.Dispose(disposing);
			if (disposing)
			{
				this._futurePipe.Dispose();
			}
		}

		/// <summary>
		/// Routing rests only on the point's Future flag as read at each call.
		/// </summary>
		private static bool CheckFutureTag(PIPoint tag)
		{
			return tag.Future;
		}

		private IAFEventSource<PIPoint> _futurePipe;
	}
}
