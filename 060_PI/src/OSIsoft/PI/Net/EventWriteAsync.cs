namespace OSIsoft.PI.Net
{
	using System;
	using System.Threading.Tasks;
	
	// async write to do a single event, this is the way to do a single event
	internal sealed class EventWriteAsync
	{
	    private Events _events;
	    private Event _event;
	
	    // EndWrite method.
	    private void EndWrite(Task task)
	    {
	        // Wait rethrows any write failure wrapped in an AggregateException before the status
	        // is inspected.
	        try
	        {
	            task.Wait();
	            // The operation status is expected as the task's AsyncState; a warning is surfaced
	            // as an exception built from the first warning only.
	            var status = (EventOperationStatus)task.AsyncState;
	            if (status.Type == PIStatusType.Warning)
	                throw status.Warnings[0].ToException();
	        }
	        finally
	        {
	            // The one-event batch is released whether the write succeeded, warned or failed.
	            _events?.Dispose();
	        }
	    }
	
	    public EventWriteAsync(Event e)
	    {
	        _event = e;
	        // Batch capacity of one, since this wrapper carries exactly one event.
	        _events = new Events(1);
	        _events.Add(e);
	    }
	
	    public Task Execute(ClientChannel channel)
	    {
	        return _events.WriteAsync(channel).ContinueWith(EndWrite);
	    }
	}
}
