/*
 * Defines the internal event-source and event-sink contracts for data pipes. A source is given its
 * sink through SetEventSink and reports events, stream metadata and errors to it. Signups are
 * queued with QueueAddSignup or QueueRemoveSignup and handled by separate ProcessAddSignups and
 * ProcessRemoveSignups calls.
 */
using System;

using OSIsoft.AF.PI;

namespace OSIsoft.AF.Data
{
	internal interface IAFEventSink<in TStream>
	{
		void PublishEvent(AFDataPipeEvent dataEvent, object streamInfo);
		void ReportStreamInfo(TStream stream, object streamInfo, bool isDirect, string relationship);
		void ReportError(TStream streamWithError, object streamInfo, Exception ex, bool isStreamRemoved);
		void ReportPISystemError(PISystem errorSource, Exception ex);
		void ReportPIServerError(PIServer errorSource, Exception ex);
	}

	internal interface IAFEventSource<TStream> : IDisposable
	{
		void SetEventSink(IAFEventSink<TStream> eventSink);
		DataPipeSignupResult QueueAddSignup(TStream stream, object streamInfo);
		int ProcessAddSignups(bool getInitialEvents);
		/// <summary>
		/// The object returned here is the token ValidateChangedStream takes back, and its answer
		/// is Unchanged, Resubscribe or Remove.
		/// </summary>
		object GetTokenForChangingStream(TStream stream);
		DataPipeUpdateAction ValidateChangedStream(TStream stream, object streamToken);
		object QueueRemoveSignup(TStream stream, object routingToken);
		void ProcessRemoveSignups();
		bool TryGetMetadataForStream(TStream stream, object routingToken, out object streamInfo);
		void SetMetadataForStream(TStream stream, object routingToken, object streamInfo);
		int GetEvents(out bool hasMoreEvents);
		void DumpStreams(object filterKey);
		void OnOperationChanged();
	}

	internal interface IAFEventSourceWithUpdatableContext<TStream> : IAFEventSource<TStream>
	{
		void SetDataPipeContext(AFDataPipeContext dataPipeContext);
	}

	internal interface IAFUnSubscribe
	{
		void Unsubscribe(IObserver<AFDataPipeEvent> observer);
	}
}
